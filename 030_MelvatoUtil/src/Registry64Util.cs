/*
 * Reads, writes and deletes registry keys and values below a parent RegistryKey that the caller
 * passes in, through static methods grouped as getters, setters, deleters and existence queries.
 * Each public method opens its own key through OpenRegObj, CreateRegObj or DeleteRegObj, uses it,
 * and closes it; no key is kept between calls. Where RegistryKey holds a native handle, those
 * helpers call advapi32 with the 64-bit view flag and wrap the returned handle into a RegistryKey
 * by reflection. Otherwise they use RegistryKey directly, with names passed through OneView. The
 * only shared state is HasNativeHandle, which is fixed when the type initialises.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace Melvato.Util
{
    /// <summary>
    ///     [ ======================================================================================== ]
    ///     [ アプリケーションの稼動環境に応じた レジストリ アクセスを実装しているレジストリ 系ライブラリです。   ]
    ///     [ 操作できるレジストリ 値に応じた、読み込み・書き込み・削除関数を一通り網羅できる程度に拡張しています。 ]
    ///     [ 必要に応じて、更に、高水準のインターフェース関数を追加してやると、              ]
    ///     [ 他のアプリケーションでの開発がしやすくなります。                                        ]
    ///     [ ======================================================================================== ]
    /// </summary>
    /// <seealso cref="NcUtilObject"/>
    public class Registry64Util : NcUtilObject
    {
        /// <summary>値の型を定義する。</summary>
        public enum ValueKind
        {
            /// <summary>該当なし。</summary>
            Non = 0,

            /// <summary>REG_SZ (文字列)</summary>
            String = 1,

            /// <summary>REG_EXPAND_SZ (%UserProfile% などの可変要素を含む可変長文字列)</summary>
            ExpandString = 2,

            /// <summary>バイナリ。</summary>
            Binary = 3,

            /// <summary>REG_DWORD (4バイト値)</summary>
            DWord = 4,

            /// <summary>REG_MULTI_SZ (文字列を \0 で繋げたものの配列)</summary>
            MultiString = 5,

            /// <summary>8バイト値</summary>
            QWord = 6,

            /// <summary>不明な値。</summary>
            Unknown = 99,

            // Other spellings used by callers.
            None = Non,
            /// <summary>
            /// These aliases share the numeric value of the member they name, so a value built from
            /// REG_SZ compares equal to String, and a switch cannot list both as separate cases.
            /// Enum.ToString on such a value may print either name.
            /// </summary>
            REG_SZ = String,
            Dword = DWord,
            REG_DWORD = DWord,
        }

        /// <summary>
        /// These values are ORed into the samDesired access mask of RegOpenKeyEx and
        /// RegCreateKeyEx. PointerToRegistryKey also maps them to a RegistryView. None adds no bits
        /// and selects the default view.
        /// </summary>
        public enum RegWow64Options
        {
            None = 0,
            KEY_WOW64_64KEY = 0x0100,
            KEY_WOW64_32KEY = 0x0200,
        }

        /// <summary>
        /// These are access masks passed as samDesired. Callers combine one of them with a
        /// RegWow64Options bit using a bitwise OR.
        /// </summary>
        private enum RegistryRights
        {
            ReadKey = 0x00020019,
            WriteKey = 0x00020006,
        }

        /// <summary>
        /// This is compared only with the createResult output of RegCreateKeyEx in CreateSubKey,
        /// where it decides whether the "created" trace line is written.
        /// </summary>
        private enum CreateResult
        {
            REG_CREATED_NEW_KEY = 1,    //The key did not exist and was created.
            REG_OPENED_EXISTING_KEY = 2 //The key existed and was simply opened without being changed.
        }

        #region Windows API

        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public static extern int RegOpenKeyEx(
            IntPtr hKey,
            string subKey,
            int ulOptions,
            int samDesired,
            out int phkResult
        );

        /// <summary>
        /// The size and count outputs are arrays or ref parameters, so a caller can pass null for
        /// any output it does not need. lpftLastWriteTime receives a FILETIME as two uints, with
        /// the low half first and then the high half.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        private static extern int RegQueryInfoKey(IntPtr hKey, StringBuilder lpClass, uint[] lpcbClass,
            IntPtr lpReserved_MustBeZero, ref uint lpcSubKeys, uint[] lpcbMaxSubKeyLen, uint[] lpcbMaxClassLen,
            ref uint lpcValues, uint[] lpcbMaxValueNameLen, uint[] lpcbMaxValueLen, uint[] lpcbSecurityDescriptor,
            uint[] lpftLastWriteTime);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public static extern int RegCloseKey(
            int intHandle
        );

        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public static extern int RegCreateKeyEx(
            IntPtr hKey,
            string subKey,
            int Reserved,
            string lpClass,
            int ulOptions,
            int samDesired,
            string lpSecurityAttributes,
            out int phkResult,
            out int createResult
        );

        /// <summary>
        /// These overloads return the key as IntPtr. Every RegOpenKeyEx, RegCloseKey and
        /// RegCreateKeyEx call in this class passes an IntPtr and so binds here.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        private static extern int RegOpenKeyEx(
            IntPtr hKey,
            string subKey,
            int ulOptions,
            int samDesired,
            out IntPtr phkResult
        );

        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        private static extern int RegCloseKey(
            IntPtr hKey
        );

        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        private static extern int RegCreateKeyEx(
            IntPtr hKey,
            string subKey,
            int Reserved,
            string lpClass,
            int ulOptions,
            int samDesired,
            string lpSecurityAttributes,
            out IntPtr phkResult,
            out int createResult
        );

        #endregion

        /// <summary>
        ///     指定されたレジストリ キーの値の型を取得します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <returns>値の型。</returns>
        public static ValueKind GetRegistryValueKind(RegistryKey hKey, string keyName, string regName)
        {
            NcUtilLogger.Debug(MethodBase.GetCurrentMethod(), "GetRegistryValueKind() 開始", null);

            RegistryKey objRegLocalKey = null;

            try
            {
                // The key is opened with the 64-bit view flag, and only for reading. The finally
                // block closes it on every path, including the early returns below.
                objRegLocalKey = OpenRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);

                if (objRegLocalKey == null)
                    return ValueKind.Non;

                var rvk = objRegLocalKey.GetValueKind(regName);
                // Mono answers Unknown for a missing value where Windows throws IOException.
                if (rvk == RegistryValueKind.Unknown && objRegLocalKey.GetValue(regName) == null)
                    return ValueKind.Non;

                // Each of the six RegistryValueKind members handled here maps to the ValueKind of
                // the same meaning. Any other kind, such as RegistryValueKind.None, falls through
                // to Unknown.
                if (rvk == RegistryValueKind.Binary)
                    return ValueKind.Binary;
                if (rvk == RegistryValueKind.DWord)
                    return ValueKind.DWord;
                if (rvk == RegistryValueKind.ExpandString)
                    return ValueKind.ExpandString;
                if (rvk == RegistryValueKind.MultiString)
                    return ValueKind.MultiString;
                if (rvk == RegistryValueKind.QWord)
                    return ValueKind.QWord;
                if (rvk == RegistryValueKind.String)
                    return ValueKind.String;

                return ValueKind.Unknown;
            }
            catch (NcRegistryKeyNotFoundException)
            {
                return ValueKind.Non;
            }
            catch (NcRegistryNameNotFoundException)
            {
                return ValueKind.Non;
            }
            catch (IOException)
            {
                // A missing value makes GetValueKind throw IOException on Windows. Both this case
                // and a missing key (null at the open above) give Non, so callers cannot tell them
                // apart from the result.
                return ValueKind.Non;
            }
            finally
            {
                if (objRegLocalKey != null)
                    objRegLocalKey.Close();
            }
        }

        /// <summary>
        ///     指定されたレジストリ キーが存在するかどうかを判定します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <returns>存在しない場合は false を返し、存在する場合は true を返す。</returns>
        public static bool HasRegistryKey(RegistryKey hKey, string keyName)
        {
            var mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "HasRegistryKey() 開始", null);
            // Only whether the open succeeds matters here. The key is closed at once, and a
            // missing key returns false without writing the end log line.
            var r = OpenRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);

            if (r == null)
                return false;

            r.Close();

            NcUtilLogger.Debug(mi, "HasRegistryKey() 正常終了", null);

            return true;
        }

        /// <summary>
        ///     指定されたレジストリ キーを作成します。既に存在する場合はそのまま開きます。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <returns>失敗した場合は false を返し、成功した場合は true を返す。</returns>
        public static bool CreateSubKey(RegistryKey hKey, string keyName)
        {
            // Where RegistryKey has no native handle, the key is created through the managed API.
            // The using block closes it, and the result reports only whether a key object came
            // back. A null hKey skips this branch and returns false on the next line.
            if (hKey != null && !HasNativeHandle)
            {
                using (RegistryKey created = hKey.CreateSubKey(OneView(keyName)))
                {
                    return created != null;
                }
            }
            // On the native path keyName is not passed through OneView. That makes no difference,
            // because OneView returns the name unchanged whenever HasNativeHandle is true.
            if (hKey == null || GetRegistryKeyHandle(hKey) == IntPtr.Zero) return false;

            var rights = (int)RegistryRights.ReadKey;
            rights = (int)RegistryRights.WriteKey;

            var rslt = 0;
            var handle = IntPtr.Zero;
            // RegCreateKeyEx opens the key if it exists and creates it if it does not. It requests
            // WriteKey, the value rights holds at this point, plus the 64-bit view flag. Any
            // nonzero status returns false.
            if (
                RegCreateKeyEx(GetRegistryKeyHandle(hKey),
                    keyName,
                    0,
                    null,
                    0,
                    rights | (int)RegWow64Options.KEY_WOW64_64KEY,
                    null,
                    out handle,
                    out rslt) != 0)
            {
                return false;
            }

            // The handle is wrapped with ownership (ownsHandle true), so the Close below releases
            // the native handle.
            var parentKey = PointerToRegistryKey(handle, false, true);

            // A null here means the reflection wrapper failed. The native handle is then not
            // wrapped, and the method reports failure.
            if (parentKey == null)
            {
                NcUtilLogger.Error(MethodBase.GetCurrentMethod(), " Failed to CreateSubKey()", null);

                return false;
            }

            // rslt only selects this trace line: REG_CREATED_NEW_KEY logs that the key was
            // missing. An existing key that was only opened still returns true.
            if (rslt == (int)CreateResult.REG_CREATED_NEW_KEY)
                NcUtilLogger.Trace(MethodBase.GetCurrentMethod(), "[{0}] is Not Exit. CreateSubKey.", keyName);

            parentKey.Close();

            NcUtilLogger.Trace(MethodBase.GetCurrentMethod(), "Successed to CreateSubKey()", null);

            return true;
        }

        /// <summary>
        ///     指定したレジストリ キー内の REG_SZ (文字列) レジストリ値名から文字列を取得します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <returns>取得した文字列を返します。</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">存在しないレジストリ キー名が指定された場合。</exception>
        /// <exception cref="NcRegistryNameNotFoundException">存在しないレジストリ値名が指定された場合。</exception>
        public static string GetString(RegistryKey hKey, string keyName, string regName)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "GetString() 開始", null);

            // Opens the same key again through GetRegistryValueKind, so the value's kind is read
            // in a separate open from keyReg. It is read first: on Mono, closing another handle
            // of the same key empties a handle still open.
            var rvk = GetRegistryValueKind(hKey, keyName, regName);

            // For a key missing under hKey, GetRegistryValueKind has already returned Non, and
            // this open returns null, so the key-not-found exception below is thrown.
            var keyReg = OpenRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);

            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名の値を取得:{0}\\{1}", keyName, regName);

            if (keyReg == null)
            {
                NcUtilLogger.Trace(mi, "存在しないキー名が指定されました。", null);
                throw new NcRegistryKeyNotFoundException("Nonexistent key name was specified. ");
            }

            string regVal = null;

            // The kind read beforehand picks the conversion. For example, a DWORD value 42 is
            // re-read by GetDword, which opens the key once more, and becomes the string "42".
            // String, ExpandString, Non and any other kind are read from keyReg as a string.
            switch (rvk)
            {
                case ValueKind.Binary:
                    regVal = GetBinary(hKey, keyName, regName).ToString();
                    break;

                case ValueKind.DWord:
                    regVal = GetDword(hKey, keyName, regName).ToString();
                    break;

                case ValueKind.QWord:
                    regVal = GetQword(hKey, keyName, regName).ToString();
                    break;

                case ValueKind.String:
                    regVal = (string)keyReg.GetValue(regName);
                    break;

                default:
                    regVal = (string)keyReg.GetValue(regName);
                    break;
            }

            if (keyReg != null) keyReg.Close();

            #region 終了処理

            // A value that is absent reads as null, so a missing value name surfaces here as
            // NcRegistryNameNotFoundException, after the key has already been closed.
            if (regVal == null)
            {
                NcUtilLogger.Trace(mi, "存在しないレジストリ値名が指定されました。", null);
                throw new NcRegistryNameNotFoundException("Nonexistent registry name was specified. ");
            }

            NcUtilLogger.Debug(mi, "取得した値:{0}", regVal);
            NcUtilLogger.Debug(mi, "GetString() 正常終了", null);

            #endregion

            return regVal;
        }

        /// <summary>
        ///     指定したレジストリ キー内の REG_MULTI_SZ (文字列)レジストリ値名から
        ///     文字列の配列を取得します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <returns>取得した文字列の配列を返します。</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">存在しないレジストリ キー名が指定された場合。</exception>
        /// <exception cref="NcRegistryNameNotFoundException">存在しないレジストリ値名が指定された場合。</exception>
        public static string[] GetMultiString(RegistryKey hKey, string keyName, string regName)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "GetMultiString() 開始", null);

            var keyReg = OpenRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);

            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名の値を取得:{0}\\{1}", keyName, regName);

            if (keyReg == null)
            {
                NcUtilLogger.Trace(mi, "存在しないキー名が指定されました。", null);
                throw new NcRegistryKeyNotFoundException(string.Format("Nonexistent key name ({0}({1})) was specified. ",
                    keyName, regName));
            }

            // GetValue returns null for a missing name, and the cast lets that null through. The
            // key is closed before the null check, so both exits leave no open key.
            var regVal = (string[])keyReg.GetValue(regName);

            if (keyReg != null) keyReg.Close();

            #region 終了処理

            if (regVal == null)
            {
                NcUtilLogger.Trace(mi, "存在しないレジストリ値名が指定されました。", null);
                throw new NcRegistryNameNotFoundException("Nonexistent registry name was specified. ");
            }

            // The per-line logging loop runs only when debug logging is enabled, so large arrays
            // cost nothing otherwise. Lines are numbered from 0.
            if (NcUtilLogger.Valid(LogKind.Debug))
                for (var i = 0; i < regVal.Length; i++)
                    NcUtilLogger.Debug(mi, "取得した値→{0}行目:{1}", i, regVal[i]);
            NcUtilLogger.Debug(mi, "GetMultiString() 正常終了", null);

            #endregion

            return regVal;
        }

        /// <summary>
        ///     指定したレジストリ キー内の REG_EXPAND_SZ (%UserProfile% などの可変要素を含む可変長
        ///     文字列)レジストリ値名から文字列を取得します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <returns>取得した文字列を返します。</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">存在しないレジストリ キー名が指定された場合。</exception>
        /// <exception cref="NcRegistryNameNotFoundException">存在しないレジストリ値名が指定された場合。</exception>
        public static string GetExpand(RegistryKey hKey, string keyName, string regName)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "GetExpand() 開始", null);

            var keyReg = OpenRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);

            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名の値を取得:{0}\\{1}", keyName, regName);

            if (keyReg == null)
            {
                NcUtilLogger.Trace(mi, "存在しないキー名が指定されました。", null);

                throw new NcRegistryKeyNotFoundException(string.Format("Nonexistent key name ({0}({1})) was specified. ",
                    keyName, regName));
            }

            // GetValue without options expands environment references in a REG_EXPAND_SZ value. A
            // stored "%UserProfile%\data" therefore comes back with the variable replaced by its
            // current value.
            var regVal = (string)keyReg.GetValue(regName);

            if (keyReg != null) keyReg.Close();

            #region 終了処理

            if (regVal == null)
            {
                NcUtilLogger.Trace(mi, "存在しないレジストリ値名が指定されました。", null);
                throw new NcRegistryNameNotFoundException("Nonexistent registry name was specified. ");
            }

            NcUtilLogger.Debug(mi, "取得した値:{0}", regVal);
            NcUtilLogger.Debug(mi, "GetExpand() 正常終了", null);

            #endregion

            return regVal;
        }

        /// <summary>
        ///     指定したレジストリ キー内の DWORD (32 ビットの 32 ビット符号なし整数)レジストリ値名から
        ///     32 ビットの 32 ビット符号なし整数を取得します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <returns>取得した 32 ビットの 32 ビット符号なし整数を返します。</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">存在しないレジストリ キー名が指定された場合。</exception>
        /// <exception cref="NcRegistryNameNotFoundException">存在しないレジストリ値名が指定された場合。</exception>
        public static uint GetDword(RegistryKey hKey, string keyName, string regName)
        {
            uint regVal;

            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "GetDword() 開始", null);

            var keyReg = OpenRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);

            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名の値を取得:{0}\\{1}", keyName, regName);

            if (keyReg == null)
            {
                NcUtilLogger.Trace(mi, "存在しないキー名が指定されました。", null);
                throw new NcRegistryKeyNotFoundException("Nonexistent key name was specified. ");
            }

            // The value is read twice: once here to detect a missing name, and again for parsing.
            // The key is closed before the throw so the handle is not left open.
            if (keyReg.GetValue(regName) == null)
            {
                if (keyReg != null) keyReg.Close();
                NcUtilLogger.Trace(mi, "存在しないレジストリ値名が指定されました。", null);

                throw new NcRegistryNameNotFoundException("Nonexistent registry name was specified. ");
            }

            // A DWORD comes back from GetValue as an Int32, so values above int.MaxValue arrive
            // negative. In an unchecked context, a stored 0xFFFFFFFF reads as -1, parses to -1,
            // and the cast gives 4294967295. A value that is not numeric text makes int.Parse
            // throw before the key is closed.
            regVal = (uint)int.Parse(keyReg.GetValue(regName).ToString());

            NcUtilLogger.Debug(mi, "取得した値:{0}", regVal);

            keyReg.Close();

            NcUtilLogger.Debug(mi, "GetDword() 正常終了", null);

            return regVal;
        }

        /// <summary>
        ///     指定したレジストリ キー内の QWORD (64 ビットの 64 ビット符号付き整数)
        ///     レジストリ値名から 64 ビットの 64 ビット符号付き整数を取得します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <returns>取得した 64 ビットの 64 ビット符号付き整数を返します。</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">存在しないレジストリ キー名が指定された場合。</exception>
        /// <exception cref="NcRegistryNameNotFoundException">存在しないレジストリ値名が指定された場合。</exception>
        public static ulong GetQword(RegistryKey hKey, string keyName, string regName)
        {
            ulong regVal;

            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "GetQword() 開始", null);

            var keyReg = OpenRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);

            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名の値を取得:{0}\\{1}", keyName, regName);

            if (keyReg == null)
            {
                NcUtilLogger.Trace(mi, "存在しないキー名({0},{1})が指定されました。", keyName, regName);

                throw new NcRegistryKeyNotFoundException(string.Format("Nonexistent key name ({0}({1})) was specified. ",
                    keyName, regName));
            }

            if (keyReg.GetValue(regName) == null)
            {
                if (keyReg != null) keyReg.Close();
                NcUtilLogger.Trace(mi, "存在しないレジストリ値名が指定されました。", null);

                throw new NcRegistryNameNotFoundException("Nonexistent registry name was specified. ");
            }

            // A QWORD comes back as an Int64 and is parsed back through its text. In an unchecked
            // context, -1 becomes 18446744073709551615, which mirrors the (long) cast in SetQword.
            regVal = (ulong)long.Parse(keyReg.GetValue(regName).ToString());

            NcUtilLogger.Debug(mi, "取得した値:{0}", regVal);

            keyReg.Close();

            NcUtilLogger.Debug(mi, "GetQword() 正常終了", null);

            return regVal;
        }

        /// <summary>
        ///     指定したレジストリ キー内の REG_BINARY(任意のバイナリ データ)レジストリ値名から
        ///     byte([0..255]または、[-128..127])型の配列を取得します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <returns>取得したバイト配列を返します。</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">存在しないレジストリ キー名が指定された場合。</exception>
        /// <exception cref="NcRegistryNameNotFoundException">存在しないレジストリ値名が指定された場合。</exception>
        public static byte[] GetBinary(RegistryKey hKey, string keyName, string regName)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "GetBinary() 開始", null);

            var keyReg = OpenRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);

            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名の値を取得:{0}\\{1}", keyName, regName);

            if (keyReg == null)
            {
                NcUtilLogger.Trace(mi, "存在しないキー名({0},{1})が指定されました。", keyName, regName);

                throw new NcRegistryKeyNotFoundException(string.Format("Nonexistent key name ({0}({1})) was specified. ",
                    keyName, regName));
            }

            // A binary value comes back as a byte array and is cast directly. A missing name gives
            // null, which is checked only after the key has been closed.
            var regVal = (byte[])keyReg.GetValue(regName);

            if (keyReg != null) keyReg.Close();

            if (regVal == null)
            {
                NcUtilLogger.Trace(mi, "存在しないレジストリ値名が指定されました。", null);
                throw new NcRegistryNameNotFoundException("Nonexistent registry name was specified. ");
            }

            if (NcUtilLogger.Valid(LogKind.Debug))
                for (var i = 0; i < regVal.Length; i++)
                    NcUtilLogger.Debug(mi, "取得した値→{0}行目:{1}", i, regVal[i]);
            NcUtilLogger.Debug(mi, "GetBinary() 正常終了", null);

            return regVal;
        }

        /// <summary>
        ///     指定したレジストリ キー内のサブキーの名前の配列を取得します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <returns>サブキーの名前の配列。</returns>
        /// <exception cref="NcRegistryKeyNotFoundException">存在しないレジストリ キー名が指定された場合。</exception>
        public static string[] GetSubKeyNames(RegistryKey hKey, string keyName)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "GetSubKeyNames() 開始", null);

            var keyReg = OpenRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);

            NcUtilLogger.Trace(mi, "次のレジストリキー名内のサブキー名の一覧を取得:{0}", keyName);

            if (keyReg == null)
            {
                NcUtilLogger.Trace(mi, "存在しないキー名が指定されました。", null);
                throw new NcRegistryKeyNotFoundException("Nonexistent key name was specified. ");
            }

            var kid = keyReg.GetSubKeyNames();
            // Array.Sort uses the default string comparer, so the returned names are in sorted
            // order rather than the order in which the registry enumerates them.
            Array.Sort(kid);

            for (var i = 0; i < kid.Length; i++)
                NcUtilLogger.Debug(mi, "取得した値→{0}個目:{1}", i + 1, kid[i]);

            // A key with no subkeys returns null rather than an empty array. Callers must
            // therefore check for null, unlike with SubKeyNames, which returns an empty list.
            if (kid.Length == 0)
            {
                kid = null;
                NcUtilLogger.Debug(mi, "指定したキーにサブキーは存在しませんでした", null);
                keyReg.Close();

                return kid;
            }

            NcUtilLogger.Debug(mi, "GetSubKeyNames() 正常終了", null);
            keyReg.Close();

            return kid;
        }

        /// <summary>
        ///     指定したレジストリ キー内の REG_SZ (文字列) レジストリ値名に文字列を書き込みます。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <param name="regValue">書き込む値。</param>
        public static void SetString(RegistryKey hKey, string keyName, string regName, string regValue)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "SetString() 開始", null);

            // CreateRegObj returns null when the key cannot be opened or created, and SetValue is
            // called without a check.
            var keyReg = CreateRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);
            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名に値を書き込む:{0}\\{1} = {2}", keyName, regName, regValue);

            // CreateRegObj creates a missing key first, so a write to "A\B" works even when B does
            // not exist yet. An existing value is overwritten and its kind changed to String.
            keyReg.SetValue(regName, regValue, RegistryValueKind.String);
            keyReg.Close();
        }

        /// <summary>
        ///     指定したレジストリ キー内の REG_MULTI_SZ (文字列)レジストリ値名に文字列の配列を書き込みます。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <param name="regValue">書き込む値。</param>
        public static void SetMultiString(RegistryKey hKey, string keyName, string regName, string[] regValue)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "SetMultiString() 開始", null);

            var keyReg = CreateRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);
            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名に値を書き込む:{0}\\{1}", keyName, regName);

            // The array is written as one REG_MULTI_SZ value. The debug loop then reads regValue
            // again, after the write has been made.
            keyReg.SetValue(regName, regValue, RegistryValueKind.MultiString);

            if (NcUtilLogger.Valid(LogKind.Debug))
                for (var i = 0; i < regValue.Length; i++)
                    NcUtilLogger.Debug(mi, "セットした値→{0}行目:{1}", i, regValue[i]);
            keyReg.Close();
        }

        /// <summary>
        ///     指定したレジストリ キー内の DWORD (32 ビットの 32 ビット符号なし整数)レジストリ値名に
        ///     32 ビットの 32 ビット符号なし整数を書き込みます。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <param name="regValue">書き込む値。</param>
        public static void SetDword(RegistryKey hKey, string keyName, string regName, uint regValue)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "SetDword() 開始", null);

            var keyReg = CreateRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);
            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名に値を書き込む:{0}\\{1} = {2}", keyName, regName, regValue);

            // The unchecked cast keeps the bit pattern, so 4294967295 is stored as the DWORD -1
            // (0xFFFFFFFF), and GetDword turns it back into 4294967295.
            keyReg.SetValue(regName, (int)regValue, RegistryValueKind.DWord);
            keyReg.Close();
        }

        /// <summary>
        ///     指定したレジストリ キー内の QWORD (64 ビットの 64 ビット符号付き整数)レジストリ値名に
        ///     64 ビットの 64 ビット符号付き整数を書き込みます。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <param name="regValue">書き込む値。</param>
        public static void SetQword(RegistryKey hKey, string keyName, string regName, ulong regValue)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "SetQword() 開始", null);

            var keyReg = CreateRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);
            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名に値を書き込む:{0}\\{1} = {2}", keyName, regName,
                regValue);

            // ulong values above long.MaxValue keep their bits through the cast. For example,
            // ulong.MaxValue is stored as -1 and read back by GetQword as ulong.MaxValue.
            keyReg.SetValue(regName, (long)regValue, RegistryValueKind.QWord);
            keyReg.Close();
        }

        /// <summary>
        ///     指定したレジストリ キー内の REG_BINARY(任意のバイナリ データ)レジストリ値名に
        ///     byte([0..255]または、[-128..127])型の配列を書き込みます。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <param name="regValue">書き込む値。</param>
        public static void SetBinary(RegistryKey hKey, string keyName, string regName, byte[] regValue)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "SetBinary() 開始", null);

            var keyReg = CreateRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);
            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名に値を書き込む:{0}\\{1}", keyName, regName);

            keyReg.SetValue(regName, regValue, RegistryValueKind.Binary);

            if (NcUtilLogger.Valid(LogKind.Debug))
                for (var i = 0; i < regValue.Length; i++)
                    NcUtilLogger.Debug(mi, "セットした値→{0}行目:{1}", i, regValue[i]);
            keyReg.Close();
        }

        /// <summary>
        ///     指定したレジストリ キー内の REG_EXPAND_SZ (%UserProfile% などの可変要素を含む可変長
        ///     文字列)レジストリ値名に文字列を書き込みます。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        /// <param name="regValue">書き込む値。</param>
        public static void SetExpnadString(RegistryKey hKey, string keyName, string regName, string regValue)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "SetExpnadString() 開始", null);

            var keyReg = CreateRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);
            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名に値を書き込む:{0}\\{1} = {2}", keyName, regName, regValue);

            // The text is stored unexpanded with the ExpandString kind. Environment references are
            // replaced only when the value is read, as GetExpand does.
            keyReg.SetValue(regName, regValue, RegistryValueKind.ExpandString);
            keyReg.Close();
        }

        /// <summary>
        ///     指定したレジストリ キー内の値名を削除します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="regName">レジストリ値名。</param>
        public static void DeleteReg(RegistryKey hKey, string keyName, string regName)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(mi, "DeleteReg() 開始", null);

            // The key is opened writable, because RegistryKey.DeleteValue needs write access on
            // the key that holds the value.
            var keyReg = DeleteRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);
            NcUtilLogger.Trace(mi, "次のレジストリキー名内のレジストリ値名を削除する:{0}\\{1}", keyName, regName);

            if (keyReg == null)
            {
                NcUtilLogger.Trace(mi, "存在しないキー名({0},{1})が指定されました。", keyName, regName);

                throw new NcRegistryKeyNotFoundException(string.Format("Nonexistent key name ({0}({1})) was specified. ",
                    keyName, regName));
            }
            try
            {
                // With throwOnMissingValue true, a missing value throws ArgumentException. The
                // catch turns that into a warning, so deleting an absent value is not an error;
                // only a missing key throws.
                keyReg.DeleteValue(regName, true);
            }
            catch (ArgumentException)
            {
                NcUtilLogger.Warning(mi, "指定されたレジストリ値名は存在しなかったため、無視します。", null);
            }

            keyReg.Close();

            // This line is logged after the catch as well, so it also appears when the value did
            // not exist.
            NcUtilLogger.Trace(mi, "レジストリ {0} が削除されました", regName);
        }

        /// <summary>
        ///     指定したレジストリ キーを削除します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <exception cref="NcRegistryKeyNotFoundException">存在しないレジストリ キー名が指定された場合。</exception>
        public static bool DeleteSubKey(RegistryKey hKey, string keyName)
        {
            NcUtilLogger.Debug(MethodBase.GetCurrentMethod(), "DeleteSubKey() 開始", null);

            string subKeyName;
            // GetParentKey splits keyName into the key to open and the name to delete beneath it.
            // The deletion has to be made on the parent, because RegistryKey deletes only subkeys
            // of the key it holds.
            var parentkeyName = RegistryUtil.GetParentKey(keyName, out subKeyName);

            var keyReg = DeleteRegObj(hKey, parentkeyName, RegWow64Options.KEY_WOW64_64KEY);

            NcUtilLogger.Trace(MethodBase.GetCurrentMethod(), "次のレジストリキーを削除する:{0}", keyName);

            if (keyReg == null)
            {
                NcUtilLogger.Trace(MethodBase.GetCurrentMethod(), "存在しないキー名が指定されました。", null);
                throw new NcRegistryKeyNotFoundException("Nonexistent key name was specified. ");
            }
            try
            {
                // throwOnMissingSubKey is true; the ArgumentException that follows is logged and
                // the method returns false.
                keyReg.DeleteSubKey(subKeyName, true);
            }
            catch (InvalidOperationException)
            {
                NcUtilLogger.Trace(MethodBase.GetCurrentMethod(),
                    "指定したキーにサブキーが存在したため、キーを削除できませんでした。", null);
                return false;
            }
            catch (ArgumentNullException)
            {
                // ArgumentNullException is caught before ArgumentException because it derives from
                // it. C# rejects a catch clause that follows one for its base type, so this order
                // has to be kept.
                NcUtilLogger.Warning(MethodBase.GetCurrentMethod(), "指定されたレジストリキー名は存在しなかったため、削除できませんでした。",
                    null);
                return false;
            }
            catch (ArgumentException)
            {
                NcUtilLogger.Warning(MethodBase.GetCurrentMethod(),
                    "指定されたレジストリがルートであるか、もしくはkeyNameに、有効なレジストリ サブキーが指定されていません。", null);
                return false;
            }
            catch (System.Security.SecurityException)
            {
                NcUtilLogger.Warning(MethodBase.GetCurrentMethod(), "レジストリ削除のために必要なアクセス権がありませんでした。", null);
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                NcUtilLogger.Warning(MethodBase.GetCurrentMethod(), "ユーザにキーの削除に必要なレジストリ権限がありませんでした。", null);
                return false;
            }
            finally
            {
                // This finally block runs on every return false above as well, so the parent key
                // is closed on each path. Only an exception that is not caught here leaves the
                // method without a boolean result.
                keyReg.Close();
            }

            NcUtilLogger.Trace(MethodBase.GetCurrentMethod(), "レジストリ {0} が削除されました", keyName);

            return true;
        }

        /// <summary>
        ///     指定したレジストリ キーと、その下のサブキー、値名をすべて削除します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        public static void DeleteSubKeyTree(RegistryKey hKey, string keyName)
        {
            NcUtilLogger.Debug(MethodBase.GetCurrentMethod(), "DeleteSubKeyTree() 開始", null);

            string subKeyName;
            // As in DeleteSubKey, the parent of keyName is opened for writing and the last name is
            // removed from it, this time together with all its subkeys and values.
            var parentKeyName = RegistryUtil.GetParentKey(keyName, out subKeyName);

            var keyReg = DeleteRegObj(hKey, parentKeyName, RegWow64Options.KEY_WOW64_64KEY);

            NcUtilLogger.Trace(MethodBase.GetCurrentMethod(), "次のレジストリキー名とそのサブキー、値を削除する:{0}", keyName);

            if (keyReg == null)
            {
                NcUtilLogger.Trace(MethodBase.GetCurrentMethod(), "存在しないキー名が指定されました。", null);
                throw new NcRegistryKeyNotFoundException("Nonexistent key name was specified. ");
            }
            try
            {
                // DeleteSubKeyTree(string) throws ArgumentException when the subkey does not
                // exist, so a missing key lands in the ArgumentException catch. Every caught
                // failure is only logged and the method returns normally.
                keyReg.DeleteSubKeyTree(subKeyName);
            }
            catch (ArgumentNullException)
            {
                NcUtilLogger.Warning(MethodBase.GetCurrentMethod(), "指定されたレジストリキー名は存在しなかったため、削除できませんでした。",
                    null);
            }
            catch (ArgumentException)
            {
                NcUtilLogger.Warning(MethodBase.GetCurrentMethod(),
                    "指定されたレジストリがルートであるか、もしくはkeyNameに、有効なレジストリ サブキーが指定されていません。", null);
            }
            catch (System.Security.SecurityException)
            {
                NcUtilLogger.Warning(MethodBase.GetCurrentMethod(), "レジストリ削除のために必要なアクセス権がありませんでした。", null);
            }
            catch (UnauthorizedAccessException)
            {
                NcUtilLogger.Warning(MethodBase.GetCurrentMethod(), "ユーザにキーの削除に必要なレジストリ権限がありませんでした。", null);
            }
            finally
            {
                keyReg.Close();
            }
            // This trace is written after any of the caught failures as well, so the log line
            // alone does not prove the tree was removed.
            NcUtilLogger.Trace(MethodBase.GetCurrentMethod(), "レジストリ {0} が削除されました", keyName);
        }

        #region 内部処理関数群

        private static RegistryKey OpenRegObj(RegistryKey hKey, string subKeyName, RegWow64Options options)
        {
            // HasNativeHandle is set by the type initializer before any static method runs, so it
            // can be tested here without further checks. In this branch OpenSubKey opens read-only
            // and returns null for a missing key.
            if (hKey != null && !HasNativeHandle) return hKey.OpenSubKey(OneView(subKeyName));
            // GetRegistryKeyHandle is reached only for a non-null hKey, because reading the
            // instance field of a null object would throw. A zero handle is treated as a failed
            // open.
            if (hKey == null || GetRegistryKeyHandle(hKey) == IntPtr.Zero) return null;

            var rights = (int)RegistryRights.ReadKey;

            IntPtr handle;
            // The view flag in options is ORed into ReadKey. For example, ReadKey |
            // KEY_WOW64_64KEY opens the 64-bit view even from a 32-bit process. Any nonzero
            // status, including a missing key, returns null.
            if (RegOpenKeyEx(GetRegistryKeyHandle(hKey),
                subKeyName,
                0,
                rights | (int)options,
                out handle) != 0)
            {
                return null;
            }

            // The wrapper is read-only, owns the handle, and carries the same view, so closing it
            // releases the native key and any key opened from it stays in that view.
            var keyReg = PointerToRegistryKey(handle, false, true, options);

            if (keyReg == null)
                NcUtilLogger.Error(MethodBase.GetCurrentMethod(), " Failed to PointerToRegistryKey()", null);

            return keyReg;
        }

        private static RegistryKey CreateRegObj(RegistryKey hKey, string subKeyName, RegWow64Options options)
        {
            // Where there is no native handle, the managed CreateSubKey opens or creates the key
            // writable, through OneView.
            if (hKey != null && !HasNativeHandle) return hKey.CreateSubKey(OneView(subKeyName));
            if (hKey == null || GetRegistryKeyHandle(hKey) == IntPtr.Zero) return null;

            var rights = (int)RegistryRights.ReadKey;
            rights = (int)RegistryRights.WriteKey;

            IntPtr handle;
            int rslt;
            // This uses RegCreateKeyEx, so a missing subkey is created before the Set* callers
            // write to it.
            if (RegCreateKeyEx(GetRegistryKeyHandle(hKey),
                subKeyName,
                0,
                null,
                0,
                rights | (int)options,
                null,
                out handle,
                out rslt) != 0)
            {
                return null;
            }

            // The wrapper is writable and owns the handle, which is what the Set callers need for
            // SetValue and Close. The three-argument overload gives it the default view rather
            // than options.
            return PointerToRegistryKey(handle, true, true);
        }

        private static RegistryKey DeleteRegObj(RegistryKey hKey, string subKeyName, RegWow64Options options)
        {
            // OpenSubKey with writable true returns null for a missing key. That null becomes
            // NcRegistryKeyNotFoundException in the delete callers.
            if (hKey != null && !HasNativeHandle) return hKey.OpenSubKey(OneView(subKeyName), true);
            if (hKey == null || GetRegistryKeyHandle(hKey) == IntPtr.Zero) return null;

            var rights = (int)RegistryRights.ReadKey;
            // The access requested below is WriteKey with the view flag, which is the value rights
            // holds when the call is made.
            rights = (int)RegistryRights.WriteKey;

            IntPtr handle;
            if (RegOpenKeyEx(GetRegistryKeyHandle(hKey),
                subKeyName,
                0,
                rights | (int)options,
                out handle) != 0)
            {
                return null;
            }

            // Unlike CreateRegObj, this uses RegOpenKeyEx, so a missing parent key is not created.
            // The wrapper is writable and owns the handle, so Close releases it.
            return PointerToRegistryKey(handle, true, true);
        }

        /// <summary>
        /// False where RegistryKey has no native handle (Mono keeps the registry in files and has one
        /// view): the keys are then opened through RegistryKey itself.
        /// </summary>
        private static readonly bool HasNativeHandle = typeof(RegistryKey).GetField("hkey",
            BindingFlags.NonPublic | BindingFlags.Instance) != null;

        /// <summary>
        /// The programs are 32-bit processes on 64-bit Windows, where SOFTWARE\Wow6432Node\X and
        /// SOFTWARE\X are one key for them. Where the platform has no WOW64 view (no native handle),
        /// a key name under SOFTWARE\Wow6432Node is taken without that node, so both names reach one key.
        /// Every key that RegistryUtil and Registry64Util open or create goes through here.
        /// </summary>
        internal static string OneView(string keyName)
        {
            const string wow = @"SOFTWARE\Wow6432Node";
            // The name is returned unchanged when the native view exists, when it is null, when it
            // does not start with SOFTWARE\Wow6432Node (case-insensitive), or when the next
            // character is not a backslash. For example, "SOFTWARE\Wow6432NodeX" stays as it is.
            if (HasNativeHandle || keyName == null || !keyName.StartsWith(wow, StringComparison.OrdinalIgnoreCase)
                || keyName.Length > wow.Length && keyName[wow.Length] != '\\')
                return keyName;
            // The node name is 20 characters long, so 12 characters are removed from index 8.
            // "SOFTWARE\Wow6432Node\X" becomes "SOFTWARE\X", and "SOFTWARE\Wow6432Node" alone
            // becomes "SOFTWARE".
            return keyName.Remove(8, wow.Length - 8);
        }

        /// <summary>
        /// Reads the private hkey field of RegistryKey, which holds a SafeHandle, and returns its
        /// raw value. The caller must keep registryKey open while the value is in use.
        /// </summary>
        private static IntPtr GetRegistryKeyHandle(RegistryKey registryKey)
        {
            var info = typeof(RegistryKey).GetField("hkey",
                BindingFlags.NonPublic | BindingFlags.Instance);
            var fieldValue = info.GetValue(registryKey);
            var safeHandle = (SafeHandle)fieldValue;

            // DangerousGetHandle does not add a reference, so the pointer is valid only while
            // registryKey stays open. The native calls use it at once and do not store it.
            return safeHandle.DangerousGetHandle();
        }

        private static RegistryKey PointerToRegistryKey(IntPtr hKey, bool writable, bool ownsHandle)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();

            // Passing None makes the .NET 4 branch of the four-argument overload choose the
            // Default view for these wrappers.
            var keyReg = PointerToRegistryKey(hKey, writable, ownsHandle, RegWow64Options.None);
            if (keyReg == null)
                NcUtilLogger.Error(MethodBase.GetCurrentMethod(), " Failed to PointerToRegistryKey()", null);

            return keyReg;
        }

        /// <summary>
        /// Builds a RegistryKey around a raw handle by reflection. It first makes a
        /// SafeRegistryHandle through its (IntPtr, bool) constructor, then calls a RegistryKey
        /// constructor chosen by runtime version. Any exception is logged and gives null, which
        /// each caller treats as failure.
        /// </summary>
        private static RegistryKey PointerToRegistryKey(IntPtr hKey, bool writable, bool ownsHandle,
            RegWow64Options options)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();

            try
            {
                NcUtilLogger.Trace(mi, string.Format("PointerToRegistryKey() Environment.Version.Major[{0}], RegWow64Options[{1}]",
                    Environment.Version.Major.ToString(), options.ToString()), null); 

                // SafeRegistryHandle is looked up in the assembly that defines
                // SafeHandleZeroOrMinusOneIsInvalid, and its non-public constructor is found
                // through BindingFlags.NonPublic.
                Assembly assembly = typeof(Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid).Assembly;
                Type safeRegistryHandleType = assembly.GetType("Microsoft.Win32.SafeHandles.SafeRegistryHandle");
                Type[] safeRegistryHandleConstructorTypes = { typeof(IntPtr), typeof(bool) };
                ConstructorInfo safeRegistryHandleConstructor = safeRegistryHandleType.GetConstructor(
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                    safeRegistryHandleConstructorTypes, null);
                // ownsHandle decides whether closing the resulting RegistryKey also closes the
                // native handle; every caller in this class passes true.
                object safeHandle = safeRegistryHandleConstructor.Invoke(new object[] { hKey, ownsHandle });

                // Create registry key
                Type registryKeyType = typeof(RegistryKey);
                Type[] registryKeyConstructorTypes;
                // On a runtime whose major version is 4, the RegistryKey constructor also takes a
                // RegistryView. Otherwise the two-argument form is searched for.
                if (Environment.Version.Major == 4)
                    registryKeyConstructorTypes = new Type[]
                        { safeRegistryHandleType, typeof(bool), Type.GetType("Microsoft.Win32.RegistryView") };
                else
                    registryKeyConstructorTypes = new Type[] { safeRegistryHandleType, typeof(bool) };

                ConstructorInfo registryKeyConstructor = registryKeyType.GetConstructor(
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                    registryKeyConstructorTypes, null);
                if (Environment.Version.Major == 4)
                {
                    var registryView = Type.GetType("Microsoft.Win32.RegistryView");
                    var registryViewDefault = Enum.Parse(registryView, "Default", true);
                    // KEY_WOW64_64KEY maps to Registry64 and KEY_WOW64_32KEY maps to Registry32.
                    // Every other value keeps Default, and Enum.Parse ignores case when matching
                    // those names.
                    if (options == RegWow64Options.KEY_WOW64_64KEY)
                        registryViewDefault = Enum.Parse(registryView, "Registry64", true);
                    else if (options == RegWow64Options.KEY_WOW64_32KEY)
                        registryViewDefault = Enum.Parse(registryView, "Registry32", true);

                    NcUtilLogger.Trace(mi, "PointerToRegistryKey() return RegistryKey1.", null);
                    return (RegistryKey)registryKeyConstructor.Invoke(new[]
                        { safeHandle, writable, registryViewDefault });
                }
                NcUtilLogger.Trace(mi, "PointerToRegistryKey() return RegistryKey2.", null);
                // When no constructor matches the requested signature, GetConstructor returns null
                // and Invoke throws. The catch below then makes the method return null.
                return (RegistryKey)registryKeyConstructor.Invoke(new object[] { safeHandle, writable });
            }
            catch (Exception ex)
            {
                // The message and the full exception are both written before falling through to
                // the null return, so a failed wrap shows up in the log even though callers only
                // see null.
                NcUtilLogger.Error(mi, ex.Message, null);
                NcUtilLogger.Write(ex);
            }

            NcUtilLogger.Error(mi, "PointerToRegistryKey() return null.", null);

            return null;
        }

        #endregion

        /// <summary>
        ///     指定したレジストリ キーの最終書き込み日時を取得します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <returns>最終書き込み日時。取得できなかった場合は DateTime.MinValue。</returns>
        public static DateTime GetLastWriteTime(RegistryKey hKey, string keyName)
        {
            // Starts at zero so the finally block has a value to pass to RegCloseKey even if the
            // open throws before it assigns a handle.
            var handle = IntPtr.Zero;
            try
            {
                // If the key cannot be opened, DateTime.MinValue is returned, and any exception is
                // turned into DateTime.MinValue too.
                if (RegOpenKeyEx(GetRegistryKeyHandle(hKey), keyName, 0,
                    (int)RegistryRights.ReadKey | (int)RegWow64Options.KEY_WOW64_64KEY, out handle) != 0)
                    return DateTime.MinValue;
                uint tmpVal = 0;
                uint tmpValLength = 0;
                var datePos = new uint[2];
                // Only the last-write time is wanted; null arrays tell the API to skip those
                // outputs, while the two counts are ref parameters and need a local even though
                // they are ignored. A failed query returns DateTime.MinValue.
                if (RegQueryInfoKey(handle, null, null, IntPtr.Zero, ref tmpVal, null, null, ref tmpValLength, null,
                    null, null, datePos) != 0)
                    return DateTime.MinValue;

                // The high half is shifted 32 bits and the low half is added. For example, high 1
                // and low 0 give 4294967296 intervals of 100 ns after 1601, and FromFileTime
                // converts that to local time.
                return DateTime.FromFileTime(((long)datePos[1] << 32) + datePos[0]);
            }
            catch
            {
                return DateTime.MinValue;
            }
            finally
            {
                RegCloseKey(handle);
            }
        }

        /// <summary>
        ///     指定したレジストリ キーが存在するかどうかを返します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <returns>存在する場合は true。</returns>
        public static bool Exists(RegistryKey hKey, string keyName)
        {
            RegistryKey result = null;
            try
            {
                // Any exception from the open is swallowed, so a bad name or a failed wrap reports
                // the key as absent rather than throwing.
                result = OpenRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);
            }
            catch
            {
            }

            if (result != null)
            {
                result.Close();
                return true;
            }

            return false;
        }

        /// <summary>
        ///     ContainsValue関数のエイリアスです.
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">レジストリ キー名。</param>
        /// <param name="valueName">レジストリ値名。</param>
        /// <returns>存在する場合は true。</returns>
        public static bool Exists(RegistryKey hKey, string keyName, string valueName)
        {
            // An empty or null valueName only checks that the key exists. Otherwise the value
            // names of the key are searched.
            return ContainsValue(hKey, keyName, valueName);
        }

        /// <summary>
        ///     subkeyName で指定したサブキーが、keyName で指定したキー内に
        ///     存在しているかどうかを返します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">CURRENT_USER\Software\Microsoft\Windows.... のような文字列</param>
        /// <param name="subkeyName">存在を確認したいサブキー名。</param>
        public static bool ContainsKey(RegistryKey hKey, string keyName, string subkeyName)
        {
            // With no subkey name, this reduces to a check that keyName itself exists.
            if (string.IsNullOrEmpty(subkeyName))
                return Exists(hKey, keyName);
            // List.Contains uses case-sensitive string equality, so a subkey stored as "Foo" is
            // not found by "foo". A missing key gives an empty list and so false.
            return SubKeyNames(hKey, keyName).Contains(subkeyName);
        }

        /// <summary>
        ///     keyName で指定したキー に valueName で指定した名前の値が存在しているかどうかを返します。
        /// </summary>
        /// <param name="hKey">親のレジストリ キー。</param>
        /// <param name="keyName">調査対象のキー名(HKEY_LOCAL_MACHINE\SOFTWARE\のようなもの)</param>
        /// <param name="valueName">存在を確認したい値の値名。</param>
        public static bool ContainsValue(RegistryKey hKey, string keyName, string valueName)
        {
            // A null or empty valueName never reaches the name list, so this overload does not
            // test the unnamed default value of a key.
            if (string.IsNullOrEmpty(valueName))
                return Exists(hKey, keyName);
            return ValueNames(hKey, keyName).Contains(valueName);
        }

        /// <summary>
        /// Returns the subkey names in registry order. A missing key or any exception gives an
        /// empty list rather than null or a throw, unlike GetSubKeyNames.
        /// </summary>
        public static IList<string> SubKeyNames(RegistryKey hKey, string keyName)
        {
            var tmpSubKeyNames = new List<string>();

            RegistryKey r = null;
            try
            {
                r = OpenRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);
                if (r != null)
                    tmpSubKeyNames.AddRange(r.GetSubKeyNames());
            }
            catch
            {
            }
            finally
            {
                if (r != null)
                    r.Close();
            }

            return tmpSubKeyNames;
        }

        /// <summary>
        /// Returns the value names of the key, opened with the 64-bit view. A missing key or any
        /// exception gives an empty list, and the finally block closes the key if it was opened.
        /// </summary>
        public static IList<string> ValueNames(RegistryKey hKey, string keyName)
        {
            var tmpValueNames = new List<string>();

            RegistryKey r = null;
            try
            {
                r = OpenRegObj(hKey, keyName, RegWow64Options.KEY_WOW64_64KEY);
                if (r != null)
                    tmpValueNames.AddRange(r.GetValueNames());
            }
            catch
            {
            }
            finally
            {
                if (r != null)
                    r.Close();
            }

            return tmpValueNames;
        }
    }
}
