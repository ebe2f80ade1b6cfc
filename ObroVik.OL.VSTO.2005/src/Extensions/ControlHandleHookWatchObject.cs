using System;

namespace ObroVik.Extensions
{
	/// <summary>
	/// A watch object fed by the host's window-procedure hook with the messages of one window
	/// (WindowHandle) that belongs to a host window (HostHandle). The hook drops and disposes it
	/// once StopWatch is set.
	/// </summary>
	internal abstract class ControlHandleHookWatchObject : IProcessHookEvent, IDisposable
	{
		private readonly IntPtr hostHandle;
		private readonly IntPtr windowHandle;

		protected ControlHandleHookWatchObject(IntPtr hostHandle, IntPtr windowHandle)
		{
			this.hostHandle = hostHandle;
			this.windowHandle = windowHandle;
		}

		public IntPtr HostHandle { get { return hostHandle; } }
		public IntPtr WindowHandle { get { return windowHandle; } }
		public bool StopWatch { get; set; }
		public bool WatchEngineIsHook { get; set; }

		public abstract void ProcessHookEvent(IntPtr hWnd, int Message, IntPtr wParam, IntPtr lParam);
		public virtual void START_WM_SETREDRAW(IntPtr window) { }
		public virtual void END_WM_SETREDRAW(IntPtr window) { }
		public virtual void Dispose() { }
	}
}
