using System;
using Microsoft.Win32;
using ObroVik.Extensions;
using ObroVik.OL;
using Xunit;
using Log = ObroVik.OL.Log;

namespace ObroVik.Tests
{
    /// <summary>What the ObroVik runtime (006) does without Outlook and without Windows.</summary>
    public class RuntimeTests
    {
        [Fact]
        public void CurrentInstanceIsOneManagerOwningItsItemsUntilFinalized()
        {
            SelveRenFormsManager manager = SelveRenFormsManager.CurrentInstance;
            Assert.Same(manager, SelveRenFormsManager.CurrentInstance);
            Assert.Same(manager, SelveRenFormsManager.Singleton);

            SelveRenFormsCollectionItem item = new SelveRenFormsCollectionItem();
            manager.Items.Add(item);
            Assert.Same(manager, item.FormsManager);
            Assert.Equal(0, item.FormInstanceCount);
            Assert.Equal(OBDELIXOutlookVersion.vUnknown, manager.OutlookVersion);

            manager.Finalize(null);
            Assert.Null(SelveRenFormsManager.Singleton);
            SelveRenFormsManager next = SelveRenFormsManager.CurrentInstance;
            Assert.NotSame(manager, next);
            next.Finalize(null);
        }

        [Fact]
        public void ReportedErrorsReachOnErrorWhichCanHandleThem()
        {
            SelveRenFormsManager manager = SelveRenFormsManager.CurrentInstance;
            try
            {
                Exception seen = null;
                manager.OnError += (sender, args) => { seen = args.Exception; args.Handled = true; };
                Exception error = new Exception("lost folder");
                ExceptionManager.ProcessError(error, manager, "test");
                Assert.Same(error, seen);
            }
            finally
            {
                manager.Finalize(null);
            }
        }

        [Fact]
        public void ItemLayoutsConvertToWindowLayoutsAndDropRegions()
        {
            SelveRenFormsManager manager = SelveRenFormsManager.CurrentInstance;
            try
            {
                SelveRenFormsCollectionItem item = new SelveRenFormsCollectionItem();
                manager.Items.Add(item);
                item.IsDragDropAllowed = true;
                item.ExplorerLayout = SelveRenExplorerLayout.RightReadingPane;
                item.InspectorLayout = SelveRenInspectorLayout.LeftSubpane;

                // A drag-and-drop item may always be dropped back into its own layout.
                Assert.Equal(SelveRenExplorerAllowedDropRegions.RightReadingPane, item.ExplorerAllowedDropRegions);
                Assert.Equal(SelveRenInspectorAllowedDropRegions.LeftSubpane, item.InspectorAllowedDropRegions);
                Assert.Equal(OBDELIXWindowLayout.Right, manager.GetExplorerObdelixLayout(item, ObdelixItemType.OlReadingPane));
                Assert.Equal(OBDELIXWindowLayout.Left, item.GetInspectorObdelixLayout());
                Assert.True(manager.CompareExplorerAllowedDropRegionsAndWindowLayout(item, ObdelixItemType.OlReadingPane, OBDELIXWindowLayout.Right));
                Assert.False(manager.CompareExplorerAllowedDropRegionsAndWindowLayout(item, ObdelixItemType.OlReadingPane, OBDELIXWindowLayout.Left));
                Assert.True(manager.CompareInspectorAllowedDropRegionsAndWindowLayout(item, OBDELIXWindowLayout.Left));

                // Without drag-and-drop the allowed regions stay as they are set.
                SelveRenFormsCollectionItem fixedItem = new SelveRenFormsCollectionItem();
                manager.Items.Add(fixedItem);
                fixedItem.ExplorerLayout = SelveRenExplorerLayout.DockTop;
                Assert.Equal(SelveRenExplorerAllowedDropRegions.Unknown, fixedItem.ExplorerAllowedDropRegions);
                Assert.True(fixedItem.IsDockLayout);
                Assert.Equal(OBDELIXWindowLayout.DockTop, manager.GetExplorerObdelixLayout(fixedItem, ObdelixItemType.OfficeTaskPane));
                Assert.Equal(SelveRenExplorerAllowedDropRegions.Unknown, SelveRenFormsManager.ConvertLayoutToAllowedDropRegion(SelveRenExplorerLayout.WebViewPane));
            }
            finally
            {
                manager.Finalize(null);
            }
        }

        [Fact]
        public void OutlookItemsMapToItemTypes()
        {
            SelveRenFormsManager manager = SelveRenFormsManager.CurrentInstance;
            try
            {
                // Outlook's item classes (OlObjectClass) and folder item types (OlItemType).
                Assert.Equal(SelveRenInspectorItemTypes.olMail, Globals.ConvertItemClassToOlInspectorItemTypes(43));
                Assert.Equal(SelveRenInspectorItemTypes.olUnknown, Globals.ConvertItemClassToOlInspectorItemTypes(2));
                Assert.True(Globals.CheckOlInspectorItemTypes(SelveRenInspectorItemTypes.olAnyItem, 176));
                Assert.True(Globals.CheckOlExplorerItemTypes(SelveRenExplorerItemTypes.olMailItem | SelveRenExplorerItemTypes.olContactItem, 2));
                Assert.False(Globals.CheckOlExplorerItemTypes(SelveRenExplorerItemTypes.olMailItem, 3));

                Assert.Equal(ObdelixItemType.OlWordMailInspector, manager.GetInspectorObdelixItemType(SelveRenInspectorItemTypes.olMail, SelveRenMailPostInspectorType.WordEditor));
                Assert.Equal(ObdelixItemType.OlMailInspector, manager.GetInspectorObdelixItemType(SelveRenInspectorItemTypes.olPost, SelveRenMailPostInspectorType.Standard));
                Assert.Equal(ObdelixItemType.OlMeetingInspector, manager.GetInspectorObdelixItemType(SelveRenInspectorItemTypes.olMeetingCancellation, SelveRenMailPostInspectorType.Unknown));
                Assert.Equal(ObdelixItemType.OlContact, manager.GetExplorerAllowedDropObdelixItemType(SelveRenExplorerAllowedDropRegions.TopSubpane, SelveRenExplorerItemTypes.olContactItem));
                Assert.Equal(ObdelixItemType.OlMail, manager.GetExplorerAllowedDropObdelixItemType(SelveRenExplorerAllowedDropRegions.FolderView, SelveRenExplorerItemTypes.olPostItem));
                Assert.Equal(ObdelixItemType.OfficeTaskPane, manager.GetExplorerAllowedDropObdelixItemType(SelveRenExplorerAllowedDropRegions.DockLeft, SelveRenExplorerItemTypes.olUnknownItem));
            }
            finally
            {
                manager.Finalize(null);
            }
        }

        [Fact]
        public void LogKeepsTheMessagesAdded()
        {
            Log.ClearMessages();
            Log.AddMessage("first message");
            Log.AddWarning("a warning");
            string messages = Log.GetMessages();
            Assert.Contains("first message", messages);
            Assert.Contains("a warning", messages);
            // A file name without a directory is saved in the current directory.
            string file = "ObroVik.Tests." + Guid.NewGuid().ToString("N") + ".log";
            try
            {
                Log.Save(file);
                Assert.Contains("first message", System.IO.File.ReadAllText(file));
            }
            finally
            {
                System.IO.File.Delete(file);
            }
            Log.ClearMessages();
            Assert.DoesNotContain("first message", Log.GetMessages());
        }

        [Fact]
        public void ThemeIndexFollowsTheOfficeThemeSetting()
        {
            object old = Registry.GetValue(CommonKey, "UI Theme", null);
            try
            {
                Registry.SetValue(CommonKey, "UI Theme", 3);
                Assert.Equal(ThemeColorIndex.Office2016_DarkGray, ObdelixTheme.GetThemeIndex(16));
                Registry.SetValue(CommonKey, "UI Theme", 0);
                Assert.Equal(ThemeColorIndex.Office2016_Colorful, ObdelixTheme.GetThemeIndex(16));
            }
            finally
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Office\16.0\Common"))
                    if (old == null) key.DeleteValue("UI Theme", false); else key.SetValue("UI Theme", old);
            }
            // Hosts without Office themes get the default.
            Assert.Equal(ThemeColorIndex.Office2007_Blue, ObdelixTheme.GetThemeIndex(11));
        }

        [Fact]
        public void MailOptionsKeepTheEditorAndTolerateAMissingKey()
        {
            var options = new OutlookMailOptions("99.0");
            Assert.False(options.UseWordToReadRichTextEmailMessages);
            options.UseWordToReadRichTextEmailMessages = true;
            const string mailKey = @"Software\Microsoft\Office\99.0\Outlook\Options\Mail";
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(mailKey))
                    key.SetValue("EditorPreference", 0x00020000);
                options.ComposeInTheMessageFormat = OutlookMailOptions.MessageFormat.PlainText;
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(mailKey))
                    Assert.Equal(0x00010000, Convert.ToInt32(key.GetValue("EditorPreference")));
                Assert.False(options.UseWordToEditEmailMessages);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Office\99.0", false);
            }
        }

        private const string CommonKey = @"HKEY_CURRENT_USER\Software\Microsoft\Office\16.0\Common";
    }
}
