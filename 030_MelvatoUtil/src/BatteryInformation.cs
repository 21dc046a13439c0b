/*
 * Reads battery data from the WMI class Win32_Battery and copies it into Win32Battery objects by
 * reflection. The overload without arguments calls the name-filtered one. That overload enumerates
 * the instances and copies each WMI value into the public property of the same name, converting it
 * by the property's type code. It then sets the enum properties from the raw codes. PowerStatus is
 * returned directly from SystemInformation.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Reflection;
using System.Globalization;
using Melvato.Util.Collections;
using System.Windows.Forms;

namespace Melvato.Util
{
    /// <summary>
    /// バッテリー状態を取得するクラス
    /// </summary>
    public static class BatteryInformation
    {
        /// <summary>
        /// PowerStatus を表すオブジェクトを取得します。
        /// </summary>
        /// <returns></returns>
        public static PowerStatus PowerStatus()
        {
            return SystemInformation.PowerStatus;
        }

        #region Win32_Battery

        /// <summary>
        /// バッテリー情報を表す WIN32_Battery のプロパティを取得します。
        /// </summary>
        /// <returns></returns>
        public static Win32Battery[] Win32Battery()
        {
            // A null name turns off the name filter, so every Win32_Battery instance is returned.
            return Win32Battery(null);
        }

        /// <summary>
        /// バッテリー情報を表す WIN32_Battery のプロパティを取得します。
        /// </summary>
        /// <returns></returns>
        public static Win32Battery[] Win32Battery(string deviceName)
        {
            try
            {
                List<Win32Battery> battery = new List<Win32Battery>();

                // Public instance properties, inherited ones included, drive the copy; each is
                // filled from the WMI property with the same name, so renaming one breaks its
                // mapping.
                PropertyInfo[] propertyInfoArray = typeof(Win32Battery).GetProperties(BindingFlags.Instance | BindingFlags.Public);
                DateTimeFormatInfo dtfi = new DateTimeFormatInfo();

                ManagementClass operatingSystem = new ManagementClass("Win32_Battery");
                ManagementObjectCollection data = operatingSystem.GetInstances();
                foreach (ManagementObject item in data)
                {
                    // The match on Name ignores case; a null or empty name accepts every instance.
                    if (string.IsNullOrEmpty(deviceName)
                        || deviceName.Equals(item.Properties["Name"].Value.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        Win32Battery disk = new Win32Battery();
                        foreach (PropertyInfo propertyInfo in propertyInfoArray)
                        {
                            // A failure converting one property is ignored, so the remaining
                            // properties of the same object are still filled.
                            try
                            {
                                #region モニタ属性を設定しない情報
                                if ("PowerStatus".Equals(propertyInfo.Name))
                                {
                                    disk.PowerStatus = SystemInformation.PowerStatus;
                                    continue;
                                }
                                #endregion モニタ属性を設定しない情報

                                // These properties are not read from WMI; the first three are
                                // derived from raw codes after this loop.
                                if (CollectionExtensions.Exists(propertyInfo.Name, new string[] { "DeviceStatus", "BatteryChargeStatus", "ChemicalMaterial", "Win32BatteryStatus" }))
                                {
                                    continue;
                                }

                                Object propertyValue = item.Properties[propertyInfo.Name].Value;
                                // A null WMI value leaves the property at its default, for example
                                // zero for numeric fields.
                                if (propertyValue == null)
                                {
                                    continue;
                                }

                                TypeCode typeCode = Type.GetTypeCode(propertyInfo.PropertyType);
                                if (typeCode.Equals(TypeCode.String)
                                    || typeCode.Equals(TypeCode.Empty))
                                {
                                    propertyInfo.SetValue(disk, propertyValue.ToString(), null);
                                }
                                else if (typeCode.Equals(TypeCode.DateTime))
                                {
                                    // WMI datetimes use the DMTF form; the first 18 characters are
                                    // 14 date-time digits, the dot and three fraction digits, so
                                    // any further fraction digits and the UTC offset are dropped.
                                    propertyInfo.SetValue(disk, DateTime.ParseExact(propertyValue.ToString().Substring(0, 18), @"yyyyMMddHHmmss.fff", dtfi), null);
                                }
                                else
                                {
                                    // Numbers are converted to the property's type code; for
                                    // example, a Chemistry value of 6 is stored as ushort 6, which
                                    // the mapping below turns into LithiumIon.
                                    propertyInfo.SetValue(disk, Convert.ChangeType(propertyValue, typeCode), null);
                                }
                            }
                            catch { }
                        }

                        // Raw codes are mapped to enums only after every property has been copied,
                        // with each enum's Unknown member passed as the default.
                        disk.DeviceStatus = EnumUtil.Parse(disk.Availability, Win32Device.DeviceStatusCode.Unknown);
                        disk.BatteryChargeStatus = EnumUtil.Parse(disk.BatteryStatus, Melvato.Util.Win32Battery.BatteryChargeStatusCode.Unknown);
                        disk.ChemicalMaterial = EnumUtil.Parse(disk.Chemistry, Melvato.Util.Win32Battery.ChemicalMaterials.Unknown);
                        battery.Add(disk);
                    }
                }
                if (data != null) { data.Dispose(); }
                return battery.ToArray();
            }
            catch (Exception e)
            {
                // Any other exception is wrapped with the original as its inner exception, so
                // callers need to catch only ManagementException.
                throw e is ManagementException ? e : new ManagementException(e.Message, e);
            }
        }

        #endregion Win32_Battery
    }
}
