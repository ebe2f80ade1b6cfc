/*
 * Visual Studio versions in ascending order; vUnknown is the zero default.
 */
namespace ObroVik
{
    internal enum VisualStudioVersion
    {
        vUnknown = 0,
        v2008 = 1,
        v2010 = 2,
        v11 = 3,
        v12 = 4,
        v14 = 5,
    };
}
