/*
 * Static helpers that turn strings and byte arrays into integers, falling back to a
 * caller-supplied default instead of throwing, plus clamping, hex formatting and byte-order
 * swapping. Parsing goes through int/short/long/ulong.Parse or BitConverter, and only the
 * exceptions those raise for malformed or out-of-range input are mapped to the default.
 * ToIntAsByteUnitSymbol strips a size string down to digits and one unit letter with StringUtil
 * helpers, parses the digits through ToInt and scales by powers of 1024, logging each step through
 * NcUtilLogger. The class keeps no state.
 */
using System;
using System.Text;
using System.Reflection;
using System.Net;

namespace Melvato.Util
{
	/// <summary>
	/// 数字に関しての共通処理を集めたユーティリティクラスです。
	/// </summary>
	public static class NumberUtil
	{
		/// <summary>
		/// 文字列からintを作成します。変換できなかった場合はデフォルト値を返します。
		/// </summary>
		/// <param name="s">変換対象となる文字列</param>
		/// <param name="defvalue">変換に失敗した場合の返り値</param>
		/// <returns>int値</returns>
		public static int ToInt(string s, int defvalue)
		{
			// int.Parse uses the current culture, so surrounding white space and a leading sign
			// are accepted: " -12 " gives -12. "12.5" raises FormatException and "3000000000"
			// raises OverflowException, and both give defvalue. A null s raises
			// ArgumentNullException, which is not caught and reaches the caller.
			try
			{
				return int.Parse(s);
			}
			catch (FormatException)
			{
				return defvalue;
			}
			catch (OverflowException)
			{
				return defvalue;
			}
		}

		/// <summary>
		/// 文字列からshortを作成します。変換できなかった場合はデフォルト値を返します。
		/// </summary>
		/// <param name="s">変換対象となる文字列</param>
		/// <param name="defvalue">変換に失敗した場合の返り値</param>
		/// <returns>short値</returns>
		public static short ToShort(string s, short defvalue)
		{
			// Same pattern as ToInt over short's range: "40000" overflows short and yields
			// defvalue, and null still throws.
			try
			{
				return short.Parse(s);
			}
			catch (FormatException)
			{
				return defvalue;
			}
			catch (OverflowException)
			{
				return defvalue;
			}
		}

		/// <summary>
		/// チェック対象の数値が「有効範囲」内に収まっているかをチェックします。
		/// </summary>
		/// <param name="targetNum">範囲内に収まっているかをチェックする数値</param>
		/// <param name="min">有効な範囲の最小値</param>
		/// <param name="max">有効な範囲の最大値</param>
		/// <returns>有効な範囲内にその値があれば、「targetNum」を返し、有効範囲外である場合は、min又はmaxを返します。</returns>
		public static int CheckEffectiveRange(int targetNum, int min, int max)
		{
			// min is tested first and both bounds are inclusive, so a value equal to a bound
			// returns that bound. If min is greater than max, every value up to min returns min;
			// (7, 10, 5) gives 10.
			if (targetNum <= min)
				return min;
			else if (targetNum >= max)
				return max;
			return targetNum;
		}

		/// <summary>
		/// バイトデータからlongを作成します。変換できなかった場合はデフォルト値を返します。
		/// </summary>
		/// <param name="b">変換元のバイトデータ</param>
		/// <param name="offset">バイトデータの変換開始位置</param>
		/// <param name="defvalue">変換に失敗した場合の返り値</param>
		/// <returns>long値</returns>
		public static long ToLong(byte[] b, int offset, long defvalue)
		{
			// BitConverter reads 8 bytes from offset in the machine's byte order. An offset past
			// the array raises ArgumentOutOfRangeException. Fewer than 8 bytes after offset, or a
			// null array, lands in the second catch, because ArgumentNullException derives from
			// ArgumentException. The more derived exception has to be caught first, or the
			// compiler rejects the later catch.
			try
			{
				return BitConverter.ToInt64(b, offset);
			}
			catch (ArgumentOutOfRangeException)
			{
				return defvalue;
			}
			catch (ArgumentException)
			{
				return defvalue;
			}
		}

		/// <summary>
		/// バイトデータからlongを作成します。変換できなかった場合はデフォルト値を返します。
		/// </summary>
		/// <param name="b">変換元のバイトデータ</param>
		/// <param name="offset">バイトデータの変換開始位置</param>
		/// <param name="defvalue">変換に失敗した場合の返り値</param>
		/// <returns>long値</returns>
		public static ulong ToULong(byte[] b, int offset, ulong defvalue)
		{
			// Unsigned twin of the byte-array ToLong, with the same offset and length rules.
			try
			{
				return BitConverter.ToUInt64(b, offset);
			}
			catch (ArgumentOutOfRangeException)
			{
				return defvalue;
			}
			catch (ArgumentException)
			{
				return defvalue;
			}
		}

		/// <summary>
		/// アメリカンバイト単位で指定している文字列か、キロ、メガ、ギガ、テラ、ペタバイトで指定している文字列から数値に変換
		/// </summary>
		/// <param name="targetStr">変換対象の文字列</param>
		/// <param name="defValue">デフォルト値</param>
		/// <returns>変換値</returns>
		public static int ToIntAsByteUnitSymbol(string targetStr, int defValue)
		{
			// Captured once so that both the debug line and the warning lines name this method.
			MethodBase methodInfo = MethodBase.GetCurrentMethod();

			// Lower-casing lets "KB", "Kb" and "kb" match alike. "bytes" is removed before "byte"
			// so that a plural leaves no stray "s". A null targetStr throws NullReferenceException
			// here.
			string convStr1 = targetStr.ToLower().Trim();
			convStr1 = convStr1.Replace("bytes", "");
			convStr1 = convStr1.Replace("byte", "");

			// 文字列から「k」「m」「g」「t」「p」「,」を除く文字を抜き出す。1文字以下であれば単位指定、２文字以上あれば失敗
			string convStr2 = StringUtil.ExtractOfNonNumericCharacter(convStr1);
			// convStr2 holds every non-digit. Cutting all letters except g, k, m, p and t, plus
			// space and comma, leaves only unit letters and unexpected symbols. For "10 KB",
			// convStr1 is "10 kb", convStr2 is " kb" and convStr3 is "k".
			string convStr3 = StringUtil.Cut(convStr2, "abcdefhijlnoqrsuvwxyz ,");

			NcUtilLogger.Debug(methodInfo,
				"バイト単位指定文字列の変換処理：\"{0}\" => \"{1}\" => \"{2}\" => \"{3}\"",
				targetStr, convStr1, convStr2, convStr3);

			// 単位で指定していない場合
			if (convStr3.Length <= 0)
			{
				// With no unit, every non-digit is stripped and the rest is parsed, so "1,024"
				// gives 1024. A string with no digits, such as "b", parses "" and returns
				// defValue.
				return ToInt(StringUtil.Cut(convStr1, convStr2), defValue);
			}

			// バイト単位指定文字列に無い文字が指定された場合
			if (convStr3.Length > 1)
			{
				NcUtilLogger.Warning(methodInfo,
					"バイト単位指定文字列({0})の解析に失敗({1})したのでデフォルト値({2})を返す。",
					targetStr, convStr3, defValue);
				// Two or more leftover unit letters or symbols, as in "5kk" or "5km", are rejected
				// here.
				return defValue;
			}

			if (convStr3.Equals("k"))
			{
				// The number is parsed with -1 as the failure marker, so a failed parse and a
				// negative number are both caught by the < 0 test; "kb" parses "" and returns
				// defValue. The upper test keeps the product within int: "10k" gives 10 * 1024 =
				// 10240, and anything above 2097151 returns defValue.
				int setValSize = NumberUtil.ToInt(StringUtil.Cut(convStr1, convStr2), -1);
				if (setValSize < 0 || setValSize > int.MaxValue / 1024)
					return defValue;
				return setValSize * 1024;
			}
			else if (convStr3.Equals("m"))
			{
				int setValSize = NumberUtil.ToInt(StringUtil.Cut(convStr1, convStr2), -1);
				// Only 0 to 2047 pass this bound, so "2047m" gives 2046 MiB + 1 MiB = 2146435072.
				if (setValSize < 0 || setValSize > int.MaxValue / (1024 * 1024))
					return defValue;
				return setValSize * 1024 * 1024;
			}
			else if (convStr3.Equals("g"))
			{
				int setValSize = NumberUtil.ToInt(StringUtil.Cut(convStr1, convStr2), -1);
				// The bound works out to 1, so only "0g" and "1g" pass, giving 0 or 1073741824.
				if (setValSize < 0 || setValSize > int.MaxValue / (1024 * 1024 * 1024))
					return defValue;
				return setValSize * 1024 * 1024 * 1024;
			}
			else if (convStr3.Equals("t"))
			{
				int setValSize = NumberUtil.ToInt(StringUtil.Cut(convStr1, convStr2), -1);
				// The divisor is a long larger than int.MaxValue, so the bound is 0 and only "0t"
				// passes, returning 0.
				if (setValSize < 0 || setValSize > int.MaxValue / (1024L * 1024 * 1024 * 1024))
					return defValue;
				return setValSize * 1024 * 1024 * 1024 * 1024;
			}
			else if (convStr3.Equals("p"))
			{
				int setValSize = NumberUtil.ToInt(StringUtil.Cut(convStr1, convStr2), -1);
				// As in the t case, the bound is 0 and only "0p" gets through.
				if (setValSize < 0 || setValSize > int.MaxValue / (1024L * 1024 * 1024 * 1024 * 1024))
					return defValue;
				return setValSize * 1024 * 1024 * 1024 * 1024 * 1024;
			}

			// Reached when the single leftover char is not a unit letter. "-5" leaves "-" and ends
			// here with defValue.
			NcUtilLogger.Warning(methodInfo,
				"バイト単位指定文字列({0})で単位の解析に失敗({1})したのでデフォルト値({2})を返す。",
				targetStr, convStr1, defValue);

			return defValue;
		}
		
		/// <summary>
		/// long型を16進数の文字列にして返します。
		/// </summary>
		/// <param name="l">変換するlong値</param>
		/// <returns>16進数の文字列</returns>
		public static string ToHexString(long l)
		{
			// "X" prints no leading zeros, so 255 gives "FF". A negative long prints its 64-bit
			// two's complement, so -1 gives "FFFFFFFFFFFFFFFF". The capacity of 10 only sizes the
			// initial buffer.
			StringBuilder sb = new StringBuilder(10);
			sb.AppendFormat("{0:X}", l);
			return sb.ToString();
		}

		/// <summary>
		/// ulong型を16進数の文字列にして返します。
		/// </summary>
		/// <param name="l">変換するulong値</param>
		/// <returns>16進数の文字列</returns>
		public static string ToHexString(ulong l)
		{
			// Unsigned input never has a sign, so ulong.MaxValue prints as sixteen F's.
			StringBuilder sb = new StringBuilder(10);
			sb.AppendFormat("{0:X}", l);
			return sb.ToString();
		}

		/// <summary>
		/// 文字列からlongを作成します。変換できなかった場合はデフォルト値を返します。
		/// </summary>
		/// <param name="s">変換対象となる文字列</param>
		/// <param name="defvalue">変換に失敗した場合の返り値</param>
		/// <returns>long値</returns>
		public static long ToLong(string s, long defvalue)
		{
			try
			{
				// Same fallback rules as ToInt over long's range; null still throws.
				return long.Parse(s);
			}
			catch (FormatException)
			{
				return defvalue;
			}
			catch (OverflowException)
			{
				return defvalue;
			}
		}
		
		/// <summary>
		/// 文字列からlongを作成します。変換できなかった場合はデフォルト値を返します。
		/// </summary>
		/// <param name="s">変換対象となる文字列</param>
		/// <param name="defvalue">変換に失敗した場合の返り値</param>
		/// <returns>long値</returns>
		public static ulong ToULong(string s, ulong defvalue)
		{
			try
			{
				// ulong.Parse rejects a minus sign on a nonzero value with OverflowException, so
				// "-1" returns defvalue.
				return ulong.Parse(s);
			}
			catch (FormatException)
			{
				return defvalue;
			}
			catch (OverflowException)
			{
				return defvalue;
			}
		}

		/// <summary>
		/// リトルエンディアンをビッグエンディアンに変換する
		/// </summary>
		/// <param name="val">変換するint値</param>
		/// <returns>変換結果</returns>
		public static int ConvertFromLittleEndianToBigEndian(int val)
		{
			// IPAddress.HostToNetworkOrder reverses the bytes only on a little-endian host, where
			// 0x01020304 becomes 0x04030201. On a big-endian host the value comes back unchanged,
			// so the result depends on the host's byte order.
			return IPAddress.HostToNetworkOrder(val);
		}

		/// <summary>
		/// ビッグエンディアンをリトルエンディアンに変換する
		/// </summary>
		/// <param name="val">変換するint値</param>
		/// <returns>変換結果</returns>
		public static int ConvertFromBigEndianToLittleEndian(int val)
		{
			// This performs the same swap as the other direction, so applying either conversion
			// twice restores the original value.
			return IPAddress.NetworkToHostOrder(val);
		}

		/// <summary>
		/// リトルエンディアンをビッグエンディアンに変換する
		/// </summary>
		/// <param name="val">変換するlong値</param>
		/// <returns>変換結果</returns>
		public static long ConvertFromLittleEndianToBigEndian(long val)
		{
			// 64-bit form: all eight bytes are reversed on a little-endian host.
			return IPAddress.HostToNetworkOrder(val);
		}

		/// <summary>
		/// ビッグエンディアンをリトルエンディアンに変換する
		/// </summary>
		/// <param name="val">変換するlong値</param>
		/// <returns>変換結果</returns>
		public static long ConvertFromBigEndianToLittleEndian(long val)
		{
			return IPAddress.NetworkToHostOrder(val);
		}

	}
}
