using System.Reflection;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
	/// <summary>
	/// セキュリティチェック結果を収集するのに必要なメソッドを定義したClass
	/// </summary>
	public abstract class AbstractSecurityCollector
	{
		/// <summary>
		/// 実行中アセンブリのバージョンを取得する
		/// </summary>
		/// <returns>モジュールバージョン</returns>
		protected string GetModuleVersion() {
			// This reports the version of the assembly that contains this class, not of the
			// derived collector's assembly.
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
	}
}
