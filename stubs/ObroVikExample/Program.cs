// Example host for the ObroVik add-in in ThisAddIn.cs, standing in for Outlook's part: builds a small mailbox in the
// Outlook stand-in, opens an explorer, loads the add-in, then does what a user does in Outlook (switches folders,
// selects a mail, opens a second explorer and an inspector on the mail) and quits, printing what the runtime did.
// Run: xvfb-run -a mono ObroVikExample.exe
using System;
using System.Linq;
using ObroVik.OL;
using Microsoft.Office.Interop.Outlook;

namespace ObroVikExample
{
    public static class Program
    {
        /// <summary>Outlook with Anna's mailbox (Inbox, Inbox\Customers holding one mail, Calendar) and an explorer on the Inbox.</summary>
        public static Application StartOutlook()
        {
            var outlook = new Application();
            var mailbox = outlook.Session.Stores.Add("Mailbox - Anna", OlExchangeStoreType.olPrimaryExchangeMailbox);
            var inbox = (Folder)mailbox.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
            var customers = (Folder)inbox.Folders.Add("Customers");
            ((Folder)mailbox.GetRootFolder()).Folders.Add("Calendar", OlDefaultFolders.olFolderCalendar);
            ((MailItem)customers.Items.Add(OlItemType.olMailItem)).Subject = "Order 4711";
            outlook.Explorers.Add(inbox);
            return outlook;
        }

        [STAThread]
        public static void Main()
        {
            var outlook = StartOutlook();
            var explorer = outlook.ActiveExplorer();
            var inbox = (Folder)explorer.CurrentFolder;
            var customers = inbox.Folders.Cast<Folder>().Single();
            var calendar = ((Folder)inbox.Parent).Folders.Cast<Folder>().Single(f => f.Name == "Calendar");
            var mail = customers.Items.Cast<MailItem>().Single();

            var addIn = new ThisAddIn();
            outlook.Connect(addIn);
            var manager = addIn.FormsManager;
            Console.WriteLine("Initialized: Outlook {0} ({1}), {2} items, sinks advised on Application {3}, Explorers {4}, Inspectors {5}, explorer {6}",
                manager.OutlookVersion, manager.HostVersion, manager.Items.Count, outlook.AdvisedSinks, outlook.Explorers.AdvisedSinks,
                outlook.Inspectors.AdvisedSinks, explorer.AdvisedSinks);
            manager.OBDELIXBeforeFormInstanceCreate += (s, e) => Console.WriteLine("BeforeFormInstanceCreate: {0}", Name(addIn, e.Item));
            manager.OBDELIXFolderSwitch += (s, e) => Console.WriteLine("FolderSwitch: {0}", ((Folder)((Explorer)e.ExplorerObj).CurrentFolder).FolderPath);
            manager.OBDELIXNewInspector += inspectorObj => Console.WriteLine("NewInspector: {0}", ((MailItem)((Inspector)inspectorObj).CurrentItem).Subject);

            explorer.CurrentFolder = customers;
            explorer.AddToSelection(mail);
            explorer.CurrentFolder = calendar;
            var second = outlook.Explorers.Add(customers);
            Console.WriteLine("Explorers followed: {0}", second.AdvisedSinks + explorer.AdvisedSinks);
            foreach (SelveRenFormsCollectionItem item in manager.Items)
                for (int i = 0; i < item.FormInstanceCount; i++)
                {
                    var form = item.FormInstances(i);
                    Console.WriteLine("{0} region form {1}: {2}, explorer {3}, folder {4}", Name(addIn, item), i, form.GetType().Name,
                        form.ExplorerObj == explorer ? "1" : form.ExplorerObj == second ? "2" : "-", form.FolderObj == null ? "-" : ((Folder)form.FolderObj).Name);
                }
            Console.WriteLine("GetForm(explorer 1) of the calendar region: {0}", addIn.CalendarRegionItem.GetForm(explorer) != null);

            var inspector = outlook.Inspectors.Add(mail);
            Console.WriteLine("Inspector followed: {0}", inspector.AdvisedSinks);

            outlook.Quit();
            Console.WriteLine("Quit: add-in finalized: {0}, sinks left on Application {1}, Explorers {2}, Inspectors {3}, explorers {4}, inspector {5}",
                manager.Items == null, outlook.AdvisedSinks, outlook.Explorers.AdvisedSinks, outlook.Inspectors.AdvisedSinks,
                explorer.AdvisedSinks + second.AdvisedSinks, inspector.AdvisedSinks);
        }

        private static string Name(ThisAddIn addIn, SelveRenFormsCollectionItem item)
        {
            return item == addIn.CustomersRegionItem ? "Customers" : item == addIn.CalendarRegionItem ? "Calendar" : "Mail";
        }
    }
}
