using System;

namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{



    //---InventryResponse.cs
    //-------------------------------------------------------------------------
    //--インベントリ情報用
    //-------------------------------------------------------------------------
    /// <summary>
    /// インベントリ情報レスポンスデータ
    /// </summary>
    public class InventryResponse
    {
        /// <summary>
        /// 環境情報の種別コード
        /// </summary>
        public string EnvType { get; set; }

        /// <summary>
        /// 環境情報のグループ
        /// </summary>
        public Int32 EnvGroup { get; set; }

        /// <summary>
        /// 環境情報のコード
        /// </summary>
        public Int32 EnvCode { get; set; }
        /// <summary>
        /// 環境情報名
        /// </summary>
        public string EnvName { get; set; }

        /// <summary>
        /// 環境情報番号
        /// </summary>
        public Int32 EnvNo { get; set; }

        /// <summary>
        /// 環境情報値
        /// </summary>
        public string EnvValue { get; set; }

        /// <summary>
        /// 環境情報補足値
        /// </summary>
        public string SubEnvValue { get; set; }

    }

}
