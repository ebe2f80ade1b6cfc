/*
 * Defines the custom window messages the watch engine passes between windows. Each class wraps a
 * CustomWindowMessage for one WatchEngineMessages entry, gives its name through GetMessageName and
 * decodes wParam and lParam in ProcessMessage. The show-child-window and refresh-folders messages
 * call a delegate given at construction and set StopProcess. The four service-form messages pass
 * the decoded handles or dock position on to a SelveRenFormsManager, and their Dispose drops that
 * reference. NeedRefreshFoldersMessage also posts its own message as soon as it is built.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    internal class ShowChildWindowMessage : CustomWindowMessage
    {
        /// <summary>
        /// Holds the delegate taken from the constructor argument. It stays null when none is
        /// given, and ProcessMessage then throws when the host matches.
        /// </summary>
        private ShowChildWindow_EventHandler _handler = null;
        /// <summary>
        /// Host window this instance answers for; ProcessMessage compares it with the handle that
        /// arrives in wParam.
        /// </summary>
        private IntPtr _hostHandle = IntPtr.Zero;

        public ShowChildWindowMessage(IntPtr receiverHandle, IntPtr hostHandle, ShowChildWindow_EventHandler handler)
            : base(receiverHandle)
        {
            this._hostHandle = hostHandle;
            // A null handler is skipped rather than combined, so _handler stays null.
            if (handler != null)
            {
                this._handler += handler;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override string GetMessageName()
        {
            return WatchEngineMessages.msgShowChildWindowMessage.ToString();
        }

        /// <summary>
        /// Acts only when wParam equals the stored host handle. For example, host 0x1A0 with wParam
        /// 0x1A0 calls the handler with the item type from lParam and sets StopProcess, while any
        /// other wParam falls through untouched. Returns zero in every case.
        /// </summary>
        public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
        {
            IntPtr window = wParam;
            // lParam carries the item type as an integer, matching the cast the sender makes in
            // ShowChildWindowWatchObject.
            int ItemType = (int)lParam;
            bool EqHWND = (this._hostHandle == window);
            if (EqHWND)
            {
                if (this._handler != null)
                {
                    this._handler(window, ItemType);
                }
                else
                {
                    throw new Exception("ShowChilWindowMessage: handler does not set");
                }
                // StopProcess is set only for a matching host and only after the handler returns;
                // if the handler throws, it stays unset.
                this.StopProcess = true;
            }
            return IntPtr.Zero;
        }
    }

    internal class NeedRefreshFoldersMessage : CustomWindowMessage
    {
        private NeedRefreshFolders_EventHandler _handler = null;

        /// <summary>
        /// ExplorerWindowHandle is not stored; it is only sent as wParam of the message posted
        /// below.
        /// </summary>
        public NeedRefreshFoldersMessage(IntPtr receiverHandle, IntPtr ExplorerWindowHandle, NeedRefreshFolders_EventHandler handler)
            : base(receiverHandle)
        {
            if (handler != null)
            {
                this._handler += handler;
            }
            // The post happens during construction, so building the object is enough to queue a
            // refresh request to receiverHandle.
            WatchEngineMessages.msgNeedRefreshFoldersMessage.PostMessage(receiverHandle, ExplorerWindowHandle, IntPtr.Zero);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override string GetMessageName()
        {
            return WatchEngineMessages.msgNeedRefreshFoldersMessage.ToString();
        }

        /// <summary>
        /// Unlike the show-child message, there is no handle filter here. Every received message
        /// calls the handler with the explorer handle from wParam, or throws if no handler was
        /// given, and then sets StopProcess.
        /// </summary>
        public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
        {
            IntPtr explorerWindowHandle = wParam;
            if (this._handler != null)
            {
                this._handler(explorerWindowHandle);
            }
            else
            {
                throw new Exception("NeedRefreshFoldersMessage: handler does not set");
            }
            this.StopProcess = true;
            return IntPtr.Zero;
        }
    }

    internal class CloseServiceFormForNotWordInspectorMessage : CustomWindowMessage
    {
        /// <summary>
        /// Manager reference that Dispose clears; once it is null, ProcessMessage does nothing.
        /// </summary>
        private SelveRenFormsManager _formsManager = null;

        public CloseServiceFormForNotWordInspectorMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
            : base(receiverHandle)
        {
            this._formsManager = formsManager;
        }

        public override void Dispose()
        {
            this._formsManager = null;
            base.Dispose();
        }

        protected override string GetMessageName()
        {
            return WatchEngineMessages.msgCloseServiceFormForNotWordInspector.ToString();
        }

        /// <summary>
        /// wParam is the inspector window and lParam the service form window, and both go to the
        /// manager unchanged. Returns zero and never sets StopProcess.
        /// </summary>
        public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
        {
            IntPtr inspectorWindowHandle = wParam;
            IntPtr formHwnd = lParam;
            if (this._formsManager != null)
            {
                this._formsManager.OnCloseServiceFormForNotWordInspector(inspectorWindowHandle, formHwnd);
            }
            return IntPtr.Zero;
        }
    }

    internal class InformToShowDockLayoutMessage : CustomWindowMessage
    {
        private SelveRenFormsManager _formsManager = null;

        public InformToShowDockLayoutMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
            : base(receiverHandle)
        {
            this._formsManager = formsManager;
        }

        public override void Dispose()
        {
            this._formsManager = null;
            base.Dispose();
        }

        protected override string GetMessageName()
        {
            return WatchEngineMessages.msgInformToShowDockLayout.ToString();
        }

        /// <summary>
        /// wParam carries the dock position as an integer, and any integer value passes through the
        /// cast to ObdelixDockPosition.
        /// </summary>
        public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
        {            
            ObdelixDockPosition dockPosition = (ObdelixDockPosition)(int)wParam;
            if (this._formsManager != null)
            {
                this._formsManager.DoProcessInformAddinsToShowDockLayouts(dockPosition);
            }
            return IntPtr.Zero;
        }
    }	
	
    internal class CloseFolderViewServiceFormMessage : CustomWindowMessage
    {
        private SelveRenFormsManager _formsManager = null;

        public CloseFolderViewServiceFormMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
            : base(receiverHandle)
        {
            this._formsManager = formsManager;
        }

        public override void Dispose()
        {
            this._formsManager = null;
            base.Dispose();
        }

        protected override string GetMessageName()
        {
            // The name comes from the msgCloseSuperGridServiceForm entry, so senders must use that
            // entry to reach this handler.
            return WatchEngineMessages.msgCloseSuperGridServiceForm.ToString();
        }

        /// <summary>
        /// wParam is the explorer window and lParam the handle passed on as the form to close.
        /// </summary>
        public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
        {
            IntPtr explorerWindowHandle = wParam;
            IntPtr handleToCloseServiceForm = lParam;
            if (this._formsManager != null)
            {
                this._formsManager.OnCloseFolderViewServiceForm(explorerWindowHandle, handleToCloseServiceForm);
            }
            return IntPtr.Zero;
        }
    }

    internal class CloseReadingPaneServiceFormMessage : CustomWindowMessage
    {
        private SelveRenFormsManager _formsManager = null;

        public CloseReadingPaneServiceFormMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
            : base(receiverHandle)
        {
            this._formsManager = formsManager;
        }

        public override void Dispose()
        {
            this._formsManager = null;
            base.Dispose();
        }

        protected override string GetMessageName()
        {
            return WatchEngineMessages.msgCloseReadingPaneServiceForm.ToString();
        }

        /// <summary>
        /// Decodes the parameters the same way as the folder-view message but calls
        /// OnCloseReadingPaneServiceForm.
        /// </summary>
        public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
        {
            IntPtr explorerWindowHandle = wParam;
            IntPtr handleToCloseServiceForm = lParam;
            if (this._formsManager != null)
            {
                this._formsManager.OnCloseReadingPaneServiceForm(explorerWindowHandle, handleToCloseServiceForm);
            }
            return IntPtr.Zero;
        }
    }	
}
