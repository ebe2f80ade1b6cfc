/*
 * Runs polling or hook-driven watchers that wait for an application child window and then notify a
 * host window. WatchObject supplies a stop flag with its StoppingWatchObject callback, a pause
 * flag, and a non-reentrant Execute that calls the overridable DoExecute. HostHandleWatchObject
 * adds a replaceable host handle. ShowChildWindowWatchObject asks an IHandleFinder for the child
 * window; once the child has a non-empty rectangle and both it and the host are visible, it posts
 * or sends a ShowChildWindowMessage carrying the item type and then stops itself. Its StopWatch
 * getter also counts down a lifetime, so the watch ends on its own.
 */
using System;
using System.Windows.Forms;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    internal class WatchObject : IDisposable
    {
        /// <summary>
        /// Called with this object each time StopWatch is set to true, before the new value is
        /// stored.
        /// </summary>
        public StoppingWatchObjectEventHandler StoppingWatchObject = null;

        /// <summary>
        /// Re-entrancy guard for Execute; it is cleared in a finally block, so an exception from
        /// DoExecute does not leave it set.
        /// </summary>
        private bool isExecuting = false;
        protected bool _stopWatch = false;
        private bool _pause = false;
        private bool watchEngineIsHook = false;

        public WatchObject()
        {
            Log.AddMessage(this.GetType().Name + ".create");
        }

        /// <summary>
        /// The getter logs on every read while stopped. The setter logs every assignment and calls
        /// StoppingWatchObject for each true value, even when the watch is already stopped.
        /// </summary>
        public virtual bool StopWatch
        {
            get
            {
                if (_stopWatch)
                {
                    Log.AddMessage(this.GetType().Name + ".StopWatch = true");
                }
                return _stopWatch;
            }
            set
            {
                Log.AddMessage(this.GetType().Name + ".SetStopWatch to " + value.ToString());
                if (value)
                {
                    if (StoppingWatchObject != null)
                    {
                        Log.AddMessage(this.GetType().Name + ": call StoppingWatchObject");
                        // Runs before _stopWatch changes, so a handler that reads StopWatch still
                        // sees the previous value.
                        StoppingWatchObject(this);
                    }
                }

                _stopWatch = value;
            }
        }

        public bool Pause
        {
            get
            {
                return _pause;
            }
            set
            {
                _pause = value;
            }
        }

        protected virtual void DoExecute(int Message)
        {
        }

        /// <summary>
        /// A nested call made while DoExecute is running returns at once instead of running again.
        /// </summary>
        public void Execute()
        {
            if (isExecuting)
            {
                return;
            }

            isExecuting = true;
            try
            {
                // Passes 0 as the message because this path is not driven by a hook event.
                DoExecute(0);
            }
            finally
            {
                isExecuting = false;
            }
        }

        public virtual void Dispose()
        {
            Log.AddMessage(this.GetType().Name + ".Dispose");
        }

        public bool WatchEngineIsHook 
        {
            get
            {
                return watchEngineIsHook;
            }
            set
            {
                watchEngineIsHook = value;
            }
        }
    }

    internal class HostHandleWatchObject : WatchObject
    {
        protected IntPtr hostHandle = IntPtr.Zero;

        public IntPtr HostHandle
        {
            get
            {
                return hostHandle;
            }
        }

        /// <summary>
        /// Only replaces the stored handle; nothing else is recalculated.
        /// </summary>
        public void UpdateHostHandle(IntPtr hostHandle)
        {
            this.hostHandle = hostHandle;
        }
    }

    internal class ShowChildWindowWatchObject : HostHandleWatchObject, IProcessHookEvent
    {
        private IHandleFinder _handleFinder = null;
        private ShowChildWindowMessage _showChildWindowMessage = null;
        private int _hostVersion = 0;
        private int _itemType = 0;
        private bool _makePostMessage = false;

        /// <summary>
        /// Number of StopWatch reads left before the watch stops itself; it starts at 500.
        /// </summary>
        private uint lifeTime = 0;
        private IntPtr requiredHandle = IntPtr.Zero;

        public ShowChildWindowWatchObject(IHandleFinder handleFinder, IntPtr receiverHandle, IntPtr hostHandle, int hostVersion, int itemType, bool makePostMessage)
        {
            this._handleFinder = handleFinder;

            this._showChildWindowMessage = new ShowChildWindowMessage(receiverHandle, hostHandle, null);
            this.hostHandle = hostHandle;
            this._hostVersion = hostVersion;
            this._itemType = itemType;
            this._makePostMessage = makePostMessage;
            this.lifeTime = 500;
        }

        /// <summary>
        /// Each read uses up one unit of lifetime. Starting from 500, reads 1 through 500 count it
        /// down to zero, and read 501 sets _stopWatch, so StopWatch returns true from then on.
        /// </summary>
        public override bool StopWatch
        {
            get
            {
                if (lifeTime != 0)
                    lifeTime--;
                else
                    this._stopWatch = true;
                return base.StopWatch;
            }
            set
            {
                base.StopWatch = value;
            }
        }

        /// <summary>
        /// Treats a handle that is not a window, or whose rectangle has zero or negative width or
        /// height, as empty. For example, Left 10 and Right 10 give width 0, so the result is true.
        /// </summary>
        private bool EmptySize(IntPtr handle)
        {
            bool result = false;
            if (WindowsAPI.IsWindow(handle))
            {
                WindowsAPI.RECT screenRect; screenRect = new WindowsAPI.RECT();
                WindowsAPI.GetWindowRect(handle, out screenRect);
                result = (screenRect.Right - screenRect.Left) <= 0 || (screenRect.Bottom - screenRect.Top) <= 0;
            }
            else
                result = true;
            return result;
        }

        /// <summary>
        /// The Message argument is not used. The finder is asked again on every call, and nothing
        /// is sent until the child window is non-empty and both it and the host are visible.
        /// </summary>
        protected override void DoExecute(int Message)
        {
            requiredHandle = _handleFinder.GetAppWindowHandle(this._hostVersion, this._itemType, this.hostHandle);
            if (requiredHandle != IntPtr.Zero)
            {                    
                if (!EmptySize(requiredHandle) && WindowsAPI.IsWindowVisible(requiredHandle) && WindowsAPI.IsWindowVisible(hostHandle))
                {
                    int RESULT = 0;
                    // When posting, RESULT stays 0, so the watch stops right after the post. When
                    // sending, it stops only if the synchronous send returns 0, and any other
                    // result keeps it watching.
                    if (this._makePostMessage)
                        this._showChildWindowMessage.PostMessage(this.hostHandle, (IntPtr)this._itemType);
                    else
                        RESULT = (int)this._showChildWindowMessage.SendMessageSync(this.hostHandle, (IntPtr)this._itemType, Mutexes.SELVERENWatchEngineSendMessage, WatchEngineIsHook);
                    if (RESULT == 0)
                    {
                        Log.AddMessage("ShowChildWindowWatchObject.StopWatch");
                        this.StopWatch = true;
                    }
                }
            }
        }

        public override void Dispose()
        {
            this._handleFinder = null;

            if (this._showChildWindowMessage != null)
            {
                this._showChildWindowMessage.Dispose();
                this._showChildWindowMessage = null;
            }
            base.Dispose();
        }

        #region IProcessHookEvent Members

        /// <summary>
        /// Only WM_WINDOWPOSCHANGED from windows with the class name checked below starts a check.
        /// It calls DoExecute directly, so the isExecuting guard in Execute does not apply here.
        /// </summary>
        public void ProcessHookEvent(IntPtr hWnd, int Message, IntPtr wParam, IntPtr lParam)
        {
            if (Message == WindowsAPI.WM_WINDOWPOSCHANGED)
            {
                string ClassName = WindowsAPI.GetClassName(hWnd);
                if (ClassName == "AfxWndW") DoExecute((Message));
            }
        }

        /// <summary>
        /// Always returns zero; START_WM_SETREDRAW and END_WM_SETREDRAW below do nothing.
        /// </summary>
        public IntPtr WindowHandle { get { return IntPtr.Zero; } }

        public void START_WM_SETREDRAW(IntPtr window) { }

        public void END_WM_SETREDRAW(IntPtr window) { }

        #endregion
    }
}
