/*
 * Builds a list of candidate destination folders for the selected Outlook items on a background
 * worker thread. First it looks at up to ten selected items and takes the folders of their
 * conversation members and the folders whose names contain a sender or recipient email domain.
 * When a filter is given it then adds every folder whose name contains that text. The folder shown
 * in the active explorer and the blacklisted folders are removed at the end. All helpers share the
 * arguments stored at the start of a run, and the filled TargetList becomes the worker's result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace telsaTia.Outlook.FlexFileAddIn
{
    public class FolderPopulationBackgroundWorker : System.ComponentModel.BackgroundWorker
    {
        /// <summary>
        /// These priority values are stored on each candidate as the match kind: 100 for a name
        /// match, 200 for a conversation match and 300 for a domain match.
        /// </summary>
        private const int DisplayPriorityConversation = 200;
        private const int DisplayPriorityName = 100;
        private const int DisplayPriorityDomain = 300;

        /// <summary>
        /// Set from the RunWorkerAsync argument at the start of each run; every helper, including
        /// the public FilterList, reads it, so it must be set before any of them is called.
        /// </summary>
        private FolderPopulationArgs _currentArgs;

        public FolderPopulationBackgroundWorker()
        {
            DoWork += DoWorkInternal;
            // Only cancellation is enabled; CheckShouldCancel polls it between steps.
            WorkerSupportsCancellation = true;
        }

        private void DoWorkInternal(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            Debug.WriteLine("FolderPopulationBackgroundWorker.DoWorkInternal");

            _currentArgs = (FolderPopulationArgs)e.Argument;

            if (_currentArgs == null)
                throw new System.InvalidOperationException("Must set Args first!");

            FilterList();

            // The result is this list even when the run was cancelled partway, because FilterList
            // swallows the cancellation exception.
            e.Result = _currentArgs.TargetList;
        }

        public void FilterList()
        {
            try
            {   
                // Selection-based candidates are gathered first, so for equal entries their
                // description and priority win over a later name match.
                string filter = _currentArgs.Filter;
                FillCandidateFolders();

                // A blank or null filter adds nothing further, since GetDefaultList is empty.
                if (string.IsNullOrWhiteSpace(filter))
                {
                    foreach (CandidateFolderInfo f in GetDefaultList())
                        AddFolder(f);
                }
                else
                {
                    // Current-culture, case-insensitive substring test, so the filter "acc"
                    // matches a folder named "Accounts".
                    CandidateFolderInfo[] fullMatches =
                        _currentArgs.MapiFolderManager.FolderList.Where(l => l.Name.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >=
                                                                           0)
                            .Select(l => new CandidateFolderInfo(l, DisplayPriorityName, Properties.Resources.MatchByNameDescription))
                            .ToArray();

                    foreach (CandidateFolderInfo f in fullMatches)
                    {
                        AddFolder(f);
                    }
                }

                // Runs again because name matches can bring back the active or blacklisted folders
                // that FillCandidateFolders already removed.
                RemoveUnnessesaryFolders();
            }
            catch (InvalidOperationException)
            {
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void AddFolder(CandidateFolderInfo entry)
        {
            // Equality of CandidateFolderInfo decides duplicates, and when two entries compare
            // equal the one added first stays.
            if (_currentArgs.TargetList.Contains(entry))
                return;

            _currentArgs.TargetList.Add(entry);
        }

        protected virtual void FillCandidateFolders()
        {
            List<ItemEvents_10_Event> selectedItems = _currentArgs.SelectedItems;
            if (selectedItems.Count == 0) return;

            try
            {
                // Only the first ten selected items are examined, which bounds the number of COM
                // calls for large selections.
                DetectAllCandidateFolders(selectedItems.Take(10).ToArray());
            }
            catch (COMException e)
            {
                // On this error the entries detected before the failure are kept and the filtering
                // continues; any other COM error propagates out of the worker.
                if (e.ErrorCode != -2147467259) //Unspecified error with open windows
                    throw;
            }

            RemoveUnnessesaryFolders();
        }

        private void RemoveUnnessesaryFolders()
        {
            // The folder being viewed is excluded because it is the place the items already sit.
            string activeFolder = _currentArgs.Application.ActiveExplorer().CurrentFolder.EntryID;
            TryRemoveFolder(activeFolder);

            string[] blacklist = _currentArgs.MapiFolderManager.GetBlacklistedFolderIds();

            foreach (string folderId in blacklist)
                TryRemoveFolder(folderId);
        }

        private void TryRemoveFolder(string targetFolderId)
        {
            // Removes at most one entry for the given id.
            CandidateFolderInfo match = _currentArgs.TargetList.FirstOrDefault(f => targetFolderId.Equals(f.FolderId));
            if (match != null)
                _currentArgs.TargetList.Remove(match);
        }

        private IEnumerable<CandidateFolderInfo> GetDefaultList()
        {
            return new CandidateFolderInfo[0];
        }

        private void DetectAllCandidateFolders(ItemEvents_10_Event[] selection)
        {
            CheckShouldCancel();
            DetectCandidateFoldersByConversation(selection);
            CheckShouldCancel();
            // Conversation matches come before domain matches, so a folder found both ways keeps
            // the conversation colors and description when the entries compare equal.
            DetectCandidateFoldersByDomain(selection);
        }

        private void DetectCandidateFoldersByDomain(IEnumerable<ItemEvents_10_Event> selection)
        {
            foreach (ItemEvents_10_Event sel in selection)
            {
                CheckShouldCancel();

                // Stays null for item types other than mail, meeting and appointment, and those
                // items are skipped.
                IEnumerable<string> companyNames = null;
                var mailItem = sel as MailItem;
                if (mailItem != null)
                    companyNames = GetCompanyNames(mailItem.Recipients).Union(new[] { ExtractCompanyName(mailItem.SenderEmailAddress) });

                var meetingItem = sel as MeetingItem;
                if (meetingItem != null)
                    companyNames = GetCompanyNames(meetingItem.Recipients).Union(new[] { ExtractCompanyName(meetingItem.SenderEmailAddress) });

                var appointmentItem = sel as AppointmentItem;
                if (appointmentItem != null)
                    companyNames = GetCompanyNames(appointmentItem.Recipients).Union(new[] { ExtractCompanyName(appointmentItem.Organizer) });

                if (companyNames == null)
                    continue;

                // Union removes repeated names, so a domain shared by several recipients is
                // searched once per item.
                foreach (string companyName in companyNames)
                {
                    if (companyName == null)
                        continue;

                    CheckShouldCancel();
                    CandidateFolderInfo[] nameMatches =
                        _currentArgs.MapiFolderManager.FolderList
                            .Where(f => f.Name.ToLowerInvariant().Contains(companyName))
                            .Select(f => new CandidateFolderInfo(f, DisplayPriorityDomain, Properties.Resources.MatchByDomainDescription, Color.Gray, Color.White))
                            .ToArray();

                    foreach (CandidateFolderInfo f in nameMatches)
                    {
                        AddFolder(f);
                    }
                }
            }
        }

        protected virtual IEnumerable<string> GetCompanyNames(Recipients recipients)
        {
            // The Select is lazy, so recipient addresses are only read when the caller enumerates
            // the result.
            IEnumerable<string> r = recipients.Cast<Recipient>().Select(recipient => ExtractCompanyName(recipient.Address));

            return r;
        }

        private static readonly Regex EmailCompanyNameRegex = new Regex(@"(?in)@(?<company>[^\.]+)");

        private string ExtractCompanyName(string address)
        {
            // Null becomes an empty string, which fails to match and yields null.
            Match m = EmailCompanyNameRegex.Match(address ?? "");
            return m.Success ? m.Groups["company"].Value.ToLowerInvariant() : null;
        }

        private void DetectCandidateFoldersByConversation(IEnumerable<ItemEvents_10_Event> selection)
        {
            foreach (ItemEvents_10_Event sel in selection)
            {
                CheckShouldCancel();
                var mailItem = sel as MailItem;
                if (mailItem == null)
                    continue;

                Conversation conversation = mailItem.GetConversation();
                SimpleItems rootItems = conversation.GetRootItems();
                // Only the root items and their direct children are visited, and deeper replies
                // are not walked.
                foreach (object ri in rootItems)
                {
                    var rootMailItem = ri as MailItem;
                    if (rootMailItem != null)
                        AddFolderToList(rootMailItem, DisplayPriorityConversation, Properties.Resources.MatchByConversationDescription, Color.Black, Color.Silver);
                    SimpleItems children = conversation.GetChildren(ri);
                    foreach (object c in children)
                    {
                        CheckShouldCancel();
                        var childrenMailItem = c as MailItem;
                        if (childrenMailItem != null)
                            AddFolderToList(childrenMailItem, DisplayPriorityConversation, Properties.Resources.MatchByConversationDescription, Color.Black, Color.Silver);
                    }
                }
            }
        }

        private void AddFolderToList(MailItem mailItem, int displayPriority, string candidateReasonDescription, Color foreColor, Color backColor)
        {
            // Returns null when the item's folder is not found in the manager's folder list; such
            // items add nothing.
            CandidateFolderInfo folderInfo = GetFolder(mailItem, displayPriority, candidateReasonDescription);
            if (folderInfo == null)
                return;
            folderInfo.ForeColor = foreColor;
            folderInfo.BackColor = backColor;
            AddFolder(folderInfo);
        }

        private CandidateFolderInfo GetFolder(MailItem mailItem, int displayPriority, string candidateReasonDescription)
        {
            dynamic parent = mailItem.Parent;
            Folder folder = null;
            // Walks up Parent links until a Folder is found or the chain ends, so an item whose
            // direct parent is not a folder still resolves.
            while (parent != null && folder == null)
            {
                folder = parent as Folder;
                parent = parent.Parent;
            }
            if (folder == null)
                return null;

            // Maps the Outlook folder to the manager's entry by EntryID.
            FolderInfo matchingFolder = _currentArgs.MapiFolderManager.FolderList.FirstOrDefault(f => f.FolderId == folder.EntryID);
            if (matchingFolder != null)
            {
                return new CandidateFolderInfo(matchingFolder, displayPriority, candidateReasonDescription);
            }
            return null;
        }

        private void CheckShouldCancel()
        {
            if (CancellationPending)
            {
                Debug.WriteLine("FolderPopulationBackgroundWorker.CancellationPending!");
                // Caught in FilterList, so the worker finishes normally with a partial list
                // instead of reporting cancellation.
                throw new OperationCanceledException();
            }
        }

        public class FolderPopulationArgs
        {
            public FolderPopulationArgs(Microsoft.Office.Interop.Outlook.Application application, MapiFolderManager mapiFolderManager, System.Threading.SynchronizationContext synchronizationContext, string filter, List<ItemEvents_10_Event> selectedItems)
            {
                // Filter and selectedItems are not checked here: filter may be blank, and
                // selectedItems is later read with Count.
                if (application == null) throw new ArgumentNullException("application");
                if (mapiFolderManager == null) throw new ArgumentNullException("mapiFolderManager");
                if (synchronizationContext == null) throw new ArgumentNullException("synchronizationContext");

                Filter = filter;
                SelectedItems = selectedItems;
                Application = application;
                MapiFolderManager = mapiFolderManager;
                // Each argument object gets its own new list tied to the given synchronization
                // context, so every run starts with an empty result.
                TargetList = new SynchronizedBindingList<CandidateFolderInfo>(synchronizationContext);
            }

            public string Filter { get; private set; }
            public List<ItemEvents_10_Event> SelectedItems { get; private set; }
            public Microsoft.Office.Interop.Outlook.Application Application { get; private set; }
            public MapiFolderManager MapiFolderManager { get; set; }
            public SynchronizedBindingList<CandidateFolderInfo> TargetList { get; set; }
        }
    }
}
