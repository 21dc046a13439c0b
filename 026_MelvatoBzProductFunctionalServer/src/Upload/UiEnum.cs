namespace Melvato.BzProduct.Functional.ServerInterface.Upload {
    /// <summary>
    /// The ENV_TYPE codes are single letters. ENV_INFO_ID groups its values by thousands: 1000
    /// hardware, 2000 network, 3000 drive, 4000 software, 5000 USB, 6000 user, 8000 vPro. Each
    /// *_TOP value marks the start of its group, and Android items sit at 50 or more above it, for
    /// example 2051. Values in EVENT_ID are not listed in numeric order; for example,
    /// RESOURCE_BOOTOS_IGNORE is 2514 and comes before RESOURCE_APPLY_START at 2500. Because enum
    /// values are explicit, reordering members keeps their values, but changing a number changes
    /// what is sent. INFO_TYPE has no explicit values, so its members are 0 to 4, one less than the
    /// numbers quoted in their comments; inserting or reordering members would change those values.
    /// </summary>
    public class UiEnum {
        /// <summary>
        /// ハードウェア情報（HARD）
        /// </summary>
        public const string ENV_TYPE_HARD = "H";

        /// <summary>
        /// ネットワーク情報（NET）
        /// </summary>
        public const string ENV_TYPE_NET = "N";

        /// <summary>
        /// ドライブ情報（DRIVE）
        /// </summary>
        public const string ENV_TYPE_DRIVE = "D";

        /// <summary>
        /// ソフトウェア情報（O/S + ソフトウェア）
        /// </summary>
        public const string ENV_TYPE_SOFT = "S";

        /// <summary>
        /// ユーザー情報（PRINTER）
        /// </summary>
        public const string ENV_TYPE_USER = "U";

        /// <summary>
        /// 環境情報区分
        /// </summary>
        public enum ENV_INFO_ID {
            //
            // ハードウェア情報

            /// <summary>分類上の先頭を表すコード項目。値 1000。</summary>
            HARD_TOP = 1000,
            /// <summary>CPU名。値 1001。</summary>
            CPUNAME = 1001,
            /// <summary>CPU周波数（MHz）。値 1002。</summary>
            CPUCLOCK = 1002,
            /// <summary>搭載物理メモリ（MB）。値 1003。</summary>
            TOTALPHYSICALMEMORY = 1003,
            /// <summary>搭載仮想メモリ（MB）。値 1004。</summary>
            TOTALVIRTUALMEMORY = 1004,
            /// <summary>マシン種類。値 1005。</summary>
            PCTYPE = 1005,
            /// <summary>マシン機種。値 1006。</summary>
            PCMODEL = 1006,
            /// <summary>マシンメーカー。値 1007。</summary>
            PCMANUFACTURER = 1007,
            /// <summary>シリアルナンバー。値 1008。</summary>
            PCSERIALNUMBER = 1008,
            /// <summary>機能</summary>
            BIOSCHARACTERISTICS = 1009,
            /// <summary>説明</summary>
            BIOSDESCRIPTION = 1010,
            /// <summary>メーカー名</summary>
            BIOSMANUFACTURER = 1011,
            /// <summary>名前</summary>
            BIOSNAME = 1012,
            /// <summary>発行日</summary>
            BIOSRELEASEDATE = 1013,
            /// <summary>シリアル番号</summary>
            BIOSSERIALNUMBER = 1014,
            /// <summary>SMBIOSバージョン番号</summary>
            SMBIOSBIOSVERSION = 1015,
            /// <summary>SMBIOS メジャー番号</summary>
            SMBIOSMAJORVERSION = 1016,
            /// <summary>SMBIOS マイナー番号</summary>
            SMBIOSMINORVIRESION = 1017,
            /// <summary>ソフトウェア要素ID</summary>
            BIOSSOFTWAREELEMENTID = 1018,
            /// <summary>	ソフトウェア要素状態</summary>
            BIOSSOFTWAREELEMENTSTATE = 1019,
            /// <summary>BIOSバージョン</summary>
            BIOSVERSION = 1020,
            /// <summary>BIOSモード</summary>
            BIOSMODE = 1021,
            /// <summary>バッテリー残量</summary>
            BATTERYLEVEL = 1050,
            /// <summary>充電状態</summary>
            BATTERYCHARGESTATUS = 1051,
            /// <summary>完全使用時間</summary>
            BATTERYFULLLIFETIME = 1052,
            /// <summary>充電設定電力</summary>
            BATTERYLIFEREMAINING = 1053,
            /// <summary>充電設定電力 推定充電残量（％）</summary>
            BATTERYLIFEPERCENT = 1054,
            /// <summary>充電状態の表示</summary>
            BATTERYSTATUS = 1055,
            /// <summary>Androidバージョンコード</summary>
            AND_VERSIONCODE = 1071,
            /// <summary>Androidバージョン名</summary>
            AND_VERSIONNAME = 1072,
            /// <summary>基板名</summary>
            AND_BOARDNAME = 1073,
            /// <summary>ブートローダ</summary>
            AND_BOOTLOADER = 1074,
            /// <summary>ブランド</summary>
            AND_BRAND = 1075,
            /// <summary>CPUアーキテクチャ1</summary>
            AND_CPU_ABI = 1076,
            /// <summary>CPUアーキテクチャ２</summary>
            AND_CPU_ABI2 = 1077,
            /// <summary>デバイス名</summary>
            AND_DEVICE = 1078,
            /// <summary>ビルド表示ID</summary>
            AND_DISPLAY = 1079,
            /// <summary>ファームウェア識別フィンガープリント</summary>
            AND_FINGERPRINT = 1080,
            /// <summary>ハードウェア名</summary>
            AND_HARDWARE = 1081,
            /// <summary>ビルド作成時のホスト名</summary>
            AND_HOST = 1082,
            /// <summary>ビルド作成時のID</summary>
            AND_ID = 1083,
            /// <summary>製造会社</summary>
            AND_MANUFACTURER = 1084,
            /// <summary>モデル名</summary>
            AND_MODEL = 1085,
            /// <summary>製品名</summary>
            AND_PRODUCT = 1086,
            /// <summary>無線バージョンまたはベースバンドCPU</summary>
            AND_RADIO = 1087,
            /// <summary>作成に使用されたビルドタグ</summary>
            AND_TAGS = 1088,
            /// <summary>ビルド作成時刻</summary>
            AND_TIME = 1089,
            /// <summary>ビルドタイプ</summary>
            AND_TYPE = 1090,
            /// <summary>ビルド作成時のユーザ名</summary>
            AND_USER = 1091,
            /// <summary>現行の開発コード名</summary>
            AND_CODENAME = 1092,
            /// <summary>ソースコード管理番号がインクリメンタル</summary>
            AND_INCREMENTAL = 1093,
            /// <summary>ユーザに表示される、ユーザがビルドしたリリース用文字列</summary>
            AND_RELEASE = 1094,
            /// <summary>ビルドを実行するSDKバージョン</summary>
            AND_SDK = 1095,
            /// <summary>ハードウェア機器番号</summary>
            AND_SERIAL = 1096,
            /// <summary>デバイスを識別する一意の識別子情報（IMEIなど）</summary>
            AND_DEVICEID = 1097,
            /// <summary>バッテリ残量（％）</summary>
            AND_BATTERY = 1098,
            //
            // ネットワーク情報
            /// <summary>分類上の先頭を表すコード項目。値 2000。</summary>
            NETWORK_TOP = 2000,
            /// <summary>ネットワークアダプタ情報 アダプタ名。値 2001。</summary>
            NETWORKADAPTERNAME = 2001,
            /// <summary>ネットワークアダプタ情報 IPアドレス。値 2002。</summary>
            IPADRESS = 2002,
            /// <summary>ネットワークアダプタ情報 MACアドレス。値 2003。</summary>
            MACADRESS = 2003,
            /// <summary>ネットワークアダプタ情報 サブネットマスク。値 2004。</summary>
            SUBNETMASK = 2004,
            /// <summary>ネットワークアダプタ情報 デフォルトゲートウェイ。値 2005。</summary>
            DEFAULTGATEWAY = 2005,
            /// <summary>ネットワークアダプタ情報 ネットワーク区分。値 2006。</summary>
            NETWORK_TYPE = 2006,
            /// <summary>ネットワークアダプタ情報 DHCP割当。値 2007。</summary>
            IP_DHCP_FLAG = 2007,
            /// <summary>ネットワークアダプタ情報 ネットワーク接続状態。値 2008。</summary>
            OPERATIONAL_STATUS = 2008,
            /// <summary>国</summary>
            AND_SIM_COUNTRY = 2051,
            /// <summary>SIMカードシリアル料</summary>
            AND_SIM_SERIAL = 2052,
            /// <summary>SIMカードの状態</summary>
            AND_SIM_STATUS = 2053,
            /// <summary>端末のTEL番号</summary>
            AND_TELNO = 2054,
            /// <summary>ネットワークオペレータ名</summary>
            AND_NETWORK = 2055,
            /// <summary>端末MACアドレス</summary>
            AND_MACADDRESS = 2056,
            //
            // ドライブ情報

            /// <summary>分類上の先頭を表すコード項目。値 3000。</summary>
            DRIVE_TOP = 3000,
            /// <summary>ドライブ名。値 3001。</summary>
            DRIVENAME = 3001,
            /// <summary>ドライブ情報 全容量。値 3002。</summary>
            DRIVETOTALSIZE = 3002,
            /// <summary>ドライブ情報 総空き容量。値 3003。</summary>
            DRIVETOTALFREESPACE = 3003,
            /// <summary>ドライブ情報 ファイル形式。値 3004。</summary>
            DRIVEFORMAT = 3004,
            /// <summary>ドライブ情報 標記。値 3005。</summary>
            DISKDRIVECAPTION = 3005,
            /// <summary>ドライブ情報 シリアルナンバー。値 3006。</summary>
            DISK_SERIALNUMBER = 3006,
            /// <summary>ドライブ情報 ビットロッカー回復キー。値 3007。</summary>
            DRIVEBITLOCKERRECOVERYKEY = 3007,
            /// <summary>SDカードの情報</summary>
            AND_SDCARD = 3051,
            //
            // ソフトウェア情報（OSとインストールしたソフトウエア）

            /// <summary>分類上の先頭を表すコード項目。値 4000。</summary>
            OS_TOP = 4000,
            /// <summary>OS情報 OS名。値 4001。</summary>
            OSNAME = 4001,
            /// <summary>OS情報 Service Packバージョン。値 4002。</summary>
            SPVERSION = 4002,
            /// <summary>セキュリティ情報 ウイルスチェックソフト情報。値 4003。</summary>
            ANTIVIRUSNAME = 4003,
            /// <summary>インストールソフト情報 名称。値 4004。</summary>
            INSTALLSOFTNAME = 4004,
            /// <summary>OS情報 システムロケール。値 4005。</summary>
            SYSTEM_LOCALE = 4005,
            //
            // USB情報

            /// <summary>分類上の先頭を表すコード項目。値 5000。</summary>
            USB_TOP = 5000,
            /// <summary>USB情報。値 5001。</summary>
            USBINFO = 5001,
            //
            // ユーザ情報

            /// <summary>分類上の先頭を表すコード項目。値 6000。</summary>
            USER_TOP = 6000,
            /// <summary>直接利用ユーザ。値 6001。</summary>
            USER = 6001,
            /// <summary>プリンタ情報。値 6002。</summary>
            PRINTER = 6002,
            /// <summary>節電ポリシー情報。値 6003。</summary>
            POWERSAVINGPOLICYNAME = 6003,
            /// <summary>OSユーザロケール</summary>
            USER_LOCALE = 6004,
            /// <summary>端末のロック状態</summary>
            AND_LOCK = 6010,
            /// <summary>Rootの有無</summary>
            AND_ROOT = 6011,
            /// <summary>SDカードの使用状態</summary>
            AND_SDCHECK = 6012,

            //
            // vPro情報
            /// <summary>分類上の先頭を表すコード項目。値 8000。</summary>
            VPRO_TOP = 8000,
            /// <summary>環境情報vPro項目用カテゴリ。
            ///   値 8001。注意 vPro情報種別をUpload型のTypeにあえて項目追加しない。</summary>
            CLIENTINFO = 8001,
            /// <summary>環境情報vPro項目用カテゴリ。
            ///   値 8002。注意 vPro情報種別をUpload型のTypeにあえて項目追加しない。</summary>
            POWERINFO = 8002,
            /// <summary>環境情報vPro項目用カテゴリ。
            ///   値 8003。注意 vPro情報種別をUpload型のTypeにあえて項目追加しない。</summary>
            SYSTEMINFO = 8003,
            /// <summary>環境情報vPro項目用カテゴリ。
            ///   値 8004。注意 vPro情報種別をUpload型のTypeにあえて項目追加しない。</summary>
            STORAGEINFO = 8004,
            /// <summary>環境情報vPro項目用カテゴリ。
            ///   値 8005。注意 vPro情報種別をUpload型のTypeにあえて項目追加しない。</summary>
            HARDWAREINFO = 8005,
            /// <summary>環境情報vPro項目用カテゴリ。
            ///   値 8006。注意 vPro情報種別をUpload型のTypeにあえて項目追加しない。</summary>
            LOGWHOLEINFO = 8006,
            /// <summary>環境情報vPro項目用カテゴリ。
            ///   値 8007。注意 vPro情報種別をUpload型のTypeにあえて項目追加しない。</summary>
            LOGDETAILINFO = 8007,
        };

        /// <summary>
        /// Uploadイベント種別コード（UploadType）
        /// </summary>
        public enum EVENT_ID {
            /// <summary>PC起動</summary>
            POWER_ON = 1000,
            /// <summary>PCシャットダウン</summary>
            POWER_OFF = 1001,
            /// <summary>ログオン</summary>
            LOG_ON = 1002,
            /// <summary>ログオフ</summary>
            LOG_OFF = 1003,
            /// <summary>スクリーンセーバー</summary>
            SCREENSAVER_START = 1004,
            /// <summary>スクリーンセーバー解除</summary>
            SCREENSAVER_END = 1005,
            /// <summary>一時節電開始（ログオン時）</summary>
            SAVE_MODE_START_LOGON = 1006,
            /// <summary>一時節電解除（ログオン時）</summary>
            SAVE_MODE_END_LOGON = 1007,
            /// <summary>一時節電開始（ログオフ時）</summary>
            SAVE_MODE_START_LOGOFF = 1008,
            /// <summary>一時節電解除（ログオフ時）</summary>
            SAVE_MODE_END_LOGOFF = 1009,
            /// <summary>一時節電開始（Android側）</summary>
            SAVE_MODE_START_ANDROID = 1010,
            /// <summary>一時節電解除（Android側）</summary>
            SAVE_MODE_END_ANDROID = 1011,

            /// <summary>イベント溢れ</summary>
            EVENT_OVERFLOW = 2200,

            /// <summary>バックアップ開始</summary>
            BACKUP_START = 2400,

            /// <summary>リソース除外：詳細情報（海外OS起動）で除外されました</summary>
            RESOURCE_BOOTOS_IGNORE = 2514,

            /// <summary>リソース除外：詳細情報（適用モード違い）で除外されました</summary>
            RESOURCE_APPLYMODE_IGNORE = 2512,

            /// <summary>リソース適用開始</summary>
            RESOURCE_APPLY_START = 2500,

            /// <summary>リソース適用成功</summary>
            RESOURCE_APPLY_SUCCESS = 2502,

            /// <summary>リソース適用失敗</summary>
            RESOURCE_APPLY_FAILED = 2503,

            /// <summary>リソース適用キャンセル</summary>
            RESOURCE_APPLY_CANCEL = 2506,

            /// <summary>リソース適用テスト開始</summary>
            RESOURCE_TESTAPPLY_START = 2510,

            /// <summary>リソース適用テスト成功</summary>
            RESOURCE_TESTAPPLY_SUCCESS = 2508,

            /// <summary>リソース適用テスト失敗</summary>
            RESOURCE_TESTAPPLY_FAILED = 2509,

            /// <summary>リソース適用テストキャンセル</summary>
            RESOURCE_TESTAPPLY_CANCEL = 2511,

            /// <summary>WinUpdate開始</summary>
            WINUPDATE_START = 2600,
        };

        /// <summary>
        /// Uploadイベント種別コード（UploadType）
        /// </summary>
        public enum INFO_TYPE {
            /// <summary>ソフト情報「1」</summary>
            PROGRAM,
            /// <summary>システムコンポーネント情報 「2」</summary>
            SYSTEMCOMPONENT,
            /// <summary>更新プログラム情報「3」</summary>
            UPDATE_PROGRAM,
            /// <summary>除外辞書「4」</summary>
            DICTIONARY,
            /// <summary>SEARCH「5」</summary>
            SEARCH,
        };

        /// <summary>
        /// Uploadライセンス導出対象情報に格納される情報の種類
        /// </summary>
        public enum LICENCE_INFOTYPE {
            /// <summary>
            /// These members take the default values 0, 1 and 2, while the comments quote 001 to
            /// 003. Adding or reordering members shifts every later value.
            /// </summary>
            LICENSE,    // 001
            REGISTRY,   // 002
            FOLDER,     // 003
        };

        /// <summary>
        /// アップロード管理の動作設定値
        /// </summary>
        public enum UPLOAD_STATUS {
            /// <summary>
            /// UPLOAD_OFF is 0 and UPLOAD_ON is 1. The default value of this enum is therefore
            /// UPLOAD_OFF.
            /// </summary>
            UPLOAD_OFF,
            UPLOAD_ON,
        };
    }

}
