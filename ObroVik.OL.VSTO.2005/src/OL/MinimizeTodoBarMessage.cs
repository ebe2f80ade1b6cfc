/*
 * To-do bar minimize message: a VisibleChangeWindowMessage that differs from its siblings only in
 * its name.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {
	internal class MinimizeTodoBarMessage : VisibleChangeWindowMessage {
		public MinimizeTodoBarMessage(IntPtr receiverHandle, VisibleChangeWindow_EventHandler handler) : base(receiverHandle, handler) {}
		protected override string GetMessageName() {
			return "WM_OBDELIX_TODO_BAR_MINIMIZE";
		}
	}
}
