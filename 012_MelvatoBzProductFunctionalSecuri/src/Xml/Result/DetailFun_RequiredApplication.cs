/*
 * Detail block for required-application checks: one flattened Application element per
 * DetailRequiredApplicationIns, each carrying a title, a status string and alarm-level fields.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Result
{
[System.SerializableAttribute()]
    public class DetailRequiredApplication
    {
        public DetailRequiredApplication()
        {
            // Starts empty so entries can be appended; no entries means no Application elements.
            Application = new List<DetailRequiredApplicationIns>();
        }

        [XmlElement("Application")]
        public List<DetailRequiredApplicationIns> Application { get; set; }
    }

    [System.Serializable]
    public class DetailRequiredApplicationIns
    {
        /// <summary>
        /// アプリケーション名称（タイトル）
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// アプリケーションの状態
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// アラームレベル
        /// </summary>
        public int AlarmLevel { get; set; }

        /// <summary>
        /// A separate bool serialized as its own ValidAlarmLvl element next to AlarmLevel.
        /// </summary>
        public bool ValidAlarmLvl { get; set; }
    }
}
