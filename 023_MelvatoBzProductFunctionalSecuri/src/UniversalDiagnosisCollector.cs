/*
 * Builds the generic-diagnosis section of an inventory XML from up to ten numbered policy slots.
 * AppendSecurityStatus checks each condition of a valid slot as a file or registry check and sets
 * an outcome message ID. AppendNotLogonError adds the same slots marked failed with a
 * caller-supplied message ID and checks nothing. Both methods create xml.UniversalDiagnosis when
 * the first item is added and load the agent title file at that moment. GetTitle then prefers
 * titles from that file over policy titles.
 */
namespace Melvato.BzProduct.Functional.SecurityCheck.UniversalDiagnosis
{
  using System;
  using System.Collections.Generic;
  using System.Reflection;
  using Melvato.BzProduct.Common;
  using Melvato.BzProduct.Functional.SecurityCheck.Common;
  using Melvato.BzProduct.Functional.SecurityCheck.Exceptions;
  using Melvato.BzProduct.Functional.SecurityCheck.Xml;
  using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
  using Melvato.Common;

  public class UniversalDiagnosisCollector : AbstractSecurityCollector, ISecurityCollector
  {
    // 汎用診断項目の情報を取得し、インベントリXMLに書き込みます
    public void AppendSecurityStatus(SecurityCollectCondition condition, InventryXml xml, IRemoteSecurityCollector remoteSecurityCollector)
    {
      var objMethod = MethodBase.GetCurrentMethod();

      BzAgUniversalDiagnosisXml agUniversalDiagnosisXml = null;

      // Slots run from 1 to 10 inclusive, and the slot number serves both as the policy key suffix
      // and as item.Index.
      for (var i = 1; i <= 10; i++)
      {
        if (BzManagePolicy.IsValid($"SE_UD_SUD_UniversalDiagnosis{i}"))
        {
          List<BzMPDicUniversalDiagnosis> list = BzManagePolicy.GetUniversalDiagnosisList(i);
          if (list.Count != 0)
          {
            //有効
            NcLogger.Trace(objMethod, "汎用項目{0}は有効", i);

            // Only the first policy entry of a slot is diagnosed, and any further entries are
            // ignored.
            BzMPDicUniversalDiagnosis obj = list[0];
            // A valid slot whose entry has no conditions only logs a warning and adds no item to
            // the XML.
            if (obj.ConditionList.Count == 0)
            {
              NcLogger.Warning(objMethod, "汎用項目{0}が有効なのに条件が0件", i);
            }
            else
            {
              // If the XML already has a section on entry, the title file is never loaded here, so
              // every title falls back to the policy title.
              if (xml.UniversalDiagnosis == null)
              {
                //first item
                xml.UniversalDiagnosis = new UniversalDiagnosis();
                xml.UniversalDiagnosis.Version = this.GetModuleVersion();

                agUniversalDiagnosisXml = UniversalDiagnosisXmlManager.LoadFile();
              }

              var item = new UniversalDiagnosisItem();
              item.Index = i;
              item.Title = this.GetTitle(agUniversalDiagnosisXml, i, obj.Title);

              try
              {
                // j serves only to print a 1-based condition number in the log.
                int j = 0;
                bool foundFile = false;

                foreach (BzMPDicUniversalDiagnosisCondition condition2 in obj.ConditionList)
                {
                  NcLogger.Information(objMethod, "汎用項目{0}、条件{1}の診断", i, j + 1);

                  UniversalDiagnosisDetail detail;
                  // ItemType 1 is checked as a file, using the policy entry's time zone, and 2 as
                  // a registry value. Any other value throws into the catch below, so the whole
                  // item is recorded as failed.
                  if (condition2.ItemType == 1)
                  {
                     detail = this.CheckFileInfo(condition2, obj.TimeZone);
                  }
                  else if (condition2.ItemType == 2)
                  {
                     detail = this.CheckRegistryInfo(condition2);
                  }
                  else
                  {
                    throw new SecurityCollectException($"ポリシーのITemTypeが不正：{condition2.ItemType}");
                  }

                  item.DetailList.Add(detail);

                  // Conditions are OR-ed: one satisfied condition makes the item installed
                  // (SEC-3400), yet later conditions still run and add details. Example: file
                  // present with an unmet condition plus registry key missing gives SEC-3401, and
                  // both missing gives SEC-3402.
                  if (detail.Installed)
                  {
                    item.Installed = true;
                    item.MessageId = "SEC-3400";
                  }
                  else if (detail.FileExists || detail.RegExists)
                  {
                    foundFile = true;
                  }

                  j++;
                }

                if (!item.Installed)
                {
                  if (foundFile)
                  {
                    //見つかるが、条件を満たさないので未導入
                    item.MessageId = "SEC-3401";
                  }
                  else
                  {
                    item.MessageId = "SEC-3402";
                  }
                }

                // Result means the collection itself succeeded, whether or not the item is
                // installed.
                item.Result = true;
              }
              catch (Exception e)
              {
                // Details added before the exception stay in DetailList, and the failed item is
                // still appended below.
                NcLogger.WriteException("汎用診断項目収集中にエラー発生", e);

                item.Result = false;
                item.MessageId = "SEC-1005";
              }

              xml.UniversalDiagnosis.ItemList.Add(item);
            }
          }
        }
      }
    }

    // リモートアクセスエージェントの未ログオンエラーインベントリXMLにエラーを記入する
    public void AppendNotLogonError(InventryXml xml, string messageId)
    {
      var objMethod = MethodBase.GetCurrentMethod();

      BzAgUniversalDiagnosisXml agUniversalDiagnosisXml = null;

      for (var i = 1; i <= 10; i++)
      {
        if (BzManagePolicy.IsValid($"SE_UD_SUD_UniversalDiagnosis{i}"))
        {
          // Unlike AppendSecurityStatus, this adds an item even when the slot's entry has no
          // conditions.
          NcLogger.Information(objMethod, "汎用項目{0}：未ログオン", i);

          List<BzMPDicUniversalDiagnosis> list = BzManagePolicy.GetUniversalDiagnosisList(i);
          if (list.Count != 0)
          {
            BzMPDicUniversalDiagnosis obj = list[0];

            if (xml.UniversalDiagnosis == null)
            {
              //first item
              xml.UniversalDiagnosis = new UniversalDiagnosis();
              xml.UniversalDiagnosis.Version = this.GetModuleVersion();

              agUniversalDiagnosisXml = UniversalDiagnosisXmlManager.LoadFile();
            }

            var item = new UniversalDiagnosisItem();
            item.Index = i;
            item.Title = this.GetTitle(agUniversalDiagnosisXml, i, obj.Title);

            item.Result = false;
            item.MessageId = messageId;

            xml.UniversalDiagnosis.ItemList.Add(item);
          }
        }
      }
    }

    private UniversalDiagnosisDetail CheckFileInfo(BzMPDicUniversalDiagnosisCondition condition, string timezone)
    {
      UniversalDiagnosisFileResult ret = UniversalDiagnosisLogic.CheckFileInfo(condition, timezone);

      var detail = new UniversalDiagnosisDetail();
      detail.Installed = ret.Result;
      detail.FileExists = ret.FileExists;
      detail.FileVersion = ret.FileVersion;
      // Without a timestamp, FileLastUpdate keeps the default of UniversalDiagnosisDetail.
      if (ret.FileLastUpdate.HasValue)
      {
        detail.FileLastUpdate = ret.FileLastUpdate.Value;
      }

      return detail;
    }

    private UniversalDiagnosisDetail CheckRegistryInfo(BzMPDicUniversalDiagnosisCondition condition)
    {
      UniversalDiagnosisRegistryResult ret = UniversalDiagnosisLogic.CheckRegistryInfo(condition);

      // Registry details leave the file fields at their defaults, just as file details leave the
      // registry fields unset.
      return new UniversalDiagnosisDetail()
      {
        Installed = ret.Result,
        RegExists = ret.RegExists,
        RegValue32 = ret.RegValue32,
        RegValue64 = ret.RegValue64,
      };
    }

    //Titleを取得
    private string GetTitle(BzAgUniversalDiagnosisXml xml, int index, string policyTitle)
    {
      if (xml != null)
      {
        // The first entry with the same index and a non-empty title wins. A null file or no match
        // returns the policy title.
        foreach (BzAgUniversalDiagnosisXmlItem item in xml.ItemList)
        {
          if ((item.Index == index) && (!string.IsNullOrEmpty(item.Title)))
          {
            return item.Title;
          }
        }
      }

      return policyTitle;
    }
  }
}
