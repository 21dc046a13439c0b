using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Melvato.Common;

namespace Melvato.Net
{
  /// <summary>
  /// 文字列をキーと値にもつ辞書データ（認証情報、接続元情報などに使う）
  /// </summary>
  public class NcStringDictionaryData : NcBaseData
  {
    private Dictionary<string, string> dic = new Dictionary<string, string>();

    #region  for 内部メソッド

    protected override string GetDataModelName()
    {
      return "NcStringDictionaryData";
    }

    protected override void ClearInData()
    {
      dic.Clear();
    }

    protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
    {
      bwriter.Write((byte)0);  // ID
      bwriter.Write(ConvertToNet(dic.Count));
      foreach (KeyValuePair<string, string> entry in dic)
      {
        WriteString(bwriter, entry.Key);
        WriteString(bwriter, entry.Value);
      }
      bwriter.Write((byte)255);  // 終端コード
    }

    protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
    {
      breader.ReadByte();  // ID
      int count = ConvertFromNet(breader.ReadInt32());
      dic = new Dictionary<string, string>();
      for (int i = 0; i < count; i++)
      {
        string key = ReadString(breader, string.Empty);
        string value = ReadString(breader, string.Empty);
        // 同じキーが重なった場合は後の値を採用する
        dic[key] = value;
      }
      breader.ReadByte();  // 終端コード
      return null;
    }

    protected override int GetGuessDataLengthOfSerialization()
    {
      // ID + 件数 + 終端 と、1件あたり長さ2つ分と UTF-16 の文字列分
      int size = 1 + 4 + 1;
      foreach (KeyValuePair<string, string> entry in dic)
      {
        size += 8 + ((entry.Key == null) ? 0 : entry.Key.Length * 2) + ((entry.Value == null) ? 0 : entry.Value.Length * 2);
      }
      return size;
    }

    #endregion

    #region  for コンストラクタ

    public NcStringDictionaryData()
    {
    }

    /// <summary>
    /// 指定の辞書をそのまま保持する（複写しない）
    /// </summary>
    public NcStringDictionaryData(Dictionary<string, string> value)
    {
      Value = value;
    }

    #endregion

    #region  for プロパティ・操作

    /// <summary>
    /// 保持している辞書（null を設定すると空の辞書になる）
    /// </summary>
    public Dictionary<string, string> Value
    {
      get { return dic; }
      set { dic = (value == null) ? new Dictionary<string, string>() : value; }
    }

    /// <summary>
    /// 追加する（同じキーがあれば例外）
    /// </summary>
    public void Add(string key, string value)
    {
      dic.Add(key, value);
    }

    public bool ContainsKey(string key)
    {
      return dic.ContainsKey(key);
    }

    /// <summary>
    /// 値を返す。キーがない場合は null。
    /// </summary>
    public string GetValue(string key)
    {
      string value;
      if (dic.TryGetValue(key, out value))
      {
        return value;
      }
      return null;
    }

    /// <summary>
    /// 値を整数で返す。キーがないか整数でない場合は defValue。
    /// </summary>
    public int GetValueAsInt(string key, int defValue)
    {
      int value;
      if (int.TryParse(GetValue(key), out value))
      {
        return value;
      }
      return defValue;
    }

    /// <summary>
    /// 値を長整数で返す。キーがないか整数でない場合は defValue。
    /// </summary>
    public long GetValueAsLong(string key, long defValue)
    {
      long value;
      if (long.TryParse(GetValue(key), out value))
      {
        return value;
      }
      return defValue;
    }

    /// <summary>
    /// 内容をトレースログに出力する
    /// </summary>
    /// <param name="title">ログの見出し</param>
    public void Describe(string title)
    {
      if (!NcLogger.ValidTrace())
      {
        return;
      }
      MethodBase mb = MethodBase.GetCurrentMethod();
      NcLogger.Trace(mb, "{0}: {1}件", title, dic.Count);
      foreach (KeyValuePair<string, string> entry in dic)
      {
        NcLogger.Trace(mb, "  {0} = {1}", entry.Key, entry.Value);
      }
    }

    #endregion
  }
}
