/*
 * Loads registry search rules from an XML file in the temp directory, keys them by rule ID and
 * passes them to RegCollectorHandler.CollectRegData to fill the caller's list.
 * WriteFileRegistryInfoData then writes that list as a UTF-8 CSV named after the device ID. A rule
 * whose RuleId is "Exist" is not collected; its RegKey becomes the check flag stored in the marker
 * row. Failures in loading, collecting or file IO are logged instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Windows.Forms;


using Melvato.Common;
using Melvato.Util;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Upload;

// Melvato.BzProduct.Functional.UseInformationCollector
namespace Melvato.BzProduct.Functional.UseInformationCollector {
	/// <summary>
	/// レジストリ情報の取得・ファイル出力を行うメソッド群
	/// </summary>

  public static class UiRegistryCollector {
    // レジストリ情報取得ルールファイル名
    private const string CONFIG_FILE_NAME = "BzRegSearchInfo.xml";

    // レジストリ探索情報辞書
    public static Dictionary<string, RegSearchInfo> _regSearchDictionary;

    #region レジストリ監視
    public static void CollectRegistryInfo(List<UiRegistryInfoData> arrayRegistryInfoList) {
      var method = System.Reflection.MethodInfo.GetCurrentMethod();
      Melvato.Common.NcLogger.Trace(method, "レジストリ情報取得処理開始");
      // Stays "1" when the rule file fails to load or holds no "Exist" rule.
      string checkFlag = "1";

      BzRegSearchInfoXml regSearchXml;
			bool is_ok = LoadRegSearchInfoFile(out regSearchXml);

      // Created even when loading fails, so collection still runs and the list then gets only the
      // marker row.
      _regSearchDictionary = new Dictionary<string, RegSearchInfo>();

      if (!is_ok)
      {
        NcLogger.Information(method, "レジストリ情報取得ルールファイルの情報取得処理に失敗しました。");
      }
      else
      {
        if (regSearchXml.SearchInfoList != null)
        {
          foreach (RegSearchInfo regSearchData in regSearchXml.SearchInfoList)
          {
            try
            {
              // If several "Exist" rules appear, the last one's RegKey is used.
              if (regSearchData.RuleId == "Exist")
              {
                checkFlag = regSearchData.RegKey;
                continue;
              }
              // A duplicate RuleId makes Add throw. The catch below logs it, keeps the first rule
              // with that ID and goes on with the rest.
              _regSearchDictionary.Add(regSearchData.RuleId, regSearchData);
            }
            catch (Exception e)
            {
              NcLogger.Error(method, "レジストリ探索情報を辞書に追加する際にエラーが発生しましたが処理は続行します。ルールID:{0}, エラー内容:{1}", regSearchData.RuleId, e.Message);
            }
          }
        }
      }
      // レジストリ情報の取得
      int hardwareInfoNo = 1;
      try {
        // If collection throws, for example on an unknown root key name, rows already appended
        // stay in the list.
        hardwareInfoNo = RegCollectorHandler.CollectRegData(arrayRegistryInfoList, hardwareInfoNo, _regSearchDictionary, checkFlag);
      } catch (Exception e) {
        NcLogger.Error(method, "レジストリ情報の取得処理に失敗しました({0})。", e.Message);
        NcLogger.WriteException(e);
      }
      NcLogger.Trace(method, "レジストリ情報取得処理終了");
      return;
    }

    /// <summary>
    /// レジストリ情報－ファイル出力
    /// </summary>
    /// <param name="arrayRegistryInfoList">出力用格納リスト</param>
    /// <returns>true:出力成功 / false:出力失敗</returns>
    public static bool WriteFileRegistryInfoData(List<UiRegistryInfoData> arrayRegistryInfoList, string offlineOutpuPath) {
      var method = System.Reflection.MethodInfo.GetCurrentMethod();
      NcLogger.Information(method, "レジストリ情報－ファイル出力処理開始");

      string deviceID = BzEnvironment.GetMyDeviceID();
      string csvOutputDirPath = NcEnvironment.ProgramDataDirectoryPathName + "\\Pref\\Registry";
      // 基本は ProgramData 配下の Pref\Registry に書きだす
      if (UiCollectorSupporter.IsOfflineEnvironment() && offlineOutpuPath != null)
      {
        // The offline path replaces the default only when offline and a path was given.
        csvOutputDirPath = offlineOutpuPath;
      }

      if( false == FileUtil.ExistDirectory( csvOutputDirPath ) ) {
        FileUtil.CreateDirectory( csvOutputDirPath );
      }

      // オフライン対応
      if( false == UiCollectorSupporter.IsOfflineEnvironment() ) {
        // Only when online is the Registry.prev directory ensured; this method writes nothing into
        // it.
        string prevOutputDirPath = NcEnvironment.ProgramDataDirectoryPathName + "\\Pref\\Registry.prev";
        if( false == FileUtil.ExistDirectory( prevOutputDirPath ) ) {
          FileUtil.CreateDirectory( prevOutputDirPath );
        }
      }

      // CSVファイル名
      string csvFileName   = "REGISTRY_" + deviceID + ".csv";
      string sCSVFilePath  = csvOutputDirPath + @"\" + csvFileName;

      NcLogger.Trace(method, "レジストリ情報 CSVファイルパス:{0}", sCSVFilePath);
      // Deleting first means the file holds only this run's rows.
      if (FileUtil.ExistFile( sCSVFilePath ) ) {
        FileUtil.DeleteFile(sCSVFilePath);
      }

      bool isSuccess = true;
      int outputCount = 0;
      try {
        using(CsvFileWriter writer = new CsvFileWriter( sCSVFilePath, FileUtil.Encode.UTF8 )) {
          
          // Null fields are written as empty cells.
          writer.NullToString = string.Empty;

  				// One array is reused for every row, since WriteCsvLine is called before the next
  				// overwrite.
  				string[] writeDataArray = new string[3];

          if( (arrayRegistryInfoList != null) && (arrayRegistryInfoList.Count != 0) ) {
            foreach(UiRegistryInfoData data in arrayRegistryInfoList) {
              // ファイル書き込み
              if (data != null) {
                try{
                  #region ファイル書き込み処理
                  writeDataArray[0] = data.DeviceID;
                  writeDataArray[1] = data.RuleID;
                  writeDataArray[2] = data.RegValue;
                  NcLogger.Debug(method, "csv data: {0},{1},{2}", writeDataArray[0], writeDataArray[1], writeDataArray[2]);
                  writer.WriteCsvLine(writeDataArray);
                  #endregion
                  outputCount++;
                }
                catch (Exception e){
                  // IO errors go to the outer catch, which stops writing and makes the method
                  // return false. Any other error skips only that row.
                  if (e is System.IO.IOException) {
                    throw e;
                  }
                  NcLogger.Warning(MethodBase.GetCurrentMethod(), "レジストリ情報-ファイル出力に失敗しました。{0}（{1}）", e.Message, data.ReflectionToString());
                }
              }
            }// end of foreach文
          }
          writer.Dispose();
        }
      } catch(IOException ex) {
        NcLogger.Error(method, "レジストリ情報 ファイル出力に失敗しました({0})。",
          ex.Message
        );
        NcLogger.WriteException(ex);
        isSuccess = false;
      }

      NcLogger.Information(method, "レジストリ情報－ファイル出力処理終了({0})", outputCount);

      // Returns true even for an empty list or skipped rows; it is false only after an IOException
      // inside the try.
      return isSuccess;
    }


    /// <summary>
    /// Leaves regSearchXml null and returns false when the file is missing or deserialization
    /// throws InvalidOperationException.
    /// </summary>
    private static bool LoadRegSearchInfoFile(out BzRegSearchInfoXml regSearchXml)
		{
			var method = System.Reflection.MethodInfo.GetCurrentMethod();

			string configFilePath = GetTempConfigFilePath();

			regSearchXml = null;

			// 一時ファイルが存在している場合。
			if (FileUtil.Exists(configFilePath))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(BzRegSearchInfoXml));
				using (XmlTextReader reader = new XmlTextReader(configFilePath))
				{
                  // With no resolver, external resources such as DTDs referenced by the file are
                  // not fetched.
                  reader.XmlResolver = null;
                  try
                  {
				    regSearchXml = (BzRegSearchInfoXml)serializer.Deserialize(reader);
                  }
                  catch ( System.InvalidOperationException ex )
                  {
                    NcLogger.Error( ex );
                    return false;
                  }
				}
			}
			else
			{
				NcLogger.Information(method, "BzRegSearchInfo.xmlが存在しません。");
				return false;
			}
			return true;
		}

		private static string GetTempConfigFilePath()
		{
			// Joins the temp directory with BzRegSearchInfo.xml.
			return FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName, CONFIG_FILE_NAME);
		}
    #endregion
  }// end of class UiRegistryCollector
}// end of Namespace
