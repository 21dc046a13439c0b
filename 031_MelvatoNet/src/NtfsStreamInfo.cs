using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Melvato.Net
{
    /// <summary>
    /// NTFS の代替データストリーム（ファイル名:ストリーム名）の列挙・読み込み・書き込み。
    /// ファイル転送で IsFileStream が指定された場合に、ファイル本体とは別にストリームを転送するために使う。
    /// </summary>
    internal class NtfsStreamInfo
    {
        private const int ERROR_HANDLE_EOF = 38;
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FILE_SHARE_READ = 0x00000001;
        private const uint OPEN_EXISTING = 3;
        private const uint CREATE_ALWAYS = 2;

        /// <summary>既定のデータストリーム（ファイル本体）の名前</summary>
        private const string DEFAULT_STREAM_NAME = "::$DATA";

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WIN32_FIND_STREAM_DATA
        {
            public long StreamSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 296)]
            public string cStreamName;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr FindFirstStreamW(string lpFileName, int InfoLevel, out WIN32_FIND_STREAM_DATA lpFindStreamData, uint dwFlags);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FindNextStreamW(IntPtr hFindStream, out WIN32_FIND_STREAM_DATA lpFindStreamData);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FindClose(IntPtr hFindFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFileW(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        private readonly string filePath;

        /// <summary>
        /// 指定ファイルのストリーム情報を扱う
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        public NtfsStreamInfo(string path)
        {
            filePath = path;
        }

        /// <summary>
        /// ファイル本体以外のストリームを列挙する
        /// </summary>
        /// <returns>ストリームの一覧（名前は「:名前:$DATA」の形）</returns>
        public List<Win32StreamInfo> Parse()
        {
            List<Win32StreamInfo> list = new List<Win32StreamInfo>();
            WIN32_FIND_STREAM_DATA data;
            IntPtr handle = FindFirstStreamW(filePath, 0, out data, 0);
            if (handle == new IntPtr(-1))
            {
                int err = Marshal.GetLastWin32Error();
                if (err == ERROR_HANDLE_EOF)
                {
                    return list;
                }
                throw new Win32Exception(err);
            }
            try
            {
                do
                {
                    if (!DEFAULT_STREAM_NAME.Equals(data.cStreamName, StringComparison.OrdinalIgnoreCase))
                    {
                        list.Add(new Win32StreamInfo(data.cStreamName, data.StreamSize));
                    }
                } while (FindNextStreamW(handle, out data));
                int err = Marshal.GetLastWin32Error();
                if (err != ERROR_HANDLE_EOF)
                {
                    throw new Win32Exception(err);
                }
            }
            finally
            {
                FindClose(handle);
            }
            return list;
        }

        /// <summary>
        /// ストリームの内容を読み込む
        /// </summary>
        /// <param name="streamName">Parse が返したストリーム名</param>
        public byte[] Read(string streamName)
        {
            using (SafeFileHandle h = Open(filePath + streamName, GENERIC_READ, OPEN_EXISTING))
            using (FileStream fs = new FileStream(h, FileAccess.Read))
            using (MemoryStream ms = new MemoryStream())
            {
                fs.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// ストリームに内容を書き込む（既存のストリームは置き換える）
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        /// <param name="streamName">ストリーム名（Parse が返した形）</param>
        /// <param name="data">内容</param>
        public static void Write(string path, string streamName, byte[] data)
        {
            using (SafeFileHandle h = Open(path + streamName, GENERIC_WRITE, CREATE_ALWAYS))
            using (FileStream fs = new FileStream(h, FileAccess.Write))
            {
                fs.Write(data, 0, data.Length);
            }
        }

        private static SafeFileHandle Open(string name, uint access, uint disposition)
        {
            SafeFileHandle h = CreateFileW(name, access, FILE_SHARE_READ, IntPtr.Zero, disposition, 0, IntPtr.Zero);
            if (h.IsInvalid)
            {
                int err = Marshal.GetLastWin32Error();
                h.Dispose();
                throw new Win32Exception(err);
            }
            return h;
        }
    }
}
