using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using telsaTia.Outlook.FlexFileAddIn;
using Xunit;

namespace FlexFile.Tests
{
    /// <summary>Plays Outlook's part with the stand-in: a small mailbox, the add-in loaded, an explorer on the Inbox.</summary>
    internal sealed class Host : IDisposable
    {
        public readonly Microsoft.Office.Interop.Outlook.Application Outlook = new Microsoft.Office.Interop.Outlook.Application();
        public readonly Folder Inbox, Sent, Apollo, Hermes, Contoso, Globex, Initech;
        public readonly MailItem Conversation, Other;
        public readonly Explorer Explorer;
        public readonly Connect Connect;
        public readonly COMAddIn AddIn;

        public Host()
        {
            var store = Outlook.Session.Stores.Add("Mailbox - Anna", OlExchangeStoreType.olPrimaryExchangeMailbox);
            Inbox = (Folder)store.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
            Sent = (Folder)store.GetDefaultFolder(OlDefaultFolders.olFolderSentMail);
            var projects = (Folder)Inbox.Folders.Add("Projects");
            Apollo = (Folder)projects.Folders.Add("Apollo");
            Hermes = (Folder)projects.Folders.Add("Hermes");
            var customers = (Folder)Inbox.Folders.Add("Customers");
            Contoso = (Folder)customers.Folders.Add("Contoso");
            Globex = (Folder)customers.Folders.Add("Globex");
            Initech = (Folder)((Folder)Outlook.Session.Stores.Add("Archive", OlExchangeStoreType.olNotExchange).GetRootFolder()).Folders.Add("Initech 2019");

            // A conversation started in Apollo, answered from Sent Items, whose other answer waits in the Inbox.
            var first = (MailItem)Apollo.Items.Add(OlItemType.olMailItem);
            first.Subject = "Apollo";
            first.SenderEmailAddress = "anna@example.org";
            first.Reply().Move(Sent);
            Conversation = first.Reply();
            Conversation.Move(Inbox);
            Other = (MailItem)Inbox.Items.Add(OlItemType.olMailItem);

            Explorer = Outlook.Explorers.Add(Inbox);
            Connect = new Connect();
            AddIn = Outlook.Connect(Connect);
        }

        public object Ribbon(string controlId, string attribute) { return Outlook.RibbonCallback(AddIn, controlId, attribute); }

        /// <summary>Selects the items, clicks the context-menu button and waits for the screen's first list.</summary>
        public FlexFileForm OpenScreen(params object[] selection)
        {
            Explorer.ClearSelection();
            foreach (var item in selection) Explorer.AddToSelection(item);
            Ribbon("FlexFileMultipleItemsButton", "onAction");
            var screen = System.Windows.Forms.Application.OpenForms.OfType<FlexFileForm>().Single();
            WaitFor(() => screen.FolderList.DataSource != null);
            return screen;
        }

        public static Dictionary<string, string> Candidates(FlexFileForm screen)
        {
            return screen.FolderList.BindingSource.Cast<CandidateFolderInfo>().ToDictionary(f => f.Name, f => f.CandidateReasonDescription);
        }

        public static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 1000 && !condition(); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        public static void Press(Control control, Keys keys)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(keys) });
        }

        public void Dispose()
        {
            foreach (var form in System.Windows.Forms.Application.OpenForms.OfType<Form>().ToList()) form.Dispose();
            Outlook.Quit();
        }
    }

    public class FlexFileTests
    {
        private const string ByConversation = "Folder holds other items of the conversation";
        private const string ByDomain = "Folder name matches the domain of a sender or recipient";
        private const string ByName = "Folder name contains the filter";

        [Fact]
        public void Ribbon_gives_the_explorer_xml_and_checks_the_selection()
        {
            using (var host = new Host())
            {
                var ribbon = (IRibbonExtensibility)(object)host.Connect;
                Assert.Contains("onAction=\"OnShowFlexFile\"", ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));
                Assert.Equal("", ribbon.GetCustomUI("Microsoft.Outlook.Mail.Read"));
                Assert.Equal(false, host.Ribbon("FlexFileMailItemButton", "getEnabled"));
                host.Explorer.AddToSelection(host.Other);
                Assert.Equal(true, host.Ribbon("FlexFileMailItemButton", "getEnabled"));
            }
        }

        [Fact]
        public void Folders_of_the_conversation_are_candidates_except_current_and_blacklisted_ones()
        {
            using (var host = new Host())
            {
                var candidates = Host.Candidates(host.OpenScreen(host.Conversation, host.Other));
                Assert.Equal(new Dictionary<string, string> { { "Apollo", ByConversation } }, candidates);
            }
        }

        [Fact]
        public void Folders_named_like_sender_recipient_or_organizer_domains_are_candidates()
        {
            using (var host = new Host())
            {
                var mail = (MailItem)host.Inbox.Items.Add(OlItemType.olMailItem);
                mail.SenderEmailAddress = "bob@contoso.com";
                mail.Recipients.Add("carol@globex.com");
                var appointment = (AppointmentItem)host.Inbox.Items.Add(OlItemType.olAppointmentItem);
                appointment.Organizer = "dave@initech.com";
                var candidates = Host.Candidates(host.OpenScreen(mail, appointment));
                Assert.Equal(new Dictionary<string, string> { { "Contoso", ByDomain }, { "Globex", ByDomain }, { "Initech 2019", ByDomain } }, candidates);
            }
        }

        [Fact]
        public void Filter_adds_folders_by_name_and_clearing_it_leaves_the_candidates()
        {
            using (var host = new Host())
            {
                var screen = host.OpenScreen(host.Conversation, host.Other);
                var first = screen.FolderList.DataSource;
                screen.FolderList.FilterText = "ERM";
                Host.WaitFor(() => screen.FolderList.DataSource != first);
                Assert.Equal(new Dictionary<string, string> { { "Apollo", ByConversation }, { "Hermes", ByName } }, Host.Candidates(screen));
                var filtered = screen.FolderList.DataSource;
                // Anna's Inbox is the current folder and Outbox is blacklisted: only the Archive store's Inbox comes back
                screen.FolderList.FilterText = "box";
                Host.WaitFor(() => screen.FolderList.DataSource != filtered);
                Assert.Equal(new Dictionary<string, string> { { "Apollo", ByConversation }, { "Inbox", ByName } }, Host.Candidates(screen));
                filtered = screen.FolderList.DataSource;
                screen.FolderList.FilterText = "";
                Host.WaitFor(() => screen.FolderList.DataSource != filtered);
                Assert.Equal(new Dictionary<string, string> { { "Apollo", ByConversation } }, Host.Candidates(screen));
            }
        }

        [Fact]
        public void Enter_moves_the_selected_mails_into_the_chosen_folder()
        {
            using (var host = new Host())
            {
                var screen = host.OpenScreen(host.Conversation, host.Other);
                Host.Press(screen.FolderList.FilterTextBox, Keys.Enter);
                Assert.Same(host.Apollo, host.Conversation.Parent);
                Assert.Same(host.Apollo, host.Other.Parent);
                Assert.True(screen.IsDisposed);
            }
        }

        [Fact]
        public void Ctrl_enter_shows_the_chosen_folder_in_the_explorer()
        {
            using (var host = new Host())
            {
                var screen = host.OpenScreen(host.Conversation, host.Other);
                Host.Press(screen.FolderList.FilterTextBox, Keys.Enter | Keys.Control);
                Assert.Same(host.Apollo, host.Explorer.CurrentFolder);
                Assert.Same(host.Inbox, host.Conversation.Parent);
            }
        }

        [Fact]
        public void Arrow_keys_in_the_filter_box_move_the_row_and_enter_acts_on_it()
        {
            using (var host = new Host())
            using (var form = new Form())
            {
                var list = new FilterableFolderList { Dock = DockStyle.Fill };
                form.Controls.Add(list);
                form.Show();
                var store = new StoreInfo(host.Outlook.Session.Stores.Cast<Store>().First());
                var rows = new[] { host.Apollo, host.Hermes, host.Contoso }.Select(f => new CandidateFolderInfo(new FolderInfo(f, null, store), 1, "")).ToList();
                list.DataSource = rows;
                var moved = new List<string>();
                var opened = new List<string>();
                list.MoveSelectedItems += (s, e) => moved.Add(e.Value.Name);
                list.OpenFolder += (s, e) => opened.Add(e.Value.Name);

                foreach (var key in new[] { Keys.Down, Keys.Down, Keys.Down, Keys.Up })
                    Host.Press(list.FilterTextBox, key);
                Assert.Equal("Hermes", list.SelectedItem.Name);
                Host.Press(list.FilterTextBox, Keys.Enter);
                Host.Press(list.FilterTextBox, Keys.Up);
                Host.Press(list.FilterTextBox, Keys.Up);
                Host.Press(list.FilterTextBox, Keys.Enter | Keys.Control);
                Assert.Equal(new[] { "Hermes" }, moved);
                Assert.Equal(new[] { "Apollo" }, opened);
            }
        }

        [Fact]
        public void Stores_are_ordered_primary_additional_exchange_public_other()
        {
            var types = Enum.GetValues(typeof(OlExchangeStoreType)).Cast<OlExchangeStoreType>().OrderBy(t => t, new ExchangeStoreTypeComparer()).ToArray();
            Assert.Equal(new[] { OlExchangeStoreType.olPrimaryExchangeMailbox, OlExchangeStoreType.olAdditionalExchangeMailbox, OlExchangeStoreType.olExchangeMailbox,
                OlExchangeStoreType.olExchangePublicFolder, OlExchangeStoreType.olNotExchange }, types);
        }
    }
}
