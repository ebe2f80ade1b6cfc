/*
 * Part of a designer component that embeds forms into Outlook explorer and inspector windows and
 * raises events about folder switches, pane changes, new inspectors and errors. Every public event
 * stores its handlers in a private delegate field through locked add and remove accessors. The
 * matching helpers decide whether a collection item may be placed in a region: they test each
 * allowed-drop flag on the item and map that flag to an item type or window layout through lookup
 * helpers. The hide and delete helpers pass one request on to every entry of Items in turn. Host
 * settings are read from the current user's registry, and Initialize runs the setup steps in a
 * fixed order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Reflection;
using ObroVik.Extensions;

namespace ObroVik.OL
{
  #region SelveRenFormsManager
  public sealed partial class SelveRenFormsManager : System.ComponentModel.Component
  {
    #region Events
    /// <summary>
    /// Internal and without designer attributes, so it stays out of the property grid and only code
    /// in this assembly can subscribe to it.
    /// </summary>
    internal event ExplorerActivate_EventHandler OnExplorerActivate
    {
      // Synchronized makes the accessor lock on this instance. Two threads adding or removing
      // handlers at the same time therefore cannot lose an update to the backing delegate. Every
      // event below repeats this pattern.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._explorerActivate += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._explorerActivate -= value; }
    }

    /// <summary>
    /// Occurs before an Outlook explorer goes to a new folder, either as a result of user action or through program code.
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs before an Outlook explorer goes to a new folder, either as a result of user action or through program code.")]
    public event SelveRenFormsManager.BeforeFolderSwitchEx_EventHandler OBDELIXBeforeFolderSwitchEx
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._beforeFolderSwitchEx += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._beforeFolderSwitchEx -= value; }
    }

    /// <summary>
    /// Occurs when an Outlook explorer goes to a new folder, either as a result of user action or through program code.
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs when an Outlook explorer goes to a new folder, either as a result of user action or through program code. Set ShowForm to False to prevent any SelveRenForm showing and prevent OBDELIXFolderSwitch to fire.")]
    public event SelveRenFormsManager.FolderSwitch_EventHandler OBDELIXFolderSwitch
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._folderSwitch += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._folderSwitch -= value; }
    }

    /// <summary>
    /// Occurs when an Outlook explorer goes to a new folder, either as a result of user action or through program code.
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs when an Outlook explorer goes to a new folder, either as a result of user action or through program code.")]
    public event SelveRenFormsManager.FolderSwitchEx_EventHandler OBDELIXFolderSwitchEx
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._folderSwitchEx += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._folderSwitchEx -= value; }
    }
    
    /// <summary>
    /// Occurs before Forms Manager is initialized.
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs before Forms Manager is initialized.")]
    public event SelveRenFormsManager.OnComponentInitialize_EventHandler OnInitialize
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._initialize += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._initialize -= value; }
    }

    /// <summary>
    /// Occurs whenever a new inspector window is opened, either as a result of user action or through program code.
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs whenever a new inspector window is opened, either as a result of user action or through program code.")]
    public event SelveRenFormsManager.NewInspector_EventHandler OBDELIXNewInspector
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._newInspector += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._newInspector -= value; }
    }

    /// <summary>
    /// Occurs before a form instance (of the SelveRenForm type) is created. Allows preventing the creation of the instance.
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs before a form instance (of the SelveRenForm type) is created. Allows preventing the creation of the instance.")]
    public event SelveRenFormsManager.BeforeFormInstanceCreate_EventHandler OBDELIXBeforeFormInstanceCreate
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._beforeFormInstanceCreate += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._beforeFormInstanceCreate -= value; }
    }

    /// <summary>
    /// Occurs when the Navigation Pane (2003, 2007, 2010, 2013, 2016), Outlook Bar (2000, 2002) or Folder List (2000, 2002) is hidden.
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs when the Navigation Pane (2003, 2007, 2010, 2013, 2016), Outlook Bar (2000, 2002) or Folder List (2000, 2002) is hidden.")]
    public event SelveRenFormsManager.NavigationPaneHide_EventHandler OBDELIXNavigationPaneHide
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._navigationPaneHide += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._navigationPaneHide -= value; }
    }

    /// <summary>
    /// Occurs when the Navigation Pane (2003, 2007, 2010, 2013, 2016) is minimized.
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs when the Navigation Pane (2003, 2007, 2010, 2013, 2016) is minimized.")]
    public event SelveRenFormsManager.NavigationPaneMinimize_EventHandler OBDELIXNavigationPaneMinimize
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._navigationPaneMinimize += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._navigationPaneMinimize -= value; }
    }

    /// <summary>
    /// Occurs when the Navigation Pane (2003, 2007, 2010, 2013, 2016), Outlook Bar (2000, 2002) or Folder List (2000, 2002) is shown, but before any forms (of the SelveRenForm type) are shown. 
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs when the Navigation Pane (2003, 2007, 2010, 2013, 2016), Outlook Bar (2000, 2002) or Folder List (2000, 2002) is shown, but before any forms (of the SelveRenForm type) are shown.")]
    public event SelveRenFormsManager.NavigationPaneShow_EventHandler OBDELIXNavigationPaneShow
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._navigationPaneShow += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._navigationPaneShow -= value; }
    }

    /// <summary>
    /// Occurs when the Reading Pane is hidden. 
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs when the Reading Pane is hidden.")]
    public event SelveRenFormsManager.ReadingPaneHide_EventHandler OBDELIXReadingPaneHide
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._readingPaneHide += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._readingPaneHide -= value; }
    }

    /// <summary>
    /// Occurs when the Reading Pane is shown, but before any forms (of the SelveRenForm type) are shown. Allows determining the layout in which the Reading Pane is shown. 
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs when the Reading Pane is shown, but before any forms (of the SelveRenForm type) are shown. Allows determining the layout in which the Reading Pane is shown.")]
    public event SelveRenFormsManager.ReadingPaneShow_EventHandler OBDELIXReadingPaneShow
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._readingPaneShow += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._readingPaneShow -= value; }
    }

    /// <summary>
    /// Occurs when the Reading Pane position is changed. Allows determining the layout in which the Reading Pane is shown. 
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs when the Reading Pane position is changed. Allows determining the layout in which the Reading Pane is shown.")]
    public event SelveRenFormsManager.ReadingPaneMove_EventHandler OBDELIXReadingPaneMove
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._readingPaneMove += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._readingPaneMove -= value; }
    }

    /// <summary>
    /// Occurs when the Todo Bar is hidden (Outlook 2007-2010 only).
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs when the Todo Bar is hidden (Outlook 2007-2010 only).")]
    public event SelveRenFormsManager.TodoBarHide_EventHandler OBDELIXTodoBarHide
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._todoBarHide += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._todoBarHide -= value; }
    }

    /// <summary>
    /// Occurs when the Todo Bar is minimized (Outlook 2007-2010 only).
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs when the Todo Bar is minimized (Outlook 2007-2010 only).")]
    public event SelveRenFormsManager.TodoBarMinimize_EventHandler OBDELIXTodoBarMinimize
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._todoBarMinimize += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._todoBarMinimize -= value; }
    }

    /// <summary>
    /// Occurs when the Todo Bar is shown, but before any forms (of the SelveRenForm type) are shown. 
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs when the Todo Bar is shown, but before any forms (of the SelveRenForm type) are shown.")]
    public event SelveRenFormsManager.TodoBarShow_EventHandler OBDELIXTodoBarShow
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._todoBarShow += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._todoBarShow -= value; }
    }

    /// <summary>
    /// Occurs when SelveRenFormaManager generates an exception.
    /// </summary>
    [Category("ObroVik")]
    [Description("Occurs when SelveRenFormaManager generates an exception.")]
    public event SelveRenFormsManager.Error_EventHandler OnError
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._error += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._error -= value; }
    }
    #endregion

    #region Implementation
    /// <summary>
    /// Tells whether any inspector region that the item allows lies in the given layout. It tries
    /// five regions, each through the three-argument overload below.
    /// </summary>
    internal bool CompareInspectorAllowedDropRegionsAndWindowLayout(SelveRenFormsCollectionItem Item, OBDELIXWindowLayout WindowLayout)
    {
      // Regions are tried in a fixed order and the first match returns true. The order changes
      // only which check succeeds, not the result.
      if (CompareInspectorAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenInspectorAllowedDropRegions.BottomSubpane)) return true;
      if (CompareInspectorAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenInspectorAllowedDropRegions.InspectorRegion)) return true;
      if (CompareInspectorAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenInspectorAllowedDropRegions.LeftSubpane)) return true;
      if (CompareInspectorAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenInspectorAllowedDropRegions.RightSubpane)) return true;
      if (CompareInspectorAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenInspectorAllowedDropRegions.TopSubpane)) return true;

      return false;
    }

    /// <summary>
    /// Checks a single region. The region must be fully set in the item's
    /// InspectorAllowedDropRegions, and its mapped layout must equal WindowLayout. If the flag is
    /// clear, no layout lookup is made.
    /// </summary>
    internal bool CompareInspectorAllowedDropRegionsAndWindowLayout(SelveRenFormsCollectionItem Item, OBDELIXWindowLayout WindowLayout, SelveRenInspectorAllowedDropRegions AllowedDropRegion)
    {
      // The masked value must equal the whole region value. If the region had several bits, all of
      // them would have to be set, so a partial overlap does not count.
      if ((Item.InspectorAllowedDropRegions & AllowedDropRegion) == AllowedDropRegion)
      {
        // GetInspectorObdelixLayout is the single place where an inspector region is mapped to a
        // layout, so changing that mapping changes every result of this method.
        OBDELIXWindowLayout ItemWindowLayout = GetInspectorObdelixLayout(AllowedDropRegion);
        if (ItemWindowLayout == WindowLayout)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Decides whether the item may be dropped into an explorer region. The item must match both
    /// the region's item type (given the explorer's current item type) and the region's window
    /// layout.
    /// </summary>
    internal bool CheckExplorerAllowedDropRegion(SelveRenFormsCollectionItem Item, ObdelixItemType RegionItemType, OBDELIXWindowLayout RegionWindowLayout, SelveRenExplorerItemTypes DragContextExplorerItemType)
    {
      bool IEOK = false;
      bool ILOK = false;

      // Both checks always run, because the results are stored before they are combined. Each
      // check scans all of the item's flags on its own, so the type match and the layout match may
      // come from two different allowed regions of the item.
      IEOK = CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, RegionItemType, DragContextExplorerItemType);
      ILOK = CompareExplorerAllowedDropRegionsAndWindowLayout(Item, RegionItemType, RegionWindowLayout); 
      return IEOK && ILOK;
    }

    /// <summary>
    /// Tries every explorer region in turn, through the four-argument overload below, and returns
    /// true as soon as one allowed region maps to ItemType. For example, an item that allows
    /// FolderView and ReadingPane, checked with olContactItem against OlContact, succeeds at
    /// FolderView.
    /// </summary>
    internal bool CompareExplorerAllowedDropRegionsAndObdelixItemType(SelveRenFormsCollectionItem Item, ObdelixItemType ItemType, SelveRenExplorerItemTypes ExplorerItemType)
    {
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.BottomNavigationPane)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.BottomTodoBar)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.FolderView)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.BottomSubpane)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.LeftSubpane)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.RightSubpane)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.TopSubpane)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.ReadingPane)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.LeftReadingPane)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.RightReadingPane)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.TopReadingPane)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.BottomReadingPane)) return true;
      
      // The dock regions are tried after all pane regions. All of them map to OfficeTaskPane no
      // matter which explorer item type is given.
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.DockBottom)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.DockLeft)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.DockRight)) return true;
      if (CompareExplorerAllowedDropRegionsAndObdelixItemType(Item, ItemType, ExplorerItemType, SelveRenExplorerAllowedDropRegions.DockTop)) return true;
      
      return false;
    }

    /// <summary>
    /// Checks a single explorer region. If the item allows it, the region and the explorer item
    /// type are mapped to an item type, which is then compared with ItemType.
    /// </summary>
    internal bool CompareExplorerAllowedDropRegionsAndObdelixItemType(SelveRenFormsCollectionItem Item, ObdelixItemType ItemType, SelveRenExplorerItemTypes ExplorerItemType, SelveRenExplorerAllowedDropRegions AllowedDropRegion)
    {
      if ((Item.ExplorerAllowedDropRegions & AllowedDropRegion) == AllowedDropRegion)
      {
        ObdelixItemType ItemItemType = GetExplorerAllowedDropObdelixItemType(AllowedDropRegion, ExplorerItemType);
        if (ItemItemType == ItemType)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Unlike the type check, this check first narrows the candidate regions by RegionItemType.
    /// Only the regions that can hold that kind of item are compared with the layout.
    /// </summary>
    internal bool CompareExplorerAllowedDropRegionsAndWindowLayout(SelveRenFormsCollectionItem Item, ObdelixItemType RegionItemType, OBDELIXWindowLayout WindowLayout)
    {
      switch (RegionItemType)
      {
        case ObdelixItemType.OlMail:
        case ObdelixItemType.OlAppointment:
        case ObdelixItemType.OlContact:
        case ObdelixItemType.OlJournal:
        case ObdelixItemType.OlNote:
        case ObdelixItemType.OlTask:
          // All item kinds share the folder view and the four subpanes. This mirrors the mapping
          // in GetExplorerAllowedDropObdelixItemType, where those same five regions produce these
          // item types.
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.FolderView)) return true;

          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.BottomSubpane)) return true;
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.LeftSubpane)) return true;
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.RightSubpane)) return true;
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.TopSubpane)) return true;

          break;
        case ObdelixItemType.OlFolderList:
        case ObdelixItemType.OlNavigationPane:
          // The folder list and the navigation pane share the single BottomNavigationPane region.
          // Which of the two applies depends on the Outlook version (see the mapping below).
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.BottomNavigationPane)) return true;

          break;
        case ObdelixItemType.OlReadingPane:
          // The plain reading pane region and its four positioned variants all map to
          // OlReadingPane, so each of them is compared with the layout.
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.ReadingPane)) return true;
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.LeftReadingPane)) return true;
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.RightReadingPane)) return true;
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.TopReadingPane)) return true;
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.BottomReadingPane)) return true;

          break;
        case ObdelixItemType.OlTodoBar:
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.BottomTodoBar)) return true;

          break;
        case ObdelixItemType.OfficeTaskPane:
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.DockBottom)) return true;
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.DockLeft)) return true;
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.DockRight)) return true;
          if (CompareExplorerAllowedDropRegionsAndWindowLayout(Item, WindowLayout, SelveRenExplorerAllowedDropRegions.DockTop)) return true;

          break;
        // No region is listed for OlOutlookBar. That type, and any type without a case, ends at
        // the final return and gives false.
        case ObdelixItemType.OlOutlookBar:

          break;
      }
      return false;
    }

    /// <summary>
    /// Checks a single explorer region against a layout. The region must be fully set on the item,
    /// and GetExplorerObdelixLayout must map it to exactly WindowLayout.
    /// </summary>
    internal bool CompareExplorerAllowedDropRegionsAndWindowLayout(SelveRenFormsCollectionItem Item, OBDELIXWindowLayout WindowLayout, SelveRenExplorerAllowedDropRegions AllowedDropRegion)
    {
      if ((Item.ExplorerAllowedDropRegions & AllowedDropRegion) == AllowedDropRegion)
      {
        OBDELIXWindowLayout ItemWindowLayout = GetExplorerObdelixLayout(AllowedDropRegion);
        if (ItemWindowLayout == WindowLayout)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Maps an allowed explorer region to the item type it holds. For the folder view and the
    /// subpanes the result also depends on the explorer's current item type. All other regions map
    /// to a fixed type.
    /// </summary>
    internal ObdelixItemType GetExplorerAllowedDropObdelixItemType(SelveRenExplorerAllowedDropRegions AllowedDropRegion, SelveRenExplorerItemTypes ExplorerItemType)
    {
      // Any region or item type without a mapping leaves this starting value of OlUnknown as the
      // result.
      ObdelixItemType ReturnValue = ObdelixItemType.OlUnknown;

      switch (AllowedDropRegion)
      {
        case SelveRenExplorerAllowedDropRegions.FolderView:
        case SelveRenExplorerAllowedDropRegions.TopSubpane:
        case SelveRenExplorerAllowedDropRegions.BottomSubpane:
        case SelveRenExplorerAllowedDropRegions.RightSubpane:
        case SelveRenExplorerAllowedDropRegions.LeftSubpane:
          // The folder view and the subpanes show the folder's own items, so the explorer item
          // type selects the result. For example, olTaskItem gives OlTask.
          switch (ExplorerItemType)
          {
            case SelveRenExplorerItemTypes.olMailItem:
              ReturnValue = ObdelixItemType.OlMail;
              break;
            case SelveRenExplorerItemTypes.olAppointmentItem:
              ReturnValue = ObdelixItemType.OlAppointment;
              break;
            case SelveRenExplorerItemTypes.olContactItem:
              ReturnValue = ObdelixItemType.OlContact;
              break;
            case SelveRenExplorerItemTypes.olTaskItem:
              ReturnValue = ObdelixItemType.OlTask;
              break;
            case SelveRenExplorerItemTypes.olJournalItem:
              ReturnValue = ObdelixItemType.OlJournal;
              break;
            case SelveRenExplorerItemTypes.olNoteItem:
              ReturnValue = ObdelixItemType.OlNote;
              break;
            // Distribution lists and post items are treated as mail. Regions for mail items
            // therefore also accept them.
            case SelveRenExplorerItemTypes.olDistributionListItem:
              ReturnValue = ObdelixItemType.OlMail;
              break;
            case SelveRenExplorerItemTypes.olPostItem:
              ReturnValue = ObdelixItemType.OlMail;
              break;
            default:
              // An item type with no case is only logged. The method does not throw, and the
              // result stays OlUnknown, which fails the match unless the caller also passed
              // OlUnknown.
              Log.AddMessage(string.Concat("GetExplorerObdelixItemType: The ExplorerLayout is not found. See ExplorerItemTypes (", ExplorerItemType.ToString(), ")"));
              break;
          }
          break;
        case SelveRenExplorerAllowedDropRegions.BottomNavigationPane:
          // Versions v2000 and v2002 give OlFolderList, and v2003 and any later value give
          // OlNavigationPane. Any other version value matches neither test and stays OlUnknown.
          if (OutlookVersion == ObroVik.OL.OBDELIXOutlookVersion.v2000 || OutlookVersion == ObroVik.OL.OBDELIXOutlookVersion.v2002)
          {
            ReturnValue = ObdelixItemType.OlFolderList;
          }
          else
          {
            if (OutlookVersion >= ObroVik.OL.OBDELIXOutlookVersion.v2003)
            {
              ReturnValue = ObdelixItemType.OlNavigationPane;
            }
          }
          break;
        case SelveRenExplorerAllowedDropRegions.BottomTodoBar:
          ReturnValue = ObdelixItemType.OlTodoBar;
          break;
        case SelveRenExplorerAllowedDropRegions.BottomReadingPane:
        case SelveRenExplorerAllowedDropRegions.RightReadingPane:
        case SelveRenExplorerAllowedDropRegions.LeftReadingPane:
        case SelveRenExplorerAllowedDropRegions.TopReadingPane:
        case SelveRenExplorerAllowedDropRegions.ReadingPane:
          ReturnValue = ObdelixItemType.OlReadingPane;
          break;
        case SelveRenExplorerAllowedDropRegions.DockTop:
        case SelveRenExplorerAllowedDropRegions.DockBottom:
        case SelveRenExplorerAllowedDropRegions.DockRight:
        case SelveRenExplorerAllowedDropRegions.DockLeft:
          ReturnValue = ObdelixItemType.OfficeTaskPane;
          break;
        default:
          break;
      }
      return ReturnValue;
    }

    /// <summary>
    /// Passes straight through to GetInspectorObdelixItemType. It gives the inspector side a name
    /// parallel to the explorer mapping above.
    /// </summary>
    internal ObdelixItemType GetInspectorAllowedDropObdelixItemType(SelveRenInspectorItemTypes InspectorItemTypes, SelveRenMailPostInspectorType MailPostInspectorType)
    {
      return this.GetInspectorObdelixItemType(InspectorItemTypes, MailPostInspectorType);
    }
    
    /// <summary>
    /// Two passes: the forms that are not active are hidden for every item first, and only then
    /// does each item hide all its forms. Folding both calls into one loop would hide one item's
    /// active forms before the next item's inactive ones.
    /// </summary>
    private void HideAllForms()
    {
      for (int i = 0; i < this.Items.Count; i++)
      {
        this.Items[i].HideAllNotActiveForms();
      }
      for (int i = 0; i < this.Items.Count; i++)
      {
        this.Items[i].HideAllForms();
      }
    }

    /// <summary>
    /// Forms are hidden before they are deleted, so nothing is still shown while any item is
    /// removing its forms.
    /// </summary>
    private void DeleteAllForms()
    {
      this.HideAllForms();
      for (int i = 0; i < this.Items.Count; i++)
      {
        this.Items[i].DeleteAllForms();
      }
    }

    private void DeleteExplorerForms(SelveRenExplorerArguments ExplorerArgs)
    {
      int i;
      // The using block disposes the LogIndent after the loop has run through all items, even if
      // one of the DeleteExplorerForms calls throws.
      using (var li = new LogIndent("DeleteExplorerForms", true))
      { 
        for (i = 0; i < this.Items.Count; i++)
        {
          this.Items[i].DeleteExplorerForms(ExplorerArgs);
        }
      }
    }

    /// <summary>
    /// Passes the inspector arguments to every item. Each item decides which of its forms belong to
    /// that inspector.
    /// </summary>
    private void HideInspectorForms(SelveRenInspectorArguments InspectorArgs)
    {
      Log.AddMessage("HideInspectorForms");
      for (int i = 0; i < this.Items.Count; i++)
      {
        this.Items[i].HideInspectorForms(InspectorArgs);
      }
    }
    
    /// <summary>
    /// Same loop as HideInspectorForms, but each item deletes its inspector forms instead of hiding
    /// them.
    /// </summary>
    private void DeleteInspectorForms(SelveRenInspectorArguments InspectorArgs)
    {
      Log.AddMessage("DeleteInspectorForms");
      for (int i = 0; i < this.Items.Count; i++)
      {
        this.Items[i].DeleteInspectorForms(InspectorArgs);
      }
    }
    #endregion

    /// <summary>
    /// Returns the application object kept by this component as a plain object. Callers use late
    /// binding or casts on it.
    /// </summary>
    internal object OutlookApplication
    {
      get { return this.vstoOutlookApplicationObject; }
    }

    /// <summary>
    /// Starts from Fast, and Slow can only be set, never cleared. Either of two registry values
    /// equal to 1 is enough to give Slow. Major host versions below 14 skip the registry entirely
    /// and always return Fast.
    /// </summary>
    internal OutlookShutdownBehavior OutlookShutdownBehavior
    {
      get
      {
        int majorHostVersion;
        OutlookShutdownBehavior returnValue = OutlookShutdownBehavior.Fast;
        
        // Turns the HostVersion value into its major number, which is used both for the threshold
        // test and to build the Office registry path.
        majorHostVersion = Globals.GetMajorHostVersion(HostVersion);
        if (majorHostVersion >= 14)
        {
          // Opened read-only. For example, a major version of 14 opens
          // Software\Microsoft\Office\14.0\Outlook\Options\Shutdown. A missing key gives null and
          // is skipped.
          using (var commonKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\" + majorHostVersion + @".0\Outlook\Options\Shutdown", false))
          {
            if (commonKey != null)
            {
              object commonKeyValue = commonKey.GetValue("AddinFastShutdownBehavior");
              if (null != commonKeyValue)
              {
                var commonValue = (int)commonKeyValue;
                // Only the exact value 1 sets Slow. Any other number leaves the current result
                // unchanged.
                if (commonValue == 1) returnValue = OutlookShutdownBehavior.Slow;
              }
            }
          }

          // Second source: the component's own RegistryKey under the current user. It is read even
          // if the first key already gave Slow, but it cannot turn Slow back into Fast.
          using (var rootKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegistryKey, false))
          {
            if (rootKey != null)
            {
              object rootKeyValue = rootKey.GetValue("RequireShutdownNotification");
              if (null != rootKeyValue)
              {
                var rootValue = (int) rootKeyValue;
                if (rootValue == 1) returnValue = OutlookShutdownBehavior.Slow;
              }
            }
          }
        }
        return returnValue;
      }
    }

    /// <summary>
    /// Read-only view of the isLockUpdates flag. Nothing in this part of the class changes the
    /// flag.
    /// </summary>
    internal bool IsLockUpdates
    {
      get { return this.isLockUpdates; }
    }

    /// <summary>
    /// Hidden from the property grid by Browsable(false). It is the public counterpart of the
    /// internal OutlookApplication property and returns the same object.
    /// </summary>
    [Browsable(false)]
    [Description("Returns a reference to the Outlook.Application (a COM object).")]
    public object OutlookAppObj
    {
      get { return this.OutlookApplication; }
    }

    /// <summary>
    /// Returns the handle of an Outlook window.
    /// </summary>
    /// <param name="outlookWindow">
    /// [COMObject] The Outlook window object.
    /// </param>
    /// <returns>
    /// The window handle, or IntPtr.Zero if outlookWindow is null.
    /// </returns>
    public IntPtr GetOutlookWindowHandle(object outlookWindow)
    {
      // A null window returns IntPtr.Zero without making any COM call.
      if (outlookWindow != null)
      {
        // Reads the window's Class property by late-bound reflection, so no Outlook interop types
        // are needed here. Convert.ToInt32 turns the returned value into an int for the switch.
        int windowClass = Convert.ToInt32(outlookWindow.GetType().InvokeMember(
          "Class",
          BindingFlags.GetProperty,
          null, outlookWindow, new Object[] { }));

        // Only the class values 34 and 35 are handled, and both take the same handle lookup with
        // the current OutlookVersion.
        switch (windowClass)
        {
          case 34:
            return OutlookUtils.GetNewInspectorWindowHandle(outlookWindow, OutlookVersion, true);
          case 35:
            return OutlookUtils.GetNewInspectorWindowHandle(outlookWindow, OutlookVersion, true);
          default:
            // Any other class value throws, with the value in the message, so callers must pass
            // only window objects of those two classes.
            throw new System.Exception(String.Format("The '{0}' Outlook class is not supported by this method.",
              windowClass));
        }
      }
      else
      {
        return System.IntPtr.Zero;
      }
    }

    #region Properties
    /// <summary>
    /// A collection of items that manage form embedding. Every item (of the SelveRenFormsCollectionItem type) specifies the form (of the SelveRenForm type) to be embedded as well as the position and other aspects of form embedding.
    /// </summary>
    [SupportedInVisualDesigner]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("A collection of items that manage form embedding. Every item (of the SelveRenFormsCollectionItem type) specifies the form (of the SelveRenForm type) to be embedded as well as the position and other aspects of form embedding.")]
    public SelveRenFormsCollection Items
    {
      // The designer serializes this collection by its contents
      // (DesignerSerializationVisibility.Content), so the items set at design time are rebuilt
      // into this instance when the designer code runs.
      get { return this.items; }
      // The setter replaces the whole collection. Later loops over Items, including the hide and
      // delete helpers, use whatever collection is stored here.
      set { this.items = value; }
    }

    /// <summary>
    /// Because of the DefaultValue attribute, the designer writes no code for this property while
    /// it equals Default.
    /// </summary>
    [DefaultValue(SelveRenVisualStyle.Default)]
    [Description("Gets or sets the visual style of Outlook regions.")]
    [Category("ObroVik")]
    public SelveRenVisualStyle VisualStyle
    {
      get { return this.visualStyle; }
      set { this.visualStyle = value; }
    }
    #endregion

    /// <summary>
    /// The setup steps run in a fixed order: store the application, record the calling assembly,
    /// then run the add-in initialize step and the startup-complete step. An exception in any step
    /// skips the steps after it.
    /// </summary>
    public void Initialize(object vstoApp)
    {
      try
      {
        // Comes first so that the later steps can use the application object stored from vstoApp.
        this.VSTOInitialize(vstoApp);
        // GetCallingAssembly is evaluated inside Initialize, so it returns the assembly of the
        // code that called Initialize, not this assembly.
        this.SetCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
        // Both handler-style steps are called directly with null sender and null arguments, so
        // they must not rely on either parameter.
        this.DoAddinInitialize(null, null);
        this.DoAddinStartupComplete(null, null);
      }
      catch (System.Exception Ex)
      {
        // The exception is shown in a message box and not rethrown. The caller gets no sign of the
        // failure, and the steps after the one that failed do not run.
        MessageBox.Show("Initialize: " + Ex.Message);
      }
    }
  }
  #endregion
}
