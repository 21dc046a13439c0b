/*
 * Collects the agent's runtime facts in one static class: identity values, ports, product and OS
 * codes, feature switches and helper objects. They are read from the policy store (NcPolicy), the
 * property store (NcProperty) and HKLM values under the application base key, usually with a fixed
 * fallback when a value is missing or unreadable. Setters write the same registry values back,
 * some through an IAgentLocalControl when one is given. Methods meant for the agent process first
 * test NcManager.IsRunAgentComponent and raise a fatal bug exception otherwise, so tool or server
 * code must not call them. Shared state is a lazily loaded product ID, a cached BzProductInfo that
 * UpdateProductInfo clears after rewriting the PIC, and a code stored by
 * SetMyProductIdentificationCode.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Text;
using System.Windows.Forms;

namespace Melvato.BzProduct.Common
{
  using System.Reflection;
  using System.IO;

  using Melvato.Common;
  using Melvato.Util;
  using Melvato.Util.IO;
  using Melvato.Util.Security;
  using Melvato.Util.VpLib;
  using Str = System.String;
  using StrComp = System.StringComparison;
  using Hkey = Melvato.Util.RegistryUtil.Hkey;
  using System.Text.RegularExpressions;

  /// <summary>
  /// 製品を運用する上でのデータを扱うクラスです。製品の基本的な情報を参照するために利用できます。
  /// </summary>
  public static class BzEnvironment
  {
    /// <summary>
    /// Backing field for ProductId. Null means "not loaded yet", so the getter reads the
    /// "Product.ID" property on first use and keeps the result; if that property itself yields
    /// null, every later read queries the store again.
    /// </summary>
    private static string productId = null;
    /// <summary>
    /// Holds the BzProductInfo built by GetMyBzProductInfo once its product and grade IDs have
    /// passed validation. UpdateProductInfo resets it to null after changing the PIC, so the next
    /// GetMyBzProductInfo call rebuilds it from policy and registry.
    /// </summary>
    private static BzProductInfo _cacheProductInfo = null;
    /// <summary>
    /// Receives the code passed to SetMyProductIdentificationCode. A null argument leaves the
    /// previous value in place, so the field only ever moves from one non-null string to another.
    /// </summary>
    private static string myPIC = null;

    /// <summary>
    /// 製品ＩＤフィールドのゲット／セットを行います。<br />
    /// システムを制御する共通定義ファイル common.dll が未定義の場合、または getプロパティ名 プロパティ名.dll が未定義の場合はエラーになります。<br />
    /// </summary>
    public static string ProductId
    {
      // The first read loads the property and stores it; later reads return the stored string even
      // if the property changes, until the setter assigns a new value.
      get
      {
        if (productId == null)
        {
          productId = NcProperty.GetProperty("Product.ID");
        }
        return productId;
      }
      // Assigning null here makes the next get reload the value from the "Product.ID" property.
      set
      {
        productId = value;
      }
    }

    /// <summary>
    /// Compares the product ID with the literal "30" by calling Equals on ProductId, so this call
    /// throws when ProductId is null; IsMelriraProduct further down puts the literal first and
    /// returns false in that case.
    /// </summary>
    public static bool IsMELRIRA()
    {
      return ProductId.Equals("30");
    }

    /// <summary>
    /// 初期値ポート番号を取得するプロパティです。<br />
    /// propキー名 Default.BzAgent.PortNo が未定義の場合は 18220 を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static int GetDefaultAgentPort()
    {
      // Falls back to 18220 when the "Default.BzAgent.PortNo" property is absent. GetMyAgentPort
      // and the non-coexistence branch of GetAgentPort use this as the default they return when
      // policy gives no usable port.
      return NcProperty.GetPropertyAsInt("Default.BzAgent.PortNo", 18220);
    }

    /// <summary>
    /// Default for the coexistence case: GetAgentPort uses this value, 18237 unless the
    /// "Default.PNBzAgent.PortNo" property sets another, when the fixed agent key reports
    /// FamilyProduct = 1.
    /// </summary>
    public static int GetDefaultPNAgentPort()
    {
      return NcProperty.GetPropertyAsInt("Default.PNBzAgent.PortNo", 18237);
    }

    // MELRIRA
    public static int GetDefaultINSAgentPort()
    {
      // Default used by GetMyINSAgentPort when "/Agent/PortNoINS" is missing; 18300 applies only
      // if the "Default.INSAgent.PortNo" property is also absent.
      return NcProperty.GetPropertyAsInt("Default.INSAgent.PortNo", 18300);
    }
    
    /// <summary>
    /// マニュアルプロダクトがインストールされているかどうか調べます。
    /// </summary>
    /// <returns>true は インストール済み。false は インストールされていない。 </returns>
    public static bool IsInstalledManualProduct()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();
      // A null install path means no install value is recorded, so the method returns false at
      // once without logging. Otherwise the directory must also exist on disk, so a leftover
      // registry value pointing at a deleted folder still yields false.
      string path = NcEnvironment.GetInstallPathOf(NcComponent.Manual);
      if (path == null) return false;                     // レジストリ値が存在しない場合

      bool res = FileUtil.ExistDirectory(path);
      NcLogger.Trace(mb, "[BzEnv] " + "マニュアル はインストール{0}", res ? "しています" : "されていません");
      return res;
    }

    /// <summary>
    /// マニュアルのtopページへのフルパスを返します。
    /// </summary>
    /// <returns></returns>
    public static string GetManualTopPagePath()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      // Reuses IsInstalledManualProduct, so a recorded path whose directory is gone returns null
      // here as well. After that the install path is looked up a second time and returned as is;
      // no file name is appended to it.
      if (! IsInstalledManualProduct()) return null;

      string path = NcEnvironment.GetInstallPathOf(NcComponent.Manual);
      NcLogger.Trace(mb, "[BzEnv] " + "マニュアル は \"{0}\" です。", path);
      return path;
    }



    /// <summary>
    /// 格納側のポリシーから、自エージェントがサーバ接続に用いる ポート番号 を返すメソッドです。<br />
    /// システムを制御する担当クラスで設定された値を返します。<br />
    /// システムを制御する担当クラスが未定義の場合は、固定の初期値を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static int GetMyAgentPort()
    {
      // Agent-only guard: outside the agent process the call ends in a fatal bug exception with
      // message BZP-1002 before policy is touched.
      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1002"));

      int defaultPort = GetDefaultAgentPort();

      // The policy value overrides the default. Example: "/Agent/PortNo" = "18500" returns 18500;
      // a missing value returns the default at once; a value NumberUtil.ToInt cannot convert gets
      // the default passed to it as fallback.
      string v = NcPolicy.GetValue("/Agent/PortNo");
      if (v == null) return defaultPort;
      return NumberUtil.ToInt(v, defaultPort);
    }



    /// <summary>
    /// 格納側のポリシーから、自エージェントがサーバ接続に用いる ポート番号 を返すメソッドです。<br />
    /// システムを制御する担当クラスで設定された値を返します。<br />
    /// システムを制御する担当クラスが未定義の場合は、固定の初期値を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static int GetMyINSAgentPort()
    {
      // Same guard and message as GetMyAgentPort; only the policy path and the default differ.
      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1002"));

      int defaultPort = GetDefaultINSAgentPort();

      // Reads "/Agent/PortNoINS". A null result returns the INS default directly; otherwise
      // NumberUtil.ToInt converts the text with that default as its fallback.
      string v = NcPolicy.GetValue("/Agent/PortNoINS");
      if (v == null) return defaultPort;
      return NumberUtil.ToInt(v, defaultPort);
    }

    
    /// <summary>
    /// 自エージェントが保持している 機器ＩＤ をクリアします。<br />
    /// </summary>
    [Obsolete("ClearMyDeviceID を使用してください。")]
    public static void ClearMyMachineID()
    {
      // Writes DWORD 0 into the MCID value instead of deleting it. Registry errors are logged and
      // swallowed here, unlike SetMachineID, which wraps them in a BzEnvironmentException.
      MethodBase mb = MethodBase.GetCurrentMethod();

      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1014"));

      try
      {
        RegistryUtil.SetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "MCID", 0);
        NcLogger.Information(mb, "[BzEnv] " + "ClearMyMachineID()");
      }
      catch(Exception e)
      {
        NcLogger.Error(mb, "[BzEnv] " + "ClearMyMachineID(): Error {0} {1}", e.GetType().ToString(), e.Message);
      }
    }

    /// <summary>
    /// 格納側のポリシーから、自エージェントの 機器ＩＤ を返すメソッドです。<br />
    /// </summary>
    /// <returns></returns>
    public static int GetMyMachineID()
    {
      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1014"));
      // Reads the machine ID through policy path "/Agent/MachineID", not straight from the MCID
      // registry value that ClearMyMachineID and SetMachineID write; 0 is returned when policy has
      // no value.
      return NcPolicy.GetValueAsInt("/Agent/MachineID", 0);
    }



    /// <summary>
    /// 自エージェントが保持している 機器ＩＤ をクリアします。<br />
    /// </summary>
    public static void ClearMyDeviceID()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1014"));

      try
      {
        // Stores an empty string rather than deleting the value. GetMyDeviceID returns an empty
        // string both for this cleared state and when the value is missing, so callers see the
        // same result either way.
        RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "DeviceID", Str.Empty);
        NcLogger.Information(mb, "[BzEnv] " + "ClearMyDeviceID()");
      }
      catch (Exception e)
      {
        NcLogger.Error(mb, "[BzEnv] " + "ClearMyDeviceID(): Error {0} {1}", e.GetType().ToString(), e.Message);
      }
    }


    /// <summary>
    /// 自エージェントが保持している ManageService 格納サーバが認識した機器IDを返すメソッドです。<br />
    /// 接続することでこの値は更新されます。<br />
    /// </summary>
    /// <returns></returns>
    public static string GetMyDeviceID()
    {
      // The device ID is read straight from the registry under the application base key, not
      // through policy. Any exception, including a missing value, is turned into an empty string.
      if (NcManager.IsRunAgentComponent == false)
      {
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1014"));
      }
      try
      {
        return RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "DeviceID");
      }
      catch (Exception)
      {
        return Str.Empty;
      }
    }


    /// <summary>
    /// 自エージェントが引数の値で保持している情報ＤＢの機器ＩＤを更新する機能です。
    /// </summary>
    public static void SetDeviceID(string deviceId)
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      if (NcManager.IsRunAgentComponent == false)
      {
        BugException.ThrowFatalBugException(mb, NcMessage.GetMessage("BZP-1014"));
      }

      try
      {
        // The ID is logged before the write so a failed write still leaves a trace. Any registry
        // exception becomes a BzEnvironmentException carrying message BZP-1031 with the original
        // message text; the original exception object is not attached.
        NcLogger.Trace(mb, "[BzEnv] " + "機器管理ＩＤの記録 = {0}", deviceId);
        RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "DeviceID", deviceId);
      }
      catch (Exception e)
      {
        throw new BzEnvironmentException(NcMessage.GetMessage("BZP-1031", e.Message));
      }
    }
    
    /// <summary>
    /// 格納側のポリシーから、自エージェントが前回接続した ManageService 格納サーバのＩＤ を返すメソッドです。<br />
    /// </summary>
    /// <returns></returns>
    public static int GetPreviousConnectServerId()
    {
      // Thin pass-through: the server ID storage lives in NcEnvironment, and this class only
      // exposes it next to the other agent identity values.
      return NcEnvironment.GetPreviousConnectServerId();
    }


    /// <summary>
    /// 自エージェントが保持している 前回接続時の ManageService 格納サーバのＩＤ を引数で渡された値で更新する機能です。<br />
    /// </summary>
    /// <param name="serverId"></param>
    public static void SetPreviousConnectServerId(int serverId)
    {
      // Pass-through to NcEnvironment; no agent-mode check is made here, unlike most setters in
      // this class.
      NcEnvironment.SetPreviousConnectServerId(serverId);
    }
   


    /// <summary>
    /// 格納側のポリシーから、自エージェントの 機器番号 を返すメソッドです。<br />
    /// システムを制御する担当クラスで設定された値を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static string GetMyMachineNo()
    {
      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1015"));

      // Returns the policy value as is; null comes back when "/Agent/MachineNo" is not defined.
      return NcPolicy.GetValue("/Agent/MachineNo");
    }


    /// <summary>
    /// 格納側のポリシーから、自エージェントの 資産管理番号 を返すメソッドです。<br />
    /// システムを制御する担当クラスで設定された値を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static string GetMyAssetNo()
    {
      // Offline installations skip the agent guard and policy entirely and read AssetNo from the
      // "OfflineAgent" subkey under the "product.registry.basekey" property. Registry exceptions
      // on this path are not caught here.
      if (BzManagePolicyUtil.IsOfflineEnvironment())
      {
        return RegistryUtil.GetString(Hkey.HKLM, Str.Format("{0}\\OfflineAgent", NcProperty.GetProperty("product.registry.basekey")), "AssetNo");
      }

      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1015"));

      // Policy may hand back the unresolved macro text "[Reg:{HKLM_APPBASE}:ASSETNO]" instead of a
      // value; the comparison below ignores case and runs only for non-null results.
      string ast = NcPolicy.GetValue("/Agent/AssetNo");


      if (ast != null && true == ast.Equals("[Reg:{HKLM_APPBASE}:ASSETNO]", StrComp.OrdinalIgnoreCase))
      {
        //レジストリ存在確認に失敗しているので、もう一度取得を試みる
        NcLogger.Error(MethodBase.GetCurrentMethod(), "資産管理番号のレジストリ存在確認が失敗したため、再度取得を実行します。 = {0}", ast);

        // Up to two direct reads of the ASSETNO value. A read that throws sleeps 500 ms and loops;
        // a successful read breaks out at once. Trace: first read throws, 500 ms pause, second
        // read returns "A-1", so ast becomes "A-1". If both throw, ast still holds the macro text.
        for (int i = 0; i < 2; i++)
        {
          try
          {
            ast = RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "ASSETNO");
          }
          catch (Exception)
          {
            ThreadUtil.Sleep(500);
            continue;
          }
          break;
        }

        // Still equal to the macro text means both retries failed. The asset number is then taken
        // as not given at install time and becomes an empty string instead of the placeholder.
        if (true == ast.Equals("[Reg:{HKLM_APPBASE}:ASSETNO]", StrComp.OrdinalIgnoreCase))
        {
          NcLogger.Error(MethodBase.GetCurrentMethod(), "資産管理番号のレジストリ存在確認のリトライも失敗したため、資産管理番号がインストール時に未指定と見なし処理を継続します。");
          ast = "";
        }
      }

      // The debug check avoids building the log call when debug output is off.
      if (NcLogger.ValidDebug())
      {
        NcLogger.Debug(MethodBase.GetCurrentMethod(), "資産管理番号(AssetNo) = {0}", ast);
      }
      return ast;
    }

    /// <summary>
    /// 格納側のポリシーから、自エージェントの 資産管理番号 を返すメソッドです。<br />
    /// システムを制御する担当クラスで設定された値を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static string GetMyOldAssetNo()
    {
      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1015"));

      // Unlike GetMyAssetNo there is no placeholder handling here; the policy value, possibly
      // null, is returned as read. Only an exception from the policy read is turned into an empty
      // string, after a trace of the exception.
      try
      {
        string ast2 = NcPolicy.GetValue("/Agent/OldAssetNo");
        if (NcLogger.ValidDebug())
        {
          NcLogger.Debug(MethodBase.GetCurrentMethod(), "旧資産管理番号(OldAssetNo) = {0}", ast2);
        }
        return ast2;
      }
      catch (Exception ex)
      {
        NcLogger.TraceException(ex);
        return "";
      }
    }



    /// <summary>
    /// 自ＰＣのマシン名を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static string GetMyMachineName()
    {
      // No agent-mode check: any component may ask for the OS computer name.
      return OsInformation.GetComputerName();
    }



    /// <summary>
    /// 自ＰＣのＳＩＤ値を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static string GetMyMachineSID()
    {
      // Allowed in both agent and tool modes; other modes end in a fatal bug exception.
      if (NcManager.IsRunAgentComponent == false && NcManager.IsRunToolComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1015"));

      try
      {
        // USER SIDの最終値-以下削除⇒SIDを取得済みのため除去
        string sid = UserInformation.CurrentUserSid().Value;
        // The machine part of a Windows SID is the user SID without its last sub-authority.
        // Example: "S-1-5-21-11-22-33-1001" becomes "S-1-5-21-11-22-33". A SID with no '-' makes
        // LastIndexOf return -1, Substring throws, and the catch returns null.
        return sid.Substring(0, sid.LastIndexOf('-'));
      }
      catch (Exception ex)
      {
        NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetMyMachineSID() 処理中に例外が発生。内容：{0}", ex.Message);
        return null;
      }
    }



    /// <summary>
    /// 格納側のポリシーから、自エージェントが動作する製品のバージョン情報を返すメソッドです。<br />
    /// システムを制御する担当クラスで設定された値を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static VersionInfo GetMyVersion()
    {
      // Missing values default to -1 so they fail the check below. Version must be at least 1
      // while level and minor may be 0. Example: 5/0/3 builds VersionInfo(5,0,3); version 0 or a
      // missing minor throws AbnormalEndException with code 55 and message BZP-1005.
      int version = NcPolicy.GetValueAsInt("/Product/Version", -1);
      int level = NcPolicy.GetValueAsInt("/Product/Level", -1);
      int minor = NcPolicy.GetValueAsInt("/Product/Minor", -1);

      if (version <= 0 || level < 0 || minor < 0)
        throw new AbnormalEndException(55, NcMessage.GetMessage("BZP-1005"));

      return new VersionInfo(version, level, minor);
    }



    /// <summary>
    /// 格納側のポリシーから、自エージェントが動作する製品情報クラスのインスタンスを返すメソッドです。<br />
    /// システムを制御する担当クラスで設定された値を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static BzProductInfo GetMyBzProductInfo()
    {
      // Cache hit returns the same instance to every caller, so callers that modify it change what
      // later callers see.
      if (_cacheProductInfo != null)
      {
        return _cacheProductInfo;
      }

      BzProductInfo info = new BzProductInfo();

      info.ProductDisplayName = NcPolicy.GetValue("/Product/DisplayName");
      info.ProductDisplayVersion = NcPolicy.GetValue("/Product/DisplayVersion");
      info.ProductName = NcPolicy.GetValue("/Product/ProductName");
      info.ProductID = NcPolicy.GetValueAsInt("/Product/ProductID", 0);
      info.GradeName = NcPolicy.GetValue("/Product/GradeName");
      info.GradeID = NcPolicy.GetValueAsInt("/Product/GradeID", 0);
      // GetMyVersion can throw here; since the cache is set only at the end, a failure leaves it
      // empty and the next call tries again.
      info.Version = GetMyVersion();
      info.MelvatoDBConfigVersion = NcProperty.GetPropertyAsInt("Melvato.ConfigurationVersion", 0);
      // The LL code is decrypted from the registry and parsed as an int. Example: "123" gives
      // AegisDBConfigVersion 123 and LLCode "123"; "007" gives 7 and LLCode "7"; "A1" fails to
      // parse, keeps 0, and the branch below stores the raw "A1" as LLCode; a missing value yields
      // 0 and an empty LLCode.
      info.AegisDBConfigVersion = GetLLOptionCode();
      // レジストリの値はセットしないと存在しないので、レジストリに値があればこちらを使用する。
      if (info.AegisDBConfigVersion == 0)
      {
        int intAeg = 0;
        info.LLCode = GetLLCode();
        if (int.TryParse(info.LLCode, out intAeg))
        {
          info.AegisDBConfigVersion = intAeg;
        }
      }
      else
      {
        // With a non-zero parsed value, LLCode is rebuilt from the number, so leading zeros or
        // surrounding spaces in the stored text do not survive.
        info.LLCode = info.AegisDBConfigVersion.ToString();
      }

      info.LLType = GetLLOptionType();
      info.PIC = GetMyProductIdentificationCode();

      // Validation happens after all fields are filled, so a missing ProductID or GradeID (0 from
      // the defaults above) throws AbnormalEndException 55 with BZP-1006 and nothing is cached.
      if (info.ProductID <= 0 || info.GradeID <= 0)
        throw new AbnormalEndException(55, NcMessage.GetMessage("BZP-1006"));

      // Only a fully validated object reaches the cache; UpdateProductInfo is the one place in
      // this class that clears it.
      _cacheProductInfo = info;

      return info;
    }

  // MELRIRA
  private static int GetLLOptionCode()
    {
      try
      {
        // Any failure maps to 0: an empty string from a missing value, non-numeric text, or a
        // number outside the int range all make int.Parse throw.
        return int.Parse(GetLLCode());
      }
      catch (Exception)
      {
        return 0;
      }
    }

    /// <summary>
    /// 利用タイプを取得します
    /// </summary>
    /// <returns></returns>
    public static int GetLLOptionType()
    {
      try
      {
        // Missing policy value gives 0 through the default argument; an exception from the policy
        // layer also gives 0.
        return NcPolicy.GetValueAsInt("/Product/LLType", 0);
      }
      catch (Exception)
      {
        return 0;
      }
    }

    /// <summary>
    /// 自エージェントの製品識別コードを取得します。<br />
    /// </summary>
    /// <returns></returns>
    public static string GetMyProductIdentificationCode()
    {
      try
      {
        // The registry PIC under the application base key wins. Any exception from that read is
        // swallowed and the code falls back to the "Product.PIC" property, or to an empty string
        // when that property is also absent.
        return RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "PIC");
      }
      catch { }

      // No code installed anywhere gives an empty one: what it gates stays off (PIC.getFunc refuses it, BZP-6047).
      return NcProperty.HasProperty("Product.PIC") ? NcProperty.GetProperty("Product.PIC") : string.Empty;
    }

    /// <summary>
    /// 製品識別コード
    /// </summary>
    /// <param name="pic"></param>
    public static void SetMyProductIdentificationCode(string pic)
    {
      // Null input is ignored so an earlier non-null code is kept.
      if (pic != null) myPIC = pic;
    }

    /// <summary>
    /// PICの作成
    /// </summary>
    /// <returns></returns>
    public static string MakeProductIdentificationCode()
    {
      // Builds a new code from the product and base configuration files through PIC.mkpic. The
      // result is only returned: it is neither stored in the registry nor placed in the product
      // info cache.
      return PIC.mkpic(NcProperty.GetProductConfigFile(), NcProperty.GetBaseConfigFile());
    }

    /// <summary>
    /// Agentのレジストリから公開テナント情報を取得する。
    /// <br />
    /// </summary>
    /// <returns></returns>
    public static String GetMyPublicTenantsInfo1()
    {
      // Errors from the policy layer are swallowed and reported as null, the same result as an
      // undefined value.
      try
      {
        return NcPolicy.GetValue("/Agent/PublicTenantInfo1");
      }
      catch { }
      return null;
    }

    /// <summary>
    /// Agentのレジストリから公開テナント情報を取得する。
    /// <br />
    /// </summary>
    /// <returns></returns>
    public static String GetMyPublicTenantsInfo2()
    {
      // Same handling as GetMyPublicTenantsInfo1 for the second tenant information value.
      try
      {
        return NcPolicy.GetValue("/Agent/PublicTenantInfo2");
      }
      catch { }
      return null;
    }
    #region 製品選択機能関連

    #region プロダクトリリース種別関連メソッド
    /// <summary>
    /// 指定器のPICよりプロダクトリリース種別を取得する。
    /// </summary>
    /// <param name="pic">PIC</param>
    /// <returns>プロダクトリリース種別</returns>
    public static BzDefine.ProductReleaseType GetMyProductReleaseType(string pic)
    {
      int gid;
      int pid;
      int dbConfVer;
      int aegisDbConfVer;
      VersionInfo ver;
      BzAgreementInfo agreementInfo;
      // PIC.getPro fills several out values, but only the fourth one, aegisDbConfVer, decides the
      // release type through PIC.CvPRT; the others are discarded.
      PIC.getPro(pic, out pid, out gid, out dbConfVer, out aegisDbConfVer, out ver, out agreementInfo);
      return PIC.CvPRT(aegisDbConfVer);
    }

    /// <summary>
    /// 自エージェントのPICよりプロダクトリリース種別を取得する。(自エージェント用)
    /// </summary>
    /// <returns>プロダクトリリース種別</returns>
    public static BzDefine.ProductReleaseType GetMyProductReleaseType()
    {
      // Uses the agent's own code from GetMyProductIdentificationCode, so the registry PIC takes
      // priority over the "Product.PIC" property.
      return GetMyProductReleaseType(GetMyProductIdentificationCode());
    }

    /// <summary>
    /// 自エージェントのプロダクトリリース種別をテキストで取得する。
    /// </summary>
    /// <returns>プロダクトリリース種別のテキスト</returns>
    public static string GetMyProductReleaseTypeText()
    {
      // Release types not listed here, including any added to the enum later, fall to the default
      // branch and show message BZP-6004.
      switch (GetMyProductReleaseType())
      {
        case BzDefine.ProductReleaseType.Normal:
          return NcMessage.GetMessage("BZP-6001");	//ＰＩＣ：通常版
        case BzDefine.ProductReleaseType.Freemium:
          return NcMessage.GetMessage("BZP-6002");	//ＰＩＣ：フリーミアム版
        case BzDefine.ProductReleaseType.NotForRelease:
          return NcMessage.GetMessage("BZP-6003");	//ＰＩＣ：非流通品
        default:
          return NcMessage.GetMessage("BZP-6004");	//ＰＩＣ：不明
      }
    }

    #endregion
    #region 制限機能存在確認メソッド
    /// <summary>
    /// 製品が所有している制限機能をチェックして
    /// 表示用の文言をリストにして返す
    /// </summary>
    /// <returns>表示文言のリスト</returns>
    public static List<string> GetMyProductDisplayInfoOther()
    {
      // The list ends up with one to three entries: the driver failure entry is optional, the
      // restriction entry is added on both branches, and the mail log entry is added only for ON
      // or OFF.
      List<string> productInfoList = new List<string>();

      int fileOpeLogSetting;
      try
      {
        // GetFileOperationLogSetting rethrows when its value is missing or unreadable; the empty
        // catch below lets the list carry on without that entry. Only setting value 3 adds the
        // BZP-3023 line.
        fileOpeLogSetting = BzEnvironment.GetFileOperationLogSetting();
        if (fileOpeLogSetting == 3)  //インストール時失敗、再施行しても失敗を選択、文字列を追加
          productInfoList.Add(string.Format("{0}", NcMessage.GetMessage("BZP-3023")));  //ファイル操作ログドライバのインストール失敗
      }
      catch
      {
      }

      //制約確認
      if (BzEnvironment.ValidSkipRestriction())
      {
        // Entries use the form "label:state", for example BZP-3022 followed by RUA-0255 when
        // ValidSkipRestriction is true and RUA-0256 otherwise.
        productInfoList.Add(string.Format("{0}:{1}", NcMessage.GetMessage("BZP-3022"), NcMessage.GetMessage("RUA-0255")));	//ＤＴＫ連携が有効
      }
      else
      {
        productInfoList.Add(string.Format("{0}:{1}", NcMessage.GetMessage("BZP-3022"), NcMessage.GetMessage("RUA-0256")));	//ＤＴＫ連携が無効
      }

      //メール送信無しログフラグ確認
      switch (BzEnvironment.ValidNoMailLogDriver())
      {
        case BzDefine.OnOfFlag.ON:
          productInfoList.Add(string.Format("{0}:{1}", NcMessage.GetMessage("BZP-3021"), NcMessage.GetMessage("RUA-0255"))); //ログパス取得オプションが有効
          break;
        case BzDefine.OnOfFlag.OFF:
          productInfoList.Add(string.Format("{0}:{1}", NcMessage.GetMessage("BZP-3021"), NcMessage.GetMessage("RUA-0256")));
          break;
      }

      return productInfoList;
    }

    /// <summary>
    /// レジストリより制約いずれかの制約が削除されているかどうかを行う
    /// </summary>
    /// <returns>SkipRestrictionが0または存在しない場合:true、0以外の場合:false</returns>
    public static bool ValidSkipRestriction()
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

      try
      {
        // SkipRestriction = 0 returns true and any non-zero value such as 1 returns false. A
        // missing or unreadable value lands in the catch and also returns true.
        uint dtkVal = RegistryUtil.GetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "SkipRestriction");
        NcLogger.Trace(mb, "DTK連携フラグあり:{0}", dtkVal);
        return (dtkVal != 0) ? false : true;
      }
      catch
      {
        NcLogger.Trace(mb, "DTK連携フラグなし");
        return true;
      }
    }

    /// <summary>
    /// エージェントのレジストリのSkipRestrictionフラグが0または存在しなければtrueを返す
    /// </summary>
    /// <returns>SkipRestrictionが0または存在しない場合:true、0以外の場合:false</returns>
    public static bool ValidSkipRestrictionAgentFixation()
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

      try
      {
        // Same mapping as ValidSkipRestriction, but the key is getAgentBasekey(), built from the
        // "product.registry.basekey" property plus "\Agent", instead of the running component's
        // application base key.
        uint dtkVal = RegistryUtil.GetDword(Hkey.HKLM, getAgentBasekey(), "SkipRestriction");
        NcLogger.Trace(mb, "DTK連携フラグあり:{0}", dtkVal);
        return (dtkVal != 0) ? false : true;
      }
      catch
      {
        NcLogger.Trace(mb, "DTK連携フラグなし");
        return true;
      }
    }

    /// <summary>
    /// レジストリよりメール送信無しログフラグ存在確認メソッド
    /// </summary>
    /// <returns>フラグが0の場合:ON、0以外の場合:OFF、存在しない場合:OTHER</returns>
    public static BzDefine.OnOfFlag ValidNoMailLogDriver()
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

      try
      {
        const string MAIL_LOG_DRIVER_FLAG = "NoMailLogDriver";

        // The mapping is inverted compared with a plain switch: NoMailLogDriver = 0 gives ON, any
        // non-zero value gives OFF, and a missing or unreadable value gives OTHER.
        uint mailLogVal = RegistryUtil.GetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, MAIL_LOG_DRIVER_FLAG);
        NcLogger.Trace(mb, "メール送信ログフラグあり:{0}", mailLogVal);

        return (mailLogVal != 0) ? BzDefine.OnOfFlag.OFF : BzDefine.OnOfFlag.ON;
      }
      catch
      {
        NcLogger.Trace(mb, "メール送信ログフラグなし");
        return BzDefine.OnOfFlag.OTHER;
      }
    }
    #endregion
    #endregion

    /// <summary>
    /// iNetSec Smart Finder連携をするか
    /// true  : 連携をする。iNetSec Smart FinderのITPNAgent分はDisableにする。
    /// false : 連携をしない。(既定値) iNetSec Smart FinderのITPNAgent分はPingだけする。
    /// </summary>
    /// <returns></returns>
    public static bool ValidUseINS()
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

      try
      {
        // Only the exact DWORD 1 enables the link; 0, 2 or any other value returns false. A read
        // failure is traced and also ends in false.
        if (1u == RegistryUtil.GetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "UseINS"))
        {
          return true;
        }
      }
      catch
      {
        NcLogger.Trace(mb, "iNetSec Smart Finder連携なし");
      }
      return false;
    }

    /// <summary>
    /// 自OSのOSIDを返す。
    /// </summary>
    /// <returns></returns>
    public static int GetMyOsID()
    {
      // 1 is the result for tool mode, for a disabled OQR_ML feature and for any exception. The
      // tool check comes before the agent guard, so tools get 1 instead of a fatal bug exception.
      int defResult = 1; // unknown
      if (NcManager.IsRunToolComponent)
      {
        return defResult; //ツールからも呼ばれる
      }

      if (NcManager.IsRunAgentComponent == false)
      {
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1015"));
      }

      try
      {
        // The OS ID from policy is used only when feature "OQR_ML" is enabled for this product;
        // "/Agent/OsID" missing from policy also gives 1.
        if (UseFunctional("OQR_ML"))
        {
          return NcPolicy.GetValueAsInt("/Agent/OsID", defResult);
        }
        else
        {
          return defResult;
        }
      }
      catch (Exception)
      {
        return defResult;
      }
    }

    /// <summary>
    /// 動作しているOSのアーキテクチャコード値を返します。<br />
    /// 自OSのOSコードの先頭3文字を返す。
    /// </summary>
    /// <returns></returns>
    public static string GetCurrentOsArchitectureCode()
    {
      // Takes the first three characters of the full OS code, so GetCurrentOsCode must return a
      // string of at least three characters; a null or shorter code makes Substring throw.
      return GetCurrentOsCode().Substring(0, 3);
    }

    /// <summary>
    /// OsBuildNo=>ProductNameVersionを取得
    /// </summary>
    /// <param name="oc"></param>
    /// <returns></returns>
    public static string GetProductNameVersion(OsClassification oc)
    {
      string productNameVersion = "";
      StringBuilder sbProductNamePath = new StringBuilder();

      // Builds a policy path with filters on MajorVersion, MinorVersion and IsServer. Example: 10,
      // 0 and a client OS give
      // ".../OsBuildNoProductNameVersion[@MajorVersion=10][@MinorVersion=0][@IsServer='false']".
      sbProductNamePath.Append("/Common/OsCode/OsBuildNoProductNameVersionList/OsBuildNoProductNameVersion");
      sbProductNamePath.Append("[@MajorVersion=" + oc.MajorVersion + "]");
      sbProductNamePath.Append("[@MinorVersion=" + oc.MinorVersion + "]");
      sbProductNamePath.Append("[@IsServer='" + (oc.IsServer ? ("true") : ("false")) + "']");

      // BuildNo and ProductNameVersion come back as two arrays read from the same matching
      // elements and are paired by index. A null array or arrays of different length skip the
      // search, leaving the empty string as result.
      string[] buildNo = NcPolicy.GetAttributeValues(sbProductNamePath.ToString(), "BuildNo");
      string[] proNameVer = NcPolicy.GetAttributeValues(sbProductNamePath.ToString(), "ProductNameVersion");

      if (buildNo != null && proNameVer != null && buildNo.Length == proNameVer.Length)
      {
        string sysBuildNo = oc.BuildNo.ToString();
        for (int i = 0; i < buildNo.Length; i++)
        {
          // Each BuildNo attribute is used as a regular expression, and the first pattern that
          // matches wins. Patterns without ^ and $ match anywhere, so "190" matches build "19045";
          // list order in policy therefore decides between overlapping patterns.
          if (Regex.IsMatch(sysBuildNo, buildNo[i]))
          {
            productNameVersion = proNameVer[i];
            break;
          }
        }
      }
      NcLogger.Trace(MethodBase.GetCurrentMethod(), "ProductNameVersion={0}", productNameVersion);

      return productNameVersion;
    }

    /// <summary>
    /// 自OSのOSコードを返す。
    /// /Common/OsCode/OsNameList/OsNameCode で該当する項目の code 属性を参照する。
    /// </summary>
    /// <returns></returns>
    public static string GetCurrentOsCode()
    {
      // ユーティリティメソッドを用いてOSを調査する

      string versionInfo = "";
      MethodBase mb = MethodBase.GetCurrentMethod();
      // A null classification means the OS could not be inspected; the lookup then runs with a
      // default OsClassification and no product name suffix.
      OsClassification myOS = OsInformation.GetOsClassification();

      if (myOS == null)
      {
        NcLogger.Error(mb, "[BzEnv] " + "ＯＳ判断に失敗しました。");
        return getOsCode(new OsClassification(), versionInfo);
      }

      string productNameVersion = GetProductNameVersion(myOS);
      // First lookup uses every field plus the product name found from the build number; a
      // non-null code ends the search.
      string osCode = getOsCode(myOS, productNameVersion);
      if (osCode != null)
      {
        NcLogger.Trace(mb, "[BzEnv] " + "OSコードは '{0}' です。", osCode);
        return osCode;
      }

      // Second try with service pack numbers forced to 0. The change stays on myOS, so the third
      // try below has both service pack and suite cleared.
      myOS.ServicePackMajorVersion = 0; // 0 SPビルド番号取得＆レジストリが不正出力項目
      myOS.ServicePackMinorVersion = 0;

      osCode = getOsCode(myOS, productNameVersion);
      if (osCode != null)
      {
        NcLogger.Warning(mb, "[BzEnv] " + "OSコードは '{0}' です。（SP判断ができませんでした)", osCode);
        myOS.Describe();
        return osCode;
      }

      // Third try additionally clears SuitePersonal, so only major, minor, CPU bits and the
      // product name suffix still distinguish the OS.
      myOS.SuitePersonal = 0;
      osCode = getOsCode(myOS, productNameVersion);
      if (osCode != null)
      {
        NcLogger.Warning(mb, "[BzEnv] " + "OSコードは '{0}' です。(種別識別に失敗しました)", osCode);
        myOS.Describe();
        return osCode;
      }

      NcLogger.Error(mb, "[BzEnv] " + "ＯＳ判断に失敗しました。");
      myOS.Describe();
      // After every narrowed lookup has failed, the result is whatever the default classification
      // maps to in policy, possibly null.
      return getOsCode(new OsClassification(), versionInfo);
    }

    /// <summary>
    /// 引数のＯＳ情報から、管理システムのOSコード体系で一致する値を名称一覧から求めて返します。<br />
    /// 求められなかった場合は null を返します。<br />
    /// </summary>
    /// <param name="oc"></param>
    /// <returns></returns>
    private static string getOsCode(OsClassification oc, string productNameVersion = "")
    {
      // Builds the "mms" key as major.minor.suite(3 digits)-spMajor.spMinor$cpuBit. Example: 10,
      // 0, suite 256, SP 0.0, 64-bit gives "10.0.256-0.0$64"; with product name "22H2" it becomes
      // "10.0.256-0.0$64$22H2".
      string slashName = StringUtil.Format("{0}.{1}.{2:D3}-{3}.{4}${5}",
        oc.MajorVersion, oc.MinorVersion, oc.SuitePersonal, oc.ServicePackMajorVersion, oc.ServicePackMinorVersion, oc.CpuBit);

      if (!string.IsNullOrEmpty(productNameVersion))
      {
        slashName = slashName + "$" + productNameVersion;
      }

      // Looks for the OsNameCode element whose "mms" attribute equals the key and returns its
      // "code" attribute; the summary above notes null when no element matches.
      return NcPolicy.GetAttributeValue("/Common/OsCode/OsNameList/OsNameCode", "mms", slashName, "code");
    }

    /// <summary>
    /// 管理システムに記録できる形式に整形したOS名文字列を返します。
    /// セキュリティアップデートの判定に必要なビルド番号のみを整形します。
    /// </summary>
    /// <returns></returns>
    public static string GetCheckFormatOsCode()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();
      // Runs the same narrowing cascade as GetCurrentOsCode, but each step only formats the
      // fields: there is no policy lookup and no product name suffix.
      OsClassification myOS = OsInformation.GetOsClassification();

      if (myOS == null)
      {
        NcLogger.Error(mb, "[BzEnv] " + "ＯＳ判断に失敗しました。");
        return getOsCodeFormat(new OsClassification());
      }

      string osCode = getOsCodeFormat(myOS);
      if (osCode != null)
      {
        NcLogger.Trace(mb, "[BzEnv] " + "OSコードは '{0}' です。", osCode);
        return osCode;
      }

      // These assignments change myOS for the later attempts, as in GetCurrentOsCode, so the third
      // format has both service pack and suite at 0.
      myOS.ServicePackMajorVersion = 0; // 0 SPビルド番号取得＆レジストリが不正出力項目
      myOS.ServicePackMinorVersion = 0;

      osCode = getOsCodeFormat(myOS);
      if (osCode != null)
      {
        NcLogger.Warning(mb, "[BzEnv] " + "OSコードは '{0}' です。（SP判断ができませんでした)", osCode);
        myOS.Describe();
        return osCode;
      }

      myOS.SuitePersonal = 0;
      osCode = getOsCodeFormat(myOS);
      if (osCode != null)
      {
        NcLogger.Warning(mb, "[BzEnv] " + "OSコードは '{0}' です。(種別識別に失敗しました)", osCode);
        myOS.Describe();
        return osCode;
      }

      NcLogger.Error(mb, "[BzEnv] " + "ＯＳ判断に失敗しました。");
      myOS.Describe();
      return getOsCodeFormat(new OsClassification());
    }

    /// <summary>
    /// 引数のＯＳ情報から、管理システムのOSコード体系の書式に整形した文字列を返します。<br />
    /// </summary>
    /// <param name="oc"></param>
    /// <returns></returns>
    private static string getOsCodeFormat(OsClassification oc)
    {
      // Same layout as the getOsCode key except that CPU bits follow a dot instead of "$".
      // Example: 10, 0, suite 256, SP 0.0, 64-bit gives "10.0.256-0.0.64".
      // IsWithinSupportLimitDate compares this string with EditionMMS in policy.
      string slashName = StringUtil.Format("{0}.{1}.{2:D3}-{3}.{4}.{5}",
        oc.MajorVersion, oc.MinorVersion, oc.SuitePersonal, oc.ServicePackMajorVersion, oc.ServicePackMinorVersion, oc.CpuBit);
      return slashName;
    }

    /// <summary>
    /// プロキシーパスワードを返します。
    /// </summary>
    /// <returns>存在しなかったり、アクセス不能な場合は、""（空文字）が返されます。</returns>
    public static string GetMyProxyPassword()
    {
      // Agent-only; the password itself is produced by NetworkUtil, which the summary says yields
      // "" when it is missing or unreadable.
      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1015"));

      return NetworkUtil.GetMyProxyPassword();
    }

    /// <summary>
    /// 自エージェントの動作種別（ＡＧＥＮＴＴＹＰＥ）を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static BzDefine.AgentType GetMyAgentType()
    {
      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), "実行してはいけないモードで GetMyAgentType() が呼ばれています。");

      // Reads "/BzProduct/AgentType" and maps it with the overload below, which repeats the
      // agent-mode guard.
      return GetMyAgentType(NcPolicy.GetValue("/BzProduct/AgentType"));
    }

    /// <summary>
    /// エージェントタイプ文字列から列挙子 BzDefine.AgentType に変換します。<br />
    /// </summary>
    /// <param name="agentType"></param>
    /// <returns></returns>
    public static BzDefine.AgentType GetMyAgentType(string agentType)
    {
      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), "実行してはいけないモードで GetMyAgentType() が呼ばれています。");

      // Null or empty text, and any text that names neither known type, map to Standard. Matching
      // ignores case, so "serveragent" gives ServerAgent.
      if (Str.IsNullOrEmpty(agentType))
      {
        return BzDefine.AgentType.Standard;
      }

      if (agentType.Equals(BzDefine.AgentType.Standard.ToString(), System.StringComparison.OrdinalIgnoreCase))
      {
        return BzDefine.AgentType.Standard;
      }

      if (agentType.Equals(BzDefine.AgentType.ServerAgent.ToString(), System.StringComparison.OrdinalIgnoreCase))
      {
        return BzDefine.AgentType.ServerAgent;
      }

      return BzDefine.AgentType.Standard;
    }

    #region 自身のサーバとエージェントの存在確認

    /// <summary>
    /// 自身のサーバとエージェントが同居を確認します。
    /// </summary>
    /// <returns>同居しているなら true</returns>
    public static bool ThatServerAndAgentLiveTogether()
    {
      // A process flagged as server is checked first and returns from that branch, so the agent
      // branch runs only for agent processes that are not also flagged as server.
      MethodBase mb = MethodBase.GetCurrentMethod();

      // サーバ
      if (NcManager.IsRunServerComponent)
      {
        string agentdir = NcEnvironment.GetInstallPathOf(NcComponent.Agent);
        if (agentdir == null)
        {
          // エージェントは同居していない。
          NcLogger.Trace(mb, "[BzEnv] " + "ThatServerAndAgentLiveTogether(): エージェントは同居していない。");
          return false;
        }

        // The install path value alone is not enough; the directory must exist. A value left
        // behind by an uninstall is logged at information level and reported as not co-located.
        if (FileUtil.ExistDirectory(agentdir))
        {
          // エージェントは同居している。
          NcLogger.Information(mb, "[BzEnv] " + "ThatServerAndAgentLiveTogether(): エージェントが同居している。-> {0}", agentdir);
          return true;
        }
        else
        {
          // エージェントは同居していない。但しレジストリ値あり。
          NcLogger.Information(mb, "[BzEnv] " + "ThatServerAndAgentLiveTogether(): エージェントは同居していない。但しレジストリが残っている。 -> {0}", agentdir);
          return false;
        }
      }

      if (NcManager.IsRunAgentComponent)
      {
        string serverdir = NcEnvironment.GetInstallPathOf(NcComponent.Server);
        if (serverdir == null)
        {
          // サーバは同居していない。
          NcLogger.Trace(mb, "[BzEnv] " + "ThatServerAndAgentLiveTogether(): サーバは同居していない。");
          return false;
        }

        if (FileUtil.ExistDirectory(serverdir))
        {
          // サーバは同居している。
          NcLogger.Information(mb, "[BzEnv] " + "ThatServerAndAgentLiveTogether(): サーバが同居している。-> {0}", serverdir);
          return true;
        }
        else
        {
          // サーバは同居していない。但しレジストリ値あり。
          NcLogger.Information(mb, "[BzEnv] " + "ThatServerAndAgentLiveTogether(): サーバは同居していない。但しレジストリが残っている。 -> {0}", serverdir);
          return false;
        }
      }

      // Neither server nor agent mode is a caller error. The trailing return false is still needed
      // to compile, because the compiler treats the call as an ordinary method call.
      BugException.ThrowFatalBugException(mb, "実行してはいけないモードで ThatServerAndAgentLiveTogether() が呼ばれています。");
      return false;
    }

    #endregion



    #region プログラム種別依存のメソッド


    #region GUID

    /// <summary>
    /// GUIDを取得するメソッドです。
    /// </summary>
    /// <returns>GUID</returns>
    public static string GetGUID()
    {
      try
      {
        // Only the "name not found" exception is swallowed and turned into null; other registry
        // failures, such as access errors, reach the caller.
        return RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "GUID");
      }
      catch (NcRegistryNameNotFoundException)
      {
      }

      return null;
    }

    /// <summary>
    /// GUIDが存在しない場合作成しGUIDを取得するメソッドです。
    /// </summary>
    /// <returns>GUID</returns>
    public static string GenerateAndGetGUID()
    {
      string guid = null;

      try
      {
        // An existing GUID is returned unchanged. Registry errors other than a missing name are
        // not caught and leave the method.
        guid = RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "GUID");
      }
      catch (NcRegistryNameNotFoundException)
      {
        // The "N" format gives 32 hex digits without hyphens or braces.
        guid = Guid.NewGuid().ToString("N");
        NcLogger.Trace(MethodBase.GetCurrentMethod(), "GUID={0}を生成しました。", guid);

        // Reads again before writing: if another writer stored a GUID between the first read and
        // now, that stored value is returned instead of the new one.
        try
        {
          // もしこの間にサーバからGUIDを受け取って生成されていたならそちらを優先。
          return RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "GUID");
        }
        catch (NcRegistryNameNotFoundException)
        {
          NcLogger.Information(MethodBase.GetCurrentMethod(), "エージェントのレジストリにGUID={0}を登録しました。", guid);
          // Nothing was stored by anyone, so the generated GUID is written and then returned
          // below.
          RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "GUID", guid);
        }
      }

      return guid;
    }

    #endregion
    #region BzAginiconfig関連


    /// <summary>
    /// BzAginiconfig.db の更新フラグを取得する。
    /// </summary>
    /// <returns></returns>
    public static int GetBzAgInitConfigUpgradeFlag()
    {
      try
      {
        // The DWORD is cast to int in the default unchecked context, so stored values above
        // 2147483647 come back negative. Int32.MinValue is the result of any failed read.
        return (int)RegistryUtil.GetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfUpgradeFlag");
      }
      catch (Exception)
      {
        return Int32.MinValue;
      }
    }

    /// <summary>
    /// BzAginiconfig.db の適応受領フラグを取得する。
    /// </summary>
    /// <returns></returns>
    public static string GetBzAgInitConfigAcceptFlag()
    {
      try
      {
        // Returns null when the value is missing or unreadable, so callers can tell "never set"
        // from an empty stored flag.
        return RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfAcceptFlag");
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// BzAginiconfig.db の適応実施フラグを取得する。
    /// </summary>
    /// <returns></returns>
    public static string GetBzAgInitConfigRunFlag()
    {
      try
      {
        // Same contract as the accept flag: null on any read failure.
        return RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfRunFlag");
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// BzAginiconfig.db の適応受領フラグを更新する。
    /// </summary>
    /// <returns>成否</returns>
    public static bool UpdateBzAgInitConfigAcceptFlag(string value)
    {
      try
      {
        // Any write failure returns false instead of throwing.
        RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfAcceptFlag", value);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

   /// <summary>
    /// BzAginiconfig.db の適応実施フラグを更新する。
    /// </summary>
    /// <returns>成否</returns>
    public static bool UpdateRegBzAgInitConfRunFlag(string value)
    {
      try
      {
        // Returns false on a failed write; true is returned after the try block only when the
        // write succeeded.
        RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfRunFlag", value);
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// BzAginiconfig.db の 初期構成配信での登録日時を取得する
    /// </summary>
    /// <returns></returns>
    public static string GetBzAgInitRegistDate()
    {
      try
      {
        // Returns the stored text unparsed; null means it could not be read.
        return RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfRegistDate");
      }
      catch (Exception)
      {
        return null;
      }
    }

    #endregion

    #region ファイル操作ログ使用許諾設定


    /// <summary>
    /// ファイル操作ログドライバのファイル操作ログ収集有効/無効状態を取得する。
    /// </summary>
    /// <returns>ファイル操作ログドライバの有効/無効状態</returns>
    public static BzDefine.OnOfFlag ValidFileOpeLogInstructionStatus()
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

      try
      {
        // The "Start" value under the DTK registry key decides the state: 0 gives ON, any other
        // number OFF. A missing or unreadable value gives OTHER, which
        // SetFileOpeLogInstructionStatus uses to decide whether to write.
        uint fileLogVal = RegistryUtil.GetDword(Hkey.HKLM, NcEnvironment.DtkRegistryKey, "Start");
        NcLogger.Trace(mb, "ファイル操作ログドライバのStartレジストリあり:{0}", fileLogVal);

        return (fileLogVal == 0) ? BzDefine.OnOfFlag.ON : BzDefine.OnOfFlag.OFF;
      }
      catch
      {
        NcLogger.Trace(mb, "ファイル操作ログドライバのStartレジストリなし");
        return BzDefine.OnOfFlag.OTHER;
      }
    }

    /// <summary>
    /// ファイル操作ログドライバのファイル操作ログ収集有効/無効状態をレジストリに更新する。
    /// </summary>
    /// <returns>成否　成功時:true、失敗時:false</returns>
    public static bool SetFileOpeLogInstructionStatus(int val)
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();


      try
      {
        // 値が存在する場合のみ更新する
        if(ValidFileOpeLogInstructionStatus() != BzDefine.OnOfFlag.OTHER)
        {
          RegistryUtil.SetDword(Hkey.HKLM, NcEnvironment.DtkRegistryKey, "Start", (uint)val);
          NcLogger.Trace(mb, "レジストリのファイル操作ログドライバの有効/無効状態を更新");
        }
      }
      catch
      {
        NcLogger.Error(mb, "レジストリのファイル操作ログドライバの有効/無効状態の更新に失敗。");
        return false;
      }

      return true;
    }

    /// <summary>
    /// ファイル操作ログドライバのファイル操作ログ収集有効/無効状態をレジストリから削除する。
    /// </summary>
    /// <returns>成否　成功時:true、失敗時:false</returns>
    public static bool DeleteFileOpeLogInstructionStatus()
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();


      try
      {
        // Any delete failure, including one raised because the value is absent if RegistryUtil
        // reports it that way, returns false.
        RegistryUtil.DeleteReg(Hkey.HKLM, NcEnvironment.DtkRegistryKey, "Start");
        NcLogger.Trace(mb, "レジストリのファイル操作ログドライバの有効/無効状態を削除");
      }
      catch
      {
        NcLogger.Error(mb, "レジストリのファイル操作ログドライバの有効/無効状態の削除に失敗。");
        return false;
      }

      return true;
    }

    /// <summary>
    /// 操作ログのアップロード先URLを取得する
    /// </summary>
    /// <returns></returns>
    public static string GetDtklogUploadUrl()
    {
      try
      {
        // A missing value and a stored empty string both come back as string.Empty;
        // IsDtklogUploadUrlChanged depends on this.
        return RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "DtkLogUploadUrl");
      }
      catch (Exception)
      {
        // 取得できない場合は空文字を返す
        return string.Empty;
      }
    }

    /// <summary>
    /// 操作ログのアップロード先URLを更新する
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public static bool SetDtklogUploadUrl(string val)
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

      try
      {
        // null deletes the value, while any non-null string, including "", is stored; both paths
        // return true only when the registry call succeeded.
        if(val == null)
        {
          RegistryUtil.DeleteReg(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "DtkLogUploadUrl");
          NcLogger.Trace(mb, "レジストリの操作ログアップロード先URLを削除");
        }
        else
        {

          RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "DtkLogUploadUrl", val);
          NcLogger.Trace(mb, "レジストリの操作ログアップロード先URLを更新");
        }
      }
      catch (Exception)
      {
        NcLogger.Error(mb, "レジストリの操作ログアップロード先URL更新に失敗");
        return false;
      }

      return true;
    }

    /// <summary>
    /// 操作ログのアップロード先URLの変更の有無
    /// </summary>
    /// <returns>true:変更あり、false：変更なし</returns>
    public static bool IsDtklogUploadUrlChanged(string val)
    {
      string currentVal = BzEnvironment.GetDtklogUploadUrl();

      // A missing stored value (read as "") compared with a null argument counts as unchanged.
      // Otherwise plain string comparison applies: stored "x" and null differ, stored "" and ""
      // match.
      if(currentVal == string.Empty && val == null)
      {
        return false;
      }

      return (currentVal != val);
    }

    /// <summary>
    /// レジストリのファイル操作ログ取得設定を更新する。
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public static bool SetFileOperationLogSetting(int val)
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

      try
      {
        // int is cast to uint for the DWORD, so negative values wrap around.
        RegistryUtil.SetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "FileOperationLogSetting", (uint)val);
        NcLogger.Trace(mb, "レジストリのファイル操作ログ取得設定を更新");
      }
      catch (Exception)
      {
        NcLogger.Error(mb, "レジストリのファイル操作ログ取得設定の更新に失敗。");
        return false;
      }

      return true;
    }

    /// <summary>
    /// レジストリのファイル操作ログ取得設定を取得する。
    /// </summary>
    public static int GetFileOperationLogSetting()
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

      try
      {
        // Unlike most getters here, a missing or unreadable value is traced and rethrown with its
        // original stack; callers such as GetMyProductDisplayInfoOther must catch it.
        uint fileOpeLog = RegistryUtil.GetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "FileOperationLogSetting");
        NcLogger.Trace(mb, "レジストリのファイル操作ログ取得設定あり");
        return (int)fileOpeLog;
      }
      catch
      {
        NcLogger.Trace(mb, "レジストリのファイル操作ログ取得設定なし");
        throw;
      }
    }

    #endregion

    #region ファイル操作ログドライバインストール実施の状態レジストリ

    /// <summary>
    /// ファイル操作ログドライバのインストール実施の状態レジストリを更新する。
    /// </summary>
    /// <param name="val"></param>
    /// <returns>成否　成功時:true、失敗時:false</returns>
    public static bool SetFileOperationInstallStatus(int val)
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

      try
      {
        // Same cast as the other DWORD setters: negative values wrap to large unsigned numbers.
        RegistryUtil.SetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "FileOperationInstallStatus", (uint)val);
        NcLogger.Trace(mb, "ファイル操作ログドライバのインストール実施の状態レジストリを更新");
      }
      catch (Exception)
      {
        NcLogger.Error(mb, "ファイル操作ログドライバのインストール実施の状態レジストリの更新に失敗。");
        return false;
      }

      return true;
    }

    /// <summary>
    /// ファイル操作ログドライバのインストール実施の状態レジストリを削除する。
    /// </summary>
    /// <returns>成否　成功時:true、失敗時:false</returns>
    public static bool DeleteFileOperationInstallStatus()
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

      try
      {
        // Deleting returns false if RegistryUtil.DeleteReg throws for any reason.
        RegistryUtil.DeleteReg(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "FileOperationInstallStatus");
        NcLogger.Trace(mb, "ファイル操作ログドライバのインストール実施の状態レジストリを削除");
      }
      catch (Exception)
      {
        NcLogger.Error(mb, "ファイル操作ログドライバのインストール実施の状態レジストリの削除に失敗。");
        return false;
      }

      return true;
    }

    /// <summary>
    /// ファイル操作ログドライバのインストール実施の状態レジストリ値を取得する。
    /// </summary>
    /// <returns>インストール実施の状態レジストリ値</returns>
    public static int GetFileOperationInstallStatus()
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

      try
      {
        // Rethrows after tracing when the value is missing or unreadable, so callers have to
        // catch.
        uint fileOperationInstall = RegistryUtil.GetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "FileOperationInstallStatus");
        NcLogger.Trace(mb, "ファイル操作ログドライバのインストール実施の状態レジストリあり:{0}", fileOperationInstall);
        return (int)fileOperationInstall;
      }
      catch
      {
        NcLogger.Trace(mb, "ファイル操作ログドライバのインストール実施の状態レジストリなし");
        throw;
      }
    }

    #endregion


    /// <summary>
    /// 自ＰＣのコンピュータ名を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static string GetConfiguredComputer()
    {
      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1016"));

      // Returns the value policy maps for "/Agent/ConfiguredComputer", which may be null when
      // undefined.
      return NcPolicy.GetValue("/Agent/ConfiguredComputer");
    }



    /// <summary>
    /// 自ＰＣの所属ドメイン名を返します。<br />
    /// </summary>
    /// <returns></returns>
    public static string GetConfiguredDomain()
    {
      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1017"));

      // Same pattern as GetConfiguredComputer for the domain name.
      return NcPolicy.GetValue("/Agent/ConfiguredDomain");
    }



    /// <summary>
    /// 現在のコンピュータ名及び所属ドメイン名を、エージェントのレジストリ値に記録する。<br />
    /// サーバに送信済みか否かは考慮していない。<br />
    /// </summary>
    public static void SetConfiguredComputerAndDomain()
    {
      if (NcManager.IsRunAgentComponent == false)
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1024"));

      // Both names are read before the try, so failures in OsInformation reach the caller
      // unwrapped; only the registry writes are converted to BzEnvironmentException.
      string computerName = OsInformation.GetComputerName();
      string domainName = OsInformation.GetDomainName();

      try
      {
        // Computer is written before domain: if the second write fails, MCCOMPUTER already holds
        // the new name while MCDOMAIN keeps its old value.
        RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "MCCOMPUTER", computerName);
        RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "MCDOMAIN", domainName);
      }
      catch (Exception e)
      {
        throw new BzEnvironmentException(NcMessage.GetMessage("1025", e.Message));
      }
    }

    /// <summary>
    /// エージェントのレジストリに 機器ＩＤ を記録する。<br />
    /// サーバに送信済みか否かは考慮していない。<br />
    /// エージェントはレジストリから値を取得して利用する。<br />
    /// </summary>
    /// <param name="mcid"></param>
    [Obsolete("SetDeviceID を使用してください。")]
    public static void SetMachineID(int mcid)
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      if (NcManager.IsRunAgentComponent == false)
      {
        BugException.ThrowFatalBugException(mb, NcMessage.GetMessage("BZP-1030"));
      }

      try
      {
        NcLogger.Trace(mb, "[BzEnv] " + "機器管理ＩＤの記録 = {0}", mcid);
        // The int ID is cast to uint for the DWORD, so a negative ID wraps. Failures surface as
        // BzEnvironmentException with BZP-1031, unlike ClearMyMachineID, which only logs.
        RegistryUtil.SetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "MCID", (uint)mcid);
      }
      catch (Exception e)
      {
        throw new BzEnvironmentException(NcMessage.GetMessage("BZP-1031", e.Message));
      }
    }



    /// <summary>
    /// エージェントのレジストリに 機器番号 を記録する。<br />
    /// サーバに送信済みか否かは考慮していない。<br />
    /// エージェントはレジストリから値を取得して利用する。<br />
    /// </summary>
    /// <param name="mcno"></param>
    public static void SetMachineNo(string mcno)
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      if (NcManager.IsRunAgentComponent == false)
      {
        BugException.ThrowFatalBugException(mb, NcMessage.GetMessage("BZP-1032"));
      }

      try
      {
        NcLogger.Trace(mb, "[BzEnv] " + "機器管理番号の記録 = {0}", mcno);
        // The number is written as a string value MCNO; failures become BzEnvironmentException.
        RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "MCNO", mcno);
      }
      catch (Exception e)
      {
        throw new BzEnvironmentException(NcMessage.GetMessage("1033", e.Message));
      }
    }



    /// <summary>
    /// エージェントのレジストリに 資産管理番号 を記録する。<br />
    /// サーバに送信済みか否かは考慮していない。<br />
    /// エージェントはレジストリから値を取得して利用する。<br />
    /// </summary>
    /// <param name="assetNo"></param>
    public static void SetAssetNo(string assetNo)
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      if (NcManager.IsRunAgentComponent == false)
      {
        BugException.ThrowFatalBugException(mb, NcMessage.GetMessage("BZP-1032"));
      }

      try
      {
        NcLogger.Trace(mb, "[BzEnv] " + "資産管理番号の記録 = {0}", assetNo);
        // Writes the ASSETNO value that GetMyAssetNo reads directly when policy hands back the
        // unresolved macro text.
        RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "ASSETNO", assetNo);
      }
      catch (Exception e)
      {
        throw new BzEnvironmentException(NcMessage.GetMessage("1033", e.Message));
      }
    }

    /// <summary>
    /// Differs from SetAssetNo only in the registry value it writes, OLDASSETNO; the guard, log
    /// text and exception handling are the same.
    /// </summary>
    public static void SetOldAssetNo(string assetNo)
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      if (NcManager.IsRunAgentComponent == false)
      {
        BugException.ThrowFatalBugException(mb, NcMessage.GetMessage("BZP-1032"));
      }

      try
      {
        NcLogger.Trace(mb, "[BzEnv] " + "資産管理番号の記録 = {0}", assetNo);
        RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "OLDASSETNO", assetNo);
      }
      catch (Exception e)
      {
        throw new BzEnvironmentException(NcMessage.GetMessage("1033", e.Message));
      }
    }

    /// <summary>
    /// データ保全クライアント登録の必要性を記録
    /// </summary>
    internal static void SetRequireAegisRegist()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      if (NcManager.IsRunAgentComponent == false)
      {
        BugException.ThrowFatalBugException(mb, NcMessage.GetMessage("BZP-1030"));
      }

      try
      {
        NcLogger.Trace(mb, "[BzEnv] " + "データ保全クライアント登録の必要性 = {0}", "1");
        // Writes the string "1", not a DWORD, as the marker; write failures become
        // BzEnvironmentException with BZP-1031.
        RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "RequireAegisRegist", "1");
      }
      catch (Exception e)
      {
        throw new BzEnvironmentException(NcMessage.GetMessage("BZP-1031", e.Message));
      }
    }



    /// <summary>
    /// 引数のＯＳコードから、管理システムのOSコード体系で一致する表示名を名称一覧から求めて返します。<br />
    /// </summary>
    /// <param name="osCode"></param>
    /// <returns></returns>
    public static string GetOsShortName(string osCode)
    {
      // Looks for the OsNameCode element whose "code" attribute equals osCode and returns its
      // "shname" attribute.
      return NcPolicy.GetAttributeValue("/Common/OsCode/OsNameList/OsNameCode", "code", osCode, "shname");
    }



    /// <summary>
    /// 引数のＯＳコードから、管理システムのOSコード体系で一致する表示名を名称一覧から求めて返します。<br />
    /// </summary>
    /// <param name="osCode"></param>
    /// <returns></returns>
    public static string GetOsName(string osCode)
    {
      // Codes starting with "WC3", compared ordinally, get the ESU product name in parentheses
      // when one is found, for example name "N" and ESU "E" give "N (E)". If name is null the
      // concatenation treats it as empty, giving " (E)".
      string name = NcPolicy.GetValue("/Common/OsCode/OsNameList/OsNameCode", "code", osCode);
      // 拡張セキュリティ更新プログラムの適用状態
      if (osCode != null && osCode.StartsWith("WC3", StrComp.Ordinal))
      {
        string os7esu = GetWin7ESUOsName();
        if (!string.IsNullOrEmpty(os7esu))
        {
          name = name + " (" + os7esu + ")";
        }
      }
      return name;
    }
    #endregion

    



    #region OSQR用サービスのメソッド

    /// <summary>
    /// OQR転送ボリュームコードを表示名に変換。
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public static string GetSdvObjectModeName(int code)
    {
      // The numeric code is converted to text to match the "code" attribute of ObjectMode
      // elements.
      return NcPolicy.GetValue("/OsQuickRecovery/ObjectModeList/ObjectMode", "code", code.ToString());
    }

    /// <summary>
    /// OQR修復種別コードを表示名に変換。
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public static string GetSdvRepairTypeName(int code)
    {
      // Same lookup as GetSdvObjectModeName against the RepairType list.
      return NcPolicy.GetValue("/OsQuickRecovery/RepairTypeList/RepairType", "code", code.ToString());
    }

    #endregion

    #region プログラム種別、Admin/DCAgent等依存パス取得メソッド

    /// <summary>
    /// プリデファインマクロ が保持する 指定のキー値の値を返します。<br />
    /// </summary>
    /// <param name="pathKey"></param>
    /// <returns></returns>
    public static string GetPath(string pathKey)
    {
      // Returns the PathMacro element whose "name" attribute equals pathKey, or whatever policy
      // gives when no element matches.
      return NcPolicy.GetValue("/Common/PathMacroList/PathMacro", "name", pathKey);
    }

    #endregion

    #region プログラム種別依存の 定義済み一覧メソッド

    /// <summary>
    /// 端末利用状態情報の端末利用状態名称取得のメソッドです。<br />
    /// </summary>
    /// <param name="pathKey"></param>
    /// <returns></returns>
    public static CodeDictionary GetEnvTypeCodeList(string pathKey)
    {
      // The policy node is fixed; pathKey plays no part in the lookup. A null dictionary means the
      // node is missing and ends in a fatal bug exception with BZP-1009.
      CodeDictionary dic = NcPolicy.GetCodeDictionary("/UseInformationCollector/EnvTypeCodeList", "EnvType");
      if (dic == null)
      {
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1009"));
      }
      return dic;
    }



    /// <summary>
    /// 端末利用状態情報のイベント名称取得のメソッドです。<br />
    /// </summary>
    /// <param name="pathKey"></param>
    /// <returns></returns>
    public static CodeDictionary GetEnvTypeEventTypeCodeList(string pathKey)
    {
      // Fixed node as well; a missing event type list raises a fatal bug exception with BZP-1010.
      CodeDictionary dic = NcPolicy.GetCodeDictionary("/UseInformationCollector/EventTypeCodeList", "EventType");
      if (dic == null)
      {
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1010"));
      }
      return dic;
    }



    /// <summary>
    /// ログ種別コードの一覧を取得します。<br />
    /// </summary>
    /// <param name="pathKey"></param>
    /// <returns></returns>
    public static CodeDictionary GetLogKindCodeList(string pathKey)
    {
      // Fixed node; a missing log kind list raises a fatal bug exception with BZP-1011.
      CodeDictionary dic = NcPolicy.GetCodeDictionary("/OperationSupporter/LogKindCodeList", "LogKind");
      if (dic == null)
      {
        BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("BZP-1011"));
      }
      return dic;
    }

    #endregion

    #region プログラム種別、Admin/DCAgent等依存の その他メソッド

    /// <summary>
    /// BzRole へのエクスポートメソッドです。<br />
    /// EnvのRole部分はポリシー管理に変更されます。<br />
    /// </summary>
    /// <param name="roleCode"></param>
    /// <returns></returns>
    public static BzRole GetRole(string roleCode)
    {
      MethodBase mb = MethodBase.GetCurrentMethod();
      // Any failure while reading the role from policy logs a warning and the exception, and
      // returns a new empty BzRole, so callers cannot tell an unknown code from a role with no
      // settings.
      BzRole role = new BzRole();

      try
      {
        role.ReadRoleFromPolicy(roleCode);
      }
      catch (Exception ex)
      {
        NcLogger.Warning(mb, "[BzEnv] 指定されたコード値({0})の権限情報が見つかりません。", roleCode);
        NcLogger.WriteException(ex);
        return new BzRole();
      }

      return role;
    }

    /// ======================================================================
    /// <summary>
    /// Windows7のESU(拡張セキュリティ更新プログラム)適用状態
    /// </summary>
    /// <returns>適用状態OSの文字列</returns>
    /// ======================================================================
    public static string GetWin7ESUOsName()
    {
      NcLogger.Information(MethodBase.GetCurrentMethod(), "GetWin7ESUOsName() 開始");
      // ポリシー辞書より対象OS情報を取得
      List<BzMPDicWin7ESUInfo> esuInfoList = BzManagePolicyDic.GetDicWin7ESUInfo();
      // No ESU entries in the policy dictionary means there is nothing to match, so null is
      // returned before WMI is queried.
      if (esuInfoList.Count <= 0)
      {
        NcLogger.Information(MethodBase.GetCurrentMethod(), "GetWin7ESUOsName() ポリシー辞書よりESUの延長サポート期限に関する情報が存在しません。");
        NcLogger.Information(MethodBase.GetCurrentMethod(), "GetWin7ESUOsName() 終了");
        return null;
      }

      // WMIよりOS名を取得
      List<string> osName = new List<string>();
      try
      {
        // A WMI failure is logged and ends the method with null.
        GetWMIOsName(out osName);
      }
      catch (Exception ex)
      {
        NcLogger.Error(MethodBase.GetCurrentMethod(), "GetWMIOsName() WMIよりOS名を取得する処理に例外が発生。内容：{0}", ex.Message);
        return null;
      }

      // 適用状態を確認 同じESUOsNameが複数ある可能性を考慮して、最新のESU適用状態
      bool bESU = false;
      string win7ESUOsName = "";
      // Start value against which SupportLimitDateESU strings are compared with CompareTo; the
      // string order matches date order only when every value uses one fixed-width digit format.
      string targetNo = "00000000";
      foreach (BzMPDicWin7ESUInfo tmp in esuInfoList)
      {
        foreach (string tmpOs in osName)
        {
          // Matching is by substring: a WMI product name containing the policy OsName counts.
          // After the first matching WMI name, the inner loop stops for that entry. An entry whose
          // limit sorts higher than the best so far replaces the chosen name.
          if (tmpOs.Contains(tmp.OsName))
          {
            // bESU is set on any match, even one whose limit does not beat the current best. A
            // match that never beats "00000000" therefore returns an empty string, which GetOsName
            // ignores.
            bESU = true;
            if (tmp.SupportLimitDateESU.CompareTo(targetNo) > 0)
            {
              targetNo = tmp.SupportLimitDateESU;
              win7ESUOsName = tmp.OsName;
            }
            break;
          }
        }
      }

      // 結果
      if (bESU)
      {
        NcLogger.Information(MethodBase.GetCurrentMethod(), "GetWin7ESUOsName() Windows 7の拡張セキュリティ更新プログラムが適用されています。");
        NcLogger.Information(MethodBase.GetCurrentMethod(), "GetWin7ESUOsName() 終了。win7ESUOsName:{0}", win7ESUOsName);
        return win7ESUOsName;
      }
      else
      {
        NcLogger.Information(MethodBase.GetCurrentMethod(), "GetWin7ESUOsName() 終了。win7ESUOsName:なし");
        return null;
      }
    }

    /// ======================================================================
    /// <summary>
    /// WMIよりSoftwareLicensingProductを使用したOS名の取得
    /// </summary>
    /// <param name="osNameList">OS名リスト</param>
    /// ======================================================================
    private static void GetWMIOsName(out List<string> osNameList)
    {
      MethodBase mb = MethodBase.GetCurrentMethod();
      NcLogger.Information(mb, "GetWMIOsName() WMI よりOS名を取得する処理を開始。");

      osNameList = new List<string>();
      // Queries the local WMI namespace root\cimv2 for licensing products whose Name matches
      // 'Windows%ESU%' and whose PartialProductKey is non-null, which limits the result to
      // products with a key installed.
      ManagementScope mngmtScope = new ManagementScope(@"\\.\ROOT\cimv2");
      ObjectQuery objCheckStatus = new ObjectQuery(
        "SELECT NAME FROM SoftwareLicensingProduct where Name like 'Windows%ESU%' And PartialProductKey<> null");
      // The using block disposes the searcher; rows with a null Name are skipped so the list holds
      // only real names.
      using (ManagementObjectSearcher objSeacher = new ManagementObjectSearcher(mngmtScope, objCheckStatus))
      {
        foreach (ManagementObject queryObj in objSeacher.Get())
        {
          if (queryObj["Name"] != null)
          {
            osNameList.Add((string)queryObj["Name"]);
          }
        }
      }
      NcLogger.Information(mb, "GetWMIOsName() WMI よりOS名を取得する処理を終了。");
    }

    /// ======================================================================
    /// <summary>
    /// OSのサポート期限内かを判定します。
    /// </summary>
    /// <param name="osVersion">OSバージョン<br />
    /// 　Windows11の場合は、21H2<br />
    /// 　Ubuntu等はバージョンにより、20.04(バージョンの場合)/focal（コードネーム）等となる<br />
    /// </param>
    /// <returns>サポート期限内：true、サポート期限外：false</returns>
    /// ======================================================================
    public static bool IsWithinSupportLimitDate(string osVersion)
    {
      // Decides whether the running OS version is still supported by finding its policy entry,
      // picking the CB or CBB limit and comparing it with today's date. Any missing input, missing
      // entry or error gives false rather than an exception.
      MethodBase mb = MethodBase.GetCurrentMethod();
      NcLogger.Information(mb, "IsWithinSupportLimitDate() Start.");

      // [ブロック] 戻り値用の宣言
      // サポート期限
      string supportLimitDate = "";

      // [ブロック] ビルドNo.、OSコードの取得
      // プログラム稼働OSのバージョン情報を取得
      OsClassification myOS = OsInformation.GetOsClassification();

      // OSのバージョン情報を取得
      int myOsBuild = myOS.BuildNo;
      // The build number is turned into text here only for logging and for the emptiness check
      // below.
      string win10OsBuild = myOsBuild.ToString();

      // ビルドNoより管理ポリシーのOSコードを取得
      string myOsCode = BzEnvironment.GetCurrentOsCode();

      // ビルドNoより管理ポリシーのエディション情報を取得
      string myEditionMMS = BzEnvironment.GetCheckFormatOsCode();

      NcLogger.Information(mb, "IsWithinSupportLimitDate() win10OsBuild = {0}、myOsCode = {1}, myEditionMMS = {2}", 
        string.IsNullOrEmpty(win10OsBuild) ? "" : win10OsBuild,
        string.IsNullOrEmpty(myOsCode) ? "" : myOsCode,
        string.IsNullOrEmpty(myEditionMMS) ? "" : myEditionMMS);

      // ビルドNo、OSコード、MMSのいずれかが値なしの場合
      if (string.IsNullOrEmpty(win10OsBuild) ||
          string.IsNullOrEmpty(myOsCode) ||
          string.IsNullOrEmpty(myEditionMMS))
      {
        // Either OS code lookup can fail; without both codes no policy entry can match, so the
        // version is treated as unsupported.
        NcLogger.Warning(mb, "IsWithinSupportLimitDate() OS version cannot be specified.");
        return false;
      }

      // [ブロック] サポート期限日の取得＆判定
      // ポリシー辞書よりOSの対応バージョン管理情報取得
      try
      {
        // OSの対応バージョン管理情報取得
        List<BzMPDicOSInfoWin10BuildNo> osInfoWin10BuildNoList = BzManagePolicyDic.GetDicOSInfoWin10BuildNo();

        // Entries are scanned in dictionary order. The first one whose OsCode and EditionMMS both
        // match exactly and whose version matches decides the limit, because every decision path
        // below ends with break or return.
        foreach (BzMPDicOSInfoWin10BuildNo ver in osInfoWin10BuildNoList)
        {
          NcLogger.Trace(mb, "IsWithinSupportLimitDate() ver.OsCode:{0}", ver.OsCode);
          NcLogger.Trace(mb, "IsWithinSupportLimitDate() ver.EditionMMS:{0}", ver.EditionMMS);
          NcLogger.Trace(mb, "IsWithinSupportLimitDate() ver.DisplayVersion:{0}", ver.DisplayVersion);
          NcLogger.Trace(mb, "IsWithinSupportLimitDate() ver.OsVersion:{0}", ver.OsVersion);

          // OSコードとエディションを検索
          if (ver.OsCode.Equals(myOsCode) && ver.EditionMMS.Equals(myEditionMMS))
          {
            // DisplayVersionはWindows10("Windows10"）のCBB適用可能判定に使用
            // OSバージョンはWindows10("CreatorsUpdate"）のCBB適用可能判定
            // OSバージョンはUbuntu、WindowsServerのバージョン取得に使用

            // Displayバージョンかバージョンが一致するかを判断
            if (string.IsNullOrEmpty(ver.DisplayVersion) ? ver.OsVersion.Equals(osVersion) : ver.DisplayVersion.Equals(osVersion))
            {
              // ビルド番号での判断
              // 管理ポリシーよりデータ取得時に一致するビルド番号の最小値(管理サーバの断面)にて取得する
              // そのため一致する場合はビルド番号が大きくなっているため処理途中でのビルド番号とサポート期限の内容変更はなし
              //　※ManagePolicyGetStorageInfo:clsm_BZ_Ag_OsGetOsCodebuildNo()での検索処理でビルド番号の最小値での検索となっているため、判定は挟む必要がない
                      if (int.Parse(ver.BuildNo) >= 18362)
              {
                // Builds at or above 18362 take the CBB limit without reading the update branch
                // settings. int.Parse on a non-numeric BuildNo throws and the outer catch returns
                // false.
                NcLogger.Information(mb, "IsWithinSupportLimitDate() use SupportLimitDateCBB because BuildNo is up to 18362.");
                supportLimitDate = (string)ver.SupportLimitDateCBB;
                break;
              }
              
              // ビルド番号が「18362」未満
              // CBB専用バージョンか確認
              // 決定候補のディクショナリ
              IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> check_winUpdCtrl = new Dictionary<string, BzMPDicWinUpdCtrlRegistryKey>();

              // クエリー実行
              try
              {
                // ポリシー辞書よりWindowsUpdateControlレジストリ情報取得
                foreach (var win_update_ctrl in BzManagePolicyDic.GetDicWinUpdCtrlRegistryKey(osVersion))
                {
                  // Entries are keyed by KeyId; a duplicate KeyId makes Add throw, and that is
                  // handled the same way as a failed query, by returning false.
                  check_winUpdCtrl.Add(win_update_ctrl.KeyId, win_update_ctrl);
                }
              }
              catch (Exception)
              {
                // WindowsUpdateControlRegistryKeyの取得結果がないため終了
                NcLogger.Warning(mb, "IsWithinSupportLimitDate() WindowsUpdateControlRegistryKey is not found. osVersion = [{0}]", osVersion);
                return false;
              }
              
              string branchReadinessLevel = string.Empty;

              // BranchReadinessLevel情報が取得できた場合は情報を格納
              if (check_winUpdCtrl.ContainsKey("BranchReadinessLevel"))
              {
                var winUpdCtrlItem = check_winUpdCtrl["BranchReadinessLevel"];
                // The BranchReadinessLevel string is read from the registry location named in the
                // policy entry; the last argument passes whether the OS is 64-bit. If the entry is
                // absent, branchReadinessLevel stays empty.
                RegistryUtil.GetRegString(
                RegistryUtil.Hkey.HKLM,
                winUpdCtrlItem.RegistryKey,
                winUpdCtrlItem.ValueName,
                out branchReadinessLevel,
                OsInformation.Is64BitOS());
              }
              
              // 分類値が取得できた場合
              if (!string.IsNullOrEmpty(branchReadinessLevel))
              {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "IsWithinSupportLimitDate() branchReadinessLevel:{0}", branchReadinessLevel);

                // 分類値が「32」の場合はCBB適用センタ利用環境
                if (branchReadinessLevel.Equals("32"))
                {
                  // Stored value "32" selects the CBB limit; any other non-empty value selects the
                  // CB limit.
                  supportLimitDate = (string)ver.SupportLimitDateCBB;
                }
                // 上記以外の場合はCB適用センタ利用環境
                else
                {
                  supportLimitDate = (string)ver.SupportLimitDateCB;
                }
                break;
              }
              // 分類値が取得できなかった場合はCB適用センタ利用環境
              else
              {
                NcLogger.Warning(mb, "IsWithinSupportLimitDate() use SupportLimitDateCB because can not get branchReadinessLevel");
                // No readable branch setting falls back to the CB limit.
                supportLimitDate = (string)ver.SupportLimitDateCB;
                break;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        NcLogger.Error(mb, "IsWithinSupportLimitDate() Failed to get value from BzMPDicOSInfoWin10BuildNo. error message:{0}", ex.Message);
        NcLogger.WriteException(ex);
        return false;
      }

      NcLogger.Information(mb, "IsWithinSupportLimitDate() supportLimitDate:{0}", supportLimitDate);

      // サポート期限が未指定の場合
      if (string.IsNullOrEmpty(supportLimitDate))
      {
        // An empty limit covers both "no matching entry" and an entry with no date for the chosen
        // branch.
        NcLogger.Warning(mb, "IsWithinSupportLimitDate() supportLimitDate cannot be specified.");
        return false;
      }

      // サポート期限が8桁でない場合
      if (supportLimitDate.Length != 8)
      {
        // Only 8-character limits are accepted, so they can be compared as text with the yyyyMMdd
        // form of today's date.
        NcLogger.Warning(mb, "IsWithinSupportLimitDate() supportLimitDate is invalid.");
        return false;
      }

      // [ブロック] OSのサポート期限比較処理
      // 日付取得
      string nowDate = DateTime.Now.ToString("yyyyMMdd", System.Globalization.DateTimeFormatInfo.InvariantInfo);

      //　取得した日付がサポート期限より前の場合は、サポート期限内と判定
      if (nowDate.CompareTo(supportLimitDate) < 0)
      {
        // Today strictly before the limit counts as supported; on the limit date itself the
        // version is already treated as out of support. The invariant format info keeps the digits
        // free of local calendar settings.
        NcLogger.Information(mb, "IsWithinSupportLimitDate() This version is within the support deadline.");
        return true;
      }
      // 取得した日付がサポート期限以降の場合は、サポート期限外と判定
      else
      {
        NcLogger.Information(mb, "IsWithinSupportLimitDate() This version is out of date", supportLimitDate);
        return false;
      }
    }

    /// <summary>
    /// プリデファインマクロ %ManagePath% に基づいて、管理ファイルのパスを作成します。<br />
    /// </summary>
    /// <param name="fmt"></param>
    /// <returns></returns>
    public static string MakeManagePath(string fmt, params object[] args)
    {
      NcPolicy.GetValue("/Common/PathMacroList/PathMacro", "name", "ManagePath");
      // Joins the expanded [ManagePath] macro with the formatted relative part. Example: fmt
      // "log\\{0}.txt" with "a" gives "<ManagePath>\log\a.txt". String.Format throws if fmt refers
      // to more arguments than were passed.
      return FileUtil.JoinPathName(
        NcEnvironment.ExpandMacro("[ManagePath]")
        , String.Format(fmt, args)
        );
    }



    /// <summary>
    /// プリデファインマクロ %ResourcePath% に基づいて、リソースのパスを作成します。<br />
    /// </summary>
    /// <param name="fmt"></param>
    /// <returns></returns>
    public static string MakeResourcePath(string fmt, params object[] args)
    {
      // Unlike MakeManagePath, the base directory is the policy PathMacro value itself, without
      // macro expansion.
      return FileUtil.JoinPathName(
        NcPolicy.GetValue("/Common/PathMacroList/PathMacro", "name", "ResourcePath")
        , String.Format(fmt, args)
        );
    }

    #endregion

    #region 利用連携しのため 宣言項目

    /// <summary>
    /// ベースとなるレジストリ情報リストを取得します。<br />
    /// </summary>
    /// <returns></returns>
    public static Dictionary<string, string> GetBaseRegistryList()
    {
      Dictionary<string, string> baseInfoList = new Dictionary<string, string>();

      // SearchKeys yields the part after the prefix, so the prefix is added back. Dictionary keys
      // are full property names such as "Product.BaseRegistry.X", and values are the property
      // values.
      foreach (string key in NcProperty.SearchKeys("Product.BaseRegistry."))
      {
        //Product.BaseRegistry.[製品プロパティ名]
        string targetName = "Product.BaseRegistry." + key;
        string targetValue = NcProperty.GetProperty(targetName);
        baseInfoList.Add(targetName, targetValue);
      }
      return baseInfoList;
    }

    /// <summary>
    /// 製品機能制御ポリシーから、機器ID登録機能の使用有無を返すメソッドです。<br />
    /// </summary>
    /// <returns></returns>
    public static bool UseMacineNo()
    {
      // Defaults to false when the MachineNo element or its Valid attribute is missing.
      return NcPolicy.GetAttributeValueAsBool("/Product/MovemenCondition/MachineNo", "Valid", false);
    }

    /// <summary>
    ///  利用者パスワードチェック要否の設定を返す
    /// </summary>
    /// <returns></returns>
    public static bool CheckRequiredUserPassword()
    {
      // Valid属性を取得する。
      return NcPolicy.GetAttributeValueAsBool("/Product/MovemenCondition/RequiredUserPassword", "Valid", true);
    }

    /// <summary>
    /// 利用者パスワードの最小文字列長を返す
    /// </summary>
    /// <returns></returns>
    public static int GetUserPasswordMinLength()
    {
      // ユーザパスワード最小文字長の取得
      int pwMinLength = NcPolicy.GetValueAsInt("/Product/MovemenCondition/UserPasswordCondition/MinLength", 0);

      // The newer UserPasswordCondition/MinLength value wins when positive. Otherwise the older
      // MinLength attribute on UserPassword is used. Example: the element is missing, so 0 is
      // read, and an attribute of 8 returns 8; when both are missing the result is 0.
      if (pwMinLength <= 0)
      {
        // ポリシーからMinLength属性の値を取得する。
        return NcPolicy.GetAttributeValueAsInt("/Product/MovemenCondition/UserPassword", "MinLength", 0);
      }
      return pwMinLength;
    }

    /// <summary>
    /// 利用者パスワードの最大文字列長を返す
    /// </summary>
    /// <returns></returns>
    public static int GetUserPasswordMaxLength()
    {
      // 省略可能なのでその場合は32を取得
      return NcPolicy.GetValueAsInt("/Product/MovemenCondition/UserPasswordCondition/MaxLength", 32);
    }

    /// <summary>
    /// 利用者パスワードの構成を返す
    /// </summary>
    /// <returns></returns>
    public static int GetUserPasswordPattern()
    {
      // 省略可能なのでその場合は0を取得
      return NcPolicy.GetValueAsInt("/Product/MovemenCondition/UserPasswordCondition/Pattern", 0);
    }

    /// <summary>
    /// パスワードの文字種数を返す
    /// </summary>
    /// <returns></returns>
    public static int GetUserPasswordConditionEffectiveNumberOfItems()
    {
      // 省略可能なのでその場合は0を取得
      return NcPolicy.GetValueAsInt("/Product/MovemenCondition/UserPasswordCondition/EffectiveNumberOfItems", 0);
    }

    /// <summary>
    /// 制御ポリシーから、vPro制御の使用有無を返す。
    /// </summary>
    /// <returns></returns>
    public static bool UseVProFunction()
    {
      // Defaults to false when the vPro element or attribute is missing.
      return NcPolicy.GetAttributeValueAsBool("/Product/MovemenCondition/vPro", "Valid", false);
    }



    /// <summary>
    /// systemプロパティにフラグ定義が存在しない場合はdefValueを返却。<br />
    /// 製品文字列 PIC によって、引数の文字列を機能リストで照らし合わせて判定し、機能が文字列に含まれるかどうかで true か false を返します。<br />
    /// </summary>
    /// <param name="fkey">計測機能名を表す文字列</param>
    /// <param name="defValue">計測機能が未設定なものは独自に指定可能（true or false）</param>
    /// <returns></returns>
    public static bool UseFunctional(string fkey, bool defValue)
    {
      // Only the presence of "product.UseFunctional.<fkey>" is checked, never its value. When it
      // is absent defValue is returned without consulting the PIC or tenant options; when present,
      // the normal check below decides.
      if (!NcProperty.HasProperty("product.UseFunctional." + fkey))
        return defValue;
      return UseFunctional(fkey);
    }
    /// <summary>
    /// 製品文字列 PIC によって、引数の文字列を機能リストで照らし合わせて判定し、機能が文字列に含まれるかどうかで true か false を返します。<br />
    /// </summary>
    /// <param name="fkey"></param>
    /// <returns></returns>
    public static bool UseFunctional(string fkey)
    {
      return UseFunctionalBody(fkey);
    }
    private static bool UseFunctionalBody(string fkey)
    {
      // IT資産管理プロダクトの場合は格納サーバーから取得したテナントオプションで制御
      if (NcManager.StartupMode == NcManager.StartupModeType.ForBzTools || !BzTenantOption.IsSaved())
      {
        return UseFunctional(GetMyProductIdentificationCode(), fkey);
      }
      else
      {
        return BzTenantOption.UseFunctional(fkey);
      }
    }



    /// <summary>
    /// 機能文字列 PIC によって、引数の文字列を機能リストで照らし合わせて判定し、機能が文字列に含まれるかどうかで true か false を返します。<br />
    /// </summary>
    /// <param name="pic">機能コード文字列</param>
    /// <param name="fkey">計測機能名を表す文字列</param>
    /// <returns></returns>
    public static bool UseFunctional(string pic, string fkey)
    {
      // PIC.getFunc extracts the function list from the code and PIC.isFunc tests fkey against it.
      // The trace check avoids formatting the message when tracing is off.
      bool result = PIC.isFunc(PIC.getFunc(pic), fkey);
      if (NcLogger.ValidTrace()) NcLogger.Trace(MethodBase.GetCurrentMethod(), "[BzEnv] " + "UseFunctionの実行：{0}, {1},結果:{2}", pic, fkey, result);
      return result;
    }


    /// <summary>
    /// LLコードを暗号化してエージェントに記録を行う。(レジストリのみ）
    /// </summary>
    /// <param name="llCode"></param>
    /// <returns></returns>
    public static bool SetLLCode(string llCode, IAgentLocalControl agentLocalControl)
    {
      string code = string.Empty;

      // Null or empty input stores an empty string, which clears the code; non-empty input is
      // stored encrypted.
      if (!string.IsNullOrEmpty(llCode))
      {
        code = NcCoding.EncryptString(llCode);
      }

      // Without a local control the registry is written directly and exceptions reach the caller.
      // With one, the write goes through RL_SetRegStringData and a false result is passed back.
      if (agentLocalControl == null)
      {
        RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LLCODE", code);
      }
      else
      {
        if (!agentLocalControl.RL_SetRegStringData(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LLCODE", code))
        {
          return false;
        }
      }

      NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "SetLLCode");
      return true;
    }

    /// <summary>
    /// ROコードを暗号化してエージェントに記録を行う。(レジストリのみ）
    /// </summary>
    /// <param name="roCode"></param>
    /// <returns></returns>
    public static bool SetROCode(string roCode)
    {
      // Starts at true so that the case where neither the module nor the installer exists reports
      // success.
      bool moveResult = true;
      string code = string.Empty;

      if (!string.IsNullOrEmpty(roCode))
      {
        code = NcCoding.EncryptString(roCode);
      }

      //変名前に現在のエージェントコードを取得しておく
      string roCodeCB = GetROCode();

      // The registry key comes from policy "/Installer/RegistryKey/HelpDeskMELRIRABase/Agent";
      // this write is outside the try, so a failure here throws before any renaming.
      RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, NcPolicy.GetValue("/Installer/RegistryKey/HelpDeskMELRIRABase/Agent"), "ROCODE", code);

      try
      {
        //変名前にHelpDeskAgent実行モジュールがある場合は、エージェントの実行モジュール変名処理を実行する。
        if (IsExistRoModule(roCodeCB))
        {
          moveResult = MoveRoAgentExecFileName(roCodeCB, roCode);
        }
        //変名前にインストーラがある場合は、インストーラの変名処理を実行する。
        else if (IsExistRoInstaller(roCodeCB))
        {
          moveResult = MoveRoInstallerFileName(roCodeCB, roCode);
        }
      }
      catch (Exception ex)
      {
        // Exceptions other than the file operation error handled inside the Move methods are only
        // logged; moveResult keeps the value assigned before the exception.
        NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "インターネットサポートオプション実行ファイルの変名処理で異常が発生しました。{0}", ex.Message);
      }

      NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "SetROCode");
      return moveResult;
    }

    /// <summary>
    /// LLコードを暗号化してエージェントに記録を行う。(レジストリのみ）
    /// </summary>
    /// <param name="llCode"></param>
    /// <returns></returns>
    public static void  SetLLCode(string llCode)
    {
      // Direct registry write through the two-argument overload; its true/false result is
      // discarded.
      SetLLCode(llCode, null);
      
    }

    /// <summary>
    /// エージェントに記録されたLLコードを復号して返します。
    /// </summary>
    /// <returns></returns>
    public static string GetLLCode()
    {
      string llCode;

      try
      {
        // A missing or unreadable value becomes an empty string, which is returned without
        // decryption.
        llCode = RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LLCODE");
      }
      catch (Exception)
      {
        llCode = string.Empty;
      }

      if (!string.IsNullOrEmpty(llCode))
      {
        llCode = NcCoding.DecryptString(llCode);
      }

      return llCode;
    }

    /// <summary>
    /// エージェントに記録されたROコードを復号して返します。
    /// </summary>
    /// <returns></returns>
    public static string GetROCode()
    {
      string roCode;

      try
      {
        // Same pattern as GetLLCode, but the key path comes from policy instead of the application
        // base key.
        roCode = RegistryUtil.GetString(Hkey.HKLM,NcPolicy.GetValue("/Installer/RegistryKey/HelpDeskMELRIRABase/Agent"), "ROCODE");
      }
      catch (Exception)
      {
        roCode = string.Empty;
      }

      if (!string.IsNullOrEmpty(roCode))
      {
        roCode = NcCoding.DecryptString(roCode);
      }

      return roCode;
    }

    /// <summary>
    /// 契約情報の利用コード(ＬＬコード)が変更されているかどうかを返します。<br />
    /// </summary>
    /// <param name="llCode"></param>
    /// <returns></returns>
    public static bool IsLLCodeChanged(string llCode)
    {
      // Plain comparison with no empty/null equivalence: with no stored code GetLLCode returns "",
      // so a null argument reports a change, unlike IsROCodeChanged.
      return GetLLCode() != llCode;
    }

    /// <summary>
    /// 契約情報の利用コード(ROコード)が変更されているかどうかを返します。<br />
    /// </summary>
    /// <param name="roCode"></param>
    /// <returns></returns>
    public static bool IsROCodeChanged(string roCode)
    {
      string currentRoCode = GetROCode();

      // Null and empty are treated alike on both sides, so a missing stored code compared with
      // null or "" reports no change.
      if (string.IsNullOrEmpty(roCode) && string.IsNullOrEmpty(currentRoCode))
      {
        return false;
      }
      else
      {
        return (currentRoCode != roCode);
      }
    }

    /// <summary>
    /// ROコードに対応するエージェント実行モジュールが存在するか
    /// </summary>
    /// <param name="roCode">ROコード</param>
    /// <returns></returns>
    public static bool IsExistRoModule(string roCode)
    {
      // The ExecuteModule policy value is a file name template whose {0} receives the RO code
      // after it is combined with the module directory. Example: directory "D", template
      // "m_{0}.exe", code "ab" gives "D\m_ab.exe".
      if (FileUtil.Exists(string.Format(Path.Combine(NcPolicy.GetValue("/RemoteOperator/Agent/ExecuteModulePath"),
                                                    NcPolicy.GetValue("/RemoteOperator/Agent/ExecuteModule")), roCode)))
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// ROコードに対応するインストーラが存在するか
    /// </summary>
    /// <param name="roCode">ROコード</param>
    /// <returns></returns>
    public static bool IsExistRoInstaller(string roCode)
    {
      // The installer uses the same name template, but its full path is built by
      // NcEnvironment.MakeProgramFilePath instead of the module directory.
      if (FileUtil.Exists(NcEnvironment.MakeProgramFilePath(string.Format(NcPolicy.GetValue("/RemoteOperator/Agent/ExecuteModule"), roCode))))
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// 変名前のroCodeでエージェント実行モジュールの変名実行
    /// </summary>
    /// <param name="roCodeCB">変名前のroCode</param>
    /// <param name="roCode">契約情報のROコード</param>
    /// <returns></returns>
    public static bool MoveRoAgentExecFileName(string roCodeCB, string roCode)
    {
      bool retValue = true;

      // Both paths come from the same template, filled once with the old code and once with the
      // new code, so only the code part of the file name changes.
      string srcPath = string.Format(FileUtil.JoinPathName(NcPolicy.GetValue(@"/RemoteOperator/Agent/ExecuteModulePath"), NcPolicy.GetValue(@"/RemoteOperator/Agent/ExecuteModule")), roCodeCB);
      string dstPath = string.Format(FileUtil.JoinPathName(NcPolicy.GetValue(@"/RemoteOperator/Agent/ExecuteModulePath"), NcPolicy.GetValue(@"/RemoteOperator/Agent/ExecuteModule")), roCode);

      try
      {
        FileUtil.MoveFile(srcPath, dstPath);
      }
      catch (NcFileOperationException ex)
      {
        // On a failed move the registry is set back to the old code, encrypted, so it keeps naming
        // the file that is still on disk. Exceptions other than NcFileOperationException are not
        // caught here and reach SetROCode's handler.
        retValue = false;
        RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, NcPolicy.GetValue("/Installer/RegistryKey/HelpDeskMELRIRABase/Agent"), "ROCODE", NcCoding.EncryptString(roCodeCB));
        NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "ファイルの変名に失敗しました。メッセージ：{0}。srcPath:{1}、dstPath:{2}", ex.Message, srcPath, dstPath);
      }

      return (retValue);
    }

    /// <summary>
    /// 変名前のroCodeでインストーラの変名実行
    /// </summary>
    /// <param name="roCodeCB">変名前のroCode</param>
    /// <param name="roCode">契約情報のROコード</param>
    public static bool MoveRoInstallerFileName(string roCodeCB, string roCode)
    {
      bool retValue = true;

      string srcPath = NcEnvironment.MakeProgramFilePath(string.Format(NcPolicy.GetValue(@"/RemoteOperator/Agent/ExecuteModule"), roCodeCB));
      string dstPath = NcEnvironment.MakeProgramFilePath(string.Format(NcPolicy.GetValue(@"/RemoteOperator/Agent/ExecuteModule"), roCode)); 
	  
      try
      {
        // Same rollback rule as MoveRoAgentExecFileName: a failed move restores the old code in
        // the registry and returns false.
        FileUtil.MoveFile(srcPath, dstPath);
      }
      catch (NcFileOperationException ex)
      {
        retValue = false;
        RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, NcPolicy.GetValue("/Installer/RegistryKey/HelpDeskMELRIRABase/Agent"), "ROCODE", NcCoding.EncryptString(roCodeCB));
        NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "ファイルの変名に失敗しました。メッセージ：{0}。srcPath:{1}、dstPath:{2}", ex.Message, srcPath, dstPath);
      }

      return (retValue);
    }

    /// <summary>
    /// ＩＤ種別のを分類を求めます。<br />
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static BzDefine.IDKind CheckIDKind(int id)
    {
      // Inclusive ranges with gaps between them. Examples: 21 and 2021 are ServerID, 2022 through
      // 3100 are None, 10000 is None, 10001 is GroupID, 20480 through 20499 are None, 20500 is
      // MachineID.
      if (21 <= id && id <= 2021)
      {
        return BzDefine.IDKind.ServerID;
      }
      if (3101 <= id && id <= 9999)
      {
        return BzDefine.IDKind.CategoryGroupID;
      }
      if (10001 <= id && id <= 20479)
      {
        return BzDefine.IDKind.GroupID;
      }
      if (20500 <= id && id <= 524280)
      {
        return BzDefine.IDKind.MachineID;
      }
      return BzDefine.IDKind.None;
    }



    /// <summary>
    /// 指定の ＩＤ が グループＩＤ かどうかを判定します。<br />
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool IsGorupID(int id)
    {
      return BzDefine.IDKind.GroupID == CheckIDKind(id);
    }



    /// <summary>
    /// 指定の ＩＤ が エージェント機器ＩＤ かどうかを判定します。<br />
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool IsMachineID(int id)
    {
      return BzDefine.IDKind.MachineID == CheckIDKind(id);
    }


    /// <summary>
    /// vPro制御コントローラのインスタンスを戻します。
    /// </summary>
    /// <returns></returns>
    public static IVproController GetVproController()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      NcLogger.Trace(mb, "vPro制御コントローラを初期化します。");

      // The class name comes from the "class" attribute and the assembly from the element text. A
      // missing class attribute is a configuration error and raises a fatal bug exception.
      string cls = NcPolicy.GetAttributeValue("/BzProduct/VproController", "class");
      string asm = NcPolicy.GetValue("/BzProduct/VproController");
      if (cls == null)
      {
        BugException.ThrowFatalBugException(mb, "vPro制御コントローラを初期化するための定義に問題があります。");
      }

      // インスタンス構築。
      IVproController ret = (IVproController)NcManager.NewInstance(asm, cls);
      if (ret == null)
      {
        NcLogger.Critical(mb, "vPro制御コントローラを初期化できません。");
      }

      return ret;
    }


    /// <summary>
    /// Windows制御コントローラのインスタンスを戻します。
    /// </summary>
    /// <returns></returns>
    public static IWindowsOperateController GetWindowsOperateController()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      NcLogger.Trace(mb, "Windows制御コントローラを初期化します。");

      string cls = NcPolicy.GetAttributeValue("/BzProduct/WindowsOperateController", "class");
      string asm = NcPolicy.GetValue("/BzProduct/WindowsOperateController");
      if (cls == null)
      {
        BugException.ThrowFatalBugException(mb, "Windows制御コントローラを初期化するための定義に問題があります。");
      }

      // インスタンス構築。
      IWindowsOperateController ret = (IWindowsOperateController)NcManager.NewInstance(asm, cls);
      if (ret == null)
      {
        NcLogger.Critical(mb, "Windows制御コントローラを初期化できません。");
      }

      return ret;
    }

    /// <summary>
    /// BzProductInfoオブジェクトを生成する。
    /// </summary>
    /// <param name="pic"></param>
    /// <returns></returns>
    public static BzProductInfo GetBzProductInfoFromPIC(string pic)
    {
      int gid;
      int pid;
      int dbConfVer;
      int aegisDbConfVer;
      VersionInfo ver;
      BzAgreementInfo agreementInfo;
      // Only IDs, configuration versions, version and the code itself come from the PIC; names are
      // set to "Unknown" and display, LL and PIC-independent fields keep their defaults.
      PIC.getPro(pic, out pid, out gid, out dbConfVer, out aegisDbConfVer, out ver, out agreementInfo);
      BzProductInfo retObj = new BzProductInfo();
      retObj.ProductName = "Unknown";
      retObj.GradeName = "Unknown";
      retObj.ProductID = pid;
      retObj.GradeID = gid;
      retObj.MelvatoDBConfigVersion = dbConfVer;
      retObj.AegisDBConfigVersion = aegisDbConfVer;
      retObj.Version = ver;
      retObj.PIC = pic;
      return retObj;
    }

    /// <summary>
    /// PICから契約種別を取得する
    /// </summary>
    /// <param name="pic"></param>
    /// <returns></returns>
    public static BzAgreementInfo GetBzAgreementInfoFromPIC(string pic)
    {
      int gid;
      int pid;
      int dbConfVer;
      int aegisDbConfVer;
      VersionInfo ver;
      BzAgreementInfo agreementInfo;
      // Decodes the whole code but returns only the agreement information.
      PIC.getPro(pic, out pid, out gid, out dbConfVer, out aegisDbConfVer, out ver, out agreementInfo);

      return agreementInfo;
    }
    #endregion
    
    #region ＩＴ資産管理 見積もりモードセット メソッド

    /// <summary>
    /// 見積もりモードの設定
    /// </summary>
    public static void CreateEstimationInfo()
    {
      // Creating estimation data is skipped unless feature "EST" is enabled; deleting it below is
      // not gated.
      if (!UseFunctional("EST")) return;
      Est.createEst();
    }

    /// <summary>
    /// 見積もりモードの削除
    /// </summary>
    public static void DeleteEstimationInfo()
    {
      Est.deleteEst();
    }

    /// <summary>
    /// 見積の期限切れのチェック
    /// </summary>
    /// <returns>期限切れ：true/まだ期限きれていない：false</returns>
    public static bool IsEstimationPeriodPassed()
    {
      if (!UseFunctional("EST")) return false;
      // With the feature on but no estimation data present, the period is reported as passed;
      // otherwise the expiry check decides.
      if (!Est.isEst()) return true;          // 基本あり得ない
      return Est.isOrver();
    }

    #endregion
    /// <summary>
    /// 端末制御クラスのインスタンスを戻します。
    /// </summary>
    /// <returns></returns>
    public static IAgentLocalControl GetAgentLocalControl()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      NcLogger.Trace(mb, "IAgentLocalControlを初期化します。");

      string cls = NcPolicy.GetAttributeValue("/BzProduct/AgentLocalController", "class");
      string asm = NcPolicy.GetValue("/BzProduct/AgentLocalController");
      if (cls == null)
      {
        BugException.ThrowFatalBugException(mb, "IAgentLocalControlを初期化するための定義に問題があります。");
      }

      // インスタンス構築。
      IAgentLocalControl ret = NcManager.NewInstance(asm,cls) as IAgentLocalControl;
      if (ret == null)
      {
        NcLogger.Critical(mb, "IAgentLocalControlを初期化できません。");
      }

      return ret;
    }

    /// <summary>
    /// アカウント認証のインターフェクラスのインスタンスを戻します。
    /// </summary>
    /// <returns></returns>
    public static IAuthIFHelper GetAuthIFHelper()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      NcLogger.Trace(mb, "IAuthIFHelperを初期化します。");

      string cls = NcPolicy.GetAttributeValue("/BzProduct/AuthIFHelper", "class");
      string asm = NcPolicy.GetValue("/BzProduct/AuthIFHelper");
      if (cls == null)
      {
        BugException.ThrowFatalBugException(mb, "IAuthIFHelperを初期化するための定義に問題があります。");
      }

      // インスタンス構築。
      IAuthIFHelper ret = NcManager.NewInstance(asm, cls) as IAuthIFHelper;
      if (ret == null)
      {
        NcLogger.Critical(mb, "IAuthIFHelperを初期化できません。");
      }

      return ret;
    }

    // 初期構成配信ファイル解釈機能用インターフェースのインスタンスを戻します
    public static IBzAgIniConfigLogic GetBzAgIniConfigLogic()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      NcLogger.Trace(mb, "IBzAgIniConfigLogicを初期化します。");

      string cls = NcPolicy.GetAttributeValue("/BzProduct/BzAgIniConfigLogic", "class");
      string asm = NcPolicy.GetValue("/BzProduct/BzAgIniConfigLogic");
      if (cls == null)
      {
        BugException.ThrowFatalBugException(mb, "IBzAgIniConfigLogicを初期化するための定義に問題があります。");
      }

      // インスタンス構築。
      IBzAgIniConfigLogic ret = NcManager.NewInstance(asm, cls) as IBzAgIniConfigLogic;
      if (ret == null)
      {
        NcLogger.Critical(mb, "IBzAgIniConfigLogicを初期化できません。");
      }

      return ret;
    }

    /// <summary>
    /// 管理ポリシーから、ＭＣステータス キャッシュを使う・使わないを返すメソッドです。<br />
    /// </summary>
    /// <returns></returns>
    public static bool UseMcStatusCache()
    {
      // Defaults to false when "/MachineManage/McStatusConfigure/UseCache" is missing.
      return NcPolicy.GetValueAsBool("/MachineManage/McStatusConfigure/UseCache", false);
    }

    //----- ライセンス系 -----

    /// <summary>
    /// ＩＴＰＮ製品かどうか。
    /// </summary>
    public static bool IsMelriraProduct()
    {
      // The literal is the receiver, so a null ProductId returns false instead of throwing.
      return ("30".Equals(BzEnvironment.ProductId));
    }

    /// <summary>
    /// 同居関係にある製品のAgentのレジストリが存在するならばtrue
    /// </summary>
    /// <returns></returns>
    public static bool IsExistAgentOfFamilyProduct()
    {
      // Passes false, so the search stops at the first family agent found; the list therefore
      // holds at most one entry here.
      List<string> installProductInfoList = GetAgentOfFamilyProduct(false);
      if (installProductInfoList.Count != 0)
      {
        NcLogger.Trace(MethodBase.GetCurrentMethod(), @"IsExistAgentOfFamilyProduct() Exist FamilyProductAgent.");
        return true;
      }

      NcLogger.Trace(MethodBase.GetCurrentMethod(), @"IsExistAgentOfFamilyProduct() Not Exist FamilyProductAgent.");

      return false;
    }

    /// <summary>
    /// 同居関係にある製品のAgentのレジストリ値を取得
    /// 引数がtrueの場合は全ての製品
    /// 引数がfalseの場合は見つかった時点で抜ける
    /// </summary>
    /// <param name="bAll">全てを取得するか</param>
    /// <returns>同居関係にある製品のAgentのレジストリリスト</returns>
    public static List<string> GetAgentOfFamilyProduct(bool bAll)
    {
      List<string> installProductregKeyList = GetFamilyProductAgentInfoinMachine(bAll);
      return installProductregKeyList;
    }

    /// <summary>
    /// 指定のレジストリに製品情報が存在せず、旧製品情報ファイルが存在する場合はtrue
    /// </summary>
    /// <param name="regKey">チェック対象のレジストリキー</param>
    /// <returns></returns>
    public static bool IsExistOldAgentOfFamilyProduct(string regKey)
    {
      MethodBase mb = MethodBase.GetCurrentMethod();
      // A PIC with a non-zero product ID under regKey marks a current-generation agent, so it is
      // not an old one.
      BzProductInfo prod = BzEnvironment.GetProductInfoinRegistry(regKey);
      if (prod.ProductID != 0)
      {
        NcLogger.Debug(mb, "IsExistOldAgentOfFamilyProduct(). This Product is {0} Agent", prod.ProductID);
        return false;
      }
      
      // The old product file is looked up under the Windows directory using the relative path from
      // policy. Only a non-empty file counts; an empty file returns false, and a missing one is
      // logged as a warning. This check does not depend on regKey.
      string productFilePath = NcPolicy.GetValue("/Installer/ProductInfoIniFile/SkClInf");
      // 製品情報ファイルが存在するかをチェック
      string skClInfFilePath = FileUtil.JoinPathName(OsInformation.GetWindowsPath(), productFilePath);
      if(FileUtil.ExistFile(skClInfFilePath))
      {
        FileInfo fi = new System.IO.FileInfo(skClInfFilePath);
        long fileSize = fi.Length;
        if (fileSize != 0)
        {
          NcLogger.Trace(MethodBase.GetCurrentMethod(), "IsExistOldAgentOfFamilyProduct(). This Product is OldAgent");
          return true;
        }
      }
      else
      {
        NcLogger.Warning(mb, "IsExistOldAgentOfFamilyProduct(). File{0} is not exist", skClInfFilePath);
      }

      return false;
    }

    /// <summary>
    /// チェック対象のレジストリリストをプロパティから作成
    /// </summary>
    /// <param name="pdprofKey">調査を実施するプロパティキー</param>
    /// <returns>チェック対象のレジストリリスト</returns>
    private static List<string> CreateCheckRegistryList(string pdprofKey)
    {
      MethodBase mb = MethodBase.GetCurrentMethod();
      NcLogger.Trace(mb, "CreateCheckRegistryList() pdprofKey={0}", pdprofKey);

      List<string> checkRegistryList = new List<string>();
      checkRegistryList.Clear();

      // Each matching property value is a registry base path. Duplicates are dropped and
      // first-seen order is kept, so products sharing a base path are checked once.
      foreach (string key in NcProperty.SearchKeys(pdprofKey))
      {
        string target = pdprofKey + key;
        string temp = NcProperty.GetProperty(target);
        if (!checkRegistryList.Contains(temp))
        {
          NcLogger.Debug(mb, "CreateCheckRegistryList() Check Target Registry：{0}", temp);
          checkRegistryList.Add(temp);
        }
      }
      return checkRegistryList;
    }

    /// <summary>
    /// 同居関係にある製品のエージェントインストール情報取得
    /// </summary>
    /// <param name="bAll">全てを取得するか</param>
    /// <returns>インストール製品情報リスト</returns>
    private static List<string> GetFamilyProductAgentInfoinMachine(bool bAll)
    {
      List<string> installProductregKeyList = new List<string>();
      installProductregKeyList.Clear();

      //現在製品のレジストリのチェック
      if (GetFamilyProductAgentInfoinMachine(ref installProductregKeyList, bAll) == false)
      {
        return installProductregKeyList;
      }

      //旧製品のレジストリのチェック
      GetFamilyProductOldAgentInfoinMachine(ref installProductregKeyList, bAll);

      return installProductregKeyList;
    }

    /// <summary>
    /// BaseRegistryKeyに、Agentの情報が存在するかを調べる
    /// </summary>
    /// <param name="installProductregKeyList">インストール製品レジストリキーリスト</param>
    /// <param name="bAll"></param>
    /// <returns>見つかった時点で抜けた場合は false</returns>
    private static bool GetFamilyProductAgentInfoinMachine(ref List<string> installProductregKeyList, bool bAll)
    {
      MethodBase mb = MethodBase.GetCurrentMethod();
      

      foreach (string registryBase in CreateCheckRegistryList("Product.BaseRegistry."))
      {
        // Each base path gets "Agent" appended. A key counts only if it holds a PIC decoding to a
        // non-zero product ID other than 30.
        string checkRegistryName = RegistryUtil.Combine(registryBase, "Agent");
        if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HKLM, checkRegistryName))
        {
          BzProductInfo prod = BzEnvironment.GetProductInfoinRegistry(checkRegistryName);
          if (prod.ProductID != 0 && prod.ProductID != 30/*MELRIRA(IL)は除外*/)
          {
            NcLogger.Debug(mb, "GetFimilyProductAgentInfoinMachine() Registry:{0}", checkRegistryName);
            NcLogger.Information(mb, "GetSomeProductInfoinMachine ProductID/GradeID:{0,4}/{1,3}", prod.ProductID, prod.GradeID);
            installProductregKeyList.Add(checkRegistryName);
            NcLogger.Trace(mb, "GetFamilyProductAgentInfoinMachine() Exist FamilyProductAgent.");
            // The non-short-circuit & gives the same result as &&. Right after Add the count is at
            // least 1, so the test reduces to !bAll: stop at the first hit unless every product
            // was requested.
            if (!bAll & (installProductregKeyList.Count != 0))
            {
              return false;
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// BaseRegistryKeyに、OldAgentの情報が存在するかを調べる
    /// </summary>
    /// <param name="installProductregKeyList">インストール製品レジストリキーリスト</param>
    /// <param name="bAll"></param>
    /// <returns>見つかった時点で抜けた場合は false</returns>
    private static bool GetFamilyProductOldAgentInfoinMachine(ref List<string> installProductregKeyList, bool bAll)
    {
      MethodBase mb = MethodBase.GetCurrentMethod();
      

      foreach (string registryBase in CreateCheckRegistryList("OldProduct.BaseRegistry."))
      {
        // Old-generation keys are counted on existence alone; no PIC is read or checked.
        string checkRegistryName = RegistryUtil.Combine(registryBase, "Agent");
        if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HKLM, checkRegistryName))
        {
          NcLogger.Information(mb, "GetFimilyProductAgentInfoinMachine() Registry:{0}", checkRegistryName);
          installProductregKeyList.Add(checkRegistryName);
          NcLogger.Trace(mb, "GetFamilyProductAgentInfoinMachine() Exist FamilyProductAgent.");
          if (!bAll & (installProductregKeyList.Count != 0))
          {
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// 指定のレジストリキーから製品の情報を取得する。存在しない場合もしくは、情報が取得できなかった場合は以下のプロダクトをデフォルトとする。
    /// ProductID    0 
    /// GradeID      0 
    /// </summary>
    /// <param name="regKey">チェック対象のレジストリキー</param>
    /// <returns></returns>
    public static BzProductInfo GetProductInfoinRegistry(string regKey)
    {
      string PIC = string.Empty;
      BzProductInfo retProduct = new BzProductInfo();
      retProduct.ProductID = 0;
      retProduct.GradeID = 0;
      // Every early exit returns the object with ProductID and GradeID 0, which callers treat as
      // "no product here".
      if (StringUtil.IsNull(regKey))
      {
        return retProduct;
      }
      try
      {
        // ポリシーを使用せずにRegistoryクラスを直接使用することで、
        // Agentがアンインストールされていて、Registoryが存在しないときに、
        // exceptionを発生させる。発生した場合は情報が入っていないproduct infoを返す。
        if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HKLM, regKey) == false)
        {
          return retProduct;
        }

        // The local variable named PIC hides the PIC class inside this method, which is why
        // decoding goes through GetBzProductInfoFromPIC below.
        PIC = RegistryUtil.GetString(Hkey.HKLM, regKey, "PIC");
      }
      catch (Exception)
      {
        return retProduct;
      }

      if (StringUtil.IsNull(PIC))
      {
        return retProduct;
      }

      retProduct = BzEnvironment.GetBzProductInfoFromPIC(PIC);

      return retProduct;
    }

    /// <summary>
    /// 指定のファイルから製品の情報を取得する。
    /// </summary>
    /// <returns></returns>
    public static BzOldProductInfo GetOldProductInfoinProductFile()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      BzOldProductInfo oldInfo = new BzOldProductInfo();
      // 不具合でLvが設定されていなかったりするので、初期値に明らかな異常値を設定する
      oldInfo.ProductCode = -999;
      oldInfo.Type = -999;
      oldInfo.Version = -999;
      oldInfo.Level = string.Empty;
      oldInfo.BuildNo = string.Empty;

      // skClInfのファイルフルパス取得
      string productFilePath = NcPolicy.GetValue("/Installer/ProductInfoIniFile/SkClInf");
      string skClInfFilePath = FileUtil.JoinPathName(OsInformation.GetWindowsPath(), productFilePath);
      // A missing file returns the all-sentinel object without logging.
      if (!FileUtil.ExistFile(skClInfFilePath))
      {
        return oldInfo;
      }

      try
      {
        string section = "Product";
        string strData = string.Empty;

        int intData = -999;
        using (IniFile ini = new IniFile(skClInfFilePath))
        {
          // 製品コード取得
          strData = ini.Get(section, "Code");
          // TryParse sets intData to 0 on failure, but the assignment runs only when parsing
          // succeeds, so unparsable text leaves the -999 sentinel.
          if (!string.IsNullOrEmpty(strData) && int.TryParse(strData, out intData))
          {
            oldInfo.ProductCode = intData;
            NcLogger.Debug(mb, "GetOldProductInfoinProductFile() ProductCode is {0}.", oldInfo.ProductCode);
          }

          // 製品タイプ取得
          strData = ini.Get(section, "Type");
          if (!string.IsNullOrEmpty(strData) && int.TryParse(strData, out intData))
          {
            oldInfo.Type = intData;
            NcLogger.Debug(mb, "GetOldProductInfoinProductFile() Type is {0}.", oldInfo.Type);
          }

          // 製品バージョン取得
          strData = ini.Get(section, "Version");
          if (!string.IsNullOrEmpty(strData) && int.TryParse(strData, out intData))
          {
            oldInfo.Version = intData;
            NcLogger.Debug(mb, "GetOldProductInfoinProductFile() Version is {0}.", oldInfo.Version);
          }

          // 製品レベル取得
          strData = ini.Get(section, "Level");
          // Level and build number are kept as raw text and default to empty strings.
          if (!string.IsNullOrEmpty(strData))
          {
            oldInfo.Level = strData;
          }
          NcLogger.Debug(mb, "GetOldProductInfoinProductFile() Level is {0}.", oldInfo.Level);

          // ビルド番号
          strData = ini.Get(section, "BuildNo");
          if (!string.IsNullOrEmpty(strData))
          {
            oldInfo.BuildNo = strData;
          }
          NcLogger.Debug(mb, "GetOldProductInfoinProductFile() BuildNo is {0}.", oldInfo.BuildNo);
        }
      }
      catch (Exception e)
      {
        // Fields filled before an exception are kept, so the result may be partly populated.
        NcLogger.Warning(mb, "GetOldProductInfoinProductFile() Error={0}", e);
        return oldInfo;
      }

      return oldInfo;
    }

    /// <summary>
    /// 同居プロダクトがインストールされているかどうかを確認する
    /// </summary>
    /// <returns>true：同居プロダクト化</returns>
    public static bool IsInstalledCoExistEnvironment()
    {
      try
      {
        // Only DWORD 1 means co-existence; 0, other numbers and a missing value give false.
        uint vFamilyProduct = RegistryUtil.GetDword
                                  (
                                  Hkey.HKLM
                                  , NcEnvironment.AppBaseRegistryKey
                                  , "FamilyProduct"
                                  );
        if (vFamilyProduct == 1u)
        { // 同居プロダクト環境にインストールされている。
          return true;
        }

      }
      catch (Exception) /*レジストリが存在しなかったらException*/
      {
      }

      //「0」や「1」以外はありえないはず
      return false;
    }

    /// <summary>
    /// 固定の製品を見て、同居プロダクトがインストールされているかどうかを確認する
    /// getAgentServiceNameの場合
    /// </summary>
    /// <returns>true：同居プロダクト化</returns>
    public static bool IsInstalledCoExistEnvironmentAgentFixation()
    {
      try
      {
        // Same test against the fixed agent key from getAgentBasekey(), which getAgentServiceName
        // and GetAgentPort rely on.
        uint vFamilyProduct = RegistryUtil.GetDword
                                  (
                                  Hkey.HKLM
                                  , getAgentBasekey()
                                  , "FamilyProduct"
                                  );
        if (vFamilyProduct == 1u)
        { // 同居プロダクト環境にインストールされている。
          return true;
        }

      }
      catch (Exception) /*レジストリが存在しなかったらException*/
      {
      }

      //「0」や「1」以外はありえないはず
      return false;
    }

    /// <summary>
    /// Agentサービス名を取得
    /// </summary>
    /// <returns></returns>
    public static string getAgentServiceName()
    {
      string serviceName = "";
      // The co-existence flag on the fixed agent key selects which property supplies the service
      // name.
      if (IsInstalledCoExistEnvironmentAgentFixation())
      {
        serviceName = NcProperty.GetProperty("Product.Agent.PNBzAgentServiceName");
      }
      else
      {
        serviceName = NcProperty.GetProperty("Product.Agent.BzAgentServiceName");
      }

      return serviceName;

    }

    /// <summary>
    /// adminにて、Agentサービス削除に使用
    /// 既定のポートを返す。
    /// </summary>
    /// <returns></returns>
    public static int GetAgentPort()
    {
      int defaultPort = 0;
      // The default depends on co-existence: 18237-based PN default when FamilyProduct is 1,
      // otherwise the standard default. A "/Agent/PortNo" policy value still overrides either;
      // this method has no agent-mode check.
      if (IsInstalledCoExistEnvironmentAgentFixation())
      {
        defaultPort = GetDefaultPNAgentPort();
      }
      else
      {
        defaultPort = GetDefaultAgentPort();
      }

      string val = NcPolicy.GetValue("/Agent/PortNo");

      if (val == null) return defaultPort;
      return NumberUtil.ToInt(val, defaultPort);
    }

    /// <summary>
    /// サービスがインストールされているかどうか
    /// </summary>
    /// <returns></returns>
    public static bool isExistsAgentService()
    {
      // Passes the service name chosen by getAgentServiceName to ProcessUtil.IsExists with
      // case-insensitive matching.
      return ProcessUtil.IsExists(getAgentServiceName(), StrComp.OrdinalIgnoreCase);
    }

    /// <summary>
    /// エージェントがインストールされているか
    /// </summary>
    /// <returns></returns>
    public static bool isAgentInstalled()
    {
      string RegPath = getAgentBasekey();
      // The agent counts as installed when the fixed agent key holds an InstallPath value; the
      // path is not checked on disk.
      return RegistryUtil.ContainsValue(Hkey.HKLM, RegPath, "InstallPath");
    }

    /// <summary>
    /// Agentのベースキー取得
    /// </summary>
    /// <returns></returns>
    public static string getAgentBasekey()
    {
      // Built from the "product.registry.basekey" property, so it does not depend on which
      // component is running.
      return string.Format("{0}\\Agent", NcProperty.GetProperty("product.registry.basekey"));
    }

    /// <summary>
    /// 機能ビットを変更したPICを記録する
    /// </summary>
    /// <param name="funcbit"></param>
    /// <param name="agentLocalControl"></param>
    /// <returns></returns>
    public static bool UpdateProductInfo(ulong funcbit, IAgentLocalControl agentLocalControl)
    {

      // Changes only the function bits of the current code. The cache is cleared before the write,
      // so even a failed write makes the next GetMyBzProductInfo call rebuild its data.
      string pic = PIC.ChangeFuncbit(GetMyProductIdentificationCode(), funcbit);
      _cacheProductInfo = null;

      // Without a local control the PIC is written directly and exceptions propagate; with one,
      // its boolean result is returned.
      if (agentLocalControl == null)
      {
        RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "PIC", pic);
        return true;
      }
      else
      {
        return agentLocalControl.RL_SetRegStringData(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "PIC", pic);
      }
    }

    /// <summary>
    /// テナント契約終了
    /// </summary>
    /// <returns>true：契約終了/false：契約されている</returns>
    public static bool IsTenantEnd()
    {
      // Non-agent processes get false without reading the registry.
      if (NcManager.IsRunAgentComponent == false) return false;    // エージェント以外の動作はなし。

      try
      {
        string val = RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "TenantDeleteFlag");

        // Only the exact, case-sensitive string "true" counts, which is what SetTenantEnd writes;
        // "True" reads as false.
        if (val == "true")
        {
          return true;
        }
      }
      catch (Exception) /*レジストリが存在しなかったらException*/
      {
      }
      return false;
    }

    /// <summary>
    /// テナント契約終了
    /// </summary>
    public static void SetTenantEnd()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();

      // No agent-mode check and no try: a failed write throws to the caller.
      RegistryUtil.SetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "TenantDeleteFlag", "true");
      NcLogger.Warning(mb, "★★テナント契約終了をレジストリに記録★★");
    }

    /// <summary>
    /// 自エージェントが動作しているテナントNoを返します。<br />
    /// </summary>
    /// <returns></returns>
    public static int GetMyTenantNo()
    {
      try
      {
        // int.MinValue marks "not available", since any failed read lands in the catch.
        return (int)RegistryUtil.GetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "TenantNo");
      }
      catch (Exception) /*レジストリが存在しなかったらException*/
      {
      }
      return int.MinValue;
    }

    /// <summary>
    /// eラーニングのレジストリがあるかどうか
    /// </summary>
    /// <returns></returns>
    public static bool IsExistBzAgLmsUninstallRegistry()
    {
      System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

      try
      {
        string LmsRegPath = NcPolicy.GetValue("/Installer/RegistryKey/LmsAgent");
        string LmsRegpath = "UninstallString";
        // A ValueKind.Error result is treated as "UninstallString value absent"; any exception
        // also returns false.
        RegistryUtil.ValueKind isExistRegKey = RegistryUtil.GetRegistryValueKind(Hkey.HKLM, LmsRegPath, LmsRegpath);
        if (isExistRegKey == RegistryUtil.ValueKind.Error)
        {
          //not exist LmsUninstallRegistry
          NcLogger.Trace(mb, "IsExistBzAgLmsUninstallRegistry(): Not exist BzAgLmsUninstallRegistry");
          return false;
        }
        else
        {
          //exist LmsUninstallRegistry
          NcLogger.Trace(mb, "IsExistBzAgLmsUninstallRegistry(): Exist LmsUninstallRegistry");
          return true;
        }

      }
      catch (Exception ex)
      {
        NcLogger.Warning(mb, "IsExistBzAgLmsUninstallRegistry():{0}", ex.Message);
        return false;
      }
    }

    /// <summary>
    /// ヘルプデスクエージェントのレジストリがあるかどうか
    /// </summary>
    /// <returns></returns>
    public static bool IsExistBzAgHelpUninstallRegistry()
    {
      try
      {
        string helpRegPath = NcPolicy.GetValue("/Installer/RegistryKey/HelpDeskAgent");
        string helpRegpath = "UninstallString";
        // Same test as the learning check but against the HelpDeskAgent key from policy.
        RegistryUtil.ValueKind isExistRegKey = RegistryUtil.GetRegistryValueKind(Hkey.HKLM, helpRegPath, helpRegpath);
        if (isExistRegKey != RegistryUtil.ValueKind.Error)
        {
          //exist BzAgHelpUninstallRegistry
          NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "IsExistBzAgHelpUninstallRegistry(): Exist BzAgHelpUninstallRegistry");
          return true;
        }
        else
        {
          //not exist BzAgHelpUninstallRegistry
          NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "IsExistBzAgHelpUninstallRegistry(): Not exist BzAgHelpUninstallRegistry");
          return false;
        }
      }
      catch (Exception ex)
      {
        NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "IsExistBzAgHelpUninstallRegistry():{0}", ex.Message);
        return false;
      }
    }

    /// <summary>
    /// e-ラーニング機能を使用できるかどうか
    /// </summary>
    /// <returns></returns>
    public static bool UseElerningFunction()
    {
      // レジストリ(UnInstallに関するもの)
      try
      {
        // Two gates must both pass: the uninstall entry under the LmsUninstall policy key, which
        // differs from the LmsAgent key used by IsExistBzAgLmsUninstallRegistry, and then
        // EnableLearning = 1.
        string LmsPath = NcPolicy.GetValue("/Installer/RegistryKey/LmsUninstall");
        string LmsRegpath = "UninstallString";
        RegistryUtil.ValueKind isExistRegKey = RegistryUtil.GetRegistryValueKind(Hkey.HKLM, LmsPath, LmsRegpath);
        if (isExistRegKey == RegistryUtil.ValueKind.Error)
        {
          NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "UseElerningFunction(): Not exist LmsUninstallRegistry");
          return false;
        }
        NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "UseElerningFunction(): Exist LmsUninstallRegistry");
      }
      catch (Exception ex)
      { // エラーの場合はe-ラーニングを使用できない場合をする
        NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "UseElerningFunction():{0}", ex.Message);
        return false;
      }

      // レジストリ(e-ラーニングを有効にするか否か)
      try
      {
        // Any DWORD other than 1 disables the function; an unreadable value is logged as an error
        // and also disables it.
        if (RegistryUtil.GetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "EnableLearning") != 1)
        {
          NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "UseElerningFunction():Registry[EnableLearning] value is not 1.");
          return false;
        }
      }
      catch
      {
        NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "UseElerningFunction():Cannot read Registry.[EnableLearning]");
        return false;
      }

      NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "UseElerningFunction():Return is True.");
      return true;
    }

    #region VDI環境導入で追加したメソッド

    /// <summary>
    /// VDI環境(クライアント環境or複数台クライアント系統)にインストールされているか
    /// </summary>
    /// <returns>true:VDIレジストリあり false:VDIレジストリなし</returns>
    public static bool IsVdiEnvironment()
    {
      try
      {
        // Only DWORD 1 marks a VDI installation; other values and a missing value give false.
        uint vVdiEnv = RegistryUtil.GetDword(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "IsVirtualMachine");
        if (vVdiEnv == 1u)
        {
          return true;
        }
      }
      catch (Exception) /*レジストリが存在しなかったらException*/
      {
      }

      //「0」や「1」以外はありえないはず
      return false;
    }
    
    /// <summary>
    /// シンクライアント環境か
    /// </summary>
    /// <returns>true:シンクライアント環境 false:シンクライアント環境ではない</returns>
    public static bool IsThinClientEnvironment()
    {
      // UWFのフィルター割り当て状態が有効であればシンクライアント環境
      return DiskInformation.IsUWFFilterEnabled();
    }



    /// <summary>
    /// VDI環境(クライアント環境or複数台クライアント系統)のクローン環境のGuidを取得する
    /// </summary>
    /// <returns>空でなければvdiのguidの文字列</returns>
    public static string GetVdiGuid()
    {
      try
      {
        // Missing or unreadable values give an empty string, so callers test for empty rather than
        // null.
        return RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "VdiGuid");
      }
      catch (Exception) /*レジストリが存在しなかったらException*/
      {
      }

      return string.Empty;
    }

    /// <summary>
    /// クローン化のモード（レジストリ CloningMode の値。取得できないときは 0）
    /// </summary>
    public enum CloningMode
    {
      /// <summary>クローン化なし</summary>
      None = 0,
      /// <summary>親環境（クローン元イメージ）</summary>
      Parent = 1,
    }

    /// <summary>
    /// VDI環境(クライアント環境or複数台クライアント系統)のクローン環境のクローン化のモードと処理状態を取得する
    /// </summary>
    public static void GetCloningStatus(out int cloningMode, out int cloningCompleteFlag)
    {
      MethodBase mb = MethodBase.GetCurrentMethod();
      // Both outputs start at 0 so they are set even if both reads fail.
      cloningMode = 0;
      cloningCompleteFlag = 0;

      try
      {
        // Values are stored as strings. Non-numeric text makes TryParse set cloningMode to 0, and
        // a read exception leaves the 0 assigned above.
        int.TryParse(RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "CloningMode"), out cloningMode);
      }
      catch (Exception e)
      {
        NcLogger.Information(mb, "GetCloningStatus() レジストリ（CloningMode）が取得できませんでした。内容：{0}", e.Message);
      }

      try
      {
        // Parse failure gives 0, but a read failure sets the flag to 2, so callers can tell an
        // unreadable value from a stored non-number or 0.
        int.TryParse(RegistryUtil.GetString(Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "CloningCompleteFlag"), out cloningCompleteFlag);
      }
      catch (Exception e)
      {
        NcLogger.Information(mb, "GetCloningStatus() レジストリ（CloningCompleteFlag）が取得できませんでした。内容：{0}", e.Message);
        cloningCompleteFlag = 2;
      }
    }

    /// <summary>
    /// 全ユーザクローニングが存在するか確認
    /// </summary>
    /// <returns>いずれかのユーザープロファイルにクローニング完了ファイルが存在する場合 true</returns>
    public static bool IsCloningCompleteFlg()
    {
      MethodBase mb = MethodBase.GetCurrentMethod();
      bool retValue = false;

      // ApplicationData is "<profiles root>\<user>\AppData\Roaming"; three GetParent steps go
      // Roaming to AppData, AppData to the user folder, and the user folder to the profiles root.
      DirectoryInfo rootPath = Directory.GetParent(Directory.GetParent(Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)).FullName).FullName);
      List<string> profilePath = new List<string>();
      // ファイルサーバーのPathはプロファイルの直下　「Administrator」等
      string fileServerPath = "";
      // フルパスにして「/」はやめとく
      string[] path = Directory.GetDirectories(rootPath.FullName, "*", SearchOption.TopDirectoryOnly);

      // Every top-level directory under the profiles root is treated as a profile and checked for
      // the completion file at a fixed relative path under AppData\Roaming. The loop does not stop
      // at a hit, so each profile is logged, and one hit is enough for true.
      for (int loop = 0; loop < path.Length; loop++)
      {

        fileServerPath = path[loop] + @"\AppData\Roaming\IT Policy Navi\Agent\CloningComplete.flg";
        profilePath.Add(fileServerPath);

        if (FileUtil.ExistFile(fileServerPath))
        {
          NcLogger.Information(mb, "IsCloningCompleteFlg() ：あり：{0}", fileServerPath);
          retValue = true;
        }
        else
        {
          NcLogger.Trace(mb, "IsCloningCompleteFlg() ：なし：{0}", fileServerPath);
        }
      }

      NcLogger.Trace(mb, "IsCloningCompleteFlg() ：{0}", retValue);

      return retValue;
    }
    #endregion
  }
}
