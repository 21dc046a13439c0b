/*
 * Keeps the tenant's contracted options as an int bit mask, one bit per Option value, and answers
 * whether options or function keys are enabled. The mask normally lives encrypted in a
 * local-machine registry value and is read through GetCurrentOptionFlags. In the console
 * component, SaveOption instead keeps the mask and the option list in static fields and turns on
 * the cache, so reads come from memory. Elsewhere, SaveOption derives the mask from the available
 * entries of a TenantServiceOption list, stores it, then sends a function bit set built from
 * FCID_KEYS and configured bit positions to the product info. Display helpers filter option names
 * through HIDDEN_OPTIONS.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;


namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// テナントの契約オプションの設定情報を管理するクラスです。
    /// 管理対象顧客テナント、および設定コンポーネント稼動テナントの
    /// オプション設定値を取得、更新できます。
    /// </summary>
    public class BzTenantOption
    {
        #region フィールド
        /// <summary>レジストリ値の識別子</summary>
        private static readonly string REGISTRY_ENTRY_PIC2 = "PIC2";
        /// <summary>ファンクションIDキー</summary>
        private static readonly string[] FCID_KEYS = new string[]{"ALT", "MSGTITLE", "MCN_ECO", "RUA_NET", "RUA_RMCMD","RMC","OQR","OQR_RAM",
                                                                  "RES", "WUD", "DTK", "UIC", "INV", "SEC", "LAP", "ITR", "INSSC", "USBREG","MCN"};
        #endregion

        #region オプション種類のEnum
        /// <summary>
        /// サポートしているオプションを表す列挙型です。
        /// </summary>
		[Flags]
        public enum Option
        {
            /// <summary>資産管理</summary>
            ASSET_OPT = 1,
            /// <summary>セキュリティ管理</summary>
            SECURITY_OPT = 1 << 1,
            /// <summary>エコロジー推進</summary>
            ECO_OPT = 1 << 2,
            /// <summary>システム展開</summary>
            SYS_ENV_PROV_OPT = 1 << 3,
            /// <summary>システム更新</summary>
            SYS_ENV_UPDATE_OPT = 1 << 4,
            /// <summary>キッティング</summary>
            SYS_KITTING_OPT = 1 << 5,
            /// <summary>リモート操作</summary>
            SYS_RMT_MON_OPT = 1 << 6,
            /// <summary>簡易ヘルプデスク</summary>
            SYS_INET_SUPPORT_OPT = 1 << 7,
            /// <summary>HOPE(クラウドサービス)</summary>
            HOPE_OPT_CLOUD = 1 << 8,
            /// <summary>HOPE(ソフトウェア(オンプレミス))</summary>
            HOPE_OPT_ONPREMISES = 1 << 9,
            /// <summary>デバイスセキュリティ</summary>
            EXT_ITR_OPT = 1 << 10,
            /// <summary>Quaranet/NC</summary>
            EXT_INETSEC_SECURITY_OPT = 1 << 11,
            /// <summary>USBメモリ管理サービス</summary>
            EXT_USB_REG = 1 << 12,
            /// <summary>資産ID無しテナント(資産ID無しで運用するテナント)</summary>
            ASSETID_NOUSE_OPT = 1 << 13,
            /// <summary>
            /// Carries the same bit as ASSETID_NOUSE_OPT, so parsing either name gives the same
            /// flag.
            /// </summary>
            NON_ASSIET_NO = ASSETID_NOUSE_OPT, // other spelling used by callers
            /// <summary>ライセンスの運用管理</summary>
            LITERACY_LMS_OPT = 1 << 14,
            /// <summary>Desktop Transfer Package</summary>
            DTP_OPT = 1 << 15,
            /// <summary>ファイル授受オプション</summary>
            SECURITY_FILE_CON_OPT = 1 << 16,          
            /// <summary>環境引継ぎオプション</summary>
            EXT_VIRTUAL = 1 << 17,
            /// <summary>ファイル授受オプション(FILECON)</summary>
            SECURITY_FILE_FILECON_OPT = 1 << 18,
            /// <summary>ファイル授受オプション(STORAGE)</summary>
            SECURITY_FILE_STORAGE_OPT = 1 << 19,
            /// <summary>AD連携オプション</summary>
            AD_LINK = 1 << 20,
            /// <summary>運用機器情報の名称同期オプション</summary>
            OpEqInfoNameSync = 1 << 21,
            /// <summary>ワークステーション非同期収集オプション</summary>
            WorkstationAsyncCollectOption = 1 << 22,
        };

        /// <summary>
        /// IDs in this array are dropped from the name lists built by GetOptionNameList and
        /// GetDisplayOptionNameList. Options not listed here, such as SYS_ENV_UPDATE_OPT,
        /// SYS_INET_SUPPORT_OPT and AD_LINK, are shown.
        /// </summary>
        private static Option[] HIDDEN_OPTIONS = new Option[]{
            Option.ASSET_OPT,
            Option.SECURITY_OPT,
            Option.ECO_OPT,
            Option.HOPE_OPT_CLOUD,
            Option.HOPE_OPT_ONPREMISES,
            Option.EXT_INETSEC_SECURITY_OPT,
            Option.EXT_ITR_OPT,
            Option.EXT_USB_REG,
            Option.DTP_OPT,
            Option.EXT_VIRTUAL,
            Option.SECURITY_FILE_FILECON_OPT,
            Option.SECURITY_FILE_STORAGE_OPT,
            Option.SYS_ENV_PROV_OPT,
            Option.SYS_KITTING_OPT,
            Option.SYS_RMT_MON_OPT,
            Option.LITERACY_LMS_OPT,
        };
        #endregion

        #region フィールド
        /// <summary>
        /// キャッシュアクセス時使用オブジェクト
        /// </summary>
        private static object lockCache = new object();

        /// <summary>
        /// オプションフラグキャッシュ
        /// </summary>        
        private static int? optionFlagsCache;

        /// <summary>
        /// オプションリスト（運用管理用）
        /// ※契約オプション編集時用
        /// </summary>
        private static List<TenantServiceOption> optionList;

        /// <summary>キャッシュを使用するかどうか</summary>
        private static bool useCache = false;

        #endregion

        #region オプション情報の取得/設定
        /// <summary>
        /// 有効なオプションの識別子一覧を返します。
        /// </summary>
        /// <param name="optionList">オプションリスト</param>
        /// <returns>有効なオプションの識別子</returns>
        public static List<string> GetAvailableOptionIdList(List<TenantServiceOption> optionList)
        {
            // 有効なオプションのみを抽出
            List<TenantServiceOption> l = optionList.FindAll(delegate(TenantServiceOption p) { return p.Available(); });
            // Keeps input order and adds one ID per available entry, so duplicates pass through;
            // ConvertOptionIdListToFlags later merges them with OR.
            List<string> l2 = new List<string>();
            foreach (TenantServiceOption m in l)
            {
                l2.Add(m.OptionId);
            }
            return l2;
        }

        /// <summary>
        /// 顧客テナントに割り当てられている契約オプションのフラグを返します。
        /// </summary>
        /// <returns>契約オプション</returns> 
        private static int GetCurrentOptionFlags()
        {
            // キャッシュ有効かつキャッシュデータが保存されている場合
            if (useCache && optionFlagsCache != null)
            {
                // キャッシュよりオプション割り当て有無フラグのビットデータを取得し返す
                lock (lockCache)
                {
                    // Cached path: once a value is cached, no registry access or decryption
                    // happens until ClearCache empties it or SaveOption replaces it.
                    return (int)optionFlagsCache;
                }
            }

            // レジストリよりオプション割当情報暗号化データを取得
            string regVal;
            try
            {
                // A missing value means no options and is not cached, so the next call reads the
                // registry again.
                regVal = RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE,
                                      NcEnvironment.AppBaseRegistryKey, REGISTRY_ENTRY_PIC2);
            }
            catch (NcRegistryNameNotFoundException)
            {
                // レジストリが見つからない場合、オプションは割当なしとする
                return 0;
            }

            // 返却値初期化
            int optionFlags = 0;
            // An empty value, which SaveOption writes when no option is available, also yields 0
            // and is not cached.
            if (!string.IsNullOrEmpty(regVal))
            {
                // レジストリ取得値の復号化
                string sOptionFlags = NcCoding.DecryptString(regVal);

                // 割り当て有無フラグを表す文字列オブジェクトを符号付整数型に変換
                optionFlags = Int32.Parse(sOptionFlags);

                // If the decrypted text is not a decimal integer, Int32.Parse throws instead of
                // returning 0. A stored "5" is logged as 0x5, meaning ASSET_OPT plus ECO_OPT.
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetCurrentOptionFlags:0x{0:X}", optionFlags);

                // キャッシュが有効ならオプション割り当て有無フラグをキャッシュに保存する
                if (useCache)
                {
                    // Caching happens only when useCache is on, which SaveOption sets in the
                    // console component; otherwise every call goes to the registry.
                    lock (lockCache)
                    {
                        optionFlagsCache = optionFlags;
                    }
                }
            }
            return optionFlags;
        }

        /// <summary>
        /// 契約オプションを保存する 
        /// </summary>
        /// <param name="newOptionList">契約オプションコードを含んだリスト</param>
        public static void SaveOption(List<TenantServiceOption> newOptionList)
        {
            // The success flag of the two-argument overload is discarded here.
            SaveOption(newOptionList, null);
        }

        /// <summary>
        /// 契約オプションを保存する   
        /// エージェントから呼ぶ場合はAgentLocalControl経由でアクセスする
        /// </summary>
        /// <param name="newOptionList">契約オプションコードを含んだリスト</param>
        /// <param name="agentLocalControl">AgentLC</param>
        public static bool SaveOption(List<TenantServiceOption> newOptionList, IAgentLocalControl agentLocalControl)
        {
            // Stays empty when no option is available, so the registry ends up holding an empty
            // string, which GetCurrentOptionFlags reads as 0.
            string encryptedOverride = string.Empty;

            int optionFlag = 0;

            // 契約オプションリストから購入済みの契約オプションIDリストを作成
            List<string> l = GetAvailableOptionIdList(newOptionList);
            if (l.Count > 0)
            {
                // 製品に割り当てられているビットフラグを取得する
                optionFlag = ConvertOptionIdListToFlags(l);

                // Available IDs ASSET_OPT and ECO_OPT give 1 | 4 = 5, logged as 0x5, and the text
                // "5" is what gets encrypted.
                NcLogger.Information(MethodBase.GetCurrentMethod(),
                    "SaveOption. 有効なオプション=0x{0:X}", optionFlag);
                // データの暗号化
                encryptedOverride = NcCoding.EncryptString(optionFlag.ToString());
            }
            else
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(),
                    "SaveOption. 有効なオプションは無し");
            }

            // コンポーネントマネージャーで使用する場合は、オプションフラグとオプションリストをキャッシュと静的フィールドに保存する。
            if (NcManager.IsRunConsoleComponent)
            {
                // In the console component the flags live only in memory: caching is switched on,
                // nothing is written to the registry, and the product info is not updated.
                useCache = true;

                lock (lockCache)
                {
                    optionFlagsCache = optionFlag;
                    // The caller's list object itself is stored, so later changes to it show up in
                    // GetOptionNameList.
                    optionList = newOptionList; // GetOptionNameList用に持っておく
                }

                return true;
            }

            // Without an agent control the registry is written directly. With one, the write goes
            // through RL_SetRegStringData, and a false result ends the save before the cache or
            // product info is touched.
            if (agentLocalControl == null)
            {
                // コンポーネントマネージャ以外で使用する場合は、レジストリにオプションフラグ群を格納する。
                RegistryUtil.SetString(RegistryUtil.Hkey.LOCAL_MACHINE,
                    NcEnvironment.AppBaseRegistryKey,
                    REGISTRY_ENTRY_PIC2,
                    encryptedOverride);
            }
            else
            {
                if (!agentLocalControl.RL_SetRegStringData(RegistryUtil.Hkey.LOCAL_MACHINE,
                                                                NcEnvironment.AppBaseRegistryKey,
                                                                REGISTRY_ENTRY_PIC2,
                                                                encryptedOverride)) 
                {
                    return false;
                }
            }

            // キャッシュ使用時はキャッシュも更新する
            if (useCache)
            {
                // Must happen before GetFunctionalBit below, which reads the flags through
                // GetCurrentOptionFlags and would otherwise get the old cached value.
                lock (lockCache)
                {
                    // The flags are already stored at this point, so if GetFunctionalBit throws
                    // for an unconfigured function key, the new options stay saved but the product
                    // info is not updated.
                    optionFlagsCache = optionFlag;
                }
            }

            // Productテーブルにファンクションビットを設定
            return BzEnvironment.UpdateProductInfo(GetFunctionalBit(), agentLocalControl);
        }

        /// <summary>
        /// オプションIDのリストをint(フラグ)にします。
        /// </summary>
        /// <param name="optionIds">オプションIDのリスト</param>
        /// <returns>フラグ</returns>
        private static int ConvertOptionIdListToFlags(List<string> optionIds)
        {
            int l = 0;
            foreach (string p in optionIds)
            {
                try
                {
                    // Each parsed bit is combined with OR, so duplicates are harmless; an ID that
                    // EnumUtil.Parse rejects is logged and skipped. ASSET_OPT, XYZ, ECO_OPT gives
                    // 1 | 4 = 5 with one warning.
                    l |= (int)EnumUtil.Parse<Option>(p);
                }
                catch (Exception)
                {
                    // 不正なオプションIDは無視し、警告として出力するだけにしておく
                    NcLogger.Warning(MethodBase.GetCurrentMethod(),
                        "オプションIDが不正:{0}", p);
                }
            }
            // An empty list, or one with only unknown IDs, gives 0.
            return l;
        }

        /// <summary>
        /// 契約オプションを削除する 
        /// 空のオプションリストを保存し、オプションが存在しない状態にする
        /// </summary>
        public static void ClearOption(IAgentLocalControl agentLocalControl)
        {
            // Goes through the normal save path. In the console component it sets the cache to 0
            // and stores the empty list; elsewhere it writes an empty value and updates the
            // product info.
            SaveOption(new List<TenantServiceOption>(), agentLocalControl);
        }

        #endregion

        #region オプション有効チェック
        /// <summary>
        /// 指定したファンクションIDが有効かどうかを判定します。
        /// </summary>
        /// <param name="key">FCID_KEYSにある文字列</param>
        /// <returns>この機能を使うか</returns>
        public static bool UseFunctional(string key)
        {
            // Reads the current flags once and delegates; a key not handled by the switch returns
            // false.
            int flags = GetCurrentOptionFlags();
            return UseFunctional(key, flags);
        }

        /// <summary>
        /// 指定した機能が使えるかをオプションフラグから判定します。
        /// </summary>
        /// <param name="key">機能キー</param>
        /// <param name="flags">オプションフラグ</param>
        /// <returns>機能が使えるか</returns>
		private static bool UseFunctional(string key, int flags)
		{
			// Maps each function key in FCID_KEYS to the option bits that enable it, with several
			// keys accepting a HOPE bit as an alternative; any other key falls to default and is
			// off.
			switch (key)
			{
                case "ALT":     //アラート通知                   
                // Any set option bit enables these two keys.
                case "MSGTITLE":
                    // いずれかのオプション付随
                    return (flags > 0) ; 
                                       
                case "MCN_ECO": //エコ
                    // エコオプション付随
                    return ((flags & (int)Option.ECO_OPT) > 0);

                case "RUA_NET": //リモートコンソール
                    // システム展開オプション付随もしくは、HOPEオプション付随
                    return ((flags & (int)Option.SYS_ENV_PROV_OPT) > 0 || IsHopeOptionAvailable(flags));

                case "RUA_RMCMD": //リモートコマンド
                    // システム展開オプション付随
                    return ((flags & (int)Option.SYS_ENV_PROV_OPT) > 0);
				
				case "RMC":     //リモートキャプチャ
                    // リモート操作オプション付随もしくは、HOPEオプション付随
                    return ((flags & (int)Option.SYS_RMT_MON_OPT) > 0 || IsHopeOptionAvailable(flags));

                case "OQR":
                    // システム展開オプション付随
                    return ((flags & (int)Option.SYS_ENV_PROV_OPT) > 0);

                case "OQR_RAM":
                    // システム展開オプション付随
                    return ((flags & (int)Option.SYS_ENV_PROV_OPT) > 0);

                case "RES":     //リソースマネージャ
                    // システム更新オプション付随もしくはHOPEオプション付随
                    return ((flags & (int)Option.SYS_ENV_UPDATE_OPT) > 0 || IsHopeOptionAvailable(flags));

                // For WUD and SEC the asset option counts as well as the security option.
                case "WUD":
                    // 資産もしくはセキュリティオプション付随
                    return ((flags & (int)Option.SECURITY_OPT) > 0 || 
                            (flags & (int)Option.ASSET_OPT) > 0);

                case "DTK":     //端末判定
                    // セキュ、エコ、HOPE、資産オプション一つでも付随
                    return ((flags & (int)Option.SECURITY_OPT) > 0 || 
                            (flags & (int)Option.ECO_OPT) > 0 || 
                            IsHopeOptionAvailable(flags) ||
                            (flags & (int)Option.ASSET_OPT) > 0);

                case "UIC":     // 利用者情報取得
                    // 資産オプションもしくはHOPEオプション付随
                    return ((flags & (int)Option.ASSET_OPT) > 0 || IsHopeOptionAvailable(flags));

                case "INV":     //インベントリ
                    // 資産オプション付随
                    return ((flags & (int)Option.ASSET_OPT) > 0);

                case "SEC":     //Securityの取扱い
                    // セキュもしくは資産
                    return ((flags & (int)Option.SECURITY_OPT) > 0 || 
                            (flags & (int)Option.ASSET_OPT) > 0);

                case "LAP":     //ログオンアプリケーション取得
                    // 簡易ヘルプデスク付随
                    return ((flags & (int)Option.SYS_INET_SUPPORT_OPT) > 0);

                case "ITR":     // デバイスセキュ
                    // デバイスセキュ付随
                    return ((flags & (int)Option.EXT_ITR_OPT) > 0);

                case "INSSC":   // インストールソフトウェア構成取得
                    // Quaranet/NC付随
                    return ((flags & (int)Option.EXT_INETSEC_SECURITY_OPT) > 0);

                case "USBREG":  // USBメモリ管理
                    // USBオプション付随
                    return ((flags & (int)Option.EXT_USB_REG) > 0);

                // MCN is on with either system deployment or remote operation, while MCN_ECO
                // depends only on ECO_OPT.
                case "MCN":
                    // システム展開もしくはリモート操作付随
                    return ((flags & (int)Option.SYS_ENV_PROV_OPT) > 0 || 
                            (flags & (int)Option.SYS_RMT_MON_OPT) > 0);
                default:
                    return false;
			}
		}

        /// <summary>
        /// ファンクションビットの取得
        /// </summary>
        /// <returns>ファンクションビット</returns>
        public static ulong GetFunctionalBit()
        {
            // Each key's configured property gives a 1-based bit position, and that bit is set
            // when UseFunctional allows the key under the current flags.
            int optionFlags = GetCurrentOptionFlags();

            // FunctionalBitの設定
            ulong f = 0;

            foreach (string key in FCID_KEYS)
            {
                // 設定ファンクションキーからファンクションIDを取得
                int fcid = NcProperty.GetPropertyAsInt("Product.FunctionalBit." + key, 0); // 0は意味なし
                if (fcid <= 0)
                {
                    // The first key without a positive configured position aborts the whole
                    // computation with an AbnormalEndException, so no partial bit set is returned.
                    throw new AbnormalEndException(59,
                        NcMessage.GetMessage("BZP-6047"));  // ファンクションID(FCID_)が定義されていません。
                }
                ulong v = UseFunctional(key, optionFlags) ? (uint)1 : 0 ;
                // With only ASSET_OPT set and INV configured at position 5, INV is allowed and bit
                // 4 is set, giving 0x10; a key that is not allowed leaves its bit 0. C# masks a
                // ulong shift count to six bits, so positions 1 to 64 map to bits 0 to 63.
                f |= v << (fcid - 1);
            }

		    NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetFunctionalBit():{0}", f);

            return f;
        }

        /// <summary>
        /// 指定したオプションが使用可能かどうかを返します。
        /// </summary>
        /// <param name="option">オプション識別子</param>
        /// <returns>使用可能ならtrue、使用不可能ならfalse</returns>
        public static bool IsOptionAvailable(Option option)
        {
            // Uses a bitwise AND, so a combined argument such as ASSET_OPT | ECO_OPT is true when
            // either bit is set.
            return (GetCurrentOptionFlags() & (int)option) > 0;
        }

        /// <summary>
        /// 指定したオプションが使用可能かどうかを返します。
        /// </summary>
        /// <param name="optionId">オプション識別子</param>
        /// <returns>使用可能ならtrue、使用不可能ならfalse</returns>
        public static bool IsOptionAvailable(string optionId)
        {
            int option_flag;
            try
            {
                option_flag = (int)EnumUtil.Parse<BzTenantOption.Option>(optionId);
            }
            catch (Exception)
            {
                // 未知のオプションが来た場合はオプションなしとし、警告を出力する
                NcLogger.Warning(MethodBase.GetCurrentMethod(),
                    "オプションIDが不正:{0}", optionId);
                // An unknown ID becomes mask 0, which makes the result false.
                option_flag = 0;
            }
            return (GetCurrentOptionFlags() & option_flag) > 0;
        }

        /// <summary>
        /// 指定したオプションリストでオプションが使用可能かどうかを返します。
        /// 保存済みのオプション情報は参照しない。
        /// </summary>
        /// <param name="option">オプション識別子</param>
        /// <param name="optionList">契約オプションリスト</param>
        /// <returns>使用可能ならtrue、使用不可能ならfalse</returns>
        public static bool IsOptionAvailable(Option option, List<TenantServiceOption> optionList)
        {
            // Works only from the given list, using the same availability filter and ID conversion
            // as SaveOption, without reading the registry or cache.
            int option_flag = 0;

            // 契約オプションリストから購入済みの契約オプションIDリストを作成
            List<string> l = GetAvailableOptionIdList(optionList);
            if (l.Count > 0)
            {
                // BitFlagに変換
                option_flag = ConvertOptionIdListToFlags(l);
            }

            return (option_flag & (int)option) > 0;
        }

        /// <summary>
        /// 基本機能オプションが使用可能かどうかを返します。
        /// </summary>
        /// <returns>使用可能ならtrue、使用不可能ならfalse</returns>
        public static bool IsBasicOptionAvailable()
        {
            return (GetCurrentOptionFlags() & (int)Option.ASSET_OPT) > 0;
        }

        /// <summary>
        /// セキュリティ管理オプションが使用可能かどうかを返します。
        /// </summary>
        /// <returns>使用可能ならtrue、使用不可能ならfalse</returns>
        public static bool IsSecurityOptionAvailable()
        {
            int optionFlags = GetCurrentOptionFlags();
            // Security management also counts as available when only the asset option is present.
            return (optionFlags & (int)Option.SECURITY_OPT) > 0 || (optionFlags & (int)Option.ASSET_OPT) > 0;
        }

        /// <summary>
        /// HOPEオプションが使用可能かどうかを返します。
        /// </summary>
        /// <returns>使用可能ならtrue、使用不可能ならfalse</returns>
        public static bool IsHopeOptionAvailable()
        {
            return IsHopeOptionAvailable(GetCurrentOptionFlags());
        }

        /// <summary>
        /// 指定したオプションフラグでHOPEオプションが使用可能かどうかを返します。
        /// </summary>
        /// <param name="optionFlags">オプションフラグ</param>
        /// <returns>使用可能ならtrue、使用不可能ならfalse</returns>
        private static bool IsHopeOptionAvailable(int optionFlags)
        {
            // Either the cloud or the on-premises HOPE bit is enough.
            return (optionFlags & (int)Option.HOPE_OPT_CLOUD) > 0 ||
                (optionFlags & (int)Option.HOPE_OPT_ONPREMISES) > 0;
        }

        /// <summary>
        /// 管理対象端末管理のいずれかのオプションが使用可能かどうかを返します。
        /// </summary>
        /// <returns>使用可能ならtrue、使用不可能ならfalse</returns>
        public static bool IsAnyOptionAvailable()
        {
            // Any bit counts, including the HOPE bits and options such as AD_LINK.
            return GetCurrentOptionFlags() > 0;
        }

        /// <summary>
        /// HOPEオプション以外の何れかのオプションが使用可能かどうかを返します。
        /// </summary>
        /// <returns>使用可能ならtrue、使用不可能ならfalse</returns>
        public static bool IsAnyOptionExceptHopeAvailable()
        {
            int optionFlags = GetCurrentOptionFlags();
            // Only the eight options from ASSET_OPT to SYS_INET_SUPPORT_OPT (bits 0 to 7) are
            // tested, equal to (optionFlags & 0xFF) > 0. The HOPE bits and every option from
            // EXT_ITR_OPT upward are ignored.
            return (optionFlags & (int)Option.ASSET_OPT) > 0 ||
                (optionFlags & (int)Option.SECURITY_OPT) > 0 ||
                (optionFlags & (int)Option.ECO_OPT) > 0 ||
                (optionFlags & (int)Option.SYS_ENV_PROV_OPT) > 0 ||
                (optionFlags & (int)Option.SYS_ENV_UPDATE_OPT) > 0 ||
                (optionFlags & (int)Option.SYS_KITTING_OPT) > 0 ||
                (optionFlags & (int)Option.SYS_RMT_MON_OPT) > 0 ||
                (optionFlags & (int)Option.SYS_INET_SUPPORT_OPT) > 0;
        }
        #endregion

        #region キャッシュ関連メソッド
        /// <summary>
        /// オプションキャッシュをクリアします。
        /// </summary>
        public static void ClearCache()
        {
            lock (lockCache)
            {
                // useCache is left unchanged, so the next GetCurrentOptionFlags reads the registry
                // and, when caching is on and the value is non-empty, caches it again.
                optionFlagsCache = null;
            }
        }
        /// <summary>
        /// 契約オプションリストと保存されている契約オプションを比較し、変動があったかどうかを返す。
        /// </summary>
        /// <param name="optionList">契約オプションリスト</param>
        /// <returns>変動があったか返す</returns>
        public static bool IsOpitonChanged(List<TenantServiceOption> optionList)
        {
            // Compares masks, not lists, so unavailable entries, unknown IDs, duplicates and
            // ordering are not a change. A list with only ECO_OPT available gives 4, which differs
            // from a stored mask of 5.
            int newOptFlags = ConvertOptionIdListToFlags(GetAvailableOptionIdList(optionList));
            int curOptFlags = GetCurrentOptionFlags();
            if (newOptFlags != curOptFlags)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 契約オプション割り当てが保存済みであるかどうか
        /// </summary>
        /// <returns>保存済みならtrue</returns>
        public static bool IsSaved()
        {
            bool savedCache = false;
            if (useCache)
            {
                lock (lockCache)
                {
                    // The cache is consulted only when caching is on; a cleared or never-filled
                    // cache falls through to the registry.
                    savedCache = optionFlagsCache.HasValue;
                }
            }
            if (!savedCache)
            {
                // Saved means the registry value's kind is anything other than KIND_NULL, whatever
                // its content.
                savedCache = !(RegistryUtil.GetRegistryValueKind(RegistryUtil.Hkey.LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey, REGISTRY_ENTRY_PIC2).Equals(
                        RegistryUtil.ValueKind.KIND_NULL));
            }
            return savedCache;
        }

        /// <summary>
        /// 割り当て契約オプションの名称リストを取得する
        /// </summary>
        /// <returns>表示可能なオプション名称のリスト</returns>
        public static List<string> GetOptionNameList()
        {
            // 表示可能なオプション名称を設定
            List<string> strOptionList = new List<string>();
            // optionList is assigned only in SaveOption's console-component branch; until then
            // this returns an empty list.
            if (optionList != null)
            {
                foreach (TenantServiceOption service in optionList)
                {
                    // 非表示対象はViewに渡さない
                    if (!IsHiddenOption(service.OptionId))
                    {
                        // Entries are listed whether or not they are available; only hidden or
                        // unparsable IDs are left out.
                        strOptionList.Add(service.OptionName);
                    }
                }
            }
            return strOptionList;
        }

        /// <summary>
        /// 指定した契約オプションの表示用名称リストを取得する
        /// </summary>
        /// <returns>表示可能なオプション名称のリスト</returns>
        public static List<string> GetDisplayOptionNameList(List<TenantServiceOption> optionList)
        {
            // 表示可能なオプション名称を設定
            List<string> strOptionList = new List<string>();
            // Same filtering as GetOptionNameList but over the given list; a null list throws.
            foreach (TenantServiceOption service in optionList)
            {
                // 非表示対象はViewに渡さない
                if (!IsHiddenOption(service.OptionId))
                {
                    strOptionList.Add(service.OptionName);
                }
            }
            return strOptionList;
        }

        /// <summary>
        /// 指定したオプションIDがHIDDEN_OPTIONSに設定されているかどうか
        /// </summary>
        /// <param name="optionId">オプションID</param>
        /// <returns>非表示対象ならtrue</returns>
        private static bool IsHiddenOption(string optionId)
        {
            BzTenantOption.Option option;
            try
            {
                option = EnumUtil.Parse<BzTenantOption.Option>(optionId);
            }
            catch (System.Exception)
            {
                // 未定義のオプションコードは除外する（隠す）
                return true;
            }
            // An ID that does not parse counts as hidden, so unknown options never reach the view;
            // a parsed ID is hidden only if its value is in HIDDEN_OPTIONS.
            return Array.IndexOf<BzTenantOption.Option>(HIDDEN_OPTIONS, option) >= 0;
        }

        /// <summary>
        /// eラーニングを利用可能かどうか
        /// </summary>
        /// <returns>利用可能ならtrue</returns>
        public static bool IsElearningOptionAvailable()
        {
            // Same single-bit test as IsOptionAvailable(Option.LITERACY_LMS_OPT).
            return (GetCurrentOptionFlags() & (int)Option.LITERACY_LMS_OPT) > 0;
        }

        /// <summary>
        /// DTPを利用可能かどうか
        /// </summary>
        /// <returns>利用可能ならtrue</returns>
        public static bool IsDTPOptionAvailable()
        {
            return (GetCurrentOptionFlags() & (int)Option.DTP_OPT) > 0;
        }

    }
}
