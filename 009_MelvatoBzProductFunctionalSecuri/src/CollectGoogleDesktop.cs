/*
 * Records in the inventory XML whether Google Desktop is installed and, if so, the per-user
 * enabled_services value. getInfo first checks a management-policy switch and returns early when
 * isAdminAuth is true. It then creates the result object and tests the uninstall entry under HKLM.
 * If that entry is present, it calls getEnableServices to read the HKCU value. A missing registry
 * key or value counts as a successful check, while any other failure marks the result failed and
 * sets a message id.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;
using System;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    using Common = global::Melvato.BzProduct.Common;

    class CollectGoogleDesktop
    {
        #region "定数定義"

        /// <summary>
        /// レジストリキーパス(GoogleDesktop)
        /// </summary>
        private const string REGKEY_GOOLE_DESKTOP = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Google Desktop";

        /// <summary>
        /// レジストリ値(DisplayName)
        /// </summary>
        private const string REGKEY_DISPLAY_NAME = "DisplayName";

        /// <summary>
        /// レジストリキーパス(GoogleDesktop enabled_services)
        /// </summary>
        private const string REGKEY_GOOLE_DESKTOP_SSD = @"Software\Google\Google Desktop\SSD";

        /// <summary>
        /// レジストリ値(enabled_services)
        /// </summary>
        private const string REGKEY_ENABLE_SERVICES = "enabled_services";

        #endregion "定数定義"

        /// <summary>
        /// 指定された製品情報を収集し、結果xmlに出力する
        /// </summary>
        /// <param name="xml">収集結果情報XML</param>
        /// <param name="isAdminAuth">管理者権限起動状態</param>
        public void getInfo(InventryXml xml, bool isAdminAuth)
        {
            var logMethod = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(logMethod, "getInfo() start");

            // 製品情報取得が無効になっている場合はそのまま終了
            if (!Common.BzManagePolicy.IsValid("SE_SW_GOD_GoogleDesktop"))
            {
                // With the policy item disabled, xml.Software.GoogleDesktop is never assigned
                // here, so it keeps whatever value it already had.
                NcLogger.Information(logMethod, "SW_GOD_GoogleDesktopは無効");
                return;
            }

            // 管理者起動の場合はそのまま終了
            if (isAdminAuth)
            {
                // 設定する情報のレジストリ取得は一般ユーザ権限起動にて実施する
                return;
            }

            // Only non-admin runs get here, so the HKCU read in getEnableServices sees the
            // launching user's hive.
            try
            {
                // 製品情報の初期化
                var googleDesktopResult = new GoogleDesktopResult();
                // The result is attached to xml before any registry read so that every catch
                // handler below has an object on which to set Installed and Result.
                xml.Software.GoogleDesktop = googleDesktopResult;

                // Installed is true only when DisplayName reads as non-empty. An empty string
                // counts as not installed, as do a missing key or value, which arrive as the
                // exceptions caught below.
                if (!string.IsNullOrEmpty(RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, REGKEY_GOOLE_DESKTOP, REGKEY_DISPLAY_NAME)))
                {
                    // インストールチェック
                    xml.Software.GoogleDesktop.Installed = true;

                    // enabled_servicesの値を取得
                    var defaultIp = getEnableServices();
                    // getEnableServices returns 0 when the HKCU key or value is absent, so a
                    // stored 0 can mean either "absent" or "explicitly 0".
                    xml.Software.GoogleDesktop.EnabledServices = defaultIp;
                }
                else
                {
                    xml.Software.GoogleDesktop.Installed = false;
                }

                // 取得成功
                xml.Software.GoogleDesktop.Result = true;
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // A missing uninstall key lands here and is reported as not installed with a
                // successful result.
                xml.Software.GoogleDesktop.Installed = false;
                // レジストリキーが存在しない場合は正常として取扱う
                xml.Software.GoogleDesktop.Result = true;
            }
            catch (NcRegistryNameNotFoundException)
            {
                xml.Software.GoogleDesktop.Installed = false;
                // レジストリキーが存在しない場合は正常として取扱う
                xml.Software.GoogleDesktop.Result = true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                // 予期せぬエラーの場合は失敗とし、エラーメッセージをセットする
                xml.Software.GoogleDesktop.Result = false;
                // Installed is not set on this path, so only Result and MessageId describe the
                // failure.
                xml.Software.GoogleDesktop.MessageId = "SEC-1005";
            }

            NcLogger.Trace(logMethod, "getInfo() end");
        }

        /// <summary>
        /// 「レジストリEnable取得」を取得します。
        /// </summary>
        private int getEnableServices()
        {
            var logMethod = System.Reflection.MethodBase.GetCurrentMethod();
            // Default returned when the SSD key or the enabled_services entry does not exist.
            int retVal = 0;

            NcLogger.Trace(logMethod, "getEnableServices() start");

            try
            {
                // The DWORD comes back as an unsigned value and is cast to int for the XML field.
                retVal = (int)RegistryUtil.GetDword(RegistryUtil.Hkey.HKCU, REGKEY_GOOLE_DESKTOP_SSD, REGKEY_ENABLE_SERVICES);
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // キー無しの場合は何もせず、デフォルト値とする
            }
            catch (NcRegistryNameNotFoundException)
            {
                // エントリ無しの場合は何もせず、デフォルト値とする
            }
            catch (Exception ex)
            {
                // Any failure other than a missing key or entry propagates to getInfo, whose
                // general handler sets Result to false with SEC-1005.
                throw ex;
            }

            NcLogger.Trace(logMethod, "getEnableServices() end");

            return retVal;
        }
    }
}
