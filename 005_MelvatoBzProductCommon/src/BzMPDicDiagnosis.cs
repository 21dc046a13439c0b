/*
 * Holds one software diagnosis definition: a code, title, time zone, alarm level text, an enabled
 * flag and a list of diagnosis detail conditions. The detail list passed to the constructor is
 * kept as the same object.
 */
using System;
using System.Collections.Generic;
using Melvato.Util;

namespace Melvato.BzProduct.Common {
    /// <summary>
    /// プロダクト情報クラスを定義します。（ソフトウェア診断）
    /// </summary>
    public class BzMPDicDiagnosis {

        /// <summary>
        /// ITEMTYPE and ITEMNUM name keys with no property in this class, while Name has no key.
        /// </summary>
        public const string CODE = "Code";
        public const string TITLE = "Title";
        public const string ITEMTYPE = "ItemType";
        public const string ITEMNUM = "ItemNum";
        public const string TIMEZONE = "TimeZone";
        public const string VALID = "Valid";
        public const string ALARMLEVEL = "AlarmLevel";

        /// <summary>
        /// The parameterless constructor leaves ReqAppList null, so callers must check it or assign
        /// a list before adding items.
        /// </summary>
        public BzMPDicDiagnosis() { }

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        /// <param name="code">識別コード</param>
        /// <param name="title">タイトル</param>
        /// <param name="timeZone">時間帯</param>
        /// <param name="valid">有効/無効</param>
        /// <param name="alarmLevel">アラートレベル</param>
        /// <param name="reqAppList">ソフトウェア診断設定項目リスト</param>
        public BzMPDicDiagnosis(int code, string title, string timeZone, bool valid, string alarmLevel,
                                    List<BzMPDicDiagnosisDetail> reqAppList) {
            Code = code;
            Title = title;
            TimeZone = timeZone;
            Valid = valid;
            AlarmLevel = alarmLevel;
            // The list reference itself is stored, so later changes made through the caller's list
            // also appear in ReqAppList.
            ReqAppList = reqAppList;
        }

        /// <summary>
        /// Name is not set by either constructor and stays null until assigned.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 識別コードを表す整数を取得または設定する
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// タイトルを表す文字列を取得または設定する
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 実行時間帯を表す文字列を取得または設定する
        /// </summary>
        public string TimeZone { get; set; }

        /// <summary>
        /// アラートの表示レベルを表す文字列を取得または設定する
        /// </summary>
        public string AlarmLevel { get; set; }

        /// <summary>
        /// 有効/無効を表すBooleanを取得または設定する
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        /// ソフトウェア診断設定項目リストを取得または設定する
        /// </summary>
        public List<BzMPDicDiagnosisDetail> ReqAppList { get; set; }
    }
}
