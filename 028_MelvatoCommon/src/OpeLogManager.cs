/*
 * Runs the operation log. Initialize loads log.properties, creates a writer for each name in
 * Logger.Writers whose type is Textfile, reads the minimum layer, queues a banner and starts a
 * background flush thread. Records and plain lines are queued; FlushAll drains the queue to every
 * writer and returns pooled records afterwards. The thread repeats this on an interval, and
 * Dispose does a last drain before disposing the writers. The static helpers read settings through
 * the last instance that ran Initialize, so they need that call first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Diagnostics;
using Melvato.Util;
using System.Reflection;

namespace Melvato.Common
{
  internal class OpeLogManager : NcObject, IOpeLoggingMechanism
  {
    private static OpeLogManager logMgr;
    public static bool ContailsKey( string key )
    {
      return LogConfigFile.GetProperty( key ) != null;
    }
    public static string GetLogProperty( string key )
    {
      // Non-null values have their macros expanded; a missing key gives null.
      string val = LogConfigFile.GetProperty( key );
      if( val == null ) {
        return val;
      }
      return NcEnvironment.ExpandMacro( val );
    }
    public static bool GetLogPropertyAsBool( string key, bool defValue )
    {
      return LogConfigFile.GetPropertyAsBool( key, defValue );
    }
    public static int GetLogPropertyAsInt( string key, int defValue )
    {
      return LogConfigFile.GetPropertyAsInt( key, defValue );
    }
    public static int GetLogPropertyAsByteUnit( string key, int defValue )
    {
      // A missing key returns defValue; otherwise the text is parsed with byte-unit symbols, and
      // defValue is passed on as the fallback.
      string val = GetLogProperty( key );
      if( val == null ) {
        return defValue;
      }
      return NumberUtil.ToIntAsByteUnitSymbol( val, defValue );
    }
    public static PropertyConfigFile LogConfigFile { get { return logMgr.logConfigFile; } }
    public static void WriteContinueComments()
    {
      // Does nothing until some instance has run Initialize.
      if( logMgr == null ) {
        return;
      }
      logMgr.WriteLogBoard( false );
    }
    private PropertyConfigFile logConfigFile = null;
    private Queue<object> logCache = null;
    private object logCacheLock = new object();
    private List<IOpeLogWriter> writerList = new List<IOpeLogWriter>();
    private volatile bool aliveLogging = false;
    private object flushLock = new object();
    private volatile int intervalTime = 60000;
    /// <summary>
    /// Minimum layer that is logged; it stays 5 unless the configuration sets it.
    /// </summary>
    private int validLayer = 5;
    /// <summary>
    /// Counts FlushAll calls, so writers are flushed only on every seventh call.
    /// </summary>
    private volatile int flushCount = 0;
    private object flushCountLock = new object();
    public void Initialize()
    {
      // Set before any check, so the static helpers point at this instance even when
      // initialization stops early.
      logMgr = this;
      string flPathName = NcEnvironment.MakeEnvironmentFilePath( "log.properties" );
      if( !FileUtil.ExistFile( flPathName ) ) {
        NcUtilLogger.Error( null, "ログプロパティファイル({0})がありません。", flPathName );
        // With no property file, logConfigFile stays null and ValidLogLayer later throws.
        return;
      }
      this.logConfigFile = new PropertyConfigFile("Logging Config File");
      this.logConfigFile.LoadProperty( flPathName );
      this.logCache = new Queue<object>( 2000 );
      string[] lwns = this.logConfigFile.GetPropertyAsArray( "Logger.Writers", "," );
      foreach( string lwn in lwns ) {
        try {
          // A name whose type is not Textfile yields null and is skipped. Exceptions are logged,
          // and the loop goes on with the next name.
          AddLogWriter( CreateLogWriter( lwn ) );
        }
        catch( Exception exc ) {
          NcUtilLogger.Error( null, "ログライター({0})の初期化に失敗：{1} {2}", lwn, StringUtil.GetClassName( exc ), exc.Message );
          NcUtilLogger.Write( exc );
        }
      }
      if( this.writerList.Count <= 0 ) {
        NcUtilLogger.Warning( null, "有効なログ出力機能は指定されていない。" );
        return;
      }
      this.validLayer = this.logConfigFile.GetPropertyAsInt( "Logger.LogLevel.Layer", 5 );
      NcUtilLogger.Trace( null, "看板メッセージの出力" );
      // The banner is queued while aliveLogging is still false, so its Flush writes nothing. The
      // lines stay queued until the first flush after the flag is set below.
      this.WriteLogBoard( true );
      NcUtilLogger.Trace( null, "NFW: NcLogger LogManage Thread Initialize."  );
      Thread thread = new Thread( new ThreadStart( this.RunManage ) );
      // It is a background thread, so its endless loop does not keep the process alive.
      thread.IsBackground = true;
      thread.Start();
      NcUtilLogger.Trace( null, "NFW: NcLogger LogManage Thread Started." );
      this.aliveLogging = true;
      NcUtilLogger.Trace( null, "ログ出力機能初期化完了" );
    }
    public bool ValidLogLayer( int layer )
    {
      if( this.logConfigFile == null ) {
        throw new AbandonedMutexException( "An fatal error occurred in the log output." );
      }
      // With the default of 5, layer 4 is dropped and layer 5 or above is logged.
      return layer >= this.validLayer;
    }
    public void WriteLog( int layer, MethodBase mb, string component, string userName, string fmt, params object[] args )
    {
      if( !ValidLogLayer( layer ) ) {
        return;
      }
      // The pooled record goes back to the pool in FlushAll after it has been written.
      OpeLogData wd = OpeLogData.GetLogDataInstance();
      wd.SetLogData( layer, component, userName, fmt, args );
      this.RequestWriteLogData( wd );
    }
    private void MakeMessageLine( int level, StringBuilder sb, string fmt, params object[] args )
    {
      sb.Append( "!  " );
      sb.Append( StringUtil.MakeString( "  ", level ) );
      sb.AppendFormat( fmt, args );
      sb.AppendLine();
    }

    private string CheckAndMakeLineString( string s )
    {
      if( s == null ) {
        return s;
      }
      return s.Replace( Environment.NewLine, " " );
    }
    public void WriteLog( string mess )
    {
      this.RequestWriteLogData( mess );
    }
    public bool AvailabilityLogging()
    {
      return ( logMgr != null ) && this.aliveLogging;
    }
    public void Flush()
    {
      FlushAll();
    }
    public void Dispose()
    {
      this.writeLog( FileUtil.NewLine );
      // Drain before clearing aliveLogging, since FlushAll writes nothing once the flag is false.
      FlushAll();
      this.aliveLogging = false;
      foreach( IOpeLogWriter lw in this.writerList ) {
        lw.Dispose();
      }
      this.writerList.Clear();
    }
    private IOpeLogWriter CreateLogWriter( string name )
    {
      if( string.Compare( this.logConfigFile.GetProperty( "Logger." + name + ".LogWriter" ), "Textfile", StringComparison.OrdinalIgnoreCase ) == 0 ) {
        return new TextfileOpeLogWriter( name );
      }
      return null;
    }
    private void AddLogWriter( IOpeLogWriter lw )
    {
      if( lw == null ) {
        return;
      }
      this.writerList.Add( lw );
    }
    private void RunManage()
    {
      NcUtilLogger.Debug( MethodInfo.GetCurrentMethod(), "LogManager: LogManage Thread Start." );
      // Converts seconds to milliseconds, so the default of 60 gives 60000.
      this.intervalTime = (int)( this.logConfigFile.GetPropertyAsInt( "Logger.Flush.IntervalSecond", 60 ) * 1000 );
      int i = 0;
      // Failures from sleeping and from flushing share counter i, which is never reset. With m =
      // 3, the fifth failure ends the thread, and any failure ends it once logging is unavailable.
      int m = this.logConfigFile.GetPropertyAsInt( "Logger.Flush.RetryCount", 3 );
      while( true ) {
        try {
          Thread.Sleep( this.intervalTime );
        }
        catch( Exception ) {
          if( !this.AvailabilityLogging() ) {
            break;
          }
          if( i > m ) {
            break;
          }
          ++i;
        }
        try {
          FlushAll();
        }
        catch( Exception exc ) {
          NcManager.SendErrorEventLog("ログ出力機構で異常が発生しました。", exc );
          if( !this.AvailabilityLogging() ) {
            break;
          }
          if( i > m ) {
            NcManager.SendErrorEventLog( "ログ出力機構を停止します。" );
            break;
          }
          ++i;
        }
      }
    }
    private void RequestWriteLogData( OpeLogData data )
    {
      // Each record first drains what is already queued. The new record is queued after that
      // drain, so it is written by the next request or by the timer.
      FlushAll();
      lock( logCacheLock ) {
        logCache.Enqueue( data );
      }
    }
    private void RequestWriteLogData( string mess )
    {
      // Plain lines drain the queue only once more than 1200 entries wait; that count is read
      // without the lock.
      if( logCache.Count > 1200 ) {
        this.FlushAll();
      }
      lock( logCacheLock ) {
        logCache.Enqueue( mess );
      }
    }
    private void CountUpFlushCount()
    {
      lock( flushCountLock ) {
        // Wraps to 0 before incrementing, so the count stays between 1 and int.MaxValue.
        if( flushCount >= int.MaxValue ) {
          flushCount = 0;
        }
          flushCount++;
      }
    }
    private int FlushAll()
    {
      int i = 0;
      CountUpFlushCount();
      while( true ) {
        try {
          // Checked on each pass, so clearing aliveLogging stops the drain and makes the result
          // -1.
          if( !aliveLogging ) {
            break;
          }
          lock( logCacheLock ) {
            if( logCache.Count <= 0 ) {
              break;
            }
          }
          object v = null;
          // Dequeues under the lock but writes outside it. If another thread empties the queue
          // between the check and this Dequeue, InvalidOperationException ends the loop.
          lock( logCacheLock ) {
            v = logCache.Dequeue();
          }
          writeLog( v );
          // The record returns to the pool only after every writer has used it.
          if( v is OpeLogData ) {
            lock( logCacheLock ) {
              ( (OpeLogData)v ).PutBack();
            }
          }
          i++;
        }
        catch( InvalidOperationException exc ) {
          NcLogger.TraceException( exc );
          break;
        }
      }
      if( !aliveLogging ) {
        return -1;
      }
      // Writers are flushed only when something was written and this is a multiple-of-seven call,
      // such as the 7th or 14th.
      if( ( i > 0 ) && ( ( ( flushCount % 7 ) == 0 ) ) ) {
        this.flushLog();
      }
      return i;
    }
    private void flushLog()
    {
      lock( this.flushLock ) {
        foreach( IOpeLogWriter lw in writerList ) {
          lw.Flush();
        }
      }
    }
    private void writeLog( object logData )
    {
      // flushLock keeps writes and writer flushes from interleaving; other object types are
      // ignored.
      lock( this.flushLock ) {
        foreach( IOpeLogWriter lw in writerList ) {
          if( logData is OpeLogData ) {
            lw.Write( (OpeLogData)logData );
          }
          else if( logData is string ) {
            lw.Write( (string)logData );
          }
        }
      }
    }
    void WriteLogBoard( bool isStart )
    {
      OsClassification cls = OsInformation.GetOsClassification();
      StringBuilder sb = new StringBuilder( 256 );
      string product = string.Format( "{0} {1}", NcPolicy.GetValue( "/Product/DisplayName" ), NcPolicy.GetValue( "/Product/DisplayVersion" ) );
      if( !isStart ) {
        WriteLine( sb, "  Continuation..." );
      }
      // The start banner repeats "=" 150 times after "#". The continuation banner first adds a
      // Continuation line and repeats "> " 150 times.
      WriteBorderLine( sb, isStart ? "=" : "> " );
      WriteLine( sb, "     {0}  ユーザ操作ログ  {1}", product, DateTime.Now.ToLongDateString() );
      WriteBorderLine( sb, isStart ? "=" : "> " );
      Flush();
    }

    private void WriteBorderLine( StringBuilder sb, string border )
    {
      sb.Remove( 0, sb.Length );
      sb.Append( "#" );
      for( int i = 0; i < 150; i++ ) {
        sb.Append( border );
      }
      this.WriteLog( sb.ToString() );
    }
    private void WriteLine( StringBuilder sb, string fmt, params object[] args )
    {
      sb.Remove( 0, sb.Length );
      sb.Append( "#" );
      sb.AppendFormat( fmt, args );
      this.WriteLog( sb.ToString() );
    }
    private void WriteNormalLine( StringBuilder sb, string fmt, params object[] args )
    {
      sb.Remove( 0, sb.Length );
      sb.AppendFormat( fmt, args );
      this.WriteLog( sb.ToString() );
    }
  }
}
