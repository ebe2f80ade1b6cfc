/*
 * Window-message handlers, each pairing a message name from GetMessageName with a ProcessMessage
 * that unpacks wParam and lParam, passes them on and returns an IntPtr reply to the sender. The
 * first group forwards to a delegate and throws when no delegate was given, except
 * VisibleChangeWindowMessage, which drops the message instead. The second group forwards to a
 * SelveRenFormsManager and replies zero when that reference is null; where such a class overrides
 * Dispose, it clears the reference before calling the base. Senders must pack the parameters in
 * the order each ProcessMessage reads them, and that order is not the same for every class.
 */
using System;
using System.Runtime.InteropServices;
using ObroVik.Extensions;

namespace ObroVik.OL
{
  internal class AddSearchEngineMessage : CustomWindowMessage
  {
    /// <summary>
    /// Stays null unless the constructor gets a non-null handler; += on the null field simply
    /// stores that handler.
    /// </summary>
    private Window_EventHandler _handler = null;

    public AddSearchEngineMessage(IntPtr receiverHandle, Window_EventHandler handler)
      : base(receiverHandle)
    {
      // A null handler is accepted here; the failure shows only when a message arrives and
      // ProcessMessage throws.
      if (handler != null)
        this._handler += handler;
    }
    protected override string GetMessageName()
    {
      // The message name is the string form of this WatchEngineMessages member, so sender and
      // receiver must agree on that member.
      return WatchEngineMessages.msgAddSearchEngine.ToString();
    }

    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      if (this._handler != null)
        this._handler(wParam, 0);
      else
        throw new Exception("AddSearchEngineMessage: handler does not set");
      // Replies zero once the handler returns; an exception from the handler propagates to the
      // caller of ProcessMessage.
      return IntPtr.Zero;
    }
  }
  internal class ShowSearchWindowMessage : CustomWindowMessage
  {
    private Window_EventHandler _handler = null;

    public ShowSearchWindowMessage(IntPtr receiverHandle, Window_EventHandler handler)
      : base(receiverHandle)
    {
      if (handler != null)
      {
        this._handler += handler;
      }
    }
    public override void Dispose()
    {
      base.Dispose();
    }
    protected override string GetMessageName()
    {
      return WatchEngineMessages.msgSearchWindowEngineShow.ToString();
    }

    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      // wParam carries the window handle and lParam the host version narrowed to int; both go to
      // the handler unchanged.
      IntPtr WindowHandle = wParam;
      int hostVersion = (int)lParam;
      if (this._handler != null)
      {
        this._handler(WindowHandle, hostVersion);
      }
      else
      {
        throw new Exception("ShowSearchWindowMessage: handler does not set");
      }
      return IntPtr.Zero;
    }

  }
  internal class HideSearchWindowMessage : CustomWindowMessage
  {
    private Window_EventHandler _handler = null;

    public HideSearchWindowMessage(IntPtr receiverHandle, Window_EventHandler handler)
      : base(receiverHandle)
    {
      if (handler != null)
      {
        this._handler += handler;
      }
    }
    public override void Dispose()
    {
      base.Dispose();
    }
    protected override string GetMessageName()
    {
      return WatchEngineMessages.msgSearchWindowEngineHide.ToString();
    }

    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      // Unpacks the same window-handle and host-version pair as ShowSearchWindowMessage; only the
      // message name tells show from hide.
      IntPtr WindowHandle = wParam;
      int hostVersion = (int)lParam;
      if (this._handler != null)
      {
        this._handler(WindowHandle, hostVersion);
      }
      else
      {
        throw new Exception("ShowSearchWindowMessage: handler does not set");
      }
      return IntPtr.Zero;
    }

  }




  internal class DeleteEmulateWindowMessage : CustomWindowMessage
  {
    private DeleteEmulateWindow_EventHandler _handler = null;

    public DeleteEmulateWindowMessage(IntPtr receiverHandle, DeleteEmulateWindow_EventHandler handler)
      : base(receiverHandle)
    {
      if (handler != null)
        this._handler += handler;
    }
    public override void Dispose()
    {
      base.Dispose();
    }
    protected override string GetMessageName()
    {
      return WatchEngineMessages.msgDeleteEmulateWindow.ToString();
    }
    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      // Parameters are read crosswise: lParam becomes the first handler argument and wParam the
      // second, the app window. A sender must therefore put the app window in wParam.
      IntPtr WindowHandle = lParam;
      IntPtr AppWindowHandle = wParam;
      if (this._handler != null)
        this._handler(WindowHandle, AppWindowHandle);
      else
        throw new Exception("ShowSearchWindowMessage: handler does not set");
      return IntPtr.Zero;
    }

  }

  internal class HideWindowMessage : CustomWindowMessage
  {
    private Window_EventHandler _handler = null;

    public HideWindowMessage(IntPtr receiverHandle, Window_EventHandler handler)
      : base(receiverHandle)
    {
      if (handler != null)
        this._handler += handler;
    }
    public override void Dispose()
    {
      base.Dispose();
    }
    protected override string GetMessageName()
    {
      return WatchEngineMessages.msgWindowEngineHide.ToString();
    }
    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      // Same layout as the search-window messages: window handle in wParam, host version in
      // lParam.
      IntPtr WindowHandle = wParam;
      int hostVersion = (int)lParam;
      if (this._handler != null)
        this._handler(WindowHandle, hostVersion);
      else
        throw new Exception("HideWindowMessage: handler does not set");
      return IntPtr.Zero;
    }

  }
  internal class WordEditorHideMessage : CustomWindowMessage
  {
    private Window_EventHandler _handler = null;

    public WordEditorHideMessage(IntPtr receiverHandle, Window_EventHandler handler)
      : base(receiverHandle)
    {
      if (handler != null)
        this._handler += handler;
    }
    public override void Dispose()
    {
      base.Dispose();
    }
    protected override string GetMessageName()
    {
      return WatchEngineMessages.msgWordEditorHide.ToString();
    }
    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      // Unpacked like HideWindowMessage; only the message name differs.
      IntPtr WindowHandle = wParam;
      int hostVersion = (int)lParam;
      if (this._handler != null)
        this._handler(WindowHandle, hostVersion);
      else
        throw new Exception("WordEditorHideMessage: handler does not set");
      return IntPtr.Zero;
    }

  }
  /// <summary>
  /// Abstract and without GetMessageName, so each subclass supplies the name while sharing this
  /// unpacking.
  /// </summary>
  internal abstract class VisibleChangeWindowMessage : CustomWindowMessage
  {
    private VisibleChangeWindow_EventHandler _handler = null;
    public VisibleChangeWindowMessage(IntPtr receiverHandle, VisibleChangeWindow_EventHandler handler)
        : base(receiverHandle)
    {
      if (handler != null)
      {
        this._handler += handler;
      }
    }
    
    public override void Dispose()
    {
      base.Dispose();
    }
    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      IntPtr WindowHandle = wParam;
      int hostVersion = (int)lParam;
      // Unlike the concrete delegate messages, a missing handler is not an error here: the message
      // is dropped and zero returned.
      if (this._handler != null)
        this._handler(WindowHandle, hostVersion);
      return IntPtr.Zero;
    }

  }
  internal class FindOutsideInspectorMessage : CustomWindowMessage
  {
    /// <summary>
    /// Reply codes read by the sender: 0 when the manager reports success, 99 when it reports
    /// failure.
    /// </summary>
    internal const int SuccessProcessNewOutsideInspector = 0;
    internal const int DidNotGetCurrentItem = 99;

    /// <summary>
    /// Set by the constructor and cleared by Dispose; when null, every message gets a zero reply.
    /// </summary>
    private SelveRenFormsManager _formsManager = null;
    public FindOutsideInspectorMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
        : base(receiverHandle)
    {
      this._formsManager = formsManager;
    }
    protected override string GetMessageName()
    {
      // A literal name, not one from the shared message tables, so the sending side must use
      // exactly this string.
      return "WM_OBDELIX_FIND_OUTSIDE_INSPECTOR";
    }

    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      Log.AddMessage("FindOutsideInspectorMessage.ProcessMessage");
      if (this._formsManager != null)
      {
        // The manager's bool picks the reply: true gives 0, false gives 99.
        if (_formsManager.DoFindOutSideInspectorMessage())
        {
          Log.AddMessage("FindOutsideInspectorMessage.SuccessProcessNewOutsideInspector");
          return (IntPtr)SuccessProcessNewOutsideInspector;
        }
        else
        {
          Log.AddMessage("FindOutsideInspectorMessage.DidNotGetCurrentItem");
          return (IntPtr)DidNotGetCurrentItem;
        }
      }
      else return IntPtr.Zero;
    }
    public override void Dispose()
    {
      // Dropping the reference makes any later ProcessMessage reply zero instead of calling the
      // manager.
      this._formsManager = null;
      base.Dispose();
    }
  }
  internal class CTPVisibleChangedMessage : CustomWindowMessage
  {
    private SelveRenFormsManager _formsManager = null;
    public CTPVisibleChangedMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
        : base(receiverHandle)
    {
      this._formsManager = formsManager;
    }

    protected override string GetMessageName()
    {
      // Uses the Name of the SubclassMessages entry rather than its ToString, unlike the other
      // subclass messages here.
      return SubclassMessages.msgCTPVisibleChanged.Name;
    }

    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      if (this._formsManager != null)
      {
        ADXCTPVisibleParams pars = new ADXCTPVisibleParams();
        // lParam must point to an ADXCTPVisibleParams in this process's memory. PtrToStructure
        // copies it into a new managed value that replaces the one created above, and the manager
        // gets that copy.
        pars = (ADXCTPVisibleParams)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(ADXCTPVisibleParams));
        _formsManager.DoCTPVisibleChanged(pars);
      }
      return IntPtr.Zero;
    }
  }
  internal class UpdateLatestKnownActualInspectorsCountMessage : CustomWindowMessage
  {
    private SelveRenFormsManager _formsManager = null;
    public UpdateLatestKnownActualInspectorsCountMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
        : base(receiverHandle)
    {
      this._formsManager = formsManager;
    }
    protected override string GetMessageName()
    {
      return "WM_OBDELIX_UPDATE_LATEST_KNOWN_INSPECTORS_COUNT";
    }

    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      // Neither parameter is used; the message only triggers SetLatestKnownActualInspectorsCount.
      if (this._formsManager != null)
        this._formsManager.SetLatestKnownActualInspectorsCount();
      return IntPtr.Zero;
    }

    public override void Dispose()
    {
      this._formsManager = null;
      base.Dispose();
    }
  }
  internal class GetActualInspectorsCountMessage : CustomWindowMessage
  {
    private SelveRenFormsManager _formsManager = null;
    public GetActualInspectorsCountMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
        : base(receiverHandle)
    {
      this._formsManager = formsManager;
    }
    protected override string GetMessageName()
    {
      return "WM_OBDELIX_GET_ACTUAL_INSPECTORS_COUNT";
    }

    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      if (this._formsManager != null)
        return (IntPtr)this._formsManager.ActualInspectorsCount;
      return IntPtr.Zero;
    }

    public override void Dispose()
    {
      this._formsManager = null;
      base.Dispose();
    }
  }

  internal class DestroyEmbededWindowMessage : CustomWindowMessage
  {
    private SelveRenFormsManager _formsManager = null;
    public DestroyEmbededWindowMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
        : base(receiverHandle)
    {
      this._formsManager = formsManager;
    }
    protected override string GetMessageName()
    {
      return SubclassMessages.msgObdelixDestroyEmbededWindow.ToString();
    }

    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      if (this._formsManager != null)
      {
        // Both parameters go to the manager unchanged, and the reply is zero whether or not a
        // manager is set.
        this._formsManager.OnDestroyEmbededWindow(wParam, lParam);
        return IntPtr.Zero;
      }
      else return IntPtr.Zero;
    }

    public override void Dispose()
    {
      this._formsManager = null;
      base.Dispose();
    }
  }

  internal class StartTransactionMessage : CustomWindowMessage
  {
    private SelveRenFormsManager _formsManager = null;
    public StartTransactionMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
        : base(receiverHandle)
    {
      this._formsManager = formsManager;
    }
    protected override string GetMessageName()
    {
      return SubclassMessages.msgStartTransaction.ToString();
    }

    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      if (this._formsManager != null)
      {
        // wParam selects the transaction kind and lParam the item it applies to. A value matching
        // neither case is ignored and still gets a zero reply.
        Transaction transaction = (Transaction)(int)wParam;
        IntPtr item = lParam;
        switch (transaction)
        {
          case Transaction.RefreshInspectorTab:
            _formsManager.OnStartRefreshInspectorTabTransaction(item);
            break;
          case Transaction.HookTransaction:
            _formsManager.OnStartHookTransaction(item);
            break;
        }
        return IntPtr.Zero;
      }
      else
      {
        return IntPtr.Zero;
      }
    }

    public override void Dispose()
    {
      this._formsManager = null;
      base.Dispose();
    }
  }
  internal class EndTransactionMessage : CustomWindowMessage
  {
    private SelveRenFormsManager _formsManager = null;
    public EndTransactionMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
        : base(receiverHandle)
    {
      this._formsManager = formsManager;
    }
    protected override string GetMessageName()
    {
      return SubclassMessages.msgEndTransaction.ToString();
    }

    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      if (this._formsManager != null)
      {
        // Mirrors StartTransactionMessage: the same Transaction value in wParam and the same item
        // in lParam route to the matching end handler.
        Transaction transaction = (Transaction)(int)wParam;
        IntPtr item = lParam;
        switch (transaction)
        {
          case Transaction.RefreshInspectorTab:
            _formsManager.OnEndRefreshInspectorTabTransaction(item);
            break;
          case Transaction.HookTransaction:
            _formsManager.OnEndHookTransaction(item);
            break;
        }
        return IntPtr.Zero;
      }
      else
      {
        return IntPtr.Zero;
      }
    }

    public override void Dispose()
    {
      this._formsManager = null;
      base.Dispose();
    }
  }
  internal class RegionCloseButtonClickMessage : CustomWindowMessage
  {
    private SelveRenFormsManager _formsManager = null;
    public RegionCloseButtonClickMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
        : base(receiverHandle)
    {
      this._formsManager = formsManager;
    }
    protected override string GetMessageName()
    {
      return SubclassMessages.msgObdelixCloseButtonClick.ToString();
    }

    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      if (this._formsManager != null)
      {
        // Only wParam is read, as the item handed to DoRegionCloseButtonClick; lParam is ignored.
        IntPtr item = wParam;
        _formsManager.DoRegionCloseButtonClick(item);
      }
      return IntPtr.Zero;
    }

    public override void Dispose()
    {
      this._formsManager = null;
      base.Dispose();
    }
  }
  internal class ManagerCommandMessage : CustomWindowMessage
  {
    private SelveRenFormsManager _formsManager = null;
    public ManagerCommandMessage(IntPtr receiverHandle, SelveRenFormsManager formsManager)
        : base(receiverHandle)
    {
      this._formsManager = formsManager;
    }
    protected override string GetMessageName()
    {
      return SubclassMessages.msgObdelixManagerCommand.ToString();
    }

    public override IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam)
    {
      if (this._formsManager != null)
        return _formsManager.DoManagerCommandReceive(wParam, lParam);
      return IntPtr.Zero;
    }

    public override void Dispose()
    {
      this._formsManager = null;
      base.Dispose();
    }
  }
}
