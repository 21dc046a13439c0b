/*
 * Extension methods on Enum that read the underlying value, test bit flags through a UInt32
 * conversion, and fetch attributes of the member named by a value. GetDescription reads the
 * Melvato DescriptionAttribute. When its text is flagged as an external reference, it resolves the
 * text through NcUtilMessage.GetMessage instead of returning it as written.
 */
using System;
using Melvato.Util.ExtensionAttributes;

namespace Melvato.Util.Iterator {
  /// <summary>
  /// enumクラスの機能拡張を行います
  /// </summary>
  public static class EnumExtensions {
    /// <summary>
    /// 指定されたEnumの値（値型）を返す
    /// </summary>
    /// <param name="value">値を取得するenum</param>
    /// <returns>フィールド情報を返す</returns>
    public static object GetValue(this Enum value) {
      // value__ is the instance field that holds an enum's underlying integer, so the result is
      // boxed as that underlying type, such as int or byte.
      return value.GetType().GetField("value__").GetValue(value);
    }
    /// <summary>
    /// 指定されたフラグが設定されているかどうかを検証する
    /// </summary>
    /// <param name="value">フラグが設定されているかを検証するインスタンス</param>
    /// <param name="matchTo">設定されているかを検証対象のフラグ</param>
    /// <returns>指定したフラグが設定されている場合はtrueを、設定されていない場合はfalseを返す</returns>
    public static bool HasFlag(this Enum value, Enum matchTo) {
      try {
        // Returns true when every bit of matchTo is also set in value, so a zero matchTo always
        // matches. Values that do not fit UInt32, such as negative ones, throw during conversion
        // and give false.
        return (Convert.ToUInt32(value) & Convert.ToUInt32(matchTo)) == Convert.ToUInt32(matchTo);
      } catch {
        return false;
      }
    }
    /// <summary>
    /// 指定された複数のフラグがインスタンスに対して設定されているかどうかを検証する
    /// </summary>
    /// <param name="value">フラグが設定されているかを検証するインスタンス</param>
    /// <param name="matchesTo">設定されているかを検証対象のフラグ</param>
    /// <returns>指定したフラグが1つでも設定されていない場合はfalseを、全て設定されている場合はtrueを返す</returns>
    public static bool HasFlags(this Enum value, params Enum[] matchesTo) {
      try {
        // Every flag must pass, and an empty list gives true.
        foreach (Enum matchTo in matchesTo) {
          if ((Convert.ToUInt32(value) & Convert.ToUInt32(matchTo)) != Convert.ToUInt32(matchTo))
            return false;
        }
        return true;
      } catch {
        return false;
      }
    }
    #region 属性関連
    /// <summary>
    /// 指定された属性値に存在する説明文を取得する
    /// </summary>
    /// <param name="value">説明文を取得する属性値</param>
    /// <returns>説明文を返す</returns>
    public static string GetDescription(this Enum value) {
      // Only the first matching attribute on the member's field is used. A member without one
      // gives an empty string.
      DescriptionAttribute[] attributes = value.GetType().GetField(Enum.GetName(value.GetType(), value)).GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
      if (attributes != null && attributes.Length > 0) {
        if (attributes[0].IsExternalReference == true) {
          return NcUtilMessage.GetMessage(attributes[0].Description);
        } else
          return attributes[0].Description;
      } else {
        return string.Empty;
      }
    }
    /// <summary>
    /// 指定された属性値に存在する説明文を取得する（文字列フォーマット用）
    /// </summary>
    /// <param name="value">説明文を取得する属性値</param>
    /// <param name="args">フォーマットする文字列に与える引数</param>
    /// <returns>引数のフォーマットがなされた説明文を返す</returns>
    public static string GetDescription(this Enum value, params object[] args) {
      if (args == null || args.Length < 1) {
        return value.GetDescription();
      }
      DescriptionAttribute[] attributes = value.GetType().GetField(Enum.GetName(value.GetType(), value)).GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
      if (attributes != null && attributes.Length > 0) {
        if (attributes[0].IsExternalReference == true) {
          // With arguments, external texts go to NcUtilMessage.GetMessage together with args.
          // Plain texts are used as a string.Format pattern, so "{0} items" with 3 gives "3
          // items".
          return NcUtilMessage.GetMessage(attributes[0].Description, args);
        } else
          return string.Format(attributes[0].Description, args);
      } else {
        return string.Empty;
      }
    }
    /// <summary>
    /// 指定されたEnumに対して説明文を設定する（現状では値を変更できないので使わないこと）
    /// </summary>
    /// <param name="value">説明文を設定する属性値</param>
    /// <param name="description">設定する情報のDescription</param>
    [Obsolete("現状では値を変更できないので使わないこと", true)]
    public static void SetDescription(this Enum value, string description) {
      DescriptionAttribute[] attributes = value.GetType().GetField(Enum.GetName(value.GetType(), value)).GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
      if (attributes != null && attributes.Length > 0) {
        // Reflection returns fresh attribute instances on each call, so this assignment changes
        // only the local copy.
        attributes[0].Description = description;
      }
    }
    /// <summary>
    /// 指定された属性値に存在する指定された属性情報を取得する
    /// </summary>
    /// <typeparam name="T">取得する属性情報の型</typeparam>
    /// <param name="value">属性情報を取得するインスタンス</param>
    /// <returns>引数に指定した属性情報を返す</returns>
    public static T GetAttribute<T>(this Enum value) where T : Attribute {
      try {
        return (T)value.GetType().GetField(Enum.GetName(value.GetType(), value)).GetCustomAttributes(typeof(T), false)[0];
      } catch {
        // Any failure returns default(T), which is null. This includes the index lookup on an
        // empty array when the member lacks the attribute.
        return default(T);
      }
    }
    #endregion
  }
}
