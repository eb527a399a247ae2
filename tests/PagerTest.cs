using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Brarerio.Web.UI;
using Xunit;

namespace Brarerio.Tests
{
    public class PagerTest
    {
        /// <summary>
        /// Runs pages of a site made in a temporary folder through ASP.NET's own hosting.
        /// </summary>
        public class Host : MarshalByRefObject
        {
            public string Get(string page, string query)
            {
                StringWriter text = new StringWriter();
                HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, text));
                return text.ToString();
            }

            public static Host Create(string page, string markup)
            {
                string site = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(Path.Combine(site, "bin"));
                foreach (Type type in new Type[] { typeof(Host), typeof(AspNetPager) })
                {
                    File.Copy(type.Assembly.Location, Path.Combine(site, "bin", Path.GetFileName(type.Assembly.Location)));
                }
                File.WriteAllText(Path.Combine(site, page), markup);
                return (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", site);
            }
        }

        [Fact]
        public void TrailingEllipsisOnlyWhenALaterGroupExists()
        {
            Host host = Host.Create("list.aspx", "<%@ Page Language=\"C#\" %><%@ Register TagPrefix=\"b\" Namespace=\"Brarerio.Web.UI\" Assembly=\"Brarerio.Web.UI\" %>"
                + "<script runat=\"server\">void Page_Load(object s, EventArgs e) { pager.RecordCount = int.Parse(Request[\"records\"]); }</script>"
                + "<html><head runat=\"server\"></head><body><form runat=\"server\"><b:AspNetPager ID=\"pager\" runat=\"server\" UrlPaging=\"true\" /></form></body></html>");

            Assert.DoesNotContain("page=21", host.Get("list.aspx", "page=15&records=200"));
            Assert.Contains("page=21&amp;records=201\">...</a>", host.Get("list.aspx", "page=15&records=201"));
        }
    }
}
