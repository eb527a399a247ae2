/*
 * Hosts small pages with an AspNetPager through AspNetHost to check its URL-paging links, and that
 * its postback handling leaves other controls' events to them.
 */
using Xunit;

namespace Brarerio.Tests
{
    public class PagerTest
    {
        [Fact]
        public void TrailingEllipsisOnlyWhenALaterGroupExists()
        {
            // RecordCount comes from the records query item on each request, so one page serves
            // both record counts.
            AspNetHost host = AspNetHost.Create("list.aspx", "<%@ Page Language=\"C#\" %><%@ Register TagPrefix=\"b\" Namespace=\"Brarerio.Web.UI\" Assembly=\"Brarerio.Web.UI\" %>"
                + "<script runat=\"server\">void Page_Load(object s, EventArgs e) { pager.RecordCount = int.Parse(Request[\"records\"]); }</script>"
                + "<html><head runat=\"server\"></head><body><form runat=\"server\"><b:AspNetPager ID=\"pager\" runat=\"server\" UrlPaging=\"true\" /></form></body></html>");

            // At page 15, 200 records give no link to page 21. One more record adds a "..." link
            // to page 21 that keeps records=201, with & HTML-encoded.
            Assert.DoesNotContain("page=21", host.Get("list.aspx", "page=15&records=200"));
            Assert.Contains("page=21&amp;records=201\">...</a>", host.Get("list.aspx", "page=15&records=201"));
        }

        [Fact]
        public void PostedDataLeavesTheLinkPageAndOtherControlsEventsToThem()
        {
            // The page asks for the pager's post data, so LoadPostData runs on every postback.
            AspNetHost host = AspNetHost.Create("post.aspx", "<%@ Page Language=\"C#\" %><%@ Register TagPrefix=\"b\" Namespace=\"Brarerio.Web.UI\" Assembly=\"Brarerio.Web.UI\" %>"
                + "<script runat=\"server\">void Page_Init(object s, EventArgs e) { RegisterRequiresPostBack(pager); }"
                + "void Send_Click(object s, EventArgs e) { sent.Text = \"clicked\"; }</script>"
                + "<html><head runat=\"server\"></head><body><form runat=\"server\"><b:AspNetPager ID=\"pager\" runat=\"server\" RecordCount=\"50\" />"
                + "<asp:Button ID=\"send\" runat=\"server\" Text=\"Send\" OnClick=\"Send_Click\" /><asp:Literal ID=\"sent\" runat=\"server\" /></form></body></html>");

            // Posting the pager as event target with argument 3 moves it to page 3; the expected
            // text holds 3/5, since 50 records make five pages.
            Assert.Contains("第3/5页", host.PostBack("post.aspx", "__EVENTTARGET", "pager", "__EVENTARGUMENT", "3"));
            // Posting the button's name and value fires its Click, so the literal shows clicked
            // even though the pager also loaded post data.
            Assert.Contains("clicked", host.PostBack("post.aspx", "send", "Send"));
        }
    }
}
