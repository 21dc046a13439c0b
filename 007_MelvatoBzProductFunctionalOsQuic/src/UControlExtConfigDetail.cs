/*
 * Runs the panel that chooses the next boot mode and the one-time action, reading and writing the
 * shared clientData. Three button-style radio buttons pick repair, backup or update, and three
 * check boxes set the one-time action. Load calls InitView(0) and marks the default mode in red;
 * the first visible showing and SetDisplayMessage call InitView(1), which picks the starting radio
 * button. The CheckedChanged handlers then update the explanation label and keep the check boxes
 * consistent, skipping their side effects while controlEnableIgnore is raised. The owning screen
 * calls IsCheckSettingData to write the choices back and hears changes through three delegates.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Melvato.Gui.Part;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// このクラスは、BzClientEx動作設定のクライアント端末再起動時の役割設定部分の操作画面です。
    /// </summary>
    internal class UControlExtConfigDetail : Functional.OsQuickRecovery.BzDlg.UControlBaseReference
    {
        #region デリゲート宣言
        /// <summary>
        /// このデリゲートクラスは、ラジオボタンで取得したクライアントデータを操作画面に通知するデリゲートです。
        /// </summary>
        public delegate void DelegateSelect(BzClientData clientData) ;
        /// <summary>
        /// このデリゲートクラスは、ブートポイントのチェック値を操作画面に通知するデリゲートです。
        /// </summary>
        public delegate void DelegateChkBootPoint(bool isBootPont) ;
        /// <summary>
        /// このデリゲートクラスは、強制修復のチェック値を操作画面に通知するデリゲートです。
        /// </summary>
        public delegate void DelegateChkForceRestore(bool isForceRestore) ;
        #endregion

        #region フィールド
        /// <summary>
        /// ラジオボタン操作時のメッセージ表示を行うかのフラグ。
        /// </summary>
        private int					operationFlg			= 0 ;				// 0:無 1:有
        /// <summary>
        /// 再起動ラジオボタンが押下されたかのフラグ。
        /// trueの時　:　es_rootRadioButtonが押下された
        /// false時　:　es_rootRadioButtonが押下されていない
        /// </summary>
        private bool				startRadioBackupFlg		= false ;
        /// <summary>
        /// Set only through StartRestoreMode and reset to 0 by InitializeData. VisibleCheckBox
        /// compares it with StartMode.Normal: when it is not Normal and the default type is
        /// Repaire, the repair-point box is disabled.
        /// </summary>
        private int					startRestoreMode		= 0 ;
        /// <summary>
        /// Read only on the first InitView(1) when the default type is Backup: if it is true and
        /// Mode is Install, the update radio replaces the backup selection.
        /// </summary>
        private bool				installFlg				= false ;
        /// <summary>
        /// InitView returns at once while this is false. VisibleChanged clears it after its first
        /// InitView(1), so later showings keep the user's selections.
        /// </summary>
        private bool				firsTimeFlg				= true ;			// 初回処理実施か？

        /// <summary>
        /// ラジオボタンで取得したクライアントデータを通知するデリゲート。
        /// </summary>
        private DelegateSelect		delegateSelectRadio		= null ;
        /// <summary>
        /// Invoked at the end of chkBootPoint_CheckedChanged with the box's new state, whether it
        /// was checked or cleared.
        /// </summary>
        private DelegateChkBootPoint	delegateBootPoint	    = null ;
        /// <summary>
        /// Invoked from chkForceRestore_CheckedChanged only inside its checked branch, with the
        /// negated state, so it receives false there.
        /// </summary>
        private DelegateChkForceRestore delegateForceRestore    = null ;
        #endregion

        #region プロパティ
        /// <summary>
        /// 値を保持しているメンバ変数の取得、保持を行います。
        /// </summary>
        public DelegateSelect DelegateSelectRadio {
            // Write-only. btnOption_Click invokes the stored delegate directly, so the owner
            // assigns it before the option dialog can be used.
            set { delegateSelectRadio = value ; }
        }

        /// <summary>
        /// 値を保持しているメンバ変数の取得、保持を行います。
        /// </summary>
        public DelegateChkBootPoint DelegateBootPoint	{ // ブートポイント設定時のデリゲートを設定
            // Write-only. It is called on every user change of chkBootPoint, so it is assigned
            // before that box can be clicked.
            set { delegateBootPoint = value ; }
        }

        /// <summary>
        /// 値を保持しているメンバ変数の取得、保持を行います。
        /// </summary>
        public DelegateChkForceRestore DelegateForceRestore {
            set { delegateForceRestore = value ; }
        }

        /// <summary>
        /// 値を保持しているメンバ変数の取得、保持を行います。
        /// </summary>
        public int StartRestoreMode {
            // Set this after construction, because the constructor's InitializeData call resets
            // the field to 0.
            set { startRestoreMode = value ; }
        }

        /// <summary>
        /// 値を保持しているメンバ変数の取得、保持を行います。
        /// </summary>
        public bool InstallFlg {
            set { installFlg = value ; }
        }
        #endregion

        #region 初期化処理
        /// <summary>
        /// コンストラクタ処理。
        /// </summary>
        public UControlExtConfigDetail()
        {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // Creates the controls and wires every handler. The later state reset touches only
            // fields, so no handler runs during construction.
            InitializeComponent();
            InitializeData();
        }

        /// <summary>
        /// デストラクタ処理。
        /// </summary>
        ~UControlExtConfigDetail()
		{
		}

        /// <summary>
        /// 初期化処理。
        /// </summary>
        protected override void InitializeData()
        {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;

            // 親のInitializeData処理を実行
            base.InitializeData();

            // メンバ変数初期化
            operationFlg  = 0 ;
            userControlType = UI_WHICH_CONTROL.UI_NEXT_ENV;
            // Clearing startRadioBackupFlg and setting firsTimeFlg lets the next InitView(1) apply
            // the first-time selection again. Leaving operationFlg at 0 keeps radio changes from
            // rewriting the label until SetDisplayMessage.
            startRadioBackupFlg = false ;
            startRestoreMode = 0 ;
            firsTimeFlg = true ;
        } 
		
		/// <summary>
		/// 設定データのチェックと標準値取得を行います。親クラスのメソッドをオーバーライドします。
		/// ホスト情報画面クラスから呼び出されます。
		/// </summary>
		/// <returns>問題無い場合はfalse</returns>
		public override bool IsCheckSettingData() {
			NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
			// No validation happens. The selections are written into clientData and false is
			// always returned, which the summary treats as "no problem".
			GetSettingData() ;
            return false;
		}
        #endregion

        #region フォームロード
        /// <summary>
        /// フォームロード時のイベント処理。
        /// </summary>
        private void UControlExtConfigDetail_Load(object sender, EventArgs e)
        {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;

            // With loadIndex 0, only the loaded one-time checks, the backup-default lockdown and
            // VisibleCheckBox take effect. The radio choices guarded by loadIndex == 1 wait for
            // VisibleChanged or SetDisplayMessage.
            InitView( 0 ) ;
            // Runs only here, so the red marking of the default mode is set once per load.
            TypeTextChange();
        }

        /// <summary>
        /// 表示を初期化する処理を行います。
        /// </summary>
        /// <param name="loadIndex">初回ロードフラグ</param>
        private void InitView(int loadIndex)
        {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            if( firsTimeFlg == false ) {
                return ;
            }
            // Applies the saved one-time action first, so the branches below can override or lock
            // those boxes afterwards.
            this.oneTimeChangeFlg( clientData.Information.OneTimeAction, clientData.Information.RepairTypeDefault );

            // 自動起動モードの時
            if( clientData.Information.RepairTypeDefault == (int)BzClientData.InformationData.UpdateType.Backup ) {
                // 無効モードにする
                if( clientData.Information.RepairType == (int)BzClientData.InformationData.UpdateType.Backup ) {
                    // This runs for either loadIndex, so even InitView(0) selects backup when the
                    // current type is already Backup.
                    radioBackup.Checked = true ;
                }
                // 初回の時に現在のモードの設定を行う
                if( loadIndex == 1 ) {
                    // Makes the install override run only once. Example: with installFlg true and
                    // Mode Install, radioUpdate replaces the backup selection made just above.
                    if( startRadioBackupFlg != true ) {
                        if( installFlg && clientData.Information.Mode == (int)BzClientData.InformationData.FireType.Install ) {
                            radioUpdate.Checked = true ;
                        }
                        startRadioBackupFlg = true ;
                    }
                }
                // 前回実行時のモードによって更新モードの使用を判定
                switch( clientData.Information.PrevRepairType ) {
                    case (int)BzClientData.InformationData.UpdateType.Repaire:
                        // A previous type of Repaire disables the update radio in backup-default
                        // mode. Nothing, Backup, Unsettled and any other value leave its Enabled
                        // state unchanged.
                        radioUpdate.Enabled = false ;
                        break ;
                    case (int)BzClientData.InformationData.UpdateType.Nothing:
                        break ;
                    case (int)BzClientData.InformationData.UpdateType.Backup:
                        break ;
                    case (int)BzClientData.InformationData.UpdateType.Unsettled:
                        break ;
                    default:
                        break ;
                }

                // 自動起動モードのチェックボックス切り替えを行う
                this.controlEnableIgnore = true ;
                // Both one-time boxes are cleared and locked while controlEnableIgnore is raised,
                // so their handlers neither rewrite the label nor clear each other. The return
                // skips VisibleCheckBox, so the box visibility is not recalculated in this mode.
                chkRepairPoint.Checked = false ;
                chkRepairPoint.Enabled = false ;
                chkForceRestore.Checked = false ;
                chkForceRestore.Enabled = false ;
                this.controlEnableIgnore = false ;
                return ;
            }
            else if( clientData.Information.Mode != (int)BzClientData.InformationData.FireType.Install ) {
                // 初回の時に現在のモードの設定を行う
                if( loadIndex == 1 ) {
                    // For a non-install mode the starting radio follows RepairType. Backup selects
                    // radioBackup; any other value, Unsettled included, selects radioRepair.
                    if( clientData.Information.RepairType == (int)BzClientData.InformationData.UpdateType.Backup ) {
                        radioBackup.Checked = true ;
                    }
                    else {
                        radioRepair.Checked = true ;
                    }
                    // controlEnableIgnore is not raised here. If a saved repair-point action was
                    // checked, clearing it runs chkRepairPoint_CheckedChanged, which sets the
                    // label to BZD-0004.
                    chkRepairPoint.Checked = false ;
                    if( clientData.Information.RepairTypeDefault == (int)BzClientData.InformationData.UpdateType.Repaire ) {
                        // With a Repaire default, the repair-point box stays cleared and cannot be
                        // changed.
                        chkRepairPoint.Enabled = false ;
                    }
                }
            }
            else {
                if( loadIndex == 1 ) {
                    // Install mode always starts on the update radio at the first visible load.
                    radioUpdate.Checked = true ;
                }
            }
            // Reached for the non-install and install branches only; the backup-default branch has
            // already returned.
            VisibleCheckBox() ;
        }

        /// <summary>
        /// 次回起動設定の各ラジオボタン値をためたリストを返します。
        /// </summary>
        /// <returns>次回起動設定の各ラジオボタン値をためたリスト</returns>
        public System.Collections.Generic.List< bool > GetNextMode() {
            // The order is fixed as repair, backup, update. Example: with update selected the list
            // is {false, false, true}.
            return new System.Collections.Generic.List< bool >() { radioRepair.Checked, radioBackup.Checked, radioUpdate.Checked } ;
        }
        #endregion

        #region private処理
        /// <summary>
        /// 次回起動時に特別な設定がしてある場合にそのチェックを入れるように処理を行います。
        /// </summary>
        /// <param name="oneTime">次回起動フラグ</param>
        /// <param name="typeDefault">既定の動作モード</param>
        private void oneTimeChangeFlg( int oneTime, int typeDefault )
        {
		    NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // Raised so that setting the boxes from saved data does not trigger the mutual
            // clearing in their handlers.
            this.controlEnableIgnore = true ;
	        switch( oneTime ) 
            {
                // Values other than the three cases leave both boxes as they are.
                case (int)BzClientData.InformationData.OneTime.Nothing:
                    chkRepairPoint.Checked = false ;
                    chkForceRestore.Checked = false ;
                    break;
                case (int)BzClientData.InformationData.OneTime.RepairPoint:
                    chkRepairPoint.Checked = true ;
                    break;
                case (int)BzClientData.InformationData.OneTime.ForceRestore:
                    chkForceRestore.Checked = true ;
                    // Example: a saved ForceRestore with a Repaire default and Mode Nomal leaves
                    // the box checked and locked, so the user cannot cancel it here.
                    if( typeDefault == (int)BzClientData.InformationData.UpdateType.Repaire && this.clientData.Information.Mode == (int)BzClientData.InformationData.FireType.Nomal ) {
                        this.chkForceRestore.Enabled = false ;
                    }
                    break;
            }
            this.controlEnableIgnore = false ;
        }

        /// <summary>
        /// 設定値をBzClientDataに再設定します。
        /// </summary>
        private void GetSettingData() {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // クライアントデータに値を再代入
            // この処理は値が無事であることが確実な場所で行う

            if( radioBackup.Checked ) {
                if( clientData.Information.RepairTypeDefault == (int)BzClientData.InformationData.UpdateType.Backup ) {
                    // The previous type is saved only under a Backup default. Otherwise switching
                    // to backup keeps the older PrevRepairType.
                    if( clientData.Information.RepairType != (int)BzClientData.InformationData.UpdateType.Backup ) {
                        // 自動起動モードで利用している場合は、前回の実行時の値を保存
                        clientData.Information.PrevRepairType           = clientData.Information.RepairType ;
                    }
                }
                if( clientData.Information.RepairType != (int)BzClientData.InformationData.UpdateType.Backup ) {
                    clientData.Information.RepairType = (int)BzClientData.InformationData.UpdateType.Backup ;
                }
            }
            else {
                if( clientData.Information.RepairType != (int)BzClientData.InformationData.UpdateType.Backup ) {
                    // 前回の実行時の値を保存
                    clientData.Information.PrevRepairType       = clientData.Information.RepairType ;
                }
                else {
                    // Leaving backup restores the remembered type, which undoes the swap made when
                    // backup was chosen.
                    clientData.Information.RepairType           = clientData.Information.PrevRepairType ;
                }
            }


            // This holds the effective type for the one-time checks. When update is selected while
            // RepairType is still Backup, PrevRepairType is used instead.
            int prevRepairType = clientData.Information.RepairType ;
            if( radioUpdate.Checked && prevRepairType == (int)BzClientData.InformationData.UpdateType.Backup ) {
                prevRepairType = clientData.Information.PrevRepairType ;
            }
            // 最初にワンタイムのアクションを初期化
            clientData.Information.OneTimeAction = (int)BzClientData.InformationData.OneTime.Nothing ;
            // For Unsettled the repair-point box is ignored, and a checked boot-point box sets
            // MEPoint to QuickPoint. A cleared box leaves MEPoint as it was.
            if( prevRepairType == (int)BzClientData.InformationData.UpdateType.Unsettled ) {
                if( chkBootPoint.Checked ) {
                    // クイック起動ポイントのイネーブル;
                    clientData.MultiEnv.MEPoint = (int)BzClientData.MultiEnvEnalbleData.Point.QuickPoint ;
                }
            }
            else {
                if( chkRepairPoint.Checked ) {
                    clientData.Information.OneTimeAction = (int)BzClientData.InformationData.OneTime.RepairPoint ;
                }
            }
            if( chkForceRestore.Checked ) {
                clientData.Information.OneTimeAction = (int)BzClientData.InformationData.OneTime.ForceRestore ;
            }
            if( prevRepairType == (int)BzClientData.InformationData.UpdateType.Unsettled ) {
                // For Unsettled, all multi-boot data is removed after the one-time action is
                // decided.
                clientData.MultiBoot.Del_MB_MultiBootDataAll();
            }
        }

        /// <summary>
        /// 修復オプションページを選択したときの処理を行います。
        /// </summary>
        private void btnOption_Click(object sender, EventArgs e)
        {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            FormExtRepairOption frm = new FormExtRepairOption() ;
            // 選択中のモード番号 0:修復 1:修復無効 2:更新
            int selectType ;
            // The numbering follows the dialog's codes. Update is the fallback, so it is also used
            // when no radio is checked.
            if( radioRepair.Checked ) {
                selectType = 0 ;
            }
            else if( radioBackup.Checked ) {
                selectType = 1 ;
            }
            else {
                selectType = 2 ;
            }
            frm.SetBzClientData( clientData ) ;
            frm.SelectType = selectType ;
            // On OK, clientData is replaced by the object the dialog returns; on any other result
            // the current object stays.
            if( frm.ShowDialog() == DialogResult.OK ) {
                // OKボタンの場合は、修復オプションの値を取得する。
                 clientData = frm.GetBzClientData() ;
            }
            // データを解放
            frm.Dispose() ;
            // 更新モードの選択可否を更新します。
            EnableRepairTypeUpdate();
            // Runs after the dialog whether or not it was accepted, and only after
            // EnableRepairTypeUpdate has applied the possibly changed RepairType, so the owner
            // always gets the current clientData instance.
            delegateSelectRadio( clientData ) ;
        }

        /// <summary>
        /// 表示するコントロールをチェックします。
        /// 次回起動時の設定の修復ポイント、ブートポイント、強制修復の表示と有効状態を設定します。
        /// </summary>
        private void VisibleCheckBox() {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // With Unsettled, the boot-point box takes the repair-point box's place. It is locked
            // when m_ChkPoint.EnableFlg is false, and force restore is checked silently unless the
            // mode is Install or the default is Backup.
            if( clientData.Information.RepairType == (int)BzClientData.InformationData.UpdateType.Unsettled ) {
                this.chkRepairPoint.Visible = false ;
                this.chkBootPoint.Visible   = true ;
                if( this.meEnable.m_ChkPoint.EnableFlg == false ) {
                    this.chkBootPoint.Enabled = false ;
                }
                if( clientData.Information.Mode != (int)BzClientData.InformationData.FireType.Install && 
                    clientData.Information.RepairTypeDefault != (int)BzClientData.InformationData.UpdateType.Backup ) {
                    this.controlEnableIgnore = true ;
                    this.chkForceRestore.Checked = true ;
                    this.controlEnableIgnore = false ;
                }
            }
            else {
                // A previous type of Unsettled shows the boot-point box and returns early, so the
                // repair-point enable rules below are skipped.
                if( clientData.Information.PrevRepairType == (int)BzClientData.InformationData.UpdateType.Unsettled ) {
                    this.chkRepairPoint.Visible = false ;
                    this.chkBootPoint.Visible   = true ;
                    return ;
                }
                this.chkRepairPoint.Visible = true ;
                this.chkBootPoint.Visible = false ;
                int typeDefault = clientData.Information.RepairTypeDefault ; 
                // Example: a non-Normal startRestoreMode with a Repaire default, or any Backup
                // default, disables the repair-point box. A Normal start with a Repaire default
                // leaves it enabled.
                if( ( startRestoreMode != (int)BzClientData.InformationData.StartMode.Normal && typeDefault == (int)BzClientData.InformationData.UpdateType.Repaire ) ||
                      typeDefault == (int)BzClientData.InformationData.UpdateType.Backup ) {
                    this.chkRepairPoint.Enabled = false ;
                }
            }
        }
        #endregion

        #region ラジオボタン
        /// <summary>
        /// ラジオボタンクラスのCheckedChangedイベント処理。
        /// 修復ポイントモードに変更したときの処理を行います。
        /// </summary>
        private void radioRepair_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // Stays 0 until SetDisplayMessage, so selections made while loading do not change the
            // label. The Checked test is needed because the radio being cleared also raises
            // CheckedChanged.
            if( operationFlg == 0 ){
                return ;
            }
            if( radioRepair.Checked ) {
                labelSelectMode.Text = NcMessage.GetMessage("BZD-0001");
            }
        }

        /// <summary>
        /// ラジオボタンクラスのCheckedChangedイベント処理。
        /// バックアップモードに変更したときの処理を行います。
        /// </summary>
        private void radioBackup_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            if( operationFlg == 0 ){
                return ;
            }
            if( radioBackup.Checked ) {
                labelSelectMode.Text = NcMessage.GetMessage("BZD-0003");
            }
        }

        /// <summary>
        /// ラジオボタンクラスのCheckedChangedイベント処理。
        /// 更新モードに変更したときの処理を行います。
        /// </summary>
        private void radioUpdate_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            if( operationFlg == 0 ){
                return ;
            }
            if( radioUpdate.Checked ) {
                labelSelectMode.Text = NcMessage.GetMessage("BZD-0002");
            }
        }
        /// <summary>
        /// メッセージ設定を行います。親クラスのメソッドをオーバーライドします。
        /// </summary>
        public override void SetDisplayMessage() {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // Turns messages on before InitView(1), so a radio selected there updates the label.
            // Once firsTimeFlg is false, InitView does nothing.
            operationFlg = 1 ;
            InitView( 1 ) ;
        }
        #endregion

        #region チェックボックス
        /// <summary>
        /// フォームのVisibleの表示非表示が切り替わった場合のイベント処理。
        /// </summary>
        private void UControlExtConfigDetail_VisibleChanged(object sender, EventArgs e)
        {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // Hiding the panel does nothing. Each showing calls InitView(1), but only the first
            // does work, because the flag is cleared right after it.
            if( this.Visible == true ){
                InitView( 1 ) ;
                if( firsTimeFlg == true ){
                    firsTimeFlg = false ;
                }
            }
        }

        /// <summary>
        /// クイック起動ポイントの設定チェックボックス値が変更された場合のイベント処理。
        /// </summary>
        private void chkBootPoint_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // Raised during programmatic changes, so only user-driven changes reach the label, the
            // meEnable controls and the delegate.
            if( controlEnableIgnore == true ){
                return ;
            }
            this.labelSelectMode.Text = NcMessage.GetMessage("BZD-0005");
            if( chkBootPoint.Checked == true ){
                // Checking boot point forces force restore on and locks it. The flag stops that
                // handler's checked branch from clearing boot point again, which would undo the
                // user's click.
                this.controlEnableIgnore = true ;
                chkForceRestore.Checked = true ;
                this.chkForceRestore.Enabled = false ;
                this.controlEnableIgnore = false ;
                this.meEnable.m_ListEnv.SetEnableFlg( false );
                this.meEnable.m_BtnAdd.SetEnableFlg( false );
                this.meEnable.m_BtnChg.SetEnableFlg( false );
                this.meEnable.m_BtnDel.SetEnableFlg( false );
                this.meEnable.m_BtnUndo.SetEnableFlg( false );
                this.meEnable.m_ChkSave.SetEnableFlg( false );
            }
            else {
                // Clearing boot point unlocks force restore but keeps its checked state, and
                // re-enables every meEnable control disabled above.
                this.controlEnableIgnore = true ;
                this.chkForceRestore.Enabled = true ;
                this.controlEnableIgnore = false ;
                this.meEnable.m_ListEnv.SetEnableFlg( true );
                this.meEnable.m_BtnAdd.SetEnableFlg( true );
                this.meEnable.m_BtnChg.SetEnableFlg( true );
                this.meEnable.m_BtnDel.SetEnableFlg( true );
                this.meEnable.m_BtnUndo.SetEnableFlg( true );
                this.meEnable.m_ChkSave.SetEnableFlg( true );
            }
            this.delegateBootPoint( this.chkBootPoint.Checked ) ;
        }

        /// <summary>
        /// 次回起動時の設定の強制修復値が変更された場合のイベント処理。
        /// </summary>
        private void chkForceRestore_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // The label depends on the type: BZD-0006 for any type other than Unsettled, BZD-0007
            // for Unsettled. Clearing the box changes only the label.
            if( this.controlEnableIgnore == false ){
                if( clientData.Information.RepairType != (int)BzClientData.InformationData.UpdateType.Unsettled ) {
                    this.labelSelectMode.Text = NcMessage.GetMessage( "BZD-0006" ) ;
                }
                else {
                    this.labelSelectMode.Text = NcMessage.GetMessage( "BZD-0007" ) ;
                }
                if( chkForceRestore.Checked == true ){
                    this.meEnable.m_ListEnv.SetEnableFlg( true );
                    // Repair point and force restore exclude each other. The repair-point box is
                    // cleared silently, but only while it is visible and enabled.
                    if( this.chkRepairPoint.Visible == true && this.chkRepairPoint.Enabled == true ) {
                        this.controlEnableIgnore = true ;
                        chkRepairPoint.Checked = false ;
                        this.controlEnableIgnore = false ;
                    }
                    if( chkBootPoint.Visible ==  true ) {
                        // Not silenced, so if boot point was checked its handler runs, re-enables
                        // the meEnable controls and reports false through delegateBootPoint before
                        // delegateForceRestore is called.
                        chkBootPoint.Checked = false ;
                        this.delegateForceRestore( !this.chkForceRestore.Checked ) ;
                    }
                }
            }
        }

        /// <summary>
        /// 修復ポイントの設定が変更された場合のイベント処理。
        /// </summary>
        private void chkRepairPoint_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            if( this.controlEnableIgnore == false ){
                this.labelSelectMode.Text = NcMessage.GetMessage( "BZD-0004" ) ;
                // Applies the reverse of the exclusion: checking repair point silently clears
                // force restore. Clearing it only sets the label.
                if( chkRepairPoint.Checked == true ) {
                    this.controlEnableIgnore = true ;
                    this.chkForceRestore.Checked = false ;
                    this.controlEnableIgnore = false ;
                }
            }
        }

        /// <summary>
        /// 現在の動作モードに応じて次回起動設定の更新モードの選択可否を設定します。
        /// </summary>
        private void EnableRepairTypeUpdate() {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // With Repaire under a Backup default, update is disabled and a selected update moves
            // to repair. With Repaire under another default, update keeps its current Enabled
            // state.
            if( clientData.Information.RepairType == (int)BzClientData.InformationData.UpdateType.Repaire ) {
                // 自動起動モードの時は、更新モードを選択不可にする
                if( clientData.Information.RepairTypeDefault == (int)BzClientData.InformationData.UpdateType.Backup ) {
                    radioUpdate.Enabled = false ;
                    if( radioUpdate.Checked ) {
                        radioRepair.Checked = true ;
                    }
                }
                return ;
            }
            // バックアップになっている場合は変更しない
            if( clientData.Information.RepairType == (int)BzClientData.InformationData.UpdateType.Backup ) {
                // Backup leaves the update radio as it is. Any other type, such as Nothing or
                // Unsettled, enables it below.
                return ;
            }
            radioUpdate.Enabled = true ;
        }
        #endregion

        #region 他クラスから呼ばれるメソッド
        /// <summary>
        /// ソリューションにクイック起動ポイント追加された場合のフォーム項目変更を行います。
        /// </summary>
        /// <param name="clickUndoFlg">クイック起動ポイントの元に戻す操作フラグ true : ソリューションにクイック起動ポイントが追加された場合の処理を行う。 false : bootになっていない場合の処理を行う</param>
        public void UpdateDisplay( bool clickUndoFlg ) {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // Syncs the boot-point box with m_ChkPoint first. A true flag then locks force restore
            // without changing whether it is checked.
            OnMEEnable();
            if( clickUndoFlg ) {
                // 無効モードは、絶対に強制修復ができない状態を作るための処理
                this.chkForceRestore.Enabled = false ;
            }
        }

        /// <summary>
        /// 強制修復の入力フォームに値を入れる処理を行います。
        /// </summary>
        /// <param name="isPoint">修復ポイント作成フラグ。true : 行う false : 行わない</param>
        public void UpdateChkForceRestore( bool isPoint ) {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // Clears force restore silently, so the exclusion logic and delegateForceRestore are
            // not triggered.
            this.controlEnableIgnore = true ;
            this.chkForceRestore.Checked = false ;
            this.controlEnableIgnore = false ;
        }
        #endregion

        #region 内部処理
        /// <summary>
        /// 起動モードのチェックにより対象ラジオボタンの色文字を変更する処理を行います。
        /// </summary>
        private void TypeTextChange() {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
		    // Marks the default mode in the same order of priority as InitView: a Backup default
		    // wins, then Install mode, then repair. The chosen radio gets a bold 9-point font and
		    // red text.
		    if ( clientData.Information.RepairTypeDefault == (int)BzClientData.InformationData.UpdateType.Backup ) {
                radioBackup.Font = new Font( "MS UI Gothic" , 9 , FontStyle.Bold ) ;
                radioBackup.ForeColor = System.Drawing.Color.Red;
            } 
            else if( clientData.Information.Mode == (int)BzClientData.InformationData.FireType.Install ) {
                radioUpdate.Font = new Font( "MS UI Gothic" , 9 , FontStyle.Bold ) ;
                radioUpdate.ForeColor = System.Drawing.Color.Red;
            } 
            else {
                radioRepair.Font = new Font( "MS UI Gothic" , 9 , FontStyle.Bold ) ;
                radioRepair.ForeColor = System.Drawing.Color.Red;
            }
        }

        /// <summary>
        /// クイック起動ポイントの設定を初期化する処理を行います。
        /// </summary>
        private void OnMEEnable() {
            NcLogger.Trace( MethodInfo.GetCurrentMethod() ) ;
            // If the boot-point box was checked, clearing it runs its handler, which re-enables
            // the meEnable controls and reports false. When EnableFlg is true, only Enabled
            // changes and the checked state is kept.
            if( this.meEnable.m_ChkPoint.EnableFlg == false ) {
                this.chkBootPoint.Checked = false ;
                this.chkBootPoint.Enabled = false ;
            }
            else {
                this.chkBootPoint.Enabled = true ;
            }
        }
        #endregion

        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        /// Owns the ImageList, which Dispose releases; child controls are disposed by base.Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Melvato.Gui.Part.NgGroupBox grpNextEnv;
        private Melvato.Gui.Part.NgCheckBox chkBootPoint;
        private Melvato.Gui.Part.NgCheckBox chkForceRestore;
        private Melvato.Gui.Part.NgCheckBox chkRepairPoint;
        private Melvato.Gui.Part.NgGroupBox grpNextType;
        private Melvato.Gui.Part.NgRadioButton radioBackup;
        private Melvato.Gui.Part.NgRadioButton radioUpdate;
        private Melvato.Gui.Part.NgRadioButton radioRepair;
        private System.Windows.Forms.ImageList imageButton;
        private Melvato.Gui.Part.NgButton btnOption;
        private Melvato.Gui.Part.NgLabel labelSelectMode;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UControlExtConfigDetail));
            this.grpNextEnv = new Melvato.Gui.Part.NgGroupBox();
            this.chkBootPoint = new Melvato.Gui.Part.NgCheckBox();
            this.chkForceRestore = new Melvato.Gui.Part.NgCheckBox();
            this.chkRepairPoint = new Melvato.Gui.Part.NgCheckBox();
            this.grpNextType = new Melvato.Gui.Part.NgGroupBox();
            this.labelSelectMode = new Melvato.Gui.Part.NgLabel();
            this.radioBackup = new Melvato.Gui.Part.NgRadioButton();
            this.radioUpdate = new Melvato.Gui.Part.NgRadioButton();
            this.imageButton = new System.Windows.Forms.ImageList(this.components);
            this.radioRepair = new Melvato.Gui.Part.NgRadioButton();
            this.btnOption = new Melvato.Gui.Part.NgButton();
            this.grpNextEnv.SuspendLayout();
            this.grpNextType.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpNextEnv
            // 
            this.grpNextEnv.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpNextEnv.Controls.Add(this.chkBootPoint);
            this.grpNextEnv.Controls.Add(this.chkForceRestore);
            this.grpNextEnv.Controls.Add(this.chkRepairPoint);
            this.grpNextEnv.Location = new System.Drawing.Point(472, 0);
            this.grpNextEnv.Name = "grpNextEnv";
            this.grpNextEnv.Size = new System.Drawing.Size(120, 80);
            this.grpNextEnv.TabIndex = 1;
            this.grpNextEnv.TabStop = false;
            this.grpNextEnv.Text = "次回起動時の設定";
            // 
            // chkBootPoint
            // 
            this.chkBootPoint.Location = new System.Drawing.Point(16, 16);
            this.chkBootPoint.Name = "chkBootPoint";
            this.chkBootPoint.Size = new System.Drawing.Size(88, 32);
            this.chkBootPoint.TabIndex = 0;
            this.chkBootPoint.Text = "起動ポイント\r\nの設定(&B)";
            this.chkBootPoint.UseVisualStyleBackColor = true;
            this.chkBootPoint.Visible = false;
            this.chkBootPoint.CheckedChanged += new System.EventHandler(this.chkBootPoint_CheckedChanged);
            // 
            // chkForceRestore
            // 
            this.chkForceRestore.AutoSize = true;
            this.chkForceRestore.Location = new System.Drawing.Point(16, 56);
            this.chkForceRestore.Name = "chkForceRestore";
            this.chkForceRestore.Size = new System.Drawing.Size(87, 16);
            this.chkForceRestore.TabIndex = 1;
            this.chkForceRestore.Text = "強制修復(&F)";
            this.chkForceRestore.UseVisualStyleBackColor = true;
            this.chkForceRestore.CheckedChanged += new System.EventHandler(this.chkForceRestore_CheckedChanged);
            // 
            // chkRepairPoint
            // 
            this.chkRepairPoint.Location = new System.Drawing.Point(16, 16);
            this.chkRepairPoint.Name = "chkRepairPoint";
            this.chkRepairPoint.Size = new System.Drawing.Size(88, 32);
            this.chkRepairPoint.TabIndex = 0;
            this.chkRepairPoint.Text = "修復ポイント\r\nの設定(&P)";
            this.chkRepairPoint.UseVisualStyleBackColor = true;
            this.chkRepairPoint.CheckedChanged += new System.EventHandler(this.chkRepairPoint_CheckedChanged);
            // 
            // grpNextType
            // 
            this.grpNextType.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpNextType.Controls.Add(this.labelSelectMode);
            this.grpNextType.Controls.Add(this.radioBackup);
            this.grpNextType.Controls.Add(this.radioUpdate);
            this.grpNextType.Controls.Add(this.radioRepair);
            this.grpNextType.Location = new System.Drawing.Point(0, 0);
            this.grpNextType.Name = "grpNextType";
            this.grpNextType.Size = new System.Drawing.Size(464, 160);
            this.grpNextType.TabIndex = 0;
            this.grpNextType.TabStop = false;
            this.grpNextType.Text = "次回起動時の動作モード";
            // 
            // labelSelectMode
            // 
            this.labelSelectMode.Location = new System.Drawing.Point(8, 88);
            this.labelSelectMode.Name = "labelSelectMode";
            this.labelSelectMode.Size = new System.Drawing.Size(448, 64);
            this.labelSelectMode.TabIndex = 3;
            this.labelSelectMode.Text = "【修復無効モード】\r\n修復無効モードでは、瞬間復元機能を無効にし、修復対象に指定した領域に変更を行うためのモードです。ソフトウェアの追加などをするときに使用します。このモードは更新モードとは異なり、変更した内容を強制修復することはできません。";
            // 
            // radioBackup
            // 
            this.radioBackup.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioBackup.Image = ((System.Drawing.Image)(resources.GetObject("radioBackup.Image")));
            this.radioBackup.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.radioBackup.Location = new System.Drawing.Point(160, 16);
            this.radioBackup.Name = "radioBackup";
            this.radioBackup.Size = new System.Drawing.Size(144, 64);
            this.radioBackup.TabIndex = 1;
            this.radioBackup.Text = "\r\n\r\n\r\n\u3000\u3000修復無効モード(&I)\u3000\u3000";
            this.radioBackup.UseVisualStyleBackColor = true;
            this.radioBackup.CheckedChanged += new System.EventHandler(this.radioBackup_CheckedChanged);
            // 
            // radioUpdate
            // 
            this.radioUpdate.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioUpdate.Image = ((System.Drawing.Image)(resources.GetObject("radioUpdate.Image")));
            this.radioUpdate.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.radioUpdate.Location = new System.Drawing.Point(312, 16);
            this.radioUpdate.Name = "radioUpdate";
            this.radioUpdate.Size = new System.Drawing.Size(144, 64);
            this.radioUpdate.TabIndex = 2;
            this.radioUpdate.Text = "\r\n\r\n\r\n\u3000\u3000   更新モード(&U)  \u3000\u3000";
            this.radioUpdate.UseVisualStyleBackColor = true;
            this.radioUpdate.CheckedChanged += new System.EventHandler(this.radioUpdate_CheckedChanged);
            // 
            // imageButton
            // 
            this.imageButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageButton.ImageStream")));
            this.imageButton.TransparentColor = System.Drawing.Color.Transparent;
            this.imageButton.Images.SetKeyName(0, "Radio_Repair.ico");
            this.imageButton.Images.SetKeyName(1, "Radio_Backup.ico");
            this.imageButton.Images.SetKeyName(2, "Radio_Update.ico");
            // 
            // radioRepair
            // 
            this.radioRepair.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioRepair.Image = ((System.Drawing.Image)(resources.GetObject("radioRepair.Image")));
            this.radioRepair.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.radioRepair.Location = new System.Drawing.Point(8, 16);
            this.radioRepair.Name = "radioRepair";
            this.radioRepair.Size = new System.Drawing.Size(144, 64);
            this.radioRepair.TabIndex = 0;
            this.radioRepair.Text = "\r\n\r\n\r\n\u3000\u3000 \u3000修復モード(&R) \u3000 \u3000";
            this.radioRepair.UseVisualStyleBackColor = true;
            this.radioRepair.CheckedChanged += new System.EventHandler(this.radioRepair_CheckedChanged);
            // 
            // btnOption
            // 
            this.btnOption.Location = new System.Drawing.Point(472, 88);
            this.btnOption.Name = "btnOption";
            this.btnOption.Size = new System.Drawing.Size(118, 24);
            this.btnOption.TabIndex = 2;
            this.btnOption.Text = "修復オプション(&E)...";
            this.btnOption.UseVisualStyleBackColor = true;
            this.btnOption.Click += new System.EventHandler(this.btnOption_Click);
            // 
            // UControlExtConfigDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnOption);
            this.Controls.Add(this.grpNextEnv);
            this.Controls.Add(this.grpNextType);
            this.Name = "UControlExtConfigDetail";
            this.Size = new System.Drawing.Size(592, 160);
            this.Load += new System.EventHandler(this.UControlExtConfigDetail_Load);
            this.VisibleChanged += new System.EventHandler(this.UControlExtConfigDetail_VisibleChanged);
            this.grpNextEnv.ResumeLayout(false);
            this.grpNextEnv.PerformLayout();
            this.grpNextType.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
