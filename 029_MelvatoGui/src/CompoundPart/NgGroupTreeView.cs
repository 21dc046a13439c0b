/*
 * Shows a flat list of NgGroupData as a group tree: each item names its parent through upLinkGpId,
 * items whose parent is 0 become entries of the category combo box, and the tree shows the subtree
 * of the chosen category, with each node's Name holding its gpId as text. SetGroupData fills the
 * combo box and builds the tree, a later category choice rebuilds it, and the selection queries
 * parse node names back into ids. Optional state-image checkboxes toggle on click, can cascade to
 * descendants and roll up into ancestors as on, off or gray. A policy value, which the current
 * user's registry can override, sets EnsureVisibleType at construction, and the value is written
 * back on disposal. Tree and combo box handlers are attached only in OnLoad, and renaming and
 * drag-and-drop moves are allowed only while IsGroupChange is true.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Melvato.Common;
using Melvato.Gui.Common;
using Melvato.Gui.Part;
using Melvato.Util;

namespace Melvato.Gui.CompoundPart
{
    /// <summary>
    /// グループ ツリー ビュー
    /// </summary>
    public class NgGroupTreeView : UserControl
    {
        #region field

        private bool _withCheckBox;

        /// <summary>
        /// 表示制御レジストリキー パス
        /// </summary>
        private const string POLICY_KEY_FLD_IMG_LIST = "/Common/FolderImageListElement";

        /// <summary>
        /// グループ ツリー ビューの初期表示・追加表示を自動制御するフラグ
        /// </summary>
        private const string POLICY_KEY_ENSUREVISIBLE = "/Console/Config/GroupTreeViewEnsureVisible";

        /// <summary>
        /// グループ ツリー ビューの初期表示・追加表示を自動制御するフラグの保存先の値名
        /// </summary>
        private const string REGISTRY_VALUE_ENSUREVISIBLE = "GroupTreeViewEnsureVisible";

        #endregion

        #region constant

        /// <summary>
        /// グループ選択なし
        /// </summary>
        public const long GROUP_ID_UNSELECTED = 0;

        #endregion

        #region property

        /// <summary>
        /// グループ ツリー ビューの初期表示・追加表示を自動制御するフラグ
        /// </summary>
        [Browsable(true)]
        [Category("Action")]
        [DefaultValue(EnsureVisibleTypes.None)]
        [Description("本コンポーネントを初期表示および再帰表示する際の動作モードです。")]
        public EnsureVisibleTypes EnsureVisibleType { get; set; }

        #endregion

        /// <summary>
        /// グループ情報を取得する
        /// </summary>
        public List<NgGroupData> GroupData
        {
            // Returns the list last passed to SetGroupData itself, not a copy, so changes made
            // through it are seen by every lookup in this control.
            get { return _groupData; }
        }

        /// <summary>
        /// チェックボックスの変更不可を示す値を設定する
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("チェックボックス付きの場合、チェックボックスの変更を不可にします。")]
        public bool FixCheckBoxValue { get; set; }

        /// <summary>
        /// グループツリーのノードの情報変更可否を示す値を設定する
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("グループツリーのノードの情報変更可否を示します。")]
        public bool IsGroupChange { get; set; }

        /// <summary>
        /// グループツリーの子ノードの自動展開を示す値を設定する
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("グループツリーの子ノードの自動展開を示します。")]
        public bool IsChildExpand { get; set; }

        /// <summary>
        /// グループツリーの自動展開を行うレベルを示す値を設定する
        /// </summary>
        [Browsable(true)]
        [DefaultValue(0)]
        [Description("グループツリーのどのレベルの子ノードまで自動展開するかを示します。")]
        public int ChildExpandLevel { get; set; }

        /// <summary>
        /// グループツリーのノードの選択時の自動展開を示す値を設定する
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("グループツリーのノードの選択時の自動展開を示します。")]
        public bool IsExpand { get; set; }

        /// <summary>
        /// グループツリーのノードの選択時の自動展開を示す値を設定する
        /// </summary>
        public void SetIsExpand(bool prmIsExpand)
        {
            // Only sets IsExpand, which groupTreeViewer_NodeMouseClick reads to expand the clicked
            // node after ChangedGroup has been raised.
            this.IsExpand = prmIsExpand;
        }

        /// <summary>
        /// グループツリーの描画時にトップノードを展開するかを設定する
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("グループツリー作成時のトップ展開を示します。")]
        public bool IsTopExpand { get; set; }

        /// <summary>
        /// 親ノードへの影響を無くする
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("配下のノードのチェック変更を上ノードに波及したくない場合に true をセットします。")]
        public bool NoSplitOutParenFlag { get; set; }

        /// <summary>
        /// Read only in treeGroup_Click: when all children of an ancestor are off and that ancestor
        /// shows gray, it is set to off only if this flag is true; otherwise the gray mark stays.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("配下のノードのチェックがすべて外れた場合にその親ノードのグレーチェックを外したい場合に true をセットします。")]
        public bool ParentGrayClearFlag { get; set; }

        /// <summary>
        /// When true, ChangeState gives a node's new state to every descendant, so checking a
        /// parent checks its whole subtree.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("選択チェックボックスをチェックしたときに配下のグループも選択したい場合に true をセットします。")]
        public bool CascadeCheckFlag { get; set; }

        /// <summary>
        /// While true, the category combo box and sub-group checkbox handlers return at once;
        /// SetGroupData sets it around the combo box rebuild so that filling the box neither
        /// rebuilds the tree a second time nor raises ChangedCategory.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public bool CancelBubble { get; set; }

        /// <summary>
        /// Runs from the constructor. Enum.Parse accepts the flag names as text, so a policy value
        /// made of several names separated by commas yields a combined value.
        /// </summary>
        private void LoadPolicy()
        {
            if (!DesignMode)
            {
                // グループ ツリー ビューの初期表示・追加表示を自動制御するフラグを制御レジストリから取得
                try
                {
                    // Any failure here, such as a missing or unknown policy value, falls to the
                    // catch block and leaves the mode at None, so the Read, Write, Expand and
                    // Hierarchy behaviours are all off.
                    this.EnsureVisibleType = (EnsureVisibleTypes)Enum.Parse(typeof(EnsureVisibleTypes), NcPolicy.GetValue(POLICY_KEY_ENSUREVISIBLE));
                    if (this.EnsureVisibleType.HasFlag(EnsureVisibleTypes.Read))
                    {
                        // The current value is passed as the default, so when the user has no
                        // saved value the policy value stays in force.
                        this.EnsureVisibleType = (EnsureVisibleTypes)Enum.Parse(typeof(EnsureVisibleTypes), RegistryUtil.GetString(RegistryUtil.Hkey.HkeyCurrentUser, NcEnvironment.AppBaseRegistryKey, REGISTRY_VALUE_ENSUREVISIBLE, this.EnsureVisibleType.ToString()));
                    }
                }
                catch
                {
                    this.EnsureVisibleType = EnsureVisibleTypes.None;
                }

                // The folder images are loaded here and again at the start of each tree rebuild,
                // but LoadTreeNodeImage adds images only while the list is still empty.
                LoadTreeNodeImage();
            }
        }

        /// <summary>
        /// Fills the tree's image list from policy entries keyed by name; the node ImageKey and
        /// SelectedImageKey values set from gpIcon look images up by these keys. Any exception is
        /// swallowed, so a failed load leaves nodes without icons instead of stopping the control.
        /// </summary>
        private void LoadTreeNodeImage()
        {
            try
            {
                // ツリーのイメージリスト用
                if (this.groupTreeViewer.ImageList.Images.Count == 0)
                {
                    string attributeName = NcPolicy.GetValue(POLICY_KEY_FLD_IMG_LIST);
                    string[] keys = NcPolicy.GetImageAttributeValues(attributeName);
                    foreach (string key in keys)
                    {
                        // Removing an existing key before adding makes a repeated key in the
                        // policy list replace the earlier image instead of failing on the
                        // duplicate.
                        if (this.groupTreeViewer.ImageList.Images.ContainsKey(key))
                        {
                            this.groupTreeViewer.ImageList.Images.RemoveByKey(key);
                        }

                        this.groupTreeViewer.ImageList.Images.Add(key, NcPolicy.GetImageValue(attributeName, key));
                    }
                }
            }
            catch (Exception) { }
        }

        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // The checkbox images are attached here, so StateImageIndex values set before load
            // take effect once the control is shown.
            base.OnLoad(e);

            this.groupTreeViewer.StateImageList = this.checkboxImageList;

            try
            {
                // A selected node takes priority; only when none is selected is the first visible
                // node scrolled into view and expanded. Expand flag gives ExpandAll, otherwise
                // IsTopExpand gives a one-level Expand.
                if (this.groupTreeViewer.SelectedNode != null)
                {
                    // 選択しているノードが可視の位置になければスクロールする
                    this.groupTreeViewer.SelectedNode.EnsureVisible();

                    if (this.EnsureVisibleType.HasFlag(EnsureVisibleTypes.Expand))
                    {
                        this.groupTreeViewer.SelectedNode.ExpandAll();
                    }
                    else if (IsTopExpand)
                    {
                        this.groupTreeViewer.SelectedNode.Expand();
                    }
                    this.groupTreeViewer.Focus();
                }
                else if (this.groupTreeViewer.TopNode != null)
                {
                    // TopNode が可視の位置になければスクロールする
                    this.groupTreeViewer.TopNode.EnsureVisible();

                    if (this.EnsureVisibleType.HasFlag(EnsureVisibleTypes.Expand))
                    {
                        this.groupTreeViewer.TopNode.ExpandAll();
                    }
                    else if (IsTopExpand)
                    {
                        this.groupTreeViewer.TopNode.Expand();
                    }
                    this.groupTreeViewer.Focus();
                }
            }
            catch { }

            // Handlers are attached only after the initial layout, so setting the sub-group
            // checkbox in the constructor and filling the combo box in an early SetGroupData call
            // raise no events and cause no rebuild.
            this.groupTreeViewer.Click += treeGroup_Click;

            this.groupTreeViewer.DragLeave += this.groupTreeViewer_DragLeave;
            this.groupTreeViewer.AfterLabelEdit += this.groupTreeViewer_AfterLabelEdit;
            this.groupTreeViewer.DragDrop += this.groupTreeViewer_DragDrop;
            this.groupTreeViewer.AfterSelect += this.groupTreeViewer_AfterSelect;
            this.groupTreeViewer.MouseDown += this.groupTreeViewer_MouseDown;
            this.groupTreeViewer.DragEnter += this.groupTreeViewer_DragEnter;
            this.groupTreeViewer.NodeMouseClick += this.groupTreeViewer_NodeMouseClick;
            this.groupTreeViewer.BeforeLabelEdit += this.groupTreeViewer_BeforeLabelEdit;
            this.groupTreeViewer.ItemDrag += this.groupTreeViewer_ItemDrag;
            this.categoryCombobox.SelectedValueChanged += this.categoryCombobox_SelectedValueChanged;
            this.displaySubGroupMachineCheckBox.CheckedChanged += this.displaySubGroupMachineCheckBox_CheckedChanged;

            // 初期表示完了
            this.visibleCore = true;

            // 初期表示後にイベントを発行
            if (this.groupTreeViewer.SelectedNode != null)
            {
                // ChangedGroup for the initial selection is put off until the message loop is next
                // idle, so it fires after loading ends and listeners see a finished control.
                Application.Idle += Application_Idle;
            }
        }

        /// <summary>
        /// Fires once: the handler removes itself before doing anything, so later idle periods do
        /// not raise ChangedGroup again.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            Application.Idle -= Application_Idle;

            if (ChangedGroup != null && this.groupTreeViewer.SelectedNode != null)
            {
                try
                {
                    // The node's Name is parsed as the group id; a parse failure or an exception
                    // in a listener is swallowed.
                    ChangedGroup(this.groupTreeViewer, e, long.Parse(this.groupTreeViewer.SelectedNode.Name));
                }
                catch { }
            }
        }

        /// <summary>
        /// Attached in the constructor outside design mode. Saving happens only when the mode has
        /// the Write flag; the Hierarchy bit is first brought in line with the sub-group checkbox,
        /// so the next LoadPolicy with Read restores that checkbox.
        /// </summary>
        private void ngGroupTreeView_Disposed(object sender, EventArgs e)
        {
            // グループ ツリー ビューの初期表示・追加表示を自動制御するフラグは制御レジストリが登録できる場合にのみ動作する
            if (this.EnsureVisibleType.HasFlag(EnsureVisibleTypes.Write))
            {
                try
                {
                    if (IsDisplaySubGroupMachine())
                    {
                        this.EnsureVisibleType |= EnsureVisibleTypes.Hierarchy;
                    }
                    else
                    {
                        this.EnsureVisibleType &= ~EnsureVisibleTypes.Hierarchy;
                    }

                    // The flags are stored as their enum names, which is the same text form that
                    // LoadPolicy parses back.
                    RegistryUtil.SetString(RegistryUtil.Hkey.HkeyCurrentUser, NcEnvironment.AppBaseRegistryKey, REGISTRY_VALUE_ENSUREVISIBLE, this.EnsureVisibleType.ToString());
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The values match the image indexes 0, 1 and 2 of checkboxImageList and are stored
        /// straight into TreeNode.StateImageIndex.
        /// </summary>
        private enum TREE_CHECK : int
        {
            CheckOff = 0,
            CheckOn = 1,
            CheckGray = 2
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("３状態のチェックボックスとしてチェックボックスを動作させるときに true をセットします。")]
        public bool ThreeStateCheckBoxFlag
        {
            // Read by treeGroup_Click: when true, an ancestor whose children are mixed becomes
            // gray; when false, it keeps its old state.
            get { return this._threeStateCheckBoxFlag; }
            set { this._threeStateCheckBoxFlag = value; }
        }

        /// <summary>
        /// カテゴリの表示／非表示を示す値を設定する
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("カテゴリ選択部の表示／非表示を示します。")]
        public bool SelectCategoryPanelVisible
        {
            get { return (this.pnlSelectCategory.Visible); }
            set {
                // Layout is redone only when visibility really changes, and never in the designer,
                // so setting the same value again costs nothing.
                var dirty = ( this.pnlSelectCategory.Visible != value );
                this.pnlSelectCategory.Visible = value;
                if (dirty && !DesignMode) this.PerformLayout();
            }
        }

        /// <summary>
        /// グループツリービューを取得する
        /// </summary>
        public NgTreeView GroupTreeViewer
        {
            get { return this.groupTreeViewer; }
        }

        #region private field

        private List<NgGroupData> _groupData = new List<NgGroupData>();
        private bool _threeStateCheckBoxFlag;
        private List<NgGroupData> _groupDataForSearch;
        private bool visibleCore;

        private List<KeyValueItem> _categoryList = new List<KeyValueItem>();

        private IContainer components;
        private ImageList imageList1;
        private NgTreeView groupTreeViewer;
        private Panel pnlSelectCategory;
        private NgLabel categoryLabel;
        private NgCheckBox displaySubGroupMachineCheckBox;
        private NgComboBox categoryCombobox;
        private ImageList checkboxImageList;
        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NgGroupTreeView()
        {
            // Child controls must exist before LoadPolicy and SetDisplaySubGroupMachine, which use
            // the tree's image list and the checkbox.
            this.InitializeComponent();

            // デフォルトはトップノードを展開する
            IsTopExpand = true;
            CancelBubble = false;

            if (!DesignMode)
            {
                // Sets EnsureVisibleType from policy and registry, then the checkbox follows its
                // Hierarchy bit; no CheckedChanged handler is attached yet, so no event fires.
                LoadPolicy();
                
                // 子グループ・子端末の表示
                this.SetDisplaySubGroupMachine(this.EnsureVisibleType.HasFlag(EnsureVisibleTypes.Hierarchy));

                // Disposed, not Dispose, is used so the saved mode is written when the control is
                // torn down.
                this.Disposed += this.ngGroupTreeView_Disposed;
            }
        }

        #endregion

        /// <summary>
        /// チェックボックスの表示／非表示を設定する
        /// </summary>
        /// <param name="withCheckBox">省略</param>
        [Obsolete("このメソッドは古い形式です。機能していません。いずれ廃止いたします。")]
        public void SetWidhCheckBox(bool withCheckBox)
        {
            this._withCheckBox = withCheckBox;
        }

        #region クリックイベント

        /// <summary>
        /// 画像クリック時にチェックを操作
        /// </summary>
        private void treeGroup_Click(object sender, EventArgs e)
        {
            // Works only for the left button and only when checkboxes are shown and not fixed; a
            // click anywhere else on the node does not change its check state.
            MethodBase mb = MethodInfo.GetCurrentMethod();
            MouseEventArgs evt = (MouseEventArgs)e;
            if( evt.Button != MouseButtons.Left ) return;
            if (FixCheckBoxValue || !EnableSelectCheckBox) return;
            TreeViewHitTestInfo selectTreeInfo = this.groupTreeViewer.HitTest(evt.X, evt.Y);
            if (selectTreeInfo != null && selectTreeInfo.Node != null)
            {
                // The hit is tested against a rectangle computed from the node's label bounds, not
                // against the tree's own state image hit location.
                Rectangle r = GetCheckRect(selectTreeInfo.Node);
                if (((r.Left <= evt.X) && (evt.X <= r.Right)) && ((r.Top <= evt.Y) && (evt.Y <= r.Bottom)))
                {
                    // このノードの状態を変更
                    ChangeState(selectTreeInfo.Node);

                    // 親ノードへの影響を考慮する場合は
                    if (!NoSplitOutParenFlag)
                    {
                        // 親ノードの状態を変更
                        TreeNode parentNode = selectTreeInfo.Node.Parent;
                        // Walks from the clicked node's parent up to the root, recomputing each
                        // ancestor only from its direct children. Example: a parent with three
                        // children, two on and one off, is neither all-off nor all-on, so it
                        // becomes gray with ThreeStateCheckBoxFlag and stays as it was without it.
                        while (parentNode != null)
                        {
                            int cntOn = 0;
                            int cntOff = 0;
                            int cntGray = 0;

                            // A gray child counts neither as on nor as off, so any gray child
                            // keeps its parent out of the all-on and all-off cases.
                            foreach (TreeNode node in parentNode.Nodes)
                            {
                                switch (node.StateImageIndex)
                                {
                                    case (int)TREE_CHECK.CheckOff:
                                        {
                                            cntOff++;
                                            break;
                                        }
                                    case (int)TREE_CHECK.CheckOn:
                                        {
                                            cntOn++;
                                            break;
                                        }
                                    case (int)TREE_CHECK.CheckGray:
                                        {
                                            cntGray++;
                                            break;
                                        }
                                }
                            }

                            // すべてOffだったらOff
                            if (cntOff == parentNode.Nodes.Count)
                            {
                                // 周囲がOff且つ直下にGrayがある？
                                if (parentNode.StateImageIndex == (int)TREE_CHECK.CheckGray)
                                {
                                    if (ParentGrayClearFlag == true)
                                    {
                                        parentNode.StateImageIndex = (int)TREE_CHECK.CheckOff;
                                    }
                                }
                                else
                                {
                                    parentNode.StateImageIndex = (int)TREE_CHECK.CheckOff;
                                }
                            }
                            else if (cntOn == parentNode.Nodes.Count) //すべてOnだったらOn
                            {
                                parentNode.StateImageIndex = (int)TREE_CHECK.CheckOn;
                            }
                            else
                            {
                                if (this._threeStateCheckBoxFlag == true)
                                {
                                    parentNode.StateImageIndex = (int)TREE_CHECK.CheckGray;
                                }
                            }
                            parentNode = parentNode.Parent;
                        }
                    }
                }
            }
        }

        /// <param name="targetNode"></param>
        private void ChangeState(TreeNode targetNode)
        {
            switch (targetNode.StateImageIndex)
            {
                // Off becomes on, on becomes off, and gray becomes on, so clicking a partly
                // checked node checks it fully instead of clearing it.
                case (int)TREE_CHECK.CheckOff:
                    {
                        targetNode.StateImageIndex = (int)TREE_CHECK.CheckOn;
                        break;
                    }
                case (int)TREE_CHECK.CheckOn:
                    {
                        targetNode.StateImageIndex = (int)TREE_CHECK.CheckOff;
                        break;
                    }
                case (int)TREE_CHECK.CheckGray:
                    {
                        targetNode.StateImageIndex = (int)TREE_CHECK.CheckOn;
                        break;
                    }
            }

            if (CascadeCheckFlag == true)
            {
                CascadeCheck(targetNode, targetNode.StateImageIndex);
            }
        }

        /// <param name="targetNode"></param>
        /// <param name="stateImageIndex"></param>
        private void ChangeState(TreeNode targetNode, int stateImageIndex)
        {
            targetNode.StateImageIndex = stateImageIndex;

            if (CascadeCheckFlag == true)
            {
                CascadeCheck(targetNode, stateImageIndex);
            }
        }

        /// <param name="targetNode"></param>
        /// <param name="stateImageIndex"></param>
        private void CascadeCheck(TreeNode targetNode, int stateImageIndex)
        {
            foreach (TreeNode childNode in targetNode.Nodes)
            {
                ChangeState(childNode, stateImageIndex);
            }
        }

        /// <summary>
        /// チェックボタンの矩形範囲を取得
        /// </summary>
        private Rectangle GetCheckRect(TreeNode nd)
        {
            // The box is taken as 16 by 16 pixels, set left of the node's label by 35 pixels when
            // imageList1 is present, which leaves room for the folder icon, or by 16 without it.
            // Example: a label at (100, 40) gives the box (65, 40) to (81, 56).
            Point p = nd.Bounds.Location;
            p.X -= this.imageList1 == null ? 16 : 35; // チェックボックスのイメージの一ブロック16(アイコンを拡張したものは用いないので)
            return new Rectangle(p.X, p.Y, 16, 16);
        }

        #endregion

        /// <summary>
        /// グループ管理制御フラグをセットする
        /// </summary>
        /// <param name="prmIsGroupChange">グループ管理制御フラグ</param>
        public void SetIsGroupChange(bool prmIsGroupChange)
        {
            // IsGroupChange controls label editing and drag-and-drop moves through the tree
            // handlers.
            this.IsGroupChange = prmIsGroupChange;
        }

        /// <summary>
        /// グループコンポジットを表示する
        /// </summary>
        /// <param name="groupDataList">グループ情報の一覧</param>
        public void SetGroupData(List<NgGroupData> groupDataList)
        {
            // Passes 0 as the category, so CreateCategoryComboBox picks the first top-level group
            // and the tree is built and selected from that group.
            this.SetGroupData(groupDataList, GROUP_ID_UNSELECTED);
        }

        /// <summary>
        /// グループコンポジットを表示する
        /// </summary>
        /// <param name="groupDataList">グループ情報の一覧</param>
        /// <param name="defaultCategory">カテゴリ部の初期選択値</param>
        public void SetGroupData(List<NgGroupData> groupDataList, long defaultCategory)
        {
            // A null or empty list is rejected before any state changes, so the previous data and
            // tree remain in place.
            if (groupDataList == null)
            {
                throw new ArgumentNullException("groupDataList");
            }

            if (groupDataList.Count == 0)
            {
                throw new ArgumentException(NcMessage.GetMessage("NNW-4004"), "groupDataList");
            }

            // The list is stored by reference; later lookups such as GetGroupData and GetSubGroup
            // search this same object.
            this._groupData = groupDataList;

            // カテゴリコンボボックスの値が変更したイベントが発生するのを抑制する
            CancelBubble = true;
            // CreateCategoryComboBox returns the id of the category it selected, or 0 if the list
            // has no top-level group, and that id becomes the tree root.
            long startId = this.CreateCategoryComboBox(defaultCategory);
            CancelBubble = false;

            // グループツリービューを描画
            this.CreateTreeViewer(startId, startId);
        }

        /// <summary>
        /// グループコンポジットを表示する
        /// </summary>
        /// <param name="groupDataList">グループ情報の一覧</param>
        public void SetGroupData(List<NgGroupData> groupDataList, long defaultCategory, long defaultGroup)
        {
            // Same as the overload above, except that the node to select is given separately from
            // the category root; it is selected only if it lies in that category's subtree.
            if (groupDataList == null)
            {
                throw new ArgumentNullException("groupDataList");
            }

            if (groupDataList.Count == 0)
            {
                throw new ArgumentException(NcMessage.GetMessage("NNW-4004"), "groupDataList");
            }

            this._groupData = groupDataList;

            // カテゴリコンボボックスの値が変更したイベントが発生するのを抑制する
            CancelBubble = true;
            long startId = this.CreateCategoryComboBox(defaultCategory);
            CancelBubble = false;

            // グループツリービューを描画
            this.CreateTreeViewer(startId, defaultGroup);
        }

        /// <summary>
        /// カテゴリを選択する
        /// </summary>
        /// <param name="groupId">表示するグループのグループID</param>
        public void SetCategory(long groupId)
        {
            // カテゴリ名を検索し返す
            int index = 0;
            // Looks up the position in _categoryList, which has the same order as the combo box
            // items because CreateCategoryComboBox adds them from it.
            int curIndex = -1;
            foreach (KeyValueItem kvi in _categoryList)
            {
                if (kvi.LongKey == groupId)
                {
                    curIndex = index;
                    break;
                }

                index++;
            }

            if (curIndex >= 0)
            {
                // Setting SelectedIndex raises SelectedValueChanged; after load, unless
                // CancelBubble is set, this rebuilds the tree for the category and raises
                // ChangedCategory.
                categoryCombobox.SelectedIndex = curIndex;
            }
            else if (curIndex == -1 && categoryCombobox.Items.Count > 0)
            {
                // An unknown id falls back to the first category, so any non-empty box always ends
                // up with a selection after this call.
                categoryCombobox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 選択中のカテゴリを取得する
        /// </summary>
        public long GetCategory()
        {
            // 選択中カテゴリIDを返す
            if (categoryCombobox.SelectedItem == null)
            {
                // Returns 0 when the box is empty, which is also the upLinkGpId value that marks a
                // top-level group.
                return GROUP_ID_UNSELECTED;
            }

            return ((KeyValueItem)categoryCombobox.SelectedItem).LongKey;
        }

        /// <summary>
        /// 子グループ・子マシンの表示／非表示を示す値を設定する
        /// </summary>
        /// <param name="value"></param>
        public void SetDisplaySubGroupMachine(bool value)
        {
            // After load, changing the value raises ChangedDisplaySubGroupMachine through the
            // CheckedChanged handler, unless CancelBubble is set or no node is selected.
            displaySubGroupMachineCheckBox.Checked = value;
        }

        /// <summary>
        /// 子グループ・子マシンの表示／非表示を示す値を取得する
        /// </summary>
        public bool IsDisplaySubGroupMachine()
        {
            return displaySubGroupMachineCheckBox.Checked;
        }

        /// <summary>
        /// 選択されているグループIDを取得する
        /// </summary>
        public long GetSelectedGroup()
        {
            if (groupTreeViewer.SelectedNode == null)
            {
                return GROUP_ID_UNSELECTED;
            }

            // Node names are the gpId values written when the tree was built, so parsing gives the
            // group id back.
            return long.Parse(groupTreeViewer.SelectedNode.Name);
        }

        /// <summary>
        /// 選択されているグループ名を取得する
        /// </summary>
        public string GetSelectedGroupName()
        {
            if (groupTreeViewer.SelectedNode == null)
            {
                return null;
            }

            return groupTreeViewer.SelectedNode.Text;
        }

        /// <summary>
        /// 選択されているグループ情報を取得する
        /// </summary>
        public NgGroupData GetSelectedGroupData()
        {
            try
            {
                long groupId = this.GetSelectedGroup();
                // An id of 0 means no selection; any exception, such as a node name that does not
                // parse, also gives null.
                NgGroupData gpData = (groupId != 0)
                    ? this._groupData.Find(item => item.gpId == groupId)
                    : null;
                return gpData != null ? gpData : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 選択されているグループ情報の配下のグループ情報を取得する
        /// </summary>
        public IEnumerable<NgGroupData> GetSelectedAllGroupData()
        {
            // このグループ情報
            yield return this.GetSelectedGroupData();

            // 配下のグループ情報
            foreach (long id in this.GetAllSubGroup())
            {
                // Find returns null for an id missing from _groupData, so callers may receive null
                // items.
                yield return this._groupData.Find((ginfo) => (ginfo.gpId == id));
            }
        }

        /// <summary>
        /// グループ情報を取得する
        /// </summary>
        /// <param name="groupId">グループ ID</param>
        public NgGroupData GetGroupData(long groupId)
        {
            return this._groupData.Find((ginfo) => (ginfo.gpId == groupId));
        }

        /// <summary>
        /// 選択されているグループの子グループIDを取得する
        /// </summary>
        public List<long> GetSubGroup()
        {
            // Looks only at direct children in the data, not in the tree. With nothing selected
            // the id is 0, so the result lists every top-level group.
            List<long> subGroup = new List<long>();
            long selectedId = GetSelectedGroup();

            foreach (NgGroupData gd in _groupData)
            {
                if (gd.upLinkGpId == selectedId)
                {
                    subGroup.Add(gd.gpId);
                }
            }

            return subGroup;
        }

        /// <summary>
        /// 選択されているグループの子グループIDを階層を問わずに取得する
        /// </summary>
        public List<long> GetAllSubGroup()
        {
            // Depth first: each child comes just before its own descendants. Example: for a
            // selected group whose children are 2 and 3, with group 4 under 2, and data in that
            // order, the result is 2, 4, 3.
            List<long> subGroup = new List<long>();
            long selectedId = this.GetSelectedGroup();
            foreach (NgGroupData gd in this._groupData)
            {
                // 子グループを検索
                if (gd.upLinkGpId == selectedId)
                {
                    subGroup.Add(gd.gpId);

                    // 子グループの配下の孫グループ以下を取得
                    AddGroupIdList(subGroup, gd.gpId);
                }
            }

            return subGroup;
        }

        /// <summary>
        /// 該当する子グループの配下の孫グループ以下を取得しリストに追加
        /// </summary>
        private void AddGroupIdList(List<long> list, long groupId)
        {
            // Scans the whole list for each group found, so the cost grows with both the list size
            // and the tree size.
            foreach (NgGroupData gd in _groupData)
            {
                if (groupId == gd.upLinkGpId)
                {
                    list.Add(gd.gpId);

                    // 再帰呼出しで孫グループ以下を取得
                    AddGroupIdList(list, gd.gpId);
                }
            }
        }

        /// <summary>
        /// カテゴリコンボボックスにグループ情報のカテゴリ部に該当する部分を追加する
        /// </summary>
        /// <param name="defaultId">初期選択のグループID</param>
        /// <returns>初期選択のグループID（0：該当なし）</returns>
        private long CreateCategoryComboBox(long defaultId)
        {
            // Only groups with upLinkGpId 0 become categories. Example: top-level groups 10, 20
            // and 30 with defaultId 20 give selectIndex 1 and return 20; defaultId 99 or 0 leaves
            // index 0 and returns 10.
            int index = 0;
            int selectIndex = 0;
            KeyValueItem kvi;

            // Clearing and reselecting items raises the box's change events, which is why the
            // callers set CancelBubble around this call.
            categoryCombobox.Items.Clear();
            _categoryList.Clear();

            foreach (NgGroupData gd in this._groupData)
            {
                // トップグループは上位とのリンクが無いので0になっている
                if (gd.upLinkGpId == GROUP_ID_UNSELECTED)
                {
                    kvi = new KeyValueItem(gd.gpId, gd.gpName);
                    _categoryList.Add(kvi);

                    // カテゴリが存在したら選択状態にする
                    if (defaultId > GROUP_ID_UNSELECTED && defaultId == kvi.LongKey)
                    {
                        selectIndex = index;
                    }

                    index++;
                }
            }

            // カテゴリが存在したら選択状態にする
            if (index > 0)
            {
                foreach (KeyValueItem kv in _categoryList)
                {
                    categoryCombobox.Items.Add(kv);
                }

                categoryCombobox.SelectedIndex = selectIndex;

                return ((KeyValueItem)categoryCombobox.SelectedItem).LongKey;
            }
            else
            {
                // An empty box returns 0, so CreateTreeViewer then finds no root and leaves the
                // tree empty.
                return GROUP_ID_UNSELECTED;
            }
        }

        /// <summary>
        /// デバイスグループのツリーを作成する
        /// </summary>
        /// <param name="topId">トップになるグループのグループ ID</param>
        /// <param name="selectId">選択するグループのグループ ID</param>
        private void CreateTreeViewer(long topId, long selectId)
        {
            // The tree is always rebuilt from nothing; expand and check states are lost unless the
            // caller saves and restores them, for example with GetExpandedGroupIdList and
            // SetExpandedGroupIdList.
            LoadTreeNodeImage();

            this.groupTreeViewer.Nodes.Clear();

            //子グループチェック用にグループ情報をコピー
            this._groupDataForSearch = new List<NgGroupData>(this._groupData);

            TreeNodeCollection parentTreeNodes = this.groupTreeViewer.Nodes;
            TreeNode treeNode = new TreeNode();

            int nodeLevel = 1;
            // デバイスグループのツリーを作成する
            foreach (NgGroupData groupData in this._groupData)
            {
                // トップグループを検索
                if (groupData.gpId == topId && groupData.upLinkGpId == GROUP_ID_UNSELECTED)
                {
                    // The root is added only if topId names a top-level group, and the loop stops
                    // at the first match, so the tree holds at most one root.
                    treeNode = parentTreeNodes.Add(groupData.gpId.ToString(), groupData.gpName);

                    // 展開レベル以下で展開指定あればノードを展開する
                    if (ChildExpandLevel <= nodeLevel && IsChildExpand)
                    {
                        treeNode.Expand();
                    }

                    if (this.EnableSelectCheckBox)
                    {
                        treeNode.StateImageIndex = (int)TREE_CHECK.CheckOff;
                    }
                    treeNode.SelectedImageKey = groupData.gpIcon;
                    treeNode.ImageKey = groupData.gpIcon;

                    // 子グループを再帰的に作成する
                    this.CreateTreeNode(treeNode, groupData.gpId, nodeLevel);

                    break;
                }
            }

            // 選択項目を操作可能の状態に表示
            if (selectId != GROUP_ID_UNSELECTED && this.visibleCore)
            {
                // Find matches node keys, which hold group ids, and searches all levels; the first
                // match is used.
                TreeNode[] selectNodes = this.groupTreeViewer.Nodes.Find(selectId.ToString(), true);
                if (selectNodes.Length != 0)
                {
                    // 選択項目を可視状態にする
                    selectNodes[0].EnsureVisible();

                    // ノードを展開する場合はここで指定を行う
                    if (IsTopExpand)
                    {
                        selectNodes[0].Expand();
                    }

                    // グループ選択を行う場合はここで指定を行う
                    this.groupTreeViewer.SelectedNode = selectNodes[0];

                    // 要アクティベート
                    this.groupTreeViewer.Focus();
                }
            }
        }

        /// <summary>
        /// デバイスグループのツリーを作成する
        /// </summary>
        private void CreateTreeNode(TreeNode node, long id, int nodeLevel)
        {
            // Places all direct children of the given id first and then descends into each of them
            // in order, passing the level plus one.
            List<long> nextCreateList = new List<long>();
            List<TreeNode> nextCreateNodeList = new List<TreeNode>();

            // 指定グループに対する子グループのツリーを作成する
            for (int i = 0; i < this._groupDataForSearch.Count; i++)
            {
                NgGroupData groupData = this._groupDataForSearch[i];

                // 子グループを検索
                if (groupData.upLinkGpId == id)
                {
                    TreeNode ChildNode = node.Nodes.Add(groupData.gpId.ToString(), groupData.gpName);

                    nextCreateNodeList.Add(ChildNode);

                    if (this.EnableSelectCheckBox)
                    {
                        ChildNode.StateImageIndex = (int)TREE_CHECK.CheckOff;
                    }

                    // 展開レベル以下で展開指定あればノードを展開する
                    if (ChildExpandLevel < nodeLevel && IsChildExpand)
                    {
                        ChildNode.Expand();
                    }

                    ChildNode.SelectedImageKey = groupData.gpIcon;
                    ChildNode.ImageKey = groupData.gpIcon;
                    nextCreateList.Add(groupData.gpId);

                    // グループ情報から該当したものを削除（次回の検索対象から外し検索範囲を絞る）
                    this._groupDataForSearch.Remove(groupData);
                    // Removing the item moves the next one into index i, so i is stepped back to
                    // keep that item from being skipped.
                    i--;
                }
            }

            // 再帰的に子グループを作成するために子グループの展開レベルをインクリメント
            nodeLevel++;
            for (int i = 0; i < nextCreateList.Count; i++)
            {
                this.CreateTreeNode(nextCreateNodeList[i], nextCreateList[i], nodeLevel);
            }
        }
        #region イベントハンドラ

        /// <summary>
        /// カレントカテゴリ変更時に発生するイベント
        /// </summary>
        public event ChangedGroupEventHandler ChangedCategory;
        /// <summary>
        /// 子グループ・子マシン表示の変更時に発生するイベント
        /// </summary>
        public event ChangedGroupEventHandler ChangedDisplaySubGroupMachine;
        /// <summary>
        /// カレントグループ変更時に発生するイベント
        /// </summary>
        public event ChangedGroupEventHandler ChangedGroup;
        /// <summary>
        /// ラベル変更時に発生するイベント
        /// </summary>
        public event RenamedGroupEventHandler RenamedGroup;
        /// <summary>
        /// ドラッグアンドドロップによって移動した時に発生するイベント
        /// </summary>
        public event MovedGroupEventHandler MovedGroup;
        /// <summary>
        /// マウス押下時に発生するイベント
        /// </summary>
        public event MouseMovedDownEventHandler MouseMovedDown;

        /// <summary>
        /// ツリービューに対してドラッグアンドドロップの操作が完了した時に発生します。
        /// </summary>
        [Browsable(true)]
        [Description("ツリービューに対してドラッグアンドドロップの操作が完了した時に発生します。")]
        public event DragEventHandler TreeView_DragDrop;
        /// <summary>
        /// ツリービューの領域内に、マウスポインタでアイテムをドラッグした時に発生します。
        /// </summary>
        [Browsable(true)]
        [Description("ツリービューの領域内に、マウスポインタでアイテムをドラッグした時に発生します。")]
        public event DragEventHandler TreeView_DragEnter;
        /// <summary>
        /// オブジェクトがツリービューの領域外にドラッグされた時に発生します。
        /// </summary>
        [Browsable(true)]
        [Description("オブジェクトがツリービューの領域外にドラッグされた時に発生します。")]
        public event EventHandler TreeView_DragLeave;
        /// <summary>
        /// ツリービューの選択範囲が変更されたときに発生します。
        /// </summary>
        [Browsable(true)]
        [Description("ツリービューの選択範囲が変更されたときに発生します。")]
        public event TreeViewEventHandler TreeView_AfterSelect;

        /// <summary>
        /// 子グループ・子マシン表示チェックボックスの状態変更
        /// </summary>
        private void displaySubGroupMachineCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Returns at once while CancelBubble is set; otherwise the event carries the selected
            // group's id, and it is not raised when no node is selected.
            if (CancelBubble == true)
            {
                return;
            }

            if (ChangedDisplaySubGroupMachine != null && groupTreeViewer.SelectedNode != null)
            {
                ChangedDisplaySubGroupMachine(sender, e, long.Parse(groupTreeViewer.SelectedNode.Name));
            }
        }

        /// <summary>
        /// ツリー内のノードクリック
        /// </summary>
        private void groupTreeViewer_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Clicks on empty space and left clicks on the expand box are ignored, so expanding a
            // node does not change the selection; any other button or part of a node selects it.
            TreeViewHitTestInfo info = this.groupTreeViewer.HitTest(e.Location);
            if (info.Location == TreeViewHitTestLocations.None || (e.Button == MouseButtons.Left && info.Location == TreeViewHitTestLocations.PlusMinus))
            {
                return;
            }

            this.groupTreeViewer.SelectedNode = e.Node;

            if (this.ChangedGroup != null)
            {
                // The id comes from the node just made selected, so listeners get the clicked
                // group even if AfterSelect was not raised.
                this.ChangedGroup(sender, e, long.Parse(((NgTreeView)sender).SelectedNode.Name));
            }

            if (IsExpand)
            {
                this.groupTreeViewer.SelectedNode.Expand();
            }
        }

        /// <summary>
        /// カテゴリ変更時の制御
        /// </summary>
        private void categoryCombobox_SelectedValueChanged(object sender, EventArgs e)
        {
            if (CancelBubble == true)
            {
                return;
            }

            // Rebuilds the tree with the chosen category as both root and selected node, then
            // reports the category id.
            this.Invalidate();
            this.CreateTreeViewer(((KeyValueItem)categoryCombobox.SelectedItem).LongKey, ((KeyValueItem)categoryCombobox.SelectedItem).LongKey);

            if (ChangedCategory != null)
            {
                ChangedCategory(sender, e, ((KeyValueItem)categoryCombobox.SelectedItem).LongKey);
            }
        }

        /// <summary>
        /// ドロップ時の制御
        /// </summary>
        private void groupTreeViewer_DragDrop(object sender, DragEventArgs e)
        {
            // The outside DragDrop handler runs first and always, even when moves are not allowed.
            if (TreeView_DragDrop != null)
            {
                TreeView_DragDrop(sender, e);
            }

            if (IsGroupChange == false)
            {
                return;
            }

            // The dragged data is read as a TreeNode, and the drop point comes in screen
            // coordinates, so it is converted to the tree's client coordinates before the node
            // under it is found.
            TreeNode movedNode = (TreeNode)e.Data.GetData(typeof(TreeNode));
            TreeNode targetNode = this.groupTreeViewer.GetNodeAt(this.groupTreeViewer.PointToClient(new Point(e.X, e.Y)));
            // Dropping a node on itself or on one of its own descendants is refused; IsChildNode
            // walks the target's ancestors looking for the dragged node.
            if ((targetNode != null) && (targetNode != movedNode) && !IsChildNode(movedNode, targetNode))
            {
                // A clone carries the same Name, so the moved node keeps its group id under the
                // new parent.
                TreeNode cloneNode = (TreeNode)movedNode.Clone();
                targetNode.Nodes.Add(cloneNode);
                targetNode.Expand();
                this.groupTreeViewer.SelectedNode = cloneNode;

                if (MovedGroup != null)
                {
                    MovedGroup(sender, e, long.Parse(movedNode.Name), long.Parse(targetNode.Name));
                }
            }
            else
            {
                // An effect of None tells groupTreeViewer_ItemDrag not to remove the source node.
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// ラベル編集可能チェック
        /// </summary>
        private void groupTreeViewer_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Cancels the edit before it starts when group changes are not allowed.
            e.CancelEdit = !IsGroupChange;
        }

        /// <summary>
        /// ラベル編集
        /// </summary>
        private void groupTreeViewer_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (RenamedGroup != null)
            {
                // The id comes from the selected node, and e.Label is null when the edit ends
                // without a change.
                RenamedGroup(sender, e, long.Parse(this.groupTreeViewer.SelectedNode.Name), e.Label);
            }
        }

        /// <summary>
        /// ドラッグ開始
        /// </summary>
        private void groupTreeViewer_DragEnter(object sender, DragEventArgs e)
        {
            if (TreeView_DragEnter != null)
            {
                TreeView_DragEnter(sender, e);
            }

            if (IsGroupChange == false)
            {
                return;
            }

            // Without Move, the drop is not accepted, so moving needs IsGroupChange as well as the
            // outside handler's agreement.
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// ドラッグ終了
        /// </summary>
        private void groupTreeViewer_DragLeave(object sender, EventArgs e)
        {
            if (TreeView_DragLeave != null)
            {
                TreeView_DragLeave(sender, e);
            }
        }

        /// <summary>
        /// ノードドラッグ時の制御
        /// </summary>
        private void groupTreeViewer_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (IsGroupChange == false)
            {
                return;
            }

            // The dragged node is selected and focused before the drag starts, and DoDragDrop
            // blocks until the drop ends.
            this.groupTreeViewer.SelectedNode = (TreeNode)e.Item;
            this.groupTreeViewer.Focus();
            DragDropEffects retEffect = this.groupTreeViewer.DoDragDrop(e.Item, DragDropEffects.All);
            if ((retEffect & DragDropEffects.Move) == DragDropEffects.Move)
            {
                // After a drop that reports Move, Remove is called on the tree's top-level node
                // collection for the dragged node.
                this.groupTreeViewer.Nodes.Remove((TreeNode)e.Item);
            }
        }

        /// <summary>
        /// 子ノード判定
        /// </summary>
        /// <param name="parent">親ノード</param>
        /// <param name="child">子ノード</param>
        /// <returns>判定結果</returns>
        private static bool IsChildNode(TreeNode parent, TreeNode child)
        {
            // Returns true when parent is any ancestor of child, not only its direct parent; the
            // recursion ends at the root, whose Parent is null.
            if (child.Parent == parent)
            {
                return true;
            }
            else if (child.Parent != null)
            {
                return IsChildNode(parent, child.Parent);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// ノードがクリックされた際に発生
        /// </summary>
        private void groupTreeViewer_MouseDown(object sender, MouseEventArgs e)
        {
            // Only right clicks on the tree are reported; the bool tells listeners whether the
            // click hit part of a node or empty space.
            if (sender.GetType().Name != this.groupTreeViewer.GetType().Name)
            {
                return;
            }

            if (e.Button == MouseButtons.Right)
            {
                TreeViewHitTestInfo info = this.groupTreeViewer.HitTest(e.Location);

                if (MouseMovedDown != null)
                {
                    if (info.Location == TreeViewHitTestLocations.None)
                    {
                        MouseMovedDown(sender, e, false);
                    }
                    else
                    {
                        MouseMovedDown(sender, e, true);
                    }
                }
            }
        }

        /// <summary>
        /// グループツリー内のノードが選択された際に発生する
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void groupTreeViewer_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // キーボード/マウスでの操作以外は無視する
            if (e.Action != TreeViewAction.ByKeyboard && e.Action != TreeViewAction.ByMouse)
            {
                return;
            }

            // 引き続きのイベント
            if (TreeView_AfterSelect != null)
            {
                TreeView_AfterSelect(sender, e);
            }
        }

        #endregion

        /// <summary>
        /// チェックボックスの表示／非表示を示す値を設定する
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("チェックボックスの表示／非表示を示します。")]
        public bool EnableSelectCheckBox { get; set; }

        #region チェックボックス関係メソッド

        /// <summary>
        /// 選択されているグループのチェックを行う
        /// </summary>
        /// <param name="selectedList">選択チェックのあるグループ情報</param>
        public void SetSelectedGroup(List<NgGroupData> selectedList)
        {
            // Walks every node at every depth and copies each matching item's StateImageIndex onto
            // its node; nodes with no match keep their state, and ancestors are not recomputed.
            TreeNodeCollection tnc = this.groupTreeViewer.Nodes;
            for (int i = 0; i < tnc.Count; i++)
            {
                this.SelectedGroup(selectedList, tnc[i]);
            }
        }

        /// <summary>
        /// 選択されているグループのチェックを行う
        /// </summary>
        /// <param name="checkedGroupIdList">選択チェックのあるグループ情報</param>
        public void SetCheckedGroup(List<long> checkedGroupIdList)
        {
            // Sets matching nodes to on and leaves all others as they are, so it adds checks
            // without clearing earlier ones.
            TreeNodeCollection tnc = this.groupTreeViewer.Nodes;
            for (int i = 0; i < tnc.Count; i++)
            {
                this.SetCheckedGroup(checkedGroupIdList, tnc[i]);
            }
        }

        /// <summary>
        /// 選択されているグループのチェックを行う
        /// </summary>
        /// <param name="selectedList">選択チェックのあるグループ情報</param>
        private void SelectedGroup(List<NgGroupData> selectedList, TreeNode treeNode)
        {
            // 同じノードが存在したならば
            NgGroupData ngd = selectedList.Find(target => target.gpId.ToString() == treeNode.Name);
            if (ngd != null)
            {
                // 選択中画像をセット
                treeNode.StateImageIndex = ngd.StateImageIndex;

                // When the list holds exactly one group, its node also becomes the selected node.
                if (selectedList.Count == 1)
                {
                    this.groupTreeViewer.SelectedNode = treeNode;
                }
            }

            TreeNodeCollection tnc = treeNode.Nodes;
            for (int i = 0; i < tnc.Count; i++)
            {
                this.SelectedGroup(selectedList, tnc[i]);
            }
        }

        /// <summary>
        /// 選択されているグループのチェックを行う
        /// </summary>
        /// <param name="checkedGroupIdList">選択チェックのあるグループ ID の一覧</param>
        private void SetCheckedGroup(List<long> checkedGroupIdList, TreeNode treeNode)
        {
            // 同じノードが存在したならば
            int index = checkedGroupIdList.FindIndex(id => id.ToString() == treeNode.Name);
            if (index >= 0)
            {
                treeNode.StateImageIndex = (int)TREE_CHECK.CheckOn;
            }

            TreeNodeCollection tnc = treeNode.Nodes;
            for (int i = 0; i < tnc.Count; i++)
            {
                this.SetCheckedGroup(checkedGroupIdList, tnc[i]);
            }
        }

        /// <summary>
        /// チェックした情報を戻す
        /// </summary>
        /// <returns>選択アイテム情報</returns>
        public List<NgGroupData> SelectedGroupDataList
        {
            get
            {
                // Collects nodes that are on or gray in pre-order, parents before their children.
                List<NgGroupData> checkedDataList = new List<NgGroupData>();
                TreeNodeCollection snc = this.groupTreeViewer.Nodes;
                for (int i = 0; i < snc.Count; i++)
                {
                    this.AddCheckedNodeToList(checkedDataList, snc[i]);
                }
                return checkedDataList;
            }
        }

        /// <summary>
        /// チェックされているノードのグループ情報をリストに追加する
        /// </summary>
        private void AddCheckedNodeToList(List<NgGroupData> checkedDataList, TreeNode curNode)
        {
            TreeNodeCollection tnc;
            if (curNode.StateImageIndex == (int)TREE_CHECK.CheckOn || curNode.StateImageIndex == (int)TREE_CHECK.CheckGray)
            {
                // The state is written into the shared NgGroupData item from _groupData, so the
                // returned items also change the data held by this control and its callers.
                NgGroupData groupData = this._groupData.Find(target => curNode.Name.Equals(target.gpId.ToString()));
                groupData.StateImageIndex = curNode.StateImageIndex;
                checkedDataList.Add(groupData);
            }

            tnc = curNode.Nodes;
            for (int i = 0; i < tnc.Count; i++)
            {
                this.AddCheckedNodeToList(checkedDataList, tnc[i]);
            }
        }

        #endregion

        /// <summary>
        /// 選択しているノードが展開状態か返す
        /// </summary>
        /// <returns></returns>
        public bool IsExpanded()
        {
            // With no selected node the property access throws, and false is returned.
            try
            {
                return this.groupTreeViewer.SelectedNode.IsExpanded;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 展開しているノードのIDリストを取得する
        /// </summary>
        public List<long> GetExpandedGroupIdList()
        {
            List<long> idList = new List<long>();
            // Records the ids of expanded nodes so that SetExpandedGroupIdList can restore them
            // after CreateTreeViewer rebuilds the tree.
            this.GetExpandedGroupIdList(this.groupTreeViewer.Nodes, idList);

            return idList;
        }

        /// <summary>
        /// 展開中のノードのIDリストを取得する
        /// </summary>
        /// <param name="expandedIdList">展開しているノードのIDリスト</param>
        private void GetExpandedGroupIdList(TreeNodeCollection parentNodes, List<long> expandedIdList)
        {
            if (parentNodes == null)
            {
                return;
            }

            foreach (TreeNode tn in parentNodes)
            {
                long id = 0;
                // Nodes whose Name does not parse as a number are skipped, but their children are
                // still searched.
                if (tn.IsExpanded && long.TryParse(tn.Name, out id))
                {
                    expandedIdList.Add(id);
                }

                if (tn.Nodes.Count > 0)
                {
                    this.GetExpandedGroupIdList(tn.Nodes, expandedIdList);
                }
            }
        }

        /// <summary>
        /// ノードを展開する
        /// </summary>
        /// <param name="selected">選択するノードのID</param>
        /// <param name="expanded">展開するか示す値</param>
        public void Expand(int selected, ExpandMode expanded)
        {
            // Looks the node up by its key, which holds the group id as text; if it is not found,
            // nothing changes, not even the selection.
            TreeNode[] selectedNode = this.groupTreeViewer.Nodes.Find(selected.ToString(), true);
            if (selectedNode.Length != 0)
            {
                // グループ選択を行う場合はここで指定を行う
                this.groupTreeViewer.SelectedNode = selectedNode[0];

                // None only selects the node; Expand opens one level and ExpandAll opens the whole
                // subtree below it.
                switch (expanded)
                {
                    case ExpandMode.Expand:
                        this.groupTreeViewer.SelectedNode.Expand();
                        break;
                    case ExpandMode.ExpandAll:
                        this.groupTreeViewer.SelectedNode.ExpandAll();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 表示中のノードが展開状態になるように設定する
        /// </summary>
        /// <param name="idList">展開しているノードのIDリスト</param>
        public void SetExpandedGroupIdList(List<long> idList)
        {
            this.SetExpandedGroupIdList(this.groupTreeViewer.Nodes, idList);
        }

        /// <summary>
        /// 表示中のノードが展開状態になるように設定する
        /// </summary>
        /// <param name="idList">展開しているノードのIDリスト</param>
        private void SetExpandedGroupIdList(TreeNodeCollection parentNodes, List<long> idList)
        {
            // Expands each node whose id is in the list; nodes not listed are not collapsed.
            foreach (TreeNode tn in parentNodes)
            {
                long id = 0;
                if (long.TryParse(tn.Name, out id) && idList.Contains(id))
                {
                    tn.Expand();
                }

                if (tn.Nodes.Count > 0)
                {
                    this.SetExpandedGroupIdList(tn.Nodes, idList);
                }
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the image lists through components; the Disposed event that saves the mode
            // is raised by the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The checkbox images keep the key order off, on, gray at indexes 0 to 2, matching the
        /// TREE_CHECK values used as StateImageIndex; imageList1 becomes the tree's image list,
        /// which LoadTreeNodeImage later fills.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NgGroupTreeView));
            this.imageList1 = new ImageList(this.components);
            this.checkboxImageList = new ImageList(this.components);
            this.pnlSelectCategory = new Panel();
            this.categoryLabel = new NgLabel();
            this.displaySubGroupMachineCheckBox = new NgCheckBox();
            this.categoryCombobox = new NgComboBox();
            this.groupTreeViewer = new NgTreeView();
            this.pnlSelectCategory.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imageList1, "imageList1");
            this.imageList1.TransparentColor = Color.Transparent;
            // 
            // checkboxImageList
            // 
            this.checkboxImageList.ImageStream = ((ImageListStreamer)(resources.GetObject("checkboxImageList.ImageStream")));
            this.checkboxImageList.TransparentColor = Color.Transparent;
            this.checkboxImageList.Images.SetKeyName(0, "CheckOff.ico");
            this.checkboxImageList.Images.SetKeyName(1, "CheckOn.ico");
            this.checkboxImageList.Images.SetKeyName(2, "CheckGray.ico");
            // 
            // pnlSelectCategory
            // 
            this.pnlSelectCategory.AccessibleDescription = null;
            this.pnlSelectCategory.AccessibleName = null;
            resources.ApplyResources(this.pnlSelectCategory, "pnlSelectCategory");
            this.pnlSelectCategory.BackgroundImage = null;
            this.pnlSelectCategory.Controls.Add(this.categoryLabel);
            this.pnlSelectCategory.Controls.Add(this.displaySubGroupMachineCheckBox);
            this.pnlSelectCategory.Controls.Add(this.categoryCombobox);
            this.pnlSelectCategory.Font = null;
            this.pnlSelectCategory.Name = "pnlSelectCategory";
            // 
            // categoryLabel
            // 
            this.categoryLabel.AccessibleDescription = null;
            this.categoryLabel.AccessibleName = null;
            resources.ApplyResources(this.categoryLabel, "categoryLabel");
            this.categoryLabel.Name = "categoryLabel";
            // 
            // displaySubGroupMachineCheckBox
            // 
            this.displaySubGroupMachineCheckBox.AccessibleDescription = null;
            this.displaySubGroupMachineCheckBox.AccessibleName = null;
            resources.ApplyResources(this.displaySubGroupMachineCheckBox, "displaySubGroupMachineCheckBox");
            this.displaySubGroupMachineCheckBox.BackgroundImage = null;
            this.displaySubGroupMachineCheckBox.Font = null;
            this.displaySubGroupMachineCheckBox.MinimumSize = new Size(160, 10);
            this.displaySubGroupMachineCheckBox.Name = "displaySubGroupMachineCheckBox";
            this.displaySubGroupMachineCheckBox.UseVisualStyleBackColor = true;
            // 
            // categoryCombobox
            // 
            this.categoryCombobox.AccessibleDescription = null;
            this.categoryCombobox.AccessibleName = null;
            resources.ApplyResources(this.categoryCombobox, "categoryCombobox");
            this.categoryCombobox.BackgroundImage = null;
            this.categoryCombobox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.categoryCombobox.Font = null;
            this.categoryCombobox.FormattingEnabled = true;
            this.categoryCombobox.Name = "categoryCombobox";
            // 
            // groupTreeViewer
            // 
            this.groupTreeViewer.AccessibleDescription = null;
            this.groupTreeViewer.AccessibleName = null;
            this.groupTreeViewer.AllowDrop = true;
            resources.ApplyResources(this.groupTreeViewer, "groupTreeViewer");
            this.groupTreeViewer.BackgroundImage = null;
            this.groupTreeViewer.Font = null;
            this.groupTreeViewer.HideSelection = false;
            this.groupTreeViewer.ImageList = this.imageList1;
            this.groupTreeViewer.LabelEdit = true;
            this.groupTreeViewer.Name = "groupTreeViewer";
            // 
            // NgGroupTreeView
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.groupTreeViewer);
            this.Controls.Add(this.pnlSelectCategory);
            this.Font = null;
            this.Name = "NgGroupTreeView";
            this.pnlSelectCategory.ResumeLayout(false);
            this.pnlSelectCategory.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// 本コンポーネントを初期表示および再帰表示する際の動作モードを表現するビット フラグ
        /// </summary>
        [FlagsAttribute]
        public enum EnsureVisibleTypes : int
        {
            /// <summary>
            /// 何もしない
            /// </summary>
            None = 0b00000,
            /// <summary>
            /// 本論理規定値は変更しない
            /// </summary>
            Fixed = 0b00001,
            /// <summary>
            /// Hkey.HkeyCurrentUser より最終設定値を読み込む
            /// </summary>
            Read = 0b00010,
            /// <summary>
            /// Hkey.HkeyCurrentUser へ現在値を書き込む
            /// </summary>
            Write = 0b00100,
            /// <summary>
            /// 表示ツリーにて展開表示を行う
            /// </summary>
            Expand = 0b01000,
            /// <summary>
            /// 表示ツリーにて子グループ以下を表示する
            /// </summary>
            Hierarchy = 0b10000
        }

        /// <summary>
        /// ノードの展開方法
        /// </summary>
        public enum ExpandMode : int
        {
            /// <summary>
            /// Chooses what Expand does to the node after selecting it.
            /// </summary>
            None = 0,
            Expand = 1,
            ExpandAll = 2
        }
    }
}
