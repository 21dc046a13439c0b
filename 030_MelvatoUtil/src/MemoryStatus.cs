namespace Melvato.Util
{
    /// <summary>
    /// Memory figures of the system, in bytes.
    /// </summary>
    public class MemoryStatus
    {
        /// <summary>Percentage of physical memory in use (0-100).</summary>
        public uint MemoryLoad { get; internal set; }

        public ulong TotalPhysical { get; internal set; }

        public ulong AvailablePhysical { get; internal set; }

        public ulong UsedPhysical
        {
            get { return TotalPhysical - AvailablePhysical; }
        }

        public ulong TotalPageFile { get; internal set; }

        public ulong AvailablePageFile { get; internal set; }

        public ulong TotalVirtual { get; internal set; }

        public ulong AvailableVirtual { get; internal set; }

        public ulong UsedVirtual
        {
            get { return TotalVirtual - AvailableVirtual; }
        }
    }
}
