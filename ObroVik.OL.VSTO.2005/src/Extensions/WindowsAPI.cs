/*
 * Declarations of the Windows API (user32, kernel32, gdi32, uxtheme, ole32) the runtime calls:
 * functions, structures, constants and callback delegates. One constant set each for window
 * messages (WM_*), SetWindowPos flags (SWP_*), GetWindow commands (GWC) and window longs (GWL_*).
 * The small wrappers built over them are in WindowsAPI.Helpers.cs.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace ObroVik.Extensions
{
    internal static partial class WindowsAPI
    {
        #region Structures

        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                Left = left; Top = top; Right = right; Bottom = bottom;
            }

            public override string ToString()
            {
                return string.Format("{{Left={0},Top={1},Right={2},Bottom={3}}}", Left, Top, Right, Bottom);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                X = x; Y = y;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct WINDOWPOS
        {
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int x;
            public int y;
            public int cx;
            public int cy;
            public int flags;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct MSG
        {
            public IntPtr hwnd;
            public uint message;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            public POINT pt;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct CWPSTRUCT
        {
            public IntPtr lParam;
            public IntPtr wParam;
            public int message;
            public IntPtr hWnd;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct CWPRETSTRUCT
        {
            public nint result;
            public IntPtr lParam;
            public IntPtr wParam;
            public int message;
            public IntPtr hWnd;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct MOUSEHOOKSTRUCT
        {
            public POINT pt;
            public IntPtr hwnd;
            public int wHitTestCode;
            public IntPtr dwExtraInfo;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct WINDOWINFO
        {
            public int cbSize;
            public RECT rcWindow;
            public RECT rcClient;
            public int dwStyle;
            public int dwExStyle;
            public int dwWindowStatus;
            public int cxWindowBorders;
            public int cyWindowBorders;
            public ushort atomWindowType;
            public ushort wCreatorVersion;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct NCCalcSizePARAM
        {
            public RECT rect0;
            public RECT rect1;
            public RECT rect2;
            public IntPtr lppos;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct TRACKMOUSEEVENT
        {
            public int cbSize;
            public int dwFlags;
            public IntPtr hwndTrack;
            public int dwHoverTime;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct OSVERSIONINFO
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct BLENDFUNCTION
        {
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;

            public BLENDFUNCTION(byte op, byte flags, byte alpha, byte format)
            {
                BlendOp = op; BlendFlags = flags; SourceConstantAlpha = alpha; AlphaFormat = format;
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal class LOGFONT
        {
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            public int lfWeight;
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public byte lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NONCLIENTMETRICS
        {
            public int cbSize = Marshal.SizeOf(typeof(NONCLIENTMETRICS));
            public int iBorderWidth;
            public int iScrollWidth;
            public int iScrollHeight;
            public int iCaptionWidth;
            public int iCaptionHeight;
            [MarshalAs(UnmanagedType.Struct)] public LOGFONT lfCaptionFont = new LOGFONT();
            public int iSmCaptionWidth;
            public int iSmCaptionHeight;
            [MarshalAs(UnmanagedType.Struct)] public LOGFONT lfSmCaptionFont = new LOGFONT();
            public int iMenuWidth;
            public int iMenuHeight;
            [MarshalAs(UnmanagedType.Struct)] public LOGFONT lfMenuFont = new LOGFONT();
            [MarshalAs(UnmanagedType.Struct)] public LOGFONT lfStatusFont = new LOGFONT();
            [MarshalAs(UnmanagedType.Struct)] public LOGFONT lfMessageFont = new LOGFONT();
        }

        [ComImport, Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IOLEWindow
        {
            void GetWindow(out IntPtr phwnd);
            void ContextSensitiveHelp([MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
        }

        #endregion

        #region Delegates

        internal delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);
        internal delegate IntPtr WindowProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam);
        internal delegate int CustomHookProc(IntPtr wParam, IntPtr lParam, ref bool handled);
        internal delegate IntPtr CustomWindowProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam, ref bool handled);
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        #endregion

        #region Constants and enums

        internal const int WM_NULL = 0x0000;
        internal const int WM_DESTROY = 0x0002;
        internal const int WM_CLOSE = 0x0010;
        internal const int WM_ENDSESSION = 0x0016;
        internal const int WM_SYSCOLORCHANGE = 0x0015;
        internal const int WM_NCCALCSIZE = 0x0083;
        internal const int WM_NCPAINT = 0x0085;
        internal const int WM_CHAR = 0x0102;
        internal const int WM_DEADCHAR = 0x0103;
        internal const int WM_ACTIVATE = 0x0006;
        internal const int WM_SETFOCUS = 0x0007;
        internal const int WM_KILLFOCUS = 0x0008;
        internal const int WM_SETREDRAW = 0x000B;
        internal const int WM_PAINT = 0x000F;
        internal const int WM_ERASEBKGND = 0x0014;
        internal const int WM_SHOWWINDOW = 0x0018;
        internal const int WM_SETCURSOR = 0x0020;
        internal const int WM_WINDOWPOSCHANGING = 0x0046;
        internal const int WM_WINDOWPOSCHANGED = 0x0047;
        internal const int WM_IME_STARTCOMPOSITION = 0x010D;
        internal const int WM_IME_ENDCOMPOSITION = 0x010E;
        internal const int WM_SYSCOMMAND = 0x0112;
        internal const int WM_ENTERIDLE = 0x0121;
        internal const int WM_UPDATEUISTATE = 0x0128;
        internal const int WM_MOUSEMOVE = 0x0200;
        internal const int WM_LBUTTONDOWN = 0x0201;
        internal const int WM_LBUTTONUP = 0x0202;
        internal const int WM_LBUTTONDBLCLK = 0x0203;
        internal const int WM_PARENTNOTIFY = 0x0210;
        internal const int WM_MOUSELEAVE = 0x02A3;
        internal const int WM_THEMECHANGED = 0x031A;

        internal const int SWP_NOSIZE = 0x0001;
        internal const int SWP_NOMOVE = 0x0002;
        internal const int SWP_NOZORDER = 0x0004;
        internal const int SWP_NOREDRAW = 0x0008;
        internal const int SWP_NOACTIVATE = 0x0010;
        internal const int SWP_FRAMECHANGED = 0x0020;
        internal const int SWP_DRAWFRAME = SWP_FRAMECHANGED;
        internal const int SWP_SHOWWINDOW = 0x0040;
        internal const int SWP_HIDEWINDOW = 0x0080;

        internal const int GWL_WNDPROC = -4;
        internal const int GWL_ID = -12;
        internal const int GWL_STYLE = -16;

        internal const int HC_ACTION = 0;
        internal const int PM_REMOVE = 1;
        internal const int MK_LBUTTON = 0x0001;
        internal const int TME_LEAVE = 0x0002;
        internal const int ULW_ALPHA = 0x0002;
        internal const int COLOR_3DSHADOW = 16;
        internal const int PATTERN = (int)TernaryRasterOperations.PATINVERT;
        private const int SPI_GETNONCLIENTMETRICS = 0x0029;

        internal enum GWC : uint
        {
            GW_HWNDFIRST = 0,
            GW_HWNDLAST = 1,
            GW_HWNDNEXT = 2,
            GW_HWNDPREV = 3,
            GW_OWNER = 4,
            GW_CHILD = 5
        }

        [Flags]
        internal enum WindowStyles
        {
            WS_CLIPCHILDREN = 0x02000000,
            WS_CLIPSIBLINGS = 0x04000000,
            WS_VISIBLE = 0x10000000,
            WS_CHILD = 0x40000000
        }

        internal enum HookType
        {
            WH_KEYBOARD = 2,
            WH_GETMESSAGE = 3,
            WH_CALLWNDPROC = 4,
            WH_MOUSE = 7,
            WH_CALLWNDPROCRET = 12
        }

        internal enum SHOWWINDOW
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5
        }

        internal enum TernaryRasterOperations
        {
            SRCCOPY = 0x00CC0020,
            PATINVERT = 0x005A0049
        }

        internal enum STOCK_TYPE
        {
            PS_SOLID = 0
        }

        internal enum LogFontStyles
        {
            FW_NORMAL = 400,
            FW_BOLD = 700
        }

        internal enum NCFont
        {
            ncCaptionFont,
            ncSmCaptionFont,
            ncMenuFont,
            ncStatusFont,
            ncMessageFont
        }

        [Flags]
        internal enum FrameSide
        {
            TopLeft = 1,
            TopRight = 2,
            BottomLeft = 4,
            BottomRight = 8
        }

        internal enum IdleMessageFilter
        {
            MSGF_DIALOGBOX = 0,
            MSGF_MENU = 2
        }

        internal enum SystemCommand
        {
            SC_KEYMENU = 0xF100
        }

        internal enum GetDeviceCapsEnum
        {
            LOGPIXELSX = 88,
            LOGPIXELSY = 90
        }

        internal enum RegionFlags
        {
            RGN_AND = 1,
            RGN_OR = 2,
            RGN_XOR = 3,
            RGN_DIFF = 4,
            RGN_COPY = 5
        }

        internal enum SpecialWindowHandles
        {
            HWND_TOP = 0,
            HWND_BOTTOM = 1,
            HWND_TOPMOST = -1,
            HWND_NOTOPMOST = -2
        }

        internal enum ScrollType
        {
            horizontal,
            vertical
        }

        #endregion

        #region user32

        [DllImport("user32.dll")] internal static extern IntPtr GetParent(IntPtr hWnd);
        [DllImport("user32.dll")] internal static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        [DllImport("user32.dll")] internal static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);
        [DllImport("user32.dll")] internal static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll")] internal static extern IntPtr GetActiveWindow();
        [DllImport("user32.dll")] internal static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")] internal static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")] internal static extern bool BringWindowToTop(IntPtr hWnd);
        [DllImport("user32.dll")] internal static extern IntPtr GetFocus();
        [DllImport("user32.dll")] internal static extern IntPtr SetFocus(IntPtr hWnd);
        [DllImport("user32.dll")] internal static extern IntPtr SetCapture(IntPtr hWnd);
        [DllImport("user32.dll")] internal static extern bool ReleaseCapture();
        [DllImport("user32.dll")] internal static extern IntPtr SetCursor(IntPtr hCursor);
        [DllImport("user32.dll")] internal static extern bool GetCursorPos(out POINT lpPoint);
        [DllImport("user32.dll")] internal static extern bool ClientToScreen(IntPtr hWnd, ref Point lpPoint);
        [DllImport("user32.dll")] internal static extern int MapWindowPoints(IntPtr hWndFrom, IntPtr hWndTo, ref RECT lpPoints, int cPoints);
        [DllImport("user32.dll")] internal static extern bool IsWindow(IntPtr hWnd);
        [DllImport("user32.dll")] internal static extern bool IsWindowVisible(IntPtr hWnd);
        [DllImport("user32.dll")] internal static extern bool IsWindowUnicode(IntPtr hWnd);
        [DllImport("user32.dll")] internal static extern bool EnableWindow(IntPtr hWnd, bool bEnable);
        [DllImport("user32.dll")] internal static extern bool ShowWindow(IntPtr hWnd, SHOWWINDOW nCmdShow);
        [DllImport("user32.dll")] internal static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")] internal static extern bool LockWindowUpdate(IntPtr hWndLock);
        [DllImport("user32.dll")] internal static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, bool bErase);
        [DllImport("user32.dll")] internal static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);
        [DllImport("user32.dll")] internal static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);
        [DllImport("user32.dll")] internal static extern bool GetWindowInfo(IntPtr hwnd, out WINDOWINFO pwi);
        [DllImport("user32.dll")] internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
        [DllImport("user32.dll")] internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] internal static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] internal static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] internal static extern uint RegisterWindowMessage(string lpString);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] internal static extern IntPtr DefWindowProc(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] internal static extern IntPtr CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")] internal static extern bool PeekMessageA(out MSG lpMsg, HandleRef hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);
        [DllImport("user32.dll")] internal static extern bool PeekMessageW(out MSG lpMsg, HandleRef hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);
        [DllImport("user32.dll")] internal static extern bool TranslateMessage(ref MSG lpMsg);
        [DllImport("user32.dll")] internal static extern IntPtr DispatchMessageA(ref MSG lpMsg);
        [DllImport("user32.dll")] internal static extern IntPtr DispatchMessageW(ref MSG lpMsg);
        [DllImport("user32.dll")] internal static extern IntPtr SetWindowsHookEx(HookType idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);
        [DllImport("user32.dll")] internal static extern bool UnhookWindowsHookEx(IntPtr hhk);
        [DllImport("user32.dll")] internal static extern int CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")] internal static extern bool TrackMouseEvent(ref TRACKMOUSEEVENT lpEventTrack);
        [DllImport("user32.dll")] internal static extern bool TrackPopupMenuEx(HandleRef hmenu, int fuFlags, int x, int y, HandleRef hwnd, IntPtr lptpm);
        [DllImport("user32.dll")] internal static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")] internal static extern IntPtr GetWindowDC(IntPtr hWnd);
        [DllImport("user32.dll")] internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("user32.dll")] internal static extern uint GetSysColor(int nIndex);
        [DllImport("user32.dll")] internal static extern bool DrawEdge(IntPtr hdc, ref RECT qrc, uint edge, uint grfFlags);
        [DllImport("user32.dll")] internal static extern bool OffsetRect(ref RECT lprc, int dx, int dy);
        [DllImport("user32.dll")] internal static extern bool InflateRect(ref RECT lprc, int dx, int dy);
        [DllImport("user32.dll")] internal static extern bool SetRectEmpty(out RECT lprc);
        [DllImport("user32.dll")] internal static extern bool IsRectEmpty(ref RECT lprc);
        [DllImport("user32.dll")] internal static extern bool EqualRect(ref RECT lprc1, ref RECT lprc2);
        [DllImport("user32.dll")] internal static extern bool PtInRect(ref RECT lprc, POINT pt);
        [DllImport("user32.dll")] internal static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize, IntPtr hdcSrc, ref Point pptSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] private static extern bool SystemParametersInfo(int uiAction, int uiParam, [In, Out] NONCLIENTMETRICS pvParam, int fWinIni);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] private static extern int GetWindowTextLength(IntPtr hWnd);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
        [DllImport("user32.dll")] private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);
        [DllImport("user32.dll")] private static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);
        [DllImport("user32.dll", EntryPoint = "GetWindowLongA")] private static extern int GetWindowLong32A(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "GetWindowLongW")] private static extern int GetWindowLong32W(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtrA")] private static extern IntPtr GetWindowLongPtrA(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtrW")] private static extern IntPtr GetWindowLongPtrW(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "SetWindowLongA")] private static extern int SetWindowLong32A(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll", EntryPoint = "SetWindowLongW")] private static extern int SetWindowLong32W(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrA")] private static extern IntPtr SetWindowLongPtrA(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")] private static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        #endregion

        #region gdi32

        [DllImport("gdi32.dll")] internal static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("gdi32.dll")] internal static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int cx, int cy);
        [DllImport("gdi32.dll")] internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);
        [DllImport("gdi32.dll")] internal static extern bool DeleteObject(IntPtr ho);
        [DllImport("gdi32.dll")] internal static extern bool DeleteDC(IntPtr hdc);
        [DllImport("gdi32.dll")] internal static extern IntPtr GetStockObject(int i);
        [DllImport("gdi32.dll")] internal static extern IntPtr CreatePen(STOCK_TYPE iStyle, int cWidth, uint color);
        [DllImport("gdi32.dll")] internal static extern bool MoveToEx(IntPtr hdc, int x, int y, out POINT lppt);
        [DllImport("gdi32.dll")] internal static extern bool LineTo(IntPtr hdc, int x, int y);
        [DllImport("gdi32.dll", EntryPoint = "Rectangle")] internal static extern bool RectangleCE(IntPtr hdc, int left, int top, int right, int bottom);
        [DllImport("gdi32.dll")] internal static extern bool BitBlt(IntPtr hdc, int x, int y, int cx, int cy, IntPtr hdcSrc, int x1, int y1, int rop);
        [DllImport("gdi32.dll")] internal static extern bool PatBlt(IntPtr hdc, int x, int y, int w, int h, int rop);
        [DllImport("gdi32.dll")] internal static extern int GetDeviceCaps(IntPtr hdc, int index);
        [DllImport("gdi32.dll")] internal static extern IntPtr CreateRectRgnIndirect(ref RECT lprect);
        [DllImport("gdi32.dll")] internal static extern int CombineRgn(IntPtr hrgnDst, IntPtr hrgnSrc1, IntPtr hrgnSrc2, int iMode);
        [DllImport("gdi32.dll")] internal static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

        #endregion

        #region kernel32

        [DllImport("kernel32.dll")] internal static extern uint GetCurrentThreadId();
        [DllImport("kernel32.dll")] internal static extern uint GetCurrentProcessId();
        [DllImport("kernel32.dll")] internal static extern uint GetTickCount();
        [DllImport("kernel32.dll")] internal static extern int MulDiv(int nNumber, int nNumerator, int nDenominator);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)] internal static extern IntPtr LoadLibrary(string lpLibFileName);
        [DllImport("kernel32.dll")] internal static extern bool FreeLibrary(IntPtr hLibModule);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)] internal static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)] internal static extern IntPtr GetModuleHandle(string lpModuleName);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)] internal static extern bool GetVersionEx(ref OSVERSIONINFO osvi);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)] internal static extern ushort AddAtom(string lpString);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)] internal static extern ushort FindAtom(string lpString);
        [DllImport("kernel32.dll")] internal static extern ushort DeleteAtom(ushort nAtom);
        [DllImport("kernel32.dll")] internal static extern bool VirtualProtect(IntPtr lpAddress, UIntPtr dwSize, uint flNewProtect, out uint lpflOldProtect);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)] private static extern int GetModuleFileName(IntPtr hModule, StringBuilder lpFilename, int nSize);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)] private static extern int GetTempPath(int nBufferLength, StringBuilder lpBuffer);

        #endregion

        #region uxtheme

        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)] internal static extern int OpenThemeData(int hwnd, string pszClassList);
        [DllImport("uxtheme.dll")] internal static extern int CloseThemeData(IntPtr hTheme);
        [DllImport("uxtheme.dll")] internal static extern bool IsThemeActive();
        [DllImport("uxtheme.dll")] internal static extern bool IsAppThemed();
        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)] internal static extern int GetCurrentThemeName(StringBuilder pszThemeFileName, int dwMaxNameChars, StringBuilder pszColorBuff, int cchMaxColorChars, StringBuilder pszSizeBuff, int cchMaxSizeChars);

        #endregion

        #region ole32

        [DllImport("ole32.dll")] internal static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable prot);
        [DllImport("ole32.dll")] internal static extern int CreateBindCtx(int reserved, out IBindCtx ppbc);
        [DllImport("ole32.dll", CharSet = CharSet.Unicode)] internal static extern int CreateItemMoniker(string lpszDelim, string lpszItem, out IMoniker ppmk);

        #endregion
    }
}
