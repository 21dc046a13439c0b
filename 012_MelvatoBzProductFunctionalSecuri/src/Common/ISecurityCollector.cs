using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// 収集対象クラスのインターフェースです。
    /// </summary>
    public interface ISecurityCollector
    {
        //-------------------------------------------------------------------------
        #region メソッド

        /// <summary>
        /// インベントリ情報への設定を行います。
        /// </summary>
        /// <param name="condition">収集対象となる依存関係情報</param>
        /// <param name="xml">インベントリ情報を表すXMLオブジェクト</param>
        /// <param name="remoteSecurityCollecter">
        /// バックグラウンド内で、セキュリティチェックのインスタンスを操作するために利用する。
        /// nullの場合、バックグラウンドから呼び出されたわけではないので、何もしない。
        /// </param>
        void AppendSecurityStatus(SecurityCollectCondition condition, InventryXml xml, IRemoteSecurityCollector remoteSecurityCollecter);

        /// <summary>
        /// インベントリ情報にエラー情報を追加します。
        /// </summary>
        /// <param name="xml">インベントリ情報を表すXMLオブジェクト</param>
        /// <param name="messageId">メッセージID</param>
        void AppendNotLogonError(InventryXml xml, string messageId);

        #endregion
    }
}
