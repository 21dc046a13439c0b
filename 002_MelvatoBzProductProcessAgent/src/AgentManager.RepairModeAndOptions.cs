/*
 * Handles agent requests that read and change client repair settings and single-value options held
 * in a configuration store, and returns the outcome as NcResponse objects. ChangeRepairMode loads
 * the current client environment through ConfigManager.GetBzClientData. It checks the requested
 * repair mode and one-time action against the stored repair type and mode, and against the OS
 * architecture code. It may force or convert some values, rejects disallowed combinations with
 * -150, and writes the changed environment back through SetClientEnvDirect. Each getter and setter
 * calls one SC_ function on the object from ConfigManager.GetBzConfig(), returns a nonzero result
 * as a failed response carrying that code, and turns exceptions into -1000. CheckSkStatus collects
 * two status values and puts -1 or uint.MaxValue in place of any value it could not read.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;

using Melvato.Common;
using Melvato.Net;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Process.Agent.BzConfig;

namespace Melvato.BzProduct.Process.Agent
{
    public partial class AgentManager
    {
        /// <summary>
        /// 修復モード変更<br/>
        /// 修復モード区分を引数の値に変更する。
        /// </summary>
        internal static NcResponse ChangeRepairMode(NcRequest req)
        {
            // The request payload is a BdIntIntData: IntValue1 is the requested repair mode and
            // IntValue2 the one-time action. Possible results are -100 for a missing payload or an
            // unknown stored repair type, -45 for an unaccepted mode or action, GetBzClientData's
            // own code, -150 for a disallowed change, and success with message RUA-1315 when the
            // stored type is 4. Otherwise the method returns whatever SetClientEnvDirect returns.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]ChangeRepairMode() Start.");

            // 引数チェック
            if (!req.HasData())
            {
                // エラー情報ログはClient層で出力する
                return new NcResponse(false, -100, "必要なデータが指定されていません。");
            }
            BdIntIntData data = new BdIntIntData();
            // If GetData returns any other type, this cast throws, and with no catch in this
            // method the exception reaches the caller.
            data = (BdIntIntData)req.GetData();

            // Casting an int to an enum never fails in C#, so any integer arrives here as a mode
            // or action; only the explicit membership checks below reject unknown values.
            BlibDataManger.REPAIR_MODE repairMode = (BlibDataManger.REPAIR_MODE)data.IntValue1;
            BlibDataManger.ONE_TIME_ACTION action = (BlibDataManger.ONE_TIME_ACTION)data.IntValue2;

            // パラメータが不正
            if (repairMode != BlibDataManger.REPAIR_MODE.MODE_RECOVERY_EVERYDAY
                        && repairMode != BlibDataManger.REPAIR_MODE.MODE_RECOVERY_EVERYTIME
                        && repairMode != BlibDataManger.REPAIR_MODE.MODE_RECOVERY_FRIDAY
                        && repairMode != BlibDataManger.REPAIR_MODE.MODE_RECOVERY_MANUAL
                        && repairMode != BlibDataManger.REPAIR_MODE.MODE_RECOVERY_MONDAY
                        && repairMode != BlibDataManger.REPAIR_MODE.MODE_RECOVERY_NOINSTALL
                        && repairMode != BlibDataManger.REPAIR_MODE.MODE_RECOVERY_SATURDAY
                        && repairMode != BlibDataManger.REPAIR_MODE.MODE_RECOVERY_SUNDAY
                        && repairMode != BlibDataManger.REPAIR_MODE.MODE_RECOVERY_THURSDAY
                        && repairMode != BlibDataManger.REPAIR_MODE.MODE_RECOVERY_TUESDAY
                        && repairMode != BlibDataManger.REPAIR_MODE.MODE_RECOVERY_WEDNESDAY
                        && repairMode != BlibDataManger.REPAIR_MODE.MODE_UPDATE
                        && repairMode != BlibDataManger.REPAIR_MODE.MODE_RECOVERY_NODRIVER)
            {
                // エラー情報ログ
                NcLogger.Error(me, "Parameter is unknown. repairMode = {0}, action = {1}", repairMode, action);

                return new NcResponse(false, -45);
            }
            // The action must be one of these three values. Any other value is logged together
            // with the mode and gets the same -45 code as a bad mode, so the code alone does not
            // tell which parameter was wrong.
            if (action != BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_ENVSAVE
                && action != BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_FORCERECOVER
                && action != BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_NO)
            {
                // エラー情報ログ
                NcLogger.Error(me, "Parameter is unknown. repairMode = {0}, action = {1}", repairMode, action);

                return new NcResponse(false, -45);
            }

            // 現状確認
            int retEnv = 0;
            // The env returned here serves two purposes: it decides which transitions are allowed,
            // and it is the object later written back. Every assignment to env below therefore
            // becomes part of the saved state.
            BzClientData env = ConfigManager.GetBzClientData(true, out retEnv);
            if (retEnv != 0)
            {
                // ERROR情報ログはClient層で出力する
                return new NcResponse(false, retEnv);
            }
            int repairType = (int)repairMode;
            int modeBeforeInstall = 0;
            // From here on repairType holds the stored current repair type, not the requested
            // mode. modeBeforeInstall keeps the stored Mode only for types 0, 1 and 3.
            repairType = env.Information.RepairType;

            if (repairType == 0
                || repairType == 1
                || repairType == 3)
            {
                // AAでのみ検査中遷移を判定する
                modeBeforeInstall = env.Information.Mode;
            }

            else if (repairType == 2)
            {
                // Type 2 is what this method itself stores for a NOINSTALL request. In that case
                // the stored PrevRepairType becomes the working type, and the state counts as
                // MODE_RECOVERY_MANUAL, so the branches below apply their 検査中 rules. Example:
                // stored type 2 with PrevRepairType 1 goes to the AB branch, where NOINSTALL,
                // UPDATE, NODRIVER and any action other than NO are rejected.
                repairType = env.Information.PrevRepairType;
                modeBeforeInstall = (int)BlibDataManger.REPAIR_MODE.MODE_RECOVERY_MANUAL;

            }
            else if (repairType == 4)
            {
                //検査中の場合はすぐに終了する
                return new NcResponse(true, 0, NcMessage.GetMessage("RUA-1315"));
            }
            else
            {
                // Any stored type outside 0 to 4 stops here with -100 before anything in env is
                // changed or written.
                NcLogger.Error(me, "RepairType[{0}] is unknown.", repairType);
                return new NcResponse(false, -100);
            }

            if (String.IsNullOrEmpty(BzEnvironment.GetCurrentOsCode()))
            {
                // Only a warning is logged; processing continues and later steps do not read the
                // OS code.
                NcLogger.Warning(me, "OS Version is NullOrEmpty.");
            }

            bool isSpecialOs = false;

            // The codes WC2 and WC3 set isSpecialOs, which the forcing rule below treats the same
            // as WC1.
            string architecture = BzEnvironment.GetCurrentOsArchitectureCode();
            if (architecture == "WC2" || architecture == "WC3")
            {
                isSpecialOs = true;
            }

            // XP のときは常時修復しか選べない
            if ((architecture == "WC1" || isSpecialOs) && repairType == 1)
            {
                // AAなら検査中以外では強制的に「常時」にする
                NcLogger.Information(me, "OS is XP. RepairMode {0} → {1}", repairMode, BlibDataManger.REPAIR_MODE.MODE_RECOVERY_EVERYTIME);
                // This forcing applies only when the working repair type is 1. Whatever mode was
                // requested is replaced, so the later checks and the stored Mode both see
                // MODE_RECOVERY_EVERYTIME.
                repairMode = BlibDataManger.REPAIR_MODE.MODE_RECOVERY_EVERYTIME;
                // 一度も修復してない場合強制的に一度修復
                if (action == BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_NO
                    && modeBeforeInstall != (int)BlibDataManger.REPAIR_MODE.MODE_RECOVERY_MANUAL
                    && modeBeforeInstall != 1
                    && modeBeforeInstall != (int)BlibDataManger.REPAIR_MODE.MODE_UPDATE)
                {
                    NcLogger.Information(me, "OS is XP. action {0} → {1}", action, BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_FORCERECOVER);
                    // The action is forced only from NO and only when the stored mode is not
                    // MANUAL, 1 or UPDATE. The forced FORCERECOVER then passes the AB checks
                    // below: the 検査中 branch needs MANUAL, which is excluded here, and the next
                    // branch rejects only ENVSAVE.
                    action = BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_FORCERECOVER;
                }
            }

            // 現状がAA
            if (repairType == 0)
            {
                // 検査中
                if (modeBeforeInstall == (int)BlibDataManger.REPAIR_MODE.MODE_RECOVERY_MANUAL
                    || modeBeforeInstall == (int)BlibDataManger.REPAIR_MODE.MODE_UPDATE)
                {
                    // 検査中は「検査なし」「仮想ドライバ」にできない
                    if (repairMode == BlibDataManger.REPAIR_MODE.MODE_RECOVERY_NOINSTALL
                        || repairMode == BlibDataManger.REPAIR_MODE.MODE_RECOVERY_NODRIVER)
                    {
                        // For type 0, the only restricted state is a stored mode of MANUAL or
                        // UPDATE. Outside that state, every mode and action that passed the
                        // earlier membership checks is accepted unchanged.
                        NcLogger.Error(me, "Parameter is cannot mode change.");

                        return new NcResponse(false, -150);
                    }

                    // 検査中は「一度起動時の対象外」にできない
                    if (action != BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_NO)
                    {
                        NcLogger.Error(me, "Parameter is cannot mode change.");

                        return new NcResponse(false, -150);
                    }
                }
            }

            // 現状がAB
            else if (repairType == 1)
            {
                // 検査中
                if (modeBeforeInstall == (int)BlibDataManger.REPAIR_MODE.MODE_RECOVERY_MANUAL)
                {
                    // 検査中は「検査なし」「ベースイメージ」「仮想ドライバ」にできない
                    if (repairMode == BlibDataManger.REPAIR_MODE.MODE_RECOVERY_NOINSTALL
                        || repairMode == BlibDataManger.REPAIR_MODE.MODE_UPDATE
                        || repairMode == BlibDataManger.REPAIR_MODE.MODE_RECOVERY_NODRIVER)
                    {
                        // Unlike type 0, only a stored mode of MANUAL counts as the restricted
                        // state here, and UPDATE is also refused as a target mode.
                        NcLogger.Error(me, "Parameter is cannot mode change.");

                        return new NcResponse(false, -150);
                    }

                    // 検査中は「一度起動時の対象外」にできない
                    if (action != BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_NO)
                    {
                        NcLogger.Error(me, "Parameter is cannot mode change.");

                        return new NcResponse(false, -150);
                    }
                }

                else if (modeBeforeInstall != 1)
                {
                    // 指示が環境保存
                    if (action == BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_ENVSAVE)
                    {
                        // This rule runs when the stored mode is neither MANUAL nor 1. With a
                        // stored mode of 1, every accepted action passes, ENVSAVE included, and it
                        // is stored as requested.
                        NcLogger.Error(me, "Parameter is cannot mode change.");

                        return new NcResponse(false, -150);
                    }
                }
            }

            // 現状がCC
            else
            {
                // 検査中
                if (modeBeforeInstall == (int)BlibDataManger.REPAIR_MODE.MODE_RECOVERY_MANUAL)
                {
                    // 検査中は「検査なし」「仮想ドライバ」にできない
                    if (repairMode == BlibDataManger.REPAIR_MODE.MODE_RECOVERY_NOINSTALL
                        || repairMode == BlibDataManger.REPAIR_MODE.MODE_RECOVERY_NODRIVER)
                    {
                        // This else branch covers stored type 3 and any PrevRepairType restored
                        // from type 2 that is neither 0 nor 1.
                        NcLogger.Error(me, "Parameter is cannot mode change.");

                        return new NcResponse(false, -150);
                    }

                    // 検査中は「一度起動時の対象外」にできない
                    if (action != BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_NO)
                    {
                        NcLogger.Error(me, "Parameter is cannot mode change.");

                        return new NcResponse(false, -150);
                    }
                }

                // 指定の修復モードが検査なし
                else if (repairMode == BlibDataManger.REPAIR_MODE.MODE_RECOVERY_NOINSTALL)
                {
                    // 指示が環境保存
                    if (action == BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_ENVSAVE)
                    {
                        // NOINSTALL combined with ENVSAVE is refused; NO and FORCERECOVER pass.
                        NcLogger.Error(me, "Parameter is cannot mode change.");

                        return new NcResponse(false, -150);
                    }
                }

                // 検査中と検査なし以外
                else
                {
                    // 指示が環境保存で
                    if (action == BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_ENVSAVE)
                    {
                        // 複数環境の指定がなければエラー
                        if (env.MultiEnv.DefaultEnv == -1)
                        {
                            // The check compares DefaultEnv with -1, so an ENVSAVE request cannot
                            // go on unless DefaultEnv holds some other value.
                            NcLogger.Error(me, "Parameter is cannot mode change.");

                            return new NcResponse(false, -150);
                        }

                        // ENVSAVE is not stored as the one-time action in this branch. It is
                        // stored as NO, and the request travels instead through MultiEnv.MEPoint =
                        // 1 on the same env that is written back.
                        action = BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_NO;
                        env.MultiEnv.MEPoint = 1;
                    }
                }
            }

            // For NOINSTALL only RepairType becomes 2; Mode is left as it was. This method writes
            // PrevRepairType in no branch, although it reads it when the stored type is 2.
            if (repairMode == BlibDataManger.REPAIR_MODE.MODE_RECOVERY_NOINSTALL)
            {
                // 検査なしならRepairType=2にする
                env.Information.RepairType = 2;
            }
            else
            {
                //上の変換処理でずれているかもしれないので再修正
                env.Information.RepairType = repairType;
                // RepairType gets the working value. When the stored type was 2, this is the
                // PrevRepairType restored above, so a type 2 state is left by any request other
                // than NOINSTALL. Mode gets the requested mode, or EVERYTIME when it was forced
                // above.
                env.Information.Mode = (int)repairMode;
            }
            // OneTimeAction is written on both paths and carries any forcing to FORCERECOVER or
            // conversion from ENVSAVE to NO made above.
            env.Information.OneTimeAction = (int)action;


            // 修復モードの変更
            return SetClientEnvDirect(env, "ChangeRepairMode()");
        }

        internal static NcResponse IsMBDefaultBootOS()
        {
            // Reads one byte through SC_IsMBDefaultBootOS and returns it widened to int in a
            // BdIntData. A nonzero code comes back as a failure with that code and a read-failure
            // message; an exception is logged with WriteException and returned as -1000.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]IsMBDefaultBootOS() Start.");

            try
            {
                byte btOptionData = 0;
                int errorCode = ConfigManager.GetBzConfig().SC_IsMBDefaultBootOS(ref btOptionData);
                if (errorCode != 0)
                {
                    NcLogger.Error(me, "SC_IsMBDefaultBootOS() Error.[{0}]", errorCode);
                    return new NcResponse(false, errorCode, "ParmExからの取得処理に失敗しました。");
                }

                BdIntData temp = new BdIntData((int)btOptionData);
                return new NcResponse(true, 0, temp);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse Uninstall()
        {
            // Only 0 from SC_ClientUninstall counts as success. Any other code is logged at
            // Information level, not Error, and returned as a failure with no message.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]Uninstall() Start.");

            try
            {
                int retCode = ConfigManager.GetBzConfig().SC_ClientUninstall();
                if (retCode == 0)
                {
                    
                    return new NcResponse(true, retCode);
                }
                else
                {
                    NcLogger.Information(me, "SC_ClientUninstall() Error.[{0}]", retCode);
                    return new NcResponse(false, retCode);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse CheckSkStatus()
        {
            // This overload always answers success with code 0. A failure shows only in the
            // payload, as subSystemStatus -1 and the error status cast to int; in C#'s default
            // unchecked context uint.MaxValue becomes -1.
            int subSystemStatus = 0;
            uint skErrorStatus = 0;
            // The ref overload returns nonzero only from its exception path, which has already set
            // both sentinel values, so the assignments below set them again.
            if (CheckSkStatus(ref subSystemStatus, ref skErrorStatus) != 0)
            {
                subSystemStatus = -1;
                skErrorStatus = uint.MaxValue;
            }

            return new NcResponse(true, 0, new BdIntIntData(subSystemStatus, (int)skErrorStatus));
        }

        internal static int CheckSkStatus(ref int subSystemStatus, ref uint errorStatus)
        {
            // The capacity of 260 matches the 260u size passed to SC_GetSkErrorStatus; keep the
            // two equal if either one changes.
            StringBuilder messageBuf = new StringBuilder(260);

            try
            {
                // The two SC calls do not depend on each other. If the first fails,
                // subSystemStatus becomes -1 and the second call still runs. The method returns 0
                // even when both fail, so callers must check the sentinel values rather than the
                // return code.
                int retCode = ConfigManager.GetBzConfig().SC_CheckSubSystemStatus(ref subSystemStatus);
                if (retCode != 0)
                {
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "[BL]SC_CheckSubSystemStatus() Error.[{0}]", retCode);
                    subSystemStatus = -1;
                }
                retCode = ConfigManager.GetBzConfig().SC_GetSkErrorStatus(ref errorStatus, messageBuf, 260u);
                if (retCode != 0)
                {
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "[BL]SC_GetSkErrorStatus() Error.[{0}]", retCode);
                    errorStatus = uint.MaxValue;
                }
                return 0;
            }
            catch (Exception ex)
            {
                // An exception at any point sets both sentinels and returns -1000. Any value
                // already read from the first call is replaced.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "CheckSkStatus() Exception = {0}", ex.ToString());
                subSystemStatus = -1;
                errorStatus = uint.MaxValue;
                return -1000;
            }
            finally
            {
                // The finally block clears the buffer on every path, exceptions included.
                messageBuf.Length = 0;
            }
        }

        internal static NcResponse GetResApplySequence()
        {
            // Same read pattern as IsMBDefaultBootOS: one byte from SC_GetResapplySequence,
            // widened to int in a BdIntData, a failure with the returned code, or -1000 on an
            // exception.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]GetResApplySequence() Start.");

            byte btOptionData = 0;
            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_GetResapplySequence(ref btOptionData);
                if (errorCode != 0)
                {
                    NcLogger.Error(me, "SC_GetResapplySequence() Error.[{0}]", errorCode);
                    return new NcResponse(false, errorCode, "ParmExからの取得処理に失敗しました。");
                }

                BdIntData temp = new BdIntData((int)btOptionData);
                return new NcResponse(true, 0, temp);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse GetResApplyTestMode()
        {
            // Same byte read pattern, using SC_GetResapplyTestmode; the value comes back unchanged
            // as an int in a BdIntData.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]GetResApplyTestMode() Start.");

            byte btOptionData = 0;
            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_GetResapplyTestmode(ref btOptionData);
                if (errorCode != 0)
                {
                    NcLogger.Error(me, "SC_GetResapplyTestmode() Error.[{0}]", errorCode);
                    return new NcResponse(false, errorCode, "ParmExからの取得処理に失敗しました。");
                }

                BdIntData temp = new BdIntData((int)btOptionData);
                return new NcResponse(true, 0, temp);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse GetModeBackupData()
        {
            // Same byte read pattern, using SC_GetModeBackupData. SetModeBackupData writes this
            // value back after reducing it to a byte.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]GetModeBackupData() Start.");

            byte btOptionData = 0;
            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_GetModeBackupData(ref btOptionData);
                if (errorCode != 0)
                {
                    NcLogger.Error(me, "SC_GetModeBackupData() Error.[{0}]", errorCode);
                    return new NcResponse(false, errorCode, "ParmExからの取得処理に失敗しました。");
                }

                BdIntData temp = new BdIntData((int)btOptionData);
                return new NcResponse(true, 0, temp);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse GetUseInfoExecuteFlg()
        {
            // Same byte read pattern, using SC_GetUseinfoExecuteFlg.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]GetUseInfoExecuteFlg() Start.");

            byte btOptionData = 0;
            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_GetUseinfoExecuteFlg(ref btOptionData);
                if (errorCode != 0)
                {
                    NcLogger.Error(me, "SC_GetUseinfoExecuteFlg() Error.[{0}]", errorCode);
                    return new NcResponse(false, errorCode, "ParmExからの取得処理に失敗しました。");
                }

                BdIntData temp = new BdIntData((int)btOptionData);
                return new NcResponse(true, 0, temp);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse GetJobForceFlg()
        {
            // Same byte read pattern, using SC_GetJobForceFlg.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]GetJobForceFlg() Start.");

            byte btOptionData = 0;
            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_GetJobForceFlg(ref btOptionData);
                if (errorCode != 0)
                {
                    NcLogger.Error(me, "SC_GetJobForceFlg() Error.[{0}]", errorCode);
                    return new NcResponse(false, errorCode, "ParmExからの取得処理に失敗しました。");
                }

                BdIntData temp = new BdIntData((int)btOptionData);
                return new NcResponse(true, 0, temp);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse GetJobForceSchIDFlg()
        {
            // Same byte read pattern, using SC_GetJobForceSchIDFlg. GetJobForceSchID, which
            // follows, reads a full int instead.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]GetJobForceSchIDFlg() Start.");

            byte btOptionData = 0;
            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_GetJobForceSchIDFlg(ref btOptionData);
                if (errorCode != 0)
                {
                    NcLogger.Error(me, "SC_GetJobForceSchIDFlg() Error.[{0}]", errorCode);
                    return new NcResponse(false, errorCode, "ParmExからの取得処理に失敗しました。");
                }

                BdIntData temp = new BdIntData((int)btOptionData);
                return new NcResponse(true, 0, temp);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse GetResForceInvisibleFlg()
        {
            // The SC call made here is SC_GetJobForceInvisibleFlg, the counterpart of the call
            // that SetJobForceInvisibleFlg makes.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]GetResForceInvisibleFlg() Start.");

            byte btOptionData = 0;
            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_GetJobForceInvisibleFlg(ref btOptionData);
                if (errorCode != 0)
                {
                    NcLogger.Error(me, "SC_GetJobForceInvisibleFlg() Error.[{0}]", errorCode);
                    return new NcResponse(false, errorCode, "ParmExからの取得処理に失敗しました。");
                }

                BdIntData temp = new BdIntData((int)btOptionData);
                return new NcResponse(true, 0, temp);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse GetJobForceSchID()
        {
            // Unlike the byte getters above, SC_GetJobForceSchID fills an int, so the value
            // reaches BdIntData without widening or narrowing.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]GetJobForceSchID() Start.");

            int iOptionData = 0;
            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_GetJobForceSchID(ref iOptionData);
                if (errorCode != 0)
                {
                    NcLogger.Error(me, "SC_GetJobForceSchID() Error.[{0}]", errorCode);
                    return new NcResponse(false, errorCode, "ParmExからの取得処理に失敗しました。");
                }

                BdIntData temp = new BdIntData(iOptionData);
                return new NcResponse(true, 0, temp);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse GetJobOfflineDrive()
        {
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]GetJobOfflineDrive() Start.");

            // new char() starts as '\0'. The value is read only on success, where it is returned
            // as a one-character string in a BdStringData and logged at Information level.
            char cOptionData = new char();
            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_GetJobOfflineDrive(ref cOptionData);
                if (errorCode == 0)
                {
                    NcLogger.Information(me, "SC_GetJobOfflineDrive() Success. drive = {0}", cOptionData.ToString());

                    BdStringData result = new BdStringData(cOptionData.ToString());
                    return new NcResponse(true, 0, result);
                }
                else
                {
                    NcLogger.Error(me, "GetJobOfflineFlg() Error.[{0}]", errorCode);
                    return new NcResponse(false, errorCode, "ParmExからの取得処理に失敗しました。");
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse SetResApplySequence(int optionData)
        {
            // optionData is cast to byte, which keeps only the low 8 bits in the default unchecked
            // context; for example 257 is written as 1 and -1 as 255. Success returns (true, 0); a
            // nonzero code returns that code with a write-failure message, and an exception
            // returns -1000.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]SetResApplySequence() Start.");

            try
            {
                // SC_SetResapplySequence
                int errorCode = ConfigManager.GetBzConfig().SC_SetResapplySequence((byte)optionData);
                if (errorCode == 0)
                {
                    return new NcResponse(true, errorCode);
                }
                NcLogger.Error(me, "SC_SetResapplySequence() Error.[{0}]", errorCode);
                return new NcResponse(false, errorCode, "ParmExへの書き込み処理に失敗しました。");
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse SetResApplyTestMode(int optionData)
        {
            // Same write pattern as SetResApplySequence, using SC_SetResapplyTestmode; values
            // above 255 or below 0 are truncated by the byte cast.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]SetResApplyTestMode() Start.");

            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_SetResapplyTestmode((byte)optionData);
                if (errorCode == 0)
                {
                    return new NcResponse(true, errorCode);
                }
                NcLogger.Error(me, "SC_SetResapplyTestmode() Error.[{0}]", errorCode);
                return new NcResponse(false, errorCode, "ParmExへの書き込み処理に失敗しました。");
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse SetModeBackupData(int optionData)
        {
            MethodBase me = MethodBase.GetCurrentMethod();
            // Same byte write pattern, using SC_SetModeBackupData.
            NcLogger.Debug(me, "[BL]SetModeBackupData() Start.");

            try
            {
                // SC_SetModeBackupData
                int errorCode = ConfigManager.GetBzConfig().SC_SetModeBackupData((byte)optionData);
                if (errorCode == 0)
                {
                    return new NcResponse(true, errorCode);
                }
                NcLogger.Error(me, "SC_SetModeBackupData() Error.[{0}]", errorCode);
                return new NcResponse(false, errorCode, "ParmExへの書き込み処理に失敗しました。");
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse SetUseInfoExecuteFlg(int optionData)
        {
            MethodBase me = MethodBase.GetCurrentMethod();
            // Same byte write pattern, using SC_SetUseinfoExecuteFlg.
            NcLogger.Debug(me, "[BL]SetUseInfoExecuteFlg() Start.");

            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_SetUseinfoExecuteFlg((byte)optionData);
                if (errorCode == 0)
                {
                    return new NcResponse(true, errorCode);
                }
                NcLogger.Error(me, "SC_SetUseinfoExecuteFlg() Error.[{0}]", errorCode);
                return new NcResponse(false, errorCode, "ParmExへの書き込み処理に失敗しました。");
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse SetJobForceFlg(int optionData)
        {
            MethodBase me = MethodBase.GetCurrentMethod();
            // Same byte write pattern, using SC_SetJobForceFlg.
            NcLogger.Debug(me, "[BL]SetJobForceFlg() Start.");

            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_SetJobForceFlg((byte)optionData);
                if (errorCode == 0)
                {
                    return new NcResponse(true, errorCode);
                }
                NcLogger.Error(me, "SC_SetJobForceFlg() Error.[{0}]", errorCode);
                return new NcResponse(false, errorCode, "ParmExへの書き込み処理に失敗しました。");
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse SetJobForceSchIDFlg(int optionData)
        {
            MethodBase me = MethodBase.GetCurrentMethod();
            // Same byte write pattern, using SC_SetJobForceSchIDFlg.
            NcLogger.Debug(me, "[BL]SetJobForceSchIDFlg() Start.");

            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_SetJobForceSchIDFlg((byte)optionData);
                if (errorCode == 0)
                {
                    return new NcResponse(true, errorCode);
                }
                NcLogger.Error(me, "SC_SetJobForceSchIDFlg() Error.[{0}]", errorCode);
                return new NcResponse(false, errorCode, "ParmExへの書き込み処理に失敗しました。");
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse SetJobForceSchID(int optionData)
        {
            // Unlike the other setters, the int goes to SC_SetJobForceSchID as it is, with no byte
            // truncation, matching the int read in GetJobForceSchID.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]SetJobForceSchID() Start.");

            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_SetJobForceSchID(optionData);
                if (errorCode == 0)
                {
                    return new NcResponse(true, errorCode);
                }
                NcLogger.Error(me, "SC_SetJobForceSchID() Error.[{0}]", errorCode);
                return new NcResponse(false, errorCode, "ParmExへの書き込み処理に失敗しました。");
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse SetJobForceInvisibleFlg(int optionData)
        {
            // Same byte write pattern, using SC_SetJobForceInvisibleFlg; GetResForceInvisibleFlg
            // reads this value back.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]SetJobForceInvisibleFlg() Start.");

            try
            {
                // SC_SetJobForceInvisibleFlg
                int errorCode = ConfigManager.GetBzConfig().SC_SetJobForceInvisibleFlg((byte)optionData);
                if (errorCode == 0)
                {
                    return new NcResponse(true, errorCode);
                }
                NcLogger.Error(me, "SC_SetJobForceInvisibleFlg() Error.[{0}]", errorCode);
                return new NcResponse(false, errorCode, "ParmExへの書き込み処理に失敗しました。");
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        internal static NcResponse SetJobOfflineDrive(char drive)
        {
            // The drive character goes to SC_SetJobOfflineDrive without conversion. Success is
            // logged at Information level with the drive, mirroring GetJobOfflineDrive, and
            // failures return the store's code with a write-failure message.
            MethodBase me = MethodBase.GetCurrentMethod();
            NcLogger.Debug(me, "[BL]SetJobOfflineDrive() Start.");

            try
            {
                int errorCode = ConfigManager.GetBzConfig().SC_SetJobOfflineDrive(drive);

                if (errorCode == 0)
                {
                    NcLogger.Information(me, "SC_SetJobOfflineDrive() Success. drive = {0}", drive.ToString());

                    return new NcResponse(true, errorCode);
                }
                else
                {
                    NcLogger.Error(me, "SC_SetJobOfflineDrive() Error.[{0}]", errorCode);
                    return new NcResponse(false, errorCode, "ParmExへの書き込み処理に失敗しました。");
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }
    }
}
