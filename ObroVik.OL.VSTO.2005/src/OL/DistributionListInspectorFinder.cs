/*
 * Locates the window inside a distribution list inspector host by walking child windows by class
 * name, with one override per host version. FindWindowCondition.Default goes to FindChildWindowV,
 * and other conditions go to InternalFindChildWindow. Up to 2007, a single "AfxWnd", "AfxWndA" or
 * "AfxWndW" child of the host is returned. For 2010 and 2013 the search descends one level further
 * into a second "AfxWndW". A constructor accepts the connector add-in flag, but none of these
 * overrides reads it.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    #region DistributionListInspectorFinder

    internal class DistributionListInspectorFinder : FindOutlookWindowObject
    {
        public DistributionListInspectorFinder(OBDELIXHostVersion hostVersion, bool socialConnectorAddinConnected)
            : base(hostVersion, socialConnectorAddinConnected)
        {
        }
        public DistributionListInspectorFinder(OBDELIXHostVersion hostVersion)
            : base(hostVersion)
        {
        }

        /// <summary>
        /// The 2000, 2002, 2003 and 2007 overrides share one single-level shape and differ only in
        /// the class name.
        /// </summary>
        protected override IntPtr FindIn2000(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                return FindChildWindowV(HostHandle, String.Empty, "AfxWnd", String.Empty, false, false);
            }
            else
            {
                return InternalFindChildWindow(HostHandle, String.Empty, "AfxWnd", String.Empty, false, condition);
            }
        }

        protected override IntPtr FindIn2002(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                return FindChildWindowV(HostHandle, String.Empty, "AfxWndA", String.Empty, false, false);
            }
            else
            {
                return InternalFindChildWindow(HostHandle, String.Empty, "AfxWndA", String.Empty, false, condition);
            }
        }
        protected override IntPtr FindIn2003(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                return FindChildWindowV(HostHandle, String.Empty, "AfxWndW", String.Empty, false, false);
            }
            else
            {
                return InternalFindChildWindow(HostHandle, String.Empty, "AfxWndW", String.Empty, false, condition);
            }
        }

        protected override IntPtr FindIn2007(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                return FindChildWindowV(HostHandle, String.Empty, "AfxWndW", String.Empty, false, false);
            }
            else
            {
                return InternalFindChildWindow(HostHandle, String.Empty, "AfxWndW", String.Empty, false, condition);
            }
        }

        protected override IntPtr FindIn2010(IntPtr HostHandle, FindWindowCondition condition)
        {
            // For 2010 the wanted window is an "AfxWndW" nested inside the host's "AfxWndW" child,
            // so two lookups run in sequence; hWnd holds the container.
            IntPtr hWnd = IntPtr.Zero;
            if (condition == FindWindowCondition.Default)
            {
                hWnd = FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
                return FindChildWindowV(hWnd, "", "AfxWndW", "", false, false);
            }
            else
            {
                // The container lookup uses AnyVisibleState, so the caller's condition filters
                // only the nested window returned on the next line.
                hWnd = InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, FindWindowCondition.AnyVisibleState);
                return InternalFindChildWindow(hWnd, "", "AfxWndW", "", false, condition);
            }
        }

        /// <summary>
        /// Same two-step lookup as 2010.
        /// </summary>
        protected override IntPtr FindIn2013(IntPtr HostHandle, FindWindowCondition condition)
        {
            IntPtr hWnd = IntPtr.Zero;
            if (condition == FindWindowCondition.Default)
            {
                hWnd = FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
                return FindChildWindowV(hWnd, "", "AfxWndW", "", false, false);
            }
            else
            {
                hWnd = InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, FindWindowCondition.AnyVisibleState);
                return InternalFindChildWindow(hWnd, "", "AfxWndW", "", false, condition);
            }
        }
    }
    #endregion
}
