using System;
using System.Collections.Generic;
using System.Globalization;

namespace Melvato.Util
{
    /// <summary>
    /// Messages written into the code (in Japanese, English, Traditional and Simplified Chinese) for the
    /// framework's own use before or without the message files. GetMessage answers in the culture set by
    /// SetCurrentCulture (at first the UI culture); English stands in for a missing language.
    /// </summary>
    public static class NcFixedMessage
    {
        private const int JA = 0, EN = 1, ZH_TW = 2, ZH_CN = 3;

        private static readonly Dictionary<string, string[]> messages = new Dictionary<string, string[]>();
        private static CultureInfo currentCulture = CultureInfo.CurrentUICulture;

        public static void AddMessage(string id, string ja, string en)
        {
            AddMessage(id, ja, en, null, null);
        }

        public static void AddMessage(string id, string ja, string en, string zhTW, string zhCN)
        {
            lock (messages)
            {
                messages[id] = new string[] { ja, en, zhTW, zhCN };
            }
        }

        public static void SetCurrentCulture(CultureInfo culture)
        {
            if (culture != null)
            {
                currentCulture = culture;
            }
        }

        /// <summary>True when the id is registered.</summary>
        public static bool Contains(string id)
        {
            lock (messages)
            {
                return id != null && messages.ContainsKey(id);
            }
        }

        /// <summary>
        /// The message of the id in the current culture, formatted with args; the id itself when it is not
        /// registered.
        /// </summary>
        public static string GetMessage(string id, params object[] args)
        {
            string[] texts;
            lock (messages)
            {
                if (id == null || !messages.TryGetValue(id, out texts))
                {
                    return id;
                }
            }
            string text = texts[LanguageIndex(currentCulture)] ?? texts[EN] ?? texts[JA];
            if (args == null || args.Length == 0)
            {
                return text;
            }
            return string.Format(text, args);
        }

        private static int LanguageIndex(CultureInfo culture)
        {
            string name = (culture == null) ? string.Empty : culture.Name;
            if (name.StartsWith("ja", StringComparison.OrdinalIgnoreCase))
            {
                return JA;
            }
            if (name.StartsWith("zh", StringComparison.OrdinalIgnoreCase))
            {
                if (name.Equals("zh-TW", StringComparison.OrdinalIgnoreCase) || name.Equals("zh-HK", StringComparison.OrdinalIgnoreCase)
                    || name.Equals("zh-MO", StringComparison.OrdinalIgnoreCase) || name.StartsWith("zh-Hant", StringComparison.OrdinalIgnoreCase)
                    || name.Equals("zh-CHT", StringComparison.OrdinalIgnoreCase))
                {
                    return ZH_TW;
                }
                return ZH_CN;
            }
            return EN;
        }
    }
}
