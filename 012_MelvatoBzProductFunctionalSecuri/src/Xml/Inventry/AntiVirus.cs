using System;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
	/// <summary>
	/// アンチウイルスのインベントリ情報を格納するクラス
	/// </summary>
	[System.SerializableAttribute()]
	public class AntiVirus
	{
		/// <summary>
		/// バージョンを返す
		/// </summary>
		public string Version { get; set; }

		/// <summary>
		/// 情報取得結果
		/// </summary>
		public bool Result { get; set; }

		/// <summary>
		/// メッセージID
		/// </summary>
		public string MessageId { get; set; }

		/// <summary>
		/// アンチウィルス製品名
		/// </summary>
		public string ProductName { get; set; }

		/// <summary>
		/// 製品インストール状態
		/// </summary>
		public bool Installed { get; set; }

		/// <summary>
		/// バージョン
		/// </summary>
		public string VirusSoftVersion { get; set; }

		/// <summary>
		/// バージョン不明判定
		/// </summary>
		public bool UnknownVersion { get; set; }

		/// <summary>
		/// パターンリリース日(yyyymmdd)
		/// </summary>
		public string PatternDate { get; set; }

		/// <summary>
		/// リアルタイムスキャン判定
		/// </summary>
		public int RealTimeScanResult { get; set; }

		/// <summary>
		/// 最終検索日時(yyyymmdd)
		/// </summary>
		public string LastScanDate { get; set; }

		/// <summary>
		/// 検索対象判定
		/// </summary>
		public int ScanObjectCode { get; set; }

		/// <summary>
		/// 検索対象判定（設定値）
		/// </summary>
		public int ScanSettingObjectCode { get; set; }

		/// <summary>
		/// 検索頻度判定
		/// </summary>
		public int ScanRate { get; set; }

		/// <summary>
		/// シマンテック[Symtantec]固有での情報格納場所
		/// </summary>
		public InvSymantec Symantec { get; set; }

		/// <summary>
		/// セキュリティーセンター[SecurityCenter]固有での情報格納場所
		/// </summary>
		public InvSecurityCenter SecurityCenter { get; set; }

		/// <summary>
		/// WindowsDefender固有の情報格納場所
		/// </summary>
		public InvWindowsDefender WindowsDefender { get; set; }
	}

	/// <summary>
	/// シマンテック固有の情報クラス
	/// </summary>
	[System.SerializableAttribute()]
	public class InvSymantec
	{
		/// <summary>
		/// アップデート
		/// </summary>
		public bool LiveUpdateInstalled { get; set; }
	}

	/// <summary>
	/// セキュリティーセンター固有の情報クラス
	/// </summary>
	[System.SerializableAttribute()]
	public class InvSecurityCenter
	{
		/// <summary>
		/// 現時点でのステータスを保持する
		/// </summary>
		public int Status { get; set; }

		/// <summary>
		/// パターンファイルEXPIRED
		/// </summary>
		public bool Pattern { get; set; }
	}

	/// <summary>
	/// WD
	/// </summary>
	[System.SerializableAttribute()]
	public class InvWindowsDefender
	{
		/// <summary>
		/// 有効化ステータス
		/// </summary>
		public bool ProductEnable { get; set; }
	}
}
