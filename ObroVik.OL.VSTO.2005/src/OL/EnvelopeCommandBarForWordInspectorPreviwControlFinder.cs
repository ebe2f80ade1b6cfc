/*
 * Finds a window with "Envelope" and class "MsoCommandBar" inside a host window, but only for host
 * versions 2002 and 2003 and only with the Default condition. Every other version and condition
 * returns IntPtr.Zero without searching.
 */
using ObroVik.Extensions;
using System;

namespace ObroVik.OL
{
    #region EnvelopeCommandBarForWordInspectorPreviwControlFinder

    internal class EnvelopeCommandBarForWordInspectorPreviwControlFinder : FindOutlookWindowObject
    {
        public EnvelopeCommandBarForWordInspectorPreviwControlFinder(OBDELIXHostVersion hostVersion, bool socialConnectorAddinConnected)
            : base(hostVersion, socialConnectorAddinConnected)
        {
        }
        public EnvelopeCommandBarForWordInspectorPreviwControlFinder(OBDELIXHostVersion hostVersion)
            : base(hostVersion)
        {
        }

        protected override IntPtr FindIn2000(IntPtr HostHandle, FindWindowCondition condition)
        {
            return System.IntPtr.Zero;
        }

        protected override IntPtr FindIn2002(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                // The second argument adds "Envelope" to the "MsoCommandBar" class match, and both
                // trailing flags are true here, where the inspector finders pass false.
                IntPtr hWnd = FindChildWindowV(HostHandle, "Envelope", "MsoCommandBar", String.Empty, true, true);
                return hWnd;
            }
            else
            {
                // Non-default conditions are not supported, so IntPtr.Zero comes back without any
                // search.
                return System.IntPtr.Zero;
            }
        }
        protected override IntPtr FindIn2003(IntPtr HostHandle, FindWindowCondition condition)
        {
            if (condition == FindWindowCondition.Default)
            {
                IntPtr hWnd = FindChildWindowV(HostHandle, "Envelope", "MsoCommandBar", String.Empty, true, true);
                return hWnd;
            }
            else
            {
                return System.IntPtr.Zero;
            }
        }
        /// <summary>
        /// From 2007 on no window is searched at all, so callers always get IntPtr.Zero for these
        /// versions.
        /// </summary>
        protected override IntPtr FindIn2007(IntPtr HostHandle, FindWindowCondition condition)
        {
            return System.IntPtr.Zero;
        }
        protected override IntPtr FindIn2010(IntPtr HostHandle, FindWindowCondition condition)
        {
            return System.IntPtr.Zero;
        }
        protected override IntPtr FindIn2013(IntPtr HostHandle, FindWindowCondition condition)
        {
            return System.IntPtr.Zero;
        }
    }

    #endregion
}
