/*
 * Defines the integer codes reported for each checked setting, grouped as default browser type,
 * saved user password, password prompt and proxy type. Unknown states have codes of their own: 0
 * for the browser type, where 99 marks any other browser, and -1 for both password settings, where
 * 0 means invalid rather than unknown.
 */
using Melvato.Common;
using System.Runtime.InteropServices.ComTypes;
using Melvato.BzProduct.Functional.SecurityCheck.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    class ResultXmlValueDefinition
    {
        //デフォルトbrowserの値
        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_IE = 1;
        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_FIREFOX = 2;
        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_EDGE = 3;
        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_CHROME = 4;
        /// <summary>
        /// Code 5 stands for the combined Chrome and Edge case, separate from Chrome alone (4) and
        /// Edge alone (3).
        /// </summary>
        public const int RET_VALUE_DEFAULT_BROWSER_TYPEE_CHROME_EDGE = 5;

        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_OTHER = 99;
        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_UNKNOWN = 0;

        //defaultBrowserSaveUserPwd:フォームの簡単入力を行う
        public const int RET_VALUE_SAVE_USER_PWD_INVALID = 0;
        public const int RET_VALUE_SAVE_USER_PWD_VALID = 1;
        public const int RET_VALUE_SAVE_USER_PWD_UNKNOWN = -1;
        
        /// defaultBrowserAskPwd :Webから以下が要求できないようにする。 ユーザー パスワード等の入力枠を表示しユーザーから入力
        public const int RET_VALUE_ASK_PWD_INVALID = 0;
        public const int RET_VALUE_ASK_PWD_VALID = 1;
        public const int RET_VALUE_ASK_PWD_UNKNOWN = -1;
        
        ///defaultBrowserProxyType
        public const int RET_VALUE_PROXY_TYPE_AUTO_SCRIPT = 2;
        public const int RET_VALUE_PROXY_TYPE_USE_FOR_LAN = 1;
        public const int RET_VALUE_PROXY_TYPE_AUTO = 4;
        public const int RET_VALUE_PROXY_TYPE_NOTHING = 0;
    }
}
