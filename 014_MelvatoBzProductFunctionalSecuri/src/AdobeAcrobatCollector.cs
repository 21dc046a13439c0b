/*
 * Finds which Adobe Acrobat release is installed by reading HKLM registry values, and records its
 * major, minor and build numbers in the inventory result. CollectVersion is the only public entry
 * point. It attaches a result object to the inventory, then calls four private probes in a fixed
 * order: versioned Installer keys for 6 to 9, Uninstall entries named like X, Uninstall entries
 * named like DC, 2017, 2020 or plain Acrobat, and, on a 64-bit OS, 64-bit Uninstall entries. The
 * first probe that returns a non-null version wins, and the later probes are not called. Each
 * probe returns null when it finds nothing, so only an exception that escapes a probe marks the
 * collection as failed.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Melvato.Common;
using Melvato.Util;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp
{
	/// <summary>
	/// AdobeAcrobat情報を収集するクラスです。
	/// </summary>
	class AdobeAcrobatCollector
	{
		/// バージョン6,7,8,9の場合のキー名
		private const string REG_KEY_INSTALL      = @"SOFTWARE\Adobe\Adobe Acrobat\{0}.0\Installer";
		/// ADAの場合のキー名
		private const string REG_KEY_UNINSTALL    = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
		
		/// 非ADAの場合のEntry名
		private const string REG_ENTRY_INSTALL_DATE    = "InstallDate";
		/// <summary>
		/// These entries are read either from each Uninstall subkey (DisplayName, Version,
		/// DisplayVersion) or from the versioned Installer key (VersionMin, VersionMax).
		/// </summary>
		private const string REG_ENTRY_DISPLAY_NAME    = "DisplayName";
		private const string REG_ENTRY_VERSION_MIN     = "VersionMin";
		private const string REG_ENTRY_VERSION_MAX     = "VersionMax";
		private const string REG_ENTRY_VERSION         = "Version";
		private const string REG_ENTRY_DISPLAY_VERSION = "DisplayVersion";


		/// AdobeAcrobatX 64bit（DC)の場合のキー名
		private const string REG_KEY_DC_INSTALL = @"SOFTWARE\Adobe\Adobe Acrobat\DC\Installer";
		/// AdobeAcrobatX 64bit（DC)の場合のSCAパッケージの値
		private const string REG_ENTRY_SCA_PACKAGE_LEVEL = "SCAPackageLevel";

		/// <summary>
		/// AdobeAcrobatのバージョンを収集します。
		/// </summary>
		/// <param name="xml">収集結果を格納するインベントリクラス</param>
		public void CollectVersion( Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.InventryXml xml )
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			
			// AdobeAcrobatが無効の場合はスキップ
			if(BzManagePolicy.IsValid("SE_SW_ADA_AdobeAcrobat") == false){
				NcLogger.Information(method, "SE_SW_ADA_AdobeAcrobatは無効");
				// When the policy disables this item, the method returns before a result is
				// created, so xml.Software.AdobeAcrobat is left untouched.
				return;
			}

			// AdobeAcrobatの収集結果格納クラスのインスタンス生成
			Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.AdobeAcrobatResult result = 
				new Xml.Inventry.AdobeAcrobatResult();
			// The result is attached before probing, so a failure in the try block below still
			// leaves a result in the inventory, with Result false and the message id set.
			xml.Software.AdobeAcrobat = result;

			// バージョンの取得
			try
			{
				// ①バージョン 6,7,8,9の場合
				Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion version = GetLessVersion9();
				// Probe order matters: an Installer key for 6 to 9 is reported even if a newer
				// release is also registered under Uninstall.
				if(version != null)
				{
					NcLogger.Trace(method, "Version9以下がインストールされています");
					result.Version = version;
					result.Installed = true;
				}
				else
				{
					// ②バージョンＸの場合
					version = GetVersionX();
					if(version != null)
					{
						NcLogger.Trace(method, "Version X がインストールされています");
						result.Version = version;
						result.Installed = true;
					}
					else
					{
						// ③バージョンDCの場合
						bool isDC = false;
						// isDC is passed by reference and copied to the result only when a version
						// comes back; if this probe returns null, GetVersion64BitDC overwrites it
						// again.
						version = GetVersionDC(ref isDC);
						if(version != null)
						{
							NcLogger.Trace(method, "Version DC がインストールされています");
							result.Version = version;
							result.Installed = true;
							result.IsDC = isDC;
						}
						else 
						// ④64BitOSでDCバージョンを取得できなかった場合に、DC(64Bit)を確認する
						if(version == null && Melvato.Util.OsInformation.Is64BitOS())
						{
							// Reached only when all three earlier probes returned null and the OS
							// is 64-bit.
							version = GetVersion64BitDC(ref isDC);
							if(version != null)
							{
								NcLogger.Trace(method, "Version DC(64Bit) がインストールされています");
								result.Version = version;
								result.Installed = true;
								result.IsDC = isDC;
							}
						}
					}
				}
				// Result is true whenever no exception escapes, including when no probe found
				// anything; in that case Installed and Version keep the defaults of
				// AdobeAcrobatResult.
				result.Result = true;
			}
			catch(Exception ex )
			{
				NcLogger.Error( ex );
				// Any exception escaping a probe, for example from enumerating the Uninstall
				// subkeys, ends up here.
				result.Result = false;
				result.MessageId = result.MessageId = "SEC-1005";
			}
		}

		///<summary>
		/// Ver6か、Ver7か、Ver8か、Ver9が存在するかを確認し取得します。
		/// <para>収集できなければ、nullが返却されます。</para>
		/// <para>
		/// 収集手順は、下記の通りです。
		/// ①Adobe Acrobat6,7,8、9のレジストリInstallDateエントリを確認し、インストール有無を確認する
		/// ②Ver7以下の場合は、「Major.0.0」とする。
		/// それ以外は、レジストリVersionMaxの上位WordをMajor、下位WordをMinorとし、VersionMinの上位WordをBuildNumberとする。
		/// </para>
		/// <para>注意：Ver7以下の場合は、VersionMax、VersionMinを取得しないので注意する。</para>
		/// </summary>
		///<returns>インストールされているAcrobat6か、Ver7か、Ver8か、Ver9のバージョン情報</returns>
		private Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion GetLessVersion9()
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			NcLogger.Trace(method, "GetLessVersion9() Start" );

			// Versions are probed from 6 upward, and the first one with an InstallDate entry whose
			// values can be read is returned, so when several are registered the lowest wins.
			for( int majorVersion = 6; majorVersion <= 9; majorVersion++)
			{
				// For majorVersion 8 this gives SOFTWARE\Adobe\Adobe Acrobat\8.0\Installer.
				string installKey = string.Format(REG_KEY_INSTALL, majorVersion);
				
			    // キー・エントリが存在しなければ次のバージョンへ
				// 1つでもエントリ情報が取得できればインストールされているものとして判断する
				if( RegistryUtilEx.HasKeyAndName( RegistryUtil.Hkey.HKLM, installKey, REG_ENTRY_INSTALL_DATE ) )
				{
					try
					{
						// バージョンを編集
						Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion version = new Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion();
						// Versions 6 and 7 give, for example, 7.0.0, and VersionMax and VersionMin
						// are never read for them.
						if( majorVersion < 8 )
						{
							// バージョン7以下の場合
							NcLogger.Information(method, "Version７以下が見つかりました");
							version.major = majorVersion;
							version.minor = 0;
							version.build = 0;
						}
						else
						{
							// バージョン8以上の場合
							uint verMax = Melvato.Util.RegistryUtil.GetDword( RegistryUtil.Hkey.HKLM, installKey, 
							                                                REG_ENTRY_VERSION_MAX);
							uint verMin = Melvato.Util.RegistryUtil.GetDword( RegistryUtil.Hkey.HKLM, installKey, 
							                                                REG_ENTRY_VERSION_MIN);
							
							NcLogger.Trace(method, "versionMax：{0}, versionMin：{1}", verMax, verMin);
							
							// VersionMaxが8の場合は、Major=8、Minor=0
							if(verMax == 0x00000008)
							{
								// This branch handles a VersionMax of exactly 8, which carries no
								// packed minor: the result is major 8, minor 0, with the build
								// taken from the high word of VersionMin, so VersionMin 0x00140000
								// gives 8.0.20.
								uint major = verMax / 0x00000001;
								version.major = (int)major;
								version.minor = (int)(verMax - major);
								version.build = (int)(verMin / 0x00010000);
							}
							else
							{
								// それ以外の場合は、16bit区切りで、Major.Minor.BuildNumeber
								uint major = verMax / 0x00010000;
								// Otherwise VersionMax packs the major in its high 16 bits and the
								// minor in its low 16 bits; VersionMax 0x00090004 with VersionMin
								// 0x00130000 gives 9.4.19.
								version.major = (int)major;
								version.minor = (int)verMax - (int)major * 0x00010000;
								version.build = (int)(verMin / 0x00010000);
							}
						}
						// 編集完了したら、戻り値へセットして抜ける
						return version;
					}
					catch(Exception ex )
					{
						// Version9が記載されたままアンインストールされている場合などに素通りするように考慮
						// なにもSendLogに記載しない仕様とした。
						NcLogger.Warning(method, "収集処理中にエラーになったので、このバージョンの収集はスキップ。エラー=[{0}]", ex .Message);
						// An exception while reading one version only skips that version; the loop
						// moves on to the next major number.
						continue;
					}
				}
			}
			NcLogger.Trace(method, "GetLessVersion9() End" );
			
			// バージョン6.0,7.0,8.0,9.0は存在しないことの情報として、nullを返す
			return null;
		}


		/// <summary>
		/// Ver10かXが存在するかを確認し取得します。
		/// 収集できなければ、nullが返却されます。
		/// 収集手順は、下記の通りです。
		/// ①Uninstall以下のサブキーにある名称が「Adobe Acrobat X」の場合に確認する。
		/// ②レジストリVersionから取得し、下記ロジックで変換し整形して結果を返します。
		/// 0xAAbbcccc → 上位1バイトをMajor、次の1バイトをMinor、下位2バイトをBuildに変換します。
		///
		/// Ver10からMsi方式のインストーラへ変更になった対応を行う
		/// </summary>
		/// <returns>AdobeAcrobatXのバージョン情報</returns>
		private Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion GetVersionX()
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			
			// The pattern is unanchored, so any DisplayName containing this text matches; subkeys
			// are checked in the order GetSubKeyNames returns them, and the first match is used.
			Regex matchXRegex = new Regex( "Adobe Acrobat X" );
			
			
			// Uninstallのサブキー郡を取得し、回す
			foreach( string subKeyItem in RegistryUtil.GetSubKeyNames( RegistryUtil.Hkey.HKLM, REG_KEY_UNINSTALL ) )
			{
				// キー・エントリが存在しなければ次のサブキーへ
				if( RegistryUtilEx.HasKeyAndName( RegistryUtil.Hkey.HKLM, REG_KEY_UNINSTALL + @"\" + subKeyItem, REG_ENTRY_DISPLAY_NAME ) ) 
				{
					try
					{
						// DisplayName判定 - ADAXのMatch判定 -
						string displayName = RegistryUtil.GetString( RegistryUtil.Hkey.HKLM, REG_KEY_UNINSTALL + @"\" + subKeyItem, REG_ENTRY_DISPLAY_NAME );
						if( matchXRegex.IsMatch( displayName ) == true )
						{
							NcLogger.Trace( method, "Adobe AcrobatのDisplayName：{0}", displayName );
							
							// バージョンをDWordで取得
 							uint Version = RegistryUtil.GetDword( RegistryUtil.Hkey.HKLM, REG_KEY_UNINSTALL + @"\" + subKeyItem, REG_ENTRY_VERSION );
							NcLogger.Trace( method, "Adobe AcrobatのVersion：{0}", Version );
							
							// A Version of 0x0A010000 splits into top byte 0x0A, next byte 0x01
							// and low word 0x0000, giving 10.1.0.
							uint aa = Version / 0x01000000;
							uint bb = (Version & 0x00FF0000 ) / 0x00010000;
							uint cc = (Version & 0x0000FFFF );
							
							Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion version = new Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion();
							version.major = (int)aa;
							version.minor = (int)bb;
							version.build = (int)cc;
							return version;							
						}
					}
					catch( Exception ex )
					{
						// エラーの場合は、nullを返す
						NcLogger.Warning(method, "収集処理中にエラーになったので、スキップ。エラー=[{0}]", ex .Message);
						// Unlike the 6 to 9 probe, an exception here ends the whole scan with null
						// instead of moving to the next subkey; the caller then tries the DC
						// probe.
						return null;
					}
				}
			}
			
			// なにもなければ、nullを返す
			return null;
		}

		/// <summary>
		/// DC、2017、2020が存在するかを確認し取得します。
		/// 収集できなければ、nullが返却されます。
		/// 収集手順は、下記の通りです。
		/// ①Uninstall以下のサブキーにある名称が「Adobe Acrobat DC or 2017 or 2020」または「Adobe Acrobat」の場合に確認する。
		/// ②レジストリDisplayVersionから取得し、Major.Minor.Buildに変換して結果を返します。
		/// </summary>
		/// <returns>AdobeAcrobatXDCのバージョン情報</returns>
		private Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion GetVersionDC(ref bool IsDC)
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			
			Regex matchXDCRegex = new Regex( "Adobe Acrobat DC" );
			// 将来の発送展開を考慮して2017や2020も正規表現に登録
			Regex match2017Regex = new Regex( "Adobe Acrobat 2017" );
			Regex match2020Regex = new Regex( "Adobe Acrobat 2020" );
			// The trailing $ means only names ending in this text match, so a name with a suffix
			// such as (64-bit) is not caught here.
			Regex matchRegex = new Regex( "Adobe Acrobat$" );
			
			
			// Uninstallのサブキー郡を取得し、回す
			foreach( string subKeyItem in RegistryUtil.GetSubKeyNames( RegistryUtil.Hkey.HKLM, REG_KEY_UNINSTALL ) )
			{
				// キー・エントリが存在しなければ次のサブキーへ
				if( RegistryUtilEx.HasKeyAndName( RegistryUtil.Hkey.HKLM, REG_KEY_UNINSTALL + @"\" + subKeyItem, REG_ENTRY_DISPLAY_NAME ) ) 
				{
					try
					{
						// DisplayName判定 - ADAXのMatch判定 -
						string displayName = RegistryUtil.GetString( RegistryUtil.Hkey.HKLM, REG_KEY_UNINSTALL + @"\" + subKeyItem, REG_ENTRY_DISPLAY_NAME );
						// IsDC is assigned inside the condition. A DC match sets it true;
						// otherwise it is set false and stays false for a 2017 or 2020 match. Only
						// when none of those three match is it reassigned from the trailing
						// pattern, so a plain Adobe Acrobat name also reports DC.
						if( ( IsDC = matchXDCRegex.IsMatch( displayName ) ) ||  match2017Regex.IsMatch( displayName ) ||  match2020Regex.IsMatch( displayName ) ||  ( IsDC = matchRegex.IsMatch( displayName ) ) )
						{
							NcLogger.Trace( method, "Adobe Acrobat DCのDisplayName：{0}", displayName );
							
							// バージョンを文字列で取得
							string Version = RegistryUtil.GetString( RegistryUtil.Hkey.HKLM, REG_KEY_UNINSTALL + @"\" + subKeyItem, REG_ENTRY_DISPLAY_VERSION );
							NcLogger.Trace( method, "Adobe Acrobat DCのVersion：{0}", Version );
							
							// System.Version needs two to four dot-separated numbers:
							// "15.23.20053" yields 15.23.20053, a two-part string leaves Build at
							// -1, and a malformed or null value throws, which the catch below
							// turns into a null result.
							System.Version ver = new System.Version(Version);
							
							Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion  version =
								new Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion();
							
							version.major = ver.Major;
							version.minor = ver.Minor;
							version.build = ver.Build;
							return version;
						}
					}
					catch( Exception ex )
					{
						// エラーの場合は、nullを返す
						NcLogger.Warning(method, "収集処理中にエラーになったので、スキップ。エラー=[{0}]", ex .Message);
						// As in GetVersionX, one failing subkey stops the scan for all remaining
						// subkeys.
						return null;
					}
				}
			}
			
			// なにもなければ、nullを返す
			return null;
		}

		

		/// <summary>
		/// 64bit版のAcrobatが存在するかを確認し、取得します。
		/// 収集できなければ、nullが返却されます。
		/// 収集手順は、下記の通りです。
		/// ①Uninstall以下のサブキーにある名称が「Adobe Acrobat」で、(64-bit)がついている場合に確認する。
		/// ②レジストリDisplayVersionから取得し、Major.Minor.Buildに変換して結果を返します。
		/// </summary>
		/// <returns>AdobeAcrobatXのバージョン情報</returns>
		private Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion GetVersion64BitDC(ref bool IsDC)
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			
			// Matches only names that start with this text and contain (64-bit) later on, such as
			// Adobe Acrobat DC (64-bit).
			Regex matchXDCRegex = new Regex( "^Adobe Acrobat.*\\(64-bit\\)" );
			
			
			// Uninstallのサブキー郡を取得し、回す
			foreach( string subKeyItem in Melvato.Util.Registry64Util.GetSubKeyNames( Registry.LocalMachine, REG_KEY_UNINSTALL ) )
			{
				string uninstallDispKeyFullPath = REG_KEY_UNINSTALL + @"\" + subKeyItem;
				
				// キー・エントリが存在しなければ次のサブキーへ
				if( Melvato.Util.Registry64Util.GetRegistryValueKind( Registry.LocalMachine, uninstallDispKeyFullPath, REG_ENTRY_DISPLAY_NAME ).Equals( RegistryUtil.ValueKind.None ) == false )
				{
					// Errors inside this block are logged and the scan continues with the next
					// subkey, unlike the two other Uninstall probes, which return null at once.
					try
					{
						// DisplayName判定 - ADAXのMatch判定 -
						string displayName = Melvato.Util.Registry64Util.GetString( Registry.LocalMachine, uninstallDispKeyFullPath, REG_ENTRY_DISPLAY_NAME );
						// IsDC is set to the match result for every subkey checked, so it is true
						// whenever a version is returned.
						if( IsDC = matchXDCRegex.IsMatch( displayName ) )
						{
							// 64Bit版はSCAパッケージ名があるかどうか確認
							// 1) 「SOFTWARE\Adobe\Adobe Acrobat\DC\Installer」があり
							// 2) 「SCAPackageLevel」があり（DC以降から）Individual（最小構成）のパッケージが追加された。
							// SOFTWARE以下に32bitと64bitの２つあり、注意する
							// 3) SCAPackageLevelが「２」以上なら64Bitインストール
							if( Melvato.Util.Registry64Util.Exists( Registry.LocalMachine, REG_KEY_DC_INSTALL, REG_ENTRY_SCA_PACKAGE_LEVEL ) )
							{
								// The SCAPackageLevel check reads a fixed key that does not depend
								// on the subkey, so a value below 2 (for example 1) ends the whole
								// scan through break and the method returns null; a value of 2 or
								// more lets the version be read.
								if( 2 > Melvato.Util.Registry64Util.GetDword(Registry.LocalMachine, REG_KEY_DC_INSTALL, REG_ENTRY_SCA_PACKAGE_LEVEL) )
								{
									NcLogger.Trace( method, "エントリ：SCAPackageLevelの値が2より小さいため64bit版Acrobatは未インストールと判断します。");
									break;
								}
							}
							else
							{
								// エントリ：SCAPackageLevelは存在しないため、64bit版Acrobatは未インストール
								NcLogger.Trace( method, "エントリ：SCAPackageLevelが存在しないため、64bit版Acrobatは未インストールと判断します。");
								// A missing SCAPackageLevel entry also ends the scan, for the same
								// reason.
								break;
							}
							
							NcLogger.Trace( method, "Adobe Acrobat DCのDisplayName：{0}", displayName );
							
							// バージョンを文字列で取得
							string Version = Melvato.Util.Registry64Util.GetString( Registry.LocalMachine, uninstallDispKeyFullPath, REG_ENTRY_DISPLAY_VERSION );
							NcLogger.Trace( method, "Adobe Acrobat DCのVersion：{0}", Version );
							
							// Parsed the same way as in GetVersionDC, with the same -1 build for a
							// two-part string.
							System.Version ver = new System.Version(Version);
							
							Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion version = new Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProductVersion();
							
							version.major = ver.Major;
							version.minor = ver.Minor;
							version.build = ver.Build;
							return version;
						}
					}
					catch( Exception ex )
					{
						// エラーの場合は、次のサブキーへ
						NcLogger.Warning(method, "収集処理中にエラーになったので、スキップ。エラー=[{0}]", ex .Message);
					}
				}
			}
			
			// なにもなければ、nullを返す
			return null;
		}
	}
}
