namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    ///
    /// <html>
    ///   <head>
    ///     <title>P.G共通クラス（PolicyKeyDefine）</title>
    ///     <meta name="version" content="1.0.0">
    ///     <meta name="date" content="2012/10/22">
    ///   </head>
    ///   <body>
    ///   </body>
    /// <html>
    /// </summary>
    public class PolicyKeyDefine
    {
        /************************************** app.settings 定数 *****************************************/
        #region パスワードチェック

        /// <summary>起動パスワード</summary>
        public const string PW_LOG_CheckLogonPassword = "SE_PW_LOG_CheckLogonPassword";
        /// <summary>起動パスワード（PC情報取得拡張版）</summary>
        public const string PW_LOG_CheckLogonPasswordNewMethod = "SE_PW_LOG_CheckLogonPasswordNewMethod";
        /// <summary>スクリーンセーバパスワード（EndpointAgent）</summary>
        public const string PW_SCR_CheckScreenSaverPassword = "SE_PW_SCR_CheckScreenSaverPassword";
        /// <summary>スクリーンセーバ制限時間</summary>
        public const string PW_SCR_Timeout = "SE_PW_SCR_Timeout";
        /// <summary>スクリーンセーバパスワード省略モード指定時の実行待機時間</summary>
        public const string PW_SCR_GracePeriodTimeOut = "SE_PW_SCR_GracePeriodTimeOut";

        /// <summary>スクリーンセーバ未設定時に割り当てるパスワード設定値</summary>
        public const string PW_SCR_StandbyPassword = "SE_PW_SCR_StandbyPassword";
        /// <summary>スクリーンセーバチェック処理 除外モデル名</summary>
        public const string PW_SCR_ExcModel = "SE_PW_SCR_ExcModel";

        /// <summary>BIOSパスワード（EndpointAgent）</summary>
        public const string PW_BIO_CheckBiosPassword = "SE_PW_BIO_CheckBiosPassword";
        /// <summary>BIOSパスワード設定（ノート型PC用）</summary>
        public const string PW_BIO_NotebookCheck = "SE_PW_BIO_NotebookCheck";
        /// <summary>BIOSパスワード設定（デスクトップ型PC用）</summary>
        public const string PW_BIO_DesktopCheck = "SE_PW_BIO_DesktopCheck";
        /// <summary>BIOSパスワード設定（タブレット型PC用）</summary>
        public const string PW_BIO_TabletCheck = "SE_PW_BIO_TabletCheck";
        /// <summary>BIOSパスワードチェック 除外モデル名</summary>
        public const string PW_BIO_BiosExcModel = "SE_PW_BIO_BiosExcModel";

        /// <summary>起動（パワーオン）パスワード</summary>
        public const string PW_BIO_PowerOnPasswordCheck = "SE_PW_BIO_PowerOnPasswordCheck";

        /// <summary>HDDパスワード（EndpointAgent）</summary>
        public const string PW_HDD_CheckHDDPassword = "SE_PW_HDD_CheckHDDPassword";
        /// <summary>HDDパスワード設定チェック（ノート型PC用）</summary>
        public const string PW_HDD_NotebookCheck = "SE_PW_HDD_NotebookCheck";
        /// <summary>HDDパスワード設定チェック（デスクトップ型PC用）</summary>
        public const string PW_HDD_DesktopCheck = "SE_PW_HDD_DesktopCheck";
        /// <summary>HDDパスワード設定チェック（タブレット型PC用）</summary>
        public const string PW_HDD_TabletCheck = "SE_PW_HDD_TabletCheck";
        /// <summary>HDDパスワード設定チェック 除外モデル名</summary>
        public const string PW_HDD_BiosExcModel = "SE_PW_HDD_BiosExcModel";

        #endregion

        #region OSチェック

        /// <summary>OS情報確認</summary>
        public const string OS_OSI_CheckOSInfo = "SE_OS_OSI_CheckOSInfo";
        /// <summary>Windows10 BuildNo確認</summary>
        public const string OS_OSI_Win10BuildNoCheck = "SE_OS_OSI_Win10BuildNoCheck";
        /// <summary>Microsoft社の製品・バージョンの提供状況を警告する</summary>
        public const string OS_OSI_SupportLimitWarning = "SE_OS_OSI_SupportLimitWarning";
        /// <summary>Windows7延長サポートの確認</summary>
        public const string OS_OSI_Win7ESUCheck = "SE_OS_OSI_Win7ESUCheck";

        /// <summary>WSUSチェック</summary>
        public const string OS_WSU_CheckWsus = "SE_OS_WSU_CheckWsus";
        /// <summary>ウインドウズ・ソフトウェア・アップデート・チェック方法</summary>
        public const string OS_WSU_WsusCheckMode = "SE_OS_WSU_WsusCheckMode";
        /// <summary>更新プログラム確認日数制限</summary>
        public const string OS_WSU_UpdateDate = "SE_OS_WSU_UpdateDate";
        /// <summary>更新プログラムダウンロード日数制限</summary>
        public const string OS_WSU_DownloadDate = "SE_OS_WSU_DownloadDate";
        /// <summary>WSUS有効化自動切替</summary>
        public const string OS_WSU_EnableAutoChange = "SE_OS_WSU_EnableAutoChange";
        /// <summary>WSUS成功日数制限</summary>
        public const string OS_WSU_UpdateDateSuccessLimit = "SE_OS_WSU_UpdateDateSuccessLimit";
        /// <summary>WSUSセットアップチェック</summary>
        public const string OS_WSU_CheckWuServerSetting = "SE_OS_WSU_CheckWuServerSetting";
        /// <summary>WSUSコード管理</summary>
        public const string OS_WSU_WsusIdsKnowledge = "SE_OS_WSU_WsusIdsKnowledge";
        /// <summary>WSUS適用除外ナレッジ</summary>
        public const string OS_WSU_WsusExcKnowledge = "SE_OS_WSU_WsusExcKnowledge";
        /// <summary>WSUS適用除外二次列挙値</summary>
        public const string OS_WSU_WsusExcCategory = "SE_OS_WSU_WsusExcCategory";
        /// <summary> 優先度フラグを重要にする方針</summary>
        public const string OS_WSU_PriorizePolicy = "SE_OS_WSU_PriorizePolicy";
        /// <summary> WSUS推奨更新のナレッジを「重要な更新」として扱う </summary>
        public const string OS_WSU_RecommendToImportant = "SE_OS_WSU_RecommendToImportant";
        /// <summary> WSUS無償提供分Officeナレッジを「見送り」から「未適用」扱いにする </summary>
        public const string OS_WSU_InvisibleToNoApply = "SE_OS_WSU_InvisibleToNoApply";
        /// <summary>WSUSNoDataChangeログを出力</summary>
        public const string OS_WSU_LogNoDataChangeWsus = "SE_OS_WSU_LogNoDataChangeWsus";

        /// <summary>OS対策チェック</summary>
        public const string OS_OSS_CheckGuestAccount = "SE_OS_OSS_CheckGuestAccount";
        /// <summary>ファイルやフォルダの共有機能チェック</summary>
        public const string OS_OSS_CheckShareFolder = "SE_OS_OSS_CheckShareFolder";
        /// <summary>Windows Vistaのログオン画面起動時の動画、音楽再生</summary>
        public const string OS_OSS_WelcomeScreen = "SE_OS_OSS_WelcomeScreen";

        #endregion


        #region アンチウイルスチェック

        /// <summary>アンチウイルス有無チェック</summary>
        public const string AV_ANT_CheckAntiVirus = "SE_AV_ANT_CheckAntiVirus";
        /// <summary>Windows セキュリティセンタ 使用可能なウイルススキャナ限定</summary>
        public const string AV_ANT_EnableOnlySecurityCenter = "SE_AV_ANT_EnableOnlySecurityCenter";

        /// <summary>ウイルスパターンチェック有無</summary>
        public const string AV_ANT_VirusPattern = "SE_AV_ANT_VirusPattern";
        /// <summary>ウイルスパターン確認日数制限</summary>
        public const string AV_ANT_VirusPatternLimit = "SE_AV_ANT_VirusPatternLimit";

        /// <summary>リアルタイムスキャン有無</summary>
        public const string AV_ANT_RealTime = "SE_AV_ANT_RealTime";
        /// <summary>スキャン確認日数制限</summary>
        public const string AV_ANT_LastScan = "SE_AV_ANT_LastScan";
        /// <summary>スキャン対象</summary>
        public const string AV_ANT_ScanObject = "SE_AV_ANT_ScanObject";
        /// <summary>スキャン確認日数経過警告</summary>
        public const string AV_ANT_LastScanLimit = "SE_AV_ANT_LastScanLimit";
        /// <summary>使用可能なウイルススキャナ限定</summary>
        public const string AV_ANT_EnableLastSecurityCenter = "SE_AV_ANT_EnableLastSecurityCenter";
        /// <summary>PC利用者によるスキャンの実施を許可</summary>
        public const string AV_ANT_AllowManualScan = "SE_AV_ANT_AllowManualScan";
        /// <summary>最新のウイルスパターンと比較したパーセント</summary>
        public const string AV_ANT_ComparedPercentage = "SE_AV_ANT_ComparedPercentage";
        /// <summary>スキャン確認日数制限日付以前の警告</summary>
        public const string AV_ANT_LastScanLimitWarning = "SE_AV_ANT_LastScanLimitWarning";
        /// <summary>アンチウイルスソフトの結果をログに記録</summary>
        public const string AV_ANT_LogScan = "SE_AV_ANT_LogScan";

        #endregion


        #region ソフトウェアチェック

        /// <summary>Adobe Flash Player</summary>
        public const string SW_ADF_AdobeFlashPlayer = "SE_SW_ADF_AdobeFlashPlayer";

        /// <summary>Adobe Reader</summary>
        public const string SW_ADR_AdobeReader = "SE_SW_ADR_AdobeReader";

        /// <summary>Java Runtime Plugin</summary>
        public const string SW_JAV_JavaRuntimePlugin = "SE_SW_JAV_JavaRuntimePlugin";

        /// <summary>必須アプリケーション起動チェックポリシー</summary>
        public const string SW_REQ_RequiredApplication = "SE_SW_REQ_RequiredApplication";

        /// <summary>1週間以内に実施：曜日If文で利用</summary>
        public const string SW_REQ_ScanWeek = "SE_SW_REQ_ScanWeek";

        /// <summary>必須アプリケーション一覧</summary>
        public const string SW_REQ_RequiredApplicationList = "SE_SW_REQ_RequiredApplicationList";

        /// <summary>禁止アプリケーション起動チェックポリシー</summary>
        public const string SW_PRO_ProhibitApplication = "SE_SW_PRO_ProhibitApplication";

        /// <summary>1週間以内に実施：曜日If文で利用</summary>
        public const string SW_PRO_ScanWeek = "SE_SW_PRO_ScanWeek";

        /// <summary>スリープタイム</summary>
        public const string SW_PRO_SleepTime = "SE_SW_PRO_SleepTime";

        /// <summary>禁止アプリケーション一覧</summary>
        public const string SW_PRO_ProhibitApplicationList = "SE_SW_PRO_ProhibitApplicationList";

        /// <summary>禁止アプリケーション定義のスキャン対象フォルダ</summary>
        public const string SW_PRO_ScanFolder = "SE_SW_PRO_ScanFolder";

        /// <summary>Google Desktop</summary>
        public const string SW_GOD_GoogleDesktop = "SE_SW_GOD_GoogleDesktop";

        /// <summary>AdobeAcrobat</summary>
        public const string SW_ADA_AdobeAcrobat = "SE_SW_ADA_AdobeAcrobat";

        /// <summary>RaelPlayer</summary>
        public const string SW_REP_RaelPlayer = "SE_SW_REP_RaelPlayer";

        /// <summary>Becky (メールチェック)</summary>
        public const string SW_BEC_Becky = "SE_SW_BEC_Becky";

        /// <summary>FireFox (ブラウザチェック)</summary>
        public const string SW_FFX_Firefox = "SE_SW_FFX_Firefox";

        /// <summary>ThurnderBird (メールチェック)</summary>
        public const string SW_TDB_Thunderbird = "SE_SW_TDB_Thunderbird";

        /// <summary>OfficeXP (将来対応)</summary>
        public const string SW_OXP_OfficeXP = "SE_SW_OXP_OfficeXP";

        /// <summary>FOMC(昇格EXE使用)</summary>
        public const string SW_FOM_FOMC = "SE_SW_FOM_FOMC";

        /// <summary>Adobe Flash Player 最新 Majorバージョン禁止</summary>
        public const string SW_ADF_AdobeFlashPlayerMajorVersionCheck = "SE_SW_ADF_AdobeFlashPlayerMajorVersionCheck";

        /// <summary>Adobe Reader 最新 Majorバージョン禁止</summary>
        public const string SW_ADR_AdobeReaderMajorVersionCheck = "SE_SW_ADR_AdobeReaderMajorVersionCheck";

        /// <summary>Java Runtime Plugin 最新 Majorバージョン禁止</summary>
        public const string SW_JAV_JavaRuntimePluginMajorVersionCheck = "SE_SW_JAV_JavaRuntimePluginMajorVersionCheck";

        /// <summary>AdobeReader 最新 Majorバージョン禁止</summary>
        public const string SW_ADA_AdobeAcrobatMajorVersionCheck = "SE_SW_ADA_AdobeAcrobatMajorVersionCheck";

        /// <summary>RaelPlayerPlayer 最新 Majorバージョン禁止</summary>
        public const string SW_REP_RaelPlayerMajorVersionCheck = "SE_SW_REP_RaelPlayerMajorVersionCheck";

        /// <summary>Becky 最新 Majorバージョン禁止</summary>
        public const string SW_BEC_BeckyMajorVersionCheck = "SE_SW_BEC_BeckyMajorVersionCheck";

        /// <summary>FireFox 最新 Majorバージョン禁止</summary>
        public const string SW_FFX_FirefoxMajorVersionCheck = "SE_SW_FFX_FirefoxMajorVersionCheck";

        /// <summary>Thurnderbird 最新 Majorバージョン禁止</summary>
        public const string SW_TDB_ThunderbirdMajorVersionCheck = "SE_SW_TDB_ThunderbirdMajorVersionCheck";

        /// <summary>FOMC 最新 Majorバージョン禁止</summary>
        public const string SE_SW_FOM_FOMCMajorVersionCheck = "SE_SW_FOM_FOMCMajorVersionCheck";

        /// <summary>
        /// ブラウザメジャーバージョンチェック【Internet Explorer】
        /// </summary>
        public const string SE_SW_WEB_IE_IEInfoMajorVersionCheck = "SE_SW_WEB_IE_IEInfoMajorVersionCheck";

        /// <summary>
        /// ブラウザメジャーバージョンチェック【Firefox】
        /// </summary>
        public const string SE_SW_WEB_FF_FirefoxInfoMajorVersionCheck = "SE_SW_WEB_FF_FirefoxInfoMajorVersionCheck";

        /// <summary>
        /// ブラウザメジャーバージョンチェック【Google Chrome】
        /// </summary>
        public const string SE_SW_WEB_GC_GoogleChromeInfoMajorVersionCheck = "SE_SW_WEB_GC_GoogleChromeInfoMajorVersionCheck";

        #endregion

        #region メールソフトチェック

        /// <summary>メールソフトチェック方針</summary>
        public const string SW_MAI_Mail = "SE_SW_MAI_Mail";

        /// <summary>プレビュー機能を使用する</summary>
        public const string SW_MAI_EnablePreview = "SE_SW_MAI_EnablePreview";

        /// <summary>HTMLを使用して送信する</summary>
        public const string SW_MAI_EnableSendHTML = "SE_SW_MAI_EnableSendHTML";

        /// <summary>HTMLメールを開いて読む</summary>
        public const string SW_MAI_EnableReadHTML = "SE_SW_MAI_EnableReadHTML";

        /// <summary>返信時に、元のメールの内容を含めるかどうか</summary>
        public const string SW_MAI_ReplyToOriginalFormat = "SE_SW_MAI_ReplyToOriginalFormat";

        /// <summary>SMTP/POP3/IMAPサーバの正規化チェック</summary>
        public const string SW_MAI_ServerSetting = "SE_SW_MAI_ServerSetting";

        /// <summary>サーバ接続時のパスワード保存を許可する</summary>
        public const string SW_MAI_EnableServerConnectPassSave = "SE_SW_MAI_EnableServerConnectPassSave";

        /// <summary>Outlookのバージョン</summary>
        public const string SW_MAI_OEVersion = "SE_SW_MAI_OEVersion";
        /// <summary>Outlookのサポート切れ判断基準日</summary>
        public const string SW_MAI_OESupportLimitDate = "SE_SW_MAI_OESupportLimitDate";

        /// <summary>Windowsメールのバージョン</summary>
        public const string SW_MAI_WMVersion = "SE_SW_MAI_WMVersion";
        /// <summary>Windowsメールのサポート切れ判断基準日</summary>
        public const string SW_MAI_WMSupportLimitDate = "SE_SW_MAI_WMSupportLimitDate";

        /// <summary>Windowsライブメールのバージョン</summary>
        public const string SW_MAI_WLMVersion = "SE_SW_MAI_WLMVersion";
        /// <summary>Windowsライブメールのサポート切れ判断基準日</summary>
        public const string SW_MAI_WLMSupportLimitDate = "SE_SW_MAI_WLMSupportLimitDate";

        /// <summary>Thunderbird許可 最小バージョン</summary>
        public const string SW_MAI_ThunderbirdVersionMin = "SE_SW_MAI_ThunderbirdVersionMin";

        /// <summary>Thunderbird許可 最大バージョン</summary>
        public const string SW_MAI_ThunderbirdVersionMax = "SE_SW_MAI_ThunderbirdVersionMax";

        /// <summary>Thunderbirdのサポート切れ判断基準日</summary>
        public const string SW_MAI_ThunderbirdSupportLimitDate = "SE_SW_MAI_ThunderbirdSupportLimitDate ";

        /// <summary>受信サーバ名</summary>
        public const string SW_MAI_ReceiveServerName = "SE_SW_MAI_ReceiveServerName";

        /// <summary>受信ポート番号</summary>
        public const string SW_MAI_ReceiveServerPort = "SE_SW_MAI_ReceiveServerPort";

        /// <summary>受信プロトコル</summary>
        public const string SW_MAI_ReceiveServerType = "SE_SW_MAI_ReceiveServerType";

        /// <summary>送信サーバ名</summary>
        public const string SW_MAI_SendServerName = "SE_SW_MAI_SendServerName";

        /// <summary>送信ポート番号</summary>
        public const string SW_MAI_SendServerPort = "SE_SW_MAI_SendServerPort";

        /// <summary>規定のメールソフトと別のメールソフトのサーバ設定を禁止する</summary>
        public const string SW_MAI_ProhibitAnotherServer = "SE_SW_MAI_ProhibitAnotherServer";

        /// <summary>添付ファイルの表示をブロックする</summary>
        public const string SE_SW_MAI_BlockExtContent = "SE_SW_MAI_BlockExtContent";

        /// <summary>マクロを含んでいて、すべてを無効化する場合にエラー表示する Outlook</summary>
        public const string SE_SW_MAI_MacroLevel = "SE_SW_MAI_MacroLevel";

        /// <summary>コード形式のメール送入出のしきい値 Outlook</summary>
        public const string SE_SW_MAI_ObjectModelGuard = "SE_SW_MAI_ObjectModelGuard";

        /// <summary>アクセス履歴を保存しない Outlook</summary>
        public const string SE_SW_MAI_OutlookAutoCompleteSaveState = "SE_SW_MAI_OutlookAutoCompleteSaveState";

        /// <summary>デジタル署名一覧を読む Outlook</summary>
        public const string SE_SW_MAI_OutlookReadSignAsPlain = "SE_SW_MAI_OutlookReadSignAsPlain";

        /// <summary>標準のメールソフトのみ確認する</summary>
        public const string SE_SW_MAI_CheckOnlyDefaultMail = "SE_SW_MAI_CheckOnlyDefaultMail";

        #endregion

        #region ブラウザチェック


        #region IE

        /// <summary>Internet Explorerチェック方針</summary>
        public const string SW_WEB_IE_Check = "SE_SW_WEB_IE_Check";

        /// <summary>最新バージョンを使用する Internet Explorer</summary>
        public const string SW_WEB_IE_CheckNewestVersion = "SE_SW_WEB_IE_CheckNewestVersion";

        /// <summary>入力中の項目に対応する入力履歴が表示される機能 Internet Explorer</summary>
        public const string SW_WEB_IE_AutoComplete = "SE_SW_WEB_IE_AutoComplete";

        /// <summary>プロキシサーバに中継する Internet Explorer</summary>
        public const string SW_WEB_IE_CheckProxy = "SE_SW_WEB_IE_CheckProxy";

        /// <summary>HTTP 1.1を使用する Internet Explorer</summary>
        public const string SW_WEB_IE_EnableHTTP1_1 = "SE_SW_WEB_IE_EnableHTTP1_1";

        /// <summary>HTTP 2を使用する Internet Explorer</summary>
        public const string SW_WEB_IE_EnableHTTP2 = "SE_SW_WEB_IE_EnableHTTP2";

        /// <summary>SPDY 3.0を使用する Internet Explorer</summary>
        public const string SW_WEB_IE_EnableSPDY3_0 = "SE_SW_WEB_IE_EnableSPDY3_0";

        /// <summary>プロトコルはHTTP/1.1を使用し、SPDYを有効にする Internet Explorer</summary>
        public const string SW_WEB_IE_ProxyHttp1_1 = "SE_SW_WEB_IE_ProxyHttp1_1";

        /// <summary>アドレス バーに入力した検索キーワードを，アドレスとみなして検索する Internet Explorer</summary>
        public const string SW_WEB_IE_AutoSearch = "SE_SW_WEB_IE_AutoSearch";

        /// <summary>DOM Storage を有効にする Internet Explorer</summary>
        public const string SW_WEB_IE_DOMStorage = "SE_SW_WEB_IE_DOMStorage";

        /// <summary>インターネット一時ファイルの削除 Internet Explorer</summary>
        public const string SW_WEB_IE_ClearTemporaryFolder = "SE_SW_WEB_IE_ClearTemporaryFolder";

        /// <summary>要求が POST 要求で，フォームへの再要求が必要な場合に，この警告を表示する Internet Explorer</summary>
        public const string SW_WEB_IE_WarnOnPostRedirect = "SE_SW_WEB_IE_WarnOnPostRedirect";

        /// <summary>Do Not Trackの機能を使用する Internet Explorer</summary>
        public const string SW_WEB_IE_DoNotTrack = "SE_SW_WEB_IE_DoNotTrack";

        /// <summary>フィッシング詐欺の検査 Internet Explorer</summary>
        public const string SW_WEB_IE_PhishingFilter = "SE_SW_WEB_IE_PhishingFilter";

        /// <summary>SmartScreen フィルターの検査 Internet Explorer</summary>
        public const string SW_WEB_IE_SmartScreenFilter = "SE_SW_WEB_IE_SmartScreenFilter";

        /// <summary>SSL 2.0 を使用する Internet Explorer</summary>
        public const string SW_WEB_IE_UseSSL2 = "SE_SW_WEB_IE_UseSSL2";

        /// <summary>SSL 3.0 を使用する Internet Explorer</summary>
        public const string SW_WEB_IE_UseSSL3 = "SE_SW_WEB_IE_UseSSL3";

        /// <summary>TLS 1.0 を使用する Internet Explorer</summary>
        public const string SW_WEB_IE_UseTLS1 = "SE_SW_WEB_IE_UseTLS1";

        /// <summary>TLS 1.1 を使用する Internet Explorer</summary>
        public const string SW_WEB_IE_UseTLS1_1 = "SE_SW_WEB_IE_UseTLS1_1";

        /// <summary>TLS 1.2 を使用する Internet Explorer</summary>
        public const string SW_WEB_IE_UseTLS1_2 = "SE_SW_WEB_IE_UseTLS1_2";

        /// <summary>アドオン マネージャがチェック Internet Explorer</summary>
        public const string SW_WEB_IE_MemoryProtect = "SE_SW_WEB_IE_MemoryProtect";

        /// <summary>サーバー証明書・発行者証明書の取り消しを確認する Internet Explorer</summary>
        public const string SW_WEB_IE_CertificateRevocation = "SE_SW_WEB_IE_CertificateRevocation";

        /// <summary>発行元が確認できないダウンロードアクティブ コンテンツの実行許可 Internet Explorer</summary>
        public const string SW_WEB_IE_CheckExeSignatures = "SE_SW_WEB_IE_CheckExeSignatures";

        /// <summary>信頼されたソースからのみファイルをダウンロードする Internet Explorer</summary>
        public const string SW_WEB_IE_XMLHTTP = "SE_SW_WEB_IE_XMLHTTP";

        /// <summary>CD からのマテリアル使用を可能にする Internet Explorer</summary>
        public const string SW_WEB_IE_LocalCDUnlock = "SE_SW_WEB_IE_LocalCDUnlock";

        /// <summary>ローカル ファイルへのアクセス実行を許可する Internet Explorer</summary>
        public const string SW_WEB_IE_LocalFileUnlock = "SE_SW_WEB_IE_LocalFileUnlock";

        /// <summary>非 HTML ファイルにも暗号化 SSL ページ キャッシュを適用する Internet Explorer</summary>
        public const string SW_WEB_IE_DisableCachingOfSSLPages = "SE_SW_WEB_IE_DisableCachingOfSSLPages";

        /// <summary>署名されていないアクティブ ソフトウェア コンポーネントのダウンロードとインストールを許可する Internet Explorer</summary>
        public const string SW_WEB_IE_RunInvalidSignatures = "SE_SW_WEB_IE_RunInvalidSignatures";

        /// <summary>不正なサーバー証明書受信時に警告する Internet Explorer</summary>
        public const string SW_WEB_IE_WarnonBadCertRecving = "SE_SW_WEB_IE_WarnonBadCertRecving";

        /// <summary>統合 Windows 認証に対するユーザー認証を有効にする Internet Explorer</summary>
        public const string SW_WEB_IE_EnableNegotiate = "SE_SW_WEB_IE_EnableNegotiate";

        /// <summary>POST 送信データが転送される際に警告する Internet Explorer</summary>
        public const string SW_WEB_IE_ConfirmCertificationCancel = "SE_SW_WEB_IE_ConfirmCertificationCancel";

        /// <summary>ゾーン間の移動に対して警告する Internet Explorer</summary>
        public const string SW_WEB_IE_WarnonZoneCrossing = "SE_SW_WEB_IE_WarnonZoneCrossing";

        /// <summary>混在コンテンツの表示を無効化する Internet Explorer</summary>
        public const string SW_WEB_IE_MixedContentBlockImages = "SE_SW_WEB_IE_MixedContentBlockImages";

        /// <summary>アクセス履歴を保存しない Internet Explorer</summary>
        public const string SW_WEB_IE_AutoCompleteSaveState = "SE_SW_WEB_IE_AutoCompleteSaveState";

        /// <summary>認証を保存できない Internet Explorer</summary>
        public const string SW_WEB_IE_WebAuthSaveState = "SE_SW_WEB_IE_WebAuthSaveState";
        #endregion
        #region FF

        /// <summary>Firefoxチェック方針</summary>
        public const string SW_WEB_FF_Check = "SE_SW_WEB_FF_Check";

        /// <summary>パスワードの保存 Firefox</summary>
        public const string SW_WEB_FF_SavePassword = "SE_SW_WEB_FF_SavePassword";

        /// <summary>SSL 3.0 を使用する Firefox</summary>
        public const string SW_WEB_FF_UseSSL3 = "SE_SW_WEB_FF_UseSSL3";

        /// <summary>TLS（SSL） を使用する Firefox</summary>
        public const string SW_WEB_FF_UseTLS = "SE_SW_WEB_FF_UseTLS";

        /// <summary>ユーザー自身でのアクセス時に、管理者認証する Firefox</summary>
        public const string SW_WEB_FF_PersonalCert = "SE_SW_WEB_FF_PersonalCert";

        /// <summary>Firefox ブラウザからプロキシサーバへのアクセスを許可するかどうか Firefox</summary>
        public const string SW_WEB_FF_CheckProxy = "SE_SW_WEB_FF_CheckProxy";

        /// <summary>パスワードを保存するかどうか Firefox</summary>
        public const string SW_WEB_FF_SavePasswordState = "SE_SW_WEB_FF_SavePasswordState";

        #endregion
        #region MicrosoftEdge
        /// <summary>Internet Edgeチェック方針</summary>
        public const string SW_WEB_ME_Check = "SE_SW_WEB_ME_Check";

        /// <summary>
        /// ブラウザメジャーバージョンチェック【MicrosoftEdge】
        /// </summary>
        public const string SW_WEB_ME_EdgeInfoMajorVersionCheck = "SE_SW_WEB_ME_MicrosoftEdgeInfoMajorVersionCheck";

        /// <summary>FlashPlayerを許可する MicrosoftEdge</summary>
        public const string SW_WEB_ME_UseFlashPlayer = "SE_SW_WEB_ME_UseFlashPlayer";

        /// <summary> password saving MicrosoftEdge</summary>
        public const string SW_WEB_ME_SavePassword = "SE_SW_WEB_ME_SavePassword";

        /// <summary>SomehowSavingTypeForm MicrosoftEdge</summary>
        public const string SW_WEB_ME_SaveFormInput = "SE_SW_WEB_ME_SaveFormInput";

        /// <summary>閲覧トラッキングのレポートを送信する MicrosoftEdge</summary>
        public const string SW_WEB_ME_SendTrackingDeniedReports = "SE_SW_WEB_ME_SendTrackingDeniedReports";

        /// <summary>SmartScreenフィルターを有効にする MicrosoftEdge</summary>
        public const string SW_WEB_ME_ProtectBySmartScreen = "SE_SW_WEB_ME_ProtectBySmartScreen";
        #endregion

        #region ChromiumEdge
        /// <summary>ChromiumEdgeチェック方針</summary>
        public const string SW_WEB_CE_Check = "SE_SW_WEB_CE_Check";

        /// <summary>ブラウザメジャーバージョンチェック【MicrosoftEdge】</summary>
        public const string SW_WEB_CE_MicrosoftEdgeInfoDic = "SE_SW_WEB_CE_MicrosoftEdgeInfoDic";

        /// <summary>ブラウザメジャーバージョンチェック【MicrosoftEdge】</summary>
        public const string SW_WEB_CE_EdgeInfoMajorVersionCheck = "SE_SW_WEB_CE_MicrosoftEdgeInfoMajorVersionCheck";

        /// <summary>Microsoft アカウント情報を他のデバイスと同期する</summary>
        public const string SW_WEB_CE_Sync = "SE_SW_WEB_CE_Sync";

        /// <summary> パスワードを保存できない ChromiumEdge</summary>
        public const string SW_WEB_CE_PasswordManager = "SE_SW_WEB_CE_PasswordManager";

        /// <summary>閲覧トラッキングを禁止する ChromiumEdge</summary>
        public const string SW_WEB_CE_TrackingPrevention = "SE_SW_WEB_CE_TrackingPrevention";

        /// <summary>「Do Not Track」リクエストを送信する ChromiumEdge</summary>
        public const string SW_WEB_CE_ConfigureDoNotTrack = "SE_SW_WEB_CE_ConfigureDoNotTrack";

        /// <summary>SmartScreenフィルターを使用して、悪意のあるサイト、ダウンロードからPCを保護する ChromiumEdge</summary>
        public const string SW_WEB_CE_SmartScreenEnabled = "SE_SW_WEB_CE_SmartScreenEnabled";

        /// <summary>望ましくない可能性のあるアプリケーションから保護する ChromiumEdge</summary>
        public const string SW_WEB_CE_SmartScreenPuaEnabled = "SE_SW_WEB_CE_SmartScreenPuaEnabled";

        #endregion

        #region GoogleChrome
        /// <summary>GoogleChromeチェック方針</summary>
        public const string SW_WEB_GC_Check = "SE_SW_WEB_GC_Check";

        /// <summary>ブラウザメジャーバージョンチェック【Google Chrome】</summary>
        public const string SW_WEB_GC_ChromeInfoDic = "SE_SW_WEB_GC_ChromeInfoDic";

        /// <summary>ブラウザメジャーバージョンチェック【Google Chrome】</summary>
        public const string SW_WEB_GC_ChromeInfoMajorVersionCheck = "SE_SW_WEB_GC_ChromeInfoMajorVersionCheck";

        /// <summary>Google アカウント情報を他のデバイスと同期する</summary>
        public const string SW_WEB_GC_Sync = "SE_SW_WEB_GC_Sync";

        /// <summary> パスワードを保存できない GoogleChrome </summary>
        public const string SW_WEB_GC_SavePassword = "SE_SW_WEB_GC_SavePassword";

        /// <summary>望ましくない可能性のあるアプリケーションから保護する GoogleChrome</summary>
        public const string SW_WEB_GC_SafeBrowsing = "SE_SW_WEB_GC_SafeBrowsing";

        /// <summary>閲覧トラッキングを禁止する GoogleChrome</summary>
        public const string SW_WEB_GC_TrackingDenial = "SE_SW_WEB_GC_TrackingDenial";
        #endregion

        #region Web共通

        /// <summary>プロキシ設定の種類</summary>
        public const string SW_WEB_ProxyType = "SE_SW_WEB_ProxyType";

        /// <summary>ウェブプロキシのアドレス</summary>
        public const string SW_WEB_ProxyHttpAddress = "SE_SW_WEB_ProxyHttpAddress";

        /// <summary>ウェブプロキシのポート番号</summary>
        public const string SW_WEB_ProxyHttpPort = "SE_SW_WEB_ProxyHttpPort";

        /// <summary>SSLプロキシのアドレス</summary>
        public const string SW_WEB_ProxySecureAddress = "SE_SW_WEB_ProxySecureAddress";

        /// <summary>SSLプロキシのポート番号</summary>
        public const string SW_WEB_ProxySecurePort = "SE_SW_WEB_ProxySecurePort";

        /// <summary>FTPプロキシのアドレス</summary>
        public const string SW_WEB_ProxyFtpAddress = "SE_SW_WEB_ProxyFtpAddress";

        /// <summary>FTPプロキシのポート番号</summary>
        public const string SW_WEB_ProxyFtpPort = "SE_SW_WEB_ProxyFtpPort";

        /// <summary>SOCKSホストのアドレス</summary>
        public const string SW_WEB_ProxySocksAddress = "SE_SW_WEB_ProxySocksAddress";

        /// <summary>SOCKSホストのポート番号</summary>
        public const string SW_WEB_ProxySocksPort = "SE_SW_WEB_ProxySocksPort";

        /// <summary>全てのプロトコルで同じプロキシサーバーを使用する</summary>
        public const string SW_WEB_ProxyShareHttp = "SE_SW_WEB_ProxyShareHttp";

        /// <summary>スクリプトアドレス</summary>
        public const string SW_WEB_ProxyAutoConfigURL = "SE_SW_WEB_ProxyAutoConfigURL";

        #endregion

        #endregion

        #region 暗号化チェック

        /// <summary>ファイルの暗号化チェック</summary>
        public const string SE_EN_ENC_Encryption = "SE_EN_ENC_Encryption";

        /// <summary>ファイルの暗号化(ノート機のみを確認対象にする)</summary>
        public const string SE_EN_ENC_NotebookCheck = "SE_EN_ENC_NotebookCheck";

        /// <summary>ファイルの暗号化(デスクトップ機のみを確認対象にする)</summary>
        public const string SE_EN_ENC_DesktopCheck = "SE_EN_ENC_DesktopCheck";

        /// <summary>富士通製ハードディスクの暗号化</summary>
        public const string SE_EN_ENC_FujitsuHardDiskCheck = "SE_EN_ENC_FujitsuHardDiskCheck";

        /// <summary>富士通製ハードディスク型番一覧</summary>
        public const string SE_EN_ENC_HddModelList = "SE_EN_ENC_HddModelList";

        /// <summary>富士通製ハードディスク型番の除外一覧</summary>
        public const string SE_EN_ENC_ExcHddModelList = "SE_EN_ENC_ExcHddModelList";

        /// <summary>診断手順一覧</summary>
        public const string SE_EN_ENC_DiagnosisList = "SE_EN_ENC_DiagnosisList";

        #endregion

        #region 共通項目

        /// <summary>セキュリティ診断確認日数制限日付</summary>
        public const string CM_SEC_SecurityCheckDate = "SE_CM_SEC_SecurityCheckDate";

        /// <summary>セキュリティ診断確認日数制限</summary>
        public const string CM_SEC_SecurityCheckDateLimit = "SE_CM_SEC_SecurityCheckDateLimit";

        /// <summary>診断結果を下段で警告文として表示する</summary>
        public const string CM_SEC_WarningByBalloon = "SE_CM_SEC_WarningByBalloon";

        /// <summary>URLを表示する</summary>
        public const string CM_SEC_ShowURL = "SE_CM_SEC_ShowURL";

        /// <summary>URLのタイトル</summary>
        public const string CM_SEC_ShowURLTitle = "SE_CM_SEC_ShowURLTitle";

        /// <summary>URLの文言</summary>
        public const string CM_SEC_ShowURLString = "SE_CM_SEC_ShowURLString";

        #endregion

        /************************************** MetaPolicyファイル定数 *****************************************/
        #region MetaPolicy

        /// <summary>
        /// <para>MetaPolicyファイルの説明</para>
        /// <para>MetaPolicyファイルに定義する項目について定義しています</para>
        /// </summary>

        /// <summary>OS情報確認 (Bz)BE_MP-SV196</summary>
        public const string MP_security_CheckOSInfo = "MP_security_CheckOSInfo";

        /// <summary>アンチウイルスチェック (Bz)BE_MP-SV178</summary>
        public const string MP_security_CheckAntiVirus = "MP_security_CheckAntiVirus";

        /// <summary>Adobe Flash Player (Bz)BE_MP-SV259</summary>
        public const string MP_security_CheckAdobeFlashPlayer = "MP_security_CheckAdobeFlashPlayer";

        /// <summary>Adobe Reader (Bz)BE_MP-SV198</summary>
        public const string MP_security_CheckAdobeReader = "MP_security_CheckAdobeReader";

        /// <summary>必須アプリケーション起動チェック(Bz)BE_MP-SV261</summary>
        public const string MP_security_CheckRequiredApplication = "MP_security_CheckRequiredApplication";

        /// <summary>ロックレベル (Bz)BE_MP-SV166</summary>
        public const string MP_security_lock_level = "MP.security.lock.level";

        /// <summary>ルート化・脱獄のチェック</summary>
        public const string MP_security_CheckRoot = "MP_security_CheckRoot";

        #endregion




        #region MetaPolicy (iOS / macOS)

        /// <summary>
        /// <para>MetaPolicyファイルの説明</para>
        /// <para>MetaPolicyファイルに定義する項目について定義しています</para>
        /// </summary>

        /// <summary>必須アプリケーション起動チェック iOS用 constant定数定義</summary>
        public const string iOS_security_CheckRequiredApplication = "iOS_security_CheckRequiredApplication";

        /// <summary>禁止アプリケーション起動チェック iOS用 constant定数定義</summary>
        public const string iOS_security_CheckProhibitApplication = "iOS_security_CheckProhibitApplication";

        /// <summary>必須アプリケーション起動チェック iOS用 constant定数定義</summary>
        public const string iOS__001__forcePIN = "iOS__001__forcePIN";

        /// <summary>OS情報確認 OSのバージョンチェックポリシー macOS用</summary>
        public const string MacOS_security_CheckOSInfo = "MacOS_security_CheckOSInfo";


        /// <summary>必須アプリケーション起動チェック(Bz)BE_MP-SV261 macOS用</summary>
        public const string MacOS_security_CheckRequiredApplication = "MacOS_security_CheckRequiredApplication";

        /// <summary>禁止アプリケーションチェック(Bz)BE_MP-SV300 macOS用</summary>
        public const string MacOS_security_CheckProhibitApplication = "MacOS_security_CheckProhibitApplication";

        #endregion
    }
}
