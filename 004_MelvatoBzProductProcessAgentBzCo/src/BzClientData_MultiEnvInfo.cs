namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    /// <summary>
    /// マルチ環境情報クラス
    /// </summary>
    [System.Serializable]
    public class BzClientData_MultiEnvInfo : System.ICloneable
    {
        /// <summary>
        /// 名前
        /// </summary>
        protected string name;

        /// <summary>
        /// コメント
        /// </summary>
        protected string comment;

        /// <summary>
        /// 日付
        /// </summary>
        protected string date;

        /// <summary>
        /// 表示位置
        /// </summary>
        protected int index;

        /// <summary>
        /// Initializes a new instance of the <see cref="BzClientData_MultiEnvInfo"/> class.
        /// コンストラクタ
        /// </summary>
        public BzClientData_MultiEnvInfo()
        {
            // An index of -1 marks an entry that has not been given a display position.
            this.index = -1;
            this.name = string.Empty;
            this.comment = string.Empty;
            this.date = string.Empty;
        }

        /// <summary>
        /// Gets or sets the name.
        /// 名前を取得・設定します。
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets the comment.
        /// コメントを取得・設定します。
        /// </summary>
        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        /// <summary>
        /// Gets or sets the date.
        /// 日付を取得・設定します。
        /// </summary>
        public string Date
        {
            get { return this.date; }
            set { this.date = value; }
        }

        /// <summary>
        /// Gets or sets the index.
        /// 表示位置を取得・設定します。
        /// </summary>
        public int Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        /// <summary>
        /// クローンオブジェクトを返す
        /// </summary>
        /// <returns>クローンオブジェクト</returns>
        public virtual object Clone()
        {
            // This is a shallow copy. Strings and an int leave nothing mutable to share.
            return this.MemberwiseClone();
        }
    }
}
