using System;
using System.IO;

namespace Melvato.Net
{
  /// <summary>
  /// 日時をもつデータ（サーバ時刻の応答などに使う）
  /// </summary>
  public class NcDateData : NcBaseData
  {
    protected override string GetDataModelName()
    {
      return "NcDateData";
    }

    protected override void ClearInData()
    {
      DateValue = DateTime.MinValue;
    }

    protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
    {
      bwriter.Write((byte)0);  // ID
      WriteDate(bwriter, DateValue);
      bwriter.Write((byte)255);  // 終端コード
    }

    protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
    {
      breader.ReadByte();  // ID
      DateValue = ReadDate(breader);
      breader.ReadByte();  // 終端コード
      return null;
    }

    protected override int GetGuessDataLengthOfSerialization()
    {
      return 1 + 8 + 1;
    }

    public NcDateData()
    {
    }

    public NcDateData(DateTime dt)
    {
      DateValue = dt;
    }

    /// <summary>日時</summary>
    public DateTime DateValue { get; set; }
  }
}
