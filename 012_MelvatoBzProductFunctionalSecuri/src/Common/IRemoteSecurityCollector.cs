using System.Collections.Generic;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// サービスインターフェースクラスです。
    /// マネージャから、セキュリティチェックのインスタンスを操作する際、
    /// こちらのメソッドを使って操作を行います。
    /// </summary>
    public interface IRemoteSecurityCollector
    {
        //-------------------------------------------------------------------------
        #region セキュリティチェックのインスタンスを操作するためのメソッド

        /// <summary>
        /// セキュリティチェック実行メソッド
        /// </summary>
        /// <param name="configXml">CT-SC設定ファイル</param>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="policyVersion">ポリシーバージョン</param>
        /// <returns>インベントリXML</returns>
        InventryXml CollectSecurityStatus(BzSecClientXml configXml, long policyId, string policyVersion);

        /// <summary>
        /// プログレスバー表示メソッド
        /// </summary>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="policyName">ポリシー名</param>
        /// <param name="policyVersion">ポリシーバージョン</param>
        /// <param name="fore">設定画面との多重起動を依頼側が管理するかどうか</param>
        void ShowProgress(long policyId, string policyName, string policyVersion, bool fore);

        /// <summary>
        /// プログレスバー非表示メソッド
        /// </summary>
        void HideProgress();

        /// <summary>
        /// プログレスバー進捗表示メソッド
        /// </summary>
        /// <param name="label">ラベル</param>
        /// <param name="className">クラス名</param>
        /// <param name="progress">進捗値</param>
        void UpdateProgress(string label, string className, int progress);

        /// <summary>
        /// ショートカット作成メソッド
        /// </summary>
        /// <param name="resultCode">チェック結果コード</param>
        void CreateShortcutIcon(int resultCode);

        /// <summary>
        /// ショートカット削除メソッド
        /// </summary>
        void DeleteShortcutIcon();

        /// <summary>
        /// 不合格日時記録メソッド
        /// </summary>
        void WriteResultNgDate();

        /// <summary>
        /// 不合格日時削除メソッド
        /// </summary>
        void DeleteResultNgDate();

        /// <summary>
        /// 警告画面表示メソッド
        /// </summary>
        void ShowWarningForm();

        /// <summary>
        /// 警告画面非表示メソッド
        /// </summary>
        void HideWarningForm();

        /// <summary>
        /// 強制ウィンドウ表示
        /// </summary>
        /// <param name="args">起動引数</param>
        void ShowConfirmForm(string args);

        /// <summary>
        /// セキュリティ警告通知メソッド
        /// </summary>
        void NotifySecurityError();

        /// <summary>
        /// ランチャー起動メソッド
        /// </summary>
        /// <param name="launcherList">ウイルスセキュリティ診断イベントの場合に診断対象になるランチャーリスト</param>
        void KickLauncher(List<BzMPDicLauncher> launcherList);

        /// <summary>
        /// ランチャー起動(ウィンドウ非表示)メソッド
        /// </summary>
        /// <param name="launcherList">ウイルスセキュリティ診断イベントの場合に診断対象になるランチャーリスト</param>
        void KickLauncherNoWindow(List<BzMPDicLauncher> launcherList);

        /// <summary>
        /// セキュリティチェック実行中状態設定メソッド
        /// </summary>
        void LockSecurityCheck();

        /// <summary>
        /// セキュリティチェック非実行中状態設定メソッド
        /// </summary>
        void UnlockSecurityCheck();

        /// <summary>
        /// 異常系処理メッセージメソッド
        /// </summary>
        /// <param name="msg">表示メッセージ</param>
        void ShowErrorMessage(string msg);

        /// <summary>
        /// 稼働ウィンドウメソッド
        /// </summary>
        /// <param name="msg">表示メッセージ</param>
        void ShowProcessing(string msg);

        /// <summary>
        /// 稼働ウィンドウ非表示メソッド
        /// </summary>
        void HideProcessing();

        /// <summary>
        /// ユーザ活動状態取得メソッド
        /// </summary>
        /// <returns>活動状態</returns>
        bool IsActive();

        /// <summary>
        /// ユーザ環境変数取得メソッド
        /// </summary>
        List<string> getUserEnvironmentValue();

        /// <summary>
        /// 中断機能が有効かどうかを判断します。
        /// </summary>
        /// <returns>有効な場合、true。</returns>
        bool IsSuspend();

        /// <summary>
        /// 中断設定メソッド
        /// </summary>
        void SetEnableSuspend(bool enable);

        /// <summary>
        /// 指定フォルダスキャン対象外レジストリ取得
        /// </summary>
        /// <returns>指定フォルダスキャン対象外</returns>
        string[] GetProhibitApplicationScanFolder();

        /// <summary>
        /// 環境変数を含むパスを実際のパスに展開する
        /// </summary>
        string[] ExpandEnvironmentVariables(string[] pathList);

        #endregion
    }
}
