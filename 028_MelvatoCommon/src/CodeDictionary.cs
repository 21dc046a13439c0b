namespace Melvato.Common {
	using System.Collections.Generic;
	using System.Reflection;
	using Melvato;

	/// <summary>
	/// コードの辞書クラス
	/// </summary>
	public class CodeDictionary : NcObject{
		Dictionary<string, CodeValue> codeDic;

		/// <summary>
		/// CodeDictionaryクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="name"></param>
		public CodeDictionary(string name) {
			CodeName = name;
			codeDic = new Dictionary<string, CodeValue>();
		}
		/// <summary>
		/// コードの名前(CODE_なんたら)を取得／設定します。
		/// </summary>
		public string CodeName { get; set; }
		/// <summary>
		/// 項目を登録します。
		/// </summary>
		/// <param name="cv"></param>
		public void AddCode(CodeValue cv) {
			// Dictionary.Add throws ArgumentException when a code is already registered, so each
			// code may be added only once; a null Code throws ArgumentNullException.
			codeDic.Add(cv.Code, cv);
		}
		/// <summary>
		/// 項目一覧を取得します。
		/// </summary>
		/// <returns></returns>
		public List<CodeValue> GetCodeList() {
			// Returns a new list, so callers may change it without touching the dictionary; it is
			// empty when nothing is registered.
			List<CodeValue> use = new List<CodeValue>();
			foreach (string key in codeDic.Keys) {
				use.Add(this.codeDic[key]);
			}
			return use;
		}
		/// <summary>
		/// コードに対する内容を取得します。
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		public string GetContent(string code) {
			MethodBase methodBase = MethodInfo.GetCurrentMethod();
			try {
				return codeDic[code].Content;
			}
			catch (KeyNotFoundException e) {
				// An unknown code is logged as a bug and yields null instead of throwing, so
				// callers must handle a null content.
				NcLogger.Bug( methodBase, "存在しないコード({0})を指定した検索が行われている。", code);
				NcLogger.TraceException(e);
				return null;
			}
		}
	}
}
