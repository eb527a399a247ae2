/*
 * Typed view of the "compressHttpModuleSection" configuration section, holding the optional
 * extension and ignore collections and the compression type; GetSection loads it through
 * ConfigurationManager.
 */
using System.Configuration;

namespace Brarerio.Web.HttpModule.Compress
{
    public class CompressSection : ConfigurationSection
    {        
        [ConfigurationProperty("extension", IsRequired = false)]
        public ExtensionElementCollection Extension
        {
            get
            {
                // The as cast gives null instead of throwing if the stored value has another type.
                return base["extension"] as ExtensionElementCollection;
            }
        }

        [ConfigurationProperty("ignore", IsRequired = false)]
        public IgnoreElementCollection Ignore
        {
            get
            {
                return base["ignore"] as IgnoreElementCollection;
            }
        }

        [ConfigurationProperty("compressType", IsRequired = false,DefaultValue=CompressType.GZip)]
        public CompressType CompressType
        {
            get
            {               
                // A null value falls back to GZip, the same value as the attribute's DefaultValue.
                if (base["compressType"]!=null)
                {
                    return (CompressType)base["compressType"];
                }
                return CompressType.GZip;
            }
        }       

        public static CompressSection GetSection()
        {
            // Returns null when no section of this name is declared; the cast throws if that
            // section is another type.
            return (CompressSection)ConfigurationManager.GetSection("compressHttpModuleSection");
        }
    }
}
