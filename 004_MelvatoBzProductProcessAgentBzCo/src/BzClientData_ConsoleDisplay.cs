/*
 * Holds a client name and an ordered list of selected client names. It moves both to and from
 * keyed sections through BzClientData_Util, working on a path or a buffer as isBuffer says. Read
 * fills the name from ENVINFO and the list from numbered INFO keys. Write emits the same keys plus
 * OWNNAME, and Clone gives a copy whose list can change without touching the original. The list is
 * only copied in or out, so callers never hold the internal instance.
 */
using System;
using System.Text;
using System.Reflection;

using System.Collections.Generic;
using Melvato.Common;

namespace Melvato.BzProduct.Process.Agent.BzConfig {
  [Serializable]
  public class BzClientData_ConsoleDisplay : ICloneable {
    protected string clientName;
    protected List<string> selectClientsArray;

    public BzClientData_ConsoleDisplay() {
      InitializeData();
    }

    public void InitializeData() {
      clientName = string.Empty;
      selectClientsArray = new List<string>();
    }

    public string ClientName {
      get { return clientName; }
      set { clientName = value; }
    }

    /// <summary>
    /// Clears the caller's list first, so it ends holding exactly this object's entries in their
    /// stored order; the caller must pass a non-null list.
    /// </summary>
    public void Get_SW_SelectClients(ref List<string> listArray) {
      listArray.Clear();
      for (int i = 0; i < selectClientsArray.Count; i++) {
        listArray.Add(selectClientsArray[i]);
      }
    }

    /// <summary>
    /// Replaces the whole list with a copy of listArray, so later changes to the caller's list do
    /// not reach this object.
    /// </summary>
    public void Set_SW_SelectClients(List<string> listArray) {
      selectClientsArray.Clear();

      for (int i = 0; i < listArray.Count; i++) {
        selectClientsArray.Add(listArray[i]);
      }
    }
        
    #region [ReadWriteInformation] Read:Write:Clone.

    /// <summary>
    /// Returns false if any key could not be read, but carries on and loads whatever it can.
    /// </summary>
    public bool Read(string pathOrBuffer, bool isBuffer) {
      bool result = true;
      string dataString;

      // ------------------------
      // ENVINFO.
      // ------------------------
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "COMPUTERNAME", out dataString) != 0) {
        result = false;
      }
      // Assigned even when the read above failed, so ClientName takes whatever ReadData left in
      // dataString.
      ClientName = dataString;
      
      // ------------------------
      // INFO.
      // ------------------------
      if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "INFO", "NAMELAST", out dataString) != 0) {
        // エラーの場合は０とする.
        result = false;
        // A missing count becomes "0", so no NAME keys are read and the list ends up empty.
        dataString = "0";
      }
      int namelast;
      // A non-numeric count also parses to 0. Keys are numbered from 1, so a count of 2 reads
      // NAME1 and NAME2.
      int.TryParse(dataString, out namelast);
      List<string> pathList = new List<string>();
      for (int i = 0; i < namelast; i++) {
        int name_no = i + 1;
        string name_key = "NAME" + name_no.ToString();
        
        if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "INFO", name_key, out dataString) != 0) {
          result = false;
        }
        // Added even when that key fails, so the list keeps one slot per counted name.
        pathList.Add(dataString);
      } // end of for.
      Set_SW_SelectClients(pathList);

      return result;
    }

    public bool Write(ref StringBuilder pathOrBuffer, bool isBuffer) {
      var method = MethodBase.GetCurrentMethod();
      bool result = true;
      string value;

      // ------------------------
      // ENVINFO.
      // ------------------------
      value = ClientName;
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "COMPUTERNAME", value) != 0) {
        result = false;
      }

      // ------------------------
      // INFO.
      // ------------------------
      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "INFO", "OWNNAME", ClientName) != 0) {
        result = false;
      }
      int i;
      List<string> pathList = new List<string>();
      Get_SW_SelectClients(ref pathList);
      // NAMELAST is written from the list size so that Read knows how many NAMEn keys follow.
      int namelast = pathList.Count;
      value = namelast.ToString();

      if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "INFO", "NAMELAST", value) != 0) {
        NcLogger.Warning(method, "WriteData() fails.[INFO][NAMELAST]");
        result = false;
      }
      for (i = 0; i < namelast; i++) {
        string path = pathList[i];
        string key;

        int name_no = i + 1;
        key = "NAME" + name_no.ToString();
        if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "INFO", key, path) != 0) {
          NcLogger.Warning(method, "WriteData() fails.[INFO][{0}]", key);
          result = false;
        }
      }// end of for.

      return result;
    }

    public virtual object Clone() {
      // MemberwiseClone leaves the list shared with the original, so it is replaced below with a
      // new list. Cloning a string returns the same immutable instance, so the separate list is
      // what keeps the two objects apart.
      BzClientData_ConsoleDisplay cln = (BzClientData_ConsoleDisplay)MemberwiseClone();

      // class型だが配列を含んでいるものは、配列のインデックスアドレスだけがコピーされているため、クローンを作る時にArrayList等も作る.
      if (selectClientsArray != null) {
        List<string> dstList = new List<string>();
        foreach (string srcString in selectClientsArray) {
          string dstString = (string)srcString.Clone();
          dstList.Add(dstString);
        }
        cln.selectClientsArray = dstList;
      }
      return cln;
    }
    #endregion
  }  // BzClientData_ConsoleDisplay.
}
