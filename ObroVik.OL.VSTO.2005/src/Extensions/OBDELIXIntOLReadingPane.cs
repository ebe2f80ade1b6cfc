/*
 * Reading-pane variant of the region blit handler: it sends the update-clip message to the pane's
 * current window procedure and, when that returns 77, refreshes the shared buffer from SourceDC
 * without the extra positioned copy the base class makes.
 */
using System;

namespace ObroVik.Extensions
{
	internal class OBDELIXIntOLReadingPane : OBDELIXIntOlRegion
	{
		internal OBDELIXIntOLReadingPane(OBDELIXIntOlExplorer AParent) : base(AParent) { }

		internal override bool HandleBitBlt(OBDELIXIntGraphics graphics, IntPtr SourceDC, ref IntPtr UpdateRgn)
		{
			bool retVal = false;

			IntPtr procOrigin = WindowsAPI.GetWindowLongCheckUnicode(this.Handle, WindowsAPI.GWL_WNDPROC);

			if (WindowsAPI.CallWindowProc(procOrigin, this.Handle, (int)SubclassMessages.msgUpdateClipRegion, graphics.DC, UpdateRgn) == (System.IntPtr)77)
			{
				retVal = true;

				graphics.UpdateDC(SourceDC);
			}
			return retVal;
		}
	}
}
