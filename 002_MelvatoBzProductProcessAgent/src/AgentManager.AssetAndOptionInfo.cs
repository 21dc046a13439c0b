/*
 * Handles agent-side requests for security checks, option product info, PC and asset info, and
 * policy IDs, and retries failed MoveFileEx registrations. The long jobs (security check and asset
 * extended info) run on background threads. Each sets a static running flag before its thread
 * starts and clears it when the thread ends. Clients poll IsEnableFlag until the flag drops, and
 * for asset info they then call GetAssetReserveInfo to read the result cached in
 * _assetInfoResponse. Option product info is stored as one tab-joined UTF-16 string in a 1024-byte
 * ParmEx slot. The SaveOptionInfo registry value marks whether that slot has been written at least
 * once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Group;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Machine;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Melvato.Net;
using Melvato.Util;
using Melvato.Util.Security;

namespace Melvato.BzProduct.Process.Agent
{
	/// <summary>
	/// Bz-エージェント
	/// </summary>
	public partial class AgentManager
	{
		#region --- ロングセキュリティ診断 ---

		/// <summary>
		/// Bz-セキュリティ診断を起動する
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		public static NcResponse ExecuteSecClientNoWaitParent(string args)
		{
			// The flag is set before the thread starts, so a client that polls IsEnableFlag right
			// after this returns already sees True. Only ExecuteSecClientNoWaitParentBody clears
			// it, once the whole sequence has finished.
			_isSecurityCheck = true;
			NcManager.RunThread("ExecuteSecClientNoWaitParentBody", new ParameterizedThreadStart(ExecuteSecClientNoWaitParentBody), (object)args);
			// Success here only means the thread was started; the check's own outcome is never
			// returned to this caller.
			return new NcResponse(true, 0);
		}

		/// <summary>
		/// 個別のフラグ状態を返す
		/// </summary>
		/// <param name="req"></param>
		/// <returns></returns>
		public static NcResponse IsEnableFlag(NcRequest req)
		{
			// Stays 0 for SecurityCheck, GetAssetInfo and unmatched flags, because only
			// ApplyPolicy and NotifyServer keep a stored result code.
			int result = 0;
			string message = string.Empty;
			MethodBase method = MethodBase.GetCurrentMethod();
			try
			{
				if (!req.HasData())
				{
					NcLogger.Error(method, "IsEnableFlag() 通信オブジェクトにデータが存在しない。");
					return new NcResponse(false, -15);
				}

				// The request must carry a BdStringData; any other data type throws here and ends
				// in the catch below with -1000.
				string s = ((BdStringData)req.GetData()).StringValue;
				if (string.IsNullOrEmpty(s))
				{
					NcLogger.Error(method, "IsEnableFlag() 通信オブジェクトのデータに空が指定されている。");
					return new NcResponse(false, -15);
				}

				// The reply list is [flag state, result code]. For example, ApplyPolicy while
				// running with a stored ResultCode of -5 gives ["True", "-5"] plus that result's
				// message. A flag that matches no case gets only ["0"].
				BdGenericList<BdStringData> list = new BdGenericList<BdStringData>();
				switch (EnumUtil.Parse<BlibDataManger.EXECUTE_FLAG>(s))
				{
					case BlibDataManger.EXECUTE_FLAG.SecurityCheck:
						list.Add(new BdStringData(_isSecurityCheck.ToString()));
						break;
					case BlibDataManger.EXECUTE_FLAG.ApplyPolicy:
						list.Add(new BdStringData(_isApplyPolicy.ToString()));
						result = AgentManager.ApplyPolicyResult.ResultCode;
						message = AgentManager.ApplyPolicyResult.Message;
						break;
					case BlibDataManger.EXECUTE_FLAG.NotifyServer:
						// For NotifyServer the first element is the current connection state, not
						// a running flag.
						list.Add(new BdStringData(BlibDataManger.IsConnecting.ToString()));
						result = NotifyServerManager.NotifyServerResult.ResultCode;
						message = NotifyServerManager.NotifyServerResult.Message;
						break;
					case BlibDataManger.EXECUTE_FLAG.GetAssetInfo:
						list.Add(new BdStringData(_isGetAssetReserveInfo.ToString()));
						break;
					default:
						break;
				}
				list.Add(new BdStringData(result.ToString()));

				NcResponse response = new NcResponse(true, 0, (NcBaseData)list);
				// The message is attached only when the matched case supplied a non-empty one.
				if (!string.IsNullOrEmpty(message))
				{
					response.AddMessage(message);
				}

				return response;
			}
			catch (Exception ex)
			{
				NcLogger.Error(method, "IsEnableFlag() 処理の実行中に例外が発生。内容：{0}", new object[] { ex.Message });
				// On failure the data is a BdBoolData rather than the list, so callers must check
				// success before reading it as a list.
				return new NcResponse(false, -1000, (NcBaseData)new BdBoolData(false));
			}
		}

		/// <summary>
		/// Bz-セキュリティ診断の実行中フラグ
		/// </summary>
		private static bool _isSecurityCheck { get; set; }

		/// <summary>
		/// Bz-セキュリティ診断を起動する 戻り値を返してほしくない
		/// </summary>
		/// <param name="o"></param>
		private static void ExecuteSecClientNoWaitParentBody(object o)
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			NcLogger.Information(method, "ExecuteSecClientNoWaitParentBody() 処理を開始。");

			// If a BzSecClient process from an earlier start is still alive, this waits for it to
			// exit so two security checks never overlap.
			if (ProcessUtil.IsExists("BzSecClient", StringComparison.OrdinalIgnoreCase))
			{
				NcLogger.Information(method, "ExecuteSecClientNoWaitParentBody() 既にセキュリティチェックが実行中のため既存プロセスの終了監視を行います。");
				IsExistSecClient();
			}

			// The argument string is passed through unchanged to RunBzSecClient.
			ExecuteSecurityCheckAfterNotify((string)o);

			// Reached even when the check fails, because ExecuteSecurityCheckAfterNotify and
			// IsExistSecClient catch their own exceptions; pollers therefore always see the flag
			// fall.
			_isSecurityCheck = false;
		}

		/// <summary>
		/// 起動しているセキュリティ診断が終了するのを待機する
		/// </summary>
		private static void IsExistSecClient()
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			try
			{
				// Polls every 5 seconds with no timeout. An exception from the process query is
				// logged and treated the same as the process having ended.
				while (ProcessUtil.IsExists("BzSecClient", StringComparison.OrdinalIgnoreCase))
				{
					Thread.Sleep(5 * 1000);
				}
			}
			catch (Exception ex)
			{
				NcLogger.Error(method, "IsExistSecClient() 処理の実行中に例外が発生。内容：{0}", ex.Message);
			}

			NcLogger.Information(method, "IsExistSecClient() セキュリティ診断プログラムの終了検知を通知。");
		}

		/// <summary>
		/// 管理サーバへの接続の後、セキュリティ診断を行う
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		private static bool ExecuteSecurityCheckAfterNotify(string args)
		{
			// The steps run in a fixed order: asset number update, policy apply, software
			// distribution, then the security client. A policy failure is only logged and does not
			// stop the later steps.
			MethodBase method = MethodBase.GetCurrentMethod();
			try
			{
				// ITR利用ならばアセット番号を更新
				if (IsValidITR())
				{
					CheckPersetInfoAndUpdateAssetNo();
				}

				// 管理サーバポリシー適用の実行
				int result = ExecuteApplyPolicy();
				if (result < 0)
				{
					NcLogger.Error(method, "ExecuteSecClientNoWaitParentBody() ポリシー適用処理でエラーが発生。結果：{0}", result);
				}

				// Bz-ソフト配布起動（有効時のみ）
				RunScDownload();

				// Bz-セキュリティ診断起動プロセスの実行
				result = RunBzSecClient(args, true);
				// -450 is the one result from the security client that leads to a visible message
				// for the user. Other results are neither logged nor returned, and the method
				// still returns true.
				if (result == -450)
				{
					// 該当無しのエラーだったらメッセージ表示する（ただしエラー終了はしない） 管理サーバ状態ログにも有り
					string filePath = NcEnvironment.MakeProgramFilePath("DispMsg.exe");
					string msg = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "RUA-0377");
					// Builds the DispMsg command line: the title is the agent caption property,
					// the body is the localized message text, and it shows an information icon and
					// an OK button.
					string args2 = string.Format(" /TITLE \"{0}\" /MSG \"{1}\" /ICON INFORMATION /BTNOK", NcProperty.GetProperty("Product.Agent.Caption"), msg);
					// This reuses result as the out value, which overwrites the security client's
					// code. It is not read again afterwards.
					bool ret = CreateProcessAtActiveSession(filePath, args2, false, out result);
					if (!ret)
					{
						// If the dialog process cannot be created, the same text is sent as an
						// internal notice event instead.
						AgentInternalNoticeEvent.Send(NcNoticeMessage.NoticeLevel.INFO, (int)BazaInternalMessageLogDefine.BAZA_INTERNAL_LOG.CL_NOMATCH_DEV_INFO_WITH_SERVER, msg);
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				NcLogger.Error(method, "ExecuteSecurityCheckAfterNotify() 処理の実行中に例外が発生。内容：{0}", new object[] { ex.Message });
				return false;
			}
		}

		/// <summary>
		/// Bz-ソフト配布の起動（有効な場合のみ）
		/// </summary>
		/// <returns></returns>
		private static int RunScDownload()
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			NcLogger.Information(method, "RunScDownload() 処理を開始。");

			// 有効かどうか(MelriraProdを呼び出して確認)
			if (!IsEnableScDownload())
			{
				// A disabled or unloadable ScDownload returns 0, the same value as a successful
				// run.
				return 0;
			}
			NcLogger.Information(method, "RunScDownload() MelriraProdで有効と判断されたため、ScDownload.exeの起動を行う。");

			string filePath = NcEnvironment.MakeProgramFilePath("ScDownload.exe");
			// A return value of 0 means success; any other value is only logged, and the caller
			// ignores it.
			int ret = ProcessUtil.RunWindowProgram(filePath, /*param*/null, true);
			if (ret == 0)
			{
				NcLogger.Information(method, "RunScDownload() RunWindowProgram()によるScDownload.exeの実行に成功。結果：{0}", ret);
			}
			else
			{
				NcLogger.Error(method, "RunScDownload() RunWindowProgram()によるScDownload.exeの実行に失敗。結果：{0}", ret);
			}

			return ret;
		}

		/// <summary>
		/// 有効かどうか
		/// </summary>
		private static bool IsEnableScDownload()
		{
			MethodBase method = MethodBase.GetCurrentMethod();

			// The library is loaded on every call and freed in finally, so it is released even if
			// the query throws. A failed load is treated as disabled.
			var utilidProd = new UseMelriraProd();
			if (!utilidProd.LoadDllLibrary())
			{
				NcLogger.Information(method, "{0} MelriraProdがロードできないので、IsEnableScDownload() はfalse.", method.Name);
				return false;
			}
			try
			{
				return utilidProd.IP_IsEnableScDownload();
			}
			finally
			{
				utilidProd.FreeDllLibrary();
			}
		}

		/// <summary>
		/// MoveFileEx再登録処理スレッド
		/// </summary>
		private static void CheckMoveFileExFailureThread()
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			NcLogger.Trace(method, "CheckMoveFileExFailureThread() 処理を開始。");

			// 環境設定が「保護機能利用時のみ」ならば、自動アップデートでのリブートは無い筈なのでMoveFileEx失敗は扱わない
			BzClientData clientData = ConfigManager.GetBzClientData(false);
			// Continues only for the two repair types that use the security function; every other
			// repair type returns without checking the list.
			if (clientData.Information.RepairType != (int)NcResult.BzAgentResultEnum.BZAGENT_REPAIR_TYPE_WITH_SECURITY_FUNC
				&& clientData.Information.RepairType != (int)NcResult.BzAgentResultEnum.BZAGENT_REPAIR_TYPE_FESTART_WHTIH_SECURITY_FUNC)
			{
				NcLogger.Trace(method, "CheckMoveFileExFailureThread() 環境規定オプションによる復元機能が有効なため自動アップデート失敗の対応は実行しない。");
				return;
			}

			// リトライ設定
			int interval = NcPolicy.GetValueAsInt("/Installer/UpdateCheck/CheckInterval", 10 * 60 * 1000);
			int retry = NcPolicy.GetValueAsInt("/Installer/UpdateCheck/CheckCount", 3);
			string fileName = BzEnvironment.MakeManagePath("Update\\MoveFileExFailure");
			for (int i = 0; i < retry; i++)
			{
				NcLogger.Trace(method, "CheckMoveFileExFailureThread() MoveFileEx再登録リストの存在確認を行います({0}/{1}回目)。", i + 1, retry);

				// リストの確認
				if (FileUtil.ExistFile(fileName))
				{
					NcLogger.Information(method, "CheckMoveFileExFailureThread() MoveFileEx再登録リストが存在するためリストの再登録を行います。");

					// 再登録処理
					if (BzRegistMoveFileExAgain(fileName))
					{
						NcLogger.Information(method, "CheckMoveFileExFailureThread() MoveFileEx再登録リストの再登録を行いました。");

						// リストを削除
						try
						{
							// Deleting the list stops it from being registered again. If deletion
							// fails, the error is logged but the loop still ends, because
							// registration already succeeded.
							FileUtil.DeleteFile(fileName);
						}
						catch (Exception ex)
						{
							NcLogger.Error(method, "CheckMoveFileExFailureThread() MoveFileEx再登録リストの削除に失敗しました({0})。", ex.Message);
							NcLogger.WriteException(ex);
						}
						// Stops at the first successful re-registration, so any remaining checks
						// and waits are skipped.
						break;
					}
					else
					{
						NcLogger.Error(method, "CheckMoveFileExFailureThread() MoveFileEx再登録リストの再登録に失敗しました。");
					}
				}

				// 待機
				if (i < retry - 1)
				{
					NcLogger.Trace(method, "CheckMoveFileExFailureThread() MoveFileEx再登録リストが存在しない、もしくは再登録に失敗しているため再確認を行います(待機時間 {0}ms)。", interval);
					Thread.Sleep(interval);
				}
			}
			NcLogger.Trace(method, "CheckMoveFileExFailureThread() 処理を終了。");
		}

		/// <summary>
		/// MoveFileExの再登録を行う
		/// </summary>
		/// <param name="fileName">再登録に必要なファイル名</param>
		/// <returns>true:成功、false:失敗</returns>
		private static bool BzRegistMoveFileExAgain(string fileName)
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			// BzRegistMoveFileEx.exeの起動(ユーザーセッションで起動)
			int ret = -1;
			// The list path is quoted and /LeaveFile is always passed; on a 64-bit OS
			// /UseSysnative is added as well.
			string param = "";
			if (OsInformation.Is64BitOS())
			{
				//64bitの場合、SysWOW64からsystem32のプログラムを起動する必要がある。
				//動作検証で確認した所、他の方法とか、Processクラスで呼び出した場合はIYOクラッシュもしくは "アプリケーションの初期化に失敗しました" と表示されて起動に失敗した為、
				//GetSystemWow64Directoryで取得したフォルダにある32bitのBzRegistMoveFileEx.exeを呼び出した。(実際はsysnativeを経由して呼ばれているとの事。)
				param = string.Format("\"{0}\" /LeaveFile /UseSysnative", fileName);
			}
			else
			{
				param = string.Format("\"{0}\" /LeaveFile", fileName);
			}

			NcLogger.Trace(method, "CheckMoveFileExFailureThread() BzRegistMoveFileEx.exeを起動します(param={0})。", param);

			// The call must succeed and ret must be 0 for true. A launch failure and a non-zero
			// ret both give false, which leaves the list for the next retry.
			if (CreateProcessAtActiveSession("BzRegistMoveFileEx.exe", param, true, out ret))
			{
				if (ret != 0)
				{
					NcLogger.Error(method, "CheckMoveFileExFailureThread() BzRegistMoveFileEx.exeによるMoveFileExの再登録に失敗しました(param={0}, ret={1})。", param, ret);
					return false;
				}
			}
			else
			{
				NcLogger.Error(method, "CheckMoveFileExFailureThread() BzRegistMoveFileEx.exeの実行に失敗しました(param={0})。", param);
				return false;
			}

			return true;
		}

		#endregion

		#region --- エージェントのみ ---

		/// <summary>
		/// アセット番号を書き込む
		/// </summary>
		/// <param name="req"></param>
		/// <returns></returns>
		internal static NcResponse SetAssetNo(NcRequest req)
		{
			MethodBase method = MethodBase.GetCurrentMethod();

			NcLogger.Trace(method, "SetAssetNo() 本処理を開始。");

			try
			{
				// The AssetNo value is written before the NotInitialize value is removed, so if
				// the write throws the marker remains. A request without string data also ends in
				// the catch and returns -1000.
				RegistryUtil.SetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "AssetNo", ((BdStringData)req.GetData()).StringValue);
				RegistryUtil.DeleteReg(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "NotInitialize");

				return new NcResponse(true, 0);
			}
			catch (Exception ex)
			{
				NcLogger.Error(method, "SetAssetNo() 処理の更新中に例外が発生。内容：{0}", new object[] { ex.Message });
			}

			return new NcResponse(false, -1000);
		}

		/// <summary>
		/// プロキシ情報を設定する
		/// </summary>
		/// <param name="req"></param>
		/// <returns></returns>
		internal static NcResponse SetProxyInfo(NcRequest req)
		{
			NcLogger.Trace(MethodInfo.GetCurrentMethod(), "SetProxyInfo() 本処理を開始。");

			try
			{
				if (!req.HasData())
				{
					return new NcResponse(false, -100, "処理に必要なデータが存在しません。");
				}

				// 受信データを格納する
				BdGenericList<BdStringData> bdList = (BdGenericList<BdStringData>)req.GetData();
				// Expects six strings in this order: use-proxy bool, authenticate bool, host, port
				// int, user name, and AES-128 encrypted password. Too few elements or an
				// unparsable value throws and returns -1000 with the exception message.
				bool bUseProxy = bool.Parse(bdList.ListValue[0].StringValue);
				bool bAuthenticate = bool.Parse(bdList.ListValue[1].StringValue);
				string proxyName = bdList.ListValue[2].StringValue;
				int proxyPort = int.Parse(bdList.ListValue[3].StringValue);
				string proxyUsername = bdList.ListValue[4].StringValue;
				// The password arrives encrypted and is decrypted here before it is passed on.
				string proxyPassword = NcCoding.DecryptOfStringAes128(bdList.ListValue[5].StringValue);

				if (NetworkUtil.SetProxyInfo(
					bUseProxy,
					bAuthenticate,
					proxyName,
					proxyPort,
					proxyUsername,
					proxyPassword))
				{
					return new NcResponse(true, 0);
				}
				else
				{
					return new NcResponse(false, -1000);
				}
			}
			catch (Exception ex)
			{
				NcLogger.WriteException(ex);
				return new NcResponse(false, -1000, "例外が発生しました。");
			}
		}

		/// <summary>
		/// オプション製品情報を取得する
		/// </summary>
		/// <returns></returns>
		internal static NcResponse GetOptionInfo()
		{
			BdGenericList<BdStringData> optionInfo = new BdGenericList<BdStringData>();
			// The result always comes from the ParmEx read.
			return GetOptionInfoFromParmEx();
		}

		/// <summary>
		/// オプション製品情報を設定する
		/// </summary>
		/// <param name="req"></param>
		/// <returns></returns>
		internal static NcResponse SaveOptionInfoToParmEx(NcRequest req)
		{
			if (!req.HasData())
			{
				return new NcResponse(false, -100, "必要なデータが指定されていません。");
			}
			// The request data must be a BdGenericList<BdStringData>; this overload passes it on
			// unchecked.
			return SaveOptionInfoToParmEx((BdGenericList<BdStringData>)req.GetData());
		}

		/// <summary>
		/// オプション製品情報を設定する
		/// </summary>
		/// <param name="getDataList"></param>
		/// <returns></returns>
		private static NcResponse SaveOptionInfoToParmEx(BdGenericList<BdStringData> getDataList)
		{
			MethodBase method = MethodBase.GetCurrentMethod();

			StringBuilder sb = new StringBuilder();
			// Joins the values with tabs and no trailing tab, so ["A","B","C"] becomes "A\tB\tC".
			// GetOptionInfoFromParmEx splits on the same character, and a value that contains a
			// tab reads back as two elements.
			for (int i = 0; i < getDataList.Count; i++)
			{
				sb.Append(getDataList[i].StringValue);
				if (i < getDataList.Count - 1)
				{
					sb.Append("\t");
				}
			}
			NcLogger.Trace(MethodInfo.GetCurrentMethod(),
				"SaveOptionInfoToParmEx() 登録するデータ：{0}",
				new object[] { sb.ToString() });

			int result = 0;
			UseBzConfig bzConfig = ConfigManager.GetBzConfig();
			try
			{
				//ParmExのバイト数誤差を回避するためにバイト配列を一時作成
				byte[] bytes = System.Text.Encoding.Unicode.GetBytes(sb.ToString());
				byte[] param = new byte[1024];
				int length = Math.Min(bytes.Length, 1023);
				System.Array.Copy(bytes, param, length);
				param[length] = 0x00;

				result = bzConfig.SC_SetNFWData((int)BlibDataManger.SandBoxConstntValue.AGENT_OPTINFODATA_KEY, param);
				if (result == 0)
				{
					NcLogger.Trace(method, "SaveOptionInfoToParmEx() オプション製品情報を保存");

					// 品目に1つでも"エージェントがオプション" のもの があったか？
					if (BzEnvironment.IsExistAgentOfFamilyProduct() && !IsSaveOptionInfo())
					{
						RegistryUtil.SetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "SaveOptionInfo", 1);
					}
				}
				else
				{
					NcLogger.Error(method, "SaveOptionInfoToParmEx() オプション製品情報を保存する処理に失敗。結果：{0}", new object[] { result });
					return new NcResponse(false, result);
				}
			}
			catch (Exception ex)
			{
				NcLogger.WriteException(ex);
				return new NcResponse(false, -1000);
			}

			return new NcResponse(true, 0);
		}

		/// <summary>
		/// オプション製品情報を設定する
		/// </summary>
		/// <returns></returns>
		internal static NcResponse GetOptionInfoFromParmEx()
		{
			// インストール時にパッケージフォルダに含めていない可能性もあるので、レジストリが無ければParmExからのデータ取得はスキップする
			if (BzEnvironment.IsExistAgentOfFamilyProduct() && !IsSaveOptionInfo())
			{
				NcLogger.Trace(MethodInfo.GetCurrentMethod(),
					"GetOptionInfoFromParmEx() 製品情報が1度もParmExに保存されていない。");
				return new NcResponse(true, 0, new BdGenericList<BdStringData>());
			}

			// ParmExからデータ取得
			byte[] param = null;
			int result = ConfigManager.GetBzConfig().SC_GetNFWData((int)BlibDataManger.SandBoxConstntValue.AGENT_OPTINFODATA_KEY, out param, 1024);
			if (result != 0 || param == null)
			{
				NcLogger.Error(MethodInfo.GetCurrentMethod(),
					"GetOptionInfoFromParmEx() ParmExから製品情報を取得する処理に失敗。結果：{0}",
					new object[] { result });
				return new NcResponse(false, result);
			}

			// データ分解
			string data = string.Empty;
			if(param != null)
            {
				// TrimEnd removes the zero padding of the 1024-byte buffer. If only padding
				// remains, the result is an empty list with success.
				data = Encoding.Unicode.GetString(param).TrimEnd('\0');
			}
			
			BdGenericList<BdStringData> list = new BdGenericList<BdStringData>();
			if (string.IsNullOrEmpty(data))
			{
				NcLogger.Information(MethodInfo.GetCurrentMethod(),
					"GetOptionInfoFromParmEx() ParmExに製品情報は登録されていません。");
			}
			else
			{
				NcLogger.Trace(MethodInfo.GetCurrentMethod(),
					"GetOptionInfoFromParmEx() 登録されているデータ：{0}",
					new object[] { data });
				// Empty fields are kept, so "A\t\tB" gives ["A", "", "B"].
				string[] arr = data.Split(new char[] { '\t' });
				foreach (string s in arr)
				{
					list.Add(new BdStringData(s));
				}
			}
			return new NcResponse(true, 0, list);
		}

		/// <summary>
		/// オプション製品情報保存済か？
		/// </summary>
		/// <returns>true = 済</returns>
		private static bool IsSaveOptionInfo()
		{
			try
			{
				// Only whether the read succeeds matters; the value is never compared, and any
				// exception counts as not saved.
				uint dataForNow = RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "SaveOptionInfo");
				return true;
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// PC情報を取得する
		/// </summary>
		/// <returns></returns>
		public static NcResponse GetPcInfo()
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			NcLogger.Trace(method, "GetPcInfo() 処理を開始。");

			try
			{
				// webApiの呼び出し
				MachineIF machineIF = new MachineIF();
				// Looks up this machine by its own device ID, with the two extra filters left
				// empty.
				BzResponse response = machineIF.GetMcDetailData(BzEnvironment.GetMyDeviceID(), "", "");

				// ステータスコードの判定と例外
				if (response.IsWebError())
				{
					NcLogger.Error(method, "GetPcInfo() GetMcDetailDataでエラー：{0}", response.GetMessage(""));
					string msg = ServerIFUtil.GetErrorMessage(response);
					if (!string.IsNullOrEmpty(msg))
					{
						return new NcResponse(false, (int)NcResult.BzAgentResultEnum.BZAGENT_COMMUNICATION_ERROR, msg);
					}
					return new NcResponse(false, (int)NcResult.BzAgentResultEnum.ERR_SOMETHING_ERROR);
				}

				if (!response.HasData())
				{
					NcLogger.Error(method, "GetPcInfo() 機器が見つかりませんでした");
					// -450 is also returned for a missing group, for a group lookup error without
					// a server message, and for any exception.
					return new NcResponse(false, -450);
				}

				McDetailData mcDetailDataResultData = (McDetailData)response.ResultData;

				// レスポンスのデータを格納
				PcInfoData pcInfoData = new PcInfoData();
				pcInfoData.UserName = mcDetailDataResultData.MachineInfoData.McUserName;
				pcInfoData.employeeEnable = mcDetailDataResultData.MachineInfoData.employeeEnable;
				pcInfoData.employeeNo = mcDetailDataResultData.MachineInfoData.employeeNo;
				pcInfoData.employeeCode = mcDetailDataResultData.MachineInfoData.employeeCode;
				pcInfoData.employeeName = mcDetailDataResultData.MachineInfoData.employeeName;
				// If the status list is empty, LastReportDate keeps its default value.
				if (mcDetailDataResultData.McStatusDataList.Count > 0)
				{
					// 優先度最大を1件取り出して格納
					pcInfoData.LastReportDate = mcDetailDataResultData.McStatusDataList[0].RcReportDate;
				}
				pcInfoData.Memo = mcDetailDataResultData.AssetInfoData.Memo;

				// webApiの呼び出し
				GroupIF groupIF = new GroupIF();
				response = groupIF.GetMcGroup("");

				// ステータスコードの判定と例外
				if (response.IsError())
				{
					NcLogger.Error(method, "GetPcInfo() GetMcGroupでエラー：{0}", response.GetMessage(""));
					if (response.IsWebError())
					{
						string msg = ServerIFUtil.GetErrorMessage(response);
						if (!string.IsNullOrEmpty(msg))
						{
							return new NcResponse(false, (int)NcResult.BzAgentResultEnum.BZAGENT_COMMUNICATION_ERROR, msg);
						}
					}
					return new NcResponse(false, -450);
				}

				if (!response.HasData())
				{
					NcLogger.Error(method, "GetPcInfo() グループ情報が見つかりませんでした");
					return new NcResponse(false, -450);
				}

				List<McGroupResponseData> mcGroupResponseDataList = (List<McGroupResponseData>)response.ResultData;
				GroupPathResponseListData groupPathResponseListData = new GroupPathResponseListData();

				// レスポンスのデータを格納
				foreach (McGroupResponseData mcGroupResponseData in mcGroupResponseDataList)
				{
					// OrgIDが0以外ならば組織
					if (mcGroupResponseData.OrgId != 0)
					{
						// webApiの呼び出し
						response = groupIF.GetGroupPath(mcGroupResponseData.OrgId);
						if (response.IsSuccess() && response.HasData())
						{
							// 正常に格納
							groupPathResponseListData = (GroupPathResponseListData)response.ResultData;
							pcInfoData.OrganizationGroupPath = groupPathResponseListData.GroupPath;
						}
					}
					// InsIDが0以外ならば施設
					if (mcGroupResponseData.InsId != 0)
					{
						// webApiの呼び出し
						response = groupIF.GetGroupPath(mcGroupResponseData.InsId);
						if (response.IsSuccess() && response.HasData())
						{
							// 正常に格納
							groupPathResponseListData = (GroupPathResponseListData)response.ResultData;
							pcInfoData.InstitutionGroupPath = groupPathResponseListData.GroupPath;
						}
					}
				}
				return new NcResponse(true, 0, pcInfoData);
			}
			catch (Exception ex)
			{
				NcLogger.Error(method, "GetPcInfo() 処理の実行中に例外が発生。内容：{0}", ex.Message);
			}

			return new NcResponse(false, -450);
		}
		#endregion

		#region --- LapLink 情報 ---

		/// <summary>
		/// LapLink は有効か？
		/// </summary>
		/// <returns></returns>
		internal static NcResponse IsEnableLLOption()
		{
			// Wraps the LapLink option state as a BdBoolData; the call always reports success.
			bool isEnableOption = IsEnableOption(BlibDataManger.OptionName.LapLink);
			return new NcResponse(true, 0, new BdBoolData(isEnableOption));
		}
		#endregion

		#region Policy identfier
		/// <summary>
		/// 管理ポリシーID取得
		/// </summary>
		/// <returns></returns>
		internal static NcResponse GetManagePolicyID()
		{
			return new NcResponse(true, 0, new BdLongData(BlibDataManger.PolicyId));
		}

		/// <summary>
		/// 管理ポリシーのバージョン情報取得
		/// </summary>
		/// <returns></returns>
		internal static NcResponse GetManagePolicyInfo()
		{
			BdGenericList<BdStringData> response = new BdGenericList<BdStringData>();
			// The reply list is [policy ID as text, policy version].
			response.Add(new BdStringData(BlibDataManger.PolicyId.ToString()));
			response.Add(new BdStringData(BlibDataManger.PolicyVersion));
			return new NcResponse(true, 0, response);
		}
		#endregion

		#region --- 拡張情報 ---

		/// <summary>
		/// 機器の資産管理IDを取得
		/// </summary>
		/// <param name="machineIF"></param>
		/// <returns></returns>
		internal static long GetAssetNo(MachineIF machineIF)
		{
			BzResponse response = machineIF.GetSingleMcSimpleData(BzEnvironment.GetMyDeviceID());
			// Returns 0 as the failure value. Web errors are also passed to NotifyServerManager,
			// so IsEnableFlag(NotifyServer) reports them.
			if (response.IsError() || !response.HasData())
			{
				if (response.IsWebError())
				{
					NotifyServerManager.SetNotifyServerManager(response);
				}
				NcLogger.Error(MethodBase.GetCurrentMethod(),
					"GetAssetID() 資産管理IDを取得する処理に失敗。結果：{0}",
					response.StatusCode);
				return 0;
			}

			MachineSimpleResponseData sd = (MachineSimpleResponseData)response.ResultData;
			return sd.AssetNo;
		}

		#region --- 拡張情報の取得 ---

		/// <summary>
		/// 拡張情報取得要求(別スレッド開始)
		/// </summary>
		private static bool _isGetAssetReserveInfo { get; set; }
		/// <summary>
		/// Holds the result of the last successful fetch. It is reset to null each time a new fetch
		/// starts, so old data is never served during or after a failed fetch.
		/// </summary>
		private static NcResponse _assetInfoResponse { get; set; }

		internal static NcResponse ExecuteGetAssetReserveInfo()
		{
			// 戻り値を返してほしくない
			_assetInfoResponse = null;
			// The result is cleared and the flag is set before the thread starts, so a poller
			// never sees the flag down next to stale data.
			_isGetAssetReserveInfo = true;
			NcManager.RunThread("GetAssetReserveInfoBody", new ThreadStart(GetAssetReserveInfoBody));
			return new NcResponse(true, 0);
		}

		/// <summary>
		/// 拡張情報を取得する
		/// </summary>
		/// <returns></returns>
		internal static NcResponse GetAssetReserveInfo()
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			// Stays null while the fetch is still running or after it has failed. Callers should
			// wait until IsEnableFlag(GetAssetInfo) reports False before they call this.
			if (_assetInfoResponse == null)
			{
				NcLogger.Error(method, "GetAssetReserveInfo() 拡張情報のデータが存在しない。");
				return new NcResponse(false, -450);
			}

			return new NcResponse(true, 0, _assetInfoResponse.GetData());
		}

		/// <summary>
		/// 拡張情報を取得する
		/// </summary>
		private static void GetAssetReserveInfoBody()
		{
			MethodBase method = MethodBase.GetCurrentMethod();

			NcLogger.Trace(method, "GetAssetReserveInfo() 処理を開始。");

			try
			{
				MachineIF machineIF = new MachineIF();

				long assetNo = GetAssetNo(machineIF);
				// On this and the other early returns, _assetInfoResponse stays null, so
				// GetAssetReserveInfo answers -450.
				if (assetNo == 0)
				{
					NcLogger.Error(method, "GetAssetReserveInfo() 資産管理IDの取得に失敗。");
					return;
				}

				BzResponse response = machineIF.GetAssetInfoExData(assetNo);
				if (response == null || response.IsError() || !response.HasData())
				{
					if (response != null && response.IsWebError())
					{
						NotifyServerManager.SetNotifyServerManager(response);
					}
					NcLogger.Error(method, "GetAssetInfoExData() 資産拡張情報の取得に失敗。");
					return;
				}
				_assetInfoResponse = response.ToNcResponse();
				return;
			}
			catch (Exception ex)
			{
				NcLogger.Error(method, "GetAssetReserveInfo() 処理の実行中に例外が発生。内容：{0}", ex.Message);
			}
			finally
			{
				// Runs on every exit, including early returns and exceptions, so the running flag
				// always drops.
				_isGetAssetReserveInfo = false;
			}
		}
		#endregion

		#region --- 拡張情報の更新 ---

		/// <summary>
		/// 拡張情報更新要求(別スレッド開始)
		/// </summary>
		/// <param name="req"></param>
		/// <returns></returns>
		internal static NcResponse SetAssetInfoExData(NcRequest req)
		{
			MethodBase method = MethodBase.GetCurrentMethod();

			NcLogger.Trace(method, "SetAssetInfoExData() 処理を開始。");

			if (!req.HasData())
			{
				NcLogger.Error(method, "SetAssetInfoExData() 保存データが指定されていません。");
				return new NcResponse(false, -450);
			}
			BdGenericList<BdGenericList<AssetInfoExData>> setDataList = (BdGenericList<BdGenericList<AssetInfoExData>>)req.GetData();

			// Leaning-IF と競合を避ける為に、スレッドを開始して処理する
			NcManager.RunThread("SetAssetInfoThread", new ParameterizedThreadStart(SetAssetInfoExDataBody), (object)setDataList);
			return new NcResponse(true, 0);
		}

		#endregion

		#endregion
	}
}
