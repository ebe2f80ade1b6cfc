/*
 * Shared base for application-level event sinks. ConnectTo stores the application COM object,
 * treats it as an IConnectionPointContainer, looks up the connection point whose interface id the
 * subclass supplies through GetGUID, and advises this object on it. The returned cookie doubles as
 * the connected flag, so a second ConnectTo is refused until RemoveConnection unadvises and zeroes
 * it. RemoveConnection and Dispose both release the connection point and the application object
 * and null the fields, so whichever runs first does the releasing. DoQuit forwards quit events to
 * the forms manager that owns the sink.
 */
namespace ObroVik.OL {
  /// <summary>
  /// With no class interface, COM reaches this object only through the event interfaces the
  /// subclasses implement, which is what the connection point calls into.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public abstract class OlApplicationEvents_BaseLogic : System.IDisposable {
    /// <summary>
    /// Set by FindConnectionPoint in ConnectTo; released and nulled by RemoveConnection or Dispose.
    /// </summary>
    System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint;
    /// <summary>
    /// Advise cookie; zero means not connected, and ConnectTo returns false at once while it is
    /// non-zero.
    /// </summary>
    int m_Cookie;
    protected SelveRenFormsManager formsManager;
    /// <summary>
    /// Subclasses return the interface id as a string; ConnectTo parses it with the Guid
    /// constructor, so a malformed string throws there and ConnectTo returns false.
    /// </summary>
    protected abstract string GetGUID();

    #region IDisposable interface

    /// <summary>
    /// Makes Dispose release the COM references at most once, even when a subclass finalizer calls
    /// it again after an explicit call.
    /// </summary>
    private bool disposed = false;

    public void Dispose() {
      Log.AddMessage("OlExplorerEvents_BaseLogic.Dispose");
      if (!disposed) {
        disposed = true;
        if (m_oConnectionPoint != null) {
          Globals.ReleaseComObject(m_oConnectionPoint);
          m_oConnectionPoint = null;
        }
        if (application != null) {
          Globals.ReleaseComObject(application);
          application = null;
        }
        formsManager = null;
      }
    }

    #endregion

    /// <summary>
    /// hostVersion is accepted but not stored; the cookie starts at zero so the first ConnectTo may
    /// proceed.
    /// </summary>
    public OlApplicationEvents_BaseLogic(SelveRenFormsManager owner, string hostVersion) {
      Log.AddMessage("OlApplicationEvents_BaseLogic");
      m_oConnectionPoint = null;
      m_Cookie = 0;
      this.formsManager = owner;
    }
    
    internal SelveRenFormsManager FormsManager {
      get { return formsManager; }
    }

    private object application;

    internal object _Application {
      get { return application; }
    }

    /// <summary>
    /// Returns true only when Advise produced a positive cookie. A null application leaves the
    /// cookie at zero and gives false. An exception, such as a failed cast or lookup, is logged and
    /// gives false.
    /// </summary>
    internal bool ConnectTo(object application) {
      Log.AddMessage("OlApplicationEvents_BaseLogic.ConnectTo");
      if (m_Cookie != 0) {
        Log.AddWarning("m_Cookie != 0");
        return false;
      }
      try {
        if (application != null) {
          this.application = application;
          System.Guid iid = new System.Guid(GetGUID());
          System.Runtime.InteropServices.ComTypes.IConnectionPointContainer container =
            (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)this.application;
          container.FindConnectionPoint(ref iid, out m_oConnectionPoint);
          if (m_oConnectionPoint != null) {
            // This object is passed as the sink, so the source calls the event interface methods
            // on it; the cookie it returns is what Unadvise needs later.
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
    /// Does nothing unless both a cookie and a connection point are held. A failing Unadvise is
    /// reported but does not stop the release of both references. Zeroing the cookie lets ConnectTo
    /// run again.
    /// </summary>
    internal void RemoveConnection() {
      Log.AddMessage("OlExplorerEvents_BaseLogic.RemoveConnection");
      try {
        if ((m_Cookie != 0) && (m_oConnectionPoint != null)) {
          try {
            m_oConnectionPoint.Unadvise(m_Cookie);
          }
          catch (System.Exception exception) {
            ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
          }
          if (m_oConnectionPoint != null) {
            Globals.ReleaseComObject(m_oConnectionPoint);
            m_oConnectionPoint = null;
            m_Cookie = 0;
          }
          if (application != null) {
            Globals.ReleaseComObject(application);
            application = null;
          }
        }
      }
      catch (System.Exception exception) {
        ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
      }
    }

    /// <summary>
    /// Exceptions from the forms manager are reported here rather than propagated back to the COM
    /// caller that raised the event.
    /// </summary>
    internal void DoQuit() {
      Log.AddMessage("OlApplicationEvents_BaseLogic.DoQuit");
      try {
        formsManager.DoApplicationQuit(this);
      }
      catch (System.Exception exception) {
        ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
      }
    }
  }
}
