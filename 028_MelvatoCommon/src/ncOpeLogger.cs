/*
 * A static front for operation logging. Initialize prepares the log cache and creates the shared
 * OpeLogManager, Operation and Flush forward to it, and Finish disposes it. Before Initialize or
 * after Finish, those three methods do nothing. It also holds helpers to collect stack-trace lines
 * and to read the layer number out of a log management code.
 */
using System;
using System.Reflection;
using System.Text;

namespace Melvato.Common
{
	/// <summary>
	/// NEBULA運用ログユーティリティ。
	/// </summary>
	public class NcOpeLogger : NcObject
	{
		#region メンバ変数

		/// <summary>
		/// Shared by every caller. While it is null, logging calls are silently ignored.
		/// </summary>
		private static OpeLogManager manager = null;

		#endregion

		#region メソッド

		public static void Initialize()
		{
			OpeLogCacheManager.Initialize();

			// The cache is initialized before the manager is created and initialized.
			manager = new OpeLogManager();
			manager.Initialize();
		}

		public static void Finish()
		{
			// Managerが生成されていない場合は終了する
			if( manager == null){
				return;
			}

			manager.Dispose();
            // Clearing the field makes later Operation and Flush calls no-ops until Initialize
            // runs again.
            manager = null;
		}

		public static void Flush()
		{
			// Managerが生成されていない場合は終了する
			if ( manager == null ){
				return;
			}

			// 一定間隔に一覧にたまったるやつを出力する
			manager.Flush();
		}

		/// <summary>
		/// 運用記録を出力します。
		/// </summary>
		public static void Operation(MethodBase mb, String component, String userName, String fmt, params object[] args)
		{
			if (manager == null){
				return;
			}
			// 運用ログ出力
			manager.WriteLog(5, mb, component, userName, fmt, args);
		}


		/// <summary>
		/// スタックトレース情報を指定した行数取得します。
		/// </summary>
		/// <param name="count">取得したい行数</param>
		/// <returns></returns>
		private static String StackTrace(int count)
		{
			StringBuilder sb = new StringBuilder();
			try
			{
				// Splits on CR and on LF separately, so each CRLF leaves an empty entry, which the
				// check below skips.
				string[] lines = System.Environment.StackTrace.Split(Environment.NewLine.ToCharArray());
				int c = 0;
				foreach (string line in lines)
				{
					// A count of zero or less means no limit. Count 2 keeps the first two lines
					// that pass the filter, which drops lines mentioning System.Environment or
					// StackTrace, including this method's own frame.
					if (0 < count && c >= count)
						break;

					if (!String.IsNullOrEmpty(line) && !line.Contains("System.Environment") && !line.Contains("StackTrace"))
					{
						// 戻りのスタック。
                        sb.AppendLine(line);
						c++;
					}
				}
			}
			catch
			{
			}
			// Any failure is swallowed, and the lines gathered so far are returned.
			return sb.ToString();
		}



		//----------------------------------------------------------------------
		// ログ出力管理コードの操作
		//----------------------------------------------------------------------

		/// <summary>
		/// ログ出力管理コードを解析して出力対象レイヤ番号を取得
		/// </summary>
		/// <param name="logcode">ログ出力管理コード</param>
		/// <returns>出力対象レイヤ番号</returns>
		public static int GetLoggingManagementCodeByLayer(int logcode)
		{
			// システム区分
			if ((logcode & 0xff000000) != 0x36000000)
			{
				// The top byte must be 0x36. For example, 0x36000012 passes and returns 0x12 (18),
				// while 0x12345678 throws here.
				throw new FormatException("The log output management code is incorrect.");
			}

			// 出力対象レイヤ番号
			return (logcode & 0x000000ff);
		}
        #endregion
    }
}
