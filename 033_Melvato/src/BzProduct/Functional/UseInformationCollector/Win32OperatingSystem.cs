using System;

namespace Melvato.BzProduct.Functional.UseInformationCollector
{
    /// <summary>
    /// OSの情報(WMI Win32_OperatingSystem の一部)
    /// 取得できなかった項目は空文字列、日付は DateTime.MinValue のままとなる。
    /// </summary>
    class Win32OperatingSystem
    {
        /// <summary>OS名(例: Microsoft Windows 10 Pro)</summary>
        public string Caption = string.Empty;
        /// <summary>OSのインストール日時</summary>
        public DateTime InstallDate = DateTime.MinValue;
        /// <summary>OSの製造元</summary>
        public string Manufacturer = string.Empty;
    }
}
