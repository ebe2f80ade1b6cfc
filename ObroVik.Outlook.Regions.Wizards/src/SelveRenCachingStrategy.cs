/*
 * Plain enum of three explorer caching choices; None is the zero default.
 */
namespace ObroVik
{
    public enum SelveRenCachingStrategy
    {
        None = 0,
        NewInstanceForEachFolder = 1,
        OneInstanceForAllFolders = 2,
    };
}
