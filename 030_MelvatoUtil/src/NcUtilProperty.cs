/*
 * Holds one static IPropertyMechanism set through RegistPolicyMechanism and forwards GetProperty
 * to it, returning null until one is registered.
 */
using System;

namespace Melvato.Util
{
	public class NcUtilProperty : NcUtilObject
	{
		private static IPropertyMechanism nproperty=null;

		public static void RegistPolicyMechanism(IPropertyMechanism ply)
		{
			nproperty = ply;
		}

		/// <summary>
		/// プロパティの値を取得する。
		/// </summary>
		/// <param name="key">対象となるキー</param>
		/// <returns>プロパティの値。未登録の場合はNULL値</returns>
		public static String GetProperty(String key)
		{
			if(nproperty == null){
				return null;
			}
			return nproperty.GetProperty(key);
		}
	}
}
