using System;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 応答XMLで繰り返し現れる要素名を List&lt;T&gt; 型のプロパティに対応付ける属性です。
    /// 要素が現れるたびに T のインスタンスが1件リストに追加されます。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class ResponseXmlListAttribute : Attribute
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">応答XMLの要素名</param>
        public ResponseXmlListAttribute(string name)
        {
            Name = name;
        }

        /// <summary>応答XMLの要素名</summary>
        public string Name { get; private set; }
    }
}
