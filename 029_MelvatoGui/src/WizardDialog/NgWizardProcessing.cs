/*
 * Runs a wizard's setup steps. For each panel the manager lists that qualifies, it calls the
 * panel's DoProcessing with this object and stops at the first panel that reports failure,
 * recording the outcome in Result. DoProcessing runs on the caller's thread; DoProcessingOnPanel
 * runs on a worker thread, and isRunDialogMode then decides which panels qualify and whether
 * progress goes to the panel and dialog. Panels share inputs through the keyed parameter
 * dictionary and report back through the message lists. The manager must be set before either run.
 */
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Text;

using Melvato.Gui.Dialog;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Gui.WizardDialog
{
	public class NgWizardProcessing
	{
		private Melvato.Gui.WizardDialog.NgWizardManager wzdManager;
		protected Melvato.Gui.WizardDialog.NgWizardDialog wzdDialog;
		private Melvato.Gui.WizardDialog.WsProcessingPanel wpPanel;

		//--------------------------------------
		private System.Threading.Thread runProcessingThread = null;
		public System.Threading.Thread RunProcessingThread {
			set { runProcessingThread = value; }
			get { return runProcessingThread; }
		}
		//--------------------------------------
		internal bool enableDetailMessageflg = false;

		/// <summary>
		/// Every run method sets this first; it decides panel selection and all progress reporting.
		/// </summary>
		protected bool isRunDialogMode = true;
		//セットアップ処理実行の為の共通パラメータ←以後DBアクセスが無くなった場合などはこれにこだわる必要はないかも
		protected Dictionary<string, object> setupParameters = new Dictionary<string, object>();
		//--------------------------------------
		public NgWizardProcessing()
		{
			Result = ProcessResult.None; //最初の値は「実行していない」(2008.09.08)
		}

		/// <summary>
		/// The setter replaces the dictionary itself, so later EntryParameter calls write into the
		/// caller's instance.
		/// </summary>
		public Dictionary<string, object> Parameters {
			set { setupParameters = value; }
			get { return setupParameters; }
		}

		public void EntryParameters(Dictionary<string, object> sp) {
			foreach(string k in sp.Keys) {
				EntryParameter(k, sp[k]);
			}
		}

		public bool HasParameter(string key) {
			return setupParameters.ContainsKey(key);
		}

		/// <summary>
		/// Remove then Add overwrites a repeated key instead of throwing; a null key throws from
		/// ContainsKey.
		/// </summary>
		public void EntryParameter(string key, object value) {
			RemoveParameter(key);
			setupParameters.Add(key, value);
		}

		public void RemoveParameter(string key) {
			if(HasParameter(key)) {
				setupParameters.Remove(key);
			}
		}

		/// <summary>
		/// Returns null both for a missing key and for a stored null.
		/// </summary>
		public object GetParameter(string key) {
			if(!HasParameter(key)) {
				return null;
			}
			return setupParameters[key];
		}
		//--------------------------------------
		internal void SetWizardDialog(Melvato.Gui.WizardDialog.NgWizardDialog dlg) 
		{
			wzdDialog = dlg;
		}

		internal void SetProcessingPanel(Melvato.Gui.WizardDialog.WsProcessingPanel p) 
		{
			wpPanel = p;
		}

		internal void SetWizardManager(Melvato.Gui.WizardDialog.NgWizardManager mgr) 
		{
			wzdManager = mgr;
		}
		//--------------------------------------
		public void DoProcessing() {//ダイアログから起動しない場合
			isRunDialogMode = false;
			DoProcessingBody();
		}
		/// <summary>
		/// The total is set first so the panel's progress is sized before the worker starts
		/// counting up.
		/// </summary>
		public void DoProcessingOnPanel() {
			isRunDialogMode = true;
			int cnt = GetProcessTotalCount();
			SetTotalCount(cnt);
			this.runProcessingThread = NcManager.RunThread("WizardProcess", new System.Threading.ThreadStart(this.DoProcessingBody));
		}
		/// <summary>
		/// Each qualifying panel goes CurrentlyRunning, runs, then BeenRxecuted with Result
		/// NormalityEnd. A false return sets AbnormalityEnd and stops, leaving that panel at
		/// CurrentlyRunning. For example, panels A (ok), B (status None), C (fails) leave A
		/// executed, B untouched and Result AbnormalityEnd. If no panel qualifies, Result stays
		/// Running. The finally pairs StopProcessed with StartProcessing. Termination runs outside
		/// the try, so its exceptions escape.
		/// </summary>
		protected virtual void DoProcessingBody() {
			MethodBase org = System.Reflection.MethodBase.GetCurrentMethod();
			NcLogger.Trace(org, "DoProcessingBody開始");
			Result = ProcessResult.Running;
			try {
				GuiUtil.StartProcessing(this.wzdDialog);
				List<NgWizardSetupPanel> l = this.wzdManager.GetAllSetupPanelList();
				NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod()
						, "処理対象の候補パネル数={0}", l.Count);
				foreach(NgWizardSetupPanel p in l) {
					if(!IsMustProcessPanel(p)) {
						NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod()
							, " 実行しなければならないパネルでないので無視、パネル名={0}", p.PanelName);
						continue; //処理対象外のパネルなので無視する 
					}
					p.ProcessStatus = NgWizardSetupPanel.ProcessStatusEnumeration.CurrentlyRunning;
					NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod()
							, "パネル名={0}の実行を開始", p.PanelName);
					bool isOkEnd = p.DoProcessing(this);
					NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod()
							, "パネル名={0}の実行が完了", p.PanelName);
					if(!isOkEnd) { //処理中に異常終了した場合
						Result = ProcessResult.AbnormalityEnd; //最初から決まっていた
						break;
					}
					p.ProcessStatus = NgWizardSetupPanel.ProcessStatusEnumeration.BeenRxecuted; //処理パネルが、終了しているか否かは実際のDBのセットアップ状態を調べなければならない
					Result = ProcessResult.NormalityEnd; //最初から決まっていた
				}
			} catch(Exception ex) {
				// In SilentMode the error is shown in a message box; in other modes it is only
				// logged.
				if(this.wzdManager.WizardRunMode == NgWizardManager.RunMode.SilentMode) {
					NgMessageBox.ShowErrorMessage(
						StringUtil.Format(NcMessage.GetMessage("NNW-4024"), ex.Message)
						, NcMessage.GetMessage("NNW-4025"));
				} else {
					NcLogger.Error(org, StringUtil.Format("実行中に致命的なエラーが発生しました。\nメッセージを確認し再処理を行ってください。\n詳細：{0}", ex.Message));
				}
				Result = ProcessResult.AbnormalityEnd;
			} finally {
				GuiUtil.StopProcessed();
			}
			Termination();
			NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "DoProcessingBody終了");
		}
		//--------------------------------------
		protected virtual int GetProcessTotalCount() {
			int ret = 0;

			List<NgWizardSetupPanel> l = this.wzdManager.GetAllSetupPanelList();
			foreach(NgWizardSetupPanel p in l) {
				if (!IsMustProcessPanel(p)) continue; //処理対象外のパネルなので無視する 
				int cnt = p.PracticeStepCount;
				ret += cnt;
			}
			return ret;
		}

		/// <summary>
		/// Panels with status None never run. In dialog mode only panels marked Completion run; a
		/// direct run takes every panel not marked None.
		/// </summary>
		protected virtual bool IsMustProcessPanel(NgWizardSetupPanel wspanel) {
			if(wspanel.SetupStatus == NgWizardSetupPanel.SetupStatusEnumeration.None) { //設定が無いものは処理対象外
				return false;
			}
			if(this.isRunDialogMode) { //実行画面から起動された場合
				if(wspanel.SetupStatus != NgWizardSetupPanel.SetupStatusEnumeration.Completion) {
					//「完了」扱いのパネル以外は「処理の対象外」とする
					return false;
				}
			} else {
				//Commandから来た場合はSetupStatusフラグを見ない
				return true;
			}
			return true;
		}

		protected void SetTotalCount(int cnt) {
			if(!isRunDialogMode || wpPanel == null) return;
			wpPanel.SetTotalCount(cnt);
		}

		public void CountUpFurtherProcessing() {
			if(!isRunDialogMode) return;
			wpPanel.CountUpFurtherProcessing();
		}

		public void DisplayProgressMessage(string mess) {
			if (!isRunDialogMode) return;
			wpPanel.DisplayProgressMessage(mess);
		}

		/// <summary>
		/// Passes true to the dialog only for NormalityEnd, so Running, Cancel and AbnormalityEnd
		/// all pass false. It does nothing outside dialog mode.
		/// </summary>
		public void Termination() { //ユーザが任意にセットアップ処理を中止した場合もここに来る
			NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "Termination開始");
			if(!isRunDialogMode) return;

			if(this.wpPanel != null) { //２回呼ばれるケースあり
				this.wpPanel.Termination();
			}
			this.wzdDialog.TerminationSetupProcess(this.Result == ProcessResult.NormalityEnd);
			NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "Termination終了");
		}
		//--------------------------------------
		//結果ステータス

		//--------------------------------------
		public ProcessResult Result {
			set; get;
		}

		public enum ProcessResult {
			None, //コンストラクタで初期化しているので、必ず値が設定される
			Running, //実行中も結果は返さないと、完了パネルの制御がおかしくなるので、このステータスを定義する。(2008.09.08)
			NormalityEnd, //正常終了
			AbnormalityEnd, //異常終了
			Cancel //キャンセル終了
		}
		//--------------------------------------
		//エラー発生時のメッセージリスト
		private List<string> errorMessageList = new List<string>();

		public void AddErrorMessage(string mess) {
			errorMessageList.Add(mess);
		}

		public bool HasErrorMessage() {
			return errorMessageList.Count > 0;
		}

		/// <summary>
		/// Puts the delimiter only between messages, e.g. ["a","b"] with "\n" gives "a\nb". An
		/// empty list gives "".
		/// </summary>
		public string GetErrorMessage(string delimiter) {
			StringBuilder sb = new StringBuilder(errorMessageList.Count * 60);
			bool isBeginLine = true;
			foreach(string s in errorMessageList) {
				if(isBeginLine) {
					isBeginLine = false;
				} else {
					sb.Append(delimiter);
				}
				sb.Append(s);
			}
			return sb.ToString();
		}
		//--------------------------------------
		//メッセージアイコン
		public MessageBoxIcon CompleteMsgIcon {
			set; get;
		}
		//--------------------------------------
		//完了画面に追加記載するメッセージリスト
		private List<string> expandMessageList = new List<string>();

		public void AddExpandMessage(string mess) {
			expandMessageList.Add(mess);
		}

		public void ClearExpandMessage()
		{
			expandMessageList.Clear();
		}

		public bool HasExpandMessage() {
			return expandMessageList.Count > 0;
		}

		/// <summary>
		/// Same joining rule as GetErrorMessage, over the messages added for the completion screen.
		/// </summary>
		public string GetExpandMessage(string delimiter) {
			StringBuilder sb = new StringBuilder(expandMessageList.Count * 60);
			bool isBeginLine = true;
			foreach(string s in expandMessageList) {
				if(isBeginLine) {
					isBeginLine = false;
				} else {
					sb.Append(delimiter);
				}
				sb.Append(s);
			}
			return sb.ToString();
		}
		//--------------------------------------

		public bool IsEnableDetailMessage {
			set { this.enableDetailMessageflg = value; }
			get { return enableDetailMessageflg; }
		}
	}//end of NgWizardProcessing
}
