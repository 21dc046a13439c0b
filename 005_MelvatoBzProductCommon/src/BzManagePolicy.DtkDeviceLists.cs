/*
 * Reads filter, capture, USB and PC card lists out of the loaded management policy (policyXml) and
 * turns them into typed objects. Each list is found by an XPath query for a list item with a given
 * name whose list attribute is "True". The returned Name value then serves both as the key for the
 * entry count and as the prefix of per-entry keys shaped like name.N.field, with N starting at 1.
 * The filter and capture readers query each field key directly. The USB and PC card readers fetch
 * the whole policy data list, split each entry name on dots, stage the values in a string grid and
 * then parse them; the USB reader retries that fetch using the shared static fields
 * dtkUsbRetryTime and dtkUsbRetryCount, which getDtkUsbRetryInfo fills first.
 */
using Melvato.Common;
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Melvato.BzProduct.Common {
	/// <summary>
	/// 管理者ポリシー管理クラス
	/// </summary>
	public static partial class BzManagePolicy {
		/// <summary>
		/// Builds one filter object per list index from 1 to the stored count. For example, if the
		/// query yields base name X and the count is 2, it reads X.1.szWinLogFilterApp_0,
		/// X.1.szWinLogFilterKeyword_0, X.2.szWinLogFilterApp_0 and X.2.szWinLogFilterKeyword_0.
		/// </summary>
		public static List<BzMPDicDTKWinLogFilterList> GetDTKWinLogFilterList() {
			// 辞書リスト返却用クラスを初期化
			List<BzMPDicDTKWinLogFilterList> retList = new List<BzMPDicDTKWinLogFilterList>();
			int valueInt = 0;
			// Compared against the ManagePolicyItemList attribute, so only items flagged as lists
			// match the query below.
			string flag = "True";

			StringBuilder valueBuilder = new StringBuilder();
			try {
				// The format expands to prefix[@Name = 'list name' and @listAttr='True']/@Name and
				// returns that item's Name attribute. A null result means the policy holds no such
				// list.
				string xpath = policyXml.GetNodeValue(
					"{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
					CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
					"Name",
					MPDICNAME_DTK_WINLOGFILTER,
					ManagePolicyItemList, flag,
					"Name"
				);
				if (xpath == null) {
					// 該当する辞書リストが存在しない場合は終了
					NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
					return retList;
				}
				// 返却リストを取得するためのListにカウントを取得する
				valueInt = GetPolicyValueAsInt(xpath);
				// A count of zero returns an empty list. A negative count also yields an empty
				// list, because the loop below never runs.
				if (0 == valueInt) {
					// 該当する辞書リストの登録件数が0件の場合は終了
					NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", xpath);
					return retList;
				}

				for (int i = 1; i <= valueInt; i++) {
					// 辞書リスト返却用クラスの初期化
					BzMPDicDTKWinLogFilterList data = new BzMPDicDTKWinLogFilterList();
					// The builder is shared across every key, so it must be emptied before each
					// one; otherwise the next key would be appended to the previous key and the
					// lookup would miss.
					valueBuilder.Length = 0;
					data.WinLogFilterApp = GetPolicyValue(valueBuilder.Append(xpath).Append(".").Append(i).Append(".").Append("szWinLogFilterApp_0").ToString(), true);
					valueBuilder.Length = 0;
					data.WinLogFilterKeyword = GetPolicyValue(valueBuilder.Append(xpath).Append(".").Append(i).Append(".").Append("szWinLogFilterKeyword_0").ToString(), true);
					valueBuilder.Length = 0;
					retList.Add(data);
				}
			} catch (Exception e) {
				// Any exception thrown while reading ends the loop. Objects already added stay in
				// the returned list, so a failure can produce a shorter list rather than an empty
				// one.
				NcLogger.Error(MethodBase.GetCurrentMethod(), String.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKWinLogFilterList", e.Message));
			}
			return retList;
		}

		/// <summary>
		/// Follows the same lookup pattern as GetDTKWinLogFilterList, but reads three fields per
		/// entry: two strings and one integer flag.
		/// </summary>
		public static List<BzMPDicDTKCaptureList> GetDTKCaptureList() {
			// 辞書リスト返却用クラスを初期化
			List<BzMPDicDTKCaptureList> retList = new List<BzMPDicDTKCaptureList>();
			int valueInt = 0;
			string flag = "True";

			StringBuilder valueBuilder = new StringBuilder();
			try {
				string xpath = policyXml.GetNodeValue(
					"{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
					CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
					"Name",
					MPDICNAME_DTK_CAPTURECOND,
					ManagePolicyItemList, flag,
					"Name"
				);
				if (xpath == null) {
					// 該当する辞書リストが存在しない場合は終了
					NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
					return retList;
				}
				// 返却リストを取得するためのListにカウントを取得する
				valueInt = GetPolicyValueAsInt(xpath);
				if (0 == valueInt) {
					// 該当する辞書リストの登録件数が0件の場合は終了
					NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", xpath);
					return retList;
				}

				for (int i = 1; i <= valueInt; i++) {
					// 辞書リスト返却用クラスの初期化
					BzMPDicDTKCaptureList data = new BzMPDicDTKCaptureList();
					valueBuilder.Length = 0;
					data.CaptureApp = GetPolicyValue(valueBuilder.Append(xpath).Append(".").Append(i).Append(".").Append("szCaptureApp_0").ToString(), true);
					valueBuilder.Length = 0;
					data.CaptureKeyword = GetPolicyValue(valueBuilder.Append(xpath).Append(".").Append(i).Append(".").Append("szCaptureKeyword_0").ToString(), true);
					valueBuilder.Length = 0;
					// The take flag is read through GetPolicyValueAsInt rather than
					// GetPolicyValue, so it arrives as a number.
					data.CaptureTakeFlag = GetPolicyValueAsInt(valueBuilder.Append(xpath).Append(".").Append(i).Append(".").Append("iCaptureTakeFlag_0").ToString());
					valueBuilder.Length = 0;
					retList.Add(data);
				}
			} catch (Exception e) {
				NcLogger.Error(MethodBase.GetCurrentMethod(), String.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKCaptureList", e.Message));
			}
			return retList;
		}

		/// <summary>
		/// USBパスワードレス認証のUSB情報リストから件数を取得
		/// </summary>
		public static int GetDTKUSBNum() {
			string flag = "True";

			// Returns 0 both when the list is absent and when the lookup throws, so callers cannot
			// tell an empty list from a failed read.
			int retInt = 0;
			try {
				string xpath = policyXml.GetNodeValue(
					"{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
					CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
					"Name",
					MPDICNAME_DTK_USBDEVICE,
					ManagePolicyItemList, flag,
					"Name"
				);
				if (xpath == null) {
					// 該当する辞書リストが存在しない場合は終了
					NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
					return 0;
				}
				// 件数を取得する
				retInt = GetPolicyValueAsInt(xpath);
			} catch (Exception e) {
				NcLogger.Error(MethodBase.GetCurrentMethod(), String.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKUSBList", e.Message));
			}
			return retInt;
		}

		/// <summary>
		/// USBパスワードレス認証のUSB情報リストを取得
		/// </summary>
		public static List<BzMPDicDTKUSBList> GetUSBListByDoc() {
			MethodBase me = MethodInfo.GetCurrentMethod();

			NcLogger.Trace(me, "GetUSBListByDoc() 開始");

			List<BzMPDicDTKUSBList> retList = new List<BzMPDicDTKUSBList>();

			// Reloads the retry interval and retry count into the static fields on every call.
			// This matters because the loop below decrements dtkUsbRetryCount, so without the
			// reload a later call would start with whatever count a previous call left behind.
			getDtkUsbRetryInfo();

			int usbNum = 0;
			List<BzManagePolicyData> dataList = null;

			// Each attempt reads the count and the full data list, and stops at the first non-null
			// data list. For example, with a count of 3 and an interval of 1, a data list that
			// stays null causes three one-second sleeps and then exits the loop with the counter
			// at 0. A configured count of 0 or less skips the loop entirely.
			while (dtkUsbRetryCount > 0) {
				usbNum = GetDTKUSBNum();
				NcLogger.Trace(me, "GetUSBListByDoc(): usbNum:{0}", usbNum);

				dataList = GetPolicyValueDataList();
				if (dataList != null) {
					NcLogger.Trace(me, "GetUSBListByDoc(): dataList:{0}", dataList.Count);
					NcLogger.Trace(me, "GetUSBListByDoc(): データ取得OK({0})", dtkUsbRetryCount);
					break;
				} else {
					NcLogger.Trace(me, "GetUSBListByDoc(): データ取得リトライ({0})", dtkUsbRetryCount);
					Thread.Sleep(dtkUsbRetryTime * 1000);
					dtkUsbRetryCount -= 1;
				}
			}

			// A break leaves the counter above zero, so reaching zero here means every attempt
			// returned a null data list. The usbNum used afterwards comes from the same attempt
			// that produced the data list.
			if (dtkUsbRetryCount <= 0) {
				NcLogger.Error(me, "GetUSBListByDoc(): USBリストの取得エラー");
				return retList;
			}

			if (usbNum == 0 || dataList == null) {
				return retList;
			}

			// リストの内容をいったん退避
			string[,] tmpStr = new string[usbNum, 25];

			// Each grid row is one device and each of the 25 columns is one known field. An entry
			// is used only if its name contains the list name, differs from it, and splits into
			// exactly three dot-separated parts. For example, listname.2.szUSBNameV14 goes to row
			// 1, column 1.
			foreach (BzManagePolicyData data in dataList) {
				NcLogger.Debug(me, "Name:{0}, Value:{1}", data.Name, data.Value);
				if (data.Name.Contains(MPDICNAME_DTK_USBDEVICE) && (!data.Name.Equals(MPDICNAME_DTK_USBDEVICE))) {
					string[] strTmp = data.Name.Split(new[] { '.' });
					if (3 == strTmp.Length) {
						int iNo = 0;
						try {
							// A non-numeric middle part makes int.Parse throw. The entry is then
							// logged and skipped, and the rest of the list is still processed.
							iNo = int.Parse(strTmp[1]);
						} catch (Exception e) {
							NcLogger.Error(me, "USB番号int変換で例外発生。変換元：{0}、詳細：{1}", strTmp[1], e.Message);
							// 変換エラーとなる場合は処理を中止して何もしない
							continue;
						}
						// 辞書リスト上では1からだが、USBの配列上では0からなので1を引く。
						iNo--;
						// The index is checked against the count read earlier, so entries numbered
						// 0 or above the count are logged and dropped. The logged value is the
						// already decremented index, so an entry numbered 0 shows as -1. If the
						// same index and field appear twice, the later value overwrites the
						// earlier one.
						if ((iNo < 0) || (iNo >= usbNum)) {
							NcLogger.Error(me, "USB番号が範囲外です。USB番号：{0}", iNo);
						} else {
							string skey = strTmp[2];
							string sval = data.Value;
							// The column chosen for each field name must match the column read for
							// the same property in the loop that builds the objects. Column 10
							// uses UNIVERSALDIAGNOSIS_INDEX_TO on both sides, so the two loops
							// stay paired whatever that constant holds.
							switch (skey) {
							case "Code":
								tmpStr[iNo, 0] = sval;
								break;

							case "szUSBNameV14":
								tmpStr[iNo, 1] = sval;
								break;

							case "szUSBDeviceNameV14":
								tmpStr[iNo, 2] = sval;
								break;

							case "iUSBVenderIDV14":
								tmpStr[iNo, 3] = sval;
								break;

							case "iUSBProductIDV14":
								tmpStr[iNo, 4] = sval;
								break;

							case "szUSBSerialNoV14":
								tmpStr[iNo, 5] = sval;
								break;

							case "iUSBDeviceCheckV14":
								tmpStr[iNo, 6] = sval;
								break;

							case "iUSBControl":
								tmpStr[iNo, 7] = sval;
								break;

							case "iUSBNum1V14":
								tmpStr[iNo, 8] = sval;
								break;

							case "iUSBNum2V14":
								tmpStr[iNo, 9] = sval;
								break;

							case "iUSBNum3V14":
								tmpStr[iNo, UNIVERSALDIAGNOSIS_INDEX_TO] = sval;
								break;

							case "iUSBNum4V14":
								tmpStr[iNo, 11] = sval;
								break;

							case "iUSBNum5V14":
								tmpStr[iNo, 12] = sval;
								break;

							case "iUSBNum6V14":
								tmpStr[iNo, 13] = sval;
								break;

							case "iUSBChr1V14":
								tmpStr[iNo, 14] = sval;
								break;

							case "iUSBChr2V14":
								tmpStr[iNo, 15] = sval;
								break;

							case "szUSBChr3V14":
								tmpStr[iNo, 16] = sval;
								break;

							case "szUSBChr4V14":
								tmpStr[iNo, 17] = sval;
								break;

							case "iUSBExpirationDate":
								tmpStr[iNo, 18] = sval;
								break;

							case "iUSBExpirationDateOffline":
								tmpStr[iNo, 19] = sval;
								break;

							case "iUSBDeviceKind":
								tmpStr[iNo, 20] = sval;
								break;

							case "iUSBDeviceDetailKind":
								tmpStr[iNo, 21] = sval;
								break;

							case "iUSBMtpPtp":
								tmpStr[iNo, 22] = sval;
								break;

							// ManagePolicyItemValid can be used as a case label only because it is
							// a compile-time constant. Its column, 23, is later parsed as a
							// boolean into VALID.
							case ManagePolicyItemValid:
								tmpStr[iNo, 23] = sval;
								break;

							case "Visible":
								tmpStr[iNo, 24] = sval;
								break;

							// Unrecognised field names are logged and ignored, and leave the grid
							// unchanged.
							default:
								NcLogger.Error(me, "DTK-USB制御一覧で未認識のエントリ。Name:{0}, Value:{1}", data.Name, data.Value);
								break;
							}
						}
					}
				}
			}

			// BzMPDicDTKUSBListに格納する前準備
			if (tmpStr.Length == 0) {
				return retList;
			}

			int i = 0;

			int intval = 0;
			bool boolval = false;

			// データが存在するようになったらBzMPDicDTKUSBListへの格納開始
			for (i = 0; i < usbNum; ++i) {
				// Every row becomes an object, even a row that received no entries. Cells never
				// filled are null, and int.TryParse and bool.TryParse return false for null or
				// malformed text, so those properties keep whatever value the new object starts
				// with. For example, a row holding only Code "5" gives CODE 5 and null strings.
				BzMPDicDTKUSBList data = new BzMPDicDTKUSBList();
				if (int.TryParse(tmpStr[i, 0], out intval)) { data.CODE = intval; }
				data.USBName = tmpStr[i, 1];
				data.USBDeviceName = tmpStr[i, 2];
				if (int.TryParse(tmpStr[i, 3], out intval)) { data.USBVenderID = intval; }
				if (int.TryParse(tmpStr[i, 4], out intval)) { data.USBProductID = intval; }
				data.USBSerialNo = tmpStr[i, 5];
				if (int.TryParse(tmpStr[i, 6], out intval)) { data.USBDeviceCheck = intval; }
				if (int.TryParse(tmpStr[i, 7], out intval)) { data.USBControl = intval; }
				if (int.TryParse(tmpStr[i, 8], out intval)) { data.USBNum1 = intval; }
				if (int.TryParse(tmpStr[i, 9], out intval)) { data.USBNum2 = intval; }
				if (int.TryParse(tmpStr[i, UNIVERSALDIAGNOSIS_INDEX_TO], out intval)) { data.USBNum3 = intval; }
				if (int.TryParse(tmpStr[i, 11], out intval)) { data.USBNum4 = intval; }
				if (int.TryParse(tmpStr[i, 12], out intval)) { data.USBNum5 = intval; }
				if (int.TryParse(tmpStr[i, 13], out intval)) { data.USBNum6 = intval; }
				data.USBChr1 = tmpStr[i, 14];
				data.USBChr2 = tmpStr[i, 15];
				data.USBChr3 = tmpStr[i, 16];
				data.USBChr4 = tmpStr[i, 17];
				if (int.TryParse(tmpStr[i, 18], out intval)) { data.USBExpirationDate = intval; }
				if (int.TryParse(tmpStr[i, 19], out intval)) { data.USBExpirationDateOffline = intval; }
				if (int.TryParse(tmpStr[i, 20], out intval)) { data.USBDeviceKind = intval; }
				if (int.TryParse(tmpStr[i, 21], out intval)) { data.USBDetailKind = intval; }
				// bool.TryParse accepts only "True" or "False", case-insensitively and ignoring
				// surrounding whitespace. A value such as "1" fails, so the property is left
				// unset.
				if (bool.TryParse(tmpStr[i, 22], out boolval)) { data.USBMtpPtp = boolval; }
				if (bool.TryParse(tmpStr[i, 23], out boolval)) { data.VALID = boolval; }
				if (bool.TryParse(tmpStr[i, 24], out boolval)) { data.VISIBLE = boolval; }
				// Logs every parsed field of the finished object together with its row index,
				// which lets a grid row be matched to the source entries.
				NcLogger.Debug(me, 	"{0} Code:{1}, Name:{2}, DeviceName:{3}" + // # 0
									"VendorID:{4}, ProductID:{5}, SerialNo:{6}, DeviceCheck:{7}" + // # 4
									"Control:{8}, Num1:{9}, Num2:{10}, Num3:{11}, Num4:{12}, Num5:{13}" + // # 8
									"Num6:{14}, Chr1:{15}, Chr2:{16}, Chr3:{17}, Chr4:{18}, ExpirationDate:{19}" + // # 14
									"ExpirationDateOffline:{20}, DeviceKind:{21}, DetailKind:{22}, MtpPtp:{23}" + // # 20
									"VALID:{24}, VISIBLE:{25}",
									i, // # 0
									data.CODE, data.USBName, data.USBDeviceName,
									data.USBVenderID, data.USBProductID, data.USBSerialNo, data.USBDeviceCheck, // # 4
									data.USBControl, data.USBNum1, data.USBNum2, data.USBNum3, data.USBNum4, data.USBNum5, // # 8
									data.USBNum6, data.USBChr1, data.USBChr2, data.USBChr3, data.USBChr4, data.USBExpirationDate, // # 14
									data.USBExpirationDateOffline, data.USBDeviceKind, data.USBDetailKind, data.USBMtpPtp, // # 20
									data.VALID, data.VISIBLE // # 24
									);
				retList.Add(data);
			}

			NcLogger.Trace(me, "GetUSBListByDoc() 完了");

			return retList;
		}

		/// <summary>
		/// USBのデータ取得リトライ回数取得
		/// </summary>
		private static void getDtkUsbRetryInfo() {
			MethodBase me = MethodInfo.GetCurrentMethod();

			try {
				// The last argument of each call serves as the value passed for the setting, here
				// 1 second and DEFAULT_DTK_USB_RETRY_COUNT. The catch below falls back to those
				// same two values, so both fields always end up assigned.
				dtkUsbRetryTime = BzManagePolicyDic.GetPolicyValueAsInt("DtkUsbRetryTime", "1", ManagePolicyItemValue, 1);
				dtkUsbRetryCount = BzManagePolicyDic.GetPolicyValueAsInt("DtkUsbRetryCount", "1", ManagePolicyItemValue, DEFAULT_DTK_USB_RETRY_COUNT);
				NcLogger.Information(me, "getDtkUsbRetryInfo() リトライ回数取得成功： {0}s×{1}", dtkUsbRetryTime, dtkUsbRetryCount);
			} catch (Exception) {
				dtkUsbRetryTime = 1;
				dtkUsbRetryCount = DEFAULT_DTK_USB_RETRY_COUNT;
				NcLogger.Information(me, "getDtkUsbRetryInfo() リトライ回数取得失敗のため、デフォルト値を使用： {0}s×{1}", dtkUsbRetryTime, dtkUsbRetryCount);
			}
		}

		/// <summary>
		/// PCカード情報リストから件数を取得
		/// </summary>
		public static int GetDTKPCCardNum() {
			string flag = "True";

			int retInt = 0;
			try {
				// Mirrors GetDTKUSBNum but looks up the PC card list name, and returns 0 both when
				// the list is absent and when the lookup throws.
				string xpath = policyXml.GetNodeValue(
					"{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
					CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
					"Name",
					MPDICNAME_PCCARD_USBDEVICE,
					ManagePolicyItemList, flag,
					"Name"
				);
				if (xpath == null) {
					// 該当する辞書リストが存在しない場合は終了
					NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
					return 0;
				}
				// 件数を取得する
				retInt = GetPolicyValueAsInt(xpath);
			} catch (Exception e) {
				NcLogger.Error(MethodBase.GetCurrentMethod(), String.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKPCCARDList", e.Message));
			}
			return retInt;
		}

		/// <summary>
		/// DTK-PCカード制御一覧を取得
		/// </summary>
		public static List<BzMPDicDTKPCCardList> GetPCCardListByDoc() {
			MethodBase me = MethodInfo.GetCurrentMethod();

			NcLogger.Trace(me, "GetPCCardListByDoc() 開始");
			List<BzMPDicDTKPCCardList> retList = new List<BzMPDicDTKPCCardList>();

			// Unlike the USB reader, this reads the count and the data list once with no retry. A
			// zero count or a null data list returns an empty list.
			int pcCardNum = GetDTKPCCardNum();
			if (0 == pcCardNum) {
				return retList;
			}
			NcLogger.Debug(me, "pcCardNum:{0}", pcCardNum);

			List<BzManagePolicyData> dataList = GetPolicyValueDataList();
			if (dataList == null) {
				return retList;
			}

			// リストの内容をいったん退避
			string[,] tmpStr = new string[pcCardNum, 25];

			// Uses the same dotted-name parsing and field-to-column mapping as GetUSBListByDoc.
			// Any change to a column here must be matched in the loop that fills the PC card
			// objects below.
			foreach (BzManagePolicyData data in dataList) {
				NcLogger.Debug(me, "Name:{0}, Value:{1}", data.Name, data.Value);
				if (data.Name.Contains(MPDICNAME_PCCARD_USBDEVICE) && (!data.Name.Equals(MPDICNAME_PCCARD_USBDEVICE))) {
					string[] strTmp = data.Name.Split(new[] { '.' });
					if (3 == strTmp.Length) {
						int iNo = 0;
						try {
							iNo = int.Parse(strTmp[1]);
						} catch (Exception e) {
							NcLogger.Error(me, "PCカード番号int変換で例外発生。変換元：{0}、詳細：{1}", strTmp[1], e.Message);
							// 変換エラーとなる場合は処理を中止して何もしない
							continue;
						}
						// 辞書リスト上では1からだが、USBの配列上では0からなので1を引く。
						iNo--;
						// The range check uses the PC card count. The logged number is the index
						// after decrementing, so an entry numbered 0 shows as -1.
						if ((iNo < 0) || (iNo >= pcCardNum)) {
							NcLogger.Error(me, "PCカード番号が範囲外です。USB番号：{0}", iNo);
						} else {
							string skey = strTmp[2];
							string sval = data.Value;
							switch (skey) {
							case "Code":
								tmpStr[iNo, 0] = sval;
								break;

							case "szUSBNameV14":
								tmpStr[iNo, 1] = sval;
								break;

							case "szUSBDeviceNameV14":
								tmpStr[iNo, 2] = sval;
								break;

							case "iUSBVenderIDV14":
								tmpStr[iNo, 3] = sval;
								break;

							case "iUSBProductIDV14":
								tmpStr[iNo, 4] = sval;
								break;

							case "szUSBSerialNoV14":
								tmpStr[iNo, 5] = sval;
								break;

							case "iUSBDeviceCheckV14":
								tmpStr[iNo, 6] = sval;
								break;

							case "iUSBControl":
								tmpStr[iNo, 7] = sval;
								break;

							case "iUSBNum1V14":
								tmpStr[iNo, 8] = sval;
								break;

							case "iUSBNum2V14":
								tmpStr[iNo, 9] = sval;
								break;

							case "iUSBNum3V14":
								tmpStr[iNo, UNIVERSALDIAGNOSIS_INDEX_TO] = sval;
								break;

							case "iUSBNum4V14":
								tmpStr[iNo, 11] = sval;
								break;

							case "iUSBNum5V14":
								tmpStr[iNo, 12] = sval;
								break;

							case "iUSBNum6V14":
								tmpStr[iNo, 13] = sval;
								break;

							case "iUSBChr1V14":
								tmpStr[iNo, 14] = sval;
								break;

							case "iUSBChr2V14":
								tmpStr[iNo, 15] = sval;
								break;

							case "szUSBChr3V14":
								tmpStr[iNo, 16] = sval;
								break;

							case "szUSBChr4V14":
								tmpStr[iNo, 17] = sval;
								break;

							case "iUSBExpirationDate":
								tmpStr[iNo, 18] = sval;
								break;

							case "iUSBExpirationDateOffline":
								tmpStr[iNo, 19] = sval;
								break;

							case "iUSBDeviceKind":
								tmpStr[iNo, 20] = sval;
								break;

							case "iUSBDeviceDetailKind":
								tmpStr[iNo, 21] = sval;
								break;

							case "iUSBMtpPtp":
								tmpStr[iNo, 22] = sval;
								break;

							case ManagePolicyItemValid:
								tmpStr[iNo, 23] = sval;
								break;

							case "Visible":
								tmpStr[iNo, 24] = sval;
								break;

							default:
								NcLogger.Error(me, "DTK-PCカード制御一覧で未認識のエントリ。Name:{0}, Value:{1}", data.Name, data.Value);
								break;
							}
						}
					}
				}
			}

			// BzMPDicDTKPCCardListに格納する前準備
			if (tmpStr.Length == 0) {
				return retList;
			}

			int i = 0;

			int intval = 0;
			bool boolval = false;

			// データが存在するようになったらBzMPDicDTKPCCardListへの格納開始
			for (i = 0; i < pcCardNum; ++i) {
				// Builds one PC card object per grid row and fills the same set of properties as
				// the USB objects. Cells that are missing or fail to parse leave the object's
				// initial values in place.
				BzMPDicDTKPCCardList data = new BzMPDicDTKPCCardList();
				if (int.TryParse(tmpStr[i, 0], out intval)) { data.CODE = intval; }
				data.USBName = tmpStr[i, 1];
				data.USBDeviceName = tmpStr[i, 2];
				if (int.TryParse(tmpStr[i, 3], out intval)) { data.USBVenderID = intval; }
				if (int.TryParse(tmpStr[i, 4], out intval)) { data.USBProductID = intval; }
				data.USBSerialNo = tmpStr[i, 5];
				if (int.TryParse(tmpStr[i, 6], out intval)) { data.USBDeviceCheck = intval; }
				if (int.TryParse(tmpStr[i, 7], out intval)) { data.USBControl = intval; }
				if (int.TryParse(tmpStr[i, 8], out intval)) { data.USBNum1 = intval; }
				if (int.TryParse(tmpStr[i, 9], out intval)) { data.USBNum2 = intval; }
				if (int.TryParse(tmpStr[i, UNIVERSALDIAGNOSIS_INDEX_TO], out intval)) { data.USBNum3 = intval; }
				if (int.TryParse(tmpStr[i, 11], out intval)) { data.USBNum4 = intval; }
				if (int.TryParse(tmpStr[i, 12], out intval)) { data.USBNum5 = intval; }
				if (int.TryParse(tmpStr[i, 13], out intval)) { data.USBNum6 = intval; }
				data.USBChr1 = tmpStr[i, 14];
				data.USBChr2 = tmpStr[i, 15];
				data.USBChr3 = tmpStr[i, 16];
				data.USBChr4 = tmpStr[i, 17];
				if (int.TryParse(tmpStr[i, 18], out intval)) { data.USBExpirationDate = intval; }
				if (int.TryParse(tmpStr[i, 19], out intval)) { data.USBExpirationDateOffline = intval; }
				if (int.TryParse(tmpStr[i, 20], out intval)) { data.USBDeviceKind = intval; }
				if (int.TryParse(tmpStr[i, 21], out intval)) { data.USBDetailKind = intval; }
				if (bool.TryParse(tmpStr[i, 22], out boolval)) { data.USBMtpPtp = boolval; }
				if (bool.TryParse(tmpStr[i, 23], out boolval)) { data.VALID = boolval; }
				if (bool.TryParse(tmpStr[i, 24], out boolval)) { data.VISIBLE = boolval; }
				NcLogger.Debug(me, 	"{0} Code:{1}, Name:{2}, DeviceName:{3}" + // # 0
						"VendorID:{4}, ProductID:{5}, SerialNo:{6}, DeviceCheck:{7}" + // # 4
						"Control:{8}, Num1:{9}, Num2:{10}, Num3:{11}, Num4:{12}, Num5:{13}" + // # 8
						"Num6:{14}, Chr1:{15}, Chr2:{16}, Chr3:{17}, Chr4:{18}, ExpirationDate:{19}" + // # 14
						"ExpirationDateOffline:{20}, DeviceKind:{21}, DetailKind:{22}, MtpPtp:{23}" + // # 20
						"VALID:{24}, VISIBLE:{25}",
						i, // # 0
						data.CODE, data.USBName, data.USBDeviceName,
						data.USBVenderID, data.USBProductID, data.USBSerialNo, data.USBDeviceCheck, // # 4
						data.USBControl, data.USBNum1, data.USBNum2, data.USBNum3, data.USBNum4, data.USBNum5, // # 8
						data.USBNum6, data.USBChr1, data.USBChr2, data.USBChr3, data.USBChr4, data.USBExpirationDate, // # 14
						data.USBExpirationDateOffline, data.USBDeviceKind, data.USBDetailKind, data.USBMtpPtp, // # 20
						data.VALID, data.VISIBLE // # 24
						);
				retList.Add(data);
			}

			NcLogger.Trace(me, "GetPCCardListByDoc() 完了");
			return retList;
		}

		/// <summary>
		/// Passes the DTK USB list name and false to GetUSBList and returns its result. No retry
		/// loop runs in this method itself.
		/// </summary>
		public static List<BzMPDicDTKUSBList> GetDTKUSBList() {
			return GetUSBList(MPDICNAME_DTK_USBDEVICE, false);
		}
	}
}
