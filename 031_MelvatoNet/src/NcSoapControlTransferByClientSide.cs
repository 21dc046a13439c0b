/*
 * Carries a client's control connection to the server over a SOAP channel when SOAP mode applies,
 * and hands each call to the socket-based base class otherwise. ConnectServer builds a channel
 * with CreateSoapChannel, which reads an endpoint config file and may install a proxy, then asks
 * the server for a session ID and retries until the connect timeout runs out. Later requests, file
 * uploads and downloads reuse soapChannel inside the OperationContextScope that setHeader returns,
 * and every request carries the four tenantConfig values. Each asynchronous call waits on its
 * handle with a timeout and then checks IsForcedCancellation, which DoForcedCancellation sets.
 * CloseSoapChannel clears the channel under closeLock. The local address, NIC and network kind are
 * cached in static fields shared by every instance and keyed by the server host.
 */
namespace Melvato.Net {
	using System;
	using System.Collections.Generic;
	using System.Net;
	using System.Net.Sockets;
	using System.Threading;
	using System.IO;
	using System.ServiceModel;
	using System.Reflection;
	using System.Diagnostics;
	using System.ServiceModel.Channels;
	using System.Text;
	using System.Net.NetworkInformation;

	using Melvato.Common;
	using Melvato.Util;
	using Melvato.Net;

	using Melvato.Net.PCS;

	/// <summary>
	/// Socketを通してサーバ機構とデータのやり取りを制御します。
	/// </summary>
	internal class NcSoapControlTransferByClientSide : NcControlTransferByClientSide {
		/// <summary>
		/// SOAP用のチャネル
		/// </summary>
		private volatile PCSPortTypeChannel soapChannel;
		/// <summary>
		/// プロキシ認証パスワード
		/// </summary>
		private readonly string proxypass;
		/// <summary>
		/// 接続タイムアウトフラグ
		/// </summary>
		private volatile bool isTimeout;
		/// <summary>
		/// 強制キャンセルフラグ
		/// </summary>
		private volatile bool IsForcedCancellation = false;
		/// <summary>
		/// プロキシ使用フラグ
		/// </summary>
		private bool useProxy = CheckRegistry("UseProxy", 1);
		// プロキシURL
		private readonly string proxyurl = NcBaseTransferByClientSide.GetRegistry("ProxyURL", String.Empty);
		// プロキシポート
		private readonly uint proxyport = GetRegistry("ProxyURLPort", 0);
		// プロキシ認証ユーザ名
		private readonly string proxyuser = NcBaseTransferByClientSide.GetRegistry("ProxyUser", String.Empty);
		/// <summary>
		/// 接続名
		/// </summary>
		private readonly string connectName = String.Empty;
		/// <summary>
		/// テナント情報
		/// </summary>
		private readonly MyTuple<string, string, string, string> tenantConfig = new MyTuple<string, string, string, string> ("", "", "", "");
		#region NcSessionWSClient生成直後から取得できる情報
		/// <summary>
		/// ローカルIPアドレス
		/// </summary>
		static private string localAddressCache = null;
		/// <summary>
		/// 物理NIC
		/// </summary>
		static private NetworkInterface networkInterfaceCache = null;
		/// <summary>
		/// トランスポートプロトコル
		/// </summary>
		static private NicInformation.NetworkKind networkKindCache = NicInformation.NetworkKind.None;
		/// <summary>
		/// トランスポートプロトコルがキャッシュ済みかどうか
		/// </summary>
		static private bool networkKindIsCached = false;
		// ↑がキャッシュされたときの接続先サーバを記録
		static private string lastConnectedServerHostWhenCacheLocalAddress = null;
		#endregion

		/// <summary>
		/// クローズ用のロック
		/// </summary>
		private object closeLock = new object();

		/// <summary>
		/// CacheSocketBaseInfo用のロック
		/// </summary>
		private object cacheSocketBaseInfoLock = new object();

		/// <summary>
		/// The field initializers run before this body, so useProxy, proxyurl, proxyport and
		/// proxyuser have already been read from the registry when the password decision is made.
		/// The instance then registers itself as the session's control transfer.
		/// </summary>
		public NcSoapControlTransferByClientSide(NcSession sec, NcTransferControlCondition tcc)
			: base(sec, tcc) {
			// The proxy password is fetched only when the proxy is enabled and a proxy user name
			// is configured; otherwise it stays empty and no credentials are attached in setProxy.
			if (useProxy && !String.Empty.Equals(proxyuser)) {
				this.proxypass = NetworkUtil.GetMyProxyPassword();
			} else {
				this.proxypass = String.Empty;
			}
			// After this assignment the session refers to this object, so calls made through the
			// session reach the SOAP overrides below.
			base.session.ControlTransfer = this;
		}

		/// <summary>
		/// Same as the other constructor, except it first sets base.isSoap from the argument; the
		/// two-argument form leaves whatever value the base class set.
		/// </summary>
		public NcSoapControlTransferByClientSide(NcSession sec, NcTransferControlCondition tcc, bool sopemode)
			: base(sec, tcc) {
			base.isSoap = sopemode;
			if (useProxy && !String.Empty.Equals(proxyuser)) {
				this.proxypass = NetworkUtil.GetMyProxyPassword();
			} else {
				this.proxypass = String.Empty;
			}
			base.session.ControlTransfer = this;
		}

		/// <summary>
		/// In SOAP mode a "socket" means a usable channel. Created, Opening and Opened all count as
		/// usable, and Closed, Closing or Faulted count as missing, so ConnectServer builds a new
		/// channel after a fault.
		/// </summary>
		protected override bool HasSocket(string serverName) {
			if (!isSoapByMethod(serverName)) {
				return base.HasSocket(serverName);
			}

			if (soapChannel == null) {
				NcLogger.Debug (MethodBase.GetCurrentMethod (), "(SOAP)HasSocket is false(soapChannel is null)");
				return false;
			}
			if (soapChannel.State == CommunicationState.Closed ||
				soapChannel.State == CommunicationState.Closing ||
				soapChannel.State == CommunicationState.Faulted) {
				NcLogger.Debug (MethodBase.GetCurrentMethod (), "(SOAP)HasSocket is false(Stateがクローズ状態)");
				return false;
			}
			NcLogger.Debug (MethodBase.GetCurrentMethod (), "(SOAP)HasSocket is true");
			return true;
		}

		/// <summary>
		/// Checks only whether a channel is held; when one exists the base class text is used.
		/// </summary>
		public override string ToString() {
			if (soapChannel == null) {
				return "Disconnected";
			} else {
				return base.ToString();
			}
		}

		/// <summary>
		/// Besides logging, raising isTimeout ends ConnectServer's inner retry loop, because that
		/// loop checks IsConnectTimeout on every pass.
		/// </summary>
		private void SetTimeout(string srvhost) {
			NcLogger.Error(MethodBase.GetCurrentMethod(), "サーバ名={0}のサーバへの接続処理がタイムアウトしました。", srvhost);
			isTimeout = true;
		}

		/// <summary>
		/// In SOAP mode the answer is the isTimeout flag, which SetTimeout sets and ConnectServer
		/// and CreateSoapChannel clear.
		/// </summary>
		protected override bool IsConnectTimeout(string srvhost) {
			if (!isSoapByMethod(srvhost)) {
				return base.IsConnectTimeout(srvhost);
			} else { 
				return isTimeout;
			}
		}

		/// <summary>
		/// Never calls the base version, so nothing is cleared in either mode; the SOAP channel is
		/// released only through CloseSoapChannel.
		/// </summary>
		protected override void ClearTransObject(string srvhost) {
			NcLogger.Debug (MethodBase.GetCurrentMethod(), "(SOAP)ClearTransObject start. do nothing ");
		}

		/// <summary>
		/// Connects by calling connectAndConfirmMaxCon on a new channel and retrying until the
		/// ConnectTimeout measured by the stopwatch has passed. The outer while(true) is left only
		/// by a return or a throw. The inner loop ends when isTimeout is set, and then the code
		/// after it throws. For example, with ConnectTimeout 10000 ms and ConnectRetryIntervalTime
		/// 1000 ms, failing attempts repeat roughly every second until about ten seconds have
		/// passed.
		/// </summary>
		public override void ConnectServer(string srvhost, int srvport, bool isBaseSession) {
			if (!isSoapByMethod(srvhost)) {
				base.ConnectServer(srvhost, srvport, isBaseSession);
				return;
			}

			StandbyCancel(srvhost);
			MethodBase trace = MethodBase.GetCurrentMethod();
			// When a usable channel already exists, nothing is reconnected and the current session
			// ID is kept.
			if (this.HasSocket(srvhost)) {
				NcLogger.Trace(trace, "(SOAP_consvr)既にソケットがあるのでリターン");
				return;
			}

			isTimeout = false;
			NcLogger.Information(trace, "(SOAP_consvr)Connecting To {0}:{1} (Timeout={2}msec)...", srvhost, srvport, ntCondition.ConnectTimeout);
			// Reads a policy value with a default of 0. With 0, the no-proxy fallback further down
			// never triggers.
			int tryProxyConnectCount = NcPolicy.GetValueAsInt("/Communication/ToServer/TryProxyConnectCount", 0);
			// This is decided once per call. Later changes to useProxy inside the loop do not
			// switch the fallback counting back on.
			bool isTryNoneProxy = useProxy && tryProxyConnectCount > 0;
			int exceptionCount = 0;
			int connectCount = 0;
			// The stopwatch spans all attempts, not one attempt. Each retry decision compares its
			// total against ConnectTimeout.
			Stopwatch sw = new Stopwatch();
			string errorMessage = null;

			sw.Start();
			Exception exp = null;
			// The target is recorded before the first attempt, so connectedServerHost and
			// connectedServerPort name it even when every attempt fails.
			connectedServerHost = srvhost;
			connectedServerPort = srvport;
			while (true) {
				NcLogger.Trace(trace, "(SOAP_consvr)while (true)のループ開始");
				while (!IsConnectTimeout(srvhost)) {
					NcLogger.Trace(trace, "(SOAP_consvr)while (!IsConnectTimeout)のループ開始 対象サーバ={0}", srvhost);
					connectCount++;
					NcLogger.Trace(trace, "(SOAP_consvr)サーバへの接続を試行します({0}回目) useProxy={1} proxyurl={2} proxyport={3} proxyuser={4} proxypass={5}", connectCount, useProxy, proxyurl, proxyport, proxyuser, String.IsNullOrEmpty(proxypass) ? String.Empty : "********");
					try {
						// Another thread can create a channel between passes. This check returns
						// early instead of replacing that channel.
						if (HasSocket(srvhost)) {
							// ソケット作成済み
							// ソケットがあれば終了
							NcLogger.Trace(trace, "(SOAP_consvr)接続済み(HasSocket=True)のためリターン");
							return;
						}

						// ここからソケットを作る

						NcLogger.Trace(trace, "(SOAP_consvr)CreateSoapChannel実行");
						// Clearing exp means the success test after the using block judges only
						// this attempt's failure.
						exp = null;
						this.soapChannel = CreateSoapChannel(srvhost, srvport);
						NcLogger.Trace(trace, "(SOAP_consvr)soapChannel.State=[{0}]", this.soapChannel.State);
						byte[] sessionIDdata = null;
						Int64 sessionID = 0;
						// The scope attaches the version HTTP header to the connect call.
						// Disposing it at the end of the using restores the previous
						// OperationContext.
						using (this.setHeader(this.soapChannel)) {
							// サーバに接続
							NcLogger.Trace(trace, "(SOAP_consvr)BeginGetSessionID開始");
							IAsyncResult ar = this.BeginGetSessionID();
							NcLogger.Trace(trace, "(SOAP_consvr)BeginGetSessionID終了");
							// Waits up to ConnectTimeout for the connect call. On timeout,
							// SetTimeout raises isTimeout, so the success test is skipped and the
							// inner loop ends on its next check.
							if (!ar.AsyncWaitHandle.WaitOne(ntCondition.ConnectTimeout, false)) {
								NcLogger.Trace(trace, "(SOAP_consvr)Beginconnect処理の完了待ちがタイムアウトで失敗しました。");
								// コネクトの完了待ちでタイムアウト
								ar.AsyncWaitHandle.SafeWaitHandle.Dispose();
								this.SetTimeout(srvhost);
							} else {
								// ここからサーバとの接続に成功したらやる処理
								bool rethrowFlag = false;
								try {
									try {
										NcLogger.Trace(trace, "(SOAP_consvr)EndGetSessionID実行");
										// CheckException always throws. The header parsing below
										// therefore runs only when EndGetSessionID succeeded, and
										// the thrown exception reaches the e2 catch and then the
										// outer catch.
										sessionIDdata = this.EndGetSessionID(ar);
									} catch(Exception ex) {
										this.CloseSoapChannel(false);
										NcLogger.Trace(MethodBase.GetCurrentMethod(), "(SOAP_consvr)EndGetSessionID処理でエラーが発生しました。");
										NcLogger.WriteException(ex);
										errorMessage = NcMessage.GetMessage("NNW-1148", ex.Message);
										exp = ex;
										this.CheckException(ex);
									}

									// The returned bytes are a protocol header. Its SessionID
									// becomes the new session, and MaxConFlag reports the server's
									// connection-limit or tenant status.
									NcProtocolHeader ph = new NcProtocolHeader ();
									ph.byteData = sessionIDdata;
									ph.MappingFromSelfByteData ();
									sessionID = ph.SessionID;
									// Flag 1 means the server's connection limit is reached. While
									// time remains, the channel is closed with the session, the
									// loop sleeps, and continue starts a fresh attempt. The using
									// scope is disposed on the way out.
									if (ph.MaxConFlag == 1) {
										// サーバに接続しているコネクションが最大数に達している
										if (sw.ElapsedMilliseconds < ntCondition.ConnectTimeout) {
											NcLogger.Trace(trace, "(SOAP_consvr)sw.ElapsedMilliseconds < ntCondition.ConnectTimeout 1");
											this.CloseSoapChannel(true);
											Thread.Sleep(ntCondition.ConnectRetryIntervalTime);
											continue;
										} else {
											errorMessage = NcMessage.GetMessage("NNW-4044");
											NcLogger.Error(trace, "サーバに接続しているコネクションが最大数に達しているので現在の接続を切断します。（Timeout={0}msec) ", ntCondition.ConnectTimeout);
											// These session flags record the limit condition for
											// the caller before the non-retried exception is
											// thrown.
											base.session.maxConnectionFlag = true;
											base.session.nextRequestSleepFlag = true;
											this.CloseSoapChannel(true);
											rethrowFlag = true;
											throw new NcNetworkConnectionException(errorMessage);
										}
									} else if (ph.MaxConFlag == 2) {
										// お客様の契約が期限切れで終了しているためターミナルの接続を確認できません。
										NcLogger.Warning(MethodBase.GetCurrentMethod(), "(SOAP_consvr)" + NcMessage.GetMessage("NNW-1154"));
										// Flag 2 ends the tenant. TenantDeleteFlag is written to
										// the current-user registry before NcTenantEndException is
										// thrown, so the mark persists even though connecting
										// stops here.
										rethrowFlag = true;
										Melvato.Util.RegistryUtil.SetString(Melvato.Util.RegistryUtil.Hkey.CU, Melvato.Common.NcEnvironment.AppBaseRegistryKey, "TenantDeleteFlag", "true");
										throw new NcTenantEndException(NcMessage.GetMessage("NNW-1154"));
									}
								} catch (Exception e2) {
									// Only the deliberate exceptions bypass CheckException. Any
									// other failure closes the channel and is converted or
									// rethrown by CheckException, which always throws.
									if (rethrowFlag) {
										throw e2;
									}
									this.CloseSoapChannel(false);
									NcLogger.Trace(MethodBase.GetCurrentMethod(), "(SOAP_consvr)Endconnect処理でエラーが発生しました。");
									errorMessage = NcMessage.GetMessage("NNW-1148", e2.Message);
									exp = e2;
									this.CheckException(e2);
								}
							}
						}
						// サーバと通信済みのChannelリストに保持するのでここではcloseしない。
						if ( !IsConnectTimeout(srvhost) && exp == null ) {
							// A zero session ID is treated as a failed connect even when the call
							// returned normally.
							if ( sessionID != 0 ) {
								// ここまできたら接続成功
								this.sessionID = sessionID;
								connectedServerHost = srvhost;
								connectedServerPort = srvport;
								// Only the base session copies the ID into the NcSession; other
								// connections keep it in this object alone.
								if (isBaseSession) {
									session.SessionID = sessionID;
								}
								NcLogger.Information(trace, "(SOAP_consvr)サーバ機構へ接続しました。 {0}:{1} SessionId={2}", srvhost, srvport, sessionID);
							} else {
								//ここにはこないと思われるが、もしもこの中に来た場合は、エラーになり上位に例外が上がる
								NcLogger.Error(trace, "(SOAP_consvr)セッションＩＤ取得失敗");
								errorMessage = NcMessage.GetMessage("NNW-1101");
								throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1011"));
							}

							// PrepareConnection(false) runs only when withoutCertFlag is false,
							// and it runs after the session ID is stored.
							if (!withoutCertFlag) {
								NcLogger.Trace(trace, "(SOAP_consvr)PrepareConnection開始");
								this.PrepareConnection(false);
								NcLogger.Trace(trace, "(SOAP_consvr)PrepareConnection終了");
							}

							// Reading LocalAddress here can open a short probe connection through
							// CacheSocketBaseInfo. LocalPort is always 0 in SOAP mode.
							NcLogger.Trace(trace, "(SOAP_consvr)サーバへの接続に成功しました({0}回目結果)。ConnectServerメソッドの終了 host,port=[{1}:{2}]", connectCount, this.LocalAddress, this.LocalPort);
							return;
						}
						// Reached after a failed attempt that threw nothing, such as a wait
						// timeout. The loop retries while total time remains; otherwise it marks
						// the timeout and breaks, and the code after the loop throws.
						if (sw.ElapsedMilliseconds < ntCondition.ConnectTimeout) {
							Thread.Sleep(ntCondition.ConnectRetryIntervalTime);
							continue;
						} else {
							errorMessage = NcMessage.GetMessage("NNW-1150");
							NcLogger.Error(trace, "(SOAP_consvr)接続がタイムアウトで失敗しました。（Timeout={0}msec) ", ntCondition.ConnectTimeout);
							base.session.nextRequestSleepFlag = true;
							this.SetTimeout(srvhost);
							break;
						}
					}
					catch (Exception ex) {
						NcLogger.WriteException(ex);
						NcLogger.Trace(trace, "(SOAP_consvr)サーバへの接続に失敗しました({0}回目結果)", connectCount);
						this.CloseSoapChannel(true);

						// A non-retryable NcException, such as a missing config file or a proxy
						// authentication failure mapped by CheckException, stops retrying at once
						// and is rethrown.
						if (ex is NcException && !(ex as NcException).RetryAbleFlag) {
							//リトライ可能フラグがfalseの場合はリトライしない
							NcLogger.Error(trace, "(SOAP_consvr)リトライ不可な例外が発生したので接続のリトライは実施しません。");
							this.session.nextRequestSleepFlag = true;
							throw ex;
						}

						// While time remains, the loop sleeps and then goes on to the proxy
						// fallback check. Once time has run out, the failure becomes an
						// NcNetworkConnectionException that wraps the original.
						if (sw.ElapsedMilliseconds < ntCondition.ConnectTimeout) {
							NcLogger.Trace(trace, "(SOAP_consvr)sw.ElapsedMilliseconds < ntCondition.ConnectTimeout 2");
							Thread.Sleep(ntCondition.ConnectRetryIntervalTime);
						} else
						{
							//連続一定時間経過したため終了
							this.SetTimeout(srvhost);
							NcLogger.Error(trace, "(SOAP_consvr)接続に失敗しました。（例外のメッセージ={0}) ", ex.Message);
							this.session.nextRequestSleepFlag = true;
							throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1148", ex.Message), ex);
						}

						// Proxy fallback. With TryProxyConnectCount 3, the third connection or
						// endpoint failure sets useProxy to false and clears the process-wide
						// WebRequest.DefaultWebProxy, so the next CreateSoapChannel skips
						// setProxy. The counter never resets, and useProxy stays false for the
						// rest of this instance's life.
						if (ex is NcNetworkConnectionException || ex is System.ServiceModel.EndpointNotFoundException) {
							if (isTryNoneProxy) {
								exceptionCount++;
								NcLogger.Trace(trace, "(SOAP_consvr)exceptionCount={0}", exceptionCount);
								if (exceptionCount >= tryProxyConnectCount) {
									// プロキシ設定なしで接続リトライ
									useProxy = false;
									WebRequest.DefaultWebProxy = null;
									NcLogger.Information(trace, "(SOAP_consvr)プロキシを使用しない設定に変更しサーバへの接続リトライを行います。");
								}
							} else {
								NcLogger.Trace(trace, "(SOAP_consvr)プロキシを使用しない設定でのリトライを行いません(isTryNoneProxy=false)。");
							}
						}
					}
				}

				//ここから以下は接続失敗
				NcLogger.Trace(trace, "(SOAP_consvr)while (!_isConnectTimeout)のループ終了");

				// After the inner loop, a timeout turns into an exception. The most specific data
				// wins: message plus inner exception, then message alone, then a generic message.
				// Every branch leaves nextRequestSleepFlag set.
				if (this.IsConnectTimeout(srvhost)) {
					base.session.nextRequestSleepFlag = false;
					NcLogger.Trace(trace, "(SOAP_consvr)isConnectTimeout exception==null?{0}", exp == null);
					this.CloseSoapChannel(true);
					NcLogger.Trace(trace, "(SOAP_consvr)isConnectTimeout is true");
					if (errorMessage != null && exp != null) {
						NcLogger.Trace(trace, "(SOAP_consvr)errorMessage={0}exp={1}", errorMessage, exp.Message);
						base.session.nextRequestSleepFlag = true;
						NcLogger.Error(trace, "(SOAP_consvr)接続に失敗しました。（例外のメッセージ={0} エラーメッセージ={1}) ", exp.Message, errorMessage);
						throw new NcNetworkConnectionException(errorMessage, exp);
					}
					if (errorMessage != null) {
						NcLogger.Trace(trace, "(SOAP_consvr)errorMessage={0}", errorMessage);
						NcLogger.Error(trace, "(SOAP_consvr)接続に失敗しました。（エラーメッセージ={0}) ", errorMessage);
						base.session.nextRequestSleepFlag = true;
						throw new NcNetworkConnectionException(errorMessage);
					}
					errorMessage = NcMessage.GetMessage("NNW-1148", "");
					base.session.nextRequestSleepFlag = true;
					throw new NcNetworkConnectionException(errorMessage);
				}
				NcLogger.Trace(trace, "(SOAP_consvr)_isConnectTimeout is false and isMaxConnection is false");
			}
		}

		/// <summary>
		/// エラーチェック
		/// </summary>
		/// <param name="e">例外</param>
		private void CheckException(Exception e) {
			// Logs the exception and its inner chain, maps recognized failures to message keys,
			// and always throws. Exact-message matches cover a server dispatch failure, proxy
			// authentication (407) and bad gateway (502), in the English and Japanese framework
			// wordings only. An EndpointNotFoundException is mapped by whether its message
			// contains the proxy host. When several checks match, the last one wins. Unrecognized
			// exceptions are rethrown unchanged.
			NcLogger.Error(MethodBase.GetCurrentMethod (), "(SOAP)GetType=[{0}]", e.GetType());
			NcLogger.Error(MethodBase.GetCurrentMethod (), "(SOAP)Message=[{0}]", e.Message);

			// Inner exceptions are numbered from 1, the first level below e.
			StackTraceInnerException (e, 1);

			String forThrow = "";
			// Compares the whole message text against a server-side exception string, so any
			// change in that text stops the match.
			if ("com.pelvitia.carnival.pcs.NoSuchServerException: No suitable server.".Equals (e.Message)) {
				NcLogger.Debug (MethodBase.GetCurrentMethod (), "(SOAP)振分失敗");
				forThrow = NcMessage.GetMessage ("NNW-3002");
			}

			//「The remote server returned an unexpected response: (407) Proxy Authentication Required.」が返ってきたらProxyの認証エラー
			if ("リモート サーバーから予期しない応答が返されました: (407) Proxy Authentication Required。".Equals (e.Message)
				|| "The remote server returned an unexpected response: (407) Proxy Authentication Required.".Equals (e.Message)) {
				NcLogger.Debug (MethodBase.GetCurrentMethod (), "(SOAP)Proxy認証エラー");
				forThrow = NcMessage.GetMessage ("NNW-3003");
			}
			//「The remote server returned an unexpected response: (502) Cannot Connect.」が返ってきたらProxyありでのサーバダウン
			if ("リモート サーバーから予期しない応答が返されました: (502) Cannot Connect。".Equals (e.Message)
				|| "The remote server returned an unexpected response: (502) Bad Gateway.".Equals (e.Message)) {
				NcLogger.Debug (MethodBase.GetCurrentMethod (), "(SOAP)Proxyありでのサーバダウン");
				forThrow = NcMessage.GetMessage ("NNW-3005");
			}

			// With a proxy configured, a message naming the proxy host is reported as a proxy
			// access error and any other as a server access error. Without a proxy, it is always a
			// server access error.
			if (e is System.ServiceModel.EndpointNotFoundException) {
				if (this.useProxy) {
					if (e.Message.Contains (proxyurl)) {
						NcLogger.Debug (MethodBase.GetCurrentMethod (), "(SOAP)Proxyアクセスエラー");
						forThrow = NcMessage.GetMessage ("NNW-3004");
					} else {
						NcLogger.Debug (MethodBase.GetCurrentMethod (), "(SOAP)サーバアクセスエラー //");
						forThrow = NcMessage.GetMessage ("NNW-3005");
					}
				} else {
					NcLogger.Debug (MethodBase.GetCurrentMethod (), "(SOAP)サーバアクセスエラー");
					forThrow = NcMessage.GetMessage ("NNW-3005");
				}
			}

			// An empty forThrow means nothing matched, so the original exception is rethrown.
			if (!"".Equals (forThrow)) {
				NcNetworkConnectionException throwexp = new NcNetworkConnectionException (forThrow, e);
				// Every mapped case except EndpointNotFoundException is marked non-retryable.
				// ConnectServer's catch therefore stops at once on a 407, a 502 or a dispatch
				// failure, but keeps retrying unreachable endpoints.
				if (!(e is System.ServiceModel.EndpointNotFoundException)) {
					throwexp.RetryAbleFlag = false;
				}
				throw throwexp;
			} else {
				throw e;
			}
		}

		/// <summary>
		/// Walks the InnerException chain recursively and logs each level's type and message with
		/// its depth. It stops when an exception has no inner exception.
		/// </summary>
		private void StackTraceInnerException(Exception e, int stacknum) {
			if (e.InnerException != null) {
				NcLogger.Error (MethodBase.GetCurrentMethod (), "(SOAP)InnerException[{1}] GetType=[{0}]", e.InnerException.GetType(), stacknum );
				NcLogger.Error (MethodBase.GetCurrentMethod (), "(SOAP)InnerException[{1}] Message=[{0}]", e.InnerException.Message, stacknum);
				this.StackTraceInnerException(e.InnerException,stacknum+1);
			}
		}

		/// <summary>
		/// Soapで利用する、ichannel(前回まではsocket)の作成。
		/// </summary>
		/// <param name="srvhost"></param>
		/// <param name="srvport"></param>
		/// <returns></returns>
		private PCSPortTypeChannel CreateSoapChannel(String srvhost, int srvport) {
			StandbyCancel(srvhost);
			MethodBase trace = MethodBase.GetCurrentMethod ();
			// Every new channel starts with the timeout flag cleared.
			isTimeout = false;
			string config;
			NcCustomChannelFactory<PCSPortTypeChannel> clientcf;
			if (useSSL) {
				config = NcEnvironment.MakeProgramFilePath("ncnet.dll.config");
				NcLogger.Debug (trace, "(SOAP)CreateSoapChannel {0}", config);
				if (!FileUtil.ExistFile (config)) {
					throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-3001",config)) {
						RetryAbleFlag = false
					};
				}
				// "PCSEndpoint" must name an endpoint in the SSL config file, and
				// "PCSEndpointNonSSL" one in the non-SSL file.
				clientcf = new NcCustomChannelFactory<PCSPortTypeChannel> ("PCSEndpoint", config);
				this.setProxy (clientcf);
				return clientcf.CreateChannel (new EndpointAddress (String.Format ("https://{0}:{1}/{2}/services/PCS.PCSHttpsSoap11Endpoint/", srvhost, srvport,connectName)));
			} else {
				config = NcEnvironment.MakeProgramFilePath("ncnet.dll.nonssl.config");
				NcLogger.Debug (trace, "(SOAP)CreateSoapChannel {0}", config);
				if (!FileUtil.ExistFile (config)) {
					throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-3001",config)) {
						RetryAbleFlag = false
					};
				}
				clientcf = new NcCustomChannelFactory<PCSPortTypeChannel> ("PCSEndpointNonSSL", config);
				this.setProxy (clientcf);
				return clientcf.CreateChannel (new EndpointAddress (String.Format ("http://{0}:{1}/{2}/services/PCS.PCSHttpSoap11Endpoint/", srvhost, srvport,connectName)));
			}
		}

		/// <summary>
		/// Proxy経由の接続を行う場合のproxy設定
		/// </summary>
		/// <param name="factory"></param>
		private void setProxy(NcCustomChannelFactory<PCSPortTypeChannel> factory) {
			// Does nothing unless the proxy is enabled and both proxy host and port are set. It
			// then probes the proxy over TCP and installs it as the process-wide
			// WebRequest.DefaultWebProxy, with credentials when a user is set. For a WSHttpBinding
			// it also tells the binding to use that default proxy. Other binding types get only
			// the global default.
			MethodBase trace = MethodBase.GetCurrentMethod ();
				NcLogger.Debug (trace, "(SOAP)setProxy start. useProxy[{0}]", useProxy);
				if (!useProxy) {
					return;
				}
				if (String.Empty.Equals (proxyurl) || proxyport == 0) {
					return;
				}
				Uri proxyUri = new Uri (String.Format ("http://{0}:{1}/", proxyurl, proxyport));
				NcLogger.Debug (trace, "(SOAP)setProxy server. [{0}]", proxyUri.ToString ());
				// The probe runs first, so an unreachable proxy throws before DefaultWebProxy
				// changes. Inside ConnectServer that NcNetworkConnectionException counts toward
				// the no-proxy fallback.
				this.checkProxyConnection(proxyUri);
				WebRequest.DefaultWebProxy = new WebProxy (proxyUri);
				if (!String.Empty.Equals (proxyuser)) {
					WebRequest.DefaultWebProxy.Credentials = new NetworkCredential (proxyuser, proxypass);
				}

				if (factory.Endpoint.Binding is System.ServiceModel.WSHttpBinding) {
					NcLogger.Debug (trace, "(SOAP)setProxy server. WSHttpBinding");
					WSHttpBinding wshttp = factory.Endpoint.Binding as System.ServiceModel.WSHttpBinding;
					wshttp.BypassProxyOnLocal = false;
					wshttp.UseDefaultWebProxy = true;
				}
				NcLogger.Debug (trace, "(SOAP)setProxy end.");
		}

		/// <summary>
		/// Opens a plain TCP connection to the proxy and closes it again; no HTTP is exchanged. Any
		/// failure, including name resolution, becomes an NcNetworkConnectionException that wraps
		/// the cause.
		/// </summary>
		private void checkProxyConnection(Uri proxyUri) {
			MethodBase trace = MethodBase.GetCurrentMethod ();
			NcLogger.Information (trace, "(SOAP_consvr)プロキシサーバの応答確認を行います(URI={0} HOST={1} PORT={2})", proxyUri.OriginalString, proxyUri.Host ,proxyUri.Port);
			try {
				using (TcpClient tcp = new TcpClient (proxyUri.Host, proxyUri.Port)) {
					NcLogger.Trace (trace, "(SOAP_consvr)TcpClient接続に成功");
					using (System.Net.Sockets.NetworkStream sw = tcp.GetStream ()) {
						NcLogger.Information (trace, "(SOAP_consvr)プロキシサーバの応答がありました");
					}
				}

			} catch (Exception e) {
				NcLogger.Error (trace, "(SOAP_consvr)プロキシサーバへのTCP接続で例外が発生しました");
				throw new NcNetworkConnectionException (NcMessage.GetMessage ("NNW-1148", e.Message), e);
			}
		}

		/// <summary>
		/// applicationが利用する、WebClientService.PCSP(Control)のSOAPInterfaceのKeepAliveを
		/// 初期化時にOFFができなかったための対応を行う。
		/// 
		///     ncnet-wcf_&lt;Configurations&gt;.config の
		///     &gt;NcCustomChannelFactory &gt; Endpoint Name="PCSEndpoint"
		///       のBINDING設定 1 or 2 でKeepAliveをFALSEに書き換えるメソッド
		/// </summary>
		/// <param name="factory"></param>
		/// <param name="bSSL"></param>
		private void setKeepAliveOff(NcCustomChannelFactory<PCSPortTypeChannel> factory, bool bSSL) {
			// Turns keep-alive off by copying a WSHttpBinding into a CustomBinding and clearing
			// KeepAliveEnabled on the HTTPS or HTTP transport element, as bSSL selects. The copy
			// then replaces the endpoint binding. Only channels created afterwards see the change.
			// Other binding types are left unchanged, and if the chosen transport element is
			// absent, Find returns null and the assignment throws.
			MethodBase trace = MethodBase.GetCurrentMethod ();
			NcLogger.Debug (trace, "(SOAP)setKeepAlive Off start.");
			if (factory.Endpoint.Binding is System.ServiceModel.WSHttpBinding) {
				NcLogger.Debug (trace, "(SOAP)setKeepAlive Off. WSHttpBinding");
				System.ServiceModel.WSHttpBinding wshttp = factory.Endpoint.Binding as System.ServiceModel.WSHttpBinding;
				CustomBinding custmBinding = new CustomBinding (wshttp);
				if (bSSL) {
					NcLogger.Trace (MethodBase.GetCurrentMethod (), "KeepAliveEnabled => {0}", custmBinding.Elements.Find<System.ServiceModel.Channels.HttpsTransportBindingElement> ().KeepAliveEnabled);
					custmBinding.Elements.Find<System.ServiceModel.Channels.HttpsTransportBindingElement> ().KeepAliveEnabled = false;
					NcLogger.Trace (MethodBase.GetCurrentMethod (), "KeepAliveEnabled => {0}", custmBinding.Elements.Find<System.ServiceModel.Channels.HttpsTransportBindingElement> ().KeepAliveEnabled);
				} else {
					NcLogger.Trace (MethodBase.GetCurrentMethod (), "KeepAliveEnabled => {0}", custmBinding.Elements.Find<System.ServiceModel.Channels.HttpTransportBindingElement> ().KeepAliveEnabled);
					custmBinding.Elements.Find<System.ServiceModel.Channels.HttpTransportBindingElement> ().KeepAliveEnabled = false;
					NcLogger.Trace (MethodBase.GetCurrentMethod (), "KeepAliveEnabled => {0}", custmBinding.Elements.Find<System.ServiceModel.Channels.HttpTransportBindingElement> ().KeepAliveEnabled);
				}
				factory.Endpoint.Binding = custmBinding;
			}
			NcLogger.Debug (trace, "(SOAP)setKeepAlive Off end.");
		}


		/// <summary>
		/// 外部スコープでのクローズ漏れチェックと
		/// 外部スコープで実施したヘッダ設定の解除を行うために
		/// setHeaderメソッドで返却するクラス。
		/// </summary>
		/// <param name="soapChannel"></param>
		/// <returns></returns>
		private OperationContextScope setHeader(PCSPortTypeChannel soapChannel) {
			// Creating the scope makes OperationContext.Current refer to soapChannel. The header
			// added to its outgoing message properties is sent with every call made while the
			// scope lives. Callers must dispose the returned scope on the same thread, which the
			// using blocks here do, to restore the previous context.
			OperationContextScope scope = new OperationContextScope (soapChannel);
			HttpRequestMessageProperty message = new HttpRequestMessageProperty ();
			message.Headers.Add ("X-Carnival-Version", "1.0/SOAP");
			OperationContext.Current.OutgoingMessageProperties [HttpRequestMessageProperty.Name] = message;
			return scope;
		}

		/// <summary>
		/// 開いたsocket経由でサーバ機構へのデータ送信を開始します。データ送受信（トランザクション）の進捗通知を必要とする場合は、 <see cref="NcRequest.WithProgressEvent" /> を設定してください。
		/// </summary>
		/// <param name="request">送信データ。キャッシュの保存要求時にはハッシュ値をセットされている必要があります。</param>
		/// <returns>処理結果。</returns>
		protected override NcResponse SendRequestDataBody(NcRequest request) {
			// In SOAP mode the exchange is timed through transTateInfo. A notice event is sent
			// when either direction moves more than 1024 bytes and the policy allows it (default
			// true). For example, 2000 bytes sent and 300 received triggers the event.
			if (!isSoap) {
				return base.SendRequestDataBody (request);
			}
			NetUtil.Trace(MethodBase.GetCurrentMethod (), this, "(SOAP)サーバ機構へのデータ送信を開始します。[Request={0},{1}]", request.ProcessCode, request.OrderCode);

			this.transTateInfo.StartMeasurement();
			NcResponse response = this.SendRequestDataWithoutHeaderReturn(request);
			this.transTateInfo.StopMeasurement(request);

			if (this.transTateInfo.SendDataLength > 1024 || this.transTateInfo.RecvDataLength > 1024) {
				if (NcPolicy.GetValueAsBool("/Server/RegistServerEvent", true)) {
					this.SendNoticeEvent(this.transTateInfo.SendDataLength, this.transTateInfo.RecvDataLength);
				}
			}
			return response;
		}

		/// <summary>
		/// SendRequestDataCoreの外部に処理戻り値に付けられたヘッダ情報を返さない版
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		private NcResponse SendRequestDataWithoutHeaderReturn(NcRequest request) {
			// Discards the response header. In these callers the header is never parsed, because
			// withHeader is false.
			return this.SendRequestDataCore (request, false).item2;
		}

		/// <summary>
		/// SendRequestDataCoreの外部に処理戻り値に付けられたヘッダ情報を返す版
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		private MyTuple<NcProtocolHeader, NcResponse> SendRequestDataWithHeaderReturn(NcRequest request) {
			return this.SendRequestDataCore (request, true);
		}

		/// <summary>
		/// 開いたsocket経由でサーバ機構へのデータ送信を開始します。
		/// 処理コードと業務コードのみ指定した場合は、リクエスト番号がサーバ機構から割り当てられます。
		/// </summary>
		/// <param name="request">送信データ。キャッシュの保存要求時にはハッシュ値をセットされている必要があります。</param>
		/// <param name="withHeader">ヘッダ情報を返却するかどうかを指示するフラグ</param>
		/// <returns>処理結果。</returns>
		private MyTuple<NcProtocolHeader, NcResponse> SendRequestDataCore(NcRequest request, bool withHeader) {
			// Requires a channel in the Created or Opened state; otherwise it throws a
			// disconnected exception without calling the server. The reply is a protocol header
			// followed by the serialized response. The header is parsed only when withHeader is
			// true, so item1 is null otherwise.
			MethodBase trace = MethodBase.GetCurrentMethod ();
			if (this.soapChannel == null || (this.soapChannel.State != CommunicationState.Created && this.soapChannel.State != CommunicationState.Opened)) {
				throw new NcNetworkDisconnectedException (NcMessage.GetMessage("NNW-1091"));
			}

			byte[] resAll = null;
			using (this.setHeader (this.soapChannel)) {
				resAll = this.SendRequestDataBodyAsyncControl (request);
			}

			NcProtocolHeader ph2 = null;
			if (withHeader) {
				ph2 = NcProtocolHeader.ConvertFromByteData (resAll);
			}

			// The response body starts right after the fixed-size header, so deserialization
			// begins at offset HeaderSize.
			NcResponse res = NcResponse.Deserialization(resAll, NcProtocolHeader.HeaderSize);
			NcLogger.Debug (trace, "(SOAP)SendRequestDataCore RESPONSE. (Send Data {0}bytes)", resAll.Length);
			return new MyTuple<NcProtocolHeader, NcResponse>(ph2, res);
		}

		/// <summary>
		/// 処理を実行します
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		private byte[] SendRequestDataBodyAsyncControl(NcRequest request) {
			// The same pattern serves send, download and upload. A failure to start becomes a
			// disconnected exception. The code then waits up to SendTimeout and checks
			// cancellation before the timeout. DoForcedCancellation only sets a flag and does not
			// interrupt the wait, so a cancel is noticed when the wait ends, and it wins even when
			// the call also completed.
			MethodBase trace = MethodBase.GetCurrentMethod();
			NcLogger.Trace(trace, "(SOAP)SendRequestDataBodyAsyncControl");
			//サーバに接続。
			IAsyncResult ar = null;
			try {
				ar = this.BeginSend(request);
			} catch (Exception e) {
				NcLogger.WriteException(e);
				throw new NcNetworkDisconnectedException (NcMessage.GetMessage("NNW-1095"), e);
			}
			bool timedOut = !ar.AsyncWaitHandle.WaitOne(ntCondition.SendTimeout, false);
			if (IsForcedCancellation){
				NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcNet](SOAP)強制キャンセルされました。");
				// The flag is cleared before throwing so that the next transfer is not cancelled
				// by the same request.
				IsForcedCancellation = false;
				throw new NcNetworkCancelException ();
			}
			if (timedOut) {
				NcLogger.Debug(trace, "(SOAP)BeginSend処理の完了待ちがタイムアウトで失敗しました。");
				//コネクトの完了待ちでタイムアウト
				ar.AsyncWaitHandle.SafeWaitHandle.Dispose();
				throw new NcNetworkDisconnectedException(NcMessage.GetMessage("NNW-1093"));
			}
			// ここからサーバと接続した後の処理

			try {
				return this.EndSend(ar);
			} catch (Exception e) {
				NcLogger.WriteException(e);
				throw new NcNetworkDisconnectedException (NcMessage.GetMessage("NNW-1092"), e);
			}
		}

		/// <summary>
		/// BeginSend処理
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		private IAsyncResult BeginSend(NcRequest request) {
			// Frames the request as header plus body. The header records the body length, the next
			// request number for the connected host and the LCID. For example, a 100-byte body
			// with an H-byte header gives an H+100 byte buffer with the body at offset H. The full
			// frame size is recorded as sent data.
			StandbyCancel ();
			NcLogger.Trace (MethodBase.GetCurrentMethod (), "(SOAP)BeginSend start ");
			byte[] reqData = request.Serialization();
			NcProtocolHeader ph = NcProtocolHeader.Create(request, reqData.Length);
			ph.RequestNo = this.GetNextRequestNo(connectedServerHost);
			ph.LCID = LCID;
			byte[] headerData = ph.ToBytes();
			byte[] sendData = new byte[reqData.Length + headerData.Length];
			Buffer.BlockCopy (headerData, 0, sendData, 0, headerData.Length);
			Buffer.BlockCopy (reqData, 0, sendData, headerData.Length, reqData.Length);
			RecordSendDataSize(sendData.Length);

			// ClusterID差し込み
			sendRequest sReq = new sendRequest ();
			sReq.guid = this.tenantConfig.item1;
			sReq.issueDate = this.tenantConfig.item2;
			sReq.tenantid1 = this.tenantConfig.item3;
			sReq.tenantid2 = this.tenantConfig.item4;

			// リクエストデータを送信
			sReq.dh = sendData;
			// No callback or state is passed; completion is observed only through the returned
			// IAsyncResult's wait handle.
			return this.soapChannel.Beginsend(sReq,null,null);
		}

		/// <summary>
		/// EndSend処理
		/// </summary>
		/// <param name="ar"></param>
		/// <returns></returns>
		private byte[] EndSend(IAsyncResult ar) {
			// Returns the raw reply, header included, and records its length as received data.
			// SendRequestDataCore splits it.
			StandbyCancel ();
			NcLogger.Trace (MethodBase.GetCurrentMethod (), "(SOAP)EndSend start ");
			byte[] resdata = this.soapChannel.Endsend (ar).@return;
			RecordRecvDataSize(resdata.Length);
			return resdata;
		}

		/// <summary>
		/// BeginGetSessionID処理
		/// </summary>
		/// <returns></returns>
		private IAsyncResult BeginGetSessionID() {
			// Starts the connect call that returns the session header; the tenant values go with
			// it, as with every other request.
			StandbyCancel ();
			NcLogger.Trace (MethodBase.GetCurrentMethod (), "(SOAP)BeginGetSessionID start ");
			connectAndConfirmMaxConRequest req = new connectAndConfirmMaxConRequest ();
			req.guid = this.tenantConfig.item1;
			req.issueDate = this.tenantConfig.item2;
			req.tenantid1 = this.tenantConfig.item3;
			req.tenantid2 = this.tenantConfig.item4;

			return soapChannel.BeginconnectAndConfirmMaxCon (req, null, null);
		}
		/// <summary>
		/// EndGetSessionID処理
		/// </summary>
		/// <param name="ar"></param>
		/// <returns></returns>
		private byte[] EndGetSessionID(IAsyncResult ar) {
			// Returns the header bytes that ConnectServer decodes. Logging the result's type
			// dereferences it, so a null result throws here, and ConnectServer's catch handles
			// that.
			StandbyCancel ();
			MethodBase trace = MethodBase.GetCurrentMethod ();
			NcLogger.Trace (trace, "(SOAP)EndGetSessionID start ");
			connectAndConfirmMaxConResponse retVal = this.soapChannel.EndconnectAndConfirmMaxCon (ar);

			NcLogger.Trace (trace, "retVal.@return.GetType()={0} ", retVal.@return.GetType ());

			return retVal.@return;
		}

		/// <summary>
		/// 強制切断をサーバ機構に依頼します。
		/// </summary>
		/// <param name="sessionId">サーバ機構セッションＩＤ番号。</param>
		public override void ForceDisconnect(string srvhost, long sessionId, bool isForceShutdown) {
			// In SOAP mode it asks the server to disconnect. A failure is only logged, and
			// afterwards the channel and the session are always closed. The sessionId and
			// isForceShutdown arguments are not used on the SOAP path.
			StandbyCancel (srvhost);
			if (!isSoapByMethod (srvhost)) {
				base.ForceDisconnect (srvhost, sessionId, false);
				return;
			}
			MethodBase trace = MethodBase.GetCurrentMethod ();
			NcLogger.Trace (trace, "(SOAP)ネットワークソケットの切断処理の実行 ({0})", this.connectedServerHost.ToString ());

			disconnectRequest req = new disconnectRequest ();
			req.guid = this.tenantConfig.item1;
			req.issueDate = this.tenantConfig.item2;
			req.tenantid1 = this.tenantConfig.item3;
			req.tenantid2 = this.tenantConfig.item4;

				try {
				using (this.setHeader (this.soapChannel)) {
					this.soapChannel.disconnect (req);
				}
				} catch (Exception e) {
					NcLogger.Warning (trace, "切断時に{0}例外が発生：{1}", StringUtil.GetClassName (e), e.Message);
					NcLogger.WriteException (e);
				}
			this.CloseSoapChannel (true);
		}
		/// <summary>
		/// サーバ機構へ切断処理を行います。
		/// </summary>
		/// <exception cref="NcNetworkDisconnectedException">ソケットが接続されていない状態です。</exception>
		public override void Disconnect(string srvhost) {
			// Only logs; both modes use the base class disconnect.
			StandbyCancel (srvhost);
			NcLogger.Trace (MethodBase.GetCurrentMethod (), "(SOAP)Disconnect ({0})", this.connectedServerHost);
			base.Disconnect (srvhost);
		}

		/// <summary>
		/// データ送受信（トランザクション）処理を強制キャンセル(Socketを閉じる処理)します。
		/// データ送受信（トランザクション）処理へ通知します。
		/// </summary>
		public override void DoForcedCancellation() {
			// In SOAP mode a cancel is ignored when already disconnected; otherwise it only sets
			// the flag. If no transfer is waiting, the flag stays set, and the next send, download
			// or upload throws a cancel after its wait finishes.
			if (!isSoap) {
				base.DoForcedCancellation();
				return;
			}
			StandbyCancel ();
			MethodBase trace = MethodBase.GetCurrentMethod ();
			if (this.IsDisconnected)
			{
				NcLogger.Information (trace, "通信キャンセル依頼は無視します。");
				return;
			}
			NcLogger.Information (trace, "通信キャンセルを実行します。");
			IsForcedCancellation = true;
		}

		/// <summary>
		/// Closes and disposes the channel under closeLock, logging and ignoring any error. With
		/// sessionCloseFlag true it also disconnects the session if it is still connected, ignoring
		/// errors. Calling it again for the same failure is harmless, because the channel is
		/// already null and the session check repeats.
		/// </summary>
		private void CloseSoapChannel(bool sessionCloseFlag) {
			StandbyCancel ();
			MethodBase trace = MethodBase.GetCurrentMethod ();
			NcLogger.Trace (trace, "(SOAP)CloseSoapChannel");
			lock(closeLock) {
				try {
					if (this.soapChannel != null) {
						this.soapChannel.Close ();
						this.soapChannel.Dispose ();
					}
					this.soapChannel = null;
				} catch (Exception e) {
					NcLogger.Warning (trace, "強制切断時に{0}例外が発生（無視）：{1}",
						StringUtil.GetClassName (e), e.Message);
					NcLogger.WriteException (e);
					NcLogger.Flush ();
				}
			}
			try {
				if (this.session != null && sessionCloseFlag) {
					if (!this.session.IsDisconnected) {
						this.session.Disconnect (true);
					}
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// 開いたsocket経由でサーバ機構へファイルデータの受信を開始します。
		/// </summary>
		/// <param name="nftData">転送データ</param>
		/// <param name="updateModuleFlag">モジュールのみアップデートかどうかを判定するフラグ。サーバのX.509証明書更新時にはtrueを指定する</param>
		/// <returns>処理結果</returns>
		protected override NcResponse SendGetFileRequestDataBody(TransFileData nftData, bool updateModuleFlag)
		{
			// The SOAP path prepares the transfer data, wraps it in a FileTransfer request with
			// order code 80 and times the whole download.
			if (!isSoap) {
				return base.SendGetFileRequestDataBody (nftData, updateModuleFlag);
			}
			this.StandbyCancel ();
			MethodBase trace = MethodBase.GetCurrentMethod();

			nftData.BeforeProcessClientSide(false);

			NetUtil.Trace(trace, this, "(SOAP)サーバ機構からファイルデータの受信を開始します。ローカルファイル名：{0} ({1})、リモートファイル名:{2}({3})", nftData.LocalFile, nftData.LocalOriginalFile , nftData.RemoteFile == null ? string.Empty : nftData.RemoteFile , nftData.RemoteOriginalFile == null ? string.Empty : nftData.RemoteOriginalFile  );

			NcRequest request = new NcRequest(BaseProcessCode.FileTransfer, 80, nftData);

			//送受信処理を測定しはじめる
			this.transTateInfo.StartMeasurement();

			// サーバ機構へ送信
			NcResponse response = this.SendGetFileRequestDataCore(nftData, request);

			//送受信処理の測定を終了する
			this.transTateInfo.StopMeasurement(request);

			return response;
		}

		/// <summary>
		/// ファイルデータの受信を開始します。
		/// </summary>
		/// <param name="nftData">転送データ</param>
		/// <param name="request">リクエストデータ</param>
		/// <returns>処理結果</returns>
		private NcResponse SendGetFileRequestDataCore(TransFileData nftData, NcRequest request)
		{
			// Runs the download as a sequence. It sends a start request and returns at once if the
			// server refuses. It then takes the server's transfer settings, streams the file, and
			// sends EndGetFile. When EndGetFile fails, partial output is cleaned up and an
			// exception is thrown. Progress events are Ready, then Started with the header's
			// DataSize, then Finished.
			StandbyCancel ();
			MethodBase trace = MethodBase.GetCurrentMethod();

			this.ProgressFileTransfer(NcFileTransferProgress.Ready, 1, null, 0L);

			MyTuple<NcProtocolHeader, NcResponse> rtPh = this.SendRequestDataWithHeaderReturn(request);
			NcResponse response = rtPh.item2;
			if (response.IsError())
			{
				NcLogger.Error(trace, "ファイル受信の開始依頼が失敗：{0}", response.GetMessage(""));
				return response;
			}
			else
			{
				// サーバ機構によりバイナリモードとテキストモードを切り換える可能性があるため上書きする
				TransFileData srvNftData = (TransFileData)response.GetData();
				// The server may switch between binary and text mode, so its settings overwrite
				// the local ones before any data arrives.
				nftData.SetTransDataFrom(srvNftData);

				this.ProgressFileTransfer(NcFileTransferProgress.Started, 1, nftData.LocalFile, rtPh.item1.DataSize);

				this.RecvFile(nftData);
				RecordRecvDataSize((int)nftData.FileSize);

				NcRequest eReq = new NcRequest(BaseProcessCode.FileTransfer, BaseOrderCode.EndGetFile);
				// This sends the end request without returning a header, because no header is
				// needed here and failures come back as exceptions.
				NcResponse eRes = this.SendRequestDataWithoutHeaderReturn(eReq);    // 戻りヘッダ情報はないのでこっちでEXCEPTIONを戻すように
				if (eRes.IsSuccess()) 
				{
					nftData.AfterProcessClientSide(true);
					NcLogger.Trace(trace, @"[GetFile] ""{0}"" <- ""{1}""", nftData.LocalOriginalFile, nftData.RemoteOriginalFile);
				}
				else
				{
					nftData.CleanGarbage();
					NcLogger.Error(trace, "ファイル受信で失敗：{0}", eRes.GetMessage(string.Empty));
					throw new NcNetworkFileTransferException(eRes.GetMessage(string.Empty));
				}

				this.ProgressFileTransfer(NcFileTransferProgress.Finished, 1, nftData.LocalFile, 0);

				return eRes;
			}
		}

		/// <summary>
		/// 開いたsocket経由でファイル受信
		/// </summary>
		/// <param name="nftData"></param>
		private void RecvFile(TransFileData nftData)
		{
			// Writes to the temporary target path through repeated download calls. The first call
			// asks for FileSize plus the header and has the header stripped; later calls ask only
			// for the remaining bytes. For example, with FileSize 10000, the first call asks for
			// 10000+H. If 4000+H bytes arrive, 4000 are written and the next call asks for 6000.
			// The do-while means at least one call is made even for an empty file.
			this.StandbyCancel ();
			MethodBase trace = MethodBase.GetCurrentMethod();
			if (this.soapChannel == null || (this.soapChannel.State != CommunicationState.Created && this.soapChannel.State != CommunicationState.Opened)) {
				throw new NcNetworkDisconnectedException (NcMessage.GetMessage("NNW-1087"));
			}
			BinaryWriter bw = null;
			try
			{
				bw = new BinaryWriter(FileUtil.OpenWriteFileStream(nftData.TransferTargetTemporaryFilePath));

				long currentDataSize = 0;
				bool skipflag = false;
				int headersize = NcProtocolHeader.HeaderSize;
				using (this.setHeader(this.soapChannel)) {
					do {
						byte[] readBuffer = DownloadAsyncControl (skipflag, (int)(nftData.FileSize + headersize - currentDataSize));
						skipflag = true;
						headersize = 0;
						bw.Write (readBuffer, 0, readBuffer.Length);
						NetUtil.Trace (trace, this, "(SOAP)size={0} allreadbyte={1} readbyte={2}",nftData.FileSize,currentDataSize,readBuffer.Length);
						currentDataSize += readBuffer.Length;
						// currentTransSize tracks bytes written so far, for progress.
						currentTransSize = currentDataSize;
					} while (currentDataSize < nftData.FileSize);
				}
			}
			finally
			{
				// The writer is closed in finally, so the temporary file is released even after a
				// timeout or cancel.
				if (bw != null) bw.Close();
			}
		}

		/// <summary>
		/// ダウンロード処理を実行します。
		/// </summary>
		/// <param name="skiphead">ヘッダ情報部分をskipするかどうかのフラグ</param>
		/// <param name="restsize">読み込み対象バイトサイズ</param>
		/// <returns></returns>
		private byte[] DownloadAsyncControl(bool skiphead, int restsize) {
			// Same wait and cancel pattern as the send path, but it uses RecvTimeout and download
			// message keys.
			MethodBase trace = MethodBase.GetCurrentMethod();
			//サーバに接続。
			IAsyncResult ar = null;
			try {
				ar = this.BeginDownload(restsize);
			} catch (Exception e) {
				NcLogger.WriteException(e);
				throw new NcNetworkDisconnectedException (NcMessage.GetMessage("NNW-1090"), e);
			}
			bool timedOut = !ar.AsyncWaitHandle.WaitOne(ntCondition.RecvTimeout, false);
			if (IsForcedCancellation) {
				NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcNet](SOAP)強制キャンセルされました。");
				IsForcedCancellation = false;
				throw new NcNetworkCancelException ();
			}
			if (timedOut) {
				NcLogger.Debug(trace, "(SOAP)BeginDownload処理の完了待ちがタイムアウトで失敗しました。");
				//コネクトの完了待ちでタイムアウト
				ar.AsyncWaitHandle.SafeWaitHandle.Dispose();
				throw new NcNetworkDisconnectedException(NcMessage.GetMessage("NNW-1085"));
			}
			// ここからサーバと接続した後の処理

			try {
				return this.EndDownload(skiphead, ar);
			} catch (Exception e) {
				NcLogger.WriteException(e);
				throw new NcNetworkDisconnectedException (NcMessage.GetMessage("NNW-1088"), e);
			}
		}


		/// <summary>
		/// BeginDownload処理
		/// </summary>
		/// <param name="restsize"></param>
		/// <returns></returns>
		private IAsyncResult BeginDownload(int restsize) {
			// restsize tells the server how many bytes the client still expects.
			StandbyCancel ();
			MethodBase trace = MethodBase.GetCurrentMethod ();
			downloadRequest req = new downloadRequest ();
			req.guid = this.tenantConfig.item1;
			req.issueDate = this.tenantConfig.item2;
			req.tenantid1 = this.tenantConfig.item3;
			req.tenantid2 = this.tenantConfig.item4;
			req.restsize = restsize;

			return soapChannel.Begindownload (req, null, null);
		}


		/// <summary>
		/// EndDownload処理
		/// </summary>
		/// <param name="skiphead">ヘッダ情報部分をskipするかどうかのフラグ</param>
		/// <param name="ar"></param>
		/// <returns></returns>
		private byte[] EndDownload(bool skiphead, IAsyncResult ar) {
			// When skiphead is false, the leading HeaderSize bytes are cut off. For example,
			// 4096+H bytes become 4096. A reply shorter than the header throws.
			StandbyCancel ();

			byte[] data = this.soapChannel.Enddownload (ar).@return;
			if (skiphead) {
				return data;
			} else {
				if( data.Length < NcProtocolHeader.HeaderSize) {
					throw new NcNetworkDisconnectedException ("NNW-1109");
				}

				byte[] ret = new byte[data.Length - NcProtocolHeader.HeaderSize];
				Buffer.BlockCopy (data, NcProtocolHeader.HeaderSize, ret, 0, data.Length - NcProtocolHeader.HeaderSize);
				return ret;
			}
		}

		/// <summary>
		/// 開いたsocket経由でサーバ機構へファイルデータの送信を開始します。
		/// </summary>
		/// <param name="nftData">転送データ</param>
		/// <returns>処理結果</returns>
		protected override NcResponse SendPutFileRequestDataBody(TransFileData nftData)
		{
			// The SOAP path prepares the file, wraps it in a FileTransfer request with order code
			// 70 and times the upload.
			if (!isSoap) {
				return base.SendPutFileRequestDataBody (nftData);
			}
			this.StandbyCancel ();
			nftData.BeforeProcessClientSide(false);

			NetUtil.Trace(MethodBase.GetCurrentMethod(), this, "(SOAP)サーバ機構へのファイルデータ送信を開始します。ファイル名：{0} ({1})", nftData.LocalFile, nftData.LocalOriginalFile);

			NcRequest request = new NcRequest(BaseProcessCode.FileTransfer, 70, nftData);

			//送受信処理を測定しはじめる
			this.transTateInfo.StartMeasurement();

			// サーバ機構へ送信
			NcResponse response = this.SendPutFileRequestDataCore(nftData, request);

			//送受信処理の測定を終了する
			this.transTateInfo.StopMeasurement(request);

			return response;
		}

		/// <summary>
		/// ファイルデータ送信を開始します。
		/// </summary>
		/// <param name="nftData">転送データ</param>
		/// <param name="request">リクエストデータ</param>
		/// <returns>処理結果</returns>
		private NcResponse SendPutFileRequestDataCore(TransFileData nftData, NcRequest request)
		{
			// Runs the upload as a sequence. It sends a start request, reuses the returned request
			// number in a StartPutFile header whose DataSize is the file size, streams the file,
			// and sends EndPutFile. A failed start returns the error response; a failed end cleans
			// up and throws.
			StandbyCancel ();
			MethodBase trace = MethodBase.GetCurrentMethod();
			this.transTateInfo.StartMeasurement();

			// イベント
			this.ProgressFileTransfer(NcFileTransferProgress.Ready, 1, null, 0L);

			// 処理要求
			MyTuple<NcProtocolHeader, NcResponse> rtPh = this.SendRequestDataWithHeaderReturn(request);
			if (rtPh.item2.IsError())
			{
				return rtPh.item2;
			}
			else
			{
				NcProtocolHeader ph2 = this.CreateProtocolHeader(rtPh.item1.RequestNo, BaseProcessCode.FileTransfer, BaseOrderCode.StartPutFile, 0);
				ph2.DataSize = nftData.FileSize;

				// イベント
				this.ProgressFileTransfer(NcFileTransferProgress.Started, 1, nftData.LocalFile, ph2.DataSize);

				// ファイル送信
				this.SendFile(nftData, ph2);

				NcRequest eReq = new NcRequest(BaseProcessCode.FileTransfer, BaseOrderCode.EndPutFile);
				MyTuple<NcProtocolHeader, NcResponse> eRph = this.SendRequestDataWithHeaderReturn(eReq);
				NcResponse eRes = eRph.item2;
				if (eRes.IsSuccess()) 
				{
					try
					{
						nftData.AfterProcessClientSide();
						NcLogger.Trace(trace, @"[PutFile] ""{0}"" -> ""{1}""", nftData.LocalOriginalFile, nftData.RemoteOriginalFile);
					}
						// Exceptionを握り潰して200がもどる（サーバー側ではエラー扱い）
					catch (Exception e)
					{
						NcLogger.Error(trace, "ファイル送信失敗：{0} {1}", StringUtil.GetClassName(e), e.Message);
						eRes = new NcResponse(false, 0, NcMessage.GetMessage(string.Empty));
					}
				}
				else
				{
					nftData.CleanGarbage();
					NcLogger.Error(trace, "ファイル送信で失敗：{0}", eRes.GetMessage(string.Empty));
					throw new NcNetworkFileTransferException(eRes.GetMessage(string.Empty));
				}

				this.ProgressFileTransfer(NcFileTransferProgress.Finished, 1, nftData.LocalFile, 0);

				return eRes;
			}
		}
		/// <summary>
		/// 開いたsocket経由でファイル送信
		/// </summary>
		/// <param name="nftData"></param>
		/// <param name="ph">PH</param>
		private void SendFile(TransFileData nftData, NcProtocolHeader ph)
		{
			// Sends the header as its own upload, then the file in blocks of SendBufferSize. The
			// inner loop fills a block until it is full, the stream ends, or the total reaches the
			// file size. A partial block is copied into an exact-length array, so the last upload
			// carries no padding. For example, 2500 bytes with 1024-byte blocks go out as 1024,
			// 1024 and 452.
			this.StandbyCancel ();
			MethodBase trace = MethodBase.GetCurrentMethod();
			int size = (int)FileUtil.GetFileSize(nftData.LocalFile);

			if (this.soapChannel == null || (this.soapChannel.State != CommunicationState.Created && this.soapChannel.State != CommunicationState.Opened)) {
				throw new NcNetworkDisconnectedException (NcMessage.GetMessage("NNW-1091"));
			}
			this.UploadAsyncControl (ph.ToBytes ());
			RecordSendDataSize (ph.Length);
			// ファイルデータの送信
			using (BinaryReader br = new BinaryReader (FileUtil.OpenReadFileStream (nftData.LocalFile))) {
				int readBlock = ntCondition.SendBufferSize;
				byte[] data = new byte[readBlock];
				int allreadbytes = 0;
				while (allreadbytes < size) {
					int adddata = 0;
					int readbytes = 0;
					do {
						// Read may return fewer bytes than asked, so the block is filled across
						// several reads.
						readbytes = br.Read (data, adddata, readBlock - adddata);
						adddata += readbytes;
						NetUtil.Trace (trace, this, "(SOAP)read：size={0} allreadbyte={1} readbyte={2} packetread={3}",size,allreadbytes,adddata,readbytes);
					} while ((adddata < readBlock) && (readbytes != 0) && (allreadbytes + adddata < size));

					if (adddata < readBlock) {
						NetUtil.Trace (trace, this, "(SOAP)lastpart：size={0} allreadbyte={1} readbyte={2} packetread={3}",size,allreadbytes,adddata,readbytes);
						byte[] finaldata = new byte[adddata];
						Buffer.BlockCopy(data,0,finaldata,0,adddata);
						UploadAsyncControl (finaldata);
					} else {
						NetUtil.Trace(trace, this, "(SOAP)normalpart：size={0} allreadbyte={1} readbyte={2} packetread={3}",size,allreadbytes,adddata,readbytes);
						UploadAsyncControl (data);
					}
					allreadbytes += adddata;
					currentTransSize = allreadbytes;
				}
			}
			RecordSendDataSize(size);
		}

		/// <summary>
		/// In both modes the handler is stored in progressFileTransMethod, which
		/// ProgressFileTransfer uses. In non-SOAP mode it is also passed to the base class first.
		/// </summary>
		public override void SetNcFileTransferProgressHandler(NcFileTransferProgressHandler handler) {
			if (!isSoap) {
				base.SetNcFileTransferProgressHandler (handler);
			}
			this.progressFileTransMethod = handler;
		}

		/// <summary>
		/// アップロード処理を実行します。
		/// </summary>
		/// <param name="data"></param>
		private void UploadAsyncControl(byte[] data) {
			// Same wait and cancel pattern as the send path, using SendTimeout. Failures to start
			// and to finish both use the same message key, and nothing is returned.
			StandbyCancel ();
			MethodBase trace = MethodBase.GetCurrentMethod ();
			//サーバに接続。
			IAsyncResult ar = null;
			try {
				ar = this.BeginUpload(data);
			} catch (Exception e) {
				NcLogger.WriteException(e);
				throw new NcNetworkDisconnectedException (NcMessage.GetMessage("NNW-1095"), e);
			}
			bool timedOut = !ar.AsyncWaitHandle.WaitOne(ntCondition.SendTimeout, false);
			if (IsForcedCancellation) {
				NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcNet](SOAP)強制キャンセルされました。");
				IsForcedCancellation = false;
				throw new NcNetworkCancelException ();
			}
			if (timedOut) {
				NcLogger.Debug(trace, "(SOAP)BeginUpload処理の完了待ちがタイムアウトで失敗しました。");
				//コネクトの完了待ちでタイムアウト
				ar.AsyncWaitHandle.SafeWaitHandle.Dispose();
				throw new NcNetworkDisconnectedException(NcMessage.GetMessage("NNW-1093"));
			}
			// ここからサーバと接続した後の処理

			try {
				this.EndUpload(ar);
			} catch (Exception e) {
				NcLogger.WriteException(e);
				throw new NcNetworkDisconnectedException (NcMessage.GetMessage("NNW-1095"), e);
			}
		}

		/// <summary>
		/// BeginUpload処理
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		private IAsyncResult BeginUpload(byte[] data) {
			StandbyCancel ();
			uploadRequest req = new uploadRequest ();
			req.guid = this.tenantConfig.item1;
			req.issueDate = this.tenantConfig.item2;
			req.tenantid1 = this.tenantConfig.item3;
			req.tenantid2 = this.tenantConfig.item4;
			req.dh = data;
			return this.soapChannel.Beginupload (req, null, null);
		}
	
		/// <summary>
		/// EndUpload処理
		/// </summary>
		/// <param name="ar"></param>
		private void EndUpload(IAsyncResult ar) {
			// The result carries no data; only an exception from Endupload signals failure.
			this.soapChannel.Endupload (ar);
		}

		#region プロパティの実装（Eclipse側では不要）
		/// <summary>
		/// 接続先IPアドレスを取得します。
		/// </summary>
		public override string RemoteAddress
		{
			// Returns the host part of the channel's endpoint URI, which is the host string given
			// to ConnectServer, or null without a usable channel.
			get
			{
				this.StandbyCancel ();
				if (!isSoap) {
					return base.RemoteAddress;
				}
				if (!this.HasSocket(connectedServerHost)) {
					// ソケット未作成
					return null;
				}
				return this.soapChannel.RemoteAddress.Uri.Host;
			}
		}
		/// <summary>
		/// 接続先ポート番号を取得します。
		/// </summary>
		public override int RemotePort
		{
			// The port comes from the endpoint URI; without a usable channel it is 0.
			get
			{
				this.StandbyCancel ();
				if (!isSoap) {
					return base.RemotePort;
				}
				if (!this.HasSocket(connectedServerHost)) {
					// ソケット未作成
					return 0;
				}
				return this.soapChannel.RemoteAddress.Uri.Port;
			}
		}
		/// <summary>
		/// ローカルIPアドレス
		/// <para>取得できない場合は、<c>null</c> を返します。</para>
		/// </summary>
		public override string LocalAddress
		{
			// The cache is reused only when it was filled for the same server host. Otherwise
			// CacheSocketBaseInfo probes again, and the result can be null when the probe fails.
			get
			{
				if (!isSoap) {
					return base.LocalAddress;
				}

				if (!this.HasSocket(connectedServerHost))
				{
					// ソケット未作成
					return null;
				}

				// キャッシュ済み
				if (localAddressCache != null && lastConnectedServerHostWhenCacheLocalAddress != null && this.connectedServerHost == lastConnectedServerHostWhenCacheLocalAddress)
				{
					return localAddressCache;
				}

				this.CacheSocketBaseInfo();

				return localAddressCache;
			}
		}

		/// <summary>
		/// 接続先サーバ（プロキシ使用時はプロキシサーバ）へ接続し、
		/// ローカルIPアドレス・物理NIC・トランスポートプロトコルをキャッシュします。
		/// 接続できない場合はキャッシュをクリアします。
		/// </summary>
		private void CacheSocketBaseInfo() {
			// Finds local network details by opening a separate IPv4 TCP connection, to the proxy
			// when the proxy is enabled and otherwise to the server. It records the local endpoint
			// address, the NIC and the network kind in the static caches. A failed connect clears
			// every cache. A failed lookup clears only its own entry.
			this.StandbyCancel ();
			string serverhost = this.connectedServerHost;
			int serverport = this.connectedServerPort;
			if (this.useProxy) {
				serverhost = this.proxyurl;
				serverport = (int)this.proxyport;
			}

			lock (this.cacheSocketBaseInfoLock) {
				Socket socketCheckSock = null;
				try {
					try {
						socketCheckSock = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
						// The linger settings make Close return at once without waiting; the probe
						// sends no data.
						LingerOption lingerOption = new LingerOption (false, 1);
						socketCheckSock.SetSocketOption (SocketOptionLevel.Socket, SocketOptionName.Linger, lingerOption);
						socketCheckSock.SetSocketOption (SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);
						socketCheckSock.Connect (serverhost, serverport);
						// Setting this marker only after a successful Connect is what lets the
						// next block tell success from failure.
						lastConnectedServerHostWhenCacheLocalAddress = this.connectedServerHost;
					} catch (Exception) {
						localAddressCache = null;
						networkInterfaceCache = null;
						networkKindCache = NicInformation.NetworkKind.None;
						networkKindIsCached = false;
						lastConnectedServerHostWhenCacheLocalAddress = null;
					}
					if (lastConnectedServerHostWhenCacheLocalAddress != null) {
						try {
							IPEndPoint localEp = (IPEndPoint)socketCheckSock.LocalEndPoint;
							localAddressCache = localEp.Address.ToString();
						} catch (Exception) {
							localAddressCache = null;
						}
						try
						{
							networkInterfaceCache = NicInformation.GetNetworkInterface (socketCheckSock);
						} catch (Exception) {
							networkInterfaceCache = null;
						}
						try
						{
							networkKindCache = NicInformation.GetNetworkKind (socketCheckSock);
							networkKindIsCached = true;
						} catch (Exception) {
							networkKindCache = NicInformation.NetworkKind.None;
							networkKindIsCached = false;
						}
					}
				} finally {
					// The probe socket is closed whatever happened, and errors from Close are
					// ignored.
					if (socketCheckSock != null) {
						try{
							socketCheckSock.Close ();
						}catch (Exception) {
						}
					}
				}
			}
		}
		/// <summary>
		/// ローカルポート番号を取得します。
		/// <para>通信が確立している状態でないと取得できないので、0 を返します。</para>
		/// </summary>
		public override int LocalPort
		{
			// In SOAP mode it always returns 0, because the channel does not expose its local
			// port.
			get
			{
				if (!isSoap) {
					return base.LocalPort;
				}
				return 0;
			}
		}

		/// <summary>
		/// 物理NICを取得します。
		/// </summary>
		public override NetworkInterface GetNetworkInterface() {
			// Uses the same cache rule as LocalAddress: a hit only for the host the cache was
			// filled for.
			if (!isSoap) {
				return base.GetNetworkInterface();
			}
			StandbyCancel ();

			if (!this.HasSocket(connectedServerHost))
			{
				// ソケット未作成
			    return null;
			}

			// キャッシュ済み
			if (networkInterfaceCache != null && lastConnectedServerHostWhenCacheLocalAddress != null && this.connectedServerHost == lastConnectedServerHostWhenCacheLocalAddress)
			{
				return networkInterfaceCache;
			}

			this.CacheSocketBaseInfo();

			return networkInterfaceCache;
		}

		/// <summary>
		/// トランスポートプロトコルを取得します。
		/// </summary>
		public override NicInformation.NetworkKind GetNetworkKind() {
			// None is both a real answer and the cleared value, so networkKindIsCached separates a
			// cached None from no cache.
			if (!isSoap) {
				return base.GetNetworkKind();
			}
			StandbyCancel ();
			if (!this.HasSocket(connectedServerHost))
			{
				// ソケット未作成
			    return NicInformation.NetworkKind.None;
			}
			
			// キャッシュ済み
			if (networkKindIsCached && lastConnectedServerHostWhenCacheLocalAddress != null && this.connectedServerHost == lastConnectedServerHostWhenCacheLocalAddress)
			{
				return networkKindCache;
			}

			this.CacheSocketBaseInfo();

			return networkKindCache;
		}

		/// <summary>
		/// ネットワーク通信用ソケット(SSLで通信する場合のsocket含む)を取得します。
		/// <para>MicrosoftのSocketでは取得できないので、<c>null</c> を返します。</para>
		/// </summary>
		public override Socket TargetSocket
		{
			// In SOAP mode it returns null both with and without a channel.
			get
			{
				if (!isSoap) {
					return base.TargetSocket;
				}
				if (!this.HasSocket(connectedServerHost))
				{
					// ソケット未作成
					return null;
				}
				return null;
			}
		}
		#endregion プロパティの実装

		/// <summary>
		/// 指定したレジストリの値を指定した値と比較する
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="toCompare">比較値</param>
		/// <returns>比較の結果、一致するならばtrue</returns>
		private static bool CheckRegistry(string key, uint toCompare) {
			// 指定したレジストリが非活性ならば常にfalse
			try {
				// Compares the current-user DWORD with toCompare. A missing key or value gives
				// false; any other registry exception propagates, and since this runs in a field
				// initializer it would surface from the constructor.
				uint dw = RegistryUtil.GetDword (RegistryUtil.Hkey.CU, NcEnvironment.AppBaseRegistryKey, key);
				return (toCompare == dw);
			} catch (NcRegistryKeyNotFoundException nrkfex) {
				NcLogger.Debug (nrkfex);
				//例外を無視して処理を継続する
				return false;
			}
			catch (NcRegistryNameNotFoundException e)
			{
				NcLogger.Debug(e);
				//例外を無視して処理を継続する
				return false;
			}
		}

		/// <summary>
		/// 指定したレジストリキーから値を DWORD で取得する
		/// </summary>
		/// <param name="key">レジストリ名</param>
		/// <param name="def">デフォルト値</param>
		/// <returns>レジストリの値</returns>
		private static uint GetRegistry(string key, uint def)
		{
			// Returns the DWORD, or def when the key or value is missing.
			string pcsKey = NcEnvironment.AppBaseRegistryKey;
			try {
				return RegistryUtil.GetDword (RegistryUtil.Hkey.CU, pcsKey, key);
			} catch (NcRegistryKeyNotFoundException nrkfex) {
				NcLogger.Debug (nrkfex);
				//例外を無視して処理を継続する
				return def;
			}
			catch (NcRegistryNameNotFoundException e)
			{
				NcLogger.Debug(e);
				//例外を無視して処理を継続する
				return def;
			}
		}

		/// <summary>
		/// Soapの場合の強制リコネクト用処理
		/// ※　SOAPモード以外の場合は、基底クラスの処理をコールする。
		/// </summary>
		protected override void ForceReconnectServer(bool isForceShutdown) {
			// Does nothing if no host was ever recorded. Otherwise it force-disconnects and
			// reconnects to the same host and port, as the base session when MainSessionID is not
			// positive. Both calls pick SOAP or base behaviour themselves.
			this.StandbyCancel ();
			if (this.connectedServerHost == null) {
				return;
			}
			NcLogger.Warning (MethodBase.GetCurrentMethod(), "強制切断による再接続を実行します。");
			this.ForceDisconnect (this.connectedServerHost, 0L, isForceShutdown);
			this.ConnectServer (this.connectedServerHost, this.connectedServerPort, this.MainSessionID <= 0L);
		}

		/// <summary>
		/// ファイルリスト送信用。
		/// 本メソッドはLGP向けにも用意されているが、SOAPについては、一律1ファイル単位で送受信するように変更している。
		/// </summary>
		/// <param name="nftDataList"></param>
		/// <param name="ncTransferFileList"></param>
		/// <param name="totalFileSize"></param>
		/// <returns></returns>
		protected override NcResponse SendPutFileListRequestDataBody(List<TransFileData> nftDataList, NcTransferFileList ncTransferFileList, long totalFileSize)
		{
			// Sends the files one at a time. An empty list gives a new empty response, and the
			// first null or error response is returned at once, leaving later files unsent.
			// Exceptions are logged and rethrown.
			StandbyCancel ();
			NcLogger.Trace(MethodBase.GetCurrentMethod(), "SendPutFileListRequestDataBody call");
			try {
				if (nftDataList.Count == 0) {
					// ファイルが１つもない場合は、そのまま戻す。
					return new NcResponse();
				}
				foreach (TransFileData nftData in nftDataList) {
					NcResponse res = this.SendPutFileRequestDataBody (nftData);
					if (res == null || res.IsError()) {
						return res;
					}
				}
			} catch (Exception e) {
				NcLogger.WriteException (e);
				throw e;
			}
			return new NcResponse();
		}

		/// <summary>
		/// ファイルリスト受信処理。
		/// 本メソッドはLGP向けにも用意されているが、SOAPについては、一律1ファイル単位で送受信するように変更している。
		/// </summary>
		/// <param name="ncTransferFileList"></param>
		/// <returns></returns>
		protected override NcResponse SendGetFileListRequestDataBody(NcTransferFileList ncTransferFileList)
		{
			// Builds one Get transfer per file pair, using the list's shared options, and
			// downloads them in order. It stops at the first null or error response, and an empty
			// list returns a new response.
			NcLogger.Trace(MethodBase.GetCurrentMethod(), "SendGetFileListRequestDataBody call");
			try {
				// nftDataList作る
				List<TransFileData> nftDataList = new List<TransFileData>();
				if (ncTransferFileList.GetTransfeFiles().Count == 0) {
					return new NcResponse();
				}
				foreach (FilePair fp in ncTransferFileList.GetTransfeFiles ()) {
					TransFileData nftData = new TransFileData (FileTransDirection.Get, fp.LocalFile, fp.RemoteFile,
						ncTransferFileList.IsFileDate,
						ncTransferFileList.IsOverwrite,
						ncTransferFileList.IsAttribute,
						ncTransferFileList.IsFileStream,
						ncTransferFileList.IsAutoCreateDirectory,
						ncTransferFileList.IsCheckedHash
					);
					nftDataList.Add (nftData);
					fp.FileSize = fp.FileSize;
				}
				foreach (TransFileData nftData in nftDataList) {
					NcResponse res = this.SendGetFileRequestData (nftData, false);
					if (res == null || res.IsError ()) {
						return res;
					}
				}
			} catch (Exception e) {
				NcLogger.WriteException (e);
				throw e;
			}
			return new NcResponse ();
		}

		#region MyTupleページ
		/// <summary>
		/// 2005以降入っていないと思われるC#で.Net2系向けのため用意した。
		/// </summary>
		/// <typeparam name="T1"></typeparam>
		/// <typeparam name="T2"></typeparam>
		internal class MyTuple<T1,T2> {
			/// <summary>
			/// These are set only by the constructor and exposed read-only. SendRequestDataCore
			/// returns the header as item1, null when not requested, and the response as item2.
			/// </summary>
			private T1 t1v;
			private T2 t2v;

			public MyTuple(T1 t1, T2 t2) {
				this.t1v = t1;
				this.t2v = t2;
			}

			public T1 item1 {
				get{ return this.t1v; }
			}
			public T2 item2 {
				get{ return this.t2v; }
			}
		}
		/// <summary>
		/// 2005以降入っていないと思われるC#で.NET2系向けのため用意した。
		/// </summary>
		/// <typeparam name="T1"></typeparam>
		/// <typeparam name="T2"></typeparam>
		/// <typeparam name="T3"></typeparam>
		/// <typeparam name="T4"></typeparam>
		internal class MyTuple<T1,T2,T3,T4> {
			/// <summary>
			/// For tenantConfig the items are copied, in order, into the guid, issueDate, tenantid1
			/// and tenantid2 of every request.
			/// </summary>
			private T1 t1v;
			private T2 t2v;
			private T3 t3v;
			private T4 t4v;

			public MyTuple(T1 t1, T2 t2, T3 t3, T4 t4) {
				this.t1v = t1;
				this.t2v = t2;
				this.t3v = t3;
				this.t4v = t4;
			}

			public T1 item1 {
				get{ return this.t1v; }
			}
			public T2 item2 {
				get{ return this.t2v; }
			}
			public T3 item3 {
				get{ return this.t3v; }
			}
			public T4 item4 {
				get{ return this.t4v; }
			}

		}
		#endregion MyTupleページ

		/// <summary>
		/// .NET3系のAPIからStackTraceが取得できなかったため、1バイトHEXダンプを独自実装。
		/// </summary>
		private static class HexDumper {
			#region private
			/// <summary>
			/// The state is static and shared by every dump call, so two dumps must not run at the
			/// same time.
			/// </summary>
			private const int LineLen = 16;
			private static StringBuilder buf;
			private static int bCount = 0;
			private static byte[] bytes = new byte[LineLen];
			#endregion private

			/// <summary>
			/// 指定したバッファの内容を16進ダンプ形式の文字列に変換します。
			/// </summary>
			/// <param name="b">変換するバッファ</param>
			/// <returns>16進ダンプ形式に変換された文字列</returns>
			public static string dump(byte[] b) {
				// Rebuilds buf for each call. An empty array never reaches AddByte, so the result
				// is an empty string.
				buf = new StringBuilder();
				for (int i = 0; i < b.Length; i++)
				{
					AddByte(b[i], (i == b.Length - 1), i);
				}
				return buf.ToString();
			}

			/// <summary>
			/// １バイトの16進ダンプを加える
			/// </summary>
			/// <param name="b">対象のバッファ</param>
			/// <param name="final">最終行かどうか</param>
			/// <param name="pos">位置情報（ポインタ）</param>
			private static void AddByte(byte b, bool final, int pos) {
				// Collects bytes until 16 are buffered or the last byte arrives, then writes one
				// line and resets bCount.
				bytes[bCount++] = b;
				if (!final && bCount != LineLen) {
					return;
				}
				if (bCount > 0) {
					// A line starts at the offset of its first byte. For example, pos 37 gives 32,
					// printed as "0020". Only the low 16 bits are printed, so offset 0x10010
					// appears as "0010".
					int pos2 = pos - (pos % LineLen);
					buf.Append(((pos2 >> 8) % 256).ToString("X2"));
					buf.Append(((pos2 >> 0) % 256).ToString("X2"));
					buf.Append(": ");
					for (int i = 0; i < LineLen; i++) {
						if (i == LineLen / 2) {
							buf.Append("  ");
						}
						// A short final line is padded with three spaces per missing byte, which
						// keeps the character column aligned. An extra gap follows the eighth
						// byte.
						buf.Append((i >= bCount ? "   " : (bytes[i].ToString("X2") + " ")));
					}
					buf.Append(" ");
					for (int i = 0; i < LineLen; i++) {
						// Bytes from 0x20 to 0x7E print as themselves and all others as '.'. Only
						// the first bCount positions are appended.
						byte c = (bytes[i] >= 0x20 && bytes[i] <= '~') ? bytes[i] : (byte)'.';
						if (i < bCount) {
							buf.Append((new StringBuilder((char)c + String.Empty).ToString()));
						}
					}
					buf.Append("\n");
					bCount = 0;
				}
			}
		}
	}
}
