using System;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 要求XMLの要素名をプロパティに指定する属性です。
    /// BzBaseServerIF が要求XMLを組み立てる際に読みます。指定のないプロパティは
    /// プロパティ名をスネークケースにした名前で送信されます。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class RequestXmlAttribute : Attribute
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">要求XMLの要素名</param>
        public RequestXmlAttribute(string name)
        {
            Name = name;
        }

        /// <summary>要求XMLの要素名</summary>
        public string Name { get; private set; }

        /// <summary>
        /// true のとき、値（リストの場合は各要素）を要素名で包み、その値のプロパティを子要素として出力する
        /// </summary>
        public bool HasChild { get; set; }

        /// <summary>
        /// 要求変換の対象外とする項目であることを示す
        /// </summary>
        public bool NonRequestConvert { get; set; }
    }
}
