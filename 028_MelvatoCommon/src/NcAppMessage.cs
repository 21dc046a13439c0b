namespace Melvato.Common
{
	/// <summary>
	/// 共通フレームワークのアプリケーションメッセージ定義
	/// </summary>
	public static class NcAppMessage
	{
		/// <summary>
		/// 異常終了コード（AbnormalEndException の終了コード）。
		/// 52: プロパティ、53: メッセージ、54: ポリシー
		/// </summary>
		public static class ErrorCodes
		{
			/// <summary>ポリシー情報の初期化失敗</summary>
			public const int NCWINPF_INIT_FAIL = 54;
			/// <summary>ポリシー情報が初期化されていない</summary>
			public const int NCWINPF_NOT_INIT = 54;
		}
	}
}
