/*
 * Tracks one child pane of the parent window: its last reported position and window handle.
 * IsUpdating tests whether an update rectangle covers that position. HandleBitBlt asks the pane's
 * window procedure whether to handle a blit. If it does, the shared buffer is filled from the
 * source DC and the pane's area is copied into it at the pane's offset inside the parent window.
 */
using System;

namespace ObroVik.Extensions
{
	internal class OBDELIXIntOlRegion
	{
		private OBDELIXIntOlExplorer parent = null;
		private IntPtr handle = System.IntPtr.Zero;
		/// <summary>
		/// Position as last passed to UpdateParam; IsUpdating tests against it, and HandleBitBlt
		/// uses it as the source origin of the pane copy.
		/// </summary>
		internal WindowsAPI.WINDOWPOS originalPos = new WindowsAPI.WINDOWPOS();

		internal OBDELIXIntOlRegion(OBDELIXIntOlExplorer AParent)
		{
			parent = AParent;
		}

		internal void Dispose()
		{
			this.Handle = IntPtr.Zero;
		}

		/// <summary>
		/// The left edge has 8 pixels of slack and the other edges none. With a pane at x=100,
		/// y=50, cx=200, cy=300, a rectangle from (105,50) to (300,350) counts, but one starting at
		/// x=109 does not.
		/// </summary>
		internal bool IsUpdating(System.Drawing.Rectangle URect)
		{
			System.Drawing.Rectangle orPos = new System.Drawing.Rectangle(originalPos.x, originalPos.y, originalPos.cx, originalPos.cy);
			return URect.Left <= (orPos.Left + 8) &&
				URect.Right >= orPos.Right &&
				URect.Top <= orPos.Top &&
				URect.Bottom >= orPos.Bottom;
		}

		internal IntPtr Handle
        {
            get 
            {
				return handle;
            }
            set 
            {
				if (handle != value)
				{
					handle = value;
				}
            }
        }

		internal OBDELIXIntOlExplorer Parent
		{
			get
			{
				return parent;
			}
		}

		internal virtual void UpdateParam(WindowsAPI.WINDOWPOS ARegionPos, IntPtr AHandle)
		{
			originalPos = ARegionPos;
			Handle = AHandle;
		}

		/// <summary>
		/// offsetRect is the pane's screen rectangle made relative to the parent's window
		/// rectangle, and the parent's left border (client left minus window left) is then
		/// subtracted from X. For example, a pane at screen left 520 with the parent window left at
		/// 500 and client left at 508 gives X = 20 - 8 = 12.
		/// </summary>
		internal virtual bool HandleBitBlt(OBDELIXIntGraphics graphics, IntPtr SourceDC, ref IntPtr UpdateRgn)
		{
			bool retVal = false;

			WindowsAPI.RECT originalRect, offsetRect;
			WindowsAPI.GetWindowRect(handle, out originalRect);
			offsetRect = originalRect;

			WindowsAPI.WINDOWINFO winInfoParent;
			WindowsAPI.GetWindowInfo(parent.Handle, out winInfoParent);
			WindowsAPI.RECT rcWindowParent = winInfoParent.rcWindow;
			WindowsAPI.RECT rcClientParent = winInfoParent.rcClient;
			WindowsAPI.OffsetRect(ref offsetRect, -rcWindowParent.Left, -rcWindowParent.Top);

			IntPtr procOrigin = WindowsAPI.GetWindowLongCheckUnicode(handle, WindowsAPI.GWL_WNDPROC);
			int offsetBorderRect = (rcClientParent.Left - rcWindowParent.Left);

			// msgUpdateClipRegion
			if (WindowsAPI.CallWindowProc(procOrigin, handle, (int)SubclassMessages.msgUpdateClipRegion, graphics.DC, UpdateRgn) == (System.IntPtr)77)
			{
				retVal = true;

				// The buffer is refreshed from SourceDC before the pane copy, so the copy is not
				// overwritten by the refresh; 0x00CC0020 is SRCCOPY.
				graphics.UpdateDC(SourceDC);
				WindowsAPI.BitBlt(graphics.DC,
					offsetRect.Left - offsetBorderRect,
					offsetRect.Top,
					offsetRect.Right - offsetRect.Left,
					offsetRect.Bottom - offsetRect.Top,
					SourceDC,
					originalPos.x,
					originalPos.y,
					0x00CC0020);
			}
			return retVal;
		}
	}
}
