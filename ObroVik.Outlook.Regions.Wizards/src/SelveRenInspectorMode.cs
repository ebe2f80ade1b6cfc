/*
 * Flag set with no zero member; Read | Compose = 3 means both.
 */
namespace ObroVik
{
    using System;

    [Flags]
    public enum SelveRenInspectorMode
    {
        Read = 1,
        Compose = 2,
    };
}
