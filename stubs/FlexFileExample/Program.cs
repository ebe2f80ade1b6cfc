// Example host for the FlexFile add-in, standing in for Outlook's part: builds a small mailbox in the Outlook
// stand-in, loads the add-in, asks for its ribbon, selects two mails and clicks the add-in's context-menu button,
// which opens the FlexFile screen. Run: xvfb-run -a mono FlexFileExample.exe --auto
// With --auto the example also plays the user once the list is shown: prints it, presses Enter and prints where
// the mails went; without it the screen waits for a user.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using telsaTia.Outlook.FlexFileAddIn;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var outlook = new Microsoft.Office.Interop.Outlook.Application();
        var mailbox = outlook.Session.Stores.Add("Mailbox - Anna", OlExchangeStoreType.olPrimaryExchangeMailbox);
        var inbox = (Folder)mailbox.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
        var customers = (Folder)inbox.Folders.Add("Customers");
        customers.Folders.Add("Contoso");
        customers.Folders.Add("Fabrikam");
        var apollo = (Folder)((Folder)inbox.Folders.Add("Projects")).Folders.Add("Apollo");
        ((Folder)outlook.Session.Stores.Add("Archive", OlExchangeStoreType.olNotExchange).GetRootFolder()).Folders.Add("Contoso 2019");

        var first = (MailItem)apollo.Items.Add(OlItemType.olMailItem);
        first.Subject = "Apollo kick-off";
        first.SenderEmailAddress = "bob@contoso.com";
        first.Recipients.Add("anna@example.org");
        var reply = first.Reply();
        reply.Move(inbox);
        var other = (MailItem)inbox.Items.Add(OlItemType.olMailItem);
        other.Subject = "Invoice";
        other.SenderEmailAddress = "carol@fabrikam.com";

        var explorer = outlook.Explorers.Add(inbox);
        var connect = new Connect();
        var addIn = outlook.Connect(connect);
        Console.WriteLine("Ribbon XML: {0} characters", ((Microsoft.Office.Core.IRibbonExtensibility)(object)connect).GetCustomUI("Microsoft.Outlook.Explorer").Length);
        Console.WriteLine("Button enabled without selection: {0}", outlook.RibbonCallback(addIn, "FlexFileMultipleItemsButton", "getEnabled"));
        explorer.AddToSelection(reply);
        explorer.AddToSelection(other);
        Console.WriteLine("Button enabled with 2 mails selected: {0}", outlook.RibbonCallback(addIn, "FlexFileMultipleItemsButton", "getEnabled"));
        outlook.RibbonCallback(addIn, "FlexFileMultipleItemsButton", "onAction");

        var screen = System.Windows.Forms.Application.OpenForms.OfType<FlexFileForm>().Single();
        if (args.Contains("--auto"))
        {
            var timer = new Timer { Interval = 200, Enabled = true };
            timer.Tick += (s, e) =>
            {
                var list = screen.FolderList;
                if (list.DataSource == null) return;
                timer.Stop();
                foreach (CandidateFolderInfo folder in list.BindingSource)
                    Console.WriteLine("Candidate: {0} ({1})", folder.FullName, folder.CandidateReasonDescription);
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(list.FilterTextBox, new object[] { new KeyEventArgs(Keys.Enter) });
            };
        }
        screen.FormClosed += (s, e) => System.Windows.Forms.Application.ExitThread();
        System.Windows.Forms.Application.Run();

        Console.WriteLine("'{0}' is in {1}, '{2}' is in {3}", reply.Subject, ((Folder)reply.Parent).FullFolderPath, other.Subject, ((Folder)other.Parent).FullFolderPath);
        outlook.Quit();
    }
}
