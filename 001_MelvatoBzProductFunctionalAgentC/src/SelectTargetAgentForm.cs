/*
 * Shows a modal list of agent PCs and lets the user pick one whose client data has already been
 * fetched. When the form loads, it pairs each entry of SearchAgentInfoList with an entry of
 * ResultClientData by computer name. Paired rows are shown in mint with their OS, restore type and
 * mode; unpaired rows are grey with a "-" status. After the dialog closes with OK, the caller
 * reads the choice through SelectedAgentInfo and SelectedClientData.
 */
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Gui.Dialog;
using System;
using System.Windows.Forms;
using Melvato.Util;
using Melvato.BzProduct.Common;
using Melvato.Gui.Part;
using Melvato.Gui.CompoundPart;
using System.Drawing;

namespace Melvato.BzProduct.Functional.AgentController
{
	public partial class SelectTargetAgentForm : NgForm
	{
		public SelectTargetAgentForm()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// MultiSelect is false, so at most one row can be selected; the AgentInfo is taken from
		/// that row's Tag and is null when nothing is selected.
		/// </summary>
		public AgentInfo SelectedAgentInfo()
		{
			if (this.lvAgentListView.SelectedItems.Count == 0)
			{
				return null;
			}
			return (AgentInfo)this.lvAgentListView.SelectedItems[0].Tag;
		}

		/// <summary>
		/// Matches the selected agent against ResultClientData again and returns null when no row
		/// is selected or no entry matches; the OK and double-click handlers rely on that null.
		/// </summary>
		public BzClientData SelectedClientData()
		{
			if (this.lvAgentListView.SelectedItems.Count == 0)
			{
				return null;
			}
			AgentInfo agentInfo = (AgentInfo)this.lvAgentListView.SelectedItems[0].Tag;
			BzClientNetData bzClientNetData = this.SelectClientData(agentInfo);
			if (bzClientNetData == null)
			{
				return null;
			}
			return bzClientNetData.Value;
		}

		public AgentInfoList SearchAgentInfoList
		{
			get;
			set;
		}

		public BdGenericList<BzClientNetData> ResultClientData
		{
			get;
			set;
		}

		public string Description
		{
			get;
			set;
		}

		/// <summary>
		/// Runs from the Load event, so SearchAgentInfoList and ResultClientData must be set before
		/// the form is shown; a foreach over either one while it is null throws.
		/// </summary>
		private void Init()
		{
			if (StringUtil.IsNotNull(this.Description))
			{
				this.tbDescription.Text = this.Description;
			}
			else
			{
				this.tbDescription.Visible = false;
			}
			this.lvAgentListView.FullRowSelect = true;
			this.lvAgentListView.GridLines = true;
			this.lvAgentListView.Sorting = SortOrder.None;
			this.lvAgentListView.View = View.Details;
			this.lvAgentListView.MultiSelect = false;
			this.lvAgentListView.CheckBoxes = false;
			this.lvAgentListView.HideSelection = false;
			this.lvAgentListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.lvAgentListView.ShowItemToolTips = true;
			this.lvAgentListView.Scrollable = true;
			// The order of these six columns must match the order of the six strings given to each
			// ListViewItem below.
			ColumnHeader[] values = new ColumnHeader[]
			{
				this.CreateColumnHeader("状態", 40),
				this.CreateColumnHeader("コンピュータ名", 90),
				this.CreateColumnHeader("OS", 130),
				this.CreateColumnHeader("復元タイプ", 150),
				this.CreateColumnHeader("動作モード", 150),
				this.CreateColumnHeader("その他", 160)
			};
			this.lvAgentListView.Columns.AddRange(values);
			this.lvAgentListView.Items.Clear();
            // idx ends as the index of the last row that had data; for rows [none, data, none,
            // data] it becomes 3, and if no row has data it stays 0 and the first row is selected.
            int idx = 0;
            int addCount = 0;
			foreach (AgentInfo agentInfo in this.SearchAgentInfoList)
			{
				string computerName = agentInfo.ComputerName;
				string osName = string.Empty;
				string repairTypeName = string.Empty;
				string modeName = string.Empty;
				string status = string.Empty;
				string other = string.Empty;
				BzClientNetData bzClientNetData = this.SelectClientData(agentInfo);
				if (bzClientNetData != null)
				{
					BzClientData clientData = bzClientNetData.Value;
					status = "取得";
					osName = clientData.EnvInfo.ClientOS;
					// When the name is empty, the raw restore-type code is shown inside the
					// fallback label instead.
					repairTypeName = (StringUtil.IsNotNull(bzClientNetData.RepairTypeName) ? bzClientNetData.RepairTypeName : StringUtil.Format("復元タイプコード({0})", new object[]
					{
						clientData.Information.RepairType
					}));
					modeName = (StringUtil.IsNotNull(bzClientNetData.ModeName) ? bzClientNetData.ModeName : StringUtil.Format("動作モードコード({0})", new object[]
					{
						clientData.Information.Mode.ToString()
					}));
					idx = addCount;
				}
				else
				{
					status = "-";
				}
				ListViewItem listViewItem = new ListViewItem(new string[]
				{
					status,
					computerName,
					osName,
					repairTypeName,
					modeName,
					other
				});
				listViewItem.Tag = agentInfo;
				if (bzClientNetData != null)
				{
					listViewItem.BackColor = Color.MintCream;
				}
				else
				{
					listViewItem.BackColor = Color.LightGray;
				}
				this.lvAgentListView.Items.Add(listViewItem);
				addCount++;
			}
            this.lvAgentListView.Focus();
			if (this.lvAgentListView.Items.Count > 0)
			{
				this.lvAgentListView.Items[idx].Selected = true;
			}
		}

		/// <summary>
		/// Searches in list order and returns the first entry whose ConsoleDisplay.ClientName
		/// equals the agent's ComputerName, ignoring case; any later duplicates are never reached.
		/// </summary>
		private BzClientNetData SelectClientData(AgentInfo aginfo)
		{
			foreach (BzClientNetData bzClientNetData in this.ResultClientData)
			{
				BzClientData value = bzClientNetData.Value;
				if (0 == string.Compare(aginfo.ComputerName, value.ConsoleDisplay.ClientName, true))
				{
					return bzClientNetData;
				}
			}
			return null;
		}

		private ColumnHeader CreateColumnHeader(string name, int width)
		{
			return new ColumnHeader
			{
				Text = name,
				Width = width
			};
		}

		/// <summary>
		/// A row without fetched data keeps the dialog open with an error; only a row with data
		/// closes it with OK.
		/// </summary>
		private void btmOk_Click(object sender, EventArgs e)
		{
			if (this.SelectedClientData() == null)
			{
                NgMessageBox.ShowErrorMessage("データが取得できていないＰＣは選択できません。", "再選択してください。");
				return;
			}
			this.DialogResult = DialogResult.OK;
			base.Close();
		}

		private void btmCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			base.Close();
		}

		/// <summary>
		/// Double-click follows the same rule as the OK button.
		/// </summary>
		private void lvAgentListView_DoubleClick(object sender, EventArgs e)
		{
			if (this.SelectedClientData() == null)
			{
                NgMessageBox.ShowErrorMessage("データが取得できていないＰＣは選択できません。", "再選択してください。");
				return;
			}
			this.DialogResult = DialogResult.OK;
			base.Close();
		}

		private void SelectTargetAgentForm_Load(object sender, EventArgs e)
		{
			this.Init();
		}
	}
}
