/*
 * Holds six integer settings for the DRIVERHIGHSPEED section and reads or writes them through
 * BzClientData_Util, given a path or a buffer as isBuffer says. Each key is handled on its own.
 * Read leaves a field as it was when its key fails, Write still tries every key, and both return
 * false if any key failed. Unlike the console classes, failures here are not logged. Clone is
 * shallow because every field is a value type.
 */
using System;
using System.Text;

using Melvato.Common;

namespace Melvato.BzProduct.Process.Agent.BzConfig {
  [Serializable]
  public class BzClientData_DriverHighspeed : ICloneable {
    // DriverHighspeed.
    protected int hsdEnablePrecreate;
    protected int hsdMaxSize;
    protected int hsdWatchTime;
    protected int hsdStartTime;
    protected int hsdWorkDeleteTime;
    protected int hsdSkfilCacheSize;
    
    public BzClientData_DriverHighspeed() {
      InitializeData();
    }

    public void InitializeData() {
      hsdEnablePrecreate = 0;
      hsdMaxSize = 0;
      hsdWatchTime = 0;
      hsdStartTime = 0;
      hsdWorkDeleteTime = 0;
      // The cache size is the only field that starts non-zero, so a new object read from a source
      // lacking HSDSKFILCACHESIZE keeps 8.
      hsdSkfilCacheSize = 8;
    }

    #region 属性
    public int HsdEnablePrecreate {
      get { return hsdEnablePrecreate; }
      set { hsdEnablePrecreate = value; }
    }
    public int HsdMaxSize {
      get { return hsdMaxSize; }
      set { hsdMaxSize = value; }
    }
    public int HsdWatchTime {
      get { return hsdWatchTime; }
      set { hsdWatchTime = value; }
    }
    public int HsdStartTime {
      get { return hsdStartTime; }
      set { hsdStartTime = value; }
    }
    public int HsdWorkDeleteTime {
      get { return hsdWorkDeleteTime; }
      set { hsdWorkDeleteTime = value; }
    }
    public int HsdSkfilCacheSize {
      get { return hsdSkfilCacheSize; }
      set { hsdSkfilCacheSize = value; }
    }
    #endregion

    #region [ReadWriteInformation] Read:Write:Clone.

    /// <summary>
    /// Values arrive as text and are converted with int.TryParse. Text such as "abc" or ""
    /// therefore stores 0 instead of keeping the old value, and this does not make the result
    /// false.
    /// </summary>
    public bool Read(string pathOrBuffer, bool isBuffer) {
      bool result = true;
      string dataString;
      int dataValue;

      // ------------------------
      // DRIVERHIGHSPEED.
      // ------------------------
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DRIVERHIGHSPEED", "ENABLEPRECREATE", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out dataValue);
        HsdEnablePrecreate = dataValue;
      }
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DRIVERHIGHSPEED", "HSDMAXSIZE", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out dataValue);
        HsdMaxSize = dataValue;
      }
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DRIVERHIGHSPEED", "HSDWATCHTIME", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out dataValue);
        HsdWatchTime = dataValue;
      }
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DRIVERHIGHSPEED", "HSDSTARTTIME", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out dataValue);
        HsdStartTime = dataValue;
      }
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DRIVERHIGHSPEED", "HSDWORKDELETETIME", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out dataValue);
        HsdWorkDeleteTime = dataValue;
      }
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DRIVERHIGHSPEED", "HSDSKFILCACHESIZE", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out dataValue);
        HsdSkfilCacheSize = dataValue;
      }

      return result;
    }

    /// <summary>
    /// Each value is written as its decimal text: a HsdMaxSize of 512 goes out as "512", which Read
    /// parses back to 512. A failed key clears the result but later keys are still written.
    /// </summary>
    public bool Write(ref StringBuilder pathOrBuffer, bool isBuffer) {
      bool result = true;
      string value;

      // ------------------------
      // DRIVERHIGHSPEED.
      // ------------------------
      value = HsdEnablePrecreate.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DRIVERHIGHSPEED", "ENABLEPRECREATE", value) != 0) {
        result = false;
      }
      value = HsdMaxSize.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DRIVERHIGHSPEED", "HSDMAXSIZE", value) != 0) {
        result = false;
      }
      value = HsdWatchTime.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DRIVERHIGHSPEED", "HSDWATCHTIME", value) != 0) {
        result = false;
      }
      value = HsdStartTime.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DRIVERHIGHSPEED", "HSDSTARTTIME", value) != 0) {
        result = false;
      }
      value = HsdWorkDeleteTime.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DRIVERHIGHSPEED", "HSDWORKDELETETIME", value) != 0) {
        result = false;
      }
      value = HsdSkfilCacheSize.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DRIVERHIGHSPEED", "HSDSKFILCACHESIZE", value) != 0) {
        result = false;
      }

      return result;
    }

    public virtual object Clone() {
      // MemberwiseClone copies all six ints, so the clone and the original can be changed
      // independently.
      return (BzClientData_DriverHighspeed)this.MemberwiseClone();
    }
    #endregion
  }  // BzClientData_DriverHighspeed.
}
