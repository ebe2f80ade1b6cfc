/*
 * Builds and holds a tree of drop-target buttons that appear while a pane is dragged. Each node
 * records the item type, the layout and the application window handle it stands for, plus
 * rectangles measured relative to the owning container's window. The root node is made with the
 * parameterless constructor and only holds children in Controls. The owner adds leaf nodes, then
 * calls Paint, FindControl and the State setter on the tree. A leaf is hit through its bounds
 * rectangle, which is empty here and filled in by a SetBounds override. A state change marks the
 * owner's canvas dirty, and focusing a node asks the owner to preview its drop area.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace ObroVik.Extensions
{
    internal class ObdelixDragCustomControl
    {
        public const int edgeOffset = 20;
        public const int edgeOffsetClient = 4;

        protected ObdelixDragCustomControl parent = null;
        /// <summary>
        /// Receives the repaint and focus notifications. It stays null on a root built by the
        /// parameterless constructor, so State and GetLayoutRect may only be used on nodes made
        /// with the full constructor.
        /// </summary>
        protected ObdelixRegionDragContainer owner = null;
        /// <summary>
        /// Children are held untyped, but Paint, FindControl and Dispose cast every entry to
        /// ObdelixDragCustomControl, so only that type may be added.
        /// </summary>
        internal System.Collections.ArrayList Controls = null;
        /// <summary>
        /// Hit-test area, in the same coordinates as the cursor point passed to FindControl. It
        /// stays empty unless SetBounds sets it, and an empty rectangle contains no point.
        /// </summary>
        protected Rectangle bounds = new Rectangle();
        /// <summary>
        /// Result of GetLayoutRect for layout index 0, relative to the owner's window. The owner
        /// uses it as the starting preview rectangle, and OffsetExcludeItem uses it as the edge to
        /// stretch to.
        /// </summary>
        protected Rectangle subClassRect = new Rectangle();
        internal Rectangle SubClassRect { get { return subClassRect; } }
        /// <summary>
        /// Result of GetLayoutRect for layout index 16. Top and Bottom previews take their
        /// horizontal position and width from it.
        /// </summary>
        protected Rectangle windowRect = new Rectangle();
        internal Rectangle WindowRect { get { return windowRect; } }
        protected ObdelixItemType itemType = ObdelixItemType.OlUnknown;
        internal ObdelixItemType ItemType { get { return itemType; } }
        protected OBDELIXWindowLayout layout = OBDELIXWindowLayout.Left;
        internal OBDELIXWindowLayout Layout { get { return layout; } }
        protected IntPtr appHandle = IntPtr.Zero;
        internal IntPtr AppHandle { get { return appHandle; } }

        public ObdelixDragCustomControl()
        {
            if (Controls == null)
                Controls = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Order matters here: owner and appHandle must be stored before GetLayoutRect runs,
        /// because it reads both. SetBounds runs last so that an override can use both rectangles.
        /// </summary>
        public ObdelixDragCustomControl(ObdelixDragCustomControl AParent, ObdelixRegionDragContainer AOwner, 
            ObdelixItemType AItemType, OBDELIXWindowLayout ALayout, IntPtr AHandle)
        {
            parent = AParent;
            owner = AOwner;
            itemType = AItemType;
            appHandle = AHandle;
            layout = ALayout;
            
            Controls = new System.Collections.ArrayList();

            windowRect = GetLayoutRect(16);
            subClassRect = GetLayoutRect(0);
            SetBounds();
        }

        /// <summary>
        /// Disposes the children depth first, then clears and drops the list. A second call does
        /// nothing because Controls is then null.
        /// </summary>
        public void Dispose()
        {
            if (Controls != null)
            {
                if (Controls.Count > 0)
                {
                    foreach (object obj in Controls)
                    {
                        if (obj != null)
                            ((ObdelixDragCustomControl)obj).Dispose();
                    }
                }
                Controls.Clear();
                Controls = null;
            }
        }

        private ObdelixTaskPaneButtonState fState = ObdelixTaskPaneButtonState.isUp;
        /// <summary>
        /// Assigning the current value does nothing. A real change flags the owner's canvas for the
        /// next EndUpdate. When the new value is isFocused, it also calls DoMouseFocused, which may
        /// re-enter this setter with isDisabled.
        /// </summary>
        internal ObdelixTaskPaneButtonState State
        {
            get
            {
                return fState;
            }
            set
            {
                if (fState != value)
                {
                    fState = value;

                    owner.CanvasChanged();

                    if (fState == ObdelixTaskPaneButtonState.isFocused)
                        owner.DoMouseFocused(this, null);
                }
            }
        }

        protected virtual void SetBounds()
        {
        }

        /// <summary>
        /// Base answer: the item is disabled and has zero size. The owner marshals this structure
        /// to the form, whose reply may overwrite every field.
        /// </summary>
        internal virtual void GetLayoutParams(ref ObdelixDragLayoutParams param)
        {
            param.Disabled = true;
            param.ItemType = this.ItemType;
            param.Layout = this.Layout;
            param.LayoutSize = 0;
            param.AppHandle = appHandle;
        }

        /// <summary>
        /// Asks the application window, through a custom message, to fill a WINDOWPOS buffer for
        /// the given layout slot. Only a reply of 77 means the buffer is read. Its position is
        /// relative to the parent's client area, so it is shifted by the parent's client origin
        /// into screen space. Any other reply falls back to the window's own screen rectangle.
        /// Either result is then made relative to the owner window. Example: a slot at screen (500,
        /// 300) with the owner at (400, 200) yields (100, 100).
        /// </summary>
        protected virtual Rectangle GetLayoutRect(int LayoutIndex)
        {
            WindowsAPI.RECT r, w;
            w = new WindowsAPI.RECT();
            WindowsAPI.GetWindowRect(owner.ObdelixHandle, out r);

            WindowsAPI.WINDOWPOS rw;
            rw = new WindowsAPI.WINDOWPOS();
            IntPtr rp = ObdelixMarshal.NewPtr(rw);
            if (WindowsAPI.SendMessage(appHandle, (int)SubclassMessages.msgGetAppWindowPos, (IntPtr)LayoutIndex, rp) ==
                new IntPtr(77))
            {
                rw = (WindowsAPI.WINDOWPOS)Marshal.PtrToStructure(rp, typeof(WindowsAPI.WINDOWPOS));
                w.Left = rw.x;
                w.Top = rw.y;
                w.Right = rw.x + rw.cx;
                w.Bottom = rw.y + rw.cy;

                IntPtr hParent = WindowsAPI.GetParent(appHandle);
                if (hParent != IntPtr.Zero)
                {
                    WindowsAPI.WINDOWINFO p;
                    p = new WindowsAPI.WINDOWINFO();
                    WindowsAPI.GetWindowInfo(hParent, out p);
                    WindowsAPI.OffsetRect(ref w, p.rcClient.Left, p.rcClient.Top);
                }
            }
            else
                WindowsAPI.GetWindowRect(appHandle, out w);
            // The buffer from NewPtr is released after either branch, once the structure has been
            // copied out.
            Marshal.FreeHGlobal(rp);
            WindowsAPI.OffsetRect(ref w, -r.Left, -r.Top);
            return WindowsAPI.GetNetRect(w);
        }

        /// <summary>
        /// Draws nothing itself and only forwards to children in list order, so later entries paint
        /// over earlier ones.
        /// </summary>
        internal virtual void Paint(Graphics ACanvas)
        {
            if (Controls.Count > 0)
            {
                foreach (object obj in Controls)
                {
                    if (obj != null)
                    {
                        ((ObdelixDragCustomControl)obj).Paint(ACanvas);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only while the container holds fewer than two items and this node targets the
        /// current application window. It then stretches the preview toward subClassRect on the
        /// current layout's side. Example for Left: ARect X=120, W=200 with subClassRect.Left=20
        /// gives X=20, W=300, keeping the right edge. Top and Bottom change only nodes with the
        /// Client layout.
        /// </summary>
        internal virtual void OffsetExcludeItem(ref Rectangle ARect)
        {
            if ((owner.currentItemsCount < 2) && ((IntPtr)appHandle == owner.currentAppHandle))
            {
                switch (owner.currentLayout)
                {
                    case OBDELIXWindowLayout.Left:
                        ARect.Width = ARect.Width + (ARect.Left - subClassRect.Left);
                        ARect.X = subClassRect.Left;
                        break;
                    case OBDELIXWindowLayout.Right:
                        ARect.Width = ARect.Width + (subClassRect.Right - ARect.Right);
                        break;
                    case OBDELIXWindowLayout.Top:
                        if (this.Layout == OBDELIXWindowLayout.Client)
                        {
                            ARect.Height = ARect.Height + (ARect.Top - subClassRect.Top);
                            ARect.Y = subClassRect.Top;
                        }
                        break;
                    case OBDELIXWindowLayout.Bottom:
                        if (this.Layout == OBDELIXWindowLayout.Client)
                            ARect.Height = subClassRect.Bottom - ARect.Top;
                        break;
                }
            }
        }

        /// <summary>
        /// A node with children never tests its own bounds. It returns the first child, in list
        /// order, whose subtree contains the point, so only leaves can be hit. A leaf returns
        /// itself when its bounds contain the point, and null otherwise.
        /// </summary>
        internal virtual ObdelixDragCustomControl FindControl(Point ACursorPos)
        {
            ObdelixDragCustomControl result = null;
            if (Controls.Count > 0)
            {
                foreach (ObdelixDragCustomControl item in Controls)
                {
                    result = item.FindControl(ACursorPos);
                    if (result != null)
                    {
                        break;
                    }
                }
            }
            else
            {
                if (bounds.Contains(ACursorPos))
                    result = this;
            }

            return result;
        }

    }
}
