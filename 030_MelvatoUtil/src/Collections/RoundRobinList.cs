using System;
using System.Collections;
using System.Collections.Generic;


namespace Melvato.Util.Collections {
  /// <summary>
  /// 可変のIList&lt;T&gt;を使用した先頭のデータを任意に回転できるクラス
  /// </summary>
  /// <typeparam name="T">ラウンドロビンリストに格納する型</typeparam>
  public class RoundRobinList<T> : SynchronizedList<T>, IEnumerable<T>, IEnumerable {
    /// <summary>
    /// 先頭をどこに合わせるかを指定するレジスタ
    /// </summary>
    private int _head = 0;
    /// <summary>
    /// 初期化されていないコレクションを使用して SynchronizedList&lt;T&gt; クラスの新しいインスタンスを初期化します。
    /// </summary>
    public RoundRobinList() : this(null) {
    }
    /// <summary>
    /// 指定したコレクションの要素を含む、SynchronizedList&lt;T&gt; クラスの新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="collection">新しい list に格納された要素。要素の値を null にすることができます。</param>
    /// <exception cref="ArgumentNullException"><paramref name="collection"/> が null です。</exception>
    public RoundRobinList(IEnumerable<T> collection) : this(collection, true) {
    }
    /// <summary>
    /// サイクリックに位置関係を保持するかしないかを指定する
    /// </summary>
    private bool _eternal = true;
    /// <summary>
    /// 指定したコレクションの要素を含む、SynchronizedList&lt;T&gt; クラスの新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="collection">新しい list に格納された要素。要素の値を null にすることができます。</param>
    /// <param name="eternal">反復操作で位置情報を維持するかどうか</param>
    /// <exception cref="ArgumentNullException"><paramref name="collection"/> が null です。</exception>
    public RoundRobinList(IEnumerable<T> collection, bool eternal) : base(collection) {
      _eternal = eternal;
    }
    /// <summary>
    /// 先頭をリセットする
    /// </summary>
    public void Reset() {
      _head = 0;
    }
    /// <summary>
    /// 先頭の要素を末尾の要素へ移動させる
    /// </summary>
    private void Rotate() {
      // With zero or one item, rotation has no effect.
      if (Count < 2) return;

      // In eternal mode only the head offset moves, under SyncRoot. Otherwise the first item is
      // physically moved to the end of InnerList.
      if (_eternal == true) {
        lock (SyncRoot) {
          _head++;
          if (_head >= Count)
            _head = 0;
        }
      } else {
        lock (SyncRoot) {
          if (Count < 2) return;
          T t = InnerList[0];
          InnerList.RemoveAt(0);
          InnerList.Add(t);
        }
      }
    }
    /// <summary>
    /// 指定したインデックスにある要素を取得または設定します。
    /// </summary>
    /// <param name="index">取得または設定する要素のインデックス。</param>
    /// <returns>指定したインデックスにある要素を返します。</returns>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> が 0 以上で <see cref="SynchronizedList.Count"/> 未満の範囲外です。</exception>
    public new T this[int index] {
      get {
        // The index is shifted by the head and wraps modulo Count. For example, with Count 3 and
        // head 2, index 0 maps to 2 and index 1 maps to 0. An empty list throws
        // DivideByZeroException.
        return base[(index + _head) % Count];
      }
      set {
        base[(index + _head) % Count] = value;
      }
    }
    /// <summary>
    /// ラウンドロビンリストの要素をコピーしている新しい配列を返す
    /// </summary>
    /// <returns>ラウンドロビンリストの新しい配列を返す</returns>
    public new T[] ToArray() {
      if (_eternal == true) {
        return this.Iterate().ToArray();
      } else {
        // In non-eternal mode this rotates the list as a side effect, so each call returns a
        // different order.
        Rotate();
        return InnerList.ToArray();
      }
    }
    /// <summary>
    /// ラウンドロビンリストの要素をコピーしている新しいリストを返す
    /// </summary>
    /// <returns>ラウンドロビンリストの新しいリストを返す</returns>
    public new IList<T> ToList() {
      if (_eternal == true) {
        return this.Iterate().ToList();
      } else {
        Rotate();
        return ((IEnumerable<T>)InnerList).ToList();
      }
    }
    /// <summary>
    /// ラウンドロビンリスト内に存在する値一覧を取得する
    /// </summary>
    public new ICollection<T> Values {
      get {
        if (_eternal == true) {
          return this.Iterate().ToList();
        } else {
          Rotate();
          return ((IEnumerable<T>)InnerList).ToList();
        }
      }
    }
    /// <summary>
    /// ラウンドロビンリスト内を反復処理する列挙子を返します。
    /// </summary>
    /// <returns>ラウンドロビンリスト内を反復処理する列挙子を返します。</returns>
    public new IEnumerator<T> GetEnumerator() {
      int head, i;
      if (_eternal == true) {
        lock (SyncRoot) {
          // Each enumeration starts at the current head and then advances it. Successive foreach
          // loops therefore begin one item later each time.
          head = _head++;
          if (_head >= Count)
            _head = 0;
        }
      } else {
        Rotate();
        // After a physical rotation the data already begins at index 0, so the head is cleared.
        head = this._head = 0;
      }
      // Count is read on each step, so changes made while iterating shift the output. The two
      // loops together visit every item once, starting from head.
      for (i = head; i < Count; i++) {
        yield return InnerList[i];
      }

      for (i = 0; i < head; i++) {
        yield return InnerList[i];
      }
      yield break;
    }
    /// <summary>
    /// ラウンドロビンリスト内を反復処理する列挙子を返します。
    /// </summary>
    /// <returns>ラウンドロビンリスト内を反復処理する列挙子を返します。</returns>
    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
  }
}
