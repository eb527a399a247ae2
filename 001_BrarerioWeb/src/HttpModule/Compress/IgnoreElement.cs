/*
 * Configuration element for one ignore entry, keyed by its required url attribute.
 */
using System.Configuration;


namespace Brarerio.Web.HttpModule.Compress
{
    public class IgnoreElement:ConfigurationElement
    {
        [ConfigurationProperty("url", IsRequired = true, IsKey = true)]  
        public string Url  
        {  
            get  
            {   
                // Because url is required, loading fails when it is missing.
                return base["url"].ToString();  
            }  
  
        }
    }
}
