/*
 * Holds the power settings: which power management mode is in use, whether the power-saving policy
 * is installed, and a list of power policies with display, disk, suspend and peak-shift values for
 * each policy. Read and Write map these onto the POWERCONFIG section through BzClientData_Util.
 * NAMELAST gives the policy count, and each policy's keys carry its 1-based position as a suffix.
 * A top-level key that fails only marks the result false, but a failing per-policy key stops the
 * call at once. Callers exchange the policy list through Get_PW_PPolicy and Set_PW_PPolicy, which
 * pass the same objects, while Clone copies each policy.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Melvato.BzProduct.Process.Agent.BzConfig
{
/// <summary>
/// 電源機能関連の情報を格納するクラス
/// </summary>
[Serializable()]
public class BzClientData_Power : ICloneable
{
	#region メンバー変数

	/// <summary>0:標準電源管理 1:節電ポリシー使用 2:追加ポリシー使用</summary>
	protected	int	usePowerPolicy;		

	/// <summary>0:節電ポリシーが未インストール、1:節電ポリシーがインストール</summary>
	protected	int isInstalledPS;

	/// <summary>電源節約ポリシーリスト</summary>
	protected List<BzClientData_PowerPolicy> powerPolicyList;

	#endregion

	#region ******              構築及び初期化                 ******

	/// <summary>
	/// Starts with standard power management, the policy not installed and no policies.
	/// </summary>
	public BzClientData_Power() { InitializeData(); }

	/// <summary>
	/// データの初期化
	/// </summary>
	public void InitializeData()
	{
		usePowerPolicy = 0;
		isInstalledPS = 0;
		powerPolicyList = new List<BzClientData_PowerPolicy>();
	}

	#endregion

	#region プロパティ
	/// <summary>usePowerPolicy</summary>
	public int UsePowerPolicy {
		get { return usePowerPolicy; }
		set { usePowerPolicy = value; }
	}

	/// <summary>isInstalledPS</summary>
	public int IsInstalledPS {
			get { return isInstalledPS; }
			set { isInstalledPS = value; }
	}

	#endregion
	#region ******	電源ポリシー情報関連			******
	/// <summary>電源ポリシーリストを取得</summary>
	public void Get_PW_PPolicy(ref List<BzClientData_PowerPolicy> list)	
	{
		// Fills the caller's list instead of returning one: the list is emptied first and then
		// receives the very policy objects held here. Editing those objects therefore changes this
		// instance, but adding to or removing from the caller's list does not.
		list.Clear();
		for(int i=0; i<powerPolicyList.Count; i++){
			BzClientData_PowerPolicy _info = powerPolicyList[i];
			list.Add(_info);
		}
	}

	/// <summary>電源ポリシーリストを設定</summary>
	public void Set_PW_PPolicy(List<BzClientData_PowerPolicy> list)	
	{
		// Clears and refills the existing list with the caller's policy objects; the objects are
		// shared, not copied.
		powerPolicyList.Clear();
		for(int i=0; i<list.Count; i++){
			BzClientData_PowerPolicy _info = list[i];
			powerPolicyList.Add(_info);
		}
	}
	#endregion
	
	#region 設定Read
	/// <summary>
	/// 電源設定情報をINIファイルから読み込む
	/// </summary>
	/// <param name="pathOrBuffer">読込元flashiniフルパス</param>
	/// <returns>true 成功   false 失敗</returns>
	public bool Read(string pathOrBuffer, bool isBuffer)
	{
		bool		result;
		int			i;

		result = true;
		string buffer;

		// A failed read leaves UsePowerPolicy unchanged and only marks the overall result false;
		// reading continues.
		if	( BzClientData_Util.ReadData(pathOrBuffer,isBuffer, "POWERCONFIG", "USEPOWERPOLICY", out buffer) != 0) {
			result = false;
		} else	{
			int useIt;
			int.TryParse(buffer, out useIt);
			UsePowerPolicy = useIt;
		}

		if	( BzClientData_Util.ReadData(pathOrBuffer,isBuffer, "POWERCONFIG", "NAMELAST", out buffer) != 0) {
			result = false;
			// Without NAMELAST the count falls back to "0", so no policy keys are read and the
			// stored list ends up empty.
			buffer = "0";
		}
		List<BzClientData_PowerPolicy> list = new List<BzClientData_PowerPolicy>();
		int cnt, num;
		int.TryParse(buffer, out num);

		if	( BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "POWERCONFIG", "PSINSTALL", out buffer) != 0) {
			result = false;
		} else	{
			int flag;
			int.TryParse(buffer, out flag);
			IsInstalledPS = flag;
		}

		// Policies are read as POLICYNAME1 through PSENDTIME1, then the same keys with suffix 2,
		// and so on up to NAMELAST. That is twelve keys per policy, so NAMELAST=2 reads 24 keys.
		for(cnt=0; cnt<num; cnt++) 
		{
			i = cnt + 1;
			BzClientData_PowerPolicy _info = new BzClientData_PowerPolicy();

			// 電源ポリシー名称
			string p = "POLICYNAME" + i.ToString();
			if	( BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "POWERCONFIG", p, out buffer) != 0) {
				// A missing per-policy key returns false at once. The new list is only stored by
				// Set_PW_PPolicy after the loop, so in that case the previously held policies stay
				// unchanged.
				return false;
			}
			_info.Name = buffer;

			// AC ディスプレイを節電へ移行する時間
			p = "MONITORAC" + i.ToString();
			if   ( BzClientData_Util.ReadData(pathOrBuffer,isBuffer, "POWERCONFIG", p, out buffer) != 0) {
				return false;
			}
			uint _acd;
			// Numeric values are parsed as uint, so a negative or non-numeric entry becomes 0.
			uint.TryParse(buffer, out _acd);
			_info.MonitorAC = _acd;

			// DC ディスプレイを節電へ移行する時間
			p = "MONITORDC" + i.ToString();
			if	( BzClientData_Util.ReadData(pathOrBuffer,isBuffer, "POWERCONFIG", p, out buffer) != 0) {
				return false;
			}
			uint _dcd;
			uint.TryParse(buffer, out _dcd);
			_info.MonitorDC = _dcd;

			// AC ハードディスクのOFF待ち時間
			p = "HDDPOWAC" + i.ToString();
			if	( BzClientData_Util.ReadData(pathOrBuffer,isBuffer, "POWERCONFIG", p, out buffer) != 0) {
				return false;
			}
			uint _acp;
			uint.TryParse(buffer, out _acp);
			_info.HDDPowAC = _acp;

			// DC ハードディスクのOFF待ち時間
			p = "HDDPOWDC" + i.ToString();
			if	( BzClientData_Util.ReadData(pathOrBuffer,isBuffer, "POWERCONFIG", p, out buffer) != 0) {
				return false;
			}
			uint _dcp;
			uint.TryParse(buffer, out _dcp);
			_info.HDDPowDC = _dcp;

			// システムの節電モード
			p = "SUSPENDMODE" + i.ToString();
			if	( BzClientData_Util.ReadData(pathOrBuffer,isBuffer, "POWERCONFIG", p, out buffer) != 0) {
				return false;
			}
			uint _mode;
			uint.TryParse(buffer, out _mode);
			_info.SuspendMode = _mode;

			// AC システムが自動的に待機状態にはいるまで時間
			p = "SUSPENDAC" + i.ToString();
			if	( BzClientData_Util.ReadData(pathOrBuffer,isBuffer, "POWERCONFIG", p, out buffer) != 0) {
				return false;
			}
			uint _aca;
			uint.TryParse(buffer, out _aca);
			_info.SuspendAC = _aca;

			// DC システムが自動的に待機状態にはいるまで時間
			p = "SUSPENDDC" + i.ToString();
			if	( BzClientData_Util.ReadData(pathOrBuffer,isBuffer, "POWERCONFIG", p, out buffer) != 0) {
				return false;
			}
			uint _dca;
			uint.TryParse(buffer, out _dca);
			_info.SuspendDC = _dca;

			// 変更可能性 MACに反映しているか
			p = "APPLYTIME" + i.ToString();
			if	( BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "POWERCONFIG", p, out buffer) != 0) {
				return false;
			}
			uint _apply;
			uint.TryParse(buffer, out _apply);
			_info.ApplyTime = _apply;

			// ピークシフト
			p = "ENABLEPS" + i.ToString();
			if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "POWERCONFIG", p, out buffer) != 0) {
				return false;
			}
			uint ps;
			uint.TryParse(buffer, out ps);
			_info.EnablePeakShift = ps;

			// バッテリー駆動
			p = "ENABLEBD" + i.ToString();
			if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "POWERCONFIG", p, out buffer) != 0) {
				return false;
			}
			uint bd;
			uint.TryParse(buffer, out bd);
			_info.EnableBatteryDriven = bd;

			// ピークシフト終了時刻
			p = "PSENDTIME" + i.ToString();
			if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "POWERCONFIG", p, out buffer) != 0) {
				return false;
			}
			uint t;
			uint.TryParse(buffer, out t);
			_info.PeakShiftEndTime = t;

			list.Add(_info);
		}
		// 電源ポリシーリスト設定
		Set_PW_PPolicy(list);

		// True only if all three top-level keys were read; the policy list has already been
		// replaced by this point either way.
		return result;
	}
	#endregion

	#region 設定Write
	/// <summary>
	/// 電源設定情報をINIファイルに書込む
	/// </summary>
	/// <returns>true 成功   false 失敗</returns>
	public bool Write(ref StringBuilder pathOrBuffer, bool isBuffer)
	{
		bool result = true;
		string buffer;

		// 節電ポリシー使用・未使用
		buffer = UsePowerPolicy.ToString();
		// A failure here only marks the result false; writing continues.
		if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", "USEPOWERPOLICY", buffer) != 0) {
			result = false;
		}

		// 節電ポリシー情報
		List<BzClientData_PowerPolicy> list = new List<BzClientData_PowerPolicy>();
		// Works on a list holding the same policy objects. num, written to NAMELAST, is what Read
		// later uses as its loop bound.
		Get_PW_PPolicy(ref list);
		int i;
		int num = list.Count;

		// 節電ポリシー数
		buffer = num.ToString();
		if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", "NAMELAST", buffer) != 0) {
			// Unlike the neighbouring top-level keys, a failed NAMELAST write stops the whole
			// write with false.
			return false;
		}

		// 節電ポリシーのインスト状態
		buffer = IsInstalledPS.ToString();
		if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", "PSINSTALL", buffer) != 0) {
			result = false;
		}

		// Each policy is written with the same 1-based suffix and the same twelve key names that
		// Read looks up.
		for(i=0; i<num; i++)
		{
			int j = i + 1;
			BzClientData_PowerPolicy _info = list[i];

			// 電源ポリシー名称
			string p = "POLICYNAME" + j.ToString();
			buffer = _info.Name;
			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", p, buffer) != 0) {
				return false;
			}

			// AC ディスプレイを節電へ移行する時間
			p = "MONITORAC" + j.ToString();
			buffer = _info.MonitorAC.ToString();
			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", p, buffer) != 0) {
				return false;
			}

			// DC ディスプレイを節電へ移行する時間
			p = "MONITORDC" + j.ToString();
			buffer = _info.MonitorDC.ToString();
			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", p, buffer) != 0) {
				return false;
			}

			// AC ハードディスクのOFF待ち時間
			p = "HDDPOWAC" + j.ToString();
			buffer = _info.HDDPowAC.ToString();
			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", p, buffer) != 0) {
				return false;
			}

			// DC ハードディスクのOFF待ち時間
			p = "HDDPOWDC" + j.ToString();
			buffer = _info.HDDPowDC.ToString();
			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", p, buffer) != 0) {
				return false;
			}

			// システムの節電モード
			p = "SUSPENDMODE" + j.ToString();
			buffer = _info.SuspendMode.ToString();
			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", p, buffer) != 0) {
				return false;
			}

			// AC システムが自動的に待機状態にはいるまで時間
			p = "SUSPENDAC" + j.ToString();
			buffer = _info.SuspendAC.ToString();
			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", p, buffer) != 0) {
				return false;
			}

			// DC システムが自動的に待機状態にはいるまで時間
			p = "SUSPENDDC" + j.ToString();
			buffer = _info.SuspendDC.ToString();
			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", p, buffer) != 0) {
				return false;
			}

			// 変更可能性 MACに反映しているか
			p = "APPLYTIME" + j.ToString();
			buffer = _info.ApplyTime.ToString();
			if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", p, buffer) != 0) {
				return false;
			}

			// ピークシフト
			p = "ENABLEPS" + j.ToString();
			buffer = _info.EnablePeakShift.ToString();
			if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", p, buffer) != 0) {
				return false;
			}

			// バッテリー駆動
			p = "ENABLEBD" + j.ToString();
			buffer = _info.EnableBatteryDriven.ToString();
			if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", p, buffer) != 0) {
				return false;
			}

			// ピークシフト終了時刻
			p = "PSENDTIME" + j.ToString();
			buffer = _info.PeakShiftEndTime.ToString();
			if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "POWERCONFIG", p, buffer) != 0) {
				return false;
			}
		}

		// True unless USEPOWERPOLICY or PSINSTALL failed; every other failure has already returned
		// false.
		return result;
	}
	#endregion

	#region ***** ICloneable Membres *****

	/// <summary>
	/// MemberwiseClone copies the two int flags; the policy list is rebuilt from cloned policies,
	/// so the clone's policies are independent of this instance.
	/// </summary>
	public virtual object Clone()
	{
		//自身の参照を参照変数にコピーする
		BzClientData_Power config = (BzClientData_Power)MemberwiseClone();

		if(powerPolicyList != null){
			List<BzClientData_PowerPolicy> tmp = new List<BzClientData_PowerPolicy>();
			foreach(BzClientData_PowerPolicy _info in powerPolicyList)
			{
				BzClientData_PowerPolicy clone = (BzClientData_PowerPolicy)_info.Clone();
				tmp.Add(clone);
			}
			config.powerPolicyList = tmp;
		}
		return config;
	}
	#endregion
}
}
