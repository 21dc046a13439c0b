/*
 * Holds one OS version master record: the string constants give the field name for each value, and
 * the properties hold the values. The parameterless constructor fills zero, empty and false
 * defaults through InitializeData, and the other constructor takes every value but
 * ProductNameVersion, so ProductNameVersion stays null either way until it is set. CompareTo
 * orders records by SortOrder and then by Code, so sorting a collection of them through
 * IComparable gives display order, with Code breaking ties.
 */
using System;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// OSバージョンマスタ情報クラス
    /// </summary>
    public class BzMPDicRegistryManageOsInfo : IComparable
    {
        /// <summary>フィールド名：コード［int型：NOT NULL］</summary>
        public const string CODE = @"Code";
        /// <summary>フィールド名：製品名［string型：NOT NULL］</summary>
        public const string PRODUCTNAME = @"ProductName";
        /// <summary>フィールド名：表示順［int型：NOT NULL］</summary>
        public const string SORTORDER = @"SortOrder";
        /// <summary>フィールド名：メジャーバージョン［int型:NOT NULL］</summary>
        public const string MAJORVERSION = @"MajorVersion";
        /// <summary>フィールド名：マイナーバージョン［int型:NOT NULL］</summary>
        public const string MINORVERSION = @"MinorVersion";
        /// <summary>フィールド名：64bit[bool型]</summary>
        public const string IS64BITOS = @"Is64BitOS";
        /// <summary>フィールド名：サーバOS[bool型]</summary>
        public const string ISSERVEROS = @"IsServerOs";
        /// <summary>フィールド名：正式OS名[string型：NOT NULL]</summary>
        public const string PRODUCTNAMEVERSION = @"ProductNameVersion";
        /// <summary>フィールド名：有効[bool型]</summary>
        public const string VALID = @"Valid";
        /// <summary>フィールド名：画面表示[bool型]</summary>
        public const string VISIBLE = @"Visible";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicRegistryManageOsInfo()
        {
            // The defaults live in InitializeData, so the parameterless path sets the same fields
            // as the parameterized constructor.
            InitializeData();
        }

        /// <summary>
        /// イニシャライザー
        /// </summary>
        private void InitializeData()
        {
            // With Code and SortOrder both 0, a fresh record sorts ahead of any record whose
            // SortOrder is positive.
            Code = 0;
            ProductName = string.Empty;
            SortOrder = 0;
            MajorVersion = 0;
            MinorVersion = 0;
            Is64BitOS = false;
            IsServerOs = false;
            // Valid and Visible start false here, while the proxy master's constructor starts its
            // VALID and VISIBLE true.
            Valid = false;
            Visible = false;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">コードの値</param>
        /// <param name="productname">製品名の値</param>
        /// <param name="sortorder">表示順の値</param>
        /// <param name="majorversion">メジャーバージョンの値</param>
        /// <param name="minorversion">マイナーバージョンの値</param>
        /// <param name="is64bitos">64bitフラグの値</param>
        /// <param name="isserveros">サーバOSフラグの値</param>
        /// <param name="valid">有効フラグの値</param>
        /// <param name="visible">画面表示フラグの値</param>
        public BzMPDicRegistryManageOsInfo(
            int    code, string  productname, int    sortorder, int    majorversion, int    minorversion, 
            bool   is64bitos,
            bool   isserveros,
            bool   valid,
            bool   visible )
        {
            // Values are stored as given, with no range or null check, so a null productname stays
            // null.
            Code           = code;
            ProductName    = productname;
            SortOrder      = sortorder;
            MajorVersion   = majorversion;
            MinorVersion   = minorversion;
            Is64BitOS      = is64bitos;
            IsServerOs     = isserveros;
            Valid          = valid;
            Visible        = visible;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~BzMPDicRegistryManageOsInfo()
        {
        }

        /// <summary>
        /// コード
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 製品名
        /// </summary>
        public string ProductName { get; set; }
        
        /// <summary>
        /// 表示順
        /// </summary>
        public int SortOrder { get; set; }

        /// <summary>
        /// メジャーバージョン
        /// </summary>
        public int MajorVersion { get; set; }

        /// <summary>
        /// マイナーバージョン
        /// </summary>
        public int MinorVersion { get; set; }

        /// <summary>
        /// 64bitバージョン
        /// </summary>
        public bool Is64BitOS { get; set; }

        /// <summary>
        /// サーバOSフラグ
        /// </summary>
        public bool IsServerOs { get; set; }

        /// <summary>
        /// 正式製品名（インベントリ情報に付加する）
        /// </summary>
        public string ProductNameVersion { get; set; }

        /// <summary>
        /// 有効
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        /// 画面表示
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Returns a negative number, zero or a positive number as this record sorts before, level
        /// with or after obj.
        /// </summary>
        public int CompareTo(object obj)
        {
            // obj must be a non-null BzMPDicRegistryManageOsInfo: any other type throws at the
            // cast, and null fails at the member access below.
            BzMPDicRegistryManageOsInfo obj2 = (BzMPDicRegistryManageOsInfo)obj;

            // SortOrder 10 against 20 gives a negative result, so this record comes first whatever
            // the codes are.
            int result = SortOrder.CompareTo(obj2.SortOrder);
            if (result != 0)
            {
                return result;
            }

            // This line runs only when SortOrder is equal. With both at 5, Code 3 against Code 7
            // is negative, so the lower code sorts first.
            return Code.CompareTo(obj2.Code);
        }
    }
}
