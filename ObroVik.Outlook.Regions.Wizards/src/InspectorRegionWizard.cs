/*
 * Implements the wizard page that configures an inspector form region. Every edit is written
 * straight to the region item that the owning RegionWizard exposes. On Load, the layout combo box
 * is refilled with display names. Each selection is translated to an internal layout name, which
 * picks the preview picture and is passed to the item. The item-type and mode check lists push
 * their checked sets to the item. The mode list is refreshed from the item under a flag, so that
 * the refresh does not write its own changes back.
 */
namespace ObroVik
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using EnvDTE;
    using System.Resources;
    using Microsoft.VisualStudio.TemplateWizard;

    /// <summary>
    /// The page holds no layout state of its own beyond the combo position. It reads and writes
    /// everything through Item, so Wizard must be set before any handler runs.
    /// </summary>
    internal class InspectorRegionWizard : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Panel panProperties;
        private System.Windows.Forms.Label laInspectorItemTypes;
        private System.Windows.Forms.Label laInspectorLayout;
        private System.Windows.Forms.ComboBox edInspectorLayout;
        private System.Windows.Forms.CheckedListBox edInspectorItemTypes;
        private System.Windows.Forms.Panel panImage;
        private System.Windows.Forms.PictureBox picWizard;
        private System.Windows.Forms.Panel panSplit;
        private System.Windows.Forms.Label laSplit;
        private System.Windows.Forms.Label laSupportedVersions;
        private System.Windows.Forms.Label laInspectorMode;
        private System.Windows.Forms.CheckedListBox edInspectorMode;
        private System.Windows.Forms.Label laInspectorMessageClass;
        private System.Windows.Forms.TextBox edInspectorMessageClass;
        private System.Windows.Forms.Label laSupportedVersions2;

        /// <summary>
        /// Display names shown in the combo box after Load. Index i here pairs with index i in
        /// inspectorLayout, so both arrays must keep the same length and order.
        /// </summary>
        internal string[] inspectorLayoutUI =
                    new string[] {"Unknown",
                    "Inspector.Left",
                    "Inspector.Top",
                    "Inspector.Right",
                    "Inspector.Bottom",
                    "Inspector",
                    "Inspector.CompleteReplacement"};

        /// <summary>
        /// Internal layout names, looked up by the same index as inspectorLayoutUI. For example,
        /// "Inspector.Top" at index 2 maps to "TopSubpane".
        /// </summary>
        internal string[] inspectorLayout =
                    new string[] {"Unknown",
                    "LeftSubpane",
                    "TopSubpane",
                    "RightSubpane",
                    "BottomSubpane",
                    "InspectorRegion",
                    "CompleteReplacement"};

        /// <summary>
        /// True while DoSynchronizeInspectorMode sets checkboxes, so that edInspectorMode_ItemCheck
        /// ignores those programmatic changes.
        /// </summary>
        bool isSynchronizeInspectorMode = false;
        RegionWizard wizard = null;
        RegionWizardForm wizardForm = null;

        string supportedVersionsCaption = "Supported versions of the selected layout: ";
        /// <summary>
        /// Combo index of the previous selection. It tells whether a "---" entry was reached moving
        /// down or up, so the skip continues in the same direction.
        /// </summary>
        int priorIndex = 0;
        /// <summary>
        /// True only while the combo's drop-down list is open, between DropDown and DropDownClosed.
        /// </summary>
        bool isDropDown = false;

        /// <summary>
        /// References are stored before InitializeComponent, so that Item already resolves when
        /// later events fire.
        /// </summary>
        public InspectorRegionWizard(RegionWizardForm WizardForm, RegionWizard Wizard)
        {
            wizard = Wizard;
            wizardForm = WizardForm;
            InitializeComponent();
        }

        public void DoPropertyChanged()
        {
        }

        /// <summary>
        /// The message class text is saved only on Leave or here, not while typing. Callers must
        /// call this before reading the item, or the last edit may be lost.
        /// </summary>
        public void EndEdit()
        {
            InspectorMessageClassEndEdit();
        }

        void InspectorMessageClassEndEdit()
        {
            this.Item.InspectorMessageClass = edInspectorMessageClass.Text;
        }

        /// <summary>
        /// Parses each list entry's text as a SelveRenInspectorMode name and checks the entry
        /// when all of its bits are set in Item.InspectorMode. For example, a mode holding
        /// Read|Compose checks both entries. SetItemChecked raises ItemCheck, so the flag is raised
        /// for the loop and cleared in finally, even if Enum.Parse throws.
        /// </summary>
        private void DoSynchronizeInspectorMode()
        {
            isSynchronizeInspectorMode = true;
            try
            {// InspectorMode
                for (int i = 0; i < edInspectorMode.Items.Count; i++)
                {
                    object item = edInspectorMode.Items[i];
                    SelveRenInspectorMode Str2Enum = (SelveRenInspectorMode)Enum.Parse(typeof(SelveRenInspectorMode), item.ToString());
                    if ((this.Item.InspectorMode & Str2Enum) == Str2Enum)
                    {
                        edInspectorMode.SetItemChecked(i, true);
                    }
                    else
                    {
                        edInspectorMode.SetItemChecked(i, false);
                    }
                }
            }
            finally
            {
                isSynchronizeInspectorMode = false;
            }

        }

        /// <summary>
        /// Returns null when no wizard was supplied.
        /// </summary>
        public SelveRenFormsCollectionItem Item
        {
            get {
                if (Wizard != null)
                    return Wizard.Item;
                else
                    return null;
                }
        }

        public RegionWizard Wizard
        {
            get
            {
                return this.wizard;
            }
        }

        public RegionWizardForm WizardForm
        {
            get
            {
                return this.wizardForm;
            }
        }

        /// <summary>
        /// Replaces the designer's item list with inspectorLayoutUI. Setting SelectedIndex to 0
        /// raises SelectedIndexChanged, which sends "Unknown" to the item before the mode
        /// checkboxes are refreshed.
        /// </summary>
        private void InspectorRegionWizard_Load(object sender, System.EventArgs e)
        {
            this.edInspectorLayout.Items.Clear();
            for (int i = 0; i < this.inspectorLayoutUI.Length; i++)
            {
                this.edInspectorLayout.Items.Add(this.inspectorLayoutUI[i]);
            }
            this.edInspectorLayout.SelectedIndex = 0;
            SizeChange();
            DoSynchronizeInspectorMode();
        }

        /// <summary>
        /// Finds the combo text in inspectorLayoutUI with Globals.CompareOBDELIXStrings and
        /// returns the internal name at the same index. For example, "Inspector.Right" becomes
        /// "RightSubpane". Text with no match falls back to index 0, "Unknown".
        /// </summary>
        string CurrentInspectorLayout
        {
            get
            {
                int ind = 0;
                for (int i = 0; i < this.inspectorLayoutUI.Length; i++)
                    if (Globals.CompareOBDELIXStrings(this.inspectorLayoutUI[i], edInspectorLayout.Text))
                    {
                        ind = i;
                        break;
                    }
                return this.inspectorLayout[ind];
            }
        }

        /// <summary>
        /// Any exception from the separator skip or the image lookup is ignored, and the versions,
        /// item and priorIndex steps still run. The image key is "Inspector" plus the internal
        /// name, for example "InspectorTopSubpane".
        /// </summary>
        private void edExplorerLayout_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (edInspectorLayout.Text == "---")
                {
                    // Example: priorIndex 2 and a "---" entry at 3 moves to 4, or back to 2 if 3
                    // is the last entry. Setting SelectedIndex re-enters this handler, which sets
                    // priorIndex to the new index. The check below then finds no difference, so
                    // only one step is taken.
                    if (edInspectorLayout.SelectedIndex > this.priorIndex)
                        if (edInspectorLayout.SelectedIndex + 1 < edInspectorLayout.Items.Count)
                            edInspectorLayout.SelectedIndex += 1;
                        else
                            edInspectorLayout.SelectedIndex -= 1;

                    if (edInspectorLayout.SelectedIndex < this.priorIndex)
                        if (edInspectorLayout.SelectedIndex - 1 >= 0)
                            edInspectorLayout.SelectedIndex -= 1;
                        else
                            edInspectorLayout.SelectedIndex += 1;

                }
                picWizard.Image = (Image)this.WizardForm.GetImage("Inspector" + this.CurrentInspectorLayout);
            }
            catch
            {
            }
            ShowSupportedVersions();
            this.Item.ChangeInspectorLayot(this.CurrentInspectorLayout);
            priorIndex = edInspectorLayout.SelectedIndex;
        }

        /// <summary>
        /// Both labels are cleared for every layout, and then the labels are repositioned under the
        /// picture.
        /// </summary>
        private void ShowSupportedVersions()
        {
            switch (CurrentInspectorLayout)
            {
                case "Unknown":
                    this.laSupportedVersions.Text = string.Empty;
                    this.laSupportedVersions2.Text = string.Empty;
                    break;
                default:
                    this.laSupportedVersions.Text = string.Empty;
                    this.laSupportedVersions2.Text = string.Empty;
                    break;
            }
            SetImagePosition();
        }

        private void InspectorRegionWizard_SizeChanged(object sender, System.EventArgs e)
        {
            SizeChange();
        }

        /// <summary>
        /// Runs on Load and on every resize, so the divider and labels follow the control's current
        /// size.
        /// </summary>
        internal void SizeChange()
        {
            SetSplitPosition();
            this.SetImagePosition();
        }

        /// <summary>
        /// Draws a one-pixel line centred in panSplit with a 10-pixel margin at top and bottom.
        /// With the designer size of 10×338, this gives Left 5 and Height 318.
        /// </summary>
        private void SetSplitPosition()
        {
            laSplit.Width = 1;
            laSplit.Height = this.panSplit.Height - 20;
            laSplit.Left = this.panSplit.Width / 2;
            laSplit.Top = 10;
        }

        /// <summary>
        /// Fixes the picture at (20, 25) and centres both labels in a band half the top margin
        /// below the picture. With height 280 and label height 13, Top = 25 + 280 + 12 − 6 = 311.
        /// The second label follows the first horizontally and uses the first label's height.
        /// </summary>
        private void SetImagePosition()
        {
            picWizard.Top = 25;
            picWizard.Left = 20;
            this.laSupportedVersions.Left = this.picWizard.Left - 3;
            this.laSupportedVersions.Top = this.picWizard.Top + this.picWizard.Height +
                this.picWizard.Top / 2 - this.laSupportedVersions.Height / 2;

            this.laSupportedVersions2.Left = this.laSupportedVersions.Left + this.laSupportedVersions.Width;
            this.laSupportedVersions2.Top = this.picWizard.Top + this.picWizard.Height +
                this.picWizard.Top / 2 - this.laSupportedVersions.Height / 2;

        }

        private void edDefaultRegionState_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

        private void edAlwaysShowHeader_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        private void edCloseButton_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        private void edIsDragDropAllowed_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// ItemCheck fires before the box's checked state changes, so e.NewValue stands in for the
        /// entry being toggled. The item's types are reset to Unknown and rebuilt from every
        /// checked entry. Nothing is written while Wizard.PropertyChanging is true.
        /// </summary>
        private void edInspectoItemTypes_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!this.Wizard.PropertyChanging)
            {
                this.Item.InspectorItemTypes = SelveRenInspectorItemTypes.Unknown;
                for (int i = 0; i < edInspectorItemTypes.Items.Count; i++)
                {
                    object item = edInspectorItemTypes.Items[i];
                    bool isChecked = edInspectorItemTypes.GetItemChecked(i);
                    if (e.Index == i)
                        isChecked = (e.NewValue == CheckState.Checked);
                    if (isChecked)
                    {
                        string Str = edInspectorItemTypes.GetItemText(item);
                        this.Item.AddInspectorItemType(Str);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the item types, modes are not reset. Each checked entry is added and each
        /// unchecked one is excluded individually, again using e.NewValue for the toggled entry.
        /// </summary>
        private void edInspectorMode_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!this.Wizard.PropertyChanging && !isSynchronizeInspectorMode)
            {
                for (int i = 0; i < edInspectorMode.Items.Count; i++)
                {
                    object item = edInspectorMode.Items[i];
                    bool isChecked = edInspectorMode.GetItemChecked(i);
                    if (e.Index == i)
                        isChecked = (e.NewValue == CheckState.Checked);
                    if (isChecked)
                    {
                        string Str = edInspectorMode.GetItemText(item);
                        this.Item.AddInspectorMode(Str);
                    }
                    else
                    {
                        string Str = edInspectorMode.GetItemText(item);
                        this.Item.ExcludeInspectorMode(Str);
                    }
                }
            }
        }

        private void edInspectorMessageClass_TextChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Leaving the box commits the typed message class to the item.
        /// </summary>
        private void edInspectorMessageClass_Leave(object sender, System.EventArgs e)
        {
            InspectorMessageClassEndEdit();
        }

        /// <summary>
        /// Only a choice made from the open list resets a "---" entry to index 0. Keyboard changes
        /// are left to the index-change handler.
        /// </summary>
        private void edInspectorLayout_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if (isDropDown)
            {
                if (edInspectorLayout.Text == "---")
                {
                    edInspectorLayout.SelectedIndex = 0;
                }
            }
        }

        private void edInspectorLayout_DropDown(object sender, System.EventArgs e)
        {
            isDropDown = true;
        }

        private void edInspectorLayout_DropDownClosed(object sender, System.EventArgs e)
        {
            isDropDown = false;
        }

        #region Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The contained components are released only on explicit disposal. The finalizer path
            // goes straight to the base class.
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panProperties = new System.Windows.Forms.Panel();
            this.edInspectorMessageClass = new System.Windows.Forms.TextBox();
            this.laInspectorMessageClass = new System.Windows.Forms.Label();
            this.laInspectorMode = new System.Windows.Forms.Label();
            this.edInspectorMode = new System.Windows.Forms.CheckedListBox();
            this.panSplit = new System.Windows.Forms.Panel();
            this.laSplit = new System.Windows.Forms.Label();
            this.laInspectorItemTypes = new System.Windows.Forms.Label();
            this.laInspectorLayout = new System.Windows.Forms.Label();
            this.edInspectorLayout = new System.Windows.Forms.ComboBox();
            this.edInspectorItemTypes = new System.Windows.Forms.CheckedListBox();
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
            this.panProperties.Controls.Add(this.edInspectorMessageClass);
            this.panProperties.Controls.Add(this.laInspectorMessageClass);
            this.panProperties.Controls.Add(this.laInspectorMode);
            this.panProperties.Controls.Add(this.edInspectorMode);
            this.panProperties.Controls.Add(this.panSplit);
            this.panProperties.Controls.Add(this.laInspectorItemTypes);
            this.panProperties.Controls.Add(this.laInspectorLayout);
            this.panProperties.Controls.Add(this.edInspectorLayout);
            this.panProperties.Controls.Add(this.edInspectorItemTypes);
            this.panProperties.Dock = System.Windows.Forms.DockStyle.Right;
            this.panProperties.Location = new System.Drawing.Point(444, 0);
            this.panProperties.Name = "panProperties";
            this.panProperties.Size = new System.Drawing.Size(230, 338);
            this.panProperties.TabIndex = 11;
            // 
            // edInspectorMessageClass
            // 
            this.edInspectorMessageClass.Location = new System.Drawing.Point(25, 303);
            this.edInspectorMessageClass.Name = "edInspectorMessageClass";
            this.edInspectorMessageClass.Size = new System.Drawing.Size(185, 20);
            this.edInspectorMessageClass.TabIndex = 3;
            this.edInspectorMessageClass.TextChanged += new System.EventHandler(this.edInspectorMessageClass_TextChanged);
            this.edInspectorMessageClass.Leave += new System.EventHandler(this.edInspectorMessageClass_Leave);
            // 
            // laInspectorMessageClass
            // 
            this.laInspectorMessageClass.AutoSize = true;
            this.laInspectorMessageClass.Location = new System.Drawing.Point(22, 274);
            this.laInspectorMessageClass.Name = "laInspectorMessageClass";
            this.laInspectorMessageClass.Size = new System.Drawing.Size(124, 26);
            this.laInspectorMessageClass.TabIndex = 23;
            this.laInspectorMessageClass.Text = "Item message class\r\n(e.g. IPM.Note.MyClass):";
            // 
            // laInspectorMode
            // 
            this.laInspectorMode.AutoSize = true;
            this.laInspectorMode.Location = new System.Drawing.Point(22, 194);
            this.laInspectorMode.Name = "laInspectorMode";
            this.laInspectorMode.Size = new System.Drawing.Size(83, 13);
            this.laInspectorMode.TabIndex = 22;
            this.laInspectorMode.Text = "Inspector mode:";
            // 
            // edInspectorMode
            // 
            this.edInspectorMode.CheckOnClick = true;
            this.edInspectorMode.FormattingEnabled = true;
            this.edInspectorMode.Items.AddRange(new object[] {
            "Read",
            "Compose"});
            this.edInspectorMode.Location = new System.Drawing.Point(25, 210);
            this.edInspectorMode.Name = "edInspectorMode";
            this.edInspectorMode.Size = new System.Drawing.Size(185, 49);
            this.edInspectorMode.TabIndex = 2;
            this.edInspectorMode.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.edInspectorMode_ItemCheck);
            // 
            // panSplit
            // 
            this.panSplit.Controls.Add(this.laSplit);
            this.panSplit.Dock = System.Windows.Forms.DockStyle.Left;
            this.panSplit.Location = new System.Drawing.Point(0, 0);
            this.panSplit.Name = "panSplit";
            this.panSplit.Size = new System.Drawing.Size(10, 338);
            this.panSplit.TabIndex = 20;
            // 
            // laSplit
            // 
            this.laSplit.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.laSplit.Location = new System.Drawing.Point(5, 11);
            this.laSplit.Name = "laSplit";
            this.laSplit.Size = new System.Drawing.Size(1, 427);
            this.laSplit.TabIndex = 19;
            // 
            // laInspectorItemTypes
            // 
            this.laInspectorItemTypes.AutoSize = true;
            this.laInspectorItemTypes.Location = new System.Drawing.Point(22, 64);
            this.laInspectorItemTypes.Name = "laInspectorItemTypes";
            this.laInspectorItemTypes.Size = new System.Drawing.Size(104, 13);
            this.laInspectorItemTypes.TabIndex = 11;
            this.laInspectorItemTypes.Text = "Inspector item types:";
            // 
            // laInspectorLayout
            // 
            this.laInspectorLayout.AutoSize = true;
            this.laInspectorLayout.Location = new System.Drawing.Point(22, 9);
            this.laInspectorLayout.Name = "laInspectorLayout";
            this.laInspectorLayout.Size = new System.Drawing.Size(85, 13);
            this.laInspectorLayout.TabIndex = 10;
            this.laInspectorLayout.Text = "Inspector layout:";
            // 
            // edInspectorLayout
            // 
            this.edInspectorLayout.DisplayMember = "0";
            this.edInspectorLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.edInspectorLayout.FormattingEnabled = true;
            this.edInspectorLayout.Items.AddRange(new object[] {
            "Unknown",
            "LeftSubpane",
            "TopSubpane",
            "RightSubpane",
            "BottomSubpane",
            "InspectorRegion"});
            this.edInspectorLayout.Location = new System.Drawing.Point(25, 25);
            this.edInspectorLayout.Name = "edInspectorLayout";
            this.edInspectorLayout.Size = new System.Drawing.Size(185, 21);
            this.edInspectorLayout.TabIndex = 0;
            this.edInspectorLayout.SelectionChangeCommitted += new System.EventHandler(this.edInspectorLayout_SelectionChangeCommitted);
            this.edInspectorLayout.SelectedIndexChanged += new System.EventHandler(this.edExplorerLayout_SelectedIndexChanged);
            this.edInspectorLayout.DropDownClosed += new System.EventHandler(this.edInspectorLayout_DropDownClosed);
            this.edInspectorLayout.DropDown += new System.EventHandler(this.edInspectorLayout_DropDown);
            // 
            // edInspectorItemTypes
            // 
            this.edInspectorItemTypes.CheckOnClick = true;
            this.edInspectorItemTypes.FormattingEnabled = true;
            this.edInspectorItemTypes.Items.AddRange(new object[] {
            "Mail",
            "Post",
            "Contact",
            "DistributionList",
            "Task",
            "TaskRequest",
            "TaskRequestUpdate",
            "TaskRequestAccept",
            "TaskRequestDecline",
            "Appointment",
            "MeetingRequest",
            "MeetingCancellation",
            "MeetingResponseNegative",
            "MeetingResponsePositive",
            "MeetingResponseTentative",
            "Journal",
            "Recipient",
            "Report",
            "Sharing",
            "Mobile"});
            this.edInspectorItemTypes.Location = new System.Drawing.Point(25, 80);
            this.edInspectorItemTypes.Name = "edInspectorItemTypes";
            this.edInspectorItemTypes.Size = new System.Drawing.Size(185, 94);
            this.edInspectorItemTypes.TabIndex = 1;
            this.edInspectorItemTypes.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.edInspectoItemTypes_ItemCheck);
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
            this.panImage.TabIndex = 12;
            // 
            // laSupportedVersions2
            // 
            this.laSupportedVersions2.AutoSize = true;
            this.laSupportedVersions2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.laSupportedVersions2.Location = new System.Drawing.Point(238, 307);
            this.laSupportedVersions2.Name = "laSupportedVersions2";
            this.laSupportedVersions2.Size = new System.Drawing.Size(130, 13);
            this.laSupportedVersions2.TabIndex = 5;
            this.laSupportedVersions2.Text = "laSupportedVersions2";
            // 
            // laSupportedVersions
            // 
            this.laSupportedVersions.AutoSize = true;
            this.laSupportedVersions.Location = new System.Drawing.Point(27, 307);
            this.laSupportedVersions.Name = "laSupportedVersions";
            this.laSupportedVersions.Size = new System.Drawing.Size(205, 13);
            this.laSupportedVersions.TabIndex = 4;
            this.laSupportedVersions.Text = "Supported versions of the selected layout:";
            // 
            // picWizard
            // 
            this.picWizard.Location = new System.Drawing.Point(20, 11);
            this.picWizard.Name = "picWizard";
            this.picWizard.Size = new System.Drawing.Size(369, 280);
            this.picWizard.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picWizard.TabIndex = 1;
            this.picWizard.TabStop = false;
            // 
            // InspectorRegionWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panImage);
            this.Controls.Add(this.panProperties);
            this.Name = "InspectorRegionWizard";
            this.Size = new System.Drawing.Size(674, 338);
            this.Load += new System.EventHandler(this.InspectorRegionWizard_Load);
            this.SizeChanged += new System.EventHandler(this.InspectorRegionWizard_SizeChanged);
            this.panProperties.ResumeLayout(false);
            this.panProperties.PerformLayout();
            this.panSplit.ResumeLayout(false);
            this.panImage.ResumeLayout(false);
            this.panImage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picWizard)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
