/*
 * Finds specific Outlook child windows by walking the native window tree below a host handle, with
 * one finder class per target window. Each finder overrides one per-version hook of
 * FindOutlookWindowObject and returns a zero handle or throws for versions it does not handle. The
 * inspector finders step through two nested AfxWndW windows. The task pane finder maps a dock side
 * to a dock container and then a command bar. The to-do bar finder tries several candidate windows
 * in a fixed order and reports through a flags value which candidate matched, or why none could be
 * returned.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    #region sharing inspector
    /// <summary>
    /// Locates a window two AfxWndW levels below the host; only the 2010 and 2013 hooks search, and
    /// every earlier version yields a zero handle.
    /// </summary>
    internal class SharingInspectorFinder: FindOutlookWindowObject
	{
		public SharingInspectorFinder(OBDELIXHostVersion /*Extensions*/ hostVersion, bool socialConnectorAddinConnected):base(hostVersion, socialConnectorAddinConnected)
		{
		}

		public SharingInspectorFinder(OBDELIXHostVersion /*Extensions*/ hostVersion):base(hostVersion)
		{
		}

		protected override IntPtr FindIn2000(IntPtr HostHandle, FindWindowCondition condition)
		{
			return IntPtr.Zero;
		}

		protected override IntPtr FindIn2002(IntPtr HostHandle, FindWindowCondition condition)
		{
			return IntPtr.Zero;
		}

		protected override IntPtr FindIn2003(IntPtr HostHandle, FindWindowCondition condition)
		{
			return IntPtr.Zero;
		}

		protected override IntPtr FindIn2007(IntPtr HostHandle, FindWindowCondition condition)
		{
			return IntPtr.Zero;
		}

		protected override IntPtr FindIn2010(IntPtr HostHandle, FindWindowCondition condition)
		{
			IntPtr InspectorHandle;
			IntPtr SharingInspectorHwnd;

			// Default takes the FindChildWindowV path; any other condition goes through
			// InternalFindChildWindow so the caller's visibility rule is applied.
			if (condition == FindWindowCondition.Default)
			{
				InspectorHandle = FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
				SharingInspectorHwnd = FindChildWindowV(InspectorHandle, "", "AfxWndW", "", false, false);
				return SharingInspectorHwnd;
			}
			else
			{
				// The outer AfxWndW is matched in any visible state so that only the inner window
				// is filtered by the caller's condition; if the outer lookup fails, the zero
				// handle is passed on as the parent of the second search.
				InspectorHandle = InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, FindWindowCondition.AnyVisibleState);
				SharingInspectorHwnd = InternalFindChildWindow(InspectorHandle, "", "AfxWndW", "", false, condition);
				return SharingInspectorHwnd;
			}
		}

		/// <summary>
		/// Same two-level AfxWndW search as the 2010 hook.
		/// </summary>
		protected override IntPtr FindIn2013(IntPtr HostHandle, FindWindowCondition condition)
		{
			IntPtr InspectorHandle;
			IntPtr SharingInspectorHwnd;

			if (condition == FindWindowCondition.Default)
			{
				InspectorHandle = FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
				SharingInspectorHwnd = FindChildWindowV(InspectorHandle, "", "AfxWndW", "", false, false);
				return SharingInspectorHwnd;
			}
			else
			{
				InspectorHandle = InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, FindWindowCondition.AnyVisibleState);
				SharingInspectorHwnd = InternalFindChildWindow(InspectorHandle, "", "AfxWndW", "", false, condition);
				return SharingInspectorHwnd;
			}
		}
	}
    #endregion

    #region mobile inspector
    /// <summary>
    /// Same search as SharingInspectorFinder: zero for versions before 2010, and two nested AfxWndW
    /// windows for 2010 and 2013.
    /// </summary>
    internal class MobileInspectorFinder : FindOutlookWindowObject
    {
        public MobileInspectorFinder(OBDELIXHostVersion /*Extensions*/ hostVersion, bool socialConnectorAddinConnected)
            : base(hostVersion, socialConnectorAddinConnected)
        {
        }

        public MobileInspectorFinder(OBDELIXHostVersion /*Extensions*/ hostVersion)
            : base(hostVersion)
        {
        }

        protected override IntPtr FindIn2000(IntPtr HostHandle, FindWindowCondition condition)
        {
            return IntPtr.Zero;
        }

        protected override IntPtr FindIn2002(IntPtr HostHandle, FindWindowCondition condition)
        {
            return IntPtr.Zero;
        }

        protected override IntPtr FindIn2003(IntPtr HostHandle, FindWindowCondition condition)
        {
            return IntPtr.Zero;
        }

        protected override IntPtr FindIn2007(IntPtr HostHandle, FindWindowCondition condition)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Identical steps to SharingInspectorFinder.FindIn2010, including the local names.
        /// </summary>
        protected override IntPtr FindIn2010(IntPtr HostHandle, FindWindowCondition condition)
        {
			IntPtr InspectorHandle;
			IntPtr SharingInspectorHwnd;

			if (condition == FindWindowCondition.Default)
			{
				InspectorHandle = FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
				SharingInspectorHwnd = FindChildWindowV(InspectorHandle, "", "AfxWndW", "", false, false);
				return SharingInspectorHwnd;
			}
			else
			{
				InspectorHandle = InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, FindWindowCondition.AnyVisibleState);
				SharingInspectorHwnd = InternalFindChildWindow(InspectorHandle, "", "AfxWndW", "", false, condition);
				return SharingInspectorHwnd;
			}
		}

		protected override IntPtr FindIn2013(IntPtr HostHandle, FindWindowCondition condition)
		{
			IntPtr InspectorHandle;
			IntPtr SharingInspectorHwnd;

			if (condition == FindWindowCondition.Default)
			{
				InspectorHandle = FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
				SharingInspectorHwnd = FindChildWindowV(InspectorHandle, "", "AfxWndW", "", false, false);
				return SharingInspectorHwnd;
			}
			else
			{
				InspectorHandle = InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, FindWindowCondition.AnyVisibleState);
				SharingInspectorHwnd = InternalFindChildWindow(InspectorHandle, "", "AfxWndW", "", false, condition);
				return SharingInspectorHwnd;
			}
		}
    }
    #endregion

    #region OfficeTaskPane
    /// <summary>
    /// Finds the command bar of a task pane docked on a given side of the host; versions before
    /// 2007 throw instead of returning a zero handle.
    /// </summary>
    internal class OfficeTaskPaneFinder : FindOutlookWindowObject
    {
        public OfficeTaskPaneFinder(OBDELIXHostVersion hostVersion)
            : base(hostVersion)
        {
        }

        protected override IntPtr FindIn2000(IntPtr HostHandle, FindWindowCondition condition)
        {
            throw new Exception("Not supported version");
        }

        protected override IntPtr FindIn2002(IntPtr HostHandle, FindWindowCondition condition)
        {
            throw new Exception("Not supported version");
        }

        protected override IntPtr FindIn2003(IntPtr HostHandle, FindWindowCondition condition)
        {
            throw new Exception("Not supported version");
        }

        /// <summary>
        /// The condition must carry exactly one dock flag; the visibility bits are masked out
        /// first, so for example AnyVisibleState | DockLeft reduces to DockLeft and selects
        /// "MsoDockLeft".
        /// </summary>
        protected override IntPtr FindIn2007(IntPtr HostHandle, FindWindowCondition condition)
        {        
            string DockWindow = string.Empty;

			// Two or more dock flags, or none, match no case and leave DockWindow empty, and the
			// method then returns a zero handle.
			switch (condition & (~(FindWindowCondition.AnyVisibleState | FindWindowCondition.AnyVisibleState)))
			{
				case FindWindowCondition.DockLeft:
					DockWindow = "MsoDockLeft";
					break;
				case FindWindowCondition.DockTop:
					DockWindow = "MsoDockTop";
					break;
				case FindWindowCondition.DockRight:
					DockWindow = "MsoDockRight";
					break;
				case FindWindowCondition.DockBottom:
					DockWindow = "MsoDockBottom";
					break;
			}

			if (!DockWindow.Equals(string.Empty))
			{
				// The dock container is searched first, in any visible state; the command bar with
				// the ServiceCTPCaption is then searched only inside that container, and only when
				// the container was found.
				IntPtr DockHandle = InternalFindChildWindow(HostHandle, DockWindow, "", "", false, FindWindowCondition.AnyVisibleState);
				if (DockHandle != IntPtr.Zero) DockHandle = InternalFindChildWindow(DockHandle, Utils.ServiceCTPCaption, "MsoCommandBar", "", true, FindWindowCondition.AnyVisibleState);
				return DockHandle;
			}
			else
				return IntPtr.Zero;
        }

        /// <summary>
        /// Same dock-name mapping and two-step search as the 2007 hook.
        /// </summary>
        protected override IntPtr FindIn2010(IntPtr HostHandle, FindWindowCondition condition)
        {
			string DockWindow = string.Empty;

			switch (condition & (~(FindWindowCondition.AnyVisibleState | FindWindowCondition.AnyVisibleState)))
			{
				case FindWindowCondition.DockLeft:
					DockWindow = "MsoDockLeft";
					break;
				case FindWindowCondition.DockTop:
					DockWindow = "MsoDockTop";
					break;
				case FindWindowCondition.DockRight:
					DockWindow = "MsoDockRight";
					break;
				case FindWindowCondition.DockBottom:
					DockWindow = "MsoDockBottom";
					break;
			}

			if (!DockWindow.Equals(string.Empty))
			{
				IntPtr DockHandle = InternalFindChildWindow(HostHandle, DockWindow, "", "", false, FindWindowCondition.AnyVisibleState);
				if (DockHandle != IntPtr.Zero) DockHandle = InternalFindChildWindow(DockHandle, Utils.ServiceCTPCaption, "MsoCommandBar", "", true, FindWindowCondition.AnyVisibleState);
				return DockHandle;
			}
			else
				return IntPtr.Zero;
        }

        /// <summary>
        /// Same dock-name mapping and two-step search as the 2007 hook.
        /// </summary>
        protected override IntPtr FindIn2013(IntPtr HostHandle, FindWindowCondition condition)
        {
			string DockWindow = string.Empty;

			switch (condition & (~(FindWindowCondition.AnyVisibleState | FindWindowCondition.AnyVisibleState)))
			{
				case FindWindowCondition.DockLeft:
					DockWindow = "MsoDockLeft";
					break;
				case FindWindowCondition.DockTop:
					DockWindow = "MsoDockTop";
					break;
				case FindWindowCondition.DockRight:
					DockWindow = "MsoDockRight";
					break;
				case FindWindowCondition.DockBottom:
					DockWindow = "MsoDockBottom";
					break;
			}

			if (!DockWindow.Equals(string.Empty))
			{
				IntPtr DockHandle = InternalFindChildWindow(HostHandle, DockWindow, "", "", false, FindWindowCondition.AnyVisibleState);
				if (DockHandle != IntPtr.Zero) DockHandle = InternalFindChildWindow(DockHandle, Utils.ServiceCTPCaption, "MsoCommandBar", "", true, FindWindowCondition.AnyVisibleState);
				return DockHandle;
			}
			else
				return IntPtr.Zero;
        }

        /// <summary>
        /// True only if every bit of DockRight is set in the condition, whatever other flags are
        /// present.
        /// </summary>
        private bool IsDockRight(FindWindowCondition condition)
        {
            return (condition & FindWindowCondition.DockRight) == FindWindowCondition.DockRight;
        }

        private bool IsDockLeft(FindWindowCondition condition)
        {
            return (condition & FindWindowCondition.DockLeft) == FindWindowCondition.DockLeft;
        }

        private bool IsDockTop(FindWindowCondition condition)
        {
            return (condition & FindWindowCondition.DockTop) == FindWindowCondition.DockTop;
        }

        private bool IsDockBottom(FindWindowCondition condition)
        {
            return (condition & FindWindowCondition.DockBottom) == FindWindowCondition.DockBottom;
        }

        /// <summary>
        /// Maps a layout value to a search that accepts any visible state plus the matching dock
        /// flag; a layout outside the four dock values returns a zero handle.
        /// </summary>
        public static IntPtr Find(OBDELIXHostVersion hostVersion, IntPtr hostHandle, OBDELIXWindowLayout windowLayout)
        {
            // The using block disposes the finder on every path, including the early returns from
            // inside the switch.
            using (var finder = new OfficeTaskPaneFinder(hostVersion))
            {
                switch (windowLayout)
                {
                    case OBDELIXWindowLayout.DockBottom:
                        return finder.Find(hostHandle, FindWindowCondition.AnyVisibleState | FindWindowCondition.DockBottom);

                    case OBDELIXWindowLayout.DockLeft:
                        return finder.Find(hostHandle, FindWindowCondition.AnyVisibleState | FindWindowCondition.DockLeft);

                    case OBDELIXWindowLayout.DockRight:
                        return finder.Find(hostHandle, FindWindowCondition.AnyVisibleState | FindWindowCondition.DockRight);

                    case OBDELIXWindowLayout.DockTop:
                        return finder.Find(hostHandle, FindWindowCondition.AnyVisibleState | FindWindowCondition.DockTop);
                }
            }
            return IntPtr.Zero;
        }
    }
    #endregion

	#region ToDoBarFinder
	/// <summary>
	/// Finds the Outlook to-do bar window; versions before 2007 throw, 2007 follows a fixed child
	/// path, and 2010 and 2013 use the staged search in FindToDoBar2010.
	/// </summary>
	internal class ToDoBarFinder : FindOutlookWindowObject
	{
		#region constructor
		public ToDoBarFinder(OBDELIXHostVersion hostVersion)
			: base(hostVersion)
		{
		}
		#endregion

		#region FindToDoBarIn...
		protected override IntPtr FindIn2000(IntPtr HostHandle, FindWindowCondition condition)
		{
			throw new Exception("Not supported version");
		}

		protected override IntPtr FindIn2002(IntPtr HostHandle, FindWindowCondition condition)
		{
			throw new Exception("Not supported version");
		}

		protected override IntPtr FindIn2003(IntPtr HostHandle, FindWindowCondition condition)
		{
			throw new Exception("Not supported version");
		}

		/// <summary>
		/// NetUINativeHWNDHostHandle receives output from FindWindowFromPath; this method only uses
		/// the returned handle.
		/// </summary>
		protected override IntPtr FindIn2007(IntPtr HostHandle, FindWindowCondition condition)
		{
			string NetUINativeHWNDHostHandle = string.Empty;

			// The starting point is the AfxWndW child with control ID 104, and the path below it
			// is followed down to the notify-sink window.
			IntPtr Result = InternalFindChildWindowWithControlID(HostHandle, "", "AfxWndW", "", false, 104);
			IntPtr Result1 = Utils.FindWindowFromPath(Result, "WUNDERBAR\\NetUINativeHWNDHost\\NetUIHWND\\NetUICtrlNotifySink\\", ref NetUINativeHWNDHostHandle, true);
			// Two parent steps climb from the notify sink back up the path; each step is skipped
			// when the previous handle is zero, so a failed lookup returns zero.
			if (Result1 != IntPtr.Zero)
			{
				Result1 = WindowsAPI.GetParent(Result1);
			}

			if (Result1 != IntPtr.Zero)
			{
				Result1 = WindowsAPI.GetParent(Result1);
			}
			return Result1;
		}

		/// <summary>
		/// The location from FindToDoBar2010 is discarded, and a zero SetRedrawWindow is passed; a
		/// zero handle comes back whenever the bar is minimized, off, or has no window to return.
		/// </summary>
		protected override IntPtr FindIn2010(IntPtr HostHandle, FindWindowCondition condition)
		{
			IntPtr socNotSupported = FindToDoBar2010(HostHandle, IntPtr.Zero,out ToDoBar2010Location Location);
			return socNotSupported;
		}

	    protected override IntPtr FindIn2013(IntPtr HostHandle, FindWindowCondition condition)
	    {
			IntPtr socNotSupported = FindToDoBar2010(HostHandle, IntPtr.Zero, out ToDoBar2010Location Location);
			return socNotSupported;
		}
		#endregion

		/// <summary>
		/// Searches for the NetUINativeHWNDHost with control ID 104 and returns its NetUIHWND
		/// child, or zero when either level is missing.
		/// </summary>
		public IntPtr FindNetUINativeHWNDHost(IntPtr HostHandle)
		{
			IntPtr Result = InternalFindChildWindowWithControlID(HostHandle, string.Empty, "NetUINativeHWNDHost", string.Empty, false, 104);
			return FindChildWindowV(Result, "", "NetUIHWND", "", false, false);
		}

		#region checks task compared to Appointments
		/// <summary>
		/// Custom check for the control-ID-109 candidate: accepted only when it has child windows
		/// and none is an "Icon View" SysListView32.
		/// </summary>
		internal bool ExistsChildWindow(IntPtr Handle)
		{
			bool Result = WindowsAPI.ExistsChildWindow(Handle);
			if (Result)
			{
				bool b = (FindChildWindowV(Handle, "Icon View", "SysListView32", "", false, false) != IntPtr.Zero);
				if (b)
				{
					Result = false;
				}
			}
			return Result;
		}
		#endregion 

		#region FindToDoBarFor2010
		/// <summary>
		/// Runs the same three-stage search, with the same results, as FindToDoBar2010.
		/// </summary>
		public IntPtr FindToDoBar2013(IntPtr HostHandle, IntPtr SetRedrawWindow, out ToDoBar2010Location Location)
		{
			IntPtr Result = IntPtr.Zero;

			Result = InternalFindChildWindowWithControlID(HostHandle, string.Empty, "SUPERGRID", string.Empty, false, 4709);
			if (WindowsAPI.IsWindowVisibleSetRedraw(Result, SetRedrawWindow) && !WindowIsHorizontalStrip(Result))
			{
				Location = ToDoBar2010Location.NormalToDoBar | ToDoBar2010Location.TaskList;
				return Result;
			}

			Result = InternalFindChildWindowWithControlID(HostHandle, string.Empty, "AfxWndW", string.Empty, false, 109, new CustomCheckHandle(ExistsChildWindow));
			if (WindowsAPI.IsWindowVisibleSetRedraw(Result, SetRedrawWindow) && !WindowIsHorizontalStrip(Result))
			{
				Location = ToDoBar2010Location.NormalToDoBar | ToDoBar2010Location.Appointments;
				return Result;
			}

			Result = FindNetUINativeHWNDHost(HostHandle);
			if (WindowsAPI.IsWindowVisibleSetRedraw(Result, SetRedrawWindow))
			{
				if (MinimizedToDoBar(Result))
				{
					Location = ToDoBar2010Location.MinimizedToDoBar;
					return IntPtr.Zero;
				}
				else
				{
					Location = ToDoBar2010Location.NormalToDoBar | ToDoBar2010Location.NoWindowForSubclasing;
					return IntPtr.Zero;
				}
			}
			else
			{
				Location = ToDoBar2010Location.OffToDoBar;
				return IntPtr.Zero;
			}
		}

		/// <summary>
		/// Tries each candidate in turn and returns the first one that is visible and taller than
		/// one pixel; Location is assigned on every path, so callers can tell why the result is
		/// zero.
		/// </summary>
		public IntPtr FindToDoBar2010(IntPtr HostHandle, IntPtr SetRedrawWindow, out ToDoBar2010Location Location)
		{
			IntPtr Result = IntPtr.Zero;

			// Stage one is the SUPERGRID window with control ID 4709; a match gives NormalToDoBar
			// | TaskList, value 33.
			Result = InternalFindChildWindowWithControlID(HostHandle, string.Empty, "SUPERGRID", string.Empty, false, 4709);
			// The && operator runs WindowIsHorizontalStrip only after the visibility check has
			// returned true, because the strip check throws for a handle that is not a window.
			if (WindowsAPI.IsWindowVisibleSetRedraw(Result, SetRedrawWindow) && !WindowIsHorizontalStrip(Result))
			{
				Location = ToDoBar2010Location.NormalToDoBar | ToDoBar2010Location.TaskList;
				return Result;
			}

			// Stage two is an AfxWndW window with control ID 109 that passes ExistsChildWindow; a
			// match gives NormalToDoBar | Appointments, value 65.
			Result = InternalFindChildWindowWithControlID(HostHandle, string.Empty, "AfxWndW", string.Empty, false, 109, new CustomCheckHandle(ExistsChildWindow));
			if (WindowsAPI.IsWindowVisibleSetRedraw(Result, SetRedrawWindow) && !WindowIsHorizontalStrip(Result))
			{
				Location = ToDoBar2010Location.NormalToDoBar | ToDoBar2010Location.Appointments;
				return Result;
			}

			// Stage three only classifies the bar and always returns zero: a visible NetUI host
			// from 10 to 34 pixels wide counts as minimized, and any other width counts as normal
			// with no window to subclass, value 17.
			Result = FindNetUINativeHWNDHost(HostHandle);
			if (WindowsAPI.IsWindowVisibleSetRedraw(Result, SetRedrawWindow))
			{
				if (MinimizedToDoBar(Result))
				{
					Location = ToDoBar2010Location.MinimizedToDoBar;
					return IntPtr.Zero;
				}
				else
				{
					Location = ToDoBar2010Location.NormalToDoBar | ToDoBar2010Location.NoWindowForSubclasing;
					return IntPtr.Zero;
				}
			}
			else
			{
				// A NetUI host that is missing or not visible means the bar is switched off.
				Location = ToDoBar2010Location.OffToDoBar;
				return IntPtr.Zero;
			}
		}
		#endregion

		/// <summary>
		/// A window at most one pixel tall counts as a strip, so a rectangle with Top 50 and Bottom
		/// 51 gives true; a handle that is not a window throws rather than returning false.
		/// </summary>
		public static bool WindowIsHorizontalStrip(IntPtr windowHandle)
		{
			if (WindowsAPI.IsWindow(windowHandle))
			{
				WindowsAPI.RECT R = new WindowsAPI.RECT();
				WindowsAPI.GetWindowRect(windowHandle, out R);

				// Height is Bottom minus Top, so a zero or inverted rectangle also counts as a
				// strip.
				return (R.Bottom - R.Top) <= 1;
			}
			else
			{
				throw new Exception("(WindowIsHorizontalStrip: Is Not Window");
			}
		}

		/// <summary>
		/// Throws when the window is not visible; otherwise true for widths from 10 to 34
		/// inclusive, for example Left 100 and Right 124 give 24 and true, while a width of 35
		/// gives false.
		/// </summary>
		public static bool MinimizedToDoBar(IntPtr windowHandle)
		{
			if (WindowsAPI.IsWindowVisible(windowHandle))
			{
				WindowsAPI.RECT R = new WindowsAPI.RECT();
				WindowsAPI.GetWindowRect(windowHandle, out R);

				return ((R.Right - R.Left) >= 10) && ((R.Right - R.Left) <= 34);
			}
			else
			{
				throw new Exception("(MinimizedToDoBar: Is Not Window");
			}
		}

		/// <summary>
		/// Flags values that combine: NormalToDoBar is joined with one detail flag (TaskList,
		/// Appointments or NoWindowForSubclasing), while OffToDoBar and MinimizedToDoBar are set
		/// alone.
		/// </summary>
		[Flags]
		internal enum ToDoBar2010Location
		{
			Unknown = 0,
			NormalToDoBar = 1,
			OffToDoBar = 2,
			MinimizedToDoBar = 4,
			NoWindowForSubclasing = 16,
			TaskList = 32,
			Appointments = 64
		}
	} 
	#endregion
}
