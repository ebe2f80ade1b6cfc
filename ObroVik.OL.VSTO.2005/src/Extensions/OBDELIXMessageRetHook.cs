/*
 * Installs a WH_CALLWNDPROCRET hook, which runs after the window procedure has handled a message.
 * It passes the marshalled CWPRETSTRUCT, holding the message and its result, to an overridable
 * handler that does nothing by default.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ObroVik.Extensions
{
	internal class OBDELIXMessageRetHook
	{
		#region Private fields

		protected WindowsAPI.HookProc CallbackDelegate = null;
		protected IntPtr HookHandle = IntPtr.Zero;
		protected WindowsAPI.WINDOWPOS wpos = new WindowsAPI.WINDOWPOS();

		#endregion

		public OBDELIXMessageRetHook()
		{
			CallbackDelegate = new WindowsAPI.HookProc(CallbackFunction);
			HookHandle = WindowsAPI.SetWindowsHookEx(WindowsAPI.HookType.WH_CALLWNDPROCRET, CallbackDelegate, IntPtr.Zero, (int)WindowsAPI.GetCurrentThreadId());
		}

		/// <summary>
		/// Targets the thread that owns HandleWindowOfThread: GetWindowThreadProcessId returns that
		/// thread's id, and the process id is discarded.
		/// </summary>
		public OBDELIXMessageRetHook(IntPtr HandleWindowOfThread)
		{
			uint lProcessId;
			int lCurrentThreadId = (int)WindowsAPI.GetWindowThreadProcessId(HandleWindowOfThread, out lProcessId);

			CallbackDelegate = new WindowsAPI.HookProc(CallbackFunction);
			HookHandle = WindowsAPI.SetWindowsHookEx(WindowsAPI.HookType.WH_CALLWNDPROCRET, CallbackDelegate, IntPtr.Zero, lCurrentThreadId);
		}

		public void Dispose()
		{
			if (HookHandle != IntPtr.Zero)
				WindowsAPI.UnhookWindowsHookEx(HookHandle);
		}

		#region Protected function

		protected virtual void DefaultHandler(WindowsAPI.CWPRETSTRUCT msg) 
		{
		}

		protected virtual int CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
		{
			// The lParam is read as a CWPRETSTRUCT only for HC_ACTION; every code is then passed
			// on to the next hook.
			if (code == WindowsAPI.HC_ACTION)
			{
				WindowsAPI.CWPRETSTRUCT msg = (WindowsAPI.CWPRETSTRUCT)Marshal.PtrToStructure(lParam, typeof(WindowsAPI.CWPRETSTRUCT));
				DefaultHandler(msg);
			}
			return WindowsAPI.CallNextHookEx(HookHandle, code, wParam, lParam);
		}

		#endregion
	}
}
