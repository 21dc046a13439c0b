/*
 * Finds the proxy host and port to use when reaching the product's server URL, taken from the
 * caller or from the registry. GetProxyProcessBody resolves it. On Windows 8 or Server 2012 and
 * later it runs BzGetProxy.exe, which writes the host and port as two lines of a temp file. On
 * older systems it asks the system web proxy. The methods return a bool and pass the address and
 * port back through ref or out parameters.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using Melvato.Net;
using Melvato.Util;
using System.Windows.Forms;

namespace Melvato.Common
{
	public class ProxyUtil
	{
		/// <summary>
		/// Always runs BzGetProxy.exe whatever the OS version, using the serverURL registry value;
		/// an empty address or port 0 counts as failure even if the tool ran.
		/// </summary>
		public static bool GetIESettingsFromBzGetProxy(ref string address, ref UInt32 port )
		{

			MethodBase thisMethod = System.Reflection.MethodInfo.GetCurrentMethod();
			NcLogger.Trace(thisMethod,"GetIESettingsFromBzGetProxy() Start.");
			bool ret = true;
			string serverUrl = string.Empty;

			address = string.Empty;
			port = 0;

			try
			{
								
				serverUrl = RegistryUtil.GetString(
					RegistryUtil.Hkey.LocalMachine,
					NcEnvironment.AppBaseRegistryKey,
					"serverURL"
				);

				NcLogger.Information(thisMethod,"GetIESettingsFromBzGetProxy() url:[{0}]",serverUrl);

				ret = CallBzGetProxy( serverUrl, out address, out port );
				if( string.IsNullOrEmpty(address) || (0==port) )
				{
					ret = false;
				}
			}
			catch( Exception ex )
			{
				NcLogger.Error( ex );
				ret = false;
			}

			NcLogger.Information(thisMethod,"GetIESettingsFromBzGetProxy() url:[{0}] address:[{1}] port:[{2}] return:[{3}]",
				serverUrl,
				address,
				port,
				ret
			);


			return ret;
		}


        public static bool GetIESettings(ref string address, ref UInt32 port)
		{

			bool same = false;

			// Calls the registry-based overload with value true, so the system proxy is returned
			// as is and the same flag is discarded.
			return GetIESettings(ref address,ref port,ref same,true);
        }

		public static bool GetIESettings(ref string address, ref UInt32 port,string serverName,UInt32 serverPort, bool useSSL)
		{
			MethodBase thisMethod = System.Reflection.MethodInfo.GetCurrentMethod();
			bool same = false;
			bool value = true;
			string url = string.Empty;


			if(useSSL){

				url = string.Format("https://{0}:{1}/",serverName,serverPort);
			}else{

				url = string.Format("http://{0}:{1}/",serverName,serverPort);
			}

			NcLogger.Information(thisMethod,"GetIESettings() url:[{0}]",url);

			return GetProxyProcessBody(url,ref same,value,ref address,ref port);

		}
		public static bool GetIESettings(ref string address, ref UInt32 port,string url)
		{
			MethodBase thisMethod = System.Reflection.MethodInfo.GetCurrentMethod();
			bool same = false;
			bool value = true;

			NcLogger.Information(thisMethod,"GetIESettings() url:[{0}]",url);

			return GetProxyProcessBody(url,ref same,value,ref address,ref port);

		}

		public static bool GetIESettings(ref string address, ref UInt32 port, ref bool same, bool value)
		{
			MethodBase thisMethod = System.Reflection.MethodInfo.GetCurrentMethod();

			// The incoming address and port are only logged; GetProxyProcessBody clears and
			// overwrites both.
			NcLogger.Debug(thisMethod, "GetIESettings() start svr:{0}, port:{1}", address, port.ToString() );

			same = false;
			try
			{
				string url;
				string basekeyOsv = string.Empty;
				string filePath = Path.Combine(Path.GetDirectoryName(ProcessUtil.GetProgramFullPathName()), 
					"offline.dat");
				// An offline.dat file beside the running program switches the lookup to the
				// OfflineAgent subkey under product.registry.basekey.
				if( FileUtil.ExistFile(filePath) )
                {
                    basekeyOsv = string.Format("{0}\\OfflineAgent", NcProperty.GetProperty("product.registry.basekey"));
                }
                else
                {
					basekeyOsv = NcEnvironment.AppBaseRegistryKey;
				}

				url = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, basekeyOsv, "ServerURL");
				NcLogger.Information(thisMethod, "GetIESettings() url:[{0}]", url);

				return GetProxyProcessBody(url, ref same, value, ref address, ref port);
			}
			catch (Exception e)
			{
				// Any exception from the registry read or the proxy lookup ends in false.
				NcLogger.Error(e);
				return false;
			}
		}

		private static bool GetProxyProcessBody(string server,ref bool same, bool value, ref string address, ref UInt32 port)
		{
			MethodBase thisMethod = System.Reflection.MethodInfo.GetCurrentMethod();
			NcLogger.Debug(thisMethod, "GetProxyWithProcess() GetProxyWithProcess start");

			bool ret = false;
			address = string.Empty;
			port = 0;

			// Windows 8以降の場合は、BzGetProxy.exeを呼び出す
			if (OsInformation.IsWindows8orWindowsServer2012orLater())
			{
				// On newer Windows the same and value arguments play no part; the result comes
				// straight from BzGetProxy.exe.
				ret = CallBzGetProxy(server, out address, out port);
			}
			else
			{

				Uri uri = new Uri(server);
				// GetProxy returns the target URI itself when no proxy applies, which the equality
				// check below detects.
				Uri proxyUri = WebRequest.GetSystemWebProxy().GetProxy(uri);
				NcLogger.Information(thisMethod, "GetIESettings() proxyUri:{0}:{1} svr:{2}:{3}", proxyUri.Host, proxyUri.Port.ToString(), uri.Host, uri.Port.ToString());

				// 使用するプロキシが無い場合
				if (proxyUri.Equals(uri))
				{
					address = string.Empty;
					port = 0;
					NcLogger.Trace(thisMethod, "プロキシは使用されません");
					same = false;

					return false;
				}
				else
				{
					// With value true the system proxy is returned directly; with value false it
					// is first compared with the ProxyURL and ProxyURLPort registry values.
					if (value)
					{
						address = proxyUri.Host;
						port = (UInt32)proxyUri.Port;

						ret = true;
					}
					else
					{
						String resp_host;
						int resp_port;
						try
						{
							resp_host = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine,
								NcEnvironment.AppBaseRegistryKey, "ProxyURL");
							resp_port = (int)RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine,
								NcEnvironment.AppBaseRegistryKey, "ProxyURLPort");
						}
						catch (Exception)
						{
							// Unreadable registry values count as no configured proxy, so any
							// system proxy will differ from them.
							resp_host = string.Empty;
							resp_port = 0;
						}
						NcLogger.Trace(thisMethod, "GetIESettings() proxy set :{0}:{1} ", resp_host, resp_port.ToString());

						// If system and registry proxies match, for example both host H with port
						// 8080, address stays empty, same becomes true and the method returns
						// false.
						if (resp_host == proxyUri.Host && resp_port == proxyUri.Port)
						{
							address = string.Empty;
							port = 0;
							same = true;
						}
						else
						{
							address = proxyUri.Host;
							port = (UInt32)proxyUri.Port;

							ret = true;
						}
					}

					NcLogger.Trace(thisMethod, "プロキシ host={0} port={1}", address, port);
				}
			}

			return ret;
		}

		internal static bool CallBzGetProxy(string server, out string address, out UInt32 port)
		{
			MethodBase thisMethod = MethodInfo.GetCurrentMethod();
			NcLogger.Debug(thisMethod, "CallBzGetProxy() Start.");

			address = string.Empty;
			port = 0;

			try
			{

				// The output file path in the user's temp folder is passed as the second quoted
				// argument, after the server URL.
				string fileName = System.IO.Path.GetTempPath() + @"BzGetProxy.txt";

				NcLogger.Trace(thisMethod, "CallBzGetProxy() call BzGetProxy.exe :{0}"
					,"BzGetProxy.exe "+server+" \""+fileName+"\"");

				System.Diagnostics.Process process = new System.Diagnostics.Process();
				process.StartInfo.UseShellExecute = false;
				process.StartInfo.FileName = NcEnvironment.MakeProgramFilePath("BzGetProxy.exe");
				process.StartInfo.Arguments = "\"" + server + "\" \""+fileName+"\"";
				process.StartInfo.CreateNoWindow = true;
				process.Start();
				// Waits for the tool to exit with no timeout before looking for its output file.
				process.WaitForExit();

				NcLogger.Information(thisMethod, "CallBzGetProxy() ファイル：{0}, {1}。", process.StartInfo.FileName , fileName);

				if (!FileUtil.ExistFile(fileName))
				{
					NcLogger.Error(thisMethod, "CallBzGetProxy() ファイル：{0}が存在しない。", fileName);
					return false;
				}

				System.IO.StreamReader sr = null;
				try
				{
					sr = new StreamReader(fileName, Encoding.GetEncoding("utf-8"));
					address = sr.ReadLine();
					// A parse error here leaves address empty and port 0, but the method still
					// returns true, so callers must check the values themselves.
					port = UInt32.Parse(sr.ReadLine());
				}
				catch (Exception ex)
				{
					NcLogger.WriteException(ex);
					address = string.Empty;
					port = 0;
				}
				finally
				{
					sr.Close();
				}

				NcLogger.Information(thisMethod, "CallBzGetProxy() success BzGetProxy.exe {0}:{1}", address, port.ToString());
				return true;

			}
			catch (Exception e)
			{
				NcLogger.Error(thisMethod, "CallBzGetProxy() Error");
				NcLogger.WriteException(e);
				return false;
			}

		}


	}
}
