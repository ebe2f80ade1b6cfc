/*
 * Listens for new inspector windows on the application's Inspectors collection and creates a
 * per-inspector event sink for each window whose item passes the class check. ConnectTo reads
 * Inspectors by late binding and advises this object on that collection's connection point,
 * keeping the cookie as the connected flag. When NewInspector fires, DoNewInspector calls
 * RegisterInspector. RegisterInspector finds the window handle, reads the current item's Class,
 * picks a sink class by the owner's OutlookVersion, connects the sink and stores it in
 * inspectorList. The forms manager is then told of the new inspector, and the sink is activated.
 * RemoveConnection tears down the stored sinks before unadvising, and its finally block resets the
 * state so ConnectTo can run again.
 */
namespace ObroVik.OL {
  /// <summary>
  /// With no class interface, COM reaches this object only through IInspectorsEvents, the interface
  /// the connection point calls.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class OlInspectorsEvents_SinkHelper : IInspectorsEvents, System.IDisposable {
    /// <summary>
    /// Connection point on the Inspectors collection, not on the application object itself.
    /// </summary>
    System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint;
    int m_Cookie;
    protected SelveRenFormsManager owner;
    /// <summary>
    /// Holds the per-inspector sinks that connected successfully, in registration order.
    /// RemoveConnection disconnects and disposes them and then clears the list.
    /// </summary>
    System.Collections.ArrayList inspectorList;

    #region IDisposable interface

    private bool disposed = false;

    /// <summary>
    /// Releases only the collection and connection point references, guarded by the disposed flag.
    /// Disconnecting the sinks and unadvising happen in RemoveConnection. When RemoveConnection ran
    /// first, the fields are already null and nothing is released here.
    /// </summary>
    public void Dispose() {
      Log.AddMessage("OlInspectorsEvents_SinkHelper.Dispose");
      try {
        if (!disposed) {
          disposed = true;
          if (inspectorsObj != null) Globals.ReleaseComObject(inspectorsObj);
          if (m_oConnectionPoint != null) Globals.ReleaseComObject(m_oConnectionPoint);
        }
      }
      catch (System.Exception exception) {
        ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
      }
    }

    #endregion

    public OlInspectorsEvents_SinkHelper(SelveRenFormsManager owner) {
      inspectorList = new System.Collections.ArrayList();
      m_oConnectionPoint = null;
      m_Cookie = 0;
      this.owner = owner;
    }

    ~OlInspectorsEvents_SinkHelper() {
      Dispose();
    }

    internal SelveRenFormsManager Owner {
      get { return owner; }
    }

    internal SelveRenFormsManager FormsManager {
      get { return Owner; }
    }

    internal System.Collections.ArrayList InspectorList {
      get { return inspectorList; }
    }

    /// <summary>
    /// Inspectors collection read in ConnectTo; released by RemoveConnection or Dispose.
    /// </summary>
    internal object inspectorsObj = null;

    /// <summary>
    /// Returns true only when Advise yields a positive cookie, and returns false at once while
    /// already connected. A null app makes app.GetType() throw; that exception is caught and
    /// logged, and the call gives false.
    /// </summary>
    internal bool ConnectTo(object app) {
      Log.AddMessage("OlInspectorsEvents_SinkHelper.ConnectTo");
      if (m_Cookie != 0) {
        Log.AddWarning("m_Cookie != 0");
        return false;
      }
      try {
        // Reads the property through reflection, so the call is resolved at run time against
        // whatever object is passed in.
        inspectorsObj = app.GetType().InvokeMember("Inspectors", System.Reflection.BindingFlags.GetProperty, null, app, null);
        if (inspectorsObj != null) {
          System.Guid iid = new System.Guid("00063079-0000-0000-C000-000000000046");
          System.Runtime.InteropServices.ComTypes.IConnectionPointContainer container =
            (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)inspectorsObj;
          container.FindConnectionPoint(ref iid, out m_oConnectionPoint);
          if (m_oConnectionPoint != null) {
            m_oConnectionPoint.Advise(this, out m_Cookie);
          }
          container = null;
        }
      }
      catch (System.Exception ex) {
        Log.AddWarning(ex.Message);
        return false;
      }
      return m_Cookie > 0;
    }
    /// <summary>
    /// Each stored sink is disconnected and disposed before this collection's own Unadvise. Any
    /// exception only logs a warning. The finally block still zeroes the cookie, drops the
    /// references and clears the list, so even a partial failure leaves the object ready for a
    /// fresh ConnectTo.
    /// </summary>
    internal void RemoveConnection() {
      Log.AddMessage("OlInspectorsEvents_SinkHelper.RemoveConnection");
      try {
        if ((m_Cookie != 0) && (m_oConnectionPoint != null)) {
          for (int idx = 0; idx < inspectorList.Count; idx++) {
            OlInspectorEvents_BaseLogic logic = (OlInspectorEvents_BaseLogic)inspectorList[idx];
            logic.RemoveConnection();
            logic.Dispose();
          }
          m_oConnectionPoint.Unadvise(m_Cookie);
          Globals.ReleaseComObject(m_oConnectionPoint);
          Globals.ReleaseComObject(inspectorsObj);
        }
      }
      catch (System.Exception ex) { Log.AddWarning(ex.Message); } finally {
        m_Cookie = 0;
        inspectorsObj = null;
        m_oConnectionPoint = null;
        inspectorList.Clear();
      }
    }

    /// <summary>
    /// Returns the connected sink, or null in these cases: the inspector is null, its item class
    /// cannot be read, the class check fails, the sink fails to connect, or anything throws. Only a
    /// non-null result is added to inspectorList.
    /// </summary>
    internal OlInspectorEvents_BaseLogic RegisterInspector(object InspectorObj, bool outsideNotWordInspector) {
      Log.AddMessage("OlInspectorsEvents_SinkHelper.RegisterInspector");
      try {
        OlInspectorEvents_BaseLogic logic = null;
        if (InspectorObj == null) {
          Log.AddWarning("InspectorObj == null");
          return null;
        }

        // The handle is looked up first with false and, if that gives zero, again with true. A
        // failure is only logged and leaves a zero handle, which is still passed to ConnectTo.
        System.IntPtr hwnd = System.IntPtr.Zero;
        try {
          hwnd = OutlookUtils.GetNewInspectorWindowHandle(InspectorObj, Owner.OutlookVersion, false);
          if (hwnd == System.IntPtr.Zero)
            hwnd = OutlookUtils.GetNewInspectorWindowHandle(InspectorObj, Owner.OutlookVersion, true);
        }
        catch (System.Exception ex) {
          Log.AddWarning(ex.Message);
        }

        // -1 marks an unread class. It remains when the item is null or reading Class throws, and
        // registration then stops with null.
        int itemClass = -1;
        object currentItem = null;
        try {
          // Inspectors registered with outsideNotWordInspector set pause 100 ms before their
          // current item is read.
          if (outsideNotWordInspector) {
            Log.AddMessage("RegisterInspector: Thread.Sleep(100)");
            System.Threading.Thread.Sleep(100);
          }
          currentItem = OutlookUtils.GetInspectorCurrentItem(InspectorObj);
          if (currentItem != null)
            itemClass = System.Convert.ToInt32(currentItem.GetType().InvokeMember("Class", System.Reflection.BindingFlags.GetProperty, null, currentItem, null));
          else
            Log.AddWarning("currentItem == null");
        }
        catch (System.Exception ex) {
          Log.AddWarning(ex.Message);
        } finally {
          // The item is released in finally whether or not Class could be read; only the number is
          // kept.
          if (currentItem != null) {
            Globals.ReleaseComObject(currentItem);
            currentItem = null;
          }
        }
        if (itemClass == -1) {
          Log.AddWarning("itemClass == -1");
          return null;
        }

        SelveRenInspectorItemTypes ovalue = SelveRenInspectorItemTypes.olAnyItem;
        // With olAnyItem as the filter, this check decides whether the item class gets a sink.
        // When it fails, logic stays null and null is returned.
        if (Globals.CheckOlInspectorItemTypes(ovalue, itemClass)) {
          object cmdBars = null;
          try {
            cmdBars = (InspectorObj as IOlInspector).CommandBars;
          }
          catch { }
          if (cmdBars != null) {
            Globals.ReleaseComObject(cmdBars);
          }

          // The three versions listed all get the _10 sink; any other value falls back to the base
          // sink class.
          if (Owner.OutlookVersion == OBDELIXOutlookVersion.v2007)
            logic = new OlInspectorEvents_10_SinkHelper(this, outsideNotWordInspector);
          else if (Owner.OutlookVersion == OBDELIXOutlookVersion.v2003)
            logic = new OlInspectorEvents_10_SinkHelper(this, outsideNotWordInspector);
          else if (Owner.OutlookVersion == OBDELIXOutlookVersion.v2002)
            logic = new OlInspectorEvents_10_SinkHelper(this, outsideNotWordInspector);
          else
            logic = new OlInspectorEvents_SinkHelper(this, outsideNotWordInspector);

          // A sink that fails to connect is disposed here, so it never enters the list.
          if (logic.ConnectTo(InspectorObj, hwnd)) {
            inspectorList.Add(logic);
          }
          else {
            logic.Dispose();
            logic = null;
          }
        }

        return logic;
      } catch (System.Exception exception) {
        ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        return null;
      }
    }

    /// <summary>
    /// On success, the arguments are built from the sink's inspector and window handle. The sink
    /// then learns whether the inspector is a Word mail inspector, the forms manager handles the
    /// new inspector, and only after that is the sink activated. On failure, the incoming inspector
    /// reference is released here.
    /// </summary>
    internal void DoNewInspector(object sender, object inspector, bool outsideNotWordInspector) {
      Log.AddMessage("OlInspectorsEvents_ShinkHelper.DoNewInspector");
      try {

        OlInspectorEvents_BaseLogic insp = RegisterInspector(inspector, outsideNotWordInspector);

        if (insp != null) {

          using (SelveRenInspectorArguments e =
              new SelveRenInspectorArguments(Owner, insp.inspectorObj, null, insp.InspectorWindowHandle, SelveRenCodeContext.NewInspector)) {
            insp.SetWordMailInspectorFlag(e.IsWordMailInspector);
            FormsManager.DoInspectorNew(e);
            insp.DoInspectorActivate();
          }
        } else {
          Log.AddWarning("insp == null ");
          Globals.ReleaseComObject(inspector);
        }
      } catch (System.Exception exception) {
        ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
      }
    }

    /// <summary>
    /// This event always passes false for outsideNotWordInspector, so RegisterInspector skips its
    /// 100 ms pause. The work runs inside the mutex block named for this event.
    /// </summary>
    void IInspectorsEvents.NewInspector(object inspector) {
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IInspectorsEvents.NewInspector")) {
        try {
          using (ObroVik.Extensions.WindowsAPI.MutexBlock mb = Mutexes.GetOutlookEventInstance("IInspectorsEvents.NewInspector")) {
            bool outsideNotWordInspector = false;
            DoNewInspector(this, inspector, outsideNotWordInspector);
          }
        } catch (System.Exception exception) {
          ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
      }
    }
  }
}
