/*
 * Extends the WinForms tree view with two independent features: a multi-selection kept in its own
 * list and shown through node colors, and custom check boxes drawn as state images with read-only,
 * three-state, downward cascade and upward escalation behavior. With MultiSelect on, the base
 * control's own selection is cancelled in the selection events. The mouse, key and drag handlers
 * then maintain _SelectedNodes plus an anchor node _SelectedNode through SelectNode,
 * SelectSingleNode, ToggleNode and ClearSelection. With CheckStateMode other than Normal, the
 * native check boxes are switched off and each node's StateImageIndex points into a six-image list
 * built by CheckBoxImages; Restructure fills and corrects those indices, and check changes flow
 * from OnAfterCheck or a click into OnNodeMouseClick and then SynchronizeState. CancelBubble is
 * the shared flag that stops these handlers from re-entering each other while they change Checked.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Runtime.InteropServices;

namespace Melvato.Gui.Part
{
	[ToolboxBitmap(typeof(TreeView))]
	public class NgTreeView : TreeView
	{
		/// <summary>
		/// Flag values combine freely; Normal (zero) turns off every custom check box behavior, and
		/// the handlers compare against it with equality before doing any state-image work.
		/// </summary>
		[Description("チェックボックスの状態表現・動作をカスタム定義します。")]
		[Flags]
		public enum CheckStateModes
		{
			[Description("基底クラス標準のチェックボックス表現を行います。")]
			Normal = 0b_0000_0000_0000,

			[Description("使用不可のチェックボックス表現およびユーザからのチェック操作抑止を行います。")]
			ReadOnly = 0b_0000_0000_0001,

			[Description("３ステートのチェックボックス表現を行います。")]
			ThreeState = 0b_0000_0000_0010,

			[Description("親ノードから子ノードへのチェックボックス状態を連動させます。")]
			Cascade = 0b_0000_0000_0100,

			[Description("子ノードから親ノードへのチェックボックス状態を連動させます。")]
			Escalate = 0b_0000_0000_1000,
		}

		#region ancillary win32 api methods and variables


		/// <summary>
		/// Plain message sender used by SetRedraw, with both parameters passed as pointer-sized
		/// values.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);


		/// <summary>
		/// Same native entry point with a TVITEM passed by reference, used only by SetOverlayImage
		/// to change one item's state bits.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessageTVITEM(IntPtr hWnd, uint Msg, int wParam, ref TVITEM lParam);

		/// <summary>
		/// Sequential layout mirrors the native tree item record so it can be marshalled by
		/// reference; only mask, hItem, state and stateMask are filled in by this class.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct TVITEM
		{
			public uint mask;
			public IntPtr hItem;
			public uint state;
			public uint stateMask;

			[MarshalAs(UnmanagedType.LPTStr)]
			public string pszText;

			public int cchTextMax;
			public int iImage;
			public int iSelectedImage;
			public int cChildren;
			public uint lParam;
			public int iIntegral;
		}

		/// <summary>
		/// Mask selecting the state bits that hold the overlay image index; SetOverlayImage shifts
		/// the index left by 8 to land inside it.
		/// </summary>
		private const int TVIS_OVERLAYMASK = 0xF00; //オーバーレイマスク
		private const int TVIF_STATE = 0x8;
		private const int TVM_SETITEMW = 0x113F;


		#endregion


		#region private and internal properties and fields


		/// <summary>
		/// Multi-select selection set; ToggleNode adds and removes entries, ClearSelection empties
		/// it, and in single-select mode the SelectedNode setter keeps it to at most one node.
		/// </summary>
		List<TreeNode> _SelectedNodes;
		/// <summary>
		/// Anchor for range selection and keyboard navigation in multi-select mode: the node most
		/// recently toggled on, left unchanged when a node is toggled off.
		/// </summary>
		TreeNode _SelectedNode;

		/// <summary>
		/// Kept separately because Restructure turns base.CheckBoxes off while custom state images
		/// are shown, so the base value no longer says whether check boxes are wanted.
		/// </summary>
		bool _CheckBoxes;
		CheckStateModes _CheckStateMode;
		/// <summary>
		/// Lazily built cache of the six state images; cleared whenever the read-only look may
		/// change so CheckBoxImages redraws it.
		/// </summary>
		ImageList _threeStateCheckBoxImages;


		#endregion


		/// <summary>
		/// ちらつきを軽減または回避するためにバッファーを使用してコントロールの表面を再描画するかどうかを示す値を取得または設定します。
		/// </summary>
		[Browsable(true)]
		[DefaultValue(true)]
		[Description("ちらつきを軽減または回避するためにバッファーを使用してコントロールの表面を再描画するかどうかを示す値を取得または設定します。")]
		public new bool DoubleBuffered
		{ get { return base.DoubleBuffered; } set { base.DoubleBuffered = value; } }

		/// <summary>
		/// 現在選択されているツリーノードを取得または設定します。
		/// </summary>
		[Browsable(false)]
		public IEnumerable<TreeNode> SelectedNodes
		{
			get
			{
				// Lazy creation keeps the list usable even if nothing has created it yet.
				if (this._SelectedNodes == null) { this._SelectedNodes = new List<TreeNode>(); }
				// In single-select mode the base control owns the selection; when it has none, the
				// else branch yields whatever the list holds.
				if (!MultiSelect && base.SelectedNode != null) { yield return base.SelectedNode; }
				else foreach (TreeNode node in _SelectedNodes) { yield return node; }
			}
			set
			{
				// Setting replaces the whole selection; each node is toggled on in turn, so the
				// last one becomes the anchor.
				this.ClearSelection();
				if (value == null) return;
				foreach (TreeNode node in value) { ToggleNode(node, true); }
			}
		}

		/// <summary>
		/// 複数のノードを選択可能にします。
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("複数のノードを選択可能にします。")]
		public bool MultiSelect { get; set; }

		/// <summary>
		/// フォーカスが当たった場合に必ず選択ノードが存在するようにします。
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("フォーカスが当たった場合に必ず選択ノードが存在するようにします。")]
		public bool EnsureSelection { get; set; }

		/// <summary>
		/// ノード範囲外のクリックや Escキーにより 選択状態をキャンセルできるようにします。
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("ノード範囲外のクリックや Escキーにより 選択状態をキャンセルできるようにします。")]
		public bool EnsureCancellation { get; set; }

		/// <summary>
		/// 現在選択されているツリーノードを取得または設定します。
		/// </summary>
		[Browsable(false)]
		[Description("現在選択されているツリーノードを取得または設定します。")]
		public new TreeNode SelectedNode
		{
			// Multi-select reads the anchor because the base selection is kept null in that mode.
			get { return (this.MultiSelect) ? this._SelectedNode : base.SelectedNode; }
			set
			{
				if (this.MultiSelect)
				{
					this.ClearSelection();
					if (value != null) this.SelectNode(value);
				}
				else
				{
					// Single-select writes to the base control and mirrors the value into the
					// anchor and list so SelectedNodes and SelectedCount agree.
					base.SelectedNode = this._SelectedNode = value;
					if (this._SelectedNodes == null) this._SelectedNodes = new List<TreeNode>();
					this._SelectedNodes.Clear();
					if (value != null) this._SelectedNodes.Add(value);
				}
			}
		}

		/// <summary>
		/// ノードの横にチェック ボックスを表示するかどうかを示します。
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("ノードの横にチェック ボックスを表示するかどうかを示します。")]
		public new bool CheckBoxes
		{
			get { return this._CheckBoxes; }
			set
			{
				if (this._CheckBoxes == value) return;
				this._CheckBoxes = value;
				base.CheckBoxes = this._CheckBoxes;
				// Custom images are attached only for non-Normal modes; Restructure(true) then
				// switches the native boxes off and assigns every node an index.
				if (this.CheckStateMode != CheckStateModes.Normal)
				{
					this.StateImageList = this._CheckBoxes ? CheckBoxImages : null;
					this.Restructure(true);
				}
			}
		}

		/// <summary>
		/// チェックボックスの状態表現・動作をカスタム定義します。
		/// </summary>
		[Browsable(true)]
		[DefaultValue(CheckStateModes.Normal)]
		[Description("チェックボックスの状態表現・動作をカスタム定義します。")]
		[Editor(typeof(Melvato.Gui.Design.FlagsEnumEditor), typeof(UITypeEditor))]
		public CheckStateModes CheckStateMode
		{
			get { return this._CheckStateMode; }
			set
			{
				if (this._CheckStateMode == value) return;
				this._CheckStateMode = value;
				if (this.CheckStateMode != CheckStateModes.Normal)
				{
					// Dropping the cache forces images 0 to 2 to be redrawn with the normal or
					// read-only look of the new mode.
					this._threeStateCheckBoxImages = null;
					this.StateImageList = this._CheckBoxes ? CheckBoxImages : null;
					this.Restructure(true);
				}
			}
		}


		/// <summary>
		/// Re-entrancy guard: while true, OnAfterCheck stops after raising the base event instead
		/// of routing the change back through OnNodeMouseClick, which lets code set Checked on many
		/// nodes without each change cascading again.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		public bool CancelBubble { get; set; }


		private ImageList CheckBoxImages
		{
			get
			{
				// Images 0 to 2 are unchecked, checked and mixed, drawn disabled when the control
				// is disabled or ReadOnly; images 3 to 5 are always the disabled versions, so an
				// index plus 3 gives the disabled look.
				if (this._threeStateCheckBoxImages == null)
				{
					bool isReadOnly = (!this.Enabled || this.CheckStateMode.HasFlag(CheckStateModes.ReadOnly));
					CheckBoxState state = CheckBoxState.UncheckedNormal;
					Graphics gra = null;
					Bitmap bmp = null;
					this._threeStateCheckBoxImages = new ImageList();
					for (var i = 0; i < 6; i++)
					{
						bmp = new Bitmap(16, 16);
						gra = Graphics.FromImage(bmp);
						switch (i)
						{
							case 0: { state = isReadOnly ? CheckBoxState.UncheckedDisabled : CheckBoxState.UncheckedNormal; break; }
							case 1: { state = isReadOnly ? CheckBoxState.CheckedDisabled : CheckBoxState.CheckedNormal; break; }
							case 2: { state = isReadOnly ? CheckBoxState.MixedDisabled : CheckBoxState.MixedNormal; break; }
							case 3: { state = CheckBoxState.UncheckedDisabled; break; }
							case 4: { state = CheckBoxState.CheckedDisabled; break; }
							case 5: { state = CheckBoxState.MixedDisabled; break; }
						}
						CheckBoxRenderer.RenderMatchingApplicationState = true;
						// Each 16 by 16 bitmap gets the box drawn 2 pixels down from its top edge.
						CheckBoxRenderer.DrawCheckBox(gra, new Point(0, 2), state);
						gra.Save();
						this._threeStateCheckBoxImages.Images.Add(bmp);
					}
				}
				return this._threeStateCheckBoxImages;
			}
		}

		/// <summary>
		/// Maps a node to the unchecked or checked image, adding 3 for the disabled set; for
		/// example a checked node in a ReadOnly tree gets 1 + 3 = 4. It never returns the mixed
		/// indices 2 or 5, which only SynchronizeState and Restructure set.
		/// </summary>
		private int GetStateImageIndex(TreeNode node)
		{
			if (node == null) { return -1; }
			var h = (!this.Enabled || this.CheckStateMode.HasFlag(CheckStateModes.ReadOnly)) ? 3 : 0;
			return (node.Checked ? 1 : 0) + h;
		}

		/// <summary>
		/// Picks the value to apply to a group: the inverse of the first node's Checked when all
		/// nodes agree, otherwise true. For example three checked nodes give false (uncheck all),
		/// one checked and one unchecked give true, and an empty or null group gives false.
		/// </summary>
		private bool GetToggleState(IEnumerable<TreeNode> nodes)
		{
			if (nodes == null) return false;
			bool? res = null;
			foreach (TreeNode node in nodes)
			{
				if (!res.HasValue) { res = !node.Checked; }
				else if (res != !node.Checked)
				{
					res = true;
					break;
				}
			}
			return res ?? false;
		}

		public void Restructure(bool forced)
		{
			if (!this.CheckBoxes) return;
			if (this.Nodes == null) return;
			try
			{
				// The native boxes are turned off so the image chosen by each node's
				// StateImageIndex from StateImageList is what the user sees.
				if (base.CheckBoxes) { base.CheckBoxes = false; }
				var isReadOnly =
					(!this.Enabled || this.CheckStateMode.HasFlag(CheckStateModes.ReadOnly));
				// First pass walks the whole tree with an explicit stack and only fills nodes
				// still at -1, leaving existing mixed images alone.
				Stack<TreeNode> st = new Stack<TreeNode>(this.Nodes.Count);
				foreach (TreeNode node in this.Nodes) { st.Push(node); }
				while (st.Count > 0)
				{
					var node = st.Pop();
					if (node == null) { break; }
					if (node.StateImageIndex == -1)
					{ node.StateImageIndex = this.GetStateImageIndex(node); }
					for (var i = 0; node.Nodes != null && i < node.Nodes.Count; i++) { st.Push(node.Nodes[i]); }
				}
				// Forced pass recomputes every node: plain indices are overwritten, and a mixed
				// index (2 or 5) stays mixed unless the node is unchecked, only switching between
				// the enabled and disabled mixed image. For example a checked node at 2 in a
				// disabled tree becomes 5.
				if (forced)
				{
					foreach (TreeNode node in this.AllNodes)
					{
						var ndx = this.GetStateImageIndex(node);
						switch (node.StateImageIndex)
						{
							case -1:
							case 0:
							case 1:
							case 3:
							case 4:
							{
								if (node.StateImageIndex != ndx)
								{ node.StateImageIndex = ndx; }
								break;
							}
							case 2:
							case 5:
							{
								if (ndx == 0 || ndx == 3)
								{ node.StateImageIndex = ndx; }
								else if (isReadOnly && node.StateImageIndex == 2)
								{ node.StateImageIndex = 5; }
								else if (!isReadOnly && node.StateImageIndex == 5)
								{ node.StateImageIndex = 2; }
								break;
							}
							// Any out-of-range index is replaced by the computed plain index.
							default:
							{
								node.StateImageIndex = ndx;
								break;
							}
						}
					}
				}
			}
			catch { }
		}

		public void SynchronizeState(TreeViewAction action, TreeNode targetNode)
		{
			// Does nothing unless Cascade or Escalate is set; holding Alt only refreshes the
			// target's own image, so a check can be changed without spreading.
			if (targetNode == null || targetNode.Nodes == null) return;
			if (!this.CheckStateMode.HasFlag(CheckStateModes.Cascade) &&
				!this.CheckStateMode.HasFlag(CheckStateModes.Escalate)) return;
			if (Control.ModifierKeys == Keys.Alt)
			{
				var ndx = this.GetStateImageIndex(targetNode);
				if (ndx != targetNode.StateImageIndex) { targetNode.StateImageIndex = ndx; }
			}
			else
			{
				var isThreeStateMode = this.CheckStateMode.HasFlag(CheckStateModes.ThreeState);
				// Cascade copies the target's Checked value onto every descendant, depth first;
				// the callers in this class set CancelBubble first, so these assignments do not
				// re-enter OnNodeMouseClick.
				if (this.CheckStateMode.HasFlag(CheckStateModes.Cascade))
				{
					Stack<TreeNode> st = new Stack<TreeNode>(targetNode.Nodes.Count);
					st.Push(targetNode);
					do
					{
						TreeNode node = st.Pop();
						node.Checked = targetNode.Checked;
						for (var i = 0; node.Nodes != null && i < node.Nodes.Count; i++) { st.Push(node.Nodes[i]); }
					} while (st.Count > 0);
				}
				// Escalate climbs from the target to the root, setting each parent from its
				// children. mixing turns true when any sibling differs from the current node or
				// already shows a mixed image (2 or 5, both 2 mod 3), and is never reset while
				// climbing, so every ancestor above a mixed level is shown mixed.
				if (this.CheckStateMode.HasFlag(CheckStateModes.Escalate))
				{
					var mixing = false;
					var threeStateModeOffset = isThreeStateMode ? 1 : 0;
					TreeNode node = targetNode;
					var ndx = this.GetStateImageIndex(node) + 0;
					if (ndx != node.StateImageIndex) { node.StateImageIndex = ndx; }
					while (node.Parent != null)
					{
						foreach (TreeNode sibling in node.Parent.Nodes)
						{
							mixing |= (sibling.Checked != node.Checked) || (sibling.StateImageIndex % 3) == 2;
						}
						// ndx is 0 or 1 here, so the parent ends up checked when mixed or when the
						// current node is checked.
						ndx = Convert.ToInt32(node.Checked) + 0;
						node.Parent.Checked = (mixing || (ndx % 3) != 0);
						// Without ThreeState a mixed parent is shown unchecked, and mixing is
						// cleared so the next level up is judged afresh.
						if (mixing && !isThreeStateMode)
						{
							node.Parent.Checked = false;
							mixing = false;
							ndx = 0;
						}
						// In three-state mode a mixed parent is checked, so its plain index 1 (or
						// 4 when disabled) plus 1 gives the mixed image 2 (or 5).
						if (mixing) { node.Parent.StateImageIndex = this.GetStateImageIndex(node.Parent) + threeStateModeOffset; }
						else { node.Parent.StateImageIndex = ndx; }
						node = node.Parent;
					}
				}
			}
		}

		/// <summary>
		/// Backing fields are set directly so the CheckBoxes and CheckStateMode setters, which
		/// build images and walk nodes, do not run during construction.
		/// </summary>
		public NgTreeView() : base()
		{
			InitializeComponent();
			this.DoubleBuffered = true;
			this.MultiSelect = false;
			this.EnsureSelection = false;
			this.EnsureCancellation = false;
			this._CheckBoxes = false;
			this._CheckStateMode = CheckStateModes.Normal;
			this._SelectedNodes = new List<TreeNode>();
			base.SelectedNode = null;
			this.CancelBubble = false;
		}

		protected override CreateParams CreateParams
		{
			[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
			get
			{
				CreateParams cp = base.CreateParams;
				// When DoubleBuffered is true an extra extended window style bit is added; as a
				// creation parameter it applies when the window handle is created.
				if (this.DoubleBuffered) { cp.ExStyle |= 0x02000000; }
				return cp;
			}
		}

		/// <summary>
		/// Refresh doubles as the hook that gives newly added nodes an image index:
		/// Restructure(false) fills only those still at -1.
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();
			if (!this.CheckBoxes || this.CheckStateMode == CheckStateModes.Normal) { return; }
			this.Restructure(false);
		}

		/// <summary>
		/// Every layout pass runs Refresh and so the unforced index fill.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			this.Refresh();
		}

		/// <summary>
		/// Enabled decides the disabled look of images 0 to 2, so the cache is dropped and every
		/// index recomputed.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			if (!this.CheckBoxes || this.CheckStateMode == CheckStateModes.Normal) { return; }
			this._threeStateCheckBoxImages = null;
			this.StateImageList = this._CheckBoxes ? CheckBoxImages : null;
			this.Restructure(true);
			return;
		}

		/// <summary>
		/// Only the direct children of the expanded node receive an index if they have none; deeper
		/// levels get theirs when expanded or on the next Refresh.
		/// </summary>
		protected override void OnAfterExpand(TreeViewEventArgs e)
		{
			base.OnAfterExpand(e);
			if (!this.CheckBoxes || this.CheckStateMode == CheckStateModes.Normal) { return; }
			if (e.Node == null || e.Node.Nodes == null) { return; }
			foreach (TreeNode node in e.Node.Nodes)
			{
				if (node != null && node.StateImageIndex == -1) { node.StateImageIndex = this.GetStateImageIndex(node); }
			}
			return;
		}

		/// <summary>
		/// A check change made while CancelBubble is false is replayed as a click with no mouse
		/// button, which updates the image and runs SynchronizeState without toggling Checked
		/// again.
		/// </summary>
		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			base.OnAfterCheck(e);
			if (!this.CheckBoxes || this.CheckStateMode == CheckStateModes.Normal) { return; }
			if (this.CancelBubble) { return; }
			this.OnNodeMouseClick(new TreeNodeMouseClickEventArgs(e.Node, MouseButtons.None, 0, 0, 0));
		}

		protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			base.OnNodeMouseClick(e);
			if (!this.CheckBoxes || this.CheckStateMode == CheckStateModes.Normal) { return; }
			// ReadOnly blocks real left or right clicks; a button-less replay from OnAfterCheck
			// still passes.
			if (this.CheckStateMode.HasFlag(CheckStateModes.ReadOnly))
			{
				if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right) { return; }
			}
			// Set before any Checked assignment below so the resulting OnAfterCheck calls return
			// early instead of recursing.
			this.CancelBubble = true;
			// The check box is taken to lie 16 pixels wide just left of the node bounds, shifted a
			// further 18 pixels when an ImageList adds an icon. For example with Left 60 and an
			// ImageList the box spans x 26 to 42; a real click outside that span does nothing
			// here.
			var ls = (ImageList == null) ? 0 : 18;
			if ((e.X > e.Node.Bounds.Left - (ls))
				|| (e.X < e.Node.Bounds.Left - (ls + 16)))
			{
				if (e.Button != MouseButtons.None) { this.CancelBubble = false; return; }
			}
			// Clicking the box of a node in the multi-selection applies one toggle value from
			// GetToggleState to every selected node and spreads each change.
			if (this.MultiSelect && _SelectedNodes != null && _SelectedNodes.Contains(e.Node))
			{
				if (e.Button == MouseButtons.Left)
				{
					var cbs = this.GetToggleState(this.SelectedNodes);
					foreach (TreeNode node in this.SelectedNodes)
					{
						node.Checked = cbs;
						node.StateImageIndex = this.GetStateImageIndex(node);
						this.SynchronizeState(TreeViewAction.ByMouse, node);
					}
				}
			}
			else
			{
				// Otherwise only a left click toggles the clicked node; the button-less replay
				// from OnAfterCheck leaves Checked as already set.
				if (e.Button == MouseButtons.Left) { e.Node.Checked = !e.Node.Checked; }
			}
			if (e.Button != MouseButtons.Right)
			{
				// An unchecked node keeps its current image, which may be a mixed one; missing or
				// checked images are recomputed. The nested OnAfterCheck returns early because
				// CancelBubble is true, but still raises the AfterCheck event through the base.
				e.Node.StateImageIndex = (e.Node.StateImageIndex == -1 || e.Node.Checked)
					? this.GetStateImageIndex(e.Node) : e.Node.StateImageIndex;
				this.OnAfterCheck(new TreeViewEventArgs(e.Node, TreeViewAction.ByMouse));
				this.SynchronizeState(TreeViewAction.ByMouse, e.Node);
			}
			this.CancelBubble = false;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			try
			{
				// EnsureSelection selects the top visible node when focus arrives with nothing
				// selected.
				if (this.EnsureSelection && this._SelectedNode == null && this.TopNode != null)
				{ this.ToggleNode(this.TopNode, true); }
				base.OnGotFocus(e);
				// Multi-selection is shown only through node colors, so gaining focus repaints
				// them with highlight colors.
				if (!this.MultiSelect || !this.Enabled) { return; }
				foreach (TreeNode node in this._SelectedNodes)
				{
					node.BackColor = SystemColors.Highlight;
					node.ForeColor = SystemColors.HighlightText;
				}
			}
			catch { }
		}

		protected override void OnLostFocus(EventArgs e)
		{
			try
			{
				base.OnLostFocus(e);
				if (!this.MultiSelect || !this.Enabled) { return; }
				foreach (TreeNode node in this._SelectedNodes)
				{
					// Without focus, selected nodes either blend in (HideSelection) or keep a grey
					// control-colored background.
					if (this.HideSelection)
					{
						node.BackColor = this.BackColor;
						node.ForeColor = this.ForeColor;
					}
					else
					{
						node.BackColor = SystemColors.Control;
						node.ForeColor = this.ForeColor;
					}
				}
			}
			catch { }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			try
			{
				if (this.MultiSelect)
				{
					base.SelectedNode = null;
					TreeNode node = this.GetNodeAt(e.Location);
					if (node != null)
					{
						// The hit zone runs from the node's left edge to 10 pixels past its right
						// edge; with FullRowSelect and no lines the whole row counts.
						var exp_lft = node.Bounds.X;
						var exp_rit = node.Bounds.Right + 10;
						bool isExpanded = (e.Location.X > exp_lft && e.Location.X < exp_rit);
						if (this.FullRowSelect && !this.ShowLines) { isExpanded = true; }
						// On mouse down a node is selected only if a modifier is held or it is not
						// yet selected; a plain press on an already selected node is left to
						// OnMouseUp so a drag can start with the whole selection intact.
						if (isExpanded && (Control.ModifierKeys != Keys.None || !_SelectedNodes.Contains(node)))
						{
							SelectNode(node);
						}
					}
				}
				if (this.EnsureCancellation)
				{
					TreeViewHitTestInfo info = this.HitTest(e.Location);
					// With EnsureCancellation, a press on empty space clears the selection.
					if (info != null && info.Location == TreeViewHitTestLocations.None) { this.ClearSelection(); }
				}
				base.OnMouseDown(e);
			}
			catch { }
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			try
			{
				if (this.MultiSelect)
				{
					TreeNode node = this.GetNodeAt(e.Location);
					// A plain release on an already selected node narrows the selection to that
					// node, since SelectNode with no modifiers and an anchor calls
					// SelectSingleNode.
					if (node != null && (Control.ModifierKeys) == Keys.None && _SelectedNodes.Contains(node))
					{
						var exp_lft = node.Bounds.X;
						var exp_rit = node.Bounds.Right + 10;
						bool isExpanded = (e.Location.X > exp_lft && e.Location.X < exp_rit);
						if (this.FullRowSelect && !this.ShowLines) { isExpanded = true; }
						if (isExpanded)
						{ this.SelectNode(node); }
					}
				}
				base.OnMouseUp(e);
			}
			catch { }
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			try
			{
				if (this.MultiSelect)
				{
					TreeNode node = e.Item as TreeNode;
					if (node != null)
					{
						// Dragging an unselected node first makes it the only selection, so the
						// drag carries that node rather than the previous set.
						if (!_SelectedNodes.Contains(node))
						{
							SelectSingleNode(node);
							ToggleNode(node, true);
						}
					}
				}
				base.OnItemDrag(e);
			}
			catch { }
		}

		protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
		{
			try
			{
				// In multi-select mode the native selection is always cancelled; selection lives
				// in _SelectedNodes instead.
				if (this.MultiSelect)
				{
					base.SelectedNode = null;
					e.Cancel = true;
				}
				base.OnBeforeSelect(e);
			}
			catch { }
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			try
			{
				base.OnAfterSelect(e);
				// SelectNode raises this event itself with the anchor node, so any base selection
				// that resulted is cleared again here.
				if (this.MultiSelect) base.SelectedNode = null;
			}
			catch { }
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// A bare Shift press is ignored so it does not fall through to the typed-character
			// search at the end.
			if (e.KeyCode == Keys.ShiftKey) { return; }
			var isShiftKeyPressed = (Control.ModifierKeys == Keys.Shift);
			try
			{
				if (this.EnsureSelection && this._SelectedNode == null && this.TopNode != null)
				{ this.ToggleNode(this.TopNode, true); }
				if (this.EnsureCancellation && e.KeyCode == Keys.Escape) { this.ClearSelection(); }
				if (this.SelectedNode == null) { return; }
				// Space applies one toggle value to every selected node, like a check box click on
				// a multi-selection; CancelBubble keeps each assignment from also running the
				// click path.
				if (e.KeyCode == Keys.Space)
				{
					if (this.CheckBoxes && !this.CheckStateMode.HasFlag(CheckStateModes.ReadOnly))
					{
						this.CancelBubble = true;
						var cbs = this.GetToggleState(this.SelectedNodes);
						foreach (TreeNode node in this.SelectedNodes)
						{
							node.Checked = cbs;
							node.StateImageIndex = this.GetStateImageIndex(node);
							this.SynchronizeState(TreeViewAction.ByKeyboard, node);
						}
						this.CancelBubble = false;
					}
				}
				// The remaining keys reimplement navigation because the base control has no
				// selection to move in multi-select mode; Up, Down and Shift+Home or End go
				// through SelectNode and so honour Shift and Control, the others select one node.
				if (!this.MultiSelect) { return; }
				if (e.KeyCode == Keys.Left)
				{
					// Left collapses an expanded node with children, otherwise moves to the
					// parent; Right expands, or moves to the first child once expanded, doing
					// nothing when FirstNode is null.
					if (this._SelectedNode.IsExpanded && this._SelectedNode.Nodes.Count > 0) { this._SelectedNode.Collapse(); }
					else { if (this._SelectedNode.Parent != null) { SelectSingleNode(this._SelectedNode.Parent); } }
				}
				else if (e.KeyCode == Keys.Right)
				{
					if (!this._SelectedNode.IsExpanded) { this._SelectedNode.Expand(); }
					else { SelectSingleNode(this._SelectedNode.FirstNode); }
				}
				else if (e.KeyCode == Keys.Up)
				{
					if (this._SelectedNode.PrevVisibleNode != null) { SelectNode(this._SelectedNode.PrevVisibleNode); }
				}
				else if (e.KeyCode == Keys.Down)
				{
					if (this._SelectedNode.NextVisibleNode != null) { SelectNode(this._SelectedNode.NextVisibleNode); }
				}
				else if (e.KeyCode == Keys.Home)
				{
					if (isShiftKeyPressed)
					{
						if (this._SelectedNode.Parent == null)
						{ if (Nodes.Count > 0) { SelectNode(Nodes[0]); } }
						else { SelectNode(this._SelectedNode.Parent.FirstNode); }
					}
					else
					{ if (Nodes.Count > 0) { this.SelectSingleNode(Nodes[0]); } }
				}
				else if (e.KeyCode == Keys.End)
				{
					if (isShiftKeyPressed)
					{
						if (this._SelectedNode.Parent == null)
						{ if (Nodes.Count > 0) { SelectNode(Nodes[Nodes.Count - 1]); } }
						else { this.SelectNode(this._SelectedNode.Parent.LastNode); }
					}
					else
					{
						if (Nodes.Count > 0)
						{
							TreeNode node = Nodes[Nodes.Count - 1];
							// Plain End descends through expanded last children to reach the last
							// visible node.
							while (node.IsExpanded && node.LastNode != null) { node = node.LastNode; }
							SelectSingleNode(node);
						}
					}
				}
				else if (e.KeyCode == Keys.PageUp)
				{
					// Page keys move by up to VisibleCount visible nodes, stopping at the first or
					// last one.
					var count = this.VisibleCount;
					TreeNode node = _SelectedNode;
					while (count > 0 && node.PrevVisibleNode != null) { node = node.PrevVisibleNode; count--; }
					SelectSingleNode(node);
				}
				else if (e.KeyCode == Keys.PageDown)
				{
					var count = this.VisibleCount;
					TreeNode node = _SelectedNode;
					while (count > 0 && node.NextVisibleNode != null) { node = node.NextVisibleNode; count--; }
					SelectSingleNode(node);
				}
				else
				{
					// Any other key searches forward through visible nodes for text starting with
					// the key's character, with no wrap back to the top.
					var c = ((char)e.KeyValue).ToString();
					TreeNode node = this._SelectedNode;
					while (node.NextVisibleNode != null)
					{
						node = node.NextVisibleNode;
						if (node.Text.StartsWith(c)) { SelectSingleNode(node); break; }
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Sends message 0x0B with wParam 1 or 0 to the control's window; the true branch also
		/// calls Refresh, which runs the unforced Restructure. SelectNode brackets its work with
		/// false and then true.
		/// </summary>
		public void SetRedraw(bool b)
		{
			if (b)
			{
				SendMessage(this.Handle, 0x0B, new IntPtr(1), IntPtr.Zero);
				this.Refresh();
			}
			else
			{
				SendMessage(this.Handle, 0x0B, IntPtr.Zero, IntPtr.Zero);
			}
		}
		

		[Description("子ノードも含めたすべてのノードを順番に返す反復子です。")]
		public IEnumerable<TreeNode> AllNodes { get { return this.Iterate(this.Nodes); } }

		[Description("現在選択されているノードがあるかどうかを返します。")]
		public bool HasSelected { get { return (this.SelectedNode != null); } }

		[Description("現在選択されているノードの数を返します。")]
		public int SelectedCount
		{
			get
			{
				// In multi-select mode the list holds the selection, so this returns the list count.
				if (this.MultiSelect && this._SelectedNodes != null) { return this._SelectedNodes.Count; }
				if (!HasSelected) { return 0; }
				return 1;
			}
		}

		[Description("現在チェック状態にあるノードがあるかどうかを返します。")]
		public bool HasChecked
		{
			get
			{
				foreach (TreeNode node in this.AllNodes) { if (node != null && node.Checked) { return true; } }
				return false;
			}
		}

		[Description("現在チェックされているノードの数を返します。")]
		public int CheckedCount
		{
			get
			{
				var cnt = 0;
				foreach (TreeNode node in this.AllNodes) { if (node != null && node.Checked) { cnt++; } }
				return cnt;
			}
		}

		[Browsable(false)]
		[Description("チェック状態にあるノードを設定または取得します。")]
		public IEnumerable<TreeNode> CheckedNodes
		{
			get
			{
				foreach (TreeNode node in this.AllNodes) { if (node != null && node.Checked) { yield return node; } }
			}
			set
			{
				// CancelBubble suppresses the click replay for each assignment, so setting this
				// property changes Checked without cascading through SynchronizeState.
				this.CancelBubble = true;
				foreach (var node in this.AllNodes)
				{
					var isDarty = false;
					if (value != null)
					{
						foreach (var item in value)
						{
							// A node counts as listed when it is the same object or has the same
							// FullPath, so nodes from another tree with matching paths also match;
							// every node not listed is unchecked.
							if (item == node || item.FullPath.Equals(node.FullPath))
							{
								isDarty = true;
								break;
							}
						}
					}
					node.Checked = isDarty;
				}
				this.CancelBubble = false;
			}
		}

		/// <summary>
		/// Starts from the given nodes, skipping nulls, and yields each followed by all its
		/// descendants in pre-order.
		/// </summary>
		public IEnumerable<TreeNode> Iterate(params TreeNode[] nodes)
		{
			if (nodes != null)
				if (nodes.Length >= 1)
					foreach (TreeNode node in nodes)
						if (node != null)
						{
							yield return node;
							foreach (TreeNode child in this.Iterate(node.Nodes)) { yield return child; }
						}
		}

		private IEnumerable<TreeNode> Iterate(TreeNodeCollection treeNodes)
		{
			if (treeNodes != null)
				foreach (TreeNode node in treeNodes)
				{
					yield return node;
					foreach (TreeNode child in this.Iterate(node.Nodes)) { yield return child; }
				}
		}

		public TreeNode GetNodeAt(string fullPath) { return this.GetNodeAt(fullPath, StringComparer.OrdinalIgnoreCase); }

		/// <summary>
		/// Returns the first node in pre-order whose FullPath matches, so with several equal paths
		/// the earliest wins; the one-argument form compares ordinally ignoring case. A null or
		/// empty path, or a null comparer, gives null.
		/// </summary>
		public TreeNode GetNodeAt(string fullPath, IEqualityComparer<string> comparer)
		{
			if (string.IsNullOrEmpty(fullPath) || comparer == null) { return null; }
			foreach (TreeNode node in this.Iterate(this.Nodes)) { if (comparer.Equals(fullPath, node.FullPath)) { return node; } }
			return null;
		}


		/// <summary>
		/// Click semantics for multi-select: with no anchor or with Control held the node is
		/// toggled; with Shift the range from the anchor to the node is added; otherwise the node
		/// becomes the only selection.
		/// </summary>
		private void SelectNode(TreeNode node)
		{
			try
			{
				this.SetRedraw(false);
				if (this._SelectedNode == null || Control.ModifierKeys == Keys.Control)
				{
					// (0)
					var selected = _SelectedNodes.Contains(node);
					ToggleNode(node, !selected);
				}
				else if (Control.ModifierKeys == Keys.Shift)
				{
					// (1)
					TreeNode src = this._SelectedNode;
					TreeNode dst = node;
					// Siblings: walk visible nodes from the anchor toward the target in index
					// order, adding each; the anchor itself is already selected.
					if (src.Parent == dst.Parent)
					{
						if (src.Index < dst.Index)
						{ while (src != dst) { src = src.NextVisibleNode; if (src == null) { break; } ToggleNode(src, true); } }
						else if (src.Index == dst.Index) { }
						else
						{ while (src != dst) { src = src.PrevVisibleNode; if (src == null) { break; } ToggleNode(src, true); } }
					}
					else
					{
						// Different parents: lift both nodes to the shallower level, then climb
						// together until they are siblings, and compare those ancestors' indices
						// to choose the walk direction. Equal ancestors mean one node lies under
						// the other, so the shallower one comes first.
						TreeNode sbs = src, db_ = dst;
						var lvl = Math.Min(sbs.Level, db_.Level);
						while (sbs.Level > lvl) { sbs = sbs.Parent; }
						while (db_.Level > lvl) { db_ = db_.Parent; }
						while (sbs.Parent != db_.Parent) { sbs = sbs.Parent; db_ = db_.Parent; }
						if (sbs.Index < db_.Index)
						{
							// Each ToggleNode moves the anchor, so after the walk the anchor is
							// the target; a null step ends the walk early.
							while (src != dst) { src = src.NextVisibleNode; if (src == null) { break; } ToggleNode(src, true); }
						}
						else if (sbs.Index == db_.Index)
						{
							if (src.Level < dst.Level)
							{
								while (src != dst) { src = src.NextVisibleNode; if (src == null) { break; } ToggleNode(src, true); }
							}
							else
							{ while (src != dst) { src = src.PrevVisibleNode; if (src == null) { break; } ToggleNode(src, true); } }
						}
						else
						{ while (src != dst) { src = src.PrevVisibleNode; if (src == null) { break; } ToggleNode(src, true); } }
					}
				}
				else
				{
					// (2)
					this.SelectSingleNode(node);
				}
				// The event carries the anchor, which OnAfterSelect passes to the base handler
				// before clearing any base selection.
				this.OnAfterSelect(new TreeViewEventArgs(this._SelectedNode));
			}
			catch { }
			finally { this.SetRedraw(true); }
		}

		/// <summary>
		/// Only in multi-select mode; every node in the tree is added, the last in pre-order
		/// becoming the anchor.
		/// </summary>
		public void SelectAll()
		{
			if (!this.MultiSelect) return;
			foreach (TreeNode node in this.AllNodes) { ToggleNode(node, true); }
		}

		public void ClearSelection()
		{
			// Colors are reset only in multi-select mode, but the finally block clears the list
			// and anchor in every case.
			base.SelectedNode = null;
			try
			{
				if (this._SelectedNodes == null) { this._SelectedNodes = new List<TreeNode>(); }
				if (MultiSelect)
				{
					foreach (TreeNode node in this._SelectedNodes) { node.BackColor = this.BackColor; node.ForeColor = this.ForeColor; }
				}
			}
			catch { }
			finally { this._SelectedNodes.Clear(); this._SelectedNode = null; }
		}

		/// <summary>
		/// Writes only the overlay bits of the item's state; for example overlayIndex 2 becomes
		/// state 0x200 under mask 0xF00.
		/// </summary>
		public void SetOverlayImage(TreeNode node, uint overlayIndex)
		{
			if (node == null) return;
			var tvi = new TVITEM() { mask = TVIF_STATE, hItem = node.Handle, stateMask = TVIS_OVERLAYMASK, state = (overlayIndex << 8) };
			SendMessageTVITEM(this.Handle, TVM_SETITEMW, 0, ref tvi);
		}

		/// <summary>
		/// Replaces the selection with one node and scrolls it into view.
		/// </summary>
		private void SelectSingleNode(TreeNode node)
		{
			if (node == null) return;
			this.ClearSelection();
			this.ToggleNode(node, true);
			node.EnsureVisible();
		}

		/// <summary>
		/// Adds or removes a node and paints it: highlight colors when focused, else plain or grey
		/// depending on HideSelection. A disabled control records the addition without repainting;
		/// removal always restores the normal colors and leaves the anchor as it was.
		/// </summary>
		private void ToggleNode(TreeNode node, bool selected)
		{
			if (node == null) return;
			if (this._SelectedNodes == null) { this._SelectedNodes = new List<TreeNode>(); }
			if (selected)
			{
				this._SelectedNode = node;
				if (!_SelectedNodes.Contains(node)) { this._SelectedNodes.Add(node); }
				if (!this.Enabled) return;
				if (this.Focused)
				{
					node.BackColor = SystemColors.Highlight;
					node.ForeColor = SystemColors.HighlightText;
				}
				else if (this.HideSelection)
				{
					node.BackColor = this.BackColor;
					node.ForeColor = this.ForeColor;
				}
				else
				{
					node.BackColor = SystemColors.Control;
					node.ForeColor = this.ForeColor;
				}
			}
			else
			{
				this._SelectedNodes.Remove(node);
				node.BackColor = this.BackColor;
				node.ForeColor = this.ForeColor;
			}
		}


		#region required fields by designer
		#region auto-gen codes by designer

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container created by InitializeComponent before the base
			// control.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
		#endregion
		#endregion
	}
}
