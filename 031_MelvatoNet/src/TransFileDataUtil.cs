using System;
using System.IO;
using System.Reflection;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
    /// <summary>
    /// メモリ上のバッファから書き出した受信ファイルに、送信元の情報（更新日時、属性、ストリーム）を設定し、
    /// ハッシュの確認を行う。ハッシュは書き出したファイルではなく、受信したバッファの該当範囲から計算する。
    /// </summary>
    internal static class TransFileDataUtil
    {
        /// <summary>
        /// 一括転送の1ファイル分（FilePair）の情報を設定する。
        /// ハッシュが一致しない場合は例外をスローする（呼び出し元でエラーとして記録される）。
        /// </summary>
        /// <param name="fpair">受信したファイルの情報（RemoteFile が書き出し先）</param>
        /// <param name="fileByteData">受信データのバッファ</param>
        /// <param name="offset">バッファ内のこのファイルの先頭位置</param>
        /// <param name="size">このファイルのサイズ</param>
        /// <param name="hopeFlag">SHA1 でハッシュを計算する製品か</param>
        public static void SettingInformationToTargetFile(FilePair fpair, byte[] fileByteData, int offset, int size, bool hopeFlag)
        {
            string targetFile = fpair.RemoteFile;
            SetFileInformation(targetFile, fpair.IsFileDate, fpair.lastWriteTime, fpair.IsAttribute, fpair.fileAttributes,
                fpair.IsFileStream && fpair.HasFileStream() ? fpair.fileStreamDic : null);
            if (fpair.IsCheckedHash)
            {
                CheckHash(fpair.FileHash, fileByteData, offset, size, hopeFlag);
            }
            if (NcLogger.ValidDebug())
            {
                NetUtil.NcDebug(null, MethodBase.GetCurrentMethod(), "#ファイル転送： {0} Date={1},{2}, Attr={3},{4}", targetFile, fpair.IsFileDate, fpair.lastWriteTime, fpair.IsAttribute, fpair.fileAttributes);
            }
        }

        /// <summary>
        /// 単一ファイル転送（TransFileData）の情報を設定する。
        /// 失敗した場合は例外をスローせず、AfterProcessServerSideErrorFlag/Msg に記録する。
        /// </summary>
        /// <param name="tfData">受信したファイルの情報（Put は RemoteFile、Get は LocalFile が書き出し先）</param>
        /// <param name="fileByteData">受信データのバッファ</param>
        /// <param name="offset">バッファ内のファイルの先頭位置</param>
        /// <param name="size">ファイルのサイズ</param>
        /// <param name="hopeFlag">SHA1 でハッシュを計算する製品か</param>
        public static void SettingInformationToTargetFile(TransFileData tfData, byte[] fileByteData, int offset, int size, bool hopeFlag)
        {
            try
            {
                string targetFile = (FileTransDirection.Put == tfData.ftDirection) ? tfData.RemoteFile : tfData.LocalFile;
                if (targetFile.StartsWith("["))
                {
                    targetFile = NcEnvironment.ExpandMacro(targetFile);
                }
                SetFileInformation(targetFile, tfData.IsFileDate, tfData.lastWriteTime, tfData.IsAttribute, tfData.fileAttributes,
                    tfData.IsFileStream && tfData.HasFileStream() ? tfData.fileStreamDic : null);
                if (tfData.IsCheckedHash)
                {
                    CheckHash(tfData.FileHashString, fileByteData, offset, size, hopeFlag);
                }
                if (NcLogger.ValidDebug())
                {
                    NetUtil.NcDebug(null, MethodBase.GetCurrentMethod(), "#ファイル転送： {0} Date={1},{2}, Attr={3},{4}", targetFile, tfData.IsFileDate, tfData.lastWriteTime, tfData.IsAttribute, tfData.fileAttributes);
                }
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                tfData.AfterProcessServerSideErrorFlag = true;
                tfData.AfterProcessServerSideErrorMsg = e.Message;
            }
        }

        private static void SetFileInformation(string targetFile, bool isFileDate, long lastWriteTime, bool isAttribute, long fileAttributes,
            System.Collections.Generic.Dictionary<string, byte[]> streams)
        {
            FileInfo fi = new FileInfo(targetFile);
            if (isFileDate)
            {
                fi.LastWriteTimeUtc = DateTime.FromFileTimeUtc(lastWriteTime);
            }
            if (isAttribute)
            {
                fi.Attributes = (FileAttributes)fileAttributes;
            }
            if (streams != null)
            {
                foreach (string key in streams.Keys)
                {
                    NtfsStreamInfo.Write(targetFile, key, streams[key]);
                }
            }
        }

        private static void CheckHash(string expected, byte[] fileByteData, int offset, int size, bool hopeFlag)
        {
            string hashStr = hopeFlag
                ? FileUtil.GetSHA1HashString64(fileByteData, offset, size)
                : FileUtil.GetHashString64(fileByteData, offset, size);
            if (expected == null)
            {
                throw new ArgumentNullException(NcMessage.GetMessage("NNW-1050"));
            }
            if (expected.CompareTo(hashStr) != 0)
            {
                throw new ArgumentException(NcMessage.GetMessage("NNW-1051"));
            }
        }
    }
}
