/*
 * Edits three client options through drop-down lists: remote logon type, prefetch setting and task
 * tray icon display. InitDialog runs on Load and again each time the control becomes visible. It
 * rebuilds the lists, selects the values stored in clientData.Information, then disables controls
 * according to the OS, the m_optEnable flags, the repair type and the start mode set through
 * StartMode. GetSettingData is the reverse step and copies the selected indexes back into
 * clientData.Information.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Gui;
using Melvato.Gui.Part;
using Melvato.Gui.Dialog;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
	/// <summary>
	/// 拡張オプションUIプレゼンタ
	/// クラスです
	/// </summary>
	internal class UControlSubExtra : UControlBase
	{
		#region コンポーネントおよびフィールド
		
		/// <summary>
		/// 自動起動モード
		/// </summary>
		private int startMode;

		/// <summary>
		/// コンポーネントチェンジコレクションデータ
		/// </summary>
		private IContainer components = null;
		/// <summary>
		/// リモートログオン方法のラベル
		/// </summary>
		private NgLabel labelLogon;
		/// <summary>
		/// プリフェッチ機能のラベル
		/// </summary>
		private NgLabel labelPrefetch;
		/// <summary>
		/// リモートログオン方法の設定
		/// </summary>
		private NgComboBox comboLogon;
		/// <summary>
		/// プリフェッチ機能の設定
		/// </summary>
		private NgComboBox comboPrefetch;
		/// <summary>
		/// タスクトレイアイコン表示のラベル
		/// </summary>
		private NgLabel labelTaskIcon;
		/// <summary>
		/// リモートログオンの解説ラベル
		/// </summary>
		private NgLabel labelLogonExp;
		/// <summary>
		/// プリフェッチの解説ラベル
		/// </summary>
		private NgLabel labelPrefetchExp;
		/// <summary>
		/// タスクトレイアイコン表示の設定
		/// </summary>
		private NgComboBox comboTaskIcon;
		/// <summary>
		/// タスクトレイアイコン表示の解説ラベル
		/// </summary>
		private NgLabel labelTaskIconExp;

		#endregion // コンポーネントおよびフィールド

		#region プロパティ

		/// <summary>
		/// 起動モードを設定します。
		/// </summary>
		public int StartMode
		{
			// Read only by EnableComboBox during InitDialog, so it takes effect only if set before
			// the control is shown.
			set{this.startMode = value;}
		}

		#endregion // プロパティ

		#region コンストラクタ

		/// <summary>
		/// 初期化を行い UControlSubExtra クラスのインスタンスを初期化します。
		/// </summary>
		public UControlSubExtra()
		{
			// InitializeData sets combo selections, so InitializeComponent has to create the
			// combos first.
			InitializeComponent();
			InitializeData();
		} // コンストラクタ

		/// <summary>
		/// 終了処理を行い、所リソースを破棄します。
		/// </summary>
		~UControlSubExtra()
		{
		} // デストラクタ

		#endregion // コンストラクタ

		#region protectedメソッド
		
		/// <summary>
		/// 各フィールドの初期化を行います
		/// </summary>
		protected override void InitializeData()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());
			// A fresh BzClientData replaces clientData here, and the defaults below hold only
			// until InitDialog selects the stored values.
			base.InitializeData();
			
			// 各データクラスを準備
			this.clientData			= new BzClientData();

			// デフォルト値
			this.comboLogon.SelectedIndex	= 1;
			this.comboPrefetch.SelectedIndex= 0;
			this.comboTaskIcon.SelectedIndex	= 1;
		}
		
		#endregion // protectedメソッド

		#region イベントメソッド

		/// <summary>
		/// ロードイベント(デザイナーで記述メソッド)
		/// </summary>
		/// <param name="sender">イベント発行元オブジェクト</param>
		/// <param name="e">イベントのデータ</param>
		private void UControlExtra_Load(object sender, System.EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());
			
			InitDialog();
		}

		/// <summary>
		/// メッセージの設定
		/// </summary>
		private void InitDialog()
		{
			// At design time the method returns before any message lookup or clientData access.
			if(DesignMode)
			{
				return;
			}

			NcLogger.Trace(MethodBase.GetCurrentMethod());

			//メッセージの設定
			this.labelLogonExp.Text				= NcMessage.GetMessage("BZD-0600", "{0}");
			this.labelPrefetchExp.Text			= NcMessage.GetMessage("BZD-0601", "{0}");
			this.labelTaskIconExp.Text			= NcMessage.GetMessage("BZD-0602", "{0}");

			// ログオン方式は、 XP&64BitOSのみ対応外
			string strOSName		= clientData.EnvInfo.ClientOS;
			int		supportInfoIndex= 0;
			// The OS name is matched by substring. A name containing "7" but not "Vista" gets
			// BZD-0603 as the first logon entry, and any other name gets BZD-0604. The second
			// entry is BZD-0605 either way, so stored index 1 means the same item on both lists.
			if( (strOSName.IndexOf("Vista") == -1) && (strOSName.IndexOf("7") != -1))
			{
				supportInfoIndex = 1;	// Windows7は1のリモートデスクトップログオン、
										// パラメータ不要の他はパラメータ0のデフォルトとする。
			}
			
			if( supportInfoIndex != 0)		// 1はWindows7
			{
				this.comboLogon.Items.Clear();
				this.comboLogon.Items.Add(NcMessage.GetMessage("BZD-0603"));		// Standby_0
				this.comboLogon.Items.Add(NcMessage.GetMessage("BZD-0605"));		// RemoteDesktop_1
			}
			else
			{
				this.comboLogon.Items.Clear();
				this.comboLogon.Items.Add(NcMessage.GetMessage("BZD-0604"));		// Console_0
				this.comboLogon.Items.Add(NcMessage.GetMessage("BZD-0605"));		// RemoteDesktop_1
			}

			// On an NT5 kernel with a 64-bit OS the second entry is forced and the list is locked,
			// ignoring RemoteLogonType. Otherwise stored 0 or 1 selects that index, and any other
			// value falls back to 0.
			if(OsInformation.IsNT5Kernel() && OsInformation.Is64BitOS())
			{
				this.comboLogon.SelectedIndex = 1;
				this.comboLogon.Enabled = false;
			}
			else
			{
				// リモートログオンの方法を切り替える
				switch(clientData.Information.RemoteLogonType)
				{
					case 0:
						this.comboLogon.SelectedIndex = 0;
						break;
					case 1:
						this.comboLogon.SelectedIndex = 1;
						break;
					default:
						this.comboLogon.SelectedIndex = 0;
						break;
				}
			}
			// システムトレイアイコンの表示
			this.comboTaskIcon.Items.Clear();
			this.comboTaskIcon.Items.Add(NcMessage.GetMessage("BZD-0606"));		// Hidden_0
			this.comboTaskIcon.Items.Add(NcMessage.GetMessage("BZD-0607"));		// Visible_1
			// Only stored values 0 and 1 pick an entry; other values skip the assignment after the
			// list was cleared.
			switch(clientData.Information.DisplayTasktrayIcon)
			{
				case 0:
					this.comboTaskIcon.SelectedIndex	= 0;
					break;
				case 1:
					this.comboTaskIcon.SelectedIndex	= 1;
					break;
			}

			// プリフェッチ機能の方法を切り替える
			this.comboPrefetch.Items.Clear();
			this.comboPrefetch.Items.Add(NcMessage.GetMessage("BZD-0608"));		// Default_V_-1
			this.comboPrefetch.Items.Add(NcMessage.GetMessage("BZD-0609"));		// Disable_V_0
			this.comboPrefetch.Items.Add(NcMessage.GetMessage("BZD-0610"));		// Application_V_1
			this.comboPrefetch.Items.Add(NcMessage.GetMessage("BZD-0611"));		// Boot_V_2
			this.comboPrefetch.Items.Add(NcMessage.GetMessage("BZD-0612"));		// Both_V_3
			this.comboPrefetch.SelectedIndex = 0;
			// Stored prefetch values are shifted by one into list positions: -1 selects index 0
			// and 2 selects index 3. Values of 4 or more fail the bound check and keep index 0.
			int	indexValue	= this.clientData.Information.Prefetch +1;
			if(indexValue < this.comboPrefetch.Items.Count)
			{
				this.comboPrefetch.SelectedIndex = indexValue;
			}

			// 整備モードで行動制御
			if(!m_optEnable.m_Prefetch.EnableFlg)
			{
				this.comboPrefetch.Enabled	= false;
				this.labelPrefetch.Enabled	= false;
			}
			// A cleared flag disables the control and its label. Nothing in this class enables
			// them again, so later InitDialog runs leave them disabled.
			if(!m_optEnable.m_RemoteLogon.EnableFlg)
			{
				this.comboLogon.Enabled		= false;
				this.labelLogon.Enabled		= false;
			}

			// リモートログオン方法は、整備モード、リプロモード以外は設定しない
			this.EnableComboBox();

			this.Refresh();
		}

		/// <summary>
		/// GUIによる設定
		/// </summary>
		/// <returns>常にtrue</returns>
		public override bool GetSettingData()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// Logon and tray icon indexes are stored as they are, and the prefetch index is stored
			// minus one, so index 0 becomes -1 and index 4 becomes 3.
			int selectLogon			= this.comboLogon.SelectedIndex;
			int selectPrefetch		= this.comboPrefetch.SelectedIndex;
			int selectTaskIcon		= this.comboTaskIcon.SelectedIndex;
			this.clientData.Information.RemoteLogonType		= selectLogon;
			this.clientData.Information.Prefetch			= selectPrefetch -1;
			this.clientData.Information.DisplayTasktrayIcon	= selectTaskIcon;

			return true;
		}

		/// <summary>
		/// コンボボックスの表示制御を行います。
		/// </summary>
		private void EnableComboBox()
		{
			// Repair types 2 and 4 leave every control as it is. Any other type disables the logon
			// and prefetch rows, explanation labels included, whenever startMode is not 1.
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// 操作に応じて制御する
			switch(this.clientData.Information.RepairTypeDefault)
			{
				// 整備
				case 2:
				// リプロ
				case 4:
					break;
				default:

					// 起動モードが自動以外のときは設定不可
					if(this.startMode != 1)
					{
						this.labelLogon.Enabled			= false;
						this.comboLogon.Enabled			= false;
						this.labelLogonExp.Enabled		= false;
						this.labelPrefetch.Enabled		= false;
						this.comboPrefetch.Enabled		= false;
						this.labelPrefetchExp.Enabled	= false;
					}
					break;
			}
		}

		#endregion //イベントメソッド

		#region	Windows Form デザイナで自動的に生成されるメソッド

		/// <summary>
		/// 表示状態が変更された時に呼び出されます。
		/// </summary>
		/// <param name="sender">イベント発行元オブジェクト。</param>
		/// <param name="e">イベントのデータ</param>
		private void UControlSubExtra_VisibleChanged(object sender, System.EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod(), "UControlExtra_VisibleChanged");

			// Each show rereads clientData, so a selection not yet saved through GetSettingData is
			// replaced by the stored value.
			if(this.Visible)
			{
				this.InitDialog();
			}
		}
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{ 
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UControlSubExtra));
			this.labelLogon = new Melvato.Gui.Part.NgLabel();
			this.labelPrefetch = new Melvato.Gui.Part.NgLabel();
			this.comboLogon = new Melvato.Gui.Part.NgComboBox();
			this.comboPrefetch = new Melvato.Gui.Part.NgComboBox();
			this.labelTaskIcon = new Melvato.Gui.Part.NgLabel();
			this.labelLogonExp = new Melvato.Gui.Part.NgLabel();
			this.labelPrefetchExp = new Melvato.Gui.Part.NgLabel();
			this.comboTaskIcon = new Melvato.Gui.Part.NgComboBox();
			this.labelTaskIconExp = new Melvato.Gui.Part.NgLabel();
			this.SuspendLayout();
			// 
			// labelLogon
			// 
			resources.ApplyResources(this.labelLogon, "labelLogon");
			this.labelLogon.Name = "labelLogon";
			// 
			// labelPrefetch
			// 
			resources.ApplyResources(this.labelPrefetch, "labelPrefetch");
			this.labelPrefetch.Name = "labelPrefetch";
			// 
			// comboLogon
			// 
			resources.ApplyResources(this.comboLogon, "comboLogon");
			this.comboLogon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboLogon.FormattingEnabled = true;
			this.comboLogon.Items.AddRange(new object[] {
            resources.GetString("comboLogon.Items"),
            resources.GetString("comboLogon.Items1")});
			this.comboLogon.Name = "comboLogon";
			// 
			// comboPrefetch
			// 
			resources.ApplyResources(this.comboPrefetch, "comboPrefetch");
			this.comboPrefetch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboPrefetch.FormattingEnabled = true;
			this.comboPrefetch.Items.AddRange(new object[] {
            resources.GetString("comboPrefetch.Items"),
            resources.GetString("comboPrefetch.Items1"),
            resources.GetString("comboPrefetch.Items2"),
            resources.GetString("comboPrefetch.Items3"),
            resources.GetString("comboPrefetch.Items4")});
			this.comboPrefetch.Name = "comboPrefetch";
			// 
			// labelTaskIcon
			// 
			resources.ApplyResources(this.labelTaskIcon, "labelTaskIcon");
			this.labelTaskIcon.Name = "labelTaskIcon";
			// 
			// labelLogonExp
			// 
			resources.ApplyResources(this.labelLogonExp, "labelLogonExp");
			this.labelLogonExp.Name = "labelLogonExp";
			// 
			// labelPrefetchExp
			// 
			resources.ApplyResources(this.labelPrefetchExp, "labelPrefetchExp");
			this.labelPrefetchExp.Name = "labelPrefetchExp";
			// 
			// comboTaskIcon
			// 
			resources.ApplyResources(this.comboTaskIcon, "comboTaskIcon");
			this.comboTaskIcon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboTaskIcon.FormattingEnabled = true;
			this.comboTaskIcon.Items.AddRange(new object[] {
            resources.GetString("comboTaskIcon.Items"),
            resources.GetString("comboTaskIcon.Items1")});
			this.comboTaskIcon.Name = "comboTaskIcon";
			// 
			// labelTaskIconExp
			// 
			resources.ApplyResources(this.labelTaskIconExp, "labelTaskIconExp");
			this.labelTaskIconExp.Name = "labelTaskIconExp";
			// 
			// UControlSubExtra
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelTaskIconExp);
			this.Controls.Add(this.labelPrefetchExp);
			this.Controls.Add(this.labelLogonExp);
			this.Controls.Add(this.labelTaskIcon);
			this.Controls.Add(this.comboTaskIcon);
			this.Controls.Add(this.comboPrefetch);
			this.Controls.Add(this.labelPrefetch);
			this.Controls.Add(this.comboLogon);
			this.Controls.Add(this.labelLogon);
			this.Name = "UControlSubExtra";
			this.Load += new System.EventHandler(this.UControlExtra_Load);
			this.VisibleChanged += new System.EventHandler(this.UControlSubExtra_VisibleChanged);
			this.ResumeLayout(false);
			this.PerformLayout();

		}


		#endregion
	}
}
