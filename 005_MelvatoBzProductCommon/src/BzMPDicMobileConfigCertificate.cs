/*
 * Describes one certificate payload entry: a management code, valid and visible flags, payload
 * metadata, the certificate file name and content, and a password. Each field has a string
 * constant whose value equals the matching property name. The parameterized constructor fills only
 * the code and the two flags, so every payload property has to be set afterwards through its
 * setter. A default-constructed instance has no fields set at all.
 */
namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// MobileConfigモジュールプロパティ設定テーブルユーザー定義辞書ペイロードコンテンツ
    /// </summary>
    public class BzMPDicMobileConfigCertificate
    {
        /// <summary>
        /// 証明書ファイル名
        /// </summary>
        public const string PAYLOAD_CERTIFICATE_FILE_NAME = "PayloadCertificateFileName";

        /// <summary>
        /// 証明書の値
        /// </summary>
        public const string PAYLOAD_CONTENT = "PayloadContent";

        /// <summary>
        /// 証明書の説明
        /// </summary>
        public const string PAYLOAD_DESCRIPTION = "PayloadDescription";

        /// <summary>
        /// 証明書の表示名
        /// </summary>
        public const string PAYLOAD_DISPLAYNAME = "PayloadDisplayName";

        /// <summary>
        /// 証明書のID
        /// </summary>
        public const string PAYLOAD_IDENTIFIER = "PayloadIdentifier";

        /// <summary>
        /// 証明書の組織
        /// </summary>
        public const string PAYLOAD_ORGANIZATION = "PayloadOrganization";

        /// <summary>
        /// 証明書のタイプ
        /// </summary>
        public const string PAYLOAD_TYPE = "PayloadType";

        /// <summary>
        /// 証明書のUUID
        /// </summary>
        public const string PAYLOAD_UUID = "PayloadUUID";

        /// <summary>
        /// 証明書のバージョン
        /// </summary>
        public const string PAYLOAD_VERSION = "PayloadVersion";

        /// <summary>
        /// 証明書書き込みのためのパスワード
        /// </summary>
        public const string PASSWORD = "Password";

        /// <summary>
        /// 管理コード
        /// </summary>
        public const string CODE = "Code";

        /// <summary>
        /// 有効
        /// </summary>
        public const string VALID = "Valid";

        /// <summary>
        /// 可視
        /// </summary>
        public const string VISIBLE = "Visible";

        /// <summary>
        /// 管理コード
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Set by the constructor together with Visible; a default-constructed instance has both
        /// flags false.
        /// </summary>
        public bool Valid { get; set; }

        public bool Visible { get; set; }

        public string PayloadDescription { get; set; }

        public string PayloadDisplayName { get; set; }

        public string PayloadIdentifier { get; set; }

        public string PayloadOrganization { get; set; }

        public string PayloadType { get; set; }

        public string PayloadUUID { get; set; }

        /// <summary>
        /// An int, unlike the other payload fields, so it defaults to 0 rather than null when left
        /// unset.
        /// </summary>
        public int PayloadVersion { get; set; }

        public string PayloadCertificateFileName { get; set; }

        /// <summary>
        /// Kept as a string; nothing in this class converts it to or from bytes.
        /// </summary>
        public string PayloadContent { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicMobileConfigCertificate()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicMobileConfigCertificate(int code, bool valid, bool visible)
        {
            // Only these three are assigned; the string payload properties stay null and
            // PayloadVersion stays 0 until set.
            Code = code;
            Valid = valid;
            Visible = visible;
        }
    }
}
