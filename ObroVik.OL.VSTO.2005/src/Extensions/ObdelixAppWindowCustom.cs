/*
 * Wraps an existing control window inside a new child window and forwards size changes to it
 * through custom messages. The constructor creates the wrapper, sizes it to fill the control's
 * parent client area and moves the control into it. WndProc then answers requests for the control
 * handle and resize requests, which it applies to the control on worker threads. Dispose moves the
 * control back. ObdelixAppWindowCustom and ObdelixAppScrollWindow replace a window's procedure
 * with a managed delegate that passes messages on to the previous procedure, and answer a private
 * message with 77 so that a window already hooked this way is not hooked again.
 */
using System;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
    #region ObdelixWMIEmulateWindow

    internal class ObdelixWMIEmulateWindow : NativeWindow,IDisposable
    {

        #region Thread safe call wrappers

	/// <summary>
	/// Static, so it is shared by every instance; it guards fLatestSetPos between the UI thread
	/// that writes it and the worker threads that read it.
	/// </summary>
	private static object lockObject = new object();
        #endregion

        // Handle to control window
        private IntPtr fParentControlHandle;
        private IntPtr fControlHandle;
        private WindowsAPI.WINDOWPOS MainPos;
        private WindowsAPI.RECT fRect;
        private WindowsAPI.RECT fControlRect;
        /// <summary>
        /// OffsetX and OffsetY are subtracted from each requested size in ProcessWMISetPos. For
        /// example, a parent 800 wide holding a control 780 wide gives 800-780-4=16, so a requested
        /// cx of 900 sizes the control to 884.
        /// </summary>
        private int OffsetX = 0;
        private int OffsetY = 0;
        /// <summary>
        /// Stays false until the end of construction, so messages that arrive during CreateHandle
        /// get only default handling.
        /// </summary>
        internal bool fResponse = false;

	public ObdelixWMIEmulateWindow(IntPtr ControlHandle)
	{
		Log.AddMessage("ObdelixWMIEmulateWindow");
		Log.AddIndent();
		try
		{
			CreateParams cp = new CreateParams();
			cp.Caption = Utils.ObdelixWMIEmulateWindowCaption;
			CreateHandle(cp);
			// GWL_STYLE: WS_CHILD | WS_VISIBLE | WS_CLIPSIBLINGS
			WindowsAPI.SetWindowLongCheckUnicode(Handle, -16, new IntPtr(0x54000000));
			fControlHandle = ControlHandle;
			fResponse = true;
			// Only a positive handle is reparented; otherwise the wrapper exists with zero offsets
			// and rectangles and nothing inside it.
			if ((int)fControlHandle > 0)
			{
				WindowsAPI.RECT r;
				WindowsAPI.GetWindowRect(fControlHandle, out r);
				Log.AddMessage("fControlHandle.Rect" + r.ToString());

				// fRect first holds the parent's window rect to derive the offsets, then it is
				// overwritten with the parent's client rect, which is the baseline msgWMIPosChange
				// compares against.
				WindowsAPI.GetWindowRect(WindowsAPI.GetParent(fControlHandle), out fRect);
				Log.AddMessage("Parent.fControlHandle.Rect" + fRect.ToString());

				// Для хорошего пиксилака +4
				OffsetX = fRect.Right - fRect.Left - (r.Right - r.Left) - 4;
				OffsetY = fRect.Bottom - fRect.Top - (r.Bottom - r.Top) - 4;

				// The wrapper becomes a sibling of the control first, so the control can then be
				// moved under it without leaving the parent.
				WindowsAPI.SetParent(Handle, WindowsAPI.GetParent(fControlHandle));

				WindowsAPI.GetClientRect(WindowsAPI.GetParent(fControlHandle), out fRect);
				MainPos.x = 0;
				MainPos.y = 0;
				MainPos.cx = fRect.Right - fRect.Left;
				MainPos.cy = fRect.Bottom - fRect.Top;
				WindowsAPI.SetWindowPosAndRestoreStyle(Handle, IntPtr.Zero, MainPos.x, MainPos.y, MainPos.cx, MainPos.cy, WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE);

				// После ShowWindowAsync(Handle, 1) фокус перейдет на Handle и
				// дальше о ParentControlHandle мы ничего знать не будем. 
				// Сохраняем сейчас.
				fParentControlHandle = WindowsAPI.GetParent(fControlHandle);
				// После изменения родителя фокус может слететь для того чтобы вернуть
				//использовать два этих вызова
				IntPtr f = WindowsAPI.GetFocus();
				WindowsAPI.SetParent(fControlHandle, Handle);
				if (f != WindowsAPI.GetFocus())
				{
					WindowsAPI.SetFocus(f);
				}
                
				WindowsAPI.ShowWindowAsync(Handle, 1);
			// Теперь фокус у нас.

				WindowsAPI.GetClientRect(fControlHandle, out fControlRect);
			}
		}
		finally
		{
			Log.RemoveIndent();
		}
	}

	public void Dispose()
	{
		// The control is moved back only while both the old parent and the control are still
		// windows. The wrapper is then hidden and put under the desktop before its handle is
		// destroyed.
		if (WindowsAPI.IsWindow(fParentControlHandle) && WindowsAPI.IsWindow(fControlHandle))
		{
			WindowsAPI.SetParent(fControlHandle, fParentControlHandle);
		}
		fParentControlHandle = IntPtr.Zero;
		WindowsAPI.ShowWindow(Handle, WindowsAPI.SHOWWINDOW.SW_HIDE);
		WindowsAPI.SetParent(Handle, WindowsAPI.GetDesktopWindow());
		DestroyHandle();
	}

	private WindowsAPI.WINDOWPOS fLatestSetPos;
	private readonly object fSetPosWorkLock = new object();

	/// <summary>
	/// Runs on a new thread for each msgWMISetPos message. It resizes only the control, never
	/// moving it, to the newest requested size minus the offsets.
	/// </summary>
	private void ProcessWMISetPos(object data)
	{
		// One worker at a time, each applying the newest size, so an older size is never applied last.
		// The UI thread never takes fSetPosWorkLock, so a worker waiting on it cannot deadlock.
		lock (fSetPosWorkLock)
		{
			WindowsAPI.WINDOWPOS WP;
			lock (lockObject)
				WP = fLatestSetPos;
			WindowsAPI.SetWindowPosAndRestoreStyle(fControlHandle, IntPtr.Zero, 0, 0, WP.cx - OffsetX, WP.cy - OffsetY, WindowsAPI.SWP_NOMOVE | WindowsAPI.SWP_NOREDRAW | WindowsAPI.SWP_NOACTIVATE | WindowsAPI.SWP_FRAMECHANGED);
		}

	}

	protected override void WndProc(ref Message m)
	{
		// Until construction completes, every message goes straight to default processing.
		if (!fResponse)
		{
			base.WndProc(ref m);
		}
		else
		{
			try
			{
				if (m.Msg == WindowsAPI.WM_NULL)
				{
					Log.AddMessage("ObdelixWMIEmulateWindow.WndProc: Mesaage = NULL");
					base.WndProc(ref m);
					return;
				}
				// The reply carries the wrapped control's handle and skips default processing.
				if (m.Msg == (int)SubclassMessages.msgWMIGetControl)
				{
					m.Result = fControlHandle;
					return;
				}
				// If the parent's client size changed since fRect, the wrapper grows by the same
				// delta: a parent going from 600x400 to 650x420 gives dx=50 and dy=20. Otherwise,
				// if the control's client size changed, the wrapper's current size is set again.
				// The control check sums the width and height differences, so +10 wide and -10
				// high counts as no change. The message still falls through to default processing.
				if (m.Msg == (int)SubclassMessages.msgWMIPosChange)
				{
					WindowsAPI.RECT r, r1;
					WindowsAPI.GetClientRect(fControlHandle, out r);
					int dx, dy;
					Boolean b_DiffControl = ((r.Right - r.Left - (fControlRect.Right - fControlRect.Left) + 
						(r.Bottom - r.Top - (fControlRect.Bottom - fControlRect.Top))) != 0) ? true : false;
					WindowsAPI.GetClientRect(WindowsAPI.GetParent(Handle), out r1);
					dx = r1.Right - r1.Left - (fRect.Right - fRect.Left);
					dy = r1.Bottom - r1.Top - (fRect.Bottom - fRect.Top);
					// Изменились размеры
					if (dx != 0 || dy != 0)
					{
						fRect = r1;
						MainPos.cx = MainPos.cx + dx;
						MainPos.cy = MainPos.cy + dy;
						WindowsAPI.SetWindowPosAndRestoreStyle(Handle, IntPtr.Zero, 0, 0, MainPos.cx, MainPos.cy, WindowsAPI.SWP_NOMOVE | WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE);
					}
					else
					{
						// Изменился размер окна
						if (b_DiffControl)
						{
							fControlRect = r;
							WindowsAPI.SetWindowPosAndRestoreStyle(Handle, IntPtr.Zero, 0, 0, MainPos.cx, MainPos.cy, WindowsAPI.SWP_NOMOVE | WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE);
						}
					}
				}
				// The position is copied under the lock before the thread starts, so each thread
				// reads whatever size is newest when it gets the work lock, not the one that
				// started it.
				if (m.Msg == (int)SubclassMessages.msgWMISetPos)
				{
					lock (lockObject)
						fLatestSetPos = (WindowsAPI.WINDOWPOS)ObdelixMarshal.PtrToWINDOWPOS(m.LParam);
					System.Threading.Thread mt = new System.Threading.Thread(ProcessWMISetPos);
					mt.Start();
				}
				// Returning 1 reports the background as erased, so no default erase takes place.
				if (m.Msg == WindowsAPI.WM_ERASEBKGND)
				{
					m.Result = (IntPtr)1;
					return;
				}
				base.WndProc(ref m);
			}
			catch (Exception e)
			{
                // After logging, the message still gets default handling, so the exception does
                // not leave it unprocessed.
                Log.AddException(e.Message, string.Format("{0}.WndProc({1:x}; {2:x}; {3:x})",
                    GetType().Name, m.Msg, (int)m.WParam, (int)m.LParam));
				base.WndProc(ref m);
			}
		}
	}
    }
    #endregion

    #region ObdelixAppWindowCustom

    internal class ObdelixAppWindowCustom : IDisposable
    {
        // Windows custom procedure: Outlook
        internal IntPtr OldWindowProc = IntPtr.Zero;
        /// <summary>
        /// Built once in the constructor and held in this field, which keeps the delegate reachable
        /// while native code calls it as the window procedure.
        /// </summary>
        internal WindowsAPI.WindowProc NewWindowProcDelegate = null;

        // Handle to control window
        internal IntPtr fHandle = IntPtr.Zero;
        virtual internal IntPtr Handle
        {
            get
            {
                return fHandle;
            }
            set
            {
                fHandle = value;
            }
        }

        private IntPtr fParent = IntPtr.Zero;
        internal IntPtr Parent
        {
            get
            {
                return fParent;
            }
            set
            {
                fParent = value;
            }
        }

        internal IntPtr NewWindowProc = IntPtr.Zero;

        internal ObdelixAppWindowCustom()
        {
            fHandle = IntPtr.Zero;
            NewWindowProcDelegate = new WindowsAPI.WindowProc(MainWndProc);
        }

        public virtual  void Dispose()
        {
            NewWindowProcDelegate = null;
        }

        /// <summary>
        /// The target of the installed delegate; it dispatches to the virtual WndProc so derived
        /// classes can intercept messages.
        /// </summary>
        internal IntPtr MainWndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam)
        {
            return WndProc(hwnd, uMsg, wParam, lParam);
        }

        internal virtual IntPtr WndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam)
        {
            // By default, every message goes to the procedure that was installed before the hook.
            return WindowsAPI.CallWindowProc(OldWindowProc, hwnd, uMsg, wParam, lParam);
        }
    }
    #endregion

    #region ObdelixAppScrollWindow

    internal class ObdelixAppScrollWindow : ObdelixAppWindowCustom, IDisposable
    {
        internal ObdelixAppScrollWindow()
        {
        }

        internal ObdelixAppScrollWindow(IntPtr AHandle)
        {
            Handle = AHandle;
        }

        /// <summary>
        /// Clearing Handle first restores the previous window procedure before base.Dispose drops
        /// the delegate.
        /// </summary>
        public override void Dispose()
        {
            Handle = IntPtr.Zero;
            base.Dispose();
        }


        internal override IntPtr Handle
        {
            get
            {
                return fHandle;
            }

            // Do not use SetProp / GetProp
            set
            {
                // Setting the same handle again does nothing.
                if (fHandle != value)
                {
            		if (value != IntPtr.Zero)
					{
						OldWindowProc = WindowsAPI.GetWindowLongCheckUnicode(value, WindowsAPI.GWL_WNDPROC);
						// The current procedure is asked the private message. A reply of 77 comes
						// only from an ObdelixAppScrollWindow hook already on that window, and in
						// that case this instance does not hook it and leaves fHandle unchanged.
						if (WindowsAPI.CallWindowProc(OldWindowProc, value, (int)SubclassMessages.msgExists, IntPtr.Zero, IntPtr.Zero).ToInt32() != 77)
						{
							WindowsAPI.SetWindowProcCheckUnicode(value, WindowsAPI.GWL_WNDPROC , NewWindowProcDelegate);
							fHandle = value;
						}
						else
							OldWindowProc = IntPtr.Zero;
					}
					else
					{
						// The previous procedure is restored only if one was saved when the hook
						// was installed.
						if (fHandle != IntPtr.Zero && OldWindowProc != IntPtr.Zero)
						{
							WindowsAPI.SetWindowLongCheckUnicode(fHandle, WindowsAPI.GWL_WNDPROC, OldWindowProc);
						}
						fHandle = IntPtr.Zero;
						OldWindowProc = IntPtr.Zero;

					}
				}
            }
        }

        internal override IntPtr WndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam)
        {
			// On WM_SETREDRAW the hook removes itself and returns 0 without passing the message
			// on.
			if (uMsg == WindowsAPI.WM_SETREDRAW)
			{
				Handle = IntPtr.Zero;
				return IntPtr.Zero;
			}
			else if (uMsg == (int)SubclassMessages.msgExists)
			{
				return (IntPtr)77;
			}
			return base.WndProc(hwnd, uMsg, wParam, lParam);
        }

  }
    #endregion
}
