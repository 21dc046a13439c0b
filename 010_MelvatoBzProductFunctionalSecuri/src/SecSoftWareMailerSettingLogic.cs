/*
 * Turns the e-mail client settings collected in an inventory into one scored result item for the
 * mailer category. Execute runs the check only when the SE_SW_MAI_Mail policy is valid, and it
 * flags the category when collection failed or an exception is thrown. For a list of collected
 * mailers, CheckMailSetting keeps the item with the highest code. For a single mailer it walks a
 * chain of result codes: product recognition, install state, version and support date, Thunderbird
 * profile, account setting, and then the per-setting detail checks. Each later step runs only
 * while resultcode is still empty, and each code comes from GetCode with the alert level of a
 * policy key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using Melvato.Common;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// メールソフトの設定診断
    /// </summary>
    public class SecSoftWareMailerSettingLogic : BfSecurityCheckLogic
    {
        /// <summary>
        /// Maps DefaultMailSoft values to display names for the information text. CheckMailSetting
        /// indexes it directly with DefaultMailSoft, so any value outside keys 1 to 5 reaching that
        /// lookup throws KeyNotFoundException, which the method's catch turns into an
        /// exception-error item.
        /// </summary>
        private Dictionary<int, string> mailProduct = new Dictionary<int, string>() { { 1, "Outlook Express" }, { 2, "Windows Mail" }, { 3, "Windows Live Mail" }, { 4, "Mozilla Thunderbird" }, { 5, "Outlook" } };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="alarmDic">アラーム情報</param>
        /// <param name="messageCulture">メッセージカルチャ情報</param>
        public SecSoftWareMailerSettingLogic( Dictionary<string, int> alarmDic, CultureInfo messageCulture ) : base( alarmDic, messageCulture )
        {
        }

        /// <summary>
        /// メールソフトの設定診断実行
        /// </summary>
        /// <param name="data">メールソフトの設定結果</param>
        /// <returns>メールソフトの設定診断結果</returns>
        public SecCategoryData Execute( Xml.Inventry.InventryXml data )
        {
            // RstFlag keeps its default unless collection fails or an exception occurs below.
            SecCategoryData result = new SecCategoryData( BzSecCommonDefine.TypeCategory.mailer );

            try
            {
                // ポリシー取得（メールソフトの設定）
                if ( BzManagePolicy.IsValid( "SE_SW_MAI_Mail" ) )
                {
                    // Both the single setting and the list are passed, and the overload uses the
                    // list whenever it has entries.
                    result.Item.Add( this.CheckMailSetting( data.MailerSetting, data.MailerSettingList ) );
                }

                // メールソフトの設定結果が自動収集失敗だった場合はカテゴリ診断結果の自動収集フラグに【1：error】をセットする
                if ( result.Item.Exists( p => p.resultcode == "SEC-1007" ) )
                {
                    result.RstFlag = '1';
                }
            }
            catch ( Exception ex )
            {
                // Any exception still returns the category, with the error flag and whatever items
                // were added before the failure.
                NcLogger.Error( ex );
                result.RstFlag = '1';
            }

            return result;
        }

        /// <summary>
        /// メールソフトの設定診断
        /// </summary>
        /// <param name="inv">メールソフトの設定結果</param>
        /// <param name="invList">メールソフトの設定リスト結果</param>
        /// <returns>メールソフトの設定診断結果</returns>
        public SecItemData CheckMailSetting( MailerSetting inv, List<MailerSetting> invList )
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace( method, "メールソフト（全て） 診断 開始" );

            // An absent or empty list falls back to the single setting, so inv is read only in
            // that case.
            if ( ( invList == null ) || ( invList.Count == 0 ) )
            {
                NcLogger.Trace( method, "メールソフト（全て） 診断 終了(1)" );

                return this.CheckMailSetting( inv );
            }
            NcLogger.Trace( method, "invList.Count={0}", invList.Count );

            List<SecItemData> items = new List<SecItemData>();
            foreach ( MailerSetting invListItem in invList )
            {
                // Each listed mailer is diagnosed on its own by the single-setting overload,
                // including its own collect-error or exception handling.
                SecItemData rst = this.CheckMailSetting( invListItem );

                items.Add( rst );
            }

            SecItemData ret = new SecItemData();
            // items has at least one entry here, and every code is at least int.MinValue, so the
            // empty SecItemData from the line above is always replaced. Because the comparison is
            // >=, ties go to the later item: codes 0, 2, 2 select the third item.
            int maxCode = int.MinValue;
            foreach ( var item in items )
            {
                if ( item.code >= maxCode )
                {
                    ret = item;
                    maxCode = item.code;
                }
            }
            NcLogger.Trace( method, "メールソフト（全て） 診断 終了(2)" );

            return ret;
        }

        /// <summary>
        /// メールソフトの設定診断
        /// </summary>
        /// <param name="inv">メールソフトの設定結果</param>
        /// <returns>メールソフトの設定診断結果</returns>
        public SecItemData CheckMailSetting( MailerSetting inv )
        {
            NcLogger.Trace( MethodBase.GetCurrentMethod(), "メールソフト 診断 開始" );

            try
            {
                // 項目収集失敗の場合
                if ( inv.Result == false )
                {
                    // A failed collection returns a collect-error item under title SEC-6186 at
                    // once, so none of the policy checks below run.
                    return this.GetItemCollectError( "SEC-6186", "電子メールソフトの設定", inv.MessageId );
                }

                // 電子メールソフトの設定
                string information = "";
                // result.code stays unset until either the detail loop or GetCode fills it near
                // the end.
                SecItemData result = new SecItemData();
                result.title_code = "SEC-6186";
                result.title_name = this.GetMessage( "SEC-6186" );

                // The policy dictionary's mail list is used to find entries for the detected
                // product and is also joined into result.policy at the end.
                var targetMailList = BzManagePolicyDic.GetDicMailInfo();
                var defaultMailList = new List<BzMPDicMailInfo>();

                // The switch sets resultcode only when it finds a problem. An empty resultcode
                // means no problem has been found yet.
                switch ( inv.DefaultMailSoft )
                {
                    case ( int )BzSecCommonDefine.MailInfo.OutlookExpress:
                    case ( int )BzSecCommonDefine.MailInfo.WindowsMail:
                    case ( int )BzSecCommonDefine.MailInfo.WindowsLiveMail:
                    case ( int )BzSecCommonDefine.MailInfo.Thunderbird:

                        // For these four products, the matching entries are those whose Product
                        // equals DefaultMailSoft. With no match, resultcode becomes SEC-2302, the
                        // same code used for Other and for a mailer that is not installed.
                        defaultMailList = targetMailList.FindAll( p => p.Product == inv.DefaultMailSoft );

                        if ( defaultMailList.Count == 0 )
                        {
                            result.resultcode = "SEC-2302";
                        }

                        // For example, DefaultMailSoft 4 with MailSoftVersion "1.2" gives "Mozilla
                        // Thunderbird(1.2)".
                        information = this.mailProduct[inv.DefaultMailSoft];
                        if ( !string.IsNullOrEmpty( inv.MailSoftVersion ) )
                        {
                            information += string.Format( "({0})", inv.MailSoftVersion );
                        }

                        break;

                    case ( int )BzSecCommonDefine.MailInfo.Outlook:

                        // outlookList stays null when Outlook is not installed.
                        // makeOldVersionErrorResult records whether the FollowNewVersion fallback
                        // was used.
                        List<BzMPDicMailInfo> outlookList = null;
                        bool makeOldVersionErrorResult = false;
                        if ( inv.Installed == true )
                        {
                            // ProductReleaseIds is a comma-separated string. A null value becomes
                            // "", which splits into one empty id.
                            var releaseIdA = ( inv.ProductReleaseIds != null ? inv.ProductReleaseIds : "" ).Split(',');
                            // The Outlook entries here come from the GetDicMailInfo(false) list,
                            // not from targetMailList.
                            var dicOutlookList = BzManagePolicyDic.GetDicMailInfo( false ).FindAll( p => p.Product == inv.DefaultMailSoft );

                            int minvnoIndex = dicOutlookList.FindIndex( p => !string.IsNullOrEmpty( p.ProductReleaseIds ) );
                            // Three matching strategies are tried in order. The first uses regex
                            // patterns in ExActProductReleaseIds if any entry has one. The second
                            // uses regex patterns in ProductReleaseIds if any entry has one. The
                            // third looks for year strings in ProductName.
                            if ( 0 <= dicOutlookList.FindIndex( p => !string.IsNullOrEmpty( p.ExActProductReleaseIds ) ) )
                            {
                                // Release ids are tried from last to first, and the loop stops at
                                // the first id that any entry's pattern matches. outlookList then
                                // holds every entry whose pattern matches that id. A pattern that
                                // fails to parse makes Regex throw; the exception is logged, and
                                // the loop moves on to the previous id.
                                for ( int i = releaseIdA.Length - 1; 0 <= i ; i-- )
                                {
                                    var releaseId = releaseIdA[i];
                                    try
                                    {
                                        outlookList = dicOutlookList.FindAll( p => !string.IsNullOrEmpty( p.ExActProductReleaseIds ) && Regex.IsMatch( releaseId, p.ExActProductReleaseIds ) );
                                        if ( ( outlookList != null ) && ( 0 < outlookList.Count ) )
                                        {
                                            break;
                                        }
                                    }
                                    catch ( Exception ex )
                                    {
                                        NcLogger.Warning( MethodBase.GetCurrentMethod(), "[BzSecCheckWindows] CheckMailSetting(): Error {0} {1}", ex.GetType().ToString(), ex.Message );
                                    }
                                }
                            }else if ( 0 <= minvnoIndex ) {
                                // Same last-to-first search as above, but it uses the
                                // ProductReleaseIds patterns of entries that have one.
                                for ( int i = releaseIdA.Length - 1; 0 <= i; i-- )
                                {
                                    var releaseId = releaseIdA[i];
                                    try
                                    {
                                        outlookList = dicOutlookList.FindAll( p => !string.IsNullOrEmpty( p.ProductReleaseIds ) && Regex.IsMatch( releaseId, p.ProductReleaseIds ) );

                                        if ( ( outlookList != null ) && ( 0 < outlookList.Count ) )
                                        {
                                            break;
                                        }
                                    }
                                    catch ( Exception ex )
                                    {
                                        NcLogger.Warning( MethodBase.GetCurrentMethod(), "[BzSecCheckWindows] CheckMailSetting(): Error {0} {1}", ex.GetType().ToString(), ex.Message );
                                    }
                                }
                            }
                            else
                            {
                                // Each id is checked for the first of these years it contains, and
                                // the entries whose ProductName contains that year are taken. The
                                // outer loop does not stop, so an id nearer the start of the
                                // string overwrites later ones. For "x2016,x2019", the 2019 match
                                // is found first and then replaced by the 2016 match.
                                string[] vers = { "2019", "2016", "2013", "2010" };
                                for ( int i = releaseIdA.Length - 1; 0 <= i; i-- )
                                {
                                    var releaseId = releaseIdA[i];
                                    foreach ( var ver in vers )
                                    {
                                        if ( 0 <= releaseId.IndexOf( ver ) )
                                        {
                                            outlookList = dicOutlookList.FindAll( p => p.ProductName.Contains( ver ) );
                                            break;
                                        }
                                    }
                                }
                            }

                            // When nothing matched, the entries flagged FollowNewVersion are used
                            // instead. The flag set here later keeps their short name out of the
                            // information text.
                            if ( ( outlookList == null ) || ( outlookList.Count <= 0 ) ) {
                                outlookList = dicOutlookList.FindAll( p => p.FollowNewVersion );
                                makeOldVersionErrorResult = true;
                            }

                            // With no target entries for Outlook, SEC-2302 is set. Otherwise the
                            // target list is narrowed to entries sharing the Code of the first
                            // matched Outlook entry. If outlookList is empty, the empty list is
                            // used, and MailerVersionCheck then returns SEC-2304.
                            defaultMailList = targetMailList.FindAll( p => p.Product == inv.DefaultMailSoft );

                            if ( defaultMailList.Count <= 0 ) {
                                result.resultcode = "SEC-2302";
                            }
                            else if ( 0 < outlookList.Count ) {
                                defaultMailList = defaultMailList.FindAll( p => p.Code == outlookList[0].Code );
                            } else {
                                defaultMailList = outlookList;
                            }

                        }

                        // ProductShortName is shown only for a real release-id or year match,
                        // never for the fallback entries.
                        if ( ( outlookList != null ) && ( 0 < outlookList.Count ) && !string.IsNullOrEmpty( outlookList[0].ProductShortName ) && !makeOldVersionErrorResult )
                        {
                            information = outlookList[0].ProductShortName;
                        }
                        else
                        {
                            information = this.mailProduct[inv.DefaultMailSoft];
                        }
                        if ( !string.IsNullOrEmpty( inv.MailSoftVersion ) )
                        {
                            information += string.Format( "({0})", inv.MailSoftVersion );
                        }

                        break;

                    case ( int )BzSecCommonDefine.MailInfo.NotBeing:

                        // メールソフト未展開
                        result.resultcode = "SEC-2305";
                        break;

                    case ( int )BzSecCommonDefine.MailInfo.Other:

                        // 「それ以外」はOutlookExpress・Windows Mail・Windows Live Mail・Thunderbird・Outlookの
                        // 一覧に存在しないメールソフトを使用しているということで、
                        // 診断項目［バージョン］、［詳細］はグレー表示とし、検出されたメールソフト名（出力キー：productName）のみ
                        // 診断メッセージに表記する。ここでは診断メッセージ表記の制御となるresultcodeのみ設定しておき
                        // 画面描画時に出力キー（productName）を設定して電子メールのメッセージを作成する。
                        result.resultcode = "SEC-2302";
                        break;

                    default:

                        // Any other value gets SEC-1005. mailProduct is not consulted here, so no
                        // lookup exception occurs.
                        result.resultcode = "SEC-1005";
                        break;
                }

                // 取得したメール情報のプロパティに、ポリシー設定が"。default_onlyがfalse"の場合のみ処理を実施
                var onlyDefaultMail = BzManagePolicy.GetPolicyValue( "SE_SW_MAI_CheckOnlyDefaultMail", true );
                // The install check runs when nothing has failed yet, or when the policy value is
                // "false" in any letter case. In that second case it can override an earlier code:
                // SEC-2305 becomes SEC-2302 when Installed is false.
                if ( ( string.IsNullOrEmpty( result.resultcode ) ) || ( onlyDefaultMail.ToLower().Equals( "false" ) ) )
                {
                    // 取得したメール情報のインストール済みフラグがあり偽の場合は、メールソフト未展開「SEC-2302」の設定処理を行う。
                    if ( inv.Installed == false )
                    {
                        result.resultcode = "SEC-2302";
                    }
                }

                // メールソフトのバージョンチェック
                if ( string.IsNullOrEmpty( result.resultcode ) )
                {
                    // The version check is reached only for a recognised, installed product. It
                    // returns "" when the version is supported.
                    result.resultcode = this.MailerVersionCheck( defaultMailList, inv );
                }

                // Thunderbirdの場合は起動プロフィールの選択をしていれば「プロフィールを開く」を有効とする。
                // それ以外の場合は「--」を有効とする。
                if ( ( string.IsNullOrEmpty( result.resultcode ) ) && ( inv.DefaultMailSoft == ( int )BzSecCommonDefine.MailInfo.Thunderbird ) )
                {
                    // Applies only to Thunderbird: when no startup profile is selected, the result
                    // is SEC-2320.
                    if ( inv.ThunderbirdProfiles == false )
                    {
                        result.resultcode = "SEC-2320";
                    }
                }

                // 診断項目「メール受信サーバーの設定」の結果が正常以外の場合は
                // 選択されているメールソフトは設定されているアカウントのサーバーを確認していないと判断できず
                // 診断項目「メーラーの設定」の診断対象外とする意味で結果コードに「SEC-2313」を指定する
                if ( string.IsNullOrEmpty( result.resultcode ) ) {
                    if ( inv.AccountSetting == false ) {
                        result.resultcode = "SEC-2313";
                    }
                }

                // True means code and explanation must still be derived from resultcode. False
                // means the detail loop has already copied them from a detail item.
                bool isMakeResultCode = true;
                if ( string.IsNullOrEmpty( result.resultcode ) )
                {
                    // The detail checks receive the information text, product name and version, as
                    // their productName.
                    result.detail.MailSoft = this.CheckDetail( inv, information );

                    // If any detail has a positive code, the item takes over the code, resultcode
                    // and explanation of the detail with the highest code. Because the comparison
                    // is strict, the first of equal codes wins: codes 0, 3, 3 select the second
                    // detail.
                    if ( result.detail.MailSoft.item.Exists( p => 0 < p.code ) )
                    {
                        result.code = 0;
                        foreach ( DetailMailerSettingItem resItem in result.detail.MailSoft.item )
                        {
                            if ( result.code < resItem.code )
                            {
                                result.code = resItem.code;
                                result.resultcode = resItem.resultcode;
                                result.explanation = resItem.explanation;
                            }
                        }
                        isMakeResultCode = false;
                    }
                    else
                    {
                        // Reached when every detail code is zero or no detail policy is enabled,
                        // since Exists on an empty list is false.
                        result.resultcode = "SEC-2306";
                        isMakeResultCode = true;
                    }
                }

                if ( isMakeResultCode ) {
                    // 結果コードに対応するポリシーIDのアラートレベル取得
                    result.code = this.GetCode( result.resultcode, BzManagePolicy.GetAlert( "SE_SW_MAI_Mail" ) );
                    result.explanation = this.GetMessage( result.resultcode );
                }

                // information is empty for NotBeing, Other and unknown values.
                result.information = information;

                foreach ( var targetMail in targetMailList )
                {
                    // Joins the ProductName of every target entry with slashes, for example
                    // "A/B/C".
                    result.policy = result.policy + ( string.IsNullOrEmpty( result.policy ) ? targetMail.ProductName :  "/" + targetMail.ProductName );
                }

                return result;
            }
            catch ( Exception e )
            {
                // KeyNotFoundException from mailProduct and failures inside the detail checks end
                // up here.
                NcLogger.Error( e );

                // 診断中予期せぬ例外が発生した場合
                return this.GetItemExceptionError( "SEC-6186", "電子メールソフトの設定" );
            }
        }

        /// <summary>
        /// メールソフトのバージョンチェック
        /// </summary>
        private string MailerVersionCheck( List<BzMPDicMailInfo> targetMailList, MailerSetting inv )
        {
            // 判定結果初期値をOKとする
            string resultcode = "";
            // The loop breaks as soon as an entry's version matches, so targetFlag is true only if
            // some entry matched. An empty list leaves it false.
            bool targetFlag = false;

            // 指定のメールソフトからバージョン条件とサポート期限を比較して判定
            foreach ( BzMPDicMailInfo mail in targetMailList )
            {
                if ( mail.FollowNewVersion )
                {
                    //  サブバージョンは「任意」なので「*」をセット
                    if ( targetFlag = VersionUtil.CheckTargetVersion( inv.MailSoftVersion, mail.Version, "*", '.' ) )
                    {
                        // yyyyMMdd strings compare in date order. A limit equal to the current day
                        // still counts as supported because of <= 0, and a past limit gives
                        // SEC-2303.
                        if ( string.Compare( DateTime.Now.ToString( "yyyyMMdd" ), mail.SupportLimitDate ) <= 0 )
                        {
                            break;
                        }
                        else
                        {
                            resultcode = "SEC-2303";
                            break;
                        }
                    }
                }
                else
                {
                    // Entries without FollowNewVersion are checked with the same support-date
                    // rule, but without the "*" sub-version argument.
                    if ( targetFlag = VersionUtil.CheckTargetVersion( inv.MailSoftVersion, mail.Version, '.' ) )
                    {
                        if ( string.Compare( DateTime.Now.ToString( "yyyyMMdd" ), mail.SupportLimitDate ) <= 0 )
                        {
                            break;
                        }
                        else
                        {
                            resultcode = "SEC-2303";
                            break;
                        }
                    }
                }
            }

            if ( !targetFlag )
            {
                // No entry matched the installed version, including the case of an empty list.
                resultcode = "SEC-2304";
            }

            return resultcode;
        }

        /// <summary>
        /// メールソフトの設定の詳細項目の診断
        /// </summary>
        /// <param name="inv">メールソフトの設定結果</param>
        /// <param name="productName">製品名</param>
        /// <returns>メールソフトの設定の詳細項目の診断結果</returns>
        private DetailMailerSetting CheckDetail( MailerSetting inv, string productName )
        {
            // Items are added only for policies that are valid, so the result may be empty.
            DetailMailerSetting dtl = new DetailMailerSetting();
            // rst is reused by every check below and is always reassigned before use.
            string rst = "";

            // 電子メールソフトの設定（Outlookを除く）
            if ( inv.DefaultMailSoft != ( int )BzSecCommonDefine.MailInfo.Outlook )
            {
                // 電子メールソフトの設定（プレビューペインを有効にすること）
                if ( BzManagePolicy.IsValid( "SE_SW_MAI_EnablePreview" ) )
                {
                    // The preview check is skipped for Outlook. On a read failure the code is
                    // SEC-2331, but the raw MailSettingPreview value is still recorded.
                    if ( inv.MailSettingFailGetPreview == true )
                    {
                        // 取得失敗の場合は取得失敗
                        rst = "SEC-2331";
                    }
                    else
                    {
                        // 値が取得できた場合は設定値
                        rst = ( inv.MailSettingPreview ) ? "SEC-2314" : "SEC-2307";
                    }
                    dtl.item.Add( this.CreateItem( "SE_SW_MAI_EnablePreview", rst, inv.MailSettingPreview, productName ) );
                }
            }

            // 電子メールソフトの設定（作成時にHTMLメールを送信しない）
            if ( BzManagePolicy.IsValid( "SE_SW_MAI_EnableSendHTML" ) )
            {
                // 設定値を取得項目としてセットする
                rst = ( inv.MailSettingSendHTML ) ? "SEC-2315" : "SEC-2308";
                // In each pair of codes, a true setting selects the first code and a false setting
                // selects the second, e.g. SEC-2315 or SEC-2308. GetCode then turns the chosen
                // code into a score.
                dtl.item.Add( this.CreateItem( "SE_SW_MAI_EnableSendHTML", rst, inv.MailSettingSendHTML, productName ) );
            }

            // 電子メールソフトの設定（HTML形式で表示しない）
            if ( BzManagePolicy.IsValid( "SE_SW_MAI_EnableReadHTML" ) )
            {
                // 設定値を取得項目としてセットする
                rst = ( inv.MailSettingReadHTML ) ? "SEC-2316" : "SEC-2309";
                dtl.item.Add( this.CreateItem( "SE_SW_MAI_EnableReadHTML", rst, inv.MailSettingReadHTML, productName ) );
            }

            // Thunderbird gets the server and password checks. Other products, except Outlook, get
            // the reply-format check. Outlook gets only the five checks below.
            if ( inv.DefaultMailSoft == ( int )BzSecCommonDefine.MailInfo.Thunderbird )
            {
                // 電子メールソフトの設定（受信サーバを以下の1種のみにすること）
                if ( BzManagePolicy.IsValid( "SE_SW_MAI_ServerSetting" ) )
                {
                    // Thunderbird's server check builds its own item with its own alert logic, not
                    // through CreateItem.
                    dtl.item.Add( this.CheckDetailServerSetting( inv, productName ) );
                }

                // 電子メールソフトの設定（サーバー接続パスワードを保存しないこと）
                if ( BzManagePolicy.IsValid( "SE_SW_MAI_EnableServerConnectPassSave" ) )
                {
                    // 設定値を取得項目としてセットする
                    rst = ( inv.ServerConnectionPasswordNotSave ) ? "SEC-2319" : "SEC-2312";
                    dtl.item.Add( this.CreateItem( "SE_SW_MAI_EnableServerConnectPassSave", rst, inv.ServerConnectionPasswordNotSave, productName ) );
                }
            }
            else if ( inv.DefaultMailSoft != ( int )BzSecCommonDefine.MailInfo.Outlook )
            {
                // 電子メールソフトの設定（返信時にオリジナルメールの形式で返信すること）
                if ( BzManagePolicy.IsValid( "SE_SW_MAI_ReplyToOriginalFormat" ) )
                {
                    // 設定値を取得項目としてセットする
                    rst = ( inv.MailSettingReplyToOriginal ) ? "SEC-2317" : "SEC-2310";
                    dtl.item.Add( this.CreateItem( "SE_SW_MAI_ReplyToOriginalFormat", rst, inv.MailSettingReplyToOriginal, productName ) );
                }
            }

            // メールセキュリティ詳細設定項目 診断
            if ( inv.DefaultMailSoft == ( int )BzSecCommonDefine.MailInfo.Outlook )
            {
                // Microsoft Outlookの設定 ( Outlook で処理禁止の拡張子を取り扱わないようにレジストリを設定すること。 )
                if ( BzManagePolicy.IsValid( "SE_SW_MAI_BlockExtContent" ) )
                {
                    // 設定値を取得項目としてセットする
                    rst = ( inv.MailSettingBlockExtContent ) ? "SEC-2322" : "SEC-2321";
                    // Outlook items follow the same pattern, and each item's code comes from the
                    // alert level of its own policy key.
                    dtl.item.Add( this.CreateItem( "SE_SW_MAI_BlockExtContent", rst, inv.MailSettingBlockExtContent, productName ) );
                }

                // Microsoft Outlookの設定 ( マクロの実行を必ず行うように設定すること。 )
                if ( BzManagePolicy.IsValid( "SE_SW_MAI_MacroLevel" ) )
                {
                    // 設定値を取得項目としてセットする
                    rst = ( inv.MailSettingMacroLevel ) ? "SEC-2324" : "SEC-2323";
                    dtl.item.Add( this.CreateItem( "SE_SW_MAI_MacroLevel", rst, inv.MailSettingMacroLevel, productName ) );
                }

                // Microsoft Outlookの設定 ( アドレス帳にアクセスする前に警告すること。 )
                if ( BzManagePolicy.IsValid( "SE_SW_MAI_ObjectModelGuard" ) )
                {
                    // 設定値を取得項目としてセットする
                    rst = ( inv.MailSettingObjectModelGuard ) ? "SEC-2326" : "SEC-2325";
                    dtl.item.Add( this.CreateItem( "SE_SW_MAI_ObjectModelGuard", rst, inv.MailSettingObjectModelGuard, productName ) );
                }

                // Microsoft Outlookの設定 ( オートコンプリートのキャッシュを行わないように設定すること。 )
                if ( BzManagePolicy.IsValid( "SE_SW_MAI_OutlookAutoCompleteSaveState" ) )
                {
                    // 設定値を取得項目としてセットする
                    rst = ( inv.MailSettingAutoComplete ) ? "SEC-2328" : "SEC-2327";
                    dtl.item.Add( this.CreateItem( "SE_SW_MAI_OutlookAutoCompleteSaveState", rst, inv.MailSettingAutoComplete, productName ) );
                }

                // Microsoft Outlookの設定 ( 電子署名、S/MIMEで暗号化されたメールをプレーンテキストで読むように設定すること。 )
                if ( BzManagePolicy.IsValid( "SE_SW_MAI_OutlookReadSignAsPlain" ) )
                {
                    // 設定値を取得項目としてセットする
                    rst = ( inv.MailSettingReadSignedAsPlain ) ? "SEC-2330" : "SEC-2329";
                    dtl.item.Add( this.CreateItem( "SE_SW_MAI_OutlookReadSignAsPlain", rst, inv.MailSettingReadSignedAsPlain, productName ) );
                }

            }

            return dtl;
        }

        /// <summary>
        /// メールソフトの設定の診断(Thunderbirdの受信サーバ設定)
        /// </summary>
        /// <param name="inv">ThunderBirdの受信サーバ設定結果</param>
        /// <param name="productname">製品名</param>
        /// <returns>ThunderBirdの受信サーバ設定の診断結果</returns>
        private DetailMailerSettingItem CheckDetailServerSetting( MailerSetting inv, string productname )
        {
            // Unlike the other detail checks, this item can switch its alert level depending on
            // which rule decides it.
            string rst = "";

            // ThunderBirdの受信サーバ設定の取得
            int alert = BzManagePolicy.GetAlert( "SE_SW_MAI_ServerSetting" );
            // These are the expected server name, port and type from policy. Collected servers
            // must match them exactly, and the name comparison is case-sensitive.
            string reName = BzManagePolicy.GetPolicyValue( "SE_SW_MAI_ReceiveServerName" );
            int rePort = BzManagePolicy.GetPolicyValueAsInt( "SE_SW_MAI_ReceiveServerPort" );
            int reType = BzManagePolicy.GetPolicyValueAsInt( "SE_SW_MAI_ReceiveServerType" );
            string seName = BzManagePolicy.GetPolicyValue( "SE_SW_MAI_SendServerName" );
            int sePort = BzManagePolicy.GetPolicyValueAsInt( "SE_SW_MAI_SendServerPort" );

            // Collects the receive servers that match name, port and type. Comparing this count
            // with the full list count tells whether every server is the expected one.
            List<ReceiveServerSettingResult> reRes = inv.ReceiveServerSetting.FindAll( p => p.ReceiveServerName == reName
                                                                                         && p.ReceiveServerPort == rePort
                                                                                         && p.ReceiveServerType == reType );

            // Send servers are matched on name and port only, since send servers have no type.
            List<SendServerSettingResult> seRes = inv.SendServerSetting.FindAll( p => p.SendServerName == seName
                                                                                   && p.SendServerPort == sePort );

            // 取得した受信・送信サーバ情報が全て指定のサーバの場合
            if ( reRes.Count == inv.ReceiveServerSetting.Count && seRes.Count == inv.SendServerSetting.Count )
            {
                // 正常
                rst = "SEC-2318";
            }
            // 指定以外のサーバを禁止する場合はＮＧとする
            else if ( BzManagePolicy.IsValid( "SE_SW_MAI_ProhibitAnotherServer" ) )
            {
                // When other servers are prohibited, any non-matching server fails, and the alert
                // level comes from the prohibit policy instead.
                rst = "SEC-2311";
                alert = BzManagePolicy.GetAlert( "SE_SW_MAI_ProhibitAnotherServer" );
            }
            else if ( reRes.Count > 0 && seRes.Count > 0 )
            {
                // Without the prohibit policy, a pass needs at least one matching receive server
                // and one matching send server. For example, two receive servers with one
                // matching, plus one matching send server, give SEC-2318.
                rst = "SEC-2318";
            }
            // ポリシー：全件診断なし
            else
            {
                // Neither side has a match, so the item fails with the alert level of
                // SE_SW_MAI_ServerSetting.
                rst = "SEC-2311";
            }

            // The collected server lists are carried along with the result, for both pass and
            // fail.
            return new DetailMailerSettingItem()
            {
                Name = "SE_SW_MAI_ServerSetting",
                resultcode = rst,
                code = this.GetCode( rst, alert ),
                explanation = this.GetMessage( rst ),
                productName = productname,
                SendServerSetting = inv.SendServerSetting,
                ReceiveServerSetting = inv.ReceiveServerSetting
            };
        }

        /// <summary>
        /// Builds a detail item whose code comes from the alert level of the item's own policy key.
        /// value records the raw collected setting.
        /// </summary>
        private DetailMailerSettingItem CreateItem( string key, string resultcode, bool value, string productname )
        {
            return new DetailMailerSettingItem()
            {
                Name = key,
                resultcode = resultcode,
                code = this.GetCode( resultcode, BzManagePolicy.GetAlert( key ) ),
                explanation = this.GetMessage( resultcode ),
                value = value,
                productName = productname,
            };
        }
    }
}
