/*
 * Reads and writes INI configuration files. WriteValue and ReadValueToIni change or fetch one key
 * through the Win32 profile functions. Each first requires the file to exist and rejects a null or
 * empty path, section or key, and each turns an API failure into a Win32Exception built from the
 * last error code. GetIniDictionary instead parses the whole file itself with a StreamReader,
 * using Shift_JIS unless another encoding is given. It returns a map from section name to a
 * key/value map, with IsSectionLine and GetSectionData recognising and stripping section headers.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace Melvato.Util
{
    /// <summary>
    /// Iniファイルを操作するためのクラス
    /// </summary>
    public class IniConfigFile : NcUtilObject
    {
        #region **フィールド

        /// <summary>
        /// Win32APIから値を受け取るバッファのサイズ
        /// </summary>
        private const int BUFFER_SIZE = 512;
        /// <summary>
        /// セクションを表わすタグのprefix
        /// </summary>
        static readonly string SECTION_PREFIX = "[";
        /// <summary>
        /// セクションを表わすタグのsufix
        /// </summary>
        static readonly string SECTION_SUFIX = "]";
        /// <summary>
        /// キーと値のデリミタ
        /// </summary>
        static readonly char[] KEY_DELIMITER = {'='};
        /// <summary>
        /// コメントを表わすprefix
        /// </summary>
        static readonly string COMMENT_PRRFIX = ";";

        #endregion

        /// <summary>
        /// ファイルをアプリケーションとして関連付けられている
        /// 指定された文字列を出力します。
        /// GetPrivateProfileStringの第一引数が0の場合は
        /// 直前のWritePrivateProfileStringの情報が
        /// すぐに反映されないので(おそらくキャッシュがきく)使用しないほうがよい
        /// </summary>
        /// <param name="section">iniファイルの中の加索対象となるセクションの名前を、
        /// 囲んでいる角かっこなしで指定します。</param>
        /// <param name="key">取得したい値のキーの名前を指定する</param>
        /// <param name="val">iniファイルへ出力する文字列</param>
        /// <param name="filePath">iniファイルへの相対パス名または絶対パス名</param>
        /// <returns>戻り値</returns>
        [DllImport("kernel32", SetLastError=true)]
        private static extern UInt32 WritePrivateProfileString(
            String section, //セクションの名前
            String key,     //キー
            String val,     //値
            String filePath //ファイルの名前
            );

        /// <summary>
        /// ファイルをアプリケーションとして関連付けられている
        /// 指定された値を取得します。
        /// </summary>
        /// <param name="section">iniファイルの中の加索対象となるセクションの名前を、
        /// 囲んでいる角かっこなしで指定します。</param>
        /// <param name="key">取得したい値のキーの名前を指定する</param>
        /// <param name="def">指定した取得できなかった時のデフォルト値</param>
        /// <param name="retVal">指定した文字列の情報が返されるStringBuilder型へのポインタ</param>
        /// <param name="size">情報バッファ（lpReturnedString）のサイズ</param>
        /// <param name="filePath">iniファイルへの相対パス名または絶対パス名</param>
        /// <returns>戻り値</returns>
        [DllImport("kernel32", SetLastError=true)]
        private static extern UInt32 GetPrivateProfileString(
            String section,     // セクションの名前
            String key,         // キー
            String def,         // 指定した取得できなかった時のデフォルト値
            StringBuilder retVal,// 指定した文字列の情報が返されるStringBuilder型へのポインタ
            Int32  size,        // 情報バッファ（lpReturnedString）のサイズ
            String filePath     // ファイルの名前
            );

        /// <summary>
        /// 指定したiniファイルに指定した値を出力します。
        /// </summary>
        /// <param name="path">iniファイルへの相対パス名または絶対パス名</param>
        /// <param name="section">iniファイルの中の加索対象となるセクションの名前を、囲んでいる角かっこなしで指定します。</param>
        /// <param name="key">取得したい値のキーの名前を指定する</param>
        /// <param name="value">iniファイルへ出力する文字列</param>
        /// <exception cref="System.IO.FileNotFoundException">指定したiniファイルが存在しない</exception>
        /// <exception cref="System.ArgumentNullException">いずれかの引数にnullを指定</exception>
        /// <exception cref="System.ArgumentException">いずれかの引数に不正な値を格納している</exception>
        /// <exception cref="System.ComponentModel.Win32Exception">Win32APIへの内部処理に失敗</exception>
        public static void WriteValue(string path, string section, string key, string value)
        {
            //指定されたiniファイルが存在しない場合
            if (!File.Exists(path))
            {
                // File.Exists returns false for a null or empty path, so such a path reaches the
                // caller as FileNotFoundException from here, before the argument checks below run.
                throw new FileNotFoundException(string.Format("The specified file does not exist. file={0}", path));
            }

            //引数のnullチェック
            if (path == null || section == null || key == null)
            {
                //パラメータ「path」、「section」、「key」にNULL参照が渡されました
                throw new ArgumentNullException("Null argument was passed to the method parameter. ");
            }
            //引数の空文字チェック
            if (path == string.Empty || section == string.Empty || key == string.Empty)
            {
                //指定されたパラメーター内の値は無効です
                throw new ArgumentException("Invalid value was passed to the method parameter. ");
            }

            // 指定したiniファイルに指定した値を出力する
            if (WritePrivateProfileString(section, key, value, path) == 0)
            {
                // value is not checked, so null is passed through, and the Win32 function treats a
                // null string as a request to delete the key. A zero return means failure, and
                // SetLastError=true is what lets GetLastWin32Error read the code.
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// 指定したiniファイルから指定した値を取得します。
        /// </summary>
        /// <param name="path">iniファイルへの相対パス名または絶対パス名</param>
        /// <param name="section">iniファイルの中の加索対象となるセクションの名前を、囲んでいる角かっこなしで指定します。</param>
        /// <param name="key">取得したい値のキーの名前を指定する</param>
        /// <returns>呼び出し元へ返す値</returns>
        /// <exception cref="System.IO.FileNotFoundException">指定したiniファイルが存在しない</exception>
        /// <exception cref="System.ArgumentNullException">いずれかの引数にnullを指定</exception>
        /// <exception cref="System.ArgumentException">いずれかの引数に不正な値を格納している</exception>
        /// <exception cref="System.ComponentModel.Win32Exception">Win32APIへの内部処理に失敗</exception>
        public static string ReadValueToIni(string path, string section, string key)
        {
            //指定されたiniファイルが存在しない場合
            if (!File.Exists(path))
            {
                // Same order of checks as WriteValue: a missing file is reported before null or
                // empty arguments.
                throw new FileNotFoundException(string.Format("The specified file does not exist. file={0}", path));
            }

            //引数のnullチェック
            if (path == null || section == null || key == null)
            {
                //パラメータ「path」、「section」、「key」にNULL参照が渡されました
                throw new ArgumentNullException("Null argument was passed to the method parameter. ");
            }
            //引数の空文字チェック
            if (path == string.Empty || section == string.Empty || key == string.Empty)
            {
                //指定されたパラメーター内の値は無効です
                throw new ArgumentException("Invalid value was passed to the method parameter. ");
            }

            //呼び出し元へ返す値を格納するbuffer
            StringBuilder retVal = new StringBuilder(BUFFER_SIZE);

            // 指定したiniファイルから指定した値を取得する
            if (GetPrivateProfileString(
                    section,
                    key, 
                    "", 
                    retVal,
                    BUFFER_SIZE,
                    path) == 0)
            {
                // A zero return also comes from a missing key or an empty value, because the
                // default passed in is empty and zero characters are then copied. Those cases
                // return an empty string; other errors are raised.
                int error = Marshal.GetLastWin32Error();
                // Last-error codes 0 and 2 (ERROR_FILE_NOT_FOUND) are treated as nothing found;
                // any other code is raised.
                if (error != 0 && error != 2)
                {
                    throw new System.ComponentModel.Win32Exception(error);
                }
            }

            // The buffer holds 512 characters including the terminating null, so a longer value
            // comes back cut to 511 characters without any error.
            return retVal.ToString();
        }

        /// <summary>
        /// 指定したiniファイルから指定した値を取得、保持します。
        /// </summary>
        /// <param name="path">iniファイルへの相対パス名または絶対パス名</param>
        /// <returns>
        /// iniファイルから取得する値を格納したDictionary型(取得元がiniの場合)
        /// </returns>
        public static Dictionary<string, Dictionary<string, string>> GetIniDictionary(string path)
        {
            // Shift_JIS is the encoding used when the caller gives none.
            return GetIniDictionary(path, Encoding.GetEncoding("shift_jis"));
        }

        /// <summary>
        /// 指定したiniファイルから指定した値を取得、保持します。
        /// </summary>
        /// <param name="path">iniファイルへの相対パス名または絶対パス名</param>
        /// <param name="enc">iniファイルのエンコードの種類</param>
        /// <returns>
        /// 指定したiniファイルから取得する値を格納したDictionary型(取得元がiniの場合)
        /// </returns>
        public static Dictionary<string, Dictionary<string, string>> GetIniDictionary(String path, Encoding enc)
        {
            //呼び出し元へ返すDictionary
            Dictionary<string, Dictionary<string, string>> ret =
                new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

            //指定されたiniファイルが存在しない場合
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(string.Format("The specified file does not exist. file={0}", path));
            }

            // 指定したiniファイルを読み込むオブジェクト
            using (StreamReader sr = new StreamReader(path, enc))
            {
                string line = null;
                //セクション及びKey／Valueを保持する変数
                //sectionを検索
                string sectionTemp = null;
                //key／value程を検索
                Dictionary<string, string> retValue = null;

                //行単位で取る
                while (true)
                {
                    // Each pass reads one line. End of file returns the dictionary built so far
                    // from inside the loop, and the using block closes the reader.
                    line = sr.ReadLine();
                    if (line == null)
                    {
                        //終端に達したので
                        return ret;
                    }

                    //Commentではなければ解析する
                    if (!line.StartsWith(COMMENT_PRRFIX))
                    {
                        // Comments are recognised only at column 0, so an indented ';' line is
                        // parsed like any other. The outer dictionary compares section names
                        // case-insensitively, so repeating a section name in any casing makes Add
                        // throw ArgumentException.
                        if (IsSectionLine(line))
                        {
                            //セクション名を取得した場合
                            sectionTemp = GetSectionData(line);
                            //セクションはKey／Valueを持つのでそれを設定する
                            retValue = new Dictionary<string, string>();
                            //配列へ名前を登録
                            ret.Add(sectionTemp, retValue);
                        }
                        else
                        {
                            //Key / Valueを取得する場合
                            int sep = line.IndexOf('=');
                            // sep > 0 requires at least one character before the first '=', so
                            // lines without '=' or starting with '=' are ignored, and any later
                            // '=' stays in the value. Key/value lines that come before the first
                            // section have no map yet and are dropped.
                            if (0 < sep)
                            {
                                //keyを取得
                                string key = line.Substring(0, sep).Trim();
                                //valueを取得
                                string value = line.Substring(sep + 1).Trim();

                                // An empty value is stored as an empty string. Key maps use the
                                // default case-sensitive comparer, and a key already present in
                                // the section keeps its first value.
                                if (value.CompareTo(string.Empty) == 0)
                                {
                                    //valueがない場合
                                    if (retValue != null)
                                    {
                                        if (!retValue.ContainsKey(key))
                                        {
                                            retValue.Add(key, string.Empty);
                                        }
                                    }
                                }
                                else
                                {
                                    //valueがある場合
                                    if (retValue != null)
                                    {
                                        if (!retValue.ContainsKey(key))
                                        {
                                            // Trimming happens before every double quote is
                                            // removed, so Key = " a b " yields ' a b ' with the
                                            // inner spaces kept, and a"b becomes ab.
                                            retValue.Add(key, value.Replace(((char)0x22).ToString(), ""));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } 
            return ret;
        }

        /// <summary>
        /// Tests the raw, untrimmed line, so whitespace after ']' or before '[' makes the line go
        /// to key/value parsing instead.
        /// </summary>
        private static bool IsSectionLine(string lineData)
        {
            return (lineData.StartsWith(SECTION_PREFIX, StringComparison.OrdinalIgnoreCase) &&
                lineData.EndsWith(SECTION_SUFIX, StringComparison.OrdinalIgnoreCase));
        }

        private static string GetSectionData(string lineData)
        {
            lineData = lineData.Replace(SECTION_PREFIX, "");
            // Every '[' and ']' in the line is removed, not just the outer pair, and nothing is
            // trimmed, so '[ A ]' gives the section name ' A '.
            return lineData.Replace(SECTION_SUFIX, "");
        }


    }
}
