/*
 * Represents a closed interval whose bounds are kept in order, with both ends counted as inside.
 * Set, used by the constructor, swaps reversed bounds, but assigning Minimum or Maximum directly
 * does not reorder them. Containment, overlap, intersection, union, subtraction and splitting are
 * built from CompareTo on the bounds. Iterate and Reverse lazily step through the interval with a
 * caller-supplied Calculate function. Ordering compares only the minimum.
 */
using System;
using System.Collections.Generic;

namespace Melvato.Util
{
	public class Range<T> : IEquatable<Range<T>>,
		IComparable<Range<T>>, IComparable<T>, IComparable
		where T : IEquatable<T>, IComparable<T>
	{
		private T _minValue;
		private T _maxValue;

		public Range(T minimum, T maximum)
		{
			this.Set(minimum, maximum);
		}

		public void Set(T minimum, T maximum)
		{
			
			// For a value-type T this null test is always false; for a reference type a null bound
			// goes to the setter, which throws ArgumentNullException.
			if(minimum==null || maximum==null)
			{
				this.Minimum = minimum;
				this.Maximum = maximum;
			}
			else if(minimum.CompareTo(maximum)>0)
			{
				// Reversed arguments are swapped: new Range<int>(5, 1) holds {1->5}.
				this.Minimum = maximum;
				this.Maximum = minimum;
			}
			else
			{
				this.Minimum = minimum;
				this.Maximum = maximum;
			}
		}

		public T Minimum
		{
			get
			{
				return _minValue;
			}
			set
			{
				// Only a reference-type T can be null here, and its default(T) is null too, so
				// this branch always ends in the throw.
				if(value==null)
				{
					_minValue = default(T);
					if(_minValue==null)
					{
						throw new ArgumentNullException("Minimum is null");
					}
				}
				else
				{
					_minValue = value;
				}
				
			}
		}

		public T Maximum
		{
			get
			{
				return _maxValue;
			}
			set
			{
				if(value==null)
				{
					_maxValue = default(T);
					if(_maxValue==null)
					{
						throw new ArgumentNullException("Maximum is null");
					}
				}
				else
				{
					_maxValue = value;
				}
				
			}
		}

		/// <summary>
		/// 文字列化
		/// </summary>
		/// <returns>{最小値->最大値}形式の文字列化値</returns>
		public override string ToString()
		{
			return "{" + this.Minimum + "->" + this.Maximum + "}";
		}

		/// <summary>
		/// 指定された値を制限して返す
		/// </summary>
		/// <param name="value">制限する値</param>
		/// <returns>制限した値</returns>
		public T Constraints(T value)
		{
			if(Contains(value))return value;
			// Outside values are clamped by comparing with Minimum: in {1->5}, 7 becomes 5 and -2
			// becomes 1.
			if(this.CompareTo(value) < 0)return this.Maximum;
			return this.Minimum;
		}
		
		/// <summary>
		/// 指定された値が範囲内に含まれているかどうか判定する
		/// </summary>
		/// <param name="value">判定する値</param>
		/// <returns>範囲内に含まれている場合はtrue</returns>
		public bool Contains(T value)
		{
			if(value==null)return false;
			return (this.Minimum.CompareTo(value) <= 0) && (this.Maximum.CompareTo(value) >= 0);
		}
		
		/// <summary>
		/// 指定されたIEnumerable<T>に含まれる全ての値が範囲内に含まれているかどうか判定する
		/// </summary>
		/// <param name="values">判定する値の一覧</param>
		/// <returns>含まれている場合はtrue</returns>
		public bool Contains(IEnumerable<T> values)
		{
			if(values==null)return false;
			int cnt = 0;
			foreach(T v in values){
				if(!this.Contains(v))return false;
				cnt++;
			}
			// An empty sequence gives false, so at least one value must be checked.
			if(cnt <= 0)return false;
			return true;
		}

		/// <summary>
		/// 指定された別の範囲を含んでいるかどうか判定する
		/// </summary>
		/// <param name="range">判定する範囲値</param>
		/// <returns>含んでいる場合はtrue</returns>
		public bool Contains(Range<T> range)
		{
			if(range==null)return false;
			// Bounds are inclusive, so {1->5} contains both {1->5} and {2->5}.
			return (this.Minimum.CompareTo(range.Minimum) <= 0) && (this.Maximum.CompareTo(range.Maximum) >= 0);
		}

		/// <summary>
		/// 指定された別の範囲と重複しているか判定する
		/// </summary>
		/// <param name="range">判定する範囲値</param>
		/// <returns>重複している場合はtrue</returns>
		public bool Overlaps(Range<T> range)
		{
			if(range==null)return false;
			// Shared endpoints count, so {1->3} and {3->5} overlap at 3.
			return this.Contains(range.Minimum) || this.Contains(range.Maximum) ||
				range.Contains(this.Minimum) || range.Contains(this.Maximum);
		}

		/// <summary>
		/// 指定された別の範囲と重複する範囲を返す
		/// </summary>
		/// <param name="range">判定する範囲値</param>
		/// <returns>重複する範囲。重複する範囲がない場合はNULL値</returns>
		public Range<T> Intersect(Range<T> range)
		{
			if(range==null || !this.Overlaps(range))return null;
			// The larger minimum and smaller maximum form the result: {1->5} with {3->8} gives
			// {3->5}, and {1->3} with {3->5} gives {3->3}.
			return new Range<T>(
				(this.Minimum.CompareTo(range.Minimum) > 0 ? this.Minimum : range.Minimum),
				(this.Maximum.CompareTo(range.Maximum) < 0 ? this.Maximum : range.Maximum)
			);
		}

		/// <summary>
		/// 指定された別の範囲と結合した範囲を返す
		/// </summary>
		/// <param name="range">結合する範囲値</param>
		/// <returns>結合した範囲。結合できない場合はNULL値</returns>
		public Range<T> Union(Range<T> range)
		{
			if(range==null || !this.Contiguous(range))return null;
			// When one range contains the other, that existing instance is returned, so a later
			// Set on the result changes the operand.
			if(this.Contains(range))return this;
			if(range.Contains(this))return range;
			
			// {1->3} with {3->5} gives {1->5}; separated ranges such as {1->2} and {4->5} fail
			// Contiguous and give null.
			return new Range<T>(
				(this.Minimum.CompareTo(range.Minimum) < 0 ? this.Minimum : range.Minimum),
				(this.Maximum.CompareTo(range.Maximum) > 0 ? this.Maximum : range.Maximum)
			);
		}
		
		/// <summary>
		/// 指定された別の範囲に含まれない範囲を返す
		/// </summary>
		/// <param name="range">越える候補</param>
		/// <returns>含まれない範囲。含まれない範囲がない場合または指定した範囲に含まれている場合はNULL値</returns>
		public Range<T> Subtract(Range<T> range)
		{
			// Equal ranges contain each other, so subtracting a range from itself gives null, as
			// does removing an inner range.
			if(range==null || this.Contains(range) || range.Contains(this))return null;
			if(this.Overlaps(range)){
				// The remaining side keeps the shared boundary: {1->5} minus {3->8} gives {1->3},
				// and {3->8} minus {1->5} gives {5->8}.
				T newMin = (this.Minimum.CompareTo(range.Minimum) <= 0 || this.Minimum.CompareTo(range.Maximum) >= 0 ? this.Minimum : range.Maximum);
				T newMax = (this.Maximum.CompareTo(range.Minimum) <= 0 || this.Maximum.CompareTo(range.Maximum) >= 0 ? this.Maximum : range.Minimum);
				return new Range<T>(newMin,newMax);
			}
			// Non-overlapping ranges return this same instance.
			return this;
		}
		
		private bool Contiguous(Range<T> range)
		{
			return (this.Overlaps(range) || range.Overlaps(this) ||
				range.Contains(this) || this.Contains(range) ||
				this.Maximum.Equals(range.Minimum) || this.Minimum.Equals(range.Maximum));
		}
		
		/// <summary>
		/// 指定された値で２つの範囲に分割して渡す
		/// </summary>
		/// <remarks>
		/// 列挙が終了していない状態でSplitメソッドからのデータに影響する処理を行うと*InvalidOperationException*が返却される
		/// </remarks>
		/// <param name="value">分割値</param>
		/// <returns>分割した範囲</returns>
		public IEnumerable<Range<T>> Split(T value)
		{
			// As an iterator, these checks run at first enumeration; a value outside the range
			// yields nothing.
			if(value==null || !this.Contains(value))yield break;
			if(this.Minimum.CompareTo(value)==0 || this.Maximum.CompareTo(value)==0){
				yield return this;
			}else{
				// Both halves include the split value: {1->5} split at 3 gives {1->3} and {3->5}.
				yield return new Range<T>(this.Minimum,value);
				yield return new Range<T>(value,this.Maximum);
			}
		}
		
		/// <summary>
		/// 最小値から最大値まで引数で定義された計算方法で繰り返し値を渡す
		/// </summary>
		/// <remarks>
		/// 列挙が終了していない状態でIterateメソッドからのコレクション内容に影響する処理を行うと*InvalidOperationException*が返却される
		/// </remarks>
		/// <param name="calculator">繰り返し変化させる方法</param>
		/// <returns>繰り返し終了の条件に達するまでの値</returns>
		public IEnumerable<T> Iterate(Calculate<T> calculator)
		{
			// Minimum is yielded first and stepping stops at the first result above Maximum:
			// {1->5} with x + 2 yields 1, 3, 5, and a calculator that never passes Maximum keeps
			// the sequence going.
			yield return this.Minimum;
			T item = calculator.Invoke(this.Minimum);
			while(this.Maximum.CompareTo(item) >= 0)
			{
				yield return item;
				item = calculator.Invoke(item);
			}
		}
		
		/// <summary>
		/// 最大値から最小値まで引数で定義された計算方法で繰り返し値を渡す
		/// </summary>
		/// <remarks>
		/// 列挙が終了していない状態でReverseメソッドからのコレクション内容に影響する処理を行うと*InvalidOperationException*が返却される
		/// </remarks>
		/// <param name="calculator">繰り返し変化させる方法</param>
		/// <returns>繰り返し終了の条件に達するまでの値</returns>
		public IEnumerable<T> Reverse(Calculate<T> calculator)
		{
			yield return this.Maximum;
			T item = calculator.Invoke(this.Maximum);
			// CompareTo(T) compares Minimum with the item, so this stops at the first result below
			// Minimum: {1->5} with x - 2 yields 5, 3, 1.
			while(this.CompareTo(item) <= 0)
			{
				yield return item;
				item = calculator.Invoke(item);
			}
		}

		#region IEquatable<Range<T>> メンバ

		public bool Equals(Range<T> other)
		{
			if(other==null)return false;
			if(!this.Minimum.Equals(other.Minimum))return false;
			return this.Maximum.Equals(other.Maximum);
		}

		#endregion

		#region Object Method

		public override bool Equals(object obj)
		{
			if(obj==null)return false;
			return (obj is Range<T>) ? Equals(obj as Range<T>) : false;
		}

		public override int GetHashCode()
		{
			return this.Minimum.GetHashCode() ^ this.Maximum.GetHashCode();
		}
		#endregion

		#region IComparable<Range<T>> メンバ

		public int CompareTo(Range<T> other)
		{
			// Only the start is compared, so {1->5} and {1->9} order as 0 though Equals is false.
			return this.Minimum.CompareTo(other.Minimum);
		}

		#endregion
		
		#region IComparable<T> Members

		public int CompareTo(T other)
		{
			return this.Minimum.CompareTo(other);
		}

		#endregion

		#region IComparable メンバ

		public int CompareTo(object obj)
		{
			// A null argument matches neither type test and throws ArgumentException.
			return (obj is Range<T>) ? CompareTo((Range<T>)obj) : (obj is T) ? this.CompareTo((T)obj) : throw new ArgumentException(string.Format("Cannot compare to {0}",obj));
		}

		#endregion
	}
}
