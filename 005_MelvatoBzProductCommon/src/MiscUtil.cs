using System;

using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// 各種ユーティリティクラス
	/// </summary>
	public static class MiscUtil
	{
		/// <summary>
		/// 指定された文字列を返します。<br />
		/// 空白のみの場合は、空文字を返します。<br />
		/// NULLだった場合は、NULLを返します。<br />
		/// </summary>
		/// <param name="data">文字列</param>
		/// <returns>文字列</returns>
		public static string GetStrData(string data)
		{
			return GetStrData(data, string.Empty);
		}
		/// <summary>
		/// 指定された文字列を前後の空白を除いて返します。<br />
		/// NULLだった場合は、NULLを返します。<br />
		/// 空白の場合は、指定された文字列を返します。<br />
		/// </summary>
		/// <param name="data">文字列 </param>
		/// <param name="str">空白のときに返す文字列</param>
		/// <returns>文字列</returns>
		public static string GetStrData(string data, string str)
		{
			// null is returned as it is, while a string of only whitespace gives str; for example,
			// "  ab " becomes "ab" and "   " becomes str.
			if (data == null)
			{
				return null;
			}
			else if (!string.IsNullOrEmpty(data.Trim()))
			{
				return data.Trim();
			}
			return str;
		}

	}
}
