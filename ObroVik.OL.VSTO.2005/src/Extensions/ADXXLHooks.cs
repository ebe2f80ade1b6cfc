using System;

namespace ObroVik.Extensions
{
	#region ADXXLKeyboardHook
	internal class ADXXLKeyboardHook: OBDELIXKeyboardHook
	{
		public ADXXLKeyboardHook(IntPtr ObdelixHostHandle, ADXXLHook parent): base(ObdelixHostHandle)
		{
			fParent = parent;
		}
	}
	#endregion

	#region ADXXLGetMessageHook
	internal class ADXXLGetMessageHook: OBDELIXGetMessageHook
	{
		public ADXXLGetMessageHook(ADXXLHook parent): base()
		{
			fParent = parent;
		}
	}
	#endregion
}
