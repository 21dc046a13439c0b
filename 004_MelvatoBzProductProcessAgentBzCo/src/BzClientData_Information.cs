/*
 * Holds a client's restore and option settings together with two lists, one of disk descriptions
 * and one of protect paths. It maps them to the DISK, RESTORE, MULTIBOOT and OPTION sections
 * through BzClientData_Util, using either a path or a buffer as isBuffer says. Read first rebuilds
 * the disk list from a count and numbered keys, then the protect-path list the same way, then the
 * single values. Write emits the single values first and both lists last, each list preceded by
 * its count. Lists are reached by position through the Get/Set/Add/Del helpers, and Clone copies
 * both lists so the clone can be edited separately.
 */
using System;
using System.Text;
using System.Reflection;

using System.Collections.Generic;
using Melvato.Common;

namespace Melvato.BzProduct.Process.Agent.BzConfig {
  [Serializable]
  public class BzClientData_Information : ICloneable {
    // Disk.
    protected List<BzClientData_Disk> diskArray;

    // BIOS.
    protected int bios;
    // WAITTIME,OPTION:.
    protected int time;
    // RESTORE:MODE,RESTORE.
    protected int mode;
    protected int oneTimeAction;
    // RESTORE:TYPE.
    protected int repairType;
    // RESTORE:DEFAULTTYPE.
    protected int repairTypeDefault;
    // RESTORE:PREVTYPE.
    protected int prevRepairType;
    // MULTIBOOT:OSKIND.
    protected int osKind;
    // DISK:PRTFILE.
    protected List<string> prtPathArray;
    // OPTION:REMOTELOGONTYPE.
    protected int remoteLogonType;
    // OPTION:SKPASSWORD.
    protected string skPassword;
    // ENVINFO:IPADDRESS.
    protected string ipAddress;
    // ENVINFO:MACADDRESS.
    protected string macAddress;
    // OPTION:PREFETCH.
    protected int prefetch;
    // OPTION:DISKTHRESHOLD.
    protected int diskThreshold;
    // OPTION:RECOVERYPOINTTEST.
    protected int recoveryPointTest;
    // RESTORE:UNINSTALL.
    protected int uninstall;
    // 状態表示フラグ.
    protected uint statusFlg;
    protected int displayTasktrayIcon;
    
    public BzClientData_Information() {
      InitializeData();
    }

    /// <summary>
    /// Several settings start at -1 rather than 0: the repair types, remote logon type, prefetch,
    /// disk threshold and recovery point test. Read replaces them only when their key is found.
    /// </summary>
    public void InitializeData() {
      diskArray = new List<BzClientData_Disk>();

      bios = 0;
      time = 0;
      mode = 0;
      oneTimeAction = 0;
      repairType = -1;
      // The default repair type starts equal to the repair type, and Read sets both from the same
      // TYPE key, so they can differ only through the setters.
      repairTypeDefault = repairType;
      prevRepairType = -1;
      osKind = 0;
      prtPathArray = new List<string>();
      remoteLogonType = -1;
      skPassword = string.Empty;
      prefetch = -1;
      diskThreshold = -1;
      recoveryPointTest = -1;
      uninstall = 0;
      statusFlg = 0;
      displayTasktrayIcon = 0;
    }


    #region [ディスク情報]

    /// <summary>
    /// Write uses this count as the DISK NAMELAST value.
    /// </summary>
    public int Get_INF_DiskDataSize() {
      return diskArray.Count;
    }

    /// <summary>
    /// ディスク情報を取得.
    /// </summary>
    /// <param name="pos">ディスク[0～]</param>
    /// <returns></returns>
    public BzClientData_Disk Get_INF_DiskData(int pos) {
      // An index past the end falls back to the first disk: with three disks, pos 5 returns disk
      // 0. With no disks, or with a negative pos, the list indexer throws.
      if (pos >= diskArray.Count) {
        pos = 0;
      }
      return diskArray[pos];
    }


    /// <summary>
    /// ディスク情報をセット.
    /// </summary>
    /// <param name="pos">ディスク[0～]</param>
    /// <param name="data">セットデータ</param>
    /// <returns></returns>
    public bool Set_INF_DiskData(int pos, BzClientData_Disk data) {
      // Only replaces an existing slot. A pos at or past the end returns false and does not grow
      // the list, so new disks must go through Add_INF_DiskData.
      if (Get_INF_DiskDataSize() > pos) {
        diskArray[pos] = data;
        return true;
      }
      return false;
    }

    /// <summary>
    /// ディスク情報を追加.
    /// </summary>
    /// <param name="data"></param>
    public void Add_INF_DiskData(BzClientData_Disk data) {
      // Appends without any duplicate check; Write numbers disks by their position in this list.
      diskArray.Add(data);
    }

    /// <summary>
    /// ディスク情報を全削除.
    /// </summary>
    public void Del_INF_DiskDataAll() {
      diskArray.Clear();
    }
    #endregion
    #region 属性
    public int Bios {
      get { return bios; }
      set { bios = value; }
    }
    public int Time {
      get { return time; }
      set { time = value; }
    }
    public int Mode {
      get { return mode; }
      set { mode = value; }
    }
    public int OneTimeAction {
      get { return oneTimeAction;  }
      set { oneTimeAction = value; }
    }
    public int RepairType {
      get { return repairType; }
      set { repairType = value; }
    }
    public int RepairTypeDefault {
      get { return repairTypeDefault; }
      set { repairTypeDefault = value; }
    }
    public int PrevRepairType {
      get { return prevRepairType; }
      set { prevRepairType = value; }
    }
    public int OsKind {
      get { return osKind; }
      set { osKind = value; }
    }
    #endregion


    #region [プロテクト情報]

    /// <summary>
    /// プロテクト情報(件数を取得).
    /// </summary>
    /// <returns>プロテクト情報(件数)</returns>
    public int Get_INF_PrtPathSize() {
      return prtPathArray.Count;
    }

    /// <summary>
    /// プロテクト情報(指定位置)を取得.
    /// </summary>
    /// <param name="pos">位置[0～]</param>
    /// <returns>プロテクトパス</returns>
    public string Get_INF_PrtPathAt(int pos) {
      // Past the end this returns the literal text ERROR instead of throwing; a negative pos still
      // reaches the indexer and throws.
      if (Get_INF_PrtPathSize() <= pos) {
        // 見つからないのでERRORを返す.
        return "ERROR";
      }
      return prtPathArray[pos];
    }

    /// <summary>
    /// プロテクト情報(指定位置)をセット.
    /// </summary>
    /// <param name="pos">位置[0～]</param>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool Set_INF_PrtPath(int pos, string data) {
      // Unlike Add_INF_PrtPath, this stores data exactly as given, with no upper-casing and no
      // duplicate check.
      if (Get_INF_PrtPathSize() > pos) {
        prtPathArray[pos] = data;
        return true;
      }
      return false;
    }

    /// <summary>
    /// プロテクト情報を追加.
    /// </summary>
    /// <param name="path">パス</param>
    public void Add_INF_PrtPath(string path) {
      // Paths are stored upper-cased and only once, so adding "c:\work" and then "C:\Work" leaves
      // a single entry "C:\WORK". The check is an exact match on the upper-cased text, and a null
      // path throws at ToUpper.
      string uppath = path.ToUpper();
      if (prtPathArray.Contains(uppath) == false) {
        prtPathArray.Add(uppath);
      }
    }

    /// <summary>
    /// プロテクト情報(指定位置)を削除.
    /// </summary>
    /// <param name="pos">位置[0～]</param>
    public void Del_INF_PrtPathAt(int pos) {
      // Later entries shift down one place, so the PRT numbering on the next Write closes the gap.
      prtPathArray.RemoveAt(pos);
    }

    /// <summary>
    /// プロテクト情報を全削除.
    /// </summary>
    public void Del_INF_PrtPathAll() {
      prtPathArray.Clear();
    }
    #endregion
    #region 属性
    public int RemoteLogonType {
      get { return remoteLogonType; }
      set { remoteLogonType = value; }
    }
    public string SkPassword {
      get { return skPassword; }
      set { skPassword = value; }
    }
    public string IPAddress {
      get { return ipAddress; }
      set { ipAddress = value; }
    }
    public string MacAddress {
      get { return macAddress; }
      set { macAddress = value; }
    }
    public int Prefetch {
      get { return prefetch; }
      set { prefetch = value; }
    }
    public int DiskThreshold {
      get { return diskThreshold; }
      set { diskThreshold = value; }
    }
    public int RecoveryPointTest {
      get { return recoveryPointTest; }
      set { recoveryPointTest = value; }
    }
    public int Uninstall {
      get { return uninstall; }
      set { uninstall = value; }
    }
    public uint StatusFlg {
      get { return statusFlg; }
      set { statusFlg = value; }
    }
    public int DisplayTasktrayIcon {
      get { return displayTasktrayIcon; }
      set { displayTasktrayIcon = value; }
    }
    #endregion

    #region [ReadWriteInformation] Read:Write:Clone.

    /// <summary>
    /// Returns false when any expected key is missing. A failure in a disk entry's FORMAT, CAPA or
    /// PARTITION key returns at once, leaving the disks read so far in the list and every later
    /// section unread.
    /// </summary>
    public bool Read(string pathOrBuffer, bool isBuffer) {
      bool result = true;
      string dataString;
      int dataValue;

      // ------------------------
      // DISK::
      // ------------------------
      // [DISK]:[NAMELAST]:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DISK", "NAMELAST", out dataString) != 0) {
        // エラーの場合は０とする.
        result = false;
        // A missing disk count becomes "0", so the disk list is cleared and stays empty.
        dataString = "0";
      }
      // Cleared before the loop so the list holds only what this call reads, not disks from an
      // earlier Read.
      Del_INF_DiskDataAll();
      int namelast;
      int.TryParse(dataString, out namelast);
      for (int i = 0; i < namelast; i++) {
        // Keys are numbered from 1, so the first pass reads FORMAT1, CAPA1, PARTITION1 and
        // LETTER1.
        int ddd = i + 1;
        BzClientData_Disk diskData = new BzClientData_Disk();
        // [DISK]:[FORMAT*]:.
        string key = "FORMAT" + ddd.ToString();
        if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DISK", key, out dataString) != 0) {
          // エラーの場合は処理をすっ飛ばす.
          return false;
        }

        // An empty FORMAT value leaves Format as a new BzClientData_Disk holds it; any other text
        // is parsed, and non-numeric text gives 0.
        if (dataString.Length != 0) {
	        int fs_kind;
          int.TryParse(dataString, out fs_kind);
          diskData.Format = fs_kind;
        }

        // [DISK]:[CAPA*]:.
        key = "CAPA" + ddd.ToString();
        if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DISK", key, out dataString) != 0) {
          // エラーの場合は処理をすっ飛ばす.
          return false;
        }
        // CAPACITY.
        int hex;
        // Unlike FORMAT and PARTITION, an empty or non-numeric capacity is always stored, as 0.
        int.TryParse(dataString, out hex);
        diskData.Capacity = hex;

        // [DISK]:[PARTITION*]:.
        key = "PARTITION" + ddd.ToString();
        if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DISK", key, out dataString) != 0) {
          // エラーの場合は処理をすっ飛ばす.
          return false;
        }

        if (dataString.Length != 0) {
          int part_num;
          int.TryParse(dataString, out part_num);
          diskData.Partition = part_num;
        }

        // [DISK]:[LETTER*]:.
        key = "LETTER" + ddd.ToString();
        // LETTER is optional: a missing key gives an empty letter and does not make the result
        // false.
        if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DISK", key, out dataString) != 0) {
          diskData.Letter = "";
        } else {
          diskData.Letter = dataString;
        }

        Add_INF_DiskData(diskData);
      }   // end of for.

      // [DISK]:[PRTFILE]:プロテクトパス (BIN/PRT/RET/WARNING.SYS(前項必須)).
      Del_INF_PrtPathAll();
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DISK", "PRTFILE", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out namelast);
      }
      for (int i = 0; i < namelast; i++) {
        int ddd = i + 1;
        // [DISK]:[PRT*]:プロテクトパス.
        string key = "PRT" + ddd.ToString();
        if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "DISK", key, out dataString) != 0) {
          // A missing PRT key is skipped, so later paths move up one place in the list.
          result = false;
        } else {
          // Goes through Add_INF_PrtPath, so paths come back upper-cased and repeated ones are
          // dropped. A PRTFILE of 3 with two equal paths leaves 2 entries, and the next Write
          // stores a count of 2.
          Add_INF_PrtPath(dataString);
        }
      }
      // RESTORE:MODE:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "RESTORE", "MODE", out dataString) != 0) {
        result = false;
      } else {
        // Parsed straight into the field, so found but non-numeric text stores 0 there.
        int.TryParse(dataString, out mode);
      }
      // RESTORE:ONETIMEACTION:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "RESTORE", "ONETIMEACTION", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out oneTimeAction);
      }
      // RESTORE:TYPE:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "RESTORE", "TYPE", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out dataValue);
        RepairType = dataValue;
        // TYPE fills both the current and the default repair type from one value.
        RepairTypeDefault = dataValue;
      }
      // RESTORE:PREVTYPE:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "RESTORE", "PREVTYPE", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out dataValue);
        PrevRepairType = dataValue;
      }
      // MULTIBOOT:OSKIND.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "MULTIBOOT", "OSKIND", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out dataValue);
        OsKind = dataValue;
      }

      // RESTORE:UNINSTALL:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "RESTORE", "UNINSTALL", out dataString) == 0) {
        int.TryParse(dataString, out dataValue);
        Uninstall = dataValue;
      }

      // OPTION:BIOS:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "OPTION", "BIOS", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out bios);
      }
      // OPTION:WAITTIME:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "OPTION", "WAITTIME", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out time);
      }
      // OPTION:REMOTELOGONTYPE:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "OPTION", "REMOTELOGONTYPE", out dataString) != 0) {
        result = false;
      } else {
        // A found but non-numeric value overwrites the starting -1 with 0.
        int.TryParse(dataString, out remoteLogonType);
      }
      // OPTION:SKPASSWORD:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "OPTION", "SKPASSWORD", out dataString) != 0) {
        result = false;
      } else {
        skPassword = dataString;
      }
      // OPTION:PREFETCH:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "OPTION", "PREFETCH", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out prefetch);
      }
      // OPTION:DISKTHRESHOLD:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "OPTION", "DISKTHRESHOLD", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out dataValue);
        DiskThreshold = dataValue;
      }
      // OPTION:RECOVERYPOINTTEST:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "OPTION", "RECOVERYPOINTTEST", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out recoveryPointTest);
      }

      // OPTION:DISPLAYTASKTRAYICON:.
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "OPTION", "DISPLAYTASKTRAYICON", out dataString) != 0) {
        result = false;
      } else {
        int.TryParse(dataString, out displayTasktrayIcon);
      }

      return result;
    }

    /// <summary>
    /// Writes every key even after a failure and returns false if any failed. Failed single values
    /// and protect paths are logged, but failed disk keys only clear the result.
    /// </summary>
    public bool Write(ref StringBuilder pathOrBuffer, bool isBuffer) {
      var method = MethodBase.GetCurrentMethod();
      bool result = true;
      string value;

      // ------------------------
      // RESTORE:
      // ------------------------
      // [RESTORE]:[MODE]:[CHANGEMODE]:.
      value = Mode.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "RESTORE", "MODE", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[RESTORE][MODE]");
        result = false;
      }
      // [RESTORE]:[ONETIMEACTION]:[CHANGEMODE].
      value = OneTimeAction.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "RESTORE", "ONETIMEACTION", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[RESTORE][ONETIMEACTION]");
        result = false;
      }
      // [RESTORE]:[TYPE]:[REPAIRTYPE]:.
      value = RepairType.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "RESTORE", "TYPE", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[RESTORE][TYPE]");
        result = false;
      }
      // [RESTORE]:[PREVTYPE]:[REPAIRTYPE].
      value = PrevRepairType.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "RESTORE", "PREVTYPE", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[RESTORE][PREVTYPE]");
        result = false;
      }
      // [MULTIBOOT]:[OSKIND]:.
      value = OsKind.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIBOOT", "OSKIND", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[MULTIBOOT][OSKIND]");
        result = false;
      }

      // RESTORE:UNINSTALL:[UNINSTALL].
      value = Uninstall.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "RESTORE", "UNINSTALL", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[RESTORE][UNINSTALL]");
        result = false;
      }

      // ------------------------
      // OPTION::
      // ------------------------
      // [OPTION]:[BIOS]:.
      value = Bios.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "OPTION", "BIOS", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[OPTION][BIOS]");
        result = false;
      }
      // [OPTION]:[WAITTIME]:.
      value = Time.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "OPTION", "WAITTIME", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[OPTION][WAITTIME]");
        result = false;
      }
      // [OPTION]:[REMOTELOGONTYPE]:.
      value = RemoteLogonType.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "OPTION", "REMOTELOGONTYPE", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[OPTION][REMOTELOGONTYPE]");
        result = false;
      }
      // [OPTION]:[SKPASSWORD]:.
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "OPTION", "SKPASSWORD", SkPassword) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[OPTION][SKPASSWORD]");
        result = false;
      }
      // [OPTION]:[PREFETCH]:.
      value = Prefetch.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "OPTION", "PREFETCH", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[OPTION][PREFETCH]");
        result = false;
      }
      // [OPTION]:[DISKTHRESHOLD]:[AVAILABLEDISKSIZE].
      value = DiskThreshold.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "OPTION", "DISKTHRESHOLD", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[OPTION][DISKTHRESHOLD]");
        result = false;
      }
      // [OPTION]:[RECOVERYPOINTTEST]:.
      value = RecoveryPointTest.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "OPTION", "RECOVERYPOINTTEST", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[OPTION][RECOVERYPOINTTEST]");
        result = false;
      }

      // [OPTION]:[DISPLAYTASKTRAYICON]:.
      value = DisplayTasktrayIcon.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "OPTION", "DISPLAYTASKTRAYICON", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[OPTION][DISPLAYTASKTRAYICON]");
        result = false;
      }

      // ------------------------
      // DISK::
      // ------------------------
      int i;
      int namelast = Get_INF_DiskDataSize();

      // [DISK]:[NAMELAST]:.
      value = namelast.ToString();
      // The count goes out before the numbered entries so that Read knows how many FORMATn, CAPAn,
      // PARTITIONn and LETTERn groups to fetch.
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DISK", "NAMELAST", value) != 0) {
        result = false;
      }
      // Disk情報.
      for (i = 0; i < namelast; i++) {
        int ddd = i + 1;
        // i stays below the count, so this never reaches the fall-back to disk 0.
        BzClientData_Disk diskData = Get_INF_DiskData(i);
        string key;
        // [DISK]:[FORMAT*]:.
        key = "FORMAT" + ddd.ToString();
        value = diskData.Format.ToString();
        if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DISK", key, value) != 0) {
          result = false;
        }

        // [DISK]:[CAPA*]:.
        key = "CAPA" + ddd.ToString();
        value = diskData.Capacity.ToString();
        if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DISK", key, value) != 0) {
          result = false;
        }

        // [DISK]:[PARTITION*]:.
        key = "PARTITION" + ddd.ToString();
        value = diskData.Partition.ToString();
        if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DISK", key, value) != 0) {
          result = false;
        }
        // [DISK]:[LETTER*]:.
        key = "LETTER" + ddd.ToString();
        if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DISK", key, diskData.Letter) != 0) {
          result = false;
        }
      }

      // [DISK]:[PRTFILE]:プロテクトパス (BIN/PRT/RET/WARNING.SYS(前項必須)).
      namelast = Get_INF_PrtPathSize();
      value = namelast.ToString();
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DISK", "PRTFILE", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[DISK][PRTFILE]");
        result = false;
      }
      for (i = 0; i < namelast; i++) {
        int ddd = i + 1;
        string key;
        // [DISK]:[PRT*]:プロテクトパス.
        key = "PRT" + ddd.ToString();
        // i is always in range here, so the ERROR text is never what gets written.
        value = Get_INF_PrtPathAt(i);
        if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "DISK", key, value) != 0) {
          NcLogger.Warning(method, "WriteData() fails.[DISK][PRT{0}][{1}]", ddd, value);
          result = false;
        }
      }
      return result;
    }

    /// <summary>
    /// 内部のすべてのデータを複製したオブジェクトを作成しコピーして返す.
    /// </summary>
    /// <returns>複製したオブジェクト</returns>
    public virtual object Clone() {
      // MemberwiseClone leaves both lists shared with the original; each one is replaced below.
      BzClientData_Information cln = (BzClientData_Information)this.MemberwiseClone();

      // class型だが配列を含んでいるものは、配列のインデックスアドレスだけがコピーされているため、クローンを作る時にArrayList,インデックスフィールド等も作る.
      if (diskArray != null) {
        List<BzClientData_Disk> dstDiskList = new List<BzClientData_Disk>();
        foreach (BzClientData_Disk srcDisk in diskArray) {
          // Each disk is copied through its own Clone, so how deep that copy goes is decided by
          // BzClientData_Disk.
          BzClientData_Disk dstDisk = (BzClientData_Disk)srcDisk.Clone();
          dstDiskList.Add(dstDisk);
        }
        cln.diskArray = dstDiskList;
      }
      if (prtPathArray != null) {
        List<string> dstList = new List<string>();
        foreach (string srcString in prtPathArray) {
          // String.Clone gives back the same immutable string; the new list itself is what lets
          // the clone add or remove paths without touching the original.
          string dstString = (string)srcString.Clone();
          dstList.Add(dstString);
        }
        cln.prtPathArray = dstList;
      }
      return cln;
    }
    #endregion
  }  // BzClientData_Information.
}
