/*
 * Routes errors to one replaceable handler: ProcessError hands the exception, its sender and a
 * location text to whichever subclass is stored in Instance, and rethrows the exception when no
 * handler is installed.
 */
using System;

namespace ObroVik.Extensions
{
    internal abstract class ExceptionManager : IDisposable {
		internal static void ProcessError(Exception e, object sender, string whereHappened)
		{
			if (ExceptionManager.Instance != null)
			{
                Instance.InternalProcessError(e, sender, whereHappened);
			}
			else
			{
				throw e;
			}
		}

        internal abstract void InternalProcessError(Exception e, object sender, string whereHappened);

		#region Singleton

		internal static ExceptionManager Instance = null;

		#endregion

		#region IDisposable Members

		public virtual void Dispose()
		{
		}

		#endregion
	}
}
