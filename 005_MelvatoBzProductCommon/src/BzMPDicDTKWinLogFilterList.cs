namespace Melvato.BzProduct.Common {
    /// <summary>
    /// フィルタリングテーブル格納クラス
    /// 禁止デバイス設定に格納してしまうと、編集グリッドの書式　英数字含む１２桁服に影響が出るので切り分けます
    /// </summary>
    public class BzMPDicDTKWinLogFilterList {
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_WinLogFilterApp = "szWinLogFilterApp_0";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_WinLogFilterKeyword = "szWinLogFilterKeyword_0";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicDTKWinLogFilterList() {
            // Both fields start as empty strings, never null, for a record built with no
            // arguments.
            this.WinLogFilterApp = string.Empty;        // 照合対象アプリ名
            this.WinLogFilterKeyword = string.Empty;    // フィルタ設定キーワード
        }

        /// <summary>
        /// コンストラクタ
        /// 全て指定する
        /// </summary>
        public BzMPDicDTKWinLogFilterList(
                            string app,
                            string keyword
                           ) {
            // Arguments are stored as given: a null app or keyword stays null, and no trimming or
            // case change is applied.
            this.WinLogFilterApp = app;             // 照合対象アプリ名
            this.WinLogFilterKeyword = keyword;     // フィルタ設定キーワード
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~BzMPDicDTKWinLogFilterList() {
            // 特になし
        }

        // クラス変数

        /// <summary>
        /// 照合対象アプリ名
        /// </summary>
        public string WinLogFilterApp { get; set; }

        /// <summary>
        /// フィルタ設定キーワード
        /// </summary>
        public string WinLogFilterKeyword { get; set; }
    }
}
