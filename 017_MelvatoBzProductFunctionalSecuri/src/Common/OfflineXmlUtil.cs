/*
 * Reads and writes the LansaTra settings object with XmlSerializer. The main configuration comes
 * from a rootPath directory, where an encrypted .pdz file takes precedence over a plain .xml file.
 * Proxy settings use the same format but a per-user file named "proxy-" plus the active user's
 * SID, which is looked up through WMI. Saving writes plain XML first, encrypts it into the .pdz,
 * and then removes the plain file.
 */
using System;
using System.IO;
using System.Management;
using System.Xml.Serialization;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline.Common
{
    public class OfflineXmlUtil
    {
        private const string CONFIG_FILE_PDZ = "LansaTra.pdz";
        private const string CONFIG_FILE_XML = "LansaTra.xml";


        /// <summary>
        /// Returns false only when neither LansaTra.pdz nor LansaTra.xml exists. Decryption
        /// or parse errors are thrown to the caller.
        /// </summary>
        public static bool LoadConfigXml(string rootPath, out LansaTraXml xmlData)
        {
            return LoadXml(rootPath, "LansaTra", out xmlData);
        }

        /// <summary>
        /// Returns true only after a successful deserialization. When the .pdz exists, any .xml
        /// beside it is ignored. Read, decryption or parse errors propagate to the caller.
        /// </summary>
        private static bool LoadXml(string rootPath, string fileName, out LansaTraXml xmlData)
        {
            xmlData = null;
            string pdzFilePath = FileUtil.JoinPathName(rootPath, fileName + ".pdz");
            if (FileUtil.ExistFile(pdzFilePath))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(LansaTraXml));
                using (Stream stream = NcCoding.DecryptOfFile(pdzFilePath))
                using (System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(stream))
                {
                    // Prohibiting DTDs and clearing the resolver stops entity or schema references
                    // from being fetched; a document that carries a DTD throws instead of loading.
                    textReader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                    textReader.XmlResolver = null;
                    xmlData = (LansaTraXml)xmlSerializer.Deserialize(textReader);
                    return true;
                }
            }
            else
            {
                string xmlFilePath = FileUtil.JoinPathName(rootPath, fileName + ".xml");
                if (FileUtil.ExistFile(xmlFilePath))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(LansaTraXml));
                    using (System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(xmlFilePath))
                    {
                        textReader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                        textReader.XmlResolver = null;
                        xmlData = (LansaTraXml)xmlSerializer.Deserialize(textReader);
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// read proxy setting read from xml file.
        /// </summary>
        /// <returns></returns>
        public static LansaTraXml LoadUserProxyXml(string rootPath)
        {
            var prefix = GetUserProxyFilePrefix();
            // Uses the same .pdz-then-.xml lookup with the per-user prefix; when neither file
            // exists the result is null, which callers must handle.
            if (LoadXml(rootPath, prefix, out LansaTraXml xml))
            {
                return xml;
            }

            return null;
        }

        /// <summary>
        /// save proxy setting to Xml file.
        /// </summary>
        /// <returns></returns>
        public static void SaveProxyFile(string rootPath, LansaTraXml xmlData)
        {
            var prefix = GetUserProxyFilePrefix();
            string xmlFilePath = FileUtil.JoinPathName(rootPath, prefix + ".xml");
            string pdzFilePath = FileUtil.JoinPathName(rootPath, prefix + ".pdz");

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(LansaTraXml));
                // StreamWriter overwrites any existing plain file at this path.
                using (System.IO.TextWriter textWriter = new System.IO.StreamWriter(xmlFilePath))
                {
                    xmlSerializer.Serialize(textWriter, xmlData);
                    textWriter.Flush();
                }
                // The encryption reads the plain file just written, so it must come after the
                // writer is disposed.
                NcCoding.EncryptOfFile(xmlFilePath, pdzFilePath);
            }
            finally
            {
                // Runs on success and on failure, so the unencrypted copy is removed even when
                // serialization or encryption throws.
                if (FileUtil.ExistFile(xmlFilePath))
                {
                    FileUtil.DeleteFile(xmlFilePath);
                }
            }
        }

        private static string GetUserProxyFilePrefix()
        {
            var sid = GetActiveUserSID();
            // Without a SID the prefix is just "proxy-", a name that every user without a resolved
            // SID shares.
            if (sid == null)
                sid = string.Empty;

            return $"proxy-{sid}";
        }

        /// <summary>
        /// get active user SID
        /// </summary>
        /// <returns>user sid, If an error occurs, null is returned.</returns>
        private static string GetActiveUserSID()
        {
            var userName = OsInformation.GetActiveUserName();
            if (System.String.IsNullOrEmpty(userName))
            {
                return null;
            }

            var names = userName.Split('\\');
            if (names.Length != 2)
            {
                return null;
            }

            // Both parts are escaped because they are placed inside quoted WQL literals; for
            // example O'Neil becomes O\'Neil.
            var domainName = EscapeWql(names[0]);
            var accountName = EscapeWql(names[1]);
            try
            {
                var q = new ManagementObjectSearcher(
                    $"SELECT SID FROM Win32_UserAccount Where Domain='{domainName}' and Name='{accountName}'");
                foreach (ManagementObject o in q.Get())
                {
                    // The first matching account's SID is returned; if nothing matches, the loop
                    // ends and null is returned.
                    return (string) o["SID"];
                }
            }
            catch (NotImplementedException)
            {
                // no WMI on this host: the account running this process
                return UserInformation.CurrentUserSid().Value;
            }
            catch (Exception ex)
            {
                // Any other failure is logged and turns into a null SID, which falls back to the
                // shared prefix.
                NcLogger.Error(ex);
            }

            return null;
        }

        private static string EscapeWql(string value)
        {
            // Backslashes are doubled before quotes are escaped, so the backslash added for a
            // quote is not doubled again.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
