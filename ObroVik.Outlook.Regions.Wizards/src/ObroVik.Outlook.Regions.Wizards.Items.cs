/*
 * Holds the settings of one generated pane as a component whose setters call back into the owning
 * RegionWizard through DoPropertyChanged whenever a value really changes. The string-based Change,
 * Add and Exclude methods parse enum member names and then go through the same property setters,
 * so parsed input follows the same notification and consistency rules. Several setters keep
 * settings consistent with each other. Turning on drag and drop, a close button or a minimized
 * default state forces the header on, and current layouts are merged into the drop-region flags
 * while drag and drop is on. At least one of the hidden, normal and minimized states always stays
 * allowed. Two string collections hold folder names and message classes and keep a reference back
 * to their owner.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Configuration.Assemblies;

namespace ObroVik { 
  #region Other
    /// <summary>
    /// Internal use only. Stores Forms collection item properties 
    /// </summary> 
    internal sealed class SelveRenFormsCollectionItem : System.ComponentModel.Component {
    /// <summary>
    /// Has no initializer, so it starts at the enum's zero value, unlike explorerItemTypes, which
    /// starts at UnknownItem.
    /// </summary>
    private SelveRenInspectorItemTypes inspectorItemTypes;
    /// <summary>
    /// Receives every change notification. DoPropertyChanged dereferences it, so if the constructor
    /// is given null, any setter that changes a value throws NullReferenceException.
    /// </summary>
    private RegionWizard wizard = null;
            private string folderName = "";
            /// <summary>
            /// Created in InitializeComponent with this item as owner, so its Add can report back
            /// through DoPropertyChanged.
            /// </summary>
            private SelveRenFolderNamesCollection folderNames = null;
            private string inspectorMessageClass = String.Empty;
            private SelveRenMessageClassesCollection inspectorMessageClasses = null;
            private string explorerMessageClass = String.Empty;
            private SelveRenMessageClassesCollection explorerMessageClasses = null;
            private SelveRenExplorerItemTypes explorerItemTypes = SelveRenExplorerItemTypes.UnknownItem;
            /// <summary>
            /// Flags value that starts with both Read and Compose set. AddInspectorMode and
            /// ExcludeInspectorMode toggle single bits of it.
            /// </summary>
            private SelveRenInspectorMode inspectorMode = SelveRenInspectorMode.Read | SelveRenInspectorMode.Compose;
            private SelveRenInspectorLayout inspectorLayout = SelveRenInspectorLayout.Unknown;
            private SelveRenInspectorAllowedDropRegions inspectorAllowedDropRegions = SelveRenInspectorAllowedDropRegions.Unknown;
            private bool isDragDropAllowed = false;
            private bool useOfficeThemeForBackground = false;
            private bool restoreFromMinimizedState = false;
            private string formClassName = "";
            private bool alwaysShowHeader = false;
            private bool closeButtonOnHeader = false;
            /// <summary>
            /// These three flags start allowed, and their setters refuse to clear the last one
            /// still set, so at least one state stays allowed.
            /// </summary>
            private bool isHiddenStateAllowed = true;
            private bool isNormalStateAllowed = true;
            private bool isMinimizedStateAllowed = true;
            private bool enabled = true;
            private SelveRenCachingStrategy cached = SelveRenCachingStrategy.NewInstanceForEachFolder;
            private SelveRenExplorerLayout explorerLayout = SelveRenExplorerLayout.Unknown;
            private SelveRenExplorerAllowedDropRegions explorerAllowedDropRegions = SelveRenExplorerAllowedDropRegions.Unknown;
            private SelveRenSplitterBehavior splitter = SelveRenSplitterBehavior.Standard;
            private string tag = String.Empty;
            private OBDELIXRegionState defaultRegionState = OBDELIXRegionState.Normal;
            private OBDELIXRegionBorderStyle _regionBorder = OBDELIXRegionBorderStyle.FixedSingle;
            /// <summary>
            /// Stores the wizard before InitializeComponent runs, so the owner reference handed to
            /// the collections is already able to notify.
            /// </summary>
            public SelveRenFormsCollectionItem(RegionWizard Wizard) {
                this.wizard = Wizard;
                this.InitializeComponent();
            }
            /// <summary>
            /// Builds the three collections with this item as owner. The two message-class
            /// collections store the owner but have no Add override that notifies it.
            /// </summary>
            private void InitializeComponent() {
                this.folderNames = new SelveRenFolderNamesCollection(this);
                this.inspectorMessageClasses = new SelveRenMessageClassesCollection(this);
                this.explorerMessageClasses = new SelveRenMessageClassesCollection(this);
            }
            public RegionWizard Wizard {
                get { return wizard; }
            }
            /// <summary>
            /// Single funnel for change notifications. Nested setters each call it, so one user
            /// action can reach the wizard several times.
            /// </summary>
            internal void DoPropertyChanged() {
                this.Wizard.DoPropertyChanged();
            }
            /// <summary>
            /// The two-argument Enum.Parse used here is case-sensitive and throws ArgumentException
            /// for a name it does not know. The value goes through the DefaultRegionState setter,
            /// so "Minimized" also turns the header on.
            /// </summary>
            public void ChangeDefaultRegionState(string text) {
                OBDELIXRegionState newState = (OBDELIXRegionState)Enum.Parse(typeof(OBDELIXRegionState), text);
                this.DefaultRegionState = newState;
            }
            public void ChangeSplitter(string text) {
                SelveRenSplitterBehavior newState = (SelveRenSplitterBehavior)Enum.Parse(typeof(SelveRenSplitterBehavior), text);
                this.Splitter = newState;
            }
            /// <summary>
            /// The parsed layout goes through the ExplorerLayout setter, which also merges that
            /// layout into the explorer drop regions while drag and drop is on.
            /// </summary>
            public void ChangeExplorerLayout(string text) {
                SelveRenExplorerLayout newState = (SelveRenExplorerLayout)Enum.Parse(typeof(SelveRenExplorerLayout), text);
                this.ExplorerLayout = newState;
            }
            /// <summary>
            /// Same parsing as ChangeExplorerLayout, but for the inspector layout and inspector
            /// drop regions.
            /// </summary>
            public void ChangeInspectorLayot(string text) {
                SelveRenInspectorLayout newState = (SelveRenInspectorLayout)Enum.Parse(typeof(SelveRenInspectorLayout), text);
                this.InspectorLayout = newState;
            }
            /// <summary>
            /// ORs the parsed flag into the current value and never removes one. Enum.Parse also
            /// accepts a comma list such as "A, B", which adds both at once.
            /// </summary>
            public void AddExplorerItemType(string text) {
                SelveRenExplorerItemTypes newType = (SelveRenExplorerItemTypes)Enum.Parse(typeof(SelveRenExplorerItemTypes), text);
                this.ExplorerItemTypes |= newType;
            }
            public void AddInspectorItemType(string text) {
                SelveRenInspectorItemTypes newType = (SelveRenInspectorItemTypes)Enum.Parse(typeof(SelveRenInspectorItemTypes), text);
                this.InspectorItemTypes |= newType;
            }
            /// <summary>
            /// Sets the parsed mode bit without clearing others. Adding a bit that is already set
            /// leaves the value unchanged, so the setter sends no notification.
            /// </summary>
            public void AddInspectorMode(string text) {
                SelveRenInspectorMode newMode = (SelveRenInspectorMode)Enum.Parse(typeof(SelveRenInspectorMode), text);
                this.InspectorMode |= newMode;
            }
            /// <summary>
            /// Clears only the parsed bits. For example, with the default Read|Compose, excluding
            /// "Compose" leaves Read, and excluding "Read, Compose" leaves neither set.
            /// </summary>
            public void ExcludeInspectorMode(string text) {
                SelveRenInspectorMode newMode = (SelveRenInspectorMode)Enum.Parse(typeof(SelveRenInspectorMode), text);
                this.InspectorMode = (SelveRenInspectorMode)((int)this.InspectorMode & ~(int)newMode);
            }
            /// <summary>
            /// ObroVik.Globals.CompareOBDELIXStrings decides equality, and the wizard is notified only
            /// when it reports the values as different.
            /// </summary>
            public string FolderName {
                get { return folderName; }
                set {
                    if (!ObroVik.Globals.CompareOBDELIXStrings(folderName, value)) {
                        folderName = value;
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// Unlike most setters, this one has no equality check and notifies even when the same
            /// collection is assigned again.
            /// </summary>
            public SelveRenFolderNamesCollection FolderNames {
                get { return folderNames; }
                set { folderNames = value; DoPropertyChanged();}
            }
            public string InspectorMessageClass {
                get { return inspectorMessageClass; }
                set {
                    if (!ObroVik.Globals.CompareOBDELIXStrings(inspectorMessageClass, value)) {
                        inspectorMessageClass = value;
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// Replaces the reference only. The new collection keeps whatever owner it was
            /// constructed with.
            /// </summary>
            public SelveRenMessageClassesCollection InspectorMessageClasses {
                get { return inspectorMessageClasses; }
                set { inspectorMessageClasses = value; }
            }
            public string ExplorerMessageClass {
                get { return explorerMessageClass; }
                set {
                    if (!ObroVik.Globals.CompareOBDELIXStrings(explorerMessageClass, value)) {
                        explorerMessageClass = value;
                        DoPropertyChanged();
                    }
                }
            }
            public SelveRenMessageClassesCollection ExplorerMessageClasses {
                get { return explorerMessageClasses; }
                set { explorerMessageClasses = value; DoPropertyChanged(); }
            }
            public SelveRenExplorerItemTypes ExplorerItemTypes {
                get { return explorerItemTypes; }
                set {
                    if (explorerItemTypes != value) {
                        explorerItemTypes = value;
                        DoPropertyChanged();
                    }
                }
            }
            public SelveRenInspectorItemTypes InspectorItemTypes {
                get { return inspectorItemTypes; }
                set {
                    if (inspectorItemTypes != value) {
                        inspectorItemTypes = value;
                        DoPropertyChanged();
                    }
                }
            }
            public SelveRenInspectorMode InspectorMode {
                get { return inspectorMode; }
                set {
                    if (inspectorMode != value) {
                        inspectorMode = value;
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// After storing the layout, its matching inspector drop region is ORed in while drag
            /// and drop is on, before the wizard is notified.
            /// </summary>
            public SelveRenInspectorLayout InspectorLayout {
                get { return inspectorLayout; }
                set {
                    if (inspectorLayout != value) {
                        inspectorLayout = value;
                        AddInspectorLayoutToExplorerAllowedDropRegions();
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// Writes the field directly and sends no notification of its own, so its callers
            /// notify. It does nothing while drag and drop is off.
            /// </summary>
            internal void AddInspectorLayoutToExplorerAllowedDropRegions() {
                if (this.IsDragDropAllowed) {
                    inspectorAllowedDropRegions |= ConvertLayoutToAllowedDropRegion(inspectorLayout);
                }
            }
            /// <summary>
            /// Maps each explorer layout to the drop-region flag of the same name. WebViewPane and
            /// any unlisted value give Unknown.
            /// </summary>
            internal static SelveRenExplorerAllowedDropRegions ConvertLayoutToAllowedDropRegion(SelveRenExplorerLayout Layout) {
                switch (Layout) {
                    case SelveRenExplorerLayout.BottomNavigationPane: return SelveRenExplorerAllowedDropRegions.BottomNavigationPane;
                    case SelveRenExplorerLayout.BottomReadingPane: return SelveRenExplorerAllowedDropRegions.BottomReadingPane;
                    case SelveRenExplorerLayout.BottomSubpane: return SelveRenExplorerAllowedDropRegions.BottomSubpane;
                    case SelveRenExplorerLayout.BottomTodoBar: return SelveRenExplorerAllowedDropRegions.BottomTodoBar;
                    case SelveRenExplorerLayout.FolderView: return SelveRenExplorerAllowedDropRegions.FolderView;
                    case SelveRenExplorerLayout.LeftReadingPane: return SelveRenExplorerAllowedDropRegions.LeftReadingPane;
                    case SelveRenExplorerLayout.LeftSubpane: return SelveRenExplorerAllowedDropRegions.LeftSubpane;
                    case SelveRenExplorerLayout.ReadingPane: return SelveRenExplorerAllowedDropRegions.ReadingPane;
                    case SelveRenExplorerLayout.RightReadingPane: return SelveRenExplorerAllowedDropRegions.RightReadingPane;
                    case SelveRenExplorerLayout.RightSubpane: return SelveRenExplorerAllowedDropRegions.RightSubpane;
                    case SelveRenExplorerLayout.TopReadingPane: return SelveRenExplorerAllowedDropRegions.TopReadingPane;
                    case SelveRenExplorerLayout.TopSubpane: return SelveRenExplorerAllowedDropRegions.TopSubpane;
                    case SelveRenExplorerLayout.Unknown: return SelveRenExplorerAllowedDropRegions.Unknown;
                    case SelveRenExplorerLayout.WebViewPane: return SelveRenExplorerAllowedDropRegions.Unknown;
                    case SelveRenExplorerLayout.DockTop: return SelveRenExplorerAllowedDropRegions.DockTop;
                    case SelveRenExplorerLayout.DockBottom: return SelveRenExplorerAllowedDropRegions.DockBottom;
                    case SelveRenExplorerLayout.DockLeft: return SelveRenExplorerAllowedDropRegions.DockLeft;
                    case SelveRenExplorerLayout.DockRight: return SelveRenExplorerAllowedDropRegions.DockRight;
                }
                return SelveRenExplorerAllowedDropRegions.Unknown;
            }
            /// <summary>
            /// Inspector counterpart of the explorer mapping. Unlisted values fall through to
            /// Unknown.
            /// </summary>
            internal static SelveRenInspectorAllowedDropRegions ConvertLayoutToAllowedDropRegion(SelveRenInspectorLayout Layout) {
                switch (Layout) {
                    case SelveRenInspectorLayout.BottomSubpane: return SelveRenInspectorAllowedDropRegions.BottomSubpane;
                    case SelveRenInspectorLayout.InspectorRegion: return SelveRenInspectorAllowedDropRegions.InspectorRegion;
                    case SelveRenInspectorLayout.LeftSubpane: return SelveRenInspectorAllowedDropRegions.LeftSubpane;
                    case SelveRenInspectorLayout.RightSubpane: return SelveRenInspectorAllowedDropRegions.RightSubpane;
                    case SelveRenInspectorLayout.TopSubpane: return SelveRenInspectorAllowedDropRegions.TopSubpane;
                    case SelveRenInspectorLayout.Unknown: return SelveRenInspectorAllowedDropRegions.Unknown;
                }
                return SelveRenInspectorAllowedDropRegions.Unknown;
            }
            /// <summary>
            /// After assigning, the current inspector layout's region is ORed back in while drag
            /// and drop is on. For example, with layout LeftSubpane, setting RightSubpane stores
            /// RightSubpane|LeftSubpane, so the layout's own region cannot be removed.
            /// </summary>
            public SelveRenInspectorAllowedDropRegions InspectorAllowedDropRegions {
                get { return inspectorAllowedDropRegions; }
                set {
                    if (inspectorAllowedDropRegions != value) {
                        inspectorAllowedDropRegions = value;
                        AddInspectorLayoutToExplorerAllowedDropRegions();
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// Turning this on forces the header on and merges both current layouts into their drop
            /// regions. Turning it off changes neither the header nor the stored regions.
            /// </summary>
            public bool IsDragDropAllowed {
                get { return isDragDropAllowed; }
                set {
                    if (isDragDropAllowed != value) {
                        isDragDropAllowed = value;
                        if (isDragDropAllowed) {
                            AlwaysShowHeader = true;
                            AddExplorerLayoutToExplorerAllowedDropRegions();
                            AddInspectorLayoutToExplorerAllowedDropRegions();
                        }
                        DoPropertyChanged();
                    }
                }
            }
            public bool UseOfficeThemeForBackground {
                get { return useOfficeThemeForBackground; }
                set {
                    if (useOfficeThemeForBackground != value) {
                        useOfficeThemeForBackground = value;
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// IsNormalStateAllowed resets this to false whenever the normal state is disallowed.
            /// </summary>
            public bool RestoreFromMinimizedState {
                get { return restoreFromMinimizedState; }
                set {
                    if (restoreFromMinimizedState != value) {
                        restoreFromMinimizedState = value;
                        DoPropertyChanged();
                    }
                }
            }
            public string FormClassName {
                get { return this.formClassName; }
                set {
                    if (!ObroVik.Globals.CompareOBDELIXStrings(this.formClassName, value)) {
                        this.formClassName = value;
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// The assigned value is stored first and then overridden to true by drag and drop, a
            /// Minimized default state or a close button. For example, with CloseButton on and the
            /// header currently true, setting false ends as true, but the wizard is still notified.
            /// </summary>
            public bool AlwaysShowHeader {
                get { return alwaysShowHeader; }
                set {
                    if (alwaysShowHeader != value) {
                        alwaysShowHeader = value;
                        if (isDragDropAllowed) {
                            alwaysShowHeader = true;
                        }
                        if (this.defaultRegionState == OBDELIXRegionState.Minimized) {
                            this.alwaysShowHeader = true;
                        }
                        if (this.closeButtonOnHeader) {
                            this.alwaysShowHeader = true;
                        }
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// The field is set before the header is forced on, so any later attempt to hide the
            /// header is overridden by AlwaysShowHeader's close-button check. Turning the button
            /// off leaves the header as it is.
            /// </summary>
            public bool CloseButton {
                get { return closeButtonOnHeader; }
                set {
                    if (closeButtonOnHeader != value) {
                        this.closeButtonOnHeader = value;
                        if (closeButtonOnHeader) {
                            this.AlwaysShowHeader = true;
                        }
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// Refuses to disallow the hidden state when normal and minimized are already
            /// disallowed. It still notifies, so the wizard learns that the value stayed true.
            /// </summary>
            public bool IsHiddenStateAllowed {
                get { return isHiddenStateAllowed; }
                set {
                    if (isHiddenStateAllowed != value) {
                        if (!value && !this.IsNormalStateAllowed && !this.IsMinimizedStateAllowed) {
                            DoPropertyChanged();
                        } else {
                            isHiddenStateAllowed = value;
                            // If the default was Hidden, it falls back to Normal, or else to
                            // Minimized. The field is written directly, so DefaultRegionState's
                            // header rule is not applied on this path.
                            if (!isHiddenStateAllowed && defaultRegionState == OBDELIXRegionState.Hidden) {
                                if (isNormalStateAllowed) {
                                    defaultRegionState = OBDELIXRegionState.Normal;
                                } else if (isMinimizedStateAllowed) {
                                    defaultRegionState = OBDELIXRegionState.Minimized;
                                }
                            }
                            DoPropertyChanged();
                        }
                    }
                }
            }
            /// <summary>
            /// Applies the same last-state guard as IsHiddenStateAllowed. A Normal default moves to
            /// Minimized if that is allowed, otherwise to Hidden.
            /// </summary>
            public bool IsNormalStateAllowed {
                get { return isNormalStateAllowed; }
                set {
                    if (isNormalStateAllowed != value) {
                        if (!value && !this.IsHiddenStateAllowed && !this.IsMinimizedStateAllowed) {
                            DoPropertyChanged();
                        } else {
                            isNormalStateAllowed = value;
                            if (!this.isNormalStateAllowed && this.defaultRegionState == OBDELIXRegionState.Normal) {
                                if (this.isMinimizedStateAllowed) {
                                    this.defaultRegionState = OBDELIXRegionState.Minimized;
                                } else if (this.isHiddenStateAllowed) {
                                    this.defaultRegionState = OBDELIXRegionState.Hidden;
                                }
                            }
                            // Disallowing the normal state also clears RestoreFromMinimizedState
                            // through its setter, which may send an extra notification.
                            if (!this.isNormalStateAllowed) {
                                this.RestoreFromMinimizedState = false;
                            }
                            DoPropertyChanged();
                        }
                    }
                }
            }
            /// <summary>
            /// Applies the same guard again. A Minimized default moves to Normal first, or to
            /// Hidden if Normal is not allowed.
            /// </summary>
            public bool IsMinimizedStateAllowed {
                get { return isMinimizedStateAllowed; }
                set {
                    if (isMinimizedStateAllowed != value) {
                        if (!value && !this.IsHiddenStateAllowed && !this.IsNormalStateAllowed) {
                            DoPropertyChanged();
                        } else {
                            isMinimizedStateAllowed = value;
                            if (!isMinimizedStateAllowed && defaultRegionState == OBDELIXRegionState.Minimized) {
                                if (isNormalStateAllowed) {
                                    defaultRegionState = OBDELIXRegionState.Normal;
                                } else if (isHiddenStateAllowed) {
                                    defaultRegionState = OBDELIXRegionState.Hidden;
                                }
                            }
                            DoPropertyChanged();
                        }
                    }
                }
            }
            public bool Enabled {
                get { return this.enabled; }
                set {
                    if (enabled != value) {
                        this.enabled = value;
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// Defaults to NewInstanceForEachFolder.
            /// </summary>
            public SelveRenCachingStrategy Cached {
                get { return cached; }
                set {
                    if (cached != value) {
                        cached = value;
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// The previous value is captured but not used afterwards. Only the new layout is
            /// merged into the drop regions.
            /// </summary>
            public SelveRenExplorerLayout ExplorerLayout {
                get { return explorerLayout; }
                set {
                    if (explorerLayout != value) {
                        SelveRenExplorerLayout oldValue = explorerLayout;
                        explorerLayout = value;
                        AddExplorerLayoutToExplorerAllowedDropRegions();
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// Goes through the ExplorerAllowedDropRegions setter, which calls back here. The
            /// second OR yields the same value, so the setter's equality check stops the recursion
            /// after one extra call.
            /// </summary>
            internal void AddExplorerLayoutToExplorerAllowedDropRegions() {
                if (this.IsDragDropAllowed) {
                    ExplorerAllowedDropRegions |= ConvertLayoutToAllowedDropRegion(ExplorerLayout);
                }
            }
            /// <summary>
            /// Mirrors InspectorAllowedDropRegions. While drag and drop is on, the current explorer
            /// layout's region is always put back after assignment.
            /// </summary>
            public SelveRenExplorerAllowedDropRegions ExplorerAllowedDropRegions {
                get { return explorerAllowedDropRegions; }
                set {
                    if (explorerAllowedDropRegions != value) {
                        explorerAllowedDropRegions = value;
                        AddExplorerLayoutToExplorerAllowedDropRegions();
                        DoPropertyChanged();
                    }
                }
            }
            public SelveRenSplitterBehavior Splitter {
                get { return splitter; }
                set {
                    if (splitter != value) {
                        splitter = value;
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// Uses ordinary string inequality instead of CompareOBDELIXStrings, so any difference
            /// reported by == triggers a notification.
            /// </summary>
            public string Tag {
                get { return this.tag; }
                set {
                    if (tag != value) {
                        tag = value;
                        DoPropertyChanged();
                    }
                }
            }
            /// <summary>
            /// If the hidden state is disallowed, a request for Hidden is stored as Minimized, or as
            /// Normal when Minimized is also disallowed. A
            /// Minimized result then forces the header on. For example, with hidden disallowed,
            /// setting Hidden gives Minimized and AlwaysShowHeader true.
            /// </summary>
            public OBDELIXRegionState DefaultRegionState {
                get { return defaultRegionState; }
                set {
                    if (defaultRegionState != value) {
                        defaultRegionState = value;
                        if (!this.isHiddenStateAllowed && this.defaultRegionState == OBDELIXRegionState.Hidden) {
                            this.defaultRegionState = this.isMinimizedStateAllowed ? OBDELIXRegionState.Minimized : OBDELIXRegionState.Normal;
                        }
                        if (this.defaultRegionState == OBDELIXRegionState.Minimized) {
                            this.AlwaysShowHeader = true;
                        }
                        DoPropertyChanged();
                    }
                }
            }
            public OBDELIXRegionBorderStyle RegionBorder {
                get { return _regionBorder; }
                set {
                    if (_regionBorder != value) {
                        _regionBorder = value;
                        DoPropertyChanged();
                    }
                }
            }
    }
    /// <summary>
    /// String list of folder names whose own Add notifies the owning item.
    /// </summary>
    public sealed class SelveRenFolderNamesCollection : System.Collections.Specialized.StringCollection {
    private bool disposed = false;
    private SelveRenFormsCollectionItem owner = null;
    /// <summary>
    /// The owner is cast with 'as', so an object of any other type leaves Owner null.
    /// </summary>
    public SelveRenFolderNamesCollection(object owner) {
      this.owner = owner as SelveRenFormsCollectionItem;
    }
    /// <summary>
    /// The finalizer only runs Dispose, which drops the owner reference.
    /// </summary>
    ~SelveRenFolderNamesCollection() {
      Dispose();
    }
    /// <summary>
    /// Idempotent: after the first call, the flag blocks repeats. It clears the owner and
    /// suppresses finalization, and the strings stay in the collection.
    /// </summary>
    public void Dispose() {
      if (!disposed) {
        disposed = true;
        owner = null;
        System.GC.SuppressFinalize(this);
      }
    }
    public object Owner {
      get { return owner; }
    }
    /// <summary>
    /// Both sides are upper-cased before comparing, so "Inbox" and "INBOX" reach CompareOBDELIXStrings
    /// as the same text. It returns the first matching index, or -1 when none match or the list is
    /// empty. A null argument throws at ToUpper.
    /// </summary>
    public int IndexOfFolderName(string folderName) {
      int c = -1;
      for (int i = 0; i < this.Count; i++)
        if (ObroVik.Globals.CompareOBDELIXStrings(this[i].ToUpper(), folderName.ToUpper()))
        {
            c = i;
          break;
        }
      return c;
    }
    /// <summary>
    /// Returns a new array copy, so editing the array does not change the collection.
    /// </summary>
    public string[] Lines {
      get {
        string[] Lines = new string[this.Count];
        for (int cI = 0; cI < this.Count; cI++)
          Lines[cI] = this[cI];
        return Lines;
      }
    }
    /// <summary>
    /// Hides StringCollection.Add with 'new', so calls made through a base-typed reference, and the
    /// inherited Insert, Remove and Clear, do not notify. The notification sits in finally, so it
    /// runs even if base.Add throws. Owner must be non-null here.
    /// </summary>
    public new int Add(string value) {
      int i = -1;
      try { i = base.Add(value); }
      finally { owner.DoPropertyChanged(); }
      return i;
    }
  }
    /// <summary>
    /// String list of message classes. It keeps its owner as a plain object and never notifies it.
    /// </summary>
    public sealed class SelveRenMessageClassesCollection : System.Collections.Specialized.StringCollection {
    private bool disposed = false;
    private object owner = null;
    public SelveRenMessageClassesCollection(object owner) {
      this.owner = owner;
    }
    ~SelveRenMessageClassesCollection() {
      Dispose();
    }
    public void Dispose() {
      if (!disposed) {
        disposed = true;
        owner = null;
        System.GC.SuppressFinalize(this);
      }
    }
    public object Owner {
      get { return owner; }
    }
    /// <summary>
    /// Uses the same upper-cased, first-match search as IndexOfFolderName and returns -1 when
    /// nothing matches.
    /// </summary>
    public int IndexOfMessageClass(string messageClass) {
      int c = -1;
      for (int i = 0; i < this.Count; i++)
        if (ObroVik.Globals.CompareOBDELIXStrings(this[i].ToUpper(), messageClass.ToUpper()))
        {
            c = i;
          break;
        }
      return c;
    }
  }
  #endregion
}
