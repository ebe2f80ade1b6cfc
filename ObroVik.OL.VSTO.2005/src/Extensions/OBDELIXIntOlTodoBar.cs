/*
 * Stores a region's position and window handle only after the window's current window procedure
 * answers a custom existence message with 77.
 */
using System;

namespace ObroVik.Extensions
{
	internal class OBDELIXIntOlTodoBar : OBDELIXIntOlRegion
	{
		internal OBDELIXIntOlTodoBar(OBDELIXIntOlExplorer AParent) : base(AParent) { }

		internal override void UpdateParam(WindowsAPI.WINDOWPOS ARegionPos, IntPtr AHandle)
		{
			IntPtr procOrigin = WindowsAPI.GetWindowLongCheckUnicode(AHandle, WindowsAPI.GWL_WNDPROC);

			// The message goes straight to the installed procedure, and any other reply leaves the
			// stored position and handle unchanged.
			if (WindowsAPI.CallWindowProc(procOrigin, AHandle, (int)SubclassMessages.msgExists, IntPtr.Zero, IntPtr.Zero) ==
					(System.IntPtr)77)
			{
				originalPos = ARegionPos;
				Handle = AHandle;
			}
		}
	}
}
