/*
 * Holds the multi-boot settings and maps them to the MULTIBOOT section through BzClientData_Util:
 * boot disk, OS-rename flag, countdown, a UEFI flag, a list of boot entries and a list of UEFI
 * item strings. Read and Write walk the same key order. The scalar keys come first, then NAMELAST
 * as the entry count, followed by 1-based DISKn, PARTn, NAMEn, INDEXn and, in UEFI mode only,
 * UEFILABELn. UEFIITEMLAST and the UEFIITEMn keys follow only when UEFI mode is on. Because the
 * per-entry and item keys depend on IsUEFIBoot, UEFIBOOTFLG has to be loaded before the entries.
 * Read rebuilds both lists, and Clone deep-copies them so edits to a copy stay local.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    #region 統合設定情報管理クラス - マルチブート
    /// <summary>
    /// クラス概要説明
    /// </summary>
    /// 
    [Serializable]
    public class BzClientData_MultiBoot : System.ICloneable
    {
        //ディスクのno
        protected int bootDisk;

        /// <summary>OSの名前の変更「0:変更しない, 1:変更する」</summary>
        protected int osChgFlg;

        // <summary>デフォルトで起動するまでのカウントダウン</summary>
        protected int wait;

        /// <summary>マルチブート設定情報クラスをリストで保持</summary>
        protected List<BzClientData_MultiBootInfo> mbInfoArray;

        // <summary>マルチブートをUEFI対応にするか</summary>
        protected int uefiBootFlg;

        /// <summary>マルチブートのUEFI項目のリスト</summary>
        public List<string> UEFIItemList { get; set; }




        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzClientData_MultiBoot()
        {
            // Sets up both lists up front so callers can add entries or call Read without null
            // checks.
            InitializeData();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void InitializeData()
        {
            // Both lists are replaced with new empty instances rather than cleared, so a
            // UEFIItemList reference obtained earlier through the public property is detached from
            // this object, not emptied.
            this.bootDisk = 0;
            this.osChgFlg = 0;
            this.wait = 0;
            this.mbInfoArray = new List<BzClientData_MultiBootInfo>();
            this.uefiBootFlg = 0;
            this.UEFIItemList = new List<string>();
        }

        /// <summary>起動ディスク</summary>
        public int BootDisk
        {
            get { return this.bootDisk; }
            set { this.bootDisk = value; }
        }

        /// <summary>OSの名前の変更「0:変更しない, 1:変更する」</summary>
        public int OsChgFlg
        {
            get { return this.osChgFlg; }
            set { this.osChgFlg = value; }
        }

        /// <summary>待ち時間</summary>
        public int Wait
        {
            get { return this.wait; }
            set { this.wait = value; }
        }

        /// <summary>UEFIBootFlg</summary>
        public int UEFIBootFlg
        {
            get { return this.uefiBootFlg; }
            set { this.uefiBootFlg = value; }
        }


        /// <summary>
        /// マルチブート⇒UEFIにチェックが入っているか判定する
        /// </summary>
        public bool IsUEFIBoot()
        {
            // Only the value 1 means UEFI; every check of the flag in this class goes through
            // here, and it decides whether the UEFILABEL and UEFIITEM keys are read and written.
            return (this.uefiBootFlg == 1);
        }

        /// <summary>
        /// マルチブートで登録したOSの数
        /// </summary>
        /// <returns></returns>
        public int Get_MB_MBInfoSize()
        {
            return this.mbInfoArray.Count;
        }

        /// <summary>
        /// マルチブートで登録したOSの情報を返す
        /// </summary>
        /// <param name="pos">OSの番号</param>
        /// <returns>pos番目のOS情報</returns>
        public BzClientData_MultiBootInfo Get_MB_DiskData(int pos)
        {
            // There is no range check: pos must lie between 0 and Get_MB_MBInfoSize()-1, otherwise
            // the List indexer throws ArgumentOutOfRangeException.
            return this.mbInfoArray[pos];
        }

        /// <summary>
        /// マルチブートのOS情報を書き込む
        /// </summary>
        /// <param name="pos">マルチブートのリスト番号</param>
        /// <param name="data">設定する内容</param>
        /// <returns>true:成功　false:引数不正等による失敗</returns>
        public bool Set_MB_MultiBootData(int pos, BzClientData_MultiBootInfo data)
        {
            // This only replaces an existing slot and never appends: with 3 entries, pos 3 returns
            // false. The test covers only the upper bound, so pos must also be non-negative.
            // Unlike Add_MB_MultiBootData, data is stored without an IsEmpty check.
            if(this.Get_MB_MBInfoSize() > pos)
            {
                this.mbInfoArray[pos] = data;
                return true;
            }
            return false;
        }

        /// <summary>
        /// マルチブートの情報を追加する
        /// </summary>
        /// <param name="data"></param>
        public void Add_MB_MultiBootData(BzClientData_MultiBootInfo data)
        {
            // Entries that report IsEmpty are dropped without notice, so the list can end up
            // shorter than the count that was read; data must be non-null because IsEmpty is
            // called on it.
            if (data.IsEmpty() == false)
            {
                this.mbInfoArray.Add(data);
            }
        }

        /// <summary>
        /// MBInfoリストの要素全てを削除する
        /// </summary>
        public void Del_MB_MultiBootDataAll()
        {
            this.mbInfoArray.Clear();
        }


        /// <summary>
        /// 設定ファイルの読み出し
        /// </summary>
        /// <param name="pathOrBuffer">設定ファイルのパス or 読み出し元のバッファ</param>
        /// <param name="isBuffer">pathOrBuffer引数について ファイル：false バッファ：true</param>
        /// <returns>true 成功     false 失敗</returns>
        public bool Read(string pathOrBuffer, bool isBuffer)
        {
            // A scalar key that fails to read clears retBool but leaves its field unchanged; a
            // missing per-entry key further down instead ends Read at once.
            bool retBool = true;
            string wkVal;

            // 起動ディスク
            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , "MULTIBOOT", "BOOTDISK", out wkVal))
            {
                retBool = false;
            }
            else
            {
                // int.TryParse sets the field to 0 for unparseable text, so a malformed value
                // reads as 0 without marking failure.
                int.TryParse(wkVal, out this.bootDisk);
            }
            
            // OS名の変更
            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , "MULTIBOOT", "OSCHGFLG", out wkVal))
            {
                retBool = false;
            }
            else
            {
                int.TryParse(wkVal, out this.osChgFlg);
            }

            // 待ち時間(カウントダウン)
            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , "MULTIBOOT", "WAITTIME", out wkVal))
            {
                retBool = false;
            }
            else
            {
                int.TryParse(wkVal, out this.wait);
            }

            // マルチブートをUEFI対応にするかどうか
            // 読み込めない場合はエラーにせずBIOSとして扱う
            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , "MULTIBOOT", "UEFIBOOTFLG", out wkVal))
            {
                // A missing UEFIBOOTFLG is not treated as failure: the flag is forced to 0, so the
                // entries below are read in BIOS form without UEFILABEL keys.
                NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(),
                                     "UEFIBOOTFLGが読み込めなかったので、BIOSとして扱います");
                this.uefiBootFlg = 0;
            }
            else
            {
                int.TryParse(wkVal, out this.uefiBootFlg);
                // A parsed value outside the BootKind enum makes Read return false, but the value
                // stays in uefiBootFlg; IsUEFIBoot still treats only 1 as UEFI.
                if (!EnumUtil.Contains(typeof(BzClientData.BootKind), this.uefiBootFlg))
                {
                    NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "UEFIBOOTFLGが不正：{0}", this.uefiBootFlg);
                    retBool = false;
                }
            }

            // マルチブートの項目数
            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , "MULTIBOOT", "NAMELAST", out wkVal))
            {
                // Without NAMELAST the count falls back to 0, so the list is emptied and no
                // entries are read.
                retBool = false;
                wkVal = "0";
            }
            // The old entries are dropped before any entry is read, so an early return below
            // leaves only the entries loaded up to that point.
            this.Del_MB_MultiBootDataAll();

            int itemCount;
            int ii;

            // A negative or unparseable count gives zero iterations, since the loop needs ii <
            // itemCount.
            int.TryParse(wkVal, out itemCount);

            for(ii = 0; ii < itemCount; ii ++)
            {
                int wkPosNo;
                BzClientData_MultiBootInfo clientData_MbInfo;
                // Keys are 1-based, so list position 0 is read from DISK1, PART1, NAME1 and
                // INDEX1.
                wkPosNo = ii + 1;
                clientData_MbInfo = new BzClientData_MultiBootInfo();

                // ゲストOSのdisk番号
                int wkInt;
                // wkVal first holds the key name and is then overwritten by ReadData's out value;
                // the name is passed by value before the call, so the lookup uses the name and the
                // variable afterwards holds the value.
                wkVal = "DISK" + wkPosNo.ToString();
                if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                    , "MULTIBOOT", wkVal, out wkVal))
                {
                    // A missing entry key returns false at once and also skips the UEFI section
                    // below, so UEFIItemList keeps its previous contents.
                    return false;
                }
                int.TryParse(wkVal, out wkInt);
                clientData_MbInfo.DiskNo = wkInt;

                // ゲストOSのpart番号
                wkVal = "PART" + wkPosNo.ToString();
                if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                    , "MULTIBOOT", wkVal, out wkVal))
                {
                    return false;
                }
                int.TryParse(wkVal, out wkInt);
                clientData_MbInfo.PartNo = wkInt;

                // 表示するOSの名前
                wkVal = "NAME" + wkPosNo.ToString();
                if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                    , "MULTIBOOT", wkVal, out wkVal))
                {
                    return false;
                }
                clientData_MbInfo.OsName = wkVal;

                // 内部上の起動OSINDEX
                wkVal = "INDEX" + wkPosNo.ToString();
                if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                    , "MULTIBOOT", wkVal, out wkVal))
                {
                    return false;
                }
                int.TryParse(wkVal, out wkInt);
                clientData_MbInfo.OSIndex = wkInt;

                // UEFILABELn is read only when the flag loaded above is 1; in BIOS mode the entry
                // keeps its default UEFILabel.
                if (IsUEFIBoot())
                {
                    // UEFIラベル
                    wkVal = "UEFILABEL" + wkPosNo.ToString();
                    if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                        , "MULTIBOOT", wkVal, out wkVal))
                    {
                        NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "UEFILABEL{0}が不正", wkPosNo);
                        return false;
                    }
                    clientData_MbInfo.UEFILabel = wkVal;
                }

                // Empty entries are filtered here. For example, with NAMELAST=3 and entry 2 empty,
                // the list holds 2 items, and a later Write numbers the third as DISK2.
                this.Add_MB_MultiBootData(clientData_MbInfo);

            }

            //UEFIの項目
            this.UEFIItemList.Clear();
            // In BIOS mode the item list stays empty after the Clear above.
            if (IsUEFIBoot())
            {
                // UEFIの項目数
                if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                    , "MULTIBOOT", "UEFIITEMLAST", out wkVal))
                {
                    // A missing count is logged and treated as 0 items; it clears retBool, but
                    // Read continues.
                    NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "UEFIITEMLASTが読み込めませんでした");
                    retBool = false;
                    wkVal = "0";
                }
                int.TryParse(wkVal, out itemCount);

                for (ii = 0; ii < itemCount; ii++)
                {
                    int itemNo = ii + 1;
                    string keyName = "UEFIITEM" + itemNo.ToString();
                    if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                        , "MULTIBOOT", keyName, out wkVal))
                    {
                        NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "UEFIITEM{0}が不正", itemNo);
                        // A missing UEFIITEMn ends Read with the items before it already in the
                        // list.
                        return false;
                    }

                    this.UEFIItemList.Add(wkVal);
                }
            }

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
            // Captured once so that every log line below is attributed to Write.
            System.Reflection.MethodBase logger = System.Reflection.MethodBase.GetCurrentMethod();
            bool retBool = true;
            string wkVal;

            // 起動ディスク
            wkVal = BootDisk.ToString();
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer
                                                , "MULTIBOOT", "BOOTDISK", wkVal))
            {
                NcLogger.Warning(logger, "WriteData() fails.[MULTIBOOT][BOOTDISK]");
                retBool = false;
            }

            // OSの名称変更
            wkVal = this.OsChgFlg.ToString();
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer
                                                , "MULTIBOOT", "OSCHGFLG", wkVal))
            {
                NcLogger.Warning(logger, "WriteData() fails.[MULTIBOOT][OSCHGFLG]");
                retBool = false;
            }

            // 待ち時間
            wkVal = this.Wait.ToString();
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer
                                                , "MULTIBOOT", "WAITTIME", wkVal))
            {
                NcLogger.Warning(logger, "WriteData() fails.[MULTIBOOT][WAITTIME]");
                retBool = false;
            }

            // マルチブートをUEFI対応にするかのフラグ
            wkVal = this.uefiBootFlg.ToString();
            // The flag is written as its stored number, without the BootKind check that Read
            // applies.
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer
                                                , "MULTIBOOT", "UEFIBOOTFLG", wkVal))
            {
                NcLogger.Warning(logger, "WriteData() fails.[MULTIBOOT][UEFIBOOTFLG]");
                retBool = false;
            }
            
            int itemCount;
            int ii;
            // NAMELAST is the current list size, so entries dropped on read are not counted and
            // the remaining ones are written with contiguous numbers.
            itemCount = Get_MB_MBInfoSize();

            wkVal = itemCount.ToString();
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIBOOT", "NAMELAST", wkVal))
            {
                NcLogger.Warning(logger, "WriteData() fails.[MULTIBOOT][NAMELAST]");
                retBool = false;
            }

            for(ii = 0; ii < itemCount; ii ++)
            {
                int wkPosNo;
                string keyName;
                wkPosNo = ii + 1;
                BzClientData_MultiBootInfo clientData_MbInfo = Get_MB_DiskData(ii);

                keyName = "DISK" + wkPosNo.ToString();
                wkVal = (clientData_MbInfo.DiskNo).ToString();
                // Per-entry write failures clear retBool without a log line (UEFILABEL excepted),
                // and the later keys are still written.
                if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIBOOT", keyName, wkVal))
                {
                    retBool = false;
                }

                keyName = "PART" + wkPosNo.ToString();
                wkVal = (clientData_MbInfo.PartNo).ToString();
                if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIBOOT", keyName, wkVal))
                {
                    retBool = false;
                }

                keyName = "NAME" + wkPosNo.ToString();
                wkVal = clientData_MbInfo.OsName;
                if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIBOOT", keyName, wkVal))
                {
                    retBool = false;
                }

                keyName = "INDEX" + wkPosNo.ToString();
                wkVal = (clientData_MbInfo.OSIndex).ToString();
                if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIBOOT", keyName, wkVal))
                {
                    retBool = false;
                }

                // UEFILABELn is written only in UEFI mode, mirroring Read.
                if (IsUEFIBoot())
                {
                    keyName = "UEFILABEL" + wkPosNo.ToString();
                    wkVal = clientData_MbInfo.UEFILabel;
                    if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIBOOT", keyName, wkVal))
                    {
                        NcLogger.Error(logger, "UEFILABEL{0}が不正", wkPosNo);
                        retBool = false;
                    }
                }



            }

            // In BIOS mode neither UEFIITEMLAST nor any UEFIITEMn is written even if UEFIItemList
            // has items, so reading that output back yields an empty UEFIItemList.
            if (IsUEFIBoot())
            {            
                itemCount = this.UEFIItemList.Count;
                wkVal = itemCount.ToString();
                if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIBOOT", "UEFIITEMLAST", wkVal))
                {
                    NcLogger.Warning(logger, "WriteData() fails.[MULTIBOOT][UEFIITEMLAST]");
                    retBool = false;
                }

                for (ii = 0; ii < itemCount; ii++)
                {
                    int itemNo = ii + 1;
                    string keyName = "UEFIITEM" + itemNo.ToString();

                    if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIBOOT", keyName, this.UEFIItemList[ii]))
                    {
                        NcLogger.Warning(logger, "WriteData() fails.[MULTIBOOT][UEFIITEM{0}]", itemNo);
                        retBool = false;
                    }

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
            // MemberwiseClone copies the int fields and the list references; both lists are then
            // replaced so the copy owns lists of its own.
            BzClientData_MultiBoot newMB = (BzClientData_MultiBoot)MemberwiseClone();

            if(mbInfoArray != null) {
                List<BzClientData_MultiBootInfo> newMbInfoArray = new List<BzClientData_MultiBootInfo>();
                foreach(BzClientData_MultiBootInfo item in mbInfoArray) {
                    // Each entry is copied through its own Clone, so how deep this copy goes
                    // depends on BzClientData_MultiBootInfo.Clone.
                    BzClientData_MultiBootInfo itemClone = (BzClientData_MultiBootInfo)item.Clone();
                    newMbInfoArray.Add(itemClone);
                }
                newMB.mbInfoArray = newMbInfoArray;
            }

            if (this.UEFIItemList != null)
            {
                // Strings are immutable, so copying their references into a new list is enough to
                // keep the two lists independent.
                List<string> newUEFIItemList = new List<string>();
                foreach (string item in UEFIItemList)
                {
                    newUEFIItemList.Add(item);
                }
                newMB.UEFIItemList = newUEFIItemList;
            }


            return newMB;
        }

    } // クラス ClientData_MultiBoot
    #endregion
}
