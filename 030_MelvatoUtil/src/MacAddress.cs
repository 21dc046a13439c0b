using System;
using System.Globalization;
using System.Text;

namespace Melvato.Util
{
    /// <summary>
    /// A MAC address (six bytes). The text may part the bytes with ':' or '-' or not at all.
    /// </summary>
    public class MacAddress
    {
        private readonly byte[] address = new byte[6];

        /// <summary>
        /// Parses the text; throws FormatException when it is not twelve hexadecimal digits.
        /// </summary>
        public MacAddress(string macAddress)
        {
            if (macAddress == null)
            {
                throw new FormatException("MAC address is null.");
            }
            string hex = macAddress.Trim().Replace(":", "").Replace("-", "");
            if (hex.Length != 12)
            {
                throw new FormatException("Invalid MAC address: " + macAddress);
            }
            for (int i = 0; i < 6; i++)
            {
                if (!Uri.IsHexDigit(hex[i * 2]) || !Uri.IsHexDigit(hex[i * 2 + 1]))
                {
                    throw new FormatException("Invalid MAC address: " + macAddress);
                }
                address[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
        }

        public MacAddress(byte[] macAddress)
        {
            if (macAddress == null || macAddress.Length < 6)
            {
                throw new FormatException("Invalid MAC address.");
            }
            Array.Copy(macAddress, address, 6);
        }

        /// <summary>The six bytes of the address.</summary>
        public byte[] GetbyteMacAddress()
        {
            return (byte[])address.Clone();
        }

        /// <summary>The address for display, as in 00:1A:2B:3C:4D:5E.</summary>
        public string GetViewMacAddress()
        {
            StringBuilder sb = new StringBuilder(17);
            for (int i = 0; i < address.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(':');
                }
                sb.Append(address[i].ToString("X2", CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            return GetViewMacAddress();
        }
    }
}
