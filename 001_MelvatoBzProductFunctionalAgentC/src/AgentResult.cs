/*
 * Read-only display row for one agent's control result. It reads live values from the wrapped
 * AgentInfo each time a property is asked for, rather than copying them. It builds a machine
 * label, a client version text chosen by the agent's classification, a host:port string, a seconds
 * figure and a localized state message. It notes in isCompreted when the state message first sees
 * a completed state. Listeners can subscribe to the ProgressCompleted event, which
 * OnProgressCompleted raises.
 */
using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Common;
using System;
using System.ComponentModel;
using Melvato.Util.Iterator;
using System.Text;

namespace Melvato.BzProduct.Functional.AgentController
{
    #region AgentResultクラス
    /// <summary>
    /// AgentResult
    /// </summary>
    internal class AgentResult : BzObject
    {
        #region Privateメンバ

        private AgentInfo aginfo;
        private bool isCompreted = false;
        /// <summary>
        /// Row number given at construction and never changed afterwards.
        /// </summary>
        private readonly int index;
        #endregion

        #region Publicメンバ
        #region Event

        /// <summary>
        /// Progress Completed Event.
        /// </summary>
        public event RunWorkerCompletedEventHandler ProgressCompleted;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="num">番号</param>
        /// <param name="aginfo">エージェント情報</param>
        public AgentResult(int num, AgentInfo aginfo)
        {
            index = num;
            this.aginfo = aginfo;
        }

        #region プロパティ
        /// <summary>
        /// 番号
        /// </summary>
        public int Index
        {
            get { return index; }
        }

        /// <summary>
        /// 機器ID
        /// </summary>
        public string MachineID
        {
            get { return aginfo.MachineID; }
        }

        /// <summary>
        /// 機器名称
        /// </summary>
        public string MachineName
        {
            get
            {
                // Falls back to the IP address when the machine name is null or empty.
                if (!string.IsNullOrEmpty(aginfo.MachineName))
                {
                    return aginfo.MachineName;
                }
                return aginfo.IpAddress;
            }
        }

        /// <summary>
        /// 機器バージョン情報
        /// </summary>
        public string ClientInfo
        {
            get 
            {
                // The initial Unknow value is always replaced in one of the two branches below.
                AgentInfo.AgentClassification ac= AgentInfo.AgentClassification.Unknow;
                if (aginfo.ConnectedTarget != null)
                {
                    // Supplement is cast directly to the classification enum. With no connected
                    // target, the text is formatted as Melvato10.
                    ac = (AgentInfo.AgentClassification)aginfo.ConnectedTarget.Supplement;
                }
                else
                {
                    ac = AgentInfo.AgentClassification.Melvato10;
                }

                StringBuilder sb = new StringBuilder();
                // Linux10 and Melvato10 use this product display version; R80 and the unknown case
                // do not.
                string ver = NcProperty.GetProperty("Product.DisplayVersion");
                // Melvato10の場合
                if (ac == AgentInfo.AgentClassification.Melvato10)
                {
                    sb.Append(ver);

                    // The client version is added in parentheses only when it is known; otherwise
                    // the display version stands alone.
                    if (aginfo.ClientVersion != null)
                    {
                        sb.Append(" (");
                        sb.Append(aginfo.ClientVersion.ToViewString());
                        sb.Append(")");
                    }
                    return sb.ToString();
                }

                // Linux10の場合
                if (ac == AgentInfo.AgentClassification.Linux10)
                {
                    // No space is inserted before the (Linux) suffix.
                    sb.Append(ver + "(Linux)");
                    return sb.ToString();
                }

                // Kaoru80の場合
                if (ac == AgentInfo.AgentClassification.Kaoru80)
                {
                    sb.Append("R80");
                    return sb.ToString();
                }
                
                // 識別不明の場合
                sb.Append("不明");
                return sb.ToString();
            }
        }

        /// <summary>
        /// 機器接続情報
        /// </summary>
        public string ConnectedInfo
        {
            get
            {
                // With no connected target yet this gives an empty string; otherwise it gives the
                // host and port of the current ConnectedTarget.
                if (aginfo.ConnectedTarget == null)
                {
                    return string.Empty;
                }
                return StringUtil.Format("{0}:{1}", aginfo.ConnectedTarget.HostName, aginfo.ConnectedTarget.PortNo);
            }
        }

        /// <summary>
        /// 結果
        /// </summary>
        public AgentInfo.RunState State
        {
            get { return aginfo.State; }
        }

        /// <summary>
        /// 制御時間
        /// </summary>
        public TimeSpan Elapsed
        {
            get { return aginfo.Elapsed; }
        }

        /// <summary>
        /// 制御時間的な値のstring
        /// </summary>
        public string ElapsedTime
        {
            get
            {
                string elapsedStr = string.Empty;
                try
                {
                    TimeSpan elapsed = Elapsed;
                    // Milliseconds become seconds rounded to two places, with midpoints rounded
                    // away from zero. For example, 1234.5 ms gives 1.2345 and then 1.23, shown as
                    // 1.23 秒, and 1234567 ms shows as 1,234.57 秒.
                    double elapsedTotal = Math.Round(elapsed.TotalMilliseconds * 0.001, 2, MidpointRounding.AwayFromZero);
                    // A zero elapsed time shows as an empty cell rather than 0.00. The separators
                    // in the format follow the current culture.
                    elapsedStr = elapsed == TimeSpan.Zero ? string.Empty : string.Format("{0} 秒", elapsedTotal.ToString("#,##0.00"));
                    return elapsedStr;
                }
                catch
                {
                    // Any failure while formatting gives an empty string instead of passing the
                    // exception on.
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 結果
        /// </summary>
        public string StateMessage
        {
            get
            {
                // 制御中止でも完了状態にならないものがあるので回避をする。
                AgentInfo.RunState state = aginfo.GetState();
                // Only states flagged Completion get the detailed text; any other state shows its
                // own description.
                if (state.HasFlag(AgentInfo.RunState.Completion))
                {
                    // Records that completion has been seen; the flag is only ever set here and
                    // never cleared.
                    if (!isCompreted) isCompreted = true;

                    // Cancel is checked before Abort, and both before the response, so a cancelled
                    // run shows as cancelled even if a response is present.
                    if (state.HasFlag(AgentInfo.RunState.Cancel))
                    {
                        return AgentInfo.RunState.Cancel.GetDescription();
                    }
                    else if (state.HasFlag(AgentInfo.RunState.Abort))
                    {
                        return AgentInfo.RunState.Abort.GetDescription();
                    }
                    else if (aginfo.Response != null)
                    {
                        // HasMessage decides whether the response message is read at all. Without
                        // one, a success shows the plain success wording and a failure shows an
                        // empty detail.
                        string nilMessage = aginfo.Response.HasMessage() ? aginfo.Response.GetMessage("") : string.Empty;
                        if (aginfo.Response.IsSuccess())
                        {
                            if (nilMessage != null && !string.IsNullOrEmpty(nilMessage.Trim()))
                            {
                                // The replaced sequence is a literal backslash followed by n, not
                                // a newline, so escaped line breaks turn into spaces.
                                return StringUtil.Format("完了（{0}）", nilMessage.Replace("\\n", " "));
                            }
                            return "完了（成功）";
                        }
                        return StringUtil.Format("失敗：{0}", (nilMessage).Replace("\\n", " "));
                    }
                    // A completed state with no response and no cancel or abort flag uses the
                    // plain completion description.
                    return AgentInfo.RunState.Completion.GetDescription();
                }
                return state.GetDescription();
            }
        }
        #endregion

        #region Eventハンドラ
        /// <summary>
        /// Progress Completedイベント実行
        /// </summary>
        /// <param name="result">結果</param>
        /// <param name="error">例外エラー</param>
        /// <param name="cancelled">キャンセルフラグ</param>
        protected virtual void OnProgressCompleted(object result, Exception error, bool cancelled)
        {
            // With no subscribers the event is skipped. Handlers receive this row as the sender,
            // with the result, error and cancel flag wrapped in RunWorkerCompletedEventArgs.
            if (ProgressCompleted != null)
            {
                ProgressCompleted(this,
                    new RunWorkerCompletedEventArgs(result, error, cancelled));
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
