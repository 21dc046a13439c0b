/*
 * Decides whether DTP cooperation is active and reads a machine name from the DTP cooperation
 * file. IsDTPEnabled requires both the tenant DTP option and a UseDTP registry flag equal to 1.
 * GetDTPMachineName finds the DTP install folder through a registry key named in policy, joins it
 * with a file name that is also taken from policy, and scans that file's key=value lines. Each
 * failure is logged and reported as false instead of being thrown.
 */
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Melvato.Util;
using System;
using System.IO;
using System.Reflection;

namespace Melvato.BzProduct.Process.Agent
{
  /// <summary>
  /// DTP(Device Transfer Platform)連携のロジック
  /// </summary>
  public class DTPCooperationLogic
  {
    /// <summary>
    /// DTP連携が有効か判定する
    /// </summary>
    /// <returns>判定結果(true:有効/false:無効)</returns>
    public static bool IsDTPEnabled()
    {
      // The && short-circuits, so the registry is not read when the tenant option is unavailable.
      // Any value other than 1 means disabled, and that includes the 0 returned when the read
      // fails.
      return BzTenantOption.IsDTPOptionAvailable() && 1 == GetRegistryUseDTP();
    }

    /// <summary>
    /// DTPの連携ファイルからMachineNameを取得する
    /// </summary>
    /// <param name="machineName">out:取得したMachineName(取得失敗の場合は常に空文字)</param>
    /// <returns>取得結果(true:成功/false:失敗)</returns>
    public static bool GetDTPMachineName(out string machineName)
    {
      MethodBase method = MethodBase.GetCurrentMethod();

      machineName = string.Empty;
      string installPath = string.Empty;

      // When the install path cannot be found, the method returns here and machineName keeps its
      // empty value.
      if (!GetDTPInstallPath(out installPath))
      {
        return false;
      }

      string dtpFile = FileUtil.JoinPathName(installPath, NcPolicy.GetValue("/Installer/DefaultValue/FileName/DTPFile"));
      if (!FileUtil.ExistFile(dtpFile))
      {
        NcLogger.Warning(method, "DTP連携ファイルが存在しません。File:{0}", dtpFile);
        return false;
      }

      try
      {
        using (StreamReader sr = new StreamReader(dtpFile))
        {
          string line;
          while ((line = sr.ReadLine()) != null)
          {
            // A line counts only if it splits into exactly two parts and the key is exactly
            // "MachineName", compared case-sensitively and without trimming. For example,
            // "MachineName=PC01" yields PC01, while "MachineName = PC01" or a value that contains
            // '=' is skipped.
            string[] work = line.Split('=');
            if (work.Length != 2 || work[0] != "MachineName")
            {
              continue;
            }

            // The first matching line decides the result. An empty value returns false at once,
            // and later lines are not examined.
            machineName = work[1];
            if (string.IsNullOrEmpty(machineName))
            {
              NcLogger.Warning(method, "DTP連携ファイルのMachineNameが空です");
              return false;
            }
            return true;
          }
        }
      }
      catch (Exception ex)
      {
        // A read error is logged and then falls through to the general failure below, with
        // machineName still empty.
        NcLogger.Error(ex);
      }

      NcLogger.Error(method, "DTP連携ファイルからMachineNameを取得できませんでした");
      return false;
    }

    /// <summary>
    /// DTPインストールパス取得
    /// </summary>
    /// <param name="installPath">out:インストールパス(取得失敗の場合はnull)</param>
    /// <returns>取得結果(true:成功/false:失敗)</returns>
    private static bool GetDTPInstallPath(out string installPath)
    {
      // Null is the failure value. The caller returns before it uses the path in that case.
      installPath = null;
      RegistryUtil.Hkey hKey = RegistryUtil.Hkey.LocalMachine;

      // DTPのレジストリキー取得
      string registrykey
        = NcPolicy.GetValue("/Installer/RegistryKey/DTPInstall");
      
      if (!RegistryUtil.HasRegistryKey(hKey, registrykey))
      {
        NcLogger.Warning(MethodBase.GetCurrentMethod(), "DTPのレジストリキーが存在しません");
        return false;
      }

      try
      {
        // The key can exist without an InstallPath value. When reading that value throws, the
        // failure is reported as false and not rethrown.
        installPath = RegistryUtil.GetString(hKey, registrykey, "InstallPath");
      }
      catch (Exception)
      {
        NcLogger.Warning(MethodBase.GetCurrentMethod(), "DTPのレジストリエントリが存在しません");
        return false;
      }

      return true;
    }

    /// <summary>
    /// DTP連携有効レジストリの値を取得する
    /// </summary>
    /// <returns>DTP連携有効フラグ値</returns>
    private static uint GetRegistryUseDTP()
    {
      try
      {
        return Melvato.Util.RegistryUtil.GetDword(Melvato.Util.RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "UseDTP");
      }
      catch (Exception)
      {
        // A missing or unreadable UseDTP value is treated as 0, which IsDTPEnabled reads as
        // disabled.
        return 0;
      }
    }
  }
}
