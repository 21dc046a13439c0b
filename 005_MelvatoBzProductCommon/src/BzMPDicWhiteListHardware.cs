/*
 * Holds one hardware whitelist entry: a numeric code, a device name and a valid flag, plus string
 * constants that spell the name of each field.
 */
namespace Melvato.BzProduct.Common
{
    public class BzMPDicWhiteListHardware
    {
        /// <summary>
        /// Each constant's value matches its property name exactly, but nothing ties the two
        /// together, so renaming a property leaves its constant unchanged.
        /// </summary>
        public const string CODE = "Code";
        public const string DEVICENAME = "DeviceName";
        public const string VALID = "Valid";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicWhiteListHardware()
        {
        }

        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        /// <param name="deviceName">デバイス名</param>
        public BzMPDicWhiteListHardware(int code, string deviceName, bool valid)
        {
            // The empty constructor leaves Code 0, DeviceName null and Valid false; this one
            // stores all three unchecked.
            Code = code;
            DeviceName = deviceName;
            Valid = valid;
        }

        /// <summary>
        /// コード
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// デバイス名
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 有効
        /// </summary>
        public bool Valid { get; set; }
    }
}
