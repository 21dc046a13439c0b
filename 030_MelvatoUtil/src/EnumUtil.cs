using System;

namespace Melvato.Util
{
    /// <summary>
    /// Conversions between enum values and their names or numbers.
    /// </summary>
    public static class EnumUtil
    {
        /// <summary>
        /// The enum value of a name (case ignored; flags may be listed with commas) or of a number.
        /// A name that is not a member or a number of no member throws ArgumentException.
        /// </summary>
        public static T Parse<T>(object value)
        {
            Type type = typeof(T);
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (value is T)
            {
                return (T)value;
            }
            string text = value as string;
            if (text != null)
            {
                return (T)Enum.Parse(type, text.Trim(), true);
            }
            object result = Enum.ToObject(type, value);
            if (!Enum.IsDefined(type, result) && !type.IsDefined(typeof(FlagsAttribute), false))
            {
                throw new ArgumentException(string.Format("{0} is not a value of {1}.", value, type.Name));
            }
            return (T)result;
        }

        /// <summary>
        /// As Parse, but gives defaultValue where Parse would throw (also for null or an empty text).
        /// </summary>
        public static T Parse<T>(object value, T defaultValue)
        {
            try
            {
                if (value == null || (value is string && ((string)value).Trim().Length == 0))
                {
                    return defaultValue;
                }
                return Parse<T>(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Converts a value of another enum or a number to T by its number.
        /// </summary>
        public static T EnumConvert<T>(object value)
        {
            if (value is Enum)
            {
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            }
            return (T)Enum.ToObject(typeof(T), value);
        }

        /// <summary>
        /// True when the value (a member, a name or a number) is a member of the enum type.
        /// </summary>
        public static bool Contains(Type enumType, object value)
        {
            if (value == null)
            {
                return false;
            }
            try
            {
                if (value is string)
                {
                    return Enum.IsDefined(enumType, Enum.Parse(enumType, ((string)value).Trim(), true));
                }
                return Enum.IsDefined(enumType, Enum.ToObject(enumType, value));
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
