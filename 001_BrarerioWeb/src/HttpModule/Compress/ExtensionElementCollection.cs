/*
 * Holds the section's extension entries, creating an ExtensionElement for each added item and
 * keying every entry by its Value, which the module compares against request extensions.
 */
using System.Configuration;

namespace Brarerio.Web.HttpModule.Compress
{
    /// <summary>
    /// The &lt;extension&gt; list of the section.
    /// </summary>
    public class ExtensionElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new ExtensionElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ExtensionElement)element).Value;
        }
    }
}
