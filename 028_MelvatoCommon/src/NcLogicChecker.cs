/*
 * Static validators check user-entered strings such as computer names, ports, passwords, file
 * paths and Android device fields. Each returns true when the input passes, or false with a
 * message from NcMessage. Most validators run their checks in a fixed order and stop at the first
 * failure, so mess reports only the first broken rule. Many share a Shift_JIS test: when a
 * string's byte count equals its character length, it has no two-byte characters. A separate
 * half-width katakana check follows because those characters are single-byte in Shift_JIS and pass
 * that test. A helper also escapes quotes and backslashes for SQL text.
 */
using System;
using System.Text.RegularExpressions;
using System.Text;
using System.Reflection;
using Melvato.Util;
using System.IO;

namespace Melvato.Common
{
	/// <summary>
	/// 管理IQレイヤー論理チェックを行うクラスです。
	/// </summary>
	public class NcLogicChecker
	{
		/// <summary>
		/// 対象文字列がドメイン名として妥当であるかを確認します。<br />
		/// </summary>
		/// <param name="name">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns>妥当性。</returns>
		public static bool ValidDomainName(string name, out string mess)
		{
			// Domain names follow exactly the computer-name rules, so any change to
			// ValidComputerName also changes what is accepted here.
			return ValidComputerName(name, out mess);
		}

		/// <summary>
		/// 対象文字列がコンピュータ名として妥当であるかを確認します。<br />
		/// </summary>
		/// <param name="name">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns>妥当性。</returns>
		public static bool ValidComputerName(string name, out string mess)
		{
			// The limit counts UTF-16 characters, not bytes; once the byte check has passed, the
			// two are equal.
			const int MaxLen = 255;		// 最大文字数。

			// バイト数と文字数と、非半角の検査。
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			// name must not be null, because Length dereferences it before any check runs.
			int cnt = name.Length;
			int byteCnt = enc.GetByteCount(name);

			mess = null;
			// In Shift_JIS, ASCII and half-width katakana take one byte and full-width characters
			// take two, so any full-width character makes the byte count exceed the length. For
			// example, "PCあ" is 3 characters but 4 bytes and fails with NFW-1001.
			if (byteCnt != name.Length)
			{
				mess = NcMessage.GetMessage("NFW-1001");
				return false;
			}

			if (cnt > MaxLen)
			{
				mess = NcMessage.GetMessage("NFW-1002", MaxLen);
				return false;
			}

			// Half-width katakana pass the byte test above because they are single-byte in
			// Shift_JIS. They need their own check so they get NFW-1003 rather than the generic
			// character error below.
			if (Regex.IsMatch(name, "[ｦ-ﾝ]"))
			{
				mess = NcMessage.GetMessage("NFW-1003");
				return false;
			}

			// Only ASCII letters, digits, underscore, dot and hyphen are allowed, so a space as in
			// "my pc" fails here. The + in the pattern also rejects the empty string.
			if (Regex.IsMatch(name, @"^[a-zA-Z0-9_.-]+$") == false)
			{
				mess = NcMessage.GetMessage("NFW-2000");
				return false;
			}

			// A name made only of digits, such as "1234", is rejected even though every character
			// is allowed, while "PC01" passes.
			if (Regex.IsMatch(name, @"^[0-9]+$"))
			{
				mess = NcMessage.GetMessage("NFW-2001");
				return false;
			}

			return true;
		}

		/// <summary>
		/// iTunesのPCネットワーク名として妥当であるかを確認します。<br />
		/// </summary>
		/// <param name="name">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns>妥当性。</returns>
		public static bool ValidMelriraComputerName(string name, out string mess)
		{
			// Unlike ValidComputerName there is no byte or character-set check, so full-width
			// characters are accepted. Only length, half-width katakana and five markup characters
			// are tested.
			const int MaxLen = 255;		// 最大文字数。

			// バイト数と文字数と、非半角の検査。
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			int cnt = name.Length;
			int byteCnt = enc.GetByteCount(name);

			mess = null;

			if (cnt > MaxLen)
			{
				mess = NcMessage.GetMessage("NFW-1002", MaxLen);
				return false;
			}

			if (Regex.IsMatch(name, "[ｦ-ﾝ]"))
			{
				mess = NcMessage.GetMessage("NFW-1003");
				return false;
			}

			// Rejects <, >, &, double quote and single quote; any other character, including
			// spaces, passes.
			if (Regex.IsMatch(name, "[<>&\"']"))
			{
				mess = NcMessage.GetMessage("NFW-2002");
				return false;
			}
			return true;
		}

		/// <summary>
		/// ポート番号として妥当であるかを確認します。<br />
		/// </summary>
		/// <param name="port">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns>妥当性。</returns>
		public static bool ValidPortNo(string port, out string mess)
		{
			try
			{
				// Convert.ToInt32 turns null into 0, which the int overload then rejects with
				// NFW-1004. A non-numeric string such as "80a" raises FormatException, and one
				// beyond Int32 such as "99999999999" raises OverflowException; each is mapped to
				// its own message.
				return ValidPortNo(Convert.ToInt32(port), out mess);
			}
			catch (FormatException)
			{
				mess = NcMessage.GetMessage("NFW-1006");
				return false;
			}
			catch (OverflowException)
			{
				mess = NcMessage.GetMessage("NFW-1007");
				return false;
			}
		}

		/// <summary>
		/// 指定した値がポート番号として妥当であるかを確認します。<br />
		/// </summary>
		/// <param name="port">対象値。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns>妥当性。</returns>
		public static bool ValidPortNo(int port, out string mess)
		{
			mess = null;
			// Valid ports are 1 to 65535 inclusive. Zero and negatives share one message, and
			// values above the range get another.
			if (port <= 0)
			{
				mess = NcMessage.GetMessage("NFW-1004");
				return false;
			}

			if (port > 65535)
			{
				mess = NcMessage.GetMessage("NFW-1005");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 対象文字列がWindowsのアカウントとして妥当であるかを確認します。<br />
		/// </summary>
		/// <param name="s">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns>妥当性。</returns>
		public static bool ValidWindowsAccountString(string s,out string mess)
		{
			// Account names use the same rules as passwords: single-byte in Shift_JIS, at most 256
			// characters, and no half-width katakana.
			return ValidPasswordString(s, out mess);
		}

		/// <summary>
		/// 対象文字列がWindowsのパスワードとして妥当であるかを確認します。<br />
		/// </summary>
		/// <param name="s">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns>妥当性。</returns>
		public static bool ValidWindowsPasswordString(string s, out string mess)
		{
			return ValidPasswordString(s, out mess);
		}

		/// <summary>
		/// 対象文字列がパスワードとして妥当であるかを確認します。<br />
		/// </summary>
		/// <param name="s">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns>妥当性。</returns>
		public static bool ValidPasswordString(string s, out string mess)
		{
			// An empty string passes every check here; s must not be null.
			const int MaxLen = 256;		// 最大文字数。

			// バイト数と文字数と、非半角の検査。
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			int cnt = s.Length;
			int byteCnt = enc.GetByteCount(s);

			mess = null;
			if (byteCnt != s.Length)
			{
				mess = NcMessage.GetMessage("NFW-1008");
				return false;
			}

			if (cnt > MaxLen)
			{
				mess = NcMessage.GetMessage("NFW-1009", MaxLen);
				return false;
			}

			// This check is needed after the byte test because half-width katakana are single-byte
			// in Shift_JIS.
			if (Regex.IsMatch(s, "[ｦ-ﾝ]"))
			{
				mess = NcMessage.GetMessage("NFW-1010");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 対象文字列がファイル名として妥当であるかを確認します。<br />
		/// </summary>
		/// <param name="s">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns>妥当性。</returns>
		public static bool ValidFileNameString(string s, out string mess)
		{
			// File names get only the byte and length checks, so half-width katakana and
			// characters invalid in file names are not rejected here.
			const int MaxLen = 256;		// 最大文字数。

			// バイト数と文字数と、非半角の検査。
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			int cnt = s.Length;
			int byteCnt = enc.GetByteCount(s);

			mess = null;
			if (byteCnt != s.Length)
			{
				mess = NcMessage.GetMessage("NFW-1008");
				return false;
			}

			if (cnt > MaxLen)
			{
				mess = NcMessage.GetMessage("NFW-1009", MaxLen);
				return false;
			}

			return true;
		}

		/// <summary>
		/// 対象文字列がメールアドレスとして妥当であるかを確認します。<br />
		/// </summary>
		/// <param name="s">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns>妥当性。</returns>
		public static bool ValidMailAddress(string s, out string mess)
		{
			// Same byte and length checks as ValidFileNameString; no address syntax, such as an @,
			// is checked.
			const int MaxLen = 256;		// 最大文字数。

			// バイト数と文字数と、非半角の検査。
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			int cnt = s.Length;
			int byteCnt = enc.GetByteCount(s);

			mess = null;
			if (byteCnt != s.Length)
			{
				mess = NcMessage.GetMessage("NFW-1008");
				return false;
			}

			if (cnt > MaxLen)
			{
				mess = NcMessage.GetMessage("NFW-1009", MaxLen);
				return false;
			}

			return true;
		}

		/// <summary>
		/// ファイルパスが妥当であるかを確認します。
		/// </summary>
		/// <param name="s">対象文字列。</param>
		/// <param name="isUncPath">UNCパスかどうか。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <param name="messId">エラーメッセージID。</param>
		/// <returns>妥当性。</returns>
		public static bool ValidFilePath(string s, bool isUncPath, out string mess, out string messId)
		{
			const int MaxLen = 256;     // 最大文字数。

			// バイト数と文字数の検査。
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			// The counts fall back to 0 for null, so a null path reaches the StringUtil.IsNull
			// check below instead of throwing here.
			int cnt = (s == null) ? 0 : s.Length;
			int byteCnt = (s == null) ? 0 : enc.GetByteCount(s);

			mess = null;
			// messId is set together with mess on every failure, so callers can branch on the ID
			// rather than on the message text.
			messId = null;

			if (StringUtil.IsNull(s))
			{
				messId = "NFW-2003";
				mess = NcMessage.GetMessage("NFW-2003");
				return false;
			}

			// At least three characters are required, which also keeps s[1] and s[2] in range for
			// the drive checks below.
			if (cnt < 3)
			{
				messId = "NFW-2004";
				mess = NcMessage.GetMessage("NFW-2004");
				return false;
			}

			if (cnt > MaxLen)
			{
				messId = "NFW-1009";
				mess = NcMessage.GetMessage("NFW-1009", MaxLen);
				return false;
			}

			// A local path must start with drive letter, colon, backslash. "C:\data" passes,
			// "\\server\share" fails with NFW-2005, "1:\x" with NFW-2006 and "C:data" with
			// NFW-2004. UNC paths skip these checks and go straight to the character scan.
			if (!isUncPath)
			{
				if (s.StartsWith(@"\\") == true)
				{
					messId = "NFW-2005";
					mess = NcMessage.GetMessage("NFW-2005");
					return false;
				}

				if (!((s[0] >= 'A' && s[0] <= 'Z') || (s[0] >= 'a' && s[0] <= 'z')))
				{
					messId = "NFW-2006";
					mess = NcMessage.GetMessage("NFW-2006");
					return false;
				}

				if (s[1].Equals(':') == false || s[2].Equals('\\') == false)
				{
					messId = "NFW-2004";
					mess = NcMessage.GetMessage("NFW-2004");
					return false;
				}
			}

			char[] chars = Path.GetInvalidFileNameChars();
			for (int i = 0; i < chars.Length; i++)
			{
				// Backslash and colon are in the invalid file-name set but are legitimate in a
				// path as separator and drive mark, so they are skipped. A colon elsewhere in the
				// path is therefore not rejected either. The first invalid character found is
				// named in the message.
				if (chars[i].Equals('\\') == false && chars[i].Equals(':') == false)
				{
					if (s.Contains(chars[i].ToString()))
					{
						messId = "NFW-2007";
						mess = NcMessage.GetMessage("NFW-2007", chars[i].ToString());
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// ファイルパスが妥当であるかを確認します。
		/// </summary>
		/// <param name="s">対象文字列。</param>
		/// <param name="isUncPath">UNCパスかどうか。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns>妥当性。</returns>
		public static bool ValidFilePath(string s, bool isUncPath, out string mess)
		{
			string messId = null;
			// This overload serves callers that need only the message; the ID is discarded.
			return ValidFilePath(s, isUncPath, out mess, out messId);
		}

		/// <summary>
		/// 対象文字列が管理番号として妥当であるかを確認します。
		/// </summary>
		/// <param name="assetNo">管理番号。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns></returns>
		public static bool ValidAssetNo(string assetNo, out string mess)
		{
			const int MaxLen = 32;		// 最大文字数。

			// Unlike most validators here, mess starts as an empty string rather than null on
			// success.
			mess = string.Empty;

			// バイト数と文字数と、非半角の検査。
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			int cnt = assetNo.Length;
			int byteCnt = enc.GetByteCount(assetNo);

			// Checks run katakana first, then markup characters, then length, so a 40-character
			// string containing & reports NFW-2008, not the length error. Full-width characters
			// are not rejected, since no byte check is made.
			if (Regex.IsMatch(assetNo, "[ｦ-ﾝ]"))
			{
				mess = NcMessage.GetMessage("NFW-1003");
				return false;
			}

			if (Regex.IsMatch(assetNo, "[<>&\"']"))
			{
				mess = NcMessage.GetMessage("NFW-2008");
				return false;
			}

			if (assetNo.Length > MaxLen)
			{
				mess = NcMessage.GetMessage("NFW-2009");
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// 対象文字列がAndroidのシリアル番号として妥当であるかを確認します。
		/// </summary>
		/// <param name="serialNo">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns></returns>
		public static bool ValidAndroidSerialNo(string serialNo, out string mess)
		{
			mess = string.Empty;
			int serialNoLength = serialNo.Length;
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			// True when every character is single-byte in Shift_JIS; serialNo must not be null.
			bool isHankaku = serialNoLength == enc.GetByteCount(serialNo);
			if (false == isHankaku)
			{
				mess = NcMessage.GetMessage("NFW-1001");
				return false;
			}
			// Katakana need their own check because they pass the single-byte test above.
			if (Regex.IsMatch(serialNo, "[ｦ-ﾝ]"))
			{
				mess = NcMessage.GetMessage("NFW-1003");
				return false;
			}

			return true;
		}

		/// <summary>
		/// 対象文字列がAndroidのIMEIとして妥当であるかを確認します。
		/// </summary>
		/// <param name="imei">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns></returns>
		public static bool ValidAndroidIMEI(string imei, out string mess)
		{
			// Same two checks as the serial number; no digit-only or length rule is applied to the
			// IMEI.
			mess = string.Empty;
			int imeiLength = imei.Length;
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			bool isHankaku = imeiLength == enc.GetByteCount(imei);
			if (false == isHankaku)
			{
				mess = NcMessage.GetMessage("NFW-1001");
				return false;
			}

			if (Regex.IsMatch(imei, "[ｦ-ﾝ]"))
			{
				mess = NcMessage.GetMessage("NFW-1003");
				return false;
			}

			return true;
		}
		/// <summary>
		/// 対象文字列がAndroidの電話番号として妥当であるかを確認します。
		/// </summary>
		/// <param name="telNo">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns></returns>
		public static bool ValidAndroidTelNo(string telNo, out string mess)
		{
			mess = string.Empty;
			string chkTelNo = telNo;
			if (false == string.IsNullOrEmpty(telNo))
			{
				// Strips a single leading + only when the number has at least two characters.
				// "+819012345678" is checked as "819012345678", while a lone "+" is kept and fails
				// the digit test.
				if (0 <= telNo.Length - 2)
				{
					if (0 == telNo[0].CompareTo('+'))
					{
						chkTelNo = telNo.Substring(1);
					}
				}
			}

			// Both the raw and the stripped values are logged only when debug logging is enabled.
			if (NcLogger.ValidDebug())
			{
				NcLogger.Information(
					MethodBase.GetCurrentMethod(),
					"telNo = {0}, chkTelNo = {1}",
					telNo,
					chkTelNo
					);
			}

			// Null and empty input pass: null skips the test, and * lets the pattern match an
			// empty string. Anything other than digits after the optional + fails.
			if (chkTelNo != null && false == Regex.IsMatch(chkTelNo, @"^[0-9]*$"))
			{
				mess = NcMessage.GetMessage("NFW-2010");
				return false;
			}
			return true;
		}
		/// <summary>
		/// 対象文字列がAndroidのSSIDとして妥当であるかを確認します。
		/// </summary>
		/// <param name="ssid">対象文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns></returns>
		public static bool ValidSSID(string ssid, out string mess)
		{
			mess = string.Empty;
			int serialNoLength = ssid.Length;
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			// Same single-byte and katakana rules as the other Android fields; ssid must not be
			// null.
			bool isHankaku = serialNoLength == enc.GetByteCount(ssid);
			if (false == isHankaku)
			{
				mess = NcMessage.GetMessage("NFW-1001");
				return false;
			}

			if (Regex.IsMatch(ssid, "[ｦ-ﾝ]"))
			{
				mess = NcMessage.GetMessage("NFW-1003");
				return false;
			}
			return true;
		}
		/// <summary>
		/// 対象文字列がAndroidのWIFI PWとして妥当であるかを確認します。
		/// </summary>
		/// <param name="wifiPassword">対像文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns></returns>
		public static bool ValidWiFiPassword(string wifiPassword, out string mess)
		{
			mess = string.Empty;
			int wifiPasswordLength = wifiPassword.Length;
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			bool isHankaku = wifiPasswordLength == enc.GetByteCount(wifiPassword);
			if (false == isHankaku)
			{
				mess = NcMessage.GetMessage("NFW-1001");
				return false;
			}

			if (Regex.IsMatch(wifiPassword, "[ｦ-ﾝ]"))
			{
				mess = NcMessage.GetMessage("NFW-1003");
				return false;
			}

			return true;
		}
		/// <summary>
		/// Androidの遠隔ロック画面のパスワード として妥当であるかを確認します。
		/// </summary>
		/// <param name="lookPassword">対像文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns></returns>
		public static bool ValidRemoteLockPassword(string lookPassword, out string mess)
		{
			mess = string.Empty;
			int remoteLockPasswordLength = lookPassword.Length;
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			bool isHankaku = remoteLockPasswordLength == enc.GetByteCount(lookPassword);
			if (false == isHankaku)
			{
				mess = NcMessage.GetMessage("NFW-1001");
				return false;
			}

			if (Regex.IsMatch(lookPassword, "[ｦ-ﾝ]"))
			{
				mess = NcMessage.GetMessage("NFW-1003");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Androidの遠隔ロック画面の3Gモード用パスワード として妥当であるかを確認します。
		/// </summary>
		/// <param name="password">対像文字列。</param>
		/// <param name="mess">エラーメッセージ。</param>
		/// <returns></returns>
		public static bool ValidRemoteThreeGLockPassword(string password, out string mess)
		{
			// Same rules again; the 3G password must not be null, and an empty one passes.
			mess = string.Empty;
			int remote3GPasswordLength = password.Length;
			Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			bool isHankaku = remote3GPasswordLength == enc.GetByteCount(password);
			if (false == isHankaku)
			{
				mess = NcMessage.GetMessage("NFW-1001");
				return false;
			}

			if (Regex.IsMatch(password, "[ｦ-ﾝ]"))
			{
				mess = NcMessage.GetMessage("NFW-1003");
				return false;
			}

			return true;
		}

		/// <summary>
		/// SQLで利用する文字をEscapeする
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string ConvertSQLEscapeString(string str)
		{
			// Null and empty input are returned unchanged.
			if (string.IsNullOrEmpty(str)) return str;
			// Single quotes are doubled, then backslashes are doubled. Neither replacement touches
			// the other's output, so "O'B\x" becomes "O''B\\x".
			if (str.IndexOf("'") > -1) str = str.Replace("'", "''");
			if (str.IndexOf("\\") > -1) str = str.Replace("\\", "\\\\");
			return str;
		}
	}
}
