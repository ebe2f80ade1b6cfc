/*
 * Finds the window inside a journal inspector host for each host version by searching child
 * windows by class name. Default conditions use FindChildWindowV, other conditions use
 * InternalFindChildWindow, and every version supports both. For 2000 through 2007, the host's
 * child of class "AfxWnd", "AfxWndA" or "AfxWndW" is returned. For 2010 and 2013 the search goes
 * one level deeper into a nested "AfxWndW". None of the overrides reads
 * SocialConnectorAddinConnected.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    #region JournalInspectorFinder

    internal class JournalInspectorFinder : FindOutlookWindowObject
    {
        public JournalInspectorFinder(OBDELIXHostVersion hostVersion, bool socialConnectorAddinConnected)
            : base(hostVersion, socialConnectorAddinConnected)
        {
        }
        public JournalInspectorFinder(OBDELIXHostVersion hostVersion)
            : base(hostVersion)
        {
        }

        /// <summary>
        /// In each override, the Default branch and the other branch search the same class name;
        /// they differ only in the helper used and in whether the caller's condition is passed on.
        /// </summary>
        protected override IntPtr FindIn2000(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                IntPtr hWnd = FindChildWindowV(HostHandle, String.Empty, "AfxWnd", String.Empty, false, false);
                return hWnd;
            }
            else
            {
                IntPtr hWnd = InternalFindChildWindow(HostHandle, String.Empty, "AfxWnd", String.Empty, false, condition);
                return hWnd;
            }
        }

        /// <summary>
        /// Same as 2000 with the "AfxWndA" class name.
        /// </summary>
        protected override IntPtr FindIn2002(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                IntPtr hWnd = FindChildWindowV(HostHandle, String.Empty, "AfxWndA", String.Empty, false, false);
                return hWnd;
            }
            else
            {
                IntPtr hWnd = InternalFindChildWindow(HostHandle, String.Empty, "AfxWndA", String.Empty, false, condition);
                return hWnd;
            }
        }

        /// <summary>
        /// The 2003 and 2007 overrides are identical single-level searches for "AfxWndW".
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
        /// For 2010 the target is an "AfxWndW" child of the host's "AfxWndW" child; hWnd holds the
        /// outer handle and hWnd2 the inner one that is returned.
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
                // The outer search uses AnyVisibleState instead of the caller's condition. A
                // caller asking for WindowMustVisible, for example, has the visibility test
                // applied to the nested window only, not to its container.
                hWnd = InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, FindWindowCondition.AnyVisibleState);
                hWnd2 = InternalFindChildWindow(hWnd, "", "AfxWndW", "", false, condition);
                return hWnd2;
            }
        }
        /// <summary>
        /// Same two-step lookup as 2010.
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
