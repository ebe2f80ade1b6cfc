/*
 * Scopes event raising for logging and reentrancy: OBDELIXEventRaising, meant for a using block,
 * opens a log indent and, per its option flags, increments the shared RegionStateGuard and
 * RefreshInspectorTabStateGuard counters; Dispose decrements them again. The guards are
 * process-wide singletons whose counters nest, so IsLock stays true until every matching UnLock
 * has run.
 */
using System;

namespace ObroVik.Extensions
{
	/// <summary>
	/// Lock support for RegionState and RefreshInspectorTabState
	/// </summary>
	internal class RegionStateGuard
	{
		private static RegionStateGuard instance = new RegionStateGuard();
		public static RegionStateGuard Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// A counter rather than a flag, so nested raisings keep the lock until the outermost one
		/// ends; Lock and UnLock must be paired.
		/// </summary>
		private int lockCount = 0;

		public void Lock()
		{
			lockCount++;
		}

		public void UnLock()
		{
			lockCount--;
		}

		public bool IsLock
		{
			get { return lockCount > 0; }
		}
	}

	internal class RefreshInspectorTabStateGuard
	{
		private static RefreshInspectorTabStateGuard instance = new RefreshInspectorTabStateGuard();
		public static RefreshInspectorTabStateGuard Instance
		{
			get { return instance; }
		}

		private int lockCount = 0;

		public void Lock()
		{
			lockCount++;
		}

		public void UnLock()
		{
			lockCount--;
		}

		public bool IsLock
		{
			get { return lockCount > 0; }
		}
	}

	internal class OBDELIXEventRaising : IDisposable
	{
		private EventOptions options = EventOptions.Unknown;
		private string eventName = string.Empty;
		private LogIndent logIndent = null;

		public OBDELIXEventRaising(string eventName, EventOptions options)
		{
			this.options = options;
			this.eventName = eventName;

			logIndent = new LogIndent("raise " + eventName, true);

			if (this.IsLockRegionState)
			{
				Log.AddMessage("RegionState Lock: " + eventName);
				RegionStateGuard.Instance.Lock();
			}
			if (this.IsLockRefreshInspectorTab)
			{
				Log.AddMessage("RefreshInspectorTabState Lock: " + eventName);
				RefreshInspectorTabStateGuard.Instance.Lock();
			}
		}

		public void Dispose()
		{
			if (logIndent != null)
			{
				logIndent.Dispose();
				logIndent = null;
			}

			// Dispose repeats the constructor's flag checks, so it releases exactly the guards
			// that were taken.
			if (this.IsLockRegionState)
			{
				RegionStateGuard.Instance.UnLock();
				Log.AddMessage("RegionState UnLock: " + eventName);
			}
			if (this.IsLockRefreshInspectorTab)
			{
				RefreshInspectorTabStateGuard.Instance.UnLock();
				Log.AddMessage("RefreshInspectorTabState UnLock: " + eventName);
			}
		}

		/// <summary>
		/// A flag counts as set only if all of its bits are present in options.
		/// </summary>
		private bool IsLockRegionState { get { return (((int)EventOptions.LockRegionState & (int)options) == (int)EventOptions.LockRegionState); } }
		private bool IsLockRefreshInspectorTab { get { return (((int)EventOptions.LockRefreshInspectorTab & (int)options) == (int)EventOptions.LockRefreshInspectorTab); } }
	}
}
