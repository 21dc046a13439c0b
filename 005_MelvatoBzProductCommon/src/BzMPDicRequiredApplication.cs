/*
 * Describes a required-application rule and its sub-entries. BzMPDicRequiredApplication carries a
 * title, a file check (name, version, last date and time), a registry check (key, subkey, value
 * name, type, data), Android app identifiers, a valid flag, an alarm level and a list of
 * BzMPDicRequiredApplicationDetail entries. Each detail repeats only the file, registry and valid
 * fields. Both classes publish string constants whose values equal their property names. Both
 * default ItemType to "1" in the parameterless constructor, while the full constructor takes every
 * field as given.
 */
using System.Collections.Generic;
namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// モジュールプロパティ設定テーブルユーザー定義辞書 必要アプリケーション情報
    /// </summary>
    public class BzMPDicRequiredApplication
    {
        /// <summary>
        /// 管理コード
        /// </summary>
        public const string CODE = "Code";

        /// <summary>
        /// タイトル名
        /// </summary>
        public const string TITLE = "Title";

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
        /// レジスタタイプ
        /// </summary>
        public const string REGTYPE = "RegType";

        /// <summary>
        /// （レジストリ）データ
        /// </summary>
        public const string REGDATA = "RegData";

        /// <summary>
        /// アンドロイド名
        /// </summary>
        public const string ANDROIDNAME = "AndroidName";

        /// <summary>
        /// アンドロイド表示名
        /// </summary>
        public const string ANDROIDDISPLAYNAME = "AndroidDisplayName";

        /// <summary>
        /// アンドロイドバージョン
        /// </summary>
        public const string ANDROIDVERSION = "AndroidVersion";

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public const string VALID = "Valid";

        /// <summary>
        /// ﾍﾟｰｼﾞｱﾗｰﾄﾚﾍﾞﾙ
        /// </summary>
        public const string ALARMLEVEL = "AlarmLevel";

        /// <summary>
        /// 必要ｱﾌﾟﾘｹｰしｮﾝﾘｽﾄ
        /// </summary>
        public const string REQAPPLIST = "ReqAppList";


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicRequiredApplication()
        {
            // Gives a default-constructed entry a non-null item type. Every other string stays
            // null, Valid stays false and ReqAppList stays null, so callers must create the list
            // before adding details.
            ItemType = "1";
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so the "1" default is not applied: a
        /// null itemType argument leaves ItemType null.
        /// </summary>
        public BzMPDicRequiredApplication(int code, string title, string itemType, string fileName, string fileVersion, string lastDate, string lastTime, string regKey, string regSubKey, string regValueName, string regType, string regData, string androidName, string androidDisplayName, string androidVersion, bool valid, string alarmLevel, List<BzMPDicRequiredApplicationDetail> reqAppList)
        {
            Code = code;
            Title = title;
            ItemType = itemType;
            FileName = fileName;
            FileVersion = fileVersion;
            // Dates and times are kept as the strings passed in; no parsing or format check
            // happens here.
            LastDate = lastDate;
            LastTime = lastTime;
            RegKey = regKey;
            RegSubKey = regSubKey;
            RegValueName = regValueName;
            RegType = regType;
            RegData = regData;
            AndroidName = androidName;
            AndroidDisplayName = androidDisplayName;
            AndroidVersion = androidVersion;
            Valid = valid;
            AlarmLevel = alarmLevel;
            // Stores the list reference itself, so later changes the caller makes to that list
            // show up in this entry. A null argument leaves ReqAppList null.
            ReqAppList = reqAppList;
        }

        public int Code { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Held as a string here, while the universal diagnosis condition type in this namespace
        /// uses an int ItemType.
        /// </summary>
        public string ItemType { get; set; }
        public string FileName { get; set; }
        public string FileVersion { get; set; }
        public string LastDate { get; set; }
        public string LastTime { get; set; }
        public string RegKey { get; set; }
        public string RegSubKey { get; set; }
        public string RegValueName { get; set; }
        /// <summary>
        /// RegType and RegData are both free-form strings; this class does not check that the data
        /// fits the type.
        /// </summary>
        public string RegType { get; set; }
        public string RegData { get; set; }
        public string AndroidName { get; set; }
        public string AndroidDisplayName { get; set; }
        public string AndroidVersion { get; set; }
        public bool Valid { get; set; }
        /// <summary>
        /// A string here, unlike the int AlarmLevel of BzMPDicUniversalDiagnosis.
        /// </summary>
        public string AlarmLevel { get; set; }
        /// <summary>
        /// Each detail is a separate BzMPDicRequiredApplicationDetail; the parent's own file and
        /// registry fields are not copied into them.
        /// </summary>
        public List<BzMPDicRequiredApplicationDetail> ReqAppList { get; set; }
    }

    /// <summary>
    /// モジュールプロパティ設定テーブルユーザー定義辞書 必要アプリケーション情報 必要アプリケーションリスト
    /// </summary>
    public class BzMPDicRequiredApplicationDetail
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
        /// レジスタタイプ
        /// </summary>
        public const string REGTYPE = "RegType";

        /// <summary>
        /// （レジストリ）データ
        /// </summary>
        public const string REGDATA = "RegData";

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public const string VALID = "Valid";


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicRequiredApplicationDetail()
        {
            // Same default as the parent class: a new detail starts with ItemType "1", all other
            // strings null and Valid false.
            ItemType = "1";
        }

        /// <summary>
        /// Sets all twelve properties directly without calling the parameterless constructor, so
        /// whatever itemType is passed, null included, replaces the "1" default.
        /// </summary>
        public BzMPDicRequiredApplicationDetail(int code, string itemType, string fileName, string fileVersion, string lastDate, string lastTime, string regKey, string regSubKey, string regValueName, string regType, string regData, bool valid)
        {
            Code = code;
            ItemType = itemType;
            FileName = fileName;
            FileVersion = fileVersion;
            // As in the parent class, dates and times stay as unparsed strings.
            LastDate = lastDate;
            LastTime = lastTime;
            RegKey = regKey;
            RegSubKey = regSubKey;
            RegValueName = regValueName;
            RegType = regType;
            RegData = regData;
            Valid = valid;
        }

        public int Code { get; set; }
        public string ItemType { get; set; }
        public string FileName { get; set; }
        public string FileVersion { get; set; }
        public string LastDate { get; set; }
        public string LastTime { get; set; }
        public string RegKey { get; set; }
        public string RegSubKey { get; set; }
        public string RegValueName { get; set; }
        /// <summary>
        /// The registry type is text, not an enum, so its values are not constrained here.
        /// </summary>
        public string RegType { get; set; }
        public string RegData { get; set; }
        /// <summary>
        /// False by default; only the full constructor or the setter turns it on.
        /// </summary>
        public bool Valid { get; set; }
    }
}
