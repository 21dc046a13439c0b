/*
 * Non-generic counterpart of the generic list: it holds NcBaseData elements of any type and writes
 * the same frame of ID byte, count, per-element marker and two closing bytes. The default
 * constructor creates no list, and ClearInData sets the list to null, so ListValue stays null
 * until it is assigned or a non-empty list is deserialized.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Melvato.Net
{
  /// <summary>
  /// NcBaseDataのリストデータをあつかうクラスです。
  /// </summary>
  /// <remarks>
  /// <img src="../fig/nefsdiagram01.jpg" />
  /// <para>
  ///  WebAPIを使用しているため、.NET FCをご使用のクライアントからアクセスする場合、
  ///  クラス情報を渡す場合によく使用します。
  /// </para>
  /// <para>
  ///  もし.NET FCから呼び出さない場合は、独自拡張したクラス定義で通信を行っても問題ないです。
  /// </para>
  /// </remarks>
  [Serializable]
  public class NcBaseDataList : NcBaseData
  {
    #region  for 内部メンバ(ユニークに実装するところ)

    private List<NcBaseData> listValue;
    #endregion
    #region  for 内部メソッド

    protected override string GetDataModelName()
    {
      return "NcBaseDataList";
    }
    protected override void ClearInData()
    {
      listValue = null;
    }
    protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
    {
      // ID
      bwriter.Write((byte)1);
      // リストのサイズ
      if (listValue == null || listValue.Count <= 0) {
        bwriter.Write(ConvertToNet(0));
      }
      else bwriter.Write(ConvertToNet(listValue.Count));
      // リストの中身
      if (listValue == null || listValue.Count <= 0) {
        // A null or empty list writes a second zero int where the elements would go, and the
        // reader's size <= 0 branch consumes it.
        bwriter.Write(ConvertToNet(0));
      }
      else {
        foreach (NcBaseData data in listValue)
        {
          // 要素の中身
          data.Serialization(ms, bwriter);
          // 要素の終端コード
          bwriter.Write(276040664128L);
        }
      }
      // 終端コード
      bwriter.Write((byte)35);
      // Two closing bytes end every list, empty or not; the reader skips exactly two bytes after the
      // elements.
      bwriter.Write((byte)35);
    }

    protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
    {
      byte dataseri1;
      dataseri1 = breader.ReadByte();
      // ID

      int size = ConvertFromNet(breader.ReadInt32());
      if (size <= 0)
      {
        breader.ReadInt32();
        // 終端コード
        breader.ReadByte();
        breader.ReadByte();
        // After an empty list is read, listValue becomes null rather than an empty list, so
        // callers must test ListValue for null.
        ClearInData();
        return null;
      }
      List<NcBaseData> retList = new List<NcBaseData>();
      for (int i = 0; i < size; i++)
      {
        // Each element comes back as whatever NcBaseData type DeserializationOfBaseData builds; no
        // cast is applied, so a list of mixed types survives the round trip.
        NcBaseData data = NcBaseData.DeserializationOfBaseData(ms, breader);
        long tailcode;
        tailcode = ConvertFromNet(breader.ReadInt64());
        retList.Add(data);
      }
      listValue = retList;			// 読み込んだリストを設定する
            
      byte nulldata1;
      nulldata1 = breader.ReadByte();
      byte nulldata2;
      nulldata2 = breader.ReadByte();
      //２バイトスキップ
      return null;	// NcBaseData読み込みの場合は、これを返却する。
    }
    protected override int GetGuessDataLengthOfSerialization()
    {
      if (listValue == null || listValue.Count <= 0) {
        return 10;
      }
      else {
        // The estimate scales the first element's guess by the count, e.g. 4 elements at 25 bytes
        // give 100.
        return listValue.Count * listValue[0].GetGuessDataLength();
      }
    }

    #endregion
    #region  for コンストラクタ

    public NcBaseDataList()
        : base()
    {
    }

    public NcBaseDataList(List<NcBaseData> val)
      :this()
    {
      ListValue = val;
    }
    #endregion

    #region  for プロパティ

    public List<NcBaseData> ListValue
    {
      get { return listValue; }
      set { listValue = value; }
    }
    #endregion

  }
}
