/*
 * Holds the add-in's current color palette for windows, buttons, task items and menus, and keeps
 * it in step with the host's Office theme or the Windows visual style. Initialize stores the host
 * version, item type and host handle, creates an ObdelixMSOTheme helper for host versions 12
 * through 105, computes the DPI ratio and then calls ObdelixRefresh, which picks a
 * ThemeColorIndex. Every assignment to ThemeIndex runs InitThemeColor, which rewrites the four
 * color structures from the OfficeColors table. The control is a hidden window whose WndProc
 * reacts to WM_THEMECHANGED by refreshing again and raising OnThemeChanged. It also lazily loads
 * an embedded theme bitmap, draws window frames through GDI in the current border color, and
 * releases its theme handle, bitmaps and helper in Dispose.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Reflection;
using System.Resources;
using System.IO;

namespace ObroVik.Extensions
{
    /// <summary>
    /// Derives from Control so that it owns a window handle, used for device-context queries and
    /// for receiving window messages; the constructor keeps it invisible and zero-sized.
    /// </summary>
    internal class ObdelixTheme : Control
    {
        #region Private members

        /// <summary>
        /// Baseline logical DPI; GetDPIratio divides the measured PixelsPerInch by this value, so a
        /// display at exactly this DPI yields a ratio of 1.0.
        /// </summary>
        internal const int PixelsPerInchNormal = 96;
        /// <summary>
        /// Value of dwPlatformId that marks the NT family; the constructor opens theme data only
        /// when GetVersionEx reports this platform.
        /// </summary>
        private const int VER_PLATFORM_WIN32_NT = 2;

        /// <summary>
        /// Cached LOGPIXELSY of the control's device context; 0 means it has not been read yet, and
        /// PixelsPerInch fills it on first use.
        /// </summary>
        private int fPixelsPerInch = 0;
        /// <summary>
        /// Scale factor against 96 DPI, never below 1.0 once GetDPIratio has run; it stays 1.0
        /// until Initialize computes it.
        /// </summary>
        private double fDPIratio = 1.0;

        /// <summary>
        /// Theme chosen by the last refresh; normally changed through the ThemeIndex setter so the
        /// color structures follow it.
        /// </summary>
        private ThemeColorIndex fThemeIndex = ThemeColorIndex.Unknown;
        /// <summary>
        /// Theme data handle held as an int, 0 when none was opened; Dispose closes it only when it
        /// is non-zero.
        /// </summary>
        private int fTheme = 0;
        /// <summary>
        /// True when Initialize was given a host version from 12 up to 105; ObdelixRefresh then
        /// takes the theme from MSO_Message instead of the Windows visual style.
        /// </summary>
        private bool fOfficeThemeAvailable = false;
        /// <summary>
        /// Result of ThemesAvailable, captured once in the constructor; it gates both opening theme
        /// data and the visual-style lookup in ObdelixRefresh.
        /// </summary>
        private bool fThemesAvailable = false;

        /// <summary>
        /// The four palette structures are what drawing code reads; InitThemeColor overwrites them
        /// for each theme, and any field a theme case does not assign keeps its previous value.
        /// </summary>
        internal WindowColor fWndColor;
        internal ButtonColor fBtnColor;
        internal TaskItemColor fItemColor;
        internal MenuColor fMenuColor;
        /// <summary>
        /// Source table of named colors that InitThemeColor copies into the palette structures;
        /// since Color is a value type, the structures hold their own copies.
        /// </summary>
        internal OfficeColors OfficeColor = new OfficeColors();
        /// <summary>
        /// Visual-style state recorded by ObdelixRefresh: whether a theme is active, the theme file
        /// path and the color scheme name.
        /// </summary>
        bool fThemeActive;
        string fThemeFileName;
        string fColorBuf;
        /// <summary>
        /// Lazily created bitmaps: the embedded theme image and a copy of it with white made
        /// transparent; both are disposed in Dispose.
        /// </summary>
        Bitmap fThemeResourceBitmap;
        Bitmap fThemeResourceBitmapT;
        /// <summary>
        /// Set by Initialize: the raw host version number, the host window handle and the item
        /// type, each exposed through a read-only property.
        /// </summary>
        int fAppVersion;
        IntPtr fHostHandle;
        int fItemType;
        /// <summary>
        /// Helper created by Initialize only when Office theming applies; it supplies the theme
        /// index during refresh, and Dispose destroys its handle.
        /// </summary>
        internal ObdelixMSOTheme MSO_Message = null;

        #endregion

        #region Internal members
        /// <summary>
        /// Backing delegate for OnThemeChanged; DoThemeChanged invokes it after each refresh.
        /// </summary>
        private EventHandler fOnThemeChanged;
        #endregion

        #region Public members
        /// <summary>
        /// Gives window and button colors system-color defaults so they hold usable values before
        /// any theme is applied, then probes visual styles and the OS version before opening theme
        /// data and creating the window.
        /// </summary>
        public ObdelixTheme()
        {
            this.Visible = false;
            this.Height = 0;
            this.Width = 0;
            this.Text = "";
            this.fWndColor = new WindowColor();
            this.fBtnColor = new ButtonColor();
            this.fItemColor = new TaskItemColor();
            this.fMenuColor = new MenuColor();
            this.fWndColor.Background = SystemColors.ControlLightLight;
            this.fWndColor.Border = Color.Black;
            this.fBtnColor.Border = SystemColors.Window;
            this.fBtnColor.FocusedBegin = SystemColors.ActiveBorder;
            this.fBtnColor.FocusedEnd = SystemColors.Window;
            this.fBtnColor.SelectedBegin = SystemColors.ActiveCaptionText;
            this.fBtnColor.SelectedEnd = SystemColors.ActiveCaptionText;
            this.fBtnColor.PaneBegin = SystemColors.Window;
            this.fBtnColor.PaneEnd = SystemColors.Window;

            WindowsAPI.OSVERSIONINFO osInfo = new WindowsAPI.OSVERSIONINFO();
            // GetVersionEx reads the size field to tell which structure layout it was handed, so
            // the size must be filled in before the call.
            osInfo.dwOSVersionInfoSize = Marshal.SizeOf(osInfo);
            WindowsAPI.GetVersionEx(ref osInfo);

            // XP is version 5.1, so 5.0 (Windows 2000) fails, 5.1 and 5.2 pass, and any major
            // version above 5, such as 6.0, passes whatever its minor version.
            bool IsWinXP = ((osInfo.dwMajorVersion == 5) && (osInfo.dwMinorVersion >= 1)) || (osInfo.dwMajorVersion > 5);

            this.fThemesAvailable = this.ThemesAvailable();

            if (this.fThemesAvailable)
            {
                // Theme data for the "Window" class is opened only on the NT platform at 5.1 or
                // later; otherwise fTheme stays 0 and Dispose has nothing to close.
                if ((osInfo.dwPlatformId == VER_PLATFORM_WIN32_NT) && IsWinXP)
                    this.fTheme = WindowsAPI.OpenThemeData(this.fHostHandle.ToInt32(), "Window");
            }

            // Reading Handle forces the window to be created; parenting it to the desktop makes it
            // a top-level window independent of any form, so it can receive messages such as
            // WM_THEMECHANGED in WndProc.
            WindowsAPI.SetParent(this.Handle, WindowsAPI.GetDesktopWindow());
        }
        /// <summary>
        /// Releases native and cached resources before the base control is disposed; each release
        /// is guarded, so only what was actually created or opened is freed.
        /// </summary>
        public void Dispose()
        {
            if (this.fTheme != 0)
                this.fTheme = WindowsAPI.CloseThemeData(new IntPtr(this.fTheme));
            if (fThemeResourceBitmap != null)
                fThemeResourceBitmap.Dispose();
            if (fThemeResourceBitmapT != null)
                fThemeResourceBitmapT.Dispose();
            if (MSO_Message != null)
            {
                MSO_Message.DestroyHandle();
                // Cleared after its window is destroyed so the old helper is not used again; a
                // later Initialize would see null and build a new one.
                MSO_Message = null;
            }
            base.Dispose();
        }
        /// <summary>
        /// Returns true only when uxtheme.dll can be loaded and IsAppThemed then reports visual
        /// styles for the application; the library is freed right after the load probe, and any
        /// exception during the probe yields false because the catch is empty.
        /// </summary>
        internal bool ThemesAvailable()
        {
            bool Result = false;
            try
            {
                IntPtr handle = WindowsAPI.LoadLibrary("uxtheme.dll");
                if (handle != IntPtr.Zero)
                {
                    WindowsAPI.FreeLibrary(handle);
                    Result = WindowsAPI.IsAppThemed();
                }
            }
            catch
            {
            }
            return Result;
        }
        internal IntPtr HostHandle
        {
            get { return fHostHandle; }
        }
        /// <summary>
        /// Measured once: the first read takes a device context for the control's window, asks for
        /// LOGPIXELSY and releases the context; later reads return the cached value, so a DPI
        /// change after that is not picked up.
        /// </summary>
        internal int PixelsPerInch
        {
            get
            {
                if (this.fPixelsPerInch == 0)
                {
                    IntPtr dc = WindowsAPI.GetDC(this.Handle);
                    this.fPixelsPerInch = 
                        WindowsAPI.GetDeviceCaps(dc, (int)WindowsAPI.GetDeviceCapsEnum.LOGPIXELSY);
                    WindowsAPI.ReleaseDC(this.Handle, dc);
                }
                return this.fPixelsPerInch;
            }
        }
        /// <summary>
        /// Holds the value GetDPIratio produced during Initialize; before Initialize it is 1.0.
        /// </summary>
        internal double DPIratio
        {
            get { return this.fDPIratio; }
        }
        /// <summary>
        /// Casts the stored int to OBDELIXHostVersion without a range check, so a number with no
        /// matching enum member comes back as that bare number.
        /// </summary>
        internal OBDELIXHostVersion AppVersion
        {
            get
            {
                return (OBDELIXHostVersion)fAppVersion;
            }
        }

        internal int ItemType
        {
            get
            {
                return fItemType;
            }
        }

        /// <summary>
        /// The add and remove accessors are marked Synchronized, which locks on this instance, so
        /// concurrent subscriptions do not lose handlers; the event is raised in DoThemeChanged.
        /// </summary>
        internal event EventHandler OnThemeChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.fOnThemeChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.fOnThemeChanged -= value;
            }
        }

        /// <summary>
        /// Setting always reapplies colors through InitThemeColor, even when the value is
        /// unchanged; ObdelixRefresh relies on this, since each of its assignments rewrites the
        /// palette.
        /// </summary>
        public ThemeColorIndex ThemeIndex
        {
            get { return this.fThemeIndex; }
            set 
            {
                this.fThemeIndex = value;
                this.InitThemeColor(this.fThemeIndex);
            }
        }

        /// <summary>
        /// Loads the embedded PNG once, from a resource name built from Utils.GetResourcePath()
        /// plus the image name, and caches it; every caller shares the same Bitmap, which Dispose
        /// frees.
        /// </summary>
        internal Bitmap ThemeResourceBitmap
        {
            get
            {
                if (fThemeResourceBitmap != null)
                    return fThemeResourceBitmap;
                Assembly curAssembly = Assembly.GetExecutingAssembly();
                Stream s = curAssembly.GetManifestResourceStream(Utils.GetResourcePath() + ".OBDELIXThemeBitmap.png");
                fThemeResourceBitmap = new Bitmap(s);
                return fThemeResourceBitmap;

            }
        }
        /// <summary>
        /// Builds its copy from ThemeResourceBitmap, so reading it also loads the base image;
        /// MakeTransparent on the copy turns pure white (255,255,255) transparent while the
        /// original bitmap stays opaque.
        /// </summary>
        internal Bitmap ThemeResourceBitmapT
        {
            get 
            {
                if (fThemeResourceBitmapT != null)
                    return fThemeResourceBitmapT;
                fThemeResourceBitmapT = new Bitmap(this.ThemeResourceBitmap);
                fThemeResourceBitmapT.MakeTransparent(Color.FromArgb(255, 255, 255));
                return fThemeResourceBitmapT;
            }
        }
        /// <summary>
        /// Maps a theme index to concrete colors by copying entries from OfficeColor into the
        /// window, button and item structures, then derives the menu colors from the result. Cases
        /// do not all assign the same fields: Shadow is set only by the Office cases, Caption only
        /// by the 2013 and 2016 cases and BorderShadow only by Aero, so those keep whatever earlier
        /// calls left. An index without a case changes nothing before the shared menu step.
        /// </summary>
        protected virtual void InitThemeColor(ThemeColorIndex index)
        {
            switch (index)
            {
                // Fallback for Office hosts without a helper: window, pane and menu take system
                // colors, while the focus gradient borrows XP classic and XP style entries and the
                // item colors use XP classic.
                case ThemeColorIndex.Unknown:
                    this.fWndColor.Border = System.Drawing.SystemColors.ControlDark;
                    this.fWndColor.Background = SystemColors.Control;

                    this.fBtnColor.Border = Color.Black;
                    this.fBtnColor.FocusedBegin = this.OfficeColor.clXPClassicBtnFocusedBegin;
                    this.fBtnColor.FocusedEnd = this.OfficeColor.clXPStyleBtnFocusedEnd;
                    this.fBtnColor.SelectedBegin = System.Drawing.SystemColors.ActiveCaptionText;
                    this.fBtnColor.SelectedEnd = System.Drawing.SystemColors.ActiveCaptionText;
                    this.fBtnColor.PaneBegin = System.Drawing.SystemColors.Control;
                    this.fBtnColor.PaneEnd = System.Drawing.SystemColors.Control;

                    this.fMenuColor.Background = System.Drawing.SystemColors.Window;
                    this.fMenuColor.ItemBackground = System.Drawing.SystemColors.Window;

                    this.fItemColor.Background = OfficeColor.clXPClassicItemBack;
                    this.fItemColor.Selected = OfficeColor.clXPClassicItemSelected;
                    this.fItemColor.Pressed = OfficeColor.clXPClassicItemPressed;
                    this.fItemColor.Border = OfficeColor.clXPClassicItemFrame;

                    break;
                // XP classic palette: window, button and item colors all come from the clXPClassic
                // entries, with a black button border.
                case ThemeColorIndex.Classic: // Windows XP
                    this.fWndColor.Border = this.OfficeColor.clXPClassicWndFrame;
                    this.fWndColor.Background = OfficeColor.clXPClassicWndBack;

                    this.fBtnColor.Border = Color.Black;
                    this.fBtnColor.FocusedBegin = this.OfficeColor.clXPClassicBtnFocusedBegin;
                    this.fBtnColor.FocusedEnd = this.OfficeColor.clXPClassicBtnFocusedEnd;
                    this.fBtnColor.SelectedBegin = OfficeColor.clXPClassicBtnSelectBegin;
                    this.fBtnColor.SelectedEnd = OfficeColor.clXPClassicBtnSelectEnd;
                    this.fBtnColor.PaneBegin = OfficeColor.clXPClassicPaneBegin;
                    this.fBtnColor.PaneEnd = OfficeColor.clXPClassicPaneEnd;

                    this.fItemColor.Background = OfficeColor.clXPClassicItemBack;
                    this.fItemColor.Selected = OfficeColor.clXPClassicItemSelected;
                    this.fItemColor.Pressed = OfficeColor.clXPClassicItemPressed;
                    this.fItemColor.Border = OfficeColor.clXPClassicItemFrame;

                    break;
                // The three Luna cases share the XP style focus gradient and differ in the frame,
                // selection, pane and item entries they use.
                case ThemeColorIndex.Luna_Blue:
                    this.fWndColor.Border = this.OfficeColor.clXPBlueWndFrame;
                    this.fWndColor.Background = this.OfficeColor.clXPBlueWndBack;

                    this.fBtnColor.Border = this.OfficeColor.clXPBlueBtnFrame;
                    this.fBtnColor.FocusedBegin = this.OfficeColor.clXPStyleBtnFocusedBegin;
                    this.fBtnColor.FocusedEnd = OfficeColor.clXPStyleBtnFocusedEnd;
                    this.fBtnColor.SelectedBegin = this.OfficeColor.clXPBlueBtnSelectBegin;
                    this.fBtnColor.SelectedEnd = this.OfficeColor.clXPBlueBtnSelectEnd;
                    this.fBtnColor.PaneBegin = this.OfficeColor.clXPBluePaneBegin;
                    this.fBtnColor.PaneEnd = this.OfficeColor.clXPBluePaneEnd;

                    this.fItemColor.Background = this.OfficeColor.clXPBlueItemBack;
                    this.fItemColor.Selected = this.OfficeColor.clXPBlueItemSelected;
                    this.fItemColor.Pressed = this.OfficeColor.clXPBlueItemPressed;
                    this.fItemColor.Border = this.OfficeColor.clXPBlueItemFrame;
                    break;
                case ThemeColorIndex.Luna_Olive:
                    this.fWndColor.Border = this.OfficeColor.clXPHomeSteadWndFrame;
                    this.fWndColor.Background = this.OfficeColor.clXPHomeSteadWndBack;

                    this.fBtnColor.Border = this.OfficeColor.clXPHomeSteadBtnFrame;
                    this.fBtnColor.FocusedBegin = this.OfficeColor.clXPStyleBtnFocusedBegin; 
                    this.fBtnColor.FocusedEnd = this.OfficeColor.clXPStyleBtnFocusedEnd; 
                    this.fBtnColor.SelectedBegin = this.OfficeColor.clXPHomeSteadBtnSelectBegin;
                    this.fBtnColor.SelectedEnd = this.OfficeColor.clXPHomeSteadBtnSelectEnd;
                    this.fBtnColor.PaneBegin = this.OfficeColor.clXPHomeSteadPaneBegin;
                    this.fBtnColor.PaneEnd = this.OfficeColor.clXPHomeSteadPaneEnd;

                    this.fItemColor.Background = this.OfficeColor.clXPHomeSteadItemBack;
                    this.fItemColor.Selected = this.OfficeColor.clXPHomeSteadItemSelected;
                    this.fItemColor.Pressed = this.OfficeColor.clXPHomeSteadItemPressed;
                    this.fItemColor.Border = this.OfficeColor.clXPHomeSteadItemFrame;
                    break;
                case ThemeColorIndex.Luna_Silver:
                    this.fWndColor.Border = this.OfficeColor.clXPMetallicWndFrame;
                    this.fWndColor.Background = this.OfficeColor.clXPMetallicWndBack;

                    this.fBtnColor.Border = this.OfficeColor.clXPMetallicBtnFrame;
                    this.fBtnColor.FocusedBegin = this.OfficeColor.clXPStyleBtnFocusedBegin; 
                    this.fBtnColor.FocusedEnd = this.OfficeColor.clXPStyleBtnFocusedEnd; 
                    this.fBtnColor.SelectedBegin = this.OfficeColor.clXPMetallicBtnSelectBegin;
                    this.fBtnColor.SelectedEnd = this.OfficeColor.clXPMetallicBtnSelectEnd;
                    this.fBtnColor.PaneBegin = this.OfficeColor.clXPMetallicPaneBegin;
                    this.fBtnColor.PaneEnd = this.OfficeColor.clXPMetallicPaneEnd;

                    this.fItemColor.Background = this.OfficeColor.clXPMetallicItemBack;
                    this.fItemColor.Selected = this.OfficeColor.clXPMetallicItemSelected;
                    this.fItemColor.Pressed = this.OfficeColor.clXPMetallicItemPressed;
                    this.fItemColor.Border = this.OfficeColor.clXPMetallicItemFrame;
                    break;
                // Office 2007 and 2010 blue share the 2007 focus and selection gradients and
                // button border; the inner branch picks the version-specific window, pane and item
                // colors, and Shadow takes the end color of the window background gradient.
                case ThemeColorIndex.Office2007_Blue:
                case ThemeColorIndex.Office2010_Blue:
                    //2007 Office System Style
                    this.fBtnColor.FocusedBegin = this.OfficeColor.cl2007StyleBtnFocusedBegin;
                    this.fBtnColor.FocusedEnd = this.OfficeColor.cl2007StyleBtnFocusedEnd; 
                    this.fBtnColor.SelectedBegin = this.OfficeColor.cl2007StyleBtnSelectedBegin;
                    this.fBtnColor.SelectedEnd = this.OfficeColor.cl2007StyleBtnSelectedEnd; 
                    //Blue Theme
                    if (index == ThemeColorIndex.Office2007_Blue)
                    {
                        this.fWndColor.Border = this.OfficeColor.cl2007BlueWndFrame;
                        this.fWndColor.Background = this.OfficeColor.cl2007BlueWndBackBegin;
                        this.fWndColor.Shadow = this.OfficeColor.cl2007BlueWndBackEnd;
                        this.fBtnColor.PaneBegin = this.OfficeColor.cl2007BluePaneBegin;
                        this.fBtnColor.PaneEnd = this.OfficeColor.cl2007BluePaneEnd;
                        this.fBtnColor.Border = OfficeColor.cl2007StyleBtnFrameSelected;
                        this.fItemColor.Background = OfficeColor.cl2007BlueItemBack;
                        this.fItemColor.Selected = OfficeColor.cl2007BlueItemSelected;
                        this.fItemColor.Pressed = OfficeColor.cl2007BlueItemPressed;
                    }
                    else
                    {
                        this.fWndColor.Border = this.OfficeColor.cl2010BlueWndFrame;
                        this.fWndColor.Background = this.OfficeColor.cl2010BlueWndBackBegin;
                        this.fWndColor.Shadow = this.OfficeColor.cl2010BlueWndBackEnd;
                        this.fBtnColor.PaneBegin = this.OfficeColor.cl2010BluePaneBegin;
                        this.fBtnColor.PaneEnd = this.OfficeColor.cl2010BluePaneEnd;
                        this.fBtnColor.Border = OfficeColor.cl2007StyleBtnFrameSelected;
                        this.fItemColor.Background = OfficeColor.cl2010BlueItemBack;
                        this.fItemColor.Selected = OfficeColor.cl2010BlueItemSelected;
                        this.fItemColor.Pressed = OfficeColor.cl2010BlueItemPressed;
                    }
                    // The item border follows whichever window border the branch just chose.
                    this.fItemColor.Border = fWndColor.Border;
                    break;
                // Silver follows the same pattern as blue, drawing on the silver entries for each
                // version.
                case ThemeColorIndex.Office2007_Silver:
                case ThemeColorIndex.Office2010_Silver:
                    //2007 Office System Style
                    this.fBtnColor.FocusedBegin = this.OfficeColor.cl2007StyleBtnFocusedBegin;
                    this.fBtnColor.FocusedEnd = this.OfficeColor.cl2007StyleBtnFocusedEnd; 
                    this.fBtnColor.SelectedBegin = this.OfficeColor.cl2007StyleBtnSelectedBegin;
                    this.fBtnColor.SelectedEnd = this.OfficeColor.cl2007StyleBtnSelectedEnd; 
                    //Silver Theme
                    if (index == ThemeColorIndex.Office2007_Silver)
                    {
                        this.fWndColor.Border = this.OfficeColor.cl2007SilverWndFrame;
                        this.fWndColor.Background = this.OfficeColor.cl2007SilverWndBackBegin;
                        this.fWndColor.Shadow = this.OfficeColor.cl2007SilverWndBackEnd;
                        this.fBtnColor.PaneBegin = this.OfficeColor.cl2007SilverPaneBegin;
                        this.fBtnColor.PaneEnd = this.OfficeColor.cl2007SilverPaneEnd;
                        this.fBtnColor.Border = OfficeColor.cl2007StyleBtnFrameSelected;
                        this.fItemColor.Background = OfficeColor.cl2007SilverItemBack;
                        this.fItemColor.Selected = OfficeColor.cl2007SilverItemSelected;
                        this.fItemColor.Pressed = OfficeColor.cl2007SilverItemPressed;
                    }
                    else
                    {
                        this.fWndColor.Border = this.OfficeColor.cl2010SilverWndFrame;
                        this.fWndColor.Background = this.OfficeColor.cl2010SilverWndBackBegin;
                        this.fWndColor.Shadow = this.OfficeColor.cl2010SilverWndBackEnd;
                        this.fBtnColor.PaneBegin = this.OfficeColor.cl2010SilverPaneBegin;
                        this.fBtnColor.PaneEnd = this.OfficeColor.cl2010SilverPaneEnd;
                        this.fBtnColor.Border = OfficeColor.cl2007StyleBtnFrameSelected;
                        this.fItemColor.Background = OfficeColor.cl2010SilverItemBack;
                        this.fItemColor.Selected = OfficeColor.cl2010SilverItemSelected;
                        this.fItemColor.Pressed = OfficeColor.cl2010SilverItemPressed;
                    }
                    this.fItemColor.Border = fWndColor.Border;
                    break;
                // Black differs from blue and silver: the 2010 variant uses its own button and
                // item borders, while 2007 ties the item border to the window border inside its
                // branch.
                case ThemeColorIndex.Office2007_Black:
                case ThemeColorIndex.Office2010_Black:
                    //2007 Office System Style
                    this.fBtnColor.FocusedBegin = this.OfficeColor.cl2007StyleBtnFocusedBegin;
                    this.fBtnColor.FocusedEnd = this.OfficeColor.cl2007StyleBtnFocusedEnd; 
                    this.fBtnColor.SelectedBegin = this.OfficeColor.cl2007StyleBtnSelectedBegin;
                    this.fBtnColor.SelectedEnd = this.OfficeColor.cl2007StyleBtnSelectedEnd;
                    //Black Theme
                    if (index == ThemeColorIndex.Office2007_Black)
                    {
                        this.fWndColor.Border = this.OfficeColor.cl2007BlackWndFrame;
                        this.fWndColor.Background = this.OfficeColor.cl2007BlackWndBackBegin;
                        this.fWndColor.Shadow = this.OfficeColor.cl2007BlackWndBackEnd;

                        this.fBtnColor.PaneBegin = this.OfficeColor.cl2007BlackPaneBegin;
                        this.fBtnColor.PaneEnd = this.OfficeColor.cl2007BlackPaneEnd;
                        this.fBtnColor.Border = OfficeColor.cl2007StyleBtnFrameSelected;
                        this.fItemColor.Background = OfficeColor.cl2007BlackItemBack;
                        this.fItemColor.Selected = OfficeColor.cl2007BlackItemSelected;
                        this.fItemColor.Pressed = OfficeColor.cl2007BlackItemPressed;
                        this.fItemColor.Border = fWndColor.Border;
                    }
                    else
                    {
                        // These overwrite the 2007 focus gradient set just above, so for 2010
                        // black the focus highlight matches the pane gradient.
                        this.fBtnColor.FocusedBegin = this.OfficeColor.cl2010BlackPaneBegin;
                        this.fBtnColor.FocusedEnd = this.OfficeColor.cl2010BlackPaneEnd;
                        this.fWndColor.Border = this.OfficeColor.cl2010BlackWndFrame;
                        this.fWndColor.Background = this.OfficeColor.cl2010BlackWndBackBegin;
                        this.fWndColor.Shadow = this.OfficeColor.cl2010BlackWndBackEnd;

                        this.fBtnColor.PaneBegin = this.OfficeColor.cl2010BlackPaneBegin;
                        this.fBtnColor.PaneEnd = this.OfficeColor.cl2010BlackPaneEnd;
                        this.fBtnColor.Border = OfficeColor.cl2010BlackBtnBorder;
                        this.fItemColor.Background = OfficeColor.cl2010BlackItemBack;
                        this.fItemColor.Selected = OfficeColor.cl2010BlackItemSelected;
                        this.fItemColor.Pressed = OfficeColor.cl2010BlackItemPressed;
                        this.fItemColor.Border = OfficeColor.cl2010BlackItemBorder;
                    }
                    break;
                // The 2013 and 2016 cases share the 2010 silver shadow, pane and item colors;
                // white uses a fixed (180,180,180) border, a white caption and its own window
                // background.
                case ThemeColorIndex.Office2013_White:
                case ThemeColorIndex.Office2016_White:
                    //2007 Office System Style
                    this.fBtnColor.FocusedBegin = this.OfficeColor.cl2007StyleBtnFocusedBegin;
                    this.fBtnColor.FocusedEnd = this.OfficeColor.cl2007StyleBtnFocusedEnd;
                    this.fBtnColor.SelectedBegin = this.OfficeColor.cl2007StyleBtnSelectedBegin;
                    this.fBtnColor.SelectedEnd = this.OfficeColor.cl2007StyleBtnSelectedEnd;
                    this.fWndColor.Border = Color.FromArgb(180, 180, 180);
                    this.fWndColor.Background = OfficeColor.cl2013WhiteWndBack;
                    this.fWndColor.Caption = System.Drawing.Color.White;
                    this.fWndColor.Shadow = this.OfficeColor.cl2010SilverWndBackEnd;
                    this.fBtnColor.PaneBegin = this.OfficeColor.cl2010SilverPaneBegin;
                    this.fBtnColor.PaneEnd = this.OfficeColor.cl2010SilverPaneEnd;
                    this.fBtnColor.Border = OfficeColor.cl2007StyleBtnFrameSelected;
                    this.fItemColor.Background = OfficeColor.cl2010SilverItemBack;
                    this.fItemColor.Selected = OfficeColor.cl2010SilverItemSelected;
                    this.fItemColor.Pressed = OfficeColor.cl2010SilverItemPressed;
                    this.fItemColor.Border = fWndColor.Border;
                    break;
                // 2013 LightGray and 2016 MediumGray differ from white only in window background
                // and a (250,250,250) caption.
                case ThemeColorIndex.Office2013_LightGray:
                case ThemeColorIndex.Office2016_MediumGray:
                    //2007 Office System Style
                    this.fBtnColor.FocusedBegin = this.OfficeColor.cl2007StyleBtnFocusedBegin;
                    this.fBtnColor.FocusedEnd = this.OfficeColor.cl2007StyleBtnFocusedEnd;
                    this.fBtnColor.SelectedBegin = this.OfficeColor.cl2007StyleBtnSelectedBegin;
                    this.fBtnColor.SelectedEnd = this.OfficeColor.cl2007StyleBtnSelectedEnd;
                    this.fWndColor.Border = Color.FromArgb(180, 180, 180);
                    this.fWndColor.Background = OfficeColor.cl2013LightWndBack;
                    this.fWndColor.Caption = System.Drawing.Color.FromArgb(250, 250, 250);
                    this.fWndColor.Shadow = this.OfficeColor.cl2010SilverWndBackEnd;
                    this.fBtnColor.PaneBegin = this.OfficeColor.cl2010SilverPaneBegin;
                    this.fBtnColor.PaneEnd = this.OfficeColor.cl2010SilverPaneEnd;
                    this.fBtnColor.Border = OfficeColor.cl2007StyleBtnFrameSelected;
                    this.fItemColor.Background = OfficeColor.cl2010SilverItemBack;
                    this.fItemColor.Selected = OfficeColor.cl2010SilverItemSelected;
                    this.fItemColor.Pressed = OfficeColor.cl2010SilverItemPressed;
                    this.fItemColor.Border = fWndColor.Border;
                    break;
                // 2013 DarkGray keeps the light layout with its own window background and a
                // (243,243,243) caption.
                case ThemeColorIndex.Office2013_DarkGray:
                    //2007 Office System Style
                    this.fBtnColor.FocusedBegin = this.OfficeColor.cl2007StyleBtnFocusedBegin;
                    this.fBtnColor.FocusedEnd = this.OfficeColor.cl2007StyleBtnFocusedEnd;
                    this.fBtnColor.SelectedBegin = this.OfficeColor.cl2007StyleBtnSelectedBegin;
                    this.fBtnColor.SelectedEnd = this.OfficeColor.cl2007StyleBtnSelectedEnd;
                    this.fWndColor.Border = Color.FromArgb(180, 180, 180);
                    this.fWndColor.Background = OfficeColor.cl2013DarkWndBack;
                    this.fWndColor.Caption = System.Drawing.Color.FromArgb(243, 243, 243);
                    this.fWndColor.Shadow = this.OfficeColor.cl2010SilverWndBackEnd;
                    this.fBtnColor.PaneBegin = this.OfficeColor.cl2010SilverPaneBegin;
                    this.fBtnColor.PaneEnd = this.OfficeColor.cl2010SilverPaneEnd;
                    this.fBtnColor.Border = OfficeColor.cl2007StyleBtnFrameSelected;
                    this.fItemColor.Background = OfficeColor.cl2010SilverItemBack;
                    this.fItemColor.Selected = OfficeColor.cl2010SilverItemSelected;
                    this.fItemColor.Pressed = OfficeColor.cl2010SilverItemPressed;
                    this.fItemColor.Border = fWndColor.Border;
                    break;
                // The dark 2016 themes use single-color focus and selection (begin equals end) and
                // a darker (80,80,80) border instead of the 180 gray.
                case ThemeColorIndex.Office2016_DarkGray:
                    this.fBtnColor.FocusedBegin = this.OfficeColor.cl2016StyleBtnFocused;
                    this.fBtnColor.FocusedEnd = this.OfficeColor.cl2016StyleBtnFocused;
                    this.fBtnColor.SelectedBegin = this.OfficeColor.cl2016StyleBtnSelected;
                    this.fBtnColor.SelectedEnd = this.OfficeColor.cl2016StyleBtnSelected;
                    this.fWndColor.Border = Color.FromArgb(80, 80, 80);
                    this.fWndColor.Background = OfficeColor.cl2016DarkWndBack;
                    this.fWndColor.Caption = System.Drawing.Color.FromArgb(178, 178, 178);
                    this.fWndColor.Shadow = this.OfficeColor.cl2010SilverWndBackEnd;
                    this.fBtnColor.PaneBegin = this.OfficeColor.cl2010SilverPaneBegin;
                    this.fBtnColor.PaneEnd = this.OfficeColor.cl2010SilverPaneEnd;
                    this.fBtnColor.Border = OfficeColor.cl2007StyleBtnFrameSelected;
                    this.fItemColor.Background = OfficeColor.cl2010SilverItemBack;
                    this.fItemColor.Selected = OfficeColor.cl2010SilverItemSelected;
                    this.fItemColor.Pressed = OfficeColor.cl2010SilverItemPressed;
                    this.fItemColor.Border = fWndColor.Border;
                    break;
                case ThemeColorIndex.Office2016_Black:
                    this.fBtnColor.FocusedBegin = this.OfficeColor.cl2016StyleBtnFocused;
                    this.fBtnColor.FocusedEnd = this.OfficeColor.cl2016StyleBtnFocused;
                    this.fBtnColor.SelectedBegin = this.OfficeColor.cl2016StyleBtnSelected;
                    this.fBtnColor.SelectedEnd = this.OfficeColor.cl2016StyleBtnSelected;
                    this.fWndColor.Border = Color.FromArgb(80, 80, 80);
                    this.fWndColor.Background = OfficeColor.cl2016BlackWndBack;
                    this.fWndColor.Caption = System.Drawing.Color.FromArgb(178, 178, 178);
                    this.fWndColor.Shadow = this.OfficeColor.cl2010SilverWndBackEnd;
                    this.fBtnColor.PaneBegin = this.OfficeColor.cl2010SilverPaneBegin;
                    this.fBtnColor.PaneEnd = this.OfficeColor.cl2010SilverPaneEnd;
                    this.fBtnColor.Border = OfficeColor.cl2007StyleBtnFrameSelected;
                    this.fItemColor.Background = OfficeColor.cl2010SilverItemBack;
                    this.fItemColor.Selected = OfficeColor.cl2010SilverItemSelected;
                    this.fItemColor.Pressed = OfficeColor.cl2010SilverItemPressed;
                    this.fItemColor.Border = fWndColor.Border;
                    break;
                // Colorful keeps the 2007 focus and selection gradients with the light gray border
                // and a (241,241,241) caption.
                case ThemeColorIndex.Office2016_Colorful:
                    //2007 Office System Style
                    this.fBtnColor.FocusedBegin = this.OfficeColor.cl2007StyleBtnFocusedBegin;
                    this.fBtnColor.FocusedEnd = this.OfficeColor.cl2007StyleBtnFocusedEnd;
                    this.fBtnColor.SelectedBegin = this.OfficeColor.cl2007StyleBtnSelectedBegin;
                    this.fBtnColor.SelectedEnd = this.OfficeColor.cl2007StyleBtnSelectedEnd;
                    this.fWndColor.Border = Color.FromArgb(180, 180, 180);
                    this.fWndColor.Background = OfficeColor.cl2016ColorfulkWndBack;
                    this.fWndColor.Caption = System.Drawing.Color.FromArgb(241, 241, 241);
                    this.fWndColor.Shadow = this.OfficeColor.cl2010SilverWndBackEnd;
                    this.fBtnColor.PaneBegin = this.OfficeColor.cl2010SilverPaneBegin;
                    this.fBtnColor.PaneEnd = this.OfficeColor.cl2010SilverPaneEnd;
                    this.fBtnColor.Border = OfficeColor.cl2007StyleBtnFrameSelected;
                    this.fItemColor.Background = OfficeColor.cl2010SilverItemBack;
                    this.fItemColor.Selected = OfficeColor.cl2010SilverItemSelected;
                    this.fItemColor.Pressed = OfficeColor.cl2010SilverItemPressed;
                    this.fItemColor.Border = fWndColor.Border;
                    break;
                // Aero sets only the window colors, button border and border shadow, and item
                // border and background; focus, selection, pane and item selected and pressed
                // colors stay as the previous theme left them, and the menu step below uses those.
                case ThemeColorIndex.Aero: // Vista Aero
                    this.fWndColor.Border = OfficeColor.clVistaAeroWndFrame;
                    this.fWndColor.Background = OfficeColor.clVistaAeroWndBack;

                    this.fBtnColor.Border = OfficeColor.clVistaAeroBtnFrame;
                    this.fBtnColor.BorderShadow = OfficeColor.clVistaAeroBtnFrameShadow;

                    this.fItemColor.Border = OfficeColor.clVistaAeroItemFrame;
                    this.fItemColor.Background = OfficeColor.clVistaAeroItemBack;
                    break;
            }
            // Runs after the switch for every index, so the menu colors always track the button
            // colors just set, including any a case left untouched; the icon area matches the
            // start of the pane gradient.
            this.fMenuColor.Background = System.Drawing.SystemColors.Window;
            this.fMenuColor.ItemBackground = System.Drawing.SystemColors.Window;
            this.fMenuColor.ItemBorder = Utils.DarkerColor(this.fBtnColor.Border, 10);
            this.fMenuColor.ItemSelected = Utils.LighterColor(this.fBtnColor.FocusedEnd, 20);
            this.fMenuColor.ItemIconArea = this.fBtnColor.PaneBegin;
        }
        /// <summary>
        /// Returns measured DPI divided by 96, clamped to at least 1.0: 120 DPI gives 1.25 and 144
        /// gives 1.5, while 72 would give 0.75 but returns 1.0, so the ratio never shrinks sizes;
        /// exactly 96 returns early with 1.0.
        /// </summary>
        internal virtual double GetDPIratio()
        {
            double Result = 1.0;
            if (this.PixelsPerInch == PixelsPerInchNormal)
                return Result;
            Result = (double)this.PixelsPerInch / (double)ObdelixTheme.PixelsPerInchNormal;
            if (Result < 1.0)
                Result = 1.0;
            return Result;
        }
        /// <summary>
        /// Chooses the theme index for the current host and system and updates the control font.
        /// Office hosts take the helper's index; other hosts start from Classic and move to a Luna
        /// or Aero index only when a visual style is active and its file name and color scheme
        /// match.
        /// </summary>
        internal void ObdelixRefresh()
        {
            try
            {
                // Written to the field, not the property, so no colors are computed here; the
                // property assignments below do that.
                fThemeIndex = ThemeColorIndex.Classic;
                try
                {
                    WindowsAPI.LogFontStyles FontStyle = WindowsAPI.LogFontStyles.FW_BOLD;
                    WindowsAPI.LOGFONT fntMenu = WindowsAPI.GetSystemFont(WindowsAPI.NCFont.ncMenuFont, FontStyle);
                    // A menu font height below 11 in absolute value is replaced by 11: for example
                    // -9 or 8 becomes 11, while -12 is kept.
                    if (Math.Abs(fntMenu.lfHeight) < 11)
                        fntMenu.lfHeight = 11;
                    this.Font = Font.FromLogFont(fntMenu);
                }
                catch (Exception e)
                {
                    // A failure to build the font is logged and ignored, so theme selection still
                    // runs.
                    Log.AddException(e.Message, "ObdelixTheme.ObdelixRefresh - Change to System menu font. ");
                }
                // Office
                if (fOfficeThemeAvailable)
                {
                    // Without a helper the index falls to Unknown, which uses system and XP
                    // classic colors.
                    if (MSO_Message != null)
                        ThemeIndex = MSO_Message.ThemeIndex;
                    else
                        ThemeIndex = ThemeColorIndex.Unknown;
                }
                else
                {
                    // Classic is applied first so that an unrecognized theme file or color scheme
                    // leaves the classic palette in place; a later match runs a second color pass.
                    ThemeIndex = ThemeColorIndex.Classic;
                    if (fThemesAvailable)
                    {
                        System.Text.StringBuilder buf = new System.Text.StringBuilder(255);
                        System.Text.StringBuilder col = new System.Text.StringBuilder(255);
                        System.Text.StringBuilder buf2 = new System.Text.StringBuilder(255);
                        // Each buffer has capacity 255 and that size is passed with it; they
                        // receive the theme file path, the color scheme name and the size name,
                        // and the size name is not used further.
                        WindowsAPI.GetCurrentThemeName(buf, 255, col, 255, buf2, 255);
                        fThemeFileName = buf.ToString();
                        fColorBuf = col.ToString();
                        string FileName = "";
                        int x = this.fThemeFileName.Length;
                        if (buf.Length > 0)
                        {
                            fThemeFileName = buf.ToString();
                            // Only the file name part of the theme path is compared, so the
                            // directory does not matter; when the path is empty the name stays
                            // empty and matches nothing.
                            FileName = Path.GetFileName(fThemeFileName);
                        }
                        // IsThemeActive is checked in addition to IsAppThemed, so a known theme
                        // file is used only while visual styles are active.
                        fThemeActive = WindowsAPI.IsThemeActive();
                        FileName = FileName.ToUpper();
                        if (fThemeActive)
                        {
                            // Upper-casing makes the matches case-insensitive: a file starting
                            // with Luna and the scheme NormalColor select Luna_Blue, HomeStead
                            // selects Luna_Olive, Metallic selects Luna_Silver, and any other Luna
                            // scheme keeps Classic; a name starting with Aero selects Aero.
                            if (FileName.StartsWith("LUNA"))
                            {
                                if (fColorBuf.ToUpper() == "NORMALCOLOR")
                                    ThemeIndex = ThemeColorIndex.Luna_Blue;
                                else if (fColorBuf.ToUpper() == "HOMESTEAD")
                                    ThemeIndex = ThemeColorIndex.Luna_Olive;
                                else if (fColorBuf.ToUpper() == "METALLIC")
                                    ThemeIndex = ThemeColorIndex.Luna_Silver;
                            }
                            else if (FileName.StartsWith("AERO"))
                                ThemeIndex = ThemeColorIndex.Aero;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from theme selection are logged under this method's name and then passed
                // on to the caller.
                Log.AddException(e.Message, "ObdelixRefresh");
                throw e;
            }
        }
        /// <summary>
        /// Must run before the palette is relied on: it records the host version, item type and
        /// host handle, decides whether Office theming applies, creates the helper once, computes
        /// the DPI ratio and finally refreshes. The helper is created before the refresh because
        /// ObdelixRefresh reads its index.
        /// </summary>
        internal virtual void Initialize(int AAppVersion, int ItemType, IntPtr AHostHandle)
        {
            this.fAppVersion = AAppVersion;
            // Office theming covers host versions 12 to 105 inclusive: 12 or 16 qualify, 11 and
            // 106 do not.
            this.fOfficeThemeAvailable = AAppVersion >= 12 && AAppVersion < 106;
            this.fHostHandle = AHostHandle;
            this.fItemType = ItemType;
            // The helper is created only when none exists and Office theming applies, so repeated
            // Initialize calls reuse the first helper.
            if (MSO_Message == null & fOfficeThemeAvailable)
                MSO_Message = new ObdelixMSOTheme(this, (OBDELIXHostVersion)AAppVersion);
            this.fDPIratio = this.GetDPIratio();
            this.ObdelixRefresh();
        }
        /// <summary>
        /// Reads the Office theme setting for a host version from the current user's registry and
        /// maps the stored number to a ThemeColorIndex. Versions 12 and 14 read the value "Theme",
        /// 15 and 16 read "UI Theme", each under its own version's Common key; any other version
        /// reads nothing and returns Office2007_Blue.
        /// </summary>
        internal static ThemeColorIndex GetThemeIndex(int hostVersion)
        {
            RegistryKey Key = null;
            int Index = 0;
            ThemeColorIndex tci;
            try
            {
                switch (hostVersion)
                {
                    case 12: // Office2007
                        // CreateSubKey opens the key and creates it if missing; 0 is passed to
                        // Utils.RegGetValue as the value's default.
                        Key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Office\12.0\Common");
                        if (Key != null)
                            Index = Utils.RegGetValue(Key, "Theme", 0);
                        break;
                    case 14: // Office2010
                        Key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Office\14.0\Common");
                        if (Key != null)
                            Index = Utils.RegGetValue(Key, "Theme", 0);
                        break;
                    case 15: // Office2013
                        Key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Office\15.0\Common");
                        if (Key != null)
                            Index = Utils.RegGetValue(Key, "UI Theme", 0);
                        break;
                    case 16: // Office2016
                        Key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Office\16.0\Common");
                        if (Key != null)
                            Index = Utils.RegGetValue(Key, "UI Theme", 0);
                        break;
                }
            }
            finally
            {
                // The key is closed even when reading fails; such an exception still reaches the
                // caller, since there is no catch.
                if (Key != null)
                    Key.Close();
            }
            // Any host version without a case below keeps this Office2007_Blue default.
            tci = ThemeColorIndex.Office2007_Blue;
            switch (hostVersion)
            {
                case 12: // Office2007
                    tci = ThemeColorIndex.Office2007_Blue;
                    // For 2007, 2 selects Silver and 3 Black; 0, 1 or any other number stays Blue.
                    switch (Index)
                    {
                        case 2:
                            tci = ThemeColorIndex.Office2007_Silver;
                            break;
                        case 3:
                            tci = ThemeColorIndex.Office2007_Black;
                            break;
                    }
                    break;
                case 14: // Office2010
                    tci = ThemeColorIndex.Office2010_Silver;
                    // For 2010 the starting value is Silver, so 0, 2 or an unknown number gives
                    // Silver; 1 gives Blue and 3 Black.
                    switch (Index)
                    {
                        case 1:
                            tci = ThemeColorIndex.Office2010_Blue;
                            break;
                        case 2:
                            tci = ThemeColorIndex.Office2010_Silver;
                            break;
                        case 3:
                            tci = ThemeColorIndex.Office2010_Black;
                            break;
                    }
                    break;
                case 15: // Office2013
                    tci = ThemeColorIndex.Office2013_White;
                    // For 2013, 1 is LightGray and 2 DarkGray; 0 or any other number gives White.
                    switch (Index)
                    {
                        case 0:
                            tci = ThemeColorIndex.Office2013_White;
                            break;
                        case 1:
                            tci = ThemeColorIndex.Office2013_LightGray;
                            break;
                        case 2:
                            tci = ThemeColorIndex.Office2013_DarkGray;
                            break;
                    }
                    break;
                case 16: // Office2016
                    tci = ThemeColorIndex.Office2016_White;
                    // For 2016, 0 is Colorful rather than White; 2, 3 and 4 are MediumGray,
                    // DarkGray and Black, and 1, 5 or any other number gives White.
                    switch (Index)
                    {
                        case 0:
                            tci = ThemeColorIndex.Office2016_Colorful;
                            break;
                        case 2:
                            tci = ThemeColorIndex.Office2016_MediumGray;
                            break;
                        case 3:
                            tci = ThemeColorIndex.Office2016_DarkGray;
                            break;
                        case 4:
                            tci = ThemeColorIndex.Office2016_Black;
                            break;
                        case 5:
                            tci = ThemeColorIndex.Office2016_White;
                            break;
                    }
                    break;
            }
            return tci;
        }
        /// <summary>
        /// The palette is rebuilt before the event fires, so subscribers already see the new
        /// colors; if the refresh throws, the event is not raised.
        /// </summary>
        internal virtual void DoThemeChanged()
        {
            this.ObdelixRefresh();
            if (this.fOnThemeChanged != null)
                this.fOnThemeChanged(this, new EventArgs());
        }
        /// <summary>
        /// The base handler runs first, then WM_THEMECHANGED triggers DoThemeChanged; every other
        /// message gets only the default handling.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);
            switch (m.Msg)
            {
                case (int)WindowsAPI.
                        WM_THEMECHANGED:
                    this.DoThemeChanged();
                    break;
            }
            
        }
        /// <summary>
        /// Draws a border over the whole window, non-client area included, through a window device
        /// context. drwThemed uses a pen of width BorderSize in the current window border color and
        /// draws either a full rectangle or the edges selected by the sides bits; drwSimple passes
        /// flags and sides to DrawEdge. Exceptions are logged and rethrown.
        /// </summary>
        internal void DrawFrameAPI(IntPtr WinHandle, int BorderSize, DrawMode Mode, uint flags, uint sides)
        {
            try
            {
                IntPtr dc = WindowsAPI.GetWindowDC(WinHandle);
                IntPtr pen;
                IntPtr orig;
                IntPtr hPenOld = IntPtr.Zero;
                IntPtr hPenBlank = IntPtr.Zero;

                WindowsAPI.RECT wRect;
                WindowsAPI.GetWindowRect(WinHandle, out wRect);
                // GetWindowRect gives screen coordinates, while the window DC starts at the
                // window's top-left; shifting puts the origin at 0,0, so (200,100)-(500,400)
                // becomes (0,0)-(300,300).
                WindowsAPI.OffsetRect(ref wRect, -wRect.Left, -wRect.Top);

                // Stock object 5 is selected first; the object it replaces is kept in orig and
                // restored after drawing.
                pen = WindowsAPI.GetStockObject(5);
                orig = WindowsAPI.SelectObject(dc, pen);
                switch (Mode)
                {
                    case DrawMode.drwThemed:
                        uint BrushColor;
                        // The red, green and blue components of the border color are packed into
                        // the integer form CreatePen takes; alpha is dropped.
                        BrushColor = WindowsAPI.ColorToRGB(this.fWndColor.Border.R, this.fWndColor.Border.G, this.fWndColor.Border.B);
                        hPenBlank = WindowsAPI.CreatePen(WindowsAPI.STOCK_TYPE.PS_SOLID, BorderSize, BrushColor);
                        hPenOld = WindowsAPI.SelectObject(dc, hPenBlank);
                        // When all four side bits are present a single rectangle call draws the
                        // whole outline; any smaller set draws each selected edge as its own line.
                        if ((sides & (int)(WindowsAPI.FrameSide.TopLeft | WindowsAPI.FrameSide.TopRight | WindowsAPI.FrameSide.BottomLeft | WindowsAPI.FrameSide.BottomRight)) == (int)(WindowsAPI.FrameSide.TopLeft | WindowsAPI.FrameSide.TopRight | WindowsAPI.FrameSide.BottomLeft | WindowsAPI.FrameSide.BottomRight))
                            WindowsAPI.RectangleCE(dc, wRect.Left, wRect.Top, wRect.Right, wRect.Bottom);
                        else
                        {
                            WindowsAPI.POINT pt;
                            // Each bit draws one edge: TopLeft the left edge, TopRight the top
                            // edge, BottomLeft the right edge and BottomRight the bottom edge.
                            if ((sides & (int)WindowsAPI.FrameSide.TopLeft) != 0)
                            {
                                WindowsAPI.MoveToEx(dc, wRect.Left, wRect.Top, out pt);
                                WindowsAPI.LineTo(dc, wRect.Left, wRect.Bottom);
                            }
                            if ((sides & (int)WindowsAPI.FrameSide.TopRight) != 0)
                            {
                                WindowsAPI.MoveToEx(dc, wRect.Left, wRect.Top, out pt);
                                WindowsAPI.LineTo(dc, wRect.Right, wRect.Top);
                            }
                            if ((sides & (int)WindowsAPI.FrameSide.BottomLeft) != 0)
                            {
                                // Right and Bottom lie one pixel past the window's last column and
                                // row, so those edges are drawn at Right - 1 and Bottom - 1; for a
                                // 300-pixel-wide window the right edge is column 299.
                                WindowsAPI.MoveToEx(dc, wRect.Right - 1, wRect.Top, out pt);
                                WindowsAPI.LineTo(dc, wRect.Right - 1, wRect.Bottom);
                            }
                            if ((sides & (int)WindowsAPI.FrameSide.BottomRight) != 0)
                            {
                                WindowsAPI.MoveToEx(dc, wRect.Left, wRect.Bottom - 1, out pt);
                                WindowsAPI.LineTo(dc, wRect.Right, wRect.Bottom - 1);
                            }
                        }
                        break;
                    case DrawMode.drwSimple:
                        hPenBlank = WindowsAPI.CreatePen(WindowsAPI.STOCK_TYPE.PS_SOLID, BorderSize, (uint)SystemColors.Control.ToArgb());
                        hPenOld = WindowsAPI.SelectObject(dc, hPenBlank);
                        // Here flags and sides go straight to DrawEdge as its edge type and border
                        // flags, with the rectangle shifted to the window origin.
                        WindowsAPI.DrawEdge(dc, ref wRect, flags, sides);
                        break;
                }
                // Restores the original object, then the pen that was current before hPenBlank, so
                // hPenBlank is no longer selected when DeleteObject frees it; the window DC is
                // released last.
                WindowsAPI.SelectObject(dc, orig);
                WindowsAPI.SelectObject(dc, hPenOld);
                WindowsAPI.DeleteObject(hPenBlank);
                WindowsAPI.ReleaseDC(WinHandle, dc);
            }
            catch (Exception e)
            {
                Log.AddException(e.Message, "ObdelixTheme.DrawFrameAPI");
                throw e;
            }
        }
        #endregion
    }
}
