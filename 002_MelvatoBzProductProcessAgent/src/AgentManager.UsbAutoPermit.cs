/*
 * Gates and supports automatic USB permission when the registered permitted-USB list has more than
 * 100 entries. It matches connected USB devices against permission policies, finds the policies
 * not yet in the intermediate CSV list, and merges them into a list capped at 100 by evicting the
 * oldest auto-registered entry that no connected device uses. It shows and closes user messages by
 * launching DispMsg.exe through CreateProcessAtActiveSession. It also queues USB detection alerts
 * as comma-separated lines in a file and later replays them through alert registration, rewriting
 * or deleting the file. A similar replay handles a server-specified alert file with 5- or 9-field
 * records. A tool entry point builds one alert from a list of strings. The static flags _regist
 * and _alertRegist and a monitor on AlertFile keep the replays from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using System.Threading;

using Microsoft.Win32;

using Melvato.Common;
using Melvato.Util;

using Melvato.BzProduct.Common;



using static Melvato.BzProduct.Common.Alert;
using Melvato.BzProduct.Functional.ManagePolicy;
using System.Linq;
using Melvato.BzProduct.Functional.ManagePolicy.Common;

namespace Melvato.BzProduct.Process.Agent
{
    public partial class AgentManager
    {
#region USB検知自動許可

        #region USB検知自動許可 許可USB登録(100件)超えに自動反映 制御処理

        /// <summary>
        /// USB検知時に許可USB登録(100件)超えに自動反映
        /// </summary>
        /// <param name="lstUSB"></param>
        /// <returns>0:処理の継続</returns>
        private static int isRunPermitCurrentUsbDevice(out List<BzMPDicDTKUSBList> lstUSB)
        {
            // The MethodBase is passed to every log call so each entry names this method.
            var method = System.Reflection.MethodBase.GetCurrentMethod();
            // The out parameter must be assigned before any return. Returns -1 to -6 leave it
            // null. Returns -7 and 0 leave it holding the fetched list, and -8 leaves whatever was
            // assigned when the exception occurred.
            lstUSB = null;
            // 運用ポリシー初期化チェック
            if (!BzManagePolicy.IsInitialized)
            {
                // 運用ポリシーが初期化されていないため終了
                NcLogger.Trace(method, "許可USB自動登録：運用ポリシーが初期化されていないため処理を中止します。");
                // Each check has its own negative code, so the caller and the log can tell which
                // condition stopped the run. Only 0 means every condition passed.
                return -1;
            }
            // 操作利用制限有効チェック
            if (!DoDtkProcess())
            {
                // 操作利用制限無効のため終了
                NcLogger.Trace(method, "許可USB自動登録：操作利用制限が無効のため処理を中止します。");
                return -2;
            }

            // 「基本オプション」 => 製品情報定義USB100件超え登録が有効かチェック
            if (!IsEnableOption(BlibDataManger.OptionName.UsbReg) || !BzTenantOption.IsSecurityOptionAvailable())
            {
                // 製品情報定義USB100件超え登録が無効のため終了
                NcLogger.Trace(method, "許可USB自動登録：製品情報定義USB100件超え登録が無効のため処理を中止します。");
                // Both the UsbReg option and the tenant security option must be available; either
                // one missing ends with -3.
                return -3;
            }

            // usb検知自動許可が無効なら終了
            string usbDetectionAutoPermit = null;
            // A registry read failure is only logged. The value stays null and falls through to
            // the -4 check below.
            try
            {
                usbDetectionAutoPermit = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "UsbDetectionAutoPermit");
            }
            catch (Exception ex)
            {
                NcLogger.Error(method,
                                    "isRunPermitCurrentUsbDevice() UsbDetectionAutoPermitをレジストリから読込む際に例外が発生。内容：{0}", ex.Message);
            }
            // Only the exact string "1" enables the feature. Null, empty, "0" or any other text
            // returns -4.
            if (StringUtil.IsNull(usbDetectionAutoPermit) || usbDetectionAutoPermit != "1")
            {
                NcLogger.Trace(method, "許可USB自動登録：USB検知自動許可が無効のため処理を中止します。");
                return -4;
            }

            try
            {
                // Both variables are reused for the successive policy reads below.
                int nValue = 0, nValue2 = 0;
                //「ファイルの持出し・読込み制限」がオフなら終了
                nValue = BzManagePolicy.GetPolicyValueAsInt("DTK_iFileCarryOutSw");
                NcLogger.Trace(method, "許可USB自動登録：ポリシーの値 DTK_iFileCarryOutSw={0}", nValue);
                // Only the value 2 counts as enabled here. For example, 0 or 1 returns -5.
                if (nValue != 2)
                {
                    NcLogger.Trace(method, "許可USB自動登録：ファイルの持出し・読込み制限が無効のため処理を中止します。");
                    return -5;
                }

                //「書込み制限」もしくは「読取制限」にて「リムーバブルデバイス」がチェックされなければ終了
                nValue = BzManagePolicy.GetPolicyValueAsInt("DTK_iUnwritableDriveTypeRem");
                nValue2 = BzManagePolicy.GetPolicyValueAsInt("DTK_iReadGuard_Removable");
                NcLogger.Trace(method, "許可USB自動登録：ポリシーの値 DTK_iUnwritableDriveTypeRem={0}", nValue);
                NcLogger.Trace(method, "許可USB自動登録：ポリシーの値 DTK_iReadGuard_Removable={0}", nValue2);

                // The run continues when either the removable write restriction or the removable
                // read guard equals 1. For example, 0 and 1 continues, and -6 happens only when
                // neither is 1.
                if (nValue != 1 && nValue2 != 1)
                {
                    NcLogger.Trace(method, "許可USB自動登録：リムーバブルデバイス制限が無効のため処理を中止します。");
                    return -6;
                }

                //「操作利用制限」->「USB許可装置登録」の件数を数え100件以下なら終了
                lstUSB = BzManagePolicy.GetUSBListByDoc();
                NcLogger.Trace(method, "許可USB自動登録：USBデバイスの登録件数 {0}件", lstUSB.Count);
                // The threshold is strictly greater than 100. A list of exactly 100 returns -7,
                // and 101 falls through to return 0.
                if (lstUSB.Count <= 100)
                {
                    NcLogger.Trace(method, "許可USB自動登録：USBデバイスの登録件数が100件以内のため処理を中止します。");
                    return -7;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the policy reads, including reading Count on a null list,
                // ends here with -8.
                NcLogger.Error(method, "許可USB自動登録：運用ポリシーの読込みに失敗したため処理を中止します。{0}", ex.Message);
                NcLogger.WriteException(ex);
                return -8;
            }

            return 0;
        }
        #endregion

        #region USBデバイス情報に該当する許可USB情報を取得する
        /// <summary>
        /// USBデバイスに該当する許可USB情報を取得する
        /// </summary>
        /// <param name="usbDevice"></param>
        /// <param name="policyList"></param>
        /// <returns></returns>
        private static List<BzMPDicDTKUSBList> findThisUsbPolicy(UsbDeviceInfo usbDevice, List<BzMPDicDTKUSBList> policyList)
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();
            List<BzMPDicDTKUSBList> retUsbList = new List<BzMPDicDTKUSBList>();
            NcLogger.Trace(method, "許可USB自動登録：USBデバイス({0})に該当するポリシーを読み込みます。", usbDevice.DeviceInfo);
            // The IDs are narrowed to 16-bit values because isMatchDevice is called with ushort
            // vendor and product IDs.
            ushort nVenderID = 0, nProductID = 0;
            try
            {
                nVenderID = (ushort)usbDevice.VenderId;
                nProductID = (ushort)usbDevice.ProductId;
            }
            catch (Exception ex)
            {
                NcLogger.Error(method, "32bit数値から16bit数値への変換に失敗しました。VenderId=[{0}], ProductId=[{1}]", usbDevice.VenderId, usbDevice.ProductId);
                NcLogger.WriteException(ex);
                // If the conversion throws, an empty list is returned, so callers treat the device
                // as matching no policy.
                return retUsbList;
            }

            foreach (var policy in policyList)
            {
                // Policies are also skipped when USBDeviceCheck is 0, not only when they are
                // marked as MTP/PTP.
                if (policy.USBMtpPtp == true || policy.USBDeviceCheck == 0)
                {
                    // デバイスタイプがMTP/PTPは対象外
                    continue;
                }
                // A policy qualifies only when isMatchDevice accepts the vendor ID, product ID and
                // serial number together.
                if (!policy.isMatchDevice(nVenderID, nProductID, usbDevice.SerialNo))
                {
                    // 該当のUSBデバイスではないので対象外
                    continue;
                }

                NcLogger.Trace(method, "許可USB自動登録：USBデバイス({0})に該当するポリシー {1}", usbDevice.DeviceInfo, policy.USBName);
                // Dedupe is by isMatchValue, not by reference or name. The first matching policy
                // in policyList order is kept, and later equal ones are dropped.
                if (retUsbList.Exists(retPol => retPol.isMatchValue(policy)))
                {
                    // 取得結果の中に、新規検知USBと同一ポリシーを持つなら追加しない
                    NcLogger.Trace(method, "許可USB自動登録：USBデバイス({0})に該当するポリシー {1} は重複しているため除外します。", usbDevice.DeviceInfo, policy.USBName);
                    continue;
                }
                retUsbList.Add(policy);
            }
            NcLogger.Trace(method, "許可USB自動登録：USBデバイス({0})に該当するポリシーを {1}件 読み込みました。", usbDevice.DeviceInfo, retUsbList.Count);
            // The result keeps policyList order and is never null. It is empty when nothing
            // matched.
            return retUsbList;
        }

        /// <summary>
        /// USB許可ポリシーが、現在接続しているUSBデバイスに設定されているポリシーなら true を返す。
        /// </summary>
        /// <param name="policy"></param>
        /// <returns></returns>
        private static bool isThisUsbPolicy(BzMPDicDTKUSBList policy, List<UsbDeviceInfo> usbDeviceList)
        {
            // Wrapping the single policy in a list lets findThisUsbPolicy serve as a yes/no match
            // test against each device.
            List<BzMPDicDTKUSBList> polTempList = new List<BzMPDicDTKUSBList>() { policy };
            foreach (var usb in usbDeviceList)
            {
                // This mirrors the policy-side MTP/PTP exclusion: such devices can never keep a
                // policy alive.
                if (usb.DeviceType == MPDefines.GetUsbDeviceMtpPtp())
                {
                    // USBデバイスのタイプがMTP/PTPの場合は対象外。
                    continue;
                }
                // The method returns true on the first matching device. An empty device list, or
                // one with only MTP/PTP devices, gives false.
                if (0 < findThisUsbPolicy(usb, polTempList).Count)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion


        #region 登録済のUSB許可ポリシー(CSV)から、まだ登録されていないUSB許可ポリシーを取得します。
        /// <summary>
        /// 登録済のUSB許可ポリシー(CSV)から、まだ登録されていないUSB許可ポリシーを取得します。
        /// </summary>
        /// <param name="usbPolicyList"></param>
        /// <param name="csvPolicyList"></param>
        /// <returns></returns>
        private static List<BzMPDicDTKUSBList> findNewCsvPolicy(List<BzMPDicDTKUSBList> usbPolicyList, List<BzMPDicDTKUSBList> csvPolicyList)
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();
            List<BzMPDicDTKUSBList> newPolicyList = new List<BzMPDicDTKUSBList>();
            // With an empty CSV list, every policy is new. The caller still receives a fresh list,
            // not usbPolicyList itself.
            if (csvPolicyList.Count == 0)
            {
                NcLogger.Trace(method, "許可USB自動登録：中間ファイルに許可ポリシーが登録されていません。");
                newPolicyList.AddRange(usbPolicyList);
                return newPolicyList;
            }
            foreach (var usbPolicy in usbPolicyList)
            {
                // This is a set difference by isMatchValue that keeps input order. For example,
                // usb [A, B] against csv [B'], where B' matches B, yields [A].
                if (csvPolicyList.Exists(csvPol => csvPol.isMatchValue(usbPolicy)))
                {
                    // 取得結果の中に、新規検知USBと同一ポリシーを持つなら追加しない
                    NcLogger.Trace(method, "許可USB自動登録：許可ポリシー {0} は既に中間ファイルに登録されています。", usbPolicy.USBName);
                    continue;
                }
                newPolicyList.Add(usbPolicy);
            }
            return newPolicyList;
        }
        #endregion

        #region USBリストの読込んだデータからDataTable型のデータを作成
        /// <summary>
        /// CSVファイルが取得したUSBリスト(CSV)から、今回出力するDataTable型のデータを作成する。
        /// </summary>
        /// <param name="usbDeviceList"></param>
        /// <param name="lstUSBcsv"></param>
        /// <param name="lstAddUSBcsv"></param>
        /// <returns></returns>
        private static List<BzMPDicDTKUSBList> makeUsbListCsvData(List<UsbDeviceInfo> usbDeviceList, List<BzMPDicDTKUSBList> lstUSBcsv, List<BzMPDicDTKUSBList> lstAddUSBcsv)
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();
            // This is the same list object as lstUSBcsv, not a copy, so every Add and Remove below
            // also changes the caller's list.
            List<BzMPDicDTKUSBList> retUSBList = lstUSBcsv;
            foreach (var newUsbPol in lstAddUSBcsv)
            {
                NcLogger.Trace(method, "許可USB自動登録：許可ポリシー {0} を中間ファイルに出力します。", newUsbPol.USBName);
                // 出力するポリシーには、AutoRegistを「True」にセットする。
                newUsbPol.AutoRegist = true;
                // Because AutoRegist is set first, the entry just added is itself an eviction
                // candidate in later checks if no connected device matches it.
                retUSBList.Add(newUsbPol);

                // 中間ファイルに出力するポリシーの件数が100件を超えていないか確認する。　100件を超える場合は、自動登録で登録した中で古いポリシーを削除する。
                if (retUSBList.Count > 100)
                {
                    NcLogger.Information(method, "許可USB自動登録：許可ポリシーが100件超えるため登録が古いポリシーを削除します。");
                    //自動登録のポリシーのうち、現在接続されていないデバイスのポリシーで最も古いものを削除対象とする。
                    BzMPDicDTKUSBList delPolicy = null;
                    // The scan runs in list order, so "oldest" means the earliest position in the
                    // list. Entries with AutoRegist false are never considered for removal.
                    foreach (var policy in retUSBList)
                    {
                        if (policy.AutoRegist)
                        {
                            NcLogger.Trace(method, "許可USB自動登録：ポリシー({0})は自動登録されたポリシーです。", policy.USBName);
                            // An auto-registered entry that matches any currently connected device
                            // is kept, and the scan moves on to the next one.
                            if (!isThisUsbPolicy(policy, usbDeviceList))
                            {
                                delPolicy = policy;
                                break;
                            }
                            NcLogger.Trace(method, "許可USB自動登録：ポリシー({0})は現在接続されているデバイスのポリシーのため削除しません。", policy.USBName);
                        }
                    }
                    //削除対象があれば削除し、なければ処理を終える。
                    if (delPolicy != null)
                    {
                        NcLogger.Information(method, "許可USB自動登録：登録が古いポリシーを削除しました[{0}]。", delPolicy.USBName);
                        retUSBList.Remove(delPolicy);
                    }
                    else
                    {
                        // With no removable candidate, this break leaves the outer loop. The list
                        // is returned at 101 entries, and the remaining policies in lstAddUSBcsv
                        // are not added.
                        break;
                    }
                }
            }
            return retUSBList;
        }
        #endregion

        #region 自動登録したポリシー件数のメッセージを表示
        /// <summary>
        /// 100件を超えるとき、クライアントにメッセージを表示
        /// </summary>
        private static void dispUsbListOverMessage()
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();
            // DispMsg.exe is resolved through NcEnvironment.MakeProgramFilePath and receives its
            // options as a command-line string.
            string execPath = NcEnvironment.MakeProgramFilePath("DispMsg.exe");

            string strCaptionMessage = NcProperty.GetProperty("Product.Agent.Caption");

            string strMessage = string.Format(NcMessage.GetMessage("RUA-0395"));

            //メッセージの表示
            string strParam = string.Format(" /TITLE \"{0}\" /MSG \"{1}\" /ICON INFORMATION /BTNOK",
                                                    strCaptionMessage, strMessage);

            int nRet = 0;
            // The outcome is only logged. A failed launch neither throws nor changes anything for
            // the caller.
            if (CreateProcessAtActiveSession(execPath, strParam, false, out nRet))
            {
                NcLogger.Trace(method, "許可USB自動登録：100件超えメッセージの表示に成功。");
            }
            else
            {
                NcLogger.Error(method, "許可USB自動登録：100件超えメッセージの表示に失敗。結果：{0}", nRet);
            }
        }

        #endregion
#endregion

        /// <summary>
        /// USB接続時のメッセージ表示
        /// </summary>
        /// <param name="deviceList">接続したUSBデバイスリスト</param>
        /// <param name="messageCode">表示するメッセージのメッセージコード</param>
        /// <param name="messageIcon">アイコン種別</param>
        /// <param name="driveLetters">ドライブレター (null可)</param>
        /// <param name="isShowButton">OKボタンを表示するか</param>
        private static string dispPermitCurrentUsbDeviceMsg(List<UsbDeviceInfo> deviceList, string messageCode, string messageIcon, string driveLetters, bool isShowButton)
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();

            // 表示するメッセージに、USBドライブレター(「E:」「F:」etc)を付ける
            // メッセージ表示後に検知するドライブレターの数を特定するための文字列も付ける。
            string disp_msg = NcMessage.GetMessage(messageCode);
            // The RUA-0400 message is formatted with the drive-letter string and appended. An
            // empty string from getGetUsbDriveLetters skips this suffix.
            if (!string.IsNullOrEmpty(driveLetters))
            {
                disp_msg += NcMessage.GetMessage("RUA-0400", driveLetters);
            }

            // デバイスがあれば表示する
            string messageTitle = "";
            string commandParam = "";
            // With no devices, no window is launched and the returned title stays empty.
            if (deviceList.Count > 0)
            {
                // The title built next includes the current time to the second. It is returned to
                // the caller and is the key hidePermitCurrentUsbDeviceMsg passes to /CLOSE.
                string disp_path = NcEnvironment.MakeProgramFilePath("DispMsg.exe");

                //タイトル：製品名 日時
                messageTitle = string.Format("{0} {1}", NcProperty.GetProperty("Product.DisplayName"), DateUtil.GetCurrentDateTimeString("yyyy/MM/dd HH:mm:ss"));
                // With isShowButton true the window gets an OK button. Otherwise the message is
                // padded and launched with /MSGID instead of /BTNOK.
                if (isShowButton)
                {
                    //OKボタンを表示
                    commandParam = string.Format(" /TITLE \"{0}\" /MSG \"{1}\" /ICON {2} /BTNOK", messageTitle, disp_msg, messageIcon);
                }
                else
                {
                    //全角スペースを入力して閉じるボタンを隠します。
                    disp_msg = disp_msg + new string(' ', 15);
                    //"SCL00100": "情報",
                    commandParam = string.Format(" /TITLE \"{0}\" /MSG \"{1}\" /ICON {2} /MSGID SCL00100", messageTitle, disp_msg, messageIcon);
                }
                // nRet is filled by CreateProcessAtActiveSession and is used only in the failure
                // log.
                int nRet = 0;
                if (CreateProcessAtActiveSession(disp_path, commandParam, false, out nRet))
                {
                    NcLogger.Trace(method, "許可USB自動登録：USBデバイスを自動的に許可する際のメッセージ表示に成功(parameter={0})。", commandParam);
                }
                else
                {
                    NcLogger.Error(method, "許可USB自動登録：USBデバイスを自動的に許可する際のメッセージ表示に失敗(parameter={0})。結果：{1}", commandParam, nRet);
                    // The title is cleared on a failed launch, so a later
                    // hidePermitCurrentUsbDeviceMsg with this value does nothing.
                    messageTitle = "";
                }
            }

            // This one-second wait happens on every call, including when no window was launched.
            System.Threading.Thread.Sleep(1000);

            // The returned value is either the window title to close later or an empty string.
            return messageTitle;
        }

        /// <summary>
        /// Closes a window opened by dispPermitCurrentUsbDeviceMsg by launching DispMsg.exe again
        /// with /CLOSE and that window's exact title.
        /// </summary>
        private static void hidePermitCurrentUsbDeviceMsg(string messageTitle)
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();

            // An empty title means no window was opened or the launch failed, so nothing is
            // launched.
            if (!string.IsNullOrEmpty(messageTitle))
            {
                string disp_path = NcEnvironment.MakeProgramFilePath("DispMsg.exe");
                string commandParam = string.Format(" /CLOSE \"{0}\"", messageTitle);
                int nRet = 0;
                if (CreateProcessAtActiveSession(disp_path, commandParam, false, out nRet))
                {
                    NcLogger.Trace(method, "許可USB自動登録：USBデバイスを自動的に許可する際のメッセージを閉じる処理に成功(parameter={0})。", commandParam);
                }
                else
                {
                    NcLogger.Error(method, "許可USB自動登録：USBデバイスを自動的に許可する際のメッセージを閉じる処理に失敗(parameter={0})。結果：{1}", commandParam, nRet);
                }
            }

        }

        /// <summary>
        /// Builds a sorted, comma-joined list of drive letters, one per device, looked up by
        /// InstanceSerial. For example, devices on F: and E: give "E:,F:".
        /// </summary>
        private static string getGetUsbDriveLetters(List<UsbDeviceInfo> deviceList)
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();

            List<string> driveList = new List<string>();
            foreach (var device in deviceList)
            {
                string driveLetter = "";
                // Each device gets up to five lookups, waiting 500 ms between them, for at most
                // about two seconds of waiting per device.
                for (int i = 1; i <= 5; i++)
                {
                    driveLetter = DiskInformation.GetDriveLetter(device.InstanceSerial);
                    NcLogger.Trace(method, "許可USB自動登録：デバイスのシリアルNoからドライブレターの取得結果 InstanceSerial=[{0}] driveLetter=[{1}]", device.InstanceSerial, driveLetter);
                    if (!string.IsNullOrEmpty(driveLetter))
                    {
                        break;
                    }
                    else
                    {
                        // No sleep follows the fifth attempt, because the loop ends there.
                        if (i < 5)
                        {
                            System.Threading.Thread.Sleep(500);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(driveLetter))
                {
                    driveList.Add(driveLetter);
                }
                else
                {
                    NcLogger.Error(method, "許可USB自動登録：デバイスのシリアルNoからドライブレターの取得に失敗しました。DeviceInfo=[{0}] SerialNo=[{1}] InstanceSerial=[{2}]",
                                                                device.DeviceInfo, device.SerialNo, device.InstanceSerial);
                    // One unresolved device makes the whole result empty, even if other devices
                    // already resolved.
                    return "";
                }
            }
            // Sorting makes the string independent of device enumeration order.
            driveList.Sort();
            return string.Join(",", driveList.ToArray());
        }

#region アラート連携

        /// <summary>
        /// アラート情報を書き込む
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <param name="venderId">ベンダーID</param>
        /// <param name="productId">プロダクトID</param>
        /// <param name="serialNo">シリアルNO</param>
        /// <param name="productName">製品名</param>
        /// <param name="action">イベント内容</param>
        /// <param name="dateTime"></param>
        public static void WriteAlertInfo(string filePath, int venderId, int productId, string serialNo, string productName, UsbDeviceInfoWrapper.UsbAction action, string dateTime)
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "WriteAlertInfo() 開始 ファイルパス：{0}", filePath);

            // ファイルの存在確認、ファイルの作成
            try
            {
                // The parent directory is created first so that CreateFile below has somewhere to
                // create the file.
                string directoryPath = Path.GetDirectoryName(filePath);
                if (!FileUtil.ExistDirectory(directoryPath))
                {
                    FileUtil.CreateDirectory(directoryPath);
                }
                if (!FileUtil.ExistFile(filePath))
                {
                    FileUtil.CreateFile(filePath);

                    // Only a newly created file gets an Allow rule granting Everyone write access.
                    // An existing file keeps its current ACL.
                    FileSecurity security = System.IO.File.GetAccessControl(filePath);
                    FileSystemAccessRule rule = new FileSystemAccessRule("Everyone", FileSystemRights.Write, AccessControlType.Allow);
                    security.AddAccessRule(rule);
                    System.IO.File.SetAccessControl(filePath, security);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(method, "WriteAlertInfo() 設定ファイルの存在確認又は作成中に例外が発生。内容：{0}", ex.Message);
            }
            // Exceptions above are swallowed, so existence is checked again. Without the file, the
            // record is not written.
            if (!FileUtil.ExistFile(filePath))
            {
                NcLogger.Error(method, "WriteAlertInfo() 設定ファイルの作成に失敗したため終了。");
                return;
            }

            // データの書き込み
            try
            {
                // 完了の可否によらず、継続的に全文を最初から出力
                string fileData = string.Empty;
                // The whole file is read into memory, because the StreamWriter opened next
                // truncates the file before writing.
                using (var sr = new System.IO.StreamReader(filePath))
                {
                    fileData = sr.ReadToEnd();
                }

                // The file is rewritten as the old content plus the new record in one write.
                using (StreamWriter sw = new StreamWriter(filePath))
                {
                    StringBuilder sb = new StringBuilder();

                    // 先頭改行は、空データがあった場合に無駄な行が入ってしまうので、その対策
                    if (!string.IsNullOrEmpty(fileData))
                    {
                        // 既存データを出力
                        sb.Append(fileData);

                        // 改行
                        sb.Append(Environment.NewLine);
                    }

                    // The record has six fields: vendor ID, product ID, product name, serial
                    // number, action, date-time. RegistAlertInfo reads them back by this position.
                    NcLogger.Trace(method, "WriteAlertInfo() 書き込みデータ：{0},{1},{2},{3},{4},{5}", venderId, productId, productName, serialNo, action.ToString(), dateTime);
                    sb.Append(venderId);
                    sb.Append(",");

                    sb.Append(productId);
                    sb.Append(",");

                    // A comma inside productName, serialNo or dateTime changes the field count,
                    // and RegistAlertInfo does not send a line without exactly six fields.
                    sb.Append(productName);
                    sb.Append(",");

                    sb.Append(serialNo);
                    sb.Append(",");

                    sb.Append(action.ToString());
                    sb.Append(",");

                    sb.Append(dateTime);

                    sw.Write(sb);

                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                // Write failures are logged at Trace level with the exception. The record is not
                // retried.
                NcLogger.Trace(method, "WriteAlertInfo() 設定ファイルに対する操作中に例外発生。 詳細:{0}", ex.Message);
                NcLogger.WriteException(ex);
            }

            NcLogger.Trace(method, "WriteAlertInfo() 完了");
        }

        /// <summary>
        /// アラート情報をアラート登録し、登録に成功した分を設定ファイルから削除する
        /// </summary>
        /// <param name="o">設定ファイルのパス</param>
        public static void RegistAlertInfo(object o)
        {
            // If a previous run is still marked active, this call returns at once without reading
            // the file.
            if (_regist == true)
            {
                // 排他処理
                return;
            }

            _regist = true;

            var method = System.Reflection.MethodBase.GetCurrentMethod();

            // The argument is cast to string, so a non-string argument throws here.
            string filePath = (string)o;

            NcLogger.Trace(method, "RegistAlertInfo() 開始 ファイルパス：{0}", filePath);

            // 設定ファイルの有無確認、なければ作成
            try
            {
                string directoryPath = Path.GetDirectoryName(filePath);
                if (!FileUtil.ExistDirectory(directoryPath))
                {
                    FileUtil.CreateDirectory(directoryPath);
                }
                // An empty file is created when missing, so the read step below always has a file
                // to open.
                if (!FileUtil.ExistFile(filePath))
                {
                    FileUtil.CreateFile(filePath);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(method, "RegistAlertInfo() 設定ファイルの存在確認又は作成中に例外が発生。内容：{0}", ex.Message);
            }
            if (!FileUtil.ExistFile(filePath))
            {
                NcLogger.Error(method, "RegistAlertInfo() 設定ファイルの作成に失敗したため終了。");
                // The flag is cleared on every early return; otherwise later calls would always
                // exit at the first check.
                _regist = false;
                return;
            }

            // 設定ファイルに残っているアラート情報を取得
            List<string[]> alertInfoList = new List<string[]>();
            string str = string.Empty;
            try
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    while ((str = sr.ReadLine()) != null)
                    {
                        string[] param = str.Split(',');
                        // A line must split into exactly six fields. Other lines are only logged
                        // and never added to the removal list, so the rewrite below keeps them.
                        if (param.Length == 6)
                        {
                            alertInfoList.Add(param);
                        }
                        else
                        {
                            NcLogger.Information(method, "RegistAlertInfo() パラメータが不足しています。");
                        }
                    }

                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(method, "RegistAlertInfo() 設定ファイル読込み中に例外が発生。内容：{0}", ex.Message);
                NcLogger.WriteException(ex);
                _regist = false;
                return;
            }

            //   ・取得結果1件ずつ、以下の処理を行う
            //   ・改行ごとにアラートを送る
            List<string> registedAlertInfoList = new List<string>();
            if (alertInfoList.Count != 0)
            {
                foreach (string[] alertInfo in alertInfoList)
                {
                    // The fields are rejoined with commas to reproduce the exact line text. This
                    // text is matched later against each file line to decide what to delete.
                    string log = alertInfo[0] + "," + alertInfo[1] + "," + alertInfo[2] + "," + alertInfo[3] + "," + alertInfo[4] + "," + alertInfo[5];
                    // Note the argument order: index 3, the serial number, goes before index 2,
                    // the product name. A parse failure on an ID or the action throws into the
                    // catch, so that line is not marked for removal.
                    try
                    {
                        //   ・アラートを送る
                        if (AlertUSBDetectionBody(int.Parse(alertInfo[0]), int.Parse(alertInfo[1]), alertInfo[3], alertInfo[2],
                            EnumUtil.Parse<UsbDeviceInfoWrapper.UsbAction>(alertInfo[4]), alertInfo[5],
                            false))
                        {
                            NcLogger.Information(method, "RegistAlertInfo() USB検知のアラート登録に成功。エントリ：{0}", log);

                            // アラート登録に成功したものは、後で消す為のリストに入れる
                            registedAlertInfoList.Add(log);
                        }
                        else
                        {
                            NcLogger.Information(method, "RegistAlertInfo() USB検知のアラート登録に失敗。エントリ：{0}", log);

                            // アラート登録に失敗したものも、失敗原因がリトライで解消される可能性は低いので、後で消す為のリストに入れる
                            registedAlertInfoList.Add(log);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A line that threw stays out of registedAlertInfoList and so survives in
                        // the file for the next run.
                        NcLogger.Error(method, "RegistAlertInfo() アラート登録処理で例外が発生。内容：{0}", ex.Message);
                        NcLogger.WriteException(ex);
                    }
                }
            }

            // ここまで経過してファイルに残っているのは、登録に失敗したものなので、
            // ファイルを消して、登録に失敗したものだけに書き直す
            string bkData = string.Empty;
            try
            {
                // The file is read a second time, and each line is compared by exact text against
                // the removal list. Lines not in the list are collected in bkData.
                using (StreamReader sr = new StreamReader(filePath))
                {
                    // 失敗したエントリを一時的に退避させる
                    while ((str = sr.ReadLine()) != null)
                    {
                        bool isAlertRegist = false;
                        foreach (string isReq in registedAlertInfoList)
                        {
                            // Matching is by whole-line equality, so duplicate identical lines are
                            // all removed once their text is in the list.
                            if (str == isReq)
                            {
                                NcLogger.Information(method, "RegistAlertInfo() アラート登録成功済エントリのため、削除。エントリ：{0}", str);
                                isAlertRegist = true;
                            }
                        }
                        if (isAlertRegist == false)
                        {
                            NcLogger.Information(method, "RegistAlertInfo() アラート未登録エントリのため、残す。エントリ：{0}", str);
                            bkData += str;
                            bkData += Environment.NewLine;
                        }
                    }
                }

                // With nothing left to keep, the file is deleted. The next run recreates it empty
                // at the existence check.
                if (string.IsNullOrEmpty(bkData))
                {
                    // 全件正常終了なので空になったので、設定ファイルを削除
                    FileUtil.DeleteFile(filePath);
                }
                else
                {
                    // 退避させた失敗分のデータを元に戻す
                    using (StreamWriter sw = new StreamWriter(filePath))
                    {
                        sw.Write(bkData);
                        sw.Flush();
                        sw.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(method, "RegistAlertInfo() 設定ファイルからアラート登録成功エントリの削除処理中に例外が発生。内容：{0}", ex.Message);
                NcLogger.WriteException(ex);
            }

            // The flag is cleared only after the rewrite finishes, so overlapping calls are
            // skipped rather than queued.
            _regist = false;

            NcLogger.Trace(method, "RegistAlertInfo() 完了");
        }

#endregion

#region アラート連携

        /// <summary>
        /// サーバで指定されたファイルパスのアラートファイルに記述されたアラートを処理する。
        /// </summary>
        /// <param name="o">アラートファイルパス</param>
        public static void RegistAlertFile(object o)
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();

            // The monitor makes concurrent callers wait for their turn instead of being skipped.
            // The finally block releases it even if the body throws.
            Monitor.Enter(AlertFile);
            NcLogger.Debug(method, "RegistAlertFile() 排他制御開始。");
            try
            {
                RegistAlertFileBody(o);
            }
            finally
            {
                Monitor.Exit(AlertFile);
                NcLogger.Debug(method, "RegistAlertFile() 排他制御終了。");
            }
        }

        /// <summary>
        /// サーバで指定されたファイルパスのアラートファイルに記述されたアラートを処理する。
        /// </summary>
        /// <param name="o">アラートファイルパス</param>
        private static void RegistAlertFileBody(object o)
        {
            // Independently of the monitor, a run already marked active makes this call return
            // without touching the file.
            if (_alertRegist == true)
            {
                return;
            }

            _alertRegist = true;
            try
            {

            var method = System.Reflection.MethodBase.GetCurrentMethod();

            string alertFile = (string)o;

            // ファイルの存在確認
            if (!FileUtil.ExistFile(alertFile))
            {
                NcLogger.Error(method, "RegistAlertFile() 設定ファイルが存在しないため終了。");
                _alertRegist = false;

                return;
            }

            // 引き継ぎファイル(登録未完了のレコードが記述されている)
            string desData = string.Empty;

            string str = string.Empty;
            using (StreamReader sr = new StreamReader(alertFile))
            {
                // Lines are read until Peek reports end of stream. Each line is classified by its
                // comma-separated field count.
                while (sr.Peek() != -1)
                {
                    // 1行ずつ読み込む
                    str = sr.ReadLine();

                    // 行毎での,の分割数でアラート情報か判定する
                    string[] param = str.Split(',');
                    // Five-field records need the date in the exact format that NcCultureInfo
                    // returns for the system culture with the YMD2 and HMS patterns. A mismatch
                    // throws and the line is carried over.
                    if (param.Length == 5)
                    {
                        try
                        {
                            string dateTimeFormat = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.GetSystemCulture(), NcCultureInfo.DatePattern.YMD2, NcCultureInfo.TimePattern.HMS);
                            if (AlertDetectionBody(
                                param[0],
                                param[1],
                                EnumUtil.Parse<SendMeans>(param[2]),
                                EnumUtil.Parse<Kind>(param[3]),
                                DateTime.ParseExact(param[4], dateTimeFormat, null),
                                false))
                            {
                                // 登録成功したものは、引き継ぎファイルに記述しない
                                NcLogger.Information(method, "RegistAlertFile() アラート登録に成功。");
                                // A successfully registered line is not appended to desData, which
                                // removes it from the rewritten file.
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            NcLogger.Error(method, "RegistAlertFile() アラート登録処理で例外が発生。内容：{0}", ex.Message);
                        }

                        // 今回処理できなかった又は例外が発生したレコードは引き継ぐため、引き継ぎファイルに記述
                        desData += str;
                        // A line that returned false or threw is carried over unchanged for the
                        // next run.
                        desData += Environment.NewLine;

                        NcLogger.Debug(method, "RegistAlertFile() 引き継ぎデータ{0}", desData);
                        continue;
                    }
                    else if (param.Length == 9)
                    {
                        // Nine-field records use DateTime.Parse rather than an exact format, and
                        // pass four extra fields to the other AlertDetectionBody overload.
                        try
                        {
                            // ツール用アラート登録
                            if (AlertDetectionBody(
                                param[0],
                                param[1],
                                EnumUtil.Parse<SendMeans>(param[2]),
                                EnumUtil.Parse<Kind>(param[3]),
                                DateTime.Parse(param[4]),
                                param[5],
                                param[6],
                                param[7],
                                param[8],
                                false))
                            {
                                // 登録成功したものは、引き継ぎファイルに記述しない
                                NcLogger.Information(method, "RegistAlertFile() アラート登録に成功。");
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            NcLogger.Error(method, "RegistAlertFile() アラート登録処理で例外が発生。内容：{0}", ex.Message);
                        }

                        // 今回処理できなかった又は例外が発生したレコードは引き継ぐため、引き継ぎファイルに記述
                        desData += str;
                        desData += Environment.NewLine;

                        NcLogger.Debug(method, "RegistAlertFile() 引き継ぎデータ：{0}", desData);
                        continue;
                    }
                    // パラメータが一致しないものは登録しないので、破棄する
                    NcLogger.Information(method, "RegistAlertFile() アラート登録しないデータ。内容：{0}", str);
                }
            }

            // If every line was registered or discarded, the file is deleted instead of being
            // rewritten empty.
            if (string.IsNullOrEmpty(desData))
            {
                // 空データだったら、引き継ぎファイルを削除する。
                NcLogger.Information(method, "RegistAlertFile() 全データを破棄：{0}", desData);
                FileUtil.DeleteFile(alertFile);
            }
            else
            {
                // The writer truncates the file and then writes only the carried-over lines. Any
                // exception during this write is swallowed.
                using (var sw = new StreamWriter(alertFile))
                {
                    // 引き継ぎファイルを生成する。
                    try
                    {
                        NcLogger.Debug(method, "RegistAlertFile() 全引き継ぎデータ：{0}", desData);
                        sw.Write(desData);
                        sw.Flush();
                        sw.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            }
            finally
            {
                // The finally block clears the flag on every exit path, including exceptions
                // thrown from the reading loop.
                _alertRegist = false;
            }
        }

        /// <summary>
        /// セキュリティハコベ用ツールからのアラート登録
        /// </summary>
        /// <param name="registData">登録するデータ(0:日付(yyyyMMdd) 1:時刻(HHmmss) 2:データパート 3:エラーコード 4:イベント名 5:登録者PC名 6:予防メッセージ)</param>
        /// <returns>true:成功　false:失敗</returns>
        public static bool RegistAlertFileFromToolBody(
            Hashtable htErrKbn,
            List<string> registData)
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();

            // This fixed message code is always passed as the first argument to
            // AlertDetectionBody.
            const string BZ0240 = "RUA-7018";
            string kijunbi = registData[0];
            string jikoku = registData[1];
            string dataPart = registData[2];
            string errorCd = registData[3];
            string otherEventName = registData[4];
            // An empty or null PC name falls back to this machine's name.
            string registComputeName = String.IsNullOrEmpty(registData[5]) ? Environment.MachineName : registData[5];
            string strPreventMessage = registData[6];
            // The send means is always the enum value parsed from "1".
            string strSendMeans = "1";
            // The date string must have at least 8 characters (4+2+2) and the time at least 6
            // (2+2+2). Shorter input makes Substring throw, and the result is reassembled as
            // year/month/day hour:minute:second for DateTime.Parse.
            DateTime registDateTime = DateTime.Parse(string.Format("{0}/{1}/{2} {3}:{4}:{5}",
                kijunbi.Substring(0, 4), kijunbi.Substring(4, 2), kijunbi.Substring(6, 2),
                jikoku.Substring(0, 2), jikoku.Substring(2, 2), jikoku.Substring(4, 2)));
            string strEventCode = string.Empty;
            // An event name missing from htErrKbn leaves an empty code, which is then passed to
            // EnumUtil.Parse for Kind.
            if (htErrKbn.ContainsKey(otherEventName))
            {
                strEventCode  = (string)htErrKbn[otherEventName];
            }
            // This call passes true as the last argument, whereas both replay paths in
            // RegistAlertFileBody pass false.
            if (AlertDetectionBody(
                BZ0240,
                strPreventMessage,
                EnumUtil.Parse<SendMeans>(strSendMeans),
                EnumUtil.Parse<Kind>(strEventCode),
                registDateTime,
                dataPart,
                errorCd,
                otherEventName,
                registComputeName,
                true))
            {
                NcLogger.Information(method, "RegistAlertFileFromTool() アラート登録に成功。");
                // The boolean reports only the result of AlertDetectionBody. Exceptions from
                // parsing propagate to the caller.
                return true;
            }
            else
            {
                NcLogger.Error(method, "RegistAlertFileFromTool() アラート登録に失敗。");
                return false;
            }      
        }
        #endregion
    }
}
