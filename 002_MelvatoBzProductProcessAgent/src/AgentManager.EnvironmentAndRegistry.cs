/*
 * Records a logon user's profile or document path, starts the update agent after a status check,
 * and reports stored exit codes, all as NcRequest/NcResponse handlers. Start-up probes fill the
 * BlibDataManger flags. Thin registry helpers choose the 64-bit or plain registry utility by a
 * flag, and formatters turn client configuration and result codes into response messages. Handlers
 * read a BdStringData or a string-list payload and return a success flag plus a numeric code, and
 * several turn unexpected exceptions into -1000. ResApply and LvUpChecker outcomes live in two
 * static properties that the Check...ExitCode methods read back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Win32;

using Melvato.Common;
using Melvato.Net;
using Melvato.Util;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Process.Agent;

namespace Melvato.BzProduct.Process.Agent
{
  public partial class AgentManager
  {
    /// <summary>
    /// ログオンユーザのUserProfileパスの通知
    /// </summary>
    /// <returns></returns>
    internal static NcResponse NotifyLogonUserProfile(NcRequest req)
    {
      MethodBase method = MethodBase.GetCurrentMethod();
      NcLogger.Debug(method, "[BL]NotifyLogonUserProfile() Start.");

      // A request without a payload is rejected with -100 before any list access or file I/O.
      if (req.HasData() == false)
      {
        // データなし
        return new NcResponse(false, -100, "必要なデータが指定されていません。");
      }

      BdGenericList<BdStringData> profileBdList = new BdGenericList<BdStringData>();
      profileBdList = (BdGenericList<BdStringData>)req.GetData();
      // Item 0 is taken as the profile path and item 1 as the SID. These reads sit before the try,
      // so a payload that is not a string list, or that has fewer than two items, throws to the
      // caller instead of becoming a -1000 response.
      string pfPath = profileBdList.ListValue[0].StringValue;
      string sid = profileBdList.ListValue[1].StringValue;

      // パスとSIDを，,で区切って文字列に格納
      string strQueue = string.Format("{0},{1}", sid, pfPath);

      // 格納先ファイルのパスを確認
      string userlistPath = NcEnvironment.ProgramDataDirectoryPathName + "\\Pref\\Userlist.ini";

      // The stored entry is "SID,path", for example "S1,C:\Users\a", the reverse of the order used
      // by NotifyLogonUserDocPath.
      try
      {
        // ユーザリストが存在するか確認
        if (FileUtil.ExistFile(userlistPath) == true)
        {
          // The whole file is read up front only to check that the two marker words exist; the
          // values themselves are then read key by key through IniConfigFile.
          string strRename = string.Empty;
          // ユーザリストのSIDチェックと，ファイルに書き込まれているデータの読み込み
          StreamReader reader = new StreamReader(userlistPath, Encoding.GetEncoding("Shift_JIS"));
          strRename = reader.ReadToEnd();
          reader.Close();

          // 格納数
          int iStackMax = 0;

          // ユーザリストが正常か確認
          if ((false == strRename.Contains("USERS")) || (false == strRename.Contains("SETTING")))
          {
            // The check is a plain substring test on the raw text, so "USERS" or "SETTING"
            // anywhere in the file, even inside a value, satisfies it.
            NcLogger.Warning(method, "NotifyLogonUserProfile() UserList.iniにUSERSセクション及びNAMEキーが存在しません。");
            return new NcResponse(false, -450);
          }

          // 格納確認の設定読み込み
          if (1 == int.Parse(IniConfigFile.ReadValueToIni(userlistPath, "USERS", "SETTING")))
          {
            // 最大値確認
            try
            {
              // NAMELAST is the count of stored entries; entries are numbered NAME1 through
              // NAMELAST.
              iStackMax = int.Parse(IniConfigFile.ReadValueToIni(userlistPath, "USERS", "NAMELAST"));
            }
            catch (FileNotFoundException ex)
            {
              // File-not-found and argument errors are passed on to the outer catch, which returns
              // -1000.
              throw ex;
            }
            catch (ArgumentException ex)
            {
              throw ex;
            }
            catch (Exception ex)
            {
              // Any other failure, such as a non-numeric NAMELAST, is only logged, and iStackMax
              // stays 0, so the loop below is skipped and the entry is written as NAME1.
              NcLogger.Information(method, "ReadValueToIni" + ex.Message);
            }

            // 現在のリストと重複しているかを確認
            for (int i = 0; i < iStackMax; i++)
            {
              // Keys are 1-based: with NAMELAST = 3 the loop reads NAME1, NAME2 and NAME3.
              string strValue = string.Format("NAME{0}", i + 1);
              string strCheck = IniConfigFile.ReadValueToIni(userlistPath, "USERS", strValue);
              NcLogger.Debug(method, "iniファイルの値 = {0}, 指定された値 = {1}", strCheck, pfPath);
              // A match against either the bare path or the full "SID,path" string counts as
              // already stored, so older entries that hold only a path also block a duplicate.
              if (strCheck.Equals(pfPath) || strCheck.Equals(strQueue))
              {
                NcLogger.Information(method, "UserProfilePath is already exist.");
                // A duplicate is reported as success with code 0, and nothing is written.
                return new NcResponse(true, 0);
              }
            }
          }

          // 重複が無い場合は，格納された最大値に1を加算し，書き込みをする.
          iStackMax++;
          // Example: with NAMELAST = 3 and no match, NAMELAST becomes 4 and the entry is written
          // under NAME4.
          string strName = string.Format("NAME{0}", iStackMax);
          try
          {
            // NAMELAST is written before the entry itself; if the second write fails, the count
            // already points at a key that may not exist.
            IniConfigFile.WriteValue(userlistPath, "USERS", "NAMELAST", iStackMax.ToString());
            IniConfigFile.WriteValue(userlistPath, "USERS", strName, strQueue);
          }
          catch (Exception ex)
          {
            NcLogger.WriteException(ex);
            // INIファイルの設定に失敗
            return new NcResponse(false, -1000);
          }
          // Success is reported only after both INI writes return without an exception.
          return new NcResponse(true, 0);
        }
        else
        {
          // A missing list file is created empty but the entry is not stored, and -450 is
          // returned. Only a later call, after the file holds USERS and SETTING, can record the
          // path.
          NcLogger.Information(method, "Userlist.ini is not found. Create Userlist.ini.");
          FileUtil.CreateFile(userlistPath);
          return new NcResponse(false, -450);
        }
      }
      catch (Exception ex)
      {
        NcLogger.WriteException(ex);
        return new NcResponse(false, -1000, "例外が発生しました。");
      }
    }

    /// <summary>
    /// ログオンユーザのUserDocumentパスの通知
    /// </summary>
    /// <returns></returns>
    internal static NcResponse NotifyLogonUserDocPath(NcRequest req)
    {
      MethodBase method = MethodBase.GetCurrentMethod();
      NcLogger.Debug(method, "[BL]NotifyLogonUserDocPath() Start.");

      if (req.HasData() == false)
      {
        // データなし
        return new NcResponse(false, -100, "必要なデータが指定されていません。");
      }
      // Unlike NotifyLogonUserProfile, the payload reads here are inside the try, so a short list
      // or a wrong payload type yields -1000.
      try
      {
        BdGenericList<BdStringData> docpathBdList = new BdGenericList<BdStringData>();
        docpathBdList = (BdGenericList<BdStringData>)req.GetData();
        // Expected item order: authentication ID, SID, document path.
        string strAuthID = docpathBdList.ListValue[0].StringValue;
        string strSid = docpathBdList.ListValue[1].StringValue;
        string strDocPath = docpathBdList.ListValue[2].StringValue;

        // パスとSIDを，,で区切って文字列に格納
        string strQueue = string.Format("{0},{1}", strDocPath, strSid);

        // A non-numeric ID makes Int32.Parse throw, which the catch turns into -1000.
        int nAuthID = Int32.Parse(strAuthID);
        int iRc = ConfigManager.GetBzConfig().SC_SetLCMUserdocPath(nAuthID, strQueue);

        if (0 == iRc)
        {
          // The configuration call's return code passes through unchanged: 0 gives success, and
          // any other value gives failure with that same code.
          return new NcResponse(true, iRc);
        }
        else
        {
          NcLogger.Error(method, "SC_SetLCMUserdocPath() Error.[{0}]", iRc);
          return new NcResponse(false, iRc);
        }
      }
      catch (Exception ex)
      {
        NcLogger.WriteException(ex);
        return new NcResponse(false, -1000, "例外が発生しました。");
      }
    }

  #region BzWuAgent
    /// <summary>
    /// Starts BzWuAgent.exe with the request string as its command line, but only after the
    /// subsystem status check succeeds and reports status 0.
    /// </summary>
    internal static NcResponse RunWuAgent(NcRequest req)
    {
      MethodBase method = MethodBase.GetCurrentMethod();
      NcLogger.Debug(method, "RunBzWuAgent() Start.");

      BdStringData startType = new BdStringData();
      // The payload is cast before the try, so a request whose data is not a BdStringData throws
      // to the caller.
      startType = (BdStringData)req.GetData();
      string strArgs = startType.StringValue;

      try
      {
        //製品動作状態確認
        int ilcmstatus = 0;
        // Two failure layers are checked: a non-zero return means the query itself failed, and a
        // non-zero status means the query worked but the product is not in its normal state. Each
        // is returned as the response code.
        int iResult = ConfigManager.GetBzConfig().SC_CheckSubSystemStatus(ref ilcmstatus);

        if (iResult != 0)
        {
          NcLogger.Error(method, "SC_CheckSubSystemStatus() Error.[{0}]", iResult);
          return new NcResponse(false, iResult);
        }

        NcLogger.Information(method, "SC_CheckSubSystemStatus status = {0}", ilcmstatus);

        if (ilcmstatus != 0)
        {
          NcLogger.Error(method, "SkStatus is not normal.[{0}]", ilcmstatus);
          return new NcResponse(false, ilcmstatus);
        }

        int iRc = 0;

        string path = NcEnvironment.MakeProgramFilePath("BzWuAgent.exe");

        // An empty path from MakeProgramFilePath is reported as -705 without trying to start
        // anything.
        if (string.IsNullOrEmpty(path))
        {
          NcLogger.Error(method, "MakeProgramFilePath Error.");
          return new NcResponse(false, -705);
        }

        NcLogger.Information(method, "execPath = {0}, arg = {1}", path, strArgs);

        // The false argument is passed straight to RunWindowProgram. Negative results are treated
        // as launch failures, and zero or positive results are returned as a successful code.
        iRc = ProcessUtil.RunWindowProgram(path, strArgs, false);

        if (iRc < 0)
        {
          NcLogger.Error(method, "Execute BzWuAgent.exe is Error.[{0}]", iRc);
          return new NcResponse(false, iRc);
        }
        else
        {
          NcLogger.Information(method, "Execute BzWuAgent.exe is Success.[{0}]", iRc);
          return new NcResponse(true, iRc);
        }
      }
      catch (Exception ex)
      {
        NcLogger.WriteException(ex);
        return new NcResponse(false, -1000, "例外が発生しました。");
      }
    }

  #endregion

    /// <summary>
    /// システム状態を確認する
    /// </summary>
    public static void CheckAgentEnvironment()
    {
      // 単独運用状態の確認
      BlibDataManger.IsStandAlone = IsStandAlone();

      // マルチブート設定の確認
      BlibDataManger.IsMultibootSetting = IsMultibootSetting();

      // サーバエージェント状態の確認
      BlibDataManger.IsServerAgent = IsServerAgent();

      // PSユーティリティのインストール状態確認
      BlibDataManger.IsInstalledPeakShift = IsInstalledPkSft();

      // アプリ配付・
      string version = string.Empty;
      // The version and revision outputs of IsInstalledDTK are filled in but not used here; only
      // the installed flag is kept.
      string revision = string.Empty;
      BlibDataManger.IsInstalledDTK = IsInstalledDTK(ref version, ref revision);

      // 起動時刻を保存
      SaveBootTime();

      // Runs on every environment check, so the usage-information collection flag is switched on
      // at start-up whenever it is off.
      SetUiCollectorExecuteFlag();

      // ファミリー商品導入状態取得
      BlibDataManger.IsInstalledUseEcoFamilyProduct = IsInstalledUseEcoFamilyProduct();
    }

    /// <summary>
    /// Makes sure the usage-information collection flag equals 1. If it cannot be read, it is left
    /// alone. A value of 1 needs no write, and any other value, not only 0, is overwritten with 1.
    /// Failures are logged and never thrown.
    /// </summary>
    private static void SetUiCollectorExecuteFlag()
    {
      MethodBase method = MethodBase.GetCurrentMethod();

      BzConfig.UseBzConfig useCfg = ConfigManager.GetBzConfig();
      byte flag = 0;
      int rtn = useCfg.SC_GetUseinfoExecuteFlg(ref flag);
      if (0 != rtn)
      {
        NcLogger.Error(method, "SetUiCollectorExecuteFlag() 利用情報収集フラグの取得に失敗。結果：{0}", rtn);
        return;
      }

      if (flag == 1)
      {
        NcLogger.Trace(method, "SetUiCollectorExecuteFlag() 利用情報収集フラグは有効");
        return;
      }

      rtn = useCfg.SC_SetUseinfoExecuteFlg(1);
      if (0 == rtn)
      {
        NcLogger.Information(method, "SetUiCollectorExecuteFlag() 利用情報収集フラグを有効化。");
      }
      else
      {
        NcLogger.Error(method, "SetUiCollectorExecuteFlag() 利用情報収集フラグを有効化する処理に失敗。結果：{0}", rtn);
      }
    }

    /// <summary>
    /// サーバエージェントを導入する機種かを確認する
    /// </summary>
    /// <returns>インストール可能な機種ならtrue、不可能な機種はfalse</returns>
    public static bool IsServerAgent()
    {
      // Windows Server 判定
      if (OsInformation.IsWindowsServer())
        return true;

      // Only the Windows Server check decides the result.
      return false;
    }

    /// <summary>
    /// マルチブートに設定されているかを確認する
    /// </summary>
    /// <returns>設定されている場合はtrue、それ以外はfalse</returns>
    public static bool IsMultibootSetting()
    {
      bool isSetting = false;
      // The client data comes from configuration, and a null result makes the method report false.
      BzConfig.BzClientData clientDat = ConfigManager.GetBzClientData(true);

      MethodBase method = MethodBase.GetCurrentMethod();

      // クライアント設定をagctrlから取得
      if (clientDat != null)
      {
        // The instant-repair type rules out multiboot even when several boot entries exist; the
        // trace message states this.
        if ((int)RepairType.RepairInstant == clientDat.Information.RepairType)
        {
          NcLogger.Trace(method, "IsMultibootSetting() 瞬間復元ドライバが無効のため、マルチブート設定は行えない。");
        }
        else if (clientDat.MultiBoot.Get_MB_MBInfoSize() > 1)
        {
          // More than one multiboot entry counts as configured: a size of 1 gives false and a size
          // of 2 gives true.
          isSetting = true;
        }
      }

      NcLogger.Information(method, "IsMultibootSetting() Multiboot setting is {0}.", isSetting.ToString());

      return isSetting;
    }

    /// <summary>
    /// 単独運用状態かを確認する
    /// </summary>
    /// <returns>true = 単独運用状態</returns>
    public static bool IsStandAlone()
    {
      // Always returns false, so CheckAgentEnvironment always stores false in
      // BlibDataManger.IsStandAlone.
      return false;
    }

    internal static Functional.QuickUpdate.AgentLibDefine.Activation GetActivation()
    {
      // Reads the "Activation" policy value, with "Cyclic" as the default string, and passes
      // Activation.Cyclic to EnumUtil.Parse as the second argument.
      return EnumUtil.Parse(
          ServerIFUtil.GetPolicyValue("Activation", "Cyclic")
          , Functional.QuickUpdate.AgentLibDefine.Activation.Cyclic);
    }

    /// <summary>
    /// ピークシフトソフトウェアがインストールされているか
    /// </summary>
    /// <returns></returns>
    public static bool IsInstalledPkSft()
    {
      // 戻り値
      bool hasPkSft = false;

      MethodBase method = MethodBase.GetCurrentMethod();
      try
      {
        // リリースチェック
        string strValue;
        // These reads use RegistryUtil.GetRegString rather than the GetRegString helper in this
        // class. The registry key and value names come from NcMessage resources, not literals.
        bool bRc = RegistryUtil.GetRegString(RegistryUtil.Hkey.HKLM, NcMessage.GetMessage("RUA-0261"), NcMessage.GetMessage("RUA-0263"), out strValue, OsInformation.Is64BitOS());
        if (bRc == false)
        {
          return hasPkSft;
        }

        // The method returns true only when both reads succeed; a false from either one returns
        // false without logging.
        bRc = RegistryUtil.GetRegString(RegistryUtil.Hkey.HKLM, NcMessage.GetMessage("RUA-0261"), NcMessage.GetMessage("RUA-0263"), out strValue, OsInformation.Is64BitOS());
        if (bRc == false)
        {
          return hasPkSft;
        }

        NcLogger.Trace(method, "IsInstalledPkSft() ピークシフト機能がインストールされている。");
        hasPkSft = true;
      }
      catch (NcRegistryKeyNotFoundException)
      {
        // Missing-key, missing-name and dictionary-lookup failures are all treated as "not
        // installed" and logged at information level. Any other exception is logged as an error.
        // In every case the method returns false rather than throwing.
        NcLogger.Information(method, "IsInstalledPkSft() ピークシフト機能を使用するためのソフトウェアがインストールされていません。");
      }
      catch (NcRegistryNameNotFoundException)
      {
        NcLogger.Information(method, "IsInstalledPkSft() ピークシフト機能を使用するためのソフトウェアがインストールされていません。");
      }
      catch (System.Collections.Generic.KeyNotFoundException)
      {
        NcLogger.Information(method, "IsInstalledPkSft() ピークシフト機能を使用するためのソフトウェアがインストールされていません。");
      }
      catch (Exception e)
      {
        NcLogger.Error(method, "IsInstalledPkSft() 処理中の予期せぬ問題が発生しました。e = {0}", e.ToString());
      }
      finally
      {
        // Runs on every exit path, including the early returns above.
        OsInformation.DisposeManagementClass();
      }

      return hasPkSft;
    }


    #region レジストリアクセス用メソッド

    /// <summary>
    /// 文字列型のレジストリ値を取得
    /// </summary>
    /// <param name="hKey">Hkey</param>
    /// <param name="keyName">キー</param>
    /// <param name="regName">名前</param>
    /// <param name="value">取得したデータ</param>
    /// <param name="Is64bit">64bitOSか</param>
    /// <returns>データが存在した場合に、true、存在しない場合は、false</returns>
    public static Boolean GetRegString(RegistryUtil.Hkey hKey, String keyName, String regName, out String value, Boolean Is64bit)
    {
      MethodBase method = MethodBase.GetCurrentMethod();
      try
      {
        // A 64-bit read goes through Registry64Util with a RegistryKey from ConvertHKEY; otherwise
        // RegistryUtil takes the Hkey enum directly.
        if (Is64bit)
        {
          value = Registry64Util.GetString(ConvertHKEY(hKey), keyName, regName);
        }
        else
        {
          value = RegistryUtil.GetString(hKey, keyName, regName);
        }

        return true;
      }
      catch (NcRegistryKeyNotFoundException)
      {
        NcLogger.Debug(MethodBase.GetCurrentMethod(), "NcRegistryKeyNotFoundException is occurred");
      }
      catch (NcRegistryNameNotFoundException)
      {
        NcLogger.Debug(MethodBase.GetCurrentMethod(), "NcRegistryNameNotFoundException is occurred");
      }

      // Only missing-key and missing-name exceptions reach here, giving false and a null value.
      // Any other exception propagates to the caller.
      value = null;
      return false;
    }


    /// <summary>
    /// DWORD型のレジストリ値を取得
    /// </summary>
    /// <param name="hKey">Hkey</param>
    /// <param name="keyName">キー</param>
    /// <param name="regName">名前</param>
    /// <param name="value">取得したデータ</param>
    /// <param name="Is64bit">64bitOSか</param>
    /// <returns>データが存在した場合に、true、存在しない場合は、false</returns>
    public static Boolean GetRegDword(RegistryUtil.Hkey hKey, String keyName, String regName, out UInt32 value, Boolean Is64bit)
    {
      MethodBase method = MethodBase.GetCurrentMethod();
      try
      {
        if (Is64bit)
        {
          value = Registry64Util.GetDword(ConvertHKEY(hKey), keyName, regName);
        }
        else
        {
          value = RegistryUtil.GetDword(hKey, keyName, regName);
        }

        return true;
      }
      catch (NcRegistryKeyNotFoundException)
      {
        NcLogger.Debug(MethodBase.GetCurrentMethod(), "NcRegistryKeyNotFoundException is occurred");
      }
      catch (NcRegistryNameNotFoundException)
      {
        NcLogger.Debug(MethodBase.GetCurrentMethod(), "NcRegistryNameNotFoundException is occurred");
      }

      // As in GetRegString, only the two not-found exceptions are turned into false, here with
      // value 0; other exceptions propagate.
      value = 0;
      return false;
    }



    /// <summary>
    /// 型変換用
    /// </summary>
    /// <param name="hkey"></param>
    /// <returns></returns>
    private static RegistryKey ConvertHKEY(RegistryUtil.Hkey hkey)
    {
      // shortに対応したRegistryKeyを返却
      switch (hkey)
      {
        case RegistryUtil.Hkey.HKCR:
          return Registry.ClassesRoot;

        case RegistryUtil.Hkey.HKCC:
          return Registry.CurrentConfig;

        case RegistryUtil.Hkey.HKCU:
          return Registry.CurrentUser;

        case RegistryUtil.Hkey.HKLM:
          return Registry.LocalMachine;

        case RegistryUtil.Hkey.HKU:
          return Registry.Users;

        // Any Hkey value not listed above maps to HKEY_LOCAL_MACHINE.
        default: // ここにはこないはず
          return Registry.LocalMachine;
      }
    }

    /// <summary>
    /// DWORD型のレジストリ値を書き込む
    /// </summary>
    /// <param name="hKey">Hkey</param>
    /// <param name="keyName">キー</param>
    /// <param name="regName">名前</param>
    /// <param name="value">取得したデータ</param>
    /// <param name="Is64bit">64bitOSか</param>
    /// <returns></returns>
    public static void SetRegDword(RegistryUtil.Hkey hKey, String keyName, String regName, UInt32 value, Boolean Is64bit)
    {
      try
      {
        // The subkey is created through Registry64Util whatever Is64bit says; only the value write
        // below depends on the flag.
        Registry64Util.CreateSubKey(ConvertHKEY(hKey), keyName);

        if (Is64bit)
        {
          Registry64Util.SetDword(ConvertHKEY(hKey), keyName, regName, value);
        }
        else
        {
          RegistryUtil.SetDword(hKey, keyName, regName, value);
        }
      }
      catch (Exception ex)
      {
        NcLogger.Information(MethodBase.GetCurrentMethod(), "SetRegDword() Registory update faild. ValueName = [{0}]", regName);
        // The failure is logged with the value name and then thrown again, so callers still see
        // the exception.
        throw ex;
      }
    }

    /// <summary>
    /// 文字列型のレジストリ値を書き込む
    /// </summary>
    /// <param name="hKey">Hkey</param>
    /// <param name="keyName">キー</param>
    /// <param name="regName">名前</param>
    /// <param name="value">取得したデータ</param>
    /// <param name="Is64bit">64bitOSか</param>
    /// <returns></returns>
    public static void SetRegString(RegistryUtil.Hkey hKey, String keyName, String regName, String value, Boolean Is64bit)
    {
      try
      {
        // As in SetRegDword, the subkey is created through Registry64Util before either branch
        // writes the value.
        Registry64Util.CreateSubKey(ConvertHKEY(hKey), keyName);

        if (Is64bit)
        {
          Registry64Util.SetString(ConvertHKEY(hKey), keyName, regName, value);
        }
        else
        {
          RegistryUtil.SetString(hKey, keyName, regName, value);
        }
      }
      catch (Exception ex)
      {
        NcLogger.Information(MethodBase.GetCurrentMethod(), "SetRegString() Registory update faild. ValueName = [{0}]", regName);
        throw ex;
      }
    }

    /// <summary>
    /// 指定したレジストリ値を削除する
    /// </summary>
    /// <param name="hKey">Hkey</param>
    /// <param name="keyName">キー</param>
    /// <param name="regName">名前</param>
    /// <param name="Is64bit">64bitOSか</param>
    public static void DeleteReg(RegistryUtil.Hkey hKey, String keyName, String regName, Boolean Is64bit)
    {
      // 指定した値がなくてもかまわない
      try
      {
        if (Is64bit)
        {
          Registry64Util.DeleteReg(ConvertHKEY(hKey), keyName, regName);
        }
        else
        {
          // Only a missing key is ignored; any other exception type thrown by either utility
          // reaches the caller.
          RegistryUtil.DeleteReg(hKey, keyName, regName);
        }
      }
      catch (NcRegistryKeyNotFoundException)
      {
        // ignore
      }
    }

    #endregion

    /// <summary>
    /// 起動時間保存メソッド
    /// </summary>
    private static void SaveBootTime()
    {
      // Records the moment CheckAgentEnvironment runs as the boot time in BlibDataManger.BootTime.
      SaveBootTime(DateTime.Now);
    }

    /// <summary>
    /// 任意時刻の保存メソッド
    /// </summary>
    /// <param name="dt">保存する時刻。</param>
    public static void SaveBootTime(DateTime dt)
    {
      BlibDataManger.BootTime = dt;
    }

    /// <summary>
    /// Windowsイベント監視時間を保存する.
    /// </summary>
    /// <param name="dt">保存する時間。</param>
    public static void SaveTimebyAlertWindowsEvent(DateTime dt)
    {
      MethodBase method = MethodBase.GetCurrentMethod();

      try
      {
        // Only the date is kept, as eight zero-padded digits year-month-day: year 2, month 3, day
        // 4 becomes "00020304". The time of day is dropped.
        string str = string.Format("{0:0000}{1:00}{2:00}", dt.Year, dt.Month, dt.Day);

        // The ASCII bytes are stored in configuration data slot 107, the same slot
        // GetTimebyAlertWindowsEvent reads back.
        int iRc = ConfigManager.GetBzConfig().SC_SetNFWData(107, Encoding.ASCII.GetBytes(str));
        if (iRc == 0)
        {
          NcLogger.Information(method, "SaveTimebyAlertWindowsEvent() Windowsイベント監視時間を{0}として保存。", str);
        }
        else
        {
          NcLogger.Error(method, "SaveTimebyAlertWindowsEvent() Windowsイベント監視時間を保存する処理に失敗。結果：{0}", iRc);
        }
      }
      catch (Exception ex)
      {
        // Exceptions are logged and not thrown, so the caller cannot tell success from failure
        // except through the log.
        NcLogger.Error(method, "SaveTimebyAlertWindowsEvent() 処理の実行中に例外が発生。内容：{0}", ex.Message);
      }
    }

    /// <summary>
    /// ParmExから起動時の時間を取得する
    /// </summary>
    /// <param name="dt">取得した時刻。</param>
    /// <returns>成功したらtrue、失敗したらfalse</returns>
    public static bool GetTimebyAlertWindowsEvent(ref DateTime dt)
    {
      byte[] extinfo = null;

      // Reads slot 107, the slot SaveTimebyAlertWindowsEvent writes, passing 16 as the requested
      // size.
      int iRc = ConfigManager.GetBzConfig().SC_GetNFWData(107, out extinfo, 16);

      if (iRc != 0 || extinfo == null)
      {
        NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "GetTimebyAlertWindowsEvent() ParmExから起動時の時間を取得する処理に失敗。結果：{0}", iRc);
        return false;
      }

      int sz = 0;

      // The string ends at the first zero byte. If the buffer holds no zero byte, sz stays 0, the
      // decoded string is empty, and the method returns false.
      for (int index = 0; index < extinfo.Length; index++)
      {
        if (extinfo[index] == 0)
        {
          sz = index;
          break;
        }
      }

      string longstr = Encoding.ASCII.GetString(extinfo, 0, sz);

      if (string.IsNullOrEmpty(longstr))
      {
        NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "GetTimebyAlertWindowsEvent() ParmExから取得した起動時間がnull or emptyのため失敗。結果：{0}", iRc);
        return false;
      }

      // Rebuilds "yyyyMMdd" as "yyyy/MM/dd" for parsing: "00020304" becomes "0002/03/04". The
      // string needs at least eight characters for these Substring calls.
      string strtime = string.Format("{0}/{1}/{2}", longstr.Substring(0, 4), longstr.Substring(4, 2), longstr.Substring(6, 2));

      // DateTime.TryParse uses the current culture. On failure it returns false and sets dt to
      // DateTime.MinValue, so the caller's value is overwritten either way.
      return DateTime.TryParse(strtime, out dt);
    }

  #region 資源配付の実行

    /// <summary>
    /// ResApplyの実行
    /// </summary>
    /// <param name="args">引数</param>
    /// <param name="isWait">戻り値を返す方式か？</param>
    /// <returns>不揮発領域から送信されてきた値</returns>
    /// <remarks>
    ///    内部処理となるので例外は発生させない。
    /// </remarks>
    public static int ResApplyAction(string args, bool isWait)
    {
      // The exit value comes from CreateProcessAtActiveSession's out parameter and is returned
      // whether the launch succeeded or not; only an exception gives -1000.
      int result = 0;

      MethodBase method = MethodBase.GetCurrentMethod();

      try
      {
        // 資源配付の実行
        String execPath = NcEnvironment.MakeProgramFilePath("ResApply.exe");

        NcLogger.Information(method, "ResApplyAction() 資源配付処理の実行を開始。パス：{0}, 引数：{1}, isWait = {2}", execPath, args, isWait);

        if (CreateProcessAtActiveSession(execPath, args, isWait, out result))
        {
          NcLogger.Information(method, "ResApplyAction() ResApplyの実行に成功。結果：{0}", result);
        }
        else
        {
          NcLogger.Error(method, "ResApplyAction() ResApplyの実行に失敗。結果：{0}", result);
        }

        return result;
      }
      catch (Exception ex)
      {
        NcLogger.WriteException(ex);
        return -1000;
      }
    }


    /// <summary>
    /// ResApplyの実行
    /// </summary>
    /// <param name="o">引数</param>
    /// <remarks>
    ///    内部処理となるので例外は発生させない。
    /// </remarks>
    private static void ExecuteResApplyThread(Object o)
    {
      // Takes the arguments as an object so it matches a single-parameter thread entry signature;
      // the object must be a string or the cast throws outside the try.
      int result = 0;

      MethodBase method = MethodBase.GetCurrentMethod();

      String args = (String)o;

      String execPath = NcEnvironment.MakeProgramFilePath("ResApply.exe");

      NcLogger.Information(method, "ExecuteResApplyThread() 資源配付処理の実行を開始。パス：{0}, 引数：{1}", execPath, args);

      // Sets 10000 before starting ResApply, so a CheckResApplyExitCode call made while the
      // process runs sees that value instead of an earlier result.
      _resultResApply = 10000;

      try
      {
        if (CreateProcessAtActiveSession(execPath, args, true, out result))
        {
          NcLogger.Information(method, "ExecuteResApplyThread() ResApplyの実行に成功。結果：{0}", result);
        }
        else
        {
          NcLogger.Information(method, "ExecuteResApplyThread() ResApplyの実行に失敗。結果：{0}", result);
        }

        // The out result is stored whether the launch succeeded or failed; an exception stores
        // -1000 instead.
        _resultResApply = result;
      }
      catch (Exception ex)
      {
        NcLogger.Error(method, "ExecuteResApplyThread() ResApplyの実行中に例外が発生。内容：{0}", ex.Message);
        _resultResApply = -1000;
      }
    }

    /// <summary>
    /// Shared between ExecuteResApplyThread, which writes it, and CheckResApplyExitCode, which
    /// reads it. Its value is 0 until first assigned.
    /// </summary>
    private static int _resultResApply
    {
      get;
      set;
    }

    /// <summary>
    /// ResApplyの正常終了確認要求が来てしまわないか確認
    /// </summary>
    /// <returns>成功したかの判別</returns>
    public static NcResponse CheckResApplyExitCode()
    {
      // The response is always marked successful; the stored ResApply code carries the actual
      // outcome.
      return new NcResponse(true, _resultResApply);
    }

  #endregion


  #region アップグレードチェッカの実行

    /// <summary>
    /// Read by CheckLvUpCheckerExitCode and GetLvUpCheckerResult; it is not assigned anywhere in
    /// this class and stays 0 until set.
    /// </summary>
    private static int _resultLvUpChecker
    {
      get;
      set;
    }

    /// <summary>
    /// LvUpCheckerの正常終了確認要求が来てしまわないか確認
    /// </summary>
    /// <returns>成功したかの判別</returns>
    public static NcResponse CheckLvUpCheckerExitCode()
    {
      return new NcResponse(true, _resultLvUpChecker);
    }

    public static int GetLvUpCheckerResult()
    {
      return _resultLvUpChecker;
    }

    /// <summary>
    /// LvUpCheckerインストーラ削除スレッド
    /// </summary>
    /// <param name="o">引数</param>
    private static void DeleteLvUpCheckerThread(Object o)
    {
      MethodBase method = MethodBase.GetCurrentMethod();

      // The installer is expected at Temp\BzAgSetup.exe under the program data directory.
      String installerPath = NcEnvironment.ProgramDataDirectoryPathName + "\\Temp\\BzAgSetup.exe";
      
      NcLogger.Information(method, "ExecuteLvUpCheckerThread() インストーラの削除を開始。パス：{0}", installerPath);

      try
      {
        FileUtil.DeleteFile(installerPath);

        NcLogger.Information(method, "ExecuteLvUpCheckerThread() インストーラの削除成功");
      }
      catch (Exception ex)
      {
        // Deletion errors are only logged, so the thread never throws.
        NcLogger.Error(method, "ExecuteLvUpCheckerThread() インストーラの削除中に例外が発生。内容：{0}", ex.Message);
      }
    }

  #endregion


  #region BzAgSetup

    /// <summary>
    /// BzAgSetup.exeForAgentの実行
    /// </summary>
    /// <param name="args">引数</param>
    /// <param name="isWait">戻り値を返す方式か？</param>
    /// <returns>不正な場合などは-1で返却される</returns>
    /// <remarks>
    ///    内部処理となるので例外は発生させない。
    /// </remarks>
    public static int BzAgSetupAction(String path, String args, Boolean isWait)
    {
      // The console program's return value is passed through unchanged; only an exception is
      // turned into -1000.
      MethodBase method = MethodBase.GetCurrentMethod();

      try
      {
        // リサイクルセットアップの実行
        return ProcessUtil.RunConsoleProgram(path, args, isWait);
      }
      catch (Exception ex)
      {
        NcLogger.WriteException(ex);
        return -1000;
      }
    }

  #endregion



    /// <summary>
    /// 復元モード・区画・迂回区画名を取得する。
    /// </summary>
    /// <param name="clientData">エージェントソリューション情報。</param>
    /// <param name="szMode">取得したモードの文字列。取得失敗時は"?"が入る。</param>
    /// <param name="szType">取得した種別の文字列。取得失敗時は"?"が入る。</param>
    /// <returns>成功したらtrue、失敗したらfalse。</returns>
    public static bool GetSkModeTypeMsg(BzConfig.BzClientData clientData, out string szMode, out string szType)
    {
      // Uses NcCultureInfo.InnerCulture for message lookup.
      return GetSkModeTypeMsg(clientData, out szMode, out szType, NcCultureInfo.InnerCulture);
    }

    /// <summary>
    /// 復元モード・区画・迂回区画名を取得する。
    /// </summary>
    /// <param name="clientData">エージェントソリューション情報。</param>
    /// <param name="szMode">取得したモードの文字列。取得失敗時は"?"が入る。</param>
    /// <param name="szType">取得した種別の文字列。取得失敗時は"?"が入る。</param>
    /// <param name="culture">取得したNcMessageのカルチャ。</param>
    /// <returns>成功したらtrue、失敗したらfalse。</returns>
    public static bool GetSkModeTypeMsg(BzConfig.BzClientData clientData, out string szMode, out string szType, CultureInfo culture)
    {
      MethodBase method = MethodBase.GetCurrentMethod();

      try
      {
        // When a family product's agent is present, clientData is not examined at all: the mode
        // gets a fixed message and the type is "-".
        if (BzEnvironment.IsExistAgentOfFamilyProduct())
        {
          szMode = NcMessage.GetMessage(culture, "RUA-0144");
          szType = "-";
          return true;
        }

        // 動作モードの取得
        int szModedValue = clientData.Information.Mode;

        switch (szModedValue)
        {
          case (int)DriveMode.Supervisor:
            szMode = NcMessage.GetMessage(culture, "RUA-0100");
            break;
          case (int)DriveMode.Setup:
            szMode = NcMessage.GetMessage(culture, "RUA-0101");
            break;
          case (int)DriveMode.Default:
            szMode = NcMessage.GetMessage(culture, "RUA-0103");
            break;
          case (int)DriveMode.InMemory:
            szMode = NcMessage.GetMessage(culture, "RUA-0104");
            break;
          case (int)DriveMode.PreDelete:
            szMode = NcMessage.GetMessage(culture, "RUA-0105");
            break;
          case (int)DriveMode.UserFile:
            szMode = NcMessage.GetMessage(culture, "RUA-0106");
            break;
          case (int)DriveMode.Log:
            szMode = NcMessage.GetMessage(culture, "RUA-0107");
            break;
          case (int)DriveMode.WriteOff:
            szMode = NcMessage.GetMessage(culture, "RUA-0108");
            break;
          case (int)DriveMode.Idlecapture:
            szMode = NcMessage.GetMessage(culture, "RUA-0109");
            break;
          case (int)DriveMode.ContPtct:
            szMode = NcMessage.GetMessage(culture, "RUA-0110");
            break;
          case (int)DriveMode.QuickUpdate:
            szMode = NcMessage.GetMessage(culture, "RUA-0147");
            break;
          default:
            NcLogger.Warning(method, "GetSkModeTypeMsg() Client Mode is unknown. [{0}]", szModedValue);
            szMode = "-";
            break;
        }

        // 復元方法の取得
        ushort repairType = (ushort)clientData.Information.RepairType;
        // The values 0 and 1 are compared before the RepairType enum values, so they pick the two
        // plain type messages first.
        if (repairType == 0)
        {
          szType = NcMessage.GetMessage(culture, "RUA-0116");
        }
        else if (repairType == 1)
        {
          szType = NcMessage.GetMessage(culture, "RUA-0117");
        }
        else if (repairType == (int)RepairType.RepairIdle)
        {
          // The idle and instant repair types also replace the mode text chosen above, and the
          // type is shown as "-".
          szMode = NcMessage.GetMessage(culture, "RUA-0102");
          szType = "-";
        }
        else if (repairType == (int)RepairType.RepairInstant)
        {
          szMode = NcMessage.GetMessage(culture, "RUA-0144");
          szType = "-";
        }
        else if (repairType == 3)
        {
          int defaultEnv = clientData.MultiEnv.DefaultEnv;
          String sysName = String.Empty;
          // A default environment of -1 uses a fixed message instead of searching the list.
          if (-1 == defaultEnv)
          {
            sysName = NcMessage.GetMessage(culture, "RUA-0149");
          }
          else
          {
            // Searches for the generation whose ID equals the default environment and takes the
            // name of its first entry. If none matches, sysName stays empty and is used as is.
            for (int cnt = 0; cnt < clientData.MultiEnv.Get_ME_EnvListSize() ; cnt++)
            {
              BzConfig.BzClientData_MultiEnvGeneration generationData = clientData.MultiEnv.Get_ME_GenerationData(cnt);
              if (generationData.ID == defaultEnv)
              {
                sysName = generationData.GetGenerationData(0).Name;
                break;
              }
            }
          }
          // The environment name is passed to NcMessage.GetMessage as the argument of message
          // RUA-0148.
          szType = String.Format(NcMessage.GetMessage(culture, "RUA-0148", sysName));
        }
        else
        {
          NcLogger.Warning(method, "GetSkModeTypeMsg() Client Type is unknown. [{0}]", clientData.Information.RepairType);
          szType = "-";
        }

        return true;
      }
      catch (Exception ex)
      {
        // Any exception, such as a null clientData when no family product is present, sets both
        // outputs to "?" and returns false.
        NcLogger.Error(method, "GetSkModeTypeMsg() Exception = {0}", ex.ToString());
        szMode = "?";
        szType = "?";

        return false;
      }
    }

    /// <summary>
    /// リネーム依頼APIのResponse作成メソッド
    /// </summary>
    /// <param name="resultCode">返却値</param>
    /// <param name="isReboot">再起動するか</param>
    /// <returns>正しく処理できたらTrueを返す</returns>
    private static NcResponse ChangeModeActionfromResultCode(int resultCode, bool isReboot)
    {
      NcLogger.Debug(MethodBase.GetCurrentMethod(), "ChangeModeActionfromResultCode() Start. resultCode = {0}, isReboot = {1}", resultCode, isReboot);
      // Converts a mode-change result into a response. Only 0 and -997 give success; -312 maps to
      // failure code 25, -10009 passes through, and any other value becomes failure code 22.
      switch (resultCode)
      {
        //     正常終了した。
        case 0:
          return new NcResponse(true, resultCode, NcMessage.GetMessage("RUA-0141"));
        //     再起動が必要であることをエラーとして通知する。
        case -312:
          {
            string info = string.Empty;
            // The response text is the pending-file information from GetPendingFileInfo, or a
            // fixed message when that lookup fails.
            if (!GetPendingFileInfo(ref info))
            {
              info = "MoveFileExの確認処理に失敗しました。";
            }
            return new NcResponse(false, 25, info);
          }
        case -997:
          if (isReboot)
          {
            // With isReboot set, a reboot is requested here. A failed request still returns
            // success but with code -20, and a successful one returns code 0.
            if (OsControl.OsPowerControl(OsControl.NcPowerOperation.PowerReboot) == false)
            {
              return new NcResponse(true, -20, NcMessage.GetMessage("RUA-0137"));
            }
            return new NcResponse(true, 0, NcMessage.GetMessage("RUA-0141"));
          }
          // Without isReboot, -997 is reported as success with code 0 and a different message, and
          // no reboot is attempted.
          return new NcResponse(true, 0, NcMessage.GetMessage("RUA-0138"));
        case -10009:
          return new NcResponse(false, -10009, NcMessage.GetMessage("RUA-0135"));
        default:
          return new NcResponse(false, 22, NcMessage.GetMessage("RUA-0142"));
      }
    }
  }
}
