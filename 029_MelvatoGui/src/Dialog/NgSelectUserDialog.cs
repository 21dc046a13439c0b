/*
 * Lets the user pick users by first choosing an affiliation. Initialize supplies both lists, and
 * the Shown handler fills the affiliation box. Each affiliation change refills the user box with
 * the users whose AffiliationId matches. OK stores the chosen ids and closes, while Cancel closes
 * without storing any. Callers read GetSelectedUserId or GetSelectedUserIdList after the dialog
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Melvato.Common;
using Melvato.Gui.Common;

namespace Melvato.Gui.Dialog
{
	public partial class NgSelectUserDialog : Form
	{
		List<NgAffiliationData> affiliationList;
		List<NgUserData> userList;
		long firstSelectedAffiliationId;
		/// <summary>
		/// Affiliation whose users are currently listed; the change handler compares against it so
		/// that reselecting the same affiliation does not refill the user list.
		/// </summary>
		long selectedAffiliationId;

		List<long> selectedUserIdList;
		public NgSelectUserDialog()
		{
			InitializeComponent();

			// データ初期化
			affiliationList = new List<NgAffiliationData>(0);
			userList = new List<NgUserData>(0);
			firstSelectedAffiliationId = 0;
			selectedUserIdList = new List<long>();
			selectedUserIdList.Clear();

			AcceptButton = btnOk;
			CancelButton = btnCancel;
		}

		/// <summary>
		/// Both lists must be non-null and non-empty, otherwise an exception is thrown and the
		/// previously stored lists are kept.
		/// </summary>
		public void Initialize(List<NgAffiliationData> affiliationList, List<NgUserData> userList)
		{
			if (affiliationList == null)
			{
				throw new ArgumentNullException(nameof(affiliationList));
			}

			if (userList == null)
			{
				throw new ArgumentNullException(nameof(userList));
			}

			if (affiliationList.Count == 0)
			{
				throw new ArgumentException(string.Format(NcMessage.GetMessage("NNW-4015"), nameof(affiliationList)));
			}
			if (userList.Count == 0)
			{
				throw new ArgumentException(string.Format(NcMessage.GetMessage("NNW-4015"), nameof(userList)));
			}

			this.affiliationList = affiliationList;
			this.userList = userList;
		}

		public void SetTitle(string title)
		{
			if (!string.IsNullOrEmpty(title))
			{
				this.Text = title;
			}
		}

		public void SetUserListSelectionMode(SelectionMode mode)
		{
			this.listBoxUserName.SelectionMode = mode;
		}

		/// <summary>
		/// Call after Initialize, since only ids present in affiliationList are accepted; an
		/// unknown id is ignored and the stored value stays unchanged (0 by default).
		/// </summary>
		public void SetFirstSelectedAffiliation(long affiliationId)
		{
			foreach (NgAffiliationData affiliation in this.affiliationList)
			{
				if (affiliation.Id == affiliationId)
				{
					this.firstSelectedAffiliationId = affiliationId;
					return;
				}
			}
		}

		public long GetSelectedUserId()
		{
			if (this.selectedUserIdList.Count > 0)
			{
				return this.selectedUserIdList[0];
			}

			// -1 means no user id was stored, as after Cancel or any close without a successful
			// OK.
			return -1;
		}

		public List<long> GetSelectedUserIdList()
		{
			return this.selectedUserIdList;
		}
		#region イベント

		// フォーム表示時
		private void SelectUserDialog_Shown(object sender, EventArgs e)
		{
			// 所属表示
			this.listBoxAffiliation.Items.Clear();
			int index = 0;
			foreach (NgAffiliationData data in this.affiliationList)
			{
				KeyValueItem keyValue = new KeyValueItem(data.Id, data.Name);
				this.listBoxAffiliation.Items.Add(keyValue);
				if (keyValue.LongKey == this.firstSelectedAffiliationId)
				{
					this.listBoxAffiliation.SelectedIndex = index;
				}
				index++;
			}

			// 【未選択】から遷移した場合は選択状態にならないので１つめを選択しておく
			if (this.affiliationList.Count > 0 && this.firstSelectedAffiliationId == 0)
			{
				// With no starting affiliation (id 0) the first entry is used: for affiliations
				// with ids 5 and 7, id 5 at index 0 is selected and its users are shown.
				this.firstSelectedAffiliationId = affiliationList[0].Id;
				this.listBoxAffiliation.SelectedIndex = 0;
			}
			// 以後の制御用に現在選択されている所属IDを格納
			this.selectedAffiliationId = this.firstSelectedAffiliationId;

			ShowUserNameByAffiliationId(this.selectedAffiliationId);

		}

		// 所属の選択が変わった時
		private void listBoxAffiliation_SelectedIndexChanged(object sender, EventArgs e)
		{
			// 選択が変わった時のみ再描画
			if (((KeyValueItem)this.listBoxAffiliation.SelectedItem).LongKey !=
				selectedAffiliationId)
			{
				selectedAffiliationId = ((KeyValueItem)this.listBoxAffiliation.SelectedItem).LongKey;
				ShowUserNameByAffiliationId(selectedAffiliationId);
			}
		}

		// OKボタン
		private void btnOk_Click(object sender, EventArgs e)
		{
			if (this.listBoxUserName.SelectedItems.Count == 0)
			{
				// With nothing selected, focus moves to the affiliation list when the current
				// affiliation has no users, otherwise to the user list, and the dialog stays open.
				if (this.listBoxUserName.Items.Count == 0)
				{
					this.listBoxAffiliation.Focus();
				}
				else
				{
					this.listBoxUserName.Focus();
				}
				return;
			}

			foreach (KeyValueItem item in this.listBoxUserName.SelectedItems)
			{
				this.selectedUserIdList.Add(item.LongKey);
			}

			this.Close();
		}

		// キャンセルボタン
		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.Close(); // Applyを考慮しない単純な終了
		}
		#endregion

		private void ShowUserNameByAffiliationId(long affiliationId)
		{
			this.listBoxUserName.Items.Clear();
			// Suspends redrawing while the matching users are added one by one.
			this.listBoxUserName.BeginUpdate();
			foreach (NgUserData data in this.userList)
			{
				if (data.AffiliationId == affiliationId)
				{
					KeyValueItem keyValue = new KeyValueItem(data.Id, data.Name);
					this.listBoxUserName.Items.Add(keyValue);
				}
			}
			this.listBoxUserName.EndUpdate();
		}
	}
}
