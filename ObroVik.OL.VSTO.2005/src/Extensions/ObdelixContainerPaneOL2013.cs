using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
    /// <summary>
    /// Represents a pane that has the Outlook 2013 like task pane UI
    /// </summary>
    /// <remarks>
    /// <para class="Remarks">ObdelixContainerPaneOL2013 is a visual container that belongs to a Outlook region and supports
    /// Outlook 2013 like task panes </para>
    /// <para class="Remarks">Use ObdelixContainerPaneOL2013 object to create Outlook 2013 task panes as well as Outlook 2010, Outlook 2007 and Outlook 2003 compatible ones</para>
    /// <para class="Remarks">If you develop an add-in with ObdelixOutlookAppEvents.cs file, you need to add the code below if you see any "The OleTemplateLCID value was not retrieved" error.
    /// <code lang="CS">
    /// [System.Runtime.InteropServices.GuidAttribute("DEBAA42B-C20C-4F3E-A099-C54CE4EE47FD")]
    /// public class ObdelixOutlookAppEvents: ObroVik.OL.SelveRenOutlookAppEvents {
    ///    [ObroVik.OL.SelveRenRegRemoveKey(@"Software\Microsoft\Office\Outlook\ExtViewExtension\{DEBAA42B-C20C-4F3E-A099-C54CE4EE47FD}", true)]
    ///    public void DummyRemoveViewExtensionRegKey(bool allUsers, RegistryKey regKey){}
    /// }
    ///</code>
    ///</para>
    /// <seealso cref="ObdelixContainerPaneOL"/>
    /// <seealso cref="SelveRenAddinModule"/>
    /// </remarks>
    /// <example>
    /// Suppose that you want to create a new Outlook 2013 task pane on the left panel
    /// <para Example="1">
    /// <code lang="CS">
    ///   namespace OutlookAddin1
    ///   {
    ///     public class TaskPane2013 : ObroVik.Extensions.ObdelixContainerPaneOL2013
    ///     {
    ///          public TaskPane2013(ObroVik.Extensions.ObdelixContainer owner) : base(owner) {}
    ///          ///
    ///     }
    ///}
    /// </code>
    /// </para>
    /// </example>
    class ObdelixContainerPaneOL2013 : ObdelixContainerPaneOL
    {
        private const int GW_CHILD = 5;
        private const int GW_HWNDNEXT = 2;

        /// <summary>
        /// The ObdelixContainerPaneOL2013 class constructor
        /// </summary>
        public ObdelixContainerPaneOL2013(ObdelixContainer owner)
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
            fBtnColor.FocusedBegin = Color.FromArgb(205, 230, 247);
            fBtnColor.FocusedEnd = Color.FromArgb(205, 230, 247);
            fBtnColor.SelectedBegin = Color.FromArgb(176, 213, 239);
            fBtnColor.SelectedEnd = Color.FromArgb(176, 213, 239);
        }

        /// <summary>
        /// Calculates the PaneOffset property
        /// </summary>
        internal override void OffsetPanePosition()
        {
        }

        /// <summary>
        /// Draws a background for a task pane
        /// </summary>
        /// <param name="dc">An graphics object</param>
        /// <param name="rect">A rectangular area</param>
        /// <param name="mode">A drawing mode</param>
        internal override void DrawBackGround(Graphics dc, Rectangle rect, DrawMode mode)
        {
            if (fIsInspector || IsDockLayout() || ItemType == (int)ObdelixItemType.OlMail)
                DrawBackGround(dc, rect, fWndColor.Background);
            else
                DrawBackGround(dc, rect, Color.White);
        }

        /// <summary>
        /// Draws header area of a task pane
        /// </summary>
        /// <param name="dc">An graphics object</param>
        /// <param name="rect">A rectangular area</param>
        /// <param name="mode">A drawing mode</param>
        /// <param name="BorderSize">A border size</param> 
        internal override void DrawPane(Graphics dc, Rectangle rect, DrawMode mode, int BorderSize)
        {
            if (IsHeaderHighlight())
                DrawBackGround(dc, rect, fBtnColor.FocusedBegin);
        }

        /// <summary>
        /// Draws the Pane background area in the minimize state of the panel
        /// </summary>
        /// <param name="dc">The background graphics</param>
        /// <param name="rect">A rectangle that describe the painting area</param>
        /// <param name="mode">A drawing mode for the task pane</param>
        /// <param name="BorderSize">A border size</param>
        internal override void DrawPaneMinimize(Graphics dc, Rectangle rect, DrawMode mode, int BorderSize)
        {
            // not draw
        }

        /// <summary>
        /// Draws the task pane frame
        /// </summary>
        /// <param name="dc">The background graphics</param>
        /// <param name="rect">A rectangle that describe the painting area</param>
        /// <param name="width">A border size</param>
        /// <param name="mode">A drawing mode for the task pane</param>
        internal override void DrawPaneFrame(Graphics dc, Rectangle rect, int width, DrawMode mode)
        {
        }

        /// <summary>
        /// Draws a border of a task pane
        /// </summary>
        /// <param name="dc">A background graphics</param>
        /// <param name="rect">A rectangular area</param>
        /// <param name="depth">A border size</param>
        internal override void DrawBorder(Graphics dc, Rectangle rect, int depth)
        {
            // not draw
        }

        /// <summary>
        /// Draws a button of a pane on the panel header with the specified rectangle in the specified state
        /// </summary>
        /// <param name="dc">The background graphics</param>
        /// <param name="btnRect">A button rectangular area</param>
        /// <param name="btnImage">A button image ID</param>
        /// <param name="state">A button state</param>
        /// <param name="style">A DockStyle enumeration value</param>
        /// <param name="alpha">Currently not used</param>
        internal override void DrawPaneButton(Graphics dc, Rectangle btnRect, int btnImage, ObdelixTaskPaneButtonState state, DockStyle style, float alpha)
        {
            switch (state)
            {
                case ObdelixTaskPaneButtonState.isFocused:
                    DrawBackGround(dc, btnRect, fBtnColor.FocusedBegin);
                    break;
                case ObdelixTaskPaneButtonState.isPressed:
                case ObdelixTaskPaneButtonState.isSelected:
                    DrawBackGround(dc, btnRect, fBtnColor.SelectedBegin);
                    break;
            }
            Rectangle imageRect = GetSkinRect((ObdelixTaskPaneButton)(btnImage), state);
            if (state == ObdelixTaskPaneButtonState.isDisabled)
                DrawImage(dc, GetImageRect(btnRect, imageRect), imageRect, 0.5f);
            else
                DrawImage(dc, GetImageRect(btnRect, imageRect), imageRect);
        }

        /// <summary>
        /// Draws the gallery item of a gallery on the task pane specified in the specified state
        /// </summary>
        /// <param name="dc">The background graphics</param>
        /// <param name="rect">A gallery item rectangular area</param>
        /// <param name="itemIndex">A gallery item index</param>
        /// <param name="state">A gallery item state</param>
        /// <param name="alpha">Currently not used</param>
        internal override void DrawGalleryItem(Graphics dc, Rectangle rect, int itemIndex, ObdelixTaskPaneButtonState state, float alpha)
        {
            switch (state)
            {
                case ObdelixTaskPaneButtonState.isFocused:
                    DrawBackGround(dc, rect, fBtnColor.FocusedBegin);
                    break;
                case ObdelixTaskPaneButtonState.isPressed:
                case ObdelixTaskPaneButtonState.isSelected:
                    DrawBackGround(dc, rect, fBtnColor.SelectedBegin);
                    break;
                default:
                    if (IsItemHighlight(itemIndex))
                        DrawBackGround(dc, rect, fBtnColor.FocusedBegin);
                    break;
            }
        }

        internal override void DrawMenuItem(Graphics dc, MenuItem menuItem, Rectangle rect, DrawItemState state)
        {
            int menuIconWidth = (int)Math.Round(TaskMenuItemHeight * 1.2);
            bool highlighted = IsItemHighlight(menuItem.Index);
            Graphics graph = dc;
            SolidBrush brush = new SolidBrush(Color.Black);
            if (((int)(DrawItemState.Selected) & (int)(state)) == (int)DrawItemState.Selected || highlighted)
                DrawBackGround(dc, rect, fBtnColor.FocusedBegin);
            else
                DrawBackGround(dc, rect, Color.White);
            int index = menuItem.Index;
            if (0 <= index)
            {
                ObdelixContainerForm container = (ObdelixContainerForm)ContainerForm[index];
                if (container.Param.AppHandle != IntPtr.Zero)
                {
                    int icnWidth, icnHeight;
                    System.Drawing.Rectangle iconRect;
                    if (container.Glyph is Image)
                    {
                        icnWidth = TaskIconWidth;
                        icnHeight = TaskIconHeight;
                        iconRect = new Rectangle(rect.Left + (menuIconWidth - icnWidth) / 2, rect.Top + (TaskMenuItemHeight - icnHeight) / 2, icnWidth, icnHeight);
                        graph.DrawImage(container.Glyph as Image, iconRect);
                    }
                    string caption = container.Param.Caption;
                    WindowsAPI.LogFontStyles fontWeight = WindowsAPI.LogFontStyles.FW_NORMAL;
                    FontStyle fontStyle = FontStyle.Regular;
                    if (menuItem.DefaultItem)
                    {
                        fontWeight = WindowsAPI.LogFontStyles.FW_BOLD;
                        fontStyle = FontStyle.Bold;
                    }
                    Font menuFont = null;
                    try { menuFont = Font.FromLogFont(WindowsAPI.GetSystemFont(WindowsAPI.NCFont.ncMenuFont, fontWeight)); }
                    catch { menuFont = new Font(Font, fontStyle); }
                    SizeF size = dc.MeasureString(caption, menuFont);
                    brush.Color = Color.FromArgb(59, 59, 59);
                    graph.DrawString(caption, menuFont, brush, new PointF(TaskButtonOffset + rect.Left + menuIconWidth, rect.Top + (rect.Height - size.ToSize().Height) / 2));
                    menuFont.Dispose();
                }
            }
            if (brush != null)
                brush.Dispose();
        }

        /// <summary>
        /// Retrieves the zero-based height of the NewDesign task pane container header area
        /// </summary>
        internal override int HeaderHeight
        {
            get
            {
                bool isDockLayout = IsDockLayout();
                int result = (int)Math.Round(23d * DPIratio);
                if (isDockLayout && IsMinimizedState())
                {
                    if (PaneLayout == ObdelixPaneLayout.plVertical)
                        result = (int)Math.Round(72d * DPIratio);
                    else
                        result = (int)Math.Round(24d * DPIratio);
                }
                if (result <= 0)
                    result = base.HeaderHeight;
                return result;
            }
            set { base.HeaderHeight = value; }
        }

        /// <summary>
        /// Retrieved another panels layout setting
        /// </summary>
        /// <returns>The other panels layout setting</returns>
        internal override int GetExistingLayouts()
        {
            int result = 0;
            if (!fIsInspector)
            {
                switch (FormLayout)
                {
                    case OBDELIXWindowLayout.Top:
                    case OBDELIXWindowLayout.Bottom:
                    case OBDELIXWindowLayout.Client:
                        IntPtr appProc = WindowsAPI.GetWindowLongCheckUnicode(AppWindow.Handle, WindowsAPI.GWL_WNDPROC);
                        if (WindowsAPI.CallWindowProc(appProc, AppWindow.Handle, (int)SubclassMessages.msgExistsLayout, (IntPtr)1, IntPtr.Zero) == (IntPtr)77)
                            result |= 1;
                        if (WindowsAPI.CallWindowProc(appProc, AppWindow.Handle, (int)SubclassMessages.msgExistsLayout, (IntPtr)2, IntPtr.Zero) == (IntPtr)77)
                            result |= 2;
                        break;
                }
            }
            return result;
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
        /// ReadingPane\Left:      0,  8 * Top,  0,  3 * Bottom
        /// ReadingPane\Right:     0,  8 * Top,  4 * Right,  3 * Bottom
        /// ReadingPane\Top:       0,  8 * Top,  4 * Right,  4 * Bottom
        /// ReadingPane\Bottom:    0,  4 * Top,  4 * Right,  3 * Bottom
        /// ReadingPane\Client     0,  8,  4 * Right,  3 * Bottom
        /// Other:
        /// Left                   0,  -1,  0,  4
        /// Right                  0,  -1,  4,  4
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
                                    result = new OBDELIXRect(0, 8 * exist.Top, 0, 3 * exist.Bottom);
                                    break;
                                case OBDELIXWindowLayout.Right:
                                    result = new OBDELIXRect(0, 8 * exist.Top, 4 * exist.Right, 3 * exist.Bottom);
                                    break;
                                case OBDELIXWindowLayout.Top:
                                    result = new OBDELIXRect(0, 8 * exist.Top, 4 * exist.Right, 4 * exist.Bottom);
                                    break;
                                case OBDELIXWindowLayout.Bottom:
                                    result = new OBDELIXRect(0, 4 * exist.Top, 4 * exist.Right, 3 * exist.Bottom);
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
                                    result = new OBDELIXRect(0, -1, 0, 4);
                                    break;
                                case OBDELIXWindowLayout.Right:
                                    result = new OBDELIXRect(0, -1, 4, 4);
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
        /// Draws a splitter line between panel and a Outlook UI component, as Reading panel etc
        /// </summary>
        /// <param name="dc">A background graphics</param>
        /// <param name="rect">A rectangular area</param>
        internal override void DrawSeparator(Graphics dc, Rectangle rect)
        {
            // do nothing
        }

        /// <summary>
        /// Retrieves a visual style of a splitter in the specified host application
        /// </summary>
        /// <returns>A ObdelixSplitMotion enumeration value</returns>
        internal override ObdelixSplitMotion GetSplitMotion()
        {
            return ObdelixSplitMotion.frame;
        }

        /// <summary>
        /// Retrieves a font of a text of a task pane
        /// </summary>
        internal override System.Drawing.Font GetTextFont()
        {
            return new Font(Font, FontStyle.Regular);
        }

        /// <summary>
        /// Returns the super grid pos of the Accountdialog
        /// </summary>
        internal override WindowsAPI.RECT GetSuperGridArea(IntPtr hostHandle)
        {
            WindowsAPI.RECT hostRect = new WindowsAPI.RECT();
            WindowsAPI.GetWindowRect(hostHandle, out hostRect);
            for (IntPtr childWindow = WindowsAPI.GetWindow(hostHandle, GW_CHILD); childWindow != IntPtr.Zero; childWindow = WindowsAPI.GetWindow(childWindow, GW_HWNDNEXT))
            {
                if (WindowsAPI.IsWindowVisible(childWindow))
                {
                    string className = Utils.GetWindowClassName(childWindow);
                    WindowsAPI.RECT rect;
                    WindowsAPI.GetWindowRect(childWindow, out rect);
                    if (className == "NetUINativeHWNDHost")
                    {
                        if ((rect.Left - hostRect.Left) < (hostRect.Right - rect.Right))
                            hostRect.Left = rect.Right;
                        else
                            hostRect.Right = rect.Left;
                        if (hostRect.Top > rect.Top)
                            hostRect.Top = rect.Top;
                    }
                    else if (className == "AwesomeBar")
                    {
                        hostRect.Bottom = rect.Top;
                    }
                }
            }
            return hostRect;
        }

        internal override System.Drawing.Point GetSkinPartOffset(ObdelixSkinPartKind kind)
        {
            const int OL2013HeaderHorzOffset = 1;
            const int OL2013HeaderVertOffset = 1;
            return (kind == ObdelixSkinPartKind.Header)
                ? ((PaneLayout == ObdelixPaneLayout.plHorizontal)
                ? new Point(OL2013HeaderHorzOffset, 0) : new Point(0, OL2013HeaderVertOffset))
                : base.GetSkinPartOffset(kind);
        }

        /// <summary>
        /// Sets the task panel position on the screen
        /// </summary>
        internal override void RecalcScreenPosition()
        {
            if (!IsDockLayout())
                base.RecalcScreenPosition();
            else
            {
                if (AppWindow != null && AppWindow.Handle != IntPtr.Zero)
                {
                    fNeedDockUpdate = false;
                    OBDELIXRect paneOffset = PaneOffset;
                    int _splitter_ = 4;
                    if (!IsMinimizedState())
                        _splitter_ = SplitterDepth.Normal;
                    int _header_ = 0;
                    if (IsHeaderVisible())
                        _header_ = HeaderHeight;
                    ScreenPos = AppWindow.MainPos;
                    AppWindow.ScreenPos = AppWindow.MainPos;
                    switch (FormLayout)
                    {
                        case OBDELIXWindowLayout.DockLeft:
                            AppWindow.ScreenPos.y += (AppWindow.ScreenPos.cy - 1);
                            AppWindow.ScreenPos.cy = 1;
                            if (SplitterMove.X != 0 && !IsMinimizedState())
                            {
                                UserWidth = ScreenPos.cx - (paneOffset.Left + _splitter_);
                                fSplitterMove.X = 0;
                            }
                            break;
                        case OBDELIXWindowLayout.DockRight:
                            AppWindow.ScreenPos.y += (AppWindow.ScreenPos.cy - 1);
                            AppWindow.ScreenPos.cy = 1;
                            if (SplitterMove.X != 0 && !IsMinimizedState())
                            {
                                UserWidth = ScreenPos.cx - (paneOffset.Right + _splitter_);
                                fSplitterMove.X = 0;
                            }
                            break;
                        case OBDELIXWindowLayout.DockTop:
                            AppWindow.ScreenPos.x += (AppWindow.ScreenPos.cx - 1);
                            AppWindow.ScreenPos.cx = 1;
                            if (SplitterMove.Y != 0 && !IsMinimizedState())
                            {
                                UserHeight = ScreenPos.cy - _header_ - (paneOffset.Top + _splitter_);
                                fSplitterMove.Y = 0;
                            }
                            if (EnableSplitterResize())
                                fNeedDockUpdate = (ScreenPos.cy - _header_) > UserHeight;
                            break;
                        case OBDELIXWindowLayout.DockBottom:
                            AppWindow.ScreenPos.x += (AppWindow.ScreenPos.cx - 1);
                            AppWindow.ScreenPos.cx = 1;
                            if (SplitterMove.Y != 0 && !IsMinimizedState())
                            {
                                UserHeight = ScreenPos.cy - _header_ - (paneOffset.Bottom + _splitter_);
                                fSplitterMove.Y = 0;
                            }
                            if (EnableSplitterResize())
                                fNeedDockUpdate = (ScreenPos.cy - _header_) > UserHeight;
                            break;
                    }
                    int zorderFlags = 0;
                    if (ScreenPos.cx == Width && ScreenPos.cy == Height)
                        zorderFlags = WindowsAPI.SWP_NOSIZE;

                    if (PositionInZOrder != IntPtr.Zero)
                        ScreenPos.flags = WindowsAPI.SWP_NOACTIVATE | zorderFlags;
                    else
                        ScreenPos.flags = WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE | zorderFlags;

                    OffsetPanePosition();

                    if ((int)FloatingFormHandle > 0)
                    {
                        AppWindow.ScreenPos.hwndInsertAfter = FloatingFormHandle;
                        AppWindow.ScreenPos.flags = AppWindow.ScreenPos.flags ^ WindowsAPI.SWP_NOZORDER;
                    }
                }
            }
        }

        /// <summary>
        /// Resizes the host application scroll bar
        /// </summary>
        internal override void UpdateAppScrollBar()
        {
            int defSize = (int)Math.Round(17 * DPIratio);
            IntPtr childWindow = IntPtr.Zero;

            IntPtr vertScroll = IntPtr.Zero;
            IntPtr horiScroll = IntPtr.Zero;
            WindowsAPI.RECT rect;
            Rectangle rcWindow;
            Rectangle rcScroll;
            int dpiOffset = 0;
            bool foundVert = false;
            bool foundHori = false;
            if (AppWindow != null)
            {
                if (ItemType == (int)ObdelixItemType.OlNote) // NotesFolder
                    return;
                try
                {
                    if ((int)(IntPtr)WindowsAPI.CallWindowProc(AppWindow.OldWindowProc, AppWindow.Handle, (int)SubclassMessages.msgExists, IntPtr.Zero, IntPtr.Zero) == 77)
                        return;
                }
                catch (Exception)
                {
                    return;
                }
                childWindow = WindowsAPI.GetWindow(AppWindow.Handle, GW_CHILD);
                while (childWindow != IntPtr.Zero)
                {
                    if (Utils.GetWindowClassName(childWindow) == "NUIScrollbar")
                    {
                        switch (WindowsAPI.GetScrollType(childWindow))
                        {
                            case WindowsAPI.ScrollType.vertical:
                                vertScroll = childWindow;
                                foundVert = true;
                                break;
                            case WindowsAPI.ScrollType.horizontal:
                                horiScroll = childWindow;
                                foundHori = true;
                                break;
                        }
                    }
                    childWindow = WindowsAPI.GetWindow(childWindow, GW_HWNDNEXT);
                }
                bool doResize = true;
                if (ItemType == (int)ObdelixItemType.OlAppointment)
                {
                    string className = Utils.GetWindowClassName(AppWindow.Handle);
                    dpiOffset = (int)Math.Round(1d * DPIratio);
                    doResize = className != "OutlookGrid";
                }
                if (doResize)
                {
                    if (foundVert)
                    {
                        WindowsAPI.GetWindowRect(AppWindow.Handle, out rect);
                        rcWindow = WindowsAPI.GetNetRect(rect);
                        WindowsAPI.GetWindowRect(vertScroll, out rect);
                        rcScroll = WindowsAPI.GetNetRect(rect);
                        rcWindow.Offset(-rcWindow.Left, -rcWindow.Top);
                        if ((rcWindow.Width - dpiOffset) > rcScroll.Width)
                        {
                            if (foundHori)
                                rcWindow.Height -= defSize;
                            WindowsAPI.SetWindowPosAndRestoreStyle(vertScroll, IntPtr.Zero, (rcWindow.Right - rcScroll.Width - dpiOffset), 0, rcScroll.Width, rcWindow.Bottom, WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE);
                        }
                    }
                    if (foundHori)
                    {
                        WindowsAPI.GetWindowRect(AppWindow.Handle, out rect);
                        rcWindow = WindowsAPI.GetNetRect(rect);
                        WindowsAPI.GetWindowRect(horiScroll, out rect);
                        rcScroll = WindowsAPI.GetNetRect(rect);
                        rcWindow.Offset(-rcWindow.Left, -rcWindow.Top);
                        if (foundVert)
                            rcWindow.Width -= defSize;
                        WindowsAPI.SetWindowPosAndRestoreStyle(horiScroll, IntPtr.Zero, (dpiOffset), (rcWindow.Bottom - rcScroll.Height), (rcWindow.Right - dpiOffset), rcScroll.Height, WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a Pane background
        /// </summary>
        /// <param name="e">The current events occurring in this control</param>
        protected override void OnPrint(PaintEventArgs e)
        {
            DrawBackGround(e.Graphics, e.ClipRectangle, DrawMode.drwThemed);
            if (fPaneBitmap != null)
                e.Graphics.DrawImage(fPaneBitmap, new Point(0, 0));
        }

        /// <summary>
        /// Draws a Pane background
        /// </summary>
        /// <param name="pevent">The event args</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            Region nonClientRegion = new Region(new Rectangle(0, 0, Width, Height));
            if (fMainParts != null)
                fMainParts.UpdateRegion(nonClientRegion, 0, 0);
            pevent.Graphics.SetClip(nonClientRegion, CombineMode.Replace);
            DrawBackGround(pevent.Graphics, pevent.ClipRectangle, DrawMode.drwThemed);
            if (fPaneBitmap == null)
                PaintBitmap(Width, Height);
            if (fPaneBitmap != null)
                pevent.Graphics.DrawImage(fPaneBitmap, new Point(0, 0));
            nonClientRegion.Dispose();
        }

    }
}
