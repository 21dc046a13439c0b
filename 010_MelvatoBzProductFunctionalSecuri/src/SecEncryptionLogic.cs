/*
 * Grades the encryption section of an inventory into one result item, unless policy excludes this
 * machine. Execute reads the exclusion list from policy and passes it, together with the
 * Encryption node, to CheckEncryption. CheckEncryption uses the collector's MessageId itself as
 * the result code and the first detail message as information.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    ///     暗号化対策診断
    /// </summary>
    internal class SecEncryptionLogic : BfSecurityCheckLogic
    {
        public SecEncryptionLogic(Dictionary<string, int> alarmDic)
            : base(alarmDic)
        {
        }

        public SecEncryptionLogic(Dictionary<string, int> alarmDic, CultureInfo messageCulture)
            : base(alarmDic, messageCulture)
        {
        }

        /// <summary>
        ///     暗号化対策診断の実行
        /// </summary>
        /// <param name="data"></param>
        /// <returns>暗号化対策診断結果</returns>
        public SecCategoryData Execute(InventryXml data)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "暗号化対策診断 開始");
            var catData = new SecCategoryData(BzSecCommonDefine.TypeCategory.Encryption);

            try
            {
                // The exclusion list is fetched before the policy key is checked, so a failure
                // here flags the category even when the check is off.
                var execDictionary = BzManagePolicy.GetUserDicSecurityExecMachine();

                if (BzManagePolicy.IsValid("SE_EN_ENC_Encryption"))
                {
                    catData.Item.Add(CheckEncryption(data.Encryption, execDictionary));
                }

                if (catData.Item.Exists(p => p.resultcode == "SEC-1007"))
                {
                    catData.RstFlag = '1';
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(e);
                catData.RstFlag = '1';
            }

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "暗号化対策診断 終了");
            return catData;
        }

        private SecItemData CheckEncryption(Encryption inv, List<BzMPDicSecurityExecMachine> exeList)
        {
            // 診断除外設定への該当有無確認
            string assetNo = BzEnvironment.GetMyAssetNo();
            // Matches this machine's asset number against the list; this runs before the try, so
            // an exception from the lookup reaches Execute's catch and no item is added.
            var exeMachine = exeList.Find(p => p.AssetNo == assetNo);
            // Exclusion needs both a matching entry and ExecEncryptionCheck set to true; the
            // excluded item is returned without reading inv.
            if (exeMachine != null && exeMachine.ExecEncryptionCheck)
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), $"診断除外設定端末に該当するため、暗号化対策の診断を行わない。資産管理番号：{assetNo}");
                return GetItemExecMachine("SEC-6190", "暗号化対策", "");
            }

            try
            {
                //-------------------------------
                // コレクトエラー時
                //-------------------------------
                if (!inv.Result)
                {
                    // A failed collection returns a collect-error item keyed by the collector's
                    // message id.
                    return GetItemCollectError("SEC-6190", "暗号化対策", inv.MessageId);
                }

                //-------------------------------
                // コレクト結果判定
                //-------------------------------

                var itemData = new SecItemData();

                itemData.title_code = "SEC-6190";
                itemData.title_name = GetMessage("SEC-6190");

                //コレクト結果コードを判定に使用する
                itemData.resultcode = inv.MessageId;

                //------------------
                // 返却値
                //------------------    
                itemData.code = GetCode(
                    itemData.resultcode,
                    BzManagePolicy.GetAlert("SE_EN_ENC_Encryption"));
                // The explanation is looked up by the collector's code, so the shown text and
                // alarm level follow whatever MessageId the collector reported.
                itemData.explanation = GetMessage(itemData.resultcode);
                // Only the first detail message is shown; with none, information is left unset.
                if (inv.DetailMessageList.Count > 0)
                {
                    itemData.information = inv.DetailMessageList[0];
                }
                return itemData;


            }
            catch (Exception e)
            {
                NcLogger.Error(e);
                return GetItemExceptionError("SEC-6190", "暗号化対策");
            }
        }
    }
}
