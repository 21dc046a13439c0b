using System;
using System.Collections.Generic;
namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 汎用診断モジュールプロパティ設定テーブルユーザー定義辞書汎用診断設定情報
    /// </summary>
    public class BzMPDicUniversalDiagnosis
    {
        /// <summary>
        /// 管理コード
        /// </summary>
        public const string CODE = "Code";

        /// <summary>
        /// 診断タイトル
        /// </summary>
        public const string TITLE = "Title";

        /// <summary>
        /// アラートレベル
        /// </summary>
        public const string ALARMLEVEL = "AlarmLevel";

        /// <summary>
        /// 判定条件数
        /// </summary>
        public const string ITEMNUM = "ItemNum";

        /// <summary>
        /// タイムゾーン
        /// </summary>
        public const string TIMEZONE = "TimeZone";

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public const string VALID = "Valid";
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicUniversalDiagnosis()
        {
            // Valid starts false, so a record read without a Valid value stays inactive.
            Valid = false;      // デフォルト値
            // The list is created empty so callers can add conditions without a null check.
            ConditionList = new List<BzMPDicUniversalDiagnosisCondition>();
        }

        public int Code { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// AlarmLevel is an int here, unlike the string AlarmLevel of the required-application
        /// record.
        /// </summary>
        public int AlarmLevel { get; set; }
        /// <summary>
        /// ItemNum is stored separately and is not kept in sync with ConditionList.Count.
        /// </summary>
        public int ItemNum { get; set; }
        public string TimeZone { get; set; }
        public bool Valid { get; set; }
        public List<BzMPDicUniversalDiagnosisCondition> ConditionList { get; set; }
    }

    /// <summary>
    /// 汎用診断モジュールプロパティ設定テーブルユーザー定義辞書汎用診断設定情報 判定条件情報
    /// </summary>
    public class BzMPDicUniversalDiagnosisCondition
    {
        /// <summary>
        /// 管理コード
        /// </summary>
        public const string CODE = "Code";

        /// <summary>
        /// アイテム種別
        /// </summary>
        public const string ITEMTYPE = "ItemType";

        /// <summary>
        /// ファイル名
        /// </summary>
        public const string FILENAME = "FileName";

        /// <summary>
        /// ファイルバージョン
        /// </summary>
        public const string FILEVERSION = "FileVersion";

        /// <summary>
        /// 最終更新日
        /// </summary>
        public const string LASTDATE = "LastDate";

        /// <summary>
        /// 最終更新時刻
        /// </summary>
        public const string LASTTIME = "LastTime";

        /// <summary>
        /// レジストリキー
        /// </summary>
        public const string REGKEY = "RegKey";

        /// <summary>
        /// レジストリサブキー
        /// </summary>
        public const string REGSUBKEY = "RegSubKey";

        /// <summary>
        /// レジストリ値名
        /// </summary>
        public const string REGVALUENAME = "RegValueName";

        /// <summary>
        /// レジストリデータタイプ
        /// </summary>
        public const string REGTYPE = "RegType";

        /// <summary>
        /// （レジストリ）データ
        /// </summary>
        public const string REGDATA = "RegData";

        /// <summary>
        /// （レジストリ）判定
        /// </summary>
        public const string REGJUDGE = "RegJudge";

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public const string VALID = "Valid";

        /// <summary>
        /// These are the numeric values expected in ItemType: 1 for a file condition and 2 for a
        /// registry condition.
        /// </summary>
        public enum ItemTypeKind
        {
            /// <summary>
            /// ファイル
            /// </summary>
            File = 1,

            /// <summary>
            /// レジストリ
            /// </summary>
            Registry = 2
        }

        /// <summary>
        /// These are the values expected in RegJudge. Greater is strictly above RegData and
        /// GreaterOrEqual includes it; Less and LessOrEqual mirror them.
        /// </summary>
        public enum RegConditionKind
        {
            /// <summary>
            /// 一致
            /// </summary>
            Match = 1,

            /// <summary>
            /// 超える
            /// </summary>
            Greater = 2,

            /// <summary>
            /// 以上
            /// </summary>
            GreaterOrEqual = 3,

            /// <summary>
            /// 未満
            /// </summary>
            Less = 4,

            /// <summary>
            /// 以下
            /// </summary>
            LessOrEqual = 5
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicUniversalDiagnosisCondition()
        {
            // Conditions start out invalid, just like the parent record.
            Valid = false;      // デフォルト値
        }

        public int Code { get; set; }
        /// <summary>
        /// ItemType is an int so that it lines up with ItemTypeKind, while the parent's
        /// required-application record keeps it as a string.
        /// </summary>
        public int ItemType { get; set; }
        public string FileName { get; set; }
        public string FileVersion { get; set; }
        public string LastDate { get; set; }
        public string LastTime { get; set; }
        public string RegKey { get; set; }
        public string RegSubKey { get; set; }
        public string RegValueName { get; set; }
        /// <summary>
        /// RegType gives the registry data type; RegData is a string whatever that type is.
        /// </summary>
        public string RegType { get; set; }
        public string RegData { get; set; }
        /// <summary>
        /// RegJudge stays 0 unless set, and 0 is not a value defined in RegConditionKind.
        /// </summary>
        public int RegJudge { get; set; }
        public bool Valid { get; set; }
    }
}
