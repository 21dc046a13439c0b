using System.Runtime.InteropServices;

namespace Melvato.BzProduct.Functional.SecurityCheck.AntiVirusSetting
{
    /// <summary>
    /// SpSecAntiVirus.dll使用クラス
    /// </summary>
    internal class UseSpSecAntiVirus
    {
        /// <summary>
        /// SecurityCenter（Vista以前）、ActionCenter（Windows7以降）のステータスのみを取得する関数とapi.log出力と実施しないようにする専用関数
        /// </summary>
        /// <param name="atniVirsCheck">チェック項目</param>
        /// <param name="checkResult">ウイルス対策ソフトウェア情報配列</param>
        [DllImport("SpSecAntiVirus.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "InitProcessOnlySecurityCenter")]
        public static extern int InitProcessOnlySecurityCenter(AntiVirusCheck atniVirsCheck, out CheckResult checkResult);

        /// <summary>
        /// アンチウイルスソフトのチェック関数
        /// </summary>
        /// <param name="atniVirsCheck">チェック項目</param>
        /// <param name="antiVirusInfoList">ポリシー辞書</param>
        /// <param name="infoSize">ポリシー辞書の大きさ</param>
        /// <param name="checkResult">ウイルス対策ソフトウェア情報</param>
        /// <param name="userPassword">ユーザー情報</param>
        /// <returns>0が成功</returns>
        [DllImport("SpSecAntiVirus.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "InitProcessAntiVirus")]
        public static extern int InitProcessAntiVirus(AntiVirusCheck atniVirsCheck, [In, Out] AntiVirusInfo[] antiVirusInfoList,  int infoSize, out CheckResult checkResult, [In] UserPassword userPassword);
    }
}
