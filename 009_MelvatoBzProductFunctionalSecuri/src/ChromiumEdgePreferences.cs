using System.ComponentModel;
using Newtonsoft.Json;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    /// <summary>
    /// Chromiumブラウザで使用する環境設定を定義します。
    /// </summary>
    public class ChromiumEdgePreferences
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ChromiumEdgePreferences()
        {
            // Nested objects are created up front so callers can read them even when the
            // preferences file omits those sections.
            Sync = new Sync();
            CredentialsEnableService = true;
            EnhancedTrackingPrevention = new EnhancedTrackingPrevention();
            // The constructor values repeat the DefaultValue attributes, and the two should be
            // changed together so that absent fields and serializer defaults agree.
            EnableDoNotTrack = false;
        }

        /// <summary>
        /// Syncプロパティ
        /// </summary>
        [JsonProperty("sync")]
        public Sync Sync { set; get; }

        /// <summary>
        /// パスワードの同期を有効にする場合は true、無効にする場合は false。
        /// </summary>
        [JsonProperty("credentials_enable_service")]
        [DefaultValue(true)]
        public bool CredentialsEnableService { set; get; }

        /// <summary>
        /// EnhancedTrackingPreventionプロパティ
        /// </summary>
        [JsonProperty("enhanced_tracking_prevention")]
        public EnhancedTrackingPrevention EnhancedTrackingPrevention { set; get; }

        /// <summary>
        /// Microsoft Edge では、[追跡の禁止] 設定には実際には 3 つの状態が含まれます。
        /// 1. Basic, 2, Balanced もしくは 3. Strictです。 
        /// この設定をTrueにするとBasicになり、Microsoft Edge はベーシック モードのみで構成されます。 
        /// この設定を false にすると、Microsoft Edge はバランス モードで構成され、トラッカー対策設定でユーザー エクスペリエンスを管理できます。
        /// </summary>
        [JsonProperty("enable_do_not_track")]
        [DefaultValue(false)]
        public bool EnableDoNotTrack { set; get; }
    }

    /// <summary>
    /// 同期設定クラス。
    /// </summary>
    public class Sync
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public Sync()
        {
            // Both sync flags start false, so a missing "sync" section is read as sync never
            // requested.
            Requested = false;
            HasSetupCompleted = false;
        }

        /// <summary>
        /// ブラウザデータの同期をリクエストした場合は true、していない場合は false。
        /// </summary>
        [JsonProperty("requested")]
        [DefaultValue(false)]
        public bool Requested { set; get; }

        /// <summary>
        /// ブラウザデータの同期をリクエストして完了した場合は true、していない場合は false。
        /// </summary>
        [JsonProperty("has_setup_completed")]
        [DefaultValue(false)]
        public bool HasSetupCompleted { set; get; }
    }

    /// <summary>
    /// 追跡の禁止設定。
    /// </summary>
    public class EnhancedTrackingPrevention
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public EnhancedTrackingPrevention()
        {
            Enabled = true;
            // UserPref is an integer level, and 2 is kept identical to the DefaultValue(2)
            // attribute below.
            UserPref = 2;   // バランスモードが初期値。
        }

        /// <summary>
        /// 追跡の禁止が「している」場合は true、「していない」場合は false
        /// </summary>
        [JsonProperty("enabled")]
        [DefaultValue(true)]
        public bool Enabled { set; get; }

        /// <summary>
        /// 追跡の禁止設定
        /// </summary>
        [JsonProperty("user_pref")]
        [DefaultValue(2)]
        public int UserPref { set; get; }
    }
}
