/*
 * Turns the collected generic diagnosis items into one result category, with one result item per
 * collected item. Execute walks the items, takes each message id as the result code, and derives
 * the alarm code from the policy or from the alert lookup. For items marked as results,
 * SetPolicyAndInformation joins the policy's registry conditions and the collected registry values
 * into slash-separated text, and CreatePolicyValue formats each condition by its judge number. An
 * exception in one item replaces only that item's result with an error code, and the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Exceptions;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
	/// <summary>
	/// 汎用項目ロジッククラス
	/// </summary>
	internal class SecUniversalDiagnosisLogic : BfSecurityCheckLogic
	{
		/// <summary>
		/// レジストリの値がない場合に利用する値
		/// </summary>
		private const string VALUE_EMPTY = " ";

		/// <summary>
		/// レジストリの値の表示で利用する区切り文字
		/// </summary>
		private const string SEPARATER = "/";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SecUniversalDiagnosisLogic(Dictionary<string, int> alarmDic)
			: base(alarmDic)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SecUniversalDiagnosisLogic(Dictionary<string, int> alarmDic, System.Globalization.CultureInfo messageCulture)
			: base(alarmDic, messageCulture)
		{
		}

		/// <summary>
		/// 診断処理
		/// </summary>
		/// <param name="data">ポリシー情報診断データ</param>
		public SecCategoryData Execute(InventryXml data)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod(), "汎用項目診断 開始");
			// 戻り値変数 初期化
			SecCategoryData category = new SecCategoryData(BzSecCommonDefine.TypeCategory.UniversalDiagnosis);

			// 取得結果が存在する場合のみ実施
			if (data.UniversalDiagnosis == null)
			{
				// With no generic diagnosis data the category has no items, so AddResultData in
				// SecurityCheckWindows leaves it out of the result.
				return category;
			}

			// 各ポリシー情報の診断
			foreach (UniversalDiagnosisItem collectItem in data.UniversalDiagnosis.ItemList)
			{
				// 診断結果 初期化
				SecItemData item = new SecItemData();
				// Index 3 gives "UD-3"; the same index selects the policy entry and builds the
				// alert reference code.
				item.title_code = string.Format("UD-{0}", collectItem.Index);
				item.title_name = collectItem.Title;

				// The policy lookup by index, its [0] element, the condition list indexing and
				// CreatePolicyValue can all throw here; the catch keeps one item from failing the
				// whole category.
				try
				{
					// 診断結果,診断結果コード,説明 格納
					item.resultcode = collectItem.MessageId;
					item.explanation = GetMessage(item.resultcode);

					// ポリシー情報取得
					BzMPDicUniversalDiagnosis policy = BzManagePolicy.GetUniversalDiagnosisList(collectItem.Index)[ 0 ];

					// 取得チェックの場合はポリシーのアラートレベルを設定する
					if (collectItem.MessageId == "SEC-3402")
					{
						// For "SEC-3402" the alert lookup is skipped and the policy's own alarm
						// level becomes the code.
						item.code = policy.AlarmLevel;
					}
					else
					{
						// 汎用項目参照コード ＋ Index から汎用項目参照コード生成
						string referenceCode = string.Format("SE_UD_SUD_UniversalDiagnosis{0}", collectItem.Index);

						// アラート取得
						int mprAlart = BzManagePolicy.GetAlert(referenceCode);

						// 診断結果コード ＋ アラートレベルから結果コード変換メソッドを呼出
						item.code = GetCode(item.resultcode, mprAlart);
					}

					// 診断結果アラートの場合のみポリシー情報と取得値の設定を行う
					if (collectItem.Result)
					{
						// ポリシー情報と取得値の設定
						SetPolicyAndInformation(item, collectItem, policy);
					}
				}
				catch (Exception ex)
				{
					// The item is still added below with an error result, so a failing item stays
					// visible in the category.
					NcLogger.WriteException(string.Format("index={0}で例外が発生", collectItem.Index), ex);
					item.resultcode = "SEC-1007";
					item.code = GetCode(item.resultcode, 99);
					item.explanation = GetMessage(item.resultcode);
				}

				category.Item.Add(item);
			}

			NcLogger.Trace(MethodBase.GetCurrentMethod(), "汎用項目診断 終了");
			return category;
		}

		/// <summary>
		/// ポリシー情報と取得値の設定
		/// </summary>
		/// <param name="item">診断結果詳細</param>
		/// <param name="collectItem">取得結果詳細</param>
		/// <param name="policy">ポリシー情報詳細</param>
		private void SetPolicyAndInformation(SecItemData item,
			UniversalDiagnosisItem collectItem, BzMPDicUniversalDiagnosis policy)
		{
			var policyList = new List<string>();
			var valueList = new List<string>();

			// Collected details and policy conditions are matched by position i, so a condition
			// list shorter than the detail list throws, and Execute turns that into the error
			// result.
			for (int i = 0; i < collectItem.DetailList.Count; i++)
			{
				// ポリシー情報のレジストリ条件
				BzMPDicUniversalDiagnosisCondition condition = policy.ConditionList[ i ];

				// レジストリチェック(項目種別2)でない、またはレジストリ条件が存在しない場合は、処理なし
				if (condition.ItemType != 2
					|| string.IsNullOrEmpty(condition.RegData))
				{
					// A skipped condition adds to neither list, which keeps policy texts and
					// values paired in the same order.
					continue;
				}

				// ポリシー情報の作成
				policyList.Add(CreatePolicyValue(condition));

				// 取得情報のレジストリ情報
				UniversalDiagnosisDetail collectDetail = collectItem.DetailList[i];

				// 取得値の作成
				string value = VALUE_EMPTY;
				// The value falls back to " " when the key is missing or both 32- and 64-bit
				// values are empty.
				if (collectDetail.RegExists)
				{
					// 64ビットレジストリの値が存在する
					if (string.IsNullOrEmpty(collectDetail.RegValue64) == false)
					{
						// 32ビットレジストリの値が存在し、64ビットレジストリの値と違う場合
						if (string.IsNullOrEmpty(collectDetail.RegValue32) == false
							&& collectDetail.RegValue64 != collectDetail.RegValue32)
						{
							// A 64-bit value "1" and a 32-bit value "0" show as "1[0]"; equal
							// values show once.
							value = string.Format("{0}[{1}]", collectDetail.RegValue64, collectDetail.RegValue32);
						}
						// 64ビットレジストリの値が存在する場合
						else
						{
							value = collectDetail.RegValue64;
						}
					}
					// 64ビットレジストリの値が存在しない場合
					else if (string.IsNullOrEmpty(collectDetail.RegValue32) == false)
					{
						value = collectDetail.RegValue32;
					}
				}
				// レジストリキーが存在しない
				else
				{
					value = VALUE_EMPTY;
				}
				valueList.Add(value);
			}

			// ポリシー情報が空の場合は、診断結果詳細に設定しない。
			if (policyList.Count > 0)
			{
				// Two kept conditions give text such as "A/B", and their values are joined the
				// same way.
				item.policy = string.Join(SEPARATER, policyList.ToArray());
				if (valueList.Count > 0)
				{
					item.information = string.Join(SEPARATER, valueList.ToArray());
				}
			}
		}

		/// <summary>
		/// ポリシー情報文字列の作成
		/// </summary>
		private string CreatePolicyValue(BzMPDicUniversalDiagnosisCondition condition)
		{
			// Judge 1 shows the registry data as it is, and judges 2 to 5 wrap it in messages
			// SEC-6540 to SEC-6543. Any other judge throws, which Execute records as error
			// SEC-1007 for the item.
			switch (condition.RegJudge)
			{
				case 1:
					return condition.RegData;

				case 2:
					return NcMessage.GetMessage("SEC-6540", condition.RegData);

				case 3:
					return NcMessage.GetMessage("SEC-6541", condition.RegData);

				case 4:
					return NcMessage.GetMessage("SEC-6542", condition.RegData);

				case 5:
					return NcMessage.GetMessage("SEC-6543", condition.RegData);

				default:
					throw new SecurityCollectException(string.Format("ポリシーのレジストリ条件が不正：{0}", condition.RegJudge));
			}
		}

	}
}
