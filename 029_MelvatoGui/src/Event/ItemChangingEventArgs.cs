/*
 * Cancelable event data for an item change, carrying the item index and an optional wrapped
 * EventArgs. Cancel defaults to false and the wrapped args default to EventArgs.Empty.
 */
using System;
using System.ComponentModel;

namespace Melvato.Gui.Event
{
    public class ItemChangingEventArgs : CancelEventArgs
    {
        public ItemChangingEventArgs(int index) : this(index, false) { }
        public ItemChangingEventArgs(int index, bool cancel) : this(index, cancel, EventArgs.Empty) { }
        public ItemChangingEventArgs(int index, bool cancel, EventArgs e) : base(cancel)
        {
            Index = index;
            this.innerEventArgs = e;
        }
        public int Index
        {
            get;
            // Set only by the constructor, so handlers can read it but not change it.
            private set;
        }
        public EventArgs innerEventArgs
        {
            get;
            private set;
        }
    }
}
