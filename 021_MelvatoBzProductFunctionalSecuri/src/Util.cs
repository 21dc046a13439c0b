/*
 * getDllVersion builds the path of BzSecOsInfo.DLL with NcEnvironment.MakeProgramFilePath and
 * returns the FileVersion string from that file's version resource.
 */
using Melvato.Common;
using System.Diagnostics;

namespace Melvato.BzProduct.Functional.SecurityCheck.OsInfo {
    /// <summary>
    /// ユーティリティクラス
    /// </summary>
    internal class Util {
        private const string DLL_FILE_NAME = "BzSecOsInfo.DLL";

        /// <summary>
        /// DLLファイルのバージョン情報を取得する。
        /// </summary>
        public static string getDllVersion() {
            return FileVersionInfo.GetVersionInfo(NcEnvironment.MakeProgramFilePath(DLL_FILE_NAME)).FileVersion;
        }
    }
}
