/*
 * Outlook-bar show message: a VisibleChangeWindowMessage that differs from its siblings only in
 * the name it returns.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
	internal class ShowOutlookBarMessage : VisibleChangeWindowMessage {
		public ShowOutlookBarMessage(IntPtr receiverHandle, VisibleChangeWindow_EventHandler handler) : base(receiverHandle, handler) {}
		protected override string GetMessageName() {
			return "WM_OBDELIX_OUTLOOK_BAR_SHOW";
		}
	}
}
