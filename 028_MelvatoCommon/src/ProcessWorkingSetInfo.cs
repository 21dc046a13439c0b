/*
 * Takes a one-time snapshot of a process's handle count and memory counters and returns them
 * through getters. All fields are assigned only in the constructor, so the getters keep returning
 * the values read then, however the process changes afterwards.
 */
using System;
using System.Diagnostics;

namespace Melvato.Common {

    public class ProcessWorkingSetInfo : NcObject {

        private int handleCount;
        /// <summary>
        /// Kept as IntPtr, the type Process uses for the working-set limits.
        /// </summary>
        private IntPtr maxWorkingSet;
        private IntPtr minWorkingSet;
        private long nonpagedSystemMemorySize;
        private long pagedMemorySize;
        private long pagedSystemMemorySize;
        private long peakPagedMemorySize;
        private long peakVirtualMemorySize;
        private long peakWorkingSet;
        private long privateMemorySize;
        private long virtualMemorySize;
        /// <summary>
        /// Working set in bytes at construction, taken from WorkingSet64.
        /// </summary>
        private long workingSet;

        /// <summary>
        /// Each value is read once from the given Process, using the 64-bit properties for the long
        /// fields. An exception raised by those properties, for example for an exited process,
        /// propagates out and no snapshot is made.
        /// </summary>
        public ProcessWorkingSetInfo( Process p ) {
            this.handleCount = p.HandleCount;
            this.maxWorkingSet = p.MaxWorkingSet;
            this.minWorkingSet = p.MinWorkingSet;
            this.nonpagedSystemMemorySize = p.NonpagedSystemMemorySize64;
            this.pagedMemorySize = p.PagedMemorySize64;
            this.pagedSystemMemorySize = p.PagedSystemMemorySize64;
            this.peakPagedMemorySize = p.PeakPagedMemorySize64;
            this.peakVirtualMemorySize = p.PeakVirtualMemorySize64;
            this.peakWorkingSet = p.PeakWorkingSet64;
            this.privateMemorySize = p.PrivateMemorySize64;
            this.virtualMemorySize = p.VirtualMemorySize64;
            this.workingSet = p.WorkingSet64;
        }

        public int GetHandleCount() {
            return this.handleCount;
        }

        public IntPtr GetMaxWorkingSet() {
            return this.maxWorkingSet;
        }

        public IntPtr GetMinWorkingSet() {
            return this.minWorkingSet;
        }

        public long GetNonpagedSystemMemorySize() {
            return this.nonpagedSystemMemorySize;
        }

        public long GetPagedMemorySize() {
            return this.pagedMemorySize;
        }

        public long GetPagedSystemMemorySize() {
            return this.pagedSystemMemorySize;
        }

        public long GetPeakPagedMemorySize() {
            return this.peakPagedMemorySize;
        }

        public long GetPeakVirtualMemorySize() {
            return this.peakVirtualMemorySize;
        }

        public long GetPeakWorkingSet() {
            return this.peakWorkingSet;
        }

        public long GetPrivateMemorySize() {
            return this.privateMemorySize;
        }

        public long GetVirtualMemorySize() {
            return this.virtualMemorySize;
        }

        public long GetWorkingSet() {
            return this.workingSet;
        }
    }
}
