namespace Melvato.Util
{
    /// <summary>
    /// Common values of a device read from WMI (CIM_LogicalDevice): the base of Win32Battery.
    /// Readers fill every public settable property whose name is a WMI field.
    /// </summary>
    public class Win32Device
    {
        /// <summary>
        /// Availability and status of the device (the CIM Availability codes).
        /// </summary>
        public enum DeviceStatusCode
        {
            [Melvato.Util.ExtensionAttributes.Description("その他")]
            Other = 1,
            [Melvato.Util.ExtensionAttributes.Description("不明")]
            Unknown = 2,
            [Melvato.Util.ExtensionAttributes.Description("実行中/フルパワー")]
            RunningOrFullPower = 3,
            [Melvato.Util.ExtensionAttributes.Description("警告")]
            Warning = 4,
            [Melvato.Util.ExtensionAttributes.Description("テスト中")]
            InTest = 5,
            [Melvato.Util.ExtensionAttributes.Description("該当なし")]
            NotApplicable = 6,
            [Melvato.Util.ExtensionAttributes.Description("電源オフ")]
            PowerOff = 7,
            [Melvato.Util.ExtensionAttributes.Description("オフライン")]
            OffLine = 8,
            [Melvato.Util.ExtensionAttributes.Description("オフデューティ")]
            OffDuty = 9,
            [Melvato.Util.ExtensionAttributes.Description("低下")]
            Degraded = 10,
            [Melvato.Util.ExtensionAttributes.Description("未インストール")]
            NotInstalled = 11,
            [Melvato.Util.ExtensionAttributes.Description("インストールエラー")]
            InstallError = 12,
            [Melvato.Util.ExtensionAttributes.Description("省電力 - 不明")]
            PowerSaveUnknown = 13,
            [Melvato.Util.ExtensionAttributes.Description("省電力 - 低電力モード")]
            PowerSaveLowPowerMode = 14,
            [Melvato.Util.ExtensionAttributes.Description("省電力 - スタンバイ")]
            PowerSaveStandby = 15,
            [Melvato.Util.ExtensionAttributes.Description("電源サイクル")]
            PowerCycle = 16,
            [Melvato.Util.ExtensionAttributes.Description("省電力 - 警告")]
            PowerSaveWarning = 17,
            [Melvato.Util.ExtensionAttributes.Description("一時停止")]
            Paused = 18,
            [Melvato.Util.ExtensionAttributes.Description("準備未完了")]
            NotReady = 19,
            [Melvato.Util.ExtensionAttributes.Description("未構成")]
            NotConfigured = 20,
            [Melvato.Util.ExtensionAttributes.Description("休止")]
            Quiesced = 21,
        }

        /// <summary>Availability code of the device.</summary>
        public ushort Availability { get; internal set; }

        public string Caption { get; internal set; }

        public string Description { get; internal set; }

        public string DeviceID { get; internal set; }

        public string Name { get; internal set; }

        public string Status { get; internal set; }

        /// <summary>Availability as an enum (derived from Availability).</summary>
        public DeviceStatusCode DeviceStatus { get; internal set; }

        internal Win32Device()
        {
        }
    }
}
