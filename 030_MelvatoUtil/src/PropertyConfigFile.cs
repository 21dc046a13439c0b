/*
 * Parses key=value property text into a case-insensitive dictionary and serves typed lookups over
 * it. Text arrives from a path (read as UTF-8) or a stream; the reader-based Load trims each line,
 * skips blanks and ';' or '#' comments, tracks [section] headers when asked, and joins
 * backslash-continued lines, then ParsePropertyLine splits each entry and RegistProperty stores
 * it. LoadCrytogramProperty reads a separate binary format of fixed-size encrypted records and
 * stores them through the same RegistProperty. A repeated key replaces the earlier value. Getters
 * return null, a caller default, or throw when a key is missing, depending on the overload.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Melvato.Util.Security;

namespace Melvato.Util
{
	/// <summary>
	/// PropertyConfigFile の概要の説明です。
	/// </summary>
	[ComVisible(false)]
	public class PropertyConfigFile : NcUtilObject
	{
		private string propName;
		private Dictionary<string, string> propertyDictionary;

		/// <summary>
		/// プロパティ読み込み時に、行の最後のバックスラッシュの記述内容に次行を繋げたものを設定として読み込むかどうか
		/// </summary>
		public bool IsCombinedWithFollowingLineOption { get; set; }
		/// <summary>
		/// 設定ファイルを読み込むためのソースを作成する
		/// </summary>
		/// <param name="name">設定名</param>
		public PropertyConfigFile(string name)
		{
			this.propName = name;
			this.IsCombinedWithFollowingLineOption = true;
			// OrdinalIgnoreCase makes "Host" and "HOST" the same key for storing, HasProperty and
			// every GetProperty overload.
			this.propertyDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// 読み込んだプロパティの内容をデバッグログに出力する
		/// </summary>
		public void DebugWrite()
		{
			var me = MethodBase.GetCurrentMethod();
			NcUtilLogger.Debug(me, "<<< Property Information >>>-----------------------------------------");
			foreach (KeyValuePair<string, string> kv in this.propertyDictionary)
			{
				// Newlines in a value are shown as a literal \n so each entry stays on one log
				// line.
				NcUtilLogger.Debug(me, "  " + kv.Key + " = " + kv.Value.Replace(FileUtil.NewLine, "\\n"));
			}
			NcUtilLogger.Debug(me, "-----------------------------------------------------------------------");
		}

		/// <summary>
		/// プロパティファイルを読み込む
		/// </summary>
		public void LoadProperty(string profFilePath)
		{
			this.Load(profFilePath, false);
		}
		/// <summary>
		/// プロパティファイルを読み込む
		/// </summary>
		/// <param name="stream">ストリーム</param>
		public void LoadProperty(Stream stream)
		{
			// Disposing the StreamReader also closes the caller's stream.
			using (StreamReader sr = new StreamReader(stream))
			{
				try
				{
					// The empty file name means parse error messages name no file.
					this.Load(sr, string.Empty, false);
				}
				catch (IOException e)
				{
					// Only IOException is wrapped; NcPropertyConfigFileException from parsing
					// passes through unchanged.
					throw new NcPropertyConfigFileException("LoadProperty from stream error", e);
				}
			}
		}
		/// <summary>
		/// プロパティ項目のKey列挙
		/// KeyCollectionはIEnumerableを実装している為を取得できる
		/// </summary>
		public Dictionary<string, string>.KeyCollection Keys
		{
			get
			{
				return this.propertyDictionary.Keys;
			}
		}
		/// <summary>
		/// プロパティ項目の数
		/// </summary>
		public int Count
		{
			get
			{
				return this.propertyDictionary.Count;
			}
		}
		/// <summary>
		/// プロパティファイルを読み込む
		/// </summary>
		/// <param name="profFilePath">[in] プロパティファイル名</param>
		/// <param name="isReadSection">[in] セクションセクションを読み込むかどうか</param>
		public void LoadProperty(string profFilePath, bool isReadSection)
		{
			this.Load(profFilePath, isReadSection);
		}

		/// <summary>
		/// DynamicXメニュー作成ツールが生成する暗号化済みプロパティファイルを読み込む
		/// </summary>
		/// <param name="profFilePath">プロパティファイルのパス</param>
		/// <param name="s1">暗号化キー</param>
		/// <param name="s2">暗号化キー</param>
		/// <param name="s3">暗号化キー</param>
		public void LoadCrytogramProperty(string profFilePath, string s1, string s2, string s3)
		{
			var me = MethodBase.GetCurrentMethod();

			if (!FileUtil.ExistFile(profFilePath))
			{
				throw new FileNotFoundException(profFilePath);
			}

			BinaryReader br = null;
			try
			{
				br = new BinaryReader(FileUtil.OpenReadFileStream(profFilePath));
				// The header takes 5+3+4+316 = 328 bytes; only the first five bytes are compared
				// below, the rest are read and skipped.
				var h1 = br.ReadBytes(5); // 0x40,0x00,0x20,0x20,0x02
				var h2 = br.ReadBytes(3); // 0x00,0x00,0x00
				var h3 = br.ReadInt32();   // 0x00000000
				var h4 = br.ReadBytes(316); // 0x00...(278+38=316)

				if ((h1[0] != 0x40) ||
					(h1[1] != 0x00) ||
					(h1[2] != 0x20) ||
					(h1[3] != 0x20) ||
					(h1[4] != 0x02))
				{
					throw new NcPropertyConfigFileException("The property file's header information is incorrect. ");
				}

				// The buffers are reused for every record; a record is a 4-byte key length, a
				// 64-byte key block, a 4-byte value length and a 256-byte value block.
				byte[] keybytes = new byte[64];
				byte[] valbytes = new byte[256];

				while (true)
				{
					// At end of file ReadInt32 throws EndOfStreamException, which the catch below
					// treats as normal completion; a Read returning 0 also ends the loop.
					var keyLen = br.ReadInt32();
					var kr = br.Read(keybytes, 0, 64);
					if (kr <= 0)
					{
						break;
					}
					var buf1 = NcCoding.DecryptByte(keybytes, s1, s2, s3);
					// keyLen chooses how many decrypted bytes form the key, e.g. keyLen 3 decodes
					// only the first three bytes.
					string key1 = Encoding.UTF8.GetString(buf1, 0, keyLen);

					var valLen = br.ReadInt32();
					var vr = br.Read(valbytes, 0, 256);
					if (vr <= 0)
					{
						break;
					}
					var buf2 = NcCoding.DecryptByte(valbytes, s1, s2, s3);
					string val = Encoding.UTF8.GetString(buf2, 0, valLen);

					// A short read of either block, e.g. kr 40, is rejected here, after decoding
					// but before anything is stored.
					if (!(kr == 64 && vr == 256))
					{
						throw new NcPropertyConfigFileException("The property file's header information is incorrect. ");
					}

					// Decrypted entries follow the same '+' prefix and replacement rules as text
					// entries.
					RegistProperty(key1, val);
				}
				// EOF
			}
			catch (EndOfStreamException)
			{
				// ファイルの終わりはここで終了
				return;
			}
			catch (Exception e)
			{
				// Any other failure is logged and not rethrown, so the caller keeps the entries
				// stored before it and sees no exception.
				NcUtilLogger.Error(me, "プロパティファイルの読み込みに失敗しました。", e);
				NcUtilLogger.Write(e);
			}
			finally
			{
				if (br != null)
				{
					br.Close();
					br = null;
				}
			}
		}

		/// <summary>
		/// プロパティファイルを読み込む
		/// </summary>
		/// <param name="f">プロパティファイルのパス</param>
		/// <param name="isReadSection"></param>
		private void Load(string f, bool isReadSection)
		{
			MethodBase me = MethodBase.GetCurrentMethod();

			// A missing file is not an error here: the dictionary is left as is, whereas
			// LoadCrytogramProperty throws FileNotFoundException.
			if (!FileUtil.ExistFile(f))
			{
				NcUtilLogger.Debug(me, "Not found property file: {0}", f);
				return;
			}
			NcUtilLogger.Debug(me, "Load property file: {0}", f);

			StreamReader sr = null;
			try
			{
				var enc = Encoding.GetEncoding("utf-8");
				sr = new StreamReader(f, enc);
				this.Load(sr, f, isReadSection);
			}
			catch (IOException e)
			{
				throw new NcPropertyConfigFileException("The property file does not exist. ", e);
			}
			finally
			{
				if (sr != null)
				{
					sr.Dispose();
				}
				sr = null;
			}
		}

		private void Load(StreamReader sr, string f, bool isReadSection)
		{
			string l;
			// Collects the pieces of a backslash-continued entry across loop iterations.
			StringBuilder content = new StringBuilder(180);
			int lno = 0;
			int pnum = 0;
			string secName = null;

			// For all lines:
			for (lno = 0; (l = sr.ReadLine()) != null; lno++)
			{
				// Trim 
				l = l.Trim();

				// Blank or comment check:
				if (string.IsNullOrEmpty(l)
					|| l.StartsWith(";") || l.StartsWith("#"))
				{
					continue;
				}

				// Section check:
				if (l.StartsWith("["))
				{
					if (isReadSection)
					{
						if (l.EndsWith("]"))
						{
							// "[Net]" and an unclosed "[Net" both yield "Net"; when isReadSection
							// is false, headers are skipped and keys get no prefix.
							secName = l.Substring(1, l.Length - 2);
						}
						else
						{
							secName = l.Substring(1, l.Length - 1);
						}
					}
					continue;
				}

				if (this.IsCombinedWithFollowingLineOption)
				{
					// 行継続のバックスラッシュが付いている場合は次行を連結する
					// ex:
					// key=value1 \
					//            value2 \
					//            value3
					// =>
					// key=value1value2value3
					if (l.EndsWith("\\"))
					{
						// The trailing backslash is dropped and the piece trimmed, so "key=value1
						// \" followed by "value2" becomes "key=value1value2".
						content.Append(l.Substring(0, l.Length - 1).Trim());
						continue;
					}
					// A line without a backslash completes a pending entry; the builder is then
					// cleared for the next one.
					if (content.Length > 0)
					{
						content.Append(l);
						l = content.ToString();
						content.Remove(0, content.Length);
					}
				}
				// lno is the zero-based index of the last physical line read, so a joined entry
				// reports its final line.
				this.ParsePropertyLine(lno: lno, pnum: ++pnum, secName: secName, l: l, f: f);
			}
		}

		private void ParsePropertyLine(int lno, int pnum, string secName, string l, string f)
		{
			// Splitting at the first '=' lets values contain '=': "a=b=c" gives key "a" and value
			// "b=c". p <= 0 covers both a missing '=' and a line starting with it.
			var p = l.IndexOf('=');
			if (p <= 0)
			{
				// No key.
				throw new NcPropertyConfigFileException(lno + " line of property file (" + f + ") is not defined definitely.");
			}
			// The line is already trimmed, so "key=" and "key=   " both end here with no value.
			if (p + 1 >= l.Length)
			{
				// No value.
				throw new NcPropertyConfigFileException(lno + " line of property file (" + f + ") is not defined value.");
			}

			string key = l.Substring(0, p).Trim();
			string val = l.Substring(p + 1).Trim();
			if (key.Length <= 0)
			{
				// No key.
				throw new NcPropertyConfigFileException(lno + " line of property file (" + f + ") is not key.");
			}
			if (val.Length <= 0)
			{
				// No value.
				throw new NcPropertyConfigFileException(lno + " line of property file (" + f + ") is not value.");
			}

			// Prefixing keeps same-named keys in different sections apart: host=x under [Net] is
			// stored as "Net.host".
			if (secName != null)
			{
				// パラメータ名にセクション名を付けて重複を避ける
				key = StringUtil.Format("{0}.{1}", secName, key);
				this.RegistProperty(key, val);
			}
			else
			{
				this.RegistProperty(key, val);
			}
		}

		private void RegistProperty(string key, string val)
		{
			// Key = "+Section.Layout Col/v.v.vv"で始まっていた場合、その値をValに追加する
			// VRefresh対応
			if (key.StartsWith("+"))
			{
				try
				{
					var pval = this.propertyDictionary[key];
					val += pval;
				}
				catch (KeyNotFoundException)
				{
					// NOP
				}
			}

			// Removing before Add makes the later definition win instead of Add throwing on a
			// duplicate key.
			if (this.propertyDictionary.ContainsKey(key))
			{
				// ※同一Keyがあった時は、後勝ちになるように挿げ替える。
				_ = this.propertyDictionary[key];
				this.propertyDictionary.Remove(key);
			}
			this.propertyDictionary.Add(key, val);

			// Every stored entry is logged at level 1.
			NcUtilLogger.DebugL1(MethodBase.GetCurrentMethod(), "[NcProperty] Add: {0}={1}", key, val);
		}

		/// <summary>
		/// プロパティファイルから指定したキーのエントリが定義されているか
		/// </summary>
		/// <param name="key">string=プロパティキー</param>
		/// <returns>true=定義されている/false=定義されていない</returns>
		public bool HasProperty(string key)
		{
			// キー項目が存在するかどうか
			return this.propertyDictionary.ContainsKey(key);
		}
		/// <summary>
		/// プロパティキーの値を取得する
		/// </summary>
		/// <param name="key">string=プロパティキー</param>
		/// <returns>エントリの値を返す。定義されていない時は null を返す。</returns>
		public string GetProperty(string key)
		{
			var me = MethodBase.GetCurrentMethod();
			try
			{
				// A missing key yields null and a debug log line; the defValue overload below
				// returns silently.
				return this.propertyDictionary[key];
			}
			catch (KeyNotFoundException)
			{
				NcUtilLogger.Debug(me, "Not found key in NcPdProperty: '" + key + "'");
				return null;
			}
		}
		/// <summary>
		/// プロパティキーの値を取得する
		/// </summary>
		/// <param name="key">プロパティキー</param>
		/// <param name="defValue">（未定義時の）標準値</param>
		/// <returns>エントリの値を返す。定義されていない時は引数 defValue に定義された値を返す。</returns>
		public string GetProperty(string key, string defValue)
		{
			var me = MethodBase.GetCurrentMethod();
			try
			{
				return this.propertyDictionary[key];
			}
			catch (KeyNotFoundException)
			{
				return defValue;
			}
		}

		/// <summary>プロパティキーの値を取得し、指定された区切り文字でスプリットした値の配列を返す。
		/// 未定義の場合は例外が発生する。
		/// </summary>
		/// <param name="key">プロパティキー</param>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">キーが未定義の場合</exception>
		/// <returns>プロパティキーの値を取得し、指定された区切り文字でスプリットした文字列の配列</returns>
		public string[] GetPropertyAsArray(string key, string delimiter)
		{
			string s = this.GetProperty(key);

			if (s == null)
			{
				throw new KeyNotFoundException(key);
			}

			// Each character of delimiter is a separator, so ",;" splits on both commas and
			// semicolons.
			return s.Split(delimiter.ToCharArray());
		}
		/// プロパティキーの値を取得し、指定された区切り文字でスプリットした値の配列を返す。
		/// <param name="key">プロパティキー</param>
		/// <param name="defValue">（未定義時の）標準値</param>
		/// 未定義の場合は処理は引数 defValue に定義された値を返す。
		/// <returns>プロパティキーの値を取得し、指定された区切り文字でスプリットした文字列の配列</returns>
		public string[] GetPropertyAsArray(string key, string delimiter, params string[] defValue)
		{
			try
			{
				return this.GetPropertyAsArray(key, delimiter);
			}
			catch
			{
				// Any exception, not only a missing key, yields defValue.
				return defValue;
			}
		}
		/// <summary>プロパティキーの値を bool型で取得する。
		/// 未定義の場合は例外が発生する。
		/// </summary>
		/// <param name="key">プロパティキー</param>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">キーが未定義の場合</exception>
		/// <returns>プロパティキーの値</returns>
		public bool GetPropertyAsBool(string key)
		{
			string s = this.GetProperty(key);

			if (s == null)
			{
				throw new KeyNotFoundException(key);
			}

			// bool.Parse accepts "true" or "false" in any case; any other text throws
			// FormatException.
			return bool.Parse(s);
		}
		/// <summary>プロパティキーの値を bool型で取得する。
		/// 未定義の場合は処理は引数 defValue に定義された値を返す。
		/// </summary>
		/// <param name="key">プロパティキー</param>
		/// <param name="defValue">（未定義時の）標準値</param>
		/// <returns>プロパティキーの値</returns>
		public bool GetPropertyAsBool(string key, bool defValue)
		{
			try
			{
				return this.GetPropertyAsBool(key);
			}
			catch
			{
				return defValue;
			}
		}
		/// <summary>プロパティキーの値を 整数 型で取得する。
		/// 未定義の場合は処理は引数 defValue に定義された値を返す。
		/// </summary>
		/// <param name="key">プロパティキー</param>
		/// <param name="defValue">（未定義時の）標準値</param>
		/// <returns>プロパティキーの値</returns>
		public int GetPropertyAsInt(string key, int defValue)
		{
			try
			{
				var val = this.GetProperty(key);
				// A missing, non-numeric or out-of-range value, e.g. "3000000000", yields
				// defValue.
				return (val != null) ? int.Parse(val) : defValue;
			}
			catch (FormatException)
			{
				return defValue;
			}
			catch (OverflowException)
			{
				return defValue;
			}
		}
		/// <summary>
		/// 指定した文字列で始まるキーを文字列の配列で返す
		/// </summary>
		/// <param name="s">Key</param>
		/// <returns>Keyが見つからなかった場合はnull</returns>
		public string[] SearchKeys(string s)
		{
			List<string> lst = new List<string>();
			foreach (string n in this.propertyDictionary.Keys)
			{
				if (n.StartsWith(s, StringComparison.OrdinalIgnoreCase))
				{
					// Only the remainder after the prefix is returned: keys "Net.host" and
					// "Net.port" with s "Net." give "host" and "port"; no match gives null.
					lst.Add(n.Remove(0, s.Length));
				}
			}
			if (lst.Count > 0)
			{
				return lst.ToArray();
			}
			else
			{
				return null;
			}
		}
	}
}
