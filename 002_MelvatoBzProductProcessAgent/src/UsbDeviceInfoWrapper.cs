using System;
using Melvato.BzProduct.Functional.ManagePolicy;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// USB機器情報(UsbDeviceInfo)に、検知した動作(接続・切断)とその日時を加えたもの。
    /// </summary>
    public class UsbDeviceInfoWrapper : UsbDeviceInfo
    {
        /// <summary>USB機器の動作</summary>
        public enum UsbAction
        {
            Connect,
            DisConnect,
        }

        public UsbDeviceInfoWrapper(string venderName, int venderId, string productName, int productId, string serialNo,
                                    string deviceInfo, string deviceType, string instanceId, string instanceSerial,
                                    UsbAction action, DateTime dateTime)
            : base(venderName, venderId, productName, productId, serialNo, deviceInfo, deviceType, instanceId, instanceSerial)
        {
            Action = action;
            DateTime = dateTime;
        }

        /// <summary>検知した動作</summary>
        public UsbAction Action { get; set; }

        /// <summary>検知した日時</summary>
        public DateTime DateTime { get; set; }
    }
}
