using System;
using System.Reflection;
using IWshRuntimeLibrary;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Environment = System.Environment;
using File = Melvato.Util.FileUtil;
using NcCultureInfo = Melvato.Common.NcCultureInfo;
using NcEnvironment = Melvato.Common.NcEnvironment;
using NcLogger = Melvato.Common.NcLogger;
using NcMessage = Melvato.Common.NcMessage;
using NcPolicy = Melvato.Common.NcPolicy;
using CultureInfo = System.Globalization.CultureInfo;
using Marshal = System.Runtime.InteropServices.Marshal;

namespace Melvato.BzProduct.Functional.SecurityCheck.Util
{
	/// <summary>
	/// デスクトップ操作クラス
	/// アクティブセッションのデスクトップの操作を行う。
	/// </summary>
	public class DesktopUtil
	{
		private const string EXE_CONFIRM_FORM = "SecCheckConfirm.exe";

		/// <summary>
		/// 物理コンソールのセッションIDを取得する
		/// </summary>
		/// <returns>アクティブコンソールセッションID。存在しない場合は0xFFFFFFFF。</returns>
		[System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint = "WTSGetActiveConsoleSessionId")]
		static private extern uint WTSGetActiveConsoleSessionId();

		/// <summary>
		/// アクティブコンソールセッションIDの存在を確認する
		/// </summary>
		/// <returns>アクティブコンソールセッションが存在する場合true</returns>
		public static bool ActiveConsoleSessionExists()
		{
			return GetActiveConsoleSessionId().HasValue;
		}
		
		/// <summary>
		/// アクティブコンソールセッションIDを取得する
		/// </summary>
		/// <returns>アクティブセッションID</returns>
		public static uint? GetActiveConsoleSessionId()
		{
			uint activeConsoleSessionId = DesktopUtil.WTSGetActiveConsoleSessionId();
			// WTSGetActiveConsoleSessionId reports "no console session" as 0xFFFFFFFF, so that
			// value maps to null and any other ID is returned unchanged.
			if (activeConsoleSessionId == uint.MaxValue) {
				return null;
			} else {
				return activeConsoleSessionId;
			}
		}

		/// <summary>
		/// アクティブセッションIDを取得する
		/// </summary>
		/// <returns>アクティブセッションID。プロセス一覧の取得に失敗した場合はnull。</returns>
		public static uint? GetActiveSessionId()
		{
			return Melvato.Util.UserInformation.GetActiveSessionId();
		}
		
		/// <summary>
		/// ショートカットアイコンを作成する
		/// </summary>
		/// <param name="resultCode">Agent実行結果</param>
		public static void CreateShortcutIcon(int resultCode)
		{
			var method = MethodBase.GetCurrentMethod();
			
			NcLogger.Trace(method, "CreateShortcutIcon");
			IWshShortcut shortcut = null;
			try {
				//ファイルの作成
				var shortcutPath = GetDesktopShortcoutPath(NcCultureInfo.CurrentCulture);
				NcLogger.Trace(method, "shortcutPath={0}", shortcutPath);
				// The cast to IWshShortcut assumes the path ends in ".lnk"; the COM object is
				// released in the finally block even when a later step throws.
				shortcut = (IWshShortcut)new WshShellClass().CreateShortcut(shortcutPath);
				shortcut.TargetPath = NcEnvironment.MakeProgramFilePath(EXE_CONFIRM_FORM);
				shortcut.WorkingDirectory = NcEnvironment.ProgramDirectoryPathName;
				shortcut.WindowStyle = 1;

				// ポリシーより、解析結果アイコン取得
				var result = ConvertResultCodeToPolicyCode(resultCode);
				var value = NcPolicy.GetValue(string.Format("/SecurityCheck/ImageFiles/ImageFile[@code='{0}']", result));
				
				// アイコンファイルパス設定
				var iconFilePath = File.JoinPathName(NcEnvironment.ProgramDirectoryPathName, "Images");

				// Only Japanese uses the base Images folder; every other language reads its icons
				// from the "en" subfolder.
				if (NcCultureInfo.CurrentCulture.TwoLetterISOLanguageName != NcCultureInfo.LANG_JA)
				{
					iconFilePath = File.JoinPathName(iconFilePath, "en");
				}
				var iconName = File.JoinPathName(iconFilePath, value);

				// ",0" selects the first icon resource inside the icon file.
				shortcut.IconLocation = iconName + ",0";
				shortcut.Save();

				NcLogger.Trace(method, "ショートカットを作成");
				
			} catch (Exception ex) {
				NcLogger.Error(ex);
			} finally {
				if (shortcut != null && Marshal.IsComObject(shortcut)) {
					Marshal.ReleaseComObject(shortcut);
				}
			}
		}

		/// <summary>
		/// 解析結果変換
		/// </summary>
		/// <param name="resultCode">変換対象解析結果</param>
		/// <returns>変換解析結果(ポリシーキー)</returns>
		private static string ConvertResultCodeToPolicyCode(int resultCode)
		{
			BzSecCommonDefine.ResultCode result; 
			try
			{
				// Enum.Parse on the number's text accepts any integer, including ones with no
				// named member; those fall through to the default case below.
				result = (BzSecCommonDefine.ResultCode)Enum.Parse(typeof(BzSecCommonDefine.ResultCode), resultCode.ToString());
			}
			// キャストに失敗した場合はOKを返す
			catch(Exception)
			{
				// An unparsable code shows the OK icon rather than leaving the shortcut without
				// one.
				result = BzSecCommonDefine.ResultCode.OK;
			}
			
			switch (result)
			{
				case BzSecCommonDefine.ResultCode.OK:
					return "RESULT_OK";
				case BzSecCommonDefine.ResultCode.Info:
					return "RESULT_INFO";
				case BzSecCommonDefine.ResultCode.Warning:
					return "RESULT_WARNING";
				case BzSecCommonDefine.ResultCode.NG:
					return "RESULT_NG";
				case BzSecCommonDefine.ResultCode.Ex:
					return "RESULT_ERROR";
				default:
					return "RESULT_OK";
			}
		}

		/// <summary>
		/// ショートカットアイコンを削除する
		/// </summary>
		public static void DeleteShortcutIcon()
		{
			var method = MethodBase.GetCurrentMethod();
			
			NcLogger.Trace(method, "DeleteShortcutIcon");
			// The shortcut name is localized, so every supported culture's file name is tried;
			// this removes icons left behind after a language change.
			foreach (CultureInfo culture in NcCultureInfo.AllCultures) {
				var shortcutPath = GetDesktopShortcoutPath(culture);
				if (File.ExistFile(shortcutPath)) {
					try {
						File.DeleteFile(shortcutPath);
					} catch(Exception e) {
						NcLogger.Error(e);
					}
				}
			}
		}

		/// <summary>
		/// ショートカットファイルパス取得
		/// </summary>
		/// <param name="culture">カルチャー情報</param>
		/// <returns>ショートカットファイルパス</returns>
		private static string GetDesktopShortcoutPath(CultureInfo culture) {
			var desktopFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
			// The file name is the message text for "SEC-4110" in the given culture, so it must
			// match what CreateShortcutIcon used for the culture in effect then.
			var filename = string.Format("{0}.lnk", NcMessage.GetMessage(culture, "SEC-4110"));

			return File.JoinPathName(desktopFolderPath, filename);
		}

	}
}
