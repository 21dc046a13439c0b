namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    /// <summary>
    /// マルチ OS データ クラス
    /// </summary>
    [System.Serializable]
    public class BzClientData_MultiBootInfo : System.ICloneable
    {
        /// <summary>
        /// ディスク番号
        /// </summary>
        protected int diskNo;

        /// <summary>
        /// パーティション番号
        /// </summary>
        protected int partNo;

        /// <summary>
        /// OS 名称
        /// </summary>
        protected string osName;

        /// <summary>
        /// OSインデックス
        /// </summary>
        protected int osIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="BzClientData_MultiBootInfo"/> class.
        /// <para>コンストラクタ</para>
        /// </summary>
        public BzClientData_MultiBootInfo()
        {
            // Disk and partition numbers default to 0, not to a sentinel, so a default instance
            // cannot be told apart from disk 0, partition 0.
            this.diskNo = 0;
            this.partNo = 0;
            this.osName = string.Empty;
            this.osIndex = 0;
            this.UEFILabel = string.Empty;
        }

        /// <summary>
        /// Gets or sets the disk no.
        /// ディスク番号を取得・設定します。
        /// </summary>
        public int DiskNo
        {
            get { return this.diskNo; }
            set { this.diskNo = value; }
        }

        /// <summary>
        /// Gets or sets the part no.
        /// パーティション番号を取得・設定します。
        /// </summary>
        public int PartNo
        {
            get { return this.partNo; }
            set { this.partNo = value; }
        }

        /// <summary>
        /// Gets or sets the name of the os.
        /// OS 名を取得・設定します。
        /// </summary>
        public string OsName
        {
            get { return this.osName; }
            set { this.osName = value; }
        }

        /// <summary>
        /// OSインデックスを取得・設定します。
        /// </summary>
        public int OSIndex
        {
            get { return this.osIndex; }
            set { this.osIndex = value; }
        }

        /// <summary>
        /// UEFIラベルを取得・設定します。
        /// </summary>
        public string UEFILabel
        {
            get; set;
        }

        /// <summary>
        /// Determines whether this instance is empty.
        /// データが空かどうかを判定します。
        /// </summary>
        /// <returns>
        /// データが空の場合は <c>true</c>。
        /// </returns>
        public bool IsEmpty()
        {
            // Emptiness depends only on the OS name, so an entry with a name but zero disk and
            // partition numbers counts as filled. A null name would throw here.
            if (this.osName.Length == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// クローンオブジェクトを返す
        /// </summary>
        /// <returns>クローンオブジェクト</returns>
        public virtual object Clone()
        {
            // This is a shallow copy. It is sufficient because every member is a value type or a
            // string.
            return this.MemberwiseClone();
        }
    }
}
