/*
 * Declares P/Invoke entry points into the native SpSecMailProduct.dll and the structures exchanged
 * with them. Each of the four functions takes a MailCheck by value as its settings input, fills a
 * CheckResult through its out parameter and returns an int. String fields are marshalled as BSTRs
 * and Boolean fields as 4-byte Win32 BOOLs, so field order and types must match the native layout
 * exactly. MailPolicy holds the same check flags plus server and password-save flags, but no call
 * declared here takes it.
 */
using System;
using System.Runtime.InteropServices;

namespace Melvato.BzProduct.Functional.SecurityCheck.MailSetting
{
    /// <summary>
    /// メールチェック用ネイティブDLL呼び出し
    /// </summary>
    class UseSpSecMailProduct
    {
        /// <summary>
        /// SetLastError lets the caller read the native error code with Marshal.GetLastWin32Error
        /// right after a call; the four declarations differ only in their entry point.
        /// </summary>
        [DllImport("SpSecMailProduct.dll", EntryPoint = "InitProcessOE", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int InitProcessOE(MailCheck mailChek, out CheckResult checkResult);

        [DllImport("SpSecMailProduct.dll", EntryPoint = "InitProcessWinMail", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int InitProcessWinMail(MailCheck mailChek, out CheckResult checkResult);

        [DllImport("SpSecMailProduct.dll", EntryPoint = "InitProcessWinLiveMail", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int InitProcessWinLiveMail(MailCheck mailChek, out CheckResult checkResult);

        [DllImport("SpSecMailProduct.dll", EntryPoint = "InitProcessOutlook", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int InitProcessOutlook(MailCheck mailChek, out CheckResult checkResult);
    }

    /// <summary>
    /// チェック結果構造体
    /// </summary>
    public struct CheckResult
    {
        /// <summary>
        /// CheckResult has no StructLayout attribute, but C# structs are sequential by default, so
        /// fields are marshalled in declaration order; adding, removing or reordering fields
        /// changes the layout the native code writes into.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public String pszMailVersion;
        /// <summary>
        /// Each Boolean is marshalled as a 4-byte BOOL, and any non-zero value written by native
        /// code reads back as true.
        /// </summary>
        public Boolean bInstalled;                          //製品インストール時はTRUE、未インストール場合はFALSE
        public Boolean bAccountSetting;                     //メールアカウントが登録済みの場合はTRUE、未登録の場合はFALSE
        [MarshalAs(UnmanagedType.BStr)]
        public String pszUserName;                          //製品のアクチベートユーザ名（空の場合はアクチベートなし）
        public Boolean bMailSettingPreview;                 //メールプレビューを表示しない場合はTRUE
        public Boolean bMailSettingSendHTML;                //HTMLメール送信を行わない場合はTRUE
        public Boolean bMailSettingReadHTML;                //受信したメールをHTMLで表示しない場合はTRUE
        public Boolean bMailSettingReplyToOriginal;         //受信したメールに返信、転送を行うときにHTMLにしない場合はTRUE
        public Boolean bMailSettingBlockExtContent;         //外部からのダウロードをブロックする場合はTRUE
        public Boolean bMailSettingMacroLevel;              //マクロの設定が制限なしではない場合はTRUE
        public Boolean bMailSettingObjectModelGuard;        //OMプロンプトが設定されている（推奨する設定で本値はfalse以外）場合はTRUE
        public Boolean bMailSettingAutoComplete;            //オートコンプリートを行わない場合はTRUE
        public Boolean bMailSettingReadSignedAsPlain;       //デジタル署名メールを平文として読み込む場合はFALSE
        [MarshalAs(UnmanagedType.BStr)]
        public String pszProductReleaseIds;                 //インストールされているMicrosoft Office又はOutlookのバージョン情報を<,>で区切って表現する
    }

    /// <summary>
    /// 設定値構造体
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct MailCheck
    {
        /// <summary>
        /// The nine flags follow the order of the matching settings in CheckResult; with sequential
        /// layout, the native side sees them by position, followed by the three BSTR release-id
        /// strings.
        /// </summary>
        public Boolean bEnablePreview;
        public Boolean bEnableSendHTML;
        public Boolean bEnableReadHTML;
        public Boolean bReplyToOriginalFormat;
        public Boolean bBlockExtContent;
        public Boolean bMacroLevel;
        public Boolean bObjectModelGuard;
        public Boolean bAutoComplete;
        public Boolean bReadSignedAsPlain;
        /// <summary>
        /// 製品のインストールバージョン(Office2016)
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public String pszProductReleaseIds2016;
        /// <summary>
        /// 製品のインストールバージョン(Office2019)
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public String pszProductReleaseIds2019;
        /// <summary>
        /// 製品のインストールバージョン(Office365)
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public String pszProductReleaseIds365;
    }

    /// <summary>
    /// 管理者推奨ポリシー設定値
    /// </summary>
    struct MailPolicy
    {
        /// <summary>
        /// 【メールプレビューウインドウの表示機能】を表示 ◇作業概要
        /// </summary>
        public Boolean bEnablePreview;                  //表示しない状態を推奨
        /// <summary>
        /// HTMLメール送信を行わない ◇作業概要
        /// </summary>
        public Boolean bEnableSendHTML;                 //表示しない状態を推奨
        /// <summary>
        /// 受信メールをHTMLで表示する ◇作業概要 
        /// </summary>
        public Boolean bEnableReadHTML;                 //表示しない状態を推奨
        /// <summary>
        /// HTMLメール送信を行わない ◇作業概要
        /// </summary>
        public Boolean bReplyToOriginalFormat;          //変更しない状態を推奨
        /// <summary>
        /// メールサーバのセット ◇作業概要
        /// </summary>
        public Boolean bServerSetting;
        /// <summary>
        /// パスワードの自動保存 ◇作業概要
        /// </summary>
        public Boolean bEnableServerConnectPassSave;
        /// <summary>
        /// 外部リンクの遮断 ◇作業概要
        /// </summary>
        public Boolean bBlockExtContent;                //チェックを入れる
        /// <summary>
        /// マクロの設定（通知付の解除） ◇作業概要
        /// </summary>
        public Boolean bMacroLevel;                     //初動対応しない状態を推奨
        /// <summary>
        /// Microsoft OutlookのOMプロンプト表示 ◇作業概要
        /// </summary>
        public Boolean bObjectModelGuard;
        /// <summary>
        /// オートコンプリートの制御機能 ◇作業概要
        /// </summary>
        public Boolean bAutoComplete;                   //チェックを外す
        /// <summary>
        /// 署名付き暗号化メッセージを開いたとき、平文として読み取るかを確認するダイアログの表示 ◇作業概要
        /// </summary>
        public Boolean bReadSignedAsPlain;

    }
}
