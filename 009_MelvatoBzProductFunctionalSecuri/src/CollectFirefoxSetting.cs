/*
 * Detects an installed Firefox or Firefox ESR through the registry and records its settings into a
 * shared InventryXml result. getInfo drives the flow: GetVersion stores a trimmed version in a
 * field, and only a non-empty version leads on to GetSettingInfo. GetSettingInfo opens the profile
 * through FirefoxProfileAccessor, reads prefs keys, and fills the Firefox node item by item, each
 * item gated by its own BzManagePolicy entry. The version's major number picks how the SSL3/TLS
 * flags are derived, and getProxySetting either copies the Windows (IE) proxy settings or reads
 * Firefox's own proxy prefs.
 */
using System;
using System.Reflection;
using System.IO;
using Microsoft.Win32;          // for read registory

using Melvato.Util;
using Melvato.Common;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
	/// <summary>
	/// Collects Firefox settings
	/// </summary>
	class CollectFirefoxSetting
	{
		/// <summary>
		/// Output document shared with the caller; every collected value is written into its
		/// SoftwareSetting.WebBrowser.Firefox node.
		/// </summary>
		private InventryXml resultXml;
		/// <summary>
		/// Set only by GetVersion; null or empty means no Firefox installation was found. getInfo
		/// reads this field rather than GetVersion's return value.
		/// </summary>
		private string version;

		/// <summary>RegistryKey FireFox</summary>
		private const String REGKEY_FIREFOX = @"SOFTWARE\Mozilla\Mozilla Firefox";

		/// <summary>RegistryKey FireFox ESR</summary>
		private const String REGKEY_FIREFOX_ESR = @"SOFTWARE\Mozilla\Mozilla Firefox ESR";

		/// <summary>RegistryValue CrrentVersion</summary>
		private const String REGVALUE_VERSION = "CurrentVersion";

		/// <summary>prefs.js key signon.rememberSignons</summary>
		private const String FFPREFKEY_SAVEPWD = "signon.rememberSignons";

		/// <summary>prefs.js key security.enable_ssl3</summary>
		private const String FFPREFKEY_SSL3 = "security.enable_ssl3";

		/// <summary>prefs.js key security.enable_tls</summary>
		private const String FFPREFKEY_TLS = "security.enable_tls";

		/// <summary>prefs.js key security.default_personal_cert</summary>
		private const String FFPREFKEY_PERSONAL_CERT = "security.default_personal_cert";

		/// <summary>prefs.js key network.proxy.type</summary>
		private const String FFPREFKEY_PROXY_TYPE = "network.proxy.type";
		/// <summary>prefs.js key network.proxy.http</summary>
		private const String FFPREFKEY_PROXY_HTTP = "network.proxy.http";
		/// <summary>prefs.js key network.proxy.http_port</summary>
		private const String FFPREFKEY_PROXY_HTTP_PORT = "network.proxy.http_port";
		/// <summary>prefs.js key network.proxy.ssl</summary>
		private const String FFPREFKEY_PROXY_SSL = "network.proxy.ssl";
		/// <summary>prefs.js key network.proxy.ssl_port</summary>
		private const String FFPREFKEY_PROXY_SSL_PORT = "network.proxy.ssl_port";
		/// <summary>prefs.js key network.proxy.ftp</summary>
		private const String FFPREFKEY_PROXY_FTP = "network.proxy.ftp";
		/// <summary>prefs.js key network.proxy.ftp_port</summary>
		private const String FFPREFKEY_PROXY_FTP_PORT = "network.proxy.ftp_port";
		/// <summary>prefs.js key network.proxy.socks</summary>
		private const String FFPREFKEY_PROXY_SOCKS = "network.proxy.socks";
		/// <summary>prefs.js key network.proxy.socks_port</summary>
		private const String FFPREFKEY_PROXY_SOCKS_PORT = "network.proxy.socks_port";
		/// <summary>prefs.js key network.proxy.share_proxy_settings</summary>
		private const String FFPREFKEY_PROXY_SHARE_HTTP = "network.proxy.share_proxy_settings";
		/// <summary>prefs.js key network.proxy.autoconfig_url</summary>
		private const String FFPREFKEY_PROXY_AUTOCONFIG_URL = "network.proxy.autoconfig_url";

		/// <summary>prefs.js key security.tls.version.min</summary>
		private const String FFPREFKEY_TLS_MIN = "security.tls.version.min";
		/// <summary>prefs.js key security.tls.version.max</summary>
		private const String FFPREFKEY_TLS_MAX = "security.tls.version.max";

		/// <summary>prefs.js key network.proxy.type value 5(Use System proxy settings) </summary>
		private const int FFPREFVALUE_PROXY_SYSTEM_SETTING = 5;

		/// <summary>
		/// Constructor
		/// </summary>
		public CollectFirefoxSetting(InventryXml xml)
		{
			resultXml = xml;
			// Creating the Firefox node up front lets every later method assign its properties
			// without a null check.
			if(resultXml.SoftwareSetting.WebBrowser.Firefox == null)
			{
				resultXml.SoftwareSetting.WebBrowser.Firefox = new Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.Firefox();
			}
		}

		/// <summary>
		/// Collects the Firefox settings
		/// </summary>
		public void getInfo()
		{
			// GetVersion must run first because the checks below read the version field it sets.
			GetVersion();
			// A missing version marks Firefox as not installed, and nothing else about Firefox is
			// recorded.
			if( version == null || version.Length == 0 )
			{
				resultXml.SoftwareSetting.WebBrowser.Firefox.Installed = false;
				return;
			}
			resultXml.SoftwareSetting.WebBrowser.Firefox.Installed = true;
			resultXml.SoftwareSetting.WebBrowser.Firefox.Version = version;

			// As written, CheckTargetVersion returns true, so execution always continues to
			// GetSettingInfo.
			if(!CheckTargetVersion())
			{
				return;
			}

			//GetInfo
			GetSettingInfo(version);
		}


		/// <summary>
		/// Gets the Firefox version
		/// </summary>
		/// <returns>Firefox version</returns>
		private String GetVersion()
		{
			MethodBase mb = MethodBase.GetCurrentMethod();
			String result = null;

			int endsubstr = 0;
			try
			{
				// On 64-bit Windows the 64-bit registry view is searched first, plain Firefox
				// before ESR; the RegistryUtil lookups below run only if that search produced
				// nothing, and also on 32-bit systems.
				if (OsInformation.Is64BitOS())
				{
					try
					{
						// CurrentVersion is accepted only when a subkey with that same name also
						// exists under the product key. A failed check clears result, so the next
						// lookup in order gets tried.
						if (Registry64Util.HasRegistryKey(Registry.LocalMachine, REGKEY_FIREFOX))
						{
							result = Registry64Util.GetString(Registry.LocalMachine, REGKEY_FIREFOX, REGVALUE_VERSION);
							NcLogger.Information(mb, "GetVersion : FireFox(x64) [{0}]", result);
						}

						string regkey = @"SOFTWARE\Mozilla\Mozilla Firefox\" + result;
						if (!Registry64Util.HasRegistryKey(Registry.LocalMachine, regkey))
						{
							result = null;
							NcLogger.Information(mb, "GetVersion : Not exit registry key. [{0}]", regkey);
						}
					}
					catch (Exception)
					{
						result = null;
					}

					if (result == null || result.Length == 0)
					{
						try
						{
							if (Registry64Util.HasRegistryKey(Registry.LocalMachine, REGKEY_FIREFOX_ESR))
							{
								result = Registry64Util.GetString(Registry.LocalMachine, REGKEY_FIREFOX_ESR, REGVALUE_VERSION);
								NcLogger.Information(mb, "GetVersion : FireFox ESR(x64) [{0}]", result);
							}

							// The ESR version is checked under the Mozilla Firefox ESR key.
							string regkey = @"SOFTWARE\Mozilla\Mozilla Firefox ESR\" + result;
							if (!Registry64Util.HasRegistryKey(Registry.LocalMachine, regkey))
							{
								result = null;
								NcLogger.Information(mb, "GetVersion : Not exit registry key. [{0}]", regkey);
							}
						}
						catch (Exception)
						{
							result = null;
						}
					}
				}

				if (result == null || result.Length == 0)
				{
					try
					{
						if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HKLM, REGKEY_FIREFOX))
						{
							result = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, REGKEY_FIREFOX, REGVALUE_VERSION);
							NcLogger.Information(mb, "GetVersion : FireFox(x86) [{0}]", result);
						}

						string regkey = @"SOFTWARE\Mozilla\Mozilla Firefox\" + result;
						if (!RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HKLM, regkey))
						{
							result = null;
							NcLogger.Information(mb, "GetVersion : Not exit registry key. [{0}]", regkey);
						}
					}
					catch (Exception)
					{
						result = null;
					}

					if (result == null || result.Length == 0)
					{
						try
						{
							if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HKLM, REGKEY_FIREFOX_ESR))
							{
								result = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, REGKEY_FIREFOX_ESR, REGVALUE_VERSION);
								NcLogger.Information(mb, "GetVersion : FireFox ESR(x86) [{0}]", result);
							}

							string regkey = @"SOFTWARE\Mozilla\Mozilla Firefox ESR\" + result;
							if (!RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HKLM, regkey))
							{
								result = null;
								NcLogger.Information(mb, "GetVersion : Not exit registry key. [{0}]", regkey);
							}
						}
						catch (Exception)
						{
							result = null;
						}
					}
				}
			}
			catch (Exception)
			{
				NcLogger.Information(mb, "[Firefox]インストールされていない");
				version = null;
				return version;
			}

			// Only null is caught here; after the subkey checks above, a surviving value names an
			// existing version subkey.
			if (result == null)
			{
				NcLogger.Information(mb, "[Firefox]インストールされていない");
				version = null;
				return null;
			}

			// cut off trailing "ESR" or "(...)" from the version string
			endsubstr = (result.IndexOf("ESR") == -1) ? result.IndexOf("(") : result.IndexOf("ESR");
			if (-1 != endsubstr)
			{
				result = result.Substring(0, endsubstr);
			}

			version = result.Trim();

			NcLogger.Information(mb, "GetVersion : version [{0}]", version);

			return version;
		}


		/// <summary>
		/// Checks whether the Firefox version is a collection target
		/// </summary>
		/// <returns>true if the settings are collected</returns>
		private bool CheckTargetVersion()
		{
			MethodBase mb = MethodBase.GetCurrentMethod();

			return true;
		}





		/// <summary>
		/// Collects the settings from the Firefox profile
		/// </summary>
		/// <param name="version">Firefox version</param>
		private void GetSettingInfo(String version)
		{
			// Kept for log calls; it tags each message with this method.
			MethodBase mb = MethodBase.GetCurrentMethod();

			// The using block disposes the accessor on every exit, including the early returns
			// after a failed Init.
			using (FirefoxProfileAccessor accessor = new FirefoxProfileAccessor())
			{
				try
				{
					// Only a missing profile directory or profile ini is handled here; both set
					// Profiles to false and stop collection, and any other exception from Init
					// propagates to the caller.
					accessor.Init();
				}
				catch (DirectoryNotFoundException)
				{
					NcLogger.Information(mb, "Firefoxのプロファイルディレクトリが存在しない(Firefoxが1度も起動されていない可能性がある)");
				
					resultXml.SoftwareSetting.WebBrowser.Firefox.Profiles = false;
					return;
				}
				catch (FileNotFoundException)
				{
					NcLogger.Information(mb, "Firefoxのプロファイルiniが存在しない(Firefoxが1度も起動されていない可能性がある)");
				
					resultXml.SoftwareSetting.WebBrowser.Firefox.Profiles = false;
					return;
				}

				resultXml.SoftwareSetting.WebBrowser.Firefox.Profiles = true;

				// Each item below is collected only when its policy entry is valid; otherwise its
				// XML field is left untouched and only a log line is written.
				if(BzManagePolicy.IsValid("SE_SW_WEB_FF_SavePassword"))
				{
					// The second argument is the value used when the pref is absent from the
					// profile.
					bool isSave = accessor.GetProfileBool(FFPREFKEY_SAVEPWD, true);
					resultXml.SoftwareSetting.WebBrowser.Firefox.SavePassword = isSave;
				}else
				{
					NcLogger.Information(mb, "SE_SW_WEB_FF_SavePasswordは無効");
				}

				// Only the text before the first dot is parsed: "52.9.0" gives major 52. If
				// parsing fails, none of UseSSL3, UseTLS or UseTLSUnidentified is written.
				string[] sp	=	version.Split('.');
				int major	=	0;
				if (!int.TryParse(sp[0], out major))
				{
					NcLogger.Error(mb, "GetSettingInfo() Firefoxのバージョン({0})が不正です.", version);
				}
				else
				{
					NcLogger.Information(mb, "GetSettingInfo() Firefoxのバージョン({0}:{1})", version, major);

					// Versions up to 22 carry separate boolean prefs for SSL3 and TLS, both
					// defaulting to true when unset.
					if(22 >= major)
					{
						resultXml.SoftwareSetting.WebBrowser.Firefox.UseTLSUnidentified = false;
						if (BzManagePolicy.IsValid("SE_SW_WEB_FF_UseSSL3"))
						{
							bool isUseSSL3a = accessor.GetProfileBool(FFPREFKEY_SSL3, true);
							resultXml.SoftwareSetting.WebBrowser.Firefox.UseSSL3 = isUseSSL3a;
						}else{
							NcLogger.Information(mb, "GetSettingInfo() SE_SW_WEB_FF_UseSSL3は無効");
						}

						if (BzManagePolicy.IsValid("SE_SW_WEB_FF_UseTLS"))
						{
							bool isUseSSL3b = accessor.GetProfileBool(FFPREFKEY_TLS, true);
							resultXml.SoftwareSetting.WebBrowser.Firefox.UseTLS = isUseSSL3b;
						}else
						{
							NcLogger.Information(mb, "GetSettingInfo() SE_SW_WEB_FF_UseTLSは無効");
						}
					}
					else
					{
						// From version 23 on, SSL3/TLS use is derived from the numeric range
						// security.tls.version.min..max. The defaults chosen below stand in for
						// prefs that are missing from the profile.
						int min	=	0;
						int max	=	0;

						//Firefox 23-26 default security.tls.version.min=0 security.tls.version.max=1
						if(23 <= major && major <= 26)
						{
							min = 0;
							max = 1;
						}
						//Firefox 27-34 default security.tls.version.min=0 security.tls.version.max=3
						else if(27 <= major && major <= 34)
						{
							min = 0;
							max = 3;
						}
						//Firefox 35- default security.tls.version.min=1 security.tls.version.max=3
						else
						{
							min = 1;
							max = 3;
						}

						// Example: major 30 with neither pref set gives min_val 0 and max_val 3, a
						// valid range, so UseSSL3 and UseTLS both become true.
						int min_val = accessor.GetProfileInt(FFPREFKEY_TLS_MIN, min);
						int max_val = accessor.GetProfileInt(FFPREFKEY_TLS_MAX, max);
						NcLogger.Information(mb, "GetSettingInfo() {0}={1} default={2}", FFPREFKEY_TLS_MIN, min_val, min);
						NcLogger.Information(mb, "GetSettingInfo() {0}={1} default={2}", FFPREFKEY_TLS_MAX, max_val, max);

						// A reversed range or a value outside 0..3 cannot be interpreted. For
						// instance min 2 with max 1 sets UseTLSUnidentified and reports both
						// protocols as unused.
						if( min_val > max_val
								|| min_val < 0 || min_val > 3 || max_val < 0 || max_val > 3)
						{
							resultXml.SoftwareSetting.WebBrowser.Firefox.UseTLSUnidentified = true;
							resultXml.SoftwareSetting.WebBrowser.Firefox.UseSSL3 = false;
							resultXml.SoftwareSetting.WebBrowser.Firefox.UseTLS = false;
						}
						else
						{
							resultXml.SoftwareSetting.WebBrowser.Firefox.UseTLSUnidentified = false;

							// Only a minimum of 0 lets SSL3 through; a setting of min 1, max 3
							// yields UseSSL3 false and UseTLS true.
							if (0 == min_val)
							{
								resultXml.SoftwareSetting.WebBrowser.Firefox.UseSSL3 = true;
							}
							else
							{
								resultXml.SoftwareSetting.WebBrowser.Firefox.UseSSL3 = false;
							}

							// Within the valid range, only a maximum of 0 makes UseTLS false.
							if( 1 <= max_val && max_val <= 3)
							{
								resultXml.SoftwareSetting.WebBrowser.Firefox.UseTLS = true;
							}
							else
							{
								resultXml.SoftwareSetting.WebBrowser.Firefox.UseTLS = false;
							}
						}
					}
				}

				if (BzManagePolicy.IsValid("SE_SW_WEB_FF_PersonalCert"))
				{
					// An absent pref counts as "Ask Every Time". Comparison ignores case; any
					// other value leaves PersonalCert unset and is logged.
					String personalCert = accessor.GetProfileString(FFPREFKEY_PERSONAL_CERT, "Ask Every Time");

					if( String.Compare("Select Automatically", personalCert, true) == 0)
					{
						// PersonalCert is stored as a number: 1 for automatic selection, 2 for ask
						// every time.
						resultXml.SoftwareSetting.WebBrowser.Firefox.PersonalCert = 1;
					}
					else	if( String.Compare("Ask Every Time", personalCert, true) == 0)
					{
						resultXml.SoftwareSetting.WebBrowser.Firefox.PersonalCert = 2;
					}
					else
					{
						NcLogger.Information(mb, "[Firefox]設定ファイルに予期せぬ値が記述されています：key=security.default_personal_cert / value=" + personalCert);
					}
				}
				else
				{
					NcLogger.Information(mb, "SE_SW_WEB_FF_PersonalCertは無効");
				}

				if (BzManagePolicy.IsValid("SE_SW_WEB_FF_CheckProxy"))
				{
					getProxySetting(accessor);
				}else
				{
					NcLogger.Information(mb, "SE_SW_WEB_FF_CheckProxyは無効");
				}
				
				if (BzManagePolicy.IsValid("SE_SW_WEB_FF_SavePasswordState"))
				{
					// The version is passed on to the accessor; the long count is narrowed to int
					// for the XML field.
					long savedCount = accessor.GetSavedLoginAccountCountFirefox(version);
					resultXml.SoftwareSetting.WebBrowser.Firefox.WebAuthSaveCount = (int)savedCount;
				}else{
					NcLogger.Information(mb, "SE_SW_WEB_FF_SavePasswordStateは無効");
				}
			}
		}

		/// <summary>
		/// Collects the proxy settings
		/// </summary>
		/// <param name="accessor">Firefox profile accessor</param>
		private void getProxySetting(FirefoxProfileAccessor accessor)
		{
			// When network.proxy.type is missing, the default of 5 applies, so an unset profile is
			// treated as using the system proxy settings.
			int proxyType  = accessor.GetProfileInt(FFPREFKEY_PROXY_TYPE, FFPREFVALUE_PROXY_SYSTEM_SETTING);
			resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Type = proxyType;

			// 5: Use system proxy settings -> take the IE (Windows) settings
			if(FFPREFVALUE_PROXY_SYSTEM_SETTING == proxyType)
			{
				// In system mode every proxy field, including IEType, is copied from the Windows
				// settings, and the early return means Firefox's own proxy prefs are never read.
				PROXY_SETTING proxy = CollectIESetting.getProxySetting();

				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Http.address = proxy.httpAddress;
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Http.port = proxy.httpPortNum;
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Secure.address = proxy.httpsAddress;
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Secure.port = proxy.httpsPortNum;
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Ftp.address = proxy.ftpAddress;
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Ftp.port = proxy.ftpPortNum;
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Socks.address = proxy.socksAddress;
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Socks.port = proxy.socksPortNum;
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.ShareHttpProxy = proxy.shareHttpProxy;
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.AutoConfigURL = proxy.autoConfigUrl;
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.IEType = proxy.proxyType;

				return;
			}

			// For the manual fields each string pref is written only when non-empty, so a missing
			// or blank pref leaves whatever the XML already holds. Ports are read and stored as
			// strings.
			string httpAddress		= accessor.GetProfileString(FFPREFKEY_PROXY_HTTP, "");
			if (httpAddress != null	&& 0 < httpAddress.Length)
			{
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Http.address = httpAddress;
			}
			string httpPortNum		= accessor.GetProfileString(FFPREFKEY_PROXY_HTTP_PORT, "");
			if (httpPortNum != null && 0 < httpPortNum.Length)
			{
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Http.port = httpPortNum;
			}
			string httpsAddress		= accessor.GetProfileString(FFPREFKEY_PROXY_SSL, "");
			if (httpsAddress != null && 0 < httpsAddress.Length)
			{
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Secure.address = httpsAddress;
			}
			string httpsPortNum		= accessor.GetProfileString(FFPREFKEY_PROXY_SSL_PORT, "");
			if (httpsPortNum != null && 0 < httpsPortNum.Length)
			{
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Secure.port = httpsPortNum;
			}
			string ftpAddress		= accessor.GetProfileString(FFPREFKEY_PROXY_FTP, "");
			if (ftpAddress != null && 0 < ftpAddress.Length)
			{
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Ftp.address = ftpAddress;
			}
			string ftpPortNum		= accessor.GetProfileString(FFPREFKEY_PROXY_FTP_PORT, "");
			if (ftpPortNum != null && 0 < ftpPortNum.Length)
			{
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Ftp.port = ftpPortNum;
			}
			string socksAddress		= accessor.GetProfileString(FFPREFKEY_PROXY_SOCKS, "");
			if (socksAddress != null && 0 < socksAddress.Length)
			{
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Socks.address = socksAddress;
			}
			string socksPortNum		= accessor.GetProfileString(FFPREFKEY_PROXY_SOCKS_PORT, "");
			if (socksPortNum != null && 0 < socksPortNum.Length)
			{
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.Socks.port = socksPortNum;
			}
			// Unlike the string fields, ShareHttpProxy is always written, and an absent pref gives
			// false.
			bool shareHttp			= accessor.GetProfileBool(FFPREFKEY_PROXY_SHARE_HTTP, false);
			resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.ShareHttpProxy = shareHttp;
			string autoConfigUrl	= accessor.GetProfileString(FFPREFKEY_PROXY_AUTOCONFIG_URL, "");
			if (autoConfigUrl != null && 0 < autoConfigUrl.Length)
			{
				resultXml.SoftwareSetting.WebBrowser.Firefox.Proxy.AutoConfigURL = autoConfigUrl;
			}
		}
	}
}
