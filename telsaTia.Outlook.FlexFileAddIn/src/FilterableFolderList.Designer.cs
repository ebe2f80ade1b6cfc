using System.Windows.Forms;

namespace telsaTia.Outlook.FlexFileAddIn
{
    partial class FilterableFolderList
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public TextBox FilterTextBox;
        public DataGridView FoldersDataGridView;
        private Button moveItemsButton;
        private Button openFolderButton;
        private TableLayoutPanel tableLayoutPanel1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel statusInfoLabel;
        private Button deleteFilterButton;
        private ToolTip toolTip1;
        private DataGridViewTextBoxColumn FolderNameColumn;
        private DataGridViewTextBoxColumn ParentPath;
        private DataGridViewCheckBoxColumn IsMailBasedCandidate;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterableFolderList));
            this.FilterTextBox = new System.Windows.Forms.TextBox();
            this.FoldersDataGridView = new System.Windows.Forms.DataGridView();
            this.FolderNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ParentPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IsMailBasedCandidate = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.moveItemsButton = new System.Windows.Forms.Button();
            this.openFolderButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.deleteFilterButton = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusInfoLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.FoldersDataGridView)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // FilterTextBox
            // 
            this.FilterTextBox.AcceptsReturn = true;
            resources.ApplyResources(this.FilterTextBox, "FilterTextBox");
            this.FilterTextBox.Name = "FilterTextBox";
            this.FilterTextBox.Click += new System.EventHandler(this.OnFilterTextBoxClicked);
            this.FilterTextBox.TextChanged += new System.EventHandler(this.OnFilterTextChanged);
            this.FilterTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // FoldersDataGridView
            // 
            this.FoldersDataGridView.AllowDrop = true;
            this.FoldersDataGridView.AllowUserToAddRows = false;
            this.FoldersDataGridView.AllowUserToDeleteRows = false;
            this.FoldersDataGridView.AllowUserToOrderColumns = true;
            this.FoldersDataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.FoldersDataGridView, "FoldersDataGridView");
            this.FoldersDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.FoldersDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.FoldersDataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.FoldersDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.FoldersDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FolderNameColumn,
            this.ParentPath,
            this.IsMailBasedCandidate});
            this.FoldersDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.FoldersDataGridView.MultiSelect = false;
            this.FoldersDataGridView.Name = "FoldersDataGridView";
            this.FoldersDataGridView.RowHeadersVisible = false;
            this.FoldersDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.FoldersDataGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            this.FoldersDataGridView.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.OnSortCompare);
            this.FoldersDataGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDrop);
            this.FoldersDataGridView.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.OnDragGiveFeedback);
            this.FoldersDataGridView.DoubleClick += new System.EventHandler(this.OnRowDoubleClicked);
            this.FoldersDataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // FolderNameColumn
            // 
            this.FolderNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.FolderNameColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.FolderNameColumn, "FolderNameColumn");
            this.FolderNameColumn.Name = "FolderNameColumn";
            // 
            // ParentPath
            // 
            this.ParentPath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.ParentPath.DataPropertyName = "ParentPath";
            resources.ApplyResources(this.ParentPath, "ParentPath");
            this.ParentPath.Name = "ParentPath";
            // 
            // IsMailBasedCandidate
            // 
            resources.ApplyResources(this.IsMailBasedCandidate, "IsMailBasedCandidate");
            this.IsMailBasedCandidate.Name = "IsMailBasedCandidate";
            this.IsMailBasedCandidate.ReadOnly = true;
            this.IsMailBasedCandidate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // moveItemsButton
            // 
            resources.ApplyResources(this.moveItemsButton, "moveItemsButton");
            this.moveItemsButton.Image = global::telsaTia.Outlook.FlexFileAddIn.Properties.Resources.FileFolder_32;
            this.moveItemsButton.Name = "moveItemsButton";
            this.moveItemsButton.Tag = "";
            this.toolTip1.SetToolTip(this.moveItemsButton, resources.GetString("moveItemsButton.ToolTip"));
            this.moveItemsButton.UseVisualStyleBackColor = true;
            this.moveItemsButton.Click += new System.EventHandler(this.OnMoveItemsButtonClicked);
            // 
            // openFolderButton
            // 
            resources.ApplyResources(this.openFolderButton, "openFolderButton");
            this.openFolderButton.Image = global::telsaTia.Outlook.FlexFileAddIn.Properties.Resources.FolderOpen_32;
            this.openFolderButton.Name = "openFolderButton";
            this.openFolderButton.Tag = "";
            this.toolTip1.SetToolTip(this.openFolderButton, resources.GetString("openFolderButton.ToolTip"));
            this.openFolderButton.UseVisualStyleBackColor = true;
            this.openFolderButton.Click += new System.EventHandler(this.OnOpenFolderButtonClicked);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.FilterTextBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.deleteFilterButton, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.openFolderButton, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.moveItemsButton, 3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // deleteFilterButton
            // 
            resources.ApplyResources(this.deleteFilterButton, "deleteFilterButton");
            this.deleteFilterButton.Image = global::telsaTia.Outlook.FlexFileAddIn.Properties.Resources.Delete_32;
            this.deleteFilterButton.Name = "deleteFilterButton";
            this.deleteFilterButton.Tag = "";
            this.toolTip1.SetToolTip(this.deleteFilterButton, resources.GetString("deleteFilterButton.ToolTip"));
            this.deleteFilterButton.UseVisualStyleBackColor = true;
            this.deleteFilterButton.Click += new System.EventHandler(this.OnDeleteFilterButtonClicked);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusInfoLabel});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // statusInfoLabel
            // 
            this.statusInfoLabel.AutoToolTip = true;
            this.statusInfoLabel.Name = "statusInfoLabel";
            resources.ApplyResources(this.statusInfoLabel, "statusInfoLabel");
            this.statusInfoLabel.Spring = true;
            // 
            // FilterableFolderList
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.FoldersDataGridView);
            this.Name = "FilterableFolderList";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnFormDrop);
            ((System.ComponentModel.ISupportInitialize)(this.FoldersDataGridView)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
