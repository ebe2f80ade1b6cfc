/*
 * Named window message carrying two window handles, a control window in wParam and a dock window
 * in lParam. ProcessMessage passes both to the handler given at construction.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
    internal class RemoveControlledResizeWindowMessage : CustomWindowMessage {
        private RemoveControlledResizeWindow_EventHandler _handler = null;

        public RemoveControlledResizeWindowMessage(IntPtr receiverHandle, RemoveControlledResizeWindow_EventHandler handler) : base(receiverHandle) {
            if (handler != null) {
                // The handler is assigned rather than combined; a null handler leaves the field
                // null.
                _handler = handler;
            }
        }

        public override void Dispose() {
            base.Dispose();
        }

        protected override string GetMessageName() {
            return  WatchEngineMessages.msgRemoveControlledResizeWindow.ToString();
        }

        /// <summary>
        /// Returns zero after the handler runs. Without a handler it throws instead of dropping the
        /// message.
        /// </summary>
        public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam) {
            IntPtr ControlWindow = wParam;
            IntPtr DockWindow = lParam;

            if (_handler != null) {
                _handler(ControlWindow, DockWindow);
            }
            else {
                throw new Exception("RemoveControlledResizeWindowMessage: handler does not set");
            }

            return IntPtr.Zero;
        }
    }
}
