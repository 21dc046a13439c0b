/*
 * Prepares files and settings that separate processes read. It checks whether an installed related
 * product has the power-saving function, builds SCHEDULE.INI for the update process from policy
 * values, rewrites ON/OFF flags in a UTF-16 message definition file, and writes a binary policy
 * data file for the DTK integration. The binary file is assembled from four byte blocks: a common
 * header, a device/time block, a policy header and the policy body. The common header and the
 * policy header store the lengths of what follows them, so the body is built first and the common
 * header last. The DTK methods first call DoDtkProcess and return success without doing anything
 * when it is false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Melvato.Common;
using Melvato.Net;
using Melvato.Util;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Process.Agent.BzConfig;

namespace Melvato.BzProduct.Process.Agent
{
    public partial class AgentManager
    {

        /// <summary>
        /// 可搬製品が導入されているかを判断する(省電力用)
        /// </summary>
        /// <returns>true: 省電力機能が有効な関連製品が導入されている false:省電力機能が有効な関連製品が導入されていない</returns>
        public static bool IsInstalledUseEcoFamilyProduct()
        {
            // The scan stops at the first entry that decides the answer. An old-format entry
            // (ProductID 0) decides it either way, while a current-format entry can only decide
            // true, by having MCN_ECO enabled in its PIC. Exceptions are caught at each step, so
            // failures come back as false rather than propagating.
            MethodBase med = MethodBase.GetCurrentMethod();

            List<string> familyProductList = new List<string>();
            try
            {
                // Each returned string is later passed to GetProductInfoinRegistry as the lookup
                // path for one related product.
                familyProductList = Common.BzEnvironment.GetAgentOfFamilyProduct(true);
            }
            catch (System.Exception e)
            {
                // If the product list cannot be obtained at all, the method gives up at once and
                // returns false instead of scanning anything.
                NcLogger.Error(med, "IsInstalledUseEcoFamilyProduct() 共存製品情報の取得で例外が発生(GetAgentOfFamilyProduct)。");
                NcLogger.WriteException(e);
                return false;
            }

            if (familyProductList.Count == 0)
            {
                // An empty list is reported separately so the log shows that nothing was found to
                // check.
                NcLogger.Information(med, "IsInstalledUseEcoFamilyProduct() 省電力機能が有効な関連製品はインストールされていません。");
                return false;
            }

            foreach (var path in familyProductList)
            {
                try
                {
                    BzProductInfo familyproduct = BzEnvironment.GetProductInfoinRegistry(path);
                    // A ProductID of 0 sends the entry to the old-format product file check.
                    // GetOldProductInfoinProductFile takes no argument, so its result does not
                    // depend on which list entry led here.
                    if (familyproduct.ProductID == 0)
                    {
                        BzOldProductInfo oldfamilyproduct = BzEnvironment.GetOldProductInfoinProductFile();
                        // ProductCode -999 from the old-format check moves on to the next entry
                        // instead of deciding.
                        if (oldfamilyproduct.ProductCode == -999)
                        {
                            continue;
                        }
                        else
                        {
                            // Any other old-format result ends the whole scan here, even if later
                            // entries would have matched. Version 80 with ProductCode 0 or 1
                            // returns true, and every other combination returns false; for
                            // example, Version 80 with ProductCode 2 returns false immediately.
                            if (oldfamilyproduct.Version != 80)
                            {
                                //SVXG、VXGⅡどちらでもない
                                return false;
                            }
                            if (oldfamilyproduct.ProductCode == 0 || oldfamilyproduct.ProductCode == 1)
                            {
                                //SVXGかVXGⅡ
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }

                    // Current-format entries without a PIC string cannot be checked for MCN_ECO
                    // and are skipped.
                    if (string.IsNullOrEmpty(familyproduct.PIC))
                    {
                        continue;
                    }
                    if (BzEnvironment.UseFunctional(familyproduct.PIC, "MCN_ECO"))
                    {
                        NcLogger.Information(med, "IsInstalledUseEcoFamilyProduct() 省電力機能が有効な関連製品がインストールされています。");
                        return true;
                    }
                }
                catch (System.Exception e)
                {
                    // A failure on one entry is logged and does not stop the scan of the remaining
                    // entries.
                    NcLogger.Error(med, "IsInstalledUseEcoFamilyProduct() familyProductListの中身を確認中に例外が発生。");
                    NcLogger.WriteException(e);
                    continue;
                }
            }
            // Reached only when no entry decided: each one was skipped, failed, or had MCN_ECO
            // off.
            NcLogger.Information(med, "IsInstalledUseEcoFamilyProduct() 省電力機能が有効な関連製品はインストールされていません。");
            return false;
        }

        #region 外部プロセス連携メソッド

        #region WU処理連携メソッド

        /// <summary>
        /// SCHEDULE.INIを作成する(WU用)
        /// </summary>
        /// <returns></returns>
        private static bool MakeWUScheduleIni()
        {
            // Rebuilds SCHEDULE.INI from scratch in this order: create the target folder if
            // needed, delete any previous copy, copy in the template from the environment folder,
            // and only then overwrite keys with policy values. Deleting first means that when the
            // template is missing, false is returned and no stale file is left at the target path.
            MethodBase med = MethodBase.GetCurrentMethod();

            NcLogger.Trace(med, "MakeWUScheduleIni() 処理を開始。");

            //お引越し先ディレクトリの作成
            string scheduleIniDir = NcEnvironment.ProgramDataDirectoryPathName + @"\Pref\4610";
            // The folder is created before the copy because copying into a missing directory would
            // fail.
            if (!FileUtil.ExistDirectory(scheduleIniDir))
            {
                FileUtil.CreateDirectory(scheduleIniDir);
            }

            //Scheduleファイル削除
            string scheduleIniFilePath = scheduleIniDir + @"\SCHEDULE.INI";
            if (FileUtil.ExistFile(scheduleIniFilePath))
            {
                FileUtil.DeleteFile(scheduleIniFilePath);
            }

            //雛形取得
            string originalScheduleIniPath = NcEnvironment.MakeEnvironmentFilePath("SCHEDULE.INI");

            //雛形ファイル存在確認
            if (!FileUtil.ExistFile(originalScheduleIniPath))
            {
                // A missing template is a hard failure; the method writes no keys and returns
                // false.
                NcLogger.Error(med, "MakeWUScheduleIni() 雛形となるSHCEDULE.INIが存在しないためエラー。");
                return false;
            }

            //雛形をコピー
            FileUtil.CopyFile(originalScheduleIniPath, scheduleIniFilePath);
            // The copy is verified by checking that the file exists, so a copy that fails without
            // throwing is still reported as false.
            if (!FileUtil.ExistFile(scheduleIniFilePath))
            {
                NcLogger.Error(med, "MakeWUScheduleIni() 雛形ファイルのコピーに失敗。");
                return false;
            }

            //コピーファイルの内容変更
            try
            {


                //[SCHEDULE]
                IniConfigFile.WriteValue(scheduleIniFilePath, "SCHEDULE", "SCHEDULEKIND", BzManagePolicy.GetPolicyValueAsInt("WU_SCH_SCHEDULEKIND").ToString());

                //[ACTION]
                IniConfigFile.WriteValue(scheduleIniFilePath, "ACTION", "INFOERR", BzManagePolicy.GetPolicyValueAsInt("WU_ACT_INFOERR").ToString());
                IniConfigFile.WriteValue(scheduleIniFilePath, "ACTION", "ERRACTION", BzManagePolicy.GetPolicyValueAsInt("WU_ACT_ERRACTION").ToString());
                IniConfigFile.WriteValue(scheduleIniFilePath, "ACTION", "MICROSOFTWEBSERVER", BzManagePolicy.GetPolicyValueAsInt("WU_ACT_MICROSOFTWEBSERVER").ToString());
                // Boolean policies are written inverted: true becomes "0" and false becomes "1".
                // Every key in this method that is written from a boolean policy follows the same
                // mapping, so WU_ACT_TESTUPDATE = true yields TESTUPDATE=0.
                IniConfigFile.WriteValue(scheduleIniFilePath, "ACTION", "TESTUPDATE", BzManagePolicy.GetPolicyValueAsBool("WU_ACT_TESTUPDATE") ? "0" : "1");


                BzClientData clientData = new BzClientData();
                // BACKUPMODE is forced to "1" only when the client environment call returns 0 and
                // RepairType is 4. A non-zero return, or any other RepairType, falls back to the
                // WU_ACT_BACKUPMODE policy value.
                if (ConfigManager.GetBzConfig().SC_GetClientEnv_Direct(clientData) == 0)
                {
                    if (clientData.Information.RepairType == 4)
                        IniConfigFile.WriteValue(scheduleIniFilePath, "ACTION", "BACKUPMODE", "1");
                    else
                        IniConfigFile.WriteValue(scheduleIniFilePath, "ACTION", "BACKUPMODE", BzManagePolicy.GetPolicyValueAsInt("WU_ACT_BACKUPMODE").ToString());
                }
                else
                {
                    IniConfigFile.WriteValue(scheduleIniFilePath, "ACTION", "BACKUPMODE", BzManagePolicy.GetPolicyValueAsInt("WU_ACT_BACKUPMODE").ToString());
                }


                //[WU_REG]
                IniConfigFile.WriteValue(scheduleIniFilePath, "REG_WU", "WUSERVER", BzManagePolicy.GetPolicyValue("WU_REG_WUSERVER", true));
                // WUSTATUSSERVER is filled from the same WU_REG_WUSERVER policy as WUSERVER, so
                // both keys always receive the same value.
                IniConfigFile.WriteValue(scheduleIniFilePath, "REG_WU", "WUSTATUSSERVER", BzManagePolicy.GetPolicyValue("WU_REG_WUSERVER", true));

                //[WEBPROXY]
                bool isSetWUAgentProxySettingFromPolicy = false;
                // プロキシ設定取得(省電力)
                try
                {
                    // If WU_WPR_AutoAgentProxy cannot be read, the flag stays false and the proxy
                    // keys come from the WU_WPR_* policies instead of the registry.
                    isSetWUAgentProxySettingFromPolicy = BzManagePolicy.GetPolicyValueAsBool("WU_WPR_AutoAgentProxy");
                }
                catch (System.Exception e)
                {
                    NcLogger.Error(med, "MakeWUScheduleIni() WU_WPR_AutoAgentProxyの設定が確認できなかったため、運用ポリシーの設定で動作します。内容：{0}", e.Message);
                }

                // In registry mode, the values come from the agent's own registry key under
                // HKEY_LOCAL_MACHINE. A UseProxy DWORD of 1 becomes "0" and any other value
                // becomes "1", matching the inverted boolean convention.
                if (isSetWUAgentProxySettingFromPolicy)
                {
                    // Proxyの設定変更(省電力方式)
                    IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "UseProxyServer", RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "UseProxy") == 1 ? "0" : "1");
                    IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "ProxyAddress", RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "ProxyURL"));
                    IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "ProxyPort", RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "ProxyURLPort").ToString());
                    string proxyUserString = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "ProxyUser");
                    // With no proxy user, UserCertify is set to "1", and UserName and UserPassword
                    // are written with the empty registry value and an empty string. When a user
                    // is set, UserCertify becomes "0" and the password is fetched through
                    // NetworkUtil.GetMyProxyPassword.
                    if (string.IsNullOrEmpty(proxyUserString))
                    {
                        IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "UserCertify", "1");
                        IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "UserName", proxyUserString);
                        IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "UserPassword", string.Empty);
                    }
                    else
                    {
                        IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "UserCertify", "0");
                        IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "UserName", proxyUserString);
                        IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "UserPassword", NetworkUtil.GetMyProxyPassword());
                    }
                }
                else
                {
                // 通常方式
                IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "UseProxyServer", BzManagePolicy.GetPolicyValueAsBool("WU_WPR_UseProxyServer") ? "0" : "1");
                    // In policy mode, each WEBPROXY key is taken directly from its matching
                    // WU_WPR_* policy.
                    IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "ProxyAddress", BzManagePolicy.GetPolicyValue("WU_WPR_ProxyAddress", true));
                    IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "ProxyPort", BzManagePolicy.GetPolicyValueAsInt("WU_WPR_ProxyPort").ToString());
                    IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "UserCertify", BzManagePolicy.GetPolicyValueAsBool("WU_WPR_UserCertify") ? "0" : "1");
                    IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "UserName", BzManagePolicy.GetPolicyValue("WU_WPR_UserName", true));
                    IniConfigFile.WriteValue(scheduleIniFilePath, "WEBPROXY", "UserPassword", BzManagePolicy.GetPolicyValue("WU_WPR_UserPassword", true));
                }

                //[MICROSOFT]
                IniConfigFile.WriteValue(scheduleIniFilePath, "MICROSOFT", "CRITICALUPDATE", BzManagePolicy.GetPolicyValueAsBool("WU_MST_UpdatePatch.1.CRITICALUPDATE") ? "0" : "1");
                IniConfigFile.WriteValue(scheduleIniFilePath, "MICROSOFT", "SECURITYUPDATE", BzManagePolicy.GetPolicyValueAsBool("WU_MST_UpdatePatch.1.SECURITYUPDATE") ? "0" : "1");
                IniConfigFile.WriteValue(scheduleIniFilePath, "MICROSOFT", "SERVICEPACKUPDATE", BzManagePolicy.GetPolicyValueAsBool("WU_MST_UpdatePatch.1.SERVICEPACKUPDATE") ? "0" : "1");
                IniConfigFile.WriteValue(scheduleIniFilePath, "MICROSOFT", "OFFICEUPDATE", BzManagePolicy.GetPolicyValueAsBool("WU_MST_UpdatePatch.1.OFFICEUPDATE") ? "0" : "1");
                IniConfigFile.WriteValue(scheduleIniFilePath, "MICROSOFT", "DRIVERUPDATE", BzManagePolicy.GetPolicyValueAsBool("WU_MST_UpdatePatch.1.DRIVERUPDATE") ? "0" : "1");
                IniConfigFile.WriteValue(scheduleIniFilePath, "MICROSOFT", "DEFINITIONUPDATE", BzManagePolicy.GetPolicyValueAsBool("WU_MST_UpdatePatch.1.DEFINITIONUPDATE") ? "0" : "1");
                bool SOFTWAREUPDATE = false;
                // SOFTWAREUPDATE and End_Shutdown are read inside their own try blocks. A policy
                // that lacks them still produces a complete INI, with "1" for SOFTWAREUPDATE and
                // "0" for End_Shutdown.
                try
                {
                    SOFTWAREUPDATE = BzManagePolicy.GetPolicyValueAsBool("WU_MST_UpdatePatch.1.SOFTWAREUPDATE");
                }
                catch
                {
                    SOFTWAREUPDATE = false;
                }
                IniConfigFile.WriteValue(scheduleIniFilePath, "MICROSOFT", "SOFTWAREUPDATE", SOFTWAREUPDATE ? "0" : "1");     // V30対応:SOFTWAREUPDATE 言語プラス対応

                //[LOCAL_SETTING]
                int endShutdown = 0;
                try
                {
                    endShutdown = BzManagePolicy.GetPolicyValueAsInt("WU_LST_End_Shutdown");
                }
                catch
                {
                    endShutdown = 0;
                }
                IniConfigFile.WriteValue(scheduleIniFilePath, "LOCAL_SETTING", "End_Shutdown", endShutdown.ToString());

                NcLogger.Trace(med, "MakeWUScheduleIni() SCHEDULE.INIの更新に成功。");
                return true;
            }
            catch (System.Exception e)
            {
                // Any other exception while writing keys returns false. The copied SCHEDULE.INI is
                // not removed, so it keeps whatever keys were written before the failure.
                NcLogger.Error(med, "MakeWUScheduleIni() SHCEDULE.INIを更新中に例外が発生。内容：{0}", e.Message);
                return false;
            }
        }
        #endregion
        #region DTK連携メソッド

        /// <summary>
        /// エラーメッセージの表示設定をswct_xx.msgファイルに書き込む。
        /// </summary>
        /// <param name="isDisplay">true 表示 false 非表示</param>
        /// <returns>処理結果  true : 正常終了 false : 異常終了</returns>
        internal static bool UpdateProhibitMessageSetting(bool isDisplay)
        {
            // Rewrites the ON/OFF field of every line in the message definition file. Lines
            // containing any code from the policy's HiddenMsg list are always forced to OFF, and
            // all other lines are set to ON or OFF according to isDisplay.
            MethodBase med = MethodBase.GetCurrentMethod();

            NcLogger.Trace(med, "UpdateProhibitMessageSetting() 処理を開始。表示設定：{0}", isDisplay);

            // DTK連携対応判定
            if (!DoDtkProcess())
            {
                // When DTK integration is off, the file is left untouched and true is returned, so
                // callers treat the skip as success.
                NcLogger.Information(med, "UpdateProhibitMessageSetting():DTK連携無効のためスキップ");
                return true;
            }
            NcLogger.Information(med, "UpdateProhibitMessageSetting():DTK連携有効");

            //【メッセージレベル定義ファイルパスを設定】
            //定義ファイルパス
            // /windir/system32/_EXTENSION/swct_ja.msg   (日本語の場合)
            // /windir/system32/_EXTENSION/swct_en.msg   (その他の場合)
            string baseDir = Path.Combine(Environment.GetEnvironmentVariable("windir"), Melvato.Util.OsInformation.Is64BitOS() ? "SysWOW64" : "System32");
            Encoding enc;
            string fileName;
            // Japanese culture selects swct_ja.msg; Chinese and every other language use
            // swct_en.msg.
            if (NcCultureInfo.CurrentCulture.TwoLetterISOLanguageName == NcCultureInfo.LANG_JA)
            {
                fileName = "swct_ja.msg";
            }
            else if(NcCultureInfo.CurrentCulture.TwoLetterISOLanguageName == NcCultureInfo.LANG_ZH)
            {
                fileName = "swct_en.msg";//中国語で追加
            }
            else
            {
                fileName = "swct_en.msg";
            }
            string messageListFilePath = FileUtil.JoinPathName(baseDir, "_Extension", fileName);
            // The file is read and written as UTF-16 (Encoding.Unicode). Reader and writer share
            // this encoding so that text the method does not change keeps its bytes.
            enc = Encoding.Unicode;

            // ファイル存在チェック
            if (!FileUtil.ExistFile(messageListFilePath))
            {
                // A missing definition file is an error here, unlike a disabled DTK integration,
                // which is reported as success.
                NcLogger.Error(med, "UpdateProhibitMessageSetting() 連携用メッセージ定義ファイルが存在しないためエラー。パス：{0}", messageListFilePath);
                return false;
            }
            NcLogger.Information(med, "UpdateProhibitMessageSetting() 連携用メッセージ定義ファイル：{0}", messageListFilePath);

            // 変更対象メッセージコードリストの取得
            //サーバより取得した値が格納されている運用ポリシーファイルから値を取得
            List<string> messageCodeList = new List<string>(NcPolicy.GetAttributeValues(@"/DTK/Agent/swctmsg/HiddenMsgList/HiddenMsg", "code"));

            // ファイル読み込み
            string aftData = null;
            try
            {
                // The whole file is read into memory, and the reader is closed before the writer
                // opens the same path. A read failure returns false before anything is written,
                // leaving the file unchanged.
                using (StreamReader sr = new StreamReader(messageListFilePath, enc))
                {
                    string lineBuf = string.Empty;
                    bool setMatch = false;
                    while ((lineBuf = sr.ReadLine()) != null)
                    {
                        // 配列でチェック
                        setMatch = false;
                        // A code matches when it appears anywhere in the line, not only in a
                        // particular field, and the first match is enough.
                        foreach (string key in messageCodeList)
                        {
                            if (lineBuf.Contains(key))
                            {
                                setMatch = true;
                                break;
                            }
                        }

                        //非表示対象のメッセージは常に非表示に設定
                        if (setMatch)
                        {
                            // Only tab-delimited tokens are replaced, so "ON" or "OFF" elsewhere
                            // in the text is not touched. With isDisplay false, an unlisted line
                            // holding "\tON\t" gets "\tOFF\t"; with isDisplay true it gets
                            // "\tON\t" instead. A listed line gets OFF in both cases.
                            aftData += lineBuf.Replace("\tON\t", "\tOFF\t");
                            // Every line, including the last, is followed by Environment.NewLine,
                            // so the rewritten file always ends with a line break.
                            aftData += Environment.NewLine;
                        }
                        else if (isDisplay)
                        {
                            aftData += lineBuf.Replace("\tOFF\t", "\tON\t");
                            aftData += Environment.NewLine;
                        }
                        else
                        {
                            aftData += lineBuf.Replace("\tON\t", "\tOFF\t");
                            aftData += Environment.NewLine;
                        }
                    }
                    sr.Close();
                }
            }
            catch (System.Exception e)
            {
                NcLogger.Error(med, "UpdateProhibitMessageSetting() ファイル読み込み中に例外が発生。内容：{0}", e.Message);
                return false;
            }
            // ファイル書き込み
            try
            {
                // Passing false for append truncates the file, so the new text replaces the old
                // content entirely. If the file had no lines, aftData is still null and nothing is
                // written.
                using (StreamWriter sw = new StreamWriter(messageListFilePath, false, enc))
                {
                    sw.Write(aftData);
                    sw.Close();
                }
            }
            catch (System.Exception e)
            {
                NcLogger.Error(med, "UpdateProhibitMessageSetting() ファイル書き込み中に例外が発生。内容：{0}", e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// DTK用ポリシーデータファイルを作成する(web通信用のメソッド)
        /// </summary>
        /// <returns></returns>
        public static NcResponse ExecMakeDTKPolicyDat()
        {
            // Wraps MakeDTKPolicyDat(false) for callers that expect an NcResponse. Success maps to
            // (true, 0); both a false result and an exception map to (false, -1000), so the code
            // alone does not tell the two apart.
            try
            {
                if (MakeDTKPolicyDat())
                {
                    return new NcResponse(true, 0);
                }
                else
                {
                    return new NcResponse(false, -1000);
                }
            }
            catch (System.Exception e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ExecMakeDTKPolicyDat() 処理の実行中に例外が発生。内容：{0}", e.Message);
                return new NcResponse(false, -1000);
            }
        }
        /// <summary>
        /// DTK用ポリシーデータファイルを作成する(Mtp強制有効化処理からの指示によりポリシーファイルを強制作成する場合です)
        /// </summary>
        /// <returns></returns>
        public static NcResponse ExecMakeDTKPolicyDatForForceEnableMtp()
        {
            // Uses the same mapping as ExecMakeDTKPolicyDat but passes true. MakeDTKPolicyDatBody
            // then forwards isForceEnableMtp to MakeDTKPolicyMainData.
            try
            {
                if (MakeDTKPolicyDat(true))
                {
                    return new NcResponse(true, 0);
                }
                else
                {
                    return new NcResponse(false, -1000);
                }
            }
            catch (System.Exception e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ExecMakeDTKPolicyDatForForceEnableMtp() 処理の実行中に例外が発生。内容：{0}", e.Message);
                return new NcResponse(false, -1000);
            }
        }

        /// <summary>
        /// DTK用ポリシーデータファイルを作成する
        /// </summary>
        /// <returns></returns>
        public static bool MakeDTKPolicyDat()
        {
            // Keeps the parameterless form; it never sets isForceEnableMtp.
            return MakeDTKPolicyDat(false);
        }
        /// <summary>
        /// DTK用ポリシーデータファイルを作成する
        /// </summary>
        /// <param name="isForceEnableMtp">true で 強制作成</param>
        /// <returns></returns>
        public static bool MakeDTKPolicyDat(bool isForceEnableMtp)
        {
            // Returns true without doing anything when DoDtkProcess is false. Otherwise, the
            // registry key and value name that locate the DTK folder are read from policy, and
            // SWCT_CTPOLICYDATA.DAT is placed in that folder.
            MethodBase med = MethodBase.GetCurrentMethod();

            NcLogger.Trace(med, "MakeDTKPolicyDat():DTK連携ポリシーファイルを生成します");

            // DTK連携対応判定
            if (!DoDtkProcess())
            {
                NcLogger.Information(med, "MakeDTKPolicyDat():DTK連携無効のためスキップ");
                return true;
            }
            NcLogger.Information(med, "MakeDTKPolicyDat():DTK連携有効");

            // DTK監視サービスのインストールフォルダを取得する
            string logDirectory = null;
            try
            {
                // A failed registry read returns false before any file is deleted or created.
                logDirectory = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcPolicy.GetValue(@"/DTK/Agent/ProductInfo/Registry/Key/Service"), NcPolicy.GetValue(@"/DTK/Agent/ProductInfo/Registry/Entry/LogDirectory"));
            }
            catch (System.Exception ex)
            {
                NcLogger.Error(med, "MakeDTKPolicyDat() DTKのインストール情報が見つからない。例外：{0}", ex.Message);
                return false;
            }
            // From here on, logDirectory holds the full path of the data file, not a directory.
            logDirectory = Path.Combine(logDirectory, "SWCT_CTPOLICYDATA.DAT");
            // Deleting an existing file matters because MakeDTKPolicyDatBody opens it with
            // File.OpenWrite, which does not truncate. Without the delete, a shorter new file
            // would keep the trailing bytes of the old one.
            if (FileUtil.ExistFile(logDirectory))
            {
                FileUtil.DeleteFile(logDirectory);
            }
            // The registry step and the file step both run even if the first fails. The result is
            // false if either fails, so a false return does not say which one.
            bool result = true;

            // 連携レジストリ生成
            if (!MakeDTKPolicyRegistry())
            {
                NcLogger.Error(med, "MakeDTKPolicyDat() DTK連携レジストリの作成に失敗しました。");
                result = false;
            }
            // ポリシーファイル生成
            if (!MakeDTKPolicyDatBody(logDirectory, isForceEnableMtp))
            {
                NcLogger.Error(med, "MakeDTKPolicyDat() DTK連携ファイルの作成に失敗しました。");
                result = false;
            }
            return result;
        }
        /// <summary>
        /// ポリシー連携用データファイル作成
        /// </summary>
        private static bool MakeDTKPolicyDatBody(string path, bool isForceEnableMtp)
        {

            // Blocks are written in the order header, header2, mainHeader, mainData, but built in
            // a different order. The body comes first so mainHeader can store its length, and the
            // common header comes last because it stores the combined length of the other three.
            MethodBase med = MethodBase.GetCurrentMethod();
            NcLogger.Trace(med, "MakeDTKPolicyDatBody() 処理を開始。連携ファイル：{0}", path);

            try
            {
                //Encodingを指定しないとドキュメントオブジェクト成型時にエンコードで字化けを起こす
                Encoding enc = Encoding.GetEncoding("UTF-8");
                NcLogger.Trace(med, "エンコード={0}", enc);

                // Worked example: a 100-byte body and a 10-character ASCII device ID give a
                // 36-byte header2 and a 16-byte mainHeader. The common header stores 152 and is
                // itself 163 bytes, for a 315-byte file. A null block from any builder throws
                // inside this try and returns false, after OpenWrite has already created the file.
                using (BinaryWriter bwOutput = new BinaryWriter(File.OpenWrite(path), enc))
                {
                    // ポリシー業務データ部
                    byte[] mainData = MakeDTKPolicyMainData(enc, isForceEnableMtp);
                    // ポリシー業務ヘッダ部
                    byte[] mainHeader = MakeDTKPolicyMainHeader(mainData.Length);
                    // ポリシー共通ヘッダ２部
                    byte[] header2 = null;

                    // 機器IDを取得するには対象のレジストリを解析する必要があるため「ポリシー業務データ部」を先に処理する
                    header2 = MakeDTKPolicyHeader2Data();

                    // ポリシー共通ヘッダ部
                    byte[] header = MakeDTKPolicyHeaderData(header2.Length + mainData.Length + mainHeader.Length);

                    // ファイル出力
                    bwOutput.Write(header);
                    bwOutput.Write(header2);
                    bwOutput.Write(mainHeader);
                    bwOutput.Write(mainData);

                }
                // Reaching this point means all four blocks were written and the writer and file
                // were closed by the using block.
                NcLogger.Information(med, "DTK連携ファイルを作成しました。");
                return true;
            }
            catch (System.Exception e)
            {
                NcLogger.Error(med, "MakeDTKPolicyDatBody() 処理の実行中に例外が発生。内容：{0}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// DTKポリシー部ヘッダ作成
        /// </summary>
        /// <returns></returns>
        private static byte[] MakeDTKPolicyHeaderData(int mainBuffer)
        {
            // Builds the 163-byte common header. It holds a 0x02 char, 156 zero bytes, a '\0' char
            // and a 0x01 char, then mainBuffer as a 4-byte integer in the machine's byte order.
            MethodBase med = MethodBase.GetCurrentMethod();

            NcLogger.Trace(med, "MakeDTKPolicyHeaderData() 処理を開始。");

            try
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    // The writer uses its default UTF-8 encoding, so each of these control chars
                    // is written as a single byte. This keeps the header length fixed at 163.
                    using (BinaryWriter bwOutput = new BinaryWriter(ms))
                    {
                        //システム管理情報ヘッダ共通部
                        bwOutput.Write(Convert.ToChar(0x02));

                        // 未使用領域
                        for (int i = 0; i < 156; i++)
                        {
                            bwOutput.Write((byte)0x00);
                        }

                        //証拠とするデータダイジェストの未使用
                        bwOutput.Write('\0');

                        //後続のヘッダ数
                        bwOutput.Write(Convert.ToChar(0x01));

                        //バッファデータの長さ
                        bwOutput.Write(BitConverter.GetBytes(mainBuffer));

                        bwOutput.Flush();
                        return ms.ToArray();
                    }
                }
            }
            catch (System.Exception e)
            {
                NcLogger.Error(med, "MakeDTKPolicyHeaderData() 処理の実行中に例外が発生。内容：{0}", e.Message);
                // On an exception null is returned, and MakeDTKPolicyDatBody then fails when
                // writing the null array and reports false.
                return null;
            }
        }

        /// <summary>
        /// ユーザ情報固有部ヘッダ作成
        /// </summary>
        /// <returns></returns>
        private static byte[] MakeDTKPolicyHeader2Data()
        {
            // Builds the device/time block: two fixed 4-byte integers (62 and 292), the device ID
            // from BzEnvironment.GetMyDeviceID, two '\0' chars, then DateTime.UtcNow.Ticks and
            // DateTime.Now.Ticks as 8-byte integers.
            MethodBase med = MethodBase.GetCurrentMethod();

            NcLogger.Trace(med, "MakeDTKPolicyHeader2Data() 処理を開始。");

            try
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    // The device ID is written as UTF-8 through the writer's default encoding, so
                    // this block's size depends on the ID. A 10-character ASCII ID gives 4 + 4 +
                    // 10 + 1 + 1 + 8 + 8 = 36 bytes, and a non-ASCII character takes more than one
                    // byte.
                    using (BinaryWriter bwOutput = new BinaryWriter(ms))
                    {
                        //情報ヘッダ部の長さ
                        bwOutput.Write(BitConverter.GetBytes(62));

                        //情報の長さ
                        bwOutput.Write(BitConverter.GetBytes(292));

                        //デバイスＩＤ
                        bwOutput.Write(BzEnvironment.GetMyDeviceID().ToCharArray());

                        //NULL文字
                        bwOutput.Write('\0');

                        //UTCフラグ
                        bwOutput.Write('\0');

                        //UTC
                        bwOutput.Write(BitConverter.GetBytes(DateTime.UtcNow.Ticks));

                        //Local
                        bwOutput.Write(BitConverter.GetBytes(DateTime.Now.Ticks));

                        // Ticks count 100-nanosecond intervals since 0001-01-01. The UTC and local
                        // values are taken by separate calls, so they can differ by more than the
                        // time-zone offset by a few ticks.
                        bwOutput.Flush();
                        return ms.ToArray();
                    }
                }
            }
            catch (System.Exception e)
            {
                NcLogger.Error(med, "MakeDTKPolicyHeader2Data() 処理の実行中に例外が発生。内容：{0}", e.Message);
                // Null here makes header2.Length throw in MakeDTKPolicyDatBody, which then returns
                // false.
                return null;
            }
        }

        /// <summary>
        /// DTKポリシーデータ部ヘッダ
        /// </summary>
        /// <returns></returns>
        private static byte[] MakeDTKPolicyMainHeader(int mainDataSize)
        {
            // Always 16 bytes: four 4-byte integers in the machine's byte order. The first three
            // are fixed (10, 0, 0), and the last is the body length passed in, for example 100 for
            // a 100-byte body.
            MethodBase med = MethodBase.GetCurrentMethod();

            NcLogger.Trace(med, "MakeDTKPolicyMainHeader() 処理を開始。");

            try
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    using (BinaryWriter bwOutput = new BinaryWriter(ms))
                    {
                        //情報ヘッダ部の長さ
                        bwOutput.Write(BitConverter.GetBytes(10));

                        //情報ヘッダ部の長さ
                        bwOutput.Write(BitConverter.GetBytes(0));

                        //最終更新あり
                        bwOutput.Write(BitConverter.GetBytes(0));

                        //ポリシーデータ部長さ
                        bwOutput.Write(BitConverter.GetBytes(mainDataSize));

                        bwOutput.Flush();
                        return ms.ToArray();
                    }
                }
            }
            catch (System.Exception e)
            {
                NcLogger.Error(med, "MakeDTKPolicyMainHeader() 処理の実行中に例外が発生。内容：{0}", e.Message);
                // Returning null here makes the length sum for the common header throw in
                // MakeDTKPolicyDatBody, which turns it into a false result.
                return null;
            }
        }

        #endregion

        #endregion
    }
}
