/*
 * Builds small sites around a one-line page with the compression module registered, then checks
 * the encoding header and body the module leaves, both when the section lacks compressType and
 * when there is no section.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace Brarerio.Tests
{
    /// <summary>
    /// The module in sites other than the example's: the section with no compressType, and no
    /// section at all.
    /// </summary>
    public class CompressHttpModuleTest
    {
        private const string Page = "page.aspx";
        private const string Markup = "<%@ Page Language=\"C#\" %><html><body>the page</body></html>";
        /// <summary>
        /// Registers the module under system.web httpModules, the list the runtime reads to call
        /// Init on each application.
        /// </summary>
        private const string Module = "<system.web><httpModules><add name=\"compress\" type=\"Brarerio.Web.HttpModule.Compress.CompressHttpModule, Brarerio.Web\" /></httpModules></system.web>";

        [Fact]
        public void CompressesWithGZipWhenNoCompressTypeIsGiven()
        {
            // The section lists .aspx but sets no compressType, and the test expects gzip for a
            // browser accepting both encodings.
            AspNetHost host = AspNetHost.Create(Page, Markup, "web.config", "<configuration><configSections>"
                + "<section name=\"compressHttpModuleSection\" type=\"Brarerio.Web.HttpModule.Compress.CompressSection, Brarerio.Web\" /></configSections>"
                + "<compressHttpModuleSection><extension><add value=\".aspx\" /></extension></compressHttpModuleSection>" + Module + "</configuration>");
            string encoding;
            byte[] body = host.Get(Page, "", "gzip, deflate", out encoding);

            Assert.Equal("gzip", encoding);
            // Decompressing with GZipStream shows the body really is gzip, not just labelled so.
            Assert.Contains("the page", new StreamReader(new GZipStream(new MemoryStream(body), CompressionMode.Decompress)).ReadToEnd());
        }

        [Fact]
        public void DoesNothingWithoutTheSection()
        {
            // No configSections entry, so the module finds no section and returns at once, leaving
            // no Content-Encoding and a plain UTF-8 body.
            AspNetHost host = AspNetHost.Create(Page, Markup, "web.config", "<configuration>" + Module + "</configuration>");
            string encoding;
            byte[] body = host.Get(Page, "", "gzip, deflate", out encoding);

            Assert.Null(encoding);
            Assert.Contains("the page", Encoding.UTF8.GetString(body));
        }
    }
}
