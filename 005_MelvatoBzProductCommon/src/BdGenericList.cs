/*
 * Wraps a List<T> of BzBaseData items as a BzBaseData value that also works as an ICollection<T>,
 * so a whole list can travel through the same data-model path as a single value. Add, AddRange,
 * IndexOf, Remove and RemoveAll lock on the inner list's SyncRoot. ConvertAll unwraps
 * BdStringData, BdIntData, BdLongData and BdBoolData items into string, int, long or bool when the
 * requested type matches, and casts every other item directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Melvato.Common;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// <para>indexによる参照が可能なGenericListクラス</para>
	/// <para>intやstring型のリストとして利用すると内部的にBdIntDataやBdStringDataに変換して利用する</para>
	/// </summary>
	[Serializable()]
	public class BdGenericList<T> : BzBaseData, IEnumerable<T>, IEnumerable, ICollection<T> where T : BzBaseData
	{
		/// <summary>
		/// Every constructor and the ListValue setter leave this non-null. The List&lt;T&gt;
		/// constructor and the setter keep the caller's list itself, so later changes made through
		/// that reference show up here.
		/// </summary>
		private List<T> listValue;

		protected override string GetDataModelName()
		{
			return "BdGenericList";
		}

		/// <summary>
		/// Empties the list and then releases its spare capacity.
		/// </summary>
		protected override void ClearInData()
		{
			this.listValue.Clear();
			this.listValue.TrimExcess();
		}

		// --------------------------------------- Constructors -------------------------------------- //
		public BdGenericList()
		{
			listValue = new List<T>();
		}

		/// <summary>
		/// Chosen over the IEnumerable&lt;T&gt; overload whenever the argument's static type is
		/// List&lt;T&gt;; it stores that list without copying it.
		/// </summary>
		public BdGenericList(List<T> source)
		{
			if (source == null)
			{
				throw new ArgumentNullException();
			}
			listValue = source;
		}

		/// <summary>
		/// Copies the source into a new list, so later changes to the source are not seen here.
		/// </summary>
		public BdGenericList(IEnumerable<T> source)
		{
			listValue = new List<T>(source);
		}

		public BdGenericList(params T[] source)
		{
			listValue = new List<T>(source);
		}


		/// <summary>
		/// 要素数
		/// </summary>
		public int Count
		{
			get
			{
				if (this.listValue != null)
				{
					return this.listValue.Count;
				}

				return 0;
			}
		}

		public List<T> ListValue
		{
			get
			{
				return listValue;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				listValue = value;
			}
		}

		/// <summary>
		/// Reads the live list, so an index outside 0..Count-1 throws here, while ElementAt returns
		/// null instead.
		/// </summary>
		public T this[int index]
		{
			get
			{
				return ListValue[index];
			}
		}

		/// <summary>
		/// 要素数が１以上であればtrue
		/// </summary>
		public bool HasData()
		{
			if (this.listValue != null && this.listValue.Count > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// ListがNULLもしくは要素数が０であればtrue
		/// </summary>
		public bool IsNullOrEmpty()
		{
			if (this.listValue == null || this.listValue.Count < 1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 要素数が０であればtrue
		/// </summary>
		public bool IsEmpty()
		{
			return this.listValue.Count < 1;
		}

		/// <summary>
		/// 要素を全て削除する
		/// </summary>
		public void RemoveAll()
		{
			// Locks the same SyncRoot object as Add, AddRange, IndexOf and Remove; the capacity
			// trim runs after the lock is released.
			lock (((ICollection)this.listValue).SyncRoot)
			{
				this.listValue.Clear();
			}
			this.listValue.TrimExcess();
		}

		/// <summary>
		/// 引数で指定したList<TOutput>型にキャストして返す
		/// </summary>
		/// <typeparam name="TOutput"></typeparam>
		/// <returns></returns>
		public List<TOutput> ConvertAll<TOutput>()
		{
			// The target's TypeCode decides whether a wrapper is unwrapped. For example,
			// ConvertAll<int>() on BdIntData items yields their IntValue, while ConvertAll<long>()
			// on the same items falls through to the direct cast and fails.
			TypeCode type = Type.GetTypeCode(typeof(TOutput));

			List<TOutput> outputList = new List<TOutput>();
			try
			{
				foreach (var value in listValue)
				{
					// Boxing lets the item be tested against each wrapper type and, when no unwrap
					// applies, be cast straight to TOutput. A null item matches no wrapper: it
					// becomes null for a reference TOutput but fails for a value type.
					var tmp = (object)value;

					// BzDataとそれ以外のデータを変換
					if (tmp is BdStringData)
					{
						if (TypeCode.String.Equals(type))
						{
							outputList.Add((TOutput)(object)((BdStringData)tmp).StringValue);
							continue;
						}
					}
					else if (tmp is BdIntData)
					{
						if (TypeCode.Int32.Equals(type))
						{
							outputList.Add((TOutput)(object)((BdIntData)tmp).IntValue);
							continue;
						}
					}
					else if (tmp is BdLongData)
					{
						if (TypeCode.Int64.Equals(type))
						{
							outputList.Add((TOutput)(object)((BdLongData)tmp).LongValue);
							continue;
						}
					}
					else if (tmp is BdBoolData)
					{
						if (TypeCode.Boolean.Equals(type))
						{
							outputList.Add((TOutput)(object)((BdBoolData)tmp).BoolValue);
							continue;
						}
					}

					// 変換に失敗した場合はそのまま追加
					outputList.Add((TOutput)tmp);
				}
			}
			catch (InvalidCastException e)
			{
				// Cast failures leave unchanged, while the catch below turns every other exception
				// into an InvalidCastException carrying the original as its inner exception.
				throw e;
			}
			catch (Exception e)
			{
				throw new InvalidCastException(e.Message, e);
			}

			return outputList;
		}

		public void AddRange(IEnumerable<T> values)
		{
			if (values == null)
			{
				throw new ArgumentNullException();
			}
			lock (((ICollection)this.listValue).SyncRoot)
			{
				this.listValue.AddRange(values);
			}
		}

		public int IndexOf(T item)
		{
			// A null item is never searched for and yields -1.
			if (item == null)
			{
				return -1;
			}

			int index = -1;
			lock (((ICollection)this.listValue).SyncRoot)
			{
				int position = -1;
				// Linear scan that calls item.Equals on each element, so the item's own Equals
				// override decides a match; the first match wins, e.g. [a, b, a] searched for a
				// gives 0.
				foreach (T value in this.listValue)
				{
					position++;
					if (item.Equals(value))
					{
						index = position;
						break;
					}
				}
			}

			return index;
		}

		public T ElementAt(int index)
		{
			// Any failure, such as index 5 in a three-item list or a negative index, yields
			// default(T), which is null because T is a class.
			try
			{
				return this.listValue[index];
			}
			catch
			{
				return default(T);
			}
		}

		/// <summary>
		/// 配列に変換する
		/// </summary>
		public T[] ToArray()
		{
			return this.listValue.ToArray();
		}

		/// <summary>
		/// List型に変換する
		/// </summary>
		public List<T> ToList()
		{
			// Returns a new list, so adding to or removing from the result leaves this collection
			// untouched; the items themselves are shared.
			return new List<T>(this.listValue);
		}

		// ------------------------------------------------------------------------------------------ //

		public IEnumerator<T> GetEnumerator()
		{
			return this.listValue.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		// ------------------------------------------------------------------------------------------ //
		// システム用 //
		public void Add(T item)
		{
			lock (((ICollection)this.listValue).SyncRoot)
			{
				this.listValue.Add(item);
			}
		}

		/// <summary>
		/// Casts the untyped item to T; an item that is not a T throws InvalidCastException before
		/// anything is added.
		/// </summary>
		public void AddData(BzBaseData item)
		{
			this.Add((T)(object)item);
		}

		public bool Contains(T item)
		{
			return this.listValue.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			this.listValue.CopyTo(array, arrayIndex);
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Removes only the first element equal to item, under the same lock as Add, and returns
		/// false when nothing matched.
		/// </summary>
		public bool Remove(T item)
		{
			bool result = false;
			lock (((ICollection)this.listValue).SyncRoot)
			{
				result = this.listValue.Remove(item);
			}
			return result;
		}
	}
}
