namespace Melvato.Common
{
	/// <summary>
	/// プログラムの終了コード（AbnormalEndException の終了コード）の定義
	/// </summary>
	public static class ResultId
	{
		/// <summary>システム呼び出し（フォルダ作成など）の異常終了</summary>
		public const int AbnormalEndOfSystemCall_53 = 53;
	}
}
