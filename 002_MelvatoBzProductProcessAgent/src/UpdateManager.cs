using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Update;
using Melvato.Common;
using Melvato.Net;
using Melvato.Util;
using System;
using System.Reflection;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// クライアント更新(自動アップデート)。管理サーバーから現在より新しい更新モジュールの一覧を取得し、
    /// インストーラをダウンロードして BzAgSetup として実行します。
    /// </summary>
    public class UpdateManager
    {
        /// <summary>適用済みの更新バージョン番号を記録するレジストリ値名</summary>
        private const string REG_VALUE_UPDATE_VERSION = "UpdateVersionNo";

        /// <summary>自動アップデートの設定</summary>
        public bool AutoUpdateEnabled { get; private set; }

        /// <summary>
        /// 自動アップデートの設定(共通ポリシー)を取得します。
        /// </summary>
        public void GetUpdateSetting(out bool isWebError)
        {
            isWebError = false;
            AutoUpdateEnabled = NcPolicy.GetValueAsBool("/Agent/AgentConfig/AutoUpdate", false);
            NcLogger.Information(MethodBase.GetCurrentMethod(), "GetUpdateSetting() AutoUpdateEnabled = {0}", AutoUpdateEnabled);
        }

        /// <summary>更新モジュールを取得して適用します。</summary>
        public void DownloadModuleAndUpdate(out bool isWebError)
        {
            DownloadModuleAndUpdate(out isWebError, false);
        }

        /// <summary>
        /// 更新モジュールを取得して適用します。isAll のときは適用済みかどうかに関わらず全モジュールを取得します。
        /// </summary>
        public void DownloadModuleAndUpdate(out bool isWebError, bool isAll)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            isWebError = false;

            long currentVersion = RegistryUtil.GetDword(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, REG_VALUE_UPDATE_VERSION, 0);
            UpdateIF updateIF = new UpdateIF();
            BzResponse response = isAll ? updateIF.GetUpdateModuleListAll() : updateIF.GetUpdateModuleListOverCurrentVersion(currentVersion);
            if (response.IsWebError())
            {
                NcLogger.Error(mb, "DownloadModuleAndUpdate() 更新モジュール一覧の取得で通信エラー。");
                isWebError = true;
                return;
            }
            if (response.IsError() || !response.HasData())
            {
                NcLogger.Information(mb, "DownloadModuleAndUpdate() 更新モジュールはありません。");
                return;
            }

            UpdateModuleListResponse list = (UpdateModuleListResponse)response.ResultData;
            if (list == null || list.UpdateModuleList == null)
            {
                return;
            }
            foreach (UpdateModule module in list.UpdateModuleList)
            {
                if (!isAll && module.UpdateVersionNo <= currentVersion)
                {
                    continue;
                }
                string path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Temp", module.FileName);
                try
                {
                    using (System.Net.WebClient client = new System.Net.WebClient())
                    {
                        client.DownloadFile(module.DownloadUrl, path);
                    }
                }
                catch (Exception ex)
                {
                    NcLogger.Error(mb, "DownloadModuleAndUpdate() ダウンロードに失敗。{0} {1}", module.DownloadUrl, ex.Message);
                    isWebError = true;
                    return;
                }
                int ret = AgentManager.BzAgSetupAction(path, string.Empty, true);
                NcLogger.Information(mb, "DownloadModuleAndUpdate() {0} 適用結果：{1}", module.PackageName, ret);
                if (ret != 0)
                {
                    return;
                }
                currentVersion = module.UpdateVersionNo;
                RegistryUtil.SetValue(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, REG_VALUE_UPDATE_VERSION, (int)currentVersion, RegistryUtil.ValueKind.DWord);
            }
        }

        /// <summary>
        /// セキュリティ診断モジュールを最新にします（全モジュールを取得して適用）。
        /// </summary>
        public static NcResponse ExecUpdateSecModule()
        {
            bool isWebError;
            new UpdateManager().DownloadModuleAndUpdate(out isWebError, true);
            if (isWebError)
            {
                return new NcResponse(false, 524288);
            }
            return new NcResponse(true, 0);
        }
    }
}
