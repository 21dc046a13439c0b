/*
 * Holds process-wide culture state: four fixed cultures, the user's and the product's cultures,
 * the culture used for messages, and per-culture date, time and currency formats read from policy.
 * The static constructor captures the thread's culture and maps it onto the supported set.
 * InitializePhase1 then picks the current culture from the product property, the registry and the
 * run mode, and applies it to the calling thread's UI culture. InitializePhase2 pushes that
 * culture to the message modules and fills the format tables. Format lookups fall back through
 * ConvertToAvailableCulture when a culture has no table of its own, and a per-thread LCID lets
 * each thread record a requested culture, resolved through a locked shared cache.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Reflection;
using Melvato.Util;

namespace Melvato.Common
{
    /// <summary>
    /// カルチャ情報管理クラス
    /// 1）カルチャをグローバルに管理できるようにする
    /// 2）サポート可能なカルチャを取得する
    /// 3）他の属性を管理する
    /// </summary>
    public static class NcCultureInfo
    {
        /// <summary>
        /// ConvertToAvailableCulture returns one of the last three of these, or a Japanese argument
        /// unchanged; the static constructor also lists all four in AllCultures.
        /// </summary>
        public static CultureInfo CULTURE_JA_JP = CultureInfo.GetCultureInfo(1041);
        public static CultureInfo CULTURE_EN_US = CultureInfo.GetCultureInfo(1033);
        public static CultureInfo CULTURE_ZH_TW = CultureInfo.GetCultureInfo(1028);
        public static CultureInfo CULTURE_ZH_CN = CultureInfo.GetCultureInfo(2052);

        /// <summary>
        /// These codes are read from the CULTURE_ fields, and C# runs static initializers in
        /// textual order, so these lines must stay below those fields. LANG_ZH comes from the
        /// CULTURE_ZH_TW culture and covers both Chinese variants.
        /// </summary>
        public static string LANG_JA = CULTURE_JA_JP.TwoLetterISOLanguageName;
        public static string LANG_EN = CULTURE_EN_US.TwoLetterISOLanguageName;
        public static string LANG_ZH = CULTURE_ZH_TW.TwoLetterISOLanguageName;
        /// <summary>
        /// currentCulture drives message resources and the thread UI culture and is exposed as
        /// InnerCulture; userCulture is what CurrentCulture and the parameterless format lookups
        /// use. currentCulture stays null until Initialize runs, and the thread-culture setters
        /// treat null as nothing to apply.
        /// </summary>
        private static CultureInfo currentCulture = null;
        private static CultureInfo productCulture = null;
        private static CultureInfo userDefaultCulture = null;
        private static CultureInfo userCulture = null;

        /// <summary>
        /// Empty until LoadSettingFromPolicy, which replaces the list with a new instance;
        /// allCultureList is filled once, by the static constructor.
        /// </summary>
        private static List<CultureInfo> supportedCultureList = new List<CultureInfo>();
        private static List<CultureInfo> allCultureList = new List<CultureInfo>();

        /// <summary>
        /// Filled only by LoadSettingFromPolicy, so lookups made before InitializePhase2 find no
        /// key and throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<CultureInfo, Dictionary<DatePattern, string>> dateFormatDic = new Dictionary<CultureInfo, Dictionary<DatePattern, string>>();
        private static Dictionary<CultureInfo, Dictionary<TimePattern, string>> timeFormatDic = new Dictionary<CultureInfo, Dictionary<TimePattern, string>>();
        private static Dictionary<CultureInfo, string> currencyFormatDic = new Dictionary<CultureInfo, string>();
        private static Dictionary<CultureInfo, string> currencyUnitDic = new Dictionary<CultureInfo, string>();

        /// <summary>
        /// LCID からカルチャインスタンスを取得するためのキャッシュ
        /// </summary>
        private static Dictionary<int, CultureInfo> cultureCache = new Dictionary<int, CultureInfo>();
        /// <summary>
        /// cultureCache 用のロックオブジェクト
        /// </summary>
        private static Object syncCache = new Object();

        /// 要求カルチャ
        [ThreadStatic]
        private static int requestedLCID = 0;
        #region 静的コンストラクタ
        /// <summary>
        /// Runs after the field initializers, so the LANG_ codes are ready for
        /// ConvertToAvailableCulture. The thread culture is cloned into a separate copy; for
        /// example, a French thread culture leaves userDefaultCulture French and sets userCulture
        /// to CULTURE_EN_US.
        /// </summary>
        static NcCultureInfo()
        {
            // ユーザーデフォルトカルチャ
            userDefaultCulture = (CultureInfo)CultureInfo.CurrentCulture.Clone();

            // ユーザーカルチャ
            userCulture = ConvertToAvailableCulture(userDefaultCulture);

            // AllCultures lists these four whatever the policy says.
            allCultureList.Add(CULTURE_JA_JP);
            allCultureList.Add(CULTURE_EN_US);
            allCultureList.Add(CULTURE_ZH_TW);
            allCultureList.Add(CULTURE_ZH_CN);
        }

        /// <summary>
        /// Must run before InitializePhase2, because that phase passes currentCulture, which is
        /// null until Initialize sets it, to the message modules.
        /// </summary>
        public static void InitializePhase1()
        {
            Initialize();
        }

        public static void InitializePhase2()
        {
            // The message modules are switched before the policy tables are loaded, using the
            // culture Initialize chose.
            ChangeMessageCulture();

            // LoadSettingFromPolicy calls Add on the shared dictionaries, so a second call to
            // InitializePhase2 throws ArgumentException for any culture already loaded.
            LoadSettingFromPolicy();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private static void Initialize()
        {
            // 自製品カルチャ(カルチャ初期化を実施するとき、既に読み込んでいるので、ここで再読み込み)
            // ※ルートと各コンポーネントはbin\JPN、bin\ENU、bin\CHNに各言語のリソース読み込む
            string productLanguageString = NcProperty.GetProperty("Product.Language");
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "NcPropertyのLanguage = {0}", productLanguageString);
            // GetCultureInfo throws for a name it does not know, which stops Initialize before
            // currentCulture is set.
            productCulture = CultureInfo.GetCultureInfo(productLanguageString);

            string userLanguageString = string.Empty;
            if (NcManager.IsRunAgentComponent)
            {
                // A failed registry read is swallowed and leaves the empty string, so the override
                // below is skipped.
                try
                {
                    userLanguageString = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "Language");
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "レジスリのLanguage = {0}", userLanguageString);
                }
                catch (Exception)
                {
                }
            }

            // 自コンポーネントの言語設定によって、ユーザーデフォルトカルチャを変更する
            // システム権限で動作しているエージェントの場合のみ実施
            if (!String.IsNullOrEmpty(userLanguageString) && System.Security.Principal.WindowsIdentity.GetCurrent().IsSystem)
            {
                // The registry value replaces both cultures as it stands, without going through
                // ConvertToAvailableCulture, so userCulture can be any culture named there.
                userDefaultCulture = CultureInfo.GetCultureInfo(userLanguageString);
                userCulture = userDefaultCulture;
            }

            // オフライン環境、ツール、インストール中はユーザーカルチャで動作する
            if (IsOfflineEnvironment() || NcManager.IsRunToolComponent || NcManager.IsStartupModeInstalling)
            {
                // Offline, tool and installing runs use the user's culture and every other run
                // uses the product's. In those other runs, messages follow the product culture
                // while CurrentCulture still returns userCulture.
                currentCulture = userCulture;
            }
            else
            {
                currentCulture = productCulture;
            }
            // Only the calling thread's UI culture changes here; other threads get it through
            // SetThreadCulture or through their own call to SetCurrentThreadCulture.
            SetCurrentThreadCulture();

            NcLogger.Information(MethodBase.GetCurrentMethod(), "ユーザデフォルトカルチャ = {0}", userDefaultCulture.ToString());
            NcLogger.Information(MethodBase.GetCurrentMethod(), "現在のカルチャ = {0}", currentCulture.ToString());
        }

        /// <summary>
        /// Maps a culture onto the supported set by its two-letter code: a Japanese culture comes
        /// back unchanged (a clone stays a clone), any English culture becomes CULTURE_EN_US, and
        /// any other language also becomes CULTURE_EN_US, so a culture coded "fr" yields
        /// CULTURE_EN_US. A null argument throws on the first line.
        /// </summary>
        public static CultureInfo ConvertToAvailableCulture(CultureInfo culture)
        {
            String lg = culture.TwoLetterISOLanguageName;

            if (lg == LANG_JA)
            {
                return culture;
            }
            else if (lg == LANG_EN)
            {
                return CULTURE_EN_US;
            }
            else if (lg == LANG_ZH)
            {
                // Only an exact LCID match with CULTURE_ZH_CN counts; every other Chinese culture
                // takes the CULTURE_ZH_TW branch.
                if (IsLanguageZhCnSpecified(culture))
                {
                    return CULTURE_ZH_CN;
                }
                else
                {
                    return CULTURE_ZH_TW;
                }
            }
            else
            {
                return CULTURE_EN_US;
            }
        }

        #endregion

        /// <summary>
        /// オフライン環境のチェック
        /// </summary>
        private static bool IsOfflineEnvironment()
        {
            // Offline mode is detected from a file named offline.dat in the directory of the
            // running program.
            return FileUtil.ExistFile(Path.Combine(Path.GetDirectoryName(ProcessUtil.GetProgramFullPathName()), "offline.dat"));
        }

        /// <summary>
        /// カルチャを変更する
        /// </summary>
        /// <param name="culture">カルチャ情報</param>
        public static void ChangeCulture(CultureInfo culture)
        {
            // DisplayName is read before anything changes, so a null argument throws with no state
            // altered.
            NcLogger.Information(MethodBase.GetCurrentMethod(), "ChangeCulture:{0}", culture.DisplayName);

            // カルチャを変更する
            currentCulture = ConvertToAvailableCulture(culture);

            // Only currentCulture changes. userCulture, and with it CurrentCulture and the
            // parameterless format lookups, keeps the user's culture, and only the calling
            // thread's UI culture is updated.
            SetCurrentThreadCulture();

            // liscienceモジュールのメッセージを変更する
            ChangeMessageCulture();
        }

        /// <summary>
        /// カルチャをユーザカルチャに変更する
        /// </summary>
        public static void ChangeToUserCulture()
        {
            // Undoes ChangeCulture; afterwards InnerCulture and CurrentCulture return the same
            // instance.
            NcLogger.Information(MethodBase.GetCurrentMethod(), "ChangeToUserCulture:{0}", userCulture.DisplayName);

            // カルチャを変更する
            currentCulture = userCulture;

            SetCurrentThreadCulture();

            // liscienceモジュールのメッセージを変更する
            ChangeMessageCulture();
        }

        /// <summary>
        /// リソースのカルチャを変更する
        /// </summary>
        private static void ChangeMessageCulture()
        {
            // 指定するカルチャで言語ファイルからロードする
            NcMessage.SetCurrentCulture(currentCulture);

            // liscienceにメッセージを出力するカルチャを変更する
            NcFixedMessage.SetCurrentCulture(currentCulture);
        }

        /// <summary>
        /// カレントスレッドのUIカルチャを面掲載のカルチャに変更する
        /// </summary>
        public static void SetCurrentThreadCulture()
        {
            // The comparison means the UI culture is assigned only when it differs, and nothing
            // happens while currentCulture is null. The thread's CurrentCulture, which drives
            // number and date formatting, is left as it is.
            if (currentCulture != null && !System.Threading.Thread.CurrentThread.CurrentUICulture.Equals(currentCulture))
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = currentCulture;
            }
        }

        /// <summary>
        /// 指定スレッドのUIカルチャを現在のカルチャに変更する
        /// </summary>
        public static void SetThreadCulture(System.Threading.Thread thread)
        {
            if (currentCulture != null)
            {
                // NcThreadManager calls this on a thread before starting it, so the new thread
                // begins with currentCulture as its UI culture; a null currentCulture leaves the
                // thread's default.
                thread.CurrentUICulture = currentCulture;
            }
        }


        /// <summary>
        /// DLLで使用する言語情報（メッセージ）
        /// </summary>
        public static CultureInfo InnerCulture
        {
            get
            {
                // Null before Initialize; afterwards, the culture chosen by Initialize,
                // ChangeCulture or ChangeToUserCulture.
                return currentCulture;
            }
        }

        /// <summary>
        /// INCのカレントカルチャを取得する
        /// </summary>
        public static CultureInfo CurrentCulture
        {
            get
            {
                // Returns userCulture, not currentCulture, so ChangeCulture has no effect here;
                // after the static constructor, only Initialize's registry override changes this
                // value.
                return userCulture;
            }
        }


        /// <summary>
        /// Two-letter code of userCulture, which AddCurrentLanguageSuffix compares with LANG_JA.
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                return CurrentCulture.TwoLetterISOLanguageName;
            }
        }

        /// <summary>
        /// The static constructor's clone of the thread culture, or the registry culture when
        /// Initialize applies its system-identity override.
        /// </summary>
        public static CultureInfo UserDefaultCulture
        {
            get
            {
                return userDefaultCulture;
            }
        }

        /// <summary>
        /// 言語接尾語を取得する(中国語簡体字の場合、カルチャ名を返す)
        /// </summary>
        public static string GetSpecifiedLanguageSuffix(CultureInfo culture)
        {
            // Only a culture with CULTURE_ZH_CN's LCID gets its full Name, which tells it apart
            // from other cultures sharing its two-letter code; every other culture gets the
            // two-letter code.
            if (IsLanguageZhCnSpecified(culture))
            {
                return culture.Name;
            }
            else
            {
                return culture.TwoLetterISOLanguageName;
            }
        }

        /// <summary>
        /// 現在のカルチャに基づいてファイル名に言語接尾語を追加する
        /// 例：test.txt→test_en.txt
        /// </summary>
        /// <returns>追加に成功したらtrue, 日本語の場合、何も変化しないので、falseを返す</returns>
        public static bool AddCurrentLanguageSuffix(string fileName, out string fileNameWithSuffix)
        {
            // Japanese keeps the bare name and returns false so callers can tell no suffix was
            // added; the check uses userCulture through CurrentLanguage, not currentCulture.
            if (CurrentLanguage == LANG_JA)
            {
                fileNameWithSuffix = fileName;
                return false;
            }

            if (IsLanguageZhCnSpecified(CurrentCulture))
            {
                // The CULTURE_ZH_CN case uses the full culture Name, so its suffix differs from
                // the two-letter suffix other Chinese cultures get.
                fileNameWithSuffix = AddLanguageSuffix(fileName, CurrentCulture.Name);
            }
            else
            {
                fileNameWithSuffix = AddLanguageSuffix(fileName, CurrentLanguage);
            }

            return true;
        }

        /// <summary>
        /// 指定する言語に基づいてファイル名に言語接尾語を追加する
        /// </summary>
        public static string AddLanguageSuffix(string fileName, string language)
        {
            string fileNameWithoutExtension = FileUtil.GetFileNameWithoutExtension(fileName);
            string ext = FileUtil.GetExtension(fileName);//".xml", ".zip"など

            // The language goes between base name and extension; since the extension keeps its
            // dot, "data.xml" with "fr" gives "data_fr.xml".
            return string.Format("{0}_{1}{2}", fileNameWithoutExtension, language, ext);
        }


        /// <summary>
        /// サポートしている言語リスト
        /// </summary>
        public static List<CultureInfo> SupportedCultures
        {
            get
            {
                // Returns the live list, but LoadSettingFromPolicy swaps in a new instance, so a
                // reference taken before InitializePhase2 keeps the old, empty list.
                return supportedCultureList;
            }
        }

        /// <summary>
        /// 多言語対応の場合はTrue、単言語の場合はFalse
        /// </summary>
        public static bool IsMultiLanguage
        {
            get
            {
                // False while the list is empty before InitializePhase2, and when policy names a
                // single language.
                return supportedCultureList.Count > 1;
            }
        }

        #region デートタイムフォーマット
        //サーバのポリシーからデートタイムフォーマット情報を取得し
        //ここで管理しています。
        public static List<CultureInfo> AllCultures
        {
            get
            {
                // Always the four cultures added in the static constructor, returned as the live
                // list.
                return allCultureList;
            }
        }

        /// <summary>
        /// 日付フォーマット取得処理
        /// </summary>
        /// <param name="culture">カルチャ</param>
        /// <param name="pattern">パターン</param>
        /// <returns>日付フォーマット</returns>
        public static string GetDateFormat(CultureInfo culture, DatePattern pattern)
        {
            CultureInfo actCulture = culture;
            // The exact culture is tried first, so a policy table for a regional culture is used
            // as it stands; only when none exists does the lookup fall back to
            // ConvertToAvailableCulture. The chosen table and pattern must exist, or the indexer
            // throws KeyNotFoundException.
            if (!dateFormatDic.ContainsKey(actCulture))
            {
                actCulture = ConvertToAvailableCulture(culture);
            }
            return dateFormatDic[actCulture][pattern];
        }

        /// <summary>
        /// 日付フォーマット取得処理
        /// </summary>
        /// <param name="pattern">日付パターン</param>
        /// <returns>日付フォーマット</returns>
        public static string GetDateFormat(DatePattern pattern)
        {
            // Uses userCulture through CurrentCulture, not the message culture set by
            // ChangeCulture.
            return GetDateFormat(CurrentCulture, pattern);
        }

        /// <summary>
        /// 時刻フォーマット取得処理
        /// </summary>
        /// <param name="culture">カルチャ</param>
        /// <param name="pattern">パターン</param>
        /// <returns>時刻フォーマット</returns>
        public static string GetTimeFormat(CultureInfo culture, TimePattern pattern)
        {
            CultureInfo actCulture = culture;
            // Same fallback as GetDateFormat, but decided against the time table, so date and time
            // lookups for one culture can resolve to different tables.
            if (!timeFormatDic.ContainsKey(actCulture))
            {
                actCulture = ConvertToAvailableCulture(culture);
            }
            return timeFormatDic[actCulture][pattern];
        }

        /// <summary>
        /// 時刻フォーマット取得処理
        /// </summary>
        /// <param name="pattern">時刻パターン</param>
        /// <returns>時刻フォーマット</returns>
        public static string GetTimeFormat(TimePattern pattern)
        {
            return GetTimeFormat(CurrentCulture, pattern);
        }

        /// <summary>
        /// 日時フォーマット取得処理
        /// </summary>
        /// <param name="culture">カルチャ</param>
        /// <returns>日時フォーマット</returns>
        public static string GetDateTimeFormat(CultureInfo culture)
        {
            // 標準の日付（年月日）と時刻（時分秒）のパターン
            return GetDateTimeFormat(culture, DatePattern.YYYYMMDD, TimePattern.HHMMSS);
        }

        /// <summary>
        /// 日時フォーマット取得処理
        /// </summary>
        /// <param name="culture">カルチャ</param>
        /// <param name="datePattern">日付パターン</param>
        /// <param name="timePattern">時刻パターン</param>
        /// <returns>日時フォーマット</returns>
        public static string GetDateTimeFormat(CultureInfo culture, DatePattern datePattern, TimePattern timePattern)
        {
            CultureInfo actCulture = culture;
            // Fallback is decided against the date table only, and the time lookup reuses
            // actCulture; a culture with a date table but no time table therefore throws
            // KeyNotFoundException instead of falling back.
            if (!dateFormatDic.ContainsKey(actCulture))
            {
                actCulture = ConvertToAvailableCulture(culture);
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetDateTimeFormat ConvertToAvailableCulture  {0}->{1}", culture, actCulture);
            }
            // Joined by a single space; date format "yyyy/MM/dd" and time format "HH:mm:ss" give
            // "yyyy/MM/dd HH:mm:ss".
            string dateTimeFormat = string.Format("{0} {1}", dateFormatDic[actCulture][datePattern], timeFormatDic[actCulture][timePattern]);
            return dateTimeFormat;
        }

        /// <summary>
        /// 日時フォーマット取得処理
        /// </summary>
        /// <param name="datePattern">日付パターン</param>
        /// <param name="timePattern">時刻パターン</param>
        /// <returns>日時フォーマット</returns>
        public static string GetDateTimeFormat(DatePattern datePattern, TimePattern timePattern)
        {
            return GetDateTimeFormat(CurrentCulture, datePattern, timePattern);
        }

        /// <summary>
        /// Only the first four members are distinct keys in the format tables; every later name
        /// equals one of them, so DatePattern.Default and DatePattern.YMD read the same YYYYMMDD
        /// entry, and LongDate reads YYYYMMDD_DAY.
        /// </summary>
        public enum DatePattern
        {
            YYYYMMDD,           //YYYY/MM/DD
            YYYYMM,             //YYYY/MM
            YYYY,               //YYYY
            YYYYMMDD_DAY,       //YYYY/MM/DD(曜日)
            // Other spellings used by callers
            YMD = YYYYMMDD,
            YMD2 = YYYYMMDD,
            Default = YYYYMMDD,
            None = YYYYMMDD,
            Medium = YYYYMMDD,
            ShortYear = YYYYMMDD,
            YEAR_FULL_LEN_SEP_BY_SLASH = YYYYMMDD,
            CRYPTED_YMDHM = YYYYMMDD,
            SevenCharacterYear = YYYYMM,
            LongDate = YYYYMMDD_DAY,
            LongDatePattern = YYYYMMDD_DAY,
        };

        /// <summary>
        /// Three distinct values and the rest aliases: SecondCharacterIgnored reads the HHMM entry,
        /// every other alias reads HHMMSS, and HHMMSSFFF has none.
        /// </summary>
        public enum TimePattern
        {
            HHMMSS,                     //HH:MM:SS
            HHMM,                       //HH:MM
            HHMMSSFFF,                  //HH:MM:SS.sss
            // Other spellings used by callers
            HMS = HHMMSS,
            Default = HHMMSS,
            None = HHMMSS,
            Second = HHMMSS,
            WithSecond = HHMMSS,
            Long = HHMMSS,
            LongTimePattern = HHMMSS,
            TIME_24H_FORMAT_SEPARATED_BY_COLON = HHMMSS,
            SecondCharacterIgnored = HHMM,
        };

        #endregion

        #region 通貨フォーマット
        /// <summary>
        /// 通貨フォーマットDictionaryのプロパティ
        /// </summary>
        public static Dictionary<CultureInfo, string> CurrencyFormatDictionary
        {
            // Exposes the live dictionary, so changes made by callers are seen by
            // CurrentCurrencyFormat.
            get { return currencyFormatDic; }
        }

        /// <summary>
        /// 現在のカルチャの通貨フォーマット
        /// </summary>
        public static string CurrentCurrencyFormat
        {
            get
            {
                // Indexes by userCulture with no fallback, unlike the date and time lookups, so a
                // culture with no currency format in policy throws KeyNotFoundException.
                return currencyFormatDic[CurrentCulture];
            }
        }

        /// <summary>
        /// 通貨Dictionaryのプロパティ
        /// </summary>
        public static Dictionary<CultureInfo, string> CurrencyUnitDictionary
        {
            get { return currencyUnitDic; }
        }

        #endregion

        #region カルチャ
        /// <summary>
        /// 日本語のカルチャを返す
        /// </summary>
        /// <returns>日本語のカルチャ</returns>
        public static CultureInfo GetJapaneseCulture()
        {
            return CULTURE_JA_JP;
        }
        /// <summary>
        /// システムカルチャを返す
        /// </summary>
        /// <returns>システムのカルチャ</returns>
        public static CultureInfo GetSystemCulture()
        {
            // 現状の他プロセスでは日本語固定になるものがあるようで、INCで同様にしておく
            return GetJapaneseCulture();
        }
        /// <summary>
        /// 自製品のカルチャを返す
        /// </summary>
        /// <returns>製品カルチャ</returns>
        public static CultureInfo GetProductCulture()
        {
            // Null until Initialize sets it; GetTenantCulture falls back to this value.
            return productCulture;
        }

        #endregion

        #region ポリシーから読み込む
        /// <summary>
        /// Reads the policy in four passes: supported languages, date formats per culture, time
        /// formats per culture, then currency formats and units. Every culture string goes through
        /// CultureInfo.GetCultureInfo, which throws for an unknown name and stops the load part
        /// way, with earlier entries already added.
        /// </summary>
        private static void LoadSettingFromPolicy()
        {
            // Only this list is rebuilt; the four dictionaries are added to, never cleared.
            supportedCultureList = new List<CultureInfo>();
            List<string> cultureStringList = new List<string>(NcPolicy.GetAttributeValues("/Global/LanguageList/Language", "value"));
            foreach (string culture in cultureStringList)
            {
                supportedCultureList.Add(CultureInfo.GetCultureInfo(culture));
            }

            List<String> dateCultureList = new List<String>(NcPolicy.GetAttributeValues("/Global/DateFormatList", "culture"));
            foreach (string culture in dateCultureList)
            {
                Dictionary<DatePattern, string> patternDic = new Dictionary<DatePattern, string>();
                // The empty inner table is registered before it is filled, so if a later step
                // throws, the culture stays registered with only the patterns read so far; the
                // same culture appearing twice makes Add throw ArgumentException.
                dateFormatDic.Add(CultureInfo.GetCultureInfo(culture), patternDic);

                // The culture string is put into a path filter to select that culture's format
                // entries, and each pattern attribute found there is then the key for reading its
                // format value.
                string key = string.Format("/Global/DateFormatList[@culture='{0}']/DateFormat", culture);
                List<string> patternList = new List<string>(NcPolicy.GetAttributeValues(key, "pattern"));
                foreach (string pattern in patternList)
                {
                    string value = NcPolicy.GetValue(key, "pattern", pattern);
                    DatePattern datePattern = EnumUtil.Parse<DatePattern>(pattern);
                    // If two entries yield the same DatePattern value, Add throws
                    // ArgumentException.
                    patternDic.Add(datePattern, value);
                }
            }

            List<String> timeCultureList = new List<String>(NcPolicy.GetAttributeValues("/Global/TimeFormatList", "culture"));
            foreach (string culture in timeCultureList)
            {
                Dictionary<TimePattern, string> patternDic = new Dictionary<TimePattern, string>();
                // Same structure as the date pass, building timeFormatDic from TimeFormat entries.
                timeFormatDic.Add(CultureInfo.GetCultureInfo(culture), patternDic);

                string key = string.Format("/Global/TimeFormatList[@culture='{0}']/TimeFormat", culture);
                List<string> patternList = new List<string>(NcPolicy.GetAttributeValues(key, "pattern"));
                foreach (string pattern in patternList)
                {
                    string value = NcPolicy.GetValue(key, "pattern", pattern);
                    TimePattern datePattern = EnumUtil.Parse<TimePattern>(pattern);
                    patternDic.Add(datePattern, value);
                }
            }

            List<string> currencyFormatCultureList = new List<string>(NcPolicy.GetAttributeValues("/Global/CurrencyFormatList/CurrencyFormat", "culture"));
            foreach (string culture in currencyFormatCultureList)
            {
                // Currency formats and units hold one value per culture, looked up by the culture
                // attribute itself.
                string value = NcPolicy.GetValue("/Global/CurrencyFormatList/CurrencyFormat", "culture", culture);
                currencyFormatDic.Add(CultureInfo.GetCultureInfo(culture), value);
            }

            List<string> currencyUnitCultureList = new List<string>(NcPolicy.GetAttributeValues("/Global/CurrencyUnitList/CurrencyUnit", "culture"));
            foreach (string culture in currencyUnitCultureList)
            {
                string value = NcPolicy.GetValue("/Global/CurrencyUnitList/CurrencyUnit", "culture", culture);
                currencyUnitDic.Add(CultureInfo.GetCultureInfo(culture), value);
            }
        }

        #endregion

        #region 言語
        /// <summary>
        /// A bit test, not an equality check: true when every bit of 1041 is also set in
        /// userCulture's LCID. For the four fixed LCIDs, 1041 &amp; 1041 = 1041 is true, while 1033
        /// &amp; 1041 = 1025, 1028 &amp; 1041 = 1024 and 2052 &amp; 1041 = 0 are false; any other
        /// LCID carrying those bits also passes.
        /// </summary>
        public static bool IsLanguageJp()
        {
            bool isJp = false;
            if ((CurrentCulture.LCID & 1041) == 1041)
            {
                isJp = true;
            }
            return isJp;
        }

        /// <summary>
        /// Also a bit test, true when the bits worth 1 and 8 are both set: 1033 &amp; 9 = 9 is
        /// true, while 1041 &amp; 9 = 1, 1028 &amp; 9 = 0 and 2052 &amp; 9 = 0 are false.
        /// </summary>
        public static bool IsLanguageEn()
        {
            bool isUs = false;
            if ((CurrentCulture.LCID & 9) == 9)
            {
                isUs = true;
            }
            return isUs;
        }

        #endregion

        #region 中国語用特殊設定

        public static bool IsLanguageZhCnSpecified(CultureInfo culture)
        {
            // Compares LCIDs only, so any culture object with that LCID matches, clones included;
            // each call writes a trace entry.
            if (culture.LCID == CULTURE_ZH_CN.LCID)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "IsLanguageZhCnSpecified: true");
                return true;
            }
            else
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "IsLanguageZhCnSpecified: false");
                return false;
            }
        }

        #endregion

        /// <summary>
        ///カルチャを切り替え（カルチャはアプリケーションドメインごとに設定なので、
        ///アプリケーション全体は影響しない
        /// </summary>
        /// <param name="culture">カルチャ情報</param>
        public static void SetDefaultCulture(CultureInfo culture)
        {
            // Compares with the calling thread's culture and returns early when they are equal.
            // Otherwise it writes the culture into non-public static fields of CultureInfo by
            // reflection, trying one pair of field names and then, if setting either one throws, a
            // second pair. Either pair succeeding returns; an error is logged only when both fail,
            // and if a pair's first field is set but its second fails, the first stays changed.
            if (CultureInfo.CurrentCulture.Equals(culture))
            {
                NcUtilLogger.Trace(MethodBase.GetCurrentMethod(), "現在のカルチャと同じなので、何もしません");
                return;
            }

            Type t = typeof(CultureInfo);

            try
            {
                t.InvokeMember(
                "s_userDefaultCulture",
                BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField,
                null, culture, new object[] { culture });
                t.InvokeMember(
                "s_userDefaultUICulture",
                BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField,
                null, culture, new object[] { culture });
                NcUtilLogger.Information(MethodBase.GetCurrentMethod(), "CultureInfo.s_userDefaultCultureの変更が成功");
                return;
            }
            catch
            {
            }
            // Reached only when the first attempt threw; failures here are swallowed too, leaving
            // only the error log below.
            try
            {
                t.InvokeMember(
                "m_userDefaultCulture",
                BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField,
                null, culture, new object[] { culture });
                t.InvokeMember(
                "m_userDefaultUICulture",
                BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField,
                null, culture, new object[] { culture });
                NcUtilLogger.Information(MethodBase.GetCurrentMethod(), "CultureInfo.m_userDefaultCultureの変更が成功");
                return;
            }
            catch
            {
            }
            NcUtilLogger.Error(MethodBase.GetCurrentMethod(), "SetDefaultCulture failed.");
        }
        /// <summary>
        /// 契約の言語を取得する
        /// </summary>
        public static CultureInfo GetTenantCulture()
        {
            // Get Tenant language from registry
            string tenantLanguageString = string.Empty;
            // Order matters: an agent reads its own key even when offline, the offline key is read
            // only by non-agent processes, and console processes read the ClassesRoot hive. A read
            // failure, or a process in none of these roles, leaves the string empty and yields
            // GetProductCulture, which is null before Initialize.
            if (NcManager.IsRunAgentComponent)
            {
                try
                {
                    tenantLanguageString = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "TenantLanguage");
                }
                catch
                {
                    tenantLanguageString = string.Empty;
                }
            }
            else if (IsOfflineEnvironment())
            {
                try
                {
                    tenantLanguageString = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, string.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey")), "TenantLanguage");
                }
                catch
                {
                    tenantLanguageString = string.Empty;
                }
            }
            else if (NcManager.IsRunConsoleComponent)
            {
                try
                {
                    tenantLanguageString = RegistryUtil.GetString(RegistryUtil.Hkey.ClassesRoot, NcEnvironment.AppBaseRegistryKey, "TenantLanguage");
                }
                catch
                {
                    tenantLanguageString = string.Empty;
                }
            }

            if (String.IsNullOrEmpty(tenantLanguageString))
            {
                return GetProductCulture();
            }
            // A non-empty name that GetCultureInfo does not know throws here, with nothing to
            // catch it.
            return CultureInfo.GetCultureInfo(tenantLanguageString);
        }

        /// <summary>
        /// 要求されたカルチャ情報の LCID をセットする
        /// </summary>
        /// <param name="lcid">LCID</param>
        public static void SetRequestedLCID(int lcid)
        {
            // Checking the debug level first skips the log call when debug output is off.
            if (NcLogger.ValidDebug())
            {
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "[NcCom] SetRequestedLCID:{0}", lcid);
            }
            // The field is [ThreadStatic], so only the calling thread's GetRequestedCulture sees
            // this value; other threads keep 0 until they set their own.
            requestedLCID = lcid;
        }

        /// <summary>
        /// 要求されたカルチャ情報の LCID をクリアする
        /// </summary>
        public static void ClearRequestedLCID()
        {
            requestedLCID = 0;
        }

        /// <summary>
        /// 要求されたカルチャ情報を取得する
        /// </summary>
        public static CultureInfo GetRequestedCulture()
        {
            // Zero or negative means nothing was requested and returns null. A valid LCID is
            // resolved once and cached for all threads under syncCache; an LCID that
            // GetCultureInfo rejects is logged, returns null and is never cached, so it is retried
            // on every call.
            if (requestedLCID > 0)
            {
                lock (syncCache)
                {
                    if (!cultureCache.ContainsKey(requestedLCID))
                    {
                        CultureInfo culture;
                        try
                        {
                            culture = CultureInfo.GetCultureInfo(requestedLCID);
                        }
                        catch (Exception)
                        {
                            NcLogger.Warning(MethodBase.GetCurrentMethod(), "無効なLCID：{0}", requestedLCID);
                            return null;
                        }

                        cultureCache[requestedLCID] = culture;
                    }
                    return cultureCache[requestedLCID];
                }
            }
            else
            {
                return null;
            }

        }
    }
}
