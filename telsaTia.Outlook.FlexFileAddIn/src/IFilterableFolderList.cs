using System;
using System.Windows.Forms;

namespace telsaTia.Outlook.FlexFileAddIn
{
    /// <summary>
    /// The surface of <see cref="FilterableFolderList"/> that the screen's controller uses.
    /// </summary>
    public interface IFilterableFolderList
    {
        event EventHandler<EventArgs<CandidateFolderInfo>> MoveSelectedItems;
        event EventHandler<EventArgs<CandidateFolderInfo>> OpenFolder;
        event EventHandler FilterTextChanged;

        string FilterText { get; set; }
        object DataSource { get; set; }
        Form ContainingForm { get; }
        bool Visible { get; }

        void SetStatusText(string text, params object[] args);
        void SetFilterTextboxFocus();
    }
}
