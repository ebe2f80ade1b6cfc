/*
 * Shows a wizard page where the developer picks an explorer layout, the item types and a default
 * message class, and writes each choice into the wizard's current Item. On load the layout combo
 * is refilled from explorerLayoutUI. Each selection change maps the shown name to its
 * explorerLayout code, loads the matching preview picture, updates the supported-versions labels
 * and calls Item.ChangeExplorerLayout. Checked item types are rebuilt into Item on every check,
 * and the message class is copied on Leave or EndEdit.
 */
using EnvDTE;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik
{
    internal partial class ExplorerRegionWizard : UserControl
    {
        /// <summary>
        /// Display names for the layout combo, parallel index for index to explorerLayout (18
        /// entries each), so entry i here stands for explorerLayout[i]; add or reorder layouts in
        /// both arrays together.
        /// </summary>
        internal string[] explorerLayoutUI = { "Unknown", "FolderView.Left", "FolderView.Top", "FolderView.Right", "FolderView.Bottom", "FolderView", "ReadingPane.Left", "ReadingPane.Top", "ReadingPane.Right", "ReadingPane.Bottom", "ReadingPane", "TaskPaneDock.Left", "TaskPaneDock.Top", "TaskPaneDock.Right", "TaskPaneDock.Bottom", "NavigationPane.Bottom", "TodoBar.Bottom", "WebViewPane" };
        internal string[] explorerLayout = { "Unknown", "LeftSubpane", "TopSubpane", "RightSubpane", "BottomSubpane", "FolderView", "LeftReadingPane", "TopReadingPane", "RightReadingPane", "BottomReadingPane", "ReadingPane", "DockLeft", "DockTop", "DockRight", "DockBottom", "BottomNavigationPane", "BottomTodoBar", "WebViewPane" };

        private RegionWizard wizard = null;
        private RegionWizardForm wizardForm = null;

        private string supportedVersionsCaption = "Supported versions of the selected layout:";
        /// <summary>
        /// Index selected before the current change; the SelectedIndexChanged handler compares
        /// against it to tell which way the selection moved.
        /// </summary>
        private int priorIndex = 0;
        /// <summary>
        /// True only while the layout drop-down list is open.
        /// </summary>
        bool isDropDown = false;

        public ExplorerRegionWizard(RegionWizardForm WizardForm, RegionWizard Wizard)
        {
            wizard = Wizard;
            wizardForm = WizardForm;
            InitializeComponent();
        }

        public void DoPropertyChanged()
        {
        }
        /// <summary>
        /// Commits the message class text to Item; the text box otherwise writes back only on
        /// Leave, so text typed without leaving the box is saved only through this call.
        /// </summary>
        public void EndEdit()
        {
            ExplorerMessageClassEndEdit();
        }

        private void ExplorerMessageClassEndEdit()
        {
            this.Item.ExplorerMessageClass = edExplorerMessageClass.Text;
        }

        public SelveRenFormsCollectionItem Item
        {
            get
            {
                if (this.Wizard != null)
                    return this.Wizard.Item;
                else
                    return null;
            }
        }
        public RegionWizard Wizard
        {
            get
            {
                return wizard;
            }
        }
        public RegionWizardForm WizardForm
        {
            get
            {
                return wizardForm;
            }
        }

        private void ExplorerRegionWizard_Load(object sender, EventArgs e)
        {
            // Replaces the designer's item list, separators included, with explorerLayoutUI, so
            // combo indices line up one to one with both layout arrays.
            edExplorerLayout.Items.Clear();
            for (int count = 0; count < explorerLayoutUI.Length; count++)
            {
                edExplorerLayout.Items.Add(this.explorerLayoutUI[count]);
            }
            // Selecting index 0 raises SelectedIndexChanged, which pushes "Unknown" into Item and
            // clears the version labels.
            edExplorerLayout.SelectedIndex = 0;
            SizeChange();
        }

        private string CurrentExplorerLayout
        {
            get
            {
                // Stays at index 0 ("Unknown") when no entry matches. Example: text
                // "ReadingPane.Right" matches index 8 and gives "RightReadingPane".
                int indexx = 0;
                for (int count = 0; count < explorerLayoutUI.Length; count++)
                {
                    if(Globals.CompareOBDELIXStrings(explorerLayoutUI[count], edExplorerLayout.Text))
                    {
                        indexx = count;
                        break;
                    }
                }
                return explorerLayout[indexx];
            }
        }

        private void edExplorerLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A "---" entry is skipped in the direction of travel: moving down from 6 to a
                // separator at 7 selects 8, or steps back one at the last index; moving up steps
                // one further up, or down at index 0. Setting SelectedIndex here re-enters this
                // handler before priorIndex is updated.
                if (edExplorerLayout.Text == "---")
                {
                    if (edExplorerLayout.SelectedIndex > this.priorIndex)
                    {
                        if ((edExplorerLayout.SelectedIndex + 1) < edExplorerLayout.Items.Count)
                            edExplorerLayout.SelectedIndex = edExplorerLayout.SelectedIndex + 1;
                        else
                            edExplorerLayout.SelectedIndex = edExplorerLayout.SelectedIndex - 1;
                    }
                    if (edExplorerLayout.SelectedIndex < this.priorIndex)
                    {
                        if ((edExplorerLayout.SelectedIndex - 1) >= 0)
                            edExplorerLayout.SelectedIndex = edExplorerLayout.SelectedIndex - 1;
                        else
                            edExplorerLayout.SelectedIndex = edExplorerLayout.SelectedIndex + 1;
                    }
                }

                // The preview name is "Explorer" plus the layout code, e.g.
                // "ExplorerRightReadingPane". Any failure is swallowed and leaves the previous
                // picture shown.
                picWizard.Image = (Image)this.wizardForm.GetImage(string.Concat("Explorer", this.CurrentExplorerLayout));
            }
            catch { }

            ShowSupportedVersions();

            this.Item.ChangeExplorerLayout(this.CurrentExplorerLayout);
            this.priorIndex = edExplorerLayout.SelectedIndex;
        }

        private void ShowSupportedVersions()
        {
            switch (this.CurrentExplorerLayout)
            {
                case "Unknown":
                    laSupportedVersions.Text = string.Empty;
                    laSupportedVersions2.Text = string.Empty;
                    break;
                case "BottomTodoBar":
                    laSupportedVersions.Text = this.supportedVersionsCaption;
                    laSupportedVersions2.Text = "Outlook 2007 and 2010";
                    break;
                case "DockLeft":
                case "DockTop":
                case "DockRight":
                case "DockBottom":
                    laSupportedVersions.Text = this.supportedVersionsCaption;
                    laSupportedVersions2.Text = "Outlook 2007 - 2016";
                    break;
                default:
                    laSupportedVersions.Text = string.Empty;
                    laSupportedVersions2.Text = string.Empty;
                    break;
            }
            // Placement is redone after the text changes because the caption label auto-sizes and
            // the second label is placed just past its width.
            SetImagePosition();
        }

        private void edExplorerLayout_SelectedValueChanged(object sender, EventArgs e)
        {
        }

        private void ExplorerRegionWizard_SizeChanged(object sender, EventArgs e)
        {
            SizeChange();
        }

        internal void SizeChange()
        {
            SetSplitPosition();
            SetImagePosition();
        }

        private void SetSplitPosition()
        {
            // Draws a 1-pixel vertical divider centred in panSplit, with 10 pixels clear at the
            // top and bottom.
            laSplit.Width = 1;
            laSplit.Height = panSplit.Height - 20;
            laSplit.Left = panSplit.Width / 2;
            laSplit.Top = 10;
        }

        private void SetImagePosition()
        {
            picWizard.Top = 25;
            picWizard.Left = 20;

            laSupportedVersions.Left = picWizard.Left - 3;
            // Centres the labels in the gap below the picture. With Top 25, picture height 280 and
            // label height 13, this gives 25 + 280 + 12 - 6 = 311. Both labels use the first
            // label's height, so they sit on the same row.
            laSupportedVersions.Top = picWizard.Top + picWizard.Height + (picWizard.Top / 2) - (laSupportedVersions.Height / 2);
            laSupportedVersions2.Left = laSupportedVersions.Left + laSupportedVersions.Width;
            laSupportedVersions2.Top = picWizard.Top + picWizard.Height + (picWizard.Top / 2) - (laSupportedVersions.Height / 2);
        }

        private void edDefaultRegionState_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void edAlwaysShowHeader_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void edCloseButton_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void edIsDragDropAllowed_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void edExplorerItemTypes_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Item is left untouched while Wizard.PropertyChanging is true.
            if (!this.Wizard.PropertyChanging)
            {
                // The types are rebuilt from scratch: they are reset to UnknownItem, and then each
                // checked entry's text is added.
                this.Item.ExplorerItemTypes = SelveRenExplorerItemTypes.UnknownItem;
                for (int count = 0; count < edExplorerItemTypes.Items.Count; count++)
                {
                    object item = edExplorerItemTypes.Items[count];
                    bool isChecked = edExplorerItemTypes.GetItemChecked(count);
                    // ItemCheck fires before the check state changes, so the clicked entry's new
                    // state comes from e rather than from GetItemChecked.
                    if (e.Index == count)
                        isChecked = e.NewValue == CheckState.Checked;
                    if (isChecked)
                    {
                        string itemType = edExplorerItemTypes.GetItemText(item);
                        this.Item.AddExplorerItemType(itemType);
                    }
                }
            }
        }

        private void edExplorerMessageClass_Leave(object sender, EventArgs e)
        {
            ExplorerMessageClassEndEdit();
        }

        private void edExplorerLayout_DropDown(object sender, EventArgs e)
        {
            isDropDown = true;
        }

        private void edExplorerLayout_DropDownClosed(object sender, EventArgs e)
        {
            isDropDown = false;
        }

        private void edExplorerLayout_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // While the list is open, committing a "---" entry sends the selection back to index
            // 0.
            if (this.isDropDown)
            {
                if (edExplorerLayout.Text == "---")
                    edExplorerLayout.SelectedIndex = 0;
            }
        }
    }
}
