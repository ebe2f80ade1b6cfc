using System;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Office.Core;
using Application = Microsoft.Office.Interop.Outlook.Application;

namespace telsaTia.Outlook.FlexFileAddIn {
    /// <summary>
    /// The add-in's start: the host calls it on loading and unloading the add-in.
    /// </summary>
    [ComVisible(true)]
    public class Connect : IDTExtensibility2 {
        private COMAddIn _addIn;

        /// <summary>
        /// Creates the folder manager and the ribbon object and hands the ribbon object to the host.
        /// </summary>
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom) {
            var outlook = (Application)application;
            _addIn = (COMAddIn)addInInst;
            _addIn.Object = new FlexFileRibbonExtensibility { Application = outlook, MapiFolderManager = new MapiFolderManager(outlook) };
        }

        public void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom) {
            if(_addIn != null) _addIn.Object = null;
            _addIn = null;
        }

        public void OnAddInsUpdate(ref Array custom) { }

        public void OnStartupComplete(ref Array custom) { }

        public void OnBeginShutdown(ref Array custom) { }
    }
}
