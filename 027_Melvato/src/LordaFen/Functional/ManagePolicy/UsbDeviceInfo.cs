/*
 * Carries vendor, product, serial and instance details of a USB device as a mutable object. A
 * default instance has empty strings and zero IDs; the full constructor overwrites every property
 * with its arguments, nulls included.
 */
namespace Melvato.BzProduct.Functional.ManagePolicy
{
    public class UsbDeviceInfo
    {
        /// <summary>
        /// Starting every string at empty means a default instance can be read or compared without
        /// null checks.
        /// </summary>
        public UsbDeviceInfo()
        {
            VenderName = string.Empty;
            VenderId = 0;
            ProductName = string.Empty;
            ProductId = 0;
            SerialNo = string.Empty;
            DeviceInfo = string.Empty;
            DeviceType = string.Empty;
            InstanceId = string.Empty;
            InstanceSerial = string.Empty;
        }

        /// <summary>
        /// The chained parameterless constructor runs first, but all nine assignments below replace
        /// its defaults.
        /// </summary>
        public UsbDeviceInfo(string venderName, int venderId, string productName, int productId, string serialNo, string deviceInfo, string deviceType, string instanceId, string instanceSerial)
            : this()
        {
            VenderName = venderName;
            VenderId = venderId;
            ProductName = productName;
            ProductId = productId;
            SerialNo = serialNo;
            DeviceInfo = deviceInfo;
            DeviceType = deviceType;
            InstanceId = instanceId;
            InstanceSerial = instanceSerial;
        }

        public string VenderName { get; set; }

        public int VenderId { get; set; }

        public string ProductName { get; set; }

        public int ProductId { get; set; }

        public string SerialNo { get; set; }

        public string DeviceInfo { get; set; }

        public string DeviceType { get; set; }

        public string InstanceId { get; set; }

        public string InstanceSerial { get; set; }
    }
}
