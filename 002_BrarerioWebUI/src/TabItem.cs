/*
 * A tab entry whose caption is kept in ViewState. In the designer its ID shows the caption, and
 * its tooltip falls back to the caption when none is set.
 */
using System.ComponentModel;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using Brarerio.Web.UI.Design;

namespace Brarerio.Web.UI {
    /// <summary>
    /// TabItem控件
    /// </summary>
	[DefaultProperty("Text")]
	[Designer(typeof(BrarerioControlDesigner))]
    [TypeConverter(typeof(ExpandableObjectConverter))]
	[ParseChildren(ChildrenAsProperties=false)]
	[PersistChildren(true)]
	public class TabItem : Control {

        /// <summary>
        /// Tab ID
        /// </summary>
		public override string ID
		{
			get
			{
                // At design time the reported ID is the Text, so a tab with Text "Home" shows as
                // Home; the setter still writes base.ID.
                return DesignMode ? Text : base.ID;
			}
			set
			{
				base.ID=value;
			}

		}
		
		/// <summary>
		/// Tab 文本显示
		/// </summary>
		[Description("Tab的名称")]
		public string Text
		{
			get
			{
                // Null until set, with no default.
                return (string)ViewState[ "_Text.Brarerio.Web.UI.TabItem"];
			}
			set
			{
                ViewState[ "_Text.Brarerio.Web.UI.TabItem"] = value;
			}
			
		}
		
		/// <summary>
		/// tab的title属性
		/// </summary>
		[Description("ToolTip")]
		public string ToolTip
		{
			get
			{
                string tooltip= (string)ViewState[ "_ToolTip.Brarerio.Web.UI.TabItem"];
				// An unset or empty tooltip returns Text, which may itself be null.
				if(string.IsNullOrEmpty(tooltip))
				{
					return this.Text;
				}
				else
				{
					return tooltip;
				}
			}
			set
			{
                ViewState[ "_ToolTip.Brarerio.Web.UI.TabItem"] = value;
			}
		}
	}
}
