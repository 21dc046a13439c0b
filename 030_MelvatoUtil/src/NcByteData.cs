using System;

namespace Melvato.Util
{
    /// <summary>
    /// One buffer of the NcByteDataManager pool.
    /// </summary>
    public class NcByteData
    {
        /// <summary>The buffer.</summary>
        public byte[] ByteArray { get; set; }

        /// <summary>Size of the data the borrower asked for (the buffer may be larger).</summary>
        public int Size { get; set; }

        /// <summary>Time the buffer was last returned to the pool.</summary>
        public DateTime RefDate { get; set; }
    }
}
