/*
 * Holds one agent environment record (install path, version strings, client OS, detection names
 * and definition versions, logon user, status, status message, power policy name and similar
 * values) and moves it to and from the ENVINFO section of an INI-style store through
 * BzClientData_Util. Read and Write accept either a file path or an in-memory text buffer, chosen
 * by isBuffer, and visit the same keys in the same order. Neither stops at a failed key; each
 * returns false if any key failed. The constructor calls InitializeData, which puts -1 or
 * uint.MaxValue in the numeric fields and empty strings in the rest. Read also replaces the virus
 * definition version with "-" when the detection name contains an entry of a policy list, and both
 * directions convert line breaks in the status message to and from "<BR>".
 */
namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    using System;
    using Melvato.Common;

    /// <summary>
    /// BzClientEntity 環境情報クラス
    /// </summary>
    [Serializable]
    public class BzClientData_EnvInfo : ICloneable
    {
        /// <summary>
        /// SK実行モード
        /// </summary>
        protected int skRunMode;

        /// <summary>
        /// Agent IPアドレス
        /// </summary>
        protected string ipAddress;

        /// <summary>
        /// サブネット
        /// </summary>
        protected string subnet;

        /// <summary>
        /// Agentが配置されたLANボード該当の MAC アドレス
        /// </summary>
        protected string macAddress;

        /// <summary>
        /// Agentインストールパス
        /// </summary>
        protected string installPath;

        /// <summary>
        /// エージェントバージョン DisplayName
        /// </summary>
        protected string displayName;

        /// <summary>
        /// エージェントバージョン DisplayVersion
        /// </summary>
        protected string displayVersion;

        /// <summary>
        /// エージェントバージョン InternalVersion
        /// </summary>
        protected string internalVersion;

        /// <summary>
        /// エージェントバージョン InternalLevel
        /// </summary>
        protected string internalLevel;

        /// <summary>
        /// エージェントバージョン BuildNO
        /// </summary>
        protected string buildNO;

        /// <summary>
        /// Agent有効機能
        /// </summary>
        protected string enableFunction;

        /// <summary>
        /// クライアントOS
        /// </summary>
        protected string clientOS;

        /// <summary>
        /// エージェント（AU）バージョン
        /// </summary>
        protected string auVersion;

        /// <summary>
        /// シークレットドライブ使用率
        /// </summary>
        protected int diskUse;

        /// <summary>
        /// ウイルス検知名
        /// </summary>
        protected string virusName;

        /// <summary>
        /// ウイルス定義ファイルバージョン
        /// </summary>
        protected string virusPattern;

        /// <summary>
        /// スパイ検知名
        /// </summary>
        protected string spyName;

        /// <summary>
        /// スパイ定義ファイルバージョン
        /// </summary>
        protected string spyPattern;

        /// <summary>
        /// 端末を操作したユーザ
        /// </summary>
        protected string logonUser;

        /// <summary>
        /// ステータス
        /// </summary>
        protected uint skStatus;

        /// <summary>
        /// ステータスメッセージ
        /// </summary>
        protected string skRetMessage;

        /// <summary>
        /// 現在の電源ポリシー名
        /// </summary>
        protected string currentPowerPolicyName;

        /// <summary>
        /// Initializes a new instance of the <see cref="BzClientData_EnvInfo"/> class.
        /// コンストラクタ
        /// </summary>
        public BzClientData_EnvInfo()
        {
            // The constructor takes every field value from InitializeData, so a new instance and a
            // reset one hold the same defaults.
            this.InitializeData();
        }

        /// <summary>
        /// Initializea data.
        /// 初期化
        /// </summary>
        public void InitializeData()
        {
            // Read overwrites these numeric defaults only when ReadData reports success. A key
            // that is present but not numeric still becomes 0, because TryParse outputs 0 on
            // failure. A key missing from a buffer also becomes 0, because the buffer reader
            // counts it as success with an empty value.
            this.skRunMode = -1;
            this.diskUse = -1;
            // Write emits this default as "4294967295", and uint.TryParse in Read turns that back
            // into uint.MaxValue, so an unset status survives a write and read round trip.
            this.skStatus = uint.MaxValue;
            // Strings start empty rather than null, so Write passes empty values for anything
            // never set or read.
            this.enableFunction = string.Empty;
            this.ipAddress = string.Empty;
            this.subnet = string.Empty;
            this.macAddress = string.Empty;
            this.installPath = string.Empty;
            this.displayName = string.Empty;
            this.displayVersion = string.Empty;
            this.internalVersion = string.Empty;
            this.internalLevel = string.Empty;
            this.buildNO = string.Empty;
            this.clientOS = string.Empty;
            this.auVersion = string.Empty;
            this.virusName = string.Empty;
            this.virusPattern = string.Empty;
            this.spyName = string.Empty;
            this.spyPattern = string.Empty;
            this.logonUser = string.Empty;
            this.skRetMessage = string.Empty;
            this.currentPowerPolicyName = string.Empty;
        }

        /// <summary>
        /// Gets or sets the SK execution mode.
        /// SK 実行モードを取得・設定します。
        /// </summary>
        public int SkRunMode
        {
            get { return this.skRunMode; }
            set { this.skRunMode = value; }
        }

        /// <summary>
        /// Gets or sets the IP address.
        /// IP アドレスを取得・設定します。
        /// </summary>
        public string IPAddress
        {
            get { return this.ipAddress; }
            set { this.ipAddress = value; }
        }

        /// <summary>
        /// Gets or sets the subnet.
        /// サブネットを取得・設定します。
        /// </summary>
        public string Subnet
        {
            get { return this.subnet; }
            set { this.subnet = value; }
        }

        /// <summary>
        /// Gets or sets the MAC address.
        /// MACアドレスを取得・設定します。
        /// </summary>
        public string MACAddress
        {
            get { return this.macAddress; }
            set { this.macAddress = value; }
        }

        /// <summary>
        /// Gets or sets the installation path.
        /// インストールパスを取得・設定します。
        /// </summary>
        public string InstallPath
        {
            get { return this.installPath; }
            set { this.installPath = value; }
        }

        /// <summary>
        /// Gets or sets the display name.
        /// 表示名を取得・設定します。
        /// </summary>
        public string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }

        /// <summary>
        /// Gets or sets the display version.
        /// 表示バージョンを取得・設定します。
        /// </summary>
        public string DisplayVersion
        {
            get { return this.displayVersion; }
            set { this.displayVersion = value; }
        }

        /// <summary>
        /// Gets or sets the internal version.
        /// 内部バージョンを取得・設定します。
        /// </summary>
        public string InternalVersion
        {
            get { return this.internalVersion; }
            set { this.internalVersion = value; }
        }

        /// <summary>
        /// Gets or sets the internal level.
        /// 内部レベルを取得・設定します。
        /// </summary>
        public string InternalLevel
        {
            get { return this.internalLevel; }
            set { this.internalLevel = value; }
        }

        /// <summary>
        /// Gets or sets the build number.
        /// ビルド番号を取得・設定します。
        /// </summary>
        public string BuildNO
        {
            get { return this.buildNO; }
            set { this.buildNO = value; }
        }

        /// <summary>
        /// Gets or sets the enable function.
        /// 有効機能を取得・設定します。
        /// </summary>
        public string EnableFunction
        {
            get { return this.enableFunction; }
            set { this.enableFunction = value; }
        }

        /// <summary>
        /// Gets or sets the client OS.
        /// クライアントOSを取得・設定します。
        /// </summary>
        public string ClientOS
        {
            get { return this.clientOS; }
            set { this.clientOS = value; }
        }

        /// <summary>
        /// Gets or sets the AU version.
        /// エージェント（AU）バージョンを取得・設定します。
        /// </summary>
        public string AUVersion
        {
            get { return this.auVersion; }
            set { this.auVersion = value; }
        }

        /// <summary>
        /// Gets or sets the disk use.
        /// シークレットドライブ使用率を取得・設定します。
        /// </summary>
        public int DiskUse
        {
            get { return this.diskUse; }
            set { this.diskUse = value; }
        }

        /// <summary>
        /// Gets or sets the virus name.
        /// ウィルス名を取得・設定します。
        /// </summary>
        public string VirusName
        {
            get { return this.virusName; }
            set { this.virusName = value; }
        }

        /// <summary>
        /// Gets or sets the virus pattern.
        /// ウィルスパターンを取得・設定します。
        /// </summary>
        public string VirusPattern
        {
            get { return this.virusPattern; }
            set { this.virusPattern = value; }
        }

        /// <summary>
        /// Gets or sets the spy name.
        /// スパイ名を取得・設定します。
        /// </summary>
        public string SpyName
        {
            get { return this.spyName; }
            set { this.spyName = value; }
        }

        /// <summary>
        /// Gets or sets the spy pattern.
        /// スパイパターンを取得・設定します。
        /// </summary>
        public string SpyPattern
        {
            get { return this.spyPattern; }
            set { this.spyPattern = value; }
        }

        /// <summary>
        /// Gets or sets the logon user.
        /// ログオンユーザを取得・設定します。
        /// </summary>
        public string LogonUser
        {
            get { return this.logonUser; }
            set { this.logonUser = value; }
        }

        /// <summary>
        /// Gets or sets the SK status.
        /// SKステータスを取得・設定します。
        /// </summary>
        public uint SkStatus
        {
            get { return this.skStatus; }
            set { this.skStatus = value; }
        }

        /// <summary>
        /// Gets or sets the SK return message.
        /// SK メッセージを取得・設定します。
        /// </summary>
        public string SkRetMessage
        {
            get { return this.skRetMessage; }
            set { this.skRetMessage = value; }
        }

        /// <summary>
        /// Gets or sets the current power policy name.
        /// 現在の電源ポリシー名を取得・設定します。
        /// </summary>
        public string CurrentPowerPolicyName
        {
            get { return this.currentPowerPolicyName; }
            set { this.currentPowerPolicyName = value; }
        }

        /// <summary>
        /// Reads the specified path or buffer.
        /// Bz クライアント INI 環境情報データの内部情報を読み込みます。
        /// </summary>
        /// <param name="pathOrBuffer">Bz クライアントデータデータのパス。または、ファイルバッファ。</param>
        /// <param name="isBuffer">if set to <c>true</c> [is buffer].</param>
        /// <returns>リターンコード。</returns>
        public bool Read(string pathOrBuffer, bool isBuffer)
        {
            // ret only moves from true to false. Each key is read on its own, a failure on one
            // does not stop the rest, and the caller learns only that at least one key failed.
            bool ret = true;
            string data;

            // [ENVINFO]
            // SKRUNMODE=0
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "SKRUNMODE", out data) != 0)
            {
                // On failure SkRunMode keeps its current value, which is -1 after construction or
                // InitializeData.
                ret = false;
            }
            else
            {
                int val;
                // The parse result is ignored, so an empty or non-numeric value gives 0. Example:
                // SKRUNMODE=2 stores 2, while SKRUNMODE= stores 0.
                int.TryParse(data, out val);
                this.SkRunMode = val;
            }

            // IPADDRESS=192.168.2.1
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "IPADDRESS", out data) != 0)
            {
                ret = false;
            }

            // String fields are assigned even when ReadData failed. Both read paths set data to an
            // empty string before trying, so a failed key clears the field rather than keeping its
            // old value.
            this.IPAddress = data;

            // SUBNET=192.168.2.0
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "SUBNET", out data) != 0)
            {
                ret = false;
            }

            this.Subnet = data;

            // MACADDRESS=01:23:45:80
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "MACADDRESS", out data) != 0)
            {
                ret = false;
            }

            this.MACAddress = data;

            // INSTPATH=c:\Program Files\Agent
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "INSTPATH", out data) != 0)
            {
                ret = false;
            }

            this.InstallPath = data;

            // DISPLAYNAME=???
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "DISPLAYNAME", out data) != 0)
            {
                ret = false;
            }

            this.DisplayName = data;

            // DISPLAYVERSION=87.32.131.0
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "DISPLAYVERSION", out data) != 0)
            {
                ret = false;
            }

            this.DisplayVersion = data;

            // INTERNALVERSION=87.32.131
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "INTERNALVERSION", out data) != 0)
            {
                ret = false;
            }

            this.InternalVersion = data;

            // INTERNALLEVEL=STD
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "INTERNALLEVEL", out data) != 0)
            {
                ret = false;
            }

            this.InternalLevel = data;

            // BUILDNO=0
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "BUILDNO", out data) != 0)
            {
                ret = false;
            }

            this.BuildNO = data;

            // ENABLEFUNCTION=software,delone
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "ENABLEFUNCTION", out data) != 0)
            {
                ret = false;
            }

            this.EnableFunction = data;

            // CLIENTOS=Windows Server 2003
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "CLIENTOS", out data) != 0)
            {
                ret = false;
            }

            this.ClientOS = data;

            // AUVERSION=
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "AUVERSION", out data) != 0)
            {
                ret = false;
            }

            this.AUVersion = data;

            // DISKUSE=
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "DISKUSE", out data) != 0)
            {
                ret = false;
            }
            else
            {
                // DISKUSE follows the same rule as SKRUNMODE: a failed read keeps the previous
                // value (-1 after initialisation), and an empty or non-numeric value becomes 0.
                int val;
                int.TryParse(data, out val);
                this.DiskUse = val;
            }

            // VIRUSNAME=
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "VIRUSNAME", out data) != 0)
            {
                ret = false;
            }

            this.VirusName = data;

            // VIRUSPATTERN=
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "VIRUSPATTERN", out data) != 0)
            {
                ret = false;
            }

            this.VirusPattern = data;

            // VirusNameListの内容と一致していた場合、パターンファイルのバージョンを"-"に置き換える
            var virusNameList = NcPolicy.GetValueAsArray("/Agent/BzClientData/EnvInfo/VirusNameList", ",");

            // This check has to run after both VIRUSNAME and VIRUSPATTERN have been read;
            // otherwise the later assignment to VirusPattern would overwrite the "-". The list is
            // read from the policy with "," passed as the separator.
            foreach (string virusItem in virusNameList)
            {
                // The test is a case-insensitive substring match. With list entry "worm", the
                // VirusName "Sample.Worm" contains it at index 7, so the pattern becomes "-". An
                // empty list entry matches every name, since IndexOf returns 0 for an empty
                // string.
                if (this.VirusName.IndexOf(virusItem, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // Only the in-memory VirusPattern changes here, but Write later stores it
                    // under VIRUSPATTERN, so a read followed by a write keeps the "-" in the
                    // stored data.
                    this.VirusPattern = "-";
                    // The loop stops at the first match; any further match could only set the same
                    // "-".
                    break;
                }
            }

            // SPYNAME=
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "SPYNAME", out data) != 0)
            {
                ret = false;
            }

            this.SpyName = data;

            // SPYPATTERN=
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "SPYPATTERN", out data) != 0)
            {
                ret = false;
            }

            this.SpyPattern = data;

            // LOGONUSER=Administrator
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "LOGONUSER", out data) != 0)
            {
                ret = false;
            }

            this.LogonUser = data;

            // SKSTATUS=0
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "SKSTATUS", out data) != 0)
            {
                ret = false;
            }
            else
            {
                uint val;
                // SKSTATUS is parsed as unsigned, so a negative text such as "-1" fails TryParse
                // and stores 0, not uint.MaxValue.
                uint.TryParse(data, out val);
                this.SkStatus = val;
            }

            // SKRETMESSAGE=Available
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "SKRETMESSAGE", out data) != 0)
            {
                ret = false;
            }

            // Write flattened the message with TransCRLFtoBR, since the buffer reader ends a value
            // at the first newline. Converting "<BR>" back here restores the CRLF breaks; for
            // example, "Disk<BR>Full" becomes "Disk\r\nFull".
            data = BzClientData_Util.TransBRtoCRLF(data);
            this.SkRetMessage = data;

            // CURRENTPOWERPOLICYNAME=DEFAULT_POLICY_HIGH_PERFORMANCE
            if (BzClientData_Util.ReadData(pathOrBuffer, isBuffer, "ENVINFO", "CURRENTPOWERPOLICYNAME", out data) != 0)
            {
                ret = false;
            }

            this.CurrentPowerPolicyName = data;
            // true only if every key in the section was read without an error code.
            return ret;
        }

        /// <summary>
        /// Writes the specified path or buffer.
        /// Bz クライアント INI 環境情報データの内部情報を書き込みます。
        /// </summary>
        /// <param name="pathOrBuffer">Bz クライアントデータデータのパス。または、ファイルバッファ。</param>
        /// <param name="isBuffer">if set to <c>true</c> [is buffer].</param>
        /// <returns>リターンコード。</returns>
        public bool Write(ref System.Text.StringBuilder pathOrBuffer, bool isBuffer)
        {
            // Like Read, Write attempts every key and returns false if any WriteData call failed.
            // Keys written before and after a failure stay written.
            bool ret = true;
            string data;

            // [EnvInfo]
            // SKRUNMODE=0
            data = this.SkRunMode.ToString();
            // In buffer mode, the first call on an empty builder finds no [ENVINFO] section and
            // appends "[ENVINFO]\nSKRUNMODE=-1\n" for a freshly initialised object. Each later key
            // goes to the end of that section, so keys appear in the order written here. The
            // builder is passed by ref because WriteData may replace it with a new instance.
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "SKRUNMODE", data) != 0)
            {
                ret = false;
            }

            // IPADDRESS=192.168.2.1
            data = this.IPAddress;
            // String fields are passed through unchanged; only SKRETMESSAGE is converted, so the
            // other values are expected to be single-line.
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "IPADDRESS", data) != 0)
            {
                ret = false;
            }

            // SUBNET=192.168.2.0
            data = this.Subnet;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "SUBNET", data) != 0)
            {
                ret = false;
            }

            // MACADDRESS=01:23:45:80
            data = this.MACAddress;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "MACADDRESS", data) != 0)
            {
                ret = false;
            }

            // INSTPATH=c:\Program Files\Agent
            data = this.InstallPath;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "INSTPATH", data) != 0)
            {
                ret = false;
            }

            // DISPLAYNAME=??
            data = this.DisplayName;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "DISPLAYNAME", data) != 0)
            {
                ret = false;
            }

            // DISPLAYVERSION=87.32.131.0
            data = this.DisplayVersion;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "DISPLAYVERSION", data) != 0)
            {
                ret = false;
            }

            // INTERNALVERSION=87.32.131
            data = this.InternalVersion;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "INTERNALVERSION", data) != 0)
            {
                ret = false;
            }

            // INTERNALLEVEL=STD
            data = this.InternalLevel;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "INTERNALLEVEL", data) != 0)
            {
                ret = false;
            }

            // BUILDNO=0
            data = this.BuildNO;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "BUILDNO", data) != 0)
            {
                ret = false;
            }

            // ENABLEFUNCTION=software,delone
            data = this.EnableFunction;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "ENABLEFUNCTION", data) != 0)
            {
                ret = false;
            }

            // CLIENTOS=Windows Server 2003
            data = this.ClientOS;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "CLIENTOS", data) != 0)
            {
                ret = false;
            }

            // AUVERSION=
            data = this.AUVersion;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "AUVERSION", data) != 0)
            {
                ret = false;
            }

            // DISKUSE=
            data = this.DiskUse.ToString();
            // DiskUse is written with int.ToString, so the -1 default is stored as "-1", and Read
            // parses it back to -1.
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "DISKUSE", data) != 0)
            {
                ret = false;
            }

            // VIRUSNAME=
            data = this.VirusName;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "VIRUSNAME", data) != 0)
            {
                ret = false;
            }

            // VIRUSPATTERN=
            data = this.VirusPattern;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "VIRUSPATTERN", data) != 0)
            {
                ret = false;
            }

            // SPYNAME=
            data = this.SpyName;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "SPYNAME", data) != 0)
            {
                ret = false;
            }

            // SPYPATTERN=
            data = this.SpyPattern;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "SPYPATTERN", data) != 0)
            {
                ret = false;
            }

            // LOGONUSER=Administrator
            data = this.LogonUser;
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "LOGONUSER", data) != 0)
            {
                ret = false;
            }

            // SKSTATUS=0
            data = this.SkStatus.ToString();
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "SKSTATUS", data) != 0)
            {
                ret = false;
            }

            // SKRETMESSAGE=Available
            data = this.SkRetMessage;
            // The message is flattened before writing because a raw newline would end the value
            // early when a buffer is read back. Only CRLF pairs are converted; a lone "\n" is
            // written unchanged.
            data = BzClientData_Util.TransCRLFtoBR(data);
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "SKRETMESSAGE", data) != 0)
            {
                ret = false;
            }

            // CURRENTPOWERPOLICYNAME=DEFAULT_POLICY_HIGH_PERFORMANCE
            data = this.CurrentPowerPolicyName.ToString();
            if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, "ENVINFO", "CURRENTPOWERPOLICYNAME", data) != 0)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// クローンオブジェクトを返す
        /// </summary>
        /// <returns>クローンオブジェクト</returns>
        public virtual object Clone()
        {
            // MemberwiseClone makes a shallow copy. Every field here is a value type or an
            // immutable string, so the copy and the original share no state that can change
            // through either one.
            return this.MemberwiseClone();
        }
    }
}
