/*
 * Describes one file or folder for detecting changes between scans: its paths, attributes, last
 * write time, size, a deletion flag and its access rules. ImportFromFileInfo fills an instance
 * from the file system, and WriteData and ReadData move it through a binary stream. Compare
 * decides whether two snapshots differ, and Clone makes a copy with an independent ACL list. File
 * names are derived from the paths through getFileNameFromFullpath, both in the path setters and
 * after reading.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Melvato.Common
{
	/// <summary>
	/// FileBaseDataBase の概要の説明です。
	/// </summary>
	[ComVisible(true)]
	public class FileBaseDataBase : ICloneable
	{
		/// <summary>
		/// Fileアイテム定義
		/// </summary>
		public const short CLASS_FILEPATH =  (short) ObjectType.typeFile;
		/// <summary>
		/// Folderアイテム定義
		/// </summary>
		public const short CLASS_FOLDERPATH =  (short) ObjectType.typeFolder;
		/// <summary>
		/// アイテム種別
		/// </summary>
		protected int fileType;
		/// <summary>
		/// ファイルの場合生成日時
		/// </summary>
		protected DateTime lastWriteTime;
		/// <summary>
		/// ファイルの場合ソースサイズ
		/// </summary>
		protected long size;
		/// <summary>
		/// 差分取得時の削除した場合のフラグ
		/// 本当に済みフラグとして使うかは別としてモヤモヤしている。。。。
		/// </summary>
		protected bool isDeleteFile;
		/// <summary>
		/// アクセス制御リストの数
		/// </summary>
		protected int aclListNum;
		/// <summary>
		/// FileNameHashValue
		/// </summary>
		protected uint fileNameHashValue;
		/// <summary>
		/// Written first by WriteData and replaced by the stored value in ReadData.
		/// </summary>
		private int fileBaseClassVersion = FILEBASE_VERSION_1;

		private const int FILEBASE_VERSION_1 = 1;
		/// <summary>
		/// ソースパス
		/// </summary>
		protected string srcPath = string.Empty;
		/// <summary>
		/// 宛先パス
		/// </summary>
		protected string destPath = string.Empty;
		/// <summary>
		/// ソースファイル名
		/// </summary>
		protected string srcFileName = string.Empty;
		/// <summary>
		/// 宛先ファイル名
		/// </summary>
		protected string destFileName = string.Empty;
		/// <summary>
		/// 属性(path名があっているか、正しい情報か、更新があるかの確認時に使用)
		/// </summary>
		protected FileAttributes attribute = FileAttributes.Normal;
		/// <summary>
		/// アクセス制御リスト
		/// </summary>
		protected List<FileAclBaseData> aclList;
		/// <summary>
		/// コンピュータ名
		/// </summary>
		protected static string computerName = string.Empty;
		/// <summary>
		/// These fields are copied by Clone but are not carried through WriteData, ReadData or
		/// Compare.
		/// </summary>
		protected string saveFileName = string.Empty;
		protected string fileHashSha = string.Empty;
		protected int srcfolderIndex;
		protected int destFolderIndex;
		protected int saveEdition;
		protected int saveFolderNumber;
		public int SrcFolderIndex {
			get { return this.srcfolderIndex; }
			set { this.srcfolderIndex = value;}
		}
		public int DestFolderIndex {
			get { return this.destFolderIndex; }
			set { this.destFolderIndex = value;}
		}
		public int SaveEdition {
			get { return this.saveEdition; }
			set { this.saveEdition = value;}
		}
		public int SaveFolderNumber {
			get { return this.saveFolderNumber; }
			set { this.saveFolderNumber = value;}
		}
		public string SaveFileName {
			get { return this.saveFileName; }
			set { this.saveFileName = value;}
		}
		public string FileHashSha {
			get { return this.fileHashSha; }
			set { this.fileHashSha = value;}
		}
		/// <summary>
		/// アイテム種別
		/// </summary>
		public int FileType{ 
			get { return this.fileType; }
			set { this.fileType = value;}
		}
		/// <summary>
		/// ソースパス
		/// </summary>
		public string SrcPath {
			get { return this.srcPath; }
			// Setting the path also derives SrcFileName again; setting SrcFileName alone leaves
			// the path unchanged.
			set { this.srcPath = value; this.srcFileName = this.getFileNameFromFullpath(this.srcPath);}
		}

		/// <summary>
		/// 出力先パス
		/// </summary>
		public string DestPath {
			get { return this.destPath; }
			set { this.destPath = value; this.destFileName = this.getFileNameFromFullpath(this.destPath);}
		}
		/// <summary>
		/// ソースファイル名
		/// </summary>
		public string SrcFileName {
			get { return this.srcFileName; }
			set { this.srcFileName = value;}
		}

		/// <summary>
		/// 出力先ファイル名
		/// </summary>
		public string DestFileName {
			get { return this.destFileName; }
			set { this.destFileName = value;}
		}
		/// <summary>
		/// ファイルの場合生成日時
		/// </summary>
		public DateTime LastWriteTime{ 
			get { return this.lastWriteTime; }
			set { this.lastWriteTime = value;}
		}
		/// <summary>
		/// ファイルの場合ソースサイズ
		/// </summary>
		public long Size{ 
			get { return this.size; }
			set { this.size = value;}
		}
		/// <summary>
		/// 属性(path名があっているか、正しい情報か、更新があるかの確認時に使用)
		/// </summary>
		public FileAttributes Attribute{ 
			get { return this.attribute; }
			set { this.attribute = value;}
		}
		/// <summary>
		/// アクセス制御リスト
		/// </summary>
		public List<FileAclBaseData> AclList{ 
			get { return this.aclList; }
			set { this.aclList = value;}
		}
		/// <summary>
		/// FileNameHashValue
		/// </summary>
		public uint FileNameHashValue{ 
			// Nothing in this class assigns fileNameHashValue, so it reads 0 unless a subclass
			// sets the field.
			get { return this.fileNameHashValue; }
		}
		/// <summary>
		/// 差分取得時の削除した場合のフラグ
		/// 本当に済みフラグとして使うかは別としてモヤモヤしている。。。。
		/// </summary>
		public bool IsDeleteFile {
			get { return this.isDeleteFile; }
			set { this.isDeleteFile = value;}
		}
	
		/// <summary>
		/// ファイル出力情報クラスのコンストラクタ
		/// </summary>
		public FileBaseDataBase()
		{
			this.fileBaseClassVersion = FILEBASE_VERSION_1;
			this.aclList = new List<FileAclBaseData>();
		}
		/// <summary>
		/// typeFile is 0 and typeFolder is 1, so a new instance with fileType 0 counts as a file.
		/// </summary>
		protected enum ObjectType {
			typeFile,
			typeFolder
		}

		/// <summary>
		/// クローンを作成
		/// </summary>
		/// <returns></returns>
		public virtual object Clone() {
			// MemberwiseClone shares the aclList reference, so the list is replaced with a new
			// list of cloned entries; a null list stays null in the copy.
			FileBaseDataBase obj = (FileBaseDataBase) this.MemberwiseClone();
			if(this.aclList != null) {
				List<FileAclBaseData> a = new List<FileAclBaseData>();
				FileAclBaseData fa;
				foreach(FileAclBaseData f in this.aclList) {
					fa = (FileAclBaseData)f.Clone();
					a.Add(fa);
				}
				obj.AclList = a;
			}
			return obj;
		}

		/// <summary>
		/// バイナリライターでオブジェクトを書き込む
		/// </summary>
		/// <param name="stream">出力先</param>
		/// <returns>0:正常</returns>
		public virtual int WriteData(BinaryWriter stream) {
			// Field order and widths here must match ReadData exactly. lastWriteTime goes through
			// ToBinary so its DateTimeKind survives, and each ACL entry follows the count inline.
			// File names are not written because ReadData rebuilds them from the paths.
			stream.Write(this.fileBaseClassVersion);
			stream.Write(this.fileType);
			stream.Write(this.srcPath);
			stream.Write(this.destPath);
			stream.Write(this.lastWriteTime.ToBinary());
			stream.Write((int)this.attribute);
			stream.Write(this.size);
			stream.Write(this.isDeleteFile);
			stream.Write(this.aclList.Count);
			for(int i =0;i < this.aclList.Count;i++) {
				this.aclList[i].WriteData(stream);
			}
			return 0;
		}

		/// <summary>
		/// バイナリリーダーからオブジェクトを読み込む
		/// </summary>
		/// <param name="stream">読み込み元</param>
		/// <returns>0:正常</returns>
		public virtual int ReadData(BinaryReader stream) {
			this.fileBaseClassVersion = stream.ReadInt32();
			this.fileType = stream.ReadInt32();
			this.srcPath = stream.ReadString();
			this.destPath = stream.ReadString();
			this.lastWriteTime = DateTime.FromBinary((stream.ReadInt64()));
			this.attribute = (FileAttributes)stream.ReadInt32();
			this.size = stream.ReadInt64();
			this.isDeleteFile = stream.ReadBoolean();
			// aclListNum sets how many ACL entries follow; any earlier list is discarded and
			// rebuilt.
			this.aclListNum = stream.ReadInt32();

			this.srcFileName = this.getFileNameFromFullpath(srcPath);
			this.destFileName = this.getFileNameFromFullpath(destPath);

			this.aclList = new List<FileAclBaseData>();
			for(int i =0;i < this.aclListNum;i++) {
				FileAclBaseData fa = new FileAclBaseData();
				fa.ReadData(stream);
				this.aclList.Add(fa);
			}
			return 0;
		}

		/// <summary>
		/// フォルダかどうかの判定
		/// </summary>
		/// <returns></returns>
		public bool IsFolder() {
			if(this.fileType == CLASS_FOLDERPATH) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// ファイルかどうかの判定
		/// </summary>
		/// <returns></returns>
		public bool IsFile() {
			if(this.fileType == CLASS_FILEPATH) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// ほかのFileBaseと比較する処理
		/// </summary>
		/// <param name="destObject">ほかのFileBaseオブジェクト</param>
		/// <returns>true:等しい false:等しくない</returns>
		public virtual bool Compare(FileBaseDataBase destObject) {
			return this.Compare(destObject, true);
		}

		/// <summary>
		/// ほかのFileBaseと比較する処理
		/// </summary>
		/// <param name="destObject">ほかのFileBaseオブジェクト</param>
		/// <param name="isCompareAcl">ACLを比較するかどうか</param>
		/// <returns>true:等しい false:等しくない</returns>
		public virtual bool Compare(FileBaseDataBase destObject, bool isCompareAcl) {
			// Only attributes, last write time and size are compared, plus the ACLs when asked, so
			// the same data under different paths compares equal. DateTime inequality looks at
			// ticks alone, not Kind.
			bool res = true;
			//属性が異なったら違うとみなす
			if(this.Attribute != destObject.Attribute) {
				return false;
			}
			//最終更新日が異なったら違うとみなす
			if(this.LastWriteTime != destObject.LastWriteTime) {
				return false;
			}
			if(this.Size != destObject.Size) {
				return false;
			}
			if(isCompareAcl) {
				res = this.CompareAclList(destObject);
			}

			return res;
		}

		/// <summary>
		/// Aclだけだけの比較を行う
		/// </summary>
		/// <param name="destObject"></param>
		/// <returns>true:等しい false:等しくない</returns>
		public virtual bool CompareAclList(FileBaseDataBase destObject) {
			// Checks that both lists have the same number of entries and that every entry here has
			// an equal entry in the other list.
			bool res = false;
			// Requires equal counts and that each entry here has an equal entry in the other list.
			// Entries are not matched one to one, so [A, A] against [A, B] passes; two empty lists
			// are equal.
			if(this.aclList.Count != destObject.AclList.Count) {
				return false;
			}
			for(int i =0;i < this.aclList.Count;i++) {
				for(int j =0;j <  destObject.AclList.Count;j++) {
					res = destObject.AclList[j].Compare(this.aclList[i]);
					if(res == true) {
						break;
					}
				}
				if(res == false) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// FileInfoから情報を取り込む
		/// </summary>
		/// <param name="fileInfo">取り込むFileInfo</param>
		/// <returns>true:正常 false:NG</returns>
		public virtual bool ImportFromFileInfo(System.IO.FileInfo fileInfo) {
			this.srcPath = fileInfo.FullName;
			// destPath starts as a copy of the source path.
			this.destPath = this.srcPath;
			this.srcFileName = fileInfo.Name;
			this.destFileName = fileInfo.Name;
			this.attribute = fileInfo.Attributes;
			this.lastWriteTime = fileInfo.LastWriteTime;

			// The computer name is fetched once and kept in the static field for all instances.
			if(string.IsNullOrEmpty(FileBaseDataBase.computerName)) {
				FileBaseDataBase.computerName = Melvato.Util.OsInformation.GetComputerName();
			}

			// Only PlatformNotSupportedException is caught; it returns true with whatever entries
			// were collected, while other errors such as denied access reach the caller.
			try {
				System.Security.AccessControl.AuthorizationRuleCollection collection;
				// Size is set only for files; a folder keeps its previous value. Entries are
				// appended to whatever aclList already holds, so importing twice into one instance
				// doubles them.
				if((fileInfo.Attributes & System.IO.FileAttributes.Directory) != System.IO.FileAttributes.Directory) {
					//自分でパス分解しなくてもDirectory、Fileクラスで扱ってくれるからそっちを代わりに使う。
					//ディレクトリじゃなくてファイルのサイズを取得する処理
					this.size = fileInfo.Length;
					// Gets both explicit and inherited rules, with accounts expressed as NTAccount
					// names.
					collection = fileInfo.GetAccessControl().GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
				}
				else {
					//ディレクトリの場合
					System.IO.DirectoryInfo d = new System.IO.DirectoryInfo(fileInfo.FullName);
					collection = d.GetAccessControl().GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
				}
				foreach(System.Security.AccessControl.FileSystemAccessRule fileSystemAccessRule in collection) {
					// Rules whose rights value is -1 are skipped.
					if (fileSystemAccessRule.FileSystemRights != (System.Security.AccessControl.FileSystemRights)(-1))
					{
						FileAclBaseData fileAcl = new FileAclBaseData();
						string outputAccount = string.Empty;
						fileAcl.IsRemovedComputerName = removeHostName(FileBaseDataBase.computerName ,fileSystemAccessRule.IdentityReference.Value ,out outputAccount);
						fileAcl.IdentityReference = outputAccount;
						fileAcl.FileSystemRights = fileSystemAccessRule.FileSystemRights;
						fileAcl.InheritanceFlags = fileSystemAccessRule.InheritanceFlags;
						fileAcl.PropagationFlags = fileSystemAccessRule.PropagationFlags;
						fileAcl.AccessControlType = fileSystemAccessRule.AccessControlType;
						fileAcl.IsInherited = fileSystemAccessRule.IsInherited;
						this.aclList.Add(fileAcl);
					}
				}
			}
			catch(System.PlatformNotSupportedException) {
				//falseだとエクスプローラで情報が取れなかったことになって不都合なので
				//アクセス権を取れないだけで、見た目の情報は表示するということでtrueを返す。
				return true;
			}
			return true;
		}


		private bool removeHostName(string hostName ,string identityValue  ,out string result) {
			bool isRemoveName = false;
			string tempVal = identityValue.ToUpper();
			string tempName =hostName.ToUpper()  + "\\";

			if(tempVal.IndexOf(tempName) == 0) {
				//省略
				result = identityValue.Substring(hostName.Length + 1);
				isRemoveName = true;
			}
			else {
				result = identityValue;
				isRemoveName = false;
			}
			return isRemoveName;
		}


		/// <summary>
		/// Returns the last path segment. The result is an empty string when the path ends in a
		/// separator or Path.GetFileName throws, and null for a null path.
		/// </summary>
		protected string getFileNameFromFullpath(string fullPath) {
			string fileName = string.Empty;

			try {
				//パスを分解する
				fileName = Path.GetFileName(fullPath);
			}
			catch(System.Exception) {
			}

			return fileName;
		}
	}
}
