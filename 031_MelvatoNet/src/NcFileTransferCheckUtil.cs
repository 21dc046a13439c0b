/*
 * Decides whether a path named in a file transfer request lies under a location that policy
 * permits. ValidPath loads the permitted list once from the PermitPath policy value and rejects
 * any path with a parent-directory segment. Otherwise it lets StartWithPermitPath rewrite a path
 * that does not begin with '[' into its bracketed macro form and compare the macro name with the
 * list. Rewrites found through NcEnvironment.GetShrinkMacroData are cached in static state that
 * all callers share under a lock.
 */
using System.Collections.Generic;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
    /// <summary>
    /// ファイル転送チェックデータクラス
    /// </summary>
    public static class NcFileTransferCheckUtil
    {

        #region FileTransfer

        /// <summary>
        /// Null until the first ValidPath call. Afterwards an empty list means that no PermitPath
        /// was configured.
        /// </summary>
        private static List<string> accessiblePathList = null;

        private static object accessiblePathListLockObj = new object();

        /// <summary>
        /// The closing bracket ends the macro name, so the first token after splitting on it is the
        /// part compared with the permitted list.
        /// </summary>
        private static char[] DELIMITER = new char[] { ']' };

        #region getShrinkMacroDataキャッシュ

        /// <summary>
        /// getShrinkMacroDataのキャッシュ用オブジェクト
        /// </summary>
        private static object lockObj = new object();

        /// <summary>
        /// getShrinkMacroDataのキャッシュ用Dic
        /// </summary>
        private static SortedDictionary<string, string> shirinkMacroCacheDic = new SortedDictionary<string, string>();

        /// <summary>
        /// getShrinkMacroDataのキャッシュ用のキーリスト
        /// </summary>
        private static List<string> shirinkMacroCacheDicKeyList = new List<string>();

        #endregion

        /// <summary>
        /// 指定されたパスがルール上操作できるか
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>操作できる場合はtrue</returns>
        internal static bool ValidPath(string path)
        {
            NcLogger.Trace(null, "NcFileTransferCheckUtil.ValidPath start targetPath={0}", path);

            //ファイル転送操作の許可パスリストを遅延初期化する
            if (accessiblePathList == null)
            {
                lock (accessiblePathListLockObj)
                {
                    // Checked again inside the lock so that concurrent first callers load the list
                    // only once.
                    if (accessiblePathList == null)
                    {
                        string strPermitPath = NcPolicy.GetValue("/Communication/Advanced/FileTransfer/PermitPath");
                        if (!string.IsNullOrEmpty(strPermitPath))
                        {
                            NcLogger.Information(null, "permitPath={0}", strPermitPath);
                            accessiblePathList = CsvUtil.CsvToList(strPermitPath);
                        }
                        else
                        {
                            accessiblePathList = new List<string>();
                        }
                    }
                }
            }

            // With no permitted paths configured, every path is allowed, including ones with '..'
            // segments.
            if (accessiblePathList.Count == 0)
            {
                return true;
            }

            // The parent-segment test runs before the macro check, so "[X]\..\y" fails even when X
            // is permitted.
            bool ret = !HasParentSegment(path) && StartWithPermitPath(path);

            if (!ret)
            {
                NcLogger.Error(null, "{0}はファイル転送で許可されていないパスです。", path);
            }
            else
            {
                NcLogger.Trace(null, "{0}はファイル転送で許可されているパスです。", path);
            }

            return ret;
        }

        /// <summary>
        /// パスに親ディレクトリを指す要素（..）が含まれるか
        /// </summary>
        private static bool HasParentSegment(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            // The path is split on both separators and each segment is trimmed, so "a\ .. /b" and
            // "a/.../b" count as parent segments. A single "." has length 1 and does not.
            foreach (string segment in path.Split('\\', '/'))
            {
                string s = segment.Trim();
                if (s.Length >= 2 && s.Trim('.').Length == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool StartWithPermitPath(string path)
        {
            string targetPath = path;

            if (!targetPath.StartsWith("["))
            {
                string key = null;
                string val = null;
                bool hitFlag = false;

                // キャッシュの最後尾から厳密比較をして、ヒットしたらbreak→効率化
                lock (lockObj)
                {
                    // Walks the cache newest-first. The dictionary is sorted while
                    // shirinkMacroCacheDicKeyList keeps insertion order, so the indexes come from
                    // the list. The first cached key that prefixes the path wins, and Replace
                    // swaps every occurrence of it for its value.
                    for (int i = shirinkMacroCacheDic.Count - 1; i >= 0; i--)
                    {
                        key = shirinkMacroCacheDicKeyList[i];
                        val = shirinkMacroCacheDic[key];

                        if (path.StartsWith(key))
                        {
                            targetPath = path.Replace(key, val);
                            hitFlag = true;
                            break;
                        }
                    }
                }
                if (!hitFlag)
                {
                    // On a cache miss the environment lookup supplies the key and its replacement.
                    // When either is empty, the path is kept unchanged.
                    NcEnvironment.GetShrinkMacroData(targetPath, out key, out val);
                    if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(val))
                    {
                        targetPath = targetPath.Replace(key, val);
                    }
                }

                lock (lockObj)
                {
                    // Only keys not yet in the dictionary are added, and they go into both
                    // collections together, so the key list and the dictionary keep the same
                    // length and index alike.
                    if (!string.IsNullOrEmpty(key) && !shirinkMacroCacheDic.ContainsKey(key))
                    {
                        shirinkMacroCacheDic.Add(key, val);
                        shirinkMacroCacheDicKeyList.Add(key);
                    }
                }
            }

            if (targetPath.StartsWith("["))
            {
                NcLogger.Debug(null, "targetPath.StartsWith([");
                // Drops the leading '[' so that, for example, "[ManagePath]\SecResource\a" splits
                // into "ManagePath" as its first token.
                targetPath = targetPath.Substring(1, targetPath.Length - 1);
            }
            NcLogger.Debug(null, "targetPath={0}", targetPath);

            string[] targetPathTokenArray = targetPath.Split(DELIMITER);

            NcLogger.Debug(null, "targetPathTokenArray.Length={0}", targetPathTokenArray.Length);


            if (targetPathTokenArray.Length > 0)
            {
                NcLogger.Debug(null, "{0}のマクロ文字列がポリシーで許可されているか判定を実施", targetPathTokenArray[0]);
                // The match is an exact, case-sensitive comparison of the macro name with a list
                // entry. Text after the closing bracket is not checked.
                return accessiblePathList.Contains(targetPathTokenArray[0]);
            }

            return false;
        }

        #endregion

    }
}
