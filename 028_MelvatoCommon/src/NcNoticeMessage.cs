/*
 * Holds one system status notice: level, notice ID, source module and class, sending machine ID
 * and computer name, sender kind, time and text. The full constructor fills the computer name,
 * sender kind and time from the running process. Those properties remain settable afterwards.
 * ToString joins all nine values with spaces.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using Melvato.Util;

namespace Melvato.Common
{
    /// <summary>
    /// [------]システムの稼働状況を表すメッセージを提供するクラス。
    /// </summary>
    public class NcNoticeMessage : NcObject
    {
        /// <summary>
        /// [------]情報通知メッセージかどうかを表します。
        /// </summary>
        public enum NoticeLevel
        {
            /// <summary>
            /// 単なる情報を通知するメッセージです。
            /// </summary>
            Information = 10,
            /// <summary>
            /// 注意が必要な情報を通知するメッセージです。
            /// </summary>
            Warning = 20,
            /// <summary>
            /// 危険な状況に至る可能性がある注意すべき事象を通知するメッセージです。
            /// </summary>
            Danger = 30,
            /// <summary>
            /// データベース上のデータが更新されたことを他のプログラムに通知するメッセージです。
            /// ユーザが画面に表示しているデータに影響のある変更が発生した場合、
            /// その通知を受けた画面を再表示することでデータの一貫性を保つことができます。
            /// </summary>
            UpdateData = 801,
            // Other spellings used by callers
            INFO = Information,
            /// <summary>
            /// These alias names share the numeric values of Information, Warning and Danger. For
            /// such a value, Enum.ToString is not guaranteed to print the primary name, so ToString
            /// output may show an alias.
            /// </summary>
            Info = Information,
            Normal = Information,
            Success = Information,
            CHECK = Information,
            Warn = Warning,
            warning = Warning,
            /// <summary>
            /// Critical and Fatal both equal Danger (30); UpdateData (801) has no alias.
            /// </summary>
            Critical = Danger,
            Fatal = Danger,
        }

        /// <summary>
        /// 送信メッセージの種別を表します。
        /// </summary>
        public enum Sender
        {
            /// <summary>
            /// サーバから送信されたメッセージであることを表します。
            /// </summary>
            Server = 100,
            /// <summary>
            /// エージェントから送信されたメッセージであることを表します。
            /// </summary>
            Agent = 200,
            /// <summary>
            /// コンソールから送信されたメッセージであることを表します。
            /// </summary>
            Console = 300,
            /// <summary>
            /// 送信メッセージが不明であることを表す。通知メッセージ実装部の試験実装用。将来的に廃棄予定。
            /// </summary>
            None = 999,
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public NcNoticeMessage()
        {
        }

        /// <summary>
        /// Level, notice ID, machine ID and the source names are stored as given. The computer
        /// name, sender kind and time are taken at construction.
        /// </summary>
        public NcNoticeMessage(NoticeLevel level, int nid, int mid, string srcFunc, string srcName, string message)
        {
            this.Level = level;
            this.NoticeID = nid;
            this.SendComputer = OsInformation.GetComputerName();
            // SenderKind is derived from the components running in this process, not from an
            // argument.
            this.SetSenderKind();
            this.SendMachineID = mid;
            this.SourceFunction = srcFunc;
            this.SourceName = srcName;
            // DateTime.Now records local time.
            this.OutbreakDate = DateTime.Now;
            this.Message = message;
        }

        /// <summary>
        /// [------]通知メッセージのレベルを取得または設定します。
        /// </summary>
        public NcNoticeMessage.NoticeLevel Level { get; set; }

        /// <summary>
        /// [------]通知メッセージの種別IDを取得または設定します。
        /// </summary>
        public int NoticeID { get; set; }

        /// <summary>
        /// [------]通知元のモジュール名を取得または設定します。
        /// </summary>
        public string SourceFunction { get; set; }

        /// <summary>
        /// [------]通知元のクラス名を取得または設定します。
        /// </summary>
        public string SourceName { get; set; }

        /// <summary>
        /// [------]通知元のマシンIDを取得または設定します。
        /// </summary>
        public int SendMachineID { get; set; }

        /// <summary>
        /// [------]通知元のコンピュータ名を取得または設定します。
        /// </summary>
        public String SendComputer { get; set; }

        /// <summary>
        /// [------]通知元のソフトウェア種別を表す<see cref="Sender"/>の値を取得または設定します。
        /// </summary>
        public NcNoticeMessage.Sender SenderKind { get; set; }

        /// <summary>
        /// 通知元種別を取得します。
        /// 
        /// 信頼性を持たせるため、プロパティを拡張するよりも自身の実装部でハードコーディングして
        /// 求めてしまったほうが安心できるのでその対応を行った。
        /// </summary>
        public void SetSenderKind()
        {
            // The component flags are tested in fixed order: agent, console, server. The first one
            // set wins. Example: with both agent and server running, SenderKind becomes Agent.
            if (NcManager.IsRunAgentComponent)
            {
                // エージェントだけ動作している場合
                this.SenderKind = Sender.Agent;
                return;
            }
            if (NcManager.IsRunConsoleComponent)
            {
                // コンソールだけ動作している場合
                this.SenderKind = Sender.Console;
                return;
            }
            // Server is chosen only when neither agent nor console runs; None follows only when
            // all three flags are false.
            if (NcManager.IsRunServerComponent)
            {
                // サーバーだけ動作している場合
                this.SenderKind = Sender.Server;
                return;
            }
            // 不明な場合
            this.SenderKind = Sender.None;
        }

        /// <summary>
        /// [------]事象発生時刻を取得または設定します。
        /// </summary>
        public DateTime OutbreakDate { get; set; }

        /// <summary>
        /// [------]通知メッセージを取得または設定します。
        /// </summary>
        public String Message { get; set; }

        /// <summary>
        /// [------]文字列を取得します。
        /// </summary>
        /// <returns>通知メッセージのオブジェクトの文字列</returns>
        public override string ToString()
        {
            // Fields are separated by single spaces without quoting, and Level and SenderKind
            // print as names. OutbreakDate prints in the current culture format. A Message or
            // source name containing spaces cannot be split back into fields.
            return StringUtil.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8}",
                this.Level, this.NoticeID, this.SourceFunction, this.SourceName,
                this.SendMachineID, this.SendComputer, this.SenderKind,
                this.OutbreakDate, this.Message);
        }
    }
}
