using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

namespace telsaTia.Outlook.FlexFileAddIn
{
    /// <summary>
    /// The FlexFile screen: hosts a <see cref="FilterableFolderList"/> driven by a <see cref="FlexFileController"/>
    /// and starts the folder search for the selected items when it is shown.
    /// </summary>
    public class FlexFileForm : Form
    {
        public FlexFileForm(Microsoft.Office.Interop.Outlook.Application application, MapiFolderManager mapiFolderManager, List<ItemEvents_10_Event> selectedItems)
        {
            Text = "FlexFile";
            ClientSize = new Size(440, 300);
            StartPosition = FormStartPosition.CenterScreen;
            FolderList = new FilterableFolderList { Dock = DockStyle.Fill };
            Controls.Add(FolderList);
            Controller = new FlexFileController(application, mapiFolderManager, FolderList, selectedItems);
            Shown += (s, e) =>
            {
                FolderList.SetFilterTextboxFocus();
                Controller.RestartSearch();
            };
        }

        public FilterableFolderList FolderList { get; private set; }
        public FlexFileController Controller { get; private set; }
    }
}
