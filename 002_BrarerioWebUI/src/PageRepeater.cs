/*
 * Gives a Repeater the same paging model as PageDataList, with its state kept in ViewState under
 * PageRepeater keys. The page number comes from the query string under UrlPaging, or else from the
 * posted "_input" box. RaisePostBackEvent feeds it through PageChanging into CurrentPageIndex and
 * then PageChanged. DataBind fetches the record count and the current page from FromSection when
 * one is set. Render hands the pager to PagerHelper in every mode, with no design-time preview of
 * its own, and OnPreRender calls the helper before the base class.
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
	/// PageRepeater 的摘要说明。
	/// </summary>
	[ToolboxData("<{0}:PageRepeater runat=server></{0}:PageRepeater>")]
	[DefaultProperty("PageSize"),DefaultEvent("PageChanged") ]
    public class PageRepeater : Repeater, IPostBackEventHandler, IPostBackDataHandler,IPager
	{
		#region 变量

		/// <summary>
		/// Static keys into each instance's Events list for the two paging events.
		/// </summary>
		private static readonly object EventPageChanging = new object();
        private static readonly object EventPageChanged = new object();
        /// <summary>
        /// Raw posted page text, used by RaisePostBackEvent when the postback argument is empty.
        /// </summary>
        private string inputPageIndex;
        private PagerHelper pagerHelper;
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
				Object o=ViewState["_PageSize.Brarerio.Web.UI.PageRepeater"];
				int result=10;
				if(o==null)
					return 10;
				// A missing, unparsable or non-positive stored size falls back to 10.
				int.TryParse(o.ToString(),out result);
				return result<=0?10:result;
			}
			set
			{
				ViewState["_PageSize.Brarerio.Web.UI.PageRepeater"]=value;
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
				Object o=ViewState["_CurrentPageIndex.Brarerio.Web.UI.PageRepeater"];
				// Clamped on read: with 42 records at PageSize 20, PageCount is 3, so a stored 4
				// reads as 3 and a stored -1 reads as 1.
				int result=o==null?1:(int)o;
				if(result>this.PageCount && this.PageCount>0)
					return this.PageCount;
				return result<1?1:result;

			}
			set
			{
				ViewState["_CurrentPageIndex.Brarerio.Web.UI.PageRepeater"]=value;
			}
		}
		
		/// <summary>
		/// 总页数
		/// </summary>
		[Description("总页数")]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int PageCount
		{
			get
			{
				//因关联的数据不一定是绑定后才初始化，所以这里不能依赖于数据绑定事件.
                if (this.RecordCount == 0)
					return 1;
				// 42 records at 20 per page give ceil(2.1) = 3 pages; no records gives 1.
				return (int) Math.Ceiling((double)this.RecordCount/this.PageSize);
			}
		}
		
		/// <summary>
		/// 总记录数
		/// </summary>
		[Description("总记录数")]
		[Browsable(false)]
        [DefaultValue(0)]
        [Category("Behavior")]
		public int RecordCount
		{
			get
			{
				Object o=ViewState["_Recordcount.Brarerio.Web.UI.PageRepeater"];
				// Zero until DataBind or page code sets it.
				return o!=null?(int)o:0;
			}
			set
			{
				ViewState["_Recordcount.Brarerio.Web.UI.PageRepeater"]=value;
			}
			
		}

        /// <summary>
        /// 是否url分页
        /// </summary>
        [Description("是否url分页")]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool UrlPaging
        {
            get
            {
                bool result = false;
                Object o = ViewState["_UrlPaging.Brarerio.Web.UI.PageRepeater"];
                if (o == null)
                    return result;
                // Round-trips the stored bool through text; unparsable reads as false.
                bool.TryParse(o.ToString(), out result);
                return result;
            }
            set
            {
                ViewState["_UrlPaging.Brarerio.Web.UI.PageRepeater"] = value;
            }
        }

        /// <summary>
        /// 分页页码的url参数名称
        /// </summary>
        [DefaultValue("page")]
        [Description("分页页码的url参数名称")]
        [Category("Behavior")]
        public string UrlPageIndexName
        {
            get
            {
                Object o = ViewState["_UrlPageIndexName.Brarerio.Web.UI.PageRepeater"];
                return o != null ? (string)o : "page";
                
            }
            set
            {
                ViewState["_UrlPageIndexName.Brarerio.Web.UI.PageRepeater"] = value;
            }

        }

        /// <summary>
        /// PageCssClass
        /// </summary>
        [Description("PageCssClass")]
        [Category("Appearance")]
        [DefaultValue("")]
        [Themeable(true)]
        public string PageCssClass
        {
            get
            {
                Object o = ViewState["_PageCssClass.Brarerio.Web.UI.PageRepeater"];
                return o != null ? (string)o : string.Empty;

            }
            set
            {
                ViewState["_PageCssClass.Brarerio.Web.UI.PageRepeater"] = value;
            }

        }

        /// <summary>
        /// PageStyle
        /// </summary>
        [Description("PageStyle")]
        [Category("Appearance")]
        [DefaultValue("")]
        [Themeable(true)]
        public string PageStyle
        {
            get
            {
                Object o = ViewState["_PageStyle.Brarerio.Web.UI.PageRepeater"];
                return o != null ? (string)o : string.Empty;

            }
            set
            {
                ViewState["_PageStyle.Brarerio.Web.UI.PageRepeater"] = value;
            }

        }

        /// <summary>
        /// Page的水平位置
        /// </summary>
        [Description("Page的水平位置")]
        [Category("Appearance")]
        [TypeConverter(typeof(PageAlignType))]
        public PageAlignType PageAlign
        {
            get
            {
                Object o = ViewState["_PageAlign.Brarerio.Web.UI.PageRepeater"];
                // Defaults to right alignment.
                return o != null ? ((PageAlignType)o) : PageAlignType.right;

            }
            set
            {
                ViewState["_PageAlign.Brarerio.Web.UI.PageRepeater"] = value;
            }

        }

        /// <summary>
        /// TextBox Or DropDownList Or None
        /// </summary>
        [Description("TextBox Or DropDownList Or None")]
        [Category("Appearance")]
        [TypeConverter(typeof(PageIndexBoxType))]
        public PageIndexBoxType PageIndexBox
        {
            get
            {
                Object o = ViewState["_PageIndexBox.Brarerio.Web.UI.PageRepeater"];
                return o != null ? ((PageIndexBoxType)o) : PageIndexBoxType.None;
            }
            set
            {
                ViewState["_PageIndexBox.Brarerio.Web.UI.PageRepeater"] = value;
            }

        }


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


		#endregion

        #region 重载&重写父类方法

        protected override void OnInit(EventArgs e)
        {
            if (!this.DesignMode)
            {
                if (this.UrlPaging)
                {
                    int result = 1;
                    // A missing or unparsable parameter leaves 0, which becomes 1, and so does
                    // "?page=0". Large values are stored as they are and clamped when read.
                    int.TryParse(this.Page.Request.QueryString[this.UrlPageIndexName], out result);
                    if (result <= 0)
                        result = 1;
                    this.CurrentPageIndex = result;
                }
                else
                {
                    // Not range-checked here; LoadPostData replaces it only with an in-range
                    // value.
                    this.inputPageIndex = this.Page.Request.Form[this.UniqueID + "_input"];
                }
            }
            base.OnInit(e);
            this.pagerHelper = new PagerHelper(this, this);
            // Render calls the helper in design mode as well, so the helper is told which mode it
            // is in.
            this.pagerHelper.DesignMode = this.DesignMode;
        }


        public override void DataBind()
        {
            if (this._fromSection != null)
            {
                // Set first, because CurrentPageIndex on the next line is clamped against the
                // PageCount derived from it. With 42 records, PageSize 20 and a stored page 5,
                // page 3 is fetched.
                this.RecordCount = this._fromSection.Count();
                base.DataSource = this._fromSection.Page(this.PageSize, this.CurrentPageIndex).ToDataTable();
            }
            // Runs even without FromSection, binding a DataSource set by page code.
            base.DataBind();
        }
		
		protected override void Render(HtmlTextWriter writer)
		{
			base.Render(writer);
            // The pager is written after the repeater's items.
            this.pagerHelper.Render(writer);
		}
		
		protected override void OnPreRender(EventArgs e)
		{
            // The helper's OnPreRender runs before base.OnPreRender here, the reverse of
            // PageDataList.
            this.pagerHelper.OnPreRender();
			base.OnPreRender(e);
		}
		#endregion

		#region 事件

        public event PageChangingEventHandler PageChanging
        {
            add { Events.AddHandler(EventPageChanging, value); }
            remove { Events.RemoveHandler(EventPageChanging, value); }
        }

        public event EventHandler PageChanged
		{
			add{Events.AddHandler(EventPageChanged,value);}
			remove{Events.RemoveHandler(EventPageChanged,value);}
		}

		
		public void RaisePostBackEvent(string eventArgument)
		{
            // The current page is the result whenever parsing fails.
            int newIndex=this.CurrentPageIndex;
            try
            {
                // An empty argument falls back to the box text. A null or non-numeric value makes
                // int.Parse throw, and the catch keeps the current page. Out-of-range numbers pass
                // through and are clamped when read.
                if (string.IsNullOrEmpty(eventArgument))
                    eventArgument = this.inputPageIndex;
                newIndex = int.Parse(eventArgument);
            }
            catch { }

            PageChangingEventArgs e = new PageChangingEventArgs(newIndex);
			this.OnPageChanging(e);
		}

		
		/// <summary>
		/// Accepts only a posted page between 1 and PageCount, then returns false.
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
			PageChangingEventHandler phandler=(PageChangingEventHandler)Events[EventPageChanging];
            if (phandler != null)
            {
                phandler(this, e);
                // A cancelling handler stops the change and PageChanged unless UrlPaging is on;
                // with no handler, the change is always applied.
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
            // Fires after CurrentPageIndex holds the new page.
            EventHandler phandler = (EventHandler)Events[EventPageChanged];
            if (phandler != null)
                phandler(this, e);
		}
		#endregion

        /// <summary>
        /// Nested delegate, distinct from PageDataList's delegate of the same name.
        /// </summary>
        public delegate void PageChangingEventHandler(object sender, PageChangingEventArgs e);
    }
}
