/*
 * Holds one record made of a code, a category, a severity string, an explanation and a valid flag,
 * with string constants spelling the name of each property.
 */
namespace Melvato.BzProduct.Common
{
    public class BzMPDicWsusExcCategory
    {
        /// <summary>
        /// Each constant's value equals its property name, for example MSRCSEVERITY is
        /// MsrcSeverity; nothing keeps them in step if a property is renamed.
        /// </summary>
        public const string CODE = "Code";
        public const string CATEGORY = "Category";
        public const string MSRCSEVERITY = "MsrcSeverity";
        public const string EXPLANATION = "Explanation";
        public const string VALID = "Valid";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicWsusExcCategory()
        {
        }

        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public BzMPDicWsusExcCategory(int code, string category, string msrcSeverity, string explanation, bool valid)
        {
            // All five values are stored as given; category and severity are free strings, not
            // checked against any list of allowed values.
            Code = code;
            Category = category;
            MsrcSeverity = msrcSeverity;
            Explanation = explanation;
            Valid = valid;
        }

        /// <summary>
        /// コード
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 対象カテゴリ
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// 深刻度
        /// </summary>
        public string MsrcSeverity { get; set; }

        /// <summary>
        /// 説明
        /// </summary>
        public string Explanation { get; set; }

        /// <summary>
        /// 有効
        /// </summary>
        public bool Valid { get; set; }
    }
}
