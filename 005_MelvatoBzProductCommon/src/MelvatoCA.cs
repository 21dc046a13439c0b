/*
 * Derives asset management numbers from machine names, cutting them to a fixed length.
 */
using System.Reflection;

using Melvato.BzProduct.Common;
using Melvato.Util;
using Melvato.Common;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// MelvatoCA関係処理
	/// </summary>
	public static class MelvatoCA
	{
		/// <summary>
		/// 資産管理番号を生成する。(資産管理番号が空)
		/// </summary>
		/// <param name="machineName">マシン名</param>
		/// <returns>資産管理番号</returns>
		public static string GenerateAssetNoFromMachineName(string machineName)
		{
			// 資産管理番号が空である
			if (NcLogger.ValidDebug())
			{
				NcLogger.Debug(MethodBase.GetCurrentMethod(), "資産管理番号が空なので自動設定を行う");
			}
			string assetmgrno = string.Empty;
			// Names over 30 characters keep their first 30 before the brackets are added, so a
			// 40-character name yields a 32-character result; a null name throws on the Length
			// check.
			if (machineName.Length > 30)
			{
				assetmgrno = machineName.Substring(0, 30); // 現時点では固定長
			}
			else
			{
				assetmgrno = machineName;
			}
			if (NcLogger.ValidDebug())
			{
				NcLogger.Debug(MethodBase.GetCurrentMethod(), "仮の資産管理番号:[{0}]", assetmgrno);
			}
			return string.Format("[{0}]", assetmgrno); // 強制的に"[]"
		}

		/// <summary>
		/// 資産管理番号割り当て方式を使用しない場合だけで利用するNebulaCAIDを発行する
		/// </summary>
		/// <returns>MelvatoCAID(Config表のIDとの整合性のために)を返す</returns>
		/// <remarks>DBに与えるので必ずサニタイジングすること</remarks>
		public static string GenerateAssetNoForAssetIdNoUseOpt()
		{
			string uniqueString = BzEnvironment.GetMyMachineName();

			// The local machine name from BzEnvironment is cut to at most 32 characters and
			// returned without brackets.
			if(32 < uniqueString.Length)
			{
				uniqueString = uniqueString.Substring(0, 32);
			}

			return uniqueString;
		}
	}
}
