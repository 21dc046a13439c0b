using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.INI;
using Melvato.Common;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline.Common.Tests
{
    /// <summary>
    /// Deleting one MCID from the McRelation files that lie in the asset folders under the result root.
    /// </summary>
    public class McRelationDeleteTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "offdel-" + Guid.NewGuid().ToString("N"));

        public McRelationDeleteTests()
        {
            NcManager.Startup(NcComponent.Tool, NcManager.StartupModeType.MinimumFunction, null);
            foreach (string asset in new[] { "A001", "A002" })
            {
                Directory.CreateDirectory(Path.Combine(root, asset));
                File.WriteAllLines(Path.Combine(root, asset, "McRelation.ini"),
                    new[] { "[MACHINE]", "MCID=MC-" + asset, "ASSETNO=" + asset, "UPLOADDATE=" }, Encoding.Unicode);
            }
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void DeletedMcidIsGoneFromItsAssetFolder()
        {
            Assert.True(OfflineIniUtil.DeleteIniFile(root, "MC-A001"));

            List<McRelationData> all;
            Assert.True(OfflineIniUtil.LoadIniFile(root, out all));
            Assert.Equal("MC-A002", Assert.Single(all).MCID);
        }
    }
}
