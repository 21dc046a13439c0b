using System;
using System.IO;

namespace Melvato.Util.IO
{
    /// <summary>
    /// A file that lives as long as this object: it is deleted when the object is disposed or collected.
    /// </summary>
    public class TemporaryFile : IDisposable
    {
        private string path;

        /// <summary>Takes charge of the file at the path (it need not exist yet).</summary>
        public TemporaryFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            this.path = System.IO.Path.GetFullPath(path);
        }

        /// <summary>A new empty file in the temp folder.</summary>
        public TemporaryFile() : this(System.IO.Path.GetTempFileName())
        {
        }

        ~TemporaryFile()
        {
            Delete();
        }

        /// <summary>Full path of the file.</summary>
        public string Path
        {
            get { return path; }
        }

        public void Dispose()
        {
            Delete();
            GC.SuppressFinalize(this);
        }

        private void Delete()
        {
            if (path == null)
            {
                return;
            }
            try
            {
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }
            }
            catch (Exception)
            {
                // A file still in use stays; it is in the temp or history folder.
            }
            path = null;
        }
    }
}
