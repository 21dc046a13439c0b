/*
 * Detects an installed RealPlayer and records its file version in the inventory XML. Every HKLM
 * Uninstall subkey whose DisplayName exactly matches one of four product names becomes a record
 * holding its icon path, install location and parsed DisplayVersion. The records are ordered
 * newest version first, and the first one that points to an existing file supplies the version,
 * taken from that file's version resource. CollectVersion sets Installed only when a version is
 * found, and sets Result true whenever no exception occurs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.BzProduct.Functional.SecurityCheck.Xml;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp {

	/// <summary>
	/// RealPlayer
	/// </summary>
	internal class RealPlayerCollector {

		/// <summary>
		/// レジストリキー Uninstall
		/// </summary>
		private const string REG_KEY_UNINSTALL = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

		/// <summary>
		/// レジストリエントリ名
		/// </summary>
		private const string REG_ENTRY_INSTALL_LOCATION = "InstallLocation";
		private const string REG_ENTRY_DISPLAY_NAME = "DisplayName";
		private const string REG_ENTRY_DISPLAY_ICON = "DisplayIcon";
		private const string REG_ENTRY_DISPLAY_VERSION = "DisplayVersion";

		/// <summary>
		/// UI検索用文字列
		/// </summary>
		private const string REALPLAYER = "RealPlayer";
		private const string REALPLAYER_CLOUD = REALPLAYER + " Cloud";
		private const string REALPLAYER_REALTIMES = "RealTimes (" + REALPLAYER + ")";
		private const string REALPLAYER_REALTIMES2 = REALPLAYER + " (RealTimes)";

		// realplay.exe
		private const string EXE_NAME_REALPLAYER = "realplay.exe";

		/// <summary>
		/// Ordering is by DisplayVersion only. Records with a missing or unparsable version keep
		/// 0.0, so they are tried last.
		/// </summary>
		private class RegUninstallInfo : IComparable {
			public string DisplayName { get; set; }
			public string DisplayIcon { get; set; }
			public string InstallLocation { get; set; }
			public Version DisplayVersion { get; set; }
			public RegUninstallInfo(string displayName, string displayIcon, string installLocation, Version displayVersion) {
				DisplayName = displayName;
				DisplayIcon = displayIcon;
				InstallLocation = installLocation;
				DisplayVersion = displayVersion;
			}
			public int CompareTo(Object obj) {
				RegUninstallInfo c = (RegUninstallInfo)obj;
				return DisplayVersion.CompareTo(c.DisplayVersion);
			}
		}

		/// <summary>
		/// バージョンを収集して XML に格納します。
		/// </summary>
		/// <param name="xml">XML</param>
		public void CollectVersion(InventryXml xml) {
			MethodBase method = MethodInfo.GetCurrentMethod();

			// When the policy is off, xml.Software.RealPlayer is never assigned.
			if (!BzManagePolicy.IsValid("SE_SW_REP_RaelPlayer")) {
				NcLogger.Information(method, "SE_SW_REP_RaelPlayerは無効");
				return;
			}

			RealPlayerResult result = new RealPlayerResult();
			xml.Software.RealPlayer = result;

			try {
				ProductVersion version = GetVersion();
				if (version != null) {
					result.Version = version;
					result.Installed = true;
				}
				// Result is true even when RealPlayer is not found: that means the check ran,
				// while Installed shows the detection.
				result.Result = true;
			} catch (Exception e) {
				NcLogger.Error(e);

				result.Result = false;
				result.MessageId = result.MessageId = "SEC-1005";
			}
		}

		/// <summary>
		/// RealPlayerのバージョンを取得します。
		/// </summary>
		/// <returns></returns>
		private ProductVersion GetVersion() {
			MethodBase method = MethodInfo.GetCurrentMethod();
			NcLogger.Trace(method, "GetVersion() Start");

			List<RegUninstallInfo> listUninstInfo = getRegUninstallInfoList();
			// Sort is ascending, so Reverse gives descending order: 20.0.5 is tried before 18.1.0.
			// List.Sort is unstable, so records with equal versions have no fixed order.
			listUninstInfo.Sort();
			listUninstInfo.Reverse();
			foreach (RegUninstallInfo uninstInfo in listUninstInfo) {
				ProductVersion productVersion = getProductVersion(uninstInfo);
				if (productVersion != null) {
					return productVersion;
				}
			}
			NcLogger.Trace(method, "GetVersion() End");
			return null;
		}

		private List<RegUninstallInfo> getRegUninstallInfoList() {
			MethodBase method = MethodInfo.GetCurrentMethod();

			List<RegUninstallInfo> listUninstInfo = new List<RegUninstallInfo>();
			string[] Uninstallsubkeys = RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.HKLM, REG_KEY_UNINSTALL);
			foreach (string Uninstalldisplaysubkey in Uninstallsubkeys) {
				String displayName = "";
				String displayIcon = "";
				String installLocation = "";
				// new Version() is 0.0. It stays that way when DisplayVersion is absent or fails
				// to parse.
				Version displayVersion = new Version();

				// DisplayName取得
				if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKLM, $@"{REG_KEY_UNINSTALL}\{Uninstalldisplaysubkey}", REG_ENTRY_DISPLAY_NAME)) {
					displayName = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, $@"{REG_KEY_UNINSTALL}\{Uninstalldisplaysubkey}", REG_ENTRY_DISPLAY_NAME);

					// RealPlayerのレジストリのみ場合処理
					if (string.Equals(displayName, REALPLAYER) 
						|| string.Equals(displayName, REALPLAYER_CLOUD)
						|| string.Equals(displayName, REALPLAYER_REALTIMES)
						|| string.Equals(displayName, REALPLAYER_REALTIMES2)) {

						// DisplayIcon取得
						if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKLM, $@"{REG_KEY_UNINSTALL}\{Uninstalldisplaysubkey}", REG_ENTRY_DISPLAY_ICON)) {
							displayIcon = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, $@"{REG_KEY_UNINSTALL}\{Uninstalldisplaysubkey}", REG_ENTRY_DISPLAY_ICON);
						}

						// InstallLocation取得
						if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKLM, $@"{REG_KEY_UNINSTALL}\{Uninstalldisplaysubkey}", REG_ENTRY_INSTALL_LOCATION)) {
							installLocation = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, $@"{REG_KEY_UNINSTALL}\{Uninstalldisplaysubkey}", REG_ENTRY_INSTALL_LOCATION);
						}

						if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKLM, $@"{REG_KEY_UNINSTALL}\{Uninstalldisplaysubkey}", REG_ENTRY_DISPLAY_VERSION)) {
							string strVersion = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, $@"{REG_KEY_UNINSTALL}\{Uninstalldisplaysubkey}", REG_ENTRY_DISPLAY_VERSION);
							try {
								// Version parsing needs at least major.minor. A value such as "18"
								// throws, and the 0.0 default is kept.
								displayVersion = new Version(strVersion);
							} catch (Exception e) {
								NcLogger.Error(e);
								NcLogger.Error(method, "レジストリUninstallの情報から取得したバージョンの変換に失敗しました(値=[{0}] Message=[{1}])。", new Object[] { strVersion, e.Message });
							}
						}
						NcLogger.Trace(method, "RealPlayerがインストールされています(displayName=[{0}] displayIcon=[{1}] installLocation=[{2}] displayVersion=[{3}])。", new Object[]
						{
							displayName,
							displayIcon,
							installLocation,
							displayVersion.ToString()
						});
						// The record is added even when both icon and location are empty.
						// getProductVersion then returns null for it, and the next record is
						// tried.
						listUninstInfo.Add(new RegUninstallInfo(displayName, displayIcon, installLocation, displayVersion));
					}
				}
			}
			return listUninstInfo;
		}

		private ProductVersion getProductVersion(RegUninstallInfo uninstInfo) {
			MethodBase method = MethodInfo.GetCurrentMethod();

			string picked = null;

			// InstallLocation is accepted either as a file path or as a folder that contains
			// realplay.exe. DisplayIcon is checked only when neither exists.
			if (!string.IsNullOrEmpty(uninstInfo.InstallLocation)) {
				if (FileUtil.ExistFile(uninstInfo.InstallLocation)) {
					NcLogger.Trace(method, "ファイル(InstallLocation)からバージョン取得 InstallLocation=[{0}]", uninstInfo.InstallLocation);
					picked = uninstInfo.InstallLocation;
				} else if (FileUtil.ExistFile(FileUtil.JoinPathName(uninstInfo.InstallLocation, EXE_NAME_REALPLAYER))) {
					NcLogger.Trace(method, "ファイル(InstallLocation + ExeName)からバージョン取得 InstallLocation=[{0}] ExeName=[{1}]", uninstInfo.InstallLocation, EXE_NAME_REALPLAYER);
					picked = FileUtil.JoinPathName(uninstInfo.InstallLocation, EXE_NAME_REALPLAYER);
				}
			}
			if (picked == null) {
				if (FileUtil.ExistFile(uninstInfo.DisplayIcon)) {
					NcLogger.Trace(method, "ファイル(DisplayIcon)からバージョン取得 DisplayIcon=[{0}]", uninstInfo.DisplayIcon);
					picked = uninstInfo.DisplayIcon;
				}
			}

			if (picked == null) {
				NcLogger.Warning(method, "ファイルからRealPlayerのバージョン取得に失敗 InstallLocation=[{0}] DisplayIcon=[{1}]", uninstInfo.InstallLocation, uninstInfo.DisplayIcon);
				return null;
			} else {
				System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(picked);
				ProductVersion productVersion = new ProductVersion();

				// The version comes from the chosen file's version resource, not from the registry
				// DisplayVersion used for ordering. FilePrivatePart is stored as revision.
				productVersion.major = versionInfo.FileMajorPart;
				productVersion.minor = versionInfo.FileMinorPart;
				productVersion.build = versionInfo.FileBuildPart;
				productVersion.revision = versionInfo.FilePrivatePart;
				
				NcLogger.Trace(method, "ファイルから取得したRealPlayerのバージョン=[{0}]", versionInfo.FileVersion);

				return productVersion;
			}
		}
	}
}
