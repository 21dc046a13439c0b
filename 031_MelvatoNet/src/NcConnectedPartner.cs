/*
 * Represents one peer connected to a communication server: its connection info, the server-side
 * transfer controller, an authentication flag, named integer lists sent by the client, and the
 * file-transfer targets in progress. Setup with a real socket builds and links a controller and
 * leaves the peer unauthenticated. Setup with a null socket makes a local partner that is already
 * authenticated and has no controller. GetLocalPartner keeps one such local partner per server
 * key. Start, stop and failure notification all pass through the controller and do nothing once it
 * is null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Net.Sockets;
using Melvato.Common;
namespace Melvato.Net
{
	/// <summary>
	/// 相手サーバオブジェクト処理クラス
	/// </summary>
	public class NcConnectedPartner : NcObject
	{
		//クラス番号
		private static long count = 0;
		private static Object lockObj = new Object();

		private NcConnectedPartnerInfo ccInfo = null;
		/// <summary>
		/// Set to true or false only through SubserverActFlag; this class does not read it
		/// otherwise.
		/// </summary>
		private bool subserverActFlag = false;

		public long preSessionId;
		internal NcControlTransferByServerSide nctServerSide = null;
		public long ncConnectedPartnerSerialNum;

		/// <summary>
		/// 
		/// SubserverActFlag プロパティ
		/// 
		/// サブサーバアクティブフラグ
		/// 接続とともに、常にsubserverActFlag==trueの状態となる
		/// サブサーバがログン処理を行い、接続パートナを取得したところでサブサーバ管理のサブサーバ接続オブジェクト参照（NcSubserverConnect）に値をセットする（SetSubServerConnectObject）
		/// サブサーバ接続オブジェクトのSetSubServerConnectObjectの内部でfalseにセットされる。
		/// 状態がfalseなら接続パートナが切断されてもサブサーバ内でメイン開放処理（Dispose）は行わず、SetSubServerConnectObjectでセットされているサブサーバ接続オブジェクトのDisposeでメイン開放処理を行う。
		/// </summary>
		public bool SubserverActFlag {
			get {
				return subserverActFlag;
			}
			set {
				subserverActFlag = value;
			}
		}
		
		internal void Clear() {
			if(ccInfo != null) {
				ccInfo.Clear();
			}
		}
		
		/// <summary>
		/// Setup can be called again on an existing instance; it keeps the current ccInfo object
		/// and overwrites its fields.
		/// </summary>
		internal NcConnectedPartner(System.Net.Sockets.Socket s, NcCommunicationServer ncs, long sid, bool isSingleControlMode) {
			Setup(s, ncs, sid, isSingleControlMode);
		}
		
		internal void Setup(System.Net.Sockets.Socket s, NcCommunicationServer ncs, long sid, bool isSingleControlMode) {
			if(ccInfo == null) {
				ccInfo = new NcConnectedPartnerInfo();
			}
			if(s == null) {
				// A local partner has no socket and no controller, so it is marked connected and
				// authenticated at once, and Start, Stop and TransferFailConfMaxConnection return
				// immediately for it.
				ccInfo.SetClientAddressInfo(null); 
				ccInfo.SessionID = sid;
				ccInfo.State = NcConnectedPartnerInfo.ConnectionState.Connected;
				IsAuthentication = true;
				return;
			}
			//相手情報を作成 
			nctServerSide = new NcControlTransferByServerSide(s, ncs, sid); 
			if(isSingleControlMode == true) {
				nctServerSide.SetEnableSingleControlMode();
			}
			ccInfo.SetClientAddressInfo(s); 
			ccInfo.SessionID = sid;
			ccInfo.ControlTransferByServerSide = nctServerSide;
			ccInfo.State = NcConnectedPartnerInfo.ConnectionState.Connected;
			// The link back lets the controller reach this partner object.
			nctServerSide.ConnectedPartner = this;
			// Socket peers start unauthenticated; IsAuthentication has an internal setter, so only
			// code inside this assembly can change it.
			IsAuthentication = false;
		}
		
		/// <summary>
		///  相手情報を取得
		/// </summary>
		public NcConnectedPartnerInfo ClientInfo {
			get {
				return ccInfo;
			}
			set {
				ccInfo = value;
			}
		}
		
		//---------------------------------------------------------------
		//開始
		//---------------------------------------------------------------
		public void StartTransferProcessing() {
			if(nctServerSide == null) {
				return;
			}
			NcLogger.Information(MethodBase.GetCurrentMethod(), "Transfer Processing = {0}", ccInfo.ToClientInfoString()); 
			// Does nothing when there is no controller, as for a local partner or after
			// StopTransferProcessing.
			nctServerSide.StartTransferProcessing(); 
		}
		
		//---------------------------------------------------------------
		//停止
		//---------------------------------------------------------------
		public void StopTransferProcessing() {
			if(nctServerSide == null) {
				return;
			}
			NcLogger.Information(MethodBase.GetCurrentMethod(), "{0} に対して通信制御を停止", ccInfo.ToClientInfoString()); 
			//処理停止
			nctServerSide.Dispose(); 
			// Clearing the field makes a second Stop call return early, so the controller is not
			// disposed twice.
			nctServerSide = null;
			if(ccInfo == null) {
				return;
			}
			// Marks the info Closed rather than clearing it, so the client details stay readable
			// after the stop.
			ccInfo.State = NcConnectedPartnerInfo.ConnectionState.Closed;
		}
		
		/// <summary>
		///  相手情報認証状態
		/// </summary>
		public bool IsAuthentication {
			get;
			internal set;
		}
		
		
		/// <summary>
		///  クライアントから通知された的な整数値リストがあるかどうか
		/// </summary>
		public bool HasVersatilityNumberList(string name) {
			if(verNumListDic == null) {
				return false;
			}
			if(!verNumListDic.ContainsKey(name)) {
				return false;
			}
			// A name that is present but mapped to an empty list counts as absent.
			return verNumListDic[name].Count > 0;
		}
		
		public void SetVersatilityNumberList(string name, List<int> l) {
			if(verNumListDic == null) {
				verNumListDic = new Dictionary<string, List<int>>();
			}
			if(verNumListDic.ContainsKey(name)) {
				verNumListDic.Remove(name);
			}
			// Stores a copy, so later changes to the caller's list do not affect the stored
			// values; l must not be null.
			var copy = new List<int>(l.Count);
			foreach(var value in l) {
				copy.Add(value);
			}
			// Any earlier list under the same name has already been removed, so Add cannot hit a
			// duplicate key.
			verNumListDic.Add(name, copy);
		}
		
		private Dictionary<string, List<int>> verNumListDic;


		public List<int> GetVersatilityNumberList(string name) {
			if(!HasVersatilityNumberList(name)) {
				return null;
			}
			// Returns the stored list itself, not a copy; the result is null for both a missing
			// name and an empty list.
			return verNumListDic[name];
		}

		internal NcControlTransferByServerSide ControlTransfer {
			get {
				return nctServerSide;
			}
		}
		
		internal TransFileData CurrentTargetFileData {
			get;set;
		}
		
		internal TransFileData CurrentGetTargetFileData {
			get;set;
		}
		
		internal TransFileData CurrentPutTargetFileData {
			get;set;
		}
		
		internal NcTransferFileList CurrentTargetFileListData {
			get;set;
		}
		
		/// <summary>
		///  接続切断処理
		/// </summary>
		internal void Dispose() {
			//制御インスタンス破棄
			if(nctServerSide != null) {
				// Unlike StopTransferProcessing, this clears ccInfo instead of marking it Closed.
				nctServerSide.Dispose();
				nctServerSide = null;
			}
			//情報クリア
			if(ccInfo != null) {
				ccInfo.Clear();
			}
		}
		
		/// <summary>
		///  ローカル通信用接続オブジェクトを取得する
		///  （ローカル通信用の接続オブジェクトはリソースの残留を防止するために１つしか用意しない）
		///  ローカル通信用の接続オブジェクトが存在しなければ生成する。
		///  通信オブジェクト自体はクライアント側ではなくサーバ側で所有する。
		/// </summary>
		/// <param name="ncs">通信サーバオブジェクト</param>
		/// <returns>接続オブジェクト</returns>
		static private Dictionary<string, NcConnectedPartner> localPartnerList = new Dictionary<string, NcConnectedPartner>();
		static private Object lockLocalPartnerList = new Object();
		internal static NcConnectedPartner GetLocalPartner(NcCommunicationServer ncs) {
			lock(lockLocalPartnerList) {
				// The key is the server's short information string; each key gets at most one
				// local partner, created under the lock with a new session ID. Entries are not
				// removed here.
				string mKey = ncs.ToInformationMiniString();
				//存在すればそれを使用
				if(localPartnerList.ContainsKey(mKey) == true) {
					return localPartnerList[mKey];
				}
				long mSessionID = NcCommunicationServerManager.NewSessionID();
				NcConnectedPartner cp = new NcConnectedPartner(null, ncs, mSessionID, false);
				localPartnerList.Add(mKey, cp);
				return cp;
			}
		}

		/// <summary>
		///  停止を相手に伝える
		/// </summary>
		internal void TransferFailConfMaxConnection(NcResponse confirmMaxConResponse) {
			if(nctServerSide == null) {
				return;
			}
			NcLogger.Information(MethodBase.GetCurrentMethod(), "TransferFailConfMaxConnection Processing = {0}", ccInfo.ToClientInfoString()); 
			nctServerSide.TransferFailConfMaxConnection(); 
		}
	}
}
