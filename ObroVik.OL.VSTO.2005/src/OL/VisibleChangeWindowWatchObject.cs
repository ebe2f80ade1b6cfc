/*
 * Abstract watcher that tracks whether one app window of a given item type, found through
 * IHandleFinder under the host, is visible, and tells the host through a show or hide message each
 * time that changes. ProcessHookEvent runs DoExecute on WM_SHOWWINDOW and WM_WINDOWPOSCHANGED.
 * DoExecute re-resolves the window when NeedFindHandle asks, computes the current state with the
 * overridable size and visibility checks, and compares it with visibleState. visibleState advances
 * only when the host replies zero, so a refused message is retried on the next event. Subclasses
 * supply the redraw callbacks and may replace the virtual checks.
 */
using System;
using System.Runtime.InteropServices;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    internal abstract class VisibleChangeWindowWatchObject : HostHandleWatchObject,
        IProcessHookEvent
    {
        private const int WM_SHOWWINDOW = 0x0018;
        private const int WM_WINDOWPOSCHANGED = 0x0047;
        /// <summary>
        /// Reply a subclassed window gives to msgGetAppWindowPos after filling in the WINDOWPOS;
        /// any other reply means the returned data is not used.
        /// </summary>
        private const int SubclassedDataResult = 77;

        #region VisibleChangeWindowWatchObject.Properties
        protected VisibleChangeWindowMessage showWindowMessage;
        protected VisibleChangeWindowMessage hideWindowMessage;
        protected VisibleState visibleState;
        protected int itemType;
        protected int hostVersion;
        #endregion VisibleChangeWindowWatchObject.Properties

        public abstract void START_WM_SETREDRAW(IntPtr window);
        public abstract void END_WM_SETREDRAW(IntPtr window);
        public virtual bool NeedFindHandle(IntPtr windowHandle, VisibleState visibleState, int hostVersion)
        {
            // Asks for a new lookup when the state is not yet known, when hostVersion is 9 and the
            // window was visible, or when the cached handle, a zero handle included, is no longer
            // a live window.
            bool neededFindHandle = ((visibleState == VisibleState.Unknown) || ((hostVersion == 9) &&
                    (visibleState == VisibleState.Visible))) || !WindowsAPI.IsWindow(windowHandle);
            return neededFindHandle;
        }
        /// <summary>
        /// Asks the window itself for its size. An unmanaged WINDOWPOS goes out synchronously with
        /// msgGetAppWindowPos, and only a reply of 77 lets the returned cx and cy decide, with zero
        /// width or height meaning empty. Any other reply returns currentState unchanged.
        /// </summary>
        internal static bool SubclassedEmptySize(IntPtr windowHandle, bool currentState)
        {
            WindowsAPI.WINDOWPOS wp = new WindowsAPI.WINDOWPOS();
            IntPtr m_lParam = ObdelixMarshal.NewPtr(wp);
            try
            {
                Marshal.StructureToPtr(wp, m_lParam, false);
                int Result = (int)WindowsAPI.SendMessage(windowHandle, (int)SubclassMessages.msgGetAppWindowPos, IntPtr.Zero, m_lParam);
                if (Result == SubclassedDataResult)
                {
                    wp = ObdelixMarshal.PtrToWINDOWPOS(m_lParam);
                    return wp.cx == 0 || wp.cy == 0;
                }
                return currentState;
            }
            finally
            {
                // Runs even when the send throws, so the buffer from NewPtr is released on every
                // path.
                Marshal.FreeHGlobal(m_lParam);
            }
        }

        /// <summary>
        /// Empty means a zero-sized rectangle, or, on hostVersion 12 and up, a navigation pane or
        /// to-do bar 50 or less wide, confirmed by the window's own report. For example, a pane 40
        /// wide looks empty by its rectangle, but a subclassed reply of 77 with cx 40 and cy 300
        /// turns the result false; without a 77 reply it stays true.
        /// </summary>
        public static bool OutlookWindowEmptySize(IntPtr windowHandle, int hostVersion, int itemType)
        {
            // A handle that is not a window stays false here and skips the subclassed check.
            bool bResult = false;

            if (WindowsAPI.IsWindow(windowHandle))
            {
                WindowsAPI.RECT rc = new WindowsAPI.RECT();
                WindowsAPI.GetWindowRect(windowHandle, out rc);
                bResult = rc.Right - rc.Left <= 0 || rc.Bottom - rc.Top <= 0;

                if (hostVersion >= 12)
                {
                    switch ((ObdelixItemType)itemType)
                    {
                        case ObdelixItemType.OlNavigationPane:
                        case ObdelixItemType.OlTodoBar:
                            // navigation pane in outlook 2007 can be unvisible by resize it to minimum
                            bool loc_bResult = (rc.Right - rc.Left <= 50);
                            // Same as bResult || loc_bResult: the width test can only turn a
                            // non-empty result into empty.
                            bResult = bResult ? bResult : loc_bResult;
                            break;
                    }
                }
            }
            if (bResult)
            {
                bool loc_bResult = SubclassedEmptySize(windowHandle, bResult);
                // Inside this branch bResult is true, so the window's own report decides the final
                // value.
                bResult = bResult ? loc_bResult : false;
            }
            return bResult;
        }

        public virtual bool EmptySize(IntPtr windowHandle, int hostVersion, int itemType)
        {
            return OutlookWindowEmptySize(windowHandle, hostVersion, itemType);
        }

        public virtual VisibleState GetVisibleState(IntPtr windowHandle, IntPtr hostHandle, int hostVersion, int itemType)
        {
            VisibleState Result;
            bool bEmptySize = EmptySize(windowHandle, hostVersion, itemType);
            // Uses SetRedrawWindow, which is zero unless a subclass assigns it. Visible requires a
            // non-empty window, this check passing and a visible host, all together.
            bool MsgResult = WindowsAPI.IsWindowVisibleSetRedraw(windowHandle, SetRedrawWindow);
            bool bVisibleWindowHandle = WindowsAPI.IsWindowVisible(hostHandle);
            if (!bEmptySize && MsgResult != false && bVisibleWindowHandle)
            {
                Result = VisibleState.Visible;
            }
            else
            {
                Result = VisibleState.Unvisible;
            }
            return Result;
        }

        /// <summary>
        /// Out-parameter wrapper over GetVisibleState. DoExecute calls this method, so overriding
        /// it changes how the new state is produced.
        /// </summary>
        public virtual void SetCurrentVisibleState(out VisibleState currentVisibleState, IntPtr windowHandle, IntPtr hostHandle, int hostVersion, int itemType)
        {
            currentVisibleState = GetVisibleState(windowHandle, hostHandle, hostVersion, itemType);
        }
        #region VisibleChangeWindowWatchObject
        protected IHandleFinder handleFinder = null;
        protected IntPtr _windowHandle = IntPtr.Zero;
        protected IntPtr SetRedrawWindow = IntPtr.Zero;
        public VisibleChangeWindowWatchObject(IHandleFinder handleFinder,
            VisibleChangeWindowMessage showWindowMessage, VisibleChangeWindowMessage hideWindowMessage,
            IntPtr hostHandle, int itemType, int hostVersion)
        {
            this.handleFinder = handleFinder;
            this.showWindowMessage = showWindowMessage;
            this.hideWindowMessage = hideWindowMessage;
            this.hostHandle = hostHandle;
            this.itemType = itemType;
            this.hostVersion = hostVersion;
            _windowHandle = IntPtr.Zero;
            visibleState = VisibleState.Unknown;
        }

        public override void Dispose()
        {
            this.handleFinder = null;
            if (this.showWindowMessage != null)
            {
                this.showWindowMessage.Dispose();
                this.showWindowMessage = null;
            }
            if (this.hideWindowMessage != null)
            {
                this.hideWindowMessage.Dispose();
                this.hideWindowMessage = null;
            }
            base.Dispose();
        }

        protected virtual IntPtr SendShowMessageSync(IntPtr wParam, IntPtr lParam)
        {
            return showWindowMessage.SendMessageSync(wParam, lParam,
                Mutexes.SELVERENWatchEngineSendMessage, WatchEngineIsHook);
        }

        protected virtual IntPtr SendHideMessageSync(IntPtr wParam, IntPtr lParam)
        {
            // When the host is hidden, the hide notice goes out as a plain SendMessage, without
            // the mutex and hook flag.
            if (WindowsAPI.IsWindowVisible(hostHandle))
            {
                return hideWindowMessage.SendMessageSync(wParam, lParam,
                    Mutexes.SELVERENWatchEngineSendMessage, WatchEngineIsHook);
            }
            else
            {
                return hideWindowMessage.SendMessage(wParam, lParam);
            }
        }

        protected override void DoExecute(int Message)
        {
            bool ExistsHandle = WindowsAPI.IsWindow(hostHandle);
            if (!ExistsHandle)
            { // OL closed
                this.StopWatch = true;
            }
            else
            {
                // Snapshot taken before the lookup below can reset visibleState, so the hide
                // branch still knows whether the window was shown before.
                VisibleState currVisibleState = visibleState;
                if (NeedFindHandle(_windowHandle, visibleState, hostVersion))
                {
                    _windowHandle = handleFinder.GetAppWindowHandle(hostVersion, itemType, hostHandle);
                    if (this.visibleState == VisibleState.Visible && _windowHandle == IntPtr.Zero)
                    { // hide window when hostVersion = 9 and windowHandle is no valid
                        Log.AddMessage(this.GetType().Name + ".hideWindowMessage.SendMessageSync(NeedFindHandle)");
                        this.SendHideMessageSync(hostHandle, (IntPtr)itemType);
                    }
                    // Reset after every lookup, so the comparison below sees a change and
                    // re-announces the state: Visible sends show, and Unvisible sends hide only if
                    // the snapshot was Visible.
                    visibleState = VisibleState.Unknown; 
                }
                if (_windowHandle != IntPtr.Zero)
                {
                    VisibleState newVisibleState;
                    this.SetCurrentVisibleState(out newVisibleState, _windowHandle, hostHandle, hostVersion, itemType);
                    // Nothing is sent while the computed state matches the stored one.
                    bool neededResultVisibleState = !(visibleState == newVisibleState);
                    if (neededResultVisibleState)
                    {
                        int Result2;
                        switch (newVisibleState)
                        {
                            case VisibleState.Visible:
                                Log.AddMessage(this.GetType().Name + ".showWindowMessage.SendMessage");
                                Result2 = (int)this.SendShowMessageSync(hostHandle, (IntPtr)itemType);
                                // A non-zero reply leaves visibleState as it was, so the same
                                // message is tried again on the next hook event.
                                if (Result2 == 0)
                                {
                                    this.visibleState = newVisibleState;
                                }
                                break;
                            case VisibleState.Unvisible:
                                // Going from Unknown to Unvisible sends nothing and leaves
                                // visibleState Unknown, so the next event looks up the handle
                                // again.
                                if (currVisibleState == VisibleState.Visible) // not SearchWindow
                                {
                                    Log.AddMessage(this.GetType().Name + ".hideWindowMessage.SendMessage");
                                    Result2 = (int)this.SendHideMessageSync(hostHandle, (IntPtr)itemType);
                                    if (Result2 == 0)
                                    {
                                        this.visibleState = newVisibleState;
                                    }
                                }
                                break;
                            default:
                                break;
                        }

                    }
                }
            }
        }
        #endregion VisibleChangeWindowWatchObject

        #region IProcessHookEvent Members

        public void ProcessHookEvent(IntPtr hWnd, int Message, IntPtr wParam, IntPtr lParam)
        {
            // Only these two messages trigger a check; hWnd, wParam and lParam are not examined.
            switch (Message)
            {
                case WM_SHOWWINDOW:
                case WM_WINDOWPOSCHANGED:
                    DoExecute(Message);
                    return;
                default:
                    break;
            }
        }
        public IntPtr WindowHandle
        {
            get
            {
                return IntPtr.Zero;
            }
        }
        #endregion
    }
}
