/*
 * Int-backed form kinds; Unknown is zero, the default value.
 */
#region using
#endregion

namespace ObroVik.OL
{
    internal enum SelveRenFormType : int
    {
        Unknown = 0,
        Explorer = 1,
        Inspector = 2,
    }
}
