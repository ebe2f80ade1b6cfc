/*
 * Static helpers for an add-in that places its own panes inside a host application's window tree.
 * They locate host windows by class name, window text, control ID or class-name path, and exchange
 * private messages with neighbouring windows through unmanaged buffers. GetAppWindowHandle is the
 * main entry point: it picks a version-specific search chain per item type, built mostly from
 * FindChildWindow, FindChildWindowWithControlID and FindWindowFromPath, and each step feeds its
 * handle into the next. The child searches walk siblings with GW_CHILD and GW_HWNDNEXT, recurse
 * depth-first when asked, and report failure as IntPtr.Zero. Each unmanaged buffer is freed inside
 * the method that allocates it, except in SendMessageCluster, where ReceiveMessageCluster frees
 * the buffer on the receiving side.
 */
namespace ObroVik.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Resources;
    using Microsoft.Win32;
    using System.IO;
    using System.Xml.Serialization;
    using System.ComponentModel.Design;

/// <summary>
/// Every member is const, static or a nested enum, so the class only groups helpers and shared
/// settings; the few mutable static fields are process-wide and shared by all callers.
/// </summary>
internal class Utils
{
    /// <summary>
    /// GetTextDocumentHandle reads these values; only olEditorText and olEditorRTF lead to a window
    /// search, and the other two values always give IntPtr.Zero there.
    /// </summary>
    internal enum OlEditorType
    {
        olEditorText = 1, 
        olEditorHTML = 2,
        olEditorRTF = 3,
        olEditorWord = 4
    }

    internal enum wdProtection
    {
        wdNoProtection = -1,
        wdAllowOnlyRevisions = 0,
        wdAllowOnlyComments = 1,
        wdAllowOnlyFormFields = 2
    }

    /// <summary>
    /// NormalizeSplitterSize clamps a splitter size to the range
    /// DefaultSplitterSize..MaxSplitterSize, i.e. 4..20, so the two constants must keep Default
    /// below Max.
    /// </summary>
    internal const int DefaultSplitterSize = 4;
    internal const int CollapsedSplitterSize = 6;
    internal const int MaxSplitterSize = 20;
    internal const int MaxSplitterButtonSize = 10;
    internal const int ContainerHeight = 20;

    /// <summary>
    /// Three exclusive splitter modes stored as plain ints rather than an enum, so any int can be
    /// passed where these are expected.
    /// </summary>
    internal const int spltOff = 0;
    internal const int spltStandart = 1;
    internal const int spltAdvanced = 2;

    internal const int spltButtonSize = 18;

    internal const int MinAppWindowWidth = 10;
    internal const int MinAppWindowHeight = 10;

    internal const int MinAdjacentWindowWidth = 10;
    internal const int MinAdjacentWindowHeight = 10;

    /// <summary>
    /// Smallest width and height that a pane window is given; the app and adjacent-window minimums
    /// above are separate and smaller.
    /// </summary>
    internal const int MinCTPWindowWidth = 74;
    internal const int MinCTPWindowHeight = 33;

    internal const int MaxObdelixCaption = 60;

    internal const Int32 DefaultBlinkInterval = 330;
    internal const Int32 DefaultBlinkPeriod = 5;

    /// <summary>
    /// Maps a host version number to the frame window class that FindMainWindowInProcess searches
    /// for. Versions 9 to 12 each have their own class, and 14 or higher share one class. Any other
    /// value, such as 8 or 13, throws a plain Exception, which propagates out of GetAppWindowHandle
    /// for the PPMain item type.
    /// </summary>
    internal static String PowerPointWindowClass(int HostVersion)
    {
        if (HostVersion == 9)
            return "PP9FrameClass";
        else if (HostVersion == 10)
            return "PP10FrameClass";
        else if (HostVersion == 11)
            return "PP11FrameClass";
        else if (HostVersion == 12)
            return "PP12FrameClass";
        else if (HostVersion >= 14)
            return "PPTFrameClass";
        else throw new Exception("PowerPointWindowClass: Unknown HostVersion.");
    }

    /// <summary>
    /// GetRefreshPos and GetSize treat this value as the reply meaning the receiving window handled
    /// the request and filled the shared buffer; any other reply counts as unanswered.
    /// </summary>
    internal const Int32 obdelixMessageResult = 77;
    internal const Int32 obdelixMessage_IsContainer = 55;
    internal const Int32 obdelixMessage_IsOneForm = 99;   
    internal const Int32 obdelixMessage_IsNET_Subclass = 101;   
    internal const Int32 obdelixMessage_IsVCL_Subclass = 202;

    /// <summary>
    /// Caption bar heights in pixels for the different visual styles; the pane header code chooses
    /// one per style.
    /// </summary>
    internal const Int32 HeaderHeightDefault = 26;
    internal const Int32 HeaderHeight2000 = 19;
    internal const Int32 HeaderHeightXP = 26;
    internal const Int32 HeaderHeightOEVista = 23;
    internal const Int32 HeaderHeight2007 = 28;
    internal const Int32 HeaderHeight2013 = 23;

    /// <summary>
    /// Sizes of a collapsed pane, with V and H as the vertical and horizontal variants, kept for
    /// each host style generation.
    /// </summary>
    internal const Int32 HeaderHeightCTPMinimizeV2013 = 72;
    internal const Int32 HeaderHeightCTPMinimizeH2013 = 24;
    internal const Int32 HeaderHeightCTPMinimizeV2010 = 66;
    internal const Int32 HeaderHeightCTPMinimizeH2010 = 26;
    internal const Int32 HeaderHeightCTPMinimizeV2007 = 70;
    internal const Int32 HeaderHeightCTPMinimizeH2007 = 42;

    internal static String ServiceCTPProgID = "ADXXServicePane.ProgID";
    /// <summary>
    /// Evaluated on every read rather than cached, so a change in
    /// RegistrySettings.StartIntResourceNET takes effect at once; the "CTP" caption is returned
    /// only in a 64-bit process with that flag off.
    /// </summary>
    internal static String ServiceCTPCaption
    {
       get
        {
            if (WindowsAPI.x64 && !RegistrySettings.StartIntResourceNET)
                return "ObdelixServiceCTP";
            else return "ObdelixServiceTP";
        }
    }
    internal static String StartIntResourceNETAtomName = "@StartIntResourceNET@";

    internal const Int32 DefaultTaskButtonHeight = 17;
    internal const Int32 DefaultTaskButtonWidth = 17;
    internal const Int32 DefaultTaskItemHeight = 20;
    internal const Int32 DefaultTaskButtonOffset = 4;
    internal const Int32 DefaultTaskButtonInterval = 1;
    internal const Int32 DefaultTaskSeparator = 2;

    internal const Int32 DefaultMenuItemHeight = 22;

    internal const Int32 HeaderHeight2000Minimize = 20;
    internal const Int32 DefaultIconHeight = 16;
    internal const Int32 DefaultIconWidth = 16;

    internal const Int32 BorderWidthFloatingDefault = 6;
    internal const Int32 BorderSize = 1;

    internal const Int32 ObdelixFormID = 777;

    /// <summary>
    /// Static fields rather than readonly ones, so any code in the assembly can reassign them; the
    /// Guid is parsed once during type initialisation.
    /// </summary>
    internal static Guid ServiceCTPClsID = new Guid("21CA4241-B50A-47df-88AF-A20D07B404BE");
    internal static String ServiceCTPPath = "Software\\Microsoft\\Office\\Outlook\\Addins\\OBDELIXServiceTaskPane";

    internal const Int32 MaxFadeLifeTime = 20;

    internal const Int32 ShadowMinimizeSize = 4;
    internal const Int32 ShadowFloatingSize = 7;

    internal const int reDesignVersion = 2;

    /// <summary>
    /// Process-wide default order layout that other code may read and overwrite at run time.
    /// </summary>
    internal static OBDELIXOrdersLayout OrderLayout = OBDELIXOrdersLayout.olHTotal;
    internal static String OBDELIXOeReceiverWindowCaption = "OBDELIXOeReceiverWindow";
    internal static String SelveRenReceiverWindowCaption = "SelveRenReceiverWindowCaption";
    internal static String OBDELIXXlReceiverWindowCaption = "OBDELIXXlReceiverWindowCaption";
    internal static String OBDELIXWdReceiverWindowCaption = "OBDELIXWdReceiverWindowCaption";
    internal static String OBDELIXPpReceiverWindowCaption = "OBDELIXPpReceiverWindowCaption";

    internal static String ObdelixWMIEmulateWindowCaption = "ObdelixWMIEmulateWindow";
    /// <summary>
    /// The DLL name follows the process bitness reported by WindowsAPI.x64, so a 64-bit process
    /// loads the 64-bit library.
    /// </summary>
    internal static String ObdelixResourceLib
    {
        get
        {
            if (WindowsAPI.x64)
                return "IntResource64.dll";
            else return "IntResource.dll";
        }
    }

    /// <summary>
    /// Convenience overload that discards the isHTML flag and returns only the browser test result.
    /// </summary>
    internal static Boolean IsWebBrowser(IntPtr hwnd)
    {
        bool isHTML = false;
        return IsWebBrowser(hwnd, ref isHTML);
    }

    /// <summary>
    /// Resolves the handle to its managed control through Control.FromChildHandle, which also finds
    /// the owning control when the handle belongs to one of that control's inner child windows.
    /// </summary>
    internal static Boolean IsWebBrowser(IntPtr hwnd, ref bool isHTML)
    {
        Control control = Control.FromChildHandle(hwnd);
        bool result = false;

        if (control != null)
        {
            // WebBrowser case: with no loaded Document the result stays false and isHTML becomes
            // true; once a Document exists the result is true and isHTML is reset to false. For
            // other controls isHTML is left as the caller passed it.
            if (control is WebBrowser)
            {
                isHTML = true;
                if ((control as WebBrowser).Document != null)
                {
                    result = true;
                    isHTML = false;
                }
            }

            // An ActiveX browser wrapper is matched only by exact type name, so a subclass or a
            // renamed wrapper type is not recognised.
            if (control.GetType().Name == "AxWebBrowser")
                result = true;
        }

        return result;
    }

    /// <summary>
    /// Returns the managed WebBrowser or any control whose type name is "AxWebBrowser" that owns
    /// the handle, and null for unmanaged windows and for other controls.
    /// </summary>
    internal static Control GetWebBrowserFromChildHandle(IntPtr hwnd)
    {
        Control control = Control.FromChildHandle(hwnd);

        if (control is WebBrowser)
            return (control as WebBrowser);
        else
            if (control != null && control.GetType().Name == "AxWebBrowser")
                return control;
            else
                return null;

    }

    /// <summary>
    /// FormHandle is set to IntPtr.Zero first, so callers can read it even when the method returns
    /// false.
    /// </summary>
    internal static Boolean IsObdelixFormHandle(IntPtr hwnd, out IntPtr FormHandle)
    {
        Boolean result = false;
        FormHandle = IntPtr.Zero;

        IntPtr HandleChild = hwnd;

        // Invalid or hidden windows are rejected before any managed lookup, so a hidden
        // OBDELIXForm child never counts.
        if (!WindowsAPI.IsWindow(HandleChild) ||
                !WindowsAPI.IsWindowVisible(HandleChild))
            return result;

        Control control = Control.FromChildHandle(HandleChild);

        // The walk starts with the control's parent, so a handle that is itself the OBDELIXForm is
        // not matched; the first OBDELIXForm ancestor found supplies FormHandle.
        if (control != null)
            for (; control.Parent != null; control = control.Parent)
            {
                if (control.Parent is OBDELIXForm)
                {
                    FormHandle = control.Parent.Handle;
                    result = true;
                    break;
                }
            }

        return result;
    }

    /// <summary>
    /// Unlike IsObdelixFormHandle, this checks only the outermost ancestor of the control, and it
    /// does not test validity or visibility of the window.
    /// </summary>
    internal static Boolean IsObdelixFormControl(IntPtr hwnd, out Control control)
    {
        Boolean result = false;
        control = Control.FromChildHandle(hwnd);

        if (control != null)
        {
            Control ParentControl = control.Parent;
            // The empty loop climbs until ParentControl has no parent, leaving it at the root of
            // the chain, or at null when the control has no parent at all.
            for (;
                    ParentControl != null && ParentControl.Parent != null;
                    ParentControl = ParentControl.Parent) { }

            // When the root is not an OBDELIXForm, the out control is cleared to null, so callers
            // get a non-null control only on a true result.
            if (ParentControl is OBDELIXForm) result = true;
                else control = null;
        }

        return result;
    }

    /// <summary>
    /// Asks AHandle for its position first; if it does not answer, it asks each sibling for a
    /// rectangle instead. RefreshPos is left untouched unless one of the two routes succeeds.
    /// </summary>
    internal static bool GetRefreshPos(IntPtr AHandle, ref WindowsAPI.WINDOWPOS RefreshPos)
    {
        bool bRes = false;

        IntPtr AllocatedMemory = Marshal.AllocHGlobal(Marshal.SizeOf(RefreshPos));
        // The WINDOWPOS is read from the buffer only when the window replies with
        // obdelixMessageResult, which confirms that it wrote the structure.
        if (SubclassMessages.msgGetAppWindowPos.SendMessage(AHandle, IntPtr.Zero, AllocatedMemory) ==
                                                            (IntPtr)obdelixMessageResult)
        {
            RefreshPos = (WindowsAPI.WINDOWPOS)Marshal.PtrToStructure(AllocatedMemory,
                                                                      typeof(WindowsAPI.WINDOWPOS));
            bRes = true;
        }
        else
        {
            // The rectangle buffer starts empty, and a non-empty rectangle after a reply is what
            // marks a sibling as having answered.
            WindowsAPI.RECT rect;
            WindowsAPI.SetRectEmpty(out rect);
            IntPtr AllocRect = Marshal.AllocHGlobal(Marshal.SizeOf(rect));
            Marshal.StructureToPtr(rect, AllocRect, false);

            // Enumerates the children of AHandle's parent, i.e. AHandle and its siblings, in
            // z-order.
            for (IntPtr CurrWindow = WindowsAPI.GetWindow(WindowsAPI.GetParent(AHandle), (uint)WindowsAPI.GWC.GW_CHILD);
                 CurrWindow != IntPtr.Zero;
                 CurrWindow = WindowsAPI.GetWindow(CurrWindow, (uint)WindowsAPI.GWC.GW_HWNDNEXT))
            {
                if (CurrWindow != AHandle)
                {
                    // Each sibling except AHandle gets msgNegotiateWindowPane with wParam 7 and
                    // the shared rectangle buffer, which it may fill in place.
                    int iRes = (int)SubclassMessages.msgNegotiateWindowPane.SendMessage(CurrWindow,
                                                                                        (IntPtr)7,
                                                                                        AllocRect);
                    // The buffer is reused across siblings without a reset; that works because it
                    // stays empty until some sibling fills it, and the loop stops at that point.
                    rect = (WindowsAPI.RECT)Marshal.PtrToStructure(AllocRect, typeof(WindowsAPI.RECT));
                    // A sibling counts as answering either by the handled reply code or by writing
                    // a non-empty rectangle, even without that code; its rectangle is then
                    // converted into RefreshPos.
                    if (iRes == obdelixMessageResult || !WindowsAPI.IsRectEmpty(ref rect))
                    {
                        bRes = true;
                        WindowsAPI.RectToWindowPos(rect, ref RefreshPos);
                        break;
                    }
                }
            }

            // The rectangle buffer is freed only on this fallback route, while the WINDOWPOS
            // buffer below is freed on both routes.
            Marshal.FreeHGlobal(AllocRect);
        }

        Marshal.FreeHGlobal(AllocatedMemory);

        return bRes;
    }

    /// <summary>
    /// Asks the window for the size of the region on the side given by WindowLayout; returns -1
    /// when the window does not reply with obdelixMessageResult.
    /// </summary>
    internal static Int32 GetSize(IntPtr WindowHandle, OBDELIXWindowLayout WindowLayout)
    {
        ObdelixRegionParam regionParam = new ObdelixRegionParam();
        IntPtr AllocatedMemory = Marshal.AllocHGlobal(Marshal.SizeOf(regionParam));
        IntPtr msgResult = IntPtr.Zero;
        try
        {
            // The buffer goes out in wParam and the layout value in lParam, the reverse of the
            // msgGetAppWindowPos call in GetRefreshPos.
            msgResult = WindowsAPI.SendMessage(WindowHandle, (int)SubclassMessages.msgGetRegionSize,
                                               AllocatedMemory, (IntPtr)(int)WindowLayout);
            if ((int)msgResult == obdelixMessageResult)
            {
                regionParam = (ObdelixRegionParam)Marshal.PtrToStructure(AllocatedMemory, typeof(ObdelixRegionParam));
                return regionParam.Size;
            }
        }
        finally
        {
            // The finally block frees the buffer even on the early return from inside the try, so
            // both exit paths release it exactly once.
            Marshal.FreeHGlobal(AllocatedMemory);
        }

        return -1;
    }

    /// <summary>
    /// Returns the stored value only when it comes back as an Int32, as a DWORD value does; a
    /// missing name yields defValue through GetValue, and a null key or a value of another type,
    /// such as the string "5", also yields defValue.
    /// </summary>
    internal static Int32 RegGetValue(RegistryKey reg, String name, Int32 defValue)
    {
        Int32 result = defValue;
        if (reg != null)
        {
            object value = reg.GetValue(name, defValue);
            if (value is Int32) result = (Int32)value;
        }

        return result;
    }

    /// <summary>
    /// Converts edge coordinates to position and size: left 10, top 5, right 30, bottom 25 gives X
    /// 10, Y 5, Width 20, Height 20. No ordering check is made, so right less than left gives a
    /// negative width.
    /// </summary>
    internal static void SetRect(ref System.Drawing.Rectangle rect,
                                 Int32 left, Int32 top,
                                 Int32 right, Int32 bottom)
    {
        rect.X = left;
        rect.Y = top;
        rect.Width = right - left;
        rect.Height = bottom - top;
    }

        /// <summary>
        /// Unknown positions map to an empty string, so callers must handle "" rather than an
        /// exception.
        /// </summary>
        internal static string DockPositionToString(ObdelixDockPosition position)
    {
        switch (position)
        {
            case ObdelixDockPosition.dockLeft:  return "Left";
            case ObdelixDockPosition.dockTop:  return "Top";
            case ObdelixDockPosition.dockRight:  return "Right";
            case ObdelixDockPosition.dockBottom:  return "Bottom";
            default: return "";
        }
    }

    /// <summary>
    /// Values outside the nine listed layouts fall through the switch and return an empty string.
    /// </summary>
    internal static string WindowLayoutToString(OBDELIXWindowLayout layout)
    {
        switch (layout)
        {
            case OBDELIXWindowLayout.Left: return "Left";
            case OBDELIXWindowLayout.Right: return "Right";
            case OBDELIXWindowLayout.Top: return "Top";
            case OBDELIXWindowLayout.Bottom: return "Bottom";
            case OBDELIXWindowLayout.Client: return "Client";
            case OBDELIXWindowLayout.DockLeft: return "DockLeft";
            case OBDELIXWindowLayout.DockTop: return "DockTop";
            case OBDELIXWindowLayout.DockRight: return "DockRight";
            case OBDELIXWindowLayout.DockBottom: return "DockBottom";
        }

        return "";
    }

    /// <summary>
    /// Clamps in place to 4..20: 25 becomes 20, 2 or 0 becomes 4, and 12 is unchanged. The upper
    /// clamp runs first, but the two bounds cannot conflict because Default is less than Max.
    /// </summary>
    internal static void NormalizeSplitterSize(ref Int32 splitterSize)
    {
        if (splitterSize > MaxSplitterSize) splitterSize = MaxSplitterSize;
        if (splitterSize < Utils.DefaultSplitterSize) splitterSize = Utils.DefaultSplitterSize;
    }

    internal const int DefaultFadeInterval = 5;
    /// <summary>
    /// Six opacity steps ending at 1 (fully opaque); a fade walks these by index, so the array
    /// length sets the number of steps.
    /// </summary>
    internal static double[] FadeAlphaValues = new double[] {0.05, 0.2, 0.4, 0.6, 0.8, 1};

    internal const int HighLightFadeInterval = 19;
    /// <summary>
    /// Twenty opacity steps rising evenly by 0.05 up to 1, giving a slower and smoother ramp than
    /// FadeAlphaValues.
    /// </summary>
    internal static double[] HighLightAlphaValues =
        new[]
            {
                0.05, 0.10, 0.15, 0.2, 0.25, 0.30, 0.35, 0.40, 0.45, 0.5,
                0.55, 0.60, 0.65, 0.70, 0.75, 0.80, 0.85, 0.90, 0.95, 1
            };

    /// <summary>
    /// Public and mutable: CompareOBDELIXStrings reads this field on each call, so reassigning it
    /// changes how every later comparison treats case.
    /// </summary>
    public static CultureInfo OBDELIXCultureInfo = CultureInfo.InvariantCulture;

    internal static void LockWindowTemporary(IntPtr lockWindow, IntPtr receiverHandle)
    {
    }

    internal static void LockWindowTemporary(IntPtr lockWindow, IntPtr receiverHandle, uint intervalBefore)
    {
    }

    /// <summary>
    /// The system color value is packed as 0x00BBGGRR, red in the low byte: 0x00FF8040 gives red
    /// 0x40 (64), green 0x80 (128), blue 0xFF (255). Alpha defaults to 255.
    /// </summary>
    internal static Color GetSystemColor(Int32 index)
    {
        uint sysColorValue = WindowsAPI.GetSysColor(index);
        Int32 red = (Int32)sysColorValue & 0xff;
        Int32 green = ((Int32)sysColorValue >> 8) & 0xff;
        Int32 blue = ((Int32)sysColorValue >> 16) & 0xff;

        return Color.FromArgb(red, green, blue);
    }

    /// <summary>
    /// Moves each channel toward 255 by percent of the remaining distance: red 100 at 20 percent
    /// adds 155*20/100 = 31, giving 131. Percent is meant to be 0..100; above 100 a channel passes
    /// 255 and Color.FromArgb throws ArgumentException.
    /// </summary>
    internal static Color LighterColor(Color color, Int32 percent)
    {
        Int32 red = color.R;
        Int32 green = color.G;
        Int32 blue = color.B;

        red += WindowsAPI.MulDiv(255 - red, percent, 100);
        green += WindowsAPI.MulDiv(255 - green, percent, 100);
        blue += WindowsAPI.MulDiv(255 - blue, percent, 100);

        return Color.FromArgb(red, green, blue); 
    }

    /// <summary>
    /// Scales each channel toward 0 by percent of its own value: red 200 at 25 percent loses
    /// 200*25/100 = 50, giving 150. Percent 100 yields black, and above 100 a channel goes negative
    /// and Color.FromArgb throws.
    /// </summary>
    internal static Color DarkerColor(Color color, Int32 percent)
    {
        Int32 red = color.R;
        Int32 green = color.G;
        Int32 blue = color.B;

        red -= WindowsAPI.MulDiv(red, percent, 100);
        green -= WindowsAPI.MulDiv(green, percent, 100);
        blue -= WindowsAPI.MulDiv(blue, percent, 100);

        return Color.FromArgb(red, green, blue);            
    }


    /// <summary>
    /// Classifies font-loading failures: the listed exception types, including subclasses such as
    /// COMException under ExternalException, count as non-critical, and any other type is reported
    /// as critical.
    /// </summary>
    private static Boolean IsCriticalFontException(Exception ex)
    {
        Boolean result = true;

        if ((ex is ExternalException) ||
            (ex is ArgumentException) ||
            (ex is OutOfMemoryException) ||
            (ex is InvalidOperationException) ||
            (ex is NotImplementedException) ||
            (ex is System.IO.FileNotFoundException)) result = false;

        return result;
    }

    /// <summary>
    /// Recursively repaints a window and its whole visible subtree; a hidden window stops the
    /// descent, so children of a hidden window are never painted even if they are marked visible.
    /// </summary>
    internal static void PaintAll(IntPtr StartWnd)
    {
       if (WindowsAPI.IsWindowVisible(StartWnd))
       {
           // SendMessage is synchronous, so the parent finishes painting before its children are
           // painted, which keeps children drawn on top.
           WindowsAPI.SendMessage(StartWnd, 0x000F /*WM_PAINT*/, IntPtr.Zero, IntPtr.Zero);
           
           // Each child is handled depth-first before the next sibling, so recursion depth equals
           // the depth of the window tree.
           for (IntPtr hwnd = WindowsAPI.GetWindow(StartWnd, (uint)WindowsAPI.GWC.GW_CHILD);
                     hwnd != IntPtr.Zero;
                     hwnd = WindowsAPI.GetWindow(hwnd, (uint)WindowsAPI.GWC.GW_HWNDNEXT))
           {
               PaintAll(hwnd);
           }
       }
    }

    /// <summary>
    /// Packs two pointer-sized values into one unmanaged block and posts it in lParam of
    /// msgObdelixCommand with wParam 122. Ownership of the block passes to the receiver, which must
    /// release it through ReceiveMessageCluster.
    /// </summary>
    internal static void SendMessageCluster(IntPtr handle, IntPtr wParam, IntPtr lParam)
    {
        // The struct can be passed to Marshal.SizeOf without an initialiser only because wParam
        // and lParam are its only instance fields, which makes it definitely assigned.
        ObdelixMessageCluster cluster;
        cluster.wParam = wParam;
        cluster.lParam = lParam;

        IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(cluster));
        Marshal.StructureToPtr(cluster, ptr, false);

        // The block is freed here only when the target is not a window or PostMessage fails, since
        // then no receiver will ever see it; on success it must not be touched again on this side.
        if (!WindowsAPI.IsWindow(handle) ||
            !WindowsAPI.PostMessage(handle,(int)SubclassMessages.msgObdelixCommand, (IntPtr)122,
                                   ptr))
            Marshal.FreeHGlobal(ptr);
    }

    /// <summary>
    /// Receiving half of SendMessageCluster: reads the two values and frees the block, so it must
    /// be called exactly once per posted message; a zero LParam leaves both outputs at IntPtr.Zero.
    /// </summary>
    internal static void ReceiveMessageCluster(Message msg, out IntPtr wParam, out IntPtr lParam)
    {
        wParam = IntPtr.Zero;
        lParam = IntPtr.Zero;
        if (msg.LParam != IntPtr.Zero)
        {
            ObdelixMessageCluster cluster = (ObdelixMessageCluster)Marshal.PtrToStructure(msg.LParam, typeof(ObdelixMessageCluster));
            wParam = cluster.wParam;
            lParam = cluster.lParam;
            Marshal.FreeHGlobal(msg.LParam);
        }
    }

    /// <summary>
    /// Case-insensitive comparison after trimming both strings, so " Inbox " equals "inbox"; a null
    /// argument throws from Trim before any comparison.
    /// </summary>
    public static Boolean CompareOBDELIXStrings(string str1, string str2)
    {
        if (String.Compare(str1.Trim(), str2.Trim(), true, OBDELIXCultureInfo) == 0) return true; else return false;
    }


    #region AppWindowPropertyFunctions
    internal static String GetResourcePath()
    {
        return "ObroVik.OL.Resources";

    }

    /// <summary>
    /// Copies every listed property from Src to Dst one by one; a property added to
    /// AppWindowProperty is not copied unless it is also added here.
    /// </summary>
    internal static void CopyAppWindowProperty(ref AppWindowProperty Dst, AppWindowProperty Src)
    {
        Dst.WindowHandle = Src.WindowHandle;
        Dst.Offset = Src.Offset;
        Dst.VisibleState = Src.VisibleState;
        Dst.HostHandle = Src.HostHandle;
        Dst.Layout = Src.Layout;
        Dst.ItemType = Src.ItemType;
        Dst.ContainerType = Src.ContainerType;
        Dst.HostVersion = Src.HostVersion;
        Dst.Splitter = Src.Splitter;
        Dst.Caption = Src.Caption;
        Dst.ReceiverHandle = Src.ReceiverHandle;
        Dst.EmulateWindowHandle = Src.EmulateWindowHandle;
        Dst.AlwaysShowHeader = Src.AlwaysShowHeader;
        Dst.CloseButton = Src.CloseButton;
        Dst.SplitterButton = Src.SplitterButton;
        Dst.RegionBorder = Src.RegionBorder;
    }

    #endregion

    #region Window functions
    /// <summary>
    /// Sends or posts Msg to every direct child of HWNDParent that passes the filters, not only the
    /// first; it does not recurse into grandchildren.
    /// </summary>
    internal static void SendMessageFindWindows(IntPtr HWNDParent,
                                                IntPtr ExcludedHandle,
                                                String WindowName,
                                                String WindowClass,
                                                Int32 Msg,
                                                IntPtr wparam,
                                                IntPtr lparam, bool MakePostMessage)
    {
        Log.AddMessage("SendMessageFindWindows");
        String TmpClassWindow = String.Empty;
        String TmpWindowText = String.Empty;
        UInt32 dwprocid = 0;
        // Windows owned by other processes are skipped, so the message reaches only windows of
        // this process.
        UInt32 dwCurrentprocid = WindowsAPI.GetCurrentProcessId();
        IntPtr hwndWindow = WindowsAPI.GetWindow(HWNDParent,
                                                 (uint)WindowsAPI.GWC.GW_CHILD);
        while (hwndWindow != IntPtr.Zero)
        {
            WindowsAPI.GetWindowThreadProcessId(hwndWindow, out dwprocid);
            if (dwCurrentprocid != dwprocid)
            {
                hwndWindow = WindowsAPI.GetWindow(hwndWindow,
                                                  (uint)WindowsAPI.GWC.GW_HWNDNEXT);
                continue;
            }

            TmpClassWindow = WindowsAPI.GetClassName(hwndWindow);

            // Only windows whose class contains "TADXRECEIVERWINDOW" or "WINDOWSFORMS", compared
            // in upper case, are considered; all other classes are skipped before their text is
            // read.
            if (TmpClassWindow.ToUpper().IndexOf("TADXRECEIVERWINDOW") < 0 &&
                TmpClassWindow.ToUpper().IndexOf("WINDOWSFORMS") < 0)
            {
                hwndWindow = WindowsAPI.GetWindow(hwndWindow,
                                                  (uint)WindowsAPI.GWC.GW_HWNDNEXT);
                continue;
            }

            TmpWindowText = WindowsAPI.GetWindowText(hwndWindow);
            // Class and text use case-sensitive substring tests, and an empty filter matches
            // anything; with both filters empty, every qualifying window except ExcludedHandle is
            // targeted.
            bool CheckClassWindow = (TmpClassWindow.IndexOf(WindowClass) >= 0 || WindowClass == String.Empty);
            bool CheckWindowName = (TmpWindowText.IndexOf(WindowName) >= 0 || WindowName == String.Empty);
            if ((CheckClassWindow && CheckWindowName) && hwndWindow != ExcludedHandle)
            {
                // PostMessage queues the message and returns at once, while SendMessage waits
                // until each target has processed it before the walk moves on.
                if(MakePostMessage)
                    // Send the Msg message to a Window
                    WindowsAPI.PostMessage(hwndWindow,
                                            Msg,
                                            wparam,
                                            lparam);
                else
                    WindowsAPI.SendMessage(hwndWindow,
                                            Msg,
                                            wparam,
                                            lparam);
            }

            hwndWindow = WindowsAPI.GetWindow(hwndWindow,
                                              (uint)WindowsAPI.GWC.GW_HWNDNEXT);
        }
    }

    /// <summary>
    /// Searches only the direct children of HWNDParent. It returns the first visible match from
    /// this process; if none is visible, it returns the last hidden match from this process, and
    /// IntPtr.Zero when nothing matches.
    /// </summary>
    internal static IntPtr FindMainWindowInProcess(IntPtr HWNDParent,
                                                   String WindowName,
                                                   String WindowClass)
    {
        IntPtr hret = IntPtr.Zero;
        String TmpClassWindow = String.Empty;
        String TmpWindowText = String.Empty;
        UInt32 dwProcID;

        IntPtr hwndWindow = WindowsAPI.GetWindow(HWNDParent,
                                                 (uint)WindowsAPI.GWC.GW_CHILD);
        while (hwndWindow != IntPtr.Zero)
        {
            TmpWindowText = WindowsAPI.GetWindowText(hwndWindow);
            TmpClassWindow = WindowsAPI.GetClassName(hwndWindow);

            // Substring tests on class and text, where an empty filter matches anything; the
            // process check comes after the text and class tests.
            bool CheckClassWindow = (TmpClassWindow.IndexOf(WindowClass) >= 0 || WindowClass == String.Empty);
            bool CheckWindowName = (TmpWindowText.IndexOf(WindowName) >= 0 || WindowName == String.Empty);
            if (CheckClassWindow && CheckWindowName)
            {
                WindowsAPI.GetWindowThreadProcessId(hwndWindow, out dwProcID);
                if (WindowsAPI.GetCurrentProcessId() == dwProcID)
                {
                    hret = hwndWindow;
                    if (WindowsAPI.IsWindowVisible(hret))
                        break;
                }
            }

            hwndWindow = WindowsAPI.GetWindow(hwndWindow,
                                              (uint)WindowsAPI.GWC.GW_HWNDNEXT);
        }

        return hret;
    }

    /// <summary>
    /// Lockup the main window of the process.
    /// </summary>
    /// <param name="HWNDParent">Handle of the parent window</param>
    /// <param name="WindowName">Window name</param>
    /// <param name="WindowClass">Class name of window</param>
    /// <param name="MustVisible">All handle must be visible or not</param>
    /// <returns>If it finds the required window returns its handle else IntPtr.Zero</returns>
    internal static IntPtr FindMainWindowInProcess(IntPtr HWNDParent,
                                                   String WindowName,
                                                   String WindowClass,
                                                   bool MustVisible)
    {
        IntPtr hret = IntPtr.Zero;
        String TmpClassWindow = String.Empty;
        String TmpWindowText = String.Empty;

        UInt32 dwProcID;

        IntPtr hwndWindow = WindowsAPI.GetWindow(HWNDParent,
                                                 (uint)WindowsAPI.GWC.GW_CHILD);
        while (hwndWindow != IntPtr.Zero)
        {
            TmpWindowText = WindowsAPI.GetWindowText(hwndWindow);
            TmpClassWindow = WindowsAPI.GetClassName(hwndWindow);

            bool CheckClassWindow = (TmpClassWindow.IndexOf(WindowClass) >= 0 || WindowClass == String.Empty);
            bool CheckWindowName = (TmpWindowText.IndexOf(WindowName) >= 0 || WindowName == String.Empty);
            if (CheckClassWindow && CheckWindowName)
            {
                WindowsAPI.GetWindowThreadProcessId(hwndWindow, out dwProcID);
                if (WindowsAPI.GetCurrentProcessId() == dwProcID)
                {
                    hret = hwndWindow;

                    // With MustVisible false, the first match from this process wins whether
                    // hidden or not; with true, this behaves like the three-argument overload and
                    // falls back to the last hidden match.
                    if((MustVisible && WindowsAPI.IsWindowVisible(hret)) || !MustVisible)
                        break;
                }
            }


            hwndWindow = WindowsAPI.GetWindow(hwndWindow,
                                              (uint)WindowsAPI.GWC.GW_HWNDNEXT);
        }

        return hret;
    }

    /// <summary>
    /// This function finds a child window containing not child window.
    /// </summary>
    /// <param name="HWNDParent">Handle of the parent window</param>
    /// <param name="WindowName">Window name</param>
    /// <param name="WindowClass">Class name of window</param>
    /// <param name="detail">If true then it finds all child of window in depth otherwise it finds only the first level children</param>
    /// <returns>If function succeeds the return value is a handle of the found windows,
    ///          otherwise the return value is zero</returns>
    internal static IntPtr FindExactChildWindow(IntPtr HWNDParent,
                                                String WindowName,
                                                String WindowClass,
                                                bool detail)
    {
        // Unlike the other finders, this one requires the class and text to begin with the filter:
        // "Afx" matches "AfxWndW", but "WndW" does not.
        String TmpClassWindow = String.Empty;
        IntPtr hwnd = IntPtr.Zero;
        IntPtr hwndTarget = IntPtr.Zero;
        String TmpWindowText = String.Empty;
        String TmpName = String.Empty;

        IntPtr hwndWindow = WindowsAPI.GetWindow(HWNDParent,
                                                 (uint)WindowsAPI.GWC.GW_CHILD);
        while (hwndWindow != IntPtr.Zero)
        {
            // The text is fetched only when a name filter is given; otherwise TmpName stays empty
            // and the name test passes through the empty-filter clause.
            if (WindowName != String.Empty)
                TmpName = WindowsAPI.GetWindowText(hwndWindow);
            TmpClassWindow = WindowsAPI.GetClassName(hwndWindow);

            bool CheckClassWindow = (TmpClassWindow.IndexOf(WindowClass) == 0 || WindowClass == String.Empty);
            bool CheckWindowName = (TmpName.IndexOf(WindowName) == 0 || WindowName == String.Empty);
            if (CheckClassWindow && CheckWindowName)
            {
                hwnd = hwndWindow;
                hwndTarget = hwnd;
                break;
            }
            else
            {
                // With detail true, a non-matching child is searched depth-first before the next
                // sibling; children of a matching window are never searched, because a match ends
                // the walk.
                if (detail)
                {
                    hwnd = FindExactChildWindow(hwndWindow,
                                                WindowName,
                                                WindowClass,
                                                true);
                    if (hwnd != IntPtr.Zero)
                    {
                        hwndTarget = hwnd;
                        break;
                    }
                }
            }

            hwndWindow = WindowsAPI.GetWindow(hwndWindow,
                                              (uint)WindowsAPI.GWC.GW_HWNDNEXT);
        }

        hwnd = hwndTarget;

        return hwnd;
    }

    /// <summary>
    /// This function finds a child window containing not child window.
    /// </summary>
    /// <param name="HWNDParent">Handle of the parent window</param>
    /// <param name="WindowName">Window name</param>
    /// <param name="WindowClass">Class name of window</param>
    /// <param name="ExcludeChildWindow">If there no child window with 
    /// that string will be a search result</param>
    /// <param name="detail">If true then it finds all child of window in depth otherwise it finds only the first level children</param>
    /// <returns>If function succeeds the return value is a handle of the found windows,
    /// otherwise the return value is zero</returns>
    internal static IntPtr FindChildWindow(IntPtr HWNDParent,
                                           String WindowName,
                                           String WindowClass,
                                           String ExcludeChildWindowClass,
                                           bool detail)
    {
        // Same search as FindChildWindowV with findVisibleWindow false, so hidden windows can be
        // candidates.
        return FindChildWindowV(HWNDParent, WindowName, WindowClass, ExcludeChildWindowClass, detail, false);
    }


    /// <summary>
    /// This function finds a child window containing not child window.
    /// </summary>
    /// <param name="HWNDParent">Handle of the parent window</param>
    /// <param name="WindowName">Window name</param>
    /// <param name="WindowClass">Class name of window</param>
    /// <param name="ExcludeChildWindow">If there no child window with 
    /// that string will be a search result</param>
    /// <param name="detail">If true then it finds all child of window in depth otherwise it finds only the first level children</param>
    /// <returns>If function succeeds the return value is a handle of the found windows,
    /// otherwise the return value is zero</returns>
    internal static IntPtr FindChildWindowV(IntPtr HWNDParent,
                                           String WindowName,
                                           String WindowClass,
                                           String ExcludeChildWindowClass,
                                           bool detail,
                                           bool findVisibleWindow)
    {
        // A candidate is a child whose class contains WindowClass and whose text contains
        // WindowName, so "AfxWnd" also matches "AfxWndA" and "AfxWndW". A candidate that is
        // rejected is still remembered in hwndTarget and the scan goes on. The result is the first
        // accepted window, or else the last candidate or recursive result seen.
        String TmpClassWindow = String.Empty;
        IntPtr hwnd = IntPtr.Zero;
        IntPtr hwndTarget = IntPtr.Zero;
        String TmpWindowText = String.Empty;
        String TmpName = String.Empty;

        IntPtr hwndWindow = WindowsAPI.GetWindow(HWNDParent,
                                                 (uint)WindowsAPI.GWC.GW_CHILD);
        while (hwndWindow != IntPtr.Zero)
        {
            // Parsed as (findVisibleWindow && visible) || !findVisibleWindow: when visibility is
            // required, hidden windows are skipped entirely, including their subtrees, since the
            // recursion below is inside this block.
            if (findVisibleWindow && WindowsAPI.IsWindowVisible(hwndWindow) || !findVisibleWindow)
            {

                // TmpName is fetched only with a name filter; it is never reset between siblings,
                // which does not matter because an empty filter passes the name test anyway.
                if (WindowName != String.Empty) TmpName = WindowsAPI.GetWindowText(hwndWindow);
                TmpClassWindow = WindowsAPI.GetClassName(hwndWindow);

                bool CheckClassWindow = (TmpClassWindow.IndexOf(WindowClass) >= 0 || WindowClass == String.Empty);
                bool CheckWindowName = (TmpName.IndexOf(WindowName) >= 0 || WindowName == String.Empty);
                if (CheckClassWindow && CheckWindowName)
                {
                    hwnd = hwndWindow;
                    hwndTarget = hwnd;

                    // A non-empty exclusion class turns acceptance into a test of the candidate's
                    // direct children instead of its visibility; the candidate's own visibility is
                    // then not checked, apart from the findVisibleWindow filter.
                    if (ExcludeChildWindowClass != String.Empty)
                    {
                        String TmpExcludeClass;
                        // A leading '#' inverts the test: "#Edit" accepts a candidate only if it
                        // has a direct child whose class contains "Edit", while plain "Edit"
                        // accepts one only if it has no such child.
                        if (ExcludeChildWindowClass.IndexOf("#") == 0)
                        {
                            TmpExcludeClass = ExcludeChildWindowClass;
                            TmpExcludeClass = TmpExcludeClass.Remove(0, 1);
                            if (FindChildWindowV(hwndWindow,
                               String.Empty,
                               TmpExcludeClass,
                               String.Empty,
                               false, findVisibleWindow) != IntPtr.Zero)
                            {
                                break;
                            }
                        }
                        else
                        {
                            // The probe searches direct children only, with detail false and no
                            // name filter, so grandchildren carrying the excluded class do not
                            // disqualify the candidate.
                            if (FindChildWindowV(hwndWindow,
                                       String.Empty,
                                       ExcludeChildWindowClass,
                                       String.Empty,
                                       false, findVisibleWindow) == IntPtr.Zero)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Without an exclusion class, a hidden candidate is remembered but the
                        // scan continues looking for a visible one. Example: siblings A (hidden)
                        // and B (visible) of the wanted class give B; if B is hidden too, the
                        // result is B, the last candidate.
                        if (WindowsAPI.IsWindowVisible(hwnd))
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Recursion happens only into children that did not match; a found descendant
                    // ends the walk only if it is visible, and otherwise it replaces hwndTarget
                    // while later siblings are still searched.
                    if (detail)
                    {
                        hwnd = FindChildWindowV(hwndWindow,
                                               WindowName,
                                               WindowClass,
                                               ExcludeChildWindowClass,
                                               true,
                                               findVisibleWindow);
                        if (hwnd != IntPtr.Zero)
                        {
                            hwndTarget = hwnd;
                            if (WindowsAPI.IsWindowVisible(hwnd))
                            {
                                break;
                            }
                        }
                    }
                }

            }

            hwndWindow = WindowsAPI.GetWindow(hwndWindow,
                                              (uint)WindowsAPI.GWC.GW_HWNDNEXT);
        }

        // hwndTarget holds the accepted window or the last fallback, and IntPtr.Zero when no
        // candidate was found at any depth.
        hwnd = hwndTarget;

        return hwnd;
    }


    /// <summary>
    /// This function finds a child window containing not child window by its ControlID in edit control.
    /// </summary>
    /// <param name="HWNDParent">Handle of the parent window</param>
    /// <param name="WindowName">Window name</param>
    /// <param name="WindowClass">Class name of window</param>
    /// <param name="ExcludeChildWindow">If there no child window with 
    /// that string will be a search result</param>
    /// <param name="detail">If true then it finds all child of window in depth otherwise it finds only the first level children</param>
    /// <param name="ControlID">Found the window with that is ID</param>
    /// <returns>If function succeeds the return value is a handle of the found windows,
    /// otherwise the return value is zero</returns>
    internal static IntPtr FindChildWindowWithControlID(IntPtr HWNDParent,
                                           String WindowName,
                                           String WindowClass,
                                           String ExcludeChildWindowClass,
                                           bool detail,
                                           Int32 ControlID)
    {
        String TmpClassWindow = String.Empty;
        IntPtr hwnd = IntPtr.Zero;
        IntPtr hwndTarget = IntPtr.Zero;
        String TmpWindowText = String.Empty;
        String TmpName = String.Empty;

        IntPtr hwndWindow = WindowsAPI.GetWindow(HWNDParent,
                                                 (uint)WindowsAPI.GWC.GW_CHILD);
        while (hwndWindow != IntPtr.Zero)
        {
            if (WindowName != String.Empty)
                TmpName = WindowsAPI.GetWindowText(hwndWindow);
            TmpClassWindow = WindowsAPI.GetClassName(hwndWindow);
            // The control ID comes from GWL_ID; ControlID 0 switches the ID test off, so only a
            // non-zero ID narrows the search.
            Int32 TmpId = (Int32)WindowsAPI.GetWindowLongCheckUnicode(hwndWindow,
                                       WindowsAPI.GWL_ID);
            bool CheckClassWindow = (TmpClassWindow.IndexOf(WindowClass) >= 0 || WindowClass == String.Empty);
            bool CheckWindowName = (TmpName.IndexOf(WindowName) >= 0 || WindowName == String.Empty);
            // Apart from the ID test and the lack of a visibility filter, acceptance and fallback
            // follow FindChildWindowV: a rejected candidate is remembered and scanning continues.
            bool CheckControlID = (TmpId == ControlID || ControlID == 0);
            if (CheckClassWindow && CheckWindowName && CheckControlID)
            {
                hwnd = hwndWindow;
                hwndTarget = hwnd;

                if (ExcludeChildWindowClass != String.Empty)
                {
                    String TmpExcludeClass;
                    if (ExcludeChildWindowClass.IndexOf("#") == 0)
                    {
                        TmpExcludeClass = ExcludeChildWindowClass;
                        TmpExcludeClass = TmpExcludeClass.Remove(0, 1);
                        // The exclusion probes also pass ControlID, so with a non-zero ID only
                        // direct children that carry that same ID count when the candidate's
                        // children are tested.
                        if (FindChildWindowWithControlID(hwndWindow,
                           String.Empty,
                           TmpExcludeClass,
                           String.Empty,
                           false, ControlID) != IntPtr.Zero)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (FindChildWindowWithControlID(hwndWindow,
                                   String.Empty,
                                   ExcludeChildWindowClass,
                                   String.Empty,
                                   false, ControlID) == IntPtr.Zero)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    if (WindowsAPI.IsWindowVisible(hwnd))
                    {
                        break;
                    }
                }
            }
            else
            {
                // Recursion into a non-matching child keeps the exclusion class and the ID, so
                // every level of the subtree applies the same three tests.
                if (detail)
                {
                    hwnd = FindChildWindowWithControlID(hwndWindow,
                                           WindowName,
                                           WindowClass,
                                           ExcludeChildWindowClass,
                                           true,
                                           ControlID);
                    if (hwnd != IntPtr.Zero)
                    {
                        hwndTarget = hwnd;
                        if (WindowsAPI.IsWindowVisible(hwnd))
                        {
                            break;
                        }
                    }
                }
            }

            hwndWindow = WindowsAPI.GetWindow(hwndWindow,
                                              (uint)WindowsAPI.GWC.GW_HWNDNEXT);
        }

        hwnd = hwndTarget;

        return hwnd;
    }

    /// <summary>
    /// This function finds a child window. It not guaranteed that it is a NotChildWindow
    /// </summary>
    /// <param name="HWNDParent">Handle of the parent window</param>
    /// <param name="WindowName">Window name</param>
    /// <param name="WindowClass">Class name of window</param>
    /// <param name="detail">If true then it finds all child of window in depth otherwise it finds only the first level children</param>
    /// <returns>Returns handle of the found window</returns>
    internal static IntPtr FindAnyChildWindow(IntPtr HWNDParent,
                                              String WindowName,
                                              String WindowClass,
                                              bool detail)
    {
        // Returns the first match in depth-first order, using substring tests and no visibility or
        // exclusion checks; a match ends the search at once.
        IntPtr hwTmp = IntPtr.Zero;
        IntPtr hwndTarget = IntPtr.Zero;
        String TmpClassWindow = String.Empty;
        String TmpWindowText = String.Empty;
        String TmpName = String.Empty;

        IntPtr hwndWindow = WindowsAPI.GetWindow(HWNDParent,
                                                 (uint)WindowsAPI.GWC.GW_CHILD);
        while (hwndWindow != IntPtr.Zero)
        {
            if (WindowName != String.Empty)
            {
                TmpName = WindowsAPI.GetWindowText(hwndWindow);
            }

            TmpClassWindow = WindowsAPI.GetClassName(hwndWindow);

            bool CheckClassWindow = (TmpClassWindow.IndexOf(WindowClass) >= 0 || WindowClass == String.Empty);
            bool CheckWindowName = (TmpName.IndexOf(WindowName) >= 0 || WindowName == String.Empty);
            if (CheckClassWindow && CheckWindowName)
            {
                hwTmp = hwndWindow;
                hwndTarget = hwTmp;
                break;
            }
            else
            {
                // Children of a matching window are never visited; with detail false only the
                // direct children of HWNDParent are tested.
                if (detail)
                {
                    hwTmp = FindAnyChildWindow(hwndWindow,
                                               WindowName,
                                               WindowClass,
                                               true);
                    if (hwTmp != IntPtr.Zero)
                    {
                        hwndTarget = hwTmp;
                        break;
                    }
                }
            }

            hwndWindow = WindowsAPI.GetWindow(hwndWindow,
                                              (uint)WindowsAPI.GWC.GW_HWNDNEXT);
        }

        hwTmp = hwndTarget;

        return hwTmp;
    }

    internal static String GetWindowClassName(IntPtr HWNDWindow)
    {
        return WindowsAPI.GetClassName(HWNDWindow);
    }

    /// <summary>
    /// Finds emulate window
    /// </summary>
    /// <param name="Parent">Parent window handle</param>
    /// <param name="WindowName">Window name</param>
    /// <param name="WindowClass">Class name of window</param>
    /// <param name="ControlHandle">Handle if the hosetd dll</param>
    /// <returns>Returns handle of window</returns>
    internal static IntPtr FindEmulateWindow(IntPtr Parent,
                                             String WindowName,
                                             String WindowClass,
                                             IntPtr ControlHandle)
    {
        StringBuilder TmpBuffer = new StringBuilder(255);
        IntPtr hWindow = IntPtr.Zero;
        String TmpClassWindow = String.Empty;
        String TmpWindowText = String.Empty;

        IntPtr hwndWindow = WindowsAPI.GetWindow(Parent, (uint)WindowsAPI.GWC.GW_CHILD);
        while (hwndWindow != IntPtr.Zero)
        {
            TmpWindowText = WindowsAPI.GetWindowText(hwndWindow);
            TmpClassWindow = WindowsAPI.GetClassName(hwndWindow);

            bool CheckClassWindow = (TmpClassWindow.IndexOf(WindowClass) >= 0 || WindowClass == String.Empty);
            bool CheckWindowName = (TmpWindowText.IndexOf(WindowName) >= 0 || WindowName == String.Empty);
            // A window that passes the class and name filters must also confirm ownership:
            // msgWMIGetControl is sent to it, and only a reply equal to ControlHandle is accepted.
            if (CheckClassWindow && CheckWindowName)
            {
                // A matching window whose reply differs is neither returned nor searched into; the
                // walk moves on to its next sibling.
                if ((IntPtr)SubclassMessages.msgWMIGetControl.SendMessage(hwndWindow,
                                                                          IntPtr.Zero,
                                                                          IntPtr.Zero) == (IntPtr)ControlHandle)
                {
                    hWindow = hwndWindow;
                    return hWindow;
                }
            }
            else
            {
                // Non-matching windows are always searched recursively, with no depth switch, so
                // the whole subtree under Parent may be visited.
                hWindow = FindEmulateWindow(hwndWindow, WindowName, WindowClass, ControlHandle);
                if (hWindow != IntPtr.Zero)
                {
                    return hWindow;
                }
            }

            hwndWindow = WindowsAPI.GetWindow(hwndWindow, (uint)WindowsAPI.GWC.GW_HWNDNEXT);            
        }

        return hWindow;
    }

    /// <summary>
    /// Builds a backslash-separated chain of class names from just below HostHandle down to
    /// WindowHandle. Example: host &gt; A &gt; B &gt; C, called for C, builds "C\", then "B\C\",
    /// then "A\B\C\", which is trimmed to "A\B\C".
    /// </summary>
    public static string GetWindowPath(IntPtr HostHandle, IntPtr WindowHandle)
    {
        //Get WindowsPath
        string path = string.Empty;
        IntPtr hwnd = WindowHandle;

        while (hwnd != IntPtr.Zero)
        {
            path = WindowsAPI.GetClassName(hwnd).Trim() +  "\\" +  path;
            hwnd = WindowsAPI.GetParent(hwnd);
            // The walk stops before adding HostHandle, or at the top of the parent chain when
            // HostHandle is not an ancestor, in which case the topmost window's class is the first
            // element.
            if (hwnd == IntPtr.Zero || hwnd == HostHandle)
            {
                break;
            }
        }

        // Only the trailing separator is actually present; trimming both ends also guards against
        // a class name that was empty after Trim.
        return path.Trim(new char[] { '\\' });
    }


    /// <summary>
    /// Depth-first search for a window whose class-name path from HWNDParent equals FindWindowPath
    /// exactly, with each segment ending in a backslash, as in "rctrl_renwnd32\AfxWndW\". The
    /// caller passes FoundWindowPath as String.Empty at the start.
    /// </summary>
    internal static IntPtr FindWindowFromPath(IntPtr HWNDParent,
                                            String FindWindowPath,
                                            ref String FoundWindowPath,
                                            bool ChildAssist)
    {
        IntPtr hWindow = IntPtr.Zero;
        IntPtr hFoundWindow = IntPtr.Zero;
        String cPath = String.Empty;
        IntPtr hTargetW = IntPtr.Zero;
        hWindow = WindowsAPI.GetWindow(HWNDParent,
                                       (uint)WindowsAPI.GWC.GW_CHILD);

        while (hWindow != IntPtr.Zero)
        {
            // The path as it was before this sibling is saved so it can be restored after the
            // sibling's subtree, since the path is shared by ref across all recursion levels.
            cPath = FoundWindowPath;
            FoundWindowPath = FoundWindowPath + WindowsAPI.GetClassName(hWindow) + "\\";

            // The comparison is exact and case-sensitive over the whole accumulated path, so the
            // target's depth below HWNDParent must match the number of segments.
            if (FoundWindowPath == FindWindowPath && hWindow != IntPtr.Zero)
            {
                hTargetW = hWindow;
                if (!ChildAssist)
                {
                    break;
                }
                else
                {
                    // With ChildAssist, a match that has no children is remembered but not
                    // accepted, and the search goes on into its subtree and later siblings for a
                    // match that has children.
                    if (WindowsAPI.GetWindow(hTargetW, (uint)WindowsAPI.GWC.GW_CHILD) != IntPtr.Zero)
                    {
                        break;
                    }
                }
            }

            // Recursion runs for every sibling, matched or not, so a deeper path that shares a
            // prefix can still be found; a recursive hit ends this level at once.
            hFoundWindow = FindWindowFromPath(hWindow,
                                              FindWindowPath,
                                              ref FoundWindowPath,
                                              ChildAssist);
            if (hFoundWindow != IntPtr.Zero)
            {
                hTargetW = hFoundWindow;
                break;
            }

            hWindow = WindowsAPI.GetWindow(hWindow,
                                           (uint)WindowsAPI.GWC.GW_HWNDNEXT);
            // When the walk ends without a hit, FoundWindowPath is restored before the next
            // sibling; after a hit it keeps the path accumulated down to the found window.
            FoundWindowPath = cPath;
        }

        return hTargetW;
    }

    /// <summary>
    /// Walks a version-specific chain of class names down to the "Shell Embedding" window. Versions
    /// 9 to 12 go through rctrl_renwnd32 and an Afx window first, version 14 searches the direct
    /// children of the host, and any other version leaves the result at IntPtr.Zero.
    /// </summary>
    internal static IntPtr GetInternetExplorerServerWindow(int FHostVersion, IntPtr FHostHandle)
    {
        IntPtr retVal = IntPtr.Zero;
        IntPtr wnd = IntPtr.Zero;

        if (FHostVersion == 9)
        {
            // Each FindChildWindow call looks only at direct children, with detail false, so the
            // chain works only if every window sits exactly one level below the previous one.
            wnd = Utils.FindChildWindow(FHostHandle,
                                                string.Empty,
                                                "rctrl_renwnd32",
                                                string.Empty,
                                                    false);

            // "AfxWnd" is a substring test, so here it also matches the "AfxWndA" and "AfxWndW"
            // classes requested for the later versions.
            wnd = Utils.FindChildWindow(wnd,
                                                string.Empty,
                                                "AfxWnd",
                                                string.Empty,
                                                    false);

            retVal = Utils.FindChildWindow(wnd,
                                           string.Empty,
                                           "Shell Embedding",
                                           string.Empty,
                                            false);
        }

        if (FHostVersion == 10)
        {
            wnd = Utils.FindChildWindow(FHostHandle,
                                                    string.Empty,
                                                    "rctrl_renwnd32",
                                                    string.Empty,
                                                        false);

            wnd = Utils.FindChildWindow(wnd,
                                                    string.Empty,
                                                    "AfxWndA",
                                                    string.Empty,
                                                    false);

            retVal = Utils.FindChildWindow(wnd,
                                           string.Empty,
                                           "Shell Embedding",
                                           string.Empty,
                                           false);
        }

        if (FHostVersion == 11)
        {
            wnd = Utils.FindChildWindow(FHostHandle,
                                                    string.Empty,
                                                    "rctrl_renwnd32",
                                                    string.Empty,
                                                        false);

            wnd = Utils.FindChildWindow(wnd,
                                                    string.Empty,
                                                    "AfxWndW",
                                                    string.Empty,
                                                    false);

            retVal = Utils.FindChildWindow(wnd,
                                           string.Empty,
                                           "Shell Embedding",
                                           string.Empty,
                                           false);
        }

        if (FHostVersion == 12)
        {
            wnd = Utils.FindChildWindow(FHostHandle,
                                                    string.Empty,
                                                    "rctrl_renwnd32",
                                                    string.Empty,
                                                        false);

            wnd = Utils.FindChildWindow(wnd,
                                        string.Empty,
                                        "AfxWndW",
                                        string.Empty,
                                        false);

            retVal = Utils.FindChildWindow(wnd,
                                           string.Empty,
                                           "Shell Embedding",
                                           string.Empty,
                                           false);
        }

        if (FHostVersion == 14)
        {

            retVal = Utils.FindChildWindow(FHostHandle,
                                       string.Empty,
                                       "Shell Embedding",
                                       string.Empty,
                                       false);
        }

        // A browser window that is found but hidden is reported as absent, so callers get a handle
        // only for a visible window.
        if (retVal != IntPtr.Zero && !WindowsAPI.IsWindowVisible(retVal))
            retVal = IntPtr.Zero;

        return retVal;

    }

    /// <summary>
    /// Checks that the window's class path below the host is a substring of the expected path
    /// stored for the item type. Example: a path of "ME_DocHost" is contained in the OePreviewPane
    /// string, so it passes there.
    /// </summary>
    internal static Boolean AppWindowExists(int HostVersion, ObdelixItemType ItemType,
                                            IntPtr HostHandle, IntPtr WindowHandle)
    {
        String NotEmptyWindow = String.Empty;

        // Only the five Oe item types get an expected path; for any other type NotEmptyWindow
        // stays empty, no non-empty path is contained in it, and the result is false.
        switch (ItemType)
        {
            case ObdelixItemType.OeMail:
                {
                    NotEmptyWindow = "Outlook Express Message View\\Outlook Express Message List\\ATL:SysListView32";
                    break;
                }

            case ObdelixItemType.OeFolderList:
                {
                    NotEmptyWindow = "Outlook Express Navigation Pane\\ToolbarWindow32\\ThorTreeViewWndClass";
                    break;
                }

            case ObdelixItemType.OeContacts:
                {
                    NotEmptyWindow = "Outlook Express Navigation Pane\\Outlook Express Pane Frame\\Outlook Express Address Book Control";
                    break;
                }

            case ObdelixItemType.OePreviewPane:
                {
                    NotEmptyWindow = "Outlook Express Message View\\ME_DocHost\\##MimeEdit_Server";
                    break;
                }

            case ObdelixItemType.OeMailInspector:
                {
                    NotEmptyWindow = "ME_DocHost";
                    break;
                }
        }


        String TmpS = GetWindowPath(HostHandle, WindowHandle);

        if (TmpS != String.Empty)
        {
            // Being a substring also accepts a shorter prefix or a middle section of the expected
            // chain, such as "Outlook Express Message View" alone for OeMail.
            return (NotEmptyWindow.IndexOf(TmpS) >= 0);
        }
        else
            return false;
    }

      
   
    /// <summary>
    /// Finds the rich edit control of a message window for plain-text and RTF editors on host
    /// versions 9 to 11, searching depth-first with a fixed control ID per editor type. Versions 12
    /// and 14, other versions and the HTML and Word editors all give IntPtr.Zero.
    /// </summary>
    internal static IntPtr GetTextDocumentHandle(Int32 HostVersion, OlEditorType EditorType,
            IntPtr InspectorHandle)
    {
    	Log.AddMessage(String.Format("GetTextDocumentHandle EditorType = {0}", EditorType.ToString()));
        if (EditorType == OlEditorType.olEditorText ||
            EditorType == OlEditorType.olEditorRTF)
        {
            // Version 9 looks for class "RichEdit20A", while versions 10 and 11 look for
            // "RichEdit20W"; the control IDs are the same across the three versions and differ
            // only by editor type.
            if (HostVersion == 9)
            {
                switch (EditorType)
                {
                    case OlEditorType.olEditorText:
                        return FindChildWindowWithControlID(
                            InspectorHandle, String.Empty, "RichEdit20A", String.Empty, true, 8224);

                    case OlEditorType.olEditorRTF:
                        return FindChildWindowWithControlID(
                               InspectorHandle, String.Empty, "RichEdit20A", String.Empty, true, 2748);

                    default: return IntPtr.Zero;// ttEditorHTML
                }
            }

            if (HostVersion == 10)
            {
                switch (EditorType)
                {
                    case OlEditorType.olEditorText:
                        return FindChildWindowWithControlID(
                            InspectorHandle, String.Empty, "RichEdit20W", String.Empty, true, 8224);

                    case OlEditorType.olEditorRTF:
                        return FindChildWindowWithControlID(
                               InspectorHandle, String.Empty, "RichEdit20W", String.Empty, true, 2748);

                    default: return IntPtr.Zero;// ttEditorHTML
                }
            }

            if (HostVersion == 11)
            {
                switch (EditorType)
                {
                    case OlEditorType.olEditorText:
                        return FindChildWindowWithControlID(
                            InspectorHandle, String.Empty, "RichEdit20W", String.Empty, true, 8224);

                    case OlEditorType.olEditorRTF:
                        return FindChildWindowWithControlID(
                               InspectorHandle, String.Empty, "RichEdit20W", String.Empty, true, 2748);

                    default: return IntPtr.Zero;// ttEditorHTML
                }
            }

			// Later versions explicitly give no handle, and any version not named here also falls
			// through to the final IntPtr.Zero.
			if (HostVersion == 12 || HostVersion == 14)
            {
                return IntPtr.Zero;
            }
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Main lookup that turns an item type and host version into the window a pane attaches to.
    /// Each case chains direct-child searches from FHostHandle, sometimes with a second search as
    /// fallback, and any step that finds nothing leads to IntPtr.Zero. Item types without a case
    /// return IntPtr.Zero.
    /// </summary>
    internal static IntPtr GetAppWindowHandle(
         Int32 FHostVersion,
         ObdelixItemType FItemType,
         IntPtr FHostHandle)
    {


        String TmpPath;
        IntPtr wnd = IntPtr.Zero;
        IntPtr dd = IntPtr.Zero;

        // A zero host handle is rejected before any search, so no case starts its chain from
        // IntPtr.Zero.
        if (FHostHandle == IntPtr.Zero)
            return IntPtr.Zero;

        // Some cases delegate to finder objects from FindWindowFactory; each finder, when
        // non-null, is used for a single Find call and then disposed within the same case.
        FindWindowObject fwo = null;
        switch (FItemType)
        {
            // Only the first rctrl_renwnd32 child of the host is needed for this item type,
            // whatever the version.
            case ObdelixItemType.Ol10651066:
                dd = FindChildWindow(FHostHandle,
                                string.Empty,
                                "rctrl_renwnd32",
                                string.Empty,
                                false);

                break;

            // From version 11 the Afx window below rctrl_renwnd32 is requested as "AfxWndW";
            // earlier versions request "AfxWnd", which by substring matching also accepts the A
            // and W variants.
            case ObdelixItemType.Ol1067:
                if (FHostVersion >= 11)
                {
                    wnd = FindChildWindow(FHostHandle,
                                     string.Empty,
                                     "rctrl_renwnd32",
                                     string.Empty,
                                     false);

                    dd = FindChildWindow(wnd,
                                     string.Empty,
                                     "AfxWndW",
                                     string.Empty,
                                     false);
                }
                else
                {
                    wnd = FindChildWindow(FHostHandle,
                                     string.Empty,
                                     "rctrl_renwnd32",
                                     string.Empty,
                                     false);

                    dd = FindChildWindow(wnd,
                                     string.Empty,
                                     "AfxWnd",
                                     string.Empty,
                                     false);
                }

                break;

            // Only versions 9 and 10 are handled; for any other version dd stays IntPtr.Zero.
            case ObdelixItemType.OlFolderList:
                if (FHostVersion == 9 || FHostVersion == 10)
                {

                    wnd = FindChildWindow(FHostHandle,
                                         string.Empty,
                                         "rctrl_renwnd32",
                                         string.Empty,
                                          false);

                    dd = FindChildWindow(wnd,
                                     string.Empty,
                                     "SysTreeView32",
                                     string.Empty,
                                      false);

                }
                break;

            // Version 10 goes from an "AfxWndW" child down to rctrl_renwnd32, and version 9
            // searches the whole tree for a list view and climbs two levels; other versions give
            // IntPtr.Zero.
            case ObdelixItemType.OlOutlookBar:
                if (FHostVersion == 10)
                {
                    wnd = FindChildWindow(FHostHandle,
                                         string.Empty,
                                         "AfxWndW",
                                         string.Empty,
                                          false);

                    dd = FindChildWindow(wnd,
                                     string.Empty,
                                     "rctrl_renwnd32",
                                     string.Empty,
                                      false);

                }

                if (FHostVersion == 9)
                {
                    wnd = FindChildWindow(FHostHandle,
                                         string.Empty,
                                         "SysListView32",
                                         string.Empty,
                                          true);
                    // For version 9 the result is the grandparent of the list view, and each climb
                    // is skipped once a step has produced IntPtr.Zero.
                    dd = wnd;
                    if (dd != IntPtr.Zero)
                    {
                        dd = WindowsAPI.GetParent(dd); ;
                    }

                    if (dd != IntPtr.Zero)
                    {
                        dd = WindowsAPI.GetParent(dd); ;
                    }
                }

                break;

            // Version 14 and later match NetUINativeHWNDHost by control ID among direct children
            // only; version 12 uses an exact class path; version 11 chains three direct-child
            // searches. Versions below 11 and version 13 leave dd at IntPtr.Zero.
            case ObdelixItemType.OlNavigationPane:
                {
                    if (FHostVersion >= 14)
                    {
                        dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                                string.Empty,
                                                "NetUINativeHWNDHost",
                                                string.Empty,
                                                    false,
                                                    103);
                    }
                    else
                        if (FHostVersion == 12)
                        {
                            // The path ends at the NetUIHWND window, and its parent, the
                            // NetUINativeHWNDHost in the path, becomes the result.
                            String TmpP = String.Empty;
                            wnd = FindWindowFromPath(FHostHandle,
                                                    "AfxWndW\\" +
                                                    "WUNDERBAR\\" +
                                                    "NetUINativeHWNDHost\\" +
                                                    "NetUIHWND\\",
                                                    ref TmpP,
                                                    false);

                            //Get NetUINativeHWNDHost
                            dd = WindowsAPI.GetParent(wnd);
                        }
                        else
                            if (FHostVersion == 11)
                            {
                                wnd = FindChildWindow(FHostHandle,
                                                        string.Empty,
                                                        "AfxWndW",
                                                        string.Empty,
                                                        false);
                                wnd = FindChildWindow(wnd,
                                                        string.Empty,
                                                        "WUNDERBAR",
                                                        string.Empty,
                                                        false);
                                dd = FindChildWindow(wnd,
                                                        string.Empty,
                                                        "NativeHWNDHost",
                                                        string.Empty,
                                                        false);
                            }
                }
                break;

            // Version 15 and later search for "OutlookGrid" and version 14 for "SUPERGRID" with a
            // fixed ID. Versions 11 and 12 try SUPERGRID and then rctrl_renwnd32 under the AfxWndW
            // child; any other version, including 13, uses the same fallback under an "AfxWnd"
            // child.
            case ObdelixItemType.OlMail:
                {
                    if (FHostVersion >= 15)
                    {
                       dd = FindChildWindow(FHostHandle,
                                                    string.Empty,
                                                    "OutlookGrid",
                                                    string.Empty,
                                                    false);
                    
                    }
                    else
                        if (FHostVersion == 14)
                        {
                            dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                                     string.Empty,
                                                     "SUPERGRID",
                                                     string.Empty,
                                                     false,
                                                     4704);
                        }
                        else
                            if (FHostVersion >= 11 && FHostVersion <= 12)
                            {
                                wnd = FindChildWindow(FHostHandle,
                                         string.Empty,
                                         "rctrl_renwnd32",
                                         string.Empty,
                                         false);
                                wnd = FindChildWindow(wnd,
                                         string.Empty,
                                         "AfxWndW",
                                         string.Empty,
                                         false);
                                dd = FindChildWindow(wnd,
                                         string.Empty,
                                         "SUPERGRID",
                                         string.Empty,
                                         false);
                                // The fallback runs only when no SUPERGRID child exists, and it
                                // looks under the same Afx window, not under the host.
                                if (dd == IntPtr.Zero)
                                {
                                    dd = FindChildWindow(wnd,
                                                         string.Empty,
                                                         "rctrl_renwnd32",
                                                         string.Empty,
                                                         false);
                                }

                            }
                            else
                            {
                                wnd = FindChildWindow(FHostHandle,
                                             string.Empty,
                                             "rctrl_renwnd32",
                                             string.Empty,
                                             false);
                                wnd = FindChildWindow(wnd,
                                             string.Empty,
                                             "AfxWnd",
                                             string.Empty,
                                             false);
                                dd = FindChildWindow(wnd,
                                             string.Empty,
                                             "SUPERGRID",
                                             string.Empty,
                                             false);
                                if (dd == IntPtr.Zero)
                                {
                                    dd = FindChildWindow(wnd,
                                                 string.Empty,
                                                 "rctrl_renwnd32",
                                                 string.Empty,
                                                 false);

                                }
                            }
                }break;

            // Mirrors the mail lookup, except that version 15 also requires the fixed ID on
            // OutlookGrid and both 14 and 15 fall back to an rctrl_renwnd32 child with its own
            // fixed ID.
            case ObdelixItemType.OlTask:
                {
                   
                    if (FHostVersion >= 15)
                    {
                        dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                                    string.Empty,
                                                    "OutlookGrid",
                                                    string.Empty,
                                                    false,
                                                    4704);

                        // The fallback runs only when the ID-matched grid is absent, and it
                        // searches direct children of the host.
                        if (dd == IntPtr.Zero)
                        {
                            dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                      string.Empty,
                                      "rctrl_renwnd32",
                                      string.Empty,
                                      false,
                                      109);
                        }
                    }
                    else
                    if (FHostVersion == 14)
                    {
                        dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                                    string.Empty,
                                                    "SUPERGRID",
                                                    string.Empty,
                                                    false,
                                                    4704);

                        if (dd == IntPtr.Zero)
                        {
                            dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                      string.Empty,
                                      "rctrl_renwnd32",
                                      string.Empty,
                                      false,
                                      109);
                        }
                    }
                    else
                    if (FHostVersion >= 11 && FHostVersion <= 12)
                    {
                        wnd = FindChildWindow(FHostHandle,
                                 string.Empty,
                                 "rctrl_renwnd32",
                                 string.Empty,
                                 false);
                        wnd = FindChildWindow(wnd,
                                 string.Empty,
                                 "AfxWndW",
                                 string.Empty,
                                 false);
                        dd = FindChildWindow(wnd,
                                 string.Empty,
                                 "SUPERGRID",
                                 string.Empty,
                                 false);
                        if (dd == IntPtr.Zero)
                        {
                            dd = FindChildWindow(wnd,
                                                 string.Empty,
                                                 "rctrl_renwnd32",
                                                 string.Empty,
                                                 false);
                        }
                    }
                    else
                    {
                        wnd = FindChildWindow(FHostHandle,
                                     string.Empty,
                                     "rctrl_renwnd32",
                                     string.Empty,
                                     false);
                        wnd = FindChildWindow(wnd,
                                     string.Empty,
                                     "AfxWnd",
                                     string.Empty,
                                     false);
                        dd = FindChildWindow(wnd,
                                     string.Empty,
                                     "SUPERGRID",
                                     string.Empty,
                                     false);
                        if (dd == IntPtr.Zero)
                        {
                            dd = FindChildWindow(wnd,
                                         string.Empty,
                                         "rctrl_renwnd32",
                                         string.Empty,
                                         false);
                        }
                    }
                }
                break;

            // For version 14 and later the branches are empty, so no search runs and the result is
            // IntPtr.Zero.
            case ObdelixItemType.OlAppointment:
                //CalendarItem, MeetingItem
                {
                    if (FHostVersion >= 15)
                    {
                    }
                    else
                    if (FHostVersion == 14 )
                    {
                    }
                    else
                    if (FHostVersion >= 11 && FHostVersion <= 12)
                    {
                        wnd = FindChildWindow(FHostHandle,
                                         string.Empty,
                                         "rctrl_renwnd32",
                                         string.Empty,
                                         false);
                        wnd = FindChildWindow(wnd,
                                         string.Empty,
                                         "AfxWndW",
                                         string.Empty,
                                         false);
                        dd = FindChildWindow(wnd,
                                         string.Empty,
                                         "SUPERGRID",
                                         string.Empty,
                                         false);
                        // With no SUPERGRID under AfxWndW, a path search finds an
                        // "AfxWndW\AfxWndW\" chain below it, preferring a match that has children,
                        // and returns the upper AfxWndW of that chain through GetParent.
                        if (dd == IntPtr.Zero)
                        {
                            TmpPath = String.Empty;
                            dd = FindWindowFromPath(wnd,
                                                    "AfxWndW\\" +
                                                    "AfxWndW\\",
                                                    ref TmpPath,
                                                    true);
                            if (dd != IntPtr.Zero)
                            {
                                dd = WindowsAPI.GetParent(dd);
                            }
                        }
                    }
                    else
                    {
                        // For versions below 11 and version 13, an Afx child inside the Afx window
                        // is tried before SUPERGRID.
                        wnd = FindChildWindow(FHostHandle,
                                             string.Empty,
                                             "rctrl_renwnd32",
                                             string.Empty,
                                             false);
                        wnd = FindChildWindow(wnd,
                                         string.Empty,
                                         "AfxWnd",
                                         string.Empty,
                                         false);
                        dd = FindChildWindow(wnd,
                                         string.Empty,
                                         "AfxWnd",
                                         string.Empty,
                                         false);
                        if (dd == IntPtr.Zero)
                        {
                        	dd = FindChildWindow(wnd,
                                                    string.Empty,
                                                    "SUPERGRID",
                                                    string.Empty,
                                                    false);
                        }
                    }

                }
                break;

            // Version 14 and later look depth-first for a visible list view, with the visibility
            // filter applied at every level, and take its parent; if none is found they fall back
            // to SUPERGRID with a fixed ID among direct children.
            case ObdelixItemType.OlNote:
                {
                    if (FHostVersion >= 14)
                    {
                        wnd = FindChildWindowV(FHostHandle,
                                                 string.Empty,
                                                 "SysListView32",
                                                 string.Empty,
                                                 true, true);

                        if (wnd != IntPtr.Zero)
                            dd = WindowsAPI.GetParent(wnd);

                        if (dd == IntPtr.Zero)
                        {
                            dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                             string.Empty,
                                             "SUPERGRID",
                                             string.Empty,
                                             false,
                                             4704);
                        }
                    }
                    else 
                        if (FHostVersion == 12)
                    {
                        wnd = FindChildWindow(FHostHandle,
                                         string.Empty,
                                         "rctrl_renwnd32",
                                         string.Empty,
                                         false);
                        wnd = FindChildWindow(wnd,
                                         string.Empty,
                                         "AfxWndW",
                                         string.Empty,
                                         false);
                        dd = FindChildWindow(wnd,
                                         string.Empty,
                                         "SUPERGRID",
                                         string.Empty,
                                         false);
                        // Version 12 falls back to the parent of any list view found depth-first
                        // below the AfxWndW window, hidden or not.
                        if (dd == IntPtr.Zero)
                        {
                            dd = FindChildWindow(wnd,
                                             string.Empty,
                                             "SysListView32",
                                             string.Empty,
                                             true);

                            if (dd != IntPtr.Zero)
                                dd = WindowsAPI.GetParent(dd);
                        }
                    }
                    else
                        if (FHostVersion == 11)
                        {
                            wnd = FindChildWindow(FHostHandle,
                                             string.Empty,
                                             "rctrl_renwnd32",
                                             string.Empty,
                                             false);
                            wnd = FindChildWindow(wnd,
                                             string.Empty,
                                             "AfxWndW",
                                             string.Empty,
                                             false);
                            dd = FindChildWindow(wnd,
                                             string.Empty,
                                             "SUPERGRID",
                                             string.Empty,
                                             true);
                            if (dd == IntPtr.Zero)
                            {
                                // Version 11 falls back to an AfxWndW window, searched
                                // depth-first, that has no direct child of class SysAnimate32,
                                // since the exclusion class has no leading '#'.
                                dd = FindChildWindow(wnd,
                                                 string.Empty,
                                                 "AfxWndW",
                                                 "SysAnimate32",
                                                 true);
                            }
                        }
                        else
                        {
                            wnd = FindChildWindow(FHostHandle,
                                             string.Empty,
                                             "rctrl_renwnd32",
                                             string.Empty,
                                             false);
                            wnd = FindChildWindow(wnd,
                                             string.Empty,
                                             "AfxWnd",
                                             string.Empty,
                                             false);
                            dd = FindChildWindow(wnd,
                                             string.Empty,
                                             "AfxWnd",
                                             string.Empty,
                                             false);
                            if (dd == IntPtr.Zero)
                            {
                                dd = FindChildWindow(wnd,
                                                     string.Empty,
                                                     "SUPERGRID",
                                                     string.Empty,
                                                     false);
                            }
                        }
                }
                break;

            // Same pattern as the task lookup for versions 14 and later; versions below 11 and
            // version 13 first try rctrl_renwnd32 with a fixed ID under the Afx window and then
            // SUPERGRID.
            case ObdelixItemType.OlContact:
                {
                    if (FHostVersion >= 15)
                    {
                        dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                                    string.Empty,
                                                    "OutlookGrid",
                                                    string.Empty,
                                                    false,
                                                    4704);

                        if (dd == IntPtr.Zero)
                        {
                            dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                      string.Empty,
                                      "rctrl_renwnd32",
                                      string.Empty,
                                      false,
                                      109);
                        }
                    }
                    else
                    if (FHostVersion == 14)
                    {
                        dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                                    string.Empty,
                                                    "SUPERGRID",
                                                    string.Empty,
                                                    false,
                                                    4704);

                        if (dd == IntPtr.Zero)
                        {
                            dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                      string.Empty,
                                      "rctrl_renwnd32",
                                      string.Empty,
                                      false,
                                      109);
                        }
                    }
                    else
                    if (FHostVersion >= 11 && FHostVersion <= 12)
                    {
                        wnd = FindChildWindow(FHostHandle,
                                         string.Empty,
                                         "rctrl_renwnd32",
                                         string.Empty,
                                         false);
                        wnd = FindChildWindow(wnd,
                                         string.Empty,
                                         "AfxWndW",
                                         string.Empty,
                                         false);
                        dd = FindChildWindow(wnd,
                                         string.Empty,
                                         "SUPERGRID",
                                         string.Empty,
                                         false);
                        if (dd == IntPtr.Zero)
                        {
                            dd = FindChildWindow(wnd,
                                             string.Empty,
                                             "rctrl_renwnd32",
                                             string.Empty,
                                             false);
                        }
                    }
                    else
                    {
                        wnd = FindChildWindow(FHostHandle,
                                              string.Empty,
                                              "rctrl_renwnd32",
                                              string.Empty,
                                              false);
                        wnd = FindChildWindow(wnd,
                                              string.Empty,
                                              "AfxWnd",
                                              string.Empty,
                                              false
                                             );

                        dd = FindChildWindowWithControlID(wnd,
                                                          string.Empty,
                                                          "rctrl_renwnd32",
                                                          string.Empty,
                                                          false,
                                                          109);
                        if (dd == IntPtr.Zero)
                            dd = FindChildWindow(wnd,
                                                 string.Empty,
                                                 "SUPERGRID",
                                                 string.Empty,
                                                 false);
                    }
                }
                break;


            // Version 14 and later try SUPERGRID with a fixed ID, then a bitness-specific
            // fallback; 11 and 12 use the usual AfxWndW chain; all other versions, including 13,
            // take the ID-based route under "AfxWnd".
            case ObdelixItemType.OlJournal:
                {
                    if (FHostVersion >= 14)
                    {
                        dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                                   string.Empty,
                                                   "SUPERGRID",
                                                   string.Empty,
                                                   false,
                                                   4704);
                        // In a 32-bit process the fallback is a direct rctrl_renwnd32 child of the
                        // host carrying the fixed ID.
                        if (WindowsAPI.x32)
                        {
                            if (dd == IntPtr.Zero)
                                dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                      string.Empty,
                                      "rctrl_renwnd32",
                                      string.Empty,
                                      false,
                                      109);
                        }

                        if (WindowsAPI.x64)
                        {
                            // In a 64-bit process the fallback is an AfxWndW direct child with the
                            // fixed ID that itself has a direct AfxWndW child with that same ID,
                            // as required by the leading '#'.
                            if (dd == IntPtr.Zero)
                                dd = Utils.FindChildWindowWithControlID(FHostHandle,
                                                                        string.Empty,
                                                                        "AfxWndW",
                                                                        "#AfxWndW",
                                                                        false, 109);
                        }
                    }
                    else 
                    if (FHostVersion >= 11 && FHostVersion <= 12)
                    {
                        wnd = FindChildWindow(FHostHandle,
                                         string.Empty,
                                         "rctrl_renwnd32",
                                         string.Empty,
                                         false);
                        wnd = FindChildWindow(wnd,
                                         string.Empty,
                                         "AfxWndW",
                                         string.Empty,
                                         false);
                        dd = FindChildWindow(wnd,
                                         string.Empty,
                                         "SUPERGRID",
                                         string.Empty,
                                         false);
                        if (dd == IntPtr.Zero)
                        {
                            dd = FindChildWindow(wnd,
                                             string.Empty,
                                             "rctrl_renwnd32",
                                             string.Empty,
                                             false);
                        }
                    }

                    else
                    {
                        wnd = FindChildWindow(FHostHandle,
                                              string.Empty,
                                              "rctrl_renwnd32",
                                              string.Empty,
                                              false);
                        wnd = FindChildWindow(wnd,
                                              string.Empty,
                                              "AfxWnd",
                                              string.Empty,
                                              false
                                             );

                        dd = FindChildWindowWithControlID(wnd,
                                                          string.Empty,
                                                          "rctrl_renwnd32",
                                                          string.Empty,
                                                          false,
                                                          109);
                        if (dd == IntPtr.Zero)
                            dd = FindChildWindow(wnd,
                                                 string.Empty,
                                                 "SUPERGRID",
                                                 string.Empty,
                                                 false);
                    }
                }
                break;

            // Delegated entirely to the finder object for this item type with the default
            // condition; a null finder leaves dd at IntPtr.Zero.
            case ObdelixItemType.OlTodoBar:
                {
                    fwo = FindWindowFactory.CreateFindWindowObject(FItemType);
                    if (fwo != null)
                    {
                        dd = fwo.Find(FHostHandle, FindWindowCondition.Default);
                        fwo.Dispose();
                    }
                }
                break;

            // Version 14 and later search the host's direct children for "Shell Embedding"; 11 and
            // 12 look under rctrl_renwnd32 and AfxWndW; versions 9 and 10 return the Afx window
            // itself rather than a browser child.
            case ObdelixItemType.OlWebViewPane:
                {
                    if (FHostVersion >= 14)
                    {
                        dd = Utils.FindChildWindow(FHostHandle,
                                                    string.Empty,
                                                    "Shell Embedding",
                                                    string.Empty,
                                                    false
                                                   );
                    }
                    else
                        if (FHostVersion >= 11 && FHostVersion <= 12)
                    {
                        wnd = FindChildWindow(FHostHandle,
                                         string.Empty,
                                         "rctrl_renwnd32",
                                         string.Empty,
                                         false);
                        wnd = FindChildWindow(wnd,
                                         string.Empty,
                                         "AfxWndW",
                                         string.Empty,
                                         false);
                        dd = FindChildWindow(wnd,
                                         string.Empty,
                                         "Shell Embedding",
                                         string.Empty,
                                         false);
                    }

                    else
                    if (FHostVersion == 10)
                    {
                        wnd = FindChildWindow(FHostHandle,
                                             string.Empty,
                                             "rctrl_renwnd32",
                                             string.Empty,
                                             false);

                        dd = FindChildWindow(wnd,
                                             string.Empty,
                                             "AfxWndA",
                                             string.Empty,
                                             false);
                    }
                    else
                    if (FHostVersion == 9)
                    {
                        wnd = FindChildWindow(FHostHandle,
                                             string.Empty,
                                             "rctrl_renwnd32",
                                             string.Empty,
                                             false);

                        dd = FindChildWindow(wnd,
                                             string.Empty,
                                             "AfxWnd",
                                             string.Empty,
                                             false);
                    }
                }
                break;

            // Every branch uses exact class paths with ChildAssist true, so matches that have
            // children are preferred; version 13 matches no branch and gives IntPtr.Zero.
            case ObdelixItemType.OlReadingPane:
                {
                    String TmpP = String.Empty;

                    if (FHostVersion >= 14)
                    {
                        if (WindowsAPI.x64)
                        {
                            // On 64-bit, version 14 and later first try the three-level path and
                            // step up to its middle AfxWndW; if that fails they try the two-level
                            // path, and that result is used directly with no parent step.
                            dd = FindWindowFromPath(FHostHandle,
                                                    "rctrl_renwnd32\\" +
                                                    "AfxWndW\\" +
                                                    "AfxWndW\\",
                                                    ref TmpP,
                                                    true);

                            if (dd != IntPtr.Zero)
                                dd = WindowsAPI.GetParent(dd);
                            else dd = FindWindowFromPath(FHostHandle,
                                                    "rctrl_renwnd32\\" +
                                                    "AfxWndW\\",
                                                    ref TmpP,
                                                    true);
                        }
                        else
                        dd = FindWindowFromPath(FHostHandle,
                                                "rctrl_renwnd32\\" +
                                                "AfxWndW\\",
                                                ref TmpP,
                                                true);
                    }
                    else
                        if (FHostVersion == 12)
                        {
                            dd = FindWindowFromPath(FHostHandle,
                                                    "rctrl_renwnd32\\" +
                                                    "rctrl_renwnd32\\" +
                                                    "AfxWndW\\",
                                                    ref TmpP,
                                                    true);
                            if (dd != IntPtr.Zero)
                            {
                                dd = WindowsAPI.GetParent(dd);
                                // For versions 11 and 12, the parent of the matched window is
                                // discarded when WindowsAPI.EmptySize reports it as empty, so a
                                // collapsed reading pane counts as absent.
                                if (WindowsAPI.EmptySize(dd))
                                {
                                    dd = IntPtr.Zero;
                                }
                            }
                        }
                        else
                            if (FHostVersion == 11)
                            {
                                dd = FindWindowFromPath(FHostHandle,
                                                        "rctrl_renwnd32\\" +
                                                            "rctrl_renwnd32\\" +
                                                            "AfxWndW\\",
                                                        ref TmpP,
                                                        true);
                                if (dd != IntPtr.Zero)
                                {
                                    dd = WindowsAPI.GetParent(dd);
                                    if (WindowsAPI.EmptySize(dd))
                                    {
                                        dd = IntPtr.Zero;
                                    }
                                }
                            }
                            else
                                if (FHostVersion <= 10)
                                {
                                    // Versions 10 and below match a two-level rctrl_renwnd32 path
                                    // and keep the match itself, again discarding it when it has
                                    // an empty size.
                                    dd = FindWindowFromPath(FHostHandle,
                                                            "rctrl_renwnd32\\" +
                                                            "rctrl_renwnd32\\",
                                                            ref TmpP,
                                                            true);

                                    if (dd != IntPtr.Zero)
                                    {
                                        if (WindowsAPI.EmptySize(dd))
                                        {
                                            dd = IntPtr.Zero;
                                        }
                                    }
                                }
                }
                break;

            // Inspector types share one route through their finder objects; from version 14 on,
            // the finder is asked for a visible window only.
            case ObdelixItemType.OlMailInspector: 
            case ObdelixItemType.OlWordMailInspector:
            case ObdelixItemType.OlAppointmentInspector:
            case ObdelixItemType.OlEnvelopeCommandBarForWordInspectorPreviwControl:
            case ObdelixItemType.OlDefaultInspector:
                {
                    fwo = FindWindowFactory.CreateFindWindowObject(FItemType);
                    if (fwo != null)
                    {
                        FindWindowCondition condition = FindWindowCondition.Default;
                        if (FHostVersion >= 14)
                            condition = FindWindowCondition.WindowMustVisible;

                        dd = fwo.Find(FHostHandle, condition);
                        fwo.Dispose();
                    }
                } break;

            // These inspector types always use the default finder condition, whatever the host
            // version.
            case ObdelixItemType.OlTaskInspector:
            case ObdelixItemType.OlContactInspector:
            case ObdelixItemType.OlJournalInspector:
            case ObdelixItemType.OlReportInspector:
            case ObdelixItemType.OlMeetingInspector:
            case ObdelixItemType.OlDistributionListInspector:
            case ObdelixItemType.OlSharingInspector:
            case ObdelixItemType.OlMobileInspector:
                {
                    fwo = FindWindowFactory.CreateFindWindowObject(FItemType);
                    if (fwo != null)
                    {
                        dd = fwo.Find(FHostHandle, FindWindowCondition.Default);
                        fwo.Dispose();
                    }
                } break;

            // Main frame windows are searched among direct children of FHostHandle and restricted
            // to this process, preferring a visible match; PPMain can throw for unsupported
            // versions through PowerPointWindowClass.
            case ObdelixItemType.XLMain:
                {
                    dd = FindMainWindowInProcess(FHostHandle,
                                                 string.Empty,
                                                 "XLMAIN");
                } break;

            // The first direct child whose class contains "XLDESK", with no visibility preference
            // beyond FindChildWindowV's fallback rules.
            case ObdelixItemType.XLSheet:
                {
                    wnd = FindChildWindow(FHostHandle,
                                          String.Empty,
                                          "XLDESK",
                                          String.Empty,
                                          false);

                    dd = wnd;
                } break;

            case ObdelixItemType.WDMain:
                {
                    dd = FindMainWindowInProcess(FHostHandle,
                                         string.Empty,
                                         "OpusApp");
                } break;

            case ObdelixItemType.WDDocument:
                {
                    dd = FindChildWindow(FHostHandle,
                                         String.Empty,
                                         "_WwF",
                                         String.Empty,
                                         false);

                } break;

            case ObdelixItemType.PPMain:
                {
                    dd = FindMainWindowInProcess(FHostHandle,
                                        String.Empty,
                                        PowerPointWindowClass(FHostVersion));
                } break;

            case ObdelixItemType.PPDocument:
                {
                    dd = FindChildWindow(FHostHandle,
                                         String.Empty,
                                         "MDIClient",
                                         String.Empty,
                                         false);
                } break;

             
            // Outlook Express item types use fixed class names; the list, tree, address book and
            // document host searches go deeper with detail true, while OeMail and OeOutlookBar
            // search direct children only.
            case ObdelixItemType.OeMail:
                {
                    wnd = FindChildWindow(FHostHandle,
                                String.Empty,
                                "Outlook Express Message View",
                                String.Empty,
                                false);

                    dd = FindChildWindow(wnd,
                                          String.Empty,
                                          "Outlook Express Message List",
                                          String.Empty,
                                          false);
                }break;

            case ObdelixItemType.OeFolderList:
                {
                    wnd = FindChildWindow(FHostHandle,
                            String.Empty,
                            "Outlook Express Navigation Pane",
                            String.Empty,
                            false);

                    dd = FindChildWindow(wnd,
                                          String.Empty,
                                          "ThorTreeViewWndClass",
                                          String.Empty,
                                          true);
                } break;

            case ObdelixItemType.OeContacts:
                {
                    wnd = FindChildWindow(FHostHandle,
                                String.Empty,
                                "Outlook Express Navigation Pane",
                                String.Empty,
                                false);

                    dd = FindChildWindow(wnd,
                                          String.Empty,
                                          "Outlook Express Address Book Control",
                                          String.Empty,
                                          true);
                } break;
            case ObdelixItemType.OeOutlookBar:
                {
                    wnd = FindChildWindow(FHostHandle,
                                String.Empty,
                                "Outlook Express Outlook Bar",
                                String.Empty,
                                false);

                    dd = FindChildWindow(wnd,
                                          String.Empty,
                                          "Outlook Express Outlook Bar Frame",
                                          String.Empty,
                                          false);
                } break;

            case ObdelixItemType.OePreviewPane:
                {
                    wnd = FindChildWindow(FHostHandle,
                                                String.Empty,
                                                "Outlook Express Message View",
                                                String.Empty,
                                                false);

                    dd = FindChildWindow(wnd,
                                          String.Empty,
                                          "ME_DocHost",
                                          String.Empty,
                                          true);
                } break;

            case ObdelixItemType.OeMailInspector:
                {
                    dd = FindChildWindow(FHostHandle,
                                          String.Empty,
                                          "ME_DocHost",
                                          String.Empty,
                                          true);
                } break;
        }
        // IntPtr.Zero here means either that no case applied to this item type and version or that
        // some step of the chosen chain found nothing; callers cannot tell the two apart.
        return dd;
    }
    #endregion
}
}
