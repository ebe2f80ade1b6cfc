/*
 * Tracks the size of one window and mirrors size changes onto an emulate window as msgWMIPosChange
 * messages. Each DoExecute call posts the current rectangle while the watched window exists and
 * its width or height changed since the last send. Once the window has been seen and then
 * disappears, the receiver window is told to drop this pairing and the watch stops. A handle that
 * never becomes a window keeps the watch running without any message.
 */
namespace ObroVik.OL {
using System;
using Extensions;

    internal class ControlResizeWindowWatchObject : HostHandleWatchObject
    {
        private IntPtr _emulateWindowHandle = IntPtr.Zero;
        private IntPtr _windowHandle = IntPtr.Zero;
        private IntPtr _receiverWindowHandle = IntPtr.Zero;

        /// <summary>
        /// Stays false until the watched window is first seen, so a handle that is not valid yet
        /// does not end the watch. Nothing resets it to false.
        /// </summary>
        private bool _wasFoundWindowHandle = false;
        public bool WasFoundWindowHandle
        {
            get
            {
                return this._wasFoundWindowHandle;
            }
        }

        /// <summary>
        /// Last rectangle that was sent. It starts all zero, so the first check sends for any
        /// window whose width or height is nonzero.
        /// </summary>
        WindowsAPI.RECT priorWindowRect = new WindowsAPI.RECT();

        public IntPtr EmulateWindowHandle
        {
            get
            {
                return this._emulateWindowHandle;
            }
        }

        public IntPtr WindowHandle
        {
            get
            {
                return this._windowHandle;
            }
        }

        public IntPtr ReceiverWindowHandle
        {
            get
            {
                return this._receiverWindowHandle;
            }
        }

        public ControlResizeWindowWatchObject(IntPtr hostHandle, IntPtr emulateWindowHandle, IntPtr windowHandle, IntPtr receiverWindowHandle)
        {
            this.hostHandle = hostHandle;
            this._emulateWindowHandle = emulateWindowHandle;
            this._windowHandle = windowHandle;
            this._receiverWindowHandle = receiverWindowHandle;
        }

        protected override void DoExecute(int Message)
        {
            bool isWindow = WindowsAPI.IsWindow(this.WindowHandle);
            if (isWindow)
            {
                this._wasFoundWindowHandle = true;
                this.SendSizeToEmulateWindow(true);
            }
            if ((!isWindow) && this.WasFoundWindowHandle)
            {
                this.NotifyRemoveControlledResizeWindow();
                this.StopWatch = true;
            }
        }

        public void SendSizeToEmulateWindow(bool PostMessage)
        {
            if (WindowsAPI.IsWindow(this.WindowHandle) && WindowsAPI.IsWindow(this.EmulateWindowHandle))
            {
                WindowsAPI.RECT newWindowRect;
                WindowsAPI.GetWindowRect(this.WindowHandle, out newWindowRect);
                // Packs Left into the high 16 bits and Top into the low 16 bits. For example, Left
                // 100 and Top 50 give 100*65536+50 = 6553650, and Right/Bottom are packed the same
                // way. The value named lParam goes in the message's first parameter slot and
                // wParam in the second.
                int lParam = (newWindowRect.Left << 16) + newWindowRect.Top;
                int wParam = (newWindowRect.Right << 16) + newWindowRect.Bottom;
                // Only a change in width or height sends. A move that keeps the size sends
                // nothing, and priorWindowRect is updated only when a message goes out.
                if ((newWindowRect.Right - newWindowRect.Left != priorWindowRect.Right - priorWindowRect.Left) ||
                    (newWindowRect.Bottom - newWindowRect.Top != priorWindowRect.Bottom - priorWindowRect.Top))
                {
                    // True queues the message and returns at once, as DoExecute uses it. False
                    // blocks in SendMessage until the emulate window has handled it.
                    if (PostMessage)
                    {
                        priorWindowRect = newWindowRect;
                        WindowsAPI.PostMessage(this.EmulateWindowHandle, (int)SubclassMessages.msgWMIPosChange,
                            (IntPtr)lParam, (IntPtr)wParam);
                    }
                    else
                    {
                        priorWindowRect = newWindowRect;
                        WindowsAPI.SendMessage(this.EmulateWindowHandle, (int)SubclassMessages.msgWMIPosChange,
                            (IntPtr)lParam, (IntPtr)wParam);
                    }
                }
            }
        }

        void NotifyRemoveControlledResizeWindow()
        {
            // The receiver gets the host handle as wParam and the emulate window handle as lParam.
            WindowsAPI.SendMessage(this.ReceiverWindowHandle, (int)WatchEngineMessages.msgRemoveControlledResizeWindow,
                        this.HostHandle, this.EmulateWindowHandle);
        }
    }
}
