/*
 * Supplies version- and theme-specific task pane containers, each overriding drawing, layout and
 * initialization hooks of a shared pane base. ObdelixContainerPanePP2016 extends the PP2013 pane.
 * ObdelixContainerPaneWD adapts the base pane to older host versions and filters window messages,
 * WD2013 replaces most of its chrome with flat fills and fixed offsets, and WD2016 recolors WD2013
 * per theme. Every Initialize and InitThemeColor override calls its base first and then overwrites
 * fields such as fNewDesign, fBtnColor and fWndColor. Because of this, the most derived class
 * decides the final values. Drawing methods then read those fields and the current ThemeIndex and
 * FormLayout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace ObroVik.Extensions
{
    internal class ObdelixContainerPanePP2016 : ObdelixContainerPanePP2013
    {
        public ObdelixContainerPanePP2016(ObdelixContainer owner) : base(owner)
        {
        }
        internal override void Initialize(int AAppVersion, int ItemType, IntPtr AHostHandle)
        {
            base.Initialize(AAppVersion, ItemType, AHostHandle);
            // Set after base.Initialize so it overrides whatever the base chain decided, forcing
            // the new design for every host version.
            fNewDesign = true;
        }
        protected override void InitThemeColor(ThemeColorIndex index)
        {
            // The base fills all colors first. The switch below only replaces button colors, plus
            // the window background for the two dark themes. The default branch keeps the base
            // background.
            base.InitThemeColor(index);

            switch (ThemeIndex)
            {
                case ThemeColorIndex.Office2016_DarkGray:
                    fBtnColor.FocusedBegin = Color.FromArgb(210, 71, 38);
                    fBtnColor.FocusedEnd = Color.FromArgb(210, 71, 38);
                    fBtnColor.SelectedBegin = Color.FromArgb(184, 59, 29);
                    fBtnColor.SelectedEnd = Color.FromArgb(184, 59, 29);
                    fWndColor.Background = OfficeColor.cl2016DarkWndBack;
                    break;
                case ThemeColorIndex.Office2016_Black:
                    fBtnColor.FocusedBegin = Color.FromArgb(210, 71, 38);
                    fBtnColor.FocusedEnd = Color.FromArgb(210, 71, 38);
                    fBtnColor.SelectedBegin = Color.FromArgb(184, 59, 29);
                    fBtnColor.SelectedEnd = Color.FromArgb(184, 59, 29);
                    fWndColor.Background = OfficeColor.cl2016BlackWndBack;
                    break;
                default:
                    fBtnColor.FocusedBegin = Color.FromArgb(252, 228, 220);
                    fBtnColor.FocusedEnd = Color.FromArgb(252, 228, 220);
                    fBtnColor.SelectedBegin = Color.FromArgb(245, 186, 157);
                    fBtnColor.SelectedEnd = Color.FromArgb(245, 186, 157);
                    break;
            }
        }
        /// <summary>
        /// The state argument is ignored. Themes not listed below fall through to black.
        /// </summary>
        internal override Color GetPaneTextColor(ObdelixTaskPaneButtonState state)
        {
            Color result = Color.Black;
            switch (ThemeIndex)
            {
                case ThemeColorIndex.Office2016_Colorful:
                case ThemeColorIndex.Office2016_MediumGray:
                case ThemeColorIndex.Office2016_White:
                    result = Color.FromArgb(59, 59, 59);
                    break;
                case ThemeColorIndex.Office2016_DarkGray:
                case ThemeColorIndex.Office2016_Black:
                    result = Color.White;
                    break;
            }
            return result;
        }
        /// <summary>
        /// offset is -1 for themes other than White and MediumGray, which skips all skin sampling
        /// and paints fWndColor.Background. For White (0) or MediumGray (10), the offset shifts the
        /// sampled or gradient column to the right.
        /// </summary>
        internal override void DrawBackGround(Graphics dc, Rectangle rect, DrawMode mode)
        {
            int offset = -1;
            switch (ThemeIndex)
            {
                case ThemeColorIndex.Office2016_White:
                    offset = 0;
                    break;
                case ThemeColorIndex.Office2016_MediumGray:
                    offset = 10;
                    break;
            }
            bool isDraw = false;
            Color col = fWndColor.Background;
            if (offset >= 0)
            {
                Rectangle r = GetSkinRect(ObdelixSkinPartKind.BackGround, ObdelixTaskPaneButtonState.isUp);
                switch (FormLayout)
                {
                    case OBDELIXWindowLayout.Top:
                        // Top layout samples the first row of the background skin part, so col
                        // becomes that pixel and isDraw stays false. The solid fill below then
                        // uses the sampled color.
                        col = SkinResourceBitmap.GetPixel(r.Left + offset, r.Top);
                        break;
                    case OBDELIXWindowLayout.Bottom:
                        // Rectangle.Bottom is exclusive, so Bottom - 1 reads the last row of the
                        // skin part.
                        col = SkinResourceBitmap.GetPixel(r.Left + offset, r.Bottom - 1);
                        break;
                    default:
                        // Left, right and other layouts try the host gradient. If it reports
                        // false, the solid fill below still runs with the window background.
                        isDraw = DrawHostGradient(dc, rect, offset);
                        break;
                }
            }
            if (!isDraw) DrawBackGround(dc, rect, col);
        }
    }
    internal class ObdelixContainerPaneWD : ObdelixContainerPane
    {
        public ObdelixContainerPaneWD(ObdelixContainer owner) : base(owner)
        {
        }
        /// <summary>
        /// For host versions below 12 in any layout except Bottom, the pane is shifted by 2 in the
        /// second field of the offset rectangle. Otherwise the base offset applies.
        /// </summary>
        internal override OBDELIXRect PaneOffset
        {
            get
            {
                if (this.AppVersion < (OBDELIXHostVersion)12 && FormLayout != OBDELIXWindowLayout.Bottom) return new OBDELIXRect(0, 2, 0, 0);
                return base.PaneOffset;
            }
        }

        /// <summary>
        /// For v2007 and v2010 the splitter is painted over with the themed pane background rather
        /// than drawn by the base.
        /// </summary>
        internal override void DrawSplitter(Graphics dc, Rectangle rect)
        {
            switch (this.AppVersion)
            {
                case OBDELIXHostVersion.v2007:
                case OBDELIXHostVersion.v2010:
                    DrawBackGround(dc, rect, DrawMode.drwThemed);
                    break;
                default:
                    base.DrawSplitter(dc, rect);
                    break;
            }
        }
        /// <summary>
        /// Only v2000 and v2002 get a sunken 3D outline on all four sides. Other versions defer to
        /// the base border.
        /// </summary>
        internal override void DrawBorder(Graphics dc, Rectangle rect, int depth)
        {
            if (AppVersion == OBDELIXHostVersion.v2000 || AppVersion == OBDELIXHostVersion.v2002)
                DrawFrame3D(dc, rect, depth, Border3DStyle.SunkenOuter,
                    Border3DSide.Left | Border3DSide.Top | Border3DSide.Right | Border3DSide.Bottom);
            else base.DrawBorder(dc, rect, depth);
        }
        /// <summary>
        /// Draws nothing when width is zero or negative. The frame rectangle is one pixel narrower
        /// than rect so its right edge stays inside it.
        /// </summary>
        internal override void DrawPaneFrame(Graphics dc, Rectangle rect, int width, DrawMode mode)
        {
            if (width > 0)
            {
                Rectangle r = new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height);
                // Simple mode gives a raised 3D frame. Themed modes draw a flat frame in the
                // border color, except on v2003, which gets no frame at all.
                if (mode == DrawMode.drwSimple)
                    DrawFrame3D(dc, r, width, Border3DStyle.RaisedInner,
                        Border3DSide.Left | Border3DSide.Top | Border3DSide.Right | Border3DSide.Bottom);
                else if (AppVersion != OBDELIXHostVersion.v2003)
                    DrawFrame(dc, r, width, fWndColor.Border);
            }
        }
        internal override IntPtr PositionInZOrder
        {
            get
            {
                //HWND_BOTTOM = (HWND)1
                return (IntPtr)1;
            }
        }

        /// <summary>
        /// The base runs first so AppVersion and ObdelixControl reflect the new host before the
        /// checks below.
        /// </summary>
        internal override void Initialize(int AAppVersion, int ItemType, IntPtr AHostHandle)
        {
            base.Initialize(AAppVersion, ItemType, AHostHandle);

            // Versions below 11 use the default preset, and 11 and above use the XP preset.
            Preset = (AppVersion < (OBDELIXHostVersion)11) ? ObdelixTaskPanePreset.tpsDefault : ObdelixTaskPanePreset.tpsXP;
            fNewDesign = AAppVersion >= 12;
            // Versions 12 and up only keep the new design if the control reports the
            // Office2007Plus visual style. Without a control, the version alone decides.
            if (fNewDesign && ObdelixControl != null) fNewDesign = ObdelixControl.GetVisualStyle() == ObdelixVisualStyle.Office2007Plus;
            // Skin colors are initialized only after Preset and fNewDesign are settled.
            InitSkinColors();
        }
        internal override bool ObdelixLockWindowUpdate(IntPtr HwndLock)
        {
            // Only hosts below version 14 actually lock window updates. Newer hosts skip the API
            // call and report success.
            if (this.AppVersion < (OBDELIXHostVersion)14) return WindowsAPI.APILockWindowUpdate(HwndLock);
            return true;
        }
        protected override void WndProc(ref Message m)
        {
            try
            {
                // Intercepts position changes before the window moves so the requested flags can
                // be edited.
                if (m.Msg == WindowsAPI.WM_WINDOWPOSCHANGING)
                {
                    WindowsAPI.WINDOWPOS wp = ObdelixMarshal.PtrToWINDOWPOS(m.LParam);
                    bool isShowWindow = (wp.flags & WindowsAPI.SWP_SHOWWINDOW) > 0;
                    // On host version 14, a request to show the window while the control is hidden
                    // has SWP_SHOWWINDOW removed. The edited WINDOWPOS is written back into lParam
                    // so the rest of the message processing sees the cleared flag.
                    if ((isShowWindow) && (ObdelixControl.HostVersion == 14) && (!ObdelixControl.Visible))
                    {
                        Log.AddMessage("EXCLUDE SWP_SHOWWINDOW");
                        wp.flags = wp.flags & ~ WindowsAPI.SWP_SHOWWINDOW;
                        Marshal.StructureToPtr(wp, m.LParam, false);
                    }
                }
                base.WndProc(ref m);
            }
            catch (Exception z)
            {
                // Any exception is logged with the message id and both parameters in hex, the
                // result is set to zero, and the error is handed to the exception manager. The
                // exception is not rethrown to the message loop.
                string s = String.Format("OBDELIXContainerPaneWD.WndProc({0:x}; {1:x}; {2:x})",
                    m.Msg, (int)m.WParam, (int)m.LParam);
                Log.AddException(z.Message, s);
                m.Result = IntPtr.Zero;
                ExceptionManager.ProcessError(z, this, "WndProc");
            }
        }
    }
    internal class ObdelixContainerPaneWD2013 : ObdelixContainerPaneWD
    {
        public ObdelixContainerPaneWD2013(ObdelixContainer owner) : base(owner)
        {
        }
        internal override void Initialize(int AAppVersion, int ItemType, IntPtr AHostHandle)
        {
            base.Initialize(AAppVersion, ItemType, AHostHandle);
            // Overrides the WD decision above, so this pane always uses the new design whatever
            // the version or visual style.
            fNewDesign = true;
        }
        protected override void InitThemeColor(ThemeColorIndex index)
        {
            // Button colors are fixed for every theme. The window background comes from the base.
            base.InitThemeColor(index);
            fBtnColor.FocusedBegin = Color.FromArgb(211, 240, 224);
            fBtnColor.FocusedEnd = Color.FromArgb(211, 240, 224);
            fBtnColor.SelectedBegin = Color.FromArgb(159, 213, 183);
            fBtnColor.SelectedEnd = Color.FromArgb(159, 213, 183);
        }
        /// <summary>
        /// Intentionally empty, so the base's pane offsetting does not run for this pane.
        /// </summary>
        internal override void OffsetPanePosition()
        {
        }
        /// <summary>
        /// Fixed per-layout margins replace the version-based offsets of WD. Any layout not listed
        /// gets no offset.
        /// </summary>
        internal override OBDELIXRect PaneOffset
        {
            get
            {
                switch (FormLayout)
                {
                    case OBDELIXWindowLayout.Left:
                        return new OBDELIXRect(5, 5, 0, 6);
                    case OBDELIXWindowLayout.Right:
                        return new OBDELIXRect(0, 5, 5, 5);
                    case OBDELIXWindowLayout.Top:
                        return new OBDELIXRect(5, 5, 5, 0);
                    case OBDELIXWindowLayout.Bottom:
                        return new OBDELIXRect(5, 2, 5, 5);
                    default:
                        break;
                }
                return new OBDELIXRect(0, 0, 0, 0);
            }
        }
        internal override void DrawBackGround(Graphics dc, Rectangle rect, DrawMode mode)
        {
            // The gradient offset is derived from the theme's numeric index: 10 - (29 - index) *
            // 5. An index of 29 gives 10, and 28 gives 5. If no gradient is drawn, the pane is
            // filled with the window background.
            bool isDraw = DrawHostGradient(dc, rect, 10 - (29 - (int)ThemeIndex) * 5);
                if (!isDraw) DrawBackGround(dc, rect, fWndColor.Background);
        }
        /// <summary>
        /// The header is filled only when highlighted. Otherwise nothing is painted, leaving the
        /// background visible.
        /// </summary>
        internal override void DrawPane(Graphics dc, Rectangle rect, DrawMode mode, int BorderSize)
        {
            if (IsHeaderHighlight())
                DrawBackGround(dc, rect, fBtnColor.FocusedBegin);
        }
        /// <summary>
        /// Minimize area, frame and border are deliberately left undrawn for this flat design.
        /// </summary>
        internal override void DrawPaneMinimize(Graphics dc, Rectangle rect, DrawMode mode, int BorderSize)
        {
        }
        internal override void DrawPaneFrame(Graphics dc, Rectangle rect, int width, DrawMode mode)
        {
        }
        internal override void DrawBorder(Graphics dc, Rectangle rect, int depth)
        {
        }

        /// <summary>
        /// Focused buttons get the focused fill, and pressed or selected buttons get the selected
        /// fill. Other states get no fill. The skin image is then drawn on top, at half opacity
        /// when disabled.
        /// </summary>
        internal override void DrawPaneButton(Graphics dc, Rectangle btnRect, int btnImage, ObdelixTaskPaneButtonState state, DockStyle style, float alpha)
        {
            switch (state)
            {
                case ObdelixTaskPaneButtonState.isFocused:
                    DrawBackGround(dc, btnRect, fBtnColor.FocusedBegin);
                    break;
                case ObdelixTaskPaneButtonState.isPressed:
                case ObdelixTaskPaneButtonState.isSelected:
                    DrawBackGround(dc, btnRect, fBtnColor.SelectedBegin);
                    break;
            }
            Rectangle r = GetSkinRect((ObdelixTaskPaneButton)btnImage, state);
            if (state == ObdelixTaskPaneButtonState.isDisabled)
                DrawImage(dc, GetImageRect(btnRect, r), r, 0.5f);
            else DrawImage(dc, GetImageRect(btnRect, r), r);
        }
        /// <summary>
        /// Same fills as buttons, but states without their own fill still get the focused color
        /// when the item is highlighted. No image is drawn here.
        /// </summary>
        internal override void DrawGalleryItem(Graphics dc, Rectangle rect, int itemIndex, ObdelixTaskPaneButtonState state, float alpha)
        {
            switch (state)
            {
                case ObdelixTaskPaneButtonState.isFocused:
                    DrawBackGround(dc, rect, fBtnColor.FocusedBegin);
                    break;
                case ObdelixTaskPaneButtonState.isPressed:
                case ObdelixTaskPaneButtonState.isSelected:
                    DrawBackGround(dc, rect, fBtnColor.SelectedBegin);
                    break;
                default:
                    if (IsItemHighlight(itemIndex))
                        DrawBackGround(dc, rect, fBtnColor.FocusedBegin);
                    break;
            }
        }
        internal override void DrawMenuItem(Graphics dc, MenuItem menuItem, Rectangle rect, DrawItemState state)
        {
            // Width of the icon column, 1.2 times the item height. For example, a height of 20
            // gives 24, and a 16-pixel icon then sits (24 - 16) / 2 = 4 pixels from the left.
            int left = (int)Math.Round(TaskMenuItemHeight * 1.2);
            bool isHighlight = IsItemHighlight(menuItem.Index);
            Graphics g = dc;
            SolidBrush br = new SolidBrush(Color.Black);
            // Tests the Selected bit of the flags. Either that bit or a highlighted item gives the
            // focused fill, otherwise the window background.
            if ((((uint)state) & (uint)DrawItemState.Selected) == (uint)DrawItemState.Selected || isHighlight)
                DrawBackGround(dc, rect, fBtnColor.FocusedBegin); else
                DrawBackGround(dc, rect, fWndColor.Background);
            int ind = menuItem.Index;
            // Text and icon are drawn only for a real index whose form has a nonzero application
            // handle. Otherwise only the background is painted.
            if (ind >= 0)
            {
                ObdelixContainerForm form = (ObdelixContainerForm)ContainerForm[ind];
                if (form.Param.AppHandle != IntPtr.Zero)
                {
                    int w, h;
                    Rectangle r;
                    if (form.Glyph is Image)
                    {
                        w = TaskIconWidth; h = TaskIconHeight;
                        r = new Rectangle(rect.Left + (left - w) / 2,
                            rect.Top + (TaskMenuItemHeight - h) / 2, w, h);
                        g.DrawImage(form.Glyph as Image, r);
                    }
                    string s;
                    WindowsAPI.LogFontStyles ls = WindowsAPI.LogFontStyles.FW_NORMAL;
                    FontStyle fs = FontStyle.Regular;
                    // The default menu item is drawn bold in both the system-font and fallback
                    // paths.
                    if (menuItem.DefaultItem)
                    {
                        ls = WindowsAPI.LogFontStyles.FW_BOLD;
                        fs = FontStyle.Bold;
                    }
                    Font f = null;
                    // Prefers the system menu font with the chosen weight. If building it throws,
                    // a copy of the control font with the matching style is used.
                    try
                    {
                        f = Font.FromLogFont(WindowsAPI.GetSystemFont(WindowsAPI.NCFont.ncMenuFont, ls));
                    }
                    catch
                    {
                        f = new Font(this.Font, fs);
                    }
                    s = form.Param.Caption;
                    SizeF sz = dc.MeasureString(s, f);
                    br.Color = Color.FromArgb(59, 59, 59);
                    // Text starts after the icon column plus TaskButtonOffset and is centered
                    // vertically using its measured height.
                    g.DrawString(s, f, br,
                        new PointF(TaskButtonOffset + rect.Left + left,
                            rect.Top + (rect.Height - sz.ToSize().Height) / 2));
                    f.Dispose();
                }
            }
            if (br != null) br.Dispose();
        }

        /// <summary>
        /// The getter ignores any stored value and always returns 23 scaled by DPIratio. At 1.5
        /// that is 34.5, which Math.Round's default to-even rounding turns into 34.
        /// </summary>
        internal override int HeaderHeight
        {
            get
            {
                int result = (int)Math.Round(23 * this.DPIratio);
                return result;
            }
            set
            {
                // Stored in the base, but the getter above never reads it back.
                base.HeaderHeight = value;
            }
        }
        internal override void DrawSeparator(Graphics dc, Rectangle rect)
        {
        }
        /// <summary>
        /// Splitter dragging uses frame motion for this pane.
        /// </summary>
        internal override ObdelixSplitMotion GetSplitMotion()
        {
            return ObdelixSplitMotion.frame;
        }
        /// <summary>
        /// A new Font is created on every call, so the caller owns and disposes it.
        /// </summary>
        internal override Font GetTextFont()
        {
            return new Font(this.Font, FontStyle.Regular);
        }

        /// <summary>
        /// Printing paints only the themed background over the clip rectangle. The base OnPrint is
        /// not called.
        /// </summary>
        protected override void OnPrint(PaintEventArgs e)
        {
            DrawBackGround(e.Graphics, e.ClipRectangle, DrawMode.drwThemed);
        }
        internal override Point GetSkinPartOffset(ObdelixSkinPartKind kind)
        {
            switch (kind)
            {
                // Header skin parts are nudged by one pixel along the pane's layout direction: x
                // for horizontal, y otherwise. All other parts use the base offset.
                case ObdelixSkinPartKind.Header:
                    if (this.PaneLayout == ObdelixPaneLayout.plHorizontal) return new Point(1, 0);
                    else return new Point(0, 1);
            }
            return base.GetSkinPartOffset(kind);
        }
    }
    internal class ObdelixContainerPaneWD2016 : ObdelixContainerPaneWD2013
    {
        public ObdelixContainerPaneWD2016(ObdelixContainer owner) : base(owner)
        {
        }
        internal override void Initialize(int AAppVersion, int ItemType, IntPtr AHostHandle)
        {
            base.Initialize(AAppVersion, ItemType, AHostHandle);
            fNewDesign = true;
        }

        /// <summary>
        /// Runs after WD2013's fixed colors and replaces them per theme. The default branch keeps
        /// the inherited window background.
        /// </summary>
        protected override void InitThemeColor(ThemeColorIndex index)
        {
            base.InitThemeColor(index);

            switch (ThemeIndex)
            {
                case ThemeColorIndex.Office2016_DarkGray:
                    fBtnColor.FocusedBegin = Color.FromArgb(43, 87, 154);
                    fBtnColor.FocusedEnd = Color.FromArgb(43, 87, 154);
                    fBtnColor.SelectedBegin = Color.FromArgb(34, 70, 123);
                    fBtnColor.SelectedEnd = Color.FromArgb(34, 70, 123);
                    fWndColor.Background = OfficeColor.cl2016DarkWndBack;
                    break;
                case ThemeColorIndex.Office2016_Black:
                    fBtnColor.FocusedBegin = Color.FromArgb(43, 87, 154);
                    fBtnColor.FocusedEnd = Color.FromArgb(43, 87, 154);
                    fBtnColor.SelectedBegin = Color.FromArgb(34, 70, 123);
                    fBtnColor.SelectedEnd = Color.FromArgb(34, 70, 123);
                    fWndColor.Background = OfficeColor.cl2016BlackWndBack;
                    break;
                default:
                    fBtnColor.FocusedBegin = Color.FromArgb(213, 225, 242);
                    fBtnColor.FocusedEnd = Color.FromArgb(213, 225, 242);
                    fBtnColor.SelectedBegin = Color.FromArgb(163, 189, 227);
                    fBtnColor.SelectedEnd = Color.FromArgb(163, 189, 227);
                    break;
            }
        }
        /// <summary>
        /// Ignores the state. Any theme not listed returns black.
        /// </summary>
        internal override Color GetPaneTextColor(ObdelixTaskPaneButtonState state)
        {
            Color result = Color.Black;
            switch (ThemeIndex)
            {
                case ThemeColorIndex.Office2016_Colorful:
                case ThemeColorIndex.Office2016_MediumGray:
                case ThemeColorIndex.Office2016_White:
                    result = Color.FromArgb(59, 59, 59);
                    break;
                case ThemeColorIndex.Office2016_DarkGray:
                case ThemeColorIndex.Office2016_Black:
                    result = Color.White;
                    break;
            }
            return result;
        }
        /// <summary>
        /// Replaces WD2013's index-derived gradient offset with fixed offsets for White (0) and
        /// MediumGray (10). All other themes, or a gradient that reports failure, get a solid fill
        /// with the window background.
        /// </summary>
        internal override void DrawBackGround(Graphics dc, Rectangle rect, DrawMode mode)
        {
            bool gradientDrawn = false;
            int offset = -1;
            switch (ThemeIndex)
            {
                case ThemeColorIndex.Office2016_White:
                    offset = 0;
                    break;
                case ThemeColorIndex.Office2016_MediumGray:
                    offset = 10;
                    break;
            }
            if (offset >= 0) gradientDrawn = base.DrawHostGradient(dc, rect, offset);
            if (!gradientDrawn) base.DrawBackGround(dc, rect, this.fWndColor.Background);
        }
    }

}
