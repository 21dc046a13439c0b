/*
 * Holds one record made of a code, a KB article ID string, an explanation and a valid flag; its
 * members and constants have the same names and shape as BzMPDicWsusExcKnowledge.
 */
namespace Melvato.BzProduct.Common
{
    public class BzMPDicWsusIdsKnowledge
    {
        /// <summary>
        /// Each constant equals the name of the property it stands for.
        /// </summary>
        public const string CODE = "Code";
        public const string KBARTICLEID = "KBArticleID";
        public const string EXPLANATION = "Explanation";
        public const string VALID = "Valid";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicWsusIdsKnowledge()
        {
        }

        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public BzMPDicWsusIdsKnowledge(int code, string kbArticleID, string explanation, bool valid)
        {
            // No validation: null or empty strings are stored as passed.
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
