namespace Melvato.Util
{
    /// <summary>
    /// Memory figures of the system, in bytes.
    /// </summary>
    public class MemoryStatus
    {
        public ulong TotalPhysical { get; internal set; }

        public ulong AvailablePhysical { get; internal set; }

        public ulong UsedPhysical
        {
            get { return TotalPhysical - AvailablePhysical; }
        }
    }
}
