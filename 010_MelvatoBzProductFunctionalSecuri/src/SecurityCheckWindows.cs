/*
 * Runs every security diagnosis logic over the collected inventory and builds the result XML. It
 * builds it once in the display culture, and a second time in the tenant's culture when that
 * culture differs. The private CheckExecute creates each logic with the chosen culture and appends
 * the categories that have items in a fixed order. It then sets the totals and collects the
 * products whose automatic update the logics flagged. SetTotalResult stamps the time and inventory
 * identifiers before deriving the overall code and flag, while RecheckExecute re-evaluates only
 * the e-learning category and recomputes the totals without touching those stamps.
 */
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.BzProduct.Process.Agent;
using Melvato.Common;
using Melvato.Util;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
	/// <summary>
	/// 診断機能
	/// </summary>
	public class SecurityCheckWindows : ISecurityCheckController
	{
		/// <summary>
		/// セキュリティ診断の実行
		/// </summary>
		/// <param name="inventryData">収集結果XMLデータ</param>
		/// <param name="alarmDic">アラートレベル-メッセージ参照コード変換辞書</param>
		/// <param name="rstXml">[OUT]診断結果XMLデータ</param>
		/// <param name="rstUploadXml">[OUT]アップロード用診断結果XMLデータ</param>
		/// <param name="autoUpdateAVList">自動更新可能で、コード署名が検証済みの対象セキュリィソフトリスト</param>
		/// <param name="updateProductList">自動更新が必要とされたソフトウェア種別</param>
		public void CheckExecute(InventryXml inventryData, Dictionary<string, int> alarmDic,
			List<BzMPDicAntiVirusInfo> autoUpdateAVList,
			ref List<BlibDataManger.SECURITY_UPDATE_PRODUCT> updateProductList,
			out SecResultXml rstXml, out SecResultXml rstUploadXml)
		{
			rstXml = new SecResultXml();
			rstUploadXml = new SecResultXml();

			// 表示用カルチャを取得
			CultureInfo displayCulture = NcCultureInfo.CurrentCulture;

			// 表示用言語で診断を実行
			CheckExecute(displayCulture, inventryData, alarmDic, autoUpdateAVList, ref updateProductList, out rstXml);

			// アップロード用カルチャを取得（テナントコードで設定された言語）
			CultureInfo uploadCulture = NcCultureInfo.GetTenantCulture();

			// 表示用言語とアップロード用言語の設定が同一の場合、アップロード用XMLデータにコピーして終了
			if (displayCulture.Equals(uploadCulture))
			{
				// When both cultures match, the upload result reuses the display result instead of
				// running the diagnosis a second time.
				rstUploadXml = rstXml;
				return;
			}

			// アップロード用言語で診断を実行
			List<BlibDataManger.SECURITY_UPDATE_PRODUCT> dummyUpdateProductList = null;
			// A null list makes the second run skip the update-product section, so update products
			// are only added by the display-culture run.
			CheckExecute(uploadCulture, inventryData, alarmDic, autoUpdateAVList, ref dummyUpdateProductList, out rstUploadXml);

			// 診断実行日時は表示用データのものに合わせる
			rstUploadXml.Common.ExecTime = rstXml.Common.ExecTime;
		}

		/// <summary>
		/// セキュリティ診断の実行
		/// </summary>
		/// <param name="messageCulture">診断実行時のメッセージ表示用言語</param>
		/// <param name="inventryData">収集結果XMLデータ</param>
		/// <param name="alarmDic">アラートレベル-メッセージ参照コード変換辞書</param>
		/// <param name="rstXml">[OUT]診断結果XMLデータ</param>
		/// <param name="autoUpdateAVList">自動更新可能で、コード署名が検証済みの対象セキュリィソフトリスト</param>
		/// <param name="updateProductList">自動更新が必要とされたソフトウェア種別</param>
		private void CheckExecute(CultureInfo messageCulture, InventryXml inventryData, Dictionary<string, int> alarmDic, List<BzMPDicAntiVirusInfo> autoUpdateAVList, ref List<BlibDataManger.SECURITY_UPDATE_PRODUCT> updateProductList, out SecResultXml rstXml)
		{
			NcLogger.Information(MethodBase.GetCurrentMethod(), "CheckExecute start. Culture={0}", messageCulture.ToString());
			rstXml = new SecResultXml();

			SecPasswordLogic secPasswordLogic = new SecPasswordLogic(alarmDic, messageCulture);
			SecOSLogic secOSLogic = new SecOSLogic(alarmDic, messageCulture);
			SecSoftWare secSoftWare = new SecSoftWare(alarmDic, messageCulture);
			SecAntiVirusLogic secAntiVirus = new SecAntiVirusLogic(alarmDic, messageCulture);
			// The antivirus logic must receive the allowed list before its Execute call below.
			secAntiVirus.autoUpdateAVList = autoUpdateAVList;
			SecEncryptionLogic secEncryptionLogic = new SecEncryptionLogic(alarmDic, messageCulture);
			SecSoftWareWebBrowserLogic secSofeWareWebBrowserLogic = new SecSoftWareWebBrowserLogic(alarmDic, messageCulture);
			SecSoftWareMailerSettingLogic secSoftWareMailerLogic = new SecSoftWareMailerSettingLogic(alarmDic, messageCulture);
			SecElearningLogic secElearningLogic = new SecElearningLogic(alarmDic, messageCulture);
			SecUniversalDiagnosisLogic secUniversalDiagnosis = new SecUniversalDiagnosisLogic(alarmDic, messageCulture);

			//ポリシー情報診断実施
			AddResultData(ref rstXml, secAntiVirus.Execute(inventryData));
			AddResultData(ref rstXml, secPasswordLogic.Execute(inventryData));
			AddResultData(ref rstXml, secOSLogic.Execute(inventryData));
			AddResultData(ref rstXml, secSoftWare.Execute(inventryData));
			AddResultData(ref rstXml, secSofeWareWebBrowserLogic.Execute(inventryData));
			AddResultData(ref rstXml, secSoftWareMailerLogic.Execute(inventryData));
			AddResultData(ref rstXml, secEncryptionLogic.Execute(inventryData));
			AddResultData(ref rstXml, secUniversalDiagnosis.Execute(inventryData));
			// E-learning is diagnosed only when the inventory contains e-learning data.
			if (inventryData.Elearning != null)
			{
				AddResultData(ref rstXml, secElearningLogic.Execute(inventryData));
			}

			//合計結果設定
			SetTotalResult(ref rstXml, inventryData);

			//セキュリティアプリ自動更新設定
			if (updateProductList != null)
			{
				// The UpdateRequired flags are read only after every Execute call above has run,
				// so this block must stay after them.
				if (secAntiVirus.UpdateRequired)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.WIN_ANTI_VIRUS_SOFT);
				}

				if (secOSLogic.UpdateRequired)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.WIN_OS_UPDATE);
				}

				// The ActiveX Flash update is requested only when the OS is older than Windows 8
				// or Windows Server 2012.
				if (secSoftWare.UpdateRequiredAdobeFlashPlayerActiveX && OsInformation.IsWindows8orWindowsServer2012orLater() == false)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.ADOBE_FLASH_PLAYER_ACTIVEX);
				}
				if (secSoftWare.UpdateRequiredAdobeFlashPlayerPluginNpapi)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.ADOBE_FLASH_PLAYER_PLUGIN_NPAPI);
				}
				if (secSoftWare.UpdateRequiredAdobeFlashPlayerPluginPpapi)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.ADOBE_FLASH_PLAYER_PLUGIN_PPAPI);
				}
				if (secSoftWare.UpdateRequiredAdobeReader9)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.ADOBE_READER9);
				}
				if (secSoftWare.UpdateRequiredAdobeReader10)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.ADOBE_READER10);
				}
				if (secSoftWare.UpdateRequiredAdobeReader11)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.ADOBE_READER11);
				}
				if (secSoftWare.UpdateRequiredAdobeReaderDC)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.ADOBE_READER_DC);
				}
				if (secSoftWare.UpdateRequiredAdobeReaderDC64)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.ADOBE_READER_DC_64BIT);
				}
				if (secSoftWare.UpdateRequiredAdobeReaderDCContinuous)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.ADOBE_READER_DC_CONTINUOUS);
				}
				if (secSoftWare.UpdateRequiredAdobeReaderClassic15)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.ADOBE_READER_CLASSIC_15);
				}
				if (secSoftWare.UpdateRequiredAdobeReaderClassic17)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.ADOBE_READER_CLASSIC_17);
				}
				if (secSoftWare.UpdateRequiredAdobeReaderClassic20)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.ADOBE_READER_CLASSIC_20);
				}
				if (secSoftWare.UpdateRequiredJava16)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.JAVA6UPDATE);
				}
				if (secSoftWare.UpdateRequiredJava17)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.JAVA7UPDATE);
				}
				if (secSoftWare.UpdateRequiredJava18)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.JAVA8UPDATE);
				}
				if (secSoftWare.UpdateRequiredJava16_64)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.JAVA6UPDATE_64);
				}
				if (secSoftWare.UpdateRequiredJava17_64)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.JAVA7UPDATE_64);
				}
				if (secSoftWare.UpdateRequiredJava18_64)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.JAVA8UPDATE_64);
				}
				if (secSoftWare.UpdateRequiredJava9_64)
				{
					updateProductList.Add(BlibDataManger.SECURITY_UPDATE_PRODUCT.JAVA9UPDATE_64);
				}
			}
		}

		/// <summary>
		/// 診断結果のカテゴリーをリストに追加
		/// 　診断結果が存在する場合のみ追加
		/// </summary>
		private void AddResultData(ref SecResultXml rstXml, SecCategoryData category)
		{
			// A category with no items is left out, so it adds nothing to the total code or the
			// overall flag.
			if (category.Item.Count > 0)
			{
				rstXml.CategoryList.Add(category);
			}
		}

		/// <summary>
		/// 合計結果の設定
		/// </summary>
		/// <param name="rstXml">診断結果XMLデータ</param>
		/// <param name="inventryXml">収集結果XMLデータ</param>
		public static void SetTotalResult(ref SecResultXml rstXml, InventryXml inventryXml)
		{
			//以下の情報を設定して返却を行えばよい
			//合計結果
			//診断結果フラグ
			//収集情報
			rstXml.Common = new SecResultCommon();
			// The time is taken after all diagnoses; the public CheckExecute copies the display
			// run's time onto the upload result so both match.
			rstXml.Common.ExecTime = DateTime.Now;
			rstXml.Common.PolicyInfoID = inventryXml.CommonInventry.PolicyInfoID;
			rstXml.Common.PolicyVersion = inventryXml.CommonInventry.PolicyVersion;
			rstXml.Common.AgentVersion = inventryXml.CommonInventry.AgentVersion;

			SetTotalResultWithoutInventryXml(ref rstXml);
		}

		/// <summary>
		/// インベントリXMLからの取得以外の情報を使用して合計結果を設定する
		/// </summary>
		/// <param name="rstXml">診断結果XMLデータ</param>
		private static void SetTotalResultWithoutInventryXml(ref SecResultXml rstXml)
		{
			//格納されたデータから番号を調査
			int total = 0;
			// Item codes 1, 3 and 99 give a total of 3. If every code is 99 or there are no items,
			// the total is 0.
			foreach (SecCategoryData category in rstXml.CategoryList)
			{
				foreach (SecItemData item in category.Item)
				{
					//診断不能(99)を除外して診断結果を決定する
					if (item.code != 99 && total < item.code)
					{
						total = item.code;
					}
				}
			}

			//診断結果格納
			rstXml.Common.TotalResult = total;

			//カテゴリの診断結果フラグが１(要注意)が１つでも存在した場合「要注意」とする
			if (rstXml.CategoryList.Exists(p => p.RstFlag == '1'))
			{
				// The overall flag is stored as the string "1" or "0", while category flags are
				// compared as chars.
				rstXml.Common.RstFlag = '1'.ToString();
			}
			//異常がなかった場合、診断結果フラグは０
			else
			{
				rstXml.Common.RstFlag = '0'.ToString();
			}
		}

		/// <summary>
		/// 再診断処理
		/// </summary>
		/// <param name="alarmDic">アラートレベル-メッセージ参照コード変換辞書</param>
		/// <param name="rstXml">再診断対象：診断結果XMLデータ</param>
		public void RecheckExecute(Dictionary<string, int> alarmDic, ref SecResultXml rstXml)
		{
			NcLogger.Information(MethodBase.GetCurrentMethod(), "再診断を実行");

			foreach (var category in rstXml.CategoryList)
			{
				bool ret = false;
				// Only the e-learning category is rechecked; other categories keep their stored
				// results.
				switch (category.id)
				{
					//eラーニング
					case BzSecCommonDefine.TypeCategory.Elearning:
						ret = true;
						// Without items or stored e-learning detail, nothing is rechecked, but ret
						// is still true, so the loop stops at this category.
						if (category.Item.Count <= 0)
						{
							break;
						}
						SecDetailData secDetailData = category.Item[0].detail;
						if (secDetailData == null || secDetailData.Elearning == null)
						{
							break;
						}
						NcLogger.Information(MethodBase.GetCurrentMethod(), "eラーニングの再診断を実行");
						// The recheck always uses the current display culture, whatever culture
						// the stored result was built with.
						var secElearningLogic = new SecElearningLogic(alarmDic, NcCultureInfo.CurrentCulture);
						SecItemData elearningResult = secElearningLogic.CheckElearning(
							secDetailData.Elearning.ElearningCourse);
						// Only the first item is replaced; the new result comes from the stored
						// course data, not from a new inventory.
						category.Item[0] = elearningResult;
						break;
				}

				// The loop ends after the first e-learning category, so any later e-learning
				// category is not rechecked. The totals are then recomputed, and the time and
				// policy identifiers are kept.
				if (ret == true)
				{
					break;
				}
			}

			//合計結果設定
			SetTotalResultWithoutInventryXml(ref rstXml);
		}

	}
}
