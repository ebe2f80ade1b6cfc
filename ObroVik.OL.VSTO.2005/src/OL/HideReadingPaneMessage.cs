/*
 * Reading-pane hide message; unlike most sibling messages, its name is the text of
 * SubclassMessages.msgReadingPaneHide rather than a literal.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
	internal class HideReadingPaneMessage : VisibleChangeWindowMessage {
		public HideReadingPaneMessage(IntPtr receiverHandle, VisibleChangeWindow_EventHandler handler) : base(receiverHandle, handler) {}
		protected override string GetMessageName() {
			return ObroVik.Extensions.SubclassMessages.msgReadingPaneHide.ToString();
		}
	}
}
