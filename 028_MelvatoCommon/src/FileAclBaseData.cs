/*
 * Holds one access rule of a file or folder: the account name, rights, inheritance and propagation
 * flags, allow or deny, the inherited flag, and whether a host prefix was stripped from the
 * account. It writes or reads these as a fixed sequence of binary fields. FileBaseDataBase keeps a
 * list of these entries, fills it from the file system, writes and reads them inline with its own
 * data, and compares lists entry by entry through Compare.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;

namespace Melvato.Common
{
	/// <summary>
	/// ファイルACL情報
	/// </summary>
	[ComVisible(true)]
	public class FileAclBaseData : ICloneable {
		/// <summary>
		/// Always written first, and overwritten by ReadData with the stored value; version 1 is
		/// the only layout here.
		/// </summary>
		private int fileAclDataClassVersion = FILEACLDATA_VERSION_1;
		private const int FILEACLDATA_VERSION_1 = 1;

		/// <summary>
		/// アクセス権
		/// </summary>
		protected FileSystemRights fileSystemRights;
		/// <summary>
		/// アクセスを制御するオブジェクトの継承方法
		/// </summary>
		protected InheritanceFlags inheritanceFlags;
		/// <summary>
		/// アクセスを制御するオブジェクトの継承の進行方法
		/// </summary>
		protected PropagationFlags propagationFlags;
		/// <summary>
		/// 許可するか拒否するかの制御
		/// </summary>
		protected AccessControlType accessControlType;
		protected string identityReference = string.Empty;
		/// <summary>
		/// 継承属性
		/// </summary>
		protected bool isInherited = true;
		/// <summary>
		/// ホスト名を削除されているかどうかを示す値
		/// </summary>
		protected bool isRemovedComputerName = false;

		/// <summary>
		/// Accountの取得／設定
		/// </summary>
		public string IdentityReference
		{
			get{ return identityReference; }
			set{ identityReference = value; }
		}

		/// <summary>
		/// アクセス権
		/// </summary>
		public FileSystemRights FileSystemRights
		{
			get{ return fileSystemRights; }
			set{ fileSystemRights = value; }
		}

		/// <summary>
		/// アクセスを制御するオブジェクトの継承方法
		/// </summary>
		public InheritanceFlags InheritanceFlags
		{
			get{ return inheritanceFlags; }
			set{ inheritanceFlags = value; }
		}

		/// <summary>
		/// アクセスを制御するオブジェクトの継承の進行方法
		/// </summary>
		public PropagationFlags PropagationFlags
		{
			get{ return propagationFlags; }
			set{ propagationFlags = value; }
		}
		/// <summary>
		/// 許可するか拒否するかの制御
		/// </summary>
		public AccessControlType AccessControlType
		{
			get{ return accessControlType; }
			set{ accessControlType = value; }
		}

		/// <summary>
		/// 継承属性
		/// </summary>
		public bool IsInherited
		{
			get{ return isInherited; }
			set{ isInherited = value; }
		}

		/// <summary>
		/// ホスト名が削除されているかどうかを示す値
		/// </summary>
		public bool IsRemovedComputerName
		{
			get{ return isRemovedComputerName; }
			set{ isRemovedComputerName = value; }
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public FileAclBaseData() {
			fileAclDataClassVersion = FILEACLDATA_VERSION_1;
		}
		/// <summary>
		/// クローンを作成
		/// </summary>
		/// <returns></returns>
		public virtual object Clone() {
			// Every field is a value type or a string, so the memberwise copy shares nothing
			// mutable with the source.
			return this.MemberwiseClone();
		}

		/// <summary>
		/// バイナリライタにオブジェクトを書き込む
		/// </summary>
		/// <param name="stream">書き出し先</param>
		/// <returns>0:正常</returns>
		public virtual int WriteData(BinaryWriter stream) {
			// ReadData must read these in exactly this order and width: an int, a length-prefixed
			// string, four ints and two bools. A null identityReference makes BinaryWriter.Write
			// throw.
			stream.Write(this.fileAclDataClassVersion);
			stream.Write(this.identityReference);
			stream.Write((int)this.fileSystemRights);
			stream.Write((int)this.inheritanceFlags);
			stream.Write((int)this.propagationFlags);
			stream.Write((int)this.accessControlType);
			stream.Write(this.isInherited);
			stream.Write(this.isRemovedComputerName);
			
			return 0;
		}
		/// <summary>
		/// バイナリリーダからオブジェクトを読む込む
		/// </summary>
		/// <param name="stream">読み込み元</param>
		/// <returns>0:正常</returns>
		public virtual int ReadData(BinaryReader stream) {
			this.fileAclDataClassVersion = stream.ReadInt32();
			this.identityReference = stream.ReadString();
			this.fileSystemRights = (FileSystemRights)stream.ReadInt32();
			this.inheritanceFlags = (InheritanceFlags)stream.ReadInt32();
			this.propagationFlags = (PropagationFlags)stream.ReadInt32();
			this.accessControlType = (AccessControlType)stream.ReadInt32();
			this.isInherited = stream.ReadBoolean();
			this.isRemovedComputerName = stream.ReadBoolean();

			return 0;
		}

		/// <summary>
		/// 比較を行う
		/// </summary>
		/// <param name="srcData">比較対象</param>
		/// <returns>true:同じ、false:異なる</returns>
		public bool Compare(FileAclBaseData srcData) {
			// Compares every stored field except the version and isRemovedComputerName; the
			// identity text is compared case-sensitively with ==. A null srcData throws
			// NullReferenceException.
			if(this.identityReference != srcData.IdentityReference) {
				return false;
			}
			if(this.fileSystemRights != srcData.FileSystemRights) {
				return false;
			}
			if(this.inheritanceFlags != srcData.InheritanceFlags) {
				return false;
			}
			if(this.propagationFlags != srcData.PropagationFlags) {
				return false;
			}
			if(this.accessControlType != srcData.AccessControlType) {
				return false;
			}
			if(this.isInherited != srcData.IsInherited) {
				return false;
			}
			return true;
		}
	}
}
