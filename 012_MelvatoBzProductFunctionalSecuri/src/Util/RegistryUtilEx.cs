using Microsoft.Win32;
using Melvato.Common;
using Melvato.Util;
using System;

namespace Melvato.BzProduct.Functional.SecurityCheck.Util
{
	/// <summary>
	/// レジストリor任意の処理検索用汎用クラス<br/>
	/// 複数の検索処理組み合わせて判定するサービス特有の処理を膨らませてしまう為、一旦用意<br/>
	/// </summary>
	public class RegistryUtilEx
	{
		/// <summary>
		/// レジストリにて対象のソフトウェアがインストールされているか
		/// </summary>
		/// <param name="hkey">検索キー</param>
		/// <param name="key">ソフトウェアのキー</param>
		/// <param name="name">ソフトウェアのパス名</param>
		/// <returns>対象のソフトウェアがインストールされているか</returns>
		public static bool HasKeyAndName(RegistryUtil.Hkey hkey, string key, string name)
		{
			// A value counts as present when its kind is anything other than NONE; the data itself
			// is not read.
			return !RegistryUtil.GetRegistryValueKind(hkey, key, name).Equals(RegistryUtil.ValueKind.NONE);
		}

		/// <summary>
		/// レジストリにて対象のソフトウェアがインストールされているか(64bit用)
		/// </summary>
		/// <param name="regkey">ローカルレジストリのキー</param>
		/// <param name="key">ソフトウェアのキー</param>
		/// <param name="name">ソフトウェアのパス名</param>
		/// <returns>対象のソフトウェアがインストールされているか</returns>
		public static bool HasKeyAndNamex64(RegistryKey regkey, string key, string name)
		{
			// Same test as HasKeyAndName, but it goes through the given RegistryKey, so the caller
			// picks the registry view.
			return !Registry64Util.GetRegistryValueKind(regkey, key, name).Equals(RegistryUtil.ValueKind.NONE);
		}
	}
}
