/*
 * Declares native calls for window handles and the COM running object table, and a helper that
 * returns a process's main window handle. GetDTE uses the finder to match the development
 * environment's main window against this process.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;

namespace ObroVik.Extensions.Design
{
	internal class WindowsAPI
	{
		[DllImport("user32.dll")]
		public static extern System.IntPtr GetForegroundWindow();			

		[DllImport("User32")]
		public static extern int GetActiveWindow();			

		[DllImport("ole32.dll")]
		public static extern int GetRunningObjectTable(
			int reserved,
			out System.Runtime.InteropServices.ComTypes.IRunningObjectTable prot);

		[DllImport("ole32.dll")]
		public static extern int CreateBindCtx(
			int reserved,
			out System.Runtime.InteropServices.ComTypes.IBindCtx ppbc);
	}

	internal class MainWindowFinder
	{
		/// <summary>
		/// GetProcessById throws ArgumentException for an id with no running process, and
		/// MainWindowHandle is IntPtr.Zero when the process has no main window.
		/// </summary>
		public static IntPtr Find(int processId)
		{
			return System.Diagnostics.Process.GetProcessById(processId).MainWindowHandle;
		}
	}
}
