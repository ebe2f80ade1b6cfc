using System;
using System.Runtime.InteropServices;

namespace ObroVik.OL
{
    /// <summary>Outlook major version; the values are the Office major version numbers.</summary>
    [ComVisible(false)]
    public enum OBDELIXOutlookVersion
    {
        vUnknown = 0,
        v2000 = 9,
        v2002 = 10,
        v2003 = 11,
        v2007 = 12,
        v2010 = 14,
        v2013 = 15,
        v2016 = 16,
    }

    [Flags]
    public enum SelveRenInspectorItemTypes
    {
        olUnknown = 0,
        olRecipient = 1 << 0,
        olAppointment = 1 << 1,
        olMeetingRequest = 1 << 2,
        olMeetingCancellation = 1 << 3,
        olMeetingResponseNegative = 1 << 4,
        olMeetingResponsePositive = 1 << 5,
        olMeetingResponseTentative = 1 << 6,
        olContact = 1 << 7,
        olJournal = 1 << 8,
        olMail = 1 << 9,
        olPost = 1 << 10,
        olTask = 1 << 11,
        olTaskRequest = 1 << 12,
        olTaskRequestUpdate = 1 << 13,
        olTaskRequestAccept = 1 << 14,
        olTaskRequestDecline = 1 << 15,
        olDistributionList = 1 << 16,
        olReport = 1 << 17,
        olSharing = 1 << 18,
        olMobile = 1 << 19,
        olAnyItem = (1 << 20) - 1,
    }

    [ComVisible(false)]
    public enum SelveRenInspectorLayout
    {
        Unknown = 0,
        TopSubpane = 1,
        BottomSubpane = 2,
        RightSubpane = 3,
        LeftSubpane = 4,
        InspectorRegion = 103,
        CompleteReplacement = 104,
    }

    [Flags]
    public enum SelveRenInspectorMode
    {
        Read = 1,
        Compose = 2,
    }

    public enum SelveRenSplitterBehavior
    {
        None,
        Standard,
    }

    /// <summary>Position of the Outlook Reading Pane.</summary>
    public enum SelveRenReadingPaneLayout
    {
        Off = 0,
        Right = 1,
        Bottom = 2,
    }

    /// <summary>Editor of a mail or post inspector.</summary>
    public enum SelveRenMailPostInspectorType
    {
        Unknown = 0,
        Standard = 1,
        WordEditor = 2,
    }

    /// <summary>Public mirror of the internal ObdelixVisualStyle.</summary>
    public enum SelveRenVisualStyle
    {
        Default = 0,
        Office2007Plus = 1,
    }

    /// <summary>Public mirror of the internal ObdelixInternalRegionState (values are cast between both).</summary>
    public enum OBDELIXRegionState
    {
        Normal = 1,
        Hidden = 2,
        Minimized = 3,
    }

    /// <summary>Public mirror of the internal OBDELIXInternalRegionBorderStyle.</summary>
    public enum OBDELIXRegionBorderStyle
    {
        None = 0,
        FixedSingle = 1,
    }

    public enum EmbeddedFormStates
    {
        Visible,
        Active,
    }

    /// <summary>What happens to a key the form receives; mirrors the internal OBDELIXKeyFilterAction.</summary>
    public enum SelveRenKeyFilterAction
    {
        SendToOutlook = 3,
        SendToForm = 48,
    }

    /// <summary>Mirrors the internal AuditKeyState.</summary>
    public enum SelveRenKeyState
    {
        Pressed = 0x0F,
        Released = 0xF0,
    }

    /// <summary>Key data posted to a form; the layout matches the internal OBDELIXKeyInfo.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SelveRenKeyInfo
    {
        public bool Alt;
        public bool Control;
        public bool Shift;
        public System.Windows.Forms.Keys KeyCode;
        public int KeyValue;
        public SelveRenKeyState State;
    }

    internal enum OutlookShutdownBehavior
    {
        Fast,
        Slow,
    }

    internal enum VisibleState
    {
        Unknown,
        Visible,
        Unvisible,
        Minimize,
    }

    /// <summary>Outlook's OlPane values.</summary>
    internal enum SelveRenPane
    {
        olOutlookBar = 1,
        olFolderList = 2,
        olPreview = 3,
        olNavigationPane = 4,
        olToDoBar = 5,
    }

    /// <summary>Outlook's OlItemType values (Folder.DefaultItemType).</summary>
    internal enum SelveRenApplicationItemClasses
    {
        olMailItem = 0,
        olAppointmentItem = 1,
        olContactItem = 2,
        olTaskItem = 3,
        olJournalItem = 4,
        olNoteItem = 5,
        olPostItem = 6,
        olDistributionListItem = 7,
    }

    /// <summary>Outlook's OlObjectClass values of the items an inspector shows.</summary>
    internal enum SelveRenInspectorItemClasses
    {
        olRecipient = 4,
        olAppointment = 26,
        olContact = 40,
        olJournal = 42,
        olMail = 43,
        olPost = 45,
        olTask = 48,
        olTaskRequest = 49,
        olTaskRequestUpdate = 50,
        olTaskRequestAccept = 51,
        olTaskRequestDecline = 52,
        olMeetingRequest = 53,
        olMeetingCancellation = 54,
        olMeetingResponseNegative = 55,
        olMeetingResponsePositive = 56,
        olMeetingResponseTentative = 57,
    }

    /// <summary>Outlook's OlObjectClass values of other objects.</summary>
    internal enum SelveRenObjectClass
    {
        olFolder = 2,
    }

    /// <summary>Explorer windows, as ObdelixItemType values passed to the int handlers.</summary>
    internal static class SelveRenExplorerWindows
    {
        internal const int olReadingPaneWindow = (int)ObroVik.Extensions.ObdelixItemType.OlReadingPane;
        internal const int olTodoBar = (int)ObroVik.Extensions.ObdelixItemType.OlTodoBar;
    }

    internal delegate void Window_EventHandler(IntPtr WindowHandle, int HostVersion);
    internal delegate void VisibleChangeWindow_EventHandler(IntPtr HostHandle, int ItemType);
    internal delegate void ShowChildWindow_EventHandler(IntPtr HostHandle, int ItemType);
    internal delegate void HideReadingPaneWindow_EventHandler(IntPtr HostHandle, int ItemType);
    internal delegate void NeedRefreshFolders_EventHandler(IntPtr ExplorerHandle);
    internal delegate void MoveReadingPaneWindow_EventHandler(IntPtr HostHandle, int ItemType, SelveRenReadingPaneLayout ReadingPaneLayout);
    internal delegate void DeleteEmulateWindow_EventHandler(IntPtr WindowHandle, IntPtr AppWindowHandle);
    internal delegate void RemoveControlledResizeWindow_EventHandler(IntPtr HostHandle, IntPtr EmulateWindowHandle);
    internal delegate void StoppingWatchObjectEventHandler(WatchObject watchObject);

    [ComVisible(false)]
    public delegate void OBDELIXPostMessageReceivedEventHandler(object sender, OBDELIXPostMessageReceivedEventArgs e);
    [ComVisible(false)]
    public delegate void SelveRenKeyFilterEventHandler(object sender, SelveRenKeyFilterEventArgs e);
}
