/*
 * Project languages; GetProjectKind only ever returns Unknown, CSharp or VB.
 */
namespace ObroVik
{
    internal enum OBDELIXProjectLang
    {
        Unknown = 0,
        CSharp = 1,
        VB = 2,
        CPP = 3,
        JSharp = 4,
        Chrome = 5,
    };
}
