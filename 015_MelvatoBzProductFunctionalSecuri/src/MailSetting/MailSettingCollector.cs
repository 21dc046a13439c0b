/*
 * Entry point for the mail part of the security check. AppendSecurityStatus first consults the
 * SE_SW_MAI_Mail policy. Only when that policy is valid does it stamp the module version and hand
 * collection to DefaultMailCollector.GetMailInfo, marking the result as failed if that call
 * returns false. AppendNotLogonError instead replaces the whole MailerSetting with a failed result
 * carrying the given message id.
 */
using Melvato.BzProduct.Functional.SecurityCheck;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using System.Reflection;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.MailSetting
{
    /// <summary>
    /// メール設定収集クラスです。<br/>
    /// </summary>
    public class MailSettingCollector : AbstractSecurityCollector, ISecurityCollector
    {
        /// <summary>
        /// セキュリティ状態チェックを行います。
        /// 実際の収集を行う内部メソッドに実行させます。
        /// </summary>
        /// <param name="condition">パラメータ</param>
        /// <param name="xml">インベントリXMLオブジェクト</param>
        /// <param name="remoteSecurityCollector">リモートで動作する情報収集クラスのインスタンス</param>
        public void AppendSecurityStatus(SecurityCollectCondition condition, InventryXml xml,
            IRemoteSecurityCollector remoteSecurityCollector)
        {
            var mb = MethodInfo.GetCurrentMethod();

            //  開始ログの記録
            NcLogger.Trace(mb, "AppendSecurityStatus start");

            // ポリシーによって判定(SW_MAI_Mail)
            if (!BzManagePolicy.GetPolicyValueAsBool("SE_SW_MAI_Mail", "Valid"))
            {
                NcLogger.Information(mb, "SW_MAI_Mailは無効");
                return;
            }


            // Writes straight into xml.MailerSetting, so the caller must supply an inventory whose
            // MailerSetting is already set.
            xml.MailerSetting.Version = GetModuleVersion();

            var defaultMailCollector = new DefaultMailCollector();

            if (!defaultMailCollector.GetMailInfo(xml, condition.LogonUser))
            {
                // Only failure is recorded here; on success Result and MessageId are not touched
                // by this method.
                xml.MailerSetting.Result = false;
                //SEC-1005 デフォルトのメーラー設定を使用する際勝手に並行して作成したため、メイラーを使用していなかったという誤りにつながった
                // 今回の修正に伴い、UIとしてメーラーの利用状況の確認はメーラーの情報収集が完了したか、を返さない事とした。
                //下記のSEC-1005はデバックの為に用いる想定
                xml.MailerSetting.MessageId = "SEC-1005";
            }



            //  終了ログの記録
            NcLogger.Trace(mb, "AppendSecurityStatus end");
        }

        /// <summary>
        /// セキュリティ状態取得できなかったエラーを出力します。
        /// </summary>
        /// <param name="xml">インベントリXMLオブジェクト</param>
        /// <param name="messageId">エラーメッセージID</param>
        public void AppendNotLogonError(InventryXml xml, string messageId)
        {
            var mb = MethodInfo.GetCurrentMethod();

            // A fresh object discards any mailer values collected earlier on this inventory.
            var setting = new MailerSetting();
            setting.Result = false;
            setting.MessageId = messageId;

            xml.MailerSetting = setting;

            //  ログの記録
            NcLogger.Trace(mb, "AppendNotLogonError");
        }
    }
}
