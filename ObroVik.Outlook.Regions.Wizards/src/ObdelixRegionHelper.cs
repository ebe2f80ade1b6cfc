/*
 * Region border-style and state enums; the border style is hidden from COM.
 */
namespace ObroVik
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public enum OBDELIXRegionBorderStyle
    {
        None = 0,
        FixedSingle = 1
    }

    /// <summary>
    /// States start at 1, so a default zero value has no name.
    /// </summary>
    public enum OBDELIXRegionState
    {
        Normal = 1,
        Hidden = 2,
        Minimized = 3
    }
}
