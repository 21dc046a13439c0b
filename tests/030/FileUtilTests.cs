using System;
using System.IO;
using Melvato.Util;
using Melvato.Util.Date;
using Melvato.Util.Filter;
using Melvato.Util.IO;
using Xunit;

namespace Melvato.Util.Tests
{
    public class FileUtilTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "fu-" + Guid.NewGuid().ToString("N"));

        public FileUtilTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void JoinPathNameLeavesOneSeparator()
        {
            string s = FileUtil.PathSeparatorString;
            Assert.Equal("a" + s + "b", FileUtil.JoinPathName("a", "b"));
            Assert.Equal("a" + s + "b", FileUtil.JoinPathName("a" + s, s + "b"));
            Assert.Equal("." + s + "b" + s + "c", FileUtil.JoinPathName(null, "b", "c"));
        }

        [Fact]
        public void CopyDirectoryCopiesTheTreeAndCountsFiles()
        {
            string src = Path.Combine(dir, "src");
            Directory.CreateDirectory(Path.Combine(src, "sub", "empty"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "a");
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "b");

            string dst = Path.Combine(dir, "dst");
            Assert.Equal(2, FileUtil.CopyDirectory(src, dst));
            Assert.True(FileUtil.ExistFile(Path.Combine(dst, "sub", "b.txt")));
            Assert.True(FileUtil.ExistDirectory(Path.Combine(dst, "sub", "empty")));

            FileUtil.DeleteFile(Path.Combine(dst, "a.txt"));
            Assert.False(FileUtil.ExistFile(Path.Combine(dst, "a.txt")));
            Assert.Throws<NcFileOperationException>(() => FileUtil.CopyDirectory(Path.Combine(dir, "none"), dst));
        }

        [Fact]
        public void OldLogFilesAreSelectedByNameAndTime()
        {
            string old = Path.Combine(dir, "BzAgent-001.log");
            string recent = Path.Combine(dir, "BzAgent.log");
            string other = Path.Combine(dir, "other.txt");
            foreach (string f in new[] { old, recent, other })
            {
                File.WriteAllText(f, "x");
            }
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-10));
            File.SetLastWriteTime(other, DateTime.Now.AddDays(-10));

            FileFilter filter = new FileNameFilter("*bzagent*.log")
                .And(new FileTimeFilter(FileTimeComparison.LastWriteTime, null, DateTime.Now.Add(-5, DateTimeField.Day)));
            FileInfo[] found = new DirectoryInfo(dir).GetFiles(filter);

            Assert.Single(found);
            Assert.Equal("BzAgent-001.log", found[0].Name);
        }

        [Fact]
        public void KeyLessEncryptWriterIsReadBackByKeyLessDecryptReader()
        {
            string path = Path.Combine(dir, "enc.dat");
            byte[] data = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            using (BinaryWriter writer = FileUtil.CreateEncryptBinaryWriter(new FileStream(path, FileMode.Create)))
            {
                writer.Write(data);
            }
            using (BinaryReader reader = FileUtil.CreateDecryptBinaryReader(new FileStream(path, FileMode.Open)))
            {
                Assert.Equal(data, reader.ReadBytes(data.Length));
            }
        }

        [Fact]
        public void WritableDirectoryIsReportedWritable()
        {
            Assert.True(FileUtil.CanWriteFile(dir));
            Assert.Empty(Directory.GetFiles(dir));
        }

        [Fact]
        public void ImageLoadedFromAFileLeavesTheFileFree()
        {
            string path = Path.Combine(dir, "a.png");
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(2, 3))
            {
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            using (System.Drawing.Image img = ImageUtil.GetImageFromFile(path))
            {
                File.WriteAllBytes(path, new byte[] { 0 });
                Assert.Equal(3, img.Height);
            }
        }
    }
}
