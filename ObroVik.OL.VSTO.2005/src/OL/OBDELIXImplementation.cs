/*
 * Runs periodic and hook-driven window watching. WatchEngine keeps a list of WatchObject
 * instances. On a thread-pool timer every 10 ms it executes each unpaused one, then disposes and
 * removes those that set StopWatch. FindOutsideInspectorWatchObject reacts to WM_SHOWWINDOW hook
 * events by comparing the forms manager's latest known inspector count with a count fetched
 * through a message, and sends an update or posts a search message when they differ.
 * ControlHideOutsideInspectorWindowHookWatchObject tells the forms manager when its watched window
 * is destroyed and then stops itself. The other types hold interface ID strings, a window
 * description struct and thin forwarders to Utils window lookups.
 */
using System;
using System.Collections;
using System.Threading;
using ObroVik.Extensions;
namespace ObroVik.OL
{
	#region GuidConsts
	/// <summary>
	/// Interface ID strings. The inspector sink classes return one of these from GetGUID, and
	/// ConnectTo parses it into a Guid to look up the connection point.
	/// </summary>
	class GuidConsts
	{
		public const string ExplorersEventsID = "00063078-0000-0000-C000-000000000046";
		public const string ExplorerEventsID = "0006304F-0000-0000-C000-000000000046";
		public const string ExplorerEventsID_10 = "0006300F-0000-0000-C000-000000000046";
		public const string InspectorsEventsID = "00063079-0000-0000-C000-000000000046";
		public const string InspectorEventsID = "0006307D-0000-0000-C000-000000000046";
		public const string InspectorEventsID_10 = "0006302A-0000-0000-C000-000000000046";
		public const string OlInspectorID = "00063005-0000-0000-C000-000000000046";
		public const string OutlookApplicationEventsID = "0006304E-0000-0000-C000-000000000046";
		public const string OutlookApplicationEventsID_10 = "0006300E-0000-0000-C000-000000000046";
		public const string OutlookApplicationEventsID_11 = "0006302C-0000-0000-C000-000000000046";
	}
	#endregion
}
namespace ObroVik.OL {
	#region ControlHideOutsideInspectorWindowHookWatchObject

	internal class ControlHideOutsideInspectorWindowHookWatchObject : ObroVik.Extensions.ControlHandleHookWatchObject
	{
		private SelveRenFormsManager _formsManager = null;
		public ControlHideOutsideInspectorWindowHookWatchObject(IntPtr hostHandle, IntPtr windowHandle, SelveRenFormsManager formsManager) : base(hostHandle, windowHandle)
		{
			Log.AddMessage("ControlHideOutsideInspectorWindowHookWatchObject");
			_formsManager = formsManager;
		}

		/// <summary>
		/// Once the manager is gone, any hook event only stops the watch. On WM_DESTROY the manager
		/// is told the host handle before the watch stops; all other messages are ignored.
		/// </summary>
		public override void ProcessHookEvent(IntPtr hWnd, int Message, IntPtr wParam, IntPtr lParam)
		{
			if (_formsManager == null)
			{
				this.StopWatch = true;
			}
			else
			{
				switch (Message)
				{
					case WindowsAPI.WM_DESTROY:
						Log.AddMessage("ControlHideOutsideInspectorHookWatchObject.WM_DESTROY");
						_formsManager.OnHideOutsideInspectorWindow(this.HostHandle);
						this.StopWatch = true;
						break;
				}
			}
		}
	}
	#endregion
	#region FindOutsideInspectorWatchObject

	internal class FindOutsideInspectorWatchObject : WatchObject, Extensions.IProcessHookEvent
	{
		private const int WM_SHOWWINDOW = 0x0018;

		private SelveRenFormsManager _formsManager = null;
		/// <summary>
		/// Holds the value from the most recent ActualInspectorsCount read, and stays at -1 until
		/// the first read.
		/// </summary>
		private int _actualInspectorsCount = -1;

		private int ActualInspectorsCount
		{
			get
			{
				// Each access sends a synchronous message with zero parameters and takes the count
				// from its result, so the value is fetched anew every time.
				_actualInspectorsCount = (int)_getActualInspectorsCountMessage.SendMessage(IntPtr.Zero, IntPtr.Zero);
				return _actualInspectorsCount;
			}
		}

		private int RegisterInspectorsCount
		{
			get 
			{
				// -1 stands for no attached forms manager, which is also the case after Dispose.
				if (_formsManager == null)
				{
					return -1;
				}
				return _formsManager.RegisterInspectorsCount; 
			}
		}

		private int LatestKnownActualInspectorsCount
		{
			get
			{
				return _formsManager.LatestKnownActualInspectorsCount;
			}
		}

		#region private Fields

		private GetActualInspectorsCountMessage _getActualInspectorsCountMessage = null;

		private UpdateLatestKnownActualInspectorsCountMessage _updateLatestKnownActualInspectorsCountMessage = null;
		private FindOutsideInspectorMessage _findOutsideInspectorMessage = null;

		#endregion


		public FindOutsideInspectorWatchObject(object inspectors, SelveRenFormsManager formsManager, GetActualInspectorsCountMessage getActualInspectorsCountMessage, UpdateLatestKnownActualInspectorsCountMessage updateLatestKnownActualInspectorsCountMessage, FindOutsideInspectorMessage findOutsideInspectorMessage)
		{
			_formsManager = formsManager;
			_getActualInspectorsCountMessage = getActualInspectorsCountMessage;
			_updateLatestKnownActualInspectorsCountMessage = updateLatestKnownActualInspectorsCountMessage;
			_findOutsideInspectorMessage = findOutsideInspectorMessage;
		}


		public override void Dispose()
		{
			// The manager is dropped first, so hook events that arrive during or after disposal
			// take the StopWatch branch in ProcessHookEvent instead of reaching the manager.
			_formsManager = null;

			if (_getActualInspectorsCountMessage != null)
			{
				_getActualInspectorsCountMessage.Dispose();
				_getActualInspectorsCountMessage = null;
			}

			if (_updateLatestKnownActualInspectorsCountMessage != null)
			{
				_updateLatestKnownActualInspectorsCountMessage.Dispose();
				_updateLatestKnownActualInspectorsCountMessage = null;
			}

			if (_findOutsideInspectorMessage != null)
			{
				_findOutsideInspectorMessage.Dispose();
				_findOutsideInspectorMessage = null;
			}


			base.Dispose();

		}

		protected override void DoExecute(int Message)
		{
			// Each test reads both counts fresh. With known 3 and actual 2, the update is sent
			// synchronously. With known 2 and actual 3, the search request is posted and queued
			// rather than run here. The second test reads the counts again, so it sees whatever
			// the update changed.
			if (LatestKnownActualInspectorsCount > ActualInspectorsCount)
				_updateLatestKnownActualInspectorsCountMessage.SendMessage(IntPtr.Zero, IntPtr.Zero);

			if (LatestKnownActualInspectorsCount < ActualInspectorsCount)
				_findOutsideInspectorMessage.PostMessage(IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Only WM_SHOWWINDOW for a window whose class name matches the literal below triggers a
		/// count check; other messages and classes are ignored.
		/// </summary>
		public void ProcessHookEvent(IntPtr hWnd, int Message, IntPtr wParam, IntPtr lParam)
		{
			if (_formsManager == null)
			{
				this.StopWatch = true;
			}
			else
			{
				switch (Message)
				{
					case WM_SHOWWINDOW:
						string class_name = WindowsAPI.GetClassName(hWnd);
						if (Globals.CompareOBDELIXStrings(class_name, "rctrl_renwnd32"))
						{
							DoExecute(Message);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Zero handles: this object has no host or watched window of its own.
		/// </summary>
		public IntPtr HostHandle { get { return IntPtr.Zero; } }
		public IntPtr WindowHandle { get { return IntPtr.Zero; } }

		public void START_WM_SETREDRAW(IntPtr window)
		{
		}

		public void END_WM_SETREDRAW(IntPtr window)
		{
		}

	}
	#endregion
	#region WatchEngine

	internal class WatchEngine : IDisposable
	{
		/// <summary>
		/// Static, so the ticks of every WatchEngine instance are serialised against each other,
		/// not only the ticks of one engine.
		/// </summary>
		public static object LockObject = new object();

		private Timer timer = null;
		private IntPtr receiverHandle = IntPtr.Zero;
		private ArrayList watchObjects = null;
		private bool stop = false;
		/// <summary>
		/// Set while a tick is inside the lock. A tick that sees it set returns at once; ticks that
		/// check before it is set wait on LockObject.
		/// </summary>
		private bool _isExecuting = false;

		public WatchEngine(IntPtr receiverHandle)
		{
			this.receiverHandle = receiverHandle;
			this.watchObjects = new ArrayList();
		}

		/// <summary>
		/// Disposes every non-null entry and then empties the list under the list lock. An
		/// exception is logged and not rethrown, and entries not yet reached stay in the list.
		/// </summary>
		private void ClearWatchObjects()
		{
			Log.AddMessage("WatchEngine.ClearWatchObjects");
			try
			{
				if (watchObjects != null)
				{
					using (new LogIndent("LOCK in ClearWatchObjects", true))
					{
						lock (watchObjects)
						{
							for (int i = 0; i < watchObjects.Count; i++)
							{
								if (watchObjects[i] != null)
								{
									(watchObjects[i] as WatchObject).Dispose();
									watchObjects[i] = null;
								}
							}
							watchObjects.Clear();
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.AddException("WatchEngine.ClearWatchObjects: " + ex.Message, ex.StackTrace);
			}
		}

		public void Start()
		{
			TimerCallback callback = new TimerCallback(Execute);
			// Due time 0 and period 10 ms: the first tick runs at once on a thread-pool thread,
			// and later ticks follow every 10 ms, possibly on other threads.
			timer = new Timer(callback, null, 0, 10);

		}

		public void Stop()
		{
			// Set before the timer is disposed, so a tick already running executes no further
			// objects.
			stop = true;
			if (timer != null)
			{
				timer.Dispose();
				timer = null;
			}
			ClearWatchObjects();

		}

		public void Dispose()
		{
			Stop();
			watchObjects = null;
		}

		private void Execute(Object stateInfo)
		{
            try
            {
                if (_isExecuting)
                {
                    return;
                }

				lock (LockObject)
				{
					try
					{
                        _isExecuting = true;

						if (stop)
						{
							return;
						}

						// Objects run from a copy of the list. Add, Exists and DeleteByHostHandle
						// on other threads then wait only for the short copy and removal steps,
						// and changes to the list cannot disturb the loop.
						object[] snapshot;
						lock (watchObjects)
						{
							snapshot = watchObjects.ToArray();
						}
						for (int i = 0; i < snapshot.Length && !stop; i++)
						{
							WatchObject wo = snapshot[i] as WatchObject;
							if (wo != null && !wo.Pause)
							{
								wo.Execute();
							}
						}
						lock (watchObjects)
						{
							// Removes entries flagged StopWatch in place, and i advances only past
							// kept entries. For [A stop, B, C stop]: A is removed at 0, B is kept
							// and i moves to 1, C is removed, leaving [B].
							for (int i = 0; 0 <= i && i < watchObjects.Count; )
							{
								if ((watchObjects[i] as WatchObject).StopWatch)
								{
									if (i < watchObjects.Count)
									{
										(watchObjects[i] as WatchObject).Dispose();
										watchObjects.RemoveAt(i);
									}
								}
								else
								{
									i++;
								}
							}

						}
					}
					finally
					{
                        _isExecuting = false;
					}
				}
            }
            catch (Exception ex)
            {
                // An exception from any watch object ends this tick but is only logged; the timer
                // keeps firing.
                Log.AddException("WatchEngine.Execute: " + ex.Message, ex.StackTrace);
            }

			return;
		}

		internal int Count
		{
			get { return watchObjects.Count; }
		}

		/// <summary>
		/// Null is ignored. Duplicates are not checked, so an object added twice is executed twice
		/// per tick.
		/// </summary>
		internal void Add(WatchObject watchObject)
		{
			Log.AddMessage("WatchEngine.Add");
			try
			{
				if (watchObject != null)
				{
					using (new LogIndent("LOCK in WatchEngine.Add", true))
					{
						lock (watchObjects)
						{
							this.watchObjects.Add(watchObject);
						}
					}
				}
			}
			catch(Exception ex)
			{
				Log.AddException("WatchEngine.Add: " + ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		/// Matches the exact runtime type only; a subclass instance does not count. GetObject below
		/// returns the first such match.
		/// </summary>
		internal bool Exists(Type watchObjectType)
		{
			lock (watchObjects)
			{
				foreach (WatchObject wo in watchObjects)
				{
					if (wo.GetType() == watchObjectType) return true;
				}
			}
			return false;
		}

		internal WatchObject GetObject(Type watchObjectType)
		{
			lock (watchObjects)
			{
				foreach (WatchObject wo in watchObjects)
				{
					if (wo.GetType() == watchObjectType) return wo;
				}
			}
			return null;
		}

		internal void DeleteByHostHandle(IntPtr HostHandle)
		{
			using (new LogIndent("WatchEngine.DeleteByHostHandle", true))
			{
				try
				{
					using (new LogIndent("LOCK in WatchEngine.DeleteByHostHandle", true))
					{
						lock (watchObjects)
						{
							// After each removal i is decremented, so the element that slid into
							// slot i is checked next. For [H, H, X] with handle H: remove at 0, i
							// goes to -1 and back to 0, remove again, then X at 0 is kept.
							for (int i = 0; 0 <= i && i < watchObjects.Count; i++)
							{
								if (watchObjects[i] is HostHandleWatchObject &&
									(watchObjects[i] as HostHandleWatchObject).HostHandle == HostHandle)
								{
									Log.AddMessage("watchObjects.RemoveAt " + i.ToString());
									(watchObjects[i] as WatchObject).Dispose();
									watchObjects.RemoveAt(i);
									i--;
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					Log.AddException("WatchEngine.DeleteByHostHandle: " + ex.Message, ex.StackTrace);
				}
			}
		}


	}
	#endregion
}
namespace ObroVik.Extensions
{

	#region OBDELIXAuditWindowParam
	internal struct OBDELIXAuditWindowParam
	{
		public ObdelixItemType itemType;
		public IntPtr Handle;
		public IntPtr HostHandle;
		public bool Visible;
	}

	#endregion
}
namespace ObroVik.OL {

	#region OutlookHandleFinder
	internal class OutlookHandleFinder : IHandleFinder
	{
		public IntPtr GetAppWindowHandle(int hostVersion, int itemType, IntPtr hostHandle)
		{
			// The integer item type is cast to ObdelixItemType unchecked, so any int value passes
			// through.
			return ObroVik.Extensions.Utils.GetAppWindowHandle(hostVersion, (ObroVik.Extensions.ObdelixItemType)itemType, hostHandle);
		}

		public IntPtr GetMsoDockTopWindowHandle(int hostVersion, IntPtr hostHandle)
		{
			// The search depends only on hostHandle and the fixed name and class literals, with no
			// excluded child class and detail off.
			return ObroVik.Extensions.Utils.FindChildWindow(hostHandle, "MsoDockTop", "MsoCommandBarDock", "", false);
		}
	}
	#endregion
	#region FindHandleUtils

	internal class FindHandleUtils
	{
		/// <summary>
		/// Passes the same arguments through to Extensions.Utils.FindChildWindow.
		/// </summary>
		internal static IntPtr FindChildWindow(IntPtr HWNDParent, string WindowName, string WindowClass, string ExcludeChildWindowClass, bool detail)
		{
			return Extensions.Utils.FindChildWindow(HWNDParent, WindowName, WindowClass, ExcludeChildWindowClass, detail);
		}
	}

	#endregion
}
