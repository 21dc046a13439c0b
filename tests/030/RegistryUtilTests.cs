using System;
using Melvato.Util;
using Xunit;

namespace Melvato.Util.Tests
{
    /// <summary>Runs on the registry of the platform (Mono keeps it in files).</summary>
    public class RegistryUtilTests : IDisposable
    {
        private readonly string key = "Software\\MelvatoUtilTests\\" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            RegistryUtil.DeleteSubKeyTree(RegistryUtil.Hkey.CURRENT_USER, key);
        }

        [Fact]
        public void ValuesWrittenAreReadBackWithTheirKind()
        {
            RegistryUtil.SetString(RegistryUtil.Hkey.HKCU, key, "ServerURL", "http://127.0.0.1:8080/");
            RegistryUtil.SetDword(RegistryUtil.Hkey.CurrentUser, key, "PortNo", 5001);

            Assert.True(RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.CURRENT_USER, key));
            Assert.Equal("http://127.0.0.1:8080/", RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_CURRENT_USER, key, "ServerURL"));
            Assert.Equal(5001u, RegistryUtil.GetDword(RegistryUtil.Hkey.CURRENT_USER, key, "PortNo"));
            Assert.Equal("5001", RegistryUtil.GetString(RegistryUtil.Hkey.CURRENT_USER, key, "PortNo"));
            Assert.Equal(RegistryUtil.ValueKind.REG_DWORD, RegistryUtil.GetRegistryValueKind(RegistryUtil.Hkey.CURRENT_USER, key, "PortNo"));
        }

        [Fact]
        public void MissingValuesThrowOrTakeTheDefault()
        {
            Assert.Throws<NcRegistryKeyNotFoundException>(() => RegistryUtil.GetString(RegistryUtil.Hkey.CURRENT_USER, key, "X"));
            Assert.Equal(RegistryUtil.ValueKind.Non, RegistryUtil.GetRegistryValueKind(RegistryUtil.Hkey.CURRENT_USER, key, "X"));
            RegistryUtil.SetString(RegistryUtil.Hkey.CURRENT_USER, key, "Other", "1");
            Assert.Equal(RegistryUtil.ValueKind.Non, RegistryUtil.GetRegistryValueKind(RegistryUtil.Hkey.CURRENT_USER, key, "X"));

            Assert.Equal("dflt", RegistryUtil.GetString(RegistryUtil.Hkey.CURRENT_USER, key, "X", "dflt"));
            Assert.Equal("dflt", RegistryUtil.GetString(RegistryUtil.Hkey.CURRENT_USER, key, "X"));
        }

        [Fact]
        public void DeletedValueAndTreeAreGone()
        {
            RegistryUtil.SetString(RegistryUtil.Hkey.CURRENT_USER, key + "\\Sub", "A", "1");
            RegistryUtil.SetString(RegistryUtil.Hkey.CURRENT_USER, key + "\\Sub", "B", "2");
            RegistryUtil.DeleteReg(RegistryUtil.Hkey.CURRENT_USER, key + "\\Sub", "A");

            Assert.Equal(new[] { "B" }, RegistryUtil.GetValueNames(RegistryUtil.Hkey.CURRENT_USER, key + "\\Sub"));
            // Mono keeps key names in lower case.
            Assert.Equal(new[] { "sub" }, Array.ConvertAll(RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.CURRENT_USER, key), n => n.ToLowerInvariant()));

            RegistryUtil.DeleteSubKeyTree(RegistryUtil.Hkey.CURRENT_USER, key + "\\Sub");
            Assert.False(RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.CURRENT_USER, key + "\\Sub"));
        }

        [Fact]
        public void DeletingAMissingSubKeyReportsFailure()
        {
            RegistryUtil.SetString(RegistryUtil.Hkey.CURRENT_USER, key, "A", "1");

            Assert.False(RegistryUtil.DeleteSubKey(RegistryUtil.Hkey.CURRENT_USER, key + "\\Missing"));
        }

        /// <summary>Registry64Util, which the collectors and the agent read and write through, on a registry without native handles (Mono).</summary>
        [Fact]
        public void SixtyFourBitViewReadsAndWritesTheSameKeys()
        {
            Microsoft.Win32.RegistryKey hive = Microsoft.Win32.Registry.CurrentUser;
            Assert.True(Registry64Util.CreateSubKey(hive, key + "\\View"));
            Registry64Util.SetString(hive, key + "\\View", "Name", "value");

            Assert.True(Registry64Util.HasRegistryKey(hive, key));
            Assert.Equal("value", Registry64Util.GetString(hive, key + "\\View", "Name"));
            Assert.Equal("value", RegistryUtil.GetString(RegistryUtil.Hkey.CURRENT_USER, key + "\\View", "Name"));
            Assert.Single(Registry64Util.GetSubKeyNames(hive, key));
            Assert.Equal(Registry64Util.ValueKind.Non, Registry64Util.GetRegistryValueKind(hive, key + "\\View", "Missing"));
        }

        [Fact]
        public void SixtyFourBitViewDeletingAMissingSubKeyReportsFailure()
        {
            Microsoft.Win32.RegistryKey hive = Microsoft.Win32.Registry.CurrentUser;
            Registry64Util.CreateSubKey(hive, key);

            Assert.False(Registry64Util.DeleteSubKey(hive, key + "\\Missing"));
        }

        [Fact]
        public void SetOnAMissingKeyCreatesIt()
        {
            Microsoft.Win32.RegistryKey hive = Microsoft.Win32.Registry.CurrentUser;
            Registry64Util.SetString(hive, key + "\\New", "Name", "value");

            Assert.Equal("value", Registry64Util.GetString(hive, key + "\\New", "Name"));
        }

        [Fact]
        public void FullPathWhoseValueNameRepeatsAKeyNameIsRead()
        {
            RegistryUtil.SetString(RegistryUtil.Hkey.CURRENT_USER, key + "\\Name\\Sub", "Name", "value");

            Assert.Equal("value", RegistryUtil.GetString("HKEY_CURRENT_USER\\" + key + "\\Name\\Sub\\Name"));
        }
    }
}
