/*
 * Navigation-pane minimize message: a VisibleChangeWindowMessage whose only own behaviour is
 * returning its fixed name string.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
	internal class MinimizeNavigationPaneMessage : VisibleChangeWindowMessage {
		public MinimizeNavigationPaneMessage(IntPtr receiverHandle, VisibleChangeWindow_EventHandler handler) : base(receiverHandle, handler) {}
		protected override string GetMessageName() {
			return "WM_OBDELIX_NAVIGATION_PANE_MINIMIZE";
		}
	}
}
