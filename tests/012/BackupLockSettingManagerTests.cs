using System.IO;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.Common;
using Melvato.Util;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common.Tests
{
    /// <summary>
    /// The lockout threshold that the check backs up before it turns lockout off, and that the agent restores after it.
    /// </summary>
    public class BackupLockSettingManagerTests
    {
        [Fact]
        public void FailedThresholdReadBacksUpNothing()
        {
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.MinimumFunction, null);
            string backup = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref", "BackupLockSetting.dat");
            Directory.CreateDirectory(FileUtil.GetParentDirectoryOfFilePath(backup));
            try
            {
                // No accounts command here: the threshold cannot be read, so neither 0 nor anything else is kept.
                Assert.False(BackupLockSettingManager.BackupAndChangeLockCount());
                Assert.False(BackupLockSettingManager.IsExistBackupLockSettingFile());
            }
            finally
            {
                if (FileUtil.ExistFile(backup))
                {
                    FileUtil.DeleteFile(backup);
                }
            }
        }
    }
}
