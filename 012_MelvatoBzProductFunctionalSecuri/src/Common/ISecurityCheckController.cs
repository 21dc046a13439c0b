using System.Collections.Generic;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// セキュリティチェッククラスです。
    /// </summary>
    public interface ISecurityCheckController
    {
        /// <summary>
        /// セキュリティチェック
        /// </summary>
        /// <param name="alarmDic">アラーム登録状態管理</param>
        /// <param name="secResultXml">判定結果XMLクラス</param>
        void RecheckExecute(Dictionary<string, int> alarmDic, ref SecResultXml secResultXml);
    }
}
