/*
 * Carries a single string as NcBaseData, serialized as an ID byte, a UTF-16 byte count, the bytes
 * themselves and a closing byte.
 */
using System;
using System.Text;
using System.IO;

namespace Melvato.Net
{
  #region NcStringData

  public class NcStringData : NcBaseData
  {
    #region  for 内部メソッド

    /// <summary>
    /// 本クラスのデータモデル名(クラス名)
    /// </summary>
    /// <returns></returns>
    protected override string GetDataModelName()
    {
      return "NcStringData";
    }
    /// <summary>
    /// 独自に実装した派生メンバ変数を初期化する。
    /// </summary>
    protected override void ClearInData()
    {
      StringValue = null;
    }

    protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
    {
      bwriter.Write((byte)0);  // ID
      if (StringValue == null)
      {
        // A null string writes a zero count; zero has the same bytes in any byte order, so no
        // ConvertToNet call is needed.
        bwriter.Write(0);
      }
      else
      {
        byte[] bytedata = Encoding.Unicode.GetBytes(StringValue);
        bwriter.Write((ConvertToNet(bytedata.Length)));
        bwriter.Write(bytedata);
      }
      bwriter.Write((byte)255);  // 終端コード
    }

    protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
    {
      byte dataseri1;
      dataseri1 = breader.ReadByte();  //ID
      int size = ConvertFromNet(breader.ReadInt32());
      // A zero count leaves StringValue unchanged, so both null and an empty string come back as
      // whatever StringValue held before reading.
      if (size > 0)
      {
        byte[] bytedata = ReadBytesOf(breader, size);
        StringValue = Encoding.Unicode.GetString(bytedata);
      }
      byte tagdata1;
      tagdata1 = breader.ReadByte();  //終端コード
      return null;    // NcStringData の場合は、これを返却する。
    }

    private static byte[] ReadBytesOf(BinaryReader breader, int count)
    {
      Stream s = breader.BaseStream;
      // On a seekable stream the count is clamped to the bytes left, so a stated length beyond the
      // end of the stream reads only what remains.
      if (s.CanSeek && count > s.Length - s.Position)
      {
        count = (int)Math.Max(0L, s.Length - s.Position);
      }
      return breader.ReadBytes(count);
    }

    protected override int GetGuessDataLengthOfSerialization()
    {
      // The guess is 4 plus two bytes per character, e.g. "abc" gives 10.
      if (StringValue == null) return 4;
      return 4 + StringValue.Length * 2;
    }

    #endregion

    #region  for コンストラクタ

    public NcStringData()
    {
    }

    public NcStringData(string s)
    {
      StringValue = s;
    }
    #endregion

    #region  for プロパティ
    /// <summary>
    /// 本クラスで取り扱う文字列
    /// </summary>
    public string StringValue { get; set; }
    #endregion
  }

  #endregion

}
