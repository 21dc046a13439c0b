/*
 * Carries one file transfer's request and metadata between client and server, turns it into a byte
 * layout and back, and does the file work on each end. Before a transfer, BeforeProcessClientSide
 * or BeforeProcessServerSide resolves the path for its own side and checks the target directory
 * and the overwrite rule. On the sending end it reads size, timestamp, attributes, alternate
 * streams and hash from the source file; on the receiving end it picks a temporary file path for
 * the incoming data. After the data lands, the After methods swap the temporary file in for the
 * target and apply the carried metadata, checking the hash when asked. Static members cache policy
 * values and record which drives already have a temporary directory registered for deletion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Melvato.Util;
using Melvato.Common;
using System.Threading;
using Melvato.Util.IO;
using System.Reflection;

namespace Melvato.Net
{
    /// <summary>
    /// For a Put, the client reads the source file and the server writes it; for a Get, the roles
    /// swap. The TransferTarget paths are worked out separately on each side and are not part of
    /// the serialized bytes.
    /// </summary>
    class TransFileData : NcBaseData
    {
        /// <summary>
        /// Selects which branch every Before and After method takes. Log texts tie Put to
        /// client-to-server and Get to client-from-server. None, set by ClearInData, matches
        /// neither branch, so those methods then only resolve paths.
        /// </summary>
        internal FileTransDirection ftDirection;

        public Exception ErrorException
        {
            get;
            set;
        }

        /// <summary>
        /// The finalizer removes a leftover temporary file, so an object that is dropped without
        /// CleanGarbage still tries to clean up on its own.
        /// </summary>
        ~TransFileData()
        {
            this.DeleteTransferTempFile();
        }
        /// <summary>
        /// The error flag, message and event below are filled in only by the static
        /// AfterProcessServerSide, which reports failures through them instead of throwing.
        /// </summary>
        bool afterProcessServerSideErrorFlag;
        public string AfterProcessServerSideErrorMsg
        {
            get { return afterProcessServerSideErrorMsg; }
            set { afterProcessServerSideErrorMsg = value; }
        }
        string afterProcessServerSideErrorMsg;
        public bool AfterProcessServerSideErrorFlag
        {
            get { return afterProcessServerSideErrorFlag; }
            set { afterProcessServerSideErrorFlag = value; }
        }
        public ManualResetEvent AfterProcessServerSideEvent
        {
            get { return this.afterProcessServerSideEvent; }
        }
        /// <summary>
        /// Created non-signaled. A ManualResetEvent stays signaled once Set, so every later wait on
        /// it returns at once.
        /// </summary>
        internal ManualResetEvent afterProcessServerSideEvent = new ManualResetEvent(false);

        protected override string GetDataModelName()
        {
            return "TransFileData";
        }
        /// <summary>
        /// Resets every serialized field plus the per-side target paths. fileStreamDic becomes null
        /// here, so a later deserialization starts an empty stream set rather than adding to old
        /// entries.
        /// </summary>
        protected override void ClearInData()
        {
            ftDirection = FileTransDirection.None;
            LocalFile = null;
            LocalOriginalFile = null;
            RemoteFile = null;
            RemoteOriginalFile = null;
            FileSize = 0;
            IsFileDate = false;
            IsOverwrite = false;
            IsAttribute = false;
            IsFileStream = false;
            IsCheckedHash = false;
            IsAutoCreateDirectory = false;
            FileHashString = null;

            this.lastWriteTime = 0;
            this.fileAttributes = 0;
            this.fileStreamDic = null;

            this.TransferTargetOriginalFilePath = null;
            this.TransferTargetTemporaryFilePath = null;

        }
        /// <summary>
        /// The order of writes here must match DeserializationBytesToData field for field, because
        /// the format has no tags. Booleans and the stream marker are written as 0 for true and
        /// 0xff for false.
        /// </summary>
        protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
        {
            // A leading byte written as 1, which the reader skips without checking.
            bwriter.Write((byte)1);
            bwriter.Write((byte)ftDirection);
            WriteString(bwriter, LocalOriginalFile);
            WriteString(bwriter, LocalFile);
            WriteString(bwriter, RemoteOriginalFile);
            WriteString(bwriter, RemoteFile);
            WriteString(bwriter, FileHashString);
            // Numeric fields pass through ConvertToNet, and the reader undoes each one with
            // ConvertFromNet on a value of the same width.
            bwriter.Write(ConvertToNet(FileSize));
            bwriter.Write((byte)(IsFileDate ? 0 : 0xff));
            bwriter.Write((byte)(IsOverwrite ? 0 : 0xff));
            bwriter.Write((byte)(IsAttribute ? 0 : 0xff));
            bwriter.Write((byte)(IsFileStream ? 0 : 0xff));
            bwriter.Write((byte)(IsAutoCreateDirectory ? 0 : 0xff));
            bwriter.Write((byte)(IsCheckedHash ? 0 : 0xff));

            // The stream section is written only when the dictionary has at least one entry. Each
            // entry is a string name, a 4-byte length and the raw bytes. With two streams of 5 and
            // 0 bytes, that is marker 0, count 2, then name1, 5, five bytes, name2, 0.
            if (HasFileStream())
            {
                bwriter.Write((byte)0);//HasFileStream
                bwriter.Write(ConvertToNet(fileStreamDic.Count));
                foreach (string key in fileStreamDic.Keys)
                {
                    WriteString(bwriter, key);
                    byte[] content = fileStreamDic[key];
                    bwriter.Write(ConvertToNet(content.Length));
                    bwriter.Write(content);
                }
            }
            else
            {
                bwriter.Write((byte)0xff);//HasFileStream
            }
            // The timestamp and attributes are always sent, even when IsFileDate or IsAttribute is
            // false. The receiving side ignores them then.
            bwriter.Write(ConvertToNet(lastWriteTime));
            bwriter.Write(ConvertToNet(fileAttributes));

            // The closing byte is read and dropped by the reader, not compared.
            bwriter.Write((byte)0);//terminate
        }

        /// <summary>
        /// Fills this object in place and returns null. Paths are restored only as the Original and
        /// resolved names; the TransferTarget paths stay as they were.
        /// </summary>
        protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
        {
            breader.ReadByte();
            ftDirection = (FileTransDirection)breader.ReadByte();
            LocalOriginalFile = ReadString(breader, null);
            LocalFile = ReadString(breader, null);
            RemoteOriginalFile = ReadString(breader, null);
            RemoteFile = ReadString(breader, null);
            FileHashString = ReadString(breader, null);
            FileSize = ConvertFromNet(breader.ReadInt64());
            IsFileDate = breader.ReadByte() == 0;
            IsOverwrite = breader.ReadByte() == 0;
            IsAttribute = breader.ReadByte() == 0;
            IsFileStream = breader.ReadByte() == 0;
            IsAutoCreateDirectory = breader.ReadByte() == 0;
            IsCheckedHash = breader.ReadByte() == 0;
            // Entries go through AddFileStream, which uses Dictionary.Add, so a repeated stream
            // name in the data throws ArgumentException.
            if (breader.ReadByte() == 0)
            {
                int count = ConvertFromNet(breader.ReadInt32());
                for (int i = 0; i < count; i++)
                {
                    string key = ReadString(breader, null);
                    int len = ConvertFromNet(breader.ReadInt32());
                    byte[] content = breader.ReadBytes(len);
                    AddFileStream(key, content);
                }
            }
            lastWriteTime = ConvertFromNet(breader.ReadInt64());
            fileAttributes = ConvertFromNet(breader.ReadInt64());

            breader.ReadByte();//terminate

            return null;
        }

        /// <summary>
        /// Only a size estimate handed to the base class; the real length grows with the string
        /// lengths and stream contents.
        /// </summary>
        protected override int GetGuessDataLengthOfSerialization()
        {
            return CalculateDataSize(1, 3, 10, 256, 4, 10, 2);
        }

        public string TransferTargetOriginalFilePath
        {
            get;
            set;
        }
        public string TransferTargetTemporaryFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by the constructor or by deserialization. Each side resolves it into LocalFile
        /// or RemoteFile in its Before method.
        /// </summary>
        public string LocalOriginalFile
        {
            get;
            private set;
        }
        public string RemoteOriginalFile
        {
            get; 
            private set;
        }
        public string LocalFile
        {
            get;
            set;
        }
        public string RemoteFile
        {
            get;
            set;
        }
        public long FileSize
        {
            get;
            set;
        }
        public bool IsFileDate
        {
            get;
            set;
        }
        public bool IsOverwrite
        {
            get;
            set;
        }
        internal bool IsAttribute
        {
            get;
            set;
        }
        internal bool IsFileStream
        {
            get;
            set;
        }
        internal bool IsCheckedHash
        {
            get;
            set;
        }
        public bool IsAutoCreateDirectory
        {
            get;
            set;
        }
        public string FileHashString
        {
            get;
            set;
        }
        /// <summary>
        /// FILETIME ticks in UTC, filled by RetrieveInformationFromTargetFile and applied by
        /// SettingInformationToTargetFile when IsFileDate is set.
        /// </summary>
        internal long lastWriteTime;
        /// <summary>
        /// Holds a FileAttributes value, which is cast through int when read and cast back when
        /// applied.
        /// </summary>
        internal long fileAttributes;
        /// <summary>
        /// Maps alternate data stream names to their contents. Null until the first AddFileStream,
        /// so callers test HasFileStream before using it.
        /// </summary>
        internal Dictionary<string, byte[]> fileStreamDic;

        public TransFileData()
        {
            IsFileDate = false;
            IsOverwrite = false;
            IsAttribute = false;
            IsFileStream = false;
            IsAutoCreateDirectory = false;
            FileHashString = null;
        }

        /// <summary>
        /// Sets only the request. Size, hash, timestamp, attributes and streams are filled later by
        /// RetrieveInformationFromTargetFile on whichever side holds the source file.
        /// </summary>
        public TransFileData(FileTransDirection ftd, string localFile, string remoteFile, bool filedate, bool orverwrite, bool attr, bool stream, bool autodir, bool chkhash)
        {
            ftDirection = ftd;
            IsFileDate = filedate;
            IsOverwrite = orverwrite;
            IsAttribute = attr;
            IsFileStream = stream;
            IsAutoCreateDirectory = autodir;
            IsCheckedHash = chkhash;
            LocalOriginalFile = localFile;
            RemoteOriginalFile = remoteFile;
        }

        /// <summary>
        /// Creates the dictionary on first use. Dictionary.Add rejects a repeated name with an
        /// exception.
        /// </summary>
        private void AddFileStream(string name, byte[] data)
        {
            if (fileStreamDic == null)
            {
                fileStreamDic = new Dictionary<string, byte[]>();
            }
            fileStreamDic.Add(name, data);
        }
        internal bool HasFileStream()
        {
            return (fileStreamDic != null && fileStreamDic.Count > 0);
        }

        #region client-server process
        /// <summary>
        /// Runs on the client before the data moves. A path starting with "[" goes through
        /// NcEnvironment.ExpandMacro; any other path is used as is. RemoteFile is cleared here
        /// because only the server resolves it. hopeFlag is passed on to pick the hash function and
        /// must match the value the checking side uses, or the hashes differ.
        /// </summary>
        public void BeforeProcessClientSide(bool hopeFlag)
        {
            MethodBase self = MethodBase.GetCurrentMethod();
            if (LocalOriginalFile.StartsWith("["))
            {
                LocalFile = NcEnvironment.ExpandMacro(LocalOriginalFile);
            }
            else
            {
                LocalFile = LocalOriginalFile;
            }
            TransferTargetOriginalFilePath = LocalFile;
            TransferTargetTemporaryFilePath = null;
            RemoteFile = null;
            NetUtil.NcDebug(self, this, "#ファイル転送： BeforeProcessClientSide({0}): Target: {1}, {2}", ftDirection, TransferTargetOriginalFilePath, TransferTargetTemporaryFilePath);
            // For a Put, the client is the source, so the local file must exist before its size,
            // date, attributes, streams and hash are collected.
            if (ftDirection == FileTransDirection.Put)
            {
                if (!FileUtil.ExistFile(LocalFile))
                {
                    NcLogger.Error(self, "Put File(Client->Server): Not found '{0}'.", LocalFile);
                    throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2312"));
                }
                RetrieveInformationFromTargetFile(hopeFlag);
            }
            else if (ftDirection == FileTransDirection.Get)
            {
                // For a Get, data will go to a temporary file first. The real target is checked
                // now so the transfer fails before any data moves.
                TransferTargetTemporaryFilePath = this.MakeTransferTemporaryFilePath(LocalFile);

                string toFileDirectory = FileUtil.GetParentDirectoryOfFilePath(TransferTargetOriginalFilePath);
                if (!FileUtil.ExistDirectory(toFileDirectory))
                {
                    // A missing parent directory is created only when IsAutoCreateDirectory allows
                    // it. A creation failure is rethrown as a transfer exception carrying the
                    // original message.
                    if (IsAutoCreateDirectory)
                    {
                        try
                        {
                            FileUtil.CreateDirectory(toFileDirectory);
                        }
                        catch (NcFileOperationException ex)
                        {
                            throw new NcNetworkFileTransferException(
                                NcMessage.GetMessage("NNW-2311", ex.Message)
                            );
                        }
                    }
                    else
                    {
                        throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2310"));
                    }
                }
                // Without IsOverwrite, an existing local target stops the Get. With it, the old
                // file is deleted later in MoveTargetOriginalFile.
                if (!IsOverwrite)
                {
                    if (FileUtil.ExistFile(TransferTargetOriginalFilePath))
                    {
                        throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2309"));
                    }
                }
            }
        }
        /// <summary>
        /// The server-side mirror of BeforeProcessClientSide. It expands RemoteOriginalFile the
        /// same way, clears LocalFile, and swaps the Put and Get roles: Put prepares a temporary
        /// file and checks the target, and Get requires the source to exist and reads its metadata.
        /// </summary>
        public void BeforeProcessServerSide(bool hopeFlag)
        {
            MethodBase self = System.Reflection.MethodBase.GetCurrentMethod();
            NetUtil.NcDebug(self, this, "#ファイル転送： BeforeProcessServerSide({0}): RemoteOriginalFile= {1} TransferTargetOriginalFilePath={2}", ftDirection, RemoteOriginalFile, TransferTargetOriginalFilePath);
            if (RemoteOriginalFile.StartsWith("["))
            {
                RemoteFile = NcEnvironment.ExpandMacro(RemoteOriginalFile);
            }
            else
            {
                RemoteFile = RemoteOriginalFile;
            }
            TransferTargetOriginalFilePath = RemoteFile;
            TransferTargetTemporaryFilePath = null;
            LocalFile = null;
            NetUtil.NcDebug(self, this, "#ファイル転送： BeforeProcessServerSide({0}): Target= {1}", ftDirection, TransferTargetOriginalFilePath);
            if (ftDirection == FileTransDirection.Put)
            {
                TransferTargetTemporaryFilePath = this.MakeTransferTemporaryFilePath(RemoteFile);
                NetUtil.NcTrace(self, this, "#ファイル転送： BeforeProcessServerSide(): Target(Temp)= {0}", TransferTargetTemporaryFilePath);

                string toFileDirectory = FileUtil.GetParentDirectoryOfFilePath(TransferTargetOriginalFilePath);
                if (!FileUtil.ExistDirectory(toFileDirectory))
                {
                    if (IsAutoCreateDirectory)
                    {
                        try
                        {
                            FileUtil.CreateDirectory(toFileDirectory);
                        }
                        catch (NcFileOperationException ex)
                        {
                            throw new NcNetworkFileTransferException(
                                NcMessage.GetMessage("NNW-2307", ex.Message)
                            );
                        }
                    }
                    else
                    {
                        throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2306"));
                    }
                }
                // The existence check comes after the directory step, so a missing directory is
                // created, or reported, before the overwrite rule is tested.
                if (FileUtil.ExistFile(TransferTargetOriginalFilePath))
                {
                    if (!IsOverwrite)
                    {
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "上書き許可されていないファイル転送処理で、ファイルが存在するので転送が失敗しました。ファイル名={0} ファイルサイズ={1}", TransferTargetOriginalFilePath, FileSize);
                        throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2301"));
                    }
                }
            }
            else if (ftDirection == FileTransDirection.Get)
            {
                if (!FileUtil.ExistFile(TransferTargetOriginalFilePath))
                {
                    NcLogger.Error(self, "Get File(Client<-Server): Not found '{0}'.", TransferTargetOriginalFilePath);
                    throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2308"));
                }
                RetrieveInformationFromTargetFile(hopeFlag);
            }
        }

        #region AfterProcess
        public void AfterProcessClientSide()
        {
            AfterProcessClientSide(false);
        }
        /// <summary>
        /// For a Get, the client replaces the target and applies metadata only when soapFlag is
        /// true. The parameterless overload passes false, so through it the client does nothing
        /// after a transfer. A Put needs no client-side finishing.
        /// </summary>
        public void AfterProcessClientSide(bool soapFlag)
        {
            NetUtil.NcDebug(System.Reflection.MethodBase.GetCurrentMethod(), this, "#ファイル転送： AfterProcessClientSide(): Target: {0}, {1}", TransferTargetOriginalFilePath, TransferTargetTemporaryFilePath);
            if (ftDirection == FileTransDirection.Put)
            {
            }
            else if (ftDirection == FileTransDirection.Get)
            {
                if( soapFlag ) {
                    this.MoveTargetOriginalFile();
                    this.SettingInformationToTargetFile(false);
                }
            }
        }
        /// <summary>
        /// For a Put, the server swaps the temporary file into place and then applies the received
        /// metadata. Unlike the static overload, failures here propagate as exceptions.
        /// </summary>
        public void AfterProcessServerSide(bool hopeFlag)
        {
            NetUtil.NcDebug(System.Reflection.MethodBase.GetCurrentMethod(), this, "#ファイル転送： AfterProcessServerSide(): Target: {0}, {1}", TransferTargetOriginalFilePath, TransferTargetTemporaryFilePath);
            if (ftDirection == FileTransDirection.Put)
            {
                this.MoveTargetOriginalFile();
                this.SettingInformationToTargetFile(hopeFlag);
            }
            else if (ftDirection == FileTransDirection.Get)
            {

            }
        }

        /// <summary>
        /// Copies the received metadata but not the direction or any paths, so each side keeps its
        /// own resolved targets. The stream dictionary is shared by reference, not copied.
        /// </summary>
        public void SetTransDataFrom(TransFileData rcvData)
        {
            FileSize = rcvData.FileSize;
            IsFileDate = rcvData.IsFileDate;
            IsOverwrite = rcvData.IsOverwrite;
            IsAttribute = rcvData.IsAttribute;
            IsFileStream = rcvData.IsFileStream;
            IsCheckedHash = rcvData.IsCheckedHash;
            IsAutoCreateDirectory = rcvData.IsAutoCreateDirectory;
            FileHashString = rcvData.FileHashString;
            lastWriteTime = rcvData.lastWriteTime;
            fileAttributes = rcvData.fileAttributes;
            fileStreamDic = rcvData.fileStreamDic;
        }
        /// <summary>
        /// Any temporary file still on disk is handed to NcManager.ReservedDeletionFile rather than
        /// deleted directly, and errors from that step are ignored so that Clear always runs.
        /// </summary>
        public void CleanGarbage()
        {
            try
            {
                if (StringUtil.IsNotNull(TransferTargetTemporaryFilePath) &&
                    FileUtil.ExistFile(TransferTargetTemporaryFilePath))
                {
                    NcManager.ReservedDeletionFile(TransferTargetTemporaryFilePath);
                }
            }
            catch (Exception)
            {
            }
            this.Clear();
        }

        /// <summary>
        /// Always records the size and UTC last-write time. Attributes, alternate streams and the
        /// hash are read only when their flags ask for them. The path used is
        /// TransferTargetOriginalFilePath, so it must already be set by a Before method.
        /// </summary>
        void RetrieveInformationFromTargetFile(bool hopeFlag)
        {
            NcLogger.Trace((MethodBase)null, "RetrieveInformationFromTargetFile targetFile={0}", this.TransferTargetOriginalFilePath);
            FileSize = FileUtil.GetFileSize(this.TransferTargetOriginalFilePath);
            lastWriteTime = File.GetLastWriteTimeUtc(this.TransferTargetOriginalFilePath).ToFileTimeUtc();
            if (IsAttribute)
            {
                fileAttributes = (int)File.GetAttributes(this.TransferTargetOriginalFilePath);
            }
            if (IsFileStream)
            {
                NtfsStreamInfo ntfsSI = new NtfsStreamInfo(this.TransferTargetOriginalFilePath);
                // Each stream found by NtfsStreamInfo is read in full into memory and stored under
                // its name. If the dictionary already holds a name, AddFileStream throws.
                List<Win32StreamInfo> list = ntfsSI.Parse();
                if (list.Count > 0)
                {
                    foreach (Win32StreamInfo si in list)
                    {
                        byte[] content = ntfsSI.Read(si.Name);
                        AddFileStream(si.Name, content);
                    }
                }
            }
            // hopeFlag false uses GetHashString64 and true uses GetSHA1HashString64. Both sides
            // must pick the same one for the later comparison to match.
            if (IsCheckedHash)
            {
                if (!hopeFlag)
                {
                    FileHashString = FileUtil.GetHashString64(this.TransferTargetOriginalFilePath);
                }
                else {
                    FileHashString = FileUtil.GetSHA1HashString64(this.TransferTargetOriginalFilePath);
                }
            }
            if (NcLogger.ValidDebug())
            {
                NetUtil.NcDebug(null, MethodBase.GetCurrentMethod(), "#ファイル転送： Date={0},{1}, Attr={2},{3}", IsFileDate, lastWriteTime, IsAttribute, fileAttributes);
            }
        }
        /// <summary>
        /// Applies metadata to the file that is now in place: timestamp, then attributes, then
        /// alternate streams. When IsCheckedHash is set, it hashes the final file and compares it
        /// with the sender's FileHashString. A missing sender hash and a mismatch each throw, with
        /// different message ids.
        /// </summary>
        void SettingInformationToTargetFile(bool hopeFlag)
        {
            FileInfo fi = new FileInfo(this.TransferTargetOriginalFilePath);
            if (IsFileDate)
            {
                fi.LastWriteTimeUtc = DateTime.FromFileTimeUtc(lastWriteTime);
            }
            if (IsAttribute)
            {
                fi.Attributes = (FileAttributes)fileAttributes;
            }
            if (IsFileStream && HasFileStream())
            {
                foreach (string key in fileStreamDic.Keys)
                {
                    NtfsStreamInfo.Write(this.TransferTargetOriginalFilePath, key, fileStreamDic[key]);
                }
            }
            if (IsCheckedHash)
            {
                string hashStr = null;
                if (!hopeFlag)
                {
                    hashStr = FileUtil.GetHashString64(this.TransferTargetOriginalFilePath);
                }
                else {
                    hashStr = FileUtil.GetSHA1HashString64(this.TransferTargetOriginalFilePath);
                }
                if (FileHashString == null)
                {
                    throw new ArgumentNullException(NcMessage.GetMessage("NNW-1050"));
                }
                // CompareTo does a culture-aware comparison, and any non-zero result counts as a
                // mismatch.
                if (FileHashString.CompareTo(hashStr) != 0)
                {
                    throw new ArgumentNullException(NcMessage.GetMessage("NNW-1051"));
                }
            }
            if (NcLogger.ValidDebug())
            {
                NetUtil.NcDebug(null, MethodBase.GetCurrentMethod(), "#ファイル転送： Date={0},{1}, Attr={2},{3}", IsFileDate, lastWriteTime, IsAttribute, fileAttributes);
            }
        }
        /// <summary>
        /// Does the same work as the instance method, on the given object. The static
        /// AfterProcessServerSide path does not call this overload; it calls the overload that
        /// takes a byte buffer.
        /// </summary>
        static void SettingInformationToTargetFile(TransFileData transFileData, bool hopeFlag)
        {
            FileInfo fi = new FileInfo(transFileData.TransferTargetOriginalFilePath);
            if (transFileData.IsFileDate)
            {
                fi.LastWriteTimeUtc = DateTime.FromFileTimeUtc(transFileData.lastWriteTime);
            }
            if (transFileData.IsAttribute)
            {
                fi.Attributes = (FileAttributes)transFileData.fileAttributes;
            }
            if (transFileData.IsFileStream && transFileData.HasFileStream())
            {
                foreach (string key in transFileData.fileStreamDic.Keys)
                {
                    NtfsStreamInfo.Write(transFileData.TransferTargetOriginalFilePath, key, transFileData.fileStreamDic[key]);
                }
            }
            if (transFileData.IsCheckedHash)
            {
                string hashStr = null;
                if (!hopeFlag)
                {
                    hashStr = FileUtil.GetHashString64(transFileData.TransferTargetOriginalFilePath);
                }
                else
                {
                    hashStr = FileUtil.GetSHA1HashString64(transFileData.TransferTargetOriginalFilePath);
                }
                if (transFileData.FileHashString == null)
                {
                    throw new ArgumentNullException(NcMessage.GetMessage("NNW-1050"));
                }
                if (transFileData.FileHashString.CompareTo(hashStr) != 0)
                {
                    throw new ArgumentNullException(NcMessage.GetMessage("NNW-1051"));
                }
            }
            if (NcLogger.ValidDebug())
            {
                NetUtil.NcDebug(null, MethodBase.GetCurrentMethod(), "#ファイル転送： Date={0},{1}, Attr={2},{3}", transFileData.IsFileDate, transFileData.lastWriteTime, transFileData.IsAttribute, transFileData.fileAttributes);
            }
        }
        /// <summary>
        /// Replaces the target with the temporary file in two steps: delete the existing target,
        /// retrying per policy, then move the temporary file to the target path. If either step
        /// fails, the temporary file is queued for deletion and a transfer exception is thrown, so
        /// the caller never reaches SettingInformationToTargetFile.
        /// </summary>
        void MoveTargetOriginalFile()
        {
            MethodBase self = MethodBase.GetCurrentMethod();
            if (FileUtil.ExistFile(this.TransferTargetOriginalFilePath))
            {
                try
                {
                    FileUtil.DeleteFile(this.TransferTargetOriginalFilePath, GetDeleteRetryCount(), GetDeleteRetryWait());
                }
                catch (Exception e)
                {
                    NcLogger.WriteException("転送ファイルの置換に失敗（オリジナルファイルの削除）", e);
                    NcManager.ReservedDeletionFile(this.TransferTargetTemporaryFilePath);
                    throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2316"));
                }
            }
            try
            {
                FileUtil.MoveFile(this.TransferTargetTemporaryFilePath, this.TransferTargetOriginalFilePath);
            }
            catch (Exception e)
            {
                NcLogger.WriteException("転送ファイルの置換に失敗（一時ファイルの移動）", e);
                NcManager.ReservedDeletionFile(this.TransferTargetTemporaryFilePath);
                throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2317"));
            }
        }

        /// <summary>
        /// Lazily loaded policy values and per-drive state shared by all instances. Each getter
        /// tests its cache outside the lock and loads inside it.
        /// </summary>
        private static int getDeleteRetryCount = 0;
        private static object rclock = new object();
        private static int getDeleteRetryWait = 0;
        private static object rwlock = new object();
        private static bool isTemporaryIsTargetParentDirectoryReaded = false;
        private static bool isTemporaryIsTargetParentDirectory = false;
        private static object ttlock = new object();
        private static string temporaryDirectoryName = null;
        private static object lockTemporaryDirectoryName = new object();
        /// <summary>
        /// Upper-case drive letters whose temporary directory has already been queued for deletion.
        /// For example, "CD" after transfers to C: and D:.
        /// </summary>
        private static StringBuilder drvList = new StringBuilder(10);
        private static object lockDrvList = new object();
        /// <summary>
        /// Defaults to 2 when the policy is unset. A value of zero or less is not cached, so the
        /// policy is read again on every call.
        /// </summary>
        internal static int GetDeleteRetryCount()
        {
            if (getDeleteRetryCount <= 0)
            {
                lock (rclock)
                {
                    getDeleteRetryCount = NcPolicy.GetValueAsInt("/Communication/Advanced/FileTransfer/OriginalFileDeleteRetryCount", 2);
                }
            }
            return getDeleteRetryCount;
        }
        /// <summary>
        /// Defaults to 800, and like the retry count it is reloaded whenever the cached value is
        /// zero or less.
        /// </summary>
        internal static int GetDeleteRetryWait()
        {
            if (getDeleteRetryWait <= 0)
            {
                lock (rwlock)
                {
                    getDeleteRetryWait = NcPolicy.GetValueAsInt("/Communication/Advanced/FileTransfer/OriginalFileDeleteRetryWait", 800);
                }
            }
            return getDeleteRetryWait;
        }
        /// <summary>
        /// A separate flag marks that the policy was read, so a cached false is kept instead of
        /// being read again.
        /// </summary>
        private static bool IsTemporaryIsTargetParentDirectory()
        {
            if (!isTemporaryIsTargetParentDirectoryReaded)
            {
                lock (ttlock)
                {
                    isTemporaryIsTargetParentDirectory
                        = NcPolicy.GetValueAsBool("/Communication/Advanced/FileTransfer/TemporaryIsTargetParentDirectory", false);
                    isTemporaryIsTargetParentDirectoryReaded = true;
                }
            }
            return isTemporaryIsTargetParentDirectory;
        }
        /// <summary>
        /// Falls back to "$NtTemp" when the policy value is missing. The result is then cached for
        /// the life of the process.
        /// </summary>
        internal static string GetTemporaryDirectoryName()
        {
            if (temporaryDirectoryName == null)
            {
                lock (lockTemporaryDirectoryName)
                {
                    temporaryDirectoryName
                        = NcPolicy.GetValue("/Communication/Advanced/FileTransfer/TemporaryDirectoryName");
                    if (StringUtil.IsNull(temporaryDirectoryName))
                    {
                        temporaryDirectoryName = "$NtTemp";
                    }
                }
            }
            return temporaryDirectoryName;
        }
        /// <summary>
        /// Builds a hidden system directory at the root of the target's drive, taking the path's
        /// first character as the drive letter. For example, "E:\data\a.txt" gives "E:\$NtTemp".
        /// The directory is queued for deletion once per drive, tracked through drvList. Any error
        /// is logged and null is returned, and the caller then falls back to the target's own
        /// directory.
        /// </summary>
        private static string CreateTransferTemporaryDirecotry(string targetFile)
        {
            try
            {
                if (NcLogger.ValidDebug())
                {
                    NcLogger.Debug((MethodBase)null, "targetFile={0}", targetFile);
                }
                string dir = StringUtil.Format("{0}:\\{1}", targetFile[0], GetTemporaryDirectoryName());
                if (FileUtil.ExistDirectory(dir))
                {
                    // A directory that already exists, for example one left from an earlier run,
                    // is still queued for deletion the first time this process uses its drive.
                    if (!HasDrive(targetFile[0]))
                    {
                        NcManager.ReservedDeletionFileWithFwFinishTiming(dir);
                        AddDrive(targetFile[0]);
                    }
                    return dir;
                }
                FileUtil.CreateDirectory(dir);
                FileUtil.SetAttributeOfSystemAndHidden(dir);
                NcManager.ReservedDeletionFileWithFwFinishTiming(dir);
                AddDrive(targetFile[0]);
                return dir;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException("TransFileData.CreateTransferTemporaryDirecotry()", ex);
                return null;
            }
        }
        /// <summary>
        /// Compares case-insensitively by upper-casing the input, matching how AddDrive stores
        /// letters.
        /// </summary>
        static bool HasDrive(char drv)
        {
            lock (lockDrvList)
            {
                char turv = char.ToUpper(drv);
                for (int i = 0; i < drvList.Length; i++)
                {
                    if (turv == drvList[i]) return true;
                }
                return false;
            }
        }
        /// <summary>
        /// The check and the append take the lock separately, so two threads can both pass the
        /// check and add the same letter. HasDrive still answers correctly when a letter is listed
        /// twice.
        /// </summary>
        private static void AddDrive(char drv)
        {
            if (HasDrive(drv)) return;
            lock (lockDrvList)
            {
                drvList.Append(char.ToUpper(drv));
            }
        }
        /// <summary>
        /// Finishes a server-side transfer without throwing. Any exception from the move or the
        /// metadata step is turned into the error flag and message. The event is then set on every
        /// path, so a thread waiting on AfterProcessServerSideEvent wakes up and reads the outcome.
        /// </summary>
        public static void AfterProcessServerSide(TransFileData transFileData, bool hopeFlag)
        {
            transFileData.AfterProcessServerSideErrorFlag = false;
            NetUtil.NcTrace(null, "#ファイル転送： AfterProcessServerSide(): Target: {0}, {1}", transFileData.TransferTargetOriginalFilePath, transFileData.TransferTargetTemporaryFilePath);
            try
            {
                MoveTargetOriginalFile(transFileData);
                // The two-argument overload resolves to the variant that takes a buffer, with a
                // null buffer, so the hash is taken from the file on disk.
                SettingInformationToTargetFile(transFileData, hopeFlag);
            }
            catch (Exception e)
            {
                transFileData.AfterProcessServerSideErrorFlag = true;
                transFileData.AfterProcessServerSideErrorMsg = e.Message;
            }
            transFileData.AfterProcessServerSideEvent.Set();
        }

        /// <summary>
        /// Same steps as the other SettingInformationToTargetFile overloads, but when a buffer is
        /// given the hash covers its first FileSize bytes instead of the file. For example,
        /// FileSize 1000 hashes bytes 0 to 999. FileSize is cast to int for the length. A hash
        /// mismatch here throws ArgumentException.
        /// </summary>
        private static void SettingInformationToTargetFile(TransFileData transFileData, byte[] fileByteData, bool hopeFlag)
        {
            FileInfo fi = new FileInfo(transFileData.TransferTargetOriginalFilePath);
            if (transFileData.IsFileDate)
            {
                fi.LastWriteTimeUtc = DateTime.FromFileTimeUtc(transFileData.lastWriteTime);
            }
            if (transFileData.IsAttribute)
            {
                fi.Attributes = (FileAttributes)transFileData.fileAttributes;
            }
            if (transFileData.IsFileStream && transFileData.HasFileStream())
            {
                foreach (string key in transFileData.fileStreamDic.Keys)
                {
                    NtfsStreamInfo.Write(transFileData.TransferTargetOriginalFilePath, key, transFileData.fileStreamDic[key]);
                }
            }
            if (transFileData.IsCheckedHash)
            {
                string hashStr = null;
                if (fileByteData != null)
                {
                    if (!hopeFlag)
                    {
                        hashStr = FileUtil.GetHashString64(fileByteData, 0, (int)transFileData.FileSize);
                    }
                    else
                    {
                        hashStr = FileUtil.GetSHA1HashString64(fileByteData, 0, (int)transFileData.FileSize);
                    }
                }
                else
                {
                    if (!hopeFlag)
                    {
                        hashStr = FileUtil.GetHashString64(transFileData.TransferTargetOriginalFilePath);
                    }
                    else
                    {
                        hashStr = FileUtil.GetSHA1HashString64(transFileData.TransferTargetOriginalFilePath);
                    }
                }
                if (transFileData.FileHashString == null)
                {
                    throw new ArgumentNullException(NcMessage.GetMessage("NNW-1050"));
                }
                if (transFileData.FileHashString.CompareTo(hashStr) != 0)
                {
                    throw new ArgumentException(NcMessage.GetMessage("NNW-1051"));
                }
            }
            if (NcLogger.ValidDebug())
            {
                NetUtil.NcDebug(null, MethodBase.GetCurrentMethod(), "#ファイル転送： Date={0},{1}, Attr={2},{3}", transFileData.IsFileDate, transFileData.lastWriteTime, transFileData.IsAttribute, transFileData.fileAttributes);
            }
        }
        /// <summary>
        /// Picks the destination by direction: RemoteFile for a Put and LocalFile otherwise. When
        /// that file exists, it deletes TransferTargetOriginalFilePath, which the Before methods
        /// set to the same resolved path. The move happens only if the temporary file exists, so a
        /// missing temporary file ends quietly with no error.
        /// </summary>
        private static void MoveTargetOriginalFile(TransFileData transFileData)
        {
            MethodBase self = MethodBase.GetCurrentMethod();
            string outputFileName = null;
            if (transFileData.ftDirection == FileTransDirection.Put)
            {
                outputFileName = transFileData.RemoteFile;
            }
            else
            {
                outputFileName = transFileData.LocalFile;
            }
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "MoveTargetOriginalFile outputFileName={0}", outputFileName);
            if (FileUtil.ExistFile(outputFileName))
            {
                try
                {
                    FileUtil.DeleteFile(transFileData.TransferTargetOriginalFilePath, GetDeleteRetryCount(), GetDeleteRetryWait());
                }
                catch (Exception e)
                {
                    NcLogger.WriteException("転送ファイルの置換に失敗（オリジナルファイルの削除）", e);
                    NcManager.ReservedDeletionFile(transFileData.TransferTargetTemporaryFilePath);
                    throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2316"));
                }
            }
            try
            {
                if (FileUtil.ExistFile(transFileData.TransferTargetTemporaryFilePath))
                {
                    FileUtil.MoveFile(transFileData.TransferTargetTemporaryFilePath, outputFileName);
                }
            }
            catch (Exception e)
            {
                NcLogger.WriteException("転送ファイルの置換に失敗（一時ファイルの移動）", e);
                NcManager.ReservedDeletionFile(transFileData.TransferTargetTemporaryFilePath);
                throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2317"));
            }
        }
        /// <summary>
        /// Writes the received buffer straight to the target instead of moving a temporary file.
        /// With a null buffer, the old target is still deleted but nothing is written. On failure,
        /// the temporary path is still queued for deletion.
        /// </summary>
        private static void MoveTargetOriginalFile(TransFileData transFileData, byte[] fileByteData)
        {
            MethodBase self = MethodBase.GetCurrentMethod();
            if (FileUtil.ExistFile(transFileData.TransferTargetOriginalFilePath))
            {
                try
                {
                    FileUtil.DeleteFile(transFileData.TransferTargetOriginalFilePath, GetDeleteRetryCount(), GetDeleteRetryWait());
                }
                catch (Exception e)
                {
                    NcLogger.WriteException("転送ファイルの置換に失敗（オリジナルファイルの削除）", e);
                    NcManager.ReservedDeletionFile(transFileData.TransferTargetTemporaryFilePath);
                    throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2316"));
                }
            }
            try
            {
                if (fileByteData != null) File.WriteAllBytes(transFileData.TransferTargetOriginalFilePath, fileByteData);
            }
            catch (Exception e)
            {
                NcLogger.WriteException("転送ファイルの書き込みに失敗（転送バッファをファイルに書き込み）", e);
                NcManager.ReservedDeletionFile(transFileData.TransferTargetTemporaryFilePath);
                throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2317"));
            }
        }

        /// <summary>
        /// Delete the temporary transfer file
        /// </summary>
        public void DeleteTransferTempFile()
        {
            // A null or empty path, or a file that is already gone, makes this do nothing. Delete
            // errors are swallowed, since it also runs from the finalizer.
            if (!string.IsNullOrEmpty(TransferTargetTemporaryFilePath))
            {
                if (FileUtil.ExistFile(TransferTargetTemporaryFilePath))
                {
                    try
                    {
                        FileUtil.DeleteFile(this.TransferTargetTemporaryFilePath);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Chooses a directory for the temporary file. It uses the target's parent directory when
        /// policy says so. Otherwise it uses the environment temp directory, or, when
        /// FileUtil.CompareDriveName returns false, a per-drive directory from
        /// CreateTransferTemporaryDirecotry.
        /// </summary>
        string MakeTransferTemporaryFilePath(string targetFile)
        {
            string temporaryFileDirectory = null;
            string temporaryFileName = null;
            if (IsTemporaryIsTargetParentDirectory())
            {
                temporaryFileDirectory = FileUtil.GetParentDirectoryOfFilePath(targetFile); //common dir
            }
            else
            {
                temporaryFileDirectory = NcEnvironment.TempDirectoryPathName;
                if (!FileUtil.CompareDriveName(temporaryFileDirectory, targetFile))
                {
                    string tempDir = CreateTransferTemporaryDirecotry(targetFile);
                    temporaryFileDirectory = ((tempDir == null) ? FileUtil.GetParentDirectoryOfFilePath(targetFile) : tempDir);
                }
            }
            // A trailing separator is trimmed so the separator added in the format below is not
            // doubled.
            if (temporaryFileDirectory.EndsWith(FileUtil.PathSeparatorString))
            {
                temporaryFileDirectory = temporaryFileDirectory.TrimEnd(FileUtil.PathSeparator);
            }
            temporaryFileName = FileUtil.GetFileNameWithoutExtension(targetFile);
            // Tries 6 suffixes with digits 0 to 9, giving 60 names in order. For target
            // "report.txt" in directory D, the candidates are D, a separator, then "~report.#0",
            // "~report.#1" and so on up to "~report.!!9". The first name not on disk is returned,
            // and the method throws if all 60 exist. The check and the later file creation are
            // separate steps.
            string[] extList = { "#", "$", "!", "##", "$$", "!!" };
            foreach (string ext in extList)
            {
                for (int i = 0; i < 10; i++)
                {
                    string str = StringUtil.Format("{0}{1}~{2}.{3}{4}",
                        temporaryFileDirectory,
                        FileUtil.PathSeparator,
                        temporaryFileName,
                        ext, i);
                    if (!FileUtil.ExistFile(str)) return str;
                }
            }
            throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-2315"));
        }
        #endregion
        #endregion

    }
}
