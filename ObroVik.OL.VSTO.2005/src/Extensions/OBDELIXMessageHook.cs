/*
 * Installs a WH_CALLWNDPROC hook that sees each message before the window procedure receives it.
 * The message is marshalled into a CWPSTRUCT and handed to an overridable handler, and the base
 * handler ignores it.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ObroVik.Extensions
{
	#region OBDELIXMessageHook

	internal class OBDELIXMessageHook
	{
		#region Private fields

		protected WindowsAPI.HookProc CallbackDelegate = null;
		protected IntPtr HookHandle = IntPtr.Zero;

		#endregion

		public OBDELIXMessageHook()
		{
			CallbackDelegate = new WindowsAPI.HookProc(CallbackFunction);
			HookHandle = WindowsAPI.SetWindowsHookEx(WindowsAPI.HookType.WH_CALLWNDPROC, CallbackDelegate, IntPtr.Zero, (int)WindowsAPI.GetCurrentThreadId());
		}

		/// <summary>
		/// Hooks the thread that owns the given window instead of the calling thread; the process
		/// id returned alongside is not used.
		/// </summary>
		public OBDELIXMessageHook(IntPtr HandleWindowOfThread)
		{
			uint lProcessId;
			int lCurrentThreadId = (int)WindowsAPI.GetWindowThreadProcessId(HandleWindowOfThread, out lProcessId);

			CallbackDelegate = new WindowsAPI.HookProc(CallbackFunction);
			HookHandle = WindowsAPI.SetWindowsHookEx(WindowsAPI.HookType.WH_CALLWNDPROC, CallbackDelegate, IntPtr.Zero, lCurrentThreadId);
		}

		public virtual void Dispose()
		{
			if (HookHandle != IntPtr.Zero)
			{                
				WindowsAPI.UnhookWindowsHookEx(HookHandle);
			}
		}

		#region Protected function

		/// <summary>
		/// Left empty so subclasses can override it to react to messages.
		/// </summary>
		protected virtual void DefaultHandler(WindowsAPI.CWPSTRUCT msg) { ; }

		protected virtual int CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
		{
			if (code == WindowsAPI.HC_ACTION)
			{
				WindowsAPI.CWPSTRUCT msg = (WindowsAPI.CWPSTRUCT)Marshal.PtrToStructure(lParam, typeof(WindowsAPI.CWPSTRUCT));
				DefaultHandler(msg);
			}
			// The call is passed on to the next hook whatever the code.
			return WindowsAPI.CallNextHookEx(HookHandle, code, wParam, lParam);
		}

		#endregion
	}
	#endregion
}
