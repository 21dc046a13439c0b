using System;
using System.Text;

namespace Melvato.Util
{

    public static class ByteUtil
    {
        /// <summary>
        /// Compare byte arrays and returns true if they match.
        /// Added 2018-06-28.
        /// </summary>
        /// <param name="b1">Byte array.</param>
        /// <param name="b2">Byte array.</param>
        /// <returns>True if they match.</returns>
        public static bool CompareBytes(byte[] b1, byte[] b2)
        {

            // Returns false if lengths do not match up.
            if (b1.Length != b2.Length)
            {
                return false;
            }

            // Comparison.
            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i])
                {
                    return false;
                }
            }

            // Reached only when lengths and every byte match, so two empty arrays are equal.
            return true;
        }


        /// <summary>
        /// Returns byte array from long values.
        /// Added 2018-0618.
        /// </summary>
        /// <param name="n1">Value 1.</param>
        /// <param name="n2">Value 2.</param>
        /// <returns>Byte array containing n1 and n2, 16 bytes.</returns>
        public static byte[] ToBytes(long n1, long n2)
        {
            byte[] b1 = ToBytes(n1);
            byte[] b2 = ToBytes(n2);

            // Puts two byte arrays into one array.
            byte[] data = new byte[16];
            int index = 0;
            // n1 fills bytes 0 to 7 and n2 bytes 8 to 15, each in the order ToBytes(long) gives.
            for (int i = 0; i < 8; ++i)
            {
                data[index++] = b1[i];
            }
            for (int i = 0; i < 8; ++i)
            {
                data[index++] = b2[i];
            }

            return data;
        }


        /// <summary>
        /// Returns byte array for 64bit long value.
        /// Added 2018-06-14.
        /// </summary>
        /// <param name="num">Value.</param>
        /// <returns>Byte array.</returns>
        public static byte[] ToBytes(long num)
        {
            // Byte order follows the machine, as BitConverter.IsLittleEndian reports, so the same
            // value can give different bytes on another platform.
            return BitConverter.GetBytes(num);
        }


        /// <summary>
        /// Returns byte array for 64bit unsigned long value.
        /// Added 2018-06-14.
        /// </summary>
        /// <param name="num">Value.</param>
        /// <returns>Byte array.</returns>
        public static byte[] ToBytes(ulong num)
        {
            return BitConverter.GetBytes(num);
        }


        /// <summary>
        /// Returns hex string from byte array.
        /// Added 2018-06-14.
        /// </summary>
        /// <param name="targetBytes">Byte array.</param>
        /// <returns>Hex string.</returns>
        public static string ToHexString(byte[] targetBytes)
        {
            StringBuilder builder = new StringBuilder(targetBytes.Length * 2);

            for (int i = 0; i < targetBytes.Length; i++)
            {
                // "X2" pads to two uppercase digits, so 0x0A becomes "0A" and the text is always
                // twice the array length.
                builder.Append(targetBytes[i].ToString("X2"));
            }
            
            return builder.ToString();
        }


        /// <summary>
        /// Returns byte array from hex string.
        /// Added 2018-06-14.
        /// </summary>
        /// <param name="targetString">Hex string (e.g. "FFEA01").</param>
        /// <returns>Byte array.</returns>
        public static byte[] ToHexByte(string targetString)
        {
            // An odd-length string drops its last character, so "FFEA0" gives two bytes; an empty
            // string gives an empty array.
            byte[] byteAry = new byte[targetString.Length / 2];

            StringBuilder builder = new StringBuilder(4);

            for (int i = 0; i < byteAry.Length; i++)
            {
                builder.Append(targetString[i * 2]);
                builder.Append(targetString[(i * 2) + 1]);

                // Each pair is read as base 16 in either case; any other character makes
                // Convert.ToByte throw FormatException.
                byteAry[i] = Convert.ToByte(builder.ToString(), 16);

                // Clearing lets the next pair be parsed alone; without it the text would grow to
                // four digits and more.
                builder.Remove(0, builder.Length);
            }
            return byteAry;
        }
    }

}
