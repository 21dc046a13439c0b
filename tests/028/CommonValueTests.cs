using Xunit;

namespace Melvato.Common.Tests
{
    public class CommonValueTests
    {
        [Fact]
        public void ExpandMacroDropsTheWholeNoExpansionPrefix()
        {
            Assert.Equal(@"%TEMP%\a.txt", NcEnvironment.ExpandMacro(@"#NoMc#%TEMP%\a.txt"));
            string from = null, to = null;
            Assert.Equal(@"%TEMP%\a.txt", NcEnvironment.ExpandMacro(@"#NoMc#%TEMP%\a.txt", ref from, ref to));
        }

        [Fact]
        public void VersionTextWithOneGroupPerNumberGivesAllThreeNumbers()
        {
            var v = new VersionInfo("Ver(1)Lev(2)Inf(3)");
            Assert.Equal(new[] { 1, 2, 3 }, new[] { v.Version, v.Level, v.Minor });
            var w = new VersionInfo("Ver(4.5.6)");
            Assert.Equal(new[] { 4, 5, 6 }, new[] { w.Version, w.Level, w.Minor });
        }

        [Fact]
        public void RecordWithoutClassOrMethodNameIsSerialized()
        {
            var data = LogData.GetLogDataInstance();
            data.SetLogData(1, Melvato.Util.LogKind.Information, "Product", "Program", null, null, null, 1, 2, "plain text");
            var copy = LogData.GetLogDataInstance();
            copy.Deserialization(data.Serializeation());
            Assert.EndsWith("plain text", copy.ToString());
        }

        [Fact]
        public void RebuiltRecordKeepsTheModuleName()
        {
            var data = LogData.GetLogDataInstance();
            data.SetLogData(1, Melvato.Util.LogKind.Information, "Product", "Program", "Agent", "Cls", "Run", 1, 2, "text");
            var copy = LogData.GetLogDataInstance();
            copy.Deserialization(data.Serializeation());
            Assert.EndsWith(" Agent|text", copy.ToString());
        }

        [Fact]
        public void AclListsOfDifferentLengthAreNotEqual()
        {
            var a = new FileBaseDataBase();
            var b = new FileBaseDataBase();
            b.AclList.Add(new FileAclBaseData { IdentityReference = "Users" });
            Assert.False(a.CompareAclList(b));
            Assert.True(b.CompareAclList(b));
        }
    }
}
