// The add-in as an author writes it on the ObroVik runtime: the lines 005's wizard generates in Startup, Shutdown
// and FormsManager_OnInitialize (one SelveRenFormsCollectionItem per region), and a form derived from SelveRenForm.
// The IDTExtensibility2 members play the VSTO loader's part: they hand the add-in Outlook's Application and call
// Startup when Outlook loads it and Shutdown when Outlook unloads it.
using System;
using Extensibility;
using ObroVik.OL;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ObroVikExample
{
    public class ThisAddIn : IDTExtensibility2
    {
        internal Outlook.Application Application;
        public SelveRenFormsManager FormsManager;
        public SelveRenFormsCollectionItem CustomersRegionItem;
        public SelveRenFormsCollectionItem CalendarRegionItem;
        public SelveRenFormsCollectionItem MailRegionItem;

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            #region ObroVik Regions generated code - do not modify
            this.FormsManager = ObroVik.OL.SelveRenFormsManager.CurrentInstance;
            this.FormsManager.OnInitialize +=
                new ObroVik.OL.SelveRenFormsManager.OnComponentInitialize_EventHandler(this.FormsManager_OnInitialize);
            this.FormsManager.Initialize(this);
            #endregion
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            #region ObroVik Regions generated code - do not modify
            this.FormsManager.Finalize(this);
            #endregion
        }

        private void FormsManager_OnInitialize()
        {
            #region CustomersRegion
            CustomersRegionItem = new SelveRenFormsCollectionItem();
            CustomersRegionItem.ExplorerLayout = SelveRenExplorerLayout.BottomSubpane;
            CustomersRegionItem.FolderNames.AddRange(new string[] {
                "\\\\Mailbox - Anna\\Inbox\\Customers"});
            CustomersRegionItem.FormClassName = typeof(RegionForm).FullName;
            this.FormsManager.Items.Add(CustomersRegionItem);
            #endregion

            #region CalendarRegion
            CalendarRegionItem = new SelveRenFormsCollectionItem();
            CalendarRegionItem.ExplorerLayout = SelveRenExplorerLayout.TopSubpane;
            CalendarRegionItem.ExplorerItemTypes = SelveRenExplorerItemTypes.olAppointmentItem;
            CalendarRegionItem.FormClassName = typeof(RegionForm).FullName;
            this.FormsManager.Items.Add(CalendarRegionItem);
            #endregion

            #region MailRegion
            MailRegionItem = new SelveRenFormsCollectionItem();
            MailRegionItem.ExplorerLayout = SelveRenExplorerLayout.RightSubpane;
            MailRegionItem.ExplorerMessageClass = "IPM.Note";
            MailRegionItem.InspectorLayout = SelveRenInspectorLayout.BottomSubpane;
            MailRegionItem.InspectorItemTypes = SelveRenInspectorItemTypes.olMail;
            MailRegionItem.InspectorMessageClass = "IPM.Note";
            MailRegionItem.FormClassName = typeof(RegionForm).FullName;
            this.FormsManager.Items.Add(MailRegionItem);
            #endregion
        }

        void IDTExtensibility2.OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
        {
            this.Application = (Outlook.Application)Application;
            ThisAddIn_Startup(this, EventArgs.Empty);
        }

        void IDTExtensibility2.OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
            ThisAddIn_Shutdown(this, EventArgs.Empty);
        }

        void IDTExtensibility2.OnAddInsUpdate(ref Array custom) { }
        void IDTExtensibility2.OnStartupComplete(ref Array custom) { }
        void IDTExtensibility2.OnBeginShutdown(ref Array custom) { }
    }

    /// <summary>The region's form: a label naming where it is shown.</summary>
    public class RegionForm : SelveRenForm
    {
        public RegionForm()
        {
            Controls.Add(new System.Windows.Forms.Label { Text = "ObroVik example region", Dock = System.Windows.Forms.DockStyle.Fill });
        }
    }
}
