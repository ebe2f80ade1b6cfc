namespace ObroVik
{
    partial class ExplorerRegionWizard
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panProperties = new System.Windows.Forms.Panel();
            this.edExplorerMessageClass = new System.Windows.Forms.TextBox();
            this.laExplorerMessageClass = new System.Windows.Forms.Label();
            this.panSplit = new System.Windows.Forms.Panel();
            this.laSplit = new System.Windows.Forms.Label();
            this.laExplorerItemTypes = new System.Windows.Forms.Label();
            this.laExplorerLayout = new System.Windows.Forms.Label();
            this.edExplorerLayout = new System.Windows.Forms.ComboBox();
            this.edExplorerItemTypes = new System.Windows.Forms.CheckedListBox();
            this.panImage = new System.Windows.Forms.Panel();
            this.laSupportedVersions2 = new System.Windows.Forms.Label();
            this.laSupportedVersions = new System.Windows.Forms.Label();
            this.picWizard = new System.Windows.Forms.PictureBox();
            this.panProperties.SuspendLayout();
            this.panSplit.SuspendLayout();
            this.panImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picWizard)).BeginInit();
            this.SuspendLayout();
            // 
            // panProperties
            // 
            this.panProperties.Controls.Add(this.edExplorerMessageClass);
            this.panProperties.Controls.Add(this.laExplorerMessageClass);
            this.panProperties.Controls.Add(this.panSplit);
            this.panProperties.Controls.Add(this.laExplorerItemTypes);
            this.panProperties.Controls.Add(this.laExplorerLayout);
            this.panProperties.Controls.Add(this.edExplorerLayout);
            this.panProperties.Controls.Add(this.edExplorerItemTypes);
            this.panProperties.Dock = System.Windows.Forms.DockStyle.Right;
            this.panProperties.Location = new System.Drawing.Point(444, 0);
            this.panProperties.Name = "panProperties";
            this.panProperties.Size = new System.Drawing.Size(230, 338);
            this.panProperties.TabIndex = 12;
            // 
            // edExplorerMessageClass
            // 
            this.edExplorerMessageClass.Location = new System.Drawing.Point(25, 260);
            this.edExplorerMessageClass.Name = "edExplorerMessageClass";
            this.edExplorerMessageClass.Size = new System.Drawing.Size(185, 20);
            this.edExplorerMessageClass.TabIndex = 2;
            this.edExplorerMessageClass.Leave += new System.EventHandler(this.edExplorerMessageClass_Leave);
            // 
            // laExplorerMessageClass
            // 
            this.laExplorerMessageClass.AutoSize = true;
            this.laExplorerMessageClass.Location = new System.Drawing.Point(22, 231);
            this.laExplorerMessageClass.Name = "laExplorerMessageClass";
            this.laExplorerMessageClass.Size = new System.Drawing.Size(150, 26);
            this.laExplorerMessageClass.TabIndex = 25;
            this.laExplorerMessageClass.Text = "Folder's default message class\r\n(e.g. IPM.Note):";
            // 
            // panSplit
            // 
            this.panSplit.Controls.Add(this.laSplit);
            this.panSplit.Dock = System.Windows.Forms.DockStyle.Left;
            this.panSplit.Location = new System.Drawing.Point(0, 0);
            this.panSplit.Name = "panSplit";
            this.panSplit.Size = new System.Drawing.Size(10, 338);
            this.panSplit.TabIndex = 19;
            // 
            // laSplit
            // 
            this.laSplit.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.laSplit.Location = new System.Drawing.Point(5, 11);
            this.laSplit.Name = "laSplit";
            this.laSplit.Size = new System.Drawing.Size(1, 427);
            this.laSplit.TabIndex = 19;
            // 
            // laExplorerItemTypes
            // 
            this.laExplorerItemTypes.AutoSize = true;
            this.laExplorerItemTypes.Location = new System.Drawing.Point(22, 64);
            this.laExplorerItemTypes.Name = "laExplorerItemTypes";
            this.laExplorerItemTypes.Size = new System.Drawing.Size(98, 13);
            this.laExplorerItemTypes.TabIndex = 11;
            this.laExplorerItemTypes.Text = "Explorer item types:";
            // 
            // laExplorerLayout
            // 
            this.laExplorerLayout.AutoSize = true;
            this.laExplorerLayout.Location = new System.Drawing.Point(22, 9);
            this.laExplorerLayout.Name = "laExplorerLayout";
            this.laExplorerLayout.Size = new System.Drawing.Size(79, 13);
            this.laExplorerLayout.TabIndex = 10;
            this.laExplorerLayout.Text = "Explorer layout:";
            // 
            // edExplorerLayout
            // 
            this.edExplorerLayout.DisplayMember = "0";
            this.edExplorerLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.edExplorerLayout.FormattingEnabled = true;
            this.edExplorerLayout.Items.AddRange(new object[] {
            "Unknown",
            "---",
            "LeftSubpane",
            "TopSubpane",
            "RightSubpane",
            "BottomSubpane",
            "FolderView",
            "---",
            "LeftReadingPane",
            "TopReadingPane",
            "RightReadingPane",
            "BottomReadingPane",
            "ReadingPane",
            "---",
            "DockLeft",
            "DockTop",
            "DockRight",
            "DockBottom",
            "---",
            "BottomNavigationPane",
            "BottomTodoBar",
            "---",
            "WebViewPane"});
            this.edExplorerLayout.Location = new System.Drawing.Point(25, 25);
            this.edExplorerLayout.Name = "edExplorerLayout";
            this.edExplorerLayout.Size = new System.Drawing.Size(185, 21);
            this.edExplorerLayout.TabIndex = 0;
            this.edExplorerLayout.SelectionChangeCommitted += new System.EventHandler(this.edExplorerLayout_SelectionChangeCommitted);
            this.edExplorerLayout.SelectedIndexChanged += new System.EventHandler(this.edExplorerLayout_SelectedIndexChanged);
            this.edExplorerLayout.SelectedValueChanged += new System.EventHandler(this.edExplorerLayout_SelectedValueChanged);
            this.edExplorerLayout.DropDownClosed += new System.EventHandler(this.edExplorerLayout_DropDownClosed);
            this.edExplorerLayout.DropDown += new System.EventHandler(this.edExplorerLayout_DropDown);
            // 
            // edExplorerItemTypes
            // 
            this.edExplorerItemTypes.CheckOnClick = true;
            this.edExplorerItemTypes.FormattingEnabled = true;
            this.edExplorerItemTypes.Items.AddRange(new object[] {
            "MailItem",
            "PostItem",
            "ContactItem",
            "TaskItem",
            "AppointmentItem",
            "JournalItem",
            "NoteItem",
            "DistributionListItem"});
            this.edExplorerItemTypes.Location = new System.Drawing.Point(25, 80);
            this.edExplorerItemTypes.Name = "edExplorerItemTypes";
            this.edExplorerItemTypes.Size = new System.Drawing.Size(185, 124);
            this.edExplorerItemTypes.TabIndex = 1;
            this.edExplorerItemTypes.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.edExplorerItemTypes_ItemCheck);
            // 
            // panImage
            // 
            this.panImage.Controls.Add(this.laSupportedVersions2);
            this.panImage.Controls.Add(this.laSupportedVersions);
            this.panImage.Controls.Add(this.picWizard);
            this.panImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panImage.Location = new System.Drawing.Point(0, 0);
            this.panImage.Name = "panImage";
            this.panImage.Size = new System.Drawing.Size(444, 338);
            this.panImage.TabIndex = 13;
            // 
            // laSupportedVersions2
            // 
            this.laSupportedVersions2.AutoSize = true;
            this.laSupportedVersions2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.laSupportedVersions2.Location = new System.Drawing.Point(257, 309);
            this.laSupportedVersions2.Name = "laSupportedVersions2";
            this.laSupportedVersions2.Size = new System.Drawing.Size(130, 13);
            this.laSupportedVersions2.TabIndex = 4;
            this.laSupportedVersions2.Text = "laSupportedVersions2";
            // 
            // laSupportedVersions
            // 
            this.laSupportedVersions.AutoSize = true;
            this.laSupportedVersions.Location = new System.Drawing.Point(33, 307);
            this.laSupportedVersions.Name = "laSupportedVersions";
            this.laSupportedVersions.Size = new System.Drawing.Size(205, 13);
            this.laSupportedVersions.TabIndex = 3;
            this.laSupportedVersions.Text = "Supported versions of the selected layout:";
            // 
            // picWizard
            // 
            this.picWizard.Location = new System.Drawing.Point(20, 10);
            this.picWizard.Name = "picWizard";
            this.picWizard.Size = new System.Drawing.Size(369, 280);
            this.picWizard.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picWizard.TabIndex = 2;
            this.picWizard.TabStop = false;
            // 
            // ExplorerRegionWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panImage);
            this.Controls.Add(this.panProperties);
            this.Name = "ExplorerRegionWizard";
            this.Size = new System.Drawing.Size(674, 338);
            this.Load += new System.EventHandler(this.ExplorerRegionWizard_Load);
            this.SizeChanged += new System.EventHandler(this.ExplorerRegionWizard_SizeChanged);
            this.panProperties.ResumeLayout(false);
            this.panProperties.PerformLayout();
            this.panSplit.ResumeLayout(false);
            this.panImage.ResumeLayout(false);
            this.panImage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picWizard)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panProperties;
        private System.Windows.Forms.Label laExplorerItemTypes;
        private System.Windows.Forms.Label laExplorerLayout;
        private System.Windows.Forms.ComboBox edExplorerLayout;
        private System.Windows.Forms.CheckedListBox edExplorerItemTypes;
        private System.Windows.Forms.Panel panImage;
        private System.Windows.Forms.PictureBox picWizard;
        private System.Windows.Forms.Panel panSplit;
        private System.Windows.Forms.Label laSplit;
        private System.Windows.Forms.Label laSupportedVersions;
        private System.Windows.Forms.TextBox edExplorerMessageClass;
        private System.Windows.Forms.Label laExplorerMessageClass;
        private System.Windows.Forms.Label laSupportedVersions2;
    }
}
