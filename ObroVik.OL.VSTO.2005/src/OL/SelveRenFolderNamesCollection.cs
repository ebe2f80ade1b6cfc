using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.OL
{
    /// <summary>
    /// Full paths of the folders an SelveRenFormsCollectionItem processes, for instance 'Personal Folders\Inbox'.
    /// </summary>
    [
    ComVisible(false),
    TypeConverter("ObroVik.OL.Design.SelveRenFolderNamesCollectionConverter, ObroVik.OL.VSTO.2005.Design"),
    Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")
    ]
    public sealed class SelveRenFolderNamesCollection : StringCollection
    {
        private object owner = null;

        public SelveRenFolderNamesCollection(object owner)
        {
            this.owner = owner;
        }

        public object Owner
        {
            get { return this.owner; }
        }
    }
}
