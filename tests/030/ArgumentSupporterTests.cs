using System.Collections.Generic;
using Melvato.Util;
using Xunit;

namespace Melvato.Util.Tests
{
    public class ArgumentSupporterTests
    {
        private static ArgumentSupporter Make(params string[] args)
        {
            ArgumentSupporter a = new ArgumentSupporter();
            a.AddParameterWithValue("$InstallPath", "-inspath");
            a.AddParameterWithValue("$InstallPath", "/installpath");
            a.AddParameter("help", "/?");
            a.AddParameterWithValue("list", "-list");
            a.AddParameterWithValue("pair", "-pair");
            a.Argument = args;
            return a;
        }

        [Fact]
        public void AnalyzeFindsFlagsAndValuesWhateverTheCase()
        {
            ArgumentSupporter a = Make("/INSTALLPATH", "C:\\Program Files\\X", "/?", "-list", "a;b,c", "-pair", "k=v");
            a.Analyze();

            Assert.True(a.CheckOption("help"));
            Assert.Equal("C:\\Program Files\\X", a.GetOptionValue("$installpath"));
            Assert.Equal(new[] { "a", "b", "c" }, a.GetOptionValues("list"));
            Assert.Equal(new KeyValuePair<string, string>("k", "v"), a.GetOptionKeyValue("pair"));
            Assert.Null(a.GetOptionValue("missing"));
        }

        [Fact]
        public void UnknownOptionIsRejectedUnlessIgnored()
        {
            Assert.Throws<NcInvalidArgumentException>(() => Make("-bogus").Analyze());

            ArgumentSupporter a = Make("-bogus", "/?");
            a.IgnoreInvalidOption = true;
            a.Analyze();
            Assert.True(a.CheckOption("help"));
        }

        [Fact]
        public void OptionWithoutItsValueIsRejected()
        {
            Assert.Throws<NcInvalidArgumentException>(() => Make("-inspath").Analyze());
        }
    }
}
