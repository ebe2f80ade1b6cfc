/*
 * Locates a window inside an appointment inspector host by class name, with one override for each
 * host version. Each override branches on the condition: FindWindowCondition.Default goes to
 * FindChildWindowV, and any other condition goes to InternalFindChildWindow. The class searched
 * for is "AfxWnd" for 2000, "AfxWndA" for 2002 and "AfxWndW" from 2003 on. The host version and
 * the connector flag reach the base class through the constructors. Of these overrides, only the
 * 2007 one reads SocialConnectorAddinConnected, and it uses that flag to choose between a
 * one-level and a two-level search.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    #region AppointmentInspectorFinder

    internal class AppointmentInspectorFinder : FindOutlookWindowObject
    {
        /// <summary>
        /// Hands the connector flag to the base class; the one-argument constructor below passes
        /// only the host version.
        /// </summary>
        public AppointmentInspectorFinder(OBDELIXHostVersion hostVersion, bool socialConnectorAddinConnected)
            : base(hostVersion, socialConnectorAddinConnected)
        {
        }
        public AppointmentInspectorFinder(OBDELIXHostVersion hostVersion)
            : base(hostVersion)
        {
        }

        protected override IntPtr FindIn2000(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                IntPtr hWnd = FindChildWindowV(HostHandle, String.Empty, "AfxWnd", String.Empty, false, false);
                return hWnd;
            }
            else
            {
                // Non-default conditions are not searched for 2000, so callers get IntPtr.Zero and
                // must treat it as not found.
                return System.IntPtr.Zero;
            }
        }

        protected override IntPtr FindIn2002(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                IntPtr hWnd = FindChildWindowV(HostHandle, String.Empty, "AfxWndA", String.Empty, false, false);
                return hWnd;
            }
            else
            {
                // As with 2000, only the Default condition is searched for 2002; the only change
                // is the "AfxWndA" class name.
                return System.IntPtr.Zero;
            }
        }
        protected override IntPtr FindIn2003(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                IntPtr hWnd = FindChildWindowV(HostHandle, String.Empty, "AfxWndW", String.Empty, false, false);
                return hWnd;
            }
            else
            {
                // From 2003 on, non-default conditions are supported by passing the caller's
                // condition straight to InternalFindChildWindow.
                IntPtr hWnd = InternalFindChildWindow(HostHandle, String.Empty, "AfxWndW", String.Empty, false, condition);
                return hWnd;
            }
        }

        protected override IntPtr FindIn2007(IntPtr HostHandle, FindWindowCondition condition)
        {
            IntPtr hWnd = IntPtr.Zero;
            // With the connector add-in connected, the target sits one level deeper: an "AfxWndW"
            // window inside the host's "AfxWndW" child.
            if (SocialConnectorAddinConnected)
            {
                if (condition == FindWindowCondition.Default)
                {
                    hWnd = FindChildWindowV(HostHandle, String.Empty, "AfxWndW", String.Empty, false, false);
                    return FindChildWindowV(hWnd, "", "AfxWndW", "", false, false);
                }
                else
                {
                    // The outer step uses FindWindowCondition.AnyVisibleState instead of the
                    // caller's condition, so only the inner window returned on the next line is
                    // tested against that condition.
                    hWnd = InternalFindChildWindow(HostHandle, String.Empty, "AfxWndW", String.Empty, false, FindWindowCondition.AnyVisibleState);
                    return InternalFindChildWindow(hWnd, "", "AfxWndW", "", false, condition);
                }
            }
            else
            {
                // Without the add-in, the 2007 search is the same single-level lookup used for
                // 2003, 2010 and 2013.
                if (condition == FindWindowCondition.Default)
                    return FindChildWindowV(HostHandle, String.Empty, "AfxWndW", String.Empty, false, false);
                else
                    return InternalFindChildWindow(HostHandle, String.Empty, "AfxWndW", String.Empty, false, condition);
            }
        }

        protected override IntPtr FindIn2010(IntPtr HostHandle, FindWindowCondition condition)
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

        protected override IntPtr FindIn2013(IntPtr HostHandle, FindWindowCondition condition)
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
    }

#endregion
}
