/*
 * Helpers for server communication: date and name-casing conversion to the server's formats,
 * turning a failed BzResponse into a localized error message, building the User-Agent header, and
 * reading communication policy values. Error text flows from ShowErrorMessage through
 * GetErrorMessage into GetWebExceptionErrorMessage, which hands protocol errors to
 * GetHttpStatusErrorMessage before tenant and maintenance detail codes are checked. The only
 * shared state is the cached PC model, which is filled under a lock on the first User-Agent build
 * and reused afterwards. ServerRequestArgument is a plain property bag describing one request.
 */
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// サーバIFユーティリティ
    /// </summary>
    public class ServerIFUtil
    {
        /// <summary>
        /// BzProductHomeServerのポリシー設定パス
        /// </summary>
        public const string TO_HTTP_SETTING = "/Communication/ToHttpServer";

        /// <summary>
        /// 日時の基本フォーマット
        /// </summary>
        public const string DATETIME_FORMAT = "yyyy-MM-dd'T'HH:mm:sszzz";
        /// <summary>
        /// PC機種モデル取得用ロック
        /// </summary>
        private static object lockPcModel = new object();
        /// <summary>
        /// PC機種モデル
        /// </summary>
        private static string pcModel = null;

        /// <summary>
        /// 日時をサーバ通信用の文字列に変換する
        /// </summary>
        /// <param name="datetime">日時</param>
        /// <returns>日時文字列</returns>
        public static string ConvertDateTimeToString(DateTime datetime)
        {
            // The invariant culture keeps the separators fixed whatever the machine's locale; zzz
            // writes the offset as, for example, +09:00.
            return datetime.ToString(DATETIME_FORMAT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// サーバ通信用の文字列を日時に変換する
        /// </summary>
        /// <param name="target">日時文字列</param>
        /// <returns>日時</returns>
        public static DateTime ConvertStringToDateTime(string target)
        {
            // サーバーとの通信はUTCで行われるため、RoundtripKind(日時文字列に記載されたTimezone情報をDatetimeに反映)補正を行う
            return DateTime.Parse(target, null, DateTimeStyles.RoundtripKind);
        }

        /// <summary>
        /// スネークケースをパスカルケースに変換する
        /// </summary>
        /// <param name="name">対象の文字列</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>例：snake → Snake, snake_case → SnakeCase</remarks>
        public static string ConvertSnakeToPascal(string name)
        {
            // Null and empty input are returned unchanged rather than converted.
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            // Each underscore-separated part gets its first character upper-cased and keeps the
            // rest as it is, so snake_case becomes SnakeCase and my_URL stays MyURL.
            var builder = new StringBuilder();
            foreach (var s in name.Split('_'))
            {
                builder.Append(s.Substring(0, 1).ToUpper());
                // A one-character part contributes only its upper-cased first character, so a_b
                // becomes AB.
                if(1 < s.Length)
                {
                    builder.Append(s.Substring(1, s.Length - 1));
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// パスカルケースをスネークケースに変換します
        /// </summary>
        /// <param name="name">対象の文字列</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>例：Pascal → pascal, PascalCase → pascal_case</remarks>
        public static string ConvertPascalToSnake(string name)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            string s = name;
            // Walks backwards so that each inserted underscore shifts only characters already
            // visited; stopping above index 0 keeps a leading capital from gaining an underscore.
            for (int i = s.Length - 1; 0 < i ; i--)
            {
                if (char.IsUpper(s[i]))
                {
                    // Every capital after the first gets its own underscore, so PascalCase becomes
                    // Pascal_Case, and consecutive capitals such as ID become I_D.
                    s = s.Insert(i, "_");
                }
            }
            // Lower-casing happens last, so Pascal_Case ends as pascal_case and I_D as i_d.
            return s.ToLower();
        }

        /// <summary>
        /// エラーメッセージ出力
        /// </summary>
        /// <param name="response">応答结果</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="title">タイトル</param>
        public static void ShowErrorMessage(
            BzResponse response,
            string message,
            string title
        )
        {
            // Text derived from the response takes priority, and the caller's message is shown
            // only when no specific text applies.
            var text = GetErrorMessage(response);
            if (!string.IsNullOrEmpty(text))
            {
                NgMessageBox.ShowErrorMessage(text, title);
            }
            else
            {
                NgMessageBox.ShowErrorMessage(message, title);
            }
        }

        /// <summary>
        /// エラーメッセージ取得
        /// </summary>
        /// <param name="response">応答结果</param>
        /// <returns>错误消息</returns>
        public static string GetErrorMessage(
            BzResponse response
        )
        {
            // Uses the application's inner culture, so the message language follows that setting
            // rather than the thread culture.
            return GetErrorMessage(
                response,
                NcCultureInfo.InnerCulture
            );
        }

        /// <summary>
        /// エラーメッセージ取得
        /// </summary>
        /// <param name="response">応答结果</param>
        /// <param name="culture">获取指定语言信息资源</param>
        /// <returns>错误消息</returns>
        public static string GetErrorMessage(
            BzResponse response,
            CultureInfo culture
        )
        {
            // WebExceptionのステータスがある場合
            if (response.WebErrorStatus != null)
            {
                // Checked first, so a transport failure wins over any tenant or maintenance detail
                // code in the same response.
                string message = GetWebExceptionErrorMessage(
                    response.WebErrorStatus.Value,
                    response.HttpStatusCode,
                    culture
                );
                // An empty result, for example Success or a ProtocolError with status 401 or
                // lower, falls through to the detail-code checks below.
                if (!string.IsNullOrEmpty(message))
                {
                    return message;
                }
            }

            // テナント契約期間切れ（参照系のみ）またはテナントの異常
            if (
                response.TenantEnd ||
                response.DetailStatusCode == BzResponse.DETAIL_STATUS_CODE_TENANT_INVALID ||
                response.DetailStatusCode == BzResponse.DETAIL_STATUS_CODE_TENANT_NONE
            )
            {
                // TenantEnd and the invalid and missing tenant codes all share one message.
                return NcMessage.GetMessage(culture, "NNW-1154");
            }

            // テナント一時停止中
            if (response.DetailStatusCode == BzResponse.DETAIL_STATUS_CODE_TENANT_PAUSED)
            {
                return NcMessage.GetMessage(culture, "BZP-7005");
            }

            // サーバメンテナンスモード
            if (response.DetailStatusCode == BzResponse.DETAIL_STATUS_CODE_MAINTENANCE_MODE_ENABLE)
            {
                return NcMessage.GetMessage(culture, "BZP-7033");
            }
            // Empty means no specific message, which makes ShowErrorMessage fall back to the
            // caller's text.
            return string.Empty;
        }

        /// <summary>
        /// WebExceptionエラーメッセージ取得
        /// </summary>
        /// <param name="status">WebException</param>
        /// <param name="httpStatusCode">Http状态代码</param>
        /// <param name="culture">获取指定语言信息资源</param>
        /// <returns>错误消息</returns>
        public static string GetWebExceptionErrorMessage(
            WebExceptionStatus status,
            HttpStatusCode httpStatusCode,
            CultureInfo culture
        )
        {
            // Logs both the numeric and the named values, so an unmapped status can still be
            // identified from the log.
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "GetWebExceptionErrorMessage:WebExceptionStatus={0}:{1}, HttpStatusCode={2}:{3}",
                (int)status, status, (int)httpStatusCode, httpStatusCode);

            // Success maps to empty text; every other status maps to a message, with the default
            // case covering statuses not listed.
            switch (status)
            {
                // 正常応答返却（例外スロー以前のステータス）
                case WebExceptionStatus.Success:
                    return string.Empty;
                // 指定したキャッシュ エントリが見つからなかったことを示す
                case WebExceptionStatus.CacheEntryNotFound:
                    // Several statuses share message BZP-7003 and differ only in the number passed
                    // with it: 1 here, 3, 4 and so on below, and 19 for the default case.
                    return NcMessage.GetMessage(culture, "BZP-7003", 1);
                // IPアドレスに接続できないAPI通信エラー
                case WebExceptionStatus.ConnectFailure:
                    return NcMessage.GetMessage(culture, "BZP-7021");
                // サーバーにより接続を閉じています
                case WebExceptionStatus.ConnectionClosed:
                    return NcMessage.GetMessage(culture, "BZP-7003", 3);
                // キープアライブ要求に対するサーバー応答でキープアライブ リクエストを照合できませんでした
                case WebExceptionStatus.KeepAliveFailure:
                    return NcMessage.GetMessage(culture, "BZP-7003", 4);
                // サーバーが受け入れ可能なメッセージの最大長を超えました
                case WebExceptionStatus.MessageLengthLimitExceeded:
                    return NcMessage.GetMessage(culture, "BZP-7003", 5);
                // URIのホスト名のサーバーを解決できなかったことを示す
                case WebExceptionStatus.NameResolutionFailure:
                    return NcMessage.GetMessage(culture, "BZP-7022");
                // 処理中の非同期 IO 操作がありません
                case WebExceptionStatus.Pending:
                    return NcMessage.GetMessage(culture, "BZP-7003", 7);
                // 送信元 ServicePoint の要求キュー内のリクエストに対する、サーバーへの1回以上のパイプの要求が失敗しました
                case WebExceptionStatus.PipelineFailure:
                    return NcMessage.GetMessage(culture, "BZP-7003", 8);
                // HTTPのエラーは、HttpStatus情報から取得を行う
                case WebExceptionStatus.ProtocolError:
                    // Only protocol errors look at the HTTP status; for every other status
                    // httpStatusCode is ignored.
                    return GetHttpStatusErrorMessage(httpStatusCode, culture);
                // プロキシを解決できなかったことを示す
                case WebExceptionStatus.ProxyNameResolutionFailure:
                    return NcMessage.GetMessage(culture, "BZP-7023");
                // 応答の受信が失敗したことを示す
                case WebExceptionStatus.ReceiveFailure:
                    return NcMessage.GetMessage(culture, "BZP-7003", 10);
                // 要求が取り消されたことを示す
                case WebExceptionStatus.RequestCanceled:
                    return NcMessage.GetMessage(culture, "BZP-7003", 11);
                // キャッシュ ポリシーにより要求が許可されなかったことを示す
                case WebExceptionStatus.RequestProhibitedByCachePolicy:
                    return NcMessage.GetMessage(culture, "BZP-7003", 12);
                // プロキシにより要求が許可されなかったことを示す
                case WebExceptionStatus.RequestProhibitedByProxy:
                    return NcMessage.GetMessage(culture, "BZP-7003", 13);
                // SSLを使用した接続の確立中にエラーが発生したことを示す
                case WebExceptionStatus.SecureChannelFailure:
                    return NcMessage.GetMessage(culture, "BZP-7003", 14);
                // 要求の送信が失敗したことを示す
                case WebExceptionStatus.SendFailure:
                    return NcMessage.GetMessage(culture, "BZP-7025");
                // プロトコル エラーが発生したか、サーバーからの応答でエラーが発生した
                case WebExceptionStatus.ServerProtocolViolation:
                    return NcMessage.GetMessage(culture, "BZP-7003", 16);
                // 要求がタイムアウトしたことを示す
                case WebExceptionStatus.Timeout:
                    return NcMessage.GetMessage(culture, "BZP-7024");
                // サーバーの信頼性を検証できず、接続が拒否された。
                case WebExceptionStatus.TrustFailure:
                    return NcMessage.GetMessage(culture, "BZP-7026");
                // Catches any status not listed above, so this method never returns null for a
                // known enum value.
                default:
                    return NcMessage.GetMessage(culture, "BZP-7003", 19);
            }
        }

        /// <summary>
        /// Httpエラーメッセージ取得（独自処理）
        /// </summary>
        /// <param name="httpStatusCode">Http状态代码</param>
        /// <param name="culture">获取指定语言信息资源</param>
        /// <returns>错误消息</returns>
        public static string GetHttpStatusErrorMessage(
            HttpStatusCode httpStatusCode,
            CultureInfo culture
        )
        {
            // Codes up to 401, which include every 1xx, 2xx and 3xx code and 400 and 401, plus
            // 416, give no message. For example, 404 is not caught here and reaches the default
            // case below.
            int status = (int)httpStatusCode;
            // http status ok
            if (status <= (int)HttpStatusCode.Unauthorized ||
                status == (int)HttpStatusCode.RequestedRangeNotSatisfiable)
            {
                return string.Empty;
            }
            switch (httpStatusCode)
            {
                // プロキシ認証エラー
                case HttpStatusCode.ProxyAuthenticationRequired:
                    return NcMessage.GetMessage(culture, "BZP-7031");
                // 要求タイムアウト
                // 競合
                // サーバー内部エラー
                // ゲートウェイタイムアウト
                case HttpStatusCode.RequestTimeout:
                case HttpStatusCode.Conflict:
                case HttpStatusCode.InternalServerError:
                case HttpStatusCode.GatewayTimeout:
                    // These four codes share message BZP-7032.
                    return NcMessage.GetMessage(culture, "BZP-7032");
                // 該当コード以外の内部エラー
                default:
                    // The numeric code is passed into the message, so a 404 gives BZP-7030 with
                    // 404 as its argument.
                    return NcMessage.GetMessage(culture, "BZP-7030", status);
            }
        }

        /// <summary>
        /// 端末のロケールを返す
        /// </summary>
        /// <returns>ロケール</returns>
        public static string GetLocaleString()
        {
            // Turns the culture name into the server's underscore form, for example ja-JP into
            // ja_JP.
            return NcCultureInfo.CurrentCulture.Name.Replace("-", "_");
        }
        
        /// <summary>
        /// BzProductのサーバーAPIに沿ったロケールフォーマットをCultureInfoフォーマットへ変換
        /// </summary>
        /// <param name="locale">サーバ用ロケールフォーマット(ja_JP,en_USなど)</param>
        /// <returns>システム用ロケールフォーマット(ja-JP,en-USなど)</returns>
        public static CultureInfo ConvertLocaleToCultureInfo(
            string locale
        )
        {
            // Inverse of GetLocaleString: ja_JP becomes ja-JP before the CultureInfo lookup.
            return CultureInfo.GetCultureInfo(locale.Replace("_", "-"));
        }

        /// <summary>
        /// UserAgent作成
        /// </summary>
        /// <returns>User-Agent</returns>
        public static string CreateUserAgentString()
        {
            // The lock makes concurrent first calls query the hardware only once; after that the
            // cached model is reused for the life of the process.
            lock (lockPcModel)
            {
                // 通信時にPC機種名モデルを取得する。
                if (pcModel == null)
                {
                    pcModel = HardInformation.GetComputerSystemInformation(HardInformation.ComputerSystem.SystemProduct);
                }
            }

            string version = NcPolicy.GetValue("/Product/DisplayVersion");
            // スペースでバージョンを区切っている文字列からバージョンのみ取得(例："1.0.0.0 Beta1.0"⇒"Beta1.0")
            int strIndex = version.IndexOf(" ");
            if (strIndex >= 0)
            {
                version = version.Substring(strIndex + 1);
            }

            // User-Agent "MELRIRA/コンポーネント名/バージョン番号 (OSバージョン; ロケール; PC機種名)"
            return string.Format(
                "MELRIRA/{0}/{1} ({2}; {3}; {4})",
                NcManager.GetComponentName(),
                version,
                Environment.OSVersion.ToString(),
                GetLocaleString(),
                pcModel
            );
        }

        /// <summary>
        /// Productポリシー取得
        /// </summary>
        /// <param name="key">ポリシー名称</param>
        /// <param name="def">默认值</param>
        public static string GetPolicyValue(string key, string def)
        {
            // Looks the key up under /Communication/ToHttpServer, so key Timeout reads
            // /Communication/ToHttpServer/Timeout; null or empty results return def.
            String result = NcPolicy.GetValue(String.Format("{0}/{1}", TO_HTTP_SETTING, key));
            return (String.IsNullOrEmpty(result)) ? def : result;
        }
    }

    /// <summary>
    /// サーバー通信引数
    /// </summary>
    public class ServerRequestArgument
    {
        /// <summary>
        /// URLに記載する、処理名
        /// </summary>
        public string FunctionName { get; set; }

        /// <summary>
        /// サーバへ送るコマンド名
        /// </summary>
        public string CommandName {get; set; }

        /// <summary>
        /// リクエスト文字列。送付するパラメータが全て同じ型の場合に指定する。
        /// </summary>
        public Dictionary<string, object> RequestDic { get; set; }

        /// <summary>
        /// リクエストインスタンス。送付するパラメータが１つの場合に指定する。
        /// </summary>
        public object RequestData { get; set; }

        /// <summary>
        /// 応答内容の保存形式
        /// </summary>
        public BzBaseServerIF.ResponseDataType ResponseDataType { get; set; }

        /// <summary>
        /// 応答内容の保存先構造型(変換先の構造がわかっている場合に指定)
        /// </summary>
        public Type DataType { get; set; }

        /// <summary>
        /// サーバーで利用するSearchLimitとSearchOffsetを指定するか
        /// </summary>
        public bool UseSearchLimitOffset { get; set; }

        /// <summary>
        /// SearchLimit
        /// </summary>
        public int SearchLimit { get; set; }

        /// <summary>
        /// SearchOffset
        /// </summary>
        public int SearchOffset { get; set; }

        /// <summary>
        /// アセットID
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// Range
        /// </summary>
        public int Range { get; set; }

        /// <summary>
        /// ProtocolVersion
        /// </summary>
        public string ProtocolVersion { get; set; }
    }

}
