/*
 * Wrappers over the Windows API declarations in WindowsAPI.cs: string-returning forms, ANSI/Unicode
 * and 32/64-bit aware window longs, rectangle/point conversions, window lookups, and the small
 * hook, subclass and mutex helpers used by the runtime.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
    internal static partial class WindowsAPI
    {
        internal static readonly bool x64 = IntPtr.Size == 8;
        internal static readonly bool x32 = IntPtr.Size == 4;

        #region Strings

        internal static string GetWindowText(IntPtr hWnd)
        {
            StringBuilder sb = new StringBuilder(GetWindowTextLength(hWnd) + 1);
            GetWindowText(hWnd, sb, sb.Capacity);
            return sb.ToString();
        }

        internal static string GetClassName(IntPtr hWnd)
        {
            StringBuilder sb = new StringBuilder(256);
            GetClassName(hWnd, sb, sb.Capacity);
            return sb.ToString();
        }

        internal static string GetModuleFileName(IntPtr hModule)
        {
            StringBuilder sb = new StringBuilder(260);
            GetModuleFileName(hModule, sb, sb.Capacity);
            return sb.ToString();
        }

        internal static string GetTempPath()
        {
            StringBuilder sb = new StringBuilder(261);
            GetTempPath(sb.Capacity, sb);
            return sb.ToString();
        }

        #endregion

        #region Window longs

        /// <summary>Reads a window long with the ANSI or Unicode entry the window was created with.</summary>
        internal static IntPtr GetWindowLongCheckUnicode(IntPtr hWnd, int nIndex)
        {
            bool unicode = IsWindowUnicode(hWnd);
            if (x64)
                return unicode ? GetWindowLongPtrW(hWnd, nIndex) : GetWindowLongPtrA(hWnd, nIndex);
            return new IntPtr(unicode ? GetWindowLong32W(hWnd, nIndex) : GetWindowLong32A(hWnd, nIndex));
        }

        /// <summary>Writes a window long with the ANSI or Unicode entry; returns the previous value.</summary>
        internal static IntPtr SetWindowLongCheckUnicode(IntPtr hWnd, int nIndex, IntPtr newLong)
        {
            bool unicode = IsWindowUnicode(hWnd);
            if (x64)
                return unicode ? SetWindowLongPtrW(hWnd, nIndex, newLong) : SetWindowLongPtrA(hWnd, nIndex, newLong);
            return new IntPtr(unicode ? SetWindowLong32W(hWnd, nIndex, newLong.ToInt32()) : SetWindowLong32A(hWnd, nIndex, newLong.ToInt32()));
        }

        /// <summary>Sets a window procedure; the caller keeps the delegate alive while it is installed.</summary>
        internal static IntPtr SetWindowProcCheckUnicode(IntPtr hWnd, int nIndex, WindowProc proc)
        {
            return SetWindowLongCheckUnicode(hWnd, nIndex, Marshal.GetFunctionPointerForDelegate(proc));
        }

        /// <summary>Moves a window and puts back its style if the move changed it.</summary>
        internal static bool SetWindowPosAndRestoreStyle(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags)
        {
            IntPtr style = GetWindowLongCheckUnicode(hWnd, GWL_STYLE);
            bool result = SetWindowPos(hWnd, hWndInsertAfter, X, Y, cx, cy, uFlags);
            if (GetWindowLongCheckUnicode(hWnd, GWL_STYLE) != style)
                SetWindowLongCheckUnicode(hWnd, GWL_STYLE, style);
            return result;
        }

        internal static void SetWinAPIProperty(IntPtr hWnd, WindowStyles style)
        {
            SetWindowLongCheckUnicode(hWnd, GWL_STYLE, new IntPtr(GetWindowLongCheckUnicode(hWnd, GWL_STYLE).ToInt64() | (long)style));
        }

        internal static void UnSetWinAPIProperty(IntPtr hWnd, WindowStyles style)
        {
            SetWindowLongCheckUnicode(hWnd, GWL_STYLE, new IntPtr(GetWindowLongCheckUnicode(hWnd, GWL_STYLE).ToInt64() & ~(long)style));
        }

        /// <summary>Adds WS_CLIPSIBLINGS and WS_CLIPCHILDREN; returns the clip styles the window had.</summary>
        internal static WindowStyles SetClipStyles(IntPtr hWnd)
        {
            const WindowStyles clip = WindowStyles.WS_CLIPSIBLINGS | WindowStyles.WS_CLIPCHILDREN;
            WindowStyles old = (WindowStyles)GetWindowLongCheckUnicode(hWnd, GWL_STYLE).ToInt32() & clip;
            SetWinAPIProperty(hWnd, clip);
            return old;
        }

        /// <summary>Puts back the clip styles returned by SetClipStyles(hWnd).</summary>
        internal static void SetClipStyles(IntPtr hWnd, WindowStyles styles)
        {
            UnSetWinAPIProperty(hWnd, (WindowStyles.WS_CLIPSIBLINGS | WindowStyles.WS_CLIPCHILDREN) & ~styles);
        }

        #endregion

        #region Windows

        internal static bool APILockWindowUpdate(IntPtr hWnd)
        {
            return LockWindowUpdate(hWnd);
        }

        internal static void Invalidate(IntPtr hWnd)
        {
            try { InvalidateRect(hWnd, IntPtr.Zero, true); } catch (EntryPointNotFoundException) { } // no Windows API (Mono)
        }

        /// <summary>
        /// Registers a window message by name; without the Windows API (Mono) it stays unregistered (0).
        /// </summary>
        internal static int RegisterMessage(string messageName)
        {
            try { return (int)RegisterWindowMessage(messageName); } catch (EntryPointNotFoundException) { return 0; }
        }

        internal static Rectangle GetWindowRect(IntPtr hWnd)
        {
            RECT r;
            GetWindowRect(hWnd, out r);
            return GetNetRect(r);
        }

        /// <summary>The window rectangle of hWnd in the client coordinates of parent.</summary>
        internal static RECT GetWindowRect(IntPtr hWnd, IntPtr parent)
        {
            RECT r;
            GetWindowRect(hWnd, out r);
            MapWindowPoints(IntPtr.Zero, parent, ref r, 2);
            return r;
        }

        /// <summary>The window rectangle of hWnd relative to the window rectangle of hostHandle.</summary>
        internal static RECT GetClientPos(IntPtr hostHandle, IntPtr hWnd)
        {
            RECT host, r;
            GetWindowRect(hostHandle, out host);
            GetWindowRect(hWnd, out r);
            OffsetRect(ref r, -host.Left, -host.Top);
            return r;
        }

        internal static bool EmptySize(IntPtr hWnd)
        {
            RECT r;
            GetWindowRect(hWnd, out r);
            return r.Right - r.Left == 0 || r.Bottom - r.Top == 0;
        }

        internal static bool ExistsChildWindow(IntPtr hWnd)
        {
            return GetWindow(hWnd, (uint)GWC.GW_CHILD) != IntPtr.Zero;
        }

        /// <summary>A window that got WM_SETREDRAW(FALSE) loses WS_VISIBLE; it still counts as visible.</summary>
        internal static bool IsWindowVisibleSetRedraw(IntPtr hWnd, IntPtr setRedrawWindow)
        {
            return (hWnd != IntPtr.Zero && hWnd == setRedrawWindow) || IsWindowVisible(hWnd);
        }

        /// <summary>The top window of hWnd's parent chain.</summary>
        internal static IntPtr GetMainHandle(IntPtr hWnd)
        {
            for (IntPtr parent = GetParent(hWnd); parent != IntPtr.Zero; parent = GetParent(hWnd))
                hWnd = parent;
            return hWnd;
        }

        /// <summary>The first window up hWnd's parent chain that is not a child window.</summary>
        internal static IntPtr GetAppHandle(IntPtr hWnd)
        {
            while (hWnd != IntPtr.Zero && (GetWindowLongCheckUnicode(hWnd, GWL_STYLE).ToInt64() & (long)WindowStyles.WS_CHILD) != 0)
                hWnd = GetParent(hWnd);
            return hWnd;
        }

        internal static ScrollType GetScrollType(IntPtr hWnd)
        {
            RECT r;
            GetWindowRect(hWnd, out r);
            return r.Bottom - r.Top > r.Right - r.Left ? ScrollType.vertical : ScrollType.horizontal;
        }

        /// <summary>Translates and dispatches the queued messages of hWnd in the range min..max.</summary>
        internal static void PreProcessMessages(IntPtr hWnd, int msgMin, int msgMax)
        {
            MSG msg;
            while (PeekMessageW(out msg, new HandleRef(null, hWnd), (uint)msgMin, (uint)msgMax, PM_REMOVE))
            {
                TranslateMessage(ref msg);
                DispatchMessageW(ref msg);
            }
        }

        /// <summary>The window of an OLE object (explorer, inspector, task pane parent), or zero.</summary>
        internal static IntPtr GetOLEWindow(object oleObject)
        {
            IntPtr result = IntPtr.Zero;
            IOLEWindow window = oleObject as IOLEWindow;
            if (window != null)
                window.GetWindow(out result);
            return result;
        }

        internal static IntPtr GetExplorerWindowHandle(object explorer)
        {
            return GetOLEWindow(explorer);
        }

        internal static IntPtr GetNotWordInspectorWindowHandle(object inspector)
        {
            return GetOLEWindow(inspector);
        }

        #endregion

        #region Rectangles, points, fonts

        internal static Rectangle GetNetRect(RECT r)
        {
            return Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom);
        }

        internal static Point GetNetPoint(POINT p)
        {
            return new Point(p.X, p.Y);
        }

        internal static POINT GetApiPoint(Point p)
        {
            return new POINT(p.X, p.Y);
        }

        internal static POINT GetApiPoint(int x, int y)
        {
            return new POINT(x, y);
        }

        internal static void RectToWindowPos(RECT r, ref WINDOWPOS pos)
        {
            pos.x = r.Left;
            pos.y = r.Top;
            pos.cx = r.Right - r.Left;
            pos.cy = r.Bottom - r.Top;
        }

        internal static void RectToWindowPos(Rectangle r, ref WINDOWPOS pos)
        {
            RectToWindowPos(new RECT(r.Left, r.Top, r.Right, r.Bottom), ref pos);
        }

        internal static void WindowPosToRect(WINDOWPOS pos, ref RECT r)
        {
            r = new RECT(pos.x, pos.y, pos.x + pos.cx, pos.y + pos.cy);
        }

        internal static uint ColorToRGB(byte r, byte g, byte b)
        {
            return (uint)(r | (g << 8) | (b << 16));
        }

        /// <summary>Measures text drawn on dc with font.</summary>
        internal static Size TextExtent(string text, Graphics dc, Font font, out Size textSize)
        {
            textSize = TextRenderer.MeasureText(dc, text, font, Size.Empty, TextFormatFlags.NoPadding);
            return textSize;
        }

        /// <summary>One of the system non-client fonts with the given weight.</summary>
        internal static LOGFONT GetSystemFont(NCFont font, LogFontStyles weight)
        {
            NONCLIENTMETRICS metrics = new NONCLIENTMETRICS();
            if (!SystemParametersInfo(SPI_GETNONCLIENTMETRICS, metrics.cbSize, metrics, 0))
                throw new System.ComponentModel.Win32Exception();
            LOGFONT result;
            switch (font)
            {
                case NCFont.ncCaptionFont: result = metrics.lfCaptionFont; break;
                case NCFont.ncSmCaptionFont: result = metrics.lfSmCaptionFont; break;
                case NCFont.ncStatusFont: result = metrics.lfStatusFont; break;
                case NCFont.ncMessageFont: result = metrics.lfMessageFont; break;
                default: result = metrics.lfMenuFont; break;
            }
            result.lfWeight = (int)weight;
            return result;
        }

        #endregion

        #region Helper classes

        /// <summary>Holds a mutex for a using block; IsExclusiveAccess tells whether it was acquired.</summary>
        internal sealed class MutexBlock : IDisposable
        {
            private const int Timeout = 5000;
            private Mutex mutex;

            internal bool IsExclusiveAccess { get; private set; }
            internal string Name { get; private set; }

            private MutexBlock(Mutex mutex, string name)
            {
                this.mutex = mutex;
                Name = name;
                try
                {
                    IsExclusiveAccess = mutex.WaitOne(Timeout, false);
                }
                catch (AbandonedMutexException)
                {
                    IsExclusiveAccess = true;
                }
            }

            /// <summary>Null when there is no mutex to wait on.</summary>
            internal static MutexBlock GetInstance(Mutex mutex, string name)
            {
                return mutex == null ? null : new MutexBlock(mutex, name);
            }

            public void Dispose()
            {
                if (IsExclusiveAccess)
                    mutex.ReleaseMutex();
                IsExclusiveAccess = false;
            }
        }

        /// <summary>A hook on the current thread that raises OnCallHook for each HC_ACTION call.</summary>
        internal class CustomHook : IDisposable
        {
            private readonly HookProc callback;
            private IntPtr hookHandle;

            internal event CustomHookProc OnCallHook;

            internal CustomHook(HookType hookType)
            {
                callback = new HookProc(CallbackFunction);
                hookHandle = SetWindowsHookEx(hookType, callback, IntPtr.Zero, (int)GetCurrentThreadId());
            }

            private int CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
            {
                if (code == HC_ACTION && OnCallHook != null)
                {
                    bool handled = false;
                    int result = OnCallHook(wParam, lParam, ref handled);
                    if (handled)
                        return result;
                }
                return CallNextHookEx(hookHandle, code, wParam, lParam);
            }

            public void Dispose()
            {
                if (hookHandle != IntPtr.Zero)
                    UnhookWindowsHookEx(hookHandle);
                hookHandle = IntPtr.Zero;
            }
        }

        /// <summary>Replaces the window procedure of Handle and raises OnCallWndProc for each message.</summary>
        internal class CustomSubclass : IDisposable
        {
            protected IntPtr handle = IntPtr.Zero;
            private IntPtr oldWndProc = IntPtr.Zero;
            private readonly WindowProc newWndProc;

            internal event CustomWindowProc OnCallWndProc;

            internal CustomSubclass()
            {
                newWndProc = new WindowProc(WndProc);
            }

            public virtual IntPtr Handle
            {
                get { return handle; }
                set
                {
                    if (value != handle)
                    {
                        SetProc(value);
                        handle = value;
                    }
                }
            }

            /// <summary>Gives the current window its procedure back and subclasses newHandle (if not zero).</summary>
            protected void SetProc(IntPtr newHandle)
            {
                if (handle != IntPtr.Zero && oldWndProc != IntPtr.Zero && IsWindow(handle))
                    SetWindowLongCheckUnicode(handle, GWL_WNDPROC, oldWndProc);
                oldWndProc = newHandle != IntPtr.Zero ? SetWindowProcCheckUnicode(newHandle, GWL_WNDPROC, newWndProc) : IntPtr.Zero;
            }

            internal IntPtr DefaultWndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam)
            {
                return CallWindowProc(oldWndProc, hwnd, uMsg, wParam, lParam);
            }

            private IntPtr WndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam)
            {
                if (OnCallWndProc != null)
                {
                    bool handled = false;
                    IntPtr result = OnCallWndProc(hwnd, uMsg, wParam, lParam, ref handled);
                    if (handled)
                        return result;
                }
                return DefaultWndProc(hwnd, uMsg, wParam, lParam);
            }

            public virtual void Dispose()
            {
                Handle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Collects in Handles the windows under parent (all windows when zero) of the given class whose
        /// text equals caption (any text when caption is empty), limited to processId unless it is zero.
        /// </summary>
        internal class FindWindowUtil
        {
            internal readonly ArrayList Handles = new ArrayList();
            private readonly uint processId;
            private readonly string className;
            private readonly string caption;

            internal FindWindowUtil(IntPtr parent, int processId, string className, string caption)
            {
                this.processId = (uint)processId;
                this.className = className;
                this.caption = caption;
                EnumWindowsProc proc = new EnumWindowsProc(Check);
                if (parent == IntPtr.Zero)
                    EnumWindows(delegate(IntPtr h, IntPtr l) { Check(h, l); EnumChildWindows(h, proc, IntPtr.Zero); return true; }, IntPtr.Zero);
                else
                    EnumChildWindows(parent, proc, IntPtr.Zero);
            }

            private bool Check(IntPtr hWnd, IntPtr lParam)
            {
                uint pid;
                if ((processId == 0 || (GetWindowThreadProcessId(hWnd, out pid) > 0 && pid == processId))
                    && GetClassName(hWnd) == className && (string.IsNullOrEmpty(caption) || GetWindowText(hWnd) == caption))
                    Handles.Add(hWnd);
                return true;
            }
        }

        /// <summary>Finds the main window of a process: its first visible top-level window without owner.</summary>
        internal static class MainWindowFinder
        {
            internal static IntPtr Find(int processId)
            {
                IntPtr found = IntPtr.Zero;
                EnumWindows(delegate(IntPtr h, IntPtr l)
                {
                    uint pid;
                    GetWindowThreadProcessId(h, out pid);
                    if (pid != (uint)processId || !IsWindowVisible(h) || GetWindow(h, (uint)GWC.GW_OWNER) != IntPtr.Zero)
                        return true;
                    found = h;
                    return false;
                }, IntPtr.Zero);
                return found;
            }
        }

        internal static class ZOrderHelper
        {
            /// <summary>True when window lies below upper in the Z order of their siblings.</summary>
            internal static bool IsUnder(IntPtr upper, IntPtr window)
            {
                for (IntPtr h = GetWindow(upper, (uint)GWC.GW_HWNDNEXT); h != IntPtr.Zero; h = GetWindow(h, (uint)GWC.GW_HWNDNEXT))
                    if (h == window)
                        return true;
                return false;
            }
        }

        #endregion
    }
}
