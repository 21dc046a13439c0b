using System;
using System.IO;
using System.Text;
using Melvato.Util;
using Xunit;

namespace Melvato.Util.Tests
{
    public class PropertyConfigFileTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "prop-" + Guid.NewGuid().ToString("N") + ".properties");

        public void Dispose()
        {
            File.Delete(path);
        }

        private PropertyConfigFile Load(string text, bool sections = false)
        {
            File.WriteAllText(path, text, Encoding.UTF8);
            PropertyConfigFile file = new PropertyConfigFile("test");
            file.LoadProperty(path, sections);
            return file;
        }

        [Fact]
        public void LoadReadsKeysContinuationsAndLastDefinitionWins()
        {
            PropertyConfigFile file = Load(
                "# comment\n" +
                "; comment\n" +
                "product.registry.basekey = SOFTWARE\\Melvato\\Test\n" +
                "Long=a \\\n" +
                "   b\\\n" +
                "c\n" +
                "Url=http://127.0.0.1/x?a=b\n" +
                "Dup=first\n" +
                "DUP=second\n" +
                "Flag=true\n" +
                "Count=12\n");

            Assert.Equal("SOFTWARE\\Melvato\\Test", file.GetProperty("product.registry.basekey"));
            Assert.Equal("abc", file.GetProperty("long"));
            Assert.Equal("http://127.0.0.1/x?a=b", file.GetProperty("Url"));
            Assert.Equal("second", file.GetProperty("Dup"));
            Assert.True(file.GetPropertyAsBool("Flag"));
            Assert.Equal(12, file.GetPropertyAsInt("Count", 0));
            Assert.Equal(7, file.GetPropertyAsInt("Missing", 7));
            Assert.Equal("def", file.GetProperty("Missing", "def"));
            Assert.False(file.HasProperty("Missing"));
        }

        [Fact]
        public void SectionsPrefixTheirKeys()
        {
            PropertyConfigFile file = Load("top=1\n[Net]\nPort=5000\n", true);

            Assert.Equal("1", file.GetProperty("top"));
            Assert.Equal("5000", file.GetProperty("Net.Port"));
            Assert.False(file.HasProperty("Port"));
        }

        [Theory]
        [InlineData("novalue\n")]
        [InlineData("=value\n")]
        [InlineData("key=\n")]
        public void LineWithoutKeyOrValueIsRejected(string text)
        {
            Assert.Throws<NcPropertyConfigFileException>(() => Load(text));
        }
    }
}
