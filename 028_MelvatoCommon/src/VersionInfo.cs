using System;
using Melvato.Util;

namespace Melvato.Common {
	/// <summary>
	/// XMLファイルに出力するバージョン情報クラス
	/// </summary>
	[Serializable]
	public class VersionInfo : NcObject, System.IComparable {
		/// <summary>
		/// バージョン
		/// </summary>
		public int Version{ get; set; }
		/// <summary>
		/// レベル
		/// </summary>
		public int Level{ get; set; }
		/// <summary>
		/// マイナー
		/// </summary>
		public int Minor{ get; set; }

		/// <summary>
		/// VersionInfo クラスのデフォルト コンストラクタです。
		/// </summary>
		public VersionInfo() {
			SetInfo(0, 0, 0);
		}

		/// <summary>
		/// VersionInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="v">バージョン番号</param>
		/// <param name="l">レベル番号</param>
		/// <param name="m">マイナー番号</param>
		public VersionInfo(int v, int l, int m) {
			SetInfo(v, l, m);
		}
		
		/// <summary>
		/// VersionInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="v"></param>
		/// <param name="l"></param>
		/// <param name="m"></param>
		public VersionInfo(string v, string l, string m) {
			// Joins the three parts with dots and uses the strict parser, so any non-numeric or
			// negative part throws.
			SetInfo(StringUtil.Format("{0}.{1}.{2}", v, l, m));
		}

		/// <summary>
		/// バージョン情報を設定します。
		/// </summary>
		/// <param name="v">バージョン番号</param>
		/// <param name="l">レベル番号</param>
		/// <param name="m">マイナー番号</param>
		public void SetInfo(int v, int l, int m) {
			Version = v;
			Level = l;
			Minor = m;
		}

		/// <summary>
		/// VersionInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="ver">ver バージョン番号.レベル番号.マイナー番号</param>
		public VersionInfo(string ver) {
			//重要な情報ではないため、
			//いかなる状況でも例外が発生しないようにする。
			SetInfo2(ver);
		}

		/// <summary>
		/// バージョン情報を設定します。
		/// </summary>
		/// <param name="ver">ver バージョン番号.レベル番号.マイナー番号</param>
		/// <exception cref="ArgumentException">指定した文字列が不正な場合</exception>
		public void SetInfo(string ver) {
			if(ver == null) {
				throw new ArgumentException("The character string which shows the version information is incorrect.");
			}

			string[] verNums = ver.Split(new char[] { '.' });
			if(verNums.Length != 3) {
				throw new ArgumentException("The character string which shows the version information is incorrect.");
			}

			// ToInt falls back to -1 on text it cannot parse, which the checks below reject.
			Version = NumberUtil.ToInt(verNums[0], -1);
			Level = NumberUtil.ToInt(verNums[1], -1);
			Minor = NumberUtil.ToInt(verNums[2], -1);

			if(Version < 0) {
				throw new ArgumentException("The character string which shows the version is incorrect.");
			}
			if(Level < 0) {
				throw new ArgumentException("The character string which shows the level is incorrect.");
			}
			if(Minor < 0) {
				throw new ArgumentException("The character string which shows the minor is incorrect.");
			}
		}

		/// <summary>
		/// 「1.2.3」「Ver(1)Lev(2)Inf(3)」のような一般的なバージョン表記として現れる
		/// 値を、バージョン番号、レベル番号、マイナー番号へ分解し、メンバへ値を設定します。
		/// </summary>
		/// <param name="ver"></param>
		private void SetInfo2(string ver) {
			this.TryParse(ver);
		}

		/// <summary>
		/// バージョン文字列から 
		/// バージョン番号、レベル番号、マイナー番号を分解し、取得します。 
		/// </summary>
		/// <param name="ver">バージョン文字列</param>
		/// <returns></returns>
		public bool TryParse(string ver) {
			bool result = false;
			int version = -1;
			int level = -1;
			int minor = -1;
			
			if(!string.IsNullOrEmpty(ver)) {
				try {
					string target = ver;
					// When the text has parentheses, only the parenthesized groups are parsed, in order;
					// example: "Ver(1.2.3)" parses "1.2.3".
					System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(target, "\\((?<1>.*?)\\)");
					if(m.Success) {
						target = string.Empty;
						for(; m.Success; m = m.NextMatch()) {
							target += m.Groups[1].Value + " ";
						}
					}
					// The text is split on non-digit runs and the first three numbers fill
					// version, level and minor in order; example: "v10 build 4" gives 10.4.0.
					foreach(string s in System.Text.RegularExpressions.Regex.Split(target, @"\D+")) {
						int i;
						if (int.TryParse(s, out i) && i > -1) {
							result = true;
							if (version < 0) {
								version = i;
							}
							else if (level < 0) {
								level = i;
							}
							else if (minor < 0) {
								minor = i;
							}
						}
					}
				}
				catch {
					result = false;
				}
			}			
			// Parts not found become 0, so a failed parse leaves 0.0.0 instead of throwing.
			this.Version = Math.Max(version, 0);
			this.Level = Math.Max(level, 0);
			this.Minor = Math.Max(minor, 0);

			return result;
		}

		/// <summary>
		/// バージョン情報を設定します。
		/// </summary>
		/// <param name="ver">ver バージョン番号.レベル番号.マイナー番号</param>
		/// <exception cref="ArgumentException">指定した文字列が不正な場合</exception>
		[Obsolete("内部決め打ちルールによって容易に例外が発生してしまうため, 不用意に使用するのは避けてください。")]
		public void SetDataString(string ver) {
			// Expects the fixed 11-character form "NNN.NNN.NNN" written by ToDataString;
			// characters 3 and 7 are not checked.
			if(ver == null || ver.Length != 11) {
				throw new ArgumentException("The character string which shows the version information is incorrect.");
			}
			Version  = NumberUtil.ToInt(ver.Substring(0, 3), -1);
			Level = NumberUtil.ToInt(ver.Substring(4, 3), -1);
			Minor = NumberUtil.ToInt(ver.Substring(8, 3), -1);

			if(Version < 0) {
				throw new ArgumentException("The character string which shows the version is incorrect.");
			}
			if(Level < 0) {
				throw new ArgumentException("The character string which shows the level is incorrect.");
			}
			if(Minor < 0) {
				throw new ArgumentException("The character string which shows the minor is incorrect.");
			}
		}

		/// <summary>
		/// データベースへ登録するための文字列を返します。
		/// </summary>
		/// <returns></returns>
		public string ToDataString() {
			// Zero-padded to three digits, example: 1.2.3 becomes "001.002.003"; a part above 999
			// yields a longer string that SetDataString rejects.
			return string.Format("{0:D3}.{1:D3}.{2:D3}", Version, Level, Minor);
		}

		/// <summary>
		/// ビューへ表示するための文字列を返します。
		/// </summary>
		/// <returns></returns>
		public string ToViewString() {
			return string.Format("{0}.{1}.{2}", Version, Level, Minor);
		}

		/// <summary>
		/// 指定したインスタンスが現在の System.Version と同じかどうかを示す値を返します。
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj) {
			// A null or foreign object throws, unlike the usual CompareTo convention of null
			// sorting first.
			if (!(obj is VersionInfo)) {
				throw new ArgumentException("Object is not VersionInfo.");
			}
			VersionInfo v = ((VersionInfo)obj);
			if (this.Version < v.Version) {
				return -1;
			}
			else if (this.Version > v.Version) {
				return 1;
			}
			else if (this.Level < v.Level) {
				return -1;
			}
			else if (this.Level > v.Level) {
				return 1;
			}
			else if (this.Minor < v.Minor) {
				return -1;
			}
			else if (this.Minor > v.Minor) {
				return 1;
			}
			return 0;
		}
	}
}
