/*
 * Wraps a DataList with paging state kept in ViewState and a pager written after the list. A page
 * number comes either from a query string parameter (UrlPaging) or from a posted "_input" box read
 * in OnInit and LoadPostData. RaisePostBackEvent turns that number into a PageChanging event, and
 * OnPageChanging then stores the new index and raises PageChanged unless a handler cancels. When
 * FromSection is set, DataBind fills RecordCount and a DataSource for the current page by itself.
 * Outside design mode PagerHelper, created in OnInit and given this control twice, writes the
 * pager; in design mode Render draws a static preview of it.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Brarerio.Data;
using System.Collections.Specialized;

namespace Brarerio.Web.UI
{
	/// <summary>
	/// PageDataList 的摘要说明。
	/// </summary>
	[ToolboxData("<{0}:PageDataList runat=server></{0}:PageDataList>")]
	[DefaultProperty("PageSize"),DefaultEvent("PageChanged")]
	public class PageDataList : DataList,IPostBackEventHandler,IPostBackDataHandler,IPager
	{
		#region 变量

		/// <summary>
		/// Keys for the PageChanging and PageChanged handlers in the control's Events list. Because
		/// they are static, one key object serves every instance, while each instance keeps its own
		/// handler list.
		/// </summary>
		private static readonly object EventPageChanging = new object();
        private static readonly object EventPageChanged = new object();
        /// <summary>
        /// Raw text of the page number typed or chosen in the pager box; RaisePostBackEvent falls
        /// back to it when the postback argument is empty.
        /// </summary>
        private string inputPageIndex;
        private PagerHelper pagerHelper;
		/// <summary>
		/// Query source used by DataBind; while it is null, DataBind binds whatever DataSource the
		/// page assigned.
		/// </summary>
		private Brarerio.Data.FromSection _fromSection;
        #endregion

		#region 属性
		/// <summary>
		/// 每页显示记录数
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(10)]
		[Description("每页显示记录数")]
		public int PageSize
		{
			get
			{
				Object o=ViewState["_PageSize.Brarerio.Web.UI.PageDataList"];
				int result=10;
				if(o==null)
					return 10;
				// A missing, unparsable or non-positive stored value gives 10: "25" reads as 25,
				// while "-3" or "x" reads as 10, because a failed TryParse leaves 0.
				int.TryParse(o.ToString(),out result);
				return result<=0?10:result;
			}
			set
			{
				ViewState["_PageSize.Brarerio.Web.UI.PageDataList"]=value;
			}

		}
		
		/// <summary>
		/// 当前页码
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(1)]
		[Description("当前页码")]
		public int CurrentPageIndex
		{
			get
			{
				Object o=ViewState["_CurrentPageIndex.Brarerio.Web.UI.PageDataList"];
				// The raw stored value is kept, and it is clamped to 1..PageCount only when read.
				// With 25 records at 10 per page, a stored 7 reads as 3 and a stored 0 reads as 1.
				int result=o==null?1:(int)o;
				if(result>this.PageCount && this.PageCount>0)
					return this.PageCount;
				return result<1?1:result;

			}
			set
			{
				ViewState["_CurrentPageIndex.Brarerio.Web.UI.PageDataList"]=value;
			}
		}
		
		/// <summary>
		/// 总页数
		/// </summary>
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("总页数")]
		public int PageCount
		{
			get
			{
				//因关联的数据不一定是绑定后才初始化，所以这里不能依赖于数据绑定事件.
                if (this.RecordCount == 0)
					return 1;
				// Rounds up so that a partial last page counts: 25 records at 10 per page give
				// ceil(2.5) = 3. An empty list still reports one page, so there is always a page 1
				// to show.
				return (int) Math.Ceiling((double)this.RecordCount/this.PageSize);
			}
		}
		
		/// <summary>
		/// 总记录数
		/// </summary>
		[Category("Behavior")]
        [Browsable(false)]
		[DefaultValue(0)]
		[Description("总记录数")]
		public int RecordCount
		{
			get
			{
				Object o=ViewState["_Recordcount.Brarerio.Web.UI.PageDataList"];
				// Zero until DataBind copies it from FromSection or page code sets it, and zero
				// makes PageCount 1.
				return o!=null?(int)o:0;
			}
			set
			{
				ViewState["_Recordcount.Brarerio.Web.UI.PageDataList"]=value;
			}
			
		}

        /// <summary>
        /// 是否url分页
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("是否url分页")]
        public bool UrlPaging
        {
            get
            {
                bool result = false;
                Object o = ViewState["_UrlPaging.Brarerio.Web.UI.PageDataList"];
                if (o == null)
                    return result;
                // The setter stores a bool; reading it back goes through ToString and TryParse,
                // and anything unparsable counts as false.
                bool.TryParse(o.ToString(), out result);
                return result;
            }
            set
            {
                ViewState["_UrlPaging.Brarerio.Web.UI.PageDataList"] = value;
            }
        }

        /// <summary>
        /// 分页页码的url参数名称
        /// </summary>
        [Category("Behavior")]
        [DefaultValue("page")]
        [Description("分页页码的url参数名称")]
        public string UrlPageIndexName
        {
            get
            {
                Object o = ViewState["_UrlPageIndexName.Brarerio.Web.UI.PageDataList"];
                return o != null ? (string)o : "page";
                
            }
            set
            {
                ViewState["_UrlPageIndexName.Brarerio.Web.UI.PageDataList"] = value;
            }

        }

        /// <summary>
        /// PageCssClass
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("")]
        [Description("PageCssClass")]
        [Themeable(true)]
        public string PageCssClass
        {
            get
            {
                Object o = ViewState["_PageCssClass.Brarerio.Web.UI.PageDataList"];
                return o != null ? (string)o : string.Empty;

            }
            set
            {
                ViewState["_PageCssClass.Brarerio.Web.UI.PageDataList"] = value;
            }

        }

        /// <summary>
        /// PageStyle
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("")]
        [Description("PageStyle")]
        [Themeable(true)]
        public string PageStyle
        {
            get
            {
                Object o = ViewState["_PageStyle.Brarerio.Web.UI.PageDataList"];
                return o != null ? (string)o : string.Empty;

            }
            set
            {
                ViewState["_PageStyle.Brarerio.Web.UI.PageDataList"] = value;
            }

        }

        /// <summary>
        /// Page的水平位置
        /// </summary>
        [Category("Appearance")]
        [Description("Page的水平位置")]
        [TypeConverter(typeof(PageAlignType))]
        public PageAlignType PageAlign
        {
            get
            {
                Object o = ViewState["_PageAlign.Brarerio.Web.UI.PageDataList"];
                // Defaults to right; in design mode the enum name is written as the CSS text-align
                // value.
                return o != null ? ((PageAlignType)o) : PageAlignType.right;

            }
            set
            {
                ViewState["_PageAlign.Brarerio.Web.UI.PageDataList"] = value;
            }

        }
        /// <summary>
        /// TextBox Or DropDownList Or None
        /// </summary>
        [Category("Appearance")]
        [Description("TextBox Or DropDownList Or None")]
        [TypeConverter(typeof(PageIndexBoxType))]
        public PageIndexBoxType PageIndexBox
        {
            get
            {
                Object o = ViewState["_PageIndexBox.Brarerio.Web.UI.PageDataList"];
                // Defaults to None, which shows no box. TextBox and DropDownList both post their
                // value under UniqueID + "_input".
                return o != null ? ((PageIndexBoxType)o) : PageIndexBoxType.None;
            }
            set
            {
                ViewState["_PageIndexBox.Brarerio.Web.UI.PageDataList"] = value;
            }

        }

		#endregion

        #region 数据相关

        [Browsable(false)]
        [Category("Behavior")]
        [Description("FromSection")]
        public FromSection FromSection
        {
            get { return _fromSection; }
            set { _fromSection = value; }
        }

        #endregion


        #region 方法
		
		protected override void OnInit(EventArgs e)
		{
            if (!this.DesignMode)
            {
                // Under URL paging a missing, non-numeric, zero or negative query value all become
                // page 1, as with "?page=abc" or "?page=-2". A value past the last page is stored
                // as given and clamped later, when CurrentPageIndex is read.
                if (this.UrlPaging)
                {
                    int result=1;
                    int.TryParse(this.Page.Request.QueryString[this.UrlPageIndexName],out result);
                    if(result<=0)
                        result=1;
                    this.CurrentPageIndex = result;
                }
                else
                {
                    // Otherwise the raw posted box value is kept as the fallback for
                    // RaisePostBackEvent; unlike in LoadPostData, it is not range-checked here.
                    this.inputPageIndex = this.Page.Request.Form[this.UniqueID + "_input"];
                }
            }
            base.OnInit(e);
            // The helper is created after base.OnInit so that it exists by OnPreRender and Render,
            // which both call into it; this control is passed as both arguments.
            this.pagerHelper = new PagerHelper(this, this);
            this.pagerHelper.DesignMode = this.DesignMode;
		}

        

        public override void DataBind()
        {
            if (this._fromSection != null)
            {
                // RecordCount has to be set before CurrentPageIndex is read on the next line,
                // because the index is clamped against the PageCount derived from it. With a
                // stored page 5, 12 records and PageSize 10, page 2 is requested.
                this.RecordCount = this._fromSection.Count();
                this.DataSource = this._fromSection.Page(this.PageSize, this.CurrentPageIndex).ToDataTable();
            }
            // Runs whether or not FromSection was set, so a DataSource assigned by page code still
            // binds as usual.
            base.DataBind();
        }
		
		protected override void Render(HtmlTextWriter writer)
		{
			// The list markup comes first and the pager follows it.
			base.Render(writer);
            if (!this.DesignMode)
            {
                this.pagerHelper.Render(writer);
            }
            else
            {
                // Design-time preview only: a static pager built from the current property values,
                // whose arrows and page number do nothing. The CSS class falls back to
                // "pagedefault" when PageCssClass is empty.
                if (!string.IsNullOrEmpty(this.PageCssClass))
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.PageCssClass);
                else
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "pagedefault");


                if (!string.IsNullOrEmpty(this.PageStyle))
                    writer.AddAttribute(HtmlTextWriterAttribute.Style, this.PageStyle);

                writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, this.PageAlign.ToString());

                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "div");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);

                // With 25 records, PageSize 10 and page 1, this writes 第1/3页，每页10条，共25条 followed
                // by spaces.
                writer.Write("第" + this.CurrentPageIndex.ToString() + "/" + this.PageCount.ToString() + "页，每页" + PageSize.ToString() + "条，共" + this.RecordCount.ToString() + "条  &nbsp;&nbsp;&nbsp;&nbsp;");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.Write("<<");
                writer.RenderEndTag();
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.Write("<");
                writer.RenderEndTag();

                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.Write("1");
                writer.RenderEndTag();
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.Write(">");
                writer.RenderEndTag();
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.Write(">>");
                writer.RenderEndTag();

                if (this.PageIndexBox == PageIndexBoxType.TextBox)
                {
                    // The id and name match the UniqueID + "_input" key that OnInit and
                    // LoadPostData read.
                    writer.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_input");
                    writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID + "_input");
                    writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "30px");
                    writer.AddAttribute(HtmlTextWriterAttribute.Value, this.CurrentPageIndex.ToString());
                    writer.RenderBeginTag(HtmlTextWriterTag.Input);
                    writer.RenderEndTag();

                    writer.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_btn");
                    writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID + "_btn");
                    writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
                    writer.AddAttribute(HtmlTextWriterAttribute.Value, "Go");
                    writer.RenderBeginTag(HtmlTextWriterTag.Input);
                    writer.RenderEndTag();
                }
                else if (this.PageIndexBox == PageIndexBoxType.DropDownList)
                {
                    writer.Write(" 转到第");
                    writer.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_input");
                    writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID + "_input");
                    writer.RenderBeginTag(HtmlTextWriterTag.Select);
                    // Writes one option per page from 1 to PageCount and marks the current page
                    // selected, so 3 pages give options 1, 2 and 3.
                    for (int i = 1; i <= this.PageCount; i++)
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Value, i.ToString());
                        if (i == this.CurrentPageIndex)
                        {
                            writer.AddAttribute(HtmlTextWriterAttribute.Selected, "true");
                        }
                        writer.RenderBeginTag(HtmlTextWriterTag.Option);
                        writer.Write(i.ToString());
                        writer.RenderEndTag();
                    }
                    writer.RenderEndTag();
                    writer.Write("页");
                }
                // Closes the wrapper div opened before the summary text.
                writer.RenderEndTag();

            }
		}
		
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
            // Here the helper's OnPreRender runs after base.OnPreRender.
            this.pagerHelper.OnPreRender();
		}
		#endregion

		#region 事件

		
		public event PageChangingEventHandler PageChanging
		{
			add{Events.AddHandler(EventPageChanging,value);}
			remove{Events.RemoveHandler(EventPageChanging,value);}
		}

        public event EventHandler PageChanged
		{
			add{Events.AddHandler(EventPageChanged,value);}
			remove{Events.RemoveHandler(EventPageChanged,value);}
		}

		
		public void RaisePostBackEvent(string eventArgument)
		{
            // Starts from the current page, so a failed parse leaves the page unchanged.
            int newIndex = this.CurrentPageIndex;
            try
            {
                // An empty argument falls back to the box value. If that is also null or not a
                // number, int.Parse throws and the empty catch keeps the current page. Nothing is
                // range-checked here: "9" with three pages passes through, and CurrentPageIndex
                // clamps it when read.
                if (string.IsNullOrEmpty(eventArgument))
                    eventArgument = inputPageIndex;
                newIndex = int.Parse(eventArgument);
            }
            catch { }

            PageChangingEventArgs e = new PageChangingEventArgs(newIndex);
			this.OnPageChanging(e);
		}

		
		/// <summary>
		/// Only keeps the posted value if it parses to a page between 1 and PageCount. With 3
		/// pages, "2" is kept, while "0", "7" and "abc" are dropped. It returns false, so
		/// RaisePostDataChangedEvent is never needed.
		/// </summary>
		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
            string pageIndex = postCollection[this.UniqueID + "_input"];
            if (!string.IsNullOrEmpty(pageIndex))
            {
                int value=0;
                int.TryParse(pageIndex, out value);
                if (value > 0 && value <= this.PageCount)
                    this.inputPageIndex = pageIndex;
            }
            return false;
		}

		
		public void RaisePostDataChangedEvent()
		{
		}

		
		protected virtual void OnPageChanging(PageChangingEventArgs e)
		{
			// With no PageChanging handler, the new index is applied directly. With a handler,
			// setting e.Cancel blocks both the change and PageChanged, except under UrlPaging,
			// where the change is applied regardless.
			PageChangingEventHandler phandler=(PageChangingEventHandler)Events[EventPageChanging];
            if (phandler != null)
            {
                phandler(this, e);
                if (!e.Cancel || this.UrlPaging)
                {
                    this.CurrentPageIndex = e.NewPageIndex;
                    this.OnPageChanged(EventArgs.Empty);
                }
            }
            else
            {
                this.CurrentPageIndex = e.NewPageIndex;
                this.OnPageChanged(EventArgs.Empty);
            }
		}


		protected virtual void OnPageChanged(EventArgs e)
		{
            // Raised only after the new index is stored, so handlers already see the new
            // CurrentPageIndex and can call DataBind to load that page.
            EventHandler phandler = (EventHandler)Events[EventPageChanged];
            if (phandler != null)
                phandler(this, e);
		}
		#endregion

        /// <summary>
        /// The delegate is nested, so PageDataList.PageChangingEventHandler is a separate type from
        /// the one nested in PageRepeater; handlers must be built from this one.
        /// </summary>
        public delegate void PageChangingEventHandler(object sender, PageChangingEventArgs e);
    }
}
