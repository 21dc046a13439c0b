/*
 * Loads a tag-association XML file into static state and answers message-ID lookups from it, keyed
 * by tenant culture and title. LoadFile must have loaded the file before GetMessageId returns
 * anything but an empty string.
 */
using System;
using System.Globalization;
using System.Reflection;
using Melvato.BzProduct.Functional.SecurityCheck;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml
{
	/// <summary>
	/// BzSecTagSetting.xmlの設定ファイルを読込むクラス
	/// </summary>
	public static class BzSecTagSetting
	{
		private static bool isLoadFile = false;
		private static XmlConfigFile tagXml = new XmlConfigFile();

		// ロードするテナント文言
		private static CultureInfo tenantCulture;

		/// <summary>
		/// タグファイル情報をロードします。
		/// </summary>
		public static bool LoadFile()
		{
			MethodBase meth = MethodBase.GetCurrentMethod();

			// ロード済みの場合は処理を行わない
			if (isLoadFile)
			{
				return true;
			}

			// エージェント以外はロードしない
			if (NcManager.IsRunConsoleComponent == false)
			{
				// Returning true here, or when the cultures match, leaves isLoadFile false, so
				// later LoadFile calls repeat these checks and GetMessageId keeps returning an
				// empty string.
				return true;
			}

			// テナント文言を取得
			tenantCulture = NcCultureInfo.GetTenantCulture();
			// tenantCulture is stored before this comparison, so it is set even when no file is
			// loaded.
			if (tenantCulture.Name == NcCultureInfo.CurrentCulture.Name)
			{
				// 現在のカルチャ情報と変更なしの場合はファイルをロードしない
				return true;
			}

			try
			{
				string filePath = FileUtil.JoinPathName(NcEnvironment.AppEnvironmentDirectoryPathName, "BzSecTagSetting.xml");
				if (FileUtil.ExistFile(filePath))
				{
					tagXml.AddXmlFile(filePath);
				}
				else
				{
					// エラーログ出力
					NcLogger.Error(meth, "タグ情報関連付けファイル(BzSecTagSetting.xml)が存在しません。");
					return false;
				}

			}
			catch (Exception ex)
			{
				NcLogger.Error(ex);
				return false;
			}

			// Set only after the file was added, so a failed or skipped load is attempted again on
			// the next call.
			isLoadFile = true;
			return true;
		}

		/// <summary>
		/// タグ情報関連付けファイル内から、メッセージIDを取得
		/// </summary>
		public static string GetMessageId(string msg)
		{
			if (isLoadFile == false)
			{
				return string.Empty;
			}

			// The tenant culture name and msg are passed as the arguments for the {0} and {1}
			// placeholders; a null or empty result becomes string.Empty.
			string id = GetValue("/BzSecTagSetting/TenantCulture[@language='{0}']/Tag[@title='{1}']", tenantCulture.Name, msg);
			if (id != null && id.Length > 0)
			{
				return id;
			}
			else
			{
				return string.Empty;
			}
		}

		private static string GetValue(string fmt, params object[] args)
		{
			return tagXml.GetNodeValue(fmt, args);
		}
	}
}
