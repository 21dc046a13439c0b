/*
 * Pools StringBuilder instances behind one static lock. Initialize must run first. Callers take a
 * builder with GetStringBuilfer and hand it back with RetrunStringBuilfer, which empties it before
 * queueing it.
 */
using System.Collections.Generic;
using System.Text;
using System;

namespace Melvato.Common
{
  public class OpeLogCacheManager : NcObject
  {
    private static object lockCache = new object();
    private static Queue<StringBuilder> buffCahce = null;
    public static void Initialize()
    {
      buffCahce = new Queue<StringBuilder>(100);
    }
    public static StringBuilder GetStringBuilfer()
    {
      lock( lockCache ) {
        try {
          return buffCahce.Dequeue();
        }
        catch( InvalidOperationException ) {
          return new StringBuilder();
        }
      }
    }
    public static void RetrunStringBuilfer( StringBuilder sb )
    {
      lock( lockCache ) {
        sb.Remove( 0, sb.Length );
        buffCahce.Enqueue( sb );
      }
    }
  }
}
