using Melvato.Util.Text.Encodings;
using System;
using System.IO;
using System.Text;

namespace Melvato.Util.IO
{
	//==============================================================
	// FileWriter
	//==============================================================
	// This class is a system.io.streamwriter-like obeject which makes
	// an attempt to autodetect file encoding and keep it consistently
	// throughout the session.
	public class FileWriter : StreamWriter
	{
		// during the class construction we need to get the file
		// encoding and pass it on to StreamWriter constructor

		public FileWriter(String path) : this(path, false)
		{
		}

		/// <summary>
		/// The encoding is detected from the existing file before the base constructor opens it, so
		/// even a truncating open takes the old file's encoding.
		/// </summary>
		public FileWriter(String path, Boolean append) : base(path, append, AutoDetectEncoding.GetEncoding(new FileInfo(path)))
		{			
		}

		public FileWriter(String path, Boolean append, Encoding encoding) : base(path, append, encoding)
		{
		}

		/// <summary>
		/// Streams get no detection and fall back to the system ANSI code page.
		/// </summary>
		public FileWriter(Stream output) : this(output, Encoding.Default)
		{
		}

		public FileWriter(Stream output, Encoding encoding) : base(output, encoding)
		{			
		}

		public void Write(byte[] bytes) {
			// Each array's encoding is detected separately, and the decoded text is re-encoded
			// with this writer's encoding.
			Write(AutoDetectEncoding.GetEncoding(bytes).GetString(bytes));
		}

		public void WriteLine(byte[] bytes) {
			WriteLine(AutoDetectEncoding.GetEncoding(bytes).GetString(bytes));
		}
	}
}
