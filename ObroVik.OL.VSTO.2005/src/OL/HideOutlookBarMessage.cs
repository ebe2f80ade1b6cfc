/*
 * Outlook-bar hide message: a VisibleChangeWindowMessage that differs from its siblings only in
 * the name it returns.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
	internal class HideOutlookBarMessage : VisibleChangeWindowMessage {
		public HideOutlookBarMessage(IntPtr receiverHandle, VisibleChangeWindow_EventHandler handler) : base(receiverHandle, handler) {}
		protected override string GetMessageName() {
			return "WM_OBDELIX_OUTLOOK_BAR_HIDE";
		}
	}
}
