using System.Collections;

namespace ObroVik.OL
{
    /// <summary>A list of SelveRenFolder entries; each added folder is told its collection.</summary>
    internal sealed class SelveRenFolders : CollectionBase
    {
        internal SelveRenFolder this[int index]
        {
            get { return (SelveRenFolder)this.List[index]; }
        }

        internal int Add(SelveRenFolder folder)
        {
            folder.SetCollection(this);
            return this.List.Add(folder);
        }
    }
}
