/*
 * Splitter behaviour choices: None is 0 and Standard is 1, by implicit numbering.
 */
namespace ObroVik
{
    public enum SelveRenSplitterBehavior
    {
        None,
        Standard
    };
}
