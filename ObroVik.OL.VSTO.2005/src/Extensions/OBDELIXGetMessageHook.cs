/*
 * Tracks IME composition on the creating thread. A WH_GETMESSAGE hook copies each retrieved
 * message into msg and, when composition starts or ends, sets the parent host hook's
 * IsIMEComposition flag. The constructor installs the hook and Dispose removes it.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ObroVik.Extensions
{
  internal class OBDELIXGetMessageHook
  {
    #region Private fields

    protected WindowsAPI.HookProc CallbackDelegate = null;
    protected IntPtr HookHandle = IntPtr.Zero;
    protected WindowsAPI.MSG msg = new WindowsAPI.MSG();
    protected OBDELIXCustomHostHook fParent = null;

    #endregion

    #region Property

    internal OBDELIXCustomHostHook Parent
    {
      get { return fParent; }
    }

    #endregion

    public OBDELIXGetMessageHook()
    {
      // The delegate is held in a field so the garbage collector keeps it alive while native code
      // can still call it.
      CallbackDelegate = new WindowsAPI.HookProc(CallbackFunction);
      HookHandle = WindowsAPI.SetWindowsHookEx(WindowsAPI.HookType.WH_GETMESSAGE, CallbackDelegate, IntPtr.Zero, (int)WindowsAPI.GetCurrentThreadId());
    }

    public void Dispose()
    {
      if (HookHandle != IntPtr.Zero)
        WindowsAPI.UnhookWindowsHookEx(HookHandle);
    }

    #region Protected function

    protected virtual void DefaultHandler(WindowsAPI.MSG message)
    {
      switch (message.message)
      {
        case WindowsAPI.WM_IME_STARTCOMPOSITION:
          if (fParent != null)
            fParent.IsIMEComposition = true;
          break;
        case WindowsAPI.WM_IME_ENDCOMPOSITION:
          if (fParent != null)
            fParent.IsIMEComposition = false;
          break;
        default:
          break;
      }
    }

    protected virtual int CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
    {
      // Other codes must not be processed, but every call is still passed on to the next hook.
      if (code == WindowsAPI.HC_ACTION)
      {
        msg = (WindowsAPI.MSG)Marshal.PtrToStructure(lParam, typeof(WindowsAPI.MSG));
        DefaultHandler(msg);
      }
      return WindowsAPI.CallNextHookEx(HookHandle, code, wParam, lParam);
    }

    #endregion
  }
}
