/*
 * Holds what is known about one client PC agent (identity, addresses, agent kind, port,
 * credentials and child connection entries) and turns it into an ordered, de-duplicated list of
 * connection candidates for the handshake. The order comes from the controller-wide priority
 * parameter, falling back to this object's ConnectPriority when that parameter is Auto, and a
 * policy flag decides whether the lower-priority names are added too. Entries added through
 * AddConnection are appended after those candidates. A lock-guarded RunState records the
 * transfer's progress and measures elapsed time from Request→Running to completion. The object
 * also round-trips through a binary layout written with signature 4 and readable from signatures
 * 2, 3 and 4.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Melvato;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.ExtensionAttributes;
using Melvato.Util.Security;
using Melvato.Net;

namespace Melvato.BzProduct.Functional.AgentController
{
#region AgentInfo定義
  /// <summary>クライアントPCに関する情報を格納するクラス。</summary>
  /// <remarks>
  /// クライアントPCから受信した Connect(serialNo,100) に対する ResultSet の返答データの In データを解析して生成する。
  /// </remarks>
  [ Serializable ]		// NcBaseDataから継承を受けたとしても、このAttributeは指定しないと、シリアル化されない。
  public class AgentInfo : NcBaseData
  {
    #region 内部定義型...AgentClassification列挙型
    /// <summary>クライアントPCにインストールされているAgent（コンポーネント）の種類を格納する列挙型定義。</summary>
    public enum AgentClassification
    {
			/// <summary>不明。これは、クライアントPCが応答したAgentInfoには設定されない。</summary>
			[DescriptionAttribute("不明")]		Unknow		= 0,
			/// <summary>未設定 (= Unknow)。</summary>
			[DescriptionAttribute("不明")]		EMPTY		= Unknow,
			/// <summary>下ノードに存在するマイエージェント。（マイエージェントと通信できるはずは無いが定義しておく）</summary>
			[DescriptionAttribute("下位エージェント")]		Sakura		= 1035,
			/// <summary>下ノードに存在するカノエージェント。</summary>
			[DescriptionAttribute("下位エージェント")]		Kanro		= 2000,
			/// <summary>下ノードに存在するNebula6エージェント。</summary>
			[DescriptionAttribute("下位エージェント")]		Kaoru60		= 2060,
			/// <summary>下ノードに存在するNebula8エージェント。</summary>
			[DescriptionAttribute("下位エージェント")]		Kaoru80		= 2080,
			/// <summary>下ノードに存在するNebula10エージェント。</summary>
			[DescriptionAttribute("エージェント")]		Melvato10	= 5010,
			/// <summary>下ノードに存在するLinuxエージェント。</summary>
			[DescriptionAttribute("Linux")]		Linux10		= 6010,
			/// <summary>下ノードに存在するvProエージェント。</summary>
			[DescriptionAttribute("vPro")]		VPro		= 7001,
			/// <summary>指定しない。自動でどちらでも通信できるようハンドシェイク機能を動かす。</summary>
			[DescriptionAttribute("自動判別")]		Auto		= 8000,
			/// <summary>試験用。テストエージェントと通信できるはず。&lt;ul&gt;&lt;li&gt;テストエージェント＝「NcTestAgent.exe + AgentServer.dll」以上を理解する。&lt;/li&gt;&lt;/ul&gt;</summary>
			[DescriptionAttribute("テスト実行")]		Test		= 9999
		}
    #endregion
    #region 内部定義定数...通信の優先判断の定義
		/// <summary>クライアントPCとの通信で優先される宛先を区別する列挙型定義。</summary>
		public enum ConnectPriorityKind
		{
			/// <summary>未設定。</summary>
			[DescriptionAttribute("未設定")]			None = -1,
			/// <summary>IP→FQDN→コンピュータ名で優先する。</summary>
			[DescriptionAttribute("ＩＰアドレスを優先")]	PrioritizeIpAddress = 0,
			/// <summary>コンピュータ名→FQCN→IPの順で優先する。</summary>
			[DescriptionAttribute("コンピュータ名を優先")]	PrioritizeComputerName = 1
		}
    #endregion
    #region 内部列挙型...RunState列挙型
    /// <summary>通信の受取状態（離散値）を扱う列挙型。</summary>
    [Flags]
    public enum RunState
    {
			/// <summary>未受取。</summary>
			[DescriptionAttribute("依頼待ち")]		Request		= 0x00,
			/// <summary>未送信 (= Request)。</summary>
			[DescriptionAttribute("依頼待ち")]		NotSend		= Request,
			/// <summary>送信待ち (= Request)。</summary>
			[DescriptionAttribute("依頼待ち")]		Standby		= Request,
			/// <summary>状態なし (= Request)。</summary>
			[DescriptionAttribute("依頼待ち")]		None		= Request,
			/// <summary>受取中。SetState()を呼び出して実行中状態に遷移する。</summary>
			[DescriptionAttribute("実行中")]		Running		= 0x01,
			/// <summary>終了受取。SetState()を呼び出して完了状態に遷移する。</summary>
			[DescriptionAttribute("完了")]		Completion	= 0x02,
			/// <summary>成功受取。</summary>
			[DescriptionAttribute("成功")]		Success		= 0x04,
			/// <summary>失敗受取。</summary>
			[DescriptionAttribute("失敗")]		Failure		= 0x08,
			/// <summary>キャンセル受取。</summary>
			[DescriptionAttribute("キャンセル")]		Cancel		= 0x10,
			/// <summary>キャンセル同報受取。</summary>
			[DescriptionAttribute("キャンセル")]		Abort		= 0x20
    }
    #endregion

    #region 内部定義クラス　通信先情報
    /// <summary>クライアントPCに通信接続する時に指定する通信先（ホスト＋エージェント）の情報。</summary>
    private class ExConnectionInfo
    {
      /// <summary>通信先クライアントPCのOS ID。</summary>
      public int OsID { get; set; }
      /// <summary>通信先クライアントPCのホスト名（またはIPアドレス）。</summary>
      public string ConnectionName { get; set; }
      /// <summary>通信先クライアントPCのエージェント種別。</summary>
      public AgentClassification Classification { get; set; }

      /// <summary>基底コンストラクタ</summary>
      public ExConnectionInfo()
      {
      }

      /// <summary>コンストラクタ。</summary>
      /// <param name="osid">通信先クライアントPCのOS（MA）ID。</param>
      /// <param name="cnname">通信先クライアントPCのホスト名（またはIPアドレス）。</param>
      /// <param name="acf">エージェントの定義型。</param>
      public ExConnectionInfo(int osid, string cnname, AgentClassification acf)
      {
        this.OsID = osid;
        this.ConnectionName = cnname;
        this.Classification = acf;
      }
    }
    #endregion
    #region AgentInfo フィールド
    /// <summary>
    /// Child connection entries in the order they were added; GetConnectionName uses the first one,
    /// and MakeConnectionList appends all of them after the host's own candidates.
    /// </summary>
    private List<ExConnectionInfo>		connectionNameList	= new List<ExConnectionInfo>();

    /// <summary>排他対象のオブジェクト。</summary>
    private readonly object stateLockObject = new object();
    /// <summary>
    /// Current progress; read and written under stateLockObject by CanCarry, GetState and SetState,
    /// and reset to Request by ClearInData.
    /// </summary>
    private RunState	state;
    /// <summary>
    /// Set when the state moves from Request to Running; null until then, which keeps SetState from
    /// computing an elapsed time.
    /// </summary>
    private DateTime?	_StartTime		= null;
    /// <summary>
    /// Filled in by SetState once a completion state is reached; stays zero while running.
    /// </summary>
    private TimeSpan	_Elapsed		= TimeSpan.Zero;
    #endregion

		#region コンストラクタ
    /// <summary>基底コンストラクタ。</summary>
		public AgentInfo()
			: base()
		{
      // Starts every instance from the cleared values, so the copying constructor only overwrites
      // what the source supplies.
      this.ClearInData();
		}

		/// <summary>コンストラクタ。</summary>
		/// <param name="source"></param>
		public AgentInfo(Object source)
			: this()
		{
			// A null source is rejected outright rather than producing an empty instance.
			if ( source==null ) {
				throw new ArgumentNullException();
			}

		  // GetType returns the runtime type, so properties declared on derived classes are also
		  // matched by name.
		  Type _this = base.GetType();
			// リフレクションを使用して、必要なプロパティに対して source のプロパティをコピーする。
			if ( source is IDictionary ) {
				// Hashtable等はそのままリフレクションで列挙しても思ったような結果は取れません。
				string name		= String.Empty;
				// Dictionary entries are treated as property-name/value pairs; the key's
				// ToString() must match a public property name exactly.
				IDictionary succ	= (IDictionary)source;
				foreach ( object key in succ.Keys ) {
					try {
						name = key.ToString();
						// An unknown key makes GetProperty return null and SetValue throw; a value
						// of the wrong type also throws; both are swallowed so the remaining keys
						// are still copied.
						_this.GetProperty(name).SetValue(this, succ[name], null);
					}
					catch {
						// プロパティの列挙時に検出されたキーに該当するプロパティが無い場合、例外が発生する。
						// しかし、この場合には処理をスルーし、2番目以降のプロパティをコピーする。
					}
				}
			}
			else {
				// Any other object is copied property by property, matching by name against this
				// type's properties.
				PropertyInfo[] info = source.GetType().GetProperties(BindingFlags.Instance|BindingFlags.Public);
				foreach ( PropertyInfo prp in info ) {
					try {
						// Read-only targets, missing names and type mismatches all raise
						// exceptions here and are skipped, so a partial copy is possible.
						_this.GetProperty(prp.Name).SetValue(this, prp.GetValue(source, null), null);
					}
					catch {
						// プロパティの列挙時に検出されたキーに該当するプロパティが無い場合、例外が発生する。
						// しかし、この場合には処理をスルーし、2番目以降のプロパティをコピーする。
					}
				}
			}
		}
		#endregion

	  #region メンバプロパティ
  #region 端末ID
  /// <summary>クライアントPCの機器情報ID。エンタープライズ・エディションの場合に使用する。</summary>
  public string        MachineID { get; set;}
  #endregion
  #region 内部 OS ID

  /// <summary>
  /// <para>クライアントMACの内部OS ID。このプロパティは、MCLib との通信で使用する内部的な情報。</para>
  /// </summary>
  public int           OsID { get; set;}
  #endregion
  #region クライアントOSコード
  /// <summary>クライアントMACにインストールされているOSバージョンより決定される 256 文字以下の文字列。</summary>
  public string        OsCode { get; set;}

	#endregion
	#region 機器番号
  /// <summary>クライアントMACの機器番号。</summary>
  public string        MachineNo    { get; set;}

  #endregion
  #region コンピュータ名
  /// <summary>クライアントMACに設定されているコンピュータ名。</summary>
  public string        MachineName { get; set;}
  #endregion

	#region クライアントPC グループID
	/// <summary>クライアントPCが配置されている情報センタ（設定）のグループ ID。</summary>
	public string				GroupID		{ get; set;}
	#endregion
	#region クライアントPC グループ名
	/// <summary>クライアントPCが配置されている情報センタ（設定）のグループ名。</summary>
	public string				GroupName	{ get; set;}
	#endregion
	#region プロパティ：ComputerName
	/// <summary>MachineName の別名。※SimpleCtrl向け。</summary>
	public string        ComputerName
	{
		// Alias that reads and writes the same MachineName storage, so setting either updates
		// both.
		get { return this.MachineName; }
		set { this.MachineName = value; }
  }
  #endregion
	#region IP アドレス
	/// <summary>クライアントMACに設定されているIPアドレス ddd.ddd.ddd.ddd 形式。</summary>
	public string				IpAddress { get; set;}

	/// <summary>クライアントMACに設定されているIPアドレス。</summary>
  public Ipv4Address IpAddressV4
	{
		get
		{
			try
			{
				// A null or empty string yields null; any other text is parsed each time the
				// getter runs, so a bad value is logged on every read.
				return StringUtil.IsNull(this.IpAddress) ? null : new Ipv4Address(this.IpAddress);
			}
			catch (FormatException x)
			{
				string msg = "[AgCtrl] AgentInfoに設定されているIP(値={0})は正しくありません。：{1}";
				NcLogger.Warning(MethodBase.GetCurrentMethod(), msg, this.IpAddress, x.Message);
				return null;
			}
		}
		set
		{
			// Stores the dotted text form, so later reads parse that text again.
			this.IpAddress = value.GetViewAddress();
		}
	}
	#endregion
	#region サブネットマスクアドレス
	/// <summary>クライアントMACに設定されているSubnetMaskAddress ddd.ddd.ddd.ddd 形式。</summary>
	public string				SubnetMaskAddress { get; set;}

	/// <summary>クライアントMACに設定されているSubnetMaskAddress。</summary>
	public Ipv4Address SubnetMaskAddressV4
	{
		get
		{
			try
			{
				// Same handling as IpAddressV4: empty gives null, unparsable text is logged and
				// gives null.
				return StringUtil.IsNull(this.SubnetMaskAddress) ? null : new Ipv4Address(this.SubnetMaskAddress);
			}
			catch (FormatException x)
			{
				string msg = "[AgCtrl] AgentInfoに設定されているSubnetMask(値={0})は正しくありません。：{1}";
				NcLogger.Warning(
					MethodBase.GetCurrentMethod(), msg, this.SubnetMaskAddress, x.Message);
				return null;
			}
		}
		set
		{
			// Stores the dotted text form of the mask.
			this.SubnetMaskAddress = value.GetViewAddress();
		}
	}
	#endregion
	#region FQDN
	/// <summary>クライアントMACに設定されている FQDN。ipconfig /all の結果にて上がってくる FQDN。</summary>
	public string FQDN { get; set; }
	#endregion

	#region メソッド GetConnectionName()
  /// <summary>NcEntryを構築するときに必要な接続名を返却します。</summary>
  /// <remarks>FQDNは使用しない。</remarks>
  /// <returns>NcEntry が定義する通信先接続名としての利用が可能な文字列。</returns>
  public string GetConnectionName()
  {
    // With child entries present, the first entry added wins; otherwise the computer name is used,
    // and FQDN is never returned.
    if ( connectionNameList.Count > 0 )
    {
      return connectionNameList[0].ConnectionName;
    }
    return MachineName;
  }
		#endregion
		#region メソッド HasConnectionList()
	/// <summary>子機情報が設定されているかを返却します。</summary>
	/// <returns>子機情報が1件以上設定されている場合 true。</returns>
	public bool HasConnectionList()
	{
		// Used by MakeConnectionList to decide whether child entries are appended.
		return (connectionNameList.Count > 0);
	}
		#endregion
		#region メソッド GetConnectionNames()
	/// <summary>
	/// Returns a copy as an array, so callers cannot change the internal list through it.
	/// </summary>
	private ExConnectionInfo[] GetConnectionNames()
	{
		return connectionNameList.ToArray();
	}
		#endregion
		#region メソッド AddConnection機能

		/// <summary>クライアントPCへ通信する時に必要な子機情報を設定します。</summary>
		/// <param name="osid">クライアントMACの機器情報ID</param>
		/// <param name="con">接続名称：IPv4形式（ddd.ddd.ddd.ddd）文字列で指定</param>
		/// <param name="ac">通信先クライアントMACの通信アプリケーション種別</param>
		public void AddConnection(int osid, string con, AgentClassification ac)
		{
			// No duplicate check is made here; duplicates are only filtered for the host's own
			// names inside MakeConnectionList.
			connectionNameList.Add(new ExConnectionInfo(osid, con, ac));
		}

		/// <summary>クライアントPCへ通信する時に必要な子機情報を設定します。</summary>
		/// <param name="osid">クライアントMACの機器情報ID</param>
		/// <param name="ip">通信先クライアントMACに設定するIPアドレス</param>
		/// <param name="ac">通信先クライアントMACの通信アプリケーション種別</param>
		public void AddConnection(int osid, Ipv4Address ip, AgentClassification ac)
		{
			// Stored as dotted text, the same form the string overload expects.
			connectionNameList.Add(new ExConnectionInfo( osid, ip.GetViewAddress(), ac));
		}
		#endregion
	#region 通信ポートリストプロパティ群
	/// <summary>クライアントMAC エージェントがサーバ側に通信を接続するポート番号。</summary>
	public int				ClientPortNo	{ get; set;}
	#endregion

  #region MAC アドレス
  /// <summary>クライアントMACに設定されているMacAddress ddd.ddd.ddd.ddd 形式。</summary>
  public string        MacAddress { get; set;}
  #endregion

	#region クライアントPCにログインするユーザ名
	/// <summary>エージェント内でクライアントPCにログインするユーザ名（MyAgent/KanroAgent/Melvato10以上）。</summary>
	public string		AuthUserName		{ get; set;}
	#endregion
	#region AuthPassword プロパティ
	/// <summary>エージェント内でクライアントPCにログインする際に使用するパスワード（暗号化文字列）。</summary>
	public CryptString	AuthPassword		{ get; set;}
	#endregion
	#region クライアントPCのエージェントバージョン
	/// <summary>クライアントPCのエージェントバージョン。</summary>
	public VersionInfo	ClientVersion		{ get; set;}
	#endregion
	#region メソッド SetClientVersion

	/// <summary>SetClientVersion メソッドは、クライアントMACのエージェントのバージョンを設定する。</summary>
	/// <param name="verString">バージョンを "A.B.C.D" 型の文字列で渡す</param>
	public void SetClientVersion(string verString)
	{
		try
		{
			// Null or empty text gives a default VersionInfo instead of null.
			this.ClientVersion = string.IsNullOrEmpty(verString) ? new VersionInfo() : new VersionInfo(verString);
		}
		catch ( Exception x )
		{
			NcLogger.Warning(
				MethodBase.GetCurrentMethod(), "[AgCtrl] AgentInfo.SetClientVersion({0}) Error: {1}", verString, x.Message);
			// A parse failure is logged and also falls back to a default VersionInfo, so
			// ClientVersion is non-null after any call.
			this.ClientVersion		= new VersionInfo();
		}
	}
	#endregion

	#region プロパティ：ConnectPriority
	/// <summary>①IP→②FQDN→③ComputerName、①ComputerName→②FQDN→③IPのいずれのチャンネルで通信をするか。</summary>
	public ConnectPriorityKind	ConnectPriority				{ get; set;}
	#endregion

  #region クライアントMACの通信アプリケーション種別プロパティ
  /// <summary>クライアントMACの通信アプリケーション種別。</summary>
	public AgentClassification Classification		{ get; set;}
  #endregion

	#region プロパティ：WrappedClassification（ラップクラス化された AgentClassification の get/set）
  /// <summary>ラップクラス化された AgentClassification の get/set。※SimpleCtrl向け。</summary>
	public object WrappedClassification
	{
		get { return this.Classification; }
		// Values that EnumUtil cannot turn into an AgentClassification fall back to Auto.
		set { this.Classification = EnumUtil.Parse<AgentClassification>(value, AgentClassification.Auto); }
	}
	#endregion
	#region メソッド SetClassification

  /// <summary>int 値から AgentClassification を判断して、個別プロパティへ設定する。</summary>
  /// <param name="ccode">通信アプリケーション種別を識別する値</param>
  public void SetClassification(int ccode)
  {
    // Maps a raw code to a named kind; for example 2060 becomes Kaoru60.
    switch ( ccode )
    {
      case (int)AgentClassification.Melvato10:	Classification	= AgentClassification.Melvato10;		break;
      case (int)AgentClassification.Kanro:			Classification	= AgentClassification.Kanro;		break;
      case (int)AgentClassification.Kaoru60:		Classification	= AgentClassification.Kaoru60;		break;
      case (int)AgentClassification.Kaoru80:		Classification	= AgentClassification.Kaoru80;		break;
      case (int)AgentClassification.Sakura:		Classification	= AgentClassification.Sakura;			break;
      case (int)AgentClassification.Test:			Classification	= AgentClassification.Test;				break;
      case (int)AgentClassification.VPro:			Classification	= AgentClassification.VPro;				break;
      case (int)AgentClassification.Linux10:			Classification	= AgentClassification.Linux10;		break;
      // Any unlisted code, including 0 (Unknow) and 8000 itself, ends as Auto.
      default:																	Classification	= AgentClassification.Auto;				break;
    }
  }
	#endregion

	#region AgentServiceServer ハンドシェイクに必要な情報等へのアクセス

	#region メソッド MakeConnectionList

	/// <summary>
  /// <para>通信先候補リストを作成し、返却します。</para>
  /// <list type="bullet">
  /// <item>通信先の優先順に従い、IPアドレス、コンピュータ名、FQDN の中から通信先を追加する。</item>
  /// <item>子機情報が与えられている場合、子機情報も追加する。</item>
  /// </list>
  /// </summary>
  /// <returns>通信先候補リスト。<para>格納要素 ConnectionInfo</para></returns>
  public List<ConnectionInfo> MakeConnectionList()
	{
		// Captured once so that every trace line written below reports this method.
		MethodBase me   = MethodBase.GetCurrentMethod();

		// クライアントPCとの通信でハンドシェイクするポート番号を返却する。
		int port = this.GetDefaultAgentPort();
		// A port supplied by the client wins over the policy/environment default; zero or negative
		// keeps the default.
		if (this.ClientPortNo > 0)
		{
			port = this.ClientPortNo;
		}

		List<ConnectionInfo> connectionList = new List<ConnectionInfo>();

    // The controller-wide parameter is read again for each branch test; when it is Auto, the
    // per-agent ConnectPriority chooses the first candidate.
    if (AgentController.GetConnectPriorityParameter() == AgentController.ConnectPriorityKind.Auto)
    {
      // 1)ハンドシェイクの通信先優先順が自動である：AgentInfo の通信の優先判断に従う。
      if (this.ConnectPriority == ConnectPriorityKind.PrioritizeIpAddress)
			{
				// クライアントPCの AgentInfo には、コンピュータ名、IPアドレス、FQDN はそれぞれ別個に格納されている。
				// * 管理ツールから指示された通信先優先種別にしたがって、通信先クライアントを決定する。
				this.AddConnect_IpAddress(connectionList, port);
				// Without this policy flag only the single preferred candidate is added; with it,
				// IP is followed by computer name, then FQDN.
				if (NcPolicy.GetValueAsBool("/BzProduct/AgentControlOptions/CanOnlyDoConnectAutomatically", false))
				{
					// 残りの通信先も候補に追加する。
					this.AddConnect_ComputerName(connectionList, port);
					this.AddConnect_ConnectionInfo(connectionList, port);
				}
			}
			else if(this.ConnectPriority == ConnectPriorityKind.PrioritizeComputerName)
			{
				// クライアントPCの AgentInfo には、コンピュータ名、IPアドレス、FQDN はそれぞれ別個に格納されている。
				// * 管理ツールから指示された通信先優先種別にしたがって、通信先クライアントを決定する。
				this.AddConnect_ComputerName(connectionList, port);
				if (NcPolicy.GetValueAsBool("/BzProduct/AgentControlOptions/CanOnlyDoConnectAutomatically", false))
				{
					// 残りの通信先も候補に追加する。
					this.AddConnect_IpAddress(connectionList, port);
					this.AddConnect_ConnectionInfo(connectionList, port);
				}
			}
			else
			{
				// ConnectPriority None, or any other value, is treated like
				// PrioritizeComputerName.
				this.AddConnect_ComputerName(connectionList, port);
				if (NcPolicy.GetValueAsBool("/BzProduct/AgentControlOptions/CanOnlyDoConnectAutomatically", false))
				{
					// 残りの通信先も候補に追加する。
					this.AddConnect_IpAddress(connectionList, port);
					this.AddConnect_ConnectionInfo(connectionList, port);
				}
			}
    }
    else if ( AgentController.GetConnectPriorityParameter() == AgentController.ConnectPriorityKind.ComputerName_Ip_ConnectInfo )
    {
      // 2)コンピュータ名を優先する。
			this.AddConnect_ComputerName(connectionList, port);
			// In this mode the fallback order is computer name, then FQDN, then IP.
			if ( NcPolicy.GetValueAsBool("/BzProduct/AgentControlOptions/CanOnlyDoConnectAutomatically", false) )
			{
				// 残りの通信先も候補に追加する。
				this.AddConnect_ConnectionInfo(connectionList, port);
				this.AddConnect_IpAddress(connectionList, port);
			}
    }
		else if ( AgentController.GetConnectPriorityParameter() == AgentController.ConnectPriorityKind.IpAddress_Computer_ConnectInfo )
		{
			// 3)IPアドレスを優先する。
			this.AddConnect_IpAddress(connectionList, port);
			// Fallback order here is IP, computer name, then FQDN.
			if ( NcPolicy.GetValueAsBool("/BzProduct/AgentControlOptions/CanOnlyDoConnectAutomatically", false) )
			{
				// 残りの通信先も候補に追加する。
				this.AddConnect_ComputerName(connectionList, port);
				this.AddConnect_ConnectionInfo(connectionList, port);
			}
		}
		else
		{
			// Unrecognised controller parameters behave like the computer-name-first mode.
			this.AddConnect_ComputerName(connectionList, port);
			if ( NcPolicy.GetValueAsBool("/BzProduct/AgentControlOptions/CanOnlyDoConnectAutomatically", false) )
			{
				// 残りの通信先も候補に追加する。
				this.AddConnect_ConnectionInfo(connectionList, port);
				this.AddConnect_IpAddress(connectionList, port);
			}
		}

		// 接続先には、子機情報も追加する。
		if ( this.HasConnectionList() )
		{
			// Child entries are appended after the host's own candidates and are not checked
			// against them, so the same name can appear twice.
			foreach ( ExConnectionInfo eci in this.connectionNameList )
			{
				// Entries with no name are skipped.
				if ( StringUtil.IsNotNull(eci.ConnectionName) )
				{
					// Each child entry uses the same port as the host but carries its own agent
					// kind and OS ID.
					ConnectionInfo ci = new ConnectionInfo(eci.ConnectionName, port, (int)eci.Classification);
					ci.Supplement2 = eci.OsID;
					connectionList.Add(ci);
				}
			}
		}

		// Listing the candidates is only done when tracing is enabled, to avoid the loop
		// otherwise.
		if ( NcLogger.ValidTrace() ) {
			NcLogger.Trace(
				me,
				"クライアントPCの通信判断方法:{0} 通信時の優先判断:{1}",
				AgentController.GetConnectPriorityParameter(), this.ConnectPriority);
			int index = 0;
			foreach ( ConnectionInfo ci in connectionList ) {
				NcLogger.Trace(
					me, 
					"ConnectionInfo[{0}] HostName:{1} IpvAddress:{2} PortNo:{3} Supplement:{4} Supplement2:{5} Valid:{6}",
					index, ci.HostName, ci.IpvAddress, ci.PortNo, ci.Supplement, ci.Supplement2, ci.Valid);
				index ++ ;
			}
		}
		return connectionList;
	}
	/// <summary>
	/// Starts from the environment default and lets the /BzProduct/AgentControlOptions/PortNo
	/// policy value replace it.
	/// </summary>
	private int GetDefaultAgentPort()
	{
		int port = Melvato.BzProduct.Common.BzEnvironment.GetDefaultAgentPort();

		// 端末設定に指示があるなら、そちらを使用する。
		try
		{
			return NcPolicy.GetValueAsInt("/BzProduct/AgentControlOptions/PortNo", port);
		}
		catch
		{
			// If reading the policy fails, the environment default is used.
			return port;
		}
	}

	/// <summary>
	/// Adds the computer name as a candidate unless it is already present; an unset name is only
	/// logged, so the list can end up without it.
	/// </summary>
	private void AddConnect_ComputerName(List<ConnectionInfo> l, int port)
	{
		if ( StringUtil.IsNotNull(this.MachineName) )
		{
			// The agent kind travels as an int, and Supplement2 carries the OS ID for the
			// handshake.
			ConnectionInfo ci = new ConnectionInfo(this.MachineName, port, (int)this.Classification);
			ci.Supplement2  = this.OsID;
			// Duplicates are judged by host name only; see HasConnectionInfo.
			if ( !this.HasConnectionInfo(l, ci) ) {
				l.Add(ci);	
			}
		}
		else {
			NcLogger.Warning(
				MethodBase.GetCurrentMethod(), 
				"[AgCtrl] 送信するエージェントのコンピュータ名が設定されていない。(MCID={0},MCNO={1})", 
				this.MachineID, this.MachineNo);
		}
	}

	/// <summary>
	/// Adds the FQDN as a candidate; an empty FQDN is skipped silently.
	/// </summary>
	private void AddConnect_ConnectionInfo(List<ConnectionInfo> l, int port)
	{
		if ( StringUtil.IsNotNull(this.FQDN) )
		{
			ConnectionInfo ci = new ConnectionInfo(this.FQDN, port, (int)this.Classification);
			ci.Supplement2 = this.OsID;
			if ( !this.HasConnectionInfo(l, ci) ) {
				l.Add(ci);	
			}
		}
	}

	/// <summary>
	/// Adds the IP address as a candidate through IpAddressV4, so unparsable text is logged and
	/// skipped.
	/// </summary>
	private void AddConnect_IpAddress(List<ConnectionInfo> l, int port)
	{
		Ipv4Address ip = this.IpAddressV4;
		if ( ip != null && !ip.EqualOf("0.0.0.0") )
		{
			ConnectionInfo ci = new ConnectionInfo(ip.GetViewAddress(), port, (int)this.Classification);
			ci.Supplement2 = this.OsID;
			if ( !this.HasConnectionInfo(l, ci) ) {
				l.Add(ci);	
			}
		}
	}

	/// <summary>
	/// Linear scan that compares host names without regard to case: with "PC01" already listed,
	/// "pc01" counts as present, but two empty names never match each other.
	/// </summary>
	private bool HasConnectionInfo(List<ConnectionInfo> l, ConnectionInfo targetCnInfo)
	{
		foreach ( ConnectionInfo ci in l )
		{
			// 接続名（HostName は IP または HostName）が、既に登録されているか？
			if (  StringUtil.IsNull(ci.HostName) || StringUtil.IsNull(targetCnInfo.HostName)
				|| 	!ci.HostName.Equals(targetCnInfo.HostName, StringComparison.OrdinalIgnoreCase)
				)
			{
				// Entries whose name is empty or different are passed over.
				continue;
			}
			return true;
		}
		return false;
	}
	#endregion

	#region プロパティ：ConnectedTarget
	/// <summary>
  /// <para>クライアントPCと通信するハンドシェイクで使用した接続先情報。</para>
  /// </summary>
  public ConnectionInfo ConnectedTarget { get; internal set; }
	#endregion

	#region メソッド CanCarry・状態管理

	/// <summary>CanCarry メソッドは、AgentInfo オブジェクトの状態と、通信させて良いかを返却する。</summary>
	/// <returns>true=通信開始。通信未開始である。AgentInfo は未指示である。false=通信中。</returns>
	internal bool CanCarry()
	{
		// The check and the change to Running happen under one lock, so only the first of several
		// concurrent callers sees true.
		lock (stateLockObject)
		{
			// Only an object still waiting (Request, 0) may start; Running or any completed state
			// returns false.
			if (RunState.Request == this.State)
			{
				this.State = RunState.Running;
				return true;
			}
			return false;
		}
  }

	/// <summary>進行状態を格納した RunState フラグを返却。内部処理用。</summary>
  internal RunState State
  {
		get { return this.state; }
		private set
		{
			// Starting the clock here covers CanCarry, which goes through this setter rather than
			// SetState.
			if ( this.state == RunState.Request && value == RunState.Running )
			{
				this._StartTime		= DateTime.Now;
				this._Elapsed			= TimeSpan.Zero;
			}

			state = value;
		}
  }

	#endregion
	#region メソッド CanCarry・状態管理（スレッドセーフ版）

	/// <summary> GetState メソッドは、通信状態をスレッドセーフに返却します。</summary>
	/// <returns>通信状態を格納した RunState フラグ</returns>
	internal RunState GetState()
	{
		// Reads the field under the same lock that SetState and CanCarry use.
		lock( stateLockObject )
		{
			return this.state;
		}
  }

	/// <summary>SetState メソッドは、通信状態をスレッドセーフに設定します。</summary>
	/// <param name="rs">RunState フラグ</param>
	internal void SetState(RunState rs)
	{
		lock( stateLockObject )
		{
			// The start time is reset only on the Request→Running step, so setting Running again
			// does not restart the clock.
			if ( this.state == RunState.Request && rs == RunState.Running )
			{
				this._StartTime		= DateTime.Now;
				this._Elapsed			= TimeSpan.Zero;
			}

			// Each terminal result is stored together with Completion: Success (0x04) becomes
			// 0x06, Cancel (0x10) becomes 0x12.
			switch ( rs )
			{
				case RunState.Success:
				case RunState.Failure:
				case RunState.Cancel:
				case RunState.Abort:
					// 完了と同時に、完了ステータスもセットする
					this.state = RunState.Completion | rs;
					break;
				default:
					// rs は RunState.Request or RunState.Running を想定
					this.state = rs;
					break;
			}
			// Elapsed is computed only when a start time exists and the Completion bit is set;
			// finishing without ever running leaves it zero.
			if ( _StartTime!=null && (this.state & RunState.Completion)==RunState.Completion )
			{
				// For example, started at 10:00:00 and completed at 10:00:03 gives three seconds.
				this._Elapsed	= DateTime.Now - (DateTime)_StartTime;
			}
		}
	}

	#endregion
  #region Elasped プロパティ

  /// <summary>エージェント通信の開始から終了（Success/Failure/Cancel/Abort）までの経過時間。</summary>
  public TimeSpan Elapsed
  {
    // Zero until SetState records a completion after a run has started.
    get { return _Elapsed; }
  }

  #endregion
	#region Response プロパティ

	/// <summary>クライアントPCからの応答を格納して返却するクラス。Success/Failure時に設定される。</summary>
	public NcResponse Response	{ get; set; }
	#endregion
	#endregion
	#endregion
	
	#region NcBaseData 内部プロパティ値設定

    /// <inheritdoc />
    protected override string GetDataModelName()
    {
      // Fixed model name returned to NcBaseData for this data type.
      return "AgentInfo";
    }

  /// <summary>ClearInData メソッドは、AgentInfo が保持する各プロパティを初期化する。</summary>
  protected override void ClearInData()
  {
	  // AgentController向け
	  this.MachineID						= null;
	  this.MachineNo						= null;
	  this.MachineName					= null;
	  this.IpAddress						= null;
	  this.SubnetMaskAddress		= null;
	  this.FQDN									= null;
		// The list is cleared in place rather than replaced, so it stays non-null.
		this.connectionNameList.Clear();
		this.ClientPortNo					= 0;
	  this.MacAddress						= null;
	  this.AuthUserName					= null;
	  this.AuthPassword					= null;
		this.ClientVersion				= null;
	  this.Classification				= AgentClassification.Auto;
		// None makes MakeConnectionList treat this agent as computer-name-first when the
		// controller parameter is Auto.
		this.ConnectPriority			= ConnectPriorityKind.None;
		this.ConnectedTarget			= null;
		// 通信終話待ち受け制御系
		this.state								= RunState.Request;
		// The response, start time and elapsed time are cleared together with the state so that a
		// reused object begins a fresh run.
		this.Response							= null;
		this._StartTime						= null;
		this._Elapsed							= TimeSpan.Zero;
		// AgentController　ここまで
  }
	#endregion



	#region シリアライズ・デシリアライズ（バイト列と AgentInfo オブジェクトとの相互変換、CS 限定）
		/// <summary>シリアライズメソッド</summary>
		/// <param name="ms"></param>
		/// <param name="bwriter"></param>
		protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
		{
			// Signature=2
			// Signature=3		MCID～ConnectPriority 追加
			// Signature=4		MachineID 追加
			bwriter.Write( (byte) 4 );							// Signature

			// 未使用領域
			bwriter.Write(NcBaseData.ConvertToNet(0));

			// 内部OSID
			bwriter.Write(NcBaseData.ConvertToNet(OsID));

			// クライアントPCの機器情報番号　最大長 128文字
			this.WriteString(bwriter, this.MachineNo);	

			// 通信先コンピュータ 名（0～128文字）
			this.WriteString(bwriter, this.MachineName);

			// クライアントPCの IP アドレス。ドット付き表現の IPアドレス(最大長 16文字)。
			this.WriteString(bwriter, this.IpAddress);

			// クライアントPCのサブネットマスク。表現は IP アドレスと同じ。
			this.WriteString(bwriter, this.SubnetMaskAddress);

			// FQDN　最大長 384文字
			this.WriteString(bwriter, this.FQDN);

			// クライアントPCに設定されているOS、バージョンから決定された OS コード
			this.WriteString(bwriter, this.OsCode);

			// クライアントPCの通信先ポート番号
			bwriter.Write(NcBaseData.ConvertToNet(this.ClientPortNo));

			// MACアドレス
			this.WriteString(bwriter, this.MacAddress);

			// クライアントPCの認証ユーザ名　最大長 64文字
			this.WriteString(bwriter, this.AuthUserName);

			// クライアントPCの認証パスワード　最大長 64文字
			this.WriteString(bwriter, (string)this.AuthPassword);

			// クライアントPCのエージェントバージョン "ALFA.BETA.GAMMA.DELTA" 形式　最大長 64文字
			WriteString(bwriter, this.ClientVersion == null ? null : this.ClientVersion.ToDataString());

			// 通信プロトコル種別
			bwriter.Write(NcBaseData.ConvertToNet((int)this.Classification));

			// 通信の優先判断
			bwriter.Write(NcBaseData.ConvertToNet((int)this.ConnectPriority));

			// クライアントPCの機器情報ID
			WriteString(bwriter, this.MachineID);

			// 子機情報
			if (connectionNameList.Count > 0)
			{
				// 格納する ExConnectionInfo[] 件数
				bwriter.Write(NcBaseData.ConvertToNet(connectionNameList.Count));
				// Each child entry is written as a 0x40 marker, OS ID, agent kind and name, the
				// same order the reader expects.
				foreach ( ExConnectionInfo eci in connectionNameList )
				{
					// Signature
					bwriter.Write( (byte)0x40 );

					// OsID
					bwriter.Write(NcBaseData.ConvertToNet(eci.OsID));

					// Classification
					bwriter.Write(NcBaseData.ConvertToNet((int)eci.Classification));

					// ConnectionName　最大長 256文字
					this.WriteString(bwriter, eci.ConnectionName);
				}

			}
			else
			{
				// 件数０
				bwriter.Write(NcBaseData.ConvertToNet(0));
			}
		}

		/// <summary>デシリアライズメソッド</summary>
		/// <param name="ms"></param>
		/// <param name="breader"></param>
		/// <returns></returns>
		protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
		{
			// １バイト目は、Signature を格納している。
			byte check = breader.ReadByte();
			// 0x02, 0x03, 0x04 のいずれかであること。
			if ( check != 0x02 && check != 0x03 && check != 0x04 )
			{
				// 受信した制御コードが一致していない。
				throw new NcNetDataException("シグネチャ不一致が発生しました。");
			}

			// ４バイト後の未使用領域を空読みする。
			breader.ReadInt32();

			// 内部OSID
			OsID		= NcBaseData.ConvertFromNet(breader.ReadInt32());

			// クライアントPCの機器情報番号　最大長 128文字
			this.MachineNo         = this.ReadString(breader, null);

			// 端末名。最大長 128文字
			this.MachineName       = this.ReadString(breader, null);

			// クライアントPCの IP アドレス。ドット付き表現の IP アドレス(最大長 16文字)
			this.IpAddress         = this.ReadString(breader, null);

			// クライアントPCのサブネットマスク。表現は IP アドレスと同じ。
			this.SubnetMaskAddress = this.ReadString(breader, null);

			// FQDN　最大長 384 文字
			this.FQDN              = this.ReadString(breader, null);

			// クライアントPCに設定されているOS、バージョンから決定された OS コード
			this.OsCode            = this.ReadString(breader, null);

			// クライアントPCの通信先ポート番号
			this.ClientPortNo      = NcBaseData.ConvertFromNet(breader.ReadInt32());

			// MACアドレス
			this.MacAddress      = this.ReadString(breader, null);

			// クライアントPC にログインする時に使用するユーザ名 最大長 64 文字
			this.AuthUserName			= this.ReadString(breader, null);

			// クライアントPC にログインする時に使用するパスワード 最大長 64 文字
			this.AuthPassword			= (CryptString)this.ReadString(breader, null);

			// クライアントPCのエージェントバージョン "ALFA.BETA.GAMMA.DELTA" 形式　最大長 64文字（読み飛ばす）
			this.ReadString(breader, null);

			// 通信プロトコル種別
			this.Classification   = (AgentClassification)NcBaseData.ConvertFromNet(breader.ReadInt32());

			// 通信の優先判断
			if ( check >= 0x03 )
			{
				// Signature 2 data has no priority field, so ConnectPriority keeps its existing
				// value.
				this.ConnectPriority = (ConnectPriorityKind)NcBaseData.ConvertFromNet(breader.ReadInt32());
			}

			// クライアントPCの機器情報ID
			if ( check == 0x04 )
			{
				// Only signature 4 carries the machine ID; older data leaves it as it was.
				this.MachineID			 = this.ReadString(breader, null);
			}

			// 子機情報数
			int			count			= NcBaseData.ConvertFromNet(breader.ReadInt32());
			// A zero or negative count empties the list; a positive count adds each entry through
			// AddConnection, after the entries already held.
			if ( count <= 0 )
			{
				// 子機情報を解放する。
				connectionNameList.Clear();
			}
			else
			{
				// 子機情報を読み出す。
				for ( int i = 0; i < count; i ++ )
				{
					// １バイト目は Signature（読み捨て）。
					breader.ReadByte();
					// OS ID
					int			 osid			= NcBaseData.ConvertFromNet(breader.ReadInt32());
					// 通信コード
					int			 acfcode	= NcBaseData.ConvertFromNet(breader.ReadInt32());
					// 通信先コンピュータ 名（0～256文字）
					string conname	= this.ReadString(breader, null);

					// 子機情報を再構築する。
					this.AddConnection(osid, conname, (AgentClassification)acfcode);
				}
			}

			// The values are stored on this instance and null is returned.
			return null;
		}

		/// <summary>シリアライズメソッド内部処理用</summary>
		protected override int GetGuessDataLengthOfSerialization() {
				// Size estimate used to presize serialization: 205 bytes plus 20 per child entry,
				// so three entries give 265.
				if (connectionNameList.Count > 0)
				{
			return 205 + (connectionNameList.Count * 20);
				}
				return 205;
		}
	#endregion

  #region Eclipse-Test 限定

    /// <summary>テスト用に AgentInfo 詳細情報をシリアライズします。</summary>
    /// <param name="ms">シリアライズ先</param>
    /// <param name="bwriter">シリアライズストリーム</param>
    internal void SerializationData(MemoryStream ms, BinaryWriter bwriter)
  {
    // Test entry point that writes exactly the same layout as normal serialization.
    SerializationDataToBytes(ms, bwriter);
  }

  /// <summary>テスト用に AgentInfo 詳細情報をデシリアライズします。</summary>
  /// <param name="ms">デシリアライズ先</param>
  /// <param name="breader">デシリアライズストリーム</param>
  internal void DeserializationData(MemoryStream ms, BinaryReader breader)
  {
    // Test entry point; the returned value is ignored and the fields are filled on this instance.
    DeserializationBytesToData(ms, breader);
  }
  #endregion
}
  #endregion
}
