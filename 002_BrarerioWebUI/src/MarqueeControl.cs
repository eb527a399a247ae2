/*
 * Renders a div whose content scrolls in the browser, driven by a client-side Marquee object from
 * the embedded marquee.js resource. Each setting is kept in ViewState under a key qualified with
 * the type name, and its getter falls back to a default when nothing was stored. During pre-render
 * the control registers the script include once per page. It then builds a startup script that
 * constructs the client object from the ClientID, copies the settings onto it, runs any custom
 * script and calls Start. ASP.NET writes include scripts ahead of startup scripts, so the Marquee
 * constructor is defined before the instance code runs.
 */
using System;
using System.Text;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
namespace Brarerio.Web.UI
{
    /// <summary>
    /// 滚动信息类
    /// </summary>
    [ToolboxData("<{0}:MarqueeControl runat=server></{0}:MarqueeControl>"),
     Designer(typeof(Brarerio.Web.UI.Design.BrarerioControlDesigner)),
     ParseChildren(false)]
    public class MarqueeControl : WebControl
    {
        /// <summary>
        /// Passing Div to the base makes the outer element a div. With ParseChildren(false), the
        /// markup between the control's tags becomes child controls rendered inside it, and that
        /// div's ClientID is the id the client object is bound to.
        /// </summary>
        public MarqueeControl()
            : base(HtmlTextWriterTag.Div)
        { 
        }

        #region 属性
        /// <summary>
        /// 滚动的方向
        /// </summary>
        [Description("滚动方向\t(默认为 向上滚动)"), 
        DefaultValue(DirectionType.Top),
        Category("Behavior"),
        TypeConverter(typeof(DirectionType))]
        public DirectionType Direction
        {
            get {
                // An unset value returns Top, which the script receives as 0. A stored value is
                // cast straight back, which relies on the setter having stored a DirectionType.
                object obj = ViewState["_Direction.Brarerio.Web.UI.MarqueeControl"];
                if (obj == null)
                {
                    return DirectionType.Top;
                }
                else {
                    return (DirectionType)obj;
                }
            
            }
            set { ViewState["_Direction.Brarerio.Web.UI.MarqueeControl"]=value; }
        }
        /// <summary>
        /// 滚动的步长
        /// </summary>
        [Description("滚动的步长  (默认值为2,数值越大,滚动越快)"),
        Category("Behavior"),
        DefaultValue(2)]
        public int Step
        {
            get {
                // Missing or negative values become 2, but zero is kept: Step=-3 reads back as 2,
                // while Step=0 is emitted as 0.
                object obj = ViewState["_Step.Brarerio.Web.UI.MarqueeControl"];
                int re=2;
                if(obj!=null)
                {
                    int.TryParse(obj.ToString(),out re);
                    if(re<0)
                    {
                        re=2;
                    }
                }

                return re;
               }
            set { ViewState["_Step.Brarerio.Web.UI.MarqueeControl"]=value;}
        }
        /// <summary>
        /// 定时器
        /// </summary>
        [Description("定时器  (默认值为50,数值越小,滚动的速度越快,1000=1秒,建议不小于20)"),
        DefaultValue(50),
        Category("Behavior")]
        public int Timer
        {
            get
            {
                // Unset or negative reads as 50, so Timer=-10 is emitted as .Timer=50. Zero passes
                // through unchanged.
                object obj = ViewState["_Timer.Brarerio.Web.UI.MarqueeControl"];
                int re = 50;
                if (obj != null)
                {
                    int.TryParse(obj.ToString(), out re);
                    if (re < 0)
                    {
                        re = 50;
                    }
                }

                return re;
            }
            set { ViewState["_Timer.Brarerio.Web.UI.MarqueeControl"] = value; }
        }
        /// <summary>
        /// 间歇停顿延迟时间
        /// </summary>
        [Description("间歇停顿延迟时间  (默认为0不停顿,1000=1秒)"),
        DefaultValue(0),
        Category("Behavior")]
        public int DelayTime
        {
            get
            {
                // Negative and unset values both read as 0, the no-pause value its Description
                // names.
                object obj = ViewState["_DelayTime.Brarerio.Web.UI.MarqueeControl"];
                int re = 0;
                if (obj != null)
                {
                    int.TryParse(obj.ToString(), out re);
                    if (re < 0)
                    {
                        re = 0;
                    }
                }

                return re;
            }
            set { ViewState["_DelayTime.Brarerio.Web.UI.MarqueeControl"] = value; }
        }

        /// <summary>
        /// 开始时的等待时间
        /// </summary>
        [Description("开始时的等待时间  (默认或0为不等待,1000=1秒)"),
        DefaultValue(0),
        Category("Behavior")]
        public int WaitTime
        {
            get
            {
                // Same clamping as DelayTime: anything below 0 reads as 0.
                object obj = ViewState["_WaitTime.Brarerio.Web.UI.MarqueeControl"];
                int re = 0;
                if (obj != null)
                {
                    int.TryParse(obj.ToString(), out re);
                    if (re < 0)
                    {
                        re = 0;
                    }
                }

                return re;
            }
            set { ViewState["_WaitTime.Brarerio.Web.UI.MarqueeControl"] = value; }
        }

        /// <summary>
        /// 间歇滚动间距
        /// </summary>
        [Description("间歇滚动间距\t(默认为50,  -1禁止鼠标控制)"),
        DefaultValue(50),
        Category("Behavior")]
        public int ScrollStep
        {
            get
            {
                // Unlike the other numeric settings, a negative value is not replaced by the
                // default. Every negative value, such as -20, collapses to -1, the value the
                // Description ties to turning off mouse control, while an unset value still reads
                // as 50.
                object obj = ViewState["_ScrollStep.Brarerio.Web.UI.MarqueeControl"];
                int re = 50;
                if (obj != null)
                {
                    int.TryParse(obj.ToString(), out re);
                    if (re < 0)
                    {
                        re = -1;
                    }
                }

                return re;
            }
            set { ViewState["_ScrollStep.Brarerio.Web.UI.MarqueeControl"] = value; }
        }

        /// <summary>
        /// 获取或设置客户端名称
        /// </summary>
        [Description("客户端名称 默认为ClientID")]
        public string ClientInstanceName
        {
            get
            {
                // The result becomes a JavaScript global variable name in the startup script, so
                // it has to be a usable identifier and distinct for each marquee on the page. An
                // empty or unset value falls back to ClientID.
                string str = (string)ViewState["_ClientInstanceName.Brarerio.Web.UI.MarqueeControl"];
                if (!string.IsNullOrEmpty(str))
                {
                    return str;
                }

                return this.ClientID;
            }
            set { ViewState["_ClientInstanceName.Brarerio.Web.UI.MarqueeControl"] = value; }
        }

        [Description("客户端自定义脚本"),
        Category("Behavior")]
        public string ClientScript
        {
            get
            {
                // Raw script text appended verbatim between the property assignments and the Start
                // call, so it can use the instance variable and adjust it before scrolling begins.
                string str = (string)ViewState["_ClientScript.Brarerio.Web.UI.MarqueeControl"];
                if (!string.IsNullOrEmpty(str))
                {
                    return str;
                }

                return string.Empty;
            }
            set { ViewState["_ClientScript.Brarerio.Web.UI.MarqueeControl"] = value; }
        }
        #endregion

        #region 枚举
        public enum DirectionType
        {
            Top,
            Bottom,
            Left,
            Right
        }
        #endregion

        #region 事件
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Sets overflow:auto on the div's style on every load, so content larger than the box
            // stays inside it rather than stretching it.
            this.Style.Add("overflow", "auto");
        }
        protected override void OnPreRender(EventArgs e)
        {
            // All marquees share this include key, so a page with several of them loads marquee.js
            // only once. The resource name must match a web resource embedded in this assembly.
            if (!this.Page.ClientScript.IsClientScriptIncludeRegistered("MarqueeControlJS"))
            {
                this.Page.ClientScript.RegisterClientScriptInclude("MarqueeControlJS", this.Page.ClientScript.GetWebResourceUrl(GetType(), "Brarerio.Web.UI.js.marquee.js"));
            }
           
           string instanceName=   ClientInstanceName;
           System.Text.StringBuilder clientscriptString = new System.Text.StringBuilder();
           // With ClientID m1 and default settings, the script comes out as var m1=new
           // Marquee("m1",0,2); then m1.Timer=50;m1.DelayTime=0;m1.WaitTime=0;m1.ScrollStep=50;
           // and finally m1.Start();, each group on its own line.
           clientscriptString.AppendLine();
           clientscriptString.Append("var ");
           // The instance name follows var, while the ClientID goes inside the constructor's
           // quotes. A custom ClientInstanceName therefore renames only the script variable, not
           // the element it drives.
           clientscriptString.Append(instanceName);
           clientscriptString.Append("=new Marquee(\"");
           clientscriptString.Append(this.ClientID);
           clientscriptString.Append("\",");
           // The script receives the enum's value: Top=0, Bottom=1, Left=2, Right=3. Reordering
           // the enum members changes the numbers the client sees.
           clientscriptString.Append(((int)Direction).ToString());
           clientscriptString.Append(",");
           clientscriptString.Append(Step.ToString());
           clientscriptString.AppendLine(");");
           // Only pixel sizes reach the script, as plain numbers: Width=300px emits .Width=300. A
           // percentage width is left out here and appears only in the div's style.
           if(Width.Type==UnitType.Pixel)
           {
               clientscriptString.Append(instanceName );
               clientscriptString.Append(".Width=");
               clientscriptString.Append(Width.Value.ToString());
               clientscriptString.Append(";");
           }
           if(Height.Type==UnitType.Pixel)
           {
               clientscriptString.Append(instanceName );
               clientscriptString.Append(".Height=");
               clientscriptString.Append(Height.Value.ToString());
               clientscriptString.Append(";");
           }
           clientscriptString.Append(instanceName);
           clientscriptString.Append(".Timer=");
           clientscriptString.Append(Timer.ToString());
           clientscriptString.Append(";");
           clientscriptString.Append(instanceName);
           clientscriptString.Append(".DelayTime=");
           clientscriptString.Append(DelayTime.ToString());
           clientscriptString.Append(";");
           clientscriptString.Append(instanceName);
           clientscriptString.Append(".WaitTime=");
           clientscriptString.Append(WaitTime.ToString());
           clientscriptString.Append(";");
           clientscriptString.Append(instanceName);
           clientscriptString.Append(".ScrollStep=");
           clientscriptString.Append(ScrollStep.ToString());
           clientscriptString.AppendLine(";");
           if(!string.IsNullOrEmpty(ClientScript))
           {
               clientscriptString.AppendLine(ClientScript);
           }
           // Start comes last, after every assignment and the custom script, so the object starts
           // with its final settings.
           clientscriptString.Append(instanceName);
           clientscriptString.AppendLine(".Start();");
           // Because the key includes the ClientID, each marquee gets its own startup block, and a
           // repeated registration for the same control adds nothing. Passing true wraps the text
           // in script tags.
           if (!this.Page.ClientScript.IsStartupScriptRegistered("MarqueeControlStartscript" + this.ClientID))
           {
               this.Page.ClientScript.RegisterStartupScript(typeof(String), "MarqueeControlStartscript" + this.ClientID, clientscriptString.ToString(), true);
           }
           base.OnPreRender(e);
        }
        #endregion
    }
}
