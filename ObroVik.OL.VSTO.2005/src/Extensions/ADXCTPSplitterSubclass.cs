/*
 * Subclasses one window at a time for the cursor override. Setting Handle retargets only to a live
 * window or to zero, and repeated values are ignored.
 */
using System;

namespace ObroVik.Extensions
{
	internal class ADXCTPSplitterSubclass: WindowsAPI.CustomSubclass
	{
		#region Create/Destroy

		internal ADXCTPSplitterSubclass(): base()
		{
		}

		#endregion

		#region Public members

		public override IntPtr Handle
		{
			get
			{
				return base.Handle;
			}
			set
			{
				if (value != handle) 
				{
					if (WindowsAPI.IsWindow(value) || value == IntPtr.Zero) 
					{
						SetProc(value);
						handle = value;
					}
				}
			}
		}

		#endregion
	}
}
