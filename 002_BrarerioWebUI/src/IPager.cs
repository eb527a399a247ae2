namespace Brarerio.Web.UI
{
    /// <summary>
    /// 分页接口
    /// </summary>
    public interface IPager
    {
    /// <summary>
    /// 每页显示的数据项的数量
    /// </summary>
        int PageSize
        {
            get;
            set;
        }
    /// <summary>
    /// 当前页索引
    /// </summary>
        int CurrentPageIndex
        {
            get;
            set;
        }

    /// <summary>
    /// 总页数
    /// </summary>
        int PageCount
        {
            // This member is read-only; the implementer derives it, presumably from RecordCount
            // and PageSize.
            get;
        }

    /// <summary>
    /// 总记录总数
    /// </summary>
        int RecordCount
        {
            get;
            set;
        }
    /// <summary>
    /// 是否使用URL参数传递页号
    /// </summary>
        bool UrlPaging
        {
            get;
            set;
        }
    /// <summary>
    /// 用于传递页号的URL参数名称，默认为pageindex
    /// </summary>
        string UrlPageIndexName
        {
            // This name is used only when UrlPaging is true.
            get;
            set;
        }

    /// <summary>
    ///  包装分页容器的DIV样式
    /// </summary>
        string PageCssClass
        {
            // PageCssClass and PageStyle both apply to the same wrapping div: one sets the class,
            // the other the inline style.
            get;
            set;
        }
    /// <summary>
    ///  包装分页容器的DIV行间样式
    /// </summary>
        string PageStyle
        {
            get;
            set;
        }

    /// <summary>
    /// 导航页一般位于表格或DataGrid 的末尾，该属性决定导航页在末尾的水平位置
    /// </summary>
        PageAlignType PageAlign
        {
            get;
            set;
        }

    /// <summary>
    /// 导航页的内部页码输入框的样式
    /// </summary>
        PageIndexBoxType PageIndexBox
        {
            // None hides the page-number box entirely, leaving only the other navigation.
            get;
            set;
        }
    }

    /// <summary>
    /// 导航页的内部页码输入框的样式
    /// </summary>
    public enum PageIndexBoxType
    {
    /// <summary>
    /// 用文本框
    /// </summary>
        TextBox,
    /// <summary>
    /// 用下来列表
    /// </summary>
        DropDownList,
    /// <summary>
    /// 不显示
    /// </summary>
        None,
    }

    /// <summary>
    /// 页码导航的水平位置
    /// </summary>
    public enum PageAlignType
    {
    /// <summary>
    /// 靠左
    /// </summary>
        left,
    /// <summary>
    /// 居中
    /// </summary>
        center,
    /// <summary>
    /// 靠右
    /// </summary>
        right,
    }
}
