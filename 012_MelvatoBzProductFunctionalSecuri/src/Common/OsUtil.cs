using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// OSに関する処理をまとめたクラス
    /// </summary>
    public class OsUtil
    {
        /// <summary>
        /// Versions are compared as dot-separated major and minor numbers against the running OS,
        /// for example 6.1 meets the Vista check because 6.1 is at least 6.0.
        /// </summary>
        private const string WIN_VISTA_VERSION = "6.0";
        private const string WIN_7_VERSION = "6.1";
        private const string WIN_8_VERSION = "6.2";

        /// <summary>
        /// Win Vista 以降の物かどうか
        /// </summary>
        /// <returns></returns>
        public static bool isWinVistaAndLater()
        {
            return checkVersion(WIN_VISTA_VERSION);
        }

        /// <summary>
        /// Win 7 以降の物かどうか
        /// </summary>
        /// <returns></returns>
        public static bool isWin7AndLater()
        {
            return checkVersion(WIN_7_VERSION);
        }

        /// <summary>
        /// Win 8 以降の物かどうか
        /// </summary>
        /// <returns></returns>
        public static bool isWin8AndLater()
        {
            return checkVersion(WIN_8_VERSION);
        }

        /// <summary>
        /// 引数で渡されたOSのバージョンと、実行されているOSのバージョンを比較し、
        /// 実行されているOSが引数で渡されたバージョン以上のOSであるかを検査する
        /// </summary>
        /// <param name="version">検査対象のバージョン</param>
        /// <returns>引数のバージョン以上　true/引数のバージョン以下　false</returns>
        private static bool checkVersion(string version)
        {
            // The "*" and '.' arguments are passed through to VersionUtil.CheckTargetVersion as
            // given; the result is true when the OS version is equal to or above the given one.
            if (VersionUtil.CheckTargetVersion(OsInformation.GetOSVersion(), version, "*", '.'))
            {
                return true;
            }
            return false;
        }
    }
}
