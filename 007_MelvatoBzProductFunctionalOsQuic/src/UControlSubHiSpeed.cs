using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// ハイスピードモード (BzClientData.DriverHighspeed) 設定用のユーザーコントロールクラスです。
    /// </summary>
    internal class UControlSubHiSpeed : UControlBase
    {
        private CheckBox chkEnablePrecreate;
        private NumericUpDown nupMaxSize;
        private NumericUpDown nupWatchTime;
        private NumericUpDown nupStartTime;
        private NumericUpDown nupWorkDeleteTime;
        private NumericUpDown nupSkfilCacheSize;

        public UControlSubHiSpeed()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "UControlSubHiSpeed");
            this.InitializeComponent();
            InitializeData();
        }

        protected override void InitializeData()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitializeData");
            base.InitializeData();
            this.userControlType = UCONTROL_BZ_HISPEED;
        }

        /// <summary>
        /// クライアント設定情報をセットして表示する
        /// </summary>
        public override void SetBzClientData(BzClientData fromData)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "SetBzClientData");
            base.SetBzClientData(fromData);
            BzClientData_DriverHighspeed hs = this.clientData.DriverHighspeed;
            this.chkEnablePrecreate.Checked = hs.HsdEnablePrecreate != 0;
            SetValue(this.nupMaxSize, hs.HsdMaxSize);
            SetValue(this.nupWatchTime, hs.HsdWatchTime);
            SetValue(this.nupStartTime, hs.HsdStartTime);
            SetValue(this.nupWorkDeleteTime, hs.HsdWorkDeleteTime);
            SetValue(this.nupSkfilCacheSize, hs.HsdSkfilCacheSize);
        }

        /// <summary>
        /// 入力値をクライアント設定情報に反映する
        /// </summary>
        public override bool GetSettingData()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetSettingData");
            BzClientData_DriverHighspeed hs = this.clientData.DriverHighspeed;
            hs.HsdEnablePrecreate = this.chkEnablePrecreate.Checked ? 1 : 0;
            hs.HsdMaxSize = (int)this.nupMaxSize.Value;
            hs.HsdWatchTime = (int)this.nupWatchTime.Value;
            hs.HsdStartTime = (int)this.nupStartTime.Value;
            hs.HsdWorkDeleteTime = (int)this.nupWorkDeleteTime.Value;
            hs.HsdSkfilCacheSize = (int)this.nupSkfilCacheSize.Value;
            return true;
        }

        private static void SetValue(NumericUpDown nup, int value)
        {
            nup.Value = Math.Max(nup.Minimum, Math.Min(nup.Maximum, value));
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.chkEnablePrecreate = new CheckBox { Text = "Precreate", Location = new Point(16, 16), AutoSize = true };
            this.Controls.Add(this.chkEnablePrecreate);
            string[] labels = { "Max size", "Watch time", "Start time", "Work delete time", "Cache size" };
            NumericUpDown[] nups = new NumericUpDown[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                this.Controls.Add(new Label { Text = labels[i], Location = new Point(16, 50 + i * 30), AutoSize = true });
                nups[i] = new NumericUpDown { Location = new Point(180, 48 + i * 30), Width = 100, Minimum = 0, Maximum = int.MaxValue };
                this.Controls.Add(nups[i]);
            }
            this.nupMaxSize = nups[0];
            this.nupWatchTime = nups[1];
            this.nupStartTime = nups[2];
            this.nupWorkDeleteTime = nups[3];
            this.nupSkfilCacheSize = nups[4];
            this.Name = "UControlSubHiSpeed";
            this.Size = new Size(480, 220);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
