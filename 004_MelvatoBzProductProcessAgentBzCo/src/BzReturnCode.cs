/*
 * Gathers the integer result codes used across the agent, with 0 meaning success and nearly every
 * failure negative. The codes fall into ranges: -1100 to -1117 for ledger and database failures,
 * -1199 to -1203 and -2000 to -2017 for general processing, and -3002 to -3005 for path and file
 * I/O. The SKAAPI layer uses -14084 to -10000, and the SKCLIENT layer uses -1000 to 0.
 * BzClientData.Read and Write return 0 or ERR_FILEIO from here. Several names share one value, so
 * a code read back from a call cannot always be turned into a single name.
 */
namespace Melvato.BzProduct.Process.Agent.BzConfig
{
	/// <summary>
	/// Const values are copied into every calling assembly when it compiles. Changing a number here
	/// only reaches those assemblies after they are rebuilt.
	/// </summary>
	public class BzReturnCode
	{
		/// <summary>
		/// 0 is also SKERR_NOERR, SKRTN_SUCCESS and SK_API_RTNCODE_SUCCESS at the end of the class,
		/// so a success check against any of the four names matches the same result.
		/// </summary>
		public const int ERR_SUCCESS = 0;		//	成功
		/// <summary>
		/// This block runs from -1100 to -1117 with no gaps, one code for each ledger or database
		/// failure named beside it.
		/// </summary>
		public const int ERR_NOTEXIST_ID = -1100;		//	指定依存IDが登録台帳にない
		public const int ERR_NOTEXIST_MACHINEID = -1101;		//	指定依存IDの端末確保情報台帳が登録台帳にない
		public const int ERR_NOTEXIST_CONTAINER_ID = -1102;		//	指定依存IDのコンテナ関連情報台帳が登録台帳にない
		public const int ERR_NOTEXIST_RESOURCE_ID = -1103;		//	指定依存IDのリソース管理情報台帳が登録台帳にない
		public const int ERR_ADD_RECORD = -1104;		//	指定依存IDの登録台帳の申請IDレコードが追加できずに失敗した場合
		public const int ERR_DELETE_RECODE = -1105;		//	同上
		public const int ERR_UPDATE_RECODE = -1106;		//	同上
		public const int ERR_STATE = -1107;		//	状態遷移チェックで失敗した場合
		public const int ERR_NORECORD = -1108;		//	指定依存IDの該当情報台帳に一致するレコードが見つからない場合
		public const int ERR_EXIST_CONTAINERNAME = -1109;		//	指定依存IDのコンテナ名が登録台帳に複数存在する場合
		public const int ERR_DB_CONNECT = -1110;		//	データベース接続エラー
		public const int ERR_DB_ACCESS = -1111;		//	データアクセスエラー
		public const int ERR_COUNTER_INCREMENT = -1112;		//  カウンタ値の増加に失敗した場合
		public const int ERR_EXIST_RESOURCENAME = -1113;		//	指定依存IDのリソース管理情報台帳と
																//	コンテナ関連情報台帳のリソース名称がそれぞれ存在する場合
		public const int ERR_DB_DEADLOCK = -1114;  //  DBデッドロック警告エラー
		public const int ERR_INVALID_PARM = -1115;  //	無効なパラメータ指定が設定された場合
		public const int ERR_EXIST_OFFLIME = -1116;  //	指定依存IDの端末確保情報台帳と登録台帳が存在する場合
													 //  オフラインモードのファイル作成等に失敗した場合
		public const int ERR_APPLY_EXECUTING = -1117;		//	処理中の申請情報が存在した場合

		public const int ERR_INTERNALERROR = -1199;//	内部エラー
		public const int ERR_CANCELED = -1202;//	キャンセルされました
		/// <summary>
		/// ERR_FILE_WRITE (-1203) is a different number from ERR_FILEIO (-3004), the code
		/// BzClientData.Write returns when a section fails. A caller comparing with -1203 therefore
		/// does not see that case.
		/// </summary>
		public const int ERR_FILE_WRITE = -1203;	//	ファイル書き込み失敗

		public const int ERR_UPDATEINFO_LOADFAILED = -2000;
		public const int ERR_UPDATEINFO_SAVEFAILED = -2001;
		public const int ERR_SET_ACL_FAILED = -2002;
		public const int ERR_MAKETMPFILE_FAILED = -2003;
		public const int ERR_DIFFFIND_FAILED = -2004;
		public const int ERR_REMOTING = -2005;
		public const int ERR_SOCKET = -2006;
		public const int ERR_NO_NETWORKINFO = -2007;
		public const int ERR_REGIST_TASK_FAILED = -2008;
		/// <summary>
		/// ERR_DIR_NOTEXIST and ERR_MOVEFILE_EX_FAILED are positive, 2009 and 2010, while their
		/// neighbours are negative. A caller that treats only values below 0 as failures passes
		/// these two through as non-negative results.
		/// </summary>
		public const int ERR_DIR_NOTEXIST = 2009;		//  インストール先のディレクトリが存在していなかった。
		public const int ERR_MOVEFILE_EX_FAILED = 2010;    //  削除しなかったため、レジストリに再起動後の削除情報を書き込んだ。
		public const int ERR_CHECK_SIGNATURE = -2011;
		public const int ERR_REGSVR32_REG_FAILED = -2012;		//	指定されたコマンドの実行に失敗しました。
		public const int ERR_REGSVR32_UNREG_FAILED = -2013;		//	指定されたコマンドの実行に失敗しました。
		public const int ERR_REMOTEFILE_OPERATE_FAILED = -2014;//	リモートファイル操作失敗
		public const int ERR_FILETRANS_EXCEPTION = -2015;
		public const int ERR_FILELISTDB_INCORRECT = -2016;//	ファイルリスト内容不正
		public const int ERR_SERVER_SESSION_DISCONNECT = -2017; // サーバ側がディスコネクト

		/// <summary>
		/// -999 is also SKERR_UNKNOWN, so an unknown result from either family compares equal to
		/// both names.
		/// </summary>
		public const int ERR_UNKNOWN = -999;				//	不明エラー


		/// <summary>
		/// -3002 to -3005 cover path and file access. ERR_FILEIO, -3004, is the code
		/// BzClientData.Read and Write set when any section fails.
		/// </summary>
		public const int ERR_NOPAH = -3002;			//パス不正
		public const int ERR_FILEIO = -3004;		//ファイルI/Oエラー
		public const int ERR_ACCESS = -3005;		//参照エラー

		/// <summary>
		/// These two answer yes or no rather than report an error, and their 0 is also the success
		/// value. The call that produced the number decides whether 0 means success or that no
		/// container exists.
		/// </summary>
		public const int RET_EXIST_CONTAINER = 1;     //  コンテナが存在する
		public const int RET_NOTEXIST_CONTAINER = 0;     //	コンテナが存在しない

		//----------------------------------------------------------------------
		//	SKAAPIエラーコード
		//----------------------------------------------------------------------
		public const int SKERR_SKAAPI_DELETE_PREINSTALL_FILE = -14084;				//プリインストール実行ファイルを削除できません。
		/// <summary>
		/// The SKAAPI codes lie between -14084 and -10000, all below SKERR_MINERROR (-1000), so
		/// they never collide with the SKCLIENT codes further down. The leading digits group them:
		/// -14xxx for named files, -13xxx for general files, boot files and driver attributes, and
		/// -12xxx for the preparation-phase registry. -11xxx covers disk areas, MBR and boot data,
		/// and -10xxx covers memory, RAM disk and encryption.
		/// </summary>
		public const int SKERR_SKAAPI_CREATE_PREINSTALL_FILE = -14080;				//プリインストール実行ファイルを作成できません。
		public const int SKERR_SKAAPI_DELETE_PARMEX_FILE = -14074;				//SKAドライバからアクセスされるファイルを削除できません。
		public const int SKERR_SKAAPI_WRITE_PARMEX_FILE = -14073;				//SKAドライバからアクセスされるファイルを書き込めません。
		public const int SKERR_SKAAPI_READ_PARMEX_FILE = -14072;				//SKAドライバからアクセスされるファイルを読み込めません。
		public const int SKERR_SKAAPI_OPEN_PARMEX_FILE = -14071;				//SKAドライバからアクセスされるファイルをオープンできません。
		public const int SKERR_SKAAPI_CREATE_PARMEX_FILE = -14070;				//SKAドライバからアクセスされるファイルを作成できません。
		public const int SKERR_SKAAPI_READ_BIOSHOOK_BIN_FILE = -14062;				//SkBioshk.bin ファイルを読み込めません
		public const int SKERR_SKAAPI_OPEN_BIOSHOOK_BIN_FILE = -14061;				//SkBioshk.bin ファイルをオープンできません
		public const int SKERR_SKAAPI_READ_BOOTMENU_BIN_FILE = -14052;				//SkBootmn.bin ファイルを読み込めません
		public const int SKERR_SKAAPI_OPEN_BOOTMENU_BIN_FILE = -14051;				//SkBootmn.bin ファイルをオープンできません
		public const int SKERR_SKAAPI_READ_HDDBOOT_BIN_FILE = -14042;				//SkHddbmn.bin ファイルを読み込めません
		public const int SKERR_SKAAPI_READ_BOOTLOAD_BIN_FILE = -14032;				//SkBootldr.bivn ファイルを読み込めません
		public const int SKERR_SKAAPI_READ_PROGRAM_DAT_FILE = -14022;				//Program.dat ファイルを読み込めません
		public const int SKERR_SKAAPI_OPEN_PROGRAM_DAT_FILE = -14021;				//Program.dat ファイルをオープンできません
		/// <summary>
		/// In every named-file group here, the last digit gives the operation: 0 create, 1 open, 2
		/// read, 3 write, 4 delete and 5 close. The check-mark file adds 6 rename, 7 encrypt and 8
		/// decrypt. For example, the Program.dat group starts at -14020, so reading it is -14020 -
		/// 2 = -14022.
		/// </summary>
		public const int SKERR_SKAAPI_CREATE_PROGRAM_DAT_FILE = -14020;				//Program.dat ファイルを作成できません
		public const int SKERR_SKAAPI_DECRYPT_CHECK_MARK_FILE = -14018;				//チェックマークファイルを解読できません
		public const int SKERR_SKAAPI_ENCRYPT_CHECK_MARK_FILE = -14017;				//チェックマークファイルを暗号化できません
		public const int SKERR_SKAAPI_RENAME_CHECK_MARK_FILE = -14016;				//チェックマークファイルのファイル名を変更できません
		public const int SKERR_SKAAPI_CLOSE_CHECK_MARK_FILE = -14015;				//チェックマークファイルをクローズできません
		public const int SKERR_SKAAPI_WRITE_CHECK_MARK_FILE = -14013;				//チェックマークファイルを書き込めません
		public const int SKERR_SKAAPI_READ_CHECK_MARK_FILE = -14012;				//チェックマークファイルを読み込めません
		public const int SKERR_SKAAPI_OPEN_CHECK_MARK_FILE = -14011;				//チェックマークファイルをオープンできません
		public const int SKERR_SKAAPI_CREATE_CHECK_MARK_FILE = -14010;				//チェックマークファイルを作成できません
		public const int SKERR_SKAAPI_CLOSE_TARGET_FILE = -14005;				//対象ファイルをクローズできません
		public const int SKERR_SKAAPI_DELETE_TARGET_FILE = -14004;				//対象ファイルを削除できません
		public const int SKERR_SKAAPI_WRITE_TARGET_FILE = -14003;				//対象ファイルを書き込めません
		public const int SKERR_SKAAPI_READ_TARGET_FILE = -14002;				//対象ファイルを読み込めません
		public const int SKERR_SKAAPI_OPEN_TARGET_FILE = -14001;				//対象ファイルをオープンできません
		public const int SKERR_SKAAPI_CREATE_TARGET_FILE = -14000;				//対象ファイルを作成できません
		public const int SKERR_SKAAPI_OPEN_FILE = -13011;				//ファイルをオープンできません
		public const int SKERR_SKAAPI_CREATE_FILE = -13010;				//ファイル(xxxxxx)を作成できません
		public const int SKERR_SKAAPI_BOOTFILE_NOT_EXIST = -13002;				//指定されたブートファイルが見つかりませんでした
		public const int SKERR_SKAAPI_SET_ATTRIBUTE_PREF = -13001;				//ドライバのPreferenceに属性情報を保存できません
		public const int SKERR_SKAAPI_SET_ATTRIBUTE_ENV = -13000;				//ドライバのEnvironmentに属性情報を保存できません
		public const int SKERR_SKAAPI_SET_SKRAM_REGISTRY = -12019;				//準備フェースのレジストリを更新できません(SKRAM設定)
		public const int SKERR_SKAAPI_SET_SKFSD_REGISTRY = -12017;				//準備フェースのレジストリを更新できません(SKFSD設定)
		public const int SKERR_SKAAPI_SET_SKFIL_REGISTRY = -12015;				//準備フェースのレジストリを更新できません(SKFIL設定)
		public const int SKERR_SKAAPI_GET_TIMEINFO_SECTOR_REGISTRY = -12012;				//準備フェースのレジストリから時刻情報のセクタ番号を取得できません
		public const int SKERR_SKAAPI_SET_PARMEX_REGISTRY = -12011;				//準備フェースのレジストリを更新できません(PARMEXパス設定)
		public const int SKERR_SKAAPI_SET_CHECK_FILE_PATH_REGISTRY = -12009;				//準備フェースのレジストリを更新できません(照合ファイルパス設定)
		public const int SKERR_SKAAPI_GET_CHECK_FILE_PATH_REGISTRY = -12008;				//準備フェースのレジストリから照合ファイルのパスを取得できません
		public const int SKERR_SKAAPI_SET_HARDDISK_SIGNATURE_REGISTRY = -12007;				//ハードディスクの識別情報を準備フェースのレジストリに保存できません
		public const int SKERR_SKAAPI_SET_HARDDISK_NUM_REGISTRY = -12005;				//ハードディスク搭載数を準備フェースのレジストリに保存できません
		public const int SKERR_SKAAPI_GET_INSTALLED_PATH = -12002;				//準備フェースのレジストリからインストールされている場所を取得できません
		public const int SKERR_SKAAPI_GET_REGKEY = -12000;				//準備フェースのレジストリを取得できません
		public const int SKERR_SKAAPI_INVALID_TIMEINFO = -11028;				//時刻情報が正しくありません
		public const int SKERR_SKAAPI_READ_TIMEINFO = -11026;				//時刻情報を読み込めません
		public const int SKERR_SKAAPI_READ_PARTITION_INFO = -11024;				//ハードディスクのパーティション情報を読み込めません
		public const int SKERR_SKAAPI_WRITE_DISK_IO_ERROR_FILENAME = -11023;				//ハードディスクからの読み込み・書き込みに失敗したファイル名・フォルダ名を書き込めません
		public const int SKERR_SKAAPI_WRITE_RECOVERY_POINT_INFO = -11021;				//復元ポイント情報を書き込めません
		public const int SKERR_SKAAPI_WRITE_BOOT_SELECT_COMMENT = -11019;				//ブート選択画面のコメントを書き込めません
		public const int SKERR_SKAAPI_WRITE_BIOSHOOK_BIN = -11017;				//SkBioshk.binファイルを書き込めません
		public const int SKERR_SKAAPI_WRITE_BOOTMENU_BIN = -11015;				//SkBootmn.binファイルを書き込めません
		public const int SKERR_SKAAPI_WRITE_BOOTLOAD_BIN = -11013;				//SkBootldr.binファイルを書き込めません
		public const int SKERR_SKAAPI_WRITE_RECOVERY_POINT_MBR = -11011;				//復元ポイント用MBRコードを書き込めません
		public const int SKERR_SKAAPI_WRITE_VIRTUAL_MBR = -11009;				//仮想MBRを書き込めません
		public const int SKERR_SKAAPI_WRITE_MBR = -11007;				//MBRを書き込めません
		public const int SKERR_SKAAPI_READ_MBR = -11006;				//MBRを読み込めません
		public const int SKERR_SKAAPI_WRITE_PARMEX_AREA = -11005;				//パラメータ拡張領域を書き込めません
		public const int SKERR_SKAAPI_READ_PARMEX_AREA = -11004;				//パラメータ拡張領域を読み込めません
		public const int SKERR_SKAAPI_WRITE_EXT_DATAAREA = -11003;				//SK拡張データ領域を書き込めません
		public const int SKERR_SKAAPI_READ_EXT_DATAAREA = -11002;				//SK拡張データ領域を読み込めません
		public const int SKERR_SKAAPI_WRITE_DATAAREA = -11001;				//SKデータ領域を書き込めません
		/// <summary>
		/// Within -11000 to -11028, every read code is even and every write code odd, and they pair
		/// up from the bottom. Reading the SK data area is -11000 and writing it is -11001; reading
		/// the MBR is -11006 and writing it is -11007.
		/// </summary>
		public const int SKERR_SKAAPI_READ_DATAAREA = -11000;				//SKデータ領域を読み込めません
		public const int SKERR_SKAAPI_DISK_ENCRYPTED = -10009;				//クライアントのハードディスクが暗号化されているため、実行できません
		public const int SKERR_SKAAPI_GET_CHECK_FILE_PATH = -10005;				//照合ファイルがあるパスを取得できません
		public const int SKERR_SKAAPI_DECRYPT_DATA = -10004;				//情報を解読できません
		public const int SKERR_SKAAPI_ENCRYPT_DATA = -10003;				//情報を暗号化できません
		public const int SKERR_SKAAPI_RAMDISK_NOT_FOUND = -10002;				//RAMディスクが存在しません
		public const int SKERR_SKAAPI_NOT_RAMDISK_MODE = -10001;				//RAMディスクモードは使用できません
		/// <summary>
		/// -10000 to -10009 cover memory, RAM disk mode, encryption and decryption, the check-file
		/// path and an encrypted client disk.
		/// </summary>
		public const int SKERR_SKAAPI_ALLOCATE_MEMORY = -10000;				//メモリを確保できません

		//----------------------------------------------------------------------
		//	SKCLIENTエラーコード
		//----------------------------------------------------------------------
		public const int SKERR_MINERROR = -1000;
        /// <summary>
        /// SKERR_MINERROR just above is -1000, one below this value. Every SKCLIENT code from here
        /// to the end lies between -999 and 0, so v &gt; SKERR_MINERROR &amp;&amp; v &lt;= 0 holds
        /// for all of them.
        /// </summary>
        public const int SKERR_UNKNOWN = -999;

        // jpaprp001.dll用
        public const int SKERR_UNINSTALLEXEC = -998;	// アンインストール実行
		public const int SKERR_NEEDREBOOT = -997;	// 機器の再起動を促した(相互作用からログオフ経由で起動してる場合に新規作成などを行う場合に発生する)
		public const int SKERR_NEEDSHUTDOWN = -996;	// 機器のシャットダウンを促した(相互作用から終了処理経由で起動してる場合に新規作成などを行う場合に発生する)
		public const int SKERR_NEEDLOGOFF = -995;	// 機器のログオフを促した
        public const int SKERR_EXECUNINSTALL = -994;	// コマンド実行抑止中にクライアント処理を呼び出してしまった場合
        public const int SKERR_JOBEXECUTINGNOW = -993;      // ジョブ二重起動防止による場合
        public const int SKERR_HANDLEEND = -991;            // 一度、処理が成功(０)したジョブを３回以上呼び出し場合
        public const int SKERR_NEEDRELOAD = -990;			// セットアップユーティリティから経由されていない(コマンドプロンプトから直接起動されているなど)
		public const int SKERR_TERMINATE = -980;			// ユーザーによる強制終了

        public const int SKERR_IGNORESIGN = -970;      //   署名付きドライバ関連機能のエラーを無視する
		public const int SKERR_NOTAVAILABLEFUNCTION = -950;     //  OSがサポートしていない機能

		public const int SKERR_REGMERGE = -910;			//レジストリの変更に問題があります

		public const int SKERR_TIMEOUT = -900;		//外部プロセス起動チェック時にタイムアウトエラーが発生した

		public const int SKERR_LCMUSERADD = -851;	// ＬＣＭ移行ソフトインストール時にユーザー追加を行ったが
													// その後なんらかの処理によりインストールが中断された
		public const int SKERR_LCMUSERDOCADD = -850;	// ＬＣＭ移行ソフトインストール時にユーザーフォルダ作成を
														// 行ったがその後なんらかの処理によりインストールが中断された


		public const int SKERR_NOTEXECJOBAPPLY = -823;				//ジョブ申請受付処理が最後まで実行されなかった
		public const int SKERR_ALREADYEXECJOBAPPLY = -822;				//ジョブ申請受付処理がすでに最後の受付処理が実行された
		public const int SKERR_CANCELIGNORE = -821;				//SLFキャンセルしたため、機器への配信処理をキャンセルした
		public const int SKERR_CLIENTID_IND_NG = -820;				//処理エラー(クライアントＩＤが取得できない)

		public const int SKERR_SKSTATUS_UNNORMAL70 = -811;					// ＳＫステータスが正常でないため処理を実施できませんでした
		public const int SKERR_SKSTATUS_UNNORMAL = -810;					// ＳＫステータスが正常でないため処理を実施できませんでした

		//----------------------------------------------------
		// リモートログオン機能関連
		//----------------------------------------------------
		public const int SKERR_REMOTELOGON_IGNORESTATUS = -809;		// クライアント状態フラグを削除できない状態やサーバー側で
																	// 受付中ではないためクライアント側の以来を解除できない場合

		public const int SKERR_REMOTELOGON_NOTSUPPORT = -808;		// リモートの方法がSKGinaかStartLogOnのどちらでもないなど
		/// <summary>
		/// The remote logon and logon-state codes run from -809 to -800 with no gaps.
		/// </summary>
		public const int SKERR_REMOTELOGON_EXEC = -807;				// リモートログオン機能の実行ファイルが失敗
		public const int SKERR_GET_LOGONINF_NG = -806;				// ログオン情報が取得できない

		public const int SKERR_LOGON = -805;				// ロゴンしている状態です
		public const int SKERR_NOT_LOGON = -804;				// ロゴンしてない状態です
		public const int SKERR_LOGOFNG = -803;				// ログオフ操作に失敗しました

		public const int SKERR_INTERVALNG = -802;			// 下記のコード値は、指定された時間間隔で処理が起動されていません

		public const int SKERR_NOTFILEFOLDER = -801;		// 下記のコード値は、配信先ファイルフォルなし

		public const int SKERR_LOGONINFNG = -800;			// ログオン情報を取得できません


		//	職員エラー
		public const int SKERR_INVALIDSERVERTYPE = -601;			//起動できないサーバ種別
		public const int SKERR_NOT_INSTALL = -403;		// 機器状態機能がインストールされていないため未処理終了
		public const int SKERR_ENVNG = -402;		// 環境変数内にデータの記載がありませんでした
		public const int SKERR_RMNTCLSVCONNECT = -401;		// スキップクライアントサービスへの接続に失敗しました
		/// <summary>
		/// SKERR_GETSETLOCK is negative even though its note calls the outcome normal. Code that
		/// treats every negative result as a failure needs a separate test for -400.
		/// </summary>
		public const int SKERR_GETSETLOCK = -400;		// 二重起動防止で起動抑止を行ったが正常処理である(セットアップユーティリティで採用)

		// ＬＣＭジョブ実行中のため実施抑止（現在の、超重要文書の機能は抑止はしない）
		public const int SKERR_LCMRESTORE_EXECUTING = -356;			// リストア機能の抑止
		public const int SKERR_LCMBACKUP_EXECUTING = -355;			// バックアップ機能の抑止
		public const int SKERR_SETDATARECOVERYSETTING = -354;		// データ復元機能を実行できなかった
		public const int SKERR_SUSPEND_FAILS = -323;		// 休止状態・スタンバイ状態に移行できなかった
		public const int SKERR_SUSPEND_NOTSUPPORTMODE = -322;		// 休止機能が使えない環境や機器に搭載された休止対応ＯＳではない為エラー

		/// <summary>
		/// -321 to -301 are consecutive, one code for each reason a distribution or setting step
		/// was held back or could not be applied.
		/// </summary>
		public const int SKERR_EXISTMOVEFILEEXREMOTE = -321;		// レジストリの破損のおそれがあるため、配信処理を抑止しました
		public const int SKERR_DISPMSGERRORACCESS = -320;		// エラー発生時のコメント表示に失敗しました

		public const int SKERR_SUBSTDRIVE = -319;		//error SUBST Drive のため抑止

		public const int SKERR_SELECTBOOTENVATNOINSTALL = -318;		//ブート選択環境が未作成のため、条件をブート選択環境にできません。
		public const int SKERR_NOTEXISTENV = -317;		//環境が存在しないため抑止。 SetEnvAtNextTimeを作成しました
		public const int SKERR_SETPOINTATORIGINAL = -316;		//配信パスをないはずのパスに強制変更した supported V6.0.2

		public const int SKERR_UNINSTALL_EXECUTING = -315;		// アンインストール型の配信処理が実行中のため処理を抑止した
		public const int SKERR_WUDTTASK_EXECUTING = -314;		//	WUDTタスクが実行中のため

		public const int SKERR_ISEXISTPROCESS = -313;		// 指定されたプロセスが標準で実行されているとき実行抑止
		public const int SKERR_EXISTMOVEFILEEX = -312;		// SkRestoreKeyの関数用のフラグをセットしたファイルが見つかった
												// C(000-003-002) V4.2.6 対応
		public const int SKERR_TONOINSTALLATMULTIBOOT = -311;		// マルチブート時にインストールし忘れファイルをコピーして起動

		public const int SKERR_MOUNTPOINT = -310;		// ボリュームマウントポイントが設定されているので処理抑止
		public const int SKERR_CHANGENORESTORE = -309;		// 配信条件一時変更フィールドの変更要求が起こったが
															// 復元しないのでドライバ用ファイルをクリアした
		public const int SKERR_SETONETIMEACTION = -308;		// ワンタイム一時変更フィールドをセットしたが
															// ドライバ用ファイルにセットすることができなかった
		public const int SKERR_SETMODE =		-307;		// 内部コピー時は一時変更 ⇒入替へ
		public const int SKERR_SETTARGET = -306;			// 内部コピー時は一時変更 ⇒入替へ
		public const int SKERR_SETBIOS = -305;				// 内部コピー時にBIOSをセットしようとしても入替へ対象は入替へ
		public const int SKERR_SETPASSWORD = -304;			// パスワードを設定できなかった

		public const int SKERR_SETWAITTIME = -303;			// 起動待ち時間を設定しなかった
		public const int SKERR_GETCLIENTENV = -302;			// クライアント環境が取得できなかった。SelectBootEnvAtNextTimeを作成しました
		public const int SKERR_SETLOGONPANEL = -301;		// ログオンパネルの種類を設定することができませんでした
													//C(001-013-003) V4.2.4 対応
		public const int SKERR_REGISTEREDMAINSERVER =	-204;	// 入替へ対象となるメインサーバがエントリに登録されている
		public const int SKERR_EXISTSAMENAMESERVER	=	-203;	// エントリに同名があるので入替へ失敗 ⇒ サーバー環境.dat退避
		public const int SKERR_SERVERCONNECTNG		=	-202;	// サーバ製接続していないので立上を抑止 ⇒ ネットワーク設定.dat退避
		public const int SKERR_NOTFOUNDNETWORK		=	-201;	// ネットワーク環境が存在しない為データ配信を抑止 ⇒ 上記同様

		public const int SKERR_NOTFOUNDMESSAGE		=	-101;		// メールによる通知文言メッセージが存在しない
		public const int SKERR_NOTSUPPORTAPI		=	-95;		// 関数が対応していない
		public const int SKERR_NOTSETDELAYEDAUTOSTART	=	-94;		// 自動起動設定を行わなかった
		public const int SKERR_READINI				=	-93;		// Doswin.ini ⇒ Preference.datより読込
		/// <summary>
		/// SKERR_READPREF has the same value as SKERR_READINI, -93. The two cannot both appear as
		/// case labels in one switch, and a -93 result does not say which one was meant.
		/// </summary>
		public const int SKERR_READPREF				=	-93;		// 書込に失敗した
		public const int SKERR_NOTLOADDLLYET		=	-92;		// DLLがロードされていない
		public const int SKERR_PROCADDRESS			=	-91;		// DLLのアドレス取得に失敗した
		public const int SKERR_LOADDLL				=	-90;		// DLLの初期処理に失敗した
		public const int SKERR_CALLSKAAPI			=	-50;		// SKAAPIの処理に失敗した


		public const int SKERR_TRANSPATH			=	-30;		// テラ上限値を超える送出
		public const int SKERR_DATANOTFOUND			=	-22;		// データが存在しない
		public const int SKERR_NOSWITCH				=	-21;		// 切替の条件に反する
		public const int SKERR_ENOUGHBUFFER			=	-20;		// バッファが足りない


		/// <summary>
		/// From -12 up to -1, every value has an SK_API_RTNCODE_* name and at least one SKERR_*
		/// name with the same number, so a result can be compared against either family. The
		/// meanings do not always match: -5 is SK_API_RTNCODE_DATAAREA_NOT_EXIST and also
		/// SKERR_NODRIVER.
		/// </summary>
		public const int SK_API_RTNCODE_RECOVERYPOINT_IS_LOCKED = -12;//復元ポイントはロックされています
		public const int SKERR_SKAAPI_RECOVERYPOINT_IS_LOCKED	= -12;//復元ポイントはロックされています
		/// <summary>
		/// -11 carries three names, SKERR_OVERSIZE and the two file-mode ones, so the call that
		/// returned it decides which applies.
		/// </summary>
		public const int SKERR_OVERSIZE						=	-11;		// データサイズが大きいため処理を実施しない
		public const int SK_API_RTNCODE_FILEMODE_IS_UNSUPPORTED = -11;//ファイルモードではサポートしていない関数です
		public const int SKERR_SKAAPI_FILEMODE_IS_UNSUPPORTED	= -11;//ファイルモードではサポートしていない関数です
		/// <summary>
		/// -10 also has three names, SKERR_INITIALIZE, SK_API_RTNCODE_UNSUPPORTED_VERSION and
		/// SKERR_SKAAPI_MODE_NOT_USABLE, and a single switch can use only one of them as a case
		/// label.
		/// </summary>
		public const int SKERR_INITIALIZE					=	-10;		// 初期化中（立上完了が前提）

		public const int SK_API_RTNCODE_UNSUPPORTED_VERSION	 = -10;//サポートされていないOSのバージョン
		public const int SKERR_SKAAPI_MODE_NOT_USABLE		=	-10; // True mode では使用できない機能

		public const int SK_API_RTNCODE_REGISTRY_SET_ERROR = -9;//レジストリーの設定に失敗しました
		public const int SKERR_REGISTRY_SET_ERROR	=		-9; // レジストリーの設定に失敗しました

		public const int SK_API_RTNCODE_WORK_FOLDER_EXISTS	 = -8; //ワークフォルダがすでに存在します
		public const int SKERR_SKAAPI_WORK_FOLDER_EXISTS	=	-8; // ワークフォルダがすでに存在します

		public const int SK_API_RTNCODE_ALREADY_INSTALLED	 = -7;// すでにインストール済みです
		public const int SKERR_SKAAPI_ALREADY_INSTALLED			=-7;// すでにインストール済みです

		public const int SK_API_RTNCODE_INTERNAL_ERROR = -6;//内部エラー
		public const int SKERR_INTERNALERROR			=	-6;		// 内部エラー（直る可能性のないエラー）

		public const int SK_API_RTNCODE_DATAAREA_NOT_EXIST = -5;//データエリアが存在しません
		public const int SKERR_NODRIVER		=				-5;// SKAPI呼出へ

		public const int SK_API_RTNCODE_WRITE_FAILURE = -4;//書き込みエラー
		public const int SKERR_WRITE_FAILURE		=		-4;	// 書き込みに失敗

		public const int SK_API_RTNCODE_READ_FAILURE = -3;//読み込みエラー
		public const int SKERR_READ_FAILURE			=		-3;// 読み込みに失敗

		public const int SK_API_RTNCODE_DRIVER_NOT_EXIST = -2;//SKドライバが存在しません。ロードされていません
		public const int SKERR_SKAAPI_DRIVER_NOT_EXIST	=	-2;// SKドライバが存在しません。ロードされていません

		public const int SK_API_RTNCODE_INVALID_PARAMETER = -1;//パラメータが異常
		public const int SKERR_INVALIDOPTION =				-1;// 異常なパラメータ

		public const int SKERR_NOERR				=		0;// 成功

        public const int SKRTN_SUCCESS = 0;//成功
		public const int SK_API_RTNCODE_SUCCESS = 0;//成功
	}
}
