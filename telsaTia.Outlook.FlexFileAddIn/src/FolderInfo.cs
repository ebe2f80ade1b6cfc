/*
 * Copies an Outlook folder's full path, entry id and name into plain properties, together with its
 * parent and store. Equality, ordering and hashing all rest on the entry id, while the text form
 * chains folder names up through their parents to the store.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;


namespace telsaTia.Outlook.FlexFileAddIn {

    public class FolderInfo : IComparable {
        public FolderInfo(MAPIFolder folder, FolderInfo parent, StoreInfo store) {
            FullName  = folder.FullFolderPath;
            FolderId = folder.EntryID;
            Store     = store;
            Name      = folder.Name;
            Parent    = parent;
        }

        public FolderInfo Parent { get; set; }

        public string Name { get; set; }

        public string FolderId { get; set; }

        public string         FullName        { get; set; }
        public StoreInfo      Store           { get; set; }

        public string ParentPath {
            // The cast to object lets ?? choose between two unrelated types; top-level folders,
            // which have no parent, show their store instead.
            get { return string.Format("{0}", (object)Parent ?? Store); }
        }


        public int CompareTo(object obj) {
            var other = obj as FolderInfo;
            // Null or non-FolderInfo arguments give -1, so Equals returns false for them.
            if (other == null) return -1;

            return string.CompareOrdinal(FolderId, other.FolderId);
        }

        public override bool Equals(object obj) {
            return CompareTo(obj) == 0;
        }

        public override int GetHashCode() {
            return FolderId.GetHashCode();
        }

        public override string ToString() {
            // Recursion through Parent.ToString gives, for example, "Sub < Inbox < store".
            if (Parent == null) return string.Format("{0} < {1}", Name, Store);
            return string.Format("{0} < {1}", Name, Parent);
        }
    }

}
