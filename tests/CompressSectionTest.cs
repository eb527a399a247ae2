using System.Configuration;
using System.IO;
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

        [Fact]
        public void CompressTypeIsGZipWhenTheAttributeIsAbsent()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, File.ReadAllText(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath)
                .Replace(" compressType=\"Deflate\"", ""));
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = file;
            CompressSection section = (CompressSection)ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None)
                .GetSection("compressHttpModuleSection");

            Assert.Equal(CompressType.GZip, section.CompressType);
            File.Delete(file);
        }
    }
}
