using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    // The manager's life cycle (add-in initialize / shutdown), form showing, service forms, task panes,
    // registry keys and default folders: the members the other partial files call.
    public sealed partial class SelveRenFormsManager : Component
    {
        #region Event backing fields (events in ObroVik.Outlook.Regions.cs)
        private ExplorerActivate_EventHandler _explorerActivate;
        private BeforeFolderSwitchEx_EventHandler _beforeFolderSwitchEx;
        private FolderSwitch_EventHandler _folderSwitch;
        private FolderSwitchEx_EventHandler _folderSwitchEx;
        private OnComponentInitialize_EventHandler _initialize;
        private NewInspector_EventHandler _newInspector;
        private BeforeFormInstanceCreate_EventHandler _beforeFormInstanceCreate;
        private NavigationPaneHide_EventHandler _navigationPaneHide;
        private NavigationPaneMinimize_EventHandler _navigationPaneMinimize;
        private NavigationPaneShow_EventHandler _navigationPaneShow;
        private ReadingPaneHide_EventHandler _readingPaneHide;
        private ReadingPaneShow_EventHandler _readingPaneShow;
        private ReadingPaneMove_EventHandler _readingPaneMove;
        private TodoBarHide_EventHandler _todoBarHide;
        private TodoBarMinimize_EventHandler _todoBarMinimize;
        private TodoBarShow_EventHandler _todoBarShow;
        private Error_EventHandler _error;
        #endregion

        internal enum ManagerCommand
        {
            msgRefreshFolder = 1,
            msgRefreshCTP = 2,
        }

        #region Versions
        /// <summary>The Outlook version read from Application.Version when the manager initializes.</summary>
        [Browsable(false)]
        public OBDELIXOutlookVersion OutlookVersion
        {
            get { return this.outlookVersion; }
        }

        /// <summary>Application.Version of the host, for instance "16.0.0.4266".</summary>
        [Browsable(false)]
        public string HostVersion
        {
            get { return this.hostVersion; }
        }
        #endregion

        internal bool WasAddinInitialize
        {
            get { return State.WasAddinInitialize; }
        }

        #region Add-in life cycle
        internal void DoAddinInitialize(object sender, EventArgs ea)
        {
            if (this.DesignMode || State.WasAddinInitialize)
                return;
            using (new LogEvent("DoAddinInitialize"))
            {
                State.isAddinInitialize = true;
                try
                {
                    if (this._initialize != null)
                    {
                        using (new OBDELIXEventRaising("OnInitialize", EventOptions.LockRegionState))
                        {
                            this._initialize();
                        }
                    }
                    this.SetOutlookVersion();
                    if (this.outlookVersion == OBDELIXOutlookVersion.vUnknown)
                    {
                        Log.AddWarning("DoAddinInitialize: unknown Outlook version " + this.hostVersion);
                        return;
                    }
                    this.CheckSocialConnectorAddinConnection();
                    try
                    {
                        // The window infrastructure: without it forms cannot be embedded, yet Outlook's events are still followed.
                        this.CreateReceiverWindow();
                        this._outlookHook = new SELVERENHook((int)this.outlookVersion);
                    }
                    catch (Exception ex)
                    {
                        ExceptionManager.ProcessError(ex, this, this.GetType().Name + ".CreateReceiverWindow");
                    }
                    this.StartWatchEngine();
                    this.RestoreWebViewFolderSettings();
                    this.ConnectOutlookEvents();
                    State.WasAddinInitialize = true;
                    this.RegisterExistingExplorers();
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                }
                finally
                {
                    State.isAddinInitialize = false;
                }
            }
        }

        internal void DoAddinBeginShutdown(object sender, EventArgs ea)
        {
            using (new LogEvent("DoAddinBeginShutdown"))
            {
                if (!State.WasShutdownInApplicationQuit)
                    this.DoShutdown();
            }
        }

        internal void DoAddinFinalize(object sender, EventArgs ea)
        {
            using (new LogEvent("DoAddinFinalize"))
            {
                // The Outlook objects are released when the manager is disposed (FinalizeClass).
                State.Restore();
            }
        }

        /// <summary>Removes the forms, restores the folders' web views and stops watching Outlook's windows.</summary>
        internal void DoShutdown()
        {
            if (State.isShutdown)
                return;
            using (new LogEvent("DoShutdown"))
            {
                State.isShutdown = true;
                try
                {
                    this.DeleteAllForms();
                    if (this.inspectorsEvents != null && this.explorersEvents != null)
                        this.HideAllServiceForm();
                    this.RestoreWebViewFolderSettings();
                    this.StopWatchEngine();
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        private void CreateReceiverWindow()
        {
            this._receiverWindow = new ADXXReceiverWindow("SelveRenReceiverWindowCaption");
            this._receiverWindow.AddReceiverCustomMessage(new AddSearchEngineMessage(this.ReceiverWindowHandle, this.AddExplorerWindowsForSearching));
            this._receiverWindow.AddReceiverCustomMessage(new DeleteEmulateWindowMessage(this.ReceiverWindowHandle, this.OnDeleteEmulateWindowEvent));
            this._receiverWindow.AddReceiverCustomMessage(new StartTransactionMessage(this.ReceiverWindowHandle, this));
            this._receiverWindow.AddReceiverCustomMessage(new EndTransactionMessage(this.ReceiverWindowHandle, this));
            this._receiverWindow.AddReceiverCustomMessage(new RegionCloseButtonClickMessage(this.ReceiverWindowHandle, this));
            this._receiverWindow.AddReceiverCustomMessage(new ManagerCommandMessage(this.ReceiverWindowHandle, this));
            this._receiverWindow.AddReceiverCustomMessage(new CTPVisibleChangedMessage(this.ReceiverWindowHandle, this));
            this.AddInformToShowDockLayoutMessageToReceiver();
            this.AddCloseServiceFormsMessagesToReceiver();
            this.AddGetActualInspectorsCountMessageToReceiver();
            this.AddUpdateLatestKnownActualInspectorsCountMessageToReceiver();
            this.AddFindOutsideInspectorMessageToReceiver();
            this.AddDestroyEmbededWindowMessageToReceiver();
            this.AddRemoveControlledResizeWindowMessageToReceiver();
        }

        /// <summary>Outlook raises no NewExplorer for the explorers open before the add-in loaded.</summary>
        private void RegisterExistingExplorers()
        {
            object explorers = OutlookUtils.GetExplorers(this.OutlookApplication);
            if (explorers == null || this.explorersEvents == null)
                return;
            int count = OutlookUtils.ExplorersCount(this.OutlookApplication);
            for (int i = 1; i <= count; i++)
            {
                object explorer = explorers.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, explorers, new object[] { i });
                if (explorer != null && !this.explorersEvents.ExistsInListAtObj(explorer))
                    this.explorersEvents.DoNewExplorer(this, explorer);
            }
        }

        private void StartWatchEngine()
        {
            this._watchEngine = new WatchEngine(this.ReceiverWindowHandle);
            this._watchEngine.Start();
        }

        private void StopWatchEngine()
        {
            if (this._watchEngine != null)
            {
                this._watchEngine.Dispose();
                this._watchEngine = null;
            }
        }

        private void ReleaseOwner()
        {
            this.owner = null;
            this.vstoAddin = null;
            this.vstoOutlookApplicationObject = null;
            this.VSTOInitialized = false;
        }
        #endregion

        #region Form showing
        internal bool ObdelixLockWindowUpdate(IntPtr HwndLock)
        {
            this.isLockUpdates = HwndLock != IntPtr.Zero;
            return (int)this.OutlookVersion < 14 ? WindowsAPI.APILockWindowUpdate(HwndLock) : true;
        }

        /// <summary>
        /// Shows the item's form in the explorer: an existing instance for this explorer (and folder, if
        /// cached per folder), or a new one if OBDELIXBeforeFormInstanceCreate does not cancel it. The
        /// form gets the explorer context; it is embedded when its Outlook window exists.
        /// </summary>
        internal void DoExplorerFormShow(SelveRenFormsCollectionItem Item, SelveRenExplorerArguments ExplorerArgs)
        {
            using (new LogIndent("DoExplorerFormShow " + Item.ExplorerLayout.ToString()))
            {
                SelveRenForm form = Item.FindExplorerForm(ExplorerArgs)
                    ?? this.CreateFormInstance(Item, new BeforeFormInstanceCreateEventArgs(Item, ExplorerArgs, this.CallingAssembly));
                if (form == null || form.IsHiddenByDeveloper)
                    return;
                AppWindowProperty property = new AppWindowProperty();
                Item.SetExplorerAppWindowProperty(ExplorerArgs, ref property);
                this.ShowForm(form, ExplorerArgs, property, Item.IsDockLayout);
            }
        }

        /// <summary>Inspector counterpart of DoExplorerFormShow; with OnlyExistingForm no instance is created.</summary>
        internal void DoInspectorFormShow(SelveRenFormsCollectionItem Item, SelveRenInspectorArguments InspectorArgs, bool OnlyExistingForm, SelveRenCauseInspectorFormShowing Cause)
        {
            using (new LogIndent("DoInspectorFormShow " + Cause.ToString()))
            {
                SelveRenForm form = Item.FindInspectorForm(InspectorArgs);
                if (form == null && !OnlyExistingForm)
                    form = this.CreateFormInstance(Item, new BeforeFormInstanceCreateEventArgs(Item, InspectorArgs));
                if (form == null || form.IsHiddenByDeveloper)
                    return;
                AppWindowProperty property = new AppWindowProperty();
                Item.SetInspectorAppWindowProperty(InspectorArgs, ref property);
                this.ShowForm(form, InspectorArgs, property, false);
            }
        }

        /// <summary>Raises OBDELIXBeforeFormInstanceCreate and, unless it is cancelled, creates the item's form.</summary>
        private SelveRenForm CreateFormInstance(SelveRenFormsCollectionItem Item, BeforeFormInstanceCreateEventArgs args)
        {
            using (args)
            {
                this.RaiseOBDELIXBeforeFormInstanceCreate(args);
                return Item.GetForm(args.Cancel, args.FormClassType);
            }
        }

        private void ShowForm(SelveRenForm form, object contextArgs, AppWindowProperty property, bool showWithoutWindow)
        {
            form.InitializeForm(contextArgs, property);
            if (form.Visible)
                return;
            if (property.WindowHandle == IntPtr.Zero && !showWithoutWindow)
            {
                Log.AddMessage("The Outlook window for the form is not found.");
                return;
            }
            form.SelveRenShow(property, true);
        }

        internal void TryShowInExplorer(SelveRenForm form, object ExplorerObj, IntPtr ExplorerWindowHandle)
        {
            using (SelveRenExplorerArguments args = new SelveRenExplorerArguments(this, ExplorerObj, SelveRenCodeContext.FolderEvent))
            {
                if (form.Item != null && form.Item.CorrespondExplorerContext(args))
                    this.DoExplorerFormShow(form.Item, args);
            }
        }

        internal void TryShowInInspector(SelveRenForm form, object InspectorObj, IntPtr InspectorWindowHandle, SelveRenCauseInspectorFormShowing Cause)
        {
            using (SelveRenInspectorArguments args = new SelveRenInspectorArguments(this, InspectorObj, null, InspectorWindowHandle, SelveRenCodeContext.InspectorActivate))
            {
                if (form.Item != null && form.Item.CorrespondInspectorContext(args))
                    this.DoInspectorFormShow(form.Item, args, true, Cause);
            }
        }

        /// <summary>Re-embeds the item's forms in every explorer, after a change of its layout.</summary>
        internal void ExplorerFormsHideShow(SelveRenFormsCollectionItem Item)
        {
            if (this.explorersEvents == null)
                return;
            foreach (OlExplorerEvents_BaseLogic explorer in this.explorersEvents.ExplorerList)
            {
                using (SelveRenExplorerArguments args = new SelveRenExplorerArguments(this, explorer._Explorer, SelveRenCodeContext.FolderEvent))
                {
                    Item.HideExplorerForms(args);
                    this.DoApplyItemToExplorer(Item, args);
                }
            }
        }

        private void CancelIsHiddenByDeveloperFlagForExplorerForms(SelveRenExplorerArguments ExplorerArgs)
        {
            foreach (SelveRenFormsCollectionItem item in this.Items)
                for (int i = 0; i < item.FormInstanceCount; i++)
                    if (item.FormInstances(i) != null && item.FormInstances(i).outlookWindowHandle == ExplorerArgs.ExplorerWindowHandle)
                        item.FormInstances(i).IsHiddenByDeveloper = false;
        }

        /// <summary>Whether the explorer can show a region of this layout: the reading pane must be on, dock regions need Outlook 2007+.</summary>
        internal bool IsContextSupport(SelveRenExplorerLayout ExplorerLayout, SelveRenExplorerArguments ExplorerArgs)
        {
            switch (ExplorerLayout)
            {
                case SelveRenExplorerLayout.ReadingPane:
                case SelveRenExplorerLayout.TopReadingPane:
                case SelveRenExplorerLayout.BottomReadingPane:
                case SelveRenExplorerLayout.LeftReadingPane:
                case SelveRenExplorerLayout.RightReadingPane:
                    return ExplorerArgs.ReadingPaneLayout != SelveRenReadingPaneLayout.Off;
                case SelveRenExplorerLayout.DockTop:
                case SelveRenExplorerLayout.DockBottom:
                case SelveRenExplorerLayout.DockLeft:
                case SelveRenExplorerLayout.DockRight:
                    return this.DockLayoutIsSupported;
                case SelveRenExplorerLayout.WebViewPane:
                    return ExplorerArgs.FolderEntryID != string.Empty;
                default:
                    return true;
            }
        }

        private bool HasWebViewPaneItemThatCorrespondExplorerContext(SelveRenExplorerArguments ExplorerArgs)
        {
            foreach (SelveRenFormsCollectionItem item in this.Items)
                if (item.IsWebViewPaneLayout && item.CorrespondExplorerContext(ExplorerArgs))
                    return true;
            return false;
        }

        /// <summary>The close button of a region was clicked (wParam is the form's handle).</summary>
        internal void DoRegionCloseButtonClick(IntPtr FormHandle)
        {
            foreach (SelveRenFormsCollectionItem item in this.Items)
            {
                for (int i = 0; i < item.FormInstanceCount; i++)
                {
                    SelveRenForm form = item.FormInstances(i);
                    if (form == null || (form.Handle != FormHandle && form.ObdelixHandle != FormHandle))
                        continue;
                    SelveRenForm.OBDELIXCloseButtonClickEventArgs args = new SelveRenForm.OBDELIXCloseButtonClickEventArgs();
                    form.OnOBDELIXCloseButtonClick(args);
                    if (args.CloseForm)
                    {
                        form.Hide();
                        if (args.DisableItem)
                            item.Enabled = false;
                    }
                    return;
                }
            }
        }

        internal void DoProcessInformAddinsToShowDockLayouts(ObdelixDockPosition DockPosition)
        {
            Log.AddMessage("DoProcessInformAddinsToShowDockLayouts " + DockPosition.ToString());
            this.ProcessDockLayoutForAllExplorers();
        }

        internal IntPtr DoManagerCommandReceive(IntPtr wParam, IntPtr lParam)
        {
            switch ((ManagerCommand)(int)wParam)
            {
                case ManagerCommand.msgRefreshFolder:
                    this.RefreshCurrentFolder(lParam, false, 0);
                    break;
                case ManagerCommand.msgRefreshCTP:
                    this.ProcessDockLayoutForAllExplorers();
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>Sends Command[0] to the receiver window and waits until it is processed.</summary>
        private static void SyncWindowCommand(IntPtr ReceiverHandle, IntPtr WindowHandle, int Flags, int[] Command)
        {
            SubclassMessages.msgObdelixManagerCommand.SendMessage(ReceiverHandle, (IntPtr)Command[0], WindowHandle);
        }

        internal ControlResizeWindowWatchObject AddWindowForResizeControlToWatchEngine(IntPtr HostHandle, IntPtr EmulateWindowHandle, IntPtr WindowHandle)
        {
            ControlResizeWindowWatchObject wo = new ControlResizeWindowWatchObject(HostHandle, EmulateWindowHandle, WindowHandle, this.ReceiverWindowHandle);
            if (this._watchEngine != null)
                this._watchEngine.Add(wo);
            return wo;
        }
        #endregion

        #region Service forms
        private bool ExistsServiceForm(IntPtr WindowHandle)
        {
            if (this.inspectorsEvents != null)
                foreach (OlInspectorEvents_BaseLogic inspector in this.inspectorsEvents.InspectorList)
                    if (IsServiceFormIn(inspector.InspectorRegionServiceForm, WindowHandle))
                        return true;
            if (this.explorersEvents != null)
                foreach (OlExplorerEvents_BaseLogic explorer in this.explorersEvents.ExplorerList)
                    if (IsServiceFormIn(explorer.ReadingPaneServiceForm, WindowHandle) || IsServiceFormIn(explorer.FolderViewServiceForm, WindowHandle))
                        return true;
            return false;
        }

        private static bool IsServiceFormIn(OBDELIXForm form, IntPtr WindowHandle)
        {
            return form != null && form.Visible && form.AppWindow.Handle == WindowHandle;
        }

        private void DoShowInspectorServiceForm(SelveRenFormsCollectionItem Item, SelveRenInspectorArguments InspectorArgs, IntPtr EmulateWindowHandle, IntPtr WindowHandle)
        {
            AppWindowProperty property = new AppWindowProperty();
            Item.SetInspectorAppWindowProperty(InspectorArgs, ref property);
            property.EmulateWindowHandle = EmulateWindowHandle;
            ShowServiceForm(InspectorArgs.InspectorRegionServiceForm, property, WindowHandle);
        }

        private void DoShowFolderViewServiceForm(SelveRenFormsCollectionItem Item, SelveRenExplorerArguments ExplorerArgs, IntPtr WindowHandle)
        {
            AppWindowProperty property = new AppWindowProperty();
            Item.SetExplorerAppWindowProperty(ExplorerArgs, ref property);
            ShowServiceForm(ExplorerArgs.FolderViewServiceForm, property, WindowHandle);
        }

        private void DoShowReadingPaneServiceForm(SelveRenFormsCollectionItem Item, SelveRenExplorerArguments ExplorerArgs, IntPtr WindowHandle)
        {
            AppWindowProperty property = new AppWindowProperty();
            Item.SetExplorerAppWindowProperty(ExplorerArgs, ref property);
            ShowServiceForm(ExplorerArgs.ReadingPaneServiceForm, property, WindowHandle);
        }

        /// <summary>Embeds a service form in the whole client area of WindowHandle.</summary>
        private static void ShowServiceForm(OBDELIXForm serviceForm, AppWindowProperty property, IntPtr WindowHandle)
        {
            if (serviceForm == null || serviceForm.Visible)
                return;
            property.WindowHandle = WindowHandle;
            property.Layout = (int)OBDELIXWindowLayout.Client;
            serviceForm.InitProperties(property);
            serviceForm.ShowInternal();
        }
        #endregion

        #region Custom task panes
        internal void ShowCTP(object ExplorerObj, SelveRenCTPParams CTPParams)
        {
            if (this.ctpFactory == null || this._outlookHook == null)
            {
                this.refreshCTP = true;
                return;
            }
            CTPParams.hostVersion = (int)this.OutlookVersion;
            CTPParams.visible = true;
            this.CallCTP(CTPParams, p => this._outlookHook.AddCTP(this.ctpFactory, ExplorerObj, p));
        }

        internal void UpdateCTP(object ExplorerObj, SelveRenCTPParams CTPParams)
        {
            if (this._outlookHook == null)
                return;
            CTPParams.hostVersion = (int)this.OutlookVersion;
            this.CallCTP(CTPParams, p => this._outlookHook.UpdateCTP(ExplorerObj, p));
        }

        internal void HideCTP(ObdelixDockPosition Position, object ExplorerObj)
        {
            if (this._outlookHook != null)
                this._outlookHook.DeleteCTP((int)Position, ExplorerObj);
        }

        /// <summary>Removes the explorer's task panes at the dock positions no visible form of this manager uses.</summary>
        private void HideAllCTP(SelveRenExplorerArguments ExplorerArgs)
        {
            foreach (ObdelixDockPosition position in Enum.GetValues(typeof(ObdelixDockPosition)))
            {
                bool used = false;
                foreach (SelveRenFormsCollectionItem item in this.Items)
                    for (int i = 0; i < item.FormInstanceCount && !used; i++)
                        used = item.IsDockLayout && item.FormInstances(i) != null && item.FormInstances(i).Visible
                            && item.FormInstances(i).outlookWindowHandle == ExplorerArgs.ExplorerWindowHandle
                            && ConvertSelveRenExplorerLayoutToObdelixDockPosition(item.ExplorerLayout) == position;
                if (!used)
                    this.HideCTP(position, ExplorerArgs.ExplorerObj);
            }
        }

        /// <summary>Passes the parameters to the hook in the packed layout it reads (ADXCTPParams).</summary>
        private void CallCTP(SelveRenCTPParams CTPParams, Func<IntPtr, int> call)
        {
            ADXCTPParams native = new ADXCTPParams();
            native.pType = CTPParams.pType;
            native.position = CTPParams.position;
            native.size = CTPParams.size;
            native.splitter = CTPParams.splitter;
            native.hostVersion = CTPParams.hostVersion;
            native.visible = CTPParams.visible;
            native.themeIndex = CTPParams.themeIndex;
            native.splitterSize = CTPParams.splitterSize;
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ADXCTPParams)));
            try
            {
                Marshal.StructureToPtr(native, p, false);
                call(p);
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }
        #endregion

        #region Registry
        /// <summary>The add-in's key under HKCU, named after the add-in assembly.</summary>
        internal string RegistryKey
        {
            get
            {
                string name = this.CallingAssembly != null ? this.CallingAssembly.GetName().Name : this.GetType().Name;
                return string.Format(Globals.obdelixVSTORegKey, name);
            }
        }

        /// <summary>The key shared by all add-ins that stores the region sizes.</summary>
        internal static RegistryKey ObdelixRegistryKey()
        {
            return Globals.GetRegistryKey(string.Format(Globals.obdelixVSTORegKey, Globals.SELVERENForm(true)));
        }

        /// <summary>The add-in's own key that stores the region states.</summary>
        internal RegistryKey ObdelixLocalRegistryKey()
        {
            return Globals.GetRegistryKey(this.RegistryKey + "\\" + Globals.SELVERENForm(false));
        }

        internal string HTMLFullFileName
        {
            get
            {
                if (this._HTMLFullFileName == string.Empty)
                    this._HTMLFullFileName = Globals.HTMLFullFileName(this.owner);
                return this._HTMLFullFileName;
            }
        }
        #endregion

        #region Default folders
        internal string OutboxFolderEntryID
        {
            get
            {
                if (this._outboxFolderEntryID == string.Empty && this.OutboxFolderObj != null)
                    this._outboxFolderEntryID = OutlookUtils.GetFolderEntryID(this.OutboxFolderObj);
                return this._outboxFolderEntryID;
            }
        }

        internal object FolderSyncIssuesObj
        {
            get
            {
                if (!this.wasGettingfolderSyncIssuesObj)
                {
                    this.wasGettingfolderSyncIssuesObj = true;
                    this._folderSyncIssuesObj = OutlookUtils.GetDefaultFolder(this.OutlookApplication, SelveRenDefaultFolders.olFolderSyncIssues);
                }
                return this._folderSyncIssuesObj;
            }
        }

        internal string FolderSyncIssuesEntryID
        {
            get
            {
                if (this._folderSyncIssuesEntryID == string.Empty && this.FolderSyncIssuesObj != null)
                    this._folderSyncIssuesEntryID = OutlookUtils.GetFolderEntryID(this.FolderSyncIssuesObj);
                return this._folderSyncIssuesEntryID;
            }
        }

        private void ReleaseDefaultFolders()
        {
            Globals.ReleaseComObject(this._outboxFolderObj);
            Globals.ReleaseComObject(this._folderSyncIssuesObj);
            this._outboxFolderObj = null;
            this._folderSyncIssuesObj = null;
            this.wasGettingfolderSyncIssuesObj = false;
            this._outboxFolderEntryID = string.Empty;
            this._folderSyncIssuesEntryID = string.Empty;
        }
        #endregion
    }
}
