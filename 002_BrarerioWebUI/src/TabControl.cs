/*
 * Provides a tab-strip server control whose tabs are TabItem children declared as tab tags in
 * markup. The builder and AddParsedSubObject admit only TabItem objects into a TabItemCollection,
 * which TabItems reads back from Controls. The selected index lives in ViewState and travels
 * through a hidden form field: OnPreRender writes the current index into it, and on postback
 * OnInit and LoadViewState read the field back. Each header link hands the control's ClientID and
 * its own index to htabs. RenderContents writes a header list of links followed by one content div
 * per tab, showing only the selected one.
 */
namespace Brarerio.Web.UI
{
    using Brarerio.Web.UI.Design;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Security.Permissions;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// 选项卡的 Controlbuilder
    /// </summary>
    public class TabItemBuilder : ControlBuilder
    {
        /// <summary>
        /// 获取控件类型
        /// </summary>
        /// <param name="tagName">标记名称！</param>
        /// <param name="attribs">在输入时动态创建的属性！</param>
        /// <returns>子控件类型！</returns>
        public override Type GetChildControlType(string tagName, IDictionary attribs)
        {
            // Tag names match case-insensitively, so tab, Tab and TAB all map to TabItem; any
            // other tag name yields null.
            if (string.Compare(tagName, "tab", true) == 0)
            {
                return typeof(TabItem);
            }
            return null;
        }
    }

    /// <summary>
    /// 选项卡Web控件
    /// </summary>
    [ControlBuilder(typeof(TabItemBuilder)),
        Description("选项卡Web控件"),
        Designer(typeof(BrarerioControlDesigner)),
        DefaultProperty("TabSelectedIndex"),
        ParseChildren(typeof(TabItem)),
        ToolboxData("<{0}:TabControl runat=server></{0}:TabControl>")]
    public class TabControl : WebControl
    {
        /// <summary>
        /// 初始化选项卡要呈现的HtmlTextWriterTag.Div 元素
        /// </summary>
        public TabControl()
            : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>
        /// 默认显示的选项卡项下标
        /// </summary>
        [Description("默认显示的选项卡项"),
          Category("Behavior"),
          DefaultValue(0)]
        public int TabSelectedIndex
        {
            get
            {
                // Missing or unparsable values give 0 and negatives are raised to 0. There is no
                // upper bound, so an index at or past the item count marks no header as current
                // and hides every content div.
                object o = ViewState["_TabSelectedIndex.Brarerio.Web.UI.TabControl"];

                int i = 0;
                if (o == null)
                    return i;

                int.TryParse(o.ToString(), out i);
                if (i < 0) i = 0;

                return i;
            }
            set
            {
                ViewState["_TabSelectedIndex.Brarerio.Web.UI.TabControl"] = value;
            }
        }

        /// <summary>
        /// 自定使用的样式表名称
        /// </summary>
        [Description("自定义选项卡CSS样式"),
          Category("Behavior")]
        public string HeaderCssClass
        {
            get
            {
                // This is null when never set, and both the stylesheet logic and RenderContents
                // then fall back to the built-in tabheader style.
                return (string)ViewState["_HeaderCssClass.Brarerio.Web.UI.TabControl"];
            }
            set
            {
                ViewState["_HeaderCssClass.Brarerio.Web.UI.TabControl"] = value;
            }
        }

        /// <summary>
        /// 设置页面回发结果
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (DesignMode == false)
            {
                int index = 0;
                // The client keeps the chosen tab in the hidden field registered in OnPreRender.
                // Reading it during Init restores the selection on postback; LoadViewState reads
                // it again when ViewState has an index of its own.
                if (int.TryParse(Page.Request.Form[ClientID + "hidden"], out index))
                {
                    // A negative posted value is ignored and the ViewState index stays in place.
                    if (index >= 0)
                        TabSelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// ViewState loads after Init and would put back the index saved on the last request, so
        /// the tab chosen in the browser is read again over it.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            int index = 0;
            // A missing or non-numeric field leaves the restored index untouched.
            if (int.TryParse(Page.Request.Form[ClientID + "hidden"], out index) && index >= 0)
                TabSelectedIndex = index;
        }

        /// <summary>
        /// 选项卡集合
        /// </summary>
        [MergableProperty(false),
        PersistenceMode(System.Web.UI.PersistenceMode.InnerDefaultProperty),
        Browsable(false)]
        public virtual TabItemCollection TabItems
        {
            get
            {
                // The cast holds because CreateControlCollection always supplies a
                // TabItemCollection.
                return (TabItemCollection)this.Controls;
            }
        }

        /// <summary>
        /// 限制只能添加TabItem控件
        /// </summary>
        /// <param name="obj">解析时添加的 TabItem 对象。</param>
        protected override void AddParsedSubObject(object obj)
        {
            // Anything else parsed between the tags, such as literal text, is dropped instead of
            // being added as a child.
            if (obj is TabItem)
            {
                base.AddParsedSubObject(obj);
            }
        }

        /// <summary>
        /// 创建控件集合对象
        /// </summary>
        /// <returns>控件集合对象</returns>
        protected override ControlCollection CreateControlCollection()
        {
            return new TabItemCollection(this);
        }

        /// <summary>
        /// 当您创建从 WebControl 基类派生的自定义控件时，请重写 OnPreRender 方法以提供特定于该控件需要的完整 PreRender 页生存期事件处理
        /// 注册客户端脚本、隐藏域和样式表
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            // The include key is shared by every TabControl, so a page with several of these
            // controls loads the tab script once.
            if (Page.ClientScript.IsClientScriptIncludeRegistered("TabJS") == false)
            {
                Page.ClientScript.RegisterClientScriptInclude("TabJS", 
                    Page.ClientScript.GetWebResourceUrl(this.GetType(), "Brarerio.Web.UI.js.tab.js"));
            }
            // The bundled stylesheet is only linked when no custom header class is given. The
            // Literal with ID TabCSS marks the link as added, so later controls skip it. This path
            // uses Page.Header, so it needs a head element with runat=server.
            if (string.IsNullOrEmpty(HeaderCssClass))
            {
                string str = "<link href='" +
                    Page.ClientScript.GetWebResourceUrl(this.GetType(), "Brarerio.Web.UI.css.tab.css") +
                    "' rel='stylesheet' type='text/css' />";
                string tn = "TabCSS";
                if (Page.Header.FindControl(tn) == null)
                {
                    Literal l = new Literal();
                    l.ID = tn;
                    l.Text = str;
                    Page.Header.Controls.Add(l);
                }
            }
            // The hidden field named ClientID plus hidden carries the current index to the browser
            // and back on the next postback.
            Page.ClientScript.RegisterHiddenField(ClientID + "hidden", TabSelectedIndex.ToString());
            base.OnPreRender(e);
        }

        /// <summary>
        /// 呈现内容
        /// </summary>
        /// <param name="writer">System.Web.UI.HtmlTextWriter。</param>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            int count = TabItems.Count;
            // This attribute and the id below are buffered and land on the next RenderBeginTag,
            // which is the header div.
            if (!String.IsNullOrEmpty(HeaderCssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, HeaderCssClass);
            }
            else
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "tabheader");
            }
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "header");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            for (int i = 0; i < count; i++)
            {
                // Both the current class and the hidden style attach to the li that follows;
                // hiding a tab here only hides its header entry.
                if (i == TabSelectedIndex)
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "current");
                if (TabItems[i].Visible == false)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:void(0)");
                // Each link passes the ClientID and its own index to htabs, from the script
                // included in OnPreRender; the ids built from ClientID with header and with
                // Content plus the index identify this control's elements.
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "htabs('" + ClientID + "'," + i.ToString() + ")");
                writer.AddAttribute(HtmlTextWriterAttribute.Title, TabItems[i].ToolTip);
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                // The text is written as is, without HTML encoding.
                writer.Write(TabItems[i].Text);
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
            writer.RenderEndTag();
            for (int i = 0; i < count; i++)
            {
                // Every tab gets a content div that stays hidden unless it is the selected one;
                // e.g. with index 1 of 3 tabs, only the div with id ClientID plus Content1 is
                // visible.
                if (i != TabSelectedIndex)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
                }
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "Content" + i.ToString());
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                // RenderControl writes nothing for an item whose Visible is false, leaving that
                // div empty.
                TabItems[i].RenderControl(writer);
                writer.RenderEndTag();
            }
        }
    }
}
