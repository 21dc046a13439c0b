namespace Melvato.Gui.Dialog
{
    /// <summary>
    /// ユーザデータクラス
    /// </summary>
    public class NgUserData
    {
        /// <summary>
        /// ユーザID取得/設定プロパティ
        /// </summary>
        public long Id
        {
            get;
            set;
        }

        /// <summary>
        /// ユーザ名取得/設定プロパティ
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 所属取得/設定プロパティ
        /// </summary>
        public long AffiliationId
        {
            get;
            set;
        }

        /// <summary>
        /// 既定のコンストラクタです。
        /// </summary>
        public NgUserData()
        {
            // Zero and null mark an empty record; callers cannot tell it from a user whose ID is
            // really zero.
            this.Id = 0;
            this.Name = null;
            this.AffiliationId = 0;
        }

        /// <summary>
        /// 値を指定するコンストラクタです。
        /// </summary>
        /// <param name="id">ユーザID</param>
        /// <param name="name">ユーザ名</param>
        /// <param name="affiliationId">所属ID</param>
        public NgUserData(long id, string name, long affiliationId)
        {
            // Values are stored as given, with no check, so a null name or a negative ID is kept
            // as is.
            this.Id = id;
            this.Name = name;
            this.AffiliationId = affiliationId;
        }
    }
}
