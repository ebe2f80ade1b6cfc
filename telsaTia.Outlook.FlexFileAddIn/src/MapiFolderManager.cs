using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Outlook;

namespace telsaTia.Outlook.FlexFileAddIn
{
    /// <summary>
    /// Knows the folders of every store: a snapshot of them as <see cref="FolderInfo"/> objects that the
    /// background worker can enumerate, the folders never offered as targets, and the folder behind an id.
    /// </summary>
    public class MapiFolderManager
    {
        /// <summary>
        /// Default folders no item is filed into.
        /// </summary>
        private static readonly OlDefaultFolders[] BlacklistedDefaultFolders =
        {
            OlDefaultFolders.olFolderDeletedItems, OlDefaultFolders.olFolderSentMail, OlDefaultFolders.olFolderOutbox,
            OlDefaultFolders.olFolderDrafts, OlDefaultFolders.olFolderJunk
        };

        private readonly Application _application;
        private FolderInfo[] _folderList;

        public MapiFolderManager(Application application)
        {
            _application = application;
        }

        /// <summary>
        /// Every folder of every store, stores in <see cref="ExchangeStoreTypeComparer"/> order; read once and
        /// kept until <see cref="Refresh"/>.
        /// </summary>
        public IList<FolderInfo> FolderList
        {
            get { return _folderList ?? Refresh(); }
        }

        /// <summary>
        /// Reads the folders of all stores again.
        /// </summary>
        public IList<FolderInfo> Refresh()
        {
            var folders = new List<FolderInfo>();
            foreach (Store store in _application.Session.Stores.Cast<Store>().OrderBy(s => s.ExchangeStoreType, new ExchangeStoreTypeComparer()))
                AddFolders(store.GetRootFolder(), null, new StoreInfo(store), folders);
            return _folderList = folders.ToArray();
        }

        private static void AddFolders(MAPIFolder parentFolder, FolderInfo parent, StoreInfo store, List<FolderInfo> folders)
        {
            foreach (Folder folder in ((Folder)parentFolder).Folders)
            {
                var folderInfo = new FolderInfo(folder, parent, store);
                folders.Add(folderInfo);
                AddFolders(folder, folderInfo, store, folders);
            }
        }

        public string[] GetBlacklistedFolderIds()
        {
            return _application.Session.Stores.Cast<Store>()
                .SelectMany(s => BlacklistedDefaultFolders.Select(f => s.GetDefaultFolder(f).EntryID))
                .ToArray();
        }

        public MAPIFolder GetFolder(string folderId)
        {
            return _application.Session.GetFolderFromID(folderId);
        }
    }
}
