/*
 * Watches for a mail inspector window inside the host. When one is found with a non-empty size,
 * and both it and the host are visible, it posts ShowChildWindowMessage to the host with the
 * inspector's item type. ProcessHookEvent runs this check on WM_WINDOWPOSCHANGED for windows of
 * class AfxWndW. Watching ends after the first such post, or after StopWatch has been read more
 * than 500 times.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {

internal class ShowChildWindowWatchObjectInAnyMailInspector : 
  HostHandleWatchObject,
  IProcessHookEvent
{
  private const int WM_WINDOWPOSCHANGED = 0x0047;
  private IHandleFinder _handleFinder = null;
  private ShowChildWindowMessage _showChildWindowMessage = null;
  private int _hostVersion = 0;
  private int _itemType = 0;
  private bool _makePostMessage = false;
  // hack to fight the problem OL crashes when closing child window (card, contact, address book)
  private uint lifeTime = 0;
  private IntPtr requiredHandle = IntPtr.Zero;
  public ShowChildWindowWatchObjectInAnyMailInspector(IHandleFinder handleFinder, IntPtr receiverHandle, IntPtr hostHandle, int hostVersion)
  {
    this._handleFinder = handleFinder;
    this._showChildWindowMessage = new ShowChildWindowMessage(receiverHandle, hostHandle, null);
    this.hostHandle = hostHandle;
    this._hostVersion = hostVersion;
    this.lifeTime = 500;
  }
  public override bool StopWatch
  {
    get 
    { // hack fights the problem OL crashes when closing child window (card, contact, address book)
      // Starting from 500, reads one through 500 bring the counter to 0, and the 501st read sets
      // _stopWatch before the base value is returned.
      if (this.lifeTime != 0)
        this.lifeTime--;
      else
        this._stopWatch = true;
      return base.StopWatch; 
    }
    set { base.StopWatch = value; }
  }
  private bool EmptySize(IntPtr handle)
  {
    // Starts true, so a handle that is not a window counts as empty. A rectangle with Left 10 and
    // Right 10 has width 0 and is empty too.
    bool Result = true;
    if (WindowsAPI.IsWindow(handle))
    {
      WindowsAPI.RECT rc = new WindowsAPI.RECT();
      WindowsAPI.GetWindowRect(handle, out rc);
      Result = (rc.Right - rc.Left) <= 0 || (rc.Bottom - rc.Top) <= 0;
    }
    return Result;
  }
  protected override void DoExecute(int Message)
  {
    // Cleared on every run, so the handle is looked up afresh and never reused from an earlier
    // event.
    requiredHandle = IntPtr.Zero;
    if (requiredHandle == IntPtr.Zero)
    {
      requiredHandle = _handleFinder.GetAppWindowHandle(_hostVersion, (int)ObdelixItemType.OlMailInspector, hostHandle);
      if (requiredHandle != IntPtr.Zero)
      {
        Log.AddMessage("Found MailInspector 1");
        _itemType = (int)ObdelixItemType.OlMailInspector;
        this._makePostMessage = true;
      }
    }
    // The word-mail lookup runs only when the mail-inspector lookup found nothing.
    if (requiredHandle == IntPtr.Zero && _hostVersion <= 11)
    { // OL2003 (11) or less
      requiredHandle = _handleFinder.GetAppWindowHandle(_hostVersion, (int)ObdelixItemType.OlWordMailInspector, hostHandle);
      if (requiredHandle != IntPtr.Zero)
      {
        Log.AddMessage("Found WordMailInspector 2");
        _itemType = (int)ObdelixItemType.OlWordMailInspector;
        this._makePostMessage = true;
      }
    }

    if (requiredHandle != IntPtr.Zero)
    {
      // If the window is empty or either window is hidden, nothing is sent and watching continues
      // to the next event.
      if (!EmptySize(requiredHandle) && WindowsAPI.IsWindowVisible(requiredHandle) && WindowsAPI.IsWindowVisible(hostHandle))
      {
        int Result = 0;
        if (_makePostMessage)
        {
          Log.AddMessage("ShowChildWindowWatchObject.ShowChildWindowMessage.PostMessage");
          // wParam carries the host handle and lParam the item type found above.
          _showChildWindowMessage.PostMessage(hostHandle, (IntPtr)_itemType);
        }
        else
        {
          Result = (int)this._showChildWindowMessage.SendMessageSync(hostHandle, (IntPtr)_itemType,
              Mutexes.SELVERENWatchEngineSendMessage, WatchEngineIsHook);
        }
        // Result starts at 0 and the post path leaves it there, so a posted message always ends
        // the watch.
        if (Result == 0)
        {
          Log.AddMessage("ShowChildWindowWatchObject.StopWatch");
          this.StopWatch = true;
        }
      }
    }
  }
  public override void Dispose()
  {
    this._handleFinder = null;
    if (this._showChildWindowMessage != null)
    {
      this._showChildWindowMessage.Dispose();
      this._showChildWindowMessage = null;
    }
    base.Dispose();
  }
  #region IProcessHookEvent
  public void ProcessHookEvent(IntPtr hWnd, int Message, IntPtr wParam, IntPtr lParam)
  {
    // Other messages, and this message on windows of another class, are ignored.
    if (Message == WM_WINDOWPOSCHANGED) 
    {
      string hWndClassName = WindowsAPI.GetClassName(hWnd);
      if (hWndClassName == "AfxWndW")
        this.DoExecute(Message);
    }
  }
  public IntPtr WindowHandle
  {
    get 
    { 
      return IntPtr.Zero;
    }
  }
  public void START_WM_SETREDRAW(IntPtr window)
  {
  }
  public void END_WM_SETREDRAW(IntPtr window)
  {
  }
  #endregion
}
}
