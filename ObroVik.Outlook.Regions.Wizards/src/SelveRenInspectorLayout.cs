/*
 * Plain enum of inspector layouts; values jump from 4 to 103, so they cannot serve as indices.
 */
namespace ObroVik
{
    public enum SelveRenInspectorLayout
    {
        Unknown = 0,
        TopSubpane = 1,
        BottomSubpane = 2,
        RightSubpane = 3,
        LeftSubpane = 4,
        InspectorRegion = 103,
        CompleteReplacement = 104,
    };
}
