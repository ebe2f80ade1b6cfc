using System;
using System.Collections;

namespace ObroVik.OL
{
    /// <summary>
    /// The form instances an SelveRenFormsCollectionItem has created. Removing a form from the
    /// collection deletes it: the form is disposed.
    /// </summary>
    internal sealed class SelveRenCachedFormsCollection : CollectionBase, IDisposable
    {
        public SelveRenForm this[int index]
        {
            get { return (SelveRenForm)this.List[index]; }
        }

        public int Add(SelveRenForm form)
        {
            int index = this.List.Add(form);
            form.SetCollection(this);
            return index;
        }

        public new void RemoveAt(int index)
        {
            SelveRenForm form = this[index];
            this.List.RemoveAt(index);
            if (form != null)
            {
                form.SetCollection(null);
                form.Dispose();
            }
        }

        public void Dispose()
        {
            while (this.Count > 0)
                this.RemoveAt(this.Count - 1);
        }
    }
}
