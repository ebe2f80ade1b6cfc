/*
 * Two unsigned command codes for registering and unregistering a main loop handler.
 */
using System.Windows.Forms;

namespace ObroVik.Extensions
{
    #region PInvoke
    internal enum OBDELIXAdvCommand : uint
	{
		RegisterMainLoopHandler = 102,
		UnregisterMainLoopHandler = 103
	}


	#endregion
}
