/*
 * Finds the window inside a report inspector host for each host version, with
 * FindWindowCondition.Default routed to FindChildWindowV and every other condition to
 * InternalFindChildWindow. For 2000 and 2002 the search enters the host's Afx child and prefers a
 * "#32770" child there, falling back to a nested Afx child when that lookup returns IntPtr.Zero.
 * For 2003 and 2007 the host's "AfxWndW" child is returned directly. For 2010 and 2013 the search
 * descends into a second "AfxWndW". None of the overrides reads SocialConnectorAddinConnected.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    #region ReportInspectorFinder

    internal class ReportInspectorFinder : FindOutlookWindowObject
    {
        public ReportInspectorFinder(OBDELIXHostVersion hostVersion, bool socialConnectorAddinConnected)
            : base(hostVersion, socialConnectorAddinConnected)
        {
        }
        public ReportInspectorFinder(OBDELIXHostVersion hostVersion)
            : base(hostVersion)
        {
        }

        /// <summary>
        /// hWnd holds the container and hWnd2 the returned window; both start as IntPtr.Zero.
        /// </summary>
        protected override IntPtr FindIn2000(IntPtr HostHandle, FindWindowCondition condition)
        {
            IntPtr hWnd = IntPtr.Zero;
            IntPtr hWnd2 = IntPtr.Zero;

            if (condition == FindWindowCondition.Default)
            {
                hWnd = FindChildWindowV(HostHandle, String.Empty, "AfxWnd", String.Empty, false, false);
                // The "#32770"-class child of the container is tried first.
                hWnd2 = FindChildWindowV(hWnd, String.Empty, "#32770", String.Empty, false, false);
                // When no "#32770" child was found, the search retries in the same container for
                // an "AfxWnd" child with both flags true.
                if (hWnd2 == System.IntPtr.Zero)
                {
                    hWnd2 = FindChildWindowV(hWnd, String.Empty, "AfxWnd", String.Empty, true, true);
                }
                return hWnd2;
            }
            else
            {
                // The container step uses AnyVisibleState, which leaves the caller's condition to
                // the "#32770" step.
                hWnd = InternalFindChildWindow(HostHandle, String.Empty, "AfxWnd", String.Empty, false, FindWindowCondition.AnyVisibleState);
                hWnd2 = InternalFindChildWindow(hWnd, String.Empty, "#32770", String.Empty, false, condition);
                // The fallback always uses WindowMustVisible, whatever the caller passed. For
                // example, an AnyVisibleState call that does not find the dialog can return only a
                // visible nested "AfxWnd".
                if (hWnd2 == System.IntPtr.Zero)
                {
                    hWnd2 = InternalFindChildWindow(hWnd, String.Empty, "AfxWnd", String.Empty, true, FindWindowCondition.WindowMustVisible);
                }
                return hWnd2;
            }
        }

        /// <summary>
        /// Same two-level search with fallback as 2000, using "AfxWndA" for both the container and
        /// the fallback.
        /// </summary>
        protected override IntPtr FindIn2002(IntPtr HostHandle, FindWindowCondition condition)
        {
            IntPtr hWnd = IntPtr.Zero;
            IntPtr hWnd2 = IntPtr.Zero;

            if (condition == FindWindowCondition.Default)
            {
                hWnd = FindChildWindowV(HostHandle, String.Empty, "AfxWndA", String.Empty, false, false);
                hWnd2 = FindChildWindowV(hWnd, String.Empty, "#32770", String.Empty, false, false);
                if (hWnd2 == System.IntPtr.Zero)
                {
                    hWnd2 = FindChildWindowV(hWnd, String.Empty, "AfxWndA", String.Empty, true, true);
                }
                return hWnd2;
            }
            else
            {
                hWnd = InternalFindChildWindow(HostHandle, String.Empty, "AfxWndA", String.Empty, false, FindWindowCondition.AnyVisibleState);
                hWnd2 = InternalFindChildWindow(hWnd, String.Empty, "#32770", String.Empty, false, condition);
                if (hWnd2 == System.IntPtr.Zero)
                {
                    hWnd2 = InternalFindChildWindow(hWnd, String.Empty, "AfxWndA", String.Empty, true, FindWindowCondition.WindowMustVisible);
                }
                return hWnd2;
            }
        }

        /// <summary>
        /// From 2003 the dialog step is dropped, and the host's "AfxWndW" child is returned
        /// directly; the 2007 override below is identical.
        /// </summary>
        protected override IntPtr FindIn2003(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                IntPtr hWnd = FindChildWindowV(HostHandle, String.Empty, "AfxWndW", String.Empty, false, false);
                return hWnd;
            }
            else
            {
                IntPtr hWnd = InternalFindChildWindow(HostHandle, String.Empty, "AfxWndW", String.Empty, false, condition);
                return hWnd;
            }
        }

        protected override IntPtr FindIn2007(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                IntPtr hWnd = FindChildWindowV(HostHandle, String.Empty, "AfxWndW", String.Empty, false, false);
                return hWnd;
            }
            else
            {
                IntPtr hWnd = InternalFindChildWindow(HostHandle, String.Empty, "AfxWndW", String.Empty, false, condition);
                return hWnd;
            }
        }

        /// <summary>
        /// For 2010 the result is the "AfxWndW" nested inside the host's "AfxWndW" child.
        /// </summary>
        protected override IntPtr FindIn2010(IntPtr HostHandle, FindWindowCondition condition)
        {
            IntPtr hWnd = IntPtr.Zero;
            IntPtr hWnd2 = IntPtr.Zero;
            if (condition == FindWindowCondition.Default)
            {
                hWnd = FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
                hWnd2 = FindChildWindowV(hWnd, "", "AfxWndW", "", false, false);
                return hWnd2;
            }
            else
            {
                // Only the inner lookup gets the caller's condition; the outer one uses
                // AnyVisibleState.
                hWnd = InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, FindWindowCondition.AnyVisibleState);
                hWnd2 = InternalFindChildWindow(hWnd, "", "AfxWndW", "", false, condition);
                return hWnd2;
            }
        }

        /// <summary>
        /// Identical to the 2010 search.
        /// </summary>
        protected override IntPtr FindIn2013(IntPtr HostHandle, FindWindowCondition condition)
        {
            IntPtr hWnd = IntPtr.Zero;
            IntPtr hWnd2 = IntPtr.Zero;
            if (condition == FindWindowCondition.Default)
            {
                hWnd = FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
                hWnd2 = FindChildWindowV(hWnd, "", "AfxWndW", "", false, false);
                return hWnd2;
            }
            else
            {
                hWnd = InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, FindWindowCondition.AnyVisibleState);
                hWnd2 = InternalFindChildWindow(hWnd, "", "AfxWndW", "", false, condition);
                return hWnd2;
            }
        }
    }
#endregion
}
