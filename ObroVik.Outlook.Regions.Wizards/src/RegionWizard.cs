/*
 * Collects form-region settings through a modal dialog and turns them into source lines that
 * create, configure and register an SelveRenFormsCollectionItem. The constructor stores the language,
 * versions and form name, and builds the settings item that the dialog edits. Show opens
 * RegionWizardForm over this wizard and refreshes it through DoPropertyChanged. If the user
 * confirms with OK, it calls PrepareCode. PrepareCode picks PrepareCodeCS or PrepareCodeVB by
 * language; both append lines to a shared buffer, with the counter n marking the next free slot,
 * and the filled part is then copied into CodeLines. Each generator reads the item's current
 * values and writes most settings only when they differ from the value its check skips.
 */
using System;

namespace ObroVik
{
    #region RegionWizard

    class RegionWizard : System.IDisposable 
    {
        /// <summary>
        /// Result of the last PrepareCode run, one generated line per entry, each ending in CRLF.
        /// It stays null until PrepareCode has run once.
        /// </summary>
        private string[] codeLines;
        /// <summary>
        /// Scratch buffer the generators write into. PrepareCode reallocates it with 1000 slots on
        /// every run, so one run can hold at most 1000 lines.
        /// </summary>
        private string[] preparation;
        /// <summary>
        /// Settings object the dialog edits and the generators read. It is created once in the
        /// constructor and kept across repeated Show calls, so a second Show starts from the
        /// earlier choices.
        /// </summary>
        private SelveRenFormsCollectionItem item = null;
        /// <summary>
        /// True only while DoPropertyChanged is pushing a refresh to the form.
        /// </summary>
        private bool propertyChanging = false;

        /// <summary>
        /// Non-null only while Show is running, which makes DoPropertyChanged do nothing outside
        /// the dialog.
        /// </summary>
        private RegionWizardForm form = null;
        /// <summary>
        /// Index of the next free slot in preparation. After a generator finishes, it equals the
        /// number of lines written.
        /// </summary>
        private int n = 0;

        private OBDELIXProjectLang lang = OBDELIXProjectLang.Unknown;
#region WizAddArg_OutlookVersion
        private OutlookVersion outlookVersion = OutlookVersion.vUnknown;
#endregion
#region WizAddArg_VisualStudioVersion
        private VisualStudioVersion visualStudioVersion = VisualStudioVersion.vUnknown;
#endregion
        private string formName = string.Empty;
        private string itemName = string.Empty;

        public RegionWizard(OBDELIXProjectLang Lang, 
#region WizAddArg_OutlookVersionDecl
                            OutlookVersion outlookVersion, 
#endregion
#region WizAddArg_VisualStudioVersionDecl
                            VisualStudioVersion visualStudioVersion, 
#endregion
                            string FormName)            
        {
            lang = Lang;
#region WizAddArg_OutlookVersionCode
            this.outlookVersion = outlookVersion;
#endregion
#region WizAddArg_VisualStudioVersionCode
            this.visualStudioVersion = visualStudioVersion;
#endregion
            formName = FormName;
            // Variable name used throughout the generated code; for example, FormName "MyRegion"
            // gives "MyRegionItem".
            itemName = formName + "Item";

            // The item must exist before Show, because the form is built over this wizard and both
            // generators read Item.
            PrepareItem();
        }

        private void PrepareItem()
        {
            item = new SelveRenFormsCollectionItem(this);
            // Starts with the theme option on, so unless the dialog clears it, the generated code
            // includes a UseOfficeThemeForBackground = true line.
            item.UseOfficeThemeForBackground = true;
        }

        public SelveRenFormsCollectionItem Item
        {
            get
            {
                return item;
            }
        }

        /// <summary>
        /// Lets code holding this wizard tell whether a change it sees happens during a refresh
        /// started by DoPropertyChanged.
        /// </summary>
        public bool PropertyChanging
        {
            get
            {
                return propertyChanging;
            }
        }

        /// <summary>
        /// Asks the open form, if any, to refresh from the current settings, and holds
        /// PropertyChanging true while that runs.
        /// </summary>
        public void DoPropertyChanged()
        {
            propertyChanging = true;

            try
            {
                if (form != null)
                {
                    form.DoPropertyChanged();                    
                }
            }
            finally
            {
                // Reset in finally so that an exception from the form's refresh cannot leave the
                // flag stuck at true.
                propertyChanging = false;
            }
        }

        /// <summary>
        /// Runs the dialog modally and returns true only on OK, after CodeLines has been
        /// regenerated. Any other dialog result returns false and leaves CodeLines unchanged.
        /// </summary>
        public bool Show()
        {
            // A new form is built for every call, while the item persists between calls.
            form = new RegionWizardForm(this);

            try
            {
                // Refreshing before ShowDialog makes the form open with the item's current values.
                DoPropertyChanged();

                System.Windows.Forms.DialogResult result = form.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    PrepareCode();
                    return true;
                }
                
                return false;
            }
            finally
            {
                // The form is disposed and cleared on every exit path, including an exception from
                // PrepareCode, so later DoPropertyChanged calls do nothing.
                if (form != null)
                {
                    form.Dispose();
                    form = null;
                }
            }
        }

        public string[] CodeLines
        {
            get
            {
                return this.codeLines;
            }
        }

        public OBDELIXProjectLang Lang
        {
            get
            {
                return lang;
            }
        }
        public OutlookVersion OutlookVersion
        {
            get
            {
                return outlookVersion;
            }
        }
        public VisualStudioVersion VisualStudioVersion
        {
            get
            {
                return visualStudioVersion;
            }
        }
        public string FormName
        {
            get
            {
                return formName;
            }
        }
        public string ItemName
        {
            get
            {
                return itemName;
            }
        }

        internal void PrepareCode()
        {
            // Resetting the counter and the buffer lets PrepareCode run again without carrying
            // over earlier lines.
            n = 0;
            preparation = new string[1000];

            switch (this.lang)
            {
                case OBDELIXProjectLang.CSharp:
                    this.PrepareCodeCS();
                    break;
                case OBDELIXProjectLang.VB:
                    this.PrepareCodeVB();
                    break;
                default:
                    // For an unknown language no lines are written and n stays 0, so CodeLines
                    // becomes an empty array rather than null.
                    System.Diagnostics.Trace.WriteLine("PrepareCode: Unknown language");
                    break;
            }

            // Copies exactly n lines and drops the unused buffer slots; for example, 12 written
            // lines give a CodeLines of length 12.
            codeLines = new string[n];
            for (int i = 0; i < n; i++)
            {
                this.codeLines[i] = this.preparation[i];
            }
        }

        /// <summary>
        /// Builds a C# block wrapped in #region/#endregion. Statements end with a semicolon, and
        /// multi-value flag settings are spread over several lines joined with the | operator.
        /// </summary>
        internal void PrepareCodeCS()
        {
#region i18n
            // Same value as the itemName field, recomputed locally and shadowing it.
            string itemName = formName + "Item";
            preparation[n++] = "#region " + formName + "\r\n";
            preparation[n++] = "\r\n";
            preparation[n++] = "// TODO: Use the " + itemName + " properties to configure the region's location, appearance and behavior.\r\n";
            preparation[n++] = "// See the \"The UI Mechanics\" chapter of the ObroVik Developer's Guide for more information.\r\n";
            preparation[n++] = "\r\n";
            preparation[n++] = itemName + " = new SelveRenFormsCollectionItem();\r\n";
            // Written only when not Unknown, using the enum member name from ToString.
            if (Item.ExplorerLayout != SelveRenExplorerLayout.Unknown)
                preparation[n++] = itemName + ".ExplorerLayout = SelveRenExplorerLayout." + Item.ExplorerLayout.ToString() + ";\r\n";
            if (Item.ExplorerItemTypes != SelveRenExplorerItemTypes.UnknownItem)
            {
                bool isFirst = true;
                // Enum.GetValues returns members in ascending order of value, so the OR terms
                // follow that order, not the order in which options were picked.
                SelveRenExplorerItemTypes [] enumVals = (SelveRenExplorerItemTypes[])Enum.GetValues(typeof(SelveRenExplorerItemTypes));
                foreach( SelveRenExplorerItemTypes val in enumVals )
                {
                    if( val == SelveRenExplorerItemTypes.UnknownItem ) continue;
                    // A member counts only when all of its bits are set, so a member that combines
                    // several bits is emitted as well when all of them are present.
                    if ((Item.ExplorerItemTypes & val) != val) continue;
                    if (isFirst)
                    {
                        // The first matching member carries the assignment and has no semicolon
                        // yet, because more terms may follow. Member names get an "ol" prefix.
                        preparation[n++] = itemName + ".ExplorerItemTypes = SelveRenExplorerItemTypes.ol" + val.ToString() + "\r\n";
                        isFirst = false;
                    }
                    else
                        preparation[n++] = "\t| SelveRenExplorerItemTypes.ol" +  val.ToString() + "\r\n";
                }
                // The semicolon goes on whichever line came last. For two matching members P and
                // Q, this gives "...ExplorerItemTypes = SelveRenExplorerItemTypes.olP" followed by
                // "\t| SelveRenExplorerItemTypes.olQ;".
                preparation[n - 1] = preparation[n - 1].Replace("\r\n", ";\r\n");
            }
            // The message class is written as a string literal, only when it is non-empty.
            if (Item.ExplorerMessageClass.Length > 0)
                preparation[n++] = itemName + ".ExplorerMessageClass = \"" + Item.ExplorerMessageClass + "\";\r\n";
            if (Item.InspectorLayout != SelveRenInspectorLayout.Unknown)
                preparation[n++] = itemName + ".InspectorLayout = SelveRenInspectorLayout." + Item.InspectorLayout.ToString() + ";\r\n";
            // Same member-by-member pattern as ExplorerItemTypes, applied to the inspector item
            // types.
            if (Item.InspectorItemTypes != SelveRenInspectorItemTypes.Unknown)
            {
                bool isFirst = true;
                SelveRenInspectorItemTypes[] enumVals = (SelveRenInspectorItemTypes[])Enum.GetValues(typeof(SelveRenInspectorItemTypes));
                foreach( SelveRenInspectorItemTypes val in enumVals )
                {
                    if( val == SelveRenInspectorItemTypes.Unknown ) continue;
                    if ((Item.InspectorItemTypes & val) != val) continue;
                    if (isFirst)
                    {
                        preparation[n++] = itemName + ".InspectorItemTypes = SelveRenInspectorItemTypes.ol" + val.ToString() + "\r\n";
                        isFirst = false;
                    }
                    else
                        preparation[n++] = "\t| SelveRenInspectorItemTypes.ol" + val.ToString() +  "\r\n";
                }
                preparation[n - 1] = preparation[n - 1].Replace("\r\n", ";\r\n");
            }
            // Read and Compose together produce no line. Read alone or Compose alone is named
            // directly.
            if (Item.InspectorMode != (SelveRenInspectorMode.Read | SelveRenInspectorMode.Compose))
                switch (Item.InspectorMode) 
                {
                    case SelveRenInspectorMode.Read:
                        preparation[n++] = itemName + ".InspectorMode = SelveRenInspectorMode.Read;\r\n";
                        break;
                    case SelveRenInspectorMode.Compose:
                        preparation[n++] = itemName + ".InspectorMode = SelveRenInspectorMode.Compose;\r\n";
                        break;
                    default:
                        // Any other value, including neither flag, is written as a cast of zero.
                        preparation[n++] = itemName + ".InspectorMode = (SelveRenInspectorMode)0;\r\n";
                        break;
                }
            if (Item.InspectorMessageClass.Length > 0)
                preparation[n++] = itemName + ".InspectorMessageClass = \"" + Item.InspectorMessageClass + "\";\r\n";
            // An empty FolderNames list produces no AddRange call at all.
            if (Item.FolderNames.Count > 0)
            {
                preparation[n++] = itemName + ".FolderNames.AddRange(new string[] {\r\n";
                for (int i = 0; i < Item.FolderNames.Count; i++)
                {
                    string suffix = string.Empty;
                    if (i == Item.FolderNames.Count - 1)
                        suffix = "});";
                    else
                        suffix = ",";
                    // Backslashes are doubled so the path stays intact in a C# string literal; for
                    // example, A\B becomes "A\\B". The last element closes the array and the call
                    // with "});", and every other element ends with a comma.
                    preparation[n++] = "\t\t\t\t\"" + Item.FolderNames[i].Replace("\\", "\\\\") + "\"" + suffix + "\r\n";
                }
            }
            // Normal produces nothing, and so does any value other than Hidden or Minimized.
            if (Item.DefaultRegionState != OBDELIXRegionState.Normal)
                switch (Item.DefaultRegionState)
                {
                    case OBDELIXRegionState.Hidden:
                        preparation[n++] = itemName + ".DefaultRegionState = OBDELIXRegionState.Hidden;\r\n";
                        break;
                    case OBDELIXRegionState.Minimized:
                        preparation[n++] = itemName + ".DefaultRegionState = OBDELIXRegionState.Minimized;\r\n";
                        break;
                }
            // Any value other than Standard is written as None.
            if (Item.Splitter != SelveRenSplitterBehavior.Standard)
                preparation[n++] = itemName + ".Splitter = SelveRenSplitterBehavior.None;\r\n";
            // These three options are written only when true.
            if (Item.AlwaysShowHeader == true)
                preparation[n++] = itemName + ".AlwaysShowHeader = true;\r\n";
            if (Item.CloseButton == true)
                preparation[n++] = itemName + ".CloseButton = true;\r\n";
            if (Item.IsDragDropAllowed == true)
                preparation[n++] = itemName + ".IsDragDropAllowed = true;\r\n";
 
            // Same member-by-member flag pattern as ExplorerItemTypes, but the member names get no
            // "ol" prefix.
            if (Item.ExplorerAllowedDropRegions != SelveRenExplorerAllowedDropRegions.Unknown)
            {
                bool isFirst = true;
                SelveRenExplorerAllowedDropRegions[] enumVals = (SelveRenExplorerAllowedDropRegions[])Enum.GetValues(typeof(SelveRenExplorerAllowedDropRegions));
                foreach( SelveRenExplorerAllowedDropRegions val in enumVals )
                {
                    if( val == SelveRenExplorerAllowedDropRegions.Unknown ) continue;
                    if ((Item.ExplorerAllowedDropRegions & val) != val) continue;
                    if (isFirst)
                    {
                        preparation[n++] = itemName + ".ExplorerAllowedDropRegions = SelveRenExplorerAllowedDropRegions." + val.ToString() + "\r\n";
                        isFirst = false;
                    }
                    else
                        preparation[n++] = "\t| SelveRenExplorerAllowedDropRegions." + val.ToString() + "\r\n";
                }
                preparation[n - 1] = preparation[n - 1].Replace("\r\n", ";\r\n");
            }
            if (Item.InspectorAllowedDropRegions != SelveRenInspectorAllowedDropRegions.Unknown)
            {
                bool isFirst = true;
                SelveRenInspectorAllowedDropRegions[] enumVals = (SelveRenInspectorAllowedDropRegions[])Enum.GetValues(typeof(SelveRenInspectorAllowedDropRegions));
                foreach( SelveRenInspectorAllowedDropRegions val in enumVals )
                {
                    if( val == SelveRenInspectorAllowedDropRegions.Unknown ) continue;
                    if ((Item.InspectorAllowedDropRegions & val) != val) continue;
                    if (isFirst)
                    {
                        preparation[n++] = itemName + ".InspectorAllowedDropRegions = SelveRenInspectorAllowedDropRegions." + val.ToString() + "\r\n";
                        isFirst = false;
                    }
                    else
                        preparation[n++] = "\t| SelveRenInspectorAllowedDropRegions." + val.ToString() + "\r\n";
                }
                preparation[n - 1] = preparation[n - 1].Replace("\r\n", ";\r\n");
            }
            // The three state permissions are written only when false.
            if (Item.IsHiddenStateAllowed == false)
                preparation[n++] = itemName + ".IsHiddenStateAllowed = false;\r\n";
            if (Item.IsNormalStateAllowed == false)
                preparation[n++] = itemName + ".IsNormalStateAllowed = false;\r\n";
            if (Item.IsMinimizedStateAllowed == false)
                preparation[n++] = itemName + ".IsMinimizedStateAllowed = false;\r\n";
            if (Item.UseOfficeThemeForBackground == true)
                preparation[n++] = itemName + ".UseOfficeThemeForBackground = true;\r\n";
            // Takes FullName of the form type, so the generated code needs a type named formName
            // in scope at the insertion point.
            preparation[n++] = itemName + ".FormClassName = typeof(" + formName + ").FullName;\r\n";
            // Registration comes last, so the generated code adds the item to FormsManager.Items
            // only after every setting line has run.
            preparation[n++] = "this.FormsManager.Items.Add(" + itemName + ");\r\n";
            preparation[n++] = "#endregion\r\n";
            preparation[n++] = "\r\n";
#endregion
        }

        /// <summary>
        /// Builds the Visual Basic counterpart with the same checks and order. It uses ' comments
        /// instead of #region, has no statement terminators, and continues multi-line statements
        /// with " _".
        /// </summary>
        internal void PrepareCodeVB()
        {
#region i18n
            string itemName = formName + "Item";
            // The header is a plain comment, and no closing marker is written at the end.
            preparation[n++] = "' " + formName + "\r\n";
            preparation[n++] = "' TODO: Use the " + itemName + " properties to configure the region's location, appearance and behavior.\r\n";
            preparation[n++] = "' See the \"The UI Mechanics\" chapter of the ObroVik Developer's Guide for more information.\r\n";
            preparation[n++] = itemName + " = new SelveRenFormsCollectionItem()\r\n";
            if (Item.ExplorerLayout != SelveRenExplorerLayout.Unknown)
                preparation[n++] = itemName + ".ExplorerLayout = SelveRenExplorerLayout." + Item.ExplorerLayout.ToString() + "\r\n";
            if (Item.ExplorerItemTypes != SelveRenExplorerItemTypes.UnknownItem)
            {
                bool isFirst = true;
                SelveRenExplorerItemTypes[] enumVals = (SelveRenExplorerItemTypes[])Enum.GetValues(typeof(SelveRenExplorerItemTypes));
                foreach( SelveRenExplorerItemTypes val in enumVals )
                {
                    if( val == SelveRenExplorerItemTypes.UnknownItem ) continue;
                    if ((Item.ExplorerItemTypes & val) != val) continue;
                    if (isFirst)
                    {
                        preparation[n++] = itemName + ".ExplorerItemTypes = SelveRenExplorerItemTypes.ol" + val.ToString() + "\r\n";
                        isFirst = false;
                    }
                    else
                    {
                        // Before each extra term is added, the previous line gets a " _"
                        // continuation, so no terminator fix is needed after the loop. For members
                        // P and Q this gives "...= SelveRenExplorerItemTypes.olP _" followed by "\tOr
                        // SelveRenExplorerItemTypes.olQ".
                        preparation[n - 1] = preparation[n - 1].Replace("\r\n", " _\r\n");
                        preparation[n++] = "\tOr SelveRenExplorerItemTypes.ol" + val.ToString() + "\r\n";
                    }
                }
            }
            if (Item.ExplorerMessageClass.Length > 0)
                preparation[n++] = itemName + ".ExplorerMessageClass = \"" + Item.ExplorerMessageClass + "\"\r\n";
            if (Item.InspectorLayout != SelveRenInspectorLayout.Unknown)
                preparation[n++] = itemName + ".InspectorLayout = SelveRenInspectorLayout." + Item.InspectorLayout.ToString() + "\r\n";
            if (Item.InspectorItemTypes != SelveRenInspectorItemTypes.Unknown)
            {
                bool isFirst = true;
                SelveRenInspectorItemTypes[] enumVals = (SelveRenInspectorItemTypes[])Enum.GetValues(typeof(SelveRenInspectorItemTypes));
                foreach( SelveRenInspectorItemTypes val in enumVals )
                {
                    if( val == SelveRenInspectorItemTypes.Unknown ) continue;
                    if ((Item.InspectorItemTypes & val) != val) continue;
                    if (isFirst)
                    {
                        preparation[n++] = itemName + ".InspectorItemTypes = SelveRenInspectorItemTypes.ol" + val.ToString() + "\r\n";
                        isFirst = false;
                    }
                    else
                    {
                        // Same continuation step as the explorer item types, so each Or line joins
                        // the assignment above it.
                        preparation[n - 1] = preparation[n - 1].Replace("\r\n", " _\r\n");
                        preparation[n++] = "\tOr SelveRenInspectorItemTypes.ol" + val.ToString() + "\r\n";
                    }
                }
            }
            if (Item.InspectorMode != (SelveRenInspectorMode.Read | SelveRenInspectorMode.Compose))
                switch (Item.InspectorMode) 
                {
                    case SelveRenInspectorMode.Read:
                        preparation[n++] = itemName + ".InspectorMode = SelveRenInspectorMode.Read\r\n";
                        break;
                    case SelveRenInspectorMode.Compose:
                        preparation[n++] = itemName + ".InspectorMode = SelveRenInspectorMode.Compose\r\n";
                        break;
                    default:
                        // VB form of the zero cast used by the C# generator.
                        preparation[n++] = itemName + ".InspectorMode = CType(0, SelveRenInspectorMode)\r\n";
                        break;
                }
            if (Item.InspectorMessageClass.Length > 0)
                preparation[n++] = itemName + ".InspectorMessageClass = \"" + Item.InspectorMessageClass + "\"\r\n";
            if (Item.FolderNames.Count > 0)
            {
                preparation[n++] = itemName + ".FolderNames.AddRange(New String() {\r\n";
                for (int i = 0; i < Item.FolderNames.Count; i++)
                {
                    string suffix = string.Empty;
                    if (i == Item.FolderNames.Count - 1)
                        suffix = "})";
                    else
                        suffix = ",";
                    // Each element first adds a continuation to the line before it, including the
                    // opening AddRange line. For folders A and B this gives "...AddRange(New
                    // String() { _", then "\t\"A\", _", then "\t\"B\"})".
                    preparation[n - 1] = preparation[n - 1].Replace("\r\n", " _\r\n");
                    // Backslashes are kept as they are, since VB string literals have no backslash
                    // escapes.
                    preparation[n++] = "\t\"" + Item.FolderNames[i] + "\"" + suffix + "\r\n";
                }
            }
            if (Item.DefaultRegionState != OBDELIXRegionState.Normal)
                switch (Item.DefaultRegionState)
                {
                    case OBDELIXRegionState.Hidden:
                        preparation[n++] = itemName + ".DefaultRegionState = OBDELIXRegionState.Hidden\r\n";
                        break;
                    case OBDELIXRegionState.Minimized:
                        preparation[n++] = itemName + ".DefaultRegionState = OBDELIXRegionState.Minimized\r\n";
                        break;
                }
            if (Item.Splitter != SelveRenSplitterBehavior.Standard)
                preparation[n++] = itemName + ".Splitter = SelveRenSplitterBehavior.None\r\n";
            if (Item.AlwaysShowHeader == true)
                preparation[n++] = itemName + ".AlwaysShowHeader = True\r\n";
            if (Item.CloseButton == true) 
                preparation[n++] = itemName + ".CloseButton = True\r\n";
            if (Item.IsDragDropAllowed == true)
                preparation[n++] = itemName + ".IsDragDropAllowed = True\r\n";
            if (Item.ExplorerAllowedDropRegions != SelveRenExplorerAllowedDropRegions.Unknown)
            {
                bool isFirst = true;
                SelveRenExplorerAllowedDropRegions[] enumVals = (SelveRenExplorerAllowedDropRegions[])Enum.GetValues(typeof(SelveRenExplorerAllowedDropRegions));
                foreach( SelveRenExplorerAllowedDropRegions val in enumVals )
                {
                    if( val == SelveRenExplorerAllowedDropRegions.Unknown ) continue;
                    if ((Item.ExplorerAllowedDropRegions & val) != val) continue;
                    if (isFirst)
                    {
                        preparation[n++] = itemName + ".ExplorerAllowedDropRegions = SelveRenExplorerAllowedDropRegions." + val.ToString() + "\r\n";
                        isFirst = false;
                    }
                    else
                    {
                        // Same continuation step as the item-type loops, applied to the
                        // drop-region flags.
                        preparation[n - 1] = preparation[n - 1].Replace("\r\n", " _\r\n");
                        preparation[n++] = "\tOr SelveRenExplorerAllowedDropRegions." + val.ToString() + "\r\n";
                    }
                }
            }
            if (Item.InspectorAllowedDropRegions != SelveRenInspectorAllowedDropRegions.Unknown)
            {
                bool isFirst = true;
                SelveRenInspectorAllowedDropRegions[] enumVals = (SelveRenInspectorAllowedDropRegions[])Enum.GetValues(typeof(SelveRenInspectorAllowedDropRegions));
                foreach( SelveRenInspectorAllowedDropRegions val in enumVals )
                {
                    if( val == SelveRenInspectorAllowedDropRegions.Unknown ) continue;
                    if ((Item.InspectorAllowedDropRegions & val) != val) continue;
                    if (isFirst)
                    {
                        preparation[n++] = itemName + ".InspectorAllowedDropRegions = SelveRenInspectorAllowedDropRegions." + val.ToString() + "\r\n";
                        isFirst = false;
                    }
                    else
                    {
                        preparation[n - 1] = preparation[n - 1].Replace("\r\n", " _\r\n");
                        preparation[n++] = "\tOr SelveRenInspectorAllowedDropRegions." + val.ToString() + "\r\n";
                    }
                }
            }
            if (Item.IsHiddenStateAllowed == false)
                preparation[n++] = itemName + ".IsHiddenStateAllowed = False\r\n";
            if (Item.IsNormalStateAllowed == false)
                preparation[n++] = itemName + ".IsNormalStateAllowed = False\r\n";
            if (Item.IsMinimizedStateAllowed == false)
                preparation[n++] = itemName + ".IsMinimizedStateAllowed = False\r\n";
            if (Item.UseOfficeThemeForBackground == true)
                preparation[n++] = itemName + ".UseOfficeThemeForBackground = True\r\n";
            // GetType is the VB counterpart of typeof and yields the same FullName.
            preparation[n++] = itemName + ".FormClassName = GetType(" + formName + ").FullName\r\n";
            preparation[n++] = "Me.FormsManager.Items.Add(" + itemName + ")\r\n";
            // A blank line ends the block. No #endregion is written, because none was opened.
            preparation[n++] = "\r\n";
#endregion
        }

#region IDisposable Members

        /// <summary>
        /// Nothing needs releasing here, since Show already disposes the dialog form on every exit.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
    #endregion
}
