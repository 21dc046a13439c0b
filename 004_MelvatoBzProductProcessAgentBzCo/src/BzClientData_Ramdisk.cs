/*
 * Holds three RAM disk values, an enable flag, a size and a running state, and maps each to a key
 * in the RAMDISK section through BzClientData_Util. Read and Write handle the keys independently,
 * so a failure on one key marks the result false without stopping the others.
 */
using System;

namespace Melvato.BzProduct.Process.Agent.BzConfig
{
/// <summary>
/// ラムディスク関連の情報を格納するクラス
/// </summary>
[Serializable()]
public class BzClientData_Ramdisk : ICloneable
{
	#region メンバー変数

	/// <summary>1:ラムディスク機能有効、0:ラムディスク機能無効</summary>
	protected	int	useRamdisk;		

	/// <summary>ラムディスクのサイズ</summary>
	protected int sizeRamdisk;

	/// <summary>0:停止、1:起動中、2:起動失敗、9:起動中に異常あり、10:停止中</summary>
	protected int stateRamdisk;

	#endregion

	#region ******              構築及び初期化                 ******

	/// <summary>
	/// Starts disabled, with size 0 and state 0, which is 停止 in the state list.
	/// </summary>
	public BzClientData_Ramdisk() { InitializeData(); }

	/// <summary>
	/// データの初期化
	/// </summary>
	public void InitializeData()
	{
		useRamdisk = 0;
		sizeRamdisk = 0;
		stateRamdisk = 0;
	}

	#endregion

	#region プロパティ
	/// <summary>useRamdisk</summary>
	public int UseRamdisk {
		get { return useRamdisk; }
		set { useRamdisk = value; }
	}

	/// <summary>sizeRamdisk</summary>
	public int SizeRamdisk {
		get { return sizeRamdisk; }
		set { sizeRamdisk = value; }
	}

	/// <summary>stateRamdisk</summary>
	public int StateRamdisk {
		get { return stateRamdisk; }
		set { stateRamdisk = value; }
	}

	#endregion

	#region 設定Read
	/// <summary>
	/// ラムディスク機能の情報をINIファイルから読み込む
	/// </summary>
	/// <param name="pathOrBuffer">読込元flashiniフルパス</param>
	/// <returns>true 成功   false 失敗</returns>
	public bool Read(string pathOrBuffer, bool isBuffer)
	{
		bool result = true;
		string buffer;

		// A failed read leaves UseRamdisk as it was; a value that fails to parse sets it to 0,
		// because int.TryParse yields 0.
		if	(BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "RAMDISK", "USERAMDISK", out buffer) != 0) {
			result = false;
		} else {
			int use;
			int.TryParse(buffer, out use);
			UseRamdisk = use;
		}
		if	((BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "RAMDISK", "SIZERAMDISK", out buffer)) != 0) {
			result = false;
		} else	{
			int size;
			int.TryParse(buffer, out size);
			SizeRamdisk = size;
		}
		if	((BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "RAMDISK", "STATERAMDISK", out buffer)) != 0) {
			result = false;
		} else {
			int state;
			int.TryParse(buffer, out state);
			StateRamdisk = state;
		}
		// False if any of the three keys could not be read; the values that were read are already
		// applied.
		return result;
	}
	#endregion

	#region 設定Write
	/// <summary>
	/// ラムディスク機能の情報をINIファイルに書込む
	/// </summary>
	/// <param name="pathOrBuffer">読込元flashiniフルパス</param>
	/// <returns>true 成功   false 失敗</returns>
	public bool Write(ref System.Text.StringBuilder pathOrBuffer, bool isBuffer)
	{
		bool result = true;
		string buffer;

		// ラムディスク機能の有効・無効
		buffer = UseRamdisk.ToString();
		if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "RAMDISK", "USERAMDISK", buffer) != 0) {
			result = false;
		}
		
		// RAMDISK領域
		buffer = SizeRamdisk.ToString();
		if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "RAMDISK", "SIZERAMDISK", buffer) != 0) {
			result = false;
		}
		
		// RAMDISK稼働状態
		buffer = StateRamdisk.ToString();
		if	( BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "RAMDISK", "STATERAMDISK", buffer) != 0) {
			result = false;
		}
		
		// False if any key failed to write; the remaining keys were still attempted.
		return result;
	}
	#endregion

	#region ***** ICloneable Membres *****

	/// <summary>
	/// A memberwise copy is a full copy here, because every field is an int.
	/// </summary>
	public virtual object Clone()
	{
		//自身の参照を参照変数にコピーする
		BzClientData_Ramdisk config = (BzClientData_Ramdisk)MemberwiseClone();
		return config;
	}
	#endregion
}
}
