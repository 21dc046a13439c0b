/*
 * Collects the USB devices attached to the machine from two sources and merges them.
 * GetDeviceInfoByC walks every host controller, root hub and nested hub port through MPUSBData and
 * records vendor ID, product ID and serial number for each connected device. The two body methods
 * pair each WMI controller-device entry with those records by instance-ID text, append the merged
 * records to lists the caller supplies, and set disk and CD-ROM entities aside in a second list.
 * retryGetDeviceInfo wraps a device fetch in a temporary DTK policy change: when MTP devices are
 * restricted it writes an allowing policy, waits for DTK to take it, refetches until every MTP/PTP
 * device has a serial, then writes the restriction back and waits again. Retry counts come from
 * the registry, with fallback values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Melvato.Common;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ManagePolicy.Data;
using Melvato.BzProduct.Functional.ManagePolicy.Common;
using Melvato.Util;
using Melvato.Util.Wmi;


namespace Melvato.BzProduct.Functional.ManagePolicy
{
    /// <summary>
    /// 操作ログ用のユーティリティクラス
    /// </summary>
    public static class MPUtil
    {
        /// <summary>
        /// <para>コンピュータに接続されているデバイスの情報を取得する。</para>
        /// <para>ポリシーによるディスク操作・アクセス制限の解除(クリア)は行わず、リストを取得する</para>
        /// </summary>
        /// 
        /// <param name="RetryTimes">取得回数 このプロパティは廃止</param>
        /// <param name="RetryInterval">リトライ間隔 このプロパティは廃止</param>
        /// <returns>USB接続機器情報</returns>
        public static List<UsbDeviceInfo> GetDeviceInfo(int RetryTimes, int RetryInterval, bool getMtpPtp)
        {
            // The list comes straight from MPUSBDataByDtk with the MTP/PTP choice passed through,
            // and a null result becomes an empty list, so callers never receive null.
            List<UsbDeviceInfo> storInfo = MPUSBDataByDtk.GetUsbDevicesList(getMtpPtp);
            if (storInfo == null)
            {
                return new List<UsbDeviceInfo>();
            }
            return storInfo;
        }
        /// <summary>
        /// <para>コンピュータに接続されているデバイスの情報を取得する。</para>
        /// <para>ポリシーによるディスク操作・アクセス制限の解除(クリア)は行わず、リストを取得する</para>
        /// </summary>
        /// 
        /// <returns>USB接続機器情報</returns>
        public static List<UsbDeviceInfo> GetDeviceInfo()
        {
            // Delegates to the three-argument overload with getMtpPtp false, so MTP/PTP devices
            // are left out.
            return GetDeviceInfo(0, 0, false);
        }

        /// <summary>
        /// コンピュータに接続されているデバイスの情報を取得する
		/// 
		/// ICNG用
        /// </summary>
        /// <param name="storInfo">USB接続機器リスト退避先</param>
        /// <param name="diskInfo">デバイス接続機器リスト退避先</param>
        /// <param name="FindEmptyData">処理終了時に値見つからず(空データ)があればtrue、なければfalse</param>
        /// <param name="getMtpPtp">MTP/PTPデバイスを取得するかどうか</param>
        /// <returns>成功:true、失敗:false</returns>
        public static bool GetDeviceInfoBody(List<UsbDeviceInfo> storInfo, List<Win32_PnPEntity> diskInfo, out bool FindEmptyData, bool getMtpPtp)
        {
            // The method appends to storInfo and diskInfo without clearing them first, so the
            // caller owns both lists and any entries already in them remain.
            MethodBase targetMethod = System.Reflection.MethodBase.GetCurrentMethod();
		    // The flag starts false and becomes true only when a USB-class WMI entry has no
		    // matching record from GetDeviceInfoByC.
		    FindEmptyData = false;

            //C言語での取得情報を取得する。
		    List<UsbDeviceInfo> storInfo_C = GetDeviceInfoByC();
            // GetDeviceInfoByC returns a list on every path, so this check guards only the count
            // log, and the RemoveAll that follows runs in every case.
            if (storInfo_C != null)
            {
                NcLogger.Information(targetMethod, "GetDeviceInfoBody() WMIで取得件数:{0}", storInfo_C.Count);
            }
            // InstanceIdがnullを除外する
            storInfo_C.RemoveAll(element => string.IsNullOrEmpty(element.InstanceId));

            // Each controller-device association is examined once. An entry with a null
            // association, a null PnP entity or a null Service is skipped before any matching is
            // attempted.
            foreach (Win32_USBControllerDevice device in USBControllerDeviceInformation.Iterate())
            {
                //コントローラとデバイスの関係情報
                if (device == null)
                {
                    continue;
                }
                if (device.Win32PnPEntity == null)
                {
                    continue;
                }
                if (device.Win32PnPEntity.Service == null)
                {
                    continue;
                }
                NcLogger.Information(targetMethod, "GetDeviceInfoBody() WMIで取得した情報：Service={0}, PNPDeviceID={1}, Name={2}"
                                , device.Win32PnPEntity.Service, device.Win32PnPEntity.PNPDeviceID, device.Win32PnPEntity.Name);

                // These five services are the USB-side entries that need vendor, product and
                // serial data. Every other service skips this block and falls through to the disk
                // check below.
                if (device.Win32PnPEntity.Service.Equals("usbstor", StringComparison.OrdinalIgnoreCase)
                 || device.Win32PnPEntity.Service.Equals("WUDFWpdMtp", StringComparison.OrdinalIgnoreCase)
				 || device.Win32PnPEntity.Service.Equals("WUDFRd", StringComparison.OrdinalIgnoreCase)
				 || device.Win32PnPEntity.Service.Equals("usbscan", StringComparison.OrdinalIgnoreCase)
				 || device.Win32PnPEntity.Service.Equals("usbccgp", StringComparison.OrdinalIgnoreCase))
				{
					try
					{
                        UsbDeviceInfo target = new UsbDeviceInfo();
						List<UsbDeviceInfo> target_C = null;
						// The match is a substring test on the second backslash segment of the
						// record's instance ID. For example, the record
						// "USB\VID_1234&PID_ABCD\SN01" yields "VID_1234&PID_ABCD", and a
						// PNPDeviceID of "USB\VID_1234&PID_ABCD&MI_00\7&2F&0&1" contains it, so
						// that record is kept. A record with no backslash throws here, which the
						// catch below turns into a false return.
						target_C = storInfo_C.FindAll(element => device.Win32PnPEntity.PNPDeviceID.Contains(element.InstanceId.Split('\\')[1]));
						//32GB以上のUSBメモリはVIDとPIDとシリアル番号が取れない(カーネルからのUSBリクエストが異常応答されたと思われる。)
						//機器の上から14(8+6)文字分で取れたIDでバス経由で取れたIDを含んでいれば対象とする。
	                    if (target_C != null && target_C.Count > 0)
						{
							// An exact instance-ID match is preferred. When two records share the
							// same VID/PID segment, for example two identical sticks behind hubs,
							// index 0 is used.
							int targetIndex = target_C.FindIndex(element => device.Win32PnPEntity.PNPDeviceID == element.InstanceId);
							// instanse idが見つからない場合は、多重USBハブ挿し時は判別しないで最初の一つに設定する
							if( targetIndex < 0 ) targetIndex = 0;
							target.DeviceInfo = device.Win32PnPEntity.Name;
							// ProductName is filled from the WMI name only when the agent
							// component is running. Otherwise it keeps whatever the UsbDeviceInfo
							// constructor left there.
							if (NcManager.IsRunAgentComponent == true) target.ProductName = device.Win32PnPEntity.Name;
							target.ProductId = target_C[targetIndex].ProductId;
							target.VenderId = target_C[targetIndex].VenderId;
							// InstanceId comes from WMI rather than from the matched record, so
							// later lookups by instance ID follow the WMI spelling.
							target.InstanceId = device.Win32PnPEntity.PNPDeviceID;
							target.SerialNo = target_C[targetIndex].SerialNo;
							// The third segment of the PNPDeviceID becomes InstanceSerial, so
							// "USB\VID_1234&PID_ABCD\SN01" gives "SN01". A PNPDeviceID with fewer
							// than three segments throws, and the scan ends with false.
							target.InstanceSerial = device.Win32PnPEntity.PNPDeviceID.Split('\\')[2];
							// The first segment of the matched record's instance ID is used, for
							// example "USB". For the four non-usbstor services it is replaced just
							// below.
							target.DeviceType = target_C[targetIndex].InstanceId.Split('\\')[0];
                            if (device.Win32PnPEntity.Service.Equals("WUDFWpdMtp", StringComparison.OrdinalIgnoreCase) 
                                || device.Win32PnPEntity.Service.Equals("WUDFRd", StringComparison.OrdinalIgnoreCase) 
                                || device.Win32PnPEntity.Service.Equals("usbscan", StringComparison.OrdinalIgnoreCase)
                                || device.Win32PnPEntity.Service.Equals("usbccgp", StringComparison.OrdinalIgnoreCase))
                            {
                                // All four of these services are reported under the single MTP/PTP
                                // type string from MPDefines. checkMtpDevice relies on that string
                                // when it tests for serials.
                                target.DeviceType = MPDefines.GetUsbDeviceMtpPtp();
                                if (getMtpPtp == false)
                                {
                                    NcLogger.Information(targetMethod, "GetDeviceInfoBody() MTP/PTPデバイス取得フラグがfalseのため無視 : VendorName={0}, VenderId={1}, ProductName={2}, ProductId={3}, SerialNo={4}, DeviceInfo={5}, DeviceType={6}, InstanceId={7}, InstanceSerial={8}"
                                                    , target.VenderName, target.VenderId, target.ProductName, target.ProductId, target.SerialNo
                                                    , target.DeviceInfo, target.DeviceType, target.InstanceId, target.InstanceSerial);
                                    // Skipping here leaves this device out of storInfo without
                                    // setting FindEmptyData. Because the service is not disk or
                                    // cdrom, jumping past the disk check loses nothing.
                                    continue;
                                }
                            }

							// Only devices with at least one matching record reach this point, so
							// every entry in storInfo carries IDs taken from the hub walk.
							storInfo.Add(target);
							NcLogger.Information(targetMethod, "GetDeviceInfoBody() storInfoに追加 : VendorName={0}, VenderId={1}, ProductName={2}, ProductId={3}, SerialNo={4}, DeviceInfo={5}, DeviceType={6}, InstanceId={7}, InstanceSerial={8}"
                                                    , target.VenderName, target.VenderId, target.ProductName, target.ProductId, target.SerialNo
                                                    , target.DeviceInfo, target.DeviceType, target.InstanceId, target.InstanceSerial);
						}
						else
						{
                            NcLogger.Information(targetMethod, "GetDeviceInfoBody() インスタンスID「{0}」に対応するIOCTLの情報がありません", device.Win32PnPEntity.PNPDeviceID);
							// The device is left out of storInfo, but the scan continues. Callers
							// learn about the gap only through this flag.
							FindEmptyData = true;
						}
					}
		            catch (Exception ex)
		            {
                        // ここはキャッチしない。問題あるのでPLC-1440を返して終わりにする。
                        NcLogger.Error(targetMethod, NcMessage.GetMessage("PLC-1440", ex.Message));
                        NcLogger.Error(ex);
                        // Any exception raised while pairing ends the whole scan with false, for
                        // example a null PNPDeviceID or an instance ID with too few segments.
                        // Entries already appended to storInfo and diskInfo stay in those lists.
                        return false;
                    }
                }

				//リムーバブルデバイスかハードディスクデバイスの場合
				if (device.Win32PnPEntity.Service.Equals("disk", StringComparison.OrdinalIgnoreCase) || device.Win32PnPEntity.Service.Equals("cdrom", StringComparison.OrdinalIgnoreCase))
				{
					// The WMI entity itself is stored, not a UsbDeviceInfo, so disk and CD-ROM
					// entries keep all their WMI properties for the caller.
					diskInfo.Add(device.Win32PnPEntity);
                    NcLogger.Debug(targetMethod, "GetDeviceInfoBody() diskInfoに退避：Service={0}, PNPDeviceID={1}, Name={2}"
                                    , device.Win32PnPEntity.Service, device.Win32PnPEntity.PNPDeviceID, device.Win32PnPEntity.Name);
				}
			}
		
			// The method returns true even when FindEmptyData is set, so callers must check both
			// the result and the flag.
			return true;
        }

        /// <summary>
        /// <para>コンピュータに接続されているデバイスの情報を取得する。</para>
        /// <para>ポリシーによるディスク操作・アクセス制限の解除(クリア)は行わず、リストを取得する</para>
		///　機器操作用
        /// </summary>
        /// 
        /// <param name="RetryTimes">取得回数 このプロパティは廃止</param>
        /// <param name="RetryInterval">リトライ間隔 このプロパティは廃止</param>
        /// <returns>USB接続機器情報</returns>
        public static List<UsbDeviceInfo> GetDeviceInfoSelect(int RetryTimes, int RetryInterval, bool getMtpPtp)
        {
            // Same behaviour as GetDeviceInfo: the MPUSBDataByDtk list, with null turned into an
            // empty list. retryGetDeviceInfo uses this overload for its refetches.
            List<UsbDeviceInfo> storInfo = MPUSBDataByDtk.GetUsbDevicesList(getMtpPtp);
            if (storInfo == null)
            {
                return new List<UsbDeviceInfo>();
            }
            return storInfo;
        }

        /// <summary>
        /// コンピュータに接続されているデバイスの情報を取得する
        /// 
		/// 機器操作ログ用
        /// </summary>
        /// <param name="storInfo">USB接続機器リスト退避先</param>
        /// <param name="diskInfo">デバイス接続機器リスト退避先</param>
        /// <param name="FindEmptyData">処理終了時に値見つからず(空データ)があればtrue、なければfalse</param>
        /// <param name="getMtpPtp">MTP/PTPデバイスを取得するかどうか</param>
        /// <returns>成功:true、失敗:false</returns>
        public static bool GetDeviceInfoBodySelect(List<UsbDeviceInfo> storInfo, List<Win32_PnPEntity> diskInfo, out bool FindEmptyData, bool getMtpPtp)
        {
            // The pairing, filtering and failure rules match GetDeviceInfoBody exactly. Only the
            // enumeration source below differs.
            MethodBase targetMethod = System.Reflection.MethodBase.GetCurrentMethod();
		    FindEmptyData = false;

            //C言語での取得情報を取得する。
		    List<UsbDeviceInfo> storInfo_C = GetDeviceInfoByC();
            if (storInfo_C != null)
            {
                NcLogger.Information(targetMethod, "GetDeviceInfoBodySelect() WMIで取得件数:{0}", storInfo_C.Count);
            }
            // InstanceIdがnullを除外する
            storInfo_C.RemoveAll(element => string.IsNullOrEmpty(element.InstanceId));

            // IterateSelect supplies the controller-device associations here, where the other body
            // method uses Iterate.
            foreach (Win32_USBControllerDevice device in USBControllerDeviceInformation.IterateSelect())
            {
                //コントローラとデバイスの関係情報
                if (device == null)
                {
                    continue;
                }
                if (device.Win32PnPEntity == null)
                {
                    continue;
                }
                if (device.Win32PnPEntity.Service == null)
                {
                    continue;
                }
                NcLogger.Information(targetMethod, "GetDeviceInfoBodySelect() WMIで取得した情報：Service={0}, PNPDeviceID={1}, Name={2}"
                                , device.Win32PnPEntity.Service, device.Win32PnPEntity.PNPDeviceID, device.Win32PnPEntity.Name);

                if (device.Win32PnPEntity.Service.Equals("usbstor", StringComparison.OrdinalIgnoreCase)
                    || device.Win32PnPEntity.Service.Equals("WUDFWpdMtp", StringComparison.OrdinalIgnoreCase)
				    || device.Win32PnPEntity.Service.Equals("WUDFRd", StringComparison.OrdinalIgnoreCase)	
				    || device.Win32PnPEntity.Service.Equals("usbscan", StringComparison.OrdinalIgnoreCase)
				    || device.Win32PnPEntity.Service.Equals("usbccgp", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        UsbDeviceInfo target = new UsbDeviceInfo();
                        List<UsbDeviceInfo> target_C = null;
                        // The same substring match on the record's second instance-ID segment
                        // applies here. A record without a backslash throws, and the method
                        // returns false.
                        target_C = storInfo_C.FindAll(element => device.Win32PnPEntity.PNPDeviceID.Contains(element.InstanceId.Split('\\')[1]));
						//32GB以上のUSBメモリはVIDとPIDとシリアル番号が取れない(カーネルからのUSBリクエストが異常応答されたと思われる。)
						//機器の上から14(8+6)文字分で取れたIDでバス経由で取れたIDを含んでいれば対象とする。
						if (target_C != null && target_C.Count > 0)
						{
							// An exact instance-ID match wins, and index 0 is used when no exact
							// match exists.
							int targetIndex = target_C.FindIndex(element => device.Win32PnPEntity.PNPDeviceID == element.InstanceId);
							// instanse idが見つからない場合は、多重USBハブ挿し時は判別しないで最初の一つに設定する
							if( targetIndex < 0 ) targetIndex = 0;
							target.DeviceInfo = device.Win32PnPEntity.Name;
							if (NcManager.IsRunAgentComponent == true) target.ProductName = device.Win32PnPEntity.Name;
							target.ProductId = target_C[targetIndex].ProductId;
							target.VenderId = target_C[targetIndex].VenderId;
							target.InstanceId = device.Win32PnPEntity.PNPDeviceID;
							target.SerialNo = target_C[targetIndex].SerialNo;
							target.InstanceSerial = device.Win32PnPEntity.PNPDeviceID.Split('\\')[2];
							target.DeviceType = target_C[targetIndex].InstanceId.Split('\\')[0];
                            if (device.Win32PnPEntity.Service.Equals("WUDFWpdMtp", StringComparison.OrdinalIgnoreCase) 
                                || device.Win32PnPEntity.Service.Equals("WUDFRd", StringComparison.OrdinalIgnoreCase) 
                                || device.Win32PnPEntity.Service.Equals("usbscan", StringComparison.OrdinalIgnoreCase)
                                || device.Win32PnPEntity.Service.Equals("usbccgp", StringComparison.OrdinalIgnoreCase))
                            {
                                target.DeviceType = MPDefines.GetUsbDeviceMtpPtp();
                                if (getMtpPtp == false)
                                {
                                    NcLogger.Information(targetMethod, "GetDeviceInfoBodySelect() MTP/PTPデバイス取得フラグがfalseのため無視 : VendorName={0}, VenderId={1}, ProductName={2}, ProductId={3}, SerialNo={4}, DeviceInfo={5}, DeviceType={6}, InstanceId={7}, InstanceSerial={8}"
                                                    , target.VenderName, target.VenderId, target.ProductName, target.ProductId, target.SerialNo
                                                    , target.DeviceInfo, target.DeviceType, target.InstanceId, target.InstanceSerial);
                                    continue;
                                }
                            }

							// Only entries that have a matching hub-walk record and pass the
							// MTP/PTP flag test are appended.
							storInfo.Add(target);
							NcLogger.Information(targetMethod, "GetDeviceInfoBodySelect() storInfoに追加 : VendorName={0}, VenderId={1}, ProductName={2}, ProductId={3}, SerialNo={4}, DeviceInfo={5}, DeviceType={6}, InstanceId={7}, InstanceSerial={8}"
                                                    , target.VenderName, target.VenderId, target.ProductName, target.ProductId, target.SerialNo
                                                    , target.DeviceInfo, target.DeviceType, target.InstanceId, target.InstanceSerial);
						}
						else
						{
                            // The device is omitted, and the flag tells the caller that at least
                            // one entry lacked hub data.
                            NcLogger.Information(targetMethod, "GetDeviceInfoBodySelect() インスタンスID「{0}」に対応するIOCTLの情報がありません", device.Win32PnPEntity.PNPDeviceID);
							FindEmptyData = true;
						}
		            }
		            catch (Exception ex)
		            {
                        // ここはキャッチしない。問題あるのでPLC-1440を返して終わりにする。
                        NcLogger.Error(targetMethod, NcMessage.GetMessage("PLC-1440", ex.Message));
                        NcLogger.Error(ex);
                        // As in the other body method, an exception aborts the scan with false and
                        // leaves any partial results in the caller's lists.
                        return false;
                    }
                }

				//リムーバブルデバイスかハードディスクデバイスの場合
				if (device.Win32PnPEntity.Service.Equals("disk", StringComparison.OrdinalIgnoreCase) || device.Win32PnPEntity.Service.Equals("cdrom", StringComparison.OrdinalIgnoreCase))
				{
					// Disk and CD-ROM entities are collected whether or not any USB record matched
					// them.
					diskInfo.Add(device.Win32PnPEntity);
                    NcLogger.Debug(targetMethod, "GetDeviceInfoBodySelect() diskInfoに退避：Service={0}, PNPDeviceID={1}, Name={2}"
                                    , device.Win32PnPEntity.Service, device.Win32PnPEntity.PNPDeviceID, device.Win32PnPEntity.Name);

				}
            }
			// The method returns true even when FindEmptyData was set during the scan.
			return true;
        }

        /// <summary>
        /// USBホストコントローラからUSB機器情報を取得する
        /// </summary>
        /// <returns>USB機器情報リスト</returns>
        public static List<UsbDeviceInfo> GetDeviceInfoByC()
        {
            // Builds a flat list of every device found by walking each host controller's root hub
            // and, recursively, every downstream hub.
            MethodBase method = MethodBase.GetCurrentMethod();
            Stopwatch watch = new Stopwatch();
            List<UsbDeviceInfo> list = new List<UsbDeviceInfo>();
            // The elapsed time logged just below covers only the GetHostControllers call, because
            // the log reads it immediately afterwards.
            watch.Start();
            ReadOnlyCollection<MPUSBData.USBController> hostControllers = MPUSBData.GetHostControllers();
            if (hostControllers != null)
            {
                NcLogger.Information(method, "GetDeviceInfoByC() USBホストコントローラーの件数:{0} 処理時間:{1}", hostControllers.Count, watch.Elapsed.ToString());
            }
            else
            {
                NcLogger.Information(method, "GetDeviceInfoByC() USBホストコントローラーの件数:{0} 処理時間:{1}", "[取得できず]", watch.Elapsed.ToString());
                // When no controllers can be read, the empty list is returned, so callers never
                // see null from this method.
                return list;
            }
            foreach (MPUSBData.USBController c in hostControllers)
            {
                // Every controller is expected to supply a root hub, because the hub's properties
                // are read for the trace log without a null check.
                MPUSBData.USBHub hub = c.GetRootHub();
                NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "GetDeviceInfoByC() [RootHubData]PortCount:{0} / DevicePath:{1} / DriverKey:{2} / Name:{3} / InstanceID:{4} / IsBusPowered={5} / IsRootHub={6} / Manufacturer:{7} / Product:{8} / SerialNumber:{9}",
                               hub.PortCount, hub.DevicePath, hub.DriverKey, hub.Name, hub.InstanceID, hub.IsBusPowered, hub.IsRootHub, hub.Manufacturer, hub.Product, hub.SerialNumber);
                ReadOnlyCollection<MPUSBData.USBPort> ports = hub.GetPorts();
                foreach (MPUSBData.USBPort port in ports)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "GetDeviceInfoByC() [RootPortData]PortNumber:{0} / HubDevicePath:{1} / Status:{2} / Speed:{3} / IsDeviceConnected:{4} / IsHub:{5}",
                                     port.PortNumber, port.HubDevicePath, port.Status, port.Speed, port.IsDeviceConnected, port.IsHub);
                    // Each root port is passed to GetHubInfo with its own IsHub flag. That call
                    // either descends into a hub or records a device, adding every found device to
                    // the shared list.
                    GetHubInfo(ref list, port, port.IsHub);
                }
            }
            // The order follows the walk: controller, then port, then depth-first through nested
            // hubs.
            return list;
        }

        /// <summary>
        /// DTKAPIを取得したポートの情報よりハブ情報を取得しリストに格納し、
        /// 再帰的に実行しポート情報を出力する。
        /// </summary>
        /// <param name="list">格納先リスト</param>
        /// <param name="portInfo">ポート情報</param>
        /// <param name="hubFlg">ハブフラグ</param>
        private static bool GetHubInfo(ref List<UsbDeviceInfo> list, MPUSBData.USBPort portInfo, bool hubFlg)
        {
            // A null port is ignored. This method returns false on every path, and the calls shown
            // discard the value.
            if (portInfo == null)
            {
                return false;
            }
            else
            {
                // A port that leads to a hub is expanded port by port, and each child port
                // recurses with its own IsHub flag. The recursion depth therefore follows the
                // physical hub chain.
                if (hubFlg)
                {
                    // The hub object is used for the trace log without a null check, so GetHub is
                    // expected to return one for any port flagged as a hub.
                    MPUSBData.USBHub hub = portInfo.GetHub();
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "GetHubInfo() [HubData]PortCount:{0} / DevicePath:{1} / DriverKey:{2} / Name:{3} / InstanceID:{4} / IsBusPowered:{5} / IsRootHub:{6} / Manufacturer:{7} / Product:{8} / SerialNumber:{9}",
                                           hub.PortCount, hub.DevicePath, hub.DriverKey, hub.Name, hub.InstanceID, hub.IsBusPowered, hub.IsRootHub, hub.Manufacturer, hub.Product, hub.SerialNumber, portInfo.HubDevicePath);
                    ReadOnlyCollection<MPUSBData.USBPort> ports = hub.GetPorts();
                    foreach (MPUSBData.USBPort port in ports)
                    {
                        NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "GetHubInfo() [PortData]PortNumber:{0} / HubDevicePath:{1} / Status:{2} / Speed:{3} / IsDeviceConnected:{4} / IsHub:{5}",
                                       port.PortNumber, port.HubDevicePath, port.Status, port.Speed, port.IsDeviceConnected, port.IsHub, hub.Name);
                        //再起実行
                        GetHubInfo(ref list, port, port.IsHub);
                    }
                }
                else
                {
                    // A port with no attached device returns null here and adds nothing to the
                    // list.
                    MPUSBData.USBDevice deviceInfo = portInfo.GetDevice();
                    if (deviceInfo != null)
                    {
                        // The descriptor's vendor and product IDs are cast to int. The first
                        // instance-ID segment and the full instance ID are both stored, so the
                        // body methods can split the latter again when matching.
                        UsbDeviceInfo retDeviceInfo = new UsbDeviceInfo(deviceInfo.Manufacturer, (int)deviceInfo.DeviceDescriptor.idVendor, deviceInfo.Product, (int)deviceInfo.DeviceDescriptor.idProduct,
                                                                        deviceInfo.SerialNumber, deviceInfo.DeviceName, deviceInfo.InstanceID.Split('\\')[0], deviceInfo.InstanceID, deviceInfo.DriverKey);
                        // The first instance-ID segment decides the type with a case-sensitive
                        // comparison. "USB\VID_1234&PID_ABCD\SN01" gives "USB", while any other
                        // prefix gives the PC card type string from MPDefines.
                        retDeviceInfo.DeviceType = deviceInfo.InstanceID.Split('\\')[0] == "USB" ? "USB" : MPDefines.GetUsbDevicePcCard();
                        NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "GetHubInfo() [USBData]VenderName:{0} / VenderId:{1} / ProductName:{2} / ProductId:{3} / SerialNo:{4} / DeviceInfo:{5} / DeviceType:{6} / InstanceID : {7} / DriverKey : {8}"
                                                                                                                     , deviceInfo.Manufacturer, deviceInfo.DeviceDescriptor.idVendor, deviceInfo.Product, deviceInfo.DeviceDescriptor.idProduct, deviceInfo.SerialNumber, deviceInfo.DeviceName, deviceInfo.InstanceID.Split('\\')[0], deviceInfo.InstanceID, deviceInfo.DriverKey);
                        // The device is appended to the caller's list through the ref parameter,
                        // so results from every recursion level end up in that one list.
                        list.Add(retDeviceInfo);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 端末に接続されているデバイスのリストより、MTPデバイスのシリアル番号が取得できていることをチェックする
        /// </summary>
        /// <param name="devList">対象デバイスリスト</param>
        /// <returns>MTPデバイスのシリアル番号が取得できていればtrue、できていなければfalse</returns>
        public static bool checkMtpDevice(List<UsbDeviceInfo> devList)
        {
            // 呼出元メソッド取得
            MethodBase targetMethod = System.Reflection.MethodBase.GetCurrentMethod();

            // Returns false when any device typed as MTP/PTP has no usable serial.
            // retryGetDeviceInfo uses this to decide whether to fetch again.
            NcLogger.Trace(targetMethod, "端末に接続されているデバイスの一覧をチェックします。");

            // The type string is read once and compared with each entry by ordinal equality, so
            // devices typed "USB" or as PC cards are never checked.
            string mtpStr = MPDefines.GetUsbDeviceMtpPtp();

            bool ret = true;
            // The loop does not stop at the first failure, so every device without a serial is
            // logged. An empty list returns true.
            foreach (UsbDeviceInfo usbInfo in devList)
            {
                // 接続されているデバイスがMTPの場合
                if (usbInfo.DeviceType == mtpStr)
                {
                    // シリアルＮｏがとれていない場合
                    if (StringUtil.IsNull(usbInfo.SerialNo) || usbInfo.SerialNo.Equals("0"))
                    {
                        // A serial of "0" is treated the same as a missing one.
                        NcLogger.Information(targetMethod, "端末に接続されているMTPデバイスのシリアルＮｏが取得できませんでした。 VendorName={0}, VenderId={1}, ProductName={2}, ProductId={3}, SerialNo={4}, DeviceInfo={5}, DeviceType={6}, InstanceId={7}, InstanceSerial={8}"
                                                , usbInfo.VenderName, usbInfo.VenderId, usbInfo.ProductName, usbInfo.ProductId, usbInfo.SerialNo
                                                , usbInfo.DeviceInfo, usbInfo.DeviceType, usbInfo.InstanceId, usbInfo.InstanceSerial);
                        // A single failing device is enough to make the result false.
                        ret = false;
                    }
                }
            }

            return ret;
        }
 
        //PCカード情報を取得する
        public static List<UsbDeviceInfo> RetryGetPcCardInfo()
        {
            // Returns the PC card list from MPUSBDataByDtk, with null turned into an empty list.
            List<UsbDeviceInfo> devInfo = MPUSBDataByDtk.GetPcCardDevicesList();
            if (devInfo == null)
            {
                return new List<UsbDeviceInfo>();
            }

            return devInfo;
        }

        /// <summary>
        /// 端末に接続されているデバイスの一覧をDTKAPIより取得し、MTPデバイスのシリアル番号が取得できていることをチェックする。
        /// MTPデバイスのシリアル番号が取得できていない場合は制限がかかっている可能性があるため、一時的に制限を解除しデバイス一覧を再取得する。
        /// 
        /// 機器操作ログ用（WMI取得/C言語取得/GetDeviceInfoBodySelectの修正対応）
        /// </summary>
        /// <param name="dtkCtrl">retryGetDeviceInfo()のパラメータをそのまま設定すること</param>
        /// <param name="devList">retryGetDeviceInfo()のパラメータをそのまま設定すること</param>
        /// <param name="errorMsgCd">エラー時のメッセージコード</param>
        /// <returns>端末に接続されているデバイスの一覧、一覧を取得できなかった場合は空の配列</returns>
        public static List<UsbDeviceInfo> retryGetDeviceInfo(IDTKPolicyControl dtkCtrl, List<UsbDeviceInfo> devList, out string errorMsgCd)
        {
            // 呼出元メソッド取得
            MethodBase targetMethod = System.Reflection.MethodBase.GetCurrentMethod();
            // timeWatch times the whole call, and subWatch is reset and restarted to time each
            // phase separately.
            Stopwatch timeWatch = new Stopwatch();
            Stopwatch subWatch = new Stopwatch();
            timeWatch.Reset();
            timeWatch.Start();

            // An empty code means success. PLC-1441 is the only code this method sets.
            errorMsgCd = "";                    // エラーメッセージコード
            bool retryResult = false;           // 再取得の結果
            // The registry value WpdRetryCount, default 20, sets how many one-second polls wait
            // for DTK to take the policy file. It is used both after allowing MTP devices and
            // after restoring the restriction.
            int retryCount = getWpdRetryCount();       // リトライ回数
            // The registry value WpdMaxCount, default 1, sets how many device fetches are tried
            // while waiting for MTP serials.
            int maxCount = getWpdMaxCount();    // デバイス一覧の再取得が失敗した際の再試行回数
            // The policy is changed, and later restored, only when this flag becomes true.
            bool limitFlg = false;              // MTPデバイスの操作制限フラグ

            NcLogger.Information(targetMethod, "retryGetDeviceInfo() MTPデバイスの操作・利用制限のチェック開始");
            subWatch.Start();
            //////////////////////////////////
            // MTPデバイスの操作制限のチェック
            //////////////////////////////////

            // エージェントがインストールされているか
            // エージェントの状態を見てポリシー設定の変更の有無を決める
            if (BzEnvironment.isAgentInstalled() == true)
            {
                NcLogger.Trace(targetMethod, "retryGetDeviceInfo() エージェントがインストールされています。");

                // DTKがインストールされているか
                if (BzEnvironment.ValidSkipRestrictionAgentFixation() == true)
                {
                    NcLogger.Trace(targetMethod, "retryGetDeviceInfo() DTKがインストールされています。");

                    // BzAgentのプロセスが存在するかを確認
                    if (BzEnvironment.isExistsAgentService() == true)
                    {
                        NcLogger.Trace(targetMethod, "retryGetDeviceInfo() BzAgentのプロセスが存在します。");

                        // GetDTKPolicyDat fills these two values by reference, and only the
                        // combination checked below sets limitFlg.
                        int ctrl = 0;
                        int status = 0;
                        bool result;

                        //// ポリシー設定を取得
                        result = dtkCtrl.GetDTKPolicyDat(ref ctrl, ref status);
                        // If reading the policy fails, limitFlg stays false and the method goes
                        // straight to fetching, with no policy change.
                        if (result == true)
                        {
                            if (ctrl == 2 && status == 1)
                            {
                                // ポリシー設定がMTPデバイスの操作を制限するの場合
                                // IsAllowedクラスから取得するMTPデバイスのシリアル番号が正しい値が取得できない場合があるため
                                // 一時的にポリシー設定を許可する設定値で更新する必要がある為、limitFlg変数の値を変更する
                                limitFlg = true;
                            }
                        }
                        //// ポリシー設定を取得 ここまで
                    }
                    else
                    {
                        NcLogger.Error(targetMethod, "retryGetDeviceInfo() BzAgentのプロセスが存在しません。");
                        errorMsgCd = "PLC-1441";
                        // When the agent service is missing, nothing is fetched and the caller's
                        // list comes back unchanged, along with PLC-1441.
                        return devList;
                    }
                }
                else
                {
                    NcLogger.Trace(targetMethod, "retryGetDeviceInfo() DTKがインストールされていません。");
                }
            }
            else
            {
                NcLogger.Trace(targetMethod, "retryGetDeviceInfo() エージェントがインストールされていません。");
            }

            subWatch.Stop();
            NcLogger.Information(targetMethod, "retryGetDeviceInfo() MTPデバイスの操作・利用制限:{0} 処理ク時間:{1}", (limitFlg == true ? "制限あり" : "制限なし"), subWatch.Elapsed.ToString());

            //////////////////////////////////
            // MTPデバイスの操作制限のチェック ここまで
            //////////////////////////////////


            // MTPデバイスの操作制限があり、利用制限がかかっている場合は、一時的に利用制限をかけない設定でMTPデバイス情報を取得する。
            if (limitFlg == true)
            {
                subWatch.Reset();
                subWatch.Start();
                NcLogger.Information(targetMethod, "retryGetDeviceInfo() 強制的にMTPデバイスを許可します。");
                // 一時的にMTPデバイスの情報を取得できるようにする
                if (dtkCtrl.MakeDTKPolicyDat(true) == false)
                {
                    // Writing the allowing policy failed, so the restricting value is written back
                    // before giving up.
                    NcLogger.Error(targetMethod, "retryGetDeviceInfo() 強制的にMTPデバイスを許可する処理に失敗しました。");

                    NcLogger.Information(targetMethod, "retryGetDeviceInfo() 強制的にMTPデバイスを許可する処理に失敗したためMTPデバイスの制限を元のポリシー設定値に戻します。");
                    // MTPデバイスの制限を元の設定値に戻す(エージェント助言)
                    if (dtkCtrl.MakeDTKPolicyDat(false) == false)
                    {
                        NcLogger.Error(targetMethod, "retryGetDeviceInfo() MTPデバイスの制限を元のポリシー設定値に戻す処理に失敗しました。");
                    }
                    errorMsgCd = "PLC-1441";
                    // The method returns before any fetch, so the caller's list comes back
                    // unchanged.
                    return devList;
                }
                // Polls once per second, so the default of 20 allows about 20 seconds. If the file
                // is still present after the last poll, the loop ends and fetching goes ahead
                // anyway. A registry failure inside existDtkPolcyFile reports false, which ends
                // the loop on the first pass.
                for (int i = 1; i <= retryCount; i++)
                {
                    // DTK連携ファイルが無くなっていればDTKが読み込み済み
                    if (existDtkPolcyFile() == false)
                    {
                        subWatch.Stop();
                        NcLogger.Information(targetMethod,
                            "retryGetDeviceInfo() 強制的にMTPデバイスを許可しました。{0}/{1}回目 処理時間:{2}", i, retryCount, subWatch.Elapsed.ToString());
                        break;
                    }

                    // DTK連携ファイルがまだ存在する場合
                    NcLogger.Trace(targetMethod
                        , "retryGetDeviceInfo() DTKが連携ファイルを読み込んでいないため再試行します。{0}/{1}回目", i, retryCount);
                    System.Threading.Thread.Sleep(1000);
                }
                // This one-second pause runs after the polling whether or not the file
                // disappeared.
                System.Threading.Thread.Sleep(1000);
            }

            // With the default maxCount of 1 there is a single fetch and no sleep. With 3 there
            // are up to three fetches, one second apart. A value of zero or less skips fetching
            // entirely, returns the caller's list and logs the failure below.
            for (int i = 1; i <= maxCount; i++)
            {
                subWatch.Reset();
                subWatch.Start();
                // USB一覧の再取得
                // デバイス操作用
                NcLogger.Information(targetMethod, "retryGetDeviceInfo() USBデバイスの一覧を取得します。{0}/{1}回目", i, maxCount);
                // Each pass replaces devList and always includes MTP/PTP devices. The last list
                // fetched is returned even if it still fails the serial check.
                devList = MPUtil.GetDeviceInfoSelect(0, 0, true);
                subWatch.Stop();
                NcLogger.Information(targetMethod, "retryGetDeviceInfo() MTPデバイス情報取得時間:{0}", subWatch.Elapsed.ToString());
                subWatch.Reset();
                subWatch.Start();
                //////////////////////////////////
                // デバイスリストのチェック
                //////////////////////////////////
                NcLogger.Trace(targetMethod, "retryGetDeviceInfo() 取得したUSBデバイスの一覧をチェックします。{0}/{1}回目", i, maxCount);
                // 画面に表示されているデバイスがMTPの場合
                // MTPデバイスのシリアルＮｏを取得できるかどうか
                if (checkMtpDevice(devList) == true)
                {
                    subWatch.Stop();
                    NcLogger.Information(targetMethod, "retryGetDeviceInfo() MTPデバイス情報一覧チェック時間:{0}", subWatch.Elapsed.ToString());
                    // Success ends the loop early, leaving the policy restore below as the next
                    // step.
                    retryResult = true;
                    break;
                }

                NcLogger.Trace(targetMethod, "retryGetDeviceInfo() 取得したUSBデバイスの一覧にシリアルＮｏが含まれていないため再試行します。{0}/{1}回目", i, maxCount);

                // 最終回は制限を戻す処理が必要なので一旦リトライ処理を終了する
                if (i >= maxCount)
                {
                    // Breaking here instead of sleeping avoids a needless one-second wait before
                    // the policy restore.
                    break;
                }

                System.Threading.Thread.Sleep(1000);

                //////////////////////////////////
                // デバイスリストのチェック ここまで
                //////////////////////////////////
            }

            // 指定回数行っても制限がかかっている場合はエラーとする。
            if (retryResult == false)
            {
                // A failed serial check is only logged. errorMsgCd is not set for it, and the last
                // list fetched is still returned.
                NcLogger.Error(targetMethod, "retryGetDeviceInfo() USBデバイスの一覧を取得しましたがMTPデバイスのシリアルＮｏが取得できませんでした。");
            }

            // MTPデバイスの操作制限があり、利用制限がかかっていない設定でMTPデバイス情報を取得した場合は、ポリシーを戻す。
            if (limitFlg == true)
            {
                subWatch.Reset();
                subWatch.Start();
                // DTKポリシー 強制的な戻し
                NcLogger.Information(targetMethod, "retryGetDeviceInfo() 強制的に許可したMTPデバイスの制限を元のポリシー設定値に戻します。");
                // The restore is attempted whenever limitFlg was set, regardless of whether the
                // fetch loop succeeded.
                if (dtkCtrl.MakeDTKPolicyDat(false) == false)
                {
                    NcLogger.Error(targetMethod, "retryGetDeviceInfo() 強制的に許可したMTPデバイスの制限を元のポリシー設定値に戻す処理に失敗しました(Agent通信)。");

                    // MTPデバイスの制限を元の設定値に戻す(エージェント助言)
                    if (dtkCtrl.MakeDTKPolicyDat(false) == false)
                    {
                        // Both restore writes failed. The code is recorded, and the method goes on
                        // to poll and return the list.
                        NcLogger.Error(targetMethod, "retryGetDeviceInfo() MTPデバイスの制限を元のポリシー設定値に戻す処理に失敗しました。");
                    }
                    // ここではポリシー設定を戻してもリターンしない
                    errorMsgCd = "PLC-1441";
                }
                // retryResult now tracks whether DTK took the restore file. Its fetch outcome has
                // already been logged above.
                retryResult = false;

                // Polling works as it did after the allow step, up to retryCount one-second
                // checks, and a registry failure counts as the file being taken.
                for (int i = 1; i <= retryCount; i++)
                {
                    // DTK連携ファイルが無くなっていればDTKが読み込み済み
                    if (existDtkPolcyFile() == false)
                    {
                        subWatch.Stop();
                        NcLogger.Information(targetMethod, 
                            "retryGetDeviceInfo() 強制的に許可したMTPデバイスの制限を元のポリシー設定値に戻しました。 {0}/{1}回目 処理時間:{2}", 
                            i, retryCount, subWatch.Elapsed.ToString());
                        // The file disappeared, so DTK is treated as having loaded the restored
                        // policy.
                        retryResult = true;
                        break;
                    }

                    // DTK連携ファイルがまだ存在する場合
                    NcLogger.Trace(targetMethod
                        , "retryGetDeviceInfo() DTKが連携ファイルを読み込んでいないため再試行します。{0}/{1}回目", i, retryCount);
                    System.Threading.Thread.Sleep(1000);
                }
                if (retryResult == false)
                {
                    NcLogger.Error(targetMethod, "retryGetDeviceInfo() 強制的に許可したMTPデバイスの制限を元のポリシー設定値に戻す処理に失敗しました。");
                }
            }

            timeWatch.Stop();
            NcLogger.Information(targetMethod, "retryGetDeviceInfo() USBデバイス一覧の取得終了 処理時間:{0}", timeWatch.Elapsed.ToString());

            // devList holds the last fetch when any fetch ran, or the caller's original list
            // otherwise. The caller must read errorMsgCd separately.
            return devList;
        }

        // DTK機能の連携タイミング否判定の材料になる情報

        // 対象のレジストリの確認
        // WPD制御に関するレジストリ値の取得
        // 取得できない場合は該当機能を使用していない可能性があるため既定値を取得する
        private static int getWpdRetryCount()
        {
            // Reads WpdRetryCount as a DWORD from the application's HKLM key. If the read throws,
            // for example because the value is missing, the fallback of 20 is used.
            int ret = 20;
            try
            {
                ret = (int)RegistryUtil.GetDword(
                        RegistryUtil.Hkey.L_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "WpdRetryCount");
            }
            catch (Exception)
            {
                ret = 20;
            }
            return ret;
        }

        /// <summary>
        /// Reads WpdMaxCount the same way, falling back to 1 when the read throws.
        /// </summary>
        private static int getWpdMaxCount()
        {
            int ret = 1;
            try
            {
                ret = (int)RegistryUtil.GetDword(
                        RegistryUtil.Hkey.L_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "WpdMaxCount");
            }
            catch (Exception)
            {
                ret = 1;
            }
            return ret;
        }

        /// <summary>
        /// Returns true while DTK's policy data file still sits in DTK's log directory. Both the
        /// registry key and the entry name are looked up through NcPolicy paths.
        /// </summary>
        private static bool existDtkPolcyFile()
        {
            string logDir = "";
            try
            {
                logDir = RegistryUtil.GetString(RegistryUtil.Hkey.L_MACHINE,
                    NcPolicy.GetValue("/DTK/Agent/ProductInfo/Registry/Key/Service"),
                    NcPolicy.GetValue("/DTK/Agent/ProductInfo/Registry/Entry/LogDirectory"));
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "existDtkPolcyFile() DTKのインストール情報が見つからない。例外：{0}", ex.Message);
                // A registry failure returns false, which both polling loops in retryGetDeviceInfo
                // treat as the file having been taken.
                return false;
            }

            // The fixed file name is joined to the directory read from the registry, and only its
            // presence is tested.
            logDir = Path.Combine(logDir, "SWCT_CTPOLICYDATA.DAT");
            return File.Exists(logDir);
        }
    }
}
