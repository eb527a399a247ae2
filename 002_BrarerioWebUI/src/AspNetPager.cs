/*
 * Paging control that keeps its page size, current page, record count and display options in
 * ViewState. It hands script registration and HTML output to a PagerHelper created in OnInit,
 * passing itself as both the IPager source and the host control. A page change comes either from
 * the query string in URL paging mode, or from a postback. That postback's argument is a page
 * number or, when empty, the value posted in the "_input" box. RaisePostBackEvent turns it into a
 * PageChanging event that handlers may cancel, then stores the new index and raises PageChanged.
 * The host page sets RecordCount, from which PageCount and the clamped CurrentPageIndex are
 * derived.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Web.UI.Design;
using System.Web;
using System.Collections.Specialized;

namespace Brarerio.Web.UI
{
    [DefaultEvent("PageChanged"), ToolboxData("<{0}:AspNetPager runat=server></{0}:AspNetPager>"), DefaultProperty("PageSize")]
    public class AspNetPager : System.Web.UI.Control, IPostBackEventHandler, IPostBackDataHandler, IPager
    {
        /// <summary>
        /// 用户输入的页码
        /// </summary>
        private string inputPageIndex;
        /// <summary>
        /// Created in OnInit, so OnPreRender and Render depend on Init having run first.
        /// </summary>
        private PagerHelper pagerHelper;

        #region 公有属性
        /// <summary>
        /// 获取或设置每页显示记录数
        /// </summary>
        [Description("每页显示记录数"), Category("Behavior"), DefaultValue(10)]
        public int PageSize
        {
            get
            {
                // Stored values are read back through ToString and TryParse, so anything that does
                // not parse, and any value of zero or less, yields the default of 10.
                object o = this.ViewState["_PageSize.Brarerio.Web.UI.AspNetPager"];

                int value = 10;
                if (o == null)
                {
                    return value;
                }
                else
                {
                    Int32.TryParse(o.ToString(), out value);
                    if (value <= 0)
                    {
                        return 10;
                    }
                    else
                    {
                        return value;
                    }
                }
            }
            set
            {
                this.ViewState["_PageSize.Brarerio.Web.UI.AspNetPager"] = value;
            }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        /// <remarks>非法值将自动转化为有效值</remarks>
        [Description("当前页码"), Category("Behavior"), DefaultValue(1)]
        public int CurrentPageIndex
        {
            get
            {

                object o = ViewState["_CurrentPageIndex.Brarerio.Web.UI.AspNetPager"];
                // The cast assumes the ViewState entry was written by the setter as an int.
                int value = o == null ? 1 : (int)o;
                // The stored value is clamped only on read and never rewritten: with PageCount 3 a
                // stored 5 reads as 3, and a stored 0 reads as 1, so RecordCount and PageSize must
                // be set before this value is relied on.
                if (value > this.PageCount && this.PageCount > 0)
                {
                    value = this.PageCount;
                }
                else if (value < 1)
                {
                    value = 1;
                }
                return value;
            }
            set
            {
                // Any int is accepted here; the getter does the clamping.
                ViewState["_CurrentPageIndex.Brarerio.Web.UI.AspNetPager"] = value;
            }
        }

        /// <summary>
        /// 总页数=个数/每页显示个数
        /// </summary>
        [Description("总页数"), Category("Behavior"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PageCount
        {
            get
            {
                // No records still count as one page, so the pager shows 1/1 rather than zero
                // pages.
                if (this.RecordCount == 0)
                {
                    return 1;
                }
                else
                {
                    // Rounds up so a partial last page counts: 25 records at 10 per page give
                    // Math.Ceiling(2.5) = 3.
                    return (int)Math.Ceiling((double)this.RecordCount / this.PageSize);
                }
            }
        }



        #region 总记录数
        /// <summary>
        /// 总记录数 
        /// </summary>
        [Description("总记录数"), Category("Behavior"), Browsable(false), DefaultValue(0)]
        public int RecordCount
        {
            get
            {
                object o = ViewState["_Recordcount.Brarerio.Web.UI.AspNetPager"];
                if (o != null)
                { return (int)o; }
                else
                    return 0;
            }
            set
            {
                ViewState["_Recordcount.Brarerio.Web.UI.AspNetPager"] = value;
            }
        }
        #endregion

        #region 是否使用url分页
        /// <summary>
        /// 是否Url分页
        /// </summary>
        [Description("是否url分页"), Category("Behavior"), DefaultValue(false)]
        public bool UrlPaging
        {
            get
            {
                bool value = false;
                object o = ViewState["_UrlPaging.Brarerio.Web.UI.AspNetPager"];
                if (o == null)
                {
                    return value;
                }
                else
                {
                    // A stored bool round-trips through ToString as "True" or "False", which
                    // TryParse accepts; anything else yields false.
                    Boolean.TryParse(o.ToString(), out value); return value;
                }
            }
            set
            {
                ViewState["_UrlPaging.Brarerio.Web.UI.AspNetPager"] = value;
            }
        }
        #endregion


        /// <summary>
        /// 分页页码的url参数名称
        /// </summary>
        [Description("分页页码的url参数名称"), Category("Behavior"), DefaultValue("page")]
        public string UrlPageIndexName
        {
            get
            {
                object o = ViewState["_UrlPageIndexName.Brarerio.Web.UI.AspNetPager"];
                if (o != null)
                    return (string)o;
                // Default query-string name, so links look like ?page=3 unless this is changed.
                return "page";
            }
            set
            {
                ViewState["_UrlPageIndexName.Brarerio.Web.UI.AspNetPager"] = value;
            }
        }

        #region PageCssClass
        /// <summary>
        /// PageCssClass
        /// </summary>
        [Category("Appearance"), Description("PageCssClass"), DefaultValue(""), Themeable(true)]
        public string PageCssClass
        {
            get
            {
                object o = ViewState["_PageCssClass.Brarerio.Web.UI.AspNetPager"];
                if (o != null)
                    return (string)o;
                // An empty class makes PagerHelper link the embedded stylesheet and use its
                // "pagedefault" class.
                return string.Empty;
            }
            set
            {
                ViewState["_PageCssClass.Brarerio.Web.UI.AspNetPager"] = value;
            }
        }
        #endregion

        #region PageStyle
        /// <summary>
        /// PageStyle
        /// </summary>
        [Description("PageStyle"), Category("Appearance"), DefaultValue(""), Themeable(true)]
        public string PageStyle
        {
            get
            {
                object o = ViewState["_PageStyle.Brarerio.Web.UI.AspNetPager"];
                if (o != null)
                    return (string)o;
                return string.Empty;
            }
            set
            {
                ViewState["_PageStyle.Brarerio.Web.UI.AspNetPager"] = value;
            }
        }
        #endregion

        #region Page水平对齐
        /// <summary>
        /// Page水平对齐
        /// </summary>
        [Description("Page的水平位置"), Category("Appearance"), TypeConverter(typeof(PageAlignType))]
        public PageAlignType PageAlign
        {
            get
            {
                object o = ViewState["_PageAlign.Brarerio.Web.UI.AspNetPager"];
                if (o != null)
                    return (PageAlignType)o;
                return PageAlignType.right;
            }
            set
            {
                ViewState["_PageAlign.Brarerio.Web.UI.AspNetPager"] = value;
            }
        }
        #endregion

        #region 指定位置按钮
        /// <summary>
        /// 指定位置按钮
        /// </summary>
        [Description("TextBox Or DropDownList Or None"), Category("Appearance"), TypeConverter(typeof(PageIndexBoxType))]
        public PageIndexBoxType PageIndexBox
        {
            get
            {
                object o = ViewState["_PageIndexBox.Brarerio.Web.UI.AspNetPager"];
                if (o != null)
                    return (PageIndexBoxType)o;
                // By default no jump box is rendered.
                return PageIndexBoxType.None;
            }
            set
            {
                ViewState["_PageIndexBox.Brarerio.Web.UI.AspNetPager"] = value;
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// 重载OnInit方法获取URL中传送页码
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // In the designer there is no request to read.
            if (!this.DesignMode)
            {
                // UrlPaging and UrlPageIndexName must already be set when Init runs, since the
                // page source is chosen here.
                if (UrlPaging)
                {
                    int page = 1;
                    // A missing or non-numeric value leaves TryParse with 0, which the next check
                    // turns into 1; e.g. ?page=abc opens page 1, and a too-large number is later
                    // clamped by the CurrentPageIndex getter.
                    System.Int32.TryParse(Page.Request.QueryString[UrlPageIndexName], out page);
                    if (page <= 0)
                    {
                        page = 1;
                    }
                    this.CurrentPageIndex = page;
                }
                else
                {
                    // The jump box posts under UniqueID + "_input", the name PagerHelper gives it;
                    // the value is taken here without a range check.
                    this.inputPageIndex = Page.Request.Form[this.UniqueID + "_input"];
                }
            }
            base.OnInit(e);
            // The control passes itself twice: as IPager for the paging values and as Control for
            // Page, UniqueID and postback links.
            pagerHelper = new PagerHelper(this, this);
            pagerHelper.DesignMode = DesignMode;
        }

        /// <summary>
        /// 重载Render方法呈现AspNetPager
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            pagerHelper.Render(writer);
        }

        #region OnPreRender
        protected override void OnPreRender(System.EventArgs e)
        {
            pagerHelper.OnPreRender();

            base.OnPreRender(e);
        }
        #endregion

        #region  IPostBackEventHandler 成员

        /// <summary>
        /// PostBack事件
        /// </summary>
        /// <param name="eventArgument">[表单元素名称,Text或者SelectedValue]</param>
        public void RaisePostBackEvent(string eventArgument)
        {
            // Starts from the current page so a bad or missing argument leaves the page where it
            // is.
            int newPageIndex = CurrentPageIndex;
            try
            {
                // The Go button and drop-down post back with an empty argument (see PagerHelper),
                // so the number comes from the posted input box instead; page links pass the
                // number itself.
                if (string.IsNullOrEmpty(eventArgument))
                {
                    eventArgument = this.inputPageIndex;
                }
                // Int32.Parse throws on null or non-numeric text and the empty catch keeps the
                // current page; the parsed number is not range-checked here, the CurrentPageIndex
                // getter clamps it.
                newPageIndex = Int32.Parse(eventArgument);
            }
            catch
            {
            }
            PageChangingEventArgs args = new PageChangingEventArgs(newPageIndex);
            OnPageChanging(args);
        }

        #endregion

        #region IPostBackDataHandler 成员

        /// <summary>
        /// 加载页码输入框或下拉框提交的页码
        /// </summary>
        /// <returns>始终返回false，不引发PostBack数据更改事件</returns>
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            // Only a number from 1 to PageCount replaces inputPageIndex; e.g. with 5 pages an
            // entry of 9 or "x" is ignored and the value read in OnInit stays.
            string pageIndex = postCollection[this.UniqueID + "_input"];
            if (!string.IsNullOrEmpty(pageIndex))
            {
                int index = 0;
                Int32.TryParse(pageIndex, out index);

                if (index > 0 && index <= PageCount)
                {
                    this.inputPageIndex = pageIndex;
                }
            }
            // Returning false means RaisePostDataChangedEvent is never requested, so it is left
            // empty.
            return false;
        }

        /// <summary>
        /// 当服务器控件需要引发PostBack数据更改事件的时调用
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
        }
        #endregion
        #region Events
        /// <summary>
        /// Keys into the control's Events list, one static object per event.
        /// </summary>
        private static readonly object EventPageChanging = new object();
        private static readonly object EventPageChanged = new object();

        protected virtual void OnPageChanging(PageChangingEventArgs e)
        {
            PageChangingEventHandler handler = (PageChangingEventHandler)this.Events[EventPageChanging];
            if (handler != null)
            {
                handler(this, e);
                // A handler can veto the change through Cancel, except in URL paging mode, where
                // the new index is applied regardless and PageChanged still fires.
                if (!e.Cancel || UrlPaging)
                {
                    this.CurrentPageIndex = e.NewPageIndex;
                    OnPageChanged(EventArgs.Empty);
                }
            }
            else
            {
                // With no PageChanging subscribers the change always goes through.
                this.CurrentPageIndex = e.NewPageIndex;
                OnPageChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnPageChanged(EventArgs e)
        {
            EventHandler handler = (EventHandler)this.Events[EventPageChanged];
            if (handler != null)
                handler(this, e);
        }

        public delegate void PageChangingEventHandler(object sender, PageChangingEventArgs e);

        /// <summary>
        /// 页码改变事件之前发生
        /// </summary>
        public event PageChangingEventHandler PageChanging
        {
            add { this.Events.AddHandler(EventPageChanging, value); }
            remove { this.Events.RemoveHandler(EventPageChanging, value); }
        }

        /// <summary>
        /// 页码改变事件之后发生
        /// </summary>
        public event EventHandler PageChanged
        {
            add { this.Events.AddHandler(EventPageChanged, value); }
            remove { this.Events.RemoveHandler(EventPageChanged, value); }
        }

        #endregion
    }

    #region PageChangingEventArgs
    /// <summary>
    /// Carries the requested page number to PageChanging handlers; the inherited Cancel flag lets
    /// them reject it outside URL paging mode.
    /// </summary>
    public sealed class PageChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        private readonly int _newpageindex;

        public PageChangingEventArgs(int newPageIndex)
        {
            _newpageindex = newPageIndex;
        }

        public int NewPageIndex { get { return _newpageindex; } }

    }
    #endregion

}
