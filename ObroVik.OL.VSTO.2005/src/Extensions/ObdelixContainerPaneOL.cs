/*
 * Adapts a container pane to each host application version and window type by overriding the base
 * pane's edge offsets, z-order, header and button sizes, background, border and frame painting,
 * scroll bar placement and show handling. Initialize must run first. It records whether the pane
 * is a reading pane and whether the newer design applies, and most other members branch on those
 * flags together with AppVersion, FormLayout and FormItemType. PaneOffset asks GetExistingLayouts
 * for a bit mask of the edges that other layouts already occupy and narrows its margins on those
 * edges. Where an override has no rule for the current version or type, it falls back to the base
 * behaviour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ObroVik.Extensions
{
    internal class ObdelixContainerPaneOL : ObdelixContainerPane
    {
        /// <summary>
        /// Set once by Initialize. DrawBorder reads it to skip the border of a reading-pane layout
        /// on v2010.
        /// </summary>
        private bool fIsReadingPaneLayout = false;

        public ObdelixContainerPaneOL(ObdelixContainer owner) : base(owner)
        {
        }
        /// <summary>
        /// The base runs first, and InitSkinColors runs last, after fNewDesign has its final value.
        /// The newer design needs host v2007 or later and, when a control is attached, the
        /// Office2007Plus visual style as well. Without a control, the version test alone decides.
        /// </summary>
        internal override void Initialize(Int32 AAppVersion, Int32 ItemType, IntPtr AHostHandle)
        {
            base.Initialize(AAppVersion, ItemType, AHostHandle);
            fIsReadingPaneLayout = (ItemType == (int)ObdelixItemType.OlReadingPane);
            fNewDesign = (AAppVersion >= (int)OBDELIXHostVersion.v2007);
            if (fNewDesign && ObdelixControl != null)
                fNewDesign = (ObdelixControl.GetVisualStyle() == ObdelixVisualStyle.Office2007Plus);
            InitSkinColors();
        }
        		
	    /// <summary>
	    /// Returns per-edge margins chosen by host version, item type and layout. Any combination
	    /// not listed keeps base.PaneOffset, and that includes every host from v2013 on. If there
	    /// is no ObdelixControl, the base offset is returned before any table is used.
	    /// </summary>
	    internal override OBDELIXRect PaneOffset
	    {
		    get
	        {					
                OBDELIXRect theOffset = base.PaneOffset;
                OBDELIXWindowLayout layout = FormLayout;
                ObdelixItemType type = FormItemType;
                // Stays 0 unless the newer design applies. GetExistingLayouts also returns 0 below
                // v2010 and for inspectors, so every edge then counts as free.
                int existingLayouts = 0;
                if (NewDesign)
                    existingLayouts = GetExistingLayouts();
                // Each component is 1 when its edge bit is clear, meaning no other layout sits
                // there, and 0 when the bit is set. The arguments take bits 1, 4, 2 and 8 in turn,
                // which is how Left, Top, Right and Bottom are read back below.
                OBDELIXRect existingLayoutRect = new OBDELIXRect(Convert.ToByte((existingLayouts & 1) == 0),
                    Convert.ToByte((existingLayouts & 4) == 0),
                    Convert.ToByte((existingLayouts & 2) == 0),
                    Convert.ToByte((existingLayouts & 8) == 0));
                if (ObdelixControl == null)
                    return theOffset;
                else
                {
	                if (AppVersion == OBDELIXHostVersion.v2007)
	                {
		                if (fIsInspector)
		                {
			                switch (layout)
			                {
				                case OBDELIXWindowLayout.Left:
					                theOffset = new OBDELIXRect(5, 6, 0, 7);
					                break;
                                case OBDELIXWindowLayout.Right:
					                theOffset = new OBDELIXRect(0, 6, 5, 7);
					                break;
                                case OBDELIXWindowLayout.Top:
					                theOffset = new OBDELIXRect(5, 6, 5, 0);
					                break;
                                case OBDELIXWindowLayout.Bottom:
					                theOffset = new OBDELIXRect(5, 0, 5, 7);
					                break;
                                // A client-layout inspector drops its bottom margin (7 becomes 0)
                                // when IsClientLayout reports true.
                                case OBDELIXWindowLayout.Client:
					                if (IsClientLayout())
						                theOffset = new OBDELIXRect(5, 6, 5, 0);
					                else
						                theOffset = new OBDELIXRect(5, 6, 5, 7);
					                break;
			                }
		                }
		                else if (type == ObdelixItemType.OfficeTaskPane)
		                {
			                switch (layout)
			                {
				                case OBDELIXWindowLayout.DockLeft:
                                    theOffset = new OBDELIXRect(3, 3, 1, 3);
					                break;
                                case OBDELIXWindowLayout.DockRight:
                                    theOffset = new OBDELIXRect(1, 3, 3, 3);
					                break;
                                case OBDELIXWindowLayout.DockTop:
                                    theOffset = new OBDELIXRect(3, 3, 3, 1);
					                break;
                                case OBDELIXWindowLayout.DockBottom:
                                    theOffset = new OBDELIXRect(3, 1, 3, 3);
					                break;
			                }
		                }
	                }
	                else if (AppVersion == OBDELIXHostVersion.v2010)
	                {
		                if (fIsInspector)
		                {
			                switch (layout)
			                {
				                case OBDELIXWindowLayout.Left:
					                theOffset = new OBDELIXRect(5, 6, 0, 7);
					                break;
                                case OBDELIXWindowLayout.Right:
					                theOffset = new OBDELIXRect(0, 6, 5, 7);
					                break;
                                case OBDELIXWindowLayout.Top:
					                theOffset = new OBDELIXRect(5, 6, 5, 0);
					                break;
                                case OBDELIXWindowLayout.Bottom:
					                theOffset = new OBDELIXRect(5, 0, 5, 7);
					                break;
                                case OBDELIXWindowLayout.Client:
					                if (IsClientLayout())
						                theOffset = new OBDELIXRect(5, 6, 5, 0);
					                else
						                theOffset = new OBDELIXRect(5, 6, 5, 7);
					                break;
			                }
		                }
		                else if (type == ObdelixItemType.OfficeTaskPane)
		                {
			                // v2010 custom task panes use a uniform margin of 4 under the newer
			                // design. The older design uses 3 with no margin on the edge that
			                // faces the rest of the window.
			                if (NewDesign)
			                {
				                switch (layout)
				                {
					                case OBDELIXWindowLayout.DockLeft:
						                theOffset = new OBDELIXRect(4, 4, 4, 5);
						                break;
                                    case OBDELIXWindowLayout.DockRight:
						                theOffset = new OBDELIXRect(4, 4, 4, 5);
						                break;
                                    case OBDELIXWindowLayout.DockTop:
						                theOffset = new OBDELIXRect(4, 4, 4, 4);
						                break;
                                    case OBDELIXWindowLayout.DockBottom:
						                theOffset = new OBDELIXRect(4, 4, 4, 5);
						                break;
				                }
			                }
			                else
			                {
				                switch (layout)
				                {
					                case OBDELIXWindowLayout.DockLeft:
						                theOffset = new OBDELIXRect(3, 3, 0, 6);
						                break;
                                    case OBDELIXWindowLayout.DockRight:
						                theOffset = new OBDELIXRect(0, 3, 3, 6);
						                break;
                                    case OBDELIXWindowLayout.DockTop:
						                theOffset = new OBDELIXRect(3, 3, 3, 0);
						                break;
                                    case OBDELIXWindowLayout.DockBottom:
						                theOffset = new OBDELIXRect(3, 0, 3, 6);
						                break;
				                }
			                }
		                }
		                else if (type == ObdelixItemType.OlNavigationPane)
		                {
			                if (NewDesign)
				                theOffset = new OBDELIXRect(4, 0, 0, 5);
			                else
				                theOffset = new OBDELIXRect(4, 0, 0, 6);
		                }
		                else if (type == ObdelixItemType.OlTodoBar)
		                {
			                if (NewDesign)
				                theOffset = new OBDELIXRect(0, 0, 0, 0);
			                else
				                theOffset = new OBDELIXRect(0, 0, 0, 1);
		                }
                        else if (type == ObdelixItemType.OlReadingPane)
                        {
                            // Under the older design no case applies here, so the reading pane
                            // keeps the base offset.
                            if (NewDesign)
                            {
                                switch (layout)
                                {
                                    // A free edge gets 6 and an occupied edge gets 2. For example,
                                    // with a Left layout and existingLayouts = 4 (top occupied),
                                    // Top is 0 and Bottom is 1, so the result is (6, 2, 0, 6).
                                    case OBDELIXWindowLayout.Left:
                                        theOffset = new OBDELIXRect(6, existingLayoutRect.Top == 1 ? 6 : 2,
                                            0, existingLayoutRect.Bottom == 1 ? 6 : 2);
                                        break;
                                    case OBDELIXWindowLayout.Right:
                                        theOffset = new OBDELIXRect(0, existingLayoutRect.Top == 1 ? 6 : 2,
                                            6, existingLayoutRect.Bottom == 1 ? 6 : 2);
                                        break;
                                    case OBDELIXWindowLayout.Top:
                                        theOffset = new OBDELIXRect(existingLayoutRect.Left == 1 ? 6 : 2, 6,
                                            existingLayoutRect.Right == 1 ? 6 : 2, 0);
                                        break;
                                    case OBDELIXWindowLayout.Bottom:
                                        theOffset = new OBDELIXRect(existingLayoutRect.Left == 1 ? 6 : 2, 0,
                                            existingLayoutRect.Right == 1 ? 6 : 2, 6);
                                        break;
                                    case OBDELIXWindowLayout.Client:
                                        theOffset = new OBDELIXRect(existingLayoutRect.Left == 1 ? 6 : 2, existingLayoutRect.Top == 1 ? 6 : 2,
                                            existingLayoutRect.Right == 1 ? 6 : 2, existingLayoutRect.Bottom == 1 ? 6 : 2);
                                        break;
                                }
                            }
                        }
		                else
		                {
			                // The other item types pull the pane outward by one pixel. For
			                // example, with a Top layout and existingLayouts = 2, Left is 1 and
			                // Right is 0, which gives (-1, 0, 0, 0).
			                if (NewDesign)
			                {
				                switch (layout)
				                {
                                    case OBDELIXWindowLayout.Left:
						                theOffset = new OBDELIXRect(-1 * existingLayoutRect.Left, 0, 0, -1);
						                break;
                                    case OBDELIXWindowLayout.Right:
						                theOffset = new OBDELIXRect(0, 0, -1, -1);
						                break;
                                    case OBDELIXWindowLayout.Top:
						                theOffset = new OBDELIXRect(-1 * existingLayoutRect.Left, 0, -1 * existingLayoutRect.Right, 0);
						                break;
                                    case OBDELIXWindowLayout.Bottom:
						                theOffset = new OBDELIXRect(-1 * existingLayoutRect.Left, 0, -1 * existingLayoutRect.Right, -1);
						                break;
				                }
			                }
		                }
	                }
	                return theOffset;
	            }
	        }
	    }
        /// <summary>
        /// On v2010 a visible pane is sent to the bottom of the z-order. On v2007 only Top layouts
        /// of items other than the reading pane are. Every other case keeps the base position.
        /// </summary>
        internal override IntPtr PositionInZOrder
        {
            get
            {
                if (AppVersion == OBDELIXHostVersion.v2010)
                    if (!IsHiddenState())
                        return new IntPtr((int)WindowsAPI.SpecialWindowHandles.HWND_BOTTOM);
                    else
                        return base.PositionInZOrder;
                else if (AppVersion == OBDELIXHostVersion.v2007 && FormLayout == OBDELIXWindowLayout.Top && FormItemType != ObdelixItemType.OlReadingPane)
                    return new IntPtr((int)WindowsAPI.SpecialWindowHandles.HWND_BOTTOM);
                else
                    return base.PositionInZOrder;
            }
        }
        /// <summary>
        /// The minimized check comes after the v2007 rule, so a minimized pane in the newer design
        /// shows a separator only for a vertical pane layout, even on v2007.
        /// </summary>
        internal override bool EnableSeparator()
        {
            bool result = true;
            if (NewDesign)
            {
                if (AppVersion == OBDELIXHostVersion.v2007)
                    result = false;
                if (IsMinimizedState())
                    result = (PaneLayout == ObdelixPaneLayout.plVertical);
            }
            return result;
        }

        /// <summary>
        /// Heights scale with DPIratio through Math.Round. For example, a minimized vertical dock
        /// pane on v2010 at DPIratio 1.5 gets round(66 × 1.5) = 99. Any case that leaves the result
        /// at 0 or below uses the base height.
        /// </summary>
        internal override int HeaderHeight
        {
            get
            {
                int result = 0;
                bool isDockLayout = IsDockLayout();
                if (NewDesign && isDockLayout && AppVersion == OBDELIXHostVersion.v2007)
                    result = (int)Math.Round(28 * DPIratio);
                if (isDockLayout && IsMinimizedState())
                {
                    ObdelixPaneLayout layout = PaneLayout;
                    if (AppVersion >= OBDELIXHostVersion.v2010)
                    {
                        if (layout == ObdelixPaneLayout.plVertical)
                            result = (int)Math.Round(66 * DPIratio);
                        else
                            result = (int)Math.Round(26 * DPIratio);
                    }
                    else if (AppVersion == OBDELIXHostVersion.v2007)
                    {
                        if (layout == ObdelixPaneLayout.plVertical)
                            result = (int)Math.Round(70 * DPIratio);
                        else
                            result = (int)Math.Round(42 * DPIratio);
                    }
                }
                if (result <= 0)
                    result = base.HeaderHeight;
                return result;
            }
            set
            {
                // The setter only stores the value in the base. The getter still replaces it
                // whenever one of its own cases applies.
                base.HeaderHeight = value;
            }
        }

        internal override void GetButtonSize(ObdelixTaskPaneButton kind, ref int AWidth, ref int AHeight)
        {
            // The base fills both sizes first. Only the width of the v2007 minimize button in a
            // docked, minimized pane is then replaced, for example round(28 × 1.0) - 2 = 26 at 100
            // % scaling.
            base.GetButtonSize(kind, ref AWidth, ref AHeight);
            if (NewDesign)
            {
                if (AppVersion == OBDELIXHostVersion.v2007 && kind == ObdelixTaskPaneButton.Minimize && IsDockMinimizedState())
                    AWidth = (int)Math.Round(28 * DPIratio) - 2;
            }
        }
        /// <summary>
        /// Returns a mask of occupied edges: bit 1 left, 2 right, 4 top, 8 bottom. It is computed
        /// only on v2010 or later and never for inspectors, so other cases return 0.
        /// </summary>
        internal override int GetExistingLayouts()
        {
            // An edge difference of up to 2 pixels still counts as aligned.
            int eps = 2;
            int newRes = 0;
            if (AppVersion >= OBDELIXHostVersion.v2010 && !fIsInspector)
            {
                OBDELIXWindowLayout layout = FormLayout;
                if (ItemType == (int)ObdelixItemType.OlReadingPane)
                {
                    if (AppWindow != null)
                    {
                        WindowsAPI.RECT PaneRect;
                        // PaneRect is the parent window in screen coordinates. ScreenPos is
                        // converted to a rectangle and shifted by the parent's top-left corner, so
                        // both rectangles are compared in screen space.
                        WindowsAPI.GetWindowRect(AppWindow.Parent, out PaneRect);
                        WindowsAPI.RECT PaneRect1;
                        PaneRect1 = new WindowsAPI.RECT();
                        WindowsAPI.WindowPosToRect(ScreenPos, ref PaneRect1);
                        WindowsAPI.OffsetRect(ref PaneRect1, PaneRect.Left, PaneRect.Top);
                        switch (layout)
                        {
                            case OBDELIXWindowLayout.Left:
                            case OBDELIXWindowLayout.Right:
                                // An edge set back from the parent's edge by more than eps is
                                // counted as occupied. For example, a parent top of 100 and a pane
                                // top of 250 differ by 150, which sets bit 4.
                                if (Math.Abs(PaneRect.Top - PaneRect1.Top) > eps)
                                    newRes |= 0x00000004;
                                if (Math.Abs(PaneRect.Bottom - PaneRect1.Bottom) > eps)
                                    newRes |= 0x00000008;
                                break;
                            case OBDELIXWindowLayout.Top:
                            case OBDELIXWindowLayout.Bottom:
                                if (Math.Abs(PaneRect.Left - PaneRect1.Left) > eps)
                                    newRes |= 0x00000001;
                                if (Math.Abs(PaneRect.Right - PaneRect1.Right) > eps)
                                    newRes |= 0x00000002;
                                break;
                            case OBDELIXWindowLayout.Client:
                                if (Math.Abs(PaneRect.Top - PaneRect1.Top) > eps)
                                    newRes |= 0x00000004;
                                if (Math.Abs(PaneRect.Bottom - PaneRect1.Bottom) > eps)
                                    newRes |= 0x00000008;
                                if (Math.Abs(PaneRect.Left - PaneRect1.Left) > eps)
                                    newRes |= 0x00000001;
                                if (Math.Abs(PaneRect.Right - PaneRect1.Right) > eps)
                                    newRes |= 0x00000002;
                                break;
                        }
                    }
                }
                else if (layout == OBDELIXWindowLayout.Top || layout == OBDELIXWindowLayout.Bottom ||
                    layout == OBDELIXWindowLayout.Client)
                {
                    // Reads the window's current window procedure and calls it directly with
                    // msgExistsLayout, asking about side 1 and then side 2. A reply of 77 sets
                    // that side's bit.
                    IntPtr wndProc = WindowsAPI.GetWindowLongCheckUnicode(AppWindow.Handle, WindowsAPI.GWL_WNDPROC);
                    if (WindowsAPI.CallWindowProc(wndProc, AppWindow.Handle, (int)SubclassMessages.msgExistsLayout, new IntPtr(1), IntPtr.Zero) == (IntPtr)77)
                        newRes |= 0x00000001;
                    if (WindowsAPI.CallWindowProc(wndProc, AppWindow.Handle, (int)SubclassMessages.msgExistsLayout, new IntPtr(2), IntPtr.Zero) == (IntPtr)77)
                        newRes |= 0x00000002;
                }
            }
            return newRes;
        }
        /// <summary>
        /// Below v2010 the real window-update lock is used. From v2010 on, the lock is skipped and
        /// success is reported.
        /// </summary>
        internal override bool ObdelixLockWindowUpdate(IntPtr HwndLock)
        {
            if (AppVersion < OBDELIXHostVersion.v2010)
                return WindowsAPI.APILockWindowUpdate(HwndLock);
            else
                return true;
        }

        internal override void DrawBackGround(Graphics dc, Rectangle rect, DrawMode mode)
        {
            // Becomes true once this override has painted. Otherwise the base paints as a
            // fallback, which is what happens for v2003 and for v2007 and v2010 inspector forms
            // that are not custom task panes.
            bool result = false;
            if (AppVersion == OBDELIXHostVersion.v2007)
            {
                ObdelixItemType type = FormItemType;
                if (type == ObdelixItemType.OfficeTaskPane)
                    result = DrawCTPBackground(dc, new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height));
                else
                {
                    if (!IsInspectorForm())
                        result = DrawGradient(dc, rect);
                }
            }
            else if (AppVersion == OBDELIXHostVersion.v2010)
            {
                ObdelixItemType type = FormItemType;
                if (type == ObdelixItemType.OfficeTaskPane)
                    result = DrawCTPBackground(dc, new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height));
                else if (type == ObdelixItemType.OlNavigationPane)
                {
                    // This calls the colour overload, not this method, so there is no recursion.
                    DrawBackGround(dc, rect, fWndColor.Shadow);
                    result = true;
                }
                else if (type == ObdelixItemType.OlReadingPane)
                {
                    DrawBackGround(dc, rect, Color.White);
                    result = true;
                }
                else
                {
                    if (!IsInspectorForm())
                        result = DrawGradient(dc, rect);
                }
            }
            else if (AppVersion >= OBDELIXHostVersion.v2013)
            {
                DrawBackGround(dc, rect, Color.White);
                result = true;
            }
            if (!result)
                base.DrawBackGround(dc, rect, mode);
        }
        internal override void DrawBorder(Graphics dc, Rectangle rect, int depth)
        {
            // v2003 inspectors draw their own frame in the item border colour. v2010 reading-pane
            // layouts draw no border at all. Everything else uses the base border.
            if (fIsInspector && AppVersion == OBDELIXHostVersion.v2003)
                DrawFrame(dc, rect, depth, fItemColor.Border);
            else
            {
                if (fIsReadingPaneLayout && AppVersion == OBDELIXHostVersion.v2010)
                    return;
                base.DrawBorder(dc, rect, depth);
            }
        }

        /// <summary>
        /// The newer design always uses the base frame. Otherwise v2003 inspectors get no frame,
        /// and nothing is drawn when width is 0 or below or the mode is neither simple nor themed.
        /// </summary>
        internal override void DrawPaneFrame(Graphics dc, Rectangle rect, int width, DrawMode mode)
        {
            if (NewDesign)
            {
                base.DrawPaneFrame(dc, rect, width, mode);
                return;
            }
            if (AppVersion == OBDELIXHostVersion.v2003 && IsInspectorForm())
                return;
            if (width > 0)
            {
                // The frame rectangle is one pixel narrower than rect, while its height is kept.
                Rectangle rect1 = new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height);
                switch (mode)
                {
                    case DrawMode.drwSimple:
                        DrawFrame3D(dc, rect1, width, Border3DStyle.RaisedInner,
                            Border3DSide.Left | Border3DSide.Top | Border3DSide.Right | Border3DSide.Bottom);
                        break;
                    case DrawMode.drwThemed:
                        DrawFrame(dc, rect1, width, fWndColor.Border);
                        break;
                }
            }
        }
        internal override void DrawButtonMinimize(Graphics dc, Rectangle btnRect, int btnImage, ObdelixTaskPaneButtonState state, float alpha)
        {
            // In this v2007 minimized, side-docked case, the up-state skin image is drawn first
            // into a rectangle one pixel smaller each way. The base then draws the button for its
            // real state over it.
            if (NewDesign && AppVersion == OBDELIXHostVersion.v2007 && IsMinimizedState() &&
                (FormLayout == OBDELIXWindowLayout.DockLeft || FormLayout == OBDELIXWindowLayout.DockRight))
            {
                Rectangle rect = new Rectangle(btnRect.Left, btnRect.Top, btnRect.Width - 1, btnRect.Height - 1);
                Rectangle src;
                src = new Rectangle();
                // Arguments are evaluated left to right, so GetSkinRect fills src through ref
                // before src is passed as the next argument.
                this.DrawImageByParts(dc, rect, this.GetSkinRect(ObdelixSkinPartKind.ButtonMinimize,
                    ObdelixTaskPaneButtonState.isUp, ref src), src, alpha);
            }
            base.DrawButtonMinimize(dc, btnRect, btnImage, state, alpha);
        }
        /// <summary>
        /// Runs only for v2010 with an AppWindow and never for explorer items. It moves the host's
        /// own scroll bar child windows inside the window, shifted left by delta for mail items.
        /// </summary>
        internal override void UpdateAppScrollBar()
        {
            // Scaled stand-off used where the two bars meet, for example round(17 × 1.25) = 21.
            int ebw = (int)Math.Round(17 * DPIratio);
            IntPtr prevWnd = IntPtr.Zero;
            IntPtr hwndVert = IntPtr.Zero;
            IntPtr hwndHorz = IntPtr.Zero;
            WindowsAPI.RECT r;
            Rectangle rc;
            Rectangle scrV;
            int delta = 0;
            bool hadVert = false;
            bool hadHorz = false;
            if (AppVersion == OBDELIXHostVersion.v2010 && AppWindow != null)
            {
                if (ItemType == (int)ObdelixItemType.OlExplorer)
                    return;
                try
                {
                    // Asks the original window procedure with msgExists. A reply of 77 stops the
                    // method before any scroll bar is moved.
                    if ((int)WindowsAPI.CallWindowProc(AppWindow.OldWindowProc, AppWindow.Handle,
                        (int)SubclassMessages.msgExists, IntPtr.Zero, IntPtr.Zero) == 77)
                        return;
                }
                catch (Exception ex)
                {
                    // If this call fails, the error is logged and no scroll bars are moved.
                    Log.AddException(ex.Message, "ObdelixContainerPaneOL.UpdateAppScrollBar");
                    return;
                }
                prevWnd = WindowsAPI.GetWindow(AppWindow.Handle, (int)WindowsAPI.GWC.GW_CHILD);
                // Walks the direct children in order. If several match, the last vertical and the
                // last horizontal "NUIScrollbar" found are the ones moved.
                while (prevWnd != IntPtr.Zero)
                {
                    if (Utils.GetWindowClassName(prevWnd) == "NUIScrollbar")
                    {
                        switch (WindowsAPI.GetScrollType(prevWnd))
                        {
                            case WindowsAPI.ScrollType.vertical:
                                hwndVert = prevWnd;
                                hadVert = true;
                                break;
                            case WindowsAPI.ScrollType.horizontal:
                                hwndHorz = prevWnd;
                                hadHorz = true;
                                break;
                        }
                    }
                    prevWnd = WindowsAPI.GetWindow(prevWnd, (int)WindowsAPI.GWC.GW_HWNDNEXT);
                }
                delta = 0;
                bool TestProc = true;
                // Mail items reserve round(36 × DPIratio) on the right. They skip repositioning
                // entirely when the window class is "SUPERGRID".
                if (ItemType == (int)ObdelixItemType.OlMail)
                {
                    delta = (int)Math.Round(DPIratio * 36);
                    string className = Utils.GetWindowClassName(AppWindow.Handle);
                    TestProc = (className != "SUPERGRID");
                }
                if (TestProc)
                {
                    if (hadVert)
                    {
                        WindowsAPI.GetWindowRect(AppWindow.Handle, out r);
                        rc = WindowsAPI.GetNetRect(r);
                        WindowsAPI.GetWindowRect(hwndVert, out r);
                        scrV = WindowsAPI.GetNetRect(r);
                        // Moving the rectangle to the origin turns the screen rectangle into
                        // client-style coordinates (0, 0, width, height).
                        rc.Offset(-rc.Left, -rc.Top);
                        // The bar is moved only if the window, minus delta, is wider than the bar.
                        // For example, in a 400 × 300 window with a 17-pixel bar, delta 0 and a
                        // horizontal bar at 100 % scaling, the vertical bar is placed at x 383
                        // with height 283.
                        if ((rc.Width - delta) > scrV.Width)
                        {
                            if (hadHorz)
                                rc.Height -= ebw;
                            WindowsAPI.SetWindowPosAndRestoreStyle(hwndVert, IntPtr.Zero, rc.Right - scrV.Width - delta, 0,
                                scrV.Width, rc.Bottom, (int)(WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE));
                        }
                    }
                    if (hadHorz)
                    {
                        // The window rectangle is read again, so the height reduction above does
                        // not carry over. Only the width shrinks by ebw when a vertical bar
                        // exists. With the same numbers and a 17-pixel-high bar, that gives y 283
                        // and width 383.
                        WindowsAPI.GetWindowRect(AppWindow.Handle, out r);
                        rc = WindowsAPI.GetNetRect(r);
                        WindowsAPI.GetWindowRect(hwndHorz, out r);
                        scrV = WindowsAPI.GetNetRect(r);
                        rc.Offset(-rc.Left, -rc.Top);
                        if (hadVert)
                            rc.Width -= ebw;
                        WindowsAPI.SetWindowPosAndRestoreStyle(hwndHorz, IntPtr.Zero, 0, rc.Bottom - scrV.Height,
                           rc.Right - delta, scrV.Height, (int)(WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE));
                    }
                }
            }
        }
        /// <summary>
        /// Only a v2003 mail inspector turns off UI-state updates.
        /// </summary>
        internal override bool EnableUpdateUIState()
        {
            if (fIsInspector && AppVersion == OBDELIXHostVersion.v2003 && ItemType == (int)ObdelixItemType.OlMailInspector)
                return false;
            else
                return true;
        }
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // When a v2010 host window is about to be shown while the control is invisible,
            // SWP_SHOWWINDOW is cleared. The changed structure is written back into LParam so the
            // window system sees the new flags before the base handler runs.
            if (m.Msg == WindowsAPI.WM_WINDOWPOSCHANGING)
            {
                WindowsAPI.WINDOWPOS wpos = ObdelixMarshal.PtrToWINDOWPOS(m.LParam);
                bool changeMinMaximized = ((wpos.flags & WindowsAPI.SWP_SHOWWINDOW) > 0);
                if (changeMinMaximized && ObdelixControl.HostVersion == (int)OBDELIXHostVersion.v2010 && !ObdelixControl.Visible)
                {
                    wpos.flags &= ~WindowsAPI.SWP_SHOWWINDOW;
                    Marshal.StructureToPtr(wpos, m.LParam, false);
                }
            }
            base.WndProc(ref m);
        }
    }
}
