using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using System;
using System.Reflection;

namespace Melvato.BzProduct.Process.Agent
{
  /// <summary>BzConfigの管理クラス</summary>
  public class ConfigManager
  {
    /// <summary>
    /// Volatile so the check in GetBzConfig, which runs without the lock, sees the instance another
    /// thread has published.
    /// </summary>
    private static volatile UseBzConfig _bzConfig = null;
    private static BzClientData _bzClientData = null;
    private static volatile bool _bzClientDataFilled = false;
    private static object lockInit = new object();

    /// <summary>BzConfigの初期化</summary>
    public static void InitBzConfig()
    {
      // The lock makes creation and loading happen only once, even when several threads call this
      // at the same time.
      lock (lockInit)
      {
        if (_bzConfig == null)
        {
          // The DLL is loaded right after construction, so a config object from GetBzConfig has
          // its library loaded, unless loading throws.
          _bzConfig = new UseBzConfig();
          _bzConfig.LoadDllLibrary();
        }

        // The client data holder is created once and reused, and later reads fill this same object
        // in place.
        if (_bzClientData == null)
        {
          _bzClientData = new BzClientData();
        }
      }
    }

    /// <summary>BzConfigの取得</summary>
    /// <returns>BzConfig</returns>
    public static UseBzConfig GetBzConfig()
    {
      // Lazy initialisation: the null check outside the lock is repeated inside InitBzConfig.
      if (_bzConfig == null)
      {
        InitBzConfig();
      }

      return _bzConfig;
    }

    /// <summary>BzConfigの開放</summary>
    public static void FreeBzConfig()
    {
      // After the library is freed the field is cleared, so the next GetBzConfig reloads the
      // library. The client data holder is kept.
      if (_bzConfig != null)
      {
        _bzConfig.FreeDllLibrary();
        _bzConfig = null;
      }
    }

    /// <summary>クライアント情報の取得</summary>
    /// <returns>クライアント情報</returns>
    public static BzClientData GetBzClientData(bool isForce, out int retCode)
    {
      retCode = 0;

      // Returns the cached object without reading the config unless isForce is set, once it has
      // been filled; the cached copy may be stale.
      if (_bzClientData != null && _bzClientDataFilled && !isForce)
      {
        return _bzClientData;
      }

      UseBzConfig bzConfig = GetBzConfig();

      try
      {
        // Fills the shared cached object in place, so every earlier caller holding it sees the
        // refreshed values.
        retCode = bzConfig.SC_GetClientEnv_Direct(_bzClientData);

        if (retCode == 0)
        {
          _bzClientDataFilled = true;
          return _bzClientData;
        }
        else
        {
          NcLogger.Error(MethodBase.GetCurrentMethod(), "GetBzClientData() Error.[{0}]", retCode);
          // On a nonzero code this returns null even though the cache stays set, so a later call
          // without isForce will return the object as it is if an earlier read succeeded.
          return null;
        }
      }
      catch (Exception)
      {
        // Any exception is turned into ERR_EXCEPTION (-1000) and null, and is not logged.
        retCode = ((int)BlibDataManger.RETURN_CODE.ERR_EXCEPTION);
        return null;
      }
    }

    /// <summary>クライアント情報の取得</summary>
    /// <returns>クライアント情報</returns>
    public static BzClientData GetBzClientData(bool isForce)
    {
      int retCode = 0;
      return GetBzClientData(isForce, out retCode);
    }

  }
}
