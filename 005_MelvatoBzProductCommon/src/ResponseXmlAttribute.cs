using System;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 応答XMLの要素名をプロパティに対応付ける属性です。
    /// BzBaseServerIF が応答XMLを応答オブジェクトに設定する際に読みます。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class ResponseXmlAttribute : Attribute
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">応答XMLの要素名</param>
        public ResponseXmlAttribute(string name)
        {
            Name = name;
        }

        /// <summary>応答XMLの要素名</summary>
        public string Name { get; private set; }
    }
}
