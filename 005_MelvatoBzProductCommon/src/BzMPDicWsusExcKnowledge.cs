/*
 * Holds one record made of a code, a KB article ID kept as a string, an explanation and a valid
 * flag, with constants naming each property.
 */
namespace Melvato.BzProduct.Common
{
    public class BzMPDicWsusExcKnowledge
    {
        /// <summary>
        /// Constant values match the property names exactly, with the same capitalisation, for
        /// example KBArticleID.
        /// </summary>
        public const string CODE = "Code";
        public const string KBARTICLEID = "KBArticleID";
        public const string EXPLANATION = "Explanation";
        public const string VALID = "Valid";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicWsusExcKnowledge()
        {
        }

        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public BzMPDicWsusExcKnowledge(int code, string kbArticleID, string explanation, bool valid)
        {
            // Stores all four values unchecked; because KBArticleID is a string, any prefix or
            // leading zeros are kept exactly as passed.
            Code = code;
            KBArticleID = kbArticleID;
            Explanation = explanation;
            Valid = valid;
        }


        /// <summary>
        /// コード
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// KBナンバー
        /// </summary>
        public string KBArticleID { get; set; }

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
