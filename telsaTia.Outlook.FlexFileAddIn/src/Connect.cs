using System;
using System.Runtime.InteropServices;
using Extensibility;
using Application = Microsoft.Office.Interop.Outlook.Application;

namespace telsaTia.Outlook.FlexFileAddIn {
    /// <summary>
    /// The add-in's start: the host calls it on loading and unloading the add-in, and asks it for its ribbon.
    /// </summary>
    [ComVisible(true)]
    public class Connect : FlexFileRibbonExtensibility, IDTExtensibility2 {
        /// <summary>
        /// Keeps Outlook and creates the folder manager the ribbon callbacks use.
        /// </summary>
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom) {
            Application = (Application)application;
            MapiFolderManager = new MapiFolderManager(Application);
        }

        public void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom) {
            Application = null;
            MapiFolderManager = null;
        }

        public void OnAddInsUpdate(ref Array custom) { }

        public void OnStartupComplete(ref Array custom) { }

        public void OnBeginShutdown(ref Array custom) { }
    }
}
