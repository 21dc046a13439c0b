/*
 * Holds one event for a device: its time, a numeric ID and a text description.
 */
using Melvato.BzProduct.Common;
using System;

namespace Melvato.BzProduct.Functional.ServerInterface.Upload
{
    public class UiEvtInfoData
    {
        /// <summary>
        /// Sets nothing, so EventDate starts at DateTime.MinValue and EventID at 0.
        /// </summary>
        public UiEvtInfoData()
        {

        }
        public string DeviceID
        {
            get;
            set;
        }
        public DateTime EventDate
        {
            get;
            set;
        }
        public Int32 EventID
        {
            get;
            set;
        }
        public string EventInfo
        {
            get;
            set;
        }
    }
}
