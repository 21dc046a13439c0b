using System;
using System.Collections.Generic;
using System.IO;

namespace Melvato.Net
{
  /// <summary>
  /// キー文字列と整数のリストをもつデータ（汎用番号リストの設定・取得に使う）
  /// </summary>
  public class NcStringIntListData : NcBaseData
  {
    private List<int> listValue = new List<int>();

    protected override string GetDataModelName()
    {
      return "NcStringIntListData";
    }

    protected override void ClearInData()
    {
      KeyString = null;
      listValue = new List<int>();
    }

    protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
    {
      bwriter.Write((byte)0);  // ID
      WriteString(bwriter, KeyString);
      bwriter.Write(ConvertToNet(listValue.Count));
      foreach (int value in listValue)
      {
        bwriter.Write(ConvertToNet(value));
      }
      bwriter.Write((byte)255);  // 終端コード
    }

    protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
    {
      breader.ReadByte();  // ID
      KeyString = ReadString(breader, null);
      int count = ConvertFromNet(breader.ReadInt32());
      List<int> list = new List<int>(Math.Max(count, 0));
      for (int i = 0; i < count; i++)
      {
        list.Add(ConvertFromNet(breader.ReadInt32()));
      }
      listValue = list;
      breader.ReadByte();  // 終端コード
      return null;
    }

    protected override int GetGuessDataLengthOfSerialization()
    {
      return 1 + 4 + ((KeyString == null) ? 0 : KeyString.Length * 2) + 4 + listValue.Count * 4 + 1;
    }

    public NcStringIntListData()
    {
    }

    public NcStringIntListData(string key, List<int> list)
    {
      KeyString = key;
      ListValue = list;
    }

    /// <summary>キー文字列</summary>
    public string KeyString { get; set; }

    /// <summary>整数のリスト（null を設定すると空のリストになる）</summary>
    public List<int> ListValue
    {
      get { return listValue; }
      set { listValue = (value == null) ? new List<int>() : value; }
    }
  }
}
