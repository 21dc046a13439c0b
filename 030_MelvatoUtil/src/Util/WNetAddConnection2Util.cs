/*
 * Connects to and disconnects from Windows network shares through the mpr.dll functions
 * WNetAddConnection2 and WNetCancelConnection2. A connect call trims the UNC path, fills a
 * NETRESOURCE for a disk resource and tries once; a result of 64 can start a retry loop whose
 * interval and count come from NcUtilPolicy settings. Each retry first cancels connections on the
 * path and on every parent path through WNetCancelConnection2Call, then connects again. Results
 * come back as a bool, and some of them are logged through NcUtilLogger.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace Melvato.Util.Util
{
    public static class WNetAddConnection2Util
    {
        #region 共有変数
        #endregion

        #region 共有メソッド

        /// <summary>
        ///     <para>
        ///       WNetAddConnection2APIをDLLImportで呼び出し、共有フォルダへのログイン(接続)を行います。
        ///    </para>
        /// </summary>
        /// <param name="path">
        ///     <para>接続先の共有フォルダのパスです。</para>
        /// </param>
        /// <param name="userId">
        ///     <para>接続に使用するユーザーIDを指定します。</para>
        /// </param>
        /// <param name="password">
        ///     <para>接続に使用するパスワードを指定します。</para>
        /// </param>
        /// <returns>
        ///     true   正常終了 
        ///     false  異常終了
        /// </returns>
        public static bool WNetAddConnection2Call(string path, string userId, string password)
        {
            // Retrying is allowed; userId and password swap positions here to match the callee,
            // which takes the password first.
            return WNetAddConnection2CallWithWait(path, password, userId, 0, true);
        }

        /// <summary>
        ///     <para>
        ///       WNetAddConnection2APIをDLLImportで呼び出し、共有フォルダへのログイン(接続)を行います。
        ///    </para>
        /// </summary>
        /// <param name="path">
        ///     <para>接続先の共有フォルダのパスです。</para>
        /// </param>
        /// <param name="password">
        ///     <para>接続に使用するパスワードを指定します。</para>
        /// </param>
        /// <param name="userId">
        ///     <para>接続に使用するユーザーIDを指定します。</para>
        /// </param>
        /// <param name="waitTime">    <para>リトライ時の間隔（ミリ秒）          </para></param>
        /// <param name="cancelFlag">  <para>リトライ失敗時にキャンセルするか否か。</para></param>
        /// <returns>
        ///     true   正常終了 
        ///     false  異常終了
        /// </returns>
        public static bool WNetAddConnection2CallWithWait(
            string path, string password, string userId,
            int waitTime, bool cancelFlag)
        {
            NETRESOURCE netR = new NETRESOURCE();
            netR.dwScope = 0;
            // 1 is RESOURCETYPE_DISK; lpLocalName stays null, so the share is connected without a
            // local drive letter.
            netR.dwType = 1;
            netR.dwDisplayType = 0;
            netR.dwUsage = 0;

            // 接続先パスをセットする。
            // 先頭が"\\"から始まり、かつ末尾が"\"で終わる場合は、
            // 末尾の"\"を消して正規化する。
            if (path.StartsWith(@"\\") && path.EndsWith(@"\")) {
                // Only one trailing backslash is removed: \\server\share\ becomes \\server\share.
                // A null path throws here, before the try block.
                path = path.Substring(0, path.Length - 1);
            }
            netR.lpRemoteName = path;

            try {
                // Flags 0 leave the connection out of the user profile.
                int returnCode = WNetAddConnection2(ref netR, password, userId, 0);

                // ログインに成功した場合
                if (returnCode == 0) {
                    return true;
                }
                else if (returnCode == ERROR_DEV_NOT_EXIST || returnCode == ERROR_PATH_NOT_FOUND) {
                    // These two codes are final failures and are never retried.
                    NcUtilLogger.ErrorL5(
                        MethodBase.GetCurrentMethod(),
                        "WNetAddConnection2 is failed.[Return={0}]", returnCode);
                    return false;
                }
                // 既に接続が存在していた場合
                else if (returnCode == ERROR_SESSION_CREDENTIAL_CONFLICT) {
                    // 1219 means this user already has a connection to the server under other
                    // credentials; it is logged and reported as success.
                    NcUtilLogger.ErrorL5(
                        MethodBase.GetCurrentMethod(),
                        "WNetAddConnection2 is successed.[Return={0}]", returnCode);
                    return true;
                }
                // 接続ができなかった場合は再度実施する
                else if (returnCode == ERROR_NETNAME_DELETED) {
                    NcUtilLogger.ErrorL5(
                        MethodBase.GetCurrentMethod(),
                        "WNetAddConnection2 is failed.[Return={0}]", returnCode);
                    NcUtilLogger.ErrorL5(
                        MethodBase.GetCurrentMethod(), 
                        "Retry WNetAddConnection2.", returnCode);

                    // A dropped session is retried only when cancelFlag is true. Otherwise the
                    // method falls through and returns false without reconnecting.
                    if (cancelFlag) {
                        // cancelResult and returnCode keep the last attempt's values for the final
                        // log line; if the loop never runs they show 0 and 64.
                        int cancelResult = 0;
                        int retryCount = 0;

                        // 待ち時間を取得する。
                        if (!int.TryParse(NcUtilPolicy.GetValue("/ResourceManage/ConnectRetryInterval"), out waitTime)) {
                            // The interval in milliseconds comes from the ConnectRetryInterval
                            // setting; a value that does not parse as an int gives 500.
                            waitTime = 500;
                        }

                        // リトライ回数を取得する。
                        int maxRetryCount = 0;
                        if (!int.TryParse(NcUtilPolicy.GetValue("/ResourceManage/ConnectRetryCount"), out maxRetryCount)) {
                            // Without a parsable ConnectRetryCount the limit is RETRY_NUM, 10, so
                            // with the 500 ms default the loop sleeps at most ten times, about 5
                            // seconds in all. A limit of 0 or less skips the loop.
                            maxRetryCount = RETRY_NUM;
                        }

                        // リトライ回数分だけ、再度試みる。
                        while (retryCount < maxRetryCount)
                        {
                            retryCount++;

                            // A configured interval of 0 retries at once, with no sleep.
                            if (waitTime != 0) {
                                System.Threading.Thread.Sleep(waitTime);
                            }

                            // The dropped connection is cancelled on the path and each parent
                            // before reconnecting; if no cancel succeeds, this attempt is spent
                            // without calling WNetAddConnection2.
                            cancelResult = WNetCancelConnection2Call(netR.lpRemoteName);
                            if (cancelResult == 0)
                            {
                                returnCode = WNetAddConnection2(ref netR, password, userId, 0);
                                if (returnCode == 0)
                                {
                                    return true;
                                }
                                // ユーザID、パスワード間違いはリトライしない
                                else if (returnCode == ERROR_INVALID_PASSWORD) {
                                    // 86 means the password was rejected, which retrying cannot
                                    // change, so the loop ends early; any other failure code keeps
                                    // looping.
                                    break;
                                }
                            }
                        }

                        // Logged once, after all attempts fail or a rejected password stops the
                        // loop.
                        NcUtilLogger.ErrorL5(
                            MethodBase.GetCurrentMethod(),
                            "WNetAddConnection2CallWithWait is failed.[RetryCount={0}][CancelResult={1}][ConnectResult={2}]",
                                retryCount, cancelResult, returnCode);
                        return false;
                    }

                    // Reached when cancelFlag is false.
                    return false;
                }
            }
            catch (System.IO.IOException) {
                // An IOException gives false; any other exception reaches the caller.
                return false;
            }

            // Any code not handled above, such as 86 or 5 on the first attempt, ends here without
            // being logged.
            return false;
        }

        /// <summary>
        ///     <para>
        ///       WNetCancelConnection2APIをDLLImportで呼び出し、共有フォルダからのログアウト(接続解除)を行います。
        ///    </para>
        /// </summary>
        /// <param name="path">
        ///     <para>接続を解除するパスです。 </para>
        /// </param>
        /// <returns>
        ///     処理の成功か失敗か。
        /// </returns>
        public static int WNetCancelConnection2Call(string path)
        {
            int returnCode = 0;

            // 指定したパス以下に、もしログインしている共有フォルダが有れば
            // ログアウトしたい為、上位ディレクトリを順にログアウトしていく。
            System.Collections.Generic.List<int> cancelResults =
                new System.Collections.Generic.List<int>();
            // The full path is cancelled first; fForce true disconnects even with files open, and
            // flags 0 leave the user profile unchanged.
            cancelResults.Add(WNetCancelConnection2(path, 0, true));

            // Each pass cuts the last segment: \\server\share\dir leads on to \\server\share and
            // then \\server, where the only backslashes left are the leading pair and LastIndexOf
            // returns 1.
            while (path.LastIndexOf(@"\") > 1)
            {
                path = path.Substring(0, path.LastIndexOf(@"\"));
                cancelResults.Add(WNetCancelConnection2(path, 0, true));
            }

            // 一つでも成功していれば0を返し、
            // 全て失敗していれば最後のエラーコードを返す。
            foreach (int cancelResult in cancelResults)
            {
                // All cancels have already run; the scan gives 0 if any succeeded, and otherwise
                // the code from the last and shortest path.
                if (cancelResult == 0) {
                    returnCode = 0;
                    break;
                }
                returnCode = cancelResult;
            }

            return returnCode;
        }		

        #endregion

        #region 共有プロパティ
        #endregion

        #region 非公開メソッド
        #endregion

        #region 非公開変数

        /// <summary>
        /// Retry limit used when ConnectRetryCount has no integer value.
        /// </summary>
        private const int RETRY_NUM = 10;
        /// <summary>
        /// Win32 error codes compared against the results of WNetAddConnection2.
        /// </summary>
        private const int ERROR_SESSION_CREDENTIAL_CONFLICT = 1219;
        private const int ERROR_NETNAME_DELETED = 64;
        private const int ERROR_PATH_NOT_FOUND = 3;
        private const int ERROR_DEV_NOT_EXIST = 55;
        private const int ERROR_INVALID_PASSWORD = 86;

        #endregion

        #region 非公開クラス
        /// <summary>
        /// Managed copy of the Win32 NETRESOURCE structure; the field order must match the native
        /// layout because the struct is passed by reference to WNetAddConnection2.
        /// </summary>
        private struct NETRESOURCE
        {
            public int dwScope;
            public int dwType;
            public int dwDisplayType;
            public int dwUsage;
            /// <summary>
            /// Strings are marshaled as UTF-16 pointers, matching the Unicode entry point that
            /// CharSet.Unicode selects.
            /// </summary>
            [field: MarshalAs(UnmanagedType.LPWStr)]
            public string lpLocalName;
            [field: MarshalAs(UnmanagedType.LPWStr)]
            public string lpRemoteName;
            [field: MarshalAs(UnmanagedType.LPWStr)]
            public string lpComment;
            [field: MarshalAs(UnmanagedType.LPWStr)]
            public string lpProvider;
        }

        #endregion

        #region API Import
        /// <summary>
        ///     <para>
        ///       API:WNetAddConnection2をDLLImportで呼び出し、共有フォルダへのログイン(接続)を行います。
        ///    </para>
        /// </summary>
        /// <param name="lpNetResource">
        ///     <para>接続先の情報が格納されたNETRESOURCE構造体。</para>
        /// </param>
        /// <param name="lpPassword">
        ///     <para>接続に使用するパスワードを指定します。</para>
        /// </param>
        /// <param name="lpUsername">
        ///     <para>接続に使用するユーザーIDを指定します。</para>
        /// </param>
        /// <param name="dwFlags">
        ///     <para>接続オプションを指定します。<br/>
        ///           一つ以上のフラグをビットOR演算で指定することも可能です。<br/>
        ///           0x8:すでに保存されているログオンを利用する、またはlpUserNameに指定したアカウントで
        ///               ログオンしている必要があります。<br/>
        ///           0x10:指定したローカルデバイスに関する情報をプロファイルに保存します。<br/>
        ///           0x20:指定した認証オプションをプロファイルに保管します。<br/>
        ///           0x80:認証時に、ユーザーが接続を許可したネットワークや、信頼済みのネットワーク
        ///               から受信するパスを再使用します。<br/>
        ///           0x100:認証時に、接続を許可していない、信頼済みネットワークから受信するパスを
        ///               再使用します。<br/>
        ///           0x4000000:ネットワークプロバイダはネットワーク接続のみを可能とします。
        ///    </para>
        /// </param>
        /// <returns></returns>
        [DllImport("mpr.dll", EntryPoint = "WNetAddConnection2", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern int WNetAddConnection2(ref NETRESOURCE lpNetResource, [MarshalAs(UnmanagedType.LPWStr)] string lpPassword, [MarshalAs(UnmanagedType.LPWStr)] string lpUsername, [MarshalAs(UnmanagedType.U4)] int dwFlags);

        /// <summary>
        ///     <para>
        ///       API:WNetCancelConnection2をDLLImportで呼び出し、ネットワーク上のログインから外れます。
        ///    </para>
        /// </summary>
        /// <param name="lpName">
        ///     <para>共有フォルダのリソース名。</para>
        /// </param>
        /// <param name="dwFlags">
        ///     <para>
        ///       ユーザーが接続していないリソースを事前にキャッシュしていたかどうか。
        ///    </para>
        /// </param>
        /// <param name="fForce">
        ///     <para>
        ///       trueの場合、接続を強制的に切断する。
        ///    </para>
        /// </param>
        /// <returns></returns>
        [DllImport("mpr.dll", EntryPoint = "WNetCancelConnection2", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern int WNetCancelConnection2([MarshalAs(UnmanagedType.LPWStr)] string lpName, [MarshalAs(UnmanagedType.U4)] int dwFlags, bool fForce);

        #endregion
    }
}
