/*
 * Holds INI data as an ordered, case-insensitive map from section names to IniFileSection objects,
 * and loads it from and saves it to a file. A load goes from a constructor or Load overload
 * through a StreamReader parser that turns comment, key/value and [section] lines into sections
 * and values, then records the full path, the encoding and the file's last write time. A key
 * naming an include file pulls in that file's sections, which are merged into this instance and
 * kept in includeFiles so that ToString, and therefore Save, can leave them out again. Reloadable
 * instances own a FileSystemWatcher whose handler reloads or clears the contents when the file
 * changes on disk. The static helpers build a new instance for every call, so each one rereads the
 * file.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Melvato.Util.Collections;
using Melvato.Util.Text;

namespace Melvato.Util.IO
{
	/// <summary>
	/// Represents INI File data.
	/// </summary>
	public class IniFile : LinkedDictionary<string, IniFileSection>, IDisposable
	{
		/// <summary>
		/// Set through the FileName property, so it holds a full path; it stays null until a load,
		/// a save or a reloadable constructor assigns it.
		/// </summary>
		private string fileName = null;
		/// <summary>
		/// Timestamp read right after a load or save; the FileName setter resets it to null, and
		/// CanOverWrite compares the file on disk against it.
		/// </summary>
		private DateTime? lastWriteTime = null;
		/// <summary>
		/// Created only by the reloadable constructors; Dispose sets it back to null, and Save
		/// turns its events off while it writes.
		/// </summary>
		private FileSystemWatcher fileWatcher = null;
		/// <summary>
		/// Chosen by the four-argument constructor; reload reads it to pick LoadExceptcolonSection
		/// instead of the standard parser.
		/// </summary>
		private bool exceptColon = false;

		/// <summary>
		/// Milliseconds fileChanged sleeps before it reads a changed file again, giving the writing
		/// process time to finish.
		/// </summary>
		private const Int32 TIMER_INTERVAL = 500;

		// include files
		private IniFile includeFiles = null;


		#region "static methods to access"

		/// <summary>
		/// Has no fallback value, so a missing section or key surfaces as whatever the indexers
		/// raise.
		/// </summary>
		public static string[] ReadValues(string path, string section, string key)
		{
			return (new IniFile(path)).Values(section, key);
		}

		public static string ReadValue(string path, string section, string key)
		{
			return (new IniFile(path)).Get(section, key);
		}

		public static string ReadValue(string path, string section, string key, string defaultValue)
		{
			return (new IniFile(path)).Get(section, key, defaultValue);
		}

		public static bool ReadValue(string path, string section, string key, bool defaultValue)
		{
			return (new IniFile(path)).Get(section, key, defaultValue);
		}

		/// <summary>
		/// If the lookup or the range check in GetValue throws, defaultValue is returned, or 0 when
		/// it is null.
		/// </summary>
		public static int ReadValue(string path, string section, string key, int? defaultValue, Range<int> range)
		{
			return (new IniFile(path)).Get(section, key, defaultValue, range);
		}

		public static string ReadValue(string path, string section, string key, string defaultValue, IEnumerable<string> candidate)
		{
			return (new IniFile(path)).Get(section, key, defaultValue, candidate);
		}

		/// <summary>
		/// The constructor used here is not reloadable, so a missing file throws
		/// FileNotFoundException instead of creating one; an empty value removes the key through
		/// Set.
		/// </summary>
		public static void WriteValue(string path, string section, string key, string value)
		{
			IniFile file = new IniFile(path);
			file.Set(section, key, value);
			file.Save();
		}

		public static void WriteValues(string path, string section, string key, params string[] values)
		{
			IniFile file = new IniFile(path);
			file.Set(section, key, values);
			file.Save();
		}
		#endregion


		#region "Getting File Information"

		/// <summary>
		/// Encoding used by the argument-less Load and Save; it is replaced by the reader's or
		/// writer's encoding after each load and save.
		/// </summary>
		private Encoding fileEncording = Encoding.UTF8;

		#endregion


		#region "Constructor/Destroctor"

		/// <summary>
		/// Load holds the reader lock and Save the writer lock, both requested with an infinite
		/// timeout (-1).
		/// </summary>
		ReaderWriterLock rwLock = new ReaderWriterLock();

		/// <summary>
		/// Empty instance with case-insensitive section names; it is also how includeFiles is
		/// created.
		/// </summary>
		public IniFile() : base(StringComparer.OrdinalIgnoreCase)
		{
		}

		/// <summary>
		/// Uses UTF-8 and is not reloadable, so a missing file throws.
		/// </summary>
		public IniFile(string path) : this(path, Encoding.UTF8) { }

		public IniFile(string path, Encoding encoding) : this(path, encoding, false) { }

		/// <summary>
		/// Constractor
		/// </summary>
		/// <param name="path"></param>
		/// <param name="encoding"></param>
		/// <param name="reloadable"></param>
		public IniFile(string path, Encoding encoding, bool reloadable) : base(StringComparer.OrdinalIgnoreCase)
		{
			// A null encoding goes through File.OpenText, which reads the file as UTF-8.
			try {
				if (encoding is null)
					Load(path);
				else
					Load(path, encoding);
			}
			catch (FileNotFoundException e) {
				// A missing file is tolerated only for reloadable instances: they start empty and
				// the watcher fills them once the file is created.
				if (reloadable == false)
					throw e;
			}
			catch (Exception e) {
				throw e;
			}
			finally {
				// The finally block runs even after a failed load, when FileName may still be
				// null; the setter turns a relative path into a full one, so GetDirectoryName has
				// a directory to watch.
				if (reloadable == true) {
					if (this.FileName is null)
						this.FileName = path;
					this.fileWatcher = new FileSystemWatcher(Path.GetDirectoryName(this.FileName), Path.GetFileName(this.FileName));
					this.fileWatcher.IncludeSubdirectories = false;
					// Watches only this one file name in its directory, for name changes and
					// write-time changes.
					this.fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
					this.fileWatcher.Created += new FileSystemEventHandler(this.fileChanged);
					this.fileWatcher.Changed += new FileSystemEventHandler(this.fileChanged);
					this.fileWatcher.Deleted += new FileSystemEventHandler(this.fileChanged);
					this.fileWatcher.Renamed += new RenamedEventHandler(this.fileChanged);
					this.fileWatcher.EnableRaisingEvents = true;
				}
			}
		}

		/// <summary>
		/// Constractor
		/// </summary>
		/// <param name="path"></param>
		/// <param name="encoding"></param>
		/// <param name="reloadable"></param>
		/// <param name="exceptcolon">excepting ':' as an section name, 0.8000000  7.220000 'ai;ueo ka:kuke'</param>
		public IniFile(string path, Encoding encoding, bool reloadable, bool exceptcolon) : base(StringComparer.OrdinalIgnoreCase)
		{
			try {
				if (encoding is null)
					Load(path);
				else {
					// The flag is stored only on this branch; with a null encoding the standard
					// parser runs and exceptColon stays false.
					this.exceptColon = exceptcolon;
					using (var reader = new StreamReader(path, encoding)) {
						this.FileName = path;
						this.fileEncording = reader.CurrentEncoding;
						// LoadExceptcolonSection differs from Load only in the delimiter set it
						// uses to split keys from values.
						if (exceptcolon == true)
							this.LoadExceptcolonSection(reader);
						else
							this.Load(reader);
						// Recorded after parsing, so CanOverWrite compares against the state that
						// was actually read.
						this.lastWriteTime = new FileInfo(this.FileName).LastWriteTime;
					}
				}
			}
			catch (FileNotFoundException e) {
				if (reloadable == false)
					throw e;
			}
			catch (Exception e) {
				throw e;
			}
			finally {
				if (reloadable == true) {
					if (this.FileName is null)
						this.FileName = path;
					this.fileWatcher = new FileSystemWatcher(Path.GetDirectoryName(this.FileName), Path.GetFileName(this.FileName));
					this.fileWatcher.IncludeSubdirectories = false;
					this.fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
					this.fileWatcher.Created += new FileSystemEventHandler(this.fileChanged);
					this.fileWatcher.Changed += new FileSystemEventHandler(this.fileChanged);
					this.fileWatcher.Deleted += new FileSystemEventHandler(this.fileChanged);
					this.fileWatcher.Renamed += new RenamedEventHandler(this.fileChanged);
					this.fileWatcher.EnableRaisingEvents = true;
				}
			}
		}

		/// <summary>
		/// Shared handler for the watcher's Created, Changed, Deleted and Renamed events.
		/// </summary>
		private void fileChanged(object source /* FileSystemWactcher */, FileSystemEventArgs e)
		{
			if (e is null)
				return;
			var typ = e.ChangeType;
			var cur = e.FullPath;
			// An old path exists only for renames; it tells whether the watched file was renamed
			// away.
			var pre = typ == WatcherChangeTypes.Renamed ? ((RenamedEventArgs)e).OldFullPath : string.Empty;

			// Events are turned off during the work, and the lock serializes any handlers already
			// running on other threads.
			this.fileWatcher.EnableRaisingEvents = false;
			lock (this.fileWatcher) {
				switch (typ) {
				case WatcherChangeTypes.Created:
				case WatcherChangeTypes.Changed:
					// Paths are compared in full and ignoring case, the same way FileName was
					// normalized.
					if (this.FileName.Equals(cur, StringComparison.OrdinalIgnoreCase)) {
						// Waits before reading; any exception from reload is discarded and the
						// handler carries on.
						Thread.Sleep(TIMER_INTERVAL);
						try {
							this.reload();
						}
						catch {
						}
					}
					break;
				case WatcherChangeTypes.Deleted:
					// Empties the contents without a path check; the watcher's filter limits
					// events to this file name.
					base.Clear();
					break;
				case WatcherChangeTypes.Renamed:
					// A rename onto the watched name reloads it, and a rename away from it empties
					// the contents.
					if (this.FileName.Equals(cur, StringComparison.OrdinalIgnoreCase)) {
						Thread.Sleep(TIMER_INTERVAL);
						try {
							this.reload();
						}
						catch {
						}
					}
					else if (this.FileName.Equals(pre, StringComparison.OrdinalIgnoreCase)) {
						base.Clear();
					}
					break;
				}
			}
			// Turned back on only after the reload or clear has finished.
			this.fileWatcher.EnableRaisingEvents = true;
		}

		/// <summary>
		/// Standard mode goes through Load(), which picks the encoding; except-colon mode reopens
		/// the file with the stored encoding, or UTF-8 when none is stored.
		/// </summary>
		private void reload()
		{
			if (this.exceptColon == false) {
				this.Load();
				return;
			}
			using (var reader = new StreamReader(this.FileName, this.FileEncoding ?? Encoding.UTF8)) {
				this.fileEncording = reader.CurrentEncoding;
				this.LoadExceptcolonSection(reader);
				this.lastWriteTime = new FileInfo(this.FileName).LastWriteTime;
			}
		}

		/// <summary>
		/// Runs Dispose(false), which only clears the contents.
		/// </summary>
		~IniFile()
		{
			this.Dispose(false);
		}

		#endregion


		#region "Dispose pattern"

		/// <summary>
		/// パブリックなDispose 
		/// 明示的な開放として、リソースを開放する
		/// </summary>
		public void Dispose()
		{
			// trueが渡される＝明示的な開放か？
			this.Dispose(true);
		}

		/// <summary>
		/// 生きているManage/Unmergeのリソースを開放する
		/// 明示的な開放なら、再帰的にリソースも開放する
		/// </summary>
		/// <param name="disposing">明示的な開放ならばtrue</param>
		private void Dispose(bool disposing)
		{
			// Only an explicit Dispose releases the lock and disposes the watcher; nulling the
			// watcher makes Save skip toggling it.
			if (disposing == true) {
				// 別スレッドからのアクセスを防ぐ目的
				if (!(this.rwLock is null)) {
					this.rwLock.ReleaseLock();
				}
				if (!(this.fileWatcher is null)) {
					this.fileWatcher.Dispose();
					this.fileWatcher = null;
				}
			}
			// そのうえで
			base.Clear();
		}
		#endregion


		#region "Getting File Information"

		/// <summary>
		/// The setter runs Path.GetFullPath, so a relative name is resolved against the current
		/// directory, and it resets LastWriteTime so CanOverWrite reports false until a load or
		/// save records it again.
		/// </summary>
		public string FileName {
			get {
				return this.fileName;
			}
			set {
				this.fileName = Path.GetFullPath(value);
				this.lastWriteTime = null;
			}
		}

		public Encoding FileEncoding {
			get {
				return this.fileEncording;
			}
			set {
				this.fileEncording = value;
			}
		}

		public DateTime? LastWriteTime {
			get {
				return this.lastWriteTime;
			}
		}

		/// <summary>
		/// True only when the file's current timestamp equals the one recorded; a later write by
		/// another program, a null FileName (the FileInfo constructor throws) or a null
		/// LastWriteTime (CompareTo against null returns 1) all give false.
		/// </summary>
		public bool CanOverWrite {
			get {
				try {
					var last = new FileInfo(this.FileName).LastWriteTime;
					return last.CompareTo(this.LastWriteTime) == 0;
				}
				catch {
				}
				return false;
			}
		}
		#endregion


		#region "ToString"

		/// <summary>
		/// Writes sections in their stored order; a section that also exists in includeFiles is
		/// deep-copied and Except removes the included part from the copy, leaving the live section
		/// untouched.
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder();

			foreach (var pair in this) {
				if (!(this.includeFiles is null) && this.includeFiles.ContainsKey(pair.Key)) {
					var section = (IniFileSection)pair.Value.Clone();	// deep copy
					section.Except(this.includeFiles[pair.Key]);	// except
					sb.Append(section.ToString());
					continue;
				}
				sb.Append(pair.Value.ToString());
			}
			return sb.ToString();
		}
		#endregion


		#region "Loading INI file (Reading)"

		/// <summary>
		/// Standard parser: clears the contents, trims each line, skips blank ones, collects
		/// comment lines, and fills sections and values; an unchanged line that is neither a
		/// key/value nor a section is ignored.
		/// </summary>
		void Load(System.IO.StreamReader reader)
		{
			base.Clear();
			if (this.includeFiles is null)
				this.includeFiles = new IniFile();
			else
				this.includeFiles.Dispose();
			try {
				// The reader lock is held for the whole parse and released in finally even if
				// parsing throws.
				this.rwLock.AcquireReaderLock(-1);

				string line = null, key = null, value = null, section = string.Empty;
				int pos;
				Int32 index;
				IniFileSection inisection;
				IniFileValue inivalue;
				var comments = new List<string>();
				while (reader.Peek() != -1) {
					line = reader.ReadLine().Trim();
					if (line.Length > 0) {
						// Comment
						if (line[0] == IniFileFormat.COMMENT_PREFIX[0] || line[0] == IniFileFormat.COMMENT_PREFIX[1]) {
							// Keeps the text after the single prefix character; a lone prefix
							// becomes an empty comment. Collected comments attach to the next
							// value or section.
							comments.Add((line.Length > 1) ? line.Substring(1) : string.Empty);
						}
						// Key and Value
                        else if (!(section is null) && (index = line.IndexOfAny(IniFileFormat.KEY_VALUE_DELIMITER)) > 0 && index < (line.Length - 1)) {
							// split values
							key = line.Substring(0, index).Trim();
							// Reached only when the delimiter sits after index 0 and before the
							// last character, so a line that starts or ends with the delimiter
							// never becomes a value.
							value = line.Substring(index + 1, line.Length - index - 1).Trim();
							// exclude end of line comment
							if ((pos = value.IndexOfAny(IniFileFormat.COMMENT_PREFIX)) > -1) {
								// Everything from the first comment-prefix character onward is cut
								// from the value, and trailing spaces are trimmed.
								value = value.Substring(0, pos).TrimEnd();
							}
							// unqote
							if (value.StartsWith(IniFileFormat.MAGIC_QUOTE) && value.EndsWith(IniFileFormat.MAGIC_QUOTE)) {
								// Removes one MAGIC_QUOTE from each end when the value both starts
								// and ends with it.
								value = value.Substring(IniFileFormat.MAGIC_QUOTE.Length, value.Length - IniFileFormat.MAGIC_QUOTE.Length * 2);
							}
							// value
							inivalue = new IniFileValue(key, value);
							// Pending comments go to this value and the list is emptied, so they
							// are not attached twice.
							if (comments.Count > 0) {
								inivalue.AddComment(comments);
								comments.Clear();
							}
							// Values seen before any section header are dropped, because section
							// starts as an empty string. A repeated key appends, so k=a then k=b
							// leaves one entry holding two values.
							if (!string.IsNullOrEmpty(section) && this.ContainsKey(section)) {
								if (this[section].ContainsKey(key)) {
									this[section][key].Add(value);
									if (!string.IsNullOrEmpty(inivalue.Comment)) {
										this[section][key].AddComment(inivalue.Comments);
									}
								}
								else {
									this[section].Add(key, inivalue);
								}
								// includeされたファイルを読み込む
								if (section.Equals(IniFileFormat.INCLUDE_PATH[0], StringComparison.OrdinalIgnoreCase) && key.Equals(IniFileFormat.INCLUDE_PATH[1], StringComparison.OrdinalIgnoreCase)) {
									if (this.includeFiles is null)
										this.includeFiles = new IniFile();
									try {
										using (IniFile file = new IniFile((File.Exists(value)) ? value : Path.Combine(Path.GetDirectoryName(this.FileName), value))) {
											this.includeFiles.Union(file);
										}
									}
									catch {
									}
								}
							}
						}
						// Section
						else if (line.Length > 2 && line[0] == IniFileFormat.SECTION_PREFIX && line[line.Length - 1] == IniFileFormat.SECTION_SEFFIX) {
							// Brackets are removed and the name is trimmed, so "[ db ]" becomes
							// "db".
							section = line.Substring(1, line.Length - 2).Trim();
							inisection = new IniFileSection(section);
							if (comments.Count > 0) {
								inisection.AddComment(comments);
								comments.Clear();
							}
							// add new section / marge section
							if (!this.ContainsKey(section)) {
								this.Add(section, inisection);
							}
							else if (!string.IsNullOrEmpty(inisection.Comment)) {
								this[section].AddComment(inisection.Comments);
							}
						}
					}
				}
				// Included sections are merged in after the whole file has been parsed.
				if (!(this.includeFiles is null) && this.includeFiles.Count > 0)
					this.Union(this.includeFiles);
				reader.Close();
			}
			finally {
				this.rwLock.ReleaseReaderLock();
			}
		}

		/// <summary>
		/// Same parser as Load(StreamReader) except that keys are split with
		/// KEY_VALUE_DELIMITER_EXCEPT_COLON instead of KEY_VALUE_DELIMITER.
		/// </summary>
		void LoadExceptcolonSection(System.IO.StreamReader reader)
		{
			base.Clear();
			if (this.includeFiles is null)
				this.includeFiles = new IniFile();
			else
				this.includeFiles.Dispose();
			try {
				this.rwLock.AcquireReaderLock(-1);

				string line = null, key = null, value = null, section = string.Empty;
				int pos;
				Int32 index;
				IniFileSection inisection;
				IniFileValue inivalue;
				var comments = new List<string>();
				while (reader.Peek() != -1) {
					line = reader.ReadLine().Trim();
					if (line.Length > 0) {
						// Comment
						if (line[0] == IniFileFormat.COMMENT_PREFIX[0] || line[0] == IniFileFormat.COMMENT_PREFIX[1]) {
							comments.Add((line.Length > 1) ? line.Substring(1) : string.Empty);
						}
						// Key and Value
                        else if (!(section is null) && (index = line.IndexOfAny(IniFileFormat.KEY_VALUE_DELIMITER_EXCEPT_COLON)) > 0 && index < (line.Length - 1)) {
							// split values
							key = line.Substring(0, index).Trim();
							value = line.Substring(index + 1, line.Length - index - 1).Trim();
							// exclude end of line comment
							if ((pos = value.IndexOfAny(IniFileFormat.COMMENT_PREFIX)) > -1) {
								value = value.Substring(0, pos).TrimEnd();
							}
							// unqote
							if (value.StartsWith(IniFileFormat.MAGIC_QUOTE) && value.EndsWith(IniFileFormat.MAGIC_QUOTE)) {
								value = value.Substring(IniFileFormat.MAGIC_QUOTE.Length, value.Length - IniFileFormat.MAGIC_QUOTE.Length * 2);
							}
							// value
							inivalue = new IniFileValue(key, value);
							if (comments.Count > 0) {
								inivalue.AddComment(comments);
								comments.Clear();
							}
							if (!string.IsNullOrEmpty(section) && this.ContainsKey(section)) {
								if (this[section].ContainsKey(key)) {
									this[section][key].Add(value);
									if (!string.IsNullOrEmpty(inivalue.Comment)) {
										this[section][key].AddComment(inivalue.Comments);
									}
								}
								else {
									this[section].Add(key, inivalue);
								}
								// includeされたファイルを読み込む
								if (section.Equals(IniFileFormat.INCLUDE_PATH[0], StringComparison.OrdinalIgnoreCase) && key.Equals(IniFileFormat.INCLUDE_PATH[1], StringComparison.OrdinalIgnoreCase)) {
									if (this.includeFiles is null)
										this.includeFiles = new IniFile();
									try {
										// Included files are parsed by the standard constructor,
										// so they use the normal delimiter set.
										using (IniFile file = new IniFile((File.Exists(value)) ? value : Path.Combine(Path.GetDirectoryName(this.FileName), value))) {
											this.includeFiles.Union(file);
										}
									}
									catch {
									}
								}
							}
						}
						// Section
						else if (line.Length > 2 && line[0] == IniFileFormat.SECTION_PREFIX && line[line.Length - 1] == IniFileFormat.SECTION_SEFFIX) {
							section = line.Substring(1, line.Length - 2).Trim();
							inisection = new IniFileSection(section);
							if (comments.Count > 0) {
								inisection.AddComment(comments);
								comments.Clear();
							}
							// add new section / marge section
							if (!this.ContainsKey(section)) {
								this.Add(section, inisection);
							}
							else if (!string.IsNullOrEmpty(inisection.Comment)) {
								this[section].AddComment(inisection.Comments);
							}
						}
					}
				}
				if (!(this.includeFiles is null) && this.includeFiles.Count > 0)
					this.Union(this.includeFiles);
				reader.Close();
			}
			finally {
				this.rwLock.ReleaseReaderLock();
			}
		}

		/// <summary>
		/// FileName is set before parsing so that relative include paths resolve against this
		/// file's directory.
		/// </summary>
		public void Load(string path)
		{
			using (var reader = File.OpenText(path)) {
				this.FileName = path;
				this.fileEncording = reader.CurrentEncoding;
				this.Load(reader);
				this.lastWriteTime = new FileInfo(this.FileName).LastWriteTime;
			}
		}

		public void Load(string path, Encoding encoding)
		{
			using (var reader = new StreamReader(path, encoding)) {
				this.FileName = path;
				this.fileEncording = reader.CurrentEncoding;
				this.Load(reader);
				this.lastWriteTime = new FileInfo(this.FileName).LastWriteTime;
			}
		}

		/// <summary>
		/// Null or UTF-8 goes through File.OpenText; any other stored encoding is passed on
		/// explicitly.
		/// </summary>
		public void Load()
		{
			if (this.FileEncoding is null || Encoding.UTF8.Equals(this.FileEncoding))
				this.Load(this.FileName);
			else
				this.Load(this.FileName, this.FileEncoding);
		}
		#endregion
		

		#region "Saving INI file (Writing)"

		/// <summary>
		/// Writes ToString output while holding the writer lock and SyncRoot, and closes the writer
		/// itself; the finally block restores the lock and the watcher even if writing throws.
		/// </summary>
		void Save(StreamWriter writer)
		{
			try {
				if (!(this.fileWatcher is null))
					this.fileWatcher.EnableRaisingEvents = false;
				this.rwLock.AcquireWriterLock(-1);
				lock (((ICollection)this).SyncRoot) {
					writer.Write(this.ToString());
					writer.Close();
				}
			}
			finally {
				this.rwLock.ReleaseWriterLock();
				if (!(this.fileWatcher is null))
					this.fileWatcher.EnableRaisingEvents = true;
			}
		}

		/// <summary>
		/// File.CreateText creates or overwrites the file as UTF-8; the timestamp is recorded after
		/// writing, so CanOverWrite is true right after a save.
		/// </summary>
		public void Save(string path)
		{
			using (var writer = File.CreateText(path)) {
				this.fileEncording = writer.Encoding;
				this.Save(writer);
				this.FileName = path;
				this.lastWriteTime = new FileInfo(this.FileName).LastWriteTime;
			}
		}

		/// <summary>
		/// Passing false to StreamWriter overwrites any existing file instead of appending.
		/// </summary>
		public void Save(string path, System.Text.Encoding encoding)
		{
			using (var writer = new StreamWriter(path, false, encoding)) {
				this.fileEncording = writer.Encoding;
				this.Save(writer);
				this.FileName = path;
				this.lastWriteTime = new FileInfo(this.FileName).LastWriteTime;
			}
		}

		/// <summary>
		/// Uses the stored encoding the same way the argument-less Load does.
		/// </summary>
		public void Save()
		{
			if (this.FileEncoding is null || Encoding.UTF8.Equals(this.FileEncoding))
				this.Save(this.FileName);
			else
				this.Save(this.FileName, this.FileEncoding);
		}
		#endregion


		#region "IDictionary Content Handling"

		/// <summary>
		/// A null or empty name throws ArgumentNullException; the setter also requires HasKey and a
		/// SectionName equal to the index ignoring case, then replaces the section or appends it.
		/// </summary>
		public new IniFileSection this[string section] {
			get {
				if (string.IsNullOrEmpty(section)) {
					throw new ArgumentNullException();
				}
                return base[section];
            }
            set {
				if (string.IsNullOrEmpty(section) || value is null) {
					throw new ArgumentNullException();
				}
				if (!value.HasKey() || !section.Equals(value.SectionName, StringComparison.OrdinalIgnoreCase)) {
					throw new ArgumentException();
				}
				lock (((ICollection)this).SyncRoot) {
					if (this.ContainsKey(section)) {
                        base[section] = value;
					}
					else {
						base.Add(section, value);
					}
				}
            }
        }

        /// <summary>
        /// The section's own SectionName becomes its key.
        /// </summary>
        public void Add(IniFileSection value)
		{
			if (value is null) {
				throw new ArgumentNullException();
			}
            Add(value.SectionName, value);
        }

		public void Add(string section, IniFileSection value)
		{
			if (string.IsNullOrEmpty(section) || value is null) {
				throw new ArgumentNullException();
			}
			if (!value.HasKey() || !section.Equals(value.SectionName, StringComparison.OrdinalIgnoreCase)) {
				throw new ArgumentException();
			}

			lock (((ICollection)this).SyncRoot) {
                base.Add(section, value);
			}
        }

		/// <summary>
		/// Same checks as Add, but the section is placed at the given position in the stored order.
		/// </summary>
		public void Insert(int index, string section, IniFileSection value)
		{
			if (string.IsNullOrEmpty(section) || value is null) {
				throw new ArgumentNullException();
			}
			if (!value.HasKey() || !section.Equals(value.SectionName, StringComparison.OrdinalIgnoreCase)) {
				throw new ArgumentException();
			}

			lock (((ICollection)this).SyncRoot) {
				base.Insert(index, section, value);
			}
		}

		/// <summary>
		/// Returns a snapshot array, so later changes do not affect it.
		/// </summary>
		public string[] Keys()
		{
			return base.Keys.ToArray();
		}

		public string[] Keys(string section)
		{
			return this[section].Keys.ToArray();
		}

		/// <summary>
		/// Throws through the indexers when the section or key is missing.
		/// </summary>
		public string[] Values(string section, string key)
		{
			return this[section][key].Values;
		}

		/// <summary>
		/// Any failure gives a one-element array holding defaultValue.
		/// </summary>
		public string[] Values(string section, string key, string defaultValue)
		{
			try {
				return this.Values(section, key);
			}
			catch {
			}
			return new string[] { defaultValue };
		}

		/// <summary>
		/// The wildcard pattern is converted by WildcardToRegexPattern and then matched key by key.
		/// </summary>
		public string[] Matches(string section, string pattern)
		{
			return this.Matches(section, new Regex(pattern.WildcardToRegexPattern()));
		}

		/// <summary>
		/// A null regex gives an empty array; values of every matching key are concatenated in key
		/// order.
		/// </summary>
		public string[] Matches(string section, Regex regex)
		{
			var values = new List<string>();
			if (!(regex is null)) {
				foreach (var key in this.Keys(section)) {
					if (regex.IsMatch(key)) {
						values.AddRange(this.Values(section, key));
					}
				}
			}
			return values.ToArray();
		}

        /// <summary>
        /// Returns the Value of the stored IniFileValue; a missing section or key throws.
        /// </summary>
        public string Get(string section, string key)
        {
            return this[section][key].Value;
        }

        public string Get(string section, string key, string defaultValue)
        {
            try {
				return this.Get(section, key);
            }
            catch {
			}
			return defaultValue;
        }

		/// <summary>
		/// Any failure, including one inside GetBoolean, returns defaultValue.
		/// </summary>
		public bool Get(string section, string key, bool defaultValue)
		{
			try {
				if (this[section][key].GetBoolean()) {
					return true;
				}
				return false;
			}
			catch {
			}
			return defaultValue;
		}

		/// <summary>
		/// Example: a missing key with defaultValue null returns 0; with 5 it returns 5.
		/// </summary>
		public int Get(string section, string key, int? defaultValue, Range<int> range)
		{
			try {
				return this[section][key].GetValue(range);
			}
			catch {
			}
			return (defaultValue is null)? 0 : (int)defaultValue;
		}

		public string Get(string section, string key, string defaultValue, IEnumerable<string> candidate)
		{
			try {
				return this[section][key].GetValue(candidate);
			}
			catch {
			}
			return defaultValue;
		}

		/// <summary>
		/// An existing key gets values appended, and an empty or null array leaves it unchanged;
		/// otherwise Set creates the key and, if needed, the section.
		/// </summary>
		public void Add(string section, string key, params string[] values)
		{
			if (string.IsNullOrEmpty(section) || string.IsNullOrEmpty(key)) {
				throw new ArgumentNullException();
			}
			if (this.ContainsKey(section) && this[section].ContainsKey(key)) {
				if (values?.Length > 0) {
					this[section][key].AddValues(values);
				}
			}
			else {
				this.Set(section, key, values);
			}
		}

		/// <summary>
		/// On an existing key a null or empty array, or an empty first value, removes the key:
		/// Set("s", "k", "") deletes k. New keys and sections are created only when at least one
		/// value is given.
		/// </summary>
		public void Set(string section, string key, params string[] values)
		{
			if (string.IsNullOrEmpty(section) || string.IsNullOrEmpty(key)) {
				throw new ArgumentNullException();
			}
			if (this.ContainsKey(section)) {
				if (this[section].ContainsKey(key)) {
					// Remove
					if (values is null || values.Length < 1 || string.IsNullOrEmpty(values[0])) {
						this[section].Remove(key);
					}
					// Set
					else {
						this[section][key].SetValues(values);
					}
				}
				else if (values?.Length > 0) {
					IniFileValue inivalue = new IniFileValue(key, values);
					this[section].Add(key, inivalue);
				}
			}
			else if (values?.Length > 0) {
				IniFileValue inivalue = new IniFileValue(key, values);
				IniFileSection inisection = new IniFileSection(section);
				inisection.Add(key, inivalue);
				this.Add(section, inisection);
			}
		}

		/// <summary>
		/// Does nothing unless the section, the key and at least one value are present; empty
		/// values are skipped.
		/// </summary>
		public void Remove(string section, string key, params string[] values)
		{
			if(!string.IsNullOrEmpty(section) && this.ContainsKey(section) && !string.IsNullOrEmpty(key) && this[section].ContainsKey(key) && values?.Length > 0) {
				foreach(string value in values) {
					if(!string.IsNullOrEmpty(value)) {
						this[section][key].Remove(value);
					}
				}
			}
		}

		/// <summary>
		/// An empty key clears every key of the section but keeps the section itself.
		/// </summary>
		public void Remove(string section, string key)
		{
			if(!string.IsNullOrEmpty(section) && this.ContainsKey(section)) {
				if(string.IsNullOrEmpty(key)) {
					this[section].Clear();
				} else if (this[section].ContainsKey(key)) {
					this[section].Remove(key);
				}
			}
		}

		/// <summary>
		/// An empty or null name clears every section.
		/// </summary>
		public new void Remove(string section)
		{
			lock (((ICollection)this).SyncRoot) {
				if (string.IsNullOrEmpty(section)) {
					base.Clear();
				}
				else if (this.ContainsKey(section)) {
					base.Remove(section);
				}
			}
		}

		public new void Clear()
		{
			lock (((ICollection)this).SyncRoot) {
				base.Clear();
			}
		}
		#endregion


		#region "operator override"
		/// <summary>
		/// Both operators change and return the left operand, so x + y also modifies x.
		/// </summary>
		public static IniFile operator +(IniFile x, IniFile y)
		{
			x.Union(y);
			return x;
		}

		public static IniFile operator -(IniFile x, IniFile y)
		{
			x.Except(y);
			return x;
		}
		#endregion
	}
}
