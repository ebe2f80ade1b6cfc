/*
 * Event sink for one explorer window's _10 event interface, built on the explorer base logic that
 * holds the connection and the explorer reference. Each handler is wrapped in a LogEvent scope.
 * Handlers that do work also run inside a MutexBlock that Mutexes.GetOutlookEventInstance returns
 * for the event's name and that is disposed when the handler finishes. Inside that block they
 * build SelveRenExplorerArguments from owner.Owner and the current explorer, pass them to the
 * matching forms manager method, and dispose them when that call returns. Exceptions are reported
 * through ExceptionManager, and every int handler returns 0. Sizing, moving, copy and cut events
 * are only logged.
 */
namespace ObroVik.OL {

    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class OlExplorerEvents_10_SinkHelper : OlExplorerEvents_BaseLogic, IExplorerEvents_10 {
    /// <summary>
    /// owner is the explorers sink; handlers read owner.Owner to build their argument objects.
    /// </summary>
    public OlExplorerEvents_10_SinkHelper(OlExplorersEvents_SinkHelper owner) : base (owner) {}
    ~OlExplorerEvents_10_SinkHelper() { 
      Dispose();
    }

    /// <summary>
    /// Interface id for this explorer's connection point; it must match IExplorerEvents_10
    /// implemented below.
    /// </summary>
    protected override string GetGUID() {
      return "0006300F-0000-0000-C000-000000000046";
    }

    /// <summary>
    /// Activation goes to DoExplorerActivate in the base logic, not to the forms manager directly,
    /// and runs inside the mutex scope.
    /// </summary>
    int IExplorerEvents_10.Activate() { 
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("Event IExplorerEvents_10.Activate")) {
        try {
          // The MutexBlock is disposed before the LogEvent, so the logged scope encloses the whole
          // locked section.
          using (ObroVik.Extensions.WindowsAPI.MutexBlock mb = Mutexes.GetOutlookEventInstance("Event IExplorerEvents_10.Activate")) {
            DoExplorerActivate();
          }
        }
        catch (System.Exception exception) {
          ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
      }
      return 0;
    }
               
    /// <summary>
    /// Builds arguments for the current explorer in the folder-event context so the forms manager
    /// can react to the folder now shown.
    /// </summary>
    int IExplorerEvents_10.FolderSwitch() {
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.FolderSwitch")) {
        try {
          using (ObroVik.Extensions.WindowsAPI.MutexBlock mb = Mutexes.GetOutlookEventInstance("IExplorerEvents_10.FolderSwitch")) {
            using (SelveRenExplorerArguments e = new SelveRenExplorerArguments(owner.Owner, _Explorer, SelveRenCodeContext.FolderEvent)) {
              FormsManager.DoExplorerFolderSwitch(e);
            }
          }
        }
        catch (System.Exception exception) {
          ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
      }
      return 0;
    }
    /// <summary>
    /// Two argument objects are built: e for the explorer as it is now and e1 for the folder being
    /// switched to, so the forms manager sees both. newFolder is released right after that call,
    /// while both argument objects are still in scope. This handler never sets cancel.
    /// </summary>
    int IExplorerEvents_10.BeforeFolderSwitch(object newFolder, ref bool cancel) {
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("Event IExplorerEvents_10.BeforeFolderSwitch")) {
        try {
          using (ObroVik.Extensions.WindowsAPI.MutexBlock mb = Mutexes.GetOutlookEventInstance("Event IExplorerEvents_10.BeforeFolderSwitch")) {
              using (SelveRenExplorerArguments e = new SelveRenExplorerArguments(owner.Owner, _Explorer, SelveRenCodeContext.FolderEvent))
              using (SelveRenExplorerArguments e1 = SelveRenExplorerArguments.NewWithFolder(owner.Owner, _Explorer, newFolder, SelveRenCodeContext.FolderEvent)) {
              FormsManager.DoExplorerBeforeFolderSwitch(e, e1);
                Globals.ReleaseComObject(newFolder);
            }
          }
        }
        catch (System.Exception exception) {
          ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
      }
      return 0;
    }
    /// <summary>
    /// Uses the ViewSwich context, while the before-view-switch handler below uses the folder-event
    /// context.
    /// </summary>
    int IExplorerEvents_10.ViewSwitch() {
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.ViewSwitch")) {
        try {
          using (ObroVik.Extensions.WindowsAPI.MutexBlock mb = Mutexes.GetOutlookEventInstance("IExplorerEvents_10.ViewSwitch")) {
            using (SelveRenExplorerArguments e = new SelveRenExplorerArguments(owner.Owner, _Explorer, SelveRenCodeContext.ViewSwich)) {
              FormsManager.DoExplorerViewSwitch(e);
            }
          }
        }
        catch (System.Exception exception) {
          ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
      }
      return 0;
    }
    /// <summary>
    /// Only the current explorer is passed on; newView is not read and cancel is left unchanged.
    /// </summary>
    int IExplorerEvents_10.BeforeViewSwitch(object newView, ref bool cancel) {
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.BeforeViewSwitch")) {
        try {
          using (ObroVik.Extensions.WindowsAPI.MutexBlock mb = Mutexes.GetOutlookEventInstance("IExplorerEvents_10.BeforeViewSwitch")) {
            using (SelveRenExplorerArguments e = new SelveRenExplorerArguments(owner.Owner, _Explorer, SelveRenCodeContext.FolderEvent)) {
              FormsManager.DoExplorerBeforeViewSwitch(e);
            }
          }
        }
        catch (System.Exception exception) {
          ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
      }
      return 0;
    }
    /// <summary>
    /// Deactivation is only wrapped in an empty LogEvent scope; no mutex is taken and nothing is
    /// forwarded.
    /// </summary>
    int IExplorerEvents_10.Deactivate() { 
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.Deactivate")) {}
      return 0;
    }
    /// <summary>
    /// Selection changes go to the forms manager in the folder-event context.
    /// </summary>
    int IExplorerEvents_10.SelectionChange() {
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.SelectionChange")) {
        try {
          using (ObroVik.Extensions.WindowsAPI.MutexBlock mb = Mutexes.GetOutlookEventInstance("IExplorerEvents_10.SelectionChange")) {
            using (SelveRenExplorerArguments e = new SelveRenExplorerArguments(owner.Owner, _Explorer, SelveRenCodeContext.FolderEvent)) {
              FormsManager.DoExplorerSelectionChange(e);
            }
          }
        }
        catch (System.Exception exception) {
          ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
      }
      return 0;
    }
    /// <summary>
    /// Closing goes to DoExplorerClose in the base logic inside the mutex scope, not to the forms
    /// manager directly.
    /// </summary>
    int IExplorerEvents_10.Close() {
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.Close")) {
        try {
          using (ObroVik.Extensions.WindowsAPI.MutexBlock mb = Mutexes.GetOutlookEventInstance("IExplorerEvents_10.Close")) {
            DoExplorerClose();
          }
        }
        catch (System.Exception exception) {
          ObroVik.Extensions.ExceptionManager.ProcessError(exception, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
      }      
      return 0;
    }
    /// <summary>
    /// The four window sizing and moving events are only logged; none of them sets cancel.
    /// </summary>
    int IExplorerEvents_10.BeforeMaximize(ref bool cancel) { 
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.BeforeMaximize")) {}
      return 0;
    }
    int IExplorerEvents_10.BeforeMinimize(ref bool cancel) { 
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.BeforeMinimize")) {}
      return 0;
    }
    int IExplorerEvents_10.BeforeMove(ref bool cancel) { 
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.BeforeMove")) {}
      return 0;
    }
    int IExplorerEvents_10.BeforeSize(ref bool cancel) { 
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.BeforeSize")) {}
      return 0;
    }
    /// <summary>
    /// Copy and cut are logged only; cancel stays as received.
    /// </summary>
    void IExplorerEvents_10.BeforeItemCopy(ref bool cancel) { 
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.BeforeItemCopy")) {}
    }
    void IExplorerEvents_10.BeforeItemCut(ref bool cancel) {
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.BeforeItemCut")) {}
    }
    /// <summary>
    /// Both COM arguments are released after the log scope closes. Neither is inspected, and the
    /// paste is not cancelled.
    /// </summary>
    void IExplorerEvents_10.BeforeItemPaste(object clipboardContent, object folder, ref bool cancel) {
      using (ObroVik.Extensions.LogEvent le = new ObroVik.Extensions.LogEvent("IExplorerEvents_10.BeforeItemPaste")) {}
      Globals.ReleaseComObject(clipboardContent);
      Globals.ReleaseComObject(folder);
    }
  }
}
