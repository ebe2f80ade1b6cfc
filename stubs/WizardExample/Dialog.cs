using System;
using System.Linq;
using System.Windows.Forms;

namespace WizardExample
{
    /// <summary>
    /// Answers the next region wizard dialog (RegionWizardForm) the way a user does: once the modal dialog is idle it
    /// picks the explorer page's layout, item types and message class, clicks Next, does the same on the inspector
    /// page (with the inspector modes), clicks Next, sets the properties page and clicks Finish; or clicks Cancel.
    /// Texts typed into a box are committed by moving the focus on, as a click elsewhere does.
    /// </summary>
    public sealed class Dialog
    {
        public bool Cancel;
        public string ExplorerLayout = "Unknown";
        public string[] ExplorerItemTypes = { };
        public string ExplorerMessageClass = "";
        public string InspectorLayout = "Unknown";
        public string[] InspectorItemTypes = { };
        public string[] InspectorModes = { "Read", "Compose" };
        public string InspectorMessageClass = "";
        public string DefaultRegionState = "Normal";
        public string Splitter = "Standard";
        public bool DragDrop, CloseButton, Theme = true;
        public string[] ExplorerDropRegions = { };
        public string[] FolderNames = { };
        public bool HiddenStateAllowed = true;

        /// <summary>A reading-pane region for mail and post items, shown in read mode, with a few properties set.</summary>
        public static Dialog Sample()
        {
            return new Dialog
            {
                ExplorerLayout = "ReadingPane.Bottom",
                ExplorerItemTypes = new[] { "MailItem", "PostItem" },
                ExplorerMessageClass = "IPM.Note",
                InspectorLayout = "Inspector.Right",
                InspectorItemTypes = new[] { "Mail" },
                InspectorModes = new[] { "Read" },
                DefaultRegionState = "Minimized",
                DragDrop = true,
                ExplorerDropRegions = new[] { "TopSubpane" },
                FolderNames = new[] { "Inbox", "Inbox\\Orders" },
                HiddenStateAllowed = false,
            };
        }

        /// <summary>Answers the next RegionWizardForm shown on this thread.</summary>
        public void AnswerNext()
        {
            Application.Idle += OnIdle;
        }

        private void OnIdle(object sender, EventArgs e)
        {
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "RegionWizardForm" && f.Visible);
            if (form == null)
                return;
            Application.Idle -= OnIdle;
            Answer(form);
        }

        private void Answer(Form form)
        {
            if (Cancel)
            {
                Find<Button>(form, "btnCancel").PerformClick();
                return;
            }
            Choose(Find<ComboBox>(form, "edExplorerLayout"), ExplorerLayout);
            Check(Find<CheckedListBox>(form, "edExplorerItemTypes"), ExplorerItemTypes);
            Type(form, Find<TextBox>(form, "edExplorerMessageClass"), ExplorerMessageClass);
            Find<Button>(form, "btnNext").PerformClick();

            Choose(Find<ComboBox>(form, "edInspectorLayout"), InspectorLayout);
            Check(Find<CheckedListBox>(form, "edInspectorItemTypes"), InspectorItemTypes);
            Check(Find<CheckedListBox>(form, "edInspectorMode"), InspectorModes);
            Type(form, Find<TextBox>(form, "edInspectorMessageClass"), InspectorMessageClass);
            Find<Button>(form, "btnNext").PerformClick();

            Choose(Find<ComboBox>(form, "edDefaultRegionState"), DefaultRegionState);
            Choose(Find<ComboBox>(form, "edSplitter"), Splitter);
            Find<CheckBox>(form, "edIsDragDropAllowed").Checked = DragDrop;
            Find<CheckBox>(form, "edCloseButton").Checked = CloseButton;
            Find<CheckBox>(form, "edUseOfficeThemeForBackground").Checked = Theme;
            Find<CheckBox>(form, "edIsHiddenStateAllowed").Checked = HiddenStateAllowed;
            Check(Find<CheckedListBox>(form, "edExplorerAllowedDropRegions"), ExplorerDropRegions);
            Type(form, Find<TextBox>(form, "edFolderNames"), string.Join(Environment.NewLine, FolderNames));
            Find<Button>(form, "btnFinish").PerformClick();
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void Choose(ComboBox box, string text)
        {
            box.SelectedIndex = box.Items.IndexOf(text);
        }

        private static void Check(CheckedListBox list, string[] names)
        {
            for (int i = 0; i < list.Items.Count; i++)
                list.SetItemChecked(i, names.Contains(list.Items[i].ToString()));
        }

        private static void Type(Form form, TextBox box, string text)
        {
            form.ActiveControl = box;
            box.Text = text;
            form.ActiveControl = Find<Button>(form, "btnNext").Enabled ? Find<Button>(form, "btnNext") : Find<Button>(form, "btnFinish");
        }
    }
}
