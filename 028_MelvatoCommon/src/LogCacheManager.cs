/*
 * Keeps a synchronized queue of reusable StringBuilder objects for log text. Initialize creates
 * the queue. GetStringBuffer takes a builder out of the queue, or makes a new one when the queue
 * is empty. SetStringBuffer clears a builder and puts it back. Initialize must run first, since
 * both calls use the static queue.
 */
using System;
using System.Collections;
using System.Text;

using Melvato.Util;

namespace Melvato.Common
{
    /// <summary>
    /// ログ出力内容を、ステートメント中の文字列バッファにキャッシュする処理。
    /// <para>このメソッドは主にロガーの内部処理で使用する。内部からは以下通りのメソッドで使用する。</para>
    /// <para>・NcLoggerの初期化メソッド（初期化処理）</para>
    /// <para>・NcLogDataの作成メソッド（ログ情報文字列を返却時）</para>
    /// <para>上記メソッドからリリースされないで、キャッシュメソッドが残っているケースがあった場合、
    /// そこのメソッドやクラスでキャッシュ乱れが発生しているということなので、
    /// すぐさまインスタンス取得とリリースの処理を実装し直すこと。
    /// </para>
    /// </summary>
    [Obsolete("このキャッシュは非推奨です。文字列バッファを使い回しするように意図されたものですが、" +
        "スレッドセーフ利用とするための排他ロックが逆に性能を低下させる場合があります。")]
    internal class LogCacheManager : NcObject
    {
        private static Queue buffCache;
        /// <summary>
        /// ログ出力用の文字列バッファのキャッシュを初期化を行うメソッド。
        /// </summary>
        public static void Initialize()
        {
            // CACHE_SIZE is only the starting capacity, so the queue grows if more builders than
            // that are returned.
            buffCache = Queue.Synchronized(new Queue(LogData.CACHE_SIZE));
        }

        /// <summary>
        /// ログ出力用の文字列バッファのキャッシュを要求するメソッド。
        /// </summary>
        /// <returns>StringBuilderオブジェクト</returns>
        public static StringBuilder GetStringBuffer()
        {
            try
            {
                // Dequeue throws InvalidOperationException on an empty queue, so the catch below
                // is the empty-cache path.
                return (StringBuilder)buffCache.Dequeue();
            }
            catch (InvalidOperationException)
            {
                // キャッシュが空の場合は新規作成
                return new StringBuilder(LogData.BUFFER_SIZE);
            }
        }
        /// <summary>
        /// ログ出力用の文字列バッファのキャッシュを解放するメソッド。
        /// </summary>
        /// <param name="sb">StringBuilderオブジェクト</param>
        public static void SetStringBuffer(StringBuilder sb)
        {
            if (sb != null)
            {
                lock (buffCache.SyncRoot)
                {
                    // Length is cleared before Capacity is set, because setting Capacity below the
                    // current Length throws; this also shrinks a builder that grew back to
                    // BUFFER_SIZE.
                    sb.Length = 0;
                    sb.Capacity = LogData.BUFFER_SIZE;
                }
                buffCache.Enqueue(sb);
            }
        }
    }
}
