/*
 * Holds WMI logical device data in properties whose names match the WMI class, so the query class
 * can fill them by name; CIM_Controller adds controller fields. The implicit conversions turn a
 * device into a path fragment of the form DeviceID="..." and read one back.
 */
using System;
using System.Text.RegularExpressions;

namespace Melvato.Util.Wmi
{
    public class CIM_LogicalDevice
    {
        public Availability Availability { get; set; }
        public string Caption { get; set; }
        public UInt32 ConfigManagerErrorCode { get; set; }
        public bool ConfigManagerUserConfig { get; set; }
        public string CreationClassName { get; set; }
        public string Description { get; set; }
        public string DeviceID { get; set; }
        public bool ErrorCleared { get; set; }
        public string ErrorDescription { get; set; }
        public DateTime InstallDate { get; set; }
        public UInt32 LastErrorCode { get; set; }
        public string Name { get; set; }
        public string PNPDeviceID { get; set; }
        public bool PowerManagementSupported { get; set; }
        public string Status { get; set; }
        public UInt16 StatusInfo { get; set; }
        public string SystemCreationClassName { get; set; }
        public string SystemName { get; set; }

        public static implicit operator CIM_LogicalDevice(string value)
        {
            CIM_LogicalDevice result = new CIM_LogicalDevice();
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    // Takes everything after the first DeviceID= up to the end of the string,
                    // since Singleline lets the dot cross line breaks, then strips the surrounding
                    // double quotes. Example: Win32_X.DeviceID="ABC" gives ABC. Text without
                    // DeviceID= gives a device with every property at its default.
                    var mtch = Regex.Match(value, "DeviceID=(.*)?", RegexOptions.Singleline);
                    if (mtch.Success)
                    {
                        result.DeviceID = mtch.Groups[1].Value.Trim('"');
                    }
                }
                catch
                {
                }
            }

            return result;
        }

        public static implicit operator string(CIM_LogicalDevice value)
        {
            // A null device or an empty DeviceID converts to an empty string, not to DeviceID="".
            if (value == null || string.IsNullOrEmpty(value.DeviceID))
            {
                return "";
            }

            return string.Format("DeviceID=\"{0}\"", value.DeviceID);
        }
    }

    public class CIM_Controller : CIM_LogicalDevice
    {
        public UInt32 MaxNumberControlled { get; set; }
        public UInt16 ProtocolSupported { get; set; }
        public DateTime TimeOfLastReset { get; set; }
    }
}
