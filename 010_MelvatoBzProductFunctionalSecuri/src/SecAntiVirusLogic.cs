/*
 * Grades the antivirus section of a collected inventory into a category of result items, each
 * carrying a SEC- result code, an alert level from GetCode and localized text. Execute stores the
 * AntiVirus node in invAv, which every check method reads, so Execute must run before any of them.
 * The presence check runs first, and the pattern, real-time, last-scan and scan-object checks run
 * only when it yields code 0 and their own policy key is valid. Several checks branch on the OS
 * security center when its status is 1709. The pattern check can set UpdateRequired when the
 * product matches an entry of autoUpdateAVList, which a caller fills beforehand and reads
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Reflection;
using System.Text.RegularExpressions;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    ///     ウイルス対策ソフト診断
    /// </summary>
    public class SecAntiVirusLogic : BfSecurityCheckLogic
    {
        /// <summary>
        ///     インベントリデータのAntiVirusノード
        /// </summary>
        private AntiVirus invAv;

        /// <summary>
        ///     自動アップデートを行うウィルス対策サービスの表示名リスト
        /// </summary>
        public List<BzMPDicAntiVirusInfo> autoUpdateAVList = new List<BzMPDicAntiVirusInfo>();

        /// <summary>
        ///     エージェントアップデートの実行フラグ
        /// </summary>
        public bool UpdateRequired { get; set; }

        /// <summary>
        /// Both overloads only forward to the base constructor; the alarm dictionary maps result
        /// code strings to integer alarm codes, and the second overload also hands a culture to the
        /// base class.
        /// </summary>
        public SecAntiVirusLogic(Dictionary<string, int> alarmDic)
            : base(alarmDic)
        {
        }

        public SecAntiVirusLogic(Dictionary<string, int> alarmDic, CultureInfo messageCulture)
            : base(alarmDic, messageCulture)
        {
        }

        /// <summary>
        ///     ウイルス対策ソフト診断の実行
        /// </summary>
        /// <param name="data"></param>
        /// <returns>ウイルス対策ソフト診断結果</returns>
        public SecCategoryData Execute(InventryXml data)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ウイルス対策ソフト診断 開始");
            // The check methods take no parameters and read invAv, so it has to be assigned before
            // any of them runs; a later Execute call on the same instance replaces it.
            invAv = data.AntiVirus;

            var catData = new SecCategoryData(BzSecCommonDefine.TypeCategory.AntiVirus);
            try
            {
                var result = new SecItemData();

                // Each check is gated by its own policy key; with this key off, no item is
                // produced at all and the category comes back empty, since the other checks sit
                // inside this branch.
                if (BzManagePolicy.IsValid("SE_AV_ANT_CheckAntiVirus"))
                {
                    result = CheckAntiVirus();
                    catData.Item.Add(result);

                    // ウイルス対策ソフトの判定が正常な場合のみ、以降の項目を診断
                    if (result.code == 0)
                    {
                        // The dependent checks are appended in a fixed order: pattern, real time,
                        // last scan, scan object.
                        if (BzManagePolicy.IsValid("SE_AV_ANT_VirusPattern"))
                        {
                            catData.Item.Add(CheckPatternFile());
                        }

                        if (BzManagePolicy.IsValid("SE_AV_ANT_RealTime"))
                        {
                            catData.Item.Add(CheckRealTime());
                        }

                        if (BzManagePolicy.IsValid("SE_AV_ANT_LastScan"))
                        {
                            catData.Item.Add(CheckLastScan());
                        }

                        if (BzManagePolicy.IsValid("SE_AV_ANT_ScanObject"))
                        {
                            catData.Item.Add(CheckScanObject());
                        }
                    }
                }

                // A SEC-1007 item anywhere in the category sets RstFlag to '1', the same flag an
                // exception sets below.
                if (catData.Item.Exists(p => p.resultcode == "SEC-1007"))
                {
                    catData.RstFlag = '1';
                }
            }
            catch (Exception ex)
            {
                // Items already appended before the exception stay in catData and are still
                // returned, only flagged.
                NcLogger.Error(ex);
                catData.RstFlag = '1';
            }

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ウイルス対策ソフト診断 終了");
            return catData;
        }

        /// <summary>
        /// Runs a chain of stages in which the first to set resultcode wins, because each later
        /// stage first checks that resultcode is still empty; SEC-1715 is the fall-through.
        /// Example: installed, no security center node, a version present, product found in the
        /// dictionary, support date not passed, publisher not 1 and WindowsDefender absent or
        /// enabled gives SEC-1715.
        /// </summary>
        private SecItemData CheckAntiVirus()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "CheckAntiVirus() Start ");

            try
            {
                //-------------------------------
                // コレクトエラー時
                //-------------------------------
                if (!invAv.Result)
                {
                    // A failed collection returns a collect-error item at once, so none of the
                    // later invAv fields are read.
                    return GetItemCollectError("SEC-6170", "ウイルス対策", invAv.MessageId);
                }

                var itemData = new SecItemData();

                //-------------------------------
                // ウイルス対策ソフトありなし判定
                //-------------------------------
                if (!invAv.Installed)
                {
                    // ウイルス未導入
                    itemData.resultcode = "SEC-1702";
                }

                //-------------------------------
                // ウイルス対策ソフト有効無効判定
                //-------------------------------
                if (string.IsNullOrEmpty(itemData.resultcode))
                {
                    // With no security center node, or status 0, this stage leaves resultcode
                    // empty and the product checks continue.
                    if (invAv.SecurityCenter != null)
                    {
                        // OS標準セキュリティセンターで常駐状態を確認
                        int status = invAv.SecurityCenter.Status;
                        if (status != 0)
                        {
                            // セキュリティセンターのステータス（1709～1714）は、そのまま結果コードとする
                            if (status >= 1709 && status <= 1714)
                            {
                                // Example: status 1711 becomes "SEC-1711", while any other nonzero
                                // status such as 1700 becomes SEC-1005. Status 1709 also lands
                                // here, so it ends the chain with SEC-1709 before the product
                                // checks.
                                itemData.resultcode = $"SEC-{invAv.SecurityCenter.Status}";
                            }
                            else
                            {
                                itemData.resultcode = "SEC-1005";
                            }
                        }
                    }
                }

                //-------------------------------
                // ウイルス対策ソフト確認
                //-------------------------------
                int p = 0;
                // p holds the publisher number from the dictionary entry and stays 0 unless a
                // supported product was found, so the publisher test further down cannot match
                // otherwise.
                if (string.IsNullOrEmpty(itemData.resultcode))
                {
                    // 不明な製品と判定された場合、危険度は危険
                    if (string.IsNullOrEmpty(invAv.VirusSoftVersion) && invAv.WindowsDefender == null)
                    {
                        // Windows Defender以下はバージョン取得不可能
                        itemData.resultcode = "SEC-1706";
                    }
                    else if (invAv.UnknownVersion)
                    {
                        // An unknown version is graded with the same code as an unsupported
                        // product.
                        itemData.resultcode = "SEC-1703";
                    }
                    else
                    {
                        // Looks the product up by exact name in the policy dictionary; List.Find
                        // returns the first entry whose ProductName matches.
                        var avInfo = BzManagePolicyDic.GetDicAntiVirusInfo(true, 0L, null)
                            .Find(q => q.ProductName == invAv.ProductName);

                        if (avInfo == null)
                        {
                            // サポートされていない製品
                            itemData.resultcode = "SEC-1703";
                        }
                        else
                        {
                            var now = DateTime.Now.ToString("yyyyMMdd");
                            // int.Parse throws on a non-numeric Publisher, which ends in the catch
                            // and returns the exception item.
                            p = int.Parse(avInfo.Publisher);
                            // The dates are compared as yyyyMMdd strings, which order the same way
                            // as the dates; only a today strictly greater than SupportLimitDate
                            // fails, so on the limit day itself the product still counts as
                            // supported.
                            if (now.CompareTo(avInfo.SupportLimitDate) > 0)
                            {
                                // サポート終了製品
                                itemData.resultcode = "SEC-1705";
                            }
                        }
                    }
                }

                //-------------------------------     
                // ウイルス対策ソフト状態確認
                //-------------------------------
                if (string.IsNullOrEmpty(itemData.resultcode) &&
                    p == (int)AntiVirusPublisher.Symantec &&
                    invAv.Symantec != null && !invAv.Symantec.LiveUpdateInstalled)
                {
                    // Reached only for publisher value 1 whose node reports the live update
                    // component as not installed.
                    itemData.resultcode = "SEC-1704";
                }

                //-------------------------------     
                // Windows Defenderの状態確認
                //-------------------------------
                if (string.IsNullOrEmpty(itemData.resultcode) &&
                    invAv.WindowsDefender != null && !invAv.WindowsDefender.ProductEnable)
                {
                    // A present but disabled WindowsDefender node fails even after every earlier
                    // stage passed.
                    itemData.resultcode = "SEC-1716";
                }

                // 判定終了、安全と判定
                if (string.IsNullOrEmpty(itemData.resultcode))
                {
                    itemData.resultcode = "SEC-1715";
                }

                //-------------------------------
                // 返却値用       
                //-------------------------------
                itemData.title_code = "SEC-6170";
                itemData.title_name = GetMessage("SEC-6170");
                // code combines the result code with this check's alert policy through GetCode, so
                // the same result code can rate differently under different policies.
                itemData.code = GetCode(itemData.resultcode, BzManagePolicy.GetAlert("SE_AV_ANT_CheckAntiVirus"));
                itemData.explanation = GetMessage(itemData.resultcode);
                // Information shows the product name with the version appended in parentheses,
                // e.g. name X and version 1.2 give "X(1.2)"; without a version only the name is
                // shown.
                itemData.information = invAv.ProductName;
                if (!string.IsNullOrEmpty(invAv.VirusSoftVersion))
                {
                    itemData.information += $"({invAv.VirusSoftVersion})";
                }

                return itemData;
            }
            catch (Exception e)
            {
                NcLogger.Error(e);
                // Any exception, including a null invAv, yields the exception item instead of
                // propagating to Execute.
                return GetItemExceptionError("SEC-6170", "ウイルス対策");
            }
        }

        /// <summary>
        ///     ウイルス定義ファイル確認
        /// </summary>
        /// <returns></returns>
        private SecItemData CheckPatternFile()
        {
            // Grades the definitions either from the security center's Pattern flag or from
            // PatternDate, whose first eight characters are a yyyyMMdd date and whose remainder is
            // treated as a time suffix.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "CheckPatternFile() Start ");

            //-------------------------------
            // 例外発生時
            //-------------------------------
            try
            {
                var item = new SecItemData();
                // 表示用文字列
                string strDt = "";

                // Security Centerでの判定処理
                if (isSecurityCenter())
                {
                    // Under an active security center only the boolean is used, so information
                    // stays empty and no policy text is set.
                    item.resultcode = invAv.SecurityCenter.Pattern ? "SEC-1805" : "SEC-1806";
                }
                // 非Security Centerでの判定処理
                else if (string.IsNullOrEmpty(invAv.PatternDate))
                {
                    // No collected date gives SEC-1803 with empty information and no policy text.
                    item.resultcode = "SEC-1803";
                }
                else if (invAv.PatternDate == "updatefailed")
                {
                    item.resultcode = "SEC-1807";
                    NcLogger.Information(MethodBase.GetCurrentMethod(),
                        "Virus Pattern file update has failed. PatternDate：updatefailed");
                }
                else
                {
                    string strPatternDate = invAv.PatternDate;
                    string strTime = null;
                    // 後方に時刻がついている場合は日時で判定
                    if (invAv.PatternDate.Length > 8)
                    {
                        // A value longer than eight characters is split into the date part, which
                        // is parsed, and the remainder, which is appended unchanged to the
                        // displayed date.
                        strPatternDate = invAv.PatternDate.Substring(0, 8);
                        strTime = invAv.PatternDate.Substring(8);
                    }

                    // 更新日付のパース
                    var dtCheck = DateTime.ParseExact(strPatternDate, "yyyyMMdd", null);
                    // 最終更新日を取得
                    int limitDay = BzManagePolicy.GetPolicyValueAsInt("SE_AV_ANT_VirusPatternLimit");
                    // Overdue only when date plus limitDay is strictly before today: with a limit
                    // of 7, a pattern exactly 7 days old still gives SEC-1801 and one 8 days old
                    // gives SEC-1802.
                    if (dtCheck.AddDays(limitDay).CompareTo(DateTime.Today) < 0)
                    {
                        // 判定日付が更新期間を過ぎる場合、危険 
                        item.resultcode = "SEC-1802";
                    }
                    else
                    {
                        // OK
                        item.resultcode = "SEC-1801";
                    }

                    // The policy text shows the day limit read from policy.
                    item.policy = GetMessage("SEC-6157", limitDay);

                    // The date is reformatted for MessageCulture, while the time suffix is
                    // appended as collected with no separator.
                    var format = NcCultureInfo.GetDateFormat(MessageCulture, NcCultureInfo.DatePattern.YMD);
                    // 表示用文字列へ変換
                    strDt = dtCheck.ToString(format);
                    if (!string.IsNullOrEmpty(strTime))
                    {
                        strDt += strTime;
                    }
                }

                //-------------------------------
                // 返却値用       
                //-------------------------------
                item.title_code = "SEC-6171";
                item.title_name = GetMessage("SEC-6171");
                item.code = GetCode(item.resultcode,
                    BzManagePolicy.GetAlert("SE_AV_ANT_VirusPattern"));
                item.explanation = GetMessage(item.resultcode);
                item.information = strDt;

                // Only the overdue date code and the security center's out-of-date code can
                // request an update, and only for products that IsAutoUpdate matches;
                // UpdateRequired is set here but never cleared, so it stays true for later calls
                // on this instance.
                if (item.resultcode == "SEC-1802" || item.resultcode == "SEC-1806")
                {
                    // 自動アップデートが設定されている場合は、エージェントアップデートを実行
                    if (IsAutoUpdate())
                    {
                        UpdateRequired = true;
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "ウイルス定義ファイルの更新が必要");
                    }
                }

                return item;
            }
            catch (Exception e)
            {
                NcLogger.Error(e);
                return GetItemExceptionError("SEC-6171", "ウイルス対策ソフト－ウイルス定義");
            }
        }

        /// <summary>
        /// Each trimmed display name is used as a regular expression searched anywhere in the
        /// product name, so metacharacters keep their meaning and there are no implicit anchors.
        /// The first match returns true. An entry that throws, such as an empty name where
        /// Substring gets a negative length, an invalid pattern, or a null ProductName, is skipped.
        /// </summary>
        private bool IsAutoUpdate()
        {
            foreach (var avInfo in autoUpdateAVList)
            {
                try
                {
                    // Trims the last character of DisplayName into a local copy; the shared list
                    // entries stay as they are for the next call.
                    var displayName = avInfo.DisplayName.Substring(0, avInfo.DisplayName.Length - 1);
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "avInfo.DisplayName:{0}", displayName);
                    if (Regex.IsMatch(invAv.ProductName, displayName))
                    {
                        return true;
                    }
                }
                catch
                {
                    // 処理はなし
                }
            }

            return false;
        }

        /// <summary>
        ///     リアルタイム保護の有効無効確認
        /// </summary>
        /// <returns></returns>
        private SecItemData CheckRealTime()
        {
            // Maps the collected RealTimeScanResult integer to a result code; values 1 and 3 get
            // distinct codes when the security center status is 1709, and any value outside 1 to 4
            // gives SEC-1005.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "CheckRealTime() Start ");

            //-------------------------------
            // 例外発生時
            //-------------------------------
            try
            {
                var item = new SecItemData();
                switch (invAv.RealTimeScanResult)
                {
                    case (int)RealTimeScanResult.Effective:
                        item.resultcode = isSecurityCenter() ? "SEC-1908" : "SEC-1901";
                        break;
                    case (int)RealTimeScanResult.only:
                        // サービスが起動していない場合は、「リアルタイム保護機能が無効」として表示
                        item.resultcode = "SEC-1905";
                        break;
                    case (int)RealTimeScanResult.Invalidity:
                        item.resultcode = isSecurityCenter() ? "SEC-1909" : "SEC-1902";
                        break;
                    case (int)RealTimeScanResult.unkown:
                        item.resultcode = "SEC-1903";
                        break;
                    default:
                        item.resultcode = "SEC-1005";
                        break;
                }

                //-----------------
                // 返却値用
                //-----------------
                item.title_code = "SEC-6172";
                item.title_name = GetMessage("SEC-6172");
                // No information or policy text is set for this check.
                item.code = GetCode(item.resultcode,
                    BzManagePolicy.GetAlert("SE_AV_ANT_RealTime"));
                item.explanation = GetMessage(item.resultcode);

                return item;
            }
            catch (Exception e)
            {
                NcLogger.Error(e);
                return GetItemExceptionError("SEC-6172", "ウイルス対策ソフト－リアルタイム保護");
            }
        }

        /// <summary>
        ///     定時スキャンの実行回数確認
        /// </summary>
        /// <returns></returns>
        private SecItemData CheckLastScan()
        {
            // With a security center status of 1709 the result is SEC-2019, with no information or
            // policy text. Otherwise ScanObjectCode becomes the result code directly. The warning
            // code SEC-2025 can replace it when a last scan date is present.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "CheckLastScan() Start ");

            //-------------------------------
            // 例外発生時
            //-------------------------------
            try
            {
                var item = new SecItemData();
                // 表示用変数の初期化
                string txtLastScanDt = "";
                string strLimit = "";

                if (isSecurityCenter())
                {
                    item.resultcode = "SEC-2019";
                }
                else
                {
                    // 検査実行日時の取得
                    txtLastScanDt = "";

                    // ステータスコードの設定
                    item.resultcode = $"SEC-{invAv.ScanObjectCode}";

                    // 定時スキャン未実行の場合
                    if (invAv.ScanObjectCode == 2003)
                    {
                        // For code 2003 the limit value becomes the argument of the explanation
                        // message.
                        strLimit = BzManagePolicy.GetPolicyValue("SE_AV_ANT_LastScanLimit");
                    }

                    // 更新日を持っている場合
                    if (!string.IsNullOrEmpty(invAv.LastScanDate))
                    {
                        // 検査実行日時の取得
                        var dtLastScanDt = DateTime.ParseExact(invAv.LastScanDate, "yyyyMMddHHmmss", null);
                        // The last scan date must be exactly yyyyMMddHHmmss, or ParseExact throws
                        // and the exception item is returned.
                        var format = NcCultureInfo.GetDateTimeFormat(
                            MessageCulture, NcCultureInfo.DatePattern.YMD, NcCultureInfo.TimePattern.WithSecond);
                        // 表示用日付へ変換
                        txtLastScanDt = dtLastScanDt.ToString(format);

                        // 定時スキャンの最終実行日からの経過日数を取得
                        int iLimitDay = BzManagePolicy.GetPolicyValueAsInt("SE_AV_ANT_LastScanLimit");

                        // ポリシーから存在チェックをして取得する
                        int iWarningLimitDay = 0;
                        try
                        {
                            // A missing or unreadable warning key leaves the value 0, which turns
                            // the warning off below; the failure is only traced.
                            iWarningLimitDay = BzManagePolicy.GetPolicyValueAsInt("SE_AV_ANT_LastScanLimitWarning");
                        }
                        catch
                        {
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "運用ポリシーからの設定値取得に失敗しました。キー名：{0}", "SE_AV_ANT_LastScanLimitWarning");
                        }

                        // 経過日数警告設定値が「0」の場合は警告機能を使用しない
                        if (iWarningLimitDay != 0 && iWarningLimitDay < iLimitDay)
                        {
                            // The time of day is dropped so whole days are compared. Example:
                            // limit 30 and warning 20; a scan 25 days ago lies between today minus
                            // 30 and today minus 20 inclusive, so the code becomes SEC-2025. A
                            // scan 10 or 31 days ago keeps the collected code.
                            var compDate = new DateTime(dtLastScanDt.Year, dtLastScanDt.Month, dtLastScanDt.Day);
                            var warningDate = DateTime.Today.AddDays(-iWarningLimitDay);
                            var limitDate = DateTime.Today.AddDays(-iLimitDay);

                            // 経過日数の警告
                            if (compDate <= warningDate && compDate >= limitDate)
                            {
                                // This replaces whatever code ScanObjectCode produced, including
                                // 2003, and switches the message argument to the warning value.
                                item.resultcode = "SEC-2025";
                                strLimit = BzManagePolicy.GetPolicyValue("SE_AV_ANT_LastScanLimitWarning");
                            }
                        }
                    }

                    item.information = txtLastScanDt;
                    // The policy text always shows the plain limit, even when the warning code was
                    // chosen.
                    item.policy = GetMessage("SEC-6157", BzManagePolicy.GetPolicyValue("SE_AV_ANT_LastScanLimit"));
                }

                //-----------------
                // 返却値用
                //-----------------
                item.title_code = "SEC-6173";
                item.title_name = GetMessage("SEC-6173");
                item.code = GetCode(item.resultcode,
                    BzManagePolicy.GetAlert("SE_AV_ANT_LastScan"));
                item.explanation = GetMessage(item.resultcode, strLimit);

                return item;
            }
            catch (Exception e)
            {
                NcLogger.Error(e);
                return GetItemExceptionError("SEC-6173", "ウイルス対策ソフト－定時スキャン");
            }
        }

        /// <summary>
        ///     スキャン対象の確認
        /// </summary>
        /// <returns></returns>
        private SecItemData CheckScanObject()
        {
            // With a security center status of 1709 the result is SEC-2019; otherwise
            // ScanSettingObjectCode is used directly as the result code, so which codes can appear
            // depends on the collected value.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "CheckScanObject() Start ");

            //-------------------------------
            // 例外発生時
            //-------------------------------
            try
            {
                var item = new SecItemData();
                string strWarningLimit = "";

                // Security Centerでの判定処理
                if (isSecurityCenter())
                {
                    item.resultcode = "SEC-2019";
                }
                else
                {
                    item.resultcode = $"SEC-{invAv.ScanSettingObjectCode}";
                }

                //-----------------
                // 返却値用
                //-----------------
                item.title_code = "SEC-6174";
                item.title_name = GetMessage("SEC-6174");
                item.code = GetCode(item.resultcode, BzManagePolicy.GetAlert("SE_AV_ANT_ScanObject"));
                item.explanation = GetMessage(item.resultcode, strWarningLimit);
                return item;
            }
            catch (Exception e)
            {
                NcLogger.Error(e);
                return GetItemExceptionError("SEC-6174", "ウイルス対策ソフト－スキャン対象");
            }
        }

        /// <summary>
        ///     セキュリティセンターで有効と判定されているかを確認する
        /// </summary>
        /// <returns></returns>
        private bool isSecurityCenter()
        {
            // True only for a present security center node with status exactly 1709, the value on
            // which the pattern, real-time, last-scan and scan-object checks switch to their
            // security center codes.
            return invAv.SecurityCenter != null &&
                   invAv.SecurityCenter.Status == 1709;
        }

        /// <summary>
        ///     ウイルス対策ソフトの製造元
        /// </summary>
        private enum AntiVirusPublisher
        {
            /// <summary>
            ///     シマンテック
            /// </summary>
            Symantec = 1,

            /// <summary>
            ///     トレンドマイクロ
            /// </summary>
            TrendMicro = 2,

            /// <summary>
            ///     マカフィー
            /// </summary>            
            McAfee = 3,

            /// <summary>
            ///     ソフォス
            /// </summary>
            Sophos = 5
        };

        /// <summary>
        /// Values match the integers in invAv.RealTimeScanResult that CheckRealTime switches on;
        /// unkown (4) maps to SEC-1903.
        /// </summary>
        private enum RealTimeScanResult
        {
            /// <summary>
            ///     有効
            /// </summary>
            Effective = 1,

            /// <summary>
            ///     リアルタイム保護機能が有効
            /// </summary>
            only = 2,

            /// <summary>
            ///     無効
            /// </summary>
            Invalidity = 3,

            unkown = 4
        };
    }
}
