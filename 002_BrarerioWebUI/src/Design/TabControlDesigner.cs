/*
 * Design-time support for a container control; edited region content is handed to
 * ContainerControlDesigner unchanged.
 */
using System.Web.UI.Design;
using System.Web.UI;

namespace Brarerio.Web.UI.Design
{
    public class TabControlDesigner : ContainerControlDesigner
    {
        public override void SetEditableDesignerRegionContent(EditableDesignerRegion region, string content)
        {

            base.SetEditableDesignerRegionContent(region, content);
        }

    }
}
