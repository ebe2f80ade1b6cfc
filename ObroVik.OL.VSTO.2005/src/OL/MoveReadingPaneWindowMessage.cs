/*
 * Named window message that reports a reading-pane layout change. wParam is the reading-pane
 * window handle and lParam an integer cast back to SelveRenReadingPaneLayout.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
    internal class MoveReadingPaneWindowMessage : CustomWindowMessage {
        private MoveReadingPaneWindow_EventHandler _handler = null;

        public MoveReadingPaneWindowMessage(IntPtr receiverHandle, MoveReadingPaneWindow_EventHandler handler) : base(receiverHandle) {
            if (handler != null) {
                _handler += handler;
            }
        }

        public override void Dispose() {
            base.Dispose();
        }

        protected override string GetMessageName() {
            return "WM_NET_MoveReadingPaneWindowMessage";
        }

        public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam) {
            IntPtr readingPaneWindowHandle = wParam;
            SelveRenReadingPaneLayout readingPaneLayout = (SelveRenReadingPaneLayout)(int)lParam;

            if (_handler != null) {
                // The window kind is fixed to olReadingPaneWindow, so this message only ever
                // reports the reading pane.
                _handler(readingPaneWindowHandle, SelveRenExplorerWindows.olReadingPaneWindow, readingPaneLayout);
            }
            else {
                throw new Exception("MoveReadingPaneWindowMessage: handler does not set");
            }

            return IntPtr.Zero;
        }
    }
}
