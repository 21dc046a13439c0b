using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SmartOperationManager.Xml;
using Melvato.Common;
using Melvato.Net;
using static Melvato.Util.NicInformation;
using System;
using System.Security;

namespace Melvato.BzProduct.Process.Agent
{
  /// <summary>
  /// AgentLib [共通機能] データ管理クラス
  /// </summary>
  public class BlibDataManger
  {
    /// <summary>リモートのイベント格納ディレクトリ</summary>
    internal const string REMOTE_EVENT_DIRECTORY = @"[ManagePath]\Event\Store\";

    /// <summary>リモートのインベントリ格納ディレクトリ</summary>
    internal const string REMOTE_INVENTORY_DIRECTORY = @"[ManagePath]\Inventory\Store\";

    /// <summary>リモートのソフトウェア格納ディレクトリ</summary>
    internal const string REMOTE_SOFTWARE_DIRECTORY = @"[ManagePath]\Software\Store\";

    /// <summary>リモートのレジストリ格納ディレクトリ</summary>
    internal const string REMOTE_REGISTRY_DIRECTORY = @"[ManagePath]\Registry\Store\";

    /// <summary>
    /// クライアント情報
    /// </summary>
    public static BzProductInfo ProductInfo { get; set; }

    /// <summary>
    /// ネットワーク情報
    /// </summary>
    public static NetworkKind NetworkKind { get; set; }

    /// <summary>
    /// ポリシー管理ID
    /// </summary>
    public static long PolicyId { get; set; }

    /// <summary>
    /// ポリシーバージョン番号
    /// </summary>
    public static string PolicyVersion { get; set; }

    /// <summary>
    /// 接続中のサーバー名
    /// </summary>
    public static string ConnectedServerName { get; set; }

    /// <summary>
    /// 接続中のポート番号
    /// </summary>
    public static int ConnectedServerPort { get; set; } = 0;

    /// <summary>
    /// サーバー接続中かどうか
    /// </summary>
    public static bool IsConnecting { get; set; } = false;

    /// <summary>
    /// スタンドアローン設定かどうか
    /// </summary>
    public static bool IsStandAlone { get; set; }

    /// <summary>
    /// マルチブートが設定されているかどうか
    /// </summary>
    public static bool IsMultibootSetting { get; set; } = false;

    /// <summary>
    /// マルチブートで再起動させるのがメイン復元環境かどうか（falseはサブ復元環境）。
    /// </summary>
    public static bool IsMultibootMain { get; set; }

    /// <summary>
    /// 更新実行判定
    /// </summary>
    public static bool IsExecuteWinUP { get; set; }

    /// <summary>
    /// Server Agent（マスター）かどうか
    /// </summary>
    public static bool IsServerAgent { get; set; }

    /// <summary>
    /// DeviceTransferKit(DTK)がインストールされているかどうか
    /// </summary>
    public static bool IsInstalledDTK { get; set; }

    /// <summary>
    /// PeakShiftが導入済みかどうか
    /// </summary>
    public static bool IsInstalledPeakShift { get; set; } = false;

    /// <summary>
    /// Eco家族製品が導入済みかどうか
    /// </summary>
    public static bool IsInstalledUseEcoFamilyProduct { get; set; } = false;

    /// <summary>
    /// OSブート時刻
    /// </summary>
    public static DateTime BootTime { get; set; }

    /// <summary>
    /// ログオンユーザ名（サスペンド専用）
    /// </summary>
    public static string LogonUserName { get; set; }

    /// <summary>
    /// ユーザー名辞書
    /// </summary>
    private static System.Collections.Generic.Dictionary<uint, string> LogonUserDic = new System.Collections.Generic.Dictionary<uint, string>();

    /// <summary>
    /// ログオンユーザー名を追加
    /// </summary>
    public static void AddLogonUser(uint sessionId, string userName)
    {
      // Adding a session that is already present replaces its name instead of throwing, so a
      // repeated logon for the same session ID just overwrites.
      if (LogonUserDic.ContainsKey(sessionId))
      {
        LogonUserDic[sessionId] = userName;
      }
      else
      {
        LogonUserDic.Add(sessionId, userName);
      }
    }

    /// <summary>
    /// ログオンユーザー名を取得
    /// </summary>
    public static string GetLogonUser(uint sessionId)
    {
      // A session that is not stored gives an empty string, never null, so callers cannot tell an
      // unknown session from one stored with an empty name.
      if (LogonUserDic.ContainsKey(sessionId))
      {
        return LogonUserDic[sessionId];
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// ログオンユーザー名を削除
    /// </summary>
    public static void RemoveLogonUser(uint sessionId)
    {
      // Removing a session that is not stored does nothing.
      if (LogonUserDic.ContainsKey(sessionId))
      {
        LogonUserDic.Remove(sessionId);
      }
    }

    /// <summary>
    /// セキュリティスケジュール情報（サスペンド専用）
    /// </summary>
    public static BzSecScheduleXml SecurityScheduleXml { get; set; }


    /// <summary>
    /// Agentのアクションモード
    /// </summary>
    public enum AGENT_ACTION_MODE : int
    {
      /// <summary>修復モード：毎回修復</summary>
      OPERATION_REPAIR_EVERYTIME = 0x00,
      /// <summary>修復モード：スケジュール修復</summary>
      OPERATION_REPAIR_SCHEDULE,
      /// <summary>更新適用モード：AUで更新</summary>
      OPERATION_UPDATE,
      /// <summary>更新適用モード：POINTSETで更新(スケジュール一回のみ)</summary>
      OPERATION_POINTSET,
      /// <summary>更新適用モード：SKSETで更新(スケジュール一回のみ)</summary>
      OPERATION_FORCEREPAIR,
      /// <summary>環境保存ダイアログ表示</summary>
      OPERATION_SHOWENVDIALOG,
      /// <summary>未設定</summary>
      OPERATION_UNKNOWN
    }

    /// <summary>
    /// Agentの動作モード
    /// </summary>
    public enum AGENT_MODE : int
    {
      /// <summary>修復モード</summary>
      MODE_REPAIR = 0,
      /// <summary>更新適用モード</summary>
      MODE_UPDATE = 1,
      /// <summary>未適用モード</summary>
      MODE_NOOPE = 2,
      /// <summary>未設定</summary>
      MODE_UNKNOWN = 3
    }


    /// <summary>
    /// エージェントのイベント
    /// </summary>
    public enum AGENT_EVENTID : uint
    {
      /// <summary>
      /// Event.APINAME_01150
      /// </summary>
      InvCheck = 10,

      /// <summary>
      /// Event.APINAME_01160
      /// </summary>
      InvDialogCheck = 11,

      /// <summary>
      /// Event.APINAME_01170
      /// </summary>
      InvRemindCheck = 12,

      // 棚卸し通知を送る側(NotifyServerManager)が使う名前
      BzAgentInventoryMessage = InvCheck,
      BzAgentOnlyMessage = InvDialogCheck,
      BzAgentTimeoutMessage = InvRemindCheck,

      /// <summary>
      /// Event.APINAME_01180
      /// </summary>
      EnableAllInvMenu = 20,

      /// <summary>
      /// Event.APINAME_01181
      /// </summary>
      EnableOtherInvMenu = 21,

      /// <summary>
      /// Event.APINAME_01182
      /// </summary>
      DisabelInvMenu = 22,

      /// <summary>
      /// Event.APINAME_01183
      /// </summary>
      EnableThisInvMenu = 23,

      /// <summary>
      /// Event.APINAME_01200
      /// </summary>
      ReloadManagePolicy = 30,

      /// <summary>
      /// EVENTID.END
      /// </summary>
      RefreshDtrMenu = 50,

      /// <summary>
      /// EVENTID.END
      /// </summary>
      DisplayDtrIcon = 51,

      /// <summary>
      /// Event.APINAME_01210
      /// </summary>
      GetClientEnv = 70,

      /// <summary>
      /// Event.APINAME_01220
      /// </summary>
      SecurityCheck = 100,

      /// <summary>
      /// Event.APINAME_01221
      /// </summary>
      SecurityUpdate = 101,

      /// <summary>
      /// Event.APINAME_01222
      /// </summary>
      DisplayApplyUpdateModule = 102,

      /// <summary>
      /// Event.APINAME_01223
      /// </summary>
      SecurityCheckErrorNotPolicy = 105,

      /// <summary>
      /// Event.APINAME_01700
      /// </summary>
      ExecuteEnvironmentUpdate = 200,

      /// <summary>
      /// Event.APINAME_01300
      /// </summary>
      UpdateLapLinkMenu = 300,

      /// <summary>
      /// Event.APINAME_01400
      /// </summary>
      AllertServiceStop = 500,

      /// <summary>
      /// Event.APINAME_01510
      /// </summary>
      RedrawIcon = 501,

      /// <summary>
      /// EVENTID.END
      /// </summary>
      End = 510,

      /// <summary>
      /// Event.APINAME_01820
      /// </summary>
      AgentUninstall = 511,

      /// <summary>
      /// Event.APINAME_01450
      /// </summary>
      ExecutePerset = 600,

      /// <summary>
      /// Event.APINAME_01835
      /// </summary>
      ShowNoReportDialog = 700,

      /// <summary>
      /// Event.APINAME_01840
      /// </summary>
      SoftInvMenuUpd = 800,

      /// <summary>
      /// Event.APINAME_01910
      /// </summary>
      UpdateProxySetting = 900,

      /// <summary>
      /// Event.APINAME_01920
      /// </summary>
      AgentUpdateNotice = 1000,

      /// <summary>
      /// Event.APINAME_01600
      /// </summary>
      ShowBalloonOnly = 1100,

      /// <summary>
      /// Event.APINAME_01610
      /// </summary>
      ShowDialogOnly = 1110,

      /// <summary>
      /// Event.APINAME_01930
      /// </summary>
      OptionChange = 1150,

      /// <summary>
      /// EVENTID.END
      /// </summary>
      RunProgramByUser = 1200,

      /// <summary>
      /// EVENTID.END
      /// </summary>
      ShowRestartNotice = 1250,
    }

    /// <summary>
    /// BZのステータス情報
    /// </summary>
    public enum BZSTATUS : uint
    {
      /// <summary>異常マスク</summary>
      BZSTATUS_ERR_MASK =0x00FFFFFF,
      /// <summary>異常なし</summary>
      BZSTATUS_ERR_NONE = 0x00000000,
      /// <summary>ディスク残量不足</summary>
      BZSTATUS_ERR_DISK_SHORT = 0x00000001,
      /// <summary>削除フォルダ不完全</summary>
      BZSTATUS_ERR_FILE_DEL = 0x00000002,
      /// <summary>ドライバが停止中</summary>
      BZSTATUS_ERR_DRIVER_STATUS = 0x00000004,
      /// <summary>ドライバがスクラップ中</summary>
      BZSTATUS_ERR_DRIVER_SCRAP = 0x00000008,
      /// <summary>Disk I/Oエラー</summary>
      BZSTATUS_ERR_DRIVER_IO = 0x00000010,
      /// <summary>サービスが停止中</summary>
      BZSTATUS_ERR_SERVICE_STOP = 0x00000100,
    }

    /// <summary>
    /// ディスクI/Oエラーの検出通知状態
    /// </summary>
    public enum DISKIO_INFO
    {
      /// <summary>検出通知</summary>
      SK_API_CHECKDISKIOERROR_NOTIFY = 0x00000000,
      /// <summary>検出クリア</summary>
      SK_API_CHECKDISKIOERROR_CLEAR,
    }

    /// <summary>
    /// ディスク残量不足の検出通知状態
    /// </summary>
    public enum DISKSPACE_INFO
    {
      /// <summary>検出通知</summary>
      SK_API_DISKSPACETHRESHOLD_NOTIFY = 0x00000000,
      /// <summary>しきい値を設定</summary>
      SK_API_DISKSPACETHRESHOLD_SET,
    }

    /// <summary>
    /// 環境保存ダイアログのオプション状態
    /// </summary>
    public enum ENV_DLG_OPTION : int
    {
      /// <summary>
      /// OFF
      /// </summary>
      ENV_DLG_OFF,
      /// <summary>
      /// ON
      /// </summary>
      ENV_DLG_ON
    }

    /// <summary>
    /// 動作ログの結果
    /// </summary>
    public enum LOGDETAIL_RESULT : int
    {
      /// <summary>成功</summary>
      SUCCESS = 1,
      /// <summary>エラー</summary>
      ERROR = 2,
      /// <summary>キャンセル</summary>
      CANCEL = 3
    }


    /// <summary>
    /// リターンコードの値をわかりやすくしたもの。
    /// </summary>
    public enum RETURN_CODE : int
    {
      /// <summary>正常終了</summary>
      SUCCESS = 0,

      /// <summary>ファイル入出力エラー</summary>
      ERR_FILEIO = 4,

      /// <summary>解除作業が完了していないため、もう一度再起動が必要</summary>
      ERR_NOT_START_REGIST_CLIENT = 6,

      /// <summary>Windows Update失敗</summary>
      ERR_ABNORMAL_SESSION = 999,

      /// <summary>更新適用処理が稼働中</summary>
      RESAPPLY_EXECUTING = 10000,

      /// <summary>更新なし</summary>
      NO_UPDATE = 268435456,

      /// <summary>正常終了（再起動が必要）</summary>
      SUCCESS_NEED_REBOOT = 536870912,

      /// <summary>再起動できない</summary>
      ERR_NOT_REBOOT = 1073872896,

      /// <summary> 指定更新プログラムの確認処理でエラー </summary>
      ERR_CHECK_UPDATE_PRG = 524288,

      /// <summary>預かり領域が存在しない</summary>
      ERR_NOT_EXIST_DATAAREA = -5,

      /// <summary>ファイルモードが正しくない</summary>
      ERR_FILEMODE_IS_NOTSUPPORTED = -11,

      /// <summary>渡された引数が不正の可能性がある</summary>
      ERR_ARGS_NULLOREMPTY = -15,

      /// <summary>端末起動に失敗した場合、アクションコードがDTR用の場合に返却</summary>
      ERR_ACTION_REBOOT = -20,

      /// <summary>端末シャットダウンに失敗した場合、アクションコードがDTR用の場合に返却</summary>
      ERR_ACTION_SHUTDOWN = -30,

      /// <summary>ログオン状態でない</summary>
      ERR_NOT_LOGON_STATE = -35,

      /// <summary>ログオフ状態でない</summary>
      ERR_NOT_LOGOFF_STATE = -37,

      /// <summary>ログオフ処理失敗（端末起動を行わないように）</summary>
      ERR_LOGOFF_ACTION = -38,

      /// <summary> 実行結果書込みエラー</summary>
      ERR_NOT_RESULTDATA = -40,

      /// <summary>異常パラメータ受信</summary>
      ERR_ABNORMAL_PARM = -45,

      /// <summary>全プロセス間通信の開始に失敗</summary>
      ERR_ALL_PROCESS = -50,

      /// <summary>一部プロセス間通信の開始に失敗</summary>
      ERR_SOME_PROCESS = -51,

      /// <summary>接続API実行時エラー</summary>
      ERR_EXEC_NCLIBC_API = -70,

      /// <summary> Iniファイル読込み異常 </summary>
      ERR_READINI = -93,

      /// <summary>想定外のエラー</summary>
      ERR_UNKNOWN_PARM = -100,

      /// <summary> SKSYSTEMM.datがないため、セキュリティチェックを抑止</summary>
      ERR_CHECK_SKSYSTEM = -120,


      /// <summary>サブシステムが起動中</summary>
      ERR_SUBSYSTEM_ACTIVE = -130,

      /// <summary>変更の必要なし</summary>
      ERR_NOT_CHANGEMODE = -150,

      /// <summary>INIファイル読込みエラー </summary>
      ERR_INI_READ = -200,

      /// <summary>DLLファイル読込みエラー </summary>
      ERR_LOAD_DLL_BZCONFIG = -250,

      /// <summary> DLL　ロードライブラリ解放失敗 </summary>
      ERR_FREE_DLL_BZCONFIG = -260,

      /// <summary>上位処理機能不正</summary>
      ERROR_UNKNOWN_ACTIONCODE = -300,

      /// <summary>Release時、マウントポイント存在異常</summary>
      ERR_MOUNTPOINT = -310,

      /// <summary>マルチブート環境以外で起動するエージェント関連モジュールでマルチブート環境と判定してしまった異常</summary>
      ERR_TONOINSTALLATMOUTIBOOT = -311,

      /// <summary>MoveFileEx2の引数MOVEFILE_REPLACE_EXISTING有りだが、移動先が存在しない異常</summary>
      ERR_EXISTMOVEFILEEX = -312,

      /// <summary>アンインストール作業中の為処理出来ない異常</summary>
      ERR_UNINSTALL_EXECUTING = -315,

      /// <summary>サスペンド非対応モード</summary>
      ERROR_SUSPEND_NOTSUPPORTMODE = -322,

      /// <summary>サスペンド一括処理中の異常</summary>
      ERROR_SUSPEND_FAILS = -323,

      /// <summary>機能未対応のエラー</summary>
      ERROR_NOT_SUPPORT_FUNCTIONAL = -400,

      /// <summary>指定されたリソースはすでに存在している。</summary>
      EXIST_GLOBAL_OBJECT = -405,

      /// <summary>指定されたリソースは存在しない。</summary>
      NON_EXIST_GLOBAL_OBJECT = -410,


      /// <summary>プロセスの実行状態ではない</summary>
      ERROR_STATE = -450,

      /// <summary>DLLのロードに失敗</summary>
      ERR_LOAD_DLL = -500,

      /// <summary>GetProcAddress（）が失敗した</summary>
      ERR_NOT_PROCADDRESS = -505,

      /// <summary>待機カーソル表示エラー</summary>
      ERR_SHOW_WAITCURSOL = -550,

      /// <summary>待機カーソル削除エラー</summary>
      ERR_ERASE_WAITCURSOL = -560,

      /// <summary>サーバ通信エラー</summary>
      ERR_CONNECT = -600,

      /// <summary>管理ポリシーの取得失敗</summary>
      ERR_GET_MANAGE_POLICY = -601,

      /// <summary>管理ポリシーの適用失敗</summary>
      ERR_APPLY_MANAE_POLICY = -602,

      /// <summary> プログラムパスに存在しないフォルダパスが指定</summary>
      ERROR_CREATE_PATH = -705,

      /// <summary> 指定されたスケジュールIDの情報なし</summary>
      ERR_NOT_SCHID = -706,

      /// <summary>対象の端末に対して操作する権限を持っていない</summary>
      ERROR_NOT_EXECPATH = -710,

      /// <summary>対象のプログラムが存在しなかった</summary>
      ERROR_NOT_EXECPROGRAM = -715,

      /// <summary>null・もしくは空で渡されたパラメータ</summary>
      ERROR_NULL_ARGS = -720,

      /// <summary>対象のプログラムは既に処理中だった</summary>
      ERROR_PROGRAM_ALREADY = -725,

      /// <summary> SESSIONポインタがNULL</summary>
      ERR_NULL_SESSION = -800,

      /// <summary> プロトコルバージョン相違</summary>
      ERR_PROTOCOL_SESSION = -801,

      /// <summary> Level UP時の順序異常</summary>
      SKERR_LEVELUP_SEQUENCE = -810,

      /// <summary> アンインストール成功</summary>
      SKERR_UNINSTALL = -994,

      /// <summary> System端末アンインストール。シャットダウンが必要</summary>
      SKERR_NEEDSHUTDOWN = -996,

      /// <summary> System端末アンインストール。再起動が必要</summary>
      SKERR_NEEDREBOOT = -997,

      /// <summary> 予期せぬエラー</summary>
      SKERR_UNKNOWN = -999,

      /// <summary>例外エラー他</summary>
      ERR_EXCEPTION = -1000,

      /// <summary>復元環境⇒通常環境の変更に失敗</summary>
      ERR_MODECHANGE_RECOVER2UPDATE_ADDSETENVOPTION = -1100,

      /// <summary>復元朝環境⇒通常環境の変更に失敗</summary>
      ERR_MODECHANGE_NORECOVER2UPDATE = -1150,

      /// <summary>復元不要⇒通常環境＆保存環境に失敗</summary>
      ERR_MODECHANGE_UP2UPANDPT_NOACTION = -1170,

      /// <summary>変更先のモードが存在していない</summary>
      ERR_MODECHANGE_NOMODE = -1200,

      /// <summary>ドライバ層の通信に失敗</summary>
      ERR_MODECHANGE_NODRIVER = -1300,

      /// <summary>単体モジュールの実行失敗</summary>
      ERR_EXEC_ONEMODULE = -1350,

      /// <summary>アラートファイル(.ALT)の出力に失敗</summary>
      ERR_CREATE_ALEART = -1400,

      /// <summary>アラートファイル(.ALT)の出力に失敗（Web配布）</summary>
      ERR_CREATE_ALEART_WEB = -1401,


      /// <summary>動作ログファイルの出力に失敗</summary>
      ERR_CREATE_LOGDETAIL = 1450,

      /// <summary>テナントサービスが停止している</summary>
      ERR_TENANT_SERVICE_STOP = -1500,

      /// <summary>復元環境以外の制御要求</summary>
      ERR_NOT_RAMDISKMODE = -10001,

      /// <summary>更新と保存の同時実行要求</summary>
      ERR_RAMDISKMODE_ONUPDATE = -10002,

      /// <summary>BitLocker暗号化中</summary>
      ERR_DISK_ENCRYPTED = -10009,

      //VDI追加
      /// <summary>VDIサーバーに接続</summary>
      ERR_VDI_SERVER_CONNECT = (int)(-11001),
      /// <summary>VDIサーバーから切断</summary>
      ERR_VDI_SERVER_DISCONNECT = (int)(-11002),
      /// <summary>ロールバック処理完了</summary>
      ERR_VDI_RESTORE = (int)(-11003),
      /// <summary>VDIメッセージで不明なメッセージを受信</summary>
      ERR_VDI_UNKNOWN = (int)(-11004),
      /// <summary>VDIメッセージをすぐに受け取らず後で再度受け取りを試行</summary>
      ERR_VDI_TRYENTER = (int)(-11005)
    }

    /// <summary>リターンコード：モード変更AP</summary>
    public enum RETURN_CODE_CHMODE : int
    {
      /// <summary>正常終了</summary>
      SUCCESS = 0,
      /// <summary>指定されたモードはすでに設定されている</summary>
      ERR_MODE_ALLREADY = 20,
      /// <summary>レジストリ値の書込み不可能 or 不整合</summary>
      ERR_CHK_STATUS,
      /// <summary>メモリ不足</summary>
      ERR_CHANGE_MODE,
      /// <summary>端末が復元を必要としていない端末</summary>
      ERR_MODE_NONRECOVER,
      /// <summary>復元不要モードからの復元モード変更</summary>
      ERR_MODE_FROMNON_2RECOVER,
      /// <summary>MoveFileExに失敗</summary>
      ERR_MOVEFILEEX,
      /// <summary>MEID無し</summary>
      ERR_NON_MEID = 40,
      /// <summary>ME非導入</summary>
      ERR_NON_ME,
      /// <summary>MBOSNO無し</summary>
      ERR_NON_MBOSNO = 50,
      /// <summary>MB非導入</summary>
      ERR_NON_MB,
      /// <summary>各設定変更可の端末でMB、Guardから権利違反モードへの変更を行った場合</summary>
      ERR_FROMMULTIENV_2MB = 52,
      /// <summary>通常モード⇔復元環境なしの変更に失敗</summary>
      ERR_MODE_M3 = 400,
      /// <summary>ME導入端末で通常モード⇔復元環境なしの変更に失敗</summary>
      ERR_MODE_M3_ME = 450,
      /// <summary>通常モード⇔保存環境作成の変更に失敗</summary>
      ERR_MODE_M5 = 500,
      /// <summary>ME導入端末で通常モード⇔保存環境作成の変更に失敗</summary>
      ERR_MODE_M5_ME = 550,
      /// <summary>保存環境作成⇔復元環境なしの変更に失敗</summary>
      ERR_MODE_M101 = 600,
      /// <summary>復元環境なし⇔復元不要モード、保存環境作成⇔復元不要の変更に失敗</summary>
      ERR_MODE_M102 = 700,
      /// <summary>XPPro AT不正モード</summary>
      ERR_MODE_XP_SCH = 800,
      /// <summary>不明エラー</summary>
      ERR_ELSE_ERROR = 999
    }



    /// <summary>
    /// BZ独自のコードではないが、WIN32のエラーコードも扱うことがあり、
    /// プログラム中で記載してある個所があるので定義する
    /// </summary>
    public enum RETURN_CODE_WIN32 : int
    {
      /// <summary>
      /// Win32 system error codes kept under their API names so they can be compared against native
      /// return values.
      /// </summary>
      ERROR_INSUFFICIENT_BUFFER = 122,
      ERRIR_INVALID_FLAGS = 1004
    }


    /// <summary>
    /// ファイルアクセス関数の定義
    /// </summary>
    public enum CREATION_DISPOSITION : uint
    {
      /// <summary>
      /// Values passed as dwCreationDisposition to the Win32 CreateFile function; they must match
      /// the numbers the API defines.
      /// </summary>
      CREATE_NEW = 1,
      CREATE_ALWAYS = 2,
      OPEN_EXISTING = 3,
      OPEN_ALWAYS = 4,
      TRUNCATE_EXISTING = 5,
    }

    /// <summary>
    /// ファイルアクセス関数の定義
    /// </summary>
    public enum DESIRED_ACCESS : uint
    {
      /// <summary>
      /// High-bit generic access flags for CreateFile; they can be combined with bitwise OR, for
      /// example read and write gives 0xC0000000.
      /// </summary>
      GENERIC_READ = 0x80000000,
      GENERIC_WRITE = 0x40000000,
      GENERIC_EXECUTE = 0x20000000,
    }

    /// <summary>
    /// ファイルアクセス関数の定義
    /// </summary>
    public enum FLAGS_AND_ATTRIBUTES : uint
    {
      /// <summary>
      /// File attribute bit flags as defined by Win32; they can be combined with bitwise OR, so
      /// each value must stay a distinct bit.
      /// </summary>
      FILE_ATTRIBUTE_ARCHIVE = 0x00000020,
      FILE_ATTRIBUTE_ENCRYPTED = 0x00004000,
      FILE_ATTRIBUTE_HIDDEN = 0x00000002,
      FILE_ATTRIBUTE_NORMAL = 0x00000080,
      FILE_ATTRIBUTE_NOT_CONNECT_INDEXED = 0x00002000,
      FILE_ATTRIBUTE_OFFLINE = 0x00001000,
      FILE_ATTRIBUTE_READONLY = 0x00000001,
      FILE_ATTRIBUTE_SYSTEM = 0x00000004,
      FILE_ATTRIBUTE_TEMPOLALY = 0x00000100,
    }

    /// <summary>
    /// ファイルアクセス関数の定義
    /// </summary>
    public enum SHARE_MODE : uint
    {
      /// <summary>
      /// Share mode bits for CreateFile; combining read and write gives 0x3.
      /// </summary>
      FILE_SHARE_READ = 0x00000001,
      FILE_SHARE_WRITE = 0x00000002,
      FILE_SHARE_DELETE = 0x00000004,
    }

    /// <summary>
    /// SECURITY_ATTRIBUTES構造体
    /// </summary>
    public struct SECURITY_ATTRIBUTES
    {
      /// <summary>
      /// The fields follow the native SECURITY_ATTRIBUTES layout in sequential order, so reordering
      /// them would break marshalling.
      /// </summary>
      private int nLength;
      private IntPtr lpSecurityDescriptor;
      private bool bInheritHandle;
    }

    /// <summary>
    /// ファイルマッピングオブジェクトのオープンアクセス権の定義
    /// </summary>
    public enum DesiredAccess : uint
    {
      /// <summary>
      /// File mapping access bits for MapViewOfFile and OpenFileMapping; values must match the
      /// Win32 definitions.
      /// </summary>
      FILE_MAP_COPY = 0x0001,
      FILE_MAP_WRITE = 0x0002,
      FILE_MAP_READ = 0x0004,
      FILE_MAP_EXECUTE = 0x0020,
    }

    /// <summary>
    /// ユーザ情報取得関数の定義
    /// </summary>
    public enum LOGON32_LOGON : int
    {
      /// <summary>
      /// Logon type numbers for LogonUser; the gaps at 1 and 6 are deliberate because the API uses
      /// no values there.
      /// </summary>
      INTERACTIVE = 2,
      NETWORK = 3, //ネットワーク
      BATCH = 4,
      SERVICE = 5,
      UNLOCK = 7,
      NETWORK_CREARTEXT = 8,//ネットワーク
      NEW_CREDENTIALS = 9,
    }

    /// <summary>
    /// ユーザ情報取得関数の定義
    /// </summary>
    public enum LOGON32_PROVIDER : int
    {
      /// <summary>
      /// Logon provider numbers for LogonUser, numbered upward from DEFAULT = 0.
      /// </summary>
      DEFAULT = 0,
      WINNT35,
      WINNT40,
      WINNT50
    }


    /// <summary>
    /// プロセス実行関数の定義
    /// </summary>
    public enum ExecReturn : int
    {
      /// <summary>
      /// Numbered in order from 0, so Fail is 3; any code that compares against these numbers
      /// depends on that order.
      /// </summary>
      Success = 0,
      SuccessNeedReboot,
      SuccessNeedShutDown,
      Fail
    }

    
    /// <summary>
    /// 修復手法
    /// </summary>
    public enum REPAIR_TYPE : int
    {
      /// <summary>
      /// Numeric repair type codes; they are set explicitly so that the values stay fixed even if
      /// members are reordered.
      /// </summary>
      SKCL_REPAIRTYPE_PARTITION = 0,
      SKCL_REPAIRTYPE_FILEFOLDER = 1,
      SKCL_REPAIRTYPE_NOREPAIR = 2,
      SKCL_REPAIRTYPE_MULTIENV = 3,
      SKCL_REPAIRTYPE_NODRIVER = 4,
    }

    /// <summary>
    /// 修復モード
    /// </summary>
    public enum REPAIR_MODE : int
    {
      //次回起動モードを意味する復帰モード
      MODE_PREV = -2,
      //何もしない
      MODE_NONE = -1,

      //毎回修復を示す復帰モード
      MODE_RECOVERY_EVERYTIME = 0,
      //更新適用を示す復帰モード
      MODE_UPDATE,
      //毎日修復を示す復帰モード
      MODE_RECOVERY_EVERYDAY,
      //日曜日修復を示す復帰モード
      MODE_RECOVERY_SUNDAY,
      //月曜日修復を示す復帰モード
      MODE_RECOVERY_MONDAY,
      //火曜日修復を示す復帰モード
      MODE_RECOVERY_TUESDAY,
      //水曜日修復を示す復帰モード
      MODE_RECOVERY_WEDNESDAY,
      //木曜日修復を示す復帰モード
      MODE_RECOVERY_THURSDAY,
      //金曜日修復を示す復帰モード
      MODE_RECOVERY_FRIDAY,
      //土曜日修復を示す復帰モード
      MODE_RECOVERY_SATURDAY,
      //手動修復を示す復帰モード
      MODE_RECOVERY_MANUAL,
      //休止修復を示す復帰モード
      MODE_RECOVERY_NOINSTALL,
      //スクラップモード
      MODE_RECOVERY_NODRIVER,
    }

    /// <summary>
    /// ONETIMEアクション
    /// </summary>
    public enum ONE_TIME_ACTION : int
    {
      /// <summary>
      /// Implicit numbering gives ENVSAVE = 1 and FORCEREPAIR = 2; inserting a member in between
      /// would shift these codes.
      /// </summary>
      SKCL_ONETIME_NO = 0,
      SKCL_ONETIME_ENVSAVE,
      SKCL_ONETIME_FORCERECOVER,
    }

    /// <summary>
    /// サブシステム状態
    /// </summary>
    public enum SKSTATUS_CHECKSUBSYSTEM : int
    {
      /// <summary>通常</summary>
      SEQCODE_NORMAL = 0x0,
      /// <summary>更新適用を行おうとしたときに、少なくとも適用処理が一回成功した後に発生する状態</summary>
      SEQCODE_RA_RESAPPLY_SUCCESS = 0x01,
      /// <summary>更新適用を行おうとしたときに、更新適用処理が失敗した後に発生する状態</summary>
      SEQCODE_RA_RESAPPLY_ERROR = 0x02,
      /// <summary>試験配布を行おうとしたときに、少なくとも適用処理が一回成功した後に発生する状態</summary>
      SEQCODE_RA_RESAAPLY_TESTSUCCESS = 0x03,
      /// <summary>試験配布を指定したときに、試験配布処理が失敗した後に発生する状態</summary>
      SEQCODE_RA_RESAPPLY_TESTERROR = 0x04,
      /// <summary>更新適用処理がで既に走っているときに、更新適用処理をキャンセルしたとき</summary>
      SEQCODE_RA_RESAPPLY_CANCEL = 0x05,
      /// <summary>更新適用処理ユーティリティを走らせた直後</summary>
      SEQCODE_RA_RESENTRY = 0x0b,
      /// <summary>更新適用処理を実際に実行するとき</summary>
      SEQCODE_RA_RESAPRRAY = 0x0c,
      /// <summary>試験配布をするとき</summary>
      SEQCODE_RA_TESTDIST = 0x0d,
      /// <summary>Windows Update適用ユーティリティのProcessが立ち上がったとき</summary>
      SEQCODE_WU_REQUEST = 0x15,
      /// <summary>Windows Update適用ユーティリティを正常に開始したとき</summary>
      SEQCODE_WU_RUNNING = 0x16,
      /// <summary>Windows Update適用ユーティリティが正常終了したとき</summary>
      SEQCODE_WU_END = 0x17,
      /// <summary>WindowsUpdate適用ユーティリティを異常終了したとき</summary>
      SEQCODE_WU_ERROR_END = 0x18,
      /// <summary>AUスケジュール起動</summary>
      SEQCODE_WU_RUN_AUSCHEDULE = 0x32,
      /// <summary>BZレベルアップ時</summary>
      SEQCODE_LEVELUP = 0x51,
      /// <summary>正常にアンインストール時</summary>
      SEQCODE_UNINSTALL = 0x52,
      /// <summary>動作保証環境アンインストール</summary>
      SEQCODE_UNINSTALL_OPRULE = 0x53,
      /// <summary>通常更新</summary>
      SEQCODE_UNINSTALL_RULE_DELETEREG = 0x54,
      /// <summary>復元環境更新ダイアログ</summary>
      SEQCODE_UNINSTALL_RULE_DLG = 0x55,
    }

    /// <summary>
    /// サスペンドの設定
    /// </summary>
    public enum RESULT_AEGISAUTH : uint
    {
      /// <summary>
      /// Numeric result codes; WIP is set apart at 99 so it cannot clash with the sequential 1 to
      /// 3.
      /// </summary>
      NO_ERROR = 0, //予約
      AUTH = 1, //遠隔
      LAN = 2, //遠隔
      WAN = 3, //遠隔
      WIP = 99, //WC認証中
    }

    /// <summary>
    /// ユーザサービス環境設定DLL向けの表示メッセージ終了処理
    /// </summary>
    public enum TIMER_DISPMSG_ACTION : int
    {
      /// <summary>
      /// Numbered in order from 0, so DisplayMessage = 0, ShutDown = 1 and Reboot = 2.
      /// </summary>
      DisplayMessage,
      ShutDown,
      Reboot,
    }

    /// <summary>
    /// セキュリティ更新のバージョンアップ対象
    /// </summary>
    public enum SECURITY_UPDATE_PRODUCT : int
    {
      /// <summary>
      /// Values are assigned implicitly in order (Java16 = 0, OS = 9, None = 10), so new products
      /// must be added only at the end to keep existing numbers.
      /// </summary>
      Java16,
      Java17,
      Java18,
      AdobeReader9,
      AdobeReader10,
      AdobeFlashPlayer_ActiveX,
      AdobeFlashPlayer_PluginNpapi,
      AdobeFlashPlayer_PluginPpapi,
      AntiVirusPatternUpdate,
      OS,
      None,
      Java16_x64,
      Java17_x64,
      Java18_x64,
      Java9_x64,
      AdobeReader11,
      AdobeReaderDC,
      AdobeReaderDC64,
      AdobeReaderDCContinuous,
      AdobeReaderClassic15,
      AdobeReaderClassic17,
      AdobeReaderClassic20,

      // 別の版の呼び出し元(セキュリティ診断)が使う名前
      JAVA6UPDATE = Java16,
      JAVA7UPDATE = Java17,
      JAVA8UPDATE = Java18,
      JAVA6UPDATE_64 = Java16_x64,
      JAVA7UPDATE_64 = Java17_x64,
      JAVA8UPDATE_64 = Java18_x64,
      JAVA9UPDATE_64 = Java9_x64,
      ADOBE_READER9 = AdobeReader9,
      ADOBE_READER10 = AdobeReader10,
      ADOBE_READER11 = AdobeReader11,
      ADOBE_READER_DC = AdobeReaderDC,
      ADOBE_READER_DC_64BIT = AdobeReaderDC64,
      ADOBE_READER_DC_CONTINUOUS = AdobeReaderDCContinuous,
      ADOBE_READER_CLASSIC_15 = AdobeReaderClassic15,
      ADOBE_READER_CLASSIC_17 = AdobeReaderClassic17,
      ADOBE_READER_CLASSIC_20 = AdobeReaderClassic20,
      ADOBE_FLASH_PLAYER_ACTIVEX = AdobeFlashPlayer_ActiveX,
      ADOBE_FLASH_PLAYER_PLUGIN_NPAPI = AdobeFlashPlayer_PluginNpapi,
      ADOBE_FLASH_PLAYER_PLUGIN_PPAPI = AdobeFlashPlayer_PluginPpapi,
      WIN_ANTI_VIRUS_SOFT = AntiVirusPatternUpdate,
      WIN_OS_UPDATE = OS,
      WINDOWSUPDATESYSTEM = OS,
    }

    /// <summary>
    /// WindowsUpdateのポリシー参照ID
    /// </summary>
    public enum ReferenceID_Windows10UpdateSupport : int
    {
      /// <summary>
      /// WU制御レジストリ更新
      /// </summary>
      WinUpdCtrl = 1100,

      /// <summary>
      /// WU新・品質レジストリ更新
      /// </summary>
      QualityWinUpdCtrl = 1100,

      /// <summary>
      /// WU機能更新レジストリ更新
      /// </summary>
      ForceWinUpdCtrl = 1100
    }

    /// <summary>
    /// PARAMETER_EXバッファ(BINARY)情報
    /// </summary>
    public enum PARMEX_NFWDATA_STARTPOS : int
    {
      /// <summary>
      /// バッファ管理ｺｰﾄﾞd
      /// </summary>
      McID = 0,

      /// <summary>
      /// 端末名称
      /// </summary>
      McComputer = 5,

      /// <summary>
      /// 実行/ｾｷｭﾘﾃｨ日時
      /// </summary>
      ExecSecDate = 70,

      /// <summary>
      /// 管理プランID
      /// </summary>
      MngplID = 87,

      /// <summary>
      /// QUPﾌｪｰｽﾞ 適用済フラグ
      /// </summary>
      QupApplyMode = 92,

      /// <summary>
      /// OS機能  クイック復旧機能
      /// </summary>
      Opt_OsQuickRecovery = 97,

      /// <summary>
      /// OS機能  リモート操作機能
      /// </summary>
      Opt_RemoteMonitoring = 102,

      /// <summary>
      /// ｲﾍﾞﾝﾄﾛｸﾞ,ﾃﾞｨｽｸｱﾗｰﾄ発生日時
      /// </summary>
      WindowsEventAlertTime = 107,

      /// <summary>
      /// OS機能  ファイル送受信機能
      /// </summary>
      Opt_LapLink = 124,

      /// <summary>
      /// ﾗﾗｲﾝｾｷｭﾘﾃｨｺｰﾄﾞ（ﾄﾗｲｱｰﾙのみ）
      /// </summary>
      LLCode = 130,

      /// <summary>
      /// 実行/ｳｲﾙｽｱﾗｰﾄ/ｾｷｭﾘﾃｨﾁｪｯｸ日時(UTC)
      /// </summary>
      ExecVirusAlertDateTime = 150,

      /// <summary>
      /// 管理ポリシー バージョン
      /// </summary>
      MngplVersion = 180,

      /// <summary>
      /// 前回再起動日
      /// </summary>
      RebootDay = 200,

      /// <summary>
      /// 起動案内通知回数
      /// </summary>
      NotiNotifyCount = 210,

      /// <summary>
      /// 更新完了前回アクセスURL
      /// </summary>
      LastURLUpdated = 220,

      /// <summary>
      /// 更新対象前回アクセスURL
      /// </summary>
      LastURLVisited = 250,

      /// <summary>
      /// バージョン情報
      /// </summary>
      ProductInfo = 280,

      /// <summary>
      /// OS機能　省電力機能
      /// </summary>
      Opt_Inssc = 1400,

      /// <summary>
      /// OS機能　USB登録機能
      /// </summary>
      Opt_UsbReg = 1406,

      ///<summary>
      ///管理プランID(Long)
      ///</summary>
      MngplIDLong = 1412,
    }


    /// <summary>
    /// エージェントの実行状態
    /// </summary>
    public enum EXECUTE_FLAG : int
    {
      /// <summary>セキュリティチェック実行中</summary>
      SecurityCheck = 0x00,
      /// <summary>PLMポリシー適用中</summary>
      ApplyPolicy,
      /// <summary>サーバーへ通知（遠隔監視）中</summary>
      NotifyServer,
      /// <summary>資産情報取得中</summary>
      GetAssetInfo,
    }


    /// <summary>
    /// ユーザーが利用できるオプション機能
    /// </summary>
    public enum OptionName : int
    {
      /// <summary>遠隔監視</summary>
      RemoteMonitoring = 0x00,

      /// <summary>クイック復旧</summary>
      OsQuickRecovery,

      /// <summary>LapLink</summary>
      LapLink,

      /// <summary>省電力</summary>
      Inssc,

      /// <summary>USB登録</summary>
      UsbReg,

      /// <summary>自己署名証明書のインストール</summary>
      InstallSelfSignedCertificate,
    }

    /// <summary>
    /// ParmEx(NFWデータ)に保存するエージェントデータの位置
    /// </summary>
    public enum SandBoxConstntValue : int
    {
      /// <summary>各種機能の設定値(製品オプション情報)</summary>
      AGENT_OPTINFODATA_KEY = 2048,
    }

    /// <summary>
    /// 操作バッファ(parm_ex)  アクションコード　
    /// </summary>
    public enum ReferenceID_WRO : int
    {
      /// <summary>
      /// 端末LOCK処理
      /// </summary>
      Lockout = 100,

      /// <summary>
      /// 端末LOCK解除
      /// </summary>
      Unlock = 110,

      /// <summary>
      /// ｼｽﾃﾑﾄﾞﾗｲﾌﾞWIPE
      /// </summary>
      Wipe = 200,

      /// <summary>
      /// ﾃﾞｰﾀﾏｧｲﾙ削除 
      /// </summary>
      Delete = 300,
    }


    /// <summary>
    /// 操作バッファ(parm_ex)  アクションコード　
    /// </summary>
    public enum ReferenceID_PLM : int
    {
      /// <summary>
      /// PLM適用
      /// </summary>
      Apply = 10
    }

    /// <summary>
    /// 操作バッファ(parm_ex)  アクションコード　
    /// </summary>
    public enum ReferenceID_DTR : int
    {
      /// <summary>
      /// 仮想環境ログオン時刻通知
      /// </summary>
      DtrEnvironment = 10,

      /// <summary>
      /// バックアップデータサーバ格納実行要求
      /// </summary>
      DtrBackup = 15
    }


    /// <summary>
    /// 操作バッファ(parm_ex)  アクションコード　
    /// </summary>
    public enum ReferenceID_BZP : int
    {
      /// <summary>
      /// ログ機能動作ログ
      /// </summary>
      Logging = 10,

      /// <summary>
      /// ログ機能Windowsイベントログ
      /// </summary>
      Logging_Event = 15,

      /// <summary>
      /// ログ機能動作ログ/Windowイベントログ
      /// </summary>
      Logging_All = 50
    }

    /// <summary>
    /// Eco家族資産変更通知
    /// </summary>
    public enum ReferenceID_AssetNoChange : int
    {
      /// <summary>
      /// 資産変更
      /// </summary>
      AssetNoChange = 750
    }

    /// <summary>
    /// WEBフィルタリングオプション
    /// </summary>
    public enum ReferenceID_WEB : int
    {
      /// <summary>
      /// メッセージ
      /// </summary>
      Message = 700
    }

    /// <summary>UIに表示するメッセージの応答結果</summary>
    public enum RESULT_DISPMSG : int
    {
      /// <summary>処理終了</summary>
      END=0,

      /// <summary>処理終了[OKボタン押下]</summary>
      END_OK=1,
      /// <summary>処理終了[キャンセルボタン押下]</summary>
      END_CANCEL=2
    }

    /// <summary>
    /// メッセージ画面で使用するバブルアイコン
    /// </summary>
    public enum ToolTipIcon : int
    {
      /// <summary>情報（エンブレム付き）</summary>
      None,

      /// <summary>情報（番号付き）</summary>
      Info,

      /// <summary>警告</summary>
      Warning,

      /// <summary>エラー</summary>
      Error
    }


    #region その他
    /// <summary>更新/保存モード</summary>
    public enum DTR_BACKUPSEQ : int
    {
      /// <summary>開始時</summary>
      START = 0,

      /// <summary>バックアップ処理</summary>
      BACKUP = 1,

      /// <summary>削除処理</summary>
      DELETE = 2,

      /// <summary>ログ取得</summary>
      LOG = 3,

      /// <summary>通常更新の同期</summary>
      SYNC = 4
    }

    /// <summary>使用状況ダッシュボードへ送信するイベント一覧のサーバー設定値</summary>
    public enum USEINFO_EVENT : int
    {
      /// <summary>通常起動</summary>
      EVENT_POWER_ON = 1000,

      /// <summary>シャットダウン</summary>
      EVENT_POWER_OFF = 1001,

      /// <summary>ログオン</summary>
      EVENT_LOGON = 1002,

      /// <summary>ログオフ</summary>
      EVENT_LOGOFF = 1003,

      /// <summary>スクリーンセーバ</summary>
      EVENT_SCREENSAVERON = 1004,

      /// <summary>スクリーンセーバ回復</summary>
      EVENT_SCREENSAVEROFF = 1005,

      /// <summary>ユーザサスペンド移行</summary>
      EVENT_SUSPEND_START_LOGON = 1006,

      /// <summary>ユーザサスペンド解除</summary>
      EVENT_SUSPEND_END_LOGON = 1007,

      /// <summary>リモートシャットダウンサスペンド移行</summary>
      EVENT_SUSPEND_START = 1008,

      /// <summary>リモートスリープサスペンド解除</summary>
      EVENT_SUSPEND_END = 1009,

      /// <summary>Bz環境変更正常終了</summary>
      EVENT_SETCLIENTENV_SUCCESS = 2000,

      /// <summary>Bz環境変更異常終了</summary>
      EVENT_SETCLIENTENV_ERROR = 2001,

      /// <summary>再起動の要求を受信</summary>
      EVENT_REMOTEREBOOT_SUCCESS = 2100,

      /// <summary>再起動の要求でエラー</summary>
      EVENT_REMOTEREBOOT_ERROR = 2101,

      /// <summary>シャットダウンの要求を受信</summary>
      EVENT_REMOTESHUTDOWN_SUCCESS = 2102,

      /// <summary>シャットダウンの要求でエラー</summary>
      EVENT_REMOTESHUTDOWN_ERROR = 2103,

      /// <summary>ログオンの要求を受信</summary>
      EVENT_REMOTELOGON_SUCCESS = 2104,

      /// <summary>ログオンの要求でエラー</summary>
      EVENT_REMOTELOGON_ERROR = 2105,

      /// <summary>ログオフの要求を受信</summary>
      EVENT_REMOTELOGOFF_SUCCESS = 2106,

      /// <summary>ログオフの要求でエラー</summary>
      EVENT_REMOTELOGOFF_ERROR = 2107,

      /// <summary>環境変更の要求を受信</summary>
      EVENT_CHANGEOS_SUCCESS = 2108,

      /// <summary>環境変更の要求でエラー</summary>
      EVENT_CHANGEOS_ERROR = 2109,

      /// <summary>WindowsUpdate</summary>
      EVENT_WINUPDATE = 2504,

      /// <summary>システム復元スタート</summary>
      EVENT_SROSETTING_START = 2900,

      /// <summary>システム復元正常終了</summary>
      EVENT_SROSETTING_SUCCESS = 2901,

      /// <summary>システム復元異常終了</summary>
      EVENT_SROSETTING_ERROR = 2902
    }

    #endregion その他

    /// <summary>
    /// スクリーンセーバの状態
    /// </summary>
    public static uint SPI_GETSCREENSAVERRUNNING = 114;


    /// <summary>バブル通知表示用レジストリ値のセットアップ完了アップデートの名前あたりの値</summary>
    public const string REGNAME_NOTIFYBALLOON_TITLE = "NotifyBalloonTitle";

    /// <summary>バブル通知表示用レジストリ値のお知らせメッセージの名前あたりの値</summary>
    public const string REGNAME_NOTIFYBALLOON_MSG = "NotifyBalloonMsg";

    /// <summary>バブル通知表示用レジストリ値のアイコン（いまは決めうち）の名前あたりの値</summary>
    public const string REGNAME_NOTIFYBALLOON_ICON = "NotifyBalloonIcont";

    /// <summary>バブル通知表示用レジストリ値の表示される時間の名前あたりの値</summary>
    public const string REGNAME_NOTIFYBALLOON_TIMEOUT = "NotifyBalloonTimeout";

    /// <summary>セキュリティチェック完了イベントのミューテックス名</summary>
    public const string MUTEX_SECURITYCHECK_FINISH = @"Global\SecurityCheckFinish";

    #region BzAgent.レジストリ

    /// <summary>ログオンした日時を取得するグローバル領域のキー</summary>
    public const string REGNAME_LOGON_DATA = "LogonTime";

    /// <summary>ログオンしたユーザ名を取得するグローバル領域のキー</summary>
    public const string REGNAME_LOGON_USERNAME = "LogonUserName";

    #endregion BzAgent.レジストリ

    /// <summary> エージェント存在確認用のミューテックス</summary>
    public const string MUTEX_AGENT_EXIST = @"Global\ExistBzAgent";

    /// <summary>
    ///疑似未完了データ保存キャッシュ計算用
    ///4バイト(MCID)+63バイト(端末名称)
    /// </summary>
    public const int MCID_BYTE_LENGTH = 4;

    /// <summary>
    ///疑似未完了データ保存キャッシュ計算用
    ///4バイト(MCID)+63バイト(端末名称)
    /// </summary>
    public const int MCCOMPUTER_BYTE_LENGTH = 63;

    /// <summary>
    ///疑似未完了データ保存キャッシュ計算用
    ///実行/セキュリティ日時 yyyyMMddHHmmssff_  
    /// </summary>
    public const int EXECUTE_SECDATE_BYTE_LENGTH = 16;

    /// <summary>
    ///疑似未完了データ保存キャッシュ計算用
    ///バイナリファイル yyyy/MM/dd HH:mm:ssUTC_    
    /// </summary>
    public const int EXECUTE_VIRUSALERT_DATETIME_BYTE_LENGTH = 28;

    /// <summary>
    ///疑似未完了データ保存キャッシュ計算用
    ///管理プランID 4バイト
    /// </summary>
    public const int MNGPLID_BYTE_LENGTH = 4;

    /// <summary>
    ///疑似未完了データ保存キャッシュ計算用
    ///管理ポリシーVersion 24バイト
    /// </summary>
    public const int MNGPLVERSION_BYTE_LENGTH = 24;


    /// <summary>
    ///疑似未完了データ保存キャッシュ計算用
    ///レジストリから取得したラプラスリンクコード
    /// <strong>17桁+"-"=18文字=36バイト</strong>
    /// </summary>
    public const int LLCODE_BYTE_LENGTH = 18;

    /// <summary>
    ///疑似未完了データ保存キャッシュ計算用
    ///QUP用
    /// <strong>4バイト</strong>
    /// </summary>
    public const int QUP_APPLYMODE_LENGTH = 4;

    /// <summary>
    ///疑似未完了データ保存キャッシュ計算用
    ///オプション機能導入フラグ
    /// </summary>
    public const int OPTION_FLG_LENGTH = 4;


    /// <summary>
    ///疑似未完了データ計算用(ダッシュボード通知ログクリア)
    ///起動後経過時間(ブート後時間) 16バイト
    /// </summary>
    public const int BOOT_TIME_LENGTH = 16;

    /// <summary>
    ///疑似未完了データ計算用(セキュリティチェック展開データ)
    ///再起動日 8バイト
    /// </summary>
    public const int REBOOT_DAY_LENGTH = 8;

    /// <summary>
    ///疑似未完了データ計算用(セキュリティチェック展開データ)
    ///NOTIFY通知回数
    /// </summary>
    public const int NOTNOTIFY_COUNT_LENGTH = 10;

    /// <summary>
    ///疑似未完了データ計算用(セキュリティチェック展開データ)
    ///最後にアクセスした日時
    /// </summary>
    public const int LAST_URL_LENGTCH = 28;

    /// <summary>
    ///疑似未完了データ計算用(セキュリティチェック展開データ)
    ///バージョン情報
    /// </summary>
    public const int PRODUCT_INFO_LENGTH = 1024;


    /// <summary>
    ///既存バッファのレイアウト移動に対応するための追加フラグ
    /// </summary>
    public const int MNGPLID_LONG_BYTE_LENGTH = 8;


    /// <summary>
    ///マルチブート種別
    /// </summary>
    public enum MULTIBOOT_TYPE : int
    {
      /// <summary>
      /// Main is 0 and Sub is 1.
      /// </summary>
      Main = 0,
      Sub = 1,
    }

    /// <summary> 
    ///セキュリティアップデートXML情報 
    /// </summary >

    internal const string SEC_SCHEDULE_XML = "BzSecSchedule.xml";


    /// <summary>
    /// バッファの最大長
    /// </summary>
    public const int MAX_BUFFER = 260;

    /// <summary>
    /// recovery フォルダ名
    /// </summary>
    public const string SRO_CLIENT_PATH = "SystemRecovery Client";

    /// <summary>
    /// cooperationMelriraInfo.exe
    /// </summary>
    public const string COOPERATION_MELRIRA_INFO_PROCESS_NAME = "CooperationMelriraInfo";
  }
}
