namespace Melvato.BzProduct.Functional.ManagePolicy
{
    /// <summary>
    /// GeneInstaller.exeから利用するdtk関連のインターフェース定義
    /// </summary>
    public interface IDTKPolicyControl
    {
        /// <summary>
        /// loginMode = "0"時にdtkBzPolicyOperate.exeのポリシーファイルを作成する
        /// </summary>
        /// <param name="isForceEnableMtp">MTP/PTPデバイスの強制許可</param>
        /// <returns>作成成功 true / 作成失敗 false</returns>
        bool MakeDTKPolicyDat(bool isForceEnableMtp);

        /// <summary>
        /// ポリシーファイルの設定値を取得する
        /// </summary>
        /// <param name="intDTK_iFileCarryOutSw">取得先 intDTK_iFileCarryOutSw</param>
        /// <param name="intDTK_iReadGuard_WPD">取得先 intDTK_iReadGuard_WPD</param>
        /// <returns>取得できたらtrue、取得できなかったらfalse</returns>
        bool GetDTKPolicyDat(ref int intDTK_iFileCarryOutSw, ref int intDTK_iReadGuard_WPD);
    }
}
