using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Application = Microsoft.Office.Interop.Outlook.Application;

namespace telsaTia.Outlook.FlexFileAddIn {
    [ComVisible(true)]
    public class FlexFileRibbonExtensibility : IRibbonExtensibility {
        public Application           Application        { get; set; }
        public MapiFolderManager     MapiFolderManager  { get; set; }

        #region IRibbonExtensibility Members

        public string GetCustomUI(string ribbonID) {
            switch(ribbonID) {
                case "Microsoft.Outlook.Explorer": {
                    string explorerXML = GetResourceText<FlexFileRibbonExtensibility>("Explorer.xml");
                    return explorerXML;
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// Passed to the OnCheckSelection attribute of the ribbon control.
        /// To make the ribbon controls disabled until we have an active selection.
        /// </summary>
        /// <param name="control"></param>
        /// <returns>true if the control is connected to a valid selection with 1 or more items</returns>
        public bool OnCheckSelection(IRibbonControl control) {
            Selection selection = control.Context as Selection;
            if(selection == null || selection.Count == 0) return false;

            return true;
        }

        /// <summary>
        /// Passed to the onAction attribute of the ribbon controls: opens the FlexFile screen for the selected items.
        /// </summary>
        public void OnShowFlexFile(IRibbonControl control) {
            Selection selection = control.Context as Selection ?? Application.ActiveExplorer().Selection;
            new FlexFileForm(Application, MapiFolderManager, selection.OfType<ItemEvents_10_Event>().ToList()).Show();
        }

        #endregion

        #region Helpers
        private static string GetResourceText<T>(string resourceName) {
            Assembly asm = typeof(T).Assembly;
            using(Stream resourceStream = asm.GetManifestResourceStream(typeof(T), resourceName)) {
                if(resourceStream == null) return null;
                using(var resourceReader = new StreamReader(resourceStream)) {
                    return resourceReader.ReadToEnd();
                }
            }
        }
        #endregion
    }
}
