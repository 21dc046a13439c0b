/*
 * A description attribute whose setter also flags whether the text looks like a key made of a
 * prefix, a hyphen and a number.
 */
namespace Melvato.Util.ExtensionAttributes {
  /// <summary>
  /// Descriptionの値を長くした属性クラス
  /// </summary>
  public class DescriptionAttribute : System.ComponentModel.DescriptionAttribute {
    /// <summary>
    /// 属性情報の説明文
    /// </summary>
    public new string Description {
      get {
        return DescriptionValue;
      }
      set {
        DescriptionValue = value;
        IsExternalReference = false;
        try {
          int dummy = 0;
          // The first hyphen must sit at index 2 or later, and the text up to the next hyphen must
          // parse as int. "MSG-001" sets the flag; "A-1" does not.
          if (string.IsNullOrEmpty(value) == false && value.IndexOf('-') > 1 && int.TryParse(value.Split('-')[1], out dummy) == true) {
            IsExternalReference = true;
          }
        } catch {
          // ignore
        }
      }
    }
    /// <summary>
    /// 属性情報の説明文が外部参照対象かどうか
    /// </summary>
    public bool IsExternalReference { get; private set; }
    /// <summary>
    /// 説明文を指定して属性情報を初期化するコンストラクタ
    /// </summary>
    /// <param name="description">説明文</param>
    public DescriptionAttribute(string description) {
      this.Description = description;
    }
    /// <summary>
    /// オブジェクトの文字列表現を返します。
    /// </summary>
    /// <returns>
    /// このオブジェクトの文字列表現。
    /// </returns>
    public override string ToString() {
      return Description;
    }
  }
}
