/*
 * Simulates agent control without contacting any agent. Send logs the target host and port, waits
 * a random delay, then returns one of four canned responses picked at random. A single Random
 * instance per adapter supplies both the delay and the outcome.
 */
using System;
using System.Reflection;
using System.Threading;
using Melvato.Net;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.AgentController.Adapter
{
    /// <summary>
    /// エージェントテスト用の制御アダプター.
    /// </summary>
    public class TestAgentControlAdapter : AgentControlAdapter
    {
        #region インスタンス変数.
        private Random randResult = new Random();
        #endregion

        #region AgentControlAdapter メンバー

        protected override string GetAdapterName()
        {
            return "Test";
        }

        /// <summary>
        /// テスト用の送信処理.
        /// </summary>
        public override Net.NcResponse Send(AgentControlProcessor acp, AgentRequest agreq, AgentInfo aginfo, Net.ConnectionInfo cninfo)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "[AgAdp] エージェント接続：{0}:{1}", cninfo.HostName, cninfo.PortNo);

            // 即座に応答しては、ユーザはフィードバックできず、不自然に感じるはずなので
            // 少し待たせることにします
            Thread.Sleep(GetSleep());

            switch (GetResult())
            {
                case 1: return new Net.NcResponse(true, NcMessage.GetMessage("MCN-8015"));
                case 2: return new Net.NcResponse(false, NcMessage.GetMessage("MCN-8016", "他の処理を実行中です。"));
                case 3: return new Net.NcResponse(false, NcMessage.GetMessage("MCN-8016", "処理できません。"));
                // The default branch serves result 4 and reports a failure naming the agent's
                // machine.
                default: return new Net.NcResponse(false, NcMessage.GetMessage("MCN-8017", aginfo.MachineName));
            }
        }
        #endregion

        #region プライベート メソッド
        /// <summary>
        /// テスト結果の取得.
        /// </summary>
        /// <returns>テスト結果</returns>
        private int GetResult()
        {
            // Next's upper bound is exclusive, so r falls in 1..9998.
            int r = randResult.Next(1, 9999);
            // The tests run in order, so the first match wins. Even r gives 1, which is about half
            // of all draws. An odd multiple of 7 gives 2 (21 → 2, and 63 → 2 because 7 is tested
            // before 3). Other odd multiples of 3 give 3 (9 → 3). Every remaining odd value gives
            // 4 (5 → 4).
            if (r % 2 == 0) { return 1; }
            if (r % 7 == 0) { return 2; }
            if (r % 3 == 0) { return 3; }
            return 4;
        }

        /// <summary>
        /// 待ち時間の取得.
        /// </summary>
        /// <returns>待ち時間</returns>
        private int GetSleep()
        {
            // The delay falls in 100..2999 because the upper bound is exclusive.
            return randResult.Next(100, 3000);
        }
        #endregion
    }
}
