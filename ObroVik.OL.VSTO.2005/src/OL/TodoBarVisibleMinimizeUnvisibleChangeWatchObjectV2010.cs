/*
 * Adapts the visible/minimize/unvisible watcher for the Outlook 2010 to-do bar. Instead of sending
 * show, hide and minimize window messages, it calls the SelveRenFormsManager handlers directly,
 * each wrapped in a hook transaction on the watched window _windowHandle. While the manager
 * reports an open transaction, both the check in DoExecute and each notification are skipped. A
 * redraw suspension is recorded in the inherited SetRedrawWindow, and only for the watched window.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
    internal class TodoBarVisibleMinimizeUnvisibleChangeWatchObjectV2010 : VisibleMinimizeUnvisibleChangeWatchObject {

        public TodoBarVisibleMinimizeUnvisibleChangeWatchObjectV2010(IHandleFinder handleFinder, 
            VisibleChangeWindowMessage showWindowMessage, 
            VisibleChangeWindowMessage hideWindowMessage, 
            VisibleChangeWindowMessage minimizeWindowMessage, 
            IntPtr hostHandle, int itemType, int hostVersion) 
            : base(handleFinder, showWindowMessage, hideWindowMessage, minimizeWindowMessage, hostHandle, itemType, hostVersion)
        {

        }

        /// <summary>
        /// The base check is skipped entirely while a hook transaction is open.
        /// </summary>
        protected override void DoExecute(int Message)
        {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero)
            {
                return;
            }

            base.DoExecute(Message);
            
        }

        /// <summary>
        /// wParam and lParam reach the manager unchanged, except that lParam is narrowed to int.
        /// The result is zero whether or not the handler ran.
        /// </summary>
        protected override IntPtr SendShowMessage(IntPtr wParam, IntPtr lParam) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero)
            {
                return IntPtr.Zero;
            }
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowShow")) {
                try
                {
                    // The transaction opens and closes on the watched window; the finally block
                    // closes it even if the handler throws.
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowShow(wParam, (int)lParam);
                } finally
                {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Same pattern as SendShowMessage, using the hide handler.
        /// </summary>
        protected override IntPtr SendHideMessage(IntPtr wParam, IntPtr lParam) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero)
            {
                return IntPtr.Zero;
            }
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowHide")) {
                try
                {
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowHide(wParam, (int)lParam);
                } finally
                {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Same pattern as SendShowMessage, using the minimize handler.
        /// </summary>
        protected override IntPtr SendMinimizeMessage(IntPtr wParam, IntPtr lParam) {
            if (SelveRenFormsManager.Singleton.hookTransactionWindowHandle != IntPtr.Zero)
            {
                return IntPtr.Zero;
            }
            using (LogEvent log = new LogEvent(Log.AddinName + " OnCommonExplorerWindowMinimize")) {
                try
                {
                    SelveRenFormsManager.Singleton.StartHookTransaction(_windowHandle);
                    SelveRenFormsManager.Singleton.OnCommonExplorerWindowMinimize(wParam, (int)lParam);
                } finally
                {
                    SelveRenFormsManager.Singleton.EndHookTransaction(_windowHandle);
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Records the window only on Outlook 2010 and only when it is the watched window.
        /// </summary>
        public override void START_WM_SETREDRAW(IntPtr window)
        {
            if (SelveRenFormsManager.Singleton.OutlookVersion == OBDELIXOutlookVersion.v2010)
            {
                if (_windowHandle == window)
                {
                    SetRedrawWindow = window;
                    Log.AddMessage(String.Format("{0}.START_WM_SETREDRAW {1:X}", this.GetType().Name, window.ToInt64()));
                }
            }
        }
        public override void END_WM_SETREDRAW(IntPtr window)
        {
            if (SelveRenFormsManager.Singleton.OutlookVersion == OBDELIXOutlookVersion.v2010)
            {
                if (SetRedrawWindow == window)
                {
                    SetRedrawWindow = IntPtr.Zero;
                    Log.AddMessage(String.Format("{0}.END_WM_SETREDRAW {1:X}", this.GetType().Name, window.ToInt64()));
                }
            }
        }
    }
}
