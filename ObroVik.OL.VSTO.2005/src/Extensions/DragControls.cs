/*
 * Builds the drop markers shown while a pane is dragged: each marker gets its size from an owner
 * resource bitmap, places it inside a target rectangle, and paints the bitmap plus a white frame
 * when focused. The composite classes center their own bitmap and add five child markers (Left,
 * Right, Top, Bottom, Client) with themselves as parent. A child then aligns to the edges of the
 * parent's centered Client bitmap. The CTP and RP variants compute the target rectangle from
 * window handles, by message or refresh position with window geometry as a fallback, and return it
 * relative to owner.ObdelixHandle. OffsetExcludeItem widens a caller's rectangle depending on the
 * owner's current layout and item count.
 */
using System;
using System.Drawing;

namespace ObroVik.Extensions
{
	#region ObdelixDragControl

	/// <summary>
	///   OBDELIX Outlook Regions internal ObdelixDragControl class.
	/// </summary>
	internal class ObdelixDragControl : ObdelixDragCustomControl
	{
		public ObdelixDragControl(ObdelixDragCustomControl AParent, ObdelixRegionDragContainer AOwner, ObdelixItemType AItemType, 
			OBDELIXWindowLayout ALayout, IntPtr AHandle) : base(AParent, AOwner, AItemType, ALayout, AHandle)
		{			
		}
		public ObdelixDragControl():base()
		{	
		}
		protected override void SetBounds()
		{
		    // Rectangle.IsEmpty is true only when X, Y, Width and Height are all zero, so this
		    // skips placement only for an all-zero subClassRect; bounds then keep their old value.
		    if (!subClassRect.IsEmpty)
		    {
				bounds = owner.GetResourceBitmapRect(layout);
				if (parent == null)
				{
					// Without a parent, side markers sit 20 px inside the matching edge of
					// subClassRect and are centered on the other axis. Example: subClassRect
					// X=100, Width=400 and a 40 px wide Right bitmap give X = 100+400-20-40 = 440.
					switch (layout)
					{
						case OBDELIXWindowLayout.Left:
							bounds.X = subClassRect.X + 20;
							bounds.Y = subClassRect.Y + (subClassRect.Height - bounds.Height) / 2;
							break;
						case OBDELIXWindowLayout.Right:
							bounds.X = subClassRect.X + subClassRect.Width - 20 - bounds.Width;
							bounds.Y = subClassRect.Y + (subClassRect.Height - bounds.Height) / 2;
							break;
						case OBDELIXWindowLayout.Top:
							bounds.X = subClassRect.X + (subClassRect.Width - bounds.Width) / 2;
							bounds.Y = subClassRect.Y + 20;
							break;
						case OBDELIXWindowLayout.Bottom:
							bounds.X = subClassRect.X + (subClassRect.Width - bounds.Width) / 2;
							bounds.Y = subClassRect.Y + subClassRect.Height - 20 - bounds.Height;
							break;
						case OBDELIXWindowLayout.Client:
							bounds.X = subClassRect.X + (subClassRect.Width - bounds.Width) / 2;
							bounds.Y = subClassRect.Y + (subClassRect.Height - bounds.Height) / 2;
							break;
					}
				}
				else
				{
					// With a parent, the Client bitmap is centered in subClassRect and the marker
					// snaps to that square's edge. Example: subClassRect (0,0,200,200), a 100x100
					// Client bitmap gives r at (50,50), and a 30x20 Left bitmap lands at (50, 90).
					Rectangle r = owner.GetResourceBitmapRect(OBDELIXWindowLayout.Client);
					r.X = subClassRect.X + (subClassRect.Width - r.Width) / 2;
					r.Y = subClassRect.Y + (subClassRect.Height - r.Height) / 2;
					switch (layout)
					{
						case OBDELIXWindowLayout.Left:
							bounds.X = r.X;
							bounds.Y = r.Y + (r.Height - bounds.Height) / 2;
							break;
						case OBDELIXWindowLayout.Right:
							bounds.X = r.X + r.Width - bounds.Width;
							bounds.Y = r.Y + (r.Height - bounds.Height) / 2;
							break;
						case OBDELIXWindowLayout.Top:
							bounds.X = r.X + (r.Width - bounds.Width) / 2;
							bounds.Y = r.Y;
							break;
						case OBDELIXWindowLayout.Bottom:
							bounds.X = r.X + (r.Width - bounds.Width) / 2;
							bounds.Y = r.Y + r.Height - bounds.Height;
							break;
						case OBDELIXWindowLayout.Client:
							// Inflate(-28,-28) shrinks each dimension by 56 before centering, so
							// the center marker fits inside the surrounding edge markers.
							bounds.Inflate(-28, -28);
							bounds.X = r.X + (r.Width - bounds.Width) / 2;
							bounds.Y = r.Y + (r.Height - bounds.Height) / 2;
							break;
					}
				}
                // Runs after the switch, so every layout, including values the switch does not
                // handle, loses one pixel of width and height.
                bounds.Width -= 1;
				bounds.Height -= 1;
			}
		}
		internal override void Paint(Graphics ACanvas)
		{
			// Child markers draw no bitmap of their own. The composite parents below draw their
			// resource image before calling base.Paint.
			if (parent == null)
				owner.DrawResourceImage(ACanvas, bounds.X, bounds.Y, layout);
			if (State == ObdelixTaskPaneButtonState.isFocused)
			{
				Rectangle r = bounds;
				// The focus frame is inset 4 px on each side and then shifted 1 px right and down.
				r.Inflate(-4, -4);
				r.Offset(1, 1);
				Pen p = new Pen(Color.White);
				ACanvas.DrawRectangle(p, r);
				p.Dispose();
			}
		}
	}
	#endregion

	#region ObdelixDragControlCTP

	/// <summary>
	///   OBDELIX Outlook Regions internal ObdelixDragControlCTP class.
	/// </summary>
	internal class ObdelixDragControlCTP : ObdelixDragControl
	{
		/// <summary>
		/// Child of the dock window found by Utils.ServiceCTPCaption. It stays zero when the host
		/// or dock window is not found, and GetLayoutRect then skips the message query.
		/// </summary>
		private IntPtr subclassHandle = IntPtr.Zero;
		/// <summary>
		/// Uses the parameterless base constructor and sets the fields itself, so AHandle is not
		/// used. The handles must be found before GetLayoutRect(0), and subClassRect must be set
		/// before SetBounds, which does nothing on an all-zero rectangle.
		/// </summary>
		public ObdelixDragControlCTP(ObdelixDragCustomControl AParent, ObdelixRegionDragContainer AOwner, ObdelixItemType AItemType,
			OBDELIXWindowLayout ALayout, IntPtr AHandle)
		{
			parent = (ObdelixDragCustomControl)AParent;
			owner = AOwner;
			itemType = AItemType;
			layout = ALayout;
		    if (owner.HostHandle != IntPtr.Zero)
		    {
		        // The dock window is searched under the host by a name built from "MsoDock" plus
		        // this marker's layout string.
		        appHandle = Utils.FindAnyChildWindow(owner.HostHandle, "MsoDock" +
		                                                               Utils.WindowLayoutToString(layout), "", false);
		        if (appHandle != IntPtr.Zero)
		            subclassHandle = Utils.FindAnyChildWindow(appHandle, Utils.ServiceCTPCaption, "", false);
		    }

		    windowRect = GetLayoutRect(0);
			subClassRect = windowRect;
			SetBounds();
		}
#pragma warning disable 108
		/// <summary>
		/// First asks the subclassed window for a position: msgGetAppWindowPos carries LayoutIndex
		/// as wParam and an unmanaged WINDOWPOS-sized buffer as lParam, and only a reply of 77
		/// counts. The position becomes a RECT offset by the dock's client origin. Otherwise the
		/// dock's own window rect is used.
		/// </summary>
		protected override Rectangle GetLayoutRect(int LayoutIndex)
#pragma warning restore 108
		{
			WindowsAPI.RECT parentRect, rect;
			rect = new WindowsAPI.RECT();
			WindowsAPI.GetWindowRect(owner.ObdelixHandle, out parentRect);
			WindowsAPI.WINDOWPOS windowpos = new WindowsAPI.WINDOWPOS();
			// Allocated even when subclassHandle is zero. It is freed at the single FreeHGlobal
			// below on both paths, before the fallback runs.
			IntPtr lParam = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(windowpos));
			bool rectIsOK = false;
			if (subclassHandle != IntPtr.Zero)
			{
				if ((int)WindowsAPI.SendMessage(subclassHandle, (int)SubclassMessages.msgGetAppWindowPos, 
					new IntPtr(LayoutIndex), lParam) == 77)
				{
					windowpos = (WindowsAPI.WINDOWPOS)System.Runtime.InteropServices.Marshal.PtrToStructure(
						lParam, typeof(WindowsAPI.WINDOWPOS));
					rect.Left = windowpos.x;
					rect.Top = windowpos.y;
				    rect.Right = windowpos.x + windowpos.cx;
				    rect.Bottom = windowpos.y + windowpos.cy;
					IntPtr ptr = appHandle;
					if (ptr != IntPtr.Zero)
					{
						WindowsAPI.WINDOWINFO wndInfo = new WindowsAPI.WINDOWINFO();
						WindowsAPI.GetWindowInfo(ptr, out wndInfo);
						WindowsAPI.OffsetRect(ref rect, wndInfo.rcClient.Left, wndInfo.rcClient.Top);
					}
					rectIsOK = true;
				}
			}
			System.Runtime.InteropServices.Marshal.FreeHGlobal(lParam);

			if (!rectIsOK)
			{
				// Fallback for side layouts: turns the dock rectangle into the strip between the
				// dock and the opposite host client edge. Example: Left dock with Left=0 and
				// Right=200, and host client Right=1000, gives Left=200, Right=1000. Client keeps
				// the dock rectangle.
				WindowsAPI.WINDOWINFO wndInfo = new WindowsAPI.WINDOWINFO();
				WindowsAPI.GetWindowInfo(owner.HostHandle, out wndInfo);
				WindowsAPI.GetWindowRect(appHandle, out rect);
				switch (layout)
				{
					case OBDELIXWindowLayout.Left:
						rect.Left = rect.Right;
						rect.Right = wndInfo.rcClient.Right;
						break;
					case OBDELIXWindowLayout.Right:
						rect.Right = rect.Left;
						rect.Left = wndInfo.rcClient.Left;
						break;
					case OBDELIXWindowLayout.Top:
						rect.Top = rect.Bottom;
						rect.Bottom = wndInfo.rcClient.Bottom;
						break;
					case OBDELIXWindowLayout.Bottom:
						rect.Bottom = rect.Top;
						rect.Top = wndInfo.rcClient.Top;
						break;
				}
			}
			// GetWindowRect and rcClient are screen coordinates, so subtracting the ObdelixHandle
			// window origin makes the result relative to that window.
			WindowsAPI.OffsetRect(ref rect, -parentRect.Left, -parentRect.Top);
			return WindowsAPI.GetNetRect(rect);
		}
		internal override void GetLayoutParams(ref ObdelixDragLayoutParams param)
		{
			param.Disabled = true;
			param.ItemType = itemType;
			// Shifting left by 8 multiplies the layout value by 256 before it is stored back into
			// the enum.
			param.Layout = (OBDELIXWindowLayout)((int)layout << 8);
			param.LayoutSize = 0;
			param.AppHandle = subclassHandle;
		}
		internal override void OffsetExcludeItem(ref Rectangle ARect)
		{
			// Only applies with fewer than two current items. DockTop grows the rectangle upward
			// by winRct.cy and keeps its bottom edge, e.g. Y=300, Height=100, cy=50 gives Y=250,
			// Height=150. DockBottom grows it downward.
			if (owner.currentItemsCount < 2)
			{
				WindowsAPI.WINDOWPOS winRct = owner.currentScreenPos;
				switch (owner.currentLayout)
				{
					case OBDELIXWindowLayout.DockTop:
						ARect.Height += winRct.cy;
						ARect.Y -= winRct.cy;
						break;
					case OBDELIXWindowLayout.DockBottom:
						ARect.Height += winRct.cy;
						break;
				}
			}
		}
	}
	#endregion

	#region ObdelixDragControlTotal

	/// <summary>
	///   OBDELIX Outlook Regions internal ObdelixDragControlTotal class.
	/// </summary>
	internal class ObdelixDragControlTotal : ObdelixDragCustomControl
	{
		/// <summary>
		/// Each child receives this as parent, so the children use the parent-relative branch of
		/// SetBounds.
		/// </summary>
		public ObdelixDragControlTotal(ObdelixDragCustomControl AParent, ObdelixRegionDragContainer AOwner, 
			ObdelixItemType AItemType, IntPtr AHandle) : base(AParent, AOwner, AItemType, OBDELIXWindowLayout.Client, AHandle)
		{	Controls.Add(new ObdelixDragControl(this, AOwner, AItemType, OBDELIXWindowLayout.Left, AHandle));
			Controls.Add(new ObdelixDragControl(this, AOwner, AItemType, OBDELIXWindowLayout.Right, AHandle));
			Controls.Add(new ObdelixDragControl(this, AOwner, AItemType, OBDELIXWindowLayout.Top, AHandle));
			Controls.Add(new ObdelixDragControl(this, AOwner, AItemType, OBDELIXWindowLayout.Bottom, AHandle));
			Controls.Add(new ObdelixDragControl(this, AOwner, AItemType, OBDELIXWindowLayout.Client, AHandle));
		}
		/// <summary>
		/// Centers the Client bitmap in subClassRect; unlike the single markers, there is no
		/// one-pixel shrink.
		/// </summary>
		protected override void SetBounds()
		{
		    if (!subClassRect.IsEmpty)
		    {
				bounds = owner.GetResourceBitmapRect(layout);
				bounds.X = subClassRect.X + (subClassRect.Width - bounds.Width) / 2;
				bounds.Y = subClassRect.Y + (subClassRect.Height - bounds.Height) / 2;
			}
		}		
		internal override void Paint(Graphics ACanvas)
		{
			// The own image is drawn before base.Paint, so anything base draws lies on top of it.
			owner.DrawResourceImage(ACanvas, bounds.X, bounds.Y, layout);
			base.Paint(ACanvas);
		}
	}
	#endregion

	#region ObdelixDragControlRP

	/// <summary>
	///   OBDELIX Outlook Regions internal ObdelixDragControlRP class.
	/// </summary>
	internal class ObdelixDragControlRP : ObdelixDragControl
	{
		public ObdelixDragControlRP(ObdelixDragCustomControl AParent, ObdelixRegionDragContainer AOwner, ObdelixItemType AItemType, 
			OBDELIXWindowLayout ALayout, IntPtr AHandle) : base(AParent, AOwner, AItemType, ALayout, AHandle)
		{
		}
		/// <summary>
		/// Same placement as the parented branch of ObdelixDragControl, but applied whether or not
		/// a parent is set.
		/// </summary>
		protected override void SetBounds()
		{
		    if (!subClassRect.IsEmpty)
		    {
				bounds = owner.GetResourceBitmapRect(layout);
				Rectangle r = owner.GetResourceBitmapRect(OBDELIXWindowLayout.Client);
				r.X = subClassRect.X + (subClassRect.Width - r.Width) / 2;
				r.Y = subClassRect.Y + (subClassRect.Height - r.Height) / 2;
				switch (layout)
				{
					case OBDELIXWindowLayout.Left:
						bounds.X = r.X;
						bounds.Y = r.Y + (r.Height - bounds.Height) / 2;
						break;
					case OBDELIXWindowLayout.Right:
						bounds.X = r.X + r.Width - bounds.Width;
						bounds.Y = r.Y + (r.Height - bounds.Height) / 2;
						break;
					case OBDELIXWindowLayout.Top:
						bounds.X = r.X + (r.Width - bounds.Width) / 2;
						bounds.Y = r.Y;
						break;
					case OBDELIXWindowLayout.Bottom:
						bounds.X = r.X + (r.Width - bounds.Width) / 2;
						bounds.Y = r.Y + r.Height - bounds.Height;
						break;
					case OBDELIXWindowLayout.Client:
						bounds.Inflate(-28, -28);
						bounds.X = r.X + (r.Width - bounds.Width) / 2;
						bounds.Y = r.Y + (r.Height - bounds.Height) / 2;
						break;
				}
                bounds.Width -= 1;
				bounds.Height -= 1;
			}
		}
#pragma warning disable 108
        protected override Rectangle GetLayoutRect(int LayoutIndex)
#pragma warning restore 108
        {
			Rectangle r = Rectangle.Empty;
			// With a parent, returns the parent's already relative SubClassRect for index 0,
			// WindowRect for 16, and an empty rectangle for any other index.
			if (parent != null)
			{
				if (LayoutIndex == 0) r = parent.SubClassRect;
				if (LayoutIndex == 16) r = parent.WindowRect;
				return r;
			}
			WindowsAPI.RECT rh, wnd;
			WindowsAPI.GetWindowRect(owner.ObdelixHandle, out rh);
			WindowsAPI.WINDOWPOS windowpos = new WindowsAPI.WINDOWPOS();
			if (LayoutIndex == 0)
			{
				// Index 0 tries Utils.GetRefreshPos and offsets the result by the client origin of
				// appHandle's parent window. If that fails, or for other indexes, r stays empty
				// and the window rect below is used.
				if (Utils.GetRefreshPos(appHandle, ref windowpos))
				{
					r.X = windowpos.x;
					r.Y = windowpos.y;
					r.Width = windowpos.cx;
					r.Height = windowpos.cy;
				    var testHandle = WindowsAPI.GetParent(appHandle);
                    if (testHandle != IntPtr.Zero)
					{
						WindowsAPI.WINDOWINFO wndInfo = new WindowsAPI.WINDOWINFO();
						WindowsAPI.GetWindowInfo(testHandle, out wndInfo);
						r.Offset(wndInfo.rcClient.Left, wndInfo.rcClient.Top);
					}
				}
			}
			if (r.IsEmpty)
			{
				WindowsAPI.RECT a;
				WindowsAPI.GetWindowRect(appHandle, out a);
				r = WindowsAPI.GetNetRect(a);
			}
			r.Offset(-rh.Left, -rh.Top);
			return r;
		}

		internal override void OffsetExcludeItem(ref Rectangle ARect)
		{
			// Acts only for the owner's current dock and at most one item. cpr is the current pane
			// rectangle relative to the host window.
			if (appHandle == owner.currentAppHandle)
				if (owner.currentItemsCount <= 1)
				{
					WindowsAPI.RECT cpr, hr;
					WindowsAPI.GetWindowRect(owner.currentPaneHandle, out cpr);
					WindowsAPI.GetWindowRect(owner.HostHandle, out hr);
					WindowsAPI.OffsetRect(ref cpr, -hr.Left, -hr.Top);
					switch (owner.currentLayout)
					{
						case OBDELIXWindowLayout.Left:
							if (layout != OBDELIXWindowLayout.Right)
							{
								// Extends leftward to the pane's left edge while keeping the right
								// edge. Example: X=300, Width=100, cpr.Left=200 gives X=200,
								// Width=200.
								ARect.Width += ARect.Left - cpr.Left;
								ARect.X = cpr.Left;
							}
							break;
						case OBDELIXWindowLayout.Right:
							if (layout != OBDELIXWindowLayout.Left)
								ARect.Width = cpr.Right - ARect.Left;
							break;
						case OBDELIXWindowLayout.Top:
							if (layout != OBDELIXWindowLayout.Bottom)
							{
								ARect.Height += ARect.Top - cpr.Top;
								ARect.Y = cpr.Top;
							}
							break;
						case OBDELIXWindowLayout.Bottom:
							if (layout != OBDELIXWindowLayout.Top)
								ARect.Height = cpr.Bottom - ARect.Top;
							break;
					}
				}
		}

	}
	#endregion

	#region ObdelixDragControlTotalRP

	/// <summary>
	///   OBDELIX Outlook Regions internal ObdelixDragControlTotalRP class.
	/// </summary>
	internal class ObdelixDragControlTotalRP : ObdelixDragCustomControl
	{
		public ObdelixDragControlTotalRP(ObdelixDragCustomControl AParent, ObdelixRegionDragContainer AOwner, 
			ObdelixItemType AItemType, OBDELIXWindowLayout ALayout, IntPtr AHandle) : base(AParent, AOwner, AItemType, ALayout, AHandle)
		{	Controls.Add(new ObdelixDragControlRP(this, AOwner, AItemType, OBDELIXWindowLayout.Left, AHandle));
			Controls.Add(new ObdelixDragControlRP(this, AOwner, AItemType, OBDELIXWindowLayout.Right, AHandle));
			Controls.Add(new ObdelixDragControlRP(this, AOwner, AItemType, OBDELIXWindowLayout.Top, AHandle));
			Controls.Add(new ObdelixDragControlRP(this, AOwner, AItemType, OBDELIXWindowLayout.Bottom, AHandle));
			Controls.Add(new ObdelixDragControlRP(this, AOwner, AItemType, OBDELIXWindowLayout.Client, AHandle));
		}
		protected override void SetBounds()
		{
		    if (!subClassRect.IsEmpty)
		    {
				bounds = owner.GetResourceBitmapRect(layout);
				bounds.X = subClassRect.X + (subClassRect.Width - bounds.Width) / 2;
				bounds.Y = subClassRect.Y + (subClassRect.Height - bounds.Height) / 2;
			}
		}
		/// <summary>
		/// Same measurement as the parentless path of ObdelixDragControlRP. There is no parent
		/// branch, so the composite always measures from appHandle.
		/// </summary>
		protected override Rectangle GetLayoutRect(int LayoutIndex)
        {
			WindowsAPI.RECT rh;
			WindowsAPI.GetWindowRect(owner.ObdelixHandle, out rh);
			Rectangle r = Rectangle.Empty;
			WindowsAPI.WINDOWPOS windowpos = new WindowsAPI.WINDOWPOS();
		    if (LayoutIndex == 0)
		    {
		        if (Utils.GetRefreshPos(appHandle, ref windowpos))
		        {
		            r.X = windowpos.x;
		            r.Y = windowpos.y;
		            r.Width = windowpos.cx;
		            r.Height = windowpos.cy;
		            var testHandle = WindowsAPI.GetParent(appHandle);
		            if (testHandle != IntPtr.Zero)
		            {
		                WindowsAPI.WINDOWINFO wndInfo = new WindowsAPI.WINDOWINFO();
		                WindowsAPI.GetWindowInfo(testHandle, out wndInfo);
		                r.Offset(wndInfo.rcClient.Left, wndInfo.rcClient.Top);
		            }
		        }
		    }
		    if (r.IsEmpty)
			{
				WindowsAPI.RECT a;
				WindowsAPI.GetWindowRect(appHandle, out a);
				r = WindowsAPI.GetNetRect(a);
			}
			r.Offset(-rh.Left, -rh.Top);
			return r;
		}		
		internal override void Paint(Graphics ACanvas)
		{
			// Draws the composite image first, then base.Paint.
			owner.DrawResourceImage(ACanvas, bounds.X, bounds.Y, layout);
			base.Paint(ACanvas);
		}
	}
	#endregion
}
