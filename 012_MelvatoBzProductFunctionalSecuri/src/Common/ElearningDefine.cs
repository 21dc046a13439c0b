namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    //================================
    // LMSDTO項目役割クラス
    //================================
    public class ElearningDefine
    {
        /// <summary>
        /// 受講情報ファイル
        /// </summary>
        public const string LEARNING_MELRIRA_FILE_NAME = "CourceManagement.pdzx";
        /// <summary>
        /// 受講情報ファイル_LMS用
        /// </summary>
        public const string LEARNING_LMS_FILE_NAME = "CourceManagementLMS.pdzx";
        /// <summary>
        /// 受講記録ファイル
        /// </summary>
        public const string JYUKOUMASTER = "jyukoumaster.pdzx";
        /// <summary>
        /// 受講ログファイル
        /// </summary>
        public const string ACCUMULATION_LOG_FILE_NAME = "chikusekilog.pdzx";
        /// <summary>
        /// ログCSV空データフラグ
        /// </summary>
        public const string LOG_LAST_UPLOAD_FILE_NAME = "LogLastUpload.pdzx";
        /// <summary>
        /// 受講ログファイル NG取り消し用
        /// </summary>
        public const string NG_CANCELLATION_FILE_NAME = "NgCancellation.pdz";

        /// <summary>
        /// 受講ログファイル 送信用CSV
        /// </summary>
        public const string ACCUMULATION_LOG_UPLOAD_FILE_NAME = "chikusekilogupload.csv";

        /// <summary>
        /// ログ種別 - 受講
        /// </summary>
        public const string LEARNING__LOG = "P";
        /// <summary>
        /// ログ種別 - テスト
        /// </summary>
        public const string TEST_LOG = "T";
        /// <summary>
        /// ログ種別 - 確認
        /// </summary>
        public const string QUESTIONNAIRE_LOG = "Q";
        /// <summary>
        /// ログ種別 - その他
        /// </summary>
        public const string OTHER_LOG = "O";

        /// <summary>
        /// 分類区分 - 受講管理
        /// </summary>
        public const string CATEGORY_LEARNING = "01";
        /// <summary>
        /// 分類区分 - コンテンツ
        /// </summary>
        public const string CATEGORY_CONTENTS = "02";

        /// <summary>
        /// 状態コード - 追加
        /// </summary>
        public const string STATE_CODE_ADD = "a";
        /// <summary>
        /// 状態コード - 更新
        /// </summary>
        public const string STATE_CODE_UPD = "m";
        /// <summary>
        /// 状態コード - 削除
        /// </summary>
        public const string STATE_CODE_DEL = "d";

        /// <summary>
        /// e-Learning - 受講状態
        /// </summary>
        public enum LearningState
        {
            /// <summary>
            /// 対象外
            /// </summary>
            Exclude,
            /// <summary>
            /// 未受講
            /// </summary>
            LearningUnexecuted,
            /// <summary>
            /// 受講中
            /// </summary>
            Learning,
            /// <summary>
            /// 受講済
            /// </summary>
            LearningFinished
        }

        /// <summary>
        /// e-Learning - テスト状態
        /// </summary>
        public enum TestResult
        {
            /// <summary>
            /// 対象外
            /// </summary>
            excluded,
            /// <summary>
            /// 未実施
            /// </summary>
            Unexecuted,
            /// <summary>
            /// 合格
            /// </summary>
            Passed,
            /// <summary>
            /// 不合格
            /// </summary>
            Failed
        }


        /// <summary>
        /// e-Learning - 有効フラグ
        /// </summary>
        public enum LearningFlag
        {
            /// <summary>
            /// 不可
            /// </summary>
            Invalid,
            /// <summary>
            /// 可
            /// </summary>
            Valid
        }

        /// <summary>
        /// テストフラグ
        /// </summary>
        public enum TestFlag
        {
            /// <summary>
            /// 無効
            /// </summary>
            Disable,
            /// <summary>
            /// 有効
            /// </summary>
            Enable
        }

        /// <summary>
        /// アンケートフラグ
        /// </summary>
        public enum QuestionnaireFlag
        {
            /// <summary>
            /// 無効
            /// </summary>
            Disable,
            /// <summary>
            /// 有効
            /// </summary>
            Enable
        }
        /// <summary>
        /// e-Learning - アンケート回答状態
        /// </summary>
        public enum QuestionnaireAnswerState
        {
            /// <summary>
            /// 対象外
            /// </summary>
            Excluded,
            /// <summary>
            /// 未発信
            /// </summary>
            NotSendOut,
            /// <summary>
            /// 発信済
            /// </summary>
            SendOut
        }

    }
}
