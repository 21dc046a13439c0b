using System;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// ポップアップメッセージ送信指示内容
    /// </summary>
    public class PopupMsgData
    {
        /// <summary>
        /// ポップアップ終了通知コマンド
        /// </summary>
        public const string POPUP_TERMINATE_EVENT = "POPUPTERMINATE";

        /// <summary>
        /// ポップアップメッセージ
        /// </summary>
        public const string POPUP_POFF_TITLE           = "SCL20001";
        public const string POPUP_REBOOT_TITLE         = "SCL20002";
        public const string POPUP_ONLYMSG_TITLE        = "SCL20003";
        public const string POPUP_ONLYMSG_TIMER_TITLE  = "SCL20004";
        public const string POPUP_POFF_CDMSG           = "SCL20005";
        public const string POPUP_REBOOT_CDMSG         = "SCL20006";
        public const string POPUP_ONLYMSG_CDMSG        = "SCL20007";

        /// <summary>
        /// ポップアップメッセージ指示コマンド種別
        /// </summary>
        public enum CMD_TYPE
        {
            /// <summary>
            /// Types are stored and passed as plain ints through SetCmdType and GetCmdType, so
            /// these numeric values (0, 1, 2) must not be reordered or renumbered.
            /// </summary>
            POWEROFF = 0,
            REBOOT,
            ONLY_MESSAGE
        }

        /// <summary>
        /// ボタン表示有無指定
        /// </summary>
        public enum DISPMSG_BTN_TYPE
        {
            /// <summary>
            /// ボタン無し
            /// </summary>
            NONE = 0,

            /// <summary>
            /// OKキャンセルボタン
            /// </summary>
            OKCANCEL = 1
        }

        /// <summary>
        /// 処理結果
        /// </summary>
        public enum RETURN_CODE
        {
            /// <summary>
            /// 操作によらない終了
            /// </summary>
            DISP_END = 0,

            /// <summary>
            /// Ｏｋボタンで終了
            /// </summary>
            OK,

            /// <summary>
            /// キャンセルボタンで終了
            /// </summary>
            CANCEL
        }


        /// <summary>
        /// ポップアップメッセージのタイトル
        /// </summary>
        private string _szTitle;

        /// <summary>
        /// ポップアップメッセージ本文
        /// </summary>
        protected string _szMessage;

        /// <summary>
        /// カウントダウン型のメッセージフォーマット
        /// </summary>
        protected string _szCountDownMsgFormat;

        /// <summary>
        /// ポップアップメッセージの表示時間
        /// </summary>
        protected int _waitTime;

        /// <summary>
        /// タイトルバーに表示するメッセージのタイプ
        /// </summary>
        protected int _cmdType;

        /// <summary>
        /// ボタン情報
        /// </summary>
        protected int _btnType;

        /// <summary>
        /// ポップアップメッセージのデフォルト表示時間
        /// </summary>
        protected int DEF_WAIT = 30;	//[sec]

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PopupMsgData()
            : base()
        {
            // Strings start empty so the getters do not return null unless a setter is given null.
            _szTitle = String.Empty;
            _szMessage = String.Empty;
            _szCountDownMsgFormat = String.Empty;
            // The default type is POWEROFF (0), so an object whose type is never set is read as a
            // power-off notice.
            _cmdType = (int)CMD_TYPE.POWEROFF;
            // DEF_WAIT is an instance field set to 30 seconds before this body runs, so a new
            // object waits 30 seconds until SetWaitTime is called.
            _waitTime = DEF_WAIT;
            _btnType = (int)DISPMSG_BTN_TYPE.NONE;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~PopupMsgData()
        {
        }

        /// <summary>
        /// ポップアップメッセージのタイトルを取得する
        /// </summary>
        public string GetTitle()
        {
            return _szTitle;
        }

        /// <summary>
        /// ポップアップメッセージのタイトルを設定する
        /// </summary>
        public void SetTitle(string title)
        {
            // A null title is stored as given and replaces the empty default.
            _szTitle = title;
        }

        /// <summary>
        /// ポップアップメッセージ本文を取得する
        /// </summary>
        public string GetMessage()
        {
            return _szMessage;
        }

        /// <summary>
        /// ポップアップメッセージ本文を設定する
        /// </summary>
        public void SetMessage(string msg)
        {
            _szMessage = msg;
        }

        /// <summary>
        /// カウントダウン型メッセージフォーマットを取得する
        /// </summary>
        public string GetCountDownMsgFormat()
        {
            return _szCountDownMsgFormat;
        }

        /// <summary>
        /// カウントダウン型のメッセージフォーマットを設定する
        /// </summary>
        public void SetCountDownMsgFormat(string format)
        {
            _szCountDownMsgFormat = format;
        }

        /// <summary>
        /// ポップアップメッセージを表示する時間（リブートなど）を取得する
        /// </summary>
        public int GetWaitTime()
        {
            return _waitTime;
        }

        /// <summary>
        /// ポップアップメッセージを表示する時間（リブートなど）を設定する
        /// </summary>
        public void SetWaitTime(int waittime)
        {
            // No range check: zero or negative values are stored unchanged.
            _waitTime = waittime;
        }

        /// <summary>
        /// タイトルバーに表示するメッセージ種別を取得する
        /// </summary>
        public int GetCmdType()
        {
            return _cmdType;
        }

        /// <summary>
        /// タイトルバーに表示するメッセージ種別を設定する
        /// </summary>
        public void SetCmdType(int cmdType)
        {
            // The value is not checked against CMD_TYPE; any int is stored as given.
            _cmdType = cmdType;
        }

        /// <summary>
        /// ボタンタイプを取得する
        /// </summary>
        public int GetBtnType()
        {
            return _btnType;
        }

        /// <summary>
        /// ボタンタイプを設定する
        /// </summary>
        public void SetBtnType(int bynType)
        {
            // The value is not checked against DISPMSG_BTN_TYPE; any int is stored as given.
            _btnType = bynType;
        }

    }

}
