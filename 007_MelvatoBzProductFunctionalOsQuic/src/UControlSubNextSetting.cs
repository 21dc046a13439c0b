/*
 * Shows a settings page with two stacked areas: a mode panel on top and, below it, either a type
 * panel or a path tree list, chosen from the repair type in the shared clientData. The parent sets
 * the write-only properties, then calls SetDisplayMessage to build the two panel lists. After
 * that, Load and each return to visibility run InitView, which enables panels through BzDlgFunc.
 * Child panels report changes through delegates wired in InitializeData, and those handlers pass
 * each change to the sibling panel or up to the parent. GetSettingData writes the visible lower
 * area back into clientData.
 */
using Melvato.BzProduct.Functional.OsQuickRecovery.BzArea;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// Page control whose child panels are shown and hidden by index or by UserControlType tag,
    /// never created or destroyed after construction.
    /// </summary>
    internal class UControlSubNextSetting : UControlBase
    {
        /// <summary>
        /// Parent callback run by UpdateOutput with the new repair type; it is invoked without a
        /// null check, so it must be set before any radio change in ucExtConfigDetail.
        /// </summary>
        private UControlSubNextSetting.DelegateUpDateList deleUpdateList;
        /// <summary>
        /// After SetUserControlList, index 0 is ucExtConfig and index 1 is ucExtConfigDetail;
        /// InitView, SetAllMode and GetNextMode rely on these positions.
        /// </summary>
        private List<UControlBaseReference> modeBase;
        /// <summary>
        /// After SetUserControlList, index 0 is ucExtSingle and index 1 is ucExtME, matching the
        /// values GetUserControlRepairType returns.
        /// </summary>
        private List<UControlBaseReference> typeBase;
        private bool isSkSilentEditor;
        private bool isClient;
        /// <summary>
        /// Copied into ucExtConfigDetail only inside SetUserControlList, so it must be set before
        /// SetDisplayMessage to take effect.
        /// </summary>
        private int startRestoreMode;
        /// <summary>
        /// Passed to both mode panels in SetUserControlList; changes after that call are not seen
        /// until SetDisplayMessage runs again.
        /// </summary>
        private bool installFlg;
        private IContainer components;
        private ImageList imageListMenu;
        private UControlExtSingle ucExtSingle;
        private LinkLabel linkChangeMode;
        /// <summary>
        /// Shown instead of the type panels when the effective repair type is 1, in the same bounds
        /// they use.
        /// </summary>
        private UControlFFTreeList uControlFFTreeList;
        private UControlExtConfigDetail ucExtConfigDetail;
        private UControlExtConfig ucExtConfig;
        private UControlExtME ucExtME;

        public int StartRestoreMode
        {
            set
            {
                this.startRestoreMode = value;
            }
        }

        /// <summary>
        /// Controls whether the tree list displays its tree (see EnableFFTreeList); defaults to
        /// true in InitializeData.
        /// </summary>
        public bool IsClient
        {
            set
            {
                this.isClient = value;
            }
        }

        /// <summary>
        /// Handed to both type panels in SetUserControlList; defaults to false.
        /// </summary>
        public bool IsSkSilentEditor
        {
            set
            {
                this.isSkSilentEditor = value;
            }
        }

        public UControlSubNextSetting.DelegateUpDateList DeleUpdateList
        {
            set
            {
                this.deleUpdateList = value;
            }
        }

        public bool InstallFlg
        {
            set
            {
                this.installFlg = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run first because InitializeData assigns delegates on child
        /// panels it creates.
        /// </summary>
        public UControlSubNextSetting()
        {
            this.InitializeComponent();
            this.InitializeData();
        }

        ~UControlSubNextSetting()
        {
        }

        /// <summary>
        /// Resizes the three lower-area panels by factors that grow as the scale shrinks below 0.8.
        /// For scale 0.8×0.8 the factors are 1.23 and 1.16. For 0.6667 they become 1.23+0.17·1 =
        /// 1.40 and 1.16+0.12·1 = 1.28. For 1.0 the width factor is 1.23−0.17·1.5 ≈ 0.975.
        /// </summary>
        public override void OnScaling(SizeF scale)
        {
            float num1 = 1.23f + 0.17f * ((0.8f - scale.Width) / 0.1333f);
            float num2 = 1.16f + 0.12f * ((0.8f - scale.Height) / 0.1333f);
            // Width is taken from ucExtConfigDetail, not from each panel, so all three panels get
            // the same width. Anchoring is cleared during the resize and restored afterwards, so
            // the restored anchors measure their margins from the new size.
            this.ucExtSingle.SuspendLayout();
            this.ucExtSingle.Anchor = AnchorStyles.None;
            this.ucExtSingle.Size = new Size((int)(this.ucExtConfigDetail.Width * num1), (int)(this.ucExtSingle.Height * num2));
            this.ucExtSingle.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            this.ucExtSingle.ResumeLayout(true);
            this.ucExtSingle.PerformLayout();
            this.ucExtME.SuspendLayout();
            this.ucExtME.Anchor = AnchorStyles.None;
            this.ucExtME.Size = new Size((int)(this.ucExtConfigDetail.Width * num1), (int)(this.ucExtME.Height * num2));
            this.ucExtME.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            this.ucExtME.ResumeLayout(true);
            this.ucExtME.PerformLayout();
            this.uControlFFTreeList.SuspendLayout();
            this.uControlFFTreeList.Anchor = AnchorStyles.None;
            this.uControlFFTreeList.Size = new Size((int)(this.ucExtConfigDetail.Width * num1), (int)(this.uControlFFTreeList.Height * num2));
            this.uControlFFTreeList.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            this.uControlFFTreeList.ResumeLayout(true);
            this.uControlFFTreeList.PerformLayout();
        }

        /// <summary>
        /// Wires the child-panel callbacks. A radio change in the detail panel goes to
        /// UpdateOutput, and its boot-point and force-restore checks go to the ucExtME handlers.
        /// The undo and point events from ucExtME come back to the detail panel.
        /// </summary>
        protected override void InitializeData()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), nameof(InitializeData), Array.Empty<object>());
            base.InitializeData();
            this.modeBase = new List<UControlBaseReference>();
            this.typeBase = new List<UControlBaseReference>();
            this.ucExtConfigDetail.DelegateSelectRadio = new UControlExtConfigDetail.DelegateSelect(this.UpdateOutput);
            this.ucExtConfigDetail.DelegateBootPoint = new UControlExtConfigDetail.DelegateChkBootPoint(this.DisplayMEArea);
            this.ucExtConfigDetail.DelegateForceRestore = new UControlExtConfigDetail.DelegateChkForceRestore(this.UpdateCheckedChkPoint);
            this.ucExtME.DeligateUndo = new UControlExtME.DelegateBtnUndo(this.UpdateUCExtConfigDetail);
            this.ucExtME.DelegatePoint = new UControlExtME.DelegateChkPoint(this.UpdateChkForceRestore);
            this.isSkSilentEditor = false;
            this.isClient = true;
            // Base-class type tag for this page, set before any parent lookup.
            this.userControlType = 2;
        }

        /// <summary>
        /// Rebuilds both lists from scratch, so repeated SetDisplayMessage calls do not add the
        /// same panels twice. Each child gets its flags before its own SetDisplayMessage.
        /// </summary>
        protected void SetUserControlList()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), nameof(SetUserControlList), Array.Empty<object>());
            this.modeBase.Clear();
            this.typeBase.Clear();
            this.ucExtConfig.InstallFlg = this.installFlg;
            this.ucExtConfig.SetDisplayMessage();
            this.modeBase.Add(this.ucExtConfig);
            this.ucExtConfigDetail.InstallFlg = this.installFlg;
            this.ucExtConfigDetail.StartRestoreMode = this.startRestoreMode;
            this.ucExtConfigDetail.SetDisplayMessage();
            // Tags 7 and 5 are what the callback handlers search for with
            // GetUserControlTypeReference.
            this.ucExtConfigDetail.UserControlType = 7;
            // meEnable is passed by reference to both panels, so they act on the same base-class
            // field.
            this.ucExtConfigDetail.SetCEnableControl(ref this.meEnable);
            this.modeBase.Add(this.ucExtConfigDetail);
            this.ucExtSingle.IsSkSilentEditor = this.isSkSilentEditor;
            this.typeBase.Add(this.ucExtSingle);
            this.ucExtME.IsSkSilentEditor = this.isSkSilentEditor;
            this.ucExtME.UserControlType = 5;
            this.ucExtME.SetCEnableControl(ref this.meEnable);
            this.typeBase.Add(this.ucExtME);
        }

        private void UControlNextSetting_Load(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), nameof(UControlNextSetting_Load), Array.Empty<object>());
            this.InitView();
        }

        /// <summary>
        /// Enables the top panel for the current mode, then picks the lower area. Index 0 is always
        /// enabled first. Mode 1 moves straight to index 1 and hides the link, so the user cannot
        /// switch modes.
        /// </summary>
        private void InitView()
        {
            if (this.DesignMode)
                return;
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitView", Array.Empty<object>());
            BzDlgFunc bzDlgFunc = new BzDlgFunc();
            bzDlgFunc.EnableUserControlReference(0, ref this.clientData, ref this.modeBase);
            if (this.clientData.Information.Mode == 1)
            {
                bzDlgFunc.EnableUserControlReference(1, ref this.clientData, ref this.modeBase);
                this.linkChangeMode.Visible = false;
            }
            // Simple items in the tree list stay enabled only when the default repair type is 2.
            if (this.clientData.Information.RepairTypeDefault != 2)
                this.uControlFFTreeList.IsEnableSimple = false;
            this.ChangeTypeBase();
        }

        /// <summary>
        /// Lets the enabled mode panel check its data, then stores the lower area's state and
        /// returns true. When the tree list is visible, its antivirus item and simple items become
        /// mount settings, and the path entries are replaced by the export list.
        /// </summary>
        public override bool GetSettingData()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetSettingData", Array.Empty<object>());
            int repairType = this.clientData.Information.RepairType;
            BzDlgFunc bzDlgFunc = new BzDlgFunc();
            int enableUserControlReferenceIndex = bzDlgFunc.GetEnableUserControlReferenceIndex(this.modeBase);
            this.modeBase[enableUserControlReferenceIndex].IsCheckSettingData();
            if (this.uControlFFTreeList.Visible)
            {
                List<string> mntList = new List<string>();
                List<string> workList = new List<string>();
                List<string> exportList = new List<string>();
                this.uControlFFTreeList.GetRepairList(ref mntList, ref workList);
                this.clientData.Mout.MoutAntivirus.InfoID = this.uControlFFTreeList.SimpleAntivirus.InfoID;
                this.clientData.Mout.MoutAntivirus.ItemID = this.uControlFFTreeList.SimpleAntivirus.ItemID;
                this.clientData.Mout.MoutAntivirus.State = this.uControlFFTreeList.SimpleAntivirus.State;
                List<BzArea_SimpleSetting> simpleList = new List<BzArea_SimpleSetting>();
                List<BzClientData_MoutSetting> moutList = new List<BzClientData_MoutSetting>();
                // Copies each item field by field into a new mount setting, so clientData does not
                // hold the tree list's objects.
                foreach (BzArea_SimpleSetting simple in this.uControlFFTreeList.SimpleList)
                {
                    BzClientData_MoutSetting clientDataMoutSetting = new BzClientData_MoutSetting();
                    clientDataMoutSetting.InfoID = simple.InfoID;
                    clientDataMoutSetting.ItemID = simple.ItemID;
                    clientDataMoutSetting.State = simple.State;
                    moutList.Add(clientDataMoutSetting);
                }
                this.clientData.Mout.Set_MT_MoutList(moutList);
                List<string> stringList = new BzAreaUtil().GetExportList(mntList, workList);
                // Old path entries are deleted before the export list is added, so the result
                // holds exactly the export list.
                this.clientData.Information.Del_INF_PrtPathAll();
                foreach (string stg in stringList)
                    this.clientData.Information.Add_INF_PrtPath(stg);
            }
            else
            {
                // When a type panel is active, path entries are cleared and that panel checks its
                // own data.
                this.clientData.Information.Del_INF_PrtPathAll();
                enableUserControlReferenceIndex = bzDlgFunc.GetEnableUserControlReferenceIndex(this.typeBase);
                this.typeBase[enableUserControlReferenceIndex].IsCheckSettingData();
            }
            return true;
        }

        /// <summary>
        /// Maps a repair type to the typeBase index to enable: 0 gives 0 (ucExtSingle) and 3 gives
        /// 1 (ucExtME). Every other value also gives 0.
        /// </summary>
        protected int GetUserControlRepairType(int type)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetUserControlRepairType", Array.Empty<object>());
            int num = 0;
            switch (type)
            {
                case 0:
                    num = 0;
                    break;
                case 3:
                    num = 1;
                    break;
            }
            return num;
        }

        /// <summary>
        /// Switches the top area to index 1 (ucExtConfigDetail) and hides the link. Because
        /// InitView never shows the link again, the switch lasts for later displays.
        /// </summary>
        private void SetAllMode()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "SetAllMode", Array.Empty<object>());
            this.linkChangeMode.Visible = false;
            new BzDlgFunc().EnableUserControlReference(1, ref this.clientData, ref this.modeBase);
        }

        /// <summary>
        /// The currently enabled mode panel checks its data before the switch to the detail panel.
        /// </summary>
        private void linkChangeMode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "linkChangeMode_LinkClicked", Array.Empty<object>());
            BzDlgFunc bzDlgFunc = new BzDlgFunc();
            int enableUserControlReferenceIndex = bzDlgFunc.GetEnableUserControlReferenceIndex(this.modeBase);
            this.modeBase[enableUserControlReferenceIndex].IsCheckSettingData();
            this.SetAllMode();
        }

        /// <summary>
        /// Takes the data object from ucExtConfigDetail as the page's clientData, refreshes the
        /// lower area, then tells the parent the new repair type.
        /// </summary>
        public void UpdateOutput(BzClientData gettingData)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "UpdateOutput", Array.Empty<object>());
            this.clientData = gettingData;
            this.ChangeTypeBase();
            this.deleUpdateList(this.clientData.Information.RepairType);
        }

        /// <summary>
        /// Repair type 2 uses the previous type instead. For example, RepairType 2 with
        /// PrevRepairType 1 shows the tree list and hides the type panels. RepairType 3 hides the
        /// tree and enables ucExtME.
        /// </summary>
        private void ChangeTypeBase()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ChangeTypeBase", Array.Empty<object>());
            int repairType = this.clientData.Information.RepairType;
            if (repairType == 2)
                repairType = this.clientData.Information.PrevRepairType;
            BzDlgFunc bzDlgFunc = new BzDlgFunc();
            if (repairType == 1)
            {
                this.EnableFFTreeList(true);
                bzDlgFunc.HiddenUserControlReference(this.clientData, ref this.typeBase);
            }
            else
            {
                int userControlRepairType = this.GetUserControlRepairType(repairType);
                this.EnableFFTreeList(false);
                bzDlgFunc.EnableUserControlReference(userControlRepairType, ref this.clientData, ref this.typeBase);
            }
        }

        /// <summary>
        /// When enabling, configures the tree, loads the mount and work lists, and copies the
        /// antivirus item and mount settings into the tree's simple types before showing it. When
        /// disabling, it only hides the tree.
        /// </summary>
        private void EnableFFTreeList(bool isEnable)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "EnableFFTreeList", Array.Empty<object>());
            if (isEnable)
            {
                List<string> mntList = new List<string>();
                List<string> workList = new List<string>();
                this.uControlFFTreeList.SetAddSelect(false);
                this.uControlFFTreeList.SetDisplay(true);
                this.uControlFFTreeList.SetIsDisplayTree(this.isClient);
                this.InitControl_FF(ref mntList, ref workList);
                this.uControlFFTreeList.SetRepairList(mntList, workList);
                BzClientData_Mout clientDataMout = new BzClientData_Mout();
                clientDataMout.MoutAntivirus = this.clientData.Mout.MoutAntivirus;
                BzArea_Simple bzAreaSimple = new BzArea_Simple();
                bzAreaSimple.SimpleAntivirus.InfoID = clientDataMout.MoutAntivirus.InfoID;
                bzAreaSimple.SimpleAntivirus.ItemID = clientDataMout.MoutAntivirus.ItemID;
                bzAreaSimple.SimpleAntivirus.State = clientDataMout.MoutAntivirus.State;
                List<BzClientData_MoutSetting> bzClientDataMoutSettingList = new List<BzClientData_MoutSetting>();
                List<BzArea_SimpleSetting> simpleList = new List<BzArea_SimpleSetting>();
                this.clientData.Mout.Get_MT_MoutList(ref bzClientDataMoutSettingList);
                // Builds a new simple setting per stored mount setting, the reverse of the copy in
                // GetSettingData.
                foreach (BzClientData_MoutSetting bzClientDataMoutSetting in bzClientDataMoutSettingList)
                {
                    BzArea_SimpleSetting bzAreaSimpleSetting = new BzArea_SimpleSetting();
                    bzAreaSimpleSetting.InfoID = bzClientDataMoutSetting.InfoID;
                    bzAreaSimpleSetting.ItemID = bzClientDataMoutSetting.ItemID;
                    bzAreaSimpleSetting.State = bzClientDataMoutSetting.State;
                    simpleList.Add(bzAreaSimpleSetting);
                }
                this.uControlFFTreeList.SimpleList = simpleList;
                this.uControlFFTreeList.SimpleAntivirus = bzAreaSimple.SimpleAntivirus;
                this.uControlFFTreeList.Show();
            }
            else
                this.uControlFFTreeList.Hide();
        }

        /// <summary>
        /// Splits stored path entries by their first character: "1" goes to mntList and "0" goes to
        /// workList, each with that character removed. For example, "1C:\" becomes "C:\" in
        /// mntList. Entries shorter than four characters, or with another first character, are
        /// dropped.
        /// </summary>
        private void InitControl_FF(ref List<string> mntList, ref List<string> workList)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitControl_FF", Array.Empty<object>());
            // When the default type is 2 and the previous type was 0 or 3, SetMnt first rewrites
            // the entries so every kept one is a mount entry.
            if (this.clientData.Information.RepairTypeDefault == 2 && (this.clientData.Information.PrevRepairType == 0 || this.clientData.Information.PrevRepairType == 3))
                this.SetMnt(this.clientData.Information);
            int infoPrtPathSize = this.clientData.Information.Get_INF_PrtPathSize();
            List<string> stringList = new List<string>();
            if (infoPrtPathSize == 0)
            {
                // With no stored entries, the mount list is replaced by the fixed drives, and the
                // work list stays empty.
                mntList = this.MakeDefaultPrtFile();
            }
            else
            {
                for (int index = 0; index < infoPrtPathSize; ++index)
                {
                    string str = this.clientData.Information.Get_INF_PrtPathAt(index);
                    if (str.Length >= 4)
                    {
                        if (str.IndexOf("1") == 0)
                        {
                            string path = str.Substring(1);
                            mntList.Add(path);
                        }
                        else if (str.IndexOf("0") == 0)
                        {
                            string path = str.Substring(1);
                            workList.Add(path);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Supplies the default mount paths from BzAreaUtil's fixed-drive list.
        /// </summary>
        private List<string> MakeDefaultPrtFile()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "MakeDefaultFile", Array.Empty<object>());
            List<string> stringList = new List<string>();
            return new BzAreaUtil().GetFixedDrives();
        }

        /// <summary>
        /// Must run before the page is shown, since InitView and the callbacks use the lists built
        /// here.
        /// </summary>
        public override void SetDisplayMessage()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "SetDisplayMessage", Array.Empty<object>());
            this.SetUserControlList();
            this.uControlFFTreeList.SetDisplayMessage();
        }

        /// <summary>
        /// Passes the boot-point check to ucExtME and refreshes its display. A lookup result equal
        /// to Count means no tag-5 panel was found, and the method returns without change.
        /// </summary>
        public void DisplayMEArea(bool isBootPoint)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "SettingIsChkBoot", Array.Empty<object>());
            BzDlgFunc bzDlgFunc = new BzDlgFunc();
            int referenceTypeReference = bzDlgFunc.GetUserControlTypeReference(5, this.typeBase);
            if (referenceTypeReference == this.typeBase.Count)
                return;
            UControlExtME typeBase = (UControlExtME)this.typeBase[referenceTypeReference];
            typeBase.ChangeChkPointFlg = isBootPoint;
            typeBase.UpdateDisplay();
            // Puts the same reference back at its index and removes the old slot, so the list's
            // length and order are unchanged.
            this.typeBase.Insert(referenceTypeReference, (UControlBaseReference)typeBase);
            this.typeBase.RemoveAt(referenceTypeReference + 1);
        }

        /// <summary>
        /// Same lookup as DisplayMEArea, but refreshes only ucExtME's checked state from the
        /// force-restore flag.
        /// </summary>
        public void UpdateCheckedChkPoint(bool isForceRestore)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "UpdateCheckedChkPoint", Array.Empty<object>());
            BzDlgFunc bzDlgFunc = new BzDlgFunc();
            int referenceTypeReference = bzDlgFunc.GetUserControlTypeReference(5, this.typeBase);
            if (referenceTypeReference == this.typeBase.Count)
                return;
            UControlExtME typeBase = (UControlExtME)this.typeBase[referenceTypeReference];
            typeBase.ChangeChkPointFlg = isForceRestore;
            typeBase.UpdateCheckedChkPoint();
            this.typeBase.Insert(referenceTypeReference, (UControlBaseReference)typeBase);
            this.typeBase.RemoveAt(referenceTypeReference + 1);
        }

        /// <summary>
        /// Passes ucExtME's point check to the tag-7 panel (ucExtConfigDetail); returns early when
        /// no such panel is listed.
        /// </summary>
        public void UpdateChkForceRestore(bool isPoint)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "UpdateChkStartPoint", Array.Empty<object>());
            BzDlgFunc bzDlgFunc = new BzDlgFunc();
            int referenceTypeReference = bzDlgFunc.GetUserControlTypeReference(7, this.modeBase);
            if (referenceTypeReference == this.modeBase.Count)
                return;
            UControlExtConfigDetail modeBase = (UControlExtConfigDetail)this.modeBase[referenceTypeReference];
            modeBase.UpdateChkForceRestore(isPoint);
            this.modeBase.Insert(referenceTypeReference, (UControlBaseReference)modeBase);
            this.modeBase.RemoveAt(referenceTypeReference + 1);
        }

        /// <summary>
        /// Passes ucExtME's undo to the detail panel's display update; same tag-7 lookup and same
        /// early return.
        /// </summary>
        public void UpdateUCExtConfigDetail(bool isUndo)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "UpdateUCExtConfigDetail", Array.Empty<object>());
            BzDlgFunc bzDlgFunc = new BzDlgFunc();
            int referenceTypeReference = bzDlgFunc.GetUserControlTypeReference(7, this.modeBase);
            if (referenceTypeReference == this.modeBase.Count)
                return;
            UControlExtConfigDetail modeBase = (UControlExtConfigDetail)this.modeBase[referenceTypeReference];
            modeBase.UpdateDisplay(isUndo);
            this.modeBase.Insert(referenceTypeReference, (UControlBaseReference)modeBase);
            this.modeBase.RemoveAt(referenceTypeReference + 1);
        }

        /// <summary>
        /// Reads index 1 directly, so SetUserControlList must have run; on an empty list this
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public List<bool> GetNextMode()
        {
            return ((UControlExtConfigDetail)this.modeBase[1]).GetNextMode();
        }

        /// <summary>
        /// Each time the page becomes visible, InitView re-applies the panels from the current
        /// clientData. A hidden link means detail mode was chosen earlier, so SetAllMode enables it
        /// again.
        /// </summary>
        private void UControlSubNextSetting_VisibleChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "UControlNextSetting_VisibleChanged", Array.Empty<object>());
            if (!this.Visible)
                return;
            this.InitView();
            if (this.linkChangeMode.Visible)
                return;
            this.SetAllMode();
        }

        /// <summary>
        /// Keeps only entries exactly four characters long. Entries starting with "1" are kept, and
        /// entries starting with "0" are turned into "1" entries, so "0D:\" becomes "1D:\". Then
        /// all stored entries are replaced with this list.
        /// </summary>
        private void SetMnt(BzClientData_Information information)
        {
            List<string> stringList = new List<string>();

            int infoPrtPathSize = information.Get_INF_PrtPathSize();
            for (int index = 0; index < infoPrtPathSize; ++index)
            {
                string path = information.Get_INF_PrtPathAt(index);
                if (path.Length == 4)
                {
                    if (path.IndexOf("1") == 0)
                        stringList.Add(path);
                    else if (path.IndexOf("0") == 0)
                    {
                        string str = path.Substring(1);
                        string path1 = string.Format("{0}{1}", (object)"1", (object)str);
                        stringList.Add(path1);
                    }
                }
            }
            information.Del_INF_PrtPathAll();
            for (int index = 0; index < stringList.Count; ++index)
                information.Add_INF_PrtPath(stringList[index]);
        }

        /// <summary>
        /// Disposes the designer container, which owns the image list, before base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The three lower panels share location (0,176) and size 592×272, and the two mode panels
        /// overlap at the top. All start hidden, so InitView and ChangeTypeBase decide which one
        /// appears.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UControlSubNextSetting));
            this.imageListMenu = new ImageList(this.components);
            this.linkChangeMode = new LinkLabel();
            this.uControlFFTreeList = new UControlFFTreeList();
            this.ucExtConfig = new UControlExtConfig();
            this.ucExtConfigDetail = new UControlExtConfigDetail();
            this.ucExtSingle = new UControlExtSingle();
            this.ucExtME = new UControlExtME();
            this.SuspendLayout();
            this.imageListMenu.ImageStream = (ImageListStreamer)resources.GetObject("imageListMenu.ImageStream");
            this.imageListMenu.TransparentColor = Color.Transparent;
            this.imageListMenu.Images.SetKeyName(0, "130_Scanner.ico");
            this.imageListMenu.Images.SetKeyName(1, "131_ScanProfiles.ico");
            this.imageListMenu.Images.SetKeyName(2, "132_ScanProperty.ico");
            this.imageListMenu.Images.SetKeyName(3, "150_Support.ico");
            this.imageListMenu.Images.SetKeyName(4, "151_WinOS_Support.ico");
            this.imageListMenu.Images.SetKeyName(5, "152_Other_Support.ico");
            this.imageListMenu.Images.SetKeyName(6, "153_Download.ico");
            this.imageListMenu.Images.SetKeyName(7, "154_SelectLocale.ico");
            this.imageListMenu.Images.SetKeyName(8, "210_PrinterManagement.ico");
            this.imageListMenu.Images.SetKeyName(9, "211_PrintPreferences.ico");
            this.imageListMenu.Images.SetKeyName(10, "212_PrintQueue.ico");
            this.imageListMenu.Images.SetKeyName(11, "213_Printproperties.ico");
            this.imageListMenu.Images.SetKeyName(12, "290_Remote_UI.ico");
            resources.ApplyResources((object)this.linkChangeMode, "linkChangeMode");
            this.linkChangeMode.AutoSize = true;
            this.linkChangeMode.Location = new Point(344, 144);
            this.linkChangeMode.Name = "linkChangeMode";
            this.linkChangeMode.Size = new Size(204, 12);
            this.linkChangeMode.TabIndex = 3;
            this.linkChangeMode.TabStop = true;
            this.linkChangeMode.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkChangeMode_LinkClicked);
            this.uControlFFTreeList.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            this.uControlFFTreeList.Location = new Point(0, 176);
            this.uControlFFTreeList.Name = "uControlFFTreeList";
            this.uControlFFTreeList.SimpleAntivirus = (BzArea_SimpleSetting)resources.GetObject("uControlFFTreeList.SimpleAntivirus");
            this.uControlFFTreeList.SimpleList = (List<BzArea_SimpleSetting>)resources.GetObject("uControlFFTreeList.SimpleList");
            this.uControlFFTreeList.Size = new Size(592, 272);
            this.uControlFFTreeList.TabIndex = 4;
            this.uControlFFTreeList.Visible = false;
            this.ucExtConfig.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.ucExtConfig.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.ucExtConfig.Location = new Point(0, 0);
            this.ucExtConfig.Name = "uControlPartMode";
            this.ucExtConfig.Size = new Size(312, 160);
            this.ucExtConfig.TabIndex = 0;
            this.ucExtConfig.UserControlType = 0;
            this.ucExtConfig.Visible = false;
            this.ucExtConfigDetail.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.ucExtConfigDetail.Location = new Point(0, 0);
            this.ucExtConfigDetail.Name = "uControlAllMode";
            this.ucExtConfigDetail.Size = new Size(592, 160);
            this.ucExtConfigDetail.TabIndex = 1;
            this.ucExtConfigDetail.UserControlType = 0;
            this.ucExtConfigDetail.Visible = false;
            this.ucExtSingle.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            this.ucExtSingle.Location = new Point(0, 176);
            this.ucExtSingle.Name = "uControlPartSingle";
            this.ucExtSingle.Size = new Size(592, 272);
            this.ucExtSingle.TabIndex = 5;
            this.ucExtSingle.UserControlType = 0;
            this.ucExtSingle.Visible = false;
            this.ucExtME.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            this.ucExtME.Location = new Point(0, 176);
            this.ucExtME.Name = "uControlPartMulti";
            this.ucExtME.Size = new Size(592, 272);
            this.ucExtME.TabIndex = 11;
            this.ucExtME.UserControlType = 0;
            this.ucExtME.Visible = false;
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add((Control)this.linkChangeMode);
            this.Controls.Add((Control)this.ucExtConfig);
            this.Controls.Add((Control)this.ucExtConfigDetail);
            this.Controls.Add((Control)this.ucExtSingle);
            this.Controls.Add((Control)this.uControlFFTreeList);
            this.Controls.Add((Control)this.ucExtME);
            this.Name = nameof(UControlSubNextSetting);
            this.Size = new Size(592, 448);
            this.Load += new EventHandler(this.UControlNextSetting_Load);
            this.VisibleChanged += new EventHandler(this.UControlSubNextSetting_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Callback type for the parent; it receives clientData's repair type after a mode radio
        /// change.
        /// </summary>
        public delegate void DelegateUpDateList(int type);
    }
}
