/*
 * Keeps BdStringData items in BdListData's BzBaseData list and offers typed views of them. The
 * getters copy the items out either as BdStringData objects or as plain strings, and the setters
 * rebuild the whole stored list.
 */
using System;
using System.Collections.Generic;

using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// 文字列データを保持するリストデータのクラス
	/// </summary>
	[Serializable]
	[Obsolete("Melvato.BzProduct.Common.BdGenericList<T>クラスに変更してください")]
	public class BdStringDataList : BdListData
	{
		protected override string GetDataModelName()
		{
			return "StringDataList";
		}

		public BdStringDataList()
		{
		}

		public BdStringDataList(List<BdStringData> val)
		{
			this.BdStringListData = val;
		}

		public string this[int index]
		{
			get
			{
				// Builds the full string list on every access before indexing it, so each read
				// walks every item.
				return this.StringListData[index];
			}
		}

		public List<BdStringData> BdStringListData
		{
			get
			{
				List<BdStringData> list = new List<BdStringData>(this.ListValue.Count);

				// The foreach cast throws InvalidCastException if any stored item is not a
				// BdStringData.
				foreach (BdStringData o in this.ListValue)
				{
					list.Add(o);
				}

				return list;
			}

			set
			{
				List<BzBaseData> list = new List<BzBaseData>(value.Count);

				foreach (BdStringData o in value)
				{
					list.Add(o);
				}

				this.ListValue = list;
			}
		}

		public List<String> StringListData
		{
			get
			{
				List<String> list = new List<String>(this.ListValue.Count);

				foreach (BdStringData o in this.ListValue)
				{
					list.Add(o.StringValue);
				}

				return list;
			}

			set
			{
				List<BzBaseData> list = new List<BzBaseData>(value.Count);

				foreach (string o in value)
				{
					list.Add(new BdStringData(o));
				}

				this.ListValue = list;
			}
		}
	}
}
