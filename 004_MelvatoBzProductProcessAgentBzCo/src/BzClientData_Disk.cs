/*
 * Holds one disk's format code, capacity, partition code and drive letter. The constructor sets
 * them to FAT16 (0), no protected partition (0), zero capacity and an empty letter. Clone's
 * shallow copy fully separates instances because every field is a value type or an immutable
 * string.
 */
using System;

namespace Melvato.BzProduct.Process.Agent.BzConfig
{
	[Serializable]
	public class BzClientData_Disk : ICloneable
	{
		protected int format;		//物理ディスク情報	Agent.dat(001-002-002) V4.2.7 対応
		protected long capacity ;
		protected int partition;
		protected string letter;

        public BzClientData_Disk()
        {
            this.format = BzClientData.SKCL_SKDISK_FORMAT_FAT16;
            this.partition = BzClientData.SKCL_SKDISK_PARTITION_NON;
            this.capacity = 0;
            this.letter = String.Empty;
        }

		public int Format       { get { return this.format; } set { this.format = value; } }
		public long Capacity    { get { return this.capacity; } set { this.capacity = value; } }
		public int Partition    { get { return this.partition; } set { this.partition = value; } }
		public string Letter    { get { return this.letter; } set { this.letter = value; } }

        public virtual object Clone()
        {
            //コピーの作成
            BzClientData_Disk newObj = (BzClientData_Disk)this.MemberwiseClone();

            return newObj;
        }
	}
}
