/*
 * Builds the security-check schedule in the shared ConfigXml property by combining a user schedule
 * file with values from the management policy. The policy-aware LoadScheduleConfigFile first
 * initialises BzManagePolicy, then branches on the policy's change setting. It either keeps the
 * user file, replaces everything with policy values, or loads both and, when their policy sections
 * differ, overwrites the user sections, saves to the per-user temporary path and reloads from
 * there. Reads come from the ProgramData Pref file or the temporary file, and the only write goes
 * to the temporary file. Each load and save reports success as a bool and logs its failures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SmartOperationManager.Xml;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SmartOperationManager.Common
{
    /// <summary>
    /// セキュリティ管理スケジュールパラメータ管理クラス
    /// </summary>
    public class SecurityScheduleManager
    {
        /// <summary>変更可能ステータス</summary>
        public enum CHANGE_SCHEDULE_STATUS
        {
            /// <summary>
            /// Policy value 0: the management server's schedule is applied and the user file is not
            /// read.
            /// </summary>
            USER_NOT_CHANGE = 0,
            /// <summary>
            /// Policy value 1: the user's file wins, and the policy is used only when that file
            /// cannot be read.
            /// </summary>
            USER_CAN_CHANGE = 1,
            /// <summary>
            /// Value 2, and any value other than 0 or 1, takes the branch that loads both sources
            /// and lets differing policy values overwrite the user sections.
            /// </summary>
            INIT_BY_ADMIN = 2,
        }

        /// <summary>
        /// Holds the schedule from the most recent load, and each successful load replaces it. The
        /// compare, copy and save steps all read or write this instance, so a load must run before
        /// them; it is null until one succeeds.
        /// </summary>
        public BzSecScheduleXml ConfigXml { set; get; }             // 設定ファイル改訂

        /// <summary>
        /// Stored as an int in SchedulePlan.ScheduleCategory. LoadScheduleFromManagePolicy picks
        /// everyday when bit 128 of the week policy value is set, otherwise week.
        /// </summary>
        public enum ScheduleCategory
        {
            week = 0,
            everyday = 1
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        private const string CONFIG_FILE_NAME = "BzSecSchedule.xml";

        /// <summary>
        /// Policy keys read through BzManagePolicy; this one selects the branch in
        /// LoadScheduleConfigFile(long, string) and is compared against CHANGE_SCHEDULE_STATUS
        /// values.
        /// </summary>
        public const string POLICY_KEY_CAN_CHANGE = "SE_CM_SEC_Check";
        public const string POLICY_KEY_WAIT_ACTIVE = "SE_CM_SEC_CheckLogonTime";
        public const string POLICY_KEY_WAIT_TIME = "SE_CM_SEC_LogonWaitTime";
        public const string POLICY_KEY_ENABLE_ACTIVE = "SE_CM_SEC_CheckSchedule";
        /// <summary>
        /// Read as an int bit mask: bits 1, 2, 4, 8, 16, 32 and 64 mark Sunday through Saturday,
        /// and bit 128 selects the everyday category.
        /// </summary>
        public const string POLICY_KEY_WEEK = "SE_CM_SEC_CheckWeek";
        /// <summary>
        /// LoadScheduleFromManagePolicy treats any exception while reading this key as false.
        /// </summary>
        public const string POLICY_KEY_WEEK_LOGON_RECHECK = "SE_CM_SEC_CheckWeekLogonRecheck";

        /// <summary>
        /// 設定値の読込
        /// </summary>
        /// <returns>読込結果</returns>
        public bool LoadScheduleConfigFile()
        {
            MethodBase meth = MethodBase.GetCurrentMethod();
            string filePath = GetConfigFilePath();
            // If the file is missing, ConfigXml keeps its previous value and false is returned.
            if (FileUtil.Exists(filePath))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(BzSecScheduleXml));
                using (XmlTextReader reader = new XmlTextReader(filePath))
                {
                    // Clearing the resolver stops the reader from fetching external DTDs or
                    // entities referenced by the file.
                    reader.XmlResolver = null;
                    try
                    {
                        // ConfigXml is assigned only after Deserialize returns. Malformed content
                        // surfaces as InvalidOperationException, which is logged, and false is
                        // returned with ConfigXml unchanged; other exception types are not caught
                        // here.
                        ConfigXml = (BzSecScheduleXml)serializer.Deserialize(reader);
                    }
                    catch (InvalidOperationException ioex)
                    {
                        NcLogger.Error(ioex);
                        return false;
                    }
                }
            }
            else
            {
                // エラーログ出力
                NcLogger.Error(meth, "BzSecSchedule.xmlが存在しません。");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 設定値の読込
        /// </summary>
        /// <returns>読込結果</returns>
        public bool LoadTempScheduleConfigFile()
        {
            MethodBase meth = MethodBase.GetCurrentMethod();
            // Uses the same reading steps as LoadScheduleConfigFile, but reads from the per-user
            // temporary path that SaveScheduleSettingFile writes. The missing-file log names the
            // same file because both paths share CONFIG_FILE_NAME.
            string filePath = GetTempConfigFilePath();
            if (FileUtil.Exists(filePath))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(BzSecScheduleXml));
                using (XmlTextReader reader = new XmlTextReader(filePath))
                {
                    reader.XmlResolver = null;
                    try
                    {
                        ConfigXml = (BzSecScheduleXml)serializer.Deserialize(reader);
                    }
                    catch (InvalidOperationException ioex)
                    {
                        NcLogger.Error(ioex);
                        return false;
                    }
                }
            }
            else
            {
                // エラーログ出力
                NcLogger.Error(meth, "BzSecSchedule.xmlが存在しません。");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 設定値の読込（CitrixAppLayeringのポリシー機能を使用するとき用）
        /// </summary>
        /// <param name="policyID">ポリシーID</param>
        /// <param name="policyVersion">ポリシーバージョン</param>
        /// <returns>読込結果</returns>
        public bool LoadScheduleConfigFile(long policyID, string policyVersion)
        {
            MethodBase meth = MethodBase.GetCurrentMethod();
            bool result = true;

            NcLogger.Trace(meth, "スケジュール設定ファイルロード開始");

            // The policy is initialised up front so a failure stops before any file is read;
            // LoadScheduleFromManagePolicy initialises it again before reading values.
            result = BzManagePolicy.Initialize(policyID, policyVersion, NcComponent.COMPONENT_GROUP_CONSOLE_KEY);

            if (result == false)
            {
                NcLogger.Error(meth, "運用ポリシーの初期化に失敗したため、スケジュール設定の読み込みができません。");
                return result;
            }

            // The returned int picks one of three branches: 1, 0, or anything else.
            int canChangeValue = BzManagePolicy.GetPolicyValueAsInt(POLICY_KEY_CAN_CHANGE);
            // 設定ファイルの確認
            if (canChangeValue == (int)CHANGE_SCHEDULE_STATUS.USER_CAN_CHANGE)
            {// ポリシー: スケジュールは利用者が変更できる(1)
                NcLogger.Trace(meth, "利用者の設定を優先する設定になっています。");
                // On success result stays true and control falls through to the final return with
                // the user file's contents in ConfigXml.
                result = LoadScheduleConfigFile();
                if (result == false)
                {// 設定ファイルが読み込めっていない場合
                 // ローカルポリシー値をコピーして利用する
                 // 一時ファイルに保存処理は行わない
                 // → 再起動するときに保存することで診断実施日を事前に診断機器に配信できるようにする

                    BzSecScheduleXml newPolicySchedule = null;   // Web管理サーバから取得したスケジュール
                    // The policy schedule is fetched here and copied into a fresh ConfigXml;
                    // if the fetch fails, ConfigXml is left as it was.
                    result = LoadScheduleFromManagePolicy(policyID, policyVersion, out newPolicySchedule);
                    // The fallback lives in memory only; nothing is saved in this branch.
                    if (result)
                    {
                        // The failed load did not assign ConfigXml, so it may be null; a fresh
                        // instance receives the copied policy sections.
                        ConfigXml = new BzSecScheduleXml();
                        CopyPolicyScheduleForUserSchedule(newPolicySchedule);
                    }
                    return result;
                }
            }
            else if (canChangeValue == (int)CHANGE_SCHEDULE_STATUS.USER_NOT_CHANGE)
            {// ポリシー: Web管理サーバで値を制御し、変更させない(0)
                NcLogger.Trace(meth, "管理者の設定を優先する設定になっています。");

                // 値変更ファイルは初期化
                ConfigXml = new BzSecScheduleXml();

                BzSecScheduleXml newPolicySchedule = null;   // Web管理サーバから取得したスケジュール
                // If fetching fails here, ConfigXml stays the empty instance created just above.
                result = LoadScheduleFromManagePolicy(policyID, policyVersion, out newPolicySchedule);
                if (result == false)
                {
                    return result;
                }

                // 初期値ポリシーをユーザー設定ファイルにコピー
                CopyPolicyScheduleForUserSchedule(newPolicySchedule);
            }
            else
            {// ポリシー: Web管理サーバで値を制御するが、端末側でも変更できる(2)
                NcLogger.Trace(meth, "初期値を設定した後、利用者の設定を優先する設定になっています。");

                // 診断機器に設定してあるファイルを読込
                result = LoadScheduleConfigFile();

                // Web管理サーバのポリシーを読込、設定していということでWeb管理サーバのポリシー優先で適用する
                BzSecScheduleXml newPolicySchedule = null;   // Web管理サーバから取得したスケジュール
                // The user file's load result is overwritten by this fetch result, so only a
                // policy failure stops this branch. ConfigXml keeps whatever the user file load
                // produced.
                result = LoadScheduleFromManagePolicy(policyID, policyVersion, out newPolicySchedule);
                if (result == false)
                {
                    return result;
                }

                // 両方の値が異なる場合はポリシー設定の内容を適用する
                // ※一時ファイルに保存して、利用者には通知しない(設定メニュー上はポリシーの値が表示されるように一時ファイルに保存する)
                if (ComparePolicySchedule(newPolicySchedule) == false)
                {
                    // Example: the policy now sets the wait time to 10, but the stored
                    // PolicySchedule has 5. The compare returns false at the wait-time check, and
                    // every user section is replaced by the policy values.
                    CopyPolicyScheduleForUserSchedule(newPolicySchedule);

                    // 一度保存することでBzSecSchedule.xmlと差がある状態できるようにして診断を動作できるようにする
                    result = SaveScheduleSettingFile();
                    // A failed save returns false with ConfigXml already holding the copied policy
                    // values.
                    if (result == false)
                    {
                        return result;
                    }

                    // 保存後は再読み込み
                    result = LoadTempScheduleConfigFile();
                }
            }
            // In the third branch with no difference, this is the fetch result, true; with a
            // difference, it is the result of reloading from the temporary file.
            return result;
        }

        /// <summary>
        /// Fills a new BzSecScheduleXml whose PolicySchedule holds the management-policy values and
        /// returns true. If initialising fails, policyXml is set to null and false is returned, so
        /// callers must check the result before using it.
        /// </summary>
        private bool LoadScheduleFromManagePolicy(long policyID, string policyVersion, out BzSecScheduleXml policyXml)
        {
            MethodBase meth = MethodBase.GetCurrentMethod();
            bool result = true;
            // Assigned at once because an out parameter must be set on every path.
            policyXml = new BzSecScheduleXml();

            // 運用ポリシーの初期化
            result = BzManagePolicy.Initialize(policyID, policyVersion, NcComponent.COMPONENT_GROUP_CONSOLE_KEY);
            if (result)
            {// 運用ポリシー取得成功
                // 一致した場合はWEB管理からの設定値を利用
                policyXml.PolicySchedule = new PolicySchedule();
                policyXml.PolicySchedule.ScheduleWait.Active = BzManagePolicy.GetPolicyValueAsBool(POLICY_KEY_WAIT_ACTIVE);
                policyXml.PolicySchedule.ScheduleWait.WaitTime = BzManagePolicy.GetPolicyValueAsInt(POLICY_KEY_WAIT_TIME);
                policyXml.PolicySchedule.ScheduleEnable.Active = BzManagePolicy.GetPolicyValueAsBool(POLICY_KEY_ENABLE_ACTIVE);

                Int32 schedulePlan = BzManagePolicy.GetPolicyValueAsInt(POLICY_KEY_WEEK);
                // Example: a value of 131 (128 + 2 + 1) sets Sunday and Monday, leaves the other
                // days false, and selects everyday below.
                policyXml.PolicySchedule.SchedulePlan.SunCheck = (schedulePlan & 1) > 0;
                policyXml.PolicySchedule.SchedulePlan.MonCheck = (schedulePlan & 2) > 0;
                policyXml.PolicySchedule.SchedulePlan.TueCheck = (schedulePlan & 4) > 0;
                policyXml.PolicySchedule.SchedulePlan.WedCheck = (schedulePlan & 8) > 0;
                policyXml.PolicySchedule.SchedulePlan.ThuCheck = (schedulePlan & 16) > 0;
                policyXml.PolicySchedule.SchedulePlan.FriCheck = (schedulePlan & 32) > 0;
                policyXml.PolicySchedule.SchedulePlan.SatCheck = (schedulePlan & 64) > 0;
                // Bit 128 decides the category independently of the day bits.
                if ((schedulePlan & 128) > 0)
                {
                    policyXml.PolicySchedule.SchedulePlan.ScheduleCategory = (int)ScheduleCategory.everyday;
                }
                else
                {
                    policyXml.PolicySchedule.SchedulePlan.ScheduleCategory = (int)ScheduleCategory.week;
                }

                // Up to three entries are applied in list order. From the fourth on, timeListIdx
                // stays at 4, no case matches, and those entries are ignored.
                List<BzMPDicTimeList> timeList = BzManagePolicy.GetUserDicTimeList();
                int timeListIdx = 1;
                if (timeList != null)
                {
                    // All three slots are switched off first, so a list shorter than three leaves
                    // the unused slots inactive; a null list leaves the slots untouched.
                    policyXml.PolicySchedule.ScheduleTime1.Active = false;
                    policyXml.PolicySchedule.ScheduleTime2.Active = false;
                    policyXml.PolicySchedule.ScheduleTime3.Active = false;

                    foreach (BzMPDicTimeList time in timeList)
                    {
                        switch (timeListIdx)
                        {
                            case 1:
                                policyXml.PolicySchedule.ScheduleTime1.Active = time.Valid;
                                policyXml.PolicySchedule.ScheduleTime1.Hour = time.Hour;
                                policyXml.PolicySchedule.ScheduleTime1.Min = time.Minutes;
                                timeListIdx++;
                                break;
                            case 2:
                                policyXml.PolicySchedule.ScheduleTime2.Active = time.Valid;
                                policyXml.PolicySchedule.ScheduleTime2.Hour = time.Hour;
                                policyXml.PolicySchedule.ScheduleTime2.Min = time.Minutes;
                                timeListIdx++;
                                break;
                            case 3:
                                policyXml.PolicySchedule.ScheduleTime3.Active = time.Valid;
                                policyXml.PolicySchedule.ScheduleTime3.Hour = time.Hour;
                                policyXml.PolicySchedule.ScheduleTime3.Min = time.Minutes;
                                timeListIdx++;
                                break;
                        }
                    }
                }

                // 曜日指定診断未実行時の次回ログオン処理
                try
                {
                    // ポリシー取得
                    policyXml.PolicySchedule.ScheduleWeekLogonRecheck.Active =
                      BzManagePolicy.GetPolicyValueAsBool(POLICY_KEY_WEEK_LOGON_RECHECK);
                }
                catch
                {
                    // ポリシー取得時に例外が発生した場合、設定項目なしのため、
                    // 次回ログオン処理は行わない
                    NcLogger.Warning(meth, "曜日指定診断未実行時の次回ログオンポリシー獲得失敗。デフォルト(false)で動作します。");
                    // Catching every exception here keeps a missing key from failing the whole
                    // fetch.
                    policyXml.PolicySchedule.ScheduleWeekLogonRecheck.Active = false;
                }
            }
            else
            {// 運用ポリシー取得失敗
                NcLogger.Error(meth, "運用ポリシーの初期化に失敗したため、スケジュール設定ができない");
                result = false;
                policyXml = null;
            }

            return result;
        }

        /// <summary>
        /// PolicyScheduleをUserScheduleにコピーする
        /// </summary>
        /// <param name="policySchedule"></param>
        private void CopyPolicyScheduleForUserSchedule(BzSecScheduleXml policySchedule)
        {
            // Replaces ConfigXml.PolicySchedule and sets each user-side section (wait, enable,
            // plan, three times, retry, logon recheck) from the matching policy section, so the
            // user schedule and the recorded policy then agree. ConfigXml must be non-null before
            // this runs.
            ConfigXml.PolicySchedule = policySchedule.PolicySchedule;
            ConfigXml.ScheduleWait = policySchedule.PolicySchedule.ScheduleWait;
            ConfigXml.ScheduleEnable = policySchedule.PolicySchedule.ScheduleEnable;
            ConfigXml.SchedulePlan = policySchedule.PolicySchedule.SchedulePlan;
            ConfigXml.ScheduleTime1 = policySchedule.PolicySchedule.ScheduleTime1;
            ConfigXml.ScheduleTime2 = policySchedule.PolicySchedule.ScheduleTime2;
            ConfigXml.ScheduleTime3 = policySchedule.PolicySchedule.ScheduleTime3;
            ConfigXml.ScheduleRetry = policySchedule.PolicySchedule.ScheduleRetry;
            ConfigXml.ScheduleWeekLogonRecheck = policySchedule.PolicySchedule.ScheduleWeekLogonRecheck;
        }

        /// <summary>
        /// 新旧設定値の比較(ポリシー)
        /// </summary>
        private bool ComparePolicySchedule(BzSecScheduleXml newPolicySchedule)
        {
            // Returns false at the first policy field that differs and true only when every listed
            // field is equal. It compares against ConfigXml.PolicySchedule, the policy recorded in
            // the loaded file, not the user-side sections.
            if (this.ConfigXml.PolicySchedule.ScheduleWait.Active != newPolicySchedule.PolicySchedule.ScheduleWait.Active)
            {// 起動待ち時間
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleWait.WaitTime != newPolicySchedule.PolicySchedule.ScheduleWait.WaitTime)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleEnable.Active != newPolicySchedule.PolicySchedule.ScheduleEnable.Active)
            {// 有効状態
                return false;
            }

            if (ConfigXml.PolicySchedule.SchedulePlan.SunCheck != newPolicySchedule.PolicySchedule.SchedulePlan.SunCheck)
            {// 診断プラン
                return false;
            }

            if (ConfigXml.PolicySchedule.SchedulePlan.MonCheck != newPolicySchedule.PolicySchedule.SchedulePlan.MonCheck)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.SchedulePlan.TueCheck != newPolicySchedule.PolicySchedule.SchedulePlan.TueCheck)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.SchedulePlan.WedCheck != newPolicySchedule.PolicySchedule.SchedulePlan.WedCheck)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.SchedulePlan.ThuCheck != newPolicySchedule.PolicySchedule.SchedulePlan.ThuCheck)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.SchedulePlan.FriCheck != newPolicySchedule.PolicySchedule.SchedulePlan.FriCheck)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.SchedulePlan.SatCheck != newPolicySchedule.PolicySchedule.SchedulePlan.SatCheck)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.SchedulePlan.ScheduleCategory != newPolicySchedule.PolicySchedule.SchedulePlan.ScheduleCategory)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleTime1.Active != newPolicySchedule.PolicySchedule.ScheduleTime1.Active)
            {// 診断時刻
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleTime1.Hour != newPolicySchedule.PolicySchedule.ScheduleTime1.Hour)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleTime1.Min != newPolicySchedule.PolicySchedule.ScheduleTime1.Min)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleTime2.Active != newPolicySchedule.PolicySchedule.ScheduleTime2.Active)
            {// 診断時刻
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleTime2.Hour != newPolicySchedule.PolicySchedule.ScheduleTime2.Hour)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleTime2.Min != newPolicySchedule.PolicySchedule.ScheduleTime2.Min)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleTime3.Active != newPolicySchedule.PolicySchedule.ScheduleTime3.Active)
            {// 診断時刻
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleTime3.Hour != newPolicySchedule.PolicySchedule.ScheduleTime3.Hour)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleTime3.Min != newPolicySchedule.PolicySchedule.ScheduleTime3.Min)
            {
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleRetry.Active != newPolicySchedule.PolicySchedule.ScheduleRetry.Active)
            {// 診断後リトライ
                return false;
            }

            if (ConfigXml.PolicySchedule.ScheduleRetry.TimeInterval != newPolicySchedule.PolicySchedule.ScheduleRetry.TimeInterval)
            {// TimeInterval
                return false;
            }

            // 曜日指定診断未実行時診断イベント
            if (ConfigXml.PolicySchedule.ScheduleWeekLogonRecheck.Active != newPolicySchedule.PolicySchedule.ScheduleWeekLogonRecheck.Active)
            {
                return false;
            }

            // All fields match, so the third branch skips copying and saving.
            return true;
        }

        /// <summary>
        /// スケジュール設定ファイルへの書込
        /// </summary>
        /// <returns>書込結果</returns>
        public bool SaveScheduleSettingFile()
        {
            MethodBase meth = MethodBase.GetCurrentMethod();
            // Writes to the per-user temporary path, never to the ProgramData file that
            // LoadScheduleConfigFile reads.
            XmlSerializer serializer = new XmlSerializer(typeof(BzSecScheduleXml));
            string filePath = GetTempConfigFilePath();

            // The directory and file are created first so the StreamWriter can open the path.
            // Exceptions from these calls or from opening the writer are outside the try and reach
            // the caller.
            if (!FileUtil.ExistDirectory(NcEnvironment.DataEnvironmentDirectoryPathNameOfUserApp))
            {
                FileUtil.CreateDirectory(NcEnvironment.DataEnvironmentDirectoryPathNameOfUserApp);
            }
            if (!FileUtil.ExistFile(filePath))
            {
                FileUtil.CreateFile(filePath);
            }
            // append false truncates any previous content, and Encoding.UTF8 writes a byte order
            // mark at the start.
            using (TextWriter writer = new StreamWriter(filePath, false, System.Text.Encoding.UTF8))
            {
                try
                {
                    // Serialization failures are logged and reported as false; the file may then
                    // be left truncated or partly written.
                    serializer.Serialize(writer, ConfigXml);
                    writer.Flush();
                }
                catch (Exception ex)
                {
                    NcLogger.Error(ex);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 診断実施日設定ファイルのパス取得処理
        /// </summary>
        /// <returns></returns>
        private string GetConfigFilePath()
        {
            // This is the machine-wide file in the Pref folder under the ProgramData directory.
            return FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, @"Pref", CONFIG_FILE_NAME);
        }

        /// <summary>
        /// 診断実施日一時設定ファイルのパス取得処理
        /// </summary>
        /// <returns></returns>
        public string GetTempConfigFilePath()
        {
            // Public, unlike GetConfigFilePath; it uses the same file name as the ProgramData
            // file, in a different directory.
            return FileUtil.JoinPathName(NcEnvironment.DataEnvironmentDirectoryPathNameOfUserApp, CONFIG_FILE_NAME);
        }
    }
}
