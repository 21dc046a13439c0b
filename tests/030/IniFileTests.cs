using System;
using System.IO;
using System.Text;
using Melvato.Util;
using Melvato.Util.IO;
using Xunit;

namespace Melvato.Util.Tests
{
    public class IniFileTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ini-" + Guid.NewGuid().ToString("N"));

        public IniFileTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text, Encoding.UTF8);
            return path;
        }

        [Fact]
        public void LoadReadsSectionsKeysAndValues()
        {
            string path = Write("a.ini",
                "; head comment\n" +
                "orphan=dropped\n" +
                "[Main]\n" +
                "Name = Agent   ; end of line comment\n" +
                "Quoted=\"  spaced  \"\n" +
                "List=one\n" +
                "list=two\n" +
                "Port: 5000\n" +
                "Flag=yes\n");

            IniFile ini = new IniFile(path);

            Assert.Equal(new[] { "Main" }, ini.Keys());
            Assert.Equal("Agent", ini.Get("main", "NAME"));
            Assert.Equal("  spaced  ", ini.Get("Main", "Quoted"));
            Assert.Equal(new[] { "one", "two" }, ini.Values("Main", "List"));
            Assert.Equal(5000, ini.Get("Main", "Port", null, new Range<int>(1, 65535)));
            Assert.True(ini.Get("Main", "Flag", false));
        }

        [Fact]
        public void TypedGetsFallBackToTheDefault()
        {
            IniFile ini = new IniFile(Write("b.ini", "[S]\nPort=70000\nFlag=maybe\nMode=Fast\n"));

            Assert.Equal("def", ini.Get("S", "Missing", "def"));
            Assert.Equal("def", ini.Get("NoSection", "Key", "def"));
            Assert.Equal(8080, ini.Get("S", "Port", 8080, new Range<int>(1, 65535)));
            Assert.True(ini.Get("S", "Flag", true));
            Assert.Equal("fast", ini.Get("S", "Mode", "slow", new[] { "fast", "slow" }));
            Assert.Equal("slow", ini.Get("S", "Other", "slow", new[] { "fast", "slow" }));
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => ini["NoSection"]);
        }

        [Fact]
        public void SaveKeepsOrderCommentsAndRepeatedKeys()
        {
            string path = Write("c.ini", "[B]\n# about x\nx=1\n[A]\ny=2\n");
            IniFile ini = new IniFile(path);
            ini.Set("A", "z", "3");
            ini.Add("A", "y", "4");
            ini.Set("C", "w", "5");
            ini.Set("B", "x", (string)null);
            ini.Save();

            IniFile again = new IniFile(path);
            Assert.Equal(new[] { "B", "A", "C" }, again.Keys());
            Assert.Empty(again.Keys("B"));
            Assert.Equal(new[] { "y", "z" }, again.Keys("A"));
            Assert.Equal(new[] { "2", "4" }, again.Values("A", "y"));
            Assert.Equal("5", IniFile.ReadValue(path, "C", "w"));
        }

        [Fact]
        public void IncludedFileIsMergedButNotSavedIntoTheIncludingFile()
        {
            Write("inc.ini", "[Common]\nShared=from-include\n");
            string path = Write("main.ini", "[Include]\nPath=inc.ini\n[Common]\nOwn=mine\n");

            IniFile ini = new IniFile(path);
            Assert.Equal("from-include", ini.Get("Common", "Shared"));
            Assert.Equal("mine", ini.Get("Common", "Own"));

            ini.Save();
            Assert.DoesNotContain("from-include", File.ReadAllText(path));
        }

        [Fact]
        public void SectionAddedUnderAnotherNameIsRefused()
        {
            IniFile ini = new IniFile();
            Assert.Throws<ArgumentException>(() => ini.Add("One", new IniFileSection("Two")));
            IniFileSection section = new IniFileSection("One");
            section.Add("k", "v");
            ini.Add(section);
            Assert.Equal("v", ini["ONE"]["K"].Value);
        }
    }
}
