/*
 * Carries e-Learning results in a shape XmlSerializer reads and writes. Elearning holds a version,
 * a result flag, a message ID and a list of ElearningCourse entries written as repeated Course
 * elements. ElearningCourse keeps its dates and optional numbers in typed members marked
 * XmlIgnore, and serializes string companions under the original element names instead. Dates are
 * converted through ServerIFUtil and numbers through int parsing; the typed members hold the state
 * and the string properties only translate it. Clone returns a new course with the same member
 * values.
 */
using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
    #region "e-Learning結果"

    /// <summary>
    /// データー構造体（e-Learning）
    /// </summary>
    [Serializable()]
    public class Elearning
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Elearning()
        {

        }
        /// <summary>
        /// バージョン
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 結果　true or false
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// メッセージID
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// e-Learning情報
        /// </summary>
        [System.Xml.Serialization.XmlElement("Course")]
        public List<ElearningCourse> ElearningCourse { get; set; }
    }

    /// <summary>
    /// データー構造体（e-Learning情報）
    /// </summary>
    [Serializable()]
    public class ElearningCourse
    {
        /// <summary>
        /// e-Learning情報を取得
        /// </summary>
        /// <returns>e-Learning情報</returns>
        public ElearningCourse Clone()
        {
            // Copies only the typed members; the string companions are computed from them and need
            // no copying. DateTime and int? are copied by value and strings are immutable, so
            // changing the clone never affects the source.
            return new ElearningCourse()
            {
                Code = this.Code,
                MessageId = this.MessageId,
                Explanation = this.Explanation,
                LearningManagementId = this.LearningManagementId,
                CourseName = this.CourseName,
                LearningStartDate = this.LearningStartDate,
                LearningEndDate = this.LearningEndDate,
                ProgressRate = this.ProgressRate,
                TestPassOrFail = this.TestPassOrFail,
                TestPassOrFailCode = this.TestPassOrFailCode,
                Score = this.Score,
                QuestionAnswerState = this.QuestionAnswerState,
                QuestionAnswerStateCode = this.QuestionAnswerStateCode,
                NgCancellationDate = this.NgCancellationDate,
                NgCancellationReason = this.NgCancellationReason
            };
        }

        /// <summary>
        /// 学習情報状態コード - 正:1、誤:0
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// メッセージID
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// 説明文
        /// </summary>
        public string Explanation { get; set; }

        /// <summary>
        /// コースの種類を管理するｅライ側のID
        /// </summary>
        public int LearningManagementId { get; set; }

        /// <summary>
        /// 名前
        /// </summary>
        public string CourseName { get; set; }

        /// <summary>
        /// 学習開始日yyyyMMdd
        /// </summary>
        [System.Xml.Serialization.XmlElement("LearningStartDate")]
        public string LearningStartDateString
        {
            // The text is derived from the field on every read, so the element and the field
            // cannot drift apart. Because the field is a non-nullable DateTime, an unset date
            // still goes through the conversion as default(DateTime).
            get { return ServerIFUtil.ConvertDateTimeToString(LearningStartDate); }
            // Deserialization lands here for the LearningStartDate element and stores the parsed
            // value in the field.
            set { LearningStartDate = ServerIFUtil.ConvertStringToDateTime(value); }
        }
        /// <summary>
        /// Without XmlIgnore the public field would also serialize under the name LearningStartDate
        /// and clash with the string property's element.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DateTime LearningStartDate;

        /// <summary>
        /// 学習終了yyyyMMdd
        /// </summary>
        [System.Xml.Serialization.XmlElement("LearningEndDate")]
        public string LearningEndDateString
        {
            get { return ServerIFUtil.ConvertDateTimeToString(LearningEndDate); }
            set { LearningEndDate = ServerIFUtil.ConvertStringToDateTime(value); }
        }
        /// <summary>
        /// Ignored for the same name-clash reason as LearningStartDate.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DateTime LearningEndDate;

        /// <summary>
        /// 学習進捗率
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int? ProgressRate { get; set; }

        /// <summary>
        /// ProgressRate itself is ignored, and this string carries it as the ProgressRate element
        /// so that a missing rate round-trips as empty text. For example, null is written as "" and
        /// 75 as "75".
        /// </summary>
        [System.Xml.Serialization.XmlElement("ProgressRate")]
        public string ProgressRateString
        {
            get
            {
                return (this.ProgressRate.HasValue ? this.ProgressRate.Value.ToString() : string.Empty);
            }
            set
            {
                // Empty or missing text clears the rate to null, which matches what the getter
                // writes for null.
                if (string.IsNullOrEmpty(value))
                {
                    this.ProgressRate = null;
                }
                else
                {
                    int i;
                    // If parsing fails, the previous value is kept. "abc", "50.5" or "3000000000"
                    // (past int range) all leave ProgressRate unchanged, which is null on a new
                    // object.
                    if (int.TryParse(value, out i))
                    {
                        this.ProgressRate = i;
                    }
                }
            }
        }

        /// <summary>
        /// 合否結果
        /// </summary>
        public string TestPassOrFail { get; set; }

        /// <summary>
        /// 合否結果コード
        /// </summary>
        public string TestPassOrFailCode { get; set; }

        /// <summary>
        /// 得点
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int? Score { get; set; }

        /// <summary>
        /// Score uses the same string mapping as ProgressRate: null is written as empty text, and
        /// empty text reads back as null.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Score")]
        public string ScoreString
        {
            get
            {
                return (this.Score.HasValue ? this.Score.Value.ToString() : string.Empty);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.Score = null;
                }
                else
                {
                    int i;
                    // Unparsable or out-of-range text leaves Score as it was rather than resetting
                    // it.
                    if (int.TryParse(value, out i))
                    {
                        this.Score = i;
                    }
                }
            }
        }

        /// <summary>
        /// 設問インデックス番号のカンマ区切りの文字列　回答状態　無:0, 正誤:1, ○:2
        /// </summary>
        public string QuestionAnswerState { get; set; }

        /// <summary>
        /// 設問インデックス番号のカンマ区切りの文字列　回答状態コード　無:0, 正誤:1, ○:2
        /// </summary>
        public string QuestionAnswerStateCode { get; set; }

        /// <summary>
        /// NG取消日
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DateTime? NgCancellationDate { get; set; }

        [System.Xml.Serialization.XmlElement("NgCancellationDate")]
        public string NgCancellationDateString
        {
            get
            {
                // A missing cancellation date is written as empty text; a set one goes through the
                // same ServerIFUtil formatting as the learning dates.
                return (this.NgCancellationDate.HasValue ? ServerIFUtil.ConvertDateTimeToString(this.NgCancellationDate.Value) : string.Empty);
            }
            set
            {
                // Unlike ProgressRate and Score, empty text does not reset the date to null. The
                // date keeps whatever value it had, which is null on a new object.
                if (!string.IsNullOrEmpty(value))
                {
                    this.NgCancellationDate = ServerIFUtil.ConvertStringToDateTime(value);
                }
            }
        }

        /// <summary>
        /// NG取消理由
        /// </summary>
        public string NgCancellationReason { get; set; }
    }

    #endregion
}
