using System.ComponentModel;
using Newtonsoft.Json;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    /// <summary>
    /// Chromiumブラウザで使用するローカル ステートを定義します。
    /// </summary>
    public class ChromiumEdgeLocalState
    {
        /// <summary>
        /// ローカル ステートクラスを生成します。
        /// </summary>
        public ChromiumEdgeLocalState()
        {
            // Smartscreen is created in the constructor so it is non-null even when the JSON has
            // no "smartscreen" object.
            Smartscreen = new Smartscreen();
        }

        /// <summary>
        /// Smartscreenプロパティ
        /// </summary>
        [JsonProperty("smartscreen")]
        public Smartscreen Smartscreen { set; get; }
    }

    /// <summary>
    /// Windows Defender SmartScreen 用のローカル状態クラス。
    /// </summary>
    public class Smartscreen
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public Smartscreen()
        {
            // These initial values match the DefaultValue attributes, so a missing JSON field
            // reads as enabled SmartScreen and disabled PUA protection.
            Enabled = true;
            PuaProtectionEnabled = false;
        }

        /// <summary>
        /// Windows Defender SmartScreen が手動で有効または無効の場合は true、該当していない場合は false。
        /// </summary>
        [JsonProperty("enabled")]
        [DefaultValue(true)]
        public bool Enabled { set; get; }

        /// <summary>
        /// PUA 保護が有効になっている場合は true、有効になっていない場合は false。
        /// </summary>
        [JsonProperty("pua_protection_enabled")]
        [DefaultValue(false)]
        public bool PuaProtectionEnabled { set; get; }
    }
}
