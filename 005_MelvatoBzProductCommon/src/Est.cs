/*
 * Creates, removes and reads a marker file in the Windows System32 folder that records when an
 * evaluation period started. createEst and deleteEst require an administrator process and report
 * failures as BzEnvironmentException, while isEst only tests whether the file exists. isOrver and
 * GetInstallDate read back the stored start time, and isOrver checks whether start plus 30 days
 * lies before now. All methods locate the file through GetEstFilePath.
 */
using System;
using System.IO;
using System.Reflection;

using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// 不正アクセス検知装置評価版設定
	/// </summary>
	public class Est
	{
		/// <summary>
		/// 評価版の設定
		/// </summary>
		public static void createEst()
		{
			MethodBase mb = MethodBase.GetCurrentMethod();

			if ( !OsInformation.IsAdminProcess() )
			{
				NcLogger.Error( mb, "[BzCom] 評価版の設定をするためには管理者権限が必要です。");
				throw new BzEnvironmentException(NcMessage.GetMessage("BZP-1059"));
			}

			string estPath = GetEstFilePath();

			// An existing file is left untouched, so running createEst again never restarts the
			// evaluation period.
			if ( FileUtil.ExistFile( estPath ) )
			{
				NcLogger.Warning( mb, "[BzCom] 評価版のファイルが既に作成されています。");
				return;
			}

			BinaryWriter bw = null;
			try
			{
				// File layout, 13 bytes in all: two fixed marker bytes, the 8-byte result of
				// DateTime.Now.ToBinary(), then three fixed marker bytes; the readers below depend
				// on this exact order.
				bw = new BinaryWriter( FileUtil.OpenWriteFileStream( estPath ) );

				// 先頭のマジック数値(2byte)
				bw.Write((byte)0x20);
				bw.Write((byte)0x22);

				// 開始年月日(64bit)
				bw.Write( DateTime.Now.ToBinary() );

				// 終了のマジック数値(3byte)
				bw.Write((byte)0x5d);
				bw.Write((byte)0x3a);
				bw.Write((byte)0xff);
			}
			catch( IOException ex )
			{
				NcLogger.Error( mb, "[BzCom] 評価版のファイルの作成に失敗しました。");
				NcLogger.WriteException( ex );
				throw new BzEnvironmentException(NcMessage.GetMessage("BZP-1061"));
			}
			finally
			{
				if ( bw != null )
				{
					bw.Close();
				}
			}

			// A failure to set the attributes is only logged, so the file still counts as created.
			if ( FileUtil.ExistFile( estPath ) )
			{
				try
				{
					// システム 隠しファイルの設定を行う
					FileUtil.SetAttributeOfSystemAndHidden( estPath );
				}
				catch( NcFileOperationException ex )
				{
					NcLogger.Error( mb, "[BzCom] 評価版のファイルへの属性設定で失敗しました。");
					NcLogger.WriteException( ex );
				}
			}
		}

		/// <summary>
		/// 評価版の削除
		/// </summary>
		public static void deleteEst()
		{
			MethodBase mb = MethodBase.GetCurrentMethod();

			if ( !OsInformation.IsAdminProcess() )
			{
				NcLogger.Error( mb, "[BzCom] 評価版の設定をするためには管理者権限が必要です。");
				throw new BzEnvironmentException(NcMessage.GetMessage("BZP-1059"));
			}

			string estPath = GetEstFilePath();

			// A missing file is not an error; deleteEst then simply returns.
			if ( FileUtil.ExistFile( estPath ) )
			{
				try
				{
					FileUtil.DeleteFile( estPath );
				}
				catch (NcFileOperationException ex)
				{
					NcLogger.Error( mb, "[BzCom] 評価版のファイルの削除に失敗しました。");
					NcLogger.WriteException( ex );
					throw new BzEnvironmentException(NcMessage.GetMessage("BZP-1062"));
				}
			}
		}

		/// <summary>
		/// 評価版かどうかを判断する
		/// </summary>
		/// <returns>評価版:true/製品版:false</returns>
		public static bool isEst()
		{
			MethodBase mb = MethodBase.GetCurrentMethod();
			string estPath = GetEstFilePath();

			// Only presence matters; the contents are not read or checked.
			if ( !FileUtil.ExistFile( estPath ) )
			{
				NcLogger.Information( mb, "[BzCom] Not is Evaluation Version." );
				return false;
			}

			NcLogger.Information( mb, "[BzCom] Is Evaluation Version." );
			return true;
		}

		/// <summary>
		/// 評価期間を超えているかを判断する
		/// </summary>
		/// <returns>超えている:true/超えていない:false</returns>
		public static bool isOrver()
		{
			MethodBase mb = MethodBase.GetCurrentMethod();
			string estPath = GetEstFilePath();

			if ( !FileUtil.ExistFile( estPath ) )
			{
				NcLogger.Information( mb, "[BzCom] Not is Evaluation Version.");
				return false;
			}

			BinaryReader br = null;
			// Stays DateTime.MinValue if an IOException stops the read; MinValue plus 30 days is
			// long past, so the check below then reports the period as over.
			DateTime start = DateTime.MinValue;
			try
			{
				// The marker bytes are read and discarded without comparison; only the eight bytes
				// after the first two become the start time.
				br = new BinaryReader( FileUtil.OpenReadFileStream( estPath ) );

				// マジック数値を読み込む(2Byte)
				br.ReadByte();
				br.ReadByte();

				// インストールした日付を取得する
				start = DateTime.FromBinary( br.ReadInt64() );

				// 終了のマジック数値を読み込む(3Byte)
				br.ReadByte();
				br.ReadByte();
				br.ReadByte();
			}
			catch( IOException ex )
			{
				NcLogger.Error( mb, "[BzCom] 評価版のファイルの読み込みに失敗しました。");
				NcLogger.WriteException( ex );
			}
			finally
			{
				if ( br != null )
				{
					br.Close();
				}
			}

			// 評価期間を超えているかどうか(評価期間終了日 < 現在日付の場合)。
			if ( DateTime.Compare( start.AddDays(30), DateTime.Now ) < 0 )
			{
				// The limit is exact to the time of day: a start at 10:00 on day 1 is over only
				// after 10:00 on day 31.
				NcLogger.Warning( mb, "[BzCom] 評価期限はオーバーしています。");
				return true;
			}

			NcLogger.Information( mb, "[BzCom] 評価期限内です。");
			return false;
		}

		/// <summary>
		/// インストール日時を取得する
		/// </summary>
		/// <returns>インストール日時</returns>
		public static DateTime GetInstallDate()
		{
			MethodBase mb = MethodBase.GetCurrentMethod();
			string estPath = GetEstFilePath();

			if ( !FileUtil.ExistFile( estPath ) )
			{
				NcLogger.Information( mb, "[BzCom] Not is Evaluation Version." );
				return DateTime.MinValue;
			}

			BinaryReader br = null;
			DateTime start = DateTime.MinValue;
			try
			{
				br = new BinaryReader( FileUtil.OpenReadFileStream( estPath ) );

				// マジック数値を読み込む(2Byte)
				br.ReadByte();
				br.ReadByte();

				// インストールした日付を取得する
				start = DateTime.FromBinary( br.ReadInt64() );

				// 終了のマジック数値を読み込む(3Byte)
				br.ReadByte();
				br.ReadByte();
				br.ReadByte();
			}
			catch( IOException ex )
			{
				NcLogger.Error( mb, "[BzCom] 評価版のファイルの読み込みに失敗しました。");
				NcLogger.WriteException( ex );
			}
			finally
			{
				if ( br != null )
				{
					br.Close();
				}
			}

			// DateTime.MinValue comes back both when the file is absent and when an IOException
			// stops the read.
			return start;
		}

		/// <summary>
		/// 評価版設定ファイルのパスを取得する
		/// </summary>
		/// <returns>評価設定ファイルのパス</returns>
		private static string GetEstFilePath()
		{
			// Builds the Windows folder, then System32, then the name from the
			// Default.Est.FileName property.
			return FileUtil.JoinPathName( OsInformation.GetWindowsPath(),
										"System32",
										NcProperty.GetProperty("Default.Est.FileName") );
		}
	}
}
