/*
 * Captures a file's or directory's name, paths, size, timestamps and attributes, serializes them
 * in a fixed field order and reads them back in that same order. The SetLeafInfo overloads fill
 * the properties from a path, a FileInfo or a DirectoryInfo, and the constructors that take those
 * arguments call them after base construction. An instance can also act as an equality comparer
 * for NcLeafData objects or path strings, matching them by FileUtil.CompareFileName.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;

using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
  public class NcLeafData : NcBaseData
      , IEqualityComparer<NcLeafData>
      , IEqualityComparer<string>
  {
    /// <summary>
    /// 本クラスのデータモデル名(クラス名)
    /// </summary>
    /// <returns></returns>
    protected override string GetDataModelName()
    {
      return "NcLeafData";
    }
    /// <summary>
    /// 独自に実装した派生メンバ変数を初期化する。
    /// </summary>
    protected override void ClearInData()
    {
      LeafKind = Kind.File;
      Name = null;
      FullName = null;
      ParentDirectoryName = null;
      Length = 0;
      // DateTime.FromBinary(0) gives a DateTime of tick count zero with unspecified kind, and this
      // is also what an unset time serializes as.
      CreationTime = DateTime.FromBinary(0);
      LastAccessTime = DateTime.FromBinary(0);
      LastWriteTime = DateTime.FromBinary(0);
      Attributes = FileAttributes.Normal;
    }
    /// <summary>
    /// 派生クラスのシリアライズ設定
    /// </summary>
    /// <param name="ms"></param>
    /// <param name="bwriter"></param>
    protected override void SerializationDataToBytes(System.IO.MemoryStream ms, System.IO.BinaryWriter bwriter)
    {
      byte[] bytenm;
      //------------
      bwriter.Write((byte)1);
      //
      bwriter.Write((byte)LeafKind);
      //
      bytenm = Encoding.Unicode.GetBytes(Name);
      // Each string is written as a byte count followed by its UTF-16 bytes, so "ab" takes 4 + 4
      // bytes. Encoding.GetBytes throws ArgumentNullException on a null string, so all three names
      // must be set before serializing.
      bwriter.Write(ConvertToNet(bytenm.Length));
      bwriter.Write(bytenm);
      //
      bytenm = Encoding.Unicode.GetBytes(FullName);
      bwriter.Write(ConvertToNet(bytenm.Length));
      bwriter.Write(bytenm);
      //
      bytenm = Encoding.Unicode.GetBytes(ParentDirectoryName);
      bwriter.Write(ConvertToNet(bytenm.Length));
      bwriter.Write(bytenm);
      //
      bwriter.Write(ConvertToNet(Length));
      //
      bwriter.Write(ConvertToNet(CreationTime.ToBinary()));
      //
      bwriter.Write(ConvertToNet(LastAccessTime.ToBinary()));
      //
      bwriter.Write(ConvertToNet(LastWriteTime.ToBinary()));
      //
      bwriter.Write(ConvertToNet((long)Attributes));
      //
      bwriter.Write((byte)35);
      bwriter.Write((byte)35);
    }
    /// <summary>
    /// 派生クラスのデシリアライズ設定
    /// </summary>
    /// <param name="ms"></param>
    /// <param name="breader"></param>
    /// <returns></returns>
    protected override NcBaseData DeserializationBytesToData(System.IO.MemoryStream ms, System.IO.BinaryReader breader)
    {
      int bytelen = 0;
      byte[] bytenm = null;
      //------------
      byte dataseri1;
      dataseri1 = breader.ReadByte(); //ヘッダ
      // The fields are read in exactly the order they are written; a change to one side must be
      // mirrored in the other.
      LeafKind = (Kind)breader.ReadByte();
      //
      bytelen = ConvertFromNet(breader.ReadInt32());
      bytenm = ReadBytesOf(breader, bytelen);
      Name = Encoding.Unicode.GetString(bytenm);
      //
      bytelen = ConvertFromNet(breader.ReadInt32());
      bytenm = ReadBytesOf(breader, bytelen);
      FullName = Encoding.Unicode.GetString(bytenm);
      //
      bytelen = ConvertFromNet(breader.ReadInt32());
      bytenm = ReadBytesOf(breader, bytelen);
      ParentDirectoryName = Encoding.Unicode.GetString(bytenm);
      Length = ConvertFromNet(breader.ReadInt64());
      //
      CreationTime = DateTime.FromBinary(ConvertFromNet(breader.ReadInt64()));
      //
      LastAccessTime = DateTime.FromBinary(ConvertFromNet(breader.ReadInt64()));
      //
      LastWriteTime = DateTime.FromBinary(ConvertFromNet(breader.ReadInt64()));
      // Attributes are written as a long; the cast through int keeps the low 32 bits, which hold
      // every FileAttributes flag because the enum's underlying type is int.
      Attributes = (FileAttributes)((int)ConvertFromNet(breader.ReadInt64()));
      //
      byte tagdata;
      // The two closing bytes are consumed to leave the stream at the next object; their values
      // are not checked.
      tagdata = breader.ReadByte();
      tagdata = breader.ReadByte();



      return null;
    }

    private static byte[] ReadBytesOf(BinaryReader breader, int count)
    {
      Stream s = breader.BaseStream;
      // On a seekable stream the count is clamped to the bytes remaining, e.g. a stated length of
      // 100 with 40 bytes left reads 40. On a non-seekable stream the count goes straight to
      // ReadBytes, which returns fewer bytes at end of stream.
      if (s.CanSeek && count > s.Length - s.Position)
      {
        count = (int)Math.Max(0L, s.Length - s.Position);
      }
      return breader.ReadBytes(count);
    }
    /// <summary>
    /// 本クラスの予測データ長
    /// </summary>
    protected override int GetGuessDataLengthOfSerialization()
    {
      // The sum is 32 fixed bytes plus 3 per Name character and 2 per FullName character, e.g.
      // names of 5 and 10 characters give 32 + 15 + 20 = 67. ParentDirectoryName is not counted,
      // and Name and FullName must be non-null.
      return 7 +
          3 * Name.Length +
          4 + FullName.Length * 2 +
          4 + 8 + 8 + 1;
    }

    #region  for コンストラクタ
    /// <summary>
    /// 本クラスのデフォルトコンストラクタ。
    /// </summary>
    /// <para>
    /// ※このコンストラクタを呼び出した時点で、派生クラスのデータ初期化を実行する為、
    /// 各派生クラスに定義されているデフォルトコンストラクタで初期化する項目以外で、
    /// デフォルト値を定義したい場合は、コンストラクタを定義する必要がある点に注意してください。
    /// </para>
    public NcLeafData()
        : base()
    {
    }

    public NcLeafData(string fn)
      :this()
    {
      SetLeafInfo(fn);
    }

    public NcLeafData(FileInfo frinfo)
      : this()
    {
      SetLeafInfo(frinfo);
    }

    public NcLeafData(DirectoryInfo drinfo)
      : this()
    {
      SetLeafInfo(drinfo);
    }
    #endregion

    #region  for ファイル情報取得用メソッド
    public void SetLeafInfo(string path)
    {
      // A path for which FileUtil.Exists is false raises FileNotFoundException with the NNW-4047
      // message text. Anything that exists but fails ExistFile is read as a directory.
      if( !FileUtil.Exists(path) )
      {
        throw new System.IO.FileNotFoundException( NcMessage.GetMessage( "NNW-4047", path ) );
      }
      if(FileUtil.ExistFile(path)){
        SetLeafInfo( new FileInfo(path) );
      }else{
        SetLeafInfo( new DirectoryInfo(path) );
      }
    }
    public void SetLeafInfo(FileInfo fninfo)
    {
      this.LeafKind = Kind.File;
      this.Name = fninfo.Name;
      this.FullName = fninfo.FullName;
      this.ParentDirectoryName = fninfo.DirectoryName;
      this.Length = fninfo.Length;
      this.CreationTime = fninfo.CreationTime;
      this.LastAccessTime = fninfo.LastAccessTime;
      this.LastWriteTime = fninfo.LastWriteTime;
      this.Attributes = fninfo.Attributes;
    }
    public void SetLeafInfo(DirectoryInfo drinfo)
    {
      this.LeafKind = Kind.Directory;
      this.Name = drinfo.Name;
      this.FullName = drinfo.FullName;
      // Parent is null for a root directory, so a drive root gets an empty parent name.
      this.ParentDirectoryName = drinfo.Parent == null ? string.Empty : drinfo.Parent.FullName;
      this.Length = 0;
      this.CreationTime = drinfo.CreationTime;
      this.LastAccessTime = drinfo.LastAccessTime;
      this.LastWriteTime = drinfo.LastWriteTime;
      this.Attributes = drinfo.Attributes;
    }
    #endregion

    #region  for プロパティ
    public Kind LeafKind { get; set; }
    public string Name { get; set; }
    public string FullName { get; set; }
    public string ParentDirectoryName { get; set; }
    public long Length { get; set; }
    public DateTime CreationTime { get; set; }
    public DateTime LastAccessTime { get; set; }
    public DateTime LastWriteTime { get; set; }
    public FileAttributes Attributes { get; set; }
    #endregion

    #region  for 実装インタフェース

    /// <summary>
    /// Explicit implementation, reachable only through the IEqualityComparer&lt;NcLeafData&gt;
    /// interface, e.g. when an instance is passed as the comparer to a HashSet or to Distinct. It
    /// compares its two arguments, not this instance.
    /// </summary>
    bool IEqualityComparer<NcLeafData>.Equals(NcLeafData src, NcLeafData dst)
    {
      return FileUtil.CompareFileName(src.FullName, dst.FullName);
    }

    int IEqualityComparer<NcLeafData>.GetHashCode(NcLeafData d)
    {
      // Hashes FullName with the default string hash; a null FullName throws
      // NullReferenceException.
      return d.FullName.GetHashCode();
    }


    bool IEqualityComparer<string>.Equals(string src, string dst)
    {
      return FileUtil.CompareFileName(src, dst);
    }

    int IEqualityComparer<string>.GetHashCode(string name)
    {
      return name.GetHashCode();
    }

    #endregion


  }
}
