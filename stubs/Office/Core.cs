// Stand-in for the Office core interop types (namespace Microsoft.Office.Core) and the add-in connection
// interface (namespace Extensibility), which are not served by NuGet. Only the members the add-ins use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    /// <summary>The add-in object the host hands to OnConnection; the add-in puts the object it exposes in Object.</summary>
    public class COMAddIn
    {
        internal COMAddIn(object addIn)
        {
            var progId = (ProgIdAttribute)Attribute.GetCustomAttribute(addIn.GetType(), typeof(ProgIdAttribute));
            ProgID = progId != null ? progId.Value : addIn.GetType().FullName;
            Description = addIn.GetType().Assembly.GetName().Name;
            Connect = true;
        }

        public object Object { get; set; }
        /// <summary>The add-in's ProgId attribute, else its class's full name (the ProgID .NET registers by default).</summary>
        public string ProgID { get; private set; }
        public string Description { get; set; }
        /// <summary>Whether the add-in is loaded.</summary>
        public bool Connect { get; set; }
    }

    /// <summary>The add-ins the host knows.</summary>
    public class COMAddIns : IEnumerable
    {
        private readonly List<COMAddIn> _list = new List<COMAddIn>();

        public int Count { get { return _list.Count; } }

        /// <summary>The add-in by its 1-based index or its ProgID.</summary>
        public COMAddIn Item(object Index)
        {
            var addIn = Index is string ? _list.FirstOrDefault(a => a.ProgID == (string)Index) : _list.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
            if (addIn == null) throw new COMException("The add-in " + Index + " is not registered.", unchecked((int)0x80004005));
            return addIn;
        }

        public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }

        internal COMAddIn Add(object addIn)
        {
            var comAddIn = new COMAddIn(addIn);
            _list.Add(comAddIn);
            return comAddIn;
        }
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }
}

namespace Extensibility
{
    public enum ext_ConnectMode { ext_cm_AfterStartup = 0, ext_cm_Startup = 1, ext_cm_External = 2, ext_cm_CommandLine = 3 }

    public enum ext_DisconnectMode { ext_dm_HostShutdown = 0, ext_dm_UserClosed = 1 }

    /// <summary>The interface the host calls on a COM add-in as it loads and unloads it.</summary>
    public interface IDTExtensibility2
    {
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }
}
