/*
 * Installs a WH_MOUSE hook on the current thread, or on the thread that owns a given window, and
 * passes every mouse event on unchanged. Subclasses override CallbackFunction to observe these
 * events.
 */
using System;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
	internal class OBDELIXMouseHook
	{
		#region Private fields
		protected WindowsAPI.HookProc CallbackDelegate = null;
		protected IntPtr HookHandle = IntPtr.Zero;
		protected WindowsAPI.MOUSEHOOKSTRUCT msg = new WindowsAPI.MOUSEHOOKSTRUCT();
		#endregion

		public OBDELIXMouseHook()
		{
			// Storing the delegate keeps it reachable for as long as the native hook may call it.
			CallbackDelegate = new WindowsAPI.HookProc(CallbackFunction);
			HookHandle = WindowsAPI.SetWindowsHookEx(WindowsAPI.HookType.WH_MOUSE, CallbackDelegate, IntPtr.Zero, (int)WindowsAPI.GetCurrentThreadId());
		}

		public OBDELIXMouseHook(IntPtr HandleWindowOfThread)
		{
			uint lProcessId;
			int lCurrentThreadId = (int)WindowsAPI.GetWindowThreadProcessId(HandleWindowOfThread, out lProcessId);

			CallbackDelegate = new WindowsAPI.HookProc(CallbackFunction);
			HookHandle = WindowsAPI.SetWindowsHookEx(WindowsAPI.HookType.WH_MOUSE, CallbackDelegate, IntPtr.Zero, lCurrentThreadId);
		}

		public void Dispose() 
		{
			// Removes the hook only if SetWindowsHookEx returned a handle.
			if (HookHandle != IntPtr.Zero)
				WindowsAPI.UnhookWindowsHookEx(HookHandle);
		}

		#region Protected function

		protected virtual int CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
		{
			return WindowsAPI.CallNextHookEx(HookHandle, code, wParam, lParam);
		}

		#endregion
	}
}
