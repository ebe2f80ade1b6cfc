namespace ObroVik.Extensions {
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Collections;
    using System.Drawing;
    using System.Reflection;
    using Microsoft.Win32;
    using System.Security;

    #region OBDELIXForm

    #region Constructor
    /// <summary>
    /// Represents an embedded region associated with Microsft outlook application.
    /// </summary>
    /// <remarks>Inherits from <see cref="T:System.Windows.Forms.Form"/></remarks>
    public class OBDELIXForm : Form {
		/// <summary>
		/// Frame width in pixels for a floating form under the container pane's new design, and the
		/// one-pixel nudge ShowFloating applies to floating positions.
		/// </summary>
		internal const int DefaultBorderSize = 1;
		/// <summary>
		/// Mask of all four sides. BorderSides returns it for floating forms and for docked forms
		/// whose region border is not None, and the WM_NCCALCSIZE handler moves each side set here
		/// inward by BorderSize.
		/// </summary>
		internal const uint DefaultBorderSides = (uint) (ObdelixBorderStyleModifiers.absmLeft |
															ObdelixBorderStyleModifiers.absmTop |
															ObdelixBorderStyleModifiers.absmBottom |
															ObdelixBorderStyleModifiers.absmRight);

		/// <summary>
		/// Handle of the host's app window from AppWindowProperty.WindowHandle. InitProperties
		/// gives fAppWindow this handle unless an emulated window handle is supplied.
		/// </summary>
		internal IntPtr fAppHandle = IntPtr.Zero;
        /// <summary>
        /// Top-level host window. It is used to return focus, to clip regions, for the window
        /// update lock in Activate, and as the parent of floating dock layouts.
        /// </summary>
        IntPtr fHostHandle;
        /// <summary>
        /// Host version copied in InitProperties. DrawBorder, DrawBorderFloating, DoResize and
        /// WndProc branch on exact values of it, and values matched by no case take no special
        /// action.
        /// </summary>
        int fHostVersion;
        /// <summary>
        /// True while the form is registered with the app window's container. ObdelixInject sets
        /// it; ObdelixReject and a successful ObdelixExtract clear it. Many paths refuse to change
        /// properties or store region data depending on it.
        /// </summary>
        internal bool fInjected;
        /// <summary>
        /// Copy of the properties given to InitProperties. GetFutureRegionState and
        /// SetRegionStateByMessage read its window handle and layout, and SetAppWindowProperty
        /// copies it back out.
        /// </summary>
        internal AppWindowProperty fAppWindowProperty;
        /// <summary>
        /// When non-zero, this handle replaces fAppHandle as the handle of fAppWindow, so every
        /// message to the app window goes to it instead.
        /// </summary>
        internal IntPtr fEmulateWindow;
        /// <summary>
        /// Layout the form is placed in, forced to Client for client-layout forms. Nearly every
        /// sizing switch in this class keys on it, and layouts missing from a switch leave the size
        /// untouched.
        /// </summary>
        internal OBDELIXWindowLayout fObdelixLayout;
        /// <summary>
        /// Integer form of ObdelixItemType. The Dock value selects the dock-layout path
        /// (IsDockLayout), and other values gate IsInspector and IsSupportAdjacentWindow.
        /// </summary>
        internal int fItemType;
        internal int fContainerType;
        /// <summary>
        /// 0 lets the user size the form (EnableSize). InitProperties maps any non-zero incoming
        /// value to 2, and when the value is not 0 the sizes come from the form region.
        /// </summary>
        internal int fSplitterStyle;
        /// <summary>
        /// Splitter thickness. InitProperties sets it from GetSplitterSize after normalizing, and
        /// the obdelixSetSplitterSize command sets it raw. SplitterDepth reads it.
        /// </summary>
        int fSplitterSize = 4;
        ObdelixSplitterDepth fSplitterDepth = new ObdelixSplitterDepth(4, 6);
        internal bool FSplitButtonVisible = true;
        /// <summary>
        /// Logical visibility reported by the public Visible property. It stays true from
        /// ShowInternalNormal until Hide even when the region is minimized and the window itself is
        /// hidden.
        /// </summary>
        internal bool fVisible;
        /// <summary>
        /// Private copy of the icon set through Icon at run time. While null, ObdelixGetIcon takes
        /// base.Icon into it on the next read.
        /// </summary>
        internal Icon fIcon;
        internal FormWindowState fWindowState;
        /// <summary>
        /// Position and flags that DoResize applies. The dock branches of SetBoundsCore reuse its x
        /// and y so that a size change does not move the window.
        /// </summary>
        internal WindowsAPI.WINDOWPOS ScreenPos = new WindowsAPI.WINDOWPOS();
        internal FormBorderStyle fFormBorderStyle = FormBorderStyle.None;
        /// <summary>
        /// fUserWidth and fUserHeight hold the user size without the region border. fDefaultWidth
        /// and fDefaultHeight are captured in Initialize and reported for msgGetFormDefaultSize.
        /// </summary>
        internal int fUserHeight = 0, fUserWidth = 0, fDefaultWidth = 0, fDefaultHeight = 0;
        /// <summary>
        /// Handle captured in OnHandleCreated. OBDELIXPostMessage sends to it.
        /// </summary>
        IntPtr thisHandle = IntPtr.Zero;
        /// <summary>
        /// Set by the first InitProperties call. Later calls then keep the user size instead of
        /// resetting it to the defaults.
        /// </summary>
        bool initComplete = false;
        internal int VOffset;
        /// <summary>
        /// Guards DoActivated and DoDeactivate so that each raises its event only on a change.
        /// DoActivated sets it and DoDeactivate clears it.
        /// </summary>
        internal bool ActivateEventFlag = false;
        internal ObdelixContainerPane fContainerPane;
        internal ObdelixContainer fContainer;
        internal ObdelixFormParam FormParam;
        internal ObdelixFormRegion fFormRegion;
        internal ObdelixAppWindow fAppWindow;
        /// <summary>
        /// Shadow window shown beside an expanded floating form under the new design. It is created
        /// on demand by ShowShadowForm and disposed by HideShadowForm.
        /// </summary>
        internal OBDELIXFloatingShadowForm fShadowForm = null;
        internal Color oldBackColor = SystemColors.Control;
        /// <summary>
        /// Delegate to DoPeekMessage created in Initialize. SetPeekMessageHandler marshals it into
        /// the parameter block it passes to the custom hook. Holding it in a field keeps the
        /// delegate reachable as long as the form is.
        /// </summary>
        internal ObdelixPeekMessageHandler peekMessageHandler = null;
        internal ObdelixVisualStyle visualStyle = ObdelixVisualStyle.Default;
        /// <summary>
        /// Drives RegionBorderSize, which UserWidth and UserHeight add back onto the stored sizes.
        /// </summary>
        OBDELIXInternalRegionBorderStyle fRegionBorderStyle = OBDELIXInternalRegionBorderStyle.FixedSingle;
		/// <summary>
		/// When true, MinFormOnContainerWhenShowHeader returns 0, so the header shows even for a
		/// single form in the container.
		/// </summary>
		internal bool AlwaysShowHeader = false;
		/// <summary>
		/// When false, MinFormOnContainerWhenShowHeader returns int.MaxValue, so IsHeaderVisible
		/// can never be true.
		/// </summary>
		bool enableHeader = true;
		internal bool CloseButtonOnHeader = false;
        /// <summary>
        /// Holds a state requested through SetRegionState for a form that is not injected when the
        /// message to the app window fails. ssUnknown means no request is pending.
        /// </summary>
        internal ObdelixInternalRegionState NeededRegionState = ObdelixInternalRegionState.ssUnknown;
        System.ComponentModel.Container components = null;

		/// <summary>
		/// Cached window handle returned by ObdelixHandle. Initialize clears it so that it is
		/// fetched again on the next read.
		/// </summary>
		IntPtr _obdelixHandle = IntPtr.Zero;
        /// <summary>
        /// Initializes a new instance of the OBDELIXForm class.
        /// </summary>
        public OBDELIXForm() {
			// The constructor only sets up the WinForms side: it marks the form as not a client
			// layout and records the resulting BackColor. Initialize must still run before the
			// helper objects exist.
			using (new LogIndent("OBDELIXForm")) {
				InitializeComponent();
				fIsClientLayout = false;
				oldBackColor = BackColor;
			}
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Releases all resources used by the form.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing) {
            // Hosted state is torn down only on explicit disposal and only outside design mode,
            // where Initialize created the helpers.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                    components = null;
                }
                if (!DesignMode) {
                    // A logically visible form is rejected first, because ObdelixReject needs
                    // fAppWindow, fContainer and fContainerPane, which DisposeObdelixObject clears
                    // afterwards.
                    if (fVisible) ObdelixReject();
                    HideShadowForm();
                    DisposeObdelixObject();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private utilites
        /// <summary>
        /// Initializes OBDELIXForm components.
        /// </summary>
        internal void Initialize() {
            // Resets the hosting flags, detaches the window, builds the helper objects and records
            // the default size. Design mode does nothing. It must run before InitProperties, which
            // dereferences fFormRegion, fAppWindow and fContainerPane without checks.
            if (!DesignMode) {
				using (new LogIndent("Initialize")) {
					fSplitterStyle = 0;
					fInjected = false;
					_obdelixHandle = IntPtr.Zero;
					peekMessageHandler = new ObdelixPeekMessageHandler(this.DoPeekMessage);

					// Both the WinForms visibility and the logical fVisible start false, and
					// UserVisible copies fVisible so that LockVisible starts from a matching pair.
					base.AutoSize = false;
					base.Visible = false;
					fVisible = false;
					fIsFloating = false;
					_lockVisible = false;
					UserVisible = fVisible;
					ActivateEventFlag = false;

            // The form never gets a WinForms border. Its frame is sized in the WM_NCCALCSIZE
            // handler and painted by DrawBorder or DrawBorderFloating.
            fFormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Normal;
            fWindowState = FormWindowState.Normal;

					Log.AddMessage("WindowsAPI.SetParent");
					// With a zero parent the window is detached until ShowInternalNormal,
					// ShowOnTop or ShowFloating reparents it.
					try { WindowsAPI.SetParent(this.ObdelixHandle, IntPtr.Zero); } catch (EntryPointNotFoundException) { } // no Windows API (Mono)

					try { // without the Windows API (Mono) the form's parts stay incomplete and it is not subclassed
					// The container pane is built from the container, so
					// CreateObdelixObjectInstances must finish before the theme handler is
					// attached. An override may leave fContainerPane null, hence the check.
					CreateObdelixObjectInstances();

					if (fContainerPane != null)
						fContainerPane.OnThemeChanged += new System.EventHandler(DoThemeChanged);

					Log.AddMessage("fAppWindow.SetAddress(this.ObdelixHandle)");
					// The app window wrapper gets this form's handle before any inject or refresh
					// uses it.
					fAppWindow.SetAddress(this.ObdelixHandle);
					} catch (EntryPointNotFoundException e) { Log.AddWarning("OBDELIXForm.Initialize: " + e.Message); }

					// fIsFloating was cleared above, so the base BorderSize is 0 here. The
					// defaults therefore equal the current Width and Height unless a derived class
					// overrides BorderSize.
					fDefaultWidth = this.Width + BorderSize * 2;
					fDefaultHeight = this.Height + BorderSize * 2;
					// The user size starts at the default. InitProperties resets it to these
					// values again until its first call completes.
					fUserWidth = fDefaultWidth;
					fUserHeight = fDefaultHeight;
				}
            }
        }

        /// <summary>
        /// Base returns false. When a derived class returns true, WndProc answers
        /// obdelixExistCompleteRegion with the result value, as it does for client-layout forms.
        /// </summary>
        internal virtual bool IsSubstInspectorRegion() {
            return false;
        }

        /// <summary>
        /// Sets a 292 by 266 client area with no border and keeps the form out of the taskbar.
        /// AutoScroll lets the client area scroll when the host makes it smaller than its content.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
			this.Name = "OBDELIXForm";
            this.ShowInTaskbar = false;
            this.Text = "OBDELIXForm";
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Returns the CustomHook object that will receive notifications. Must be overridden in descendant classes.
        /// </summary>
        internal virtual OBDELIXCustomHostHook CustomHook {
            // Null in the base. With no hook, SetPeekMessageHandler only allocates and frees its
            // parameter block.
            get { return null; }
        }

        internal ObdelixFormRegion FormRegion {
            get { return fFormRegion; }
        }

        /// <summary>
        /// Asks Windows to recompute the frame without moving, sizing, reordering or activating the
        /// window. WM_NCCALCSIZE and WM_NCPAINT then run again with the current BorderSize and
        /// BorderSides.
        /// </summary>
        internal void BorderChanged() {
            WindowsAPI.SetWindowPosAndRestoreStyle(this.ObdelixHandle, IntPtr.Zero, 0, 0, 0, 0, 
                (int) (WindowsAPI.SWP_NOMOVE | WindowsAPI.SWP_NOSIZE | WindowsAPI.SWP_NOZORDER |
                WindowsAPI.SWP_NOACTIVATE | WindowsAPI.SWP_FRAMECHANGED));
        }

        /// <summary>
        /// Frame width in pixels: 0 while docked, 6 while floating, or DefaultBorderSize (1) while
        /// floating under the container pane's new design.
        /// </summary>
        internal virtual int BorderSize {
            get {
                int result = 0;
                if (IsFloating) {
                    result = 6; 
                    if ((fContainerPane != null) && (fContainerPane.fNewDesign))
                        result = DefaultBorderSize;
                }
                return result;
            }
        }

        /// <summary>
        /// 1 for FixedSingle, 0 for None; any other style value also yields 0.
        /// </summary>
        internal int RegionBorderSize {
            get {
                int result = 0;
                switch (RegionBorderStyle) {
                    case OBDELIXInternalRegionBorderStyle.None:
                        result = 0;
                        break;
                    case OBDELIXInternalRegionBorderStyle.FixedSingle:
                        result = 1;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// The stored height plus the region border top and bottom: FixedSingle with fUserHeight
        /// 200 reads as 202. With no region border but a visible header it adds one pixel instead,
        /// so 200 reads as 201. The setter applies the inverse, so a set followed by a get returns
        /// the same value while border style and header visibility stay the same.
        /// </summary>
        internal int UserHeight {
            get {
                int border = RegionBorderSize;
                if (IsHeaderVisible() && (border == 0))
                    return fUserHeight + 1;
                else
                    return fUserHeight + border * 2;
            }
            set {
                int border = RegionBorderSize;
                if (IsHeaderVisible() && (border == 0))
                    fUserHeight = value - 1;
                else
                    fUserHeight = value - border * 2;
            }
        }

        /// <summary>
        /// Same inverse pair for the width, with the region border on left and right: fUserWidth
        /// 150 under FixedSingle reads as 152, and setting 152 stores 150.
        /// </summary>
        internal int UserWidth {
            get { return fUserWidth + RegionBorderSize * 2; }
            set { fUserWidth = value - RegionBorderSize * 2; }
        }

        /// <summary>
        /// False in the base, so IsSupportAdjacentWindow returns false unless this is overridden.
        /// </summary>
        internal virtual bool OSCConnected {
            get { return false; }
        }

        /// <summary>
        /// A real change refreshes the app window so the layout is recomputed with the new border
        /// width. Assigning the current value does nothing.
        /// </summary>
        internal OBDELIXInternalRegionBorderStyle RegionBorderStyle {
            get { return fRegionBorderStyle; }
            set {
                if (fRegionBorderStyle != value) {
                    Log.AddMessage("Set RegionBorderStyle");
                    fRegionBorderStyle = value;
                    if (fAppWindow != null) {
                        fAppWindow.ObdelixRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Floating forms and docked forms with a FixedSingle region border frame all four sides. A
        /// docked form with no region border frames no side, or only the top while the header is
        /// visible.
        /// </summary>
        internal virtual uint BorderSides {
            get {
                uint result = DefaultBorderSides;
                if (!IsFloating) {
                    if (RegionBorderStyle == OBDELIXInternalRegionBorderStyle.None) {
                        result = (uint)ObdelixBorderStyleModifiers.absmNone;
						if (IsHeaderVisible())
							result = (uint) ObdelixBorderStyleModifiers.absmTop;
					}
				}
                return result;
            }
        }

        /// <summary>
        /// Minimum number of forms in the container for IsHeaderVisible to be true. It is
        /// int.MaxValue when the header is disabled (never shown) and 0 when always shown or
        /// minimized (always shown). Otherwise it is 2, so a lone form has no header. It reads
        /// FormRegion.State, so the region must exist in that last case.
        /// </summary>
        internal int MinFormOnContainerWhenShowHeader {
            get {
				if (!EnableHeader)
					return int.MaxValue;
                if (AlwaysShowHeader)
                    return 0;
                else if (FormRegion.State == ObdelixInternalRegionState.ssMinimized)
					return 0;
				else
					return 2;
            }
        }

		/// <summary>
		/// A change refreshes the app window so that header visibility is recomputed. AppWindow
		/// must already exist when the value changes.
		/// </summary>
		protected virtual bool EnableHeader {
			get {
				return this.enableHeader;
			}
			set {
				if (this.enableHeader != value) {
					this.enableHeader = value;
					this.AppWindow.ObdelixRefresh();
				}
			}
		}

		/// <summary>
		/// Creates object instances of type ObdelixContainerPane, ObdelixContainer and ObdelixAppWindow and contain them
		/// to <see cref="T:ObroVik.Extensions.OBDELIXForm"/> by calling virtual method CreateObjects.
		/// </summary>
		internal virtual void CreateObdelixObjectInstances() {
			// The container pane takes the container in its constructor, so the container is built
			// before it. DisposeObdelixObject releases these in reverse order.
			using (new LogIndent("CreateObdelixObjectInstances")) {
				fFormRegion = new ObdelixFormRegion(this);
				fAppWindow = new ObdelixAppWindow(this);

				fContainer = new ObdelixContainer(this);

				fContainerPane = new ObdelixContainerPane(fContainer);
			}
        }
        /// <summary>
        /// Destroys object that was created with <see cref="M:ObroVik.Extensions.OBDELIXForm.CreateObdelixObjectInstances"/> method call.
        /// </summary>
        internal virtual void DisposeObdelixObject() {
            // Disposes pane, container and app window in that order and nulls each field, so
            // repeated calls do nothing. The form region is only dropped, not disposed.
            if (fContainerPane != null) {
                fContainerPane.Dispose();
                fContainerPane = null;
            }
            if (fContainer != null) {
                fContainer.Dispose();
                fContainer = null;
            }
            if (fAppWindow != null) {
                fAppWindow.Dispose();
                fAppWindow = null;
            }
            if (fFormRegion != null)
                fFormRegion = null;
        }

        bool ChildMode {
            // Adds or removes WS_CHILD on the live window when the value changes. It starts true
            // because CreateParams always creates the window with WS_CHILD.
            get { return childMode; }
            set {
                if (childMode != value) {
                    childMode = value;
                    if (childMode)
                        WindowsAPI.SetWinAPIProperty(this.ObdelixHandle, WindowsAPI.WindowStyles.WS_CHILD);
                    else
                        WindowsAPI.UnSetWinAPIProperty(this.ObdelixHandle, WindowsAPI.WindowStyles.WS_CHILD);
                }
            }
        }
        bool childMode = true;

        protected override CreateParams CreateParams {
            get {
                // Replaces the base style entirely: the window is created as a child that clips
                // siblings and children, with none of the caption, frame or popup style bits a
                // Form normally gets.
                fCreateParams = base.CreateParams;
                fCreateParams.Style =                    
                    ((int)WindowsAPI.WindowStyles.WS_CHILD | (int)WindowsAPI.WindowStyles.WS_CLIPSIBLINGS | (int)WindowsAPI.WindowStyles.WS_CLIPCHILDREN);

                return fCreateParams;
            }
        }

        CreateParams fCreateParams = new CreateParams();

        internal virtual void DrawBorder() {
            // Paints the docked frame through the container pane, simple for host versions 9 and
            // 10 and themed for 11, 12 and 14. Other versions draw nothing. Because the base
            // BorderSize is non-zero only while floating, this normally draws only for a floating
            // form.
            if (BorderSize > 0) {
                switch (fHostVersion) {
                    case 9:  case 10:
                        fContainerPane.DrawFrameAPI(this.ObdelixHandle, BorderSize,
                                                    DrawMode.drwSimple,
                                                    2u, BorderSides);
                        break;
                    case 11: case 12: case 14:
                        fContainerPane.DrawFrameAPI(this.ObdelixHandle, BorderSize,
                                                    DrawMode.drwThemed,
                                                    2u, BorderSides);
                        break;
                }
            }
        }

        internal void DrawBorderFloating() {
            // Paints the frame into the window DC. Under the new design the container pane draws
            // it; otherwise the band between the window edge and the client area is filled and
            // outlined here.
            if ((fContainerPane != null) && (fContainerPane.fNewDesign)) {
                fContainerPane.DrawWindowFrame(this.ObdelixHandle);
            }
            else {
            // A system color and a slightly darker control color are the defaults. Host versions
            // 11, 12 and 14 replace both with the container pane's item colors.
            Color borderColor = Utils.GetSystemColor(16);
            Color backColor = Utils.DarkerColor(SystemColors.Control, 3);
            TaskItemColor tiColor = fContainerPane.fItemColor;
            if (fHostVersion == 11 || fHostVersion == 12 || fHostVersion == 14) {
                borderColor = tiColor.Border;
                backColor = tiColor.Background;
            }

            IntPtr hdc = WindowsAPI.GetWindowDC(this.ObdelixHandle);
            Graphics graph = Graphics.FromHdc(hdc);
            WindowsAPI.RECT wndRect;
            WindowsAPI.GetWindowRect(this.ObdelixHandle, out wndRect);
            // A window DC's origin is the window's top-left corner, so the screen rectangle is
            // shifted to start at (0,0).
            WindowsAPI.OffsetRect(ref wndRect, -wndRect.Left, -wndRect.Top);
            Rectangle innerRect = WindowsAPI.GetNetRect(wndRect);
            int borderSize = this.BorderSize;
            // innerRect becomes the client area: a 200 by 100 window with a 6-pixel border gives
            // 188 by 88 at (6,6).
            innerRect.Inflate(-borderSize, -borderSize);

            Region reg = new Region(WindowsAPI.GetNetRect(wndRect));
            SolidBrush brush = new SolidBrush(backColor);
            Pen pen = new Pen(borderColor);
            try {
                // Excluding the inner rectangle leaves only the border band, so the fill never
                // paints over the client area.
                reg.Exclude(innerRect);
                graph.FillRegion(brush, reg);

                // The outer outline is one pixel narrower and shorter than the window because
                // DrawRectangle covers width plus one pixels. The inner outline lies one pixel
                // outside the client area.
                Rectangle outerRect = new Rectangle(wndRect.Left, wndRect.Top,
                                                    wndRect.Right - wndRect.Left - 1,
                                                    wndRect.Bottom - wndRect.Top - 1);
                graph.DrawRectangle(pen, outerRect);
                outerRect = new Rectangle(innerRect.Left - 1, innerRect.Top - 1,
                                                    innerRect.Width + 1, innerRect.Height + 1);
                graph.DrawRectangle(pen, outerRect);
                // Host versions 9 and 10 add white lines inset one and four pixels from the window
                // edge.
                if (fHostVersion == 9 || fHostVersion == 10) {
                    pen.Color = Color.White;
                    outerRect = new Rectangle(wndRect.Left, wndRect.Top,
                                                    wndRect.Right - wndRect.Left - 1,
                                                    wndRect.Bottom - wndRect.Top - 1);
                    outerRect.Inflate(new Size(-1, -1));
                    graph.DrawRectangle(pen, outerRect);
                    outerRect.Inflate(new Size(-3, -3));
                    graph.DrawRectangle(pen, outerRect);
                }
            }
            finally {
                // GDI+ objects are disposed first and the window DC is released last, since the
                // Graphics object was created from that DC.
                if (pen != null)
                    pen.Dispose();
                if (brush != null)
                    brush.Dispose();
                if (reg != null)
                    reg.Dispose();
                if (graph != null)
                    graph.Dispose();
                WindowsAPI.ReleaseDC(this.ObdelixHandle, hdc);
            }
            }
        }

        Icon defaultIcon = null;
        internal Icon DefaultIcon {
            get {
                // Reads the non-public static DefaultIcon property of Form through reflection once
                // and caches the result for later calls.
                if (defaultIcon == null) {
                    Type formType = typeof(Form);
                    defaultIcon = (Icon)formType.InvokeMember("DefaultIcon", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.GetProperty, null, null, null);
                }
                return defaultIcon;
            }
        }

        internal virtual ObdelixInternalRegionState DefaultRegionState {
            get {
                return ObdelixInternalRegionState.ssNormal;
            }
        }

        Bitmap fIconImage = null;
        internal Bitmap IconImage {
            get {
                // Converts the icon to a bitmap on first use and caches it. While there is no icon
                // or ShowIcon is false it stays null and is checked again on the next call.
                // ObdelixSetIcon disposes the cache so that a new icon is picked up.
                if (fIconImage == null)
                    if (Icon != null && ShowIcon)                        
                        fIconImage = Icon.ToBitmap();
                return fIconImage;
            }
        }

        internal virtual IntPtr PositionInZOrder {
            get { return (IntPtr)0; }
        }

        /// <summary>
        /// Saved copy of fVisible that LockVisible stores on lock and restores on unlock.
        /// </summary>
        internal bool UserVisible = false;

        #region Lock visible

        bool _lockVisible = false;

        /// <summary>
        /// While locked, the Visible setter only records the new value in fVisible without showing
        /// or hiding. Locking saves fVisible into UserVisible, and unlocking restores fVisible from
        /// it, discarding any value set while locked. Initialize clears the lock.
        /// </summary>
        internal bool LockVisible {
            get {
                return _lockVisible;
            }
            set {
                if (_lockVisible != value) {
                    _lockVisible = value;
                    if (value) {
                        UserVisible = fVisible;
                    }
                    else {
                        fVisible = UserVisible;
                    }
                }
            }
        }

        #endregion

        #region Virtual
        /// <summary>
        /// Flag to prevent Minimize event raising.
        /// </summary>
        internal bool EnableMinimizeRegion() {
            return true;
        }
        /// <summary>
        /// Flag to prevent the drag-over-minimized event raising.
        /// </summary>
        internal virtual bool EnableOverDragMinimizeEvent() {
            return true;
        }

        internal bool EnableSize {
            // The user may size the form only when fSplitterStyle is 0. Otherwise sizes come from
            // the form region, as in InitProperties, RegionParamStore and SendFormContainer.
            get { return fSplitterStyle == 0; }
        }

        internal ObdelixSplitterDepth SplitterDepth {
            get {
                // Both depths start as fSplitterSize, and Collapsed is then raised to 6 when the
                // size is smaller: a size of 4 gives Normal 4 and Collapsed 6, while a size of 8
                // gives 8 for both.
                ObdelixSplitterDepth result = new ObdelixSplitterDepth( fSplitterSize, fSplitterSize);
                if (fSplitterSize < 6)
                    result.Collapsed = 6;
                return result;
            }
        }

        internal bool Injected {
            get { return fInjected; }
        }

        internal bool IsClientLayout {
            get { return fIsClientLayout; }
        }

        internal bool IsFloating {
            get { return fIsFloating; }
        }

        internal bool fIsClientLayout = false;
        bool fIsFloating = false;

        internal IntPtr ObdelixHandle {
            get {
                // Reading Handle creates the window if it does not exist yet. The value is cached,
                // so a recreated handle is not seen until Initialize clears the cache.
                if (_obdelixHandle == IntPtr.Zero) {
                    _obdelixHandle = this.Handle;
                }
                return _obdelixHandle;
            }
        }
        #region Windows control events

        /// <summary>
        /// Called when this window, which is embedded in another region, 
        /// is resized by a call from <see cref="T:ObroVik.Extensions.ObdelixFormRegion"/>
        /// </summary>
        internal void DoResize() {
            // Applies ScreenPos, which must be filled before the call, then repaints by host
            // version. Versions 15 and 16 refresh unless docked, 14 always refreshes, and 12 posts
            // a dock update when the container pane asks for one. Other versions only move.
            WindowsAPI.SetWindowPosAndRestoreStyle(this.ObdelixHandle, IntPtr.Zero,
                                ScreenPos.x, ScreenPos.y, ScreenPos.cx,
                                ScreenPos.cy, ScreenPos.flags);

            switch (fHostVersion) {
                case 15: case 16:
                    if (!IsDockLayout())
                        this.Refresh();
                    break;
                case 14:
                    this.Refresh();
                    break;
                case 12:
                    // The flag is cleared right after posting, so one obdelixDockUpdate is queued
                    // per request. WndProc handles it on a later pass through UpdateDockLayout.
                    if (fContainerPane.fNeedDockUpdate) {
                        WindowsAPI.PostMessage(this.ObdelixHandle, (int)SubclassMessages.msgObdelixCommand,
                            (IntPtr)(int)ObdelixCommand.obdelixDockUpdate, IntPtr.Zero);
                        fContainerPane.fNeedDockUpdate = false;
                    }
                    break;
            }
        }
		
        internal virtual void OnActivated() {
            // Raises Activated only when a handler is attached, inside an event-raising scope with
            // the LockRegionState option. DoActivated calls this once per activation, after the
            // container pane refresh.
            if (Activated != null)
				using (new OBDELIXEventRaising("Activated", (EventOptions.LockRegionState))) 
					Activated(this, new System.EventArgs());
		}

        /// <summary>
        /// Called when the window becomes placed on top of 
        /// other windows embedded in the Outlook application namespace.
        /// </summary>
        internal void DoActivated() {
            // Acts only for a logically visible form and only once until DoDeactivate runs. It
            // resets the splitter through UpdateCTPParam, marks the form active, refreshes the
            // container pane and raises Activated. The flag is set before the event, so a handler
            // that triggers another activation raises nothing again.
            if (Visible) {
                if (!ActivateEventFlag) {
                    UpdateCTPParam(ADXCTPUpdateParamType.SetSplitter, 0);
                    ActivateEventFlag = true;
					if (fContainerPane != null)
						fContainerPane.ContainerRefresh(ObdelixRefreshKind.LighReset, !fInjected, ObdelixHandle);
                    OnActivated();
                }
            }
        }

        /// <summary>
        /// Called when the window is no longer placed on top of 
        /// other windows embedded in the Outlook application namespace.
        /// </summary>
        internal void DoDeactivate() {
            // Mirror of DoActivated: the flag is cleared before the refresh and the event. A form
            // that was never activated, or is not logically visible, raises nothing.
            if (Visible) {
                if (ActivateEventFlag) {
                    ActivateEventFlag = false;
					if (fContainerPane != null)
						fContainerPane.ContainerRefresh(ObdelixRefreshKind.LighReset, !fInjected, ObdelixHandle);
                    if (Deactivate != null)
						using (new OBDELIXEventRaising("Deactivate", (EventOptions.LockRegionState))) 
							Deactivate(this, new System.EventArgs());
                }
            }
        }

        internal void DoKeyDown(System.Windows.Forms.KeyEventArgs e) {
            // Routes keys received through the host into the protected OnKeyDown, so KeyDown
            // handlers on the form run.
            OnKeyDown(e);
        }

        internal void DoKeyUp(System.Windows.Forms.KeyEventArgs e) {
            // Same routing for key releases into OnKeyUp.
            OnKeyUp(e);
        }

        internal virtual void DoInstanceFocused(bool focused) {
            // Maps focus changes onto the OnOBDELIXEnter and OnOBDELIXLeave hooks. The
            // InstanceFocused setter calls it only when the value changes.
            if (focused) OnOBDELIXEnter();
            else OnOBDELIXLeave();
        }

        internal void DoInternalDragOverMinimized(ref ObdelixDragOverMinimizedParams DragParams) {
            // Converts the native drag parameters into WinForms types, wrapping the COM data
            // object only when its pointer is non-zero, otherwise passing null. It calls
            // OnDragOverMinimized and copies the chosen effect and expand flag back, and WndProc
            // writes the structure back to lParam.
            IDataObject ido = null;
            if (DragParams.DataObject != IntPtr.Zero)
                ido = new DataObject(Marshal.GetObjectForIUnknown(DragParams.DataObject));
            DragDropEffects effect = (DragDropEffects)DragParams.Effect;
            bool expand = DragParams.Expand;
            this.OnDragOverMinimized(ido, DragParams.KeyState, WindowsAPI.GetNetPoint(DragParams.pt), 
                ref effect, ref expand);
            DragParams.Expand = expand;
            DragParams.Effect = (int)effect;
            ido = null;
        }

        bool DoPeekMessage(ref WindowsAPI.MSG lpMsg, IntPtr hWindow, bool Unicode) {

            // Native peek callback. It wraps the raw MSG in a Message for OnPeekMessage and writes
            // the possibly changed fields back only when the override returns true; a false result
            // leaves the MSG untouched.
            Message m = Message.Create(lpMsg.hwnd, (int)lpMsg.message, lpMsg.wParam, lpMsg.lParam);
            bool result = OnPeekMessage(ref m, hWindow, Unicode);
            if (result) {
                lpMsg.hwnd = m.HWnd;
                lpMsg.message = (uint)m.Msg;
                lpMsg.wParam = m.WParam;
                lpMsg.lParam = m.LParam;
            }
            return result;
        }

        protected virtual bool OnPeekMessage(ref Message msg, IntPtr hWindow, bool Unicode) {
            // Base returns false, so every message passes unchanged unless a derived class handles
            // it.
            return false;
        }

        protected void SetPeekMessageHandler(bool connect, int flags) {

            // Registers or unregisters the peek delegate with the custom hook, passing a temporary
            // unmanaged copy of the handler parameter. Without a hook nothing is sent. The block
            // is freed as soon as the synchronous calls return.
            OBDELIXPeekMessageHandlerParam p = new OBDELIXPeekMessageHandlerParam();
            p.handler = peekMessageHandler;
            p.reserved = UIntPtr.Zero;
            IntPtr param = Marshal.AllocHGlobal(Marshal.SizeOf(p));
            Marshal.StructureToPtr(p, param, false);

            OBDELIXCustomHostHook customHook = this.CustomHook;
            if (customHook != null) {
                // Keyboard hooks are enabled when bit 0 of flags is clear: flags 0 enables them
                // and flags 1 disables them.
                customHook.EnableHooks(OBDELIXEnabledHooks.keyboard, ((flags & 0x1) == 0));
                if (connect)
                    customHook.AdvancedCommand(OBDELIXAdvCommand.RegisterMainLoopHandler, param);
                else
                    customHook.AdvancedCommand(OBDELIXAdvCommand.UnregisterMainLoopHandler, param);
            }

            Marshal.FreeHGlobal(param);
        }

        /// <summary>
        /// Empty in the base, so the effect and expand values go back as they came in.
        /// </summary>
        internal virtual void OnDragOverMinimized(IDataObject dataObject, int keyState, Point pt, ref DragDropEffects effect, ref bool expand) {
        }

        internal bool InstanceFocused {
            get { return fInstanceFocused; }
            // A new value refreshes the container pane and then calls DoInstanceFocused. Assigning
            // the current value is ignored. WndProc sets this from obdelixFormFocused.
            set {
                if (fInstanceFocused != value) {
                    fInstanceFocused = value;
					if (fContainerPane != null)
						fContainerPane.ContainerRefresh(ObdelixRefreshKind.LighReset, !fInjected, ObdelixHandle);
                    DoInstanceFocused(fInstanceFocused);

                }
            }
        }
        bool fInstanceFocused = false;
        #endregion
        internal virtual void OffsetFormPosition(OBDELIXWindowLayout layout) {
        }

        internal virtual bool IsInspector() {
            // True for item types from OlMailInspector to OlReportInspector inclusive, plus the
            // single Ol10651066 value. This relies on the numeric order of the enum.
            return ((ItemType >= (int)ObdelixItemType.OlMailInspector) &&
                (ItemType <= (int)ObdelixItemType.OlReportInspector)) ||
                (ItemType == (int)ObdelixItemType.Ol10651066);
        }

        internal virtual bool IsRegionStateAllowed(ObdelixInternalRegionState state) {
            // Base allows every state. WndProc uses this to answer obdelixExistAllowedRegionState.
            return true;
        }

        internal virtual bool IsSupportAdjacentWindow() {
            // Only mail, default inspector, contact and appointment items on host version 11 or
            // later take the answer from OSCConnected; all others get false. ObdelixReject uses
            // this to choose between disconnecting the controller and refreshing the app window.
            if (((fItemType == (int)ObdelixItemType.OlMail) ||
                 (fItemType == (int)ObdelixItemType.OlDefaultInspector) ||
                 (fItemType == (int)ObdelixItemType.OlContact) || 
                 (fItemType == (int)ObdelixItemType.OlAppointment)) && fHostVersion >= 11) 

                return OSCConnected;
            return false;
        }
        #endregion
        internal bool IsHeaderVisible() {
            // The header shows when the container holds at least MinFormOnContainerWhenShowHeader
            // forms: with the usual threshold of 2, one form hides it and two show it. The result
            // is false while the container does not exist.
            bool result = false;
            if (fContainer != null) {
                result = fContainer.Count >= MinFormOnContainerWhenShowHeader;
            }
            return result;
        }
        internal bool IsSplitterVisible() {
            // No splitter for dock layouts, nor for the Client layout unless the form itself is a
            // client-layout form.
            if ((IsDockLayout()) || ((fObdelixLayout == OBDELIXWindowLayout.Client) && (!IsClientLayout)))
                return false;
            else
                return true;
        }

        internal bool IsDockLayout() {
            return fItemType == (int)ObdelixItemType.Dock;
        }

        internal bool IsRedesignSupport(int version) {
            // Only the header-indent feature is reported as supported. WndProc answers
            // msgRedesignSupport with this, and ShowFloating asks the container the same question.
            return version == (int)ObdelixRedesignCommand.obdelixHeaderIndent;
        }

        #region ContainerForm utilites
        internal void InitFormParamStructure() {
            // Refreshes FormParam from the current form and app window before each message that
            // carries it. List and Count are reset here and filled in by SendFormContainer.
            FormParam.Caption = this.Text;
            FormParam.FormHandle = this.ObdelixHandle;
            FormParam.AppHandle = fAppWindow.Handle;
            FormParam.NewWindowProc = fAppWindow.NewWindowProc;
            FormParam.OldWindowProc = fAppWindow.OldWindowProc;
            FormParam.Layout = ObdelixLayout;
            FormParam.ItemType = ItemType;
            FormParam.Count = 0; FormParam.List = IntPtr.Zero;
            FormParam.MainPos = fAppWindow.MainPos;
        }

        /// <summary>
        /// Registers the form with the app window's container and takes over its procedure. It does
        /// nothing when already injected or without a handle. The app window first returns to its
        /// old procedure, then msgAddForm is sent. Only a reply other than the result value goes on
        /// to read the main position, install the new procedure and set fInjected; a reply equal to
        /// it leaves the form not injected. An exception restores the procedure before it
        /// propagates.
        /// </summary>
        internal void ObdelixInject() {
            Log.AddMessage("ObdelixInject");
            using (new LogIndent(string.Format("OBDELIXForm[{0}][{1:X}].ObdelixInject", this.Text, (ulong)(long)this.Handle))) 
            {
                if (!fInjected) {
                    fInjected = false;
                    bool bCanInject = false;
                    if (this.ObdelixHandle == IntPtr.Zero) {
                        return;
                    }

                    fAppWindow.SetCurrentProcToOldWindowProc();
                    InitFormParamStructure();
                    try {

                        int result = (int)SendFormContainer(SubclassMessages.msgAddForm, fFormRegion.State);

                        if (result != (int)SubclassMessages.msgResultValue) {
                            SendQueryGetMainPos((int)SubclassMessages.msgGetAppWindowPos);

                            // msgSetLatestProc is tried only when the layout fits the global
                            // order: vertical order accepts Left, Right and Client, and horizontal
                            // order accepts Top, Bottom and Client.
                            switch (Utils.OrderLayout) {
                                case OBDELIXOrdersLayout.olVTotal:
                                    if (fObdelixLayout == OBDELIXWindowLayout.Left ||
                                        fObdelixLayout == OBDELIXWindowLayout.Right ||
                                        fObdelixLayout == OBDELIXWindowLayout.Client) bCanInject = true;
                                    break;
                                case OBDELIXOrdersLayout.olHTotal:
                                    if (fObdelixLayout == OBDELIXWindowLayout.Bottom ||
                                        fObdelixLayout == OBDELIXWindowLayout.Top ||
                                        fObdelixLayout == OBDELIXWindowLayout.Client) bCanInject = true;
                                    break;
                            }

                            // ConnectController is the left operand, so it always runs. If it
                            // connects, or the layout does not fit, the new procedure is installed
                            // directly. Otherwise msgSetLatestProc is sent first, and the direct
                            // install happens only if that message is not acknowledged with the
                            // result value.
                            if (!fContainerPane.ConnectController() && bCanInject) {
                                int result2 = (int)SendMessageToAppWindowWithOldWindowProc(
                                                    (int)SubclassMessages.msgSetLatestProc, fAppWindow.NewWindowProc);
                                if (result2 != (int)SubclassMessages.msgResultValue) {
                                    fAppWindow.SetNewWindowProc();
                                }
                            }
                            else {
                                fAppWindow.SetNewWindowProc();
                            }

                            fInjected = true;
                        }
                    }
                    catch (Exception e) {
                        fAppWindow.RestoreWndProc();
                        fInjected = false;
                        throw e;
                    }
                    // Any attempt that does not throw refreshes the app window, so the layout
                    // reflects the container whether or not the form was added.
                    fAppWindow.ObdelixRefresh();
                }
            }
        }

		internal void ObdelixReject()
		{
            // Removes the form from the app window's container while window updates of the app
            // window's parent are locked. For an injected form, the reply to msgGetContainerForm
            // picks the path. Any value other than msgNoneValue restores or swaps the app window
            // procedure. msgNoneValue makes a remaining form take over through ObdelixExtract. The
            // lock is released in finally even on failure.
            Log.AddMessage("ObdelixReject");

			using (new LogIndent(string.Format("OBDELIXForm[{0}][{1:X}].ObdelixReject", this.Text, (ulong)(long)this.Handle))) 
			{
				try
				{
					ObdelixLockWindowUpdate(fAppWindow.Parent);

					InitFormParamStructure();
					// The index is taken before msgDeleteForm so the same slot can be extracted
					// afterwards. It stays -1 without a container, and ObdelixExtract ignores
					// negative indexes.
					int indexForm = -1;
					if (fContainer != null)
						indexForm = fContainer.GetIndex(FormParam);
				
					SendFormContainer(SubclassMessages.msgDeleteForm, fFormRegion.State);

					if (fInjected) {
						int result = (int)SendFormContainer(SubclassMessages.msgGetContainerForm, fFormRegion.State);
						bool needRestoring = (result == (int)SubclassMessages.msgNoneValue);
						if (!needRestoring) {

							// While the app window still runs this form's new procedure, the main
							// position goes through the old procedure and the old procedure is
							// restored. Otherwise the wrapper's IntSwapWndProc is used.
							if (fAppWindow.CurrentProcEqualMyNewProc()) {
								CallWindowProcWithMainPos(fAppWindow.OldWindowProc, fAppWindow.Handle,
									(int)SubclassMessages.msgSetMainPos, ref fAppWindow.MainPos);
								fAppWindow.RestoreWndProc();
							}
							else
								fAppWindow.IntSwapWndProc();

						}
						else
						{
                            // The form at the saved index is extracted, or the first one if the
                            // index is now past the end: with index 2 and two remaining forms,
                            // index 0 is extracted. An index of -1 is passed through and ignored.
                            // If at most one form remains afterwards, the list is cleared and the
                            // pane hidden.
                            if (fContainer.Count > 0)
                            {
                                if (indexForm < fContainer.Count)
                                    ObdelixExtract(indexForm);
                                else
                                    ObdelixExtract(0);
                                if (fContainer.Count <= 1)
                                {
                                    fContainer.ClearListForm();
                                    fContainerPane.Hide();
                                }
                            }
                            else
                                fAppWindow.IntSwapWndProc();
						}
					}

					// Cleared on every path, including a form that was never injected.
					fInjected = false;

					if (IsSupportAdjacentWindow())
						fContainerPane.DisconnectController();
					else
						fAppWindow.ObdelixRefresh();

					// Runs last, after the container and procedure changes above.
					fContainerPane.DoAfterResize();
				}
				finally
				{
					ObdelixLockWindowUpdate(IntPtr.Zero);
				}
			}
		}

        internal void ObdelixExtract(int index) {
            // Gives the container role to the form at index. Its stored old procedure is set
            // through msgSetOldProc, the app window gets a new procedure through msgSetNewProc or
            // by swapping, the pane's controller moves to that form, and msgSetContainer hands
            // over the container with a region state.
            Log.AddMessage("OBDELIXForm.ObdelixExtract");
            if (index < 0) return;

            // ContainerForm is fContainer, so this also protects the Count check below.
            if (ContainerForm == null) return;
            // The index must be below Count: index 2 needs at least three forms.
            if (fContainer.Count < index + 1) return;

            ObdelixLockWindowUpdate(fAppWindow.Parent);
            try {
                InitFormParamStructure();

                // This return still runs the finally block, so the window update lock is released.
                if (fContainer[index] == null) return;
                ObdelixContainerForm cForm = (ObdelixContainerForm)fContainer[index];
                int result = (int)SendMessageWithNewAndOldWindowProc(cForm.Param.FormHandle, (int)SubclassMessages.msgSetOldProc,
                    IntPtr.Zero, ref fAppWindow.OldWindowProc);
                if (result == (int)SubclassMessages.msgResultValue) {
                
                    int result2 = (int)SendMessageWithNewAndOldWindowProc(fAppWindow.Handle, (int)SubclassMessages.msgSetNewProc,
                        fAppWindow.NewWindowProc, ref cForm.Param.NewWindowProc);
                    // When the receiving form does not acknowledge msgSetNewProc, the main
                    // position is passed to its new procedure and the procedures are swapped.
                    // SwapController gets 1 as its second argument when that swap fails.
                    if (result2 != (int)SubclassMessages.msgResultValue) {                        
                        CallWindowProcWithMainPos(cForm.Param.NewWindowProc, fAppWindow.Handle,
                            (int)SubclassMessages.msgSetMainPos, ref fAppWindow.MainPos);
                        if (fAppWindow.SwapWndProc(cForm.Param.NewWindowProc, fAppWindow.NewWindowProc))
                            fContainerPane.SwapController(cForm.Param.FormHandle, IntPtr.Zero, IntPtr.Zero);
                        else 
                            fContainerPane.SwapController(cForm.Param.FormHandle, (IntPtr)1, IntPtr.Zero);
                    }
                    else
                        fContainerPane.SwapController(cForm.Param.FormHandle, IntPtr.Zero, IntPtr.Zero);

                    ObdelixInternalRegionState regionState = fFormRegion.State;
                    // A minimized state is passed on only if the receiving form answers
                    // msgSupportMinimize with the result value; otherwise it receives ssNormal.
                    if (fFormRegion.State == ObdelixInternalRegionState.ssMinimized) {
                        IntPtr res = SubclassMessages.msgSupportMinimize.SendMessage(cForm.Param.FormHandle, IntPtr.Zero, IntPtr.Zero);
                        if (res != (IntPtr)SubclassMessages.msgResultValue)
                            regionState = ObdelixInternalRegionState.ssNormal;
                    }

                    int result3 = (int)SendFormContainer(SubclassMessages.msgSetContainer, regionState);

                    // Once the receiving form accepts the container, this form stops being
                    // injected, leaves the top and clears its own container list.
                    if (result3 == (int)SubclassMessages.msgResultValue) {
                         fInjected = false;
                         this.HideOfTop();
                         fContainer.Clear();
                    }
                    fAppWindow.ObdelixRefresh();
                }
            }
            finally {
                ObdelixLockWindowUpdate(IntPtr.Zero);
            }
        }

        internal void ObdelixSwapWndProc(IntPtr Handle) {
        }

        internal virtual void AppWindowUpdateChild() {
        }

        internal void HighlightInternal(uint interval, uint period) {

            // Sends an obdelixBlinking command to the app window with interval, period, form
            // handle and layout in a temporary unmanaged block. The block is freed after the
            // synchronous send. Without an app window nothing is sent.
            ObdelixBlinkingParam _param = new ObdelixBlinkingParam();
            _param.Reserved = 0;
            _param.Interval = interval;
            _param.Period = period;
            _param.FormHandle = this.Handle;
            _param.Layout = ObdelixLayout;

            IntPtr param = Marshal.AllocHGlobal(Marshal.SizeOf(_param));
            Marshal.StructureToPtr(_param, param, false);
            if (fAppWindow != null)
                SubclassMessages.msgObdelixCommand.SendMessage(fAppWindow.Handle, (IntPtr)(int)ObdelixCommand.obdelixBlinking, param);

            Marshal.FreeHGlobal(param);
        }

        internal void SetFocusToHost() {
            WindowsAPI.SetForegroundWindow(fHostHandle);
        }

        internal virtual Color GetBackColor() {
            // Returns the current BackColor in the base. Theme code assigns its result to
            // BackColor whenever UseOfficeThemeBackColor is true, so an override decides the
            // themed color.
            return this.BackColor;
        }

        internal virtual bool UseOfficeThemeBackColor() {
            // True in the base. When overridden to false, DoThemeChanged, UpdateColor and
            // ShowInternalNormal leave BackColor alone.
            return true;
        }

        /// <summary>
        /// Last candidate size computed by VerifyConstraints.
        /// </summary>
        Size verifySize = new Size();

        internal bool VerifyConstraints(Point splitPos) {
            // Computes the client size the form would get if the splitter moved by splitPos, and
            // lets OnOBDELIXSplitterMove accept or reject it. The sign depends on the splitter's
            // edge: for Left a move of +20 widens a 200-pixel form to 220, and for Right the same
            // move narrows it to 180. Client and other layouts pass the size unchanged.
            Size frmSize = ClientSize;
            switch (ObdelixLayout) {
                case OBDELIXWindowLayout.Left:
                case OBDELIXWindowLayout.DockLeft:
                    frmSize.Width += splitPos.X;
                    break;
                case OBDELIXWindowLayout.Right:
                case OBDELIXWindowLayout.DockRight:
                    frmSize.Width -= splitPos.X;
                    break;
                case OBDELIXWindowLayout.Top:
                case OBDELIXWindowLayout.DockTop:
                    frmSize.Height += splitPos.Y;
                    break;
                case OBDELIXWindowLayout.Bottom:
                case OBDELIXWindowLayout.DockBottom:
                    frmSize.Height -= splitPos.Y;
                    break;
            }
            verifySize = frmSize;
            return OnOBDELIXSplitterMove(frmSize);
        }

        internal void DoThemeChanged(object sender, System.EventArgs args) {
            // Handler for the container pane's theme change. It takes the themed back color when
            // allowed, notifies UpdateCTPParam, invalidates the window and redraws the frame.
            if (UseOfficeThemeBackColor())
                this.BackColor = GetBackColor();
            UpdateCTPParam(ADXCTPUpdateParamType.ThemeChanged, 0);
            WindowsAPI.Invalidate(this.ObdelixHandle);
            DrawBorder();
        }

        internal virtual RegistryKey ObdelixRegistryKey() {
            return null;
        }

        internal static string StateKeyValue {
            get { return "_State"; }
        }
        internal static string SizeKeyValue {
            get { return "_Size"; }
        }
        internal virtual ObdelixInternalRegionState GetDefaultRegionState() {
            return ObdelixInternalRegionState.ssNormal;
        }

        internal virtual ObdelixVisualStyle GetVisualStyle() {
            return visualStyle;
        }

        protected virtual int GetSplitterSize() {
            // InitProperties runs this value through Utils.NormalizeSplitterSize before storing it
            // in fSplitterSize.
            return 4;
        }

        internal void SetUserSize( int ASize) {
            // Stores ASize in the dimension the layout lets the user change: width for left and
            // right layouts, height for top and bottom. Client and other layouts ignore it. The
            // value goes through UserWidth or UserHeight, so the region border is removed before
            // storing.
            switch (this.ObdelixLayout) {
                case OBDELIXWindowLayout.Left:
                case OBDELIXWindowLayout.Right:
                case OBDELIXWindowLayout.DockLeft:
                case OBDELIXWindowLayout.DockRight:
                    this.UserWidth = ASize;
                    break;
                case OBDELIXWindowLayout.Top:
                case OBDELIXWindowLayout.Bottom:
                case OBDELIXWindowLayout.DockTop:
                case OBDELIXWindowLayout.DockBottom:
                    this.UserHeight = ASize;
                    break;
            }
        }

        internal void GetUserSize( ref int ASize) {
            // Reverse of SetUserSize, returning the bordered width or height. Client gives 0, and
            // any other layout leaves ASize as passed in.
            switch (this.ObdelixLayout) {
                case OBDELIXWindowLayout.Left:
                case OBDELIXWindowLayout.Right:
                case OBDELIXWindowLayout.DockLeft:
                case OBDELIXWindowLayout.DockRight:
                    ASize = this.UserWidth;
                    break;
                case OBDELIXWindowLayout.Top:
                case OBDELIXWindowLayout.Bottom:
                case OBDELIXWindowLayout.DockTop:
                case OBDELIXWindowLayout.DockBottom:
                    ASize = this.UserHeight;
                    break;
                case OBDELIXWindowLayout.Client:
                    ASize = 0;
                    break;
            }
        }

        internal int GetCTPSize() {
            // Size to request for the dock pane, starting from the region size, or from the user
            // size when EnableSize. In normal state it adds the pane offset on the docked edge and
            // the splitter depth, plus the header height for top and bottom: DockTop with size
            // 200, top offset 2, splitter 4 and header 20 gives 226. In other states a dock side
            // gets the header height plus both offsets on that axis. Non-dock layouts get the base
            // size.
            int size = this.FormRegion.Size;
            if (EnableSize) GetUserSize( ref size);
            int htHeight = 0;
            OBDELIXRect offset = new OBDELIXRect();
            if (fContainerPane != null) {
                offset = fContainerPane.PaneOffset;
				if (IsHeaderVisible())
                	htHeight = fContainerPane.HeaderHeight;
            }
            if (fFormRegion.State == ObdelixInternalRegionState.ssNormal) {
                switch (this.ObdelixLayout) {
                    case OBDELIXWindowLayout.DockLeft:
                        return size + offset.Left + SplitterDepth.Normal;
                    case OBDELIXWindowLayout.DockRight:
                        return size + offset.Right + SplitterDepth.Normal;
                    case OBDELIXWindowLayout.DockTop:
                        return size + offset.Top + SplitterDepth.Normal + htHeight;
                    case OBDELIXWindowLayout.DockBottom:
                        return size + offset.Bottom + SplitterDepth.Normal + htHeight;
                }
            }
            else {
                if (fContainerPane != null)
                    size = fContainerPane.HeaderHeight;
                switch (this.ObdelixLayout) {
                    case OBDELIXWindowLayout.DockLeft: case OBDELIXWindowLayout.DockRight:
                        return size + offset.Left + offset.Right;
                    case OBDELIXWindowLayout.DockTop: case OBDELIXWindowLayout.DockBottom:
                        return size + offset.Top + offset.Bottom;
                }
            }
            return size;
        }
        #endregion

        internal virtual RegistryKey ObdelixLocalRegistryKey() {
            return null;
        }

        internal virtual string ObdelixLayoutKey() {
            return "Unknown";
        }

        internal virtual bool ObdelixLockWindowUpdate(IntPtr HwndLock) {
            // Locks drawing for one window at a time. IntPtr.Zero unlocks, which the reject,
            // extract and activate paths pass in their finally blocks.
            return WindowsAPI.APILockWindowUpdate(HwndLock);
        }

        internal void ActivateClientLayout() {
            // Posted rather than sent, so the app window handles obdelixActivateClientLayout after
            // the current message has returned.
            WindowsAPI.PostMessage(fAppWindow.fHandle, (int)SubclassMessages.msgObdelixCommand, (IntPtr)(int)ObdelixCommand.obdelixActivateClientLayout, IntPtr.Zero);
        }

        internal virtual void SetDragItems( ref ObdelixRegionDragContainer dragContainer) {
        }

        internal virtual void SetDragItems(ref ArrayList ADragItems) {
        }

        internal virtual void GetDragLayoutParams(ref ObdelixDragLayoutParams lParams) {
            // Reports the size a drag needs for the requested layout: the bordered user width for
            // Left and Right, the bordered height for Top and Bottom. Other layouts keep their
            // size. Mail items are disabled for the Bottom layout.
            lParams.Disabled = false;
            switch (lParams.Layout) {
                case OBDELIXWindowLayout.Left:
                case OBDELIXWindowLayout.Right:
                    lParams.LayoutSize = UserWidth;
                    break;
                case OBDELIXWindowLayout.Top:
                case OBDELIXWindowLayout.Bottom:
                    lParams.LayoutSize = UserHeight;
                    break;
            }
            if (lParams.ItemType == ObdelixItemType.OlMail && lParams.Layout == OBDELIXWindowLayout.Bottom)
                lParams.Disabled = true;
        }

        internal virtual void SetDragForm(ObdelixItemType AItemType, OBDELIXWindowLayout ALayout) {
        }

        internal void UpdateColor(int AHostVersion, bool initTheme) {
            // With themed back colors, this can first reinitialize the container pane for the host
            // version with item type 0 and a zero handle, then applies GetBackColor.
            if (UseOfficeThemeBackColor()) {
                if (initTheme)
                    fContainerPane.Initialize(AHostVersion,
                        0, IntPtr.Zero);
                this.BackColor = GetBackColor();
            }
        }

        internal void PostRefresh() {
            // Queues an obdelixPostRefresh command to the container pane's window. Nothing is
            // posted without a pane.
            if (fContainerPane != null)
                WindowsAPI.PostMessage(fContainerPane.ObdelixHandle,
                    (int)SubclassMessages.msgObdelixCommand, (IntPtr)(int)ObdelixCommand.obdelixPostRefresh, IntPtr.Zero);
        }

        #region Show/Hide
        internal void InitProperties(AppWindowProperty appWindowProperty) {
            // Copies the host's layout, item type, handles, version, splitter, header and border
            // settings and initializes the form region and container pane. It is ignored while the
            // form is visible or injected, so settings never change under a shown form. Initialize
            // must have created the helpers.
            if ((fVisible) || (fInjected)) return;

            Utils.CopyAppWindowProperty(ref fAppWindowProperty, appWindowProperty);

            this.fObdelixLayout = (OBDELIXWindowLayout)fAppWindowProperty.Layout;
            // A client-layout form keeps Client whatever layout the host passes.
            if (IsClientLayout)
                this.fObdelixLayout = OBDELIXWindowLayout.Client;
            this.fItemType = fAppWindowProperty.ItemType;

            this.fHostHandle = fAppWindowProperty.HostHandle;
            this.fHostVersion = fAppWindowProperty.HostVersion;

            this.fContainerType = fAppWindowProperty.ContainerType;

            this.VOffset = fAppWindowProperty.Offset;

            this.fSplitterStyle = fAppWindowProperty.Splitter;
            // Any non-zero style becomes 2 here, so EnableSize is true only for an incoming 0.
            if (fSplitterStyle != 0)
                fSplitterStyle = 2;
            fSplitterSize = GetSplitterSize();
            Utils.NormalizeSplitterSize(ref fSplitterSize);

            this.fEmulateWindow = fAppWindowProperty.EmulateWindowHandle;
            this.fAppHandle = fAppWindowProperty.WindowHandle;

			this.AlwaysShowHeader = fAppWindowProperty.AlwaysShowHeader;
			this.CloseButtonOnHeader = fAppWindowProperty.CloseButton;
            this.FSplitButtonVisible = fAppWindowProperty.SplitterButton;

            this.fRegionBorderStyle = fAppWindowProperty.RegionBorder;

            // An emulated window takes precedence over the real app window for every message the
            // wrapper sends.
            if (fEmulateWindow != IntPtr.Zero)
                fAppWindow.Handle = fEmulateWindow;
            else
                fAppWindow.Handle = fAppHandle;

            // An empty caption leaves the current Text.
            if (fAppWindowProperty.Caption != String.Empty)
                this.Text = fAppWindowProperty.Caption;

            fIsFloating = false;
            // Only the first call resets the user size to the defaults; later calls keep the size
            // the user has set.
            if (!initComplete) {
                this.fUserWidth = fDefaultWidth;
                this.fUserHeight = fDefaultHeight;
            }

            fFormRegion.Initialize();
            fContainerPane.Initialize(fHostVersion, fItemType, fHostHandle);
            // Without user sizing, the region's size becomes the user size through SetUserSize, so
            // the border adjustment is applied.
            if (!EnableSize) {
                SetUserSize(FormRegion.Size);
            }

            initComplete = true;
        }
        internal void ShowInternal() {
            ShowInternalNormal();
        }

        internal void ShowInternalAsync() {
            // Starts a background thread that waits 100 ms and posts obdelixShowAsync to the form.
            // The post is handled on the window's thread, where WndProc shows the window only if
            // the region is then in normal state.
            new System.Threading.Thread(delegate () {
                System.Threading.Thread.Sleep(100);
                WindowsAPI.PostMessage(this.ObdelixHandle, (int)SubclassMessages.msgObdelixCommand, (IntPtr)(int)ObdelixCommand.obdelixShowAsync, IntPtr.Zero);
            }).Start();
        }

        internal void ShowInternalNormal() {
            // Shows the form inside the host. It is skipped when already visible, injected or
            // without an app window handle. It sets up the main position, themed color and
            // caption, injects, and marks the form logically visible even if injection did not
            // happen. Only an injected form shows its pane, and only in a state other than hidden
            // or minimized is the form reparented into it, shown, recolored and activated.
            using (new LogEvent(string.Format("OBDELIXForm[{0}][{1:X}].Show", this.Text, (ulong)(long)this.Handle)))
            {
                if (fVisible || fInjected || (fAppWindow.Handle == IntPtr.Zero)) return;

                fAppWindow.InitMainPos();

                if (UseOfficeThemeBackColor())
                    this.BackColor = GetBackColor();
                if (fContainerPane != null)
                    fContainerPane.TaskCaption = " " + this.Text;

                ObdelixInject();
                fVisible = true;
                if (fInjected) {
                    if (fContainerPane != null) {
                        fContainerPane.Show();
                        if (fFormRegion.State != ObdelixInternalRegionState.ssHidden && fFormRegion.State != ObdelixInternalRegionState.ssMinimized) {
                            WindowsAPI.SetParent(this.ObdelixHandle, fContainerPane.ObdelixHandle);
                            if (!WindowsAPI.IsWindowVisible(this.ObdelixHandle))
                                base.Visible = true;
                            UpdateColor(HostVersion, false);
                            DoActivated();
                        }
                    }
                }
            }
        }

        internal void SetAppWindowProperty(ref AppWindowProperty appWindowProperty) {
            // Copies the stored properties out to the caller's structure.
            Utils.CopyAppWindowProperty(ref appWindowProperty, fAppWindowProperty);
        }

        internal void ShowOnTop() {
            ShowOnTop(false);
        }
        internal void ShowOnTop(bool showAsync) {
            // Brings this form to the top of its container. It ends floating, and in normal state
            // reparents into the pane and recomputes the frame. A hidden window is shown either at
            // once or through the asynchronous path, and Activated is raised either way. The pane
            // then gets the caption and is shown, and the region parameters are stored.
            ReleaseFloating();
            if (fFormRegion.State == ObdelixInternalRegionState.ssNormal) {
                WindowsAPI.SetParent(this.ObdelixHandle, fContainerPane.ObdelixHandle);
                BorderChanged();
                if (!WindowsAPI.IsWindowVisible(this.ObdelixHandle)) {
                    if (!showAsync)
                        base.Show();
                    else
                        ShowInternalAsync();
                    DoActivated();
                }
            }
            if (fContainerPane != null) {
                fContainerPane.TaskCaption = " " + this.Text;
                fContainerPane.Show();
            }
            RegionParamStore();
        }

        internal void RegionParamStore() {
            // Saves region size and state only while injected. With user sizing the region's own
            // size is saved. Otherwise the bordered user size is saved, and only when positive, so
            // a Client layout (size 0) stores nothing.
            if (fInjected) {
                if (EnableSize) {
                    FormRegion.Store(FormRegion.Size, FormRegion.State);
                }
                else {
                    int reqSize = 0;
                    GetUserSize(ref reqSize);
                    if (reqSize > 0) FormRegion.Store(reqSize, FormRegion.State);
                }
            }
        }

        internal void UpdateRegion(IntPtr destDC, IntPtr region) {
            // When injected, restricts region to the container pane's rectangle in host-window
            // coordinates. For host version 15 and later, only Ol1067 items are restricted, after
            // the area from GetSuperGridArea is first added; other items leave region as it was.
            // Older versions intersect with the pane rectangle directly.
            WindowsAPI.WINDOWINFO wi;
            WindowsAPI.GetWindowInfo(fHostHandle, out wi);
            WindowsAPI.RECT appR;
            WindowsAPI.RECT hostR = wi.rcWindow;
            if (fInjected) {
                WindowsAPI.GetWindowRect(fContainerPane.ObdelixHandle, out appR);
                // Window rectangles are in screen coordinates; subtracting the host's origin makes
                // them relative to the host window, like the region.
                WindowsAPI.OffsetRect(ref appR, -hostR.Left, -hostR.Top);
                IntPtr r1 = WindowsAPI.CreateRectRgnIndirect(ref appR);
                if (fHostVersion >= 15) {
                    if (fItemType == (int)ObdelixItemType.Ol1067) {
                        WindowsAPI.RECT spformArea = fContainerPane.GetSuperGridArea(fHostHandle);
                        WindowsAPI.OffsetRect(ref spformArea, -hostR.Left, -hostR.Top);
                        IntPtr r2 = WindowsAPI.CreateRectRgnIndirect(ref spformArea);
                        WindowsAPI.CombineRgn(region, region, r2, (int)WindowsAPI.RegionFlags.RGN_OR);
                        WindowsAPI.CombineRgn(region, region, r1, (int)WindowsAPI.RegionFlags.RGN_AND);
                        WindowsAPI.DeleteObject(r2);
                    }
                }
                else {
                    WindowsAPI.CombineRgn(region, region, r1, (int)WindowsAPI.RegionFlags.RGN_AND);
                }
                if (r1 != IntPtr.Zero)
                    WindowsAPI.DeleteObject(r1);
            }
        }

        internal virtual void UpdateCTPParam(ADXCTPUpdateParamType uType, int ASize) {
            // No-op in the base. Dock-layout and theme code call it to pass splitter, size and
            // theme updates to a derived class.
            return;
        }

        internal bool UpdateDockLayout() {
            // Expands unless the region is minimized.
            return UpdateDockLayout(!(fFormRegion.State == ObdelixInternalRegionState.ssMinimized));
        }

        internal bool UpdateDockLayout(bool expandFlag) {
            // For dock items, updates the region parameters and sends the pane size. Expanding
            // sends the full GetCTPSize; collapsing resets the splitter and sends a fixed minimum
            // of 74 for left and right or 33 for top and bottom. Non-dock items return true, and a
            // dock item with a non-dock layout returns false.
            bool result = true;
            if (!IsDockLayout())
                return result;
            int ctpSize = 0;
            if (expandFlag) {
                ctpSize = GetCTPSize();
            }
            int oldSize = fFormRegion.Size;
            try {
                switch (ObdelixLayout) {
                    case OBDELIXWindowLayout.DockLeft:
                    case OBDELIXWindowLayout.DockRight:
                        fFormRegion.UpdateParam();
                        if (expandFlag)
                            UpdateCTPParam(ADXCTPUpdateParamType.SetSize, ctpSize);
                        else {
                            UpdateCTPParam(ADXCTPUpdateParamType.SetSplitter, 0);
                            UpdateCTPParam(ADXCTPUpdateParamType.SetSize, 74); // min sizes by default
                        }
                        result = true;
                        break;

                    case OBDELIXWindowLayout.DockTop:
                    case OBDELIXWindowLayout.DockBottom:
                        fFormRegion.UpdateParam();
                        if (expandFlag)
                            UpdateCTPParam(ADXCTPUpdateParamType.SetSize, ctpSize);
                        else
                        {
                            UpdateCTPParam(ADXCTPUpdateParamType.SetSplitter, 0);
                            UpdateCTPParam(ADXCTPUpdateParamType.SetSize, 33); // min sizes by default
                        }
                        result = true;
                        break;
                    default:
                        result = false;
                        break;
                }
            }
            finally {
                // With user sizing, the region size saved at the start is put back, so this update
                // never changes it.
                if (EnableSize)
                    fFormRegion.Size = oldSize;
            }
            return result;
        }

        internal void HideOfTop() {
            // Takes the form off the top of its container without rejecting it. A floating form
            // only clears the pane's floating handle; a docked one is deactivated and hidden. The
            // pane is hidden unless the region is minimized or hidden, the region parameters are
            // saved, and the window is detached.
            if (IsFloating) {
                if (fContainerPane != null)
                    fContainerPane.FloatingFormHandle = IntPtr.Zero;
            }
            else {
                DoDeactivate();
                base.Hide();
            }
            if (fContainerPane != null)
                if (fFormRegion.State != ObdelixInternalRegionState.ssMinimized &&
                    fFormRegion.State != ObdelixInternalRegionState.ssHidden)
                    fContainerPane.Hide();
            RegionParamStore();
            WindowsAPI.SetParent(this.ObdelixHandle, IntPtr.Zero);
        }

        internal void SetFloatingPos(WindowsAPI.WINDOWPOS FloatingPos) {
            // Moves the floating window to FloatingPos without changing z-order or activation.
            // With user sizing, the dimension the user controls keeps the form's current value
            // (width for left and right, height for top and bottom), and the other comes from
            // FloatingPos.
            int curWidth = FloatingPos.cx, curHeight = FloatingPos.cy;
            if (EnableSize) {
                switch (fObdelixLayout) {
                    case OBDELIXWindowLayout.Left:
                    case OBDELIXWindowLayout.Right:
                    case OBDELIXWindowLayout.DockLeft:
                    case OBDELIXWindowLayout.DockRight:
                        curWidth = Width;
                        break;
                    case OBDELIXWindowLayout.Top:
                    case OBDELIXWindowLayout.Bottom:
                    case OBDELIXWindowLayout.DockTop:
                    case OBDELIXWindowLayout.DockBottom:
                        curHeight = Height;
                        break;
                }
            }
            WindowsAPI.SetWindowPosAndRestoreStyle(this.ObdelixHandle, IntPtr.Zero, 
                FloatingPos.x, FloatingPos.y, curWidth, curHeight, 
                (int) (WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE));
        }

        internal virtual bool IsExpandFromMinimizedState() {
            return false;
        }

        internal virtual bool IsDragDropAllowed() {
            return true;
        }

        internal void SetClipRegion(WindowsAPI.WINDOWPOS wPos) {
            // Selects the right half of the host window as the clip region of the host's window
            // DC, in window coordinates: a host 800 wide gives the range from 400 to 800.
            WindowsAPI.WINDOWINFO wi;
            WindowsAPI.GetWindowInfo(fHostHandle, out wi);
            WindowsAPI.RECT hostR = wi.rcWindow;
            WindowsAPI.OffsetRect(ref hostR, -hostR.Left, -hostR.Top);
            WindowsAPI.RECT right = hostR;
            right.Left += (right.Right - right.Left) / 2;

            IntPtr r1 = WindowsAPI.CreateRectRgnIndirect(ref hostR);
            IntPtr r2 = WindowsAPI.CreateRectRgnIndirect(ref right);
            WindowsAPI.CombineRgn(r1, r1, r2, (int)WindowsAPI.RegionFlags.RGN_AND);
            WindowsAPI.DeleteObject(r2);
            IntPtr hostDC = WindowsAPI.GetWindowDC(fHostHandle);
            WindowsAPI.SelectClipRgn(hostDC, r1);
            WindowsAPI.ReleaseDC(fHostHandle, hostDC);
            WindowsAPI.DeleteObject(r1);
        }

        internal void ShowShadowForm(WindowsAPI.WINDOWPOS wPos) {
            // Creates the shadow form for the container pane on first use, then moves it to wPos.
            if (fShadowForm == null)
                fShadowForm = new OBDELIXFloatingShadowForm(fContainerPane);
            fShadowForm.UpdatePos(wPos);
        }

        internal void HideShadowForm() {
            // Hides and disposes the shadow form; the next ShowShadowForm creates a new one.
            if (fShadowForm != null) {
                fShadowForm.Hide();
                fShadowForm.Dispose();
                fShadowForm = null;
            }
        }

        internal void ShowFloating() {
            // Requests expansion of a minimized region. It returns unless the form is logically
            // visible and the region is minimized. An injected form posts msgContainerShowFloating
            // to its own pane. Otherwise the app window is asked through msgExistsLayout for the
            // container of this layout, which writes the handle into a temporary unmanaged slot.
            // Nothing is posted when no container comes back.
            if (!fInjected)
                fFormRegion.Initialize();
            if (!Visible || fFormRegion.State != ObdelixInternalRegionState.ssMinimized) return;
            IntPtr containerHandle = fContainerPane.Handle;
            if (!fInjected) {
                IntPtr writableHandleParam = Marshal.AllocHGlobal(IntPtr.Size);
                SubclassMessages.msgExistsLayout.SendMessage(AppWindow.Handle, (IntPtr)(int)ObdelixLayout, writableHandleParam);
                containerHandle = Marshal.ReadIntPtr(writableHandleParam);
                Marshal.FreeHGlobal(writableHandleParam);
            }
            if (containerHandle != IntPtr.Zero)
                SubclassMessages.msgContainerShowFloating.PostMessage(containerHandle, ObdelixHandle, IntPtr.Zero);
        }

        internal void ShowFloating(IntPtr ContainerHandle, WindowsAPI.WINDOWPOS FloatingPos) {
            // Expands the form over the host next to its container, whose rectangle FloatingPos
            // holds. Dock layouts float in the host window's client area, others in the app
            // window's parent, sized to the bordered user size plus 12 and clamped to those
            // bounds. The frame is then recomputed, clipping set, the window shown if at least 10
            // pixels each way, the shadow shown under the new design, tracking started and
            // Activated raised.
            if (fFormRegion != null) fFormRegion.Initialize();
            int htHeight = 0;
            // Header height is counted only when the container confirms header-indent support.
            if (SubclassMessages.msgRedesignSupport.SendMessage(ContainerHandle,
                (IntPtr)(int)ObdelixRedesignCommand.obdelixHeaderIndent, IntPtr.Zero) == (IntPtr)SubclassMessages.msgResultValue)
                htHeight = fContainerPane.HeaderHeight;
            OBDELIXRect offset = fContainerPane.PaneOffset;

            WindowsAPI.WINDOWPOS wPos = FloatingPos;
            
            // Any earlier hook is disposed here, so TrackingFloating below never leaves two hooks.
            ReleaseFloating();
            fIsFloating = true;
            bool dockLayout = IsDockLayout();
            IntPtr parentHandle = fAppWindow.Parent;
            if (dockLayout)
                parentHandle = fHostHandle;
            WindowsAPI.RECT wndBounds;
            if (dockLayout)
                WindowsAPI.GetClientRect(fHostHandle, out wndBounds);
            else
                wndBounds = WindowsAPI.GetWindowRect(fAppWindow.Handle, parentHandle);

            // Left example: container x 0, header 20, left offset 2 and UserWidth 202 give x = 0 +
            // 22 - 1 = 21 and width 214. If the parent's right edge is 200, the width shrinks by
            // 35 to 179 so the form ends at 200.
            switch (fObdelixLayout) {
                case OBDELIXWindowLayout.Left:
                case OBDELIXWindowLayout.DockLeft:
                    wPos.x += htHeight + offset.Left;
                    wPos.x -= DefaultBorderSize;
                    wPos.cx = UserWidth + 12;
                    int dltX = wPos.x + wPos.cx;
                    if (dltX > wndBounds.Right)
                        wPos.cx -= (dltX - wndBounds.Right);
                    wPos.y += offset.Top;
                    wPos.cy -= (offset.Top + offset.Bottom);
                    break;
                case OBDELIXWindowLayout.Right:
                case OBDELIXWindowLayout.DockRight:
                    int dltX2 = 0;
                    // Right mirrors Left: the form ends at the container's right edge less header
                    // and offset. If that puts x left of the parent bounds, x is clamped and the
                    // negative overshoot dltX2 reduces the width.
                    wPos.x += wPos.cx - (UserWidth + 12) - htHeight - offset.Right;
                    if (wPos.x < wndBounds.Left) {
                        dltX2 = wPos.x - wndBounds.Left;
                        wPos.x = wndBounds.Left;
                    }
                    wPos.x += DefaultBorderSize;
                    wPos.cx = UserWidth + 12 + dltX2;
                    wPos.y += offset.Top;
                    wPos.cy -= (offset.Top + offset.Bottom);
                    break;
                case OBDELIXWindowLayout.Top:
                case OBDELIXWindowLayout.DockTop:
                    wPos.y += htHeight + offset.Top;
                    wPos.y -= DefaultBorderSize;
                    wPos.cy = UserHeight + 12;
                    int dltY = wPos.y + wPos.cy;
                    // Top clamps like Left but also leaves 6 pixels at the bottom: y 21 and height
                    // 214 against bottom 200 give height 214 - 41 = 173.
                    if (dltY > wndBounds.Bottom)
                        wPos.cy -= (dltY - wndBounds.Bottom + 6);
                    wPos.x += offset.Left;
                    wPos.cx -= (offset.Left + offset.Right);
                    break;
                case OBDELIXWindowLayout.Bottom:
                case OBDELIXWindowLayout.DockBottom:
                    int dltY2 = 0;
                    // Bottom mirrors Right, except that a clamped y is set one border above the
                    // top, so the increment below lands it exactly on the top edge.
                    wPos.y += wPos.cy - (UserHeight + 12) - htHeight - offset.Bottom;
                    if (wPos.y < wndBounds.Top) {
                        dltY2 = wPos.y - wndBounds.Top;
                        wPos.y = wndBounds.Top - DefaultBorderSize;
                    }
                    wPos.y += DefaultBorderSize;
                    wPos.cy = UserHeight + 12 + dltY2;
                    wPos.x += offset.Left;
                    wPos.cx -= (offset.Left + offset.Right);
                    break;
            }

            WindowsAPI.SetParent(this.ObdelixHandle, parentHandle);
            WindowsAPI.SetWindowPosAndRestoreStyle(this.ObdelixHandle, (IntPtr)0, wPos.x, wPos.y, wPos.cx, wPos.cy,
                WindowsAPI.SWP_NOACTIVATE);
            BorderChanged();
            AppWindow.SetClippingStyle();

            // A window under 10 pixels on either side is placed but not shown, while tracking and
            // activation still run.
            if (wPos.cx >= 10 && wPos.cy >= 10) {
                base.Visible = true;
                // Reapplied when the shown window's size differs from the one requested.
                if (this.Width != wPos.cx || this.Height != wPos.cy)
                    WindowsAPI.SetWindowPosAndRestoreStyle(this.ObdelixHandle, (IntPtr)0, wPos.x, wPos.y, wPos.cx, wPos.cy,
                        WindowsAPI.SWP_NOACTIVATE);

                WindowsAPI.RECT r;
                WindowsAPI.GetWindowRect(this.Handle, out r);
                if (fContainerPane.fNewDesign) {
                    // The shadow rectangle reaches 7 pixels past the form's right and bottom
                    // edges.
                    r.Right += 7; r.Bottom += 7;
                    WindowsAPI.WINDOWPOS tmpWPos = new WindowsAPI.WINDOWPOS();
                    WindowsAPI.RectToWindowPos(r, ref tmpWPos);
                    ShowShadowForm(tmpWPos);
                }
            }
            TrackingFloating(ContainerHandle, ObdelixHandle);
            DoActivated();
        }


        internal void HideFloating() {
            // Collapses an expanded form. The shadow is always removed. A floating form also
            // restores the app window's clipping style, raises Deactivate, hides, detaches,
            // recomputes its frame and stops tracking.
            HideShadowForm();
            if (IsFloating) {
                fIsFloating = false;
                AppWindow.RestoreClippingStyle();
                DoDeactivate();
                base.Visible = false;
                WindowsAPI.SetParent(this.ObdelixHandle, IntPtr.Zero);
                BorderChanged();
                ReleaseFloating();
            }
        }

        OBDELIXFormHook fFormHook = null;

        internal void ReleaseFloating() {
            // Disposes the floating hook and returns focus to the host window if that window is
            // visible. fIsFloating is cleared even when there was no hook.
            if (fFormHook != null) {
                fFormHook.Dispose();
                fFormHook = null;
                if (WindowsAPI.IsWindowVisible(fHostHandle))
                    WindowsAPI.SetFocus(fHostHandle);
            }
            fIsFloating = false;
        }

        internal void TrackingFloating(IntPtr ContainerHandle, IntPtr FormHandle) {
            // Installs a hook over the container and form windows, passing true for any item type
            // other than OlUnknown. WndProc's msgObdelixMouseLeave handler sets this hook's mouse
            // capture.
            fFormHook = new OBDELIXFormHook(ContainerHandle, FormHandle, (ItemType != (int)ObdelixItemType.OlUnknown));
            fIsFloating = true;
        }
        #endregion

        internal void SetFormRegionState(ObdelixInternalRegionState Value) {
            // No-op until the form region exists.
            if (this.FormRegion != null)
                this.FormRegion.State = Value;
        }

        #region Properties
        internal ObdelixAppWindow AppWindow {
            get { return fAppWindow; }
        }

        internal int ItemType {
            get { return fItemType; }
        }

        internal int HostVersion {
            get { return fHostVersion; }
        }

        internal IntPtr HostHandle {
            get { return fHostHandle; }
        }

        internal ObdelixContainerPane ContainerPane {
            get { return fContainerPane; }
        }

        internal ObdelixContainer ContainerForm {
            get { return fContainer; }
        }
        internal OBDELIXWindowLayout ObdelixLayout {
            get { return fObdelixLayout; }
        }

        internal void SetHostHandle(IntPtr handle) {
            fHostHandle = handle;
        }

        internal void SetHostHandle(AppWindowProperty appProperty) {
            // Also updates fAppHandle. Neither overload changes fAppWindow.Handle, which
            // InitProperties sets.
            fHostHandle = appProperty.HostHandle;
            fAppHandle = appProperty.WindowHandle;
        }

        internal void SetHostVersion(int hostVersion) {
            fHostVersion = hostVersion;
        }
        #endregion

        #region Overrides
        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            // Unlike the cache behind ObdelixHandle, this is updated each time a handle is
            // created.
            thisHandle = this.Handle;
        }


        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
            // Intercepts each WinForms bounds change to keep the hosted geometry consistent. A
            // user-sizable floating form keeps its current window size. An injected form accepts
            // only the dimension its layout lets the user change, records it in fUserWidth or
            // fUserHeight, and takes the other from the window. Dock layouts clamp, report the
            // change through UpdateCTPParam and keep the ScreenPos position.
            Log.AddMessage("SetBoundsCore");
            bool needUpdateAppWindow = false;
            int curCtpSize = 0;
            if (!DesignMode) {
                // An injected, docked, user-sizable form refreshes the app window after any call,
                // even one that changes nothing. The switch can also set this flag.
                needUpdateAppWindow = fInjected && EnableSize && !IsFloating;
                if (EnableSize && IsFloating) {
                    WindowsAPI.RECT cr;
                    WindowsAPI.GetWindowRect(this.ObdelixHandle, out cr);
                    width = cr.Right - cr.Left;
                    height = cr.Bottom - cr.Top;
                }
                else if (fInjected) {
                    WindowsAPI.RECT r;
                    WindowsAPI.GetWindowRect(this.ObdelixHandle, out r);
                    switch (fObdelixLayout) {
                        case OBDELIXWindowLayout.Left:
                        case OBDELIXWindowLayout.Right:
                            // Left and Right keep the window's current height: a request of 250 by
                            // 900 on a 200 by 600 window becomes 250 by 600, with fUserWidth 250.
                            height = r.Bottom - r.Top;
                            if (this.Width != width) {
                                fUserWidth = width;
                                needUpdateAppWindow = true;
                            }
                            break;
                        case OBDELIXWindowLayout.Top:
                        case OBDELIXWindowLayout.Bottom:
                            width = r.Right - r.Left;
                            if (this.Height != height) {
                                fUserHeight = height;
                                needUpdateAppWindow = true;
                            }
                            break;
                        case OBDELIXWindowLayout.DockLeft:
                        case OBDELIXWindowLayout.DockRight:
                            height = this.Height;
                            // Dock sides clamp to the same minimums UpdateDockLayout uses when
                            // collapsed: 74 wide, or 33 high unless the header is visible. The
                            // change in size, +30 when growing from 200 to 230, goes to
                            // UpdateCTPParam. The method then returns early, skipping the app
                            // window refresh.
                            if (width < 74) width = 74;
                            if (this.Width != width) {
                                curCtpSize = width - this.Width;
                                fUserWidth = width;
                                UpdateCTPParam(ADXCTPUpdateParamType.UpdateSize, curCtpSize); // saving normal CTP size
                                base.SetBoundsCore(ScreenPos.x, ScreenPos.y, width, height, specified);
                                return;
                            }
                            break;
                        case OBDELIXWindowLayout.DockTop:
                        case OBDELIXWindowLayout.DockBottom:
                            width = this.Width;
                            if (height < 33 && !IsHeaderVisible()) height = 33;
                            if (this.Height != height) {
                                curCtpSize = height - this.Height;
                                fUserHeight = height;
                                UpdateCTPParam(ADXCTPUpdateParamType.UpdateSize, curCtpSize); // saving normal CTP size
                                base.SetBoundsCore(ScreenPos.x, ScreenPos.y, width, height, specified);
                                return;
                            }
                            break;
                    }
                }
            }

            base.SetBoundsCore(x, y, width, height, specified);
            if (!DesignMode) {
                if (needUpdateAppWindow)
                    fAppWindow.ObdelixRefresh();
            }
        }

        protected override void SetClientSizeCore(int x, int y) {
            if (DesignMode) {
                base.SetClientSizeCore(x, y);
                return;
            }

            // While logically visible, only the client dimension the user controls changes: a
            // request of 300 by 500 on a Left form with a 200 by 400 client area gives 300 by 400.
            // Hidden forms and other layouts take the full request.
            Size oldSize = ClientSize;
            if (this.Visible) {
                switch (fObdelixLayout) {
                    case OBDELIXWindowLayout.Left:
                    case OBDELIXWindowLayout.Right:
                    case OBDELIXWindowLayout.DockLeft:
                    case OBDELIXWindowLayout.DockRight:
                        base.SetClientSizeCore(x, oldSize.Height);
                        break;
                    case OBDELIXWindowLayout.Top:
                    case OBDELIXWindowLayout.Bottom:
                    case OBDELIXWindowLayout.DockTop:
                    case OBDELIXWindowLayout.DockBottom:
                        base.SetClientSizeCore(oldSize.Width, y);
                        break;
                    default:
                        base.SetClientSizeCore(x, y);
                        break;
                }
            }
            else
                base.SetClientSizeCore(x, y);
        }

        protected override void ScaleCore(float x, float y) {
            // Outside design mode the form's own size is left alone and only child controls are
            // scaled.
            if (DesignMode)
                base.ScaleCore(x, y);
            else {
                foreach (Control c in Controls)
                    if (c != null)
                        c.Scale(new System.Drawing.SizeF(x, y));
            }
        }
        #endregion

        internal void SendDragItemsToContainer(IntPtr DragContainerHandle) {
            // Collects the items from SetDragItems and marshals them into an unmanaged list under
            // a header with count and allowed flag. It sends the header synchronously to the drag
            // container window. Both blocks are freed in finally after the send. With the base
            // SetDragItems the list is empty.
            ObdelixDragItemListHeader dil = new ObdelixDragItemListHeader();
            ArrayList dragItems = new ArrayList();
            IntPtr ditsParameter = Marshal.AllocHGlobal(Marshal.SizeOf(dil));
            try {
                this.SetDragItems(ref dragItems);
                dil.Count = dragItems.Count;                
                dil.Allowed = IsDragDropAllowed();
                dil.ListItems = ObdelixMarshal.NewPtrForObdelixDragItems(dragItems);
                Marshal.StructureToPtr(dil, ditsParameter, false);
                WindowsAPI.SendMessage(DragContainerHandle, (int)SubclassMessages.msgSetDragItems, 
                    IntPtr.Zero, ditsParameter);
            }
            finally {
                if (dil.ListItems != IntPtr.Zero) Marshal.FreeHGlobal(dil.ListItems);
                Marshal.FreeHGlobal(ditsParameter);
                dragItems.Clear();
                dragItems = null;
            }
        }

        internal IntPtr SendFormContainer(WinAPIMessage mes, ObdelixInternalRegionState DefaultRegionState) {
            // Sends mes to the app window with FormParam and a freshly marshalled array of the
            // container's forms. msgSetContainer also carries a region parameter in wParam with
            // the given state and the region size, or the bordered user size without user sizing.
            // The unmanaged blocks are freed after the synchronous send, so receivers must not
            // keep pointers to them.
            int msg = (int) mes;
            LogEvent le = new LogEvent("SendFormContainer: " + mes.Name);
            try {
                IntPtr result = IntPtr.Zero;
                FormParam.List = ObdelixMarshal.NewPtrForObdelixFormParamArray(fContainer);
                FormParam.Count = fContainer.Count;
                IntPtr f_param = ObdelixMarshal.NewPtr(FormParam);
                if (msg == (int)SubclassMessages.msgSetContainer) {
                    ObdelixRegionParam r_param = new ObdelixRegionParam();
                    r_param.State = DefaultRegionState;
                    r_param.Size = FormRegion.Size;
                    if (!EnableSize) GetUserSize(ref r_param.Size);
                    IntPtr r_param1 = Marshal.AllocHGlobal(Marshal.SizeOf(r_param));
                    Marshal.StructureToPtr(r_param, r_param1, false);
                    if (msg == (int)SubclassMessages.msgSetContainer) {
                        IntPtr activated = WindowsAPI.SendMessage(fAppWindow.Handle, (int)SubclassMessages.msgGetTypeSublass,
                            IntPtr.Zero, IntPtr.Zero);
                    }
                    result = WindowsAPI.SendMessage(fAppWindow.Handle, msg, r_param1, f_param);
                    if (r_param1 != IntPtr.Zero) {
                        Marshal.FreeHGlobal(r_param1);
                    }
                }
                else {
                    result = WindowsAPI.SendMessage(fAppWindow.Handle, msg, IntPtr.Zero, f_param);
                }
                Marshal.FreeHGlobal(FormParam.List);
                Marshal.FreeHGlobal(f_param);
                return result;
            }
            finally {
                le.Dispose();
            }
        }

        internal IntPtr SendQueryGetMainPos(int Msg) {
            // Passes the app window's main position by pointer and reads it back, so the receiver
            // can overwrite it. The block is freed even if the send throws.
            IntPtr readableMainPosParam = ObdelixMarshal.NewPtr(fAppWindow.MainPos);
            IntPtr result = IntPtr.Zero;
            try {
                result = WindowsAPI.SendMessage(fAppWindow.Handle, Msg, IntPtr.Zero, readableMainPosParam);
                fAppWindow.MainPos = ObdelixMarshal.PtrToWINDOWPOS(readableMainPosParam);
            }
            finally {
                Marshal.FreeHGlobal(readableMainPosParam);
            }
            return result;
        }

        internal IntPtr SendMessageToAppWindowWithOldWindowProc(int Msg, IntPtr NewWindowProc) {
            // Passes new and old procedures through writable pointer slots in wParam and lParam.
            // Only for msgSetLatestProc is the old procedure read back into the app window
            // wrapper.
            IntPtr writableOldWindowProcParam =
                Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
            Marshal.WriteIntPtr(writableOldWindowProcParam, fAppWindow.OldWindowProc);
            IntPtr writableNewWindowProcParam =
                Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
            Marshal.WriteIntPtr(writableNewWindowProcParam, NewWindowProc);
            IntPtr result =
                WindowsAPI.SendMessage(fAppWindow.Handle, Msg, writableNewWindowProcParam, writableOldWindowProcParam);
            if (Msg == (int)SubclassMessages.msgSetLatestProc) {
                fAppWindow.OldWindowProc = Marshal.ReadIntPtr(writableOldWindowProcParam);
            }
            Marshal.FreeHGlobal(writableOldWindowProcParam);
            Marshal.FreeHGlobal(writableNewWindowProcParam);
            return result;
        }

        internal ObdelixInternalRegionState GetRegionState() {
            // Design mode reports ssNormal. While the region state guard is locked, the read
            // throws for a form that is not logically visible, or whose state is unknown or which
            // is not injected. An injected form with a known state returns it; the others get
            // GetFutureRegionState. Without a form region it throws.
            if (DesignMode)
                return ObdelixInternalRegionState.ssNormal;

            if (!Visible && RegionStateGuard.Instance.IsLock)
                throw new System.Exception("It is not possible to get the RegionState property at the moment.");
            else {
                if (FormRegion != null) {
                    if (FormRegion.State == ObdelixInternalRegionState.ssUnknown || !fInjected) {
                        if (RegionStateGuard.Instance.IsLock)
                            throw new System.Exception("It is not possible to get the RegionState property at the moment (2).");
                        else
                            return GetFutureRegionState();
                    }
                    else
                        return FormRegion.State;
                }
                else {
                    if (DesignMode)
                        return ObdelixInternalRegionState.ssNormal;
                    throw new System.Exception("It is not possible to get the RegionState property at the moment (3).");
                }
            }
        }

        internal void SetRegionState(ObdelixInternalRegionState value) {
            // Ignored unless the form is logically visible and has a region, and throws while the
            // guard is locked. An injected form with a known state that differs from value changes
            // it directly. A form that is not injected asks the app window, and if that fails
            // keeps the value in NeededRegionState.
            if (Visible) {
                if (FormRegion != null) {
                    if (RegionStateGuard.Instance.IsLock)
                        throw new System.Exception("It is not possible to set the RegionState property at the moment.");
                    else {
                        if (Injected) {
                            if (((FormRegion.State != ObdelixInternalRegionState.ssUnknown)) && (FormRegion.State != value))
                                SetFormRegionState(value);
                        }
                        else {
                            if (!SetRegionStateByMessage(value)) 
                                NeededRegionState = value;
                        }
                    }
                }
            }
        }

        internal ObdelixInternalRegionState GetFutureRegionState() {
            // Asks the app window for the region parameters of this layout, and falls back to what
            // the form region loads from the registry when that fails.
            ObdelixRegionParam rp = new ObdelixRegionParam();
            if (ObdelixFormRegion.GetRegionParam(fAppWindowProperty.WindowHandle, ref rp, (OBDELIXWindowLayout)fAppWindowProperty.Layout)) {
                return rp.State;
            }
            else {
                FormRegion.RegistryLoad(ref rp);
                return rp.State;
            }
        }

        internal bool SetRegionStateByMessage(ObdelixInternalRegionState RegionState) {
            ObdelixRegionParam rp = new ObdelixRegionParam();
            rp.State = RegionState;
            // Size -1 travels with the state; the return value tells whether the app window
            // accepted it.
            rp.Size = -1;
            return ObdelixFormRegion.SetRegionParam(fAppWindowProperty.WindowHandle, rp, (OBDELIXWindowLayout)fAppWindowProperty.Layout);
        }

        internal IntPtr SendMessageWithNewAndOldWindowProc(IntPtr ReceiverHandle, int Msg, IntPtr NewWindowProc,
            ref IntPtr OldWindowProc) {

            IntPtr writableOldWindowProcParam =
                Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(writableOldWindowProcParam, OldWindowProc);
            IntPtr writableNewWindowProcParam =
                Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(writableNewWindowProcParam, NewWindowProc);
            IntPtr result =
                WindowsAPI.SendMessage(ReceiverHandle, Msg, writableNewWindowProcParam, writableOldWindowProcParam);

            OldWindowProc = Marshal.ReadIntPtr(writableOldWindowProcParam);

            Marshal.FreeHGlobal(writableOldWindowProcParam);
            Marshal.FreeHGlobal(writableNewWindowProcParam);
            return result;
        }

        internal void CallWindowProcWithMainPos(IntPtr winProc, IntPtr handle, int Msg, ref WindowsAPI.WINDOWPOS winPos) {
            // Calls the given procedure directly with the position in lParam and copies back
            // whatever it wrote. The block is freed even on failure.
            IntPtr readableMainPosParam = ObdelixMarshal.NewPtr(winPos);
            try {
                WindowsAPI.CallWindowProc(winProc, handle, Msg, IntPtr.Zero, readableMainPosParam);
                winPos = ObdelixMarshal.PtrToWINDOWPOS(readableMainPosParam);
            }
            finally {
                Marshal.FreeHGlobal(readableMainPosParam);
            }
        }

        protected override bool ShowFocusCues {
            get {
                // Always true, so focus rectangles are drawn even where Windows would hide them
                // until the keyboard is used.
                return true;
            }
        }

        internal Control GetUpperControl(Control SendControl, ref int maxLoop) {
            // Follows ActiveControl down through nested container controls to the innermost active
            // control, at most 20 levels deep. A user control whose active control is a text box
            // yields the text box. A container whose ActiveControl is null yields null, and so
            // does a null start.
            if (SendControl is ContainerControl && SendControl.Controls.Count > 0 && maxLoop < 20) {
                ContainerControl aContainerControl = SendControl as ContainerControl;
                if (aContainerControl != null) {
                    maxLoop++;
                    return (GetUpperControl(aContainerControl.ActiveControl, ref maxLoop));
                }
                else return null;
            }
            else {
                return SendControl;
            }
        }

        internal virtual void OnOBDELIXEnter() {
        }

        internal virtual void OnOBDELIXLeave() {
        }

        internal virtual bool OnOBDELIXSplitterMove(Size newSize) {
            // Base accepts every size. VerifyConstraints passes the proposed client size.
            return true;
        }

        internal virtual void OnOBDELIXPostMessageReceived(IntPtr wParam, IntPtr lParam) {
        }

        internal void OBDELIXPostMessage(IntPtr wParam, IntPtr lParam) {
            // Sends the pair to this form's own window through the cluster helper. WndProc unpacks
            // clusters that arrive as obdelixPostMessageCmd through
            // DoReceiveObdelixPostMessageCluster.
            Utils.SendMessageCluster(thisHandle, wParam, lParam);
        }

        internal void DoReceiveObdelixPostMessageCluster(Message msg) {
            IntPtr wParam, lParam;
            Utils.ReceiveMessageCluster(msg, out wParam, out lParam);
            // Unpacks the pair and hands it to the overridable OnOBDELIXPostMessageReceived, which
            // is empty in the base.
            OnOBDELIXPostMessageReceived(wParam, lParam);
        }

        internal void HideByManager() {
            HideByManager(false);
        }

        internal virtual void HideByManager(bool UsingVisibleProperty) {
            // The Visible setter calls this with true, and obdelixHideForm calls it through the
            // parameterless overload. The base just hides the form.
            this.Hide();
        }

        internal virtual object GetManagerObject(int kind) {
            return null;
        }

        internal virtual void SetText(string value) {
            // At run time, titles over 60 characters are cut to the first 60, the pane's caption
            // is refreshed and its task caption set with a leading space. In design mode the full
            // text is kept.
            if (!DesignMode) {
                string title = value;
                if (title.Length > 60)
                    title = title.Substring(0, 60);
                base.Text = title;
                if (fContainerPane != null) {
                    fContainerPane.ContainerRefresh(ObdelixRefreshKind.Caption, !fInjected, ObdelixHandle);
                    fContainerPane.TaskCaption = " " + title;
                }
            }
            else
                base.Text = value;
        }
        internal void ObdelixSetIcon(Icon value) {
            // At run time a non-null icon is cloned into fIcon, leaving base.Icon as it was, and
            // the cached bitmap is dropped so IconImage rebuilds it. Null at run time, or any
            // value in design mode, goes to base.Icon and clears fIcon, so the next read falls
            // back to the base icon.
            if (!DesignMode && value != null) {
                fIcon = (Icon)value.Clone();
                if (fIconImage != null) {
                    fIconImage.Dispose();
                    fIconImage = null;
                }
                if (fContainerPane != null)
                    fContainerPane.ContainerRefresh(ObdelixRefreshKind.Picture, !fInjected, ObdelixHandle);
            }
            else {
                base.Icon = value;
                fIcon = null;
                if (fIconImage != null) {
                    fIconImage.Dispose();
                    fIconImage = null;
                }
                if (!DesignMode && fContainerPane != null)
                    fContainerPane.ContainerRefresh(ObdelixRefreshKind.Picture, !fInjected, ObdelixHandle);
            }
        }

        internal Icon ObdelixGetIcon() {
            // Returns the private copy, taking base.Icon into it on the first read after it was
            // cleared.
            if (!DesignMode) {
                if (fIcon == null) fIcon = base.Icon;
                return fIcon;
            }
            else
                return base.Icon;
        }

        internal virtual void DoAppWindowProcessWM_PARENTNOTIFY(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam) {
        }

        protected override void WndProc(ref System.Windows.Forms.Message m) {
            // Handles the custom messages from the app window and container pane, plus window
            // positioning and non-client painting. Handled custom messages mostly return without
            // the base procedure and report success as msgResultValue in m.Result. Anything
            // unhandled reaches base.WndProc at the end. An exception is logged with the message
            // values, the result is zeroed and the exception is thrown again.
            if (!DesignMode) {
                try {
                    if (m.Msg == WindowsAPI.WM_WINDOWPOSCHANGING) {
                        WindowsAPI.WINDOWPOS wPos = ObdelixMarshal.PtrToWINDOWPOS(m.LParam);
                        bool showingWindow = ((wPos.flags & WindowsAPI.SWP_SHOWWINDOW) > 0);
                        // On host version 14, a minimized, non-floating form strips SWP_SHOWWINDOW
                        // from the request so that the window stays hidden. The change is written
                        // back before the default handling runs.
                        if (showingWindow)
                            if (HostVersion == 14 && this.FormRegion != null && 
                                this.FormRegion.State == ObdelixInternalRegionState.ssMinimized && !IsFloating) {
                                Log.AddMessage("EXCLUDE SWP_SHOWWINDOW");
                                wPos.flags = wPos.flags & ~WindowsAPI.SWP_SHOWWINDOW;
                                Marshal.StructureToPtr(wPos, m.LParam, false);
                            }

                        base.WndProc(ref m);
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgGetPicture) {
                        IntPtr hBitmapHelper = IntPtr.Zero;
                        // Client-layout forms supply no picture, and m.Result is then left
                        // unchanged.
                        if (!IsClientLayout) {
                            PictureHelper.GetPicturePointer(IconImage, ref hBitmapHelper);
                            Marshal.WriteIntPtr(m.LParam, hBitmapHelper);
                            m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                        }
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgGetCaption) {
                        // The caption is written only when the caller supplies a buffer.
                        if (m.LParam != IntPtr.Zero) {
                            ObdelixCaption regionCap = new ObdelixCaption();
                            regionCap.Text = Text;
                            Marshal.StructureToPtr(regionCap, m.LParam, false);
                            m.Result = (IntPtr)SubclassMessages.msgResultValue;
                        }
                        return;
                    }
                    else if (m.Msg == 0x0021) { // WM_MOUSEACTIVATE
                        base.WndProc(ref m);
                        // The pane refresh runs after default activation handling.
                        if (fContainerPane != null) fContainerPane.ContainerRefresh(ObdelixRefreshKind.LighReset, !fInjected, ObdelixHandle);
                        return;
                    }
                    else if (m.Msg == WindowsAPI.WM_ENDSESSION) {
                        // Only logged; the base form never sees this message, so WinForms
                        // session-end handling does not run for this window.
                        Log.AddMessage("OBDELIXForm.WndProc.WM_ENDSESSION");
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgObdelixMouseLeave) {
                        if (fFormHook != null) fFormHook.MouseCapture = true;
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgSetOldProc) {
                        // Receiving side of the msgSetOldProc send in ObdelixExtract: the old
                        // procedure arrives by pointer in lParam.
                        fAppWindow.OldWindowProc = Marshal.ReadIntPtr(m.LParam);
                        m.Result = (IntPtr)SubclassMessages.msgResultValue;
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgSupportMinimize) {
                        // This form always accepts a minimized state, which ObdelixExtract checks
                        // before passing ssMinimized on.
                        m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgRedesignSupport) {
                        m.Result = IntPtr.Zero;
                        if (IsRedesignSupport(m.WParam.ToInt32()))
                            m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgSwapController) {
                        m.Result = IntPtr.Zero;
                        if (fContainerPane != null) {
                            fContainerPane.SwapController(IntPtr.Zero, m.WParam, m.LParam);
                            m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                        }
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgGetDragLaoyoutParams) {
                        // The caller's layout parameters are read, filled by GetDragLayoutParams
                        // and written back in place. A null pointer yields a zero result.
                        if (m.LParam != IntPtr.Zero) {
                            ObdelixDragLayoutParams dragLParams = (ObdelixDragLayoutParams)Marshal.PtrToStructure(m.LParam, 
                                typeof(ObdelixDragLayoutParams));
                            GetDragLayoutParams(ref dragLParams);
                            Marshal.StructureToPtr(dragLParams, m.LParam, false);

                            m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                            return;
                        }
                        m.Result = IntPtr.Zero;
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgGetFormDefaultSize) {
                        if (m.LParam != IntPtr.Zero) {
                            // Reports the default size captured in Initialize.
                            Size defSize = new Size(fDefaultWidth, fDefaultHeight);
                            Marshal.StructureToPtr(defSize, m.LParam, false);

                            m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                            return;
                        }
                        m.Result = IntPtr.Zero;
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgSetDragItems) {
                        // With a null target the message falls through to base.WndProc.
                        if (m.WParam != IntPtr.Zero) {
                            SendDragItemsToContainer(m.WParam);
                            m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                            return;
                        }
                    }
                    else if (m.Msg == (int)SubclassMessages.msgSetDragForm) {
                        SetDragForm((ObdelixItemType)(int)m.WParam, (OBDELIXWindowLayout)(int)m.LParam);
                        m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgShowFloating) {
                        // A form that expands from minimized enables the app window and posts
                        // obdelixExpandWindow instead of floating.
                        if (IsExpandFromMinimizedState()) {
                            WindowsAPI.EnableWindow(AppWindow.Handle, true);
                            WindowsAPI.PostMessage(ObdelixHandle, (int)SubclassMessages.msgObdelixCommand,
                                (IntPtr)(int)ObdelixCommand.obdelixExpandWindow, IntPtr.Zero);
                            m.Result = IntPtr.Zero;
                            return;
                        } else {
                            WindowsAPI.WINDOWPOS wPos = new WindowsAPI.WINDOWPOS();
                            wPos = (WindowsAPI.WINDOWPOS) Marshal.PtrToStructure(m.LParam, typeof(WindowsAPI.WINDOWPOS));
                            ShowFloating(m.WParam, wPos);
                            m.Result = (System.IntPtr)SubclassMessages.msgResultValue;

                            return;
                        }
                    }
                    else if (m.Msg == (int)SubclassMessages.msgHideFloating) {
                        HideFloating();
                        m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgSetFloatingPos) {
                        WindowsAPI.WINDOWPOS wPos = new WindowsAPI.WINDOWPOS();
                        wPos = (WindowsAPI.WINDOWPOS)Marshal.PtrToStructure(m.LParam, typeof(WindowsAPI.WINDOWPOS));
                        SetFloatingPos(wPos);
                        m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgObdelixCommand) {
                        int maxLoop = 0;
                        // Computed before the switch for obdelixEmulateKey, which lets the
                        // innermost active control preprocess the key message.
                        Control obdelixActiveControl = GetUpperControl(this.ActiveControl, ref maxLoop);
                        switch ((ObdelixCommand)(int)m.WParam) {
                            case ObdelixCommand.obdelixPostMessageCmd:
                                DoReceiveObdelixPostMessageCluster(m);
                                return;
                            case ObdelixCommand.obdelixSetFocus:
                                // A non-zero lParam names the window to focus; otherwise the
                                // form's active control, if any, is focused.
                                if (m.LParam != IntPtr.Zero) {
                                    Control ctrl = Control.FromHandle(m.LParam);
                                    if (ctrl != null)
                                        ctrl.Focus();
                                }
                                else {
                                    if (ActiveControl != null)
                                        ActiveControl.Focus();
                                }
                                break;
                            case ObdelixCommand.obdelixEmulateKey:
                                Message aMessage = new Message();
                                aMessage = (Message)Marshal.PtrToStructure(m.LParam, typeof(Message));
                                if (obdelixActiveControl != null) {
                                    if (obdelixActiveControl.PreProcessMessage(ref aMessage)) {
                                        m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                                    }
                                }
                                break;
                            case ObdelixCommand.obdelixSetSplitterSize:
                                // The new size is stored as given, without the normalization
                                // InitProperties applies.
                                fSplitterSize = m.LParam.ToInt32();
                                if (this.IsDockLayout())
                                    UpdateCTPParam(ADXCTPUpdateParamType.SetSplitter, 0);
                                if (fAppWindow != null)
                                    fAppWindow.ObdelixRefresh();
                                break;
                            case ObdelixCommand.obdelixSetChildMode:
                                ChildMode = (m.LParam != IntPtr.Zero);
                                break;
                            case ObdelixCommand.obdelixFormFocused:
                                // Any non-zero lParam means focused.
                                InstanceFocused = Convert.ToBoolean((int)m.LParam);
                                break;
                            case ObdelixCommand.obdelixHideForm:
                                HideByManager();
                                break;
                            case ObdelixCommand.obdelixFormActivate:
                                this.Activate();
                                m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                                break;
                            case ObdelixCommand.obdelixActivateClientLayout:
                                if (IsClientLayout) {
                                    this.Activate();
                                    m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                                    return;
                                }
                                break;
                            case ObdelixCommand.obdelixExistAllowedRegionState:
                                ObdelixInternalRegionState state = (ObdelixInternalRegionState)(int)m.LParam;
                                Log.AddMessage("OBDELIXForm.WndProc(WM_ADXCOMMAND, obdelixExistAllowedRegionState, " + m.LParam + ")");
                                if (this.IsRegionStateAllowed(state)) {
                                    m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                                }
                                return;
                            case ObdelixCommand.obdelixExistCompleteRegion:
                                if (fIsClientLayout || IsSubstInspectorRegion())
                                    m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                                return;
                            case ObdelixCommand.obdelixDockUpdate:
                                // Handled here after DoResize posted it for host version 12.
                                UpdateDockLayout(!(fFormRegion.State == ObdelixInternalRegionState.ssMinimized));
                                break;
                            case ObdelixCommand.obdelixShowAsync:
                                // Completes ShowInternalAsync. If the region left normal state
                                // during the delay, the window stays hidden.
                                if (fFormRegion.State == ObdelixInternalRegionState.ssNormal)
                                    base.Show();
                                m.Result = IntPtr.Zero;
                                break;
                        }
                        // Every command ends here or earlier, so msgObdelixCommand never reaches
                        // the base procedure.
                        return;
                    }
                    else if (m.Msg == (int)SubclassMessages.msgExistServiceForm) {
                        if (fIsClientLayout) {
                            m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                        }
                        return;
                    }
                    else if (m.Msg == WindowsAPI.WM_NCPAINT) {
                        // Default non-client painting runs first, then the custom frame is drawn
                        // over it: the floating style when minimized, otherwise the docked frame.
                        base.WndProc(ref m);
                        if (FormRegion != null && FormRegion.State == ObdelixInternalRegionState.ssMinimized)
                            DrawBorderFloating();
                        else
                            DrawBorder();
                        return;
                    }
                    else if (m.Msg == WindowsAPI.WM_NCCALCSIZE) {
                        // With a non-zero wParam, the first rectangle holds the proposed window
                        // rectangle on entry and the client rectangle on return. Each side in
                        // BorderSides moves inward by BorderSize, so a floating window 200 wide
                        // with a 6-pixel frame gets a client width of 188. Other cases go to the
                        // base procedure.
                        if (m.WParam.ToInt32() > 0) {
                            base.WndProc(ref m);
                            WindowsAPI.NCCalcSizePARAM cp = new WindowsAPI.NCCalcSizePARAM();
                            cp = (WindowsAPI.NCCalcSizePARAM)Marshal.PtrToStructure(m.LParam, typeof(WindowsAPI.NCCalcSizePARAM));
                            int borderSize = this.BorderSize;                            
                            uint sides = BorderSides;
                            if ((sides & (uint)ObdelixBorderStyleModifiers.absmLeft) != 0)
                                cp.rect0.Left += borderSize;
                            if ((sides & (uint)ObdelixBorderStyleModifiers.absmTop) != 0)
                                cp.rect0.Top += borderSize;
                            if ((sides & (uint)ObdelixBorderStyleModifiers.absmRight) != 0)
                                cp.rect0.Right -= borderSize;
                            if ((sides & (uint)ObdelixBorderStyleModifiers.absmBottom) != 0)
                                cp.rect0.Bottom -= borderSize;
                            
                            Marshal.StructureToPtr(cp, m.LParam, false);
                            
                            return;
                        }
                    }
                    else if (m.Msg == (int)SubclassMessages.msgDragOverMinimized) {
                        ObdelixDragOverMinimizedParams e = new ObdelixDragOverMinimizedParams();
                        // A null lParam falls through to the base procedure. Otherwise the
                        // parameters are passed through DoInternalDragOverMinimized and written
                        // back.
                        if (m.LParam != IntPtr.Zero) {
                            e = (ObdelixDragOverMinimizedParams)Marshal.PtrToStructure(m.LParam, typeof(ObdelixDragOverMinimizedParams));                            
                            DoInternalDragOverMinimized(ref e);                                                        
                            Marshal.StructureToPtr(e, m.LParam, false);
                            m.Result = (System.IntPtr)SubclassMessages.msgResultValue;
                            return;
                        }
                    }
                }
                catch (Exception E) {
                    Log.AddException(E.Message, string.Format("OBDELIXForm.WndProc({0:x}; {1:x}; {2:x})", m.Msg, (int)m.WParam, (int)m.LParam));
                    m.Result = IntPtr.Zero;
                    throw E;
                }
            }
            base.WndProc(ref m);
        }
        #endregion

        #region Methods
        /// <summary>
        /// For the region in the minimized state, expands the form so that it overlays part of the Office application's window near the form region; 
        /// this also raises the <see href="T:ObroVik.Extensions.OBDELIXForm.Activated"/> event of the form and sets the <see href="T:ObroVik.Extensions.OBDELIXForm.Active"/> property of the form to true. 
        /// Not applicable to a region in any other state.
        /// </summary>
        [Description("For the region in the minimized state, expands the form so that it overlays part of the Office application's window near the form region; this also raises the Activated event of the form and sets the Active property of the form to true. Not applicable to a region in any other state.")]
        public void ExpandFloating() {
            // Goes through the parameterless ShowFloating, which only posts a request, so the form
            // expands once the container processes it.
            ShowFloating();
        }
        /// <summary>
        /// For an expanded form, collapses it; this also raises the <see href="T:ObroVik.Extensions.OBDELIXForm.Deactivate"/> event of the form and sets the <see href="T:ObroVik.Extensions.OBDELIXForm.Active"/> property of the form to false. 
        /// Not applicable in any other case.
        /// </summary>
        [Description("For an expanded form, collapses it; this also raises the Deactivate event of the form and sets the Active property of the form to false. Not applicable in any other case.")]
        public void CollapseFloating() {
            // Collapses right away through HideFloating.
            HideFloating();
        }
        /// <summary>
        /// This method should be overridden by the descendants of the class.
        /// </summary>
        [Description("This method should be overridden by the descendants of the class.")]
        public virtual void Show() {
            // The base only logs a warning. The Visible setter calls this, so a derived form must
            // override it for Visible = true to show anything.
            Log.AddWarning("OBDELIXForm.Show could not be called.");
        }
        /// <summary>
        /// Places the form on top of form instances in the current layout.
        /// </summary>
        [Description("Places the form on top of form instances in the current layout.")]
        public virtual void Activate() {
            // For a form that is not injected, msgSetActivate asks the app window to put it on
            // top, and the WinForms form is activated only when that is acknowledged. An injected
            // form in a state other than normal is switched to normal while host window updates
            // are locked. The whole call runs in a scope that locks inspector tab refreshes.
            if (!DesignMode) {
				using (new OBDELIXEventRaising("Activate", (EventOptions.LockRefreshInspectorTab))) {
					Log.AddMessage("Activate: " + RefreshInspectorTabStateGuard.Instance.IsLock.ToString());
					if (!fInjected) {
						InitFormParamStructure();
						int result = (int)SendFormContainer(SubclassMessages.msgSetActivate, fFormRegion.State);
						if (result == (int)SubclassMessages.msgResultValue)
							base.Activate();
						return;
					}

					if (fFormRegion.State != ObdelixInternalRegionState.ssNormal) {
						ObdelixLockWindowUpdate(fHostHandle);
						try {
							fFormRegion.State = ObdelixInternalRegionState.ssNormal;
						}
						finally {
							ObdelixLockWindowUpdate(IntPtr.Zero);
						}
					}
				}
            }
        }
        #endregion

        #region Clone objects override
        /// <summary>
        /// Always false. Setting this property to true is ignored.
        /// </summary>
        [Browsable(false),
        Description("Always false. Setting this property to true is ignored.")]
        new public bool HelpButton {
            // Reads the base value and ignores writes.
            get { return base.HelpButton; }
            set {}
        }

        /// <summary>
        /// Hides the form.
        /// </summary>
        [Description("Hides the form.")]
        public virtual void Hide() {

            // Full hide: ends floating, saves region parameters, rejects from the container and
            // deactivates unless the region is hidden. It then hides, clears logical visibility,
            // detaches and hides the pane, and a Client layout also posts
            // obdelixRestoreClientLayout. At run time it does nothing when not logically visible.
            using (new LogIndent(string.Format("OBDELIXForm[{0}][{1:X}].Hide", this.Text, (ulong)(long)this.Handle)))
            {
                if (DesignMode) {
                    base.Hide();
                    return;
                }

                if (!fVisible)
                    return;

                ReleaseFloating();
                // Parameters are stored while fInjected is still true, because RegionParamStore
                // stores nothing for a form that is not injected and ObdelixReject clears the
                // flag.
                RegionParamStore();
                ObdelixReject();
                if (fFormRegion.State != ObdelixInternalRegionState.ssHidden) DoDeactivate();
                base.Hide();
                fVisible = false;
                WindowsAPI.SetParent(this.ObdelixHandle, IntPtr.Zero);
                if (fContainerPane != null)
                    fContainerPane.Hide();
                if (fObdelixLayout == OBDELIXWindowLayout.Client)
                    SubclassMessages.msgObdelixCommand.PostMessage(fAppWindow.Handle,
                        (IntPtr)(int)ObdelixCommand.obdelixRestoreClientLayout, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Flashes the specified instance of the form. It does not change the active state of the form.
        /// </summary>
        [Description("Flashes the specified instance of the form. It does not change the active state of the form.")]
        public void Highlight() {
            // Only a logically visible form flashes, with 330 as interval and 5 as period.
            if (Visible)
                HighlightInternal(330, 5);
        }

        /// <summary>
        /// Gets or sets the text associated with this form.
        /// </summary>
        [Description("Gets or sets the text associated with this form.")]
        public string Text {
            // Writes go through SetText, which shortens the value at run time and updates the pane
            // caption.
            get { return base.Text; }
            set {
                SetText(value);
            }
        }

        /// <summary>
        /// Gets or sets the icon for the form.
        /// </summary>
        [Description("Gets or sets the icon for the form.")]
        public Icon Icon {
            // At run time reads and writes the private icon copy rather than base.Icon.
            get { return ObdelixGetIcon(); }
            set {
                ObdelixSetIcon(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the form is embedded.
        /// </summary>
        [Browsable(false),
        Description("Gets or sets a value indicating whether the form is embedded.")]
        public bool Visible {
            // Reports logical visibility, not whether the window is shown. Setting true calls
            // Show, and false calls HideByManager(true). Under LockVisible or in design mode only
            // the flag changes, and assigning the current value does nothing.
            get { return fVisible; }
            set {
                if (fVisible != value) {
                    if (DesignMode) {
                        fVisible = value;
                        return;
                    }
                    if (_lockVisible)
                        fVisible = value;
                    else {
                        if (value)
                            Show();
                        else {
                            HideByManager(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This property is not supported.
        /// </summary>
        [Browsable(false),
        Description("This property is not supported.")]
        new public Color TransparencyKey {
            // Always reports Color.Empty, and any write resets the base key to it.
            get { return Color.Empty; }
            set {
                base.TransparencyKey = Color.Empty;
            }
        }

        /// <summary>
        /// This property is not supported.
        /// </summary>
        [Browsable(false),
        Description("This property is not supported.")]
        new public double Opacity {
            // Always 1; any write forces the base form to full opacity.
            get { return 1; }
            set {
                base.Opacity = 1;
            }
        }

        /// <summary>
        /// Returns false. You cannot set this property.
        /// </summary>
        [Browsable(false),
        Description("Returns false. You cannot set this property.")]
        new public bool AutoSize {
            // Always false, and writes are ignored. Initialize also turns the base AutoSize off.
            get { return false; }
            set {}
        }

        /// <summary>
        /// Gets or sets the border style of the form.
        /// </summary>
        [Browsable(false),
        Description("Gets or sets the border style of the form.")]
        public FormBorderStyle FormBorderStyle {
            // Reports fFormBorderStyle. Any write stores None, matching the borderless window
            // created in InitializeComponent.
            get { return fFormBorderStyle; }
            set {
                fFormBorderStyle = FormBorderStyle.None;
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the form is on top of the set of OBDELIXForm instances in the current layout.
        /// </summary>
        [Browsable(false),
        Description("Gets a boolean value indicating whether the form is on top of the set of OBDELIXForm instances in the current layout.")]
        new public bool Active {
            // A floating form counts as active whenever its window is visible. Otherwise it must
            // also be injected with its region in normal state.
            get { 
                if (fIsFloating)
                    return WindowsAPI.IsWindowVisible(this.ObdelixHandle);
                else 
                    return WindowsAPI.IsWindowVisible(this.ObdelixHandle) && (fInjected && FormRegion.State == ObdelixInternalRegionState.ssNormal); 
            }
        }

        /// <summary>
        /// Occurs when the form becomes placed on top of the set of OBDELIXForm instances in the current layout.
        /// </summary>
        [Description("Occurs when the form becomes placed on top of the set of OBDELIXForm instances in the current layout.")]
		[Category("ObroVik")]
        new public event System.EventHandler Activated;

		/// <summary>
        /// Occurs when the form is moved from the top of the set of OBDELIXForm instances in the current layout.
        /// </summary>
		[Category("ObroVik")]
		[Description("Occurs when the form is moved from the top of the set of OBDELIXForm instances in the current layout.")]
        new public event System.EventHandler Deactivate;
        #endregion
    }

    #endregion
}
