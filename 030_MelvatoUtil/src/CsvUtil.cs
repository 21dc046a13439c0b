/*
 * Splits one CSV line into a list of trimmed field strings. CsvToList turns the line into a char
 * array and calls GetNextColumn over and over; both share the read position, passed by ref, and
 * GetNextColumn moves it past the field and its delimiter. A field that starts with the enclose
 * char is read up to a lone enclose char, and a doubled enclose char inside it gives one. An
 * unquoted field ends at the next delimiter. Both special chars are public static fields, so
 * changing either one affects every later call in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Melvato.Util
{
    public static class CsvUtil
    {
        /// <summary>
        /// Mutable and shared by all callers; CsvToList and GetNextColumn read it on every
        /// character test.
        /// </summary>
        public static char DELIMITERCHAR = ',' ;	// デリミッタ
        public static char ENCLOSECHAR = '\"' ;		// 囲い文字

        //--------
        // CSV形式データの解析
        //--------
        public static List<String> CsvToList( string line ) {
            // With lastCount false, a trailing delimiter adds no field: "a," gives only "a".
            return CsvToList(line, false);
        }

        //--------
        // CSV形式データの解析
        //
        // 引数
        //   line : csvデータ
        //   lastCount : 末尾にデリミッタがあった場合、「,""」と解釈するか。
        //       true = 解釈する。csvの解釈と実際のエクセルでの読み込みでの解釈がExcelの原則。
        //       false = 解釈しない。元の構文解析アルゴリズム。実際saxでの解析では解釈しなかった。
        //           → ここの読み込みでは同じsax(nc)からの出力の筈がなかった。
        //--------
        public static List<string> CsvToList(String line, bool lastCount)
        {
            int currentPosition;
            int maxPosition;
            List<string> returnList;
            char[] currentLine;

            // A null line throws NullReferenceException here.
            currentLine = line.ToCharArray();	// 文字配列に変換してポインタでアクセス
            currentPosition = 0;			// 現在の検索位置=0
            maxPosition = currentLine.Length;	// 行の最大長

            returnList = new List<string>();
            while (currentPosition < maxPosition)
            {
                // Trim also runs on quoted content, so spaces inside quotes at a field's edges are
                // lost, e.g. " x " becomes x.
                returnList.Add(CsvUtil.GetNextColumn(ref currentPosition, ref maxPosition, currentLine).Trim());
                // A trailing delimiter adds one empty field: "a," gives "a", "" and "a,," gives
                // "a", "", "".
                if (lastCount && currentPosition == maxPosition && currentLine[maxPosition - 1] == DELIMITERCHAR)
                {
                    returnList.Add(string.Empty);
                }
            }
            // An empty line never enters the loop and returns null, not an empty list, so callers
            // must check for null.
            return (returnList.Count <= 0) ? null : returnList;
        }

        // CSVのフィールドを1つ出力して、カーソルを次のフィールドに合わせる
        private static String GetNextColumn(ref int currentPosition, ref int maxPosition, char[] currentLine)
        {
            Boolean encloseFlag;

            if (currentPosition > maxPosition) {
                return string.Empty;
            }

            encloseFlag = false;

            // まず、そのフィールドが空データであるか調べる
            if (currentLine[currentPosition] == DELIMITERCHAR) {
                // An empty field consumes only its delimiter: "a,,b" gives "a", "", "b".
                currentPosition++;
                return string.Empty;
            }

            // そのフィールドが囲い文字で始まるか調べる
            // 囲い文字で始まった場合は、フィールドの区切り文字を探すとき囲い文字の有無を調べるようにする
            if (currentLine[currentPosition] == ENCLOSECHAR) {
                // The opening quote is consumed and never copied into the field.
                currentPosition++;
                encloseFlag = true;
            }

            StringBuilder wkSB;
            wkSB = new StringBuilder();
            while (currentPosition < maxPosition) {
                if (encloseFlag) {
                    // 囲い文字
                    if (currentLine[currentPosition] == ENCLOSECHAR) {
                        if (currentPosition + 1 < maxPosition && currentLine[currentPosition + 1] == ENCLOSECHAR) {
                            // 現在注目している文字と、次の文字が囲い文字であった場合（エスケープシーケンス「""」）
                            // ""を"にして出力する
                            wkSB.Append(currentLine[currentPosition]);
                            currentPosition++;
                        } else {
                            // 現在の文字を囲い文字だと判断した場合は、まず先へカーソルを移動する
                            currentPosition++;
                            // The second increment skips the character after the closing quote,
                            // which is the delimiter in well-formed input, so the next call starts
                            // on the next field.
                            currentPosition++;
                            break;
                        }
                    } else {
                        // 囲い文字以外を無視なく追加していく
                        wkSB.Append(currentLine[currentPosition]);
                    }
                } else {
                    // 一般的な文字列
                    if (currentLine[currentPosition] == DELIMITERCHAR) {
                        // 現在の文字が区切り文字の場合、終了
                        currentPosition++;
                        break;
                    } else {
                        wkSB.Append(currentLine[currentPosition]);
                    }
                }
                currentPosition++;
            }
            // If the line ends before a closing quote, the text read so far is returned as the
            // field.
            return wkSB.ToString();
        }
    }
}
