/*
 * Reads and writes a single XML file, BzAgUniversalDiagnosis.xml, in the preference root folder,
 * converting between it and a BzAgUniversalDiagnosisXml object with XmlSerializer. LoadFile and
 * SaveFile both get their path from GetXmlFilePath, so they always address the same file. Failures
 * are logged and reported through the return value: null from loading, false from saving.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Xml;
using Melvato.Common;
using Melvato.Util;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// UniversalDiagnosisXmlファイルを操作するクラス
    /// </summary>
    public class UniversalDiagnosisXmlManager
    {
        /// <summary>ファイル名</summary>
        private const string FILE_NAME = "BzAgUniversalDiagnosis.xml";

        /// <summary>
        /// UniversalDiagnosisXmlファイルを読み込む
        /// </summary>
        /// <returns></returns>
        public static BzAgUniversalDiagnosisXml LoadFile()
        {
            System.Reflection.MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            // ファイルの読み込み
            string path = GetXmlFilePath();
            // A missing file is only logged as a warning. It returns null, the same value a parse
            // failure gives, so callers cannot tell the two cases apart from the result alone.
            if (!FileUtil.Exists(path))
            {
                NcLogger.Warning(methodBase, FILE_NAME + "が存在しません。");
                return null;
            }

            try
            {
                var serializer = new XmlSerializer(typeof(BzAgUniversalDiagnosisXml));

                using (var sr = new System.Xml.XmlTextReader(path))
                {
                    // With DTD processing prohibited, the reader throws on any document that
                    // contains a DTD. That exception is caught below and the method returns null.
                    // Setting XmlResolver to null keeps the reader from resolving external
                    // resources.
                    sr.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                    sr.XmlResolver = null;
                    var xml = (BzAgUniversalDiagnosisXml)serializer.Deserialize(sr);

                    return xml;
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(FILE_NAME + "をロードできませんでした", ex);
                return null;
            }
        }

        /// <summary>
        /// UniversalDiagnosisXmlファイルを保存する
        /// </summary>
        /// <param name="xml">保存する情報</param>
        /// <returns></returns>
        public static Boolean SaveFile(BzAgUniversalDiagnosisXml xml)
        {
            string path = GetXmlFilePath();

            // 既に存在していた場合は削除
            if (FileUtil.Exists(path))
            {
                FileUtil.DeleteFile(path);
            }

            try
            {
                var serializer = new XmlSerializer(typeof(BzAgUniversalDiagnosisXml));

                // StreamWriter creates the file anew and writes UTF-8; leaving the using block
                // closes it.
                using (var sw = new StreamWriter(path))
                {
                    serializer.Serialize(sw, xml);
                    sw.Flush();
                }
                NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(),  FILE_NAME +"を保存しました");
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(FILE_NAME + "を保存できませんでした", ex);
                return false;
            }
        }

        /// <summary>
        /// UniversalDiagnosisXmlファイルフルパスを取得
        /// </summary>
        /// <returns></returns>
        private static string GetXmlFilePath()
        {
            return FileUtil.JoinPathName(BzSecEnvironment.GetPrefRootPath(), FILE_NAME);
        }
    }
}
