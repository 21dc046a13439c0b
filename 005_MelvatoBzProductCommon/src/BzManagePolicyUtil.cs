/*
 * Locates and loads policy template files for the agent, console and server components. makePath
 * chooses a template directory from the offline marker, the running component and the ncc
 * argument. Initialize then looks in that directory for fileName with the .pdz extension, falls
 * back to .xml, and passes the file it finds to comparePolicyXml. comparePolicyXml decrypts a .pdz
 * through NcCoding, reads the XML into a new XmlConfigFile and returns it, rethrowing any error so
 * Initialize can report failure in its result pair. The offline checks look only for marker files
 * next to the running executable.
 */
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Melvato.BzProduct.Common
{
    public static class BzManagePolicyUtil
    {
        public const string ManagePolicyDic = "ManagePolicyDic";
        public const string MPDicExtPdzx = ".pdzx";
        /// <summary>
        /// Initialize builds its candidate names from these two: fileName "Base" in directory D
        /// tries Base.pdz first and Base.xml only when Base.pdz is absent.
        /// </summary>
        public const string MPDicExtEncryption = ".pdz";
        public const string MPDicExtPlainText = ".xml";

        /// <summary>
        /// パッケージポリシGUI Publicメソッド
        /// </summary>
        /// <param name="ncc">呼出元の起動コンポーネント</param>
        /// <param name="mb">呼出し元の情報</param>
        /// <returns>ポリシファイルパス</returns>
        public static string makePath(NcComponent ncc, MethodBase mb)
        {
            //処理結果
            string path = string.Empty;

            // The offline check comes first, so an offline install always takes the registry path,
            // even when ncc is Agent, Console or Server.
            if (IsOfflineEnvironment())
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "オフライン環境としてパスを構築する。");
                // The base directory is the ProgramDataPath value under the OfflineAgent subkey of
                // the HKLM key named by the product.registry.basekey property, joined with the
                // agent-style Pref\Policy\template folder.
                path = FileUtil.JoinPathName(RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE, string.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey")), "ProgramDataPath"), @"Pref\Policy\template");
            }
            else if (ncc.Equals(NcComponent.Agent) || NcManager.IsRunAgentComponent)
            {
                // Chosen when ncc is Agent or when the process runs as the agent, whatever ncc
                // says.
                path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, @"Pref\Policy\template");
            }
            else if (ncc.Equals(NcComponent.Console))
            {
                // Only this branch uses DataEnvironmentDirectoryPathNameOfUserApp; every other
                // non-offline branch builds on ProgramDataDirectoryPathName.
                path = FileUtil.JoinPathName(NcEnvironment.DataEnvironmentDirectoryPathNameOfUserApp, @"Manage\Policy\template");
            }
            else if (ncc.Equals(NcComponent.Server))
            {
                path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, @"Manage\Policy\template");
            }
            else
            {
                // Any other component, NcComponent.None included, gets the same
                // Manage\Policy\template path as the server.
                path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, @"Manage\Policy\template");
            }

            NcLogger.Debug(MethodBase.GetCurrentMethod(), "Initialize Path = {0}", path);

            return path;
        }

        /// <summary>
        /// オフライン環境であるかをチェックします。
        /// </summary>
        /// <returns></returns>
        public static bool IsOfflineEnvironment()
        {
            // Only the existence of offline.dat beside the executable is tested, not its content,
            // and nothing is cached, so adding or removing the file changes the answer at the next
            // call.
            return FileUtil.ExistFile(Path.Combine(Path.GetDirectoryName(ProcessUtil.GetProgramFullPathName()), "offline.dat"));
        }


        /// <summary>
        /// オフライン版でのインベントリ情報収集を行うかを返す
        /// オフライン版で機器情報を収集する場合：true それ以外：false
        /// </summary>
        /// <returns></returns>
        public static bool DoOfflineAcquire()
        {
            bool DoOfflineAcq = false;
            MethodBase method = MethodBase.GetCurrentMethod();

            string InvnotAcqFileName = "NotAcquire.txt";

            //インベントリ無用設定ファイル
            string invNotAcqFilePath = Path.Combine(Path.GetDirectoryName(ProcessUtil.GetProgramFullPathName()), InvnotAcqFileName);

            // Outcome by case: online returns false with no log; offline with NotAcquire.txt
            // present returns false; offline without it returns true.
            if (IsOfflineEnvironment())
            {
                if (!FileUtil.ExistFile(invNotAcqFilePath))
                {
                    DoOfflineAcq = true;
                }

                NcLogger.Information(method, "オフライン版でインベントリ情報収集{0}設定です", DoOfflineAcq ? "する" : "しない");
            }

            return DoOfflineAcq;
        }

        /// <summary>
        /// ポリシーを初期化します。
        /// </summary>
        /// <param name="path">ポリシファイルパス</param>
        /// <param name="fileName">ポリシファイル名</param>
        /// <param name="bReUse">再利用フラグ</param>
        /// <param name="mb">起動コンポーネント</param>
        /// <returns></returns>
        public static KeyValuePair<bool, XmlConfigFile> Initialize(string path, string fileName, bool bReUse, MethodBase mb)
        {
            //ポリシファイルクラス
            XmlConfigFile privateXmlConfigFile = new XmlConfigFile();
            // Read once so the debug check is not repeated before each log call below.
            bool isDebugEnabled = NcLogger.ValidDebug();

            try
            {
                if (privateXmlConfigFile == null)
                {
                    privateXmlConfigFile = new XmlConfigFile();
                }
                else
                {
                    if (!bReUse)
                    {
                        privateXmlConfigFile = new XmlConfigFile();
                    }
                }

                if (StringUtil.IsNull(path))
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "引数のpathが指定されていないため、初期化に失敗しました。");
                    // Every failure path still returns a non-null XmlConfigFile, an empty one
                    // here, so callers must test the bool in Key before using Value.
                    return new KeyValuePair<bool, XmlConfigFile>(false, privateXmlConfigFile);
                }

                //.pdzのパス
                string encPath = FileUtil.JoinPathName(path, String.Format("{0}{1}", fileName, MPDicExtEncryption));
                if (isDebugEnabled)
                {
                    NcLogger.Debug(mb, "BzManagePolicyUtil.Initialize 読み込むファイルのパス={0}", encPath);
                }
                //ポリシファイルが存在したら
                if (FileUtil.ExistFile(encPath))
                {
                    //暗号化されたポリシファイルをロード
                    privateXmlConfigFile = comparePolicyXml(encPath, mb, true);
                }
                //同処理の.xmlのパス
                else
                {
                    // encPath is reused for the .xml name, so the error logged when neither file
                    // exists names the .xml path, not the .pdz one.
                    encPath = FileUtil.JoinPathName(path, String.Format("{0}{1}", fileName, MPDicExtPlainText));
                    if (FileUtil.ExistFile(encPath))
                    {
                        //同処理の.xmlファイルをロード
                        privateXmlConfigFile = comparePolicyXml(encPath, mb, false);
                    }
                    //同処理の.xmlファイルも存在しない
                    else
                    {
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "ポリシーファイル「{0}」が存在しないため、初期化に失敗しました。", encPath);
                        return new KeyValuePair<bool, XmlConfigFile>(false, privateXmlConfigFile);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions rethrown by comparePolicyXml land here. Because the assignment from
                // that call never completed, the returned object is the empty instance created
                // earlier in this method.
                NcLogger.WriteException(ex);
                return new KeyValuePair<bool, XmlConfigFile>(false, privateXmlConfigFile);
            }

            // A true result means a file existed and comparePolicyXml loaded it; errors inside
            // that method reach the catch above and yield false.
            return new KeyValuePair<bool, XmlConfigFile>(true, privateXmlConfigFile);
        }

        /// <summary>
        /// ポリシファイルを比較して、最新のポリシファイルを返す
        /// </summary>
        /// <param name="policyFilename">ポリシファイル名</param>
        /// <returns></returns>
        public static XmlConfigFile comparePolicyXml(String policyFilename, MethodBase mb, bool pdz)
        {
            // Only one file is read: it is loaded into a scratch object first and then again into
            // the object that is returned. mb serves only as the log source for the Load Policy
            // message.
            MethodBase mbc = MethodBase.GetCurrentMethod();
            if (NcLogger.ValidDebug())
            {
                NcLogger.Debug(mbc, "comparePolicyXml start policyFilename={0} pdz={1}", policyFilename, pdz);
            }
            //最終的に返却される方
            XmlConfigFile privateXmlConfigFile = new XmlConfigFile();
            //中間生成物
            XmlConfigFile publicXmlConfigFile = new XmlConfigFile();

            // publicXmlConfigFile is the scratch load, and the finally block releases its files on
            // every exit, success or exception; privateXmlConfigFile is what the caller gets.
            try
            {

                //暗号化されたポリシファイルの場合
                if (pdz)
                {
                    // The using block disposes the decrypted stream once AddXmlFile has read it; a
                    // failed decrypt or parse here throws before privateXmlConfigFile is filled.
                    using (Stream input = NcCoding.DecryptOfFile(policyFilename))
                    {
                        publicXmlConfigFile.AddXmlFile(policyFilename, input);
                    }
                    if (publicXmlConfigFile != privateXmlConfigFile)
                    {
                        /// !!!!非常に注意!!!!
                        ///  このチェックはBzPolicy.Initializeが複数回呼ばれた時に多重にデータが入力されることを防ぐチェックです。
                        /// チェック処理を複数個所に書かないようにここに移動しました。
                        if (privateXmlConfigFile.GetXmlFileList().Count > 0)
                        {
                            privateXmlConfigFile.Close();
                            privateXmlConfigFile = new XmlConfigFile();
                        }
                        // The file is decrypted again because the first stream is already
                        // disposed, so each XmlConfigFile reads from its own stream.
                        using (Stream input = NcCoding.DecryptOfFile(policyFilename))
                        {
                            privateXmlConfigFile.AddXmlFile(policyFilename, input);

                            ///ポリシファイルの全内容をログへ書き込む必要がないのでLog.Traceからシンプルにファイル名のみ書き込むように変更

                            if (NcManager.IsRunAgentComponent)
                            {
                                // The agent logs each load at Information level; every other
                                // component logs at Trace.
                                NcLogger.Information(mb, "Load Policy: {0}", policyFilename);
                            }
                            else
                            {
                                NcLogger.Trace(mb, "Load Policy: {0}", policyFilename);
                            }
                        }
                    }
                }
                else
                {
                    // Plain .xml files are read by path, with no decryption step.
                    publicXmlConfigFile.AddXmlFile(policyFilename);
                    if (publicXmlConfigFile != privateXmlConfigFile)
                    {
                        /// !!!!非常に注意!!!!
                        ///  このチェックはBzPolicy.Initializeが複数回呼ばれた時に多重にデータが入力されることを防ぐチェックです。
                        /// チェック処理を複数個所に書かないようにここに移動しました。
                        if (privateXmlConfigFile.GetXmlFileList().Count > 0)
                        {
                            privateXmlConfigFile.Close();
                            privateXmlConfigFile = new XmlConfigFile();
                        }
                        privateXmlConfigFile.AddXmlFile(policyFilename);

                        ///ポリシファイルの全内容をログへ書き込む必要がないのでLog.Traceからシンプルにファイル名のみ書き込むように変更

                        if (NcManager.IsRunAgentComponent)
                        {
                            NcLogger.Information(mb, "Load Policy: {0}", policyFilename);
                        }
                        else
                        {
                            NcLogger.Trace(mb, "Load Policy: {0}", policyFilename);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and then passed on to the caller.
                NcLogger.WriteException(ex);
                // A bare throw keeps the original stack trace; Initialize catches it and returns
                // false.
                throw;
            }
            finally
            {
                //ポリシファイルを解放
                publicXmlConfigFile.ReleaseAllFile();
            }

            return privateXmlConfigFile;
        }

        /// <summary>
        /// どの機能モジュールの起動かを判断する。
        /// </summary>
        /// <returns>起動機能モジュール</returns>
        public static NcComponent IsRunComponent()
        {
            //エージェントの動作の為判定
            if (NcManager.IsRunAgentComponent)
            {
                // The flags are checked in this order, so when several are true, Agent wins over
                // Console and Console over Server.
                return NcComponent.Agent;
            }
            //アプリケーションの動作の為判定
            else if (NcManager.IsRunConsoleComponent)
            {
                return NcComponent.Console;
            }
            //サーバの動作の為判定
            else if (NcManager.IsRunServerComponent)
            {
                return NcComponent.Server;
            }

            // Returned when no run flag is set; passed as ncc to makePath, it leads to the
            // ProgramData Manage\Policy\template path unless the offline marker exists.
            return NcComponent.None;
        }
    }
}
