using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
	/// <summary>
	/// パスワードのインベントリ情報を格納するクラス
	/// </summary>
	[System.SerializableAttribute()]
	public class Password
	{
		/// <summary>
		/// バージョンを返す
		/// </summary>
		public string Version { get; set; }

		/// <summary>
		/// ログオンパスワード固有での情報格納場所
		/// </summary>
		public InvLogon Logon { get; set; }

		/// <summary>
		/// スクリーンセーバ固有での情報格納場所
		/// </summary>
		public InvScreenSaver ScreenSaver { get; set; }

		/// <summary>
		/// BIOS固有での情報格納場所
		/// </summary>
		public InvBios Bios { get; set; }

		/// <summary>
		/// ハードディスク固有での情報格納場所
		/// </summary>
		public InvHardDisk HardDisk { get; set; }

		/// <summary>
		/// Creates no parts. Logon, ScreenSaver, Bios and HardDisk are null until assigned or read,
		/// and null parts are left out of the file.
		/// </summary>
		public Password()
		{
		}
	}

	/// <summary>
	/// ログオンパスワードクラス
	/// </summary>
	[System.SerializableAttribute()]
	public class InvLogon
	{
		/// <summary>
		/// 情報取得結果
		/// </summary>
		public bool Result { get; set; }

		/// <summary>
		/// メッセージID
		/// </summary>
		public string MessageId { get; set; }

		/// <summary>
		/// ログオン設定値
		/// </summary>
		public int Value { get; set; }
	}

	/// <summary>
	/// スクリーンセーバークラス
	/// </summary>
	[System.SerializableAttribute()]
	public class InvScreenSaver
	{
		/// <summary>
		/// 情報取得結果
		/// </summary>
		public bool Result { get; set; }
		/// <summary>
		/// メッセージID
		/// </summary>
		public string MessageId { get; set; }

		/// <summary>
		/// スクリーンセーバー設定値 ScreenSaveActive
		/// </summary>
		public int ScreenSaveActive { get; set; }

		/// <summary>
		/// スクリーンセーバー設定値 ScreenSaverIsSecure
		/// </summary>
		public int ScreenSaverIsSecure { get; set; }

		/// <summary>
		/// スクリーンセーバー設定値 ScreenSaveTimeOut
		/// </summary>
		public int ScreenSaveTimeOut { get; set; }

		/// <summary>
		/// スクリーンセーバー設定値 SCRNSAVEEXE
		/// </summary>
		public string SCRNSAVEEXE { get; set; }

		/// <summary>
		/// スクリーンセーバー設定値 ScreenSaverGracePeriod
		/// </summary>
		public int ScreenSaverGracePeriod { get; set; }

		/// <summary>
		/// スリープ復帰時のパスワード設定
		/// </summary>
		public int StandbyPassword { get; set; }
	}

	/// <summary>
	/// BIOSクラス
	/// </summary>
	[System.SerializableAttribute()]
	public class InvBios
	{
		/// <summary>
		/// ChassisType is created so it is never null on a new object. When read, the chassis
		/// values are added to this list.
		/// </summary>
		public InvBios ()
		{
			// The list is written inside a ChassisType wrapper, with one int element per entry.
			ChassisType = new List<int>();
		}

		/// <summary>
		/// 情報取得結果
		/// </summary>
		public bool Result { get; set; }

		/// <summary>
		/// メッセージID
		/// </summary>
		public string MessageId { get; set; }

		/// <summary>
		/// シャーシタイプの一覧
		/// </summary>
		public List<int> ChassisType { get; set; }

        /// <summary>
        /// 管理者パスワードの状態
        /// </summary>
        public int AdminPasswordStatus { get; set; }

        /// <summary>
        /// 電源投入時パスワードの状態
        /// </summary>
        public int PowerOnPasswordStatus { get; set; }
    }

	/// <summary>
	/// HDクラス
	/// </summary>
	[System.SerializableAttribute()]
	public class InvHardDisk
	{
		/// <summary>
		/// Gives HardDisk its own ChassisType list, separate from the one in Bios.
		/// </summary>
		public InvHardDisk ()
		{
			// An empty list when no chassis types are read.
			ChassisType = new List<int>();
		}

		/// <summary>
		/// 情報取得結果
		/// </summary>
		public bool Result { get; set; }

		/// <summary>
		/// メッセージID
		/// </summary>
		public string MessageId { get; set; }

		/// <summary>
		/// シャーシタイプの一覧
		/// </summary>
		public List<int> ChassisType { get; set; }

		/// <summary>
		/// パスワードの状態
		/// </summary>
		public int PasswordStatus { get; set; }
	}
}
