/*
 * Holds the multi-generation settings: an enable flag, a default generation ID, an automatic
 * snapshot timing, and a list of generation entries that each carry their own snapshot records.
 * Read loads these through BzClientData_Util from the MULTIENV section and from one ENV<id>
 * section per listed ID. Write emits the same keys back, so the key names and the 1-based
 * numbering on both sides must stay in step. Add_ME_GenerationData keeps IDs unique by replacing
 * an entry whose ID matches, and Sort_ME_EnvList orders the entries by ID. Clone copies the list
 * deeply, so a clone can be edited without affecting the original.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text;

using Melvato.Common;

namespace Melvato.BzProduct.Process.Agent.BzConfig
{
/// <summary>
/// 多世代関連の情報を格納するクラス
/// </summary>
[Serializable()]
public class BzClientData_MultiEnv : ICloneable
{
	#region メンバー変数

	/// <summary>1:多世代機能有効、0:多世代機能無効</summary>
	protected	int me;	

	/// <summary>デフォルト世代ID</summary>
	protected	int	defaultEnv;		

	/// <summary>自動でのスナップショット採取タイミング 0:起動時 1:起動後１時間 2:しない</summary>
	protected	int	mePoint;		

	/// <summary>世代情報のリスト</summary>
	protected	List<BzClientData_MultiEnvGeneration>		megArray;

	#endregion
	#region ******              構築及び初期化                 ******

	/// <summary>
	/// Defaults come from InitializeData, so a fresh instance reads as disabled, with default ID
	/// -1, timing 0 and an empty generation list.
	/// </summary>
	public BzClientData_MultiEnv() { InitializeData(); }

	/// <summary>
	/// データの初期化
	/// </summary>
	public void InitializeData()
	{
		me = 0;
		defaultEnv = -1;
		mePoint = 0;
		// Replaces the list with a new empty one, which drops every generation entry.
		megArray = new List<BzClientData_MultiEnvGeneration>();
	}

	#endregion

	#region プロパティ
	/// <summary>me</summary>
	public int ME {
		get { return me; }
		set { me = value; }
	}

	/// <summary>defaultEnv</summary>
	public int DefaultEnv {
			get { return defaultEnv; }
			set { defaultEnv = value; }
	}

	/// <summary>mePoint</summary>
	public int MEPoint {
			get { return mePoint; }
			set { mePoint = value; }
	}

	#endregion
	#region ******	多世代情報関連			******

	/// <summary>多世代リストのサイズを取得</summary>
	public int Get_ME_EnvListSize() { return megArray.Count; }

	/// <summary>多世代情報を取得</summary>
	public BzClientData_MultiEnvGeneration Get_ME_GenerationData(int pos) { return megArray[pos]; }

	/// <summary>多世代情報を登録</summary>
	public bool Set_ME_GenerationData(int pos, BzClientData_MultiEnvGeneration data)
	{
		// Only an existing slot is overwritten; a pos at or beyond the current count returns false
		// instead of growing the list.
		if(Get_ME_EnvListSize() > pos){
			megArray[pos] = data;
			return true;
		}
		return false;
	}

	/// <summary>多世代情報を登録</summary>
	public void Add_ME_GenerationData(BzClientData_MultiEnvGeneration data)
	{
		int i,n;
		bool flag = false;
		int _msId = data.ID;

		n = megArray.Count;
		// Linear search by ID: the first entry with the same ID is replaced in place and keeps its
		// position; otherwise the entry is appended, so adding through this method never creates a
		// duplicate ID.
		for(i=0; i<n; i++){
			int id = megArray[i].ID;
			if(_msId == id){
				megArray[i] = data;
				flag = true;
				break;
			}
		}
		if(!flag){
			megArray.Add(data);
		}
	}

	/// <summary>多世代情報を削除</summary>
	public void Del_ME_GenerationData(int pos){
		// Removes by position, not by ID; the later entries shift down by one.
		megArray.RemoveAt(pos);
	}

	/// <summary>多世代情報を削除</summary>
	public void Del_ME_GenerationDataAll(){
		megArray.Clear();
	}

	/// <summary>多世代リストをID順にソート</summary>
	public void Sort_ME_EnvList()
	{
		// Copies the current order aside, then rebuilds megArray by insertion: each entry goes
		// before the first already-placed entry whose ID is strictly greater, so equal IDs keep
		// their relative order. Example: IDs 3,1,2 give [3], then [1,3], then [1,2,3].
		List<BzClientData_MultiEnvGeneration> oldEnvList = new List<BzClientData_MultiEnvGeneration>();
		for(int index=0; index<megArray.Count; index++){
			oldEnvList.Add(megArray[index]);
		}

		megArray.Clear();

		for(int i=0; i<oldEnvList.Count; i++){
			BzClientData_MultiEnvGeneration me = oldEnvList[i];
			int id = me.ID;
			bool added = false;

			for(int j=0; j<megArray.Count; j++){
				if(megArray[j].ID > id){
					megArray.Insert(j, me);
					added = true;
					break;
				}
			}
			if(!added){
				megArray.Add(me);
			}
		}
	}
	#endregion

	#region 設定Read
	/// <summary>
	/// 多世代機能の情報をINIファイルから読み込む
	/// </summary>
	/// <param name="pathOrBuffer">読込元flashiniフルパス</param>
	/// <returns>true 成功   false 失敗</returns>
	public bool Read(string pathOrBuffer, bool isBuffer)
	{
		string buffer;

		// A failed read of SETTING is treated as disabled; a non-numeric value also leaves me at
		// 0, because int.TryParse writes 0 when parsing fails.
		if( BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "MULTIENV", "SETTING", out buffer) != 0)	{
			me = 0;
		} else	{
			int.TryParse(buffer, out me);
		}

		// 機能無効
		if (me != 1) {
			// Only the value 1 enables the feature. Any other value returns true without reading
			// further keys or changing the generation list, defaultEnv or mePoint.
			return true;
		}

		// ｉｎｉ読込
		{
			// 世代が有効な場合
			if	( BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "MULTIENV", "DEFAULT", out buffer) != 0) {
				// Once the feature is enabled, each missing key aborts with false. DEFAULT and
				// POINT are assigned as they are read, so a later failure leaves those already
				// changed.
				return false;
			}
			int.TryParse(buffer, out defaultEnv);

			if	( BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "MULTIENV", "POINT", out buffer) != 0) {
			return false;
			}
			int.TryParse(buffer, out mePoint);

			if	( BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "MULTIENV", "ENVLIST", out buffer) != 0) {
				return false;
			}

			List<string> iniEnvList = new List<string>();
			// ENVLIST is a comma-separated list of generation IDs such as "1,3"; it is kept as
			// strings so that each one also names its section, here ENV1 and ENV3.
			BzClientData_Util.DivisionComma(buffer, iniEnvList);

			// 世代情報の消去
			Del_ME_GenerationDataAll();

			for(int i=0; i<iniEnvList.Count; i++) {
				BzClientData_MultiEnvGeneration meGenData = new BzClientData_MultiEnvGeneration();
				string str_id = iniEnvList[i];
				int id;

				int.TryParse(str_id, out id);
				meGenData.ID = id;

				// The section name comes from the raw list text, while the parsed number becomes
				// the entry's ID.
				string sectionName = "ENV" + str_id;
				if	( BzClientData_Util.ReadData(pathOrBuffer, isBuffer, sectionName, "GENERATION", out buffer) != 0) {
					return false;
				}
				int cnt;
				// GENERATION gives the number of snapshot records; a non-numeric value parses to
				// 0, and then no records are read.
				int.TryParse(buffer, out cnt);

				for(int j=0; j<cnt; j++){
					BzClientData_MultiEnvInfo meEnvInfo = new BzClientData_MultiEnvInfo();

					// Record keys are numbered from 1: with GENERATION=2 the keys read are NAME1,
					// DATE1, COMMENT1, INDEX1 and then the same four keys with suffix 2.
					string p = "NAME"    + (j+1).ToString();
					if	( BzClientData_Util.ReadData(pathOrBuffer, isBuffer, sectionName, p, out buffer) != 0)
						return false;
					meEnvInfo.Name = buffer;

					p = "DATE"    + (j+1).ToString();
					if	( BzClientData_Util.ReadData(pathOrBuffer, isBuffer, sectionName, p, out buffer) != 0)
						return false;
					meEnvInfo.Date = buffer;
				
					p = "COMMENT" + (j+1).ToString();
					if	( BzClientData_Util.ReadData(pathOrBuffer, isBuffer, sectionName, p, out buffer) != 0)
						return false;
					// Line breaks in comments are stored as BR markers in the INI and turned back
					// into CRLF here; Write applies the reverse conversion.
					buffer=BzClientData_Util.TransBRtoCRLF(buffer);
					meEnvInfo.Comment = buffer;
				
					p = "INDEX" + (j+1).ToString();
					if	( BzClientData_Util.ReadData(pathOrBuffer, isBuffer, sectionName, p, out buffer) != 0)
						return false;
					int tmp;
					int.TryParse(buffer, out tmp);
					meEnvInfo.Index = tmp;

					meGenData.AddGenerationData(meEnvInfo);			
				}

				// Entries go through Add_ME_GenerationData, so an ID listed twice in ENVLIST
				// replaces the earlier entry instead of being duplicated.
				Add_ME_GenerationData(meGenData);			
			}
		}
		return true;
	}
	#endregion

	#region 設定Write
	/// <summary>
	/// 多世代機能の情報をINIファイルに書込む
	/// repairType = 0:全セクション、3:世代セクション削除
	/// </summary>
	/// <param name="pathOrBuffer">読込元flashiniフルパス</param>
	/// <returns>true 成功   false 失敗</returns>
	public bool Write(int repairType, ref StringBuilder pathOrBuffer, bool isBuffer)
	{
		// This local hides the field me inside Write; here it only identifies the method to
		// NcLogger.
		MethodBase me = MethodBase.GetCurrentMethod ();

		// 削除モード判定
		int delMode = 0;
		// Only repairType 3 sets delMode to 1. Any other value writes SETTING=0 and returns right
		// after that single key.
		if (repairType == 3) {
			delMode = 1;
		}
		string buffer = delMode.ToString();

		// 設定削除
		if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIENV", "SETTING", buffer) != 0) {
			NcLogger.Warning(me, "WriteData() fails.[MULTIENV][SETTING]");
			return false;
		}
		if (delMode == 0) {
			return true;
		}

		string str;	

		// デフォルト世代ID
		buffer = DefaultEnv.ToString();
		if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIENV", "DEFAULT", buffer) != 0) {
			NcLogger.Warning(me, "WriteData() fails.[MULTIENV][DEFAULT]");
			return false;
		}

		// 世代（自動タイミング）
		buffer = MEPoint.ToString();
		if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIENV", "POINT", buffer) != 0) {
			NcLogger.Warning(me, "WriteData() fails.[MULTIENV][POINT]");
			return false;
		}

		// 世代情報
		str = string.Empty;
		// Each generation's section is written inside the loop while its ID is appended with a
		// trailing comma. For example, IDs 1 and 3 build "1,3,", which is trimmed below to "1,3".
		int size = Get_ME_EnvListSize() ;
		for(int i = 0; i<size; i++){
			BzClientData_MultiEnvGeneration p;
			p = Get_ME_GenerationData(i);

			// とりあえず連結しておく
			buffer = p.ID.ToString()+",";
			str += buffer;

			// 世代情報セクション出力
			if( Write_SUB_MULTIENV_GENERATION(ref pathOrBuffer, isBuffer, p) == false)
			{
				NcLogger.Warning(me, "Write_SUB_MULTIENV_GENERATION() fails.");
				return false;
			}
		}	//for each iniEnvList

		// 最後のカンマを抜く
		int len = str.Length;
		// For an empty list the trim is skipped and ENVLIST is written as an empty string.
		if(len != 0) str = str.Substring(0, len-1);

		// スナップショットリストの出力
		if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "MULTIENV", "ENVLIST", str) != 0) {
			NcLogger.Warning(me, "WriteData() fails.[MULTIENV][ENVLIST]");
			return false;
		}

		return true;
	}

	/// <summary>多世代セクションの保存</summary>
	protected bool Write_SUB_MULTIENV_GENERATION(ref StringBuilder pathOrBuffer, bool isBuffer, BzClientData_MultiEnvGeneration me)
	{
		string buffer;
		string sectionName;

		// ENV世代ID+セクション名
		int id = me.ID;
		// This is the same ENV<id> section name that Read derives from ENVLIST, so the ID list and
		// the section names stay matched.
		sectionName = "ENV" + id.ToString() ;

		// 多世代数
		int cnt = me.GetGenerationSize() ;
		buffer = cnt.ToString();
		if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, sectionName, "GENERATION", buffer) != 0) {
			return false;
		}

		// セクションの書き込み
		for(int i = 0; i<cnt; i++) {
			BzClientData_MultiEnvInfo meEnv = me.GetGenerationData(i) ;

			string p;
			// j is 1-based to match the NAMEn, COMMENTn, DATEn and INDEXn keys that Read looks up.
			int				j = i + 1 ;
			// スナップショット固有名
			p = "NAME" + j.ToString();
			buffer = meEnv.Name;

			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, sectionName, p, buffer) != 0) {
				return false;
			}
			
			// スナップショットコメント
			p = "COMMENT" + j.ToString();
			buffer = meEnv.Comment;
			buffer = BzClientData_Util.TransCRLFtoBR(buffer);
			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, sectionName, p, buffer) != 0) {
				return false;
			}
			
			// スナップショット取得日時
			p = "DATE" + j.ToString();
			buffer = meEnv.Date;
			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, sectionName, p, buffer) != 0) {
				return false;
			}

			// スナップショットのUNDOインデックス
			p = "INDEX" + j.ToString();
			buffer = meEnv.Index.ToString();
			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, sectionName, p, buffer) != 0) {
				return false;
			}
		}
		return true;
	}
	#endregion

	#region ***** ICloneable Membres *****

	/// <summary>
	/// MemberwiseClone copies the int fields; the list is then rebuilt from cloned generation
	/// entries, so changes to the clone's generations do not reach the original.
	/// </summary>
	public virtual object Clone()
	{
		//自身の参照を参照変数にコピーする
		BzClientData_MultiEnv me = (BzClientData_MultiEnv)MemberwiseClone();

		if(megArray != null){
			List<BzClientData_MultiEnvGeneration> tmp = new List<BzClientData_MultiEnvGeneration>();
			foreach(BzClientData_MultiEnvGeneration _info in megArray)
			{
				BzClientData_MultiEnvGeneration clone = (BzClientData_MultiEnvGeneration)_info.Clone();
				tmp.Add(clone);
			}
			me.megArray = tmp;
		}
		return me;
	}
	#endregion
}
}
