using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace Melvato.Util {
	/// <summary>
	/// CSVファイルを読み込みます
	/// </summary>
	public class CsvFileReader : IDisposable {
		private			StreamReader	reader;
		/// <summary>
		/// Stored markers are case-sensitive: "&lt;bR /&gt;" becomes "\n" and "&lt;Br /&gt;"
		/// becomes "\r".
		/// </summary>
		private			string[]		separator		= new string[] { "<bR />", "<Br />" };
		/// <summary>
		/// 行区切りを許可するかどうかのフラグを取得、設定します。
		/// </summary>
		public bool IsAllowNewline						{ get; set; }

		/// <summary>
		/// -1 means not yet counted; the count is cached after the first read and never refreshed.
		/// </summary>
		private			int				lines			= -1;
		/// <summary>
		/// Number of lines this instance has read so far.
		/// </summary>
		private			int				readCount		= 0;
		/// <summary>
		/// ファイルの行数を取得します
		/// </summary>
		public int NumberOfLines {
			get {
				if (this.lines >= 0) {
					return this.lines;
				}
				// The StreamReader's internal buffer is discarded on each seek, and the lines already
				// read are skipped again afterwards so reading resumes from the same place.
				this.reader.BaseStream.Position = 0;
				this.reader.DiscardBufferedData();
				this.lines = 0;
				while (true) {
					if (this.reader.ReadLine() == null) {
						break;
					}
					this.lines++;
				}
				// Counting starts from the stream start, so a reader partway through still gets
				// the full line count.
				this.reader.BaseStream.Position = 0;
				this.reader.DiscardBufferedData();
				for (int i = 0; i < this.readCount; i++) {
					this.reader.ReadLine();
				}
				return this.lines;
			}
		}
		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="r">リーダクラス</param>
		public CsvFileReader(StreamReader r) {
			this.reader = r;
			IsAllowNewline = false;
		}
		/// <summary>
		/// 文字列で表されたファイル名を渡して初期化処理を実行する
		/// </summary>
		/// <param name="file">ファイル名</param>
		/// <param name="encoding">文字コードの指定</param>
		public CsvFileReader(string file, Encoding encoding) {
			IsAllowNewline = false;
			try {
				this.reader = new StreamReader(FileUtil.OpenReadFileStream(file), encoding);
			} catch (ArgumentException e) {
				NcUtilLogger.Warning(MethodBase.GetCurrentMethod(), "ファイル名={0}のオープンに失敗しました。", file);
				// "throw e" resets the stack trace to this line.
				throw e;
			}
		}

		/// <summary>
		/// 行の終わりまでを読み込み、改行文字で終了を状態して１つ分返す
		/// </summary>
		/// <returns>１行分の文字列</returns>
		public List<string> ReadCsvLine() {
			return	ReadCsvLine(true, false);
		}
		/// <summary>
		/// 行の終わりまでを読み込み、改行文字で終了を状態して１つ分返す
		/// </summary>
		/// <param name="newLineReplaceFlag">改行文字をNCのタブ表示用改行文字への変換</param>
		/// <returns>readline</returns>
		public List<string> ReadCsvLine(bool newLineReplaceFlag) {
			return	ReadCsvLine(newLineReplaceFlag, false);
		}
		/// <summary>
		/// 行の終わりまでを読み込み、改行文字で終了を状態して１つ分返す
		/// 行の終わりの判断をカンマ区切りの最終の場合もReadline終了とするかを指定できます。
		/// </summary>
		/// <param name="newLineReplaceFlag">改行文字をNCのタブ表示用改行文字への変換</param>
		/// <param name="lastCount">行の終わりの判断をカンマ区切りの最終の場合もReadline終了とするか</param>
		/// <returns>readline</returns>
		public List<string> ReadCsvLine(bool newLineReplaceFlag, bool lastCount) {
			List<string>	retList;
			string			line;

			if (this.reader == null) {
				return	null;
			}
			if (IsAllowNewline) {
				// This path always replaces the markers, whatever newLineReplaceFlag says.
				return ReadCsvLineWithAllowNewline(lastCount);
			}

			line = this.reader.ReadLine();
			if (line == null) {
				return	null;
			}
			this.readCount++;
			retList = CsvUtil.CsvToList(line, lastCount);
			if (retList == null) {
				return	null;
			}
			if (newLineReplaceFlag) {
				for (int i = 0; i < retList.Count; i++) {
					// Errors from a null field are swallowed so one bad field leaves the rest of
					// the row unchanged.
					try {
						if (retList[i].IndexOf(this.separator[0]) >= 0) {
							retList[i] = retList[i].Replace(this.separator[0], "\n");
						}
						if (retList[i].IndexOf(this.separator[1]) >= 0) {
							retList[i] = retList[i].Replace(this.separator[1], "\r");
						}
					} catch {
					}
				}
			}
			return	retList;
		}

		private	List<string> ReadCsvLineWithAllowNewline(bool lastCount) {
			List<string>	retList;
			string			line;
			line = this.reader.ReadLine();
			if (line == null) {
				return	null;
			}
			this.readCount++;
			retList = CsvUtil.CsvToList(line, lastCount);
			if (retList == null) {
				return	null;
			}
			for (int i = 0; i < retList.Count; i++) {
				try {
					if (retList[i].IndexOf(this.separator[0]) >= 0) {
						retList[i] = retList[i].Replace(this.separator[0], "\n");
					}
					if (retList[i].IndexOf(this.separator[1]) >= 0) {
						retList[i] = retList[i].Replace(this.separator[1], "\r");
					}
				} catch {
				}
			}
			return	retList;
		}

		/// <summary>
		/// ストリームをクローズします
		/// </summary>
		public void Close() {
			if (this.reader != null) {
				this.reader.Dispose();
				// Null reader makes later reads return null and repeated Close/Dispose calls
				// harmless.
				this.reader = null;
			}
			return;
		}
		/// <summary>
		/// ストリームの開放
		/// </summary>
		public void Dispose() {
			Close();
		}
	}
}
