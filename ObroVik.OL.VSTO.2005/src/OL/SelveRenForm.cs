/*
 * Hosts a custom Windows Forms region inside an Outlook explorer or inspector window, building on
 * a base extension form that handles embedding, region state, splitters and drag-and-drop. A forms
 * manager first calls Initialize with itself and a settings item, then InitializeForm with
 * explorer or inspector context arguments, which stores new references to the Outlook COM objects.
 * SelveRenShow then works out the layout key and layout, raises the before- and after-show events,
 * and shows the region, docking it in a custom task pane for explorer dock layouts. Every real
 * hide and disposal releases those COM references again, so the Outlook object properties are only
 * meaningful between InitializeForm and the next hide. Drag-and-drop overrides build drop targets
 * from the item's allowed regions and apply a chosen target by changing the item's layout, while
 * the raise helpers wrap each public event in an OBDELIXEventRaising scope and report handler
 * exceptions instead of propagating them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using ObroVik.Extensions;
using System.Security.Permissions;

namespace ObroVik.OL {
    /// <summary>
    /// Represents extended Outlook forms in ObroVik.
    /// </summary>
    [
    CLSCompliant(true),
    ToolboxItem(false),
    DesignTimeVisible(false),
    Designer("ObroVik.Outlook.Regions.Design.SelveRenFormDesigner, ObroVik.OL.VSTO.2005.Design", typeof(IRootDesigner))
    ]
    public partial class SelveRenForm : ObroVik.Extensions.OBDELIXForm {
        #region Private fields
        /// <summary>
        /// Designer container; Dispose disposes it and sets it to null only when disposing is true.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Cached forms collection handed in through SetCollection.
        /// </summary>
        private SelveRenCachedFormsCollection collection = null;

        /// <summary>
        /// Window handle of the explorer or inspector this form is attached to. InitializeForm and
        /// ChangeInspectorWindowHandle set it, CheckOutlookWindowHandle compares against it, and
        /// Dispose sets it back to zero.
        /// </summary>
        internal IntPtr outlookWindowHandle = IntPtr.Zero; //current outlook Handle

        /// <summary>
        /// Guards OnLoad so the base load, and the Load handlers it runs, happen at most once per
        /// instance even when both RaiseOnLoad and normal window creation call OnLoad.
        /// </summary>
        private bool wasLoaded = false;

        /// <summary>
        /// Key returned by ObdelixLayoutKey. UpdateObdelixLayoutKey resets it to "Unknown" and
        /// recomputes it each time SelveRenShow runs, so it describes the most recent show.
        /// </summary>
        internal string obdelixLayoutKey = "Unknown";
        /// <summary>
        /// True after the public Hide and false after the public Show; HideByManager and
        /// SelveRenShow leave it as it is.
        /// </summary>
        private bool _isHiddenByDeveloper = false;
        /// <summary>
        /// Copied from the inspector arguments in InitializeForm;
        /// CheckWordMailInspectorUnderExplorer acts only when this and the inspector-form flag are
        /// both true.
        /// </summary>
        private bool _isWordMailInspector = false;
        /// <summary>
        /// Set true by InitializeForm for inspector arguments and for explorer arguments
        /// respectively; nothing in this class sets these flags back to false.
        /// </summary>
        private bool _isInspectorForm = false;
        private bool _isExplorerForm = false;

        /// <summary>
        /// EntryID of the explorer's folder or of the inspector item's parent folder, taken from
        /// the context arguments; Dispose resets it to an empty string.
        /// </summary>
        private string folderEntryID = string.Empty;

        #region Drag-and-drop
        /// <summary>
        /// Drag context captured by SetDragItems(ArrayList) from freshly built argument objects.
        /// The per-region SetDragItems overloads, IsContextSupportDropRegions, GetDragLayoutParams
        /// and SetDragForm read these values, so they see whatever the last SetDragItems call
        /// stored.
        /// </summary>
        SelveRenExplorerItemTypes DragContextExplorerItemType = SelveRenExplorerItemTypes.olUnknownItem;
        SelveRenInspectorItemTypes DragContextInspectorItemType = SelveRenInspectorItemTypes.olUnknown;
        /// <summary>
        /// Reading pane layout of the explorer at drag time, passed to the manager when
        /// GetDragLayoutParams cannot measure a drop region's window.
        /// </summary>
        SelveRenReadingPaneLayout DragContextReadingPaneLayout = SelveRenReadingPaneLayout.Off;
        SelveRenMailPostInspectorType DragContextMailPostInspectorType = SelveRenMailPostInspectorType.Unknown;
        #endregion

        #region Outlook objects
        // explorer
        private object explorerObj = null;
        /// <summary>
        /// Folder reference stored via OutlookUtils.NewRefObj; for inspectors this is the parent
        /// folder of the item.
        /// </summary>
        private object folderObj = null;
        /// <summary>
        /// Items collection of the folder; DisposeOutlookObjects releases it before the folder it
        /// came from.
        /// </summary>
        private object folderItemsObj = null;
        // inspector
        private object inspectorObj = null;
        #endregion

        // manager arguments
        private SelveRenFormsManager formsManager = null;
        /// <summary>
        /// Per-form settings: layouts, splitter, allowed drop regions and allowed region states.
        /// Many members dereference it without a null check, so they require Initialize to have run
        /// first.
        /// </summary>
        private SelveRenFormsCollectionItem item = null;
        #endregion

        #region Internal properties
        /// <summary>
        /// Settable from inside the assembly as well as through Show and Hide.
        /// </summary>
        internal bool IsHiddenByDeveloper {
            get { return this._isHiddenByDeveloper; }
            set { this._isHiddenByDeveloper = value; }
        }
        /// <summary>
        /// Read-only views of the flags InitializeForm sets from the context arguments.
        /// </summary>
        internal bool IsWordMailInspector {
            get { return this._isWordMailInspector; }
        }
        internal bool IsInspectorForm
        {
            get { return this._isInspectorForm; }
        }
        internal bool IsExplorerForm
        {
            get { return this._isExplorerForm; }
        }
        /// <summary>
        /// Empty until InitializeForm receives explorer or inspector arguments.
        /// </summary>
        internal string FolderEntryID
        {
            get { return this.folderEntryID; }
        }
        #endregion

        #region General methods
        /// <summary>
        /// Refreshes the web view document title before the base activation, so a WebViewPane
        /// form's HTML title follows the caption whenever the form is activated.
        /// </summary>
        internal override void OnActivated()
        {
            Log.AddMessage("OnActivated");
            this.SetHTMLDocumentTitle();
            base.OnActivated();
        }
        /// <summary>
        /// Runs the base load once, inside a region-state-locking event scope, and reports any
        /// failure instead of throwing to the window procedure or RaiseOnLoad.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // A second call after a successful or failed first load falls through and does
                // nothing.
                if (!this.wasLoaded)
                {
                    try
                    {
                        // The scope is opened with LockRegionState around base.OnLoad, so Load
                        // handlers run inside it.
                        using (new OBDELIXEventRaising("OnLoad", EventOptions.LockRegionState))
                        {
                            base.OnLoad(e);
                        }
                    }
                    finally
                    {
                        // Set in finally so a throwing Load handler still marks the form as
                        // loaded; the exception is then handled by the outer catch, and later
                        // OnLoad calls skip the load entirely.
                        this.wasLoaded = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reports through ExceptionManager with "TypeName.OnLoad" as the context string
                // rather than rethrowing.
                ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Lets the base window procedure handle every message first, then acts on the private
        /// command message; other messages pass through untouched.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // Only the private command message is inspected, and its WParam selects which command
            // it carries; unknown commands do nothing here.
            if (m.Msg == (int)ObroVik.Extensions.SubclassMessages.msgObdelixCommand)
            {
                switch ((ObdelixCommand)m.WParam.ToInt32())
                {
                    case ObdelixCommand.obdelixKeyFilter:
                        // LParam points to an unmanaged key info structure that
                        // Marshal.PtrToStructure copies into a managed value before the key filter
                        // handlers see it.
                        using (SelveRenKeyFilterEventArgs args = new SelveRenKeyFilterEventArgs((SelveRenKeyInfo)Marshal.PtrToStructure(m.LParam, typeof(SelveRenKeyInfo))))
                        {
                            this.OnOBDELIXKeyFilterEvent(args);
                            // The handlers' chosen Action becomes the message result, so the
                            // sender of the message learns synchronously where the key press
                            // should go.
                            m.Result = new IntPtr((int)args.Action);
                        }
                        break;
                    case ObdelixCommand.obdelixActivateCompleteReplacement:
                        // Reached when SelveRenShow posts this command for a complete-replacement
                        // inspector, so Activate runs from the message queue after the show
                        // sequence has returned.
                        Activate();
                        break;
                }
            }
        }
        /// <summary>
        /// Reads the settings item directly, so it requires Initialize to have run.
        /// </summary>
        internal override bool IsExpandFromMinimizedState()
        {
            return this.Item.RestoreFromMinimizedState;
        }
        #endregion

        #region Outlook specific public methods
        /// <summary>
        /// Wires the form to its manager and settings item, then runs the base initialization. The
        /// manager is stored first because SetHostVersion takes its Outlook version and
        /// CreateObdelixObjectInstances dereferences it to choose a container pane.
        /// </summary>
        internal void Initialize(SelveRenFormsManager formsManager, SelveRenFormsCollectionItem item)
        {

            this.formsManager = formsManager;
            this.SetHostVersion((int)formsManager.OutlookVersion);
            this.item = item;
            this.Initialize();
        }

        /// <summary>
        /// Replaces the form's Outlook context. A null argument returns without touching anything;
        /// any other argument first releases the previously held COM objects, then stores new ones
        /// if it is explorer or inspector arguments, and finally copies the app window properties
        /// even when the argument matches neither type.
        /// </summary>
        internal void InitializeForm(object contextArgs, AppWindowProperty appWindowProperty)
        {
            using (new LogIndent("InitializeForm"))
            {
                if (contextArgs == null) return;

                // Released before reassignment so references taken for a previous folder or item
                // are not left behind when the form is reused.
                this.DisposeOutlookObjects();

                // Both casts are tried in turn; the argument's type alone decides which flags and
                // handles are set.
                SelveRenExplorerArguments explorerArgs = contextArgs as SelveRenExplorerArguments;
                if (explorerArgs != null)
                {
                    this._isExplorerForm = true;
                    this.outlookWindowHandle = explorerArgs.ExplorerWindowHandle;

                    Log.AddMessage("NewRefObj ExplorerArgs.ExplorerObj");
                    // Each Outlook object is stored through OutlookUtils.NewRefObj, and
                    // DisposeOutlookObjects later releases exactly these stored references.
                    this.explorerObj = OutlookUtils.NewRefObj(explorerArgs.ExplorerObj);
                    Log.AddMessage("NewRefObj ExplorerArgs.FolderObj");
                    this.folderObj = OutlookUtils.NewRefObj(explorerArgs.FolderObj);
                    this.folderEntryID = explorerArgs.FolderEntryID;
                    Log.AddMessage("OutlookUtils.GetFolderItems");
                    // The Items collection is obtained from the reference the form just stored.
                    this.folderItemsObj = OutlookUtils.GetFolderItems(this.folderObj);
                }

                SelveRenInspectorArguments inspectorArgs = contextArgs as SelveRenInspectorArguments;
                if (inspectorArgs != null)
                {
                    this._isInspectorForm = true;
                    // The inspector window handle becomes the form's Outlook handle, replacing any
                    // explorer handle set above.
                    this.outlookWindowHandle = inspectorArgs.InspectorWindowHandle;

                    Log.AddMessage("NewRefObj InspectorArgs.InspectorObj");
                    this.inspectorObj = OutlookUtils.NewRefObj(inspectorArgs.InspectorObj);
                    Log.AddMessage("NewRefObj InspectorArgs.ParentFolderObj");
                    this.folderObj = OutlookUtils.NewRefObj(inspectorArgs.ParentFolderObj);
                    this.folderEntryID = inspectorArgs.ParentFolderEntryID;
                    Log.AddMessage("OutlookUtils.GetFolderItems");
                    // In the inspector branch the Items collection is obtained from the argument's
                    // folder object rather than from the stored folder reference.
                    this.folderItemsObj = OutlookUtils.GetFolderItems(inspectorArgs.ParentFolderObj);
                    this._isWordMailInspector = inspectorArgs.IsWordMailInspector;
                }

                // Copied for every non-null argument, after the Outlook objects, into the base
                // class's window property field.
                Utils.CopyAppWindowProperty(ref this.fAppWindowProperty, appWindowProperty);
            }
        }

        #region Show/Hide with OLObdelixForms Manager
        /// <summary>
        /// Builds task pane parameters from the settings item, asks the manager to show the pane
        /// for this explorer, then looks up the pane's window. The looked-up handle is returned
        /// through CTPHandle even when it is zero, and it is adopted as the form's app window only
        /// when it was found and is visible.
        /// </summary>
        internal void ShowCTP(ref IntPtr CTPHandle)
        {
            using (new LogIndent("SelveRenForm.ShowCTP"))
            {
                // Size for the task pane comes from the base class's current pane size.
                int size = this.GetCTPSize();

                SelveRenCTPParams pType = new SelveRenCTPParams();
                pType.size = size;

                // The item's splitter is used only while the region is in the normal state;
                // minimized, hidden or other states send a splitter of 0.
                pType.splitter = (uint)this.Item.Splitter;
                pType.themeIndex = (short)this.ContainerPane.ThemeIndex;
                pType.splitterSize = (short)SplitterDepth.Normal;
                if (this.FormRegion.State != ObdelixInternalRegionState.ssNormal)
                    pType.splitter = 0;

                // Maps the explorer dock layout to the pane's dock side; non-dock layouts leave
                // position at the structure's default value.
                switch (this.Item.ExplorerLayout)
                {
                    case SelveRenExplorerLayout.DockBottom:
                        pType.position = ObdelixDockPosition.dockBottom;
                        break;
                    case SelveRenExplorerLayout.DockLeft:
                        pType.position = ObdelixDockPosition.dockLeft;
                        break;
                    case SelveRenExplorerLayout.DockRight:
                        pType.position = ObdelixDockPosition.dockRight;
                        break;
                    case SelveRenExplorerLayout.DockTop:
                        pType.position = ObdelixDockPosition.dockTop;
                        break;
                }
                this.FormsManager.ShowCTP(this.ExplorerObj, pType);
                // Finds the task pane window by Outlook version, explorer window handle and the
                // layout stored in the app window properties.
                CTPHandle = OfficeTaskPaneFinder.Find((OBDELIXHostVersion)this.FormsManager.OutlookVersion, this.outlookWindowHandle, (OBDELIXWindowLayout)this.fAppWindowProperty.Layout);

                // When the pane is missing or invisible, the previous app window handle stays in
                // place.
                if (CTPHandle != IntPtr.Zero && WindowsAPI.IsWindowVisible(CTPHandle))
                {
                    this.fAppWindowProperty.WindowHandle = CTPHandle;
                    this.AppWindow.Handle = CTPHandle;
                }
            }
        }
        /// <summary>
        /// Hides the pane for the form's current layout.
        /// </summary>
        internal void HideCTP()
        {
            this.InternalHideCTP(this.ObdelixLayout);
        }
        /// <summary>
        /// Acts only on explorer forms that still hold an explorer reference, so SelveRenHide calls
        /// it before DisposeOutlookObjects clears that reference. Non-dock layouts fall through
        /// with no manager call.
        /// </summary>
        internal void InternalHideCTP(OBDELIXWindowLayout layout)
        {
            if (this.IsExplorerForm && this.ExplorerObj != null)
            {
                switch (layout)
                {
                    case OBDELIXWindowLayout.DockBottom:
                        this.FormsManager.HideCTP(ObdelixDockPosition.dockBottom, this.ExplorerObj);
                        break;
                    case OBDELIXWindowLayout.DockLeft:
                        this.FormsManager.HideCTP(ObdelixDockPosition.dockLeft, this.ExplorerObj);
                        break;
                    case OBDELIXWindowLayout.DockRight:
                        this.FormsManager.HideCTP(ObdelixDockPosition.dockRight, this.ExplorerObj);
                        break;
                    case OBDELIXWindowLayout.DockTop:
                        this.FormsManager.HideCTP(ObdelixDockPosition.dockTop, this.ExplorerObj);
                        break;
                }
            }
        }
        /// <summary>
        /// Sends a task pane update with the caller's update type and size, using the same
        /// splitter, theme and dock side rules as ShowCTP. SetDragForm calls it with SetSplitter
        /// and 0 after a layout change.
        /// </summary>
        internal override void UpdateCTPParam(ADXCTPUpdateParamType uType, int ASize)
        {
            using (new LogIndent("SelveRenForm.UpdateCTPParam"))
            {
                SelveRenCTPParams pType = new SelveRenCTPParams();

                pType.pType = (byte)uType;
                pType.size = ASize;
                pType.splitter = (uint)this.Item.Splitter;
                pType.themeIndex = (short)this.ContainerPane.ThemeIndex;
                pType.splitterSize = (short)SplitterDepth.Normal;
                if (this.FormRegion.State != ObdelixInternalRegionState.ssNormal)
                    pType.splitter = 0;

                switch (this.Item.ExplorerLayout)
                {
                    case SelveRenExplorerLayout.DockBottom:
                        pType.position = ObdelixDockPosition.dockBottom;
                        break;
                    case SelveRenExplorerLayout.DockLeft:
                        pType.position = ObdelixDockPosition.dockLeft;
                        break;
                    case SelveRenExplorerLayout.DockRight:
                        pType.position = ObdelixDockPosition.dockRight;
                        break;
                    case SelveRenExplorerLayout.DockTop:
                        pType.position = ObdelixDockPosition.dockTop;
                        break;
                }
                this.FormsManager.UpdateCTP(this.ExplorerObj, pType);
            }
        }
        #endregion
        
        #region Show/Hide
        /// <summary>
        /// Shows the region for the current context. It computes the layout key, clamps the
        /// splitter margin, raises OBDELIXBeforeFormShow under a visibility lock, and if the form
        /// is still visible, sets layout and properties, shows the task pane for explorer dock
        /// layouts, shows the form and raises OBDELIXAfterFormShow. If a handler hid it, the COM
        /// objects are released instead.
        /// </summary>
        internal void SelveRenShow(ObroVik.Extensions.AppWindowProperty appWindowProperty, bool raiseEvents)
        {
            // Without a manager Initialize has not run, so the call is ignored silently.
            if (this.formsManager == null) return;

            Log.AddMessage("SelveRenForm.SelveRenShow");

            // Without a folder the explorer item type stays unknown, which feeds into the layout
            // key.
            SelveRenExplorerItemTypes itemType = SelveRenExplorerItemTypes.olUnknownItem;
            if (this.folderObj != null)
                itemType = OutlookUtils.GetExplorerItemType(this.folderObj);
            this.UpdateObdelixLayoutKey((ObdelixItemType)appWindowProperty.ItemType, itemType);

            // Clamped into 4..20: a splitter size of 25 becomes 20, 2 becomes 4, and 10 stays 10.
            int margin = this.GetSplitterSize();
            if (margin > 20)
                margin = 20;
            if (margin < 4)
                margin = 4;

            // Starts true; only a BeforeFormShow handler that sets Visible to false can cancel the
            // show.
            bool visible = true;
            this.SetHostHandle(appWindowProperty);
            appWindowProperty.Caption = this.Text;

            if (this.OBDELIXBeforeFormShow != null)
            {
                // While LockVisible is set, Show only sets Visible to true and SelveRenHide only
                // sets Visible to false, so a handler's Show or Hide calls merely toggle the flag
                // that is read back below.
                this.LockVisible = true;
                this.Visible = true;
                // With raiseEvents false the handlers are not called, but the lock cycle and the
                // read-back of Visible still happen.
                if (raiseEvents)
                {
                    using (new OBDELIXEventRaising("OBDELIXBeforeFormShow", EventOptions.AvailableRegionState))
                    {
                        this.OBDELIXBeforeFormShow();
                    }
                }
                // Refreshes caption and splitter after the handlers ran, so caption changes made
                // in OBDELIXBeforeFormShow reach the host window.
                this.UpdateAppWindowProperty(ref appWindowProperty);
                visible = this.Visible;
                this.LockVisible = false;
            }
            // When no handler is attached, the form is shown unconditionally.
            if (visible)
            {
                // The layout is written into the properties before InitProperties consumes them:
                // explorer forms ask the manager, inspector forms ask the settings item.
                if (this.IsExplorerForm)
                    appWindowProperty.Layout = (int)this.FormsManager.GetExplorerObdelixLayout(this.Item, (ObdelixItemType)appWindowProperty.ItemType);
                if (this.IsInspectorForm)
                    appWindowProperty.Layout = (int)this.Item.GetInspectorObdelixLayout();
                this.InitProperties(appWindowProperty);
                // For explorer dock layouts the task pane is shown first, so ShowCTP can adopt the
                // pane window as the app window before ShowInternal embeds the form.
                if (this.IsExplorerForm && this.Item.IsDockLayout)
                {
                    IntPtr hndl = IntPtr.Zero;
                    this.ShowCTP(ref hndl);
                }
                this.ShowInternal();

                // Runs after showing so a foreground Word mail inspector can be raised above the
                // explorer once the region exists.
                this.CheckWordMailInspectorUnderExplorer();

                if (this.OBDELIXAfterFormShow != null)
                {
                    if (raiseEvents)
                    {
                        using (new OBDELIXEventRaising("OBDELIXAfterFormShow", EventOptions.AvailableRegionState))
                        {
                            this.OBDELIXAfterFormShow();
                        }
                    }
                }
                // Posted rather than sent, so the activation is handled by WndProc after this
                // method and its callers have returned.
                if (this.IsInspectorForm && this.Item.InspectorLayout == SelveRenInspectorLayout.CompleteReplacement)
                    ObroVik.Extensions.SubclassMessages.msgObdelixCommand.PostMessage(this.Handle, (IntPtr)ObdelixCommand.obdelixActivateCompleteReplacement /* 199 */, IntPtr.Zero);
            }
            else
            {
                // A cancelled show releases the COM objects InitializeForm took for this context.
                this.DisposeOutlookObjects();
            }
        }

        /// <summary>
        /// Hides the region and its task pane, releases the Outlook objects, and raises
        /// OBDELIXAfterFormHide when asked and the form had really been visible.
        /// </summary>
        private void SelveRenHide(bool raiseEvents)
        {
            using (new LogIndent(string.Format("SelveRenForm[{0}].Hide {1:X}", this.Text, (int)this.ObdelixHandle)))
            {
                // Only logged; hiding an already hidden form still runs the rest of the sequence.
                if (!this.Visible)
                {
                    Log.AddWarning("The form is hidden");
                }

                if (this.Item != null)
                {
                    Log.AddMessage(this.Item.ExplorerLayout.ToString());
                }

                // During OBDELIXBeforeFormShow this only clears Visible, which SelveRenShow reads
                // back to cancel the show; nothing is released.
                if (this.LockVisible)
                {
                    this.Visible = false;
                    return;
                }

                // Captured before hiding so OBDELIXAfterFormHide fires only when the form was both
                // visible and injected into the host.
                bool wasVisible = this.Visible && this.Injected;

                // Window updates on the host are locked during the hide and task pane removal, and
                // the finally block unlocks with a zero handle even if hiding throws.
                this.ObdelixLockWindowUpdate(this.HostHandle);
                try
                {
                    // base.Hide is used because this.Hide would set the developer flag and call
                    // SelveRenHide again.
                    base.Hide();
                    if (this.IsExplorerForm)
                    {
                        this.HideCTP();
                    }
                }
                finally
                {
                    this.ObdelixLockWindowUpdate(IntPtr.Zero);
                }
                // After every real hide the Outlook object properties are null until the next
                // InitializeForm.
                this.DisposeOutlookObjects();

                if (raiseEvents && wasVisible)
                {
                    // The event arguments are disposed after the handlers return.
                    using (SelveRenForm.OBDELIXAfterFormHideEventArgs e = new SelveRenForm.OBDELIXAfterFormHideEventArgs())
                    {
                        this.OnOBDELIXAfterFormHide(e);
                    }
                }
            }
        }

        /// <summary>
        /// Manager-driven hides raise events but leave the hidden-by-developer flag unchanged.
        /// </summary>
        internal override void HideByManager(bool UsingVisibleProperty)
        {
            this.SelveRenHide(true);
        }

        internal void SetCollection(SelveRenCachedFormsCollection collection)
        {
            this.collection = collection;
        }
        #endregion

        /// <summary>
        /// Keeps the web view document title in step with the caption.
        /// </summary>
        internal override void SetText(string value)
        {
            base.SetText(value);
            this.SetHTMLDocumentTitle();
        }
        /// <summary>
        /// For a WebViewPane explorer form, sets the title of the explorer's HTML document to the
        /// form's caption through late-bound reflection. Other layouts, a missing item or a missing
        /// explorer only log a warning.
        /// </summary>
        private void SetHTMLDocumentTitle()
        {
            Log.AddMessage("SetHTMLDocumentTitle");

            if (this.Item == null || this.Item.ExplorerLayout != SelveRenExplorerLayout.WebViewPane || this.ExplorerObj == null)
                Log.AddWarning("It is not WebViewPane");
            else
                switch (this.FormsManager.OutlookVersion)
                {
                    case OBDELIXOutlookVersion.v2000:
                        Log.AddWarning("SetHTMLDocumentTitle: Outlook 2000 is not supported.");
                        break;
                    case OBDELIXOutlookVersion.v2002:
                    case OBDELIXOutlookVersion.v2003:
                    case OBDELIXOutlookVersion.v2007:
                    case OBDELIXOutlookVersion.v2010:
                    case OBDELIXOutlookVersion.v2013:
                    case OBDELIXOutlookVersion.v2016:
                        try
                        {
                            // InvokeMember is used because explorerObj is held as a plain object;
                            // COM failures in either call are caught below and only logged.
                            object oHTMLDocument = this.ExplorerObj.GetType().InvokeMember("HTMLDocument", System.Reflection.BindingFlags.GetProperty, null, this.ExplorerObj, new object[0]);
                            if (oHTMLDocument != null)
                            {
                                oHTMLDocument.GetType().InvokeMember("title", System.Reflection.BindingFlags.SetProperty, null, oHTMLDocument, new object[] { this.Text });
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.AddException("SetHTMLDocumentTitle Error", ex.Message);
                        }
                        break;
                    default:
                        // Versions not listed throw, and the exception reaches the caller of
                        // OnActivated or SetText.
                        throw new Exception("SetHTMLDocumentTitle: Unknown OutlookVersion " + this.FormsManager.OutlookVersion);
                }
        }
        /// <summary>
        /// Sends the size synchronously to the form's handle as the private command message, with
        /// the size carried in LParam.
        /// </summary>
        internal void SetSplitterSize(int size)
        {
            WindowsAPI.SendMessage(ObdelixHandle, (int)ObroVik.Extensions.SubclassMessages.msgObdelixCommand, (IntPtr)322, (IntPtr)size);
        }
        /// <summary>
        /// Falls back to 4 when there is no settings item, which is also the lower bound
        /// SelveRenShow clamps to.
        /// </summary>
        protected override int GetSplitterSize()
        {
            if (this.Item != null)
                return this.Item.SplitterSize;
            else
                return 4;
        }
        /// <summary>
        /// Picks the background color from the container pane's window colors according to the host
        /// version; without a container pane, or for an unlisted version, it returns BackColor.
        /// </summary>
        internal override Color GetBackColor()
        {
            if (this.fContainerPane != null)
            {
                WindowColor cr = this.fContainerPane.fWndColor;
                // Versions 11 and 12 darken the pane background by 5; 14 does the same except for
                // one item type, which gets white; 15 uses the plain background for dock layouts,
                // inspectors or one item type and white otherwise; 16 uses the background
                // unchanged.
                switch (this.HostVersion)
                {
                    case 11: //OBDELIXHostVersion.Outlook2003
                    case 12: //OBDELIXHostVersion.Outlook2007
                        return Utils.DarkerColor(cr.Background, 5);
                    case 14: //OBDELIXHostVersion.Outlook2010
                        if (this.ItemType == 10)
                            return Color.White;
                        return Utils.DarkerColor(cr.Background, 5);
                    case 15: //OBDELIXHostVersion.Outlook2013
                        if (this.IsDockLayout() || this.IsInspector() || this.ItemType == 3)
                            return cr.Background;
                        return Color.White;
                    case 16: //OBDELIXHostVersion.Outlook2016
                        return cr.Background;
                    default:
                        return this.BackColor;
                }
            }
            else return this.BackColor;
        }
        #region Drag-and-drop
        /// <summary>
        /// A hidden default is promoted to normal for dock layouts, so a docked region never starts
        /// hidden; requires a settings item.
        /// </summary>
        internal override ObdelixInternalRegionState GetDefaultRegionState()
        {
            ObdelixInternalRegionState rState = (ObdelixInternalRegionState)this.Item.DefaultRegionState;
            if (this.IsDockLayout() && rState == ObdelixInternalRegionState.ssHidden)
                rState = ObdelixInternalRegionState.ssNormal;
            return rState;
        }
        /// <summary>
        /// Maps the manager's visual style to the base enum; an unmatched style or a missing
        /// manager falls back to the base style.
        /// </summary>
        internal override ObdelixVisualStyle GetVisualStyle()
        {
            if (this.formsManager != null)
            {
                switch (this.formsManager.VisualStyle)
                {
                    case SelveRenVisualStyle.Default:
                        return ObdelixVisualStyle.Default;
                    case SelveRenVisualStyle.Office2007Plus:
                        return ObdelixVisualStyle.Office2007Plus;
                    default:
                    return base.GetVisualStyle();
                }
            }
            else
            return base.GetVisualStyle();
        }
        /// <summary>
        /// Adds at most one drop target for an explorer region. It returns early when the context
        /// does not support the region or the item does not allow every bit of it, skips non-dock
        /// regions whose item type is already in the list, resolves the target window, drops hidden
        /// or minimized panes, and appends the remaining target.
        /// </summary>
        private void SetDragItems(ref ArrayList ADragItems, DragWindowLayouts dragWindowLayouts, SelveRenExplorerAllowedDropRegions AllowedDropRegion)
        {
            if (!this.IsContextSupportDropRegions(AllowedDropRegion))
                return;
            else
                if ((this.Item.ExplorerAllowedDropRegions & AllowedDropRegion) == AllowedDropRegion)
                {
                    ObdelixItemType itemType = this.FormsManager.GetExplorerAllowedDropObdelixItemType(AllowedDropRegion, this.DragContextExplorerItemType);
                    // An existing entry of the same item type stops non-dock regions, so the first
                    // region added wins; dock regions continue and can add several entries for one
                    // item type.
                    foreach (ObdelixDragItemParams AddItem in ADragItems)
                    {
                        if (AddItem.ItemType == itemType)
                        {
                            switch (AllowedDropRegion)
                            {
                                case SelveRenExplorerAllowedDropRegions.DockTop:
                                case SelveRenExplorerAllowedDropRegions.DockBottom:
                                case SelveRenExplorerAllowedDropRegions.DockRight:
                                case SelveRenExplorerAllowedDropRegions.DockLeft:
                                    break;
                                default:
                                    return;
                            }
                        }
                    }

                    IntPtr AppWindowHandle = IntPtr.Zero;
                    switch (AllowedDropRegion)
                    {
                        case SelveRenExplorerAllowedDropRegions.DockTop:
                        case SelveRenExplorerAllowedDropRegions.DockBottom:
                        case SelveRenExplorerAllowedDropRegions.DockRight:
                        case SelveRenExplorerAllowedDropRegions.DockLeft:
                            // Dock regions target the explorer window itself.
                            AppWindowHandle = this.outlookWindowHandle;
                            break;
                        default:
                            // Other regions look up the Outlook child window that hosts this item
                            // type inside the current Outlook window.
                            AppWindowHandle = Utils.GetAppWindowHandle((int)this.FormsManager.OutlookVersion, itemType, this.CurrentOutlookWindowHandle);
                            break;
                    }

                    if (AppWindowHandle != IntPtr.Zero)
                    {
                        // Navigation pane and to-do bar targets are dropped when the pane is
                        // minimized to its small size or not visible.
                        if (itemType == ObdelixItemType.OlTodoBar || itemType == ObdelixItemType.OlNavigationPane)
                            if(VisibleMinimizeUnvisibleChangeWatchObject.OutlookWindowMinimizeSize(AppWindowHandle, (int)this.FormsManager.OutlookVersion, (int)itemType) ||
                                !WindowsAPI.IsWindowVisible(AppWindowHandle))
                            {
                                Log.AddMessage("SetDragItems: OutlookWindowMinimizeSize");
                                AppWindowHandle = IntPtr.Zero;
                            }
                        // A hidden reading pane is not offered as a drop target.
                        if (itemType == ObdelixItemType.OlReadingPane && !WindowsAPI.IsWindowVisible(AppWindowHandle))
                        {
                            Log.AddMessage("SetDragItems: Invisible ReadingPane");
                            AppWindowHandle = IntPtr.Zero;
                        }
                    }

                    if (AppWindowHandle != IntPtr.Zero)
                    {
                        // Each new target starts enabled with no reserved data;
                        // GetDragLayoutParams may later disable it.
                        ObdelixDragItemParams DragItem = new ObdelixDragItemParams();
                        DragItem.Disabled = false;
                        DragItem.DragLayout = dragWindowLayouts;
                        DragItem.ItemType = itemType;
                        DragItem.ItemHandle = AppWindowHandle;
                        DragItem.Reserved = IntPtr.Zero;
                        ADragItems.Add(DragItem);
                    }
                }
        }
        /// <summary>
        /// Adds one drop target for an inspector region when the item allows every bit of it.
        /// Unlike the explorer overload it has no context check and returns on any existing entry
        /// of the same item type, and it targets the emulated window handle when one is set,
        /// otherwise the app window handle.
        /// </summary>
        private void SetDragItems(ref ArrayList ADragItems, DragWindowLayouts dragWindowLayouts, SelveRenInspectorAllowedDropRegions AllowedDropRegion)
        {
            if ((this.Item.InspectorAllowedDropRegions & AllowedDropRegion) == AllowedDropRegion)
            {
                ObdelixItemType itemType = this.FormsManager.GetInspectorAllowedDropObdelixItemType(this.DragContextInspectorItemType, this.DragContextMailPostInspectorType);
                foreach (ObdelixDragItemParams AddItem in ADragItems)
                {
                    if (AddItem.ItemType == itemType) //only one item of this type for ALL OBDELIXForms
                        return;
                }

                IntPtr AppWindowHandle = this.fAppWindowProperty.WindowHandle;
                if (this.fAppWindowProperty.EmulateWindowHandle != IntPtr.Zero)
                {
                    AppWindowHandle = this.fAppWindowProperty.EmulateWindowHandle;
                }

                if (AppWindowHandle != IntPtr.Zero)
                {
                    ObdelixDragItemParams DragItem = new ObdelixDragItemParams();
                    DragItem.Disabled = false;
                    DragItem.DragLayout = dragWindowLayouts;
                    DragItem.ItemType = itemType;
                    DragItem.ItemHandle = AppWindowHandle;
                    DragItem.Reserved = IntPtr.Zero;
                    ADragItems.Add(DragItem);
                }
            }

        }

        /// <summary>
        /// Decides whether an explorer drop region fits the Outlook version and drag context. Below
        /// 12 dock regions are rejected; from 12 the reading pane regions are accepted at once;
        /// from 14, when the explorer shows appointments, the single subpanes and the folder view
        /// are rejected. Everything else is accepted, so version 11 with DockTop gives false and
        /// version 14 with appointments and LeftSubpane gives false.
        /// </summary>
        internal bool IsContextSupportDropRegions(SelveRenExplorerAllowedDropRegions AllowedDropRegion)
        {
            Log.AddMessage("IsContextSupportDropRegions");
            if ((int)this.FormsManager.OutlookVersion < 12)
                switch (AllowedDropRegion)
                {
                    case SelveRenExplorerAllowedDropRegions.DockTop:
                    case SelveRenExplorerAllowedDropRegions.DockBottom:
                    case SelveRenExplorerAllowedDropRegions.DockRight:
                    case SelveRenExplorerAllowedDropRegions.DockLeft:
                        return false;
                    default:
                        break;
                }
            if ((int)this.FormsManager.OutlookVersion >= 12)
                switch (AllowedDropRegion)
                {
                    case SelveRenExplorerAllowedDropRegions.TopReadingPane:
                    case SelveRenExplorerAllowedDropRegions.BottomReadingPane:
                    case SelveRenExplorerAllowedDropRegions.LeftReadingPane:
                    case SelveRenExplorerAllowedDropRegions.RightReadingPane:
                    case SelveRenExplorerAllowedDropRegions.ReadingPane:
                        return true;
                    default:
                        break;
                }
            if ((int)this.FormsManager.OutlookVersion >= 14)
            {
                if (SelveRenExplorerItemTypes.olAppointmentItem == this.DragContextExplorerItemType)
                    switch (AllowedDropRegion)
                    {
                        case SelveRenExplorerAllowedDropRegions.TopSubpane:
                        case SelveRenExplorerAllowedDropRegions.BottomSubpane:
                        case SelveRenExplorerAllowedDropRegions.RightSubpane:
                        case SelveRenExplorerAllowedDropRegions.LeftSubpane:
                        case SelveRenExplorerAllowedDropRegions.FolderView:
                            return false;
                        // The combined top and bottom subpane value is not rejected and falls
                        // through to true.
                        case SelveRenExplorerAllowedDropRegions.TopSubpane | SelveRenExplorerAllowedDropRegions.BottomSubpane:
                            break;
                    }
            }
            
            return true;
        }
        /// <summary>
        /// Builds the drop target list for a drag. Invisible forms and items without drag-and-drop
        /// add nothing. Explorer regions are tried in a fixed order, navigation pane and to-do bar
        /// first, then reading pane, folder view, subpanes and dock sides, so for non-dock regions
        /// the first one that yields an item type keeps it.
        /// </summary>
        internal override void SetDragItems(ref ArrayList ADragItems)
        {
            if (!this.Visible) return;

            if (!this.Item.IsDragDropAllowed) return;

            if (this.ExplorerObj != null)
            {
                #region ExplorerObj != null
                // Reset first so that if building the arguments throws, the stored item type is
                // unknown rather than left over from an earlier drag.
                this.DragContextExplorerItemType = SelveRenExplorerItemTypes.olUnknownItem;
                // Fresh arguments describe the explorer's current state at drag time and are
                // disposed once all explorer regions are added.
                using (SelveRenExplorerArguments explorerArgs = new SelveRenExplorerArguments(this.FormsManager, this.ExplorerObj, SelveRenCodeContext.FolderEvent))
                {
                    this.DragContextExplorerItemType = explorerArgs.ExplorerItemType;
                    this.DragContextReadingPaneLayout = explorerArgs.ReadingPaneLayout;

                    this.SetDragItems(ref ADragItems, DragWindowLayouts.Bottom, SelveRenExplorerAllowedDropRegions.BottomNavigationPane);
                    this.SetDragItems(ref ADragItems, DragWindowLayouts.Bottom, SelveRenExplorerAllowedDropRegions.BottomTodoBar);

                    // Reading pane regions are offered only when the manager says the current
                    // context supports that layout.
                    if (this.FormsManager.IsContextSupport(SelveRenExplorerLayout.ReadingPane, explorerArgs))
                    {
                        this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenExplorerAllowedDropRegions.ReadingPane);
                    }
                    if (this.FormsManager.IsContextSupport(SelveRenExplorerLayout.RightReadingPane, explorerArgs))
                    {
                        this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenExplorerAllowedDropRegions.TopReadingPane);
                        this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenExplorerAllowedDropRegions.BottomReadingPane);
                        this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenExplorerAllowedDropRegions.LeftReadingPane);
                        this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenExplorerAllowedDropRegions.RightReadingPane);
                    }

                    this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenExplorerAllowedDropRegions.FolderView);

                    this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenExplorerAllowedDropRegions.LeftSubpane);
                    this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenExplorerAllowedDropRegions.RightSubpane);

                    this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenExplorerAllowedDropRegions.TopSubpane);
                    this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenExplorerAllowedDropRegions.BottomSubpane);

                    // All four dock sides depend on DockTop being supported, each paired with the
                    // drag layout for its own side.
                    if (this.FormsManager.IsContextSupport(SelveRenExplorerLayout.DockTop, explorerArgs))
                    {
                        this.SetDragItems(ref ADragItems, DragWindowLayouts.Left, SelveRenExplorerAllowedDropRegions.DockLeft);
                        this.SetDragItems(ref ADragItems, DragWindowLayouts.Right, SelveRenExplorerAllowedDropRegions.DockRight);
                        this.SetDragItems(ref ADragItems, DragWindowLayouts.Top, SelveRenExplorerAllowedDropRegions.DockTop);
                        this.SetDragItems(ref ADragItems, DragWindowLayouts.Bottom, SelveRenExplorerAllowedDropRegions.DockBottom);
                    }
                }
                #endregion
            }

            if (this.InspectorObj != null)
            {
                #region this.InspectorObj != null
                // The inspector context is read and the arguments are disposed before any
                // inspector regions are added; only the captured values are used afterwards.
                using (SelveRenInspectorArguments InspectorArgs = new SelveRenInspectorArguments(this.FormsManager, this.InspectorObj, null, this.CurrentOutlookWindowHandle, SelveRenCodeContext.NewInspector))
                {
                    this.DragContextInspectorItemType = InspectorArgs.InspectorItemTypes;
                    this.DragContextMailPostInspectorType = InspectorArgs.MailPostInspectorType;
                }

                this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenInspectorAllowedDropRegions.InspectorRegion);
                this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenInspectorAllowedDropRegions.BottomSubpane);
                this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenInspectorAllowedDropRegions.TopSubpane);
                this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenInspectorAllowedDropRegions.LeftSubpane);
                this.SetDragItems(ref ADragItems, DragWindowLayouts.All, SelveRenInspectorAllowedDropRegions.RightSubpane);
                #endregion
            }
        }

        /// <summary>
        /// Same hidden-to-normal promotion as GetDefaultRegionState, but it falls back to the base
        /// value when there is no settings item. The public state is converted through its integer
        /// value, so both enums must share numeric values.
        /// </summary>
        internal override ObdelixInternalRegionState DefaultRegionState
        {
            get
            {
                if (this.Item != null)
                {
                    if (this.IsDockLayout() && this.Item.DefaultRegionState == OBDELIXRegionState.Hidden)
                        return ObdelixInternalRegionState.ssNormal;
                    else
                    {
                        int defaultRegionState = (int)this.Item.DefaultRegionState;
                        return (ObdelixInternalRegionState)defaultRegionState;
                    }
                }
                else
                    return base.DefaultRegionState;
            }
        }
        /// <summary>
        /// Each of the three states is governed by its own flag on the settings item; any other
        /// state is allowed, and without an item the base rule applies.
        /// </summary>
        internal override bool IsRegionStateAllowed(ObdelixInternalRegionState state)
        {
            if (this.Item != null)
            {
                switch (state)
                {
                    case ObdelixInternalRegionState.ssNormal:
                        return this.Item.IsNormalStateAllowed;
                    case ObdelixInternalRegionState.ssMinimized:
                        return this.Item.IsMinimizedStateAllowed;
                    case ObdelixInternalRegionState.ssHidden:
                        return this.Item.IsHiddenStateAllowed;
                    default:
                        return true;
                }
            }
            else
                return base.IsRegionStateAllowed(state);
        }
        /// <summary>
        /// True for an inspector form whose item uses the complete-replacement layout; false for
        /// explorer forms and when no item is set.
        /// </summary>
        internal override bool IsSubstInspectorRegion()
        {
            if (this.Item != null && this.InspectorObj != null)
                return (this.Item.InspectorLayout == SelveRenInspectorLayout.CompleteReplacement);
            else
                return false;
        }
        /// <summary>
        /// Fills in a proposed drop target: it is disabled when the manager disallows the region,
        /// and its size is the measured size of the target window when positive, otherwise the
        /// manager's default for the layout. For example, a target window measuring 0 gets the
        /// manager's region size instead.
        /// </summary>
        internal override void GetDragLayoutParams(ref ObdelixDragLayoutParams lParams)
        {
            if (!this.Visible) return;

            if (this.ExplorerObj != null)
            {
                lParams.Disabled = !this.FormsManager.CheckExplorerAllowedDropRegion(this.Item, lParams.ItemType, lParams.Layout, this.DragContextExplorerItemType);
                SelveRenExplorerLayout eLayout = this.FormsManager.GetExplorerLayout(lParams.ItemType, lParams.Layout);
                int lSize = Utils.GetSize(lParams.AppHandle, lParams.Layout);
                if (lSize > 0)
                {
                    lParams.LayoutSize = lSize;
                }
                else
                {
                    lParams.LayoutSize = this.FormsManager.GetExplorerRegionSize(eLayout, false, this.DragContextExplorerItemType, this.DragContextReadingPaneLayout, lParams.ItemType);
                }
            }
            if (this.InspectorObj != null)
            {
                lParams.Disabled = !this.FormsManager.CheckInspectorAllowedDropRegion(this.Item, lParams.ItemType, lParams.Layout, this.DragContextInspectorItemType, this.DragContextMailPostInspectorType);
                SelveRenInspectorLayout eLayout = this.FormsManager.GetInspectorLayout(lParams.ItemType, lParams.Layout);
                // A complete-replacement inspector keeps that layout whichever target it is
                // dropped on.
                if (this.IsSubstInspectorRegion())
                {
                    eLayout = SelveRenInspectorLayout.CompleteReplacement;
                }
                int lSize = Utils.GetSize(lParams.AppHandle, lParams.Layout);
                if (lSize > 0)
                    lParams.LayoutSize = lSize;
                else
                    lParams.LayoutSize = this.FormsManager.GetInspectorRegionSize(eLayout);
            }
        }
        /// <summary>
        /// Applies a drop: when the manager allows the target and the resulting layout differs from
        /// the current one, the item's layout is changed and the form re-activated under a window
        /// update lock. An unchanged layout or a disallowed target does nothing.
        /// </summary>
        internal override void SetDragForm(ObdelixItemType AItemType, OBDELIXWindowLayout ALayout)
        {
            if (this.ExplorerObj != null)
            {
                if (this.FormsManager.CheckExplorerAllowedDropRegion(this.Item, AItemType, ALayout, this.DragContextExplorerItemType))
                {
                    SelveRenExplorerLayout eLayout = this.FormsManager.GetExplorerLayout(AItemType, ALayout);
                    if (this.Item.ExplorerLayout != eLayout)
                    {
                        this.ObdelixLockWindowUpdate(this.CurrentOutlookWindowHandle);
                        try
                        {
                            // The region state field is written directly, bypassing
                            // SetRegionState.
                            if (this.IsDockLayout())
                                //revert region in normal state
                                this.FormRegion.fState = ObdelixInternalRegionState.ssNormal;

                            this.Item.ExplorerLayout = eLayout;
                            
                            this.Activate();
                            // After the form is re-activated in its new layout, the task pane
                            // receives a splitter update with size 0.
                            this.UpdateCTPParam(ADXCTPUpdateParamType.SetSplitter, 0);
                        }
                        finally
                        {
                            this.ObdelixLockWindowUpdate(IntPtr.Zero);
                        }
                    }
                }
            }
            if (this.InspectorObj != null)
            {
                if (this.FormsManager.CheckInspectorAllowedDropRegion(this.Item, AItemType, ALayout, this.DragContextInspectorItemType, this.DragContextMailPostInspectorType))
                {
                    SelveRenInspectorLayout eLayout = this.FormsManager.GetInspectorLayout(AItemType, ALayout);
                    if (this.IsSubstInspectorRegion())
                    {
                        eLayout = SelveRenInspectorLayout.CompleteReplacement;
                    }
                    if (this.Item.InspectorLayout != eLayout)
                    {
                        this.ObdelixLockWindowUpdate(this.CurrentOutlookWindowHandle);
                        try
                        {
                            this.Item.InspectorLayout = eLayout;
                            this.Activate();
                            // Inspector layout changes are saved to the registry here; the
                            // explorer branch only changes the item in memory.
                            this.Item.SaveInspectorLayoutToRegistry();
                        }
                        finally
                        {
                            this.ObdelixLockWindowUpdate(IntPtr.Zero);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Requires a settings item; there is no null fallback here.
        /// </summary>
        internal override bool IsDragDropAllowed()
        {
            return this.Item.IsDragDropAllowed;
        }
        /// <summary>
        /// Without a settings item the Office theme background is used.
        /// </summary>
        internal override bool UseOfficeThemeBackColor()
        {

            if (this.Item != null)
                return this.Item.UseOfficeThemeForBackground;
            else
                return true;
        }
        #region Private methods
        /// <summary>
        /// Release COM-objects
        /// </summary>
        private void DisposeOutlookObjects() 
        {
            // Releases the folder items, folder, explorer and inspector in that order. Each
            // release has its own try, so one failure does not stop the others, and a field is set
            // to null only after a successful release, leaving a failed one for the next call.
            using (new LogIndent("DisposeOutlookObjects"))
            {
                if (this.folderItemsObj != null)
                {
                    try
                    {
                        Log.AddMessage("Release folderItemsObj");
                        Globals.ReleaseComObject(this.folderItemsObj);
                        this.folderItemsObj = null;
                    }
                    catch (Exception ex2)
                    {
                        ExceptionManager.ProcessError(ex2, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + " (Release folderItemsObj)");
                    }
                }
                if (this.folderObj != null)
                {
                    try
                    {
                        Log.AddMessage("Release folderObj");
                        Globals.ReleaseComObject(this.folderObj);
                        this.folderObj = null;
                    }
                    catch (Exception ex2)
                    {
                        ExceptionManager.ProcessError(ex2, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + " (Release folderObj)");
                    }
                }
                if (this.explorerObj != null)
                {
                    try
                    {
                        Log.AddMessage("Release explorerObj");
                        Globals.ReleaseComObject(this.explorerObj);
                        this.explorerObj = null;
                    }
                    catch (Exception ex2)
                    {
                        ExceptionManager.ProcessError(ex2, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + " (Release explorerObj)");
                    }
                }
                if (this.inspectorObj != null)
                {
                    try
                    {
                        Log.AddMessage("Release inspectorObj");
                        Globals.ReleaseComObject(this.inspectorObj);
                        this.inspectorObj = null;
                    }
                    catch (Exception ex2)
                    {
                        ExceptionManager.ProcessError(ex2, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + " (Release ispectorObj)");
                    }
                }
            }
        }
        #endregion

        public SelveRenForm()
        {
            // Only the designer settings are applied here; the form is unusable for Outlook until
            // Initialize and InitializeForm run.
            InitializeComponent();
        }

        /// <summary>
        /// Outside design mode a visible form is hidden first, which raises OBDELIXAfterFormHide,
        /// then the manager, item, folder ID, handle and COM objects are cleared. This runs whether
        /// or not disposing is true; only the component container depends on it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Log.AddMessage(string.Format("SelveRenForm.Dispose({0})", disposing));
            if (!this.DesignMode)
            {
                if (this.Visible)
                {
                    this.Hide();
                }
                #region Clear private fields
                this.formsManager = null;
                this.item = null;
                this.folderEntryID = string.Empty;
                this.outlookWindowHandle = IntPtr.Zero;
                // Usually finds the fields already null after the hide above; it still runs for
                // forms that were not visible.
                this.DisposeOutlookObjects();
                #endregion

                if (disposing)
                {
                    if (this.components != null)
                    {
                        this.components.Dispose();
                        this.components = null;
                    }
                }
                // Base disposal is called once on each path.
                base.Dispose(disposing);
            }
            else
                base.Dispose(disposing);
        }

        #region Public properties and methods
        /// <summary>
        /// Activates a standard Outlook view when the InspectorRegion <see cref="ObroVik.OL.SelveRenInspectorLayout"/> and ReadingPane, FolderView <see cref="ObroVik.OL.SelveRenExplorerLayout"/> are used.
        /// </summary>
        [
            Description("Activates a standard Outlook view when the InspectorRegion SelveRenInspectorLayout and ReadingPane, FolderView SelveRenExplorerLayouts are used."),
            Browsable(false)
        ]
        public void ActivateStandardPane()
        {
            // Does nothing unless the form is visible in an inspector region, complete
            // replacement, reading pane or folder view layout.
            if (this.InClientLayout())
            {
                this.ActivateClientLayout();
            }
        }
        /// <summary>
        /// Public show clears the developer-hidden flag, then either just sets Visible during
        /// OBDELIXBeforeFormShow or asks the manager to show the form. A missing manager makes the
        /// call fail, and that failure is reported rather than thrown.
        /// </summary>
        public override void Show()
        {
            try
            {
                Log.AddMessage("SelveRenForm.Show");
                this._isHiddenByDeveloper = false;
                if (this.LockVisible)
                    this.Visible = true;
                else
                    this.FormsManager.TryProcessTheSelveRenFormShowMethod(this);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Marks the form as hidden by the developer before hiding with events.
        /// </summary>
        public override void Hide()
        {
            this._isHiddenByDeveloper = true;
            this.SelveRenHide(true);
        }
        public void OBDELIXPostMessage(IntPtr wParam, IntPtr lParam)
        {
            base.OBDELIXPostMessage(wParam, lParam);
        }
        /// <summary>
        /// Returns the Outlook Application Object
        /// </summary>
        [Browsable(false)]
        public object OutlookAppObj
        {
            // Dereferences FormsManager, so a form without a manager logs a warning and then
            // throws.
            get { return this.FormsManager.OutlookApplication; }
        }
        /// <summary>
        /// Returns the Outlook Explorer Object
        /// </summary>
        [Browsable(false)]
        public object ExplorerObj
        {
            // Null for inspector forms and after any hide or disposal, since DisposeOutlookObjects
            // releases the object behind it.
            get { return this.explorerObj; }
        }
        /// <summary>
        /// Returns the Outlook Folder Object
        /// </summary>
        [Browsable(false)]
        public object FolderObj
        {
            get { return this.folderObj; }
        }
        /// <summary>
        /// Returns the Outlook Items object that represents the collection of all the Outlook item objects contained in the folder
        /// </summary>
        [Browsable(false)]
        public object FolderItemsObj
        {
            get { return this.folderItemsObj; }
        }
        /// <summary>
        /// Returns the Outlook Inspector Object
        /// </summary>
        [Browsable(false)]
        public object InspectorObj
        {
            get { return this.inspectorObj; }
        }
        /// <summary>
        /// Returns the Outlook SelveRenFormsManager
        /// </summary>
        [Browsable(false)]
        public SelveRenFormsManager FormsManager
        {
            // Logs a warning and returns null rather than throwing when Initialize has not run.
            get
            {
                if (this.formsManager == null)
                {
                    Log.AddWarning("SelveRenForm formsManager is null");
                }
                return this.formsManager;
            }
        }
        /// <summary>
        /// Gets this form's manager settings.
        /// </summary>
        [Browsable(false)]
        public SelveRenFormsCollectionItem Item
        {
            get { return this.item; }
        }
        /// <summary>
        /// Returns the window handle of the explorer or inspector associated with the form.
        /// </summary>
        [Browsable(false)]
        public IntPtr CurrentOutlookWindowHandle
        {
            get { return this.outlookWindowHandle; }
        }
        /// <summary>
        /// Returns or sets the state of the region for a visible SelveRenForm.
        /// </summary>
        [
            Description("Returns or sets the state of the region for a visible SelveRenForm."),
            Browsable(false)
        ]
        public OBDELIXRegionState RegionState
        {
            // An unknown internal state is reported as the settings item's default; other states
            // are cast directly, relying on matching numeric values between the two enums.
            get 
            {
                ObdelixInternalRegionState rState = this.GetRegionState();
                if (rState == ObdelixInternalRegionState.ssUnknown)
                    return this.Item.DefaultRegionState;
                else
                    return (OBDELIXRegionState)rState;
            }
            set
            {
                this.SetRegionState((ObdelixInternalRegionState)value);
            }
        } 
        #endregion

        #region Delegates`s
        /// <summary>
        /// Represents the method that handles the OBDELIXSplitterMove event.
        /// </summary>
        /// <param name="sender">An object containing a reference to this event's sender.</param>
        /// <param name="e">An OBDELIXSplitterMoveEventArgs object that contains the event data.</param>
        public delegate void OBDELIXSplitterMoveEventHandler (object sender, OBDELIXSplitterMoveEventArgs e);
        /// <summary>
        /// Represents the method that handles the OBDELIXCloseButtonClick event.
        /// </summary>
        /// <param name="sender">An object containing a reference to this event's sender.</param>
        /// <param name="e">An OBDELIXCloseButtonClickEventArgs object that contains the event data.</param>
        [ComVisible(false)]
        public delegate void OBDELIXCloseButtonClickEventHandler(object sender, OBDELIXCloseButtonClickEventArgs e);
        /// <summary>
        /// Represents the method that handles the OBDELIXBeforeFormShow event.
        /// </summary>
        [ComVisible(false)]
        public delegate void BeforeFormShow_EventHandler();
        /// <summary>
        /// Represents the method that handles the OBDELIXAfterFormShow event.
        /// </summary>
        [ComVisible(false)]
        public delegate void AfterFormShow_EventHandler();
        /// <summary>
        /// Represents the method that handles the OBDELIXAfterFormHide event.
        /// </summary>
        [ComVisible(false)]
        public delegate void OBDELIXAfterFormHideEventHandler(object sender, OBDELIXAfterFormHideEventArgs e);
        /// <summary>
        /// Represents the method that handles the OBDELIXSelectionChange event.
        /// </summary>
        [ComVisible(false)]
        public delegate void SelectionChange_EventHandler();
        /// <summary>
        /// Represents the method that handles the OBDELIXFolderSwitch event.
        /// </summary>
        /// <param name="sender">An object containing a reference to this event's sender.</param>
        /// <param name="args">An OBDELIXFolderSwitchEventArgs object that contains the event data.</param>
        public delegate void OBDELIXFolderSwitchEventHandler(object sender, OBDELIXFolderSwitchEventArgs args); 
        /// <summary>
        /// Represents the method that handles the OBDELIXNewInspector event.
        /// </summary>
        /// <param name="sender">An object containing a reference to this event's sender.</param>
        /// <param name="args">An OBDELIXNewInspectorEventArgs object that contains the event data.</param>
        public delegate void OBDELIXNewInspectorEventHandler(object sender, OBDELIXNewInspectorEventArgs args); 
        /// <summary>
        /// Represents the method that handles the OBDELIXInspectorActivate event.
        /// </summary>
        /// <param name="sender">An object containing a reference to this event's sender.</param>
        /// <param name="args">An OBDELIXInspectorActivateEventArgs object that contains the event data.</param>
        public delegate void OBDELIXInspectorActivateEventHandler(object sender, OBDELIXInspectorActivateEventArgs args); 
        /// <summary>
        /// Represents the method that handles the OBDELIXDragOverMinimized event.
        /// </summary>
        /// <param name="sender">An object containing a reference to this event's sender.</param>
        /// <param name="e">An OBDELIXDragOverMinimizedEventArgs object that contains the event data.</param>
        [ComVisible(false)]
        public delegate void DragOverMinimized_EventHandler(object sender, OBDELIXDragOverMinimizedEventArgs e);
        #endregion

        #region Events
        #region OBDELIXSplitterMove event
        /// <summary>
        /// Raised through OnOBDELIXSplitterMove; a handler that sets Cancel refuses the new region
        /// size.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs when the user drags the splitter.")
        ]
        public event OBDELIXSplitterMoveEventHandler OBDELIXSplitterMove;
        #endregion

        #region OverDragMinimizeEvent
        /// <summary>
        /// Occurs when an object is dragged over the SelveRenForm if the SelveRenForm is minimized.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs when an object is dragged over the SelveRenForm if the SelveRenForm is minimized.")
        ]
        public event DragOverMinimized_EventHandler OBDELIXDragOverMinimized;
        #endregion

        #region OBDELIXEnter Event
        /// <summary>
        /// Occurs when the form is entered.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs when the form is entered.")
        ]
        public event OBDELIXEnterEventHandler OBDELIXEnter;
        #endregion
        #region OBDELIXLeave Event
        /// <summary>
        /// Occurs when the input focus leaves the form.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs when the input focus leaves the form.")
        ]
        public event OBDELIXLeaveEventHandler OBDELIXLeave;
        #endregion

        #region OnPostMessageEvent
        /// <summary>
        /// Occurs after the OBDELIXPostMessage method is called.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs after the OBDELIXPostMessage method is called.")
        ]
        public event OBDELIXPostMessageReceivedEventHandler OBDELIXPostMessageReceived;
        #endregion

        #region OnOBDELIXKeyFilter Event
        /// <summary>
        /// Raised from WndProc when the key filter command arrives; the Action handlers leave on
        /// the arguments is returned to the message sender.
        /// </summary>
        [
            Category("ObroVik"),
            Description("If the focus is on the SelveRenForm, occurs whenever the user presses a keyboard button. Allows to determine whether the button press should be dispatched to the SelveRenForm or to Outlook.")
        ]
        public event SelveRenKeyFilterEventHandler OBDELIXKeyFilter;
        #endregion

        /// <summary>
        /// Occurs when the user clicks on the Close button.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs when the user clicks on the Close button.")
        ]
        public event OBDELIXCloseButtonClickEventHandler OBDELIXCloseButtonClick;
        /// <summary>
        /// Occurs before the SelveRenForm is shown.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs before the SelveRenForm is shown.")
        ]
        public event BeforeFormShow_EventHandler OBDELIXBeforeFormShow;
        /// <summary>
        /// Occurs just after the form is shown.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs just after the form is shown.")
        ]
        public event AfterFormShow_EventHandler OBDELIXAfterFormShow;
        /// <summary>
        /// Occurs just after the form is hidden.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs just after the form is hidden.")
        ]
        public event OBDELIXAfterFormHideEventHandler OBDELIXAfterFormHide;
        /// <summary>
        /// Occurs when the user switches to a different item in a folder using the user interface (UI) or programmatically. This event also occurs when the user, either programmatically or using the UI, clicks or switches to a different folder that contains items as Microsoft Outlook automatically selects the first item in that folder. However, this event does not occur if the folder is a file-system folder or if Outlook Today or any folder with a current Web view is displayed.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs when the user switches to a different item in a folder using the user interface (UI) or programmatically. This event also occurs when the user, either programmatically or using the UI, clicks or switches to a different folder that contains items as Microsoft Outlook automatically selects the first item in that folder. However, this event does not occur if the folder is a file-system folder or if Outlook Today or any folder with a current Web view is displayed.")
        ]
        public event SelectionChange_EventHandler OBDELIXSelectionChange;
        /// <summary>
        /// Occurs after the Outlook.FolderSwitch event is raised and the SelveRenForm is displayed.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs after the Outlook.FolderSwitch event is raised and the SelveRenForm is displayed.")
        ]
        public event OBDELIXFolderSwitchEventHandler OBDELIXFolderSwitch;
        /// <summary>
        /// Occurs after the Outlook.NewInspector event is raised if the SelveRenForm is displayed.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs after the Outlook.NewInspector event is raised if the SelveRenForm is displayed.")
        ]
        public event OBDELIXNewInspectorEventHandler OBDELIXNewInspector;
        /// <summary>
        /// Occurs just after the Outlook.InspectorActivate event is raised.
        /// </summary>
        [
            Category("ObroVik"),
            Description("Occurs just after the Outlook.InspectorActivate event is raised.")
        ]
        public event OBDELIXInspectorActivateEventHandler OBDELIXInspectorActivate;

        #endregion

        #region Internal methods - raise events
        /// <summary>
        /// Calls OnLoad inside its own LockRegionState scope, so a first load runs inside two
        /// nested scopes; once loaded, the wasLoaded guard makes further calls do nothing.
        /// </summary>
        internal void RaiseOnLoad()
        {
            using (new OBDELIXEventRaising("OnLoad", EventOptions.LockRegionState))
            {
                this.OnLoad(new EventArgs());
            }
        }
        /// <summary>
        /// Has an empty body, so calling it raises nothing.
        /// </summary>
        internal void RaiseOBDELIXBeforeInspectorSubpaneClose()
        {
        }

        /// <summary>
        /// Each raise helper runs only when handlers are attached, calls them inside an event scope
        /// and reports exceptions through ExceptionManager rather than passing them to the caller.
        /// </summary>
        internal void OnOBDELIXNewInspector(OBDELIXNewInspectorEventArgs args)
        {
            if (this.OBDELIXNewInspector != null)
            {
                try
                {
                    using (new OBDELIXEventRaising("OBDELIXNewInspector", EventOptions.LockRegionState))
                    {
                        this.OBDELIXNewInspector(this, args);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }

        }
        
        internal void OnOBDELIXInspectorActivate(OBDELIXInspectorActivateEventArgs args)
        {
            if (this.OBDELIXInspectorActivate != null)
            {
                try
                {
                    using (new OBDELIXEventRaising("OBDELIXInspectorActivate", EventOptions.LockRegionState))
                    {
                        this.OBDELIXInspectorActivate(this, args);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }

        }
        
        /// <summary>
        /// Called by SelveRenHide only after the form really stopped being visible.
        /// </summary>
        internal void OnOBDELIXAfterFormHide(OBDELIXAfterFormHideEventArgs args)
        {
            if (this.OBDELIXAfterFormHide != null)
            {
                try
                {
                    using (new OBDELIXEventRaising("OBDELIXAfterFormHide", EventOptions.LockRegionState))
                    {
                        this.OBDELIXAfterFormHide(this, args);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }
        internal void OnOBDELIXCloseButtonClick(OBDELIXCloseButtonClickEventArgs args)
        {
            if (this.OBDELIXCloseButtonClick != null)
            {
                try
                {
                    using (new OBDELIXEventRaising("OBDELIXCloseButtonClick", EventOptions.LockRegionState))
                    {
                        this.OBDELIXCloseButtonClick(this, args);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }

        }

        /// <summary>
        /// Enter, Leave and message handlers create and dispose their own arguments, and their
        /// exceptions go to the log with stack trace and source rather than to ExceptionManager.
        /// </summary>
        internal override void OnOBDELIXEnter()
        {
            if (this.OBDELIXEnter != null)
            {
                try
                {
                    using (OBDELIXEnterEventArgs args = new OBDELIXEnterEventArgs())
                    {
                        using (new OBDELIXEventRaising("OBDELIXEnter", EventOptions.LockRegionState))
                        {
                            this.OBDELIXEnter(this, args);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.AddException("OnOBDELIXEnter: " + ex.Message, ex.StackTrace + " " + ex.Source);
                }
            }
        }
        internal override void OnOBDELIXLeave()
        {
            if (this.OBDELIXLeave != null)
            {
                try
                {
                    using (OBDELIXLeaveEventArgs args = new OBDELIXLeaveEventArgs())
                    {
                        using (new OBDELIXEventRaising("OBDELIXLeave", EventOptions.LockRegionState))
                        {
                            this.OBDELIXLeave(this, args);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.AddException("OnOBDELIXLeave: " + ex.Message, ex.StackTrace + " " + ex.Source);
                }
            }
        }

        internal override void OnOBDELIXPostMessageReceived(IntPtr wParam, IntPtr lParam)
        {
            if (this.OBDELIXPostMessageReceived != null)
            {
                try
                {
                    using (OBDELIXPostMessageReceivedEventArgs args = new OBDELIXPostMessageReceivedEventArgs(wParam, lParam))
                    {
                        using (new OBDELIXEventRaising("OBDELIXPostMessageReceived", EventOptions.LockRegionState))
                        {
                            this.OBDELIXPostMessageReceived(this, args);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.AddException("OnOBDELIXPostMessageEvent: " + ex.Message, ex.StackTrace + " " + ex.Source);
                }
            }
        }
        internal void OnOBDELIXFolderSwitch(OBDELIXFolderSwitchEventArgs args)
        {
            if (this.OBDELIXFolderSwitch != null)
            {
                try
                {
                    using (new OBDELIXEventRaising("OBDELIXFolderSwitch", EventOptions.LockRegionState))
                    {
                        this.OBDELIXFolderSwitch(this, args);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Exceptions from key filter handlers are logged only; whatever Action was set before the
        /// throw is still returned by WndProc.
        /// </summary>
        private void OnOBDELIXKeyFilterEvent(SelveRenKeyFilterEventArgs e)
        {
            if (this.OBDELIXKeyFilter != null)
            {
                try
                {
                    using (new OBDELIXEventRaising("OBDELIXKeyFilter", EventOptions.LockRegionState))
                    {
                        this.OBDELIXKeyFilter(this, e);
                    }
                }
                catch (Exception ex)
                {
                    Log.AddException("OnOBDELIXKeyFilterEvent: " + ex.Message, ex.StackTrace + " " + ex.Source);
                }
            }
        }
        
        /// <summary>
        /// Returns whether the splitter may move: false only when a handler sets Cancel. If a
        /// handler throws, allowResize stays true and the move is allowed; with no handlers the
        /// base decision applies.
        /// </summary>
        internal override bool OnOBDELIXSplitterMove(Size newSize)
        {
            if (this.OBDELIXSplitterMove != null)
            {
                bool allowResize = true;
                try
                {
                    bool cancel = false;
                    using (OBDELIXSplitterMoveEventArgs args = new OBDELIXSplitterMoveEventArgs(newSize, cancel))
                    {
                        using (new OBDELIXEventRaising("OBDELIXSplitterMove", EventOptions.LockRegionState))
                        {
                            this.OBDELIXSplitterMove(this, args);
                        }
                        // Read after the scope closes but before the arguments are disposed.
                        allowResize = !args.Cancel;
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                return allowResize;
            }
            else
                return base.OnOBDELIXSplitterMove(newSize);
        }

        /// <summary>
        /// The inner catch reports handler failures; the outer catch reports anything thrown while
        /// checking for handlers, with the same context string.
        /// </summary>
        internal void RaiseOBDELIXSelectionChange(object sender)
        {
            try
            {
                if (this.OBDELIXSelectionChange != null)
                {
                    try
                    {
                        // Uses AvailableRegionState like the show events, unlike the other events,
                        // which lock region state.
                        using (new OBDELIXEventRaising("OBDELIXSelectionChange", EventOptions.AvailableRegionState))
                        {
                            this.OBDELIXSelectionChange();
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Offers only the Move effect as allowed, then writes the handler's chosen effect and
        /// expand flag back to the caller. If a handler throws, both ref values keep what the
        /// caller passed.
        /// </summary>
        internal override void OnDragOverMinimized(IDataObject dataObject, int keyState, Point pt, ref DragDropEffects effect, ref bool expand)
        {
            if (this.OBDELIXDragOverMinimized != null)
            {
                try
                {
                    using (OBDELIXDragOverMinimizedEventArgs args = new OBDELIXDragOverMinimizedEventArgs(dataObject, keyState, pt.X, pt.Y, DragDropEffects.Move, effect, expand))
                    {
                        using (new OBDELIXEventRaising("OBDELIXDragOverMinimized", EventOptions.LockRegionState))
                        {
                            this.OBDELIXDragOverMinimized(this, args);
                        }
                        effect = args.Effect;
                        expand = args.Expand;
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }
        #endregion

        #region Implement features from the base object

        /// <summary>
        /// Returns the manager's connection flag, or false when no manager is set.
        /// </summary>
        internal override bool OSCConnected
        {
            get
            {
                if (this.formsManager != null)
                    return this.formsManager.SocialConnectorAddinConnected;
                else
                    return false;
            }
        }

        #endregion

        /// <summary>
        /// Plain handle equality; a form not yet initialized matches only a zero handle.
        /// </summary>
        internal bool CheckOutlookWindowHandle(IntPtr Handle)
        {
            return (this.outlookWindowHandle == Handle);
        }
        /// <summary>
        /// Lets the manager follow an inspector whose window handle changed without re-running
        /// InitializeForm.
        /// </summary>
        internal void ChangeInspectorWindowHandle(IntPtr newOutlookWindowHandle)
        {
            if (this.outlookWindowHandle != newOutlookWindowHandle)
            {
                this.outlookWindowHandle = newOutlookWindowHandle;
            }
        }
        
        #region Internal methods
        /// <summary>
        /// Creates the region, app window and container, then chooses the container pane by Outlook
        /// version: 16 and above get the 2016 pane, 2013 its own, and all earlier versions the
        /// generic pane. Dereferences formsManager, so Initialize must have stored it.
        /// </summary>
        internal override void CreateObdelixObjectInstances()
        {
            this.fFormRegion = new ObdelixFormRegion(this);
            this.fAppWindow = new ObdelixAppWindow(this);
            this.fContainer = new ObdelixContainer(this);

            OBDELIXOutlookVersion m_vers = this.formsManager.OutlookVersion;
            if ((int)m_vers >= 16)
                this.fContainerPane = new ObdelixContainerPaneOL2016(this.fContainer);
            else if (m_vers == OBDELIXOutlookVersion.v2013)
                this.fContainerPane = new ObdelixContainerPaneOL2013(this.fContainer);
            else
                this.fContainerPane = new ObdelixContainerPaneOL(this.fContainer);
        }
        /// <summary>
        /// For host version 11 inspectors with a border, the frame is drawn with the item border
        /// color: the window colors are copied, their border replaced and written back, and the
        /// finally block restores the old border even if drawing throws.
        /// </summary>
        internal override void DrawBorder()
        {
            if (this.HostVersion == 11 && this.BorderSize > 0 && this.IsInspector())
            {
                WindowsAPI.RECT wRect = new WindowsAPI.RECT();
                WindowsAPI.GetWindowRect(this.ObdelixHandle, out wRect);
                WindowsAPI.OffsetRect(ref wRect, -wRect.Left, -wRect.Top);
                WindowColor cr = this.fContainerPane.fWndColor;
                TaskItemColor cr2 = this.fContainerPane.fItemColor;
                Color oldBorderColor = cr.Border;
                cr.Border = cr2.Border;
                this.fContainerPane.fWndColor = cr;
                try
                {
                    this.fContainerPane.DrawFrameAPI(this.ObdelixHandle, this.BorderSize, ObroVik.Extensions.DrawMode.drwThemed, /*BORDER_STATIC*/2, /*COLOR_BTNFACE*/15);
                }
                finally
                {
                    cr.Border = oldBorderColor;
                    this.fContainerPane.fWndColor = cr;
                }
            }
            else
                base.DrawBorder();
        }

        /// <summary>
        /// Host version 11 inspectors, except one item type, get a fixed z-order position of 1
        /// instead of the base value.
        /// </summary>
        internal override IntPtr PositionInZOrder
        {
            get
            {
                if (this.HostVersion == 11 && this.IsInspector() && this.fItemType != 13)
                    return new IntPtr(1); //iconic window may have HWND_BOTTOM (0) to be bellow all
                else
                    return base.PositionInZOrder;

            }
        }

        /// <summary>
        /// For host version 11 inspectors, except one item type, the form is moved up one pixel and
        /// grown by one so its bottom edge stays put: y 100 and cy 50 become 99 and 51, still
        /// ending at 150. Top layouts move the app window the same way, and Client does so only for
        /// client layouts.
        /// </summary>
        internal override void OffsetFormPosition(OBDELIXWindowLayout layout)
        {
            if (this.HostVersion == 11 && this.IsInspector() && this.fItemType != 13)
            {
                switch (layout)
                {
                    case OBDELIXWindowLayout.Left: 
                    case OBDELIXWindowLayout.Right: 
                        this.ScreenPos.y--;
                        this.ScreenPos.cy++;
                        break;
                    case OBDELIXWindowLayout.Top:
                        this.ScreenPos.y--;
                        this.AppWindow.ScreenPos.y--;
                        this.AppWindow.ScreenPos.cy++;
                        break;
                    case OBDELIXWindowLayout.Client:
                        this.ScreenPos.y--;
                        if (this.IsClientLayout)
                        {
                            this.AppWindow.ScreenPos.y--;
                            this.AppWindow.ScreenPos.cy++;
                        }
                        else
                            this.ScreenPos.cy++;
                        break;
                } 
            }
        }
        /// <summary>
        /// Reports whether any OBDELIXDragOverMinimized handler is attached.
        /// </summary>
        internal override Boolean EnableOverDragMinimizeEvent()
        {
            return (this.OBDELIXDragOverMinimized != null); 
        }

        /// <summary>
        /// On host version 14, for the listed item types, walks the app window's child windows and
        /// moves each "NUIScrollbar" child flush against the right edge when vertical or the bottom
        /// edge when horizontal, spanning the full height or width. It only calls SetWindowPos when
        /// the bounds differ.
        /// </summary>
        internal override void AppWindowUpdateChild()
        {
            if (this.HostVersion == 14)
            {
                ObdelixItemType itemType = ObdelixItemType.OlUnknown;
                try
                {
                    // Any failure while reading the item type leaves OlUnknown, which matches no
                    // case and skips the walk.
                    itemType = (ObdelixItemType)this.ItemType;
                }
                catch { }

                switch (itemType)
                {
                    case ObdelixItemType.OlMail:
                    case ObdelixItemType.OlAppointment:
                    case ObdelixItemType.OlContact:
                    case ObdelixItemType.OlJournal:
                    case ObdelixItemType.OlNote:
                    case ObdelixItemType.OlTask:
                        if (this.AppWindow != null)
                        {
                            IntPtr hWnd = this.AppWindow.Handle;
                            IntPtr chWnd = WindowsAPI.GetWindow(hWnd, (int)WindowsAPI.GWC.GW_CHILD);
                            bool vert = false;
                            while (chWnd != IntPtr.Zero)
                            {
                                if (WindowsAPI.GetClassName(chWnd) == "NUIScrollbar")
                                {
                                    WindowsAPI.RECT rc;
                                    WindowsAPI.GetWindowRect(hWnd, out rc);
                                    Rectangle clientRect = WindowsAPI.GetNetRect(rc);

                                    WindowsAPI.GetWindowRect(chWnd, out rc);
                                    Rectangle mustBeBounds = WindowsAPI.GetNetRect(rc);

                                    mustBeBounds.Offset(-clientRect.Left, -clientRect.Top); // to client coords!
                                    clientRect.Offset(-clientRect.Left, -clientRect.Top);

                                    // Taller than wide counts as vertical. Example: a 300x200 app
                                    // window and a scrollbar at 280,10 sized 17x150 is vertical,
                                    // so its target is 283,0 sized 17x200, and the two differ, so
                                    // it is moved.
                                    vert = (mustBeBounds.Height > mustBeBounds.Width);

                                    Rectangle netRect;
                                    if (vert)
                                        netRect = new Rectangle(clientRect.Right - mustBeBounds.Width, clientRect.Top, mustBeBounds.Width, clientRect.Height);
                                    else
                                        netRect = new Rectangle(clientRect.Left, clientRect.Bottom - mustBeBounds.Height, clientRect.Width, mustBeBounds.Height);
                                    if (netRect != mustBeBounds)
                                    {
                                        WindowsAPI.SetWindowPosAndRestoreStyle(chWnd, IntPtr.Zero, netRect.Left, netRect.Top, netRect.Width, netRect.Height, /*SWP_NOZORDER=0x0004*/ /*SWP_NOACTIVATE=0x0010*/4 + 16);
                                    }
                                }
                                // Moves on to the next sibling, so every scrollbar child is
                                // checked, not just the first.
                                chWnd = WindowsAPI.GetWindow(chWnd, (int)WindowsAPI.GWC.GW_HWNDNEXT);
                            }

                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the settings item's splitter and the current caption into the host window
        /// properties.
        /// </summary>
        internal void UpdateAppWindowProperty(ref AppWindowProperty appWindowProperty)
        {
            appWindowProperty.Splitter = (int)this.Item.Splitter;
            appWindowProperty.Caption = this.Text;
        }
        /// <summary>
        /// For a Word mail inspector that is the foreground window, brings it to the top when the
        /// active explorer's window lies above it in z-order. Failure to get the explorer is logged
        /// and skips the check; failures after that propagate, but the finally block still releases
        /// the explorer reference.
        /// </summary>
        internal void CheckWordMailInspectorUnderExplorer()
        {
            if (this.FormsManager != null)
            {
                Log.AddMessage("CheckWordMailInspectorUnderExplorer");
                if (this.IsInspectorForm && this.IsWordMailInspector)
                {
                    object explorerObj = null;
                    try
                    {
                        explorerObj = OutlookUtils.GetActiveExplorer(this.FormsManager.OutlookApplication);
                    }
                    catch (Exception ex)
                    {
                        Log.AddWarning("CheckWordMailInspectorUnderExplorer.GetActiveExplorer: " + ex.Message);
                    }
                    if (explorerObj != null)
                        try
                        {
                            IntPtr explorerWindowHandle = WindowsAPI.GetExplorerWindowHandle(explorerObj);
                            IntPtr foregroundHandle = WindowsAPI.GetForegroundWindow();
                            if (this.CurrentOutlookWindowHandle == foregroundHandle)
                            {
                                bool isUnder = WindowsAPI.ZOrderHelper.IsUnder(explorerWindowHandle, this.CurrentOutlookWindowHandle);
                                if (isUnder)
                                {
                                    WindowsAPI.BringWindowToTop(this.CurrentOutlookWindowHandle);
                                }
                            }
                        }
                        finally
                        {
                            Globals.ReleaseComObject(explorerObj); explorerObj = null;
                        }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns Form Register Key
        /// </summary>
        internal override Microsoft.Win32.RegistryKey ObdelixRegistryKey()
        {
            // The shared key comes from the manager class itself, while the local key comes from
            // this form's manager instance and needs Initialize to have run.
            return SelveRenFormsManager.ObdelixRegistryKey();
        }
        /// <summary>
        /// Returns Form Local Register Key
        /// </summary>
        internal override Microsoft.Win32.RegistryKey ObdelixLocalRegistryKey()
        {
            return this.FormsManager.ObdelixLocalRegistryKey();
        }

        /// <summary>
        /// Resets the key to "Unknown", then derives it from the explorer or inspector layout; when
        /// both objects are present, the inspector key wins. Without a settings item the key stays
        /// "Unknown".
        /// </summary>
        internal void UpdateObdelixLayoutKey(ObdelixItemType ItemType, SelveRenExplorerItemTypes explorerItemType)
        {
            this.obdelixLayoutKey = "Unknown";
            if (this.Item != null)
            {
                if (this.ExplorerObj != null)
                {
                    this.obdelixLayoutKey = GetExplorerLayoutKey(this.Item.ExplorerLayout, this.Item.IsCalendarPreviewTaskOrEmailFormLayout, explorerItemType, this.FormsManager.ReadingPaneLayout, ItemType);
                }
                if (this.InspectorObj != null)
                {
                    this.obdelixLayoutKey = GetInspectorLayoutKey(this.Item.InspectorLayout);
                }
            }
        }
        internal override string ObdelixLayoutKey()
        {
            return this.obdelixLayoutKey;
        }

        /// <summary>
        /// True only while visible and showing in an inspector region, complete replacement,
        /// reading pane or folder view layout.
        /// </summary>
        internal bool InClientLayout()
        {
            if (this.Visible)
            {
                if (this.InspectorObj != null && 
                    (this.Item.InspectorLayout == SelveRenInspectorLayout.InspectorRegion || this.Item.InspectorLayout == SelveRenInspectorLayout.CompleteReplacement))
                {
                    return true;
                }
                if (this.ExplorerObj != null && 
                    (this.Item.ExplorerLayout == SelveRenExplorerLayout.ReadingPane || this.Item.ExplorerLayout == SelveRenExplorerLayout.FolderView))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only host versions below 14 really lock window updates; newer hosts return true without
        /// locking, which makes the lock and unlock pairs elsewhere do nothing there.
        /// </summary>
        internal override bool ObdelixLockWindowUpdate (IntPtr HwndLock)
        {
            if (this.HostVersion < 14)
                return WindowsAPI.APILockWindowUpdate(HwndLock);
            else
                return true;
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Designer defaults, including the initial name and caption, which callers may later
        /// replace.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "SelveRenFolderForm";
            this.ShowInTaskbar = false;
            this.Text = "SELVERENFolderForm";
        }
        /// <summary>
        /// Builds a separate service form for client layouts, initializes it with the manager alone
        /// and sets its caption; the settings-item Initialize is not involved.
        /// </summary>
        internal static OBDELIXForm CreateInstanceForClientLayout(SelveRenFormsManager manager, string caption)
        {
            using (new LogIndent("OBDELIXForm.CreateInstanceForClientLayout"))
            {
                SelveRenServiceForm form = new SelveRenServiceForm(manager);
                Log.AddMessage("SelveRenServiceForm.Initialize");
                form.Initialize();
                form.Text = caption;
                return form;
            }
        }
        internal static string GetInspectorLayoutKey(SelveRenInspectorLayout InspectorLayout)
        {
            // For example, CompleteReplacement yields "InspectorCompleteReplacement".
            return "Inspector" + InspectorLayout.ToString();
        }
        /// <summary>
        /// Builds the explorer key from item type and layout names, adds "WithReadingPane" when a
        /// side subpane meets a right reading pane or a top or bottom subpane meets a bottom one,
        /// and appends the item type for calendar-preview, task or email form layouts. For example,
        /// olAppointmentItem with RightSubpane and a right reading pane gives
        /// "ExplorerolAppointmentItemRightSubpaneWithReadingPane".
        /// </summary>
        internal static string GetExplorerLayoutKey(SelveRenExplorerLayout ExplorerLayout, bool IsCalendarPreviewTaskOrEmailFormLayout, SelveRenExplorerItemTypes ExplorerItemType, SelveRenReadingPaneLayout ReadingPaneLayout, ObdelixItemType ItemType)
        {
            string result = "Unknown";
            result = "Explorer" + ExplorerItemType + ExplorerLayout;
            if ((ExplorerLayout == SelveRenExplorerLayout.RightSubpane || ExplorerLayout == SelveRenExplorerLayout.LeftSubpane) &&
                ReadingPaneLayout == SelveRenReadingPaneLayout.Right)
            {
                result = result + "WithReadingPane";
            }
            if ((ExplorerLayout == SelveRenExplorerLayout.TopSubpane || ExplorerLayout == SelveRenExplorerLayout.BottomSubpane) &&
                ReadingPaneLayout == SelveRenReadingPaneLayout.Bottom)
            {
                result = result + "WithReadingPane";
            }
            if (IsCalendarPreviewTaskOrEmailFormLayout)
            {
                result = result + ItemType;
            }
            return result;
        }

        #endregion

        #endregion
    }
}
