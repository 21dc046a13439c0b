/*
 * Holds the outcome of one server command: a success flag, HTTP and detail status codes, messages,
 * result data, download details and any recorded web exception status. Callers fill the
 * properties, or call SetException on failure, which clears Result and, for a WebException, stores
 * its status and, for protocol errors, the HTTP status. The predicates then sort failures in
 * different ways. IsWebError excuses certain command and detail-code pairs, while HasWebError,
 * IsConnectFailure and IsAbortedError look only at WebErrorStatus and HttpStatusCode. ToNcResponse
 * turns the result into an NcResponse.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// レスポンスコード
    /// </summary>
    public class BzResponse : NcObject
    {
        /// <summary>
        /// Detail codes that IsWebError, IsTenantPaused and IsDeviceDeleted compare against
        /// DetailStatusCode; they are static fields rather than constants, so they hold whatever
        /// value they currently have when compared.
        /// </summary>
        public static int DETAIL_STATUS_DATA_NOT_FOUND = 101;

        public static int DETAIL_STATUS_CODE_FUNUNCTION_STATE_MANAGEMENT_DEL_ERROR = 107;

        public static int DETAIL_STATUS_CODE_TENANT_INVALID = 115;

        public static int DETAIL_STATUS_CODE_TENANT_NONE = 116;

        public static int DETAIL_STATUS_CODE_POLICY_DICTIONARY_NO_SUCH_FILE = 124;

        public static int DETAIL_STATUS_CODE_POLICY_DICTIONARY_NONE = 125;

        public static int DETAIL_STATUS_CODE_POLICY_USER_DICTIONARY_NONE = 126;

        public static int DETAIL_STATUS_CODE_ASSET_ID_DUPLICATED = 135;

        public static int DETAIL_STATUS_CODE_TENANT_PAUSED = 143;
        
        public static int DETAIL_STATUS_CODE_DEVICE_DELETED = 145;

        public static int DETAIL_STATUS_CODE_LEARNING_INFO_FILE_NONE = 148;

        /// <summary>
        /// 保守モードが有効にされているため処理不可
        /// </summary>
        public static int DETAIL_STATUS_CODE_MAINTENANCE_MODE_ENABLE = 149;

        /// <summary>
        /// VDIユーザーがログオンしていないため処理不可
        /// </summary>
        public static int DETAIL_STATUS_CODE_VDI_NOT_USER_LOGIN = 150;

        /// <summary>
        /// Used by GetMessages, so messages "a" and "b" become "a:b".
        /// </summary>
        private const string DELIMETER_DEFAULT = ":";

        /// <summary>
        /// Starts true in the constructor; SetException is the only member here that sets it false,
        /// and IsSuccess, IsError and IsWebError all read it.
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// SetException fills this only for WebExceptionStatus.ProtocolError; otherwise it keeps
        /// its prior value, 0 by default, which matches none of the status codes tested below.
        /// </summary>
        public HttpStatusCode HttpStatusCode { get; set; }

        /// <summary>
        /// Passed into the failure NcResponse built by ToNcResponse.
        /// </summary>
        public int StatusCode { get; set; }

        public int DetailStatusCode { get; set; }

        /// <summary>
        /// Created by the constructor, so GetMessage can read Count without a null check unless a
        /// caller replaces it with null.
        /// </summary>
        public List<string> MessageList { get; set; }

        /// <summary>
        /// ToNcResponse casts this to BzBaseData, so on a successful response any non-null value
        /// must be of that type.
        /// </summary>
        public object ResultData { get; set; }

        /// <summary>
        /// IsWebError matches this by exact, case-sensitive string; null or any unlisted name goes
        /// to its default branch.
        /// </summary>
        public string CommandName { get; set; }

        public ClientError ClientSideError { get; set; }

        /// <summary>
        /// Null means no WebException was recorded, and then HasWebError, IsConnectFailure and
        /// IsAbortedError all return false.
        /// </summary>
        public WebExceptionStatus? WebErrorStatus { get; set; }

        public long DownloadFileSize { get; set; }

        public bool Downloaded { get; set; }

        public bool TenantEnd { get; set; }

        public DateTime? ServerDateTime { get; set; }

        /// <summary>
        /// アプリケーションファイルのみ [ダウンローダ保存先パス＋ファイル名]
        /// ログファイルはつかってない
        /// </summary>
        public string DownloadFileName { get; set; }

        /// <summary>
        /// ダウンロードファイルのチェックサム結果
        /// </summary>
        public bool CheckSumResult { get; set; }

        /// <summary>
        /// A freshly built response counts as a success with no messages and a passing checksum
        /// until a caller changes it.
        /// </summary>
        public BzResponse()
        {
            Result = true;
            MessageList = new List<string>();
            ClientSideError = ClientError.NONE;
            CheckSumResult = true;
        }

        /// <summary>
        /// 成功かどうかを取得
        /// </summary>
        /// <returns></returns>
        public bool IsSuccess()
        {
            return Result;
        }

        /// <summary>
        /// エラー判定
        /// </summary>
        /// <returns></returns>
        public bool IsError()
        {
            bool ret = !Result;

            return ret;
        }

        /// <summary>
        /// エラーの一部はレスポンスコードのうちにいれる
        /// </summary>
        public bool IsWebError()
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();            

            bool ret = false;

            // A successful response returns false at once without logging.
            if (IsError())
            {
                NcLogger.Warning(method, "IsWebError:IsError[{0}] CommandName[{1}] StatusCode[{2}] DetailStatusCode[{3}]", IsError(), CommandName, StatusCode, DetailStatusCode);
                // Starts as a web error; only the command and detail-code pairs below reset it to
                // false.
                ret = true;

                // WebError対象外
                switch (CommandName)
                {
                    // For example, GET_INVENTORY_HISTORY with DetailStatusCode equal to
                    // DETAIL_STATUS_DATA_NOT_FOUND returns false, while the same command with any
                    // other detail code returns true.
                    case "GET_INVENTORY_HISTORY":
                        if (DetailStatusCode == DETAIL_STATUS_DATA_NOT_FOUND)
                        {
                            NcLogger.Warning(method, "棚卸履歴が存在しません。");
                            ret = false;
                        }
                            
                        break;
                    case "DEL_MC_FUNCTION_STATE":
                        if (DetailStatusCode == DETAIL_STATUS_CODE_FUNUNCTION_STATE_MANAGEMENT_DEL_ERROR)
                        {
                            NcLogger.Warning(method, "機能状態管理の削除エラーが発生しました。");
                            ret = false;
                        }
                        break;

                    // Three different detail codes are excused for this command; any other still
                    // counts as a web error.
                    case "GET_MANAGED_POLICY":
                        if (DetailStatusCode == DETAIL_STATUS_CODE_POLICY_DICTIONARY_NONE)
                        {
                            NcLogger.Warning(method, "運用ポリシー辞書情報が存在しません。");
                            ret = false;
                        }
                        else if (DetailStatusCode == DETAIL_STATUS_CODE_POLICY_USER_DICTIONARY_NONE)
                        {
                            NcLogger.Warning(method, "運用ポリシーユーザー辞書情報が存在しません。");
                            ret = false;
                        }
                        else if (DetailStatusCode == DETAIL_STATUS_CODE_POLICY_DICTIONARY_NO_SUCH_FILE)
                        {
                            NcLogger.Warning(method, "運用ポリシーファイルが存在しません。");
                            ret = false;
                        }

                        break;
                    case "UPD_ASSET_ID":
                        if (DetailStatusCode == DETAIL_STATUS_CODE_ASSET_ID_DUPLICATED)
                        {
                            NcLogger.Warning(method, "指定された資産管理番号がすでに登録されています。");
                            ret = false;
                        }
                        break;

                    // 受講情報ファイルが登録されてないときはエラーとせず処理する
                    case "GET_LEARNING_INFO_FILE":
                        if (DetailStatusCode == DETAIL_STATUS_CODE_LEARNING_INFO_FILE_NONE)
                        {
                            NcLogger.Warning(method, "受講情報ファイルが存在しません。");
                            ret = false;
                        }
                        break;
                    // Only unlisted commands log this error; a listed command whose detail code
                    // does not match still returns true but logs only the earlier warning.
                    default:
                        NcLogger.Error(method, "通信エラーが発生しました。");
                        break;
                }
            }

            return ret;
        }

        public bool HasData()
        {
            return ResultData != null;
        }

        public string GetMessage(string delimiter)
        {
            // An empty list gives an empty string regardless of the delimiter.
            if (MessageList.Count == 0)
            {
                return string.Empty;
            }

            return string.Join(delimiter, MessageList.ToArray());
        }

        public string GetMessages()
        {
            return GetMessage(DELIMETER_DEFAULT);
        }


        public NcResponse ToNcResponse()
        {
            // Returned unchanged when the response succeeded but has no ResultData.
            NcResponse ncResponse = new NcResponse();

            if (!IsSuccess())
            {
                // Messages are joined with no separator here, so "a" and "b" become "ab".
                ncResponse = new NcResponse(false, StatusCode, GetMessage(""));
            }

            // This check runs after the failure branch and applies only when Result is true, so a
            // failure response is kept even when ResultData is set. ResultData must be a BzBaseData, or the
            // cast throws InvalidCastException.
            if (IsSuccess() && ResultData != null)
            {
                ncResponse = new NcResponse((BzBaseData)this.ResultData);
            }

            return ncResponse;
        }

        public void SetException(Exception exception)
        {
            // Any other exception type, and a null argument, skip this block and only clear Result
            // below.
            WebException wex = exception as WebException;
            if (wex != null)
            {
                var method = System.Reflection.MethodBase.GetCurrentMethod();
                // webExceptionが発生した際の対応

                if (wex.Response != null)
                {
                    // A hard cast, so it throws if the attached response is not an
                    // HttpWebResponse.
                    HttpWebResponse httpWebResponse = (HttpWebResponse)wex.Response;
                    WebErrorStatus = wex.Status;

                    // The HTTP status is copied only for protocol errors, which is what
                    // HasWebError and IsAbortedError rely on.
                    if (WebErrorStatus == WebExceptionStatus.ProtocolError)
                    {
                        HttpStatusCode = httpWebResponse.StatusCode;
                    }
                    NcLogger.Error(method, "WebExceptionStatus:{0} StatusCode:{1}", wex.Status, httpWebResponse.StatusCode);
                }
                else
                {
                    // HTTPレスポンス以下のエラー
                    WebErrorStatus = wex.Status;
                    NcLogger.Error(method, "WebExceptionStatus:{0}", wex.Status);
                }
            }

            // Runs for every call, so any exception marks the response as failed.
            this.Result = false;
        }


        /// <summary>
        /// WebErrorを通信中のエラー系だけにしたかった
        /// </summary>
        /// <returns></returns>
        public bool HasWebError()
        {
            // A protocol error with 400, 401 or 416 returns false; any other recorded status, such
            // as a timeout, returns true.
            if (WebErrorStatus.HasValue)
            {
                switch (WebErrorStatus.Value)
                {
                    case WebExceptionStatus.ProtocolError:
                        if
                            (this.HttpStatusCode == HttpStatusCode.BadRequest
                            || this.HttpStatusCode == HttpStatusCode.Unauthorized
                            || this.HttpStatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                        {
                            return false;
                        }

                        return true;
                    default:
                        return true;
                }
            }

            return false;
        }

        public bool IsConnectFailure()
        {
            if (WebErrorStatus.HasValue)
            {
                // Only these four connection-stage statuses count; a timeout or a protocol error
                // returns false.
                switch(WebErrorStatus.Value)
                {
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.NameResolutionFailure:
                    case WebExceptionStatus.ProxyNameResolutionFailure:
                    case WebExceptionStatus.SecureChannelFailure:
                        return true;
                    default:
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// 個別にリトライロジックを入れるのに使う
        /// </summary>
        /// <returns></returns>
        public bool IsUnauthorizedError()
        {
            // Checks the HTTP status alone, whether or not a WebErrorStatus was recorded.
            return this.HttpStatusCode == HttpStatusCode.Unauthorized;
        }

        /// <summary>
        /// テナントが一時停止されいる
        /// </summary>
        /// <returns></returns>
        public bool IsTenantPaused()
        {
            return this.DetailStatusCode == DETAIL_STATUS_CODE_TENANT_PAUSED;
        }

        /// <summary>
        /// 削除されたデバイスから通信をした
        /// </summary>
        /// <returns></returns>
        public bool IsDeviceDeleted()
        {
            return this.DetailStatusCode == DETAIL_STATUS_CODE_DEVICE_DELETED;
        }

        public bool IsAbortedError()
        {
            // This differs from HasWebError: a protocol error with 401 counts as aborted here,
            // while 500 does not, and neither does 400 or 416.
            if (WebErrorStatus.HasValue)
            {
                if (WebErrorStatus.Value == WebExceptionStatus.ProtocolError)
                {
                    if
                        (this.HttpStatusCode == HttpStatusCode.BadRequest
                        || this.HttpStatusCode == HttpStatusCode.RequestedRangeNotSatisfiable
                        || this.HttpStatusCode == HttpStatusCode.InternalServerError)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }


        public bool IsCheckSumError()
        {
            // CheckSumResult starts true, so this is false unless a caller sets it to false.
            return !CheckSumResult;
        }



        #region クライアント側の処理状態
        /// <summary>
        /// NONE is the first member and so the enum's default value; the constructor also assigns
        /// it explicitly.
        /// </summary>
        public enum ClientError
        {
            NONE,
            AFTER_RECEIVE,
            TIMEOUT,
            CANCELED,
            REGISTY,
            OTHER,
            /// <summary>クライアント側の入出力（レジストリ書き込み等）に失敗</summary>
            IO_ERROR,
            /// <summary>テナントオプションのローカル保存に失敗</summary>
            LOCAL_TENANT_OPTION_SAVE_ERROR,
        }

        #endregion

    }
}
