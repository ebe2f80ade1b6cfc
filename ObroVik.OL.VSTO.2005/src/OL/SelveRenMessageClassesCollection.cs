/*
 * Holds message class strings for designer-editable properties and keeps a reference to the object
 * that owns the collection. Lookups are case-insensitive linear scans that return the index of the
 * first match or -1; Dispose and the finalizer only drop the owner reference.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;
using ObroVik.Extensions;

namespace ObroVik.OL 
{
    /// <summary>
    /// Summary for the SelveRenMessageClassesCollection class.
    /// </summary>
    [
    ComVisible(false),
    TypeConverter("ObroVik.OL.Design.SelveRenMessageClassesCollectionConverter, ObroVik.OL.VSTO.2005.Design"),
    Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")
    ]
    public sealed class SelveRenMessageClassesCollection : StringCollection
    {
        /// <summary>
        /// Set by the first Dispose, so later calls, including the finalizer's, do nothing.
        /// </summary>
        private bool	disposed = false;
        private object	owner = null;

        #region Constructor/Destructor

        public SelveRenMessageClassesCollection(object owner) 
        {
            this.owner = owner;
        }

        ~SelveRenMessageClassesCollection()
        {
            this.Dispose();
        }

        #endregion
		
        #region IDisposable Members

        public void Dispose() 
        {
            if (this.disposed == false)
            {
                this.disposed = true;
                this.owner = null;
            }
        }

        #endregion
        
        public object Owner
        {
            get { return this.owner;}
        }

        /// <summary>
        /// Matches exactly like IndexOfMessageClass; the Obsolete attribute only produces a
        /// warning.
        /// </summary>
        [Obsolete("Use the IndexOfMessageClass method instead", false)]
        public int IndexOfFolderName(string folderName)
        {
            int result = -1;

            for(int i = 0; i < this.Count; i++)
            {
                if(Globals.CompareOBDELIXStrings(this[i].ToUpper(), folderName.ToUpper()))
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Both sides are upper-cased before CompareOBDELIXStrings, so "ipm.note" matches
        /// "IPM.Note". An empty collection returns -1 without touching the argument; otherwise a
        /// null argument or a null entry throws.
        /// </summary>
        public int IndexOfMessageClass(string messageClass)
        {
            int result = -1;

            for(int i = 0; i < this.Count; i++)
            {
                if(Globals.CompareOBDELIXStrings(this[i].ToUpper(), messageClass.ToUpper()))
                {
                    result = i;
                    break;
                }
            }
            return result;
        }        
    }
}
