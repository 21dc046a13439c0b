/*
 * Base for the socket data sender and receiver: holds the socket, the client or server mode and a
 * disposed flag. It maps network failures to an exception or a warning, depending on that mode.
 * Setup also sets hopeFlag from the configured product ID.
 */
using System;
using System.Net.Sockets;
using System.Reflection;

using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>
    /// 非同期データ送受信基本クラス <see cref="NcNetDataSender"/> , <see cref="NcNetDataReceiver"/>
    /// <para><see cref="NcNetClient"/> および <see cref="NcNetServer"/> よりもう一段下の
    /// ソケットを直接扱うレイヤです。<see cref="NcSession"/> で用いています。特定の製品に依存した処理が
    /// 入っているかもしれませんので、汎用的なクライアント/サーバで用いる場合は、あらかじめ検証を行う
    /// 必要があります。<see cref="NcNetDataSender.SendData"/>,<see cref="NcNetDataReceiver.ReceiveData"/>
    /// ,<see cref="NcNetDataSender.SendFile"/>,<see cref="NcNetDataReceiver.ReceiveFile"/> メソッドを使用して
    /// データ送受信を行うことが出来ます。</para>
    /// </summary>
    public class NcNetDataTransfer : NcObject
    {
        protected NcNetDataTransModeCode NcNetDataTransMode { get; set; }

        public Boolean IsDisposed { get; set; }
        /// <summary>
        /// Set in Setup and dropped to null by Dispose.
        /// </summary>
        protected Socket socket = null;
        protected Boolean hopeFlag = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected NcNetDataTransfer(Socket s, NcNetDataTransModeCode mode)
        {
            Setup(s, mode);
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        protected void Setup(Socket s, NcNetDataTransModeCode mode)
        {
            this.socket = s;
            this.NcNetDataTransMode = mode;
            IsDisposed = false;

            // FNiキットとクエリーサーチの場合の処理が異なるための対応
            String productID = NcProperty.GetProperty("Product.ID");
            // hopeFlag becomes true only when Product.ID matches one of these three codes; any
            // other value leaves it false.
            if (productID.Equals("130") ||  // RIS FNi
                productID.Equals("131") ||  // FNi Camera
                productID.Equals("132"))    // FNi PACS
            {
                hopeFlag = true;
            }
        }

        /// <summary>
        /// 通信切断時の例外処理
        /// </summary>
        protected void ThrowNetworkDisconnectedException(Exception e, String mno)
        {
            // In client mode this always throws NcNetworkDisconnectedException with the message
            // looked up from mno, wrapping e when one is given, so code after the call never runs
            // there. In server mode it only logs a warning and returns.
            MethodBase mb = MethodBase.GetCurrentMethod();
            if (this.NcNetDataTransMode == NcNetDataTransModeCode.Client)
            {
                // クライアントなら切断時例外を返す
                if (e == null)
                {
                    NcLogger.Warning(mb, "[NcNet] ネットワーク切断：クライアント実行モードのため例外を発生 ({0})", mno);
                    throw new NcNetworkDisconnectedException(NcMessage.GetMessage(mno));
                }
                NcLogger.Warning(mb, "[NcNet] ネットワーク切断：クライアント実行モードのため例外を発生 ({0}, {1})", mno, e.Message);
                throw new NcNetworkDisconnectedException(NcMessage.GetMessage(mno), e);
            }
            else
            {
                // サーバなら無視（通信スレッドを死なせないための対策）
                NcLogger.Warning(mb, "[NcNet] ネットワーク切断：サーバ実行モードのためエラー検知＆継続 ({0} {1})", mno, e == null ? "" : e.Message);
            }
        }

        #region IDisposable メンバ

        /// <summary>
        /// 解放処理
        /// </summary>
        virtual public void Dispose()
        {
            // Only drops the reference; the socket itself is not closed here.
            socket = null;
            this.IsDisposed = true;
        }
        #endregion
    }
}
