/*
 * Holds five console settings: three IDs, an info string and an integer update flag. It moves them
 * through the CONSOLE section with BzClientData_Util, on a path or a buffer as isBuffer says. Read
 * and Write handle each key on its own, so one failing key does not stop the rest, and both report
 * any failure by returning false. Write also logs each failed key with NcLogger.
 */
using System;
using System.Text;
using System.Reflection;

using Melvato.Common;

namespace Melvato.BzProduct.Process.Agent.BzConfig {
  [Serializable]
  public class BzClientData_ConsoleManage : ICloneable {
    // 統合管理用.
    protected string skGroupID;
    protected string skClientID;
    protected string sroClientID;
    protected string sroInfo;
    protected int sroUpdateFlg;

    public BzClientData_ConsoleManage() {
      InitializeData();
    }

    /// <summary>
    /// Starting values are empty strings and a flag of 0; Read overwrites only the fields whose
    /// keys it finds.
    /// </summary>
    public void InitializeData() {
      skGroupID = string.Empty;
      skClientID = string.Empty;
      sroClientID = string.Empty;
      sroInfo = string.Empty;
      sroUpdateFlg = 0;
    }

    #region 属性
    public string SkGroupID {
      get { return skGroupID; }
      set { skGroupID = value; }
    }

    public string SkClientID {
      get { return skClientID; }
      set { skClientID = value; }
    }

    public string SROClientID {
      get { return sroClientID; }
      set { sroClientID = value; }
    }

    public string SROInfo {
      get { return sroInfo; }
      set { sroInfo = value; }
    }

    public int SROUpdateFlg {
      get { return sroUpdateFlg; }
      set { sroUpdateFlg = value; }
    }
    #endregion

    #region [ReadWriteInformation] Read:Write:Clone.

    /// <summary>
    /// On a failed key the property keeps its current value, either from InitializeData or from an
    /// earlier Read, and the result becomes false.
    /// </summary>
    public bool Read(string pathOrBuffer, bool isBuffer) {
      bool result = true;
      string dataString;
      int dataValue;

      // ------------------------
      // CONSOLE.
      // ------------------------
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "CONSOLE", "SKGROUPID", out dataString) != 0) {
        result = false;
      } else
        SkGroupID = dataString;
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "CONSOLE", "SKCLIENTID", out dataString) != 0) {
        result = false;
      } else
        SkClientID = dataString;
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "CONSOLE", "SROCLIENTID", out dataString) != 0) {
        result = false;
      } else
        SROClientID = dataString;
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "CONSOLE", "SROINFO", out dataString) != 0) {
        result = false;
      } else
        SROInfo = dataString;
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "CONSOLE", "SROUPDATEFLG", out dataString) != 0) {
        result = false;
      } else {
        // Text that is not a number parses to 0, which is stored without making the result false.
        int.TryParse(dataString, out dataValue);
        SROUpdateFlg = dataValue;
      }

      return result;
    }

    /// <summary>
    /// Writes all five keys even after a failure, so a partial write is possible; the flag goes out
    /// as its decimal text.
    /// </summary>
    public bool Write(ref StringBuilder pathOrBuffer, bool isBuffer) {
      var method = MethodBase.GetCurrentMethod();
      bool result = true;
      string value;

      // ------------------------
      // CONSOLE.
      // ------------------------
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "CONSOLE", "SKGROUPID", SkGroupID) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[CONSOLE][SKGROUPID]");
        result = false;
      }
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "CONSOLE", "SKCLIENTID", SkClientID) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[CONSOLE][SKCLIENTID]");
        result = false;
      }
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "CONSOLE", "SROCLIENTID", SROClientID) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[CONSOLE][SROCLIENTID]");
        result = false;
      }
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "CONSOLE", "SROINFO", SROInfo) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[CONSOLE][SROINFO]");
        result = false;
      }
      value = SROUpdateFlg.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "CONSOLE", "SROUPDATEFLG", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[CONSOLE][SROUPDATEFLG]");
        result = false;
      }

      return result;
    }

    public virtual object Clone() {
      // A shallow copy is enough here: every field is a string or an int, and strings cannot
      // change in place, so the copy shares nothing that can be altered.
      return (BzClientData_ConsoleManage)this.MemberwiseClone();
    }
    #endregion
  }  // BzClientData_ConsoleManage.
}
