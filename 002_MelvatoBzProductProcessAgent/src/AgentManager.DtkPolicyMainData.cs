/*
 * Builds the DTK policy block as one flat binary buffer. The single static method reads switches,
 * string lists and device lists from BzManagePolicy and writes them in a fixed order through a
 * BinaryWriter over a MemoryStream, then returns the bytes. Integers go out as 4-byte BitConverter
 * arrays, strings as raw encoded bytes followed by a '\0' char, and lists as a count followed by
 * their entries. Four later sections repeat once per entry of one merged PC-card/USB device list,
 * so their records line up by index. Lookups that throw fall back to older keys or to fixed values
 * inside local try/catch blocks, and any other failure is logged and returns null.
 */
using Melvato.BzProduct.Common;
using Melvato.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Melvato.BzProduct.Process.Agent
{
    public partial class AgentManager
    {
		/// <summary>
		/// mainDataの生成
		/// </summary>
		/// <param name="enc">文字列の変換に使用するエンコーディング</param>
		/// <param name="isForceEnableMtp">MTP接続制限を強制的に無効にする場合（除外するUSB媒体の変更時XPのみtrue）</param>
		private static byte[] MakeDTKPolicyMainData(Encoding enc, bool isForceEnableMtp)
        {
			// Captured once so every log call in the method reports the same method; several
			// Information calls further down call GetCurrentMethod again instead of using it.
			MethodBase nowMethod = MethodBase.GetCurrentMethod();
			NcLogger.Trace(nowMethod, "MakeDTKPolicyMainData() 処理を開始。");
			// Any exception not caught by one of the inner try blocks lands in the outer catch.
			// That includes an int.Parse failure or a failed lookup on an unguarded key. The
			// partly written buffer is then dropped and the method returns null.
			try
            {
				byte[] bytes;
				// The buffer carries no field names or tags; only counts and '\0' terminators
				// separate fields. Adding, removing or reordering any single write shifts every
				// field after it.
				using (MemoryStream memoryStream = new MemoryStream())
				{
					// The writer's encoding is enc, so each Write(char) call ('\0' or char 27) is
					// encoded with enc and its width depends on that encoding. Strings are written
					// as enc.GetBytes arrays rather than Write(string), so they carry no length
					// prefix and end only where a '\0' is written after them.
					using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream, enc))
					{
						// A null result and an empty array are told apart. Null writes a zero
						// count plus one '\0'. An empty array writes the zero count with no
						// terminator.
						string[] forbiddenApps = BzManagePolicy.GetPolicyValues("DTK_szForbiddenAppExeName");

						if (forbiddenApps == null)
						{
							// BitConverter.GetBytes(int) gives 4 bytes in the machine's byte
							// order; every integer field in this buffer is written this way.
							binaryWriter.Write(BitConverter.GetBytes(0));
							binaryWriter.Write('\0');
						}
						else
						{
							forbiddenApps = BzManagePolicy.GetPolicyValues("DTK_szForbiddenAppExeName");
							// The count written is the length of the array from the second lookup,
							// which is also the array the loop below walks.
							binaryWriter.Write(BitConverter.GetBytes(forbiddenApps.Length));
							if (forbiddenApps.Length != 0)
							{
								// Names are joined into one string rather than terminated one by
								// one. For example, {"a.exe", "b.exe"} gives count 2, then
								// "a.exe", char 27, "b.exe", and a single '\0' after the last
								// name.
								for (int j = 0; j < forbiddenApps.Length; j++)
								{
									binaryWriter.Write(enc.GetBytes(forbiddenApps[j]));
									if (j == forbiddenApps.Length - 1)
									{
										binaryWriter.Write('\0');
									}
									else
									{
										binaryWriter.Write(Convert.ToChar(27));
									}
								}
							}
						}
						// Literal values written between policy values are fixed fields of the
						// layout; no policy setting affects them.
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iFileCarryOutSw")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iUnwritableDrive")));
						// Read here but written later by exactly one of the two branches below,
						// after it may have gained bit 0.
						int unwritableDriveType = BzManagePolicy.GetPolicyValueAsInt("DTK_iUnwritableDriveType");
                        bool oldVersionPolicy = false;
                        try
                        {
                            BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_WPD2");
                            BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_Image2");
                            oldVersionPolicy = true;
                            // Bit 0 is forced on only when it is clear and removable read-guard is
                            // 1. For example, 4 with DTK_iReadGuard_Removable = 1 becomes 5 and is
                            // logged, while 5 is written unchanged.
                            if (((unwritableDriveType & 1) == 0) && (BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_Removable") == 1))
                            {
                                unwritableDriveType += 1;
                                NcLogger.Information(nowMethod, "MakeDTKPolicyMainData() 下位互換としてリムーバブル読込み制限用にリムーバブル持出し制限をONに変更します。DTK_iUnwritableDriveType={0}", unwritableDriveType);
                                binaryWriter.Write(BitConverter.GetBytes(unwritableDriveType));
                            }
                            else
                            {
                                binaryWriter.Write(BitConverter.GetBytes(unwritableDriveType));
                            }
                        }
                        catch (Exception)
                        {
                            NcLogger.Trace(nowMethod, "MakeDTKPolicyMainData() 旧版ポリシーを読込んだため、旧のポリシーキーでポリシーを読み込む。");
                        }

                        // Fallback path: same bit-0 rule, but it also needs DTK_iReadGuard_WPD to
                        // be 1 along with DTK_iReadGuard_Removable.
                        if (oldVersionPolicy == false)
                        {
    						if (((unwritableDriveType & 1) == 0) && (BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_WPD") == 1) && (BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_Removable") == 1))
    						{
    							unwritableDriveType += 1;
    							NcLogger.Information(nowMethod, "MakeDTKPolicyMainData() 下位互換としてMTP/PTP制限用にリムーバブル持出し制限をONに変更します。DTK_iUnwritableDriveType={0}", unwritableDriveType);
    							binaryWriter.Write(BitConverter.GetBytes(unwritableDriveType));
    						}
    						else
    						{
    							binaryWriter.Write(BitConverter.GetBytes(unwritableDriveType));
    						}
                        }
						// Each of these three switches is written straight through as a 4-byte
						// value.
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iUtilityUsageSw")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iPrintScreenKeySw")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iPrintHookSw")));
						// Same count-plus-joined-names format as the forbidden-app list above,
						// including the extra '\0' when the lookup returns null.
						string[] policyValues = BzManagePolicy.GetPolicyValues("DTK_szPrintPermitAppExeName");
						if (policyValues == null)
						{
							binaryWriter.Write(BitConverter.GetBytes(0));
							binaryWriter.Write('\0');
						}
						else
						{
							policyValues = BzManagePolicy.GetPolicyValues("DTK_szPrintPermitAppExeName");
							binaryWriter.Write(BitConverter.GetBytes(policyValues.Length));
							if (policyValues.Length != 0)
							{
								for (int k = 0; k < policyValues.Length; k++)
								{
									binaryWriter.Write(enc.GetBytes(policyValues[k]));
									if (k == policyValues.Length - 1)
									{
										binaryWriter.Write('\0');
									}
									else
									{
										binaryWriter.Write(Convert.ToChar(27));
									}
								}
							}
						}
						// The file-operation bitset is moved up one byte and ORed over the base
						// bitset; shift binds tighter than OR, so the result is base | (other <<
						// 8). For example, 3 and 2 give 3 | 512 = 515. The second key passes 0 as
						// its default value.
						int logSwitchBitSet = BzManagePolicy.GetPolicyValueAsInt("DTK_iLogSwitchBitSet") | GetPolicyValueAsIntWithDefaultValue("DTK_FileOpe_iLogSwitchBitSet", 0) << 8;
						binaryWriter.Write(BitConverter.GetBytes(logSwitchBitSet));
						binaryWriter.Write(BitConverter.GetBytes(1));
						// Each process entry writes two integers parsed from strings, then the
						// process name and '\0'. A non-numeric RecordOperation or LingExt makes
						// int.Parse throw, which sends the whole method to the outer catch.
						List<BzMPDicDTKProcessList> dTKProcessList = BzManagePolicy.GetDTKProcessList();
						binaryWriter.Write(BitConverter.GetBytes(dTKProcessList.Count));
						if (dTKProcessList.Count != 0)
						{
							foreach (BzMPDicDTKProcessList bzMPDicDTKProcessList in dTKProcessList)
							{
								binaryWriter.Write(BitConverter.GetBytes(int.Parse(bzMPDicDTKProcessList.RecordOperation)));
								binaryWriter.Write(BitConverter.GetBytes(int.Parse(bzMPDicDTKProcessList.LingExt)));
								binaryWriter.Write(enc.GetBytes(bzMPDicDTKProcessList.ProcessName));
								binaryWriter.Write('\0');
							}
						}
						// Extension entries are each written as the name plus its own '\0', after
						// the count.
						List<BzMPDicDTKSzExtList> dTKSzExtList = BzManagePolicy.GetDTKSzExtList();
						binaryWriter.Write(BitConverter.GetBytes(dTKSzExtList.Count));
						if (dTKSzExtList.Count != 0)
						{
							foreach (BzMPDicDTKSzExtList bzMPDicDTKSzExtList in dTKSzExtList)
							{
								binaryWriter.Write(enc.GetBytes(bzMPDicDTKSzExtList.SzExtName));
								binaryWriter.Write('\0');
							}
						}
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iMinFigNumber")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iMaxFigNumber")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iFmtCmdSwitch")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iRemovableDrv")));
						binaryWriter.Write(BitConverter.GetBytes(1));
						int attachDeterFuncSw = BzManagePolicy.GetPolicyValueAsInt("DTK_iAttachDeterFuncSw");
						// Settings 0 and 1 both write 1; 2 and 3 are written as they are.
						switch (attachDeterFuncSw)
						{
						case 0:
						case 1:
							binaryWriter.Write(BitConverter.GetBytes(1));
							break;
						case 2:
							binaryWriter.Write(BitConverter.GetBytes(2));
							break;
						case 3:
							binaryWriter.Write(BitConverter.GetBytes(3));
							break;
						}
						// Unlike the two lists above, each extension ends with its own '\0', and a
						// null lookup writes only the zero count with no terminator.
						policyValues = BzManagePolicy.GetPolicyValues("DTK_szAttachDeterExtName");
						if (policyValues == null)
						{
							binaryWriter.Write(BitConverter.GetBytes(0));
						}
						else
						{
							policyValues = BzManagePolicy.GetPolicyValues("DTK_szAttachDeterExtName");
							binaryWriter.Write(BitConverter.GetBytes(policyValues.Length));
							if (policyValues.Length != 0)
							{
								for (int l = 0; l < policyValues.Length; l++)
								{
									binaryWriter.Write(enc.GetBytes(policyValues[l]));
									binaryWriter.Write('\0');
								}
							}
						}
						// From here the fixed literal integers fill their positions in the layout
						// regardless of policy; only the lookups mixed in among them depend on the
						// policy.
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(300));
						binaryWriter.Write(BitConverter.GetBytes(60));
						binaryWriter.Write(BitConverter.GetBytes(1000));
						binaryWriter.Write(BitConverter.GetBytes(150));
						binaryWriter.Write(BitConverter.GetBytes(50));
						binaryWriter.Write(BitConverter.GetBytes(60));
						binaryWriter.Write(BitConverter.GetBytes(4));
						binaryWriter.Write(BitConverter.GetBytes(15));
						binaryWriter.Write(BitConverter.GetBytes(1));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(30));
						binaryWriter.Write(BitConverter.GetBytes(100));
						// This key passes 1 as its default value, not 0.
						binaryWriter.Write(BitConverter.GetBytes(GetPolicyValueAsIntWithDefaultValue("DTK_FileOpe_dwFileLogFilter", 1)));
						binaryWriter.Write(BitConverter.GetBytes(1));
						binaryWriter.Write(BitConverter.GetBytes(1));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(100));
						binaryWriter.Write(BitConverter.GetBytes(1));
						binaryWriter.Write(BitConverter.GetBytes(1));
						binaryWriter.Write(BitConverter.GetBytes(30));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(60));
						binaryWriter.Write(BitConverter.GetBytes(100));
						binaryWriter.Write(BitConverter.GetBytes(2));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(5));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						// Written directly as the policy value.
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_dwDTKWatchReentry")));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						// Three consecutive '\0' chars, each encoded separately by the writer's
						// encoding.
						binaryWriter.Write('\0');
						binaryWriter.Write('\0');
						binaryWriter.Write('\0');
						// The error-log, trace-log, retention and log-size settings that follow
						// are each copied straight through as 4-byte values.
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iErrorInfoUpdateSW")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_bytErrorLogSW")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_bTraceLogSW")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iErrorLogSize")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iReserveDays")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iTraceLogSize")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iOperationLogSize")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iDeterrentLogSize")));
						// Another run of fixed values, ending with the capture-condition bitset
						// from the policy.
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(50));
						binaryWriter.Write(BitConverter.GetBytes(100000));
						binaryWriter.Write(BitConverter.GetBytes(700));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(50));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iCaptureConditionBitSet")));
						binaryWriter.Write('\0');
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(127));
						binaryWriter.Write(BitConverter.GetBytes(1));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(5));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(30));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write('\0');
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write('\0');
						// Packs three per-folder flags into bits 0, 1 and 2, each defaulting to 1.
						// With no keys present the value is 1|2|4 = 7; flags 1, 0, 1 give 1|0|4 =
						// 5.
						int excludeFolderEffectFlags = GetPolicyValueAsIntWithDefaultValue("DTK_FileOpe_iExcludeFolderNum.1.effectFlg", 1) | (GetPolicyValueAsIntWithDefaultValue("DTK_FileOpe_iExcludeFolderNum.2.effectFlg", 1) << 1) | (GetPolicyValueAsIntWithDefaultValue("DTK_FileOpe_iExcludeFolderNum.3.effectFlg", 1) << 2);
						binaryWriter.Write(BitConverter.GetBytes(excludeFolderEffectFlags));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						// The alarm-print settings and the removable read-guard value are written
						// straight through.
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iAlarmPrint_SW")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iAlarmPrint_Page")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iAlarmPrint_Unit")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iAlarmPrint_Caution")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_Removable")));
						// Both device lists are read here and merged below into the single
						// deviceList that four later per-device sections walk.
						List<BzMPDicDTKUSBList> uSBListByDoc = BzManagePolicy.GetUSBListByDoc();
						List<BzMPDicDTKPCCardList> pCCardListByDoc = BzManagePolicy.GetPCCardListByDoc();
						int totalDeviceCount = 0;
						List<BzMPDicDTKUSBList> pcCardList = new List<BzMPDicDTKUSBList>();
						// Only PC-card entries whose USBDeviceCheck is nonzero are kept. They can
						// be added to a List<BzMPDicDTKUSBList>, so the PC-card type is assignable
						// to the USB entry type.
						foreach (BzMPDicDTKPCCardList bzMPDicDTKPCCardList in pCCardListByDoc)
						{
							if (bzMPDicDTKPCCardList.USBDeviceCheck != 0)
							{
								pcCardList.Add(bzMPDicDTKPCCardList);
							}
						}
						// The total counts all USB entries but only the kept PC-card entries.
						totalDeviceCount = uSBListByDoc.Count + pcCardList.Count;
						bool isDummySet = false;
						// Above 100 entries, the USB list is replaced by one placeholder entry
						// with zeroed IDs, and the PC-card entries are kept. For example, 80 USB
						// plus 30 kept PC cards gives 110, so deviceList ends up with 30 + 1 = 31
						// entries and isDummySet is true. If there are no USB entries, nothing is
						// replaced, even above 100.
						if (totalDeviceCount > 100 && uSBListByDoc.Count > 0)
						{
							uSBListByDoc.Clear();
							BzMPDicDTKUSBList bzMPDicDTKUSBList = new BzMPDicDTKUSBList();
							bzMPDicDTKUSBList.USBName = "dummy";
							bzMPDicDTKUSBList.USBDeviceName = "dummy";
							bzMPDicDTKUSBList.USBVenderID = 0;
							bzMPDicDTKUSBList.USBProductID = 0;
							bzMPDicDTKUSBList.USBSerialNo = "0";
							bzMPDicDTKUSBList.USBDeviceCheck = 0;
							bzMPDicDTKUSBList.USBMtpPtp = false;
							bzMPDicDTKUSBList.USBControl = 0;
							bzMPDicDTKUSBList.USBDeviceKind = 0;
							bzMPDicDTKUSBList.USBDetailKind = 0;
							uSBListByDoc.Add(bzMPDicDTKUSBList);
							isDummySet = true;
							NcLogger.Trace(nowMethod, "USB個体識別リストにダミーデータをセット");
						}
						// PC-card entries come first and USB entries after; every per-device loop
						// below walks this same order.
						List<BzMPDicDTKUSBList> deviceList = new List<BzMPDicDTKUSBList>();
						deviceList.AddRange(pcCardList);
						deviceList.AddRange(uSBListByDoc);
						NcLogger.Trace(nowMethod, "PCカード+USB除外件数={0}（運用ポリシーの総件数={1}）", deviceList.Count, totalDeviceCount);
						// Both writes follow the full condition, so a lookup that throws leaves
						// nothing half written and the catch supplies the 0,0 pair. The || checks
						// stop at the first match, so later keys are not read once one of them is
						// true.
						try
						{
							// The pair is 1,1 only when DTK_iFileCarryOutSw is 2 and at least one
							// of the listed type or read-guard settings has the value shown;
							// otherwise it is 0,0.
							if (BzManagePolicy.GetPolicyValueAsInt("DTK_iFileCarryOutSw") == 2 && (BzManagePolicy.GetPolicyValueAsInt("DTK_iUnwritableDriveTypeRem") == 1 || BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_Removable") == 1 || BzManagePolicy.GetPolicyValueAsInt("DTK_iUnwritableDriveTypeDVD") == 2 || BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_DVDCD") == 1 || BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_WPD2") == 1 || BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_Image2") == 1))
							{
								binaryWriter.Write(BitConverter.GetBytes(1));
								binaryWriter.Write(BitConverter.GetBytes(1));
							}
							else
							{
								binaryWriter.Write(BitConverter.GetBytes(0));
								binaryWriter.Write(BitConverter.GetBytes(0));
							}
						}
						catch (Exception)
						{
							binaryWriter.Write(BitConverter.GetBytes(0));
							binaryWriter.Write(BitConverter.GetBytes(0));
						}
						binaryWriter.Write(BitConverter.GetBytes(deviceList.Count));
						if (deviceList.Count != 0)
						{
							int usbNo = 1;
							foreach (BzMPDicDTKUSBList bzMPDicDTKUSBList2 in deviceList)
							{
								// A null or empty name still writes its '\0', so each record keeps
								// the same number of string fields.
								if (!string.IsNullOrEmpty(bzMPDicDTKUSBList2.USBName))
								{
									binaryWriter.Write(enc.GetBytes(bzMPDicDTKUSBList2.USBName));
								}
								binaryWriter.Write('\0');
								if (!string.IsNullOrEmpty(bzMPDicDTKUSBList2.USBDeviceName))
								{
									binaryWriter.Write(enc.GetBytes(bzMPDicDTKUSBList2.USBDeviceName));
								}
								binaryWriter.Write('\0');
								// Vendor and product IDs are written only for device kind 0; any
								// other kind writes zeros in both positions.
								if (bzMPDicDTKUSBList2.USBDeviceKind == 0)
								{
									binaryWriter.Write(BitConverter.GetBytes(bzMPDicDTKUSBList2.USBVenderID));
								}
								else
								{
									binaryWriter.Write(BitConverter.GetBytes(0));
								}
								if (bzMPDicDTKUSBList2.USBDeviceKind == 0)
								{
									binaryWriter.Write(BitConverter.GetBytes(bzMPDicDTKUSBList2.USBProductID));
								}
								else
								{
									binaryWriter.Write(BitConverter.GetBytes(0));
								}
								if (bzMPDicDTKUSBList2.USBDeviceKind == 0)
								{
									if (!string.IsNullOrEmpty(bzMPDicDTKUSBList2.USBSerialNo))
									{
										binaryWriter.Write(enc.GetBytes(bzMPDicDTKUSBList2.USBSerialNo));
									}
									binaryWriter.Write('\0');
								}
								else
								{
									if (!string.IsNullOrEmpty(bzMPDicDTKUSBList2.USBSerialNo))
									{
										byte[] bytes2 = enc.GetBytes(bzMPDicDTKUSBList2.USBSerialNo);
										// The cut is by encoded bytes, not characters. For
										// example, a 70-byte serial keeps its first 64 bytes here,
										// and all 70 bytes go into the later slot.
										if (bytes2.Length > 64)
										{
											// 管理ツールに表示されている情報通りに短縮するため、USBSerialNoを64バイト以下に修正する
											byte[] shortSerialNo = new byte[64];
											Array.Copy(bytes2, 0, shortSerialNo, 0,64);
											binaryWriter.Write(shortSerialNo);
										}
										else
										{
											// 64バイト以下の場合はそのまま
											binaryWriter.Write(bytes2);
										}
									}
									binaryWriter.Write('\0');
								}
								// The identification method is written, followed by three zero
								// integers and an empty string.
								binaryWriter.Write(BitConverter.GetBytes(bzMPDicDTKUSBList2.USBDeviceCheck));
								binaryWriter.Write(BitConverter.GetBytes(0));
								binaryWriter.Write(BitConverter.GetBytes(0));
								binaryWriter.Write(BitConverter.GetBytes(0));
								binaryWriter.Write('\0');
								// Second serial slot: filled only for nonzero device kinds, so
								// kind-0 records carry an empty string here.
								if (!string.IsNullOrEmpty(bzMPDicDTKUSBList2.USBSerialNo) && bzMPDicDTKUSBList2.USBDeviceKind != 0)
								{
									binaryWriter.Write(enc.GetBytes(bzMPDicDTKUSBList2.USBSerialNo));
								}
								binaryWriter.Write('\0');
								// usbNo is 1-based and only numbers the debug log lines; it is not
								// written to the buffer.
								NcLogger.Debug(nowMethod, "MakeDTKPolicyMainData() MTP/PTPフラグ({0}):{1}", usbNo, bzMPDicDTKUSBList2.USBMtpPtp);
								NcLogger.Debug(nowMethod, "MakeDTKPolicyMainData() １２５．USB媒体の名称({0}):{1}", usbNo, bzMPDicDTKUSBList2.USBName);
								NcLogger.Debug(nowMethod, "MakeDTKPolicyMainData() １２６．USB媒体のデバイス名({0}):{1}", usbNo, bzMPDicDTKUSBList2.USBDeviceName);
								NcLogger.Debug(nowMethod, "MakeDTKPolicyMainData() １２７．USB媒体のベンダーID({0}):{1}", usbNo, bzMPDicDTKUSBList2.USBVenderID);
								NcLogger.Debug(nowMethod, "MakeDTKPolicyMainData() １２８．USB媒体のプロダクトID({0}):{1}", usbNo, bzMPDicDTKUSBList2.USBProductID);
								NcLogger.Debug(nowMethod, "MakeDTKPolicyMainData() １２９．USB媒体の内部シリアル番号({0}):{1}", usbNo, bzMPDicDTKUSBList2.USBSerialNo);
								NcLogger.Debug(nowMethod, "MakeDTKPolicyMainData() １３０．USB媒体の識別方法({0}):{1}", usbNo, bzMPDicDTKUSBList2.USBDeviceCheck);
								usbNo++;
							}
						}
						// This second mapping differs from the first: only setting 1 writes 1, and
						// 0, 2 and 3 all write 0.
						switch (attachDeterFuncSw)
						{
						case 0:
						case 2:
						case 3:
							binaryWriter.Write(BitConverter.GetBytes(0));
							break;
						case 1:
							binaryWriter.Write(BitConverter.GetBytes(1));
							break;
						}
						binaryWriter.Write('\0');
						binaryWriter.Write('\0');
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						// This fixed 1 is the value the next log line reports
						// DTK_iDriverWatchPortControl as being changed to; the policy value itself
						// is only logged, never written.
						binaryWriter.Write(BitConverter.GetBytes(1));
						NcLogger.Information(MethodBase.GetCurrentMethod(), "メール送信監視用ポート[DTK_iDriverWatchPortControl]：[{0}]から[1]に変更", BzManagePolicy.GetPolicyValueAsInt("DTK_iDriverWatchPortControl"));
						// A policy port of 1 is written as 25; any other value goes out unchanged.
						// The log records both the policy value and the written value.
						int watchPort = BzManagePolicy.GetPolicyValueAsInt("DTK_iDriverWatchPort");
						if (watchPort == 1)
						{
							watchPort = 25;
						}
						binaryWriter.Write(BitConverter.GetBytes(watchPort));
						NcLogger.Information(MethodBase.GetCurrentMethod(), "メール送信監視用ポート番号[DTK_iDriverWatchPort]を[{0}]から[{1}]に変更.", BzManagePolicy.GetPolicyValueAsInt("DTK_iDriverWatchPort"), watchPort);
						binaryWriter.Write(BitConverter.GetBytes(1));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iPseudRecvPort")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iPseudForwardPort")));
						binaryWriter.Write(BitConverter.GetBytes(2));
						// Written as the policy value, followed by the site list in the
						// count-plus-terminated-strings format.
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iWebConnectGuard")));
						policyValues = BzManagePolicy.GetPolicyValues("DTK_szWebConnectSite");
						if (policyValues == null)
						{
							binaryWriter.Write(BitConverter.GetBytes(0));
						}
						else
						{
							policyValues = BzManagePolicy.GetPolicyValues("DTK_szWebConnectSite");
							binaryWriter.Write(BitConverter.GetBytes(policyValues.Length));
							if (policyValues.Length != 0)
							{
								for (int m = 0; m < policyValues.Length; m++)
								{
									binaryWriter.Write(enc.GetBytes(policyValues[m]));
									binaryWriter.Write('\0');
								}
							}
						}
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						int webUpDownGuard = BzManagePolicy.GetPolicyValueAsInt("DTK_iWebUpDownGuard");
						binaryWriter.Write(BitConverter.GetBytes(webUpDownGuard));
						string[] webUpDownSites = null;
						policyValues = BzManagePolicy.GetPolicyValues("DTK_szWebUpDownSite");
						if (policyValues == null)
						{
							binaryWriter.Write(BitConverter.GetBytes(0));
						}
						else
						{
							webUpDownSites = BzManagePolicy.GetPolicyValues("DTK_szWebUpDownSite");
							binaryWriter.Write(BitConverter.GetBytes(webUpDownSites.Length));
							if (webUpDownSites.Length != 0)
							{
								for (int n = 0; n < webUpDownSites.Length; n++)
								{
									binaryWriter.Write(enc.GetBytes(webUpDownSites[n]));
									binaryWriter.Write('\0');
								}
							}
						}
						// Each excluded folder name is followed by its own '\0'.
						List<BzMPDicDTKExcludeFolderList> dTKExcludeFolderList = BzManagePolicy.GetDTKExcludeFolderList();
						binaryWriter.Write(BitConverter.GetBytes(dTKExcludeFolderList.Count));
						if (dTKExcludeFolderList.Count != 0)
						{
							foreach (BzMPDicDTKExcludeFolderList bzMPDicDTKExcludeFolderList in dTKExcludeFolderList)
							{
								binaryWriter.Write(enc.GetBytes(bzMPDicDTKExcludeFolderList.SzExcludeFolderName));
								binaryWriter.Write('\0');
							}
						}
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(50));
						// The first flag is 0 only when both the mail check and the attachment
						// switch are 0; any other combination writes 1.
						int mailSendCheck = BzManagePolicy.GetPolicyValueAsInt("DTK_iMailSendCheck");
						if (mailSendCheck == 0 && attachDeterFuncSw == 0)
						{
							binaryWriter.Write(BitConverter.GetBytes(0));
							NcLogger.Information(MethodBase.GetCurrentMethod(), "１６３．メール誤送信防止フラグに[0]を設定.");
						}
						else
						{
							binaryWriter.Write(BitConverter.GetBytes(1));
							NcLogger.Information(MethodBase.GetCurrentMethod(), "１６３．メール誤送信防止フラグに[1]を設定.");
						}
						// Fixed 1, as the log line says, regardless of the policy.
						binaryWriter.Write(BitConverter.GetBytes(1));
						NcLogger.Information(MethodBase.GetCurrentMethod(), "メール誤送信防止：警告メッセージ表示[DTK_iMailSendCheckNoDispMsg]に[1]を設定.");
						// With mail check 0, the action follows the attachment switch (0 gives 0,
						// anything else 1). With mail check 1, it is always 0.
						if (mailSendCheck == 0)
						{
							if (attachDeterFuncSw == 0)
							{
								binaryWriter.Write(BitConverter.GetBytes(0));
								NcLogger.Information(MethodBase.GetCurrentMethod(), "１６５．メール誤送信防止の動作に[0]を設定.");
							}
							else
							{
								binaryWriter.Write(BitConverter.GetBytes(1));
								NcLogger.Information(MethodBase.GetCurrentMethod(), "１６５．メール誤送信防止の動作に[1]を設定.");
							}
						}
						else if (1 == mailSendCheck)
						{
							binaryWriter.Write(BitConverter.GetBytes(0));
							NcLogger.Information(MethodBase.GetCurrentMethod(), "１６５．メール誤送信防止の動作に[0]を設定.");
						}
						// Each domain record is its name and '\0', four integer settings, then its
						// own extension list: a count and '\0'-terminated names.
						List<BzMPDicDTKDomainList> dTKDomainList = BzManagePolicy.GetDTKDomainList();
						binaryWriter.Write(BitConverter.GetBytes(dTKDomainList.Count));
						if (dTKDomainList.Count != 0)
						{
							foreach (BzMPDicDTKDomainList bzMPDicDTKDomainList in dTKDomainList)
							{
								binaryWriter.Write(enc.GetBytes(bzMPDicDTKDomainList.MailDomainName));
								binaryWriter.Write('\0');
								binaryWriter.Write(BitConverter.GetBytes(bzMPDicDTKDomainList.MailDomainControl));
								binaryWriter.Write(BitConverter.GetBytes(bzMPDicDTKDomainList.MailDomainExcludeAttachDet));
								binaryWriter.Write(BitConverter.GetBytes(bzMPDicDTKDomainList.MailDomainGetMailSendLog));
								binaryWriter.Write(BitConverter.GetBytes(bzMPDicDTKDomainList.MailDomainSaveOrgFile));
								// A null extension array writes a zero count, the same as an empty
								// one.
								if (bzMPDicDTKDomainList.Extension == null)
								{
									binaryWriter.Write(BitConverter.GetBytes(0));
								}
								else
								{
									binaryWriter.Write(BitConverter.GetBytes(bzMPDicDTKDomainList.Extension.Length));
									if (bzMPDicDTKDomainList.Extension.Length != 0)
									{
										for (int extIndex = 0; extIndex < bzMPDicDTKDomainList.Extension.Length; extIndex++)
										{
											binaryWriter.Write(enc.GetBytes(bzMPDicDTKDomainList.Extension[extIndex]));
											binaryWriter.Write('\0');
										}
									}
								}
							}
						}
						// The reason switch is written before the per-device control section.
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iReasonSw")));
						if (deviceList.Count != 0)
						{
							int controlNo = 1;
							foreach (BzMPDicDTKUSBList bzMPDicDTKUSBList3 in deviceList)
							{
								// An entry whose USBMtpPtp is false and whose USBControl is 3 is
								// changed to 0xF (15) on the entry object before it is written.
								if (bzMPDicDTKUSBList3.USBMtpPtp == false && bzMPDicDTKUSBList3.USBControl == 3)
								{
									NcLogger.Information(nowMethod, "MakeDTKPolicyMainData() MTP/PTPフラグが有効かつ個別制御ﾌﾗｸﾞが{0}のため1に変更", bzMPDicDTKUSBList3.USBControl);
									bzMPDicDTKUSBList3.USBControl = 0xF;
								}
								NcLogger.Debug(nowMethod, "MakeDTKPolicyMainData() １７５．USBﾃﾞﾊﾞｲｽ個別制御ﾌﾗｸﾞ({0}):{1}", controlNo, bzMPDicDTKUSBList3.USBControl);
								binaryWriter.Write(BitConverter.GetBytes(bzMPDicDTKUSBList3.USBControl));
								controlNo++;
							}
						}
						if (isDummySet)
						{
							binaryWriter.Write(BitConverter.GetBytes(1));
						}
						else
						{
							binaryWriter.Write(BitConverter.GetBytes(0));
						}
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(2048));
						binaryWriter.Write(BitConverter.GetBytes(0));
						// The CD/DVD and network read-guard values are copied straight through.
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_DVDCD")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_Network")));
						// Directory paths use the count-plus-terminated-strings format; a null
						// lookup writes only a zero count.
						policyValues = BzManagePolicy.GetPolicyValues("DTK_szDirPath");
						if (policyValues == null)
						{
							binaryWriter.Write(BitConverter.GetBytes(0));
						}
						else
						{
							policyValues = BzManagePolicy.GetPolicyValues("DTK_szDirPath");
							binaryWriter.Write(BitConverter.GetBytes(policyValues.Length));
							if (policyValues.Length != 0)
							{
								for (int dirIndex = 0; dirIndex < policyValues.Length; dirIndex++)
								{
									binaryWriter.Write(enc.GetBytes(policyValues[dirIndex]));
									binaryWriter.Write('\0');
								}
							}
						}
						binaryWriter.Write(BitConverter.GetBytes(0));
						// The last-connect flag and term are written as they are.
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iUSBLastConnectFlag")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iUSBLastConnectTerm")));
						// Per-device kind section, again in deviceList order with no count of its
						// own.
						if (deviceList.Count != 0)
						{
							int kindNo = 1;
							foreach (BzMPDicDTKUSBList bzMPDicDTKUSBList4 in deviceList)
							{
								// Two fixed values open every device record here.
								binaryWriter.Write(BitConverter.GetBytes(99999999));
								binaryWriter.Write(BitConverter.GetBytes(99999999));
								int deviceKind = bzMPDicDTKUSBList4.USBDeviceKind;
								// Device kind 2 is written as 1; kinds 0, 1 and any others go out
								// unchanged. The debug log shows the original kind.
								if (deviceKind == 2)
								{
									deviceKind = 1;
								}
								binaryWriter.Write(BitConverter.GetBytes(deviceKind));
								binaryWriter.Write(BitConverter.GetBytes(bzMPDicDTKUSBList4.USBDetailKind));
								binaryWriter.Write(BitConverter.GetBytes(0));
								binaryWriter.Write(BitConverter.GetBytes(0));
								binaryWriter.Write(BitConverter.GetBytes(0));
								binaryWriter.Write('\0');
								binaryWriter.Write('\0');
								NcLogger.Debug(nowMethod, "MakeDTKPolicyMainData() １９０．デバイス種別({0}):{1}", kindNo, bzMPDicDTKUSBList4.USBDeviceKind);
								NcLogger.Debug(nowMethod, "MakeDTKPolicyMainData() １９１．デバイス種別詳細({0}):{1}", kindNo, bzMPDicDTKUSBList4.USBDetailKind);
								kindNo++;
							}
						}
						// The dial-up, web-guard and message switches, then the connection-block
						// switches for each device class, are copied straight through.
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iDialUpFlag")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iWebGuardSw")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iMessageSW1")));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iNetworkDrvPathUNCConvert")));
						binaryWriter.Write(BitConverter.GetBytes(1));
						binaryWriter.Write('\0');
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iBlockUSB")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iBlockBluetooth")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iBlockIEEE1394")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iBlockIrDA")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iBlockPort")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iBlockPCCard")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iBlockPCCardOption")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iBlockCDDVD")));
						binaryWriter.Write(BitConverter.GetBytes(BzManagePolicy.GetPolicyValueAsInt("DTK_iBlockWiFi")));
						binaryWriter.Write(BitConverter.GetBytes(0));
						int webUpDownMode = 0;
						if (webUpDownGuard == 1)
						{
							webUpDownMode = 3;
						}
						binaryWriter.Write(BitConverter.GetBytes(webUpDownMode));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write('\0');
						int readGuardMtp = 0;
                        bool readGuardMtpFlag = false;
                        try
                        {
                            readGuardMtp = BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_WPD2");
                            NcLogger.Debug(nowMethod, "MakeDTKPolicyMainData() ２１８．読み込み抑止・ポータブルデバイス:{0}", readGuardMtp);
                            binaryWriter.Write(BitConverter.GetBytes(readGuardMtp));
                            readGuardMtpFlag = true;
                        }
                        catch (Exception)
                        {
                            NcLogger.Trace(nowMethod, "MakeDTKPolicyMainData() 旧版ポリシーを読込んだため、旧のポリシーキーでポリシーを読み込む。");
                        }

                        int readGuardMtpOld = 0;
                        // readGuardMtpOld is assigned only on this fallback path; when the new key
                        // was found, it stays 0.
                        if (readGuardMtpFlag == false)
                        {
                            try
                            {
                                // When the caller sets isForceEnableMtp, the old key is not read
                                // at all and 0 is written.
                                if (isForceEnableMtp)
                                {
                                    // 除外対象のデバイスにMTP/PTP接続制限による影響が出ないよう、
                                    // 引数でMTPを有効にすることを強制された場合は制限しないにする
                                    NcLogger.Trace(nowMethod, "MakeDTKPolicyMainData() 引数で強制的にMTPを有効にする指定が行われたため、ポータブルデバイス読込み制限ポリシーは「制限しない」として扱う。");
                                    readGuardMtpOld = 0;
                                }
                                else
                                {
                                    readGuardMtpOld = BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_WPD");
                                }
                            }
                            catch (Exception)
                            {
                                // 値が未定義ならポータブルデバイス読込み制限ポリシーは制限しないにする（ここには来ない想定）
                                NcLogger.Information(nowMethod, "MakeDTKPolicyMainData() 旧版ポリシーを読込んだため、ポータブルデバイス読込み制限ポリシーは「制限しない」として扱う。");
                                readGuardMtpOld = 0;
                            }

                            NcLogger.Debug(nowMethod, "MakeDTKPolicyMainData() ２１８．読み込み抑止・ポータブルデバイス:{0}", readGuardMtpOld);
                            binaryWriter.Write(BitConverter.GetBytes(readGuardMtpOld));
						}

						// Falls back to 1 if the lookup throws.
						int policyKind = 0;
						try
						{
							policyKind = BzManagePolicy.GetPolicyValueAsInt("DTK_iPolicyKind");
						}
						catch (Exception)
						{
							// 値が未定義ならポリシー種別ポリシーはファイルから読み込むにする（ここには来ない想定）
							NcLogger.Information(nowMethod, "MakeDTKPolicyMainData() 値が未定義のため、ポリシー種別ポリシーは「ファイルから読み込み」として扱う。");
							policyKind = 1;
						}
						binaryWriter.Write(BitConverter.GetBytes(policyKind));

						// Same pattern as the read-guard field above: the DTK_iReadGuard_Image2
						// value if found, otherwise the older key below.
						int readGuardImage = 0;
                        bool readGuardImagingFlag = false;
                        try
                        {
                            readGuardImage = BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_Image2");
                            binaryWriter.Write(BitConverter.GetBytes(readGuardImage));
                            readGuardImagingFlag = true;
                        }
                        catch (Exception)
                        {
                            NcLogger.Trace(nowMethod, "MakeDTKPolicyMainData() 旧版ポリシーを読込んだため、旧のポリシーキーでポリシーを読み込む。");
                        }

                        int readGuardImageOld = 0;
                        if (readGuardImagingFlag == false)
                        {
                            try
                            {
                                // A throw here makes the old value 1.
                                readGuardImageOld = BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_Image");
                            }
                            catch (Exception)
                            {
                                // 値が未定義なら接続禁止・イメージングデバイスポリシーは禁止にする（ここには来ない想定）
                                NcLogger.Information(nowMethod, "MakeDTKPolicyMainData() 値が未定義のため、接続禁止・イメージングデバイスポリシーは「禁止する」として扱う。");
                                readGuardImageOld = 1;
                            }

    						// 読込抑止・ポータブルデバイスが制限しないの場合、ドライバの論理タイプを変更するので
    						// 接続禁止・イメージングデバイスのポリシーも連動して設定する
    						if (readGuardMtpOld == 0)
    						{
    							// 制限しないに合わせて変更する
    							binaryWriter.Write(BitConverter.GetBytes(0));
    						}
    						else
    						{
    							// Reached only when readGuardMtpOld is nonzero; when it is 0 the
    							// field is written as 0 whatever the old image value is. Because
    							// readGuardMtpOld stays 0 whenever the WPD2 key was found, that
    							// case also writes 0 here.
    							binaryWriter.Write(BitConverter.GetBytes(readGuardImageOld));
    						}
						}

						// Both CD/DVD option values fall back to 0 if their lookups throw, and
						// each is written right after its try block.
						int guardCdDvdOption1 = 0;
						try
						{
							guardCdDvdOption1 = BzManagePolicy.GetPolicyValueAsInt("DTK_iGuardCDDVDOption1");
						}
						catch (Exception)
						{
							// 値が未定義ならCD/DVD個体識別設定ポリシーは現在のレジストリの値を変更しないにする（ここには来ない想定）
							NcLogger.Information(nowMethod, "MakeDTKPolicyMainData() 値が未定義のため、CD/DVD個体識別設定ポリシーは「現在のレジストリの値を変更しない」として扱う。");
							guardCdDvdOption1 = 0;
						}
						binaryWriter.Write(BitConverter.GetBytes(guardCdDvdOption1));
						int guardCdDvdOption2 = 0;
						try
						{
							guardCdDvdOption2 = BzManagePolicy.GetPolicyValueAsInt("DTK_iGuardCDDVDOption2");
						}
						catch (Exception)
						{
							// 値が未定義ならCD/DVD個体識別設定ポリシーは現在のレジストリの値を変更しないにする（ここには来ない想定）
							NcLogger.Information(nowMethod, "MakeDTKPolicyMainData() 値が未定義のため、CD/DVD個体識別設定ポリシーは「現在のレジストリの値を変更しない」として扱う。");
							guardCdDvdOption2 = 0;
						}
						binaryWriter.Write(BitConverter.GetBytes(guardCdDvdOption2));
						// One zero integer per upload/download site, in list order, with no count
						// in front; nothing is written when the list was null or empty.
						if (webUpDownSites != null && webUpDownSites.Length != 0)
						{
							for (int siteIndex = 0; siteIndex < webUpDownSites.Length; siteIndex++)
							{
								binaryWriter.Write(BitConverter.GetBytes(0));
							}
						}
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(1));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(1));
						// The Bluetooth value is written inside the try, so a throw writes 0 in
						// its place and the field width stays the same.
						try
						{
							int policyValueAsInt = BzManagePolicy.GetPolicyValueAsInt("DTK_iDeviceBluetooth");
							binaryWriter.Write(BitConverter.GetBytes(policyValueAsInt));
						}
						catch (Exception)
						{
							// 値が未定義ならBluetoothデバイス種別許可設定ポリシーはすべてのデバイスを許可にする（ここには来ない想定）
							NcLogger.Information(nowMethod, "MakeDTKPolicyMainData() 値が未定義のため、Bluetoothデバイス種別許可設定ポリシーは「すべてのデバイスを許可」として扱う。");
							binaryWriter.Write(BitConverter.GetBytes(0));
						}
						// Each Wi-Fi entry is three strings (name, BSSID, DNS server IP), and a
						// null or empty one still writes its '\0'.
						List<BzMPDicDTKWiFiList> dTKWiFiList = BzManagePolicy.GetDTKWiFiList();
						binaryWriter.Write(BitConverter.GetBytes(dTKWiFiList.Count));
						if (dTKWiFiList.Count != 0)
						{
							foreach (BzMPDicDTKWiFiList bzMPDicDTKWiFiList in dTKWiFiList)
							{
								if (!string.IsNullOrEmpty(bzMPDicDTKWiFiList.WiFiName))
								{
									binaryWriter.Write(enc.GetBytes(bzMPDicDTKWiFiList.WiFiName));
								}
								binaryWriter.Write('\0');
								if (!string.IsNullOrEmpty(bzMPDicDTKWiFiList.WiFiAccessPointBSSID))
								{
									binaryWriter.Write(enc.GetBytes(bzMPDicDTKWiFiList.WiFiAccessPointBSSID));
								}
								binaryWriter.Write('\0');
								if (!string.IsNullOrEmpty(bzMPDicDTKWiFiList.WiFiDNSServerIP))
								{
									binaryWriter.Write(enc.GetBytes(bzMPDicDTKWiFiList.WiFiDNSServerIP));
								}
								binaryWriter.Write('\0');
							}
						}
						// Fixed trailing fields, with '\0' chars mixed among the integers.
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(15));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write('\0');
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write('\0');
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write('\0');
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(2));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(2));
						binaryWriter.Write(BitConverter.GetBytes(2));
						binaryWriter.Write(BitConverter.GetBytes(2));
						binaryWriter.Write(BitConverter.GetBytes(2));
						binaryWriter.Write(BitConverter.GetBytes(2));
						binaryWriter.Write(BitConverter.GetBytes(2));
						binaryWriter.Write(BitConverter.GetBytes(2));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						// A single space encoded with enc, followed by '\0', fills this string
						// field.
						binaryWriter.Write(enc.GetBytes(" "));
						binaryWriter.Write('\0');
						// Per-device section, one record per deviceList entry: a zero integer and
						// three single-space strings.
						if (deviceList.Count != 0)
						{
							for (int deviceIndex = 0; deviceIndex < deviceList.Count; deviceIndex++)
							{
								binaryWriter.Write(BitConverter.GetBytes(0));
								binaryWriter.Write(enc.GetBytes(" "));
								binaryWriter.Write('\0');
								binaryWriter.Write(enc.GetBytes(" "));
								binaryWriter.Write('\0');
								binaryWriter.Write(enc.GetBytes(" "));
								binaryWriter.Write('\0');
							}
						}
						// Fixed tail of the layout.
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write('\0');
						binaryWriter.Write('\0');
						binaryWriter.Write('\0');
						binaryWriter.Write('\0');
						// The 0L literal makes GetBytes produce 8 bytes here, unlike the 4-byte
						// int fields around it.
						binaryWriter.Write(BitConverter.GetBytes(0L));
						binaryWriter.Write('\0');
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write(BitConverter.GetBytes(0));
						binaryWriter.Write('\0');
						binaryWriter.Write(BitConverter.GetBytes(1));
						binaryWriter.Write('\0');
						binaryWriter.Write(BitConverter.GetBytes(1));
						binaryWriter.Write(BitConverter.GetBytes(1));
						binaryWriter.Write(BitConverter.GetBytes(2));
						binaryWriter.Write(BitConverter.GetBytes(0));

						// Flushed before ToArray so everything written through the writer is in
						// the stream.
						binaryWriter.Flush();
						// ToArray copies the stream's contents, so the array stays valid after
						// both using blocks dispose the writer and stream.
						bytes = memoryStream.ToArray();
					}
				}
				NcLogger.Trace(nowMethod, "MakeDTKPolicyMainData() 処理を終了。");
				return bytes;
			}
			catch (Exception ex)
			{
				// Only the exception message is logged; the stack trace is not recorded.
				NcLogger.Error(nowMethod, "MakeDTKPolicyMainData() 処理の実行中に例外が発生。内容：{0}", ex.Message);
				// Callers receive null, not a partial buffer, whenever the outer catch runs.
				return null;
			}
		}

	}
}
