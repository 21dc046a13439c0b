/*
 * Wraps one boxed numeric value of any of eleven primitive types in a struct, so mixed numeric
 * types can share arithmetic, comparison and IConvertible conversion. Implicit operators convert
 * both ways; the outgoing ones go through Convert and can therefore throw or round. Addition and
 * subtraction keep the operand type when both sides hold the same runtime type and use double
 * otherwise, while multiplication, division and remainder always produce a double. Equality and
 * comparison both depend on the runtime type, so an int 1 and a long 1 are not equal and cannot be
 * compared.
 */
using System;

namespace Melvato.Util
{
	[Serializable]
	public struct Number : IEquatable<Number>,IComparable<Number>,IFormattable,IConvertible
	{
		/// <summary>
		/// Null only for default(Number); GetTypeCode then reports TypeCode.Object, and members
		/// that call methods on the value throw NullReferenceException.
		/// </summary>
		private readonly object _value;
		
		public object Value
		{
			get{ return _value; }
		}
		
		public Number(sbyte value)
		{
			_value = value;
		}
		
		public Number(byte value)
		{
			_value = value;
		}
		
		public Number(short value)
		{
			_value = value;
		}
		
		public Number(ushort value)
		{
			_value = value;
		}
		
		public Number(int value)
		{
			_value = value;
		}
		
		public Number(uint value)
		{
			_value = value;
		}
		
		public Number(long value)
		{
			_value = value;
		}
		
		public Number(ulong value)
		{
			_value = value;
		}
		
		public Number(float value)
		{
			_value = value;
		}
		
		public Number(double value)
		{
			_value = value;
		}
		
		public Number(decimal value)
		{
			_value = value;
		}
		
		public Number(Number value)
		{
			// Takes over the other instance's boxed value as it is, so its runtime type is kept.
			_value = value.Value;
		}
		
		
		public static implicit operator Number(sbyte value)
		{
			return new Number(value);
		}
		
		public static implicit operator sbyte(Number value)
		{
			// Narrowing conversions are implicit but use Convert, which throws OverflowException
			// for out-of-range values, for example 300 converted to sbyte.
			return Convert.ToSByte(value.Value);
		}
		
		
		public static implicit operator Number(byte value)
		{
			return new Number(value);
		}
		
		public static implicit operator byte(Number value)
		{
			return Convert.ToByte(value.Value);
		}
		
		
		public static implicit operator Number(short value)
		{
			return new Number(value);
		}
		
		public static implicit operator short(Number value)
		{
			return Convert.ToInt16(value.Value);
		}
		
		
		public static implicit operator Number(ushort value)
		{
			return new Number(value);
		}
		
		public static implicit operator ushort(Number value)
		{
			return Convert.ToUInt16(value.Value);
		}
		
		
		public static implicit operator Number(int value)
		{
			return new Number(value);
		}
		
		public static implicit operator int(Number value)
		{
			// From a floating value Convert rounds to the nearest integer with ties to even: 2.5
			// becomes 2 and 3.5 becomes 4.
			return Convert.ToInt32(value.Value);
		}
		
		
		public static implicit operator Number(uint value)
		{
			return new Number(value);
		}
		
		public static implicit operator uint(Number value)
		{
			return Convert.ToUInt32(value.Value);
		}
		
		
		public static implicit operator Number(long value)
		{
			return new Number(value);
		}
		
		public static implicit operator long(Number value)
		{
			return Convert.ToInt64(value.Value);
		}
		
		
		public static implicit operator Number(ulong value)
		{
			return new Number(value);
		}
		
		public static implicit operator ulong(Number value)
		{
			return Convert.ToUInt64(value.Value);
		}
		
		
		public static implicit operator Number(float value)
		{
			return new Number(value);
		}
		
		public static implicit operator float(Number value)
		{
			return Convert.ToSingle(value.Value);
		}
		
		
		public static implicit operator Number(double value)
		{
			return new Number(value);
		}
		
		public static implicit operator double(Number value)
		{
			return Convert.ToDouble(value.Value);
		}
		
		
		public static implicit operator Number(decimal value)
		{
			return new Number(value);
		}
		
		public static implicit operator decimal(Number value)
		{
			return Convert.ToDecimal(value.Value);
		}
		
		
		public static Number operator +(Number x, Number y)
		{
			// Mixed runtime types are added as doubles: int 1 plus long 2 gives a Number holding
			// the double 3.0, which can lose precision for large long or decimal values.
			if(x.GetInstanceType() != y.GetInstanceType())return new Number(Convert.ToDouble(x.Value) + Convert.ToDouble(y.Value));
			switch(x.GetTypeCode()){
				case TypeCode.Byte:
					// C# promotes byte, sbyte, short and ushort operands to int, so these cases
					// hold an int: byte 200 plus byte 100 gives int 300 rather than overflowing.
					return new Number(Convert.ToByte(x.Value) + Convert.ToByte(y.Value));
				case TypeCode.Decimal:
					return new Number(Convert.ToDecimal(x.Value) + Convert.ToDecimal(y.Value));
				case TypeCode.Double:
					return new Number(Convert.ToDouble(x.Value) + Convert.ToDouble(y.Value));
				case TypeCode.Int16:
					return new Number(Convert.ToInt16(x.Value) + Convert.ToInt16(y.Value));
				case TypeCode.Int32:
					// int, uint, long and ulong results stay in their type and wrap on overflow in
					// the default unchecked context, while decimal throws OverflowException.
					return new Number(Convert.ToInt32(x.Value) + Convert.ToInt32(y.Value));
				case TypeCode.Int64:
					return new Number(Convert.ToInt64(x.Value) + Convert.ToInt64(y.Value));
				case TypeCode.SByte:
					return new Number(Convert.ToSByte(x.Value) + Convert.ToSByte(y.Value));
				case TypeCode.Single:
					return new Number(Convert.ToSingle(x.Value) + Convert.ToSingle(y.Value));
				case TypeCode.UInt16:
					return new Number(Convert.ToUInt16(x.Value) + Convert.ToUInt16(y.Value));
				case TypeCode.UInt32:
					return new Number(Convert.ToUInt32(x.Value) + Convert.ToUInt32(y.Value));
				case TypeCode.UInt64:
					return new Number(Convert.ToUInt64(x.Value) + Convert.ToUInt64(y.Value));
				default:
					return new Number(Convert.ToDouble(x.Value) + Convert.ToDouble(y.Value));
			}
		}
		
		public static Number operator -(Number x, Number y)
		{
			if(x.GetInstanceType() != y.GetInstanceType())return new Number(Convert.ToDouble(x.Value) - Convert.ToDouble(y.Value));
			switch(x.GetTypeCode()){
				case TypeCode.Byte:
					// With promotion, byte 3 minus byte 5 gives int -2, whereas uint 3 minus uint
					// 5 wraps to 4294967294 when unchecked.
					return new Number(Convert.ToByte(x.Value) - Convert.ToByte(y.Value));
				case TypeCode.Decimal:
					return new Number(Convert.ToDecimal(x.Value) - Convert.ToDecimal(y.Value));
				case TypeCode.Double:
					return new Number(Convert.ToDouble(x.Value) - Convert.ToDouble(y.Value));
				case TypeCode.Int16:
					return new Number(Convert.ToInt16(x.Value) - Convert.ToInt16(y.Value));
				case TypeCode.Int32:
					return new Number(Convert.ToInt32(x.Value) - Convert.ToInt32(y.Value));
				case TypeCode.Int64:
					return new Number(Convert.ToInt64(x.Value) - Convert.ToInt64(y.Value));
				case TypeCode.SByte:
					return new Number(Convert.ToSByte(x.Value) - Convert.ToSByte(y.Value));
				case TypeCode.Single:
					return new Number(Convert.ToSingle(x.Value) - Convert.ToSingle(y.Value));
				case TypeCode.UInt16:
					return new Number(Convert.ToUInt16(x.Value) - Convert.ToUInt16(y.Value));
				case TypeCode.UInt32:
					return new Number(Convert.ToUInt32(x.Value) - Convert.ToUInt32(y.Value));
				case TypeCode.UInt64:
					return new Number(Convert.ToUInt64(x.Value) - Convert.ToUInt64(y.Value));
				default:
					return new Number(Convert.ToDouble(x.Value) - Convert.ToDouble(y.Value));
			}
		}
		
		public static Number operator *(Number x, Number y)
		{
			// Even two ints multiply as doubles: 3 × 4 yields the double 12.0, which Equals
			// reports as unequal to int 12.
			return new Number(Convert.ToDouble(x.Value) * Convert.ToDouble(y.Value));
		}
		
		public static Number operator /(Number x, Number y)
		{
			// Every operand type divides in floating point: 7 / 2 gives 3.5, and dividing by zero
			// gives Infinity or NaN instead of throwing.
			return new Number(Convert.ToDouble(x.Value) / Convert.ToDouble(y.Value));
		}
		
		public static Number operator %(Number x, Number y)
		{
			return new Number(Convert.ToDouble(x.Value) % Convert.ToDouble(y.Value));
		}
		
		
		#region Object Method
		
		public override string ToString()
		{
			return this.Value.ToString();
		}
		
		public string ToString(string format, IFormatProvider formatProvider)
		{
			return (this.Value as IFormattable).ToString(format,formatProvider);
		}
		
		public override int GetHashCode()
		{
			return this.Value.GetHashCode();
		}
		
		/// <summary>
		/// Takes raw numbers as well as Number; another Number boxed as object is compared
		/// with Equals(Number).
		/// </summary>
		public override bool Equals(object obj)
		{
			// A raw number is wrapped with its own type first, so Equals(1) is true for an int 1
			// but Equals(1L) is false; null and non-numeric values such as strings, booleans or
			// chars give false.
			if(obj is Number)return this.Equals((Number)obj);
			IConvertible c = obj as IConvertible;
			if(c == null)return false;
			switch(c.GetTypeCode()){
				case TypeCode.Byte:
					return this.Equals((Number)(byte)obj);
				case TypeCode.Decimal:
					return this.Equals((Number)(decimal)obj);
				case TypeCode.Double:
					return this.Equals((Number)(double)obj);
				case TypeCode.Int16:
					return this.Equals((Number)(short)obj);
				case TypeCode.Int32:
					return this.Equals((Number)(int)obj);
				case TypeCode.Int64:
					return this.Equals((Number)(long)obj);
				case TypeCode.SByte:
					return this.Equals((Number)(sbyte)obj);
				case TypeCode.Single:
					return this.Equals((Number)(float)obj);
				case TypeCode.UInt16:
					return this.Equals((Number)(ushort)obj);
				case TypeCode.UInt32:
					return this.Equals((Number)(uint)obj);
				case TypeCode.UInt64:
					return this.Equals((Number)(ulong)obj);
				default:
					return false;
			}
		}

		#endregion
		
		#region IEquatable<Number> Members

		public bool Equals(Number other)
		{
			if(this.Value.GetType() != other.Value.GetType())return false;
			if(!this.Value.Equals(other.Value))return false;
			return true;
		}

		#endregion
		
		#region IComparable<Number> Members

		public int CompareTo(Number other)
		{
			// A boxed primitive's CompareTo(object) accepts only its own type, so comparing an int
			// Number with a long Number throws ArgumentException.
			return (this.Value as IComparable).CompareTo(other.Value);
		}

		#endregion

		#region IConvertible Members
		
		public Type GetInstanceType()
		{
			return this.Value.GetType();
		}

		public TypeCode GetTypeCode()
		{
			// The catch turns a null value (default(Number)) into TypeCode.Object instead of an
			// exception.
			try{ return (this.Value as IConvertible).GetTypeCode(); }catch{ return TypeCode.Object; }
			
		}

		public bool ToBoolean(IFormatProvider provider)
		{
			// Any nonzero value gives true and zero gives false.
			return Convert.ToBoolean(this.Value,provider);
		}

		public byte ToByte(IFormatProvider provider)
		{
			return Convert.ToByte(this.Value,provider);
		}

		public char ToChar(IFormatProvider provider)
		{
			// Convert.ToChar throws InvalidCastException for float, double and decimal values, and
			// OverflowException for integers outside 0 to 65535.
			return Convert.ToChar(this.Value,provider);
		}

		public DateTime ToDateTime(IFormatProvider provider)
		{
			// No numeric type converts to DateTime, so this throws InvalidCastException for every
			// value the struct can hold.
			return Convert.ToDateTime(this.Value,provider);
		}

		public decimal ToDecimal(IFormatProvider provider)
		{
			return Convert.ToDecimal(this.Value,provider);
		}

		public double ToDouble(IFormatProvider provider)
		{
			return Convert.ToDouble(this.Value,provider);
		}

		public short ToInt16(IFormatProvider provider)
		{
			return Convert.ToInt16(this.Value,provider);
		}

		public int ToInt32(IFormatProvider provider)
		{
			return Convert.ToInt32(this.Value,provider);
		}

		public long ToInt64(IFormatProvider provider)
		{
			return Convert.ToInt64(this.Value,provider);
		}

		public sbyte ToSByte(IFormatProvider provider)
		{
			return Convert.ToSByte(this.Value,provider);
		}

		public float ToSingle(IFormatProvider provider)
		{
			return Convert.ToSingle(this.Value,provider);
		}

		public string ToString(IFormatProvider provider)
		{
			return Convert.ToString(this.Value,provider);
		}

		public object ToType(Type conversionType, IFormatProvider provider)
		{
			// Any failure is rethrown as InvalidCastException with the original kept as the inner
			// exception.
			try{ return (this.Value as IConvertible).ToType(conversionType,provider); }catch(Exception e){ throw new InvalidCastException(e.Message,e); }
		}

		public ushort ToUInt16(IFormatProvider provider)
		{
			return Convert.ToUInt16(this.Value,provider);
		}

		public uint ToUInt32(IFormatProvider provider)
		{
			return Convert.ToUInt32(this.Value,provider);
		}

		public ulong ToUInt64(IFormatProvider provider)
		{
			return Convert.ToUInt64(this.Value,provider);
		}

		#endregion
	}
}
