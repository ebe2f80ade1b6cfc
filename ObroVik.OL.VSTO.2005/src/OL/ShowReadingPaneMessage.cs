/*
 * Reading-pane show message; unlike most siblings, its name is the text of
 * SubclassMessages.msgReadingPaneShow rather than a literal.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
	internal class ShowReadingPaneMessage : VisibleChangeWindowMessage {
		public ShowReadingPaneMessage(IntPtr receiverHandle, VisibleChangeWindow_EventHandler handler) : base(receiverHandle, handler) {}
		protected override string GetMessageName() {
			return ObroVik.Extensions.SubclassMessages.msgReadingPaneShow.ToString();
		}
	}
}
