using Xunit;

namespace Brarerio.Tests
{
    public class PagerTest
    {
        [Fact]
        public void TrailingEllipsisOnlyWhenALaterGroupExists()
        {
            AspNetHost host = AspNetHost.Create("list.aspx", "<%@ Page Language=\"C#\" %><%@ Register TagPrefix=\"b\" Namespace=\"Brarerio.Web.UI\" Assembly=\"Brarerio.Web.UI\" %>"
                + "<script runat=\"server\">void Page_Load(object s, EventArgs e) { pager.RecordCount = int.Parse(Request[\"records\"]); }</script>"
                + "<html><head runat=\"server\"></head><body><form runat=\"server\"><b:AspNetPager ID=\"pager\" runat=\"server\" UrlPaging=\"true\" /></form></body></html>");

            Assert.DoesNotContain("page=21", host.Get("list.aspx", "page=15&records=200"));
            Assert.Contains("page=21&amp;records=201\">...</a>", host.Get("list.aspx", "page=15&records=201"));
        }
    }
}
