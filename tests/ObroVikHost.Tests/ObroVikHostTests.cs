using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using ObroVik.OL;
using ObroVikExample;
using Xunit;

namespace ObroVikHost.Tests
{
    /// <summary>
    /// The example add-in loaded by the Outlook stand-in: each test starts Outlook, loads the add-in, drives Outlook
    /// and quits it. What reaches the Windows API fails here (no windows): those errors are logged and reported
    /// through OnError, and no other error may occur.
    /// </summary>
    public class ObroVikHostTests : IDisposable
    {
        private readonly Application outlook = Program.StartOutlook();
        private readonly ThisAddIn addIn = new ThisAddIn();
        private readonly List<System.Exception> errors = new List<System.Exception>();
        private readonly Explorer explorer;
        private readonly Folder inbox, customers, calendar;

        public ObroVikHostTests()
        {
            explorer = outlook.ActiveExplorer();
            inbox = (Folder)explorer.CurrentFolder;
            customers = inbox.Folders.Cast<Folder>().Single();
            calendar = ((Folder)inbox.Parent).Folders.Cast<Folder>().Single(f => f.Name == "Calendar");
            SelveRenFormsManager.CurrentInstance.OnError += (s, e) => { errors.Add(e.Exception); e.Handled = true; };
            outlook.Connect(addIn);
        }

        public void Dispose()
        {
            if (addIn.FormsManager.Items != null) outlook.Quit();
            Assert.All(errors, e => Assert.IsType<EntryPointNotFoundException>(e.GetBaseException()));
        }

        private SelveRenFormsManager Manager { get { return addIn.FormsManager; } }

        [Fact]
        public void InitializeReadsTheVersionAdvisesTheSinksAndRaisesOnInitialize()
        {
            Assert.Equal(OBDELIXOutlookVersion.v2016, Manager.OutlookVersion);
            Assert.Equal("16.0.0.4266", Manager.HostVersion);
            Assert.Equal(new[] { addIn.CustomersRegionItem, addIn.CalendarRegionItem, addIn.MailRegionItem }, Manager.Items.Cast<SelveRenFormsCollectionItem>());
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { outlook.AdvisedSinks, outlook.Explorers.AdvisedSinks, outlook.Inspectors.AdvisedSinks, explorer.AdvisedSinks });
        }

        [Fact]
        public void FolderSwitchCreatesTheFormsOfTheMatchingItemsInTheExplorer()
        {
            var created = new List<SelveRenFormsCollectionItem>();
            var switched = new List<object>();
            Manager.OBDELIXBeforeFormInstanceCreate += (s, e) => created.Add(e.Item);
            Manager.OBDELIXFolderSwitch += (s, e) => switched.Add(((Explorer)e.ExplorerObj).CurrentFolder);

            explorer.CurrentFolder = customers;
            // Customers by its folder name, Mail by the folder's message class.
            Assert.Equal(new[] { addIn.CustomersRegionItem, addIn.MailRegionItem }, created);
            explorer.AddToSelection(customers.Items.Cast<MailItem>().Single());
            explorer.CurrentFolder = calendar;
            // Calendar by the folder's item type.
            Assert.Equal(new[] { addIn.CustomersRegionItem, addIn.MailRegionItem, addIn.CalendarRegionItem }, created);
            Assert.Equal(new object[] { customers, calendar }, switched);

            var form = addIn.CalendarRegionItem.GetForm(explorer);
            Assert.IsType<RegionForm>(form);
            Assert.Same(form, addIn.CalendarRegionItem.FormInstances(0));
            Assert.Same(explorer, form.ExplorerObj);
            Assert.Same(calendar, form.FolderObj);
        }

        [Fact]
        public void NewExplorerAndNewInspectorAreFollowed()
        {
            var inspectors = new List<object>();
            Manager.OBDELIXNewInspector += inspectorObj => inspectors.Add(inspectorObj);

            var second = outlook.Explorers.Add(customers);
            Assert.Equal(1, second.AdvisedSinks);
            Assert.Contains(Enumerable.Range(0, addIn.CustomersRegionItem.FormInstanceCount), i => addIn.CustomersRegionItem.FormInstances(i).ExplorerObj == second);

            var inspector = outlook.Inspectors.Add(customers.Items.Cast<MailItem>().Single());
            Assert.Equal(new object[] { inspector }, inspectors);
            Assert.Equal(1, inspector.AdvisedSinks);
        }

        [Fact]
        public void AFormClassTheAddInDoesNotHoldIsReportedThroughOnError()
        {
            addIn.CustomersRegionItem.FormClassName = "NoSuchForm";
            explorer.CurrentFolder = customers;

            var error = errors.Single(e => !(e.GetBaseException() is EntryPointNotFoundException));
            Assert.Equal("Cannot create an instance of the <NoSuchForm> type.", error.Message);
            errors.Remove(error);
        }

        [Fact]
        public void QuitShutsDownAndReleasesWhatInitializeTook()
        {
            // The inspector first: opening it disposes the explorer's forms (all windows have handle 0 here).
            var inspector = outlook.Inspectors.Add(customers.Items.Cast<MailItem>().Single());
            explorer.CurrentFolder = customers;
            var form = addIn.CustomersRegionItem.FormInstances(0);
            Assert.False(form.IsDisposed);

            outlook.Quit();

            Assert.Null(Manager.Items);
            Assert.True(form.IsDisposed);
            Assert.NotSame(Manager, SelveRenFormsManager.CurrentInstance);
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { outlook.AdvisedSinks, outlook.Explorers.AdvisedSinks, outlook.Inspectors.AdvisedSinks, explorer.AdvisedSinks, inspector.AdvisedSinks });
        }
    }
}
