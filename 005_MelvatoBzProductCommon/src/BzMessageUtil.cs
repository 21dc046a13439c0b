/*
 * Turns a PCL accept flag code into its display text from the message catalog.
 */
using System.Reflection;

using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// メッセージクラス
	/// </summary>
	public class BzMessageUtil
	{
		/// <summary>
		/// PCL受入れ区分の取得
		/// </summary>
		/// <param name="acceptFlag">受入れ区分</param>
		/// <returns>PCL受信区分</returns>
		public static string GetInitConfigAcceptFlagText(string acceptFlag)
		{
			// Matches exact strings only: "0", "1" and "2" map to BZP-6032 to BZP-6034; null, " 1"
			// or any other value is logged as a warning and gives an empty string.
			if( acceptFlag == "0" )
			{
				return NcMessage.GetMessage( "BZP-6032" );
			}
			else if( acceptFlag == "1" )
			{
				return NcMessage.GetMessage( "BZP-6033" );
			}
			else if( acceptFlag == "2" )
			{
				return NcMessage.GetMessage( "BZP-6034" );
			}
			NcLogger.Warning(MethodBase.GetCurrentMethod(), "未定義の値：{0}", acceptFlag);
			return string.Empty;
		}

	}
}
