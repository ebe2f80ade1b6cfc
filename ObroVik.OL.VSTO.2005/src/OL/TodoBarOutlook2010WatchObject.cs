using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
    internal class TodoBarOutlook2010WatchObject : HostHandleWatchObject, IProcessHookEvent {

        /// <summary>
        /// Same value as the Windows WM_SETREDRAW message; it is passed to DoExecute when a redraw
        /// suspension ends.
        /// </summary>
        private const int SetRedrawMessage = 0x000B;

        ToDoBarFinder finder = new ToDoBarFinder(OBDELIXHostVersion.v2010);

        /// <summary>
        /// Location and window of the bar as found by the latest DoExecute call.
        /// </summary>
        ToDoBarFinder.ToDoBar2010Location CurrentLocation = ToDoBarFinder.ToDoBar2010Location.Unknown;
        IntPtr CurrentWindowHandle = IntPtr.Zero;

        /// <summary>
        /// Location and window as of the last handled change. DoExecute compares against
        /// PriorLocation to decide whether anything changed, and Hide and Minimize use
        /// PriorWindowHandle for their transaction.
        /// </summary>
        IntPtr PriorWindowHandle = IntPtr.Zero;
        ToDoBarFinder.ToDoBar2010Location PriorLocation = ToDoBarFinder.ToDoBar2010Location.Unknown;

        /// <summary>
        /// Set to true the first time the host is seen as a visible window, and never reset; see
        /// ExistsHostHandle.
        /// </summary>
        bool Host2010WasShowed = false;

        /// <summary>
        /// Last event raised, so each of the minimize, hide and show events fires once per change
        /// of kind, even when several location changes fall under the same kind.
        /// </summary>
        ToDoBarFinder.ToDoBar2010Location PriorEvent = ToDoBarFinder.ToDoBar2010Location.Unknown;

        /// <summary>
        /// Bar window currently in a redraw suspension, or zero; it is handed to FindToDoBar2010.
        /// </summary>
        protected IntPtr SetRedrawWindow = IntPtr.Zero;

        public TodoBarOutlook2010WatchObject(IntPtr hostHandle) {
            this.hostHandle = hostHandle;
        }

        /// <summary>
        /// Reports a show to the manager inside a transaction on the current bar window; the
        /// finally block ends the transaction even if the handler throws. Nothing is done while a
        /// transaction is already open.
        /// </summary>
        protected void Show() {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero)
            {
                return;
            }
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowShow")) {
                try
                {
                    SelveRenFormsManager.Singleton.StartHookTransaction(CurrentWindowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowShow(hostHandle, (int)SelveRenExplorerWindows.olTodoBar);
                } finally
                {
                    SelveRenFormsManager.Singleton.EndHookTransaction(CurrentWindowHandle);
                }
            }
        }

        /// <summary>
        /// Reports a hide inside a transaction on the previous bar window, or on the host when none
        /// is known. DoExecute updates the prior values before hiding an off or unsubclassable bar,
        /// so those calls use the current window; the needHide path hides first and so uses the old
        /// bar window.
        /// </summary>
        protected void Hide() {
            IntPtr HandleToPost = PriorWindowHandle;
            if (PriorWindowHandle == IntPtr.Zero) {
                HandleToPost = hostHandle;
            }

            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero)
            {
                return;
            }
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowHide")) {
                try
                {
                    SelveRenFormsManager.Singleton.StartHookTransaction(HandleToPost);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowHide(hostHandle, (int)SelveRenExplorerWindows.olTodoBar);
                } finally
                {
                    SelveRenFormsManager.Singleton.EndHookTransaction(HandleToPost);
                }
            }
        }

        /// <summary>
        /// Same pattern as Hide with the minimize handler. DoExecute updates the prior values just
        /// before calling this, so PriorWindowHandle already equals the current bar window here.
        /// </summary>
        protected void Minimize() {
            IntPtr HandleToPost = PriorWindowHandle;
            if (PriorWindowHandle == IntPtr.Zero) {
                HandleToPost = hostHandle;
            }

            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero)
            {
                return;
            }
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowMinimize")) {
                try
                {
                    SelveRenFormsManager.Singleton.StartHookTransaction(HandleToPost);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowMinimize(hostHandle, (int)SelveRenExplorerWindows.olTodoBar);
                } finally
                {
                    SelveRenFormsManager.Singleton.EndHookTransaction(HandleToPost);
                }
            }
        }

        /// <summary>
        /// The host exists while it is a window, and once it has been seen visible it must also
        /// stay visible. Example: a host created hidden keeps being watched, but after it is shown
        /// and then hidden, the watch stops.
        /// </summary>
        protected virtual bool ExistsHostHandle() {
            if (!Host2010WasShowed) {
                Host2010WasShowed = (WindowsAPI.IsWindow(hostHandle)) && (WindowsAPI.IsWindowVisible(hostHandle));
            }
            return (WindowsAPI.IsWindow(hostHandle) && (!Host2010WasShowed || WindowsAPI.IsWindowVisible(hostHandle)));
        }

        /// <summary>
        /// The location is a flag set, and each helper tests whether all bits of one flag are
        /// present. Several may hold at once, so DoExecute checks them in the order minimized, off,
        /// normal.
        /// </summary>
        private bool MinimizedToDoBar(ToDoBarFinder.ToDoBar2010Location Location) {
            return (Location & ToDoBarFinder.ToDoBar2010Location.MinimizedToDoBar) == ToDoBarFinder.ToDoBar2010Location.MinimizedToDoBar;
        }

        private bool OffToDoBar(ToDoBarFinder.ToDoBar2010Location Location) {
            return (Location & ToDoBarFinder.ToDoBar2010Location.OffToDoBar) == ToDoBarFinder.ToDoBar2010Location.OffToDoBar;
        }

        private bool NormalToDoBar(ToDoBarFinder.ToDoBar2010Location Location) {
            return (Location & ToDoBarFinder.ToDoBar2010Location.NormalToDoBar) == ToDoBarFinder.ToDoBar2010Location.NormalToDoBar;
        }

        private bool NoWindowForSubclasiing(ToDoBarFinder.ToDoBar2010Location Location) {
            return (Location & ToDoBarFinder.ToDoBar2010Location.NoWindowForSubclasing) == ToDoBarFinder.ToDoBar2010Location.NoWindowForSubclasing;
        }

        private void UpdatePriorInformation() {
            PriorLocation = CurrentLocation;
            PriorWindowHandle = CurrentWindowHandle;
        }

        /// <summary>
        /// An open transaction or a vanished host stops processing before the finder runs. Nothing
        /// further happens when the location equals the one last handled.
        /// </summary>
        protected override void DoExecute(int Message)
        {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero)
            {
                return;
            }
            if (!ExistsHostHandle()) {
                StopWatch = true;
                return;
            }

            CurrentWindowHandle = finder.FindToDoBar2010(hostHandle, SetRedrawWindow, out CurrentLocation);

            bool needToRaiseEvent = PriorLocation != CurrentLocation;

            if (needToRaiseEvent)
            {
                // Looked up once per change, but only the normal-bar branch uses it.
                IntPtr hostWindow = finder.FindNetUINativeHWNDHost(HostHandle);

                #region MinimizedToDoBar
                if (MinimizedToDoBar(CurrentLocation))
                {
                    UpdatePriorInformation();
                    Minimize();

                    // The manager event is raised only if the previous event was not already a
                    // minimize.
                    if (PriorEvent != ToDoBarFinder.ToDoBar2010Location.MinimizedToDoBar)
                    {
                        SelveRenFormsManager.Singleton.RaiseTodoBarMinimizeEvent();
                        PriorEvent = ToDoBarFinder.ToDoBar2010Location.MinimizedToDoBar;
                    }
                }
                #endregion MinimizedToDoBar

                #region OffToDoBar
                else if (OffToDoBar(CurrentLocation))
                {
                    UpdatePriorInformation();

                    Hide();

                    if (PriorEvent != ToDoBarFinder.ToDoBar2010Location.OffToDoBar)
                    {
                        SelveRenFormsManager.Singleton.RaiseTodoBarHideEvent();
                        PriorEvent = ToDoBarFinder.ToDoBar2010Location.OffToDoBar;
                    }
                }
                #endregion OffToDoBar

                #region NormalToDoBar
                else if (NormalToDoBar(CurrentLocation))
                {
                    // The show event is raised before any window checks, so it fires even when
                    // this branch later returns early or hides instead.
                    if (PriorEvent != ToDoBarFinder.ToDoBar2010Location.NormalToDoBar)
                    {
                        SelveRenFormsManager.Singleton.RaiseOBDELIXTodoBarShowEvent();
                        PriorEvent = ToDoBarFinder.ToDoBar2010Location.NormalToDoBar;
                    }

                    #region Window Message
                    // When the location also carries NoWindowForSubclasing, the bar is handled as
                    // hidden even though the show event has fired.
                    if (NoWindowForSubclasiing(CurrentLocation))
                    {
                        UpdatePriorInformation();
                        Hide();
                    }
                    else
                    {

                        // If that window exists but is hidden, nothing is updated, so
                        // PriorLocation keeps its old value and the same change is checked again
                        // on the next event.
                        if ((hostWindow != IntPtr.Zero) && !(WindowsAPI.IsWindowVisible(hostWindow))) {
                            return;
                        }

                        // A bar that was already normal but now has a different window is first
                        // hidden on the old window, since PriorWindowHandle has not been updated
                        // yet, and is then shown on the new one.
                        bool needHide = NormalToDoBar(PriorLocation) && (CurrentWindowHandle != PriorWindowHandle);

                        if (needHide)
                        {
                            Hide();
                        }
                        UpdatePriorInformation();
                        Show();
                    }
                    #endregion Window Message
                }
                #endregion NormalToDoBar
            }
        }

        /// <summary>
        /// Both WM_SHOWWINDOW and WM_WINDOWPOSCHANGED trigger a full check whichever window sent
        /// them, because hWnd is not compared.
        /// </summary>
        public void ProcessHookEvent(IntPtr hWnd, int Message, IntPtr wParam, IntPtr lParam) {
            switch (Message) {
                case WindowsAPI.WM_SHOWWINDOW:
                case WindowsAPI.WM_WINDOWPOSCHANGED:
                    DoExecute(Message);
                    return;
            }
        }

        public IntPtr WindowHandle {
            get {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Records the window only on Outlook 2010, and only when it is the current bar window.
        /// </summary>
        public virtual void START_WM_SETREDRAW(IntPtr window)
        {
            if (SelveRenFormsManager.Singleton.OutlookVersion == OBDELIXOutlookVersion.v2010)
            {
                if (window == CurrentWindowHandle)
                {
                    SetRedrawWindow = window;
                    Log.AddMessage(String.Format("{0}.START_WM_SETREDRAW {1:X}", this.GetType().Name, window.ToInt64()));
                }
            }
        }
        /// <summary>
        /// Resets the record when the same window ends its suspension. On Outlook 2010, DoExecute
        /// then runs in every case, so the bar is re-examined once redraw ends.
        /// </summary>
        public virtual void END_WM_SETREDRAW(IntPtr window)
        {
            if (SelveRenFormsManager.Singleton.OutlookVersion == OBDELIXOutlookVersion.v2010)
            {
                if (window == SetRedrawWindow)
                {
                    SetRedrawWindow = IntPtr.Zero;
                    Log.AddMessage(String.Format("{0}.END_WM_SETREDRAW {1:X}", this.GetType().Name, window.ToInt64()));
                }
                DoExecute(SetRedrawMessage);
            }
        }
    }
}
