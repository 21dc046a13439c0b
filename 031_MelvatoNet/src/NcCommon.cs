/*
 * Defines network payload types that each turn their fields into a versioned byte record and back:
 * drive information, lists of leaf and drive records, a file transfer job, a string-to-double map
 * and a single integer. Each type overrides the NcBaseData hooks for its model name, clearing,
 * writing, reading and a size estimate. The read order in each Deserialization method must mirror
 * the write order of its Serialization method byte for byte. Strings travel as UTF-16 bytes behind
 * a length passed through ConvertToNet, and the drive and transfer records end in two SHARP bytes
 * that the reader skips.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Security;
using Melvato.Util;

namespace Melvato.Net
{
	/// <summary>
	/// Describes one drive and can also act as a comparer that matches drives or drive names
	/// through FileUtil.CompareFileName.
	/// </summary>
	public class NcDriveData : NcBaseData, IEqualityComparer<NcDriveData>, IEqualityComparer<string> {
		protected override string GetDataModelName() { return "NcDriveData"; }

		protected override void ClearInData() {
			Name				= null;
			VolumeLabel			= null;
			DriveFormat			= null;
			DriveType			= DriveType.Unknown;
			// A cleared record counts as ready even though its sizes are zero.
			IsReady				= true;
			AvailableFreeSpace	= 0;
			TotalFreeSpace		= 0;
			TotalSize			= 0;
		}

		/// <summary>
		/// Writes the record as: version byte, three length-prefixed UTF-16 strings, the drive type
		/// as Int64, a ready byte, three Int64 sizes and two SHARP bytes. Example: Name "C:\" has 3
		/// chars, so it is written as length 6 followed by 6 bytes.
		/// </summary>
		protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter) {
			byte[] abytes = null;

			// VERSION
			bwriter.Write(_MACHINE_ENDIAN_VERSION_);

			// A null or empty string is sent only as length 0, so the reader cannot tell null from
			// empty.
			if (this.Name != null && this.Name.Length > 0) {
				abytes = Encoding.Unicode.GetBytes(this.Name);
				bwriter.Write(ConvertToNet(abytes.Length));
				bwriter.Write(abytes);
			} else {
				bwriter.Write(ConvertToNet(0));					// Length
			}

			if (this.VolumeLabel != null && this.VolumeLabel.Length > 0) {
				abytes = Encoding.Unicode.GetBytes(this.VolumeLabel);
				bwriter.Write(ConvertToNet(abytes.Length));
				bwriter.Write(abytes);
			} else {
				bwriter.Write(ConvertToNet(0));					// Length
			}

			if (this.DriveFormat != null && this.DriveFormat.Length > 0) {
				abytes = Encoding.Unicode.GetBytes(this.DriveFormat);
				bwriter.Write(ConvertToNet(abytes.Length));
				bwriter.Write(abytes);
			} else {
				bwriter.Write(ConvertToNet(0));					// Length
			}

			// The enum is widened to Int64 on the wire, and DeserializationBytesToData reads it
			// back with ReadInt64.
			bwriter.Write(ConvertToNet((Int64)this.DriveType));

			// The reader treats only A as true, so any other byte comes back as not ready.
			bwriter.Write(this.IsReady ? A : Z);

			bwriter.Write(ConvertToNet(AvailableFreeSpace));
			bwriter.Write(ConvertToNet(TotalFreeSpace));
			bwriter.Write(ConvertToNet(TotalSize));

			bwriter.Write(SHARP);
			bwriter.Write(SHARP);	// For Double Check Error
		}

		/// <summary>
		/// Reads fields in the same order SerializationDataToBytes wrote them and fills this
		/// instance in place rather than building a new one.
		/// </summary>
		protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader) {
			Int32 len;
			byte[] abytes = null;

			breader.ReadByte();		// Version Skip

			len = ConvertFromNet(breader.ReadInt32());

			// A zero length leaves the field as it was before the read.
			if (len > 0) {
				abytes = ReadChunk(breader, len);
				this.Name = Encoding.Unicode.GetString(abytes);
			}

			len = ConvertFromNet(breader.ReadInt32());

			if (len > 0) {
				abytes = ReadChunk(breader, len);
				this.VolumeLabel = Encoding.Unicode.GetString(abytes);
			}

			len = ConvertFromNet(breader.ReadInt32());

			if (len > 0) {
				abytes = ReadChunk(breader, len);
				this.DriveFormat = Encoding.Unicode.GetString(abytes);
			}

			this.DriveType = (DriveType)ConvertFromNet(breader.ReadInt64());

			this.IsReady = (breader.ReadByte() == A);

			AvailableFreeSpace	= ConvertFromNet(breader.ReadInt64());
			TotalFreeSpace		= ConvertFromNet(breader.ReadInt64());
			TotalSize			= ConvertFromNet(breader.ReadInt64());

			// The two trailing SHARP bytes are consumed without checking their value.
			breader.ReadByte();
			breader.ReadByte();

			return null;
		}

		/// <summary>
		/// Rejects a length that is negative or longer than the bytes left, so a bad length fails
		/// with EndOfStreamException instead of returning a short array. Example: stream length
		/// 100, position 90, len 12 gives 12 &gt; 10, so it throws.
		/// </summary>
		private static byte[] ReadChunk(BinaryReader breader, Int32 len) {
			Stream s = breader.BaseStream;
			if (len < 0 || len > s.Length - s.Position) {
				throw new EndOfStreamException();
			}
			return breader.ReadBytes(len);
		}

		/// <summary>
		/// Size estimate that grows only with Name; the other strings are not counted.
		/// </summary>
		protected override Int32 GetGuessDataLengthOfSerialization() {
			int nameLength = (Name != null) ? Name.Length : 0;
			return 7 + nameLength*PER_CHAR_N_BYTES + 4 + 4 + 8 + 8 + 1;
		}

		public NcDriveData() : base() {
		}

		public NcDriveData(DriveInfo drinfo) {
			SetDriveInfo(drinfo);
		}

		/// <summary>
		/// DriveInfo throws for most properties on a drive that is not ready, so only Name and
		/// IsReady are read first and the rest only when ready.
		/// </summary>
		public void SetDriveInfo(DriveInfo drinfo) {
			this.Name = drinfo.Name;
			this.IsReady = drinfo.IsReady;

			if (this.IsReady) {
				this.DriveFormat		= drinfo.DriveFormat;
				this.DriveType			= drinfo.DriveType;
				this.AvailableFreeSpace = drinfo.AvailableFreeSpace;
				this.TotalFreeSpace		= drinfo.TotalFreeSpace;
				this.TotalSize			= drinfo.TotalSize;

				// A failure to read the label is ignored, leaving VolumeLabel at its previous
				// value while the other fields are still filled.
				try {
					VolumeLabel = drinfo.VolumeLabel;
				} catch (IOException) {
				} catch (SecurityException) {
				} catch (UnauthorizedAccessException) {
				}
			}
		}

		public string Name { get; set; }

		public string VolumeLabel { get; set; }

		public string DriveFormat { get; set; }

		public DriveType DriveType { get; set; }

		public bool IsReady { get; set; }

		public Int64 AvailableFreeSpace { get; set; }

		public Int64 TotalFreeSpace { get; set; }

		public Int64 TotalSize { get; set; }

		bool IEqualityComparer<NcDriveData>.Equals(NcDriveData src, NcDriveData dst) {
			return FileUtil.CompareFileName(src.Name, dst.Name);
		}

		int IEqualityComparer<NcDriveData>.GetHashCode(NcDriveData wsf) {
			return wsf.Name.GetHashCode();
		}

		bool IEqualityComparer<string>.Equals(string src, string dst) {
			return FileUtil.CompareFileName(src, dst);
		}

		int IEqualityComparer<string>.GetHashCode(string name) {
			return name.GetHashCode();
		}
	}

	/// <summary>
	/// Typed view over the base list, where every element is stored as NcBaseData.
	/// </summary>
	public class NcLeafDataList : NcBaseDataList {
		protected override string GetDataModelName() { return "NcLeafDataList"; }

		public NcLeafDataList() : base() {
		}

		public NcLeafDataList(List<NcLeafData> l) {
			this.LeafListData = l;
		}

		public List<NcLeafData> LeafListData {
			get {
				// Builds a new list on each get, so adding to or removing from the returned list
				// does not change ListValue; a stored element of another type makes the cast throw
				// InvalidCastException.
				List<NcLeafData> rtnList = new List<NcLeafData>(ListValue.Count);

				foreach (var val in ListValue) {
					rtnList.Add((NcLeafData)val);
				}

				return rtnList;
			}
			set {
				// Replaces the whole stored list; a later change to the list passed in is not
				// seen.
				List<NcBaseData> valList = new List<NcBaseData>(value.Count);

				foreach (var val in value) {
					valList.Add(val as NcBaseData);
				}

				ListValue = valList;
			}
		}
	}

	public class NcDriveDataList : NcBaseDataList {
		protected override string GetDataModelName() { return "NcDriveDataList"; }

		public NcDriveDataList() : base() {
		}

		public NcDriveDataList(List<NcDriveData> l) {
			this.DriveListData = l;
		}

		/// <summary>
		/// Same copy-on-get and replace-on-set behaviour as LeafListData, for drive records.
		/// </summary>
		public List<NcDriveData> DriveListData {
			get {
				List<NcDriveData> rtnList = new List<NcDriveData>(ListValue.Count);

				foreach (var val in ListValue) {
					rtnList.Add((NcDriveData)val);
				}

				return rtnList;
			}
			set {
				List<NcBaseData> valList = new List<NcBaseData>(value.Count);

				foreach (var val in value) {
					valList.Add(val as NcBaseData);
				}

				ListValue = valList;
			}
		}
	}

	/// <summary>
	/// A transfer job: direction, option flags and the file pairs to move, which are serialized
	/// together as one record.
	/// </summary>
	public class NcTransferFileList : NcBaseData {
		private List<FilePair>	fileList	= new List<FilePair>();

		/// <summary>
		/// Not serialized; these three fields, like the callback, are kept only on the local
		/// instance, except ftDirection, which is written as one byte.
		/// </summary>
		internal int							startFileCount;
		internal NcSession.FilesTransferCallbackDelegate	calback;
		internal FileTransDirection	ftDirection;

		protected override string GetDataModelName() { return "NcTransferFileList"; }

		protected override void ClearInData() {
			this.fileList.Clear();
			this.IsFileDate = false;
			this.IsOverwrite = false;
			this.IsAttribute = false;
			this.IsFileStream = false;
			this.IsAutoCreateDirectory = false;
			this.IsCheckedHash = false;

			SuccessTransferFileNum = 0;
		}

		/// <summary>
		/// Writes version, direction, six flag bytes, the success count, then per file: local and
		/// remote paths, size, optional hash, stream block, write time and attributes.
		/// </summary>
		protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter) {
			byte[] tmpBytes = null;

			// VERSION
			bwriter.Write(_MACHINE_ENDIAN_VERSION_);

			bwriter.Write((byte)this.ftDirection);

			bwriter.Write(this.IsFileDate ? A : Z);
			bwriter.Write(this.IsOverwrite ? A : Z);
			bwriter.Write(this.IsAttribute ? A : Z);
			bwriter.Write(this.IsFileStream ? A : Z);
			bwriter.Write(this.IsAutoCreateDirectory ? A : Z);
			bwriter.Write(this.IsCheckedHash ? A : Z);

			// This Int64 is written without ConvertToNet, and the reader reads it without
			// ConvertFromNet, so both sides must keep it in the writer's order.
			bwriter.Write(SuccessTransferFileNum);

			bwriter.Write(ConvertToNet(this.fileList.Count));

			if (this.fileList.Count > 0) {
				foreach (var val in this.fileList) {
					tmpBytes = Encoding.Unicode.GetBytes(val.LocalFile);
					bwriter.Write(ConvertToNet(tmpBytes.Length));
					bwriter.Write(tmpBytes);

					tmpBytes = Encoding.Unicode.GetBytes(val.RemoteFile);
					bwriter.Write(ConvertToNet(tmpBytes.Length));
					bwriter.Write(tmpBytes);

					bwriter.Write(ConvertToNet(val.FileSize));

					// The hash field exists only when IsCheckedHash is set, so reader and writer
					// must agree on that flag, which is sent earlier in this record.
					if (this.IsCheckedHash) {
						tmpBytes = Encoding.Unicode.GetBytes(val.FileHash);
						bwriter.Write(ConvertToNet(tmpBytes.Length));
						bwriter.Write(tmpBytes);
					}

					// Marker 0 means a stream table follows: a count, then per entry a string key
					// and a length-prefixed byte array; marker 255 means none.
					if (this.IsFileStream && val.fileStreamDic != null) {
						bwriter.Write((byte)0);
						bwriter.Write(ConvertToNet(val.fileStreamDic.Count));
						foreach (var entry in val.fileStreamDic) {
							WriteString(bwriter, entry.Key);
							byte[] bytes = entry.Value;

							bwriter.Write(ConvertToNet(bytes.Length));
							bwriter.Write(bytes);
						}
					} else {
						bwriter.Write((byte)255);	// null stream
					}

					bwriter.Write(ConvertToNet(val.lastWriteTime));
					bwriter.Write(ConvertToNet(val.fileAttributes));
				}
			}

			bwriter.Write(SHARP);
			bwriter.Write(SHARP);	// For Double Check Error
		}

		/// <summary>
		/// Reads the record back and copies the list-level flags into every FilePair it creates
		/// before adding it.
		/// </summary>
		protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader) {
			Int32 len;
			byte[] abytes = null;

			breader.ReadByte();		// Version Skip

			this.ftDirection = (FileTransDirection)breader.ReadByte();

			this.IsFileDate = (breader.ReadByte() == A);
			this.IsOverwrite = (breader.ReadByte() == A);
			this.IsAttribute = (breader.ReadByte() == A);
			this.IsFileStream = (breader.ReadByte() == A);
			this.IsAutoCreateDirectory = (breader.ReadByte() == A);
			this.IsCheckedHash = (breader.ReadByte() == A);

			this.SuccessTransferFileNum = breader.ReadInt64();

			Int32 fileCnt = ConvertFromNet(breader.ReadInt32());

			if (fileCnt > 0) {
				for (Int32 i = 0; i < fileCnt; ++i) {
					FilePair val = new FilePair();
					val.IsFileDate = this.IsFileDate;
					val.IsOverwrite = this.IsOverwrite;
					val.IsAttribute = this.IsAttribute;
					val.IsFileStream = this.IsFileStream;
					val.IsAutoCreateDirectory = this.IsAutoCreateDirectory;
					val.IsCheckedHash = this.IsCheckedHash;

					len = ConvertFromNet(breader.ReadInt32());
					abytes = ReadChunk(breader, len);
					val.LocalFile = Encoding.Unicode.GetString(abytes);

					len = ConvertFromNet(breader.ReadInt32());
					abytes = ReadChunk(breader, len);
					val.RemoteFile = Encoding.Unicode.GetString(abytes);

					val.FileSize = ConvertFromNet(breader.ReadInt64());

					if (this.IsCheckedHash) {
						len = ConvertFromNet(breader.ReadInt32());
						abytes = ReadChunk(breader, len);
						val.FileHash = Encoding.Unicode.GetString(abytes);
					}
					
					// Any marker other than 0 is taken as no streams, regardless of the
					// IsFileStream flag.
					if (breader.ReadByte() == 0) {
						var streamCount = ConvertFromNet(breader.ReadInt32());

						for (int j = 0; j < streamCount; j++) {
							var key = ReadString(breader);
							var bylen = ConvertFromNet(breader.ReadInt32());
							var bytes = ReadChunk(breader, bylen);
							// Dictionary.Add throws on a repeated key, so a record with a
							// duplicate stream name fails here.
							val.fileStreamDic.Add(key, bytes);
						}
					}

					val.lastWriteTime = ConvertFromNet(breader.ReadInt64());
					val.fileAttributes = ConvertFromNet(breader.ReadInt64());

					this.AddTransfeFile(val);
				}
			}

			breader.ReadByte();
			breader.ReadByte();

			return null;
		}

		private static byte[] ReadChunk(BinaryReader breader, Int32 len) {
			Stream s = breader.BaseStream;
			if (len < 0 || len > s.Length - s.Position) {
				throw new EndOfStreamException();
			}
			return breader.ReadBytes(len);
		}

		/// <summary>
		/// Rough buffer estimate: 40 chars per path, two bytes per char. Example: 3 files gives
		/// 3*40*2+20 = 260.
		/// </summary>
		protected override Int32 GetGuessDataLengthOfSerialization() {
			if (fileList != null) {
				return fileList.Count * 40 * 2 + 20;
			} else {
				return 20;
			}
		}

		public NcTransferFileList() : base() {
			this.IsFileDate = false;
			this.IsOverwrite = false;
			this.IsAttribute = false;
			this.IsFileStream = false;
			this.IsAutoCreateDirectory = false;
			this.IsCheckedHash = false;
		}

		/// <summary>
		/// Copies the list's current flags into the new pair, so changing a flag later does not
		/// affect pairs already added.
		/// </summary>
		public void AddTransfeFile(string local, string remote) {
			FilePair pair =  new FilePair(local, remote);
			pair.IsFileDate = this.IsFileDate;
			pair.IsOverwrite = this.IsOverwrite;
			pair.IsAttribute = this.IsAttribute;
			pair.IsFileStream = this.IsFileStream;
			pair.IsAutoCreateDirectory = this.IsAutoCreateDirectory;
			pair.IsCheckedHash = this.IsCheckedHash;
			this.fileList.Add(pair);
		}

		/// <summary>
		/// Adds the pair as given, keeping its own flags.
		/// </summary>
		public void AddTransfeFile(FilePair fp) {
			this.fileList.Add(fp);
		}

		/// <summary>
		/// Returns the internal list itself, so changes to it change what gets serialized.
		/// </summary>
		public List<FilePair> GetTransfeFiles() {
			return this.fileList;
		}

		public void SortTransferFiles() {
			// Orders pairs by ascending FileSize. Example: sizes 300, 10, 50 become 10, 50, 300;
			// pairs of equal size may be reordered.
			this.fileList.Sort(delegate(FilePair x, FilePair y) {
				return x.FileSize.CompareTo(y.FileSize);
			});
		}

		public bool IsFileDate { get; set; }
		public bool IsOverwrite { get; set; }
		public bool IsAttribute { get; set; }
		public bool IsFileStream { get; set; }
		public bool IsAutoCreateDirectory { get; set; }
		public bool IsCheckedHash { get; set; }
		public Int64 SuccessTransferFileNum { get; set; }
	}

	/// <summary>
	/// One source and destination path with size, hash, write time, attributes and named stream
	/// data sent with it.
	/// </summary>
	public class FilePair {
		internal long lastWriteTime;
		internal long fileAttributes;

		public bool IsFileDate { get; set; }
		public bool IsOverwrite { get; set; }
		internal bool IsAttribute { get; set; }
		internal bool IsFileStream {get;set;}
		internal bool IsCheckedHash {get;set;}
		public bool IsAutoCreateDirectory { get; set; }
		internal Dictionary<string, byte[]> fileStreamDic = new Dictionary<string, byte[]>();
		/// <summary>
		/// Starts empty, so a pair with no hash set still writes a zero-length hash.
		/// </summary>
		private string fileHash = string.Empty;

		public FilePair(){
		}

		public FilePair(string local, string remote) { 
			this.LocalFile = local;
			this.RemoteFile = remote;
		}

		public string LocalFile { get; set; }
		public string RemoteFile { get; set; }

		public long FileSize { get; set; }
		public string FileHash {
			get { return this.fileHash; }
			set { this.fileHash = value; }
		}

		internal bool HasFileStream() {
			return (fileStreamDic != null && fileStreamDic.Count > 0);
		}

		public bool SetSecurityAttr { get; set; }
	}

	/// <summary>
	/// Map from string to double, sent as a count followed by one entry per key.
	/// </summary>
	public class NcDoubleDictionaryData : NcBaseData {
		private Dictionary<string, double>	dic = new Dictionary<string, double>();

		protected override string GetDataModelName() { return "NcDoubleDictionaryData"; }

		protected override void ClearInData() {
			dic.Clear();
		}

		protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter) {
			bwriter.Write(_MACHINE_ENDIAN_VERSION_);

			// An empty map is sent as a version byte and a zero count only.
			if (dic.Count <= 0) {
				bwriter.Write(ConvertToNet(0));
				return;
			}

			bwriter.Write(ConvertToNet(dic.Count));

			foreach (var key in dic.Keys) {
				// Each entry starts with a marker byte 64 that the reader skips without checking.
				bwriter.Write((byte)64);

				WriteString(bwriter, key);
				bwriter.Write(dic[key]);
			}
		}

		/// <summary>
		/// Adds the read entries to the current map rather than replacing it, except a zero or
		/// negative count clears it.
		/// </summary>
		protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader) {
			breader.ReadByte();		// Version Skip

			var cnt = ConvertFromNet(breader.ReadInt32());

			if (cnt <= 0) {
				ClearInData();
				return null;
			}

			for (var i = 0; i < cnt; i++) {
				breader.ReadByte();

				var key = ReadString(breader);
				var val = breader.ReadDouble();

				// Add throws ArgumentException if a read key is already in the map.
				Add(key, val);
			}

			return null;
		}

		protected override int GetGuessDataLengthOfSerialization() {
			if (dic.Count <= 0) {
				return 10;
			}

			// Estimate of 120 bytes per entry. Example: 5 entries gives 600.
			return dic.Count * 120;
		}

		public NcDoubleDictionaryData() : base() { }

		public Dictionary<string, double> Value {
			get { return this.dic; }
			set { this.dic = value; }
		}

		public void Add(string key, double Value) {
			this.dic.Add(key, Value);
		}

		public bool ContainsKey(string key) {
			return this.dic.ContainsKey(key);
		}

		/// <summary>
		/// A missing key gives 0, the same as a stored 0.
		/// </summary>
		public double GetValue(string key) {
			if (this.dic.ContainsKey(key)) {
				return this.dic[key];
			}

			return 0;
		}

		public Int32 GetValueAsInt(string key, Int32 defValue) {
			if (this.dic.ContainsKey(key)) {
				// The cast truncates toward zero. Example: 3.9 becomes 3 and -3.9 becomes -3.
				return (Int32)this.dic[key];
			}

			return (Int32)defValue; 
		}

		public Int64 GetValueAsLong(string key, Int64 defValue) {
			if (this.dic.ContainsKey(key)) {
				return (Int64)this.dic[key];
			}

			return (Int64)defValue; 
		}
	}

	public class NcIntegerData : NcBaseData {
		protected override string GetDataModelName() { return "NcIntegerData"; }

		protected override void ClearInData() {
			this.IntValue = 0;
		}

		/// <summary>
		/// Fixed 6-byte record: version byte 0, the value through ConvertToNet, and a trailing byte
		/// 255.
		/// </summary>
		protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter) {
			// VERSION
			bwriter.Write((byte)0);

			bwriter.Write(ConvertToNet(IntValue));

			bwriter.Write((byte)255);
		}

		protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader) {
			breader.ReadByte();		// Version Skip

			this.IntValue = ConvertFromNet(breader.ReadInt32());

			// The trailing 255 byte is skipped without checking.
			breader.ReadByte();

			return null;
		}

		protected override Int32 GetGuessDataLengthOfSerialization() {
			return 1 + 4 + 1;
		}

		public NcIntegerData() : base() {
		}

		public NcIntegerData(Int32 val) {
			this.IntValue = val;
		}

		public Int32 IntValue { get; set; }
	}

}
