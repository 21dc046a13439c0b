using System.Collections.Generic;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// アクティベーションレスポンスのインターフェイス
    /// </summary>
    public interface IPeriodicActivationResponse
    {
        /// <summary>
        /// アクセストークン
        /// </summary>
        string AccessToken { get; set; }

        /// <summary>
        /// 組織コード
        /// </summary>
        string RoCode { get; set; }

        /// <summary>
        /// サーバコーポレーションID
        /// </summary>
        string CorpId { get; set; }

        /// <summary>
        /// LapLinkモード
        /// </summary>
        string LaplinkMode { get; set; }

        /// <summary>
        /// テナントクライアントオプション
        /// </summary>
        List<TenantServiceOption> ServiceOptionList { get; set; }

        /// <summary>
        /// USB自動許可フラグ
        /// </summary>
        bool UsbDetectionAutoPermitFlag { get; set; }

        /// <summary>
        /// DtklogUploadUrl
        /// </summary>
        string DtklogUploadUrl { get; set; }
    }
}
