using System;
using System.Runtime.InteropServices;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    /// <summary>
    /// The explorer context an event is handled in: the explorer, its window, the folder it shows (its
    /// current folder, or the folder it is switching to) with the folder's data, and the explorer's
    /// service forms. The explorer counterpart of SelveRenInspectorArguments.
    /// </summary>
    internal class SelveRenExplorerArguments : IDisposable
    {
        internal OBDELIXForm ReadingPaneServiceForm = null;
        internal OBDELIXForm FolderViewServiceForm = null;

        private SelveRenFormsManager formsManager = null;
        private object explorerObj = null;
        private IntPtr explorerWindowHandle = IntPtr.Zero;
        private object folderObj = null;
        private string folderEntryID = string.Empty;
        private string fullFolderName = string.Empty;
        private int folderDefaultItemType = 0;
        private string webViewURL = string.Empty;
        private bool webViewOn = false;
        private string messageClass = string.Empty;
        private SelveRenExplorerItemTypes explorerItemType = SelveRenExplorerItemTypes.olUnknownItem;
        private SelveRenReadingPaneLayout readingPaneLayout = SelveRenReadingPaneLayout.Off;
        private SelveRenCodeContext codeContext;

        public SelveRenExplorerArguments(SelveRenFormsManager FormsManager, object ExplorerObj, SelveRenCodeContext CodeContext)
            : this(FormsManager, ExplorerObj, null, CodeContext)
        {
        }

        private SelveRenExplorerArguments(SelveRenFormsManager FormsManager, object ExplorerObj, object FolderObj, SelveRenCodeContext CodeContext)
        {
            Log.AddMessage("SelveRenExplorerArguments: " + CodeContext.ToString() + ", FolderObjIsNull=" + (FolderObj == null).ToString());
            this.formsManager = FormsManager;
            this.codeContext = CodeContext;
            this.readingPaneLayout = FormsManager.ReadingPaneLayout;
            this.explorerObj = OutlookUtils.NewRefObj(ExplorerObj);
            try
            {
                this.explorerWindowHandle = WindowsAPI.GetExplorerWindowHandle(this.explorerObj);
            }
            catch (Exception exp)
            {
                Log.AddWarning("GetExplorerWindowHandle: " + exp.Message);
            }

            if (FolderObj != null)
                this.folderObj = OutlookUtils.NewRefObj(FolderObj);
            else if (CodeContext != SelveRenCodeContext.ExplorerClose)
                this.folderObj = OutlookUtils.GetCurrentFolder(this.explorerObj);

            if (this.folderObj != null)
            {
                OutlookUtils.GetFolderInfo(ref this.folderObj, ref this.fullFolderName, ref this.folderDefaultItemType, ref this.webViewURL, ref this.webViewOn, ref this.folderEntryID);
                this.messageClass = OutlookUtils.GetFolderMessageClass(this.folderObj);
                try
                {
                    this.explorerItemType = Globals.ConvertItemTypeToOlExplorerItemType(this.folderDefaultItemType);
                }
                catch (Exception exp)
                {
                    Log.AddWarning("SelveRenExplorerArguments: " + exp.Message);
                }
            }
            InitializeServiceForms(FormsManager);
        }

        /// <summary>Arguments for the explorer showing FolderObj (BeforeFolderSwitch, web view processing).</summary>
        internal static SelveRenExplorerArguments NewWithFolder(SelveRenFormsManager FormsManager, object ExplorerObj, object FolderObj, SelveRenCodeContext CodeContext)
        {
            return new SelveRenExplorerArguments(FormsManager, ExplorerObj, FolderObj, CodeContext);
        }

        private void InitializeServiceForms(SelveRenFormsManager FormsManager)
        {
            if (FormsManager.explorersEvents == null || FormsManager.explorersEvents.ExplorerList == null)
                return;
            foreach (object item in FormsManager.explorersEvents.ExplorerList)
            {
                OlExplorerEvents_BaseLogic explorer = item as OlExplorerEvents_BaseLogic;
                if (explorer != null && explorer.ExplorerWindowHandle == this.explorerWindowHandle)
                {
                    this.ReadingPaneServiceForm = explorer.ReadingPaneServiceForm;
                    this.FolderViewServiceForm = explorer.FolderViewServiceForm;
                    return;
                }
            }
        }

        public void Dispose()
        {
            Globals.ReleaseComObject(this.explorerObj);
            this.explorerObj = null;
            Globals.ReleaseComObject(this.folderObj);
            this.folderObj = null;
            this.ReadingPaneServiceForm = null;
            this.FolderViewServiceForm = null;
            this.formsManager = null;
        }

        public SelveRenCodeContext CodeContext
        {
            get { return this.codeContext; }
        }
        public object ExplorerObj
        {
            get { return this.explorerObj; }
        }
        public IntPtr ExplorerWindowHandle
        {
            get { return this.explorerWindowHandle; }
        }
        public object FolderObj
        {
            get { return this.folderObj; }
        }
        public string FolderEntryID
        {
            get { return this.folderEntryID; }
        }
        public string FullFolderName
        {
            get { return this.fullFolderName; }
        }
        public int FolderDefaultItemType
        {
            get { return this.folderDefaultItemType; }
        }
        public string MessageClass
        {
            get { return this.messageClass; }
        }
        public SelveRenExplorerItemTypes ExplorerItemType
        {
            get { return this.explorerItemType; }
        }
        public SelveRenReadingPaneLayout ReadingPaneLayout
        {
            get { return this.readingPaneLayout; }
            set { this.readingPaneLayout = value; }
        }

        /// <summary>True when the folder's web view already shows the manager's own HTML page.</summary>
        public bool ObdelixWebViewURLForFolder
        {
            get
            {
                return this.webViewOn && this.formsManager != null && Globals.CompareOBDELIXStrings(this.webViewURL, this.formsManager.HTMLFullFileName);
            }
        }
    }
}
