/*
 * Placeholder data value with no content beyond one fixed private field; ClearInData assigns that
 * field its own current value, so clearing changes nothing.
 */
using System;

using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// NULLデータのクラス
	/// </summary>
	[Serializable]
	public class BzNullData : BzBaseData
	{
		/// <summary>
		/// ダミーのデータ
		/// </summary>
		private Int32 dummyData = 2010_0616;

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public BzNullData()
		{
		}

		protected override string GetDataModelName()
		{
			return "BzNullData";
		}

		protected override void ClearInData()
		{
			this.dummyData = this.GetDummyData();
		}

		private Int32 GetDummyData()
		{
			return this.dummyData;
		}
	}
}
