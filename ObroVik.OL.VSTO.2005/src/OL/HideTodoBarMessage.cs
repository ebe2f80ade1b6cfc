/*
 * Specializes the visible-change window message by supplying its own name; the handle and handler
 * pass unchanged to the base.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
	internal class HideTodoBarMessage : VisibleChangeWindowMessage {
		public HideTodoBarMessage(IntPtr receiverHandle, VisibleChangeWindow_EventHandler handler) : base(receiverHandle, handler) {}
		/// <summary>
		/// Returns a fixed string, so every instance reports the same name.
		/// </summary>
		protected override string GetMessageName() {
			return "WM_OBDELIX_TODO_BAR_HIDE";
		}
	}
}
