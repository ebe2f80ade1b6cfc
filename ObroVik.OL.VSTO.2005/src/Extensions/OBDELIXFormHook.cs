using System;
using System.Runtime.InteropServices;

namespace ObroVik.Extensions
{
	/// <summary>
	/// Mouse hook kept while a form floats over its container. Once MouseCapture is set (the mouse
	/// has left the form), a button press outside the form hides it: the form gets msgHideFloating
	/// and the container msgContainerHideFloating. With keepOnContainerClick, presses on the
	/// container do not count as outside.
	/// </summary>
	internal class OBDELIXFormHook
	{
		private const int WM_NCLBUTTONDOWN = 0x00A1;
		private const int WM_NCRBUTTONDOWN = 0x00A4;
		private const int WM_RBUTTONDOWN = 0x0204;

		protected WindowsAPI.HookProc CallbackDelegate = null;
		protected IntPtr HookHandle = IntPtr.Zero;
		private IntPtr containerHandle;
		private IntPtr formHandle;
		private bool keepOnContainerClick;

		internal bool MouseCapture = false;

		public OBDELIXFormHook(IntPtr ContainerHandle, IntPtr FormHandle, bool KeepOnContainerClick)
		{
			containerHandle = ContainerHandle;
			formHandle = FormHandle;
			keepOnContainerClick = KeepOnContainerClick;
			CallbackDelegate = new WindowsAPI.HookProc(CallbackFunction);
			HookHandle = WindowsAPI.SetWindowsHookEx(WindowsAPI.HookType.WH_MOUSE, CallbackDelegate, IntPtr.Zero, (int)WindowsAPI.GetCurrentThreadId());
		}

		public void Dispose()
		{
			if (HookHandle != IntPtr.Zero)
				WindowsAPI.UnhookWindowsHookEx(HookHandle);
			HookHandle = IntPtr.Zero;
		}

		private static bool IsWithin(IntPtr hWnd, IntPtr parent)
		{
			for (; hWnd != IntPtr.Zero; hWnd = WindowsAPI.GetParent(hWnd))
				if (hWnd == parent)
					return true;
			return false;
		}

		protected virtual int CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
		{
			int msg = wParam.ToInt32();
			if (code == WindowsAPI.HC_ACTION && MouseCapture && (msg == WindowsAPI.WM_LBUTTONDOWN || msg == WM_RBUTTONDOWN || msg == WM_NCLBUTTONDOWN || msg == WM_NCRBUTTONDOWN))
			{
				WindowsAPI.MOUSEHOOKSTRUCT mhs = (WindowsAPI.MOUSEHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(WindowsAPI.MOUSEHOOKSTRUCT));
				if (!IsWithin(mhs.hwnd, formHandle) && !(keepOnContainerClick && IsWithin(mhs.hwnd, containerHandle)))
				{
					MouseCapture = false;
					WindowsAPI.PostMessage(containerHandle, (int)SubclassMessages.msgContainerHideFloating, formHandle, IntPtr.Zero);
					WindowsAPI.PostMessage(formHandle, (int)SubclassMessages.msgHideFloating, IntPtr.Zero, IntPtr.Zero);
				}
			}
			return WindowsAPI.CallNextHookEx(HookHandle, code, wParam, lParam);
		}
	}
}
