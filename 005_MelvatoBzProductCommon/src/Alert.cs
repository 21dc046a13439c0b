using Melvato.Util.ExtensionAttributes;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// アラート処理
	/// </summary>
	public class Alert
	{
		/// <summary>
		/// アラート種類
		/// </summary>
		public enum Kind
		{
			/// <summary>
			/// なし
			/// </summary>
			[DescriptionAttribute( "BZP-6055" )]
			None = 0,

			/// <summary>
			/// 情報
			/// </summary>
			[DescriptionAttribute( "BZP-6056" )]
			Information,

			/// <summary>
			/// 注意
			/// </summary>
			[DescriptionAttribute( "BZP-6057" )]
			Warning,

	    	/// <summary>
	    	/// 危険
	    	/// </summary>
	    	[DescriptionAttribute( "BZP-6058" )]
			Error,

			// Other spellings used by callers.
			Info = Information,
			ForWarning = Warning,
			error = Error,
			FORCE = Error,
			Hardware = Warning
		}

		/// <summary>
		/// 発生区分
		/// </summary>
		public enum OccurrenceType
		{
			/// <summary>
			/// なし
			/// </summary>
			[DescriptionAttribute( "BZP-6055" )]
			None = 0,

			/// <summary>
			/// サーバ
			/// </summary>
			[DescriptionAttribute( "BZP-6059" )]
			Server,

			/// <summary>
			/// クライアント
			/// </summary>
			[DescriptionAttribute( "BZP-6060" )]
			Agent,

			// Other spellings used by callers.
			BzAgent = Agent,
			STANDARD_V1 = Agent,
			所属しているセキュリティポリシーの旧バージョン = Agent
		}

		/// <summary>
		/// アラートの通知方法
		/// </summary>
		/// <remarks>
		/// パッチ毎・リビジョン毎に通知方法を選択できるようにする
		/// </remarks>
		public enum SendMeans
		{
			/// <summary> 画面表示(メッセージ) </summary>
			DisplayNotice = 1,
			/// <summary> メール送信 </summary>
			MailNotice = 2,
			/// <summary> 画面表示(メッセージ)＋メール送信 </summary>
			DisplayAndMailNotice = 3,

			// Other spellings used by callers (flags: Alert | Mail == DisplayAndMailNotice).
			STD = DisplayNotice,
			Alert = DisplayNotice,
			Mail = MailNotice,
			InstantMessage = DisplayNotice,
			SendOnly = DisplayNotice,
			EventLogNotice = DisplayNotice,
			管理者 = DisplayNotice
		}
	}
}
