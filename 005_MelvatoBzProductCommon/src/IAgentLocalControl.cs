using Melvato.Util;
using System;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// IPCインターフェイス定義
    /// エージェント本体が外部に公開するインターフェイス（要素が単純なため、引数はすべて文字列に変換）
    /// </summary>
    public interface IAgentLocalControl
    {
        /// <summary>
        /// エージェントレジストリに文字列（string）を書き込む。該当キーがない場合は新規作成する。
        /// </summary>
        /// <param name="hKey">キールート（HKEY_LOCAL_MACHINE：2147483650, HKEY_CURRENT_USER：2147483649）</param>
        /// <param name="keyName">キーパス</param>
        /// <param name="regName">データ名</param>
        /// <param name="regValue">書込データ</param>
        /// <returns>「真」成功、「偽」失敗</returns>
        bool RL_SetRegStringData(RegistryUtil.Hkey hKey, string keyName, string regName, string regValue);

        /// <summary>
        /// エージェントレジストリにバイナリ（DWORD）を書き込む。該当キーがない場合は新規作成する。
        /// </summary>
        /// <param name="hKey">キールート（HKEY_LOCAL_MACHINE：2147483650, HKEY_CURRENT_USER：2147483649）</param>
        /// <param name="keyName">キーパス</param>
        /// <param name="regName">データ名</param>
        /// <param name="regValue">書込データ</param>
        /// <returns>「真」成功、「偽」失敗</returns>
        bool RL_SetRegDwordData(RegistryUtil.Hkey hKey, string keyName, string regName, int regValue);

        /// <summary>
        /// エージェントレジストリにバイナリ（QWORD)を書き込む。該当キーがない場合は新規作成する。
        /// </summary>
        /// <param name="hKey">キールート（HKEY_LOCAL_MACHINE：2147483650, HKEY_CURRENT_USER：2147483649）</param>
        /// <param name="keyName">キーパス</param>
        /// <param name="regName">データ名</param>
        /// <param name="regValue">書込データ</param>
        /// <returns>「真」成功、「偽」失敗</returns>
        bool RL_SetRegQwordData(RegistryUtil.Hkey hKey, string keyName, string regName, UInt64 regValue);

        /// <summary>
        /// エージェントレジストリのデータ（キー読み込みができないためKEYは削除不可）を削除する。
        /// </summary>
        /// <param name="hKey">キールート（HKEY_LOCAL_MACHINE：2147483650, HKEY_CURRENT_USER：2147483649）</param>
        /// <param name="keyName">キーパス</param>
        /// <param name="regName">データ名</param>
        /// <returns>「真」成功、「偽」失敗</returns>
        bool RL_DeleteReg(RegistryUtil.Hkey hKey, string keyName, string regName);

        /// <summary>
        /// ローカルソケットを切断する。(ローカルサービスの切断のため、エージェント本体にソケット切断の意味はありません)
        /// </summary>
        void Disconnect();

        /// <summary>
        /// エージェントのセッションを取得する。
        /// </summary>
        BzAgentSession GetSession();

        /// <summary>
        /// 管理ポリシーの強制適用を行う
        /// </summary>
        bool RL_ForceApplyManagePolicy();

        /// <summary>
        /// ブートハードディスクのSerialを取得する。
        /// </summary>
        bool RL_GetBootHddSerial(out string hddSerial);

        /// <summary>
        /// 定期実行のアクティベーションで受領した値を保存する。
        /// </summary>
        bool RL_SaveTenantOption(IPeriodicActivationResponse response);

        /// <summary>
        /// VDI情報が変更された場合に呼び出されます
        /// </summary>
        bool RL_SaveVdiRegistry();
        
        /// <summary>
        /// Inventry/SoftwareInfoの収集・送信を行います
        /// </summary>
        bool RL_UploadInventryAndSoftware();

        /// <summary>
        /// 強制状態変更を行います
        /// </summary>
        bool RL_UpdateOsState();
        
        /// <summary>
        /// レジストリからユーティリティ情報を取得する
        /// </summary>
        /// <param name="hKey">ハンドル</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">レジストリの値名</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <param name="regData">レジストリからの取得値</param>
        string RL_GetRegistryData(RegistryUtil.Hkey hKey, string keyName, string regName, string defaultValue, string regData);
    }
}
