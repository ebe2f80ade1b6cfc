using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ObroVik.Extensions
{
	/// <summary>
	/// Keyboard hook of the host thread. While a managed form is active (fParent.ActiveFormHandle),
	/// each key is offered to that form through the obdelixKeyFilter command; when the form answers
	/// SendToObdelixForm the key is sent to the focused window directly and withheld from the host,
	/// so the host's accelerators do not see it.
	/// </summary>
	internal class OBDELIXKeyboardHook
	{
		#region Private fields

		protected WindowsAPI.HookProc CallbackDelegate = null;
		protected IntPtr HookHandle = IntPtr.Zero;
		protected OBDELIXCustomHostHook fParent = null;

		#endregion

		public OBDELIXKeyboardHook()
		{
			CallbackDelegate = new WindowsAPI.HookProc(CallbackFunction);
			HookHandle = WindowsAPI.SetWindowsHookEx(WindowsAPI.HookType.WH_KEYBOARD, CallbackDelegate, IntPtr.Zero, (int)WindowsAPI.GetCurrentThreadId());
		}

		public OBDELIXKeyboardHook(IntPtr HandleWindowOfThread)
		{
			uint lProcessId;
			int lCurrentThreadId = (int)WindowsAPI.GetWindowThreadProcessId(HandleWindowOfThread, out lProcessId);

			CallbackDelegate = new WindowsAPI.HookProc(CallbackFunction);
			HookHandle = WindowsAPI.SetWindowsHookEx(WindowsAPI.HookType.WH_KEYBOARD, CallbackDelegate, IntPtr.Zero, lCurrentThreadId);
		}

		public void Dispose()
		{
			if (HookHandle != IntPtr.Zero)
				WindowsAPI.UnhookWindowsHookEx(HookHandle);
		}

		#region Protected function

		protected virtual int CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
		{
			if (code == WindowsAPI.HC_ACTION && fParent != null && fParent.ActiveFormHandle != IntPtr.Zero && !fParent.IsIMEComposition)
			{
				bool released = (lParam.ToInt64() & 0x80000000L) != 0;
				OBDELIXKeyInfo info = new OBDELIXKeyInfo();
				info.Alt = (Control.ModifierKeys & Keys.Alt) != 0;
				info.Control = (Control.ModifierKeys & Keys.Control) != 0;
				info.Shift = (Control.ModifierKeys & Keys.Shift) != 0;
				info.KeyValue = wParam.ToInt32();
				info.KeyCode = (Keys)info.KeyValue;
				info.State = released ? AuditKeyState.csReleased : AuditKeyState.csPressed;
				IntPtr pInfo = Marshal.AllocHGlobal(Marshal.SizeOf(info));
				try
				{
					Marshal.StructureToPtr(info, pInfo, false);
					IntPtr action = WindowsAPI.SendMessage(fParent.ActiveFormHandle, (int)SubclassMessages.msgObdelixCommand, (IntPtr)ObdelixCommand.obdelixKeyFilter, pInfo);
					if (action.ToInt32() == (int)OBDELIXKeyFilterAction.SendToObdelixForm)
					{
						WindowsAPI.SendMessage(WindowsAPI.GetFocus(), released ? 0x0101 : 0x0100, wParam, lParam);
						return 1;
					}
				}
				finally
				{
					Marshal.FreeHGlobal(pInfo);
				}
			}
			return WindowsAPI.CallNextHookEx(HookHandle, code, wParam, lParam);
		}

		#endregion
	}
}
