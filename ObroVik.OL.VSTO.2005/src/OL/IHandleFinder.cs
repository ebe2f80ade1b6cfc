using System;

namespace ObroVik.OL
{
    /// <summary>Finds the windows of the host the watch objects observe.</summary>
    internal interface IHandleFinder
    {
        IntPtr GetAppWindowHandle(int hostVersion, int itemType, IntPtr hostHandle);
    }
}
