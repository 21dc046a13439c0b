namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    /// <summary>
    /// Bzクライアント電源ポリシークラス(BzClientDataクラスのメンバ変数用の型)
    /// </summary>
    [System.Serializable]
    public class BzClientData_PowerPolicy : System.ICloneable
    {
        /// <summary>
        /// ポリシー名称
        /// </summary>
        protected string name;

        /// <summary>
        /// AC 電源接続中のディスプレイの電源を切るまでの待機時間(単位:分) (0固定)
        /// </summary>
        protected uint monitorAC;

        /// <summary>
        /// バッテリ駆動中のディスプレイの電源を切るまでの待機時間(単位:分) (0固定)
        /// </summary>
        protected uint monitorDC;

        /// <summary>
        /// AC 電源接続中ハードディスクの電源を切るまでの待機時間(単位:分) (0固定)
        /// </summary>
        protected uint hddPowAC;

        /// <summary>
        /// バッテリ駆動中ハードディスクの電源を切るまでの待機時間(単位:分) (0固定)
        /// </summary>
        protected uint hddPowDC;

        /// <summary>
        /// AC 電源接続中のｽﾘｰﾌﾟまたは休止状態に移行するまでの待機時間(単位:分) (0固定)
        /// </summary>
        protected uint suspendAC;

        /// <summary>
        /// バッテリ駆動中のｽﾘｰﾌﾟまたは休止状態に移行するまでの待機時間(単位:分)
        /// AgentではSuspendACを使用するため、その値を使用すること。DCは無視
        /// </summary>
        protected uint suspendDC;

        /// <summary>
        /// バッテリ駆動中および AC 電源接続中にパワーボタンが押されたときに実行する処理 (0固定)
        /// </summary>
        protected uint suspendMode;

        /// <summary>
        /// ポリシー適用時刻(0-1440(分))
        /// </summary>
        protected uint applyTime;

        /// <summary>
        /// 節電指示受付けと電力ピークシフト機能の利用可否
        /// </summary>
        protected uint enablePeakShift;

        /// <summary>
        /// バッテリ駆動の有効無効
        /// </summary>
        protected uint enableBatteryDriven;

        /// <summary>
        /// ポリシー適用終了時刻(0-1440(分))
        /// ポリシー適用時間は applyTime ～（peakShiftEndTime-1min）
        /// </summary>
        protected uint peakShiftEndTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="BzClientData_PowerPolicy"/> class.
        /// </summary>
        public BzClientData_PowerPolicy()
        {
            // Timeout fields default to 0, while suspendMode and enableBatteryDriven default to 1.
            this.name = string.Empty;
            this.monitorAC = 0;
            this.monitorDC = 0;
            this.hddPowAC = 0;
            this.hddPowDC = 0;
            this.suspendAC = 0;
            this.suspendDC = 0;
            this.suspendMode = 1;
            // uint.MaxValue lies outside the 0 to 1440 minute range and marks a time as not set.
            this.applyTime = uint.MaxValue;
            this.enablePeakShift = 0;
            this.enableBatteryDriven = 1;
            this.peakShiftEndTime = uint.MaxValue;
        }

        /// <summary>
        /// Gets or sets the ポリシー名称.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get => this.name; set => this.name = value; }

        /// <summary>
        /// Gets or sets the AC 電源接続中のディスプレイの電源を切るまでの待機時間(単位:分) (0固定).
        /// </summary>
        /// <value>The monitor ac.</value>
        public uint MonitorAC { get => this.monitorAC; set => this.monitorAC = value; }

        /// <summary>
        /// Gets or sets the バッテリ駆動中のディスプレイの電源を切るまでの待機時間(単位:分) (0固定).
        /// </summary>
        /// <value>The monitor dc.</value>
        public uint MonitorDC { get => this.monitorDC; set => this.monitorDC = value; }

        /// <summary>
        /// Gets or sets the AC 電源接続中ハードディスクの電源を切るまでの待機時間(単位:分) (0固定).
        /// </summary>
        /// <value>The hdd pow ac.</value>
        public uint HDDPowAC { get => this.hddPowAC; set => this.hddPowAC = value; }

        /// <summary>
        /// Gets or sets the バッテリ駆動中ハードディスクの電源を切るまでの待機時間(単位:分) (0固定).
        /// </summary>
        /// <value>The hdd pow dc.</value>
        public uint HDDPowDC { get => this.hddPowDC; set => this.hddPowDC = value; }

        /// <summary>
        /// Gets or sets the AC 電源接続中のｽﾘｰﾌﾟまたは休止状態に移行するまでの待機時間(単位:分) (0固定).
        /// </summary>
        /// <value>The suspend ac.</value>
        public uint SuspendAC { get => this.suspendAC; set => this.suspendAC = value; }

        /// <summary>
        /// Gets or sets the バッテリ駆動中のｽﾘｰﾌﾟまたは休止状態に移行するまでの待機時間(単位:分).
        /// AgentではSuspendACを使用するため、その値を使用すること。DCは無視.
        /// </summary>
        /// <value>The suspend dc.</value>
        public uint SuspendDC { get => this.suspendDC; set => this.suspendDC = value; }

        /// <summary>
        /// Gets or sets the バッテリ駆動中および AC 電源接続中にパワーボタンが押されたときに実行する処理 (0固定).
        /// </summary>
        /// <value>The suspend mode.</value>
        public uint SuspendMode { get => this.suspendMode; set => this.suspendMode = value; }

        /// <summary>
        /// Gets or sets the ポリシー適用時刻(0-1440(分)).
        /// </summary>
        /// <value>The apply time.</value>
        public uint ApplyTime { get => this.applyTime; set => this.applyTime = value; }

        /// <summary>
        /// Gets or sets the 節電指示受付けと電力ピークシフト機能の利用可否.
        /// </summary>
        /// <value>The enable peak shift.</value>
        public uint EnablePeakShift { get => this.enablePeakShift; set => this.enablePeakShift = value; }

        /// <summary>
        /// Gets or sets the バッテリ駆動の有効無効.
        /// </summary>
        /// <value>The enable battery driven.</value>
        public uint EnableBatteryDriven { get => this.enableBatteryDriven; set => this.enableBatteryDriven = value; }

        /// <summary>
        /// Gets or sets the ポリシー適用終了時刻(0-1440(分)).
        /// ポリシー適用時間は applyTime ～（peakShiftEndTime-1min）.
        /// </summary>
        /// <value>The peak shift end time.</value>
        public uint PeakShiftEndTime { get => this.peakShiftEndTime; set => this.peakShiftEndTime = value; }

        /// <summary>
        /// クローンオブジェクトを返す
        /// </summary>
        /// <returns>クローンオブジェクト</returns>
        public virtual object Clone()
        {
            // This is a shallow copy. All members are uint or string, so the copy is independent.
            return this.MemberwiseClone();
        }
    }
}
