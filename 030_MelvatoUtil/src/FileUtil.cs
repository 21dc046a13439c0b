using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Security.Cryptography;
using Melvato.Util.Security;

namespace Melvato.Util {
    /// <summary>
    /// Utility class related to file operation
    /// </summary>
    public static class FileUtil {

        /// <summary>It's an object that splits the delimiter between directories. ToString()'s version</summary>
        private static String pathSeparatorString;

        /// <summary>
        /// Hashes the file path name.
        /// </summary>
        /// <param name="fn">file path name</param>
        /// <returns>hash </returns>
        public static string MakeFileNameHash(string fn) {
            return StringUtil.GetHashHexNumber(fn);
        }

        /// <summary>
        /// Gets the new-line character string.
        /// </summary>
        /// <returns>New-line character</returns>
        public static string NewLine {
            get {
                return Environment.NewLine;
            }
        }

        /// <summary>
        /// Get the directory path's delimiter.
        /// </summary>
        /// <returns>directory path delimiter</returns>
        public static char PathSeparator {
            get {
                return Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Gets the directory path's delimiter (string).
        /// </summary>
        /// <returns>directory path delimiter</returns>
        public static string PathSeparatorString {
            get {
                // The string is built on first use and cached. A race between threads can only
                // store the same value twice.
                if(pathSeparatorString == null) {
                    pathSeparatorString = FileUtil.PathSeparator.ToString();
                }
                return pathSeparatorString;
            }
        }

        /// <summary>
        /// Converts the file delimiter of the specified character string into a UNIX delimiter ("/") and returns it. The conversion conditional expression of the delimiter is as follows.
        /// </summary>
        /// <remarks>
        /// If the file has the delimiter's specifications ("\"), it will be mapped to ("/").
        /// Other cases are not converted and are returned as they are.
        /// </remarks>
        /// <param name="path">Directory or file path</param>
        /// <returns>Directory or file path. The file delimiters are UNIX ("/") specifications.</returns>
        public static string FixUnixPath(string path) {
            // Null input is returned as it is, and every '\' in other input becomes '/'.
            if (StringUtil.IsNull(path)) {
                return path;
            } else if (path.Contains("\\")) {
                return path.Replace('\\', '/');
            }
            return path;
        }

        /// <summary>
        /// Blanks in path.Compares whether the first character string section matches the second character string section, ignoring the presence or absence of the last delimiter or the case of the string.
        /// </summary>
        /// <remarks>
        /// This method treats only '\'\'' as a delimiter.Therefore, unintentional behavior occurs in environments where '/' or '\' mixed delimiters are mixed.
        /// </remarks>
        /// <param name="path">character string</param>
        /// <param name="spath">Compare character string's first part</param>
        /// <returns>If the same, true.Otherwise, false.</returns>
        public static bool StartWithPath(string path, string spath) {
            // A separator is appended to both strings before the prefix test so that a
            // whole-segment match is required. For example, "C:\ab" does not start with "C:\a",
            // because "C:\ab\" does not start with "C:\a\".
            if (!spath.EndsWith(PathSeparatorString)) {
                spath += PathSeparatorString;
            }
            if (!path.EndsWith(PathSeparatorString)) {
                path += PathSeparatorString;
            }
            return path.StartsWith(spath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Compare file names while ignoring case.
        /// </summary>
        /// <param name='f1'>File name.</param>
        /// <param name='f2'>File name.</param>
        public static bool CompareFileName(string f1, string f2) {
            return string.Compare(f1, f2, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Compare drive names while ignoring case.
        /// </summary>
        /// <param name='f1'>Path name.</param>
        /// <param name='f2'>Path name.</param>
        public static bool CompareDriveName(string f1, string f2) {
            // Index 1 is compared first, then index 0, both in upper case, so "c:\a" and "C:\b"
            // are equal. Both strings need at least two characters, or the indexer throws.
            char i1 = char.ToUpper(f1[1]);
            char i2 = char.ToUpper(f2[1]);
            if (i1 != i2) {
                return false;
            }
            char j1= char.ToUpper(f1[0]);
            char j2 = char.ToUpper(f2[0]);
            return j1 == j2;
        }

        /// <summary>
        /// Compare path name (AAA:\XXX vs AAA:\XXX) while ignoring the case of the drive name.
        /// </summary>
        /// <param name='f1'>Path name.</param>
        /// <param name='f2'>Path name.</param>
        public static bool ComparePathName(string f1, string f2) {
            // The split is on ':' and '\', and empty entries are dropped, so "C:\a\\b\" and
            // "c:\A\b" both give {C, a, b} and compare as equal. A '/' is not a separator here.
            string[] d1 = f1.Split(new char[] { ':', '\\' }, StringSplitOptions.RemoveEmptyEntries); ;
            string[] d2 = f2.Split(new char[] { ':', '\\' }, StringSplitOptions.RemoveEmptyEntries); ;

            if (d1.Length != d2.Length) {
                return false;
            }
            for (int i = 0; i < d1.Length; i++) {
                if (!CompareFileName(d1[i], d2[i])) {
                    return false ;
                }
            }
            return true;
        }

        /// <summary>
        /// Replace the character column part of the string srcPath in the character string targetPath with the character string dstPath.
        /// </summary>
        /// <param name='targetPath'>Target character string.</param>
        /// <param name='srcPath'>Target character string to replace.</param>
        /// <param name='dstPath'>Destination character string.</param>
        public static string ReplaceDirectoryPath(string targetPath, string srcPath, string dstPath) {
            // A '\' is appended to both so that only whole directory names are replaced. Every
            // occurrence in targetPath is replaced, not only a leading one.
            if (!srcPath.EndsWith("\\")) {
                srcPath += "\\";
            }
            if (!dstPath.EndsWith("\\")) {
                dstPath += "\\";
            }
            return targetPath.Replace(srcPath, dstPath);
        }

        /// <summary>
        /// Check the writing authority of the specified directory path or file path.
        /// </summary>
        /// <remarks>
        /// <para>
        /// It is possible to write a directory or file specified by path as True.
        /// </para>
        /// <para>
        /// If the specified below occurs, it will return False.
        /// </para>
        /// <para>
        /// * There are no writing privileges on the directory or file specified by path.
        /// </para>
        /// <para>
        /// * There are no directories or files specified by path.
        /// </para>
        /// </remarks>
        /// <param name="path">Directory path or file path</param>
        /// <returns>
        /// If you can write to the specified path, it will return true.
        /// Otherwise false.
        /// </returns>
        public static bool CanWriteFile(string path) {
            try {
                //////////////////////////////
                // Exists directory.
                //////////////////////////////
                if (!FileUtil.ExistDirectory(FileUtil.GetParentDirectoryOfFilePath(path))) {
                    return false;
                }

                //////////////////////////////
                // Is exists file?
                //////////////////////////////
                if (FileUtil.ExistDirectory(path)) {
                    // A directory is tested by creating and then deleting a new file inside it.
                    path = FileUtil.JoinPathName(path, Path.GetRandomFileName());
                } else if (FileUtil.ExistFile(path)) {
                    // An existing file is opened for writing and closed at once, without any
                    // write, so the contents of the real file are not touched.
                    new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite).Dispose();
                    return true;
                }

                //////////////////////////////
                // Write to file.
                //////////////////////////////
                FileInfo f = new FileInfo(path);
                // Opening the file for append creates it when it does not exist. Disposing the
                // writer releases the handle before the delete, because the delete could fail
                // while the file is still open.
                StreamWriter sw = f.AppendText();
                sw.Dispose();
                f.Delete();
                return true;

            } catch (UnauthorizedAccessException e) {
                return false;
            } catch (System.Security.SecurityException e) {
                return false;
            } catch (IOException e) {
                return false;
            }
        }

        /// <summary>
        /// Check if a directory or file exists.
        /// </summary>
        /// <param name='path'>Directory path or file path.</param>
        public static bool Exists(string path) {
            return File.Exists(path) || Directory.Exists(path);
        }

        /// <summary>
        /// Check if a directory exists.
        /// </summary>
        /// <param name='path'>Directory path or file path.</param>
        public static bool ExistDirectory(String path) {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Check if a file exists.
        /// </summary>
        /// <param name='path'>Directory path or file path.</param>
        public static bool ExistFile(String path) {
            return File.Exists(path);
        }

        /// <summary>
        /// Do the files exist in the specified directory?
        /// </summary>
        /// <param name='directoryPath'>Directory path.</param>
        public static bool ExistFilesInDirectory(String directoryPath) {
            DirectoryInfo di = new DirectoryInfo(directoryPath);
            FileInfo[] fs = di.GetFiles();
            // GetFiles throws when the directory is missing, so this method never returns false
            // for a missing path.
            if(fs == null || fs.Length == 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Do the subfolders exist in the specified directory?
        /// </summary>
        /// <param name='directoryPath'>Directory path.</param>
        public static bool ExistSubFoldersInDirectory(String directoryPath) {
            DirectoryInfo di = new DirectoryInfo(directoryPath);
            DirectoryInfo[] ds = di.GetDirectories();
            if (ds == null || ds.Length == 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Files and directories exist in the specified directory.
        /// </summary>
        /// <param name='directoryPath'>Directory path.</param>
        public static bool ExistSubObjectInDirectory(String directoryPath) {
            // Both listings always run, even when the first already found files.
            bool result1 = ExistFilesInDirectory(directoryPath);
            bool result2 = ExistSubFoldersInDirectory(directoryPath);
            if(result1 || result2) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the the current directory.
        /// </summary>
        public static string GetCurrentDirectory() {
            return System.Environment.CurrentDirectory;
        }

        /// <summary>
        /// Gets the directory of the parent of the specified file.
        /// </summary>
        /// <param name='file'>file</param>
        public static string GetParentDirectoryOfFilePath(string file) {
            FileInfo fi = new FileInfo(file);
            return fi.DirectoryName;
        }

        /// <summary>
        /// Gets the size of the file.
        /// </summary>
        /// <param name='file'>file path</param>
        public static long GetFileSize(string file) {
            try {
                FileInfo fi = new FileInfo(file);
                // Length throws FileNotFoundException for a missing file, which is wrapped here. A
                // path to a directory also ends in that branch.
                return fi.Length;
            } catch (FileNotFoundException e) {
                throw new NcFileOperationException(string.Format("The specified file does not exist. File name={0}", file), e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }

        /// <summary>
        /// Write through open the specified string as the writing file path in FileStream.
        /// Write-through opens don't bother Windows file cache.
        /// </summary>
        /// <param name='file'>file path</param>
        /// <param name='bufferSize'>buffer size</param>
        public static FileStream OpenWriteFileStreamWithWriteThrough(string file, int bufferSize) {
            try {
                // FileMode.Create truncates an existing file. Other processes may read while it is
                // open but may not write. WriteThrough sends each write through to the disk
                // without waiting in the cache.
                return new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.Read, bufferSize, FileOptions.WriteThrough);
            } catch (ArgumentException e) {
                throw new NcFileOperationException(string.Format("The specified path does not exist. File name={0}", file), e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (FileNotFoundException e) {
                throw new NcFileOperationException("The specified file does not exist. ", e);
            } catch (System.Security.SecurityException e) {
                throw new NcFileOperationException("The calling party does not have required access authentication. ", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }

        /// <summary>
        /// Write through open the specified string as the writing file path in FileStream.
        /// Write-through opens don't bother Windows file cache.
        /// </summary>
        /// <param name='file'>file path</param>
        public static FileStream OpenWriteFileStreamWithWriteThrough(string file) {
            return FileUtil.OpenWriteFileStreamWithWriteThrough(file, 1024);
        }

        /// <summary>
        /// In order to acquire the handle of the write file, open the specified string as the FileStream.
        /// </summary>
        /// <param name='file'>file path</param>
        /// <param name='bufferSize'>buffer size</param>
        public static FileStream OpenWriteFileStream(string file, int bufferSize) {
            try {
                // This is the same open as the write-through version but uses the normal OS cache.
                // An existing file is truncated.
                return new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.Read, bufferSize);
            } catch (ArgumentException e) {
                throw new NcFileOperationException(string.Format("The specified path does not exist. File name={0}", file), e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (FileNotFoundException e) {
                throw new NcFileOperationException("The specified file does not exist. ", e);
            } catch (System.Security.SecurityException e) {
                throw new NcFileOperationException("The calling party does not have required access authentication. ", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }

        /// <summary>
        /// In order to acquire the handle of the write file, open the specified string as the FileStream.
        /// </summary>
        /// <param name='file'>file path</param>
        public static FileStream OpenWriteFileStream(string file) {
            return FileUtil.OpenWriteFileStream(file, 1024);
        }

        /// <summary>
        /// Open the specified string as the FileStream for reading the file path and acquiring the file handle.
        /// </summary>
        /// <param name='file'>file path</param>
        public static FileStream OpenReadFileStream(string file) {
            return OpenReadFileStream(file, false, FileShare.Read, 1024);
        }

        /// <summary>
        /// Reads the specified string as the read file path, gets the file handle and opens it as a FileStream.
        /// </summary>
        /// <param name='file'>file path</param>
        /// <param name='bufferSize'>buffer size</param>
        public static FileStream OpenReadFileStream(string file, int bufferSize) {
            return OpenReadFileStream(file, false, FileShare.Read, bufferSize);
        }

        /// <summary>
        /// Reads the specified string as the read file path, gets the file handle and opens it as a FileStream.
        /// </summary>
        /// <param name='file'>file path</param>
        public static FileStream OpenAsyncReadFileStream(string file) {
            // The async flag stays false here, so this returns an ordinary synchronous stream.
            return OpenReadFileStream(file, false, FileShare.Read, 1024);
        }

        /// <summary>
        /// In order to acquire the handle of the read file, open the specified string as the FileStream.
        /// </summary>
        /// <param name='file'>file path</param>
        /// <param name='forceOpen'>If it fails to open it as a read-only file, it should open the file with a read/write share authority and forcibly take the file handle.</param>
        /// <param name='bufferSize'>buffer size</param>
        public static FileStream OpenReadFileStream(string file, bool forceOpen, int bufferSize) {
            return OpenReadFileStream(file, forceOpen, FileShare.Read, bufferSize);
        }

        /// <summary>
        /// In order to acquire the handle of the read file, open the specified string as the FileStream.
        /// </summary>
        /// <param name='file'>file path</param>
        /// <param name='forceOpen'>If it fails to open it as a read-only file, it should open the file with a read/write share authority and forcibly take the file handle.</param>
        /// <param name='share'>sharing authority</param>
        /// <param name='bufferSize'>buffer size</param>
        private static FileStream OpenReadFileStream(string file, bool forceOpen, FileShare share, int bufferSize) {
            return OpenReadFileStream(file, forceOpen, share, false, bufferSize);
        }

        /// <summary>
        /// In order to acquire the handle of the read file, open the specified string as the FileStream.
        /// </summary>
        /// <param name='file'>file path</param>
        /// <param name='forceOpen'>If it fails to open it as a read-only file, it should open the file with a read/write share authority and forcibly take the file handle.</param>
        /// <param name='share'>sharing authority</param>
        /// <param name='async'>Asynchronous readness flag </param>
        /// <param name='bufferSize'>buffer size</param>
        private static FileStream OpenReadFileStream(string file, bool forceOpen, FileShare share, bool async, int bufferSize) {
            try {
                // The more specific IO exceptions are caught above this point, so only a general
                // IOException reaches the forceOpen retry.
                return new FileStream(file, FileMode.Open, FileAccess.Read, share, bufferSize, async);
            } catch (ArgumentException e) {
                throw new NcFileOperationException(string.Format("The specified path does not exist. path={0}", file), e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (FileNotFoundException e) {
                throw new NcFileOperationException(string.Format("The specified file does not exist. File name={0}", file), e);
            } catch (System.Security.SecurityException e) {
                throw new NcFileOperationException("The calling party does not have required access authentication. ", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                // With forceOpen set, a plain IOException (typically a sharing conflict) is
                // retried once with FileShare.ReadWrite and forceOpen false. The second attempt
                // therefore cannot loop, and its own failure is wrapped and thrown.
                if (forceOpen) {
                    return OpenReadFileStream(file, false, FileShare.ReadWrite, async, bufferSize);
                } else {
                    throw new NcFileOperationException("An error occurred during file operation. ", e);
                }
            }
        }

        /// <summary>
        /// Returns the file name that is the target of a string specified as the file path excluding the parent directory path and file extension.
        /// </summary>
        /// <param name='file'>file path.</param>
        public static string GetFileNameWithoutExtension(string file) {
            if (file == null) {
                return string.Empty;
            }
            // The directory part is stripped first. A null path gives an empty string, not null.
            file = Path.GetFileName(file);
            return Path.GetFileNameWithoutExtension(file);
        }

        /// <summary>
        /// Returns the extension of the file, which is the target of the string specified as the file path.
        /// </summary>
        /// <param name='file'>file path</param>
        /// <returns>extension</returns>
        public static string GetExtension(string file) {
            // Null gives an empty string. A name without a dot also gives an empty string.
            if (file == null) {
                return string.Empty;
            }
            return Path.GetExtension(file);
        }

        /// <summary>
        /// Combine the pathname of the directory and file.
        /// </summary>
        /// <param name='parent'>Parent directory.</param>
        /// <param name='current'>File or child directory.</param>
        public static string JoinPathName(string parent, string current) {
            string s = FileUtil.PathSeparatorString;
            if (parent == null) {
                parent = ".";
            }
            if (current == null) {
                current = string.Empty;
            }
            // Equal parent and current drop current, so JoinPathName("a", "a") gives "a" +
            // separator. A null parent becomes "." and a null current becomes empty.
            if (parent == current) {
                current = string.Empty;
            }

            // At most one separator is removed at the join. For example, "a\" + "\b" gives "a\b",
            // "a" + "b" gives "a\b", but "a\" + "\\b" keeps one extra separator.
            if (parent.EndsWith(s) && current.StartsWith(s)) {
                return parent + current.Substring(1);
            } else if (parent.EndsWith(s) && !current.StartsWith(s)) {
                return parent + current;
            } else if (!parent.EndsWith(s) && current.StartsWith(s)) {
                return parent + current;
            } else {
                return parent + s + current;
            }
        }

        /// <summary>
        /// Combine the pathname of the directory and file.
        /// </summary>
        /// <param name='parent'>Parent directory.</param>
        /// <param name='current'>File or child directory.</param>
        /// <param name='sub'>File or child directory.</param>
        public static string JoinPathName(string parent, string current, string sub) {
            // Joined left to right, so the separator rules apply at each boundary in turn.
            string s = FileUtil.JoinPathName(parent, current);
            return FileUtil.JoinPathName(s, sub);
        }

        /// <summary>
        /// Moves the file.
        /// </summary>
        /// <param name='srcPath'>source file path</param>
        /// <param name='dstPath'>target file path</param>
        public static void MoveFile(string srcPath, string dstPath) {
            try {
                File.Move(srcPath, dstPath);
            } catch (ArgumentException e) {
                throw new NcFileOperationException(string.Format("The specified file does not exist. Source={0} destination={1}", srcPath, dstPath), e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (FileNotFoundException e) {
                throw new NcFileOperationException("The specified file does not exist. ", e);
            } catch (System.Security.SecurityException e) {
                throw new NcFileOperationException("he calling party does not have required access authentication. ", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }

        /// <summary>
        /// Moves the directory.
        /// </summary>
        /// <param name='srcPath'>source file path</param>
        /// <param name='dstPath'>target file path</param>
        public static void MoveDirectory(string srcPath, string dstPath) {
            if (srcPath == null || srcPath.Length <= 0) {
                throw new System.ArgumentNullException("The source's directory path is not specified.");
            }
            if (dstPath == null || dstPath.Length <= 0) {
                throw new System.ArgumentNullException("The destination's directory path is not specified.");
            }
            try {
                // An ArgumentException from GetPathRoot is caught below and reported as a wrapped
                // file operation error.
                string s1 = Path.GetPathRoot(srcPath);
                string d2 = Path.GetPathRoot(dstPath);

                // When both paths have the same root, Directory.Move is used. A move across roots
                // is done as a recursive copy followed by a recursive delete, so a failure part
                // way can leave a partial copy at the destination, with the source still present.
                if (FileUtil.CompareFileName(s1, d2)) {
                    Directory.Move(srcPath, dstPath);
                } else {
                    FileUtil.CopyDirectory(srcPath, dstPath);
                    FileUtil.DeleteDirectory(srcPath);
                }
            } catch (ArgumentException e) {
                throw new NcFileOperationException(string.Format("The specified file does not exist. Source={0} destination={1}", srcPath, dstPath), e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (FileNotFoundException e) {
                throw new NcFileOperationException(string.Format("The specified file does not exist. Source={0} destination={1}", srcPath, dstPath), e);
            } catch (System.Security.SecurityException e) {
                throw new NcFileOperationException("The calling party does not have required access authentication.", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }

        /// <summary>
        /// System and Hidden Set a specified attribute to a specified file.
        /// </summary>
        /// <param name='srcPath'>source file path</param>
        public static void SetAttributeOfSystemAndHidden(string srcPath) {
            FileAttributes attributes = File.GetAttributes(srcPath);
            // The existing attributes are kept, and System and Hidden are added to them.
            File.SetAttributes(srcPath, attributes | FileAttributes.System | FileAttributes.Hidden);
        }

        /// <summary>
        /// Copy the file.
        /// </summary>
        /// <param name='srcPath'>source file path</param>
        /// <param name='dstPath'>target file path</param>
        public static void CopyFile(string srcPath, string dstPath) {
            try {
                File.Copy(srcPath, dstPath, true);
            } catch (ArgumentException e) {
                throw new NcFileOperationException(string.Format("The specified path is invalid. Source={0} destination={1}", srcPath, dstPath), e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (FileNotFoundException e) {
                throw new NcFileOperationException(string.Format("The specified file does not exist. Source={0} destination={1}", srcPath, dstPath), e);
            } catch (System.Security.SecurityException e) {
                throw new NcFileOperationException("The calling party does not have required access authentication. ", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid.", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }

        /// <summary>
        /// Create the file.
        /// </summary>
        /// <param name='srcPath'>File path</param>
        public static void CreateFile(string srcPath) {
            try {
                // Any existing file is truncated to zero length, and the handle is closed at once.
                File.Create(srcPath).Close();

            } catch (ArgumentException e) {
                throw new NcFileOperationException(string.Format("The specified path is invalid. Path={0}", srcPath), e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }

        /// <summary>
        /// Create the file.
        /// </summary>
        /// <param name='srcPath'>File path</param>
        /// <param name='contents'>File contents</param>
        /// <param name='encoding'>character encoding</param>
        public static void CreateFile(string srcPath, string contents, Encoding encoding) {
            try {
                // The append flag is false, so an existing file is overwritten. The finally block
                // closes the writer even when the write throws.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(srcPath, false, encoding);
                try {
                    sw.Write(contents);
                } finally {
                    sw.Close();
                }
            } catch (ArgumentException e) {
                throw new NcFileOperationException(string.Format("The specified path is invalid. Path={0}", srcPath), e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }



        /// <summary>
        /// Copy the directory.
        /// </summary>
        /// <param name='srcPath'>Directory path</param>
        /// <param name='dstPath'>Directory path</param>
        public static int CopyDirectory(string srcPath, string dstPath) {
            try {
                // Attributes are copied from the source only when the destination directory is
                // created here. An existing destination keeps its own attributes.
                if (!Directory.Exists(dstPath)) {
                    Directory.CreateDirectory(dstPath);
                    File.SetAttributes(dstPath, File.GetAttributes(srcPath));
                }
                int g = 0;
                //Files
                string[] files = Directory.GetFiles(srcPath);
                for (int i = 0; i < files.Length; i++) {
                    string file = files[i];
                    // Each file overwrites any file of the same name at the destination, because
                    // CopyFile calls File.Copy with overwrite set to true.
                    CopyFile(file, FileUtil.JoinPathName(dstPath, Path.GetFileName(file)));
                    g ++;
                }
                //Directories
                files = Directory.GetDirectories(srcPath);
                for (int i=0; i< files.Length; i ++) {
                    string file = files[i];
                    // The return value counts the copied files in the whole tree. Directories are
                    // not counted, so a tree of empty folders returns 0.
                    g += CopyDirectory(file, FileUtil.JoinPathName(dstPath, Path.GetFileName(file)));
                }
                return g;
            } catch (ArgumentException e) {
                throw new NcFileOperationException(string.Format("The specified path is invalid. Source={0} destination={1}", srcPath, dstPath), e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (FileNotFoundException e) {
                throw new NcFileOperationException(string.Format("The specified file does not exist. Source={0} destination={1}", srcPath, dstPath), e);
            } catch (System.Security.SecurityException e) {
                throw new NcFileOperationException("The calling party does not have required access authentication. ", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }

        /// <summary>
        /// Create the directory.
        /// </summary>
        /// <param name='path'>Directory path</param>
        public static void CreateDirectory(string path) {
            try {
                Directory.CreateDirectory(path);
            } catch (ArgumentException e) {
                throw new NcFileOperationException(string.Format("The specified path either only has its length in the 0 character string or is blank. "), e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (FileNotFoundException e) {
                throw new NcFileOperationException(string.Format("The specified file does not exist. "), e);
            } catch (System.Security.SecurityException e) {
                throw new NcFileOperationException("The calling party does not have required access authentication. ", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }

        /// <summary>
        /// Delete the file.
        /// </summary>
        /// <param name='path'>File path</param>
        public static void DeleteFile(string path) {
            try {
                FileInfo fi = new FileInfo(path);
                // Read-only files are made writable first, because File.Delete refuses to remove
                // read-only files.
                if ((fi.Attributes & FileAttributes.ReadOnly) > 0) {
                    fi.Attributes = fi.Attributes & ~FileAttributes.ReadOnly;
                }
                File.Delete(path);
            } catch (ArgumentException e) {
                throw new NcFileOperationException(string.Format("The specified path does not exist. "), e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (FileNotFoundException e) {
                throw new NcFileOperationException(string.Format("The specified file does not exist. "), e);
            } catch (System.Security.SecurityException e) {
                throw new NcFileOperationException("The calling party does not have required access authentication. ", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }

        /// <summary>
        /// Delete the file.
        /// </summary>
        /// <param name='path'>File path</param>
        /// <param name='retryCount'>Number of retries</param>
        /// <param name='retryWait'>Wait time(ms)</param>
        public static void DeleteFile(string path, int retryCount, int retryWait) {
            MethodBase ncLogger = MethodBase.GetCurrentMethod();
            Exception fatalException = null;
            // The retry count is clamped to 1-10 and the wait to 1-60000 ms. For example, (path,
            // 0, 0) makes one attempt, and (path, 50, 100000) makes 10 attempts with 60 s between
            // them, so the worst case blocks for about 10 minutes.
            if (retryCount <= 0) {
                retryCount = 1;
            }
            if (retryCount >= 10) {
                retryCount = 10;
            }
            if (retryWait <= 0) {
                retryWait = 1;
            }
            if (retryWait >= 60000) {
                retryWait = 60000;
            }
            try {
                for (int i = 0; i < retryCount; i++) {
                    try {
                        FileUtil.DeleteFile(path);
                        return;
                    } catch (Exception e) {
                        fatalException = e;
                        NcUtilLogger.Warning(ncLogger, "ファイルの削除に失敗：{0}", path);
                        DotNetUtil.RunGC();
                        System.Threading.Thread.Sleep(retryWait);
                    }
                }
                // Only the last failure is rethrown. When it is already an
                // NcFileOperationException from the inner DeleteFile, it matches none of the
                // catches below and passes through unchanged.
                throw fatalException;
            } catch (ArgumentException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (FileNotFoundException e) {
                throw new NcFileOperationException("The specified file does not exist.", e);
            } catch (System.Security.SecurityException e) {
                throw new NcFileOperationException("The calling party does not have required access authentication. ", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }

        /// <summary>
        /// Delete the directory (and all subdirectories).
        /// </summary>
        /// <param name='path'>Directory path</param>
        public static void DeleteDirectory(string path) {
            DeleteDirectory(path, true);
        }

        /// <summary>
        /// Delete the directory.
        /// </summary>
        /// <param name='path'>Directory path.</param>
        /// <param name='deleteSubObject'>If it is false, deletion will not occur if the directory contains subdirectories or files.</param>
        public static bool DeleteDirectory(string path, bool deleteSubObject) {
            try {
                // When deleteSubObject is false, a directory that is not empty returns false and
                // is left in place. An empty directory is deleted with the recursive flag all the
                // same.
                if (!deleteSubObject && ExistSubObjectInDirectory(path)) {
                    return false;
                }
                Directory.Delete(path, true);
                return true;
            } catch (ArgumentException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (NotSupportedException e) {
                throw new NcFileOperationException("The specified path is not supported by the file system. ", e);
            } catch (FileNotFoundException e) {
                throw new NcFileOperationException(string.Format("The specified file does not exist. File name={0}", path), e);
            } catch (System.Security.SecurityException e) {
                throw new NcFileOperationException("The calling party does not have required access authentication. ", e);
            } catch (DirectoryNotFoundException e) {
                throw new NcFileOperationException("The specified path is invalid. ", e);
            } catch (UnauthorizedAccessException e) {
                throw new NcFileOperationException("The access request for the specified path is not permitted by the operating system. ", e);
            } catch (PathTooLongException e) {
                throw new NcFileOperationException("The specified path exceeds the system definition's maximum length. ", e);
            } catch (IOException e) {
                throw new NcFileOperationException("An error occurred during file operation. ", e);
            }
        }

        /// <summary>
        /// Get the path of the AppData folder.
        /// </summary>
        public static string GetAppDataDirectoryPathXXX() {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        /// <summary>
        /// Request the SHA1 hash value.
        /// </summary>
        /// <param name='pathName'>File path</param>
        public static string GetSHA1HashString64(string pathName) {
            FileStream fs = null;
            string hs = null;
            try {
                using (var sha1 = new SHA1Managed()) {
                    using (fs = new FileStream(pathName, FileMode.Open, FileAccess.Read)) {
                        // The digest bytes are turned into lower-case hex with no dashes. For
                        // example, 0xAB 0x01 gives "ab01", so a SHA-1 gives 40 characters and a
                        // SHA-256 gives 64.
                        hs = BitConverter.ToString(sha1.ComputeHash(fs)).ToLower().Replace("-", "");
                    }
                }
            } catch (Exception e) {
                throw new NcFatalException(string.Format("Unable to acquire the hash value of the file name '{0}'.", pathName), e);
            }
            return hs;
        }

        /// <summary>
        /// Request the SHa1 hash value.
        /// </summary>
        /// <param name='byteArray'>byte array</param>
        /// <param name='startIndex'>Start position.</param>
        /// <param name='count'>Byte length.</param>
        public static string GetSHA1HashString64(byte[] byteArray, int startIndex, int count) {
            string hs = null;
            try {
                using (var sha1 = new SHA1Managed()) {
                    hs = BitConverter.ToString(sha1.ComputeHash(byteArray, startIndex, count)).ToLower().Replace("-", "");
                }
            } catch (Exception e) {
                throw new NcFatalException("Unable to acquire the hash value of the specified byte array.", e);
            }
            return hs;
        }

        /// <summary>
        /// Request the SHA256 hash value.
        /// </summary>
        /// <param name='pathName'>File path</param>
        public static string GetHashString64(string pathName) {
            FileStream fs = null;
            string hs = null;
            try {
                using (var sha256 = new SHA256Managed()) {
                    using (fs = new FileStream(pathName, FileMode.Open, FileAccess.Read)) {
                        hs = BitConverter.ToString(sha256.ComputeHash(fs)).ToLower().Replace("-", "");
                    }
                }
            } catch (Exception e) {
                throw new NcFatalException(string.Format("Unable to acquire the hash value of the file name '{0}'.", pathName), e);
            }
            return hs;
        }

        /// <summary>
        /// Request the SHA256 hash value.
        /// </summary>
        /// <param name='byteArray'>byte array</param>
        /// <param name='startIndex'>Begin the processing position of the byte array.</param>
        /// <param name='count'>Byte length.</param>
        public static string GetHashString64(byte[] byteArray, int startIndex, int count) {
            string hs = null;
            try {
                using (var sha256 = new SHA256Managed()) {
                    hs = BitConverter.ToString(sha256.ComputeHash(byteArray, startIndex, count)).ToLower().Replace("-", "");
                }
            } catch (Exception e) {
                throw new NcFatalException("Unable to acquire the hash value of the specified byte array.", e);
            }
            return hs;
        }

        /// <summary>
        /// Request the SHA256 hash value.
        /// </summary>
        /// <param name='pathName'>File path</param>
        public static byte[] GetHashSHA256(string pathName) {
            FileStream fs = null;
            try {
                using (var sha256 = new SHA256Managed()) {
                    using (fs = new FileStream(pathName, FileMode.Open, FileAccess.Read)) {
                        // The returned array is the raw 32-byte digest, not hex text.
                        return sha256.ComputeHash(fs);
                    }
                }
            } catch (Exception e) {
                throw new NcFatalException(string.Format("Unable to acquire the hash value of the file name '{0}'.", pathName), e);
            }
        }

        /// <summary>
        /// Request the SHA256 hash value.
        /// </summary>
        /// <param name='targetStream'>Target Stream</param>
        public static byte[] GetHashSHA256(Stream targetStream) {
            try {
                using (var sha256 = new SHA256Managed()) {
                    // The hash is computed from the current position of the stream to its end, and
                    // the stream is left open and at its end.
                    return sha256.ComputeHash(targetStream);
                }
            } catch (Exception e) {
                throw new NcFatalException("Unable to acquire the hash value of Stream.", e);
            }
        }

        /// <summary>
        /// Returns whether the file format is NTFS.
        /// </summary>
        /// <param name='filePath'>file path.</param>
        public static bool IsNTFS(string filePath) {
            MethodBase ncLogger = MethodBase.GetCurrentMethod();
            if (filePath == null || filePath.Length <= 0) {
                NcUtilLogger.Warning(ncLogger, "FileUtil.IsNTFS(): ファイルパス名が正しくない。'{0}'", filePath);
                return false;
            }

            try {
                // Only the first character is used as the drive name, so a relative or UNC path
                // gives a wrong drive or an ArgumentException. That exception is logged and
                // returns false.
                DriveInfo driveInfo = new DriveInfo(filePath.Substring(0, 1));
                // The comparison ignores case.
                if (string.Compare(driveInfo.DriveFormat, "NTFS", true) == 0) {
                    return true;
                }
                return false;
            } catch (ArgumentException) {
                NcUtilLogger.Warning(ncLogger, "FileUtil.IsNTFS(): ファイルパス名が正しくない。'{0}'", filePath);
                return false;
            }
        }

        /// <summary>
        /// Create a binary writer for encryption.
        /// </summary>
        /// <param name="fStream">FileStream of write target</param>
        /// <param name="rgbKey">Key for encryption</param>
        /// <param name="rgbIV">Key for encryption</param>
        public static BinaryWriter CreateEncryptBinaryWriter(FileStream fStream, byte[] rgbKey, byte[] rgbIV) {
            MethodBase ncMethod = MethodBase.GetCurrentMethod();

            CryptoStream cryptoStream = null;
            BinaryWriter bineryWriter = null;

            try {
                NcCrypt ncCrypt = new NcCrypt();

                cryptoStream = new CryptoStream(fStream, ncCrypt.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                // Strings written through this writer use the system default ANSI code page, so
                // the matching reader must use the same encoding.
                bineryWriter = new BinaryWriter(cryptoStream, System.Text.Encoding.Default);

                return bineryWriter;
            } catch (CryptographicException ce) {
                NcUtilLogger.Error(ncMethod, string.Format("A Cryptographic error occurred: {0}", ce.Message));
            } catch (UnauthorizedAccessException ue) {
                NcUtilLogger.Error(ncMethod, string.Format("A file error occurred: {0}", ue.Message));
            } catch (Exception e) {
                NcUtilLogger.Error(ncMethod, string.Format("An error occurred: {0}", e.Message));
            }
            
            // This cleanup runs only after a caught exception. On success the caller owns the
            // writer, and closing it also closes the crypto stream and the FileStream underneath.
            if(cryptoStream != null) {
                cryptoStream.Close();
            }
            if(bineryWriter != null) {
                bineryWriter.Close();
            }

            return null;
        }

        /// <summary>
        /// Create a binary writer for encryption.
        /// </summary>
        /// <remarks>
        /// It will not raise an exception if an encryption failure occurs.
        /// If an unexpected error occurs, null is returned.
        /// </remarks>
        /// <param name="fStream">FileStream of write target</param>
        public static BinaryWriter CreateEncryptBinaryWriter(FileStream fStream) {
            MethodBase ncMethod = MethodBase.GetCurrentMethod();

            CryptoStream cryptoStream = null;
            BinaryWriter bineryWriter = null;

            try {
                NcCrypt ncCrypt = new NcCrypt();
                // The key and IV are those of the product's data files (Crypt.Secret1-3, as the
                // key-less NcCoding methods use), so the key-less reader below reads the data back.
                byte[] rgbKey, rgbIV;
                NcCoding.MakeKeyIV(NcUtilProperty.GetProperty("Crypt.Secret1"), NcUtilProperty.GetProperty("Crypt.Secret2"), NcUtilProperty.GetProperty("Crypt.Secret3"), out rgbKey, out rgbIV);

                cryptoStream = new CryptoStream(fStream, ncCrypt.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                bineryWriter = new BinaryWriter(cryptoStream, System.Text.Encoding.Default);

                return bineryWriter;
            } catch (CryptographicException ce) {
                NcUtilLogger.Error(ncMethod, string.Format("A Cryptographic error occurred: {0}", ce.Message));
            } catch (UnauthorizedAccessException ue) {
                NcUtilLogger.Error(ncMethod, string.Format("A file error occurred: {0}", ue.Message));
            } catch (Exception e) {
                NcUtilLogger.Error(ncMethod, string.Format("An error occurred: {0}", e.Message));
            }

            if (cryptoStream != null) {
                cryptoStream.Close();
            }
            if (bineryWriter != null) {
                bineryWriter.Close();
            }

            return null;
        }

        /// <summary>
        /// Create a binary reader for decryption.
        /// </summary>
        /// <remarks>
        /// It will not raise an exception if an encryption failure occurs.
        /// </remarks>
        /// <param name="sStream">FileStream of read target</param>
        /// <param name="rgbKey">Key for encryption</param>
        /// <param name="rgbIV">Key for encryption</param>
        public static BinaryReader CreateDecryptBinaryReader(FileStream sStream, byte[] rgbKey, byte[] rgbIV) {
            MethodBase ncMethod = MethodBase.GetCurrentMethod();

            CryptoStream cryptoStream = null;
            BinaryReader bineryReader = null;

            try {
                NcCrypt ncCrypt = new NcCrypt();

                // The key and IV must be the ones used for encryption. A wrong key usually shows
                // up as a CryptographicException during reads, not here.
                cryptoStream = new CryptoStream(sStream, ncCrypt.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Read);
                // Strings are read with the system default ANSI code page, to match the writers
                // above.
                bineryReader = new BinaryReader(cryptoStream, System.Text.Encoding.Default);

                return bineryReader;
            } catch (CryptographicException ce) {
                NcUtilLogger.Error(ncMethod, string.Format("A Cryptographic error occurred: {0}", ce.Message));
            } catch (UnauthorizedAccessException ue) {
                NcUtilLogger.Error(ncMethod, string.Format("A file error occurred: {0}", ue.Message));
            } catch (Exception e) {
                NcUtilLogger.Error(ncMethod, string.Format("An error occurred: {0}", e.Message));
            }

            if (cryptoStream != null) {
                cryptoStream.Close();
            }
            if (bineryReader != null) {
                bineryReader.Close();
            }

            return null;
        }

        /// <summary>
        /// Create a binary reader for decryption.
        /// </summary>
        /// <remarks>
        /// It will not raise an exception if an encryption failure occurs.
        /// </remarks>
        /// <param name="sStream">FileStream of read target</param>
        public static BinaryReader CreateDecryptBinaryReader(FileStream sStream) {
            MethodBase ncMethod = MethodBase.GetCurrentMethod();

            CryptoStream cryptoStream = null;
            BinaryReader bineryReader = null;

            try {
                NcCrypt ncCrypt = new NcCrypt();
                // The same key and IV as the key-less writer above (Crypt.Secret1-3).
                byte[] rgbKey, rgbIV;
                NcCoding.MakeKeyIV(NcUtilProperty.GetProperty("Crypt.Secret1"), NcUtilProperty.GetProperty("Crypt.Secret2"), NcUtilProperty.GetProperty("Crypt.Secret3"), out rgbKey, out rgbIV);
                cryptoStream = new CryptoStream(sStream, ncCrypt.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Read);
                bineryReader = new BinaryReader(cryptoStream, System.Text.Encoding.Default);

                return bineryReader;
            } catch (CryptographicException ce) {
                NcUtilLogger.Error(ncMethod, string.Format("A Cryptographic error occurred: {0}", ce.Message));
            } catch (UnauthorizedAccessException ue) {
                NcUtilLogger.Error(ncMethod, string.Format("A file error occurred: {0}", ue.Message));
            } catch (Exception e) {
                NcUtilLogger.Error(ncMethod, string.Format("An error occurred: {0}", e.Message));
            }

            if (cryptoStream != null) {
                cryptoStream.Close();
            }
            if (bineryReader != null) {
                bineryReader.Close();
            }

            return null;
        }

        /// <summary>
        /// Character code
        /// </summary>
        public static class Encode {
            /// <summary>SHIFT-JIS</summary>
            public static System.Text.Encoding SHIFT_JIS {
                get {
                    // A new Encoding lookup runs on every get.
                    return System.Text.Encoding.GetEncoding("Shift-JIS");
                }
            }
            /// <summary>ASCII</summary>
            public static System.Text.Encoding ASCII {
                get {
                    return System.Text.Encoding.ASCII;
                }
            }
            /// <summary>UTF-8</summary>
            public static System.Text.Encoding UTF8 {
                get {
                    return System.Text.Encoding.UTF8;
                }
            }
            /// <summary>EUC-JP</summary>
            public static System.Text.Encoding EUCJP {
                get {
                    return System.Text.Encoding.GetEncoding("EUC-JP");
                }
            }
            /// <summary>ISO-2022-JP</summary>
            public static System.Text.Encoding ISO2022JP {
                get {
                    return System.Text.Encoding.GetEncoding("iso-2022-jp");
                }
            }
        }

        /// <summary>
        /// It returns the character code of the input string.
        /// </summary>
        /// <remarks>
        /// If the character code cannot be determined,
        /// Null is returned.
        /// </remarks>
        /// <param name="filename">File path</param>
        public static Encoding GetEncodingCode(string filename) {
            // File open.
            if (!ExistFile(filename)) {
                return null;
            }
            // The whole file is read into one array as large as the file, so memory use grows with
            // the file size. A missing file returns null before any stream is opened.
            FileStream fStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            var streamByte = new byte[fStream.Length];
            fStream.Read(streamByte, 0, streamByte.Length);
            fStream.Close();
            fStream.Dispose();

            return FileUtil.GetEncodingCode(streamByte);
        }

        /// <summary>
        /// It returns the character code of the file's ByteArray.
        /// </summary>
        /// <remarks>
        /// If the character code cannot be determined,
        /// Null is returned.
        /// </remarks>
        /// <param name="bytes">File contents</param>
        public static Encoding GetEncodingCode(byte[] bytes) {
            //////////////////////////////
            // Determined to BOM-less UTF-16.
            //////////////////////////////
            int len = bytes.Length;
            byte b1, b2, b3, b4;
            bool binary = false;
            for (int i = 0; i < len; i++) {
                b1 = bytes[i];
                // Any byte at or below 0x06, or equal to 0x7F or 0xFF, marks the data as binary,
                // and then only the UTF-16 test below can still return an encoding. For example,
                // the bytes 0x41 0x00 0x42 0x00 give Unicode, because the 0x00 at index 1 is
                // followed by 0x42, which is at most 0x7F.
                if (b1 <= 0x06 || b1 == 0x7F || b1 == 0xFF) {
                    binary = true;
                    // A zero byte returns UTF-16 little-endian at the first hit, before the rest
                    // of the buffer is scanned. A zero in the last position has no next byte, so
                    // it only sets the binary flag.
                    if (b1 == 0x00 && i < len - 1 && bytes[i + 1] <= 0x7F) {
                        return Encoding.Unicode;
                    }
                }
            }
            // Binary data with no zero byte followed by a low byte gives null, so the tests below
            // only ever see data free of these control bytes.
            if (binary) {
                return null;
            }

            //////////////////////////////
            // Determined to ASCII.
            //////////////////////////////
            bool isAscii = true;
            for (int i = 0; i < len; i++) {
                b1 = bytes[i];
                // The escape byte 0x1B also rules out ASCII here, so escape-coded text goes on to
                // the ISO-2022-JP scan and is never reported as ASCII.
                if (b1==0x1B || 0x80 <= b1) {
                    isAscii = false;
                    break;
                }
            }
            // An empty array also ends here and returns ASCII, because none of the earlier loops
            // run.
            if (isAscii) {
                return Encoding.ASCII;
            }

            //////////////////////////////
            // ISO-2022-JP determined.
            //////////////////////////////
            for (int i = 0; i < (len - 2); i++) {
                b1 = bytes[i];
                b2 = bytes[i + 1];
                b3 = bytes[i + 2];

                if (b1 == 0x1B) {
                    if (b2 == 0x24 && b3 == 0x40) {
                        return Encoding.GetEncoding(50220);
                    } else if (b2 == 0x24 && b3 == 0x42) {
                        return Encoding.GetEncoding(50220);
                    } else if (b2 == 0x28) {
                        if (b3 == 0x42 || b3 == 0x4A) {
                            return Encoding.GetEncoding(50220);
                        }
                    } else if (b2 == 0x28 && b3 == 0x49) {
                        return Encoding.GetEncoding(50220);
                    } else if (i < len - 3) {
                        b4 = bytes[i + 3];
                        if (b2 == 0x24 && b3 == 0x28 && b4 == 0x44) {
                            return Encoding.GetEncoding(50220);
                        } else if (i < len - 5 && b2 == 0x26 && b3 == 0x40 && b4 == 0x1B && bytes[i + 4] == 0x24 && bytes[i + 5] == 0x42) {
                            return Encoding.GetEncoding(50220);
                        }
                    }
                }
            }

            //////////////////////////////
            // Value within SHIFT_JIS range
            //////////////////////////////
            int sjisCount = 0;
            for (int i = 0; i < (len - 1); i++) {
                b1 = bytes[i];
                b2 = bytes[i + 1];
                // A lead byte in 0x81-0x9F or 0xE0-0xFC, followed by a trail byte in 0x40-0x7E or
                // 0x80-0xFC, counts 2. For example, 0x82 0xA0 counts 2 and the loop goes on at the
                // byte after 0xA0.
                if (((0x81 <= b1 && b1 <= 0x9F) || (0xE0 <= b1 && b1 <= 0xFC)) && ((0x40 <= b2 && b2 <= 0x7E) || (0x80 <= b2 && b2 <= 0xFC))) {
                    sjisCount += 2;
                    i++;
                }
            }

            //////////////////////////////
            // Value within EUC range
            //////////////////////////////
            int eucCount = 0;
            for (int i = 0; i < (len - 1); i++) {
                b1 = bytes[i];
                b2 = bytes[i + 1];
                // A two-byte pair with both bytes in 0xA1-0xFE counts 2, and so does a pair that
                // starts with 0x8E and has a second byte in 0xA1-0xDF. The three-byte form below
                // needs a third byte, so it is tried only while i < len - 2.
                if ((((0xA1 <= b1 && b1 <= 0xFE) && (0xA1 <= b2 && b2 <= 0xFE)) || (b1 == 0x8E && (0xA1 <= b2 && b2 <= 0xDF)))) {
                    eucCount += 2;
                    i++;
                } else if (i < (len - 2)) {
                    b3 = bytes[i + 2];
                    if (b1 == 0x8F && (0xA1 <= b2 && b2 <= 0xFE) && (0xA1 <= b3 && b3 <= 0xFE)) {
                        eucCount += 3;
                        i += 2;
                    }
                }
            }

            //////////////////////////////
            // Value within UTF-8 range
            //////////////////////////////
            int utf8Count = 0;
            for (int i = 0; i < (len - 1); i++) {
                b1 = bytes[i];
                b2 = bytes[i + 1];
                // A lead byte in 0xC0-0xDF with one trail byte in 0x80-0xBF counts 2. A lead byte
                // in 0xE0-0xEF with two trail bytes in that range counts 3. Sequences of four
                // bytes are never counted.
                if ((0xC0 <= b1 && b1 <= 0xDF) && (0x80 <= b2 && b2 <= 0xBF)) {
                    utf8Count += 2;
                    i++;
                } else if (i < (len - 2)) {
                    b3 = bytes[i + 2];
                    if ((0xE0 <= b1 && b1 <= 0xEF) && (0x80 <= b2 && b2 <= 0xBF) && (0x80 <= b3 && b3 <= 0xBF)) {
                        utf8Count += 3;
                        i += 2;
                    }
                }
            }

            //////////////////////////////
            // Consistency check
            //////////////////////////////
            if (eucCount > sjisCount && eucCount > utf8Count) {
                return Encoding.GetEncoding(51932);
            } else if (sjisCount > eucCount && sjisCount > utf8Count) {
                return Encoding.GetEncoding(932);
            } else if (utf8Count > eucCount && utf8Count > sjisCount) {
                return Encoding.UTF8;
            }

            return null;
        }

        /// <summary>
        /// Acquires the MD5 hash value of the specified file.
        /// </summary>
        /// <remarks>
        /// Raises an exception if it does not succeed.
        /// </remarks>
        /// <param name="filePath">File path</param>
        public static string GetMD5HashString(string filePath) {
            FileStream fs = null;
            try {
                using (var md5 = new MD5CryptoServiceProvider()) {
                    using (fs = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
                        // The MD5 digest is returned as 32 lower-case hex characters.
                        return BitConverter.ToString(md5.ComputeHash(fs)).ToLower().Replace("-", "");
                    }
                }
            } catch (Exception e) {
                throw new NcFatalException(string.Format("Unable to acquire the md5 hash value of the file name '{0}'.", filePath), e);
            }
        }
    }
}
