/*
 * Records whether the welcome screen is enabled into xml.OsSetting. CollectSetting does nothing if
 * the policy item is disabled. Otherwise it writes the module version, attaches a
 * WelcomeScreenResult and fills it from IsWelcomeScreenEnabled. IsWelcomeScreenEnabled checks
 * domain membership first and then reads one HKLM registry value, chosen by whether the OS is
 * Windows XP.
 */
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;
using System;
using System.Reflection;

namespace Melvato.BzProduct.Functional.SecurityCheck.OsInfo {
    /// <summary>
    /// ようこそ画面の情報収集クラス
    /// </summary>
    internal class WelcomeScreenCollector : AbstractSecurityCollector {
        // XP の場合 / ローカルコンピュータポリシー / コンピュータの構成 / 管理用テンプレート / システム / ログオン / ユーザー名とドメイン名を表示しない 
        // LogonType（[DWORD]0：ようこそ画面を表示 ；1：クラシック画面を表示）
        private const string XP_REG_KEY = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";
        private const string XP_REG_ENTRY = "LogonType";

        // Vista 以降の場合
        // dontdisplaylastusername
        // (0：ようこそ画面を表示する；1：クラスック画面を表示) 
        private const string AFTER_VISTA_REG_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System";
        private const string AFTER_VISTA_REG_ENTRY = "dontdisplaylastusername";

        /// <summary>
        /// ようこそ画面の設定を収集する。
        /// </summary>
        public void CollectSetting(InventryXml xml) {
            MethodBase methodBase = MethodBase.GetCurrentMethod();

            // When the policy item is invalid, neither Version nor WelcomeScreen is written to the
            // XML.
            if (!BzManagePolicy.IsValid("SE_OS_OSS_WelcomeScreen")) {
                NcLogger.Information(methodBase, "OS_OSS_WelcomeScreenは無効");
                return;
            }

            //バージョン情報を書き込む
            xml.OsSetting.Version = GetModuleVersion();

            WelcomeScreenResult welcomeScreenResult = new WelcomeScreenResult();
            // The result is attached before the try block. If the check throws, the XML still
            // holds an entry with Result false and message SEC-1005, not a missing node.
            xml.OsSetting.WelcomeScreen = welcomeScreenResult;

            try {
                welcomeScreenResult.Enabled = IsWelcomeScreenEnabled();
                welcomeScreenResult.Result = true;
                NcLogger.Trace(methodBase, "ようこそ画面の収集完了");

            } catch (Exception exp) {
                NcLogger.Error(exp);
                welcomeScreenResult.Result = false;
                welcomeScreenResult.MessageId = welcomeScreenResult.MessageId = "SEC-1005";
            }
        }

        /// <summary>
        /// ようこそ画面の状態
        /// </summary>
        /// <returns>有効であれば true ；無効であれば false</returns>
        private bool IsWelcomeScreenEnabled() {
            MethodBase methodBase = MethodBase.GetCurrentMethod();

            // ドメインに参加しているマシンの場合は、ようこそ画面は無効[連携Ｍよりの情報]
            if (OsInformation.GetComputerRole() == OsInformation.DomainRule.DomainComputer) {
                NcLogger.Trace(methodBase, "ドメインに参加しているので、ようこそ画面は無効");
                // Domain membership takes precedence, so the registry is not read at all for
                // domain computers.
                return false;
            }

            uint ret;
            // On XP the result is true only when LogonType reads 1. For example, a value of 0
            // gives false.
            if (OsInformation.IsWindowsXP()) {
                ret = RegistryUtil.GetDword(RegistryUtil.Hkey.HkeyLocalMachine, XP_REG_KEY, XP_REG_ENTRY);
                NcLogger.Trace(methodBase, "レジストリ {0}={1}", XP_REG_ENTRY, ret);
                return ret == 1;
            } else {
                // On any non-XP system the result is true only when dontdisplaylastusername reads
                // 0. A value of 1 gives false, which is the reverse of the XP mapping.
                ret = RegistryUtil.GetDword(RegistryUtil.Hkey.HkeyLocalMachine, AFTER_VISTA_REG_KEY, AFTER_VISTA_REG_ENTRY);
                NcLogger.Trace(methodBase, "レジストリ {0}={1}", AFTER_VISTA_REG_KEY, ret);
                return ret == 0;
            }
        }
    }
}
