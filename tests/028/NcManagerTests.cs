using System;
using System.IO;
using Xunit;

namespace Melvato.Common.Tests
{
    public class NcManagerTests
    {
        [Fact]
        public void NewInstanceMapsAModuleFileNameToTheLoadedAssembly()
        {
            object o = NcManager.NewInstance("Melvato.Common.dll", "Melvato.Common.NcEventArgs");
            Assert.IsType<NcEventArgs>(o);
        }

        [Fact]
        public void ReservedFilesAreDeletedAndLeaveTheList()
        {
            string dir = Path.Combine(Path.GetTempPath(), "nc028_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "a.tmp");
            File.WriteAllText(file, "x");
            uint before = NcManager.GetCountOfReservedDeletionFile();

            NcManager.ReservedDeletionFile(file);
            NcManager.ReservedDeletionFile(dir);
            Assert.Equal(before + 2, NcManager.GetCountOfReservedDeletionFile());

            NcManager.RunDeleteFileOfReservedList();
            Assert.False(File.Exists(file));
            Assert.False(Directory.Exists(dir));
            Assert.Equal(before, NcManager.GetCountOfReservedDeletionFile());
        }
    }
}
