// Stand-in for the Outlook interop assembly (namespace Microsoft.Office.Interop.Outlook), which is not served by
// NuGet, and for Outlook itself, which this machine lacks: the interop names are plain public classes that keep
// a mailbox in memory (stores, folders, mail, meeting and appointment items, conversations, explorers) and do
// what Outlook does for the calls the add-ins make. Application also plays the host: it loads a COM add-in
// (Connect), asks it for its ribbon and calls the ribbon callbacks by name (RibbonCallback), and unloads it (Quit).
// Application, Explorers, Explorer, Inspectors and Inspector raise Outlook's events (IIDs and DispIds of Outlook's
// type library) to the sinks advised through IConnectionPointContainer (Events.cs) when the stand-in's state changes.
// Members the interop does not have are marked "stand-in".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Extensibility;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlExchangeStoreType { olPrimaryExchangeMailbox = 0, olExchangeMailbox = 1, olExchangePublicFolder = 2, olNotExchange = 3, olAdditionalExchangeMailbox = 4 }

    public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6, olFolderCalendar = 9, olFolderDrafts = 16, olFolderJunk = 23 }

    public enum OlItemType { olMailItem = 0, olAppointmentItem = 1 }

    public enum OlObjectClass { olNamespace = 1, olFolder = 2, olAppointment = 26, olExplorer = 34, olInspector = 35, olMail = 43, olMeetingRequest = 53 }

    public enum OlEditorType { olEditorText = 1, olEditorHTML = 2, olEditorRTF = 3, olEditorWord = 4 }

    /// <summary>Events of an Outlook item; every item class implements it.</summary>
    public interface ItemEvents_10_Event { }

    public interface MAPIFolder
    {
        string EntryID { get; }
        string Name { get; }
        string FullFolderPath { get; }
    }

    internal static class Ids
    {
        public static string New() { return Guid.NewGuid().ToString("N").ToUpperInvariant(); }
    }

    /// <summary>Base of the stand-in's item lists: enumerable like the interop collections, with a Count; Explorers and Inspectors raise events.</summary>
    public class ItemList<T> : EventSource, IEnumerable
    {
        internal readonly List<T> List;
        internal ItemList(IEnumerable<T> items = null, params string[] iids) : base(iids) { List = new List<T>(items ?? new T[0]); }
        public int Count { get { return List.Count; } }
        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
    }

    /// <summary>Raises ApplicationEvents, ApplicationEvents_10 and ApplicationEvents_11 (Quit).</summary>
    public class Application : EventSource
    {
        private readonly List<KeyValuePair<IDTExtensibility2, COMAddIn>> _addIns = new List<KeyValuePair<IDTExtensibility2, COMAddIn>>();

        public Application() : base("0006304E-0000-0000-C000-000000000046", "0006300E-0000-0000-C000-000000000046", "0006302C-0000-0000-C000-000000000046")
        {
            Version = "16.0.0.4266";
            Session = new NameSpace(this);
            Explorers = new Explorers(this);
            Inspectors = new Inspectors();
            COMAddIns = new COMAddIns();
        }

        /// <summary>Settable in the stand-in: the Outlook version it plays.</summary>
        public string Version { get; set; }
        public NameSpace Session { get; private set; }
        public Explorers Explorers { get; private set; }
        public Inspectors Inspectors { get; private set; }
        public COMAddIns COMAddIns { get; private set; }

        /// <summary>The MAPI namespace, the only one Outlook has.</summary>
        public NameSpace GetNamespace(string Type)
        {
            if (Type != "MAPI") throw new System.Runtime.InteropServices.COMException("Unknown namespace " + Type);
            return Session;
        }

        public Explorer ActiveExplorer() { return Explorers.List.LastOrDefault(); }

        public Inspector ActiveInspector() { return Inspectors.List.LastOrDefault(); }

        /// <summary>Stand-in: loads a COM add-in as Outlook does at startup and returns the COMAddIn it was handed.</summary>
        public COMAddIn Connect(IDTExtensibility2 addIn)
        {
            var comAddIn = COMAddIns.Add(addIn);
            Array custom = new object[0];
            addIn.OnConnection(this, ext_ConnectMode.ext_cm_Startup, comAddIn, ref custom);
            addIn.OnStartupComplete(ref custom);
            _addIns.Add(new KeyValuePair<IDTExtensibility2, COMAddIn>(addIn, comAddIn));
            return comAddIn;
        }

        /// <summary>
        /// Stand-in: what Outlook does when a ribbon control of the add-in is shown or clicked: reads the explorer ribbon
        /// of the add-in object Connect loaded for it, finds the control by id and calls the callback its attribute names
        /// (e.g. onAction, getEnabled) on that object by name, with the selection as context inside a context menu, else
        /// the explorer.
        /// </summary>
        public object RibbonCallback(COMAddIn addIn, string controlId, string attribute)
        {
            var ribbon = (IRibbonExtensibility)_addIns.First(a => a.Value == addIn).Key;
            var control = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Outlook.Explorer")).Descendants()
                .First(e => (string)e.Attribute("id") == controlId);
            var explorer = ActiveExplorer();
            object context = control.Ancestors().Any(e => e.Name.LocalName == "contextMenu") ? (object)explorer.Selection : explorer;
            var callback = ribbon.GetType().GetMethod((string)control.Attribute(attribute));
            return callback.Invoke(ribbon, new object[] { new RibbonControl { Id = controlId, Context = context, Tag = (string)control.Attribute("tag") } });
        }

        /// <summary>Closes Outlook: raises Quit, then every loaded add-in is told it shuts down and is disconnected.</summary>
        public void Quit()
        {
            Raise(0xF007);
            foreach (var addIn in _addIns)
            {
                Array custom = new object[0];
                addIn.Key.OnBeginShutdown(ref custom);
                addIn.Key.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
                addIn.Value.Connect = false;
            }
            _addIns.Clear();
        }

        private class RibbonControl : IRibbonControl
        {
            public string Id { get; set; }
            public object Context { get; set; }
            public string Tag { get; set; }
        }
    }

    public class NameSpace
    {
        internal NameSpace(Application application)
        {
            Application = application;
            Stores = new Stores(this);
        }

        public Application Application { get; private set; }
        public Stores Stores { get; private set; }
        public OlObjectClass Class { get { return OlObjectClass.olNamespace; } }

        public MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore = null)
        {
            var folder = Stores.List.SelectMany(s => ((Folder)s.GetRootFolder()).AllFolders()).FirstOrDefault(f => f.EntryID == EntryIDFolder);
            if (folder == null) throw new System.Runtime.InteropServices.COMException("The folder was not found.", unchecked((int)0x8004010F));
            return folder;
        }
    }

    public class Stores : ItemList<Store>
    {
        private readonly NameSpace _session;
        internal Stores(NameSpace session) { _session = session; }

        /// <summary>Stand-in: adds a new mailbox with Outlook's default folders.</summary>
        public Store Add(string displayName, OlExchangeStoreType exchangeStoreType)
        {
            var store = new Store(_session, displayName, exchangeStoreType);
            List.Add(store);
            return store;
        }
    }

    public class Store
    {
        private readonly Folder _root;
        private readonly Dictionary<OlDefaultFolders, Folder> _defaultFolders = new Dictionary<OlDefaultFolders, Folder>();

        internal Store(NameSpace session, string displayName, OlExchangeStoreType exchangeStoreType)
        {
            StoreID = Ids.New();
            DisplayName = displayName;
            ExchangeStoreType = exchangeStoreType;
            _root = new Folder(this, session, displayName);
            foreach (var f in new[] { OlDefaultFolders.olFolderInbox, OlDefaultFolders.olFolderSentMail, OlDefaultFolders.olFolderDeletedItems,
                OlDefaultFolders.olFolderDrafts, OlDefaultFolders.olFolderOutbox, OlDefaultFolders.olFolderJunk })
                _defaultFolders[f] = (Folder)_root.Folders.Add(DefaultFolderName(f));
        }

        public string StoreID { get; private set; }
        public string DisplayName { get; private set; }
        public OlExchangeStoreType ExchangeStoreType { get; private set; }

        public MAPIFolder GetRootFolder() { return _root; }
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) { return _defaultFolders[FolderType]; }

        private static string DefaultFolderName(OlDefaultFolders folderType)
        {
            switch (folderType)
            {
                case OlDefaultFolders.olFolderInbox: return "Inbox";
                case OlDefaultFolders.olFolderSentMail: return "Sent Items";
                case OlDefaultFolders.olFolderDeletedItems: return "Deleted Items";
                case OlDefaultFolders.olFolderDrafts: return "Drafts";
                case OlDefaultFolders.olFolderOutbox: return "Outbox";
                default: return "Junk E-mail";
            }
        }
    }

    public class Folder : MAPIFolder
    {
        internal Folder(Store store, object parent, string name, OlItemType defaultItemType = OlItemType.olMailItem)
        {
            Store = store;
            Parent = parent;
            Name = name;
            DefaultItemType = defaultItemType;
            EntryID = Ids.New();
            Folders = new Folders(this);
            Items = new Items(this);
            WebViewURL = string.Empty;
        }

        public string EntryID { get; private set; }
        public string Name { get; set; }
        public OlObjectClass Class { get { return OlObjectClass.olFolder; } }
        /// <summary>The type of the items the folder holds.</summary>
        public OlItemType DefaultItemType { get; private set; }
        public string DefaultMessageClass { get { return DefaultItemType == OlItemType.olAppointmentItem ? "IPM.Appointment" : "IPM.Note"; } }
        /// <summary>The home page shown in place of the folder's items while WebViewOn is true.</summary>
        public string WebViewURL { get; set; }
        public bool WebViewOn { get; set; }
        public string FolderPath { get { return FullFolderPath; } }
        /// <summary>The parent folder; the NameSpace for a store's root folder.</summary>
        public object Parent { get; private set; }
        public Store Store { get; private set; }
        public Folders Folders { get; private set; }
        public Items Items { get; private set; }

        public string FullFolderPath
        {
            get
            {
                var parent = Parent as Folder;
                return parent == null ? "\\\\" + Name : parent.FullFolderPath + "\\" + Name;
            }
        }

        internal IEnumerable<Folder> AllFolders()
        {
            return new[] { this }.Concat(Folders.List.SelectMany(f => f.AllFolders()));
        }
    }

    public class Folders : ItemList<Folder>
    {
        private readonly Folder _parent;
        internal Folders(Folder parent) { _parent = parent; }

        /// <summary>Adds a subfolder; Type olFolderCalendar makes a calendar, else it holds the items its parent holds.</summary>
        public MAPIFolder Add(string Name, object Type = null)
        {
            var folder = new Folder(_parent.Store, _parent, Name,
                OlDefaultFolders.olFolderCalendar.Equals(Type) ? OlItemType.olAppointmentItem : _parent.DefaultItemType);
            List.Add(folder);
            return folder;
        }
    }

    public class Items : ItemList<OutlookItem>
    {
        private readonly Folder _parent;
        internal Items(Folder parent) { _parent = parent; }

        /// <summary>Creates an item in this folder: an OlItemType, or the message class of a meeting request.</summary>
        public object Add(object Type = null)
        {
            OutlookItem item;
            if (Type is OlItemType && (OlItemType)Type == OlItemType.olAppointmentItem) item = new AppointmentItem();
            else if ("IPM.Schedule.Meeting.Request".Equals(Type)) item = new MeetingItem();
            else item = new MailItem();
            item.Move(_parent);
            return item;
        }
    }

    /// <summary>Stand-in: what mail, meeting and appointment items share.</summary>
    public abstract class OutlookItem : ItemEvents_10_Event
    {
        protected OutlookItem()
        {
            EntryID = Ids.New();
            Recipients = new Recipients();
        }

        public string EntryID { get; private set; }
        public string Subject { get; set; }
        public abstract OlObjectClass Class { get; }
        public abstract string MessageClass { get; }
        /// <summary>The folder that holds the item; null until it is saved into one.</summary>
        public object Parent { get; private set; }
        public Recipients Recipients { get; private set; }

        public object Move(MAPIFolder DestFldr)
        {
            var parent = Parent as Folder;
            if (parent != null) parent.Items.List.Remove(this);
            var destination = (Folder)DestFldr;
            destination.Items.List.Add(this);
            Parent = destination;
            return this;
        }
    }

    public class MailItem : OutlookItem
    {
        public MailItem()
        {
            ConversationID = Ids.New();
            ConversationIndex = ConversationID;
        }

        /// <summary>Settable in the stand-in, which has no transport to set it.</summary>
        public string SenderEmailAddress { get; set; }
        public override OlObjectClass Class { get { return OlObjectClass.olMail; } }
        public override string MessageClass { get { return "IPM.Note"; } }
        public string ConversationID { get; private set; }
        /// <summary>Hex string: a reply's index is its parent's followed by 10 more hex digits.</summary>
        public string ConversationIndex { get; private set; }

        /// <summary>A reply to the sender, in the same conversation; not yet saved in a folder.</summary>
        public MailItem Reply()
        {
            var reply = new MailItem { Subject = "RE: " + Subject };
            reply.ConversationID = ConversationID;
            reply.ConversationIndex = ConversationIndex + Ids.New().Substring(0, 10);
            reply.Recipients.Add(SenderEmailAddress);
            return reply;
        }

        /// <summary>The conversation of this item, made of the mail items with its ConversationID in the item's store.</summary>
        public Conversation GetConversation()
        {
            var folder = Parent as Folder;
            var items = folder == null ? new[] { this } :
                ((Folder)folder.Store.GetRootFolder()).AllFolders().SelectMany(f => f.Items.List.OfType<MailItem>()).Where(m => m.ConversationID == ConversationID);
            return new Conversation(ConversationID, items);
        }
    }

    public class MeetingItem : OutlookItem
    {
        public string SenderEmailAddress { get; set; }
        public override OlObjectClass Class { get { return OlObjectClass.olMeetingRequest; } }
        public override string MessageClass { get { return "IPM.Schedule.Meeting.Request"; } }
    }

    public class AppointmentItem : OutlookItem
    {
        public string Organizer { get; set; }
        public override OlObjectClass Class { get { return OlObjectClass.olAppointment; } }
        public override string MessageClass { get { return "IPM.Appointment"; } }
    }

    public class Recipients : ItemList<Recipient>
    {
        /// <summary>Adds a recipient; the stand-in resolves a name to itself as address.</summary>
        public Recipient Add(string Name)
        {
            var recipient = new Recipient { Name = Name, Address = Name };
            List.Add(recipient);
            return recipient;
        }
    }

    public class Recipient
    {
        public string Name { get; internal set; }
        public string Address { get; internal set; }
    }

    public class Conversation
    {
        private readonly List<MailItem> _items;

        internal Conversation(string conversationId, IEnumerable<MailItem> items)
        {
            ConversationID = conversationId;
            _items = items.ToList();
        }

        public string ConversationID { get; private set; }

        /// <summary>The items whose parent message is not in the conversation.</summary>
        public SimpleItems GetRootItems() { return new SimpleItems(_items.Where(m => ParentOf(m) == null)); }

        /// <summary>The direct replies to the given item.</summary>
        public SimpleItems GetChildren(object Item) { return new SimpleItems(_items.Where(m => ParentOf(m) == Item)); }

        private MailItem ParentOf(MailItem item)
        {
            return _items.Where(m => m.ConversationIndex.Length < item.ConversationIndex.Length && item.ConversationIndex.StartsWith(m.ConversationIndex))
                .OrderByDescending(m => m.ConversationIndex.Length).FirstOrDefault();
        }
    }

    public class SimpleItems : ItemList<object>
    {
        internal SimpleItems(IEnumerable<object> items) : base(items) { }
    }

    /// <summary>Raises ExplorersEvents (NewExplorer).</summary>
    public class Explorers : ItemList<Explorer>
    {
        private readonly Application _application;
        internal Explorers(Application application) : base(null, "00063078-0000-0000-C000-000000000046") { _application = application; }

        /// <summary>The explorer by its 1-based index.</summary>
        public Explorer this[object Index] { get { return List[Convert.ToInt32(Index) - 1]; } }

        /// <summary>Opens a new explorer on the folder; it becomes the active explorer.</summary>
        public Explorer Add(object Folder)
        {
            var explorer = new Explorer(_application, (MAPIFolder)Folder);
            List.Add(explorer);
            Raise(0xF001, explorer);
            return explorer;
        }
    }

    /// <summary>Raises ExplorerEvents and ExplorerEvents_10 (BeforeFolderSwitch, FolderSwitch, SelectionChange).</summary>
    public class Explorer : EventSource
    {
        private readonly List<object> _selected = new List<object>();
        private MAPIFolder _currentFolder;

        internal Explorer(Application application, MAPIFolder folder)
            : base("0006304F-0000-0000-C000-000000000046", "0006300F-0000-0000-C000-000000000046")
        {
            Application = application;
            _currentFolder = folder;
        }

        public Application Application { get; private set; }
        public OlObjectClass Class { get { return OlObjectClass.olExplorer; } }

        /// <summary>The shown folder; showing another one (unless a BeforeFolderSwitch sink cancels) clears the selection.</summary>
        public MAPIFolder CurrentFolder
        {
            get { return _currentFolder; }
            set
            {
                if ((bool)Raise(0xF003, value, false)[1]) return;
                _currentFolder = value;
                _selected.Clear();
                Raise(0xF002);
                Raise(0xF007);
            }
        }

        public Selection Selection { get { return new Selection(_selected); } }

        public void AddToSelection(object Item)
        {
            if (_selected.Contains(Item)) return;
            _selected.Add(Item);
            Raise(0xF007);
        }

        public void ClearSelection()
        {
            _selected.Clear();
            Raise(0xF007);
        }
    }

    /// <summary>Raises InspectorsEvents (NewInspector).</summary>
    public class Inspectors : ItemList<Inspector>
    {
        internal Inspectors() : base(null, "00063079-0000-0000-C000-000000000046") { }

        /// <summary>The inspector by its 1-based index.</summary>
        public Inspector Item(object Index) { return List[Convert.ToInt32(Index) - 1]; }

        /// <summary>Opens an inspector on the item; it becomes the active inspector.</summary>
        public Inspector Add(object Item)
        {
            var inspector = new Inspector(Item);
            List.Add(inspector);
            Raise(0xF001, inspector);
            return inspector;
        }
    }

    /// <summary>An inspector on an item; sinks can advise on InspectorEvents and InspectorEvents_10.</summary>
    public class Inspector : EventSource
    {
        internal Inspector(object item) : base("0006307D-0000-0000-C000-000000000046", "0006302A-0000-0000-C000-000000000046") { CurrentItem = item; }

        public OlObjectClass Class { get { return OlObjectClass.olInspector; } }
        public object CurrentItem { get; private set; }
        /// <summary>The stand-in edits every item in HTML.</summary>
        public OlEditorType EditorType { get { return OlEditorType.olEditorHTML; } }
    }

    public class Selection : ItemList<object>
    {
        internal Selection(IEnumerable<object> items) : base(items) { }
    }
}
