/*
 * Builds the offline security-check screens' machine grids and works out every folder path those
 * screens read and write. InitializeDataGridView lays out the columns, and
 * AppendMachineDataToDataGridView then fills rows from the checked-machine list and the offline
 * settings. Before it fills the rows, the list's MCIDs are renumbered when any two are equal, and
 * matching result folders are renamed to the new numbers. Inspection start times come from
 * decrypting each uploaded result, reading it, and deleting the decrypted copy. Most path getters
 * also create their folder when it is missing, so calling one has a side effect on disk.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.INI;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.Common;
using Melvato.BzProduct.Functional.SmartOperationManager.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline {
	/// <summary>
	/// オフラインユーティリティクラス
	/// </summary>
	internal class LansaTraUtil {

		//DataGridViewのカラム名
		public const string COLUMN_CHECK = "CHECK";
		/// <summary>
		/// Each name here is both the Name given to a column in InitializeDataGridView and the key
		/// used to reach that column's cells when rows are filled, so both sides must use the same
		/// constant.
		/// </summary>
		public const string COLUMN_EXEC_TIME = "EXEC_TIME";
		public const string COLUMN_ASSETNO = "ASSETNO";
		public const string COLUMN_MACHINE_TYPE = "MACHINE_TYPE";
		public const string COLUMN_MACHINE_TYPE_NAME = "MACHINE_TYPE_NAME";
		public const string COLUMN_USERNAME = "USERNAME";
		public const string COLUMN_POLICY_NAME = "POLICY_NAME";
		public const string COLUMN_POLICY_VERSION = "POLICY_VERSION";
		public const string COLUMN_POLICY_ID = "POLICY_ID";
		public const string COLUMN_MCID = "MCID";
		public const string COLUMN_UPLOADDATE = "UPLOADDATE";
		public const string COLUMN_ASSETNO_REGIST_STATUS = "ASSETNO_REGIST_STATUS";
		//共通
		private const string INVENTRY_FILE_NAME = "BzSecInventry.xml";
		/// <summary>
		/// Each .pdz file sits beside the .xml of the same base name; the .pdz is decrypted into
		/// the .xml path before the XML is read.
		/// </summary>
		private const string INVENTRY_PDZ_FILE_NAME = "BzSecInventry.pdz";
		private const string RESULT_FILE_NAME = "BzSecResult.xml";
		private const string RESULT_PDZ_FILE_NAME = "BzSecResult.pdz";

		/// <summary>
		/// DataGridViewの初期化設定
		/// </summary>
		/// <param name="dataGridView">初期化対象のデータグリッド</param>
		/// <param name="addCheckbox">チェックボックスのカラムを追加するフラグ</param>
		/// <param name="target">検査対象（1：マイマシン検査対象、2：クライアントマシン対象）</param>
		/// <param name="isVirtual">マシン区分の表示フラグ</param>
		public static void InitializeDataGridView(DataGridView dataGridView, bool addCheckbox, int target, bool isVirtual) {
			// Column order matters: the optional checkbox column comes first, and the fill code
			// detects it only by looking at the name of column 0.
			DataGridViewColumnCollection columnCollection = dataGridView.Columns;

			// When added, this is the only editable column, because every text column is created
			// read-only.
			if(addCheckbox) {
				DataGridViewCheckBoxColumn checkboxColumn = new DataGridViewCheckBoxColumn();
				checkboxColumn.Name = COLUMN_CHECK;
				checkboxColumn.HeaderText = NcMessage.GetMessage("SEC-6398");
				checkboxColumn.FillWeight = 60.0F;
				columnCollection.Add(checkboxColumn);
			}

			columnCollection.Add(CreateDataGridViewTextBoxColumn(COLUMN_ASSETNO, NcMessage.GetMessage("SEC-6399"), 90.0F, true));
			columnCollection.Add(CreateDataGridViewTextBoxColumn(COLUMN_MACHINE_TYPE_NAME, NcMessage.GetMessage("SEC-6437"), 80.0F, isVirtual));

			// Holds the raw machine type value ("0", "1" or "2") behind the displayed name; weight
			// 0 makes it a hidden helper column.
			columnCollection.Add(CreateDataGridViewTextBoxColumn(COLUMN_MACHINE_TYPE, "マシン区分（値）", 0.0F, false));

			// For example, addCheckbox false with target 2 gives only asset number, type name,
			// exec time and the hidden columns, while addCheckbox true or target 1 adds the user
			// and policy columns.
			bool showExtraColumns = addCheckbox || target == 1;

			if(showExtraColumns) {
				columnCollection.Add(CreateDataGridViewTextBoxColumn(COLUMN_USERNAME, NcMessage.GetMessage("SEC-6405"), 80.0F, true));
			}

			columnCollection.Add(CreateDataGridViewTextBoxColumn(COLUMN_EXEC_TIME, NcMessage.GetMessage("SEC-6400"), 90.0F, true));

			if(addCheckbox) {
				columnCollection.Add(CreateDataGridViewTextBoxColumn(COLUMN_UPLOADDATE, NcMessage.GetMessage("SEC-6401"), 90.0F, true));
				columnCollection.Add(CreateDataGridViewTextBoxColumn(COLUMN_ASSETNO_REGIST_STATUS, NcMessage.GetMessage("SEC-6402"), 130.0F, true));
			}

			if(showExtraColumns) {
				columnCollection.Add(CreateDataGridViewTextBoxColumn(COLUMN_POLICY_NAME, NcMessage.GetMessage("SEC-6403"), 90.0F, true));
				columnCollection.Add(CreateDataGridViewTextBoxColumn(COLUMN_POLICY_VERSION, NcMessage.GetMessage("SEC-6404"), 90.0F, true));
				columnCollection.Add(CreateDataGridViewTextBoxColumn(COLUMN_POLICY_ID, "ポリシーID", 0.0F, false));
			}
			// Every grid gets this hidden MCID column, whatever the flags; the rows are keyed by
			// it.
			columnCollection.Add(CreateDataGridViewTextBoxColumn(COLUMN_MCID, "機器管理番号", 0.0F, false));
		}

		/// <summary>
		/// DataGridViewTextBoxColumnの生成
		/// </summary>
		/// <param name="name">カラムのName</param>
		/// <param name="headerText">表示文字列</param>
		/// <param name="weight">FillWeight</param>
		/// <param name="visible">表示フラグ</param>
		/// <returns>生成したDataGridViewTextBoxColumn</returns>
		private static DataGridViewTextBoxColumn CreateDataGridViewTextBoxColumn(string name, string headerText, float weight, bool visible) {
			// Builds a read-only text column; a weight of 0 gives a hidden helper column, and any
			// other weight sets its share of the fill width.
			DataGridViewTextBoxColumn textBoxColumn = new DataGridViewTextBoxColumn();
			textBoxColumn.Name = name;
			textBoxColumn.HeaderText = headerText;
			// A weight of 0 marks a hidden helper column, which gets the narrowest width a column
			// can have instead of a FillWeight. DataGridView rejects a FillWeight that is not
			// positive, and a Width below MinimumWidth.
			if(weight != 0.0F) {
				textBoxColumn.FillWeight = weight;
			} else {
				textBoxColumn.Width = textBoxColumn.MinimumWidth;
			}
			textBoxColumn.Visible = visible;
			// Read-only text cells leave the checkbox as the only cell a user can change.
			textBoxColumn.ReadOnly = true;

			return textBoxColumn;
		}

		/// <summary>
		/// 検査済クライアントマシン情報をDataGridViewに追加する
		/// </summary>
		/// <param name="dataGridView">対象データグリッド</param>
		/// <param name="configXml">オフライン実行設定ファイルクラス</param>
		/// <param name="upload">クライアントアップロード画面の場合：true、クライアント検査画面の場合：false</param>
		public static void AppendMachineDataToDataGridView(DataGridView dataGridView, LansaTraXml configXml, bool upload) {
			// 検査済機器群を読み込む
			List<McRelationData> assetNoList;
			// Fills rows from two sources, the McRelation entries loaded here and the settings'
			// target machine list, choosing between them by configXml.OfflineTarget.
			OfflineIniUtil.LoadIniFile(LansaTraUtil.GetOfflineResultPath(), out assetNoList);
			// MCIDを付け替え
			if (reNumberSecResultMCID(assetNoList)) {
				// 一意かつ8桁MCIDに変わったので再読込
				OfflineIniUtil.LoadIniFile(LansaTraUtil.GetOfflineResultPath(), out assetNoList);
			}

			// クライアント検査結果のMCIDと検査開始時間のDictionary取得
			// COLUMN_EXEC_TIMEの表示に使用
			Dictionary<string, DateTime> clientExecTimeDictionary = GetCompleteDatetime();

			//設定ファイルの検査対象がクライアントマシンの場合
			if(2 == configXml.OfflineTarget) {
				// Client-machine mode uses the McRelation entries as the only source of rows.
				foreach(McRelationData target in assetNoList) {
					// On the inspection screen (upload false), an entry whose MCID is not exactly
					// 8 characters gets no row; the upload screen shows every entry.
					if (target.MCID.Length != 8 && !upload) {
						continue;
					}
					DataGridViewRowCollection rowCollection = dataGridView.Rows;
					int index = rowCollection.Add();
					rowCollection[index].Cells[COLUMN_ASSETNO].Value = target.AssetNo;
					rowCollection[index].Cells[COLUMN_MCID].Value = target.MCID;
					rowCollection[index].Cells[COLUMN_MACHINE_TYPE].Value = target.MachineType;
					rowCollection[index].Cells[COLUMN_MACHINE_TYPE_NAME].Value = GetMachineTypeName(target.MachineType);
					// The time shown is the latest ExecTime found for this MCID across its upload
					// folders, as worked out by GetCompleteDatetime.
					if (clientExecTimeDictionary.ContainsKey(target.MCID)) {
						//クライアント検査開始日時
						string clientExecTimeFormat = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.DatePattern.ShortYear, NcCultureInfo.TimePattern.Second);
						rowCollection[index].Cells[COLUMN_EXEC_TIME].Value = clientExecTimeDictionary[target.MCID].ToString(clientExecTimeFormat);
					} else if (dataGridView.Columns[0].Name.Equals(COLUMN_CHECK)) {
						//クライアント検査結果がない場合はチェックボックスを非活性に変更
						rowCollection[index].Cells[COLUMN_CHECK].ReadOnly = true;
						// A row with no client result gets a read-only checkbox and a grey
						// background, so it cannot be picked.
						rowCollection[index].DefaultCellStyle.BackColor = System.Drawing.Color.LightGray;
					}
					// Testing the first column's name stands in for the addCheckbox flag, the only
					// case in which the upload-date column exists.
					if (dataGridView.Columns[0].Name.Equals(COLUMN_CHECK) && target.UploadDate != DateTime.MinValue) {
						//クライアント検査収集日時
						string uploadClientDateFormat = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.DatePattern.ShortYear, NcCultureInfo.TimePattern.Second);
						rowCollection[index].Cells[COLUMN_UPLOADDATE].Value = target.UploadDate.ToString(uploadClientDateFormat);
					}
				}
			} else {	//設定ファイルの検査対象がマイマシン
				// My-machine mode starts with one row for each machine in the settings file,
				// matched to results by DeviceId.
				DataGridViewRowCollection rowCollection = dataGridView.Rows;
				//設定ファイルの既存の機器群をDataGridViewにセット
				foreach (TargetMachine machine in configXml.TargetMachineList) {
					int index = rowCollection.Add();
					rowCollection[index].Cells[COLUMN_ASSETNO].Value = machine.AssetNo;
					rowCollection[index].Cells[COLUMN_USERNAME].Value = machine.UserName;
					rowCollection[index].Cells[COLUMN_POLICY_NAME].Value = machine.PolicyName;
					rowCollection[index].Cells[COLUMN_POLICY_VERSION].Value = machine.PolicyVersion;
					rowCollection[index].Cells[COLUMN_POLICY_ID].Value = machine.PolicyId;
					rowCollection[index].Cells[COLUMN_MCID].Value = machine.DeviceId;
					rowCollection[index].Cells[COLUMN_MACHINE_TYPE].Value = machine.MachineType;
					rowCollection[index].Cells[COLUMN_MACHINE_TYPE_NAME].Value = GetMachineTypeName(machine.MachineType);
					if (clientExecTimeDictionary.ContainsKey(machine.DeviceId)) {
						//クライアント検査開始日時
						string clientExecTimeFormat = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.DatePattern.ShortYear, NcCultureInfo.TimePattern.Second);
						rowCollection[index].Cells[COLUMN_EXEC_TIME].Value = clientExecTimeDictionary[machine.DeviceId].ToString(clientExecTimeFormat);
					} else if (dataGridView.Columns[0].Name.Equals(COLUMN_CHECK)) {
						//クライアント検査結果がない場合はチェックボックスを非活性に変更
						rowCollection[index].Cells[COLUMN_CHECK].ReadOnly = true;
						rowCollection[index].DefaultCellStyle.BackColor = System.Drawing.Color.LightGray;
					}
					// The first McRelation entry with the same MCID replaces the settings' asset
					// number and supplies the upload date; later matches are ignored.
					foreach (McRelationData target in assetNoList) {
						if (target.MCID == machine.DeviceId) {
							rowCollection[index].Cells[COLUMN_ASSETNO].Value = target.AssetNo;
							if (dataGridView.Columns[0].Name.Equals(COLUMN_CHECK) && target.UploadDate != DateTime.MinValue) {
								//クライアント検査収集日時
								string uploadClientDateFormat = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.DatePattern.ShortYear, NcCultureInfo.TimePattern.Second);
								rowCollection[index].Cells[COLUMN_UPLOADDATE].Value = target.UploadDate.ToString(uploadClientDateFormat);
							}
							break;
						}
					}
				}
				//収集済の機器群もDataGridViewにセット
				if (true == upload) {
					// The upload screen also lists collected machines that are not in the settings
					// file.
					foreach(McRelationData target in assetNoList) {
						bool isDuplication = false;
						foreach(TargetMachine machine in configXml.TargetMachineList) {
							// An entry counts as already shown if its asset number or its MCID
							// equals that of any settings machine, so a match on either one
							// suppresses the extra row.
							if (machine.AssetNo.Equals(target.AssetNo) || machine.DeviceId == target.MCID) {
								isDuplication = true;
								break;
							}
						}
						if (false == isDuplication) {
							int index = rowCollection.Add();
							rowCollection[index].Cells[COLUMN_ASSETNO].Value = target.AssetNo;
							rowCollection[index].Cells[COLUMN_MCID].Value = target.MCID;
							rowCollection[index].Cells[COLUMN_MACHINE_TYPE].Value = target.MachineType;
							rowCollection[index].Cells[COLUMN_MACHINE_TYPE_NAME].Value = GetMachineTypeName(target.MachineType);
							if (clientExecTimeDictionary.ContainsKey(target.MCID)) {
								//クライアント検査開始日時
								string clientExecTimeFormat = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.DatePattern.ShortYear, NcCultureInfo.TimePattern.Second);
								rowCollection[index].Cells[COLUMN_EXEC_TIME].Value = clientExecTimeDictionary[target.MCID].ToString(clientExecTimeFormat);
							} else if (dataGridView.Columns[0].Name.Equals(COLUMN_CHECK)) {
								//クライアント検査結果がない場合はチェックボックスを非活性に変更
								rowCollection[index].Cells[COLUMN_CHECK].ReadOnly = true;
								rowCollection[index].DefaultCellStyle.BackColor = System.Drawing.Color.LightGray;
							}

							if (dataGridView.Columns[0].Name.Equals(COLUMN_CHECK) && target.UploadDate != DateTime.MinValue) {
								//クライアント検査収集日時
								string uploadClientDateFormat = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.DatePattern.ShortYear, NcCultureInfo.TimePattern.Second);
								rowCollection[index].Cells[COLUMN_UPLOADDATE].Value = target.UploadDate.ToString(uploadClientDateFormat);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 既に配布済みのMCID付替え
		/// </summary>
		/// <param name="assetNoList">検査済MCID</param>
		/// <returns>付替え実施有無。true：付替え実施</returns>
		private static bool reNumberSecResultMCID(List<McRelationData> assetNoList) {

			// First pass: any MCID that occurs twice stops the scan; without a duplicate nothing
			// is renamed and false is returned.
			bool isDuplication = false;
			List<string> mcids = new List<string>();
			foreach(McRelationData data in assetNoList) {
				if (mcids.Contains(data.MCID)) {
					isDuplication = true;
					break;
				}
				mcids.Add(data.MCID);
			}

			if (isDuplication) {
				// Renumbering gives each 8-character MCID, in list order, the next number padded
				// to 8 digits: the first becomes 00000001, the second 00000002.
				int num = 1;
				foreach (McRelationData data in assetNoList) {
					string mcid = string.Format("{0:D8}", num);
					// 8桁のみ付替え
					if (data.MCID.Length == 8) {
						string execResultPath = GetOfflineResultPath(data.AssetNo);
						// Both listings are taken before anything is moved, which is why the catch
						// block lists the folders again.
						string[] uploadResultDirs = Directory.GetDirectories(GetOfflineUploadPath(data.AssetNo));
						string[] execResultDirs = Directory.GetDirectories(execResultPath);

						// Folders belong to an MCID when their name starts with the MCID followed
						// by an underscore, such as 12345678_X.
						string oldLikeMcid = string.Format("{0}_", data.MCID.ToString());
						string newLikeMcid = string.Format("{0}_", mcid);
						
						bool isMovedUploadDir = false;
						bool isMovedExecDir = false;

						string pdzFilePath = FileUtil.JoinPathName(execResultPath, "McRelation.pdz");
						string iniFilePath = FileUtil.JoinPathName(execResultPath, "McRelation.ini");

						try { 
							// Uploadフォルダを付替え
							moveResultDir(uploadResultDirs, oldLikeMcid, newLikeMcid);
							isMovedUploadDir = true;
							moveResultDir(execResultDirs, oldLikeMcid, newLikeMcid);
							isMovedExecDir = true;

							// McReclationを付替え
							NcCoding.DecryptOfFile(pdzFilePath, iniFilePath);
							List<McRelationData> mcList = new List<McRelationData>();
							string assetNo = data.AssetNo;
							string machinetype = data.MachineType;
							string pcName = data.PcName;
							DateTime uploadDate = data.UploadDate;
							// The rewritten entry keeps the asset number, machine type, PC name
							// and upload date, and changes only the MCID.
							mcList.Add(new McRelationData(mcid, assetNo, machinetype, pcName, uploadDate));
							OfflineIniUtil.WriteIniFile(execResultPath, mcList);

						} catch (Exception ex) {
							// Uploadフォルダを付替え
							uploadResultDirs = Directory.GetDirectories(string.Format("{0}\\Upload", execResultPath));
							// Lists the folders again so the undo sees the renamed names; the old
							// listing holds paths that no longer exist.
							execResultDirs = Directory.GetDirectories(execResultPath);
							// McReclationのini消す
							if (FileUtil.ExistFile(iniFilePath)) {
								// Removes the decrypted ini so a plain copy is not left behind
								// after the failure.
								FileUtil.DeleteFile(iniFilePath);
							}
							// 付け替えてたら戻す
							if (isMovedExecDir) {
								// Undoes the moves in reverse order by swapping the new prefix
								// back to the old one, then the exception is thrown again to the
								// caller.
								moveResultDir(execResultDirs, newLikeMcid, oldLikeMcid);
							}
							// 付け替えてたら戻す
							if (isMovedUploadDir) {
								moveResultDir(uploadResultDirs, newLikeMcid, oldLikeMcid);
							}
							// 例外投げる
							throw ex;
						}

						// Advances only after a successful rename, so the numbers stay consecutive
						// across the renamed entries.
						num++;
					}
				}
			}
			// True means folders and McRelation files were rewritten, and the caller must reload
			// the list to see the new MCIDs.
			return isDuplication;
		}

		/// <summary>
		/// MCIDのみで引き当てたResult配下のフォルダを付替え
		/// </summary>
		private static void moveResultDir(string[] uploadDirs, string prefix, string prefixTo) {
			// A folder moves only if its own name starts with the prefix; the Upload folder inside
			// a result folder never matches a "digits_" prefix.
			foreach (string uploadDir in uploadDirs) {
				if (GetDirName(uploadDir).StartsWith(prefix)) {
					// The target path is the whole path with the prefix text replaced; when old
					// and new MCIDs are equal, such as 00000001 to 00000001, the paths match and
					// no move is made.
					string moveTargetPath = uploadDir.Replace(prefix, prefixTo);
					if (!uploadDir.Equals(moveTargetPath)) {
						FileUtil.MoveDirectory(uploadDir, moveTargetPath);
					}
				}
			}
		}

		#region オフライン検査パスの取得

		/// <summary>
		/// オフライン検査ルートパス
		/// </summary>
		public static string GetOfflineRootPath() {
			// Goes two levels up from the executable's folder: for C:\Off\M\Bin\app.exe the
			// process path is C:\Off\M\Bin and the root is C:\Off.
			return Directory.GetParent(GetCurrentProcessPath()).Parent.FullName;
		}

		/// <summary>
		/// オフライン検査モジュールパス
		/// </summary>
		public static string GetOfflineModulePath() {
			// Unlike most getters here, this one and the Env path do not create their folder.
			return FileUtil.JoinPathName(GetOfflineRootPath(), "Module");
		}

		/// <summary>
		/// オフライン検査 環境ファイル配置パス
		/// </summary>
		public static string GetOfflineEnvPath() {
			string offlineEnvPath = FileUtil.JoinPathName(GetOfflineModulePath(), "Env");
			return offlineEnvPath;
		}

		/// <summary>
		/// オフライン検査 結果ファイル配置パス(資産番号なし(直下))
		/// </summary>
		public static string GetOfflineResultPath() {
			string offlineResultPath = FileUtil.JoinPathName(GetOfflineRootPath(), "Result");
			// Creates the Result folder on first use, so callers can list its subfolders without a
			// separate check.
			if (!FileUtil.ExistDirectory(offlineResultPath)) {
				FileUtil.CreateDirectory(offlineResultPath);
			}
			return offlineResultPath;
		}

		/// <summary>
		/// オフライン検査 結果ファイル配置パス(資産番号あり)
		/// </summary>
		public static string GetOfflineResultPath(string assetNo) {
			string offlineResultPath = FileUtil.JoinPathName(GetOfflineRootPath(), "Result", assetNo);
			if (!FileUtil.ExistDirectory(offlineResultPath)) {
				FileUtil.CreateDirectory(offlineResultPath);
			}
			return offlineResultPath;
		}

		/// <summary>
		/// オフライン検査 Uploadファイル配置パス
		/// </summary>
		public static string GetOfflineUploadPath(string assetNo) {
			// Yields Root\Result\asset\Upload, creating the Upload folder (and any missing
			// parents, assuming CreateDirectory does so) as a side effect.
			string offlineResultPath = FileUtil.JoinPathName(GetOfflineRootPath(), "Result", assetNo);
			string offlineUploadPath = FileUtil.JoinPathName(offlineResultPath, "Upload");
			if (!FileUtil.ExistDirectory(offlineUploadPath)) {
				FileUtil.CreateDirectory(offlineUploadPath);
			}
			return offlineUploadPath;
		}

		/// <summary>
		/// MCIDを条件にオフライン検査結果パス取得
		/// </summary>
		public static string GetOfflineResultPathFromMcid(string mcid, string assetNo) {
			// 結果ファイルを確認
			string[] uploadResultDirs = Directory.GetDirectories(GetOfflineResultPath(assetNo));
			// Searches the asset's result folder, not its Upload folder, and returns the first
			// matching folder the listing yields, or an empty string when none matches.
			string likeMcid = string.Format("{0}_", mcid);
			foreach (string uploadDir in uploadResultDirs) {
				if (GetDirName(uploadDir).StartsWith(likeMcid)) {
					return uploadDir;
				}
			}
			return "";
		}

		/// <summary>
		/// オフライン検査 ProgramFilesパス
		/// </summary>
		public static string GetOfflineProgramFilesPath() {
			string programFilesPath = FileUtil.JoinPathName(GetOfflineModulePath(), "Program Files");
			if (!FileUtil.ExistDirectory(programFilesPath)) {
				FileUtil.CreateDirectory(programFilesPath);
			}
			return programFilesPath;
		}

		/// <summary>
		/// オフライン検査 ProgramDataパス
		/// </summary>
		public static string GetOfflineProgramDataPath() {
			string programFilesPath = FileUtil.JoinPathName(GetOfflineModulePath(), "ProgramData");
			if (!FileUtil.ExistDirectory(programFilesPath)) {
				FileUtil.CreateDirectory(programFilesPath);
			}
			return programFilesPath;
		}

		/// <summary>
		/// オフライン検査 TakuサポートPrefパス
		/// </summary>
		public static string GetOfflinePrefSmartPath() {
			string pathPrefSmart = FileUtil.JoinPathName(GetOfflineProgramDataPath(), "Pref", "Smart");
			if (!FileUtil.ExistDirectory(pathPrefSmart)) {
				FileUtil.CreateDirectory(pathPrefSmart);
			}
			return pathPrefSmart;
		}

		/// <summary>
		/// BIOSパスワードバックアップパス
		/// </summary>
 		public static string GetOfflinePrefBackupPath(string mcid) {
			// Unlike the other getters, a missing backup folder is not created; an empty string is
			// returned so callers can tell it is absent.
			string pathPrefBackup = FileUtil.JoinPathName(GetOfflineProgramDataPath(), "PrefBackup", mcid);
			if (!FileUtil.ExistDirectory(pathPrefBackup)) {
				return "";
			}
			return pathPrefBackup;
		}

		/// <summary>
		/// オフライン検査 Tempパス
		/// </summary>
		public static string GetOfflineTempPath() {
			string programFilesPath = FileUtil.JoinPathName(GetOfflineProgramDataPath(), "Temp");
			if (!FileUtil.ExistDirectory(programFilesPath)) {
				FileUtil.CreateDirectory(programFilesPath);
			}
			return programFilesPath;
		}

		/// <summary>
		/// オフライン検査 プロセスパス
		/// </summary>
		public static string GetCurrentProcessPath() {
			// The folder holding the running executable; every other path here is derived from it.
			string path = Path.GetDirectoryName(ProcessUtil.GetProgramFullPathName());
			return path;
		}

		/// <summary>
		/// クライアント検査結果から、MCIDをkeyに対象の検査開始日を取得
		/// </summary>
		/// <returns>MCIDをkeyに対象の検査開始日時Dictionary</returns>
		public static Dictionary<string, DateTime> GetCompleteDatetime() {
			// Walks every Result\asset\Upload\* folder, and for each one keeps the latest
			// inspection start time under the MCID taken from the folder name.
			MethodBase me = MethodBase.GetCurrentMethod();
			Dictionary<string, DateTime> clientExecTimeDictionary = new Dictionary<string, DateTime>();
			string[] assetNoResultArray = Directory.GetDirectories(LansaTraUtil.GetOfflineResultPath());
			foreach (string assetNoResultPath in assetNoResultArray) {
				// Every subfolder of Result is treated as an asset folder and gets an Upload
				// folder created in it if it has none.
				string[] uploadResultArray = Directory.GetDirectories(LansaTraUtil.GetOfflineUploadPath(GetDirName(assetNoResultPath)));
				foreach (string uploadResultPath in uploadResultArray) {
					string resultFilePath = FileUtil.JoinPathName(uploadResultPath, RESULT_FILE_NAME);
					string invenstryFilePath = FileUtil.JoinPathName(uploadResultPath, INVENTRY_FILE_NAME);
					string resultPdzFilePath = FileUtil.JoinPathName(uploadResultPath, RESULT_PDZ_FILE_NAME);
					bool isCompleteResult = false;
					// The isComplete flags record that the XML was produced by decryption here, so
					// only those copies are deleted at the end and plain XML already present is
					// kept.
					if (FileUtil.ExistFile(resultPdzFilePath)) {
						NcCoding.DecryptOfFile(resultPdzFilePath, resultFilePath);
						isCompleteResult = true;
					}
					string invenstryPdzFilePath = FileUtil.JoinPathName(uploadResultPath, INVENTRY_PDZ_FILE_NAME);
					bool isCompleteInventory = false;
					if (FileUtil.ExistFile(invenstryPdzFilePath)) {
						NcCoding.DecryptOfFile(invenstryPdzFilePath, invenstryFilePath);
						isCompleteInventory = true;
					}
					// A folder is read only when both the result and the inventory XML exist,
					// whether already plain or just decrypted.
					if (FileUtil.ExistFile(invenstryFilePath) && FileUtil.ExistFile(resultFilePath)) {
						//MCID
						string mcid = GetDirName(uploadResultPath).Split('_')[0];
						//検査結果XMLファイルor検査結果圧縮ファイルから各種情報を取得
						SecResultXml resultXml;
						if (SecurityResultManager.LoadResultXMLFile(resultFilePath, out resultXml)) {
							//クライアント検査開始時間
							if (null != resultXml.Common) {
								DateTime execTime = resultXml.Common.ExecTime;
								if (clientExecTimeDictionary.ContainsKey(mcid)) {
									// With several upload folders for one MCID, the later ExecTime
									// wins; an equal or earlier time leaves the stored value.
									if (execTime.CompareTo(clientExecTimeDictionary[mcid]) > 0) {
										clientExecTimeDictionary[mcid] = execTime;
									}
								} else {
									clientExecTimeDictionary.Add(mcid, execTime);
								}
							}
						} else {
							NcLogger.Error(me, "結果ファイル[{0}]を読み込めませんでした。", resultFilePath);
						}
					}
					// Runs even when loading failed, so a decrypted copy never stays on disk.
					if (isCompleteResult && FileUtil.ExistFile(resultFilePath)) {
						FileUtil.DeleteFile(resultFilePath);
					}
					if (isCompleteInventory && FileUtil.ExistFile(invenstryFilePath)) {
						FileUtil.DeleteFile(invenstryFilePath);
					}
				}
			}
			return clientExecTimeDictionary;
		}

		/// <summary>
		/// クライアント検査済MCIDのリスト取得
		/// </summary>
		/// <returns>検査済MCIDリスト</returns>
		public static List<string> GetSecurityCheckCompletedMcidList() {

			// Nothing is decrypted here, because only the presence of files decides whether a
			// folder counts.
			List<string> mcidList = new List<string>();
			string[] assetNoResultArray = Directory.GetDirectories(LansaTraUtil.GetOfflineResultPath());
			foreach (string assetNoResultPath in assetNoResultArray) {
				string[] uploadResultArray = Directory.GetDirectories(LansaTraUtil.GetOfflineUploadPath(GetDirName(assetNoResultPath)));
				foreach (string uploadResultPath in uploadResultArray) {
					string resultPdzFilePath = FileUtil.JoinPathName(uploadResultPath, RESULT_PDZ_FILE_NAME);
					string invenstryPdzFilePath = FileUtil.JoinPathName(uploadResultPath, INVENTRY_PDZ_FILE_NAME);
					string resultFilePath = FileUtil.JoinPathName(uploadResultPath, RESULT_FILE_NAME);
					string invenstryFilePath = FileUtil.JoinPathName(uploadResultPath, INVENTRY_FILE_NAME);
					// A folder is skipped only when neither the plain XML pair nor the .pdz pair
					// is complete; either full pair is enough.
					if (!FileUtil.ExistFile(invenstryFilePath) || !FileUtil.ExistFile(resultFilePath)) {
						if (!FileUtil.ExistFile(invenstryPdzFilePath) || !FileUtil.ExistFile(resultPdzFilePath)) {
							continue;
						}
					}
					//MCID
					string mcid = GetDirName(uploadResultPath).Split('_')[0];
					// One entry is added per upload folder, so an MCID with several folders
					// appears more than once.
					mcidList.Add(mcid);
				}
			}
			return mcidList;
		}

		/// <summary>
		/// 検査対象機器に基づいた該当結果ファイルのパスリストを取得する
		/// </summary>
		/// <param name="mcid">MCID</param>
		public static List<string> GetResultFilePath(string mcid, string assetNo, bool isCheck) {
			List<string> filePath = new List<string>();

			// 結果ファイルを確認
			string likeMcid = string.Format("{0}_", mcid);

			// Collects every Upload folder whose name starts with the MCID and an underscore;
			// there may be several.
			string[] uploadResultDirs = Directory.GetDirectories(GetOfflineUploadPath(assetNo));
			bool isCheckExec = false;
			foreach (string uploadDir in uploadResultDirs) {
				if (GetDirName(uploadDir).StartsWith(likeMcid)) {
					filePath.Add(uploadDir);
					isCheckExec = true;
				}
			}
			// On the inspection screen with no uploaded result, the fallback is a path under the
			// asset's result folder whose last segment is the MCID plus an underscore; nothing
			// checks that it exists.
			if (isCheck) {          // クライアント検査画面の時
				if (!isCheckExec) { // クライアント検査結果が無い時
					string execDir = FileUtil.JoinPathName(LansaTraUtil.GetOfflineResultPath(assetNo), likeMcid);
					filePath.Add(execDir);
				}
			}

			return filePath;
		}

		/// <summary>
		/// フォルダパス(例:[c:\tmp\abc])からフォルダ名取得
		/// </summary>
		/// <param name="path">パス文字列</param>
		/// <returns>パスの最後のフォルダ名</returns>
		private static string GetDirName(string path) {
			// Uses DirectoryInfo.Name, which takes the last segment of the path without touching
			// the disk.
			string dirName = new DirectoryInfo(path).Name;
			return dirName;
		}

		public static string GetAgentRegistryKey() {
			// Appends "\Agent" to the configured base key: a base key of X gives X\Agent.
			string baseKey = NcProperty.GetProperty("product.registry.basekey");
			string keyPath = string.Format(@"{0}\Agent", baseKey);
			return keyPath;
		}

		public static string GetMachineTypeName(string machineType) {
			// Any value other than "0", "1" or "2", including null, maps to an empty string, so
			// the name cell is left blank.
			if ("0".Equals(machineType)) {
				return NcMessage.GetMessage("SEC-6438");
			} else if ("1".Equals(machineType)) {
				return NcMessage.GetMessage("SEC-6441");
			} else if ("2".Equals(machineType)) {
				return NcMessage.GetMessage("SEC-6439");
			} else {
				return string.Empty;
			}
		}
		#endregion
	}
}
