/*
 * Bit flags for inspector drop regions that combine, e.g. TopSubpane | InspectorRegion = 17.
 */
namespace ObroVik
{
    using System;

    [Flags]
    public enum SelveRenInspectorAllowedDropRegions
    {
        Unknown = 0,
        TopSubpane = 1,
        BottomSubpane = 2,
        RightSubpane = 4,
        LeftSubpane = 8,
        InspectorRegion = 16 // 0x00000010
    };
}
