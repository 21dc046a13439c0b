/*
 * Maps a JSON preferences document onto three Newtonsoft.Json classes: ChromePreferences holds the
 * top-level keys and nests a SyncOfChrome and a Safebrowsing object. Each constructor assigns the
 * same defaults that its DefaultValue attributes declare, so a key missing from the JSON keeps
 * that value. MelriraSafeBrowsing is a read-only view that is not serialized.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    public class ChromePreferences
    {
        public ChromePreferences()
        {
            Sync = new SyncOfChrome();
            CredentialsEnableEervice = true;
            EnableDoNotTrack = false;
            Safebrowsing = new Safebrowsing();
        }

        [JsonProperty("sync")]
        public SyncOfChrome Sync { get; set; }

        [JsonProperty("credentials_enable_service")]
        [DefaultValue(true)]
        public bool CredentialsEnableEervice { get; set; }

        [JsonProperty("safebrowsing")]        
        public Safebrowsing Safebrowsing { get; set; }

        [JsonProperty("enable_do_not_track")]
        [DefaultValue(false)]
        public bool EnableDoNotTrack { get; set; }

        [JsonIgnore]
        public bool MelriraSafeBrowsing
        {
            get
            {
                // A JSON null for "safebrowsing" replaces the constructor's instance with null,
                // and that case reports true, the same as Safebrowsing's own default.
                if (Safebrowsing == null)
                {
                    return true;
                }
                return Safebrowsing.Enabled;
            }
        }
    }

    public class SyncOfChrome
    {
        public SyncOfChrome()
        {
            HasSetupCompleted = false;
        }

        [JsonProperty("has_setup_completed")]
        [DefaultValue(false)]
        public bool HasSetupCompleted { get; set; }
    }

    public class Safebrowsing
    {
        public Safebrowsing()
        {
            Enabled = true;
        }

        [JsonProperty("enabled")]
        [DefaultValue(true)]
        public bool Enabled { get; set; }
    }
}
