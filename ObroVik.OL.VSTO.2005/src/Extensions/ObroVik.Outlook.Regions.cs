/*
 * Holds declarations only, with no executable statements: enums that name hosts, versions, window
 * regions, commands and themes, flag sets combined with bitwise OR, structs whose field order and
 * packing fix a binary layout shared with unmanaged code, cdecl callback delegates, and COM
 * interfaces that the runtime binds to existing COM interfaces by GUID. Several enums share
 * numbering, so a cast between them keeps its meaning only for the values they have in common.
 * Several structs pair a raw pointer with a separate count. Nothing here holds state or needs
 * calls in a set order, so correctness rests on leaving values, field order and member order
 * unchanged.
 */
namespace ObroVik.Extensions
{
    /// <summary>
    /// Pack = 1 removes all padding, so fields sit back to back in declaration order. With default
    /// marshaling, where bool becomes a four-byte BOOL, the unmanaged size is 1+4+4+4+4+4+2+2 = 25
    /// bytes. Reordering, adding or resizing a field shifts every later offset.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct ADXCTPParams
    {
        /// <summary>
        /// One byte wide, the same width as the byte-backed ADXCTPUpdateParamType, so any of that
        /// enum's values from 0 to 4 fits here unchanged.
        /// </summary>
        internal byte pType;
        /// <summary>
        /// Marshaled as its underlying int, four bytes, and placed at offset 1 because packing is
        /// one byte.
        /// </summary>
        internal ObdelixDockPosition position;
        internal int size;
        internal uint splitter;
        internal int hostVersion;
        /// <summary>
        /// With no MarshalAs attribute this becomes a four-byte BOOL in unmanaged memory, not a
        /// single byte.
        /// </summary>
        internal bool visible;
        internal short themeIndex;
        internal short splitterSize;
    }
    /// <summary>
    /// Backed by byte, so each value fits in one byte; None is zero and is therefore also the value
    /// of any default-initialized field of this type.
    /// </summary>
    internal enum ADXCTPUpdateParamType : byte
    {
        None = 0,
        UpdateSize = 1,
        SetSize = 2,
        SetSplitter = 3,
        ThemeChanged = 4,
    }
    /// <summary>
    /// There is no StructLayout attribute, so C#'s default sequential layout with natural alignment
    /// applies. The bool marshals as four bytes, which gives three four-byte fields.
    /// </summary>
    internal struct ADXCTPVisibleParams
    {
        internal int position;
        internal int appHandle;
        internal bool visible;
    }
    /// <summary>
    /// Single bits 0 to 5 in a byte, combined with OR; for example keyboard | getMessage is 1 + 16
    /// = 17, and none (0) means that no bit is set.
    /// </summary>
    [System.Flags]
    internal enum OBDELIXEnabledHooks : byte
    {
        none = 0,
        keyboard = 1 << 0,
        mouse = 1 << 1,
        callWndProc = 1 << 2,
        retWndProc = 1 << 3,
        getMessage = 1 << 4,
        intResourceNet = 1 << 5,
    }
    /// <summary>
    /// Values jump from 12 to 14, so version comparisons work numerically. v2007WPS at 112,
    /// however, is larger than every other member, so it ranks above v2016 in any &gt;= or &lt;
    /// test.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal enum OBDELIXExcelVersion
    {
        vUnknown = 0,
        v2000 = 9,
        v2002 = 10,
        v2003 = 11,
        v2007 = 12,
        v2010 = 14,
        v2013 = 15,
        v2016 = 16,
        v2007WPS = 112,
    }
    /// <summary>
    /// Unknown is -1, so a default-initialized field of this type holds 0, which is Excel and not
    /// Unknown. Code that relies on Unknown has to assign it explicitly.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal enum OBDELIXHostType
    {
        Unknown = -1,
        Excel = 0,
        Word = 1,
        Outlook = 2,
        PowerPoint = 3,
    }
    /// <summary>
    /// Carries every numeric value of OBDELIXExcelVersion and adds vOE6 (106) and vOEVista (107). A
    /// cast of either of those to the Excel, Word or PowerPoint version enum gives an unnamed
    /// value, while 14 maps to v2010 in each of them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal enum OBDELIXHostVersion
    {
        vUnknown = 0,
        v2000 = 9,
        v2002 = 10,
        v2003 = 11,
        v2007 = 12,
        v2010 = 14,
        v2013 = 15,
        v2016 = 16,
        v2007WPS = 112,
        vOE6 = 106,
        vOEVista = 107,
    }
    /// <summary>
    /// Unknown at zero doubles as the default, and the other regions run from 1 to 8 without gaps.
    /// </summary>
    internal enum OBDELIXIntRegionType
    {
        Unknown = 0,
        Supergrid = 1,
        TaskView = 2,
        ReadingPane = 3,
        NavigationPane = 4,
        TodoBar = 5,
        Notes = 6,
        Journal = 7,
        WebView = 8,
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    internal enum OBDELIXInternalRegionBorderStyle
    {
        None = 0,
        FixedSingle = 1,
    }
    /// <summary>
    /// Neither member is zero, so a default-initialized variable of this type matches no named
    /// action.
    /// </summary>
    internal enum OBDELIXKeyFilterAction
    {
        SendToHostApplication = 3,
        SendToObdelixForm = 48,
    }
    /// <summary>
    /// A default instance has State 0, which is neither csPressed nor csReleased, so State carries
    /// meaning only after it is assigned.
    /// </summary>
    internal struct OBDELIXKeyInfo
    {
        public bool Alt;
        public bool Control;
        public bool Shift;
        public System.Windows.Forms.Keys KeyCode;
        public int KeyValue;
        public AuditKeyState State;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    internal enum OBDELIXOrdersLayout
    {
        olVTotal = 10,
        olHTotal = 11,
    }
    /// <summary>
    /// Packed with no padding for unmanaged code. The handler field is marshaled as an unmanaged
    /// function pointer, and that pointer stays valid only while the delegate instance is reachable
    /// from managed code; a collected delegate leaves native callers jumping into freed memory.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct OBDELIXPeekMessageHandlerParam
    {
        /// <summary>
        /// Plain ints, so an OBDELIXHostType or OBDELIXHostVersion value needs an explicit cast
        /// before it can be stored here.
        /// </summary>
        internal int hostType;
        internal int hostVersion;
        internal ObdelixPeekMessageHandler handler;
        /// <summary>
        /// UIntPtr follows the process width, four bytes in 32-bit and eight in 64-bit, so the
        /// struct size differs between the two.
        /// </summary>
        internal System.UIntPtr reserved;
    }
    /// <summary>
    /// Same values as OBDELIXWordVersion, and like it has no v2007WPS member, so 112 cast to this
    /// type is unnamed.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal enum OBDELIXPowerPointVersion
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
    /// <summary>
    /// Not marked [Flags], yet each member is a single bit: bits 0 to 4 for Left through Client and
    /// bits 8 to 11 for the Dock variants. Values still combine with OR, for example Left |
    /// DockLeft = 1 + 256 = 257, but ToString prints such a combination as a number. No member is
    /// zero, so a default value has no name.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal enum OBDELIXWindowLayout
    {
        Left = 1 << 0,
        Right = 1 << 1,
        Top = 1 << 2,
        Bottom = 1 << 3,
        Client = 1 << 4,
        DockLeft = 1 << 8,
        DockRight = 1 << 9,
        DockTop = 1 << 10,
        DockBottom = 1 << 11,
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    internal enum OBDELIXWordVersion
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
    /// <summary>
    /// Implicit values 0, 1 and 2, so Unknown is what a new field of this type holds.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal enum AddinConnectedState
    {
        Unknown,
        Inactive,
        Active,
    }
    /// <summary>
    /// FormHandle is pointer-sized while the other four fields are four bytes each, so the struct
    /// is 20 bytes in a 32-bit process and 24 in a 64-bit one.
    /// </summary>
    internal struct ObdelixBlinkingParam
    {
        public uint Interval;
        public uint Period;
        public OBDELIXWindowLayout Layout;
        public uint Reserved;
        public System.IntPtr FormHandle;
    }
    /// <summary>
    /// ByValTStr with SizeConst = 60 embeds a fixed 60-slot buffer in the struct, which is 60 bytes
    /// under the default ANSI charset. The last slot takes the terminating null, so at most 59
    /// characters survive marshaling and longer text is cut.
    /// </summary>
    internal struct ObdelixCaption
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 60)]
        public string Text;
    }
    /// <summary>
    /// Values are spaced apart and not in uniform steps, so a new command needs an explicit unused
    /// value; a member added after obdelixRestoreClientLayout without an initializer would silently
    /// become 412. obdelixUnknown, at zero, is the default.
    /// </summary>
    internal enum ObdelixCommand
    {
        obdelixUnknown = 0,
        obdelixEmulateTab = 11,
        obdelixEmulateKey = 22,
        obdelixShortCut = 33,
        obdelixSetFocus = 44,
        obdelixFormLeave = 55,
        obdelixKeyFilter = 66,
        obdelixCreateWindowParam = 77,
        obdelixAuditWindowParam = 88,
        obdelixMenuActive = 99,
        obdelixFormFocused = 111,
        obdelixPostMessageCmd = 122,
        obdelixHideForm = 133,
        obdelixFormActivate = 144,
        obdelixSetChildMode = 155,
        obdelixBlinking = 166,
        obdelixActivateClientLayout = 177,
        obdelixExistCompleteRegion = 188,
        obdelixActivateCompleteReplacement = 199,
        obdelixVerifySplitConstraints = 211,
        obdelixExistAllowedRegionState = 222,
        obdelixDockUpdate = 233,
        obdelixPeekMessage = 244,
        obdelixPostRefresh = 266,
        obdelixPostHideCTP = 277,
        obdelixShowAsync = 288,
        obdelixUnlockUpdate = 299,
        obdelixSetSplitterMove = 311,
        obdelixSetSplitterSize = 322,
        obdelixHideServiceForm = 344,
        obdelixActivateHost = 355,
        obdelixWebViewRefresh = 366,
        obdelixRefreshHost = 377,
        obdelixRefreshCTP = 388,
        obdelixExpandWindow = 399,
        obdelixRestoreClientLayout = 411,
    }
    /// <summary>
    /// Param is embedded by value, so copying an ObdelixContainerForm copies the whole form
    /// parameter block, and edits made to one copy do not reach the other.
    /// </summary>
    internal struct ObdelixContainerForm
    {
        public ObdelixFormParam Param;
        public object Glyph;
    }
    /// <summary>
    /// Numbered 0 to 3 in the same order as the first four CTPDockPosition members, so a cast keeps
    /// the side; for example dockRight (2) becomes ctpDockPositionRight (2).
    /// ctpDockPositionFloating (4) has no counterpart here.
    /// </summary>
    internal enum ObdelixDockPosition
    {
        dockLeft = 0,
        dockTop = 1,
        dockRight = 2,
        dockBottom = 3,
    }
    /// <summary>
    /// A raw pointer paired with a count. The pointer carries no length of its own, so Count is the
    /// only bound on how far it may be read, and Allowed marshals as a four-byte BOOL.
    /// </summary>
    internal struct ObdelixDragItemListHeader
    {
        public System.IntPtr ListItems;
        public int Count;
        public bool Allowed;
    }
    /// <summary>
    /// DragLayout takes DragWindowLayouts flag bits and can hold several sides at once, while
    /// ItemType holds a single ObdelixItemType.
    /// </summary>
    internal struct ObdelixDragItemParams
    {
        public DragWindowLayouts DragLayout;
        public ObdelixItemType ItemType;
        public bool Disabled;
        public System.IntPtr ItemHandle;
        public System.IntPtr Reserved;
    }
    /// <summary>
    /// Layout is OBDELIXWindowLayout rather than DragWindowLayouts. The low five bits mean the same
    /// sides in both, so a cast keeps Left through Client, but the Dock bits exist only in
    /// OBDELIXWindowLayout.
    /// </summary>
    internal struct ObdelixDragLayoutParams
    {
        internal ObdelixItemType ItemType;
        internal OBDELIXWindowLayout Layout;
        internal bool Disabled;
        internal int LayoutSize;
        internal System.IntPtr AppHandle;
    }
    internal struct ObdelixDragOverMinimizedParams
    {
        internal int KeyState;
        internal ObroVik.Extensions.WindowsAPI.POINT pt;
        internal System.IntPtr DataObject;
        internal int Effect;
        internal bool Expand;
    }
    /// <summary>
    /// Caption comes first and takes 60 inline bytes under default ANSI marshaling. FormHandle
    /// therefore starts at offset 60 in a 32-bit process and at 64 in a 64-bit one, after four
    /// bytes of alignment padding, and changing SizeConst moves every field behind it.
    /// </summary>
    internal struct ObdelixFormParam
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 60)]
        public string Caption;
        public System.IntPtr FormHandle;
        public System.IntPtr AppHandle;
        public System.IntPtr NewWindowProc;
        public System.IntPtr OldWindowProc;
        public OBDELIXWindowLayout Layout;
        /// <summary>
        /// Stored as an int rather than ObdelixItemType, so an item type needs a cast on the way in
        /// and on the way out.
        /// </summary>
        public int ItemType;
        /// <summary>
        /// Another pointer-plus-count pair, with Count as the only bound on the memory behind List.
        /// </summary>
        public System.IntPtr List;
        public int Count;
        public ObroVik.Extensions.WindowsAPI.WINDOWPOS MainPos;
    }
    internal enum ObdelixGradientDirection
    {
        gdNormal = 0,
        gdInverse = 1,
    }
    internal enum ObdelixGradientStyle
    {
        gtCornerTopLeft = 0,
        gtCornerTopRight = 1,
        gtCornerBottomRight = 2,
        gtCornerBottomLeft = 3,
        gtDiagonalRising = 4,
        gtDiagonalFalling = 5,
        gtEllipse = 6,
        gtPyramid = 7,
        gtVerticalToCenter = 8,
        gtHorizontalToCenter = 9,
        gtLeftToRight = 10,
        gtTopToBottom = 11,
    }
    internal enum ObdelixInternalRegionState
    {
        ssUnknown = 0,
        ssNormal = 1,
        ssHidden = 2,
        ssMinimized = 3,
    }
    /// <summary>
    /// The values are distinct, so ToString and Enum.Parse round-trip every name. Declaration order
    /// does not follow value, though: 33 is declared before 32, and 100 before 28. Enum.GetValues
    /// returns the members sorted by value, not in the order written. Prefixes occupy separate
    /// ranges: XL at 20–21, Oe at 22–30, WD at 40–41 and PP at 50–51, with Ol members spread around
    /// them.
    /// </summary>
    internal enum ObdelixItemType
    {
        OlUnknown = 0,
        OlFolderList = 1,
        OlOutlookBar = 2,
        OlNavigationPane = 3,
        OlMail = 4,
        OlAppointment = 5,
        OlContact = 6,
        OlJournal = 7,
        OlNote = 8,
        OlTask = 9,
        OlReadingPane = 10,
        OlTodoBar = 11,
        OlMailInspector = 12,
        OlWordMailInspector = 13,
        OlAppointmentInspector = 14,
        OlTaskInspector = 15,
        OlContactInspector = 16,
        OlJournalInspector = 17,
        OlWebViewPane = 18,
        OlReportInspector = 19,
        OlDistributionListInspector = 33,
        OlMeetingInspector = 32,
        OlDefaultInspector = 100,
        OlEnvelopeCommandBarForWordInspectorPreviwControl = 28,
        OlSharingInspector = 34,
        OlMobileInspector = 35,
        Ol10651066 = 10651066,
        Ol1067 = 1067,
        XLMain = 20,
        XLSheet = 21,
        OeMail = 22,
        OeContacts = 23,
        OeFolderList = 24,
        OePreviewPane = 25,
        OeMessageView = 26,
        OeMailInspector = 27,
        OeOutlookBar = 30,
        WDMain = 40,
        WDDocument = 41,
        PPMain = 50,
        PPDocument = 51,
        OfficeTaskPane = 110,
        OlExplorer = 101,
        Dock = 120,
    }
    internal struct ObdelixMessageCluster
    {
        public System.IntPtr wParam;
        public System.IntPtr lParam;
    }
    internal delegate void ObdelixOEShowWindowHandler(ObdelixItemType Item, System.IntPtr Handle, bool Visible);
    /// <summary>
    /// Uses bits 8 to 12 and leaves the low byte clear; for example pbBack | pbClose is 512 + 4096
    /// = 4608. ObdelixTaskPaneButton numbers the same buttons as plain ordinals, where Back is 1,
    /// so the two types cannot be cast into each other.
    /// </summary>
    [System.Flags]
    internal enum ObdelixPaneButton
    {
        pbNone = 0,
        pbDots = 1 << 8,
        pbBack = 1 << 9,
        pbNext = 1 << 10,
        pbMenu = 1 << 11,
        pbClose = 1 << 12,
    }
    internal enum ObdelixPaneLayout
    {
        plVertical = 0,
        plHorizontal = 1,
    }
    /// <summary>
    /// lpMsg is passed by ref, so a handler can rewrite the message in place and the caller sees
    /// the change. The bool result goes back to whoever invoked the handler.
    /// </summary>
    internal delegate bool ObdelixPeekMessageHandler(ref ObroVik.Extensions.WindowsAPI.MSG lpMsg, System.IntPtr hWindow, bool Unicode);
    /// <summary>
    /// Members are bits 8 to 10 without the [Flags] attribute. They can still be OR-ed, for example
    /// Picture | Caption = 768, but ToString shows such a combination as a number.
    /// </summary>
    internal enum ObdelixRefreshKind
    {
        None = 0,
        Picture = 1 << 8,
        Caption = 1 << 9,
        LighReset = 1 << 10,
    }
    internal struct ObdelixRegionParam
    {
        public int Size;
        public ObdelixInternalRegionState State;
    }
    internal enum ObdelixSkinPartKind
    {
        Header = 0,
        HeaderMinimize = 1,
        Separator = 2,
        Button = 3,
        ButtonMinimize = 4,
        GalleryItemCaption = 5,
        Shadow = 6,
        FloatingShadow = 7,
        FrameColor = 8,
        BackGround = 9,
    }
    /// <summary>
    /// Backed by byte, and traverse, at zero, is the default.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal enum ObdelixSplitMotion : byte
    {
        traverse = 0,
        dragging = 1,
        frame = 2,
    }
    /// <summary>
    /// Plain ordinals from 0 to 8. Next through Close (0 to 3) line up with ButtonImageIndex
    /// btnNext through btnClose, so casting Close gives btnClose, while Minimize (4) and every
    /// later button have no image index.
    /// </summary>
    internal enum ObdelixTaskPaneButton
    {
        Next = 0,
        Back = 1,
        Menu = 2,
        Close = 3,
        Minimize = 4,
        Dots = 5,
        None = 6,
        ScrollNext = 7,
        ScrollBack = 8,
    }
    internal enum ObdelixTaskPaneButtonState
    {
        isUp = 0,
        isFocused = 1,
        isPressed = 2,
        isDisabled = 3,
        isSelected = 4,
    }
    internal enum ObdelixTaskPanePreset
    {
        tpsDefault = 0,
        tpsXP = 1,
    }
    /// <summary>
    /// Numbering starts at 101, so zero, the default, is not a named command.
    /// </summary>
    internal enum ObdelixUCCommand
    {
        ucSetMainLoopIntercept = 101,
        ucRegisterMainLoopHandler = 102,
        ucUnregisterMainLoopHandler = 103,
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    internal enum ObdelixVisualStyle
    {
        Default = 0,
        Office2007Plus = 1,
    }
    internal delegate void ObdelixXLCellEventHandler();
    internal enum AppNegotiateFunctionCode
    {
        Unknown = 0,
        AddCustomWindowToTop = 1,
        ReplacePrevWindow = 2,
        ReplaceNextWindow = 3,
        GetReservedRect = 4,
        PlaceWindowAdjacentToRect = 5,
        RecalcPaneLayout = 6,
        GetFullClientArea = 7,
    }
    /// <summary>
    /// Pack = 4 caps alignment at four bytes, so in a 64-bit process PrevHandle can sit on a
    /// four-byte boundary straight after the two rectangles instead of being padded to eight.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 0x4)]
    internal struct AppWindowControllerParam
    {
        internal ObroVik.Extensions.WindowsAPI.RECT FullClientAreaRect;
        internal ObroVik.Extensions.WindowsAPI.RECT PreviewAreaRect;
        internal System.IntPtr PrevHandle;
        internal System.IntPtr NextHandle;
    }
    /// <summary>
    /// No UnmanagedFunctionPointer attribute is present, so if this delegate is marshaled it uses
    /// the platform default convention, stdcall on 32-bit Windows, and not the cdecl of the Int
    /// delegates.
    /// </summary>
    internal delegate System.IntPtr AppWindowMessageHandler(int uMsg, System.IntPtr wParam, System.IntPtr lParam);
    /// <summary>
    /// Natural alignment applies because there is no StructLayout attribute. Caption is LPStr, so
    /// it marshals as a pointer to a null-terminated ANSI copy and not as an inline buffer like
    /// ObdelixFormParam, and each of the three bools becomes a four-byte BOOL.
    /// </summary>
    internal struct AppWindowProperty
    {
        public System.IntPtr EmulateWindowHandle;
        public System.IntPtr WindowHandle;
        public int Offset;
        public int VisibleState;
        public System.IntPtr HostHandle;
        public int Layout;
        public int ItemType;
        public int ContainerType;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public string Caption;
        public int HostVersion;
        public int Splitter;
        public System.IntPtr ReceiverHandle;
        public bool AlwaysShowHeader;
        public bool CloseButton;
        public bool SplitterButton;
        public OBDELIXInternalRegionBorderStyle RegionBorder;
    }
    internal struct AuditKey
    {
        internal bool EnableAction;
        internal AuditKeyState State;
    }
    /// <summary>
    /// 0x0F and 0xF0 set complementary nibbles and neither is zero, so a default field has no named
    /// state. A test has to compare against both values rather than treat anything that is not
    /// pressed as released.
    /// </summary>
    internal enum AuditKeyState
    {
        csPressed = 0x0F,
        csReleased = 0xF0,
    }
    /// <summary>
    /// In a default instance every Color field equals Color.Empty, which IsEmpty reports and which
    /// differs from any named or transparent color, so an unfilled entry can be detected.
    /// </summary>
    internal struct ButtonColor
    {
        public System.Drawing.Color Border;
        public System.Drawing.Color BorderShadow;
        public System.Drawing.Color Background;
        public System.Drawing.Color FocusedBegin;
        public System.Drawing.Color FocusedEnd;
        public System.Drawing.Color SelectedBegin;
        public System.Drawing.Color SelectedEnd;
        public System.Drawing.Color PaneBegin;
        public System.Drawing.Color PaneEnd;
    }
    internal enum ButtonImageIndex
    {
        btnNext = 0,
        btnBack = 1,
        btnMenu = 2,
        btnClose = 3,
    }
    /// <summary>
    /// Floating is 4, and ObdelixDockPosition mirrors values 0 to 3.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum CTPDockPosition
    {
        ctpDockPositionLeft = 0,
        ctpDockPositionTop = 1,
        ctpDockPositionRight = 2,
        ctpDockPositionBottom = 3,
        ctpDockPositionFloating = 4,
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum CTPDockPositionRestrict
    {
        ctpDockPositionRestrictNone = 0,
        ctpDockPositionRestrictNoChange = 1,
        ctpDockPositionRestrictNoHorizontal = 2,
        ctpDockPositionRestrictNoVertical = 3,
    }
    internal delegate bool CustomCheckHandle(System.IntPtr Handle);
    /// <summary>
    /// ComEventInterface names _CustomTaskPaneEvents as the source and
    /// _CustomTaskPaneEvents_EventProvider as the provider, and the runtime routes += and -= on
    /// these events through that provider to connect a sink for the source interface.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Runtime.InteropServices.ComEventInterface(typeof(_CustomTaskPaneEvents), typeof(_CustomTaskPaneEvents_EventProvider))]
    public interface CustomTaskPaneEvents
    {
        event DockPositionStateChangeEventHandler DockPositionStateChange;
        event VisibleStateChangeEventHandler VisibleStateChange;
    }
    /// <summary>
    /// Repeats CustomTaskPaneEvents with the same attribute, giving a second interface name for the
    /// same event source.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Runtime.InteropServices.ComEventInterface(typeof(_CustomTaskPaneEvents), typeof(_CustomTaskPaneEvents_EventProvider))]
    public interface CustomTaskPaneEvents_Event
    {
        event DockPositionStateChangeEventHandler DockPositionStateChange;
        event VisibleStateChangeEventHandler VisibleStateChange;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void DockPositionStateChangeEventHandler([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CustomTaskPane CustomTaskPaneInst);
    /// <summary>
    /// All is 31, the OR of bits 0 to 4, and these bits equal Left through Client in
    /// OBDELIXWindowLayout; for example Left | Top = 5.
    /// </summary>
    [System.Flags]
    internal enum DragWindowLayouts
    {
        Unknown = 0,
        Left = 1 << 0,
        Right = 1 << 1,
        Top = 1 << 2,
        Bottom = 1 << 3,
        Client = 1 << 4,
        All = Left | Right | Top | Bottom | Client,
    }
    internal enum DrawMode
    {
        drwThemed = 0,
        drwSimple = 1,
    }
    [System.Flags]
    internal enum EventOptions
    {
        Unknown = 0,
        LockRegionState = 1 << 0,
        AvailableRegionState = 1 << 1,
        LockRefreshInspectorTab = 1 << 2,
    }
    /// <summary>
    /// Default (0) sets no condition, and bits combine, for example WindowMustVisible | DockLeft =
    /// 2 + 16 = 18.
    /// </summary>
    [System.Flags]
    internal enum FindWindowCondition
    {
        Default = 0,
        AnyVisibleState = 1 << 0,
        WindowMustVisible = 1 << 1,
        WindowMustVisibleAndMorePixel = 1 << 2,
        DockRight = 1 << 3,
        DockLeft = 1 << 4,
        DockTop = 1 << 5,
        DockBottom = 1 << 6,
    }
    /// <summary>
    /// ComImport binds to the existing COM interface with this GUID. InterfaceIsIDispatch makes
    /// every call late-bound through IDispatch by DispId, so DispId 1 has to match the server's
    /// member id, while the method's position in the declaration does not matter.
    /// </summary>
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("000C033D-0000-0000-C000-000000000046"), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch), System.Runtime.InteropServices.ComVisible(false)]
    public interface ICTPFactory
    {
        /// <summary>
        /// CTPParentWindow marshals as a VARIANT and is Optional, so it can be left as
        /// Type.Missing. Both strings travel as BSTRs, and the result returns as an interface
        /// pointer typed as object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        object CreateCTP([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string CTPAxID, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string CTPTitle, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object CTPParentWindow);
    }
    /// <summary>
    /// No InterfaceType is given, so the runtime treats this interface as dual and calls it through
    /// the vtable slot that follows the IDispatch methods.
    /// </summary>
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("000C033E-0000-0000-C000-000000000046"), System.Runtime.InteropServices.ComVisible(false)]
    public interface ICustomTaskPaneConsumer
    {
        void CTPFactoryAvailable(ICTPFactory CTPFactoryInst);
    }
    internal interface IInfoLog
    {
        void AddException(string mes, string detailedInfo);
        void AddSystemInfo(string info);
        void AddMessage(string mes);
        void AddWarning(string mes);
        void AddIndent();
        void RemoveIndent();
        void SetCountLastMessages(int count);
        string GetMessages();
        void ShowMessages(string caption);
        void ClearMessages();
        void Save(string fileName);
        bool SaveLogToFileByDefaultAfterAddingEachMessage { get; set; }
        string LogFileByDefault { get; set; }
        bool SaveLogToFileByDefaultWhenManagerIsDisposed { get; set; }
    }
    /// <summary>
    /// Dual by default, so the order of members here fixes the vtable slots and must not change;
    /// each property's accessors take slots in the order written. DefaultMember("Title") together
    /// with DispId 0 makes Title the default value for late-bound callers.
    /// </summary>
    [System.Runtime.InteropServices.ComImport, System.Reflection.DefaultMember("Title"), System.Runtime.InteropServices.Guid("000C033B-0000-0000-C000-000000000046"), System.Runtime.InteropServices.ComVisible(false)]
    public interface IMSOCustomTaskPane
    {
        [System.Runtime.InteropServices.DispId(0)]
        string Title { [System.Runtime.InteropServices.DispId(0)][return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }

        [System.Runtime.InteropServices.DispId(1)]
        object Application { [System.Runtime.InteropServices.DispId(1)][return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] get; }

        [System.Runtime.InteropServices.DispId(2)]
        object Window { [System.Runtime.InteropServices.DispId(2)][return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] get; }

        [System.Runtime.InteropServices.DispId(3)]
        bool Visible { [System.Runtime.InteropServices.DispId(3)]get; [System.Runtime.InteropServices.DispId(3)][param: System.Runtime.InteropServices.In]set; }

        [System.Runtime.InteropServices.DispId(4)]
        object ContentControl { [System.Runtime.InteropServices.DispId(4)][return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] get; }

        [System.Runtime.InteropServices.DispId(5)]
        int Height { [System.Runtime.InteropServices.DispId(5)]get; [System.Runtime.InteropServices.DispId(5)][param: System.Runtime.InteropServices.In]set; }

        [System.Runtime.InteropServices.DispId(6)]
        int Width { [System.Runtime.InteropServices.DispId(6)]get; [System.Runtime.InteropServices.DispId(6)][param: System.Runtime.InteropServices.In]set; }

        [System.Runtime.InteropServices.DispId(7)]
        CTPDockPosition DockPosition { [System.Runtime.InteropServices.DispId(7)]get; [System.Runtime.InteropServices.DispId(7)][param: System.Runtime.InteropServices.In]set; }

        [System.Runtime.InteropServices.DispId(8)]
        CTPDockPositionRestrict DockPositionRestrict { [System.Runtime.InteropServices.DispId(8)]get; [System.Runtime.InteropServices.DispId(8)][param: System.Runtime.InteropServices.In]set; }

        [System.Runtime.InteropServices.DispId(9)]
        void Delete();
    }
    internal interface IProcessHookEvent
    {
        void ProcessHookEvent(System.IntPtr hWnd, int Message, System.IntPtr wParam, System.IntPtr lParam);
        bool StopWatch { get; set; }
        System.IntPtr HostHandle { get; }
        System.IntPtr WindowHandle { get; }
        bool WatchEngineIsHook { get; set; }
        void START_WM_SETREDRAW(System.IntPtr window);
        void END_WM_SETREDRAW(System.IntPtr window);
    }
    /// <summary>
    /// Cdecl means the caller pops the arguments, so on 32-bit x86 both sides of the call must
    /// agree on it or the stack is left unbalanced. PCTPParam is a raw pointer, so the parameter
    /// block behind it is not marshaled by this delegate and has to be placed in unmanaged memory
    /// separately.
    /// </summary>
    [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal delegate int IntAddCTPProc(object CTPFactory, object CTPParentWindow, System.IntPtr PCTPParam);
    [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal delegate int IntAdvancedCommandProc(uint cfunc, System.IntPtr pcParam);
    [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal delegate int IntDeleteCTPProc(int position, object CTPParentWindow);
    [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal delegate int IntUpdateCTPProc(object CTPParentWindow, System.IntPtr PCTPParam);
    /// <summary>
    /// AWindowPos is passed by value, so the callee gets a copy and any change it makes is not
    /// returned.
    /// </summary>
    [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal delegate void IntUpdateOLExplorerParamProc(System.IntPtr ARegionHandle, ObroVik.Extensions.WindowsAPI.WINDOWPOS AWindowPos);
    internal struct MenuColor
    {
        public System.Drawing.Color Background;
        public System.Drawing.Color ItemBackground;
        public System.Drawing.Color ItemIconArea;
        public System.Drawing.Color ItemBorder;
        public System.Drawing.Color ItemSelected;
    }
    internal struct TaskItemColor
    {
        public System.Drawing.Color Background;
        public System.Drawing.Color Selected;
        public System.Drawing.Color Pressed;
        public System.Drawing.Color Border;
    }
    /// <summary>
    /// Unknown is -1, so a default field is Classic (0). Values are not consecutive: Aero (20),
    /// declared last, lies numerically between Office2007_Black (12) and Office2010_Blue (23), and
    /// 21, 22 and 26 are unused. Every member fits in a short.
    /// </summary>
    internal enum ThemeColorIndex
    {
        Unknown = -1,
        Classic = 0,
        Luna_Blue = 1,
        Luna_Olive = 2,
        Luna_Silver = 3,
        Royale = 4,
        Office2007_Blue = 10,
        Office2007_Silver = 11,
        Office2007_Black = 12,
        Office2010_Blue = 23,
        Office2010_Silver = 24,
        Office2010_Black = 25,
        Office2013_White = 27,
        Office2013_LightGray = 28,
        Office2013_DarkGray = 29,
        Office2016_Colorful = 30,
        Office2016_MediumGray = 31,
        Office2016_DarkGray = 32,
        Office2016_Black = 33,
        Office2016_White = 34,
        Aero = 20,
    }
    internal enum Transaction
    {
        ANY = 0,
        RefreshInspectorTab = 1,
        HookTransaction = 2,
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void VisibleStateChangeEventHandler([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CustomTaskPane CustomTaskPaneInst);
    internal struct WindowColor
    {
        public System.Drawing.Color Border;
        public System.Drawing.Color Background;
        public System.Drawing.Color Shadow;
        public System.Drawing.Color Caption;
    }
    /// <summary>
    /// Dispatch-only source interface whose sinks are called by DispId, with VisibleStateChange as
    /// 1 and DockPositionStateChange as 2. Those ids matter and the order of declaration does not,
    /// which is why CustomTaskPaneEvents can list the events the other way round.
    /// </summary>
    [System.Runtime.InteropServices.ComImport(), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch), System.Runtime.InteropServices.Guid("000C033C-0000-0000-C000-000000000046"), System.Runtime.InteropServices.ComVisible(false)]
    internal interface _CustomTaskPaneEvents
    {
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void VisibleStateChange([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CustomTaskPane CustomTaskPaneInst);
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void DockPositionStateChange([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CustomTaskPane CustomTaskPaneInst);
    }
}
namespace ObroVik.OL
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void OBDELIXEnterEventHandler(object sender, OBDELIXEnterEventArgs e);
    /// <summary>
    /// Single bits 7 down to 3, that is 128 down to 8, so any combination fits in one byte; for
    /// example ShortTerm | ThisSession = 160. No member is zero.
    /// </summary>
    [System.Flags]
    internal enum OBDELIXEntryIDFlags
    {
        ShortTerm = 1 << 7,
        NotRecip = 1 << 6,
        ThisSession = 1 << 5,
        Now = 1 << 4,
        NotReserved = 1 << 3,
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void OBDELIXLeaveEventHandler(object sender, OBDELIXLeaveEventArgs e);
    /// <summary>
    /// One bit per host, from 1 to 512, with ohaUnknown as zero; a set of hosts is an OR, for
    /// example ohaExcel | ohaOutlook = 5.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Flags]
    internal enum OBDELIXOfficeHostApp
    {
        ohaUnknown = 0,
        ohaExcel = 1 << 0,
        ohaWord = 1 << 1,
        ohaOutlook = 1 << 2,
        ohaPowerPoint = 1 << 3,
        ohaAccess = 1 << 4,
        ohaProject = 1 << 5,
        ohaFrontPage = 1 << 6,
        ohaMapPoint = 1 << 7,
        ohaVisio = 1 << 8,
        ohaPublisher = 1 << 9,
    }
    /// <summary>
    /// Same field order and types as ADXCTPParams, but with no StructLayout attribute it marshals
    /// with natural alignment. pType is followed by three padding bytes, which makes it 28 bytes
    /// against 25, so values move between the two types field by field and not as raw bytes.
    /// </summary>
    internal struct SelveRenCTPParams
    {
        internal byte pType;
        internal ObroVik.Extensions.ObdelixDockPosition position;
        internal int size;
        internal uint splitter;
        internal int hostVersion;
        internal bool visible;
        internal short themeIndex;
        internal short splitterSize;
    }
    /// <summary>
    /// None at zero is the default strategy.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum SelveRenCachingStrategy
    {
        None,
        NewInstanceForEachFolder,
        OneInstanceForAllFolders,
    }
    internal enum SelveRenCauseInspectorFormShowing
    {
        NewInspector = 0,
        ChangingWordInspectorHandle = 1,
        PreviewOff = 2,
        InspectorActivate = 3,
        ItemApplyMethod = 4,
        FormShowMethod = 5,
        ChangingItemLayout = 6,
        RefreshInspectorTab = 7,
    }
    internal enum SelveRenCodeContext
    {
        Initialize = 0,
        NewInspector = 1,
        ChangingInspectorWindowHandle = 2,
        InspectorClose = 3,
        InspectorActivate = 4,
        UnregisterInspector = 5,
        NewExplorer = 6,
        ExplorerClose = 7,
        FolderEvent = 8,
        WebViewProcess = 9,
        RefreshInspectorTab = 10,
        ViewSwich = 11,
    }
    /// <summary>
    /// Values are not consecutive (3 to 6, 9 to 13, 16, 18 to 23) and none is zero, so a default
    /// field holds an unnamed value.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal enum SelveRenDefaultFolders
    {
        olFolderDeletedItems = 3,
        olFolderOutbox = 4,
        olFolderSentMail = 5,
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderContacts = 10,
        olFolderJournal = 11,
        olFolderNotes = 12,
        olFolderTasks = 13,
        olFolderDrafts = 16,
        olPublicFoldersAllPublicFolders = 18,
        olFolderConflicts = 19,
        olFolderSyncIssues = 20,
        olFolderLocalFailures = 21,
        olFolderServerFailures = 22,
        olFolderJunk = 23,
    }
    /// <summary>
    /// Bit 4 is unused, so BottomNavigationPane is 32. These numbers also differ from the
    /// SelveRenExplorerLayout ordinals of the same names: LeftSubpane is 8 here and 6 there, and
    /// DockTop is 8192 here and 201 there, so converting between the two needs an explicit mapping
    /// rather than a cast.
    /// </summary>
    [System.Flags]
    public enum SelveRenExplorerAllowedDropRegions
    {
        Unknown = 0,
        TopSubpane = 1 << 0,
        BottomSubpane = 1 << 1,
        RightSubpane = 1 << 2,
        LeftSubpane = 1 << 3,
        BottomNavigationPane = 1 << 5,
        BottomTodoBar = 1 << 6,
        TopReadingPane = 1 << 7,
        BottomReadingPane = 1 << 8,
        LeftReadingPane = 1 << 9,
        RightReadingPane = 1 << 10,
        ReadingPane = 1 << 11,
        FolderView = 1 << 12,
        DockTop = 1 << 13,
        DockBottom = 1 << 14,
        DockRight = 1 << 15,
        DockLeft = 1 << 16,
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    internal delegate void SelveRenExplorerBeforeFolderSwitch_EventHandler(object sender, SelveRenExplorerBeforeFolderSwitchEventArgs e);
    /// <summary>
    /// One bit per item kind from 1 to 128, with olUnknownItem as zero; for example mail plus
    /// contact is 1 | 4 = 5.
    /// </summary>
    [System.Flags]
    public enum SelveRenExplorerItemTypes
    {
        olUnknownItem = 0,
        olMailItem = 1 << 0,
        olAppointmentItem = 1 << 1,
        olContactItem = 1 << 2,
        olTaskItem = 1 << 3,
        olJournalItem = 1 << 4,
        olNoteItem = 1 << 5,
        olPostItem = 1 << 6,
        olDistributionListItem = 1 << 7,
    }
    /// <summary>
    /// Plain ordinals grouped by hundreds: 1 to 13 with 4 and 7 unused, then 101 and 102, then 201
    /// to 204. Each value names exactly one layout, unlike the drop-region flags.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum SelveRenExplorerLayout
    {
        Unknown = 0,
        TopSubpane = 1,
        BottomSubpane = 2,
        RightSubpane = 3,
        WebViewPane = 5,
        LeftSubpane = 6,
        BottomNavigationPane = 8,
        BottomTodoBar = 9,
        TopReadingPane = 10,
        BottomReadingPane = 11,
        LeftReadingPane = 12,
        RightReadingPane = 13,
        ReadingPane = 101,
        FolderView = 102,
        DockTop = 201,
        DockBottom = 202,
        DockRight = 203,
        DockLeft = 204,
    }
    /// <summary>
    /// All is 127, the OR of the seven group bits, and Unknown (0) means no group.
    /// </summary>
    [System.Flags]
    internal enum SelveRenExplorerLayoutGroups
    {
        Unknown = 0,
        OutlookBar = 1 << 0,
        NavigationPane = 1 << 1,
        ReadingPane = 1 << 2,
        TodoBar = 1 << 3,
        SuperGrid = 1 << 4,
        WebViewPane = 1 << 5,
        Dock = 1 << 6,
        All = OutlookBar | NavigationPane | ReadingPane | TodoBar | SuperGrid | WebViewPane | Dock,
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    internal delegate void SelveRenExplorer_EventHandler(object sender, object explorer);
    /// <summary>
    /// The first four bits share their numbers with the explorer drop regions, TopSubpane 1 through
    /// LeftSubpane 8. InspectorRegion takes bit 4 (16), the bit that the explorer set leaves free.
    /// </summary>
    [System.Flags]
    public enum SelveRenInspectorAllowedDropRegions
    {
        Unknown = 0,
        TopSubpane = 1 << 0,
        BottomSubpane = 1 << 1,
        RightSubpane = 1 << 2,
        LeftSubpane = 1 << 3,
        InspectorRegion = 1 << 4,
    }
}
