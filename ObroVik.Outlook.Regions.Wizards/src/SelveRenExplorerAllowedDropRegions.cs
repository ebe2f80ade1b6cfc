/*
 * Bit flags for the explorer regions where a form may be dropped. Each value is a power of two, so
 * regions combine, e.g. TopSubpane | BottomSubpane = 3; no member uses 16.
 */
namespace ObroVik
{
    using System;

    [Flags]
    public enum SelveRenExplorerAllowedDropRegions
    {
        Unknown = 0,
        TopSubpane = 1,
        BottomSubpane = 2,
        RightSubpane = 4,
        LeftSubpane = 8,
        BottomNavigationPane = 32,
        BottomTodoBar = 64,
        TopReadingPane = 128,
        BottomReadingPane = 256,
        LeftReadingPane = 512,
        RightReadingPane = 1024,
        ReadingPane = 2048,
        FolderView = 4096,
        DockTop = 8192,
        DockBottom = 16384,
        DockRight = 32768,
        DockLeft = 65536
    };
}
