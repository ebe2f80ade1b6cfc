/*
 * Plain enum of explorer layouts. Its values are not contiguous and fall in bands 1–13, 101–102
 * and 201–204, so they cannot serve as bit masks or indices.
 */
namespace ObroVik
{
    public enum SelveRenExplorerLayout
    {
        Unknown = 0,
        TopSubpane = 1,
        BottomSubpane = 2,
        RightSubpane = 3,
        WebViewPane = 5,
        LeftSubpane = 6,
        BottomNavigationPane = 8,
        BottomTodoBar = 9,
        TopReadingPane = 10,
        BottomReadingPane = 11,
        LeftReadingPane = 12,
        RightReadingPane = 13,
        ReadingPane = 101,
        FolderView = 102,
        DockTop = 201,
        DockBottom = 202,
        DockRight = 203,
        DockLeft = 204,
    };
}
