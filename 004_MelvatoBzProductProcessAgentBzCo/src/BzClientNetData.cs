namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    using System;
    using System.Text;
    using Melvato.BzProduct;
    using Melvato.BzProduct.Common;

    /// <summary>
    /// BzClientNetData クラス
    /// Bz クライアントデータの通信用データモデル
    /// </summary>
    /// <example><code>
    ///   BzClientData src = new BzClientData();
    ///   BzClientNetData dst = new BzClientNetData(src);
    ///   dst.Send();
    /// 
    ///   BzClientData src = new BzClientData();
    ///   src.UUID = "response";
    ///   BzClientNetData dst = new BzClientNetData();
    ///   dst.ReceiveWait()
    ///   dst.Value.UUID;
    /// </code></example>
    [Serializable]
    public class BzClientNetData : BzBaseData
    {
        /// <summary>
        /// Bz クライアントデータ
        /// </summary>
        private string transClientData;

        /// <summary>
        /// Gets the name of the data model. (0)
        /// データモデル名を返す
        /// </summary>
        /// <returns>string</returns>
        protected override string GetDataModelName()
        {
            // This name identifies the data model to the base class.
            return "BzClientNetData";
        }

        /// <summary>
        /// Clears the in data.
        /// </summary>
        protected override void ClearInData()
        {
            // Clearing sets the payload to null, so Value then returns a fresh default
            // BzClientData.
            this.transClientData = null;
            this.RepairTypeName = null;
            this.ModeName = null;
        }

        /// <summary>
        /// Gets or sets the name of the repair type.
        /// 修復依頼タイプ名を取得・設定します。
        /// </summary>
        public string RepairTypeName
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the name of the mode.
        /// モード指定文字列を取得・設定します
        /// </summary>
        public string ModeName
        {
            get; set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BzClientNetData"/> class.
        /// コンストラクタ
        /// </summary>
        public BzClientNetData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BzClientNetData"/> class.
        /// コンストラクタ
        /// </summary>
        /// <param name="bcdata">Bzクライアントデータ</param>
        public BzClientNetData(BzClientData bcdata)
            : base()
        {
            this.Value = bcdata;
        }

        /// <summary>
        /// Gets or sets the value.
        /// value を取得・設定します。
        /// </summary>
        public BzClientData Value
        {
            get
            {
                // Each get parses a new object from the stored text, so changing the returned
                // object does not change this instance. Assign Value again to store changes.
                BzClientData ret = new BzClientData();

                if (this.transClientData == null)
                {
                    return ret;
                }

                int result = ret.Read(this.transClientData, true);
                if (result == 0)
                {
                    return ret;
                }
                else
                {
                    throw new ArgumentException("BzClientData GetValue() result=" + result);
                }
            }

            set
            {
                // 2048 is only the initial capacity, and the builder grows as needed. Write may
                // replace the builder through ref.
                StringBuilder strBldr = new StringBuilder(2048);
                int result = value.Write(ref strBldr, true);
                if (result == 0)
                {
                    // Only the serialized text is kept, not the object reference.
                    this.transClientData = strBldr.ToString();
                    return;
                }
                else
                {
                    throw new ArgumentException("BzClientData SetValue() result=" + result);
                }
            }
        }

        /// <summary>
        /// To net data.
        /// 値を通信用の文字列に変換します。
        /// </summary>
        /// <param name="bcdata">Bzクライアントデータ。</param>
        /// <returns>文字列。</returns>
        public static string ToNetData(BzClientData bcdata)
        {
            StringBuilder strBldr = new StringBuilder(2048);
            int result = bcdata.Write(ref strBldr, true);
            if (result == 0)
            {
                return strBldr.ToString();
            }
            else
            {
                throw new ArgumentException("BzClientData ToNetData() result=" + result);
            }
        }

        /// <summary>
        /// To object data.
        /// 値を通信用の文字列から変換します。
        /// </summary>
        /// <param name="s">値。</param>
        /// <returns>objectを返す。</returns>
        public static BzClientData ToObjectData(string s)
        {
            BzClientData ret = new BzClientData();

            // null input gives a default instance rather than an exception.
            if (s == null)
            {
                return ret;
            }

            int result = ret.Read(s, true);
            if (result == 0)
            {
                return ret;
            }
            else
            {
                throw new ArgumentException("BzClientData ToObjectData() result=" + result);
            }
        }
    }
}
