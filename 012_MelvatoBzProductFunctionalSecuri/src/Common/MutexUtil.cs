/*
 * Serialises LMS file work across processes with one named system mutex, Global\LMS, whose Global
 * prefix makes it visible across all sessions on the machine. CreateLmsMutex opens or creates the
 * mutex once per instance, waits up to a policy-set timeout and records ownership in mutexFlag.
 * ReleaseLmsMutex releases only when that flag is set. Calls belong in pairs on the same instance
 * and thread, because a Mutex is owned by the thread that acquired it.
 */
using System;
using System.Threading;
using System.Reflection;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// 排他制御クラス
    /// </summary>
    public class MutexUtil
    {
        private volatile System.Threading.Mutex mutex = null;
        private volatile bool mutexFlag = false;
        private const string MUTEX_NAME = @"Global\LMS";
        private const string MUTEX_TIMEOUT_STATUS = @"/Elearning/Config/FileMutexTimeout";

        /// <summary>
        /// LMS単位で排他させるミューテックスの生成と取得
        /// </summary>
        public bool CreateLmsMutex()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();

            // The wait time in milliseconds comes from /Elearning/Config/FileMutexTimeout, with
            // 2000 passed as the default.
            int timeout = NcPolicy.GetValueAsInt(MUTEX_TIMEOUT_STATUS,2000);

            try
            {
                if (mutex == null)
                {
                    mutex = new Mutex(false, MUTEX_NAME);
                }
                // When the previous owner ended without releasing, WaitOne throws
                // AbandonedMutexException but still grants ownership, so a second process can
                // still take ownership.
                if (!mutex.WaitOne(timeout, false))
                {
                    // A timeout returns false without ownership, so the caller must not enter the
                    // protected work.
                    NcLogger.Error(mb, "排他処理に失敗");
                    return false;
                }

                mutexFlag = true;

                // 正常終了
                return true;
            }
            catch (AbandonedMutexException)
            {
                mutexFlag = true;
                return true;
            }
            catch (Exception e)
            {
                NcLogger.Error(mb, "排他処理に失敗：{0}", e);
            }

            return false;
        }

        /// <summary>
        /// LMSのミューテックスを解放する
        /// </summary>
        public void ReleaseLmsMutex()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();

            if (mutex != null && mutexFlag)
            {
                try
                {
                    mutex.ReleaseMutex();
                    // Clearing the flag makes a second release call a no-op instead of an error.
                    mutexFlag = false;
                }
                catch (Exception e)
                {
                    NcLogger.Error(mb, "排他の解除に失敗：{0}", e);
                }
            }
        }

    }
}
