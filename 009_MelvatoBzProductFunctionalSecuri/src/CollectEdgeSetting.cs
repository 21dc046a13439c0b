/*
 * Fills the shared InventryXml's Edge node in two independent steps. getVersionInfo runs a helper
 * program that writes Edge version numbers to a CSV file, takes the highest one and sets Installed
 * and Version; it does nothing on Windows older than 10. getInfo collects detailed settings
 * through EdgeDetailOption, each only when its management policy item is valid. Neither method
 * calls the other, so the caller decides whether and in which order both run.
 */
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;

using System;
using System.Reflection;
using System.Text;


namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
	class CollectEdgeSetting
	{

		private InventryXml resultXml;

		// Edge設定取得用実行ファイル名（インストール先フォルダからの相対パス）, 起動オプション, バージョン出力先ファイル名
		private const string EDGEVERSION_COLLECT_EXE = @"BzSecNewEnv.exe";
		private const string EDGEVERSION_COLLECT_EXE_OPTION = @"/EdgeVersion";
		private const string EDGEVERSION_COLLECT_EXE_OUTPUT_CSV_NAME = @"EdgeVersion.csv";

		// 取得した情報を保持しておく
		private string version;

		/// <summary>
		/// Creates the Edge node only when it is absent, so later writes need no null checks.
		/// </summary>
		public CollectEdgeSetting(InventryXml xml)
		{
			this.resultXml = xml;
			if (resultXml.SoftwareSetting.WebBrowser.Edge == null)
			{
				resultXml.SoftwareSetting.WebBrowser.Edge = new Edge();
			}
		}
		/// <summary>
		/// Edgeの情報取得
		/// </summary>
		public void getInfo()
		{
			GetSettingInfo();
		}

		/// <summary>
		/// Edgeのバージョン情報取得
		/// </summary>
		public void getVersionInfo()
		{

			/// Edge Version取得（OS Versionで出しわけ）
			if (OsInformation.IsWindows10orLater())
			{
				GetVersion();
				// version is set only as a side effect of GetVersion; it stays null when the
				// helper fails or the CSV is missing, and Edge is then marked as not installed.
				if (version == null || version.Length == 0)
				{
					resultXml.SoftwareSetting.WebBrowser.Edge.Installed = false;
				}
				else
				{
					resultXml.SoftwareSetting.WebBrowser.Edge.Installed = true;
					resultXml.SoftwareSetting.WebBrowser.Edge.Version = version;
				}
			}
		}


		/// <summary>
		/// Edgeのバーション情報を取得する
		/// </summary>
		private string GetVersion()
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			string path = string.Empty;

			// The CSV location depends on the environment: offline installations use Temp under
			// the ProgramDataPath registry value, and all others use the common temp directory.
			if (BzManagePolicyUtil.IsOfflineEnvironment())
			{
				NcLogger.Information(MethodBase.GetCurrentMethod(), "GetVersion:オフライン版である");
				path = FileUtil.JoinPathName(
					RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcProperty.GetProperty("product.registry.basekey") + @"\OfflineAgent", "ProgramDataPath"),
					@"Temp\" + EDGEVERSION_COLLECT_EXE_OUTPUT_CSV_NAME);

			}
			else
			{
				NcLogger.Information(MethodBase.GetCurrentMethod(), "GetAutoCompleteSaveCount:オフライン版でない");
				path = NcEnvironment.TempDirectoryPathName + FileUtil.PathSeparatorString + EDGEVERSION_COLLECT_EXE_OUTPUT_CSV_NAME;
			}

			NcLogger.Information(MethodBase.GetCurrentMethod(), "BzManagePolicyUtil.IsOfflineEnvironment()={0}, csvPath={1}", BzManagePolicyUtil.IsOfflineEnvironment(), path);
			// CSVファイルを削除していなければ削除する
			if (FileUtil.ExistFile(path))
			{
				// Deleting any leftover CSV first ensures that the file read below was written by
				// this run.
				FileUtil.DeleteFile(path);
			}

			// A non-negative return from RunConsoleProgram counts as success; a negative one skips
			// reading.
			if (0 <= ProcessUtil.RunConsoleProgram(NcEnvironment.ProgramDirectoryPathName + FileUtil.PathSeparatorString + EDGEVERSION_COLLECT_EXE, 
				EDGEVERSION_COLLECT_EXE_OPTION))
			{
				if (FileUtil.ExistFile(path))
				{
					CsvFileReader cfp = new CsvFileReader(path, Encoding.UTF8);
					if (cfp != null)
					{
						Version max = new Version();
						Version current = new Version();
						// Versions compare numerically per component, so "100.0.1" beats "99.0.5"
						// even though it sorts lower as text; max starts at new Version(), which
						// is 0.0.
						foreach (string line in cfp.ReadCsvLine())
						{
							current = new Version(line);
							if (current.CompareTo(max)>0)
							{
								max = current;
							}
						}
						version = max.ToString();
						NcLogger.Trace(method, "バージョン情報：{0}", version);
						cfp.Close();
					}
				}
			}

			return version;
		}

		/// <summary>
		/// Edge詳細設定情報を取得する
		/// </summary>
		private void GetSettingInfo()
		{
			MethodBase method = MethodBase.GetCurrentMethod();

			// Each EdgeDetailOption call writes into resultXml directly and runs only when its
			// policy item is valid; otherwise the skip is only logged.
			if (BzManagePolicy.IsValid("SE_SW_WEB_ME_UseFlashPlayer"))
			{
				EdgeDetailOption.getEnableFlashPlayer(resultXml);
			} 
			else
			{
				NcLogger.Information(method, "SW_WEB_ME_UseFlashPlayerは無効");
			}

			if (BzManagePolicy.IsValid("SE_SW_WEB_ME_SavePassword"))
			{
				EdgeDetailOption.getSuggestPassword(resultXml);
			}
			else
			{
				NcLogger.Information(method, "SW_WEB_ME_SavePasswordは無効");
			}

			if (BzManagePolicy.IsValid("SE_SW_WEB_ME_SaveFormInput"))
			{
				EdgeDetailOption.getSuggestForm(resultXml);
			}
			else
			{
				NcLogger.Information(method, "SW_WEB_ME_SaveFormInputは無効");
			}

			if (BzManagePolicy.IsValid("SE_SW_WEB_ME_SendTrackingDeniedReports"))
			{
				EdgeDetailOption.getDoNotTrack(resultXml);
			}
			else
			{
				NcLogger.Information(method, "SW_WEB_ME_SendTrackingDeniedReportsは無効");
			}

			if (BzManagePolicy.IsValid("SE_SW_WEB_ME_ProtectBySmartScreen"))
			{
				EdgeDetailOption.getProtectBySmartScreen(resultXml);
			}
			else
			{
				NcLogger.Information(method, "SW_WEB_ME_ProtectBySmartScreenは無効");
			}

		}

	}
}
