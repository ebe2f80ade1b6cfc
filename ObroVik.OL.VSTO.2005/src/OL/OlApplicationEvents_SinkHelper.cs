/*
 * Three event sink classes, one per event interface, each built on the base connection logic and
 * supplying its own interface id through GetGUID. The connection point calls the event methods
 * here when the host raises them. Most handlers only release the COM objects passed in as
 * arguments and return. The Quit handlers in the first and third classes forward to DoQuit, which
 * reaches the forms manager. In the _10 and _11 interfaces most methods return int, and each of
 * those returns 0. Each class has a finalizer that calls Dispose, so held COM references are
 * released even when Dispose was never called explicitly.
 */
namespace ObroVik.OL {

  /// <summary>
  /// Sink for the base application event interface. Its methods are implemented explicitly, so they
  /// are reachable only through the interface, which is how the connection point calls them.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class OlApplicationEvents_SinkHelper : OlApplicationEvents_BaseLogic, IOutlookApplicationEvents {
    public OlApplicationEvents_SinkHelper(SelveRenFormsManager owner, string hostVersion)
      : base(owner, hostVersion) {
    }
    /// <summary>
    /// Finalizer fallback; Dispose's flag stops a second release if Dispose already ran.
    /// </summary>
    ~OlApplicationEvents_SinkHelper() {
      Dispose();
    }

    /// <summary>
    /// Interface id that ConnectTo looks up on the application's connection point container. It
    /// must match the interface this class implements, since the source calls that interface on the
    /// sink.
    /// </summary>
    protected override string GetGUID() {
      return "0006304E-0000-0000-C000-000000000046";
    }

    /// <summary>
    /// Only this side's reference to the item is released; cancel is not touched, so this handler
    /// never cancels the send.
    /// </summary>
    void IOutlookApplicationEvents.ItemSend(object item, ref bool cancel) {
      Globals.ReleaseComObject(item);
    }
    void IOutlookApplicationEvents.NewMail() {}
    void IOutlookApplicationEvents.Reminder(object item) {
      Globals.ReleaseComObject(item);
    }
    void IOutlookApplicationEvents.OptionsPagesAdd(object pages) {}
    void IOutlookApplicationEvents.Startup() {}
    /// <summary>
    /// The only handler in this class with logic: quitting is forwarded to the forms manager
    /// through DoQuit.
    /// </summary>
    void IOutlookApplicationEvents.Quit() {
      DoQuit();
    }
  }
 
  #region OlApplicationEvents_10_SinkHelper

  /// <summary>
  /// Sink for the _10 interface. It mirrors the base sink with int results and adds search and
  /// logon events.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class OlApplicationEvents_10_SinkHelper : OlApplicationEvents_BaseLogic, IOutlookApplicationEvents_10 {
    public OlApplicationEvents_10_SinkHelper(SelveRenFormsManager owner, string hostVersion)
      : base(owner, hostVersion) {
    }
    ~OlApplicationEvents_10_SinkHelper() {
      Dispose();
    }

    /// <summary>
    /// Interface id for the _10 connection point; it must match IOutlookApplicationEvents_10
    /// implemented below.
    /// </summary>
    protected override string GetGUID() {
      return "0006300E-0000-0000-C000-000000000046";
    }

    /// <summary>
    /// Releases the item reference and returns 0; cancel is left as received.
    /// </summary>
    int IOutlookApplicationEvents_10.ItemSend(object item, ref bool cancel) {
      Globals.ReleaseComObject(item);
      return 0;
    }
    int IOutlookApplicationEvents_10.NewMail() {
      return 0;
    }
    /// <summary>
    /// The reminder item is released without being read.
    /// </summary>
    int IOutlookApplicationEvents_10.Reminder(object item) {
      Globals.ReleaseComObject(item);
      return 0;
    }
    int IOutlookApplicationEvents_10.OptionsPagesAdd(object pages) {
      return 0;
    }
    int IOutlookApplicationEvents_10.Startup() {
      return 0;
    }
    /// <summary>
    /// Returns 0 without calling DoQuit, so this sink does not pass quitting on to the forms
    /// manager.
    /// </summary>
    int IOutlookApplicationEvents_10.Quit() {
      return 0;
    }
    /// <summary>
    /// Search objects are released both on completion and on stop; no results are read from them.
    /// </summary>
    void IOutlookApplicationEvents_10.AdvancedSearchComplete(object searchObject) {
      Globals.ReleaseComObject(searchObject);
    }
    void IOutlookApplicationEvents_10.AdvancedSearchStopped(object searchObject) {
      Globals.ReleaseComObject(searchObject);
    }
    void IOutlookApplicationEvents_10.MAPILogonComplete() {}
  }

  #endregion

  #region OlApplicationEvents_11_SinkHelper

  /// <summary>
  /// Sink for the _11 interface, adding context menu, item load and folder sharing events on top of
  /// the _10 set.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class OlApplicationEvents_11_SinkHelper : OlApplicationEvents_BaseLogic, IOutlookApplicationEvents_11 {
    public OlApplicationEvents_11_SinkHelper(SelveRenFormsManager owner, string hostVersion)
      : base(owner, hostVersion) {
    }
    ~OlApplicationEvents_11_SinkHelper() {
      Dispose();
    }

    /// <summary>
    /// Interface id for the _11 connection point; it must match IOutlookApplicationEvents_11
    /// implemented below.
    /// </summary>
    protected override string GetGUID() {
      return "0006302C-0000-0000-C000-000000000046";
    }
    int IOutlookApplicationEvents_11.ItemSend(object item, ref bool cancel) {
      Globals.ReleaseComObject(item);
      return 0;
    }
    int IOutlookApplicationEvents_11.NewMail() {
      return 0;
    }
    int IOutlookApplicationEvents_11.Reminder(object item) {
      Globals.ReleaseComObject(item);
      return 0;
    }
    int IOutlookApplicationEvents_11.OptionsPagesAdd(object pages) {
      return 0;
    }
    int IOutlookApplicationEvents_11.Startup() {
      return 0;
    }
    /// <summary>
    /// Unlike the _10 sink, this Quit forwards to DoQuit before returning 0.
    /// </summary>
    int IOutlookApplicationEvents_11.Quit() {
      DoQuit();
      return 0;
    }
    int IOutlookApplicationEvents_11.AdvancedSearchComplete(object searchObject) {
      Globals.ReleaseComObject(searchObject);
      return 0;
    }
    int IOutlookApplicationEvents_11.AdvancedSearchStopped(object searchObject) {
      Globals.ReleaseComObject(searchObject);
      return 0;
    }
    int IOutlookApplicationEvents_11.MAPILogonComplete() {
      return 0;
    }
    /// <summary>
    /// Receives the entry ids as a plain string, so there is no COM reference to release.
    /// </summary>
    void IOutlookApplicationEvents_11.NewMailEx(string entryIDCollection) {}
    /// <summary>
    /// Each context menu handler releases both the command bar and the object the menu was shown
    /// for, and leaves the menu unchanged.
    /// </summary>
    int IOutlookApplicationEvents_11.AttachmentContextMenuDisplay(object commandBar, object attachmentSelection) {
      Globals.ReleaseComObject(commandBar);
      Globals.ReleaseComObject(attachmentSelection);
      return 0;
    }
    void IOutlookApplicationEvents_11.FolderContextMenuDisplay(object commandBar, object folder) {
      Globals.ReleaseComObject(commandBar);
      Globals.ReleaseComObject(folder);
    }
    void IOutlookApplicationEvents_11.StoreContextMenuDisplay(object commandBar, object store) {
      Globals.ReleaseComObject(commandBar);
      Globals.ReleaseComObject(store);
    }
    void IOutlookApplicationEvents_11.ShortcutContextMenuDisplay(object commandBar, object shortcut) {
      Globals.ReleaseComObject(commandBar);
      Globals.ReleaseComObject(shortcut);
    }
    void IOutlookApplicationEvents_11.ViewContextMenuDisplay(object commandBar, object view) {
      Globals.ReleaseComObject(commandBar);
      Globals.ReleaseComObject(view);
    }
    void IOutlookApplicationEvents_11.ItemContextMenuDisplay(object commandBar, object selection) {
      Globals.ReleaseComObject(commandBar);
      Globals.ReleaseComObject(selection);
    }
    void IOutlookApplicationEvents_11.ContextMenuClose(object contextMenu) {}
    /// <summary>
    /// The loaded item is released right away and its content is not read.
    /// </summary>
    void IOutlookApplicationEvents_11.ItemLoad(object item) {
      Globals.ReleaseComObject(item);
    }
    /// <summary>
    /// Releases the folder and leaves cancel as received, so this handler never blocks sharing.
    /// </summary>
    void IOutlookApplicationEvents_11.BeforeFolderSharingDialog(object folderToShare, ref bool cancel) {
      Globals.ReleaseComObject(folderToShare);
    }
  }

  #endregion
}
