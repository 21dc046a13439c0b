/*
 * Carries one operation-log record: a local timestamp split into fields, a numeric layer, a
 * component, a user name and a one-line message. Records come from a shared pool through
 * GetLogDataInstance and are filled by SetLogData. After use they are released with PutBack so
 * later calls can reuse them. A record can be written to a length-prefixed binary form and read
 * back, or rendered as a fixed-column text line by MakeFullMessage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Melvato.Common
{
  public class OpeLogData : NcObject
  {
    /// <summary>
    /// Pool of every record created so far; nothing in this class removes entries, so it grows to
    /// the largest number of records in use at once.
    /// </summary>
    private static List<OpeLogData> ldCacheList = new List<OpeLogData>( 100 );
    private bool uesd = false;
    private object slock = new object();
    private int year;
    private int month;
    private int day;
    private int hour;
    private int minute;
    private int second;
    private int milliSeconds;
    private int layer;
    private string component;
    private string userName;
    private string message;
    public static OpeLogData GetLogDataInstance()
    {
      // Holding the list lock keeps the scan and the add from interleaving with another caller.
      // Borrow claims the first free record, and if all are taken a new one is created already
      // borrowed.
      lock( ldCacheList ) {
        foreach( OpeLogData pms in ldCacheList ) {
          if( pms.Borrow() ) {
            return pms;
          }
        }
        OpeLogData od = new OpeLogData();
        od.Borrow();
        ldCacheList.Add( od );
        return od;
      }
    }

    private OpeLogData()
    {
    }
    /// <summary>
    /// Formats with a pooled builder. If formatting throws, the exception message is appended to
    /// whatever the builder holds, and that text is stored instead, so the record is still filled.
    /// </summary>
    public void SetLogData( int l, string component, string userName, string fmt, object[] args )
    {
      StringBuilder sb = OpeLogCacheManager.GetStringBuilfer();
      try
      {
        sb.AppendFormat( fmt, args );
        this.SetLogData( l, component, userName, sb.ToString() );
      }
      catch( Exception exc )
      {
        if( NcLogger.ValidTrace() ) {
          NcLogger.WriteException( exc );
        }
        sb.Append( exc.Message );
        this.SetLogData( l, component, userName, sb.ToString() );
      }
      finally {
        OpeLogCacheManager.RetrunStringBuilfer( sb );
      }
    }
    public void SetLogData( int l, string compo, string user, string mess )
    {
      // The time fields are taken when the record is filled, not when the queue is later written
      // out.
      DateTime now = DateTime.Now;
      this.year = now.Year;
      this.month = now.Month;
      this.day = now.Day;
      this.hour = now.Hour;
      this.minute = now.Minute;
      this.second = now.Second;
      this.milliSeconds = now.Millisecond;
      this.layer = l;
      this.component = compo;
      this.userName = user;
      if( mess != null ) {
        // Line breaks become the two characters backslash-n and backslash-r, so a CR LF pair is
        // stored as four visible characters and the record stays on one line.
        this.message = mess.Replace( "\n", "\\n" ).Replace( "\r", "\\r" );
      }
      else {
        this.message = null;
      }
    }
    public void PutBack()
    {
      lock( slock ) {
        uesd = false;
      }
    }
    public bool Borrow()
    {
      lock( slock ) {
        if( uesd ) {
          return false;
        }
        else {
          uesd = true;
          return true;
        }
      }
    }
    public string Message { get { return this.message; } }
    /// <summary>
    /// Layout: an Int32 size value (65 plus the three string byte counts), then eight Int32 fields
    /// from year through layer. Component, user name and message follow, each as an Int32 byte
    /// count and then its UTF-16 bytes.
    /// </summary>
    public byte[] Serializeation()
    {
      byte[] cby = Encoding.Unicode.GetBytes( this.component );
      byte[] uby = Encoding.Unicode.GetBytes( this.userName );
      byte[] mby = Encoding.Unicode.GetBytes( this.message );
      int size = 65 + cby.Length + uby.Length + mby.Length;
      MemoryStream ms = new MemoryStream( size );
      BinaryWriter bw = new BinaryWriter( ms );
      bw.Write( size );
      bw.Write( this.year );
      bw.Write( this.month );
      bw.Write( this.day );
      bw.Write( this.hour );
      bw.Write( this.minute );
      bw.Write( this.second );
      bw.Write( this.milliSeconds );
      bw.Write( this.layer );
      bw.Write( cby.Length );
      bw.Write( cby );
      bw.Write( uby.Length );
      bw.Write( uby );
      bw.Write( mby.Length );
      bw.Write( mby );
      bw.Flush();
      byte[] buff = ms.GetBuffer();
      bw.Close();
      return buff;
    }

    public void Deserialization( byte[] byteArray )
    {
      MemoryStream ms = new MemoryStream( byteArray );
      BinaryReader br = new BinaryReader( ms );
      // Fields are read in the order Serializeation writes them; the leading size value only
      // advances the reader.
      int length = br.ReadInt32();
      this.year = br.ReadInt32();
      this.month = br.ReadInt32();
      this.day = br.ReadInt32();
      this.hour = br.ReadInt32();
      this.minute = br.ReadInt32();
      this.second = br.ReadInt32();
      this.milliSeconds = br.ReadInt32();
      this.layer = br.ReadInt32();
      length = br.ReadInt32();
      byte[] cby = br.ReadBytes( length );
      this.component = Encoding.Unicode.GetString( cby );
      length = br.ReadInt32();
      byte[] uby = br.ReadBytes( length );
      this.userName = Encoding.Unicode.GetString( uby );
      length = br.ReadInt32();
      byte[] mby = br.ReadBytes( length );
      this.message = Encoding.Unicode.GetString( mby );
      br.Close();
    }

    public void MakeFullMessage( StringBuilder sb )
    {
      sb.AppendFormat( "{0:D4}", year );
      sb.Append( "/" );
      sb.AppendFormat( "{0:D2}", month );
      sb.Append( "/" );
      sb.AppendFormat( "{0:D2}", day );
      sb.Append( " " );
      sb.AppendFormat( "{0:D2}", hour );
      sb.Append( ":" );
      sb.AppendFormat( "{0:D2}", minute );
      sb.Append( ":" );
      sb.AppendFormat( "{0:D2}", second );
      sb.Append( "." );
      sb.AppendFormat( "{0:D3}", milliSeconds );
      sb.Append( "   " );
      // The two-digit layer column appears only in system debug mode.
      if( NcManager.IsSystemDebugMode ) {
        sb.Append( " " );
        sb.AppendFormat( "{0:D2}", layer );
      }
      sb.AppendFormat( "|" );
      sb.Append( "   " );
      sb.Append( this.component );
      // Pads the component to 10 characters, so "Login" gets 5 spaces; longer values get no
      // padding.
      int pad = 10 - this.component.Length;
      for( int i = 0; i < pad; i++ ) {
        sb.Append( " " );
      }
      sb.AppendFormat( "|" );
      sb.Append( "   " );
      sb.Append( this.userName );
      // The user name is padded the same way, to 32 characters.
      pad = 32 - this.userName.Length;
      for( int i = 0; i < pad; i++ ) {
        sb.Append( " " );
      }
      sb.AppendFormat( "|" );
      sb.Append( "   " );
      sb.Append( message );
    }
  }
}
