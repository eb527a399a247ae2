using System.Configuration;

namespace Brarerio.Web.HttpModule.Compress
{
    /// <summary>
    /// Maps one extension entry such as &lt;add value=".aspx" /&gt;; "value" is the key.
    /// </summary>
    public class ExtensionElement : ConfigurationElement
    {
        [ConfigurationProperty("value", IsRequired = true, IsKey = true)]
        public string Value
        {
            get
            {
                return base["value"].ToString();
            }
        }
    }
}
