/*
 * Creates the product-specific implementation of a type T. It derives a class name from T's name,
 * appends a product code suffix, and instantiates that class from T's own assembly and namespace.
 */
using System;
using Melvato.Common;
using System.Reflection;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// コンポーネントを取得するメソッドをもつクラスです。
    /// </summary>
    public static class BzComponentFactory
    {
        private static string productId;

		/// <summary>
		/// コンポーネントを種類と製品コードから取得するメソッドです。
		/// </summary>
		/// <typeparam name="T">コンポーネント型</typeparam>
		/// <returns>T型のインスタンス</returns>
		public static T CreateInstance<T>()
		{
            if (productId == null)
            {
                // Read once and reused for every later call, so a later change to
                // BzEnvironment.ProductId is not picked up.
                productId = BzEnvironment.ProductId;

                // 製品コードが10の場合は、コンポーネント名の末尾に製品コードを付けない
                if (productId.Equals("10"))
                {
                    productId = string.Empty;
                }
            }

			Type t = typeof(T);
			string className = t.Name;
			string fullName = t.FullName;
			string qualifiedName = fullName.Substring(0, fullName.LastIndexOf("."));
			// Drops the first character of T's name and upper-cases the second. For T named
			// IFooBar in namespace A.B with product code 20, the result is A.B.FooBar20; with code
			// 10 it is A.B.FooBar.
			qualifiedName = qualifiedName + "." + className.Substring(1, 1).ToUpper() + className.Substring(2, className.Length - 2) + productId;
			// If no such type exists in T's assembly, GetType returns null and
			// Activator.CreateInstance throws.
			return (T)Activator.CreateInstance(Assembly.GetAssembly(t).GetType(qualifiedName));
		}

    }
}
