/*
 * Loads one policy dictionary file into a static XmlConfigFile and answers typed lookups against
 * it; the file may be plain XML or one of two encrypted forms that are decrypted on load. The
 * Initialize overloads all end in one method that picks the .pdzx, .pdz or .xml file in a folder
 * and skips the load when the file is not newer than the copy already loaded. Otherwise it builds
 * a new holder under a writer lock and swaps it in, keeping a separate holder, lock and timestamp
 * for the user dictionary. The section getters hold a reader lock, list the Code attribute of
 * every entry in a section, and read each entry's other attributes through GetPolicyValue; on
 * error they return whatever they gathered. Overloads that take policy arguments then either
 * append user-dictionary entries with new codes, or drop entries whose codes a policy marks
 * invalid.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;

#pragma warning disable 1591
namespace Melvato.BzProduct.Common
{
   /// <summary>運用ポリシー辞書のみのXmlConfigクラス。</summary>
   public static class BzManagePolicyDic
   {
      #region 定数
      //ファイル
      public const string ManagePolicyUserDic = "ManagePolicyUserDic";
      public const string ManagePolicy_Text = "ManagePolicyDic.xml";
      public const string ManagePolicy = "ManagePolicyDic.pdz";
      public const string ManagePolicyPdzx = "ManagePolicyDic.pdzx";

      /// <summary>
      /// Default base file name for Initialize(path, bReUse). GetManagePolicyDicFilePath appends
      /// each extension constant below to it in turn, so the main dictionary is looked for as
      /// ManagePolicyDic.pdzx, then .pdz, then .xml.
      /// </summary>
      public const string ManagePolicyDic = "ManagePolicyDic";

      // 辞書ファイル種別判定用拡張子
      public const string MPDicExtEncryption = ".pdz";    // マネージエージェントライブラリ1.0 形式暗号化ファイル拡張子
      /// <summary>
      /// Files with this extension are decrypted with AES-128 through NcCoding, using a key
      /// location that depends on whether the main or the user dictionary is being loaded. When
      /// several forms exist, this extension is also the first one tried.
      /// </summary>
      public const string MPDicExtPdzx = ".pdzx";         // マネージエージェントライブラリ2.0 形式暗号化ファイル拡張子
      /// <summary>
      /// Plain XML is the last fallback and is parsed directly with no decryption step.
      /// </summary>
      public const string MPDicExtPlainText = ".xml";     // XML形式プレーンテキストファイル拡張子
      // ファイル
      public const string ManagePolicyDicVersion = "/Information/PolicyVersion";

      // 共通属性
      public const string ManagePolicyDicCode = "Code";
      // パッチ診断収集辞書 診断対象フラグ
      public const string ManagePolicyDicIsPolicyDiagnosis = "IsPolicyDiagnosis";
      /// <summary>
      /// IsDomain and IsPolicyDiagnosis above are read as booleans by GetValueAsBool from a node
      /// addressed by path; a missing attribute reads as false.
      /// </summary>
      public const string ManagePolicyDicIsDomain = "IsDomain";
      #region //辞書

      //---------------------------------------------------

      public const string MPDICDETECTVIRUSEXCEPTION = "DetectVirusException";
      /// <summary>
      /// Section keys: each names an element under /ManagePolicyDic whose entries carry a Code
      /// attribute. The getters pass a key to GetAttributeValues and GetPolicyValue, which add the
      /// leading slash and, through CheckPrefixString, the root prefix.
      /// </summary>
      public const string MPDICSUPPORTANTIVIRUS = "SupportAntiVirusInfo";

      public const string MPDICBIOSEXCMODEL = "BiosExcModel";
      public const string MPDICHARDDISKEXCMODEL = "HardDiskExcModel";
      public const string MPDICSCREENSAVEREXCMODEL = "ScreenSaverExcModel";
      // 以下4件は後方互換維持のためのキー定義
      public const string MPDICOSINFO = "OSInfo";
      public const string MPDICOSINFOWIN10BUILDNO = "OSInfoWin10BuildNo";
      public const string MPDICOSINFOWIN7ESUINFO = "OSInfoWin7ESU";
      public const string MPDICALARMLEVEL = "AlarmLevel";
      /// <summary>
      /// GetAlertInfo scans the entries of this section one by one for a TargetMessageID equal to
      /// the requested id.
      /// </summary>
      public const string MPDIC_ALERTINFO = "AlertInfo";
      public const string MPDICWSUSIDSKNOWLEDGE = "WsusIdsKnowledge";
      public const string MPDICWSUSEXCKNOWLEDGE = "WsusExcKnowledge";
      public const string MPDICWSUSEXCCATEGORY = "WsusExcCategory";
      public const string MPDICWSUSINVISIBLEKNOWLEDGE = "WsusInivisibleKnowledge";
      /// <summary>
      /// An entry in this section may own a child section whose name is this key with the entry's
      /// code appended, for example RequiredApplication7. GetDicRequiredApplication chooses the
      /// entry layout depending on whether that child exists.
      /// </summary>
      public const string MPDICREQUIREDAPPLICATION = "RequiredApplication";
      public const string MPDICPROHIBITAPPLICATION = "ProhibitApplication";
      public const string MPDICADOBEFLASHPLAYER = "AdobeFlashPlayer";
      public const string MPDICADOBEREADER = "AdobeReader";
      public const string MPDICJAVARUNTIMEPLUGIN = "JavaRuntimePlugin";
      public const string MPDICADOBEACROBAT = "AdobeAcrobat";
      public const string MPDICREALPLAYER = "RealPlayer";
      public const string MPDICBECKY = "Becky";
      public const string MPDICFIREFOX = "Firefox";
      public const string MPDICTHUNDERBIRD = "Thunderbird";
      public const string MPDICOFFICEXP = "OfficeXP";
      public const string MPDICFOMC = "FOMC";
      public const string MPDICIEINFO = "IEInfo";
      public const string IE11DEADLINE = "IE11Deadline";
      public const string IE11DEADLINEHOTFIX = "IE11DeadlineHotFix";
      public const string MPDICQUPEXECSYSINFO = "QupExecSysInfo";
      public const string MPDICFIREFOXINFO = "FirefoxInfo";
      public const string MPDICEDGEINFO = "MicrosoftEdgeInfo";
      public const string MPDICCHROMEDGEINFO = "ChromiumEdgeInfo";
      public const string CHROMIUMEDGEEXECFILE = "ChromiumEdgeExecFile";
      public const string MPDICCHROMEINFO = "GoogleChromeInfo";
      /// <summary>
      /// Keys that contain a slash are element paths rather than single sections. CheckPrefixString
      /// turns each into a two-level path under /ManagePolicyDic, and GetValueAsBool reads one flag
      /// attribute from that node.
      /// </summary>
      public const string MPDICCHROMEDIAGNOSIS_SYNC = "GoogleChromeDiagnosis/SyncDisabled";
      public const string MPDICCHROMEDIAGNOSIS_PASSWORDMANAGER = "GoogleChromeDiagnosis/PasswordManagerEnabled";
      public const string MPDICCHROMEDIAGNOSIS_SAFEBROWSING = "GoogleChromeDiagnosis/SafeBrowsingEnabled";
      public const string MPDICCHROMEDIAGNOSIS_DONOTTRACK = "GoogleChromeDiagnosis/EnableDoNotTrack";
      public const string MPDICANTIVIRUSINFO = "AntiVirusInfo";
      public const string MPDICMAILINFO = "MailInfo";
      public const string MPDICNOTECHASSISTYPE = "NoteChassisType";
      public const string MPDICWSUSAGENT = "WsusAgent";
      public const string MPDICENCRYPTIONHARDDISKMODEL = "EncryptionHardDiskModel";
      public const string MPDICENCRYPTIONSOFTWARE = "EncryptionSoftware";
      public const string NVMETARGETPCMANUFACTURER = "NvmeTargetPcManufacturer";
      public const string MPDICLAUNCHER = "Launcher";
      public const string MPDICWHITELISTHARDWARE = "WhiteListHardware";
      public const string MPDICALLOWDETECTUSBLIST = "AllowDetectUSBList";
      public const string MPDICALLOWDETECT_DTK_USBLIST = "AllowDetectDTKUSBList";
      public const string MPDIC_ANDROID_OSINFO = "AndroidOSInfo";
      public const string MPDIC_ANDROID_ANTIVIRUSINFO = "AndroidAntiVirusInfo";
      public const string MPDIC_ANDROID_ADOBEFLASHPLAYER = "AndroidAdobeFlashPlayer";
      public const string MPDIC_ANDROID_ADOBEREADER = "AndroidAdobeReader";
      /// <summary>
      /// These two keys and the two pairs further down are chosen by the osKind string in the
      /// osKind overloads of the required and prohibited application getters: "3" and "4" select
      /// the later pairs, and any other value selects these.
      /// </summary>
      public const string MPDIC_ANDROID_REQUIREDAPPLICATION = "AndroidRequiredApplication";
      public const string MPDIC_ANDROID_PROHIBITAPPLICATION = "AndroidProhibitApplication";

      public const string MPDIC_MACOS_OSINFO = "MacOSInfo";
      public const string MPDIC_MACOS_REQUIREDAPPLICATION = "MacOSRequiredApplication";
      public const string MPDIC_MACOS_PROHIBITAPPLICATION = "MacOSProhibitApplication";

      public const string MPDIC_iOS_REQUIREDAPPLICATION = "iOSRequiredApplication";
      public const string MPDIC_iOS_PROHIBITAPPLICATION = "iOSProhibitApplication";
      public const string MPDIC_REGISTRYMANAGEOSINFO = "RegistryManageOsInfo";
      public const string MPDIC_IEOSINFO = "IE_OSInfo";
      /// <summary>
      /// GetDicWinUpdCtrlRegistryKey matches the entries of this section on DisplayVersion, falling
      /// back to Win10OsVersion.
      /// </summary>
      public const string MPDICWINUPDCTRLREGKEY = "WindowsUpdateControlRegistryKey";

      //---------------------------------------------------

      public const int ManagePolicyDicDefValueInt = 0;
      /// <summary>
      /// Defaults passed to GetPolicyValueAsInt and GetPolicyValueAsBool when an attribute is
      /// absent. A missing Code therefore reads as 0 and a missing Valid or Visible as false, and a
      /// false Valid then drops the entry in the filtering overloads.
      /// </summary>
      public const bool ManagePolicyDicDefValueBool = false;

      #endregion //辞書
      #endregion

      #region 内部変数

      /// <summary>
      /// Holds the user dictionary after Initialize runs with userDicInitFlag true. Initialize
      /// replaces the field with a new holder rather than changing the old one, and the swap
      /// happens while rwLockUserPolicy is held for writing.
      /// </summary>
      internal static XmlConfigFile userDicConfigData = new XmlConfigFile();

      /// <summary>
      /// 運用ポリシー辞書の xml データ。
      /// 参照・更新時は rwLockPolicy によりロック制御を行う。
      /// </summary>
      internal static XmlConfigFile policyDicXml = new XmlConfigFile();

      internal static XmlConfigFile policyUserDicXml = new XmlConfigFile();

      /// <summary>運用ポリシー辞書の xml へのアクセスに対する整合性確保用の Lockクラス</summary>
      static ReaderWriterLock rwLockPolicy = new ReaderWriterLock();

      /// <summary>
      /// Lock for the user dictionary, kept apart from rwLockPolicy so that reloading one
      /// dictionary does not block readers of the other. GetRwLockPolicy chooses between the two
      /// locks by the user flag.
      /// </summary>
      static ReaderWriterLock rwLockUserPolicy = new ReaderWriterLock();

      /// <summary>運用ポリシー辞書の xml 読み込み時の最終更新日付</summary>
      private static System.DateTime policyDicUpdateTime = System.DateTime.MinValue;
      /// <summary>
      /// Both times start at DateTime.MinValue, which ConfirmFileUpdateDate treats as never loaded,
      /// so the first Initialize always reads the file. Afterwards each holds the LastWriteTimeUtc
      /// of the file from the last successful load of its dictionary.
      /// </summary>
      private static System.DateTime policyUserDicUpdateTime = System.DateTime.MinValue;
      #endregion

      #region 内部メソッド
      //-------------------------------------------------------------------

      /// <summary>
      /// 運用ポリシー辞書のロード済有無を判定する。
      /// </summary>
      /// <returns>ロード済場合は、true、未ロードの場合は、false</returns>
      internal static bool IsLoadedPolicyFile()
      {
         // Checks only the main dictionary holder; the user dictionary lives in a separate field.
         return IsLoadedPolicyFile(policyDicXml);
      }

      /// <summary>
      /// 運用ポリシー辞書のロード済有無を判定する。
      /// </summary>
      /// <returns>ロード済場合は、true、未ロードの場合は、false</returns>
      internal static bool IsLoadedPolicyFile(Melvato.Util.XmlConfigFile policyXmlFile)
      {
         bool ret = false;
         // A holder counts as loaded only once its document list is non-empty, which is what a
         // successful AddXmlFile in Initialize produces. A null holder also yields false instead
         // of throwing.
         if (policyXmlFile != null &&
             policyXmlFile.GetXmlDocumentList().Count != 0)
         {
            ret = true;
         }
         return ret;
      }

      // 指定のファイルを読み込み可能な状態かをチェック
      internal static void CheckCanReadFile()
      {
         // The section getters call this form because they all read policyDicXml.
         CheckCanReadFile(policyDicXml);
      }

      // 指定のファイルを読み込み可能な状態かをチェック
      internal static void CheckCanReadFile(Melvato.Util.XmlConfigFile policyXmlFile)
      {
         // Callers invoke this inside their own try block, so the exception is logged there and
         // turned into that getter's empty list, null or default value instead of reaching the
         // caller.
         if (!IsLoadedPolicyFile(policyXmlFile))
         {
            throw new AbnormalEndException(51, NcMessage.GetMessage("PLC-9007"));
         }
      }

      /// <summary>
      /// Makes a key absolute under the dictionary root: "/AlarmLevel" becomes
      /// "/ManagePolicyDic/AlarmLevel", and a key that already starts with "/ManagePolicyDic" is
      /// returned unchanged. Callers pass keys that already begin with a slash; a null key throws
      /// at StartsWith.
      /// </summary>
      internal static string CheckPrefixString(string key)
      {
         if (key.StartsWith("/ManagePolicyDic"))
         {
            return key;
         }
         return "/ManagePolicyDic" + key;
      }
      #endregion


      #region initialize

      /// <summary>
      /// 運用ポリシー辞書ファイルの読み込みを行い読み込んだ情報をメモリ上保持する。
      /// 初期化済みの場合はその情報を破棄して再読込する。
      /// 見つからなかった場合は、Exceptionをthrowする。
      /// 実行プロセスのフォルダ情報から取得を試みる。
      /// 診断の専用プロセスの場合はこのメソッドは使用しないこと
      /// </summary>
      public static bool Initialize ()
      {
         // Falls through to the component overload with NcComponent.None as the component, so
         // BzManagePolicyUtil.makePath decides the folder.
         return Initialize(NcComponent.None, false);
      }

      /// <summary>
      /// 運用ポリシー辞書ファイルの読み込みを行い読み込んだ情報をメモリ上保持する。
      /// 初期化済みの場合はその情報を破棄して再読込する。
      /// 見つからなかった場合は、Exceptionをthrowする。
      /// 実行プロセスのフォルダ情報から取得を試みる。
      /// 診断の専用プロセスの場合はこのメソッドは使用しないこと
      /// </summary>
      public static bool Initialize  (bool flg) 
      {
            // true loads from the EPNet component folder; false uses NcComponent.None.
            if (flg)
            {
                return Initialize(NcComponent.EPNet); 
            }
            else 
            {
                return Initialize(NcComponent.None);
            }
      }

      /// <summary>
      /// 運用ポリシー辞書ファイルの読み込みを行い読み込んだ情報をメモリ上保持する。
      /// 初期化済みの場合はその情報を破棄して再読込する。
      /// 見つからなかった場合は、Exceptionをthrowする。
      /// 診断の専用プロセスの場合はこのメソッドは使用しないこと
      /// </summary>
      /// <param name="ncc">読み込みたい運用ポリシー辞書の存在するコンポーネント</param>
      public static bool Initialize(NcComponent ncc) 
      {
         return Initialize(ncc, false);
      }

      /// <summary>
      /// 運用ポリシー辞書ファイルの読み込みを行い読み込んだ情報をメモリ上保持する。
      /// </summary>
      /// <param name="ncc">読み込みたい運用ポリシー辞書の存在するコンポーネント</param>
      /// <param name="bReUse">bReUse:true=再度読み込みを行った際に再読込を実行する</param>
      public static bool Initialize(NcComponent ncc, bool bReUse)
      {
         // BzManagePolicyUtil.makePath turns the component into a folder path and receives the
         // current MethodBase along with it. The rest of the loading works on that path alone.
         string path = BzManagePolicyUtil.makePath(ncc, MethodBase.GetCurrentMethod());

         return Initialize(path, bReUse);
      }


      ///<summary>
      ///運用ポリシー辞書ファイルの読み込みを行い読み込んだ情報をメモリ上保持する。
      ///初期化済みの場合はその情報を破棄して再読み込みする。
      ///見つからなかった場合は、Exceptionをthrowする。
      ///</summary>
      ///<param name="path">読み込みたい運用ポリシー辞書の存在するフォルダのパス</param>
      public static bool Initialize(string path)
      {
         return Initialize(path, false);
      }

      ///<summary>
      ///運用ポリシー辞書ファイルの読み込みを行い読み込んだ情報をメモリ上保持する。
      ///初期化済みの場合はその情報を破棄して再読み込みする。
      ///見つからなかった場合は、Exceptionをthrowする。
      ///</summary>
      ///<param name="path">読み込みたい運用ポリシー辞書の存在するフォルダのパス</param>
      ///<param name="bReUse">bReUse:true=再度読み込みを行った際に再読込を実行する</param>
      public static bool Initialize(string path, bool bReUse)
      {
         // Uses ManagePolicyDic as the base file name, so this chain loads the main dictionary,
         // never the user one.
         return Initialize(path, ManagePolicyDic, bReUse);
      }

      ///<summary>
      ///運用ポリシー辞書ファイルの読み込みを行い読み込んだ情報をメモリ上保持する。
      ///初期化済みの場合はその情報を破棄して再読み込みする。
      ///見つからなかった場合は、Exceptionをthrowする。
      ///</summary>
      ///<param name="path">読み込みたい運用ポリシー辞書の存在するフォルダのパス</param>
      ///<param name="fileName">運用ポリシー辞書ファイル名(拡張子なし)</param>
      ///<param name="bReUse">bReUse:true=再度読み込みを行った際に再読込を実行する</param>
      public static bool Initialize(string path, string fileName, bool bReUse)
      {
         // Fixes userDicInitFlag at false, so the result goes to policyDicXml under rwLockPolicy
         // and its time into policyDicUpdateTime.
         return Initialize(path, fileName, bReUse, false);
      }

       ///<summary>
      ///運用ポリシー辞書ファイルの読み込みを行い読み込んだ情報をメモリ上保持する。
      ///初期化済みの場合はその情報を破棄して再読み込みする。
      ///見つからなかった場合は、Exceptionをthrowする。
      ///</summary>
      ///<param name="path">読み込みたい運用ポリシー辞書の存在するフォルダのパス</param>
      ///<param name="fileName">運用ポリシー辞書ファイル名(拡張子なし)</param>
      ///<param name="bReUse">bReUse:true=再度読み込みを行った際に再読込を実行する</param>
      ///<param name="userDicInitFlag">ユーザ辞書のデータを取得する場合true。空の場合は問い合わせない</param>
      public static bool Initialize(string path, string fileName, bool bReUse, bool userDicInitFlag)
      {
         MethodBase mb = MethodBase.GetCurrentMethod();
         // Resolves the concrete file by extension priority. A null result means none of the three
         // forms exists or the existence check failed.
         string managePolicyDicPath = GetManagePolicyDicFilePath(path, fileName);

         // ファイルが見つからない場合は未定義を返して終了する。
         if (string.IsNullOrEmpty(managePolicyDicPath))
         {
            NcLogger.Information(mb, "Load Policy DIC: ファイルが存在しないため、読み込みに失敗しました。");
            // A missing file is logged and reported as false, and any previously loaded data stays
            // in place, so getters keep answering from the older copy.
            return false;
         }

         bool isDebug = NcLogger.ValidDebug ();

         if (userDicInitFlag && managePolicyDicPath == null)
         {
            if (isDebug)
            {
               NcLogger.Debug(mb, "ユーザ辞書ファイルが存在しないため、問題なしと見なして初期化を終了します。");
            }
            return true;
         }

         if (isDebug)
         {
            NcLogger.Debug(mb, "運用ポリシー{0}辞書ファイルの初期化を開始 managePolicyDicPath={1}",
                           userDicInitFlag? "(ユーザ)" : string.Empty,  managePolicyDicPath);
         }

         // 以下のif句により最小限の場所でロック制御を行う
         // 事前にファイル更新日付を比較し、再読み込みが不要な場合は処理をskipする
         if (ConfirmFileUpdateDate(managePolicyDicPath, GetCurretReadFileUpdateTime(userDicInitFlag)))
         {
            // Lock-free first check: when the file is not newer than the copy already loaded, the
            // cached data is kept and the call counts as success. For example, with a stored time
            // of 10:00 UTC, a file written at 09:58 returns here and one written at 10:01 goes on
            // to the locked reload.
            return true;
         }

         // ファイル情報を業務で使用する際は本ファイル情報箇所をlockするため、ここではファイルサイズと更新日付の情報のみ取得する。
         // その後読み込みを実施する箇所で再度ファイルサイズ／更新日付をチェックし問題がない場合は読み込む体裁
         FileInfo policyFileInfo = new System.IO.FileInfo(managePolicyDicPath);

         // The main and user dictionaries reload under different locks, so the two never block
         // each other. Readers of the chosen dictionary wait while this writer lock is held.
         ReaderWriterLock	rwLockPlicyLocal = GetRwLockPolicy(userDicInitFlag);

         try
         {
            // Waits up to 60000 ms. On timeout ReaderWriterLock throws ApplicationException, which
            // the outer catch turns into false with nothing replaced.
            rwLockPlicyLocal.AcquireWriterLock(60000);

            // Re-check under the lock: another thread may have reloaded while this one waited, in
            // which case the stored time now matches the file and the load is skipped. FileInfo
            // caches its attributes on first access, so the write time read here is also the one
            // saved after a successful load.
            if (ConfirmFileUpdateDate(policyFileInfo, GetCurretReadFileUpdateTime(userDicInitFlag)))
            {
               if (isDebug)
               {
                  NcLogger.Warning(mb, "ファイル(運用ポリシー辞書ファイル)の更新日付を再度確認した結果、再読み込み処理が不要となりました。");
               }
               return true;
            }
           
            try
            {

               // 暗号化の場合は暗号化解除の上でデータ登録
               XmlConfigFile newXmlConfig = new XmlConfigFile();
               // The extension of the resolved path decides how its bytes become XML: .pdzx is
               // AES-128 decrypted, .pdz goes through NcCoding.DecryptOfFile, and anything else is
               // parsed as plain text.
               if (managePolicyDicPath.EndsWith(BzManagePolicyDic.MPDicExtPdzx))
               {
                  // User dictionary loads use the PdzxMove key location; main dictionary loads use
                  // Ep.
                  NcCoding.SecretKeyPlace secretKeyPlace = userDicInitFlag ? NcCoding.SecretKeyPlace.PdzxMove : NcCoding.SecretKeyPlace.Ep;
                  using (Stream stream = NcCoding.DecryptOfFileAes128(managePolicyDicPath, secretKeyPlace))
                  {
                     // The path is passed together with the decrypted stream. The stream is
                     // disposed as soon as AddXmlFile returns, so the holder has to have read all
                     // it needs by then.
                     newXmlConfig.AddXmlFile(managePolicyDicPath, stream);
                  }
               }
               else if (managePolicyDicPath.EndsWith(BzManagePolicyDic.MPDicExtEncryption)) // SE_PKG SE_Core のみ通ることを想定
               {
                  using (Stream s = NcCoding.DecryptOfFile(managePolicyDicPath))
                  {
                     newXmlConfig.AddXmlFile(managePolicyDicPath, s);
                  }
               }
               else
               {
                  newXmlConfig.AddXmlFile(managePolicyDicPath);
               }

               // 新規読み込みの完了後に差し替えを行い、 
               // 最後に差し替え前のデータを Close する
               XmlConfigFile prePlicyure = GetTargetPlicyXml(userDicInitFlag);
               // The new holder is fully built before it is published and the old one is closed
               // only afterwards, so a failed parse above never leaves the field empty or
               // half-filled. Readers are kept out by the writer lock and see either the old
               // holder or the new one.
               SetTargetPolicyXml(userDicInitFlag, newXmlConfig);
               prePlicyure.Close();

               // 最終ロード時の日付を保持しておく
               UpdateCurretReadFileUpdateTime(policyFileInfo.LastWriteTimeUtc, userDicInitFlag);

               // policyFileInfo still holds the write time cached at the in-lock re-check, and
               // that value was saved just above. If the file was rewritten during decryption, its
               // newer time makes the next Initialize load it again.
               NcLogger.Information(mb, "Load Policy DIC: {0}の読み込みが成功しました。", managePolicyDicPath);

               return true;
            }
            catch (Exception ex)
            {
               // Decryption or parse failures are logged and reported as false. The old holder and
               // its timestamp are untouched, so the next call tries the load again.
               NcLogger.WriteException(ex);
               return false;
            }
         }
         catch (Exception)
         {
            // Catches failures outside the inner try, such as a lock timeout, and returns false
            // without logging.
            return false;
         }
         finally
         {
            // Releases only a lock that was actually acquired, so a timed-out call does not
            // release a lock it never got. Every return inside the try, including the early skip,
            // passes through here.
            if (rwLockPlicyLocal.IsWriterLockHeld)
            {
               rwLockPlicyLocal.ReleaseWriterLock();
            }
         }
      }

      /// <summary>
      /// 運用ポリシー辞書ファイルの最終更新日付を保持する。
      /// </summary>
      /// <param name="fileUpdateTime"></param>
      /// <param name="userDicInitFlag">ユーザ辞書のデータを取得する場合はtrue</param>
      private static void UpdateCurretReadFileUpdateTime(System.DateTime fileUpdateTime, bool userDicInitFlag)
      {
         MethodBase mb = MethodBase.GetCurrentMethod();
         if (NcLogger.ValidDebug())
         {
            NcLogger.Debug(mb, "UpdateCurretReadFileUpdateTime fileUpdateTime={0} userDicInitFlag={1}",
                           fileUpdateTime.ToString("yyyy/MM/dd HH:mm:ss"), userDicInitFlag);
         }
         
         // Writes the timestamp slot of the dictionary that was just swapped. Initialize calls
         // this only while holding that dictionary's writer lock.
         if (userDicInitFlag)
         {
            policyUserDicUpdateTime = fileUpdateTime;
         }
         else
         {
            policyDicUpdateTime = fileUpdateTime;
         }
      }


      /// <summary>
      /// 対象辞書用のロックオブジェクトを取得する。
      /// </summary>
      /// <param name="userDicInitFlag">ユーザ辞書のデータを取得する場合はtrue</param>
      private static ReaderWriterLock GetRwLockPolicy(bool userDicInitFlag)
      {
         if (userDicInitFlag)
         {
           return rwLockUserPolicy;
         }
         return rwLockPolicy;
      }

      /// <summary>
      /// 現在保持しているの運用ポリシー情報を取得する。
      /// </summary>
      /// <param name="userDicInitFlag">ユーザ辞書のデータを取得する場合はtrue</param>
      private static XmlConfigFile GetTargetPlicyXml(bool userDicInitFlag)
      {
         // Must be called with the same flag as SetTargetPolicyXml, or Initialize would close a
         // holder other than the one it just replaced.
         if (userDicInitFlag)
         {
            return userDicConfigData;
         }
         return policyDicXml;
      }

      /// <summary>
      /// 現在保持しているの運用ポリシー情報を更新する。
      /// </summary>
      /// <param name="userDicInitFlag">ユーザ辞書のデータを取得する場合はtrue</param>
      private static void SetTargetPolicyXml(bool userDicInitFlag, XmlConfigFile target)
      {
         if (userDicInitFlag)
         {
            userDicConfigData = target;
         }
         else
         {
            policyDicXml = target;
         }
      }

      /// <summary>
      /// 前回の運用ポリシー辞書ファイルの最終更新日付を取得する。
      /// </summary>
      /// <param name="userDicInitFlag">ユーザ辞書のデータを取得する場合はtrue</param>
      private static System.DateTime GetCurretReadFileUpdateTime(bool userDicInitFlag)
      {

         // Initialize reads this value twice, once before taking the writer lock and once while
         // holding it.
         if (userDicInitFlag)
         {
            return policyUserDicUpdateTime;
         }
         return policyDicUpdateTime;
      }

      /// <summary>
      /// 保持しているファイル更新日付と、辞書データに該当するファイルの最終更新日付を比較する。
      /// ファイル情報更新がなければ true、更新されていると判定された場合は、false
      /// </summary>
      /// <param name="managePolicyDicPath">更新日付を取得するファイル</param>
      /// <returns>ファイル更新日付が最新でない場合は、true、ファイル更新日付が最新の場合は、falseを返す。</returns>
      private static bool ConfirmFileUpdateDate(string managePolicyDicPath, System.DateTime fileUpdateTime)
      {
         MethodBase mb = MethodBase.GetCurrentMethod();
         bool isDebug = NcLogger.ValidDebug();

         // A new FileInfo is created on each call, so the write time is read from disk at the
         // moment of this call.
         return ConfirmFileUpdateDate( new System.IO.FileInfo(managePolicyDicPath), fileUpdateTime);
      }

      /// <summary>
      /// 保持しているファイル更新日付と、辞書データに該当するファイルの最終更新日付を比較する。
      /// ファイル情報更新がなければ true、更新されていると判定された場合は、false
      /// </summary>
      /// <param name="targetFileInfo">更新日付を取得するファイル</param>
      /// <returns>ファイル更新日付が最新でない場合は、true、ファイル更新日付が最新の場合は、falseを返す。</returns>
      private static bool ConfirmFileUpdateDate(System.IO.FileInfo targetFileInfo, System.DateTime fileUpdateTime)
      {
         MethodBase mb = MethodBase.GetCurrentMethod();
         bool isDebug = NcLogger.ValidDebug();
         if (isDebug)
         {
            NcLogger.Debug(mb, "Load Policy policyDicUpdateTime={0}, policyFileInfo.LastWriteTimeUtc={1} policyFileInfo.LastWriteTimeUtc.CompareTo(policyDicUpdateTime)={2}",
                           fileUpdateTime.ToString("yyyy/MM/dd HH:mm:ss"),
                           targetFileInfo.LastWriteTimeUtc.ToString("yyyy/MM/dd HH:mm:ss"),
                           targetFileInfo.LastWriteTimeUtc.CompareTo(fileUpdateTime));
         }
         // MinValue means nothing has been loaded yet for this dictionary, so the comparison is
         // skipped and the false result below forces a load.
         if (fileUpdateTime != System.DateTime.MinValue)
         {
            // ファイルの更新日時が現在保持している運用ポリシー辞書の更新日時より新しいか？
            if (targetFileInfo.LastWriteTimeUtc.CompareTo(fileUpdateTime) <= 0)
            {
               if (isDebug)
               {
                  NcLogger.Debug(mb, "ConfirmFileUpdateDate Load Policy: {0}は変更されていないので読み込んでいる情報を利用します。",
                                 targetFileInfo.FullName);
               }
               // Equal times count as unchanged too: a stored 10:00:00 and a file time of 10:00:00
               // return true. Both sides are UTC because the stored value always comes from
               // LastWriteTimeUtc.
               return true;
            }
         }
         // 最終更新日付が比較する日付より後の場合
         if (isDebug)
         {
            NcLogger.Trace(mb, "Load Policy: {0}は変更されているので再読み込みを実施します。", targetFileInfo.FullName);
         }
         // Reached on the first load or when the file is newer than the stored time. A file whose
         // time moved backwards still returns true above and is not reloaded.
         return false;
      }

      /// <summary>
      /// 運用ポリシー辞書ファイルのパスを返却する。
      /// 処理失敗の場合は、nullを返却する。
      /// (後方互換のため処理上ファイル拡張子は、[ Pdzx -> Pdz -> 平文テキスト ] の優先順で返却)
      /// </summary>
      /// <returns>運用ポリシー辞書ファイルのパス。</returns>
      private static string GetManagePolicyDicFilePath(string path, string filename)
      {
         MethodBase mb = MethodBase.GetCurrentMethod();
         // Path logging is also switched on when NcManager.IsRunAgentComponent is true, even with
         // debug logging off.
         bool isDebug = NcLogger.ValidDebug() || NcManager.IsRunAgentComponent;
         if (isDebug)
         {
            NcLogger.Debug(mb, "GetManagePolicyDicFilePath path={0}, filename={1}", path, filename);
         }
         try
         {
            // Candidate names for all three forms are built first. For a folder D and base name
            // ManagePolicyDic they are ManagePolicyDic.pdzx, ManagePolicyDic.pdz and
            // ManagePolicyDic.xml inside D.
            string policyFilePdzxName = FileUtil.JoinPathName(path, filename + MPDicExtPdzx);
            string policyFilePdzName = FileUtil.JoinPathName(path, filename + MPDicExtEncryption);
            string policyFileName = FileUtil.JoinPathName(path, filename + MPDicExtPlainText);
            if (isDebug)
            {
               NcLogger.Debug(mb, "policyFilePdzName={0}, policyFileName={1}", policyFilePdzName, policyFileName);
            }
            // Priority is pdzx, then pdz, then xml: if both ManagePolicyDic.pdzx and
            // ManagePolicyDic.xml exist, the .pdzx file is returned and the .xml file is ignored.
            if (FileUtil.ExistFile(policyFilePdzxName))
            {
               if (isDebug)
               {
                  NcLogger.Debug(mb, "policyFilePdzName path={0}をリターン", policyFilePdzxName);
               }
               return policyFilePdzxName;
            }
            if (FileUtil.ExistFile(policyFilePdzName))
            {
               if (isDebug)
               {
                  NcLogger.Debug(mb, "policyFilePdzName path={0}をリターン", policyFilePdzName);
               }
               return policyFilePdzName;
            }
            if (FileUtil.ExistFile(policyFileName))
            {
               return policyFileName;
            }
         }
         catch (Exception ex)
         {
            // An exception while checking existence ends the search: the later candidates are not
            // tried and null is returned below.
            NcLogger.WriteException(ex);
            NcLogger.Error(MethodBase.GetCurrentMethod(), "運用ポリシー辞書が存在しない、もしくは存在確認に失敗しました。");
         }

         // Logged as an error on every miss, including a user dictionary lookup where that file
         // simply does not exist.
         NcLogger.Error(MethodBase.GetCurrentMethod(), "運用ポリシー辞書が存在しない、もしくは存在確認に失敗したのでnullを返却します。");
         return null;
      }

      /// <summary>Policyの利用を終了する。常にtrueを返す。</summary>
      public static bool Terminate()
      {
         // Neither closes nor clears the loaded holders; they stay in memory and the getters keep
         // working after this call.
         return true;
      }
      #endregion



      #region 取得メソッド

      //---------------------------------------------------

      public static string GetPolicyInfoVersion ()
      {
         // Reads the version from the main holder under the main dictionary's lock.
         return GetPolicyInfoVersion(policyDicXml, false);
      }

      /// <summary>
      /// 運用ポリシー辞書のバージョンを取得する。取得できなかった場合はnullが返却される。
      /// </summary>
      /// <returns></returns>
      public static string GetPolicyInfoVersion(Melvato.Util.XmlConfigFile policyXmlFile, bool userDicInitFlag)
      {
         // The lock is picked from the flag alone, so the flag must match the holder passed in for
         // the read to be guarded by the lock its Initialize used.
         ReaderWriterLock	rwLockPlicyLocal = GetRwLockPolicy(userDicInitFlag);

         try
         {
            rwLockPlicyLocal.AcquireReaderLock(60000);
            string val = string.Empty;

            CheckCanReadFile(policyXmlFile);

            // ManagePolicyDicVersion becomes /ManagePolicyDic/Information/PolicyVersion after
            // prefixing.
            val = policyXmlFile.GetNodeValue(CheckPrefixString(ManagePolicyDicVersion));

            // Whatever StringUtil.IsNull treats as absent is reported as null. Errors are reported
            // as null too, so callers cannot tell a missing version from a failed read.
            if (StringUtil.IsNull(val))
            {
               return null;
            }

            return val;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return null;
         }
         finally
         {
            if (rwLockPlicyLocal.IsReaderLockHeld)
            {
               rwLockPlicyLocal.ReleaseReaderLock();
            }
         }
      }


      #region 文字列で取得
      /// <summary>指定したカテゴリ、コードの属性値を文字列で返します。</summary>
      /// <param name="category">カテゴリー。空白不可。</param>
      /// <param name="code">Code。空白不可。</param>
      /// <param name="attribute">属性名。空白不可。</param>
      /// <returns>attributeに指定した属性の値。エラー発生時はnull。</returns>
      public static string GetPolicyValue(string category, string code, string attribute)
      {
         return GetPolicyValue(category, code, attribute, policyDicXml);
      }

      /// <summary>指定したカテゴリ、コードの属性値を文字列で返します。</summary>
      /// <param name="category">カテゴリー。空白不可。</param>
      /// <param name="code">Code。空白不可。</param>
      /// <param name="attribute">属性名。空白不可。</param>
      /// <returns>attributeに指定した属性の値。エラー発生時はnull。</returns>
      public static string GetPolicyValue(string category, string code, string attribute, Melvato.Util.XmlConfigFile policyXmlFile)
      {
         try
         {
            // Always takes the main dictionary's lock, whichever holder is passed. Getters that
            // already hold this reader lock can call in, because ReaderWriterLock lets a thread
            // acquire a reader lock again and each finally block undoes one acquisition.
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile(policyXmlFile);

            // Builds an XPath that picks an entry by its Code and reads one attribute of it. For
            // category AlarmLevel, code 5 and attribute Level the path is
            // /ManagePolicyDic/AlarmLevel[@Code='5']/@Level.
            string value = policyXmlFile.GetNodeValue("{0}[@{1}='{2}']/@{3}", CheckPrefixString("/" + category),
                                              ManagePolicyDicCode, code, attribute);
            // Whatever StringUtil.IsNull rejects comes back as null, so callers only need to test
            // for null.
            if (StringUtil.IsNull(value))
            {
               return null;
            }

            return value;
         }
         catch (Exception ex)
         {
            // Errors, including the CheckCanReadFile exception when nothing is loaded, are logged
            // and reported as null, the same as a missing attribute.
            NcLogger.WriteException(ex);
            return null;
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      #endregion


      #region 整数で取得

      /// <summary>指定したカテゴリ、コードの属性値を整数で返します。</summary>
      /// <param name="category">カテゴリー。空白不可。</param>
      /// <param name="code">Code。空白不可。</param>
      /// <param name="attribute">属性名。空白不可。</param>
      /// <param name="defValue">デフォルト値。</param>
      /// <returns>attributeに指定した属性の値。エラー発生時は0，データがなければdefValueで指定された値を返却。</returns>
      public static int GetPolicyValueAsInt(string category, string code, string attribute, int defValue)
      {
         return GetPolicyValueAsInt(category, code, attribute, defValue, policyDicXml);
      }

      /// <summary>指定したカテゴリ、コードの属性値を整数で返します。</summary>
      /// <param name="category">カテゴリー。空白不可。</param>
      /// <param name="code">Code。空白不可。</param>
      /// <param name="attribute">属性名。空白不可。</param>
      /// <param name="defValue">デフォルト値。</param>
      /// <returns>attributeに指定した属性の値。エラー発生時は0，データがなければdefValueで指定された値を返却。</returns>
      public static int GetPolicyValueAsInt(string category, string code, string attribute, int defValue, Melvato.Util.XmlConfigFile policyXmlFile)
      {

         try
         {
            // Takes the reader lock here and again inside GetPolicyValue; the two finally blocks
            // balance the nested acquisitions.
            rwLockPolicy.AcquireReaderLock(60000);

            // If nothing is loaded this throws, so the catch returns 0 rather than defValue.
            CheckCanReadFile(policyXmlFile);

            string value = GetPolicyValue(category, code, attribute, policyXmlFile);

            if (StringUtil.IsNull(value))
            {
               // An absent attribute gives defValue: a read of Process with default 2 yields 2
               // when the attribute is missing.
               return defValue;
            }

            // Text that is present is handed to NumberUtil.ToInt with defValue as its fallback
            // argument.
            return NumberUtil.ToInt(value, defValue);
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return 0;
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      #endregion


      #region 真偽値で取得

      /// <summary>指定したカテゴリ、コードの属性値を真偽値で返します。</summary>
      /// <param name="category">カテゴリー。空白不可。</param>
      /// <param name="code">Code。空白不可。</param>
      /// <param name="attribute">属性名。空白不可。</param>
      /// <param name="defValue">デフォルト値。</param>
      /// <returns>attributeに指定した属性の値。エラー発生時はデフォルト値(false)，データがなければdefValueで指定された値を返却。</returns>
      public static bool GetPolicyValueAsBool(string category, string code, string attribute, bool defValue)
      {
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            // Checks only the main dictionary. If it is not loaded, the catch returns false even
            // when defValue is true.
            CheckCanReadFile();

            string value = GetPolicyValue(category, code, attribute);

            if (StringUtil.IsNull(value))
            {
               return defValue;
            }

            // Text that is present goes through StringUtil.ToBool with defValue as fallback.
            // Absent text returns defValue, so a missing Valid read with the shared default gives
            // false.
            return StringUtil.ToBool(value, defValue);
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return false;
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      #endregion


      /// <summary>指定したxpathのtargetAttrName属性値をすべて返します。</summary>
      /// <param name="xPath"></param>
      /// <param name="targetAttrName"></param>
      /// <returns></returns>
      public static string[] GetAttributeValues(string xPath, string targetAttrName)
      {
         return GetAttributeValues(xPath, targetAttrName, policyDicXml);
      }

      /// <summary>指定したxpathのtargetAttrName属性値をすべて返します。</summary>
      /// <param name="xPath"></param>
      /// <param name="targetAttrName"></param>
      /// <returns></returns>
      public static string[] GetAttributeValues(string xPath, string targetAttrName, Melvato.Util.XmlConfigFile policyXmlFile)
      {
         try
         {
            // Each section getter calls this to list the Code attribute of every entry in a
            // section, and those codes then drive the per-entry lookups.
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile(policyXmlFile);

            // Policyファイルからデータを取得します。
            // 出力データはここで加工して返します。
            string[] vals = policyXmlFile.GetAttributeValues(CheckPrefixString("/" + xPath), null, null, null, targetAttrName);

            if (vals == null)
            {
               return null;
            }

            return vals;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            // On failure this returns null, which the section getters treat like an empty array:
            // they log a warning and return an empty result.
            return null;
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }


      public static List<BzMPDicBiosExcModel> GetDicBiosExcModel()
      {
         List<BzMPDicBiosExcModel> ret = new List<BzMPDicBiosExcModel>();
         try
         {
            // The outer reader lock pins one holder for the whole loop. Initialize cannot swap in
            // a new holder until this lock is released, so entries are never mixed from two
            // versions of the file.
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            // Codes come back in the order GetAttributeValues yields them, and the result list
            // keeps that order.
            string[] codes = GetAttributeValues(MPDICBIOSEXCMODEL, ManagePolicyDicCode);
            if(codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "GetDicBiosExcModel 辞書ファイルの中に{0}が未定義", MPDICBIOSEXCMODEL);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicBiosExcModel dicData = new BzMPDicBiosExcModel();
               // Code is read again and parsed to int with 0 as default, so a non-numeric code
               // shows up as 0 in the result while val keeps the original text for the lookups.
               dicData.Code = GetPolicyValueAsInt(MPDICBIOSEXCMODEL, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Model = GetPolicyValue(MPDICBIOSEXCMODEL, val, "Model");
               dicData.Explanation = GetPolicyValue(MPDICBIOSEXCMODEL, val, "Explanation");
               dicData.Valid = GetPolicyValueAsBool(MPDICBIOSEXCMODEL, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicHardDiskExcModel> GetDicHardDiskExcModel()
      {

         List<BzMPDicHardDiskExcModel> ret = new List<BzMPDicHardDiskExcModel>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            // Same shape as the BIOS model list: Model and Explanation as text, and Valid as a
            // bool that defaults to false.
            string[] codes = GetAttributeValues(MPDICHARDDISKEXCMODEL, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICHARDDISKEXCMODEL);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicHardDiskExcModel dicData = new BzMPDicHardDiskExcModel();
               dicData.Code = GetPolicyValueAsInt(MPDICHARDDISKEXCMODEL, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Model = GetPolicyValue(MPDICHARDDISKEXCMODEL, val, "Model");
               dicData.Explanation = GetPolicyValue(MPDICHARDDISKEXCMODEL, val, "Explanation");
               dicData.Valid = GetPolicyValueAsBool(MPDICHARDDISKEXCMODEL, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicScreenSaverExcModel> GetDicScreenSaverExcModel()
      {
         List<BzMPDicScreenSaverExcModel> ret = new List<BzMPDicScreenSaverExcModel>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            // Read the same way as the two model lists above; only the section key and the result
            // type differ.
            string[] codes = GetAttributeValues(MPDICSCREENSAVEREXCMODEL, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICSCREENSAVEREXCMODEL);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicScreenSaverExcModel dicData = new BzMPDicScreenSaverExcModel();
               dicData.Code = GetPolicyValueAsInt(MPDICSCREENSAVEREXCMODEL, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Model = GetPolicyValue(MPDICSCREENSAVEREXCMODEL, val, "Model");
               dicData.Explanation = GetPolicyValue(MPDICSCREENSAVEREXCMODEL, val, "Explanation");
               dicData.Valid = GetPolicyValueAsBool(MPDICSCREENSAVEREXCMODEL, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicOSInfo> GetDicOSInfo()
      {
         List<BzMPDicOSInfo> ret = new List<BzMPDicOSInfo>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICOSINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICOSINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicOSInfo dicData = new BzMPDicOSInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICOSINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.ProductName = GetPolicyValue(MPDICOSINFO, val, "ProductName");
               dicData.ProductShortName = GetPolicyValue(MPDICOSINFO, val, "ProductShortName");
               dicData.SupportLimitDate = GetPolicyValue(MPDICOSINFO, val, "SupportLimitDate");
               dicData.MajorVersion = GetPolicyValue(MPDICOSINFO, val, "MajorVersion");
               dicData.MinorVersion = GetPolicyValue(MPDICOSINFO, val, "MinorVersion");
               dicData.SuitePersonal = GetPolicyValue(MPDICOSINFO, val, "SuitePersonal");
               dicData.ServicePackMajorVersion = GetPolicyValue(MPDICOSINFO, val, "ServicePackMajorVersion");
               dicData.ServicePackMinorVersion = GetPolicyValue(MPDICOSINFO, val, "ServicePackMinorVersion");
               // Is64BitOS, Valid and Visible default to false when missing; the text fields are
               // whatever GetPolicyValue returned, null when absent.
               dicData.Is64BitOS = GetPolicyValueAsBool(MPDICOSINFO, val, "Is64BitOS", ManagePolicyDicDefValueBool);
               dicData.ProductNameVersion = GetPolicyValue(MPDICOSINFO, val, "ProductNameVersion");
               dicData.Valid = GetPolicyValueAsBool(MPDICOSINFO, val, "Valid", ManagePolicyDicDefValueBool);
               dicData.Visible = GetPolicyValueAsBool(MPDICOSINFO, val, "Visible", ManagePolicyDicDefValueBool);

               // ProductNameVersion is changed from null or empty to "", so a caller comparing it
               // with Equals against an empty product-name version can match entries that lack the
               // attribute.
               if (string.IsNullOrEmpty(dicData.ProductNameVersion))
               {
                  dicData.ProductNameVersion = "";
               }
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicOSInfoWin10BuildNo> GetDicOSInfoWin10BuildNo()
      {
         List<BzMPDicOSInfoWin10BuildNo> ret = new List<BzMPDicOSInfoWin10BuildNo>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICOSINFOWIN10BUILDNO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICOSINFOWIN10BUILDNO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicOSInfoWin10BuildNo dicData = new BzMPDicOSInfoWin10BuildNo();
               // These entries carry no Code field. Every field except WaasEnable keeps the raw
               // attribute text, null when absent.
               dicData.BuildNo = GetPolicyValue(MPDICOSINFOWIN10BUILDNO, val, "BuildNo");
               dicData.SupportLimitDateCB = GetPolicyValue(MPDICOSINFOWIN10BUILDNO, val, "SupportLimitDateCB");
               dicData.SupportLimitDateCBB = GetPolicyValue(MPDICOSINFOWIN10BUILDNO, val, "SupportLimitDateCBB");
               dicData.EditionMMS = GetPolicyValue(MPDICOSINFOWIN10BUILDNO, val, "EditionMMS");
               dicData.DisplayBuildNo = GetPolicyValue(MPDICOSINFOWIN10BUILDNO, val, "DisplayBuildNo");
               dicData.OsVersion = GetPolicyValue(MPDICOSINFOWIN10BUILDNO, val, "OsVersion");
               dicData.DisplayVersion = GetPolicyValue(MPDICOSINFOWIN10BUILDNO, val, "DisplayVersion");
               dicData.OsCode = GetPolicyValue(MPDICOSINFOWIN10BUILDNO, val, "OsCode");
               dicData.WaasEnable = GetPolicyValueAsBool(MPDICOSINFOWIN10BUILDNO, val, "WaasEnable", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicWin7ESUInfo> GetDicWin7ESUInfo()
      {
         List<BzMPDicWin7ESUInfo> ret = new List<BzMPDicWin7ESUInfo>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICOSINFOWIN7ESUINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICOSINFOWIN7ESUINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicWin7ESUInfo dicData = new BzMPDicWin7ESUInfo();
               // Only two text attributes are kept per entry and no Valid flag is read, so nothing
               // in this list can be removed by validity.
               dicData.OsName = GetPolicyValue(MPDICOSINFOWIN7ESUINFO, val, "OsName");
               dicData.SupportLimitDateESU = GetPolicyValue(MPDICOSINFOWIN7ESUINFO, val, "SupportLimitDateESU");
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      /// <summary>標準辞書のアラームレベルにユーザ辞書の定義を反映したものを返します。</summary>
      /// <returns>メッセージIDとアラームレベルの辞書。エラー発生時はとれた分だけ返却。</returns>
      public static Dictionary<string, int> GetAlarmLevel()
      {
         // The running component decides which folder GetSystemAlarmLevel loads from if the
         // dictionary is not loaded yet.
         NcComponent ncc = BzManagePolicyUtil.IsRunComponent();
         Dictionary<string, int> alarmLevelDic = new Dictionary<string, int>();
         try
         {
            // 標準辞書を取得する
            alarmLevelDic = GetSystemAlarmLevel(ncc); // 標準辞書
                                                      // ユーザ辞書を取得する

            Dictionary<string, int> userDic = BzManagePolicyUserDic.GetUserAlarmLevel(ncc);

            // ユーザ定義を標準データに加える（同じキーがあったらユーザ辞書で更新される）
            foreach (string messageID in userDic.Keys)
            {
               // Indexer assignment adds or overwrites, so the user level wins: standard levels
               // {A:1, B:2} with user levels {B:5, C:3} give {A:1, B:5, C:3}.
               alarmLevelDic[messageID] =  userDic[messageID];
            }
         }
         catch (Exception ex)
         {
            // A failure while fetching or merging the user levels still returns the standard
            // levels gathered so far.
            NcLogger.WriteException(ex);
         }
         return alarmLevelDic;
      }


      public static Dictionary<string, int> GetSystemAlarmLevel(NcComponent ncc)
      {
         Dictionary<string, int> ret = new Dictionary<string, int>();
         try
         {
            // まだロードしていなかった時のためにロードを行う。
            if (!IsLoadedPolicyFile()) // 初回取得の場合
            {
               // Loads only when the main holder is still empty. The Initialize result is ignored;
               // if loading fails, GetAlarmLevelDic finds nothing loaded and returns an empty
               // dictionary.
               Initialize(ncc);
            }
            ret = GetAlarmLevelDic(); // 標準辞書

         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
         }

         return ret;
      }


      public static List<BzMPDicWsusIdsKnowledge> GetDicWsusIdsKnowledge()
      {
         List<BzMPDicWsusIdsKnowledge> ret = new List<BzMPDicWsusIdsKnowledge>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICWSUSIDSKNOWLEDGE, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICWSUSIDSKNOWLEDGE);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicWsusIdsKnowledge dicData = new BzMPDicWsusIdsKnowledge();
               // Code, KBArticleID, Explanation and Valid are read for each entry. The merge
               // overload further down appends user entries with new codes to this list.
               dicData.Code = GetPolicyValueAsInt(MPDICWSUSIDSKNOWLEDGE, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.KBArticleID = GetPolicyValue(MPDICWSUSIDSKNOWLEDGE, val, "KBArticleID");
               dicData.Explanation = GetPolicyValue(MPDICWSUSIDSKNOWLEDGE, val, "Explanation");
               dicData.Valid = GetPolicyValueAsBool(MPDICWSUSIDSKNOWLEDGE, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicWsusExcKnowledge> GetDicWsusExcKnowledge()
      {
         List<BzMPDicWsusExcKnowledge> ret = new List<BzMPDicWsusExcKnowledge>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            // Same four fields as the previous section. The invisible-knowledge section further
            // down returns this same entry type.
            string[] codes = GetAttributeValues(MPDICWSUSEXCKNOWLEDGE, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICWSUSEXCKNOWLEDGE);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicWsusExcKnowledge dicData = new BzMPDicWsusExcKnowledge();
               dicData.Code = GetPolicyValueAsInt(MPDICWSUSEXCKNOWLEDGE, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.KBArticleID = GetPolicyValue(MPDICWSUSEXCKNOWLEDGE, val, "KBArticleID");
               dicData.Explanation = GetPolicyValue(MPDICWSUSEXCKNOWLEDGE, val, "Explanation");
               dicData.Valid = GetPolicyValueAsBool(MPDICWSUSEXCKNOWLEDGE, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicWsusExcCategory> GetDicWsusExcCategory()
      {
         List<BzMPDicWsusExcCategory> ret = new List<BzMPDicWsusExcCategory>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICWSUSEXCCATEGORY, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICWSUSEXCCATEGORY);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicWsusExcCategory dicData = new BzMPDicWsusExcCategory();
               dicData.Code = GetPolicyValueAsInt(MPDICWSUSEXCCATEGORY, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Category and MsrcSeverity are kept as raw text; only Code and Valid are
               // converted.
               dicData.Category = GetPolicyValue(MPDICWSUSEXCCATEGORY, val, "Category");
               dicData.MsrcSeverity = GetPolicyValue(MPDICWSUSEXCCATEGORY, val, "MsrcSeverity");
               dicData.Explanation = GetPolicyValue(MPDICWSUSEXCCATEGORY, val, "Explanation");
               dicData.Valid = GetPolicyValueAsBool(MPDICWSUSEXCCATEGORY, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicWsusExcKnowledge> GetDicWsusInivisibleKnowledge()
      {
         List<BzMPDicWsusExcKnowledge> ret = new List<BzMPDicWsusExcKnowledge>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            // Reads its own section key but fills BzMPDicWsusExcKnowledge, the type used by the
            // exclusion list, so the objects alone do not show which section they came from.
            string[] codes = GetAttributeValues(MPDICWSUSINVISIBLEKNOWLEDGE, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICWSUSINVISIBLEKNOWLEDGE);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicWsusExcKnowledge dicData = new BzMPDicWsusExcKnowledge();
               dicData.Code = GetPolicyValueAsInt(MPDICWSUSINVISIBLEKNOWLEDGE, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.KBArticleID = GetPolicyValue(MPDICWSUSINVISIBLEKNOWLEDGE, val, "KBArticleID");
               dicData.Explanation = GetPolicyValue(MPDICWSUSINVISIBLEKNOWLEDGE, val, "Explanation");
               dicData.Valid = GetPolicyValueAsBool(MPDICWSUSINVISIBLEKNOWLEDGE, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicRequiredApplication> GetDicRequiredApplication()
      {
         List<BzMPDicRequiredApplication> ret = new List<BzMPDicRequiredApplication>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();
            string[] codes = GetAttributeValues(MPDICREQUIREDAPPLICATION, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICREQUIREDAPPLICATION);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicRequiredApplication dicData = new BzMPDicRequiredApplication();
               dicData.Code = GetPolicyValueAsInt(MPDICREQUIREDAPPLICATION, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.AlarmLevel = GetPolicyValue(MPDICREQUIREDAPPLICATION, val, MPDICALARMLEVEL);
               dicData.Title = GetPolicyValue(MPDICREQUIREDAPPLICATION, val, "Title");
               dicData.Valid = GetPolicyValueAsBool(MPDICREQUIREDAPPLICATION, val, "Valid", ManagePolicyDicDefValueBool);
               dicData.ReqAppList = new List<BzMPDicRequiredApplicationDetail>();
               // Looks for a child section named by appending the code, so code 7 gives section
               // RequiredApplication7 under /ManagePolicyDic. The result decides which of the
               // three layouts below applies.
               string[] detailCode = GetAttributeValues(MPDICREQUIREDAPPLICATION + val, ManagePolicyDicCode);

               // null means there is no detail list: the file and registry attributes are read
               // from the entry itself and ReqAppList stays empty.
               if (detailCode == null)
               {
                  dicData.ItemType = GetPolicyValue(MPDICREQUIREDAPPLICATION, val, "ItemType");
                  dicData.FileName = GetPolicyValue(MPDICREQUIREDAPPLICATION, val, "FileName");
                  dicData.FileVersion = GetPolicyValue(MPDICREQUIREDAPPLICATION, val, "FileVersion");
                  dicData.LastDate = GetPolicyValue(MPDICREQUIREDAPPLICATION, val, "LastDate");
                  dicData.LastTime = GetPolicyValue(MPDICREQUIREDAPPLICATION, val, "LastTime");
                  dicData.RegKey = GetPolicyValue(MPDICREQUIREDAPPLICATION, val, "RegKey");
                  dicData.RegSubKey = GetPolicyValue(MPDICREQUIREDAPPLICATION, val, "RegSubKey");
                  dicData.RegValueName = GetPolicyValue(MPDICREQUIREDAPPLICATION, val, "RegValueName");
                  dicData.RegType = GetPolicyValue(MPDICREQUIREDAPPLICATION, val, "RegType");
                  dicData.RegData = GetPolicyValue(MPDICREQUIREDAPPLICATION, val, "RegData");
               }
               else if(detailCode != null && detailCode.Length == 0)
               {
                  // An empty array drops the whole entry from the result; the warning names the
                  // child section that had no codes.
                  NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICREQUIREDAPPLICATION + val);
                  continue; // 該当データは登録せず次へ
               }
               else
               {

                  // Each detail code yields one detail object read from the child section. The
                  // parent's own file and registry fields are not set in this layout.
                  foreach (string val2 in detailCode)
                  {
                     BzMPDicRequiredApplicationDetail dicDataDetail = new BzMPDicRequiredApplicationDetail();
                     dicDataDetail.Code = GetPolicyValueAsInt(MPDICREQUIREDAPPLICATION + val, val2, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
                     dicDataDetail.ItemType = GetPolicyValue(MPDICREQUIREDAPPLICATION + val, val2, "ItemType");
                     dicDataDetail.FileName = GetPolicyValue(MPDICREQUIREDAPPLICATION + val, val2, "FileName");
                     dicDataDetail.FileVersion = GetPolicyValue(MPDICREQUIREDAPPLICATION + val, val2, "FileVersion");
                     dicDataDetail.LastDate = GetPolicyValue(MPDICREQUIREDAPPLICATION + val, val2, "LastDate");
                     dicDataDetail.LastTime = GetPolicyValue(MPDICREQUIREDAPPLICATION + val, val2, "LastTime");
                     dicDataDetail.RegKey = GetPolicyValue(MPDICREQUIREDAPPLICATION + val, val2, "RegKey");
                     dicDataDetail.RegSubKey = GetPolicyValue(MPDICREQUIREDAPPLICATION + val, val2, "RegSubKey");
                     dicDataDetail.RegValueName = GetPolicyValue(MPDICREQUIREDAPPLICATION + val, val2, "RegValueName");
                     dicDataDetail.RegType = GetPolicyValue(MPDICREQUIREDAPPLICATION + val, val2, "RegType");
                     dicDataDetail.RegData = GetPolicyValue(MPDICREQUIREDAPPLICATION + val, val2, "RegData");
                     dicDataDetail.Valid = GetPolicyValueAsBool(MPDICREQUIREDAPPLICATION + val, val2, "Valid", ManagePolicyDicDefValueBool);
                     dicData.ReqAppList.Add(dicDataDetail);
                  }
               }

               // Reached by both the flat layout and the detail layout; only the empty-detail case
               // skips this add.
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicProhibitApplication> GetDicProhibitApplication()
      {
         List<BzMPDicProhibitApplication> ret = new List<BzMPDicProhibitApplication>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICPROHIBITAPPLICATION, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICPROHIBITAPPLICATION);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicProhibitApplication dicData = new BzMPDicProhibitApplication();
               dicData.Code = GetPolicyValueAsInt(MPDICPROHIBITAPPLICATION, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Title = GetPolicyValue(MPDICPROHIBITAPPLICATION, val, "Title");
               dicData.FileName = GetPolicyValue(MPDICPROHIBITAPPLICATION, val, "FileName");
               // FileSize and FileHash are kept as the text written in the file; nothing is parsed
               // here.
               dicData.FileSize = GetPolicyValue(MPDICPROHIBITAPPLICATION, val, "FileSize");
               dicData.FileHash = GetPolicyValue(MPDICPROHIBITAPPLICATION, val, "FileHash");
               dicData.Valid = GetPolicyValueAsBool(MPDICPROHIBITAPPLICATION, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicAdobeFlashPlayerInfo> GetDicAdobeFlashPlayerInfo()
      {
         List<BzMPDicAdobeFlashPlayerInfo> ret = new List<BzMPDicAdobeFlashPlayerInfo>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICADOBEFLASHPLAYER, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICADOBEFLASHPLAYER);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicAdobeFlashPlayerInfo dicData = new BzMPDicAdobeFlashPlayerInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICADOBEFLASHPLAYER, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Major, Minor, Build and Revision are separate text attributes here, unlike the
               // later sections that split one Version string on dots.
               dicData.Major = GetPolicyValue(MPDICADOBEFLASHPLAYER, val, "Major");
               dicData.Minor = GetPolicyValue(MPDICADOBEFLASHPLAYER, val, "Minor");
               dicData.Build = GetPolicyValue(MPDICADOBEFLASHPLAYER, val, "Build");
               dicData.Revision = GetPolicyValue(MPDICADOBEFLASHPLAYER, val, "Revision");
               dicData.Valid = GetPolicyValueAsBool(MPDICADOBEFLASHPLAYER, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicAdobeReaderInfo> GetDicAdobeReaderInfo()
      {
         List<BzMPDicAdobeReaderInfo> ret = new List<BzMPDicAdobeReaderInfo>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICADOBEREADER, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICADOBEREADER);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicAdobeReaderInfo dicData = new BzMPDicAdobeReaderInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICADOBEREADER, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Major = GetPolicyValue(MPDICADOBEREADER, val, "Major");
               dicData.Minor = GetPolicyValue(MPDICADOBEREADER, val, "Minor");
               dicData.Build = GetPolicyValue(MPDICADOBEREADER, val, "Build");
               dicData.Revision = GetPolicyValue(MPDICADOBEREADER, val, "Revision");
               dicData.Valid = GetPolicyValueAsBool(MPDICADOBEREADER, val, "Valid", ManagePolicyDicDefValueBool);
               // Classic is a second flag with default false; Publisher is plain text.
               dicData.Classic = GetPolicyValueAsBool(MPDICADOBEREADER, val, "Classic", ManagePolicyDicDefValueBool);
               dicData.Publisher = GetPolicyValue(MPDICADOBEREADER, val, "Publisher");
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicJavaRuntimePluginInfo> GetDicJavaRuntimePluginInfo()
      {
         List<BzMPDicJavaRuntimePluginInfo> ret = new List<BzMPDicJavaRuntimePluginInfo>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICJAVARUNTIMEPLUGIN, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICJAVARUNTIMEPLUGIN);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicJavaRuntimePluginInfo dicData = new BzMPDicJavaRuntimePluginInfo();
               // Same four-part version layout and Valid flag as the two sections above.
               dicData.Code = GetPolicyValueAsInt(MPDICJAVARUNTIMEPLUGIN, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Major = GetPolicyValue(MPDICJAVARUNTIMEPLUGIN, val, "Major");
               dicData.Minor = GetPolicyValue(MPDICJAVARUNTIMEPLUGIN, val, "Minor");
               dicData.Build = GetPolicyValue(MPDICJAVARUNTIMEPLUGIN, val, "Build");
               dicData.Revision = GetPolicyValue(MPDICJAVARUNTIMEPLUGIN, val, "Revision");
               dicData.Valid = GetPolicyValueAsBool(MPDICJAVARUNTIMEPLUGIN, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicAdobeAcrobatInfo> GetDicAdobeAcrobatInfo()
      {
         List<BzMPDicAdobeAcrobatInfo> ret = new List<BzMPDicAdobeAcrobatInfo>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICADOBEACROBAT, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICADOBEACROBAT);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicAdobeAcrobatInfo dicData = new BzMPDicAdobeAcrobatInfo();
               // Identical field mapping to the previous getter; only the section key and entry
               // type change.
               dicData.Code = GetPolicyValueAsInt(MPDICADOBEACROBAT, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Major = GetPolicyValue(MPDICADOBEACROBAT, val, "Major");
               dicData.Minor = GetPolicyValue(MPDICADOBEACROBAT, val, "Minor");
               dicData.Build = GetPolicyValue(MPDICADOBEACROBAT, val, "Build");
               dicData.Revision = GetPolicyValue(MPDICADOBEACROBAT, val, "Revision");
               dicData.Valid = GetPolicyValueAsBool(MPDICADOBEACROBAT, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicRealPlayerInfo> GetDicRealPlayerInfo()
      {
         List<BzMPDicRealPlayerInfo> ret = new List<BzMPDicRealPlayerInfo>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICREALPLAYER, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICREALPLAYER);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicRealPlayerInfo dicData = new BzMPDicRealPlayerInfo();
               // Identical four-part version mapping again, read from this section's own key.
               dicData.Code = GetPolicyValueAsInt(MPDICREALPLAYER, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Major = GetPolicyValue(MPDICREALPLAYER, val, "Major");
               dicData.Minor = GetPolicyValue(MPDICREALPLAYER, val, "Minor");
               dicData.Build = GetPolicyValue(MPDICREALPLAYER, val, "Build");
               dicData.Revision = GetPolicyValue(MPDICREALPLAYER, val, "Revision");
               dicData.Valid = GetPolicyValueAsBool(MPDICREALPLAYER, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicBeckyInfo> GetDicBeckyInfo()
      {
         List<BzMPDicBeckyInfo> ret = new List<BzMPDicBeckyInfo>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICBECKY, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICBECKY);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicBeckyInfo dicData = new BzMPDicBeckyInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICBECKY, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Major = GetPolicyValue(MPDICBECKY, val, "Major");
               dicData.Minor = GetPolicyValue(MPDICBECKY, val, "Minor");
               dicData.Build = GetPolicyValue(MPDICBECKY, val, "Build");
               dicData.Revision = GetPolicyValue(MPDICBECKY, val, "Revision");
               dicData.Valid = GetPolicyValueAsBool(MPDICBECKY, val, "Valid", ManagePolicyDicDefValueBool);
               // TargetFileName is the one attribute read here beyond the four-part version and
               // Valid.
               dicData.TargetFileName = GetPolicyValue(MPDICBECKY, val, "TargetFileName");
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicFirefoxSupportInfo> GetDicFirefoxSupportInfo()
      {
         List<BzMPDicFirefoxSupportInfo> ret = new List<BzMPDicFirefoxSupportInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICFIREFOX, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICFIREFOX);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicFirefoxSupportInfo dicData = new BzMPDicFirefoxSupportInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICFIREFOX, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Major = GetPolicyValue(MPDICFIREFOX, val, "Major");
               dicData.Minor = GetPolicyValue(MPDICFIREFOX, val, "Minor");
               dicData.Build = GetPolicyValue(MPDICFIREFOX, val, "Build");
               dicData.Revision = GetPolicyValue(MPDICFIREFOX, val, "Revision");
               // Esr defaults to false when the attribute is absent, the same as Valid.
               dicData.Esr = GetPolicyValueAsBool(MPDICFIREFOX, val, "Esr", ManagePolicyDicDefValueBool);
               dicData.Valid = GetPolicyValueAsBool(MPDICFIREFOX, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicThunderbirdSupportInfo> GetDicThunderbirdSupportInfo()
      {
         List<BzMPDicThunderbirdSupportInfo> ret = new List<BzMPDicThunderbirdSupportInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICTHUNDERBIRD, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICTHUNDERBIRD);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicThunderbirdSupportInfo dicData = new BzMPDicThunderbirdSupportInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICTHUNDERBIRD, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Major = GetPolicyValue(MPDICTHUNDERBIRD, val, "Major");
               dicData.Minor = GetPolicyValue(MPDICTHUNDERBIRD, val, "Minor");
               dicData.Build = GetPolicyValue(MPDICTHUNDERBIRD, val, "Build");
               dicData.Revision = GetPolicyValue(MPDICTHUNDERBIRD, val, "Revision");
               // Same mapping as the previous getter, including Esr, but from a different section
               // into a different entry type.
               dicData.Esr = GetPolicyValueAsBool(MPDICTHUNDERBIRD, val, "Esr", ManagePolicyDicDefValueBool);
               dicData.Valid = GetPolicyValueAsBool(MPDICTHUNDERBIRD, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicOfficeXPInfo> GetDicOfficeXPInfo()
      {
         List<BzMPDicOfficeXPInfo> ret = new List<BzMPDicOfficeXPInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICOFFICEXP, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICOFFICEXP);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicOfficeXPInfo dicData = new BzMPDicOfficeXPInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICOFFICEXP, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // SKUVersion and ProductName stay as raw text.
               dicData.SKUVersion = GetPolicyValue(MPDICOFFICEXP, val, "SKUVersion");
               dicData.ProductName = GetPolicyValue(MPDICOFFICEXP, val, "ProductName");
               dicData.Valid = GetPolicyValueAsBool(MPDICOFFICEXP, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicFOMCInfo> GetDicFOMCInfo()
      {
         List<BzMPDicFOMCInfo> ret = new List<BzMPDicFOMCInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICFOMC, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICFOMC);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicFOMCInfo dicData = new BzMPDicFOMCInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICFOMC, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // TargetProcess is text; Valid and Visible are separate flags, both false when
               // missing.
               dicData.TargetProcess = GetPolicyValue(MPDICFOMC, val, "TargetProcess");
               dicData.Valid = GetPolicyValueAsBool(MPDICFOMC, val, "Valid", ManagePolicyDicDefValueBool);
               dicData.Visible = GetPolicyValueAsBool(MPDICFOMC, val, "Visible", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicIEInfo> GetDicIEInfo()
      {
         List<BzMPDicIEInfo> ret = new List<BzMPDicIEInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICIEINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICIEINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicIEInfo dicData = new BzMPDicIEInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICIEINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // 5.2における互換対応。Version2が存在しない場合に限りVersionの値を使用する
               dicData.Version = GetPolicyValue(MPDICIEINFO, val, "Version2");
               // An empty or missing Version2 falls back to Version: with Version2 "11" and
               // Version "9" the result is "11", and with no Version2 it is "9".
               if (string.IsNullOrEmpty(dicData.Version))
               {
                  dicData.Version = GetPolicyValue(MPDICIEINFO, val, "Version"); 
               }
               dicData.SupportLimitDate = GetPolicyValue(MPDICIEINFO, val, "SupportLimitDate");
               dicData.Valid = GetPolicyValueAsBool(MPDICIEINFO, val, "Valid", ManagePolicyDicDefValueBool);
               // A failure reading these three fields is logged as a warning and replaced by
               // defaults: IE_Version copies Version, SvcVersion becomes "" and Visible becomes
               // true, and the entry is still added.
               try
               {
                  dicData.IE_Version = GetPolicyValue(MPDICIEINFO, val, "IE_Version");
                  dicData.SvcVersion = GetPolicyValue(MPDICIEINFO, val, "SvcVersion");
                  dicData.Visible = GetPolicyValueAsBool(MPDICIEINFO, val, "Visible", ManagePolicyDicDefValueBool);
               }
               catch(Exception e)
               {
                  NcLogger.Warning(MethodBase.GetCurrentMethod(), "IE_Info辞書項目獲得処理で例外:{0}", e.ToString());
                  dicData.IE_Version = dicData.Version;
                  dicData.SvcVersion = "";
                  dicData.Visible = true;
               }
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicIE11Deadline> GetDicIE11Deadline()
      {
         List<BzMPDicIE11Deadline> ret = new List<BzMPDicIE11Deadline>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(IE11DEADLINE, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", IE11DEADLINE);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicIE11Deadline dicData = new BzMPDicIE11Deadline();
               dicData.Code = GetPolicyValueAsInt(IE11DEADLINE, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.SupportLimitDate = GetPolicyValue(IE11DEADLINE, val, "SupportLimitDate");
               // The file's attributes use an OS_ prefix with an underscore, while the object
               // fields use OS with no underscore.
               dicData.OSMajorVersion = GetPolicyValue(IE11DEADLINE, val, "OS_MajorVersion");
               dicData.OSMinorVersion = GetPolicyValue(IE11DEADLINE, val, "OS_MinorVersion");
               dicData.OSSuitePersonal = GetPolicyValue(IE11DEADLINE, val, "OS_SuitePersonal");
               dicData.OSServicePackMajorVersion = GetPolicyValue(IE11DEADLINE, val, "OS_ServicePackMajorVersion");
               dicData.OSServicePackMinorVersion = GetPolicyValue(IE11DEADLINE, val, "OS_ServicePackMinorVersion");
               dicData.OSProductNameVersion = GetPolicyValue(IE11DEADLINE, val, "OS_ProductNameVersion");
               dicData.Valid = GetPolicyValueAsBool(IE11DEADLINE, val, "Valid", ManagePolicyDicDefValueBool);

               // Changing null to "" matters for GetDicIE11Deadline(oc), which compares this field
               // with Equals against the caller's product-name version.
               if (string.IsNullOrEmpty(dicData.OSProductNameVersion))
               {
                  dicData.OSProductNameVersion = "";
               }

               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicIE11DeadlineHotFix> GetDicIE11DeadlineHotFix()
      {
         List<BzMPDicIE11DeadlineHotFix> ret = new List<BzMPDicIE11DeadlineHotFix>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(IE11DEADLINEHOTFIX, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", IE11DEADLINEHOTFIX);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicIE11DeadlineHotFix dicData = new BzMPDicIE11DeadlineHotFix();
               dicData.Code = GetPolicyValueAsInt(IE11DEADLINEHOTFIX, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Only HotFixID and Valid are read besides Code.
               dicData.HotFixID = GetPolicyValue(IE11DEADLINEHOTFIX, val, "HotFixID");
               dicData.Valid = GetPolicyValueAsBool(IE11DEADLINEHOTFIX, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicFirefoxInfo> GetDicFirefoxInfo()
      {
         List<BzMPDicFirefoxInfo> ret = new List<BzMPDicFirefoxInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICFIREFOXINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICFIREFOXINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicFirefoxInfo dicData = new BzMPDicFirefoxInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICFIREFOXINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Version = GetPolicyValue(MPDICFIREFOXINFO, val, "Version");
               // FollowNewVersion defaults to false; Version and SupportLimitDate stay as text.
               dicData.FollowNewVersion = GetPolicyValueAsBool(MPDICFIREFOXINFO, val, "FollowNewVersion", ManagePolicyDicDefValueBool);
               dicData.SupportLimitDate = GetPolicyValue(MPDICFIREFOXINFO, val, "SupportLimitDate");
               dicData.Valid = GetPolicyValueAsBool(MPDICFIREFOXINFO, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicEdgeInfo> GetDicEdgeInfo()
      {
         List<BzMPDicEdgeInfo> ret = new List<BzMPDicEdgeInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICEDGEINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICEDGEINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicEdgeInfo dicData = new BzMPDicEdgeInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICEDGEINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Version = GetPolicyValue(MPDICEDGEINFO, val, "Version");
               // Same Version, FollowNewVersion, SupportLimitDate and Valid mapping as the
               // previous getter, read from its own section.
               dicData.FollowNewVersion = GetPolicyValueAsBool(MPDICEDGEINFO, val, "FollowNewVersion", ManagePolicyDicDefValueBool);
               dicData.SupportLimitDate = GetPolicyValue(MPDICEDGEINFO, val, "SupportLimitDate");
               dicData.Valid = GetPolicyValueAsBool(MPDICEDGEINFO, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicChromiumEdgeInfo> GetDicChromiumEdgeInfo()
      {
         List<BzMPDicChromiumEdgeInfo> ret = new List<BzMPDicChromiumEdgeInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICCHROMEDGEINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICCHROMEDGEINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicChromiumEdgeInfo dicData = new BzMPDicChromiumEdgeInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICCHROMEDGEINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Version = GetPolicyValue(MPDICCHROMEDGEINFO, val, "Version");
               dicData.FollowNewVersion = GetPolicyValueAsBool(MPDICCHROMEDGEINFO, val, "FollowNewVersion", ManagePolicyDicDefValueBool);
               dicData.Valid = GetPolicyValueAsBool(MPDICCHROMEDGEINFO, val, "Valid", ManagePolicyDicDefValueBool);

               // Splits Version on dots into up to four parts: "120.0.6099.109" sets Major 120,
               // Minor 0, Build 6099 and Revision 109. Empty parts are skipped, so "120..5" sets
               // only Major and Build, and any parts after the fourth are ignored.
               if (dicData.Version != null)
               {
                  string[] spVersion = dicData.Version.Split('.');
                  if (spVersion.Length >= 1 && !string.IsNullOrEmpty(spVersion[0]))
                  {
                     dicData.Major = spVersion[0];
                  }
                  if (spVersion.Length >= 2 && !string.IsNullOrEmpty(spVersion[1]))
                  {
                     dicData.Minor = spVersion[1];
                  }
                  if (spVersion.Length >= 3 && !string.IsNullOrEmpty(spVersion[2]))
                  {
                     dicData.Build = spVersion[2];
                  }
                  if (spVersion.Length >= 4 && !string.IsNullOrEmpty(spVersion[3]))
                  {
                     dicData.Revision = spVersion[3];
                  }
               }

               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicChromeInfo> GetDicChromeInfo()
      {
         List<BzMPDicChromeInfo> ret = new List<BzMPDicChromeInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICCHROMEINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICCHROMEINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicChromeInfo dicData = new BzMPDicChromeInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICCHROMEINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Version = GetPolicyValue(MPDICCHROMEINFO, val, "Version");
               dicData.FollowNewVersion = GetPolicyValueAsBool(MPDICCHROMEINFO, val, "FollowNewVersion", ManagePolicyDicDefValueBool);
               dicData.Valid = GetPolicyValueAsBool(MPDICCHROMEINFO, val, "Valid", ManagePolicyDicDefValueBool);
               // ZeroWildCard is read like the other flags, and the version split below works the
               // same way as in the previous getter.
               dicData.ZeroWildCard = GetPolicyValueAsBool(MPDICCHROMEINFO, val, "ZeroWildCard", ManagePolicyDicDefValueBool);
               if(dicData.Version != null)
               {
                  string[] spVersion = dicData.Version.Split('.');
                  if (spVersion.Length >= 1 && !string.IsNullOrEmpty(spVersion[0]))
                  {
                     dicData.Major = spVersion[0];
                  }
                  if (spVersion.Length >= 2 && !string.IsNullOrEmpty(spVersion[1]))
                  {
                     dicData.Minor = spVersion[1];
                  }
                  if (spVersion.Length >= 3 && !string.IsNullOrEmpty(spVersion[2]))
                  {
                     dicData.Build = spVersion[2];
                  }
                  if (spVersion.Length >= 4 && !string.IsNullOrEmpty(spVersion[3]))
                  {
                     dicData.Revision = spVersion[3];
                  }
               }
               
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      /// <summary>指定したキーの診断対象フラグ(IsPolicyDiagnosis属性)を真偽値で返します。</summary>
      /// <param name="key">辞書のキー。</param>
      /// <returns>属性の値。エラー発生時やデータがない場合はfalse。</returns>
      public static bool IsDicChromeDiagnosisPolicy(string key)
      {
         // Reads a flag from the node that the key itself names, not from an entry selected by
         // Code.
         return GetValueAsBool(key, ManagePolicyDicIsPolicyDiagnosis);
      }

      /// <summary>指定したキーのドメインフラグ(IsDomain属性)を真偽値で返します。</summary>
      /// <param name="key">辞書のキー。</param>
      /// <returns>属性の値。エラー発生時やデータがない場合はfalse。</returns>
      public static bool IsDicChromeDiagnosisDomain(string key)
      {
         return GetValueAsBool(key, ManagePolicyDicIsDomain);
      }

      private static bool GetValueAsBool(string key, string attrName)
      {
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            // A slash-separated key becomes a nested path under /ManagePolicyDic, and attrName is
            // read from that node.
            string value = policyDicXml.GetAttrivuteValue(CheckPrefixString("/" + key), attrName);
            if (StringUtil.IsNull(value))
            {
               return false;
            }

            // Unlike the getters that take defValue, an absent or unreadable value is always false
            // here; the conversion uses StringUtil.ToBool without a fallback argument.
            return StringUtil.ToBool(value);
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return false;
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicAntiVirusInfo> GetDicAntiVirusInfo()
      {
         List<BzMPDicAntiVirusInfo> ret = new List<BzMPDicAntiVirusInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICANTIVIRUSINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICANTIVIRUSINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicAntiVirusInfo dicData = new BzMPDicAntiVirusInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICANTIVIRUSINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Publisher = GetPolicyValue(MPDICANTIVIRUSINFO, val, "Publisher");
               dicData.ProductName = GetPolicyValue(MPDICANTIVIRUSINFO, val, "ProductName");
               dicData.DisplayName = GetPolicyValue(MPDICANTIVIRUSINFO, val, "DisplayName");
               dicData.PublisherName = GetPolicyValue(MPDICANTIVIRUSINFO, val, "PublisherName");
               dicData.DisplayVersion = GetPolicyValue(MPDICANTIVIRUSINFO, val, "DisplayVersion");
               dicData.ProductVersion = GetPolicyValue(MPDICANTIVIRUSINFO, val, "ProductVersion");
               dicData.SupportLimitDate = GetPolicyValue(MPDICANTIVIRUSINFO, val, "SupportLimitDate");
               dicData.Valid = GetPolicyValueAsBool(MPDICANTIVIRUSINFO, val, "Valid", ManagePolicyDicDefValueBool);
               // The version limits and the format are kept as text; only Valid and AutoUpdate are
               // converted to bool.
               dicData.VersionUpperLimit = GetPolicyValue(MPDICANTIVIRUSINFO, val, "VersionUpperLimit");
               dicData.VersionLowerLimit = GetPolicyValue(MPDICANTIVIRUSINFO, val, "VersionLowerLimit");
               dicData.ProductVersionFormat = GetPolicyValue(MPDICANTIVIRUSINFO, val, "ProductVersionFormat");
               dicData.AutoUpdate = GetPolicyValueAsBool(MPDICANTIVIRUSINFO, val, "AutoUpdate", ManagePolicyDicDefValueBool);

               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicMailInfo> GetDicMailInfo()
      {
         List<BzMPDicMailInfo> ret = new List<BzMPDicMailInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICMAILINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICMAILINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicMailInfo dicData = new BzMPDicMailInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICMAILINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Product is read as an int with default 0, while most other fields here stay as
               // text.
               dicData.Product = GetPolicyValueAsInt(MPDICMAILINFO, val, "Product", ManagePolicyDicDefValueInt);
               dicData.Version = GetPolicyValue(MPDICMAILINFO, val, "Version");
               dicData.FollowNewVersion = GetPolicyValueAsBool(MPDICMAILINFO, val, "FollowNewVersion", ManagePolicyDicDefValueBool);
               dicData.SupportLimitDate = GetPolicyValue(MPDICMAILINFO, val, "SupportLimitDate");
               dicData.Valid = GetPolicyValueAsBool(MPDICMAILINFO, val, "Valid", ManagePolicyDicDefValueBool);
               dicData.ProductName = GetPolicyValue(MPDICMAILINFO, val, "ProductName");
               dicData.Visible = GetPolicyValueAsBool(MPDICMAILINFO, val, "Visible", ManagePolicyDicDefValueBool);
               dicData.ProductShortName = GetPolicyValue(MPDICMAILINFO, val, "ProductShortName");
               dicData.ProductReleaseIds = GetPolicyValue(MPDICMAILINFO, val, "ProductReleaseIds");
               dicData.ExActProductReleaseIds = GetPolicyValue(MPDICMAILINFO, val, "ExActProductReleaseIds");
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicNoteChassisType> GetDicNoteChassisType()
      {
         List<BzMPDicNoteChassisType> ret = new List<BzMPDicNoteChassisType>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICNOTECHASSISTYPE, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICNOTECHASSISTYPE);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicNoteChassisType dicData = new BzMPDicNoteChassisType();
               dicData.Code = GetPolicyValueAsInt(MPDICNOTECHASSISTYPE, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Type is an int and reads as 0 when missing.
               dicData.Type = GetPolicyValueAsInt(MPDICNOTECHASSISTYPE, val, "Type", ManagePolicyDicDefValueInt);
               dicData.Valid = GetPolicyValueAsBool(MPDICNOTECHASSISTYPE, val, "Valid", ManagePolicyDicDefValueBool);

               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicWsusAgent> GetDicWsusAgent()
      {
         List<BzMPDicWsusAgent> ret = new List<BzMPDicWsusAgent>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICWSUSAGENT, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICWSUSAGENT);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicWsusAgent dicData = new BzMPDicWsusAgent();
               dicData.Code = GetPolicyValueAsInt(MPDICWSUSAGENT, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Search is an int with default 0; ErrorCode stays as text.
               dicData.Search = GetPolicyValueAsInt(MPDICWSUSAGENT, val, "Search", ManagePolicyDicDefValueInt);
               dicData.ErrorCode = GetPolicyValue(MPDICWSUSAGENT, val, "ErrorCode");
               dicData.Valid = GetPolicyValueAsBool(MPDICWSUSAGENT, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicHardDiskModel> GetDicEncryptionHardDiskModel()
      {
         List<BzMPDicHardDiskModel> ret = new List<BzMPDicHardDiskModel>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICENCRYPTIONHARDDISKMODEL, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICENCRYPTIONHARDDISKMODEL);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               // Fills BzMPDicHardDiskModel from its own section; this is a different type from
               // the entries of the hard disk exclusion list.
               BzMPDicHardDiskModel dicData = new BzMPDicHardDiskModel();
               dicData.Code = GetPolicyValueAsInt(MPDICENCRYPTIONHARDDISKMODEL, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Model = GetPolicyValue(MPDICENCRYPTIONHARDDISKMODEL, val, "Model");
               dicData.Explanation = GetPolicyValue(MPDICENCRYPTIONHARDDISKMODEL, val, "Explanation");
               dicData.Valid = GetPolicyValueAsBool(MPDICENCRYPTIONHARDDISKMODEL, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicEncryptionSoftware> GetDicEncryptionSoftware()
      {
         List<BzMPDicEncryptionSoftware> ret = new List<BzMPDicEncryptionSoftware>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICENCRYPTIONSOFTWARE, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICENCRYPTIONSOFTWARE);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicEncryptionSoftware dicData = new BzMPDicEncryptionSoftware();
               dicData.Code = GetPolicyValueAsInt(MPDICENCRYPTIONSOFTWARE, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // DisplayName, PublisherName and DisplayVersion are kept as text alongside Code and
               // Valid.
               dicData.DisplayName = GetPolicyValue(MPDICENCRYPTIONSOFTWARE, val, "DisplayName");
               dicData.PublisherName = GetPolicyValue(MPDICENCRYPTIONSOFTWARE, val, "PublisherName");
               dicData.DisplayVersion = GetPolicyValue(MPDICENCRYPTIONSOFTWARE, val, "DisplayVersion");
               dicData.Valid = GetPolicyValueAsBool(MPDICENCRYPTIONSOFTWARE, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<NvmeTargetPcManufacturer> GetDicNvmeTargetPcManufacturer()
      {
         List<NvmeTargetPcManufacturer> ret = new List<NvmeTargetPcManufacturer>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(NVMETARGETPCMANUFACTURER, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", NVMETARGETPCMANUFACTURER);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               NvmeTargetPcManufacturer dicData = new NvmeTargetPcManufacturer();
               dicData.Code = GetPolicyValueAsInt(NVMETARGETPCMANUFACTURER, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // ManufacturerName and Explanation are read as text; the entry type carries no Bz
               // prefix, but the mapping follows the same pattern.
               dicData.ManufacturerName = GetPolicyValue(NVMETARGETPCMANUFACTURER, val, "ManufacturerName");
               dicData.Explanation = GetPolicyValue(NVMETARGETPCMANUFACTURER, val, "Explanation");
               dicData.Valid = GetPolicyValueAsBool(NVMETARGETPCMANUFACTURER, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicWhiteListHardware> GetDicWhiteListHardware()
      {
         List<BzMPDicWhiteListHardware> ret = new List<BzMPDicWhiteListHardware>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICWHITELISTHARDWARE, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICWHITELISTHARDWARE);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicWhiteListHardware dicData = new BzMPDicWhiteListHardware();
               dicData.Code = GetPolicyValueAsInt(MPDICWHITELISTHARDWARE, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Only DeviceName and Valid are read besides Code.
               dicData.DeviceName = GetPolicyValue(MPDICWHITELISTHARDWARE, val, "DeviceName");
               dicData.Valid = GetPolicyValueAsBool(MPDICWHITELISTHARDWARE, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicQupExecSysInfo> GetDicQupExecSysInfo()
      {
         List<BzMPDicQupExecSysInfo> ret = new List<BzMPDicQupExecSysInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICQUPEXECSYSINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICQUPEXECSYSINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicQupExecSysInfo dicData = new BzMPDicQupExecSysInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICQUPEXECSYSINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.Version = GetPolicyValue(MPDICQUPEXECSYSINFO, val, "Version");
               // Process defaults to 2, not the shared 0, when missing. The URL attribute is
               // stored in Url.
               dicData.Process = GetPolicyValueAsInt(MPDICQUPEXECSYSINFO, val, "Process", 2);
               dicData.Url = GetPolicyValue(MPDICQUPEXECSYSINFO, val, "URL");
               dicData.Valid = GetPolicyValueAsBool(MPDICQUPEXECSYSINFO, val, "Valid", ManagePolicyDicDefValueBool);
               dicData.Visible = GetPolicyValueAsBool(MPDICQUPEXECSYSINFO, val, "Visible", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicDTKUSBList> GetDicUSBList(string prefix)
      {
         List<BzMPDicDTKUSBList> ret = new List<BzMPDicDTKUSBList>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            // The caller names the section, so the same field mapping applies to whichever list
            // key is passed, such as either of the two allowed-USB keys.
            string[] codes = GetAttributeValues(prefix, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", prefix);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicDTKUSBList dicData = new BzMPDicDTKUSBList();
               dicData.CODE = GetPolicyValueAsInt(prefix, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.USBName = GetPolicyValue(prefix, val, "szUSBNameV14");
               dicData.USBDeviceName = GetPolicyValue(prefix, val, "szUSBDeviceNameV14");
               dicData.USBVenderID = GetPolicyValueAsInt(prefix, val, "iUSBVenderIDV14", ManagePolicyDicDefValueInt);
               dicData.USBProductID = GetPolicyValueAsInt(prefix, val, "iUSBProductIDV14", ManagePolicyDicDefValueInt);
               dicData.USBSerialNo = GetPolicyValue(prefix, val, "szUSBSerialNoV14");
               // Numeric attributes default to 0, except iUSBDeviceCheckV14, which defaults to 3
               // when missing.
               dicData.USBDeviceCheck = GetPolicyValueAsInt(prefix, val, "iUSBDeviceCheckV14", 3);
               dicData.USBControl = GetPolicyValueAsInt(prefix, val, "iUSBControl", ManagePolicyDicDefValueInt);
               dicData.USBNum1 = GetPolicyValueAsInt(prefix, val, "iUSBNum1V14", ManagePolicyDicDefValueInt);
               dicData.USBNum2 = GetPolicyValueAsInt(prefix, val, "iUSBNum2V14", ManagePolicyDicDefValueInt);
               dicData.USBNum3 = GetPolicyValueAsInt(prefix, val, "iUSBNum3V14", ManagePolicyDicDefValueInt);
               dicData.USBNum4 = GetPolicyValueAsInt(prefix, val, "iUSBNum4V14", ManagePolicyDicDefValueInt);
               dicData.USBNum5 = GetPolicyValueAsInt(prefix, val, "iUSBNum5V14", ManagePolicyDicDefValueInt);
               dicData.USBNum6 = GetPolicyValueAsInt(prefix, val, "iUSBNum6V14", ManagePolicyDicDefValueInt);
               // These two attributes carry an i prefix but are kept as text, not parsed as
               // numbers.
               dicData.USBChr1 = GetPolicyValue(prefix, val, "iUSBChr1V14");
               dicData.USBChr2 = GetPolicyValue(prefix, val, "iUSBChr2V14");
               dicData.USBChr3 = GetPolicyValue(prefix, val, "szUSBChr3V14");
               dicData.USBChr4 = GetPolicyValue(prefix, val, "szUSBChr4V14");
               dicData.USBExpirationDate = GetPolicyValueAsInt(prefix, val, "iUSBExpirationDate", ManagePolicyDicDefValueInt);
               dicData.USBExpirationDateOffline = GetPolicyValueAsInt(prefix, val, "iUSBExpirationDateOffline", ManagePolicyDicDefValueInt);
               dicData.USBDeviceKind = GetPolicyValueAsInt(prefix, val, "iUSBDeviceKind", ManagePolicyDicDefValueInt);
               dicData.USBDetailKind = GetPolicyValueAsInt(prefix, val, "iUSBDeviceDetailKind", ManagePolicyDicDefValueInt);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicOSInfo> GetAndroidDicOSInfo()
      {
         List<BzMPDicOSInfo> ret = new List<BzMPDicOSInfo>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDIC_ANDROID_OSINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDIC_ANDROID_OSINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicOSInfo dicData = new BzMPDicOSInfo();
               dicData.Code = GetPolicyValueAsInt(MPDIC_ANDROID_OSINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Reuses BzMPDicOSInfo but sets only Code, AndroidName, AndroidVersion and Valid;
               // the other OS fields are left unset.
               dicData.AndroidName = GetPolicyValue(MPDIC_ANDROID_OSINFO, val, "AndroidName");
               dicData.AndroidVersion = GetPolicyValue(MPDIC_ANDROID_OSINFO, val, "AndroidVersion");
               dicData.Valid = GetPolicyValueAsBool(MPDIC_ANDROID_OSINFO, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicAntiVirusInfo> GetAndroidDicAntiVirusInfo()
      {
         List<BzMPDicAntiVirusInfo> ret = new List<BzMPDicAntiVirusInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDIC_ANDROID_ANTIVIRUSINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDIC_ANDROID_ANTIVIRUSINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicAntiVirusInfo dicData = new BzMPDicAntiVirusInfo();
               dicData.Code = GetPolicyValueAsInt(MPDIC_ANDROID_ANTIVIRUSINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Reuses BzMPDicAntiVirusInfo with only the Android* fields and Valid filled in.
               dicData.AndroidName = GetPolicyValue(MPDIC_ANDROID_ANTIVIRUSINFO, val, "AndroidName");
               dicData.AndroidDisplayName = GetPolicyValue(MPDIC_ANDROID_ANTIVIRUSINFO, val, "AndroidDisplayName");
               dicData.AndroidVersion = GetPolicyValue(MPDIC_ANDROID_ANTIVIRUSINFO, val, "AndroidVersion");
               dicData.Valid = GetPolicyValueAsBool(MPDIC_ANDROID_ANTIVIRUSINFO, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicAdobeFlashPlayerInfo> GetAndroidDicAdobeFlashPlayerInfo()
      {
         List<BzMPDicAdobeFlashPlayerInfo> ret = new List<BzMPDicAdobeFlashPlayerInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDIC_ANDROID_ADOBEFLASHPLAYER, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "GetAndroidDicAdobeFlashPlayerInfo() 辞書ファイルの中に{0}が未定義", MPDIC_ANDROID_ADOBEFLASHPLAYER);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicAdobeFlashPlayerInfo dicData = new BzMPDicAdobeFlashPlayerInfo();
               dicData.Code = GetPolicyValueAsInt(MPDIC_ANDROID_ADOBEFLASHPLAYER, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Only the name, version and Valid fields are read; the four-part version fields of
               // this type stay unset.
               dicData.AndroidName = GetPolicyValue(MPDIC_ANDROID_ADOBEFLASHPLAYER, val, "AndroidName");
               dicData.AndroidVersion = GetPolicyValue(MPDIC_ANDROID_ADOBEFLASHPLAYER, val, "AndroidVersion");
               dicData.Valid = GetPolicyValueAsBool(MPDIC_ANDROID_ADOBEFLASHPLAYER, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicAdobeReaderInfo> GetAndroidDicAdobeReaderInfo()
      {
         List<BzMPDicAdobeReaderInfo> ret = new List<BzMPDicAdobeReaderInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDIC_ANDROID_ADOBEREADER, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDIC_ANDROID_ADOBEREADER);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicAdobeReaderInfo dicData = new BzMPDicAdobeReaderInfo();
               dicData.Code = GetPolicyValueAsInt(MPDIC_ANDROID_ADOBEREADER, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Same three-field mapping as the previous getter, read from this section's own
               // key.
               dicData.AndroidName = GetPolicyValue(MPDIC_ANDROID_ADOBEREADER, val, "AndroidName");
               dicData.AndroidVersion = GetPolicyValue(MPDIC_ANDROID_ADOBEREADER, val, "AndroidVersion");
               dicData.Valid = GetPolicyValueAsBool(MPDIC_ANDROID_ADOBEREADER, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicRequiredApplication> GetAndroidDicRequiredApplication()
      {
         // Keeps the old parameterless entry point by fixing osKind at "2".
         return GetAndroidDicRequiredApplication("2");
      }

      /// <summary>
      /// OS種別に応じた必須アプリケーション辞書のデータを返却します。
      /// </summary>
      /// <param name="osKind">OS種別("2":Android、"3":macOS、"4":iOS)</param>
      /// <returns></returns>
      public static List<BzMPDicRequiredApplication> GetAndroidDicRequiredApplication(string osKind)
      {

         // osKind "3" and "4" select other sections; any other value, including null or "2", keeps
         // the default key.
         string itemKey = MPDIC_ANDROID_REQUIREDAPPLICATION;
         if("3" == osKind)
         {
            itemKey = MPDIC_MACOS_REQUIREDAPPLICATION;
         }
         else if("4" == osKind)
         {
            itemKey = MPDIC_iOS_REQUIREDAPPLICATION;
         }

         List<BzMPDicRequiredApplication> ret = new List<BzMPDicRequiredApplication>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();
            string[] codes = GetAttributeValues(itemKey, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", itemKey);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicRequiredApplication dicData = new BzMPDicRequiredApplication();
               dicData.Code = GetPolicyValueAsInt(itemKey, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Every OS kind fills the same three Android* fields from attributes with the same
               // names.
               dicData.AndroidName = GetPolicyValue(itemKey, val, "AndroidName");
               dicData.AndroidDisplayName = GetPolicyValue(itemKey, val, "AndroidDisplayName");
               dicData.AndroidVersion = GetPolicyValue(itemKey, val, "AndroidVersion");
               dicData.Valid = GetPolicyValueAsBool(itemKey, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicProhibitApplication> GetAndroidDicProhibitApplication()
      {
         return GetAndroidDicProhibitApplication("2");
      }
      /// <summary>
      /// OS種別に応じた禁止アプリケーション辞書のデータを返却します。
      /// </summary>
      /// <param name="osKind">OS種別("2":Android、"3":macOS、"4":iOS)</param>
      /// <returns></returns>
      public static List<BzMPDicProhibitApplication> GetAndroidDicProhibitApplication(string osKind)
      {

         // Chooses the section key from osKind with the same rule as the required application
         // getter above.
         string itemKey = MPDIC_ANDROID_PROHIBITAPPLICATION;
         if("3" == osKind)
         {
            itemKey = MPDIC_MACOS_PROHIBITAPPLICATION;
         }
         else if("4" == osKind)
         {
            itemKey = MPDIC_iOS_PROHIBITAPPLICATION;
         }

         List<BzMPDicProhibitApplication> ret = new List<BzMPDicProhibitApplication>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(itemKey, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", itemKey);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicProhibitApplication dicData = new BzMPDicProhibitApplication();
               dicData.Code = GetPolicyValueAsInt(itemKey, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // As with the required list, every OS kind fills the same Android* fields.
               dicData.AndroidName = GetPolicyValue(itemKey, val, "AndroidName");
               dicData.AndroidDisplayName = GetPolicyValue(itemKey, val, "AndroidDisplayName");
               dicData.AndroidVersion = GetPolicyValue(itemKey, val, "AndroidVersion");
               dicData.Valid = GetPolicyValueAsBool(itemKey, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicOSInfo> GetMacOSDicOSInfo()
      {
         List<BzMPDicOSInfo> ret = new List<BzMPDicOSInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDIC_MACOS_OSINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDIC_MACOS_OSINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicOSInfo dicData = new BzMPDicOSInfo();
               dicData.Code = GetPolicyValueAsInt(MPDIC_MACOS_OSINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // The section differs, but the attribute names and object fields are the same
               // Android* ones used above.
               dicData.AndroidName = GetPolicyValue(MPDIC_MACOS_OSINFO, val, "AndroidName");
               dicData.AndroidVersion = GetPolicyValue(MPDIC_MACOS_OSINFO, val, "AndroidVersion");
               dicData.Valid = GetPolicyValueAsBool(MPDIC_MACOS_OSINFO, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicAlarmLevelInfo> GetAlarmLevelInfo()
      {

         List<BzMPDicAlarmLevelInfo> ret = new List<BzMPDicAlarmLevelInfo>();
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICALARMLEVEL, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICALARMLEVEL);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicAlarmLevelInfo dicData = new BzMPDicAlarmLevelInfo();
               dicData.Code = GetPolicyValueAsInt(MPDICALARMLEVEL, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.MessageID = GetPolicyValue(MPDICALARMLEVEL, val, "MessageID");
               dicData.Category = GetPolicyValue(MPDICALARMLEVEL, val, "Category");
               // Keeps MessageID, Category and Level for each entry as a list. GetAlarmLevelDic
               // reads the same section into a MessageID-to-Level map instead.
               dicData.Level = GetPolicyValueAsInt(MPDICALARMLEVEL, val, "Level", ManagePolicyDicDefValueInt);

               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      public static List<BzMPDicRegistryManageOsInfo> GetDicRegistryManageOsInfo(bool isGetInvalid, bool isGetHide)
      {
         List<BzMPDicRegistryManageOsInfo> ret = new List<BzMPDicRegistryManageOsInfo>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDIC_REGISTRYMANAGEOSINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDIC_REGISTRYMANAGEOSINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicRegistryManageOsInfo dicData = new BzMPDicRegistryManageOsInfo();
               dicData.Code = GetPolicyValueAsInt(MPDIC_REGISTRYMANAGEOSINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               dicData.ProductName = GetPolicyValue(MPDIC_REGISTRYMANAGEOSINFO, val, "ProductName");
               // SortOrder and both version numbers are ints that default to 0. The result keeps
               // file order, not SortOrder.
               dicData.SortOrder = GetPolicyValueAsInt(MPDIC_REGISTRYMANAGEOSINFO, val, "SortOrder", ManagePolicyDicDefValueInt);
               dicData.MajorVersion = GetPolicyValueAsInt(MPDIC_REGISTRYMANAGEOSINFO, val, "MajorVersion", ManagePolicyDicDefValueInt);
               dicData.MinorVersion = GetPolicyValueAsInt(MPDIC_REGISTRYMANAGEOSINFO, val, "MinorVersion", ManagePolicyDicDefValueInt);
               dicData.Is64BitOS = GetPolicyValueAsBool(MPDIC_REGISTRYMANAGEOSINFO, val, "Is64BitOS", ManagePolicyDicDefValueBool);
               dicData.IsServerOs = GetPolicyValueAsBool(MPDIC_REGISTRYMANAGEOSINFO, val, "IsServerOs", ManagePolicyDicDefValueBool);
               dicData.ProductNameVersion = GetPolicyValue(MPDIC_REGISTRYMANAGEOSINFO, val, "ProductNameVersion");
               dicData.Valid = GetPolicyValueAsBool(MPDIC_REGISTRYMANAGEOSINFO, val, "Valid", ManagePolicyDicDefValueBool);
               dicData.Visible = GetPolicyValueAsBool(MPDIC_REGISTRYMANAGEOSINFO, val, "Visible", ManagePolicyDicDefValueBool);

               // An entry must be Valid unless isGetInvalid is set, and Visible unless isGetHide
               // is set. With isGetInvalid false and isGetHide true, a valid hidden entry is kept
               // and an invalid visible one is dropped.
               if ((isGetInvalid || dicData.Valid == true) && (isGetHide || dicData.Visible == true))
               {
                  if (string.IsNullOrEmpty(dicData.ProductNameVersion))
                  {
                     dicData.ProductNameVersion = "";
                  }
                  ret.Add(dicData);
               }
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicIEOSInfo> GetDicIeOsInfo(bool isGetInvalid, bool isGetHide)
      {
         List<BzMPDicIEOSInfo> ret = new List<BzMPDicIEOSInfo>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDIC_IEOSINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDIC_IEOSINFO);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               // Each entry has its own try block, so one failing entry is logged and skipped
               // while the rest are still returned.
               try
               {
                  BzMPDicIEOSInfo dicData = new BzMPDicIEOSInfo();
                  dicData.Code = GetPolicyValueAsInt(MPDIC_IEOSINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
                  dicData.IE_MinVersion = GetPolicyValueAsInt(MPDIC_IEOSINFO, val, "IE_MinVersion", ManagePolicyDicDefValueInt);
                  dicData.IE_MaxVersion = GetPolicyValueAsInt(MPDIC_IEOSINFO, val, "IE_MaxVersion", ManagePolicyDicDefValueInt);
                  dicData.SupportLimitDate = GetPolicyValue(MPDIC_IEOSINFO, val, "SupportLimitDate");
                  dicData.OS_MajorVersion = GetPolicyValueAsInt(MPDIC_IEOSINFO, val, "OS_MajorVersion", ManagePolicyDicDefValueInt);
                  dicData.OS_MinorVersion = GetPolicyValueAsInt(MPDIC_IEOSINFO, val, "OS_MinorVersion", ManagePolicyDicDefValueInt);
                  dicData.IsServerOs = GetPolicyValueAsBool(MPDIC_IEOSINFO, val, "IsServerOs", ManagePolicyDicDefValueBool);
                  dicData.Valid = GetPolicyValueAsBool(MPDIC_IEOSINFO, val, "Valid", ManagePolicyDicDefValueBool);
                  dicData.Visible = GetPolicyValueAsBool(MPDIC_IEOSINFO, val, "Visible", ManagePolicyDicDefValueBool);

                  // Same Valid and Visible filter as the registry OS list above.
                  if ((isGetInvalid || dicData.Valid == true) && (isGetHide || dicData.Visible == true))
                  {
                     ret.Add(dicData);
                  }
               }
               catch(Exception e)
               {
                  NcLogger.Warning(MethodBase.GetCurrentMethod(), "{0}のCode={1}を取得中にエラー発生。処理は続行します。:{2}", MPDIC_IEOSINFO, val, e.Message);
               }
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }
      /// <summary>
      /// GetDicBiosExcModel()で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを利用する場合はtrue</param>
      /// <param name="policyId"></param>
      /// <param name="version"></param>
      /// <returns></returns>
      public static List<BzMPDicBiosExcModel> GetDicBiosExcModel(bool policyMergeflg, long policyId, string version)
      {
         // Starts from the full dictionary list; this family appends entries and removes none, so
         // entries with Valid false stay in the result.
         List<BzMPDicBiosExcModel> ret = GetDicBiosExcModel();
         if (policyMergeflg)
         {
            // Throws ArgumentException in a server component when policyId is 0 or version is
            // empty. Elsewhere it returns, and policyId 0 then means the current policy.
            CheckPolicyIdAndVersion(policyId, version);

            List<BzMPDicBiosExcModel> userDic = null;

            // A non-zero id asks BzManagePolicy for the user entries of that policy version; 0
            // asks for the current ones.
            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicBiosExcModel(policyId, version);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicBiosExcModel();
            }


            if (userDic != null && userDic.Count != 0)
            {
               // User entries are renumbered to follow the dictionary entries and then appended:
               // with 3 dictionary entries, two user entries get Code 4 and 5. The user objects
               // themselves are changed by this loop.
               int index = ret.Count + 1;
               foreach (BzMPDicBiosExcModel val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }

      /// <summary>
      /// policyIdとversionの組み合わせが不正だった場合はExceptionをthrowする。
      /// </summary>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      private static void CheckPolicyIdAndVersion(long policyId, string policyVersion)
      {
         // Outside a server component the check is skipped entirely, so callers there may pass 0
         // and null.
         if (!NcManager.IsRunServerComponent)
         {
            return;
         }
         // In a server component both values must name one policy version. Id 0 or an empty
         // version throws, and the merge and filter overloads do not catch this.
         if (policyId == 0L || string.IsNullOrEmpty(policyVersion))
         {
            throw new ArgumentException("policyMergeflgにtrueを指定した場合はpolicyIdに0でない値、versionに特定のバージョンを指定する必要があります。");
         }
      }

      /// <summary>
      /// GetDicHardDiskExcModel()で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを利用する場合はtrue</param>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      /// <returns></returns>
      public static List<BzMPDicHardDiskExcModel> GetDicHardDiskExcModel(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same merge as the BIOS model overload: dictionary entries first, then user entries
         // whose codes continue from Count + 1.
         List<BzMPDicHardDiskExcModel> ret = GetDicHardDiskExcModel();
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            List<BzMPDicHardDiskExcModel> userDic = null;

            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicHardDiskExcModel(policyId, policyVersion);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicHardDiskExcModel();
            }

            if (userDic != null && userDic.Count != 0)
            {
               int index = ret.Count + 1;
               foreach (BzMPDicHardDiskExcModel val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }
      /// <summary>
      /// GetDicScreenSaverExcModel()で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを利用する場合はtrue</param>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      /// <returns></returns>
      public static List<BzMPDicScreenSaverExcModel> GetDicScreenSaverExcModel(bool policyMergeflg, long policyId, string policyVersion)
      {

         // Same merge again; the renumbering keeps the codes unique within the returned list even
         // if user codes overlap dictionary codes.
         List<BzMPDicScreenSaverExcModel> ret = GetDicScreenSaverExcModel();
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            List<BzMPDicScreenSaverExcModel> userDic = null;

            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicScreenSaverExcModel(policyId, policyVersion);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicScreenSaverExcModel();
            }

            if (userDic != null && userDic.Count != 0)
            {
               int index = ret.Count + 1;
               foreach (BzMPDicScreenSaverExcModel val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }

      /// <summary>
      /// GetDicWsusIdsKnowledge()で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを利用する場合はtrue</param>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      /// <returns></returns>
      public static List<BzMPDicWsusIdsKnowledge> GetDicWsusIdsKnowledge(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Merge for this section, with the same id-or-current-policy choice and the same
         // renumbering.
         List<BzMPDicWsusIdsKnowledge> ret = GetDicWsusIdsKnowledge();
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);
            List<BzMPDicWsusIdsKnowledge> userDic = null;

            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicWsusIdsKnowledge(policyId, policyVersion);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicWsusIdsKnowledge();
            }


            if (userDic != null && userDic.Count != 0)
            {
               int index = ret.Count + 1;
               foreach (BzMPDicWsusIdsKnowledge val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }
      /// <summary>
      /// GetDicWsusExcKnowledge()で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを利用する場合はtrue</param>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      /// <returns></returns>
      public static List<BzMPDicWsusExcKnowledge> GetDicWsusExcKnowledge(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same merge pattern; codes of user entries are overwritten, so their original values do
         // not survive into the result.
         List<BzMPDicWsusExcKnowledge> ret = GetDicWsusExcKnowledge();
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);
            List<BzMPDicWsusExcKnowledge> userDic = null;

            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicWsusExcKnowledge(policyId, policyVersion);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicWsusExcKnowledge();
            }

            if (userDic != null && userDic.Count != 0)
            {
               int index = ret.Count + 1;
               foreach (BzMPDicWsusExcKnowledge val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }
      /// <summary>
      /// GetDicWsusExcCategory()で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを利用する場合はtrue</param>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      /// <returns></returns>
      public static List<BzMPDicWsusExcCategory> GetDicWsusExcCategory(bool policyMergeflg, long policyId, string policyVersion)
      {

         // Merge for the category section; the entry fields other than Code are passed through
         // unchanged.
         List<BzMPDicWsusExcCategory> ret = GetDicWsusExcCategory();
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);
            List<BzMPDicWsusExcCategory> userDic = null;

            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicWsusExcCategory(policyId, policyVersion);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicWsusExcCategory();
            }


            if (userDic != null && userDic.Count != 0)
            {
               int index = ret.Count + 1;
               foreach (BzMPDicWsusExcCategory val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }
      /// <summary>
      /// GetDicRequiredApplication()で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを利用する場合はtrue</param>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      /// <returns></returns>
      public static List<BzMPDicRequiredApplication> GetDicRequiredApplication(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Appends user entries after the dictionary entries, including those the dictionary
         // stored in either the flat or the detail layout.
         List<BzMPDicRequiredApplication> ret = GetDicRequiredApplication();
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);
            List<BzMPDicRequiredApplication> userDic = null;

            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicRequiredApplication(policyId, policyVersion);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicRequiredApplication();
            }

            if (userDic != null && userDic.Count != 0)
            {
               int index = ret.Count + 1;
               foreach (BzMPDicRequiredApplication val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }
      /// <summary>
      /// GetDicProhibitApplication()で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを利用する場合はtrue</param>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      /// <returns></returns>
      public static List<BzMPDicProhibitApplication> GetDicProhibitApplication(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same merge pattern for prohibited applications.
         List<BzMPDicProhibitApplication> ret = GetDicProhibitApplication();
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);
            List<BzMPDicProhibitApplication> userDic = null;

            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicProhibitApplication(policyId, policyVersion);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicProhibitApplication();
            }


            if (userDic != null && userDic.Count != 0)
            {
               int index = ret.Count + 1;
               foreach (BzMPDicProhibitApplication val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }
      /// <summary>
      /// GetDicWhiteListHardware()で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを利用する場合はtrue</param>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      /// <returns></returns>
      public static List<BzMPDicWhiteListHardware> GetDicWhiteListHardware(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same merge pattern for the hardware list.
         List<BzMPDicWhiteListHardware> ret = GetDicWhiteListHardware();
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);
            List<BzMPDicWhiteListHardware> userDic = null;

            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicWhiteListHardware(policyId, policyVersion);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicWhiteListHardware();
            }


            if (userDic != null && userDic.Count != 0)
            {
               int index = ret.Count + 1;
               foreach (BzMPDicWhiteListHardware val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }
      /// <summary>
      /// GetDicEncryptionHardDiskModel()で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを利用する場合はtrue</param>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      /// <returns></returns>
      public static List<BzMPDicHardDiskModel> GetDicEncryptionHardDiskModel(bool policyMergeflg, long policyId, string policyVersion)
      {
         List<BzMPDicHardDiskModel> ret = GetDicEncryptionHardDiskModel();

         // 運用ポリシーのフィルタを使う場合
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            List<BzMPDicHardDiskModel> userDic = null;

            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicEncryptionHardDiskModel(policyId, policyVersion);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicEncryptionHardDiskModel();
            }

            if (userDic != null && userDic.Count != 0)
            {
               int index = ret.Count + 1;
               foreach (BzMPDicHardDiskModel val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }

      /// <summary>
      /// GetAndroidDicAntiVirusInfo()で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを使用する場合はtrue</param>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      /// <returns></returns>
      public static List<BzMPDicAntiVirusInfo> GetAndroidDicAntiVirusInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same merge pattern, built on the OS-specific antivirus list.
         List<BzMPDicAntiVirusInfo> ret = GetAndroidDicAntiVirusInfo();
         // 運用ポリシーのフィルタを使用する場合
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);
            List<BzMPDicAntiVirusInfo> userDic = null;

            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicAndroidAntiVirusInfo(policyId, policyVersion);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicAndroidAntiVirusInfo();
            }


            if (userDic != null && userDic.Count != 0)
            {
               int index = ret.Count + 1;
               foreach (BzMPDicAntiVirusInfo val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }
      public static List<BzMPDicRequiredApplication> GetAndroidDicRequiredApplication(bool flg, long policyId, string policyVersion)
      {
         // Android向けの場合は定義上osKind = 2となります。
         return GetAndroidDicRequiredApplication(flg, "2", policyId, policyVersion);
      }
      /// <summary>
      /// GetAndroidDicRequiredApplication(string osKind)で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを利用する場合はtrue</param>
      /// <param name="osKind"></param>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      /// <returns></returns>
      public static List<BzMPDicRequiredApplication> GetAndroidDicRequiredApplication(bool policyMergeflg, string osKind, long policyId, string policyVersion)
      {

         // Reads the dictionary section for the given osKind first; the policy code below follows
         // the same "3" and "4" rule, so the merged user entries match the same OS.
         List<BzMPDicRequiredApplication> ret = GetAndroidDicRequiredApplication(osKind);

         // Policy code that tells BzManagePolicy which user list to merge. It must stay in step
         // with the section chosen inside GetAndroidDicRequiredApplication(osKind).
         string policyCode = "MP_security_RequiredApplicationDic";
         if("3" == osKind)
         {
            policyCode = "MacOS_security_RequiredApplicationDic";
         }
         else if("4" == osKind)
         {
            policyCode = "iOS_security_RequiredApplicationDic";
         }

         // 運用ポリシーのフィルタを使用する場合。
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);
            List<BzMPDicRequiredApplication> userDic = null;

            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicAndroidRequiredApplication(policyCode, policyId, policyVersion);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicAndroidRequiredApplication(policyCode);
            }


            if (userDic != null && userDic.Count != 0)
            {
               int index = ret.Count + 1;
               foreach (BzMPDicRequiredApplication val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }
      public static List<BzMPDicProhibitApplication> GetAndroidDicProhibitApplication(bool flg, long policyId, string policyVersion)
      {
         // Android向けの場合は定義上osKind = 2となります。
         return GetAndroidDicProhibitApplication(flg, "2", policyId, policyVersion);
      }

      /// <summary>
      /// GetAndroidDicProhibitApplication(string osKind)で取得したデータを加工して返却します。
      /// </summary>
      /// <param name="policyMergeflg">運用ポリシーのフィルタを利用する場合はtrue</param>
      /// <param name="osKind"></param>
      /// <param name="policyId"></param>
      /// <param name="policyVersion"></param>
      /// <returns></returns>
      public static List<BzMPDicProhibitApplication> GetAndroidDicProhibitApplication(bool policyMergeflg, string osKind, long policyId, string policyVersion)
      {
         // The policy code is chosen from osKind by the same rule as the section key inside
         // GetAndroidDicProhibitApplication(osKind).
         string policyCode = "MP_security_ProhibitApplicationDic";
         if("3" == osKind)
         {
            policyCode = "MacOS_security_ProhibitApplicationDic";
         }
         else if("4" == osKind)
         {
            policyCode = "iOS_security_ProhibitApplicationDic";
         }

         // Dictionary entries first, then user entries renumbered from Count + 1, as in the
         // required application merge.
         List<BzMPDicProhibitApplication> ret = GetAndroidDicProhibitApplication(osKind);
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);
            List<BzMPDicProhibitApplication> userDic = null;

            if (policyId != 0)
            {
               userDic = BzManagePolicy.GetUserDicAndroidProhibitApplication(policyCode, policyId, policyVersion);
            }
            else
            {
               userDic = BzManagePolicy.GetUserDicAndroidProhibitApplication(policyCode);
            }


            if (userDic != null && userDic.Count != 0)
            {
               int index = ret.Count + 1;
               foreach (BzMPDicProhibitApplication val in userDic)
               {
                  val.Code = index++;
                  ret.Add(val);
               }
            }
         }
         return ret;
      }

      #region 現在の運用ポリシーでのフィルタ（policyId 0）

      /// <summary>
      /// GetDicAdobeFlashPlayerInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicAdobeFlashPlayerInfo> GetDicAdobeFlashPlayerInfo(bool policyMergeflg)
      {
         // Passes 0 and null, which select the current policy outside a server component. In a
         // server component CheckPolicyIdAndVersion throws if policyMergeflg is true.
         return GetDicAdobeFlashPlayerInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicAdobeFlashPlayerPluginInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicAdobeFlashPlayerInfo> GetDicAdobeFlashPlayerPluginInfo(bool policyMergeflg)
      {
         // Uses the same dictionary section as the non-plugin overload, but its three-argument
         // form checks codes against a different policy key.
         return GetDicAdobeFlashPlayerPluginInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicAdobeReaderInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicAdobeReaderInfo> GetDicAdobeReaderInfo(bool policyMergeflg)
      {
         return GetDicAdobeReaderInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicJavaRuntimePluginInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicJavaRuntimePluginInfo> GetDicJavaRuntimePluginInfo(bool policyMergeflg)
      {
         return GetDicJavaRuntimePluginInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicAdobeAcrobatInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicAdobeAcrobatInfo> GetDicAdobeAcrobatInfo(bool policyMergeflg)
      {
         return GetDicAdobeAcrobatInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicRealPlayerInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicRealPlayerInfo> GetDicRealPlayerInfo(bool policyMergeflg)
      {
         return GetDicRealPlayerInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicBeckyInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicBeckyInfo> GetDicBeckyInfo(bool policyMergeflg)
      {
         return GetDicBeckyInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicFirefoxSupportInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicFirefoxSupportInfo> GetDicFirefoxSupportInfo(bool policyMergeflg)
      {
         return GetDicFirefoxSupportInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicThunderbirdSupportInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicThunderbirdSupportInfo> GetDicThunderbirdSupportInfo(bool policyMergeflg)
      {
         return GetDicThunderbirdSupportInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicOfficeXPInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicOfficeXPInfo> GetDicOfficeXPInfo(bool policyMergeflg)
      {
         return GetDicOfficeXPInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicFOMCInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicFOMCInfo> GetDicFOMCInfo(bool policyMergeflg)
      {
         return GetDicFOMCInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicIEInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicIEInfo> GetDicIEInfo(bool policyMergeflg)
      {
         // All the wrappers in this region follow the same pattern; with policyMergeflg false they
         // only drop entries the file itself marks invalid.
         return GetDicIEInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicFirefoxInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicFirefoxInfo> GetDicFirefoxInfo(bool policyMergeflg)
      {
         return GetDicFirefoxInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicEdgeInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicEdgeInfo> GetDicEdgeInfo(bool policyMergeflg)
      {
         return GetDicEdgeInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicChromiumEdgeInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicChromiumEdgeInfo> GetDicChromiumEdgeInfo(bool policyMergeflg)
      {
         return GetDicChromiumEdgeInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicChromeInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicChromeInfo> GetDicChromeInfo(bool policyMergeflg)
      {
         return GetDicChromeInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicAntiVirusInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicAntiVirusInfo> GetDicAntiVirusInfo(bool policyMergeflg)
      {
         return GetDicAntiVirusInfo(policyMergeflg, 0, null);
      }

      /// <summary>
      /// GetDicMailInfo(policyMergeflg, 0, null) と同じ：現在の運用ポリシーでフィルタする。
      /// </summary>
      public static List<BzMPDicMailInfo> GetDicMailInfo(bool policyMergeflg)
      {
         return GetDicMailInfo(policyMergeflg, 0, null);
      }

      #endregion

      public static List<BzMPDicOSInfo> GetDicOSInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // This family removes entries instead of appending them.
         List<BzMPDicOSInfo> ret = GetDicOSInfo();

         // A null or empty list is returned as it is, before any policy check, so
         // CheckPolicyIdAndVersion cannot throw for an empty section.
         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               // The policy returns the codes to disable in this section; the key string is passed
               // through unchanged.
               invalidList = BzManagePolicy.GetPolicyValues("SE_OS_OSI_OSInfoDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_OS_OSI_OSInfoDic");
            }


            if (invalidList != null)
            {
               // Codes are compared as strings: entry Code 12 matches "12" but not "012". Codes 1,
               // 2 and 3 with an invalid list of {"2"} leave 1 and 3.
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }

         List<BzMPDicOSInfo> result = new List<BzMPDicOSInfo>();
         // The final pass keeps only Valid entries, so entries the file marks invalid are removed
         // as well as those the policy disabled.
         foreach (BzMPDicOSInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }

         return result;
      }
      public static List<BzMPDicAdobeFlashPlayerInfo> GetDicAdobeFlashPlayerInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter as the OS list, applied to this section with its own policy key.
         List<BzMPDicAdobeFlashPlayerInfo> ret = GetDicAdobeFlashPlayerInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_ADF_AdobeFlashPlayerDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_ADF_AdobeFlashPlayerDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }

         List<BzMPDicAdobeFlashPlayerInfo> result = new List<BzMPDicAdobeFlashPlayerInfo>();
         foreach (BzMPDicAdobeFlashPlayerInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicAdobeFlashPlayerInfo> GetDicAdobeFlashPlayerPluginInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Reads the same dictionary section as the overload above; only the policy key, and so
         // the set of disabled codes, differs.
         List<BzMPDicAdobeFlashPlayerInfo> ret = GetDicAdobeFlashPlayerInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_ADF_AdobeFlashPlayerPluginDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_ADF_AdobeFlashPlayerPluginDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }

         List<BzMPDicAdobeFlashPlayerInfo> result = new List<BzMPDicAdobeFlashPlayerInfo>();
         foreach (BzMPDicAdobeFlashPlayerInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicAdobeReaderInfo> GetDicAdobeReaderInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern for this section and its policy key.
         List<BzMPDicAdobeReaderInfo> ret = GetDicAdobeReaderInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_ADR_AdobeReaderDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_ADR_AdobeReaderDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }

         List<BzMPDicAdobeReaderInfo> result = new List<BzMPDicAdobeReaderInfo>();
         foreach (BzMPDicAdobeReaderInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicJavaRuntimePluginInfo> GetDicJavaRuntimePluginInfo(bool policyMergeflg, long policyId, string policyVersion)
      {

         // Same filter pattern; with policyMergeflg false only the file's own Valid flags decide.
         List<BzMPDicJavaRuntimePluginInfo> ret = GetDicJavaRuntimePluginInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }
         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_JAV_JavaRuntimePluginDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_JAV_JavaRuntimePluginDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }

         List<BzMPDicJavaRuntimePluginInfo> result = new List<BzMPDicJavaRuntimePluginInfo>();
         foreach (BzMPDicJavaRuntimePluginInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicAdobeAcrobatInfo> GetDicAdobeAcrobatInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern for this section.
         List<BzMPDicAdobeAcrobatInfo> ret = GetDicAdobeAcrobatInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }


         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_ADA_AdobeAcrobatDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_ADA_AdobeAcrobatDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }

         List<BzMPDicAdobeAcrobatInfo> result = new List<BzMPDicAdobeAcrobatInfo>();
         foreach (BzMPDicAdobeAcrobatInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicRealPlayerInfo> GetDicRealPlayerInfo(bool flg, long policyId, string policyVersion)
      {
         List<BzMPDicRealPlayerInfo> ret = GetDicRealPlayerInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         // This overload does not call CheckPolicyIdAndVersion and always uses the id-and-version
         // policy query, passing policyId and policyVersion through even when policyId is 0.
         if (flg)
         {
            //運用ポリシーから無効化対象のコードを取得し、
            //指定した運用ポリシーのバージョンで辞書を絞り込む
            string[] invalidList = BzManagePolicy.GetPolicyValues("SE_SW_REP_RaelPlayerDic", policyId, policyVersion);

            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicRealPlayerInfo> result = new List<BzMPDicRealPlayerInfo>();
         foreach (BzMPDicRealPlayerInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicBeckyInfo> GetDicBeckyInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern, with the usual choice between the given and the current policy.
         List<BzMPDicBeckyInfo> ret = GetDicBeckyInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_BEC_BeckyDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_BEC_BeckyDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicBeckyInfo> result = new List<BzMPDicBeckyInfo>();
         foreach (BzMPDicBeckyInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicFirefoxSupportInfo> GetDicFirefoxSupportInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern for this section.
         List<BzMPDicFirefoxSupportInfo> ret = GetDicFirefoxSupportInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_FFX_FirefoxDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_FFX_FirefoxDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicFirefoxSupportInfo> result = new List<BzMPDicFirefoxSupportInfo>();
         foreach (BzMPDicFirefoxSupportInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicThunderbirdSupportInfo> GetDicThunderbirdSupportInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern for this section and its own policy key.
         List<BzMPDicThunderbirdSupportInfo> ret = GetDicThunderbirdSupportInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_TDB_ThunderbirdDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_TDB_ThunderbirdDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicThunderbirdSupportInfo> result = new List<BzMPDicThunderbirdSupportInfo>();
         foreach (BzMPDicThunderbirdSupportInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicOfficeXPInfo> GetDicOfficeXPInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern; the policy key here ends in List rather than Dic.
         List<BzMPDicOfficeXPInfo> ret = GetDicOfficeXPInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_OXP_OfficeXPList", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_OXP_OfficeXPList");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicOfficeXPInfo> result = new List<BzMPDicOfficeXPInfo>();
         foreach (BzMPDicOfficeXPInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicFOMCInfo> GetDicFOMCInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern for this section.
         List<BzMPDicFOMCInfo> ret = GetDicFOMCInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_FOM_FOMCList", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_FOM_FOMCList");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicFOMCInfo> result = new List<BzMPDicFOMCInfo>();
         foreach (BzMPDicFOMCInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicIEInfo> GetDicIEInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Filters the list after Version2 has already fallen back to Version, so disabled codes
         // are removed whichever version attribute was used.
         List<BzMPDicIEInfo> ret = GetDicIEInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_WEB_IE_IEInfoDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_WEB_IE_IEInfoDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicIEInfo> result = new List<BzMPDicIEInfo>();
         foreach (BzMPDicIEInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static BzMPDicIE11Deadline GetDicIE11Deadline(OsClassification oc)
      {
         List<BzMPDicIE11Deadline> ret = GetDicIE11Deadline();

         if (ret == null || ret.Count == 0)
         {
            return null;
         }

         // The product-name version of the caller's OS. It is compared with OSProductNameVersion,
         // which the list changes from null to "".
         string osVersion = BzEnvironment.GetProductNameVersion(oc);

         foreach (BzMPDicIE11Deadline dicData in ret)
         {
            // Each OS number is compared as text, so MajorVersion 6 must match the attribute "6"
            // exactly and "06" would not match. The first entry that matches all six fields and is
            // Valid is returned; a matching entry that is not Valid is passed over and the search
            // goes on.
            if (oc.MajorVersion.ToString().Equals(dicData.OSMajorVersion))
            {
               if (oc.MinorVersion.ToString().Equals(dicData.OSMinorVersion))
               {
                  if (oc.SuitePersonal.ToString().Equals(dicData.OSSuitePersonal))
                  {
                     if (oc.ServicePackMajorVersion.ToString().Equals(dicData.OSServicePackMajorVersion))
                     {
                        if (oc.ServicePackMinorVersion.ToString().Equals(dicData.OSServicePackMinorVersion))
                        {
                           if (osVersion.Equals(dicData.OSProductNameVersion))
                           {
                              if (dicData.Valid == true) // 条件がすべて合致し、有効な場合
                              {
                                 return dicData;
                              }
                           }
                        }
                     }
                  }
               }
            }
         }
         // No match, or an empty or failed list, gives null.
         return null;
      }
      public static List<BzMPDicFirefoxInfo> GetDicFirefoxInfo(bool policyMergeflg, long policyId, string policyVersion)
      {

         // Same filter pattern for this section.
         List<BzMPDicFirefoxInfo> ret = GetDicFirefoxInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_WEB_FF_FirefoxInfoDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_WEB_FF_FirefoxInfoDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicFirefoxInfo> result = new List<BzMPDicFirefoxInfo>();
         foreach (BzMPDicFirefoxInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicEdgeInfo> GetDicEdgeInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern, with its own policy key.
         List<BzMPDicEdgeInfo> ret = GetDicEdgeInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_WEB_ME_MicrosoftEdgeInfoDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_WEB_ME_MicrosoftEdgeInfoDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicEdgeInfo> result = new List<BzMPDicEdgeInfo>();
         foreach (BzMPDicEdgeInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicChromiumEdgeInfo> GetDicChromiumEdgeInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern; the Major, Minor, Build and Revision split from Version is already
         // present in the entries.
         List<BzMPDicChromiumEdgeInfo> ret = GetDicChromiumEdgeInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_WEB_CE_MicrosoftEdgeInfoDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_WEB_CE_MicrosoftEdgeInfoDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicChromiumEdgeInfo> result = new List<BzMPDicChromiumEdgeInfo>();
         foreach (BzMPDicChromiumEdgeInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicChromiumEdgeExecFile> GetDicChromiumEdgeExecFile()
      {
         List<BzMPDicChromiumEdgeExecFile> ret = new List<BzMPDicChromiumEdgeExecFile>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(CHROMIUMEDGEEXECFILE, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", CHROMIUMEDGEEXECFILE);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               BzMPDicChromiumEdgeExecFile dicData = new BzMPDicChromiumEdgeExecFile();
               dicData.Code = GetPolicyValueAsInt(CHROMIUMEDGEEXECFILE, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
               // Path is kept as written in the file.
               dicData.Path = GetPolicyValue(CHROMIUMEDGEEXECFILE, val, "Path");
               dicData.Valid = GetPolicyValueAsBool(CHROMIUMEDGEEXECFILE, val, "Valid", ManagePolicyDicDefValueBool);
               ret.Add(dicData);
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicChromeInfo> GetDicChromeInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern; ZeroWildCard and the version split come through unchanged.
         List<BzMPDicChromeInfo> ret = GetDicChromeInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_WEB_GC_GoogleChromeInfoDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_WEB_GC_GoogleChromeInfoDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicChromeInfo> result = new List<BzMPDicChromeInfo>();
         foreach (BzMPDicChromeInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }

      public static List<BzMPDicAntiVirusInfo> GetDicAntiVirusInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern for the full antivirus list.
         List<BzMPDicAntiVirusInfo> ret = GetDicAntiVirusInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_AV_ANT_AntiVirusInfoDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_AV_ANT_AntiVirusInfoDic");
            }


            if (invalidList != null)
            {

               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicAntiVirusInfo> result = new List<BzMPDicAntiVirusInfo>();
         foreach (BzMPDicAntiVirusInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }

      public static List<BzMPDicMailInfo> GetDicMailInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern for this section.
         List<BzMPDicMailInfo> ret = GetDicMailInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_MAI_MailInfoDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_SW_MAI_MailInfoDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicMailInfo> result = new List<BzMPDicMailInfo>();
         foreach (BzMPDicMailInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }

      public static List<BzMPDicNoteChassisType> GetDicNoteChassisType(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern for the chassis type list.
         List<BzMPDicNoteChassisType> ret = GetDicNoteChassisType();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_PW_HDD_NoteChassisTypeDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_PW_HDD_NoteChassisTypeDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicNoteChassisType> result = new List<BzMPDicNoteChassisType>();
         foreach (BzMPDicNoteChassisType info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicWsusAgent> GetDicWsusAgent(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern for this section.
         List<BzMPDicWsusAgent> ret = GetDicWsusAgent();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_OS_WSU_WsusAgentDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("SE_OS_WSU_WsusAgentDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicWsusAgent> result = new List<BzMPDicWsusAgent>();
         foreach (BzMPDicWsusAgent info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicOSInfo> GetAndroidDicOSInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern, using the policy key shared with GetAndroidDicOSInfoList below.
         List<BzMPDicOSInfo> ret = GetAndroidDicOSInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("MP_security_OSInfoDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("MP_security_OSInfoDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicOSInfo> result = new List<BzMPDicOSInfo>();
         foreach (BzMPDicOSInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      /// <summary>
      /// Shares its section and policy key with the filter overload above, but marks entries
      /// instead of removing them.
      /// </summary>
      public static List<BzMPDicOSInfo> GetAndroidDicOSInfoList(long policyId, string policyVersion)
      {
         List<BzMPDicOSInfo> ret = GetAndroidDicOSInfo();
         if (ret == null || ret.Count == 0)
         {
            return ret;
         }
         // There is no merge flag: the policy is always consulted, and CheckPolicyIdAndVersion can
         // throw in a server component.
         CheckPolicyIdAndVersion(policyId, policyVersion);

         string[] invalidList = null;
         if (policyId != 0)
         {
            invalidList = BzManagePolicy.GetPolicyValues("MP_security_OSInfoDic", policyId, policyVersion);
         }
         else
         {
            invalidList = BzManagePolicy.GetPolicyValues("MP_security_OSInfoDic");
         }


         if (invalidList != null)
         {
            for (int i = 0; i < ret.Count; i++)
            {
               foreach (string val in invalidList)
               {
                  if (ret[i].Code.ToString() == val)
                  {
                     ret[i].Valid = false;
                  }
               }
            }
         }
         // All entries are returned, with the disabled ones left in place and their Valid set to
         // false, so callers can see which entries were turned off.
         return ret;
      }
      public static List<BzMPDicAdobeFlashPlayerInfo> GetAndroidDicAdobeFlashPlayerInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern for this section.
         List<BzMPDicAdobeFlashPlayerInfo> ret = GetAndroidDicAdobeFlashPlayerInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("MP_security_AdobeFlashPlayerDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("MP_security_AdobeFlashPlayerDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }

         List<BzMPDicAdobeFlashPlayerInfo> result = new List<BzMPDicAdobeFlashPlayerInfo>();
         foreach (BzMPDicAdobeFlashPlayerInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicAdobeReaderInfo> GetAndroidDicAdobeReaderInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern for this section.
         List<BzMPDicAdobeReaderInfo> ret = GetAndroidDicAdobeReaderInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("MP_security_AdobeReaderDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("MP_security_AdobeReaderDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }

         List<BzMPDicAdobeReaderInfo> result = new List<BzMPDicAdobeReaderInfo>();
         foreach (BzMPDicAdobeReaderInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }
      public static List<BzMPDicOSInfo> GetMacOSDicOSInfo(bool policyMergeflg, long policyId, string policyVersion)
      {
         // Same filter pattern, applied to the OS list read from its own section.
         List<BzMPDicOSInfo> ret = GetMacOSDicOSInfo();

         if (ret == null || ret.Count == 0)
         {
            return ret;
         }

         if (policyMergeflg)
         {
            CheckPolicyIdAndVersion(policyId, policyVersion);

            string[] invalidList = null;
            if (policyId != 0)
            {
               invalidList = BzManagePolicy.GetPolicyValues("MacOS_security_OSInfoDic", policyId, policyVersion);
            }
            else
            {
               invalidList = BzManagePolicy.GetPolicyValues("MacOS_security_OSInfoDic");
            }


            if (invalidList != null)
            {
               for (int i = 0; i < ret.Count; i++)
               {
                  foreach (string val in invalidList)
                  {
                     if (ret[i].Code.ToString() == val)
                     {
                        ret[i].Valid = false;
                     }
                  }
               }
            }
         }
         List<BzMPDicOSInfo> result = new List<BzMPDicOSInfo>();
         foreach (BzMPDicOSInfo info in ret)
         {
            if (info.Valid)
            {
               result.Add(info);
            }
         }
         return result;
      }

      /// <summary>
      /// 標準辞書のアラートレベルを取得する。
      /// </summary>
      /// <returns></returns>
      public static Dictionary<string, int> GetAlarmLevelDic()
      {
         // Main holder, read under the main dictionary's lock.
         return GetAlarmLevelDic(policyDicXml, false);
      }

      public static Dictionary<string, int> GetAlarmLevelDic(Melvato.Util.XmlConfigFile policyXmlFile, bool userDicInitFlag)
      {
         ReaderWriterLock	rwLockPlicyLocal = GetRwLockPolicy(userDicInitFlag);

         Dictionary<string, int> ret = new Dictionary<string, int>();
         try
         {
            rwLockPlicyLocal.AcquireReaderLock(60000);

            CheckCanReadFile(policyXmlFile);

            // The holder is passed on explicitly, so each read in this method uses the holder the
            // caller supplied and not the static field.
            string[] codes = GetAttributeValues(MPDICALARMLEVEL, ManagePolicyDicCode, policyXmlFile);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICALARMLEVEL);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            string messageID = null;
            int level = 0;
            foreach (string val in codes)
            {
               messageID = GetPolicyValue(MPDICALARMLEVEL, val, "MessageID", policyXmlFile);
               level = GetPolicyValueAsInt(MPDICALARMLEVEL, val, "Level", ManagePolicyDicDefValueInt, policyXmlFile);
               // Dictionary.Add throws on a repeated MessageID or a null key; the catch then
               // returns the pairs added before that entry.
               ret.Add(messageID, level);
               level = 0;
               messageID = null;
            }

            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret;
         }
         finally
         {
            if (rwLockPlicyLocal.IsReaderLockHeld)
            {
               rwLockPlicyLocal.ReleaseReaderLock();
            }
         }
      }
      public static BzMPDicAlertlInfo GetAlertInfo(string messageId)
      {
         bool isDebug = NcLogger.ValidDebug();
         if (isDebug)
         {
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "GetAlertInfo start messageId={0}", messageId);
         }
         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDIC_ALERTINFO, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDIC_ALERTINFO);
               return null; // 空データを返却して処理終了
            }

            // Scans in code order. The first entry whose TargetMessageID equals messageId exactly
            // (ordinal, case-sensitive) is returned, and later entries with the same id are never
            // reached.
            foreach (string val in codes)
            {
               string targetMessageId = GetPolicyValue(MPDIC_ALERTINFO, val, "TargetMessageID");
               if (isDebug)
               {
                  NcLogger.Debug(MethodBase.GetCurrentMethod(), "GetAlertInfo 辞書に存在するコード={0}, targetMessageId={1}", val, targetMessageId);
               }
               if (targetMessageId.Equals(messageId))
               {
                  BzMPDicAlertlInfo dicData = new BzMPDicAlertlInfo();
                  dicData.Code = GetPolicyValueAsInt(MPDIC_ALERTINFO, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
                  // TargetMessageID is read again here; while the lock is held it is the same
                  // value the match used.
                  dicData.TargetMessageID = GetPolicyValue(MPDIC_ALERTINFO, val, "TargetMessageID");
                  dicData.AlertRegistKey = GetPolicyValue(MPDIC_ALERTINFO, val, "AlertRegistKey");
                  dicData.AlertLevelKey = GetPolicyValue(MPDIC_ALERTINFO, val, "AlertLevelKey");
                  dicData.MailSendKey = GetPolicyValue(MPDIC_ALERTINFO, val, "MailSendKey");
                  if (isDebug)
                  {
                     NcLogger.Debug(MethodBase.GetCurrentMethod(), "指定されたメッセージIDに対応するデータが存在しました。 dicData.AlertRegistKey={0}, dicData.AlertLevelKey={1}", dicData.AlertRegistKey, dicData.AlertLevelKey);
                  }
                  return dicData;
               }
            }
            // Written without the isDebug guard used above. Null tells the caller that no alert
            // definition exists for that id.
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "指定されたメッセージIDに対応するデータが存在しませんでした。");
            return null;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return null;
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }

      public static List<BzMPDicWinUpdCtrlRegistryKey> GetDicWinUpdCtrlRegistryKey(string osVersion)
      {
         List<BzMPDicWinUpdCtrlRegistryKey> ret = new List<BzMPDicWinUpdCtrlRegistryKey>();

         try
         {
            rwLockPolicy.AcquireReaderLock(60000);

            CheckCanReadFile();

            string[] codes = GetAttributeValues(MPDICWINUPDCTRLREGKEY, ManagePolicyDicCode);
            if (codes == null || codes.Length == 0)
            {
               NcLogger.Warning(MethodBase.GetCurrentMethod(), "辞書ファイルの中に{0}が未定義", MPDICWINUPDCTRLREGKEY);
               return ret; // 空データを返却して処理終了
            }

            // 辞書のデータを抽出する。
            foreach (string val in codes)
            {
               // DisplayVersion が空欄の場合は Win10OsVersion の値で比較し、
               // 一致した項目を取得対象にする

               string displayVersion = GetPolicyValue(MPDICWINUPDCTRLREGKEY, val, "DisplayVersion");
               // An entry with no DisplayVersion is matched on Win10OsVersion instead: with
               // DisplayVersion missing and Win10OsVersion "1909", it matches an osVersion of
               // "1909".
               if (string.IsNullOrEmpty(displayVersion))
               {
                  displayVersion = GetPolicyValue(MPDICWINUPDCTRLREGKEY, val, "Win10OsVersion");
               }

               // Exact ordinal match. Only matching entries are built, so the result holds just
               // the registry settings for the requested version.
               if (displayVersion.Equals(osVersion))
               {
                  BzMPDicWinUpdCtrlRegistryKey dicData = new BzMPDicWinUpdCtrlRegistryKey();
                  dicData.Code = GetPolicyValueAsInt(MPDICWINUPDCTRLREGKEY, val, ManagePolicyDicCode, ManagePolicyDicDefValueInt);
                  dicData.Win10OsVersion = GetPolicyValue(MPDICWINUPDCTRLREGKEY, val, "Win10OsVersion");
                  // DisplayVersion is stored as read, so it stays empty or null for entries that
                  // matched through the fallback.
                  dicData.DisplayVersion = GetPolicyValue(MPDICWINUPDCTRLREGKEY, val, "DisplayVersion");
                  dicData.KeyId = GetPolicyValue(MPDICWINUPDCTRLREGKEY, val, "KeyId");
                  dicData.Hive = GetPolicyValue(MPDICWINUPDCTRLREGKEY, val, "Hive");
                  dicData.RegistryKey = GetPolicyValue(MPDICWINUPDCTRLREGKEY, val, "RegistryKey");
                  dicData.ValueName = GetPolicyValue(MPDICWINUPDCTRLREGKEY, val, "ValueName");
                  dicData.DefaultValue = GetPolicyValue(MPDICWINUPDCTRLREGKEY, val, "DefaultValue");
                  dicData.Value1 = GetPolicyValue(MPDICWINUPDCTRLREGKEY, val, "Value1");
                  dicData.Value2 = GetPolicyValue(MPDICWINUPDCTRLREGKEY, val, "Value2");

                  ret.Add(dicData);
               }
            }
            return ret;
         }
         catch (Exception ex)
         {
            NcLogger.WriteException(ex);
            return ret; // エラー発生時はとれた分だけ返却
         }
         finally
         {
            if (rwLockPolicy.IsReaderLockHeld)
            {
               rwLockPolicy.ReleaseReaderLock();
            }
         }
      }





      /// <summary>
      /// ユーザ辞書の情報を取得する為に 本クラス内部から用いる initialize メソッド。
      /// </summary>
      /// <param name="ncc">PKG/CORE/EPNet のいずれかが渡ることを想定</param>
      /// <returns></returns>

      internal static bool InitializeUserDic(NcComponent ncc)
      {
         // Resolves the folder the same way as Initialize(NcComponent, bool). The user flag sends
         // the result to userDicConfigData, rwLockUserPolicy and policyUserDicUpdateTime, and
         // .pdzx files are decrypted with the PdzxMove key location.
         string path = BzManagePolicyUtil.makePath(ncc, MethodBase.GetCurrentMethod());

         // Looks for ManagePolicyUserDic with the usual extension priority. Returns false when no
         // user dictionary file exists, and the main dictionary is not affected.
         return Initialize(path, BzManagePolicyDic.ManagePolicyUserDic, true, true);
      }



      #endregion //取得メソッド
   }

}
