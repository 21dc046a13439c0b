using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Melvato.BzProduct.Functional.SecurityCheck.Mozilla
{
    /// <summary>
    /// Mozilla製品(Firefox/Thunderbird)のプロファイル参照基底クラスです。
    /// profiles.ini から既定のプロファイルを決め、その prefs.js の user_pref 値を返します。
    /// </summary>
    public class MozillaProfileAccessor : IDisposable
    {
        /// <summary>プロファイル一覧ファイル名</summary>
        private const string PROFILES_INI_NAME = "profiles.ini";
        /// <summary>設定ファイル名</summary>
        private const string PREFS_FILE_NAME = "prefs.js";
        /// <summary>保存ログイン情報(新形式)</summary>
        private const string LOGINS_JSON_NAME = "logins.json";
        /// <summary>保存ログイン情報(旧テキスト形式)</summary>
        private static readonly string[] SIGNONS_TEXT_NAMES = { "signons3.txt", "signons2.txt", "signons.txt" };
        /// <summary>logins.json を使う最初の Firefox メジャーバージョン</summary>
        private const int FIREFOX_LOGINS_JSON_VERSION = 32;
        /// <summary>logins.json を使う最初の Thunderbird メジャーバージョン</summary>
        private const int THUNDERBIRD_LOGINS_JSON_VERSION = 38;

        /// <summary>user_pref("key", value); の1行</summary>
        private static readonly Regex USER_PREF = new Regex(@"^\s*user_pref\(\s*""((?:[^""\\]|\\.)*)""\s*,\s*(.*?)\s*\)\s*;", RegexOptions.Compiled);

        /// <summary>prefs.js の値(キー → 文字列表現。文字列値は引用符を外したもの)</summary>
        private readonly Dictionary<string, string> prefs = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>
        /// 使用中プロファイルのディレクトリパス(Init後に設定)
        /// </summary>
        protected string profileRootDirPath { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MozillaProfileAccessor()
        {
        }

        /// <summary>
        /// profiles.ini を置くディレクトリのパスを返します(ユーザーのアプリケーションデータ配下)。
        /// </summary>
        /// <param name="profileRootDirName">アプリケーションデータからの相対パス(例 Mozilla\Firefox)</param>
        protected string getProfileIniDirPath(string profileRootDirName)
        {
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            return Path.Combine(appData, profileRootDirName);
        }

        /// <summary>
        /// 初期化。profiles.ini から既定プロファイルを決めて prefs.js を読み込みます。
        /// </summary>
        /// <param name="iniDirPath">profiles.ini のあるディレクトリ</param>
        /// <exception cref="DirectoryNotFoundException">ディレクトリがない</exception>
        /// <exception cref="FileNotFoundException">profiles.ini がない</exception>
        public void Init(string iniDirPath)
        {
            if (!Directory.Exists(iniDirPath))
            {
                throw new DirectoryNotFoundException(iniDirPath);
            }
            string iniPath = Path.Combine(iniDirPath, PROFILES_INI_NAME);
            if (!File.Exists(iniPath))
            {
                throw new FileNotFoundException(iniPath, iniPath);
            }

            string profilePath = GetDefaultProfilePath(iniDirPath, iniPath);
            if (profilePath == null || !Directory.Exists(profilePath))
            {
                throw new DirectoryNotFoundException(profilePath ?? iniDirPath);
            }
            this.profileRootDirPath = profilePath;

            this.prefs.Clear();
            string prefsPath = Path.Combine(profilePath, PREFS_FILE_NAME);
            if (File.Exists(prefsPath))
            {
                foreach (string line in File.ReadAllLines(prefsPath, Encoding.UTF8))
                {
                    Match m = USER_PREF.Match(line);
                    if (m.Success)
                    {
                        this.prefs[Unescape(m.Groups[1].Value)] = ParseValue(m.Groups[2].Value);
                    }
                }
            }
        }

        /// <summary>
        /// 既定プロファイルのパスを profiles.ini から求めます。
        /// [Install*] の Default、次に Default=1 の Profile、最後に最初の Profile の順です。
        /// </summary>
        private static string GetDefaultProfilePath(string iniDirPath, string iniPath)
        {
            var sections = new List<KeyValuePair<string, Dictionary<string, string>>>();
            Dictionary<string, string> current = null;
            foreach (string raw in File.ReadAllLines(iniPath))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    sections.Add(new KeyValuePair<string, Dictionary<string, string>>(line.Substring(1, line.Length - 2), current));
                    continue;
                }
                int eq = line.IndexOf('=');
                if (current != null && eq > 0)
                {
                    current[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }

            string relative = null;
            bool isRelative = true;
            foreach (var section in sections)
            {
                string value;
                if (section.Key.StartsWith("Install", StringComparison.OrdinalIgnoreCase) && section.Value.TryGetValue("Default", out value))
                {
                    relative = value;
                    break;
                }
            }
            if (relative == null)
            {
                Dictionary<string, string> chosen = null;
                foreach (var section in sections)
                {
                    if (!section.Key.StartsWith("Profile", StringComparison.OrdinalIgnoreCase) || !section.Value.ContainsKey("Path"))
                    {
                        continue;
                    }
                    string def;
                    if (chosen == null || (section.Value.TryGetValue("Default", out def) && def == "1"))
                    {
                        chosen = section.Value;
                    }
                }
                if (chosen == null)
                {
                    return null;
                }
                relative = chosen["Path"];
                string rel;
                isRelative = !chosen.TryGetValue("IsRelative", out rel) || rel != "0";
            }

            relative = relative.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
            return isRelative ? Path.Combine(iniDirPath, relative) : relative;
        }

        /// <summary>
        /// prefs.js の文字列値を返します。キーがなければ既定値です。
        /// </summary>
        public string GetProfileString(string key, string defaultValue)
        {
            string value;
            return this.prefs.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// prefs.js の整数値を返します。キーがないか整数でなければ既定値です。
        /// </summary>
        public int GetProfileInt(string key, int defaultValue)
        {
            string value;
            int result;
            if (this.prefs.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// prefs.js の真偽値を返します。キーがないか真偽値でなければ既定値です。
        /// </summary>
        public bool GetProfileBool(string key, bool defaultValue)
        {
            string value;
            if (this.prefs.TryGetValue(key, out value))
            {
                if (value == "true")
                {
                    return true;
                }
                if (value == "false")
                {
                    return false;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// 保存されたログイン情報の件数を返します(logins.json、なければ旧テキスト形式)。
        /// </summary>
        public long GetSavedLoginAccountCount()
        {
            long count = CountLoginsJson();
            return count >= 0 ? count : CountSignonsText();
        }

        /// <summary>
        /// Firefox のバージョンに応じた形式で保存ログイン件数を返します。
        /// </summary>
        public long GetSavedLoginAccountCountFirefox(string version)
        {
            return GetSavedLoginAccountCount(version, FIREFOX_LOGINS_JSON_VERSION);
        }

        /// <summary>
        /// Thunderbird のバージョンに応じた形式で保存ログイン件数を返します。
        /// </summary>
        public long GetSavedLoginAccountCountThunderbird(string version)
        {
            return GetSavedLoginAccountCount(version, THUNDERBIRD_LOGINS_JSON_VERSION);
        }

        private long GetSavedLoginAccountCount(string version, int jsonFromMajor)
        {
            int major;
            string head = (version ?? string.Empty).Split('.')[0].Trim();
            if (int.TryParse(head, NumberStyles.Integer, CultureInfo.InvariantCulture, out major) && major < jsonFromMajor)
            {
                return CountSignonsText();
            }
            long count = CountLoginsJson();
            return count >= 0 ? count : 0;
        }

        /// <summary>logins.json の logins 配列の件数。ファイルがなければ -1。</summary>
        private long CountLoginsJson()
        {
            if (this.profileRootDirPath == null)
            {
                return -1;
            }
            string path = Path.Combine(this.profileRootDirPath, LOGINS_JSON_NAME);
            if (!File.Exists(path))
            {
                return -1;
            }
            string text = File.ReadAllText(path, Encoding.UTF8);
            return Regex.Matches(text, @"""encryptedPassword""\s*:").Count;
        }

        /// <summary>旧テキスト形式(signons*.txt)の保存件数。除外サイト一覧の後、保存ブロックは "." の行で終わる。</summary>
        private long CountSignonsText()
        {
            if (this.profileRootDirPath == null)
            {
                return 0;
            }
            foreach (string name in SIGNONS_TEXT_NAMES)
            {
                string path = Path.Combine(this.profileRootDirPath, name);
                if (!File.Exists(path))
                {
                    continue;
                }
                long count = 0;
                bool inRejects = true;
                foreach (string raw in File.ReadAllLines(path))
                {
                    string line = raw.Trim();
                    if (inRejects)
                    {
                        // The first section lists sites never to save; it ends with a "." line.
                        if (line == ".")
                        {
                            inRejects = false;
                        }
                        continue;
                    }
                    if (line == ".")
                    {
                        count++;
                    }
                }
                return count;
            }
            return 0;
        }

        /// <summary>user_pref の値部分を文字列表現にします。</summary>
        private static string ParseValue(string raw)
        {
            raw = raw.Trim();
            if (raw.Length >= 2 && raw[0] == '"' && raw[raw.Length - 1] == '"')
            {
                return Unescape(raw.Substring(1, raw.Length - 2));
            }
            return raw;
        }

        private static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0)
            {
                return s;
            }
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                }
                sb.Append(s[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 読み込んだ設定を破棄します。
        /// </summary>
        public void Dispose()
        {
            this.prefs.Clear();
        }
    }
}
