using System;

namespace Melvato.Util {
    /// <summary>
    /// NCエンジンのプロパティファイルの形式が正しくない場合に発生する例外です。
    /// </summary>
    public class NcPropertyConfigFileException : NcUtilException {

        /// <summary>
        /// メッセージを指定したインスタンスを生成するコンストラクターです。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        public NcPropertyConfigFileException(string message) : base(message) {
        }

        /// <summary>
        /// メッセージと原因を表す例外を指定したインスタンスを生成するコンストラクターです。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        /// <param name="innerException">エラーの原因となった例外。</param>
        public NcPropertyConfigFileException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }
}
