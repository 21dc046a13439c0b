using System;
using System.Windows.Forms;

namespace Melvato.BzProduct.Common {
    /// <summary>
    /// machine_status で利用する項目キーの定義です。
    /// 
    /// NS: ネットワーク状態
    /// SD: サーバ機能状態
    /// RI: 基本情報
    /// PD: プロダクト情報。
    /// FR: 動作設定
    /// RC: 履歴情報
    /// </summary>
    public class MachineStateDefine {
        //---- ネットワーク状態
        /// <summary>
        /// LAN種別(参照専用)
        /// </summary>
        public const string NS_LAN_TYPE = "NS_LAN_TYPE";
        /// <summary>
        /// IPアドレス(V4)
        /// </summary>
        public const string NS_IPV4_ADDRESS = "NS_IPV4_ADDRESS";
        /// <summary>
        /// IPアドレスタイプ
        /// </summary>
        public const string NS_IPV4_TYPE = "NS_IPV4_TYPE";
        /// <summary>
        /// IPアドレス(V6)
        /// </summary>
        public const string NS_IPV6_ADDRESS = "NS_IPV6_ADDRESS";
        /// <summary>
        /// サブネットマスク
        /// </summary>
        public const string NS_SUBNETMASK = "NS_SUBNETMASK";
        /// <summary>
        /// ゲートウェイアドレス
        /// </summary>
        public const string NS_GW_ADDRESS = "NS_GW_ADDRESS";
        /// <summary>
        /// DNSサフィックス
        /// </summary>
        public const string NS_DNSSUFFIX = "NS_DNSSUFFIX";
        /// <summary>
        /// MACアドレス
        /// </summary>
        public const string NS_MACADDRESS = "NS_MACADDRESS";
        /// <summary>
        /// NIC名
        /// </summary>
        public const string NS_NICNAME = "NS_NICNAME";
        /// <summary>
        /// NIC情報
        /// </summary>
        public const string NS_NICINFO = "NS_NICINFO";
        /// <summary>
        /// NetBIOS名
        /// </summary>
        public const string NS_NETBIOS_NAME = "NS_NETBIOS_NAME";
        /// <summary>
        /// DNS名
        /// </summary>
        public const string NS_DNS_NAME = "NS_DNS_NAME";

        //---- サーバ機能状態
        /// <summary>
        /// 機器役割種類
        /// </summary>
        public const string SD_RTYPE = "SD_RTYPE";
        /// <summary>
        /// 運用モード
        /// </summary>
        public const string SD_OMODE = "SD_OMODE";
        /// <summary>
        /// 固有設定名称
        /// </summary>
        public const string SD_CONFIGNAME = "SD_CONFIGNAME";
        /// <summary>
        /// ステータス
        /// </summary>
        public const string SD_STATUS = "SD_STATUS";
        /// <summary>
        /// 機器役割種類(参照専用)
        /// </summary>
        public const string SD_RTYPE_NAME = "SD_RTYPE_NAME";
        /// <summary>
        /// 運用モード(参照専用)
        /// </summary>
        public const string SD_OMODE_NAME = "SD_OMODE_NAME";
        /// <summary>
        /// 電源設定
        /// </summary>
        public const string SD_POWERSETTING = "SD_POWERSETTING";

        /// <summary>
        /// 内部機能状態の要約。
        /// </summary>
        public const string DR_CONFIG = "DR_CONFIG"; // char


        //---- 基本情報
        /// <summary>
        /// 物理メモリ
        /// </summary>
        public const string RI_PHYSICAL_MEMORY = "RI_PHYSICAL_MEMORY"; // uint64
        /// <summary>
        /// 仮想メモリ
        /// </summary>
        public const string RI_VIRTUAL_MEMORY = "RI_VIRTUAL_MEMORY"; // uint64

        /// <summary>
        /// 空き物理メモリ容量
        /// </summary>
        public const string RI_FREE_PHYSICAL_MEMORY = "RI_FREE_PHYSICAL_MEMORY"; // uint64
        /// <summary>
        /// 空き仮想メモリ容量
        /// </summary>
        public const string RI_FREE_VIRTUAL_MEMORY = "RI_FREE_VIRTUAL_MEMORY"; // uint64

        /// <summary>
        /// HDD使用容量
        /// </summary>
        public const string RI_USE_DISK = "RI_USE_DISK"; // uint64
        /// <summary>
        /// HDD空き容量
        /// </summary>
        public const string RI_FREE_DISK = "RI_FREE_DISK"; // uint64
        /// <summary>
        /// HDD使用率
        /// </summary>
        public const string RI_DISK_USAGE = "RI_DISK_USAGE"; // int32
        /// <summary>
        /// HDD ドライブ名
        /// </summary>
        public const string RI_DRIVES = "RI_DRIVES"; // string

        /// <summary>
        /// CPU情報
        /// </summary>
        public const string RI_CPU_INFO = "RI_CPU_INFO"; // string
        /// <summary>
        /// 物理ハードディスク数
        /// </summary>
        public const string RI_HADERNUMBER = "RI_HADERNUMBER"; // int32

        /// <summary>
        /// ウイルス駆除ソフトウェア とパターンファイルのバージョン
        /// </summary>
        public const string RI_VIRUS_SOFT_NAME = "RI_VIRUS_SOFT_NAME"; // string
        /// <summary>
        /// ウイルスパターンファイルバージョン名
        /// </summary>
        public const string RI_VIRUS_PATTERN = "RI_VIRUS_PATTERN"; // string

        /// <summary>
        /// ログインユーザ(CELETSで取得)
        /// </summary>
        public const string RI_LOGINUSER = "RI_LOGINUSER";
        /// <summary>
        /// ログインユーザ(PrexecExec:Getcmdで設定)
        /// </summary>
        public const string RI_LOGINNAME = "RI_LOGINNAME";

        /// <summary>
        /// OSアーキテクチャコード
        /// </summary>
        public const string RI_OS_ARCHCODE = "RI_OS_ARCHCODE"; // int32
        /// <summary>
        /// OS自動認識(バージョン)
        /// </summary>
        public const string RI_OS_CODE = "RI_OS_CODE"; // string
        /// <summary>
        /// OS名
        /// </summary>
        public const string RI_OS_NAME = "RI_OS_NAME"; // string
        /// <summary>
        /// SP名
        /// </summary>
        public const string RI_SP_NAME = "RI_SP_NAME"; // string
        /// <summary>
        /// OSアクティベーションコード
        /// </summary>
        public const string RI_OS_ACTIVATION_CODE = "RI_OS_ACTIVATION_CODE"; // string
        /// <summary>
        /// ドメイン名
        /// </summary>
        public const string RI_DOMAINNAME = "RI_DOMAINNAME"; // string
        /// <summary>
        /// 自動認識バージョン(エージェントバージョン)
        /// </summary>
        public const string RI_AUVERSION = "RI_AUVERSION"; // string

        /// <summary>
        /// アクティブプロセス
        /// </summary>
        public const string RI_ACT_PROGRAM = "RI_ACT_PROGRAM"; // string
        /// <summary>
        /// アクティブウィンドウ
        /// </summary>
        public const string RI_ACT_WINDOW = "RI_ACT_WINDOW"; // string

        /// <summary>
        /// IE バージョン
        /// </summary>
        public const string RI_IE_VERSION = "RI_IE_VERSION";

        /// <summary>
        /// コンピュータをロック状態にします。
        /// </summary>
        public const string RI_LOCKSTATUS = "RI_LOCKSTATUS";
        /// <summary>
        /// ハードディスクを全領域ワイプします。
        /// </summary>
        public const string RI_WIPESTATUS = "RI_WIPESTATUS";
        /// <summary>
        /// ファイルを削除モードでクリアします。
        /// </summary>
        public const string RI_DELETESTATUS = "RI_DELETESTATUS";
        /// <summary>
        /// ロックの指示日時。
        /// </summary>
        public const string RI_LOCKDATE = "RI_LOCKDATE"; // date
        /// <summary>
        /// ワイプの指示日時。
        /// </summary>
        public const string RI_WIPEDATE = "RI_WIPEDATE"; // date
        /// <summary>
        /// 削除の指示日時。
        /// </summary>
        public const string RI_DELETEDATE = "RI_DELETEDATE"; // date
        /// <summary>
        /// リモートロック解除要求を受け付けた日時。
        /// </summary>
        public const string RI_RQ_REQDATE = "RI_RQ_REQDATE";
        /// <summary>
        /// リモートロック解除指示を受け付けた日時。
        /// </summary>
        public const string RI_RQ_ANSWERDATE = "RI_RQ_ANSWERDATE";
        /// <summary>
        /// リモートロック解除指示回答。
        /// </summary>
        public const string RI_RQ_ANSWER = "RI_RQ_ANSWER";

        //---- プロダクト情報
        /// <summary>
        /// ドメイン名
        /// </summary>
        public const string PD_DNAME = "PD_DNAME";
        /// <summary>
        /// グループ名
        /// </summary>
        public const string PD_GNAME = "PD_GNAME";
        /// <summary>
        /// グレード
        /// </summary>
        public const string PD_GRADE = "PD_GRADE";
        /// <summary>
        /// 管理ツール・バージョン
        /// </summary>
        public const string PD_VERSION = "PD_VERSION";
        /// <summary>
        /// 表示用バージョン
        /// </summary>
        public const string PD_VERSION_DISPNAME = "PD_VERSION_DISPNAME";
        /// <summary>
        /// バージョンシリアルコード(参照専用)
        /// </summary>
        public const string PD_VERSION_CODE = "PD_VERSION_CODE";
        /// <summary>
        /// オプションマスタコード(内部オプション用)
        /// </summary>
        public const string PD_OPTION = "PD_OPTION";
        /// <summary>
        /// エージェントインストールタイプ
        /// </summary>
        public const string PD_AGENT_TYPE = "PD_AGENT_TYPE";
        /// <summary>
        ///  連携管理ツールID
        /// </summary>
        public const string PD_MNGPL_ID = "PD_MNGPL_ID";
        /// <summary>
        ///  連携管理ツールVer
        /// </summary>
        public const string PD_MNGPL_VERSION = "PD_MNGPL_VERSION";

        /// <summary>
        /// 利用言語
        /// </summary>
        public const string PD_LANGUAGE = "PD_LANGUAGE";

        //---- 動作設定
        /// <summary>
        /// デバックモード(＆相互認証時間)
        /// </summary>
        public const string FR_DEBUGMODE = "FR_DEBUGMODE";
        /// <summary>
        /// Wakeup ポート番号(参照専用)
        /// </summary>
        public const string FR_AGENTPORT = "FR_AGENTPORT";
        /// <summary>
        /// ポーリング間隔(分)(参照専用)
        /// </summary>
        public const string FR_INTERVAL = "FR_INTERVAL";
        /// <summary>
        ///   転送レート制御
        /// </summary>
        public const string FR_TRANSFER_RATE = "FR_TRANSFER_RATE";
        /// <summary>
        /// バーストモード
        /// </summary>
        public const string FR_TRANSFER_MODE = "FR_TRANSFER_MODE";
        /// <summary>
        ///  転送バッファサイズ
        /// </summary>
        public const string FR_TRANSFER_BUFFSIZE = "FR_TRANSFER_BUFFSIZE";

        /// <summary>
        /// Windows UPDATE修正プログラム配信サーバからダウンロードフラグ
        /// </summary>
        public const string FR_QUP_FLAG = "FR_QUP_FLAG";
        /// <summary>
        /// Windows UPDATE修正プログラム配信サーバからダウンロード表示制御
        /// </summary>
        public const string FR_QUP_APPLYSHOWMODE = "FR_QUP_APPLYSHOWMODE";
        /// <summary>
        /// Windows UPDATE修正プログラム配信サーバからダウンロードURL
        /// </summary>
        public const string FR_QUP_URL = "FR_QUP_URL";
        /// <summary>
        /// Windows UPDATE修正プログラム配信サーバからダウンロードポート
        /// </summary>
        public const string FR_QUP_PORT = "FR_QUP_PORT";

        #region 履歴情報 キー定義
        /// <summary>
        /// 立上日時
        /// </summary>
        public const string RC_START_DATE = "RC_START_DATE";
        /// <summary>
        /// 最終立上日時
        /// </summary>
        public const string RC_LASTSTART_DATE = "RC_LASTSTART_DATE";
        /// <summary>
        /// 最終立下日時
        /// </summary>
        public const string RC_LASTSHUTDOWN_DATE = "RC_LASTSHUTDOWN_DATE";
        /// <summary>
        /// 最終回復日時
        /// </summary>
        public const string RC_LASTRECOVARY_DATE = "RC_LASTRECOVARY_DATE";
        /// <summary>
        /// 最終リモート回復設定日時
        /// </summary>
        public const string RC_LASTSETRECOVARY_DATE = "RC_LASTSETRECOVARY_DATE";
        /// <summary>
        /// 最終リモート回復接続時刻
        /// </summary>
        public const string RC_LASTCONNECT_DATE = "RC_LASTCONNECT_DATE";

        /// <summary>
        /// 最終リモート回復接続IPアドレス
        /// </summary>
        public const string RC_LASTCONNECT_IPADDR = "RC_LASTCONNECT_IPADDR";
        /// <summary>
        ///  最終リモート回復接続アクセスポイント
        /// </summary>
        public const string RC_LASTCONNECT_ACPOINT = "RC_LASTCONNECT_ACPOINT";
        /// <summary>
        /// 最終レポート送信日時
        /// </summary>
        public const string RC_REPORT_DATE = "RC_REPORT_DATE";
        /// <summary>
        /// 定期バックアップ削除フラグ
        /// </summary>
        public const string RC_LCM_CLT_DEL_FLG = "RC_LCM_CLT_DEL_FLG";
        /// <summary>
        ///  最終バックアップ取得日時
        /// </summary>
        public const string RC_LCM_CLT_LAST_BACKUP_DATE = "RC_LCM_CLT_LAST_BACKUP_DATE";
        /// <summary>
        /// 最終管理PC接続日時
        /// </summary>
        public const string RC_VPRO_CONNECT_DATE = "RC_VPRO_CONNECT_DATE";
        /// <summary>
        /// 最終修正プログラム適用日時
        /// </summary>
        public const string RC_WINUP_DATE = "RC_WINUP_DATE";
        /// <summary>
        /// WindowsUpdateジョブ実行開始日時
        /// </summary>
        public const string RC_QUP_STARTDATE = "RC_QUP_STARTDATE";
        /// <summary>
        /// WindowUpdateジョブ実行終了日時（エラー終了含む）
        /// </summary>
        public const string RC_QUP_ENDDATE = "RC_QUP_ENDDATE";
        /// <summary>
        /// WindowsUpdateジョブ実行完了ステータス
        /// </summary>
        public const string RC_QUP_STATE = "RC_QUP_STATE";
        /// <summary>
        /// 認証日時
        /// </summary>
        public const string RC_AUTH_DATE = "RC_AUTH_DATE";
        #endregion

        /// <summary>
        /// 鍵情報アドレス個数
        /// </summary>
        public const int KEY_ADDRESS_MAX_NUM = 20;
        /// <summary>
        /// 鍵情報アドレス　接頭辞。設定値は KeyAdress.x となります。
        /// </summary>
        public const string KEY_ADDRESS_PREFIX = "KeyAdress.";

        /// <summary>
        /// 資産番号
        /// </summary>
        public const string ASSET_NO = "ASSET_NO";
        /// <summary>
        /// 旧資産番号
        /// </summary>
        public const string OLD_ASSET_NO = "OLD_ASSET_NO";

        /// <summary>
        /// アンインストール状態
        /// </summary>
        public const string RI_UNINSTALL_STATUS = "RI_UNINSTALL_STATUS";

        /// <summary>
        /// 同期化状態
        /// </summary>
        public const string SYNCFLAG = "SYNCFLAG";
        /// <summary>
        /// 最終同期日時
        /// </summary>
        public const string SYNCDATE = "SYNCDATE";

        #region Enum

        /// <summary>
        /// Lan種別の項目値
        /// </summary>
        public enum NetworkType {
            /// <summary>
            /// The stored LAN type value. These numbers are saved, so keep them unchanged.
            /// </summary>
            None = 0, // 未接続
            WiredLAN = 1, // 有線
            WirelessLAN = 2, // 無線
            WAN = 3 // ダイヤルアップ
        }

        /// <summary>
        /// IPアドレスタイプの項目値
        /// </summary>
        public enum IPAddressType {
            /// <summary>
            /// Zero means the machine has no address.
            /// </summary>
            None = 0, // IPアドレスなし
            Fixed = 1, // 固定
            Dhcp = 2 // Dhcp
        }

        /// <summary>
        /// 管理サーバにおける動作状態の項目値
        /// </summary>
        [Serializable]
        public enum ViewModeCode {
            /// <summary>
            /// Values 2 to 8 are unused. Error is stored as 9.
            /// </summary>
            Normal = 0,
            Dimmed = 1,
            Error = 9, // エラー
        }

        /// <summary>
        /// エージェントステータスの項目値。
        /// </summary>
        [Serializable]
        public enum AgentStatusCode {
            /// <summary>
            /// Abnormality is 9, which leaves the numbers in between free.
            /// </summary>
            Normal = 0,
            Warning = 1,
            Abnormality = 9,
        }

        /// <summary>
        /// 集計状態の項目値。
        /// </summary>
        [Serializable]
        public enum AggregationStateCode {
            /// <summary>
            /// Steps are spaced by ten so that stages can be added between them. The end states are
            /// 98 and 99.
            /// </summary>
            NotWorking = 0,
            Instruction = 10,
            PreparationProcess = 20,
            StartTreatment = 40,
            BeingProcessed = 50,
            ProcessingComplete = 60,
            Cancel = 98, // キャンセル
            Close = 99, // クローズ
            CorrectionCompleted = Close, // 是正完了（呼び出し側の別名）
        }

        /// <summary>
        /// OS起動モードの項目値
        /// </summary>
        [Serializable]
        public enum OsStartupMode {
            /// <summary>
            /// NoActiveOS is 9, in the same way as the other codes.
            /// </summary>
            None = 0, // 未定義
            ActiveOS = 1, // 稼働中OS
            NoActiveOS = 9, // 非稼働OS
        }

        /// <summary>
        /// セキュリティ操作状態の項目値
        /// </summary>
        [Serializable]
        public enum SecurityOperationStatus {

            /// <summary>
            /// Values 0 and 1 are local operations, 2 to 5 are operations requested by the
            /// management server, and 6 to 9 are remote unlock steps.
            /// </summary>
            LocalSuccess = 0, // 文書セキュリティ操作成功
            LocalFailed = 1, // 文書セキュリティ操作失敗

            RemoteSuccess = 2, // 管理サーバの要求文書セキュリティ操作成功
            RemoteFailed = 3, // 管理サーバの要求文書セキュリティ操作失敗
            RemoteInstruction = 4, // 管理サーバによって文書セキュリティ操作指示済み
            RemoteCancel = 5, // 管理サーバによって文書セキュリティ操作を取り消し済み

            RemoteUnlockInstruction = 6, // リモートロック解除指示を送信した。
            RemoteUnlockCancel = 7, // リモートロック解除指示をキャンセルした。
            RemoteUnlockSuccess = 8, // 管理サーバの要求によるロック解除成功。
            RemoteUnlockFailed = 9, // 管理サーバの要求によるロック解除失敗。

        }

        #endregion

    }
}
