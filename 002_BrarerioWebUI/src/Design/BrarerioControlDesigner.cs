/*
 * Gives controls that use it a container designer whose design-time frame is stretched to the full
 * width of its host.
 */
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace Brarerio.Web.UI.Design
{
    /// <summary>
    ///可容纳子控件的控件设计器
    /// </summary>
    public class BrarerioControlDesigner : System.Web.UI.Design.ContainerControlDesigner
    {
        /// <summary>
        /// 设计器呈现方式
        /// </summary>
        public BrarerioControlDesigner()
        {
            FrameStyle.Width = Unit.Percentage(100);
        }

    }

}
