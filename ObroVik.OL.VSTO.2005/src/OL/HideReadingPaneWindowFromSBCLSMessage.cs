/*
 * Wraps a named custom window message. Its wParam carries a reading-pane window handle and its
 * lParam an integer explorer type, and both are passed to the handler given at construction.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
    internal class HideReadingPaneWindowFromSBCLSMessage : CustomWindowMessage {
        private HideReadingPaneWindow_EventHandler _handler = null;

        /// <summary>
        /// A null handler is skipped, which leaves _handler null, so ProcessMessage throws for this
        /// instance.
        /// </summary>
        public HideReadingPaneWindowFromSBCLSMessage(IntPtr receiverHandle, HideReadingPaneWindow_EventHandler handler) : base(receiverHandle) {
            if (handler != null) {
                _handler += handler;
            }
        }

        public override void Dispose() {
            base.Dispose();
        }

        protected override string GetMessageName() {
            return ObroVik.Extensions.SubclassMessages.msgReadingPaneHideFromSbcls.ToString();
        }

        /// <summary>
        /// Returns zero after the handler runs. With no handler registered it throws instead of
        /// ignoring the message.
        /// </summary>
        public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam) {
            IntPtr readingPaneWindowHandle = wParam;
            // lParam is narrowed to int before it reaches the handler.
            int ExplorerType = (int)lParam;

            if (_handler != null) {
                _handler(readingPaneWindowHandle, ExplorerType);
            }
            else {
                throw new Exception("HideReadingPaneWindowMessage: handler does not set");
            }

            return IntPtr.Zero;
        }
    }
}
