/*
 * Produces the script registration and HTML for a pager, reading every paging value through IPager
 * and using the host Control only for its Page, UniqueID and postback links. OnPreRender registers
 * pager.js and, when no custom class is set, links the embedded stylesheet. In URL paging mode it
 * also emits startUrlString and endUrlString as JavaScript variables. Render writes one div with a
 * summary, first and previous links, a window of ten page numbers with ellipsis links, next and
 * last links, and an optional text box or drop-down for jumping. getHrefstring builds every link,
 * either as a URL with the page number spliced in or as a postback carrying the number.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Web.UI.Design;
using System.Web;
using System.Data;

namespace Brarerio.Web.UI
{
    public class PagerHelper
    {

        private IPager pager;
        private Control control;
        private bool designMode;
        /// <summary>
        /// Set after the first URL split so the request URL is parsed only once per helper;
        /// AspNetPager creates a new helper in each OnInit.
        /// </summary>
        private bool iscompleteUrl = false;
        /// <summary>
        /// Text before and after the page number in every URL-paging link, filled by getHrefstring.
        /// </summary>
        private string startUrlString = string.Empty;
        private string endUrlString = string.Empty;
        /// <summary>
        /// 分页帮助类构造函数
        /// </summary>
        /// <param name="pager">IPager控件</param>
        /// <param name="control">要分页控件</param>
        public PagerHelper(IPager pager, Control control)
        {
            this.pager = pager;
            this.control = control;
        }

        /// <summary>
        /// 标识出了用户当前是否工作在设计模式中
        /// </summary>
        public bool DesignMode
        {
            get { return designMode; }
            set { designMode = value; }
        }
        #region 私有属性
        private Page Page
        {
            get { return control.Page; }
        }

        private int PageSize
        {
            get { return pager.PageSize; }
        }

        private int CurrentPageIndex
        {
            get { return pager.CurrentPageIndex; }
        }

        private int PageCount
        {
            get { return pager.PageCount; }
        }

        private int RecordCount
        {
            get { return pager.RecordCount; }
        }

        private bool UrlPaging
        {
            get { return pager.UrlPaging; }
        }

        private string UrlPageIndexName
        {
            get { return pager.UrlPageIndexName; }
        }


        private string PageCssClass
        {
            get { return pager.PageCssClass; }
        }

        private string PageStyle
        {
            get { return pager.PageStyle; }
        }

        private PageAlignType PageAlign
        {
            get { return pager.PageAlign; }
        }

        private PageIndexBoxType PageIndexBox
        {
            get { return pager.PageIndexBox; }
        }

        /// <summary>
        /// Prefix for the ids and names of the div, input box and Go button; AspNetPager reads the
        /// box back as UniqueID + "_input".
        /// </summary>
        private string UniqueID
        {
            get { return control.UniqueID; }
        }

        #endregion

        /// <summary>
        /// 注册分页所需的脚本和样式，控件应在调用 base.OnPreRender(e) 之前调用此方法
        /// </summary>
        public void OnPreRender()
        {
            //添加脚本
            if (!Page.ClientScript.IsClientScriptIncludeRegistered("Brarerio.Web.UI.PagerJS"))
            {
                // A fixed key means several pagers on one page share a single script include.
                this.Page.ClientScript.RegisterClientScriptInclude("Brarerio.Web.UI.PagerJS", Page.ClientScript.GetWebResourceUrl(this.GetType(), "Brarerio.Web.UI.js.pager.js"));
            }
            // The stylesheet is linked only when no custom class is set, matching Render's
            // fallback to the "pagedefault" class.
            if (string.IsNullOrEmpty(PageCssClass))
            {

                //添加样式
                string CssString = "<link href='" + Page.ClientScript.GetWebResourceUrl(this.GetType(), "Brarerio.Web.UI.css.pager.css") + "' rel='stylesheet' type='text/css' />";
                string controlid = "PagerCSS";
                // The fixed id PagerCSS keeps a second pager from adding a duplicate link to the
                // page header.
                if (Page.Header.FindControl(controlid) == null)
                {
                    System.Web.UI.WebControls.Literal csscontrol = new System.Web.UI.WebControls.Literal();
                    csscontrol.ID = controlid;
                    csscontrol.Text = CssString;
                    Page.Header.Controls.Add(csscontrol);
                }
            }
            if (UrlPaging && !Page.ClientScript.IsClientScriptBlockRegistered("Brarerio.Web.UI.Pager"))
            {
                //添加脚本
                StringBuilder sd = new StringBuilder();
                // Called only for its side effect of filling startUrlString and endUrlString; the
                // returned link is discarded.
                getHrefstring(1);
                sd.AppendLine();
                sd.Append("var startUrlString='");
                // Escaping single quotes keeps the URL inside the quoted JavaScript string
                // literal.
                sd.Append(startUrlString.Replace("'", "\\'"));
                sd.Append("';var endUrlString='");
                sd.Append(endUrlString.Replace("'", "\\'"));
                sd.AppendLine("';");
                // Registered once per page under a fixed key, so with several URL-paging pagers
                // only the first one's URL parts are emitted.
                Page.ClientScript.RegisterClientScriptBlock(typeof(string), "Brarerio.Web.UI.Pager", sd.ToString(), true);
            }
        }
        /// <summary>
        /// 呈现分页控件
        /// </summary>
        public void Render(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(PageCssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, PageCssClass);
            }
            else
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "pagedefault");
            }

            if (!string.IsNullOrEmpty(PageStyle))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Style, PageStyle);
            }

            // The enum member name is written directly as the CSS text-align value, e.g.
            // PageAlignType.right becomes text-align:right.
            writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, PageAlign.ToString());

            // AddAttribute calls queue attributes that RenderBeginTag writes onto the next tag, so
            // each must come before its tag.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "div");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);


            // Summary of current page, page count, page size and record count, followed by
            // non-breaking spaces.
            writer.Write("第" + CurrentPageIndex.ToString() + "/" + PageCount.ToString() + "页，每页" + PageSize.ToString() + "条，共" + RecordCount.ToString() + "条  &nbsp;&nbsp;&nbsp;&nbsp;");

            // On the first page the first and previous controls become disabled spans instead of
            // links.
            if (CurrentPageIndex > 1)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, getHrefstring(1));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
            }
            else
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "disabled");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
            }
            writer.Write("<<");
            writer.RenderEndTag();


            if (CurrentPageIndex > 1)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, getHrefstring(CurrentPageIndex - 1));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
            }
            else
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "disabled");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
            }
            writer.Write("<");
            writer.RenderEndTag();

            // lastGroup is the zero-based group of ten holding the last page; group is the group of
            // the current page.
            int lastGroup = (PageCount - 1) / 10;
            int group = (CurrentPageIndex - 1) / 10;
            // start and end bound the current group, for example page 23 gives group = 2,
            // start = 21, end = 31, so pages 21 to 30 are shown.
            int start = group * 10 + 1;
            int end = start + 10;
            // The leading ellipsis links to the last page of the previous group, e.g. page 23
            // links to page 20; it appears from the second group on.
            if (CurrentPageIndex > 10)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, getHrefstring(start - 1));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.Write("...");
                writer.RenderEndTag();
            }

            // Stops at PageCount, so with 25 pages the last group shows only 21 to 25.
            for (int i = start; i < end; i++)
            {
                if (i > PageCount)
                {
                    break;
                }
                // The current page is a span with class current and no link.
                if (i == CurrentPageIndex)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "current");
                    writer.RenderBeginTag(HtmlTextWriterTag.Span);
                }
                else
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, getHrefstring(i));
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                }
                writer.Write(i.ToString());
                writer.RenderEndTag();
            }
            // The trailing "..." is shown only when a later group exists and goes to its first
            // page end.
            if (PageCount > 10 && group < lastGroup)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, getHrefstring(end));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.Write("...");
                writer.RenderEndTag();
            }


            // On the last page, which includes the single page of an empty list, next and last
            // become disabled spans.
            if (CurrentPageIndex < PageCount)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, getHrefstring(CurrentPageIndex + 1));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
            }
            else
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "disabled");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
            }
            writer.Write(">");
            writer.RenderEndTag();

            if (CurrentPageIndex < PageCount)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, getHrefstring(PageCount));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
            }
            else
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "disabled");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
            }
            writer.Write(">>");
            writer.RenderEndTag();


            // The input's name, UniqueID + "_input", is what AspNetPager reads in OnInit and
            // LoadPostData.
            if (PageIndexBox == PageIndexBoxType.TextBox)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_input");
                writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID + "_input");
                // Enter-key handling lives in pager.js; it is given the Go button's id.
                writer.AddAttribute("onkeydown", "pr_keydown(event,'" + this.UniqueID + "_btn');");
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "30px");
                // Pre-filled with the current page.
                writer.AddAttribute(HtmlTextWriterAttribute.Value, CurrentPageIndex.ToString());
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();

                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_btn");
                writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID + "_btn");
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
                writer.AddAttribute(HtmlTextWriterAttribute.Value, "Go");
                // pr_checkInput gets PageCount as the upper bound; in URL paging the browser then
                // navigates with pr_goToPage, otherwise it posts back with an empty argument so
                // RaisePostBackEvent falls back to the posted input value.
                if (UrlPaging)
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "if(pr_checkInput('" + this.UniqueID + "_input'," + this.PageCount.ToString() + ")){pr_goToPage('" + this.UniqueID + "_input');}");
                else
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "if(pr_checkInput('" + this.UniqueID + "_input'," + this.PageCount.ToString() + "))" + "{" + Page.ClientScript.GetPostBackClientHyperlink(this.control, "") + ";}");
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();
            }
            else if (PageIndexBox == PageIndexBoxType.DropDownList)
            {
                // The drop-down also posts under UniqueID + "_input" and, outside URL paging,
                // posts back with an empty argument just like the Go button.
                writer.Write(" 转到第");
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_input");
                writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID + "_input");
                if (UrlPaging)
                    writer.AddAttribute("onchange", "pr_goToPage('" + this.UniqueID + "_input')");
                else
                    writer.AddAttribute("onchange", Page.ClientScript.GetPostBackClientHyperlink(this.control, ""));
                writer.RenderBeginTag(HtmlTextWriterTag.Select);

                // One option per page, so the list grows with PageCount; the current page is
                // preselected.
                for (int i = 1; i <= PageCount; i++)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Value, i.ToString());
                    if (i == CurrentPageIndex)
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

            // Closes the outer div.
            writer.RenderEndTag();
        }

        /// <summary>
        /// Returns an href for a page: empty in design mode, a URL in URL paging mode, or a
        /// javascript postback link whose argument is the page number.
        /// </summary>
        private string getHrefstring(int pageIndex)
        {
            string s = string.Empty;
            if (!this.DesignMode)
            {

                if (UrlPaging)
                {
                    if (!iscompleteUrl)
                    {
                        //获取当前url

                        string CurrentPathAndQuery = Page.Request.Url.PathAndQuery;

                        // The parameter is looked for first as the first query item, then after an
                        // ampersand; both prefixes have the same length, so index +
                        // beginString.Length lands just after the = in either case.
                        string beginString = "?" + UrlPageIndexName + "=";

                        int index = CurrentPathAndQuery.IndexOf(beginString);
                        if (index < 0)
                        {
                            index = CurrentPathAndQuery.IndexOf("&" + UrlPageIndexName + "=");
                        }

                        if (index > 0)
                        {

                            // Example: for /list.aspx?a=1&page=3&b=2, s1 is /list.aspx?a=1&page=
                            // and s2 starts as 3&b=2.
                            string s1 = CurrentPathAndQuery.Substring(0, index + beginString.Length);

                            string s2 = CurrentPathAndQuery.Substring(index + beginString.Length);

                            // Drops the old page number one character at a time up to the next &
                            // or the end, leaving &b=2 in the example, so a link to page 5 becomes
                            // /list.aspx?a=1&page=5&b=2.
                            while (true)
                            {
                                if (string.IsNullOrEmpty(s2) || s2.Substring(0, 1).Equals("&"))
                                {
                                    break;
                                }
                                s2 = s2.Substring(1);

                            }

                            startUrlString = s1;

                            endUrlString = s2;
                        }
                        else
                        {
                            // Without the parameter the page number is appended, after & when a
                            // query exists and after ? otherwise, and endUrlString stays empty;
                            // e.g. /list.aspx gives /list.aspx?page= followed by the number.
                            int queryIndex = CurrentPathAndQuery.IndexOf('?');
                            if (queryIndex > 0 && queryIndex != CurrentPathAndQuery.Length)
                            {
                                startUrlString = CurrentPathAndQuery + "&" + UrlPageIndexName + "=";
                            }
                            else
                            {
                                startUrlString = CurrentPathAndQuery + "?" + UrlPageIndexName + "=";
                            }
                        }

                        iscompleteUrl = true;
                    }

                    s = startUrlString + pageIndex.ToString() + endUrlString;
                }
                else
                {
                    // The page number becomes the postback argument, which RaisePostBackEvent
                    // parses.
                    s = Page.ClientScript.GetPostBackClientHyperlink(control, pageIndex.ToString());
                }
            }

            return s;
        }
    }
}
