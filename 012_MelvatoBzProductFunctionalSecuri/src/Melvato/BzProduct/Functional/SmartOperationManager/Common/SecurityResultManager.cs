/*
 * Reads a security check result XML file into a SecResultXml through XmlSerializer and reports
 * success as a bool. The out parameter is set to a new empty SecResultXml before any check, so
 * callers get a non-null object even when the file is missing or cannot be parsed. Only a
 * successful deserialization replaces it.
 */
using System;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SmartOperationManager.Common
{
    /// <summary>
    /// セキュリティ診断結果管理クラス
    /// </summary>
    public class SecurityResultManager
    {
        /// <summary>
        /// 診断結果XMLロードします。
        /// </summary>
        /// <param name="filePath">treated data XML path</param>
        /// <returns>true:success/false:failure</returns>
        public static bool LoadResultXMLFile(string filePath, out SecResultXml resultXml)
        {
            MethodBase meth = MethodBase.GetCurrentMethod();
            resultXml = new SecResultXml();
            if (FileUtil.Exists(filePath))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SecResultXml));
                using (XmlTextReader reader = new XmlTextReader(filePath))
                {
                    // Clearing the resolver stops the reader from fetching external DTDs or
                    // entities named in the file.
                    reader.XmlResolver = null;
                    try
                    {
                        // Only InvalidOperationException is caught, which is how XmlSerializer
                        // reports malformed or mismatched content; other exceptions reach the
                        // caller.
                        resultXml = (SecResultXml)serializer.Deserialize(reader);
                    }
                    catch (InvalidOperationException ioex)
                    {
                        NcLogger.Error(ioex);
                        return false;
                    }
                }
            }
            else
            {
                // エラーログ出力
                NcLogger.Error(meth, "結果ファイルが存在しません。");
                return false;
            }

            return true;
        }
    }
}
