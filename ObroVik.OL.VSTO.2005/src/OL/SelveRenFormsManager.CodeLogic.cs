/*
 * Reacts to host UI changes and lifecycle events on behalf of the forms manager. The reading pane
 * and to-do bar handlers follow a fixed pattern: delete the uncached forms of a layout group, hide
 * the rest, then raise the component's own event inside an OBDELIXEventRaising scope, with handler
 * exceptions passed to ExceptionManager. The folder-refresh helpers make an explorer redraw its
 * current folder by switching it to another folder and back, and set the shared
 * State.isRefreshingFolder flag while they do so. ConnectOutlookEvents reads the host version
 * first, because that version chooses the application event sink and later decides which events
 * are raised and whether docking is supported. The file also broadcasts a Synchronize key to
 * connected COM add-ins, checks one add-in's load state in the registry, and lays out docked forms
 * once a task pane factory arrives.
 */
namespace ObroVik.OL
{
    using System;
    using System.Windows.Forms;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Drawing;
    using System.ComponentModel;
    using System.Threading;

    using ObroVik.Extensions;

    using Microsoft.Win32;

    using win = System.Windows;
    using api = ObroVik.Extensions.WindowsAPI;

    public sealed partial class SelveRenFormsManager : System.ComponentModel.Component
    {

        #region Show and Hide logic

        /// <summary>
        /// Sends the hide-all-region-forms message to the given window and then probes it with the
        /// exists message, passing 77 to CheckMessageResult. A warning is logged only when that
        /// check returns true. A zero handle does nothing at all.
        /// </summary>
        internal void HideAllFormsInAllAddins(IntPtr WindowHandle)
        {
            if (WindowHandle != IntPtr.Zero)
            {
                SubclassMessages.msgHideAllRegionForms.SendMessage(WindowHandle, IntPtr.Zero, IntPtr.Zero);
                if (SubclassMessages.msgExists.CheckMessageResult(WindowHandle, IntPtr.Zero, IntPtr.Zero, 77))
                    Log.AddWarning("CheckOBDELIXMessageResult Error");
            }
        }

        /// <summary>
        /// Handles the reading pane being switched off for one explorer. ReadingPane group forms
        /// that are not cached are deleted first, so the hide step works only on the ones left. The
        /// service form is hidden and the calendar, preview, task and email layouts are refreshed
        /// before subscribers are told. A failure in the forms work skips the event and is reported
        /// through the outer catch.
        /// </summary>
        private void DoReadingPaneHide(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoReadingPaneHide");
            try
            {
                // Stored before any forms are touched, so ReadingPaneLayout already reports Off
                // while the refresh and event steps below run.
                _readingPaneLayout = SelveRenReadingPaneLayout.Off;
                this.DeleteContextedNotCachedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.ReadingPane);
                this.HideContextedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.ReadingPane);
                this.HideReadingPaneServiceForm(ExplorerArgs);
                this.RefreshCalendarPreviewTaskOrEmailFormLayouts(ExplorerArgs);

                // The event is raised only when there are subscribers. The inner catch logs a
                // handler exception under this method's name, so that exception never reaches the
                // outer catch.
                if (this._readingPaneHide != null)
                {
                    using (ReadingPaneHideEventArgs e = new ReadingPaneHideEventArgs())
                    {
                        try
                        {
                            Log.AddMessage("Before OBDELIXReadingPaneHide");
                            // The LockRegionState scope covers only the handler call, and it is
                            // disposed whether the handlers return or throw. The log lines on
                            // either side bracket that call.
                            using (var ler = new OBDELIXEventRaising("OBDELIXReadingPaneHide", EventOptions.LockRegionState))
                                _readingPaneHide(this, e);
                            Log.AddMessage("After OBDELIXReadingPaneHide");
                        }
                        catch (System.Exception exx)
                        {
                            ExceptionManager.ProcessError(exx, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
        }

        internal void RaiseTodoBarHideEvent()
        {
            if (this._todoBarHide != null)
            {
                using (TodoBarHideEventArgs e = new TodoBarHideEventArgs())
                {
                    try
                    {
                        using (var ler = new OBDELIXEventRaising("OBDELIXTodoBarHide", EventOptions.LockRegionState))
                            _todoBarHide(this, e);
                    }
                    catch (System.Exception exx)
                    {
                        ExceptionManager.ProcessError(exx, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
        }

        private void DoTodoBarHide(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoTodoBarHide");
            try
            {
                this.DeleteContextedNotCachedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.TodoBar);
                this.HideContextedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.TodoBar);
                if (OutlookVersion < OBDELIXOutlookVersion.v2010)
                    RaiseTodoBarHideEvent();
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
        }

        internal void RaiseTodoBarMinimizeEvent()
        {
            if (this._todoBarMinimize != null)
            {
                using (TodoBarMinimizeEventArgs e = new TodoBarMinimizeEventArgs())
                {
                    try
                    {
                        using (var ler = new OBDELIXEventRaising("OBDELIXTodoBarMinimize", EventOptions.LockRegionState))
                            _todoBarMinimize(this, e);
                    }
                    catch (System.Exception exx)
                    {
                        ExceptionManager.ProcessError(exx, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
        }

        private void DoTodoBarMinimize(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoTodoBarMinimize");
            try
            {
                this.DeleteContextedNotCachedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.TodoBar);
                this.HideContextedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.TodoBar);
                if (OutlookVersion < OBDELIXOutlookVersion.v2010)
                {
                    RaiseTodoBarMinimizeEvent();
                }
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
        }

        internal void RaiseOBDELIXTodoBarShowEvent()
        {
            if (this._todoBarShow != null)
            {
                using (TodoBarShowEventArgs e = new TodoBarShowEventArgs())
                {
                    try
                    {
                        using (var ler = new OBDELIXEventRaising("OBDELIXTodoBarShow", EventOptions.LockRegionState))
                            _todoBarShow(this, e);
                    }
                    catch (System.Exception exx)
                    {
                        ExceptionManager.ProcessError(exx, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the to-do bar forms that belong to this explorer. Unlike the hide path, the event
        /// is raised before any form is shown, and only for hosts older than v2010. Each item that
        /// both matches the explorer context and has a to-do bar layout is passed to
        /// DoExplorerFormShow. For example, with three items matching the context and one of them
        /// IsTodoBarLayout, exactly one form is shown.
        /// </summary>
        private void DoTodoBarShow(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoTodoBarShow");
            try
            {
                // Until the add-in has finished initializing, a show request is dropped
                // completely: no event is raised and no forms are shown.
                if (!SelveRenFormsManager.State.WasAddinInitialize)
                    return;
                if (OutlookVersion < OBDELIXOutlookVersion.v2010)
                    RaiseOBDELIXTodoBarShowEvent();

                // Items.Count is read again on every pass, so the loop bound follows any change to
                // the list made while it runs.
                for (Int32 i = 0; i < this.Items.Count; i++)
                {
                    if (this.Items[i].CorrespondExplorerContext(ExplorerArgs) && this.Items[i].IsTodoBarLayout)
                        this.DoExplorerFormShow(this.Items[i], ExplorerArgs);
                }
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Handles a reading pane position change. The new layout is taken from ExplorerArgs,
        /// stored, and used to refresh the calendar, preview, task and email layouts, and the same
        /// value goes into ReadingPaneMoveEventArgs. No forms are deleted or hidden on this path.
        /// </summary>
        private void DoReadingPaneMove(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoReadingPaneMove");
            try
            {
                _readingPaneLayout = ExplorerArgs.ReadingPaneLayout;
                this.RefreshCalendarPreviewTaskOrEmailFormLayouts(ExplorerArgs);
                if (this._readingPaneMove != null)
                {
                    using (ReadingPaneMoveEventArgs e = new ReadingPaneMoveEventArgs(ExplorerArgs.ReadingPaneLayout))
                    {
                        try
                        {
                            using(var ler = new OBDELIXEventRaising("OBDELIXReadingPaneMove", EventOptions.LockRegionState))
                                _readingPaneMove(this, e);
                        }
                        catch (System.Exception exx)
                        {
                            ExceptionManager.ProcessError(exx, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Returns the layout stored most recently: Off after DoReadingPaneHide, or the explorer's
        /// layout after DoReadingPaneMove.
        /// </summary>
        internal SelveRenReadingPaneLayout ReadingPaneLayout
        {
            get { return this._readingPaneLayout; }
        }

        /// <summary>
        /// Broadcasts a Synchronize request with the given key to every connected COM add-in, using
        /// late-bound calls on the host's COMAddIns collection. For each connected add-in, its
        /// Object receives a DoExtensionEvent call with Globals.extID, "Synchronize", and an array
        /// holding the key and an empty argument array. Any exception inside the loop goes to the
        /// warning catch, so the add-ins after the failing one are not notified in that call.
        /// </summary>
        private void NotifyAddins(String key)
        {
            try
            {
                // Set before the first COM call and cleared in the outer finally, so the flag is
                // true only while a broadcast is running, including when it fails.
                SelveRenFormsManager.State.isNotifyAddin = true;
                object comAddIns = null;
                try
                {
                    comAddIns = OutlookApplication.GetType().InvokeMember("COMAddIns", BindingFlags.GetProperty, null, OutlookApplication, new object[0]);
                    if (comAddIns == null)
                        ExceptionManager.ProcessError(new Exception("COM AddIns have not been determined."), this,
                            this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);

                    object addInCount = comAddIns.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, comAddIns, new object[0]);
                    // COMAddIns is indexed from 1, so the loop runs from 1 to Count. For example,
                    // a Count of 3 asks for items 1, 2 and 3.
                    for (int i = 1; i <= Convert.ToInt32(addInCount); i++)
                    {
                        object comAddIn = null;
                        object addInObject = null;
                        try
                        {
                            comAddIn = comAddIns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, comAddIns, new object[] { i });
                            // Now access the Connect property of the COMAddin object.
                            bool isConnected = Convert.ToBoolean(comAddIn.GetType().InvokeMember("Connect", BindingFlags.GetProperty, null, comAddIn, new object[0]));
                            // If the Extension is connected to the host...
                            if (isConnected)
                            {
                                addInObject = comAddIn.GetType().InvokeMember("Object", BindingFlags.GetProperty, null, comAddIn, new object[0]);
                                if (addInObject != null)
                                {
                                    // An add-in loaded in another AppDomain reaches this code as a
                                    // transparent proxy, so the type behind the proxy has to be
                                    // read through its RealProxy before any call is made.
                                    if (System.Runtime.Remoting.RemotingServices.IsTransparentProxy(addInObject))
                                    {
                                        // GET THE UNDERLYING TRANSPARENTPROXY AS A REALPROXY OBJECT
                                        // THIS CONTAINS INFO ON THE UNDERLYING PROXY OBJECT
                                        System.Runtime.Remoting.Proxies.RealProxy realProxy = System.Runtime.Remoting.RemotingServices.GetRealProxy(addInObject);
                                        // USE THE GETPROXIEDTYPE TO GET THE TYPE OF THE UNDERLYING PROXY OBJECT
                                        Type proxiedType = realProxy.GetProxiedType();
                                        // Only proxies whose underlying type name matches
                                        // OBDELIXRemoteObject under CompareOBDELIXStrings are
                                        // called. Other remoted add-in objects are skipped without
                                        // any error.
                                        if (Globals.CompareOBDELIXStrings(proxiedType.Name, "OBDELIXRemoteObject"))
                                        {
                                            Globals.CallRemoteMethod(addInObject, "DoExtensionEvent",
                                                new object[] { Globals.extID, "Synchronize", new object[] { key, new object[] { } } });
                                        }
                                    }
                                    else
                                    {
                                        // THIS IS THE NORMAL CASE WHERE THE EXTENSION IS IN THE HOST'S APPDOMAIN
                                        Type addInBaseType = addInObject.GetType().BaseType;
                                        if (addInBaseType != null)
                                        {
                                            // The search on the object's base type includes
                                            // non-public instance methods, so an internal or
                                            // protected DoExtensionEvent is found as well. If no
                                            // such method exists, the add-in is skipped.
                                            MethodInfo doExtensionEvent = addInBaseType.GetMethod("DoExtensionEvent", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                                            if (doExtensionEvent != null)
                                            {
                                                doExtensionEvent.Invoke(addInObject, new object[] { Globals.extID, "Synchronize", new object[] { key, new object[] { } } });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Each COMAddIn item is released in this finally, so the reference is
                            // dropped even when reading Connect or Object throws. The add-in's
                            // Object is never passed to ReleaseComObject.
                            if (comAddIn != null)
                                Marshal.ReleaseComObject(comAddIn);
                            if (addInObject != null)
                                addInObject = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.AddWarning("NotifyAddins: " + ex.Message);
                }
                finally
                {
                    // The collection is released after the loop and after the warning catch, so it
                    // is freed on the success path and on the failure path alike.
                    if (comAddIns != null)
                        Marshal.ReleaseComObject(comAddIns);
                }

            }
            catch
            {
                throw;
            }
            finally
            {
                SelveRenFormsManager.State.isNotifyAddin = false;

            }
        }

        #endregion

        /// <summary>
        /// Runs the connection check at most once. After the first check the state is always Active
        /// or Inactive, never Unknown, so later reads only compare the cached value. The property
        /// returns true only for Active.
        /// </summary>
        internal bool SocialConnectorAddinConnected
        {
            get
            {
                if (socialConnectorAddinState == AddinConnectedState.Unknown)
                    CheckSocialConnectorAddinConnection();

                return socialConnectorAddinState == AddinConnectedState.Active;
            }
        }

        /// <summary>
        /// Opens the Outlook Addins subkey for progID under the given root. It returns true
        /// whenever that key exists, whatever LoadBehavior holds. As a side effect it writes
        /// socialConnectorAddinState: Active when LoadBehavior equals 3, Inactive otherwise. A null
        /// root or a missing key returns false and leaves the state unchanged.
        /// </summary>
        private Boolean CheckAddinConnection(String progID, RegistryKey root)
        {
            Boolean result = false;
            if (root != null)
            {
                RegistryKey currentRegKey = root.OpenSubKey(
                      @"Software\Microsoft\Office\Outlook\Addins\" + progID);
                if (currentRegKey != null)
                {
                    socialConnectorAddinState = Utils.RegGetValue(currentRegKey, "LoadBehavior", 0) == 3 ?
                     AddinConnectedState.Active : AddinConnectedState.Inactive;
                    result = true;
                    currentRegKey.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Decides the add-in state in three steps. The current-user registry is read first. The
        /// local-machine registry is read when the current-user key is missing or says Inactive.
        /// The live COMAddIns Connect flag is asked only when neither registry key was found. For
        /// example, HKCU with LoadBehavior 2 followed by HKLM with 3 ends Active, and the COM step
        /// never runs.
        /// </summary>
        private void CheckSocialConnectorAddinConnection()
        {
            String socialConnectorProgID = "OscAddin.Connect";
            // Starting from Inactive means an exception at any later step still leaves a settled
            // state, so SocialConnectorAddinConnected does not run the check again.
            socialConnectorAddinState = AddinConnectedState.Inactive;
            try
            {
                Boolean result = CheckAddinConnection(socialConnectorProgID, Registry.CurrentUser);
                if (!result || socialConnectorAddinState == AddinConnectedState.Inactive)
                    result = CheckAddinConnection(socialConnectorProgID, Registry.LocalMachine);

                // When the registry found no key, the state here is still Inactive. Only a true
                // Connect flag from the host can change it to Active.
                if (!result)
                {
                    if (OutlookApplication != null)
                    {
                        object comAddIns = null;
                        comAddIns = OutlookApplication.GetType().InvokeMember("COMAddIns",
                            BindingFlags.GetProperty, null,
                            OutlookApplication, new object[0]);
                        if (comAddIns != null)
                        {
                            try
                            {
                            // The COMAddIns item is looked up by its ProgID string rather than by
                            // a numeric index.
                            object socialConnectorAddIn = comAddIns.GetType().InvokeMember("Item",
                                BindingFlags.InvokeMethod, null,
                                comAddIns, new object[] { socialConnectorProgID });

                            if (socialConnectorAddIn != null)
                            {
                                try
                                {
                                    if (Convert.ToBoolean(socialConnectorAddIn.GetType().InvokeMember("Connect",
                                        BindingFlags.GetProperty, null,
                                        socialConnectorAddIn, null)))
                                        socialConnectorAddinState = AddinConnectedState.Active;
                                }
                                finally
                                {
                                    Marshal.ReleaseComObject(socialConnectorAddIn);
                                }
                            }
                            }
                            finally
                            {
                                Marshal.ReleaseComObject(comAddIns);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.AddWarning("CheckSocialConnectorAddinConnection error: " + ex.Message);
            }

            // Logged after every path, including the warning path, so the log always records the
            // final state.
            Log.AddSystemInfo("SocialConnectorAddin state = " + socialConnectorAddinState.ToString());

        }

        /// <summary>
        /// Feeds every tracked inspector back through ProcessNewInspector, as if it had just
        /// opened. Entries with no inspector object, or with a zero window handle, are skipped.
        /// </summary>
        private void RefreshAllInspectors()
        {
            for (int i = 0; i < this.inspectorsEvents.InspectorList.Count; i++)
            {
                IntPtr wnd = (this.inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).InspectorWindowHandle;
                object obj = (this.inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).inspectorObj;
                if (obj != null && wnd != IntPtr.Zero)
                    this.ProcessNewInspector(obj, wnd);
            }
        }

        /// <summary>
        /// Refreshes the current folder of every open explorer, wrapping each one in explorer
        /// arguments with the FolderEvent context. Each explorer item is released after its refresh
        /// and the Explorers collection is released at the end. An exception stops the loop and is
        /// reported through ExceptionManager.
        /// </summary>
        private void RefreshCurrentFolderForAllExplorers()
        {
            if (OutlookApplication == null)
                return;
            try
            {
                object explorers = null;
                try
                {
                    explorers = OutlookApplication.GetType().InvokeMember("Explorers", BindingFlags.GetProperty, null, OutlookApplication, new object[0]);
                    if (explorers != null)
                    {
                        int count = 0;
                        count = Convert.ToInt32(explorers.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, explorers, new object[0]));
                        // The Explorers collection is indexed from 1, so the loop runs from 1 to
                        // Count.
                        for (int x = 1; x <= count; x++)
                        {
                            object explorerObj = null;
                            try
                            {
                                explorerObj = explorers.GetType().InvokeMember("Item",
                                    BindingFlags.GetProperty, null, explorers, new object[] { x });
                                using (SelveRenExplorerArguments ExplorerArgs = new SelveRenExplorerArguments(this, explorerObj, SelveRenCodeContext.FolderEvent))
                                    this.RefreshCurrentFolder(ExplorerArgs);
                            }
                            finally
                            {
                                if (explorerObj != null)
                                {
                                    Marshal.ReleaseComObject(explorerObj);
                                    explorerObj = null;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (explorers != null)
                        Marshal.ReleaseComObject(explorers);
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Refreshes only the active explorer's current folder. The explorer reference is released
        /// in the finally, whether or not the refresh succeeded.
        /// </summary>
        private void RefreshCurrentFolderForActiveExplorer()
        {
            object o = null;
            try
            {
                o = OutlookUtils.GetActiveExplorer(OutlookApplication);
                using (SelveRenExplorerArguments ExplorerArgs = new SelveRenExplorerArguments(this, o, SelveRenCodeContext.FolderEvent))
                    this.RefreshCurrentFolder(ExplorerArgs);
            }
            catch (System.Exception ex)
            {
                ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                if (o != null)
                {
                    Marshal.ReleaseComObject(o);
                    o = null;
                }
            }
        }

        /// <summary>
        /// Has two modes. In async mode, a new thread waits interval milliseconds and then sends a
        /// msgRefreshFolder command for the explorer handle to ReceiverWindowHandle, so the refresh
        /// itself runs when that command is handled. In sync mode, it finds each tracked explorer
        /// whose window matches the handle and refreshes it with window updates locked, using the
        /// WebViewProcess context.
        /// </summary>
        private void RefreshCurrentFolder(IntPtr explorerHandle, Boolean async, Int32 interval)
        {
            if (async)
            {
                ParameterizedThreadStart t1 = (eh) =>
                {
                    // The delay is in milliseconds. For example, an interval of 500 waits half a
                    // second before the command is sent.
                    Thread.Sleep(interval);
                    Application.DoEvents();
                    // A zero explorer handle sends no command, so the thread ends without doing
                    // anything.
                    if ((IntPtr)eh != IntPtr.Zero)
                        SyncWindowCommand(
                            ReceiverWindowHandle, (IntPtr)eh,
                            0, new int[] { 
                                (int)SelveRenFormsManager.ManagerCommand.msgRefreshFolder, 0, 0 });
                };
                // The thread receives the handle as its parameter and is never joined, so this
                // method returns at once.
                new Thread(t1).Start(explorerHandle);
            }
            else
            {
                if (this.explorersEvents == null)
                    return;
                foreach (OlExplorerEvents_BaseLogic iee in this.explorersEvents.ExplorerList)
                {
                    if (iee._Explorer != null)
                    {
                        if ((IntPtr)iee.ExplorerWindowHandle == explorerHandle)
                        {
                            // Window painting is locked for the explorer during the folder switch.
                            // Unlocking with a zero handle is done in the finally, so the window
                            // is unlocked even when the refresh throws.
                            WindowsAPI.APILockWindowUpdate(explorerHandle);
                            try
                            {
                                // A separate reference is created here so that releasing it in the
                                // finally leaves the explorer reference held by the events object
                                // untouched.
                                object explorerObj = OutlookUtils.NewRefObj(iee._Explorer);
                                try
                                {
                                    using (SelveRenExplorerArguments ExplorerArgs = new SelveRenExplorerArguments(this, explorerObj, SelveRenCodeContext.WebViewProcess))
                                        this.RefreshCurrentFolder(ExplorerArgs);
                                }
                                finally
                                {
                                    if (explorerObj != null)
                                        Marshal.ReleaseComObject(explorerObj);
                                }
                            }
                            finally
                            {
                                WindowsAPI.APILockWindowUpdate(IntPtr.Zero);
                            }
                        };
                    }
                }
            }
        }


        /// <summary>
        /// The setter releases any previously held COM object before storing the new value.
        /// Assigning null therefore both releases the stored folder and clears the field.
        /// </summary>
        internal object RefreshFolderInstance
        {
            get { return this.refreshFolderInstance; }
            set
            {
                if (this.refreshFolderInstance != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.refreshFolderInstance);
                this.refreshFolderInstance = value;
            }
        }

        /// <summary>
        /// Forces the explorer to redraw by moving it away from its folder and back. It returns at
        /// once when the arguments or their FolderObj are null. State.isRefreshingFolder stays true
        /// for the whole switch and is cleared in the finally.
        /// </summary>
        private void RefreshCurrentFolder(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("RefreshCurrentFolder");
            if (ExplorerArgs == null)
                return;
            if (ExplorerArgs.FolderObj == null)
                return;

            try
            {
                // The flag is raised before any folder switch, so folder-change handling triggered
                // by the switch runs while it is still true.
                SelveRenFormsManager.State.isRefreshingFolder = true;
                if (OutlookVersion >= OBDELIXOutlookVersion.v2007)
                {
                    object ifolder = null;
                    // When a RefreshFolderInstance is pending, the explorer goes straight to that
                    // folder with no Outbox detour. Otherwise the explorer first switches to the
                    // default Outbox and is then set back to a new reference to its own folder.
                    if (this.RefreshFolderInstance != null)
                        ifolder = this.RefreshFolderInstance;
                    else
                    {
                        ifolder = OutlookUtils.NewRefObj(ExplorerArgs.FolderObj);
                        object sourceFolder = OutlookUtils.GetDefaultFolder(OutlookApplication, SelveRenDefaultFolders.olFolderOutbox);
                        if (sourceFolder != null)
                        {
                            OutlookUtils.SetExplorerFolder(ExplorerArgs.ExplorerObj, sourceFolder, OutlookVersion);
                            // Pumping messages lets the host process the switch to the Outbox
                            // before the explorer is sent back to the target folder.
                            System.Windows.Forms.Application.DoEvents();
                            Marshal.ReleaseComObject(sourceFolder);
                        }
                    }
                    if (ifolder != null)
                        OutlookUtils.SetExplorerFolder(ExplorerArgs.ExplorerObj, ifolder, OutlookVersion);
                    // Only a reference created in this call is released here. A stored
                    // RefreshFolderInstance is released by the setter on the next line instead.
                    if (ifolder != null && ifolder != this.RefreshFolderInstance)
                        Marshal.ReleaseComObject(ifolder);
                    // Clearing through the setter releases the pending instance, so a given
                    // RefreshFolderInstance is used for one refresh only.
                    this.RefreshFolderInstance = null;
                }
                else
                {
                    // Hosts older than v2007 use the cached OutboxFolderObj, which is not released
                    // here, and do the switch with window updates locked.
                    if (ExplorerArgs.FolderObj != null && OutboxFolderObj != null)
                    {
                        try
                        {
                            ObdelixLockWindowUpdate(ExplorerArgs.ExplorerWindowHandle);
                            OutlookUtils.SetExplorerFolder(ExplorerArgs.ExplorerObj, OutboxFolderObj, OutlookVersion);
                            System.Windows.Forms.Application.DoEvents();
                            OutlookUtils.SetExplorerFolder(ExplorerArgs.ExplorerObj, ExplorerArgs.FolderObj, OutlookVersion);
                        }
                        finally
                        {
                            ObdelixLockWindowUpdate(IntPtr.Zero);
                        }
                    }
                }
            }
            finally
            {
                SelveRenFormsManager.State.isRefreshingFolder = false;
            }
        }

        /// <summary>
        /// Reads the host's Version string and tests it for the substrings "9.0", "10.0", "11.0",
        /// "12.0", "14.0", "15.0" and "16.0" in that order, stopping at the first match. For
        /// example, "14.0.7000.5000" contains none of the first four, so it matches "14.0" and
        /// yields v2010 with "14.0". With no match, or no application, the version fields keep
        /// their previous values, but OutlookUtils.OutlookVersion is still set.
        /// </summary>
        private void SetOutlookVersion()
        {

            if (OutlookApplication != null)
            {
                hostVersion = Convert.ToString(OutlookApplication.GetType().InvokeMember("Version", System.Reflection.BindingFlags.GetProperty, null, OutlookApplication, new object[] { }));
                if (Globals.IndexOfOBDELIXString(hostVersion, "9.0") >= 0)
                {
                    outlookVersion = OBDELIXOutlookVersion.v2000;
                    outlookVersionString = "9.0";
                }
                else if (Globals.IndexOfOBDELIXString(hostVersion, "10.0") >= 0)
                {
                    outlookVersion = OBDELIXOutlookVersion.v2002;
                    outlookVersionString = "10.0";
                }
                else if (Globals.IndexOfOBDELIXString(hostVersion, "11.0") >= 0)
                {
                    outlookVersion = OBDELIXOutlookVersion.v2003;
                    outlookVersionString = "11.0";
                }
                else if (Globals.IndexOfOBDELIXString(hostVersion, "12.0") >= 0)
                {
                    outlookVersion = OBDELIXOutlookVersion.v2007;
                    outlookVersionString = "12.0";
                }
                else if (Globals.IndexOfOBDELIXString(hostVersion, "14.0") >= 0)
                {
                    outlookVersion = OBDELIXOutlookVersion.v2010;
                    outlookVersionString = "14.0";
                }
                else if (Globals.IndexOfOBDELIXString(hostVersion, "15.0") >= 0)
                {
                    outlookVersion = OBDELIXOutlookVersion.v2013;
                    outlookVersionString = "15.0";
                }
                else if (Globals.IndexOfOBDELIXString(hostVersion, "16.0") >= 0)
                {
                    outlookVersion = OBDELIXOutlookVersion.v2016;
                    outlookVersionString = "16.0";
                }

            }

            Log.AddSystemInfo("Outlook version: " + hostVersion);
            OutlookUtils.OutlookVersion = outlookVersion;
        }

        /// <summary>
        /// Connects the host event sinks in a fixed order. Mutexes are created, the version is
        /// read, mail options are built from the version string, the application sink is chosen by
        /// version, and then the explorers and inspectors sinks are connected. If a ConnectTo
        /// returns false, the exception skips every later step and is reported through
        /// ExceptionManager.
        /// </summary>
        private void ConnectOutlookEvents()
        {
            using (var ler = new LogIndent("ConnectOutlookEvents"))
            {
                try
                {
                    if (OutlookApplication == null)
                    {
                        throw new Exception("Unable get OutlookHost");
                    }

                    if (OutlookApplication != null)
                    {
                        Mutexes.Create();
                        SetOutlookVersion();
                        mailOptions = new OutlookMailOptions(outlookVersionString);
                        // v2000 gets the base application sink, v2002 the _10 sink, and v2003
                        // through v2016 all share the _11 sink.
                        switch (outlookVersion)
                        {
                            case OBDELIXOutlookVersion.v2000:
                                applicationEvents = new OlApplicationEvents_SinkHelper(this, hostVersion);
                                break;
                            case OBDELIXOutlookVersion.v2002:
                                applicationEvents = new OlApplicationEvents_10_SinkHelper(this, hostVersion);
                                break;
                            case OBDELIXOutlookVersion.v2003:
                            case OBDELIXOutlookVersion.v2007:
                            case OBDELIXOutlookVersion.v2010:
                            case OBDELIXOutlookVersion.v2013:
                            case OBDELIXOutlookVersion.v2016:
                                applicationEvents = new OlApplicationEvents_11_SinkHelper(this, hostVersion);
                                break;
                        }
                        applicationEvents.ConnectTo(OutlookApplication);
                        explorersEvents = new OlExplorersEvents_SinkHelper(this, hostVersion);
                        if (!explorersEvents.ConnectTo(OutlookApplication))
                        {
                            throw new Exception("ConnectOutlookEvents: explorersEvents.ConnectTo");
                        }

                        inspectorsEvents = new OlInspectorsEvents_SinkHelper(this);
                        if (!inspectorsEvents.ConnectTo(OutlookApplication))
                        {
                            throw new Exception("ConnectOutlookEvents: inspectorsEvents.ConnectTo");
                        }

                        object curInspector = null;
                        try
                        {
                            // Any failure while reading ActiveInspector is swallowed, and in that
                            // case no inspector is replayed.
                            curInspector = OutlookApplication.GetType().InvokeMember("ActiveInspector", BindingFlags.GetProperty, null, OutlookApplication, null);
                        }
                        catch { }
                        // An inspector that was already open before the sinks connected is passed
                        // to NewInspector, so it is handled the same way as one opened later.
                        if (curInspector != null)
                        {
                            (inspectorsEvents as IInspectorsEvents).NewInspector(curInspector);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Removes, disposes and nulls the explorers, inspectors and application sinks in that
        /// order. The null checks make a repeated call harmless. Mutexes are closed inside their
        /// own try, so a failure there is only logged as a warning.
        /// </summary>
        private void DisconnectOutlookEvents()
        {
            using (var ler = new LogIndent("DisconnectOutlookEvents"))
            {
                try
                {
                    #region Sinks

                    if (explorersEvents != null)
                    {
                        explorersEvents.RemoveConnection();
                        explorersEvents.Dispose();
                        explorersEvents = null;
                    }
                    if (inspectorsEvents != null)
                    {
                        inspectorsEvents.RemoveConnection();
                        inspectorsEvents.Dispose();
                        inspectorsEvents = null;
                    }
                    if (applicationEvents != null)
                    {
                        applicationEvents.RemoveConnection();
                        applicationEvents.Dispose();
                        applicationEvents = null;
                    }

                    #endregion

                    try
                    {
                        Mutexes.Close();
                    }
                    catch (Exception ex)
                    {
                        Log.AddWarning(ex.Message);
                    }
                }
                catch (System.Exception ex)
                {
                    ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Finds the connection point for the fixed interface GUID on the owner and advises
        /// addinModuleEvents on it. The cookie is kept for DisconnectAddinModuleEvents. Nothing is
        /// connected in design mode, and a missing container or connection point is only logged.
        /// </summary>
        private void ConnectAddinModuleEvents()
        {
            using (var ler = new LogIndent("ConnectAddinModuleEvents", true))
            {
                if (!DesignMode)
                {
                    Guid guid = new Guid("{441D6D15-71C6-43f7-89AF-B56EA1516DAE}");
                    System.Runtime.InteropServices.ComTypes.IConnectionPointContainer oConnPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)owner);
                    if (oConnPointContainer != null)
                    {
                        oConnPointContainer.FindConnectionPoint(ref guid, out m_oConnectionPoint);
                        if (m_oConnectionPoint != null)
                        {
                            Log.AddMessage("Before connection Point Advise");
                            m_oConnectionPoint.Advise(addinModuleEvents, out m_Cookie);
                        }
                        else
                        {
                            Log.AddWarning("m_oConnectionPoint is null");
                        }
                    }
                    else
                    {
                        Log.AddWarning("oConnPointContainer is null");
                    }
                }
            }
        }

        /// <summary>
        /// Unadvises only when a cookie is held and then zeroes it, so a second call, or a call
        /// after a failed connect, does nothing.
        /// </summary>
        private void DisconnectAddinModuleEvents()
        {
            using (var ler = new LogIndent("DisconnectAddinModuleEvents"))
            {
                if (m_Cookie != 0)
                {
                    Log.AddMessage("Unadvise: " + m_Cookie.ToString());
                    m_oConnectionPoint.Unadvise(m_Cookie);
                    m_Cookie = 0;
                }
            }
        }

        #region WIN7

        /// <summary>
        /// Shows the docked forms for one explorer: every item that matches the explorer context
        /// and has a dock layout goes to DoExplorerFormShow. Window updates are locked for the loop
        /// and unlocked in the finally. Until a task pane factory has been supplied, the method
        /// returns at once.
        /// </summary>
        internal void ProcessDockLayout(SelveRenExplorerArguments ExplorerArgs)
        {
            if (ctpFactory == null)
                return;
            try
            {
                ObdelixLockWindowUpdate(ExplorerArgs.ExplorerWindowHandle);
                for (Int32 i = 0; i < this.Items.Count; i++)
                {
                    if (this.Items[i].CorrespondExplorerContext(ExplorerArgs))
                    {
                        if (this.Items[i].IsDockLayout)
                        {
                            this.DoExplorerFormShow(this.Items[i], ExplorerArgs);
                        }
                    }
                }
            }
            finally
            {
                ObdelixLockWindowUpdate(IntPtr.Zero);
            }

        }

        /// <summary>
        /// Docking is reported as supported for v2007 and later hosts.
        /// </summary>
        internal Boolean DockLayoutIsSupported
        {
            get { return OutlookVersion >= OBDELIXOutlookVersion.v2007; }
        }

        /// <summary>
        /// Only the first factory supplied is kept, and later calls are ignored. When refreshCTP is
        /// set, a msgRefreshCTP command is posted to the receiver window, so that refresh runs
        /// later from the message queue and not during this call.
        /// </summary>
        internal void CTPFactoryAvailable(ICTPFactory CTPFactoryInst)
        {
            if (ctpFactory == null)
            {
                ctpFactory = CTPFactoryInst;
                if (refreshCTP)
                    SubclassMessages.msgObdelixManagerCommand.PostMessage(this.ReceiverWindowHandle, (IntPtr)(int)ManagerCommand.msgRefreshCTP, IntPtr.Zero);
            }
        }

        internal void TryInitCtpFactory()
        {
        }

        /// <summary>
        /// Runs ProcessDockLayout for each open explorer, indexing from 1 with the Initialize
        /// context. Each explorer item is released after use and the collection at the end. Nothing
        /// happens until a task pane factory exists.
        /// </summary>
        internal void ProcessDockLayoutForAllExplorers()
        {
            if (ctpFactory == null)
                return;
            object myExplorers = OutlookUtils.GetExplorers(OutlookApplication);
            int explorers_count = OutlookUtils.ExplorersCount(OutlookApplication);
            try
            {
                for (int i = 1; i <= explorers_count; i++)
                {
                    Object myExplorerItem = myExplorers.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, myExplorers, new object[] { i });
                    try
                    {
                        using (SelveRenExplorerArguments ExplorerArgs = new SelveRenExplorerArguments(this, myExplorerItem, SelveRenCodeContext.Initialize))
                            this.ProcessDockLayout(ExplorerArgs);
                    }
                    finally
                    {
                        if (myExplorerItem != null)
                        {
                            Marshal.ReleaseComObject(myExplorerItem);
                            myExplorerItem = null;
                        }
                    }
                }
            }
            finally
            {
                if (myExplorers != null)
                {
                    Marshal.ReleaseComObject(myExplorers);
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns without doing any work when the host version was never recognized. Otherwise it
        /// creates and disposes a Form, calls TryInitCtpFactory, and lays out the docked forms in
        /// every explorer.
        /// </summary>
        internal void DoAddinStartupComplete(object sender, EventArgs ea)
        {
            if (outlookVersion == OBDELIXOutlookVersion.vUnknown)
                return;
            using (new LogEvent("DoAddinStartupComplete"))
            {
                Form f = new Form();
                f.Dispose();
                TryInitCtpFactory();
                this.ProcessDockLayoutForAllExplorers();
            }
        }

        /// <summary>
        /// Runs the shutdown first and sets WasShutdownInApplicationQuit only after DoShutdown
        /// returns. If DoShutdown throws, the flag is not set.
        /// </summary>
        internal void DoApplicationQuit(object sender)
        {
            using (new LogEvent("DoApplicationQuit"))
            {
                DoShutdown();
                SelveRenFormsManager.State.WasShutdownInApplicationQuit = true;
            }
        }

        /// <summary>
        /// Fetches the Outbox folder on first access and caches it. Later reads, such as the
        /// pre-v2007 refresh path, reuse the same object, and this getter never releases it.
        /// </summary>
        internal object OutboxFolderObj
        {
            get
            {
                if (this._outboxFolderObj == null)
                {
                    this._outboxFolderObj = OutlookUtils.GetOutboxFolder(OutlookApplication);
                }
                return this._outboxFolderObj;
            }
        }

    }
}
