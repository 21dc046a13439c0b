/*
 * Holds one web application entry: a numeric code, a display name, a URL, a character encoding and
 * a match mode (both kept as ints taken from the nested enums), and visible and valid flags, with
 * string constants that name each field.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicDTKWebApplicationLog
	{
		public const string Key_Code			= "Code"		;
		public const string Key_DisplayName		= "DisplayName"	;
		public const string Key_Url				= "Url"			;
		public const string Key_CharacterCode	= "CharacterCode"	;
		public const string Key_Distinction		= "Distinction"	;
		public const string Valid				= "Valid"		;
		public const string Visible				= "Visible"		;

		public enum CharCode	// 文字コード
		{
			SJIS = 0	,
			UTF8		,
		} ;

		public enum DistinctCheck	// 引数が指定アプリケーションと完全一致するか、先頭一致するかを指定
		{
			FULL	= 0	,
			PREFIX		,
		} ;
		/// <summary>
		/// Defaults are code 0, an empty name and URL, UTF8 (1), FULL matching (0), and visible and
		/// valid both true.
		/// </summary>
		public BzMPDicDTKWebApplicationLog()
		{
			CODE			= 0				;
			DisplayName		= string.Empty	;
			Url				= string.Empty	;
			CharacterCode	= (int)CharCode.UTF8;
			Distinction		= (int)DistinctCheck.FULL;
			VISIBLE			= true			;
			VALID			= true	;
		}

		/// <summary>
		/// chCode and distinction are stored unchecked, so values outside the enums are kept as
		/// given.
		/// </summary>
		public BzMPDicDTKWebApplicationLog(int code, string displayname, string url, int chCode,int distinction, bool visible, bool valid)
		{
			CODE			= code			;
			DisplayName		= displayname	;
			Url				= url			;
			CharacterCode	= chCode		;
			Distinction		= distinction	;
			VISIBLE			= visible		;
			VALID			= valid			;
		}

		~BzMPDicDTKWebApplicationLog()
		{
		}

		public int CODE {
			get;
			set ;
		}
		public string DisplayName {
			get ;
			set ;
		}		
		public string Url {
			get ;
			set ;
		}
		/// <summary>
		/// Holds a CharCode value as an int; cast it with (CharCode)CharacterCode to compare it
		/// against the enum.
		/// </summary>
		public int CharacterCode {
			get	;
			set ;
		}

		public int Distinction {
			get ;
			set ;
		}

		public bool VALID {
			get ;
			set ;
		}

		public bool VISIBLE {
			get ;
			set ;
		}
	}
}
