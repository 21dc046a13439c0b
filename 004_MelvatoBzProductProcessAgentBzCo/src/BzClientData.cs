/*
 * Holds a client's control settings as eleven section objects and moves them all to or from a
 * single file path or text buffer in one call. The constructor fills every section through
 * InitializeData, and the properties expose or replace single sections. Read and Write visit the
 * sections in the same fixed order and hand each one the same path or buffer plus the isBuffer
 * flag. They log any section that fails, carry on with the rest, and return 0 or
 * BzReturnCode.ERR_FILEIO. When writing to a path, Write first empties the file. Clone copies the
 * container and then swaps in each section's own Clone result.
 */
using System;

using System.IO;
using System.Diagnostics;
using System.Reflection;

using System.Text;			// StringBuilder

using Melvato.Common;

namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    /// <summary>
    /// [Serializable] makes the runtime serializer include every field, so each section type held
    /// below has to be serializable too for that to succeed.
    /// </summary>
    [Serializable]
    public class BzClientData : ICloneable
    {
        /// <summary>
        /// BIOS and UEFI take the implicit values 0 and 1.
        /// </summary>
        public enum BootKind
        {
            BIOS,
            UEFI,
        }

        /// <summary>
        /// MemberwiseClone alone would leave the copy and the original pointing at the same section
        /// objects, so each of the eleven sections is replaced with the result of its own Clone().
        /// If any section has been set to null through its property, the matching Clone() call
        /// throws NullReferenceException. The casts expect each Clone() to return its own section
        /// type; anything else throws InvalidCastException.
        /// </summary>
        public virtual Object Clone()
        {
            BzClientData oAns = (BzClientData)this.MemberwiseClone();

            oAns.EnvInfo = (BzClientData_EnvInfo)this.envInfo.Clone();
            oAns.Information = (BzClientData_Information)this.information.Clone();
            oAns.LogonPanel = (BzClientData_LogonPanel)this.logonPanel.Clone();
            oAns.MultiBoot = (BzClientData_MultiBoot)this.multiBoot.Clone();
            oAns.ConsoleDisplay = (BzClientData_ConsoleDisplay)this.consoleDisplay.Clone();
            oAns.MultiEnv = (BzClientData_MultiEnv)this.multiEnv.Clone();
            oAns.Power = (BzClientData_Power)this.power.Clone();
            oAns.ConsoleManage = (BzClientData_ConsoleManage)this.consoleManage.Clone();
            oAns.DriverHighspeed = (BzClientData_DriverHighspeed)this.driverHighspeed.Clone();
            oAns.Ramdisk = (BzClientData_Ramdisk)this.ramdisk.Clone();
            oAns.Mout = (BzClientData_Mout)this.mout.Clone();

            return oAns;
        }

        //----------------------------------------------------------------------------
        // スキップクライアント用の定数値
        //----------------------------------------------------------------------------
		public const int SKCL_BIOS_NOTRESTORE		=	0;	// 初回起動時にも行わない
		public const int SKCL_BIOS_RESTORE			=	1;	// 初回起動時にも行う

        /// <summary>
        /// The mode codes run from 0 to 11 with no gaps. The weekly codes 3 to 9 go Sunday through
        /// Saturday in the same order as System.DayOfWeek, so SKCL_MODE_RECOVER_SUNDAY +
        /// (int)DayOfWeek.Tuesday gives 3 + 2 = 5, which is SKCL_MODE_RECOVER_TUESDAY.
        /// </summary>
        public const int SKCL_MODE_RECOVER_EVERYTIME = 0; 		// 起動時に毎回復元
        public const int SKCL_MODE_UPDATE = 1;          	// 自動更新
        public const int SKCL_MODE_RECOVER_EVERYDAY = 2;   		// 毎日復元
        public const int SKCL_MODE_RECOVER_SUNDAY = 3;  		// 毎週復元
        public const int SKCL_MODE_RECOVER_MONDAY = 4;   		// 毎週復元
        public const int SKCL_MODE_RECOVER_TUESDAY = 5;  		// 毎週復元
        public const int SKCL_MODE_RECOVER_WEDNESDAY = 6;  		// 毎週復元
        public const int SKCL_MODE_RECOVER_THURSDAY = 7;  		// 毎週復元
        public const int SKCL_MODE_RECOVER_FRIDAY = 8;  		// 毎週復元
        public const int SKCL_MODE_RECOVER_SATURDAY = 9;  		// 毎週復元
        public const int SKCL_MODE_RECOVER_MANUAL = 10;	// 手動復元
		/// <summary>
		/// This is 11, the same number that InformationData.FireType.Install takes.
		/// </summary>
		public const int SKCL_MODE_NOINSTALL = 11;

		public const int SKCL_ONETIME_NO			=	0;	// 一時変更フィールド動作なし
		public const int SKCL_ONETIME_ENVSAVE		=	1;	// 次回起動時の環境を保持
		public const int SKCL_ONETIME_FORCERECOVER	=	2;	// 次回の強制復元

		/// <summary>
		/// The repair types run from 0 to 4, and the RESTORE_TYPE_* constants further down alias
		/// them one to one.
		/// </summary>
		public const int SKCL_REPAIRTYPE_PARTITION	=	0;	// パーティション修復
		public const int SKCL_REPAIRTYPE_FILEFOLDER	=	1;	// ファイル修復
		public const int SKCL_REPAIRTYPE_NOINSTALL	=	2;	// 修復機能なし
		public const int SKCL_REPAIRTYPE_MULTIENV	=	3;	// マルチ環境間復元
		public const int SKCL_REPAIRTYPE_IGNORE		=	4;	// 修復機能なしにより、配信処理は行わない

		public const int SKCL_OSKIND_MULTIBOOT		=	0;	// マルチOS
		public const int SKCL_OSKIND_SINGLEOS		=	1;	// シングルOS

		public const int SKCL_REMOTELOGONTYPE_SKGINA	=	0;	// ＳＫＧＩＮＡを使ったリモートログオン処理
		public const int SKCL_REMOTELOGONTYPE_SLFLOGON	=	1;	// ＳＬＦＬＯＧＯＮを使ったリモートログオン処理
        public const int SKCL_PREFETCH_OFF = 0;				// ＣＰＦ取得を行わない
        public const int SKCL_PREFETCH_ON = 1;				// ＣＰＦ取得を行う

		/// <summary>
		/// BzClientData_Disk starts every disk at SKCL_SKDISK_FORMAT_FAT16 (0) and
		/// SKCL_SKDISK_PARTITION_NON (0), so an unfilled disk reads as FAT16 with no protected
		/// partition.
		/// </summary>
		public const int SKCL_SKDISK_FORMAT_FAT16	=	0;	// ＦＡＴ１６
		public const int SKCL_SKDISK_FORMAT_FAT32	=	1;	// ＦＡＴ３２
		public const int SKCL_SKDISK_FORMAT_NTFS	=	2;	// ＮＴＦＳ
		public const int SKCL_SKDISK_FORMAT_OTHER	=	3;	// Ａ＿ＦＡＴ、ＦＡＴ１２、ＨＰＦＳなど
		public const int SKCL_SKDISK_FORMAT_NON		=	4;	// パーティションなし

		public const int SKCL_SKDISK_PARTITION_NON			=	0;	// 保護パーティションなし
		public const int SKCL_SKDISK_PARTITION_PROTECT		=	1;	// 保護パーティション
		public const int SKCL_SKDISK_PARTITION_NOTPROTECT	=	2;	// 保護無しパーティション
		public const int SKCL_SKDISK_PARTITION_NOTSUPPORTED	=	3;	// 保護ディスクでは未サポート

		public const int SKCL_LP_USERANDLOGON	=	0;	// ユーザとパスワードを入力させる画面を表示
		public const int SKCL_LP_AUTOLOGON		=	1;	// 自動ログオン後ディスクトップを表示
		public const int SKCL_LP_NOTDISPLAY		=	2;	// 終了

		public const int SKCL_LOGONPOINT_LOCAL		=	0;	// ローカルにログオン
		public const int SKCL_LOGONPOINT_DOMAIN		=	1;	// ドメインにログオン
		/// <summary>
		/// This value jumps to 9, so 2 to 8 have no name in this group.
		/// </summary>
		public const int SKCL_LOGONPOINT_NOTSET		=	9;	// 未選択（終了行為）

        //----------------------------------------------------------------------------
        // 復元タイプ (RESTORE:TYPE) / 復元モード (RESTORE:MODE) の名前付き定数
        //----------------------------------------------------------------------------
        public const int RESTORE_TYPE_OS_RECOVERY = SKCL_REPAIRTYPE_PARTITION;          // OS復元
        /// <summary>
        /// Each RESTORE_TYPE_* is defined from an SKCL_REPAIRTYPE_* constant rather than a literal,
        /// so the two sets keep the same numbers. RESTORE_TYPE_USER_INITIALIZE is 1 because
        /// SKCL_REPAIRTYPE_FILEFOLDER is 1.
        /// </summary>
        public const int RESTORE_TYPE_USER_INITIALIZE = SKCL_REPAIRTYPE_FILEFOLDER;     // ユーザー初期化
        public const int RESTORE_TYPE_RECOVERY_RESERVE = SKCL_REPAIRTYPE_NOINSTALL;     // 再インストール
        public const int RESTORE_TYPE_BOOTPOINT_RESTORE = SKCL_REPAIRTYPE_MULTIENV;     // 起動ポイント復元
        public const int RESTORE_TYPE_LAST_RITEM_RECOVERY = SKCL_REPAIRTYPE_IGNORE;     // 最終復元

        /// <summary>
        /// RESTORE_MODE_* numbering runs from 0 to 10 on its own and overlaps SKCL_MODE_*. For
        /// example, 2 is RESTORE_MODE_RECOVERY_QUICK here but SKCL_MODE_RECOVER_EVERYDAY above, so
        /// the field a number came from decides which table applies.
        /// </summary>
        public const int RESTORE_MODE_NORMAL = 0;
        public const int RESTORE_MODE_RECOVERY_NORMAL = 1;
        public const int RESTORE_MODE_RECOVERY_QUICK = 2;
        public const int RESTORE_MODE_RECOVERY_HOMECUSTOM = 3;
        public const int RESTORE_MODE_RECOVERY_SANITIZE = 4;
        public const int RESTORE_MODE_RECOVERY_SANITIZE_INI = 5;
        public const int RESTORE_MODE_RECOVERY_FORMAT = 6;
        public const int RESTORE_MODE_RECOVERY_FORMAT_INI = 7;
        public const int RESTORE_MODE_RECOVERY_PARTITION = 8;
        public const int RESTORE_MODE_RECOVERY_MASTER = 9;
        public const int RESTORE_MODE_RECOVERY_MASTER_INI = 10;

        /// <summary>
        /// Information セクションの値 (RESTORE:TYPE, MODE, ONETIMEACTION) の名前。
        /// </summary>
        public static class InformationData
        {
            /// <summary>RESTORE:TYPE / DEFAULTTYPE / PREVTYPE</summary>
            public enum UpdateType
            {
                /// <summary>
                /// The members take the SKCL_REPAIRTYPE_* values, so casting between this enum and
                /// the stored int keeps the number. SKCL_REPAIRTYPE_FILEFOLDER (1) has no member
                /// here, so casting 1 gives an unnamed UpdateType, and Enum.IsDefined reports false
                /// for it.
                /// </summary>
                Repaire = SKCL_REPAIRTYPE_PARTITION,
                Backup = SKCL_REPAIRTYPE_NOINSTALL,
                Unsettled = SKCL_REPAIRTYPE_MULTIENV,
                Nothing = SKCL_REPAIRTYPE_IGNORE,
            }

            /// <summary>RESTORE:MODE</summary>
            public enum FireType
            {
                /// <summary>
                /// Only 0 and 11 are named. Casting any other SKCL_MODE_* value, such as 5 for
                /// Tuesday, gives an unnamed FireType.
                /// </summary>
                Nomal = SKCL_MODE_RECOVER_EVERYTIME,
                Install = SKCL_MODE_NOINSTALL,
            }

            /// <summary>起動時の RESTORE:MODE</summary>
            public enum StartMode
            {
                /// <summary>
                /// Normal is 0 through RESTORE_MODE_NORMAL and is the only named start mode.
                /// </summary>
                Normal = RESTORE_MODE_NORMAL,
            }

            /// <summary>RESTORE:ONETIMEACTION</summary>
            public enum OneTime
            {
                /// <summary>
                /// The members carry the SKCL_ONETIME_* numbers 0, 1 and 2, so casts to and from
                /// the stored int keep the value.
                /// </summary>
                Nothing = SKCL_ONETIME_NO,
                RepairPoint = SKCL_ONETIME_ENVSAVE,
                ForceRestore = SKCL_ONETIME_FORCERECOVER,
            }
        }

        /// <summary>
        /// MultiEnv セクションの値 (MEPOINT) の名前。
        /// </summary>
        public static class MultiEnvEnalbleData
        {
            /// <summary>
            /// These two values are plain literals, not tied to any constant in this class.
            /// </summary>
            public enum Point
            {
                None = 0,
                QuickPoint = 1,
            }
        }

        //----------------------------------------------------------------------------
        // _INF.datファイル用
        //----------------------------------------------------------------------------
        public const uint _INF_STATUSFLG_DRIVERHIGHSPEEDMODE = 0x1;	// ハイスピードモードで立ち上がっている

        //----------------------------------------------------------------------------
        // SPW構造体
        //----------------------------------------------------------------------------
        public const uint _SPW_SUSPENDMODE_NONE = 0;		// 通常の終了処理
        /// <summary>
        /// Unlike these uint mode values, _INF_STATUSFLG_DRIVERHIGHSPEEDMODE above is a single bit,
        /// 0x1, so it is tested with (flags &amp; 0x1) != 0 rather than by equality.
        /// </summary>
        public const uint _SPW_SUSPENDMODE_STANDBY = 1;		// スタンバイに移行
        public const uint _SPW_SUSPENDMODE_SHUTDOWN = 2;		// 復帰したときにシャットダウンを行う

        // データ領域（バイナリーファイルの内容）
        protected BzClientData_EnvInfo				envInfo;
        /// <summary>
        /// Read, Write and Clone work on these protected fields directly. After construction none
        /// of them is null unless a setter or a subclass stores null.
        /// </summary>
        protected BzClientData_Information			information;
        protected BzClientData_LogonPanel			logonPanel;
        protected BzClientData_MultiBoot			multiBoot;
        protected BzClientData_ConsoleDisplay		consoleDisplay;
        protected BzClientData_MultiEnv				multiEnv;
        protected BzClientData_Power				power;
        protected BzClientData_ConsoleManage		consoleManage;
        protected BzClientData_DriverHighspeed		driverHighspeed;
        protected BzClientData_Ramdisk				ramdisk;
        protected BzClientData_Mout					mout;

        /// <summary>
        /// The constructor calls InitializeData so every section exists before any Read, Write or
        /// Clone touches it.
        /// </summary>
        public BzClientData()
        {
            this.InitializeData();
        }

        /// <summary>
        /// Replaces every section with a new default instance, discarding whatever an earlier Read
        /// or setter put there. Section objects handed out earlier through the properties keep
        /// their data but are no longer attached to this object.
        /// </summary>
        public void InitializeData()
        {
            envInfo = new BzClientData_EnvInfo();
            information = new BzClientData_Information();
            logonPanel = new BzClientData_LogonPanel();
            multiBoot = new BzClientData_MultiBoot();
            consoleDisplay = new BzClientData_ConsoleDisplay();
            consoleManage = new BzClientData_ConsoleManage();
            multiEnv = new BzClientData_MultiEnv();
            power = new BzClientData_Power();
            driverHighspeed = new BzClientData_DriverHighspeed();
            ramdisk = new BzClientData_Ramdisk();
            mout = new BzClientData_Mout();
        }

        /// <summary>
        /// Each property hands out the live section object, so changes made through it show up in
        /// later Write calls. The setters accept any reference, including null, and a null section
        /// makes Clone, Read or Write throw when they reach it.
        /// </summary>
        public BzClientData_EnvInfo EnvInfo
        {
            get { return envInfo;  }
            set { envInfo = value;  }
        }

        public BzClientData_Information Information
        {
            get { return information; }
            set { information = value; }
        }

        public BzClientData_LogonPanel LogonPanel
        {
            get { return logonPanel; }
            set { logonPanel = value; }
        }

        public BzClientData_MultiBoot MultiBoot
        {
            get { return multiBoot; }
            set { multiBoot = value; }
        }

        public BzClientData_ConsoleDisplay ConsoleDisplay
        {
            get { return consoleDisplay; }
            set { consoleDisplay = value; }
        }

        public BzClientData_MultiEnv MultiEnv
        {
            get { return multiEnv; }
            set { multiEnv = value; }
        }

        public BzClientData_Power Power
        {
            get { return power; }
            set { power = value; }
        }

        public BzClientData_ConsoleManage ConsoleManage
        {
            get { return consoleManage; }
            set { consoleManage = value; }
        }

        public BzClientData_DriverHighspeed DriverHighspeed
        {
            get { return driverHighspeed; }
            set { driverHighspeed = value; }
        }

        public BzClientData_Ramdisk Ramdisk
        {
            get { return ramdisk; }
            set { ramdisk = value; }
        }

        public BzClientData_Mout Mout
        {
            get { return mout; }
            set { mout = value; }
        }

        /// <summary>
        /// Every section reads from the same source, with isBuffer choosing whether pathOrBuffer is
        /// a file path or the data itself. A failing section is logged and the others still run.
        /// The result is 0 if all eleven report success and ERR_FILEIO (-3004) otherwise, and the
        /// return value does not say which section failed.
        /// </summary>
        public int Read(string pathOrBuffer, bool isBuffer)
        {
            // Fetched once and passed to every log call so each entry names this method.
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            // The code starts at 0 and only ever changes to ERR_FILEIO, so three failures give the
            // same result as one.
            int iRetCode = 0;

            // ファイルからの小分けに参照する
            if (!envInfo.Read(pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_EnvInfo.Read() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!information.Read(pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_Information.Read() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!logonPanel.Read(pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_LogonPanel.Read() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!multiBoot.Read(pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_MultiBoot.Read() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!consoleDisplay.Read(pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_ConsoleDisplay.Read() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!consoleManage.Read(pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_ConsoleManage.Read() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!multiEnv.Read(pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_MultiEnv.Read() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!power.Read(pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_Power.Read() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!driverHighspeed.Read(pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_DriverHighspeed.Read() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!ramdisk.Read(pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_Ramdisk.Read() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!mout.Read(pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_Mout.Read() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }

            return iRetCode;
        }

        //----------------------------------------------------------------------------
        /// <summary>
        /// 制御情報をファイルに書き込む
        /// </summary>
        /// <returns>0:成功、それ以外:エラーコード</returns>
        //----------------------------------------------------------------------------
        public int Write(ref System.Text.StringBuilder pathOrBuffer, bool isBuffer)
        {
            // pathOrBuffer comes in by ref and goes to each section by ref. If a section assigns a
            // new builder, the sections after it and the caller all see that builder. In file mode
            // the builder's text is the path.
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            int iRetCode = 0;

            // ファイルに書き込む場合
            if (isBuffer == false)
            {
                // FileMode.Create makes an empty file, replacing any existing one, before any
                // section writes, so output from an earlier save is gone. A failure here is only
                // logged; the sections still attempt their writes. In buffer mode nothing is
                // cleared, and text already in the builder stays there.
                try
                {
                    // 書き込む前に、一度ファイルストリームを作成して、ファイルサイズを0にする
                    FileStream fStream = new FileStream(pathOrBuffer.ToString(), FileMode.Create, FileAccess.Write);
                    // Closing releases this handle, which would otherwise keep the same file open
                    // while the sections write to it.
                    fStream.Close();
                }
                catch (Exception)
                {
                    NcLogger.Error(methodBase, "FileStream() fails.");
                }
            }

            // 小分けのファイル
            if (!envInfo.Write(ref pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_EnvInfo.Write() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!information.Write(ref pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_Information.Write() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!logonPanel.Write(ref pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_LogonPanel.Write() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!multiBoot.Write(ref pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_MultiBoot.Write() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!consoleDisplay.Write(ref pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_ConsoleDisplay.Write() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!consoleManage.Write(ref pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_ConsoleManage.Write() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            // MultiEnv alone also gets the repair type the Information section holds at this
            // moment. Changing Information.RepairType before calling Write therefore affects what
            // MultiEnv writes.
            if (!multiEnv.Write(information.RepairType, ref pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_MultiEnv.Write() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!power.Write(ref pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_Power.Write() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!driverHighspeed.Write(ref pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_DriverHighspeed.Write() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!ramdisk.Write(ref pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_Ramdisk.Write() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }
            if (!mout.Write(ref pathOrBuffer, isBuffer))
            {
                NcLogger.Error(methodBase, "BzClientData_Mout.Write() fails.");
                iRetCode = BzReturnCode.ERR_FILEIO;
            }

            // Like Read, this returns 0 only when all eleven sections report success. A failed
            // truncation on its own leaves the result at 0.
            return iRetCode;
        }
    }
}
