/*
 * Points the Mozilla profile reader at Firefox. The constructor builds the relative root Mozilla +
 * separator + Firefox, and Init resolves that root to the profile ini directory and passes it to
 * base.Init.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Mozilla;
using System.IO;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp
{
    /// <summary>
    /// FireFoxのプロファイルを取得するクラスです
    /// </summary>
    class FirefoxProfileAccessor : MozillaProfileAccessor
    {
        private readonly string PROFILE_ROOT_DIR_NAME;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FirefoxProfileAccessor()
        {
            PROFILE_ROOT_DIR_NAME = "Mozilla" + Path.DirectorySeparatorChar + "Firefox";
        }

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public void Init()
        {
            string iniDirPath = this.getProfileIniDirPath(PROFILE_ROOT_DIR_NAME);
            base.Init(iniDirPath);
        }
    }
}
