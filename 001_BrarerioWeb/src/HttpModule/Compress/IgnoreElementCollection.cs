/*
 * Holds the section's ignore entries, creating an IgnoreElement for each added item and keying
 * every entry by its Url, which the module compares against whole request paths.
 */
using System.Configuration;

namespace Brarerio.Web.HttpModule.Compress
{
    /// <summary>
    /// The &lt;ignore&gt; list of the section.
    /// </summary>
    public class IgnoreElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new IgnoreElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((IgnoreElement)element).Url;
        }
    }
}
