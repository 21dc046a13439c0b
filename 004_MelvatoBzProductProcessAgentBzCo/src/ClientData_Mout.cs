/*
 * Holds mount settings for the MOUTSETTING section. One antivirus entry is stored under AVITEMID,
 * AVINFOID and AVSTATE, and a counted list of entries under ITEMCOUNT and 1-based ITEMIDn, INFOIDn
 * and STATEn. BzClientData_MoutSetting is the entry type, with ItemID and InfoID strings and an
 * integer State. Read builds the list in a local list and installs it through Set_MT_MoutList only
 * after every entry has been read. Write takes a snapshot through Get_MT_MoutList before emitting
 * keys. Clone copies the antivirus entry and each list entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    #region 統合設定情報管理クラス - マウント設定
    /// <summary>
    /// クラス概要説明
    /// </summary>
    /// 
    [Serializable]
    public class BzClientData_Mout : System.ICloneable
    {
        /// <summary>アンチウイルスのマウント情報</summary>
        protected BzClientData_MoutSetting moutAntivirus;

        /// <summary>マウント情報</summary>
        protected List<BzClientData_MoutSetting> moutList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzClientData_Mout()
        {
            // Both members start non-null, so Read and Write can dereference them without checks.
            this.moutAntivirus = new BzClientData_MoutSetting();
            this.moutList = new List<BzClientData_MoutSetting>();
        }

        /// <summary>アンチウイルスのマウント情報プロパティ</summary>
        public BzClientData_MoutSetting MoutAntivirus
        {
            get { return this.moutAntivirus; }
            set { this.moutAntivirus = value; }
        }

        /// <summary>
        /// マウント情報（一時格納用）
        /// </summary>
        /// <param name="list"></param>
        public void Get_MT_MoutList(ref List<BzClientData_MoutSetting> list)
        {
            // The caller's list, which must be non-null, is cleared and filled with the same entry
            // objects rather than copies, so editing an entry obtained this way also changes this
            // object.
            list.Clear();

            for(int ii = 0; ii < this.moutList.Count; ii++)
            {
                BzClientData_MoutSetting mout = this.moutList[ii];

                list.Add(mout);
            }
        }
        /// <summary>
        /// マウント情報（設定用）
        /// </summary>
        /// <param name="list"></param>
        public void Set_MT_MoutList(List<BzClientData_MoutSetting> list)
        {
            // The stored list is replaced with references to the caller's entries. Later edits to
            // those entry objects show through here, but adding to or removing from the caller's
            // list afterwards does not.
            this.moutList.Clear();

            for(int ii = 0; ii < list.Count; ii++)
            {
                BzClientData_MoutSetting mout = list[ii];

                this.moutList.Add(mout);
            }
        }

        /// <summary>
        /// 設定ファイルの読み出し
        /// </summary>
        /// <param name="pathOrBuffer">設定ファイルのパス or 読み出し元のバッファ</param>
        /// <param name="isBuffer">pathOrBuffer引数について ファイル：false バッファ：true</param>
        /// <returns>true 成功     false 失敗</returns>
        public bool Read(string pathOrBuffer, bool isBuffer)
        {
            bool retBool = true;
            string wkVal;
            // One section name serves every key that follows.
            string sekushonName = "MOUTSETTING";

            // A failed antivirus key clears retBool, but Read continues and that property keeps
            // its earlier value.
            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , sekushonName, "AVITEMID", out wkVal))
            {
                retBool = false;
            }
            else
            {
                this.moutAntivirus.ItemID = wkVal;
            }

            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , sekushonName, "AVINFOID", out wkVal))
            {
                retBool = false;
            }
            else
            {
                this.moutAntivirus.InfoID = wkVal;
            }

            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , sekushonName, "AVSTATE", out wkVal))
            {
                retBool = false;
            }
            else
            {
                int wkInt;

                // int.TryParse leaves 0 in wkInt for unparseable text, so a malformed AVSTATE
                // becomes 0 without a failure result.
                int.TryParse(wkVal, out wkInt);
                this.moutAntivirus.State = wkInt;
            }

            int ii;
            int itemCount;
            List<BzClientData_MoutSetting> list;

            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , sekushonName, "ITEMCOUNT", out wkVal))
            {
                // With no ITEMCOUNT the count falls back to 0, and the resulting empty list still
                // replaces the current one at the end.
                retBool = false;
                wkVal = "0";
            }

            // Entries are collected here first, so the stored list is untouched if any entry key
            // turns out to be missing.
            list = new List<BzClientData_MoutSetting>();

            int.TryParse(wkVal, out itemCount);

            BzClientData_MoutSetting mout;
            for(ii = 0; ii < itemCount; ii ++)
            {
                int wkInt;
                int wkPosNo;

                wkPosNo = ii + 1;
                mout = new BzClientData_MoutSetting();

                // ItemID
                wkVal = "ITEMID" + wkPosNo.ToString();
                if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                    , sekushonName, wkVal, out wkVal))
                {
                    // A missing per-entry key returns false before Set_MT_MoutList runs: the
                    // antivirus values read above stay applied, but the old list is kept.
                    return false;
                }
                else
                {
                    mout.ItemID = wkVal;
                }

                // InfoID
                wkVal = "INFOID" + wkPosNo.ToString();
                if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                    , sekushonName, wkVal, out wkVal))
                {
                    return false;
                }
                else
                {
                    mout.InfoID = wkVal;
                }

                // State
                wkVal = "STATE" + wkPosNo.ToString();
                if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                    , sekushonName, wkVal, out wkVal))
                {
                    return false;
                }
                else
                {
                    int.TryParse(wkVal, out wkInt);
                    mout.State = wkInt;
                }

                list.Add(mout);
            }
            // Reached only when every entry was read. For example, ITEMCOUNT=2 with ITEMID1
            // through STATE2 present swaps in a 2-element list.
            this.Set_MT_MoutList(list);

            return retBool;
        }

        /// <summary>
        /// 設定ファイルの書き込み
        /// </summary>
        /// <param name="pathOrBuffer">設定ファイルのパス or 書き込み元のバッファ</param>
        /// <param name="isBuffer">pathOrBuffer引数について ファイル：false バッファ：true</param>
        /// <returns>true 成功     false 失敗</returns>
        public bool Write(ref System.Text.StringBuilder pathOrBuffer, bool isBuffer)
        {
            bool retBool = true;
            string wkVal;
            string sekushonName = "MOUTSETTING";

            wkVal = this.moutAntivirus.ItemID;
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, sekushonName, "AVITEMID", wkVal))
            {
                retBool = false;
            }

            wkVal = this.moutAntivirus.InfoID;
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, sekushonName, "AVINFOID", wkVal))
            {
                retBool = false;
            }

            wkVal = this.moutAntivirus.State.ToString();
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, sekushonName, "AVSTATE", wkVal))
            {
                retBool = false;
            }

            List<BzClientData_MoutSetting> list;
            int ii;
            int itemCount;

            list = new List<BzClientData_MoutSetting>();
            // Works on a snapshot of the entry references, so the count written as ITEMCOUNT
            // matches the loop below.
            this.Get_MT_MoutList(ref list);

            itemCount = list.Count;

            wkVal = itemCount.ToString();
            // From ITEMCOUNT on, the first failed key ends Write at once and leaves the later keys
            // unwritten; the antivirus failures above only clear retBool.
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, sekushonName, "ITEMCOUNT", wkVal))
            {
                return false;
            }

            BzClientData_MoutSetting mout;
            for(ii = 0; ii < itemCount; ii ++)
            {
                int wkPosNo;
                string keyName;

                // Numbering is 1-based: list[0] is written as ITEMID1, INFOID1 and STATE1,
                // matching Read.
                wkPosNo = ii + 1;
                mout = list[ii];

                // ItemID
                keyName = "ITEMID" + wkPosNo.ToString();
                wkVal = mout.ItemID;
                if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, sekushonName, keyName, wkVal))
                {
                    return false;
                }

                // InfoID
                keyName = "INFOID" + wkPosNo.ToString();
                wkVal = mout.InfoID;
                if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, sekushonName, keyName, wkVal))
                {
                    return false;
                }

                // State
                keyName = "STATE" + wkPosNo.ToString();
                wkVal = mout.State.ToString();
                if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, sekushonName, keyName, wkVal))
                {
                    return false;
                }
            }

            return retBool;
        }
        /// <summary>
        /// クローンを作成する(ICloneableインタフェースの実装)
        /// </summary>
        /// <returns>クローンしたオブジェクト</returns>
        public virtual object Clone()
        {
            // The shallow copy shares moutAntivirus and moutList, so both are replaced with clones
            // below; moutAntivirus must be non-null here because Clone is called on it.
            BzClientData_Mout newClone = (BzClientData_Mout)this.MemberwiseClone();
            newClone.MoutAntivirus = (BzClientData_MoutSetting)this.moutAntivirus.Clone();

            if(this.moutList != null) {
                List<BzClientData_MoutSetting> cloneMount = new List<BzClientData_MoutSetting>();
                foreach(BzClientData_MoutSetting item in this.moutList) {
                    // Each entry is cloned, so the copy's list shares no entry objects with the
                    // original, unlike the list filled by Get_MT_MoutList.
                    BzClientData_MoutSetting cloneItem = (BzClientData_MoutSetting)item.Clone();
                    cloneMount.Add(cloneItem);
                }
                newClone.moutList = cloneMount;
            }
            return newClone;
        }

    } // クラス ClientData_Mout

    /// <summary>
    /// クラス概要説明
    /// </summary>
    /// 
    [Serializable]
    public class BzClientData_MoutSetting : System.ICloneable
    {
        // <summary>ITEM ID</summary>
        protected string itemID;

        // <summary>INFO ID</summary>
        protected string infoID;

        // <summary>有効区分</summary>
        protected int state;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzClientData_MoutSetting()
        {
            // Strings start empty rather than null and State starts at 0; Read overwrites only the
            // keys it finds.
            this.itemID = string.Empty;
            this.infoID = string.Empty;
            this.state = 0;
        }

        /// <summary>ITEM ID プロパティ</summary>
        public string ItemID
        {
            get { return this.itemID; }
            set { this.itemID = value; }
        }

        /// <summary>INFO ID プロパティ</summary>
        public string InfoID
        {
            get { return this.infoID; }
            set { this.infoID = value; }
        }

        /// <summary>有効区分プロパティ</summary>
        public int State
        {
            get { return this.state; }
            set { this.state = value; }
        }

        /// <summary>
        /// クローンを作成する(ICloneableインタフェースの実装)
        /// </summary>
        /// <returns>クローンしたオブジェクト</returns>
        public virtual object Clone()
        {
            // A shallow copy is enough because the fields are two immutable strings and an int.
            return this.MemberwiseClone();
        }

    } // クラス ClientData_MoutSetting

    #endregion
}
