/*
 * Sealed partial designer Component that binds to an Outlook host and watches its panes and
 * inspectors on the add-in's behalf. Construction sets the static singleton and, outside design
 * mode, installs process-wide services (exception manager, window behaviour, find-window factory)
 * plus a handle finder shared with every watch object built here. Pane and inspector watching has
 * two halves: a message type carrying a handler is registered once on the receiver window, and a
 * watch object receives handler-less instances of the same message types and goes to the hook or
 * the watch engine. Errors go through ProcessError, which raises the Error event before falling
 * back to the exception manager. Dispose runs FinalizeClass, which releases all of this and clears
 * the singleton.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Runtime.InteropServices;

using ObroVik.Extensions;

namespace ObroVik.OL {
#region SelveRenFormsManager

	/// <summary>
	///	The Outlook Forms Manager
	/// </summary>
	[DefaultProperty("Items")]
	[Designer("ObroVik.OL.Design.SelveRenFormsManagerDesigner, ObroVik.OL.VSTO.2005.Design")]
	[ToolboxItem(false)]
	[OBDELIXToolBoxItem(typeof(SelveRenFormsManager), "Resources.SelveRenFormsManager.ico", "Resources.SelveRenFormsManager-11.ico")]
	[Guid("ADE6F0D5-1005-406d-B0BF-F9879F000001")]
	[DesignerSerializer("ObroVik.OL.Design.SelveRenFormsManagerCodeDomSerializer, ObroVik.OL.VSTO.2005.Design",
		"System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[DesignTimeVisible(true)]
	[ComVisible(true)]
	public sealed partial class SelveRenFormsManager : Component {

		/// <summary>
		/// Container for designer-added components; disposed only when Dispose is called with
		/// disposing true.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Created in InitializeClass outside design mode and passed to every watch object
		/// constructed below; FinalizeClass sets it back to null.
		/// </summary>
		internal OutlookHandleFinder outlookHandleFinder = null;
		internal Transaction hookTransaction;
		internal OlApplicationEvents_BaseLogic applicationEvents;
		internal OlExplorersEvents_SinkHelper explorersEvents;
		internal OlInspectorsEvents_SinkHelper inspectorsEvents;
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint;

		/// <summary>
		/// Guards VSTOInitialize so that only the first call with a non-null application binds the
		/// manager; later calls are ignored.
		/// </summary>
		private bool VSTOInitialized = false;
		/// <summary>
		/// Set at the very start of Dispose, before any cleanup, so a repeated or re-entrant
		/// Dispose does nothing.
		/// </summary>
		internal bool disposed = false;
		private bool refreshCTP = false;
		private OutlookMailOptions mailOptions = null;
		private int currentViewID = 0;
		private SELVERENHook _outlookHook = null;
		private ThemeColorIndex _officeThemeIndex = ThemeColorIndex.Unknown;
		private ADXXReceiverWindow _receiverWindow = null;
		/// <summary>
		/// Snapshot written only by SetLatestKnownActualInspectorsCount; it reads 0 until that
		/// method first runs.
		/// </summary>
		private int _latestKnownActualInspectorsCount = 0;
		private WatchEngine _watchEngine = null;
		private AddinEvents addinModuleEvents = null;
		private ICTPFactory _ctpFactory = null;

		internal IntPtr hookTransactionWindowHandle = IntPtr.Zero;
		internal IntPtr RefreshInspectorTabTransactionWindowHandle = IntPtr.Zero;

		private SelveRenReadingPaneLayout _readingPaneLayout = SelveRenReadingPaneLayout.Off;
		private AddinConnectedState socialConnectorAddinState = AddinConnectedState.Unknown;

		private object refreshFolderInstance = null;

		private int m_Cookie = 0;

		// Default folders
		private object _outboxFolderObj = null;
		/// <summary>
		/// Each wasGetting flag sits next to the cached folder object of the same name;
		/// FinalizeClass releases the cached folders through ReleaseDefaultFolders.
		/// </summary>
		private bool wasGettingPublicFoldersObj = false;
		private object _publicFoldersObj = null;
		private bool wasGettingpublicFoldersAllPublicFoldersObj = false;
		private object _publicFoldersAllPublicFoldersObj = null;
		private bool wasGettingfolderSyncIssuesObj = false;
		private object _folderSyncIssuesObj = null;

		private string _outboxFolderEntryID = string.Empty;
		private string _publicFoldersEntryID = string.Empty;
		private string _publicFoldersAllPublicFoldersEntryID = string.Empty;
		private string _folderSyncIssuesEntryID = string.Empty;

		private FindOutsideInspectorWatchObject _findOutsideInspectorWatchObject = null;

		private string _HTMLFullFileName = string.Empty;
		private string hostVersion = "";
		OBDELIXOutlookVersion outlookVersion = OBDELIXOutlookVersion.vUnknown;
		string outlookVersionString = string.Empty;

		IntPtr wordThreadID = IntPtr.Zero;

		bool _isExplorerForm = false;
		bool _isInspectorForm = false;

		/// <summary>
		/// Lets other types in the assembly read the protected Component.DesignMode.
		/// </summary>
		internal bool DesignModeInternal {
			get {
				return this.DesignMode;
			}
		}

		/// <summary>
		/// InitializeClass assigns the static field without checking it, so this returns the most
		/// recently constructed manager; FinalizeClass resets it to null.
		/// </summary>
		internal static SelveRenFormsManager Singleton {
			get {
				return singleton;
			}
		}

		#region VSTO
		/// <summary>
		/// The calling assembly and the owner are released in FinalizeClass through
		/// ReleaseCallingAssembly and ReleaseOwner.
		/// </summary>
		private System.Reflection.Assembly callingAssembly = null;
		private object owner = null;

		/// <summary>
		/// Sets the add-in object that owns the manager; the designer's serializer writes this call.
		/// </summary>
		public void SetOwner(object owner) {
			this.owner = owner;
		}

		/// <summary>
		/// vstoAddin holds the object passed to VSTOInitialize, and vstoOutlookApplicationObject
		/// holds whatever that object's Application member returned.
		/// </summary>
		private object vstoAddin = null;
		private object vstoOutlookApplicationObject = null;
		private bool isLockUpdates = false;
		#endregion

		private SelveRenFormsCollection items = null;

		private SelveRenVisualStyle visualStyle = SelveRenVisualStyle.Default;

		#region Init & Dispose

		/// <summary>
		/// Initializes a new instance of the SelveRenFormsManager class.
		/// </summary>
		public SelveRenFormsManager():base() {
			// Leaves the manager unbound; until VSTOInitialize receives a non-null application,
			// vstoAddin and vstoOutlookApplicationObject stay null.
			InitializeClass();
		}

		/// <summary>
		/// Initializes a new instance of the SelveRenFormsManager class.
		/// </summary>
		public SelveRenFormsManager(object application):base() {
			InitializeClass();
			// Runs after InitializeClass; a null application leaves the manager unbound, exactly
			// as the parameterless constructor does.
			VSTOInitialize(application);
		}

		/// <summary>
		/// Sets the singleton and the item collection even at design time, and the runtime services
		/// only outside it. Each of the three global services is created only when none exists yet;
		/// otherwise a warning is logged and the existing instance is kept, so a second manager in
		/// the same process reuses the first one's services.
		/// </summary>
		private void InitializeClass() {
			using (new LogIndent("InitializeClass")) {
				singleton = this;
				items = new SelveRenFormsCollection(this);
				if (!DesignMode) {
					if (ExceptionManager.Instance == null) {
						ExceptionManager.Instance = new ADXXOlExceptionManager(this);
					} else {
						Log.AddWarning("ExceptionManager.Instance != null");
					}

					if (ObdelixAppWindowBehaviour.Singleton == null) {
						ObdelixAppWindowBehaviour.Singleton = new ObdelixOutlookAppWindowBehaviour();
					} else {
						Log.AddWarning("ObdelixAppWindowBehaviour.Singleton != null");
					}

					if (FindWindowFactory.Singleton == null) {
						FindWindowFactory.Singleton = new FindOutlookWindowFactory();
					} else {
						Log.AddWarning("FindWindowFactory.Singleton != null");
					}

					addinModuleEvents = new AddinEvents(this);
					outlookHandleFinder = new OutlookHandleFinder();
				}
			}
		}

		internal void VSTOInitialize(object application) {
			if (!VSTOInitialized && application != null) {
				vstoAddin = application;
				// GetField and GetProperty together, with public and non-public flags, let the
				// reflected Application member be either a field or a property of any visibility.
				// If InvokeMember throws, the exception propagates after vstoAddin is already set
				// but before VSTOInitialized becomes true, so a later call can try again.
				vstoOutlookApplicationObject = application.GetType().InvokeMember("Application",
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.GetProperty, null, application, null);
				VSTOInitialized = true;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			using (new LogIndent("Dispose(" + disposing.ToString() + ")")) {
				if (!disposed) {
					// The flag is set before any cleanup starts, so a failure inside FinalizeClass
					// still leaves the manager marked as disposed.
					disposed = true;

					// Runtime cleanup runs on both paths, Dispose() and the finalizer with
					// disposing false; the log is saved after FinalizeClass so that its entries
					// are included in the file.
					if (!DesignMode) {
						FinalizeClass();

						if (Log.SaveLogToFilebyDefaultWhenManagerIsDisposed) {
							Log.Save(Log.LogFileByDefault);
						}
					}

					if (disposing) {
						if(components != null) {
							components.Dispose();
						}
					}
					// Reached only on the first call, because the disposed check surrounds it.
					base.Dispose(disposing);
				}
			}
		}

		/// <summary>
		/// One try block covers every step, so an exception at any step skips all the steps after
		/// it and is reported through ExceptionManager.ProcessError. The exception manager itself
		/// is disposed near the end, after the hook, the receiver window, the default folders, the
		/// events and the items have been released, and the singleton is cleared last.
		/// </summary>
		private void FinalizeClass() {
			using (new LogIndent("FinalizeClass")) {
				try {

                    if (!DesignMode) {
						RefreshFolderInstance = null;

						StopWatchEngine();

						if (_receiverWindow != null) {
							_receiverWindow.Dispose();
							_receiverWindow = null;
						}

						if (_outlookHook != null) {
							_outlookHook.Dispose();
							_outlookHook = null;
						}

						ReleaseDefaultFolders();
						ReleaseOwner();
						DisconnectOutlookEvents();
						DisconnectAddinModuleEvents();
						if (items != null) {
							items.Dispose();
							items = null;
						}
						ReleaseCallingAssembly();
						outlookHandleFinder = null;
						if (addinModuleEvents != null) {
							addinModuleEvents.Dispose();
							addinModuleEvents = null;
						}

						if (ExceptionManager.Instance != null) {
							ExceptionManager.Instance.Dispose();
							ExceptionManager.Instance = null;
						}

                        ObdelixAppWindowBehaviour.DisposeSingleton();
						FindWindowFactory.DisposeSingleton();
						singleton = null;
					}
				} catch (Exception ex) {
					// The location is built from the runtime type and method names, for example
					// "SelveRenFormsManager.FinalizeClass".
					ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
				}
			}
		}

		#endregion
		/// <summary>
		/// Both option properties read from mailOptions, which starts as null and must be assigned
		/// before either one is read.
		/// </summary>
		internal bool UseWordToReadRichTextEmailMessagesOption {
			get {
				return mailOptions.UseWordToReadRichTextEmailMessages;
			}
		}

		internal bool UseWordToEditEmailMessagesOption {
			get {
				return mailOptions.UseWordToEditEmailMessages;
			}
		}

		internal int CurrentViewID {
			get {
				return currentViewID;
			}
		}

		#region SelveRenFormsManager

		internal SELVERENHook OutlookHook {
			get { return _outlookHook; }
		}

		/// <summary>
		/// Computed on the first read from OutlookVersion cast to int, then cached. Unknown serves
		/// as the "not yet computed" marker, so a lookup that returns Unknown is repeated on every
		/// read.
		/// </summary>
		internal ThemeColorIndex OfficeThemeIndex {
			get {
                if (_officeThemeIndex == ThemeColorIndex.Unknown)
                    _officeThemeIndex = ObdelixTheme.GetThemeIndex((int)OutlookVersion);
				return _officeThemeIndex;
			}
		}

		/// <summary>
		/// Returns Zero while no receiver window exists; every message object below is built with
		/// this handle.
		/// </summary>
		internal IntPtr ReceiverWindowHandle {
			get {
				if (_receiverWindow == null)
					return IntPtr.Zero;
				else
					return _receiverWindow.Handle;
			}
		}

		internal ICTPFactory ctpFactory {
			get {
				return _ctpFactory;
			}
			set {
				_ctpFactory = value;
			}
		}

        /// <summary>
        /// The warning is logged first. The Error event is then raised inside an
        /// OBDELIXEventRaising scope with LockRegionState, and a handler can set Handled to
        /// suppress the default handling. If nobody handles the error, DoError runs unless the base
        /// exception is EntryPointNotFoundException or DllNotFoundException. The event arguments
        /// are disposed when the using block ends.
        /// </summary>
        internal void ProcessError(Exception e, object sender, string whereHappened) {
			Log.AddWarning(String.Format("ProcessError {0}", whereHappened));
			using (ErrorEventArgs Args = new ErrorEventArgs(e)) {
				if (_error != null) {
					using (new OBDELIXEventRaising("OnError", EventOptions.LockRegionState)) {
						_error(this, Args);
					}
				}
				// Without the Windows API (Mono) the error is only logged: a message box would block the host.
				if (!Args.Handled && !(e.GetBaseException() is EntryPointNotFoundException || e.GetBaseException() is DllNotFoundException)) {
					OBDELIXExceptionManager.DoError(e, this, whereHappened);
				}
			}
		}

		/// <summary>
		/// Like the other Add...ToReceiver helpers, this registers at most one message per message
		/// type, because the Exists check is keyed by type and makes repeated calls no-ops. It
		/// dereferences _receiverWindow directly, so the receiver window must already exist.
		/// </summary>
		private void AddInformToShowDockLayoutMessageToReceiver() {
			if (!_receiverWindow.Exists(typeof(InformToShowDockLayoutMessage))) {
				InformToShowDockLayoutMessage imsg = new InformToShowDockLayoutMessage(ReceiverWindowHandle, this);
				_receiverWindow.AddReceiverCustomMessage(imsg);
			}
		}

		private void ReceiverAddHideReadingPaneWindowMessage() {
			if (!_receiverWindow.Exists(typeof(HideReadingPaneWindowFromSBCLSMessage))) {
				// Hiding the reading-pane window is routed to the same common hide handler that
				// the pane messages use.
				HideReadingPaneWindow_EventHandler handler = new HideReadingPaneWindow_EventHandler(OnCommonReceiverWindowHide);
				HideReadingPaneWindowFromSBCLSMessage smsg = new HideReadingPaneWindowFromSBCLSMessage(ReceiverWindowHandle, handler);
				_receiverWindow.AddReceiverCustomMessage(smsg);
			}
		}

		/// <summary>
		/// The three checks are independent: a message type already registered is skipped, and the
		/// others are still added.
		/// </summary>
		private void AddCloseServiceFormsMessagesToReceiver() {
			if (!_receiverWindow.Exists(typeof(CloseServiceFormForNotWordInspectorMessage))) {
				CloseServiceFormForNotWordInspectorMessage imsg = new CloseServiceFormForNotWordInspectorMessage(ReceiverWindowHandle, this);
				_receiverWindow.AddReceiverCustomMessage(imsg);
			}

			if (!_receiverWindow.Exists(typeof(CloseReadingPaneServiceFormMessage))) {
				CloseReadingPaneServiceFormMessage imsg = new CloseReadingPaneServiceFormMessage(ReceiverWindowHandle, this);
				_receiverWindow.AddReceiverCustomMessage(imsg);
			}

			if (!_receiverWindow.Exists(typeof(CloseFolderViewServiceFormMessage))) {
				CloseFolderViewServiceFormMessage imsg = new CloseFolderViewServiceFormMessage(ReceiverWindowHandle, this);
				_receiverWindow.AddReceiverCustomMessage(imsg);
			}
		}

		/// <summary>
		/// Both inspector-count messages pass this manager to the message, so they can reach
		/// members such as ActualInspectorsCount and SetLatestKnownActualInspectorsCount.
		/// </summary>
		private void AddGetActualInspectorsCountMessageToReceiver() {
			if (!_receiverWindow.Exists(typeof(GetActualInspectorsCountMessage))) {
				GetActualInspectorsCountMessage imsg = new GetActualInspectorsCountMessage(ReceiverWindowHandle, this);
				_receiverWindow.AddReceiverCustomMessage(imsg);
			}
		}

		private void AddUpdateLatestKnownActualInspectorsCountMessageToReceiver() {
			if (!_receiverWindow.Exists(typeof(UpdateLatestKnownActualInspectorsCountMessage))) {
				UpdateLatestKnownActualInspectorsCountMessage imsg = new UpdateLatestKnownActualInspectorsCountMessage(ReceiverWindowHandle, this);
				_receiverWindow.AddReceiverCustomMessage(imsg);
			}
		}

		private void AddFindOutsideInspectorMessageToReceiver() {
			if (!_receiverWindow.Exists(typeof(FindOutsideInspectorMessage))) {
				FindOutsideInspectorMessage imsg = new FindOutsideInspectorMessage(ReceiverWindowHandle, this);
				_receiverWindow.AddReceiverCustomMessage(imsg);
			}
		}

		private void AddDestroyEmbededWindowMessageToReceiver() {
			if (!_receiverWindow.Exists(typeof(DestroyEmbededWindowMessage))) {
				DestroyEmbededWindowMessage imsg = new DestroyEmbededWindowMessage(ReceiverWindowHandle, this);
				_receiverWindow.AddReceiverCustomMessage(imsg);
			}
		}

		private void AddRemoveControlledResizeWindowMessageToReceiver() {
			if (!_receiverWindow.Exists(typeof(RemoveControlledResizeWindowMessage))) {
				// The callback is passed as a method group and becomes a delegate bound to this
				// instance.
				RemoveControlledResizeWindowMessage imsg = new RemoveControlledResizeWindowMessage(ReceiverWindowHandle, OnRemoveControlledResizeWindow);
				_receiverWindow.AddReceiverCustomMessage(imsg);
			}
		}

		/// <summary>
		/// Always registers the hide-reading-pane message, then picks the panes to watch by
		/// version: 2000 and 2002 get the Outlook bar, folder list and reading pane; 2003 gets the
		/// navigation pane and reading pane; 2007 and 2010 get the navigation pane, to-do bar,
		/// reading pane and backstage; 2013 and 2016 get the navigation pane, reading pane and
		/// backstage. Any other value, vUnknown included, matches no case, so no watch objects are
		/// added.
		/// </summary>
		internal void AddExplorerWindowsForSearching(IntPtr ExplorerWindowHandle, int param) {
			ReceiverAddHideReadingPaneWindowMessage();
			switch (OutlookVersion) {

				case OBDELIXOutlookVersion.v2000:
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlOutlookBar);
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlFolderList);
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlReadingPane);
					break;
				case OBDELIXOutlookVersion.v2002:
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlOutlookBar);
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlFolderList);
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlReadingPane);
					break;
				case OBDELIXOutlookVersion.v2003:
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlNavigationPane);
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlReadingPane);
					break;
				case OBDELIXOutlookVersion.v2007:
				case OBDELIXOutlookVersion.v2010:
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlNavigationPane);
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlTodoBar);
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlReadingPane);
					AddBackStageWatchObject(ExplorerWindowHandle);
					break;
				case OBDELIXOutlookVersion.v2013:
				case OBDELIXOutlookVersion.v2016:
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlNavigationPane);
					AddExplorerWindowForSearching(ExplorerWindowHandle, ObdelixItemType.OlReadingPane);
					AddBackStageWatchObject(ExplorerWindowHandle);
					break;

			}
		}

		internal void AddExplorerWindowsForSearching(SelveRenExplorerArguments ExplorerArgs) {
			// This overload registers nothing directly. It posts msgAddSearchEngine to the
			// receiver window with the explorer handle as wParam, so the registration is deferred
			// until that window processes its message queue. The catch covers only the missing
			// Windows API case.
			try { WindowsAPI.PostMessage(
				ReceiverWindowHandle, (int)WatchEngineMessages.msgAddSearchEngine, ExplorerArgs.ExplorerWindowHandle, IntPtr.Zero); } catch (EntryPointNotFoundException) { } // no Windows API (Mono)
		}

		/// <summary>
		/// Removes every watch object whose host is this explorer's window; it does nothing while
		/// no watch engine exists.
		/// </summary>
		internal void DeleteExplorerWindowsForSearching(SelveRenExplorerArguments ExplorerArgs) {
				if (_watchEngine != null) {
					_watchEngine.DeleteByHostHandle(ExplorerArgs.ExplorerWindowHandle);
				}
		}

		internal void DeleteInspectorWindowsForSearching(SelveRenInspectorArguments InspectorArgs) {
				if (_watchEngine != null) {
					_watchEngine.DeleteByHostHandle(InspectorArgs.InspectorWindowHandle);
				}
		}

		/// <summary>
		/// Returns -1 when the inspectors sink or its Outlook Inspectors object is missing, which
		/// keeps "unknown" apart from a real count of 0.
		/// </summary>
		internal int ActualInspectorsCount {
			get {
				int result = -1;
				if (inspectorsEvents != null) {
					if (inspectorsEvents.inspectorsObj != null)
						result = OutlookUtils.GetInspectorsCount(inspectorsEvents.inspectorsObj);
				}
				return result;
			}
		}

		/// <summary>
		/// Counts the inspectors held in the sink's own list rather than Outlook's collection, and
		/// likewise returns -1 when either one is missing.
		/// </summary>
		internal int RegisterInspectorsCount {
			get {
				int result = -1;
				if (inspectorsEvents != null) {
					if (inspectorsEvents.InspectorList != null) {
						result = inspectorsEvents.InspectorList.Count;
					}
				}
				return result;
			}
		}

		internal void SetLatestKnownActualInspectorsCount() {
            // Requires inspectorsEvents to be non-null, because it is dereferenced here without a
            // check.
            _latestKnownActualInspectorsCount = OutlookUtils.GetInspectorsCount(inspectorsEvents.inspectorsObj);
		}

		internal int LatestKnownActualInspectorsCount {
			get { return _latestKnownActualInspectorsCount; }
		}

		/// <summary>
		/// Logs a warning and returns null if the watch engine or the receiver window is missing.
		/// Otherwise it registers the On and Off messages with their handlers once per type, then
		/// gives the new watch object handler-less instances of the same two types, plus the host
		/// handle and the version as an int.
		/// </summary>
		internal WordInspectorPreviewWatchObject AddWindowForWordInspectorPreviewSearching(IntPtr HostHandle) {
			Log.AddMessage("AddWindowForWordInspectorPreviewSearching");
			if (_watchEngine == null) {
				Log.AddWarning("_watchEngine = null");
				return null;
			}

			if (_receiverWindow == null) {
				Log.AddWarning("_receiverWindow = null");
				return null;
			}

			if (!_receiverWindow.Exists(typeof(WordInspectorPreviewOnMessage))) {
				_receiverWindow.AddReceiverCustomMessage(new WordInspectorPreviewOnMessage(ReceiverWindowHandle, OnWordInspectorPreviewOn));
			}

			if (!_receiverWindow.Exists(typeof(WordInspectorPreviewOffMessage))) {
				_receiverWindow.AddReceiverCustomMessage(new WordInspectorPreviewOffMessage(ReceiverWindowHandle, OnWordInspectorPreviewOff));
			}

			WatchObject wo = new WordInspectorPreviewWatchObject(outlookHandleFinder,
					new WordInspectorPreviewOnMessage(ReceiverWindowHandle, null),
						new WordInspectorPreviewOffMessage(ReceiverWindowHandle, null),
							HostHandle, (int)OutlookVersion);
			_watchEngine.Add(wo);

			return wo as WordInspectorPreviewWatchObject;
		}

		/// <summary>
		/// Returns silently, without a warning, when the engine or the receiver window is missing,
		/// although every watch object built here goes to _outlookHook, which must therefore be
		/// non-null. In each case the handler-bearing messages are registered once per type before
		/// the watch object is built.
		/// </summary>
		private void AddWindowForSearching(IntPtr HostHandle, ObdelixItemType ItemType) {
			Log.AddMessage("AddWindowForSearching");
			if (_watchEngine == null) return;
			if (_receiverWindow == null) return;

			WatchObject wo;

			switch (ItemType) {

				case ObdelixItemType.OlTodoBar:
					if (!_receiverWindow.Exists(typeof(ShowTodoBarMessage)))
						_receiverWindow.AddReceiverCustomMessage(new ShowTodoBarMessage(ReceiverWindowHandle, OnCommonReceiverWindowShow));
					if (!_receiverWindow.Exists(typeof(HideTodoBarMessage)))
						_receiverWindow.AddReceiverCustomMessage(new HideTodoBarMessage(ReceiverWindowHandle, OnCommonReceiverWindowHide));
					if (!_receiverWindow.Exists(typeof(MinimizeTodoBarMessage)))
						_receiverWindow.AddReceiverCustomMessage(new MinimizeTodoBarMessage(ReceiverWindowHandle, OnCommonReceiverWindowMinimize));

					if (this.OutlookVersion == OBDELIXOutlookVersion.v2007) {
						wo = new TodoBarVisibleMinimizeUnvisibleChangeWatchObjectV2010(
							outlookHandleFinder,
							new ShowTodoBarMessage(ReceiverWindowHandle, null),
							new HideTodoBarMessage(ReceiverWindowHandle, null),
							new MinimizeTodoBarMessage(ReceiverWindowHandle, null),
							HostHandle, (int)ItemType, (int)OutlookVersion);
						_outlookHook.AddHandleHookWatchObject((IProcessHookEvent)wo);
					}

					if ((int)OutlookVersion >= (int)OBDELIXOutlookVersion.v2010) {
						wo = new TodoBarOutlook2010WatchObject(HostHandle);
						_outlookHook.AddHandleHookWatchObject((IProcessHookEvent)wo);
					}

					break;
				case ObdelixItemType.OlNavigationPane:
					if (!_receiverWindow.Exists(typeof(ShowNavigationPaneMessage)))
						_receiverWindow.AddReceiverCustomMessage(new ShowNavigationPaneMessage(ReceiverWindowHandle, OnCommonReceiverWindowShow));

					if (!_receiverWindow.Exists(typeof(HideNavigationPaneMessage)))
						_receiverWindow.AddReceiverCustomMessage(new HideNavigationPaneMessage(ReceiverWindowHandle, OnCommonReceiverWindowHide));

					if (!_receiverWindow.Exists(typeof(MinimizeNavigationPaneMessage)))
						_receiverWindow.AddReceiverCustomMessage(new MinimizeNavigationPaneMessage(ReceiverWindowHandle, OnCommonReceiverWindowMinimize));

					// v2007 and later track three states, visible, minimized and hidden, while
					// older versions track only show and hide.
					if (this.OutlookVersion >= OBDELIXOutlookVersion.v2007) {
						wo = new NavigationPaneVisibleMinimizeUnvisibleChangeWatchObjectV2010(
							outlookHandleFinder,
								new ShowNavigationPaneMessage(ReceiverWindowHandle, null),
									new HideNavigationPaneMessage(ReceiverWindowHandle, null),
										new MinimizeNavigationPaneMessage(ReceiverWindowHandle, null),
											HostHandle, (int)ItemType, (int)OutlookVersion);
						_outlookHook.AddHandleHookWatchObject((IProcessHookEvent)wo);
					} else {
						wo = new NavigationPaneVisibleChangeWindowWatchObjectV2010(
							outlookHandleFinder,
								new ShowNavigationPaneMessage(ReceiverWindowHandle, null),
									new HideNavigationPaneMessage(ReceiverWindowHandle, null),
										HostHandle, (int)ItemType, (int)OutlookVersion);
						_outlookHook.AddHandleHookWatchObject((IProcessHookEvent)wo);
					}

					break;
				case ObdelixItemType.OlReadingPane:
					if (!_receiverWindow.Exists(typeof(ShowReadingPaneMessage)))
						_receiverWindow.AddReceiverCustomMessage(new ShowReadingPaneMessage(ReceiverWindowHandle, OnCommonReceiverWindowShow));

					if (!_receiverWindow.Exists(typeof(HideReadingPaneMessage)))
						_receiverWindow.AddReceiverCustomMessage(new HideReadingPaneMessage(ReceiverWindowHandle, OnCommonReceiverWindowHide));
					// Reset so that v2010 and later register the reading-pane messages but add no
					// watch object for this pane.
					wo = null;

					// Example: v2003 is below v2010, so a reading-pane watch object is created and
					// hooked; for v2013 the block is skipped.
					if ((int)OutlookVersion < (int)OBDELIXOutlookVersion.v2010) {
						wo = new ReadingPaneVisibleChangeWindowWatchObjectV2010(
							outlookHandleFinder,
								new ShowReadingPaneMessage(ReceiverWindowHandle, null),
									new HideReadingPaneMessage(ReceiverWindowHandle, null),
											HostHandle, (int)ItemType, (int)OutlookVersion);
						_outlookHook.AddHandleHookWatchObject((IProcessHookEvent)wo);
					}
					break;
				case ObdelixItemType.OlFolderList:
					if (!_receiverWindow.Exists(typeof(ShowFolderListMessage))) {
						_receiverWindow.AddReceiverCustomMessage(
							new ShowFolderListMessage(ReceiverWindowHandle, OnCommonReceiverWindowShow));
					}

					if (!_receiverWindow.Exists(typeof(HideFolderListMessage))) {
						_receiverWindow.AddReceiverCustomMessage(
							new HideFolderListMessage(ReceiverWindowHandle, OnCommonReceiverWindowHide));
					}

					wo = new FolderListVisibleChangeWindowWatchObjectV2010(
						outlookHandleFinder,
							new ShowFolderListMessage(ReceiverWindowHandle, null),
								new HideFolderListMessage(ReceiverWindowHandle, null),
									HostHandle, (int)ItemType, (int)OutlookVersion);
					_outlookHook.AddHandleHookWatchObject((IProcessHookEvent)wo);
					break;
				case ObdelixItemType.OlOutlookBar:
					if (!_receiverWindow.Exists(typeof(ShowOutlookBarMessage)))
						_receiverWindow.AddReceiverCustomMessage(new ShowOutlookBarMessage(ReceiverWindowHandle, OnCommonReceiverWindowShow));

					if (!_receiverWindow.Exists(typeof(HideOutlookBarMessage)))
						_receiverWindow.AddReceiverCustomMessage(new HideOutlookBarMessage(ReceiverWindowHandle, OnCommonReceiverWindowHide));
					wo = new OutlookBarVisibleChangeWindowWatchObjectV2010(outlookHandleFinder,
							new ShowOutlookBarMessage(ReceiverWindowHandle, null),
								new HideOutlookBarMessage(ReceiverWindowHandle, null),
									HostHandle, (int)ItemType, (int)OutlookVersion);
					_outlookHook.AddHandleHookWatchObject((IProcessHookEvent)wo);
					break;
			}
		}

		/// <summary>
		/// Used only for 2007 and later in AddExplorerWindowsForSearching; the backstage object
		/// receives only the host handle and the version.
		/// </summary>
		private void AddBackStageWatchObject(IntPtr HostHandle) {
			WatchObject wo = new BackStageVisibleChangeWindowWatchObjectV2010(HostHandle, (int)OutlookVersion);
			_outlookHook.AddHandleHookWatchObject((IProcessHookEvent)wo);
		}

		private void AddExplorerWindowForSearching(IntPtr HostHandle, ObdelixItemType ItemType) {
			AddWindowForSearching(HostHandle, ItemType);
		}

		/// <summary>
		/// Unlike the helpers above, this has no Exists check: each call adds a new
		/// ShowChildWindowMessage tied to the inspector's handle. Mail or post inspectors get the
		/// any-mail-inspector watch object. Other inspectors get one built with the item type from
		/// GetInspectorObdelixItemType and the Word-mail flag. Both kinds go to the watch engine,
		/// not the hook.
		/// </summary>
		private void AddInspectorWindowForSearching(SelveRenInspectorArguments InspectorArgs) {
			if (_watchEngine != null && _receiverWindow != null) {
				ShowChildWindowMessage shm;
				if (InspectorArgs.IsMailPost) {
					shm = new ShowChildWindowMessage(ReceiverWindowHandle, InspectorArgs.InspectorWindowHandle, OnCommonReceiverWindowShow);
					_receiverWindow.AddReceiverCustomMessage(shm);

					ShowChildWindowWatchObjectInAnyMailInspector swo = new ShowChildWindowWatchObjectInAnyMailInspector(outlookHandleFinder,
																												ReceiverWindowHandle,
																												InspectorArgs.InspectorWindowHandle,
																												(int)OutlookVersion);
					_watchEngine.Add(swo);
				} else {
					shm = new ShowChildWindowMessage(ReceiverWindowHandle, InspectorArgs.InspectorWindowHandle, OnCommonReceiverWindowShow);
					_receiverWindow.AddReceiverCustomMessage(shm);

					ShowChildWindowWatchObject swo = new ShowChildWindowWatchObject(outlookHandleFinder,
																						ReceiverWindowHandle,
																						InspectorArgs.InspectorWindowHandle,
																						(int)OutlookVersion,
																						(int)GetInspectorObdelixItemType(InspectorArgs.InspectorItemTypes, InspectorArgs.MailPostInspectorType),
																						InspectorArgs.IsWordMailInspector);
					_watchEngine.Add(swo);
				}
			}
		}

		/// <summary>
		/// No Exists check here either: each explorer adds its own message, which carries that
		/// explorer's window handle.
		/// </summary>
		private void AddNeedRefreshFoldersMessageToReceiver(SelveRenExplorerArguments ExplorerArgs) {
			NeedRefreshFoldersMessage imsg = new NeedRefreshFoldersMessage(ReceiverWindowHandle, ExplorerArgs.ExplorerWindowHandle, OnCommonNeedRefreshFolders);
			_receiverWindow.AddReceiverCustomMessage(imsg);
		}

		/// <summary>
		/// Does nothing while an explorer is closing. Otherwise it looks up the registered explorer
		/// for the host handle; if one is found, it wraps the explorer in arguments carrying the
		/// new layout and calls DoReadingPaneMove. The arguments are disposed in the finally block
		/// even when the move throws.
		/// </summary>
		private void OnMoveReadingPaneWindow(IntPtr HostHandle, int ItemType, SelveRenReadingPaneLayout ReadingPaneLayout) {
			using (LogEvent le = new LogEvent("OnMoveReadingPaneWindow" + ReadingPaneLayout.ToString())) {

				if (State.isExplorerCloseRunning) {
					Log.AddMessage("State.isExplorerCloseRunning");
					return;
				}

				object ExplorerObj = null;
				GetRegisterExplorer(HostHandle, ref ExplorerObj);

				if (ExplorerObj != null) {
					SelveRenExplorerArguments ExplorerArgs = new SelveRenExplorerArguments(this, ExplorerObj, SelveRenCodeContext.NewExplorer);
					ExplorerArgs.ReadingPaneLayout = ReadingPaneLayout;
					try {
						DoReadingPaneMove(ExplorerArgs);
					} finally {
						ExplorerArgs.Dispose();
					}
					// Drops the local reference to the explorer once its arguments have been
					// disposed.
					ExplorerObj = null;
				}
			}
		}

		/// <summary>
		/// Callback for the NeedRefreshFoldersMessage that AddNeedRefreshFoldersMessageToReceiver
		/// registers for each explorer.
		/// </summary>
		private void OnCommonNeedRefreshFolders(IntPtr ExplorerHandle) {
			RefreshCurrentFolderForActiveExplorer();
		}

		#endregion

    }

    #endregion
}
