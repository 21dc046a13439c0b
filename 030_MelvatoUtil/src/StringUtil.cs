/*
 * String helpers used across the library: null/empty checks, boolean parsing, cutting and padding,
 * joining and splitting of command lines and byte-limited text, a simple hash, reflection dumps,
 * Windows error text, password-based Rijndael encryption, XML serialization, and a check of
 * characters against a table of two-byte code ranges. The class holds only constants and a static
 * lookup table. Several methods lean on each other: Padding uses MakeString, the byte splitters
 * measure each char with GetStringByteLengthOfJapanese, and EncryptString and DecryptString derive
 * the same key and IV through GenerateKeyFromPassword so that one undoes the other. Failures are
 * handled in mixed ways. Some methods log through NcUtilLogger and return a default or null, while
 * others let the exception reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Melvato.Util
{
	/// <summary>
	/// 文字列操作に関する共通処理を集めたユーティリティクラスです。
	/// </summary>
	public static class StringUtil
	{
		/// <summary>
		/// 不明な文字列
		/// </summary>
		private const String UnkwonException = "???";

		/// <summary>
		/// システムのメッセージテーブルからメッセージを取得するフラグ
		/// </summary>
		private const UInt32 FORMAT_MESSAGE_FROM_SYSTEM = 4096;

		/// <summary>
		/// エラーメッセージを取得する処理
		/// </summary>
		[DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		private extern static UInt32 FormatMessage(UInt32 dwFlags, IntPtr lpSource, UInt32 dwMessageId, UInt32 dwLanguageId, StringBuilder lpBuffer, Int32 nSize, IntPtr Arguments);

		/// <summary>
		/// 指定したフォーマットに基づいてフォーマットされた文字列を取得します。
		/// </summary>
		/// <param name="fmt">書式化する文字列</param>
		/// <param name="args">パラメータを持つオブジェクト</param>
		/// <returns>フォーマットされた文字列</returns>
		public static string Format(string fmt, params object[] args)
		{
			// Thin wrapper over String.Format. A null fmt throws ArgumentNullException, and a
			// placeholder index with no matching arg throws FormatException.
			return String.Format(fmt, args);
		}

		/// <summary>
		/// 指定したオブジェクトのクラス名を文字列で取得します。
		/// </summary>
		/// <param name="obj">クラス名を取得したい全てのオブジェクト</param>
		/// <returns>クラス文字列</returns>
		public static String GetClassName(Object obj)
		{
			String className = String.Empty;
			// A null obj makes GetType throw NullReferenceException. The catch turns that into the
			// "???" marker instead of letting it propagate.
			try
			{
				className = obj.GetType().FullName;
			}
			catch (Exception)
			{
				className = UnkwonException;
			}

			return className;
		}

		/// <summary>
		/// 指定した文字列がnullもしくはstring.Emptyと同値であるかをチェックすhます
		/// </summary>
		/// <param name="s">チェック対象の文字列</param>
		/// <returns>true(null or string.Emptyと同値)、false(文字列)</returns>
		public static bool IsNull(string s)
		{
			// Starts as true and flips only for a non-null string with at least one char, so
			// whitespace-only strings count as present.
			bool result = true;
			if (s != null && s.Length > 0)
				result = false;

			return result;
		}

		/// <summary>
		/// 改行で区切った各行の行末スペースをトリムした文字列を返す。
		/// </summary>
		/// <param name="s">処理対象文字列</param>
		/// <returns>改行で区切った各行の行末スペースをトリムした文字列</returns>
		/// <remarks>入力文字列が改行で終わっていた場合は、戻り値も改行で終わります</remarks>
		public static string TrimOfLineConscious(string s)
		{
			if (IsNull(s))
				return String.Empty;

			StringBuilder builder = new StringBuilder(s.Length);
			// If s ends with FileUtil.NewLine, that ending is removed before splitting and
			// appended exactly once after rejoining. Any other trailing break stays part of the
			// body.
			bool isCRLF = s.EndsWith(FileUtil.NewLine);
			string body = isCRLF ? s.Substring(0, s.Length - FileUtil.NewLine.Length) : s;
			// "\r\n" is listed before "\r" so a CRLF pair counts as one break, and
			// StringSplitOptions.None keeps blank lines. All breaks are rejoined with
			// FileUtil.NewLine, so mixed endings come out uniform. TrimEnd also drops trailing
			// tabs, so "a \r\nb\t" gives "a" + NewLine + "b".
			string[] sArry = body.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
			for (int i = 0; i < sArry.Length; i++)
			{
				if (i > 0)
					builder.Append(FileUtil.NewLine);

				builder.Append(sArry[i].TrimEnd());
			}

			if (isCRLF)
				builder.Append(FileUtil.NewLine);

			return builder.ToString();
		}

		/// <summary>
		/// 指定した文字列がnullもしくはstring.Emptyと同値以外であるかをチェックします
		/// </summary>
		/// <param name="s">チェック対象の文字列</param>
		/// <returns>false(null or string.Emptyと同値)、true(文字列)</returns>
		public static bool IsNotNull(string s)
		{
			return !IsNull(s);
		}

		/// <summary>
		/// 文字列からBool値を生成します。先頭に!を付けた場合は反転したBool値を返します。
		/// </summary>
		/// <param name="s">文字列</param>
		/// <returns>Bool値</returns>
		public static bool ToBool(string s)
		{
			// Null and empty give false rather than an error. The two-argument ToBool passes them
			// through the same way and never reaches its default.
			if (s == null || s.Length <= 0)
				return false;
			
			try
			{
				bool bResult;
				// A leading "!" negates the result: "!yes" is false, "!no" is true and "!True" is
				// false. Only one "!" is stripped, so "!!true" leaves "!true" for bool.Parse,
				// which fails with FormatException.
				if (s.StartsWith("!"))
				{
					s = s.Substring(1);
					if (0 == String.Compare(s, "yes", true))
						return false;
					else if (0 == String.Compare(s, "no", true))
						return true;

					bResult = bool.Parse(s);
					return !bResult;
				}
				else
				{
					// yes/no are matched ignoring case before bool.Parse, which accepts
					// "true"/"false" in any case with surrounding white space.
					if (0 == String.Compare(s, "yes", true))
						return true;
					else if (0 == String.Compare(s, "no", true))
						return false;

					return bool.Parse(s);
				}
			}
			catch (FormatException ex)
			{
				// s here is the value after any "!" was removed. The FormatException is logged and
				// rethrown, so the caller, or ToBool(s, defval), decides what to do with it.
				NcUtilLogger.Error(MethodBase.GetCurrentMethod(), "StringUtil.ToBool(): 変換エラー: Value='{0}'", s);
				NcUtilLogger.Write(ex);
				throw ex;
			}
		}

		/// <summary>
		/// 文字列からBool値を生成します。先頭に!を付けた場合は反転したBool値を返します。
		/// </summary>
		/// <param name="s">文字列</param>
		/// <param name="defval">変換に失敗した場合に返すデフォルト値(true/false)</param>
		/// <returns>Bool値</returns>
		/// <remarks>変換に失敗した場合はデフォルト値をかえします。</remarks>
		public static bool ToBool(string s, bool defval)
		{
			// Only FormatException maps to defval; any other exception still propagates.
			try
			{
				return ToBool(s);
			}
			catch (FormatException)
			{
				return defval;
			}
		}

		/// <summary>
		/// 文字列を逆順にします。
		/// </summary>
		/// <param name="s">変換対象となる文字列</param>
		/// <returns>変換した文字列</returns>
		public static string Reverse(string s)
		{
			if (s == null)
				return null;
			else if (s.Length <= 0)
				return s;

			// Chars are copied back to front, one UTF-16 unit at a time. Null gives null, and an
			// empty string comes back as it is.
			StringBuilder builder = new StringBuilder(s.Length);
			for (int i = (s.Length - 1); i >= 0; i--)
				builder.Append(s[i]);

			return builder.ToString();
		}

		/// <summary>
		/// 指定した文字列から、指定文字をカットした文字列を返す。
		/// </summary>
		/// <param name="s">対象となる文字列</param>
		/// <param name="cutChar">カットする文字</param>
		/// <returns><see cref="cutChar"/>をカットした文字列</returns>
		public static string Cut(string s, char cutChar)
		{
			// Removes every occurrence of cutChar. A null s throws on s.Length.
			StringBuilder builder = new StringBuilder(s.Length);
			foreach (char c in s)
			{
				if (c != cutChar)
					builder.Append(c);
			}

			return builder.ToString();
		}


		/// <summary>
		/// 指定した文字列から、指定文字をカットした文字列を返す。
		/// </summary>
		/// <param name="s">対象となる文字列</param>
		/// <param name="cutCharList">カットする文字の一覧</param>
		/// <returns><see cref="cutCharList"/>の文字をカットした文字列</returns>
		public static string Cut(string s, string cutCharList)
		{
			// A char of s is kept only if it matches no char of cutCharList, so the list acts as a
			// set and its order does not matter: Cut("1,024", ",") gives "1024".
			// ToIntAsByteUnitSymbol uses this both to strip unit letters and to strip all
			// non-digits.
			StringBuilder builder = new StringBuilder(s.Length);
			foreach (char sChar in s)
			{
				bool isCut = false;
				foreach (char cChar in cutCharList)
				{
					if (sChar == cChar)
					{
						isCut = true;
					}
				}

				if (!isCut)
					builder.Append(sChar);
			}

			return builder.ToString();
		}


		/// <summary>
		/// 指定した文字列から、数字以外の文字をカットした文字列を返す。
		/// </summary>
		/// <param name="s">対象となる文字列</param>
		/// <returns>非数字の文字を抜き出した文字列</returns>
		public static string ExtractOfNonNumericCharacter(string s)
		{
			// Char.IsDigit is true for any Unicode decimal digit, including full-width digits, so
			// those are dropped too. "10kb" gives "kb".
			StringBuilder builder = new StringBuilder(s.Length);
			foreach (char c in s)
			{
				if (!Char.IsDigit(c))
					builder.Append(c);
			}

			return builder.ToString();
		}

		/// <summary>
		/// 文字列を比較をします（比較する文字列は大文字、小文字は区別しません）
		/// </summary>
		/// <param name="s">比較に使用する文字列</param>
		/// <param name="targetStrings">比較される文字配列</param>
		/// <returns>true(等しい文字がある場合)、false(全て異なる)</returns>
		/// <remarks>
		/// <c>
		/// <![CDATA[
		/// String.Equals("あいうえお", "あいう", "あい", "あいうえお", "あいうえ");
		/// true
		/// String.Equals("千葉", "ちば", "ちはら", "いちはら", "木更津");
		/// false
		/// String.Equals("木更津", "ちば", "ちはら", "いちはら", "木更津");
		/// true
		/// ]]>
		/// </c>
		/// </remarks>
		public static bool Equals(string s, params string[] targetStrings)
		{
			// The comparison is ordinal and case-insensitive: "ABC" matches "abc", but no culture
			// rules apply.
			return Equals(s, StringComparison.OrdinalIgnoreCase, targetStrings);
		}

		/// <summary>
		/// 文字列を比較をします。
		/// </summary>
		/// <param name="s">比較に使用する文字列</param>
		/// <param name="scType">文字列比較規則</param>
		/// <param name="targetStrings">比較される文字配列</param>
		/// <returns>true(等しい文字がある場合)、false(全て異なる)</returns>
		/// <remarks>
		/// <c>
		/// <![CDATA[
		/// bool result = StringUtil.Equal(s, StringComparison.OrdinalIgnoreCase, "A", "b", "C");
		/// ]]>
		/// </c>
		/// </remarks>
		public static bool Equals(string s, StringComparison scType, params string[] targetStrings)
		{
			// Returns at the first match. An empty target list gives false, and a null target
			// simply fails to match. A null s throws NullReferenceException once there is a target
			// to compare.
			foreach(string target in targetStrings)
			{
				if (s.Equals(target, scType))
					return true;
			}

			return false;
		}

		/// <summary>
		/// 文字列をパディングします
		/// </summary>
		/// <param name="s">対象となる文字列</param>
		/// <param name="fullLength">パディング後の文字列の長さ</param>
		/// <param name="paddingString">パッティングに使用する文字</param>
		/// <param name="isLeftPadding">左パディングの是非</param>
		/// <returns>パディングした文字列</returns>
		public static string Padding(string s, int fullLength, string paddingString, bool isLeftPadding)
		{
			StringBuilder builder = new StringBuilder(fullLength);
			// When s is already fullLength or longer, it is returned unchanged and never cut.
			// Otherwise MakeString fills exactly padLen chars, repeating paddingString and
			// truncating the last copy. Padding("42", 5, "0", true) gives "00042", and a pad of
			// "ab" for 3 chars gives "aba". A null or empty paddingString adds nothing.
			int padLen = fullLength - s.Length;
			if (padLen <= 0)
			{
				return s;
			}

			if (isLeftPadding)
			{
				builder.Append(StringUtil.MakeString(paddingString, padLen));
				builder.Append(s);
			}
			else
			{
				builder.Append(s);
				builder.Append(StringUtil.MakeString(paddingString, padLen));
			}

			return builder.ToString();
		}

		/// <summary>
		/// 区切り文字を指定して、文字配列を結果する。
		/// </summary>
		/// <param name="s">対象となる文字</param>
		/// <param name="delimiter">区切り文字</param>
		/// <returns>文字列</returns>
		public static string JoinString(string[] s, string delimiter)
		{
			return JoinString(s, 0, delimiter);
		}

		/// <summary>
		/// 区切り文字と指定した配列の開始位置を指定して、文字配列を結果する。
		/// </summary>
		/// <param name="s">対象となる文字</param>
		/// <param name="startPos">配列の開始位置</param>
		/// <param name="delimiter">区切り文字</param>
		/// <returns>文字列</returns>
		public static string JoinString(string[] s, int startPos, string delimiter)
		{
			// The checks run in this order: null throws, an empty array returns "" whatever
			// startPos is, a startPos at or past the end throws, and a one-element array returns
			// its element. Otherwise the elements from startPos on are joined, so {"a","b","c"}
			// from 1 with "-" gives "b-c".
			if (s == null)
			{
				throw new ArgumentNullException("s");
			}
			if (s.Length == 0)
			{
				return string.Empty;
			}
			if (startPos >= s.Length)
			{
				throw new ArgumentException("startPos >= Length");
			}
			if (s.Length == 1)
			{
				return s[0];
			}

			StringBuilder builder = new StringBuilder();
			for (int i = startPos; i < s.Length; i++)
			{
				if (i > startPos)
					builder.Append(delimiter);
				builder.Append(s[i]);
			}

			return builder.ToString();
		}

		/// <summary>
		/// 指定した文字を指定した長さの分だけ、繰り返した文字列を戻す。
		/// </summary>
		/// <param name="s">繰り返しに使用する文字</param>
		/// <param name="length">繰り返し文字列の長さ</param>
		/// <returns>繰り返した文字列</returns>
		public static string MakeString(string s, int length)
		{
			// Whole copies of s are appended until the length reaches or passes the target. Any
			// excess is then removed, and the next pass breaks out. For s "ab" and length 5 the
			// builder goes "ab", "abab", "ababab", and is trimmed to "ababa". Length 0 returns ""
			// at once. A null or empty s returns "" before the loop, so the loop cannot spin
			// without growing.
			if (string.IsNullOrEmpty(s))
				return string.Empty;

			StringBuilder builder = new StringBuilder(length);
			while(true)
			{
				if (builder.Length == length)
					break;
				else if (builder.Length > length)
					builder.Remove(length, builder.Length - length);
				else
					builder.Append(s);
			}

			return builder.ToString();
		}

		/// <summary>
		/// 日本語文字列のバイト数を返します。
		/// </summary>
		/// <param name="s">バイト数を返す文字列</param>
		/// <returns>バイト数</returns>
		public static int GetStringByteLengthOfJapanese(string s)
		{
			if (s == null || s.Length <= 0)
				return 0;

			// Counts the bytes produced by the FileUtil.Encode.SHIFT_JIS encoding. The splitters
			// call this once per char to measure each char's width.
			byte[] bytes = FileUtil.Encode.SHIFT_JIS.GetBytes(s);

			return bytes.Length;
		}

		/// <summary>
		/// コマンドラインの文字列をスペースで区切りますが、ダブルクォーテーションで囲んだ文字列はそのままにします。
		/// </summary>
		/// <param name="cmd">コマンドライン</param>
		/// <returns>解析した文字列配列</returns>
		/// <example>abc def "ghi jkl" "mno pqr"をStringUtil.SplitOfCommandLineString()で処理した場合は、下記の配列に分かれます</example>
		/// <list type="number">
		/// <item>"abc"</item>
		/// <item>"def"</item>
		/// <item>"ghi jkl"</item>
		/// <item>"mno pqr"</item>
		/// </list>
		public static string[] SplitOfCommandLineString(string cmd)
		{
			// A small state machine in which cutting is true between quotes. Outside quotes, a
			// space ends the current token, and runs of spaces add nothing; inside quotes, spaces
			// are kept. A closing quote emits the token even when it is empty, so "" yields an
			// empty element. An opening quote does not flush, so ab"c d" becomes "abc d". An
			// unclosed quote keeps the rest of the line as one token. Only the space char
			// separates tokens; tabs stay inside them.
			List<String> splitStrs = new List<string>();
			StringBuilder builder = new StringBuilder();

			bool cutting = false;
			foreach (char c in cmd)
			{
				if (c == ' ')
				{
					if (cutting)
						builder.Append(c);
					else
					{
						if (builder.Length > 0)
						{
							splitStrs.Add(builder.ToString());
							builder.Remove(0, builder.Length);
						}
					}
				}
				else if (c == '\"')
				{
					if (cutting)
					{
						splitStrs.Add(builder.ToString());
						builder.Remove(0, builder.Length);

						cutting = false;
					}
					else
					{
						cutting = true;
					}
				}
				else
					builder.Append(c);
			}

			if (builder.Length > 0)
				splitStrs.Add(builder.ToString());

			return splitStrs.ToArray();
		}

		/// <summary>
		/// 指定した日本語文字列のバイト分割します。
		/// </summary>
		/// <param name="s">文字列</param>
		/// <param name="splitLength">バイト長</param>
		/// <returns>バイト分割した文字列</returns>
		public static string[] SplitOfByteLength(string s, int splitLength)
		{
			// A null s, or one that already fits, comes back as a single-element array. Otherwise
			// chars are packed greedily, and a chunk is flushed just before the char that would
			// push it past splitLength. With splitLength 4 and "abcdef" at one byte each, the
			// result is "abcd", "ef". A char wider than splitLength flushes an empty chunk first.
			if (s == null || StringUtil.GetStringByteLengthOfJapanese(s) <= splitLength)
				return new string[] { s };

			List<string> splitStr = new List<string>();
			StringBuilder builder = new StringBuilder();
			int strLen = 0;
			for (int i = 0; i < s.Length; i++)
			{
				int chLen = GetStringByteLengthOfJapanese(s[i].ToString());
				if (strLen + chLen > splitLength)
				{
					splitStr.Add(builder.ToString());
					builder = new StringBuilder();
					strLen = 0;
				}

				builder.Append(s[i]);
				strLen += chLen;
			}

			splitStr.Add(builder.ToString());

			return splitStr.ToArray();
		}

		/// <summary>
		/// 指定した日本語文字列のバイト分割及び改行コードで分割します。
		/// </summary>
		/// <param name="s">文字列</param>
		/// <param name="splitLength">バイト長</param>
		/// <returns>バイト分割した文字列</returns>
		public static string[] SplitOfByteLengthOrCR(string s, int splitLength)
		{
			// Every '\n' flushes the current chunk and is itself dropped, while '\r' stays and is
			// counted like any other char. A trailing '\n' therefore leaves an empty last element.
			// "ab\ncd" with splitLength 10 gives "ab", "cd". A string that fits and has no '\n' is
			// returned whole.
			if (s == null || (StringUtil.GetStringByteLengthOfJapanese(s) <= splitLength && s.IndexOf('\n') < 0))
				return new string[] { s };

			List<string> splitStr = new List<string>();
			StringBuilder builder = new StringBuilder();
			int strLen = 0;
			for (int i = 0; i < s.Length; i++)
			{
				int chLen = GetStringByteLengthOfJapanese(s[i].ToString());

				if (s[i] == '\n')
				{
					splitStr.Add(builder.ToString());
					builder = new StringBuilder();
					strLen = 0;
				}
				else
				{
					if (strLen + chLen > splitLength || s[i] == '\n')
					{
						splitStr.Add(builder.ToString());
						builder = new StringBuilder();
						strLen = 0;
					}
					builder.Append(s[i]);
					strLen += chLen;
				}
			}

			splitStr.Add(builder.ToString());

			return splitStr.ToArray();
		}

		/// <summary>
		/// ハッシュ化した数値を文字列で返します。
		/// </summary>
		/// <param name="s">ハッシュ化して数値に変換する文字列</param>
		/// <returns>数値に変換した結果</returns>
		public static int GetHashNumber(string s)
		{
			if (s == null)
				return 0;

			// Each char folds in as sum * 31 + code, wrapping around in int arithmetic outside a
			// checked context. "ab" gives 97, then 97 * 31 + 98 = 3105. Null and "" both give 0.
			int sum = 0;
			foreach (char c in s)
			{
				sum = 31 * sum + (int)c;
			}
			return sum;
		}

		/// <summary>
		/// ハッシュ化した数値を16進数の文字列にして返します。
		/// </summary>
		/// <param name="s">ハッシュ化して数値に変換する文字列</param>
		/// <returns>数値に変換した結果</returns>
		public static string GetHashHexNumber(string s)
		{
			// X8 prints eight upper-case hex digits with leading zeros, so 3105 becomes
			// "00000C21". A negative hash prints its 32-bit two's complement.
			return String.Format("{0:X8}", GetHashNumber(s));
		}

		/// <summary>
		/// ハッシュ化した数値を16進数の文字列にして返します。
		/// 生成後、第二引数に指定した整数を加算して返します。
		/// </summary>
		/// <param name="s">ハッシュ化して数値に変換する文字列</param>
		/// <param name="addNum">加算する整数</param>
		/// <returns>数値に変換した結果</returns>
		public static string GetHashHexNumber(string s, int addNum)
		{
			// addNum is added before formatting, with the same int wrap-around, so ("ab", 1) gives
			// "00000C22".
			return String.Format("{0:X8}", GetHashNumber(s) + addNum);
		}

		/// <summary>
		/// オブジェクトのフィールドの値を文字列で返します。なお、戻り値は"{フィールド名}: {値}, ..."という形式の文字列です。
		/// </summary>
		/// <param name="obj">フィールドの値を取り出す対象となるオブジェクト</param>
		/// <returns>値を文字列にしたもの</returns>
		public static string ReflectionToString(object obj)
		{
			// Null gives "", so null items inside a collection print as empty entries.
			if (obj == null)
				return "";

			Type type = obj.GetType();
			List<string> list = new List<string>();

			// オブジェクトのフィールドを情報を取得する
			foreach (System.Reflection.FieldInfo info in type.GetFields())
			{
				// 定数とstaticなフィールドは除外
				if (info.IsLiteral || info.IsStatic)
					continue;

				// Fields appear as name;value and properties as name=value. GetFields and
				// GetProperties return only public members. A getter that throws, such as an
				// indexer read without an index, is skipped silently.
				try
				{
					// フィールドの値を取得して文字列に変換
					list.Add(String.Format("{0};{1}", info.Name, info.GetValue(obj)));
				}
				catch
				{
				}
			}

			foreach (PropertyInfo prop in type.GetProperties())
			{
				try
				{
					list.Add(String.Format("{0}={1}", prop.Name, prop.GetValue(obj, null)));
				}
				catch
				{
				}
			}

			StringBuilder sbObject = new StringBuilder();
			System.Collections.IEnumerable enumo = obj as System.Collections.IEnumerable;
			System.IConvertible cnvo = obj as System.IConvertible;
			// An enumerable that is not IConvertible is printed as {item, item}, with each item
			// rendered recursively, and its own members are dropped. string is IConvertible, so
			// strings are excluded. A List<int> holding 1 and 2 gives "{1, 2}".
			if (enumo != null && type.IsPrimitive == false && cnvo == null)
			{
				int cnt = 0;

				sbObject.Append('{');
				foreach (object o in enumo)
				{
					if (cnt > 0)
						sbObject.Append(", ");
					sbObject.Append(ReflectionToString(o));
					cnt++;
				}
				sbObject.Append('}');

				list.Clear();
			}
			else
			{
				// Other objects print their ToString(). For primitives and IConvertible values
				// such as int, string or DateTime, the member list is dropped, so 5 gives just
				// "5".
				sbObject.Append(obj.ToString());
				if (type.IsPrimitive || cnvo != null)
					list.Clear();
			}

			StringBuilder sb = new StringBuilder();
			// The bracketed member list follows after a space, and TrimEnd removes that space when
			// the list is empty. A class without its own ToString therefore prints like
			// "Namespace.Type [X;1, Name=a]".
			sb.Append(string.Format("{0} {1}",
				sbObject.ToString(), (list.Count < 1) ? "" : "[" + string.Join(", ", list.ToArray()) + "]").TrimEnd());

			return sb.ToString();
		}

		/// <summary>
		/// システムが持っているエラー文字列を返します。
		/// </summary>
		/// <param name="errorCode">Windowsのエラーコード</param>
		/// <returns>エラー文字列</returns>
		public static string GetErrorString(int errorCode)
		{
			// FormatMessage fills a buffer of up to 255 chars from the system message table in the
			// default language (0). When the code is unknown or the call fails, nothing is written
			// and the result is "".
			StringBuilder sb = new StringBuilder(255);
			FormatMessage(FORMAT_MESSAGE_FROM_SYSTEM, IntPtr.Zero, (uint)errorCode, 0, sb, sb.Capacity, IntPtr.Zero);

			return sb.ToString();
		}

		/// <summary>
		/// 直前の処理で発生したシステムエラーから、エラー文字列を返します。
		/// </summary>
		/// <returns>エラー文字列</returns>
		public static string GetLastErrorString()
		{
			// GetLastWin32Error reports the code saved by the most recent P/Invoke declared with
			// SetLastError = true. This must therefore run right after the failing call, before
			// another such call replaces the code.
			int iError = Marshal.GetLastWin32Error();

			return GetErrorString(iError);
		}

		/// <summary>
		/// 文字列を暗号化します
		/// </summary>
		/// <param name="sourceString">暗号化する文字列</param>
		/// <param name="password">パスワード</param>
		/// <returns>暗号化された文字列</returns>
		public static string EncryptString(string sourceString, string password)
		{
			//RijndaelManagedオブジェクトを作成
			System.Security.Cryptography.RijndaelManaged rijndael =
				new System.Security.Cryptography.RijndaelManaged();

			byte[] key, iv;
			// RijndaelManaged starts with its defaults: a 256-bit key, a 128-bit block, CBC mode
			// and PKCS7 padding. The key and IV are both derived from the password, so the same
			// text and password always give the same Base64 output, and DecryptString can rebuild
			// both from the password alone.
			GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
			rijndael.Key = key;
			rijndael.IV = iv;

			//文字列をバイト型配列に変換する
			byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(sourceString);

			//対称暗号化オブジェクトの作成
			System.Security.Cryptography.ICryptoTransform encryptor =
				rijndael.CreateEncryptor();
			//バイト型配列を暗号化する
			byte[] encBytes = encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
			//閉じる
			encryptor.Dispose();

			//バイト型配列を文字列に変換
			return System.Convert.ToBase64String(encBytes);
		}

		/// <summary>
		/// 暗号化された文字列を復号化する
		/// </summary>
		/// <param name="encString">暗号化された文字列</param>
		/// <param name="password">パスワード</param>
		/// <returns>復号化された文字列</returns>
		public static string DecryptString(string encString, string password)
		{
			//RijndaelManagedオブジェクトを作成
			System.Security.Cryptography.RijndaelManaged rijndael =
				new System.Security.Cryptography.RijndaelManaged();

			byte[] key, iv;
			// The derivation here must match EncryptString exactly. An invalid Base64 string
			// throws FormatException. A wrong password usually ends in a CryptographicException
			// from TransformFinalBlock when the padding does not check out. Neither exception is
			// caught here.
			GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
			rijndael.Key = key;
			rijndael.IV = iv;

			//文字列をバイト型配列に戻す
			byte[] strBytes = System.Convert.FromBase64String(encString);

			//対称暗号化オブジェクトの作成
			System.Security.Cryptography.ICryptoTransform decryptor =
				rijndael.CreateDecryptor();
			//バイト型配列を復号化する
			byte[] decBytes = decryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
			//閉じる
			decryptor.Dispose();

			//バイト型配列を文字列に戻す
			return System.Text.Encoding.UTF8.GetString(decBytes);
		}

		/// <summary>
		/// パスワードから共有キーと初期化ベクタを生成する
		/// </summary>
		/// <param name="password">基になるパスワード</param>
		/// <param name="keySize">共有キーのサイズ(ビット)</param>
		/// <param name="key">作成された共有キー</param>
		/// <param name="blockSize">初期化ベクタのサイズ(ビット)</param>
		/// <param name="iv">作成された初期化ベクタ</param>
		static void GenerateKeyFromPassword(string password, int keySize,
			out byte[] key, int blockSize, out byte[] iv)
		{
			//パスワードから共有キーと初期化ベクトルを作成する
			//saltを決める
			byte[] salt = System.Text.Encoding.UTF8.GetBytes("saltは必ず8バイト以上");
			//Rfc2898DeriveBytesオブジェクトを作成する
			System.Security.Cryptography.Rfc2898DeriveBytes deriveBytes =
				new System.Security.Cryptography.Rfc2898DeriveBytes(password, salt);
			//反復処理回数を指定する デフォルトで1000回
			deriveBytes.IterationCount = 1000;

			//共有キーと初期化ベクトルを生成する
			key = deriveBytes.GetBytes(keySize / 8);
			// Successive GetBytes calls continue the same derived stream, so the IV is the bytes
			// right after the key. With the defaults, that is 32 key bytes followed by 16 IV bytes
			// from one PBKDF2 sequence at 1000 iterations.
			iv = deriveBytes.GetBytes(blockSize / 8);
		}

		/// <summary>
		/// バイト型配列の大正を指定かつXOR演算で縮小/拡大する
		/// </summary>
		/// <param name="bytes">元のバイト型配列</param>
		/// <param name="newSize">変更後の大きさ</param>
		/// <returns>大きさを変更したバイト型配列</returns>
		private static byte[] ResizeBytesArray(byte[] bytes, int newSize)
		{
			// A shorter input is copied and zero-padded. A longer input is XOR-folded, with byte i
			// going into slot i mod newSize: {1, 2, 3} resized to 2 gives {1 ^ 3, 2} = {2, 2}.
			byte[] newBytes = new byte[newSize];
			if (bytes.Length <= newSize)
			{
				for (int i = 0; i < bytes.Length; i++)
					newBytes[i] = bytes[i];
			}
			else
			{
				int j = 0;
				for (int i = 0; i < bytes.Length; i++)
				{
					newBytes[j++] ^= bytes[i];
					if (j >= newBytes.Length)
						j = 0;
				}
			}

			return newBytes;
		}

		/// <summary>
		/// 文字列を指定した文字で置換処理を行う
		/// </summary>
		/// <param name="original">元の文字列</param>
		/// <param name="replaceFrom">置換する文字</param>
		/// <param name="replaceTo">置換後の文字</param>
		/// <param name="caseInsensitive">大文字小文字を無視する</param>
		/// <returns>置換後の文字列</returns>
		public static string Replace(string original, string replaceFrom, string replaceTo, bool caseInsensitive)
		{
			// Each search resumes just past the inserted replaceTo, so a replacement that contains
			// replaceFrom is not searched again: Replace("aaa", "a", "aa", false) gives "aaaaaa".
			// The case-insensitive branch compares ordinally, while the other uses the
			// culture-sensitive IndexOf(string, int).
			int checkPosition = 0;

			while (true)
			{
				if (caseInsensitive)
				{
					checkPosition = original.IndexOf(replaceFrom, checkPosition, original.Length - checkPosition, StringComparison.OrdinalIgnoreCase);
				}
				else
				{
					checkPosition = original.IndexOf(replaceFrom, checkPosition);
				}

				if (checkPosition == -1)
				{
					return original;
				}

				original = original.Substring(0, checkPosition) + replaceTo +
					original.Substring(checkPosition + replaceFrom.Length);
				checkPosition += replaceTo.Length;
			}
		}

		/// <summary>
		/// 改行コードをWindows用のものに置換する
		/// </summary>
		/// <example>
		/// ReplaceCRLF("1行目\n2行目\r\n3行目\rNext行目")
		/// </example>
		/// <param name="value">置換対象の文字列</param>
		/// <returns>置換後の文字列</returns>
		public static string ReplaceCRLF(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			// The three alternatives match a lone LF, a lone CR and an existing CRLF, and all are
			// rewritten as CRLF. "a\nb\rc\r\nd" becomes "a\r\nb\r\nc\r\nd", and an existing CRLF
			// is never doubled. Null and empty are returned unchanged.
			return System.Text.RegularExpressions.Regex.Replace(value, "(?<!\r)\n|\r(?!\n)|\r\n", "\r\n");

		}
		
		/// <summary>
		/// xmlシリアライズをします。
		/// </summary>
		/// <param name="o">シリアライズ対象のオブジェクト</param>
		/// <returns>シリアライズが成功した場合はbyte配列、失敗した場合はnull</returns>
		public static byte[] ToXmlSrialize(object o)
		{
			MethodBase method = MethodBase.GetCurrentMethod();

			byte[] bytes = null;
			try
			{
				// Any failure, including a null o (GetType throws) or a type XmlSerializer cannot
				// handle, is logged and turned into a null result, so callers must check for null.
				XmlSerializer xs = new XmlSerializer(o.GetType());
				System.IO.MemoryStream ms = new System.IO.MemoryStream();

				xs.Serialize(ms, o);
				bytes = ms.ToArray();
				ms.Dispose();
			}
			catch (System.Exception e)
			{
				NcUtilLogger.Error(method, "ToXmlSrialize() {0}:{1}", StringUtil.GetClassName(e), e.Message);
				NcUtilLogger.Write(e);
			}

			return bytes;
		}

		/// <summary>
		/// xml逆シリアライズをします。
		/// </summary>
		/// <param name="type">逆シリアライズ後のTypeクラス</param>
		/// <param name="xml">逆xmlシリアライズをする、xmlフォーマットをしたbyte配列</param>
		/// <returns>逆シリアライズが成功した場合は逆シリアライズしたオブジェクト、失敗した場合はnull</returns>
		public static object ToObjectXmlDesrialize(Type type, byte[] xml)
		{
			MethodBase method = MethodBase.GetCurrentMethod();

			object o = null;
			try
			{
				// The caller casts the result to type. A null xml, malformed XML or a type
				// mismatch is logged and gives null.
				XmlSerializer xs = new XmlSerializer(type);
				System.IO.MemoryStream ms = new System.IO.MemoryStream(xml);

				o = xs.Deserialize(ms);
				ms.Dispose();
			}
			catch (System.Exception e)
			{
				NcUtilLogger.Error(method, "ToObjectXmlDesrialize() {0}:{1}", StringUtil.GetClassName(e), e.Message);
				NcUtilLogger.Write(e);
			}

			return o;
		}

		/// <summary>
		/// マシン依存文字置き換えテーブル
		/// </summary>
		private static ushort[] sjisCheckDataArray = 
			{0, 126, 161, 223, 33088, 33150, 33152, 33196, 33208, 33215, 33224, 33230, 
              33242, 33256, 33264, 33271, 33276, 33276, 33359, 33368, 33376, 33401, 
              33409, 33434, 33439, 33521, 33600, 33662, 33664, 33686, 33695, 33718, 
              33727, 33750, 33856, 33888, 33904, 33918, 33920, 33937, 33951, 33982, 
              34975, 35068, 35136, 35198, 35200, 35324, 35392, 35454, 35456, 35580, 
              35648, 35710, 35712, 35836, 35904, 35966, 35968, 36092, 36160, 36222, 
              36224, 36348, 36416, 36478, 36480, 36604, 36672, 36734, 36736, 36860, 
              36928, 36990, 36992, 37116, 37184, 37246, 37248, 37372, 37440, 37502, 
              37504, 37628, 37696, 37758, 37760, 37884, 37952, 38014, 38016, 38140, 
              38208, 38270, 38272, 38396, 38464, 38526, 38528, 38652, 38720, 38782, 
              38784, 38908, 38976, 39026, 39071, 39164, 39232, 39294, 39296, 39420, 
              39488, 39550, 39552, 39676, 39744, 39806, 39808, 39932, 40000, 40062, 
              40064, 40188, 40256, 40318, 40320, 40444, 40512, 40574, 40576, 40700, 
              40768, 40830, 40832, 40956, 161, 223, 57408, 57470, 57472, 57596, 
              57664, 57726, 57728, 57852, 57920, 57982, 57984, 58108, 58176, 58238, 
              58240, 58364, 58432, 58494, 58496, 58620, 58688, 58750, 58752, 58876, 
              58944, 59006, 59008, 59132, 59200, 59262, 59264, 59388, 59456, 59518, 
              59520, 59644, 59712, 59774, 59776, 59900, 59968, 60030, 60032, 60068};

		/// <summary>
		/// マシン依存文字のチェックします。
		/// </summary>
		/// <param name="strValue">チェック対象文字列</param>
		/// <param name="errorMsg">マシン依存文字含んでいた場合、マシン依存文字列</param>
		/// <returns>マシン依存文字を含んでいない場合はtrue、含んでいる場合はfalse</returns>
		public static bool ValidateMachineDependenceCharacter(string strValue, out string errorMsg)
		{
			// The table is read as nCount / 2 inclusive (low, high) pairs, and every code in each
			// pair is marked in a bitmap. The map is rebuilt on each call.
			int nCount = sjisCheckDataArray.Length;

			byte[] map = new byte[65536];

			System.Text.StringBuilder errorStr = new System.Text.StringBuilder();

			for (int i = 0; i < nCount / 2; ++i)
			{
				ushort up = sjisCheckDataArray[i * 2];
				int dn = sjisCheckDataArray[(i * 2) + 1];

				for (int j = up; j <= dn; ++j)
				{
					set(j, true, ref map);
				}
			}

			bool result = true;

			// Each char is tested on its own, and only those IsKanji flags as two-byte are looked
			// up. Any whose code falls outside every listed range is appended to errorMsg,
			// comma-separated, and result becomes false.
			for (int i = 0; i < strValue.Length; ++i)
			{
				string target = strValue.Substring(i, 1);

				if (IsKanji(target))
				{
					byte[] fullByte = System.Text.Encoding.Default.GetBytes(target);
					// The lead byte becomes the high half of the key: bytes 0x82 and 0xA0 give 130
					// * 256 + 160 = 33440. The bytes come from the system's default encoding.
					int sjisKey = (fullByte[0] * 256) + fullByte[1];

					if (!get(sjisKey, map))
					{
						if (errorStr.Length > 0)
						{
							errorStr.Append(",");
						}

						errorStr.Append(target);

						result = false;
					}
				}
			}

			errorMsg = errorStr.ToString();
			return result;
		}

		// 文字が依存文字リストに格納されているかSetする
		private static void set(int offset, bool boolValue, ref byte[] map)
		{
			// Bits are stored high bit first: offset & 7 picks the bit, and 0x80 shifted right by
			// it is the mask. Offset 10 sets mask 0x20 in map[1]. Index 0 of BitConverter.GetBytes
			// is the low-order byte on a little-endian machine, and ~n supplies the clearing mask.
			int n = 0x00000080 >> (offset & 0x07);
			byte by1 = System.BitConverter.GetBytes(n)[0];
			byte by2 = System.BitConverter.GetBytes(~n)[0];

			if (boolValue)
			{
				map[(offset / 8)] |= by1;
			}
			else
			{
				map[(offset / 8)] &= by2;
			}
		}

		private static bool get(int offset, byte[] map)
		{
			// Mirrors set with the same byte index and mask, so a code reads true only if set
			// marked it.
			int byteNum = map[(offset / 8)];
			int patternNum = 0x00000080 >> (offset & 0x07);

			return ((byteNum & patternNum) != 0);
		}

		/// <summary>
		/// 引数の文字が全角かどうか
		/// </summary>
		/// <param name="stringValue">対象文字列</param>
		/// <returns>全角の場合はtrue、それ以外はfalse</returns>
		private static bool IsKanji(string stringValue)
		{
			// Returns true only when the default encoding yields at least two bytes and the first
			// byte lies in 0x81–0x9F or 0xE0–0xFC. Single-byte chars count as false.
			byte[] fullString = System.Text.Encoding.Default.GetBytes(stringValue);
			if (fullString.Length < 2)
			{
				return false;
			}
			return (((fullString[0] >= 0x81) && (fullString[0] <= 0x9F)) ||
					((fullString[0] >= 0xE0) && (fullString[0] <= 0xFC)));

		}

		/// <summary>
		/// 文字列のデバック用文字列を返す
		/// </summary>
		/// <param name="stringValue">文字列</param>
		/// <returns>対象文字列</returns>
		public static string GetDebugString(string stringValue)
		{
			// Substitutes a readable marker so that a null or empty value is visible in logs.
			if (string.IsNullOrEmpty(stringValue))
			{
				return "is null or empty";
			}
			else
			{
				return stringValue;
			}
		}

	}

}
