/*
 * Runs a header pane window that sits beside a host application window and shows a container's
 * forms as gallery items, buttons, captions and a splitter. Messages arriving in WndProc go to
 * handlers that hit-test the part tree in fMainParts and pass mouse actions to the part found.
 * PaintBitmap and PaintTo render that tree into a cached bitmap, guarded by a mutex and rebuilt
 * only after CanvasChanged. RecalcScreenPosition and GetRequiredSize split the application
 * window's area between pane and app window by layout, region state and pending splitter movement,
 * and DoResize applies the result. Setting FloatingFormHandle shows or hides one form floating
 * beside the pane, exchanging messages and marshalled WINDOWPOS blocks with that form.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Security.Permissions;

namespace ObroVik.Extensions
{
    /// <summary>
    /// Interaction logic for ObdelixContainerPane
    /// </summary>
    internal class ObdelixContainerPane : ObdelixTheme
    {
        /// <summary>
        /// Number of left-button mouse moves absorbed before a container drag starts. WmMouseMove
        /// drags only once DelayBeforeDrag exceeds this value, so with the button held the seventh
        /// move is the first one that drags.
        /// </summary>
        private const int MaxDelayBeforeDrag = 5;

        /// <summary>
        /// Moves counted since the last button release; WmLButtonUp sets it back to zero.
        /// </summary>
        private int DelayBeforeDrag = 0; 
        /// <summary>
        /// Window-relative mouse position recorded at left button down; WmMouseMove subtracts it
        /// from each new position to get the drag offset.
        /// </summary>
        private System.Drawing.Point fDragMousePos = new System.Drawing.Point(0, 0);
        /// <summary>
        /// Part currently under the mouse; see SelectedPart for how the previous one is returned to
        /// isUp.
        /// </summary>
        private ObdelixPanePart fSelectedPart = null;
        private ObdelixContainer fContainer = null;
        /// <summary>
        /// Owning control taken from the container in the constructor; most members below check it
        /// for null and fall back to a default.
        /// </summary>
        private OBDELIXForm fObdelixControl = null;
        /// <summary>
        /// Handle of the form currently shown floating, or zero when none; it is changed only
        /// through the FloatingFormHandle setter.
        /// </summary>
        private IntPtr fFloatingFormHandle = IntPtr.Zero;
        /// <summary>
        /// True between the TrackMouseEvent request in WmMouseMove and the next WM_MOUSELEAVE, so
        /// tracking is requested once per entry into the window.
        /// </summary>
        private bool fIsMouseTracking;
        /// <summary>
        /// Form handle resolved for the part under the cursor during an OLE or WinForms drag-over;
        /// non-zero only while a gallery item is hovered.
        /// </summary>
        private IntPtr tempFormHandle = IntPtr.Zero;
        private ObdelixPanePart fDragSelectedPart = null;
        private bool fVisible = false;
        /// <summary>
        /// Cached window handle, filled on first read of ObdelixHandle.
        /// </summary>
        private IntPtr obdelixHandle = IntPtr.Zero;
        private ObdelixAppWindow fAppWindow = null;
        private ObdelixSplitterRuler fSplitterRuler = null;
        /// <summary>
        /// Exists only while a form is being dragged; created by DoActionDraggingForm and disposed
        /// on button up, on message 0x0215 or when dragging throws.
        /// </summary>
        private ObdelixRegionDragContainer dragContainer = null;
        private ObdelixHighLightController fHighlightController = null;
        /// <summary>
        /// Set while the parts are being laid out again, so WmSetCursor skips hit testing against a
        /// part tree that is only half built.
        /// </summary>
        private bool fUpdating = false;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; EndUpdate posts a repaint only when it drops back to
        /// zero.
        /// </summary>
        private int fUpdateCount;
        /// <summary>
        /// Dirty flag for the cached pane bitmap: PaintBitmap rebuilds fPaneBitmap while it is set,
        /// and PaintTo clears it after a successful draw.
        /// </summary>
        private bool fCanvasChanged = false;
        /// <summary>
        /// Forces the next DoResize to move the window even when its position already matches
        /// ScreenPos.
        /// </summary>
        private bool fNeedResize = false;
        private System.Drawing.Bitmap fSkinResourceBitmap = null;
        private System.Drawing.Bitmap fGradientBitmap = null;
        /// <summary>
        /// Pending splitter offset that GetRequiredSize and RecalcScreenPosition add to the user
        /// size. GetRequiredSize zeroes it after use, and PostObdelixRefresh sets it only around a
        /// synchronous refresh.
        /// </summary>
        protected System.Drawing.Point fSplitterMove = new System.Drawing.Point(0, 0);
        /// <summary>
        /// Serialises painting through PaintTo; created on first use by PaintMutex and closed in
        /// Dispose.
        /// </summary>
        private System.Threading.Mutex fPaintMutex = null;
        private DropTarget dropTarget = null;

        /// <summary>
        /// Fallback splitter depths, used only when no owning control is attached.
        /// </summary>
        private ObdelixSplitterDepth fSplitterDepth = new ObdelixSplitterDepth(4, 6);
        
        /// <summary>
        /// Root of the part tree that paints the pane and answers FindPart hit tests; created by
        /// CreatePainter and disposed with the pane.
        /// </summary>
        protected ObdelixPanePart fMainParts = null;
        /// <summary>
        /// Cached rendering of the whole pane, reused by PaintTo until the canvas is marked
        /// changed. DrawPaneText also samples its background colour from it.
        /// </summary>
        protected System.Drawing.Bitmap fPaneBitmap = null;

        private ObdelixTaskPanePreset fPreset;
        internal ObdelixAppWindowController fAppController = null;
        private int fHeaderHeight = 0;

        internal bool fIsInspector = false;
        internal bool fNewDesign = false;
        internal bool fNeedDockUpdate = false;
        private string fTaskCaption = "";
        internal bool fHighlighted = false;
        internal ObdelixContextMenu ListControl = null;
        
        /// <summary>
        /// Target position and size of the pane window, computed by RecalcScreenPosition and
        /// applied by DoResize.
        /// </summary>
        internal WindowsAPI.WINDOWPOS ScreenPos;
        /// <summary>
        /// Index of the first visible pane item; the StartIndex setter range-checks new values.
        /// </summary>
        internal int fStartIndex = 0;

        /// <summary>
        /// Wires the pane to its container and the container's owner, then creates the window
        /// controller, the forms menu, the part tree and the highlight controller. The drop target
        /// and the WinForms drag-over and drop handlers are attached only when the owner enables
        /// the over-drag minimize event. fCanvasChanged starts true so the first PaintTo builds the
        /// bitmap.
        /// </summary>
        public ObdelixContainerPane(ObdelixContainer AContainer)
        {
            fPreset = ObdelixTaskPanePreset.tpsDefault;
            // Stored unscaled; the HeaderHeight getter applies DPI scaling and any minimum.
            HeaderHeight = 19;
            this.Text = "ObdelixTaskPane";
            fNewDesign = false;
            fNeedDockUpdate = false;
            fTaskCaption = "";
            fUpdateCount = 0;
            fStartIndex = 0;

            fContainer = AContainer;
            fVisible = false;
            fCanvasChanged = true;
            fObdelixControl = AContainer.Owner;
            fAppWindow = fObdelixControl.AppWindow;
            fAppController = new ObdelixAppWindowController(fAppWindow, this);

            if (fObdelixControl != null && fObdelixControl.EnableOverDragMinimizeEvent())
            {
                dropTarget = new DropTarget(this);
                this.DragOver += this.DoDragOver;
                this.DragDrop += this.DoDragDrop;
            }

            TaskCaption = string.Empty;
            this.ForeColor = System.Drawing.Color.Black;
            ListControl = new ObdelixContextMenu(this);
            ListControl.MenuItems.Clear();
            // The part tree must exist before any message handler runs, because the mouse handlers
            // call fMainParts.FindPart without checking it for null.
            fMainParts = CreatePainter();
            fHighlightController = new ObdelixHighLightController(this);
        }

        #region properties

        /// <summary>
        /// Changing the selection returns the previously selected part to isUp. Assigning the same
        /// part again leaves its state alone, and the new part's state is not touched here.
        /// </summary>
        internal ObdelixPanePart SelectedPart
        {
            get
            {
                return fSelectedPart;
            }
            set
            {
                if (fSelectedPart != value)
                {
                    if (fSelectedPart != null)
                        fSelectedPart.State = ObdelixTaskPaneButtonState.isUp;
                    fSelectedPart = value;
                }
            } 
        }

        /// <summary>
        /// Accepts only indexes inside PaneItems; a negative or too large value, including the -1
        /// that HighlightRequest can pass, is ignored without error. With 3 items, 3 is ignored and
        /// 2 accepted. A valid change lays the parts out again from the new start, marks the canvas
        /// dirty and paints at once through OnPaint instead of waiting for WM_PAINT.
        /// </summary>
        internal int StartIndex
        {
            get
            {
                return fStartIndex;
            }
            set
            {
                System.Collections.ArrayList vList = PaneItems;
                if (vList != null)
                {
                    if (value < 0)
                        return;
                    if (value > vList.Count - 1)
                        return;

                    fStartIndex = value;
                    if (fMainParts != null)
                    {
                        // Assigning the stored bounds back runs the layout in the Bounds setter
                        // without changing the size.
                        fMainParts.Bounds = fMainParts.fBounds; 
                        CanvasChanged();
                        System.Drawing.Graphics vGraphics = System.Drawing.Graphics.FromHwnd(Handle);
                        this.OnPaint(new System.Windows.Forms.PaintEventArgs(vGraphics, new System.Drawing.Rectangle()));
                        vGraphics.Dispose();
                    }
                }
            }
        }
        
        internal OBDELIXForm ObdelixControl
        {
            get
            {
                return fObdelixControl;
            }
        }

        internal ObdelixAppWindow AppWindow
        {
            get
            {
                return fAppWindow;
            }
        }

        /// <summary>
        /// Reads Handle once, which creates the window if needed, and returns the cached value on
        /// every later read.
        /// </summary>
        internal IntPtr ObdelixHandle
        {
            get
            {
                if (obdelixHandle == IntPtr.Zero)
                    obdelixHandle = this.Handle;
                return obdelixHandle;
            }
        }
        
        /// <summary>
        /// Swaps which form floats beside the pane. Window updates on the host are locked for the
        /// whole swap and unlocked in finally, which also covers the early return below.
        /// </summary>
        internal IntPtr FloatingFormHandle
        {
            get
            {
                return fFloatingFormHandle;
            }
            set
            {
                if (fFloatingFormHandle != value)
                {
                    ObdelixLockWindowUpdate(HostHandle);
                    try
                    {
                        // make the current floating region container point to nowhere
                        if ((int)fFloatingFormHandle > 0)
                        {
                            // Tells the old floating form to hide, repaints the application window
                            // and re-enables it, then returns every part to isUp inside an update
                            // block so a single repaint follows.
                            SubclassMessages.msgHideFloating.SendMessage(fFloatingFormHandle, IntPtr.Zero, IntPtr.Zero);
                            Utils.PaintAll(ObdelixControl.AppWindow.Handle);
                            HostEnableWindow(true);

                            BeginUpdate();
                            fMainParts.ResetState(ObdelixTaskPaneButtonState.isUp, null, true);
                            CanvasChanged();
                            EndUpdate();
                        }

                        // point the region container (b) to the new data (like a normal form)
                        if ((int)value > 0)
                        {
                            // The application window is disabled while a form floats over it; when
                            // ShowFormFloating fails, no floating handle is recorded.
                            HostEnableWindow(false);
                            
                            if (!ShowFormFloating(value))
                            {
                                fFloatingFormHandle = IntPtr.Zero;
                                return;
                            }
                        }
                        // A zero value also reaches this line, which clears the floating state
                        // once the old form has been hidden.
                        fFloatingFormHandle = value;
                    }
                    finally
                    {
                        ObdelixLockWindowUpdate(IntPtr.Zero);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the form behind the part hovered during a drag into tempFormHandle. A gallery
        /// item maps to its pane item's form handle, or to the owner's handle when its index is out
        /// of range; any other part or null clears it. DoDragOver and OleDragOver act only when
        /// tempFormHandle is non-zero.
        /// </summary>
        internal ObdelixPanePart DragSelectedPart
        {
            get
            {
                return fDragSelectedPart;
            }
            set
            {
                if (fDragSelectedPart != value)
                {
                    fDragSelectedPart = value;
                    if (fDragSelectedPart == null)
                        tempFormHandle = IntPtr.Zero;
                    else
                        if (fDragSelectedPart is ObdelixPanePartGalleryItem)
                        {
                            int itemIndex = (fDragSelectedPart as ObdelixPanePartGalleryItem).IndexOf();
                            ObdelixContainerForm vForm = new ObdelixContainerForm();
                            if (GetPaneItem(itemIndex, ref vForm))
                                tempFormHandle = vForm.Param.FormHandle;
                            else
                                tempFormHandle = fObdelixControl.ObdelixHandle;
                        }
                        else
                            tempFormHandle = IntPtr.Zero;
                }
            }
        }

        internal ObdelixRegionDragContainer DragContainer
        {
            get
            {
                return dragContainer;
            }
        }

        internal ObdelixContainer ContainerForm
        {
            get
            {
                return fContainer;
            }
        }

        /// <summary>
        /// Hides the inherited Visible; a change goes through Show or Hide so the window is also
        /// re-parented or detached.
        /// </summary>
        internal bool Visible
        {
            get
            {
                return fVisible;
            }
            set
            {
                if (fVisible != value)
                {
                    fVisible = value;
                    if (value)
                        this.Show();
                    else
                        this.Hide();
                }
            }
        }
        
        /// <summary>
        /// Left is the fallback when no owner is attached.
        /// </summary>
        internal OBDELIXWindowLayout FormLayout
        {
            get
            {
                if (fObdelixControl != null)
                    return this.ObdelixControl.ObdelixLayout;
                else
                    return OBDELIXWindowLayout.Left;
            }
        }

        internal ObdelixItemType FormItemType
        {
            get
            {
                if (fObdelixControl != null)
                    return (ObdelixItemType)fObdelixControl.ItemType;
                else
                    return ObdelixItemType.OlUnknown;
            }
        }
        
        /// <summary>
        /// Vertical only when the region is minimized and the owner's layout is one of the left or
        /// right sides, docked or not. Every other case, including no owner or a normal state, is
        /// horizontal. Rotated captions, separator direction and several skin rectangles depend on
        /// this value.
        /// </summary>
        internal ObdelixPaneLayout PaneLayout
        {
            get
            {
                ObdelixPaneLayout result = ObdelixPaneLayout.plHorizontal;
                if (this.ObdelixControl != null && this.IsMinimizedState())
                {
                    OBDELIXWindowLayout vOBDELIXWindowLayout = this.ObdelixControl.ObdelixLayout;
                    switch (vOBDELIXWindowLayout)
                    {
                        case OBDELIXWindowLayout.Left:
                        case OBDELIXWindowLayout.Right:
                        case OBDELIXWindowLayout.DockLeft:
                        case OBDELIXWindowLayout.DockRight:
                            result = ObdelixPaneLayout.plVertical;
                            break;
                        case OBDELIXWindowLayout.Top:
                        case OBDELIXWindowLayout.Bottom:
                        case OBDELIXWindowLayout.DockTop:
                        case OBDELIXWindowLayout.DockBottom:
                            result = ObdelixPaneLayout.plHorizontal;
                            break;
                    }

                }
                return result;
            }
        }

        /// <summary>
        /// Returns the container itself as the item list; code elsewhere casts its entries to
        /// ObdelixContainerForm.
        /// </summary>
        internal System.Collections.ArrayList PaneItems
        {
            get
            {
                return fContainer;
            }
        }

        /// <summary>
        /// Each preset fixes the unscaled header height: 19 for tpsDefault and 26 for tpsXP.
        /// </summary>
        internal ObdelixTaskPanePreset Preset
        {
            get
            {
                return fPreset;
            }
            set
            {
                if (fPreset != value)
                {
                    fPreset = value;
                    switch (fPreset)
                    {
                        case ObdelixTaskPanePreset.tpsDefault:
                            this.HeaderHeight = 19;
                            break;
                        case ObdelixTaskPanePreset.tpsXP:
                            this.HeaderHeight = 26;
                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Scales the stored height by DPIratio and rounds: at 125% a stored 19 gives 23.75,
        /// rounded to 24. The setter raises values below 15 to 15 before storing, and
        /// HeaderHeightMin can still raise the result.
        /// </summary>
        internal virtual int HeaderHeight
        {
            get
            {
                int result = (int)Math.Round(fHeaderHeight * DPIratio); 
                if (result < HeaderHeightMin)
                    result = HeaderHeightMin;
                return result;
            }
            set
            {
                if (value < 15)
                    value = 15;
                if (fHeaderHeight != value)
                    fHeaderHeight = value;
            }
        }

        /// <summary>
        /// A minimized pane in the tpsDefault preset needs at least 20 pixels scaled by DPI, 25 at
        /// 125%; every other case has no minimum.
        /// </summary>
        internal int HeaderHeightMin
        {
            get
            {
                if (Preset == ObdelixTaskPanePreset.tpsDefault && IsMinimizedState())
                    return (int)Math.Round(20 * DPIratio);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Returns 17 with no DPI scaling, unlike TaskButtonHeight.
        /// </summary>
        internal virtual int ScaledButtonHeight
        {
            get
            {
                return 17;
            }
        }

        /// <summary>
        /// 17 pixels scaled by DPIratio: 21 at 125% (21.25 rounded) and 26 at 150% (25.5 rounds to
        /// the even 26).
        /// </summary>
        internal virtual int TaskButtonHeight
        {
            get
            {
                return (int)Math.Round(17 * DPIratio);
            }
        }

        internal virtual int TaskButtonWidth
        {
            get
            {
                return (int)Math.Round(17 * DPIratio);
            }
        }

        internal virtual int TaskButtonOffset
        {
            get
            {
                return 4;
            }
        }

        internal int TaskIconHeight
        {
            get
            {
                return (int)Math.Round(16 * DPIratio);
            }
        }

        internal int TaskIconWidth
        {
            get
            {
                return (int)Math.Round(16 * DPIratio);
            }
        }

        /// <summary>
        /// At exactly 100% the height is 22; at any other scale it is 22 times the ratio times
        /// 0.92, so 150% gives round(30.36) = 30. The percentage is rounded before the test, so a
        /// ratio of 1.004 still counts as 100%.
        /// </summary>
        internal virtual int TaskMenuItemHeight
        {
            get
            {
                int result;
                if ((int)Math.Round(DPIratio * 100) != 100)
                    result = (int)Math.Round(22 * DPIratio * 0.92);
                else
                    result = 22;
                return result;
            }
        }

        /// <summary>
        /// Zero margins in this class; GetRequiredSize and RecalcScreenPosition add these margins
        /// to the pane size.
        /// </summary>
        internal virtual OBDELIXRect PaneOffset
        {
            get
            {
                return new OBDELIXRect(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// A changed caption marks the canvas dirty and posts WM_PAINT, so the redraw happens later
        /// on the message loop rather than inside the setter.
        /// </summary>
        internal string TaskCaption
        {
            get
            {
                return fTaskCaption;
            }
            set
            {
                if (value != fTaskCaption)
                {
                    fTaskCaption = value;
                    CanvasChanged();
                    WindowsAPI.PostMessage(Handle, WindowsAPI.WM_PAINT, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Zero means no explicit z-order slot: Show then skips repositioning and
        /// RecalcScreenPosition adds SWP_NOZORDER to the flags.
        /// </summary>
        internal virtual IntPtr PositionInZOrder
        {
            get
            {
                return (IntPtr)0;
            }
        }

        /// <summary>
        /// The owner's depths win whenever an owner is attached.
        /// </summary>
        internal virtual ObdelixSplitterDepth SplitterDepth
        {
            get
            {
                if (fObdelixControl != null)
                    return fObdelixControl.SplitterDepth;
                else
                    return fSplitterDepth;
            }
        }

        internal System.Drawing.Point SplitterMove
        {
            get
            {
                return fSplitterMove;
            }
        }

        /// <summary>
        /// 1 for FixedSingle; 0 for None, for no owner and for any other style.
        /// </summary>
        internal int RegionBorderSize
        {
            get
            {
                int result = 0;
                if (fObdelixControl != null)
                {
                    switch (fObdelixControl.RegionBorderStyle)
                    {
                        case OBDELIXInternalRegionBorderStyle.None:
                            result = 0;
                            break;
                        case OBDELIXInternalRegionBorderStyle.FixedSingle:
                            result = 1;
                            break;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The getter reports the owner's width plus the normal splitter depth. The setter stores
        /// the value minus that depth, except in dock layouts where the full value is stored, and
        /// stores nothing when the owner's EnableSize is true. With a normal depth of 6, setting
        /// 206 outside dock layouts stores 200, which reads back as 206.
        /// </summary>
        internal int UserWidth
        {
            get
            {
                if (fObdelixControl != null)
                    return this.fObdelixControl.UserWidth + this.SplitterDepth.Normal;
                else
                    return 0;
            }
            set
            {
                if (fObdelixControl != null)
                {
                    int offset = 0;
                    if (!fObdelixControl.IsDockLayout())
                        offset = this.SplitterDepth.Normal;
                    if (!fObdelixControl.EnableSize)
                        fObdelixControl.UserWidth = value - offset;
                }
            }
        }

        /// <summary>
        /// Same rules as UserWidth, applied to the owner's UserHeight.
        /// </summary>
        internal int UserHeight
        {
            get
            {
                if (fObdelixControl != null)
                {
                    int result = fObdelixControl.UserHeight + this.SplitterDepth.Normal;
                    return result;
                }
                else
                    return 0;
            }
            set
            {
                if (fObdelixControl != null)
                {
                    int offset = 0;
                    if (!fObdelixControl.IsDockLayout())
                        offset = this.SplitterDepth.Normal;
                    
                    if (!fObdelixControl.EnableSize)
                        fObdelixControl.UserHeight = value - offset;
                }
            }
        }

        /// <summary>
        /// A change marks the canvas dirty and, while the window is visible, repaints synchronously
        /// through the window DC instead of posting WM_PAINT.
        /// </summary>
        internal bool Highlighted
        {
            get
            {
                return fHighlighted;
            }
            set
            {
                if (fHighlighted != value)
                {
                    fHighlighted = value;
                    CanvasChanged();
                    if (WindowsAPI.IsWindowVisible(ObdelixHandle))
                    {
                        IntPtr vDestDC = WindowsAPI.GetWindowDC(ObdelixHandle);
                        this.PaintTo(vDestDC, 0, 0);
                        WindowsAPI.ReleaseDC(ObdelixHandle, vDestDC);
                    }
                }
            }
        }

        /// <summary>
        /// Created on first use, not initially owned; PaintTo waits on it with a timeout.
        /// </summary>
        internal System.Threading.Mutex PaintMutex
        {
            get
            {
                if (fPaintMutex == null)
                    fPaintMutex = new System.Threading.Mutex(false);
                return fPaintMutex;
            }
        }

        /// <summary>
        /// Loads the skin image for the current theme from the assembly's embedded resources once
        /// and caches it; DoThemeChanged and Dispose drop the cache. Themes not listed,
        /// ThemeColorIndex.Office2010_Silver among them, keep the default file name set before the
        /// switch.
        /// </summary>
        internal System.Drawing.Bitmap SkinResourceBitmap
        {
            get
            {
                string vBmp = "Skin2010silver.png";
                if (fSkinResourceBitmap == null)
                {
                    switch (ThemeIndex)
                    {
                        case ThemeColorIndex.Office2007_Blue:
                            vBmp = "Skin2007blue.png";
                            break;
                        case ThemeColorIndex.Office2007_Silver:
                            vBmp = "Skin2007silver.png";
                            break;
                        case ThemeColorIndex.Office2007_Black:
                            vBmp = "Skin2007black.png";
                            break;
                        case ThemeColorIndex.Office2010_Blue:
                            vBmp = "Skin2010blue.png";
                            break;
                        case ThemeColorIndex.Office2010_Black:
                            vBmp = "Skin2010black.png";
                            break;

                        case ThemeColorIndex.Office2013_White:
                        case ThemeColorIndex.Office2013_LightGray:
                        case ThemeColorIndex.Office2013_DarkGray:
                        case ThemeColorIndex.Office2016_Colorful:
                        case ThemeColorIndex.Office2016_MediumGray:
                        case ThemeColorIndex.Office2016_White:
                            vBmp = "Skin2013silver.png";
                            break;

                        case ThemeColorIndex.Office2016_DarkGray:
                        case ThemeColorIndex.Office2016_Black:
                            vBmp = "Skin2016dark.png";
                            break;
                    }
                    Assembly myAssembly = Assembly.GetExecutingAssembly();
                    // GetManifestResourceStream returns null when no resource has this name, and
                    // the resource name is the assembly resource path, a dot and the file name.
                    System.IO.Stream myStream = myAssembly.GetManifestResourceStream(Utils.GetResourcePath() + "." + vBmp);
                    fSkinResourceBitmap = new System.Drawing.Bitmap(myStream);
                }
                return fSkinResourceBitmap;
            }
        }

        internal bool NewDesign
        {
            get 
            {
                return fNewDesign;
            }
        }

        #endregion

        /// <summary>
        /// Replaces the whole inherited style with WS_CHILD and WS_CLIPSIBLINGS, so any other style
        /// bits the base class set are dropped.
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
            get
            {
                System.Windows.Forms.CreateParams result = base.CreateParams;
                result.Style = (int)(WindowsAPI.WindowStyles.WS_CHILD | WindowsAPI.WindowStyles.WS_CLIPSIBLINGS);
                return result;
            }
        }

        #region
        /// <summary>
        /// Runs after base initialisation so AppVersion is known before the preset is chosen:
        /// numeric preset 1 for host versions at or above v2003, 0 for older ones. The font becomes
        /// a bold copy of the current one and the inspector flag is taken from the owner.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        internal override void Initialize(int AppVersion, int ItemType, IntPtr AHostHandle)
        {
            base.Initialize(AppVersion, ItemType, AHostHandle);

            Preset = (ObdelixTaskPanePreset)(((int)this.AppVersion >= ((int)OBDELIXHostVersion.v2003)) ? 1 : 0);

            Font = new System.Drawing.Font(Font, Font.Style | System.Drawing.FontStyle.Bold);

            fIsInspector = false;
            if (fObdelixControl != null)
                fIsInspector = fObdelixControl.IsInspector();
        }
        
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
        
        /// <summary>
        /// Releases owned helpers before base.Dispose destroys the window: controllers, drop
        /// target, part tree, cached bitmaps, the forms menu and the paint mutex. Each field is set
        /// to null, so PaintMutex and SkinResourceBitmap would build fresh objects if read
        /// afterwards.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        protected override void Dispose(bool disposing)
        {
            if (fAppController != null)
            {
                fAppController.Dispose();
                fAppController = null;
            }

            if (fHighlightController != null)
            {
                fHighlightController.Dispose();
                fHighlightController = null;
            }

            if (dropTarget != null)
            {
                dropTarget.Dispose();
                dropTarget = null;
            }
            
            if (fMainParts != null)
            {
                fMainParts.Dispose();
                fMainParts = null;
            }

            if (fPaneBitmap != null)
            {
                fPaneBitmap.Dispose();
                fPaneBitmap = null;
            }

            if (fGradientBitmap != null)
            {
                fGradientBitmap.Dispose();
                fGradientBitmap = null;
            }

            if (fSkinResourceBitmap != null)
            {
                fSkinResourceBitmap.Dispose();
                fSkinResourceBitmap = null;
            }

            if (ListControl != null)
            {
                ListControl.MenuItems.Clear();
                ListControl.Dispose();
                ListControl = null;
            }

            if (fPaintMutex != null)
            {
                fPaintMutex.Close();
                fPaintMutex = null;
            }

            base.Dispose(disposing);
        }
        #endregion

        private ObdelixPanePart CreatePainter()
        {
            return new ObdelixPanePartMain(this, null, 0);
        }

        /// <summary>
        /// Creates the ruler only when none exists; WmLButtonUp disposes and clears it, so one
        /// ruler lives per splitter drag.
        /// </summary>
        internal void CreateSplitterRuler(System.Drawing.Rectangle SplitBounds)
        {
            if (fSplitterRuler == null)
                fSplitterRuler = new ObdelixSplitterRuler(this, SplitBounds);
        }
        
        /// <summary>
        /// Re-parents the window under the application window's parent, applies the z-order slot
        /// when PositionInZOrder is non-zero and makes the window visible. The visible flag and
        /// dirty canvas are set only when the window was hidden, so a second Show does not force a
        /// repaint.
        /// </summary>
        public void Show()
        {
            WindowsAPI.SetParent(ObdelixHandle, fObdelixControl.AppWindow.Parent);
            if (PositionInZOrder != IntPtr.Zero)
                WindowsAPI.SetWindowPosAndRestoreStyle(ObdelixHandle, PositionInZOrder, 0, 0, 0, 0, WindowsAPI.SWP_NOACTIVATE | WindowsAPI.SWP_NOMOVE | WindowsAPI.SWP_NOSIZE);

            if (!WindowsAPI.IsWindowVisible(this.Handle))
            {
                base.Visible = true;
                fVisible = true;
                CanvasChanged();
            }
        }

        /// <summary>
        /// Hides the window, detaches it from its parent by passing a zero parent handle and clears
        /// the highlight flag without repainting.
        /// </summary>
        public void Hide()
        {
            base.Visible = false;
            fVisible = false;
            WindowsAPI.SetParent(ObdelixHandle, IntPtr.Zero);
            fHighlighted = false;
        }

        /// <summary>
        /// Rebuilds fPaneBitmap at the given size only when the canvas is dirty or no bitmap
        /// exists; a zero or negative size does nothing. The background fills the rectangle given
        /// by this control's Width and Height, then the part tree paints over it.
        /// </summary>
        internal void PaintBitmap(int AWidth, int AHeight)
        {
            if ((AWidth <= 0) || (AHeight <= 0))
                return;

            if (fCanvasChanged || (fPaneBitmap == null))
            {
                if (fPaneBitmap != null)
                {
                    fPaneBitmap.Dispose();
                    fPaneBitmap = null;
                }

                System.Drawing.Rectangle vMainRect = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
                fPaneBitmap = new System.Drawing.Bitmap(AWidth, AHeight);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(fPaneBitmap);
                try
                {
                    switch (Preset)
                    {
                        case ObdelixTaskPanePreset.tpsXP:
                            this.DrawBackGround(g, vMainRect, DrawMode.drwThemed);
                            break;
                        case ObdelixTaskPanePreset.tpsDefault:
                            this.DrawBackGround(g, vMainRect, DrawMode.drwSimple);
                            break;
                    }

                    if (fMainParts != null)
                        fMainParts.Paint(g);
                }
                finally
                {
                    g.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws the pane into a device context at X,Y. It waits up to 2000 ms for the paint mutex
        /// and skips the paint entirely on timeout. The bitmap is rebuilt if needed, the part tree
        /// narrows vRegion through UpdateRegion, and the bitmap is copied through that clip; the
        /// finally block still draws and disposes if UpdateRegion throws. The canvas counts as
        /// clean only after a draw.
        /// </summary>
        internal void PaintTo(IntPtr destDC, int X, int Y)
        {
            if (PaintMutex.WaitOne(2000, false))
            {
                if (destDC != IntPtr.Zero)
                {
                    System.Drawing.Rectangle vMainRect = new System.Drawing.Rectangle(X, Y, Width, Height);

                    if (vMainRect.Width > 0 && vMainRect.Height > 0)
                    {
                        System.Drawing.Region vRegion = new System.Drawing.Region(vMainRect);
                        System.Drawing.Graphics gr = System.Drawing.Graphics.FromHdc(destDC);
                        PaintBitmap(vMainRect.Width, vMainRect.Height);
                        try
                        {
                            if (fMainParts != null)
                                fMainParts.UpdateRegion(vRegion, X, Y);
                        }
                        finally
                        {
                            gr.SetClip(vRegion, System.Drawing.Drawing2D.CombineMode.Replace);
                            gr.DrawImage(fPaneBitmap, X, Y);
                            gr.Dispose();
                            vRegion.Dispose();
                        }

                        fCanvasChanged = false;
                    }
                }

                // Released on every path that acquired the mutex, including a zero DC.
                PaintMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// In the new design, the window border colour is read from a pixel inside the skin's
        /// FrameColor rectangle (66,24)-(68,30), five rows down: the pixel at (66,29).
        /// </summary>
        internal void InitSkinColors()
        {            
            if (fNewDesign)
            {
                System.Drawing.Rectangle rect = GetSkinRect(ObdelixSkinPartKind.FrameColor, ObdelixTaskPaneButtonState.isUp);
                fWndColor.Border = SkinResourceBitmap.GetPixel(rect.Left, rect.Top + 5);
            }
        }

        /// <summary>
        /// Dispatches window messages. Most handlers run and then fall through to base.WndProc,
        /// while WM_ERASEBKGND, a handled msgNegotiateWindowPane, msgRedesignSupport and
        /// msgContainerShowFloating return early without it. Any exception is logged and passed to
        /// the exception manager instead of escaping into the native message loop.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            try
            {
                if (m.Msg == WindowsAPI.WM_SETCURSOR)
                {
                    WmSetCursor(ref m);
                }
                // Commands this window posts to itself: obdelixPostRefresh carries a marshalled
                // point that PostObdelixRefresh frees, and obdelixUnlockUpdate ends the window
                // update lock taken in DoActionMinimize.
                if (m.Msg == (int)SubclassMessages.msgObdelixCommand)
                {
                    if (m.WParam.ToInt32() == (int)ObdelixCommand.obdelixPostRefresh) // wParam = 266 
                        PostObdelixRefresh(0, 0, true, m.LParam);
                    else
                        if (m.WParam.ToInt32() == (int)ObdelixCommand.obdelixUnlockUpdate) // wParam = 299 
                            WindowsAPI.LockWindowUpdate(IntPtr.Zero);
                }

                // Handled only when the owner supports adjacent windows and the controller exists;
                // otherwise the message falls through to the remaining checks.
                if (m.Msg == (int)SubclassMessages.msgNegotiateWindowPane)
                {
                    if (fObdelixControl != null && fObdelixControl.IsSupportAdjacentWindow())
                        if (fAppController != null)
                        {
                            m.Result = fAppController.HandleMessage(m.Msg, m.WParam, m.LParam);
                            return;
                        }
                }

                if (m.Msg == WindowsAPI.WM_LBUTTONDOWN)
                {
                    WmLButtonDown(ref m);
                }
                
                if (m.Msg == WindowsAPI.WM_LBUTTONDBLCLK)
                {
                    WmLButtonDblClick(ref m);
                }
                if (m.Msg == WindowsAPI.WM_ERASEBKGND)
                {
                    WmEraseBkgnd(ref m);
                    return;
                }
                if (m.Msg == WindowsAPI.WM_LBUTTONUP)
                {
                    WmLButtonUp(ref m);
                }
                if (m.Msg == WindowsAPI.WM_MOUSELEAVE)
                {
                    WmMouseLeave(ref m);
                }
                if (m.Msg == WindowsAPI.WM_MOUSEMOVE)
                {
                    WmMouseMove(ref m);
                }
                if (m.Msg == WindowsAPI.WM_WINDOWPOSCHANGING)
                {
                    WmWindowPosChanging(ref m);
                }

                // Answers msgResultValue when the owner supports the redesign version in wParam,
                // zero otherwise.
                if ( m.Msg == (int)SubclassMessages.msgRedesignSupport)
                {
                    m.Result = IntPtr.Zero;
                    if (IsRedesignSupport((int)(m.WParam)))
                            m.Result = (IntPtr)SubclassMessages.msgResultValue;
                    return;
                }
                // wParam carries the form to float; assigning it runs the whole swap in the
                // FloatingFormHandle setter.
                if (m.Msg == (int)SubclassMessages.msgContainerShowFloating)
                {
                    FloatingFormHandle = m.WParam;
                    m.Result = (IntPtr)SubclassMessages.msgResultValue;
                    return;
                }

                // Closes the floating form only when the request names the current one and the
                // host window's style lacks the bit tested into ap_HostDisabled; when that bit is
                // set, the handler returns without calling base.WndProc.
                if ( m.Msg == Convert.ToInt32((int)SubclassMessages.msgContainerHideFloating))
                {
                    if (m.WParam == FloatingFormHandle)
                    {
                        ulong ap_WindowStyle = (ulong)(long)WindowsAPI.GetWindowLongCheckUnicode(ObdelixControl.HostHandle, WindowsAPI.GWL_STYLE);
                        bool ap_HostDisabled = (ap_WindowStyle & 0x08000000UL) != 0;
                        if ((ObdelixControl != null) && (ObdelixControl.HostHandle != IntPtr.Zero) && ap_HostDisabled)
                            return;
                        FloatingFormHandle = IntPtr.Zero;// make floating container disapear
                    }
                }
                else
                if (m.Msg == 0x0215)
                {
                    if (dragContainer != null)
                    {
                        dragContainer.Dispose();
                        dragContainer = null;
                    }
                }
                base.WndProc(ref m);
            }
            catch (Exception e)
            {
                Log.AddException(e.Message, "");
                ExceptionManager.ProcessError(e, this, "WndProc");
            }
        }

        /// <summary>
        /// Enables or disables the application window; FloatingFormHandle disables it while a form
        /// floats.
        /// </summary>
        internal virtual void HostEnableWindow(bool enabled)
        {
            WindowsAPI.EnableWindow(ObdelixControl.AppWindow.Handle, enabled);
        }
         
        /// <summary>
        /// Hook called near the end of RecalcScreenPosition; empty in this class.
        /// </summary>
        internal virtual void OffsetPanePosition()
        {
        }

        /// <summary>
        /// Refreshes the application window and then drains every pending WM_PAINT in the thread's
        /// queue, so the repaint is finished before returning. Each message is first peeked without
        /// removal to learn whether its target window is Unicode, then removed and dispatched
        /// through the matching W or A API. The parent window is update-locked throughout and
        /// unlocked in finally.
        /// </summary>
        internal void SyncObdelixRefresh()
        {
            if (fAppWindow != null)
            {
                ObdelixLockWindowUpdate(fAppWindow.Parent);
                try
                {
                    fAppWindow.ObdelixRefresh();
                    WindowsAPI.MSG msgAnsi;
                    WindowsAPI.MSG msgWide;

                    while (WindowsAPI.PeekMessageA(out msgAnsi, new HandleRef(null, IntPtr.Zero), (uint)WindowsAPI.WM_PAINT, (uint)WindowsAPI.WM_PAINT, 0))
                        if (WindowsAPI.IsWindowUnicode(msgAnsi.hwnd))
                        {
                            if (WindowsAPI.PeekMessageW(out msgWide, new HandleRef(null, IntPtr.Zero), (uint)WindowsAPI.WM_PAINT, (uint)WindowsAPI.WM_PAINT, (int)WindowsAPI.PM_REMOVE))
                                WindowsAPI.DispatchMessageW(ref msgWide);
                        }
                        else
                            if (WindowsAPI.PeekMessageA(out msgAnsi, new HandleRef(null, IntPtr.Zero), (uint)WindowsAPI.WM_PAINT, (uint)WindowsAPI.WM_PAINT, (int)WindowsAPI.PM_REMOVE))
                                WindowsAPI.DispatchMessageA(ref msgAnsi);
                }
                finally
                {
                    ObdelixLockWindowUpdate(IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// With needProcess, applies the splitter offset, from lParam when given, refreshes
        /// synchronously and resets the offset to zero. Otherwise it packs the offset into
        /// unmanaged memory and posts obdelixPostRefresh to this window; WndProc later calls back
        /// with needProcess true, and that call frees the block. If posting fails the block is
        /// freed here, so exactly one side releases it.
        /// </summary>
        internal void PostObdelixRefresh(int offsetX, int offsetY, bool needProcess, IntPtr lParam)
        {
            WindowsAPI.POINT vPoint = new WindowsAPI.POINT();
            if (needProcess)
            {
                if (lParam != IntPtr.Zero)
                {
                    vPoint = (WindowsAPI.POINT)Marshal.PtrToStructure(lParam, typeof(WindowsAPI.POINT));
                    SetSplitterMove(vPoint.X, vPoint.Y);
                    // lParam must be the block allocated by the posting branch below.
                    Marshal.FreeHGlobal(lParam);
                }
                else
                    SetSplitterMove(offsetX, offsetY);

                SyncObdelixRefresh();
                SetSplitterMove(0, 0);
            }
            else
            {
                vPoint.X = offsetX;
                vPoint.Y = offsetY;
                IntPtr vParam = Marshal.AllocHGlobal(Marshal.SizeOf(vPoint));
                Marshal.StructureToPtr(vPoint, vParam, false);
                if (!WindowsAPI.PostMessage(ObdelixHandle, (int)SubclassMessages.msgObdelixCommand, (IntPtr)(int)ObdelixCommand.obdelixPostRefresh, vParam))
                    Marshal.FreeHGlobal(vParam);
            }
        }

        /// <summary>
        /// Virtual wrapper over the API lock; passing zero unlocks.
        /// </summary>
        internal virtual bool ObdelixLockWindowUpdate(IntPtr HwndLock)
        {
            return WindowsAPI.APILockWindowUpdate(HwndLock);
        }

        /// <summary>
        /// Asks a form to float beside the pane at ScreenPos. Unless the form answers
        /// msgRedesignSupport for the header-indent command with msgResultValue, the position moves
        /// by the header height away from the pane's edge: right for left layouts, left for right,
        /// down for top, up for bottom. With header height 24 in Left layout, x 100 becomes 124.
        /// Returns true only when the form answers msgShowFloating with msgResultValue.
        /// </summary>
        internal bool ShowFormFloating(IntPtr formHandle)
        {
            WindowsAPI.WINDOWPOS vWindowPos = ScreenPos;
            
            if ((IntPtr)SubclassMessages.msgResultValue != SubclassMessages.msgRedesignSupport.SendMessage(formHandle, (IntPtr)(int)ObdelixRedesignCommand.obdelixHeaderIndent, IntPtr.Zero))
            {
                int temp = this.HeaderHeight;
                switch (FormLayout)
                {
                    case OBDELIXWindowLayout.Left:
                    case OBDELIXWindowLayout.DockLeft:
                        vWindowPos.x += temp;
                        break;
                    case OBDELIXWindowLayout.Right:
                    case OBDELIXWindowLayout.DockRight:
                        vWindowPos.x -= temp;
                        break;
                    case OBDELIXWindowLayout.Top:
                    case OBDELIXWindowLayout.DockTop:
                        vWindowPos.y += temp;
                        break;
                    case OBDELIXWindowLayout.Bottom:
                    case OBDELIXWindowLayout.DockBottom:
                        vWindowPos.y -= temp;
                        // In bottom layouts the floating height is capped at the application
                        // window's height and y moves down by the excess: cy 500 against a main
                        // height of 400 moves y by 100 and sets cy to 400.
                        if (vWindowPos.cy > fAppWindow.MainPos.cy)
                        {
                            vWindowPos.y += (vWindowPos.cy - fAppWindow.MainPos.cy);
                            vWindowPos.cy = fAppWindow.MainPos.cy;
                        }
                        break;
                }
            }
            bool result = false;

            if (fObdelixControl != null && fObdelixControl.IsDockLayout())
            {
                // Dock layouts discard the computed offset and use the pane's position within the
                // host's client area.
                WindowsAPI.RectToWindowPos(WindowsAPI.GetClientPos(HostHandle, ObdelixHandle), ref vWindowPos);
            }

            // The structure goes out through a synchronous send, so the block can be freed as soon
            // as SendMessage returns.
            IntPtr vParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WindowsAPI.WINDOWPOS)));
            Marshal.StructureToPtr(vWindowPos, vParam, false);
            result = SubclassMessages.msgShowFloating.SendMessage(formHandle, ObdelixHandle, vParam) == (IntPtr)SubclassMessages.msgResultValue;
            Marshal.FreeHGlobal(vParam);
            return result;
        }

        /// <summary>
        /// Copies the bounds into the owner's ScreenPos as a WINDOWPOS; insert-after and flags stay
        /// zero.
        /// </summary>
        internal void UpdateFormPosition(System.Drawing.Rectangle ABounds)
        {
            if (fObdelixControl != null)
            {
                WindowsAPI.WINDOWPOS aWindowPos = new WindowsAPI.WINDOWPOS();
                aWindowPos.x = ABounds.Left;
                aWindowPos.y = ABounds.Top;
                aWindowPos.cx = ABounds.Width;
                aWindowPos.cy = ABounds.Height;
                fObdelixControl.ScreenPos = aWindowPos;
            }
        }

        /// <summary>
        /// Empty hook called by DoAfterResize.
        /// </summary>
        internal virtual void UpdateAppScrollBar()
        {
        }

        /// <summary>
        /// Computes the pane's size along its docked axis; the other dimension stays 0. The
        /// splitter size is Collapsed when hidden, 4 when minimized and Normal otherwise. In Left
        /// layout with UserWidth 206 and a pending SplitterMove.X of 14 the width is 220, passed to
        /// the UserWidth setter for injected owners; a minimized region instead takes header plus
        /// splitter, then PaneOffset's margins are added. The pending move is cleared at the end,
        /// so each move counts once.
        /// </summary>
        internal void GetRequiredSize(ref System.Drawing.Size ASize)
        {
            OBDELIXRect vOffset = PaneOffset;
            int vSplitSize = SplitterDepth.Normal;

            ObdelixInternalRegionState vState = fObdelixControl.FormRegion.State;

            if (vState == ObdelixInternalRegionState.ssHidden)
                vSplitSize = SplitterDepth.Collapsed; 
            else
                if (vState == ObdelixInternalRegionState.ssMinimized)
                    vSplitSize = 4; 

            int vHeaderHeight = 0;

            // if we don't have any panes, we may hide the header
            if (IsHeaderVisible())
                vHeaderHeight = this.HeaderHeight;

            ASize.Width = 0;
            ASize.Height = 0;
            
            switch (FormLayout)
            {
                // Client layout: a height only when the container holds more than one form; for an
                // owner that is not a client layout the host window's width is used instead.
                case OBDELIXWindowLayout.Client:
                    if (fObdelixControl.IsClientLayout)
                    {
                        if (ContainerForm.Count > 1)
                            ASize.Height = vHeaderHeight + vSplitSize + vOffset.Top + vOffset.Bottom + 1;
                        else
                            ASize.Height = 0;
                    }
                    else
                    {
                        WindowsAPI.RECT rect;
                        WindowsAPI.GetWindowRect(this.HostHandle, out rect);
                        ASize.Width = rect.Right - rect.Left;
                    }
                    break;
                case OBDELIXWindowLayout.Left:
                    ASize.Width = UserWidth + SplitterMove.X;
                    if ((SplitterMove.X != 0) && fObdelixControl.Injected)
                        UserWidth = ASize.Width;
                    switch (fObdelixControl.FormRegion.State)
                    {
                        case ObdelixInternalRegionState.ssHidden:
                            ASize.Width = vSplitSize;
                            break;
                        case ObdelixInternalRegionState.ssMinimized:
                            ASize.Width = vHeaderHeight + vSplitSize;
                            break;
                    }
                    ASize.Width += vOffset.Left + vOffset.Right;
                    break;
                case OBDELIXWindowLayout.Right:
                    ASize.Width = UserWidth - SplitterMove.X;
                    if ((SplitterMove.X != 0) && fObdelixControl.Injected)
                        UserWidth = ASize.Width;
                    switch (fObdelixControl.FormRegion.State)
                    {
                        case ObdelixInternalRegionState.ssHidden:
                            ASize.Width = vSplitSize;
                            break;
                        case ObdelixInternalRegionState.ssMinimized:
                            ASize.Width = vHeaderHeight + vSplitSize;
                            break;
                    }
                    ASize.Width += vOffset.Left + vOffset.Right;
                    break;
                case OBDELIXWindowLayout.Top:
                    // Top and Bottom add the visible header height after the user height; hidden
                    // and minimized states then replace the whole value.
                    ASize.Height = UserHeight + SplitterMove.Y;
                    if ((SplitterMove.Y != 0) && fObdelixControl.Injected)
                        UserHeight = ASize.Height;
                    if (IsHeaderVisible())
                        ASize.Height += vHeaderHeight;
                    switch (fObdelixControl.FormRegion.State)
                    {
                        case ObdelixInternalRegionState.ssHidden:
                            ASize.Height = vSplitSize;
                            break;
                        case ObdelixInternalRegionState.ssMinimized:
                            ASize.Height = vHeaderHeight + vSplitSize;
                            break;
                    }
                    ASize.Height += vOffset.Top + vOffset.Bottom;
                    break;
                case OBDELIXWindowLayout.Bottom:
                    // Right and Bottom subtract the splitter move, so a positive move shrinks the
                    // pane on those sides.
                    ASize.Height = UserHeight - SplitterMove.Y;
                    if ((SplitterMove.Y != 0) && fObdelixControl.Injected)
                        UserHeight = ASize.Height;
                    if (IsHeaderVisible())
                        ASize.Height += vHeaderHeight;
                    switch (fObdelixControl.FormRegion.State)
                    {
                        case ObdelixInternalRegionState.ssHidden:
                            ASize.Height = vSplitSize;
                            break;
                        case ObdelixInternalRegionState.ssMinimized:
                            ASize.Height = vHeaderHeight + vSplitSize;
                            break;
                    }
                    ASize.Height += vOffset.Top + vOffset.Bottom;
                    break;
            }

            // Clearing here consumes the move; a second call without a new move returns the plain
            // user size.
            fSplitterMove.X = 0;
            fSplitterMove.Y = 0;
        }

        internal virtual int GetExistingLayouts()
        {
            return 0;
        }

        /// <summary>
        /// Only Header has an offset. The new design always uses (1,1); otherwise tpsXP uses (2,2),
        /// while tpsDefault uses (1,1) when minimized, (0,1) for a vertical pane and (1,0) for a
        /// horizontal one.
        /// </summary>
        internal virtual System.Drawing.Point GetSkinPartOffset(ObdelixSkinPartKind kind)
        {
            System.Drawing.Point result = new System.Drawing.Point();
            switch (kind)
            {
                case ObdelixSkinPartKind.Header:
                    if (!NewDesign)
                    {
                        result = new System.Drawing.Point(2, 2);
                        if (Preset == ObdelixTaskPanePreset.tpsDefault)
                        {
                            if (IsMinimizedState())
                                result = new System.Drawing.Point(1, 1);
                            else
                            {
                                if (PaneLayout == ObdelixPaneLayout.plVertical)
                                    result = new System.Drawing.Point(0, 1);
                                else
                                    result = new System.Drawing.Point(1, 0);
                            }
                        }
                    }
                    else
                        result = new System.Drawing.Point(1, 1);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Convenience overload that discards the indent.
        /// </summary>
        internal System.Drawing.Rectangle GetSkinRect(ObdelixSkinPartKind kind, ObdelixTaskPaneButtonState state)
        {
            System.Drawing.Rectangle Indent = new System.Drawing.Rectangle();
            return GetSkinRect(kind, state, ref Indent);
        }

        /// <summary>
        /// Fills a rectangle from its left, top, right and bottom edges: (37, 4, 60, 33) gives X
        /// 37, Y 4, width 23 and height 29. An indent passed as (10, 5, 10, 5) becomes X 10, Y 5
        /// with zero size, so its Left and Right both read 10 and Top and Bottom both read 5, which
        /// is how InitEdges reads the margins.
        /// </summary>
        private void SetRect(ref System.Drawing.Rectangle rect, int left, int top, int right, int bottom)
        {
            rect.X = left;
            rect.Y = top;
            rect.Width = right - left;
            rect.Height = bottom - top;
        }

        /// <summary>
        /// Looks up the source rectangle of a skin part inside SkinResourceBitmap and, for
        /// stretchable parts, the unstretched border widths in indent for DrawImageByParts. The
        /// choice depends on the pane layout, the form layout and the button state. Combinations
        /// that match no case, such as an isUp button, return an empty rectangle and leave indent
        /// as passed.
        /// </summary>
        internal System.Drawing.Rectangle GetSkinRect(ObdelixSkinPartKind kind, ObdelixTaskPaneButtonState state, ref System.Drawing.Rectangle indent)
        {
            System.Drawing.Rectangle result = new System.Drawing.Rectangle();

            ObdelixPaneLayout pLayout = this.PaneLayout;
            OBDELIXWindowLayout formLayout = this.FormLayout;

            switch (kind)
            {
                case ObdelixSkinPartKind.HeaderMinimize:
                    SetRect(ref indent, 6, 6, 6, 6);
                    // HeaderMinimize uses a tall source for a vertical pane and the same source as
                    // Header for a horizontal one.
                    if (pLayout == ObdelixPaneLayout.plVertical) 
                        SetRect(ref result, 4, 4, 27, 71);
                    if (pLayout == ObdelixPaneLayout.plHorizontal)
                        SetRect(ref result, 37, 4, 60, 33);
                    break;
                case ObdelixSkinPartKind.BackGround:
                    SetRect(ref result, 132, 29, 145, 142);
                    break;
                case ObdelixSkinPartKind.FrameColor:
                    SetRect(ref result, 66, 24, 68, 30);
                    break;
                case ObdelixSkinPartKind.Header:
                    SetRect(ref indent, 6, 6, 6, 6);
                    SetRect(ref result, 37, 4, 60, 33);
                    break;
                case ObdelixSkinPartKind.Separator:
                    SetRect(ref result, 95, 41, 97, 66);
                    // A minimized separator at a left or right side uses a horizontal strip; every
                    // other case keeps the default vertical strip.
                    if (this.IsMinimizedState())
                    {
                        switch (formLayout)
                        {
                            case OBDELIXWindowLayout.Left:
                            case OBDELIXWindowLayout.DockLeft:
                                SetRect(ref result, 33, 71, 95, 73);
                                break;
                            case OBDELIXWindowLayout.Right:
                            case OBDELIXWindowLayout.DockRight:
                                SetRect(ref result, 33, 68, 95, 70);
                                break;
                        }
                    }
                    break;
                case ObdelixSkinPartKind.Shadow:
                    SetRect(ref indent, 10, 10, 10, 10);
                    SetRect(ref result, 122, 0, 149, 27);
                    break;
                case ObdelixSkinPartKind.FloatingShadow:
                    SetRect(ref indent, 7, 7, 7, 7);
                    SetRect(ref result, 66, 0, 88, 22);
                    break;
                case ObdelixSkinPartKind.ButtonMinimize:
                    SetRect(ref indent, 5, 5, 5, 5);
                    SetRect(ref result, 38, 5, 59, 32);
                    break;
                case ObdelixSkinPartKind.Button:
                    // Vertical buttons have skins only for Left, Right, DockLeft and DockRight;
                    // the dock sides use a smaller top and bottom indent of 5.
                    if (pLayout == ObdelixPaneLayout.plVertical)
                    {
                        switch (this.FormLayout)
                        {
                            case OBDELIXWindowLayout.Left:
                                switch (state)
                                {
                                    case ObdelixTaskPaneButtonState.isFocused:
                                        SetRect(ref indent, 10, 10, 10, 10);
                                        SetRect(ref result, 0, 113, 27, 142);
                                        break;
                                    case ObdelixTaskPaneButtonState.isSelected:
                                    case ObdelixTaskPaneButtonState.isPressed:
                                        SetRect(ref indent, 10, 10, 10, 10);
                                        SetRect(ref result, 29, 113, 56, 142);
                                        break;
                                }
                                break;
                            case OBDELIXWindowLayout.Right:
                                switch (state)
                                {
                                    case ObdelixTaskPaneButtonState.isFocused:
                                        SetRect(ref indent, 10, 10, 10, 10);
                                        SetRect(ref result, 58, 113, 85, 142);
                                        break;
                                    case ObdelixTaskPaneButtonState.isSelected:
                                    case ObdelixTaskPaneButtonState.isPressed:
                                        SetRect(ref indent, 10, 10, 10, 10);
                                        SetRect(ref result, 87, 113, 114, 142);
                                        break;
                                }
                                break;
                            case OBDELIXWindowLayout.DockLeft:
                                switch (state)
                                {
                                    case ObdelixTaskPaneButtonState.isFocused:
                                        SetRect(ref indent, 10, 5, 10, 5);
                                        SetRect(ref result, 0, 77, 64, 93);
                                        break;
                                    case ObdelixTaskPaneButtonState.isSelected:
                                    case ObdelixTaskPaneButtonState.isPressed:
                                        SetRect(ref indent, 10, 5, 10, 5);
                                        SetRect(ref result, 66, 77, 130, 93);
                                        break;
                                }
                                break;
                            case OBDELIXWindowLayout.DockRight:
                                switch (state)
                                {
                                    case ObdelixTaskPaneButtonState.isFocused:
                                        SetRect(ref indent, 10, 5, 10, 5);
                                        SetRect(ref result, 0, 95, 64, 111);
                                        break;
                                    case ObdelixTaskPaneButtonState.isSelected:
                                    case ObdelixTaskPaneButtonState.isPressed:
                                        SetRect(ref indent, 10, 5, 10, 5);
                                        SetRect(ref result, 66, 95, 130, 111);
                                        break;
                                }
                                break;
                        }
                    }
                    else
                    {
                        switch (state)
                        {
                            case ObdelixTaskPaneButtonState.isFocused:
                                SetRect(ref indent, 10, 10, 10, 10);
                                SetRect(ref result, 33, 39, 62, 66);
                                break;
                            case ObdelixTaskPaneButtonState.isSelected:
                            case ObdelixTaskPaneButtonState.isPressed:
                                SetRect(ref indent, 10, 10, 10, 10);
                                SetRect(ref result, 64, 39, 93, 66);
                                break;
                        }
                    }
                        break;
            }

            return result;
        }

        /// <summary>
        /// Picks the glyph table for the screen DPI: below 110 uses the 96 table, below 135 the 120
        /// table, below 170 the 144 table, anything higher the 192 table. At 144 DPI the Close
        /// glyph comes from (199,54)-(215,70).
        /// </summary>
        internal System.Drawing.Rectangle GetSkinRect(ObdelixTaskPaneButton btnImage, ObdelixTaskPaneButtonState state)
        {
            System.Drawing.Rectangle result;
            if (PixelsPerInch < 110)
                result = GetSkinRect96(btnImage, state);
            else
                if (PixelsPerInch < 135)
                result = GetSkinRect120(btnImage, state);
            else
                    if (PixelsPerInch < 170)
                result = GetSkinRect144(btnImage, state);
            else
                result = GetSkinRect192(btnImage, state);
            return result;
        }

        /// <summary>
        /// Returns 11-pixel glyph rectangles for 96 DPI; the state argument is not read, so one
        /// glyph serves every state. Minimize picks among four glyphs by form layout and by whether
        /// the region is minimized: Left and Right share two glyphs in swapped roles, as do Top and
        /// Bottom.
        /// </summary>
        internal System.Drawing.Rectangle GetSkinRect96(ObdelixTaskPaneButton btnImage, ObdelixTaskPaneButtonState state)
        {
            System.Drawing.Rectangle result = new System.Drawing.Rectangle();
            OBDELIXWindowLayout formLayout = this.FormLayout;
            ObdelixPaneLayout pLayout = this.PaneLayout;

            switch (btnImage)
            {
                case ObdelixTaskPaneButton.Next:
                    result = System.Drawing.Rectangle.FromLTRB(110, 0, 121, 11);  
                    break;
                case ObdelixTaskPaneButton.Back:
                    result = System.Drawing.Rectangle.FromLTRB(110, 12, 121, 23);  
                    break;
                case ObdelixTaskPaneButton.Menu:
                    result = System.Drawing.Rectangle.FromLTRB(110, 24, 121, 35);  
                    break;
                case ObdelixTaskPaneButton.Close:
                    result = System.Drawing.Rectangle.FromLTRB(110, 36, 121, 47);  
                    break;
                case ObdelixTaskPaneButton.Minimize:
                    bool vMinimized = IsMinimizedState();
                    switch (formLayout)
                    {
                        case OBDELIXWindowLayout.Left:
                        case OBDELIXWindowLayout.DockLeft:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(98, 0, 109, 11);  
                            else
                                result = System.Drawing.Rectangle.FromLTRB(98, 24, 109, 35);  
                            break;
                        case OBDELIXWindowLayout.Right:
                        case OBDELIXWindowLayout.DockRight:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(98, 24, 109, 35);  
                            else
                                result = System.Drawing.Rectangle.FromLTRB(98, 0, 109, 11);  
                            break;
                        case OBDELIXWindowLayout.Top:
                        case OBDELIXWindowLayout.DockTop:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(98, 12, 109, 23);  
                            else
                                result = System.Drawing.Rectangle.FromLTRB(98, 36, 109, 47);  
                            break;
                        case OBDELIXWindowLayout.Bottom:
                        case OBDELIXWindowLayout.DockBottom:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(98, 36, 109, 47);  
                            else
                                result = System.Drawing.Rectangle.FromLTRB(98, 12, 109, 23);  
                            break;
                    }
                    break;
                case ObdelixTaskPaneButton.ScrollNext:
                    if (pLayout == ObdelixPaneLayout.plVertical)
                        result = System.Drawing.Rectangle.FromLTRB(98, 48, 109, 59);  
                    else
                        result = System.Drawing.Rectangle.FromLTRB(110, 48, 121, 59);  
                    break;
                case ObdelixTaskPaneButton.ScrollBack:
                    if (pLayout == ObdelixPaneLayout.plVertical)
                        result = System.Drawing.Rectangle.FromLTRB(98, 60, 109, 71);  
                    else
                        result = System.Drawing.Rectangle.FromLTRB(110, 60, 121, 71);  
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same arrangement as GetSkinRect96, with 13-pixel glyphs spaced 15 apart for 120 DPI.
        /// </summary>
        private System.Drawing.Rectangle GetSkinRect120(ObdelixTaskPaneButton btnImage, ObdelixTaskPaneButtonState state)
        {
            System.Drawing.Rectangle result = new System.Drawing.Rectangle();
            OBDELIXWindowLayout formLayout = this.FormLayout;
            ObdelixPaneLayout pLayout = this.PaneLayout;

            switch (btnImage)
            {
                case ObdelixTaskPaneButton.Next:
                    result = System.Drawing.Rectangle.FromLTRB(166, 0, 179, 13);  
                    break;
                case ObdelixTaskPaneButton.Back:
                    result = System.Drawing.Rectangle.FromLTRB(166, 15, 179, 28);  
                    break;
                case ObdelixTaskPaneButton.Menu:
                    result = System.Drawing.Rectangle.FromLTRB(166, 30, 179, 43);  
                    break;
                case ObdelixTaskPaneButton.Close:
                    result = System.Drawing.Rectangle.FromLTRB(166, 45, 179, 58);  
                    break;
                case ObdelixTaskPaneButton.Minimize:
                    bool vMinimized = IsMinimizedState();
                    switch (formLayout)
                    {
                        case OBDELIXWindowLayout.Left:
                        case OBDELIXWindowLayout.DockLeft:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(151, 0, 164, 13);  
                            else
                                result = System.Drawing.Rectangle.FromLTRB(151, 30, 164, 43);  
                            break;
                        case OBDELIXWindowLayout.Right:
                        case OBDELIXWindowLayout.DockRight:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(151, 30, 164, 43);  
                            else
                                result = System.Drawing.Rectangle.FromLTRB(151, 0, 164, 13);  
                            break;
                        case OBDELIXWindowLayout.Top:
                        case OBDELIXWindowLayout.DockTop:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(151, 15, 164, 28);  
                            else
                                result = System.Drawing.Rectangle.FromLTRB(151, 45, 164, 58);  
                            break;
                        case OBDELIXWindowLayout.Bottom:
                        case OBDELIXWindowLayout.DockBottom:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(151, 45, 164, 58);  
                            else
                                result = System.Drawing.Rectangle.FromLTRB(151, 15, 164, 28);  
                            break;
                    }
                    break;
                case ObdelixTaskPaneButton.ScrollNext:
                    if (pLayout == ObdelixPaneLayout.plVertical)
                        result = System.Drawing.Rectangle.FromLTRB(151, 60, 164, 73);  
                    else
                        result = System.Drawing.Rectangle.FromLTRB(166, 60, 179, 73);  
                    break;
                case ObdelixTaskPaneButton.ScrollBack:
                    if (pLayout == ObdelixPaneLayout.plVertical)
                        result = System.Drawing.Rectangle.FromLTRB(151, 75, 164, 88);  
                    else
                        result = System.Drawing.Rectangle.FromLTRB(166, 75, 179, 88);  
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same arrangement with 16-pixel glyphs spaced 18 apart for 144 DPI.
        /// </summary>
        private System.Drawing.Rectangle GetSkinRect144(ObdelixTaskPaneButton btnImage, ObdelixTaskPaneButtonState state)
        {
            System.Drawing.Rectangle result = new System.Drawing.Rectangle();
            OBDELIXWindowLayout formLayout = this.FormLayout;
            ObdelixPaneLayout pLayout = this.PaneLayout;

            switch (btnImage)
            {
                case ObdelixTaskPaneButton.Next:
                    result = System.Drawing.Rectangle.FromLTRB(199, 0, 215, 16);     
                    break;
                case ObdelixTaskPaneButton.Back:
                    result = System.Drawing.Rectangle.FromLTRB(199, 18, 215, 34);     
                    break;
                case ObdelixTaskPaneButton.Menu:
                    result = System.Drawing.Rectangle.FromLTRB(199, 36, 215, 52);     
                    break;
                case ObdelixTaskPaneButton.Close:
                    result = System.Drawing.Rectangle.FromLTRB(199, 54, 215, 70);     
                    break;
                case ObdelixTaskPaneButton.Minimize:
                    bool vMinimized = IsMinimizedState();
                    switch (formLayout)
                    {
                        case OBDELIXWindowLayout.Left:
                        case OBDELIXWindowLayout.DockLeft:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(181, 0, 197, 16);     
                            else
                                result = System.Drawing.Rectangle.FromLTRB(181, 36, 197, 52);     
                            break;
                        case OBDELIXWindowLayout.Right:
                        case OBDELIXWindowLayout.DockRight:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(181, 36, 197, 52);     
                            else
                                result = System.Drawing.Rectangle.FromLTRB(181, 0, 197, 16);     
                            break;
                        case OBDELIXWindowLayout.Top:
                        case OBDELIXWindowLayout.DockTop:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(181, 18, 197, 34);     
                            else
                                result = System.Drawing.Rectangle.FromLTRB(181, 54, 197, 70);     
                            break;
                        case OBDELIXWindowLayout.Bottom:
                        case OBDELIXWindowLayout.DockBottom:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(181, 54, 197, 70);     
                            else
                                result = System.Drawing.Rectangle.FromLTRB(181, 18, 197, 34);     
                            break;
                    }
                    break;
                case ObdelixTaskPaneButton.ScrollNext:
                    if (pLayout == ObdelixPaneLayout.plVertical)
                        result = System.Drawing.Rectangle.FromLTRB(181, 72, 197, 88);     
                    else
                        result = System.Drawing.Rectangle.FromLTRB(199, 72, 215, 88);     
                    break;
                case ObdelixTaskPaneButton.ScrollBack:
                    if (pLayout == ObdelixPaneLayout.plVertical)
                        result = System.Drawing.Rectangle.FromLTRB(181, 90, 197, 106);     
                    else
                        result = System.Drawing.Rectangle.FromLTRB(199, 90, 215, 106);     
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same arrangement with 21-pixel glyphs spaced 23 apart for 192 DPI.
        /// </summary>
        private System.Drawing.Rectangle GetSkinRect192(ObdelixTaskPaneButton btnImage, ObdelixTaskPaneButtonState state)
        {
            System.Drawing.Rectangle result = new System.Drawing.Rectangle();
            OBDELIXWindowLayout formLayout = this.FormLayout;
            ObdelixPaneLayout pLayout = this.PaneLayout;

            switch (btnImage)
            {
                case ObdelixTaskPaneButton.Next:
                    result = System.Drawing.Rectangle.FromLTRB(240, 0, 261, 21);     
                    break;
                case ObdelixTaskPaneButton.Back:
                    result = System.Drawing.Rectangle.FromLTRB(240, 23, 261, 44);     
                    break;
                case ObdelixTaskPaneButton.Menu:
                    result = System.Drawing.Rectangle.FromLTRB(240, 46, 261, 67);     
                    break;
                case ObdelixTaskPaneButton.Close:
                    result = System.Drawing.Rectangle.FromLTRB(240, 69, 261, 90);     
                    break;
                case ObdelixTaskPaneButton.Minimize:
                    bool vMinimized = IsMinimizedState();
                    switch (formLayout)
                    {
                        case OBDELIXWindowLayout.Left:
                        case OBDELIXWindowLayout.DockLeft:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(217, 0, 238, 21);
                            else
                                result = System.Drawing.Rectangle.FromLTRB(217, 46, 238, 67);
                            break;
                        case OBDELIXWindowLayout.Right:
                        case OBDELIXWindowLayout.DockRight:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(217, 46, 238, 67);
                            else
                                result = System.Drawing.Rectangle.FromLTRB(217, 0, 238, 21);
                            break;
                        case OBDELIXWindowLayout.Top:
                        case OBDELIXWindowLayout.DockTop:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(217, 23, 238, 44);
                            else
                                result = System.Drawing.Rectangle.FromLTRB(217, 69, 238, 90);
                            break;
                        case OBDELIXWindowLayout.Bottom:
                        case OBDELIXWindowLayout.DockBottom:
                            if (vMinimized)
                                result = System.Drawing.Rectangle.FromLTRB(217, 69, 238, 90);
                            else
                                result = System.Drawing.Rectangle.FromLTRB(217, 23, 238, 44);
                            break;
                    }
                    break;
                case ObdelixTaskPaneButton.ScrollNext:
                    if (pLayout == ObdelixPaneLayout.plVertical)
                        result = System.Drawing.Rectangle.FromLTRB(217, 92, 238, 113);
                    else
                        result = System.Drawing.Rectangle.FromLTRB(240, 92, 261, 113);
                    break;
                case ObdelixTaskPaneButton.ScrollBack:
                    if (pLayout == ObdelixPaneLayout.plVertical)
                        result = System.Drawing.Rectangle.FromLTRB(217, 115, 238, 136);
                    else
                        result = System.Drawing.Rectangle.FromLTRB(240, 115, 261, 136);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns a new font on every call; DrawPaneText disposes the copy it gets.
        /// </summary>
        internal virtual System.Drawing.Font GetTextFont()
        {
            return new System.Drawing.Font(Font, Font.Style);
        }

        /// <summary>
        /// Screen rectangle of the given window.
        /// </summary>
        internal virtual WindowsAPI.RECT GetSuperGridArea(IntPtr hostHandle)
        {
            WindowsAPI.RECT vResult;
            WindowsAPI.GetWindowRect(hostHandle, out vResult);            
            return vResult;
        }

        /// <summary>
        /// Splits the application window's main position between this pane (ScreenPos) and the app
        /// window (fAppWindow.ScreenPos). Both start as copies of MainPos. For side layouts the
        /// pane takes its user size plus any splitter move, clamped to at least 10 and at most 10
        /// below the main size, then hidden and minimized states override, margins are added and
        /// the app window gives up that space. When MainPos carries SWP_DRAWFRAME, the main
        /// rectangle is grown by the pane size first.
        /// </summary>
        internal virtual void RecalcScreenPosition()
        {
            if (fAppWindow != null && fAppWindow.Handle != IntPtr.Zero)
            {
                fNeedDockUpdate = false;
                bool sizeChanged = (fAppWindow.MainPos.flags & WindowsAPI.SWP_DRAWFRAME) != 0;

                OBDELIXRect vOffset = PaneOffset;
                int vHeaderHeight = 0;
                ObdelixInternalRegionState vState = fObdelixControl.FormRegion.State;

                int vSplitSize = SplitterDepth.Normal;
                if (vState == ObdelixInternalRegionState.ssHidden)
                    vSplitSize = SplitterDepth.Collapsed; 
                else
                if (vState == ObdelixInternalRegionState.ssMinimized)
                    vSplitSize = 4; 

                // Smallest pane height in Top and Bottom layouts: 10, or header plus splitter plus
                // 1 when the header shows; header 24 with splitter 6 gives 31.
                int vRequiredSpace = 10;

                if (IsHeaderVisible())
                {
                    vHeaderHeight = this.HeaderHeight;
                    vRequiredSpace = vHeaderHeight + vSplitSize + 1;
                }

                this.ScreenPos = fAppWindow.MainPos;

                fAppWindow.ScreenPos = fAppWindow.MainPos;

                switch (fObdelixControl.ObdelixLayout)
                {
                    case OBDELIXWindowLayout.Client:
                        if (fObdelixControl.IsClientLayout)
                        {
                            if (IsHeaderVisible())
                            {
                                this.ScreenPos.cy = vHeaderHeight + vSplitSize + vOffset.Top + vOffset.Bottom + 1;
                                fAppWindow.ScreenPos.y += this.ScreenPos.cy;
                                fAppWindow.ScreenPos.cy -= this.ScreenPos.cy;
                            }
                            else
                            {
                                this.ScreenPos.cx = 0;
                                this.ScreenPos.cy = 0;
                            }
                        }
                        else
                        {
                            fObdelixControl.fSplitterStyle = 0;
                            fAppWindow.ScreenPos.cx = 0;
                        }
                        break;
                    // With MainPos.cx 800, a UserWidth of 900 gives 900, clamped to 790, and a
                    // UserWidth of 4 gives 10. During a splitter move the clamped value is written
                    // back into UserWidth.
                    case OBDELIXWindowLayout.Left:
                        this.ScreenPos.cx = UserWidth + SplitterMove.X;
                        if (sizeChanged)
                        {
                            this.ScreenPos.x = this.Left;
                            fAppWindow.MainPos.x = this.ScreenPos.x;
                            fAppWindow.MainPos.cx += this.ScreenPos.cx;
                        }
                        if ((SplitterMove.X != 0) && fObdelixControl.Injected)
                            this.UserWidth = this.ScreenPos.cx;
                        
                        if (this.ScreenPos.cx > fAppWindow.MainPos.cx - 10)
                        {
                            this.ScreenPos.cx = fAppWindow.MainPos.cx - 10;
                            if (SplitterMove.X != 0)
                                this.UserWidth = this.ScreenPos.cx;
                        }
                        else
                        {
                            if (this.ScreenPos.cx < 10)
                            {
                                this.ScreenPos.cx = 10;
                                if (SplitterMove.X != 0)
                                    this.UserWidth = this.ScreenPos.cx;
                            }
                        }
                        switch (fObdelixControl.FormRegion.State)
                        {
                            case ObdelixInternalRegionState.ssHidden:
                                this.ScreenPos.cx = vSplitSize;
                                break;
                            case ObdelixInternalRegionState.ssMinimized:
                                this.ScreenPos.cx = vHeaderHeight + vSplitSize;
                                break;
                        }
                        this.ScreenPos.cx += vOffset.Left + vOffset.Right;

                        // Convert.ToByte(!sizeChanged) is 1 or 0, so the app window moves right
                        // and narrows by the pane width only when the main rectangle was not grown
                        // above.
                        fAppWindow.ScreenPos.x += this.ScreenPos.cx * Convert.ToByte(!sizeChanged);
                        fAppWindow.ScreenPos.cx -= this.ScreenPos.cx * Convert.ToByte(!sizeChanged);
                        break;
                    case OBDELIXWindowLayout.Right:
                        this.ScreenPos.cx = UserWidth - SplitterMove.X;
                        if (sizeChanged)
                            fAppWindow.MainPos.cx += this.ScreenPos.cx;
                        if ((SplitterMove.X != 0) && fObdelixControl.Injected)
                            this.UserWidth = this.ScreenPos.cx;
                        
                        if (this.ScreenPos.cx > fAppWindow.MainPos.cx - 10)
                        {
                            this.ScreenPos.cx = fAppWindow.MainPos.cx - 10;
                            if (SplitterMove.X != 0)
                                this.UserWidth = this.ScreenPos.cx;
                        }
                        else
                        {
                            if (this.ScreenPos.cx < 10)
                            {
                                this.ScreenPos.cx = 10;
                                if (SplitterMove.X != 0)
                                    this.UserWidth = this.ScreenPos.cx;
                            }
                        }
                        
                        switch (fObdelixControl.FormRegion.State)
                        {
                            case ObdelixInternalRegionState.ssHidden:
                                this.ScreenPos.cx = vSplitSize;
                                break;
                            case ObdelixInternalRegionState.ssMinimized:
                                this.ScreenPos.cx = vHeaderHeight + vSplitSize;
                                break;
                        }
                        this.ScreenPos.cx += vOffset.Left + vOffset.Right;
                        
                        // The pane is placed flush against the right edge of the main rectangle,
                        // which may have been grown above.
                        this.ScreenPos.x = fAppWindow.MainPos.x + fAppWindow.MainPos.cx - this.ScreenPos.cx;
                        fAppWindow.ScreenPos.cx -= this.ScreenPos.cx;
                        break;
                    case OBDELIXWindowLayout.Top:
                        this.ScreenPos.cy = UserHeight + SplitterMove.Y;
                        if (sizeChanged)
                        {
                            this.ScreenPos.y = this.Top;
                            fAppWindow.MainPos.y = this.ScreenPos.y;
                            fAppWindow.MainPos.cy += this.ScreenPos.cy;
                        }
                        if ((SplitterMove.Y != 0) && fObdelixControl.Injected)
                            this.UserHeight = this.ScreenPos.cy;

                        // The header is added after the user height, so the clamps below compare
                        // the full height and write back the user height without the header.
                        if (IsHeaderVisible())
                            this.ScreenPos.cy += vHeaderHeight;
                        
                        if (this.ScreenPos.cy > fAppWindow.MainPos.cy - 10)
                        {
                            this.ScreenPos.cy = fAppWindow.MainPos.cy - 10;
                            if (SplitterMove.Y != 0)
                                this.UserHeight = this.ScreenPos.cy - vHeaderHeight;
                        }
                        else
                        {
                            if (this.ScreenPos.cy < vRequiredSpace)
                            {
                                this.ScreenPos.cy = vRequiredSpace;
                                if (SplitterMove.Y != 0)
                                    this.UserHeight = this.ScreenPos.cy - vHeaderHeight;
                            }
                        }
                        switch (fObdelixControl.FormRegion.State)
                        {
                            case ObdelixInternalRegionState.ssHidden:
                                this.ScreenPos.cy = vSplitSize;
                                break;
                            case ObdelixInternalRegionState.ssMinimized:
                                this.ScreenPos.cy = vHeaderHeight + vSplitSize;
                                break;
                        }
                        this.ScreenPos.cy += vOffset.Top + vOffset.Bottom;

                        fAppWindow.ScreenPos.y += this.ScreenPos.cy * Convert.ToByte(!sizeChanged);
                        fAppWindow.ScreenPos.cy -= this.ScreenPos.cy * Convert.ToByte(!sizeChanged);
                        break;
                    case OBDELIXWindowLayout.Bottom:
                        this.ScreenPos.cy = UserHeight - SplitterMove.Y;
                        if (sizeChanged)
                            fAppWindow.MainPos.cy += this.ScreenPos.cy;
                        if ((SplitterMove.Y != 0) && fObdelixControl.Injected)
                            this.UserHeight = this.ScreenPos.cy;
                        
                        if (IsHeaderVisible())
                            this.ScreenPos.cy += vHeaderHeight;
                        
                        if (this.ScreenPos.cy > fAppWindow.MainPos.cy - 10)
                        {
                            this.ScreenPos.cy = fAppWindow.MainPos.cy - 10;
                            if (SplitterMove.Y != 0)
                                this.UserHeight = this.ScreenPos.cy - vHeaderHeight;
                        }
                        else
                        {
                            if (this.ScreenPos.cy < vRequiredSpace)
                            {
                                this.ScreenPos.cy = vRequiredSpace;
                                if (SplitterMove.Y != 0)
                                    this.UserHeight = this.ScreenPos.cy - vHeaderHeight;
                            }
                        }
                        switch (fObdelixControl.FormRegion.State)
                        {
                            case ObdelixInternalRegionState.ssHidden:
                                this.ScreenPos.cy = vSplitSize;
                                break;
                            case ObdelixInternalRegionState.ssMinimized:
                                this.ScreenPos.cy = vHeaderHeight + vSplitSize;
                                break;
                        }
                        this.ScreenPos.cy += vOffset.Top + vOffset.Bottom;
                        
                        this.ScreenPos.y = fAppWindow.MainPos.y + fAppWindow.MainPos.cy - this.ScreenPos.cy;
                        fAppWindow.ScreenPos.cy -= this.ScreenPos.cy * Convert.ToByte(!sizeChanged);
                        break;
                    // Dock layouts leave the pane where MainPos put it and collapse the app window
                    // to zero width or height. A pending splitter move outside minimized state
                    // updates the user size from the current pane size minus margin and splitter,
                    // then clears the move.
                    case OBDELIXWindowLayout.DockLeft:
                        fAppWindow.ScreenPos.x += fAppWindow.ScreenPos.cx;
                        fAppWindow.ScreenPos.cx = 0;
                        if ((SplitterMove.X != 0) && (!IsMinimizedState()))
                        {
                            UserWidth = this.ScreenPos.cx - (vOffset.Left + vSplitSize);
                            fSplitterMove.X = 0;
                        }
                        break;
                    case OBDELIXWindowLayout.DockRight:
                        fAppWindow.ScreenPos.cx = 0;
                        if ((SplitterMove.X != 0) && (!IsMinimizedState()))
                        {
                            UserWidth = this.ScreenPos.cx - (vOffset.Right + vSplitSize);
                            fSplitterMove.X = 0;
                        }
                        break;
                    case OBDELIXWindowLayout.DockTop:
                        fAppWindow.ScreenPos.y += fAppWindow.ScreenPos.cy;
                        fAppWindow.ScreenPos.cy = 0;
                        if ((SplitterMove.Y != 0) && (!IsMinimizedState()))
                        {
                            UserHeight = this.ScreenPos.cy - vHeaderHeight - (vOffset.Top + vSplitSize);
                            fSplitterMove.Y = 0;
                        }
                        // When sizing is enabled, fNeedDockUpdate records whether the pane without
                        // its header is taller than the user height.
                        if (EnableSplitterResize())
                            fNeedDockUpdate = this.ScreenPos.cy - vHeaderHeight > this.UserHeight;
                        break;
                    case OBDELIXWindowLayout.DockBottom:
                        fAppWindow.ScreenPos.cy = 0;
                        if ((SplitterMove.Y != 0) && (!IsMinimizedState()))
                        {
                            UserHeight = this.ScreenPos.cy - vHeaderHeight - (vOffset.Bottom + vSplitSize);
                            fSplitterMove.Y = 0;
                        }
                        if (EnableSplitterResize())
                            fNeedDockUpdate = this.ScreenPos.cy - vHeaderHeight > this.UserHeight;
                        break;
                }
                // The value 1 is ORed into the flags when the computed size equals the current
                // Width and Height.
                int FormSizeChanged = 0;
                if ((ScreenPos.cx == Width) && (ScreenPos.cy == Height))
                    FormSizeChanged = 1;

                if (PositionInZOrder != (IntPtr)0)
                    ScreenPos.flags = WindowsAPI.SWP_NOACTIVATE | FormSizeChanged;
                else
                    ScreenPos.flags = WindowsAPI.SWP_NOACTIVATE | WindowsAPI.SWP_NOZORDER | FormSizeChanged;

                OffsetPanePosition();
                // With a form floating, the app window is placed after it in z-order, and XOR
                // flips SWP_NOZORDER in the flags copied from MainPos.
                if ((int)FloatingFormHandle > 0)
                {
                    fAppWindow.ScreenPos.hwndInsertAfter = FloatingFormHandle;
                    fAppWindow.ScreenPos.flags ^= WindowsAPI.SWP_NOZORDER;
                }
            }
        }

        /// <summary>
        /// Lets default processing set the cursor, then hit-tests the part under the mouse, selects
        /// it and sends it a hover notification carrying the high word of lParam, which for
        /// WM_SETCURSOR is the mouse message that caused it. Skipped while fUpdating is set during
        /// a re-layout, and when no part tree exists.
        /// </summary>
        private void WmSetCursor(ref System.Windows.Forms.Message m)
        {
            DefWndProc(ref m);
            if (!fUpdating && fMainParts != null)
            {
                BeginUpdate();

                System.Drawing.Point vPos = GetMouseCursorPos();
                ObdelixPanePart vPart = fMainParts.FindPart(vPos);
                SelectedPart = vPart;

                if (vPart != null)
                    vPart.DoMouseHover(vPart, (int)m.LParam >> 16, vPos);
                
                EndUpdate();
            }
        }

        /// <summary>
        /// Reports the background as erased so Windows does not clear it; all drawing comes from
        /// the cached bitmap, which avoids flicker between erase and paint.
        /// </summary>
        private void WmEraseBkgnd(ref System.Windows.Forms.Message m)
        {
            m.Result = (IntPtr)1;
        }

        /// <summary>
        /// Requests a WM_MOUSELEAVE notification once per entry into the window. When wParam is
        /// exactly MK_LBUTTON, the left button with no other key flags, the move goes to an active
        /// splitter ruler and, once the drag delay is used up, the selected form is dragged by the
        /// offset from the button-down point.
        /// </summary>
        private void WmMouseMove(ref System.Windows.Forms.Message m)
        {
            WindowsAPI.TRACKMOUSEEVENT tme = new WindowsAPI.TRACKMOUSEEVENT();
            DefWndProc(ref m);
            if (!fIsMouseTracking)
            {
                fIsMouseTracking = true;
                tme.cbSize = Marshal.SizeOf(tme);
                tme.dwFlags = WindowsAPI.TME_LEAVE;
                tme.hwndTrack = this.Handle;
                tme.dwHoverTime = 0;
                WindowsAPI.TrackMouseEvent(ref tme);
            }
            if ((int)m.WParam == WindowsAPI.MK_LBUTTON)
            {
                if (fSplitterRuler != null)
                {
                    System.Drawing.Point vPos = GetMouseCursorPos();
                    fSplitterRuler.DoMouseMove((int)m.WParam, vPos);
                }
                // Shifting left 16 and back right 16 sign-extends the low word, so an x of -3 left
                // of the window stays -3; the plain right shift gives the high word as y.
                System.Drawing.Point distance = new System.Drawing.Point(((int)m.LParam << 16 >> 16 /*LOWORD(m.LParam)*/) - fDragMousePos.X, ((int)m.LParam >> 16 /*HIWORD(m.LParam)*/) - fDragMousePos.Y);
                if (DelayBeforeDrag > MaxDelayBeforeDrag)
                    this.DoActionDraggingForm(distance);
                else
                    DelayBeforeDrag++;
            }
        }

        /// <summary>
        /// Clears tracking so the next move requests it again, and deselects the part, which
        /// returns it to isUp, inside an update block so the change repaints once.
        /// </summary>
        private void WmMouseLeave(ref System.Windows.Forms.Message m)
        {
            fIsMouseTracking = false;
            BeginUpdate();
            SelectedPart = null;
            EndUpdate();
            DefWndProc(ref m);
        }

        /// <summary>
        /// Hit-tests and selects the part under the cursor and passes it the press with wParam,
        /// then starts any splitter ruler and records the drag origin from lParam for WmMouseMove.
        /// </summary>
        private void WmLButtonDown(ref System.Windows.Forms.Message m)
        {
            DefWndProc(ref m);
            BeginUpdate();
            System.Drawing.Point vPos = GetMouseCursorPos();
            ObdelixPanePart vPart = fMainParts.FindPart(vPos);
            SelectedPart = vPart;
            if (vPart != null)
                vPart.DoMouseDown(vPart, (int)m.WParam, vPos);
            EndUpdate();
            // needed while dragging the container
            if (fSplitterRuler != null)
                fSplitterRuler.DoMouseDown(0, vPos);
            // needed while dragging the container
            fDragMousePos.X = (int)m.LParam << 16 >> 16;
            fDragMousePos.Y = (int)m.LParam >> 16;

        }

        /// <summary>
        /// The part is forced to isPressed before its double-click handler runs, so the handler
        /// sees it as pressed.
        /// </summary>
        private void WmLButtonDblClick(ref System.Windows.Forms.Message m)
        {
            DefWndProc(ref m);
            BeginUpdate();
            System.Drawing.Point vPos = GetMouseCursorPos();
            ObdelixPanePart vPart = fMainParts.FindPart(vPos);
            SelectedPart = vPart;
            if (vPart != null)
            {
                vPart.State = ObdelixTaskPaneButtonState.isPressed;
                vPart.DoMouseDblClick(vPart, 0, vPos);
            }
            EndUpdate();
        }

        /// <summary>
        /// Delivers the release to the part under the cursor, finishes and discards any splitter
        /// ruler, resets the drag delay and completes any form drag through DoActionStopDragging.
        /// </summary>
        private void WmLButtonUp(ref System.Windows.Forms.Message m)
        {
            DefWndProc(ref m);
            BeginUpdate();
            System.Drawing.Point mousePos = GetMouseCursorPos();
            ObdelixPanePart vPart = fMainParts.FindPart(mousePos);
            SelectedPart = vPart;
            if (vPart != null)
                vPart.DoMouseUp(vPart, 0, mousePos);
            EndUpdate();
            if (fSplitterRuler != null)
            {
                fSplitterRuler.DoMouseUp(0, mousePos);
                fSplitterRuler.Dispose();
                fSplitterRuler = null;
            }
            this.DelayBeforeDrag = 0;
            this.DoActionStopDragging();
        }

        /// <summary>
        /// Re-initialises the part tree at a new size with fUpdating set, so WM_SETCURSOR does not
        /// hit-test during the rebuild, then posts WM_PAINT. The selection is dropped without
        /// returning the old part to isUp.
        /// </summary>
        internal void RecreateParts(int AWidth, int AHeight)
        {
            CanvasChanged();
            fSelectedPart = null;
            fUpdating = true;
            try
            {
                fMainParts.Initialize();
                fMainParts.Bounds = new System.Drawing.Rectangle(0, 0, AWidth, AHeight);
            }
            finally
            {
                fUpdating = false;
            }
            WindowsAPI.PostMessage(ObdelixHandle, WindowsAPI.WM_PAINT, IntPtr.Zero, IntPtr.Zero);
        }
        
        /// <summary>
        /// Rebuilds the parts for the proposed size before the window changes; proposals with a
        /// zero or negative width or height leave the parts as they are.
        /// </summary>
        private void WmWindowPosChanging(ref System.Windows.Forms.Message m)
        {
            WindowsAPI.WINDOWPOS vWindowPos = (WindowsAPI.WINDOWPOS)Marshal.PtrToStructure(m.LParam, typeof(WindowsAPI.WINDOWPOS));
            if (vWindowPos.cx > 0 && vWindowPos.cy > 0)
                this.RecreateParts(vWindowPos.cx, vWindowPos.cy);
            DefWndProc(ref m);
        }

        /// <summary>
        /// Paints through the window DC rather than e.Graphics, covering the whole window; the clip
        /// rectangle in e is not used, which lets StartIndex pass an empty rectangle.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (this.DesignMode) 
                return;
            IntPtr vDestDC = WindowsAPI.GetWindowDC(ObdelixHandle);
            PaintTo(vDestDC, 0, 0);
            WindowsAPI.ReleaseDC(ObdelixHandle, vDestDC);
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
        {
            // for no flicking
        }

        /// <summary>
        /// Data object from the last OLE drag enter; cleared on leave and on drop.
        /// </summary>
        private object dropObject = null;

        public int OleDragEnter([In, MarshalAs(UnmanagedType.Interface)] object pDataObj, [In, MarshalAs(UnmanagedType.U4)] int grfKeyState, [In, MarshalAs(UnmanagedType.U8)] long pt, [In, Out] ref int pdwEffect)
        {
            dropObject = pDataObj;
            return 0;
        }

        /// <summary>
        /// Always reports no drop effect. When the hovered part maps to a form, it fills drag
        /// parameters from the key state, the packed point and the data object; the IUnknown
        /// reference obtained for the data object is released straight away.
        /// </summary>
        public int OleDragOver([In, MarshalAs(UnmanagedType.U4)] int grfKeyState, [In, MarshalAs(UnmanagedType.U8)] long pt, [In, Out] ref int pdwEffect)
        {
            pdwEffect = 0;
            DragSelectedPart = fMainParts.FindPart(GetMouseCursorPos());
            ObdelixDragOverMinimizedParams clParam = new ObdelixDragOverMinimizedParams();
            if (tempFormHandle != IntPtr.Zero)
            {
                clParam.KeyState = grfKeyState;
                // The packed point is split into its high and low 16 bits: pt 0x00C80064 gives a
                // first argument of 0xC8 (200) and a second of 0x64 (100).
                clParam.pt = WindowsAPI.GetApiPoint((int)(((ulong)pt & 0xFFFF0000) >> 16),(int)(((ulong)pt & 0xFFFF)));
                clParam.DataObject = Marshal.GetIUnknownForObject(dropObject);
                Marshal.Release(clParam.DataObject);
            }
            return 0;
        }

        public int OleDragLeave()
        {
            dropObject = null;
            return 0;
        }

        public int OleDrop([In, MarshalAs(UnmanagedType.Interface)] object pDataObj, [In, MarshalAs(UnmanagedType.U4)] int grfKeyState, [In, MarshalAs(UnmanagedType.U8)] long pt, [In, Out] ref int pdwEffect)
        {
            dropObject = null;
            return 0;
        }

        /// <summary>
        /// Handles WinForms drag-over. Unless a gallery form is under the cursor the effect stays
        /// None. The COM data object is pulled out through two private innerData fields and passed
        /// as an IUnknown pointer. With no form floating, the parameters are marshalled to the
        /// hovered form with msgDragOverMinimized; an answer of msgResultValue supplies the effect
        /// and, when Expand is set, shows the hovered item as the floating form. The reference is
        /// released at the end.
        /// </summary>
        internal void DoDragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            e.Effect = System.Windows.Forms.DragDropEffects.None;
            DragSelectedPart = fMainParts.FindPart(GetMouseCursorPos());
            ObdelixDragOverMinimizedParams clParam = new ObdelixDragOverMinimizedParams();
            if (tempFormHandle != IntPtr.Zero)
            {
                clParam.KeyState = e.KeyState;
                clParam.pt = WindowsAPI.GetApiPoint(e.X, e.Y);
                // Relies on the private innerData field of the DataObject wrapper and of the
                // object it wraps; InvokeMember throws if either field is absent, and the
                // exception leaves this handler.
                object innerData = e.Data.GetType().InvokeMember("innerData", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, e.Data, null);
                object innerData1 = innerData.GetType().InvokeMember("innerData", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, innerData, null);
                clParam.DataObject = Marshal.GetIUnknownForObject(innerData1);
                clParam.Effect = (int)System.Windows.Forms.DragDropEffects.Move;
                e.Effect = System.Windows.Forms.DragDropEffects.Move;
                clParam.Expand = false;
                if (FloatingFormHandle == IntPtr.Zero)
                {
                    IntPtr vParam = Marshal.AllocHGlobal(Marshal.SizeOf(clParam));
                    try
                    {
                        Marshal.StructureToPtr(clParam, vParam, false);
                        if (SubclassMessages.msgDragOverMinimized.SendMessage(tempFormHandle, IntPtr.Zero, vParam) == (IntPtr)SubclassMessages.msgResultValue)
                        {
                            // The form may rewrite Effect and Expand in the shared block, so the
                            // structure is read back before the block is freed.
                            clParam = (ObdelixDragOverMinimizedParams) Marshal.PtrToStructure(vParam, typeof(ObdelixDragOverMinimizedParams));
                            e.Effect = (System.Windows.Forms.DragDropEffects) clParam.Effect;
                            if (clParam.Expand)
                            {
                                SelectedPart = DragSelectedPart;
                                DoActionShowForm(SelectedPart, null);
                                e.Effect = System.Windows.Forms.DragDropEffects.Move;
                            }
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(vParam);
                    }
                }
                if (clParam.DataObject != IntPtr.Zero)
                    Marshal.Release(clParam.DataObject);
            }
        }

        /// <summary>
        /// A drop ends any floating form.
        /// </summary>
        internal void DoDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            FloatingFormHandle = IntPtr.Zero;
        }

        /// <summary>
        /// Moves to the previous form: with the owner's form at index 2, menu item 1 becomes the
        /// default item and form 1 is extracted. An index of 0 or below does nothing. Menu items
        /// are indexed with container indexes, so SetItemsList must have filled the menu from the
        /// same container.
        /// </summary>
        internal void DoActionSelectBack(object sender, EventArgs e)
        {
            if (ObdelixControl != null)
            {
                int itemIndex = fContainer.GetIndex(ObdelixControl.FormParam);
                if (itemIndex > 0)
                {
                    ListControl.MenuItems[itemIndex - 1].DefaultItem = true;
                    ObdelixControl.ObdelixExtract(itemIndex - 1);
                }
            }
        }

        /// <summary>
        /// Mirror of DoActionSelectBack toward the next form; the last index does nothing.
        /// </summary>
        internal void DoActionSelectNext(object sender, EventArgs e)
        {
            if (ObdelixControl != null)
            {
                int itemIndex = fContainer.GetIndex(ObdelixControl.FormParam);
                if (itemIndex < fContainer.Count - 1)
                {
                    ListControl.MenuItems[itemIndex + 1].DefaultItem = true;
                    ObdelixControl.ObdelixExtract(itemIndex + 1);
                }
            }
        }

        /// <summary>
        /// Opens the forms menu aligned to the sender button's right edge and bottom; a sender that
        /// is not a pane part is ignored.
        /// </summary>
        internal void DoActionMenuOpen(object sender, EventArgs e)
        {
            ObdelixPanePart button = sender as ObdelixPanePart;
            if (button != null)
            {
                System.Drawing.Rectangle fBounds = button.fBounds;
                System.Drawing.Point offset = new System.Drawing.Point(fBounds.Bottom, fBounds.Right);
                WindowsAPI.ClientToScreen(this.Handle, ref offset);
                ListControl.ShowAlign(this, new System.Drawing.Point(fBounds.Right + 1, fBounds.Bottom), System.Windows.Forms.LeftRightAlignment.Left);
            }
        }

        /// <summary>
        /// Posts the close-button notification, carrying the owner's handle, to the receiver named
        /// in the owner's app window properties.
        /// </summary>
        internal void DoActionCloseForm(object sender, EventArgs e)
        {
            if (fObdelixControl != null)
            {
                AppWindowProperty clParam = fObdelixControl.fAppWindowProperty;
                WindowsAPI.PostMessage(clParam.ReceiverHandle, (int)SubclassMessages.msgObdelixCloseButtonClick, fObdelixControl.Handle, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Toggles between normal and minimized. Host updates are locked now and
        /// obdelixUnlockUpdate is posted to this window, so the unlock runs from the message loop
        /// after this handler and the state change finish. Leaving minimized clears the floating
        /// form; if another form was floating and answers obdelixFormActivate with msgResultValue,
        /// the owner releases floating, otherwise the owner is activated. Hidden state is left as
        /// it is.
        /// </summary>
        internal void DoActionMinimize(object sender, EventArgs e)
        {
            if (ObdelixControl != null)
            {
                WindowsAPI.LockWindowUpdate(HostHandle);
                SubclassMessages.msgObdelixCommand.PostMessage(ObdelixHandle, (IntPtr)(int) ObdelixCommand.obdelixUnlockUpdate, IntPtr.Zero);
                switch (ObdelixControl.FormRegion.State)
                {
                    case ObdelixInternalRegionState.ssNormal:
                        ObdelixControl.SetFormRegionState(ObdelixInternalRegionState.ssMinimized);
                        break;
                    case ObdelixInternalRegionState.ssMinimized:
                        IntPtr floatingHandle = fFloatingFormHandle;
                        FloatingFormHandle = IntPtr.Zero;
                        // floatingHandle was captured before the setter cleared the field, so it
                        // still names the form that was floating.
                        if ((floatingHandle != IntPtr.Zero) && (floatingHandle != ObdelixControl.Handle))
                        {
                            if ((IntPtr)WindowsAPI.SendMessage(floatingHandle, (int)SubclassMessages.msgObdelixCommand, (IntPtr)(int)ObdelixCommand.obdelixFormActivate, IntPtr.Zero) == (IntPtr)SubclassMessages.msgResultValue)
                                ObdelixControl.ReleaseFloating();
                        }
                        else
                        {
                            ObdelixControl.Activate();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Toggles a gallery item's form as the floating form. Clicking the form already floating
        /// closes it; a form that answers msgSupportMinimize with msgResultValue becomes floating;
        /// any other form is extracted into the region after the pane is hidden. An out-of-range
        /// item index maps to the owner with index -1. The sender must be a gallery item, and ends
        /// isSelected when a form floats, isUp otherwise.
        /// </summary>
        internal void DoActionShowForm(object sender, EventArgs e)
        {
            IntPtr formHandle = IntPtr.Zero;
            int itemIndex = -1;
            if (ObdelixControl != null)
            {
                itemIndex = (sender as ObdelixPanePartGalleryItem).IndexOf();
                ObdelixContainerForm vForm = new ObdelixContainerForm();
                if (GetPaneItem(itemIndex, ref vForm))
                    formHandle = vForm.Param.FormHandle;
                else
                {
                    formHandle = ObdelixControl.Handle;
                    itemIndex = -1;
                }
            }
            if (formHandle == FloatingFormHandle)
                FloatingFormHandle = IntPtr.Zero;
            else
            {
                if ((IntPtr)WindowsAPI.SendMessage(formHandle, (int)SubclassMessages.msgSupportMinimize, IntPtr.Zero, IntPtr.Zero) == (IntPtr)SubclassMessages.msgResultValue)
                    FloatingFormHandle = formHandle;
                else
                {
                    FloatingFormHandle = IntPtr.Zero;
                    Hide();
                    if (ObdelixControl != null)
                        ObdelixControl.ObdelixExtract(itemIndex);
                }
            }
            if (FloatingFormHandle != IntPtr.Zero)
                (sender as ObdelixPanePartGalleryItem).State = ObdelixTaskPaneButtonState.isSelected;
            else
                (sender as ObdelixPanePartGalleryItem).State = ObdelixTaskPaneButtonState.isUp;
        }

        /// <summary>
        /// Toggles between hidden and normal inside an update lock on the application window's
        /// parent; going hidden moves focus to the host when it is visible. A minimized region is
        /// left unchanged.
        /// </summary>
        internal void DoActionHide(object sender, EventArgs e)
        {
            if (fAppWindow != null) ObdelixLockWindowUpdate(fAppWindow.Parent);
            try
            {
                switch (fObdelixControl.FormRegion.State)
                {
                    case ObdelixInternalRegionState.ssHidden:
                        fObdelixControl.SetFormRegionState(ObdelixInternalRegionState.ssNormal);
                        break;
                    case ObdelixInternalRegionState.ssNormal:
                        fObdelixControl.SetFormRegionState(ObdelixInternalRegionState.ssHidden);
                        if (WindowsAPI.IsWindowVisible(HostHandle))
                            WindowsAPI.SetFocus(HostHandle);
                        break;
                }
            }
            finally
            {
                ObdelixLockWindowUpdate(IntPtr.Zero);
            }
        }

        /// <summary>
        /// Starts or continues dragging a form with the mouse. It first checks that User32 exports
        /// SetLayeredWindowAttributes, logging a warning and stopping otherwise. With no drag yet,
        /// the selected part picks the form: a draggable gallery item in a minimized pane gives its
        /// form, or the owner for an out-of-range index; a draggable part in a normal, non-client
        /// pane gives the owner. A found form releases floating and gets a drag container; later
        /// moves feed it while visible.
        /// </summary>
        internal void DoActionDraggingForm(System.Drawing.Point MouseOffset)
        {
            try
            {
                bool vLayeredWindowAttributesSupported = false;
                IntPtr vUser32Handle = WindowsAPI.LoadLibrary("User32");
                if (vUser32Handle != IntPtr.Zero)
                {
                    vLayeredWindowAttributesSupported = WindowsAPI.GetProcAddress(vUser32Handle, "SetLayeredWindowAttributes") != IntPtr.Zero;
                    WindowsAPI.FreeLibrary(vUser32Handle);
                }
                if (!vLayeredWindowAttributesSupported)
                {
                    Log.AddWarning("Extensions DragAndDrop not supported in this version Windows.");
                    return;
                }

                if (dragContainer == null)
                {
                    IntPtr formHandle = IntPtr.Zero;
                    if (SelectedPart != null)
                    {
                        if (IsMinimizedState())
                        {
                            if (SelectedPart.EnableDrag && SelectedPart is ObdelixPanePartGalleryItem)
                            {
                                int itemIndex = (SelectedPart as ObdelixPanePartGalleryItem).IndexOf();
                                ObdelixContainerForm vForm = new ObdelixContainerForm();
                                if (GetPaneItem(itemIndex, ref vForm))
                                    formHandle = vForm.Param.FormHandle;
                                else
                                {
                                    if (ObdelixControl != null)
                                        formHandle = ObdelixControl.ObdelixHandle;
                                }
                            }
                        }
                        else
                        {
                            if (ObdelixControl != null && SelectedPart.EnableDrag && !ObdelixControl.IsClientLayout)
                                formHandle = ObdelixControl.ObdelixHandle;
                        }
                    }
                    if (formHandle != IntPtr.Zero)
                    {
                        if (ObdelixControl != null)
                            ObdelixControl.ReleaseFloating();
                        if (dragContainer == null)
                            dragContainer = new ObdelixRegionDragContainer(this, formHandle);
                        dragContainer.MousePassing(MouseOffset);
                    }
                }
                else
                {
                    if (dragContainer.Visible)
                        dragContainer.MousePassing(MouseOffset);
                }
            }
            catch (Exception error)
            {
                // Any failure discards the partly built drag container before the exception is
                // thrown on.
                if (dragContainer != null)
                {
                    dragContainer.Dispose();
                    dragContainer = null;
                }
                throw error;
            }
        }

        /// <summary>
        /// Lets the drag container select its drop target, then disposes it in finally, even when
        /// the selection throws.
        /// </summary>
        internal void DoActionStopDragging()
        {
            if (dragContainer != null)
            {
                try
                {
                    dragContainer.DoMouseSelect(null, null);
                }
                finally
                {
                    dragContainer.Dispose();
                    dragContainer = null;
                }
            }
        }

        /// <summary>
        /// Drops the cached skin so the next read loads the new theme's image; this must happen
        /// before InitSkinColors, which in the new design reads a pixel from it. Hosts at v2010 or
        /// newer also refresh the application window, and a visible pane is invalidated.
        /// </summary>
        internal override void DoThemeChanged()
        {
            base.DoThemeChanged();
            if (fSkinResourceBitmap != null)
            {
                fSkinResourceBitmap.Dispose();
                fSkinResourceBitmap = null;
            }
            InitSkinColors();
            CanvasChanged();
            if ((int)AppVersion >= ((int)OBDELIXHostVersion.v2010) && (fAppWindow != null))
                fAppWindow.ObdelixRefresh();
            if (this.Visible)
                Invalidate();
        }

        /// <summary>
        /// Moves the window to ScreenPos when its rectangle, relative to the parent's client area,
        /// differs from it, when NeedResize was called, or when checkIgnore forces it. A window at
        /// screen (300,200) under a parent whose client starts at (100,50) counts as (200,150). The
        /// owner then resizes, and a minimized pane with a floating form sends it msgSetFloatingPos
        /// with a marshalled default WINDOWPOS, freed after the synchronous send.
        /// </summary>
        internal virtual void DoResize(bool checkIgnore)
        {
            WindowsAPI.WINDOWPOS vWindowPos = new WindowsAPI.WINDOWPOS();
            WindowsAPI.RECT vRect;
            WindowsAPI.GetWindowRect(ObdelixHandle, out vRect);
            WindowsAPI.WINDOWINFO vWindowInfo;
            WindowsAPI.GetWindowInfo(WindowsAPI.GetParent(ObdelixHandle), out vWindowInfo);
            WindowsAPI.OffsetRect(ref vRect, -vWindowInfo.rcClient.Left, -vWindowInfo.rcClient.Top);
            if ((vRect.Left != this.ScreenPos.x) ||
                (vRect.Top != this.ScreenPos.y) ||
                (this.Width != this.ScreenPos.cx) ||
                (this.Height != this.ScreenPos.cy))
                fNeedResize = true;

            if (checkIgnore || fNeedResize)
            {
                CanvasChanged();
                fNeedResize = false;
                WindowsAPI.SetWindowPosAndRestoreStyle(ObdelixHandle, PositionInZOrder, ScreenPos.x, ScreenPos.y, ScreenPos.cx, ScreenPos.cy, ScreenPos.flags);

                if (fObdelixControl != null)
                {
                    fObdelixControl.DoResize();

                    if ((this.IsMinimizedState()) && ((int)(FloatingFormHandle) > 0))
                    {
                        IntPtr vParam = Marshal.AllocHGlobal(Marshal.SizeOf(vWindowPos));
                        Marshal.StructureToPtr(vWindowPos, vParam, false);
                        WindowsAPI.SendMessage(FloatingFormHandle, (int)SubclassMessages.msgSetFloatingPos, new IntPtr(0), vParam);
                        Marshal.FreeHGlobal(vParam);
                    }
                }
            }
        }

        internal virtual void DoAfterResize()
        {
            this.UpdateAppScrollBar();
        }

        /// <summary>
        /// Draws width nested 3D borders, each one pixel inside the last, after growing the
        /// rectangle by one pixel in each size; a width of 0 draws nothing.
        /// </summary>
        internal void DrawFrame3D(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, int width, System.Windows.Forms.Border3DStyle style, System.Windows.Forms.Border3DSide sides)
        {
            if (width == 0) return;
            System.Drawing.Rectangle vFrameRect = new System.Drawing.Rectangle(rect.Location, rect.Size);
            vFrameRect.Width += 1;
            vFrameRect.Height += 1;
            for (int i = 0; i < width; i++)
            {
                System.Windows.Forms.ControlPaint.DrawBorder3D(dc, vFrameRect, style, sides);
                vFrameRect.Inflate(-1, -1);
            }
        }

        /// <summary>
        /// Draws width borders with ControlPaint; a width of 0 draws nothing.
        /// </summary>
        internal void DrawFrame(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, int width, System.Drawing.Color BorderColor, System.Windows.Forms.ButtonBorderStyle style)
        {
            if (width == 0) return;
            System.Drawing.Rectangle vFrameRect = new System.Drawing.Rectangle(rect.Location, rect.Size);
            for (int i = 0; i < width; i++)
            {
                vFrameRect.Inflate(-i, -i);
                System.Windows.Forms.ControlPaint.DrawBorder(dc, vFrameRect, BorderColor, style);
            }
        }

        /// <summary>
        /// Draws width one-pixel rectangles, each inset by i from the original, so width 2 outlines
        /// the rectangle and the one just inside it.
        /// </summary>
        internal void DrawFrame(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, 
                                int width, System.Drawing.Color BorderColor)
        {
            System.Drawing.Pen vPen = new System.Drawing.Pen(BorderColor);
            if (width == 0) return;
            for (int i = 0; i < width; i++)
            {
                System.Drawing.Rectangle vFrameRect = new System.Drawing.Rectangle(rect.Location, rect.Size);
                vFrameRect.Inflate(-i, -i);
                dc.DrawRectangle(vPen, vFrameRect);
            }
            vPen.Dispose();
        }

        /// <summary>
        /// Draws a one-pixel border in the window colour around the whole window, non-client area
        /// included, through the window DC; the window rectangle is shifted to start at 0,0 first.
        /// </summary>
        internal void DrawWindowFrame(IntPtr handle)
        {
            IntPtr vDestDC = WindowsAPI.GetWindowDC(handle);
            System.Drawing.Graphics dc = System.Drawing.Graphics.FromHdc(vDestDC);
            WindowsAPI.GetWindowRect(handle, out WindowsAPI.RECT vRect);
            WindowsAPI.OffsetRect(ref vRect, -vRect.Left, -vRect.Top);
            DrawFrame(dc, new System.Drawing.Rectangle(0, 0, vRect.Right - 1, vRect.Bottom - 1), 1, fWndColor.Border);
            dc.Dispose();
            WindowsAPI.ReleaseDC(handle, vDestDC);
        }

        /// <summary>
        /// The side checks run in the order Left, Right, Top, Bottom and the first side present
        /// wins, so Left|Top draws only the left edge. The four-edge branch is reached only when
        /// none of those four bits is set.
        /// </summary>
        internal void DrawFrame(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, 
                                int width, System.Drawing.Color BorderColor, System.Windows.Forms.Border3DSide sides)
        {
            int borderWidthLeft, borderWidthTop, borderWidthRight, borderWidthBottom;

            borderWidthLeft = 0;
            borderWidthTop = 0;
            borderWidthRight = 0;
            borderWidthBottom = 0;

            if ((sides & System.Windows.Forms.Border3DSide.Left) > 0)
                borderWidthLeft = width;
            else
                if ((sides & System.Windows.Forms.Border3DSide.Right) > 0)
                    borderWidthRight = width;
                else
                    if ((sides & System.Windows.Forms.Border3DSide.Top) > 0)
                        borderWidthTop = width;
                    else
                        if ((sides & System.Windows.Forms.Border3DSide.Bottom) > 0)
                            borderWidthBottom = width;
                        else
                            if ((sides & (System.Windows.Forms.Border3DSide.All | System.Windows.Forms.Border3DSide.Middle)) > 0)
                            {
                                borderWidthLeft = width;
                                borderWidthTop = width;
                                borderWidthRight = width;
                                borderWidthBottom = width;
                            }
            System.Windows.Forms.ControlPaint.DrawBorder(dc, rect,
                BorderColor, borderWidthLeft, System.Windows.Forms.ButtonBorderStyle.Solid,
                BorderColor, borderWidthTop, System.Windows.Forms.ButtonBorderStyle.Solid,
                BorderColor, borderWidthRight, System.Windows.Forms.ButtonBorderStyle.Solid,
                BorderColor, borderWidthBottom, System.Windows.Forms.ButtonBorderStyle.Solid);
        }

        internal void DrawDots(System.Drawing.Graphics dc, System.Drawing.Rectangle rect)
        {
            DrawDots(dc, rect, true, false);
        }
        
        /// <summary>
        /// Draws up to five grip dots spaced 4 pixels along the axis and centred in rect. Vertical
        /// in 6 by 30: (30-6)/4 = 6 dots capped to 5, first row (30-20)/2 = 5, column round(1.5) =
        /// 2, so dots at y 5, 9, 13, 17 and 21. Pressed dots are dark 2x2 squares shifted one pixel
        /// across the axis; normal dots are a light 2x2 with a dark shadow below and right.
        /// </summary>
        internal void DrawDots(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, bool Vertical, bool Pressed)
        {
            System.Drawing.Color vDotColor = System.Drawing.Color.FromArgb(95, 95, 95);
            int RectCount = 0;// dots count
            int offsetRow = 0;
            int offsetCol = 0;
            double value;
            if (Vertical)
            {
                value = (rect.Height - 6) / 4.0;
                RectCount = (int)Math.Round(value);
                if (RectCount > 5)
                    RectCount = 5;// max dots count;
                value = (rect.Height - RectCount * 4) / 2.0;
                offsetRow = (int)Math.Round(value);
                value = (rect.Width - 3) / 2.0;
                offsetCol = (int)Math.Round(value);
            }
            else
            {
                value = (rect.Width - 6) / 4.0;
                RectCount = (int)Math.Round(value);
                if (RectCount > 5)
                    RectCount = 5;
                value = (rect.Width - RectCount * 4) / 2.0;
                offsetCol = (int)Math.Round(value);
                value = (rect.Height - 3) / 2.0;
                offsetRow = (int)Math.Round(value);
            }

            if (rect.Width > 0 && rect.Height > 0)
            {
                System.Drawing.Bitmap vDotsBitmap = new System.Drawing.Bitmap(rect.Width, rect.Height);
                // A new bitmap starts fully transparent, and MakeTransparent on its first pixel
                // keeps every untouched pixel transparent when the bitmap is drawn over the pane.
                vDotsBitmap.MakeTransparent(vDotsBitmap.GetPixel(0, 0));

                for (int i = 0; i < RectCount; i++)
                {
                    int X, Y;

                    if (Vertical)
                    {
                        X = offsetCol;
                        Y = offsetRow + i * 4;
                    }
                    else
                    {
                        Y = offsetRow;
                        X = offsetCol + i * 4;
                    }
                    if (Pressed)
                    {
                        if (Vertical)
                            X++;
                        else
                            Y++;
                        vDotsBitmap.SetPixel(X, Y, vDotColor);
                        vDotsBitmap.SetPixel(X + 1, Y, vDotColor);
                        vDotsBitmap.SetPixel(X, Y + 1, vDotColor);
                        vDotsBitmap.SetPixel(X + 1, Y + 1, vDotColor);
                    }
                    else
                    {
                        vDotsBitmap.SetPixel(X, Y, System.Drawing.SystemColors.Window);
                        vDotsBitmap.SetPixel(X + 1, Y, System.Drawing.SystemColors.Window);
                        vDotsBitmap.SetPixel(X, Y + 1, System.Drawing.SystemColors.Window);
                        vDotsBitmap.SetPixel(X + 1, Y + 1, System.Drawing.SystemColors.Control);
                        vDotsBitmap.SetPixel(X + 2, Y + 1, vDotColor);
                        vDotsBitmap.SetPixel(X + 1, Y + 2, vDotColor);
                        vDotsBitmap.SetPixel(X + 2, Y + 2, vDotColor);
                    }
                }
                dc.DrawImage(vDotsBitmap, rect);
                if (vDotsBitmap != null) 
                    vDotsBitmap.Dispose();
            }
        }

        /// <summary>
        /// Themed mode fills with the window background colour, simple mode with the system Control
        /// colour.
        /// </summary>
        internal virtual void DrawBackGround(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, DrawMode mode)
        {
            System.Drawing.SolidBrush vBrush = null;
            if (mode == DrawMode.drwThemed)
                vBrush = new System.Drawing.SolidBrush(fWndColor.Background);
            else
                vBrush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.Control);
            dc.FillRectangle(vBrush, rect);
            vBrush.Dispose();
        }
       
        /// <summary>
        /// Fills with antialiasing off so edges stay sharp, then restores the caller's smoothing
        /// mode.
        /// </summary>
        internal virtual void DrawBackGround(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, System.Drawing.Color color)
        {
            System.Drawing.SolidBrush vBrush = null;
            vBrush = new System.Drawing.SolidBrush(color);
            System.Drawing.Drawing2D.SmoothingMode vSmoothingMode = dc.SmoothingMode;
            dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            dc.FillRectangle(vBrush, rect);
            dc.SmoothingMode = vSmoothingMode;
            vBrush.Dispose();
        }
        
        /// <summary>
        /// New design: stretches the header skin over the pane and, when the header is highlighted,
        /// overlays the focused button skin at half opacity one pixel inside. Old design in themed
        /// mode: theme indexes 23 and up draw a 64x24 block chosen by theme, lower indexes tile a
        /// one-pixel column at x equal to the index, scaled vertically by DPI; a highlighted header
        /// uses column 6 or 5. Simple mode fills plainly, and the old design then draws the frame.
        /// </summary>
        internal virtual void DrawPane(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, DrawMode mode, int BorderSize)
        {
            if (NewDesign)
            {
                System.Drawing.Rectangle indentRect = new System.Drawing.Rectangle();
                System.Drawing.Rectangle paneRect = new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);
                DrawImageByParts(dc, paneRect, GetSkinRect(ObdelixSkinPartKind.Header, ObdelixTaskPaneButtonState.isUp, ref indentRect), indentRect);
                if (IsHeaderHighlight())
                {
                    paneRect.Inflate(-1, -1);
                    DrawImageByParts(dc, paneRect, GetSkinRect(ObdelixSkinPartKind.Button, ObdelixTaskPaneButtonState.isFocused, ref indentRect), indentRect, 0.5f);
                }
            }
            else
            {
                if (ThemeResourceBitmap != null && mode == DrawMode.drwThemed)
                {
                    System.Drawing.Point aPoint;
                    if (!IsHeaderHighlight())
                    {
                        if ((int)ThemeIndex >= 23)
                        {
                            System.Drawing.Rectangle vMainRect = new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height);
                            System.Drawing.Drawing2D.SmoothingMode prevSmoothingMode = dc.SmoothingMode;
                            dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                            switch (ThemeIndex)
                            {
                                case ThemeColorIndex.Office2010_Blue:
                                    aPoint = new System.Drawing.Point(60, 90);
                                    break;
                                case ThemeColorIndex.Office2010_Silver:
                                    aPoint = new System.Drawing.Point(130, 90);
                                    break;
                                case ThemeColorIndex.Office2010_Black:
                                    aPoint = new System.Drawing.Point(60, 117);
                                    break;
                                default:
                                    aPoint = new System.Drawing.Point(60, 90);
                                    break;
                            }
                            dc.DrawImage(ThemeResourceBitmap, vMainRect, aPoint.X, aPoint.Y, 64, 24, System.Drawing.GraphicsUnit.Pixel);
                            dc.SmoothingMode = prevSmoothingMode;
                        }
                        else
                        {
                            aPoint = new System.Drawing.Point((int)ThemeIndex, 0);
                            if (aPoint.X <= 0)
                                aPoint.X = 0;
                            System.Drawing.Imaging.ImageAttributes imageAttr = new System.Drawing.Imaging.ImageAttributes();
                            System.Drawing.TextureBrush vTextureBrush = new System.Drawing.TextureBrush(ThemeResourceBitmap, new System.Drawing.Rectangle(aPoint.X, 0, 1, 26));
                            vTextureBrush.TranslateTransform(0, rect.Top);
                            vTextureBrush.ScaleTransform(1, (float)DPIratio);
                            dc.FillRectangle(vTextureBrush, rect.X, rect.Y, rect.Width, rect.Height);
                            vTextureBrush.Dispose();
                        }
                    }
                    else
                    {
                        if (ThemeIndex == ThemeColorIndex.Office2010_Black)
                            aPoint = new System.Drawing.Point(6, 0);
                        else
                            aPoint = new System.Drawing.Point(5, 0);
                        System.Drawing.TextureBrush vTextureBrush = new System.Drawing.TextureBrush(ThemeResourceBitmap, new System.Drawing.Rectangle(aPoint.X, 0, 1, 26));
                        vTextureBrush.TranslateTransform(0, rect.Top);
                        vTextureBrush.ScaleTransform(1, (float)DPIratio);
                        dc.FillRectangle(vTextureBrush, rect.X, rect.Y, rect.Width - 1, rect.Height);
                        vTextureBrush.Dispose();
                    }
                }
                else
                    DrawBackGround(dc, rect, mode);
                DrawPaneFrame(dc, rect, BorderSize, mode);
            }
        }

        /// <summary>
        /// Chooses minimized or normal pane drawing for the preset, themed for tpsXP and simple for
        /// tpsDefault, always with a border of 1.
        /// </summary>
        internal void DrawPane(System.Drawing.Graphics dc, System.Drawing.Rectangle rect)
        {
            switch (fPreset)
            {
                case ObdelixTaskPanePreset.tpsXP:
                    if (IsMinimizedState())
                        this.DrawPaneMinimize(dc, rect, DrawMode.drwThemed, 1);
                    else
                        this.DrawPane(dc, rect, DrawMode.drwThemed, 1);
                    break;
                case ObdelixTaskPanePreset.tpsDefault:
                    if (IsMinimizedState())
                        this.DrawPaneMinimize(dc, rect, DrawMode.drwSimple, 1);
                    else
                        this.DrawPane(dc, rect, DrawMode.drwSimple, 1);
                    break;
            }
        }

        /// <summary>
        /// Fills the background first. New design: dock layouts use the HeaderMinimize skin, others
        /// the Header skin. Old themed design: item background with an item-colour outline and a
        /// second outline one pixel inside, white or, for ThemeColorIndex.Office2010_Black, the
        /// button border colour. Simple mode uses Control with a system-colour outline and a white
        /// inner one.
        /// </summary>
        internal virtual void DrawPaneMinimize(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, DrawMode mode, int BorderSize)
        {
            DrawBackGround(dc, rect, mode);
            if (NewDesign)
            {
                System.Drawing.Rectangle indentRect = new System.Drawing.Rectangle();
                System.Drawing.Rectangle paneRect = new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);
                if (IsDockLayout())
                    DrawImageByParts(dc, paneRect, GetSkinRect(ObdelixSkinPartKind.HeaderMinimize, ObdelixTaskPaneButtonState.isUp, ref indentRect), indentRect);
                else
                    DrawImageByParts(dc, paneRect, GetSkinRect(ObdelixSkinPartKind.Header, ObdelixTaskPaneButtonState.isUp, ref indentRect), indentRect);
            }
            else
            {
                System.Drawing.SolidBrush vBackgroundBrush = new System.Drawing.SolidBrush(fItemColor.Background);
                System.Drawing.Pen vBorderPen = new System.Drawing.Pen(fItemColor.Border);
                try
                {
                    if (mode == DrawMode.drwThemed)
                    {
                        dc.FillRectangle(vBackgroundBrush, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                        dc.DrawRectangle(vBorderPen, new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1));
                        if (this.ThemeIndex == ThemeColorIndex.Office2010_Black)
                            vBorderPen.Color = fBtnColor.Border; else
                            vBorderPen.Color = System.Drawing.Color.White;
                        dc.DrawRectangle(vBorderPen, new System.Drawing.Rectangle(rect.Left + 1, rect.Top + 1, rect.Width - 3, rect.Height - 3));
                    }
                    else
                    {
                        vBackgroundBrush.Color = System.Drawing.SystemColors.Control;
                        dc.FillRectangle(vBackgroundBrush, rect);
                        vBorderPen.Color = Utils.GetSystemColor(16);
                        dc.DrawRectangle(vBorderPen, new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1));
                        vBorderPen.Color = System.Drawing.Color.White;
                        dc.DrawRectangle(vBorderPen, new System.Drawing.Rectangle(rect.Left + 1, rect.Top + 1, rect.Width - 3, rect.Height - 3));
                    }
                }
                finally
                {
                    vBackgroundBrush.Dispose();
                    vBorderPen.Dispose();
                }
            }
        }

        /// <summary>
        /// Nothing is drawn for a width of 0 or below. The new design frames only inspector panes,
        /// on all four sides; the old design draws simple mode on the left, top and right only, and
        /// themed mode with one extra pixel of height so the bottom line falls outside the
        /// rectangle.
        /// </summary>
        internal virtual void DrawPaneFrame(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, int width, DrawMode mode)
        {
            if (width > 0)
            {
                if (NewDesign)
                {
                    if (fIsInspector)
                    {
                        switch (mode)
                        {
                            case DrawMode.drwSimple:
                                DrawFrame3D(dc, rect, width, System.Windows.Forms.Border3DStyle.RaisedInner, System.Windows.Forms.Border3DSide.Left | System.Windows.Forms.Border3DSide.Top | System.Windows.Forms.Border3DSide.Right | System.Windows.Forms.Border3DSide.Bottom);
                                break;
                            case DrawMode.drwThemed:
                                DrawFrame(dc, rect, width, fWndColor.Border);
                                break;
                        }
                    }
                }
                else
                {
                    switch (mode)
                    {
                        case DrawMode.drwSimple:
                            DrawFrame3D(dc, rect, width, System.Windows.Forms.Border3DStyle.RaisedInner, System.Windows.Forms.Border3DSide.Left | System.Windows.Forms.Border3DSide.Top | System.Windows.Forms.Border3DSide.Right);
                            break;
                        case DrawMode.drwThemed:
                            DrawFrame(dc, new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width, rect.Height + 1), width, fWndColor.Border);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// New design: selected, focused or pressed items use the pressed skin when their form is
        /// floating, otherwise their own state's skin; an up item gets the focused skin at half
        /// opacity only while highlighted. Old design: the floating item gets a filled box with an
        /// outline 10 darker, then focused or pressed fills go over it, and an up highlighted item
        /// gets the focus fill.
        /// </summary>
        internal virtual void DrawGalleryItem(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, int itemIndex, ObdelixTaskPaneButtonState state, float alpha)
        {
            System.Drawing.Rectangle itemRect = new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);
            if (NewDesign)
            {
                System.Drawing.Rectangle indentRect = new System.Drawing.Rectangle();
                switch (state)
                {
                    case ObdelixTaskPaneButtonState.isSelected:
                    case ObdelixTaskPaneButtonState.isFocused:
                    case ObdelixTaskPaneButtonState.isPressed:
                        if (IsActiveIndex(itemIndex))
                            DrawImageByParts(dc, itemRect, GetSkinRect(ObdelixSkinPartKind.Button, ObdelixTaskPaneButtonState.isPressed, ref indentRect), indentRect, alpha);
                        else
                            DrawImageByParts(dc, itemRect, GetSkinRect(ObdelixSkinPartKind.Button, state, ref indentRect), indentRect, alpha);
                        break;
                    case ObdelixTaskPaneButtonState.isUp:
                        if (IsItemHighlight(itemIndex))
                            DrawImageByParts(dc, itemRect, GetSkinRect(ObdelixSkinPartKind.Button, ObdelixTaskPaneButtonState.isFocused, ref indentRect), indentRect, 0.5f);
                        break;
                }
            }
            else
            {
                System.Drawing.Pen vBorerPen;
                System.Drawing.SolidBrush vBackgroundBrush;
                if (IsActiveIndex(itemIndex))
                {
                    vBorerPen = new System.Drawing.Pen(Utils.DarkerColor(fBtnColor.FocusedEnd, 10));
                    vBackgroundBrush = new System.Drawing.SolidBrush(fBtnColor.FocusedEnd);
                    dc.FillRectangle(vBackgroundBrush, itemRect);
                    dc.DrawRectangle(vBorerPen, itemRect);
                    vBackgroundBrush.Dispose();
                    vBorerPen.Dispose();
                }
                switch (state)
                {
                    case ObdelixTaskPaneButtonState.isFocused:
                        vBackgroundBrush = new System.Drawing.SolidBrush(fItemColor.Selected);
                        dc.FillRectangle(vBackgroundBrush, itemRect);
                        vBackgroundBrush.Dispose();
                        break;
                    case ObdelixTaskPaneButtonState.isPressed:
                        vBackgroundBrush = new System.Drawing.SolidBrush(fItemColor.Pressed);
                        dc.FillRectangle(vBackgroundBrush, itemRect);
                        vBackgroundBrush.Dispose();
                        break;
                    default:
                        if (IsItemHighlight(itemIndex))
                        {
                            vBackgroundBrush = new System.Drawing.SolidBrush(fBtnColor.FocusedEnd);
                            dc.FillRectangle(vBackgroundBrush, itemRect);
                            vBackgroundBrush.Dispose();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Outlines the button only when the pane is not minimized.
        /// </summary>
        internal virtual void DrawPaneButtonFrame(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, ObdelixTaskPaneButtonState state)
        {
            if (!IsMinimizedState())
            {
                DrawFrame(dc, rect, 1, fBtnColor.Border);
            }
        }

        internal void DrawPaneButton(System.Drawing.Graphics dc, System.Drawing.Rectangle btnRect, int btnImage, ObdelixTaskPaneButtonState state, System.Windows.Forms.DockStyle style)
        {
            DrawPaneButton(dc, btnRect, btnImage, state, style, 1.0f);
        }

        /// <summary>
        /// Centres imgRect's size inside drawRect with integer division: a 20x20 button and an
        /// 11x11 glyph give an offset of 4 on each axis.
        /// </summary>
        internal System.Drawing.Rectangle GetImageRect(System.Drawing.Rectangle drawRect, System.Drawing.Rectangle imgRect)
        {
            return new System.Drawing.Rectangle(drawRect.Left + (drawRect.Width - imgRect.Width) / 2,
                                                drawRect.Top + (drawRect.Height - imgRect.Height) / 2,
                                                imgRect.Width, imgRect.Height);
        }
        
        /// <summary>
        /// Draws a header button. Nothing is drawn for an empty rectangle or when
        /// ThemeResourceBitmapT is missing, in either design. The new design draws the button skin
        /// for focused or pressed states, then the DPI-matched glyph centred, at half opacity when
        /// disabled.
        /// </summary>
        internal virtual void DrawPaneButton(System.Drawing.Graphics dc, System.Drawing.Rectangle btnRect, int btnImage, ObdelixTaskPaneButtonState state, System.Windows.Forms.DockStyle style, float alpha)
        {
            if (btnRect.IsEmpty) return;
            if (this.ThemeResourceBitmapT == null) return;
            System.Drawing.Rectangle aRect = new System.Drawing.Rectangle(btnRect.Left, btnRect.Top, btnRect.Width - 1, btnRect.Height - 1);
            if (NewDesign)
            {
                System.Drawing.Rectangle indentRect = new System.Drawing.Rectangle();
                if ((state == ObdelixTaskPaneButtonState.isFocused) || (state == ObdelixTaskPaneButtonState.isPressed))
                    DrawImageByParts(dc, aRect, GetSkinRect(ObdelixSkinPartKind.Button, state, ref indentRect), indentRect, alpha);

                System.Drawing.Rectangle btnImgPos = GetSkinRect((ObdelixTaskPaneButton)btnImage, state);
                if (state == ObdelixTaskPaneButtonState.isDisabled)
                    DrawImage(dc, GetImageRect(aRect, btnImgPos), btnImgPos, 0.5f);
                else
                    DrawImage(dc, GetImageRect(aRect, btnImgPos), btnImgPos);
            }
            else
            {
                // The old design reads 17-pixel glyphs from ThemeResourceBitmapT: column 17 times
                // btnImage, row 30 (160 for an unhighlighted ThemeColorIndex.Office2010_Black
                // header), plus 34 when disabled or 17 when pressed. btnImage 2 pressed on another
                // theme reads from (34,47). The background is a one-pixel column at twice the
                // theme index, plus 1 when pressed, at row 90 (120 for tpsDefault), stretched to
                // the button height.
                int hContOffset = 2 * ((int)ThemeIndex);
                int vContOffset = 90;
                if (Preset == ObdelixTaskPanePreset.tpsDefault)
                    vContOffset = 120;
                int imgStateOffset = 30;
                if (this.ThemeIndex == ThemeColorIndex.Office2010_Black && !IsHeaderHighlight())
                    imgStateOffset = 160;
                int hImgOffset = 17 * btnImage;
                bool vAlert = false;
                bool bgShow = false;
                System.Drawing.Color btnColor = System.Drawing.SystemColors.Control;
                switch (state)
                {
                    case ObdelixTaskPaneButtonState.isDisabled:
                        imgStateOffset += 34;
                        break;

                    case ObdelixTaskPaneButtonState.isFocused:
                        vAlert = true;
                        bgShow = true;
                        btnColor = fBtnColor.FocusedBegin;
                        break;

                    case ObdelixTaskPaneButtonState.isPressed:
                        vAlert = true;
                        bgShow = true;
                        btnColor = fBtnColor.SelectedBegin;
                        imgStateOffset += 17;
                        hContOffset = 2 * ((int)ThemeIndex) + 1;
                        break;
                }
                if (bgShow)
                {
                    if (ThemeIndex == ThemeColorIndex.Unknown)
                    {
                        System.Drawing.SolidBrush vRectBrush = new System.Drawing.SolidBrush(btnColor);
                        dc.FillRectangle(vRectBrush, aRect);
                        vRectBrush.Dispose();
                    }
                    else
                    {
                        System.Drawing.TextureBrush vTextureBrush;
                        vTextureBrush = new System.Drawing.TextureBrush(ThemeResourceBitmapT, new System.Drawing.Rectangle(hContOffset, vContOffset, 1, 17));
                        vTextureBrush.TranslateTransform(0, aRect.Top);
                        vTextureBrush.ScaleTransform(1, btnRect.Height / 17f);
                        dc.FillRectangle(vTextureBrush, aRect);
                        vTextureBrush.Dispose();
                    }
                }

                if (btnImage >= 0)
                {
                    int deltaX, deltaY;
                    deltaX = (int)Math.Round((double)(btnRect.Width - 17) / 2);
                    deltaY = (int)Math.Round((double)(btnRect.Height - 17) / 2);
                    // The dock style pins the 17x17 glyph to that edge with a margin worked out
                    // from the task button size; DockStyle.None and other styles centre it.
                    switch (style)
                    {
                        case System.Windows.Forms.DockStyle.Left:
                            deltaX = (int)Math.Round((double)(TaskButtonWidth - 17) / 2);
                            aRect = new System.Drawing.Rectangle(btnRect.Left + deltaX, btnRect.Top + deltaY, 17, 17);
                            break;
                        case System.Windows.Forms.DockStyle.Right:
                            deltaX = (int)Math.Round((double)(TaskButtonWidth - 17) / 2);
                            aRect = new System.Drawing.Rectangle(btnRect.Right - 17 - deltaX, btnRect.Top + deltaY, 17, 17);
                            break;
                        case System.Windows.Forms.DockStyle.Top:
                            deltaY = (int)Math.Round((double)(TaskButtonHeight - 17) / 2);
                            aRect = new System.Drawing.Rectangle(btnRect.Left + deltaX, btnRect.Top + deltaY, 17, 17);
                            break;
                        case System.Windows.Forms.DockStyle.Bottom:
                            deltaY = (int)Math.Round((double)(TaskButtonHeight - 17) / 2);
                            aRect = new System.Drawing.Rectangle(btnRect.Left + deltaX, btnRect.Bottom - 17 - deltaY, 17, 17);
                            break;
                        default:
                            aRect = new System.Drawing.Rectangle(btnRect.Left + deltaX, btnRect.Top + deltaY, 17, 17);
                            break;
                    }
                    // Glyph columns past the bitmap's width are skipped rather than drawn.
                    if (hImgOffset < ThemeResourceBitmapT.Width)
                        dc.DrawImage(ThemeResourceBitmapT, aRect,
                                    new System.Drawing.Rectangle(hImgOffset, imgStateOffset, 17, 17),
                                    System.Drawing.GraphicsUnit.Pixel);
                }
                if (vAlert)
                {
                    aRect = new System.Drawing.Rectangle(btnRect.Left, btnRect.Top, btnRect.Width - 1, btnRect.Height - 1);
                    DrawPaneButtonFrame(dc, aRect, state);
                }
            }
        }

        /// <summary>
        /// Minimize buttons reuse DrawPaneButton with no docking, so the glyph is centred.
        /// </summary>
        internal virtual void DrawButtonMinimize(System.Drawing.Graphics dc, System.Drawing.Rectangle btnRect, int btnImage, ObdelixTaskPaneButtonState state, float alpha)
        {
            DrawPaneButton(dc, btnRect, btnImage, state, System.Windows.Forms.DockStyle.None, alpha);
        }

        /// <summary>
        /// New design picks a text colour per theme, but a selected, focused or pressed state
        /// forces black. Old design uses black, except white for an up, unhighlighted caption on
        /// ThemeColorIndex.Office2010_Black.
        /// </summary>
        internal virtual System.Drawing.Color GetPaneTextColor(ObdelixTaskPaneButtonState state)
        {
            System.Drawing.Color result = System.Drawing.Color.Black;
            if (NewDesign)
            {
                switch (ThemeIndex)
                {
                    case ThemeColorIndex.Office2007_Blue:
                    case ThemeColorIndex.Office2010_Blue:
                        result = System.Drawing.Color.FromArgb(30, 57, 91);
                        break;

                    case ThemeColorIndex.Office2007_Silver:
                    case ThemeColorIndex.Office2010_Silver:
                    case ThemeColorIndex.Office2013_White:
                    case ThemeColorIndex.Office2013_LightGray:
                    case ThemeColorIndex.Office2013_DarkGray:
                    case ThemeColorIndex.Office2016_Colorful:
                    case ThemeColorIndex.Office2016_MediumGray:
                    case ThemeColorIndex.Office2016_White:
                        result = System.Drawing.Color.FromArgb(59, 59, 59);
                        break;

                    case ThemeColorIndex.Office2010_Black:
                    case ThemeColorIndex.Office2016_DarkGray:
                    case ThemeColorIndex.Office2016_Black:
                        result = System.Drawing.Color.White;
                        break;
                }
                switch (state)
                {
                    case ObdelixTaskPaneButtonState.isSelected:
                    case ObdelixTaskPaneButtonState.isFocused:
                    case ObdelixTaskPaneButtonState.isPressed:
                        result = System.Drawing.Color.Black;
                        break;
                }
            } else
            if((ThemeIndex == ThemeColorIndex.Office2010_Black) && (state == ObdelixTaskPaneButtonState.isUp) && !IsHeaderHighlight())
                result = System.Drawing.Color.White;
            return result;
        }

        /// <summary>
        /// Fits text into the pane's length, height for vertical panes and width otherwise, then
        /// draws it. Horizontal panes draw the string vertically centred. Vertical panes render it
        /// into a bitmap, make the background colour transparent and rotate it 270 degrees for left
        /// layouts or 90 for right ones. That colour is sampled from fPaneBitmap, so this must run
        /// while that bitmap exists, as it does during PaintBitmap.
        /// </summary>
        internal void DrawPaneText(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, string text, ObdelixTaskPaneButtonState state)
        {
            string oldValue = text;
            string Ellipsis = string.Empty;

            int vMaxSize;
            System.Drawing.Size textRect;

            System.Drawing.Font vFont = GetTextFont();
            System.Drawing.Color clRight = GetPaneTextColor(state);

            System.Drawing.SolidBrush vBrush = new System.Drawing.SolidBrush(clRight);

            if (PaneLayout == ObdelixPaneLayout.plVertical)
                vMaxSize = rect.Height;
            else
                vMaxSize = rect.Width;

            // Each failed measurement drops one character and sets the ellipsis, so text that fits
            // at once is drawn without it; when no characters remain, nothing is drawn.
            while (!(WindowsAPI.TextExtent(oldValue + Ellipsis, dc, vFont, out textRect).Width < vMaxSize))
            {
                Ellipsis = "…";
                if (oldValue.Length > 0)
                    oldValue = oldValue.Substring(0, oldValue.Length - 1);
                else
                    break;
            }

            if (oldValue.Length > 0)
            {
                // deltaY is 1 when the leftover height is odd, nudging the text one pixel down: a
                // 19-pixel rect and 14-pixel text give a top offset of 2 + 1 = 3.
                int deltaY = (rect.Height - textRect.Height) & 1;
                System.Drawing.PointF pointF = new System.Drawing.PointF();
                pointF.X = rect.Left;
                pointF.Y = rect.Top + (rect.Height - textRect.Height) / 2 + deltaY;
                if (PaneLayout == ObdelixPaneLayout.plVertical)
                {
                    System.Drawing.Bitmap vBitmap = new System.Drawing.Bitmap(textRect.Width, textRect.Height);
                    System.Drawing.Graphics vGraphics = System.Drawing.Graphics.FromImage(vBitmap);
                    System.Drawing.Color clTransparent = fPaneBitmap.GetPixel(rect.Left + rect.Width / 2, rect.Top + 2);
                    System.Windows.Forms.TextRenderer.DrawText(vGraphics, oldValue + Ellipsis, vFont, new System.Drawing.Point(0, 0), vBrush.Color, clTransparent);
                    vBitmap.MakeTransparent(clTransparent);
                    int deltaX = (rect.Width - textRect.Height) & 1;
                    switch (FormLayout)
                    {
                        case OBDELIXWindowLayout.Left:
                        case OBDELIXWindowLayout.DockLeft:
                            vBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                            dc.DrawImage(vBitmap, rect.Left + (rect.Width - vBitmap.Width) / 2 + deltaX, rect.Top);
                            break;
                        case OBDELIXWindowLayout.Right:
                        case OBDELIXWindowLayout.DockRight:
                            vBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                            dc.DrawImage(vBitmap, rect.Left + (rect.Width - vBitmap.Width) / 2, rect.Top);
                            break;
                    }
                    vGraphics.Dispose();
                    vBitmap.Dispose();
                }
                else
                    dc.DrawString(oldValue + Ellipsis, vFont, vBrush, pointF);
            }
            vFont.Dispose();
            vBrush.Dispose();
        }

        /// <summary>
        /// Draws the caption of the item at index, or the pane's TaskCaption when the index is out
        /// of range.
        /// </summary>
        internal void DrawPaneTextIndex(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, int index, ObdelixTaskPaneButtonState state)
        {
            ObdelixContainerForm vForm = new ObdelixContainerForm();
            if (GetPaneItem(index, ref vForm))
            {
                string label = vForm.Param.Caption;

                DrawPaneText(dc, rect, label, state);
            }
            else
                DrawPaneText(dc, rect, this.TaskCaption, state);
        }

        /// <summary>
        /// Draws the item's glyph only if it is a Bitmap; an out-of-range index draws the owner's
        /// icon instead.
        /// </summary>
        internal void DrawIconIndex(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, int index)
        {
            System.Drawing.Bitmap vImage;

            ObdelixContainerForm vForm = new ObdelixContainerForm();
            if (GetPaneItem(index, ref vForm))
            {
                vImage = vForm.Glyph as System.Drawing.Bitmap;
                if (vImage != null) dc.DrawImage(vImage, rect);
            }
            else
                DrawIcon(dc, rect);
        }

        internal void DrawIcon(System.Drawing.Graphics dc, System.Drawing.Rectangle rect)
        {
            if (ObdelixControl != null)
            {
                System.Drawing.Bitmap vImage = fObdelixControl.IconImage;
                if (vImage != null) dc.DrawImage(vImage, rect);
            }
        }
        
        /// <summary>
        /// Owner-draws one forms menu item. Selected or highlighted items get a filled box with an
        /// outline, in fixed colours for tpsDefault; others get the menu background plus an icon
        /// column 1.2 times the item height wide (26 for a height of 22). Forms with a non-zero
        /// application handle show their glyph centred in that column and their caption in the
        /// system menu font, bold for the default item.
        /// </summary>
        internal virtual void DrawMenuItem(System.Drawing.Graphics dc, System.Windows.Forms.MenuItem menuItem, System.Drawing.Rectangle rect, System.Windows.Forms.DrawItemState state)
        {
            int vIconWidth = TaskIconWidth;
            int vIconHeight = TaskIconHeight;
            int vIconAreaWidth = (int)Math.Round((double)(TaskMenuItemHeight * 1.2));
            bool aSelected = IsItemHighlight(menuItem.Index);

            System.Drawing.Graphics vGr = dc;
            System.Drawing.SolidBrush vBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            System.Drawing.Pen vPen;

            if ((System.Windows.Forms.DrawItemState.Selected & state) == System.Windows.Forms.DrawItemState.Selected || aSelected)
            {
                vPen = new System.Drawing.Pen(fMenuColor.ItemBorder);
                vBrush.Color = fMenuColor.ItemSelected;
                if (Preset == ObdelixTaskPanePreset.tpsDefault)
                {
                    vBrush.Color = System.Drawing.Color.FromArgb(193, 210, 238);
                    vPen.Color = System.Drawing.Color.FromArgb(49, 106, 197);
                }
                vGr.FillRectangle(vBrush, new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1));
                vGr.DrawRectangle(vPen, new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1));
                vPen.Dispose();
            }
            else
            {
                vBrush.Color = fMenuColor.ItemBackground;
                vGr.FillRectangle(vBrush, new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height));
                vBrush.Color = fMenuColor.ItemIconArea;
                if (Preset == ObdelixTaskPanePreset.tpsDefault)
                    vBrush.Color = System.Drawing.SystemColors.Control;
                vGr.FillRectangle(vBrush, new System.Drawing.Rectangle(rect.Left, rect.Top, vIconAreaWidth, rect.Height));
            }

            int itemIndex = menuItem.Index;

            if (itemIndex >= 0)
            {
                // Menu indexes are used as container indexes, so the menu must mirror fContainer
                // item for item.
                ObdelixContainerForm vForm = (ObdelixContainerForm)fContainer[itemIndex];
                if (vForm.Param.AppHandle != IntPtr.Zero)
                {
                    if (vForm.Glyph is System.Drawing.Image)
                    {
                        System.Drawing.Rectangle aRect = new System.Drawing.Rectangle (rect.Left + (vIconAreaWidth - vIconWidth) / 2, rect.Top + (this.TaskMenuItemHeight  - vIconHeight) / 2, vIconWidth, vIconHeight);
                        vGr.DrawImage(vForm.Glyph as System.Drawing.Image, aRect);
                    }
                    string menuText = vForm.Param.Caption;
                    WindowsAPI.LogFontStyles flag = WindowsAPI.LogFontStyles.FW_NORMAL;
                    System.Drawing.FontStyle defFont = System.Drawing.FontStyle.Regular;

                    if (menuItem.DefaultItem)
                    {
                        flag = WindowsAPI.LogFontStyles.FW_BOLD;
                        defFont = System.Drawing.FontStyle.Bold;
                    }
                    System.Drawing.Font vTempFont = null;

                    try
                    {
                        vTempFont = System.Drawing.Font.FromLogFont(WindowsAPI.GetSystemFont(WindowsAPI.NCFont.ncMenuFont, flag));
                    }
                    catch
                    {
                        // If the system menu font cannot be built, a copy of the control font in
                        // the matching style is used.
                        vTempFont = new System.Drawing.Font(Font, defFont);
                    }

                    System.Drawing.SizeF vTextSize = new System.Drawing.SizeF(0, 0);
                    vTextSize = vGr.MeasureString(menuText, vTempFont);
                    System.Drawing.PointF vPointF = new System.Drawing.PointF();
                    vPointF.X = TaskButtonOffset + rect.Left + vIconAreaWidth;
                    vPointF.Y = rect.Top + (rect.Height - vTextSize.ToSize().Height) / 2;
                    vBrush.Color = System.Drawing.Color.Black;
                    vGr.DrawString(menuText, vTempFont, vBrush, vPointF);
                    vTempFont.Dispose();
                }
            }
            if (vBrush != null) vBrush.Dispose();
        }

        /// <summary>
        /// New design draws the separator skin. Old design draws two adjacent lines, dark then
        /// light, inset at each end: vertical lines for a horizontal pane and horizontal lines for
        /// a vertical one.
        /// </summary>
        internal virtual void DrawSeparator(System.Drawing.Graphics dc, System.Drawing.Rectangle rect)
        {
            if (NewDesign)
                DrawImage(dc, rect, GetSkinRect(ObdelixSkinPartKind.Separator, ObdelixTaskPaneButtonState.isUp));
            else
            {
                int vOffset = 2; 
                System.Drawing.Pen vPen = new System.Drawing.Pen(fItemColor.Border);
                System.Drawing.Color vSoftColor = System.Drawing.Color.White; 
                if (ThemeIndex == ThemeColorIndex.Office2010_Black)
                    vSoftColor = fBtnColor.Border;
                if (Preset == ObdelixTaskPanePreset.tpsDefault)
                {
                    vPen.Color = System.Drawing.SystemColors.ControlDarkDark;
                    vSoftColor = System.Drawing.Color.White;
                }
                switch (PaneLayout)
                {
                    case ObdelixPaneLayout.plHorizontal:
                        dc.DrawLine(vPen, rect.Left, rect.Top + vOffset - 1, rect.Left, rect.Bottom - vOffset);
                        vPen.Color = vSoftColor;
                        dc.DrawLine(vPen, rect.Left + 1, rect.Top + vOffset - 1, rect.Left + 1, rect.Bottom - vOffset);
                        break;
                    case ObdelixPaneLayout.plVertical:
                        dc.DrawLine(vPen, rect.Left + vOffset - 1, rect.Top, rect.Right - vOffset, rect.Top);
                        vPen.Color = vSoftColor;
                        dc.DrawLine(vPen, rect.Left + vOffset - 1, rect.Top + 1, rect.Right - vOffset, rect.Top + 1);
                        break;
                }
                vPen.Dispose();
            }
        }

        /// <summary>
        /// New design and tpsXP draw flat frames in the window border colour; tpsDefault draws a
        /// sunken 3D frame.
        /// </summary>
        internal virtual void DrawBorder(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, int depth)
        {
            if (NewDesign)
                DrawFrame(dc, rect, depth, fWndColor.Border);
            else
                switch (fPreset)
                {
                    case ObdelixTaskPanePreset.tpsXP:
                        DrawFrame(dc, rect, depth, fWndColor.Border);
                        break;
                    case ObdelixTaskPanePreset.tpsDefault:
                        DrawFrame3D(dc, rect, depth, System.Windows.Forms.Border3DStyle.SunkenOuter, System.Windows.Forms.Border3DSide.All);
                        break;
                }
        }

        /// <summary>
        /// Steps from EndColor toward BeginColor in SplitSize steps, dividing before multiplying:
        /// red from 100 to 200 over 6 steps at index 3 gives 100 + (100/6)*3 = 148.
        /// </summary>
        private System.Drawing.Color GDColor(System.Drawing.Color BeginColor, System.Drawing.Color EndColor, int index, int SplitSize)
        {
            int l, u, v;
            l = EndColor.R + (BeginColor.R - EndColor.R) / SplitSize * index;
            u = EndColor.G + (BeginColor.G - EndColor.G) / SplitSize * index;
            v = EndColor.B + (BeginColor.B - EndColor.B) / SplitSize * index;
            return System.Drawing.Color.FromArgb(l, u, v);

        }
        /// <summary>
        /// Fills the splitter only for some host versions: simple for the oldest ones, themed or
        /// simple on v2003 depending on the inspector, themed on v2007 only for inspectors; every
        /// other case draws nothing.
        /// </summary>
        internal virtual void DrawSplitter(System.Drawing.Graphics dc, System.Drawing.Rectangle rect)
        {
            switch (AppVersion)
            {
                case OBDELIXHostVersion.v2000:
                case OBDELIXHostVersion.v2002:
                case OBDELIXHostVersion.vOE6:
                case OBDELIXHostVersion.vOEVista:
                    DrawBackGround(dc, rect, DrawMode.drwSimple);
                    break;
                case OBDELIXHostVersion.v2003:
                    if (fObdelixControl != null && fObdelixControl.IsInspector())
                        DrawBackGround(dc, rect, DrawMode.drwSimple);
                    else
                        DrawBackGround(dc, rect, DrawMode.drwThemed);
                    break;
                case OBDELIXHostVersion.v2007:
                    if (fObdelixControl != null && fObdelixControl.IsInspector())
                       DrawBackGround(dc, rect, DrawMode.drwThemed);
                    break;
            }
        }

        /// <summary>
        /// Copies the host's dock gradient behind the pane. It finds the dock child window and
        /// returns false when it is absent or has no height, builds the rotated gradient, then
        /// stretches column PosX (2 times the theme index minus 10, or minus 20 on v2010) over side
        /// docks; top and bottom docks fill with that column's first or last pixel. Returns true
        /// once a usable dock was found.
        /// </summary>
        internal bool DrawCTPBackground(System.Drawing.Graphics dc, System.Drawing.Rectangle rect)
        {
            bool result = false;
            int PosX = 2 * ((int)ThemeIndex - 10);
            if (AppVersion == OBDELIXHostVersion.v2010)
                PosX = 2 * ((int)ThemeIndex - 20);
            IntPtr dockHandle;
            dockHandle = Utils.FindAnyChildWindow(HostHandle, "MsoDockLeft", "MsoCommandBarDock", false);
            if (dockHandle != IntPtr.Zero)
            {
                result = true;
                WindowsAPI.GetWindowRect(dockHandle, out WindowsAPI.RECT vRect);
                if (vRect.Bottom - vRect.Top <= 0)
                    return false;
                UpdateGradientBitmap(vRect);
                System.Drawing.Drawing2D.SmoothingMode prevSmoothingMode = dc.SmoothingMode;
                dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                System.Drawing.Color aColor = System.Drawing.Color.Empty;
                System.Drawing.SolidBrush aBrush = null;
                switch (FormLayout)
                {
                    case OBDELIXWindowLayout.DockLeft:
                    case OBDELIXWindowLayout.DockRight:
                        dc.DrawImage(fGradientBitmap, rect, PosX, 0, 1, vRect.Bottom - vRect.Top, System.Drawing.GraphicsUnit.Pixel);
                        break;
                    case OBDELIXWindowLayout.DockTop:
                        aColor = fGradientBitmap.GetPixel(PosX, 1);
                        aBrush = new System.Drawing.SolidBrush(aColor);
                        dc.FillRectangle(aBrush, rect.Left, rect.Top, rect.Width, rect.Height);
                        break;
                    case OBDELIXWindowLayout.DockBottom:
                        aColor = fGradientBitmap.GetPixel(PosX, vRect.Bottom - vRect.Top - 1);
                        aBrush = new System.Drawing.SolidBrush(aColor);
                        dc.FillRectangle(aBrush, rect.Left, rect.Top, rect.Width, rect.Height);
                        break;
                }
                dc.SmoothingMode = prevSmoothingMode;
                if (aBrush != null)
                    aBrush.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Builds a 200x12 strip, widened to the dock height when that exceeds 10, from a 199x12
        /// source at y 145 in ThemeResourceBitmap, then rotates it 90 degrees so it ends 12 wide
        /// and as tall as the dock. Because of that rotation, the cache check compares the bitmap's
        /// width with the planned height and its height with the planned width; a dock 300 tall
        /// keeps a 12x300 bitmap.
        /// </summary>
        private void UpdateGradientBitmap(WindowsAPI.RECT ARect)
        {
            System.Drawing.Size vBmpSize = new System.Drawing.Size(200, 12);
            if(ARect.Bottom - ARect.Top > 10)
                vBmpSize.Width = ARect.Bottom - ARect.Top;
            if (fGradientBitmap != null)
            {
                if (fGradientBitmap.Width != vBmpSize.Height || fGradientBitmap.Height != vBmpSize.Width)
                {
                    fGradientBitmap.Dispose();
                    fGradientBitmap = null;
                }
                else
                    return;
            }
            if (fGradientBitmap == null)
            {
                fGradientBitmap = new System.Drawing.Bitmap(vBmpSize.Width, vBmpSize.Height);
                System.Drawing.Graphics vGraphics = System.Drawing.Graphics.FromImage(fGradientBitmap);
                try
                {
                    vGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    vGraphics.DrawImage(ThemeResourceBitmap, new System.Drawing.Rectangle(0, 0, vBmpSize.Width, vBmpSize.Height), 0, 145, 199, 12, System.Drawing.GraphicsUnit.Pixel);
                    fGradientBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                }
                finally
                {
                    vGraphics.Dispose();
                }
            }
        }

        /// <summary>
        /// Like DrawCTPBackground, but copies only the rows of the gradient column that line up
        /// with this window: the window's rectangle is shifted by the dock's top, so a pane 50
        /// pixels below the dock top reads from row 50.
        /// </summary>
        internal bool DrawGradient(System.Drawing.Graphics dc, System.Drawing.Rectangle rect)
        {
            int vPosX = 2 * ((int)ThemeIndex - 10);
            if (AppVersion == OBDELIXHostVersion.v2010)
                vPosX = 2 * ((int) ThemeIndex - 20);
            bool result = false;
            IntPtr dockHandle;
            dockHandle = Utils.FindAnyChildWindow(HostHandle, "MsoDockLeft", "MsoCommandBarDock", false);
            if (dockHandle != IntPtr.Zero)
            {
                result = true;
                WindowsAPI.GetWindowRect(dockHandle, out WindowsAPI.RECT vRect);
                UpdateGradientBitmap(vRect);
                System.Drawing.Drawing2D.SmoothingMode prevSmoothingMode = dc.SmoothingMode;
                dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                WindowsAPI.GetWindowRect(ObdelixHandle, out WindowsAPI.RECT vObdelixRect);
                WindowsAPI.OffsetRect(ref vObdelixRect, 0, -vRect.Top);
                dc.DrawImage(fGradientBitmap, rect, vPosX, vObdelixRect.Top, 1, vObdelixRect.Bottom - vObdelixRect.Top, System.Drawing.GraphicsUnit.Pixel);
                dc.SmoothingMode = prevSmoothingMode;
            }
            return result;
        }

        /// <summary>
        /// Maps the pane's vertical span within the dock onto the 113-pixel BackGround column of
        /// the skin. A 226-pixel dock gives scale 0.5, so a pane at 40 with height 100 reads 50
        /// rows starting 20 rows in, cut off so they end by the skin rect's bottom coordinate.
        /// skinOffset picks the column within the skin rect. Returns false without a dock or with a
        /// zero dock height.
        /// </summary>
        internal virtual bool DrawHostGradient(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, int skinOffset)
        {
            bool result = false;
            IntPtr parentHostHandle;
            parentHostHandle = Utils.FindAnyChildWindow(HostHandle, "MsoDockLeft", "MsoCommandBarDock", false);

            if (parentHostHandle != IntPtr.Zero)
            {
                WindowsAPI.GetWindowRect(parentHostHandle, out WindowsAPI.RECT vRect);
                WindowsAPI.GetWindowRect(this.ObdelixHandle, out WindowsAPI.RECT vObdelixRect);
                WindowsAPI.OffsetRect(ref vObdelixRect, -vRect.Left, -vRect.Top);
                System.Drawing.Rectangle skinRect = this.GetSkinRect(ObdelixSkinPartKind.BackGround, ObdelixTaskPaneButtonState.isUp);
                int rectHeight = GetRectHeight(vRect);
                if (rectHeight > 0)
                {
                    double aScale = (double)skinRect.Height / (double)rectHeight;
                    int vTop = (int)Math.Round(vObdelixRect.Top * aScale);
                    rectHeight = (int)Math.Round(GetRectHeight(vObdelixRect) * aScale);
                    if (vTop + rectHeight > skinRect.Bottom)
                        rectHeight = skinRect.Bottom - vTop;
                    dc.DrawImage(SkinResourceBitmap, rect, skinRect.X + skinOffset, skinRect.Y + vTop, 1, rectHeight, System.Drawing.GraphicsUnit.Pixel);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Draws the splitter grip for non-dock layouts. Depth is Collapsed when hidden and Normal
        /// otherwise, capped at 10, and the rect is narrowed to that depth and centred across the
        /// splitter. One gradient line per pixel of depth is drawn only when pressed, focused or
        /// highlighted, with the first and last lines one pixel shorter at each end unless hidden;
        /// the dots are drawn last, on top.
        /// </summary>
        internal virtual void DrawSplitterButton(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, ObdelixTaskPaneButtonState state)
        {
            if (IsDockLayout() || rect.IsEmpty)
                return;
            bool aHighlight = IsSplitterHighlight();
            int vSplitterDepth = 0;
            if (IsHiddenState())
                vSplitterDepth = SplitterDepth.Collapsed;
            else
                vSplitterDepth = SplitterDepth.Normal;
            if (vSplitterDepth > 10)
                vSplitterDepth = 10;//to make the splitter button in normal diameter, because the button size depends on the form's size
            bool isVertical = true;

            switch (FormLayout)
            {
                case OBDELIXWindowLayout.Left:
                case OBDELIXWindowLayout.Right:
                    isVertical = true;
                    if (rect.Width > vSplitterDepth)
                    {
                        rect.X += (rect.Width - vSplitterDepth) / 2;
                        rect.Width = vSplitterDepth;
                    }
                    break;
                case OBDELIXWindowLayout.Top:
                case OBDELIXWindowLayout.Bottom:
                    isVertical = false;
                    if (rect.Height > vSplitterDepth)
                    {
                        rect.Y += (rect.Height - vSplitterDepth) / 2;
                        rect.Height = vSplitterDepth;
                    }
                    break;
            }
            
            System.Drawing.Color clRight = System.Drawing.Color.White;
            System.Drawing.Color clLight = System.Drawing.Color.White;
            System.Drawing.Pen vPen = new System.Drawing.Pen(System.Drawing.SystemColors.Control);
            System.Drawing.Rectangle vStartRect = new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
            if(((ThemeIndex == ThemeColorIndex.Office2007_Black) || (ThemeIndex == ThemeColorIndex.Office2010_Black))&& state == ObdelixTaskPaneButtonState.isUp)
            {
            // to fix native glyph of splitter
                if (!IsHiddenState())
                    if (isVertical)
                        vStartRect.Offset(1, 0);
                    else
                        vStartRect.Offset(0, 1);
            }
            for (int i = 0; i < vSplitterDepth; i++)
            {
                switch (state)
                {
                    case ObdelixTaskPaneButtonState.isUp:
                        clRight = GDColor(System.Drawing.SystemColors.Control, System.Drawing.SystemColors.AppWorkspace, 1, vSplitterDepth);
                        clLight = System.Drawing.SystemColors.Control;
                        break;
                    case ObdelixTaskPaneButtonState.isFocused:
                    case ObdelixTaskPaneButtonState.isPressed:
                        clRight = fBtnColor.SelectedBegin;
                        clLight = fBtnColor.FocusedBegin;
                        break;
                }
                if (aHighlight)
                {
                    clRight = fBtnColor.SelectedBegin;
                    clLight = fBtnColor.FocusedBegin;
                }

                int offset;
                if ((i == 0 || i == (vSplitterDepth - 1)) && !IsHiddenState())
                    offset = 1;
                else 
                    offset = 0;
                switch (FormLayout)
                {
                    case OBDELIXWindowLayout.Top:
                    case OBDELIXWindowLayout.Bottom:
                        vPen.Color = GDColor(clRight, clLight, i, vSplitterDepth);
                        if (state != ObdelixTaskPaneButtonState.isUp || aHighlight)
                            dc.DrawLine(vPen, rect.Left + offset, rect.Top + i, rect.Right - offset - 1, rect.Top + i);
                        break;
                    case OBDELIXWindowLayout.Left:
                    case OBDELIXWindowLayout.Right:
                        isVertical = true;
                        vPen.Color = GDColor(clRight, clLight, i, vSplitterDepth);
                        if (state != ObdelixTaskPaneButtonState.isUp || aHighlight)
                            dc.DrawLine(vPen, rect.Left + i, rect.Top + offset, rect.Left + i, rect.Bottom - offset - 1);
                        break;
                }
            }

            DrawDots(dc, vStartRect, isVertical, state == ObdelixTaskPaneButtonState.isPressed);
            vPen.Dispose();
        }

        /// <summary>
        /// Paints the splitter outline with PatBlt into the DC of the application window's parent
        /// at the given offset, one pixel thicker across the moving axis. Runs only when the
        /// owner's EnableSize is false.
        /// </summary>
        internal virtual void DrawMoveSplitter(System.Drawing.Point aPos, System.Drawing.Rectangle ARect, bool MoveSplitter)
        {
            if (fAppWindow != null && !EnableSplitterResize())
            {
                IntPtr vDestDC = WindowsAPI.GetWindowDC(fAppWindow.Parent);
                System.Drawing.Size vSplitterDepth = new System.Drawing.Size(ARect.Width, ARect.Height);
                switch (FormLayout)
                {
                    case OBDELIXWindowLayout.Left:
                    case OBDELIXWindowLayout.Right:
                        WindowsAPI.PatBlt(vDestDC, ARect.Left + aPos.X, ARect.Top, vSplitterDepth.Width + 1, vSplitterDepth.Height, WindowsAPI.PATTERN);
                        break;
                    case OBDELIXWindowLayout.Top:
                    case OBDELIXWindowLayout.Bottom:
                        WindowsAPI.PatBlt(vDestDC, ARect.Left, ARect.Top + aPos.Y, vSplitterDepth.Width, vSplitterDepth.Height + 1, WindowsAPI.PATTERN);
                        break;
                }
                WindowsAPI.ReleaseDC(fAppWindow.Parent, vDestDC);
            }
        }

        /// <summary>
        /// Clears the whole graphics surface to dark grey, not just rect.
        /// </summary>
        internal void DrawFrameSplitter(System.Drawing.Graphics dc, System.Drawing.Rectangle rect)
        {
            dc.Clear(System.Drawing.Color.DarkGray);
        }

        internal void DrawShadow(System.Drawing.Graphics dc, System.Drawing.Rectangle rect)
        {
            DrawShadow(dc, rect, ObdelixSkinPartKind.FloatingShadow);
        }

        /// <summary>
        /// Stretches the chosen shadow skin over rect using its indents; the two-argument form uses
        /// the floating shadow.
        /// </summary>
        internal void DrawShadow(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, ObdelixSkinPartKind kind)
        {
            System.Drawing.Rectangle indentRect = new System.Drawing.Rectangle();
            System.Drawing.Rectangle paneRect = new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            DrawImageByParts(dc, paneRect, GetSkinRect(kind, ObdelixTaskPaneButtonState.isUp, ref indentRect), indentRect);
        }

        /// <summary>
        /// Fills four cut positions per axis for nine-part drawing: the outer edge pushed out by
        /// offset, the inner edge after the left or top indent, the inner edge before the right or
        /// bottom indent, and the far edge plus offset plus 1.
        /// </summary>
        private void InitEdges(ref System.Drawing.Point[] edges, System.Drawing.Rectangle R, System.Drawing.Rectangle indent, int offset)
        {
            edges[0].X = R.Left - offset; edges[0].Y = R.Top - offset;
            edges[1].X = R.Left + indent.Left; edges[1].Y = R.Top + indent.Top;
            edges[2].X = R.Right - indent.Right; edges[2].Y = R.Bottom - indent.Bottom;
            edges[3].X = R.Right + offset + 1; edges[3].Y = R.Bottom + offset + 1;
        }

        /// <summary>
        /// Stretches a skin image over rect in nine parts: corners keep their indent size while
        /// edges and centre stretch. Source cuts come from InitEdges with offset 1 and destination
        /// cuts from rect enlarged by 3 with offset 0; each cell trims one pixel on the source side
        /// and shifts by its row and column on the destination. For the Header source
        /// (37,4)-(60,33) with indent 6 the horizontal source cuts are 36, 43, 54 and 62. alpha
        /// scales opacity.
        /// </summary>
        internal void DrawImageByParts(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, System.Drawing.Rectangle sourceRect, System.Drawing.Rectangle indentRect,
                                       float alpha)
        {
            int vEdgeCount = 3;
            System.Drawing.Imaging.ColorMatrix vColorMatrix = new System.Drawing.Imaging.ColorMatrix();
            vColorMatrix.Matrix33 = alpha;

            System.Drawing.Point[] sourceEdges = new System.Drawing.Point[vEdgeCount + 1];
            System.Drawing.Point[] destEdges = new System.Drawing.Point[vEdgeCount + 1];

            InitEdges(ref sourceEdges, sourceRect, indentRect, 1);
            System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(rect.Left, rect.Top,
                                                        rect.Width + vEdgeCount, rect.Height + vEdgeCount);
            InitEdges(ref destEdges, destRect, indentRect, 0);

            System.Drawing.Imaging.ImageAttributes imageAttr = new System.Drawing.Imaging.ImageAttributes();
            imageAttr.SetColorMatrix(vColorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default,
                                     System.Drawing.Imaging.ColorAdjustType.Bitmap);

            System.Drawing.Rectangle vDestRect = new System.Drawing.Rectangle();
            System.Drawing.Rectangle vSourceRect = new System.Drawing.Rectangle();
            for (int j = 0; j < vEdgeCount; j++)
            {
                for (int i = 0; i < vEdgeCount; i++)
                {
                    SetRect(ref vDestRect, destEdges[j].X - j, destEdges[i].Y - i,
                                    destEdges[j + 1].X - 1 - j, destEdges[i + 1].Y - 1 - i);
                    SetRect(ref vSourceRect, sourceEdges[j].X + 1, sourceEdges[i].Y + 1,
                        sourceEdges[j + 1].X - 1, sourceEdges[i + 1].Y - 1);
                    dc.DrawImage(SkinResourceBitmap, vDestRect,
                                 vSourceRect.Left, vSourceRect.Top, vSourceRect.Width, vSourceRect.Height,
                                 System.Drawing.GraphicsUnit.Pixel, imageAttr);
                }
            }
            imageAttr.Dispose();
        }

        internal void DrawImageByParts(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, System.Drawing.Rectangle sourceRect, System.Drawing.Rectangle indentRect)
        {
            DrawImageByParts(dc, rect, sourceRect, indentRect, 1.0f);
        }

        /// <summary>
        /// Draws a skin region with its alpha channel scaled by alpha, leaving the colours
        /// unchanged.
        /// </summary>
        internal void DrawImage(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, System.Drawing.Rectangle imgRect, float alpha)
        {
            System.Drawing.Imaging.ColorMatrix vColorMatrix = new System.Drawing.Imaging.ColorMatrix();
            vColorMatrix.Matrix33 = alpha;
            System.Drawing.Imaging.ImageAttributes imageAttr = new System.Drawing.Imaging.ImageAttributes();
            imageAttr.SetColorMatrix(vColorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default,
                                     System.Drawing.Imaging.ColorAdjustType.Bitmap);
            dc.DrawImage(SkinResourceBitmap, rect,
                imgRect.Left, imgRect.Top, imgRect.Width, imgRect.Height,
                System.Drawing.GraphicsUnit.Pixel, imageAttr);
            imageAttr.Dispose();
        }

        internal void DrawImage(System.Drawing.Graphics dc, System.Drawing.Rectangle rect, System.Drawing.Rectangle imgRect)
        {
            dc.DrawImage(SkinResourceBitmap, rect,
                 imgRect.Left, imgRect.Top, imgRect.Width, imgRect.Height, System.Drawing.GraphicsUnit.Pixel);
        }
        
        /// <summary>
        /// No owner means no close button.
        /// </summary>
        internal bool EnableClose()
        {
            if (ObdelixControl != null) return ObdelixControl.CloseButtonOnHeader; else return false;
        }

        /// <summary>
        /// For an index inside PaneItems, true when that form has a glyph. Otherwise it falls back
        /// to the owner's icon image, shown only outside client layout and when the icon size is
        /// not empty.
        /// </summary>
        internal bool EnableIcon(int index)
        {
            bool vResult = false;
            if (this.PaneItems != null && this.PaneItems.Count > 0 && index >= 0 && index < this.PaneItems.Count)
            {
                vResult = ((ObdelixContainerForm)PaneItems[index]).Glyph != null;
            }
            else
                if (ObdelixControl != null)
                  if (ObdelixControl.IconImage != null)
                      vResult = !ObdelixControl.Icon.Size.IsEmpty && !ObdelixControl.IsClientLayout;
            return vResult;
        }

        /// <summary>
        /// When minimized, true if the owner may return to normal outside client layout, or if any
        /// container form allows region state 1; when not minimized, true if the owner may minimize
        /// outside client layout. No owner gives false.
        /// </summary>
        internal bool EnableMinimizeButton()
        {
            bool vResult = false;
            if (ObdelixControl != null)
            {
                if (IsMinimizedState())
                {
                    vResult = (ObdelixControl.ObdelixLayout != OBDELIXWindowLayout.Client) && ObdelixControl.IsRegionStateAllowed(ObdelixInternalRegionState.ssNormal);
                    if (!vResult)
                        if ((fContainer != null) && (fContainer.ExistAllowedRegionState(1)))
                            vResult = true;
                }
                else
                    vResult = (ObdelixControl.ObdelixLayout != OBDELIXWindowLayout.Client) && ObdelixControl.IsRegionStateAllowed(ObdelixInternalRegionState.ssMinimized);
            }
            return vResult;
        }

        internal bool EnableMinimizeRegion()
        {
            if (fObdelixControl != null)
                return fObdelixControl.EnableMinimizeRegion();
            else
                return true;
        }

        /// <summary>
        /// Back and next navigation needs at least two forms.
        /// </summary>
        internal bool EnableNavigation()
        {
            if (fContainer != null)
                return fContainer.Count > 1;
            else
                return false;
        }

        /// <summary>
        /// With next, true while the owner's form is not the last; otherwise true while its index
        /// is above 0.
        /// </summary>
        internal bool EnableScroll(bool next)
        {
            bool result = false;
            if ((ObdelixControl != null) && (fContainer != null))
            {
                if (next)
                    result = fContainer.GetIndex(ObdelixControl.FormParam) < fContainer.Count - 1;
                else
                    result = fContainer.GetIndex(ObdelixControl.FormParam) > 0;
            }
            return result;
        }

        /// <summary>
        /// True when the owner allows sizing or when there is no owner; DrawMoveSplitter and
        /// SetMouseCursor act only when this is false.
        /// </summary>
        internal bool EnableSplitterResize()
        {
            if (fObdelixControl != null)
                return fObdelixControl.EnableSize;
            else
                return true;
        }

        internal virtual bool EnableEffect()
        {
            return false;
        }

        internal virtual bool EnableSeparator()
        {
            return false;
        }

        internal virtual bool EnableUpdateUIState()
        {
            return true;
        }

        /// <summary>
        /// True only for the container index of the form currently floating; with no floating form,
        /// or one outside the container, no index matches.
        /// </summary>
        internal bool IsActiveIndex(int index)
        {
            int vIndex = -1;
            if (this.FloatingFormHandle != IntPtr.Zero)
                vIndex = fContainer.GetIndex(this.FloatingFormHandle);
            return (vIndex >= 0) && (vIndex == index);
        }

        internal bool IsMinimizedState()
        {
            if (ObdelixControl != null)
                return ObdelixControl.FormRegion.State == ObdelixInternalRegionState.ssMinimized;
            else
                return false;
        }

        internal bool IsHiddenState()
        {
            if (ObdelixControl != null)
                return ObdelixControl.FormRegion.State == ObdelixInternalRegionState.ssHidden;
            else
                return false;
        }

        internal bool IsNormalState()
        {
            if (ObdelixControl != null)
                return ObdelixControl.FormRegion.State == ObdelixInternalRegionState.ssNormal;
            else
                return false;
        }

        /// <summary>
        /// True when the highlight flag is on and index equals the container index of the form the
        /// highlight controller tracks; with an empty container the compared index stays 0.
        /// </summary>
        internal bool IsItemHighlight(int index)
        {
            bool vResult = false;
            if (fHighlightController != null)
            {
                int vIndex = 0;
                if (fContainer.Count > 0)
                    vIndex = fContainer.GetIndex(fHighlightController.FormHandle);
                vResult = (vIndex >= 0) && (vIndex == index) && (fHighlighted);
            }
            return vResult;
        }

        internal bool IsSplitterHighlight()
        {
            if (IsHiddenState())
                return fHighlighted;
            else
                return false;
        }

        /// <summary>
        /// Only a normal-state pane highlights its header. When the controller tracks the owner
        /// itself and has stopped, the highlight shows only while the owner instance lacks focus.
        /// </summary>
        internal bool IsHeaderHighlight()
        {
            bool vResult = false;
            if (IsNormalState() && fHighlightController != null)
            {
                if (fHighlightController.FormHandle != ObdelixControl.ObdelixHandle)
                    vResult = (fHighlighted);
                else
                {
                    if (fHighlightController.IsStoped)
                        vResult = fHighlighted && !ObdelixControl.InstanceFocused;
                    else vResult = fHighlighted;
                }
            }
            return vResult;
        }

        /// <summary>
        /// Decided by ItemType, not by FormLayout.
        /// </summary>
        internal bool IsDockLayout()
        {
            return ItemType == (int)ObdelixItemType.Dock;
        }

        internal bool IsDockMinimizedState()
        {
            if (fObdelixControl != null)
                return IsDockLayout() && fObdelixControl.FormRegion.State == ObdelixInternalRegionState.ssMinimized;
            else
                return false;
        }

        internal bool IsClientLayout()
        {
            if (fObdelixControl != null)
                return fObdelixControl.IsClientLayout;
            else
                return false;
        }

        internal bool IsInspectorForm()
        {
            if (fObdelixControl != null)
                return fObdelixControl.IsInspector();
            else
                return false;
        }

        /// <summary>
        /// Normally shown when the container holds at least the owner's minimum number of forms.
        /// For a substituted inspector region or a client layout it is shown only when the
        /// container is non-empty and has no complete regions. No owner hides it.
        /// </summary>
        internal bool IsHeaderVisible()
        {
            if (fObdelixControl != null)
            {
                bool vResult = fContainer.Count >= fObdelixControl.MinFormOnContainerWhenShowHeader;
                if (fObdelixControl.IsSubstInspectorRegion() || fObdelixControl.IsClientLayout)
                {
                    vResult = true;
                    if (fContainer.Count > 0)
                    {
                        if (ContainerForm.ExistCompleteRegions())
                            vResult = false;
                    }
                    else
                        vResult = false;
                }
                return vResult;
            }
            else
                return false;
        }

        internal bool IsSplitterVisible()
        {
            if (fObdelixControl != null)
                return fObdelixControl.IsSplitterVisible();
            else
                return true;
        }

        internal bool IsSplitButtonVisible()
        {
            if (fObdelixControl != null)
                return fObdelixControl.FSplitButtonVisible;
            else
                return false;
        }

        internal bool IsRedesignSupport(int version)
        {
            if (fObdelixControl != null)
                return fObdelixControl.IsRedesignSupport(version);
            else
                return true;
        }

        /// <summary>
        /// Rebuilds the forms menu from the container, forces the next DoResize and lays the parts
        /// out again at the current ScreenPos size.
        /// </summary>
        internal void SetItemsList()
        {
            if (fContainer != null && fObdelixControl != null)
                ListControl.UpdateItems(fContainer, ObdelixControl);
            NeedResize();
            RecreateParts(ScreenPos.cx, ScreenPos.cy);
        }

        /// <summary>
        /// The cursor changes only in a non-minimized pane whose owner does not allow sizing.
        /// </summary>
        internal void SetMouseCursor(System.Windows.Forms.Cursor ACursor)
        {
            if (!IsMinimizedState() && !EnableSplitterResize())
                this.Cursor = ACursor;
        }

        internal void SetSplitterMove(int X, int Y)
        {
            fSplitterMove.X = X;
            fSplitterMove.Y = Y;
        }

        /// <summary>
        /// Width for side layouts, height for top and bottom ones, 0 for client; any other layout
        /// leaves ASize as passed.
        /// </summary>
        internal void GetUserSize(ref int ASize)
        {
            OBDELIXWindowLayout vOBDELIXWindowLayout = this.FormLayout;
            switch (vOBDELIXWindowLayout)
            {
                case OBDELIXWindowLayout.Left:
                case OBDELIXWindowLayout.Right:
                case OBDELIXWindowLayout.DockLeft:
                case OBDELIXWindowLayout.DockRight:
                    ASize = UserWidth;
                    break;
                case OBDELIXWindowLayout.Top:
                case OBDELIXWindowLayout.Bottom:
                case OBDELIXWindowLayout.DockTop:
                case OBDELIXWindowLayout.DockBottom:
                    ASize = UserHeight;
                    break;
                case OBDELIXWindowLayout.Client:
                    ASize = 0;
                    break;
            }
        }

        /// <summary>
        /// Copies the item at index into containerForm and returns true; an out-of-range index
        /// returns false and leaves the argument as passed, which the callers' fallbacks rely on.
        /// </summary>
        internal bool GetPaneItem(int index, ref ObdelixContainerForm containerForm)
        {
            bool vResult = false;
            if (fContainer != null)
            {
                if (fContainer.Count > 0 && index >= 0 && index < fContainer.Count)
                {
                    containerForm = (ObdelixContainerForm) fContainer[index];
                    vResult = true;
                }
            }
            return vResult;
        }
        
        /// <summary>
        /// Measures the item's caption, or TaskCaption for an out-of-range index, with the control
        /// font on a temporary Graphics that is disposed in finally.
        /// </summary>
        internal System.Drawing.Size GetItemTextSize(int index)
        {
            System.Drawing.Size textRect = new System.Drawing.Size();
            ObdelixContainerForm vForm = new ObdelixContainerForm();
            System.Drawing.Graphics dc = this.CreateGraphics();
            try
            {
                if (GetPaneItem(index, ref vForm))
                {
                    string label = vForm.Param.Caption;
                    WindowsAPI.TextExtent(label, dc, this.Font, out textRect);
                }
                else
                    WindowsAPI.TextExtent(this.TaskCaption, dc, this.Font, out textRect);
            }
            finally
            {
                dc.Dispose();
            }
            return textRect;
        }

        /// <summary>
        /// Cursor position relative to the window's outer rectangle, non-client area included,
        /// which matches painting through the window DC; a cursor at screen (510,320) over a window
        /// at (500,300) gives (10,20).
        /// </summary>
        internal System.Drawing.Point GetMouseCursorPos()
        {
            WindowsAPI.POINT vMousePos;
            WindowsAPI.GetCursorPos(out vMousePos);
            WindowsAPI.GetWindowRect(Handle, out WindowsAPI.RECT vRect);
            vMousePos.X -= vRect.Left;
            vMousePos.Y -= vRect.Top;
            return new System.Drawing.Point(vMousePos.X, vMousePos.Y);
        }

        internal virtual ObdelixSplitMotion GetSplitMotion()
        {
            return ObdelixSplitMotion.traverse;
        }

        /// <summary>
        /// Asks the application window for its position with msgGetAppWindowPos into an unmanaged
        /// block. The answer is used only when it returns msgResultValue, otherwise the result
        /// stays empty; the block is freed either way.
        /// </summary>
        internal System.Drawing.Rectangle GetClipRect()
        {
            System.Drawing.Rectangle result = new System.Drawing.Rectangle(0, 0, 0, 0);
            if (fAppWindow != null)
            {
                IntPtr vParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WindowsAPI.WINDOWPOS)));
                int vResult = (int)WindowsAPI.SendMessage(
                        fAppWindow.Handle,
                        (int)SubclassMessages.msgGetAppWindowPos, IntPtr.Zero, vParam);
                if (vResult == SubclassMessages.msgResultValue)
                {
                    WindowsAPI.WINDOWPOS vWindowPos = new WindowsAPI.WINDOWPOS();
                    vWindowPos = (WindowsAPI.WINDOWPOS)Marshal.PtrToStructure(vParam, typeof(WindowsAPI.WINDOWPOS));
                    result.X = vWindowPos.x;
                    result.Y = vWindowPos.y;
                    result.Width = vWindowPos.cx;
                    result.Height = vWindowPos.cy;
                }
                Marshal.FreeHGlobal(vParam);
            }
            return result;
        }

        internal int GetRectHeight(WindowsAPI.RECT R)
        {
            return R.Bottom - R.Top;
        }

        internal int GetRectWidth(WindowsAPI.RECT R)
        {
            return R.Right - R.Left;
        }

        /// <summary>
        /// Only Minimize sets a size; other kinds leave the arguments unchanged. Dock layouts get a
        /// width of 26 scaled minus 2, which is 37 at 150%; a minimized old-design pane gets a
        /// square of header height minus 4.
        /// </summary>
        internal virtual void GetButtonSize(ObdelixTaskPaneButton kind, ref int AWidth, ref int AHeight)
        {
            int newSquare;
            switch (kind)
            {
                case ObdelixTaskPaneButton.Minimize:
                    if (NewDesign)
                    {
                        if (IsDockLayout())
                            AWidth = (int)Math.Round(26 * DPIratio) - 2;
                        else
                            AWidth = this.HeaderHeight - 2;
                    }
                    else
                    {
                        newSquare = this.HeaderHeight;
                        if (IsMinimizedState())
                        {
                            AWidth = newSquare - 4;
                            AHeight = newSquare - 4;
                        }
                        if (IsDockLayout())
                            AWidth = (int)Math.Round(26 * DPIratio) - 2;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each BeginUpdate must be paired with an EndUpdate; nested pairs delay the repaint to the
        /// outermost EndUpdate.
        /// </summary>
        internal void BeginUpdate()
        {
            ++fUpdateCount;
        }

        /// <summary>
        /// The last EndUpdate posts WM_PAINT only if the canvas was marked changed; an unbalanced
        /// extra call is clamped back to zero.
        /// </summary>
        internal void EndUpdate()
        {
            --fUpdateCount;
            if (fUpdateCount <= 0)
            {
                fUpdateCount = 0;
                if (fCanvasChanged)
                    WindowsAPI.PostMessage(this.Handle, WindowsAPI.WM_PAINT, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Marks the cached bitmap stale; nothing repaints until a later PaintTo, EndUpdate or
        /// posted WM_PAINT.
        /// </summary>
        internal void CanvasChanged()
        {
            fCanvasChanged = true;
        }

        internal void NeedResize()
        {
            fNeedResize = true;
        }

        /// <summary>
        /// Controller calls happen only for owners that support adjacent windows; otherwise Connect
        /// reports false.
        /// </summary>
        internal bool ConnectController()
        {
            bool result = false;

            if (fObdelixControl != null && fObdelixControl.IsSupportAdjacentWindow())
            {
                if (fAppController != null)
                    result = fAppController.Connect();
            }

            return result;
        }

        internal void DisconnectController()
        {
            if (fObdelixControl != null && fObdelixControl.IsSupportAdjacentWindow())
            {
                if (fAppController != null)
                    fAppController.Disconnect();
            }
        }

        internal void SwapController(IntPtr swapHandle, IntPtr oper, IntPtr param)
        {
            if (fObdelixControl != null && fObdelixControl.IsSupportAdjacentWindow())
            {
                if (fAppController != null)
                    fAppController.SwapController(swapHandle, oper, param);
            }
        }

        /// <summary>
        /// Reads blinking parameters from unmanaged memory and accepts only requests for this
        /// pane's layout. The target form becomes the first visible item and the highlight
        /// controller starts. A form missing from the container gives -1, which the StartIndex
        /// setter ignores.
        /// </summary>
        internal bool HighlightRequest(IntPtr blinkParamPtr)
        {
            bool result = false;
            ObdelixBlinkingParam blinkParam = (ObdelixBlinkingParam)Marshal.PtrToStructure(blinkParamPtr, typeof(ObdelixBlinkingParam));
            if (blinkParam.Layout == FormLayout)
            {
                result = true;
                if (fHighlightController != null)
                {
                    int vIndex = -1;
                    if (fContainer.Count > 0)
                        vIndex = fContainer.GetIndex(blinkParam.FormHandle);
                    if (StartIndex != vIndex)
                        StartIndex = vIndex;
                    fHighlightController.Initialize(blinkParam);
                }
            }
            return result;
        }

        /// <summary>
        /// Clears the highlight only when the controller tracks the given form; the Highlighted
        /// setter repaints at once when the window is visible.
        /// </summary>
        internal void ResetHighlight(IntPtr HLFormHandle) 
        {
            if (fHighlightController != null && fHighlightController.FormHandle == HLFormHandle)
            {
                fHighlightController.FormHandle = HLFormHandle;
                Highlighted = false;
            }
        }

        /// <summary>
        /// With sendRequest, forwards the request to the application window by posting
        /// msgContainerRefresh with the layout and refresh kind ORed into wParam. Otherwise picture
        /// or caption changes refresh the container, lay the parts out again and repaint
        /// synchronously, while LighReset clears the highlight for the form.
        /// </summary>
        internal void ContainerRefresh(ObdelixRefreshKind rfKind, bool sendRequest, IntPtr formHandle)
        {
            if (sendRequest && (fAppWindow != null))
                SubclassMessages.msgContainerRefresh.PostMessage(
                    fAppWindow.Handle,
                    (IntPtr)((int)FormLayout | (int)rfKind),
                    formHandle
                    );
            else
            {
                switch (rfKind)
                {
                    case ObdelixRefreshKind.Picture:
                    case ObdelixRefreshKind.Caption:
                        if (fContainer != null)
                            fContainer.Refresh(rfKind, formHandle);

                        if (fMainParts != null)
                        {
                            fUpdating = true;
                            try
                            {
                                // Assigning Bounds to itself runs the layout again without a size
                                // change, with fUpdating set so hit tests wait.
                                fMainParts.Bounds = fMainParts.Bounds;
                            }
                            finally
                            {
                                fUpdating = false;
                            }
                            CanvasChanged();
                            
                            IntPtr vDestDC = WindowsAPI.GetWindowDC(ObdelixHandle);
                            PaintTo(vDestDC, 0, 0);
                            WindowsAPI.ReleaseDC(ObdelixHandle, vDestDC);
                        }
                        break;
                    case ObdelixRefreshKind.LighReset:
                        ResetHighlight(formHandle);
                        break;
                }
            }
        }
    }
}
