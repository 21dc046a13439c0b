/*
 * Keeps the collection process's message loop alive until the user session ends. On a system
 * shutdown on Windows 8, Server 2012 or later, it first writes a shutdown flag file, then ends the
 * loop and detaches its handler.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Melvato.Common;
using Melvato.Util;
using NcLogger = Melvato.Common.NcLogger;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    public class BzSecUserContext : ApplicationContext
    {
        public BzSecUserContext()
        {
            SystemEvents.SessionEnding += new SessionEndingEventHandler(SystemEvents_SessionEnding);
        }

        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "SessionEnding");

            //シャットダウン情報を取得
            if(e.Reason == SessionEndReasons.SystemShutdown &&
                OsInformation.IsWindows8orWindowsServer2012orLater())
            {
                try{
                    //5秒以後を終了時間とする
                    var shuttime = DateTime.Now+new TimeSpan(0,0,5);
                    //書き込み
                    using(var stream = new StreamWriter(Path.Combine(NcEnvironment.ProgramDataDirectoryPathName,"Pref\\shutdown.flg"))){
                        // Writes fourteen digits for a time five seconds ahead: a four-digit year,
                        // then two digits each for month, day, hour, minute and second.
                        stream.Write(string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}",shuttime.Year,shuttime.Month,shuttime.Day,shuttime.Hour,shuttime.Minute,shuttime.Second));
                        stream.Flush();
                        stream.Close();
                    }
                }catch(Exception ex){
                    NcLogger.WriteException(ex);
                }
            }

            // Ends the Application.Run loop started in BzSecUser.ExecuteProcess.
            this.ExitThread();

            SystemEvents.SessionEnding -= new SessionEndingEventHandler(SystemEvents_SessionEnding);
        }
    }
}
