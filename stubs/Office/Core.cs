// Stand-in for the Office core interop types (namespace Microsoft.Office.Core) and the add-in connection
// interface (namespace Extensibility), which are not served by NuGet. Only the members the add-ins use.
using System;

namespace Microsoft.Office.Core
{
    /// <summary>The add-in object the host hands to OnConnection; the add-in puts the object it exposes in Object.</summary>
    public class COMAddIn
    {
        public object Object { get; set; }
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
