using System;
using System.IO;
using System.Reflection;
using System.Text;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// 診断結果の概要(SecResult.ini)。外部製品との連携のため、最後の診断の結果と端末の識別情報を書き出します。
    /// </summary>
    public class SecresultData
    {
        /// <summary>iniのセクション名</summary>
        private const string SECTION_NAME = "SecResult";

        /// <summary>総合結果コード(BzSecCommonDefine.ResultCode)</summary>
        public int Code { get; set; }

        /// <summary>診断終了日時(yyyyMMddHHmmss)</summary>
        public string EndDateTime { get; set; }

        /// <summary>デバイスID</summary>
        public string DeviceId { get; set; }

        /// <summary>資産番号</summary>
        public string AssetNo { get; set; }

        /// <summary>管理番号(コンピュータ名)</summary>
        public string ManageNumber { get; set; }

        /// <summary>
        /// SecResult.ini を書き出します(UTF-16、既存ファイルは置き換え)。
        /// </summary>
        /// <param name="iniPath">出力先のパス</param>
        /// <returns>true=成功 false=失敗</returns>
        public bool SaveSecresultini(string iniPath)
        {
            try
            {
                // The path may be written with Windows separators (Pref\CheckResult\SecResult.ini).
                int cut = iniPath.LastIndexOfAny(new[] { '\\', '/' });
                string dir = cut > 0 ? iniPath.Substring(0, cut) : null;
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                var text = new StringBuilder();
                text.AppendLine("[" + SECTION_NAME + "]");
                text.AppendLine("Code=" + Code);
                text.AppendLine("EndDateTime=" + EndDateTime);
                text.AppendLine("DeviceID=" + DeviceId);
                text.AppendLine("AssetNo=" + AssetNo);
                text.AppendLine("ManageNumber=" + ManageNumber);
                File.WriteAllText(iniPath, text.ToString(), Encoding.Unicode);
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return false;
            }
        }
    }
}
