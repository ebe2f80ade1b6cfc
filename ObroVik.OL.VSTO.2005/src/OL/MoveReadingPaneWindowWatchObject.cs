/*
 * Watches one reading-pane window and reports when it moves between a right and a bottom layout.
 * Each WM_WINDOWPOSCHANGED of that window runs DoExecute. If the pane is gone, hidden or empty,
 * the watch stops. Otherwise, while the host window is in the foreground, CurrentLayout classifies
 * the pane from window rectangles, and a change to a layout other than Off is sent synchronously
 * to the host before the stored layout is re-measured. The static SetRedrawWindow, set and cleared
 * by the START/END_WM_SETREDRAW pair, is shared by all instances and is passed to every visibility
 * check.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
    internal class MoveReadingPaneWindowWatchObject : WatchObject, IProcessHookEvent {

        /// <summary>
        /// Static, so one value is shared by every instance. START_WM_SETREDRAW sets it to the
        /// reading-pane handle, END_WM_SETREDRAW resets it to zero, and it is passed to
        /// IsWindowVisibleSetRedraw.
        /// </summary>
        public static IntPtr SetRedrawWindow = IntPtr.Zero;

        int _hostVersion;
        MoveReadingPaneWindowMessage _moveReadingPaneWindowMessage = null;
        IntPtr _hostHandle = IntPtr.Zero;
        IntPtr _readingPaneWindowHandle = IntPtr.Zero;
        IntPtr _msoDockTopWindowHandle = IntPtr.Zero;

        /// <summary>
        /// Last layout stored by SetLayout; DoExecute compares fresh measurements against it to
        /// detect a move.
        /// </summary>
        private SelveRenReadingPaneLayout readingPaneLayout = SelveRenReadingPaneLayout.Off;
        bool ReadingPaneLayoutInitialized = false;

        /// <summary>
        /// Parent of the reading pane, captured by START_WM_SETREDRAW. END_WM_SETREDRAW only resets
        /// the state when it is called with this same window.
        /// </summary>
        protected IntPtr ReadingPaneHandleThatGetWMSETREDRAW = IntPtr.Zero;

        public MoveReadingPaneWindowWatchObject(int hostVersion, IntPtr receiverHandle, IntPtr hostHandle, IntPtr readingPaneWindowHandle, IntPtr MsoDockTopWindowHandle) {
            _hostVersion = hostVersion;
            // Created without a handler; in this class it is only used to send the layout message
            // to the host.
            _moveReadingPaneWindowMessage = new MoveReadingPaneWindowMessage(receiverHandle, null);
            _hostHandle = hostHandle;
            _readingPaneWindowHandle = readingPaneWindowHandle;
            _msoDockTopWindowHandle = MsoDockTopWindowHandle;
            // Measures the starting layout so that the first position change is compared against a
            // real value.
            SetLayout();

            Log.AddMessage(String.Format("MoveReadingPaneWindowWatchObject {0:X} ", (int)_readingPaneWindowHandle));
        }

        public override void Dispose() {
            Log.AddMessage(String.Format("MoveReadingPaneWindowWatchObject.Dispose {0:X} ", (int)_readingPaneWindowHandle));
            if (_moveReadingPaneWindowMessage != null) {
                _moveReadingPaneWindowMessage.Dispose();
                _moveReadingPaneWindowMessage = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Re-measures the layout and marks it as set. It runs at construction and again after each
        /// reported change.
        /// </summary>
        private void SetLayout() {
            readingPaneLayout = CurrentLayout(_hostVersion, _readingPaneWindowHandle, _msoDockTopWindowHandle);
            ReadingPaneLayoutInitialized = true;
            Log.AddMessage("MoveReadingPaneWindowWatchObject.SetLayout " + readingPaneLayout.ToString());
        }

        /// <summary>
        /// Classifies the pane as Right, Bottom or Off from window rectangles alone. A pane whose
        /// top lies close to the top of a reference area counts as Right; otherwise it counts as
        /// Bottom.
        /// </summary>
        public static SelveRenReadingPaneLayout CurrentLayout(int HostVersion, IntPtr readingPaneWindowHandle, IntPtr msoDockTopWindowHandle) {
            WindowsAPI.RECT rectReadingPane = new WindowsAPI.RECT();
            WindowsAPI.GetWindowRect(readingPaneWindowHandle, out rectReadingPane);

            // Before v2010 the reference is the pane's parent window, and a top edge within 100
            // pixels of the parent's top means Right. Example: parent top 50 and pane top 120 give
            // 70 < 100, so Right; pane top 400 gives 350, so Bottom.
            if (HostVersion < (int)OBDELIXHostVersion.v2010) {
                if (!WindowsAPI.IsWindow(readingPaneWindowHandle)) {
                    return SelveRenReadingPaneLayout.Off;
                }

                IntPtr hOutlookMainWindow = WindowsAPI.GetParent(readingPaneWindowHandle);
                WindowsAPI.RECT rectOutlookMainWindow = new WindowsAPI.RECT();
                WindowsAPI.GetWindowRect(hOutlookMainWindow, out rectOutlookMainWindow);

                if (hOutlookMainWindow == IntPtr.Zero) {
                    return SelveRenReadingPaneLayout.Off;
                }
                if (Math.Abs(rectReadingPane.Top - rectOutlookMainWindow.Top) < 100) {
                    return SelveRenReadingPaneLayout.Right;
                }
                return SelveRenReadingPaneLayout.Bottom;
            } else {
                // From v2010 on the reference is the bottom edge of the MsoDockTop window. Without
                // that handle, or when the pane does not count as visible, the result is Off.
                if (msoDockTopWindowHandle == IntPtr.Zero) {
                    return SelveRenReadingPaneLayout.Off;
                }
                if (!WindowsAPI.IsWindowVisibleSetRedraw(readingPaneWindowHandle, SetRedrawWindow)) {
                    return SelveRenReadingPaneLayout.Off;
                }
                WindowsAPI.RECT rectDockTop = new WindowsAPI.RECT();
                WindowsAPI.GetWindowRect(msoDockTopWindowHandle, out rectDockTop);

                int TopMargin = 0;
                // The pane's top margin is clamped to zero when it is negative, then subtracted
                // from the gap before the comparison.
                TopMargin = Utils.GetSize(readingPaneWindowHandle, OBDELIXWindowLayout.Top);
                if (TopMargin < 0) {
                    TopMargin = 0;
                }

                // Example: dock bottom 150, pane top 175 and margin 10 give 25 - 10 = 15 < 20, so
                // Right. With pane top 300 the result is 140, so Bottom.
                if (Math.Abs(rectReadingPane.Top - rectDockTop.Bottom) - TopMargin < 20) {
                    return SelveRenReadingPaneLayout.Right;
                }
                return SelveRenReadingPaneLayout.Bottom;
            }
        }

        /// <summary>
        /// Returns true when the handle is no longer a window, or when its width plus height is
        /// zero or less; both cases are logged.
        /// </summary>
        private bool EmptySize(IntPtr handle) {
            bool isEmptySize = false;

            if (WindowsAPI.IsWindow(handle)) {
                WindowsAPI.RECT rect = new WindowsAPI.RECT();
                WindowsAPI.GetWindowRect(handle, out rect);
                isEmptySize = (((rect.Right - rect.Left) + (rect.Bottom - rect.Top)) <= 0);
                if (isEmptySize) {
                    Log.AddMessage(String.Format("MoveReadingPaneWindowWatchObject.EmptySize: Right - Left = {0}, Bottom - Top = {1}", rect.Right - rect.Left, rect.Bottom - rect.Top));
                }
            } else {
                Log.AddMessage(String.Format("MoveReadingPaneWindowWatchObject.EmptySize: IsNotWindow {0:X}", (int)handle));
                isEmptySize = true;
            }

            return isEmptySize;
        }


        /// <summary>
        /// Stops watching once the pane is gone, hidden or empty. If the layout was never set, it
        /// sets it and returns. Otherwise it reports a layout change to the host.
        /// </summary>
        protected override void DoExecute(int Message) {
            if (!WindowsAPI.IsWindow(_readingPaneWindowHandle) || !WindowsAPI.IsWindowVisibleSetRedraw(_readingPaneWindowHandle, SetRedrawWindow) || EmptySize(_readingPaneWindowHandle)) {
                Log.AddMessage(String.Format("MoveReadingPaneWindowWatchObject StopWatch IsWindow = {0}, IsWindowVisible = {1}, EmptySize = {2}", WindowsAPI.IsWindow(_readingPaneWindowHandle), WindowsAPI.IsWindowVisible(_readingPaneWindowHandle), EmptySize(_readingPaneWindowHandle)));
                StopWatch = true;
                return;
            }
            // This branch only measures, so a change is reported on a later call at the earliest.
            if (!ReadingPaneLayoutInitialized) {
                SetLayout();
                return;
            }

            IntPtr CurrenntForeground = WindowsAPI.GetForegroundWindow();

            // The layout is only checked while the host window is in the foreground, so moves made
            // while another window is active are not reported at that time.
            if (CurrenntForeground == _hostHandle)  {
                SelveRenReadingPaneLayout newLayout = CurrentLayout(_hostVersion, _readingPaneWindowHandle, _msoDockTopWindowHandle);
                // A switch to Off is never reported and leaves the stored layout unchanged, so the
                // next layout other than Off is compared with the last one that was not Off.
                if (readingPaneLayout != newLayout && newLayout != SelveRenReadingPaneLayout.Off) {
                    Log.AddMessage("MoveReadingPaneWindowWatchObject: " + readingPaneLayout.ToString() + "->" + newLayout.ToString());
                    // The new layout travels in lParam, matching the cast in
                    // MoveReadingPaneWindowMessage.ProcessMessage. The send mutex and the
                    // WatchEngineIsHook flag are passed along.
                    _moveReadingPaneWindowMessage.SendMessageSync(_hostHandle, (IntPtr)(int)newLayout, Mutexes.SELVERENWatchEngineSendMessage, WatchEngineIsHook);
                    // Re-measuring after the send stores the window's current state rather than
                    // the value that was sent.
                    SetLayout();
                }

            }
        }

        /// <summary>
        /// Only WM_WINDOWPOSCHANGED for the watched reading pane triggers a check; other windows
        /// and messages are ignored.
        /// </summary>
        public void ProcessHookEvent(IntPtr hWnd, int Message, IntPtr wParam, IntPtr lParam) {
            switch (Message) {
                case WindowsAPI.WM_WINDOWPOSCHANGED:
                    if (_readingPaneWindowHandle == hWnd) {
                        DoExecute(Message);
                    }
                    return;
            }
        }

        public IntPtr HostHandle {
            get {
                return _hostHandle;
            }
        }

        public IntPtr WindowHandle {
            get {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Acts only on Outlook 2010 and only while no window is recorded. Both branches take the
        /// reading pane's parent. If that parent is the window starting the redraw suspension, the
        /// shared SetRedrawWindow becomes the reading pane.
        /// </summary>
        public void START_WM_SETREDRAW(IntPtr window)
		{
			if (SelveRenFormsManager.Singleton.OutlookVersion == OBDELIXOutlookVersion.v2010)
			{
                if (SetRedrawWindow == IntPtr.Zero)
                {
                    if (ObroVik.Extensions.WindowsAPI.x64)
                    {
                        ReadingPaneHandleThatGetWMSETREDRAW = ObroVik.Extensions.WindowsAPI.GetParent(_readingPaneWindowHandle);
                    }
                    else
                    {
                        ReadingPaneHandleThatGetWMSETREDRAW = ObroVik.Extensions.WindowsAPI.GetParent(_readingPaneWindowHandle);
                    }

                     if (window == ReadingPaneHandleThatGetWMSETREDRAW)
                    {
                        SetRedrawWindow = _readingPaneWindowHandle;

                        Log.AddMessage(String.Format("{0}.START_WM_SETREDRAW {1:X}", this.GetType().Name, window.ToInt64()));
                    }
                        
                }
            }
        }
		/// <summary>
		/// Resets both the shared SetRedrawWindow and the stored parent, but only when that same
		/// parent ends its redraw suspension.
		/// </summary>
		public void END_WM_SETREDRAW(IntPtr window)
		{
			if (SelveRenFormsManager.Singleton.OutlookVersion == OBDELIXOutlookVersion.v2010)
			{
                if (window == ReadingPaneHandleThatGetWMSETREDRAW)
                {
                    ReadingPaneHandleThatGetWMSETREDRAW = IntPtr.Zero;
                    SetRedrawWindow = IntPtr.Zero;
                    Log.AddMessage(String.Format("{0}.END_WM_SETREDRAW {1:X}", this.GetType().Name, window.ToInt64()));
                }
			}
        }
    }
}
