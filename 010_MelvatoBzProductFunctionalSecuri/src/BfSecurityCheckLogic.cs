/*
 * Builds result items for a security check and decides whether a detected software version is a
 * known version or an acceptable newer one, measured against policy lists. Result codes are turned
 * into numeric alarm levels through AlarmDic by GetCode. Titles and explanations come from
 * NcMessage, using MessageCulture when it is set. Policy version text is parsed by versionEx,
 * where "*" turns a component and every later one into int.MaxValue; getCheckVersion copies those
 * wildcard slots onto the detected version so both sides compare equal there. checkVersion first
 * looks for a match in allList, then either returns the same entry from list or, for an unknown
 * version, returns the first list entry the detected version exceeds under the major-version or
 * ToMajor policy rules.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.Common;
using System.Diagnostics;
using System.Globalization;


namespace Melvato.BzProduct.Functional.SecurityCheck
{
    public class BfSecurityCheckLogic
    {
        #region 定数
        // バージョンチェック
        protected const string KEY_VERSION_CHECK_JAVA = "JavaRuntimePlugin";
        protected const string KEY_VERSION_CHECK_FLASH = "AdobeFlashPlayer";
        protected const string KEY_VERSION_CHECK_READER = "AdobeReader";
        protected const string KEY_VERSION_CHECK_ACROBAT = "AdobeAcrobat";
        protected const string KEY_VERSION_CHECK_REAL = "RealPlayer";
        protected const string KEY_VERSION_CHECK_BECKY = "Becky";
        protected const string KEY_VERSION_CHECK_FIREFOX = "Firefox";
        protected const string KEY_VERSION_CHECK_THUNDERBIRD = "Thunderbird";
        protected const string KEY_VERSION_CHECK_INTERNETEXPLORER = "InternetExplorer";
        protected const string KEY_VERSION_CHECK_EDGE = "MicrosoftEdge";
        protected const string KEY_VERSION_CHECK_CHROME_EDGE = "ChromiumEdge";
        protected const string KEY_VERSION_CHECK_CHROME = "GoogleChrome";

        /// <summary>
        /// Marks a component as open-ended in versionEx(string, char): that component and every
        /// later one become int.MaxValue.
        /// </summary>
        private const string VERSION_WILD_CARD = "*";
        #endregion

        #region フィールド
        /// <summary>
        /// Maps a result code such as "SEC-1005" to an alarm level that GetCode reads. It must be
        /// non-null before any GetItem method runs, because GetCode calls ContainsKey on it
        /// directly.
        /// </summary>
        public Dictionary<string, int> AlarmDic;
        public bool ClientCheck { get; set; }
        public bool Offline { get; set; }
        /// <summary>
        /// When null, GetMessage falls back to the NcMessage overloads without a culture. Only the
        /// second constructor or the setter assigns it.
        /// </summary>
        public CultureInfo MessageCulture { get; set; }
        #endregion

        #region コンストラクタ
        public BfSecurityCheckLogic(Dictionary<string, int> alarmDic)
        {
            AlarmDic = alarmDic;
            ClientCheck = true;
        }

        public BfSecurityCheckLogic(Dictionary<string, int> alarmDic, CultureInfo messageCulture)
        {
            AlarmDic = alarmDic;
            MessageCulture = messageCulture;
            ClientCheck = true;
        }
        #endregion


        #region 共通メソッド
        #region GetItemCollectError 診断エラー返却データ取得
        /// <summary>
        /// 診断エラー返却データ取得
        /// </summary>
        protected SecItemData GetItemCollectError(string titlecode, string titlename, string resultcode)
        {
            // A null or empty resultcode falls back to SEC-1005. Alert 99 is passed on, so a
            // configured level of 3 for that code becomes 99.
            SecItemData item = new SecItemData()
            {
                title_code = titlecode,
                title_name = this.GetMessage(titlecode),
                resultcode = string.IsNullOrEmpty(resultcode) ? "SEC-1005" : resultcode,
            };
            // The code and explanation are set after the initializer so that item.resultcode
            // already holds the fallback code when they are looked up.
            item.code = this.GetCode(item.resultcode, 99);
            item.explanation = this.GetMessage(item.resultcode);
            return item;
        }
        #endregion

        #region GetItemExecMachine 対象外端末返却データ取得
        /// <summary>
        /// 対象外端末返却データ取得
        /// </summary>
        protected SecItemData GetItemExecMachine(string titlecode, string titlename, string resultcode)
        {
            // Falls back to SEC-1004 and passes alert 1, so a configured level of 2 or 3 is
            // lowered to 1.
            SecItemData item = new SecItemData()
            {
                title_code = titlecode,
                title_name = this.GetMessage(titlecode),
                resultcode = string.IsNullOrEmpty(resultcode) ? "SEC-1004" : resultcode,
            };
            item.code = this.GetCode(item.resultcode, 1);
            item.explanation = this.GetMessage(item.resultcode);
            return item;
        }
        #endregion

        #region GetItemExceptionError 例外発生時返却データ取得
        /// <summary>
        /// 例外発生時返却データ取得
        /// </summary>
        protected SecItemData GetItemExceptionError(string titlecode, string titlename)
        {
            // The result code is SEC-1007 whatever the input. With alert 99, a configured level of
            // 3 becomes 99.
            SecItemData item = new SecItemData()
            {
                title_code = titlecode,
                title_name = this.GetMessage(titlecode),
                resultcode = "SEC-1007",
            };
            item.code = this.GetCode(item.resultcode, 99);
            item.explanation = this.GetMessage(item.resultcode);
            return item;
        }
        #endregion

        #region GetCode リザルトコードから結果コードを取得
        /// <summary>
        /// リザルトコードから結果コードを取得
        /// </summary>
        protected int GetCode(string resultcode, int alert)
        {
            // A code absent from AlarmDic stays 99, and since 99 is neither 3 nor 2, the alert
            // argument cannot change it.
            int code = 99;
            if (this.AlarmDic.ContainsKey(resultcode))
            {
                code = this.AlarmDic[resultcode];
            }
            // Level 3 is always replaced by the caller's alert; level 2 is replaced only when
            // alert is 1. Example: AlarmDic maps "SEC-1004" to 2 and GetItemExecMachine passes 1,
            // giving 1; with alert 99 the same entry stays 2.
            if (code == 3)
            {
                code = alert;
            }
            else if (code == 2 && alert == 1)
            {
                code = alert;
            }
            return code;
        }
        #endregion


        #region versionEx() バージョンクラスを返却する。値が不正、無い場合は0を返却する。
        /// <summary>
        /// バージョンクラスを返却する。値が不正、無い場合は0を返却する。
        /// </summary>
        protected Version versionEx(int major, int minor, int build, int revision)
        {
            // A negative major or minor gives the empty 0.0 version. A negative build or revision
            // only drops that component and the ones after it, so the result keeps two or three
            // parts. getCheckVersion relies on this, since System.Version reports an undefined
            // component as -1.
            if (major < 0)
            {
                return new Version();
            }
            if (minor < 0)
            {
                return new Version();
            }
            if (build < 0)
            {
                return new Version(major, minor);
            }
            if (revision < 0)
            {
                return new Version(major, minor, build);
            }
            return new Version(major, minor, build, revision);
        }

        protected Version versionEx(string major, string minor, string build, string revision)
        {
            // Mirrors the int overload for text, where null or empty stands for a missing
            // component. Example: ("5", "1", "", "") gives 5.1, and ("5", "", "3", "") gives 0.0.
            // Non-numeric text makes int.Parse throw FormatException, which is not caught here.
            if (string.IsNullOrEmpty(major))
            {
                return new Version();
            }
            if (int.Parse(major) < 0)
            {
                return new Version();
            }
            if (string.IsNullOrEmpty(minor))
            {
                return new Version();
            }
            if (int.Parse(minor) < 0)
            {
                return new Version();
            }
            if (string.IsNullOrEmpty(build))
            {
                return new Version(int.Parse(major), int.Parse(minor));
            }
            if (int.Parse(build) < 0)
            {
                return new Version(int.Parse(major), int.Parse(minor));
            }
            if (string.IsNullOrEmpty(revision))
            {
                return new Version(int.Parse(major), int.Parse(minor), int.Parse(build));
            }
            if (int.Parse(revision) < 0)
            {
                return new Version(int.Parse(major), int.Parse(minor), int.Parse(build));
            }
            return new Version(int.Parse(major), int.Parse(minor), int.Parse(build), int.Parse(revision));
        }

        /// <summary>
        /// Splits on delimiter and returns a four-part version. Missing or empty segments become 0,
        /// and segments past the fourth are ignored. Example: "11.2" gives 11.2.0.0.
        /// </summary>
        protected Version versionEx(string strVersion, char delimiter)
        {
            string[] data = strVersion.Split(delimiter);
            string major = "0";
            string minor = "0";
            string build = "0";
            string revision = "0";
            #region Majorバージョン
            if (data.Length >= 1)
            {
                if (!string.IsNullOrEmpty(data[0]))
                {
                    major = data[0];
                }
                // A "*" makes this component and all later ones int.MaxValue and stops parsing. So
                // "*" alone gives MaxValue in all four parts, and "10.*" gives 10 followed by
                // three MaxValue parts.
                if (major.Equals(VERSION_WILD_CARD))
                {
                    return new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);
                }
            }
            #endregion
            #region Minor
            if (data.Length >= 2)
            {
                if (!string.IsNullOrEmpty(data[1]))
                {
                    minor = data[1];
                }
                if (minor.Equals(VERSION_WILD_CARD))
                {
                    return new Version(int.Parse(major), int.MaxValue, int.MaxValue, int.MaxValue);
                }
            }
            #endregion
            #region Build
            if (data.Length >= 3)
            {
                if (!string.IsNullOrEmpty(data[2]))
                {
                    build = data[2];
                }
                if (build.Equals(VERSION_WILD_CARD))
                {
                    return new Version(int.Parse(major), int.Parse(minor), int.MaxValue, int.MaxValue);
                }
            }
            #endregion
            #region Revision
            if (data.Length >= 4)
            {
                if (!string.IsNullOrEmpty(data[3]))
                {
                    revision = data[3];
                }
                if (revision.Equals(VERSION_WILD_CARD))
                {
                    return new Version(int.Parse(major), int.Parse(minor), int.Parse(build), int.MaxValue);
                }
            }
            #endregion
            // Reached only when no segment is "*". Any non-numeric segment makes int.Parse throw
            // here.
            return new Version(int.Parse(major), int.Parse(minor), int.Parse(build), int.Parse(revision));
        }
        #endregion

        #region 言語設定された文言取得
        /// <summary>
        /// 文言メッセージを言語設定に応じて返す
        /// </summary>
        protected string GetMessage(string mno)
        {
            // Picks the culture-specific lookup when a culture was set; otherwise NcMessage
            // resolves the message number without one.
            if (this.MessageCulture != null)
            {
                return NcMessage.GetMessage(this.MessageCulture, mno);
            }
            return NcMessage.GetMessage(mno);
        }

        /// <summary>
        ///  文言メッセージを言語設定に応じて返す
        /// </summary>
        protected string GetMessage(string mno, params object[] args)
        {
            // Same culture choice as the overload above, with args passed through for formatting
            // the message.
            if (this.MessageCulture != null)
            {
                return NcMessage.GetMessage(this.MessageCulture, mno, args);
            }
            return NcMessage.GetMessage(mno, args);
        }
        #endregion


        /// <summary>
        /// バージョン判定
        /// </summary>
        protected T checkVersion<T>(Version version, List<T> list, List<T> allList, ref SecItemData item, ref bool isNewVersion, bool checkMajorVersion, string toMajorKey)
        {
            // Returns the matching entry from list, or default(T) when none applies. In that case
            // item.resultcode and isNewVersion stay as the caller set them.
            T retAim = default(T);
            #region 実行開始
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "診断対象のバージョン:{0}", version.ToString());
            #endregion

            #region ポリシーで設定している各バージョンのVersionクラスをstringから作る
            // After a hit, policyVersion holds the matching allList entry and is reused by the
            // second loop to find the same version in list.
            Version policyVersion = new Version();
            bool policyHit = false;
            foreach (T policy in allList)
            {
                policyVersion = ConvertToVersion(policy);
                Version check = getCheckVersion(version, policyVersion);
                if (check.CompareTo(policyVersion) == 0 || IsZeroWild(policy) && VersionCompare(check, policyVersion) == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "一致した診断リストのバージョン:{0}", policyVersion.ToString());
                    policyHit = true;
                    break;
                }
            }
            #endregion

            if (policyHit)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "診断リストに定義がある(既知のバージョン)");
                #region ポリシーヒットあり
                foreach (T policy in list)
                {
                    // Entries in list are compared to policyVersion by exact CompareTo. A known
                    // version that has no same-version entry in list therefore returns default(T)
                    // and leaves resultcode unchanged.
                    if (ConvertToVersion(policy).CompareTo(policyVersion) == 0)
                    {
                        item.resultcode = "SEC-2101";
                        retAim = policy;
                        break;
                    }
                }
                #endregion
            }
            else
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "診断リストに定義がない(未知のバージョン) checkMajorVersion={0}", checkMajorVersion);
                #region ポリシーヒットなし
                foreach (T policy in list)
                {
                    Version policyVersionX = ConvertToVersion(policy);
                    Version check = getCheckVersion(version, policyVersionX);
                    // Only entries that the check version is strictly above are considered, in
                    // list order. The first one that passes the rule below is returned.
                    if (check.CompareTo(policyVersionX) > 0)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "未知のバージョン:{0}", check.ToString());
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "ポリシーバージョン:{0}", policyVersionX.ToString());
                        // When checkMajorVersion is true, any newer version is accepted at once,
                        // even one with a higher major.
                        if (checkMajorVersion)
                        {
                            item.resultcode = "SEC-2101";
                            isNewVersion = true;
                            retAim = policy;
                            break;
                        }
                        // ポリシーから最新版と判定する桁を取得する
                        string key = string.Format("/SecurityCheck/VersionCheck/{0}/ToMajor", toMajorKey);
                        string value = NcPolicy.GetValue(key, "version", check.Major.ToString());
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "policykey:{0}", key);
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "policyvalue:{0}", value);
                        bool condition = false;
                        if (string.IsNullOrEmpty(value) || value.ToLower().Equals("major"))
                        {
                            #region Major
                            if (check.Major.Equals(policyVersionX.Major))
                            {
                                condition = true;
                            }
                            #endregion
                        }
                        else if (value.ToLower().Equals("minor"))
                        {
                            #region Minor
                            if (check.Major.Equals(policyVersionX.Major))
                            {
                                if (check.Minor.Equals(policyVersionX.Minor))
                                {
                                    condition = true;
                                }
                            }
                            #endregion
                        }
                        else if (value.ToLower().Equals("build"))
                        {
                            #region Build
                            if (check.Major.Equals(policyVersionX.Major))
                            {
                                if (check.Minor.Equals(policyVersionX.Minor))
                                {
                                    if (check.Build.Equals(policyVersionX.Build))
                                    {
                                        condition = true;
                                    }
                                }
                            }
                            #endregion
                        }
                        else if (value.ToLower().Equals("revision"))
                        {
                            #region Revision
                            if (check.Major.Equals(policyVersionX.Major))
                            {
                                if (check.Minor.Equals(policyVersionX.Minor))
                                {
                                    if (check.Build.Equals(policyVersionX.Build))
                                    {
                                        if (check.Revision.Equals(policyVersionX.Revision))
                                        {
                                            condition = true;
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                        // A match yields SEC-2101 with isNewVersion set, marking an acceptable
                        // newer version, and stops the search.
                        if (condition)
                        {
                            item.resultcode = "SEC-2101";
                            isNewVersion = true;
                            retAim = policy;
                            break;
                        }
                    }
                }
                #endregion
            }
            return retAim;
        }

        /// <summary>
        /// バージョン判定(ポリシーキーから上位メジャーバージョンの扱いを取得するオーバーロード)
        /// </summary>
        protected T checkVersion<T>(Version version, List<T> list, List<T> allList, ref SecItemData item, ref bool isNewVersion, string checkVersionKey, string toMajorKey)
        {
            // The default is true for every key except SE_SW_WEB_IE_IEInfoMajorVersionCheck, which
            // defaults to false.
            bool checkMajorVersion = checkVersionKey.Equals("SE_SW_WEB_IE_IEInfoMajorVersionCheck") == false;
            try
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "メジャーバージョンが上位の場合でも診断OKとするか取得 キー：{0}", checkVersionKey);
                // A value read from BzManagePolicy overrides the default. Any exception while
                // reading it restores the same default in the catch.
                checkMajorVersion = BzManagePolicy.GetPolicyValueAsBool(checkVersionKey);
            }
            catch
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "メジャーバージョンが上位の場合でも診断OKとするか取得失敗。");
                checkMajorVersion = checkVersionKey.Equals("SE_SW_WEB_IE_IEInfoMajorVersionCheck") == false;
            }

            NcLogger.Information(MethodBase.GetCurrentMethod(), "checkVersionKey={0}", checkVersionKey);
            NcLogger.Information(MethodBase.GetCurrentMethod(), "checkMajorVersion={0}", checkMajorVersion);
            return checkVersion(version, list, allList, ref item, ref isNewVersion, checkMajorVersion, toMajorKey);
        }

        /// <summary>
        /// 診断用バージョンの作成
        /// </summary>
        protected Version getCheckVersion(Version tgtVer, Version polVer)
        {
            int major = tgtVer.Major;
            int minor = tgtVer.Minor;
            int build = tgtVer.Build;
            int revision = tgtVer.Revision;

            if (polVer.Major.Equals(int.MaxValue))
            {
                major = int.MaxValue;
            }
            if (polVer.Minor.Equals(int.MaxValue))
            {
                minor = int.MaxValue;
            }
            if (polVer.Build.Equals(int.MaxValue))
            {
                build = int.MaxValue;
            }
            if (polVer.Revision.Equals(int.MaxValue))
            {
                revision = int.MaxValue;
            }

            return versionEx(major, minor, build, revision);
        }

        protected int VersionCompare(Version tgtVer, Version polVer)
        {
            if (polVer.Revision != 0 && polVer.Revision != tgtVer.Revision)
            {
                return tgtVer.Revision - polVer.Revision;
            }
            if (polVer.Build != 0 && polVer.Build != tgtVer.Build)
            {
                return tgtVer.Build - polVer.Build;
            }
            if (polVer.Minor != 0 && polVer.Minor != tgtVer.Minor)
            {
                return tgtVer.Minor - polVer.Minor;
            }
            if (polVer.Major != 0 && polVer.Major != tgtVer.Major)
            {
                return tgtVer.Major - polVer.Major;
            }
            return 0;
        }

        /// <summary>
        /// 指定インスタンスのメジャーマイナー等から文字列をバージョンクラスにして返す
        /// </summary>
        protected virtual Version ConvertToVersion<T>(T instance)
        {
            // ジェネリック型情報取得
            Type t = typeof(T);
            // PropertyInfo取得
            PropertyInfo pi_Major = t.GetProperty("Major");
            // Properties are looked up on typeof(T) rather than on the instance's runtime type, so
            // members declared only on a subclass are not found. Being virtual, this method can be
            // overridden to avoid reflection.
            PropertyInfo pi_Minor = t.GetProperty("Minor");
            PropertyInfo pi_Build = t.GetProperty("Build");
            PropertyInfo pi_Revision = t.GetProperty("Revision");
            object objMajor = null;
            object objMinor = null;
            object objBuild = null;
            object objRevision = null;

            if (pi_Major != null)
            {
                objMajor = pi_Major.GetValue(instance, null);
            }
            if (pi_Minor != null)
            {
                objMinor = pi_Minor.GetValue(instance, null);
            }
            if (pi_Build != null)
            {
                objBuild = pi_Build.GetValue(instance, null);
            }
            if (pi_Revision != null)
            {
                objRevision = pi_Revision.GetValue(instance, null);
            }
            // A missing property or a null value becomes an empty string, which versionEx treats
            // as a missing component. A null Build yields a two-part version, and a null Major or
            // Minor yields 0.0. Values are read through ToString, so they must be numeric text or
            // int.Parse throws.
            string major = (objMajor == null ? "" : objMajor.ToString());
            string minor = (objMinor == null ? "" : objMinor.ToString());
            string build = (objBuild == null ? "" : objBuild.ToString());
            string revision = (objRevision == null ? "" : objRevision.ToString());

            return versionEx(major, minor, build, revision);
        }

        protected virtual bool IsZeroWild<T>(T instance)
        {
            // ジェネリック型情報取得
            Type t = typeof(T);
            // Casts the ZeroWildCard property on typeof(T) to bool. Types without that property
            // fall back to exact matching in checkVersion.
            PropertyInfo pi_Wild = t.GetProperty("ZeroWildCard");
            if (pi_Wild != null)
            {
                return (bool)pi_Wild.GetValue(instance, null);
            }
            return false;
        }
        #endregion
    }
}
