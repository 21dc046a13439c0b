/*
 * Runs the OS category of a security check over already collected inventory data and turns each
 * enabled item into a result entry with a code, alert level and message. Execute stores the OS,
 * update and OS setting inventory in fields and then calls each policy-enabled check in a fixed
 * order; the checks read those fields, so Execute must run first. The OS support check matches the
 * inventory against a policy dictionary of supported OS entries. It may then replace the support
 * limit date using Windows 10 build and update deferral registry values, or Windows 7 extended
 * security licenses found through WMI. Each check catches its own exceptions and returns an error
 * item instead, and the update check sets UpdateRequired when its result code means updates are
 * needed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Globalization;
using Microsoft.Win32;
using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Exceptions;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using System.Management;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// OS診断ロジッククラス
    /// </summary>
    public class SecOSLogic : BfSecurityCheckLogic
    {

        /// <summary>
        /// Policy-managed location that GetDwordForDeferUpgrade reads first; a value found here
        /// takes precedence over the locally set value under REGKEY_DEFER_UPDATE.
        /// </summary>
        private const string REGKEY_POLICIES_DEFER_UPDATE = @"SOFTWARE\Policies\Microsoft\Windows\WindowsUpdate";

        /// <summary>
        /// 更新プログラムを遅らせる設定レジストリキーパス
        /// </summary>
        private const string REGKEY_DEFER_UPDATE = @"software\microsoft\windowsupdate\UX\Settings";

        /// <summary>
        /// 機能更新プログラムのホールド日数を保持するレジストリエントリ名
        /// </summary>
        private const string REG_DEFER_UPDATE_ENTRY = @"DeferUpgrade";

        /// <summary>
        /// 機能更新プログラムの選択したチャンネルを保持するレジストリエントリ名
        /// </summary>
        private const string REG_BRACH_READINESS_LEVEL_ENTRY = @"BranchReadinessLevel";

        /// <summary>
        /// OS情報　インベントリ情報
        /// </summary>
        private OSInfo invOS;

        /// <summary>
        /// Wsus　インベントリ情報
        /// </summary>
        private Wsus invWsus;

        /// <summary>
        /// OS設定　インベントリ情報
        /// </summary>
        private OsSetting invOsSetting;

        /// <summary>
        /// OS更新チェック未実施フラグ
        /// </summary>
        public bool UpdateRequired { get; set; } = false;

        /// <summary>
        /// SecOSLogicコンストラクタ
        /// </summary>
        /// <param name="alarmDic">緊急度辞書</param>
        public SecOSLogic(Dictionary<string, int> alarmDic) : base(alarmDic) { }


        /// <summary>
        /// SecOSLogicコンストラクタ
        /// </summary>
        /// <param name="alarmDic">緊急度辞書</param>
        /// <param name="messageCulture">メッセージのカルチャ</param>
        public SecOSLogic(Dictionary<string, int> alarmDic, System.Globalization.CultureInfo messageCulture) : base(alarmDic, messageCulture) { }


        /// <summary>
        /// OS診断処理
        /// </summary>
        /// <param name="data">入力データ</param>
        /// <returns>診断結果</returns>
        public SecCategoryData Execute(InventryXml data)
        {
            // The three inventory parts are stored in fields because the private check methods
            // read them rather than taking parameters, so they always see whatever the most recent
            // Execute call stored.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "OS診断 開始");

            //インベントリ情報
            invOS = data.OSInfo;
            invWsus = data.Wsus;
            invOsSetting = data.OsSetting;

            //戻り値宣言
            SecCategoryData retData = new SecCategoryData(BzSecCommonDefine.TypeCategory.OS);

            // Each check runs only when its policy switch is on, so the item list holds between
            // zero and five entries in the order below. An exception that escapes a check marks
            // the whole category as failed with RstFlag '1', and the items added before it are
            // still returned.
            try
            {
                //OS情報チェック
                if (BzManagePolicy.IsValid("SE_OS_OSI_CheckOSInfo"))
                {
                    retData.Item.Add(CheckOsInfo());
                }

                //WSUSチェック
                if (BzManagePolicy.IsValid("SE_OS_WSU_CheckWsus"))
                {
                    retData.Item.Add(CheckWsus());
                }

                //Guestアカウントチェック
                if (BzManagePolicy.IsValid("SE_OS_OSS_CheckGuestAccount"))
                {
                    retData.Item.Add(CheckGuestAccount());
                }

                //共有フォルダチェック
                if (BzManagePolicy.IsValid("SE_OS_OSS_CheckShareFolder"))
                {
                    retData.Item.Add(CheckShareFolder());
                }

                //ようこそ画面チェック
                if (BzManagePolicy.IsValid("SE_OS_OSS_WelcomeScreen"))
                {
                    retData.Item.Add(CheckWelcomeScreen());
                }

                // An item carrying result code SEC-1007 also marks the category as failed, even
                // though every check returned normally.
                if (retData.Item.Exists(p => p.resultcode == "SEC-1007"))
                {
                    retData.RstFlag = '1';
                }

            }
            catch (Exception e)
            {
                NcLogger.Error(e);
                retData.RstFlag = '1';
            }

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "OS診断 終了");

            return retData;
        }

        /// <summary>
        /// 機能更新プログラムのホールド日数を取得する
        /// </summary>
        /// <param name="entryName">エントリ名</param>
        /// <param name="value">値</param>
        /// <returns>true: 取得成功、false: 取得失敗</returns>
        private static bool GetDwordForDeferUpgrade(string entryName, out uint value)
        {
            // 事前に管理者が強制する値を取得

            try
            {
                // Returns true on the first source that yields a value: the policy key first, then
                // the local settings key. A missing key or a missing entry is expected and falls
                // through silently, while any other error is logged as a warning and also falls
                // through.
                value = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, REGKEY_POLICIES_DEFER_UPDATE, entryName);
                return true;
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // OK
            }
            catch (NcRegistryNameNotFoundException)
            {
                // OK
            }
            catch (Exception e)
            {
                NcLogger.Warning(e);
            }

            // ローカルで設定されている値を取得

            try
            {
                // On a 64-bit OS the local value is read through Registry64Util with the base key
                // object; on a 32-bit OS the common helper reads the same path.
                if (OsInformation.Is64BitOS())
                {
                    // 64bit OS
                    value = Registry64Util.GetDword(Registry.LocalMachine, REGKEY_DEFER_UPDATE, entryName);
                }
                else
                {
                    // 32bit OS
                    value = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, REGKEY_DEFER_UPDATE, entryName);
                }
                return true;
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // OK
            }
            catch (NcRegistryNameNotFoundException)
            {
                // OK
            }
            catch (Exception e)
            {
                NcLogger.Warning(e);
            }

            // 取得失敗

            value = 0;
            // Both sources failed, so the out value is forced to 0. Callers must check the return
            // value first, because 0 is also a meaningful DeferUpgrade setting for
            // GetOsInfoForSupportCheck.
            return false;
        }

        /// <summary>
        /// Windows10Build番号に対応するOSSupportInfoを返す
        /// </summary>
        /// <param name="data">対応OS情報</param>
        /// <returns>適用するOS情報 (取得できないときはnull)</returns>
        private BzMPDicOSInfo GetOsInfoForSupportCheck(BzMPDicOSInfo data)
        {
            // Windows 10 以外は終了

            if (data.MajorVersion != "10" || data.MinorVersion != "0")
            {
                // Entries other than version 10.0, and server systems, are returned unchanged, so
                // only Windows 10 client builds get a build-specific support date and display
                // suffix.
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "Not Win10");
                return data;
            }

            if (OsInformation.GetOsClassification().IsServer)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "Server os.");
                return data;
            }

            // ビルド番号リストを取得

            List<BzMPDicOSInfoWin10BuildNo> buildNoList = BzManagePolicyDic.GetDicOSInfoWin10BuildNo();

            // With an empty build list the input entry is returned untouched, without any build
            // number appended to its short name.
            if (buildNoList.Count <= 0)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "No BuildNoList");
                return data;
            }
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "BuildNoList Num={0}", buildNoList.Count);

            // 取得したビルド番号から該当対応を取得

            BzMPDicOSInfoWin10BuildNo buildNoData = buildNoList.Find(p => p.BuildNo == invOS.BuildNo.ToString() && p.EditionMMS == invOS.EditionMMS);

            // The inventory build number and edition must both match one dictionary row. A build
            // or edition the dictionary does not list yields null, which CheckOsInfo reports as
            // SEC-1103.
            if (buildNoData == null)
            {
                // 該当なし
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "不明なビルド番号 {0}, エディション {1}", invOS.BuildNo, invOS.EditionMMS);
                return null;
            }

            //表示用ビルド番号取得

            string buildNoStr = "";

            // The suffix prefers the display build number and falls back to the raw build number;
            // for example, an empty DisplayBuildNo with BuildNo "12345" gives " (12345)".
            if (buildNoData.DisplayBuildNo == null || string.IsNullOrEmpty(buildNoData.DisplayBuildNo))
            {
                buildNoStr = " (" + buildNoData.BuildNo + ")";
            }
            else
            {
                buildNoStr = " (" + buildNoData.DisplayBuildNo + ")";
            }

            //ビルド番号によるOS情報補正を行うかどうか                

            try
            {
                // ポリシー
                if (!BzManagePolicy.GetPolicyValueAsBool("SE_OS_OSI_Win10BuildNoCheck"))
                {
                    // With the build policy off, the dictionary date is kept and only the suffix
                    // is added. This appends to the caller's object itself, whereas the date
                    // adjustment below works on a clone.
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "Policy Off");
                    data.ProductShortName += buildNoStr;
                    return data;
                }
            }
            catch (NcFileOperationException)
            {
                // Only NcFileOperationException is treated as an unreadable policy and handled
                // like policy off; any other exception from the policy read leaves this method.
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "ポリシー値の読み込み失敗 {0}", "SE_OS_OSI_Win10BuildNoCheck");
                data.ProductShortName += buildNoStr;
                return data;
            }

            // 対応OS情報を作成

            BzMPDicOSInfo retData = data.Clone();

            // レジストリからホールド日数を取得してサポート切れ日を上書きする

            if (18362 <= invOS.BuildNo)
            {
                // 1903以降はCBBのサポート切れ日を適用する
                retData.SupportLimitDate = buildNoData.SupportLimitDateCBB;

                // From build 18362 on, the registry is not read at all and the CBB date always
                // applies.
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "Windows 10 May 2019 Update(バージョン1903)以降のOSです。 SupportLimitDate={0}", retData.SupportLimitDate);
            }
            else
            {
                // Windows 10 May 2019 Update(バージョン1903)以前

                uint readinessLevel;

                // Before build 18362 the update channel decides. BranchReadinessLevel is tried
                // first, and DeferUpgrade is consulted only if that entry is absent from both
                // registry sources. Example: when neither entry exists, both lookups fail,
                // deferUpgrade becomes 1 and the CBB date is used.
                if (GetDwordForDeferUpgrade(REG_BRACH_READINESS_LEVEL_ENTRY, out readinessLevel))
                {
                    // 機能更新プログラムを受け取るビルドチャンネルの入手先対象レジストリが存在する場合LTSを判定した上でサポート期限を更新する

                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "readinessLevel={0}", readinessLevel);

                    // Only the value 32 selects the CBB date; any other readiness level, including
                    // 0, selects the CB date.
                    if (readinessLevel == 32)
                    {
                        // 対象が32の場合、LTS指定'CBB'の設定としてサポート期間を当てはめる
                        retData.SupportLimitDate = buildNoData.SupportLimitDateCBB;
                    }
                    else
                    {
                        // それ以外の場合、通常一般ビルドチャンネル'CB'の設定としてサポート期間を当てはめる
                        retData.SupportLimitDate = buildNoData.SupportLimitDateCB;
                    }
                }
                else
                {
                    // 機能更新プログラムを受け取るビルドチャンネルの入手先対象レジストリが存在しない場合

                    uint deferUpgrade;

                    // A missing DeferUpgrade entry is treated as 1, so a machine without this
                    // setting gets the CBB date rather than the CB date.
                    if (!GetDwordForDeferUpgrade(REG_DEFER_UPDATE_ENTRY, out deferUpgrade))
                    {
                        deferUpgrade = 1;
                    }

                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "deferUpgrade={0}", deferUpgrade);

                    if (deferUpgrade == 1)
                    {
                        // 延期あり
                        retData.SupportLimitDate = buildNoData.SupportLimitDateCBB;
                    }
                    else if (deferUpgrade == 0)
                    {
                        // 延期なし
                        retData.SupportLimitDate = buildNoData.SupportLimitDateCB;
                    }
                    else
                    {
                        // Values other than 0 and 1 throw. The exception leaves this method and is
                        // caught by the outer handler in CheckOsInfo, which returns an exception
                        // error item for the whole OS check.
                        throw new SecurityCollectException("I don't know deferUpgrade = " + deferUpgrade);
                    }
                }
            }

            // The chosen date must be an eight-character yyyyMMdd string because CheckOsInfo
            // compares it as text against today's date. An empty value or one of the wrong length
            // throws here instead of producing a misleading comparison.
            if (string.IsNullOrEmpty(retData.SupportLimitDate))
            {
                throw new SecurityCollectException("SupportLimitDate is empty. buildNo=" + invOS.BuildNo);
            }

            if (retData.SupportLimitDate.Length != 8)
            {
                throw new SecurityCollectException("SupportLimitDate is not yyyyMMdd. buildNo=" + invOS.BuildNo);
            }

            // The parsed number is not kept. The call exists only so that a non-numeric date
            // throws a FormatException, which the outer catch in CheckOsInfo turns into an
            // exception error.
            int.Parse(retData.SupportLimitDate);

            // The suffix goes onto the clone, so the returned entry differs from the input in both
            // its date and its name.
            retData.ProductShortName += buildNoStr;
            return retData;
        }

        /// <summary>
        /// Win7のESU用に最適なOS情報を取得する
        /// </summary>
        /// <param name="data">Win7の対応OS情報</param>
        /// <param name="oslist">対応OS情報一覧</param>
        /// <returns>適用するOS情報 (取得できないときはnull)</returns>
        private Melvato.BzProduct.Common.BzMPDicOSInfo GetOsInfoForWin7ESUCheck(
            Melvato.BzProduct.Common.BzMPDicOSInfo       data,
            System.Collections.Generic.List<BzMPDicOSInfo> oslist)
        {
            // Only Windows 6.1 client systems are reworked here. Other versions, servers, and an
            // empty ESU dictionary all return the entry unchanged.
            NcLogger.Information(MethodBase.GetCurrentMethod(),    "GetOsInfoForWin7ESUCheck() 開始");

            // Win7用でなければ、終了
            if (data.MajorVersion != "6" || data.MinorVersion != "1")
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(),    "GetOsInfoForWin7ESUCheck() Windows 7系の対象外OSです。");
                NcLogger.Information(MethodBase.GetCurrentMethod(),    "GetOsInfoForWin7ESUCheck() 終了");
                return data;
            }

            // Win7Serverの場合は対象外
            if (OsInformation.GetOsClassification().IsServer)
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(),    "GetOsInfoForWin7ESUCheck() サーバを対象外とする。");
                NcLogger.Information(MethodBase.GetCurrentMethod(),    "GetOsInfoForWin7ESUCheck() 終了");
                return data;
            }

            // ESU情報リストを取得
            System.Collections.Generic.List<BzMPDicWin7ESUInfo> esuInfos = BzManagePolicyDic.GetDicWin7ESUInfo();

            // ESUの情報が取得できなかった場合、終了
            if (esuInfos.Count <= 0)
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(),    "GetOsInfoForWin7ESUCheck() ポリシー辞書よりESUの延長サポート期限に関する情報が存在しません。");
                NcLogger.Information(MethodBase.GetCurrentMethod(),    "GetOsInfoForWin7ESUCheck() 終了");
                return data;
            }

            // ESUが適用されているかどうかの区分チェック用
            Melvato.BzProduct.Common.BzMPDicOSInfo win7ESUFomalOsData = null;

            // SPマイナーバージョンが1のもの(ESU用の情報)は、ESU未適用時の判定対象外とする
            if(data.ServicePackMinorVersion == "1")
            {
                // The input can itself be the SP minor version 1 row when CheckOsInfo found it
                // only through its fallback lookup. Clearing it makes the no-license path return
                // null, so that row is used only when an ESU license is actually found.
                data = null;
            }

            // ESU用の対応OS情報を取得
            win7ESUFomalOsData = oslist.Find(p =>
                p.MajorVersion          == invOS.MajorVersion.ToString()                       &&
                p.MinorVersion          == invOS.MinorVersion.ToString()                       &&
                p.SuitePersonal         == invOS.SuitePersonal.ToString()                      &&
                p.ServicePackMajorVersion == invOS.ServicePackMajorVersion.ToString()          &&
                p.ServicePackMinorVersion == "1"                                               &&
                p.Is64BitOS             == invOS.Is64BitOS                                     &&
                p.ProductNameVersion    == invOS.ProductNameVersion
            );

            // WMIから取得したESU情報を格納
            List<string> esuNameList;

            // WMIからESU情報を取得する
            try
            {
                // The lookup above picks the dictionary row with SP minor version "1" that
                // otherwise matches the inventory, or null when none exists. A failing WMI query
                // is logged and rethrown as NcOsCommandNotFoundException, which CheckOsInfo
                // catches and reports as SEC-1105 without a product name.
                GetWMIOsName(out esuNameList);
            }
            catch (Exception e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetWMIOsName() WMIよりOS名リストを取得する処理に例外が発生。内容：{0}", e.Message);
                throw new NcOsCommandNotFoundException("GetWMIOsName() WMIよりOS名リストを取得する処理に例外が発生。");
            }

            // 適用されているESUの情報についてのフラグ
            bool esuApplied = false;

            // 適用されているESUパッチ名を格納する(チェック結果レポートにおいて表示するメッセージに利用する。)
            string esuPatchName = "";

            //デフォルト値
            string newSupportLimitDate  = "00000000";
            // Both dates start at "00000000" so that any real yyyyMMdd date compares greater.
            // applySupportLimitDate tracks the latest date among licenses found on the machine,
            // and newSupportLimitDate tracks the latest date among all dictionary rows.
            string applySupportLimitDate = "00000000";

            // WMIから取得したリストからESUパッチ名が含まれているかチェックする。
            foreach (Melvato.BzProduct.Common.BzMPDicWin7ESUInfo info in esuInfos)
            {
                // Each dictionary row counts at most once, because the inner loop stops at the
                // first installed license name that contains the row's OsName. Example: row A with
                // date D1 and row B with a later date D2, with only A's name installed, give
                // applySupportLimitDate D1, esuPatchName A and newSupportLimitDate D2.
                foreach(string esuName in esuNameList)
                {
                    if(esuName.Contains(info.OsName))
                    {           
                        esuApplied = true;

                        // 最も遅いサポート期限のものを採用する
                        if (info.SupportLimitDateESU.CompareTo(applySupportLimitDate) > 0)
                        {
                            applySupportLimitDate = info.SupportLimitDateESU;
                            esuPatchName = info.OsName;
                        }
                        break;
                    }
                }

                if (info.SupportLimitDateESU.CompareTo(newSupportLimitDate) > 0)
                {
                    // Updated for every row, installed or not, so it ends as the latest ESU date
                    // anywhere in the dictionary.
                    newSupportLimitDate = info.SupportLimitDateESU;
                }
            }

            // ESUパッチが適用されている場合
            if (esuApplied)
            {
                // ESUが適用されているのにESU用の対応OS情報がない場合は判定不可
                if (win7ESUFomalOsData == null)
                {
                    // A license was found, but the dictionary has no SP minor version 1 row to
                    // carry its date, so the caller reports SEC-1103.
                    return null;
                }

                NcLogger.Information(MethodBase.GetCurrentMethod(), "GetOsInfoForWin7ESUCheck() Windows 7の拡張セキュリティ更新プログラムが適用されています。");
                // The ESU row takes the latest installed license date, and the " (ESU)" marker in
                // its short name is replaced by the license name in parentheses. A name without
                // that marker stays as it is.
                win7ESUFomalOsData.SupportLimitDate = applySupportLimitDate;
                esuPatchName = " (" + esuPatchName + ")";

                win7ESUFomalOsData.ProductShortName = win7ESUFomalOsData.ProductShortName.Replace(" (ESU)", esuPatchName);

                NcLogger.Information(MethodBase.GetCurrentMethod(), "GetOsInfoForWin7ESUCheck() OSの略式名称:{0}", win7ESUFomalOsData.ProductShortName);
                NcLogger.Information(MethodBase.GetCurrentMethod(), "GetOsInfoForWin7ESUCheck() 終了");
                return win7ESUFomalOsData;
            }
            //ESUパッチが適用されていない場合
            else
            {
                // data is null here only when the input was the SP minor version 1 row and no
                // license was found.
                if (data == null)
                {
                    return null;
                }

                // Professional SP1 / Enterprise SP1 の場合のみ評価を変更する
                if((data.SuitePersonal == "4" || data.SuitePersonal == "48") && data.ServicePackMajorVersion == "1")
                {
                    // ポリシー「SE_OS_OSI_Win7ESUCheck」の値によって評価を変更

                    //ポリシー取得用
                    int win7ESUCheckFlag = 0;

                    //ポリシー値取得
                    try
                    {
                        // Only SuitePersonal "4" or "48" with service pack major version 1 reach
                        // this policy. A read failure leaves the flag at 0, and any value other
                        // than 1 or 2 keeps the dictionary date. Value 1 applies
                        // newSupportLimitDate, the latest known ESU date, even though no license
                        // is installed. Value 2 writes "99999999", which compares greater than any
                        // yyyyMMdd date, so the system is never reported as expired.
                        win7ESUCheckFlag = BzManagePolicy.GetPolicyValueAsInt("SE_OS_OSI_Win7ESUCheck"); ;
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "GetOsInfoForWin7ESUCheck() Win7ESUCheckFlag = {0}", win7ESUCheckFlag);
                    }
                    catch (Exception e)
                    {
                        NcLogger.TraceException(e);
                    }
                    
                    if (win7ESUCheckFlag == 1)
                    {
                        // ESU情報の最も遅いサポート期限を適用する
                        data.SupportLimitDate = newSupportLimitDate;
                    }
                    else if (win7ESUCheckFlag == 2)
                    {
                        // 診断判定をしないとしている場合は、サポート期限を支障がない日付として書き直す。
                        data.SupportLimitDate = "99999999";
                    }

                    NcLogger.Information(MethodBase.GetCurrentMethod(), "GetOsInfoForWin7ESUCheck() OSの略式名称:{0}", data.ProductShortName);
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "GetOsInfoForWin7ESUCheck() 終了");
                    return data;

                }
                else
                {
                    // Other editions and service packs keep the dictionary date unchanged.
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "GetOsInfoForWin7ESUCheck() Not Windows 7 Professional SP1 or Windows 7 Enterprise SP1");
                    return data;
                }
            }
        }

        /// <summary>
        /// WMIよりOS名一覧を取得する
        /// </summary>
        /// <param name="osNameList">OS名一覧</param>
        private static void GetWMIOsName(out List<string> osNameList)
        {
            // 自身のメソッド名
            System.Reflection.MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            // Fills the list with names of licensing products that match the query and report a
            // partial product key. An empty list means no matching license was returned.
            NcLogger.Information(methodBase, "GetWMIOsName() WMI よりOS名を取得する処理を開始。");

            // リストを初期化する。
            osNameList = new List<string>();

            //WMIに接続し、検索条件を追加する
            ManagementScope managementScope = new ManagementScope(@"\\.\ROOT\cimv2");
            // WQL LIKE treats % as a wildcard, so any name starting with "Windows" and containing
            // "ESU" matches.
            ObjectQuery objectQuery = new ObjectQuery("SELECT NAME FROM SoftwareLicensingProduct where Name like 'Windows%ESU%' And PartialProductKey<> null");

            // The searcher is disposed after enumeration, and rows with a null Name are skipped.
            // Exceptions from connecting or querying propagate to the caller.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(managementScope, objectQuery))
            {
                // WMIによる検索処理を行い、結果をコレクションに格納。
                foreach (ManagementObject managementObject in searcher.Get())
                {
                    // もしOS名がNULLではなかった場合
                    if (managementObject["Name"] != null)
                    {
                        // OS名リストに、格納
                        osNameList.Add((string)managementObject["Name"]);
                    }
                }
            }

            NcLogger.Information(methodBase, "GetWMIOsName() WMI よりOS名を取得する処理を終了。");
        }


        /// <summary>
        /// OS情報の状態チェック
        /// </summary>
        /// <returns>診断結果</returns>
        private SecItemData CheckOsInfo()
        {
            // Any exception not handled inside, including those thrown by
            // GetOsInfoForSupportCheck, ends in the catch below and yields an exception error item
            // for SEC-6179.
            try
            {
                // クラス情報収集の結果によって処理分岐
                if (this.invOS.Result == false)
                {
                    //Win7の場合は、メッセージIDを変更させる
                    if (this.invOS.MajorVersion.ToString() == "6")
                    {
                        // When OS inventory collection failed on a Windows 7 client, a WMI probe
                        // runs. If it throws, the error item carries SEC-1105 instead of the
                        // inventory's own message id; if it succeeds, the code falls through to
                        // the ordinary collection error.
                        if (this.invOS.MinorVersion.ToString() == "1" && !Melvato.Util.OsInformation.GetOsClassification().IsServer)
                        {
                            List<string> esuNameList = new List<string>();

                            //WMIからESU情報を取得する
                            try
                            {
                                GetWMIOsName(out esuNameList);
                            }
                            catch (Exception e)
                            {
                                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetWMIOsName() WMIよりOS名リストを取得する処理に例外が発生。内容：{0}", e.Message);

                                // エラーの詳細情報を含めた処理失敗とする
                                return this.GetItemCollectError("SEC-6179", "オペレーティングシステム", "SEC-1105");
                            }
                        }
                    }

                    // 戻り値を返す。
                    return this.GetItemCollectError("SEC-6179", "オペレーティングシステム", this.invOS.MessageId);
                }

                // 戻り値
                SecItemData retValue = new SecItemData();

                // 項目コードと名称
                retValue.title_code = "SEC-6179";
                retValue.title_name = this.GetMessage("SEC-6179");

                // 対応OS情報一覧を取得
                List<BzMPDicOSInfo> osInfoList = BzManagePolicyDic.GetDicOSInfo();

                //サポート情報の適切なOS情報を検索
                BzMPDicOSInfo myOsInfo = osInfoList.Find(p =>
                    p.MajorVersion          == invOS.MajorVersion.ToString()                       &&
                    p.MinorVersion          == invOS.MinorVersion.ToString()                       &&
                    p.SuitePersonal         == invOS.SuitePersonal.ToString()                      &&
                    p.ServicePackMajorVersion == invOS.ServicePackMajorVersion.ToString()          &&
                    p.ServicePackMinorVersion == invOS.ServicePackMinorVersion.ToString()          &&
                    p.Is64BitOS             == invOS.Is64BitOS                                     &&
                    p.ProductNameVersion    == invOS.ProductNameVersion
                );

                //見つからなかったときはESU判定
                if (myOsInfo == null)
                {
                    // Falls back to the SP minor version "1" row, so an inventory whose own minor
                    // version has no row can still match. GetOsInfoForWin7ESUCheck then decides
                    // whether that row may be used.
                    myOsInfo = osInfoList.Find(p =>
                        p.MajorVersion          == invOS.MajorVersion.ToString()                   &&
                        p.MinorVersion          == invOS.MinorVersion.ToString()                   &&
                        p.SuitePersonal         == invOS.SuitePersonal.ToString()                  &&
                        p.ServicePackMajorVersion == invOS.ServicePackMajorVersion.ToString()      &&
                        p.ServicePackMinorVersion == "1"                                           &&
                        p.Is64BitOS             == invOS.Is64BitOS                                 &&
                        p.ProductNameVersion    == invOS.ProductNameVersion
                    );
                }

                // 見つからない場合は判定不可
                if (myOsInfo == null)
                {
                    // SEC-1103 is the outcome when no judgement is possible, and the item gets no
                    // information text in this case.
                    retValue.resultcode = "SEC-1103";
                }
                else
                {
                    // Two adjusters run in sequence: first the Windows 10 build adjustment, then
                    // the Windows 7 ESU adjustment. Each returns the entry unchanged when it does
                    // not apply and null when it cannot decide.
                    myOsInfo = GetOsInfoForSupportCheck(myOsInfo);

                    if (myOsInfo == null)
                    {
                        retValue.resultcode = "SEC-1103";
                    }
                    else
                    {
                        // Win7ESU対応
                        try
                        {
                            myOsInfo = GetOsInfoForWin7ESUCheck(myOsInfo, osInfoList);
                        }
                        //もし2つの処理でエラーが発生していた場合は、OSの略名に、メッセージIDを表示したくないので、ここで独自に処理する
                        catch (NcOsCommandNotFoundException)
                        {
                            // This path fills in the code and explanation itself and returns
                            // early, so the short product name is left out of the item.
                            retValue.resultcode = "SEC-1105";
                            retValue.code = this.GetCode(retValue.resultcode,
                                BzManagePolicy.GetAlert("SE_OS_OSI_CheckOSInfo"));
                            retValue.explanation = this.GetMessage(retValue.resultcode);
                            return retValue;
                        }

                        if (myOsInfo == null)
                        {
                            retValue.resultcode = "SEC-1103";
                            retValue.code = this.GetCode(retValue.resultcode,
                                BzManagePolicy.GetAlert("SE_OS_OSI_CheckOSInfo"));
                            retValue.explanation = this.GetMessage(retValue.resultcode);
                            return retValue;
                        }
                       
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "SupportLimitDate = {0}", myOsInfo.SupportLimitDate);

                        // ポリシー取得
                        int policyOsSupportLimitCheckDay = 0;
                        try
                        {
                            // A missing or unreadable warning policy leaves the lead time at 0,
                            // which disables the near-expiry warning below.
                            policyOsSupportLimitCheckDay = BzManagePolicy.GetPolicyValueAsInt("SE_OS_OSI_SupportLimitWarning");
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "SupportLimitWarning = {0}", policyOsSupportLimitCheckDay);
                        }
                        catch (Exception e)
                        {
                            NcLogger.TraceException(e);
                        }

                        DateTime tmpDateTime = DateTime.Now; // サポート切れ結果
                        // Both sides are yyyyMMdd strings, so text comparison follows date order.
                        // The OS counts as expired only when today is after the limit date; on the
                        // limit day itself it is still supported.
                        if (tmpDateTime.ToString(@"yyyyMMdd", DateTimeFormatInfo.InvariantInfo).CompareTo(myOsInfo.SupportLimitDate) > 0)
                        {
                            // サポート切れ
                            retValue.resultcode = "SEC-1101";
                        }
                        else
                        {
                            retValue.resultcode = "SEC-1102";

                            // ポリシーに指定がある場合はチェック処理を行う
                            if (policyOsSupportLimitCheckDay > 0)
                            {
                                // Warns when today plus the policy lead time reaches or passes the
                                // limit. Example: with the limit ten days away, a lead time of 14
                                // gives SEC-1104, while a lead time of 7 stays at SEC-1102.
                                tmpDateTime = DateTime.Now;
                                tmpDateTime = tmpDateTime.AddDays(policyOsSupportLimitCheckDay);
                                if (tmpDateTime.ToString(@"yyyyMMdd", DateTimeFormatInfo.InvariantInfo).CompareTo(myOsInfo.SupportLimitDate) >= 0)
                                {
                                    retValue.resultcode = "SEC-1104";
                                }
                            }
                        }
                        // The short product name, possibly with a build or ESU suffix, is shown as
                        // the information text for every judged outcome.
                        retValue.information = myOsInfo.ProductShortName;
                    }
                }

                //コードメッセージ
                retValue.code = this.GetCode(retValue.resultcode, BzManagePolicy.GetAlert("SE_OS_OSI_CheckOSInfo"));

                // 注意喚起の表示メッセージが違うので分岐
                if (retValue.resultcode == "SEC-1104")
                {
                    // SEC-1104 is set only where myOsInfo is non-null, so its limit date can
                    // safely be formatted into the message here.
                    retValue.explanation = this.GetMessage(retValue.resultcode.ToString(), FormatDateString(myOsInfo.SupportLimitDate));
                }
                else
                {
                    retValue.explanation = this.GetMessage(retValue.resultcode);
                }

                return retValue;
            }
            catch (Exception e)
            {
                NcLogger.Error(e);

                // エラーの詳細情報を含めた処理失敗
                return this.GetItemExceptionError("SEC-6179", "オペレーティングシステム");
            }
        }

        /// <summary>
        /// 日付の表示形式を変換する
        /// </summary>
        /// <param name="strDate">日付文字列</param>
        /// <returns>変換後</returns>
        public static string FormatDateString(String strDate)
        {
            // Returns an empty string for null, empty or shorter-than-eight-character input, and
            // when neither parse succeeds. The general parse is tried first and the exact yyyyMMdd
            // form second, and the result uses the long date pattern.
            if (strDate != null && !String.IsNullOrEmpty(strDate) && strDate.Length >= 8)
            {
                string format = NcCultureInfo.GetDateFormat(NcCultureInfo.DatePattern.LongDate);

                DateTime result = DateTime.MinValue;
                // Both parses use current-culture formatting, because TryParse without a provider
                // and TryParseExact with a null provider resolve to the current culture.
                if (DateTime.TryParse(strDate, out result))
                    return result.ToString(format);
                else if (DateTime.TryParseExact(strDate, @"yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out result))
                    return result.ToString(format);
                return String.Empty;
            }
            else
                return String.Empty;

        }

        /// <summary>
        /// WSUS情報の状態チェック
        /// </summary>
        /// <returns>診断結果</returns>
        private SecItemData CheckWsus()
        {
            // A collection failure returns an error item with the inventory message id. Otherwise
            // the result code is taken directly from the collected update status.
            try
            {
                //クラス情報収集の結果によって処理分岐
                if (this.invWsus.Result == false)
                {
                    // エラーの詳細情報を含めた処理失敗とする
                    return this.GetItemCollectError("SEC-6180", "Microsoft製品更新", invWsus.MessageId);
                }

                // 戻り値
                SecItemData retValue = new SecItemData();

                // 項目コードと名称
                retValue.title_code = "SEC-6180";
                retValue.title_name = this.GetMessage("SEC-6180");
                retValue.resultcode = invWsus.SpSecWsus.messageId;

                // コードメッセージ
                retValue.code = this.GetCode(retValue.resultcode, BzManagePolicy.GetAlert("SE_OS_WSU_CheckWsus"));

                // メッセージの表記上、ここだけ判定が必要
                if (retValue.resultcode == "SEC-1209")
                {
                    // SEC-1209 and SEC-1208 messages embed a day count read from policy at this
                    // point; if that read throws, the outer catch returns an exception error item.
                    // SEC-1203 embeds the number of listed patches when a list exists.
                    retValue.explanation = this.GetMessage(retValue.resultcode, BzManagePolicy.GetPolicyValueAsInt("SE_OS_WSU_DownloadDate"));
                }
                else if (retValue.resultcode == "SEC-1208")
                {
                    retValue.explanation = this.GetMessage(retValue.resultcode, BzManagePolicy.GetPolicyValueAsInt("SE_OS_WSU_UpdateDate"));
                }
                else if (retValue.resultcode == "SEC-1203")
                {
                    if (invWsus.SpSecWsus.PatchInfoList != null)
                    {
                        retValue.explanation = this.GetMessage(retValue.resultcode, invWsus.SpSecWsus.PatchInfoList.Count);
                    }
                    else
                    {
                        retValue.explanation = this.GetMessage(retValue.resultcode);
                    }
                }
                else
                {
                    retValue.explanation = this.GetMessage(retValue.resultcode);
                }
                // The update server from the settings inventory, when present, is shown as the
                // information text.
                if (invWsus.WsusSettingWUServer != null)
                {
                    retValue.information = invWsus.WsusSettingWUServer.wu_server;
                }

                // The detail is assigned inside the loop, so an empty patch list leaves
                // retValue.detail.Wsus unset. A non-empty list attaches a single DetailWsus that
                // holds every patch.
                if (invWsus.SpSecWsus.PatchInfoList != null)
                {
                    DetailWsus detail = new DetailWsus();

                    foreach (var patchInfo in invWsus.SpSecWsus.PatchInfoList)
                    {
                        detail.PatchInfo.Add(patchInfo);

                        retValue.detail.Wsus = detail;
                    }
                }

                // OSの更新が必要な結果かどうか
                if (retValue.resultcode == "SEC-1203"
                    || retValue.resultcode == "SEC-1208"
                    || retValue.resultcode == "SEC-1209"
                    || retValue.resultcode == "SEC-1210")
                {
                    // These four result codes mean updates are needed. UpdateRequired is only ever
                    // set to true in this class, so once set it stays true on this instance.
                    UpdateRequired = true;
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "OSの更新が必要");
                }

                return retValue;
            }
            catch(Exception e)
            {
                NcLogger.Error(e);

                // エラーの詳細情報を含めた処理失敗
                return this.GetItemExceptionError("SEC-6180", "Microsoft製品更新");
            }
        }

        /// <summary>
        /// OSのゲストアカウント有効状態チェック
        /// </summary>
        /// <returns>診断結果</returns>
        private SecItemData CheckGuestAccount()
        {
            try
            {
                SecItemData retValue = new SecItemData();

                // Windows 10 and later get SEC-2903 without the inventory being consulted, so a
                // failed guest account collection is not reported on those systems.
                if (Melvato.Util.OsInformation.IsWindows10orLater())
                {
                    // Windows 10以降は判定しない
                    retValue.title_code = "SEC-6181";
                    retValue.title_name = this.GetMessage("SEC-6181");
                    retValue.resultcode = "SEC-2903";
                    retValue.code = this.GetCode(retValue.resultcode, BzManagePolicy.GetAlert("SE_OS_OSS_CheckGuestAccount"));
                    retValue.explanation = this.GetMessage(retValue.resultcode);
                    return retValue;
                }

                // クラス情報収集の結果によって処理分岐
                if (this.invOsSetting.GuestAccount.Result == false)
                {
                    // エラーの詳細情報を含めた処理失敗とする
                    return this.GetItemCollectError("SEC-6181", "Guestアカウント", invOsSetting.GuestAccount.MessageId);
                }

                // 項目コードと名称
                retValue.title_code = "SEC-6181";
                retValue.title_name = this.GetMessage("SEC-6181");

                // CheckResult true gives SEC-2901 and false gives SEC-2902; the account name is
                // passed as the message argument in both cases.
                if (this.invOsSetting.GuestAccount.CheckResult == true)
                {
                    retValue.resultcode = "SEC-2901";
                }
                else
                {
                    retValue.resultcode = "SEC-2902";
                }
                retValue.code = this.GetCode(retValue.resultcode, BzManagePolicy.GetAlert("SE_OS_OSS_CheckGuestAccount"));

                // ゲストアカウント名 格納
                retValue.explanation = this.GetMessage(retValue.resultcode, invOsSetting.GuestAccount.AccountName);

                return retValue;
            }
            catch (Exception e)
            {
                NcLogger.Error(e);

                // エラーの詳細情報を含めた処理失敗
                return this.GetItemExceptionError("SEC-6181", "Guestアカウント");
            }
        }

        /// <summary>
        /// OSの共有フォルダチェック
        /// </summary>
        /// <returns>診断結果</returns>
        private SecItemData CheckShareFolder()
        {
            try
            {
                // クラス情報収集の結果によって処理分岐
                if (this.invOsSetting.ShareFolder.Result == false)
                {
                    // エラーの詳細情報を含めた処理失敗とする
                    return this.GetItemCollectError("SEC-6182", "共有フォルダ", invOsSetting.ShareFolder.MessageId);
                }

                // 戻り値
                SecItemData retValue = new SecItemData();

                // 項目コードと名称
                retValue.title_code = "SEC-6182";
                retValue.title_name = this.GetMessage("SEC-6182");

                // CheckResult chooses between SEC-3002 and SEC-3001. Any listed share folder
                // overrides both with SEC-3003 and attaches the share list as detail.
                if (invOsSetting.ShareFolder.CheckResult == true)
                    retValue.resultcode = "SEC-3002";
                else
                    retValue.resultcode = "SEC-3001";

                if (0 < this.invOsSetting.ShareFolder.ShareFolderSetting.Count)
                {
                    retValue.resultcode = "SEC-3003";
                    DetailShareFolder detail = new DetailShareFolder();

                    detail.ShareFolderSetting = invOsSetting.ShareFolder.ShareFolderSetting;

                    retValue.detail.ShareFolder = detail;

                }

                retValue.code = this.GetCode(retValue.resultcode, BzManagePolicy.GetAlert("SE_OS_OSS_CheckShareFolder"));
                retValue.explanation = this.GetMessage(retValue.resultcode);

                return retValue;
            }
            catch (Exception e)
            {
                NcLogger.Error(e);

                // エラーの詳細情報を含めた処理失敗
                return this.GetItemExceptionError("SEC-6182", "共有フォルダ");
            }
        }

        /// <summary>
        /// OSのようこそ画面チェック
        /// </summary>
        /// <returns>診断結果</returns>
        private SecItemData CheckWelcomeScreen()
        {
            try
            {
                // クラス情報収集の結果によって処理分岐
                if (this.invOsSetting.WelcomeScreen.Result == false)
                {
                    // エラーの詳細情報を含めた処理失敗とする
                    return this.GetItemCollectError("SEC-6183", "ようこそ画面", invOsSetting.WelcomeScreen.MessageId);
                }

                // 戻り値
                SecItemData retValue = new SecItemData();

                // 項目コードと名称
                retValue.title_code = "SEC-6183";
                retValue.title_name = this.GetMessage("SEC-6183");

                // Server 2003 and 2003 R2 always get SEC-3013 regardless of the Enabled flag. On
                // other systems, Enabled true gives SEC-3012 and false gives SEC-3011.
                if (Melvato.Util.OsInformation.IsWindowsServer2003()
                    || Melvato.Util.OsInformation.IsWindowsServer2003R2())
                {
                    retValue.resultcode = "SEC-3013";
                }
                else if (this.invOsSetting.WelcomeScreen.Enabled == true)
                {
                    retValue.resultcode = "SEC-3012";
                }
                else
                {
                    retValue.resultcode = "SEC-3011";
                }

                // コードメッセージ
                retValue.code = this.GetCode(retValue.resultcode, BzManagePolicy.GetAlert("SE_OS_OSS_WelcomeScreen"));
                retValue.explanation = this.GetMessage(retValue.resultcode);

                return retValue;
            }
            catch (Exception e)
            {
                NcLogger.Error(e);

                // エラーの詳細情報を含めた処理失敗
                return this.GetItemExceptionError("SEC-6183", "ようこそ画面");
            }
        }
    }

}
