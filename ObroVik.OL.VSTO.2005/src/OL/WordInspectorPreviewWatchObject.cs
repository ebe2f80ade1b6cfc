/*
 * Watches the host's reading pane window and reports its visibility changes, with the same state
 * caching as VisibleChangeWindowWatchObject but its own lookup rule and a simpler visibility test.
 * The pairing is crossed: when the pane becomes visible, previewOffMessage is sent, and when it
 * becomes hidden, previewOnMessage is sent. The emulate and resize handles are only stored and
 * exposed through properties; DoExecute does not read them.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL
{
  #region WordInspectorPreviewWatchObject
  internal class WordInspectorPreviewWatchObject : HostHandleWatchObject
  {
    protected WordInspectorPreviewOnMessage previewOnMessage;
    protected WordInspectorPreviewOffMessage previewOffMessage;
    /// <summary>
    /// Last state the host accepted; it starts Unknown and changes only on a zero reply.
    /// </summary>
    protected VisibleState visibleState;
    protected int itemType;
    protected int hostVersion;

    /// <summary>
    /// Visible needs both the pane and the host to be visible. No size check is made, and a zero
    /// handle gives Unvisible.
    /// </summary>
    public virtual VisibleState GetVisibleState(IntPtr windowHandle, IntPtr hostHandle, int hostVersion, int itemType)
    {
      VisibleState Result;
      if (WindowsAPI.IsWindowVisible(windowHandle) && WindowsAPI.IsWindowVisible(hostHandle))
      {
        Result = VisibleState.Visible;
      }
      else
      {
        Result = VisibleState.Unvisible;
      }
      return Result;
    }

    public void SetEmulateData(IntPtr emulateWindowHandle, IntPtr resizeWindowHandle)
    {
      this.emulateWindowHandle = emulateWindowHandle;
      this.resizeWindowHandle = resizeWindowHandle;
    }

    /// <summary>
    /// Resets both handles to zero; SetEmulateData and the two properties write the same fields.
    /// </summary>
    public void ClearEmulateData()
    {
      this.emulateWindowHandle = IntPtr.Zero;
      this.resizeWindowHandle = IntPtr.Zero;
    }

    #region Properties
    protected IHandleFinder handleFinder = null;
    protected IntPtr _windowHandle = IntPtr.Zero;
    private IntPtr emulateWindowHandle = IntPtr.Zero;
    private IntPtr resizeWindowHandle = IntPtr.Zero;

    public IntPtr EmulateWindowHandle
    {
      get
      {
        return this.emulateWindowHandle;
      }
      set
      {
        this.emulateWindowHandle = value;
      }
    }
    public IntPtr ResizeWindowHandle
    {
      get
      {
        return this.resizeWindowHandle;
      }
      set
      {
        this.resizeWindowHandle = value;
      }
    }
    #endregion
    public WordInspectorPreviewWatchObject(IHandleFinder handleFinder,
        WordInspectorPreviewOnMessage previewOnMessage,
        WordInspectorPreviewOffMessage previewOffMessage,
        IntPtr hostHandle, int hostVersion)
    {
      this.handleFinder = handleFinder;
      this.previewOnMessage = previewOnMessage;
      this.previewOffMessage = previewOffMessage;
      this.hostHandle = hostHandle;
      // The item type is fixed to the reading pane whatever the caller watches.
      this.itemType = (int)ObdelixItemType.OlReadingPane;
      this.hostVersion = hostVersion;
      _windowHandle = IntPtr.Zero;
      visibleState = VisibleState.Unknown;
    }

    public override void Dispose()
    {
      this.handleFinder = null;
      if (this.previewOnMessage != null)
      {
        this.previewOnMessage.Dispose();
        this.previewOnMessage = null;
      }
      if (this.previewOffMessage != null)
      {
        this.previewOffMessage.Dispose();
        this.previewOffMessage = null;
      }
      base.Dispose();
    }

    protected override void DoExecute(int Message)
    {
      // Stops when the host is hidden as well as when it is gone.
      bool ExistsHandle = WindowsAPI.IsWindow(hostHandle) && WindowsAPI.IsWindowVisible(hostHandle);
      if (!ExistsHandle)
      { //OL closed or hidden
        Log.AddMessage("WordInspectorPreviewWatchObject.!ExistsHostHandle");
        this.StopWatch = true;
      }
      else
      {
        VisibleState currVisibleState = visibleState;
        // A lookup happens when the state is unknown, which covers the first run and any run where
        // the state was never accepted.
        if (visibleState == VisibleState.Unknown)
        {
          _windowHandle = handleFinder.GetAppWindowHandle(hostVersion, itemType, hostHandle);
        }
        string windowText = ObroVik.Extensions.WindowsAPI.GetWindowText(_windowHandle);
        // A window whose text does not match Envelope triggers another lookup, so one run can look
        // up the handle twice.
        if (!(Globals.CompareOBDELIXStrings(windowText, "Envelope"))) // Envelope == parent PreView
        {
          _windowHandle = handleFinder.GetAppWindowHandle(hostVersion, itemType, hostHandle);
        }
        // Reduces to: a handle was found, or the pane was visible before. In the second case
        // GetVisibleState sees a zero handle and reports Unvisible, so the hidden branch runs.
        if (_windowHandle != IntPtr.Zero ||
                  (currVisibleState == VisibleState.Visible && _windowHandle == IntPtr.Zero))
        {
          VisibleState newVisibleState = GetVisibleState(_windowHandle, hostHandle, hostVersion, itemType);

          bool neededResultVisibleState = !(visibleState == newVisibleState);
          if (neededResultVisibleState)
          {
            int Result2;
            switch (newVisibleState)
            {
              case VisibleState.Visible:
                Log.AddMessage("WordInspectorPreviewWatchObject.previewOffMessage.SendMessage");
                // wParam carries the host handle and lParam the reading pane item type; the state
                // is stored only on a zero reply.
                Result2 = (int)previewOffMessage.SendMessageSync(hostHandle, (IntPtr)itemType,
                    Mutexes.SELVERENWatchEngineSendMessage, WatchEngineIsHook);
                if (Result2 == 0)
                {
                  this.visibleState = newVisibleState;
                }
                break;
              case VisibleState.Unvisible:
                // From Unknown to Unvisible nothing is sent and visibleState stays Unknown, so the
                // lookup repeats on the next call.
                if (currVisibleState == VisibleState.Visible) // not SearchWindow
                {
                  Log.AddMessage("WordInspectorPreviewWatchObject.previewOnMessage.SendMessage");
                  Result2 = (int)previewOnMessage.SendMessageSync(hostHandle, (IntPtr)itemType,
                      Mutexes.SELVERENWatchEngineSendMessage, WatchEngineIsHook);
                  if (Result2 == 0)
                  {
                    this.visibleState = newVisibleState;
                  }
                }
                break;
              default:
                break;
            }
          }
        }

      }
    }

  }
  #endregion WordInspectorPreviewWatchObject
}
