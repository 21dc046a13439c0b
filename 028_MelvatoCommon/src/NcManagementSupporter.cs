/*
 * Prepares and reports on the runtime environment. Configuration creates the program data, data
 * environment, trace log and temp directories when they are missing, and skips everything when the
 * process runs as a tool component. It turns file-system failures into AbnormalEndException.
 * ReportSystemInformation writes a framed block of process and memory figures from the runtime's
 * working-set info through NcLogger.Trace. WriteEnvInfo logs one line per Environment and current
 * Process property.
 */
using System;

using System.Net.Sockets;
using System.Diagnostics;

using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// 管理IQレイヤーの環境構築の際のサポート処理を実装します。<br />
	/// </summary>
	class NcManagementSupporter : NcObject
	{
		/// <summary>
		/// 必要なディレクトリを作成して、管理IQレイヤーの実行環境を構築します。<br />
		/// </summary>
		public static void Configuration()
		{
			// Tool component runs return before any directory is touched, so none of the four
			// directories is created for them.
			if (NcManager.IsRunToolComponent)
			{
				return;
			}
			// Each directory is created only when absent, so a later call does nothing once all
			// four exist. They are handled in this order, and the first failure stops the rest.
			try
			{
				// プログラムデータディレクトリの作成。
				if (FileUtil.ExistDirectory(NcEnvironment.ProgramDataDirectoryPathName) == false)
				{
					// The program data directory comes first; if creating it throws, the later
					// directories are not attempted.
					FileUtil.CreateDirectory(NcEnvironment.ProgramDataDirectoryPathName);
				}

				// データ環境ディレクトリの作成。
				if (FileUtil.ExistDirectory(NcEnvironment.DataEnvironmentDirectoryPathName) == false)
				{
					FileUtil.CreateDirectory(NcEnvironment.DataEnvironmentDirectoryPathName);
				}

				// 製造トレースログディレクトリの作成。
				if (FileUtil.ExistDirectory(NcEnvironment.TraceLogDirectoryPathName) == false)
				{
					FileUtil.CreateDirectory(NcEnvironment.TraceLogDirectoryPathName);
				}

				// 一時ディレクトリの作成。
				if (FileUtil.ExistDirectory(NcEnvironment.TempDirectoryPathName) == false)
				{
					FileUtil.CreateDirectory(NcEnvironment.TempDirectoryPathName);
				}
			}
			catch (System.IO.IOException e)
			{
				// Only IOException, UnauthorizedAccessException and NotSupportedException are
				// converted. Each becomes AbnormalEndException with
				// ResultId.AbnormalEndOfSystemCall_53 and the original message appended; any other
				// exception propagates unchanged.
				throw new AbnormalEndException(ResultId.AbnormalEndOfSystemCall_53,
					"An environment in which the product operates cannot be configured. \n（" + e.Message + "）");
			}
			catch (System.UnauthorizedAccessException e)
			{
				// A missing permission on any of the four directories lands here with the same
				// result ID as an I/O error.
				throw new AbnormalEndException(ResultId.AbnormalEndOfSystemCall_53,
					"An environment in which the product operates cannot be configured. \n（" + e.Message + "）");
			}
			catch (System.NotSupportedException e)
			{
				// Same wrapping for NotSupportedException, so callers see a single result ID for
				// any of the three causes.
				throw new AbnormalEndException(ResultId.AbnormalEndOfSystemCall_53,
					"An environment in which the product operates cannot be configured. \n（" + e.Message + "）");
			}
		}

		/// <summary>
		/// システム情報をログに出力します。
		/// </summary>
		/// <param name="isNowDifference">現在値と初期値の差分をログに出力するかどうか。</param>
		public static void ReportSystemInformation(bool isNowDifference)
		{
			//ワーキングセット取得
			ProcessWorkingSetInfo wsInfo = NcManager.GetNcRuntimeInfo().GetProcessWorkingSetInfoOfStartup();

			// The cast to MethodBase picks the Trace overload that takes a method argument while
			// passing null for it; every line of the report uses the same form. This header and
			// the closing rule below frame the block in the log.
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"<<< System Information Report >>>==============================================");

			//ハンドル数 とりあえず差分取らずに現在値を記録
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"  開始時間   = {0}", Melvato.Util.ProcessUtil.GetCurrentProsess().StartTime);
			// GetCurrentProsess is called once per value here, and the start time, ID and session
			// are each read from its result.
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"  プロセス   = ID:{0}, Session:{1}", Melvato.Util.ProcessUtil.GetCurrentProsess().Id, Melvato.Util.ProcessUtil.GetCurrentProsess().SessionId);
			// N0 adds group separators to the handle count, for example 1,234.
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"  ハンドル数 = {0:N0}", wsInfo.GetHandleCount());
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"  物理メモリ");
			// {0,12:N0} right-aligns each number in 12 columns with group separators, so 1234567
			// prints as "   1,234,567" and the Now and Peak columns line up across lines.
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"     Now     :{0,12:N0} / Peak:{1,12:N0}", wsInfo.GetWorkingSet(), wsInfo.GetPeakWorkingSet());
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"     Max     :{0,12:N0}", wsInfo.GetMaxWorkingSet());
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"     Min     :{0,12:N0}", wsInfo.GetMinWorkingSet());
			// Private, virtual and paged figures follow, each paired with its peak where the info
			// object provides one.
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"  メモリ");
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"     Private :{0,12:N0}", wsInfo.GetPrivateMemorySize());
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"     Virtual :{0,12:N0} / Peak:{1,12:N0}", wsInfo.GetVirtualMemorySize(), wsInfo.GetPeakVirtualMemorySize());
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"     Paged   :{0,12:N0} / Peak:{1,12:N0}", wsInfo.GetPagedMemorySize(), wsInfo.GetPeakPagedMemorySize());
			// The system-wide paged and nonpaged pool sizes close the list.
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"  システムメモリ");
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"     Paged   :{0,12:N0}", wsInfo.GetPagedSystemMemorySize());
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"     Nonpaged:{0,12:N0}", wsInfo.GetNonpagedSystemMemorySize());

			NcLogger.Trace((System.Reflection.MethodBase)null,
				"===============================================================================");
			// The empty trace line separates this report from the next log entry.
			NcLogger.Trace((System.Reflection.MethodBase)null,
				"");
		}

		/// <summary>
		/// .NET Frameworkでとれる環境情報を出力する。
		/// </summary>
		public static void WriteEnvInfo()
		{

			/*
			 * Environment
			 */

			NcLogger.Trace((System.Reflection.MethodBase)null, "<Environment Information>");


			//実行環境のコンピュータ名を取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.MachineName=" +
				Environment.MachineName);

			//オペレーティングシステムを取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.OSVersion=" +
				Environment.OSVersion);

			//コンピュータ上のプロセッサ数を取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.ProcessorCount=" +
				Environment.ProcessorCount);

			//システムディレクトリのフルパスを取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.SystemDirectory=" +
				Environment.SystemDirectory);

			//システム起動してからの経過時間を取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.TickCount=" +
				Environment.TickCount);

			//ネットワークドメイン名を取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.UserDomainName=" +
				Environment.UserDomainName);

			//ユーザーインタラクティブモードかどうかを調べる
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.UserInteractive=" +
				Environment.UserInteractive.ToString());

			//ユーザ名を取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.UserName=" +
				Environment.UserName);

			//.NET Frameworkのバージョンを取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.Version=" +
				Environment.Version);

			//使用されているメモリ数(バイト数)を取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.WorkingSet=" +
				Environment.WorkingSet);

			/*
			 * クラスライブラリ
			 */

			//システムで使用されているコマンドラインを取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.CommandLine=" +
				Environment.CommandLine);

			//作業ディレクトリを取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.CurrentDirectory=" +
				Environment.CurrentDirectory);

			//終了コードを取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Environment.ExitCode=" +
				Environment.ExitCode);

			/*
			 * Process
			 */

			Process currentProcess = Process.GetCurrentProcess();

			//プロセスの優先値を取得する
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.BasePriority=" +
				currentProcess.BasePriority);

			//プロセス終了後に Exited イベントが発生するかどうかを知らせる値の取得
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.EnableRaisingEvents=" +
				currentProcess.EnableRaisingEvents.ToString());

			//プロセスのネイティブハンドルを取得する
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.Handle=" +
				currentProcess.Handle.ToString());

			//プロセスによって開かれているハンドルの数を取得する
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.HandleCount=" +
				currentProcess.HandleCount);

			//関連するプロセスが終了したかどうかを示す値を取得する
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.HasExited=" +
				currentProcess.HasExited.ToString());

			//プロセスのシステム全体のID
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.Id=" +
				currentProcess.Id);

			//プロセスが動いているコンピュータの名前。ローカルコンピュータを示す"."を返す。
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.MachineName=" +
				currentProcess.MachineName);

			//プロセスのメインウィンドウのキャプション(ウィンドウ名)を返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.MainWindowTitle=" +
				currentProcess.MainWindowTitle);

			//プロセスのワーキングセットのサイズ上限をバイト数で返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.MaxWorkingSet=" +
				currentProcess.MaxWorkingSet.ToString());

			//プロセスのワーキングセットのサイズ下限をバイト数で返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.MinWorkingSet=" +
				currentProcess.MinWorkingSet.ToString());

			//システムの非ページプール サイズをバイト数で返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.NonpagedSystemMemorySize64=" +
				currentProcess.NonpagedSystemMemorySize64);

			//ページング メモリの大きさをバイト数で返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.PagedMemorySize64=" +
				currentProcess.PagedMemorySize64);

			//システムのページ プール サイズをバイト数で返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.PagedSystemMemorySize64=" +
				currentProcess.PagedSystemMemorySize64);

			//ピーク時のページング メモリ使用量をバイト数で返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.PeakPagedMemorySize64=" +
				currentProcess.PeakPagedMemorySize64);

			//ピーク時の仮想メモリ使用量をバイト数で返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.PeakVirtualMemorySize64=" +
				currentProcess.PeakVirtualMemorySize64);

			//ピーク時のワーキングセットのサイズをバイト数で返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.PeakWorkingSet64=" +
				currentProcess.PeakWorkingSet64);

			//プロセスの優先順位のブーストが有効かどうかを返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.PriorityBoostEnabled=" +
				currentProcess.PriorityBoostEnabled.ToString());

			//プロセスに割り当てられたバイト数を返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.PrivateMemorySize64=" +
				currentProcess.PrivateMemorySize64);

			//特権モードでプロセスが費やした時間を返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.PrivilegedProcessorTime=" +
				currentProcess.PrivilegedProcessorTime);

			//プロセスの名前を返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.ProcessName=" +
				currentProcess.ProcessName);

			//プロセスが実行されているプロセッサを指定するプロセッサ アフィニティを取得する
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.ProcessorAffinity=" +
				currentProcess.ProcessorAffinity.ToString());

			//プロセスのメイン ウィンドウが応答しているかどうかを返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.Responding=" +
				currentProcess.Responding.ToString());

			//プロセスのターミナル サービスのセッション ID を返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.SessionId=" +
				currentProcess.SessionId);

			//プロセスが起動された時刻を返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.StartTime=" +
				currentProcess.StartTime);

			//プロセスの開始以降に経過した合計タイム スライスを返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.TotalProcessorTime=" +
				currentProcess.TotalProcessorTime);

			//プロセスがユーザー モードで動作しているときに経過した処理時間を返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.UserProcessorTime=" +
				currentProcess.UserProcessorTime);

			//プロセスの仮想メモリのサイズをバイト数で返す
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.VirtualMemorySize64=" +
				currentProcess.VirtualMemorySize64);

			//ワーキング セット サイズを返す。ワーキング セットは物理メモリ上に存在するプロセスの共有および専用メモリの量。
			NcLogger.Trace((System.Reflection.MethodBase)null, "Process.WorkingSet64=" +
				currentProcess.WorkingSet64);

			// WriteEnvInfo logs Environment values first, then properties of
			// Process.GetCurrentProcess, each as a "Name=value" line, and this empty line ends the
			// block. Each property is read at the moment of its own log call, so time and memory
			// figures can drift between lines.
			NcLogger.Trace((System.Reflection.MethodBase)null, "");
			
		}
	}
}
