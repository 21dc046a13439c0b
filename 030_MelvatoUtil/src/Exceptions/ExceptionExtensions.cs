/*
 * Extension methods that walk an exception and its chain of InnerException links, outermost first,
 * and either collect them into a list or join their messages. Helpers that read and write the
 * Exception.Data dictionary are also included. StackException and StackMessage both consume the
 * lazy sequence from Iterate.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Melvato.Util.Exceptions {
  /// <summary>
  /// Exceptionクラスの機能拡張を行います
  /// </summary>
  public static class ExceptionExtensions {
    #region スタック対応
    /// <summary>
    /// 指定された例外に対してiteratorを作成します
    /// </summary>
    /// <param name="ex">iterate対象の例外</param>
    /// <returns>生成されたiteratorを返します</returns>
    public static IEnumerable<Exception> Iterate(this Exception ex) {
      // A null start yields an empty sequence, so the chain ends without a null element.
      if (ex == null) yield break;

      yield return ex;
      if (ex.InnerException == null) yield break;

      // Each level yields itself and then recurses into its inner exception, giving the outer
      // exception, then its inner one, then that one's inner one, and so on.
      foreach (Exception i in ex.InnerException.Iterate())
        yield return i;

      yield break;
    }
    /// <summary>
    /// 指定された例外に対してスタック化された例外のリストを返す走査メソッド
    /// </summary>
    /// <param name="ex">スタック対象の例外</param>
    /// <returns>スタック化された指定された例外から始まるのリストを返します</returns>
    public static List<Exception> StackException(this Exception ex) {
      return new List<Exception>(ex.Iterate());
    }
    /// <summary>
    /// 指定された例外のスタック化メッセージを取得します
    /// </summary>
    /// <param name="ex">スタックを取得する例外</param>
    /// <returns>スタック化されたメッセージを返します</returns>
    public static string StackMessage(this Exception ex) {
      return StackMessage(ex, Environment.NewLine);
    }
    /// <summary>
    /// 指定された例外のスタック化メッセージを指定された文字列を繋げて取得します
    /// </summary>
    /// <param name="ex">スタックを取得する例外を指定します</param>
    /// <param name="separator">繋げる文字列を指定します。指定しない場合は改行がセットされます</param>
    /// <returns>スタック化されたメッセージを返します</returns>
    public static string StackMessage(this Exception ex, string separator) {
      List<string> messages = new List<string>();
      foreach (Exception e in ex.Iterate()) {
        if (e == null) continue;
        // Empty messages still take a slot. Joining outer "A", a middle exception with an empty
        // Message and inner "B" with ", " gives "A, , B".
        messages.Add(string.IsNullOrEmpty(e.Message) ? string.Empty : e.Message);
      }
      return string.Join(separator, messages.ToArray());
    }
    #endregion

    #region Dataの拡張
    /// <summary>
    /// 指定された例外に保持された任意のデータに指定されたキーが含まれているかどうかを示す値を返します
    /// </summary>
    /// <param name="ex">キーを検査するデータを保持する例外を指定します</param>
    /// <param name="key">検査対象のキーを指定します</param>
    /// <returns>指定されたキーが含まれる場合はtrueを、含まれない場合はfalseを返します</returns>
    public static bool ContainsData(this Exception ex, object key) {
      // A null key returns false before Data is touched, and any exception from the lookup also
      // gives false.
      if (key == null) return false;
      try {
        return ex.Data.Contains(key);
      } catch {
        return false;
      }
    }
    /// <summary>
    /// 指定された例外に保持された任意のデータから指定されたキーのデータを取り出します
    /// </summary>
    /// <param name="ex">データを取得する例外を指定します</param>
    /// <param name="key">取得するキーを指定します</param>
    /// <returns>キーに該当するデータを返します</returns>
    public static object GetData(this Exception ex, object key) {
      if (key == null) return null;
      try {
        // A null return can mean the key is absent, its stored value is null, or the lookup threw.
        return ex.Data[key];
      } catch {
        return null;
      }
    }
    /// <summary>
    /// 指定された例外に保持された任意のデータにエントリを挿入します。既に登録済みのキーが登録された場合はキー情報は更新しません
    /// </summary>
    /// <param name="ex">データの設定を行う例外を指定します</param>
    /// <param name="de">挿入するエントリを指定します</param>
    public static void SetData(this Exception ex, DictionaryEntry de) {
      // Null keys are ignored, and an existing key has its value replaced.
      if (de.Key == null) return;

      if (ex.Data.Contains(de.Key) == true) {
        ex.Data[de.Key] = de.Value;
      } else {
        ex.Data.Add(de.Key, de.Value);
      }
    }
    /// <summary>
    /// 指定された例外に保持された任意のデータに複数のエントリを挿入します。既に登録済みのキーが登録された場合はキー情報は更新しません
    /// </summary>
    /// <param name="ex">データの設定を行う例外を指定します</param>
    /// <param name="entries">挿入するエントリ一覧を指定します</param>
    public static void SetData(this Exception ex, IEnumerable<DictionaryEntry> entries) {
      if (entries == null) return;

      // Entries are applied in order, so a later entry with a repeated key wins.
      foreach (DictionaryEntry de in entries)
        SetData(ex, de);
    }
    #endregion
  }
}
