namespace ObroVik.OL {
using System;

    // ***********************************************************************
    /// <summary>
    /// Provides data for the OBDELIXBeforeFolderSwitch event.
    /// </summary>
    /// <remarks>
    /// The OBDELIXBeforeFolderSwitch event occurs before a new folder switches to become the current folder for an explorer.
    /// </remarks>
    // ***********************************************************************
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class SelveRenExplorerBeforeFolderSwitchEventArgs : EventArgs {
        object explorer;
        object newFolder;
        bool cancel;
        public SelveRenExplorerBeforeFolderSwitchEventArgs(object explorer, object newFolder, bool cancel) {
            this.explorer = explorer;
            this.newFolder = newFolder;
            this.cancel = cancel;
        }

    // ***********************************************************************
    /// <summary>
    /// Returns an object representing the active explorer in which the event occurred.
    /// </summary>
    /// <returns>
	/// The explorer object. To work with this much further, you'll need to import the
	/// Outlook type library and cast this object to an Outlook.Explorer object.
    /// Read more at <a href="https://docs.microsoft.com/en-us/office/vba/api/Outlook.Explorer">Outlook VBA for Developers<br>https://docs.microsoft.com/en-us/office/vba/api/Outlook.Explorer</a>
    /// </returns>
    // ***********************************************************************
        public object Explorer {
          get{ return explorer; }
        }

    // ***********************************************************************
    /// <summary>
    /// Returns the new folder to which the user wants to switch.
    /// The new folder may or may not have been opened yet.
    /// </summary>
    /// <returns>
	/// The folder object. To work with the object returned from this property, you'll need
	/// to import the Outlook type library and cast this object to an Outlook.Folder object.
    /// Read more at <a href="https://docs.microsoft.com/en-us/office/vba/api/Outlook.Folder">Outlook VBA for Developers<br>https://docs.microsoft.com/en-us/office/vba/api/Outlook.Folder</a>
    /// </returns>
    // ***********************************************************************
        public object NewFolder {
          get{ return newFolder; }
        }

    // ***********************************************************************
    /// <summary>
    /// Gets or sets a Boolean value indicating whether the folder switch should be cancelled.
    /// </summary>
    /// <value>
    /// Indicates whether the folder switch should be cancelled
    /// </value>
        public bool Cancel {
          get{ return cancel; }
          set{ cancel = value; }
        }
    }
}
