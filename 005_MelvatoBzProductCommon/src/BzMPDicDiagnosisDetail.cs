/*
 * Adds a settable Name string to the inherited diagnosis condition; the constructor sets nothing
 * else.
 */
using Melvato.Util;

namespace Melvato.BzProduct.Common {
    /// <summary>
    /// プロダクト情報クラスを定義します。（ソフトウェア診断設定項目）
    /// </summary>
    public class BzMPDicDiagnosisDetail : BzMPDicUniversalDiagnosisCondition {

        public string Name { get; set; }

        public BzMPDicDiagnosisDetail() { }
    }
}
