/*
 * Decides whether a plugged or unplugged USB device should raise a hardware alert, and maintains a
 * CSV list of permitted USB devices. AlertUSBDetectionBody runs under a lock. It checks the
 * operation policy, waits with retries for the exclusion list to be loaded, and compares the
 * device against each list entry. If no entry matches, it may show a dialog through DispMsg.exe
 * and then sends the alert through AleartNotification. The AlertDetection entry point starts a
 * thread that parses five string parameters and forwards them to AlertDetectionBody.
 * PermitCurrentUsbDevice adds policy entries for the connected devices to the CSV, builds the DTK
 * policy file and shows progress and result dialogs when isDispPermitCurrentUsbDeviceMsg returns
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Reflection;

using Melvato.Common;
using Melvato.Util;
using Melvato.Net;
using Melvato.BzProduct.Functional.ManagePolicy;
using Melvato.BzProduct.Functional.ManagePolicy.Common;
using Melvato.BzProduct.Common;
using static Melvato.BzProduct.Common.Alert;
using Kind = Melvato.BzProduct.Common.Alert.Kind;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// <para>エージェント管理クラス</para>
    /// </summary>
    public partial class AgentManager
    {
        #region グローバルメソッド

        /// <summary>
        /// <para>USB検知処理を実行</para>
        /// </summary>
        public static bool AlertUSBDetectionBody(int venderId, int productId, string serialNo, string productName, UsbDeviceInfoWrapper.UsbAction action, string dateTime, bool isMsg)
        {
            NcLogger.Trace(null, "AlertUSBDetectionBody() 開始 venderId={0}, productId={1}, serialNo={2}, productName={3}, action={4}, dateTime={5}, isMsg={6}",
                venderId, productId, serialNo, productName, action, dateTime, isMsg);

            // Everything below runs while holding _lockAlertUSB, so concurrent detections are
            // handled one at a time, including the retry sleeps further down. The shared static
            // alertUSBRetryCount is reset and used up inside the lock, so one call cannot consume
            // another call's retries.
            lock (_lockAlertUSB)
            {
                MethodBase med = MethodInfo.GetCurrentMethod();

                // 運用ポリシー適用済みかどうかチェック ( 未適用なら処理を抜ける )
                if (!AgentManager.IsDownloadedManagePolicyFile())
                {
                    NcLogger.Error(med, "AlertUSBDetectionBody() 運用ポリシーが適用されていないため、処理を中止。");
                    // Returns false only for conditions the caller may treat as errors. A disabled
                    // policy, an unloaded list and an excluded device all return true.
                    return false;
                }

                // USB検知ポリシーチェック
                try
                {
                    //  USB検知ポリシー
                    if (!BzManagePolicy.GetPolicyValueAsBool("SE_HD_HAD_CheckWhiteListHardware"))
                    {
                        NcLogger.Information(med, "AlertUSBDetectionBody() 接続デバイス監視ポリシーが無効のため、処理を終了。");
                        // A disabled monitoring policy counts as handled, so it returns true with
                        // no alert and no dialog.
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    NcLogger.Error(med, "AlertUSBDetectionBody() USB検知ポリシーを取得する際に例外が発生。内容：{0}", ex.Message);
                    // If the policy value cannot be read, the detection stops as a failure rather
                    // than assuming the policy is on or off.
                    return false;
                }

                // The retry settings are reloaded on every call because the loop below decrements
                // alertUSBRetryCount down to zero.
                getAlertUSBRetryInfo();

                // Polls until the exclusion list is flagged as loaded. For example, a time of 5
                // and a count of 3 waits at most 15 seconds. The fallback values of 60 and 60
                // allow up to 3600 seconds, and the lock stays held for that whole time. A count
                // of 0 or less skips the wait entirely.
                while (!initializedDetectUsbFlag && (alertUSBRetryCount > 0))
                {
                    NcLogger.Trace(med, "AlertUSBDetectionBody() USBリストの読み込みリトライ({0})。", alertUSBRetryCount);
                    System.Threading.Thread.Sleep(alertUSBRetryTime * 1000);
                    alertUSBRetryCount--;
                }
                NcLogger.Trace(med, "AlertUSBDetectionBody() USBリストの読み込みリトライ終了({0})。", alertUSBRetryCount);
                // The outcome depends on initializedDetectUsbFlag, not on the remaining count. If
                // the list is still not loaded after the retries, the detection ends with true
                // and no alert.
                if (!initializedDetectUsbFlag)
                {
                    //  メンバー変数の値が取得できない場合
                    NcLogger.Error(med, "AlertUSBDetectionBody() USBリストの読み込みができませんでした。");
                    return true;
                }

                //  除外対象リストがあるかチェック
                if ((_lstDetectUsb != null) && (_lstDetectUsb.Count > 0))
                {
                    //  念のため16進表記をint表記に変更
                    foreach (BzMPDicDTKUSBList l in _lstDetectUsb)
                    {
                        // These values are rebuilt for every list entry. They depend only on the
                        // method arguments, so every iteration computes the same ids.
                        Boolean isMatch = false;
                        Int16 tmpVenderId = 0;
                        Int16 tmpProductId = 0;
                        Int32 intVenderId = 0;
                        Int32 intProductId = 0;
                        String hexVender = String.Empty;
                        String hexProduct = String.Empty;

                        // The id is parsed as a 16-bit value, formatted as hex and parsed back as
                        // an int. For example, 1234 becomes "4D2" and then 1234 again, so every
                        // value from 0 to 32767 comes out unchanged. A negative value such as -1
                        // becomes "FFFF" and then 65535. A value above 32767 fails TryParse and is
                        // compared as 0.
                        if (Int16.TryParse(venderId.ToString(), out tmpVenderId))
                        {
                            hexVender = string.Format("{0:X}", tmpVenderId);
                            try
                            {
                                // If the hex round trip throws, the id is compared as 0, the same
                                // value used when the 16-bit parse fails.
                                intVenderId = Int32.Parse(hexVender, NumberStyles.HexNumber);

                            }
                            catch (Exception ex)
                            {
                                intVenderId = 0;
                                NcLogger.Error(med, "メーカーIDをint変換中に例外が発生。");
                                NcLogger.WriteException(ex);
                            }
                        }
                        else
                        {
                            intVenderId = 0;
                            //  メーカーIDが16bit以外の場合
                            NcLogger.Warning(med, "メーカーIDが16bitとして扱える値ではありませんでした。値：{0}", venderId);
                        }

                        // The product id goes through the same 16-bit and hex round trip as the
                        // vendor id. For example, 32767 stays 32767 and -2 becomes "FFFE" and then
                        // 65534.
                        if (Int16.TryParse(productId.ToString(), out tmpProductId))
                        {
                            hexProduct = string.Format("{0:X}", tmpProductId);
                            try
                            {
                                intProductId = Int32.Parse(hexProduct, NumberStyles.HexNumber);
                            }
                            catch (Exception ex)
                            {
                                intProductId = 0;
                                NcLogger.Error(med, "製品IDをint変換中に例外が発生。");
                                NcLogger.WriteException(ex);
                            }
                        }
                        else
                        {
                            intProductId = 0;
                            //  製品IDが16bit以外の場合
                            NcLogger.Warning(med, "製品IDが16bitとして扱える値ではありませんでした。値：{0}", productId);
                        }

                        // The entry's USBDeviceCheck mode selects which fields must match. Any
                        // value other than the three listed cases leaves isMatch false, so that
                        // entry never excludes a device.
                        switch (l.USBDeviceCheck)
                        {
                            // All three fields must be equal. string.CompareTo compares using the
                            // current culture, and a result of 0 is treated as equal serial
                            // numbers.
                            case (int)Define.USBDeviceCheck.MatchFull:
                                //ベンダーID,製品ID,SerialNoで判定
                                isMatch = (intVenderId == l.USBVenderID) && (intProductId == l.USBProductID) && (serialNo.CompareTo(l.USBSerialNo) == 0);
                                NcLogger.Trace(med, "AlertUSBDetectionBody() MatchFull[{0}] venderId[{1}][{2}] productId[{3}][{4}] serialNo[{5}][{6}] [{7}]", isMatch,
                                    l.USBVenderID, intVenderId,
                                    l.USBProductID, intProductId,
                                    l.USBSerialNo, serialNo,
                                    l.USBName);

                                break;
                            // Only the vendor id and serial number are compared, so the product id
                            // does not matter for this mode.
                            case (int)Define.USBDeviceCheck.MatchSerial:
                                //ベンダーID,SerialNoで判定
                                isMatch = (intVenderId == l.USBVenderID && (serialNo.CompareTo(l.USBSerialNo) == 0));
                                NcLogger.Trace(med, "AlertUSBDetectionBody() MatchSerial[{0}] venderId[{1}][{2}] serialNo[{3}][{4}] [{5}]", isMatch,
                                    l.USBVenderID, intVenderId,
                                    l.USBSerialNo, serialNo,
                                    l.USBName);
                                break;
                            // Only the vendor id and product id are compared, so every unit of
                            // that model is excluded whatever its serial number.
                            case (int)Define.USBDeviceCheck.MatchProduct:
                                //ベンダーID,製品IDで判定

                                isMatch = (intVenderId == l.USBVenderID) && (intProductId == l.USBProductID);
                                NcLogger.Trace(med, "AlertUSBDetectionBody() MatchProduct[{0}] venderId[{1}][{2}] productId[{3}][{4}] [{5}]", isMatch,
                                    l.USBVenderID, intVenderId,
                                    l.USBProductID, intProductId,
                                    l.USBName);
                                break;
                        }

                        // The first matching entry ends the detection with true. No dialog is
                        // shown and no alert is sent, and later entries are not checked.
                        if (isMatch)
                        {
                            NcLogger.Information(med, "AlertUSBDetectionBody() 除外対象のUSBのため何もしない");
                            return true;
                        }
                    }
                }
                else
                {
                    // With a null or empty list no device is excluded, so every detection goes on
                    // to the alert.
                    NcLogger.Information(med, "AlertUSBDetectionBody() 除外対象のUSBは登録されていない。");
                }

                // The dialog is shown only for connect events with isMsg set, and it is shown
                // before the alert is sent. Disconnect events only produce the alert.
                if ((action == UsbDeviceInfoWrapper.UsbAction.Connect) && isMsg)
                {
                    DispMessageDetectUSB(productName);
                }

                //  アラート発行
                string strAlertMsg = string.Format(
                    NcMessage.GetMessage(NcCultureInfo.GetTenantCulture(), "RUA-0363"), productName, serialNo, GetDetectActionMsg(action), dateTime);

                //=================================================
                // 送信者名は指定しない。
                // 送信者はエージェント情報で設定される。
                //=================================================
                SendMeans flg;

                // The alert goes by instant message unless SE_HD_HAD_DetectSendMail is true. If
                // that policy cannot be read, instant message is kept and the alert is still sent.
                flg = SendMeans.InstantMessage;
                try
                {
                    if (BzManagePolicy.GetPolicyValueAsBool("SE_HD_HAD_DetectSendMail"))
                    {
                        flg = SendMeans.Mail;
                    }
                }
                catch (Exception ex)
                {
                    NcLogger.Error(med, "AlertUSBDetectionBody() USB検知に伴うメール送信フラグが取得できないため、メール送信は行わない。内容：{0}", ex.Message);
                }

                try
                {
                    int result = 0;

                    NcLogger.Trace(med, "AlertUSBDetectionBody() アラート登録開始");
                    // result is filled in by AleartNotification and is used only in the failure
                    // log. The return value of this method follows whether the registration
                    // succeeded.
                    if (AgentManager.AleartNotification("RUA-0363", strAlertMsg, flg, Kind.Hardware, ref result))
                    {
                        NcLogger.Trace(med, "AlertUSBDetectionBody() アラート登録に成功。");
                        return true;
                    }
                    else
                    {
                        NcLogger.Error(med, "AlertUSBDetectionBody() アラート登録に失敗。結果：{0}", result);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    NcLogger.Error(med, "AlertUSBDetectionBody() アラート発行中に例外が発生。内容：{0}", ex.Message);
                    return false;
                }
            }
        }

        #region USB検知リトライインターバル及びリトライ回数取得（外部参照無し）

        /// <summary>
        /// USB検知リトライインターバル及びリトライ回数取得（外部参照無し）
        /// </summary>
        private static void getAlertUSBRetryInfo()
        {
            MethodBase med = MethodInfo.GetCurrentMethod();

            try
            {
                // Both settings come from the policy dictionary, with 60 passed as an argument to
                // each call. If either read throws, both fall back to 60, which means 60 seconds
                // between checks and 60 checks.
                alertUSBRetryTime = BzManagePolicyDic.GetPolicyValueAsInt("AlertUSBRetryTime", "1", "Value", 60);
                alertUSBRetryCount = BzManagePolicyDic.GetPolicyValueAsInt("AlertUSBRetryCount", "1", "Value", 60);

                NcLogger.Information(med, "AlertUSBDetectionBody() リトライ回数取得成功： {0}s×{1}", alertUSBRetryTime, alertUSBRetryCount);
            }
            catch (Exception)
            {
                alertUSBRetryTime = 60;
                alertUSBRetryCount = 60;
                NcLogger.Information(med, "AlertUSBDetectionBody() リトライ回数取得失敗のため、デフォルト値を使用： {0}s×{1}", alertUSBRetryTime, alertUSBRetryCount);
            }


        }

        #endregion

        /// <summary>
        /// <para>USB検知処理</para>
        /// </summary>
        internal static NcResponse AlertDetection(NcRequest req)
        {
            // A request without data is rejected at once with InvalidArgument, and no thread is
            // started.
            if (req.HasData() == false)
            {
                // パラメータが設定されていない場合はエラー
                return new NcResponse(false, (int)AlertUSBResultReason.InvalidArgument);
            }

            BdGenericList<BdStringData> alrtinfo = (BdGenericList<BdStringData>)req.GetData();
            // A null or empty list is also rejected. The exact count of five entries is checked
            // later, on the worker thread.
            if (alrtinfo == null || alrtinfo.Count == 0)
            {
                // パラメータが正しくない場合はエラー
                return new NcResponse(false, (int)AlertUSBResultReason.InvalidArgument);
            }

            // The alert is processed on a separate thread, so this response only means the work
            // was started. Success or failure of the alert appears only in the log.
            NcManager.RunThread("AlertDetection", new ParameterizedThreadStart(AlertDetectionMain), alrtinfo);

            // 開始のみの為、trueを返却
            return new NcResponse(true, 0);
        }

        /// <summary>
        /// <para>USB検知処理</para>
        /// </summary>
        private static void AlertDetectionMain(object alrtInfo)
        {
            MethodBase med = MethodInfo.GetCurrentMethod();

            // パラメータの渡し方が型安全でなくなるため、やや手続きが複雑になるが、BdStringData型で渡す。
            BdGenericList<BdStringData> alrtinfo = (BdGenericList<BdStringData>)alrtInfo;

            // Exactly five entries are required, in this order: alert code, message, SendMeans
            // name, Kind name and date. A list of any other length is logged and dropped without
            // sending an alert.
            if (alrtinfo.Count != 5)
            {
                // パラメータの数が不足している場合はエラー
                NcLogger.Error(med, "AlertDetectionMain() パラメーターが不足しています。");
                return;
            }

            string code = alrtinfo[0].StringValue;
            string msg = alrtinfo[1].StringValue;
            // Entries 2 and 3 are parsed by EnumUtil.Parse into the SendMeans and Kind enums.
            SendMeans flg = EnumUtil.Parse<SendMeans>(alrtinfo[2].StringValue);
            Kind level = EnumUtil.Parse<Kind>(alrtinfo[3].StringValue);

            // Entry 4 must match, character for character, the default date and time pattern of
            // the system culture, because ParseExact accepts no other layout.
            string pattern = NcCultureInfo.GetDateTimeFormat(
                                NcCultureInfo.GetSystemCulture(),
                                NcCultureInfo.DatePattern.Default,
                                NcCultureInfo.TimePattern.Default);

            DateTime setDate = DateTime.ParseExact(alrtinfo[4].StringValue, pattern, null);

            // Passes true for store in this call.
            AlertDetectionBody(code, msg, flg, level, setDate, true);
        }

        /// <summary>
        /// <para>USB検知処理</para>
        /// </summary>
        public static bool AlertDetectionBody(string code, string msg, SendMeans flg, Kind level, DateTime setDate, bool store)
        {
            // Forwards to the full overload, with empty strings for the system code, monitoring
            // code, error type and host name.
            return AlertDetectionBody(code, msg, flg, level, setDate, string.Empty, string.Empty, string.Empty, string.Empty, store);
        }

        /// <summary>
        /// <para>USB検知処理</para>
        /// </summary>
        public static bool AlertDetectionBody(string code, string msg, SendMeans flg, Kind level, DateTime setDate, string systemCode, string monitaringCode, string errorKbn, string hostName, bool store)
        {
            MethodBase med = MethodInfo.GetCurrentMethod();

            try
            {
                int result = 0;

                // setDate and the four extra codes go to AleartNotification, with false passed
                // before the system code. result is only logged, and the bool returned by the
                // notification becomes this method's result.
                if (AleartNotification(code, msg, flg, level, ref result, setDate, false, systemCode, monitaringCode, errorKbn, hostName))
                {
                    NcLogger.Information(med, "AlertDetectionBody() アラート登録に成功。");
                    return true;
                }
                else
                {
                    NcLogger.Error(med, "AlertDetectionBody() アラート登録に失敗。結果：{0}", result);
                    return false;
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(med, "AlertDetectionBody() アラート発行中に例外が発生。内容：{0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// <para>USB検知に関するメッセージを表示</para>
        /// </summary>
        private static void DispMessageDetectUSB(string productName)
        {
            MethodBase med = MethodInfo.GetCurrentMethod();

            // Dialog text uses the current culture, while the alert text in AlertUSBDetectionBody
            // uses the tenant culture.
            CultureInfo ci = NcCultureInfo.CurrentCulture;

            try
            {
                // USB検知(禁止USB装着で使用禁止画面の表示)ポリシーを取得
                if (!BzManagePolicy.GetPolicyValueAsBool("SE_HD_HAD_DetectDisplayMessage"))
                {
                    // ポリシーがOff ( メッセージを表示せずに終了 )
                    NcLogger.Information(med, "DispMessageDetectUSB() メッセージ表示設定が無効のため何もしない。");
                    return;
                }
            }
            catch (Exception ex)
            {
                // 失敗（何もせずに処理を終了）
                NcLogger.Error(med, "DispMessageDetectUSB() メッセージ表示設定が取得できないため何もしない。内容：{0}", ex.Message);
                return;
            }

            string titleMsg = NcMessage.GetMessage("RUA-7002");

            // The title number counts the DispMsg processes already running. For example, two open
            // dialogs make the new one number 3, and with none running it is 1.
            int cnt = 1;
            System.Diagnostics.Process[] processArray = System.Diagnostics.Process.GetProcessesByName("DispMsg");
            if (processArray != null && processArray.Length > 0)
            {
                cnt = processArray.Length + 1;
            }
            titleMsg = string.Format(NcMessage.GetMessage(ci, "RUA-7003"), cnt);

            string dispMsgExePath = NcEnvironment.MakeProgramFilePath("DispMsg.exe");

            // メッセージを作成
            string msg = string.Format(NcMessage.GetMessage(ci, "RUA-0369"), productName);
            // The title and message are placed inside double quotes in the DispMsg.exe command
            // line, which also asks for an information icon and an OK button.
            string arg = string.Format(" /TITLE \"{0}\" /MSG \"{1}\" /ICON INFORMATION /BTNOK",
                                       titleMsg, msg);

            //ユーザセッションでメッセージボックス処理をさせる
            int result = 0;
            // If the launch fails, result is only logged. The caller still goes on to send the
            // alert.
            if (CreateProcessAtActiveSession(dispMsgExePath, arg, false, out result))
            {
                NcLogger.Trace(med, "DispMessageDetectUSB() USB検知に関するメッセージ表示に成功。");
            }
            else
            {
                NcLogger.Error(med, "DispMessageDetectUSB() USB検知に関するメッセージ表示に失敗。結果：{0}", result);
            }
        }

        private static string GetDetectActionMsg(UsbDeviceInfoWrapper.UsbAction action)
        {
            // Maps the action to its message text for the alert. Connect and DisConnect have their
            // own messages, and any other value is logged and gets a generic message.
            switch (action)
            {
                case UsbDeviceInfoWrapper.UsbAction.Connect:
                    return NcMessage.GetMessage(NcCultureInfo.GetTenantCulture(), "RUA-0364");

                case UsbDeviceInfoWrapper.UsbAction.DisConnect:
                    return NcMessage.GetMessage(NcCultureInfo.GetTenantCulture(), "RUA-0365");

                default:
                    NcLogger.Error(MethodInfo.GetCurrentMethod(), "GetDetectActionMsg() 未定義のパラメータが指定されました。パラメータ：{0}", action.ToString());
                    return NcMessage.GetMessage(NcCultureInfo.GetTenantCulture(), "RUA-0366");
            }
        }

        /// <summary>
        /// <para>現在接続しているUSBデバイスを許可する一覧に追加する処理</para>
        /// </summary>
        internal static NcResponse ExecPermitCurrentUsbDevice()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "USBデバイス自動許可処理開始");

            try
            {
                // A false result and an exception both map to the same -1000 code, so callers
                // cannot tell them apart from the response.
                if (PermitCurrentUsbDevice())
                    return new NcResponse(true, 0);
                else
                    return new NcResponse(false, -1000);
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodInfo.GetCurrentMethod(), "PermitCurrentUsbDevice() 処理の実行中に例外が発生。内容：{0}", ex.Message);
                return new NcResponse(false, -1000);
            }
        }

        /// <summary>
        /// <para>中間ファイル(AllowUsbDevice.csv)を読込んでUSBリストの形式で返す</para>
        /// </summary>
        internal static NcResponse ExecGetUsbListFromCsv()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "許可USB中間ファイル(AllowUsbDevice.csv)読込み処理開始");

            try
            {
                string usbListCsvPath = getAllowUsbDeviceCsvPath();     //取得

                List<BzMPDicDTKUSBList> resDTKUSBList = new List<BzMPDicDTKUSBList>();
                // The path comes from getAllowUsbDeviceCsvPath, the same path that
                // ExecSetUsbListToCsv and PermitCurrentUsbDevice use.
                if (GetUsbListFromCsv(usbListCsvPath,
                                      out resDTKUSBList))
                { //成功時
                    BdGenericList<BzMPDicDTKUSBList> resData = new BdGenericList<BzMPDicDTKUSBList>(resDTKUSBList);

                    return new NcResponse(true, 0, resData);
                }

                //失敗時
                BdGenericList<BzMPDicDTKUSBList> resIn = new BdGenericList<BzMPDicDTKUSBList>();
                // On failure the response still carries an empty list, so readers of the data get
                // an empty collection. The exception path below returns no data.
                return new NcResponse(false, -1000, resIn);
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodInfo.GetCurrentMethod(), "GetUsbListFromCsv() 処理の実行中に例外が発生。内容：{0}", ex.Message);
                return new NcResponse(false, -1000);
            }
        }

        /// <summary>
        /// <para>USBリストの形式を中間ファイル(AllowUsbDevice.csv)に書込む</para>
        /// </summary>
        internal static NcResponse ExecSetUsbListToCsv(NcRequest req)
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "許可USB中間ファイル(AllowUsbDevice.csv)書込み処理開始");

            if (!req.HasData())
            {
                // A missing request payload returns -100, which is kept separate from the -1000
                // returned for read, cast or write failures.
                return new NcResponse(false, -100);
            }

            try
            {
                // The payload is cast to BdGenericList of BzMPDicDTKUSBList and copied into a new
                // List before writing. A payload of any other type throws and ends in the -1000
                // response.
                List<BzMPDicDTKUSBList> reqDTKUSBList = new List<BzMPDicDTKUSBList>(
                    ((BdGenericList<BzMPDicDTKUSBList>)req.GetData()).ToList());

                string usbListCsvPath = getAllowUsbDeviceCsvPath(); //取得

                if (SetUsbListToCsv(usbListCsvPath, reqDTKUSBList))
                { //成功時
                    return new NcResponse(true, 0);
                }
                else
                { //失敗時
                    return new NcResponse(false, -1000);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodInfo.GetCurrentMethod(), "SetUsbListToCsv() 処理の実行中に例外が発生。内容：{0}", ex.Message);
                return new NcResponse(false, -1000);
            }
        }

        /// <summary>
        /// <para>現在接続しているデバイスを許可するポリシーとして作成する</para>
        /// </summary>
        public static bool PermitCurrentUsbDevice()
        {
            var med = MethodInfo.GetCurrentMethod();

            NcLogger.Information(med, "許可USB自動登録：接続されているデバイスのDTK連携ポリシー作成処理を開始します。");

            // バックアップ用変数
            List<BzMPDicDTKUSBList> backupSrc = null;
            // backupSrc receives the permitted-device policy entries from
            // isRunPermitCurrentUsbDevice. backupCsv holds what the CSV currently contains. newCsv
            // gathers only the entries this run adds.
            List<BzMPDicDTKUSBList> backupCsv = null;
            List<BzMPDicDTKUSBList> newCsv = new List<BzMPDicDTKUSBList>();

            // USBデバイスを自動的に許可する条件を満たすかチェックする
            int chkRun = isRunPermitCurrentUsbDevice(out backupSrc);
            // Any nonzero reason code means auto-permit is not configured. That case returns true
            // with nothing written, because it is not treated as a failure.
            if (chkRun != 0)
            {
                NcLogger.Information(med, "許可USB自動登録：接続されているデバイスのDTK連携ポリシー作成処理を行わない設定です({0})。", chkRun);
                return true;
            }

            // 中間ファイルディレクトリの処理
            string allowUsbDeviceCsv = getAllowUsbDeviceCsvPath();
            // An existing CSV must be readable. If it cannot be read, the run stops with false
            // before anything is changed. A missing file is treated as an empty list.
            if (FileUtil.ExistFile(allowUsbDeviceCsv))
            {
                if (!GetUsbListFromCsv(allowUsbDeviceCsv, out backupCsv))
                {
                    NcLogger.Error(med, "許可USB自動登録：中間ファイルからUSBリストを取得する処理に失敗しました。");
                    return false;
                }
            }
            else
            {
                // 新規作成
                NcLogger.Trace(med, "許可USB自動登録：中間ファイルは存在しません。");
                backupCsv = new List<BzMPDicDTKUSBList>();
            }

            // 新規許可デバイスリスト作成（処理実行後のメッセージ表示用の一時リスト）
            List<UsbDeviceInfo> target = new List<UsbDeviceInfo>();
            // target lists the devices shown in the first dialog: devices with no policy entry and
            // devices that are newly allowed. Devices that are already allowed are left out. allow
            // and error hold the two result groups for the final dialogs.
            List<UsbDeviceInfo> allow = new List<UsbDeviceInfo>();
            List<UsbDeviceInfo> error = new List<UsbDeviceInfo>();
            string msgHideTarget = "";

            // USB自動許可時にメッセージを表示する設定かをチェックする
            bool isDispMsg = true;
            // false skips the run-condition check inside isDispPermitCurrentUsbDeviceMsg, because
            // the check was already made above.
            int chkDisp = isDispPermitCurrentUsbDeviceMsg(false);
            if (chkDisp != 0)
            {
                NcLogger.Information(med, "許可USB自動登録：USB自動許可時にメッセージを表示しない設定です({0})。", chkDisp);
                isDispMsg = false;
            }

            // 現在接続しているUSBデバイス一覧を取得する
            var usbDevList = MPUtil.GetDeviceInfo(0, 0, true);
            // Each connected device goes through the same steps. MTP/PTP devices are skipped
            // first. Then the device is matched against backupSrc, and the matches are compared
            // with backupCsv.
            foreach (UsbDeviceInfo dev in usbDevList)
            {
                // USBデバイス情報
                // ※接続状態は関係ないためNC_DEV_INFO_STATUSは設定されません
                NcLogger.Trace(med, "許可USB自動登録：デバイスに該当するポリシー定義を抽出します" +
                    " VendorName={0}, VenderId={1}, ProductName={2}, " +
                    "ProductId={3}, SerialNo={4}, DeviceInfo={5}, " +
                    "DeviceType={6}, InstanceId={7}, InstanceSerial={8}",
                    dev.VenderName, dev.VenderId, dev.ProductName,
                    dev.ProductId, dev.SerialNo, dev.DeviceInfo,
                    dev.DeviceType, dev.InstanceId, dev.InstanceSerial);

                // MTP,PTPは除外する
                if (dev.DeviceType == MPDefines.GetUsbDeviceMtpPtp())
                {
                    NcLogger.Information(med, "許可USB自動登録：MTP/PTPデバイス({0})は処理対象外です。", dev.DeviceInfo);
                    continue;
                }

                // 現在のデバイスに該当するPolicyを引っ張ってくる
                List<BzMPDicDTKUSBList> thisUsbPolicy = findThisUsbPolicy(dev, backupSrc);

                // 現在のデバイスに該当するPolicyが無い場合
                if (thisUsbPolicy.Count == 0)
                {
                    NcLogger.Information(med, "許可USB自動登録：USBデバイス({0})は許可USBとしてポリシーに登録されていないため処理対象外です。", dev.DeviceInfo);
                    // A device with no matching policy entry can never be permitted here, so it is
                    // listed as an error and shown in the warning dialog.
                    target.Add(dev);
                    error.Add(dev);
                    continue;
                }

                // 現在のデバイスに該当する定義が新しい中間ファイルに無い場合（新規で追加する場合）
                List<BzMPDicDTKUSBList> thisUsbNewPolicy = findNewCsvPolicy(thisUsbPolicy, backupCsv);

                // findNewCsvPolicy returns only the matched entries that are not yet in the CSV.
                // An empty result means the device is already allowed, so it is left out of every
                // dialog list.
                if (thisUsbNewPolicy.Count == 0)
                {
                    NcLogger.Information(med, "許可USB自動登録：USBデバイス({0})は既に許可USBとして設定されています。", dev.DeviceInfo);
                }
                else
                {
                    NcLogger.Information(med, "許可USB自動登録：USBデバイス({0})を許可USBとして設定します。", dev.DeviceInfo);
                    target.Add(dev);
                    allow.Add(dev);
                    // Every new entry for the device is queued. A single device can add several
                    // entries if several policy entries match it.
                    newCsv.AddRange(thisUsbNewPolicy);
                }
            }

            // 新規設定対象が見つかった事の表示
            if (isDispMsg)
            {
                // The returned string identifies the progress dialog. It is passed to
                // hidePermitCurrentUsbDeviceMsg on each later exit path, so the dialog is closed
                // before the result dialog is shown.
                msgHideTarget = dispPermitCurrentUsbDeviceMsg(target, "RUA-0397", "INFORMATION", null, false);
            }

            // この処理で新規追加すべきデバイスが無かったら終わり
            if (newCsv.Count == 0)
            {
                // With nothing new to add, the CSV and the DTK file are left untouched. If dialogs
                // are enabled, the progress dialog is closed and the unregistered devices are
                // reported.
                NcLogger.Information(med, "許可USB自動登録：新しく接続許可するデバイスは存在しませんでした。");
                if (isDispMsg)
                {
                    // The drive-letter text is collected before the progress dialog is hidden and
                    // the warning dialog is shown.
                    string tmpList = getGetUsbDriveLetters(error);
                    hidePermitCurrentUsbDeviceMsg(msgHideTarget);
                    dispPermitCurrentUsbDeviceMsg(error, "RUA-0399", "EXCLAMATION", tmpList, true);
                }
                return true;
            }

            // 中間ファイルの更新内容を作る
            List<BzMPDicDTKUSBList> writeCsv = makeUsbListCsvData(usbDevList, backupCsv, newCsv);

            // USBデバイス登録上限を超える場合
            if (writeCsv.Count > 100)
            {
                // The limit applies to the whole merged list, not only to the new entries. For
                // example, 95 existing entries plus 6 new ones make 101, and nothing is written.
                NcLogger.Information(med, "許可USB自動登録：接続許可するデバイスの件数が100件を超えているため中止します。");
                // メッセージの消去
                if (isDispMsg)
                {
                    hidePermitCurrentUsbDeviceMsg(msgHideTarget);
                }
                //最大接続数超過のメッセージを表示
                dispUsbListOverMessage();

                // The over-limit message is shown even when dialogs are disabled. The run still
                // returns true because no write was attempted.
                return true;
            }

            // 中間ファイルに設定
            if (!SetUsbListToCsv(allowUsbDeviceCsv, writeCsv))
            {
                // メッセージの消去
                if (isDispMsg)
                {
                    hidePermitCurrentUsbDeviceMsg(msgHideTarget);
                }
                // The CSV is written before the DTK file is built. If the write fails, the run
                // stops here and no DTK file is produced.
                NcLogger.Error(med, "許可USB自動登録：USBリストを中間ファイルに設定する処理に失敗しました。");
                return false;
            }

            // ポリシーコピー先に中間ファイルを出力する
            if (!MakeDTKPolicyDat())
            {
                // メッセージの消去
                if (isDispMsg)
                {
                    hidePermitCurrentUsbDeviceMsg(msgHideTarget);
                }
                // If the DTK file fails at this point, the CSV has already been updated with the
                // new entries.
                NcLogger.Error(med, "許可USB自動登録：DTK連携ファイルを作成する処理に失敗しました。");
                return false;
            }

            // Dialogs for both result groups are shown only after the CSV and the DTK file have
            // both been written.
            if (isDispMsg)
            {
                // 接続した結果を表示
                string tmpAllowList = getGetUsbDriveLetters(allow);
                string tmpErrorList = getGetUsbDriveLetters(error);
                // メッセージの消去
                hidePermitCurrentUsbDeviceMsg(msgHideTarget);
                dispPermitCurrentUsbDeviceMsg(allow, "RUA-0398", "INFORMATION", tmpAllowList, true);
                // The error group is shown along with the allowed group. It contains the devices
                // that had no matching policy entry.
                dispPermitCurrentUsbDeviceMsg(error, "RUA-0399", "EXCLAMATION", tmpErrorList, true);
            }

            return true;
        }

        /// <summary>
        /// <para>USB自動許可時にメッセージを表示するかどうかをチェックする</para>
        /// </summary>
        public static int isDispPermitCurrentUsbDeviceMsg(bool isCheckRunPermitCurrentUsbDevice)
        {
            var med = MethodInfo.GetCurrentMethod();

            // If true, the auto-permit run conditions are checked first, and their nonzero reason
            // code is returned unchanged.
            if (isCheckRunPermitCurrentUsbDevice)
            {
                // 事前条件チェック

                // USBデバイスを自動的に許可する条件を満たすかチェックする
                List<BzMPDicDTKUSBList> backupSrc = null;
                int chkRun = isRunPermitCurrentUsbDevice(out backupSrc);
                if (chkRun != 0)
                {
                    NcLogger.Trace(med, "許可USB自動登録：USBデバイスを自動的に許可する条件ではないためUSB自動許可時にメッセージを表示しません。");
                    return chkRun;
                }
            }

            // 01. レジストリをチェック（UsbDetectionAutoPermitDispMsg=1）
            string retVal = null;
            try
            {
                // A registry read that throws leaves retVal null. The value then counts as off,
                // and the method returns the registry reason code.
                retVal = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine,
                        NcEnvironment.AppBaseRegistryKey, "UsbDetectionAutoPermitDispMsg");
            }
            catch (Exception ex)
            {
                NcLogger.Error(med, "isDispPermitCurrentUsbDeviceMsg() UsbDetectionAutoPermitDispMsgをレジストリから読込む際に例外が発生。内容：{0}", ex.Message);
            }

            // Only the exact string "1" enables the dialogs. Any other value, an empty value or a
            // missing value disables them.
            if (StringUtil.IsNull(retVal) || retVal != "1")
            {
                NcLogger.Trace(med, "許可USB自動登録：USB検知自動許可メッセージ表示が無効のためUSB自動許可時にメッセージを表示しません。");
                return (int)AlertUSBResultReason.PermitCurrentUsbDevice_PolicyRegistryDispMessageOff;
            }

            // 02. ポリシーをチェック（DTK_ProhibitMessage=1、DTK_iMessageSW1=0、DTK_iUnwritableDriveTypeRem=1）
            try
            {
                // The three policy checks run in order, and the first one that fails decides which
                // reason code is returned. An exception from any of the policy reads returns
                // PolicyCheckError.
                bool boolVal = BzManagePolicy.GetPolicyValueAsBool("DTK_ProhibitMessage");
                NcLogger.Trace(med, "許可USB自動登録：ポリシーの値 DTK_ProhibitMessage={0}", boolVal);
                if (!boolVal)
                {
                    NcLogger.Trace(med, "許可USB自動登録：クライアント側に操作禁止メッセージ表示が無効のためUSB自動許可時にメッセージを表示しません。");
                    return (int)AlertUSBResultReason.PermitCurrentUsbDevice_PolicyUsbAccessLimitProhibitMessageOff;
                }

                // DTK_iMessageSW1 must be exactly 0 for the dialogs to be shown.
                int intVal = BzManagePolicy.GetPolicyValueAsInt("DTK_iMessageSW1");
                NcLogger.Trace(med, "許可USB自動登録：ポリシーの値 DTK_iMessageSW1={0}", intVal);
                if (intVal != 0)
                {
                    NcLogger.Trace(med, "許可USB自動登録：禁止デバイス検知時のメッセージ表示が無効のためUSB自動許可時にメッセージを表示しません。");
                    return (int)AlertUSBResultReason.PermitCurrentUsbDevice_PolicyForbiddenDeviceDispMessageOff;
                }

                // DTK_iUnwritableDriveTypeRem must be exactly 1 for the dialogs to be shown.
                intVal = BzManagePolicy.GetPolicyValueAsInt("DTK_iUnwritableDriveTypeRem");
                NcLogger.Trace(med, "許可USB自動登録：ポリシーの値 DTK_iUnwritableDriveTypeRem={0}", intVal);
                if (intVal != 1)
                {
                    NcLogger.Trace(med, "許可USB自動登録：リムーバブルデバイス持出し制限が無効のためUSB自動許可時にメッセージを表示しません。");
                    return (int)AlertUSBResultReason.PermitCurrentUsbDevice_PolicyRemovableTakeOutOff;
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(med, "許可USB自動登録：運用ポリシーの読込みに失敗したためUSB自動許可時にメッセージを表示を表示しません。{0}", ex.Message);
                NcLogger.WriteException(ex);
                return (int)AlertUSBResultReason.PermitCurrentUsbDevice_PolicyCheckError;
            }

            NcLogger.Trace(med, "許可USB自動登録：USB自動許可時にメッセージを表示する設定です。");
            // 0 means every check passed and the dialogs should be shown. Callers compare the
            // result with 0 and log any other value as the reason.
            return 0;
        }

        #endregion

    }

}
