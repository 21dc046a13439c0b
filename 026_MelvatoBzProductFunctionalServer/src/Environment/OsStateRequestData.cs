using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{

    /// <summary>
    /// OSステータスリクエスト情報
    /// </summary>
	public class OsStateRequestData
	{
        /// <summary>
        /// OSステータスコード
        /// </summary>
        public int OsStatusCode { get; set; }

        /// <summary>
        /// ブートOSフラグ
        /// 1：ブートOS接続中 or 0：ブートOSでない
        /// </summary>
        public string BootosFlag { set; get; }

        /// <summary>
        /// NS：NIC情報ネットワーク接続種別
        /// </summary>
        public string NsLanType { set; get; }
        /// <summary>
        /// NS：NIC情報 IP(v4)アドレス
        /// </summary>
        public string NsIpv4Address { set; get; }

        /// <summary>
        /// 自動的IPv4アドレス取得の有効化
        /// </summary>
        public string NsIpv4Type { set; get; }

        /// <summary>
        /// NS：NIC情報 IP(v6)アドレス
        /// </summary>
        public string NsIpv6Address { set; get; }
        /// <summary>
        /// NS：NIC情報 サブネットマスク
        /// </summary>
        public string NsSubnetMask { set; get; }
        /// <summary>
        /// NS：NIC情報 デフォルトゲートウェイ
        /// </summary>
        public string NsGwAddress { set; get; }
        /// <summary>
        /// NS：NIC情報 DNSサフィックス
        /// </summary>
        public string NsDnsSuffix { set; get; }
        /// <summary>
        /// NS：NIC情報 MACアドレス
        /// </summary>
        public string NsMacAddress { set; get; }
        /// <summary>
        /// NS：NIC情報 ネットワーク名
        /// </summary>
        public string NsNicName { set; get; }
        /// <summary>
        /// NS：NIC情報 ネットワーク情報
        /// </summary>
        public string NsNicInfo { set; get; }
        /// <summary>
        /// NS：Netbios名
        /// </summary>
        public string NsNetbiosName { set; get; }
        /// <summary>
        /// NS：DNS名
        /// </summary>
        public string NsDnsName { set; get; }
        /// <summary>
        /// SD：復旧タイプ
        /// </summary>
        public int? SdRType { set; get; }
        /// <summary>
        /// SD：消去運用
        /// </summary>
        public int? SdOMode { set; get; }
        /// <summary>
        /// SD：運用対象
        /// </summary>
        public string SdConfigName { set; get; }
        /// <summary>
        /// SD：保護ステータス
        /// </summary>
        public string SdStatus { set; get; }
        /// <summary>
        /// SD：復旧タイプ文字列
        /// </summary>
        public string SdRTypeName { set; get; }
        /// <summary>
        /// SD：消去運用文字列
        /// </summary>
        public string SdOmodeName { set; get; }
        /// <summary>
        /// SD：電源設定
        /// </summary>
        public string SdPowerSetting { set; get; }
        /// <summary>
        /// RI：物理メモリサイズ
        /// </summary>
        public int? RiPhysicalMemory { set; get; }
        /// <summary>
        /// RI：仮想メモリサイズ
        /// </summary>
        public int? RiVirtualMemory { set; get; }
        /// <summary>
        /// RI：物理メモリ未使用サイズ
        /// </summary>
        public int? RiFreePhysicalMemory { set; get; }
        /// <summary>
        /// RI：仮想メモリ未使用サイズ
        /// </summary>
        public int? RiFreeVirtualMemory { set; get; }
        /// <summary>
        /// RI：ディスク使用サイズ
        /// </summary>
        public int? RiUseDisk { set; get; }
        /// <summary>
        /// RI：ディスク未使用サイズ
        /// </summary>
        public int? RiFreeDisk { set; get; }
        /// <summary>
        /// RI：ディスク種類・使用量
        /// </summary>
        public string RiDiskUsage { set; get; }
        /// <summary>
        /// RI：ドライブ文字種類
        /// </summary>
        public string RiDrives { set; get; }
        /// <summary>
        /// RI：CPU情報
        /// </summary>
        public string RiCpuInfo { set; get; }
        /// <summary>
        /// RI：シリアル番号
        /// </summary>
        public string RiHaderNumber { set; get; }
        /// <summary>
        /// RI：バッテリー容量
        /// </summary>
        public string RiBatteryLevel { set; get; }
        /// <summary>
        /// RI：ウイルス対策ソフト名
        /// </summary>
        public string RiVirusSoftName { set; get; }
        /// <summary>
        /// RI：定義ファイルバージョン
        /// </summary>
        public string RiVirusPattern { set; get; }
        /// <summary>
        /// RI：ログインユーザID
        /// </summary>
        public string RiLoginUser { set; get; }
        /// <summary>
        /// RI：ログインユーザ名
        /// </summary>
        public string RiLoginName { set; get; }
        /// <summary>
        /// RI：OSアーキテクチャコード
        /// </summary>
        public string RiOsArchCode { set; get; }
        /// <summary>
        /// RI：OSコード
        /// </summary>
        public string RiOsCode { set; get; }
        /// <summary>
        /// RI：OS名カスタマイズ後
        /// </summary>
        public string RiOsName { set; get; }
        /// <summary>
        /// RI：Service Pack
        /// </summary>
        public string RiSpName { set; get; }
        /// <summary>
        /// RI：所属ドメイン名
        /// </summary>
        public string RiDomainName { set; get; }
        /// <summary>
        /// RI：自動更新
        /// </summary>
        public string RiAuVersion { set; get; }
        /// <summary>
        /// RI：有効なアプリケーション
        /// </summary>
        public string RiActProgram { set; get; }
        /// <summary>
        /// RI：有効なウインドウ(複数起動可)
        /// </summary>
        public string RiActWindow { set; get; }
        /// <summary>
        /// RI：IEバージョン
        /// </summary>
        public string RiIeVersion { set; get; }
        /// <summary>
        /// PD：ディレクトリグループ名
        /// </summary>
        public string PdDName { set; get; }
        /// <summary>
        /// PD：基本グループ名
        /// </summary>
        public string PdGName { set; get; }
        /// <summary>
        /// PD：ディレクトリグレード名
        /// </summary>
        public string PdGrade { set; get; }
        /// <summary>
        /// PD：ディレクトリバージョン
        /// </summary>
        public string PdVersion { set; get; }
        /// <summary>
        /// PD：ディレクトリバージョン表示名
        /// </summary>
        public string PdVersionDispName { set; get; }
        /// <summary>
        /// PD：ディレクトリバージョンコード
        /// </summary>
        public int? PdVersionCode { set; get; }
        /// <summary>
        /// PD：オプション情報リスト
        /// </summary>
        public string PdOption { set; get; }
        /// <summary>
        /// PD：ディレクトリポリシー番号
        /// </summary>
        public Int64? PdMngPolicyNo { set; get; }
        /// <summary>
        /// PD：ディレクトリポリシーのバージョン
        /// </summary>
        public string PdMngPolicyVersion { set; get; }
        /// <summary>
        /// 管理クライアント起動日
        /// </summary>
        public DateTime RcStartDate { set; get; }
        /// <summary>
        /// 管理クライアント停止日
        /// </summary>
        public DateTime RcLastShutdownDate { set; get; }
        /// <summary>
        /// 管理クライアント最終起動日
        /// </summary>
        public DateTime RcLastStartDate { set; get; }
        /// <summary>
        /// 管理クライアント用ポート番号
        /// </summary>
        public int? FrAgentPort { set; get; }
        /// <summary>
        /// バッテリー残量
        /// </summary>
        public int? BatteryLevel { set; get; }
        /// <summary>
        /// 製造元
        /// </summary>
        public string AndManufacturerName { get; set; }

        /// <summary>
        /// ポリシー：適用済みポリシーのバージョン
        /// </summary>
        public string PdMngApolicyVersion { set; get; }
        /// <summary>
        /// ポリシー：共通ポリシー適用バージョン
        /// </summary>
        public string PdMngApolicyCommonVersion { set; get; }

        /// <summary>
        /// Windowsセキュリティ更新プログラム配信有無
        /// </summary>
        public string UpdateIndicationStatus { set; get; }

        /// <summary>
        /// Windowsセキュリティ更新プログラム配信有無 延期日数
        /// </summary>
        public string UpdateIndicationPostponeDays { set; get; }

        /// <summary>
        /// 品質評価プログラム配信有無
        /// </summary>
        public string QuUpdateIndicationStatus { set; get; }

        /// <summary>
        /// WUA適用状態
        /// </summary>
        public string WuaIndicationStatus { set; get; }

        /// <summary>
        /// WUA適用状態エラーコード
        /// </summary>
        public string WuaIndicationErrorCode { set; get; }

        /// <summary>
        /// WUA適用状態詳細エラーコード
        /// </summary>
        public string WuaIndicationDetailErrorCode { set; get; }

        /// <summary>
        /// WUAアンインストール機能フラグ
        /// </summary>
        public string WuaIndicationSkipInfo { set; get; }

        /// <summary>
        /// Win10バージョン
        /// </summary>
        public string Win10OsVersion { set; get; }

        /// <summary>
        /// Win10ビルドバージョン
        /// </summary>
        public string Win10OsBuild { set; get; }

        /// <summary>
        /// WSUS利用有無
        /// </summary>
        public string UseWsusFlag { set; get; }

        /// <summary>
        /// 機能設定: システム環境構築支援(オプション)
        /// </summary>
        public string PdFuncSysEnvProvOpt { set; get; }
        /// <summary>
        /// 機能設定: システム遠隔監視支援(オプション)
        /// </summary>
        public string PdFuncSysRmtMonOpt { set; get; }
        /// <summary>
        /// 機能設定: システムインターネット連携機能(オプション)
        /// </summary>
        public string PdFuncSysInetSupportOpt { set; get; }
        /// <summary>
        /// 機能設定: 自動起動設定
        /// </summary>
        public string PdFuncOpeAndUsage { set; get; }

        /// <summary>
        /// 機能設定: 自動起動メール設定
        /// </summary>
        public string PdFuncOpeAndUsageMail { set; get; }
        /// <summary>
        /// 機能設定: 翻訳ツール
        /// </summary>
        public string PdFuncTranslationTool { set; get; }
        /// <summary>
        /// 機能設定: 標的型メール対策
        /// </summary>
        public string PdFuncInetsec { set; get; }
        /// <summary>
        /// ファイル操作ログ収集状態
        /// </summary>
        public string FileOperationLogStatus { set; get; }
        /// <summary>
        /// アドオンの状態
        /// </summary>
        public string AddOnStatus { set; get; }

        /// <summary>
        /// 操作ログ
        /// </summary>
        public Int32 OpeLogTotalSize { set; get; }
        /// <summary>
        /// 操作ログ
        /// </summary>
        public DateTime OpeLogMinDate { set; get; }
    }
}
