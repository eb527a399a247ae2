/*
 * Reads the section from the test run's own configuration file and expects deflate, a single .aspx
 * extension and a single ignored /upload.aspx.
 */
using Brarerio.Web.HttpModule.Compress;
using Xunit;

namespace Brarerio.Tests
{
    public class CompressSectionTest
    {
        [Fact]
        public void GetSectionReadsTheConfigurationFile()
        {
            CompressSection section = CompressSection.GetSection();

            Assert.Equal(CompressType.Deflate, section.CompressType);
            Assert.Equal(".aspx", ((ExtensionElement)Assert.Single(section.Extension)).Value);
            Assert.Equal("/upload.aspx", ((IgnoreElement)Assert.Single(section.Ignore)).Url);
        }
    }
}
