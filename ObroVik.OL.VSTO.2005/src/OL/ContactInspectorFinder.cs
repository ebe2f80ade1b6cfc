/*
 * Finds the window inside a contact inspector host for each host version by searching child
 * windows by class name. Every override sends FindWindowCondition.Default to FindChildWindowV and
 * any other condition to InternalFindChildWindow. Because of this, all versions here support
 * non-default conditions, which the appointment finder does not do for 2000 and 2002. The class is
 * "AfxWnd" for 2000, "AfxWndA" for 2002 and "AfxWndW" afterwards. Only the 2003 override reads
 * SocialConnectorAddinConnected; from 2007 on the search is always a single level.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    #region ContactInspectorFinder

    internal class ContactInspectorFinder : FindOutlookWindowObject
    {
        public ContactInspectorFinder(OBDELIXHostVersion hostVersion, bool socialConnectorAddinConnected)
            : base(hostVersion, socialConnectorAddinConnected)
        {
        }
        public ContactInspectorFinder(OBDELIXHostVersion hostVersion)
            : base(hostVersion)
        {
        }

        /// <summary>
        /// The 2000 and 2002 overrides differ only in the class name they search for.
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
            // With the connector add-in, the 2003 target is a "#32770"-class child inside the
            // host's "AfxWndW" child instead of the "AfxWndW" window itself.
            if (SocialConnectorAddinConnected)
            {
                IntPtr hWnd = IntPtr.Zero;
                IntPtr hWnd2 = IntPtr.Zero;
                if (condition == FindWindowCondition.Default)
                {
                    hWnd = FindChildWindowV(HostHandle, String.Empty, "AfxWndW", String.Empty, false, false);
                    hWnd2 = FindChildWindowV(hWnd, "", "#32770", "", false, false);
                    return hWnd2;
                }
                else
                {
                    // Both steps here receive the caller's condition. The two-step searches in the
                    // other finders use AnyVisibleState for the outer step, so here the condition
                    // is applied to the outer container as well as to the inner "#32770" window.
                    hWnd = InternalFindChildWindow(HostHandle, String.Empty, "AfxWndW", String.Empty, false, condition);
                    hWnd2 = InternalFindChildWindow(hWnd, "", "#32770", "", false, condition);
                    return hWnd2;
                }
            }
            else
            {
                // Without the add-in, the 2003 search is the same single-level lookup used by
                // 2007, 2010 and 2013.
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

        protected override IntPtr FindIn2007(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
                return FindChildWindowV(HostHandle, String.Empty, "AfxWndW", String.Empty, false, false);
            else
                return InternalFindChildWindow(HostHandle, String.Empty, "AfxWndW", String.Empty, false, condition);
        }

        protected override IntPtr FindIn2010(IntPtr HostHandle, FindWindowCondition condition)
        {
            // These branches pass "" instead of String.Empty; the two values are equal, so the
            // 2010 and 2013 searches match the 2007 one exactly.
            if (condition == FindWindowCondition.Default)
                return FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
            else
                return InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, condition);
        }

        protected override IntPtr FindIn2013(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
                return FindChildWindowV(HostHandle, "", "AfxWndW", "", false, false);
            else
                return InternalFindChildWindow(HostHandle, "", "AfxWndW", "", false, condition);
        }
    }
    #endregion
}
