using System;

using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// PRODUCT情報(Product Information)
	/// </summary>
	/// <remarks>
	/// PRODUCT情報(Product Information)
	/// </remarks>
	[Serializable]
	public class BzProductInfo : BzBaseData
	{
		/// <summary>
		/// Datamodel名を返答する。
		/// </summary>
		/// <remarks>
		/// Datamodel名を返答する。
		/// </remarks>
		protected override string GetDataModelName()
		{
			// Uses the base serializer, so Version must be serializable by the chosen scheme.
			// ClearInData leaves every property as it is.
			return "BzProductInfo";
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
		/// 製品表示名情報(product display name)
		/// </summary>
		public string ProductInfomationName
		{
			get
			{
				// Name and version joined by one space, e.g. "X" and "1.0" give "X 1.0". A version
				// without a name gives "". Never returns null.
				if (null != ProductDisplayName && null != ProductDisplayVersion)
				{
					return ProductDisplayName + " " + ProductDisplayVersion;
				}
				else if (null != ProductDisplayName && null == ProductDisplayVersion)
				{
					return ProductDisplayName;
				}

				return "";
			}
		}
		/// <summary>
		/// 製品表示名称
		/// </summary>
		public string ProductDisplayName { get; set; }
		/// <summary>
		/// 製品表示用バージョン情報
		/// </summary>
		public string ProductDisplayVersion { get; set; }

		/// <summary>
		/// 製品名
		/// </summary>
		public string ProductName { get; set; }
		/// <summary>
		/// グレード名
		/// </summary>
		public string GradeName { get; set; }
		/// <summary>
		/// 製品コード
		/// </summary>
		public int ProductID { get; set; }
		/// <summary>
		/// グレードコード
		/// </summary>
		public int GradeID { get; set; }
		/// <summary>
		/// バージョン情報
		/// </summary>
		public VersionInfo Version { get; set; }
		/// <summary>
		/// 責任者・PIC情報(person in charge)
		/// </summary>
		public string PIC { get; set; }
		/// <summary>
		/// MelvatoDB初期データ情報
		/// </summary>
		public int MelvatoDBConfigVersion { get; set; }
		/// <summary>
		/// AegisDB初期データ情報
		/// </summary>
		public int AegisDBConfigVersion { get; set; }
		/// <summary>
		/// ライセンスコード
		/// </summary>
		public string LLCode { get; set; }
		/// <summary>
		/// ライセンスタイプ
		/// </summary>
		public int LLType { get; set; }
		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		/// <remarks>
		/// デフォルトコンストラクタ
		/// </remarks>
		public BzProductInfo()
		{
		}
	}
}
