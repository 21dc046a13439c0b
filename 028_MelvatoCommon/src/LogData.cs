/*
 * Holds one log record. SetLogData fills the fields from the caller's data plus a timestamp.
 * ToString renders the record as one fixed-column text line, and Serializeation and
 * Deserialization write and read the same fields as length-prefixed binary. Borrow and PutBack
 * track whether the instance is in use through a flag. The static IsOutputMethod switch changes
 * the text layout for all instances at once.
 */
using System;
using System.IO;
using System.Text;
using Melvato.Util;

namespace Melvato.Common
{
    /// <summary>
    /// ログデータを表すクラスです。
    /// </summary>
    public class LogData : NcObject
    {
        /// <summary>
        /// キャッシュリストのサイズ定義
        /// </summary>
        internal const int BUFFER_SIZE = 512;
        /// <summary>
        /// CACHE_SIZE is the starting capacity of the LogCacheManager queue; BUFFER_SIZE above is
        /// the capacity each pooled builder is created with or reset to.
        /// </summary>
        internal const int CACHE_SIZE = 100;

        /// <summary>
        ///  使用状態フラグ
        /// </summary>
        private bool uesd;
        private DateTime stamp;
        private int layer;
        internal LogKind logType;
        private string productName;
        private string programName;
        private string moduleName;
        private string className;
        private string methodName;
        private int processId;
        private int threadId;
        private string message;

        /// <summary>
        /// ログデータ取得を行う。
        /// </summary>
        /// <returns>LogDataオブジェクト</returns>
        public static LogData GetLogDataInstance()
        {
            // The constructor is private, so this is the only way to get an instance, and each
            // call returns a new empty one.
            return new LogData();
        }

        #region インスタンス初期化部
        /// <summary>
        /// 基本コンストラクタ
        /// </summary>
        private LogData() {
		}

        /// <summary>
        /// ログデータを設定する。
        /// </summary>
        /// <param name="l">ログレイヤ</param>
        /// <param name="lk">ログの種別</param>
        /// <param name="pdname">プロダクト名</param>
        /// <param name="pgname">プログラム名</param>
        /// <param name="mdname">モジュール名</param>
        /// <param name="clname">クラス名</param>
        /// <param name="mtname">メソッド名</param>
        /// <param name="pid">プロセスＩＤ</param>
        /// <param name="sid">スレッドＩＤ</param>
        /// <param name="fmt">ログ出力フォーマット</param>
        /// <param name="args">ログデータ変数</param>
        public void SetLogData(int l, LogKind lk, string pdname, string pgname, string mdname, string clname,
            string mtname, int pid, int sid, string fmt, object[] args) {
            try
            {
                // With no arguments fmt is stored as is, so braces in it are not read as
                // placeholders; fmt "{x}" with no args keeps "{x}" instead of throwing
                // FormatException.
                if (args == null || args.Length < 1)
                {
                    SetLogData(l, lk, pdname, pgname, mdname, clname, mtname, pid, sid, fmt);
                    return;
                }
                SetLogData(l, lk, pdname, pgname, mdname, clname, mtname, pid, sid, string.Format(fmt, args));
            }
            catch (Exception e)
            {
                // string.Format fails here when fmt does not fit args, for example "{1}" with one
                // argument; the exception is written only when tracing is on, and its message is
                // stored so the record still carries text.
                if (NcLogger.ValidTrace())
                {
                    NcLogger.WriteException(e);
                }
                try
                {
                    SetLogData(l, lk, pdname, pgname, mdname, clname, mtname, pid, sid, e.Message);
                }
                catch
                {
                    // Catch 句のなかでの例外は、ログ出力すると循環参照となるため無視する。
                }
            }
        }
        /// <summary>
        /// ログデータを設定する。
        /// </summary>
        /// <param name="l">ログレイヤ</param>
        /// <param name="lk">ログの種別</param>
        /// <param name="pdname">プロダクト名</param>
        /// <param name="pgname">プログラム名</param>
        /// <param name="mdname">モジュール名</param>
        /// <param name="clname">クラス名</param>
        /// <param name="mtname">メソッド名</param>
        /// <param name="pid">プロセスＩＤ</param>
        /// <param name="sid">スレッドＩＤ</param>
        /// <param name="mess">メッセージ</param>
        public void SetLogData(int l, LogKind lk, string pdname, string pgname, string mdname, string clname,
            string mtname, int pid, int sid, string mess) {
			// The timestamp is taken when the data is set, not when the record is later written
			// out.
			stamp = DateTime.Now;
			layer = l;
			logType = lk;
			productName = pdname;
			programName = pgname;
			moduleName = mdname;
			className = clname;
			methodName = mtname;
			processId = pid;
			threadId = sid;
			// Line feed and carriage return become the two-character escapes \n and \r, so a
			// record stays on one output line; null or empty becomes "", so message is not null
			// after this call.
			if (!string.IsNullOrEmpty(mess)) {
				message = mess.Replace("\n", @"\n").Replace("\r", @"\r");
			} else {
				message = "";
			}
		}
        #endregion

        #region 使用状態管理部

        /// <summary>
        /// 使用済みの処理。
        /// </summary>
        public void PutBack() {
			uesd = false;
		}

        /// <summary>
        /// 未使用の処理。
        /// </summary>
        /// <returns>登録成功=true</returns>
        public bool Borrow() {
			// Returns true only on the first call after construction or after PutBack; a second
			// Borrow without PutBack returns false and leaves the flag set.
			if (uesd) {
				return false;
			}
			uesd = true;
			return true;
		}
        #endregion

        /// <summary>
        /// メッセージ。
        /// </summary>
        public String Message {
			get { return message; }
		}

        /// <summary>
        /// オブジェクトの直列化処理。
        /// </summary>
        /// <returns>バイト配列</returns>
        public byte[] Serializeation() {
			// ログの行データのバイト数計算
			byte[] productNameBA = Encoding.Unicode.GetBytes(productName ?? "");
			byte[] programNameBA = Encoding.Unicode.GetBytes(programName ?? "");
			byte[] moduleNameBA = Encoding.Unicode.GetBytes(moduleName ?? "");
			byte[] classNameBA = Encoding.Unicode.GetBytes(className ?? "");
			byte[] methodNameBA = Encoding.Unicode.GetBytes(methodName ?? "");
			// message is encoded without a fallback, so SetLogData or Deserialization must have
			// set it before this runs.
			byte[] messageBA = Encoding.Unicode.GetBytes(message);
			// 65 is only a capacity hint; the fixed part is 48 bytes (4 count, 8 time, 4 layer, 4
			// type, five length ints, pid, tid, message length). The count written is this hint
			// sum, not the real byte length.
			int count = 65 + productNameBA.Length + programNameBA.Length + moduleNameBA.Length
				+ classNameBA.Length + methodNameBA.Length + messageBA.Length;
			MemoryStream ms = new MemoryStream(count);
			BinaryWriter bw = new BinaryWriter(ms);
			// Order: count, timestamp from ToBinary, layer, kind as Int32, the five names each as
			// an Int32 byte length followed by their UTF-16 bytes, process ID, thread ID, then the
			// message in the same length-prefixed form; Deserialization reads exactly this order,
			// so both must change together.
			bw.Write(count);
			bw.Write(stamp.ToBinary());
			bw.Write(layer);
			bw.Write((Int32)logType);
			bw.Write(productNameBA.Length);
			bw.Write(productNameBA);
			bw.Write(programNameBA.Length);
			bw.Write(programNameBA);
			bw.Write(moduleNameBA.Length);
			bw.Write(moduleNameBA);
			bw.Write(classNameBA.Length);
			bw.Write(classNameBA);
			bw.Write(methodNameBA.Length);
			bw.Write(methodNameBA);
			bw.Write(processId);
			bw.Write(threadId);
			bw.Write(messageBA.Length);
			bw.Write(messageBA);
			bw.Flush();
			// GetBuffer returns the stream's own array, which stays usable after Close below.
			byte[] buff = ms.GetBuffer();
			bw.Close();
			return buff;
		}

        /// <summary>
        /// オブジェクトの再構築処理。
        /// </summary>
        /// <param name="byteArray">バイト配列</param>
        public void Deserialization(byte[] byteArray) {
			using (BinaryReader br = new BinaryReader(new MemoryStream(byteArray))) {
				int len = br.ReadInt32();
				// FromBinary restores the DateTimeKind that ToBinary encoded.
				stamp = DateTime.FromBinary(br.ReadInt64());
				layer = br.ReadInt32();
				logType = (LogKind)br.ReadInt32();
				int length = (Int32)br.ReadInt32();
				byte[] bytes = br.ReadBytes(length);
				// A name stored as empty text, including one that was null before Serializeation,
				// comes back as "" rather than null, so FormattedInfo then formats it instead of
				// taking its all-blank branch.
				productName = Encoding.Unicode.GetString(bytes);
				length = br.ReadInt32();
				bytes = br.ReadBytes(length);
				programName = Encoding.Unicode.GetString(bytes);
				length = br.ReadInt32();
				bytes = br.ReadBytes(length);
				moduleName = Encoding.Unicode.GetString(bytes);
				length = br.ReadInt32();
				bytes = br.ReadBytes(length);
				className = Encoding.Unicode.GetString(bytes);
				length = br.ReadInt32();
				bytes = br.ReadBytes(length);
				methodName = Encoding.Unicode.GetString(bytes);
				processId = (Int32)br.ReadInt32();
				threadId = (Int32)br.ReadInt32();
				length = (Int32)br.ReadInt32();
				bytes = br.ReadBytes(length);
				message = Encoding.Unicode.GetString(bytes);
				br.Close();
			}
		}

        /// <summary>
        /// この値が有効です。呼び出される<see cref="ToString"/>の出力方法を指定する場合に使用します。
        /// falseの場合、<see cref="FormattedInfo"/>を利用した、モジュール名のみ出力されるログに、
        /// trueの場合、<see cref="FormattedInfo"/>を利用したモジュール名、クラス名、メソッド名が
        /// 出力されるログに出力します。デフォルト設定はfalseになっています。
        /// </summary>
        public static bool IsOutputMethod { get; set; }


        /// <summary>
        /// ログデータを出力用の文字列に変換するメソッド。
        /// </summary>
        /// <returns>出力用文字列</returns>
        public override string ToString() {
			// Produces timestamp, the two-character kind code, the thread ID padded to four digits
			// (7 becomes 0007), caller info, then "|" and the message; "/" and ":" in the date
			// pattern follow the current culture's separators.
			return string.Format("{0} {1} {2:D4} {3}|{4}", new Object[]{
					stamp.ToString("yyyy/MM/dd HH:mm:ss.fff"),
					GetLogType(),
					threadId,
					FormattedInfo,
					message,
				});
		}

        /// <summary>
        /// 呼び出したメソッドの文字列表現を返します。
        /// <para>IsOutputMethodがfalseの場合、モジュール名のみ。</para>
        /// <para>IsOutputMethodがtrueの場合、モジュール名、クラス名、メソッド名。</para>
        /// </summary>
        private string FormattedInfo {
            get
            {
                // If any of the three names is null, the column is filled with spaces of the same
                // width as a formatted one, 30 when IsOutputMethod is true and 5 when false, so
                // later columns stay aligned.
                if (moduleName == null || className == null || methodName == null)
                {
                    return
                        (IsOutputMethod)
                        ? " ".PadRight(5 + 25)
                        : " ".PadRight(5);

                }
                // The class name is cut to 13 characters but not padded, and the method gets the
                // rest of 23; module "Core", class "Parser", method "Run" gives "Core " + ":" +
                // "Parser" + "." + "Run" padded to 17, which is 30 characters in all.
                String className_ = SubstringWithTrim(className, 13, false);
                return
                    (IsOutputMethod)
                    ? string.Format("{0}:{1}.{2}",
                        SubstringWithTrim(moduleName, 5, true),
                        className_,
                        SubstringWithTrim(methodName, className_.Length < 13 ? 23 - className_.Length : 10, true))
                    : SubstringWithTrim(moduleName, 5, true);
            }
        }

        /// <summary>
        /// 文字列を指定された数字で切る処理。
        /// </summary>
        /// <param name="s">文字列</param>
        /// <param name="l">数字</param>
        /// <param name="isPad">パッド</param>
        /// <returns>文字列</returns>
        private String SubstringWithTrim(string s, int l, bool isPad) {
			// Equal length returns s unchanged; shorter returns s padded with spaces to l only
			// when isPad is set; longer returns the first l characters. s must not be null.
			if (s.Length == l) {
				return s;
			} else if (s.Length < l) {
				return (isPad) ? s.PadRight(l) : s;
			} else {
				return s.Substring(0, l);
			}
		}


        /// <summary>
        /// ログタイプを表すコードを書き出す処理。
        /// </summary>
        /// <returns>コード</returns>
		public string GetLogType() {
			// Each code is two characters wide so the next column lines up; NcTrace and NcDebug
			// share "Ts", and any kind not listed gives "??".
			switch (logType) {
				case LogKind.Critical:
					return "C ";
				case LogKind.Error:
					return "Er";
				case LogKind.Warning:
					return "W ";
				case LogKind.Information:
					return "I ";
				case LogKind.Trace:
					return "T ";
				case LogKind.Debug:
					return "D ";
				case LogKind.NcTrace:
				case LogKind.NcDebug:
					return "Ts";
				case LogKind.Bug:
					return "E$";
				case LogKind.Exception:
					return "Ex";
				default:
					return "??";
			}
		}
    }
}
