using System;
using System.Windows.Forms;

using Melvato.Util;

namespace Melvato.Common
{
    /// <summary>
    /// 致命的例外データホルダー
    /// </summary>
	public struct ExceptionHandlerNotityState
	{
        /// <summary>致命的例外かどうか</summary>
        public bool forcedToExit;
        /// <summary>通知ウィンドウを表示</summary>
        public bool notifyWindow;
        /// <summary>イベントログに出力する</summary>
        public bool notifyEventLog;
        /// <summary>メールで通知する</summary>
        public bool notifyEmail;
        /// <summary>テキストログに出力する</summary>
        public bool notifyTextLog;
        /// <summary>強制終了処理ハンドル</summary>
        public ErrorExitHandler exitHandler;
        /// <summary>例外クラスインスタンス</summary>
        public Type theirExceptions;
        /// <summary>プロセスのパス名</summary>
        public string programPath;
        /// <summary>プロセス起動引数</summary>
        public string programArgs;
    }

    /// <summary>
    /// 例外UI表示待ちデリゲート
    /// </summary>
    public delegate void ErrorExitHandler();

    /// <summary>
    /// 例外イベントハンドラ用インターフェース
    /// </summary>
    internal interface IExceptionEventHandler
	{
        /// <summary>
        /// 例外イベント通知
        /// </summary>
        /// <param name="e">イベント情報</param>
        /// <param name="appFullPath">アプリケーションファイル名</param>
        /// <param name="now">発生日時</param>
        void Notity(EventArgs e, string appFullPath, DateTime now);
	}
}
