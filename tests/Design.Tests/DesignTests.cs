using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DesignExample;
using ObroVik.OL;
using Xunit;

namespace Design.Tests
{
    /// <summary>
    /// The design-time support (001) on a design surface, with Visual Studio's part played as DesignExample plays it:
    /// an add-in project open in the Visual Studio stand-in, the property grid, and a user who closes each dialog.
    /// </summary>
    public class DesignTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "DesignTests-" + Guid.NewGuid().ToString("N"));
        private readonly Studio studio;

        public DesignTests()
        {
            Studio.DeclineUpdateChecks();
            studio = new Studio(folder, "RegionsAddIn");
        }

        public void Dispose()
        {
            studio.Dispose();
            Directory.Delete(folder, true);
        }

        private static IDesignerHost Host(DesignSurface surface) { return (IDesignerHost)surface.GetService(typeof(IDesignerHost)); }

        private static DesignerVerb Verb(IDesigner designer, string text) { return designer.Verbs.Cast<DesignerVerb>().Single(v => v.Text == text); }

        private static GridProperty Edit(string property) { return new GridProperty(null, new SelveRenFormsCollectionItem(), property); }

        private static int AllFlags(Type enumType)
        {
            int all = 0;
            foreach (int v in Enum.GetValues(enumType))
                if (v != 0 && (v & (v - 1)) == 0)
                    all |= v;
            return all;
        }

        [Fact]
        public void ManagerGoesOnceOnAnAddinModuleOnlyAndResetRegionsClearsTheRegionState()
        {
            using (DesignSurface surface = Studio.Design(typeof(OBDELIXAddinModule)))
            {
                IDesignerHost host = Host(surface);
                IComponent manager = host.CreateComponent(typeof(SelveRenFormsManager));
                Assert.IsType<ObroVik.OL.Design.SelveRenFormsManagerDesigner>(host.GetDesigner(manager));
                Assert.Contains("second", Assert.ThrowsAny<Exception>(() => host.CreateComponent(typeof(SelveRenFormsManager))).Message);
                Studio.WriteRegionState("RegionsAddIn");
                Assert.Equal(new[] { "ObroVik Regions for MS Outlook and VSTO" }, User.Answer(Verb(host.GetDesigner(manager), "Reset Regions").Invoke));
                Assert.Equal("values [], keys [WebView], Outlook add-in values []", Studio.RegionState("RegionsAddIn"), ignoreCase: true);
            }
            using (DesignSurface surface = Studio.Design(typeof(UserControl)))
                Assert.Contains("inappropriate type", Assert.ThrowsAny<Exception>(() => Host(surface).CreateComponent(typeof(SelveRenFormsManager))).Message);
        }

        [Fact]
        public void NewItemGetsTheOfficeThemeAndItsFormClassNameOffersTheProjectsRegionForms()
        {
            using (DesignSurface surface = Studio.Design(typeof(OBDELIXAddinModule)))
            {
                IDesignerHost host = Host(surface);
                SelveRenFormsCollectionItem item = (SelveRenFormsCollectionItem)host.CreateComponent(typeof(SelveRenFormsCollectionItem));
                Assert.False(item.UseOfficeThemeForBackground);
                // What the toolbox does when the item is dropped on the designer.
                ((IComponentInitializer)host.GetDesigner(item)).InitializeNewComponent(null);
                Assert.True(item.UseOfficeThemeForBackground);
                string[] offered = null;
                GridProperty grid = new GridProperty(surface, item, "FormClassName");
                grid.OnDropDown = control =>
                {
                    offered = ((ListBox)control).Items.Cast<string>().ToArray();
                    ((ListBox)control).SelectedIndex = 1;
                };
                Assert.Empty(User.Answer(() => grid.Edit()));
                Assert.Equal(new[] { "RegionsAddIn.Region2", "RegionsAddIn.Regions.Region1" }, offered);
                Assert.Equal("RegionsAddIn.Regions.Region1", item.FormClassName);
            }
        }

        [Fact]
        public void FormClassNameOffersVisualBasicRegionFormsWhetherTheirBaseIsWrittenInFullOrImported()
        {
            studio.Dispose();   // so the designers find the Visual Basic project's Visual Studio
            using (new Studio(Path.Combine(folder, "VB"), "RegionsAddIn", vb: true))
            using (DesignSurface surface = Studio.Design(typeof(OBDELIXAddinModule)))
            {
                string[] offered = null;
                GridProperty grid = new GridProperty(surface, Host(surface).CreateComponent(typeof(SelveRenFormsCollectionItem)), "FormClassName");
                grid.OnDropDown = control => offered = ((ListBox)control).Items.Cast<string>().ToArray();
                Assert.Empty(User.Answer(() => grid.Edit()));
                Assert.Equal(new[] { "Region1", "Region2" }, offered);
            }
        }

        [Theory]
        [InlineData("ExplorerItemTypes")]
        [InlineData("InspectorItemTypes")]
        [InlineData("InspectorMode")]
        [InlineData("ExplorerAllowedDropRegions")]
        [InlineData("InspectorAllowedDropRegions")]
        public void FlagConvertorsNamedByTheRuntimeRoundTripEveryFlagAndUnknown(string property)
        {
            GridProperty grid = Edit(property);
            TypeConverter converter = grid.PropertyDescriptor.Converter;
            Assert.Equal("ObroVik.OL.Design", converter.GetType().Namespace);
            Type type = grid.PropertyDescriptor.PropertyType;
            foreach (int flags in new[] { AllFlags(type), 0 })
            {
                grid.PropertyDescriptor.SetValue(grid.Instance, Enum.ToObject(type, flags));
                string text = (string)converter.ConvertTo(grid, CultureInfo.InvariantCulture, grid.PropertyDescriptor.GetValue(grid.Instance), typeof(string));
                Assert.Equal(flags == 0, text == "Unknown");
                Assert.Equal(text, converter.ConvertToString(Enum.ToObject(type, flags)));
                Assert.Equal(flags, Convert.ToInt32(converter.ConvertFrom(grid, CultureInfo.InvariantCulture, text.ToLowerInvariant())));
            }
        }

        [Theory]
        [InlineData("ExplorerItemTypes")]
        [InlineData("InspectorItemTypes")]
        [InlineData("InspectorMode")]
        [InlineData("ExplorerAllowedDropRegions")]
        [InlineData("InspectorAllowedDropRegions")]
        public void FlagEditorsCheckEachFlagsItemAndClearOnlyItsBitWhenUnchecked(string property)
        {
            GridProperty grid = Edit(property);
            UITypeEditor editor = (UITypeEditor)grid.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
            Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(grid));
            Type type = grid.PropertyDescriptor.PropertyType;
            int all = AllFlags(type), count = 0;
            for (int i = 0; i == 0 || i < count; i++)
            {
                int checkedCount = 0;
                object label = null;
                // Asserts stay outside the drop-down: the editor shows a MessageBox for any exception in it.
                grid.OnDropDown = control =>
                {
                    CheckedListBox list = (CheckedListBox)control;
                    count = list.Items.Count;
                    checkedCount = list.CheckedItems.Count;
                    label = list.Items[i];
                    list.SetItemChecked(i, false);
                };
                object edited = editor.EditValue(grid, grid, Enum.ToObject(type, all));
                Assert.Equal(count, checkedCount);
                int cleared = Convert.ToInt32(grid.PropertyDescriptor.Converter.ConvertFrom(grid, CultureInfo.InvariantCulture, label));
                Assert.NotEqual(0, cleared);
                Assert.Equal(all & ~cleared, Convert.ToInt32(edited));
            }
        }

        [Fact]
        public void CollectionsShowTheirKindAndTheItemsEditorOpens()
        {
            using (DesignSurface surface = Studio.Design(typeof(OBDELIXAddinModule)))
            {
                SelveRenFormsManager manager = (SelveRenFormsManager)Host(surface).CreateComponent(typeof(SelveRenFormsManager));
                SelveRenFormsCollectionItem item = (SelveRenFormsCollectionItem)Host(surface).CreateComponent(typeof(SelveRenFormsCollectionItem));
                manager.Items.Add(item);
                Assert.Equal("(Folders)", new GridProperty(surface, item, "FolderNames").Text);
                Assert.Equal("(Classes)", new GridProperty(surface, item, "InspectorMessageClasses").Text);
                Assert.Equal("(Classes)", new GridProperty(surface, item, "ExplorerMessageClasses").Text);
                Assert.Equal(new[] { "SelveRenFormsCollection Editor" }, User.Answer(() => new GridProperty(surface, manager, "Items").Edit()));
            }
        }

        [Fact]
        public void SerializingTheSurfaceEndsTheManagersCodeWithSetOwnerThis()
        {
            using (DesignSurface surface = Studio.Design(typeof(OBDELIXAddinModule)))
            {
                SelveRenFormsManager manager = (SelveRenFormsManager)Host(surface).CreateComponent(typeof(SelveRenFormsManager));
                manager.Items.Add((SelveRenFormsCollectionItem)Host(surface).CreateComponent(typeof(SelveRenFormsCollectionItem)));
                string[] lines = Studio.GenerateCode(surface).Split('\n').Select(l => l.Trim()).ToArray();
                int setOwner = Array.IndexOf(lines, "this.selveRenFormsManager1.SetOwner(this);");
                Assert.Equal("this.selveRenFormsManager1.Items.Add(this.selveRenFormsCollectionItem1);", lines[setOwner - 1]);
                Assert.DoesNotContain(lines.Skip(setOwner + 1), l => l.StartsWith("this.selveRenFormsManager1."));
            }
        }

        [Fact]
        public void RefusedSecondManagerIsTakenOffTheSurfaceSoTheCodeHoldsOneManager()
        {
            using (DesignSurface surface = Studio.Design(typeof(OBDELIXAddinModule)))
            {
                Studio.CreateComponent(Host(surface), typeof(SelveRenFormsManager));
                Assert.ThrowsAny<Exception>(() => Studio.CreateComponent(Host(surface), typeof(SelveRenFormsManager)));
                string[] lines = Studio.GenerateCode(surface).Split('\n');
                Assert.Single(lines, l => l.Contains("new ObroVik.OL.SelveRenFormsManager()"));
                Assert.Single(lines, l => l.Contains(".SetOwner(this);"));
            }
        }

        [Fact]
        public void FormDesignerVerbsOpenHelpResetRegionsAndShowAbout()
        {
            Studio.InstallHelpViewer();
            using (DesignSurface surface = Studio.Design(typeof(SelveRenForm)))
            {
                IDesigner designer = Host(surface).GetDesigner(Host(surface).RootComponent);
                Assert.Empty(User.Answer(Verb(designer, "Getting Started").Invoke));
                Assert.StartsWith("/catalogName VisualStudio14 /helpQuery ms-xhelp:///", Assert.Single(Studio.HelpShown()));
                Studio.WriteRegionState("RegionsAddIn");
                Assert.Equal(new[] { "ObroVik Regions for MS Outlook and VSTO" }, User.Answer(Verb(designer, "Reset Regions").Invoke));
                Assert.Equal("values [], keys [WebView], Outlook add-in values []", Studio.RegionState("RegionsAddIn"), ignoreCase: true);
                Assert.Equal(new[] { "About" }, User.Answer(Verb(designer, "About...").Invoke));
            }
        }
    }
}
