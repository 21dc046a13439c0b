using System;

namespace Melvato.Util {

	/// <summary>
	/// OSコマンドが見つからない場合の例外です。
	/// </summary>
	public class NcOsCommandNotFoundException : NcUtilException {

		/// <summary>
		/// 初期化処理を行います。
		/// </summary>
		/// <param name="message"></param>
		public NcOsCommandNotFoundException(string message)
			: base(message) {
		}

		/// <summary>
		/// 初期化処理を行います。
		/// </summary>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		public NcOsCommandNotFoundException(string message, Exception innerException)
			: base(message, innerException) {
		}
	}
}
