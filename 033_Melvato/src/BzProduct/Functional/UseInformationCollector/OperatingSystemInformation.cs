using System;
using System.Management;
using System.Reflection;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.UseInformationCollector
{
    /// <summary>
    /// OSの情報を WMI から取得する
    /// </summary>
    static class OperatingSystemInformation
    {
        /// <summary>
        /// Win32_OperatingSystem の OS名、インストール日時、製造元を取得する。
        /// WMI から取得できない場合は、空の情報を返す(呼び出し側は OS名が空であることで判断する)。
        /// </summary>
        /// <returns>OSの情報</returns>
        public static Win32OperatingSystem Win32OperatingSystem()
        {
            Win32OperatingSystem os = new Win32OperatingSystem();
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption, InstallDate, Manufacturer FROM Win32_OperatingSystem"))
                {
                    foreach (ManagementBaseObject mo in searcher.Get())
                    {
                        os.Caption = Convert.ToString(mo["Caption"]) ?? string.Empty;
                        os.Manufacturer = Convert.ToString(mo["Manufacturer"]) ?? string.Empty;
                        string installDate = Convert.ToString(mo["InstallDate"]);
                        if (!string.IsNullOrEmpty(installDate))
                        {
                            os.InstallDate = ManagementDateTimeConverter.ToDateTime(installDate);
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "Win32_OperatingSystem を取得できませんでした。{0}", ex.Message);
            }
            return os;
        }
    }
}
