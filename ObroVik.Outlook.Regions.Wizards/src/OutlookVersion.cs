/*
 * Outlook versions in ascending order of their names, with vUnknown as the zero default.
 */
namespace ObroVik
{
    internal enum OutlookVersion
    {
        vUnknown = 0,
        v2003 = 1,
        v2007 = 2,
        v2010 = 3,
        v2013 = 4,
        v2016 = 5,
    };
}
