/*
 * Hosts a filter text box, a folder grid bound through one BindingSource, action buttons and a
 * status label, and turns user input into events for the owner. The control does no filtering
 * itself; typing only raises FilterTextChanged. Arrow keys in either the text box or the grid move
 * the grid's current row. Every path that acts on a row first calls SetSelectedItem, so
 * SelectedItem matches the single selected row before MoveSelectedItems or OpenFolder fires. Cell
 * formatting copies each folder's colours and ranking text onto its cells, and selection changes
 * show that text as a tooltip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace telsaTia.Outlook.FlexFileAddIn
{
    public partial class FilterableFolderList : UserControl, IFilterableFolderList
    {
        /// <summary>
        /// Created once and never replaced; DataSource, DataMember and the BindingSource property
        /// all go through it, so rebinding never touches the grid's own DataSource.
        /// </summary>
        private readonly BindingSource _bindingSource;
        /// <summary>
        /// Written only through the SelectedItem setter so change notifications fire; null when no
        /// single row is selected.
        /// </summary>
        private CandidateFolderInfo _selectedItem;
        private delegate void ProcessMessage(string msg);

        public FilterableFolderList()
        {
            InitializeComponent();
            _bindingSource = new BindingSource();
            // The designer columns already map Name and ParentPath, so auto-generation is off to
            // avoid extra columns for every property of the bound items.
            FoldersDataGridView.AutoGenerateColumns = false;
            FoldersDataGridView.DataSource = _bindingSource;
            FoldersDataGridView.CellFormatting += OnCellFormatting;
        }

        public event EventHandler<EventArgs<CandidateFolderInfo>> SelectedItemChanged;
        public event EventHandler<EventArgs<CandidateFolderInfo>> MoveSelectedItems;
        public event EventHandler<EventArgs<CandidateFolderInfo>> OpenFolder;
        public event EventHandler FilterTextChanged;

        public BindingSource BindingSource
        {
            get { return _bindingSource; }
        }

        public CandidateFolderInfo SelectedItem
        {
            get { return _selectedItem; }

            private set
            {
                // Equals(object, object) handles nulls, so clearing an already-null selection
                // raises nothing.
                if (Equals(_selectedItem, value)) return;
                _selectedItem = value;
                RaiseSelectedItemChanged();
            }
        }

        public string FilterText
        {
            get { return FilterTextBox.Text; }
            set { FilterTextBox.Text = value; }
        }

        public Form ContainingForm
        {
            // Walks up the Parent chain to the first Form; returns null while the control is not
            // hosted on one.
            get
            {
                var parent = Parent;
                while (parent != null && !(parent is Form))
                    parent = parent.Parent;
                return parent as Form;
            }
        }

        [TypeConverter("System.Windows.Forms.Design.DataSourceConverter, System.Design")]
        [Category("Data")]
        [DefaultValue(null)]
        public object DataSource
        {
            get { return _bindingSource.DataSource; }
            set { _bindingSource.DataSource = value; }
        }

        [Category("Data")]
        [Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [DefaultValue("")]
        public string DataMember
        {
            get { return _bindingSource.DataMember; }
            set { _bindingSource.DataMember = value; }
        }

        public void SetStatusText(string text, params object[] args)
        {
            // A null args array is replaced by an empty one, and formatting happens on the calling
            // thread before any marshalling.
            var msg = string.Format(text, args ?? new object[0]);

            // The label belongs to the UI thread, so other threads use a blocking Invoke and wait
            // until the label is updated.
            if (InvokeRequired)
            {
                Invoke(new ProcessMessage(InternalSetStatusText), new object[] {msg});
                return;
            }

            InternalSetStatusText(msg);
        }

        public void SetFilterTextboxFocus()
        {
            FilterTextBox.Focus();
        }

        private void InternalSetStatusText(string msg)
        {
            statusInfoLabel.Text = msg ?? "";
        }

        private void RaiseFilterTextChanged()
        {
            if (FilterTextChanged == null) return;
            FilterTextChanged(this, EventArgs.Empty);
        }

        private void RaiseSelectedItemChanged()
        {
            if (SelectedItemChanged == null) return;
            SelectedItemChanged(this, new EventArgs<CandidateFolderInfo>(_selectedItem));
        }

        private void RaiseMoveSelection()
        {
            // Re-reads the grid first, so the event carries the row selected right now; with no
            // single selected row nothing is raised.
            if (!SetSelectedItem()) return;
            if (MoveSelectedItems == null) return;
            MoveSelectedItems(this, new EventArgs<CandidateFolderInfo>(_selectedItem));
        }

        private void RaiseOpenFolder()
        {
            if (!SetSelectedItem()) return;
            if (OpenFolder == null) return;
            OpenFolder(this, new EventArgs<CandidateFolderInfo>(_selectedItem));
        }

        private bool SetSelectedItem()
        {
            // Clearing first means reselecting the same row A raises SelectedItemChanged twice,
            // once with null and once with A, since each step compares against the value before
            // it.
            SelectedItem = null;
            // MultiSelect is off, so the count is 0 or 1; it is 0 after ResetSelectedRow or on an
            // empty grid.
            if (FoldersDataGridView.SelectedRows.Count != 1) return false;
            var item = FoldersDataGridView.SelectedRows[0].DataBoundItem as CandidateFolderInfo;
            if (item == null) return false;
            SelectedItem = item;
            return true;
        }

        /// <summary>
        /// Clears only the highlight; SelectedItem keeps its value until SetSelectedItem runs
        /// again.
        /// </summary>
        public void ResetSelectedRow()
        {
            FoldersDataGridView.ClearSelection();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Wired to KeyDown of both the filter text box and the grid, so arrows pressed while
            // filtering move the grid row without moving focus.
            if (FoldersDataGridView.CurrentRow == null || FoldersDataGridView.Rows.Count == 0) return;
            var currIdx = FoldersDataGridView.CurrentRow.Index;
            switch (e.KeyCode)
            {
                case Keys.Down:
                    // Clamped at the ends: with 5 rows and index 4, 5 < 5 fails, so the row stays
                    // and the selection is just re-read.
                    if (currIdx + 1 < FoldersDataGridView.Rows.Count)
                    {
                        FoldersDataGridView.CurrentCell = FoldersDataGridView.Rows[currIdx + 1].Cells[0];
                    }
                    SetSelectedItem();
                    break;

                case Keys.Up:
                    if (currIdx > 0)
                    {
                        FoldersDataGridView.CurrentCell = FoldersDataGridView.Rows[currIdx - 1].Cells[0];
                    }
                    SetSelectedItem();
                    break;

                case Keys.Return:
                    // Exact match: Ctrl+Shift+Enter is not Control alone and falls through to the
                    // move action.
                    if (e.Modifiers == Keys.Control)
                        RaiseOpenFolder();
                    else
                        RaiseMoveSelection();
                    break;

                default:
                    // Other keys return before Handled is set, so typing still reaches the text
                    // box.
                    return;
            }

            e.Handled = true;
        }

        private void ShowTip(DataGridViewCell currentCell)
        {
            if (currentCell == null || Disposing) return;
            // Placed 5 px from the left and 10 px above the grid's bottom edge, in this control's
            // coordinates, for 5000 ms.
            var pt = new Point(5, FoldersDataGridView.Top + FoldersDataGridView.Height - 10);
            toolTip1.Show(currentCell.ToolTipText, this, pt, 5000);
        }

        private void OnRowDoubleClicked(object sender, EventArgs e)
        {
            // Double-click only updates SelectedItem; it raises neither move nor open.
            SetSelectedItem();
        }

        private void OnFilterTextChanged(object sender, EventArgs e)
        {
            RaiseFilterTextChanged();
        }

        private void OnMoveItemsButtonClicked(object sender, EventArgs e)
        {
            RaiseMoveSelection();
        }

        private void OnOpenFolderButtonClicked(object sender, EventArgs e)
        {
            RaiseOpenFolder();
        }

        private void OnFilterTextBoxClicked(object sender, EventArgs e)
        {
            // A plain click leaves no selection, so the whole filter is selected and the next
            // keystroke replaces it.
            if (FilterTextBox.SelectionLength == 0)
                FilterTextBox.SelectAll();
        }

        private void OnDragGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            e.UseDefaultCursors = true;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
        }

        private void OnFormDrop(object sender, DragEventArgs e)
        {
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The bound item is per row, so every cell in a row gets the same tooltip and colours.
            var cell = FoldersDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            var fi = FoldersDataGridView.Rows[e.RowIndex].DataBoundItem as CandidateFolderInfo;
            if (fi == null)
                return;

            // Placeholders are reordered: line one is the item's ToString, line two is
            // DisplayPriority then the reason, e.g. priority 2 and reason R give "<item>\r\n2 -
            // R".
            cell.ToolTipText = string.Format("{0}\r\n{2} - {1}", fi, fi.CandidateReasonDescription, fi.DisplayPriority);
            cell.Style.ForeColor = fi.ForeColor;
            cell.Style.BackColor = fi.BackColor;
        }

        private void OnDeleteFilterButtonClicked(object sender, EventArgs e)
        {
            // Goes through TextChanged, so FilterTextChanged fires just as for typing.
            FilterTextBox.Text = string.Empty;
        }

        private void OnSortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // Also runs for arrow-key moves, so the ranking tooltip follows keyboard navigation;
            // ShowTip ignores a null CurrentCell on an empty grid.
            ShowTip(FoldersDataGridView.CurrentCell);
        }

        bool IFilterableFolderList.Visible
        {
            get { return Visible; }
        }
    }
}
