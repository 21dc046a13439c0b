using System;
using System.IO;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Tests
{
    /// <summary>
    /// A policy (ID 7, version 2) with the given items, written to a folder of its own and loaded, and the inventories
    /// (BzSecInventry.xml) that the checks judge under it, written beside it.
    /// </summary>
    public abstract class PolicyFolderTests : IDisposable
    {
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "judge-" + Guid.NewGuid().ToString("N"));

        protected PolicyFolderTests(string items)
        {
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.MinimumFunction, null);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "ManagePolicy.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ManagePolicy>\n" +
                "  <Info ID=\"7\" Version=\"2\" Name=\"Test\" />\n" + items +
                "</ManagePolicy>\n");
            Assert.True(BzManagePolicy.Initialize(dir));
        }

        public void Dispose()
        {
            BzManagePolicy.Terminate();
            Directory.Delete(dir, true);
        }

        /// <summary>Writes an inventory of this policy with the given sections and loads it.</summary>
        protected InventryXml LoadInventry(string sections)
        {
            string path = Path.Combine(dir, "BzSecInventry.xml");
            File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<BzSecInventry>\n" +
                "  <Common><PolicyInfoID>7</PolicyInfoID><PolicyVersion>2</PolicyVersion><AgentVersion>1.0</AgentVersion></Common>\n" +
                "  " + sections + "\n" +
                "</BzSecInventry>\n");
            InventryXml inventry;
            Assert.True(SecurityCollectManager.LoadInventryFile(path, out inventry));
            return inventry;
        }
    }
}
