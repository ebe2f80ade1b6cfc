using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
    /// <summary>
    /// Represents a pane that has the Outlook 2016 like task pane UI
    /// </summary>
    /// <remarks>
    /// <para class="Remarks">ObdelixContainerPaneOL2016 is a visual container that belongs to a Outlook region and supports
    /// Outlook 2016 like task panes </para>
    /// <para class="Remarks">Use ObdelixContainerPaneOL2016 object to create Outlook 2016 task panes as well as Outlook 2013, Outlook 2010, Outlook 2007 and Outlook 2003 compatible ones</para>
    /// <para class="Remarks">If you develop an add-in with ObdelixOutlookAppEvents.cs file, you need to add the code below if you see any "The OleTemplateLCID value was not retrieved" error.
    /// <code lang="CS">
    /// [System.Runtime.InteropServices.GuidAttribute("DEBAA42B-C20C-4F3E-A099-C54CE4EE47FD")]
    /// public class ObdelixOutlookAppEvents: ObroVik.OL.SelveRenOutlookAppEvents {
    ///    [ObroVik.OL.SelveRenRegRemoveKey(@"Software\Microsoft\Office\Outlook\ExtViewExtension\{DEBAA42B-C20C-4F3E-A099-C54CE4EE47FD}", true)]
    ///    public void DummyRemoveViewExtensionRegKey(bool allUsers, RegistryKey regKey){}
    /// }
    ///</code>
    ///</para>
    /// <seealso cref="ObdelixContainerPaneOL2013"/>
    /// <seealso cref="ObdelixContainerPaneOL"/>
    /// <seealso cref="SelveRenAddinModule"/>
    /// </remarks>
    /// <example>
    /// Suppose that you want to create a new Outlook 2016 task pane on the left panel
    /// <para Example="1">
    /// <code lang="CS">
    ///   namespace OutlookAddin1
    ///   {
    ///     public class TaskPane2016 : ObroVik.Extensions.ObdelixContainerPaneOL2016
    ///     {
    ///          public TaskPane2016(ObroVik.Extensions.ObdelixContainer owner) : base(owner) {}
    ///          ///
    ///     }
    ///}
    /// </code>
    /// </para>
    /// </example>
    class ObdelixContainerPaneOL2016 : ObdelixContainerPaneOL2013
    {

        /// <summary>
        /// The ObdelixContainerPaneOL2016 class constructor
        /// </summary>
        public ObdelixContainerPaneOL2016(ObdelixContainer owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Initializes a new task pane with the hostVersion and itemType
        /// </summary>
        /// <param name="AAppVersion">Outlook Application version</param>
        /// <param name="ItemType">Window type</param>
        /// <param name="AHostHandle">Host window handle</param>
        internal override void Initialize(int AAppVersion, int ItemType, IntPtr AHostHandle)
        {
            base.Initialize(AAppVersion, ItemType, AHostHandle);
            fNewDesign = true;
        }

        /// <summary>
        /// Retrieves a color used to draw a panel UI component
        /// </summary>
        /// <param name="index">A theme ID</param>
        protected override void InitThemeColor(ThemeColorIndex index)
        {
            base.InitThemeColor(index);
            switch (ThemeIndex)
            {
                case ThemeColorIndex.Office2016_Colorful:
                case ThemeColorIndex.Office2016_MediumGray:
                    break;
                case ThemeColorIndex.Office2016_DarkGray:
                    fBtnColor.FocusedBegin = OfficeColor.cl2016StyleBtnFocused;
                    fBtnColor.FocusedEnd = OfficeColor.cl2016StyleBtnFocused;
                    fBtnColor.SelectedBegin = OfficeColor.cl2016StyleBtnSelected;
                    fBtnColor.SelectedEnd = OfficeColor.cl2016StyleBtnSelected;
                    fWndColor.Background = OfficeColor.cl2016DarkWndBack;
                    break;
                case ThemeColorIndex.Office2016_Black:
                    fBtnColor.FocusedBegin = Color.FromArgb(80, 80, 80);
                    fBtnColor.FocusedEnd = Color.FromArgb(80, 80, 80);
                    fBtnColor.SelectedBegin = OfficeColor.cl2016StyleBtnSelected;
                    fBtnColor.SelectedEnd = OfficeColor.cl2016StyleBtnSelected;
                    fWndColor.Background = OfficeColor.cl2016BlackWndBack;
                    break;
                case ThemeColorIndex.Office2016_White:
                    break;
            }
        }

        /// <summary>
        /// Determines the current Pane offset of a Task panel
        /// </summary>
        /// <remarks>
        /// <para class="Remarks">It consists of the right, left, top and bottom area offsets.</para>
        /// <para class="Remarks">Inspector\Panel\Layout:
        /// <para>
        /// <code>
        /// Item\Left:             5,  6,  0,  7
        /// Item\Right             0,  6,  5,  7
        /// Item\Top               5,  6,  5,  0
        /// Item\Bottom            5,  0,  5,  7
        /// Item\Client if (IsClientLayout())
        ///                        5,  6,  5,  0
        /// else                   5,  6,  5,  7;
        /// Item\Minimized         0,  0,  0,  0;
        /// Mail\DockLeft:         4,  4,  4,  5
        /// Mail\DockRight:        4,  4,  4,  5
        /// Mail\DockTop:          4,  4,  4,  4
        /// Mail\DockBottom:       4,  4,  4,  5
        /// Folder\Left:           0,  0,  0,  4
        /// ToDo\Left:             0,  0,  0,  0
        /// ReadingPane\Left:      0,  8 * Top,  0,  7 * Bottom
        /// ReadingPane\Right:     2,  8 * Top,  4 * Right,  7 * Bottom
        /// ReadingPane\Top:       0,  8 * Top,  4 * Right,  4 * Bottom
        /// ReadingPane\Bottom:    0,  4 * Top,  4 * Right,  7 * Bottom
        /// ReadingPane\Client     0,  8,  4 * Right,  3 * Bottom
        /// Other:
        /// Left                   0,  -1,  2,  0
        /// Right                  2,  -1,  4,  0
        /// Top                    0,  -1,  4 * Right,  4
        /// Bottom                 0,  4,  4 * Right,  4
        /// Client                 4 * Left,  0,  4 * Right,  4 * Bottom;
        /// </code>
        /// </para>
        /// </para>
        /// <para class="Remarks">
        /// The existing panel layout determines the Right and Bottom offset if needed.
        /// But Left and Top offset does not depend on other panel layaout.
        /// All offsets drawn in the client area of the Outlook inspector window and add to the panel client area.
        /// </para>
        /// </remarks>
        internal override OBDELIXRect PaneOffset
        {
            get
            {
                OBDELIXRect result = base.PaneOffset;
                OBDELIXWindowLayout layout = FormLayout;
                ObdelixItemType itemType = FormItemType;
                int otherLayouts = GetExistingLayouts();
                OBDELIXRect exist = new OBDELIXRect(Convert.ToByte((otherLayouts & 1) == 0),
                                            Convert.ToByte((otherLayouts & 4) == 0),
                                            Convert.ToByte((otherLayouts & 2) == 0),
                                            Convert.ToByte((otherLayouts & 8) == 0));
                if (ObdelixControl == null)
                    return result;
                else
                {
                    if (fIsInspector)
                    {
                        switch (layout)
                        {
                            case OBDELIXWindowLayout.Left:   // Left
                                result = new OBDELIXRect(5, 6, 0, 7);
                                break;
                            case OBDELIXWindowLayout.Right:  // Right
                                result = new OBDELIXRect(0, 6, 5, 7);
                                break;
                            case OBDELIXWindowLayout.Top:    // Top
                                result = new OBDELIXRect(5, 6, 5, 0);
                                break;
                            case OBDELIXWindowLayout.Bottom: // Bottom
                                result = new OBDELIXRect(5, 0, 5, 7);
                                break;
                            case OBDELIXWindowLayout.Client: // Client
                                if (IsClientLayout())
                                    result = new OBDELIXRect(5, 6, 5, 0);
                                else
                                    result = new OBDELIXRect(5, 6, 5, 7);
                                break;
                        }
                    }
                    else
                    {
                        if (itemType == ObdelixItemType.OfficeTaskPane)
                        {
                            switch (layout)
                            {
                                case OBDELIXWindowLayout.DockLeft:    // Left
                                    result = new OBDELIXRect(4, 4, 4, 5);
                                    break;
                                case OBDELIXWindowLayout.DockRight:   // Right
                                    result = new OBDELIXRect(4, 4, 4, 5);
                                    break;
                                case OBDELIXWindowLayout.DockTop:     // Top
                                    result = new OBDELIXRect(4, 4, 4, 4);
                                    break;
                                case OBDELIXWindowLayout.DockBottom:  // Bottom
                                    result = new OBDELIXRect(4, 4, 4, 5);
                                    break;
                            }
                        }
                        else if (itemType == ObdelixItemType.OlNavigationPane)  // Folder
                        {
                            result = new OBDELIXRect(0, 0, 0, 4);
                        }
                        else if (itemType == ObdelixItemType.OlTodoBar)         // Todo bar
                        {
                            result = new OBDELIXRect(0, 0, 0, 0);
                        }
                        else if (itemType == ObdelixItemType.OlReadingPane)     // Reading panel
                        {
                            switch (layout)
                            {
                                case OBDELIXWindowLayout.Left:
                                    result = new OBDELIXRect(0, 8 * exist.Top, 0, 7 * exist.Bottom);
                                    break;
                                case OBDELIXWindowLayout.Right:
                                    result = new OBDELIXRect(2, 8 * exist.Top, 4 * exist.Right, 7 * exist.Bottom);
                                    break;
                                case OBDELIXWindowLayout.Top:
                                    result = new OBDELIXRect(0, 8 * exist.Top, 4 * exist.Right, 4 * exist.Bottom);
                                    break;
                                case OBDELIXWindowLayout.Bottom:
                                    result = new OBDELIXRect(0, 4 * exist.Top, 4 * exist.Right, 7 * exist.Bottom);
                                    break;
                                case OBDELIXWindowLayout.Client:
                                    result = new OBDELIXRect(0, 8, 4 * exist.Right, 3 * exist.Bottom);
                                    break;
                            }
                        }
                        else
                        {
                            switch (layout)
                            {
                                case OBDELIXWindowLayout.Left:
                                    result = new OBDELIXRect(0, -1, 2, 0);
                                    break;
                                case OBDELIXWindowLayout.Right:
                                    result = new OBDELIXRect(2, -1, 4, 0);
                                    break;
                                case OBDELIXWindowLayout.Top:
                                    result = new OBDELIXRect(0, -1, 4 * exist.Right, 4);
                                    break;
                                case OBDELIXWindowLayout.Bottom:
                                    result = new OBDELIXRect(0, 4, 4 * exist.Right, 4);
                                    break;
                                case OBDELIXWindowLayout.Client:
                                    result = new OBDELIXRect(4 * exist.Left, 0, 4 * exist.Right, 4 * exist.Bottom);
                                    break;
                            }
                        }
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Retrieves a header text color of a task pane
        /// </summary>
        /// <param name="state">A button state</param>
        /// <returns>A text color</returns>
        internal override Color GetPaneTextColor(ObdelixTaskPaneButtonState state)
        {
            Color result = Color.Black;
            switch (ThemeIndex)
            {
                case ThemeColorIndex.Office2016_Colorful:
                case ThemeColorIndex.Office2016_MediumGray:
                case ThemeColorIndex.Office2016_White:
                    result = Color.FromArgb(59, 59, 59);
                    break;
                case ThemeColorIndex.Office2016_DarkGray:
                case ThemeColorIndex.Office2016_Black:
                    result = Color.White;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Draws a background for a task pane
        /// </summary>
        /// <param name="dc">An graphics object</param>
        /// <param name="rect">A rectangular area</param>
        /// <param name="mode">A drawing mode</param>
        internal override void DrawBackGround(Graphics dc, Rectangle rect, DrawMode mode)
        {
            DrawBackGround(dc, rect, fWndColor.Background);
        }

    }
}
