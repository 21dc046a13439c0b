/*
 * Runs the software part of a security check over an inventory XML and returns one SecCategoryData
 * holding a result item for each enabled check. Execute tests a policy key before each product
 * check and hands the matching inventory section to SecSoftWareLogic, or to the browser and mailer
 * logic classes. The check appends the item it returns to the category. For several products, a
 * latest-version flag and a detected version are passed by ref into the check and kept in fields
 * that callers read through the properties. When a result code is "SEC-2103", Execute also sets
 * UpdateRequired flags chosen by product edition, bitness and version. The category's RstFlag
 * becomes '1' when any item reports "SEC-1007" or when a check throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
	/// <summary>
	/// AlarmDic, MessageCulture and ClientCheck are not declared in this class; Execute relies on
	/// them coming from BfSecurityCheckLogic.
	/// </summary>
	public class SecSoftWare : BfSecurityCheckLogic
	{
		/// <summary>
		/// Each product has a flag and a version field, passed by ref into its SecSoftWareLogic
		/// check; they keep their constructor values unless that check runs and writes to them.
		/// </summary>
		private bool _isAFNewVersion;
		private Version _afVersion;

		private bool _isARNewVersion;
		private Version _arVersion;

		private bool _isJavaNewVersion;
		private Version _javaVersion;

		private bool _isAANewVersion;
		private Version _aaVersion;

		private bool _isRPNewVersion;
		private Version _rpVersion;

		private bool _isBECNewVersion;
		private Version _becVersion;

		private bool _isFFXNewVersion;
		private Version _ffxVersion;

		private bool _isTDBNewVersion;
		private Version _tdbVersion;

		/// <summary>
		/// These flag and version properties expose the ref results to callers, so read them only
		/// after Execute has run.
		/// </summary>
		public bool IsARNewVersion
		{
			get { return _isARNewVersion; }
			set { _isARNewVersion = value; }
		}

		public Version ArVersion
		{
			get { return _arVersion; }
			set { _arVersion = value; }
		}

		public bool IsAFNewVersion
		{
			get { return _isAFNewVersion; }
			set { _isAFNewVersion = value; }
		}

		public Version AfVersion
		{
			get { return _afVersion; }
			set { _afVersion = value; }
		}

		public bool IsJavaNewVersion
		{
			get { return _isJavaNewVersion; }
			set { _isJavaNewVersion = value; }
		}

		public Version JavaVersion
		{
			get { return _javaVersion; }
			set { _javaVersion = value; }
		}
		public bool IsAANewVersion
		{
			get { return _isAANewVersion; }
			set { _isAANewVersion = value; }
		}

		public Version AaVersion
		{
			get { return _aaVersion; }
			set { _aaVersion = value; }
		}
		public bool IsRPNewVersion
		{
			get { return _isRPNewVersion; }
			set { _isRPNewVersion = value; }
		}

		public Version RpVersion
		{
			get { return _rpVersion; }
			set { _rpVersion = value; }
		}
		public bool IsBECNewVersion
		{
			get { return _isBECNewVersion; }
			set { _isBECNewVersion = value; }
		}

		public Version BecVersion
		{
			get { return _becVersion; }
			set { _becVersion = value; }
		}

		public bool IsFFXNewVersion
		{
			get { return _isFFXNewVersion; }
			set { _isFFXNewVersion = value; }
		}

		public Version FfxVersion
		{
			get { return _ffxVersion; }
			set { _ffxVersion = value; }
		}

		public bool IsTDBNewVersion
		{
			get { return _isTDBNewVersion; }
			set { _isTDBNewVersion = value; }
		}

		public Version TdbVersion
		{
			get { return _tdbVersion; }
			set { _tdbVersion = value; }
		}

		/// <summary>
		/// These flags start false, and Execute only ever sets them to true, so a second Execute on
		/// the same instance keeps any true values from the first.
		/// </summary>
		public bool UpdateRequiredAdobeReader9 { get; set; }
		public bool UpdateRequiredAdobeReader10 { get; set; }
		public bool UpdateRequiredAdobeReader11 { get; set; }
		public bool UpdateRequiredAdobeReaderDC { get; set; }
		public bool UpdateRequiredAdobeReaderDC64 { get; set; }
		public bool UpdateRequiredAdobeReaderDCContinuous { get; set; }
		public bool UpdateRequiredAdobeReaderClassic15 { get; set; }
		public bool UpdateRequiredAdobeReaderClassic17 { get; set; }
		public bool UpdateRequiredAdobeReaderClassic20 { get; set; }
		public bool UpdateRequiredAdobeFlashPlayerActiveX { get; set; }
		public bool UpdateRequiredAdobeFlashPlayerPluginNpapi { get; set; }
		public bool UpdateRequiredAdobeFlashPlayerPluginPpapi { get; set; }
		public bool UpdateRequiredJava16 { get; set; }
		public bool UpdateRequiredJava17 { get; set; }
		public bool UpdateRequiredJava18 { get; set; }
		public bool UpdateRequiredJava16_64 { get; set; }
		public bool UpdateRequiredJava17_64 { get; set; }
		public bool UpdateRequiredJava18_64 { get; set; }
		public bool UpdateRequiredJava9_64 { get; set; }

		/// <summary>
		/// Clears every flag and version pair; the culture-taking constructor repeats the same
		/// resets, so keep the two in step when adding a product.
		/// </summary>
		public SecSoftWare( Dictionary<string,int> alarmDic) : base(alarmDic)
		{
			//最新バージョン情報の初期化
			_isAFNewVersion = false;
			_afVersion = null;
			_isARNewVersion = false;
			_arVersion = null;
			_isJavaNewVersion = false;
			_javaVersion = null;
			_isAANewVersion = false;
			_aaVersion = null;
			_isRPNewVersion = false;
			_rpVersion = null;
			_isBECNewVersion = false;
			_becVersion = null;
			_isFFXNewVersion = false;
			_ffxVersion = null;
			_isTDBNewVersion = false;
			_tdbVersion = null;
		}

		/// <summary>
		/// MessageCulture from the base is later passed to every logic object Execute creates.
		/// </summary>
		public SecSoftWare( Dictionary<string,int> alarmDic, CultureInfo messageCulture ) : base( alarmDic, messageCulture )
		{
			//最新バージョン情報の初期化
			_isAFNewVersion = false;
			_afVersion = null;
			_isARNewVersion = false;
			_arVersion = null;
			_isJavaNewVersion = false;
			_javaVersion = null;
			_isAANewVersion = false;
			_aaVersion = null;
			_isRPNewVersion = false;
			_rpVersion = null;
			_isBECNewVersion = false;
			_becVersion = null;
			_isFFXNewVersion = false;
			_ffxVersion = null;
			_isTDBNewVersion = false;
			_tdbVersion = null;
		}
			
		/// <summary>
		/// Each check runs only when its policy key is valid, so the order and count of items in
		/// the result follow the enabled policies.
		/// </summary>
		public SecCategoryData Execute(Xml.Inventry.InventryXml data)
		{
			NcLogger.Trace( MethodBase.GetCurrentMethod(), "ソフトウェア診断 開始" );
			// Items are appended in the order the checks run below.
			SecCategoryData ret = new SecCategoryData(BzSecCommonDefine.TypeCategory.Software);
			try
			{
				// One logic instance serves every product check in this call.
				SecSoftWareLogic logic = new SecSoftWareLogic(AlarmDic, MessageCulture);
				// ポリシーが無効の場合はフラッシュの診断を行わない
				if (BzManagePolicy.IsValid("SE_SW_ADF_AdobeFlashPlayer"))
				{
					// Flash has no version pair, so its three update results go into locals, and
					// only true values are copied to the properties.
					bool isActiveXUpdateRequired = false;
					bool isPluginNpapiUpdateRequired = false;
					bool isPluginPpapiUpdateRequired = false;
					SecItemData item = logic.CheckAdobeFlashPalyer(data.Software.AdobeFlashPlayer, ref _isAFNewVersion, ref isActiveXUpdateRequired, ref isPluginNpapiUpdateRequired, ref isPluginPpapiUpdateRequired);
					ret.Item.Add(item);

					// This outer test only controls the trace message; each flag is set by its own
					// test.
					if ((isActiveXUpdateRequired || isPluginNpapiUpdateRequired || isPluginPpapiUpdateRequired))
					{
						if ((isActiveXUpdateRequired))
						{
							UpdateRequiredAdobeFlashPlayerActiveX = true;
						}

						if ((isPluginNpapiUpdateRequired))
						{
							UpdateRequiredAdobeFlashPlayerPluginNpapi = true;
						}

						if ((isPluginPpapiUpdateRequired))
						{
							UpdateRequiredAdobeFlashPlayerPluginPpapi = true;
						}

						NcLogger.Trace(MethodBase.GetCurrentMethod(), "Adobe Flash Playerの更新が必要");
					}
				}

				// ポリシーが無効の場合はアドビリーダーの診断を行わない
				if (BzManagePolicy.IsValid("SE_SW_ADR_AdobeReader"))
				{
					var item = logic.CheckAdobeReader(data.Software.AdobeReader, ref _isARNewVersion, ref _arVersion);
					ret.Item.Add(item);
					// The _arVersion null test guards the lambda below, which dereferences it.
					if (item.resultcode == "SEC-2103" && _arVersion != null)
					{
						// Leading zeros are stripped on both sides, so a dictionary Major of "09"
						// matches version major 9 ("9" == "9"); a null result means no entry
						// matched.
						BzMPDicAdobeReaderInfo dicAdobeReaderInfo = BzManagePolicyDic.GetDicAdobeReaderInfo().Find(
							i =>
								(i.Major.TrimStart('0') == _arVersion.Major.ToString().TrimStart('0')) &&
								(i.Minor.TrimStart('0') == _arVersion.Minor.ToString().TrimStart('0')) &&
								(i.Build.TrimStart('0') == _arVersion.Build.ToString().TrimStart('0')));

						// With no matching entry, publisher stays empty and isClassic false, so
						// the chain below falls through to the IsDC64 or DC Continuous case; for
						// example, an unlisted 11.x version sets DC Continuous, not Reader11.
						bool isClassic = false;
						AdobeReaderResult arRes = data.Software.AdobeReader;
						string publisher = "";
						if (dicAdobeReaderInfo != null)
						{
							isClassic = dicAdobeReaderInfo.Classic;
							publisher = dicAdobeReaderInfo.Publisher;
							// An entry with an empty Publisher falls back to the major number;
							// version 15.x gives "15".
							if (string.IsNullOrEmpty(publisher))
							{
								publisher = _arVersion.Major.ToString();
							}
						}

						// Publishers 9, 10 and 11 are tested before isClassic, so an entry with
						// publisher "11" and Classic true sets only UpdateRequiredAdobeReader11.
						if ("9".Equals(publisher))
						{
							UpdateRequiredAdobeReader9 = true;
							NcLogger.Trace(MethodBase.GetCurrentMethod(), "Adobe Reader 9の更新が必要");
						}
						else if ("10".Equals(publisher))
						{
							UpdateRequiredAdobeReader10 = true;
							NcLogger.Trace(MethodBase.GetCurrentMethod(), "Adobe Reader 10の更新が必要");
						}
						else if ("11".Equals(publisher))
						{
							UpdateRequiredAdobeReader11 = true;
							NcLogger.Trace(MethodBase.GetCurrentMethod(), "Adobe Reader 11の更新が必要");
						}
						else if (isClassic)
						{
							// A classic entry whose publisher is not 15, 17 or 20 sets no flag but
							// is still logged below.
							if ("15".Equals(publisher))
							{
								UpdateRequiredAdobeReaderClassic15 = true;
							}
							else if ("17".Equals(publisher))
							{
								UpdateRequiredAdobeReaderClassic17 = true;
							}
							else if ("20".Equals(publisher))
							{
								UpdateRequiredAdobeReaderClassic20 = true;
							}
							NcLogger.Trace(MethodBase.GetCurrentMethod(), "Adobe Reader Classicの更新が必要");
						}
						else if (arRes.IsDC64)
						{
							UpdateRequiredAdobeReaderDC64 = true;
							NcLogger.Trace(MethodBase.GetCurrentMethod(), "Adobe Reader 64bit DCの更新が必要");
						}
						else
						{
							UpdateRequiredAdobeReaderDCContinuous = true;
							NcLogger.Trace(MethodBase.GetCurrentMethod(), "Adobe Reader DC Continuousの更新が必要");
						}
					}
				}

				// ポリシーが無効の場合はJavaの診断を行わない
				if (BzManagePolicy.IsValid("SE_SW_JAV_JavaRuntimePlugin"))
				{
					SecItemData item = logic.CheckJavaRuntimePlugin(data.Software.JavaRuntimePlugin, ref _isJavaNewVersion, ref _javaVersion);
					ret.Item.Add(item);
					// The Java flags use the version read from the inventory data, not the
					// _javaVersion written by the check.
					if (item.resultcode == "SEC-2103")
					{
						ProductVersion jVer = ((ProductResult)data.Software.JavaRuntimePlugin).Version;
						// The 64-bit branch covers 1.6, 1.7, 1.8 and major 9, while the 32-bit
						// branch has no 9 case; any other version sets no flag, yet the trace at
						// the end of this block still logs an update as needed.
						if (data.Software.JavaRuntimePlugin.Is64Bit)
						{
							if (jVer.major == 1 && jVer.minor == 6)
							{
								UpdateRequiredJava16_64 = true;
								NcLogger.Trace(MethodBase.GetCurrentMethod(), "ソフトウェア診断 Java1.6(x64)");
							}
							else if (jVer.major == 1 && jVer.minor == 7)
							{
								UpdateRequiredJava17_64 = true;
								NcLogger.Trace(MethodBase.GetCurrentMethod(), "ソフトウェア診断 Java1.7(x64)");
							}
							else if (jVer.major == 1 && jVer.minor == 8)
							{
								UpdateRequiredJava18_64 = true;
								NcLogger.Trace(MethodBase.GetCurrentMethod(), "ソフトウェア診断 Java1.8(x64)");
							}
							else if (jVer.major == 9)
							{
								UpdateRequiredJava9_64 = true;
								NcLogger.Trace(MethodBase.GetCurrentMethod(), "ソフトウェア診断 Java 9(x64)");
							}
						}
						else
						{
							if (jVer.major == 1 && jVer.minor == 6)
							{
								UpdateRequiredJava16 = true;
								NcLogger.Trace(MethodBase.GetCurrentMethod(), "ソフトウェア診断 Java1.6(x86)");
							}
							else if (jVer.major == 1 && jVer.minor == 7)
							{
								UpdateRequiredJava17 = true;
								NcLogger.Trace(MethodBase.GetCurrentMethod(), "ソフトウェア診断 Java1.7(x86)");
							}
							else if (jVer.major == 1 && jVer.minor == 8)
							{
								UpdateRequiredJava18 = true;
								NcLogger.Trace(MethodBase.GetCurrentMethod(), "ソフトウェア診断 Java1.8(x86)");
							}
						}

						NcLogger.Trace(MethodBase.GetCurrentMethod(), "Java Runtime Pluginの更新が必要");
					}
				}

				// ポリシーが無効の場合はアドビAcrobat の診断を行わない
				if (BzManagePolicy.IsValid("SE_SW_ADA_AdobeAcrobat"))
				{
					// Acrobat, RealPlayer, Becky, Firefox and Thunderbird only add their item;
					// their version results reach the properties through the ref fields.
					SecItemData item = logic.CheckAdobeAcrobat(data.Software.AdobeAcrobat, ref _isAANewVersion, ref _aaVersion);
					ret.Item.Add(item);
				}

				// ポリシーが無効の場合はリアルプレーヤーの診断を行わない
				if (BzManagePolicy.IsValid("SE_SW_REP_RaelPlayer"))
				{
					SecItemData item = logic.CheckRealPlayer(data.Software.RealPlayer, ref _isRPNewVersion, ref _rpVersion);
					ret.Item.Add(item);
				}

				// ポリシーが無効の場合はベッキーの診断を行わない
				if (BzManagePolicy.IsValid("SE_SW_BEC_Becky"))
				{
					SecItemData item = logic.CheckBecky(data.Software.Becky, ref _isBECNewVersion, ref _becVersion);
					ret.Item.Add(item);
				}

				// ポリシーが無効の場合はfirefoxの診断を行わない
				if (BzManagePolicy.IsValid("SE_SW_FFX_Firefox"))
				{
					SecItemData item = logic.CheckFirefox(data.Software.Firefox, ref _isFFXNewVersion, ref _ffxVersion);
					ret.Item.Add(item);
				}

				// ポリシーが無効の場合はthunderbirdの診断を行わない
				if (BzManagePolicy.IsValid("SE_SW_TDB_Thunderbird"))
				{
					SecItemData item = logic.CheckThunderbird(data.Software.Thunderbird, ref _isTDBNewVersion, ref _tdbVersion);
					ret.Item.Add(item);
				}

				// ポリシーが無効の場合はOffice XPの診断を行わない
				if (BzManagePolicy.IsValid("SE_SW_OXP_OfficeXP"))
				{
					// Microsoft Office XP 診断
					SecItemData item = logic.CheckOfficeXP(data.Software.OfficeXP);
					// Office XP, the required and prohibited application checks, Google Desktop
					// and FOMC have no version pair; only the returned item is kept.
					ret.Item.Add(item);
				}

				// 必須アプリケーション
				if (BzManagePolicy.IsValid("SE_SW_REQ_RequiredApplication"))
				{
					SecItemData item = logic.CheckRequiredApplication(data.Software.RequiredApplication);
					ret.Item.Add(item);
				}
				// 禁止アプリケーション
				if (BzManagePolicy.IsValid("SE_SW_PRO_ProhibitApplication"))
				{
					SecItemData item = logic.CheckProhibitApplication(data.Software.ProhibitApplication);
					ret.Item.Add(item);
				}

				// When ClientCheck is true, the browser and mailer setting checks are skipped
				// entirely.
				if( !ClientCheck )
				{
					// ソフトウェア設定チェック（WEBブラウザ）
					if(	BzManagePolicy.IsValid("SE_SW_WEB_IE_Check") ||
						BzManagePolicy.IsValid("SE_SW_WEB_FF_Check"))
					{
						// Either browser policy produces one combined item; this logic gets the
						// settings section through its constructor rather than through a method
						// argument.
						SecSoftWareWebBrowserLogic webBrowserLogic = new SecSoftWareWebBrowserLogic(data.SoftwareSetting, AlarmDic, MessageCulture);
						ret.Item.Add(webBrowserLogic.CheckSoftwareSettingWebBrowser());
					}

					// ソフトウェア設定チェック（メーラー）
					if( BzManagePolicy.IsValid("SE_SW_MAI_Mail") )
					{
						SecSoftWareMailerSettingLogic mailerLogic = new SecSoftWareMailerSettingLogic(AlarmDic, MessageCulture);
						// The mailer check reads MailerSetting, a separate section from Software.
						ret.Item.Add( mailerLogic.CheckMailSetting( data.MailerSetting ) );
					}
				}

				if (BzManagePolicy.IsValid("SE_SW_GOD_GoogleDesktop"))
				{
					var item = logic.CheckGoogleDesktop(data.Software.GoogleDesktop);
					ret.Item.Add(item);
				}

				if (BzManagePolicy.IsValid("SE_SW_FOM_FOMC"))
				{
					ret.Item.Add(logic.CheckFOMC(data.Software.FOMC));
				}

				// いずれかの診断で管理対象外判定が見つかった場合
				if( ret.Item.Exists( p => p.resultcode == "SEC-1007" ))
				{
					// Otherwise RstFlag keeps whatever value the SecCategoryData constructor gave
					// it.
					ret.RstFlag = '1';
				}
			}
			catch ( Exception ex )
			{
				// The exception is logged and not rethrown; items added before the failure stay in
				// the result, and ref fields may already have been written.
				NcLogger.Error( ex );
				ret.RstFlag = '1';
			}
			NcLogger.Trace( MethodBase.GetCurrentMethod(), "ソフトウェア診断 終了" );
			// The category is returned on both the normal and the exception path, never null.
			return ret;
		}
	}
}
