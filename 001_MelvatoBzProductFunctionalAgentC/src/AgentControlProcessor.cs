/*
 * Sends one agent operation order to a list of target machines on a pool of worker threads and
 * merges the per-machine outcomes into one response, optionally behind a modal progress dialog.
 * SendWithMonitor builds the dialog and starts a background thread that calls Send, while SendBody
 * starts the workers and tallies their results once they end. Each worker runs RunProcess, pulls
 * targets one at a time through Carry and hands each to RunProcessBody, which uses adapters built
 * from policy and cached per agent classification. StopProcess raises a shared stop flag that the
 * workers poll, and two seconds later it runs the forced-stop callbacks registered through
 * AddForcedStopCommunicationCB.
 */
namespace Melvato.BzProduct.Functional.AgentController
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Threading;
	using System.Windows.Forms;
	using Melvato.BzProduct.Common;
	using Melvato.Common;
	using Melvato.Net;
	using Melvato.Util;

	/// <summary>
	/// エージェント命令制御器です
	/// </summary>
	public class AgentControlProcessor : BzObject
	{
		/// <summary>
		/// Worker count used when the policy entry is absent or reading it throws.
		/// </summary>
		private const int DEFAULT_MULTIPLICITY = 10;

		/// <summary>背景送信処理用応答値</summary>
		private NcResponse bkgdResponse = null;

		/// <summary>ダイレクト監視用のフォームクラス</summary>
		private AcDirectMonitorForm acmForm = null;

		/// <summary>処理を中止する場合はこの変数にtrueをセットしてください。</summary>
		private volatile bool _isStopd;

		/// <summary>処理中であることを相手に伝えるための布石。処理中はtrue</summary>
		private volatile bool _isRunning;

		/// <summary>エージェント操作処理を強制停止する場合はこの変数にtrueをセットしてください。</summary>
		private volatile bool isDoForcedStopCommunication;

		/// <summary>フォームアクセス排他制御ロック</summary>
		private readonly object lockMonitorForm = new object();

		/// <summary>停止対象情報アクセス排他制御ロック</summary>
		private volatile object stopCBLock = new object();

		/// <summary>強制停止時に実行するインスタンスのリスト</summary>
		private List<ForcedStopCommunication> fscList = new List<ForcedStopCommunication>();

		/// <summary>エージェントリストへのアクセス排他制御ロック</summary>
		private readonly object aglistLock = new object();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AgentControlProcessor()
		{
			// Multiplicity is read from policy once here; its public setter can still change it
			// before a later send.
			this.Initialize();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		internal void Initialize()
		{
			try
			{
				this.Multiplicity = NcPolicy.GetValueAsInt("/BzProduct/AgentControlOptions/Multiplicity"
					, DEFAULT_MULTIPLICITY);
			}
			catch
			{
				this.Multiplicity = DEFAULT_MULTIPLICITY;
			}
		}

		/// <summary>
		/// エージェント並列数
		/// </summary>
		public int Multiplicity { get; set; }

		/// <summary>
		/// 送信リクエストデータからエージェント操作命令送出の多重度を取得します
		/// </summary>
		/// <param name="arData">命令種、命令行、送出先リスト</param>
		/// <returns>多重度</returns>
		private int GetMultiplicity(AgentRequestData arData)
		{
			// A positive ThreadInterval forces a single worker, so RunProcess, which sleeps only
			// between the targets one thread handles, spaces every send across the whole list.
			if (arData.Request.GetAttributeValueAsInt("ThreadInterval", 0) > 0)
			{
				return 1;
			}

			// Worker count is the smaller of target count and Multiplicity: 3 targets with
			// Multiplicity 10 give 3 threads, 25 targets give 10, and an empty list gives 0, so no
			// worker runs.
			if (arData.List.Count < this.Multiplicity)
			{
				return arData.List.Count;
			}
			else
			{
				return this.Multiplicity;
			}
		}

		/// <summary>
		/// エージェントに命令を送信します。
		/// 送信処理には、ダイレクト監視モニタが付属します。
		/// </summary>
		/// <param name="arData">命令種、命令行、送出先リスト</param>
		/// <param name="parentForm">親フォーム</param>
		/// <returns>結果応答</returns>
		public NcResponse SendWithMonitor(AgentRequestData arData, IWin32Window parentForm)
		{
			// Calls on one instance run one at a time, and the lock stays held while the dialog is
			// open, so a second caller waits until the first dialog closes.
			lock (this.lockMonitorForm)
			{
				MethodBase method = MethodBase.GetCurrentMethod();

				AgentRequest request = arData.Request;
				AgentInfoList list   = arData.List;

				// 画面破棄されているかもしれないので
				// エラーを無視しつつ既存のフォームを破棄する
				try
				{
					// Only one dialog is kept per processor, so the previous one is disposed
					// before a new one replaces it.
					if (this.acmForm != null)
					{
						this.acmForm.Dispose();
					}
				}
				catch (Exception)
				{
					// 何もしない
				}

				// 画面を生成する
				this.acmForm = new AcDirectMonitorForm();
				// The dialog's stop request goes straight to StopProcess, which sets the flag the
				// workers poll.
				this.acmForm.StopAgentControlProcess = this.StopProcess;

				// 自動終了の設定
				if (request.GetAttributeValueAsBool("MonitorScreenAutoClose"))
				{
					this.acmForm.IsAutoClose = true;
				}

				// One AgentResult per target, numbered 0, 1, 2… in list order, gives the dialog
				// its rows before any worker reports.
				List<AgentResult> agrList = new List<AgentResult>();
				int num = 0;
				foreach (AgentInfo aginfo in list)
				{
					AgentResult agr = new AgentResult(num++, aginfo);
					agrList.Add(agr);
				}

				this.acmForm.AgentResultList = agrList;
				this.acmForm.ProcessName = AgentController.GetOrderProcessName(request.OrderCode);

				// 送信処理を開始する
				this.RunBackgroundSend(arData);

				// Sending was started before the dialog opens because ShowDialog blocks until
				// BackgroundSendThread calls Exit; bkgdResponse is assigned before that call, so
				// the value returned after the dialog closes is the finished result.
				if (parentForm == null || parentForm.Handle == System.IntPtr.Zero)
				{
					this.acmForm.StartPosition = FormStartPosition.CenterScreen;
				}

				// ダイアログ表示
				this.acmForm.ShowDialog(parentForm);

				// 背景送信処理応答値を返します
				return this.bkgdResponse;
			}
		}

		/// <summary>
		/// エージェントに命令を送信する本体を実行します
		/// </summary>
		/// <param name="arData">命令種、命令行、送出先リスト</param>
		private void RunBackgroundSend(AgentRequestData arData)
		{
			// バックグラウンド送信処理を実行する。
			NcManager.RunThread("BackgroundSend", this.BackgroundSendThread, arData);
		}

		/// <summary>
		/// ダイレクト監視モニタ実行ファイル用の更新
		/// </summary>
		/// <param name="aginfo">エージェント情報</param>
		private void UpdateMonitor(AgentInfo aginfo)
		{
			// Workers call this for every target; without a live dialog, as in a plain Send call,
			// it does nothing.
			if (aginfo == null || this.acmForm == null || this.acmForm.IsDisposed)
			{
				return;
			}

			// Completion is a bit combined with Success or Failure, so it is tested by masking:
			// Completion|Success and Completion|Failure both count as finished, while a bare
			// Failure only refreshes the row.
			if ((aginfo.GetState() & AgentInfo.RunState.Completion) == AgentInfo.RunState.Completion)
			{
				this.acmForm.ProgressUpdateAndCompleted(aginfo);
			}
			else
			{
				this.acmForm.ReView(aginfo);
			}
		}

		/// <summary>
		/// ダイレクト監視モニタ実行ファイル用の更新
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">引数</param>
		[Obsolete("ブリッジする必要がそもそもありません。プロセッサーから直接画面フォームへ通知を行う方が効率的です。")]
		private void OnProgressCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// An AgentResult sender is reported as completed as it stands; an AgentInfo sender
			// also has its progress updated first.
			if (sender == null || this.acmForm == null || this.acmForm.IsDisposed)
			{
				return;
			}

			if (sender is AgentResult)
			{
				this.acmForm.ProgressCompleted((AgentResult)sender);
			}
			else if (sender is AgentInfo)
			{
				this.acmForm.ProgressUpdateAndCompleted((AgentInfo)sender);
			}
		}

		/// <summary>
		/// 背景送信処理本体
		/// </summary>
		/// <param name="arData">命令種、命令行、送出先リスト</param>
		private void BackgroundSendThread(object arData)
		{
			// Sleeps 200 ms before sending and 300 ms after, then closes the dialog; bkgdResponse
			// must be set before Exit so SendWithMonitor returns it.
			Thread.Sleep(200);
			this.bkgdResponse = this.Send((AgentRequestData)arData);
			Thread.Sleep(300);
			if (this.acmForm != null)
			{
				this.acmForm.Exit();
			}
		}

		/// <summary>
		/// エージェントに命令を送信します。
		/// </summary>
		/// <param name="arData">命令種、命令行、送出先リスト</param>
		/// <returns>結果応答</returns>
		public NcResponse Send(AgentRequestData arData)
		{
			// BdBoolData only fills the type parameter; with a null result list no response data
			// is collected.
			return Send<BdBoolData>(arData, null);
		}

		/// <summary>
		/// エージェントに命令を送信します。
		/// </summary>
		/// <param name="arData">命令種、命令行、送出先リスト</param>
		/// <param name="resultList">結果リスト</param>
		/// <returns>結果応答</returns>
		public NcResponse Send<T>(AgentRequestData arData, BdGenericList<T> resultList) where T : BzBaseData
		{
			// The failed machine IDs go into a fresh list the caller never sees.
			return this.Send(arData, resultList, new List<string>());
		}

		/// <summary>
		/// エージェントに命令を送信します。
		/// </summary>
		/// <typeparam name="T">BzBaseDataを継承しているもの</typeparam>
		/// <param name="arData">命令種、命令行、送出先リスト</param>
		/// <param name="resultList">結果リスト</param>
		/// <param name="failMcIdList">失敗した装置のIDリスト</param>
		/// <returns>結果応答</returns>
		public NcResponse Send<T>(AgentRequestData arData, BdGenericList<T> resultList, List<string> failMcIdList) where T : BzBaseData
		{
			try
			{
				return this.SendBody(arData, resultList, failMcIdList);
			}
			catch (Exception e)
			{
				// Any exception escaping SendBody becomes a failed response here instead of
				// reaching the caller.
				NcLogger.WriteException("[AgCtrl] 命令送信機構で致命的なエラー発生", e);
				return new NcResponse(false, "続行不可能なエラーが発生しました。");
			}
		}

		/// <summary>
		/// エージェントに命令を送信する本体を実行します
		/// </summary>
		/// <typeparam name="T">BzBaseDataを継承しているもの</typeparam>
		/// <param name="arData">命令種、命令行、送出先リスト</param>
		/// <param name="resultList">結果リスト</param>
		/// <param name="failMcIdList">失敗した装置のIDリスト</param>
		/// <returns>結果応答</returns>
		private NcResponse SendBody<T>(AgentRequestData arData, BdGenericList<T> resultList, List<string> failMcIdList) where T : BzBaseData
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			NcLogger.Trace(method, "[AgAdp] エージェント命令送信：Order={0}, {1}台", arData.Request.OrderCode, arData.TargetCount);

			AgentRequest request   = arData.Request;
			AgentInfoList list     = arData.List;
			int          multiplic = this.GetMultiplicity(arData);

			NcLogger.Trace(method, "[AgAdp] multiNum={0}", multiplic);

			// One slot per worker.
			Thread[] thrs = new Thread[multiplic];

			// Flags are reset per send, so a stop left over from an earlier run does not cancel
			// this one.
			this._isStopd = false;
			this._isRunning = true;

			// 当モジュールではスレッド処理を行います
			// ここから
			for (int i = 0; i < multiplic; i++)
			{
				// Every worker gets its own AgState holding the same request and the same shared
				// list; threads are named AgentCtrl#01, AgentCtrl#02 and so on.
				thrs[i] = NcManager.RunThread(StringUtil.Format("AgentCtrl#{0:D2}", i + 1), this.RunProcess, new AgState(request, list));
			}

			// Waits for each thread in turn by spinning with Sleep(0); once a stop is requested
			// the wait ends at once, so tallying can start while workers are still finishing their
			// current target.
			for (int i = 0; i < multiplic && !this._isStopd; i++)
			{
				if (thrs[i] == null)
				{
					continue;
				}

				while (thrs[i].IsAlive && !this._isStopd)
				{
					Thread.Sleep(0);
				}
			}

			// IsRunning reports false from here, before results are counted.
			this._isRunning = false;
			// ここまで

			// スレッド処理後
			// ============================================================================
			int succC = 0;
			int failC = 0;

			foreach (AgentInfo aginfo in list)
			{
				// After a stop, targets never picked up (NotSend or Standby) are marked Cancel
				// with a failure response, so every target counts as either success or failure
				// below.
				if (aginfo.Response == null && this._isStopd)
				{
					AgentInfo.RunState state = aginfo.GetState();

					if (state == AgentInfo.RunState.NotSend || state == AgentInfo.RunState.Standby)
					{
						// キャンセル時ステートにセット
						aginfo.SetState(AgentInfo.RunState.Cancel);
						aginfo.Response = new NcResponse(false, 0, "キャンセル");

						// 進捗画面に反映
						this.UpdateMonitor(aginfo);
					}
				}

				// A missing response counts as a failure and its machine ID is added to
				// failMcIdList.
				if (aginfo.Response != null && aginfo.Response.IsSuccess())
				{
					succC++;
				}
				else
				{
					failMcIdList.Add(aginfo.MachineID);
					failC++;
				}
			}

			NcResponse rtst = null;

			// With exactly one target, that target's own response is returned, or a failure
			// response if it has none.
			if (arData.TargetCount == 1)
			{
				// 送出先が1台の場合は、そのままレスポンスを送ります
				// （メッセージだけ内容を変更する）
				rtst = arData.List[0].Response;

				if (rtst == null)
				{
					rtst = new NcResponse(false, "返信データがありません。");
					NcLogger.Warning(method, "[AgAdp] 返信データが無い  {0}({1})", arData.List[0].MachineName, arData.List[0].MachineID);
				}

				// When a result list is given and the response carries data, the data is appended
				// and the response rebuilt with count 1 and message MCN-8091, keeping the original
				// success flag.
				if (resultList != null && rtst.HasData())
				{
					resultList.AddData((T)rtst.GetData());
					rtst = new NcResponse(rtst.IsSuccess(), 1, NcMessage.GetMessage("MCN-8091"), resultList);
				}
			}
			else
			{
				// データを収集する
				if (resultList != null)
				{
					// Data from every target that returned any is collected, in list order;
					// targets without a response are logged and skipped.
					foreach (AgentInfo aginfo in list)
					{
						if (aginfo.Response == null)
						{
							NcLogger.Warning(method, "[AgAdp] 返信データが無い  {0}({1})", aginfo.MachineName, aginfo.MachineID);
						}
						else if (aginfo.Response.HasData())
						{
							resultList.AddData((T)aginfo.Response.GetData());
						}
					}
				}

				if (resultList == null)
				{
					NcLogger.Trace(method, "resultList == null");
				}

				// With 5 targets: 5 successes give a success response with count 5 (MCN-8064), 3
				// successes and 2 failures give failure with count 3 (MCN-8065), and 0 successes
				// give failure with count 0 (MCN-8066). An empty list also ends up in the first
				// branch.
				if (failC <= 0)
				{
					// 送信台数と成功台数が同じ場合
					NcLogger.Trace(method, "[AgAdp] 全て成功");
					rtst = new NcResponse(true, succC, NcMessage.GetMessage("MCN-8064"), resultList);
				}
				else if (succC > 0)
				{
					// 送信台数より成功台数の方が少ない場合
					NcLogger.Trace(method, "[AgAdp] 一部失敗");
					rtst = new NcResponse(false, succC, NcMessage.GetMessage("MCN-8065"), resultList);
				}
				else
				{
					NcLogger.Trace(method, "[AgAdp] 全て失敗");
					rtst = new NcResponse(false, succC, NcMessage.GetMessage("MCN-8066"), resultList);
				}

				// Adds one line per machine, "name : message", using MCN-8092 when the response is
				// missing or carries no message.
				foreach (AgentInfo agi in list)
				{
					if (agi.Response != null && agi.Response.HasMessage())
					{
						rtst.AddMessage(StringUtil.Format("{0} : {1}", agi.MachineName, agi.Response.GetMessage(" ")));
					}
					else
					{
						rtst.AddMessage(StringUtil.Format("{0} : {1}", agi.MachineName, NcMessage.GetMessage("MCN-8092")));
					}
				}
			}

			return rtst;
		}

		/// <summary>
		/// エージェントに命令を送信する途中に停止するかを返します。
		/// </summary>
		public bool IsStopd
		{
			// Reflects the flag StopProcess sets; it stays true until the next SendBody resets it.
			get { return this._isStopd; }
		}

		/// <summary>
		/// エージェントに命令を送出する処理
		/// </summary>
		/// <param name="obj">スレッドへ渡す引数群</param>
		private void RunProcess(object obj)
		{
			NcLogger.ValidDebug();
			MethodBase method = MethodBase.GetCurrentMethod();

			AgentRequest request  = ((AgState)obj).AgRequest;
			// Each worker clears the forced-stop callback list and the forced-stop flag before it
			// takes its first target.
			AgentInfoList list    = ((AgState)obj).AgList;

			// ForcedStopCommunicationインスタンスリストをクリアする
			this.ClearFSC();

			// 送信間隔
			int? sendInterval = null;
			// ThreadInterval is read when the first target is handled and no sleep comes before
			// it; each later target this thread takes waits that many units first, so with a value
			// of 1000 and 3 targets the sends start at about 0, 1000 and 2000 plus processing
			// time.
			AgentInfo aginfo = null;
			// Carry returns null only when no target is still waiting to be sent, which ends this
			// worker.
			while ((aginfo = this.Carry(list)) != null)
			{
				// After a stop, the worker keeps draining the list but marks each target it takes
				// as cancelled without sending, so no target is left without a response.
				if (this._isStopd)
				{
					aginfo.SetState(AgentInfo.RunState.Cancel);
					aginfo.Response = new NcResponse(false, 0, "キャンセル");
				}
				else
				{
					if (!sendInterval.HasValue)
					{
						try
						{
							// A ThreadInterval value that cannot be read counts as 0, meaning no
							// delay.
							sendInterval = request.GetAttributeValueAsInt("ThreadInterval", 0);
						}
						catch
						{
							sendInterval = 0;
						}
					}
					else if (sendInterval.Value > 0)
					{
						ThreadUtil.Sleep(sendInterval.Value);
					}

					try
					{
						NcLogger.Information(method, "[AgAdp] RunProcessBody エージェント={0}に対して処理を開始します。", aginfo.MachineName);
						// エージェント処理実行
						this.RunProcessBody(request, aginfo);
					}
					catch (Exception e)
					{
						// A failure here affects only this target; the worker goes on to the next
						// one.
						NcLogger.WriteException("エージェント命令送信エラー", e);
						aginfo.SetState(AgentInfo.RunState.Failure);
						aginfo.Response = new NcResponse(false, 0, string.Format("クライアント：{0}に対して命令送信に失敗しました", aginfo.MachineName));
					}
				}

				this.UpdateMonitor(aginfo);
			}

			NcLogger.Trace(method, "[AgAdp] 対象エージェントが無くなったので終了");
		}
		
		/// <summary>
		/// エージェントに依存しないエージェント操作命令を送出する処理
		/// </summary>
		/// <param name="agreq">命令種、命令行</param>
		/// <param name="aginfo">送出先情報</param>
		private void RunProcessBody(AgentRequest agreq, AgentInfo aginfo)
		{
			// Codes below 2000 are sent to the single adapter chosen by the target's
			// classification; codes of 2000 and above go through the target's connection list.
			if (agreq.OrderCode < 2000)
			{
				// 個別エージェント操作命令
				NcResponse response = this.RunAdapter(agreq, aginfo);

				aginfo.Response = response;
				// A null response is recorded as Completion|Failure.
				aginfo.SetState(AgentInfo.RunState.Completion | (response != null && response.IsSuccess() ? AgentInfo.RunState.Success : AgentInfo.RunState.Failure));
			}
			else
			{
				// エージェント操作命令

				// 送信先のエージェント一覧
				List<ConnectionInfo> cnList = aginfo.MakeConnectionList();
				// A target with no connections fails without the Completion bit, so the dialog
				// only refreshes its row.
				if (cnList.Count <= 0)
				{
					aginfo.Response = new NcResponse(false, "接続先情報が設定されていません。");
					aginfo.SetState(AgentInfo.RunState.Failure);
					return;
				}

				// それぞれのエージェントの編集区分が異なっているかをチェックする
				bool diffNum = false;
				// diffNum becomes true when any connection's Supplement2 differs from the first
				// one's; it decides below whether code-10 responses are gathered or taken at once.
				int pivot = cnList[0].Supplement2;
				foreach (ConnectionInfo cninfo in cnList)
				{
					if (pivot != cninfo.Supplement2)
					{
						diffNum = true;
					}
				}

				NcResponse errResponse = null;
				// Connections are tried in order, each through the adapter for its own Supplement
				// classification, until one succeeds or a code-10 response ends the loop.
				foreach (ConnectionInfo cninfo in cnList)
				{
					// 命令操作は相手先に対してのみ可能
					if (this.IsOneself(cninfo))
					{
						// One connection that resolves to this machine fails the whole target,
						// even if earlier connections were already tried.
						aginfo.Response = new NcResponse(false, "本PCへの操作はできません。");
						aginfo.SetState(AgentInfo.RunState.Failure);
						return;
					}

					// 送信先アダプタ
					AgentControlAdapter adp = GetAgentControlAdapter((AgentInfo.AgentClassification)cninfo.Supplement);

					// それぞれの情報を管理する
					aginfo.ConnectedTarget = cninfo;

					// 送信状態を反映する
					this.UpdateMonitor(aginfo);

					// 送信する
					NcResponse response = adp.Send(this, agreq, aginfo, cninfo);

					// 送信先が成功したとき
					if (response.IsSuccess())
					{
						// The first successful connection settles the target; the rest are not
						// tried.
						aginfo.Response = response;
						break;
					}

                    // 送信先でエラーでないと判定されたとき
                    if (response.InternalDecisionCode == 10)
                    {
						// With mixed Supplement2 values, every code-10 response is merged into
						// errResponse (the first is kept and later messages appended) and the next
						// connection is tried. With uniform values, the first code-10 response
						// ends the loop, merged into any earlier one.
						if (diffNum)
						{
							// まずはどっちでもいいのでerrResponseをセットしてみる
							if (errResponse == null)
							{
								errResponse = response;
							}
							else
							{
								errResponse.AddMessage(response.GetMessage(""));
							}
						}
						else
						{
							if (errResponse == null)
							{
								aginfo.Response = response;
								break;
							}
							else
							{
								errResponse.AddMessage(response.GetMessage(""));

								// 管理マシンの受け皿
								aginfo.Response = errResponse;
								break;
							}
						}
                    }
                    else
                    {
                        // Any other failure is recorded and the next connection is tried; the last
                        // such response stands unless a later connection replaces it.
                        aginfo.Response = response;

						// 停止された場合はキャンセルで終了します
						if (this._isStopd)
						{
							aginfo.SetState(AgentInfo.RunState.Cancel);
							aginfo.Response = new NcResponse(false, 0, "キャンセル");
							return;
						}
                    }
				}

				// ステートは送信結果で変化します
				if (aginfo.Response == null)
				{
					// A response can still be null here only when every connection gave code 10
					// with mixed Supplement2 values, so the merged errResponse is used.
					if (errResponse != null)
					{
						aginfo.Response = errResponse;
					}
					else
					{
						// ここには来ないと思いますが、
						// 万が一Nullが残った場合は、ダミーを入れる
						aginfo.Response = new NcResponse(false, "");
					}
				}

				// Final state is Completion plus Success or Failure, taken from whichever response
				// was kept.
				aginfo.SetState(AgentInfo.RunState.Completion | (aginfo.Response != null && aginfo.Response.IsSuccess() ? AgentInfo.RunState.Success : AgentInfo.RunState.Failure));
			}
		}

		/// <summary>
		/// 送信先が自分自身か
		/// </summary>
		/// <param name="cninfo">接続先情報</param>
		/// <returns>自分自身の場合true</returns>
		private bool IsOneself(ConnectionInfo cninfo)
		{
			MethodBase method = MethodBase.GetCurrentMethod();

			// Policy RefuseOrderToOneself defaults to true; when it is false no connection counts
			// as this machine.
			if (!NcPolicy.GetValueAsBool("/BzProduct/AgentControlOptions/RefuseOrderToOneself", true))
			{
				return false;
			}

			// A connection without a host name is never treated as this machine.
			if (cninfo == null || StringUtil.IsNull(cninfo.HostName))
			{
				return false;
			}

			try
			{
				if (OsInformation.IsOneself(cninfo.HostName))
				{
					NcLogger.Information(method, "[AgCtrl] 自分へは命令送信できません。(HostName={0})", cninfo.HostName);
					return true;
				}
			}
			catch (Exception e)
			{
				// A failure in the check is logged and treated as "not this machine", so sending
				// goes ahead; the stack trace is written only when trace logging is on.
				NcLogger.Warning(method, "[AgCtrl] 自分チェックエラー：{0}", e.Message);
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException(e);
				}
			}

			return false;
		}

		/// <summary>
		/// 命令行をエージェント命令に対応したアダプタに引き渡します。
		/// </summary>
		/// <param name="agreq">命令種、命令行</param>
		/// <param name="aginfo">送出先情報</param>
		/// <returns>結果応答</returns>
		private NcResponse RunAdapter(AgentRequest agreq, AgentInfo aginfo)
		{
			// 1001 is a ping, 1002 a power-on and 1101 a script run, for any classification; any
			// other code below 2000 goes to adp.Send only for the one classification tested below
			// and fails for all others.
			AgentControlAdapter adp = GetAgentControlAdapter(aginfo);

			if (agreq.OrderCode == 1001)
			{
				// 生存確認命令
				return adp.Ping(aginfo);
			}
			else if (agreq.OrderCode == 1002)
			{
				// Wake On Lan命令
				return adp.PowerOn(aginfo);
			}
			else if (agreq.OrderCode == 1101)
			{
				// スクリプト実行
				return adp.RunScript(this, agreq, aginfo);
			}
			else if (aginfo.Classification == AgentInfo.AgentClassification.VPro)
			{
				// スクリプト型「以外の」個別固有エージェント操作命令
				return adp.Send(this, agreq, aginfo, null);
			}
			else
			{
				// それ以外
				return new NcResponse(false, "無効な命令です。");
			}
		}

		/// <summary>
		/// 送信処理を停止します。
		/// </summary>
		public void StopProcess()
		{
			NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "停止処理の開始");

			// The flag takes effect at once for workers; forced-stop callbacks run on a separate
			// thread so the caller, such as the dialog, is not held for the two-second wait.
			this._isStopd = true;

			NcManager.RunThread("StopProcess", this.StopFSC);
		}

		/// <summary>
		/// 強制キャンセル動作をします。
		/// </summary>
		private void StopFSC()
		{
			NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "2秒後にエージェント操作処理の強制キャンセルを実行します・・・");

			// 停止直後にCancel状態を表現するために間を開ける
			Melvato.Util.ThreadUtil.Sleep(2000);

			// Callbacks run two seconds after the stop, so targets can first show up as cancelled.
			this.DoForcedStopCommunication();
		}

		/// <summary>
		/// エージェント操作命令送出処理を行っているかどうかを返します
		/// </summary>
		/// <returns>処理中はtrue</returns>
		public bool IsRunning()
		{
			return this._isRunning;
		}

		/// <summary>
		/// 強制停止処理用インスタンスのリストをクリアする
		/// </summary>
		private void ClearFSC()
		{
			// Clearing happens under the same lock that DoForcedStopCommunication holds, so it
			// cannot run while callbacks are being invoked.
			lock (this.stopCBLock)
			{
				// インスタンスリストクリア
				this.fscList.Clear();
				// 強制停止状態を解除
				this.isDoForcedStopCommunication = false;
			}
		}

		/// <summary>
		/// 強制停止処理用インスタンスを追加する
		/// </summary>
		/// <param name="fsc">強制停止処理用インスタンス</param>
		public void AddForcedStopCommunicationCB(ForcedStopCommunication fsc)
		{
			// Once forced stop has run, a new callback is invoked at once on the caller's thread
			// instead of being queued, and its exception is logged.
			if (this.isDoForcedStopCommunication)
			{
				// 既に強制停止動作済みなら追加せず、その場で強制停止動作中に行う処理を実行する
				try
				{
					fsc.Invoke();
				}
				catch(Exception e)
				{
					NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "強制停止中のエラー:{0}", e.Message);
				}
			}
			else
			{
				lock (this.stopCBLock)
				{
					this.fscList.Add(fsc);
				}
			}
		}

		/// <summary>
		/// 強制停止中に行う処理を実行する
		/// </summary>
		private void DoForcedStopCommunication()
		{
			MethodBase method = MethodBase.GetCurrentMethod();

			// The flag is set before the callbacks run, so registrations that see it afterwards
			// invoke their callback directly; one callback failing does not stop the others, and
			// they run in registration order.
			lock (this.stopCBLock)
			{
				NcLogger.Information(method, "エージェント操作処理の強制キャンセルを実行します。");

				// 強制停止動作に入った
				this.isDoForcedStopCommunication = true;

				// 強制停止動作に入った時点までに登録済みのインスタンスが元になる
				foreach (ForcedStopCommunication fsc in this.fscList)
				{
					try
					{
						fsc.Invoke();
					}
					catch (Exception e)
					{
						NcLogger.Warning(method, "強制停止中のエラー:{0}", e.Message);
					}
				}

				NcLogger.Information(method, "エージェント操作処理の強制キャンセルを完了しました。");
			}
		}

		/// <summary>
		/// アダプターキャッシュ
		/// </summary>
		private static Dictionary<string, AgentControlAdapter> adpCache = new Dictionary<string, AgentControlAdapter>();

		/// <summary>アダプターキャッシュ存在チェック排他制御ロック</summary>
		private static volatile object getAgctrlAdpLock = new object();

		/// <summary>
		/// エージェント操作命令のnebula.policy制御定義に対応したアダプターを返します。
		/// </summary>
		/// <param name="aginfo">送出先情報</param>
		/// <returns>アダプター</returns>
		internal static AgentControlAdapter GetAgentControlAdapter(AgentInfo aginfo)
		{
			return GetAgentControlAdapter(aginfo.Classification);
		}

		/// <summary>
		/// エージェント操作命令のnebula.policy制御定義に対応したアダプターを返します。
		/// </summary>
		/// <param name="acf">エージェントの種類</param>
		/// <returns>アダプター</returns>
		internal static AgentControlAdapter GetAgentControlAdapter(AgentInfo.AgentClassification acf)
		{
			// EMPTY is treated as Auto, so both share one cached adapter and the adapter gets Auto
			// as its classification.
			if (acf == AgentInfo.AgentClassification.EMPTY)
			{
				acf = AgentInfo.AgentClassification.Auto;
			}

			// The cache key is the numeric enum value as text, matching the policy attribute
			// "code".
			string acfCode = ((int)acf).ToString();

			// Unlocked fast path; the locked block below checks again so only one adapter is built
			// per key.
			if (adpCache.ContainsKey(acfCode))
			{
				return adpCache[acfCode];
			}

			lock (getAgctrlAdpLock)
			{
				// double check
				if (adpCache.ContainsKey(acfCode))
				{
					return adpCache[acfCode];
				}

				// Policy設定からアダプターのクラス名とアセンブリ名を取得する
				string adpName = NcPolicy.GetAttributeValue("/BzProduct/AgentControlAdapterList/Adapter", "code", acfCode, "class");
				// The "class" attribute gives the class name and the element value gives the
				// assembly name for the Adapter element whose code matches.
				string asmName = NcPolicy.GetValue("/BzProduct/AgentControlAdapterList/Adapter", "code", acfCode);

				// A missing class name throws AbnormalEndException 58, which the Send wrapper or a
				// worker turns into a failure response.
				if (adpName == null)
				{
					throw new AbnormalEndException(58, StringUtil.Format("ポリシー定義({0},{1}={2})に不備があります。", "/BzProduct/AgentControlAdapterList/Adapter", "code", acfCode));
				}

				AgentControlAdapter adp = (AgentControlAdapter)NcManager.NewInstance(asmName, adpName);
				adp.Classification = acf;

				// キャッシュに登録する
				try
				{
					// If adding to the cache fails, the new adapter is still returned and used for
					// this call.
					adpCache.Add(acfCode, adp);
				}
				catch(Exception)
				{
					// キャッシュに登録するのに失敗しても致命的ではない
				}

				return adp;
			}
		}

		/// <summary>
		/// エージェントリスト情報から
		/// 未送信のクライアントを返す
		/// </summary>
		/// <param name="aginfoList">エージェント情報</param>
		/// <returns>エージェント情報</returns>
		private AgentInfo Carry(AgentInfoList aginfoList)
		{
			// The lock makes the scan and CanCarry check run for one worker at a time.
			lock (this.aglistLock)
			{
				bool full = true;

				// If nothing is carryable but some target is still NotSend, the scan repeats while
				// holding the lock; null is returned only once no entry remains in NotSend.
				while (full)
				{
					// 送信可能なものを探す
					foreach (AgentInfo aginfo in aginfoList)
					{
						if (aginfo.CanCarry())
						{
							return aginfo;
						}
					}

					// 送信可能な物が無い場合はすべて送信済みなのか確認する
					full = false;
					foreach (AgentInfo aginfo in aginfoList)
					{
						if (aginfo.GetState() == AgentInfo.RunState.NotSend)
						{
							full = true;
							break;
						}
					}
				}

				return null;
			}
		}

		/// <summary>
		/// 進捗状況表示画面を表示する
		/// </summary>
		[Obsolete("基本的に使用しないでください。いずれ廃止します。")]
		public void ShowAcmForm()
		{
			// Shows the dialog from the last SendWithMonitor call again, with no owner window.
			this.acmForm.ShowDialog();
		}

		/// <summary>
		/// パラメータキャリア
		/// </summary>
		private class AgState
		{
			/// <summary>
			/// パラメータキャリア
			/// </summary>
			/// <param name="r">要求</param>
			/// <param name="l">対象リスト</param>
			public AgState(AgentRequest r, AgentInfoList l)
			{
				// Bundles request and target list because the thread entry point takes one object.
				this.AgRequest = r;
				this.AgList    = l;
			}

			/// <summary>
			/// 要求取得・設定
			/// </summary>
			public AgentRequest AgRequest { get; set; }

			/// <summary>
			/// 対象リスト
			/// </summary>
			public AgentInfoList AgList { get; set; }
		}
	}
}
