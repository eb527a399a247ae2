/*
 * Renders a hidden dialog as a dl element with three parts. The title bar has an optional close
 * button, the body holds the message text, any child controls and an optional iframe, and an
 * optional footer holds OK and Cancel buttons. Every setting except the show flag is kept in
 * ViewState under a type-qualified key and read through a getter with a fallback default.
 * Pre-render registers popup.js and a popup.css link once per page, then emits a startup script
 * that builds a client LightBox object bound to the dl's ClientID and copies the settings onto it.
 * The rendered buttons call methods on that object through the same instance name, and calling
 * Show before pre-render makes the script open the dialog when the page loads.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Web;
using System.ComponentModel;
namespace Brarerio.Web.UI
{



    /// <summary>
    /// PopupControl 显示或者隐藏 遮罩层
    /// </summary>
    [ToolboxData("<{0}:PopupControl runat=server></{0}:PopupControl>"),
     Designer(typeof(Brarerio.Web.UI.Design.BrarerioControlDesigner)),
     ParseChildren(false),
     DefaultProperty("Title")]
    public class PopupControl : Control
    {
        /// <summary>
        /// Set only by Show and not kept in ViewState, so it starts false on every request. It must
        /// be set before OnPreRender for the startup script to include the Show call.
        /// </summary>
        private bool isDefaultShow;

        #region 属性
        /// <summary>
        /// 提示文本信息
        /// </summary>
        [Category("Appearance"),
         Description("提示文本信息"),
         DefaultValue("")]
        public string MessageText
        {
            set { ViewState["_MessageText.Brarerio.Web.UI.PopupControl"] = value; }
            get
            {
                // An unset value reads as empty, and Render then writes no message text, leaving
                // only child controls or the iframe in the body.
                string text = (string)ViewState["_MessageText.Brarerio.Web.UI.PopupControl"];
                if(!string.IsNullOrEmpty(text))
                {
                    return text;
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// 头部文字信息
        /// </summary>
        [Description("头部文字信息"),
         Category("Appearance"),
        DefaultValue("提示信息")]
        public string Title
        {
            set { ViewState["_Title.Brarerio.Web.UI.PopupControl"]=value; }
            get {
                // An empty or unset title falls back to the default caption, so assigning an empty
                // string cannot blank the title bar.
                string text = (string)ViewState["_Title.Brarerio.Web.UI.PopupControl"];
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }

                return "提示信息";
            }
        }
        /// <summary>
        /// 头部样式
        /// </summary>
        [Description("头部样式"),
        Category("Appearance")]
        [Themeable(true)]
        public string HeadCssClass
        {
            set { ViewState["_HeadCssClass.Brarerio.Web.UI.PopupControl"]=value; }
            get {
                // Unlike CssClass and BottomCssClass, an empty value has no built-in fallback: the
                // title dt is then written with no class attribute at all.
                string text = (string)ViewState["_HeadCssClass.Brarerio.Web.UI.PopupControl"];
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// 底部样式
        /// </summary>
        [Description("底部样式")]
        [Themeable(true)]
        [Category("Appearance")]
        public string BottomCssClass
        {
            set { ViewState["_BottomCssClass.Brarerio.Web.UI.PopupControl"]=value; }
            get {
                // Read only when a footer is rendered. When empty, Render falls back to the
                // popuplb_bottom class.
                string text = (string)ViewState["_BottomCssClass.Brarerio.Web.UI.PopupControl"];
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 是否  html 编码
        /// </summary>
        [Description("是否html编码"),
         Category("Behavior")]
        public bool HtmlEncode
        {
            get {
                // Unset means true, so message text is encoded unless the page turns this off. The
                // setter only stores bools, whose ToString round-trips through bool.Parse.
                object obj = ViewState["_HtmlEncode.Brarerio.Web.UI.PopupControl"];
                if(obj == null)
                {
                    return true;
                }
                else
                {return bool.Parse(obj.ToString());}
            }
            set { ViewState["_HtmlEncode.Brarerio.Web.UI.PopupControl"]= value; }
        }

        /// <summary>
        /// 客户端自定义脚本
        /// </summary>
        [Description("客户端自定义脚本"),
         Category("Behavior")]
        public string ClientScript
        {
            get
            {
                // Appended verbatim after the property assignments and before any Show call, so it
                // can reconfigure the instance before the dialog first appears.
                string str = (string)ViewState["_ClientScript.Brarerio.Web.UI.PopupControl"];
                if (!string.IsNullOrEmpty(str))
                {
                    return str;
                }

                return string.Empty;
            }
            set { ViewState["_ClientScript.Brarerio.Web.UI.PopupControl"] = value; }
        }

        /// <summary>
        /// 获取或设置客户端名称
        /// </summary>
        [Description("客户端名称 默认为ID")]
        public string ClientInstanceName
        {
            get
            {
                // Used both as the global variable in the startup script and inside the onclick
                // handlers Render writes, so both refer to the same object. An empty value falls
                // back to ClientID, which also serves as the dl's id.
                string str=(string)ViewState["_ClientInstanceName.Brarerio.Web.UI.PopupControl"];
                if(!string.IsNullOrEmpty(str))
                {
                    return str;
                }

                return this.ClientID; 
            }
            set { ViewState["_ClientInstanceName.Brarerio.Web.UI.PopupControl"] = value; }
        }

        /// <summary>
        /// 覆盖层透明度
        /// </summary>
        [Description("覆盖层透明度 0-100之间"),
        Category("Behavior"),
        DefaultValue(50)]
        public int Opacity
        {
            get {
                // Clamped to 0..100 before it reaches the script: 150 reads as 100, -5 as 0, and
                // unset as 50.
                object obj = ViewState["_Opacity.Brarerio.Web.UI.PopupControl"];

                int re=50;
                if(obj==null)
                {
                    return re;
                }
                else 
                {
                    int.TryParse(obj.ToString(), out re);
                    if(re<0)
                    {
                        re=0;
                    }
                    else if(re>100)
                    {
                        re=100;
                    }
                    return re;
                }
            }
            set { ViewState["_Opacity.Brarerio.Web.UI.PopupControl"] = value; }
        }

        /// <summary>
        /// 覆盖层颜色
        /// </summary>
        [Category("Behavior"),
         TypeConverter(typeof(Color)),
         Description("覆盖层颜色")]
        public Color Color
        {
            get {
                // Color.Empty is also the unset value, and it makes pre-render skip the
                // OverLay.Color assignment entirely.
                object obj = ViewState["_Color.Brarerio.Web.UI.PopupControl"];
                if (obj == null)
                {
                    return Color.Empty;
                }
                else
                {

                    return (Color)obj;
                }
            }
            set { ViewState["_Color.Brarerio.Web.UI.PopupControl"] = value; }
        }
       
        /// <summary>
        /// 拖动后--是否锁定
        /// </summary>
        [Description("是否锁定"),
        Category("Behavior"),
        DefaultValue(false)]
        public bool IsLock
        {
            set {
                ViewState["_Lock.Brarerio.Web.UI.PopupControl"] = value;
            }
            get
            {
                // Emitted as Drag.Lock in the startup script. Unset reads as false.
                object obj = ViewState["_Lock.Brarerio.Web.UI.PopupControl"];
                if (obj == null)
                {
                    return false;
                }
                else
                {
                    return bool.Parse(obj.ToString());
                }
            }
        }
        
        /// <summary>
        /// 是否覆盖层
        /// </summary>
        [Description("是否打开覆盖层"),
         Category("Behavior"),
         DefaultValue(true)]
        public bool IsOver
        {
            set {
                ViewState["_Over.Brarerio.Web.UI.PopupControl"]=value;
            }
            get
            {
                // Emitted as the instance's Over flag. Unset reads as true.
                object obj = ViewState["_Over.Brarerio.Web.UI.PopupControl"];
                if (obj==null)
                {
                    return true;
                }
                else {
                    return bool.Parse(obj.ToString());
                }
            }
        }
        /// <summary>
        /// 是否居中
        /// </summary>
        [Description("是否居中"),
         Category("Behavior"),
         DefaultValue(true)]
        public bool IsCenter
        {
            set {
                ViewState["_IsCenter.Brarerio.Web.UI.PopupControl"]=value;
            }
            get {
                // Emitted as the instance's Center flag. Unset reads as true.
                object obj=ViewState["_IsCenter.Brarerio.Web.UI.PopupControl"];
                if(obj==null)
                {
                    return true;
                }
                else
                {
                 return bool.Parse(obj.ToString());
                }

            }
        }

        /// <summary>
        /// 是否显示关闭按钮
        /// </summary>
        [Description("是否显示顶部关闭按钮"),
         Category("Behavior"),
         DefaultValue(true)]
        public bool ShowCloseButton
        {
            set {
                ViewState["_ShowCloseButton.Brarerio.Web.UI.PopupControl"]=value; }
            get {
                // Governs only the input in the title bar, which calls Close on the client
                // instance. Unset reads as true.
                object obj=ViewState["_ShowCloseButton.Brarerio.Web.UI.PopupControl"];
                if(obj==null)
                {
                    return true;
                }
                else
                {
                    return bool.Parse(obj.ToString());
                }
            }
        }
        /// <summary>
        /// 是否显示确定按钮
        /// </summary>
        [Description("是否显示确定按钮  默认显示"),
         Category("Behavior"),
         DefaultValue(false)]
        public bool ShowOkButton
        {
            set{ViewState["_ShowOkButton.Brarerio.Web.UI.PopupControl"]=value;}
            get{
                // Unset reads as false. When this and ShowCancelButton are both false, Render
                // writes no footer dt at all.
                object obj=ViewState["_ShowOkButton.Brarerio.Web.UI.PopupControl"];
                if(obj==null)
                {
                    return false;
                }
                else
                {return bool.Parse(obj.ToString());}
            }
        }
        /// <summary>
        /// 是否显示取消按钮
        /// </summary>
        [Description("是否显示取消按钮  默认不显示"),
         Category("Behavior"),
         DefaultValue(false)]
        public bool ShowCancelButton
        {
            set {ViewState["_ShowCancelButton.Brarerio.Web.UI.PopupControl"]=value;}
            get {
                object obj = ViewState["_ShowCancelButton.Brarerio.Web.UI.PopupControl"];
                if (obj == null)
                {
                    return false;
                }
                else
                {
                    return bool.Parse(obj.ToString());
                }
            }
        }

        /// <summary>
        /// 确定按钮的Text
        /// </summary>
        [Description("确定按钮的Text"),
         Category("Appearance"),
         DefaultValue("确定")]
        public string OKButtonText
        {
            set {
                ViewState["_OKButtonText.Brarerio.Web.UI.PopupControl"]=value; }
            get {
                // An empty value falls back to the default caption, which Render uses as the
                // button's value attribute.
                string text=(string)ViewState["_OKButtonText.Brarerio.Web.UI.PopupControl"];
                if(!string.IsNullOrEmpty(text))
                {
                    return text;
                }
                else
                {return "确定";}
            }
        }
        /// <summary>
        /// 确定按钮的onclick脚本
        /// </summary>
        [Description("确定按钮的onclick脚本"),
          Category("Behavior")]
        public string OKButtonClick
        {
            set { ViewState["_OKButtonClick.Brarerio.Web.UI.PopupControl"]=value; }
            get {
                // When set, this replaces the default handler rather than adding to it. The OK
                // button then no longer calls Close, so this script has to close the dialog itself
                // if that is wanted.
                string text=(string)ViewState["_OKButtonClick.Brarerio.Web.UI.PopupControl"];
                return string.IsNullOrEmpty(text)?string.Empty:text;
            }
        }

        /// <summary>
        /// 取消按钮的onclick脚本
        /// </summary>
        [Description("取消按钮的onclick脚本"),
         Category("Behavior")]
        public string CancelButtonClick
        {

            get
            {
                // Works like OKButtonClick: a non-empty value takes the place of the default Close
                // call on the Cancel button.
                string text = (string)ViewState["_CancelButtonClick.Brarerio.Web.UI.PopupControl"];
                return string.IsNullOrEmpty(text) ? string.Empty : text;
            }
            set { ViewState["_CancelButtonClick.Brarerio.Web.UI.PopupControl"] = value; }
        }
        /// <summary>
        /// 取消按钮的Text
        /// </summary>
        [Description("取消按钮的Text"),
        Category("Appearance"),
         DefaultValue("取消")]
        public string CancelButtonText
        {
            set {
                ViewState["_CancelButtonText.Brarerio.Web.UI.PopupControl"] = value;
            }
            get {
                string text = (string)ViewState["_CancelButtonText.Brarerio.Web.UI.PopupControl"];
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
                else { return "取消"; }
            }
        }

        /// <summary>
        /// 确定按钮的CssClass
        /// </summary>
        [Description("确定按钮的CssClass"),
        Category("Appearance")]
        [Themeable(true)]
        [DefaultValue("")]
        public string OKButtonCssClass
        {
            set {ViewState["_OKButtonCssClass.Brarerio.Web.UI.PopupControl"] = value; }
            get
            {
                // When empty, the OK input gets no class attribute, because Render adds one only
                // for a non-empty value.
                string text=(string)ViewState["_OKButtonCssClass.Brarerio.Web.UI.PopupControl"];
                return string.IsNullOrEmpty(text)?string.Empty:text;
            }
        }

        /// <summary>
        /// 取消按钮的CssClass
        /// </summary>
        [Description("取消按钮的CssClass"),
         Category("Appearance")]
        [Themeable(true)]
        [DefaultValue("")]
        public string CancelButtonCssClass
        {
            set {
                ViewState["_CancelButtonCssClass.Brarerio.Web.UI.PopupControl"]=value;
            }
            get {
                string text=(string)ViewState["_CancelButtonCssClass.Brarerio.Web.UI.PopupControl"];
                return string.IsNullOrEmpty(text) ? string.Empty : text;
            }
        }

        /// <summary>
        /// CssClass
        /// </summary>
        [Description("CssClass"),
        Category("Appearance")]
        [Themeable(true)]
        [DefaultValue("")]
        public string CssClass
        {
            set {ViewState["_CssClass.Brarerio.Web.UI.PopupControl"]=value;}
            get {
                // Declared here because the Control base class has no CssClass property. When
                // empty, Render gives the dl the popuplb class instead.
                string text=(string)ViewState["_CssClass.Brarerio.Web.UI.PopupControl"];
                return string.IsNullOrEmpty(text) ? string.Empty : text;
            }
        }

        /// <summary>
        /// 宽
        /// </summary>
        [Description("Width"),
        Category("Appearance"),
        DefaultValue(typeof(Unit),"")]
        public Unit Width
        {
            set { ViewState["_Width.Brarerio.Web.UI.PopupControl"] = value; }
            get {
                // The stored Unit is read back through its string form, so 400px is parsed again
                // from "400px". Unset yields Unit.Empty, and the dl then gets no width style.
                object obj=ViewState["_Width.Brarerio.Web.UI.PopupControl"];
                if(obj==null)
                {
                    return Unit.Empty;
                }
                return Unit.Parse(obj.ToString()); }
        }


        /// <summary>
        /// 高
        /// </summary>
         [Description("Height"),
        Category("Appearance"),
        DefaultValue(typeof(Unit), "")]
        public Unit Height
        {
            set { ViewState["_Height.Brarerio.Web.UI.PopupControl"] = value; }
            get
            {
                // Applied to the body dd when there is no Url. When a Url is set, it goes to the
                // iframe instead.
                object obj = ViewState["_Height.Brarerio.Web.UI.PopupControl"];
                if (obj == null)
                {
                    return Unit.Empty;
                }
                return Unit.Parse(obj.ToString());
            }
        }

        /// <summary>
        /// Url
        /// </summary>
         [Description("Url"),
        Category("Appearance"),
        DefaultValue("")]
        public string Url
        {
            set { ViewState["_Url.Brarerio.Web.UI.PopupControl"] = value; }
            get
            {
                // A non-empty value adds an iframe to the body. Its address goes through
                // ResolveUrl, so app-relative paths such as ~/page.aspx resolve against the
                // application root.
                string text = (string)ViewState["_Url.Brarerio.Web.UI.PopupControl"];
                return string.IsNullOrEmpty(text) ? string.Empty : text;
            }
        }
        #endregion

        #region 事件

        protected override void OnPreRender(EventArgs e)
        {
            // The key is the same for every popup, so a page with several of them loads popup.js
            // only once.
            if (!Page.ClientScript.IsClientScriptIncludeRegistered("PopupControlJS"))
            {
                Page.ClientScript.RegisterClientScriptInclude("PopupControlJS", Page.ClientScript.GetWebResourceUrl(GetType(), "Brarerio.Web.UI.js.popup.js"));
            }
            // The stylesheet link is added to the page head as a Literal. Its fixed ID lets
            // FindControl spot a link added by an earlier popup, so the page gets only one copy.
            // Page.Header is dereferenced here, so the page needs a head element marked
            // runat=server.
            string cssStr = "<link href='" + Page.ClientScript.GetWebResourceUrl(GetType(), "Brarerio.Web.UI.css.popup.css") + "' rel='stylesheet' type='text/css' />";
            string controlID = "PopupControlCSS";
            if (Page.Header.FindControl(controlID) == null)
            {
                Literal control = new Literal();
 
                control.ID = controlID;
                control.Text = cssStr;
                Page.Header.Controls.Add(control);
            }

            string instanceName = ClientInstanceName;

            // With ClientID p1 and default settings, the script reads var p1= new LightBox("p1");
            // then p1.Center=true;p1.OverLay.Opacity=50;p1.Over=true; and p1.Drag.Lock=false;. No
            // color line appears because Color is empty.
            System.Text.StringBuilder clientscript = new System.Text.StringBuilder();
            clientscript.AppendLine();
            clientscript.Append("var ");
            clientscript.Append(instanceName);
            clientscript.Append("= new LightBox(\"");
            clientscript.Append(this.ClientID);
            clientscript.Append("\");");
            clientscript.AppendLine();
            clientscript.Append(instanceName);
            clientscript.Append(".Center=");
            // bool.ToString gives True or False, so ToLower is needed to produce the JavaScript
            // literals true and false.
            clientscript.Append(IsCenter.ToString().ToLower());
            clientscript.Append(";");
            clientscript.Append(instanceName);
            clientscript.Append(".OverLay.Opacity=");
            clientscript.Append(Opacity.ToString());
            clientscript.Append(";");
            if (!this.Color.IsEmpty)
            {
                clientscript.Append(instanceName);
                clientscript.Append(".OverLay.Color=\"");
                // WebColorConverter turns the Color into an HTML color string, which is then
                // quoted as a script string.
                clientscript.Append(new WebColorConverter().ConvertToString(Color));
                clientscript.Append("\";");
            }
            clientscript.Append(instanceName);
            clientscript.Append(".Over=");
            clientscript.Append(IsOver.ToString().ToLower());
            clientscript.AppendLine(";");
            clientscript.Append(instanceName);
            clientscript.Append(".Drag.Lock=");
            clientscript.Append(IsLock.ToString().ToLower());
            clientscript.AppendLine(";");

            if (!string.IsNullOrEmpty(ClientScript))
            {
                clientscript.AppendLine(ClientScript);
            }

            // Show is appended last, after the custom script, so the dialog opens with its final
            // settings.
            if (isDefaultShow)
            {
                clientscript.Append(instanceName);
                clientscript.AppendLine(".Show();");
            }

            // The key is built from the ClientID, so each popup gets one startup block. The true
            // argument wraps it in script tags.
            if (!Page.ClientScript.IsStartupScriptRegistered("PopupControlStartscript" + ClientID))
            {
                Page.ClientScript.RegisterStartupScript(typeof(string), "PopupControlStartscript" + ClientID, clientscript.ToString(), true);
            }
            base.OnPreRender(e);
        }

        /// <summary>
        /// HtmlTextWriter buffers each AddAttribute and AddStyleAttribute call and applies them to
        /// the next RenderBeginTag, so every attribute has to be added just before the tag it
        /// belongs to. All element ids derive from ClientID, giving for p1 the ids p1head,
        /// p1head_title, p1iframe, p1bottom, p1ok and p1cancel.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            string instanceName = ClientInstanceName;
            if (string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "popuplb");
            }
            else { writer.AddAttribute(HtmlTextWriterAttribute.Class,CssClass); }
            if(!Width.IsEmpty)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, Width.ToString());
            }
            
            // The dl is rendered hidden, so without the startup script that creates the client
            // object the dialog never becomes visible.
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");

            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            writer.RenderBeginTag(HtmlTextWriterTag.Dl);

            #region 标题
            if (!string.IsNullOrEmpty(HeadCssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, HeadCssClass);
            }
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "head");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "move");
            writer.RenderBeginTag(HtmlTextWriterTag.Dt);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "head_title");
            writer.AddAttribute(HtmlTextWriterAttribute.Style, "font-weight:bolder");
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.Write(this.Title);
            writer.RenderEndTag();//结束span
            if (ShowCloseButton)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "popuplb_close");
                // The handler names the client instance, so it works only after the startup script
                // has created that variable.
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, instanceName + ".Close();");
                writer.AddAttribute(HtmlTextWriterAttribute.Title, "关闭");
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();//结束dt
            #endregion
            {
                // The dd gets the height only when there is no iframe; otherwise the iframe below
                // takes it, so the two never both carry the height.
                if (!Height.IsEmpty && string.IsNullOrEmpty(Url))
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Height, Height.ToString());
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Dd);//正文

                if (!string.IsNullOrEmpty(MessageText))
                {
                    // Encoding turns markup in MessageText into visible text, so <b>Hi</b> shows
                    // its tags. With HtmlEncode false, the text is written raw and the browser
                    // renders it as HTML.
                    if (HtmlEncode)
                    {
                        writer.Write(HttpUtility.HtmlEncode(this.MessageText));
                    }
                    else { writer.Write(this.MessageText); }
                }
                // Writes the child controls, which ParseChildren(false) builds from the content
                // between the tags, after the message text and before the iframe.
                base.Render(writer);

                if (!string.IsNullOrEmpty(Url))
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
                    writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "iframe");
                    writer.AddAttribute(HtmlTextWriterAttribute.Name, this.ClientID + "iframe");
                    writer.AddAttribute("frameborder","0");
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Height, Height.ToString());
                    writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ResolveUrl(Url));
                    writer.RenderBeginTag(HtmlTextWriterTag.Iframe);
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }//正文

            #region  底部

            // The footer dt appears only when at least one button is shown.
            if (ShowOkButton || ShowCancelButton)
            {
                if (!string.IsNullOrEmpty(BottomCssClass))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, BottomCssClass);
                }
                else
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "popuplb_bottom");
                }
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "bottom");
                writer.RenderBeginTag(HtmlTextWriterTag.Dt);
                if (ShowOkButton)//Ok按钮
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
                    writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "ok");
                    writer.AddAttribute(HtmlTextWriterAttribute.Value, this.OKButtonText);
                    // Without a custom handler, the button simply closes the dialog through the
                    // client instance. The Cancel button below follows the same rule.
                    if (string.IsNullOrEmpty(this.OKButtonClick))
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Onclick, instanceName + ".Close();");
                    }
                    else
                    { writer.AddAttribute(HtmlTextWriterAttribute.Onclick, OKButtonClick); }

                    if (!string.IsNullOrEmpty(OKButtonCssClass))
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Class, OKButtonCssClass);
                    }
                    writer.RenderBeginTag(HtmlTextWriterTag.Input);
                    writer.RenderEndTag();
                }
                if (ShowCancelButton)//取消按钮
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
                    writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "cancel");
                    writer.AddAttribute(HtmlTextWriterAttribute.Value, this.CancelButtonText);
                    if (string.IsNullOrEmpty(this.CancelButtonClick))
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Onclick, instanceName + ".Close();");
                    }
                    else { 
                        writer.AddAttribute(HtmlTextWriterAttribute.Onclick, CancelButtonClick); 
                    }
                    if (!string.IsNullOrEmpty(CancelButtonCssClass))
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Class, CancelButtonCssClass);
                    }
                    writer.RenderBeginTag(HtmlTextWriterTag.Input);
                    writer.RenderEndTag();
                }

                writer.RenderEndTag();//结束底部
            }
            #endregion
            writer.RenderEndTag();//结束dl
        }
        #endregion

        #region 方法

        /// <summary>
        /// Only schedules the client Show call for the current request. It must run before
        /// OnPreRender, for example in Page_Load or a postback event handler, and has no effect on
        /// later requests unless it is called again.
        /// </summary>
        public void Show()
        {

            isDefaultShow = true;
        }
        #endregion
    }
}
