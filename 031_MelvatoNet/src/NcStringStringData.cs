using System;
using System.IO;

namespace Melvato.Net
{
  /// <summary>
  /// 2つの文字列をもつデータ（複写元と複写先のパスなど）
  /// </summary>
  public class NcStringStringData : NcBaseData
  {
    protected override string GetDataModelName()
    {
      return "NcStringStringData";
    }

    protected override void ClearInData()
    {
      StringValue1 = null;
      StringValue2 = null;
    }

    protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
    {
      bwriter.Write((byte)0);  // ID
      WriteString(bwriter, StringValue1);
      WriteString(bwriter, StringValue2);
      bwriter.Write((byte)255);  // 終端コード
    }

    protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
    {
      breader.ReadByte();  // ID
      // null と空文字はどちらも長さ0で送られ、受信側では null になる
      StringValue1 = ReadString(breader, null);
      StringValue2 = ReadString(breader, null);
      breader.ReadByte();  // 終端コード
      return null;
    }

    protected override int GetGuessDataLengthOfSerialization()
    {
      return 1 + 4 + 4 + 1 + ((StringValue1 == null) ? 0 : StringValue1.Length * 2) + ((StringValue2 == null) ? 0 : StringValue2.Length * 2);
    }

    public NcStringStringData()
    {
    }

    public NcStringStringData(string s1, string s2)
    {
      StringValue1 = s1;
      StringValue2 = s2;
    }

    /// <summary>1つ目の文字列</summary>
    public string StringValue1 { get; set; }

    /// <summary>2つ目の文字列</summary>
    public string StringValue2 { get; set; }
  }
}
