/*
 * Parses command-line arguments against registered options and builds usage and help text from the
 * same registrations. Options are first registered with AddParameter (flags) or
 * AddParameterWithValue (options that take the next argument), which fill lookup tables keyed by
 * the lower-cased option string and record a display entry per key. Analyze then walks the
 * Argument array and fills argumentHash, which CheckOption, GetOptionValue and the split helpers
 * read. Those accessors throw until Analyze has run. MakeUsageMessage and MakeHelpMessage read
 * only the registrations, not the parsed arguments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace Melvato.Util {
	/// <summary>
	/// 引数の情報
	/// </summary>
	public class ArgumentSupporter : NcUtilObject {
		/// <summary>
		/// Value stored in argumentHash for a flag option, so a flag's GetOptionValue returns this
		/// marker rather than null.
		/// </summary>
		private const string				SINGLE_OPTION_VALUE	= "@NV@";
		/// <summary>
		/// Column width used for wrapping the usage line and the help text; defaults to 80 and can
		/// be changed through LineLength.
		/// </summary>
		private int							columLength			= 80;
		private bool						isIgnoreopt;

		/// <summary>
		/// Maps each lower-cased option string that takes a value to its lower-cased key; a
		/// duplicate option string makes Dictionary.Add throw.
		/// </summary>
		private Dictionary<string, string>	dopt				= new Dictionary<string, string>();
		/// <summary>
		/// Maps each lower-cased flag option string to its lower-cased key; this lookup is tried
		/// before dopt in Analyze.
		/// </summary>
		private Dictionary<string, string>	sopt				= new Dictionary<string, string>();
		private string[]					argsArray;
		/// <summary>
		/// Display table keyed by the key exactly as passed (not lower-cased); only the first
		/// option string registered for a key is kept, in insertion order for the usage and help
		/// output.
		/// </summary>
		private Dictionary<string, string>	optDic				= new Dictionary<string, string>();
		private string						beginMessage;
		private string						endMessage;
		/// <summary>
		/// Keys are compared exactly as given, so the brackets in MakeArgumentString are dropped
		/// only when the same spelling was used here and in the registration.
		/// </summary>
		private List<string>				essentialOpt		= new List<string>();
		private List<ExclusiveKeys>			exclusiveList		= new List<ExclusiveKeys>();
		private Dictionary<string, string>	argumentHash;
		/// <summary>
		/// Help text keyed by lower-cased key; a second AddHelpText for the same key makes
		/// Dictionary.Add throw.
		/// </summary>
		private Dictionary<string, string>	optHelpDic			= new Dictionary<string, string>();

		private class ExclusiveKeys {
			public List<string>	keys = new List<string>();
		}

		/// <summary>
		/// 引数の配列を設定します。
		/// </summary>
		public string[]	Argument {
			get {
				return this.argsArray;
			}
			set {
				this.argsArray = value;
			}
		}
		/// <summary>
		/// 改行文字数を設定します。
		/// </summary>
		public int	LineLength {
			set {
				this.columLength = value;
			}
		}
		/// <summary>
		/// ヘルプ文字列の前に表示する文字列を設定します。
		/// </summary>
		public string	BeginHelpMessage {
			set {
				this.beginMessage = value;
			}
		}
		/// <summary>
		/// ヘルプ文字列の後ろに表示する文字列を設定します。
		/// </summary>
		public string	EndHelpMessage {
			set {
				this.endMessage = value;
			}
		}
		/// <summary>
		///  処理対象外のオプションに対して、例外処理をするかを指定する
		///  true:例外処理を実行しない false:処理対象に出来ないオプション文字列の場合は、例外処理を実行する
		///  デフォルトはfalseでthrowする
		///  処理対象外のオプション配列に対して指定したオプションが他の文字列として認識され値として設定されるので、無効なオプションが入力された場合は正しく解析できなくなるため。
		///  呼ばれた側で不要なオプションを指定しているのか不要な文字列を出力したのか区別ができない。
		/// </summary>
		public bool IgnoreInvalidOption{
			get {
				return isIgnoreopt;
			}
			set {
				isIgnoreopt = value;
			}
		}
		/// <summary>
		/// 必須パラメータを登録します。
		/// </summary>
		/// <param name="akey">必須オプションキーワード</param>
		public void	EssentialParameter(string akey) {
			if (akey == null) {
				throw new System.NullReferenceException("akey is null.");
			}
			this.essentialOpt.Add(akey);
		}
		/// <summary>
		/// いずれか一つのみ入力可能なオプション群を登録します。
		/// </summary>
		/// <param name="akeys">いずれか一つのみ入力可能なオプションキーワード</param>
		public void	ExclusiveParameter(params string[] akeys) {
			if (akeys == null) {
				throw new System.NullReferenceException("akey is null.");
			}
			ExclusiveKeys	ek = new ExclusiveKeys();
			foreach (string s in akeys) {
				ek.keys.Add(s);
			}
			this.exclusiveList.Add(ek);
		}

		/// <summary>
		///  オプションの情報を追加する
		///  -nameのような単一のオプション
		///  オプションに引数が必要ない場合に使用して下さい。
		/// </summary>
		/// <param name="akey">キーワード</param>
		/// <param name="opt">オプションキーワード</param>
		public void	AddParameter(string akey, string opt){
			NcUtilLogger.Debug(MethodBase.GetCurrentMethod(), "ArgumentInfo.AddParameter(" + akey + "," + opt + ")");
			if (opt == null) {
				throw new System.NullReferenceException("opt is null.");
			}
			if (akey == null) {
				throw new System.NullReferenceException("akey is null.");
			}
			this.sopt.Add(opt.ToLower(), akey.ToLower());
			AddOpt(akey,opt);
		}
		/// <summary>
		///  オプションの情報を追加する
		/// オプションに引数が必要がる場合に使用して下さい。
		/// </summary>
		/// <param name="akey">キーワード</param>
		/// <param name="opt">オプションキーワード</param>
		public void	AddParameterWithValue(string akey, string opt){
			NcUtilLogger.Debug(MethodBase.GetCurrentMethod(), "ArgumentInfo.AddParameterInValue(" + akey + "," + opt + ")");
			if (opt == null) {
				throw new System.NullReferenceException("opt is null.");
			}
			if (akey == null) {
				throw new System.NullReferenceException("akey is null.");
			}
			this.dopt.Add(opt.ToLower(), akey.ToLower());
			AddOpt(akey,opt);
		}

		/// <summary>
		/// Several option strings may map to one key (for example "-h" and "-help"), but only the
		/// first becomes the key's display entry.
		/// </summary>
		private void AddOpt(string akey, string opt){
			if (this.optDic.ContainsKey(akey)) {
				return;
			}
			this.optDic.Add(akey, opt);
		}
		/// <summary>
		/// ヘルプ文字列を登録します。
		/// </summary>
		/// <param name="akey">追加したいオプションキーワードを渡す</param>
		/// <param name="mess">ヘルプメッセージ</param>
		public void AddHelpText(string akey, string mess) {
			NcUtilLogger.Debug(MethodBase.GetCurrentMethod(), "ArgumentInfo.AddHelpText(" + akey + "," + mess + ")");
			if (akey == null) {
				throw new System.NullReferenceException("akey is null.");
			}
			if (mess == null) {
				throw new System.NullReferenceException("mess is null.");
			}
			this.optHelpDic.Add(akey.ToLower(), mess);
		}
		/// <summary>
		/// 設定された引数の配列を解析します。
		/// </summary>
		public void	Analyze() {
			MethodBase method = MethodBase.GetCurrentMethod();

			if (this.argsArray == null) {
				throw new System.NullReferenceException("Not set Argument.");
			}

			NcUtilLogger.Trace(method, "ArgumentSupporter.Analyze()");
			if (this.argumentHash != null) {
				this.argumentHash.Clear();
			}
			// A fresh dictionary is built on every call, so each Analyze reflects only the current
			// Argument array.
			this.argumentHash = new Dictionary<string, string>();
			for (int i = 0; i < this.argsArray.Length; i++) {
				// Lower-casing here and at registration makes option matching case-insensitive;
				// values taken from the following argument keep their original case.
				string arg = this.argsArray[i].ToLower();
				NcUtilLogger.Trace(method, "  arg[" + i + "]=" + arg);
				string s = GetValueFromKey(this.sopt, arg);
				if (s != null) {
					// Repeating the same option, or using two option strings mapped to one key,
					// makes Dictionary.Add throw on the duplicate key.
					this.argumentHash.Add(s, SINGLE_OPTION_VALUE);
					NcUtilLogger.Trace(method, "    Add Item=" + s);
				} else {
					s = GetValueFromKey(this.dopt, arg);
					if (s == null) {
						// When ignoring unknown options, the argument is skipped by itself, so any
						// value meant for it is then matched as an option in the next pass.
						if (this.isIgnoreopt) {
							NcUtilLogger.Trace(method, "    Not found Item=" + s);
						} else {
							throw new NcInvalidArgumentException("Invalid option (" + arg + ") is specified. ");
						}
					} else {
						// Advances the index past the value so it is not parsed as an option; for
						// {"-f", "a.txt"} key f gets "a.txt" and the loop ends.
						i++;
						if (i >= this.argsArray.Length) {
							throw new NcInvalidArgumentException("No value is specified for the option " + arg + ". ");
						}
						this.argumentHash.Add(s, this.argsArray[i]);
						NcUtilLogger.Trace(method, "    Add Item=" + s + ", Val=" + this.argsArray[i]);
					}
				}
			}
		}

		/// <summary>
		/// Returns null for an unregistered key instead of letting KeyNotFoundException reach
		/// Analyze.
		/// </summary>
		private string GetValueFromKey(Dictionary<string, string> d, string key) {
			try {
				return d[key];
			} catch (KeyNotFoundException) {
				return null;
			}
		}
		/// <summary>
		/// コマンド引数にオプションキーの指定があるかを取得します。
		/// </summary>
		/// <param name="akey">オプションキー</param>
		/// <returns>オブションキーが存在する場合はtrueを返します。</returns>
		public bool	CheckOption(string akey) {
			if (this.argumentHash == null) {
				throw new System.NullReferenceException("Not Analyze Argument.");
			}
			// Lookup is by the application-side key, not by the option string typed on the command
			// line.
			return this.argumentHash.ContainsKey(akey.ToLower());
		}

		/// <summary>
		/// コマンド引数のオプションに指定された値を取得します。
		/// </summary>
		/// <param name="akey">
		/// オプションの指定文字列（アプリケーションからみたオプションの名前）
		/// a で指定していない場合は Nullを返します。
		/// </param>
		/// <returns>オプションの値</returns>
		public string	GetOptionValue(string akey) {
			if (this.argumentHash == null) {
				throw new System.NullReferenceException("Not Analyze Argument.");
			}
			// Keys not given on the command line return null rather than throwing.
			if (CheckOption(akey)) {
				return this.argumentHash[akey.ToLower()];
			}
			return null;
		}

		/// <summary>
		/// コマンド引数のオプションに指定された値を'='で区切った値を
		/// KeyValuePair構造体型にして取得します。
		/// akeyで指定した値が取得できないときは、デフォルトコンストラクタで作られたKeyValuePairを返します。
		/// </summary>
		/// <param name="akey">akeyオプションに指定する値</param>
		/// <returns>指定されたakeyの値が区切り文字の前後でKeyValuePairに格納する</returns>
		public KeyValuePair<string, string> GetOptionKeyValue(string akey) {
			return GetOptionKeyValue(akey, '=');
		}
		/// <summary>
		/// コマンド引数のオプションに指定された値を、separatorで指定した区切り文字で区切った値を
		/// KeyValuePair構造体型にして取得します。
		/// akeyで指定した値が取得できないときは、デフォルトコンストラクタで作られたKeyValuePairを返します。
		/// </summary>
		/// <param name="akey">akeyオプションに指定する値</param>
		/// <param name="separator">区切り文字</param>
		/// <returns>指定されたakeyの値が、separatorの前後でKeyValuePairに格納する</returns>
		public KeyValuePair<string, string> GetOptionKeyValue(string akey, char separator) {
			string CheckKeyVal = GetOptionValue(akey);
			if (string.IsNullOrEmpty(CheckKeyVal)) {
				return new KeyValuePair<string, string>();
			} else {
				// Appending one separator guarantees Split yields at least two parts: "a=b"
				// becomes {"a","b",""} giving (a, b), "abc" gives (abc, ""), and "a=b=c" gives (a,
				// b) with the rest dropped.
				CheckKeyVal += separator.ToString();
				var kv = CheckKeyVal.Split(separator);
				return new KeyValuePair<string, string>(kv[0], kv[1]);
			}
		}
		/// <summary>
		/// コマンド引数のオプションに指定された値を区切り文字で区切った値を
		/// 配列にして取得します。（カンマとセミコロンで分割する。）
		/// </summary>
		/// <param name="akey">オプションの指定文字列（アプリケーションからみたオプションの名前）
		/// 値が取得できない場合は Nullを返します。</param>
		public string[] GetOptionValues(string akey) {
			return GetOptionValues(akey, new char[] { ';', ',' });
		}
		/// <summary>
		/// コマンド引数のオプションに指定された値を、separatorで指定した区切り文字で区切った値を
		/// 配列にして取得します。区切り文字は配列で指定できる。
		/// akeyで指定した値が取得できないときは、Nullを返す
		/// </summary>
		/// <param name="akey">akeyオプションに指定する値</param>
		/// <param name="separator">区切り文字</param>
		/// <returns>指定されたakeyのvalueがseparatorで区切る</returns>
		public string[] GetOptionValues(string akey, params char[] separator) {
			string CheckKeyVal = GetOptionValue(akey);
			// Both a missing option and an empty value return null; Split keeps empty entries, so
			// "x;;y" gives three elements.
			if (string.IsNullOrEmpty(CheckKeyVal)) {
				return null;
			} else {
				return CheckKeyVal.Split(separator);
			}
		}

		/// <summary>
		/// 使用法を表すメッセージを作成します。
		/// </summary>
		/// <param name="pgname">コマンド名を取得します。</param>
		/// <returns>使用方法の文字列を返します。</returns>
		public string MakeUsageMessage(string pgname) {
			// Capacity is estimated from the registered options, so Analyze need not have run.
			StringBuilder	messb = new StringBuilder(this.optDic.Count * 20);
			messb.Append("Usage: ");
			messb.Append(pgname);
			int	currentLen = messb.Length;
			// Continuation lines are indented one past "Usage: " plus the program name; for "tool"
			// that is 11 + 1 = 12 spaces.
			int	prefixedLen = messb.Length + 1;
			foreach (string akey in this.optDic.Keys) {
				// Keys beginning with "$" are left out of both the usage line and the help list.
				if (akey.StartsWith("$")) {
					// パラメータの続きに一行表示するをしない
					continue;
				}
				string	opt = optDic[akey];
				string argStr = MakeArgumentString(akey, opt, true);
				// Starts a new indented line when the next entry would reach the column width
				// instead of appending it after a space.
				if (currentLen + argStr.Length >= this.columLength) {
					messb.AppendLine();
					messb.Append(StringUtil.MakeString(" ",	prefixedLen));
					messb.Append(argStr);
					currentLen = prefixedLen + argStr.Length;
				} else {
					messb.Append(" ");
					messb.Append(argStr);
					currentLen = messb.Length + 1;
				}
			}
			return	messb.ToString();
		}

		private bool IsEssentialOption(string akey) {
			return	this.essentialOpt.Contains(akey);
		}

		private string MakeArgumentString(string akey, string arg, bool isEssentialCheck) {
			StringBuilder	argb = new StringBuilder();
			if (isEssentialCheck && !IsEssentialOption(akey)) {
				argb.Append("[");
			}
			if (this.sopt.ContainsValue(akey.ToLower())) {
				argb.Append(arg);
			} else {
				argb.Append(arg);
				argb.Append(" <");
				argb.Append(akey);
				argb.Append(">");
			}
			if (isEssentialCheck && !IsEssentialOption(akey)) {
				argb.Append("]");
			}
			return	argb.ToString();
		}

		private List<string> GetOptionKeyList() {
			List<string>	keylist = new List<string>();
			// Collects each key once, flag keys first, then value-option keys not already listed.
			foreach (string key in this.sopt.Values) {
				if (!keylist.Contains(key)) {
					keylist.Add(key);
				}
			}
			foreach (string key in this.dopt.Values) {
				if (!keylist.Contains(key)) {
					keylist.Add(key);
				}
			}
			return	keylist;
		}

		/// <summary>
		/// 各アプリケーションのヘルプ文字列を作成します。
		/// </summary>
		/// <returns>オプション説明文字列</returns>
		public string	MakeHelpMessage() {
			return	MakeHelpMessage(null);
		}

		/// <summary>
		/// 各アプリケーションのヘルプ文字列を作成します。
		/// </summary>
		/// <param name="pgname">コマンド名</param>
		/// <returns>オプション説明文字列</returns>
		public string	MakeHelpMessage(string pgname) {
			List<string>	argList = new List<string>();
			List<string>	contentList = new List<string>();
			foreach (string akey in this.optDic.Keys) {
				if (akey.StartsWith("$")) {
					// パラメータの続きに一行表示するをしない
					continue;
				}
				string	opt = optDic[akey];
				string	argstr = MakeArgumentString(akey, opt, false);
				// Keys without registered help text get an empty description, so they print their
				// argument line only.
				string	mess = this.optHelpDic.ContainsKey(akey.ToLower()) ? this.optHelpDic[akey.ToLower()] : string.Empty;
				argList.Add(argstr);
				contentList.Add(mess);
			}
			int argMaxLen = 0;
			foreach (string s in argList) {
				if (argMaxLen < s.Length) {
					argMaxLen = s.Length;
				}
			}
			StringBuilder	messb = new StringBuilder((argList.Count + 5) * 80);
			if (pgname !=	null) {
				messb.Append(MakeUsageMessage(pgname));
				messb.AppendLine();
				messb.AppendLine();
			}
			// The Length test cannot fail, so any non-null BeginHelpMessage, even an empty one, is
			// written followed by a line break.
			if (this.beginMessage !=	null && this.beginMessage.Length >= 0) {
				messb.Append(this.beginMessage);
				messb.AppendLine();
			}
			
			string	line1 = "  ";
			string	line2 = "     ";
			for (int i = 0; i < argList.Count; i++) {
				string	arg = argList[i];
				string	con = contentList[i];
				messb.Append(line1);
				messb.Append(arg);
				messb.AppendLine();
				if (StringUtil.IsNotNull(con)) {
					// The wrap width subtracts the five-space indent and one more column, so with
					// the default 80 each description piece gets 74.
					foreach (string s in StringUtil.SplitOfByteLengthOrCR(con, this.columLength - line2.Length - 1)) {
						messb.Append(line2);
						messb.Append(s);
						messb.AppendLine();
					}
				}
			}
			if (endMessage !=	null && endMessage.Length >= 0) {
				messb.AppendLine();
				messb.Append(this.endMessage);
				messb.AppendLine();
			}
			return	messb.ToString();
		}
	}
}
