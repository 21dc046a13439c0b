/*
 * Wraps the user policy dictionary stored in BzManagePolicyDic.userDicConfigData, delegating
 * loading to BzManagePolicyDic.InitializeUserDic. The two read methods load it on demand before
 * querying version or alarm levels. CreateManagePolicyDicFile writes alarm-level data as indented
 * UTF-8 XML, then encrypts it into a .pdz file beside it and, unless debug logging is on, deletes
 * the plain XML.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;

namespace Melvato.BzProduct.Common {
    public static class BzManagePolicyUserDic{

        /// <summary>
        /// Uses NcComponent.Invalid when no component is given.
        /// </summary>
        public static bool Initialize() {
            return Initialize(NcComponent.Invalid);
        }

        public static bool Initialize(NcComponent ncc) {
            return BzManagePolicyDic.InitializeUserDic(ncc);
        }

        /// <summary>
        /// Loads the dictionary only when it is not yet loaded, using the component reported by
        /// BzManagePolicyUtil.IsRunComponent, then reads the version from it.
        /// </summary>
        public static string GetPolicyInfoVersion() {
            if (!BzManagePolicyDic.IsLoadedPolicyFile(BzManagePolicyDic.userDicConfigData)) {
                Initialize(BzManagePolicyUtil.IsRunComponent());
            }
            return BzManagePolicyDic.GetPolicyInfoVersion(BzManagePolicyDic.userDicConfigData, true);
        }

        /// <summary>
        /// An empty XML file list counts as not loaded, so the caller's component is used to
        /// initialize. The second count check returns an empty dictionary when loading found
        /// nothing, and any exception is logged and also yields the empty dictionary.
        /// </summary>
        public static Dictionary<string, int> GetUserAlarmLevel(NcComponent ncc) {
            Dictionary<string, int> result = new Dictionary<string, int>();
            try {
                if(BzManagePolicyDic.userDicConfigData.GetXmlFileList().Count == 0) {
                    Initialize(ncc);
                }
                if(BzManagePolicyDic.userDicConfigData.GetXmlFileList().Count > 0) {
                    result = BzManagePolicyDic.GetAlarmLevelDic(BzManagePolicyDic.userDicConfigData, true);
                }
            }
            catch (Exception ex) {
                NcLogger.WriteException(ex);
            }
            return result;
        }

        public static bool CreateManagePolicyDicFile(string filePath, string version, Dictionary<string, object> data) {
            XmlTextWriter xtw = null;
            bool result = false;
            string path = FileUtil.JoinPathName(filePath, string.Format("{0}{1}", "ManagePolicyUserDic", ".xml"));
            string pdzPath = FileUtil.JoinPathName(filePath, string.Format("{0}{1}", "ManagePolicyUserDic", ".pdz"));
            try {
                xtw = new XmlTextWriter(path, System.Text.Encoding.UTF8);
                xtw.Formatting = Formatting.Indented;
                xtw.Indentation = 4;

                xtw.WriteStartDocument();
                xtw.WriteStartElement("ManagePolicyDic");
                xtw.WriteStartElement("Information");
                xtw.WriteStartElement("PolicyVersion");
                xtw.WriteString(version);
                xtw.WriteEndElement();
                xtw.WriteEndElement();
                xtw.WriteComment(NcMessage.GetMessage("PLC-9008"));
                // Only the "AlarmLevel" key is written, and all other keys are ignored. Its value
                // must be a Dictionary<string, int>; any other type makes the cast throw, which
                // the catch turns into a false result.
                foreach(string key in data.Keys) {
                    if(key == "AlarmLevel") {
                        // Codes are numbered from 1 in enumeration order: two entries, say "A" at
                        // level 2 and "B" at level 3, are written with Code 1 and Code 2.
                        int code = 1;
                        Dictionary<string, int> alarmLevel = (Dictionary<string, int>)data[key];
                        foreach(string messageKey in alarmLevel.Keys) {
                            xtw.WriteStartElement("AlarmLevel");
                            xtw.WriteAttributeString("Code", string.Format("{0}", code++));
                            xtw.WriteAttributeString("MessageID", string.Format("{0}", messageKey));
                            xtw.WriteAttributeString("Level", string.Format("{0}", alarmLevel[messageKey]));
                            xtw.WriteEndElement();
                        }
                    }
                }
                xtw.WriteEndElement();
                xtw.WriteEndDocument();
                result = true;
            }
            catch (Exception ex) {
                NcLogger.WriteException(ex);
                string logMessage = NcMessage.GetMessage("PLC-1409", ex.Message);
                NcLogger.Error(MethodInfo.GetCurrentMethod(), logMessage);
                // The finally block still runs after this return, but a partial XML file is not
                // encrypted.
                return false;
            }
            finally {
                // The writer is flushed and closed before encryption so the file on disk is
                // complete.
                if (xtw != null) {
                    xtw.Flush();
                    xtw.Close();
                }
                // Encryption runs only after a successful write of an existing file; an older .pdz
                // is removed first, and the plain XML stays only when debug logging is enabled.
                if (result && FileUtil.ExistFile(path)) {
                    if (FileUtil.ExistFile(pdzPath)) {
                        FileUtil.DeleteFile(pdzPath);
                    }
                    NcCoding.EncryptOfFile(path, pdzPath);
                    //#148407 ver6.5向け Excluded
                    if (NcLogger.ValidDebug() == false) {
                        FileUtil.DeleteFile(path);
                    }
                }
                else if (result) {
                    NcLogger.Error(MethodInfo.GetCurrentMethod(), NcMessage.GetMessage("PLC-1410", path));
                    result = false;
                }
            }
            return result;
        }
    }
}
