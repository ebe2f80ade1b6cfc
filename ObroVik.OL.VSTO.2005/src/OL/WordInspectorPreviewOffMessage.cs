/*
 * Word inspector preview-off message: a VisibleChangeWindowMessage whose only own behaviour is
 * returning its fixed name.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
	internal class WordInspectorPreviewOffMessage : VisibleChangeWindowMessage {
		public WordInspectorPreviewOffMessage(IntPtr receiverHandle, VisibleChangeWindow_EventHandler handler) : base(receiverHandle, handler) {}
		protected override string GetMessageName() {
			return "WM_OBDELIX_WORDINSPPREVIEW_OFF";
		}
	}
}
