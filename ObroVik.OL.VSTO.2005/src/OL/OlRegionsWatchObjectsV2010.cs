/*
 * Watches windows of the host application's explorer and inspector frames and turns changes in
 * their visibility into calls on the SelveRenFormsManager singleton. The watchers whose
 * ProcessHookEvent is shown react only to WM_SHOWWINDOW and WM_WINDOWPOSCHANGED, by calling
 * DoExecute. Most watchers return early while the manager's hookTransactionWindowHandle is
 * non-zero. Notifications run between StartHookTransaction and EndHookTransaction, with the end
 * call in a finally block. START_WM_SETREDRAW and END_WM_SETREDRAW record a window that is inside
 * a redraw span so visibility checks can discount it, and watchers set StopWatch once their host
 * is gone.
 */
using System;
using System.Runtime.InteropServices;
using ObroVik.Extensions;

namespace ObroVik.OL {
    #region NavigationPane Show Hide
    #region NavigationPaneVisibleChangeWindowWatchObjectV2010
	/// <summary>
	/// Forwards navigation-pane show and hide changes found by the base watcher straight to the
	/// manager's common explorer handlers instead of sending a window message. On the 2010 host it
	/// also records its own window while that window is inside a WM_SETREDRAW span.
	/// </summary>
	internal class NavigationPaneVisibleChangeWindowWatchObjectV2010 : VisibleChangeWindowWatchObject
	{
        public NavigationPaneVisibleChangeWindowWatchObjectV2010(IHandleFinder handleFinder, VisibleChangeWindowMessage showWindowMessage, VisibleChangeWindowMessage hideWindowMessage, IntPtr hostHandle, int itemType, int hostVersion)
            : base(handleFinder, showWindowMessage, hideWindowMessage, hostHandle, itemType, hostVersion) {
        }

        /// <summary>
        /// Skips the whole check while any hook transaction is open, so no visibility change is
        /// acted on during one; otherwise the base logic runs unchanged.
        /// </summary>
        protected override void DoExecute(int Message) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return;
            base.DoExecute(Message);
        }

        /// <summary>
        /// Returns IntPtr.Zero in every path, including when a transaction is already open and the
        /// handler is not called at all.
        /// </summary>
        protected override IntPtr SendShowMessageSync(IntPtr wParam, IntPtr lParam) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return IntPtr.Zero;
            using (LogEvent log = new LogEvent(Log.AddinName + "OnCommonExplorerWindowShow")) {
                try {
                    // The transaction is keyed by this watcher's window handle; the finally block
                    // makes sure EndHookTransaction runs even if the show handler throws.
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowShow(wParam, (int)lParam);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }
            return IntPtr.Zero;
        }

        protected override IntPtr SendHideMessageSync(IntPtr wParam, IntPtr lParam) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return IntPtr.Zero;
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowHide")) {
                try {
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowHide(wParam, (int)lParam);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Acts only on the 2010 host and only when the window starting redraw is this watcher's
        /// own window; windows belonging to other watchers are ignored.
        /// </summary>
        public override void START_WM_SETREDRAW(IntPtr window) {
            if(SelveRenFormsManager.Singleton.OutlookVersion == OBDELIXOutlookVersion.v2010) {
                if(window == _windowHandle) {
                    SetRedrawWindow = window;
                    Log.AddMessage(string.Format("{0}.START_WM_SETREDRAW {1:X}", this.GetType().Name, window.ToInt64()));
                }
            }
        }

        /// <summary>
        /// Clears SetRedrawWindow only when the window ending redraw is the one recorded, so an end
        /// for any other window leaves the record in place.
        /// </summary>
        public override void END_WM_SETREDRAW(IntPtr window) {
            if(SelveRenFormsManager.Singleton.OutlookVersion == OBDELIXOutlookVersion.v2010) {
                if(window == SetRedrawWindow) {
                    SetRedrawWindow = IntPtr.Zero;
                    Log.AddMessage(string.Format("{0}.END_WM_SETREDRAW {1:X}", this.GetType().Name, window.ToInt64()));
                }
            }
        }
    }
    #endregion
    #region FolderListVisibleChangeWindowWatchObjectV2010
	/// <summary>
	/// Same show and hide forwarding as the navigation-pane watcher, but with both redraw hooks
	/// left empty, so this watcher never records a redraw window itself.
	/// </summary>
	internal class FolderListVisibleChangeWindowWatchObjectV2010 : VisibleChangeWindowWatchObject
	{
        public FolderListVisibleChangeWindowWatchObjectV2010(IHandleFinder handleFinder, VisibleChangeWindowMessage showWindowMessage, VisibleChangeWindowMessage hideWindowMessage, IntPtr hostHandle, int itemType, int hostVersion)
            : base(handleFinder, showWindowMessage, hideWindowMessage, hostHandle, itemType, hostVersion) {
        }

        /// <summary>
        /// Same transaction guard as the other V2010 watchers: nothing is checked while a hook
        /// transaction is open.
        /// </summary>
        protected override void DoExecute(int Message) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return;
            base.DoExecute(Message);
        }
        /// <summary>
        /// Calls the manager's show handler inside a hook transaction keyed by the watched window
        /// and always returns IntPtr.Zero.
        /// </summary>
        protected override IntPtr SendShowMessageSync(IntPtr wParam, IntPtr lParam) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return IntPtr.Zero;
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowShow")) {
                try {
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowShow(wParam, (int)lParam);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Mirror of the show path, calling OnCommonExplorerWindowHide instead.
        /// </summary>
        protected override IntPtr SendHideMessageSync(IntPtr wParam, IntPtr lParam) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return IntPtr.Zero;
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowHide")) {
                try {
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowHide(wParam, (int)lParam);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Empty on purpose for this pane; redraw spans are not tracked here.
        /// </summary>
        public override void START_WM_SETREDRAW(IntPtr window) {}
        public override void END_WM_SETREDRAW(IntPtr window) {}
    }
    #endregion
    #region OutlookBarVisibleChangeWindowWatchObjectV2010
	/// <summary>
	/// Outlook-bar watcher with the same guard, show and hide forwarding and empty redraw hooks as
	/// the folder-list watcher.
	/// </summary>
	internal class OutlookBarVisibleChangeWindowWatchObjectV2010 : VisibleChangeWindowWatchObject
	{
        public OutlookBarVisibleChangeWindowWatchObjectV2010(IHandleFinder handleFinder, VisibleChangeWindowMessage showWindowMessage, VisibleChangeWindowMessage hideWindowMessage, IntPtr hostHandle, int itemType, int hostVersion)
            : base(handleFinder, showWindowMessage, hideWindowMessage, hostHandle, itemType, hostVersion) {
        }
        /// <summary>
        /// Returns early while any hook transaction is open.
        /// </summary>
        protected override void DoExecute(int Message) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return;
            base.DoExecute(Message);
        }

        protected override IntPtr SendShowMessageSync(IntPtr wParam, IntPtr lParam) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return IntPtr.Zero;
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowShow")) {
                try {
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowShow(wParam, (int)lParam);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }
            return IntPtr.Zero;
        }
        protected override IntPtr SendHideMessageSync(IntPtr wParam, IntPtr lParam) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return IntPtr.Zero;
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowHide")) {
                try {
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowHide(wParam, (int)lParam);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// No redraw span is recorded for this pane.
        /// </summary>
        public override void START_WM_SETREDRAW(IntPtr window) {}
        public override void END_WM_SETREDRAW(IntPtr window) {}
    }
    #endregion
    #endregion
    #region ReadingPane Show Hide
    #region ReadingPaneVisibleChangeWindowWatchObjectV2010
    /// <summary>
    /// Reading-pane watcher: forwards show and hide like the others, but the WM_SETREDRAW span is
    /// detected on the parent of the watched window and is mirrored into
    /// MoveReadingPaneWindowWatchObject.
    /// </summary>
    internal class ReadingPaneVisibleChangeWindowWatchObjectV2010 : VisibleChangeWindowWatchObject
    {
        /// <summary>
        /// Holds the parent computed by the last START_WM_SETREDRAW taken while no span was open;
        /// END_WM_SETREDRAW compares against it and resets it to zero.
        /// </summary>
        protected IntPtr ReadingPaneHandleThatGetWMSETREDRAW = IntPtr.Zero;
        public ReadingPaneVisibleChangeWindowWatchObjectV2010(IHandleFinder handleFinder, VisibleChangeWindowMessage showWindowMessage, VisibleChangeWindowMessage hideWindowMessage, IntPtr hostHandle, int itemType, int hostVersion)
            : base(handleFinder, showWindowMessage, hideWindowMessage, hostHandle, itemType, hostVersion) {
        }

        /// <summary>
        /// Returns early while any hook transaction is open.
        /// </summary>
        protected override void DoExecute(int Message) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return;
            base.DoExecute(Message);
        }

        protected override IntPtr SendShowMessageSync(IntPtr wParam, IntPtr lParam) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return IntPtr.Zero;
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowShow")) {
                try {
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowShow(wParam, (int)lParam);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }
            return IntPtr.Zero;
        }

        protected override IntPtr SendHideMessageSync(IntPtr wParam, IntPtr lParam) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return IntPtr.Zero;
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowHide")) {
                try {
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowHide(wParam, (int)lParam);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// A new span is considered only while SetRedrawWindow is zero, so a second start during an
        /// open span is ignored, and only on the 2010 host.
        /// </summary>
        public override void START_WM_SETREDRAW(IntPtr window) {
            if(SelveRenFormsManager.Singleton.OutlookVersion == OBDELIXOutlookVersion.v2010) {
                if(SetRedrawWindow == IntPtr.Zero) {
                    // Both branches take the parent of the watched window, which is the window
                    // compared against the one receiving WM_SETREDRAW.
                    if(WindowsAPI.x64) {
                        ReadingPaneHandleThatGetWMSETREDRAW = WindowsAPI.GetParent(_windowHandle);
                    } else {
                        ReadingPaneHandleThatGetWMSETREDRAW = WindowsAPI.GetParent(_windowHandle);
                    }
                    // When the parent starts redrawing, the watched child handle, not the parent,
                    // is stored, and the same child handle is written to
                    // MoveReadingPaneWindowWatchObject so that watcher sees the same span.
                    if(window == ReadingPaneHandleThatGetWMSETREDRAW) {
                        //Help for MyMoveReadingPaneWindowWatchObjectV2010
                        SetRedrawWindow = _windowHandle;
                        MoveReadingPaneWindowWatchObject.SetRedrawWindow = _windowHandle;

                        Log.AddMessage(string.Format("{0}.START_WM_SETREDRAW {1:X}", this.GetType().Name, window.ToInt64()));
                    }
                }
            }
        }
        /// <summary>
        /// Ends the span only for the parent handle recorded at start, clearing that parent, this
        /// watcher's SetRedrawWindow and the MoveReadingPaneWindowWatchObject copy together.
        /// </summary>
        public override void END_WM_SETREDRAW(IntPtr window) {
            if(SelveRenFormsManager.Singleton.OutlookVersion == OBDELIXOutlookVersion.v2010) {
                if(window == ReadingPaneHandleThatGetWMSETREDRAW) {
                    ReadingPaneHandleThatGetWMSETREDRAW = IntPtr.Zero;
                    SetRedrawWindow = IntPtr.Zero;
                    //Help for MyMoveReadingPaneWindowWatchObjectV2010
                    MoveReadingPaneWindowWatchObject.SetRedrawWindow = IntPtr.Zero;

                    Log.AddMessage(string.Format("{0}.END_WM_SETREDRAW {1:X}", this.GetType().Name, window.ToInt64()));
                }
            }
        }
    }
    #endregion
    #endregion
    #region BackStage Show Hide
    #region BackStageVisibleChangeWindowWatchObjectV2010
    /// <summary>
    /// Detects the backstage page by looking for a FullpageUIHost child of the host on every show
    /// or position event, and reports entering and leaving it to the manager inside a hook
    /// transaction.
    /// </summary>
    internal class BackStageVisibleChangeWindowWatchObjectV2010 : HostHandleWatchObject, IProcessHookEvent {
        private int hostVersion = 0;
        /// <summary>
        /// Last state acted on; DoExecute notifies only when the detected state differs from this
        /// value.
        /// </summary>
        private bool BackStageVisible = false;
        /// <summary>
        /// Starts with the backstage taken as hidden, so a backstage already open is reported on
        /// the first qualifying event.
        /// </summary>
        public BackStageVisibleChangeWindowWatchObjectV2010(IntPtr hostHandle, int hostVersion) {
            this.hostHandle = hostHandle;
            this.hostVersion = hostVersion;
        }
        protected override void DoExecute(int Message) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return;
            // A destroyed host ends monitoring by setting StopWatch, without sending any hide
            // notification.
            bool HostHandleWasDetroyed = !WindowsAPI.IsWindow(hostHandle);
            if (HostHandleWasDetroyed) {
                //StopMonitoring
                StopWatch = true;
                return;
            }
            // The presence of FullpageUIHost is taken as the backstage being shown; its absence
            // alone is not enough to report it hidden.
            IntPtr BackType = Utils.FindChildWindowV(hostHandle, string.Empty, "FullpageUIHost", string.Empty, true, true);
            if (BackStageVisible) {
                if (BackType == IntPtr.Zero) {
                    // Leaving the backstage is confirmed only when the ribbon command bar under
                    // the top dock is found and visible; until then BackStageVisible stays true
                    // and later events re-check.
                    IntPtr Ribbon_MsoCommandBarDockTop = Utils.FindChildWindow(hostHandle, "MsoDockTop", "MsoCommandBarDock", string.Empty, false);
                    IntPtr Ribbon_MsoCommandBar = IntPtr.Zero;
                    // The ribbon is searched for only inside a visible top dock; a missing or
                    // hidden dock leaves Ribbon_MsoCommandBar zero, which counts as ribbon not
                    // shown.
                    if (Ribbon_MsoCommandBarDockTop != IntPtr.Zero && WindowsAPI.IsWindowVisible(Ribbon_MsoCommandBarDockTop)) {
                        Ribbon_MsoCommandBar = Utils.FindChildWindowV(Ribbon_MsoCommandBarDockTop, "Ribbon", "MsoCommandBar", string.Empty, true, true);
                    }
                    bool RibbonShowned = Ribbon_MsoCommandBar != IntPtr.Zero && WindowsAPI.IsWindowVisible(Ribbon_MsoCommandBar);
                    if (RibbonShowned) {
                        //BackHided
                        BackStageVisible = false;
                        // The flag is updated before the manager is called, so an event raised
                        // during the call already sees the new state.
                        DoHideBackStage(hostHandle);
                    }
                }
            } else {
                if (BackType != IntPtr.Zero) {
                    BackStageVisible = true;
                    DoShowBackStage(hostHandle);
                }
            }
        }
        /// <summary>
        /// Calls the manager's backstage show handler with the stored hostHandle inside a hook
        /// transaction on that handle; the ExplorerHandle argument is not passed on.
        /// </summary>
        protected void DoShowBackStage(IntPtr ExplorerHandle) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return;
            using (LogEvent log = new LogEvent(Log.AddinName + " DoShowBackStage")) {
                try {
                    SelveRenFormsManager.Singleton.StartHookTransaction(hostHandle);
                    SelveRenFormsManager.Singleton.DoBackStageShow(hostHandle);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(hostHandle);
                }
            }
        }
        /// <summary>
        /// Hide counterpart of DoShowBackStage, with the same guard and transaction on hostHandle.
        /// </summary>
        protected void DoHideBackStage(IntPtr ExplorerHandle) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return;
            using (LogEvent log = new LogEvent(Log.AddinName + " DoHideBackStage")) {
                try {
                    SelveRenFormsManager.Singleton.StartHookTransaction(hostHandle);
                    SelveRenFormsManager.Singleton.DoBackStageHide(hostHandle);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(hostHandle);
                }
            }
        }

        #region IProcessHookEvent Members

        /// <summary>
        /// Only WM_SHOWWINDOW and WM_WINDOWPOSCHANGED trigger a re-check; hWnd, wParam and lParam
        /// are ignored, so an event from any hooked window leads to inspecting the host.
        /// </summary>
        public void ProcessHookEvent(IntPtr hWnd, int Message, IntPtr wParam, IntPtr lParam) {
            switch (Message) {
                case WindowsAPI.WM_SHOWWINDOW:
                case WindowsAPI.WM_WINDOWPOSCHANGED:
                    DoExecute(Message);
                    break;
            }
        }

        public IntPtr WindowHandle {
            get { return IntPtr.Zero; }
        }

        #endregion

        /// <summary>
        /// Backstage detection does not track redraw spans; both hooks do nothing.
        /// </summary>
        public void START_WM_SETREDRAW(IntPtr window) {}
        public void END_WM_SETREDRAW(IntPtr window) {}
    }
    #endregion
    #endregion
    #region RefreshInspectorTabWatchObject
    /// <summary>
    /// One-shot watcher for an inspector host: it keeps the window found for the item type and,
    /// when that window is no longer visible and a different visible one appears, reports the swap
    /// through OnRefreshInspectorTab and stops watching.
    /// </summary>
    internal class RefreshInspectorTabWatchObject : HostHandleWatchObject, IProcessHookEvent {
        protected ObdelixItemType ItemType;
        /// <summary>
        /// Per-instance identifier, used only to pair the Create and Dispose log entries of the
        /// same object.
        /// </summary>
        private string ID = Guid.NewGuid().ToString();
        protected FindWindowObject finder = null;
        protected IntPtr currentWindowHandle = IntPtr.Zero;
        public RefreshInspectorTabWatchObject(IntPtr receiverHandle, IntPtr hostHandle, ObdelixItemType ItemType) {
            Log.AddMessage("RefreshInspectorTabWatchObject.Create(" + ID + ")");
            this.hostHandle = hostHandle;
            this.ItemType = ItemType;
            // The finder is chosen by item type and owned by this object; Dispose releases it.
            finder = FindWindowFactory.CreateFindWindowObject(ItemType);
            // Prefers a window that is visible and passes the finder's size condition, then falls
            // back to the default search; the handle can still be zero if both find nothing.
            currentWindowHandle = finder.Find(hostHandle, FindWindowCondition.WindowMustVisibleAndMorePixel);
            if (currentWindowHandle == IntPtr.Zero) {
                currentWindowHandle = finder.Find(hostHandle, FindWindowCondition.Default);
            }
        }
        /// <summary>
        /// Disposes the finder once and nulls it, so a repeated Dispose skips it before the base
        /// cleanup.
        /// </summary>
        public override void Dispose() {
            Log.AddMessage("RefreshInspectorTabWatchObject.Dispose(" + ID + ")");
            if (finder != null) {
                finder.Dispose();
                finder = null;
            }
            base.Dispose();
        }
        /// <summary>
        /// Converts the manager's version value by casting between the two enums, which relies on
        /// them sharing numeric values.
        /// </summary>
        protected OBDELIXHostVersion HostVersion {
            get { return (OBDELIXHostVersion)SelveRenFormsManager.Singleton.OutlookVersion; }
        }
        protected IntPtr CurrentWindowHandle {
            get {
                return currentWindowHandle;
            }
            set {
                if (value != currentWindowHandle) {
                    currentWindowHandle = value;
                }
            }
        }
        /// <summary>
        /// Does nothing while the manager's refresh-inspector transaction flag is set, and only
        /// logs a warning if called after the watcher has stopped.
        /// </summary>
        protected override void DoExecute(int Message) {
            try {
                if (SelveRenFormsManager.State.isRefreshInspectorTabTransaction) return;
                if (StopWatch) {
                    Log.AddWarning("RefreshInspectorTabWatchObject.DoExecute.StopWatch");
                    return;
                }        
                // A destroyed or merely hidden host stops this watcher, unlike the backstage
                // watcher, which stops only on a destroyed host.
                bool vWindowMayBeHided = WindowsAPI.IsWindow(hostHandle) && WindowsAPI.IsWindowVisible(hostHandle);
                if (!vWindowMayBeHided) {
                    StopWatch = true;
                    return;
                }
                // The search runs only once the tracked window is not visible, and only a found
                // window different from the tracked one counts; if the constructor found nothing,
                // the tracked handle is zero, so the first visible window found is reported with a
                // zero previous handle.
                if (!WindowsAPI.IsWindowVisible(currentWindowHandle)) {
                    IntPtr NewWindowHandle = finder.Find(hostHandle, FindWindowCondition.WindowMustVisibleAndMorePixel);//Inplace Item Contact
                    if (NewWindowHandle != IntPtr.Zero && NewWindowHandle != currentWindowHandle) {
                        // The flag is read again right before the swap, so a refresh transaction
                        // begun while the search ran also suppresses the report.
                        if (SelveRenFormsManager.State.isRefreshInspectorTabTransaction) return;
                        IntPtr PrevWindowHandle = currentWindowHandle;
                        currentWindowHandle = NewWindowHandle;
                        // StopWatch is set before the manager call, so this object reports at most
                        // once, even if the handler raises further hook events.
                        StopWatch = true;
                        SelveRenFormsManager.Singleton.OnRefreshInspectorTab(hostHandle, PrevWindowHandle, currentWindowHandle, ItemType);
                    }
                }
            }
            finally {}
        }
        #region IProcessHookEvent Members
        /// <summary>
        /// Re-checks on WM_SHOWWINDOW and WM_WINDOWPOSCHANGED only; every other message is ignored.
        /// </summary>
        public void ProcessHookEvent(IntPtr hWnd, int Message, IntPtr wParam, IntPtr lParam) {
            switch (Message) {
                case WindowsAPI.WM_SHOWWINDOW:
                case WindowsAPI.WM_WINDOWPOSCHANGED:
                    DoExecute(Message);
                    break;
            }
        }
        public IntPtr WindowHandle {
            get { return IntPtr.Zero; }
        }
        #endregion
        /// <summary>
        /// Virtual and empty, so subclasses may track redraw spans while this class ignores them.
        /// </summary>
        public virtual void START_WM_SETREDRAW(IntPtr window) {}
        public virtual void END_WM_SETREDRAW(IntPtr window) {}
    }
    #endregion
    #region VisibleMinimizeUnvisibleChangeWatchObject
    /// <summary>
    /// Base watcher that classifies a pane window as Visible, Minimize (narrow) or Unvisible, finds
    /// the window again when needed, and sends one of three messages whenever the classification
    /// changes. DoExecute updates visibleState only after a send returns zero, so a failed send is
    /// retried on the next event.
    /// </summary>
    internal abstract class VisibleMinimizeUnvisibleChangeWatchObject : HostHandleWatchObject, IProcessHookEvent {
        protected IHandleFinder handleFinder = null;
        protected VisibleChangeWindowMessage showWindowMessage;
        protected VisibleChangeWindowMessage hideWindowMessage;
        protected VisibleChangeWindowMessage minimizeWindowMessage;

        /// <summary>
        /// Window currently being classified; zero until handleFinder returns one.
        /// </summary>
        protected IntPtr _windowHandle = IntPtr.Zero;
        /// <summary>
        /// Last state confirmed by a successful send; Unknown forces a fresh window lookup on the
        /// next DoExecute.
        /// </summary>
        protected VisibleState visibleState;
        protected int itemType;
        protected int hostVersion;
        /// <summary>
        /// Latches true the first time the host is seen existing and visible; ExistsHostHandle uses
        /// it for the 2010 and later hosts.
        /// </summary>
        protected bool Host2010WasShowed = false;

        /// <summary>
        /// Window inside a WM_SETREDRAW span, passed to IsWindowVisibleSetRedraw in
        /// GetVisibleState; subclasses maintain it through the two abstract hooks.
        /// </summary>
        protected IntPtr SetRedrawWindow = IntPtr.Zero;
        public abstract void START_WM_SETREDRAW(IntPtr window);
        public abstract void END_WM_SETREDRAW(IntPtr window);

        /// <summary>
        /// Starts with no window and state Unknown, so the first DoExecute always performs a
        /// lookup.
        /// </summary>
        public VisibleMinimizeUnvisibleChangeWatchObject(IHandleFinder handleFinder, VisibleChangeWindowMessage showWindowMessage, VisibleChangeWindowMessage hideWindowMessage, VisibleChangeWindowMessage minimizeWindowMessage, IntPtr hostHandle, int itemType, int hostVersion) {
            this.handleFinder = handleFinder;
            this.showWindowMessage = showWindowMessage;
            this.hideWindowMessage = hideWindowMessage;
            this.minimizeWindowMessage = minimizeWindowMessage;
            this.hostHandle = hostHandle;
            this.itemType = itemType;
            this.hostVersion = hostVersion;
            _windowHandle = IntPtr.Zero;
            visibleState = VisibleState.Unknown;
        }
        /// <summary>
        /// Disposes the three message objects this watcher holds and drops the finder reference
        /// without disposing it.
        /// </summary>
        public override void Dispose() {
            handleFinder = null;
            if (showWindowMessage != null) {
                showWindowMessage.Dispose();
                showWindowMessage = null;
            }
            if (hideWindowMessage != null) {
                hideWindowMessage.Dispose();
                hideWindowMessage = null;
            }
            if (minimizeWindowMessage != null) {
                minimizeWindowMessage.Dispose();
                minimizeWindowMessage = null;
            }
            base.Dispose();
        }

        //--------------
        public virtual bool NeedFindHandle(IntPtr windowHandle, VisibleState visibleState, int hostVersion) {
            // A fresh lookup is needed when the state is Unknown, when host version 9 reports the
            // window Unvisible, or when the cached handle is no longer a window; a Visible state
            // with a live handle keeps the cached handle.
            bool IsTrue = 
                //сбрасываем кэшшированный где-то _windowHandle
                (visibleState == VisibleState.Unknown || (hostVersion == 9 && visibleState == VisibleState.Unvisible)) || 
                //если его больше не существует
                !WindowsAPI.IsWindow(windowHandle);
            return IsTrue;
        }
        /// <summary>
        /// A missing window, or one whose width plus height is zero or less, counts as empty; for
        /// example Left=Right=100 and Top=Bottom=50 sums to 0 and is empty. The version and
        /// item-type parameters do not change the result.
        /// </summary>
        public static bool OutlookWindowEmptySize(IntPtr windowHandle, int hostVersion, int itemType) {
            bool IsTrue = false; 
            if (WindowsAPI.IsWindow(windowHandle)) {
                WindowsAPI.RECT winRect = new WindowsAPI.RECT();
                WindowsAPI.GetWindowRect(windowHandle, out winRect);
                IsTrue = (winRect.Right - winRect.Left + winRect.Bottom - winRect.Top) <= 0;
            } else {
                IsTrue = true;
            }
            return IsTrue;
        }
        /// <summary>
        /// Host versions below 12 are never reported as minimized; otherwise a live window whose
        /// width is from 1 to 50 pixels counts as minimized, so a width of 40 is minimized while 0
        /// or 51 is not. A missing window is not minimized.
        /// </summary>
        public static bool OutlookWindowMinimizeSize(IntPtr windowHandle, int hostVersion, int itemType) {
            if (hostVersion < 12) {
                return false;
            } else {
                if (WindowsAPI.IsWindow(windowHandle)) {
                    WindowsAPI.RECT winRect = new WindowsAPI.RECT();
                    WindowsAPI.GetWindowRect(windowHandle, out winRect);
                    bool IsTrue = (0 < (winRect.Right - winRect.Left) && (winRect.Right - winRect.Left) <= 50);
                    return IsTrue;
                } else {
                    return false;
                }
            }
        }
        /// <summary>
        /// Never returns Unknown: a window counts as shown only if it is non-empty, passes the
        /// redraw-aware visibility check and its host is visible, and a shown window is then split
        /// into Minimize or Visible by its width.
        /// </summary>
        public virtual VisibleState GetVisibleState(IntPtr windowHandle, IntPtr hostHandle, int hostVersion, int itemType) {
            VisibleState f = VisibleState.Unknown;
            if (!OutlookWindowEmptySize(windowHandle, hostVersion, itemType) &&
                WindowsAPI.IsWindowVisibleSetRedraw(windowHandle, SetRedrawWindow) && //Чтобы показать видимы не потому как StartRedraw и показываем
                WindowsAPI.IsWindowVisible(hostHandle)) 
            {
                if (OutlookWindowMinimizeSize(windowHandle, hostVersion, itemType)) {
                    f = VisibleState.Minimize;
                } else {
                    f = VisibleState.Visible;
                }
            } else {
                f = VisibleState.Unvisible;
            }
            return f;
        }
        //--------------
             
        protected virtual IntPtr SendShowMessage(IntPtr wParam, IntPtr lParam) {
            // In hook mode the message is sent directly; otherwise SendMessageSync is used under
            // the shared SELVERENWatchEngineSendMessage mutex.
            if (WatchEngineIsHook) {
                return showWindowMessage.SendMessage(wParam, lParam);
            } else {
                return showWindowMessage.SendMessageSync(wParam, lParam, Mutexes.SELVERENWatchEngineSendMessage, WatchEngineIsHook);
            }
        }

        protected virtual IntPtr SendHideMessage(IntPtr wParam, IntPtr lParam) {
            // While the host is hidden, the hide message always goes through the direct
            // SendMessage, whatever the engine mode.
            if (WindowsAPI.IsWindowVisible(hostHandle)) {
                if (WatchEngineIsHook) {
                    return hideWindowMessage.SendMessage(wParam, lParam);
                } else {
                    return hideWindowMessage.SendMessageSync(wParam, lParam, Mutexes.SELVERENWatchEngineSendMessage, WatchEngineIsHook);
                }
            } else {
                return hideWindowMessage.SendMessage(wParam, lParam);
            }
        }

        protected virtual IntPtr SendMinimizeMessage(IntPtr wParam, IntPtr lParam) {
            // Minimize always takes the synchronized path, passing the engine mode along.
            return minimizeWindowMessage.SendMessageSync(wParam, lParam, Mutexes.SELVERENWatchEngineSendMessage, WatchEngineIsHook);
        }

        protected virtual bool ExistsHostHandle() {
            // Host2010WasShowed is only ever set to true here, never cleared.
            if (!Host2010WasShowed) {
                Host2010WasShowed = WindowsAPI.IsWindow(hostHandle) && WindowsAPI.IsWindowVisible(hostHandle);
            }
            switch ((OBDELIXHostVersion)hostVersion) {
                case OBDELIXHostVersion.v2000:
                case OBDELIXHostVersion.v2002:
                case OBDELIXHostVersion.v2003:
                case OBDELIXHostVersion.v2007:
                    return WindowsAPI.IsWindow(hostHandle) && WindowsAPI.IsWindowVisible(hostHandle);
                case OBDELIXHostVersion.v2010:
                case OBDELIXHostVersion.v2013:
                case OBDELIXHostVersion.v2016:
                    // For the 2010 to 2016 hosts, a host that exists but has never been seen
                    // visible keeps the watcher alive, while one that was shown and is now hidden
                    // stops it; older hosts stop as soon as the host is hidden.
                    return WindowsAPI.IsWindow(hostHandle) && (Host2010WasShowed == false ||  WindowsAPI.IsWindowVisible(hostHandle));
                // Any other version value throws, so hostVersion must map to one of the listed
                // enum members.
                default: throw new Exception("Unknown Host Version");
            }
        }

        protected override void DoExecute(int Message) {
            if (!ExistsHostHandle()) {
                //StopMonitoring
                StopWatch = true;
                return;
            }
            // NewVisibleState keeps the state from before this call; visibleState may be reset to
            // Unknown below, and the Unvisible case needs the earlier value.
            VisibleState NewVisibleState = visibleState;
            if (NeedFindHandle(_windowHandle, visibleState, hostVersion)) {
                _windowHandle = handleFinder.GetAppWindowHandle(hostVersion, itemType, hostHandle);
                // If the pane was last known Visible and no window can be found now, a hide is
                // sent at once and its result is ignored.
                if (visibleState == VisibleState.Visible && _windowHandle == IntPtr.Zero) {
                    SendHideMessage(hostHandle, new IntPtr(itemType));
                }
                // Reset after every lookup so the new handle's state is always treated as a
                // change.
                visibleState = VisibleState.Unknown;
            }
            if (_windowHandle != IntPtr.Zero) {
                // Every message passes hostHandle as wParam and the item type as lParam.
                VisibleState newVisibleState = GetVisibleState(_windowHandle, hostHandle, hostVersion, itemType);
                bool Changed = visibleState != newVisibleState;
                if (Changed) {
                    int SendResult;
                    switch (newVisibleState) {
                        case VisibleState.Minimize:
                            SendResult = (int)SendMinimizeMessage(hostHandle, new IntPtr(itemType));
                            // The state is committed only when the send returns zero; a non-zero
                            // result leaves visibleState unchanged so the next event tries again.
                            if (SendResult == 0) {
                                visibleState = newVisibleState;
                            }
                            break;
                        case VisibleState.Visible:
                            SendResult = (int)SendShowMessage(hostHandle, new IntPtr(itemType));
                            if (SendResult == 0) {
                                visibleState = newVisibleState;
                            }
                            break;
                        case VisibleState.Unvisible:
                            // A hide is sent only if the pane was Visible or Minimize before this
                            // call. For example, a previous Unknown with a hidden window sends
                            // nothing and leaves visibleState Unknown, so the next event looks the
                            // window up again; a previous Visible, re-found and now hidden, sends
                            // a hide and stores Unvisible.
                            if (NewVisibleState == VisibleState.Visible || NewVisibleState == VisibleState.Minimize) {
                                SendResult = (int)SendHideMessage(hostHandle, new IntPtr(itemType));
                                if (SendResult == 0) {
                                    visibleState = newVisibleState;
                                }
                            }
                            break;
                    }
                }
            }
        }
        #region IProcessHookEvent Members

        /// <summary>
        /// Re-checks on WM_SHOWWINDOW and WM_WINDOWPOSCHANGED only; other messages and all
        /// arguments are ignored.
        /// </summary>
        public void ProcessHookEvent(IntPtr hWnd, int Message, IntPtr wParam, IntPtr lParam) {
            switch (Message) {
                case WindowsAPI.WM_SHOWWINDOW:
                case WindowsAPI.WM_WINDOWPOSCHANGED:
                    DoExecute(Message);
                    break;
            }
        }
        
        public IntPtr WindowHandle {
            get { return IntPtr.Zero; }
        }

        #endregion
    }
    #endregion
    #region NavigationPaneVisibleMinimizeUnvisibleChangeWatchObjectV2010
    /// <summary>
    /// Navigation-pane watcher with a minimized state: each of the three transitions is reported
    /// straight to the manager inside a hook transaction instead of sending a window message.
    /// </summary>
    internal class NavigationPaneVisibleMinimizeUnvisibleChangeWatchObjectV2010 : VisibleMinimizeUnvisibleChangeWatchObject {
        public NavigationPaneVisibleMinimizeUnvisibleChangeWatchObjectV2010(IHandleFinder handleFinder, VisibleChangeWindowMessage showWindowMessage, VisibleChangeWindowMessage hideWindowMessage, VisibleChangeWindowMessage minimizeWindowMessage, IntPtr hostHandle, int itemType, int hostVersion)
            : base(handleFinder, showWindowMessage, hideWindowMessage, minimizeWindowMessage, hostHandle, itemType, hostVersion) {
        }
        public override void Dispose() {
            base.Dispose();
        }
        #region process messages
        /// <summary>
        /// Returns early while any hook transaction is open.
        /// </summary>
        protected override void DoExecute(int Message) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return;
            base.DoExecute(Message);
        }

        protected override IntPtr SendShowMessage(IntPtr wParam, IntPtr lParam) {
            Log.AddMessage(Log.AddinName + " NavigationPaneVisibleMinimizeUnvisibleChangeWatchObjectV2010.SendShowMessage");
            // Returns zero in every path, including when a transaction is already open and nothing
            // is called, so the base DoExecute always records the new state.
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return IntPtr.Zero;
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowShow")) {
                try {
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowShow(wParam, (int)lParam);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Like the show path, but calls OnCommonExplorerWindowHide, and returns zero so the base
        /// DoExecute records Unvisible.
        /// </summary>
        protected override IntPtr SendHideMessage(IntPtr wParam, IntPtr lParam) {
            Log.AddMessage(Log.AddinName + " NavigationPaneVisibleMinimizeUnvisibleChangeWatchObjectV2010.SendShowMessage");
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return IntPtr.Zero;
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowHide")) {
                try {
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowHide(wParam, (int)lParam);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Reports the narrow state through OnCommonExplorerWindowMinimize, receiving the host
        /// handle and item type that the base DoExecute passes.
        /// </summary>
        protected override IntPtr SendMinimizeMessage(IntPtr wParam, IntPtr lParam) {
            Log.AddMessage(Log.AddinName + " NavigationPaneVisibleMinimizeUnvisibleChangeWatchObjectV2010.SendShowMessage");
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero) return IntPtr.Zero;
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowMinimize")) {
                try {
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowMinimize(wParam, (int)lParam);
                } finally {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }
            return IntPtr.Zero;
        }
        #endregion

        /// <summary>
        /// Only on the 2010 host, and only when the window starting redraw is the currently watched
        /// pane window, records it as SetRedrawWindow.
        /// </summary>
        public override void START_WM_SETREDRAW(IntPtr window) {
            if (SelveRenFormsManager.Singleton.OutlookVersion == OBDELIXOutlookVersion.v2010) {
                if (_windowHandle == window) {
                    SetRedrawWindow = window;
                    Log.AddMessage(string.Format("{0}.START_WM_SETREDRAW {1:X}", this.GetType().Name, window.ToInt64()));
                }
            }            
        }
        /// <summary>
        /// Clears the record only when the window ending redraw is the recorded one.
        /// </summary>
        public override void END_WM_SETREDRAW(IntPtr window) {
            if (SelveRenFormsManager.Singleton.OutlookVersion == OBDELIXOutlookVersion.v2010) {
                if (SetRedrawWindow == window) {
                    SetRedrawWindow = IntPtr.Zero;
                    Log.AddMessage(string.Format("{0}.END_WM_SETREDRAW {1:X}", this.GetType().Name, window.ToInt64()));
                }
            }            
        }
    }
    #endregion

}
