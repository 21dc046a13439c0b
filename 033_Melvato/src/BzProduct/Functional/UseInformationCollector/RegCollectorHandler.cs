/*
 * Reads a set of registry values and appends one UiRegistryInfoData per search rule to the
 * caller's list, after a single marker row that carries the check flag. For each RegSearchInfo it
 * picks RegistryUtil or Registry64Util and the matching parameter types. It then calls
 * HasRegistryKey, Exists, GetRegistryValueKind and a value getter on that type by reflection. Each
 * value becomes text according to its kind. A missing key or entry is recorded as a failure string
 * and an unhandled kind as a placeholder. Values are cut to UiRegistryInfoData.REG_VALUE_SIZE
 * characters, and RegKeyTable is rebuilt at the start of every call before the loop reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

using System.Diagnostics;
using System.Windows.Forms;

using Microsoft.Win32;

using Melvato.Common;
using Melvato.Util;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Upload;
using Melvato.BzProduct.Functional.UseInformationCollector;

namespace Melvato.BzProduct.Functional.UseInformationCollector {
  static class RegCollectorHandler {

    //------------------
    // 定数の定義
    //------------------
    // 失敗時上書き値文字列
    private const string FAILED_REG_VALUE = "(取得失敗)";
    /// <summary>
    /// Stored for REG_NONE, for the unknown kind and for any kind the switch below does not list.
    /// </summary>
    private const string UNKNOWN_REG_KIND = "(不明な値)";

    //------------------
    // フィールドの定義
    //------------------
    // レジストリキーフィールドテーブル
    private static Dictionary<string, RegistryUtil.Hkey> RegKeyTable;

    //------------------
    // メソッドの実装
    //------------------
    // --- public ---
    /// <summary>
    /// レジストリ情報取得
    /// </summary>
    /// <param name="arrayRegistryInfoList">取得情報格納用リスト</param>
    /// <returns>常に0</returns>
    public static int CollectRegData(List<UiRegistryInfoData> arrayRegistryInfoList, int lastEnvNo, Dictionary<string, RegSearchInfo> _regSearchDictionary, string checkFlag){
      var method = System.Reflection.MethodInfo.GetCurrentMethod();
      int hardwareInfoNo = lastEnvNo;

      // Builds a fresh dictionary each call, so calling CollectRegData repeatedly does not fail on
      // duplicate keys.
      initRegkeyTable();

      Type registryUtilType;
      if (OsInformation.Is64BitOS())
      {
        // WOW 設定
        registryUtilType = typeof(Melvato.Util.Registry64Util);
      }
      else
      {
        registryUtilType = typeof(Melvato.Util.RegistryUtil);
      }

      bool is2008 = false;
      string osName = OsInformation.GetOSName();
      string osVersion = OsInformation.GetOSVersion();
      // IndexOf("2008") > 0 needs "2008" after the first character, and any name containing "R2"
      // is excluded. "Windows Server 2008 Standard" sets is2008; "Windows Server 2008 R2" does
      // not.
      if (osName.IndexOf("2008") > 0 && osName.IndexOf("R2") == -1){
        is2008 = true;
        registryUtilType = typeof(Melvato.Util.RegistryUtil);
      }
      NcLogger.Trace(method, "OsName: {0}", osName);
      NcLogger.Trace(method, "OsVersion: {0}", osVersion);
      NcLogger.Trace(method, "is2008: {0}", is2008);

      // 先頭に属性情報用レジストリ値を格納。
      addCheckInfo(arrayRegistryInfoList, checkFlag);

      foreach( RegSearchInfo registryData in _regSearchDictionary.Values )
      {
        // Throws KeyNotFoundException if RegKey is not one of the five root names in RegKeyTable.
        // That ends the loop, and no later rule is read.
        RegistryUtil.Hkey rootHkey = RegKeyTable[registryData.RegKey];
        
        // By default the reflected overloads take the Hkey enum. The 64-bit branch below swaps
        // these for RegistryKey overloads.
        var types1 = new Type[] { typeof(RegistryUtil.Hkey), typeof(string) };
        var types2 = new Type[] { typeof(RegistryUtil.Hkey), typeof(string), typeof(string) };
        var param1 = new object[] { rootHkey, registryData.RegSubKey };
        var param2 = new object[] { rootHkey, registryData.RegSubKey, registryData.RegEntry };

        // WOW 設定
        if (OsInformation.Is64BitOS()){
          // registryUtilType is reassigned on every 64-bit iteration, so each rule picks its own
          // helper. On 2008 without R2, "SOFTWARE\\Wow6432Node\\Foo" is read through RegistryUtil
          // as "SOFTWARE\\Foo".
          if(is2008 && registryData.RegSubKey.IndexOf("Wow6432Node") > 0){
            NcLogger.Trace(method, "Windows 2008 Wow64対応");

            registryUtilType = typeof(Melvato.Util.RegistryUtil);

            param1 = new object[] { rootHkey, registryData.RegSubKey.Replace("Wow6432Node\\", "") };
            param2 = new object[] { rootHkey, registryData.RegSubKey.Replace("Wow6432Node\\", ""), registryData.RegEntry };
          }
          else{
            // Elsewhere on 64-bit, the root is first turned into a RegistryKey so the
            // Registry64Util overloads taking RegistryKey are chosen.
            registryUtilType = typeof(Melvato.Util.Registry64Util);
            types1 = new Type[] { typeof(Microsoft.Win32.RegistryKey), typeof(string) };
            types2 = new Type[] { typeof(Microsoft.Win32.RegistryKey), typeof(string), typeof(string) };

            Microsoft.Win32.RegistryKey parentKey = RegistryUtil.ConvertRegistryKey(rootHkey);
            param1 = new object[] { parentKey, registryData.RegSubKey };
            param2 = new object[] { parentKey, registryData.RegSubKey, registryData.RegEntry };
          }
        }

        // レジストリサブキー取得
        bool existsSubKey = (bool) registryUtilType.GetMethod("HasRegistryKey", types1).Invoke(null, param1);
        // レジストリエントリ取得
        bool existsEntry = (bool) registryUtilType.GetMethod("Exists", types2).Invoke(null, param2);

        NcLogger.Trace(method, "キーチェック：{0}/{1}", param1[1], param2[1]);
        // A missing key or entry still yields a row, holding FAILED_REG_VALUE, so every rule
        // produces exactly one row.
        if (!existsSubKey || !existsEntry) {
          NcLogger.Trace(method, "キーが存在しない");
          arrayRegistryInfoList.Add(CreateUiRegistryInfoData(registryData, FAILED_REG_VALUE, hardwareInfoNo));
          hardwareInfoNo++;
          continue;
        }

        //---------------------
        // レジストリ値の取得
        //---------------------
        RegistryUtil.ValueKind kind = (RegistryUtil.ValueKind) registryUtilType.GetMethod("GetRegistryValueKind", types2).Invoke(null, param2);

        string regValue = string.Empty;
        switch (kind) {
          // REG_SZ
          case RegistryUtil.ValueKind.String:
            regValue = (string)registryUtilType.GetMethod("GetString", types2).Invoke(null, param2);
            break;
          // REG_DOWRD // REG_DWORD_LITTLE_ENDIAN
          case RegistryUtil.ValueKind.DWord:
            // GetString gives the number as decimal text, which is parsed as uint and rewritten as
            // 8 hex digits, e.g. "255" becomes "000000FF".
            regValue = uint.Parse((string)registryUtilType.GetMethod("GetString", types2).Invoke(null, param2)).ToString("X8");
            break;
          // REG_QWORD // REG_QWORD_LITTLE_ENDIAN
          case RegistryUtil.ValueKind.QWord:
            // Same decimal-to-hex step with 16 digits, e.g. "4096" becomes "0000000000001000".
            regValue = ulong.Parse((string)registryUtilType.GetMethod("GetString", types2).Invoke(null, param2)).ToString("X16");
            break;
          // REG_BINARY バイナリ
          case RegistryUtil.ValueKind.Binary:
            byte[] regByteValue = (byte[])registryUtilType.GetMethod("GetBinary", types2).Invoke(null, param2);
            if (regByteValue != null) {
              // BitConverter gives "0A-1B-FF"; removing the dashes leaves "0A1BFF". A null array
              // leaves the value empty.
              var s = BitConverter.ToString(regByteValue);
              if (s != null) {
                regValue = s.Replace("-", "");
              }
            }
            break;
          // REG_EXPAND_SZ
          case RegistryUtil.ValueKind.ExpandString:
            regValue = (string)registryUtilType.GetMethod("GetExpand", types2).Invoke(null, param2);
            break;
          // REG_MULTI_SZ:
          case RegistryUtil.ValueKind.MultiString:
            string[] regStrValue = (string[])registryUtilType.GetMethod("GetMultiString", types2).Invoke(null, param2);

            // Elements are joined by the two characters backslash and n, not a line break. A
            // separator is added only once text exists, so {"a", null, "b"} gives "a\n\nb" and
            // {"", "b"} gives "b".
            StringBuilder sb = new StringBuilder();
            if (regStrValue != null) {
              foreach (string val in regStrValue) {
                if (sb.Length > 0) {
                  sb.Append(@"\n");
                }
                if (val == null) {
                  sb.Append(string.Empty);
                } else {
                  sb.Append(val);
                }
              }
            }
            regValue = sb.ToString();
            break;

          // REG_NONE, (unknown)
          case RegistryUtil.ValueKind.None:
          case RegistryUtil.ValueKind.unknown:
          default:
            NcLogger.Trace(method, "データタイプ不明");
            regValue = UNKNOWN_REG_KIND;
            break;
        }


        NcLogger.Trace(method, "hkey={0}, InsSubKey={1}, InsEntryName={2}, value={3}, kind={4}",
          new object[] {
            rootHkey.ToString(),
            registryData.RegSubKey,
            registryData.RegEntry,
            regValue,
            kind,
          }
        );

        //---------------------------
        // レジストリデータチェック
        //---------------------------
        if (regValue.Length > UiRegistryInfoData.REG_VALUE_SIZE) {
          NcLogger.Trace(method, "取得値が{0}文字を超えるため省略して格納します", UiRegistryInfoData.REG_VALUE_SIZE);
          // Keeps the first REG_VALUE_SIZE characters and drops the rest.
          regValue = regValue.Substring(0, UiRegistryInfoData.REG_VALUE_SIZE);
        }


        UiRegistryInfoData data = CreateUiRegistryInfoData(registryData, regValue, hardwareInfoNo);
        WriteUiRegistryInfoDataLog(method, data);
        arrayRegistryInfoList.Add(data);
        hardwareInfoNo++;
      }

			// Returns 0 whatever the outcome; results are passed back only through the list.
			return 0;
		}

		// --- private ---
		private static void initRegkeyTable(){
			RegKeyTable= new Dictionary<string, RegistryUtil.Hkey>();
			RegKeyTable.Add("HKEY_CLASSES_ROOT", RegistryUtil.Hkey.HKEY_CLASSES_ROOT);
			RegKeyTable.Add("HKEY_CURRENT_CONFIG", RegistryUtil.Hkey.HKEY_CURRENT_CONFIG);
			RegKeyTable.Add("HKEY_CURRENT_USER", RegistryUtil.Hkey.HKEY_CURRENT_USER);
			RegKeyTable.Add("HKEY_USERS", RegistryUtil.Hkey.HKEY_USERS);
			RegKeyTable.Add("HKEY_LOCAL_MACHINE", RegistryUtil.Hkey.HKEY_LOCAL_MACHINE);
		}

    // --- private ---
    /// <summary>
    /// ユーザー環境情報 構造体作成
    /// </summary>
    private static UiRegistryInfoData CreateUiRegistryInfoData(Melvato.BzProduct.Common.RegSearchInfo regSearchData, string regValue, int envNo)
    {
      // Only the device ID, rule ID and value are set on the record.
      return new UiRegistryInfoData() {
        DeviceID = BzEnvironment.GetMyDeviceID(),
        RuleID = regSearchData.RuleId,
        RegValue = regValue,
      };
    }

	  /// <summary>
		/// UiRegistryInfoData debug用
		/// </summary>
    /// <param name="mb">MethodBase</param>
    /// <param name="data">UiRegistryInfoData</param>
    private static void WriteUiRegistryInfoDataLog(System.Reflection.MethodBase mb, UiRegistryInfoData data) {
      // Skips all formatting when trace output is off.
      if (!NcLogger.ValidTrace())
        return;

      if (data == null)
        return;

      NcLogger.Trace(mb, "■--------------------");
      NcLogger.Trace(mb, "McID        = {0}", data.DeviceID);
      NcLogger.Trace(mb, "RuleID      = {0}", data.RuleID);
      NcLogger.Trace(mb, "RegValue    = {0}", data.RegValue);
      NcLogger.Trace(mb, "--------------------■");
    }

    /// <summary>
    /// 先頭にデバイス属性情報の更新チェック用レジストリ値を追加する。
    /// </summary>
    private static void addCheckInfo(List<UiRegistryInfoData> arrayRegistryInfoList, string checkFlag)
    {
        NcLogger.Information(MethodBase.GetCurrentMethod(), "addCheckInfo({0})", checkFlag);

        // The marker row uses the literal device ID "Check", puts the flag in RuleID and has an
        // empty value.
        UiRegistryInfoData data = new UiRegistryInfoData();
        data.DeviceID = "Check";
        data.RuleID = checkFlag;
        data.RegValue = "";
        arrayRegistryInfoList.Add(data);
    }// end of addCheckInfo

  }//End of Class
}//End of Namespace
