using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Melvato.BzProduct.Functional.ManagePolicy.Data
{
    /// <summary>
    /// USBデバイスデータ管理クラス（USBホストコントローラからのツリー取得）
    /// SetupAPI でホストコントローラを列挙し、ルートハブから各ポートを USB ハブドライバの
    /// IOCTL で辿る。MPUtil.GetDeviceInfoByC が使用する。
    /// </summary>
    public class MPUSBData
    {
        #region "Win32 定義"

        private const int DIGCF_PRESENT = 0x00000002;
        private const int DIGCF_ALLCLASSES = 0x00000004;
        private const int DIGCF_DEVICEINTERFACE = 0x00000010;
        private const int SPDRP_DEVICEDESC = 0x00000000;
        private const int SPDRP_DRIVER = 0x00000009;
        private const int ERROR_NO_MORE_ITEMS = 259;

        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FILE_SHARE_WRITE = 0x00000002;
        private const uint OPEN_EXISTING = 3;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        // CTL_CODE(FILE_DEVICE_USB, function, METHOD_BUFFERED, FILE_ANY_ACCESS)
        private const uint IOCTL_GET_HCD_DRIVERKEY_NAME = 0x220424;
        private const uint IOCTL_USB_GET_ROOT_HUB_NAME = 0x220408;
        private const uint IOCTL_USB_GET_NODE_INFORMATION = 0x220408;
        private const uint IOCTL_USB_GET_DESCRIPTOR_FROM_NODE_CONNECTION = 0x220410;
        private const uint IOCTL_USB_GET_NODE_CONNECTION_NAME = 0x220414;
        private const uint IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME = 0x220420;
        private const uint IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX = 0x220448;

        private const int USB_REQUEST_GET_DESCRIPTOR = 0x06;
        private const int USB_STRING_DESCRIPTOR_TYPE = 0x03;
        private const int BUFFER_SIZE = 2048;
        private const int LANGUAGE_ID_EN_US = 0x0409;

        /// <summary>GUID_DEVINTERFACE_USB_HOST_CONTROLLER</summary>
        private static readonly Guid GUID_DEVINTERFACE_HUBCONTROLLER = new Guid("3abf6f2d-71c4-462a-8a92-1e6861e6af27");

        private static readonly string[] ConnectionStatusNames =
        {
            "NoDeviceConnected", "DeviceConnected", "DeviceFailedEnumeration", "DeviceGeneralFailure",
            "DeviceCausedOvercurrent", "DeviceNotEnoughPower", "DeviceNotEnoughBandwidth", "DeviceHubNestedTooDeeply",
            "DeviceInLegacyHub", "DeviceEnumerating", "DeviceReset"
        };

        private static readonly string[] SpeedNames = { "Low", "Full", "High", "Super" };

        [StructLayout(LayoutKind.Sequential)]
        private struct SP_DEVINFO_DATA
        {
            public int cbSize;
            public Guid ClassGuid;
            public int DevInst;
            public IntPtr Reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SP_DEVICE_INTERFACE_DATA
        {
            public int cbSize;
            public Guid InterfaceClassGuid;
            public int Flags;
            public IntPtr Reserved;
        }

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid, IntPtr Enumerator, IntPtr hwndParent, int Flags);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevs(IntPtr ClassGuid, string Enumerator, IntPtr hwndParent, int Flags);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInterfaces(IntPtr DeviceInfoSet, IntPtr DeviceInfoData, ref Guid InterfaceClassGuid, int MemberIndex, ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr DeviceInfoSet, ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData, IntPtr DeviceInterfaceDetailData, int DeviceInterfaceDetailDataSize, out int RequiredSize, ref SP_DEVINFO_DATA DeviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet, int MemberIndex, ref SP_DEVINFO_DATA DeviceInfoData);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupDiGetDeviceRegistryProperty(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, int Property, out int PropertyRegDataType, IntPtr PropertyBuffer, int PropertyBufferSize, out int RequiredSize);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupDiGetDeviceInstanceId(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, StringBuilder DeviceInstanceId, int DeviceInstanceIdSize, out int RequiredSize);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, IntPtr lpInBuffer, int nInBufferSize, IntPtr lpOutBuffer, int nOutBufferSize, out int lpBytesReturned, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        #endregion

        #region "公開データ型"

        /// <summary>
        /// USBデバイスディスクリプタ（USB 2.0 仕様 9.6.1、18バイト）
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct USB_DEVICE_DESCRIPTOR
        {
            public byte bLength;
            public byte bDescriptorType;
            public ushort bcdUSB;
            public byte bDeviceClass;
            public byte bDeviceSubClass;
            public byte bDeviceProtocol;
            public byte bMaxPacketSize0;
            public ushort idVendor;
            public ushort idProduct;
            public ushort bcdDevice;
            public byte iManufacturer;
            public byte iProduct;
            public byte iSerialNumber;
            public byte bNumConfigurations;
        }

        /// <summary>
        /// USBホストコントローラ
        /// </summary>
        public class USBController
        {
            /// <summary>デバイスパス</summary>
            public string DevicePath { get; internal set; }
            /// <summary>ドライバキー</summary>
            public string DriverKey { get; internal set; }
            /// <summary>名称（デバイスの説明）</summary>
            public string Name { get; internal set; }

            /// <summary>
            /// ルートハブを取得する（取得できない場合は null）
            /// </summary>
            public USBHub GetRootHub()
            {
                IntPtr h = CreateFile(DevicePath, GENERIC_WRITE, FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
                if (h == INVALID_HANDLE_VALUE)
                {
                    return null;
                }
                try
                {
                    string rootHubName = GetNameByIoctl(h, IOCTL_USB_GET_ROOT_HUB_NAME, 0, 4);
                    if (rootHubName == null)
                    {
                        return null;
                    }
                    USBHub hub = new USBHub();
                    hub.IsRootHub = true;
                    hub.Name = rootHubName;
                    hub.DevicePath = @"\\.\" + rootHubName;
                    hub.DriverKey = string.Empty;
                    hub.InstanceID = string.Empty;
                    hub.Manufacturer = string.Empty;
                    hub.Product = string.Empty;
                    hub.SerialNumber = string.Empty;
                    hub.ReadNodeInformation();
                    return hub;
                }
                finally
                {
                    CloseHandle(h);
                }
            }
        }

        /// <summary>
        /// USBハブ
        /// </summary>
        public class USBHub
        {
            /// <summary>ポート数</summary>
            public int PortCount { get; internal set; }
            /// <summary>デバイスパス</summary>
            public string DevicePath { get; internal set; }
            /// <summary>ドライバキー</summary>
            public string DriverKey { get; internal set; }
            /// <summary>名称</summary>
            public string Name { get; internal set; }
            /// <summary>インスタンスID</summary>
            public string InstanceID { get; internal set; }
            /// <summary>バスパワーかどうか</summary>
            public bool IsBusPowered { get; internal set; }
            /// <summary>ルートハブかどうか</summary>
            public bool IsRootHub { get; internal set; }
            /// <summary>製造元</summary>
            public string Manufacturer { get; internal set; }
            /// <summary>製品名</summary>
            public string Product { get; internal set; }
            /// <summary>シリアル番号</summary>
            public string SerialNumber { get; internal set; }

            /// <summary>
            /// IOCTL_USB_GET_NODE_INFORMATION でポート数とバスパワーを読む
            /// </summary>
            internal void ReadNodeInformation()
            {
                IntPtr h = CreateFile(DevicePath, GENERIC_WRITE, FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
                if (h == INVALID_HANDLE_VALUE)
                {
                    return;
                }
                IntPtr buf = Marshal.AllocHGlobal(BUFFER_SIZE);
                try
                {
                    // USB_NODE_INFORMATION (packed): NodeType(4), USB_HUB_DESCRIPTOR{bDescriptorLength,
                    // bDescriptorType, bNumberOfPorts, wHubCharacteristics(2), bPowerOnToPowerGood,
                    // bHubControlCurrent, bRemoveAndPowerMask[64]}, HubIsBusPowered.
                    int nBytes;
                    Zero(buf, BUFFER_SIZE);
                    if (DeviceIoControl(h, IOCTL_USB_GET_NODE_INFORMATION, buf, 76, buf, 76, out nBytes, IntPtr.Zero))
                    {
                        PortCount = Marshal.ReadByte(buf, 6);
                        IsBusPowered = Marshal.ReadByte(buf, 75) != 0;
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(buf);
                    CloseHandle(h);
                }
            }

            /// <summary>
            /// ハブのポート一覧を取得する（1 から PortCount まで）
            /// </summary>
            public ReadOnlyCollection<USBPort> GetPorts()
            {
                List<USBPort> ports = new List<USBPort>();
                IntPtr h = CreateFile(DevicePath, GENERIC_WRITE, FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
                if (h == INVALID_HANDLE_VALUE)
                {
                    return new ReadOnlyCollection<USBPort>(ports);
                }
                IntPtr buf = Marshal.AllocHGlobal(BUFFER_SIZE);
                try
                {
                    for (int i = 1; i <= PortCount; i++)
                    {
                        // USB_NODE_CONNECTION_INFORMATION_EX (packed): ConnectionIndex(4),
                        // DeviceDescriptor(18), CurrentConfigurationValue, Speed, DeviceIsHub,
                        // DeviceAddress(2), NumberOfOpenPipes(4), ConnectionStatus(4), pipes...
                        int nBytes;
                        Zero(buf, BUFFER_SIZE);
                        Marshal.WriteInt32(buf, 0, i);
                        if (!DeviceIoControl(h, IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX, buf, BUFFER_SIZE, buf, BUFFER_SIZE, out nBytes, IntPtr.Zero))
                        {
                            continue;
                        }
                        USBPort port = new USBPort();
                        port.PortNumber = i;
                        port.HubDevicePath = DevicePath;
                        port.DeviceDescriptor = (USB_DEVICE_DESCRIPTOR)Marshal.PtrToStructure(new IntPtr(buf.ToInt64() + 4), typeof(USB_DEVICE_DESCRIPTOR));
                        int speed = Marshal.ReadByte(buf, 23);
                        port.Speed = speed < SpeedNames.Length ? SpeedNames[speed] : speed.ToString();
                        port.IsHub = Marshal.ReadByte(buf, 24) != 0;
                        int status = Marshal.ReadInt32(buf, 31);
                        port.Status = (status >= 0 && status < ConnectionStatusNames.Length) ? ConnectionStatusNames[status] : status.ToString();
                        port.IsDeviceConnected = status == 1;
                        ports.Add(port);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(buf);
                    CloseHandle(h);
                }
                return new ReadOnlyCollection<USBPort>(ports);
            }
        }

        /// <summary>
        /// USBハブのポート
        /// </summary>
        public class USBPort
        {
            /// <summary>ポート番号（1から）</summary>
            public int PortNumber { get; internal set; }
            /// <summary>親ハブのデバイスパス</summary>
            public string HubDevicePath { get; internal set; }
            /// <summary>接続状態</summary>
            public string Status { get; internal set; }
            /// <summary>速度</summary>
            public string Speed { get; internal set; }
            /// <summary>デバイスが接続されているかどうか</summary>
            public bool IsDeviceConnected { get; internal set; }
            /// <summary>接続されているのがハブかどうか</summary>
            public bool IsHub { get; internal set; }

            internal USB_DEVICE_DESCRIPTOR DeviceDescriptor;

            /// <summary>
            /// 接続されているデバイスを取得する（未接続の場合は null）
            /// </summary>
            public USBDevice GetDevice()
            {
                if (!IsDeviceConnected)
                {
                    return null;
                }
                IntPtr h = CreateFile(HubDevicePath, GENERIC_WRITE, FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
                if (h == INVALID_HANDLE_VALUE)
                {
                    return null;
                }
                try
                {
                    USBDevice device = new USBDevice();
                    device.PortNumber = PortNumber;
                    device.HubDevicePath = HubDevicePath;
                    device.DeviceDescriptor = DeviceDescriptor;
                    device.Manufacturer = GetStringDescriptor(h, PortNumber, DeviceDescriptor.iManufacturer);
                    device.Product = GetStringDescriptor(h, PortNumber, DeviceDescriptor.iProduct);
                    device.SerialNumber = GetStringDescriptor(h, PortNumber, DeviceDescriptor.iSerialNumber);
                    device.DriverKey = GetNameByIoctl(h, IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME, PortNumber, 8) ?? string.Empty;
                    string instanceId;
                    string deviceName;
                    FindDeviceByDriverKey(device.DriverKey, out instanceId, out deviceName);
                    device.InstanceID = instanceId;
                    device.DeviceName = deviceName;
                    return device;
                }
                finally
                {
                    CloseHandle(h);
                }
            }

            /// <summary>
            /// 接続されているハブを取得する（ハブでない場合は null）
            /// </summary>
            public USBHub GetHub()
            {
                if (!IsHub)
                {
                    return null;
                }
                IntPtr h = CreateFile(HubDevicePath, GENERIC_WRITE, FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
                if (h == INVALID_HANDLE_VALUE)
                {
                    return null;
                }
                try
                {
                    string hubName = GetNameByIoctl(h, IOCTL_USB_GET_NODE_CONNECTION_NAME, PortNumber, 8);
                    if (hubName == null)
                    {
                        return null;
                    }
                    USBHub hub = new USBHub();
                    hub.IsRootHub = false;
                    hub.Name = hubName;
                    hub.DevicePath = @"\\.\" + hubName;
                    hub.Manufacturer = GetStringDescriptor(h, PortNumber, DeviceDescriptor.iManufacturer);
                    hub.Product = GetStringDescriptor(h, PortNumber, DeviceDescriptor.iProduct);
                    hub.SerialNumber = GetStringDescriptor(h, PortNumber, DeviceDescriptor.iSerialNumber);
                    hub.DriverKey = GetNameByIoctl(h, IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME, PortNumber, 8) ?? string.Empty;
                    string instanceId;
                    string deviceName;
                    FindDeviceByDriverKey(hub.DriverKey, out instanceId, out deviceName);
                    hub.InstanceID = instanceId;
                    hub.ReadNodeInformation();
                    return hub;
                }
                finally
                {
                    CloseHandle(h);
                }
            }
        }

        /// <summary>
        /// USBデバイス
        /// </summary>
        public class USBDevice
        {
            /// <summary>接続ポート番号</summary>
            public int PortNumber { get; internal set; }
            /// <summary>親ハブのデバイスパス</summary>
            public string HubDevicePath { get; internal set; }
            /// <summary>ドライバキー</summary>
            public string DriverKey { get; internal set; }
            /// <summary>インスタンスID（例：USB\VID_xxxx&amp;PID_xxxx\serial）</summary>
            public string InstanceID { get; internal set; }
            /// <summary>製造元</summary>
            public string Manufacturer { get; internal set; }
            /// <summary>製品名</summary>
            public string Product { get; internal set; }
            /// <summary>シリアル番号</summary>
            public string SerialNumber { get; internal set; }
            /// <summary>デバイス名（デバイスの説明）</summary>
            public string DeviceName { get; internal set; }
            /// <summary>デバイスディスクリプタ</summary>
            public USB_DEVICE_DESCRIPTOR DeviceDescriptor { get; internal set; }
        }

        #endregion

        /// <summary>
        /// USBホストコントローラの一覧を取得する
        /// </summary>
        /// <returns>ホストコントローラの一覧（列挙できない場合は null）</returns>
        public static ReadOnlyCollection<USBController> GetHostControllers()
        {
            List<USBController> hostList = new List<USBController>();
            Guid hostGuid = GUID_DEVINTERFACE_HUBCONTROLLER;
            IntPtr h = SetupDiGetClassDevs(ref hostGuid, IntPtr.Zero, IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);
            if (h == INVALID_HANDLE_VALUE)
            {
                return null;
            }
            IntPtr detail = Marshal.AllocHGlobal(BUFFER_SIZE);
            try
            {
                for (int i = 0; ; i++)
                {
                    SP_DEVICE_INTERFACE_DATA dia = new SP_DEVICE_INTERFACE_DATA();
                    dia.cbSize = Marshal.SizeOf(dia);
                    if (!SetupDiEnumDeviceInterfaces(h, IntPtr.Zero, ref hostGuid, i, ref dia))
                    {
                        break;
                    }
                    SP_DEVINFO_DATA da = new SP_DEVINFO_DATA();
                    da.cbSize = Marshal.SizeOf(da);
                    // SP_DEVICE_INTERFACE_DETAIL_DATA_W: cbSize is 8 in a 64-bit process, 6 in a
                    // 32-bit one; DevicePath follows at offset 4.
                    Zero(detail, BUFFER_SIZE);
                    Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 6);
                    int required;
                    if (!SetupDiGetDeviceInterfaceDetail(h, ref dia, detail, BUFFER_SIZE, out required, ref da))
                    {
                        continue;
                    }
                    USBController controller = new USBController();
                    controller.DevicePath = Marshal.PtrToStringUni(new IntPtr(detail.ToInt64() + 4));
                    controller.Name = GetRegistryProperty(h, ref da, SPDRP_DEVICEDESC);
                    controller.DriverKey = GetRegistryProperty(h, ref da, SPDRP_DRIVER);
                    hostList.Add(controller);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(detail);
                SetupDiDestroyDeviceInfoList(h);
            }
            return new ReadOnlyCollection<USBController>(hostList);
        }

        #region "内部処理"

        /// <summary>
        /// Reads a name returned by the hub IOCTLs whose output is {[ConnectionIndex,] ActualLength,
        /// WCHAR name[]}; nameOffset is 4 without a connection index and 8 with one.
        /// </summary>
        private static string GetNameByIoctl(IntPtr h, uint ioctl, int connectionIndex, int nameOffset)
        {
            IntPtr buf = Marshal.AllocHGlobal(BUFFER_SIZE);
            try
            {
                int nBytes;
                Zero(buf, BUFFER_SIZE);
                if (nameOffset == 8)
                {
                    Marshal.WriteInt32(buf, 0, connectionIndex);
                }
                if (!DeviceIoControl(h, ioctl, buf, BUFFER_SIZE, buf, BUFFER_SIZE, out nBytes, IntPtr.Zero))
                {
                    return null;
                }
                return Marshal.PtrToStringUni(new IntPtr(buf.ToInt64() + nameOffset));
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
            }
        }

        /// <summary>
        /// Reads string descriptor index (0 means the device has none) through
        /// IOCTL_USB_GET_DESCRIPTOR_FROM_NODE_CONNECTION. USB_DESCRIPTOR_REQUEST (packed):
        /// ConnectionIndex(4), SetupPacket{bmRequest, bRequest, wValue(2), wIndex(2), wLength(2)},
        /// then the descriptor {bLength, bDescriptorType, bString[]} at offset 12.
        /// </summary>
        private static string GetStringDescriptor(IntPtr hubHandle, int portNumber, byte index)
        {
            if (index == 0)
            {
                return string.Empty;
            }
            IntPtr buf = Marshal.AllocHGlobal(BUFFER_SIZE);
            try
            {
                int nBytes;
                Zero(buf, BUFFER_SIZE);
                Marshal.WriteInt32(buf, 0, portNumber);
                Marshal.WriteByte(buf, 4, 0x80);
                Marshal.WriteByte(buf, 5, USB_REQUEST_GET_DESCRIPTOR);
                Marshal.WriteInt16(buf, 6, (short)((USB_STRING_DESCRIPTOR_TYPE << 8) | index));
                Marshal.WriteInt16(buf, 8, (short)LANGUAGE_ID_EN_US);
                Marshal.WriteInt16(buf, 10, (short)(BUFFER_SIZE - 12));
                if (!DeviceIoControl(hubHandle, IOCTL_USB_GET_DESCRIPTOR_FROM_NODE_CONNECTION, buf, BUFFER_SIZE, buf, BUFFER_SIZE, out nBytes, IntPtr.Zero))
                {
                    return string.Empty;
                }
                int length = Marshal.ReadByte(buf, 12);
                if (length < 2)
                {
                    return string.Empty;
                }
                return Marshal.PtrToStringUni(new IntPtr(buf.ToInt64() + 14), (length - 2) / 2);
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
            }
        }

        /// <summary>
        /// Finds the present USB device whose driver key (SPDRP_DRIVER) matches, and returns its
        /// instance id and description; both are empty when none matches.
        /// </summary>
        private static void FindDeviceByDriverKey(string driverKey, out string instanceId, out string deviceName)
        {
            instanceId = string.Empty;
            deviceName = string.Empty;
            if (string.IsNullOrEmpty(driverKey))
            {
                return;
            }
            IntPtr h = SetupDiGetClassDevs(IntPtr.Zero, "USB", IntPtr.Zero, DIGCF_PRESENT | DIGCF_ALLCLASSES);
            if (h == INVALID_HANDLE_VALUE)
            {
                return;
            }
            try
            {
                for (int i = 0; ; i++)
                {
                    SP_DEVINFO_DATA da = new SP_DEVINFO_DATA();
                    da.cbSize = Marshal.SizeOf(da);
                    if (!SetupDiEnumDeviceInfo(h, i, ref da))
                    {
                        break;
                    }
                    if (!string.Equals(GetRegistryProperty(h, ref da, SPDRP_DRIVER), driverKey, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    StringBuilder sb = new StringBuilder(BUFFER_SIZE);
                    int required;
                    if (SetupDiGetDeviceInstanceId(h, ref da, sb, sb.Capacity, out required))
                    {
                        instanceId = sb.ToString();
                    }
                    deviceName = GetRegistryProperty(h, ref da, SPDRP_DEVICEDESC);
                    return;
                }
            }
            finally
            {
                SetupDiDestroyDeviceInfoList(h);
            }
        }

        /// <summary>
        /// Reads a string device registry property; empty when it cannot be read.
        /// </summary>
        private static string GetRegistryProperty(IntPtr h, ref SP_DEVINFO_DATA da, int property)
        {
            IntPtr buf = Marshal.AllocHGlobal(BUFFER_SIZE);
            try
            {
                int regType;
                int required;
                Zero(buf, BUFFER_SIZE);
                if (!SetupDiGetDeviceRegistryProperty(h, ref da, property, out regType, buf, BUFFER_SIZE, out required))
                {
                    return string.Empty;
                }
                return Marshal.PtrToStringUni(buf);
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
            }
        }

        private static void Zero(IntPtr buf, int size)
        {
            Marshal.Copy(new byte[size], 0, buf, size);
        }

        #endregion
    }
}
