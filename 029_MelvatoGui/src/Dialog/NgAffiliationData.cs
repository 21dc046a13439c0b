namespace Melvato.Gui.Dialog
{
    /// <summary>
    /// 所属データクラス
    /// </summary>
    public class NgAffiliationData
    {
        /// <summary>
        /// 所属ID取得/設定プロパティ
        /// </summary>
        public long Id
        {
            get;
            set;
        }

        /// <summary>
        /// 所属名取得/設定プロパティ
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        public NgAffiliationData()
        {
        }

        /// <summary>
        /// 値を指定するコンストラクタです。
        /// </summary>
        public NgAffiliationData(long id, string name)
        {
            this.Id = id;
            this.Name = name;
        }
    }
}
