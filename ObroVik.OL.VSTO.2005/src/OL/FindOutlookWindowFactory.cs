/*
 * Picks, for each Outlook item type, an object that finds that item's window in the Win32 window
 * tree, choosing the finder class and constructor by the host Outlook version.
 * FindOutlookWindowFactory reads the version and the social connector flag from
 * SelveRenFormsManager.Singleton each time they are used. CreateSpecificFindWindowObject returns a
 * finder, or null when the type has no window for that version. FindOutlookWindowObject records
 * whether a finder was built with the social connector flag. Each finder overrides one search per
 * version, walking down from the host handle by window class names: the Default condition uses
 * FindChildWindowV, and any other condition passes through InternalFindChildWindow.
 */
using System;

namespace ObroVik.OL
{
	/// <summary>
	/// Holds no fields of its own. Each property read goes back to SelveRenFormsManager.Singleton,
	/// so one call of CreateSpecificFindWindowObject may read the manager several times.
	/// </summary>
	internal class FindOutlookWindowFactory : ObroVik.Extensions.FindWindowFactory
	{
		public FindOutlookWindowFactory() :
			base()
		{
		}

		/// <summary>
		/// Casts the manager's OutlookVersion to the extensions enum. The &gt;= v2007, &gt;= v2003
		/// and &lt;= v2003 tests below compare the enum's underlying numeric values, so they rely
		/// on those values rising with the Outlook version.
		/// </summary>
		public ObroVik.Extensions.OBDELIXHostVersion HostVersion
		{
			get
			{
				return (Extensions.OBDELIXHostVersion)SelveRenFormsManager.Singleton.OutlookVersion;
			}
		}

		public bool SocialConnectorAddinConnected
		{
			get
			{
				return SelveRenFormsManager.Singleton.SocialConnectorAddinConnected;
			}
		}

		/// <summary>
		/// When an item type has no window on this host, this returns null rather than throwing:
		/// the to-do bar before v2007, and the Word mail inspector and envelope command bar after
		/// v2003. For mail, contact, appointment and meeting inspectors on v2003 and later it uses
		/// the two-argument constructor, because the SocialConnectorAddinConnected getter throws
		/// for a finder built without the flag.
		/// </summary>
		public override ObroVik.Extensions.FindWindowObject CreateSpecificFindWindowObject(ObroVik.Extensions.ObdelixItemType ItemType)
		{
			switch (ItemType)
			{
				case ObroVik.Extensions.ObdelixItemType.OlTodoBar:
					return this.HostVersion >= ObroVik.Extensions.OBDELIXHostVersion.v2007 ? new ToDoBarFinder(this.HostVersion) : null;
				case ObroVik.Extensions.ObdelixItemType.OlDefaultInspector:
					return new DefaultInspectorFinder(this.HostVersion);
				case ObroVik.Extensions.ObdelixItemType.OlContactInspector:
					return this.HostVersion >= ObroVik.Extensions.OBDELIXHostVersion.v2003 ? new ContactInspectorFinder(this.HostVersion, this.SocialConnectorAddinConnected) : new ContactInspectorFinder(this.HostVersion);
				case ObroVik.Extensions.ObdelixItemType.OlDistributionListInspector:
					return new DistributionListInspectorFinder(this.HostVersion);
				case ObroVik.Extensions.ObdelixItemType.OlMailInspector:
					return this.HostVersion >= ObroVik.Extensions.OBDELIXHostVersion.v2003 ? new MailInspectorFinder(this.HostVersion, this.SocialConnectorAddinConnected) : new MailInspectorFinder(this.HostVersion);
				case ObroVik.Extensions.ObdelixItemType.OlWordMailInspector:
					// This is the inverse of the to-do bar rule: v2003 and earlier get a finder
					// and later versions get null. WordMailInspectorFinder's own searches for 2007
					// and later also return IntPtr.Zero.
					return this.HostVersion <= ObroVik.Extensions.OBDELIXHostVersion.v2003 ? new WordMailInspectorFinder(this.HostVersion) : null;
				case ObroVik.Extensions.ObdelixItemType.OlEnvelopeCommandBarForWordInspectorPreviwControl:
					return this.HostVersion <= ObroVik.Extensions.OBDELIXHostVersion.v2003 ? new EnvelopeCommandBarForWordInspectorPreviwControlFinder(this.HostVersion) : null;
				case ObroVik.Extensions.ObdelixItemType.OlTaskInspector:
					return new TaskInspectorFinder(this.HostVersion);
				case ObroVik.Extensions.ObdelixItemType.OlAppointmentInspector:
					return this.HostVersion >= ObroVik.Extensions.OBDELIXHostVersion.v2003 ? new AppointmentInspectorFinder(this.HostVersion, this.SocialConnectorAddinConnected) : new AppointmentInspectorFinder(this.HostVersion);
				case ObroVik.Extensions.ObdelixItemType.OlJournalInspector:
					return new JournalInspectorFinder(this.HostVersion);
				case ObroVik.Extensions.ObdelixItemType.OlReportInspector:
					return new ReportInspectorFinder(this.HostVersion);
				case ObroVik.Extensions.ObdelixItemType.OlMeetingInspector:
					return this.HostVersion >= ObroVik.Extensions.OBDELIXHostVersion.v2003 ? new MeetingIspectorFinder(this.HostVersion, this.SocialConnectorAddinConnected) : new MeetingIspectorFinder(this.HostVersion);
				case ObroVik.Extensions.ObdelixItemType.OlSharingInspector:
					return new SharingInspectorFinder(this.HostVersion);
				case ObroVik.Extensions.ObdelixItemType.OlMobileInspector:
					return new MobileInspectorFinder(this.HostVersion);
			}
			// Reached for any ObdelixItemType value the switch does not handle. The message
			// appends the value's ToString() text.
			throw new System.Exception("FindOutlookWindowFactory.GetFindWindowObject: Unknown ObdelixItemType" + ItemType.ToString());
		}
	}

	/// <summary>
	/// Adds to the version-aware FindWindowObject a record of which constructor built the finder,
	/// so a search override can use the social connector flag only where it was supplied.
	/// </summary>
	internal abstract class FindOutlookWindowObject : ObroVik.Extensions.FindWindowObject
	{
		private bool socialConnectorAddinConnected = false;
		/// <summary>
		/// True only when the two-argument constructor ran; it guards the
		/// SocialConnectorAddinConnected getter.
		/// </summary>
		private bool dependentOnSocialConnector = false;

		/// <summary>
		/// Marks the finder as built with the flag. The one-argument constructor below leaves
		/// socialConnectorAddinConnected at its false initializer.
		/// </summary>
		public FindOutlookWindowObject(ObroVik.Extensions.OBDELIXHostVersion hostVersion, bool socialConnectorAddinConnected) :
			base(hostVersion)
		{
			dependentOnSocialConnector = true;
			this.socialConnectorAddinConnected = socialConnectorAddinConnected;
		}

		public FindOutlookWindowObject(ObroVik.Extensions.OBDELIXHostVersion hostVersion) :
			base(hostVersion)
		{
			dependentOnSocialConnector = false;
		}

		protected bool DependentOnSocialConnector
		{
			get
			{
				return dependentOnSocialConnector;
			}
		}

		/// <summary>
		/// Throws unless the finder was built with the two-argument constructor, so callers must
		/// either check DependentOnSocialConnector first or run only on finders the factory built
		/// with the flag.
		/// </summary>
		protected bool SocialConnectorAddinConnected
		{
			get
			{
				if (!DependentOnSocialConnector)
				{
					throw new Exception("You use the property incorrectly.");
				}
				return socialConnectorAddinConnected;
			}
		}
	}

	/// <summary>
	/// Each override walks down from the host by window class. The first class name differs by
	/// version (AfxWnd, AfxWndA, AfxWndW). The depth is one level on 2003 and 2007 and two nested
	/// AfxWndW levels on 2010 and 2013.
	/// </summary>
	internal class DefaultInspectorFinder : FindOutlookWindowObject
	{
		public DefaultInspectorFinder(ObroVik.Extensions.OBDELIXHostVersion hostVersion, bool socialConnectorAddinConnected) :
			base(hostVersion, socialConnectorAddinConnected)
		{
		}

		public DefaultInspectorFinder(ObroVik.Extensions.OBDELIXHostVersion hostVersion) :
			base(hostVersion)
		{
		}

		protected override IntPtr FindIn2000(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
			{
				IntPtr h1 = this.FindChildWindowV(HostHandle, "", "AfxWnd", "", false, false);
				// #32770 is the standard Windows dialog class. If h1 has no such child, a second
				// AfxWnd search under h1, with both flags true, supplies the result instead.
				IntPtr h2 = this.FindChildWindowV(h1, "", "#32770", "", false, false);
				if (h2 == IntPtr.Zero)
				{
					h2 = this.FindChildWindowV(h1, "", "AfxWnd", "", true, true);
				}
				return h2;
			}
			else
			{
				// Same chain as the Default branch, but each step passes the caller's condition to
				// InternalFindChildWindow. The fallback's single true argument takes the place of
				// the two flags above.
				IntPtr h1 = this.InternalFindChildWindow(HostHandle, "", "AfxWnd", "", false, condition);
				IntPtr h2 = this.InternalFindChildWindow(h1, "", "#32770", "", false, condition);
				if (h2 == IntPtr.Zero)
				{
					h2 = this.InternalFindChildWindow(h1, "", "AfxWnd", "", true, condition);
				}
				return h2;
			}
		}

		protected override IntPtr FindIn2002(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
			{
				// Same dialog-then-fallback chain as FindIn2000, with the AfxWndA class name in
				// both the first step and the fallback.
				IntPtr h1 = this.FindChildWindowV(HostHandle, "", "AfxWndA", "", false, false);
				IntPtr h2 = this.FindChildWindowV(h1, "", "#32770", "", false, false);
				if (h2 == IntPtr.Zero)
				{
					h2 = this.FindChildWindowV(h1, "", "AfxWndA", "", true, true);
				}
				return h2;
			}
			else
			{
				IntPtr h1 = this.InternalFindChildWindow(HostHandle, "", "AfxWndA", "", false, condition);
				IntPtr h2 = this.InternalFindChildWindow(h1, "", "#32770", "", false, condition);
				if (h2 == IntPtr.Zero)
				{
					h2 = this.InternalFindChildWindow(h1, "", "AfxWndA", "", true, condition);
				}
				return h2;
			}
		}

		protected override IntPtr FindIn2003(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
			{
				// One level only: the result is the host's first AfxWndW child.
				IntPtr h1 = this.FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
				return h1;
			}
			else
			{
				IntPtr h1 = this.InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, condition);
				return h1;
			}
		}

		protected override IntPtr FindIn2007(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
			{
				IntPtr h1 = this.FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
				return h1;
			}
			else
			{
				IntPtr h1 = this.InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, condition);
				return h1;
			}
		}

		protected override IntPtr FindIn2010(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
			{
				// Two nested AfxWndW levels: the AfxWndW child of the host's AfxWndW child. On
				// 2003 and 2007 the outer window is the result instead.
				IntPtr h1 = this.FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
				IntPtr h2 = this.FindChildWindowV(h1, "", "AfxWndW", "", false, false);
				return h2;
			}
			else
			{
				IntPtr h1 = this.InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, condition);
				IntPtr h2 = this.InternalFindChildWindow(h1, "", "AfxWndW", "", false, condition);
				return h2;
			}
		}

		protected override IntPtr FindIn2013(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
			{
				// Same two-level search as FindIn2010.
				IntPtr h1 = this.FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
				IntPtr h2 = this.FindChildWindowV(h1, "", "AfxWndW", "", false, false);
				return h2;
			}
			else
			{
				IntPtr h1 = this.InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, condition);
				IntPtr h2 = this.InternalFindChildWindow(h1, "", "AfxWndW", "", false, condition);
				return h2;
			}
		}
	}

	/// <summary>
	/// Matches DefaultInspectorFinder for 2000 and 2002. From 2003 on it stops at the host's first
	/// AfxWndW child, except that a 2003 finder with the social connector flag set goes one level
	/// further, to the #32770 dialog under it.
	/// </summary>
	internal class MailInspectorFinder : FindOutlookWindowObject
	{
		public MailInspectorFinder(ObroVik.Extensions.OBDELIXHostVersion hostVersion, bool socialConnectorAddinConnected) :
			base(hostVersion, socialConnectorAddinConnected)
		{
		}

		public MailInspectorFinder(ObroVik.Extensions.OBDELIXHostVersion hostVersion) :
			base(hostVersion)
		{
		}

		/// <summary>
		/// Same AfxWnd, #32770 and fallback chain as DefaultInspectorFinder.FindIn2000.
		/// </summary>
		protected override IntPtr FindIn2000(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
			{
				IntPtr h1 = this.FindChildWindowV(HostHandle, "", "AfxWnd", "", false, false);
				IntPtr h2 = this.FindChildWindowV(h1, "", "#32770", "", false, false);
				if (h2 == IntPtr.Zero)
				{
					h2 = this.FindChildWindowV(h1, "", "AfxWnd", "", true, true);
				}
				return h2;
			}
			else
			{
				IntPtr h1 = this.InternalFindChildWindow(HostHandle, "", "AfxWnd", "", false, condition);
				IntPtr h2 = this.InternalFindChildWindow(h1, "", "#32770", "", false, condition);
				if (h2 == IntPtr.Zero)
				{
					h2 = this.InternalFindChildWindow(h1, "", "AfxWnd", "", true, condition);
				}
				return h2;
			}
		}

		protected override IntPtr FindIn2002(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
			{
				IntPtr h1 = this.FindChildWindowV(HostHandle, "", "AfxWndA", "", false, false);
				IntPtr h2 = this.FindChildWindowV(h1, "", "#32770", "", false, false);
				if (h2 == IntPtr.Zero)
				{
					h2 = this.FindChildWindowV(h1, "", "AfxWndA", "", true, true);
				}
				return h2;
			}
			else
			{
				IntPtr h1 = this.InternalFindChildWindow(HostHandle, "", "AfxWndA", "", false, condition);
				IntPtr h2 = this.InternalFindChildWindow(h1, "", "#32770", "", false, condition);
				if (h2 == IntPtr.Zero)
				{
					h2 = this.InternalFindChildWindow(h1, "", "AfxWndA", "", true, condition);
				}
				return h2;
			}
		}

		protected override IntPtr FindIn2003(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			// Reads the flag through the guarded getter, which throws unless this finder was built
			// with the two-argument constructor. The factory uses that constructor for every host
			// of v2003 or later.
			if (this.SocialConnectorAddinConnected)
			{
				if (condition == ObroVik.Extensions.FindWindowCondition.Default)
				{
					IntPtr h1 = this.FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
					// Unlike 2000 and 2002 there is no fallback here: whatever the #32770 search
					// under the AfxWndW child yields is returned.
					IntPtr h2 = this.FindChildWindowV(h1, "", "#32770", "", false, false);
					return h2;
				}
				else
				{
					IntPtr h1 = this.InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, condition);
					IntPtr h2 = this.InternalFindChildWindow(h1, "", "#32770", "", false, condition);
					return h2;
				}
			}
			else
			{
				// Without the flag, 2003 behaves like 2007 and returns the host's first AfxWndW
				// child.
				if (condition == ObroVik.Extensions.FindWindowCondition.Default)
					return this.FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
				else
					return this.InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, condition);
			}
		}

		protected override IntPtr FindIn2007(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			// 2007, 2010 and 2013 all return the host's first AfxWndW child, with no dialog step.
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
				return this.FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
			else
				return this.InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, condition);
		}

		protected override IntPtr FindIn2010(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
				return this.FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
			else
				return this.InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, condition);
		}

		protected override IntPtr FindIn2013(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
				return this.FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
			else
                return this.InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, condition);
		}
	}

	/// <summary>
	/// Searches only under the Default condition and only up to 2003. Every other condition, and
	/// every version from 2007 on, yields IntPtr.Zero.
	/// </summary>
	internal class WordMailInspectorFinder : FindOutlookWindowObject
	{
        public WordMailInspectorFinder(ObroVik.Extensions.OBDELIXHostVersion hostVersion, bool socialConnectorAddinConnected) :
			base(hostVersion, socialConnectorAddinConnected)
		{
		}

        public WordMailInspectorFinder(ObroVik.Extensions.OBDELIXHostVersion hostVersion) :
			base(hostVersion)
		{
		}

        protected override IntPtr FindIn2000(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
			{
                // On 2000 the _WwB window is searched for directly under the host.
                IntPtr h = this.FindChildWindowV(HostHandle, "", "_WwB", "", true, true);
				return h;
			}
			else
			{
				return IntPtr.Zero;
			}
		}

        protected override IntPtr FindIn2002(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
			{
                // On 2002 and 2003 the search first finds a _WwF window, then finds _WwB inside
                // it.
                IntPtr h1 = this.FindChildWindowV(HostHandle, "", "_WwF", "", false, true);
                IntPtr h2 = this.FindChildWindowV(h1, "", "_WwB", "", true, true);
				return h2;
			}
			else
			{
				return IntPtr.Zero;
			}
		}

		protected override IntPtr FindIn2003(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			if (condition == ObroVik.Extensions.FindWindowCondition.Default)
			{
                IntPtr h1 = this.FindChildWindowV(HostHandle, "", "_WwF", "", false, true);
                IntPtr h2 = this.FindChildWindowV(h1, "", "_WwB", "", true, true);
				return h2;
			}
			else
			{
				return IntPtr.Zero;
			}
		}

		protected override IntPtr FindIn2007(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			// The factory builds this class only for v2003 and earlier hosts.
			return IntPtr.Zero;
		}

		protected override IntPtr FindIn2010(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			return IntPtr.Zero;
		}

		protected override IntPtr FindIn2013(IntPtr HostHandle, ObroVik.Extensions.FindWindowCondition condition)
		{
			return IntPtr.Zero;
		}
	}
}
