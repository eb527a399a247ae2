/*
 * Checks that a TabControl's posted tab index overrides the one the page's code sets on the first
 * load.
 */
using Xunit;

namespace Brarerio.Tests
{
    public class TabControlTest
    {
        [Fact]
        public void PostedTabWinsOverTheTabSetOnTheFirstLoad()
        {
            AspNetHost host = AspNetHost.Create("tab.aspx", "<%@ Page Language=\"C#\" %><%@ Register TagPrefix=\"b\" Namespace=\"Brarerio.Web.UI\" Assembly=\"Brarerio.Web.UI\" %>"
                + "<script runat=\"server\">void Page_Load(object s, EventArgs e) { if (!IsPostBack) tab.TabSelectedIndex = 1; }</script>"
                + "<html><head runat=\"server\"></head><body><form runat=\"server\"><b:TabControl ID=\"tab\" runat=\"server\">"
                + "<b:TabItem runat=\"server\" Text=\"a\" /><b:TabItem runat=\"server\" Text=\"b\" /><b:TabItem runat=\"server\" Text=\"c\" /></b:TabControl></form></body></html>");

            // The first GET isn't a postback, so Page_Load selects tab 1. PostBack GETs the page
            // again, then posts tabhidden=2; on that postback Page_Load skips its setting and tab
            // 2 is shown.
            Assert.Contains("<div id=\"tabContent1\">", host.Get("tab.aspx", ""));
            Assert.Contains("<div id=\"tabContent2\">", host.PostBack("tab.aspx", "tabhidden", "2"));
        }
    }
}
