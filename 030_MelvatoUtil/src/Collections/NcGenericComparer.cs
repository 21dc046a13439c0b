using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;


namespace Melvato.Util.Collections {
  /// <summary>
  /// ジェネリックComparer
  /// </summary>
  public class GenericComparer : IComparer {
    /// <summary>
    /// Typeの保持
    /// </summary>
    private Type _Type;
    /// <summary>
    /// ターゲットの保持
    /// </summary>
    private Type targettype;
    /// <summary>
    /// IComparerの保持
    /// </summary>
    private IComparer _Comparer;
    /// <summary>
    /// 並び含意の調整
    /// </summary>
    private int factor = 1;
    /// <summary>
    /// 標準コンストラクタ
    /// </summary>
    public GenericComparer() {
    }
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="comparer"></param>
    public GenericComparer(IComparer comparer)
      : this() {
      if (comparer != null) {
        this._Type = typeof(object);
        this._Comparer = comparer;
      }
    }
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="type"></param>
    public GenericComparer(Type type)
      : this() {
      this.Type = type;
    }
    /// <summary>
    /// Typeの取得/設定
    /// </summary>
    public Type Type {
      get {
        return _Type;
      }
      set {
        if (value == null) { throw new ArgumentNullException(); }
        this._Type = value;
        this._Comparer = null;
      }
    }
    /// <summary>
    /// ターゲットのタイプ取得/設定
    /// </summary>
    public Type TargetType {
      get {
        return targettype == null ? _Type : targettype;
      }
      set {
        if (TargetType == value) { return; }
        targettype = value;
        this._Comparer = null;
      }
    }
    /// <summary>
    /// ジェネリックの探索
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    private IComparer GetGenericComparer(Type from, Type to) {
      // The loop walks 'to' up its base types until one of them is IComparable of that type for
      // 'from'. Reaching object ends the search with null.
      while (to != null && to != typeof (object)) {
        if (typeof (IComparable<>).MakeGenericType (to).IsAssignableFrom (from))
          return (IComparer)Activator.CreateInstance (typeof (InheritableComparer<,>).MakeGenericType (from, to));
        to = to.BaseType;
      }
      return null;
    }
    /// <summary>
    /// 異なる型の比較
    /// </summary>
    public IComparer GetComparer(Type from, Type to) {
      // The fallback order is typed IComparable<T>, then non-generic IComparable, then Nullable
      // unwrapping, and finally string comparison.
      IComparer comparer = GetGenericComparer(from, to);
      if (comparer != null)
        return comparer;
      else if (typeof (IComparable).IsAssignableFrom (from))
        return (IComparer) Activator.CreateInstance (typeof (NonGenericComparer<>).MakeGenericType (from));
      else if (from.IsGenericType && typeof (Nullable<>) == from.GetGenericTypeDefinition ()) {
        Type x = from.GetGenericArguments ()[0];
        // The Nullable comparer wraps one built for the underlying type. When no separate target
        // was set, the target is switched to that underlying type as well.
        return (IComparer) Activator.CreateInstance (typeof (NullableComparer<>).MakeGenericType (x), GetComparer (x, to == from ? x : to));
      } else
        return new StringComparer ();
    }
    /// <summary>
    /// 降順かどうか
    /// </summary>
    public bool Descending {
      get {
        return this.factor < 0;
      }
      set {
        this.factor = value ? -1 : 1;
      }
    }
    /// <summary>
    /// 比較
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="convertible"></param>
    /// <returns></returns>
    private int compare(object x, object y, bool convertible) {
      // Nulls sort first. Values that render as empty strings also sort before non-empty ones and
      // compare equal to each other.
      if (x == y) return 0;
      if (x == null) return -1;
      if (y == null) return 1;
      bool[] price = new bool[]{
        string.IsNullOrEmpty (x.ToString ()),
        string.IsNullOrEmpty (y.ToString ())
      };
      if (price[0] && price[1]) return 0;
      if (price[0]) return -1;
      if (price[1]) return 1;

      // With no type set, the first non-empty x decides the type, and the cached comparer is
      // reused for every later pair.
      if (this._Type == null) this.Type = x.GetType();
      if (this._Comparer == null) this._Comparer = this.GetComparer(this._Type, this.TargetType);
      if (!convertible) return this._Comparer.Compare(x, y);
      // Empty and DBNull type codes cannot be used with ChangeType, so they skip conversion.
      switch (Type.GetTypeCode(this._Type)) {
        case TypeCode.Empty:
        case TypeCode.DBNull:
          return this._Comparer.Compare(x, y);
      }
      return this._Comparer.Compare(Convert.ChangeType(x, Type.GetTypeCode(this._Type)), Convert.ChangeType(y, Type.GetTypeCode(this._Type)));
    }
    /// <summary>
    /// 比較
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public int Compare(object x, object y) {
      // factor is -1 when Descending, which reverses every result, including the placement of
      // nulls.
      return factor * compare(x, y, false);
    }
    /// <summary>
    /// 比較
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="convertible"></param>
    /// <returns></returns>
    public int Compare(object x, object y, bool convertible) {
      return factor * compare(x, y, convertible);
    }
    /// <summary>
    /// Nullableの比較
    /// </summary>
    /// <typeparam name="T"></typeparam>
    private class NullableComparer<T> : IComparer where T : struct {
      public readonly IComparer BaseComparer;
      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="baseComparer"></param>
      public NullableComparer(IComparer baseComparer) {
        this.BaseComparer = baseComparer;
      }
      /// <summary>
      /// nullジェネリックリストから特定の値を取得
      /// </summary>
      /// <param name="o"></param>
      /// <returns></returns>
      private object getval(object o) {
        // This unboxes to Nullable<T>. Nulls have already been handled in compare, so Value is
        // assumed to be present.
        return ((Nullable<T>)o).Value;
      }
      /// <summary>
      /// 比較
      /// </summary>
      /// <param name="x"></param>
      /// <param name="y"></param>
      /// <returns></returns>
      public int Compare(object x, object y) {
        return BaseComparer.Compare(getval(x), getval(y));
      }
    } //end class NullableComparer<T>
    /// <summary>
    /// 継承した場合の比較
    /// </summary>
    /// <typeparam name="F"></typeparam>
    /// <typeparam name="T"></typeparam>
    private class InheritableComparer<F, T> : IComparer where F : IComparable<T> {
      /// <summary>
      /// 比較
      /// </summary>
      /// <param name="x"></param>
      /// <param name="y"></param>
      /// <returns></returns>
      public int Compare(object x, object y) {
        // y is cast to T, so both arguments must actually be of the matched types, or the cast
        // throws.
        return ((F)x).CompareTo((T)y);
      }
    } //end class InheritableComparer<F,T>
    /// <summary>
    /// ジェネリック以外の比較
    /// </summary>
    /// <typeparam name="T"></typeparam>
    private class NonGenericComparer<T> : IComparer where T : IComparable {
      /// <summary>
      /// 比較
      /// </summary>
      /// <param name="x"></param>
      /// <param name="y"></param>
      /// <returns></returns>
      public int Compare(object x, object y) {
        return ((T)x).CompareTo(y);
      }
    }
    /// <summary>
    /// ストリング型の比較
    /// </summary>
    private class StringComparer : IComparer {
      /// <summary>
      /// 比較
      /// </summary>
      /// <param name="x"></param>
      /// <param name="y"></param>
      /// <returns></returns>
      public int Compare(object x, object y) {
        // This is the last resort, comparing ToString() results with the current culture's rules.
        return String.Compare(x.ToString(), y.ToString());
      }
    } //end class StringComparer
  } //end class GenericComparer

  /// <summary>
  /// ジェネリック型の比較
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class GenericComparer<T> : GenericComparer, IComparer<T> {
    /// <summary>
    /// 標準型でインスタンス化
    /// </summary>
    public GenericComparer()
      : base(typeof(T)) {
    }
    /// <summary>
    /// 指定された比較タイプでインスタンス化
    /// </summary>
    /// <param name="comparer"></param>
    public GenericComparer(IComparer comparer)
      : base(comparer) {
      // The base constructor leaves Type unset when comparer is null, so T is used instead.
      if (comparer == null)
        this.Type = typeof(T);
    }
    #region IComparer<T> メンバ
    /// <summary>
    /// 比較
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public int Compare(T a, T b) {
      return base.Compare(a, b);
    }
    #endregion
  }

  /// <summary>
  /// デスクリプタ比較
  /// </summary>
  public class PropertyDescriptorComparer : GenericComparer {
    public readonly PropertyDescriptor Prop;
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="prop"></param>
    public PropertyDescriptorComparer(PropertyDescriptor prop)
      : this(prop, true) {
    }
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="prop"></param>
    /// <param name="descending"></param>
    public PropertyDescriptorComparer(PropertyDescriptor prop, bool descending)
      : base(prop.PropertyType) {
      this.Prop = prop;
      this.Descending = descending;

    }
  } //end class PropertyDescriptorComparer
}
