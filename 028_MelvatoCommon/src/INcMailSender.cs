/*
 * Declares the mail-sending contract: every member sends from a named template or sends a test
 * mail, returns success as a bool and reports an error code through out errorNo. The overloads
 * differ in where recipients come from (the caller's list or the template) and whether body and
 * subject placeholders are replaced. They also differ in synchronous or asynchronous sending and
 * whether per-address results are returned through a ref list. The general Send overload takes all
 * of these choices as parameters, including the asyncFlag and logFlag switches.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// メール送信インターフェース
	/// </summary>
	public interface INcMailSender {
        /// <summary>メールテンプレートをで送信する。非同期送信</summary>
        /// <param name="templateKey">送信メール情報テンプレート対応キー名</param>
        /// <param name="toMailAddressList">送信先メールアドレス</param>
        /// <param name="bodyValueDic">送信メールBODY情報置き換えデータ(Key:置き換え対象文字列, Value:置き換え文字列)</param>
        /// <param name="subjectValueDic">送信メールSubject情報置き換えデータ(Key:置き換え対象文字列, Value:置き換え文字列)</param>
        /// <param name="errorNo">エラーコード</param>
        /// <returns>送信成功かどうか</returns>
        bool AsyncSend(string templateKey, List<string> toMailAddressList, Dictionary<string, string> bodyValueDic, Dictionary<string, string> subjectValueDic, out int errorNo);
        
        /// <summary>メールテンプレートをで送信する。非同期送信 送信先メールアドレスはテンプレート内から取得する</summary>
        /// <param name="templateKey">送信メール情報テンプレート対応キー名</param>
        /// <param name="bodyValueDic">送信メールBODY情報置き換えデータ(Key:置き換え対象文字列, Value:置き換え文字列)</param>
        /// <param name="subjectValueDic">送信メールSubject情報置き換えデータ(Key:置き換え対象文字列, Value:置き換え文字列)</param>
        /// <param name="errorNo">エラーコード</param>
        /// <returns>送信成功かどうか</returns>
        bool AsyncSend(string templateKey, Dictionary<string, string> bodyValueDic, Dictionary<string, string> subjectValueDic, out int errorNo);
        
        /// <summary>メールテンプレートをで送信する。(同期) ＋送信結果（メールアドレス＋送信成功可否 例：user1@example.com,true）戻り値extra</summary>
        /// <param name="templateKey">送信メール情報テンプレート対応キー名</param>
        /// <param name="toMailAddressList">送信先メールアドレスのリスト</param>
        /// <param name="bodyValueDic">送信メールBODY情報置き換えデータ(Key:置き換え対象文字列, Value:置き換え文字列)</param>
        /// <param name="subjectValueDic">送信メールSubject情報置き換えデータ(Key:置き換え対象文字列, Value:置き換え文字列)</param>
        #pragma warning disable 1591
        bool AsyncSend(string templateKey, List<string> toMailAddressList, Dictionary<string, string> bodyValueDic, Dictionary<string, string> subjectValueDic, out int errorNo, ref IList<string> sendResultList);

        /// <summary>メールテンプレートをで送信する。 送信先メールアドレスはテンプレート内から取得する  非同期 同期</summary>
        /// <param name="templateKey">送信メール情報テンプレート対応キー名</param>
        /// <param name="errorNo">エラーコード</param>
        /// <returns>送信成功かどうか</returns>
        bool AsyncSend(string templateKey, out int errorNo);

        //メールテンプレート　置き換えなし
        bool AsyncSend(string templateKey, List<string> toMailAddressList, out int errorNo);

        //テンプレート取得、BODY置換
        bool AsyncSend(string templateKey, List<string> toMailAddressList, Dictionary<string, string> bodyValueDic, out int errorNo);

        //メールテンプレート　置き換え付き(同期)
        bool Send(string templateKey, List<string> toMailAddressList, Dictionary<string, string> bodyValueDic, out int errorNo);

        //テンプレート取得、Subject置換
        bool Send(string templateKey, List<string> toMailAddressList, Dictionary<string, string> bodyValueDic, Dictionary<string, string> subjectValueDic, out int errorNo);

        // 汎用送信メソッド
        bool Send(string templateKey, List<string> toMailAddressList, out int errorNo, ref IList<string> sendResultList,
            bool logFlag, Dictionary<string, string> bodyValueDic, Dictionary<string, string> subjectValueDic, bool asyncFlag);
#pragma warning restore 1591
        //同期
        //送信先メールアドレスはテンプレート内から取得する(同期)
        bool Send(string templateKey, out int errorNo);

        //メールテンプレート　置き換えなし(同期)
        bool Send(string templateKey, List<string> toMailAddressList, out int errorNo);        

        /// <summary>
        /// TestSend takes only recipients, with no template key or replacement data. Like the other
        /// members, it reports the outcome both as the bool and through errorNo.
        /// </summary>
        bool TestSend(List<string> toMailAddressList, out int errorNo);
        
#pragma warning disable 1591
        /// <summary>
        /// This overload also receives an SmtpConfigData from the caller alongside the recipients.
        /// </summary>
        bool TestSend(List<string> toMailAddressList, out int errorNo, SmtpConfigData configData);
#pragma warning restore 1591
    }
}
