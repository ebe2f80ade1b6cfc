/*
 * Watches one window for a host handle and reports when it is no longer shown. Each DoExecute call
 * checks the window. While it is not a live, visible window, the code sends msgWindowEngineHide
 * synchronously to the receiver window. Only a zero reply ends the watch. A nonzero reply leaves
 * StopWatch unset, so the same hide message is sent again on the next DoExecute call.
 */
namespace ObroVik.OL {
using System;
using Extensions;

    internal class ControlHideWindowWatchObject: HostHandleWatchObject
    {
        private IntPtr _windowHandle = IntPtr.Zero;
        /// <summary>
        /// Passed unchanged to the receiver as lParam, and compared with 13 once the watch stops.
        /// </summary>
        private int _itemType = 0;
        private IntPtr _receiverWindowHandle = IntPtr.Zero;

        public IntPtr WindowHandle
        {
            get
            {
                return this._windowHandle;
            }
        }

        public int ItemType
        {
            get
            {
                return this._itemType;
            }
        }

        public IntPtr ReceiverWindowHandle
        {
            get
            {
                return this._receiverWindowHandle;
            }
        }

        public ControlHideWindowWatchObject(IntPtr hostHandle, IntPtr windowHandle, int itemType, IntPtr receiverWindowHandle)
        {
            this.hostHandle = hostHandle;
            this._windowHandle = windowHandle;
            this._itemType = itemType;
            this._receiverWindowHandle = receiverWindowHandle;
        }

        protected override void DoExecute(int Message)
        {
            bool FlagStop = false;
            // A handle that no longer names a window counts as hidden, the same as an existing
            // window that is not visible.
            bool IsVisible = WindowsAPI.IsWindow(this.WindowHandle) && WindowsAPI.IsWindowVisible(this.WindowHandle);
            if (!IsVisible)
            {
                Log.AddMessage("ControlHideWindowWatchObject SendMessage");
                // The receiver gets the watched handle as wParam and the item type as lParam. The
                // reply decides whether watching stops.
                int res = (int)WindowsAPI.SendMessage(this.ReceiverWindowHandle, (int)WatchEngineMessages.msgWindowEngineHide, this.WindowHandle, (IntPtr)this.ItemType);
                if (res == 0)
                {
                    Log.AddMessage("ControlHideWindowWatchObject res == 0");
                    FlagStop = true;
                }
                else
                {
                    Log.AddMessage("ControlHideWindowWatchObject res != 0");
                }
            }
            if (FlagStop)
            {
                if (this.ItemType == 13) // olWordEditor
                {
                    // Posted only after the SendMessage above returned zero. It is queued without
                    // waiting for the receiver.
                    WindowsAPI.PostMessage(this.ReceiverWindowHandle, (int)WatchEngineMessages.msgWordEditorHide, this.WindowHandle, (IntPtr)this.ItemType);
                    Log.AddMessage("post the msgWordEditorHide message");
                }
                Log.AddMessage("ControlHideWindowWatchObject this.StopWatch = true");
                this.StopWatch = true;
            }
        }
    }
}
