using System.Windows.Forms;

namespace Melvato.Util
{
    /// <summary>
    /// WMI (WIN32_Battery) で取得できるバッテリー情報です。
    /// </summary>
    public class Win32Battery : Win32Device
    {
        #region 列挙定義

        /// <summary>
        /// バッテリの充電状態を表す列挙子です。
        /// 列挙子名の接尾辞 "_x" は充電レベル(バッテリ残量)を表し、
        /// xの値は充電度数(バッテリ容量)に応じ、次のように定められます。
        /// H→充電度数が33%超66%以下
        /// L→充電度数が33%以下
        /// C→充電度数が5%以下
        /// </summary>
        public enum BatteryChargeStatusCode
        {
            #region BatteryStatus

            /// <summary>
            /// (0):不明 <para/>バッテリの状態が不明です。
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("不明")]
            Unknown = 0,

            /// <summary>
            /// (1):放電中 <para/>コンピューターは「AC 電力」を使用していません。
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("放電中")]
            Discharging = 1,

            /// <summary>
            /// (2):電源アダプタに接続 <para/>高電圧に接続されていることを示します。
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("電源に接続")]
            PowerSupply = 2,

            /// <summary>
            /// (3):充電完了 <para/>コンピューターがプラグに接続されていることを示しています。バッテリ残量は使用中の状態です。
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("充電完了")]
            FullyCharged = 3,

            /// <summary>
            /// (4):充電レベル低 ( 充電度数が33%以下 ) <para/>コンピューターがプラグに接続されていることを示しています。バッテリ残量は低い状態です。
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("充電レベル低")]
            Low = 4,

            /// <summary>
            /// (5):充電レベル危険 ( 充電度数が5%以下 ) <para/>コンピューターがプラグに接続されていることを示しています。バッテリ残量は危険な状態です。
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("充電レベル危険")]
            Critical = 5,

            /// <summary>
            /// (6):充電中 <para/>コンピューターは、未接続のインプリメンテーションから电力アダプタを検出しました。
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("充電中")]
            Charging = 6,

            /// <summary>
            /// (7):充電中 - 充電レベル高 ( 充電度数が66%超100%以下 ) <para/>コンピューターは、未接続のインプリメンテーションから電力アダプタを検出しました。バッテリ残量は、高い状態です。
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("充電中 - 充電レベル高")]
            Charging_High = 7,

            /// <summary>
            /// (8):充電中 - 充電レベル低 ( 充電度数が33%以下 ) <para/>コンピューターは、未接続のインプリメンテーションから電力アダプタを検出しました。バッテリ残量は、低い状態です。
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("充電中 - 充電レベル低")]
            Charging_Low = 8,

            /// <summary>
            /// (9):充電中 - 充電レベル危険 ( 充電度数が5%以下 ) <para/>コンピューターは、未接続のインプリメンテーションから電力アダプタを検出しました。バッテリ残量は、危険な状態です。
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("充電中 - 充電レベル危険")]
            Charging_Critical = 9,

            /// <summary>
            /// (10):バッテリなし <para/>バッテリが設置されていないか、正しく接続されていないことを示しています。デバイスは通常のcmwmi.dllドライバを使用して、バッテリ情報にアクセスすることができません。
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("バッテリなし")]
            Undefined = 10,

            /// <summary>
            /// (11):一部充電 <para/>コンピューターはプラグに接続されていますが、バッテリは完全に充電されていません。
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("一部充電")]
            PartiallyCharged = 11,
            #endregion BatteryStatus
        }

        /// <summary>
        /// バッテリに使用されている化学物質を表す列挙子です。
        /// </summary>
        public enum ChemicalMaterials
        {
            #region Chemistry

            /// <summary>
            /// その他
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("その他")]
            Other = 1,

            /// <summary>
            /// 不明
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("不明")]
            Unknown = 2,

            /// <summary>
            /// 鉛蓄電池
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("鉛蓄電池")]
            LeadAcid = 3,

            /// <summary>
            /// ニッカド電池またはニッケルカドミウム電池
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("ニッカド電池/ニッケルカドミウム電池")]
            NickelCadmium = 4,

            /// <summary>
            /// ニッケル水素電池
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("ニッケル水素電池")]
            NickelMetalHydride = 5,

            /// <summary>
            /// リチウムイオン電池
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("リチウムイオン電池")]
            LithiumIon = 6,

            /// <summary>
            /// 空気亜鉛電池
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("空気亜鉛電池")]
            ZincAir = 7,

            /// <summary>
            /// リチウムポリマー電池
            /// </summary>
            [Melvato.Util.ExtensionAttributes.Description("リチウムポリマー電池")]
            LithiumPolymer = 8,
            #endregion Chemistry
        }

        #endregion 列挙定義
        #region バッテリー情報プロパティ

        /// <summary>
        /// バッテリが IDLE 状態、または IDLE 状態から再開したときに、正常動作モードで動作するために必要な時間の概算値です。バッテリ動作中に計算されます。値は、分で表されます。使用しない場合は、NULL が設定される。
        /// </summary>
        public uint BatteryRechargeTime { get; internal set; }

        /// <summary>
        /// バッテリの状態をおおまかに表す数値です。
        /// </summary>
        public ushort BatteryStatus { get; internal set; }

        /// <summary>
        /// バッテリに使用されている化学物質を表します。
        /// </summary>
        public ushort Chemistry { get; internal set; }

        /// <summary>
        /// mWh 単位のバッテリの予想設計寿命値。単位は mAh。
        /// </summary>
        public uint DesignCapacity { get; internal set; }

        /// <summary>
        /// バッテリの予想電圧（ミリボルト）。
        /// </summary>
        public ulong DesignVoltage { get; internal set; }

        /// <summary>
        /// バッテリの残量を表す数値です。
        /// </summary>
        public ushort EstimatedChargeRemaining { get; internal set; }

        /// <summary>
        /// 推定放電時間（分単位）。
        /// </summary>
        public uint EstimatedRunTime { get; internal set; }

        /// <summary>
        /// 時間単位のバッテリの予想寿命。
        /// </summary>
        public uint ExpectedLife { get; internal set; }

        /// <summary>
        /// 完全に充電されたバッテリの容量値（mWh 単位）。
        /// </summary>
        public uint FullChargeCapacity { get; internal set; }

        /// <summary>
        /// IDLE 状態に設定されたバッテリが初期化した時点からリチャージ状態に復帰するまで指定された期間を示します。充電速度は低下している場合があります。使用統計を示す場合に役立ちます。使用しない場合は、NULL が設定されます。
        /// </summary>
        public uint MaxRechargeTime { get; internal set; }

        /// <summary>
        /// バッテリが放電されている場合、最後にバッテリが充電されてからの経過時間（秒）。
        /// </summary>
        public uint TimeOnBattery { get; internal set; }

        /// <summary>
        /// 完全に充電されるまでに必要な時間の概算値です。電源アダプタがバッテリに接続されている場合に計算されます。値は、分で表されます。使用しない場合は、NULL が設定されます。
        /// </summary>
        public uint TimeToFullCharge { get; internal set; }

        /// <summary>
        /// PowerStatusを表すオブジェクトです。
        /// </summary>
        public PowerStatus PowerStatus { get; internal set; }

        /// <summary>
        /// バッテリの充電状態を表す列挙子です。
        /// </summary>
        public BatteryChargeStatusCode BatteryChargeStatus { get; internal set; }

        /// <summary>
        /// バッテリに使用されている化学物質を表す列挙子です。
        /// </summary>
        public ChemicalMaterials ChemicalMaterial { get; internal set; }

        /// <summary>
        /// Internal so that instances come only from BatteryInformation, which fills every property
        /// through reflection. Each public settable property whose name matches a Win32_Battery
        /// field is copied from WMI. So a new property here is populated automatically when WMI
        /// exposes a field of the same name. If WMI has no such field, the property silently keeps
        /// its default value. BatteryChargeStatus, ChemicalMaterial and PowerStatus are excluded by
        /// name in the reader and set separately. If any of them is renamed, the exclusion list
        /// there must be renamed too. Properties that WMI reports as null stay at zero, so a zero
        /// here can mean "not reported" as well as a real zero.
        /// </summary>
        internal Win32Battery() : base() { }

        #endregion バッテリー情報プロパティ
    }
}
