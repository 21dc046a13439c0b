/*
 * Drives Kaoru agents over a line-based text protocol. Send dispatches on the request's order code
 * to one builder per command. Each builder opens a KaoruClient, sends one newline-separated
 * command block ending in _END_, reads the reply and, except for INF, checks its STAT/MESS lines
 * before closing. Any exception escaping a builder is logged and turned into a failed response by
 * Send. INF replies are split into KEY=value lines and loaded into a KaoruClientData.
 */
using System;
using System.Reflection;
using System.Net.Sockets;

using Melvato.Common;
using Melvato.Util;
using Melvato.Net;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.AgentController.Adapter
{
    /// <summary>
    /// 薫8.0エージェント制御 アダプター
    /// </summary>
    public class Kaoru80AgentControlAdapter : KaoruAgentControlAdapter
    {
        #region アダプター固有クラス名
        /// <summary>
        /// 薫固有のクラス名を返す。
        /// </summary>
        /// <returns>固有文字列</returns>
        protected override string GetAdapterName()
        {
            return "Kaoru80";
        }
        #endregion

        #region 送信処理
        /// <summary>
        /// エージェントに命令を送る。
        /// </summary>
        /// <returns>応答</returns>
        public override NcResponse Send(AgentControlProcessor acp, AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo)
        {
            // Captured for the error log; the work runs in SendBody so that any exception thrown
            // while building, sending or parsing a command ends in the catch below.
            MethodBase method = MethodBase.GetCurrentMethod();

            try
            {
                return this.SendBody(agreq, aginfo, cninfo);
            }
            catch (Exception ex)
            {
                NcLogger.Error(method, "[AgCtrl] 命令送信エラー: {0}: {1}", aginfo.ComputerName, ex.Message);
                NcLogger.WriteException(ex);
                // The exception text goes only to the log; the caller gets the fixed message
                // MCN-8094.
                return new NcResponse(false, NcMessage.GetMessage("MCN-8094"));
            }
        }

        private NcResponse SendBody(AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo)
        {
            // OrderCode is cast to AgentControlCode; codes with no case here fall through to the
            // MCN-8096 failure below.
            switch ((AgentControlCode)agreq.OrderCode)
            {
                case AgentControlCode.Reboot:
                    return this.SendCommand_REBOOT(agreq, aginfo, cninfo);

                case AgentControlCode.PowerOff:
                    return this.SendCommand_POFF(agreq, aginfo, cninfo);

                // PowerOffAll sends the same _OFF_ command as PowerOff, to the one agent given in
                // this call.
                case AgentControlCode.PowerOffAll:
                    return this.SendCommand_POFF(agreq, aginfo, cninfo);

                case AgentControlCode.ChgOs:
                    return this.SendCommand_CHGOS(agreq, aginfo, cninfo);

                // RequestPing is answered by an INF exchange.
                case AgentControlCode.RequestPing:
                    return this.SendCommand_INF_And_Report(agreq, aginfo, cninfo);
            }
            return new NcResponse(false, NcMessage.GetMessage("MCN-8096"));
        }

        /// <summary>
        /// Failures before parsing return the client's ErrorMessage, and the socket is then either
        /// never opened or already closed by SendCommand or RecvCommand. Only a reply that parses
        /// as NG is tagged ControlError.
        /// </summary>
        private NcResponse SendCommand_REBOOT(AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // ログを残す
            LoggingConnect(method, aginfo, cninfo);

            KaoruClient client = new KaoruClient(this, agreq, aginfo, cninfo);
            if (client.IsConnect == false)
            {
                return new NcResponse(false, client.ErrorMessage);
            }

            bool bRet = false;
            // Either attribute selects the long form, and both lines are then written. Example:
            // Message "a\nb" and WaitTime "30" give _REBOOT_\nMESSAGE:a<BR>b\nWAITTIME:30\n_END_,
            // plus the newline SendCommandBody appends.
            if (agreq.HasAttributeValue("WaitTime") || agreq.HasAttributeValue("Message"))
            {
                // Newlines in the message become <BR> so the message cannot break the
                // one-field-per-line layout of the command.
                bRet = client.SendCommand("_REBOOT_\nMESSAGE:{0}\nWAITTIME:{1}\n_END_", agreq.GetAttributeValue("Message").Replace("\n", "<BR>"), agreq.GetAttributeValue("WaitTime"));
            }
            else
            {
                bRet = client.SendCommand("_REBOOT_\n_END_");
            }
            if (bRet == false)
            {
                return new NcResponse(false, client.ErrorMessage);
            }

            if (client.RecvCommand() == false)
            {
                return new NcResponse(false, client.ErrorMessage);
            }

            // An NG status closes the connection inside the client, so no Close is needed on this
            // path.
            if (client.AnalyzeStandardRecvString() == false)
            {
                return new NcResponse(false, client.ErrorMessage) { InternalDecisionCode = BzAgentControlDecisionCode.ControlError };
            }
            // A successful parse leaves the socket open, so it is closed here.
            client.Close();
            return new NcResponse(true, "成功");
        }

        /// <summary>
        /// Same sequence and failure handling as SendCommand_REBOOT, with the _OFF_ header.
        /// </summary>
        private NcResponse SendCommand_POFF(AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            KaoruClient client = new KaoruClient(this, agreq, aginfo, cninfo);
            if (client.IsConnect == false)
            {
                return new NcResponse(false, client.ErrorMessage);
            }

            bool bRet = false;
            if (agreq.HasAttributeValue("WaitTime") || agreq.HasAttributeValue("Message"))
            {
                bRet = client.SendCommand("_OFF_\nMESSAGE:{0}\nWAITTIME:{1}\n_END_", agreq.GetAttributeValue("Message").Replace("\n", "<BR>"), agreq.GetAttributeValue("WaitTime"));
            }
            else
            {
                bRet = client.SendCommand("_OFF_\n_END_");
            }
            if (bRet == false)
            {
                return new NcResponse(false, client.ErrorMessage);
            }

            if (client.RecvCommand() == false)
            {
                return new NcResponse(false, client.ErrorMessage);
            }

            if (client.AnalyzeStandardRecvString() == false)
            {
                return new NcResponse(false, client.ErrorMessage) { InternalDecisionCode = BzAgentControlDecisionCode.ControlError };
            }
            client.Close();
            return new NcResponse(true, "成功");
        }

        /// <summary>
        /// Rejected before connecting when no PartitionNo is given, so no socket is opened for an
        /// incomplete request.
        /// </summary>
        private NcResponse SendCommand_CHGOS(AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            if (agreq.HasAttributeValue("PartitionNo") == false)
            {
                return new NcResponse(false, "切り替えるＯＳが指定されていません。");
            }

            KaoruClient client = new KaoruClient(this, agreq, aginfo, cninfo);
            if (client.IsConnect == false)
            {
                return new NcResponse(false, client.ErrorMessage);
            }

            // PartitionNo is sent as written on the OSNO line; "2" gives _CHGOS_\nOSNO:2\n_END_.
            if (client.SendCommand("_CHGOS_\nOSNO:{0}\n_END_", agreq.GetAttributeValue("PartitionNo")) == false)
            {
                return new NcResponse(false, client.ErrorMessage);
            }

            if (client.RecvCommand() == false)
            {
                return new NcResponse(false, client.ErrorMessage);
            }

            if (client.AnalyzeStandardRecvString() == false)
            {
                return new NcResponse(false, client.ErrorMessage) { InternalDecisionCode = BzAgentControlDecisionCode.ControlError };
            }
            client.Close();
            return new NcResponse(true, "成功");
        }

        /// <summary>
        /// 情報取得と状態(ルーチン状態、バージョン)の取得結果を解析する
        /// </summary>
        /// <param name="agreq"></param>
        /// <param name="aginfo"></param>
        /// <param name="cninfo"></param>
        /// <returns></returns>
        protected virtual NcResponse SendCommand_INF_And_Report(AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo)
        {
            // The INF reply is not checked for STAT lines; once RecvCommand returns some data, the
            // request counts as successful.
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            KaoruClient client = new KaoruClient(this, agreq, aginfo, cninfo);
            if (client.IsConnect == false)
            {
                return new NcResponse(false, client.ErrorMessage);
            }

            if (client.SendCommand("_INF_\n_END_") == false)
            {
                return new NcResponse(false, client.ErrorMessage);
            }

            if (client.RecvCommand() == false)
            {
                return new NcResponse(false, client.ErrorMessage);
            }
            // Closed before parsing because the parsing works only on the stored ResultMessage.
            client.Close();

            this.AnalyzeInfData(client.ResultMessage);

            return new NcResponse(true, "成功");
        }
        #endregion

        #region INF命令の応答解析
        /// <summary>
        /// Builds a KaoruClientData from an INF reply and returns null when StringUtil.IsNull
        /// reports the reply as missing. Lines with unknown keys are ignored, and a key that
        /// appears twice keeps its last value.
        /// </summary>
        protected KaoruClientData AnalyzeInfData(string s)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            if (StringUtil.IsNull(s))
            {
                return null;
            }

            KaoruClientData clientData = new KaoruClientData();
            // Splitting on both CR and LF with empty entries removed turns CRLF endings into
            // single lines without blanks.
            string[] lines = s.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                clientData.CheckSetValue(line);
            }
            return clientData;
        }

        /// <summary>
        /// 薫INF要求受信結果クラス
        /// </summary>
        public class KaoruClientData
        {
            /// <summary>
            /// ビルド番号
            /// </summary>
            public string BuildNo { get; set; }
            /// <summary>
            /// OSタイプ
            /// </summary>
            public string ClinetOS { get; set; }
            /// <summary>
            /// コンピュータ名
            /// </summary>
            public string ComputerName { get; set; }
            /// <summary>
            /// ディスプレイ名
            /// </summary>
            public string DisplayName { get; set; }
            /// <summary>
            /// ディスプレイバージョン
            /// </summary>
            public string DisplayVersion { get; set; }
            /// <summary>
            /// 薫内部レベル
            /// </summary>
            public string InternalLevel { get; set; }
            /// <summary>
            /// 薫内部バージョン
            /// </summary>
            public string InternalVersion { get; set; }
            /// <summary>
            /// IPアドレス
            /// </summary>
            public string IpAddress { get; set; }
            /// <summary>
            /// MACアドレス
            /// </summary>
            public string MacAddress { get; set; }
            /// <summary>
            /// サブネットマスク
            /// </summary>
            public string SubnetMask { get; set; }
            /// <summary>
            /// インストールパス
            /// </summary>
            public string InstallPath { get; set; }

            /// <summary>
            /// Each prefix ends in '=' and none contains '=' earlier, so at most one branch sets a
            /// field per line. Matching is case-sensitive: "COMPUTERNAME=PC01" sets ComputerName to
            /// "PC01", while "computername=PC01" is ignored.
            /// </summary>
            public void CheckSetValue(string line)
            {
                if (line.StartsWith("BUILDNO="))
                {
                    this.BuildNo = this.gcValue(line, "BUILDNO=");
                }

                if (line.StartsWith("CLIENTOS="))
                {
                    this.ClinetOS = this.gcValue(line, "CLIENTOS=");
                }

                if (line.StartsWith("COMPUTERNAME="))
                {
                    this.ComputerName = this.gcValue(line, "COMPUTERNAME=");
                }

                if (line.StartsWith("DISPLAYNAME="))
                {
                    this.DisplayName = this.gcValue(line, "DISPLAYNAME=");
                }

                if (line.StartsWith("DISPLAYVERSION="))
                {
                    this.DisplayVersion = this.gcValue(line, "DISPLAYVERSION=");
                }

                if (line.StartsWith("INSTPATH="))
                {
                    this.InstallPath = this.gcValue(line, "INSTPATH=");
                }

                if (line.StartsWith("INTERNALLEVEL="))
                {
                    this.InternalLevel = this.gcValue(line, "INTERNALLEVEL=");
                }

                if (line.StartsWith("INTERNALVERSION="))
                {
                    this.InternalVersion = this.gcValue(line, "INTERNALVERSION=");
                }

                if (line.StartsWith("IPADDRESS="))
                {
                    this.IpAddress = this.gcValue(line, "IPADDRESS=");
                }

                if (line.StartsWith("MACADDRESS="))
                {
                    this.MacAddress = this.gcValue(line, "MACADDRESS=");
                }

                if (line.StartsWith("SUBNET="))
                {
                    this.SubnetMask = this.gcValue(line, "SUBNET=");
                }
            }

            /// <summary>
            /// Returns the text after key. It is called only after StartsWith succeeded, so the
            /// line is never shorter than key; a line that is just "SUBNET=" has equal lengths and
            /// yields an empty string.
            /// </summary>
            private string gcValue(string line, string key)
            {
                if (line.Length > key.Length)
                {
                    return line.Substring(key.Length);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        #endregion
    }
}
