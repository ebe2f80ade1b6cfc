/*
 * Holds the event plumbing of the partial SelveRenFormsManager class and the argument classes its
 * events hand to handlers. The manager part declares the delegate types and a lazily created
 * CurrentInstance. Finalize shuts that instance down and clears it. A static State class holds
 * flags shared by every instance, and a helper posts a command message after a delay. Each
 * EventArgs class wraps the Outlook objects or values of one event, and its Dispose drops the
 * references it holds. ADXXOlExceptionManager forwards logged exceptions to the manager's
 * ProcessError, and ObdelixOutlookAppWindowBehaviour turns window notifications into messages to a
 * receiver window.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Resources;
using System.IO;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    public sealed partial class SelveRenFormsManager : System.ComponentModel.Component
    {
        #region SelveRenFormsManager event types
        /// <summary>
        /// ComVisible(false) keeps these delegate types out of COM. The argument classes they carry
        /// are declared further down.
        /// </summary>
        [ComVisible(false)]
        public delegate void OnComponentInitialize_EventHandler();
        [ComVisible(false)]
        public delegate void FolderSwitch_EventHandler(System.Object sender, FolderSwitchEventArgs args);
        [ComVisible(false)]
        public delegate void FolderSwitchEx_EventHandler(System.Object sender, FolderSwitchExEventArgs args);
        [ComVisible(false)]
        public delegate void BeforeFormInstanceCreate_EventHandler(System.Object sender, BeforeFormInstanceCreateEventArgs args);
        [ComVisible(false)]
        public delegate void Error_EventHandler(System.Object sender, ErrorEventArgs args);
        /// <summary>
        /// Passes the Outlook inspector as a plain object, with no sender and no argument class.
        /// </summary>
        [ComVisible(false)]
        public delegate void NewInspector_EventHandler(System.Object inspectorObj);
        [ComVisible(false)]
        public delegate void BeforeFolderSwitchEx_EventHandler(System.Object sender, BeforeFolderSwitchExEventArgs args);
        /// <summary>
        /// Internal, unlike the other handler types, and passes only the sender with no argument
        /// object.
        /// </summary>
        [ComVisible(false)]
        internal delegate void ExplorerActivate_EventHandler(System.Object sender);
        [ComVisible(false)]
        public delegate void NavigationPaneHide_EventHandler(System.Object sender, NavigationPaneHideEventArgs args);
        [ComVisible(false)]
        public delegate void NavigationPaneMinimize_EventHandler(System.Object sender, NavigationPaneMinimizeEventArgs args);
        [ComVisible(false)]
        public delegate void NavigationPaneShow_EventHandler(System.Object sender, NavigationPaneShowEventArgs args);
        [ComVisible(false)]
        public delegate void ReadingPaneHide_EventHandler(System.Object sender, ReadingPaneHideEventArgs args);
        [ComVisible(false)]
        public delegate void ReadingPaneMove_EventHandler(System.Object sender, ReadingPaneMoveEventArgs args);
        [ComVisible(false)]
        public delegate void ReadingPaneShow_EventHandler(System.Object sender, ReadingPaneShowEventArgs args);
        [ComVisible(false)]
        public delegate void TodoBarHide_EventHandler(System.Object sender, TodoBarHideEventArgs args);
        [ComVisible(false)]
        public delegate void TodoBarMinimize_EventHandler(System.Object sender, TodoBarMinimizeEventArgs args);
        [ComVisible(false)]
        public delegate void TodoBarShow_EventHandler(System.Object sender, TodoBarShowEventArgs args);
        #endregion

        /// <summary>
        /// The order of steps is fixed: the begin-shutdown handler runs before the finalize
        /// handler, both with null arguments, and then the component is disposed. Clearing
        /// currentInstance makes the next CurrentInstance read build a new manager. An exception
        /// skips the remaining steps and is shown in a message box instead of propagating to the
        /// caller.
        /// </summary>
        public void Finalize(object vstoApp)
        {
            try
            {
                DoAddinBeginShutdown(null, null);
                DoAddinFinalize(null, null);
                base.Dispose();
                currentInstance = null;
            }
            catch (Exception exception)
            {
                System.Windows.Forms.MessageBox.Show("Finalize: " + exception.Message);
            }

        }
        private static SelveRenFormsManager singleton = null;
        internal static IntPtr showChildWindowWatchObjectInAnyMailInspectorMutex = IntPtr.Zero;
        #region Singleton introduction

        private static SelveRenFormsManager currentInstance = null;

        /// <summary>
        /// Created on first read through Activator.CreateInstance with the parameterless
        /// constructor. It is kept until Finalize sets the field back to null.
        /// </summary>
        public static SelveRenFormsManager CurrentInstance
        {
            get
            {
                if (currentInstance == null)
                {
                    currentInstance = Activator.CreateInstance(typeof(SelveRenFormsManager)) as SelveRenFormsManager;
                    if (currentInstance == null)
                        throw new System.ApplicationException("Can't create an instance of the " + typeof(SelveRenFormsManager).FullName + " class.");
                }
                return currentInstance;
            }
        }
        #endregion

        /// <summary>
        /// The flags are static, so one set is shared by every manager instance and persists across
        /// Finalize unless Restore is called. Restore puts each of the eighteen flags back to its
        /// initializer value: all false except isFirstFolderSwitch.
        /// </summary>
        internal class State
        {
            public static bool isRefreshingFolder = false;
            public static bool isProcessAllFolders = false;
            public static bool isShutdown = false;
            public static bool WasWebViewLoad = false;
            public static bool isNewExplorerRunning = false;
            public static bool OutlookNewExplorerJustNowOccured = false;
            public static bool WasAddinInitialize = false;
            public static bool isAddinInitialize = false;
            public static bool BeforeViewSwitchJustNowOccured = false;
            public static bool BeforeFolderSwitchJustNowOccuredAndNeedSkipViewSwitch = false;
            public static bool isNotifyAddin = false;
            public static bool WasFirstNewExplorer = false;
            public static bool isExplorerCloseRunning = false;
            public static bool isAsyncWordEditorHideRunning = false;
            public static bool DisableInCOMAddinsDialogWhenOutlookIsOpened = false;
            public static bool WasShutdownInApplicationQuit = false;
            public static bool isRefreshInspectorTabTransaction = false;
            public static bool isFirstFolderSwitch = true;

            public static void Restore()
            {
                State.isRefreshingFolder = false;
                State.isProcessAllFolders = false;

                State.isShutdown = false;
                State.WasWebViewLoad = false;
                State.isNewExplorerRunning = false;

                State.WasAddinInitialize = false;
                State.isAddinInitialize = false;
                State.BeforeViewSwitchJustNowOccured = false;
                State.isNotifyAddin = false;

                State.OutlookNewExplorerJustNowOccured = false;
                State.WasFirstNewExplorer = false;
                State.isExplorerCloseRunning = false;
                State.isAsyncWordEditorHideRunning = false;

                State.BeforeFolderSwitchJustNowOccuredAndNeedSkipViewSwitch = false;

                State.DisableInCOMAddinsDialogWhenOutlookIsOpened = false;
                State.WasShutdownInApplicationQuit = false;

                State.isRefreshInspectorTabTransaction = false;

                // The only flag restored to true, matching its initializer.
                State.isFirstFolderSwitch = true;
            }
        }

        /// <summary>
        /// Delays a command message to the manager's receiver window. formsManager and interval
        /// must be set before Post runs. Post's single object parameter fits
        /// ParameterizedThreadStart or WaitCallback, and because it sleeps for interval
        /// milliseconds it blocks whichever thread calls it.
        /// </summary>
        private sealed class DelayedCommandPoster
        {
            public SelveRenFormsManager formsManager;
            public int interval;

            public void Post(object param)
            {
                System.Threading.Thread.Sleep(interval);
                // The (IntPtr)param unboxing needs a boxed IntPtr. Null throws
                // NullReferenceException and any other type throws InvalidCastException. The value
                // goes out as lParam next to the fixed wParam 366.
                SubclassMessages.msgObdelixManagerCommand.PostMessage(formsManager.ReceiverWindowHandle, new IntPtr(366), (IntPtr)param);
            }
        }
    }

    /// <summary>
    /// Lets a handler inspect a caught exception and mark it handled; Handled starts false. After
    /// Dispose, the Exception property returns null.
    /// </summary>
    public class ErrorEventArgs : System.EventArgs, System.IDisposable
    {
        private Exception _exception = null;
        private bool _handled = false;

        internal ErrorEventArgs(Exception exception)
        {
            this._exception = exception;
        }

        public void Dispose()
        {
            this._exception = null;
        }

        public Exception Exception
        {
            get { return this._exception; }
        }

        public bool Handled
        {
            get { return this._handled; }
            set { this._handled = value; }
        }
    }

    /// <summary>
    /// ShowForm starts true and is the only value a handler can change. Dispose clears the three
    /// object references but leaves ShowForm as it is.
    /// </summary>
    public class FolderSwitchEventArgs : System.EventArgs, System.IDisposable
    {
        private bool showForm = true;
        /// <summary>
        /// Gets or sets whether to show the associated form. By default, ShowForm is true.
        /// </summary>
        public bool ShowForm
        {
            get { return this.showForm; }
            set { this.showForm = value; }
        }

        private object explorerObj = null;
        /// <summary>
        /// Gets the associated Microsoft Outlook Explorer Object
        /// </summary>
        public object ExplorerObj
        {
            get
            {
                return explorerObj;
            }
        }

        private object dstItem = null;
        /// <summary>
        /// Gets the destination item
        /// </summary>
        public object DstItem
        {
            get
            {
                return dstItem;
            }
        }

        private object dstFolder = null;
        /// <summary>
        /// Gets the destination folder
        /// </summary>
        public object DstFolder
        {
            get
            {
                return dstFolder;
            }
        }

        /// <summary>
        /// The destination item arrives typed as SelveRenFormsCollectionItem but is stored and
        /// exposed as object, so handlers must cast DstItem back to use it.
        /// </summary>
        internal FolderSwitchEventArgs(object explorerObj, SelveRenFormsCollectionItem dstItem, object dstFolder)
        {
            this.explorerObj = explorerObj;
            this.dstItem = dstItem;
            this.dstFolder = dstFolder;
        }

        public void Dispose()
        {
            this.explorerObj = null;
            this.dstFolder = null;
            this.dstItem = null;
        }
    }

    /// <summary>
    /// Dispose clears the explorer and folder references but not OutlookWindowHandle, so the handle
    /// is still readable afterwards.
    /// </summary>
    public class FolderSwitchExEventArgs : System.EventArgs, System.IDisposable
    {
        private object explorerObj = null;
        /// <summary>
        /// Gets the associated Microsoft Outlook Explorer Object
        /// </summary>
        public object ExplorerObj
        {
            get
            {
                return explorerObj;
            }
        }

        private IntPtr _outlookWindowHandle = IntPtr.Zero;
        /// <summary>
        /// Gets the handle of the Microsoft Outlook window to which this Explorer Object and this FolderObj belongs
        /// </summary>
        public IntPtr OutlookWindowHandle
        {
            get { return _outlookWindowHandle; }
        }
        private object folderObj = null;
        /// <summary>
        /// Gets the associated Microsoft Outlook Folder Object
        /// </summary>
        public object FolderObj
        {
            get
            {
                return folderObj;
            }
        }

        internal FolderSwitchExEventArgs(object explorerObj, object folderObj, IntPtr OutlookWindowHandle)
        {
            this.explorerObj = explorerObj;
            this.folderObj = folderObj;
            this._outlookWindowHandle = OutlookWindowHandle;
        }

        public void Dispose()
        {
            this.folderObj = null;
            this.explorerObj = null;
        }
    }

    /// <summary>
    /// Cancel starts false. A handler may replace FormClassType, but only with a subclass of
    /// SelveRenForm.
    /// </summary>
    public class BeforeFormInstanceCreateEventArgs : System.EventArgs, System.IDisposable
    {
        /// <summary>
        /// Gets or sets whether or not to cancel creation of form instance. Default value is false.
        /// </summary>
        private bool cancel = false;
        public bool Cancel
        {
            get
            {
                return this.cancel;
            }
            set
            {
                this.cancel = value;
            }
        }

        /// <summary>
        /// Gets the assosiated with the form SelveRenFormsCollection.Item object
        /// </summary>
        private SelveRenFormsCollectionItem item = null;
        public SelveRenFormsCollectionItem Item
        {
            get
            {
                return this.item;
            }
        }
        /// <summary>
        /// Gets or set the form class type. SelveRenForm wrapper assembly must be loaded
        /// </summary>
        private Type formClassType = null;
        public Type FormClassType
        {
            get
            {
                return formClassType;
            }
            set
            {
                // IsSubclassOf is false for SelveRenForm itself, so the base class is rejected
                // too. A null value throws NullReferenceException before the check runs.
                if (value.IsSubclassOf(typeof(ObroVik.OL.SelveRenForm)))
                    formClassType = value;
                else
                    throw new Exception(value.Name + " is not an ObroVik.OL.SelveRenForm");
            }
        }

        /// <summary>
        /// Gets the associated Microsoft Outlook Inspector Object
        /// </summary>
        private object inspectorObj = null;
        public object InspectorObj
        {
            get { return inspectorObj; }
        }

        /// <summary>
        /// Gets the associated Microsoft Outlook Explorer Object
        /// </summary>
        private object explorerObj = null;
        public object ExplorerObj
        {
            get { return explorerObj; }
        }

        /// <summary>
        /// Gets the Folder object for the Microsoft Outlook Explorer Object
        /// </summary>
        private object folderObj = null;
        public object FolderObj
        {
            get { return folderObj; }
        }

        /// <summary>
        /// Explorer path: when asm is given, the form type is looked up by
        /// item.AssemblyFormClassName, and Assembly.GetType(string) gives null if no such type
        /// exists. The field is set directly, so the setter's SelveRenForm check does not apply
        /// here. InspectorObj stays null.
        /// </summary>
        internal BeforeFormInstanceCreateEventArgs(SelveRenFormsCollectionItem item, SelveRenExplorerArguments explorerArgs, Assembly asm)
        {
            this.item = item;
            if (asm != null)
                this.formClassType = asm.GetType(item.AssemblyFormClassName);
            this.explorerObj = explorerArgs.ExplorerObj;
            this.folderObj = explorerArgs.FolderObj;
        }

        /// <summary>
        /// Inspector path: only item and InspectorObj are set. ExplorerObj and FolderObj stay null,
        /// and so does FormClassType unless a handler assigns it.
        /// </summary>
        internal BeforeFormInstanceCreateEventArgs(SelveRenFormsCollectionItem item, SelveRenInspectorArguments inspectorArgs)
        {
            this.item = item;
            this.inspectorObj = inspectorArgs.InspectorObj;
        }

        /// <summary>
        /// Only item is cleared; the form type and the inspector, explorer and folder references
        /// stay readable.
        /// </summary>
        public void Dispose()
        {
            this.item = null;
        }
    }

    /// <summary>
    /// Carries the folders on both sides of a switch; Dispose clears both references.
    /// </summary>
    public class BeforeFolderSwitchExEventArgs : System.EventArgs, System.IDisposable
    {
        private object srcFolder;
        private object dstFolder;

        /// <summary>
        /// Gets the source folder
        /// </summary>
        public object SrcFolder
        {
            get { return this.srcFolder; }
        }
        /// <summary>
        /// Gets the destination folder
        /// </summary>
        public object DstFolder
        {
            get { return this.dstFolder; }
        }

        internal BeforeFolderSwitchExEventArgs(object SrcFolder, object DstFolder)
        {
            this.srcFolder = SrcFolder;
            this.dstFolder = DstFolder;
        }

        public void Dispose()
        {
            this.srcFolder = null;
            this.dstFolder = null;
        }
    }

    /// <summary>
    /// OutlookBar is fixed at construction. Dispose has nothing to release, here and in the other
    /// argument classes below with an empty Dispose.
    /// </summary>
    public class NavigationPaneHideEventArgs : System.EventArgs, System.IDisposable
    {
        private bool _outlookBar = false;
        internal NavigationPaneHideEventArgs(bool outlookBar)
        {
            this._outlookBar = outlookBar;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Gets a value indicating whether the Outlook Bar mode is used
        /// </summary>
        public bool OutlookBar
        {
            get { return _outlookBar; }
        }
    }

    public class NavigationPaneShowEventArgs : System.EventArgs, System.IDisposable
    {
        private bool _outlookBar = false;
        internal NavigationPaneShowEventArgs(bool outlookBar)
        {
            this._outlookBar = outlookBar;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Gets a value indicating whether the Outlook Bar mode is used
        /// </summary>
        public bool OutlookBar
        {
            get { return _outlookBar; }
        }
    }

    public class NavigationPaneMinimizeEventArgs : System.EventArgs, System.IDisposable
    {
        internal NavigationPaneMinimizeEventArgs()
        {
        }

        public void Dispose()
        {
        }
    }

    public class ReadingPaneHideEventArgs : System.EventArgs, System.IDisposable
    {
        internal ReadingPaneHideEventArgs()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// ReadingPaneLayout is set once by the internal constructor and handlers cannot change it.
    /// ReadingPaneMoveEventArgs below has the same shape.
    /// </summary>
    public class ReadingPaneShowEventArgs : System.EventArgs, System.IDisposable
    {
        private SelveRenReadingPaneLayout _readingPaneLayout;
        public SelveRenReadingPaneLayout ReadingPaneLayout
        {
            get { return this._readingPaneLayout; }
        }
        internal ReadingPaneShowEventArgs(SelveRenReadingPaneLayout readingPaneLayout)
        {
            this._readingPaneLayout = readingPaneLayout;
        }

        public void Dispose()
        {
        }
    }

    public class TodoBarHideEventArgs : System.EventArgs, System.IDisposable
    {
        internal TodoBarHideEventArgs()
        {
        }

        public void Dispose()
        {
        }
    }

    public class TodoBarShowEventArgs : System.EventArgs, System.IDisposable
    {
        internal TodoBarShowEventArgs()
        {
        }

        public void Dispose()
        {
        }
    }

    public class TodoBarMinimizeEventArgs : System.EventArgs, System.IDisposable
    {
        internal TodoBarMinimizeEventArgs()
        {
        }

        public void Dispose()
        {
        }
    }

    public class ReadingPaneMoveEventArgs : System.EventArgs, System.IDisposable
    {
        private SelveRenReadingPaneLayout _readingPaneLayout;
        public SelveRenReadingPaneLayout ReadingPaneLayout
        {
            get { return this._readingPaneLayout; }
        }
        internal ReadingPaneMoveEventArgs(SelveRenReadingPaneLayout readingPaneLayout)
        {
            this._readingPaneLayout = readingPaneLayout;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Connects the extensions' exception handling to the forms manager: each processed error is
    /// logged with its stack trace, then passed to the manager's ProcessError.
    /// </summary>
    internal class ADXXOlExceptionManager : ExceptionManager, IDisposable
    {
        private SelveRenFormsManager _formsManager = null;

        internal ADXXOlExceptionManager(SelveRenFormsManager formsManager)
        {
            Log.AddMessage("ADXXOlExceptionManager");
            this._formsManager = formsManager;
        }

        internal override void InternalProcessError(Exception e, object sender, string whereHappened)
        {
            using (LogIndent li = new LogIndent("ADXXOlExceptionManager.InternalProcessError"))
            {
                Log.AddException(whereHappened + ": " + e.Message, e.StackTrace);
                // _formsManager is null when the constructor received null and after Dispose. An
                // error processed then is only logged, with a warning.
                if (this._formsManager != null)
                {
                    this._formsManager.ProcessError(e, sender, whereHappened);
                }
                else
                {
                    Log.AddWarning("ADXXOlExceptionManager: _formsManager == null");
                }
            }
        }

        public override void Dispose()
        {
            // Clears the shared ExceptionManager.Instance only while it still points at this
            // object, so disposing a manager that has been replaced leaves the newer one
            // registered. In the other case it only logs a warning.
            if (object.ReferenceEquals(ObroVik.Extensions.ExceptionManager.Instance, this))
            {
                ObroVik.Extensions.ExceptionManager.Instance = null;
            }
            else 
            {
                Log.AddWarning("ExceptionManager.Instance != this");
            }
            this._formsManager = null;
        }
    }

    internal class ObdelixOutlookAppWindowBehaviour : ObdelixAppWindowBehaviour
    {
        public override void WM_PARENTNOTIFY_DESTROY(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam, ObdelixAppWindow appWindow)
        {
            AppWindowProperty data = appWindow.Owner.fAppWindowProperty;
            // When a child window is destroyed and the host window is no longer visible,
            // msgReadingPaneHideFromSbcls is sent to the receiver, with the host handle as wParam
            // and 10 as lParam.
            if (!WindowsAPI.IsWindowVisible(data.HostHandle))
            {
                WindowsAPI.SendMessage(data.ReceiverHandle, (int)SubclassMessages.msgReadingPaneHideFromSbcls, data.HostHandle, new IntPtr(10));
            }
        }
        public override void WM_SHOWWINDOW_HIDE(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam, ObdelixAppWindow appWindow)
        {
            // Only writes a log line. The cast through long and ulong turns the handle into an
            // unsigned 64-bit number for the {0:X} format, so a handle of 0x1A2B logs as 1A2B.
            Log.AddMessage(string.Format("STUB ObdelixOutlookAppWindowBehaviour.WM_SHOWWINDOW_HIDE {0:X}", (ulong)(long)(IntPtr)hwnd));
        }
    }
}
