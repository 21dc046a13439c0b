using System;

using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// 	スクリプトを実行するマシンが要求する情報のクラスです。
	/// </summary>
	/// <remarks>
	/// 	スクリプトを実行するマシンが要求する情報のクラスです。
	/// </remarks>
	[Serializable]
	public class BzOldProductInfo : BzBaseData
	{
		/// <summary>
		/// Datamodel名を返答する。
		/// </summary>
		/// <remarks>
		/// Datamodel名を返答する。
		/// </remarks>
		protected override string GetDataModelName()
		{
			// Has no body of its own, so the base serializer carries these properties. ClearInData
			// is empty, so the values survive a Clear.
			return "BzOldProductInfo";
		}

		/// <summary>
		/// メンバ変数のクリア(クラスの継承はClearInDataを使用する)
		/// </summary>
		/// <remarks>
		/// メンバ変数のクリア(クラスの継承はClearInDataを使用する)
		/// </remarks>
		protected override void ClearInData()
		{
		}

		/// <summary>
		/// プロダクトコード;
		/// </summary>
		public int ProductCode { get; set; }
		/// <summary>
		/// プロダクトタイプ;
		/// </summary>
		public int Type { get; set; }
		/// <summary>
		/// プロダクトバージョン;
		/// </summary>
		public int Version { get; set; }
		/// <summary>
		/// プロダクトレベル;
		/// </summary>
		public string Level { get; set; }
		/// <summary>
		/// プロダクトビルドナンバー;
		/// </summary>
		public string BuildNo { get; set; }

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		/// <remarks>
		/// デフォルトコンストラクタ
		/// </remarks>
		public BzOldProductInfo()
		{
		}
	}
}
