/*
 * Implements the third wizard page, where the region item's remaining properties are set: the default
 * region state, the splitter, the header and its close button, drag and drop with the explorer and
 * inspector regions a form may be dropped on, the folder names, the allowed region states and the
 * Office theme background. Every edit goes straight to the item that the owning RegionWizard
 * exposes. DoPropertyChanged refreshes every control from the item, because the item's setters
 * change one another (drag and drop, a close button or a minimized default state turn the header
 * on, and the last allowed state cannot be cleared); handlers ignore the changes that refresh makes
 * while Wizard.PropertyChanging is true.
 */
namespace ObroVik
{
    using System;
    using System.Windows.Forms;

    internal class PropertiesWizard : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Label laDefaultRegionState;
        private System.Windows.Forms.ComboBox edDefaultRegionState;
        private System.Windows.Forms.Label laSplitter;
        private System.Windows.Forms.ComboBox edSplitter;
        private System.Windows.Forms.CheckBox edAlwaysShowHeader;
        private System.Windows.Forms.CheckBox edCloseButton;
        private System.Windows.Forms.CheckBox edIsDragDropAllowed;
        private System.Windows.Forms.CheckBox edUseOfficeThemeForBackground;
        private System.Windows.Forms.Label laAllowedStates;
        private System.Windows.Forms.CheckBox edIsNormalStateAllowed;
        private System.Windows.Forms.CheckBox edIsHiddenStateAllowed;
        private System.Windows.Forms.CheckBox edIsMinimizedStateAllowed;
        private System.Windows.Forms.Label laExplorerAllowedDropRegions;
        private System.Windows.Forms.CheckedListBox edExplorerAllowedDropRegions;
        private System.Windows.Forms.Label laInspectorAllowedDropRegions;
        private System.Windows.Forms.CheckedListBox edInspectorAllowedDropRegions;
        private System.Windows.Forms.Label laFolderNames;
        private System.Windows.Forms.TextBox edFolderNames;

        RegionWizard wizard = null;
        RegionWizardForm wizardForm = null;

        /// <summary>
        /// The drop-region lists hold the flag names other than Unknown, in declaration order.
        /// </summary>
        public PropertiesWizard(RegionWizardForm WizardForm, RegionWizard Wizard)
        {
            wizard = Wizard;
            wizardForm = WizardForm;
            InitializeComponent();
            foreach (string name in Enum.GetNames(typeof(SelveRenExplorerAllowedDropRegions)))
                if (name != "Unknown")
                    edExplorerAllowedDropRegions.Items.Add(name);
            foreach (string name in Enum.GetNames(typeof(SelveRenInspectorAllowedDropRegions)))
                if (name != "Unknown")
                    edInspectorAllowedDropRegions.Items.Add(name);
        }

        public SelveRenFormsCollectionItem Item
        {
            get
            {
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
        /// Shows the item's current values. The drop-region lists are usable only while drag and
        /// drop is allowed.
        /// </summary>
        public void DoPropertyChanged()
        {
            edDefaultRegionState.SelectedItem = Item.DefaultRegionState.ToString();
            edSplitter.SelectedItem = Item.Splitter.ToString();
            edAlwaysShowHeader.Checked = Item.AlwaysShowHeader;
            edCloseButton.Checked = Item.CloseButton;
            edIsDragDropAllowed.Checked = Item.IsDragDropAllowed;
            edUseOfficeThemeForBackground.Checked = Item.UseOfficeThemeForBackground;
            edIsNormalStateAllowed.Checked = Item.IsNormalStateAllowed;
            edIsHiddenStateAllowed.Checked = Item.IsHiddenStateAllowed;
            edIsMinimizedStateAllowed.Checked = Item.IsMinimizedStateAllowed;
            for (int i = 0; i < edExplorerAllowedDropRegions.Items.Count; i++)
            {
                SelveRenExplorerAllowedDropRegions region = (SelveRenExplorerAllowedDropRegions)Enum.Parse(typeof(SelveRenExplorerAllowedDropRegions), edExplorerAllowedDropRegions.Items[i].ToString());
                edExplorerAllowedDropRegions.SetItemChecked(i, (Item.ExplorerAllowedDropRegions & region) == region);
            }
            for (int i = 0; i < edInspectorAllowedDropRegions.Items.Count; i++)
            {
                SelveRenInspectorAllowedDropRegions region = (SelveRenInspectorAllowedDropRegions)Enum.Parse(typeof(SelveRenInspectorAllowedDropRegions), edInspectorAllowedDropRegions.Items[i].ToString());
                edInspectorAllowedDropRegions.SetItemChecked(i, (Item.InspectorAllowedDropRegions & region) == region);
            }
            edExplorerAllowedDropRegions.Enabled = Item.IsDragDropAllowed;
            edInspectorAllowedDropRegions.Enabled = Item.IsDragDropAllowed;
            if (!edFolderNames.Focused)
                edFolderNames.Lines = Item.FolderNames.Lines;
        }

        /// <summary>
        /// The folder names are saved only on Leave or here, not while typing.
        /// </summary>
        public void EndEdit()
        {
            FolderNamesEndEdit();
        }

        /// <summary>
        /// Replaces the item's folder names with the non-empty lines of the box.
        /// </summary>
        void FolderNamesEndEdit()
        {
            Item.FolderNames.Clear();
            foreach (string line in edFolderNames.Lines)
                if (line.Trim().Length > 0)
                    Item.FolderNames.Add(line.Trim());
        }

        private void edDefaultRegionState_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!this.Wizard.PropertyChanging && edDefaultRegionState.SelectedIndex >= 0)
                this.Item.ChangeDefaultRegionState(edDefaultRegionState.Text);
        }

        private void edSplitter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!this.Wizard.PropertyChanging && edSplitter.SelectedIndex >= 0)
                this.Item.ChangeSplitter(edSplitter.Text);
        }

        /// <summary>
        /// One handler serves every check box; each writes its own item property. A setter that
        /// refuses or extends the change notifies the wizard, which shows the item again.
        /// </summary>
        private void edCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.Wizard.PropertyChanging)
                return;
            if (sender == edAlwaysShowHeader)
                this.Item.AlwaysShowHeader = edAlwaysShowHeader.Checked;
            else if (sender == edCloseButton)
                this.Item.CloseButton = edCloseButton.Checked;
            else if (sender == edIsDragDropAllowed)
                this.Item.IsDragDropAllowed = edIsDragDropAllowed.Checked;
            else if (sender == edUseOfficeThemeForBackground)
                this.Item.UseOfficeThemeForBackground = edUseOfficeThemeForBackground.Checked;
            else if (sender == edIsNormalStateAllowed)
                this.Item.IsNormalStateAllowed = edIsNormalStateAllowed.Checked;
            else if (sender == edIsHiddenStateAllowed)
                this.Item.IsHiddenStateAllowed = edIsHiddenStateAllowed.Checked;
            else if (sender == edIsMinimizedStateAllowed)
                this.Item.IsMinimizedStateAllowed = edIsMinimizedStateAllowed.Checked;
        }

        /// <summary>
        /// ItemCheck fires before the box changes, so e.NewValue stands in for the toggled entry;
        /// the regions are rebuilt from every checked entry.
        /// </summary>
        private void edExplorerAllowedDropRegions_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!this.Wizard.PropertyChanging)
            {
                SelveRenExplorerAllowedDropRegions regions = SelveRenExplorerAllowedDropRegions.Unknown;
                for (int i = 0; i < edExplorerAllowedDropRegions.Items.Count; i++)
                    if (e.Index == i ? e.NewValue == CheckState.Checked : edExplorerAllowedDropRegions.GetItemChecked(i))
                        regions |= (SelveRenExplorerAllowedDropRegions)Enum.Parse(typeof(SelveRenExplorerAllowedDropRegions), edExplorerAllowedDropRegions.Items[i].ToString());
                this.Item.ExplorerAllowedDropRegions = regions;
            }
        }

        private void edInspectorAllowedDropRegions_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!this.Wizard.PropertyChanging)
            {
                SelveRenInspectorAllowedDropRegions regions = SelveRenInspectorAllowedDropRegions.Unknown;
                for (int i = 0; i < edInspectorAllowedDropRegions.Items.Count; i++)
                    if (e.Index == i ? e.NewValue == CheckState.Checked : edInspectorAllowedDropRegions.GetItemChecked(i))
                        regions |= (SelveRenInspectorAllowedDropRegions)Enum.Parse(typeof(SelveRenInspectorAllowedDropRegions), edInspectorAllowedDropRegions.Items[i].ToString());
                this.Item.InspectorAllowedDropRegions = regions;
            }
        }

        private void edFolderNames_Leave(object sender, System.EventArgs e)
        {
            FolderNamesEndEdit();
        }

        #region Designer generated code
        private System.ComponentModel.Container components = null;

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.laDefaultRegionState = new System.Windows.Forms.Label();
            this.edDefaultRegionState = new System.Windows.Forms.ComboBox();
            this.laSplitter = new System.Windows.Forms.Label();
            this.edSplitter = new System.Windows.Forms.ComboBox();
            this.edAlwaysShowHeader = new System.Windows.Forms.CheckBox();
            this.edCloseButton = new System.Windows.Forms.CheckBox();
            this.edIsDragDropAllowed = new System.Windows.Forms.CheckBox();
            this.edUseOfficeThemeForBackground = new System.Windows.Forms.CheckBox();
            this.laAllowedStates = new System.Windows.Forms.Label();
            this.edIsNormalStateAllowed = new System.Windows.Forms.CheckBox();
            this.edIsHiddenStateAllowed = new System.Windows.Forms.CheckBox();
            this.edIsMinimizedStateAllowed = new System.Windows.Forms.CheckBox();
            this.laExplorerAllowedDropRegions = new System.Windows.Forms.Label();
            this.edExplorerAllowedDropRegions = new System.Windows.Forms.CheckedListBox();
            this.laInspectorAllowedDropRegions = new System.Windows.Forms.Label();
            this.edInspectorAllowedDropRegions = new System.Windows.Forms.CheckedListBox();
            this.laFolderNames = new System.Windows.Forms.Label();
            this.edFolderNames = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // laDefaultRegionState
            // 
            this.laDefaultRegionState.AutoSize = true;
            this.laDefaultRegionState.Location = new System.Drawing.Point(17, 12);
            this.laDefaultRegionState.Name = "laDefaultRegionState";
            this.laDefaultRegionState.Text = "Default region state:";
            // 
            // edDefaultRegionState
            // 
            this.edDefaultRegionState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.edDefaultRegionState.Items.AddRange(new object[] {
            "Normal",
            "Hidden",
            "Minimized"});
            this.edDefaultRegionState.Location = new System.Drawing.Point(20, 28);
            this.edDefaultRegionState.Name = "edDefaultRegionState";
            this.edDefaultRegionState.Size = new System.Drawing.Size(185, 21);
            this.edDefaultRegionState.TabIndex = 0;
            this.edDefaultRegionState.SelectedIndexChanged += new System.EventHandler(this.edDefaultRegionState_SelectedIndexChanged);
            // 
            // laSplitter
            // 
            this.laSplitter.AutoSize = true;
            this.laSplitter.Location = new System.Drawing.Point(17, 58);
            this.laSplitter.Name = "laSplitter";
            this.laSplitter.Text = "Splitter:";
            // 
            // edSplitter
            // 
            this.edSplitter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.edSplitter.Items.AddRange(new object[] {
            "Standard",
            "None"});
            this.edSplitter.Location = new System.Drawing.Point(20, 74);
            this.edSplitter.Name = "edSplitter";
            this.edSplitter.Size = new System.Drawing.Size(185, 21);
            this.edSplitter.TabIndex = 1;
            this.edSplitter.SelectedIndexChanged += new System.EventHandler(this.edSplitter_SelectedIndexChanged);
            // 
            // edAlwaysShowHeader, edCloseButton, edIsDragDropAllowed, edUseOfficeThemeForBackground
            // 
            this.edAlwaysShowHeader.AutoSize = true;
            this.edAlwaysShowHeader.Location = new System.Drawing.Point(20, 108);
            this.edAlwaysShowHeader.Name = "edAlwaysShowHeader";
            this.edAlwaysShowHeader.TabIndex = 2;
            this.edAlwaysShowHeader.Text = "Always show header";
            this.edAlwaysShowHeader.CheckedChanged += new System.EventHandler(this.edCheckBox_CheckedChanged);
            this.edCloseButton.AutoSize = true;
            this.edCloseButton.Location = new System.Drawing.Point(20, 131);
            this.edCloseButton.Name = "edCloseButton";
            this.edCloseButton.TabIndex = 3;
            this.edCloseButton.Text = "Close button on header";
            this.edCloseButton.CheckedChanged += new System.EventHandler(this.edCheckBox_CheckedChanged);
            this.edIsDragDropAllowed.AutoSize = true;
            this.edIsDragDropAllowed.Location = new System.Drawing.Point(20, 154);
            this.edIsDragDropAllowed.Name = "edIsDragDropAllowed";
            this.edIsDragDropAllowed.TabIndex = 4;
            this.edIsDragDropAllowed.Text = "Allow drag-and-drop";
            this.edIsDragDropAllowed.CheckedChanged += new System.EventHandler(this.edCheckBox_CheckedChanged);
            this.edUseOfficeThemeForBackground.AutoSize = true;
            this.edUseOfficeThemeForBackground.Location = new System.Drawing.Point(20, 177);
            this.edUseOfficeThemeForBackground.Name = "edUseOfficeThemeForBackground";
            this.edUseOfficeThemeForBackground.TabIndex = 5;
            this.edUseOfficeThemeForBackground.Text = "Use Office theme for background";
            this.edUseOfficeThemeForBackground.CheckedChanged += new System.EventHandler(this.edCheckBox_CheckedChanged);
            // 
            // laAllowedStates, edIsNormalStateAllowed, edIsHiddenStateAllowed, edIsMinimizedStateAllowed
            // 
            this.laAllowedStates.AutoSize = true;
            this.laAllowedStates.Location = new System.Drawing.Point(17, 210);
            this.laAllowedStates.Name = "laAllowedStates";
            this.laAllowedStates.Text = "Allowed region states:";
            this.edIsNormalStateAllowed.AutoSize = true;
            this.edIsNormalStateAllowed.Location = new System.Drawing.Point(20, 228);
            this.edIsNormalStateAllowed.Name = "edIsNormalStateAllowed";
            this.edIsNormalStateAllowed.TabIndex = 6;
            this.edIsNormalStateAllowed.Text = "Normal";
            this.edIsNormalStateAllowed.CheckedChanged += new System.EventHandler(this.edCheckBox_CheckedChanged);
            this.edIsHiddenStateAllowed.AutoSize = true;
            this.edIsHiddenStateAllowed.Location = new System.Drawing.Point(20, 251);
            this.edIsHiddenStateAllowed.Name = "edIsHiddenStateAllowed";
            this.edIsHiddenStateAllowed.TabIndex = 7;
            this.edIsHiddenStateAllowed.Text = "Hidden";
            this.edIsHiddenStateAllowed.CheckedChanged += new System.EventHandler(this.edCheckBox_CheckedChanged);
            this.edIsMinimizedStateAllowed.AutoSize = true;
            this.edIsMinimizedStateAllowed.Location = new System.Drawing.Point(20, 274);
            this.edIsMinimizedStateAllowed.Name = "edIsMinimizedStateAllowed";
            this.edIsMinimizedStateAllowed.TabIndex = 8;
            this.edIsMinimizedStateAllowed.Text = "Minimized";
            this.edIsMinimizedStateAllowed.CheckedChanged += new System.EventHandler(this.edCheckBox_CheckedChanged);
            // 
            // laExplorerAllowedDropRegions, edExplorerAllowedDropRegions
            // 
            this.laExplorerAllowedDropRegions.AutoSize = true;
            this.laExplorerAllowedDropRegions.Location = new System.Drawing.Point(237, 12);
            this.laExplorerAllowedDropRegions.Name = "laExplorerAllowedDropRegions";
            this.laExplorerAllowedDropRegions.Text = "Explorer drop regions:";
            this.edExplorerAllowedDropRegions.CheckOnClick = true;
            this.edExplorerAllowedDropRegions.Location = new System.Drawing.Point(240, 28);
            this.edExplorerAllowedDropRegions.Name = "edExplorerAllowedDropRegions";
            this.edExplorerAllowedDropRegions.Size = new System.Drawing.Size(200, 154);
            this.edExplorerAllowedDropRegions.TabIndex = 9;
            this.edExplorerAllowedDropRegions.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.edExplorerAllowedDropRegions_ItemCheck);
            // 
            // laInspectorAllowedDropRegions, edInspectorAllowedDropRegions
            // 
            this.laInspectorAllowedDropRegions.AutoSize = true;
            this.laInspectorAllowedDropRegions.Location = new System.Drawing.Point(237, 190);
            this.laInspectorAllowedDropRegions.Name = "laInspectorAllowedDropRegions";
            this.laInspectorAllowedDropRegions.Text = "Inspector drop regions:";
            this.edInspectorAllowedDropRegions.CheckOnClick = true;
            this.edInspectorAllowedDropRegions.Location = new System.Drawing.Point(240, 206);
            this.edInspectorAllowedDropRegions.Name = "edInspectorAllowedDropRegions";
            this.edInspectorAllowedDropRegions.Size = new System.Drawing.Size(200, 94);
            this.edInspectorAllowedDropRegions.TabIndex = 10;
            this.edInspectorAllowedDropRegions.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.edInspectorAllowedDropRegions_ItemCheck);
            // 
            // laFolderNames, edFolderNames
            // 
            this.laFolderNames.AutoSize = true;
            this.laFolderNames.Location = new System.Drawing.Point(457, 12);
            this.laFolderNames.Name = "laFolderNames";
            this.laFolderNames.Text = "Folder names (one per line):";
            this.edFolderNames.Location = new System.Drawing.Point(460, 28);
            this.edFolderNames.Multiline = true;
            this.edFolderNames.Name = "edFolderNames";
            this.edFolderNames.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.edFolderNames.Size = new System.Drawing.Size(195, 272);
            this.edFolderNames.TabIndex = 11;
            this.edFolderNames.Leave += new System.EventHandler(this.edFolderNames_Leave);
            // 
            // PropertiesWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.laDefaultRegionState);
            this.Controls.Add(this.edDefaultRegionState);
            this.Controls.Add(this.laSplitter);
            this.Controls.Add(this.edSplitter);
            this.Controls.Add(this.edAlwaysShowHeader);
            this.Controls.Add(this.edCloseButton);
            this.Controls.Add(this.edIsDragDropAllowed);
            this.Controls.Add(this.edUseOfficeThemeForBackground);
            this.Controls.Add(this.laAllowedStates);
            this.Controls.Add(this.edIsNormalStateAllowed);
            this.Controls.Add(this.edIsHiddenStateAllowed);
            this.Controls.Add(this.edIsMinimizedStateAllowed);
            this.Controls.Add(this.laExplorerAllowedDropRegions);
            this.Controls.Add(this.edExplorerAllowedDropRegions);
            this.Controls.Add(this.laInspectorAllowedDropRegions);
            this.Controls.Add(this.edInspectorAllowedDropRegions);
            this.Controls.Add(this.laFolderNames);
            this.Controls.Add(this.edFolderNames);
            this.Name = "PropertiesWizard";
            this.Size = new System.Drawing.Size(674, 338);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
