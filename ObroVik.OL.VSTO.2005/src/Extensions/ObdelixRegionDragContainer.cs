/*
 * Provides a transparent overlay form that covers the host window during a pane drag and shows
 * drop-target buttons for every layout the form offers. On creation it copies state from the
 * container pane, sizes itself to the host window, and keys transparency to the corner pixel of
 * the button bitmap. It then asks the form for the target list, which arrives through WndProc into
 * InitializeItems and AddItem. During the drag, MousePassing hit-tests the button tree between
 * BeginUpdate and EndUpdate. Focusing a button runs DoMouseFocused, which asks the form for the
 * drop size and places the dragPanel preview in screen coordinates. DoMouseSelect posts the chosen
 * item type and layout back to the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;

namespace ObroVik.Extensions
{
    internal class ObdelixRegionDragContainer : ObdelixRegionShadowForm
    {
        private ObdelixRegionDragPanel dragPanel = null;
        /// <summary>
        /// Root of the button tree. It has no owner and only holds the nodes added by AddItem.
        /// </summary>
        private ObdelixDragCustomControl dragControls = null;
        private ObdelixContainerPane ContainerPane = null;
        /// <summary>
        /// Screen rectangle of the dragged pane including its header, computed in the constructor.
        /// </summary>
        private Rectangle dragRect = new Rectangle();
        /// <summary>
        /// Cursor of the pane at creation, restored in Dispose.
        /// </summary>
        private Cursor oldCursor = null;
        /// <summary>
        /// Nesting depth of BeginUpdate calls. Repainting is held back until it returns to zero.
        /// </summary>
        private int updateCount = 0;
        private IntPtr hostHandle = IntPtr.Zero;
        private IntPtr formHandle = IntPtr.Zero;
        /// <summary>
        /// Set only from the header of a received item list. While false, MousePassing ignores the
        /// mouse.
        /// </summary>
        private bool enableDragAndDrop = false;
        /// <summary>
        /// When true, reading-pane items get the reading-pane button classes and sizing rules.
        /// Otherwise they are treated like generic items.
        /// </summary>
        private bool OSCConnected = false;
        private OBDELIXHostVersion hostVersion = OBDELIXHostVersion.vUnknown;
        internal IntPtr currentPaneHandle = IntPtr.Zero;
        /// <summary>
        /// These current* fields are read by the button nodes. OffsetExcludeItem compares
        /// currentAppHandle, currentItemsCount and currentLayout.
        /// </summary>
        internal IntPtr currentAppHandle = IntPtr.Zero;
        internal OBDELIXWindowLayout currentLayout = OBDELIXWindowLayout.Left;
        internal int currentItemsCount = 0;
        internal WindowsAPI.WINDOWPOS currentScreenPos = new WindowsAPI.WINDOWPOS();

        private Bitmap buttonsBitmap = null;
        private Stream buttonsStream = null;
        /// <summary>
        /// Loaded from the embedded PNG on first access and cached. The stream is kept in
        /// buttonsStream because GDI+ needs a bitmap's source stream to stay open for the bitmap's
        /// lifetime. Dispose releases the bitmap first, then the stream.
        /// </summary>
        internal Bitmap ButtonsBitmap 
        { 
            get 
            {
                if (buttonsBitmap != null)
                    return buttonsBitmap;
                Assembly asm = Assembly.GetExecutingAssembly();
                Stream resource = asm.GetManifestResourceStream(Utils.GetResourcePath() + ".OBDELIXDragButtons.png");
                buttonsStream = resource;
                buttonsBitmap = new Bitmap(resource);
                return buttonsBitmap;
            }
        }

        internal IntPtr HostHandle { get { return hostHandle; } }

        /// <summary>
        /// Source rectangles of each layout's button image inside ButtonsBitmap. Any other layout
        /// gets an empty rectangle.
        /// </summary>
        internal Rectangle GetResourceBitmapRect(OBDELIXWindowLayout layout)
        {
            switch (layout) {
                case OBDELIXWindowLayout.Client:
                    return new Rectangle(0, 0, 88, 88);
                case OBDELIXWindowLayout.Left:
                    return new Rectangle(100, 0, 32, 29);
                case OBDELIXWindowLayout.Right:
                    return new Rectangle(140, 0, 32, 29);
                case OBDELIXWindowLayout.Top:
                    return new Rectangle(100, 50, 29, 32);
                case OBDELIXWindowLayout.Bottom:
                    return new Rectangle(140, 50, 29, 32);
            }
            return new Rectangle();
        }


        internal ObdelixRegionDragContainer(ObdelixContainerPane AOwner, IntPtr AFormHandle)
        {
            ContainerPane = AOwner;
            formHandle = AFormHandle;
            enableDragAndDrop = false;
            dragControls = new ObdelixDragCustomControl();
            oldCursor = ContainerPane.Cursor;

            // The host-derived fields are filled only when the pane and its control exist.
            // Otherwise they keep their defaults and the overlay is not moved.
            if ((ContainerPane != null) && (ContainerPane.ObdelixControl != null))
            {
                hostVersion = ContainerPane.AppVersion;
                hostHandle = ContainerPane.ObdelixControl.HostHandle;
                currentLayout = ContainerPane.ObdelixControl.ObdelixLayout;
                OSCConnected = ContainerPane.ObdelixControl.OSCConnected;
                currentScreenPos = ContainerPane.ScreenPos;
                currentPaneHandle = ContainerPane.ObdelixHandle;
                if (ContainerPane.ObdelixControl.AppWindow != null)
                    currentAppHandle = ContainerPane.ObdelixControl.AppWindow.Handle;
                if (ContainerPane.ContainerForm != null)
                    currentItemsCount = ContainerPane.ContainerForm.Count;

                // The overlay is placed exactly over the host window. This makes overlay-relative
                // node rectangles equal to host-relative ones, and DoMouseFocused relies on that
                // when it adds the host's screen origin.
                if (hostHandle != IntPtr.Zero)
                {
                    WindowsAPI.RECT r;
                    WindowsAPI.GetWindowRect(hostHandle, out r);
                    WindowsAPI.SetWindowPosAndRestoreStyle(this.ObdelixHandle,
                        IntPtr.Zero, r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top,
                        WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE);

                    if ((ContainerPane != null) && (ContainerPane.ObdelixControl != null) && (ContainerPane.ObdelixControl.AppWindow != null))
                    {
                        WindowsAPI.RECT r1;
                        WindowsAPI.GetWindowRect(ContainerPane.ObdelixControl.AppWindow.Parent, out r1);

                        WindowsAPI.WINDOWPOS pos = ContainerPane.ObdelixControl.ScreenPos;

                        // A minimized pane grows by the header height on the side it is docked to.
                        // Example for Left: x=300, cx=200 with a header of 24 gives x=276, cx=224.
                        // Right and Bottom only grow the size. A pane that is not minimized always
                        // grows upward by the header.
                        if (ContainerPane.IsMinimizedState())
                        {
                            switch (ContainerPane.ObdelixControl.ObdelixLayout)
                            {
                                case OBDELIXWindowLayout.Left:
                                    pos.x = pos.x - ContainerPane.HeaderHeight;
                                    pos.cx = pos.cx + ContainerPane.HeaderHeight;
                                    break;
                                case OBDELIXWindowLayout.Right:
                                    pos.cx = pos.cx + ContainerPane.HeaderHeight;
                                    break;
                                case OBDELIXWindowLayout.Client:
                                case OBDELIXWindowLayout.Top:
                                    pos.y = pos.y - ContainerPane.HeaderHeight;
                                    pos.cy = pos.cy + ContainerPane.HeaderHeight;
                                    break;
                                case OBDELIXWindowLayout.Bottom:
                                    pos.cy = pos.cy + ContainerPane.HeaderHeight;
                                    break;
                            }
                        }
                        else
                        {
                            pos.y = pos.y - ContainerPane.HeaderHeight;
                            pos.cy = pos.cy + ContainerPane.HeaderHeight;
                        }

                        // The pane position is relative to the app window's parent, so the
                        // parent's screen origin is added to get screen coordinates.
                        dragRect = new Rectangle(
                            r1.Left + pos.x,
                            r1.Top + pos.y,
                            pos.cx,
                            pos.cy);
                    }
                }
            }
            // Created before InitializeItems, because focusing a button can show and move the
            // panel.
            dragPanel = new ObdelixRegionDragPanel(this);

            // The bitmap's top-left pixel becomes both the back color and the transparency key, so
            // any pixel of that color shows the windows beneath. DrawResourceImage keys out the
            // same color.
            if (ButtonsBitmap != null)
                this.BackColor = ButtonsBitmap.GetPixel(0, 0);
            else
                this.BackColor = Color.Magenta;
            this.TransparencyKey = this.BackColor;

            // Sends the request for the item list. enableDragAndDrop can only be true at the next
            // line if a msgSetDragItems carrying a list reached WndProc during that send.
            InitializeItems(IntPtr.Zero);
            if (enableDragAndDrop)
                this.Visible = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (dragPanel != null)
            {
                dragPanel.Hide();
                dragPanel.Dispose();
                dragPanel = null;
            }
            if (dragControls != null)
            {
                dragControls.Dispose();
                dragControls = null;
            }
            if (buttonsBitmap != null)
            {
                buttonsBitmap.Dispose();
                buttonsBitmap = null;
            }
            if (buttonsStream != null)
            {
                buttonsStream.Dispose();
                buttonsStream = null;
            }
            // Restored even when the cursor was changed through ContainerCursor during the drag.
            ContainerPane.Cursor = oldCursor;
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (dragControls != null)
            {
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // Paints only the buttons. The preview rectangle is a separate window, dragPanel.
                dragControls.Paint(e.Graphics);
            }
        }

        private bool fCanvasChanged = false;

        /// <summary>
        /// Only sets a flag. The outermost EndUpdate repaints the tree when the flag is set.
        /// </summary>
        internal void CanvasChanged()
        {
            fCanvasChanged = true;
        }

        private Cursor containerCursor = null;

        /// <summary>
        /// The pane's cursor is written only when the value changes, so repeated hover updates with
        /// the same cursor cost nothing.
        /// </summary>
        internal Cursor ContainerCursor { get 
                                          {
                                              return containerCursor;
                                          }
                                          set 
                                          {
                                              if (value != containerCursor)
                                              {
                                                  containerCursor = value;
                                                  if (ContainerPane != null)
                                                     ContainerPane.Cursor = containerCursor;
                                              }
                                          } 
                                        }

        /// <summary>
        /// The source rectangle is grown by one pixel on every side and drawn unscaled at X, Y.
        /// Example: Left (100, 0, 32, 29) becomes (99, -1, 34, 31), drawn as a 34×31 block. The
        /// color key turns back-color pixels transparent.
        /// </summary>
        internal void DrawResourceImage(Graphics ACanvas, int X, int Y, OBDELIXWindowLayout layout)
        {
            if ((ACanvas != null) && (ButtonsBitmap != null))
            {
                ImageAttributes imageAttributes = new ImageAttributes();
                imageAttributes.SetColorKey(this.BackColor, this.BackColor); 
                Rectangle srcRect = GetResourceBitmapRect(layout);
                srcRect.Inflate(1, 1);
                ACanvas.DrawImage(ButtonsBitmap, new Rectangle(X, Y, srcRect.Width, srcRect.Height),
                                                    srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height, 
                                                    GraphicsUnit.Pixel, 
                                                    imageAttributes);
                imageAttributes.Dispose();
            }
        }

        /// <summary>
        /// A zero pointer means "request": the overlay handle is sent to the form so it can send
        /// the list back. A non-zero pointer is read as a header followed by contiguous
        /// ObdelixDragItemParams entries. Entry i lies at ListItems plus i times the structure
        /// size. Each received list appends buttons to the existing tree rather than replacing it.
        /// A header with Allowed false adds nothing and turns dragging off.
        /// </summary>
        internal void InitializeItems(IntPtr ListItems)
        {
            if (ListItems == IntPtr.Zero)
            {
                if (formHandle != IntPtr.Zero)
                    WindowsAPI.SendMessage(formHandle, (int)SubclassMessages.msgSetDragItems, ObdelixHandle, IntPtr.Zero);
            }
            else
            {
                ObdelixDragItemListHeader pItemListHeader = new ObdelixDragItemListHeader();
                pItemListHeader = (ObdelixDragItemListHeader)Marshal.PtrToStructure(ListItems, typeof(ObdelixDragItemListHeader));

                enableDragAndDrop = pItemListHeader.Allowed;

                if (enableDragAndDrop)
                {
                    int headerSize = Marshal.SizeOf(typeof(ObdelixDragItemParams));
                    Int64 firstItem = (Int64)pItemListHeader.ListItems;
                    IntPtr currentItem;
                    ObdelixDragItemParams pItem;

                    for (Int64 i = 0; i < pItemListHeader.Count; ++i)
                    {
                        currentItem = new IntPtr(firstItem + i * headerSize);
                        pItem = new ObdelixDragItemParams();
                        pItem = (ObdelixDragItemParams)Marshal.PtrToStructure(currentItem, typeof(ObdelixDragItemParams));

                        AddItem(pItem.DragLayout, pItem.ItemType, pItem.ItemHandle);
                    }

                }
            }
        }

        /// <summary>
        /// Chooses the button class from the item type. Task panes support only the four edge
        /// layouts. Reading panes use the reading-pane classes only while OSCConnected, and
        /// otherwise fall through to the generic classes together with every other type. The result
        /// is the ArrayList index of the new node, or -1 for an unsupported layout or once the tree
        /// has been disposed.
        /// </summary>
        internal int AddItem(DragWindowLayouts dragWindowLayouts, ObdelixItemType AItemType, IntPtr AWindowHandle)
        {
            if (dragControls != null)
            {
                if (AItemType == ObdelixItemType.OfficeTaskPane)
                {
                    switch (dragWindowLayouts)
                    {
                        case DragWindowLayouts.Left:
                            return dragControls.Controls.Add(new ObdelixDragControlCTP(null, this, AItemType, OBDELIXWindowLayout.Left, AWindowHandle));
                        case DragWindowLayouts.Right:
                            return dragControls.Controls.Add(new ObdelixDragControlCTP(null, this, AItemType, OBDELIXWindowLayout.Right, AWindowHandle));
                        case DragWindowLayouts.Top:
                            return dragControls.Controls.Add(new ObdelixDragControlCTP(null, this, AItemType, OBDELIXWindowLayout.Top, AWindowHandle));
                        case DragWindowLayouts.Bottom:
                            return dragControls.Controls.Add(new ObdelixDragControlCTP(null, this, AItemType, OBDELIXWindowLayout.Bottom, AWindowHandle));
                        default:
                            return -1;
                    }
                }
                else if ((AItemType == ObdelixItemType.OlReadingPane) && (OSCConnected == true))
                {
                    switch (dragWindowLayouts)
                    {
                        case DragWindowLayouts.Left:
                            return dragControls.Controls.Add(new ObdelixDragControlRP(null, this, AItemType, OBDELIXWindowLayout.Left, AWindowHandle));
                        case DragWindowLayouts.Right:
                            return dragControls.Controls.Add(new ObdelixDragControlRP(null, this, AItemType, OBDELIXWindowLayout.Right, AWindowHandle));
                        case DragWindowLayouts.Top:
                            return dragControls.Controls.Add(new ObdelixDragControlRP(null, this, AItemType, OBDELIXWindowLayout.Top, AWindowHandle));
                        case DragWindowLayouts.Bottom:
                            return dragControls.Controls.Add(new ObdelixDragControlRP(null, this, AItemType, OBDELIXWindowLayout.Bottom, AWindowHandle));
                        case DragWindowLayouts.All:
                            return dragControls.Controls.Add(new ObdelixDragControlTotalRP(null, this, AItemType, OBDELIXWindowLayout.Client, AWindowHandle));
                        default:
                            return -1;
                    }
                }
                else
                {
                    switch (dragWindowLayouts)
                    {
                        case DragWindowLayouts.Left:
                            return dragControls.Controls.Add(new ObdelixDragControl((ObdelixDragCustomControl)null, this, AItemType, OBDELIXWindowLayout.Left, AWindowHandle));
                        case DragWindowLayouts.Right:
                            return dragControls.Controls.Add(new ObdelixDragControl((ObdelixDragCustomControl)null, this, AItemType, OBDELIXWindowLayout.Right, AWindowHandle));
                        case DragWindowLayouts.Top:
                            return dragControls.Controls.Add(new ObdelixDragControl((ObdelixDragCustomControl)null, this, AItemType, OBDELIXWindowLayout.Top, AWindowHandle));
                        case DragWindowLayouts.Bottom:
                            return dragControls.Controls.Add(new ObdelixDragControl((ObdelixDragCustomControl)null, this, AItemType, OBDELIXWindowLayout.Bottom, AWindowHandle));
                        case DragWindowLayouts.All:
                            return dragControls.Controls.Add(new ObdelixDragControlTotal(null, this, AItemType, AWindowHandle));
                        default:
                            return -1;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Converts the screen cursor into overlay coordinates, the space used by node bounds.
        /// Example: a cursor at (650, 420) with the overlay at (400, 200) gives (250, 220).
        /// </summary>
        internal Point GetMouseCursorPos()
        {
            WindowsAPI.POINT pt;
            WindowsAPI.GetCursorPos(out pt);
            WindowsAPI.RECT r;
            WindowsAPI.GetWindowRect(this.ObdelixHandle, out r);
            pt.X = pt.X - r.Left;
            pt.Y = pt.Y - r.Top;
            return new Point(pt.X, pt.Y);
        }

        /// <summary>
        /// Only the outermost call clears the dirty flag, so changes flagged inside nested calls
        /// are kept until the final EndUpdate.
        /// </summary>
        internal void BeginUpdate()
        {
            if (!(updateCount > 0))
                fCanvasChanged = false;
            ++updateCount;
        }

        /// <summary>
        /// A count driven below zero is reset to zero. The repaint draws the tree straight onto the
        /// window through CreateGraphics, over its current contents.
        /// </summary>
        internal void EndUpdate()
        {
            --updateCount;
            if (!(updateCount > 0))
            {
                updateCount = 0;
                if (fCanvasChanged)
                {
                    Graphics g = this.CreateGraphics();
                    dragControls.Paint(g);
                    g.Dispose();
                    fCanvasChanged = false;
                }
            }
        }

        /// <summary>
        /// Returns (0, 0) unless the form replies 77, which means it filled the buffer with a Size.
        /// </summary>
        internal Size DefaultLayoutSize()
        {
            Size sz = new Size(0, 0);
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(sz));
            try
            {
                if (WindowsAPI.SendMessage(formHandle,
                    (int)SubclassMessages.msgGetFormDefaultSize, IntPtr.Zero, ptr) == new IntPtr(77))
                    sz = (Size)Marshal.PtrToStructure(ptr, typeof(Size));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return sz;
        }

        /// <summary>
        /// A reply of 77 to msgExistsLayout means the buffer holds a window handle. That window's
        /// screen rectangle, made relative to the host window, replaces rect. On any other reply
        /// rect is left untouched and false is returned.
        /// </summary>
        internal bool GetExistLayoutRect(IntPtr appHandle, int layout, ref Rectangle rect)
        {
            IntPtr ptr = Marshal.AllocHGlobal(IntPtr.Size);
            bool isExists = false;
            isExists = ((IntPtr)SubclassMessages.msgExistsLayout.SendMessage(appHandle, (IntPtr)layout, ptr)
                == new IntPtr(77));
            if (isExists)
            {
                IntPtr handle;
                handle = Marshal.ReadIntPtr(ptr);
                WindowsAPI.RECT r;
                WindowsAPI.GetWindowRect(handle, out r);
                WindowsAPI.RECT r1;
                WindowsAPI.GetWindowRect(hostHandle, out r1);
                WindowsAPI.OffsetRect(ref r, -r1.Left, -r1.Top);
                rect = WindowsAPI.GetNetRect(r);
            }
            Marshal.FreeHGlobal(ptr);
            return isExists;
        }

        /// <summary>
        /// Runs only while dragging is enabled. Selecting a new node resets the old one to isUp.
        /// Setting isFocused runs DoMouseFocused synchronously, so a state that is no longer
        /// isFocused right afterwards means the drop was refused, and the preview is hidden. All
        /// state changes happen inside one update, so the buttons repaint at most once.
        /// </summary>
        internal void MousePassing(Point mouseOffset)
        {
            if (!enableDragAndDrop)
                return;

            BeginUpdate();

            ObdelixDragCustomControl control = dragControls.FindControl(GetMouseCursorPos());
            SelectedControl = control;
            if (control != null)
            {
                control.State = ObdelixTaskPaneButtonState.isFocused;
                if (control.State != ObdelixTaskPaneButtonState.isFocused)
                    DoMouseHover(mouseOffset, null);
            }
            else
            {
                ContainerCursor = ObdelixCursors.DragInvalid;
                DoMouseHover(mouseOffset, null);
            }

            EndUpdate();
        }

        /// <summary>
        /// Sends the node's layout parameters to the form and uses the reply to size a preview
        /// rectangle. The rectangle starts from SubClassRect in host-relative coordinates and is
        /// then shown through dragPanel.
        /// </summary>
        internal void DoMouseFocused(object sender, EventArgs e)
        {
            if ((sender != null) && (sender is ObdelixDragCustomControl))
            {
                ObdelixDragCustomControl control = (ObdelixDragCustomControl)sender;
                Rectangle bounds = control.SubClassRect;
                int maxSize = 0;

                ObdelixDragLayoutParams param = new ObdelixDragLayoutParams();
                control.GetLayoutParams(ref param);

                IntPtr ptr = IntPtr.Zero;
                int result = 0;
                ptr = Marshal.AllocHGlobal(Marshal.SizeOf(param));
                try
                {
                    Marshal.StructureToPtr(param, ptr, false);
                    // The form may rewrite the structure in place. It is read back only when the
                    // reply is 77.
                    result = (int)WindowsAPI.SendMessage(formHandle,
                        (int)SubclassMessages.msgGetDragLaoyoutParams, IntPtr.Zero, ptr);
                    if (result == 77)
                    {
                        param = (ObdelixDragLayoutParams)Marshal.PtrToStructure(ptr, typeof(ObdelixDragLayoutParams));
                        // A size of zero or less falls back to the form's default size: its width
                        // for left and right docking, its height for top and bottom docking. A
                        // Client layout is left at its value.
                        if (param.LayoutSize <= 0)
                        {
                            Size sz = DefaultLayoutSize();
                            switch (control.Layout)
                            {
                                case OBDELIXWindowLayout.Left:
                                case OBDELIXWindowLayout.Right:
                                case OBDELIXWindowLayout.DockLeft:
                                case OBDELIXWindowLayout.DockRight:
                                    param.LayoutSize = sz.Width;
                                    break;
                                case OBDELIXWindowLayout.Top:
                                case OBDELIXWindowLayout.Bottom:
                                case OBDELIXWindowLayout.DockTop:
                                case OBDELIXWindowLayout.DockBottom:
                                    param.LayoutSize = sz.Height;
                                    break;
                            }
                        }
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }
            
                // The preview is shown only for a reply of 77 that is not disabled and has either
                // a positive size or the Client layout. Otherwise the node is set to isDisabled,
                // which re-enters the State setter and marks the canvas dirty without refocusing.
                if ((result == 77) &&
                    (!param.Disabled) && ((param.LayoutSize > 0) || (param.Layout == OBDELIXWindowLayout.Client)))
                {
                    ContainerCursor = ObdelixCursors.DragValid;
                    // Task panes take the reported size exactly, with no upper limit. Top and
                    // Bottom previews are moved sideways and resized to match WindowRect
                    // horizontally.
                    if (control.ItemType == ObdelixItemType.OfficeTaskPane)
                    {
                        switch (control.Layout)
                        {
                            case OBDELIXWindowLayout.Left:
                                bounds.Width = param.LayoutSize;
                                control.OffsetExcludeItem(ref bounds);
                                break;
                            case OBDELIXWindowLayout.Right:
                                bounds.X = bounds.Right - param.LayoutSize;
                                bounds.Width = param.LayoutSize;
                                control.OffsetExcludeItem(ref bounds);
                                break;
                            case OBDELIXWindowLayout.Top:
                                bounds.Height = param.LayoutSize;
                                bounds.X = bounds.X + (control.WindowRect.Left - control.SubClassRect.Left);
                                bounds.Width = control.WindowRect.Width;
                                break;
                            case OBDELIXWindowLayout.Bottom:
                                bounds.Y = bounds.Bottom - param.LayoutSize;
                                bounds.Height = param.LayoutSize;
                                bounds.X = bounds.X + (control.WindowRect.Left - control.SubClassRect.Left);
                                bounds.Width = control.WindowRect.Width;
                                break;
                        }
                    }
                    else
                        if ((control.ItemType == ObdelixItemType.OlReadingPane) && (OSCConnected == true))
                        {
                            bounds = control.WindowRect;
                            // The rectangle of an existing pane in that layout replaces WindowRect
                            // when one exists. Its width is then checked below so that a
                            // zero-width result falls back to SubClassRect.
                            GetExistLayoutRect(control.AppHandle, (int)control.Layout, ref bounds);
                            switch (control.Layout)
                            {
                                case OBDELIXWindowLayout.Left:
                                    // The size is limited to 10 pixels less than SubClassRect.
                                    // Example: a width of 400 gives a maximum of 390, so a
                                    // requested 250 stays 250 while 500 becomes 390.
                                    maxSize = control.SubClassRect.Width - 10;
                                    if (!(bounds.Width > 0))
                                    {
                                        bounds.X = control.SubClassRect.X;
                                        bounds.Width = control.SubClassRect.Width;
                                    }

                                    if (param.LayoutSize < maxSize)
                                        bounds.Width = param.LayoutSize;
                                    else
                                        bounds.Width = maxSize;
                                    control.OffsetExcludeItem(ref bounds);
                                    break;
                                case OBDELIXWindowLayout.Right:
                                    maxSize = control.SubClassRect.Width - 10;
                                    if (param.LayoutSize < maxSize)
                                    {
                                        // Right and Bottom anchor the preview to the far edge.
                                        // Example: bounds X=100, W=400 (right edge 500) with a
                                        // size of 150 becomes X=350, W=150.
                                        bounds.X = bounds.Right - param.LayoutSize;
                                        bounds.Width = param.LayoutSize;
                                    }
                                    else
                                    {
                                        bounds.X = bounds.Right - maxSize;
                                        bounds.Width = maxSize;
                                    }
                                    control.OffsetExcludeItem(ref bounds);
                                    break;
                                case OBDELIXWindowLayout.Top:
                                    maxSize = control.SubClassRect.Height - 10;
                                    if (param.LayoutSize < maxSize)
                                        bounds.Height = param.LayoutSize;
                                    else
                                        bounds.Height = maxSize;
                                    if (!(bounds.Width > 0))
                                    {
                                        bounds.X = control.SubClassRect.X;
                                        bounds.Width = control.SubClassRect.Width;
                                    }
                                    control.OffsetExcludeItem(ref bounds);
                                    break;
                                case OBDELIXWindowLayout.Bottom:
                                    maxSize = control.SubClassRect.Height - 10;
                                    if (param.LayoutSize < maxSize)
                                    {
                                        bounds.Y = bounds.Bottom - param.LayoutSize;
                                        bounds.Height = param.LayoutSize;
                                    }
                                    else
                                    {
                                        bounds.Y = bounds.Bottom - maxSize;
                                        bounds.Height = maxSize;
                                    }
                                    if (!(bounds.Width > 0))
                                    {
                                        bounds.X = control.SubClassRect.X;
                                        bounds.Width = control.SubClassRect.Width;
                                    }
                                    control.OffsetExcludeItem(ref bounds);
                                    break;
                                case OBDELIXWindowLayout.Client:
                                    bounds = control.WindowRect;
                                    control.OffsetExcludeItem(ref bounds);
                                    break;
                            }
                        }
                        else
                        {
                            // Generic items are limited by the starting bounds, which equal
                            // SubClassRect, less 10 pixels. Only Top, Bottom and Client go through
                            // OffsetExcludeItem here.
                            switch (control.Layout)
                            {
                                case OBDELIXWindowLayout.Left:
                                    maxSize = bounds.Width - 10;
                                    if (param.LayoutSize < maxSize)
                                        bounds.Width = param.LayoutSize;
                                    else
                                        bounds.Width = maxSize;
                                    break;
                                case OBDELIXWindowLayout.Right:
                                    maxSize = bounds.Width - 10;
                                    if (param.LayoutSize < maxSize)
                                    {
                                        bounds.X = bounds.Right - param.LayoutSize;
                                        bounds.Width = param.LayoutSize;
                                    }
                                    else
                                    {
                                        bounds.X = bounds.Right - maxSize;
                                        bounds.Width = maxSize;
                                    }
                                    break;
                                case OBDELIXWindowLayout.Top:
                                    maxSize = bounds.Height - 10;
                                    if (param.LayoutSize < maxSize)
                                        bounds.Height = param.LayoutSize;
                                    else
                                        bounds.Height = maxSize;
                                    bounds.X = bounds.X + (control.WindowRect.Left - control.SubClassRect.Left);
                                    bounds.Width = control.WindowRect.Width;
                                    control.OffsetExcludeItem(ref bounds);
                                    break;
                                case OBDELIXWindowLayout.Bottom:
                                    maxSize = bounds.Height - 10;
                                    if (param.LayoutSize < maxSize)
                                    {
                                        bounds.Y = bounds.Bottom - param.LayoutSize;
                                        bounds.Height = param.LayoutSize;
                                    }
                                    else
                                    {
                                        bounds.Y = bounds.Bottom - maxSize;
                                        bounds.Height = maxSize;
                                    }
                                    bounds.X = bounds.X + (control.WindowRect.Left - control.SubClassRect.Left);
                                    bounds.Width = control.WindowRect.Width;
                                    control.OffsetExcludeItem(ref bounds);
                                    break;
                                case OBDELIXWindowLayout.Client:
                                    bounds = control.WindowRect;
                                    control.OffsetExcludeItem(ref bounds);
                                    break;
                            }
                        }
                    
                    // The bounds are relative to the host window, which the overlay covers, so
                    // adding the host's screen origin gives the screen position for the panel.
                    WindowsAPI.RECT r1;
                    WindowsAPI.GetWindowRect(hostHandle, out r1);
                    dragPanel.SetPosition(r1.Left + bounds.Left, r1.Top + bounds.Top, bounds.Width, bounds.Height);
                    if (!dragPanel.Visible)
                        dragPanel.Visible = true;
                }
                else
                {
                    control.State = ObdelixTaskPaneButtonState.isDisabled;
                    ContainerCursor = ObdelixCursors.DragInvalid;
                }
            }
        }
        
        /// <summary>
        /// Only hides the preview. Both arguments are ignored.
        /// </summary>
        internal void DoMouseHover(object sender, EventArgs e)
        {
            if (dragPanel.Visible)
                dragPanel.Visible = false;
        }

        private ObdelixDragCustomControl fSelectedControl = null;
        /// <summary>
        /// A change resets the previously selected node to isUp. That change marks the canvas dirty
        /// but does not touch the new node. Null is accepted.
        /// </summary>
        internal ObdelixDragCustomControl SelectedControl
        {
            get
            {
                return fSelectedControl;
            }
            set
            {
                if (fSelectedControl != value)
                {
                    if (fSelectedControl != null)
                    {
                        fSelectedControl.State = ObdelixTaskPaneButtonState.isUp;
                    }

                    fSelectedControl = value;
                }
            }
        }

        /// <summary>
        /// Acts only on a focused selection. The form receives the item type in wParam and the
        /// layout in lParam. For task panes the layout is shifted left by 8 bits, so a layout value
        /// n arrives as n × 256. PostMessage returns without waiting for the form.
        /// </summary>
        internal void DoMouseSelect(object sender, EventArgs e)
        {
            if ((SelectedControl != null) && (SelectedControl.State == ObdelixTaskPaneButtonState.isFocused))
            {
                int layout = (int)SelectedControl.Layout;
                if (SelectedControl.ItemType == ObdelixItemType.OfficeTaskPane)
                    layout = layout << 8;
                WindowsAPI.PostMessage(formHandle, 
                    (int)SubclassMessages.msgSetDragForm, new IntPtr((int)SelectedControl.ItemType), new IntPtr(layout));
            }
        }

        /// <summary>
        /// A msgSetDragItems with a list pointer is loaded and answered with 77. One with a null
        /// pointer is answered with 0. All other messages go to the base form.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == (int)SubclassMessages.msgSetDragItems)
            {
                if (m.LParam != IntPtr.Zero)
                {
                    this.InitializeItems(m.LParam);
                    m.Result = (IntPtr)77;
                }
                else
                    m.Result = (IntPtr)0;
            }
            else
                base.WndProc(ref m);
        }

    }
}
