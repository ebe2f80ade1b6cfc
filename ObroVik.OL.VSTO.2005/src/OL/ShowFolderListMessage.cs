/*
 * Folder-list show message: a VisibleChangeWindowMessage that differs from its siblings only in
 * the name it returns.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
	internal class ShowFolderListMessage : VisibleChangeWindowMessage {
		public ShowFolderListMessage(IntPtr receiverHandle, VisibleChangeWindow_EventHandler handler) : base(receiverHandle, handler) {}
		protected override string GetMessageName() {
			return "WM_OBDELIX_FOLDER_LIST_SHOW";
		}
	}
}
