using System;

namespace Melvato.BzProduct.Functional.SecurityCheck.Exceptions
{
	/// <summary>
	/// セキュリティチェック結果収集時の例外
	/// </summary>
	[Serializable()]
	public class SecurityCollectException : Exception
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SecurityCollectException() {}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">メッセージ</param>
		public SecurityCollectException(string message) : base(message) {}
	}
}
