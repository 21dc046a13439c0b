/*
 * Tree node that also works as an IDictionaryEnumerator. MoveNext, Current and Reset walk the
 * node's child Nodes through an enumerator taken lazily. Key, Value and Entry give the node's own
 * DictionaryEntry, not the current child's. Two flags record whether sub-folders were added and
 * whether the node holds group data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Common{
    public class TreeNodeEx : TreeNode, IDictionaryEnumerator {
        public TreeNodeEx():base() {
            InitializeComponent();
            // The enumerator is taken on first use, so children added later are walked.
            this.enumerator = null;
        }

        /// <summary>
        /// Sets the flag defaults: no sub-folders added, and group data true.
        /// </summary>
        private void InitializeComponent() {
            this.isSubFoldersAdded = false;
            this.isGroupData = true;
        }

        public Boolean SubFoldersAdded {
            get { return this.isSubFoldersAdded; }
            set { this.isSubFoldersAdded = value; }
        }

        public Boolean IsGroupData {
            get { return this.isGroupData; }
            set { this.isGroupData = value; }
        }

        public String NodeKey {
            // Calls ToString on the key, so NodeKey must be set before it is read, because a new
            // node's key is null.
            get { return this.nodeEntry.Key.ToString(); }
            set { this.nodeEntry.Key = value; }
        }

        public DictionaryEntry Entry {
            get { return this.nodeEntry; }
        }

        public Boolean MoveNext() {
            if (this.enumerator == null) this.enumerator = this.Nodes.GetEnumerator();
            return this.enumerator.MoveNext();
        }

        public Object Current {
            get {
                if (this.enumerator == null) this.enumerator = this.Nodes.GetEnumerator();
                return this.enumerator.Current;
            }
        }

        public Object Key {
            get { return this.nodeEntry.Key; }
        }

        public Object Value {
            get { return this.nodeEntry.Value; }
        }

        public void Reset() {
            // Dropping the enumerator makes the next MoveNext start again from the first child.
            this.enumerator = null;
        }


        private DictionaryEntry nodeEntry;
        private IEnumerator enumerator;
        private Boolean isSubFoldersAdded;
        private Boolean isGroupData;
    }
}
