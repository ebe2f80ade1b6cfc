/*
 * Sinks the Outlook Explorers collection's events and keeps one per-explorer sink for each
 * explorer that connected. ConnectTo reads the Explorers property late-bound and advises this
 * object, and NewExplorer events then register a sink and notify the forms manager.
 * RegisterExplorer picks the sink class from the host version string. When a per-explorer sink
 * closes, it calls DoExplorerClose here, which notifies the manager and drops it from the list.
 * RemoveConnection tears down every listed sink before unadvising this object's own connection.
 */
namespace ObroVik.OL {
    using System;
    using ObroVik.Extensions;
    using System.Reflection;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using Extensions;

    /// <summary>
    /// Internal type - not for use in your code
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class OlExplorersEvents_SinkHelper : IExplorersEvents, IDisposable {
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint = null;
        /// <summary>
        /// Advise cookie for the Explorers connection. Nonzero means connected.
        /// </summary>
        private int m_Cookie = 0;
        private object _explorers = null;
        protected SelveRenFormsManager owner;
        /// <summary>
        /// Holds OlExplorerEvents_BaseLogic sinks, added only after a successful ConnectTo.
        /// </summary>
        private ArrayList explorerList;
        /// <summary>
        /// Compared in RegisterExplorer to choose the per-explorer sink class.
        /// </summary>
        private string hostVersion;
        private bool disposed = false;

        // ************************************************************************
        /// <summary>
        /// Internal type - not for use in your code
        /// </summary>
        // ************************************************************************
        public OlExplorersEvents_SinkHelper(SelveRenFormsManager owner, string hostVersion) {
            Log.AddMessage("OlExplorersEvents_SinkHelper");
            this.m_oConnectionPoint = null;
            this.m_Cookie = 0;
            this.owner = owner;
            this.explorerList = new ArrayList();
            this.hostVersion = hostVersion;
        }

        // ************************************************************************
        /// <summary>
        /// Internal type - not for use in your code
        /// </summary>
        // ************************************************************************
        ~OlExplorersEvents_SinkHelper() {
            // Finalization reaches Dispose, whose flag keeps its body to a single run.
            Log.AddMessage("~OlExplorersEvents_SinkHelper");
            this.Dispose();
        }

        // ************************************************************************
        /// <summary>
        /// Internal type - not for use in your code
        /// </summary>
        // ************************************************************************
        public void Dispose() {
            Log.AddMessage("OlExplorersEvents_SinkHelper.Dispose");
            try {
                if (this.disposed)
                    return;
                else
                    this.disposed = true;

                // Cleared first, so afterwards FormsManager returns null and DoExplorerClose does
                // nothing.
                this.owner = null;

                // Only releases the connection point. Unadvise happens in RemoveConnection.
                if (this.m_oConnectionPoint != null) {
                    Globals.ReleaseComObject(this.m_oConnectionPoint);
                    this.m_oConnectionPoint = null;
                }
                if (this._explorers != null) {
                    Globals.ReleaseComObject(this._explorers);
                    this._explorers = null;
                }
            } catch (Exception exceptionObj) {
                ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
        }

        internal SelveRenFormsManager FormsManager { get { return this.Owner; } }

        internal SelveRenFormsManager Owner { get { return this.owner; } }

        internal ArrayList ExplorerList { get { return this.explorerList; } }

        internal bool ConnectTo(object app) {
            Log.AddMessage("OlExplorersEvents_SinkHelper.ConnectTo");
            if (this.m_Cookie != 0) {
                Log.AddWarning("m_Cookie != 0");
                return false;
            }
            try {
                // Reads the Explorers property late-bound through reflection. A failure throws
                // into the catch below and returns false.
                this._explorers = app.GetType().InvokeMember("Explorers", BindingFlags.GetProperty, null, app, null);
                if (this._explorers != null) {
                    // Interface id of the Explorers event interface this class implements.
                    Guid sinkGuid = new Guid("00063078-0000-0000-C000-000000000046");
                    IConnectionPointContainer cpc = (IConnectionPointContainer)this._explorers;
                    cpc.FindConnectionPoint(ref sinkGuid, out this.m_oConnectionPoint);
                    if (this.m_oConnectionPoint != null) {
                        IExplorersEvents er = (IExplorersEvents)this;
                        this.m_oConnectionPoint.Advise(er, out this.m_Cookie);
                    }
                    cpc = null;
                }
            } catch (Exception exceptionObj) {
                Log.AddWarning(exceptionObj.Message);
                return false;
            }
            // Success means Advise produced a positive cookie.
            return (this.m_Cookie > 0);
        }

        internal void RemoveConnection() {
            Log.AddMessage("OlExplorersEvents_SinkHelper.RemoveConnection");
            // Without a live connection only a warning is logged, and the listed sinks are not
            // touched.
            if (this.m_Cookie != 0 && this.m_oConnectionPoint != null) {
                try {
                    Log.AddMessage("explorerList.Count = " + this.explorerList.Count.ToString());
                    // Each sink is unadvised and disposed in place, and the list is cleared once
                    // after the loop. If any step throws, the remaining steps, including the
                    // Unadvise and Clear below, are skipped and the error is reported.
                    for (int i = 0; i < this.explorerList.Count; i++) {
                        Log.AddMessage("item: " + i.ToString());
                        ((OlExplorerEvents_BaseLogic)this.explorerList[i]).RemoveConnection();
                        ((OlExplorerEvents_BaseLogic)this.explorerList[i]).Dispose();
                    }
                    this.m_oConnectionPoint.Unadvise(this.m_Cookie);
                    this.explorerList.Clear();
                    if (this.m_oConnectionPoint != null) {
                        Globals.ReleaseComObject(this.m_oConnectionPoint);
                        this.m_oConnectionPoint = null;
                        this.m_Cookie = 0;
                    }
                } catch (Exception exceptionObj) {
                    ExceptionManager.ProcessError(exceptionObj, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
                }
            } else {
                Log.AddWarning("m_Cookie == 0 || m_oConnectionPoint == null");
            }
        }

        internal bool ExistsInList(OlExplorerEvents_BaseLogic expl) {
            if (ExplorerList == null)
                return false;
            return (ExplorerList.Contains(expl));
        }

        internal void UnregisterExplorer(OlExplorerEvents_BaseLogic expl) {
            Log.AddMessage("OlExplorersEvents_SinkHelper.UnregisterExplorer");
            if (ExplorerList != null) {
                // On the shown path, OlExplorerEvents_BaseLogic.DoExplorerClose has checked
                // ExistsInList before this runs, so the index is found.
                int idx = ExplorerList.IndexOf(expl);
                ExplorerList.RemoveAt(idx);
            }
        }

        /// <summary>
        /// Matches by explorer window handle rather than by object reference. A sink whose own
        /// handle lookup failed holds zero.
        /// </summary>
        internal bool ExistsInListAtObj(object ExplorerObj) {
            if (ExplorerObj == null)
                return false;

            IntPtr handle = WindowsAPI.GetExplorerWindowHandle(ExplorerObj);

            for (int i = 0; i < this.ExplorerList.Count; i++) {
                if (this.ExplorerList[i] is OlExplorerEvents_BaseLogic) {
                    if ((this.ExplorerList[i] as OlExplorerEvents_BaseLogic).ExplorerWindowHandle == handle) {
                        return true;
                    }
                }
            }
            return false;
        }

        internal OlExplorerEvents_BaseLogic RegisterExplorer(object ExplorerObj) {
            OlExplorerEvents_BaseLogic explorers = null;
            if (ExplorerObj != null) {
                // Host versions are checked from 15.0 down, and the first match wins. Any version
                // from 10.0 to 15.0 gets OlExplorerEvents_10_SinkHelper, and every other string
                // gets OlExplorerEvents_SinkHelper.
                if (Globals.IndexOfOBDELIXString(this.hostVersion, "15.0") >= 0)
                    explorers = new OlExplorerEvents_10_SinkHelper(this);
                else if (Globals.IndexOfOBDELIXString(this.hostVersion, "14.0") >= 0)
                    explorers = new OlExplorerEvents_10_SinkHelper(this);
                else if (Globals.IndexOfOBDELIXString(this.hostVersion, "12.0") >= 0)
                    explorers = new OlExplorerEvents_10_SinkHelper(this);
                else if (Globals.IndexOfOBDELIXString(this.hostVersion, "11.0") >= 0)
                    explorers = new OlExplorerEvents_10_SinkHelper(this);
                else if (Globals.IndexOfOBDELIXString(this.hostVersion, "10.0") >= 0)
                    explorers = new OlExplorerEvents_10_SinkHelper(this);
                else
                    explorers = new OlExplorerEvents_SinkHelper(this);

                // A sink whose ConnectTo fails is still returned, but it is not listed, so
                // RemoveConnection and ExistsInList never see it.
                if (explorers != null && explorers.ConnectTo(ExplorerObj)) {
                    this.explorerList.Add(explorers);
                }
            }
            return explorers;
        }

        internal void DoNewExplorer(object sender, object explorer) {
            Log.AddMessage("OlExplorerEvents_BaseLogic.DoNewExplorer");
            Log.AddIndent();
            try {
                // The result is ignored, so the manager is notified even when the new explorer
                // could not be connected.
                RegisterExplorer(explorer);
                SelveRenExplorerArguments args = new SelveRenExplorerArguments(this.owner, explorer, SelveRenCodeContext.NewExplorer);
                try {
                    // args is disposed in the finally block whether or not the manager throws.
                    this.owner.DoExplorerNew(args);
                }
                finally {
                    args.Dispose();
                    args = null;
                }
            } catch (Exception exceptionObj) {
                ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
            Log.RemoveIndent();
        }

        internal void DoExplorerClose(OlExplorerEvents_BaseLogic expl) {
            Log.AddMessage("OlExplorerEvents_BaseLogic.DoExplorerClose");
            Log.AddIndent();
            try {
                if (this.owner != null) {
                    // The manager is notified before the sink is unregistered, and search windows
                    // are deleted last with the same args. The caller runs this before releasing
                    // expl._Explorer, so the explorer is still usable here.
                    using (SelveRenExplorerArguments args = new SelveRenExplorerArguments (this.owner, expl._Explorer, SelveRenCodeContext.ExplorerClose)) {
                        this.FormsManager.DoExplorerClose(args);
                        this.UnregisterExplorer(expl);
                        this.FormsManager.DeleteExplorerWindowsForSearching(args);
                    }
                }
            } catch (Exception exceptionObj) {
                ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
            }
            Log.RemoveIndent();
        }

        void IExplorersEvents.NewExplorer(object explorer) {
            using (LogEvent objLogEvent = new LogEvent("IExplorersEvents.NewExplorer")) {
               try {
                   using (Mutexes.GetOutlookEventInstance("IExplorersEvents.NewExplorer")) {
                       // The object from GetOutlookEventInstance is held for the whole
                       // registration and notification, then disposed.
                       this.DoNewExplorer(this, explorer);
                   }
               } catch (Exception exceptionObj) {
                   ExceptionManager.ProcessError(exceptionObj, this, GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
               }
            }
        }

    }
}
