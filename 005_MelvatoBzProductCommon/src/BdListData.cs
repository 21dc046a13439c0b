/*
 * Older list container for BzBaseData items that creates its backing list only on the first Add
 * and keeps BzBaseData's default formatter-based serialization.
 */
using System;
using System.Collections.Generic;

using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// リストデータのクラス
	/// </summary>
	[Serializable]
	[Obsolete("Melvato.BzProduct.Common.BdGenericList<T>クラスに変更してください")]
	public class BdListData : BzBaseData
	{
		private List<BzBaseData> listValue;

		protected override string GetDataModelName()
		{
			return "ListData";
		}

		protected override void ClearInData()
		{
			listValue = null;
		}

		public BdListData()
		{
		}

		public BdListData(List<BzBaseData> val)
		{
			this.ListValue = val;
		}

		public List<BzBaseData> ListValue
		{
			get
			{
				// While nothing is stored, the getter hands out a fresh empty list on each call,
				// so items added to that result are not kept; Add stores them.
				if (this.listValue != null)
				{
					return listValue;
				}

				return new List<BzBaseData>();
			}
			set
			{
				this.listValue = value;
			}
		}

		public void Add(BzBaseData val)
		{
			if (this.listValue == null)
			{
				this.listValue = new List<BzBaseData>();
			}
			this.listValue.Add(val);
		}
	}
}
