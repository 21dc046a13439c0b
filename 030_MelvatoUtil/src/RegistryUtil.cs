/*
 * Reads, writes, deletes and lists Windows registry keys and values across five hives:
 * CURRENT_USER, CLASSES_ROOT, LOCAL_MACHINE, USERS and CURRENT_CONFIG. The typed getters and
 * setters follow one pattern. They map an Hkey to a Microsoft.Win32.Registry root through
 * OpenRegObj, CreateRegObj or OpenDelRegObj, do one operation, and close the key before returning.
 * A missing key or value comes back as NcRegistryKeyNotFoundException or
 * NcRegistryNameNotFoundException, and the defaulting and Exists-style wrappers turn these into
 * fallbacks. A second family builds full path strings with Combine and Compose and calls the
 * static Registry.GetValue and SetValue. GetLastWriteTime reaches advapi32 directly through
 * P/Invoke. No handle is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Text;
using Melvato.Util.Text;

namespace Melvato.Util
{
	/// <summary>
	/// All fields and methods are static and the class holds no mutable state, so callers never
	/// create an instance and concurrent calls share nothing but the constant handle values below.
	/// </summary>
	public class RegistryUtil : NcUtilObject
	{
        /// <summary>
        /// The unchecked int cast sign-extends on 64-bit processes, so the IntPtr holds the
        /// predefined root value in the form advapi32 expects for either pointer size.
        /// GetLastWriteTime wraps the five hives it supports from these fields.
        /// </summary>
        private static readonly IntPtr HKEY_CLASSES_ROOT = new IntPtr(unchecked((int)0x80000000));
        private static readonly IntPtr HKEY_CURRENT_USER = new IntPtr(unchecked((int)0x80000001));
        private static readonly IntPtr HKEY_LOCAL_MACHINE = new IntPtr(unchecked((int)0x80000002));
        private static readonly IntPtr HKEY_USERS = new IntPtr(unchecked((int)0x80000003));
        private static readonly IntPtr HKEY_PERFORMANCE_DATA = new IntPtr(unchecked((int)0x80000004));
        private static readonly IntPtr HKEY_CURRENT_CONFIG = new IntPtr(unchecked((int)0x80000005));
        private static readonly IntPtr HKEY_DYN_DATA = new IntPtr(unchecked((int)0x80000006));

        #region constants

        /// <summary>
        /// Win32 access-right bits; only KEY_READ is passed to a native call, and KEY_CREATE_LINK
        /// doubles as a shift count in GetLastWriteTime.
        /// </summary>
        private const int KEY_QUERY_VALUE = 0x0001;
        private const int KEY_SET_VALUE = 0x0002;
        private const int KEY_CREATE_SUB_KEY = 0x0004;
        private const int KEY_ENUMERATE_SUB_KEYS = 0x0008;
        private const int KEY_NOTIFY = 0x0010;
        /// <summary>
        /// 0x20 equals 32, which is why GetLastWriteTime can use this constant to shift the high
        /// half of a FILETIME into place.
        /// </summary>
        private const int KEY_CREATE_LINK = 0x0020;
        /// <summary>
        /// Combines standard read-control 0x20000 with 0x2 and 0x4, giving 0x20006.
        /// </summary>
        private const int KEY_WRITE = 0x00020000 | KEY_SET_VALUE | KEY_CREATE_SUB_KEY;
        /// <summary>
        /// 0x20000 | 0x1 | 0x10 | 0x8 gives 0x20019, the mask RegOpenKeyEx receives in
        /// GetLastWriteTime.
        /// </summary>
        private const int KEY_READ = 0x00020000 | KEY_QUERY_VALUE | KEY_NOTIFY | KEY_ENUMERATE_SUB_KEYS;
        /// <summary>
        /// 0xF0000 ORed with the six specific bits 0x3F gives 0xF003F.
        /// </summary>
        private const int KEY_ALL_ACCESS = 0x00F0000 | KEY_QUERY_VALUE | KEY_SET_VALUE | KEY_CREATE_SUB_KEY | KEY_ENUMERATE_SUB_KEYS | KEY_NOTIFY | KEY_CREATE_LINK;

        #endregion

        #region enums

        /// <summary>
        /// Only the first five members carry distinct values, 0 through 4; every later name is an
        /// alias equal to one of them. A switch that cases the five primary names therefore also
        /// handles every alias, and any integer outside 0 to 4 reaches the default branches.
        /// </summary>
        public enum Hkey
		{
			/// <summary>
			/// Being 0, CURRENT_USER is also what default(Hkey) and an uninitialised Hkey field
			/// hold.
			/// </summary>
			CURRENT_USER = 0,
			CLASSES_ROOT,
			LOCAL_MACHINE,
			USERS,
			CURRENT_CONFIG,

			// Other spellings used by callers.
			LocalMachine = LOCAL_MACHINE,
			localMachine = LOCAL_MACHINE,
			HKLM = LOCAL_MACHINE,
			HKEY_LOCAL_MACHINE = LOCAL_MACHINE,
			HkeyLocalMachine = LOCAL_MACHINE,
			HKeyLocalMachine = LOCAL_MACHINE,
			HKLocalMachine = LOCAL_MACHINE,
			HklmMachine = LOCAL_MACHINE,
			LocalMachineStandard = LOCAL_MACHINE,
			LOCAL_MACHINE_32 = LOCAL_MACHINE,
			L_MACHINE = LOCAL_MACHINE,
			Local = LOCAL_MACHINE,
			CU = LOCAL_MACHINE,
			CurrentUser = CURRENT_USER,
			HKCU = CURRENT_USER,
			HKEY_CURRENT_USER = CURRENT_USER,
			HkeyCurrentUser = CURRENT_USER,
			HKeyCurrentUser = CURRENT_USER,
			CurrentUserStandard = CURRENT_USER,
			ClassesRoot = CLASSES_ROOT,
			HKCR = CLASSES_ROOT,
			HKEY_CLASSES_ROOT = CLASSES_ROOT,
			HkeyClassesRoot = CLASSES_ROOT,
			HKU = USERS,
			HKUS = USERS,
			HKEY_USERS = USERS,
			CurrentConfig = CURRENT_CONFIG,
			HKCC = CURRENT_CONFIG,
			HKHW = CURRENT_CONFIG,
			HKEY_CURRENT_CONFIG = CURRENT_CONFIG,
		}

        /// <summary>
        /// Non (0) is what GetRegistryValueKind reports for a missing key or value, and Unknown
        /// (99) covers any registry type outside the six mapped kinds. The later names are aliases
        /// with equal values.
        /// </summary>
        public enum ValueKind
        {
            Non = 0,
            String,
            ExpandString,
            Binary,
            DWord,
            MultiString,
            QWord,
            /// <summary>
            /// 99 sits far from the contiguous 0–6 range so it never collides with a mapped kind.
            /// </summary>
            Unknown = 99,

            // Other spellings used by callers.
            None = Non,
            NONE = Non,
            KIND_NULL = Non,
            Error = Non,
            REG_SZ = String,
            DWORD = DWord,
            Dword = DWord,
            REG_DWORD = DWord,
            unknown = Unknown,
        }
        #endregion

        #region Decralations

        /// <summary>
        /// CharSet.Auto binds to the wide-character entry point on NT-based Windows, so lpSubKey is
        /// marshalled as UTF-16. The return value is a Win32 status code, 0 on success, and
        /// hkResult receives the opened key only then.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        private static extern int RegOpenKeyEx(
            WrappedSafeRegistryHandle hKey,
            string lpSubKey,
            uint ulOptions,
            uint samDesired,
            out WrappedSafeRegistryHandle hkResult);

        /// <summary>
        /// Every array parameter is an optional out buffer, and passing null asks the API not to
        /// fill that item. GetLastWriteTime passes null for all but lpftLastWriteTime, which must
        /// hold two uints for the FILETIME halves.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        private static extern int RegQueryInfoKey(
            WrappedSafeRegistryHandle hKey,
            StringBuilder lpClass,
            uint[] lpcbClass,
            IntPtr lpReserved_MustBeZero,
            ref uint lpcSubKeys,
            uint[] lpcbMaxSubKeyLen,
            uint[] lpcbMaxClassLen,
            ref uint lpcValues,
            uint[] lpcbMaxValueNameLen,
            uint[] lpcbMaxValueLen,
            uint[] lpcbSecurityDescriptor,
            uint[] lpftLastWriteTime);

        #endregion

        /// <summary>
        /// Maps an Hkey to the shared predefined RegistryKey for that hive. Unlike ConvertHKEY, an
        /// out-of-range value yields null plus a warning log, so callers must test for null.
        /// </summary>
        public static RegistryKey ConvertRegistryKey(Hkey hKey)
		{

			// The method handle is fetched only so the warning can name this method in the log.
			System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

			RegistryKey rk = null;

			switch(hKey)
			{
				case Hkey.CURRENT_USER:
					rk = Registry.CurrentUser;
					break;
				case Hkey.CLASSES_ROOT:
					rk = Registry.ClassesRoot;
					break;
				case Hkey.LOCAL_MACHINE:
					rk = Registry.LocalMachine;
					break;
				case Hkey.USERS:
					rk = Registry.Users;
					break;
				case Hkey.CURRENT_CONFIG:
					rk = Registry.CurrentConfig;
					break;
				default:
					rk = null;
					NcUtilLogger.Warning(mb, "ハイブキーの指定が間違っています。");
					break;
			}

			return rk;
		}
        
        /// <summary>
        /// Returns the stored type of one value as a ValueKind, collapsing missing key, missing
        /// value and an unreadable type into Non instead of throwing. The caller can then branch
        /// without its own exception handling.
        /// </summary>
        public static ValueKind GetRegistryValueKind(Hkey hKey, string keyName, string regName)
        {
            RegistryKey key = null;
            try
            {
                // キーを指定して、レジストリを開く
                key = OpenRegObj(hKey, keyName);
                // OpenRegObj returns null for a missing key, and that is reported as Non rather
                // than an exception.
                if (key == null)
                    return ValueKind.Non;

                // 値名のValueKindを取得する
                RegistryValueKind regkind = key.GetValueKind(regName);
                // Mono answers Unknown for a missing value where Windows throws IOException.
                if (regkind == RegistryValueKind.Unknown && key.GetValue(regName) == null)
                    return ValueKind.Non;

                // ValueKindに変換して返す
                if (regkind == RegistryValueKind.Binary)
                    return ValueKind.Binary;
                else if (regkind == RegistryValueKind.DWord)
                    return ValueKind.DWord;
                else if (regkind == RegistryValueKind.ExpandString)
                    return ValueKind.ExpandString;
                else if (regkind == RegistryValueKind.MultiString)
                    return ValueKind.MultiString;
                else if (regkind == RegistryValueKind.QWord)
                    return ValueKind.QWord;
                else if (regkind == RegistryValueKind.String)
                    return ValueKind.String;
                else
                    return ValueKind.Unknown;
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // Both not-found exceptions map to Non, so every absence case yields the same
                // answer; any other exception, such as a security error, propagates to the caller.
                return ValueKind.Non;
            }
            catch (NcRegistryNameNotFoundException)
            {
                return ValueKind.Non;
            }
            catch (System.IO.IOException)
            {
                // 取り出されたレジストリ値の種類が不明だった場合
                return ValueKind.Non;
            }
            finally
            {
                // The finally closes the key on every exit, including the early returns inside the
                // try.
                if (key != null)
                    key.Close();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="keyName">上記をのぞくサブキー</param>
        /// <returns></returns>
        public static bool HasRegistryKey(Hkey hKey, string keyName)
        {
            // キーを指定して、レジストリを開く
            RegistryKey key = OpenRegObj(hKey, keyName);
            // A null from OpenRegObj means the key is absent; any exception while opening, such as
            // missing access, propagates here, unlike Exists, which swallows it.
            if (key == null)
                return false;

            // The key is opened only to prove it exists, so it is closed at once.
            key.Close();
            return true;
        }

        /// <summary>
        /// Returns information about parent key.
        /// </summary>
        /// <param name="key">Registry key path.</param>
        /// <param name="subKeyName">Registry subkey name associated with the specified registry key</param>
        /// <returns>Return Parent key if the current key  is valid. Or else return an empty string.</returns>
        public static string GetParentKey(string key, out string subKeyName)
        {
            // Splits on backslashes and drops empty pieces, so "SOFTWARE\Vendor\App\" and
            // "SOFTWARE\\Vendor\App" both become ["SOFTWARE","Vendor","App"]. A null key throws
            // NullReferenceException.
            string[] keyNameSplit = key.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

            // isFirst suppresses the separator before the first segment, so the rejoined parent
            // has no leading backslash.
            bool isFirst = true;
            //文字列バッファ生成
            StringBuilder stringBuffer = new StringBuilder(key.Length);//初期容量、自動成長
            //追加
            for (int i = 0; i < keyNameSplit.Length - 1; i++)
            {
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    //文字列バッファに文字を追加
                    stringBuffer.Append("\\");
                }
                //文字列バッファに文字を追加
                stringBuffer.Append(keyNameSplit[i]);
            }

            // The last segment becomes subKeyName. For "SOFTWARE\Vendor\App" the parent is
            // "SOFTWARE\Vendor" and subKeyName is "App"; for "App" alone the parent is "". An
            // empty string or only backslashes leaves the array empty, and indexing -1 throws
            // IndexOutOfRangeException.
            subKeyName = keyNameSplit[keyNameSplit.Length - 1];

            //文字列型への変換
            return stringBuffer.ToString();

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="hKey"></param>
        /// <param name="keyName"></param>
        /// <param name="regName"></param>
        /// <param name="setDefaultValue">レジストリがなかった場合に初期値をセット＋値をセットする。</param>
        /// <returns></returns>
        public static string GetString(Hkey hKey, string keyName, string regName, string setDefaultValue)
        {
            //ユーザーが指定した情報にそった値を取得する。
            try
            {
                // Only the two not-found exceptions fall through to the default path. Any other
                // failure propagates and nothing is written. After the fallback the default is
                // persisted, so later calls read it back instead of defaulting again.
                return GetString(hKey, keyName, regName);
            }
            catch (NcRegistryKeyNotFoundException)
            {
            }
            catch (NcRegistryNameNotFoundException)
            {
            }

            // デフォルト値を設定
            RegistryUtil.SetString(hKey, keyName, regName, setDefaultValue);
            // 値を返す
            return setDefaultValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="hKey"></param>
        /// <param name="keyName"></param>
        /// <param name="regName"></param>
        /// <param name="setDefaultValue">レジストリがなかった場合に初期値をセット＋値をセットする。</param>
        /// <returns></returns>
        public static uint GetDword(Hkey hKey, string keyName, string regName, uint setDefaultValue)
        {
            //ユーザーが指定した情報にそった値を取得する。
            try
            {
                // Example: if Count is absent under Software\App, GetDword(CURRENT_USER,
                // "Software\App", "Count", 3) writes DWORD 3, creating the key if needed, and
                // returns 3. The next call reads 3 from the registry.
                return GetDword(hKey, keyName, regName);
            }
            catch (NcRegistryKeyNotFoundException)
            {
            }
            catch (NcRegistryNameNotFoundException)
            {
            }

            // デフォルト値を設定
            RegistryUtil.SetDword(hKey, keyName, regName, setDefaultValue);
            // 値を返す
            return setDefaultValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="hKey"></param>
        /// <param name="keyName"></param>
        /// <param name="regName"></param>
        /// <param name="setDefaultValue">レジストリがなかった場合に初期値をセット＋値をセットする。</param>
        /// <returns></returns>
        public static string[] GetMultiString(Hkey hKey, string keyName, string regName, string[] setDefaultValue)
        {
            //ユーザーが指定した情報にそった値を取得する。
            try
            {
                // The default array is written as REG_MULTI_SZ, and the same array instance is
                // returned to the caller.
                return GetMultiString(hKey, keyName, regName);
            }
            catch (NcRegistryKeyNotFoundException)
            {
            }
            catch (NcRegistryNameNotFoundException)
            {
            }

            // デフォルト値を設定
            RegistryUtil.SetMultiString(hKey, keyName, regName, setDefaultValue);
            // 値を返す
            return setDefaultValue;
        }

        /// <summary>
        /// 内部でValueKindを調べるために１回余分に開く動作があります。頻繁に使うロジックには向きません。
        /// </summary>
        /// <param name="regkeyname"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="NcRegistryKeyNotFoundException"></exception>
        /// <exception cref="NcRegistryNameNotFoundException"></exception>
        public static string GetString(string regkey)
        {
            // Splits a full path at its first backslash. "HKEY_CURRENT_USER\Software\App\Name"
            // gives str1 "HKEY_CURRENT_USER" and str2 "Software\App\Name". A path with no
            // backslash makes IndexOf return -1, and Substring(0, -1) throws
            // ArgumentOutOfRangeException.
            string str1 = regkey.Substring(0, regkey.IndexOf('\\'));
            string str2 = regkey.Remove(0, regkey.IndexOf('\\') + 1);

            string str3 = null;
            // The loop leaves str3 holding the last segment, "Name" in the example, which is used
            // as the value name.
            foreach (string str4 in str2.Split('\\'))
                str3 = str4;

            // Only the final "\" + str3 is cut off. When the rest has only one segment, there is
            // no backslash and str2 keeps that segment as the key name.
            str2 = str2.LastIndexOf('\\') >= 0 ? str2.Substring(0, str2.LastIndexOf('\\')) : str2;

            // The hive comparison ignores case, so "hkey_local_machine" matches, but short forms
            // such as HKLM are not recognised and fall to the ArgumentException.
            if (string.Compare(str1, "HKEY_LOCAL_MACHINE", true) == 0)
            {
                // Continuing the example, str2 is now "Software\App", so this reads value "Name"
                // under that key through the three-argument overload.
                return GetString(Hkey.LOCAL_MACHINE, str2, str3);
            }
            else if (string.Compare(str1, "HKEY_CURRENT_USER", true) == 0)
            {
                return GetString(Hkey.CURRENT_USER, str2, str3);
            }
            else if (string.Compare(str1, "HKEY_USERS", true) == 0)
            {
                return GetString(Hkey.USERS, str2, str3);
            }
            else if (string.Compare(str1, "HKEY_CURRENT_CONFIG", true) == 0)
            {
                return GetString(Hkey.CURRENT_CONFIG, str2, str3);
            }
            else if (string.Compare(str1, "HKEY_CLASSES_ROOT", true) == 0)
            {
                return GetString(Hkey.CLASSES_ROOT, str2, str3);
            }
            else
            {
                throw new ArgumentException(
                    "The registry root name ({0}) is incorrectly specified. ", regkey);
            }
        }

        /// <summary>
        /// キーの既定値 (名前のない値) を返す
        /// </summary>
        /// <param name="hKey">HKEY</param>
        /// <param name="keyName">キー名</param>
        /// <returns>既定値</returns>
        public static string GetString(Hkey hKey, string keyName)
        {
            // An empty value name addresses the key's unnamed default value, so the three-argument
            // overload and its type check run against that.
            return GetString(hKey, keyName, string.Empty);
        }

        /// <summary>
        /// 値の内容が REG_SZ のものを 1 個返す
        /// </summary>
        /// <param name="hKey">HKEY</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <returns>regNameの値</returns>
        /// <exception cref="ArgumentException">引数が間違っている</exception>
        /// <exception cref="NcRegistryKeyNotFoundException">キーが無い</exception>
        /// <exception cref="NcRegistryNameNotFoundException">キー名はあるが、レジストリ値がない</exception>
        public static string GetString(Hkey hKey, string keyName, string regName)
        {
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // 指定したキーにある指定した値の値データの型を取得し、型によって処理を分ける
            // The kind is read before this method opens the key: on Mono, closing another handle
            // of the same key (as GetRegistryValueKind does) empties a handle still open.
            ValueKind kind = GetRegistryValueKind(hKey, keyName, regName);

            // キーを指定して、レジストリを開く
            RegistryKey key = OpenRegObj(hKey, keyName);

            // From here the key is closed on the normal path. The Binary, DWord and QWord branches
            // ignore it and reopen the key through their own getters, so those kinds open the key
            // three times per call.
            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名の値を取得:{0}\\{1}", keyName, regName);

            // 指定したキー名が存在しない場合
            if (key == null)
            {
                NcUtilLogger.Trace(mb, "存在しないキー名({0}, {1})が指定されました。", keyName, regName);
                throw new NcRegistryKeyNotFoundException(
                    string.Format(
                        "Nonexistent key name ({0}({1})) was specified. ", keyName, regName));
            }

            // result stays null only when no branch produced a value, and that null is what
            // signals a missing value below.
            string result = null;

            // 指定したキーにある指定した値の値データを取得
            switch (kind)
            {
                // Example: stored bytes 0x01, 0xAB become "01-AB".
                case ValueKind.Binary:
                    // The bytes are returned as hexadecimal pairs separated by hyphens.
                    result = BitConverter.ToString(GetBinary(hKey, keyName, regName));
                    break;

                case ValueKind.DWord:
                    // The uint text is used, so a DWORD with all 32 bits set reads as "4294967295"
                    // rather than "-1".
                    result = GetDword(hKey, keyName, regName).ToString();
                    break;

                case ValueKind.QWord:
                    // Same approach for 64-bit values: the ulong from GetQword is formatted in
                    // decimal.
                    result = GetQword(hKey, keyName, regName).ToString();
                    break;

                // REG_SZ values are already strings, so the boxed value is cast directly.
                case ValueKind.String:
                    result = (string)key.GetValue(regName);
                    break;

                // ExpandString and Non both land here. When GetRegistryValueKind reported Non
                // because the value is missing, GetValue returns null and the null check below
                // raises NcRegistryNameNotFoundException.
                default:
                    result = (string)key.GetValue(regName);
                    break;
            }
            // レジストリを閉じる
            if (key != null)
                key.Close();

            // The key is already closed at this point, so throwing here leaks no handle.
            if (result == null)
            {
                NcUtilLogger.Trace(mb, "存在しないレジストリ値名が指定されました。");
                throw new NcRegistryNameNotFoundException(
                    "Nonexistent registry name was specified. ");
            }
            return result;
        }

        /// <summary>
        /// MULTI_SZ の値を取得する
        /// </summary>
        /// <param name="hKey">HKEY</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <returns>regNameの値</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">キーが無い</exception>
        /// <exception cref="NcRegistryNameNotFoundException">キー名はあるが、レジストリ値がない</exception>
        public static string[] GetMultiString(Hkey hKey, string keyName, string regName)
        {
            // Reads one REG_MULTI_SZ value as a string array, closing the key before the null
            // check so the not-found exception leaves no handle open.
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // キーを指定して、レジストリを開く
            RegistryKey key = OpenRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名の値を取得:{0}\\{1}", keyName, regName);

            // 指定したキー名が存在しない場合
            if (key == null)
            {
                NcUtilLogger.Trace(mb, "存在しないキー名が指定されました。");
                throw new NcRegistryKeyNotFoundException(
                    string.Format("Nonexistent key name ({0}({1})) was specified. ", keyName, regName));
            }
            // 指定したキーにある指定した値の値データを取得
            string[] result = (string[])key.GetValue(regName);

            // レジストリを閉じる
            if (key != null)
                key.Close();

            // 指定したレジストリ値名の値がなかった場合
            if (result == null)
            {
                NcUtilLogger.Trace(mb, "存在しないレジストリ値名が指定されました。");
                throw new NcRegistryNameNotFoundException(
                    "Nonexistent registry name was specified. ");
            }

            // The per-line debug loop runs only when debug logging is enabled, so normal reads
            // skip iterating large arrays.
            if (NcUtilLogger.Valid(LogKind.Debug))
            {
                for (int i = 0; i < result.Length; i++)
                    NcUtilLogger.Debug(mb, "取得した値→{0}行目:{1}", i, result[i]);
            }

            return result;
        }


        /// <summary>
        /// Wraps GetString so absence is a false return instead of an exception. Only the two
        /// not-found exceptions are caught, and argument or access errors still propagate. Is64bit
        /// routes the read through Registry64Util with the hive converted by ConvertHKEY.
        /// </summary>
        public static bool GetRegString(Hkey hKey, string keyName, string regName, out string value, bool Is64bit)
        {
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // ConvertHKEY never returns null, so an out-of-range Hkey reads from LOCAL_MACHINE
                // on this path.
                if (Is64bit)
                {
                    value = Registry64Util.GetString(RegistryUtil.ConvertHKEY(hKey), keyName, regName);
                    return true;
                }
                else
                {
                    value = RegistryUtil.GetString(hKey, keyName, regName);

                    return true;

                }
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // 存在しないキー名({0}, {1})が指定されました。
                NcUtilLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(),
                    "NcRegistryKeyNotFoundException is occurred");

                // value must be assigned before an out parameter can leave the method, so both
                // failure paths set it to null.
                value = null;
                return false;
            }
            catch (NcRegistryNameNotFoundException)
            {
                // 存在しないレジストリ値名
                NcUtilLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(),
                    "NcRegistryNameNotFoundException is occurred");
                value = null;

                return false;
            }
        }

        /// <summary>
        /// Unlike ConvertRegistryKey, the default branch returns LocalMachine instead of null, so
        /// callers of this mapping never need a null check.
        /// </summary>
        private static RegistryKey ConvertHKEY(Hkey hkey)
        {

            switch (hkey)
            {
                case Hkey.CLASSES_ROOT:
                    return Registry.ClassesRoot;

                case Hkey.CURRENT_CONFIG:
                    return Registry.CurrentConfig;

                case Hkey.CURRENT_USER:
                    return Registry.CurrentUser;

                case Hkey.LOCAL_MACHINE:
                    return Registry.LocalMachine;

                case Hkey.USERS:
                    return Registry.Users;
                default:
                    return Registry.LocalMachine;
            }
        }

        /// <summary>
        /// 値の内容がREG_EXPAND_SZ型のものを取得する
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <returns>regNameの値</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">キーが無い</exception>
        /// <exception cref="NcRegistryNameNotFoundException">キー名はあるが、レジストリ値がない</exception>
        public static string GetExpand(Hkey hKey, string keyName, string regName)
        {
            // Reads a string value and returns it as the registry API hands it back.
            // RegistryKey.GetValue without options expands environment references, so stored
            // "%TEMP%\x" comes back with TEMP replaced.
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // キーを指定して、レジストリを開く
            RegistryKey key = OpenRegObj(hKey, keyName);

            // The cast below assumes a string-typed value; a DWORD or binary value under this name
            // throws InvalidCastException instead of returning text.
            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名の値を取得:{0}\\{1}", keyName, regName);

            // 指定したキー名が存在しない場合
            if (key == null)
            {
                NcUtilLogger.Trace(mb, "存在しないキー名が指定されました。");
                throw new NcRegistryKeyNotFoundException(
                    string.Format("Nonexistent key name ({0}({1})) was specified. ", keyName, regName));
            }
            // 指定したキーにある指定した値の値データを取得
            string result = (string)key.GetValue(regName);

            // レジストリを閉じる
            if (key != null)
                key.Close();

            // 指定したレジストリ値名の値がなかった場合
            if (result == null)
            {
                NcUtilLogger.Trace(mb, "存在しないレジストリ値名が指定されました。");
                throw new NcRegistryNameNotFoundException(
                    "Nonexistent registry name was specified. ");
            }
            return result;
        }

        /// <summary>
        /// 値の内容がREG_DWORD型のものを取得する
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <returns>regNameの値</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">キーが無い</exception>
        /// <exception cref="NcRegistryNameNotFoundException">キー名はあるが、レジストリ値がない</exception>
        public static uint GetDword(Hkey hKey, string keyName, string regName)
        {
            // Reads a DWORD as uint by round-tripping through text. The registry hands DWORDs back
            // as int, so the value is formatted, parsed as int, and reinterpreted.
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // キーを指定して、レジストリを開く
            RegistryKey key = OpenRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名の値を取得:{0}\\{1}", keyName, regName);

            // 指定したキー名が存在しない場合
            if (key == null)
            {
                NcUtilLogger.Trace(mb, "存在しないキー名({0},{1})が指定されました。", keyName, regName);
                throw new NcRegistryKeyNotFoundException(
                    string.Format("Nonexistent key name ({0}({1})) was specified. ", keyName, regName));

            }
            // 指定したキーにある指定した値の値データを取得
            // 指定したレジストリ値名の値がなかった場合
            if (key.GetValue(regName) == null)
            {
                // The key is closed before throwing because no finally block covers this method.
                if (key != null)
                    key.Close();
                NcUtilLogger.Trace(mb, "存在しないレジストリ値名が指定されました。");
                throw new NcRegistryNameNotFoundException(
                    "Nonexistent registry name was specified. ");
            }

            // Example: a DWORD with all bits set arrives as int -1, prints as "-1", parses to -1,
            // and the uint cast gives 4294967295. A REG_SZ holding "12" would also parse, yielding
            // 12.
            int res = int.Parse(key.GetValue(regName).ToString());
            key.Close();
            return (uint)res;
        }

        /// <summary>
        /// 値の内容がREG_QWORD型のものを取得する
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <returns>regNameの値</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">キーが無い</exception>
        /// <exception cref="NcRegistryNameNotFoundException">キー名はあるが、レジストリ値がない</exception>
        public static ulong GetQword(Hkey hKey, string keyName, string regName)
        {
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // キーを指定して、レジストリを開く
            RegistryKey key = OpenRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名の値を取得:{0}\\{1}", keyName, regName);

            // 指定したキー名が存在しない場合
            if (key == null)
            {
                NcUtilLogger.Trace(mb, "存在しないキー名({0},{1})が指定されました。", keyName, regName);
                throw new NcRegistryKeyNotFoundException(
                    string.Format("Nonexistent key name ({0}({1})) was specified. ", keyName, regName));

            }
            // 指定したキーにある指定した値の値データを取得
            // 指定したレジストリ値名の値がなかった場合
            if (key.GetValue(regName) == null)
            {
                if (key != null)
                    key.Close();
                NcUtilLogger.Trace(mb, "存在しないレジストリ値名が指定されました。");
                throw new NcRegistryNameNotFoundException(
                    "Nonexistent registry name was specified. ");
            }
            // Same round trip at 64 bits: a QWORD with all bits set arrives as long -1, and the
            // ulong cast gives 18446744073709551615.
            long res = long.Parse(key.GetValue(regName).ToString());
            key.Close();
            return (ulong)res;
        }

        /// <summary>
        /// 値の内容がREG_BINARY型のものを取得する
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <returns>regNameの値</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">キーが無い</exception>
        /// <exception cref="NcRegistryNameNotFoundException">キー名はあるが、レジストリ値がない</exception>
        public static byte[] GetBinary(Hkey hKey, string keyName, string regName)
        {
            // Reads REG_BINARY bytes. The value is cast to byte[], so any other stored type throws
            // InvalidCastException.
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // キーを指定して、レジストリを開く
            RegistryKey key = OpenRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名の値を取得:{0}\\{1}", keyName, regName);

            // 指定したキー名が存在しない場合
            if (key == null)
            {
                NcUtilLogger.Trace(mb, "存在しないキー名({0},{1})が指定されました。", keyName, regName);
                throw new NcRegistryKeyNotFoundException(
                    string.Format("Nonexistent key name ({0}({1})) was specified. ", keyName, regName));

            }
            // 指定したキーにある指定した値の値データを取得
            byte[] result = (byte[])key.GetValue(regName);

            // 指定したレジストリ値名の値がなかった場合
            if (result == null)
            {
                // The missing-value path closes the key itself because the normal close at the end
                // is never reached.
                if (key != null)
                    key.Close();
                NcUtilLogger.Trace(mb, "存在しないレジストリ値名が指定されました。");
                throw new NcRegistryNameNotFoundException(
                    "Nonexistent registry name was specified. ");
            }

            // Each byte is logged on its own line, but only when debug logging is enabled.
            if (NcUtilLogger.Valid(LogKind.Debug))
            {
                for (int i = 0; i < result.Length; i++)
                    NcUtilLogger.Debug(mb, "取得した値→{0}行目:{1}", i, result[i]);
            }
            // The key is closed only after the debug dump, which does not touch the key, so the
            // order carries no dependency.
            key.Close();
            return result;
        }


        /// <summary>
        /// 指定したキーの中の値の一覧を取得
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <returns>キー名内の値の一覧</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">名が存在しない</exception>
        public static string[] GetValueNames(Hkey hKey, string keyName)
        {
            // Lists a key's value names in sorted order, or throws NcRegistryKeyNotFoundException
            // for a missing key. Compare ValueNames, which returns an empty list and never throws.
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            // キーを指定して、レジストリを開く
            RegistryKey key = OpenRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内の値の一覧を取得:{0}", keyName);

            // 指定したキー名が存在しなかった場合
            if (key == null)
            {
                NcUtilLogger.Trace(mb, "存在しないキー名({0})が指定されました。", keyName);
                throw new NcRegistryKeyNotFoundException(
                    string.Format("Nonexistent key name ({0}) was specified. ", keyName));
            }

            // 指定したキーにある値の一覧を取得
            String[] result = key.GetValueNames();

            // 文字列配列をソートする
            Array.Sort(result);

            // Names are logged 1-based here, unlike the 0-based line numbers in the other debug
            // dumps.
            if (NcUtilLogger.Valid(LogKind.Debug))
            {
                for (int i = 0; i < result.Length; i++)
                    NcUtilLogger.Debug(mb, "取得した値→{0}個目:{1}", i + 1, result[i]);
            }

            // レジストリを閉じる
            if (result.Length == 0)
            {
                // An empty key yields null, not an empty array, so callers must null-check before
                // using Length or foreach.
                result = null;
                key.Close();
                return result;
            }

            key.Close();
            return result;
        }

        /// <summary>
        /// 指定したキーの中のサブキーの一覧を取得
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <returns>キー名内のサブキーの一覧</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">キーが無い</exception>
        public static string[] GetSubKeyNames(Hkey hKey, string keyName)
        {
            // Same contract as GetValueNames but for child key names: sorted, null when there are
            // none, and an exception when the key is absent.
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            // キーを指定して、レジストリを開く
            RegistryKey key = OpenRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内のサブキー名の一覧を取得:{0}", keyName);
            // 指定したキー名が存在しなかった場合
            if (key == null)
            {
                NcUtilLogger.Trace(mb, "存在しないキー名({0})が指定されました。", keyName);
                throw new NcRegistryKeyNotFoundException(
                    string.Format("Nonexistent key name ({0}) was specified. ", keyName));
            }

            // 指定したキーにある値の一覧を取得
            String[] result = key.GetSubKeyNames();

            // 文字列配列をソートする
            Array.Sort(result);

            if (NcUtilLogger.Valid(LogKind.Debug))
            {
                for (int i = 0; i < result.Length; i++)
                    NcUtilLogger.Debug(mb, "取得した値→{0}個目:{1}", i + 1, result[i]);
            }
            // レジストリを閉じる
            if (result.Length == 0)
            {
                // As with value names, zero subkeys returns null rather than an empty array.
                result = null;
                key.Close();
                return result;
            }

            key.Close();
            return result;
        }

        /// <summary>
        /// 値に値を書き込む
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <param name="regValue">書き込む値</param>
        /// <exception cref="NcRegistryKeyNotFoundException">キー存在しない</exception>
        public static void SetString(Hkey hKey, string keyName, string regName, string regValue)
        {
            // Writes a REG_SZ, creating the key path first if it is missing. An Hkey outside the
            // five primary values makes CreateRegObj return null, and key.SetValue then throws
            // NullReferenceException.
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // キーを指定して、レジストリを開く（なければ、作成する）
            RegistryKey key = CreateRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名に値を書き込む:{0}\\{1}", keyName, regName);

            // An explicit kind makes the value REG_SZ even if a value of another type already
            // existed under this name; a null regValue throws ArgumentNullException.
            key.SetValue(regName, regValue, RegistryValueKind.String);

            key.Close();
        }

        /// <summary>
        /// 値に値のリストを書き込む
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <param name="regValue">書き込む値</param>
        /// <exception cref="NcRegistryKeyNotFoundException">キー存在しない</exception>
        public static void SetMultiString(Hkey hKey, string keyName, string regName, string[] regValue)
        {
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // キーを指定して、レジストリを開く（なければ、作成する）
            RegistryKey key = CreateRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名に値を書き込む:{0}\\{1}", keyName, regName);
            // Written as REG_MULTI_SZ; the debug loop afterwards only echoes the array.
            key.SetValue(regName, regValue, RegistryValueKind.MultiString);

            if (NcUtilLogger.Valid(LogKind.Debug))
            {
                for (int i = 0; i < regValue.Length; i++)
                    NcUtilLogger.Debug(mb, "セットした値→{0}行目:{1}", i, regValue[i]);
            }

            key.Close();
        }

        /// <summary>
        /// 値に値のリストを書き込む
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <param name="regValue">書き込む値</param>
        /// <exception cref="NcRegistryKeyNotFoundException">キー存在しない</exception>
        static public void SetDword(Hkey hKey, string keyName, string regName, uint regValue)
        {
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            // キーを指定して、レジストリを開く（なければ、作成する）
            RegistryKey key = CreateRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名に値を書き込む:{0}\\{1}", keyName, regName);

            // The cast keeps the 32-bit pattern in the default unchecked context, so 4294967295 is
            // written as int -1. That is the same DWORD, and GetDword's uint cast turns it back.
            key.SetValue(regName, (int)regValue, RegistryValueKind.DWord);
            key.Close();
        }

        /// <summary>
        /// 値に値のリストを書き込む
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <param name="regValue">書き込む値</param>
        /// <exception cref="NcRegistryKeyNotFoundException">キー存在しない</exception>
        static public void SetQword(Hkey hKey, string keyName, string regName, ulong regValue)
        {
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // キーを指定して、レジストリを開く（なければ、作成する）
            RegistryKey key = CreateRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名に値を書き込む:{0}\\{1}", keyName, regName);

            // Same reinterpretation at 64 bits: ulong values above long.MaxValue are stored as
            // negative longs with identical bits, matching GetQword's reverse cast.
            key.SetValue(regName, (long)regValue, RegistryValueKind.QWord);
            key.Close();
        }

        /// <summary>
        /// 値に値のリストを書き込む
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <param name="regValue">書き込む値</param>
        /// <exception cref="NcRegistryKeyNotFoundException">キー存在しない</exception>
        static public void SetBinary(Hkey hKey, string keyName, string regName, byte[] regValue)
        {
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // キーを指定して、レジストリを開く（なければ、作成する）
            RegistryKey key = CreateRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名に値を書き込む:{0}\\{1}", keyName, regName);

            // The byte array is written as-is as REG_BINARY; the debug loop afterwards reads
            // regValue, so a null array throws before the key is closed.
            key.SetValue(regName, regValue, RegistryValueKind.Binary);

            if (NcUtilLogger.Valid(LogKind.Debug))
            {
                for (int i = 0; i < regValue.Length; i++)
                    NcUtilLogger.Debug(mb, "セットした値→{0}行目:{1}", i, regValue[i]);
            }

            key.Close();
        }

        /// <summary>
        /// 値に値のリストを書き込む
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <param name="regValue">書き込む値</param>
        /// <exception cref="NcRegistryKeyNotFoundException">キー存在しない</exception>
        public static void SetExpnadString(Hkey hKey, string keyName, string regName, string regValue)
        {
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // キーを指定して、レジストリを開く（なければ、作成する）
            RegistryKey key = CreateRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名に値を書き込む:{0}\\{1}", keyName, regName);
            // The text is stored unexpanded with its %NAME% references intact; GetExpand expands
            // them when reading.
            key.SetValue(regName, regValue, RegistryValueKind.ExpandString);

            key.Close();
        }

        /// <summary>
        /// レジストリを削除する
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリ値名</param>
        /// <exception cref="NcRegistryKeyNotFoundException">キー存在しない</exception>
        /// <remarks>キーを存在しないキー名を指定したときは例外はthrowされません。</remarks>
        public static void DeleteReg(Hkey hKey, string keyName, string regName)
        {
            // Removes one value. A missing key throws NcRegistryKeyNotFoundException, while a
            // missing value is only logged as a warning.
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // キーを指定して、レジストリを開く（ReadWriteでオープンする）
            RegistryKey key = OpenDelRegObj(hKey, keyName);

            NcUtilLogger.Trace(mb, "次のレジストリキー名内のレジストリ値名を削除する:{0}\\{1}", keyName, regName);

            // OpenDelRegObj returns null when the key does not exist, which is the only case
            // raising the exception here.
            if (key == null)
            {
                NcUtilLogger.Trace(mb, "存在しないキー名({0},{1})が指定されました。", keyName, regName);
                throw new NcRegistryKeyNotFoundException(
                    string.Format("Nonexistent key name ({0},{1}) was specified. ", keyName, regName));
            }

            try
            {
                // Passing true makes DeleteValue throw ArgumentException for an absent value,
                // which is then downgraded to a warning.
                key.DeleteValue(regName, true);
            }
            catch (ArgumentException)
            {
                NcUtilLogger.Warning(mb, "指定されたレジストリ値名は存在しなかったため、無視します。");
            }

            if (key != null)
                key.Close();

            // This trace is written whether the value was deleted or the missing-value warning was
            // logged.
            NcUtilLogger.Trace(mb, "レジストリ {0} が削除されました", regName);
        }

        /// <summary>
        /// レジストリを作成する
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <returns>作成したレジストリ</returns>
        private static RegistryKey CreateRegObj(Hkey hKey, string keyName)
        {
            // Creates or opens a key writable for the setters. CreateSubKey builds every missing
            // intermediate key along the path and returns an existing key unchanged.
            RegistryKey key;
            // Every key-name path in this class passes through Registry64Util.OneView before
            // reaching the registry API, so the getters, setters and deleters agree on the name
            // they use.
            keyName = Registry64Util.OneView(keyName);
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            switch (hKey)
            {
                case Hkey.CURRENT_USER:
                    key = Registry.CurrentUser.CreateSubKey(keyName);
                    break;
                case Hkey.CLASSES_ROOT:
                    key = Registry.ClassesRoot.CreateSubKey(keyName);
                    break;
                case Hkey.LOCAL_MACHINE:
                    key = Registry.LocalMachine.CreateSubKey(keyName);
                    break;
                case Hkey.USERS:
                    key = Registry.Users.CreateSubKey(keyName);
                    break;
                case Hkey.CURRENT_CONFIG:
                    key = Registry.CurrentConfig.CreateSubKey(keyName);
                    break;
                // Out-of-range Hkey values produce null, and callers that use the key without
                // checking fail with NullReferenceException.
                default:
                    key = null;

                    NcUtilLogger.Warning(mb, "ハイブキーの指定が間違っています。");
                    break;
            }
            return key;
        }

        /// <summary>
        /// レジストリを開く
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <returns>開いたレジストリ</returns>
        private static RegistryKey OpenRegObj(Hkey hKey, string keyName)
        {
            // Opens a key read-only. OpenSubKey returns null rather than throwing when the key is
            // absent, and the getters turn that null into NcRegistryKeyNotFoundException.
            RegistryKey key;
            keyName = Registry64Util.OneView(keyName);
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            switch (hKey)
            {
                case Hkey.CURRENT_USER:
                    key = Registry.CurrentUser.OpenSubKey(keyName);
                    break;
                case Hkey.CLASSES_ROOT:
                    key = Registry.ClassesRoot.OpenSubKey(keyName);
                    break;
                case Hkey.LOCAL_MACHINE:
                    key = Registry.LocalMachine.OpenSubKey(keyName);
                    break;
                case Hkey.USERS:
                    key = Registry.Users.OpenSubKey(keyName);
                    break;
                case Hkey.CURRENT_CONFIG:
                    key = Registry.CurrentConfig.OpenSubKey(keyName);
                    break;
                default:
                    key = null;
                    NcUtilLogger.Warning(mb, "ハイブキーの指定が間違っています。");
                    break;
            }
            return key;
        }

        /// <summary>
        /// レジストリを開く（削除アクセス権があるReadWriteで開く）
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <returns>開いたレジストリ</returns>
        private static RegistryKey OpenDelRegObj(Hkey hKey, string keyName)
        {
            // Same mapping as OpenRegObj, but the true flag opens the key writable, which
            // DeleteValue, DeleteSubKey and DeleteSubKeyTree need on the key they act on.
            RegistryKey key;
            keyName = Registry64Util.OneView(keyName);
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            switch (hKey)
            {
                case Hkey.CURRENT_USER:
                    key = Registry.CurrentUser.OpenSubKey(keyName, true);
                    break;
                case Hkey.CLASSES_ROOT:
                    key = Registry.ClassesRoot.OpenSubKey(keyName, true);
                    break;
                case Hkey.LOCAL_MACHINE:
                    key = Registry.LocalMachine.OpenSubKey(keyName, true);
                    break;
                case Hkey.USERS:
                    key = Registry.Users.OpenSubKey(keyName, true);
                    break;
                case Hkey.CURRENT_CONFIG:
                    key = Registry.CurrentConfig.OpenSubKey(keyName, true);
                    break;
                default:
                    key = null;
                    NcUtilLogger.Warning(mb, "ハイブキーの指定が間違っています。");
                    break;
            }
            return key;
        }

        /// <summary>
        /// 指定したレジストリキー名のサブキーとキー内の値を削除する
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <remarks>
        ///     例外の種類
        ///         ArgumentNullException : 指定されたレジストリサブキーが存在しない場合。この場合、例外は無視する
        ///         ArgumentException     : 指定されたレジストリがルートであるか、もしくは keyName に、有効なレジストリ サブキーが指定されていない場合。この場合、例外は無視する
        ///         SecurityException     : レジストリ削除のために必要なアクセス権がない場合。この場合、例外は無視する
        ///         UnauthorizedAccessException : ユーザにキーの削除に必要なレジストリ権限がない場合。この場合、例外は無視する
        /// </remarks>
        public static void DeleteSubKeyTree(Hkey hKey, string keyName)
        {
            // Deletes a key with all its descendants by opening the parent writable and deleting
            // the last path segment as a child. Only a missing parent throws; every failure from
            // the delete itself is logged and ignored.
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            string subKeyName = null;
            // Example: "Software\Vendor\App" splits into parentKey "Software\Vendor" and
            // subKeyName "App".
            string parentKey = RegistryUtil.GetParentKey(keyName, out subKeyName);

            // Deletion has to go through the parent, because RegistryKey can only delete its own
            // children.
            RegistryKey key = RegistryUtil.OpenDelRegObj(hKey, parentKey);

            NcUtilLogger.Trace(mb, "次のレジストリキー名とそのサブキー、値を削除する:{0}", keyName);

            // Only the parent's absence is an exception here; a missing child surfaces below as a
            // caught ArgumentException.
            if (key == null)
            {
                NcUtilLogger.Trace(mb, "存在しないキー名が指定されました。");
                throw new NcRegistryKeyNotFoundException("Nonexistent key name was specified. ");
            }

            try
            {
                key.DeleteSubKeyTree(subKeyName);
            }
            catch (ArgumentNullException)
            {
                // ArgumentNullException derives from ArgumentException, so its catch must come
                // first or the broader clause would take it.
                NcUtilLogger.Warning(mb, "指定されたレジストリキー名は存在しなかったため、削除できませんでした。");
            }
            catch (ArgumentException)
            {
                NcUtilLogger.Warning(mb, "指定されたレジストリがルートであるか、もしくはkeyNameに、有効なレジストリ サブキーが指定されていません。");
            }
            catch (System.Security.SecurityException)
            {
                NcUtilLogger.Warning(mb, "レジストリ削除のために必要なアクセス権がありませんでした。");
            }
            catch (UnauthorizedAccessException)
            {
                NcUtilLogger.Warning(mb, "ユーザにキーの削除に必要なレジストリ権限がありませんでした。");
            }
            finally
            {
                // The parent is closed in finally, so every caught outcome releases the handle.
                key.Close();
            }

            // This trace runs even after a caught failure, so it does not prove the key is gone.
            NcUtilLogger.Trace(mb, "レジストリ {0} が削除されました", keyName);
        }

        /// <summary>
        /// 指定したレジストリキー名のサブキーを削除する
        /// まず、指定したレジストリキー名のキー内の値をすべて削除し、最後にサブキーを削除します。
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <returns>成功したらtrue、失敗したらfalseを返す</returns>
        /// <remarks>
        ///     例外の種類
        ///         NcRegistryKeyNotFoundException : 指定されたキーが存在しない場合。この場合、falseを返すのではなく、例外がスローされる。
        ///         InvalidOperationException      : 指定したキーに存在するサブキーを削除できない場合。この場合、例外した内容は無視して、falseを返す。
        ///         ArgumentNullException          : 指定されたレジストリサブキーが存在しない場合。この場合、例外は無視する
        ///         ArgumentException              : 指定されたレジストリがルートであるか、もしくはkeyNameに、有効なレジストリ サブキーが指定されていない場合。この場合、例外は無視する
        ///         SecurityException              : レジストリ削除のために必要なアクセス権がない場合。この場合、例外は無視する
        ///         UnauthorizedAccessException    : ユーザにキーの削除に必要なレジストリ権限がない場合。この場合、例外は無視する
        /// </remarks>
        public static bool DeleteSubKey(Hkey hKey, string keyName)
        {
            // Deletes one empty key through its writable parent. It returns true only when
            // DeleteSubKey completes, and false for every caught failure; a missing parent still
            // throws.
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            string subKeyName = null;
            // GetParentKey supplies the parent and child name, so a single-segment keyName yields
            // an empty parent path.
            string parentKey = RegistryUtil.GetParentKey(keyName, out subKeyName);

            RegistryKey key = RegistryUtil.OpenDelRegObj(hKey, parentKey);

            NcUtilLogger.Trace(mb, "次のレジストリキーを削除する:{0}", keyName);

            // 指定したキー名が存在しない場合
            if (key == null)
            {
                NcUtilLogger.Trace(mb, "存在しないキー名が指定されました。");
                throw new NcRegistryKeyNotFoundException("Nonexistent key name was specified. ");
            }

            try
            {
                // Passing true makes a missing subkey throw ArgumentException. That case is logged
                // as a warning and returns false.
                key.DeleteSubKey(subKeyName, true);
            }
            catch (InvalidOperationException)
            {
                NcUtilLogger.Trace(mb, "指定したキーにサブキーが存在したため、キーを削除できませんでした。");
                // InvalidOperationException means the key still has child subkeys. Like every
                // caught failure it returns false; the finally block closes the parent before the
                // return completes.
                return false;
            }
            catch (ArgumentNullException)
            {
                // The catch order matters because ArgumentNullException is a subclass of
                // ArgumentException.
                NcUtilLogger.Warning(mb, "指定されたレジストリキー名は存在しなかったため、削除できませんでした。");
                return false;
            }
            catch (ArgumentException)
            {
                NcUtilLogger.Warning(mb, "指定されたレジストリがルートであるか、もしくはkeyNameに、有効なレジストリ サブキーが指定されていません。");
                return false;
            }
            catch (System.Security.SecurityException)
            {
                NcUtilLogger.Warning(mb, "レジストリ削除のために必要なアクセス権がありませんでした。");
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                NcUtilLogger.Warning(mb, "ユーザにキーの削除に必要なレジストリ権限がありませんでした。");
                return false;
            }
            finally
            {
                key.Close();
            }

            NcUtilLogger.Trace(mb, "レジストリ {0} が削除されました", keyName);

            // Reached only when no exception occurred, since every catch returns false first.
            return true;
        }

        /// <summary>
        /// 引数2個のパスを連結します
        ///     親のパス="HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Internet Explorer"
        ///     子のパス="\AboutURL"
        /// </summary>
        /// <param name="parent">親パス</param>
        /// <param name="current">子パス</param>
        /// <returns>連結したパス</returns>
        /// <example>
        ///   RegistryUtil.Combine("HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Internet Explorer", "\Main") 等
        /// </example>
        public static string Combine(string parent, string current)
        {
            // Null arguments become empty strings so the EndsWith and StartsWith checks below can
            // run. Two nulls give "" + "\" + "", that is "\".
            if (parent == null)
            {
                parent = string.Empty;
            }
            if (current == null)
            {
                current = string.Empty;
            }

            // 引数が "HKEY_LOCAL_MACHINE\SOFTWARE\" と "\Microsoft\Internet Explorer\Main" の場合に問題が発生する。
            // 必要条件を考慮して、正しい文字列を作る

            if (parent.EndsWith(@"\") && current.StartsWith(@"\")) return parent + current.Substring(1);             // 文字列の末尾に\が１個で結合文字列を作ります
            // Exactly one side supplies the separator here and in the next check, so plain
            // concatenation suffices. "A\" + "B" gives "A\B".
            if (parent.EndsWith(@"\") && !current.StartsWith(@"\")) return parent + current;
            // "A" + "\B" gives "A\B".
            if (!parent.EndsWith(@"\") && current.StartsWith(@"\")) return parent + current;
            // Neither side has a separator, so one is inserted: "A" + "B" gives "A\B". When both
            // sides carry one, the earlier check drops current's first character so "A\" + "\B"
            // also gives "A\B".
            return parent + @"\" + current;
        }

        /// <summary>
        /// 引数2個のパスを連結します
        ///     親のパス="HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Internet Explorer"
        ///     子のパス="Main"
        /// </summary>
        /// <param name="parent">親パス</param>
        /// <param name="current">子パス</param>
        /// <returns>連結したパス</returns>
        /// <example>
        ///   RegistryUtil.Combine("HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Internet Explorer", "Main") 等
        /// </example>
        public static string Combine(Hkey hKey, string keyName)
        {
            // Builds the full path string that Registry.GetValue and SetValue need, prefixing the
            // hive name; aliases reach the same cases through their shared values.
            switch (hKey)
            {
                case Hkey.CLASSES_ROOT:
                    return RegistryUtil.Compose("HKEY_CLASSES_ROOT", keyName);
                case Hkey.CURRENT_CONFIG:
                    return RegistryUtil.Compose("HKEY_CURRENT_CONFIG", keyName);
                case Hkey.CURRENT_USER:
                    return RegistryUtil.Compose("HKEY_CURRENT_USER", keyName);
                case Hkey.LOCAL_MACHINE:
                    return RegistryUtil.Compose("HKEY_LOCAL_MACHINE", keyName);
                case Hkey.USERS:
                    return RegistryUtil.Compose("HKEY_USERS", keyName);
                default:
                    // Out-of-range values return keyName unchanged, leaving it to the static
                    // Registry methods to reject a path without a valid hive prefix.
                    return keyName;
            }
        }

        /// <summary>
        /// 引数2個のパスを連結します
        /// ルートパスrootPathとサブパスpathを連結して、結合パスを取得します
        /// </summary>
        /// <param name="rootPath">ルートパス</param>
        /// <param name="path">サブパス</param>
        /// <returns>結合パス</returns>
        static private string Compose(string rootPath, string path)
        {
            // A null or empty part returns path as-is, so an empty keyName yields "" or null
            // rather than a bare hive name.
            if (string.IsNullOrEmpty(rootPath) || string.IsNullOrEmpty(path)) return path;

            // 引数が "HKEY_LOCAL_MACHINE" と "HKEY_LOCAL_MACHINE\SOFTWARE\" の場合、
            // 文字列比較でルート文字列が２回出現するので、単純に結合しない
            return string.Format("{0}\\{1}", rootPath.Trim(new[] { '\\' }), path.Trim(new[] { '\\' }).TrimStart(rootPath.Trim(new[] { '\\' }), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// レジストリキー名を解析し、Hkeyとキー名を返す
        /// </summary>
        /// <param name="regkeyname">レジストリキー名(フルパス)</param>
        /// <returns>ハイブキーとキー名</returns>
        private static KeyValuePair<RegistryUtil.Hkey, string> Parse(string regkeyname)
        {
            // 引数の分解
            string[] keyNames = regkeyname.Split('\\');
            // The first segment is taken as the hive name and matched case-sensitively below,
            // unlike GetString(string), which ignores case.
            string hkeyName = keyNames[0];
            // Copies every segment after the hive. For "HKEY_USERS\.DEFAULT\Software" this yields
            // [".DEFAULT","Software"].
            string[] keyNameStrings = new string[keyNames.Length - 1];
            Array.Copy(keyNames, 1, keyNameStrings, 0, keyNameStrings.Length);
            // Rejoined as ".DEFAULT\Software"; a bare "HKEY_USERS" leaves no segments and gives
            // "".
            string keyNameString = string.Join(@"\", keyNameStrings);

            // HKEYの判定
            switch (hkeyName)
            {
                case "HKEY_CLASSES_ROOT":
                    return new KeyValuePair<Hkey, string>(RegistryUtil.Hkey.CLASSES_ROOT, keyNameString);
                case "HKEY_CURRENT_USER":
                    return new KeyValuePair<Hkey, string>(RegistryUtil.Hkey.CURRENT_USER, keyNameString);
                case "HKEY_LOCAL_MACHINE":
                    return new KeyValuePair<Hkey, string>(RegistryUtil.Hkey.LOCAL_MACHINE, keyNameString);
                case "HKEY_USERS":
                    return new KeyValuePair<Hkey, string>(RegistryUtil.Hkey.USERS, keyNameString);
                case "HKEY_CURRENT_CONFIG":
                    return new KeyValuePair<Hkey, string>(RegistryUtil.Hkey.CURRENT_CONFIG, keyNameString);
                default:
                    // Names outside the five exact spellings, including lower case or short forms,
                    // throw NotSupportedException, which GetLastWriteTime(string) turns into
                    // DateTime.MinValue.
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// 指定したキーが存在するかどうかを返します
        /// </summary>
        /// <param name="hKey"></param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static bool Exists(Hkey hKey, string keyName)
        {
            // Reports true only when the key can be opened. Any exception while opening is
            // swallowed, so a key that exists but cannot be read also reports false.
            RegistryKey key = null;
            try
            {
                key = RegistryUtil.OpenRegObj(hKey, keyName);
            }
            catch { }

            // The key is opened only as a probe and is closed before returning.
            if (key != null)
            {
                key.Close();
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定したキーが存在するかどうかを返します
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static bool Exists(Hkey hKey, string keyName, string valueName)
        {
            // Despite sharing a name with the key test, this overload checks a value, delegating
            // to ContainsValue.
            return ContainsValue(hKey, keyName, valueName);
        }

        /// <summary>
        /// キー（またはサブキー）が存在するかチェックする
        /// </summary>
        /// <param name="hKey"></param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static bool ContainsKey(Hkey hKey, string keyName, string subkeyName)
        {
            // With a subkey name, existence is decided by listing the parent's children; without
            // one, by opening the key itself.
            if (!string.IsNullOrEmpty(subkeyName))
            {
                // List.Contains uses ordinal, case-sensitive string equality, so the name must
                // match the stored case exactly. A missing parent gives an empty list and
                // therefore false.
                return SubKeyNames(hKey, keyName).Contains(subkeyName);
            }
            else
            {
                return Exists(hKey, keyName);
            }
        }

        /// <summary>
        /// 値（またはサブキー）が存在するかチェックする
        /// </summary>
        /// <param name="hKey"></param>
        /// <param name="keyName"></param>
        /// <param name="valueName"></param>
        /// <returns></returns>
        public static bool ContainsValue(Hkey hKey, string keyName, string valueName)
        {
            // An empty valueName is treated as a key-existence test, so the key's unnamed default
            // value cannot be probed this way.
            if (!string.IsNullOrEmpty(valueName))
            {
                // The same case-sensitive list match as ContainsKey applies to value names.
                return ValueNames(hKey, keyName).Contains(valueName);
            }
            else
            {
                return Exists(hKey, keyName);
            }
        }

        /// <summary>
        /// キー内のサブキー名一覧、または空一覧を取得する。
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <returns>キー名内のサブキーの一覧</returns>
        public static IList<string> SubKeyNames(Hkey hKey, string keyName)
        {
            // Returns a fresh list that is empty when the key is missing or listing fails, never
            // null. Unlike GetSubKeyNames, the order is as the registry reports it, not sorted.
            List<string> ret = new List<string>();

            RegistryKey key = null;
            //キーが存在しないときは空配列

            try
            {
                // Every exception from opening or listing is swallowed by the bare catch, so
                // errors and absence look the same to the caller.
                key = RegistryUtil.OpenRegObj(hKey, keyName);
                if (key != null)
                {
                    ret.AddRange(key.GetSubKeyNames());
                }
            }
            catch
            {
            }
            finally
            {
                // The finally closes the key whether listing succeeded or threw.
                if (key != null)
                {
                    key.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// 指定したキーの中の値名一覧を取得
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <returns>キー名内の値名の一覧</returns>
        public static IList<string> ValueNames(Hkey hKey, string keyName)
        {
            // Same contract as SubKeyNames but for value names: an unsorted, possibly empty list,
            // never an exception.
            List<string> ret = new List<string>();

            RegistryKey key = null;
            //キーが存在しないときは空配列

            try
            {
                key = RegistryUtil.OpenRegObj(hKey, keyName);
                if (key != null)
                {
                    ret.AddRange(key.GetValueNames());
                }
            }
            catch
            {
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// 指定した値に格納されているデータを返します。値が存在しないときはnullを返します
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値名</param>
        /// <returns>値</returns>
        public static object GetValue(Hkey hKey, string keyName, string valueName)
        {
            try
            {
                // Passing null as the fallback makes Registry.GetValue return null both for a
                // missing key and for a missing value, and both cases become KeyNotFoundException.
                object value = Microsoft.Win32.Registry.GetValue(RegistryUtil.Combine(hKey, keyName), valueName, null);
                if (value == null) throw new KeyNotFoundException();

                return value;
            }
            catch
            {
                // A bare throw rethrows and keeps the original stack trace, so callers see the
                // KeyNotFoundException or path error unchanged.
                throw;
            }
        }

        /// <summary>
        /// 指定した値に格納されているデータを返します
        /// 指定した名前の値が存在しないときはむかしのレジストリ値 defaultValue を返します
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">初期値</param>
        /// <returns>値</returns>
        public static object GetValue(Hkey hKey, string keyName, string valueName, object defaultValue)
        {
            try
            {
                // Registry.GetValue returns defaultValue when the value name is missing but null
                // when the key itself is missing, so a null result still means the key is absent.
                return Microsoft.Win32.Registry.GetValue(RegistryUtil.Combine(hKey, keyName), valueName, defaultValue);
            }
            catch
            {
                // Any exception, for example from a malformed path or missing access, also yields
                // defaultValue.
                return defaultValue;
            }
        }

        /// <summary>
        /// 指定した値に格納されているデータを型付きで取得します。指定した名前の値が存在しないときはむかしのレジストリ値 defaultValue を返します
        /// </summary>
        /// <param name="hKey">ハイブ名</param>
        /// <param name="keyName">キーのフルパス</param>
        /// <param name="valueName">値の名前</param>
        /// <param name="defaultValue">規定値</param>
        /// <param name="valueKind">ﾚｼﾞｽﾄﾘ値の型</param>
        /// <returns>値</returns>
        /// <remarks>
        /// https://msdn.microsoft.com/ja-jp/library/microsoft.win32.registryvaluekind(v=vs.110).aspx
        /// http://msdn.microsoft.com/ja-jp/library/microsoft.win32.registryvalueoptions%28v=VS.100%29.aspx
        /// http://msdn.microsoft.com/ja-jp/library/microsoft.win32.registryvaluekind%28v=VS.100%29.aspx
        /// </remarks>
        public static object GetValue(Hkey hKey, string keyName, string valueName, object defaultValue, ValueKind valueKind)
        {
            try
            {
                // Reads the raw value, then coerces it to the requested kind; any exception from
                // the read or the coercion returns defaultValue.
                object value = Microsoft.Win32.Registry.GetValue(RegistryUtil.Combine(hKey, keyName), valueName, defaultValue);
                switch (valueKind)
                {
                    case RegistryUtil.ValueKind.Binary:
                        return (byte[])value;
                    case RegistryUtil.ValueKind.DWord:
                        // Convert.ToInt32 turns null into 0, so a missing key yields 0 rather than
                        // defaultValue; a numeric string default such as "5" converts to 5.
                        return Convert.ToInt32(value);
                    case RegistryUtil.ValueKind.QWord:
                        return Convert.ToInt64(value);
                    case RegistryUtil.ValueKind.MultiString:
                        return (string[])value;
                    case RegistryUtil.ValueKind.ExpandString:
                    case RegistryUtil.ValueKind.String:
                    default:
                        // ExpandString, String and every other kind end in ToString, so a null
                        // value from a missing key throws here and the catch returns defaultValue.
                        return value.ToString();
                }
            }
            catch
            {
                // The fallback is returned as given, without the conversion the switch would have
                // applied.
                return defaultValue;
            }
        }

        /// <summary>
        /// 指定したキーの指定した値に指定したデータを設定します
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">名前付き値</param>
        /// <param name="value">値</param>
        public static void SetValue(Hkey hKey, string keyName, string valueName, object value)
        {
            try
            {
                // Registry.SetValue creates the key if it does not exist and infers the registry
                // type from the object's runtime type.
                Microsoft.Win32.Registry.SetValue(RegistryUtil.Combine(hKey, keyName), valueName, value);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 指定したキーの指定した値に指定したデータを、指定したﾚｼﾞｽﾄﾘﾃﾞｰﾀ型で設定します
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値名</param>
        /// <param name="value">値</param>
        /// <param name="valueKind">値の型</param>
        public static void SetValue(Hkey hKey, string keyName, string valueName, object value, ValueKind valueKind)
        {
            // Unknown is kept for ValueKind values without a mapping, such as Non or Unknown;
            // passed to SetValue it lets the library choose the type from the value.
            RegistryValueKind result = RegistryValueKind.Unknown;

            switch (valueKind)
            {
                case RegistryUtil.ValueKind.Binary:
                    result = RegistryValueKind.Binary;
                    break;
                case RegistryUtil.ValueKind.DWord:
                    result = RegistryValueKind.DWord;
                    break;
                case RegistryUtil.ValueKind.ExpandString:
                    result = RegistryValueKind.ExpandString;
                    break;
                case RegistryUtil.ValueKind.MultiString:
                    result = RegistryValueKind.MultiString;
                    break;
                case RegistryUtil.ValueKind.QWord:
                    result = RegistryValueKind.QWord;
                    break;
                case RegistryUtil.ValueKind.String:
                    result = RegistryValueKind.String;
                    break;
                // No case is needed for aliases such as REG_DWORD, because they share the primary
                // member's value.
                default:
                    break;
            }
            try
            {
                // If the object cannot be stored as the requested kind, for example text given for
                // DWord, Registry.SetValue throws and the exception is rethrown unchanged.
                Microsoft.Win32.Registry.SetValue(RegistryUtil.Combine(hKey, keyName), valueName, value, result);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// レジストリの最終更新日時を取得する
        /// </summary>
        /// <param name="regkeyname">フルパス</param>
        /// <returns>レジストリの最終更新日時</returns>
        public static DateTime GetLastWriteTime(string regkeyname)
        {
            try
            {
                // Parse requires the exact upper-case hive name; any parse or lookup failure lands
                // in the catch.
                KeyValuePair<RegistryUtil.Hkey, string> pair = Parse(regkeyname);

                return RegistryUtil.GetLastWriteTime(pair.Key, pair.Value);
            }
            catch
            {
                // DateTime.MinValue doubles as the "unknown" result, so callers compare against it
                // instead of catching.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// レジストリの最終更新日時を取得する
        /// </summary>
        /// <param name="hKey">ハイブキーの値</param>
        /// <param name="keyName">キー名</param>
        /// <returns>レジストリの最終更新日時</returns>
        public static DateTime GetLastWriteTime(Hkey hKey, string keyName)
        {
            // Returns the key's last-write time by calling advapi32 directly, since RegistryKey
            // exposes no such property. Every failure returns DateTime.MinValue.
            RegistryKey key = null;
            WrappedSafeRegistryHandle root = null;
            WrappedSafeRegistryHandle target = null;

            // An Hkey outside the five cases leaves root null, and the call below then throws
            // inside the try, which also yields MinValue.
            switch (hKey)
            {
                case Hkey.CLASSES_ROOT:
                    root = new WrappedSafeRegistryHandle(HKEY_CLASSES_ROOT, true);
                    break;
                case Hkey.CURRENT_CONFIG:
                    root = new WrappedSafeRegistryHandle(HKEY_CURRENT_CONFIG, true);
                    break;
                case Hkey.CURRENT_USER:
                    root = new WrappedSafeRegistryHandle(HKEY_CURRENT_USER, true);
                    break;
                case Hkey.LOCAL_MACHINE:
                    root = new WrappedSafeRegistryHandle(HKEY_LOCAL_MACHINE, true);
                    break;
                case Hkey.USERS:
                    root = new WrappedSafeRegistryHandle(HKEY_USERS, true);
                    break;
            }

            try
            {
                // The status codes of both native calls are checked. If either call fails, the
                // result is DateTime.MinValue.
                if (RegOpenKeyEx(
                             root,
                             keyName,
                             0,
                             KEY_READ,
                             out target) != 0)
                    return DateTime.MinValue;

                // These counters are required by-reference arguments of RegQueryInfoKey and are
                // filled but not used.
                uint lpcSubKeys = 0;
                uint lpcValues = 0;
                // The FILETIME arrives as two 32-bit halves, low part in element 0 and high part
                // in element 1.
                uint[] lpftLastWriteTime = new uint[2] { 0, 0 };

                if (RegQueryInfoKey(
                                target,
                                null,
                                null,
                                IntPtr.Zero,
                                ref lpcSubKeys,
                                null,
                                null,
                                ref lpcValues,
                                null,
                                null,
                                null,
                                lpftLastWriteTime) != 0)
                    return DateTime.MinValue;

                // Shifting by KEY_CREATE_LINK (32) rebuilds the 64-bit count: high 1 and low 5
                // give 4294967301 ticks of 100 ns. FromFileTime then converts that count to local
                // time.
                return System.DateTime.FromFileTime(((long)lpftLastWriteTime[1] << KEY_CREATE_LINK) + lpftLastWriteTime[0]);
            }
            catch
            {
                return DateTime.MinValue;
            }
            finally
            {
                // Handles are closed only if still open, target before root, on every path
                // including early returns and caught exceptions.
                if (target != null && !target.IsClosed) target.Close();
                if (root != null && !root.IsClosed) root.Close();
                if (key != null) key.Close();
            }
        }
	}
}
