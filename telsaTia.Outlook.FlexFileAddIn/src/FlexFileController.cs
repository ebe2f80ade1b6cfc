using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Microsoft.Office.Interop.Outlook;

namespace telsaTia.Outlook.FlexFileAddIn
{
    /// <summary>
    /// Drives the FlexFile screen: each change of the filter restarts the folder search for the selected items
    /// and binds its result to the list; the list's move and open requests act on the chosen folder.
    /// </summary>
    public class FlexFileController
    {
        private readonly Application _application;
        private readonly MapiFolderManager _mapiFolderManager;
        private readonly IFilterableFolderList _folderList;
        private readonly List<ItemEvents_10_Event> _selectedItems;
        private readonly SynchronizationContext _synchronizationContext;
        private FolderPopulationBackgroundWorker _worker;

        /// <summary>
        /// Must be created on the UI thread, whose <see cref="SynchronizationContext"/> the search reports to.
        /// </summary>
        public FlexFileController(Application application, MapiFolderManager mapiFolderManager, IFilterableFolderList folderList, List<ItemEvents_10_Event> selectedItems)
        {
            _application = application;
            _mapiFolderManager = mapiFolderManager;
            _folderList = folderList;
            _selectedItems = selectedItems;
            _synchronizationContext = SynchronizationContext.Current;
            _mapiFolderManager.Refresh();

            _folderList.FilterTextChanged += (s, e) => RestartSearch();
            _folderList.MoveSelectedItems += OnMoveSelectedItems;
            _folderList.OpenFolder += OnOpenFolder;
        }

        public void RestartSearch()
        {
            if (_worker != null)
                _worker.CancelAsync();

            _worker = new FolderPopulationBackgroundWorker();
            _worker.RunWorkerCompleted += OnSearchCompleted;
            _folderList.SetStatusText("Searching folders...");
            _worker.RunWorkerAsync(new FolderPopulationBackgroundWorker.FolderPopulationArgs(
                _application, _mapiFolderManager, _synchronizationContext, _folderList.FilterText, _selectedItems));
        }

        private void OnSearchCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A search replaced by a newer one is dropped.
            if (sender != _worker)
                return;

            if (e.Error != null)
            {
                _folderList.SetStatusText("Search failed: {0}", e.Error.Message);
                return;
            }

            var folders = (SynchronizedBindingList<CandidateFolderInfo>)e.Result;
            _folderList.DataSource = folders;
            _folderList.SetStatusText("{0} folders", folders.Count);
        }

        private void OnMoveSelectedItems(object sender, EventArgs<CandidateFolderInfo> e)
        {
            MAPIFolder folder = _mapiFolderManager.GetFolder(e.Value.FolderId);
            foreach (dynamic item in _selectedItems)
                item.Move(folder);

            _folderList.SetStatusText("Moved {0} items to {1}", _selectedItems.Count, e.Value.FullName);
            Close();
        }

        private void OnOpenFolder(object sender, EventArgs<CandidateFolderInfo> e)
        {
            _application.ActiveExplorer().CurrentFolder = _mapiFolderManager.GetFolder(e.Value.FolderId);
            _folderList.SetStatusText("Opened {0}", e.Value.FullName);
            Close();
        }

        private void Close()
        {
            if (_folderList.ContainingForm != null)
                _folderList.ContainingForm.Close();
        }
    }
}
