using System;
using System.Collections.Generic;
using System.IO;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzArea
{
    /// <summary>
    /// 復元エリア (ファイル/フォルダ復元の対象フォルダ) の共通処理
    /// </summary>
    public class BzAreaUtil
    {
        /// <summary>復元対象 (マウント) を表す接頭文字</summary>
        public const string PREFIX_MOUNT = "1";
        /// <summary>作業 (復元対象外) を表す接頭文字</summary>
        public const string PREFIX_WORK = "0";

        /// <summary>
        /// Information の PRTFILE に書き出す一覧を作る。復元対象は "1"、作業フォルダは "0" を先頭に付ける。
        /// </summary>
        public List<string> GetExportList(List<string> mntList, List<string> workList)
        {
            List<string> list = new List<string>();
            if (mntList != null)
            {
                foreach (string path in mntList)
                {
                    list.Add(PREFIX_MOUNT + path);
                }
            }
            if (workList != null)
            {
                foreach (string path in workList)
                {
                    list.Add(PREFIX_WORK + path);
                }
            }
            return list;
        }

        /// <summary>
        /// 固定ドライブのルート一覧
        /// </summary>
        public List<string> GetFixedDrives()
        {
            List<string> list = new List<string>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType == DriveType.Fixed)
                {
                    list.Add(drive.RootDirectory.FullName);
                }
            }
            return list;
        }
    }
}
