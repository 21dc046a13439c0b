/*
 * Collects attached USB and PC card devices through the native BzUsbDevicesCollector.dll and turns
 * its text output into UsbDeviceInfo lists. Each public method fills a StringBuilder of 1024*1024
 * characters through its P/Invoke entry, returns null on any nonzero status, and otherwise hands
 * the text to a parser. The text is INI-like: a [top] section with Num=count, then sections
 * [data0], [data1], ... of key=value lines, which ReadDataFromBuffer extracts one value at a time.
 * The USB path maps type codes to display labels and can drop MTP/PTP entries, while the PC card
 * path fixes the type to the localized PC card label and leaves the instance fields empty.
 */
using Melvato.BzProduct.Functional.ManagePolicy.Common;
using Melvato.Common;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Melvato.BzProduct.Functional.ManagePolicy.Data
{
    /// <summary>
    /// USBデバイスデータ管理クラス(DTK版)
    /// </summary>
    public class MPUSBDataByDtk
    {
        #region "DLLコールメソッド定義"

        /// <summary>
        /// USB装置情報取得ライブラリの取得が成功
        /// </summary>
        public const int BZUSB_ERR_SUCCESS        =  0;
        /// <summary>
        /// USB装置情報取得ライブラリ取得が失敗
        /// </summary>
        public const int BZUSB_ERR_DLL_FAIL       =  1;
        /// <summary>
        /// USB装置情報一覧作成の失敗
        /// </summary>
        public const int BZUSB_ERR_LISTING_FAIL   =  2;
        /// <summary>
        /// USB装置情報一覧のコピー調達のバッファが足らない
        /// </summary>
        public const int BZUSB_ERR_BUFFER_FAIL    =  3;

        /// <summary>
        /// 取得したデバイスタイプを表す値
        /// https://docs.microsoft.com/en-us/windows-hardware/drivers/install/guid-devinterface-portableworkingset
        /// </summary>
        public const string DATA_VALUE_DEVICE_TYPE_USB      = "0";
        /// <summary>
        /// 取得したデバイスタイプを表す値
        /// https://docs.microsoft.com/en-us/windows-hardware/drivers/install/guid-devinterface-portableworkingset
        /// </summary>
        public const string DATA_VALUE_DEVICE_TYPE_PC_CARD  = "1";
        /// <summary>
        /// 取得したデバイスタイプを表す値
        /// https://docs.microsoft.com/en-us/windows-hardware/drivers/install/guid-devinterface-portableworkingset
        /// </summary>
        public const string DATA_VALUE_DEVICE_TYPE_MTP_PTP  = "2";

        /// <summary>
        /// USBを取得するDLLのインポート
        /// </summary>
        [DllImport("BzUsbDevicesCollector.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false)]
        private static extern int GetUsbDevicesList([MarshalAs(UnmanagedType.LPWStr)]StringBuilder data, uint dataBufferSize);

        /// <summary>
        /// PCカードを取得するDLLのインポート
        /// </summary>
        [DllImport("BzUsbDevicesCollector.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false)]
        private static extern int GetPcCardDevicesList([MarshalAs(UnmanagedType.LPWStr)] StringBuilder data, uint dataBufferSize);

        #endregion

        #region "USBデータ取得処理群"

        /// <summary>
        /// USBデバイス情報一覧を取得する
        /// </summary>
        /// <param name="getMtpPtp">MTP、PTPデバイスを取得MTP、PTP以外はfalse固定となる</param>
        /// <returns>USBデバイス情報一覧</returns>
        public static List<UsbDeviceInfo> GetUsbDevicesList(bool getMtpPtp)
        {
            // The same 1024*1024 value is both the StringBuilder capacity and the size passed to
            // the DLL, so the native side is told it may write as many characters as the builder
            // holds.
            MethodBase mb = MethodInfo.GetCurrentMethod();

            // データバッファのサイズ 1MB
            uint dataBufferSize = 1024 * 1024;

            // データバッファを用意
            StringBuilder data = new StringBuilder((int)dataBufferSize);

            // DLL呼び出し
            int ret = GetUsbDevicesList(data, dataBufferSize);
            // Any status other than BZUSB_ERR_SUCCESS, whether a DLL, listing or buffer failure,
            // yields null rather than an empty list, so callers must check for null.
            if (ret != BZUSB_ERR_SUCCESS)
            {
                NcLogger.Error(mb, "GetUsbDevicesList() USBデバイス情報一覧の取得に失敗しました ret = {0}", ret);
                return null;
            }

            // StringBuilderをstringにしてしまう
            string buffer = data.ToString();
            // The raw text is logged before parsing, so it stays on record even if parsing throws.
            NcLogger.Trace(mb, "GetUsbDevicesList Buffer = {0}", buffer);

            // 文字列からUSBデバイス情報一覧へ変換
            List<UsbDeviceInfo> usbInfo = ToUsbDevicesList(buffer);
            // With getMtpPtp false, entries are dropped by comparing their DeviceType with the
            // localized MTP/PTP label; this matches only because ToDeviceTypeString built that
            // label with the same MPDefines call and system locale.
            if (getMtpPtp == false)
            {
                // デバイスタイプがMTP、PTPの情報をリストから削除する
                NcLogger.Trace(mb, "GetUsbDevicesList getMtpPtp = true");
                string mtpPtpType = MPDefines.GetUsbDeviceMtpPtp();
                usbInfo.RemoveAll((info) =>
                {
                    // USB entries carry the literal "USB" and entries with unrecognised codes
                    // carry "", so neither is removed here.
                    if (info.DeviceType == mtpPtpType)
                    {
                        // MTP/PTPデバイスを取得するフラグが false のため無視
                        NcLogger.Information(mb,
                            "GetUsbDevicesList() MTP/PTPデバイス取得フラグがfalseのため無視 : VendorName={0}, VenderId={1}, ProductName={2}, ProductId={3}, SerialNo={4}, DeviceInfo={5}, DeviceType={6}, InstanceId={7}, InstanceSerial={8}",
                            info.VenderName, info.VenderId, info.ProductName, info.ProductId, info.SerialNo, info.DeviceInfo, info.DeviceType, info.InstanceId, info.InstanceSerial);
                        return true;
                    }
                    return false;
                });
            }
            return usbInfo;
        }

        /// <summary>
        /// DLLから取得したデバイスタイプのコードを文字列に変換する
        /// </summary>
        /// <param name="deviceTypeCode">DLLから取得したデバイスタイプのコード</param>
        /// <returns>デバイスタイプ文字列</returns>
        private static string ToDeviceTypeString(string deviceTypeCode)
        {
            // Codes arrive as text from the DeviceType key: "0" gives the fixed "USB", "2" gives
            // the localized MTP/PTP label, and every other value, "1" included, is logged and
            // becomes an empty string; PC card entries get their type in ToPcCardDevicesList
            // instead.
            switch (deviceTypeCode)
            {
                case DATA_VALUE_DEVICE_TYPE_USB:
                    return "USB";
                case DATA_VALUE_DEVICE_TYPE_MTP_PTP:
                    return MPDefines.GetUsbDeviceMtpPtp();
                default:
                    {
                        MethodBase mb = MethodInfo.GetCurrentMethod();
                        NcLogger.Error(mb, "ToDeviceType No such code = {0}", deviceTypeCode);
                        break;
                    }
            }
            return "";
        }

        /// <summary>
        /// バッファのUSBデバイス情報を変換して返す
        /// </summary>
        /// <param name="buffer">バッファのUSBデバイス情報</param>
        /// <returns>USBデバイス情報</returns>
        private static List<UsbDeviceInfo> ToUsbDevicesList(string buffer)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();

            string str;
            // The count in [top] decides how many data sections are read; a missing section or key
            // leaves str empty, which int.Parse rejects with a FormatException, as it does any
            // non-numeric text.
            ReadDataFromBuffer(buffer, "top", "Num", out str);
            int num = int.Parse(str);

            List<UsbDeviceInfo> usbInfo = new List<UsbDeviceInfo>();
            for (int i = 0; i < num; i++)
            {
                UsbDeviceInfo deviceInfo = new UsbDeviceInfo();

                // Sections are addressed by zero-based index, so Num=2 reads [data0] and [data1];
                // a section absent within that range gives empty text fields and a FormatException
                // at the first int.Parse.
                string sec = string.Format("data{0}", i);

                // VenderName
                ReadDataFromBuffer(buffer, sec, "VenderName", out str);
                deviceInfo.VenderName = str;

                // VenderId
                ReadDataFromBuffer(buffer, sec, "VenderId", out str);
                // The ID arrives as decimal text; ConvertUShortToShort turns values above 0x7FFF
                // into the negative number a signed 16-bit value would hold.
                deviceInfo.VenderId = ConvertUShortToShort(int.Parse(str));

                // ProductName
                ReadDataFromBuffer(buffer, sec, "ProductName", out str);
                deviceInfo.ProductName = str;

                // ProductId
                ReadDataFromBuffer(buffer, sec, "ProductId", out str);
                deviceInfo.ProductId = ConvertUShortToShort(int.Parse(str));

                // SerialNo
                ReadDataFromBuffer(buffer, sec, "SerialNo", out str);
                deviceInfo.SerialNo = str;

                // DeviceInfo
                ReadDataFromBuffer(buffer, sec, "DeviceInfo", out str);
                deviceInfo.DeviceInfo = str;

                // DeviceType
                ReadDataFromBuffer(buffer, sec, "DeviceType", out str);
                // The display label, not the raw code, is stored, and that label is what the
                // MTP/PTP filter in GetUsbDevicesList compares against.
                deviceInfo.DeviceType = ToDeviceTypeString(str);

                // InstanceId
                ReadDataFromBuffer(buffer, sec, "InstanceId", out str);
                // InstanceSerial below is the third backslash-separated segment of InstanceId,
                // e.g. "USB\A\B" gives "B"; an empty InstanceId gives an empty serial, and a
                // non-empty one needs at least two backslashes.
                deviceInfo.InstanceId = str;

                // InstanceSerial
                deviceInfo.InstanceSerial = string.IsNullOrEmpty(deviceInfo.InstanceId) ? string.Empty : deviceInfo.InstanceId.Split('\\')[2];

                NcLogger.Information(mb,
                    "ToUsbDevicesList() 取得したUSB : VendorName={0}, VenderId={1}, ProductName={2}, ProductId={3}, SerialNo={4}, DeviceInfo={5}, DeviceType={6}, InstanceId={7}, InstanceSerial={8}",
                    deviceInfo.VenderName, deviceInfo.VenderId, deviceInfo.ProductName, deviceInfo.ProductId, deviceInfo.SerialNo, deviceInfo.DeviceInfo, deviceInfo.DeviceType, deviceInfo.InstanceId, deviceInfo.InstanceSerial);

                usbInfo.Add(deviceInfo);
            }
            // The result is never null here; with Num=0 it is an empty list.
            return usbInfo;
        }

        /// <summary>
        /// ベンダーIDとプロダクトIDを数値変換する
        /// USBメモリのベンダーIDとプロダクトIDの最上位のビットを符号ビットと解釈されちゃうため、その対応をした処理となっている。
        /// 動作確認に使用したUSBはUSB3.1 Gen1のMicroUSB Type-AのTranscendの「TS16GJFV70Z-S」。
        /// 実験の結果符号が省略されたものになっていた。
        /// </summary>
        /// <param name="value">uint16の数値</param>
        /// <returns>符号付きint16の数</returns>
        private static int ConvertUShortToShort(int value)
        {
            // Shortの最大の値 32767
            if(value > 0x7FFF)
            {
                // マイナスに変換
                return value | -0x10000;
            }
            // Values up to 0x7FFF pass unchanged; larger ones get the upper bits set, e.g. 0x8564
            // (34148) | -0x10000 gives -31388, the same bits read as a signed 16-bit number.
            return value;
        }

        /// <summary>
        /// PCカードデバイス情報一覧を取得する
        /// </summary>
        /// <returns>USBデバイス情報一覧</returns>
        public static List<UsbDeviceInfo> GetPcCardDevicesList()
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();

            // データバッファのサイズ 1MB
            uint dataBufferSize = 1024 * 1024;

            // データバッファを用意
            StringBuilder data = new StringBuilder((int)dataBufferSize);

            // DLL呼び出し
            int ret = GetPcCardDevicesList(data, dataBufferSize);
            // Same contract as the USB path: a nonzero status returns null.
            if (ret != BZUSB_ERR_SUCCESS)
            {
                NcLogger.Error(mb, "GetPcCardDevicesList() PCカード情報一覧の取得に失敗しました ret = {0}", ret);
                return null;
            }

            // StringBuilderをstringにしてしまう
            string buffer = data.ToString();
            NcLogger.Trace(mb, "GetPcCardDevicesList Buffer = {0}", buffer);

            // 文字列からPCカードデバイス情報一覧へ変換
            List<UsbDeviceInfo> usbInfo = ToPcCardDevicesList(buffer);
            // Unlike the USB path there is no type filtering; every section counted by Num is
            // returned.
            return usbInfo;
        }

        /// <summary>
        /// バッファのPCカードデバイス情報を変換して返す
        /// </summary>
        /// <param name="buffer">バッファのUSBデバイス情報</param>
        /// <returns>USBデバイス情報</returns>
        private static List<UsbDeviceInfo> ToPcCardDevicesList(string buffer)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();

            string str;
            ReadDataFromBuffer(buffer, "top", "Num", out str);
            int num = int.Parse(str);

            List<UsbDeviceInfo> usbInfo = new List<UsbDeviceInfo>();
            for (int i = 0; i < num; i++)
            {
                UsbDeviceInfo deviceInfo = new UsbDeviceInfo();

                string sec = string.Format("data{0}", i);

                // VenderName
                ReadDataFromBuffer(buffer, sec, "VenderName", out str);
                deviceInfo.VenderName = str;

                // VenderId
                ReadDataFromBuffer(buffer, sec, "VenderId", out str);
                // PC card IDs are parsed with plain int.Parse, without the sign conversion applied
                // to USB IDs, so 34148 stays 34148.
                deviceInfo.VenderId = int.Parse(str);

                // ProductName
                ReadDataFromBuffer(buffer, sec, "ProductName", out str);
                deviceInfo.ProductName = str;

                // ProductId
                ReadDataFromBuffer(buffer, sec, "ProductId", out str);
                deviceInfo.ProductId = int.Parse(str);

                // SerialNo
                ReadDataFromBuffer(buffer, sec, "SerialNo", out str);
                deviceInfo.SerialNo = str;

                // DeviceInfo
                ReadDataFromBuffer(buffer, sec, "DeviceInfo", out str);
                deviceInfo.DeviceInfo = str;

                // DeviceType
                deviceInfo.DeviceType = MPDefines.GetUsbDevicePcCard();

                // InstanceId
                deviceInfo.InstanceId = string.Empty;

                // InstanceSerial
                deviceInfo.InstanceSerial = string.Empty;

                NcLogger.Information(mb,
                    "ToPcCardDevicesList() 取得したPCカード : VendorName={0}, VenderId={1}, ProductName={2}, ProductId={3}, SerialNo={4}, DeviceInfo={5}, DeviceType={6}, InstanceId={7}, InstanceSerial={8}",
                    deviceInfo.VenderName, deviceInfo.VenderId, deviceInfo.ProductName, deviceInfo.ProductId, deviceInfo.SerialNo, deviceInfo.DeviceInfo, deviceInfo.DeviceType, deviceInfo.InstanceId, deviceInfo.InstanceSerial);

                // Each PC card entry carries the localized PC card label as its type and empty
                // InstanceId and InstanceSerial, set without reading the buffer.
                usbInfo.Add(deviceInfo);
            }
            return usbInfo;
        }

        /// <summary>
        /// 文字列バッファから指定したセクション、キーのデータを取得する
        /// </summary>
        /// <param name="buffer">文字列バッファ</param>
        /// <param name="sec">取得するセクション</param>
        /// <param name="key">取得するキー</param>
        /// <param name="data">取得したデータ(見つからない場合は空文字)</param>
        /// <returns>常に0</returns>
        private static int ReadDataFromBuffer(string buffer, string sec, string key, out string data)
        {
            // data starts empty so every early return hands "" to the caller; the result is always
            // BZUSB_ERR_SUCCESS, so a missing section or key shows up only as that empty string.
            data = string.Empty;

            // セクションを含むか調べる
            string str = string.Format("[{0}]\n", sec);
            // The header must be "[sec]" followed directly by "\n", and the match ignores case
            // under the current culture.
            int pos = buffer.ToString().IndexOf(str, StringComparison.CurrentCultureIgnoreCase);
            if (pos == -1)
            {
                return BZUSB_ERR_SUCCESS;
            }

            // セクションの中身を取得する
            int startPos = pos + str.Length;
            //                         v-- 表記の[として認識するように
            str = "\n[";
            // The section ends where a following line starts with "[", or at the buffer's end; the
            // +1 keeps that newline, so the last key still ends in "\n", e.g.
            // "[top]\nNum=1\n[data0]\n..." gives secData "Num=1\n".
            int endPos = buffer.IndexOf(str, startPos);
            string secData = (endPos == -1) ? buffer.Substring(startPos) : buffer.Substring(startPos, endPos - startPos + 1);

            // キーのデータを取得する
            str = string.Format("{0}=", key);
            // The first occurrence of "key=" in the section text is used, again ignoring case.
            pos = secData.IndexOf(str, StringComparison.CurrentCultureIgnoreCase);
            if (pos == -1)
            {
                return BZUSB_ERR_SUCCESS;
            }

            startPos = pos + str.Length;
            str = "\n";
            // The value runs to the next "\n" or to the end of the section, e.g. "VenderId=1234\n"
            // yields "1234"; a "\r" before the newline would remain in the value.
            endPos = secData.IndexOf(str, startPos);
            data = (endPos == -1) ? secData.Substring(startPos) : secData.Substring(startPos, endPos - startPos);

            return BZUSB_ERR_SUCCESS;
        }

        #endregion
    }
}
