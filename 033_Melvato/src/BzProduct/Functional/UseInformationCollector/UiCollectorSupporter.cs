/*
 * Holds one process-wide connection to the local agent and the AgentLocalControl built on it.
 * GetInstance creates the instance on first use and calls Attach, and while IsActive is false it
 * retries with Detach then Attach on each call. Attach connects only outside the offline
 * environment and keeps any exception message in ErrorMessage. Detach disconnects with errors
 * ignored and is called from Dispose and the finalizer.
 */
using System;

using Melvato.BzProduct.Process.Agent;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.UseInformationCollector
{
    /// <summary>
    /// このアプリケーション用セッションのサポートクラス
    /// </summary>
    internal class UiCollectorSupporter : IDisposable
    {
        /// <summary>
        /// このクラスのインスタンスです
        /// </summary>
        private static UiCollectorSupporter singleton;

        /// <summary>
        /// このアプリケーションのセッション
        /// </summary>
        private BzAgentSession agentSession;

        /// <summary>
        /// エージェントのサービス制御コントロール
        /// </summary>
        public AgentLocalControl AgentController { get; private set; }

        /// <summary>
        /// 取得中に発生したエラーメッセージ
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// The constructor does not connect; GetInstance calls Attach right after creating the
        /// instance.
        /// </summary>
        private UiCollectorSupporter()
        {
            this.ErrorMessage = string.Empty;
        }

        /// <summary>
        /// The finalizer also calls Detach, so a connected session is disconnected when the object
        /// is collected.
        /// </summary>
        ~UiCollectorSupporter()
        {
            this.Detach();
        }

        public void Dispose()
        {
            this.Detach();
        }

        private void Attach()
        {
            // Cleared first so a message from an earlier failed attempt does not survive a later
            // successful one.
            this.ErrorMessage = string.Empty;

            try
            {
                // In the offline environment nothing is connected: agentSession stays null on
                // first use and AgentController is not set, so IsActive stays false.
                if (IsOfflineEnvironment() == false)
                {
                    // 統合エージェントに接続する
                    this.agentSession = BzCommunication.ConnectLocalAgent();

                    this.AgentController = new AgentLocalControl(this.agentSession);
                }
            }
            catch (Exception e)
            {
                // On failure any session already opened is disconnected before the message is
                // kept.
                this.Detach();
                this.ErrorMessage = e.Message;
            }
        }

        /// <summary>
        /// Detach clears ErrorMessage first; Attach's catch sets the failure message after its own
        /// Detach call, so the caller still reads it.
        /// </summary>
        private void Detach()
        {
            this.ErrorMessage = string.Empty;

            // Disconnect is tried only for a live session. agentSession is not set to null, so
            // IsActive afterwards depends on the session's own IsConnect.
            if (this.IsActive == true)
            {
                try
                {
                    if (IsOfflineEnvironment() == false)
                    {
                        // 統合エージェントを切断する
                        this.agentSession.Disconnect();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// このクラスのインスタンスを取得する。
        /// </summary>
        /// <returns>このクラスのインスタンスを返す。アタッチされていない場合はアタッチし、取得できなかった場合はnullを返す。</returns>
        /// <remarks>このアプリケーションは短時間で終了するため、毎回生成しても影響は少ないが、武在回数保持しても影響はないので、
        /// 既存のアタッチ済みであれば再利用するようにする。</remarks>
        public static UiCollectorSupporter GetInstance()
        {
            if (singleton == null)
            {
                singleton = new UiCollectorSupporter();
                singleton.Attach();
            }
            // In the offline environment IsActive is always false, so every call repeats Detach
            // and Attach. The instance is returned even when it is not connected, so callers check
            // IsActive and ErrorMessage.
            if (singleton.IsActive == false)
            {
                singleton.Detach();
                singleton.Attach();
            }
            return singleton;
        }

        /// <summary>
        /// コントローラインスタンスが取れているか
        /// </summary>
        public bool IsActive
        {
            get
            {
                // True only when a session object exists and reports itself connected.
                return (this.agentSession != null && 
                        this.agentSession.IsConnect == true);
            }
        }

        public static bool IsOfflineEnvironment()
        {
            return BzManagePolicyUtil.IsOfflineEnvironment();
        }
    }
}
