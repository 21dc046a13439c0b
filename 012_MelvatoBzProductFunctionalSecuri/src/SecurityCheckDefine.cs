using Melvato.BzProduct.Functional.SecurityCheck;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
	/// <summary>
	/// セキュリティ診断詳細ウインドウの定義クラス
	/// </summary>
	public class SecurityCheckDefine
	{
		/// <summary>タイトル名：ウイルス対策</summary>
		public const string TITLE_NAME_AV = "ウイルス対策";
		/// <summary>タイトル名：ウイルス対策ソフト－ウイルス定義</summary>
		public const string TITLE_NAME_AV_PATTERN = "ウイルス対策ソフト－ウイルス定義";
		/// <summary>タイトル名：ウイルス対策ソフト－リアルタイム保護</summary>
		public const string TITLE_NAME_AV_REALTIME = "ウイルス対策ソフト－リアルタイム保護";
		/// <summary>タイトル名：ウイルス対策ソフト－定時スキャン</summary>
		public const string TITLE_NAME_AV_SCAN = "ウイルス対策ソフト－定時スキャン";
		/// <summary>タイトル名：ウイルス対策ソフト－スキャン対象</summary>
		public const string TITLE_NAME_AV_SCANOBJECT = "ウイルス対策ソフト－スキャン対象";
		/// <summary>タイトル名：Windowsパスワード</summary>
		public const string TITLE_NAME_PW_LOGON = "Windowsパスワード";
		/// <summary>タイトル名：スクリーンセーバーパスワード</summary>
		public const string TITLE_NAME_PW_SCR = "スクリーンセーバーパスワード";
		/// <summary>タイトル名：BIOSパスワード</summary>
		public const string TITLE_NAME_PW_BIOS = "BIOSパスワード";
		/// <summary>タイトル名：ハードディスクパスワード</summary>
		public const string TITLE_NAME_PW_HDD = "ハードディスクパスワード";
		/// <summary>タイトル名：オペレーティングシステム</summary>
		public const string TITLE_NAME_OS_OSINFO = "オペレーティングシステム";
		/// <summary>タイトル名：Microsoft製品更新</summary>
		public const string TITLE_NAME_OS_WSUS = "Microsoft製品更新";
		/// <summary>タイトル名：Guestアカウント</summary>
		public const string TITLE_NAME_OS_GUEST = "Guestアカウント";
		/// <summary>タイトル名：共有フォルダ</summary>
		public const string TITLE_NAME_OS_SHARE = "共有フォルダ";
		/// <summary>タイトル名：ようこそ画面</summary>
		public const string TITLE_NAME_OS_WELCOME = "ようこそ画面";
		/// <summary>タイトル名：Adobe Flash Player</summary>
		public const string TITLE_NAME_SW_ADF = "Adobe Flash Player";
		/// <summary>タイトル名：Adobe Reader</summary>
		public const string TITLE_NAME_SW_ADR = "Adobe Reader";
		/// <summary>タイトル名：Java Runtime Plugin</summary>
		public const string TITLE_NAME_SW_JAV = "Java Runtime Plugin";
		/// <summary>タイトル名：Adobe Acrobat </summary>
		public const string TITLE_NAME_SW_ADA = "Adobe Acrobat";
		/// <summary>タイトル名：RealPlayer</summary>
		public const string TITLE_NAME_SW_REP = "RealPlayer";
		/// <summary>タイトル名：Becky! Internet Mail</summary>
		public const string TITLE_NAME_SW_BEC = "Becky! Internet Mail";
		/// <summary>タイトル名：Firefox</summary>
		public const string TITLE_NAME_SW_FFX = "Firefox";
		/// <summary>タイトル名：Thunderbird</summary>
		public const string TITLE_NAME_SW_TDB = "Thunderbird";
		/// <summary>タイトル名：Microsoft Office XP</summary>
		public const string TITLE_NAME_SW_OXP = "Microsoft Office XP";
		/// <summary>タイトル名：必須ソフトウェア</summary>
		public const string TITLE_NAME_SW_REQ = "必須ソフトウェア";
		/// <summary>タイトル名：禁止ソフトウェア</summary>
		public const string TITLE_NAME_SW_PRO = "禁止ソフトウェア";
		/// <summary>タイトル名：電子メールソフトの設定</summary>
		public const string TITLE_NAME_SW_MAI = "電子メールソフトの設定";
		/// <summary>タイトル名：Webブラウザの設定</summary>
		public const string TITLE_NAME_SW_SET = "Webブラウザの設定";
		/// <summary>タイトル名：Googleデスクトップ</summary>
		public const string TITLE_NAME_SW_GOD = "Googleデスクトップ";
		/// <summary>タイトル名：電子メール社外誤送信対策ツール</summary>
		public const string TITLE_NAME_SW_FOM = "電子メール社外誤送信対策ツール";
		/// <summary>タイトル名：Tool for preventing wrong e-mail transmission to the outside of the company.</summary>
		public const string TITLE_NAME_SW_FOM_EN = "Tool for preventing wrong e-mail transmission to the outside of the company.";
		/// <summary>タイトル名：暗号化対策</summary>
		public const string TITLE_NAME_EN_ENC = "暗号化対策";


		/// <summary>診断コード：ウイルス対策</summary>
		public const string TITLE_CODE_AV = "SEC-6170";
		/// <summary>診断コード：ウイルス対策ソフト－ウイルス定義</summary>
		public const string TITLE_CODE_AV_PATTERN = "SEC-6171";
		/// <summary>診断コード：ウイルス対策ソフト－リアルタイム保護</summary>
		public const string TITLE_CODE_AV_REALTIME = "SEC-6172";
		/// <summary>診断コード：ウイルス対策ソフト－定時スキャン</summary>
		public const string TITLE_CODE_AV_SCAN = "SEC-6173";
		/// <summary>診断コード：ウイルス対策ソフト－スキャン対象</summary>
		public const string TITLE_CODE_AV_SCANOBJECT = "SEC-6174";
		/// <summary>診断コード：Windowsパスワード</summary>
		public const string TITLE_CODE_PW_LOGON = "SEC-6175";
		/// <summary>診断コード：スクリーンセーバーパスワード</summary>
		public const string TITLE_CODE_PW_SCR = "SEC-6176";
		/// <summary>診断コード：BIOSパスワード</summary>
		public const string TITLE_CODE_PW_BIOS = "SEC-6177";
		/// <summary>診断コード：ハードディスクパスワード</summary>
		public const string TITLE_CODE_PW_HDD = "SEC-6178";
		/// <summary>診断コード：オペレーティングシステム</summary>
		public const string TITLE_CODE_OS_OSINFO = "SEC-6179";
		/// <summary>診断コード：Microsoft製品更新</summary>
		public const string TITLE_CODE_OS_WSUS = "SEC-6180";
		/// <summary>診断コード：Guestアカウント</summary>
		public const string TITLE_CODE_OS_GUEST = "SEC-6181";
		/// <summary>診断コード：共有フォルダ</summary>
		public const string TITLE_CODE_OS_SHARE = "SEC-6182";
		/// <summary>診断コード：ようこそ画面</summary>
		public const string TITLE_CODE_OS_WELCOME = "SEC-6183";
		/// <summary>診断コード：Adobe Flash Player</summary>
		public const string TITLE_CODE_SW_ADF = "SEC-9900";
		/// <summary>診断コード：Adobe Reader</summary>
		public const string TITLE_CODE_SW_ADR = "SEC-9901";
		/// <summary>診断コード：Java Runtime Plugin</summary>
		public const string TITLE_CODE_SW_JAV = "SEC-9902";
		/// <summary>診断コード：Adobe Acrobat</summary>
		public const string TITLE_CODE_SW_ADA = "SEC-9903";
		/// <summary>診断コード：RealPlayer</summary>
		public const string TITLE_CODE_SW_REP = "SEC-9904";
		/// <summary>診断コード：Becky! Internet Mail</summary>
		public const string TITLE_CODE_SW_BEC = "SEC-9905";
		/// <summary>診断コード：Firefox</summary>
		public const string TITLE_CODE_SW_FFX = "SEC-9907";
		/// <summary>診断コード：Thunderbird</summary>
		public const string TITLE_CODE_SW_TDB = "SEC-9908";
		/// <summary>診断コード：Microsoft Office XP</summary>
		public const string TITLE_CODE_SW_OXP = "SEC-9906";
		/// <summary>診断コード：必須ソフトウェア</summary>
		public const string TITLE_CODE_SW_REQ = "SEC-6184";
		/// <summary>診断コード：禁止ソフトウェア</summary>
		public const string TITLE_CODE_SW_PRO = "SEC-6185";
		/// <summary>診断コード：電子メールソフトの設定</summary>
		public const string TITLE_CODE_SW_MAI = "SEC-6186";
		/// <summary>診断コード：Webブラウザの設定</summary>
		public const string TITLE_CODE_SW_SET = "SEC-6187";
		/// <summary>診断コード：Googleデスクトップ</summary>
		public const string TITLE_CODE_SW_GOD = "SEC-6188";
		/// <summary>診断コード：電子メール社外誤送信対策ツール</summary>
		public const string TITLE_CODE_SW_FOM = "SEC-6189";
		/// <summary>診断コード：暗号化対策</summary>
		public const string TITLE_CODE_EN_ENC = "SEC-6190";
		/// <summary>診断コード：ソフトウェア資産管理</summary>
		public const string TITLE_CODE_EL = "SEC-6500"; 
	}
}
