/*
 * Holds the logon-panel settings (three integer flags and three strings) and moves them to and
 * from the LOGONPANEL section through BzClientData_Util. Read pulls the keys CHANGE, MODE, TARGET,
 * USERNAME, PASSWORD, DOMAINNAME and USECOMNAME into the fields, and Write emits the same seven
 * keys from the properties in the same order. The constructor runs InitializeData, so a new object
 * starts at zeros and empty strings. A key that Read cannot fetch leaves that default, or whatever
 * was set before, in place. Both methods keep going past a failed key and report only one overall
 * bool.
 */
using System;
using System.Reflection;
using System.Text;
using Melvato.Common;

namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    #region 統合設定情報管理クラス - ログオンパネル
    /// <summary>
    /// クラス概要説明
    /// </summary>
    /// 
    [Serializable]
    public class BzClientData_LogonPanel : System.ICloneable
    {
        // <summary>ログオンパネル表示</summary>
        protected int logonPanelFlg;

        // <summary>動作モード</summary>
        protected int modeFlg;

        // <summary>ログオン先</summary>
        protected int logonPoint;

        // <summary>ユーザー名</summary>
        protected string userName;

        // <summary>パスワード</summary>
        protected string password;

        // <summary>ドメイン名</summary>
        protected string domainName;

        // <summary>ユーザー名COM使用フラグ</summary>
        protected int useComName;

        /// <summary>コンストラクタ</summary>
        public BzClientData_LogonPanel()
        {
            // Runs the same reset as InitializeData, so a new object never holds null strings
            // before Read fills it.
            InitializeData();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void InitializeData()
        {
            // Resets all seven fields, which lets one object be reused for a fresh read, since
            // Read only overwrites the keys it fetched successfully.
            logonPanelFlg = 0;
            modeFlg = 0;
            logonPoint = 0;
            userName = string.Empty;
            password = string.Empty;
            domainName = string.Empty;
            useComName = 0;
        }

        /// <summary>ログオンパネル表示フラグプロパティ</summary>
        public int LogonPanelFlg
        {
            get { return logonPanelFlg; }
            set { logonPanelFlg = value; }
        }

        /// <summary>動作モード</summary>
        public int ModeFlg
        {
            get { return modeFlg; }
            set { modeFlg = value; }
        }

        /// <summary>ログオン先</summary>
        public int LogonPoint
        {
            get { return logonPoint; }
            set { logonPoint = value; }
        }

        /// <summary>ユーザー名</summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>パスワード</summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>ドメイン名</summary>
        public string DomainName
        {
            get { return domainName; }
            set { domainName = value; }
        }

        /// <summary>ユーザー名COM使用フラグ</summary>
        public int UseComName
        {
            get { return useComName; }
            set { useComName = value; }
        }

        /// <summary>
        /// 設定ファイルの読み出し
        /// </summary>
        /// <param name="pathOrBuffer">設定ファイルのパス or 読み出し元のバッファ</param>
        /// <param name="isBuffer">pathOrBuffer引数について ファイル：false バッファ：true</param>
        /// <returns>true 成功     false 失敗</returns>
        public bool Read(string pathOrBuffer, bool isBuffer)
        {
            // Starts true and can only flip to false; every key is still attempted after an
            // earlier failure, so one missing key does not stop the rest from loading.
            bool retBool = true;
            string wkVal;

            // A nonzero result from ReadData counts as failure, and the field is then left as it
            // was rather than cleared.
            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , "LOGONPANEL", "CHANGE", out wkVal))
            {
                retBool = false;
            }
            else
            {
                // int.TryParse writes straight into the field and yields 0 when the text is not a
                // valid integer, so a present but malformed value such as "abc" stores 0 without
                // making Read return false.
                int.TryParse(wkVal, out logonPanelFlg);
            }

            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , "LOGONPANEL", "MODE", out wkVal))
            {
                retBool = false;
            }
            else
            {
                int.TryParse(wkVal, out modeFlg);
            }

            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , "LOGONPANEL", "TARGET", out wkVal))
            {
                retBool = false;
            }
            else
            {
                int.TryParse(wkVal, out logonPoint);
            }

            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , "LOGONPANEL", "USERNAME", out wkVal))
            {
                retBool = false;
            }
            else
            {
                // String keys are stored exactly as returned, including an empty value, with no
                // trimming or parsing.
                userName = wkVal;
            }

            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , "LOGONPANEL", "PASSWORD", out wkVal))
            {
                retBool = false;
            }
            else
            {
                password = wkVal;
            }

            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , "LOGONPANEL", "DOMAINNAME", out wkVal))
            {
                retBool = false;
            }
            else
            {
                domainName = wkVal;
            }

            if (0 != BzClientData_Util.ReadData(pathOrBuffer, isBuffer
                                                , "LOGONPANEL", "USECOMNAME", out wkVal))
            {
                retBool = false;
            }
            else
            {
                int.TryParse(wkVal, out useComName);
            }

            // True only when all seven ReadData calls returned 0.
            return retBool;
        }

        /// <summary>
        /// 設定ファイルの書き込み
        /// </summary>
        /// <param name="pathOrBuffer">設定ファイルのパス or 書き込み元のバッファ</param>
        /// <param name="isBuffer">pathOrBuffer引数について ファイル：false バッファ：true</param>
        /// <returns>true 成功     false 失敗</returns>
        public bool Write(ref System.Text.StringBuilder pathOrBuffer, bool isBuffer)
        {
            // Captured once so that every warning below is attributed to Write.
            System.Reflection.MethodBase logger = System.Reflection.MethodBase.GetCurrentMethod();
            bool retBool = true;
            string wkVal;

            // Integers go out as their decimal text, e.g. a LogonPanelFlg of 1 becomes "1", which
            // Read turns back into 1 with int.TryParse.
            wkVal = this.LogonPanelFlg.ToString();
            // Each failed key logs a warning naming its section and key and clears retBool, but
            // the remaining keys are still written; a partial write is signalled only by the false
            // result.
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "LOGONPANEL", "CHANGE", wkVal))
            {
                NcLogger.Warning(logger, "WriteData() fails.[LOGONPANEL][CHANGE]");
                retBool = false;
            }

            wkVal = this.ModeFlg.ToString();
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "LOGONPANEL", "MODE", wkVal))
            {
                NcLogger.Warning(logger, "WriteData() fails.[LOGONPANEL][MODE]");
                retBool = false;
            }

            wkVal = this.LogonPoint.ToString();
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "LOGONPANEL", "TARGET", wkVal))
            {
                NcLogger.Warning(logger, "WriteData() fails.[LOGONPANEL][TARGET]");
                retBool = false;
            }

            // The string properties are handed to WriteData without conversion, so whatever the
            // setters last stored is what gets written.
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "LOGONPANEL", "USERNAME", this.UserName))
            {
                NcLogger.Warning(logger, "WriteData() fails.[LOGONPANEL][USERNAME]");
                retBool = false;
            }

            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "LOGONPANEL", "PASSWORD", this.Password))
            {
                NcLogger.Warning(logger, "WriteData() fails.[LOGONPANEL][PASSWORD]");
                retBool = false;
            }

            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "LOGONPANEL", "DOMAINNAME", this.DomainName))
            {
                NcLogger.Warning(logger, "WriteData() fails.[LOGONPANEL][DOMAINNAME]");
                retBool = false;
            }

            wkVal = this.UseComName.ToString();
            if (0 != BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "LOGONPANEL", "USECOMNAME", wkVal))
            {
                NcLogger.Warning(logger, "WriteData() fails.[LOGONPANEL][USECOMNAME]");
                retBool = false;
            }

            return retBool;
        }

        /// <summary>
        /// クローンを作成する(ICloneableインタフェースの実装)
        /// </summary>
        /// <returns>クローンしたオブジェクト</returns>
        public virtual object Clone()
        {
            // A shallow copy is enough here because the fields are ints and strings, and .NET
            // strings are immutable, so changing a property on the clone never affects the
            // original.
            return this.MemberwiseClone();
        }

    } // クラス ClientData_LogonPanel
    #endregion
}
