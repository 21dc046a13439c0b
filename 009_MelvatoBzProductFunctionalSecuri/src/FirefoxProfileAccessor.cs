/*
 * Initializes a Mozilla profile accessor for Firefox by resolving the profiles.ini directory from
 * "Mozilla" and "Firefox" joined with the platform separator, then passing it to the base Init.
 * Init is declared with new, so it runs only through a FirefoxProfileAccessor reference.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Mozilla;
using System.IO;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    /// <summary>
    /// Firfoxのプロファイルアクセッサです。BzSecAppSetting内で使用。
    /// </summary>
    internal class FirefoxProfileAccessor : MozillaProfileAccessor
    {
        /// <summary>Profiles.iniを配置するディレクトリ</summary>
        private string PROFILE_ROOT_DIR_NAME = @"Mozilla" + Path.DirectorySeparatorChar + "Firefox";

        /// <summary>
        /// 初期化処理。Firefoxのプロファイルディレクトリ名を決め打ち。
        /// </summary>
        public new void Init()
        {
            string inifile_dir = getProfileIniDirPath(PROFILE_ROOT_DIR_NAME);
            base.Init(inifile_dir);
        }
    }
}
