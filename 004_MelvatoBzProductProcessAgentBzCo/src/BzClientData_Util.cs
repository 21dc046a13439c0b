/*
 * Reads and writes single key values of an INI-style layout, either in a file on disk through
 * IniConfigFile or in in-memory text whose lines end with "\n". ReadData and WriteData pick the
 * path from isBuffer. The file path returns -3004 for most exceptions and 0 otherwise. The buffer
 * path always returns 0: on read it treats a missing section or key as an empty value, and on
 * write it adds them. WriteDataToBuffer can hand back a new StringBuilder through its ref
 * parameter. The remaining helpers convert CRLF to and from "<BR>" for single-line storage and
 * split comma-separated text into a list.
 */
namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    using System;
    using System.Collections.Generic;
    using Melvato.Common;
    using Melvato.Util;

    /// <summary>
    /// Bzクライアントデータユーティリティクラス
    /// </summary>
    public class BzClientData_Util
    {
        /// <summary>
        /// Read data.
        /// INI ファイルの任意の値を返します。
        /// </summary>
        /// <param name="pathOrBuffer">INI ファイルのパスまたはバッファ。</param>
        /// <param name="isBuffer">The is buffer.</param>
        /// <param name="sec">検索場所となるセクション名。</param>
        /// <param name="key">検索場所となるキー名。</param>
        /// <param name="data">結果として得られる文字列。</param>
        /// <returns>procked.</returns>
        public static int ReadData(string pathOrBuffer, bool isBuffer, string sec, string key, out string data)
        {
            int ret;

            // With isBuffer true, pathOrBuffer is the INI text itself; otherwise it is a file
            // path. In both cases data is assigned, because each helper first sets it to an empty
            // string.
            if (isBuffer)
            {
                ret = ReadDataFromBuffer(pathOrBuffer, sec, key, out data);
            }
            else
            {
                ret = ReadDataFromIni(pathOrBuffer, sec, key, out data);
            }

            return ret;
        }

        /// <summary>
        /// Writes the specified path or buffer.
        /// INI ファイルに任意の値を書き込む
        /// </summary>
        /// <param name="pathOrBuffer">INI ファイルのパスまたはバッファ。</param>
        /// <param name="isBuffer">The is buffer.</param>
        /// <param name="sec">検索場所となるセクション名。</param>
        /// <param name="key">検索場所となるキー名。</param>
        /// <param name="data">書き込む文字列。</param>
        /// <returns>procked.</returns>
        public static int WriteData(ref System.Text.StringBuilder pathOrBuffer, bool isBuffer, string sec, string key, string data)
        {
            int ret;

            if (isBuffer)
            {
                ret = WriteDataToBuffer(ref pathOrBuffer, sec, key, data);
            }
            else
            {
                // In file mode the builder only carries the path, so it is converted to a string
                // and never replaced.
                ret = WriteDataToIni(pathOrBuffer.ToString(), sec, key, data);
            }

            return ret;
        }

        /// <summary>
        /// Reads the data from ini.
        /// INI ファイルの任意の値を返します。
        /// </summary>
        /// <param name="filePath">INI ファイルのパス</param>
        /// <param name="sec">検索場所となるセクション名。</param>
        /// <param name="key">検索場所となるキー名。</param>
        /// <param name="data">結果として得られる文字列。</param>
        /// <returns>procked.</returns>
        protected static int ReadDataFromIni(string filePath, string sec, string key, out string data)
        {
            var callerMethod = System.Reflection.MethodBase.GetCurrentMethod();
            int ret = 0;
            // data is cleared before the try, so every failing branch below returns an empty
            // value.
            data = string.Empty;

            try
            {
                data = IniConfigFile.ReadValueToIni(filePath, sec, key);
            }
            catch (System.IO.FileNotFoundException)
            {
                NcLogger.Error(callerMethod, "指定したパスが存在しません。[{0}][{1}]{2}", filePath, sec, key);
                // -3004 is the only failure code these INI helpers return, and the ENVINFO callers
                // only compare the result against 0.
                ret = -3004;
            }
            catch (System.ArgumentNullException)
            {
                NcLogger.Error(callerMethod, "引数の値がnullです。[{0}][{1}]{2}", filePath, sec, key);
                ret = -3004;
            }
            catch (System.ArgumentException)
            {
                NcLogger.Error(callerMethod, "引数の値が空文字です。[{0}][{1}]{2}", filePath, sec, key);
                ret = -3004;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // A Win32Exception is logged at trace level and leaves ret at 0, so the caller
                // sees success with an empty value.
                NcLogger.Trace(callerMethod, "INIファイルの読み込みに失敗しました。[{0}][{1}]{2}", filePath, sec, key);
            }
            catch (System.Exception)
            {
                NcLogger.Error(callerMethod, "不明なエラーです。[{0}][{1}]{2}", filePath, sec, key);
                ret = -3004;
            }

            return ret;
        }

        /// <summary>
        /// Writes the data to ini.
        /// INIファイルに任意の値を書き込む
        /// </summary>
        /// <param name="filePath">INIファイルのパス</param>
        /// <param name="sec">検索場所となるセクション名。</param>
        /// <param name="key">検索場所となるキー名。</param>
        /// <param name="data">書き込む文字列</param>
        /// <returns>procked.</returns>
        protected static int WriteDataToIni(string filePath, string sec, string key, string data)
        {
            var callerMethod = System.Reflection.MethodBase.GetCurrentMethod();
            int ret = 0;

            try
            {
                IniConfigFile.WriteValue(filePath, sec, key, data);
            }
            catch (System.IO.FileNotFoundException)
            {
                NcLogger.Error(callerMethod, "指定したパスが存在しません。[{0}][{1}]{2}", filePath, sec, key);
                ret = -3004;
            }
            catch (System.ArgumentNullException)
            {
                NcLogger.Error(callerMethod, "引数の値がnullです。[{0}][{1}]{2}", filePath, sec, key);
                ret = -3004;
            }
            catch (System.ArgumentException)
            {
                NcLogger.Error(callerMethod, "引数の値が空文字です。[{0}][{1}]{2}", filePath, sec, key);
                ret = -3004;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // As on read, a Win32Exception returns 0, so the caller counts the write as done.
                NcLogger.Trace(callerMethod, "INIファイルの書き込みに失敗しました。[{0}][{1}]{2}", filePath, sec, key);
            }
            catch (System.Exception)
            {
                NcLogger.Error(callerMethod, "不明なエラーです。[{0}][{1}]{2}", filePath, sec, key);
                ret = -3004;
            }

            return ret;
        }

        /// <summary>
        /// Reads the data from buffer.
        /// バッファの任意の値を返します。
        /// </summary>
        /// <param name="buffer">バッファ。</param>
        /// <param name="sec">検索場所となるセクション名。</param>
        /// <param name="key">検索場所となるキー名。</param>
        /// <param name="data">結果として得られる文字列。</param>
        /// <returns>procked.</returns>
        protected static int ReadDataFromBuffer(string buffer, string sec, string key, out string data)
        {
            // 初期化
            data = string.Empty;

            // [sec]の場所を検索
            var secStr = string.Format("[{0}]\n", sec);
            // The header must be followed by a bare "\n"; a header ending in "\r\n" does not match
            // "[sec]\n". The search ignores case and takes the first matching header.
            int secStart = buffer.ToString().IndexOf(secStr, StringComparison.CurrentCultureIgnoreCase);

            // 指定したセクションが無い時
            if (secStart == -1)
            {
                // A missing section returns success with an empty value, the same result as a key
                // whose value is empty.
                return 0;
            }

            // [xxx]\nの直後からの文字列を取得
            int keyStart = secStart + secStr.Length;

            // 次のセクションの場所を検索
            secStr = "\n[";
            // The section body ends at the next line starting with "["; if there is none, it runs
            // to the end of the buffer.
            int nextSec = buffer.IndexOf(secStr, keyStart);
            string str;
            if (nextSec == -1)
            {
                // 次のセクションが無いとき
                str = buffer.Substring(keyStart);
            }
            else
            {
                // The length includes the "\n" before the next "[", so the last key in the section
                // still ends with a newline.
                str = buffer.Substring(keyStart, nextSec - keyStart + 1);
            }

            // [xxx]のセクション内から[key=の場所を検索
            secStr = string.Format("{0}=", key);
            // The key match is a substring search that is not tied to the start of a line, so the
            // first "key=" anywhere in the body is used.
            secStart = str.IndexOf(secStr, StringComparison.CurrentCultureIgnoreCase);

            // 指定したキーが無い時
            if (secStart == -1)
            {
                return 0;
            }

            // key=の直後からの文字列を取得
            keyStart = secStart + secStr.Length;

            // 次の改行の場所を検索
            secStr = "\n";
            nextSec = str.IndexOf(secStr, keyStart);

            if (nextSec == -1)
            {
                // 次の改行が無いとき
                data = str.Substring(keyStart);
            }
            else
            {
                data = str.Substring(keyStart, nextSec - keyStart);
            }

            return 0;
        }

        /// <summary>
        /// Writes the data to buffer.
        /// バッファの任意の値を書き込む
        /// </summary>
        /// <param name="buffer">バッファ。</param>
        /// <param name="sec">検索場所となるセクション名。</param>
        /// <param name="key">検索場所となるキー名。</param>
        /// <param name="data">書き込む文字列。</param>
        /// <returns>procked.</returns>
        protected static int WriteDataToBuffer(ref System.Text.StringBuilder buffer, string sec, string key, string data)
        {
            // [sec]の場所を検索
            string secStr = string.Format("[{0}]\n", sec);
            // The buffer is cut into afterStr (up to and including the section header), targetStr
            // (the section body) and beforeStr (from the next section on), and every write below
            // rebuilds the buffer from these parts.
            int secStart = buffer.ToString().IndexOf(secStr, StringComparison.CurrentCultureIgnoreCase);

            // 指定したセクションが無い時
            if (secStart == -1)
            {
                // 書き込み文字列作成
                secStr = string.Format("[{0}]\n{1}={2}\n", sec, key, data);

                // バッファの最後に書き込み文字列を追加
                buffer.Append(secStr);
                // A missing section is appended at the very end together with its key. This
                // assumes the existing text ends with "\n"; otherwise the header joins the last
                // line. On an empty builder the result is "[sec]\nkey=data\n".
                return 0;
            }

            // [xxx]\nの直後から
            int keyStart = secStart + secStr.Length;

            // 次のセクションの場所を検索
            secStr = "\n[";
            int nextSec = buffer.ToString().IndexOf(secStr, keyStart);

            string afterStr, targetStr;
            string beforeStr;
            if (nextSec == -1)
            {
                // 次のセクションが無いとき
                afterStr = buffer.ToString().Substring(0, keyStart);
                targetStr = buffer.ToString().Substring(keyStart);
                beforeStr = string.Empty;
            }
            else
            {
                // 次のセクションが有るとき
                afterStr = buffer.ToString().Substring(0, keyStart);
                // As in the reader, the body keeps the "\n" before the next "[", and beforeStr
                // starts at that "[", so joining the parts loses or repeats no characters.
                targetStr = buffer.ToString().Substring(keyStart, nextSec - keyStart + 1);
                beforeStr = buffer.ToString().Substring(nextSec + 1);
            }

            // [xxx]のセクション内から[key=の場所を検索
            secStr = string.Format("{0}=", key);
            secStart = targetStr.IndexOf(secStr, StringComparison.CurrentCultureIgnoreCase);

            // 指定したキーが無い時
            if (secStart == -1)
            {
                // 書き込み文字列作成
                secStr = string.Format("{0}={1}\n", key, data);

                // targetStrの後ろに追加
                buffer = new System.Text.StringBuilder(afterStr);
                // A missing key is added as the last line of its section, before any following
                // section. The new StringBuilder replaces the caller's through the ref parameter.
                buffer.Append(targetStr);
                buffer.Append(secStr);
                buffer.Append(beforeStr);
                return 0;
            }

            // key=の直後
            secStart += secStr.Length;

            // 次の改行の場所を検索
            secStr = "\n";
            // Only the old value, from just after "key=" up to the next "\n", is dropped; the key
            // text keeps its original spelling and case.
            nextSec = targetStr.IndexOf(secStr, secStart);

            string tmp_afterStr, tmp_beforeStr;
            if (nextSec == -1)
            {
                // 次の改行が無いとき
                tmp_afterStr = targetStr.Substring(0, secStart);
                tmp_beforeStr = string.Empty;
            }
            else
            {
                // 次の改行が有るとき
                tmp_afterStr = targetStr.Substring(0, secStart);
                tmp_beforeStr = targetStr.Substring(nextSec + 1);
            }

            // 書き込み文字列作成
            secStr = string.Format("{0}\n", data);

            // 元からキーが存在してる場合は、
            // tmp_afterStr
            // tmp_beforeStr
            // の間に追加してtargetStrを作成する

            buffer = new System.Text.StringBuilder(afterStr);
            // Example: with buffer "[ENVINFO]\nSKRUNMODE=0\n", key SKRUNMODE and data "-1",
            // afterStr is "[ENVINFO]\n", tmp_afterStr is "SKRUNMODE=", and tmp_beforeStr and
            // beforeStr are empty, giving "[ENVINFO]\nSKRUNMODE=-1\n". data is written as-is, so a
            // "\n" inside it starts a new line.
            buffer.Append(tmp_afterStr);
            buffer.Append(secStr);
            buffer.Append(tmp_beforeStr);
            buffer.Append(beforeStr);
            return 0;
        }

        /// <summary>
        /// TransCRLFtoBR
        /// </summary>
        /// <param name="data">Data.</param>
        /// <returns>String.</returns>
        public static string TransCRLFtoBR(string data)
        {
            var ret = string.Empty;
            if (data != null)
            {
                // Only CRLF pairs become "<BR>"; a lone "\n" or "\r" is kept, and null yields an
                // empty string. Example: "a\r\nb" becomes "a<BR>b".
                ret = data.Replace("\r\n", "<BR>");
            }

            return ret;
        }

        /// <summary>
        /// TransBRtoCRLF
        /// </summary>
        /// <param name="data">Data.</param>
        /// <returns>String.</returns>
        public static string TransBRtoCRLF(string data)
        {
            var ret = string.Empty;
            if (data != null)
            {
                // The match is case-sensitive, so "<br>" is left unchanged, and null yields an
                // empty string.
                ret = data.Replace("<BR>", "\r\n");
            }

            return ret;
        }

        /// <summary>
        /// 指定した文字列内に検索文字列が存在する場合の処理
        /// 指定文字列を文字列配列に取得する
        /// </summary>
        /// <param name="text">分割する文字列</param>
        /// <param name="listArray">分割した文字列を格納するリスト</param>
        public static void DivisionComma(string text, List<string> listArray)
        {
            // Each pass takes the text before the first comma and keeps the rest, so the loop ends
            // once no comma remains. Empty pieces are skipped, and listArray is appended to, not
            // cleared. Example: "a,,b," adds "a" and "b".
            while (true)
            {
                // 「,」が見つかるまでの位置を返す
                int chankaPos = text.IndexOf(",");
                if (chankaPos == -1)
                {
                    // 文字列が残っていたら格納する
                    if (text != string.Empty)
                    {
                        listArray.Add(text);
                    }

                    return;
                }

                string mozi;
                mozi = text.Substring(0, chankaPos);
                // The length argument is exactly the remaining length, so this keeps everything
                // after the comma, the same as Substring(chankaPos + 1).
                text = text.Substring(chankaPos + 1, text.Length - (chankaPos + 1));

                // 「,」の間に文字列があれば格納する
                if (mozi != string.Empty)
                {
                    listArray.Add(mozi);
                }
            }
        }
    }
}
