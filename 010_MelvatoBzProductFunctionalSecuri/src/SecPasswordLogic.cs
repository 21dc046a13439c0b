/*
 * Runs the password part of a security diagnosis over collected inventory data and returns one
 * category result. It checks the Windows logon password, the screen saver, the BIOS password and
 * the hard disk password, and each check runs only when its policy key is valid. Execute stores
 * the inventory sections in fields before any check runs, because every check method reads those
 * fields directly. Each check returns one result item and turns its own exceptions into an error
 * item. Policy alert levels map result codes to severity values through GetCode. BIOS, HDD and
 * screen saver checks can be skipped for a machine by asset number or by model name, and the model
 * name can come from a locally saved text file.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.IO;
using System.Text;
using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.BzProduct.Functional.SecurityCheck.Exceptions;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// パスワード診断ロジック
    /// </summary>
    public class SecPasswordLogic : BfSecurityCheckLogic
    {
        // Xmlデータ系
        private Xml.Inventry.Password invPw = null;
        /// <summary>
        /// The password section above and these two sections are assigned only in Execute, so the
        /// private check methods are valid only after Execute has stored them. invOS may be null;
        /// IsAfterWindows7 treats a null OS section as "not Windows 7 or later".
        /// </summary>
        private Xml.Inventry.OSInfo   invOS = null;
        private Xml.Inventry.CommonInventry invCom = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="alarmDic"></param>
        public SecPasswordLogic(Dictionary<string, int> alarmDic)
            : base(alarmDic)
        {
        }

        /// <summary>
        /// コンストラクタ（メッセージタイトルのカルチャ指定あり）
        /// </summary>
        /// <param name="alarmDic"></param>
        /// <param name="messageCulture"></param>
        public SecPasswordLogic(Dictionary<string, int> alarmDic, CultureInfo messageCulture) 
            : base(alarmDic, messageCulture)
        {
       }

        /// <summary>
        /// メイン処理
        /// </summary>
        /// <param name="data">インベントリデータ</param>
        /// <returns>診断結果</returns>
        public SecCategoryData Execute(Xml.Inventry.InventryXml data)
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "パスワード診断 開始");
            
            // The fields are assigned before the try block so that every check method called below
            // sees the inventory of this call.
            invOS  = data.OSInfo;
            invPw  = data.Password;
            invCom = data.CommonInventry;

            SecCategoryData ret = new SecCategoryData(BzSecCommonDefine.TypeCategory.Password);
            
            try
            {
                // The user-defined machine list is fetched once and shared by the screen saver,
                // BIOS and HDD checks, which use it to skip diagnosis for this machine's asset
                // number.
                List<BzMPDicSecurityExecMachine> dicSecurityExecMachine = BzManagePolicy.GetUserDicSecurityExecMachine(); //ユーザ定義

                //診断処理
                if (BzManagePolicy.IsValid("SE_PW_LOG_CheckLogonPassword"))
                {
                    // Each enabled check appends exactly one item, so the item count equals the
                    // number of valid policy keys. The order is logon, screen saver, BIOS, then
                    // HDD.
                    ret.Item.Add(CheckLogon());
                }

                if (BzManagePolicy.IsValid("SE_PW_SCR_CheckScreenSaverPassword"))
                {
                    ret.Item.Add(CheckScreenSaver(data.CommonInventry.DeviceId, dicSecurityExecMachine));
                }

                if (BzManagePolicy.IsValid("SE_PW_BIO_CheckBiosPassword"))
                {
                    ret.Item.Add(CheckBios(data.CommonInventry.DeviceId, dicSecurityExecMachine));
                }
                
                if (BzManagePolicy.IsValid("SE_PW_HDD_CheckHDDPassword"))
                {
                    ret.Item.Add(CheckHDD(data.CommonInventry.DeviceId, dicSecurityExecMachine));
                }

                // 収集エラーのアイテムが存在したらエラーとする
                int flag = ret.Item.FindIndex(p => p.resultcode == "SEC-1007"); //収集エラーが存在しているか
                if (flag != -1)
                {
                    ret.RstFlag = '1';
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                // Items added before the exception stay in ret. The caller gets a partial list
                // together with the error flag.
                ret.RstFlag = '1';
            }
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "パスワード診断 終了");
            return ret;
        }

        #region Windowsパスワード診断 主処理

        /// <summary>
        /// Windowsパスワード設定診断
        /// </summary>
        /// <returns>診断結果</returns>
        private SecItemData CheckLogon()
        {
            try
            {
                // A failed collection is reported before the value is looked at, so a stale Value
                // is never mapped to a result.
                if (!invPw.Logon.Result)
                {
                    return GetItemCollectError("SEC-6175", "Windowsパスワード", invPw.Logon.MessageId);
                }
                SecItemData scrDetailData = new SecItemData();

                // SEC-6175:Windows パスワード
                scrDetailData.title_code = "SEC-6175";
                scrDetailData.title_name = GetMessage("SEC-6175");
                // Only values 0, 1 and 2 have a mapping. Any other value is treated the same as a
                // failed collection, with the collector's message id.
                switch (invPw.Logon.Value)
                {
                    case 0: // SEC-1502:する
                        scrDetailData.resultcode = "SEC-1502";
                        break;
                    case 1: // SEC-1501:しない
                        scrDetailData.resultcode = "SEC-1501";
                        break;
                    case 2: // SEC-1503:ユーザーに選択権がある
                        scrDetailData.resultcode = "SEC-1503";
                        break;
                    default:
                        return GetItemCollectError("SEC-6175", "Windowsパスワード", invPw.Logon.MessageId);
                }
                // The severity comes from the result code combined with the alert level configured
                // for the logon check, so the same setting can score differently under different
                // policies.
                scrDetailData.code = GetCode(scrDetailData.resultcode, BzManagePolicy.GetAlert("SE_PW_LOG_CheckLogonPassword"));
                scrDetailData.explanation = GetMessage(scrDetailData.resultcode);

                return scrDetailData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return GetItemExceptionError("SEC-6175", "Windowsパスワード");
            }
        }


        /// <summary>
        /// スクリーンセーバーパスワード診断
        /// </summary>
        /// <param name="mcid">MCID</param>
        /// <param name="exeList">診断除外端末定義</param>
        /// <returns>診断結果</returns>
        private SecItemData CheckScreenSaver(string mcid, List<BzMPDicSecurityExecMachine> exeList)
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "CheckScreenSaver Start");
            try
            {
                //除外端末定義による判定
                string myAssetNo = BzEnvironment.GetMyAssetNo();
                // Only the first entry whose asset number equals this machine's is used. If there
                // is no match, the check runs normally.
                BzMPDicSecurityExecMachine dicSecExeMachine = exeList.Find(p => p.AssetNo == myAssetNo);
                if (dicSecExeMachine != null)
                {
                    // A true flag here means this machine is excluded and gets a skip item instead
                    // of a diagnosis.
                    if (dicSecExeMachine.ExecScreenSaverCheck)
                    {
                        NcLogger.Information(MethodInfo.GetCurrentMethod(), "診断除外設定端末に該当するため、スクリーンセーバーパスワードの診断を行わない。資産管理番号：{0}", myAssetNo);
                        return GetItemExecMachine("SEC-6176", "スクリーンセーバーパスワード", "");
                    }
                }

                // Exclusion is checked before the collection result, so an excluded machine never
                // reports a collection error for this item.
                if (!invPw.ScreenSaver.Result)
                {
                    return GetItemCollectError("SEC-6176", "スクリーンセーバーパスワード", invPw.ScreenSaver.MessageId);
                }
                SecItemData secData = new SecItemData();
                DetailPassword pwData = new DetailPassword();

                // The initial-setting and password sub-checks are always added. The timeout,
                // grace-period and standby sub-checks depend on their own policy keys, and the
                // standby one may add nothing when the model is excluded.
                pwData.ScreenSaver.item.Add(CheckScreenSaverInit());
                pwData.ScreenSaver.item.Add(CheckScreenSaverPW());
                if (BzManagePolicy.IsValid("SE_PW_SCR_Timeout")) pwData.ScreenSaver.item.Add(CheckScreenSaverTimeOut());
                if (BzManagePolicy.IsValid("SE_PW_SCR_GracePeriodTimeOut")) pwData.ScreenSaver.item.Add(CheckScreenSaverGracePeriod());

                if (BzManagePolicy.IsValid("SE_PW_SCR_StandbyPassword"))
                {
                    CheckScreenSaverStandbyPassword(pwData.ScreenSaver);
                }

                // The loop keeps the first item with the highest code because the comparison is
                // strict. For codes 0, 2, 1, 2 the item at index 1 wins and the category code is
                // 2. Codes at or below 0 never replace the start value.
                int maxResultCode = 0; // 0:正常　1:警告　2:危険 
                DetailPWScreenSaverItem maxItemDetail = new DetailPWScreenSaverItem();
                foreach (DetailPWScreenSaverItem item in pwData.ScreenSaver.item)
                {
                    if (maxResultCode < item.code)
                    {
                        maxItemDetail = item;
                        maxResultCode = item.code;
                    }
                }

                // SEC-6176:スクリーンセーバー パスワード
                secData.title_code = "SEC-6176";
                secData.title_name = GetMessage("SEC-6176");
                secData.code = maxResultCode;
                secData.detail.Password = pwData;

                // When no sub-item scored above 0, maxItemDetail is still the empty placeholder,
                // so the generic no-problem code is used instead of its fields.
                if (secData.code == 0)
                {
                    // SEC-1605:問題なし
                    secData.resultcode = "SEC-1605";
                    secData.explanation = GetMessage(secData.resultcode);
                }
                else
                {
                    // The category reports the worst sub-item's own code and text, so the summary
                    // and that detail row show the same message.
                    secData.resultcode = maxItemDetail.resultcode;
                    secData.explanation = maxItemDetail.explanation;
                }

                return secData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return GetItemExceptionError("SEC-6176", "スクリーンセーバーパスワード");
            }
        }

        /// <summary>
        /// スクリーンセーバー設定初期値診断
        /// </summary>
        /// <returns>スクリーンセーバー設定初期値結果</returns>
        private DetailPWScreenSaverItem CheckScreenSaverInit()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "CheckScreenSaverInit Start");
            string resultcode = "";
            // Before Windows 7, SEC-1608 needs both an active screen saver and a configured
            // executable. From Windows 7 on, an active screen saver is enough when either the
            // secure flag is set or an executable is named.
            if (IsAfterWindows7())
            {
                // Windows 7以降の場合
                NcLogger.Trace(MethodInfo.GetCurrentMethod(), "Windows 7 以降");
                if (invPw.ScreenSaver.ScreenSaveActive == 1)
                {
                    if (invPw.ScreenSaver.ScreenSaverIsSecure == 1)
                    {
                        resultcode = "SEC-1608";
                    }
                    else if (!string.IsNullOrEmpty(invPw.ScreenSaver.SCRNSAVEEXE))
                    {
                        resultcode = "SEC-1608";
                    }
                }
            }
            else
            {
                if (invPw.ScreenSaver.ScreenSaveActive == 1 && !string.IsNullOrEmpty(invPw.ScreenSaver.SCRNSAVEEXE))
                {
                    resultcode = "SEC-1608";
                }
            }
            // Every path that did not set a code falls to SEC-1602. This includes an inactive
            // screen saver on any OS version.
            if (string.IsNullOrEmpty(resultcode)) resultcode = "SEC-1602";
            // This sub-check and the password sub-check share the alert key of the whole screen
            // saver check, not a key of their own.
            return GetScreenSaverDetail(resultcode, "SE_PW_SCR_CheckScreenSaverPassword");
        }

        /// <summary>
        /// スクリーンセーバー復帰・ドメインログオン時にパスワード診断
        /// </summary>
        /// <returns>スクリーンセーバー復帰・ドメインログオン時にパスワード結果</returns>
        private DetailPWScreenSaverItem CheckScreenSaverPW()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "CheckScreenSaverPW Start");
            string resultcode = "";
            // Only the value 1 counts as secure. Any other value, including unexpected ones, gives
            // SEC-1613.
            if (invPw.ScreenSaver.ScreenSaverIsSecure == 1)
            {
                resultcode = "SEC-1609";
            }
            else
            {
                resultcode = "SEC-1613";
            }

            return GetScreenSaverDetail(resultcode, "SE_PW_SCR_CheckScreenSaverPassword");
        }

        /// <summary>
        /// スクリーンセーバー開始時間診断
        /// </summary>
        /// <returns>スクリーンセーバー開始時間結果</returns>
        private DetailPWScreenSaverItem CheckScreenSaverTimeOut()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "CheckScreenSaverTimeOut Start");
            // ポリシーの値は分単位で 指定されたままの文字列 
            int policy = BzManagePolicy.GetPolicyValueAsInt("SE_PW_SCR_Timeout");                  // ポリシーの値
            // Integer division truncates. For example, 659 seconds gives 10 minutes and 599
            // seconds gives 9. With a policy of 10, the first gives SEC-1610 because it is not
            // greater, while 660 seconds (11 minutes) gives SEC-1604.
            int inventry = invPw.ScreenSaver.ScreenSaveTimeOut / 60;   // INVの値(インベントリは秒単位を分で)

            string resultcode = "";
            // A timeout equal to the policy passes. Only a strictly longer timeout is reported
            // with SEC-1604.
            if (policy < inventry)
            {
                resultcode = "SEC-1604";
            }
            else
            {
                resultcode = "SEC-1610";
            }

            // The policy minutes are passed as a message argument so the explanation can show the
            // limit. The information and policy fields are then set separately from the inventory
            // and policy values.
            DetailPWScreenSaverItem resultData = GetScreenSaverDetail(resultcode, "SE_PW_SCR_Timeout", policy);
            resultData.information = GetMessage("SEC-6158", inventry.ToString());
            resultData.policy = GetMessage("SEC-6158", policy.ToString());
            return resultData;
        }

        /// <summary>
        /// スクリーンセーバー猶予時間診断
        /// </summary>
        /// <returns>スクリーンセーバー猶予時間結果</returns>
        private DetailPWScreenSaverItem CheckScreenSaverGracePeriod()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "CheckScreenSaverGracePeriod Start");
            int policy = BzManagePolicy.GetPolicyValueAsInt("SE_PW_SCR_GracePeriodTimeOut");                  // ポリシーの値
            // Unlike the timeout, the grace period is compared as stored, with no unit conversion.
            // Both values must already be in the same unit.
            int inventry = invPw.ScreenSaver.ScreenSaverGracePeriod;   // INVの値

            string resultcode = "";
            // As with the timeout, equality passes. A grace period strictly longer than the policy
            // gives SEC-1607.
            if (policy < inventry)
            {
                resultcode = "SEC-1607";
            }
            else
            {
                resultcode = "SEC-1611";
            }

            DetailPWScreenSaverItem resultData = GetScreenSaverDetail(resultcode, "SE_PW_SCR_GracePeriodTimeOut", policy);
            resultData.information = GetMessage("SEC-6159", inventry.ToString());
            resultData.policy = GetMessage("SEC-6159", policy.ToString());
            return resultData;
        }

        /// <summary>
        /// スクリーンセーバースタンバイ状態承認パスワード診断
        /// </summary>
        /// <param name="detailPWScreenSaver">結果の追加先</param>
        private void CheckScreenSaverStandbyPassword(DetailPWScreenSaver detailPWScreenSaver)
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "CheckScreenSaverStandbyPassword Start");
            List<BzMPDicScreenSaverExcModel> model = BzManagePolicyDic.GetDicScreenSaverExcModel();
            // When the inventory has no model, the first line of the saved model file stands in
            // for it. If that file is missing, the check goes on with the literal model value.
            if (invCom.Model == "NoModel")
            {
                string strLocalPathName = GetLocalSavePath();
                if (File.Exists(strLocalPathName))
                {
                    // テキストファイルから型式名を読み込んでメイン筐体に設定
                    StreamReader file = new StreamReader(strLocalPathName);
                    // ReadLine returns null for an empty file, and a null model matches only
                    // dictionary entries whose model is also null.
                    string strModel = file.ReadLine();
                    file.Close();
                    if (model.Exists(p => p.Model == strModel))
                    {
                        NcLogger.Information(MethodInfo.GetCurrentMethod(), "除外型名に該当");
                        return;
                    }
                }
            }
            // This second lookup runs even after the file lookup misses, so a dictionary entry for
            // the literal no-model value also excludes the machine.
            if (model.Exists(p => p.Model == invCom.Model))
            {
                NcLogger.Information(MethodInfo.GetCurrentMethod(), "除外型名に該当");
                // An excluded model adds no item at all, so it cannot raise the screen saver
                // category's worst code.
                return;
            }

            string resultcode = "";
            // Only the value 1 gives SEC-1612. Every other value is scored as SEC-1606 under the
            // standby alert key.
            if (invPw.ScreenSaver.StandbyPassword == 1)
            {
                resultcode = "SEC-1612";
            }
            else
            {
                resultcode = "SEC-1606";
            }
            detailPWScreenSaver.item.Add(GetScreenSaverDetail(resultcode, "SE_PW_SCR_StandbyPassword"));
        }

        /// <summary>
        /// スクリーンセーバー診断項目
        /// </summary>
        /// <param name="resultcode">結果コード</param>
        /// <param name="key">ポリシーキー</param>
        /// <param name="args">メッセージ作成時のパラメータ</param>
        /// <returns>診断結果</returns>
        private DetailPWScreenSaverItem GetScreenSaverDetail(string resultcode, string key, params object[] args)
        {
            DetailPWScreenSaverItem detailData = new DetailPWScreenSaverItem();
            detailData.resultcode = resultcode;
            // The severity is taken from the alert level of the given policy key, so callers
            // choose which policy controls each sub-item. The trace logs the resolved code for
            // checking policy effects.
            detailData.code = GetCode(resultcode, BzManagePolicy.GetAlert(key));
            // The args are formatted into the explanation text only. Callers that pass none get
            // the plain message.
            detailData.explanation = GetMessage(resultcode, args);
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "GetScreenSaverDetail:{0} KEY:{1} CODE:{2}", resultcode, key, detailData.code);
            return detailData;
        }

        /// <summary>
        /// OSがWindows7（6.1）以降か
        /// </summary>
        /// <returns>Windows7以降：true それ以外：false</returns>
        private Boolean IsAfterWindows7()
        {
            // インベントリからメジャーバージョン、マイナーバージョンの値が取れていればその値を優先
            if (invCom.OsMajorVersion > 0)
            {
                // A positive major version from the common inventry takes priority. For example,
                // 6.0 returns false, 6.1 returns true and 10.0 returns true.
                if (invCom.OsMajorVersion > 6 || (invCom.OsMajorVersion == 6 && invCom.OsMinorVersion > 0))
                {
                    return true;
                }
                return false;
            }
            else
            {
                // 終端装置：Windows 2000(5.0)で通らないよう対策しています。
                if (invOS == null)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "OS情報の取得できていません。"); 
                    return false;
                }
                else
                {
                    // The fallback applies the same 6.1 threshold to the OS section. Any major
                    // version above 6 passes regardless of the minor version.
                    if (invOS.MajorVersion < 6) return false;
                    if (invOS.MajorVersion == 6 && invOS.MinorVersion == 0) return false;
                    return true; //6.1以降
                }
            }            
        }

        #endregion Windowsパスワード診断 主処理


        #region BIOSパスワード診断 主処理

        /// <summary>
        /// BIOSパスワード診断
        /// </summary>
        /// <param name="mcid">MCID</param>
        /// <param name="exeList">診断除外端末定義</param>
        /// <returns>診断結果</returns>
        private SecItemData CheckBios(string mcid, List<BzMPDicSecurityExecMachine> exeList)
        {
            try
            {
                #region BIOSパスワードチェック

                SecItemData scrDetailData = new SecItemData();

                // The title is set first so that every early return below carries the BIOS title
                // without setting it again.
                scrDetailData.title_code = "SEC-6177";
                scrDetailData.title_name = GetMessage("SEC-6177");

                //除外端末定義による判定
                string myAssetNo = BzEnvironment.GetMyAssetNo();
                BzMPDicSecurityExecMachine dicSecExeMachine = exeList.Find(p => p.AssetNo == myAssetNo);

                //任意取得にしたため、収集する
                string strSerial = HardInformation.GetComputerSystemInformation(HardInformation.ComputerSystem.SerialNumber);
                if (strSerial != null) scrDetailData.information = string.Format("BIOS SerialNumber: {0}", strSerial.Trim());

                if (dicSecExeMachine != null)
                {
                    if (dicSecExeMachine.ExecBIOSCheck)
                    {
                        NcLogger.Information(MethodInfo.GetCurrentMethod(), "診断除外設定端末に該当するため、BIOSパスワードの診断を行わない。資産管理番号：{0}", myAssetNo);
                        SecItemData exitData = GetItemExecMachine("SEC-6177", "BIOSパスワード", "");
                        exitData.information = scrDetailData.information;
                        return exitData;
                    }

                }

                // BIOSパスワード診断除外型名
                List<BzMPDicBiosExcModel> modelBios = BzManagePolicyDic.GetDicBiosExcModel();
                // The built-in and user-defined excluded model lists are merged into one list
                // before matching. A model from either source excludes the machine.
                modelBios.AddRange(BzManagePolicy.GetUserDicBiosExcModel());

                // ChassisTypeの値を確認し、診断しない端末は「診断しない」とする
                bool isNotebook = false;
                List<BzMPDicNoteChassisType> modelNoteChassis = BzManagePolicyDic.GetDicNoteChassisType();
                // A single chassis type found in the notebook dictionary is enough to treat the
                // machine as a notebook. An empty type list leaves it classed as a desktop.
                foreach (int type in invPw.Bios.ChassisType)
                {
                    if (modelNoteChassis.Exists(p => p.Type == type))
                    {
                        isNotebook = true;
                        break;
                    }
                }

                if (isNotebook)
                {
                    // When the policy disables checks for this machine class, SEC-1301 is set
                    // here. It short-circuits the model check below, which runs only while the
                    // result code is still empty.
                    if (!BzManagePolicy.GetPolicyValueAsBool("SE_PW_BIO_NotebookCheck"))
                    {
                        scrDetailData.resultcode = "SEC-1301";
                    }
                }
                else
                {
                    if (!BzManagePolicy.GetPolicyValueAsBool("SE_PW_BIO_DesktopCheck"))
                    {
                        scrDetailData.resultcode = "SEC-1301";
                    }
                }

                if (string.IsNullOrEmpty(scrDetailData.resultcode))
                {
                    // Unlike the standby check, only the saved file's model is matched when the
                    // inventory has no model. If the file is missing, no exclusion applies.
                    if (invCom.Model == "NoModel")
                    {
                        string strLocalPathName = GetLocalSavePath();
                        if (File.Exists(strLocalPathName))
                        {
                            // テキストファイルから型式名を読み込んでメイン筐体に設定
                            StreamReader file = new StreamReader(strLocalPathName);
                            string strModel = file.ReadLine();
                            file.Close();
                            if (modelBios.Exists(p => p.Model == strModel))
                            {
                                scrDetailData.resultcode = "SEC-1302";
                            }
                        }
                    }
                    else
                    {
                        if (modelBios.Exists(p => p.Model == invCom.Model))
                        {
                            scrDetailData.resultcode = "SEC-1302";
                        }
                    }
                }

                if (!string.IsNullOrEmpty(scrDetailData.resultcode))
                {
                    // Both skip codes are scored with a fixed level of 99 instead of the BIOS
                    // alert policy, and they return before the collection result is examined.
                    scrDetailData.code = GetCode(scrDetailData.resultcode, 99);
                    scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                    return scrDetailData;
                }

                if (!invPw.Bios.Result)
                {
                    return GetItemCollectError("SEC-6177", "BIOSパスワード", invPw.Bios.MessageId);
                }
                // Values 0 to 3 each have their own code. The value 90 and any other value put the
                // raw status number into the message text.
                switch (invPw.Bios.AdminPasswordStatus)
                {
                    case 0:
                        scrDetailData.resultcode = "SEC-1304";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                        break;
                    case 1:
                        scrDetailData.resultcode = "SEC-1303";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                        break;
                    case 2:
                        scrDetailData.resultcode = "SEC-1305";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                        break;
                    case 3:
                        scrDetailData.resultcode = "SEC-1306";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                        break;
                    case 90:
                        scrDetailData.resultcode = "SEC-1308";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode, invPw.Bios.AdminPasswordStatus);
                        break;
                    default:
                        scrDetailData.resultcode = "SEC-1307";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode, invPw.Bios.AdminPasswordStatus);
                        break;
                }
                scrDetailData.code = GetCode(scrDetailData.resultcode, BzManagePolicy.GetAlert("SE_PW_BIO_CheckBiosPassword"));
                // The power-on password is evaluated only when the administrator result scores 0.
                // A non-zero admin result is returned unchanged.
                if (scrDetailData.code != 0)
                {
                    return scrDetailData;
                }

                // 電源投入時の判定
                if (!BzManagePolicy.IsValid("SE_PW_BIO_PowerOnPasswordCheck"))
                {
                    return scrDetailData;
                }

                // This switch overwrites the administrator result, so a returned power-on code
                // means the administrator check scored 0 first.
                switch (invPw.Bios.PowerOnPasswordStatus)
                {
                    case 0:
                        scrDetailData.resultcode = "SEC-1310";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                        break;
                    case 1:
                        scrDetailData.resultcode = "SEC-1309";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                        break;
                    case 2:
                        scrDetailData.resultcode = "SEC-1311";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                        break;
                    case 3:
                        scrDetailData.resultcode = "SEC-1312";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                        break;
                    case 90:
                        scrDetailData.resultcode = "SEC-1314";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode, invPw.Bios.PowerOnPasswordStatus);
                        break;
                    default:
                        scrDetailData.resultcode = "SEC-1313";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode, invPw.Bios.PowerOnPasswordStatus);
                        break;
                }
                // Both BIOS stages use the same alert key. The final severity reflects only the
                // power-on result.
                scrDetailData.code = GetCode(scrDetailData.resultcode, BzManagePolicy.GetAlert("SE_PW_BIO_CheckBiosPassword"));
                return scrDetailData;
                #endregion BIOSパスワードチェック
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return GetItemExceptionError("SEC-6177", "BIOSパスワード");
            }
        }

        #endregion BIOSパスワード診断 主処理


        #region ハードディスクパスワード診断 主処理

        /// <summary>
        /// ハードディスクパスワード診断
        /// </summary>
        /// <param name="mcid">MCID</param>
        /// <param name="exeList">診断除外端末定義</param>
        /// <returns>診断結果</returns>
        private SecItemData CheckHDD(string mcid, List<BzMPDicSecurityExecMachine> exeList)
        {
            try
            {
                #region ハードディスクパスワードチェック

                SecItemData scrDetailData = new SecItemData();

                // The HDD check follows the same order as the BIOS check: title, serial, asset
                // exclusion, class and model exclusion, collection result, then status.
                scrDetailData.title_code = "SEC-6178";
                scrDetailData.title_name = GetMessage("SEC-6178");

                //除外端末定義による判定
                string myAssetNo = BzEnvironment.GetMyAssetNo();
                BzMPDicSecurityExecMachine dicSecExeMachine = exeList.Find(p => p.AssetNo == myAssetNo);

                // The serial number is gathered before the exclusion test so that skipped machines
                // still report it. A null serial leaves the information field unset.
                string strHDDSerial = GetHddSerialNumber();
                if (strHDDSerial != null) scrDetailData.information = string.Format("HDD SerialNumber: {0}", strHDDSerial);

                if (dicSecExeMachine != null)
                {
                    if (dicSecExeMachine.ExecHDDCheck)
                    {
                        NcLogger.Information(MethodInfo.GetCurrentMethod(), "診断除外設定端末に該当するため、HDDパスワードの診断を行わない。資産管理番号：{0}", myAssetNo);
                        SecItemData exitData = GetItemExecMachine("SEC-6178", "ハードディスクパスワード", "");
                        exitData.information = scrDetailData.information;
                        return exitData;
                    }
                }

                // ハードディスクパスワード診断除外型名
                List<BzMPDicHardDiskExcModel> modelHardDisk = BzManagePolicyDic.GetDicHardDiskExcModel();
                // The built-in and user-defined excluded HDD model lists are merged, so a match in
                // either one gives SEC-1402.
                modelHardDisk.AddRange(BzManagePolicy.GetUserDicHardDiskExcModel());

                // 診断しない端末
                bool isNotebook = false;
                List<BzMPDicNoteChassisType> modelNoteChassis = BzManagePolicyDic.GetDicNoteChassisType();
                // The chassis types come from the hard disk section of the inventory, not the BIOS
                // section, so the two checks may classify the same machine differently.
                foreach (int type in invPw.HardDisk.ChassisType)
                {
                    if (modelNoteChassis.Exists(p => p.Type == type))
                    {
                        isNotebook = true;
                        break;
                    }
                }

                if (isNotebook)
                {
                    if (!BzManagePolicy.GetPolicyValueAsBool("SE_PW_HDD_NotebookCheck"))
                    {
                        scrDetailData.resultcode = "SEC-1401";
                    }
                }
                else
                {
                    if (!BzManagePolicy.GetPolicyValueAsBool("SE_PW_HDD_DesktopCheck"))
                    {
                        scrDetailData.resultcode = "SEC-1401";
                    }
                }

                if (string.IsNullOrEmpty(scrDetailData.resultcode))
                {
                    // When the model is missing, only the model from the saved file is matched,
                    // the same as in the BIOS check.
                    if (invCom.Model == "NoModel")
                    {
                        string strLocalPathName = GetLocalSavePath();
                        if (File.Exists(strLocalPathName))
                        {
                            // テキストファイルから型式名を読み込んでメイン筐体に設定
                            StreamReader file = new StreamReader(strLocalPathName);
                            string strModel = file.ReadLine();
                            file.Close();
                            if (modelHardDisk.Exists(p => p.Model == strModel))
                            {
                                scrDetailData.resultcode = "SEC-1402";
                            }
                        }
                    }
                    else
                    {
                        if (modelHardDisk.Exists(p => p.Model == invCom.Model))
                        {
                            scrDetailData.resultcode = "SEC-1402";
                        }
                    }
                }

                if (!string.IsNullOrEmpty(scrDetailData.resultcode))
                {
                    // The skip codes use the fixed level 99, the same as in the BIOS check, and
                    // return before the collection error check.
                    scrDetailData.code = GetCode(scrDetailData.resultcode, 99);
                    scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                    return scrDetailData;
                }

                if (!invPw.HardDisk.Result)
                {
                    return GetItemCollectError("SEC-6178", "ハードディスクパスワード", invPw.HardDisk.MessageId);
                }

                #region ハードディスクパスワード設定チェック
                // Unlike the BIOS check, there is no separate case for 90. Every value outside 0
                // to 3 gives SEC-1407, with the raw status in the message.
                switch (invPw.HardDisk.PasswordStatus)
                {
                    case 0:
                        scrDetailData.resultcode = "SEC-1404";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                        break;
                    case 1:
                        scrDetailData.resultcode = "SEC-1403";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                        break;
                    case 2:
                        scrDetailData.resultcode = "SEC-1405";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                        break;
                    case 3:
                        scrDetailData.resultcode = "SEC-1406";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode);
                        break;
                    default:
                        scrDetailData.resultcode = "SEC-1407";
                        scrDetailData.explanation = GetMessage(scrDetailData.resultcode, invPw.HardDisk.PasswordStatus);
                        break;
                }
                #endregion

                scrDetailData.code = GetCode(scrDetailData.resultcode, BzManagePolicy.GetAlert("SE_PW_HDD_CheckHDDPassword"));
                return scrDetailData;
                #endregion ハードディスクパスワードチェック
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return GetItemExceptionError("SEC-6178", "ハードディスクパスワード");
            }
        }

        /// <summary>
        /// ハードディスクのシリアル番号取得
        /// </summary>
        private string GetHddSerialNumber()
        {
            MethodBase returnMethod = MethodBase.GetCurrentMethod();
            NcLogger.Information(returnMethod, "GetHddSerialNumber Start");
            string strSerialNbrHdd = string.Empty;
            List<string> lstSerial = new List<string>();

            try
            {
                // Every drive letter is examined. Null letters, non-fixed drives and USB disks are
                // skipped, and an exception on one drive is logged and skipped without stopping
                // the loop.
                foreach (string diskLetter in DiskInformation.GetAllDriveLetter())
                {
                    NcLogger.Information(returnMethod, "DriveLetter : {0}", diskLetter);

                    try
                    {
                        //NullCheck
                        if (StringUtil.IsNull(diskLetter))
                        {
                            NcLogger.Information(returnMethod, "DriveLetter is Null (passed)");
                            continue;
                        }

                        // DriveTypeの取得
                        string strDriveType = DiskInformation.GetDriveType(diskLetter);

                        // ドライブタイプがローカルディスクでなかったら以下の処理を実施しない
                        if (!strDriveType.Equals(DriveType.Fixed.ToString()))
                        {
                            NcLogger.Information(returnMethod, "DriveType is Not Fixed (passed)");
                            continue;
                        }

                        uint diskIndex = DiskInformation.GetIndexToDriveLetter(diskLetter);
                        string interfaceType = DiskInformation.GetDiskDriveInformation(diskIndex, DiskInformation.Disk.InterfaceType);

                        //USB以外
                        if (interfaceType != null && interfaceType.Equals("USB"))
                        {
                            NcLogger.Information(returnMethod, "InterfaceType is USB (passed)");
                            continue;
                        }

                        // SerialNumberの取得
                        string serialNumber = DiskInformation.GetDiskDriveInformation(diskIndex, DiskInformation.Disk.SerialNumber);

                        if (serialNumber == null)
                        {
                            NcLogger.Information(returnMethod, "SerialNumber is Null (passed)");
                            continue;
                        }

                        // Serials are trimmed before the duplicate test, so two partitions on one
                        // disk contribute a single entry.
                        if (!lstSerial.Contains(serialNumber.Trim()))
                        {
                            lstSerial.Add(serialNumber.Trim());
                        }
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Information(MethodInfo.GetCurrentMethod(), "DriveLetter is Error (passed)：{0}", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                NcLogger.Error(MethodInfo.GetCurrentMethod(), "GetHddSerialNumber is Error：{0}", ex);
                return null;
            }


            //DriveInformationが取れなかった
            if (lstSerial.Count == 0)
            {
                // Null means no serial was found on any fixed non-USB disk. The caller then leaves
                // the information field empty.
                return null;
            }
            else
            {
                strSerialNbrHdd = string.Empty;
                StringBuilder sb = new StringBuilder();
                foreach (string strSerial in lstSerial)
                {
                    // A slash goes before every serial except the first. Two disks with serials A1
                    // and B2 give "A1/B2".
                    sb.AppendFormat("{0}{1}",(sb.Length > 0 ? "/" : ""), strSerial);
                }
                strSerialNbrHdd = sb.ToString();
            }
            NcLogger.Information(returnMethod, "GetHddSerialNumber:{0}", strSerialNbrHdd);
            return strSerialNbrHdd;
        }

        #endregion ハードディスクパスワード診断 主処理

        /// <summary>
        /// Builds the path of the saved model file that is read when the inventory has no model.
        /// The offline path comes from the registry and the online path from the program data
        /// directory.
        /// </summary>
        private string GetLocalSavePath()
        {
            // オフラインとオンラインでファイルのおいてある場所が違うのでここで判定
            if (SecurityCollectManager.IsOfflineEnvironment())
            {
                // オフラインだと
                string baseKey = NcProperty.GetProperty("product.registry.basekey");
                // The offline agent's data folder is read from the 32-bit view of HKLM under the
                // product base key. The file name is then joined onto it.
                string offlinePath = RegistryUtil.GetString(
                                                            RegistryUtil.Hkey.LOCAL_MACHINE_32,
                                                            string.Format(@"{0}\OfflineAgent", baseKey), "ProgramDataPath"
                                                           );
                string strLocalPathName = string.Empty;

                strLocalPathName = Melvato.Util.FileUtil.JoinPathName(offlinePath, @"Pref\inputModel.txt");
                return strLocalPathName;
            }
            // In an online environment the same relative path is placed under the program data
            // directory.
            return string.Format(@"{0}\Pref\inputModel.txt", NcEnvironment.ProgramDataDirectoryPathName);
        }

    }
}
