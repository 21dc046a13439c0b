/*
 * Wraps a List<T> of NcBaseData elements so the list can travel as one NcBaseData and also be used
 * as an ordinary collection. Serialization writes a fixed frame: an ID byte, the element count,
 * each element followed by an 8-byte marker, then two closing bytes. Deserialization reads the
 * same frame back into a fresh list. Add, Remove and RemoveAll lock the list's SyncRoot, while
 * enumeration, Contains, CopyTo and the indexer read the list without that lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Melvato.Net
{
  /// <summary>
  /// NcBaseDataのリストデータをあつかうクラスです。
  /// </summary>
  /// <remarks>
  /// <para>
  ///  WebAPIを使用しているため、.NET FCをご使用のクライアントからアクセスする場合、
  ///  クラス情報を渡す場合によく使用します。
  /// </para>
  /// <para>
  ///  もし.NET FCから呼び出さない場合は、独自拡張したクラス定義で通信を行っても問題ないです。
  /// </para>
  /// </remarks>
  [Serializable]
  public class NcBaseDataList<T>: NcBaseData
      , IEnumerable<T> , ICollection<T>
    where T:NcBaseData
  {
    #region  for 内部メンバ(ユニークに実装するところ)

    /// <summary>
    /// Set by the constructors, by ListValue and by deserialization. The List&lt;T&gt; constructor
    /// and the setter store the caller's reference, not a copy, so changes made through either side
    /// are shared.
    /// </summary>
    private List<T> listValue;
    #endregion

    #region  for 内部メソッド

    protected override string GetDataModelName()
    {
      return "NcBaseDataGenericList";
    }
    protected override void ClearInData()
    {
      // An existing list is emptied in place rather than replaced, so a reference taken earlier
      // from ListValue also sees the cleared contents.
      if (listValue == null) listValue = new List<T>();
      else listValue.Clear();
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
        // For a null or empty list, a second zero int fills the element area, and the reader's
        // size <= 0 branch consumes exactly this int.
        bwriter.Write(ConvertToNet(0));
      }
      else {
        foreach (T data in listValue)
        {
          // 要素の中身
          data.Serialization(ms, bwriter);
          // 要素の終端コード
          bwriter.Write(276040664128L);
        }
      }
      // 終端コード
      bwriter.Write((byte)35);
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
        ClearInData();
        return null;
      }
      List<T> retList = new List<T>();
      for (int i = 0; i < size; i++)
      {						// 各要素を読み込む
        // The 'as T' cast yields null for an element whose built type is not T, and that null is
        // still added, so the list count stays equal to size.
        T data = NcBaseData.DeserializationOfBaseData(ms, breader) as T;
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
      // The estimate is the element count times the first element's guess, e.g. 3 elements whose
      // first element guesses 40 bytes give 120; an empty list gives a flat 10.
      if (listValue == null || listValue.Count <= 0) {
        return 10;
      }
      else {
        return listValue.Count * listValue[0].GetGuessDataLength();
      }
    }
    #endregion
    #region  for コンストラクタ

    public NcBaseDataList()
    {
      listValue = new List<T>();
    }

    public NcBaseDataList(List<T> val)
      :this()
    {
      listValue = val;
    }

    public NcBaseDataList(IEnumerable<T> source)
      : this()
    {
      listValue = new List<T>(source);
    }
    /// <summary>
    /// The cast sends the array to the IEnumerable&lt;T&gt; overload, so the arguments are copied
    /// into a new list; without the cast the call would resolve back to this params constructor.
    /// </summary>
    public NcBaseDataList(params T[] source)
      : this((IEnumerable<T>)source)
    {
    }
    #endregion

    #region  for プロパティ

    public List<T> ListValue
    {
      get { return listValue; }
      set { listValue = value; }
    }

    #endregion

    #region  ユーティリティメソッド

    public int Count 
    {
      get
      {
        if (listValue != null)
          return listValue.Count;
        return 0;
      }
    }

    public bool IsEmpty()
    {
      return Count <= 0;
    }

    public T this[int index]
    {
      get { return listValue[index]; }
    }

    /// <summary>
    ///  本クラスにリスト(<see cref="listValue"/>)がセットされ、
    ///  それがnullでなく、要素数が1以上であるかどうかをチェックする
    /// </summary>
    /// <returns></returns>
    public bool HasData()
    {
      return this.listValue != null &&
              this.listValue.Count > 0;
    }
    /// <summary>
    ///  本クラスにリスト(<see cref="listValue"/>)がnullか、要素数が0以下であるかどうかをチェックする
    /// </summary>
    /// <returns></returns>
    public bool IsNullOrEmpty()
    {
      return this.listValue == null ||
                  this.listValue.Count < 1;
    }
    #endregion

    #region 追加削除メソッド

    /// <summary>
    /// 内部に持つ全ての要素をリストから削除します。
    /// </summary>
    public void RemoveAll()
    {
      // Clear runs under the same SyncRoot lock as Add and Remove, and TrimExcess afterwards
      // releases the spare capacity.
      lock (((ICollection)listValue).SyncRoot) {
        this.listValue.Clear();
      }
      this.listValue.TrimExcess();
    }

    /// <summary>
    /// 要素をリストに追加します。
    /// </summary>
    /// <param name="item">追加する要素</param>
    public void Add(T item)
    {
      lock (((ICollection)listValue).SyncRoot) {
        this.listValue.Add(item);
      }
    }

    /// <summary>
    /// NcBaseDataとして渡された要素をリストに追加します。
    /// </summary>
    /// <param name="item">追加する要素</param>
    public void AddData(NcBaseData item)
    {
      // The double cast compiles for any T; at run time an item that is not a T throws
      // InvalidCastException, while null passes and is added as a null element.
      Add((T)(object)item);
    }

    /// <summary>
    /// 指定された要素をリストから削除します。
    /// </summary>
    /// <param name="item">削除する要素</param>
    /// <returns>削除できた場合はtrue</returns>
    public bool Remove(T item)
    {
      bool removed = false;
      lock (((ICollection)listValue).SyncRoot) {
        removed = this.listValue.Remove(item);
      }
      return removed;
    }

    #endregion

    #region  for 実装インタフェース

    public IEnumerator<T> GetEnumerator()
    {
      // Returns the list's own enumerator without taking the SyncRoot lock; a List<T> enumerator
      // throws InvalidOperationException if the list changes before enumeration ends.
      return listValue.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public bool Contains(T item)
    {
      return listValue.Contains(item);
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
      listValue.CopyTo(array, arrayIndex);
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    #endregion
  }

}
