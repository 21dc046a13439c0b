/*
 * A code and content pair whose Priority setting decides how it prints, compares, tests equality
 * and hashes. Both is the enum's zero value, so both constructors leave Priority at Both. The
 * implicit conversions let it stand in for a string: from a string, Code and Content get the same
 * value; to a string, it goes through ToString, which gives Content unless Priority or the format
 * picks Code.
 */
namespace Melvato.Common {
	using System;
	using Melvato;

	/// <summary>
	/// 値を格納するクラスです。
	/// </summary>
	public class CodeValue : NcObject, IComparable, IComparable<CodeValue>, IEquatable<CodeValue>, IFormattable {
		/// <summary>
		/// 文字列への出力時に、優先するプロパティ
		/// </summary>
		public enum Preference {
			Both, Code, Content,
		}

		/// <summary>
		/// CodeValueクラスのオブジェクトを新規に作成します。
		/// </summary>
		public CodeValue() {
			this.Priority = Preference.Both;
		}
		/// <summary>
		/// CodeValueクラスのオブジェクトを新規に作成します。
		/// </summary>
		/// <param name="id"></param>
		/// <param name="val"></param>
		public CodeValue(string id, string val) {
			this.Code = id;
			this.Content = val;
		}
		/// <summary>
		/// 文字列表現を取得します。
		/// </summary>
		/// <param name="value"></param>
		public static implicit operator string(CodeValue value) {
			if(value != null) {
				return value.ToString();
			}
			return null;
		}
		/// <summary>
		/// 文字列を保持する CodeValue インスタンスを作成します。
		/// </summary>
		/// <param name="value"></param>
		public static implicit operator CodeValue(string value) {
			if(value != null) {
				return new CodeValue(value, value);
			}
			return null;
		}
		/// <summary>
		/// 文字列表現を取得します。
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			return this.ToString(null, null);
		}
		/// <summary>
		/// コードを取得／設定します。
		/// </summary>
		public string Code { get; set; }
		/// <summary>
		/// 内容を取得／設定します。
		/// </summary>
		public string Content { get; set; }
		/// <summary>
		/// 補足的な内容を取得／設定します。
		/// </summary>
		public string SupplementalContent { get; set; }
		/// <summary>
		/// ソート制御項目を取得／設定します。
		/// </summary>
		public int SortNum { get; set; }
		/// <summary>
		/// 文字列化の優先度を取得／設定します。
		/// </summary>
		public Preference Priority { get; set; }
		/// <summary>
		/// カテゴリを取得／設定します。
		/// </summary>
		public string Category { get; set; }
		/// <summary>
		/// 該当データの比較を行います。
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareTo(object other) {
			if(other == null) {
				return 1;
			}
			// A non-null object that is not a CodeValue becomes null through the as cast, so the
			// result is 1, as for null.
			return this.CompareTo(other as CodeValue);
		}
		/// <summary>
		/// 該当データの比較を行います。
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareTo(CodeValue other) {
			if(other == null) {
				return 1;
			}
			// Orders by SortNum first, then by Content and Code in the order Priority picks;
			// string.Compare ranks null below any string. Example: with equal SortNum and Priority
			// Code, Codes "A" and "B" give a negative result whatever the Contents.
			int num = this.SortNum.CompareTo(other.SortNum);
			if(num == 0) {
				try {
					if(this.Priority == Preference.Content) {
						num = string.Compare(this.Content, other.Content);
						if(num == 0) {
							num = string.Compare(this.Code, other.Code);
						}
					}
					else {
						num = string.Compare(this.Code, other.Code);
						if(num == 0) {
							num = string.Compare(this.Content, other.Content);
						}
					}
				}
				catch {}
			}
			return num;
		}
		/// <summary>
		/// 文字列表現へ変換します。
		/// </summary>
		/// <param name="format"></param>
		/// <param name="formatProvider"></param>
		/// <returns></returns>
		public string ToString(string format, IFormatProvider formatProvider) {
			// A non-empty format is passed to EnumUtil.Parse with Priority as the fallback. Both
			// prints Content, the same as Content does.
			Preference pref = (string.IsNullOrEmpty(format) ? this.Priority : Melvato.Util.EnumUtil.Parse(format, this.Priority));
			switch(pref) {
				case Preference.Code: {
					if(this.Code != null && formatProvider != null) {
						return this.Code.ToString(formatProvider);
					}
					return this.Code;
				}
				case Preference.Both:
				case Preference.Content:
				default: {
					if(this.Content != null && formatProvider != null) {
						return this.Content.ToString(formatProvider);
					}
					return this.Content;
				}
			}
		}
		/// <summary>
		/// 該当データが等しいかどうかを確認します。
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public override bool Equals(object other) {
			if(other == null) {
				return false;
			}
			CodeValue value = other as CodeValue;
			if(value != null) {
				return this.Equals(value);
			}
			// Against an object that is not a CodeValue, the object's ToString is matched. Under
			// Both a match on either Code or Content is enough, while Equals(CodeValue) under Both
			// needs both to match.
			try {
				switch(this.Priority) {
					case Preference.Code: {
						return string.Compare(this.Code, other.ToString()) == 0;
					}
					case Preference.Content: {
						return string.Compare(this.Content, other.ToString()) == 0;
					}
					case Preference.Both:
					default: {
						return (string.Compare(this.Code, other.ToString()) == 0) || (string.Compare(this.Content, other.ToString()) == 0);
					}
				}
			}
			catch {
				return false;
			}
		}
		/// <summary>
		/// 該当データが等しいかどうかを確認します。
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(CodeValue other) {
			if(other == null) {
				return false;
			}
			try {
				switch(this.Priority) {
					case Preference.Code: {
						return string.Compare(this.Code, other.Code) == 0;
					}
					case Preference.Content: {
						return string.Compare(this.Content, other.Content) == 0;
					}
					case Preference.Both:
					default: {
						return (string.Compare(this.Code, other.Code) == 0) && (string.Compare(this.Content, other.Content) == 0);
					}
				}
			}
			catch {
				return false;
			}
		}
		/// <summary>
		/// ハッシュ値を取得します。
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode() {
			// Hashes only the fields that Equals(CodeValue) compares for this Priority. Under Both
			// the two hashes are combined with XOR, and a null field contributes 0.
			try {
				switch(this.Priority) {
					case Preference.Code: {
						return ((this.Code == null) ? 0 : this.Code.GetHashCode());
					}
					case Preference.Content: {
						return ((this.Content == null) ? 0 : this.Content.GetHashCode());
					}
					case Preference.Both:
					default: {
						return ((this.Code == null) ? 0 : this.Code.GetHashCode()) ^ ((this.Content == null) ? 0 : this.Content.GetHashCode());
					}
				}
			}
			catch {
				return base.GetHashCode();
			}
		}
	}
}
