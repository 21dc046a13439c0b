using System;
using System.IO;

namespace Melvato.BzProduct.Functional.AgentController.Behaviour
{
    /// <summary>
    /// 一時ファイル。保持している間だけ存在し、Dispose またはファイナライズで削除される。
    /// </summary>
    public sealed class TemporaryFile : IDisposable
    {
        private string path;

        /// <summary>
        /// 指定したパスを一時ファイルとして保持する (ファイルは作成しない)。
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        public TemporaryFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            this.path = path;
        }

        ~TemporaryFile()
        {
            Delete();
        }

        /// <summary>ファイルのパス</summary>
        public string Path
        {
            get { return this.path; }
        }

        public void Dispose()
        {
            Delete();
            GC.SuppressFinalize(this);
        }

        private void Delete()
        {
            try
            {
                if (this.path != null && File.Exists(this.path))
                {
                    File.Delete(this.path);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            this.path = null;
        }
    }
}
