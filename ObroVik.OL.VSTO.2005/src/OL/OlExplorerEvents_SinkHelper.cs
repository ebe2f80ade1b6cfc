/*
 * Connects a sink object to one Outlook explorer's COM connection point and forwards the
 * explorer's events to the SelveRenFormsManager reached through owner.Owner.
 * OlExplorerEvents_BaseLogic holds the connection state, the explorer reference and two service
 * forms created at construction. It also handles close and teardown. The derived
 * OlExplorerEvents_SinkHelper supplies the event interface id and implements each event. Each
 * implemented event is logged, run under the object returned by Mutexes.GetOutlookEventInstance,
 * handed to the forms manager, and has its exceptions reported to ExceptionManager rather than
 * thrown back to the caller. Teardown order matters: the owner is notified first, then the
 * connection is removed, then the object is disposed.
 */
namespace ObroVik.OL {
    using System;
    using ObroVik.Extensions;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Internal type - not for use in your code
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public abstract class OlExplorerEvents_BaseLogic : IDisposable {
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint;
        /// <summary>
        /// Advise cookie. A nonzero value means this sink is connected, and ConnectTo refuses to
        /// run again while it is set.
        /// </summary>
        private int m_Cookie;
        protected OlExplorersEvents_SinkHelper owner;
        private object _explorer;
        /// <summary>
        /// Each subclass returns the interface id of the event interface it sinks, and ConnectTo
        /// parses it into a Guid.
        /// </summary>
        protected abstract string GetGUID();
        private bool disposed = false;
        /// <summary>
        /// Filled from the explorer in ConnectTo and left zero if that lookup throws.
        /// OlExplorersEvents_SinkHelper.ExistsInListAtObj matches explorers by this handle.
        /// </summary>
        private IntPtr explorerWindowHandle = IntPtr.Zero;
        private IntPtr readingPaneHandle = IntPtr.Zero;
        internal OBDELIXForm ReadingPaneServiceForm = null;
        internal OBDELIXForm FolderViewServiceForm = null;

        /// <summary>
        /// FormsManager reads owner.Owner, so owner is assigned before both service forms are
        /// created against it.
        /// </summary>
        public OlExplorerEvents_BaseLogic(OlExplorersEvents_SinkHelper owner) {
            using (new LogIndent("OlExplorerEvents_BaseLogic")) {
                this.m_oConnectionPoint = null;
                this.m_Cookie = 0;
                this.owner = owner;
                Log.AddMessage("Create ReadingPaneServiceForm");
                ReadingPaneServiceForm = SelveRenForm.CreateInstanceForClientLayout(FormsManager, "ReadingPaneServiceForm");
                Log.AddMessage("Create FolderViewServiceForm");
                FolderViewServiceForm = SelveRenForm.CreateInstanceForClientLayout(FormsManager, "FolderViewServiceForm");
            }
        }

        /// <summary>
        /// Internal type - not for use in your code
        /// </summary>
        public void Dispose() {
            Log.AddMessage("OlExplorerEvents_BaseLogic.Dispose");
            // The flag makes the body run once, because both the finalizer of the derived class
            // and DoExplorerClose call Dispose.
            if (this.disposed)
                return;
            else
                this.disposed = true;

            // Dispose only releases the connection point and does not call Unadvise.
            // RemoveConnection does that, which is why DoExplorerClose calls it before Dispose.
            if (this.m_oConnectionPoint != null) {
                Globals.ReleaseComObject(this.m_oConnectionPoint);
                this.m_oConnectionPoint = null;
            }
            if(this._explorer != null) {
                Globals.ReleaseComObject(this._explorer);
                this._explorer = null;
            }
            if (this.ReadingPaneServiceForm != null) {
                if (this.ReadingPaneServiceForm.Visible) {
                    // The handle is read before HideByManager so the close message can still name
                    // the form's window.
                    IntPtr wh = this.ReadingPaneServiceForm.AppWindow.Handle;
                    this.ReadingPaneServiceForm.HideByManager();
                    DoCloseReadingPaneServiceForm(wh);
                }
                this.ReadingPaneServiceForm.Dispose();
                this.ReadingPaneServiceForm = null;
            }
            if (this.FolderViewServiceForm != null) {
                if (this.FolderViewServiceForm.Visible) {
                    IntPtr wh = this.FolderViewServiceForm.AppWindow.Handle;
                    this.FolderViewServiceForm.HideByManager();
                    DoCloseFolderViewServiceForm(wh);
                }
                this.FolderViewServiceForm.Dispose();
                this.FolderViewServiceForm = null;
            }
            // owner is cleared last because the close helpers above reach FormsManager through it.
            // Once it is null they only log a warning.
            this.owner = null;
        }

        internal void DoCloseReadingPaneServiceForm(IntPtr WindowHandle) {
            if (FormsManager != null) {
                // Passes the desktop window, the manager's receiver handle, a caption and the
                // close message id. The explorer handle and the form's window handle travel as the
                // message parameters.
                Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), FormsManager.ReceiverWindowHandle,
                    "SelveRenReceiverWindowCaption", string.Empty, (int)WatchEngineMessages.msgCloseReadingPaneServiceForm, 
                    ExplorerWindowHandle, WindowHandle, false);
            }
            else {
                Log.AddWarning("DoCloseReadingPaneServiceForm: FormsManager == null");
            }
        }

        internal void DoCloseFolderViewServiceForm(IntPtr WindowHandle) {
            if (FormsManager != null) {
                Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), FormsManager.ReceiverWindowHandle,
                    "SelveRenReceiverWindowCaption", string.Empty, (int)WatchEngineMessages.msgCloseSuperGridServiceForm,
                    ExplorerWindowHandle, WindowHandle, false);
            }
            else {
                Log.AddWarning("DoCloseFolderViewServiceForm: FormsManager == null");
            }
        }

        internal OlExplorersEvents_SinkHelper Owner {
            get {
                return this.owner;
            }
        }

        internal SelveRenFormsManager FormsManager {
            get {
                // Returns null once Dispose has cleared owner, so callers must check for null.
                if (this.Owner == null)
                    return null;
                return this.owner.Owner;
            }
        }

        internal IntPtr ExplorerWindowHandle {
            get {
                return this.explorerWindowHandle;
            }
        }

        internal IntPtr ReadingPaneHandle {
            get {
                return this.readingPaneHandle;
            }
        }

        internal object _Explorer {
            get {
                return this._explorer;
            }
        }

        internal bool ConnectTo(object explorer) {
            Log.AddMessage("OlExplorerEvents_BaseLogic.ConnectTo");
            // A second call while connected returns false and leaves the existing connection
            // alone.
            if (this.m_Cookie != 0) {
                Log.AddWarning("m_Cookie != 0");
                return false;
            }
            try {
                if (explorer != null) {
                    // Stored before any step that can throw, so Dispose still releases it if the
                    // connection attempt fails.
                    this._explorer = explorer;
                    try {
                        // A failed handle lookup is logged and skipped. The connection is still
                        // attempted with the handle left zero.
                        explorerWindowHandle = WindowsAPI.GetExplorerWindowHandle(explorer);
                    } catch (Exception exceptionObj) {
                        Log.AddWarning("GetExplorerWindowHandle: " + exceptionObj.Message);
                    }

                    Guid sinkGuid = new System.Guid(GetGUID());
                    // An explorer that does not support IConnectionPointContainer makes this cast
                    // throw, and the catch below returns false.
                    IConnectionPointContainer cpc = (IConnectionPointContainer)this._explorer;
                    cpc.FindConnectionPoint(ref sinkGuid, out this.m_oConnectionPoint);
                    if (this.m_oConnectionPoint != null) {
                        // Registers this object as the sink. The returned cookie is what Unadvise
                        // needs in RemoveConnection.
                        this.m_oConnectionPoint.Advise(this, out this.m_Cookie);
                    }
                    cpc = null;
                }
            } catch (Exception exceptionObj) {
                Log.AddWarning(exceptionObj.Message);
                return false;
            }
            // Success rests only on a positive cookie, so a missing connection point returns false
            // while _explorer stays held.
            return (this.m_Cookie > 0);
        }

        internal void RemoveConnection() {
            Log.AddMessage("OlExplorerEvents_BaseLogic.RemoveConnection");
            try {
                // Nothing is released unless a connection exists, so an explorer kept after a
                // failed ConnectTo is left for Dispose.
                if (this.m_Cookie != 0 && this.m_oConnectionPoint != null) {
                    try {
                        // A failed Unadvise is reported but does not stop the releases below.
                        this.m_oConnectionPoint.Unadvise(this.m_Cookie);
                    } catch (Exception exceptionObj) {
                        ExceptionManager.ProcessError(exceptionObj, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                    }
                    if (this.m_oConnectionPoint != null) {
                        Globals.ReleaseComObject(this.m_oConnectionPoint);
                        this.m_oConnectionPoint = null;
                        this.m_Cookie = 0;
                    }
                    if (this._explorer != null) {
                        Globals.ReleaseComObject(this._explorer);
                        this._explorer = null;
                    }
                }
            } catch (Exception exceptionObj) {
                ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
        }

        internal void DoExplorerClose() {
            Log.AddMessage("OlExplorerEvents_BaseLogic.DoExplorerClose");
            try {
                // Once the owner has unregistered this object, a repeated close does nothing. The
                // owner is told first because its DoExplorerClose reads _Explorer, which
                // RemoveConnection then releases.
                if (this.owner.ExistsInList(this)) {
                    this.owner.DoExplorerClose(this);
                    this.RemoveConnection();
                    this.Dispose();
                }
            } catch (Exception exceptionObj) {
                ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
        }

        internal void DoExplorerActivate() {
            Log.AddMessage("OlExplorerEvents_BaseLogic.DoExplorerActivate");
            try {
                // Skips forwarding after Dispose has cleared owner or when the owner has no forms
                // manager.
                if (this.owner != null && this.owner.Owner != null) {
                    this.FormsManager.DoExplorerActivate(this);
                }
            } catch (Exception exceptionObj) {
                ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
        }
    }

    /// <summary>
    /// Internal type - not for use in your code
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class OlExplorerEvents_SinkHelper : OlExplorerEvents_BaseLogic, IExplorerEvents {
        public OlExplorerEvents_SinkHelper(OlExplorersEvents_SinkHelper owner) : base(owner) {
        }

        /// <summary>
        /// Runs Dispose at finalization. The disposed flag makes this harmless after an explicit
        /// Dispose.
        /// </summary>
        ~OlExplorerEvents_SinkHelper() {
            this.Dispose();
        }

        protected override string GetGUID() {
            // Interface id passed to FindConnectionPoint in ConnectTo for the event interface this
            // class implements.
            return "0006304F-0000-0000-C000-000000000046";
        }

        void IExplorerEvents.Activate() {
            using (LogEvent objLogEvent = new LogEvent("IExplorerEvents.Activate"))
            {
                try {
                    // The object from GetOutlookEventInstance, keyed by the event name, is
                    // disposed when the using block ends, after the handler has run.
                    using (Mutexes.GetOutlookEventInstance("IExplorerEvents.Activate")) {
                        this.DoExplorerActivate();
                    }
                } catch (Exception exceptionObj) {
                    ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        void IExplorerEvents.FolderSwitch() {
            using (LogEvent objLogEvent = new LogEvent("IExplorerEvents.FolderSwitch"))
            {
                try {
                    using (Mutexes.GetOutlookEventInstance("IExplorerEvents.FolderSwitch")) {
                        // Builds the arguments from the forms manager, the held explorer and the
                        // folder-event context. They are disposed as soon as the manager returns.
                        using (SelveRenExplorerArguments args = new SelveRenExplorerArguments(owner.Owner, _Explorer, SelveRenCodeContext.FolderEvent)) {
                            this.FormsManager.DoExplorerFolderSwitch(args);
                        }
                    }
                } catch (Exception exceptionObj) {
                    ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        void IExplorerEvents.BeforeFolderSwitch(object newFolder, ref bool cancel) {
            using (LogEvent objLogEvent = new LogEvent("IExplorerEvents.BeforeFolderSwitch"))
            {
                try {
                    using (Mutexes.GetOutlookEventInstance("IExplorerEvents.BeforeFolderSwitch")) {
                        // objArgs describes the explorer as it is now, and args also carries
                        // newFolder. Both are disposed in the finally block even if the manager
                        // throws.
                        SelveRenExplorerArguments objArgs = new SelveRenExplorerArguments(owner.Owner, _Explorer, SelveRenCodeContext.FolderEvent);

                        SelveRenExplorerArguments args = SelveRenExplorerArguments.NewWithFolder(owner.Owner, _Explorer, newFolder, SelveRenCodeContext.FolderEvent);
                        try {
                            this.FormsManager.DoExplorerBeforeFolderSwitch(objArgs, args);
                        }
                        finally {
                            objArgs.Dispose();
                            objArgs = null;
                            args.Dispose();
                            args = null;
                        }
                        // Reached only when the manager call returned normally. A throw skips
                        // straight to the catch below.
                        Globals.ReleaseComObject(newFolder);
                    }
                } catch (Exception exceptionObj) {
                    ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        void IExplorerEvents.ViewSwitch() {
            using (LogEvent objLogEvent = new LogEvent("IExplorerEvents.ViewSwitch"))
            {
                try {
                    using (Mutexes.GetOutlookEventInstance("IExplorerEvents.ViewSwitch")) {
                        // The only handler here that passes the ViewSwich context.
                        using (SelveRenExplorerArguments args = new SelveRenExplorerArguments (this.owner.Owner, this._Explorer, SelveRenCodeContext.ViewSwich)) {
                            this.FormsManager.DoExplorerViewSwitch(args);
                        }
                    }
                } catch (Exception exceptionObj) {
                    ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        void IExplorerEvents.BeforeViewSwitch(object newView, ref bool cancel) {
            using (LogEvent objLogEvent = new LogEvent("IExplorerEvents.BeforeViewSwitch"))
            {
                try {
                    using (Mutexes.GetOutlookEventInstance("IExplorerEvents.BeforeViewSwitch")) {
                        // newView is not passed on. The manager gets only the explorer, with the
                        // folder-event context.
                        using (SelveRenExplorerArguments args = new SelveRenExplorerArguments (owner.Owner, this._Explorer, SelveRenCodeContext.FolderEvent)) {
                            this.FormsManager.DoExplorerBeforeViewSwitch(args);
                        }
                    }
                } catch (Exception exceptionObj) {
                    ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        void IExplorerEvents.Deactivate() {
            // Deactivate is only logged and is not forwarded.
            using (LogEvent objLogEvent = new LogEvent("IExplorerEvents.Deactivate"))
            {
            }
        }

        void IExplorerEvents.SelectionChange() {
            using (LogEvent objLogEvent = new LogEvent("IExplorerEvents.SelectionChange"))
            {
                try {
                    using (Mutexes.GetOutlookEventInstance("IExplorerEvents.SelectionChange")) {
                        using (SelveRenExplorerArguments args = new SelveRenExplorerArguments (owner.Owner, this._Explorer, SelveRenCodeContext.FolderEvent)) {
                            this.FormsManager.DoExplorerSelectionChange(args);
                        }
                    }
                } catch (Exception exceptionObj) {
                    ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        void IExplorerEvents.Close() {
            using (LogEvent objLogEvent = new LogEvent("IExplorerEvents.Close"))
            {
                try {
                    using (Mutexes.GetOutlookEventInstance("IExplorerEvents.Close")) {
                        // Runs the close sequence under the event's instance. DoExplorerClose
                        // itself catches and reports its own errors.
                        this.DoExplorerClose();
                    }
                } catch (Exception exceptionObj) {
                    ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                }
            }
        }
    }
}
