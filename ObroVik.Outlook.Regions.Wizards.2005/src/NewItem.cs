/*
 * Implements a COM-visible item wizard that the IDE starts through Execute with context and custom
 * parameter arrays. The wizard finds the target project and picks a language from its kind. It
 * ensures a library reference, then renders numbered text templates into new source files, copies
 * them into the project and opens the designer. Template text holds [% name %] placeholders.
 * ProcessString hands each one to EvaluateFragment, which reads state that Execute stores in
 * fields (item name, directory, project kind, sub-namespace), so Execute must fill those fields
 * before any rendering. Errors go to a dialog whose Cancel button rethrows, and the COM
 * registration hooks add or remove a Control subkey under the class's CLSID key.
 */
using System;
using System.IO;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Globalization;

using EnvDTE;
using Microsoft.Win32;
using System.ComponentModel;

namespace ObroVik
{
    #region OBDELIXCode
    /// <summary>
    /// The fixed Guid and ProgId let the IDE create this class through COM by name. IWin32Window
    /// lets the instance serve as the owner of dialogs, using the IDE main window. The fields are
    /// filled by Execute and read by the rendering helpers afterwards, so a helper called before
    /// Execute only sees the default values.
    /// </summary>
    [Guid("ADE6F0D5-5555-406d-B0BF-F9879F000002"),
    ComVisible(true),
    ProgId("ADXXVSTOWizard2005.NewItem")]
    public sealed class NewItem : IDTWizard, IWin32Window
    {
        /// <summary>
        /// Stays empty until a project with the requested name is found. IsChrome and every kind
        /// switch compare the upper-cased form of this value against the kind GUID strings.
        /// </summary>
        private string _sProjectKind = string.Empty;
        private Project _currentProject = null;
        private DTE application;
        private string _sProjectname;
        private ProjectItems _projitems;
        /// <summary>
        /// Null when nothing is selected, when more than one item is selected, when the selection
        /// is a physical file, or when reading the selection throws. When it is set, new files are
        /// added under this item's ProjectItems instead of the collection passed by the IDE.
        /// </summary>
        private ProjectItem _selectedProjItem;
        /// <summary>
        /// Starts as the directory passed by the IDE. When the selected item is a physical folder,
        /// it is replaced by that folder's path, so the templates are written straight into the
        /// folder.
        /// </summary>
        private string _sNewItemDir;
        private string _sNewItemName;
        /// <summary>
        /// Derived from the item name by inserting ".Designer" before the extension. For example,
        /// "frmOne.cs" becomes "frmOne.Designer.cs".
        /// </summary>
        private string _sNewItemNameDesigner;
        
        private string _sLangInstallDir;
        /// <summary>
        /// Dotted path of the selected folder relative to the project directory, for example
        /// "Forms.Sub". The "namespace" placeholder appends it to the default namespace.
        /// </summary>
        private string _currentSubNameSpace;

        private OBDELIXProjectLang _lang;
        /// <summary>
        /// Stays false unless the IDE supplies a seventh context parameter.
        /// </summary>
        private bool _bRunSilent = false;
        private string _sTemplateFileControl = "";
        private string _sTemplateFileHTM = "";
        private string _sWizardName = "";
        /// <summary>
        /// The invariant culture makes the case-insensitive comparisons in CompareOBDELIXStrings
        /// behave the same whatever the user's locale is.
        /// </summary>
        private System.Globalization.CultureInfo wizardLocalization = System.Globalization.CultureInfo.InvariantCulture;
        /// <summary>
        /// Writes the exception message to the trace output, then shows the error dialog. If the
        /// user picks Cancel, the same exception is thrown again to the caller; any other button
        /// lets execution continue after the call.
        /// </summary>
        private void DoError(System.Exception e, object sender, string whereHappened)
        {
            string msg = "Error occured in " + whereHappened + " . See 'Details' section to get more detailed information about the error.";
            System.Diagnostics.Trace.WriteLine(e.Message, msg);
            if (ObroVik.OBDELIXExceptionManager.ShowDialog(string.Format("{0} error: ", sender.GetType().FullName), msg, e, MessageBoxButtons.OKCancel, MessageBoxIcon.Hand, ObroVik.OBDELIXExceptionManager.UserErrorDefaultButton.Button3) == DialogResult.Cancel)
                throw e;
        }
        /// <summary>
        /// Returns the IDE main window handle, which is only available once Execute has stored the
        /// DTE object in the application field.
        /// </summary>
        public IntPtr Handle
        {
            get { return application.MainWindow.HWnd; }
        }
        /// <summary>
        /// Depth-first search by name, compared case-insensitively. A project matches itself first.
        /// Otherwise each child item whose Object is itself a Project is searched in turn, which
        /// reaches projects nested inside solution folders. The first match in collection order
        /// wins, and null means no match in this subtree.
        /// </summary>
        public Project GetProject(Project project, string projectName)
        {
            if (project == null)
                return null;
            if (CompareOBDELIXStrings(project.Name, projectName))
                return project;
            Project result = null;
            if (project.ProjectItems != null)
            {
                // EnvDTE collections are indexed from 1, so the loop runs from 1 up to and
                // including Count.
                for (int i = 1; i <= project.ProjectItems.Count; i++)
                {
                    result = project.ProjectItems.Item(i).Object as Project;
                    if (result != null)
                    {
                        Project found = this.GetProject(result, projectName);
                        if (found != null)
                            return found;
                    }
                }
            }
            return null;
        }
        private static string obdelixAssembliesFolder = string.Empty;
        /// <summary>
        /// The lookup result is cached in the static field. While the field is empty, including
        /// after a failed lookup, each access reads the registry again.
        /// </summary>
        public static string OBDELIXAssembliesFolder
        {
            get
            {
                if (obdelixAssembliesFolder.Length == 0)
                {
                    RegistryKey obdelixAssemblyFolderKey = null;
                    try
                    {
                        try
                        {
                            // OpenSubKey returns null when any level of the path is missing, which
                            // leaves the key null. The catch below turns any other failure into a
                            // trace line.
                            obdelixAssemblyFolderKey =
                                Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\.NETFramework\\AssemblyFolders\\ObroVik 2010 for Microsoft Office and .NET");
                        }
                        catch (Exception x)
                        {
                            System.Diagnostics.Trace.WriteLine("obdelixAssemblyFolderKey exception: " + x.Message);
                        }
                        // Reports a missing key through the trace listeners. Execution then
                        // continues, and the folder stays empty.
                        System.Diagnostics.Trace.Assert(obdelixAssemblyFolderKey != null, "obdelixAssemblyFolderKey != null");
                        if (obdelixAssemblyFolderKey != null)
                            obdelixAssembliesFolder = (string)obdelixAssemblyFolderKey.GetValue(string.Empty);
                    }
                    finally
                    {
                        if (obdelixAssemblyFolderKey != null)
                            obdelixAssemblyFolderKey.Close();
                    }
                }
                return obdelixAssembliesFolder;
            }
        }
        public NewItem()
        {
        }
        #region IDTWizard Members
        /// <summary>
        /// True only for the Chrome project kind. Execute and EvaluateFragment skip all
        /// SolutionManager reference calls when this is true.
        /// </summary>
        private bool IsChrome
        {
            get
            {
                return _sProjectKind.ToUpper().CompareTo("{656346D9-4656-40DA-A068-22D5425D4639}") == 0;
            }
        }
        /// <summary>
        /// Entry point called by the IDE. ContextParams[0] selects the branch: one wizard-type GUID
        /// reads its parameters and reports failure, the other runs the new-item path, and any
        /// other value reports failure. Every exception is caught at the end, shown through
        /// OBDELIXExceptionManager and turned into wizardResultFailure.
        /// </summary>
        public void Execute(Object Application, IntPtr hwndOwner, ref Object[] ContextParams, ref Object[] CustomParams, ref wizardResult retval)
        {
            try
            {
                application = (DTE)Application;

                // 1. Auslesen von Context-Parametern
                string sWizardType = (string)ContextParams[0];
                // Prüfen ob es sich um einen Remoting- oder VSTO-basierten-Wizard handelt
                // Standard-Wizard
                if (String.Compare(sWizardType, "{0F90E1D0-4999-11D1-B6D1-00A0C90F2744}", true) == 0)
                {
                    // Controldateiname
                    string NewFolderFormname = (string)ContextParams[1];
                    // Wizarddateiname (htm/html)
                    string HTMLfilename = (string)ContextParams[2];

                    string TLIVersion = (string)ContextParams[3];
                    bool ClassCompleted = (bool)ContextParams[4];

                    string sWizardLocale = (string)ContextParams[5];

                    bool bCreateConnectionCode = (bool)ContextParams[6];

                    // This branch only reads its parameters and always reports failure.
                    retval = wizardResult.wizardResultFailure;
                }

                // Neue VSTO-basierte Wizards 
                else if (String.Compare(sWizardType, "{0F90E1D1-4999-11D1-B6D1-00A0C90F2744}", true) == 0)
                {
                    // The order of the context parameters is fixed: index 1 is the project name, 2
                    // the target ProjectItems, 3 the destination directory, 4 the file name with
                    // extension, 5 the language install directory and, when present, 6 the silent
                    // flag.
                    _sProjectname = (string)ContextParams[1];
                    _projitems = (ProjectItems)ContextParams[2];
                    _sNewItemDir = (string)ContextParams[3];
                    _sNewItemName = (string)ContextParams[4];
                    _sLangInstallDir = (string)ContextParams[5];
                    // Path.GetExtension keeps the leading dot, so "frmOne.vb" becomes "frmOne" +
                    // ".Designer" + ".vb".
                    _sNewItemNameDesigner = Path.GetFileNameWithoutExtension(_sNewItemName) + ".Designer" + Path.GetExtension(_sNewItemName);
                    // GetUpperBound(0) >= 6 means the array has at least seven elements. A
                    // six-element array keeps the default of false.
                    if (ContextParams.GetUpperBound(0) >= 6)
                        _bRunSilent = (bool)ContextParams[6];
                    try
                    {
                        //zur Ermittlung des von der SolutionExplorer gerade markierten Elements
                        if (application.SelectedItems != null)
                        {
                            // Only a single selection is used to choose the target container. A
                            // multiple selection leaves _selectedProjItem null.
                            if (application.SelectedItems.Count == 1)
                            {
                                SelectedItem selItem = application.SelectedItems.Item(1);
                                if (selItem.ProjectItem != null)
                                {
                                    _selectedProjItem = selItem.ProjectItem;
                                    if (_selectedProjItem != null)
                                    {
                                        // A physical file cannot serve as the container for new
                                        // items, so the selection is dropped and the files go to
                                        // the collection passed by the IDE.
                                        if (CompareOBDELIXStrings(_selectedProjItem.Kind, Constants.vsProjectItemKindPhysicalFile))
                                        {
                                            _selectedProjItem = null;
                                        }
                                    }
                                }
                            }   //application.ActiveWindow.SelectedItems.Count == 1
                        }   //application.ActiveWindow.SelectedItems
                    }
                    catch (System.Exception)
                    {
                        // Any failure while reading the selection is treated the same as having no
                        // selection.
                        _selectedProjItem = null;
                    }

                    // 2. Auslesen von Custom-Parametern
                    foreach (string uiargument in CustomParams)
                    {
                        // Each entry must have the form Key=Value and is split at the first '='
                        // only, so a value may itself contain '='. "WIZARD_NAME = ADXOLFOLDERFORM"
                        // gives the key "WIZARD_NAME" and the value "ADXOLFOLDERFORM". An entry
                        // without '=' aborts the whole run.
                        int iAssignmentPos = uiargument.IndexOf("=");
                        if (iAssignmentPos < 0)
                            throw new Exception("Bad parameter format. Expected [Key]=[Value]. Got\n\n" + uiargument);

                        // Keys are matched exactly and case-sensitively in the switch below, and
                        // unknown keys are ignored. Values pass through ProcessString before
                        // _sProjectKind is set, so any placeholders in them are resolved with the
                        // project kind still empty.
                        string parameter = uiargument.Substring(0, iAssignmentPos).Trim();
                        string argument = uiargument.Substring(iAssignmentPos + 1).Trim();

                        switch (parameter)
                        {
                            case "TEMPLATE_FILE_CONTROL":
                                _sTemplateFileControl = ProcessString(argument);
                                break;
                            case "TEMPLATE_FILE_HTM":
                                _sTemplateFileHTM = ProcessString(argument);
                                break;
                            case "WIZARD_NAME":
                                _sWizardName = ProcessString(argument);
                                break;
                        }
                    }
                    // Searches each top-level project, and the projects nested under it, and stops
                    // at the first match. If nothing matches, _sProjectKind stays empty and the
                    // switch below throws.
                    for (int iProject = 1; iProject <= application.Solution.Projects.Count; iProject++)
                    {
                        _currentProject = GetProject(application.Solution.Projects.Item(iProject), _sProjectname);
                        if (_currentProject != null)
                        {
                            _sProjectKind = _currentProject.Kind;
                            break;
                        }
                    }
                    // Maps the kind GUID to the language enum used by the helper calls. Any other
                    // kind, including an empty one, throws, so past this switch _sProjectKind is
                    // always one of the three listed GUIDs.
                    switch (_sProjectKind.ToUpper())
                    {
                        case "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}": // C#
                            _lang = OBDELIXProjectLang.CSharp;
                            break;
                        case "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}": // VB
                            _lang = OBDELIXProjectLang.VB;
                            break;
                        case "{656346D9-4656-40DA-A068-22D5425D4639}": // Chrome
                            _lang = OBDELIXProjectLang.Chrome;
                            break;
                        default:
                            {
                                throw new Exception("Unsupported project type " + _sProjectKind.ToUpper() + "." +
                                    Environment.NewLine + "C# {FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}" +
                                    Environment.NewLine + "VB {F184B08F-C81C-45F6-A57F-5ABD9991F28F}" +
                                    Environment.NewLine + "Chrome {656346D9-4656-40DA-A068-22D5425D4639}");
                            }
                    }
                    // Diagnostic text that only reaches the user through the unsupported-kind
                    // exception in the dispatch switch further down.
                    StringBuilder msg = new StringBuilder();
                    msg.Append(Environment.NewLine + "New SELVERENForm Wizard ...");
                    if (_sProjectKind == string.Empty)
                    {
                        msg.Append(Environment.NewLine + "Current project: " + _sProjectname + ".");
                        for (int iProject = 1; iProject <= application.Solution.Projects.Count; iProject++)
                        {
                            msg.Append(Environment.NewLine + "Project[" + iProject + "]: " + application.Solution.Projects.Item(iProject).Name + ".");
                        }
                        msg.Append(Environment.NewLine + "Current project kind: [not found]");
                    }
                    else
                    {
                        msg.Append(Environment.NewLine + "Current project kind: [" + _sProjectKind + "]");
                    }
                    // The language-specific automation object of the project that owns the target
                    // collection. SolutionManager uses it to list and add references.
                    object solutionProject = _projitems.ContainingProject.Object;
                    object references = null;
                    if (!IsChrome)
                        references = SolutionManager.GetReferences(solutionProject, IsChrome);

                    // Compares the whole trimmed first custom entry, not the parsed value. The
                    // comparison ignores case but not whitespace, so "WIZARD_NAME=ADXOLFOLDERFORM"
                    // without spaces matches none of the names tested in this method.
                    String wizardName = ((string)CustomParams[0]).Trim();
                    // add reference if missing
                    object regionsReference = null;
                    if (!IsChrome)
                    {
                        // Only the folder-form wizard looks up its library reference, and it adds
                        // the DLL when the reference is not already present.
                        if (CompareOBDELIXStrings(wizardName, "WIZARD_NAME = ADXOLFOLDERFORM"))
                        {
                            regionsReference = SolutionManager.FindReference(references, "ObroVik.Outlook.Regions", IsChrome);
                            if (regionsReference == null)
                                regionsReference = SolutionManager.AddReferenceToProject(solutionProject, "ObroVik.Outlook.Regions.dll", "ObroVik.Outlook.Regions", IsChrome);
                        }
                    }
                    string regionsName = string.Empty;
                    if (regionsReference != null)
                    {
                        regionsName = SolutionManager.ReferenceName(regionsReference, IsChrome);
                    }


                    // 3. Prüfen ob alle benötigten Informationen zum Erstellen eines Forms bzw. Tasks vorhanden sind
                    if (!IsChrome)
                    {
                        // For every other wizard name regionsReference is still null here. A
                        // recognised name therefore stops with a message about the missing
                        // manager, while an unrecognised name falls through with retval set to
                        // failure.
                        if (regionsReference == null)
                        {
                            retval = wizardResult.wizardResultFailure;
                            if (CompareOBDELIXStrings(wizardName, "WIZARD_NAME = ADXXXLFORM"))
                            {
                                throw new Exception("To add new Excel forms you should add an Excel Forms Manager to the add-in module");
                            }
                            else if (CompareOBDELIXStrings(wizardName, "WIZARD_NAME = ADXOLFOLDERFORM"))
                            {
                                throw new Exception("To add new Outlook forms you should add an Outlook Forms Manager to the add-in module");
                            }
                            else if (CompareOBDELIXStrings(wizardName, "WIZARD_NAME = ADXXWDFORM"))
                            {
                                throw new Exception("To add new Word forms you should add an Word Forms Manager to the add-in module");
                            }
                            else if (CompareOBDELIXStrings(wizardName, "WIZARD_NAME = ADXXPPFORM"))
                            {
                                throw new Exception("To add new PowerPoint task panes you should add an PowerPoint Task Panes Manager to the add-in module");
                            }
                        }
                    }

                    // 4. Einhängen der generierten Dateien in die VisualStudio IDE
                    bool oldVal = application.SuppressUI;
                    // Suppresses the IDE's own dialogs while files are added. The finally block
                    // restores the previous value even when an add method throws.
                    application.SuppressUI = true;
                    // Projektstruktur auslesen

                    try
                    {
                        ProjectItems selectedProjectItems = null;
                        if (_selectedProjItem != null)
                        {
                            selectedProjectItems = _selectedProjItem.ProjectItems;
                        }
                        // A selected item without a child collection falls back to the collection
                        // the IDE passed in.
                        if (selectedProjectItems == null)
                        {
                            selectedProjectItems = _projitems;
                        }

                        // Must run before any template is rendered, because the "namespace"
                        // placeholder reads _currentSubNameSpace.
                        _currentSubNameSpace = GetSubNameSpace(selectedProjectItems);
                        if (_selectedProjItem != null)
                        {
                            if (ProjectItemIsFolder(_selectedProjItem))
                            {
                                // For a physical folder, the first file name is the folder's own
                                // path. Templates are then rendered inside that folder rather than
                                // in the IDE-supplied directory.
                                _sNewItemDir = GetProjectItemFirstFileName(_selectedProjItem);
                            }
                        }
                        // The three cases match the kinds accepted by the language switch above.
                        // Only C# and VB pass the separate designer file name; the Chrome path
                        // renders a single file.
                        switch (_sProjectKind.ToUpper())
                        {
                            case "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}":
                                retval = AddItemToCSharpProject(_sProjectname,
                                selectedProjectItems, _sNewItemDir, _sNewItemName, _sNewItemNameDesigner, CustomParams);
                                break;
                            case "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}":
                                retval = AddItemToVBProject(_sProjectname,
                                selectedProjectItems, _sNewItemDir, _sNewItemName, _sNewItemNameDesigner, CustomParams);
                                break;
                            case "{656346D9-4656-40DA-A068-22D5425D4639}":
                                retval = AddItemToChromeProject(_sProjectname,
                                selectedProjectItems, _sNewItemDir, _sNewItemName, CustomParams);
                                break;
                            default:
                                {
                                    throw new Exception("Unsupported project type " + _sProjectKind.ToUpper() + "." +
                                        Environment.NewLine + "C# {FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}" +
                                        Environment.NewLine + "VB {F184B08F-C81C-45F6-A57F-5ABD9991F28F}" +
                                        Environment.NewLine + "Chrome {656346D9-4656-40DA-A068-22D5425D4639}" +
                                        Environment.NewLine + msg.ToString());
                                }
                        }

                        // Anzeigen des Control-Designers in VisualStudio
                        OpenDesigner(_currentProject, _sNewItemName);
                    }   // end try
                    finally
                    {
                        application.SuppressUI = oldVal;
                    }

                    // Registration code is inserted only after a successful add, and only when the
                    // project's extension information reports "outlook". The manager variable name
                    // is always "FormsManager".
                    if (retval == wizardResult.wizardResultSuccess)
                    {
                        string addinProject = string.Empty;
                        string namespaceS = string.Empty;
                        string managerType = string.Empty;
                        string managerVar = string.Empty;
                        string connect = string.Empty;
                        // GetExtension fills its ref arguments from the project file and returns
                        // false when it finds no extension information. In that case no connection
                        // code is added.
                        if (VSTORegionsHelper.GetExtension(_currentProject.FullName, ref addinProject, ref namespaceS, ref managerType, ref managerVar, ref connect))
                        {
                            if (Globals.CompareOBDELIXStrings(addinProject, "outlook"))
                            {
                                VSTORegionsHelper.AddConnectionCode(_lang, _currentProject, namespaceS, "FormsManager", managerType);

                            }
                        }

                        retval = wizardResult.wizardResultSuccess;
                    }
                }
                else
                {
                    retval = wizardResult.wizardResultFailure;
                }
            }
            catch (System.Exception e)
            {
                // The run ends with wizardResultFailure after the error has been shown.
                OBDELIXExceptionManager.DoError(e, this, "NewFolderFormWizard.Execute");
                retval = wizardResult.wizardResultFailure;
            }
        }
        #endregion

        /// <summary>
        /// Inspects only the top-level project items whose automation object is itself a Project.
        /// Inside such a project, the first child whose Name equals the new file's base name is
        /// opened in the designer and activated. A project with no children is matched on its own
        /// name instead. Exceptions are shown in a dialog and are rethrown only if the user picks
        /// Cancel.
        /// </summary>
        private void OpenDesigner(EnvDTE.Project currentProject, string _sNewItemName)
        {
            try
            {
                object obj = null;
                Project project = null;
                ProjectItems subitems = null;
                Window window = null;
                for (int i = 1; i <= currentProject.ProjectItems.Count; i++)
                {
                    obj = currentProject.ProjectItems.Item(i).Object;
                    project = obj as Project;

                    if (project != null)
                    {
                        subitems = project.ProjectItems;
                        if (subitems != null && subitems.Count > 0)
                        {
                            for (int x = 1; x <= subitems.Count; x++)
                            {
                                // The child's Name must equal the file name without its extension,
                                // ignoring case. For "frmOne.cs", that means an item named
                                // "frmOne".
                                if (CompareOBDELIXStrings(subitems.Item(x).Name, Path.GetFileNameWithoutExtension(_sNewItemName)))
                                {
                                    ProjectItem item = subitems.Item(x);
                                    window = item.Open(Constants.vsViewKindDesigner);
                                    window.Activate();
                                    break;
                                }
                            }
                        }
                        else if (CompareOBDELIXStrings(Path.GetFileNameWithoutExtension(currentProject.ProjectItems.Item(i).Name), Path.GetFileNameWithoutExtension(_sNewItemName)))
                        {
                            ProjectItem item = currentProject.ProjectItems.Item(i);
                            window = item.Open(Constants.vsViewKindDesigner);
                            window.Activate();
                            break;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                ObroVik.OBDELIXExceptionManager.DoError(e, this, "OpenDesigner");
            }
        }

        /// <summary>
        /// Proceeds only when the project's extension reports "outlook" and the wizard is the
        /// folder form. The method shows RegionWizard and, if the user confirms, adds a
        /// FormsManager class once per project. It then renders the code and designer files, opens
        /// the designer and inserts the registration code for the item. A declined dialog or a
        /// non-"outlook" project returns Cancel; any other combination returns Failure.
        /// </summary>
        private wizardResult AddItemToCSharpProject(string projectName, ProjectItems projectItems, string newItemDir, string newItemName, string newItemNameDesigner, Object[] customParams)
        {
            //newItemDir: itemFolderOne
            //newItemName: frmOne.cs

            String wizardName = ((string)customParams[0]).Trim();

            // add template code start

            Project currentProject = VSTORegionsHelper.GetCurrentProject(application);
            if (currentProject == null)
                throw new Exception("Select a single project in Solution Explorer.");

            string addinProject = string.Empty;
            string namespaceS = string.Empty;
            string managerType = string.Empty;
            string managerVar = string.Empty;
            string connect = string.Empty;

            if (VSTORegionsHelper.GetExtension(currentProject.FullName, ref addinProject, ref namespaceS, ref managerType, ref managerVar, ref connect))
            {
                if (Globals.CompareOBDELIXStrings(addinProject, "outlook"))
                {
                    if (CompareOBDELIXStrings(wizardName, "WIZARD_NAME = ADXOLFOLDERFORM"))
                    {
                        wizardResult bOK = wizardResult.wizardResultSuccess;
                        // The dialog is given the class name, that is the file name without its
                        // extension. The using block disposes it on every path, including the
                        // early return.
                        using (RegionWizard dialog = new RegionWizard(OBDELIXProjectLang.CSharp, OutlookVersion.v2003, VisualStudioVersion.v2008, System.IO.Path.GetFileNameWithoutExtension(newItemName)))
                        {
                            if (dialog.Show())
                            {
                                ProjectItem regionItem;
                                // Checks for an existing FormsManager variable so that the manager
                                // class file is added only once per project.
                                if (!VSTORegionsHelper.ExistsVariable(_lang, currentProject, namespaceS, "FormsManager", managerType, "FormsManager"))
                                {
                                    regionItem = FormsManagerClass.AddProjectItem(
                                        FormsManagerClass.RenderFormsManagerClassTemplate(_lang, newItemDir, projectName, projectItems, true), projectItems, false);
                                    regionItem.Open(EnvDTE.Constants.vsViewKindCode).Activate();
                                    bOK = wizardResult.wizardResultSuccess;
                                }
                                // The code file is added first, and its ProjectItem is the one
                                // opened in the designer. Both rendered files are passed to
                                // AddProjectItem with Activate false, so opening happens only
                                // here.
                                ProjectItem projitem = AddProjectItem(RenderTemplate(5102, newItemName, newItemDir, projectName, projectItems, '\''), projectItems, false);
                                AddProjectItem(RenderTemplate(51021, newItemNameDesigner, newItemDir, projectName, projectItems, '\''), projectItems, false);

                                projitem.Open(EnvDTE.Constants.vsViewKindDesigner).Activate();
                                bOK = wizardResult.wizardResultSuccess;

                                // The confirmed dialog is passed along, so the choices made in
                                // RegionWizard shape the inserted registration code.
                                VSTORegionsHelper.AddNewItemCode(_lang, currentProject, namespaceS, managerType, newItemName, dialog);
                            }
                            else
                                return wizardResult.wizardResultCancel;
                        }
                        return bOK;
                    }

                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("You can add this item only to a VSTO-based add-in project targeting Outlook.", "ObroVik Regions for Microsoft Outlook and VSTO", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return wizardResult.wizardResultCancel;
                }
            }
            return wizardResult.wizardResultFailure;
        }

        /// <summary>
        /// The Chrome path renders a single file per wizard name, with no designer file. Each of
        /// the four recognised names maps to its own template number, and the file is opened in the
        /// designer straight away. An unrecognised name returns Failure.
        /// </summary>
        private wizardResult AddItemToChromeProject(string projectName, ProjectItems projectItems, string newItemDir, string newItemName, object[] customParams)
        {
            //newItemDir: itemFolderOne
            //newItemName: frmOne
            string WIZARD_NAME = ((string)customParams[0]).Trim();

            // Step 4a: Source-Code-Dateien in die VisualStudio IDE einhängen
            if (CompareOBDELIXStrings(WIZARD_NAME, "WIZARD_NAME = ADXOLFOLDERFORM"))
            {
                AddProjectItem(RenderTemplate(5802, newItemName, newItemDir, projectName, projectItems, '@'), projectItems, true);
                return wizardResult.wizardResultSuccess;
            }
            if (CompareOBDELIXStrings(WIZARD_NAME, "WIZARD_NAME = ADXXXLFORM"))
            {
                AddProjectItem(RenderTemplate(6802, newItemName, newItemDir, projectName, projectItems, '@'), projectItems, true);
                return wizardResult.wizardResultSuccess;
            }
            if (CompareOBDELIXStrings(WIZARD_NAME, "WIZARD_NAME = ADXXWDFORM"))
            {
                AddProjectItem(RenderTemplate(7802, newItemName, newItemDir, projectName, projectItems, '@'), projectItems, true);
                return wizardResult.wizardResultSuccess;
            }
            if (CompareOBDELIXStrings(WIZARD_NAME, "WIZARD_NAME = ADXXPPFORM"))
            {
                AddProjectItem(RenderTemplate(8802, newItemName, newItemDir, projectName, projectItems, '@'), projectItems, true);
                return wizardResult.wizardResultSuccess;
            }

            return wizardResult.wizardResultFailure;
        }

        /// <summary>
        /// Same flow as the C# method, with the VB template numbers and separator.
        /// </summary>
        private wizardResult AddItemToVBProject(string projectName, ProjectItems projectItems, string newItemDir, string newItemName, string newItemNameDesigner, Object[] customParams)
        {
            //newItemDir: itemFolderOne
            //newItemName: frmOne
            String WIZARD_NAME = ((string)customParams[0]).Trim();

            // add template code start

            Project currentProject = VSTORegionsHelper.GetCurrentProject(application);
            if (currentProject == null)
                throw new Exception("Select a single project in Solution Explorer.");

            string addinProject = string.Empty;
            string namespaceS = string.Empty;
            string managerType = string.Empty;
            string managerVar = string.Empty;
            string connect = string.Empty;

            if (VSTORegionsHelper.GetExtension(currentProject.FullName, ref addinProject, ref namespaceS, ref managerType, ref managerVar, ref connect))
            {
                if (Globals.CompareOBDELIXStrings(addinProject, "outlook"))
                {
                    if (CompareOBDELIXStrings(WIZARD_NAME, "WIZARD_NAME = ADXOLFOLDERFORM"))
                    {
                        wizardResult bOK = wizardResult.wizardResultSuccess;
                        using (RegionWizard dialog = new RegionWizard(OBDELIXProjectLang.VB, OutlookVersion.v2003, VisualStudioVersion.v2008, System.IO.Path.GetFileNameWithoutExtension(newItemName)))
                        {
                            if (dialog.Show())
                            {
                                ProjectItem regionItem;
                                if (!VSTORegionsHelper.ExistsVariable(_lang, currentProject, namespaceS, "FormsManager", managerType, "FormsManager"))
                                {
                                    // The manager class is rendered into the same destination
                                    // directory as the new item and added to the same collection.
                                    regionItem = FormsManagerClass.AddProjectItem(
                                        FormsManagerClass.RenderFormsManagerClassTemplate(_lang, newItemDir, projectName, projectItems, true), projectItems, false);
                                    regionItem.Open(EnvDTE.Constants.vsViewKindCode).Activate();
                                    bOK = wizardResult.wizardResultSuccess;
                                }

                                ProjectItem projitem = AddProjectItem(RenderTemplate(5202, newItemName, newItemDir, projectName, projectItems, ';'), projectItems, false);
                                AddProjectItem(RenderTemplate(52021, newItemNameDesigner, newItemDir, projectName, projectItems, ';'), projectItems, false);

                                projitem.Open(EnvDTE.Constants.vsViewKindDesigner).Activate();
                                bOK = wizardResult.wizardResultSuccess;

                                VSTORegionsHelper.AddNewItemCode(_lang, currentProject, namespaceS, managerType, newItemName, dialog);

                            }
                            else
                                return wizardResult.wizardResultCancel;

                        }
                        return bOK;                        
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("You can add this item only to a VSTO-based add-in project targeting Outlook.", "ObroVik Regions for Microsoft Outlook and VSTO", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return wizardResult.wizardResultCancel;
                }
            }
            return wizardResult.wizardResultFailure;
        }

        /// <summary>
        /// Handles only the folder-form wizard name, rendering one file and opening it at once. Any
        /// other name returns Failure.
        /// </summary>
        private wizardResult AddItemToJSharpProject(string projectName, ProjectItems projectItems, string newItemDir, string newItemName, Object[] customParams)
        {
            //newItemDir: itemFolderOne
            //newItemName: frmOne
            String WIZARD_NAME = ((string)customParams[0]).Trim();

            // Step 4a: Source-Code-Dateien in die VisualStudio IDE einhängen
            if (CompareOBDELIXStrings(WIZARD_NAME, "WIZARD_NAME = ADXOLFOLDERFORM"))
            {
                AddProjectItem(RenderTemplate(5301, newItemName, newItemDir, projectName, projectItems, '\''), projectItems, true);
                return wizardResult.wizardResultSuccess;
            }
            return wizardResult.wizardResultFailure;
        }

        /// <summary>
        /// Returns the first path of the item, or an empty string for a null item or one with no
        /// files. A failing automation call is rethrown as a new exception whose message starts
        /// with this method's name.
        /// </summary>
        private string GetProjectItemFirstFileName(ProjectItem projectItem)
        {
            if (projectItem == null)
            {
                return string.Empty;
            }
            try
            {
                if (projectItem.FileCount > 0)
                {
                    return projectItem.get_FileNames(0);
                }
                return string.Empty;
            }
            catch (System.Exception e)
            {
                throw new System.Exception("GetProjectItemFirstFileName: " + e.Message);
            }
        }

        /// <summary>
        /// AddFromFileCopy copies the rendered file into the project. If the item's resulting path
        /// differs from the source path (compared ignoring case), the source was a temporary copy
        /// and is deleted. If the template was rendered directly at the project location, the two
        /// paths match and the file is kept. Errors go to the dialog, and null is returned.
        /// </summary>
        private ProjectItem AddProjectItem(string fileName, ProjectItems projectItems, bool Activate)
        {
            try
            {
                ProjectItem projectItem = null;

                projectItem = projectItems.AddFromFileCopy(fileName);

                // Löschen der temporären Dateien.
                // Falls die Datei nicht in dem Ordner sein wird, wo sie angefangen war wird die Datei gelöscht
                // Da die Datei nicht gelöscht werden darf muss der Name der Datei vorher gefetchtch werden
                // Wird der Name der Datei geändert darf er nicht gelöscht werden

                string projectItemFirstFileName = GetProjectItemFirstFileName(projectItem);
                bool bDelete = !this.CompareOBDELIXStrings(fileName, projectItemFirstFileName);
                if (bDelete == true)
                {
                    File.Delete(fileName);
                }

                if (Activate == true)
                    projectItem.Open(Constants.vsViewKindDesigner).Activate();

                return projectItem;
            }
            catch (System.Exception e)
            {
                DoError(this, e);
            }
            return null;
        }

        //Test ob das ProjectItem ein Folder ist
        private bool ProjectItemIsFolder(ProjectItem projectItem)
        {
            // A folder is recognised only by the physical-folder kind GUID of the item.
            return CompareOBDELIXStrings(projectItem.Kind, Constants.vsProjectItemKindPhysicalFolder);
        }

        // Ermittlung aller Subnamespaces von VisualStudio PRoject bis zum Project
        private string GetSubNameSpace(ProjectItems projectItems)
        {
            // Derives a dotted namespace from the folder that owns the collection. When the parent
            // is a Project rather than a ProjectItem, the cast yields null and the result is
            // empty. A parent that is not a physical folder also gives an empty result.
            try
            {
                string nameSpace = string.Empty;
                ProjectItem oProjItem = projectItems.Parent as ProjectItem;
                // Ausstiegsbdingung falsch ist es Solution Ebene vor dem Verlassen den Rest ableiten
                if (oProjItem == null)
                {
                    return nameSpace;
                }

                // Wenn der Vaterknoten ein Ordner (pwhysical) darstellt wird der Name angeliefert
                if (ProjectItemIsFolder(oProjItem))
                {
                    string ProjectItemPath = GetProjectItemFirstFileName(oProjItem);
                    string ProjectPath = System.IO.Path.GetDirectoryName(oProjItem.ContainingProject.FileName);
                    // The project directory is removed from the folder path. For a project in
                    // "...\P" and a folder path of "...\P\Forms\Sub\", the relative path is
                    // "\Forms\Sub\".
                    string relativePath = ProjectItemPath.Replace(ProjectPath, string.Empty);
                    string sClassNameSpace = relativePath.Replace(System.IO.Path.DirectorySeparatorChar, '.');
                    // After the separators become dots, ".Forms.Sub." remains. Removing the first
                    // character here and the last one below leaves "Forms.Sub".
                    sClassNameSpace = sClassNameSpace.Remove(0, 1);
                    // Entfernen des / am Ende
                    sClassNameSpace = sClassNameSpace.Remove(sClassNameSpace.Length - 1, 1);
                    return sClassNameSpace;
                }
                return string.Empty;
            }
            catch (System.Exception e)
            {
                throw new System.Exception("GetSubNameSpace: " + e.Message);
            }
        }

        /// <summary>
        /// Fetches the numbered template from TemplateGenerator and resolves the placeholders in
        /// each line through ProcessString. It writes the lines to destdir\newItemName and returns
        /// that full path, which AddProjectItem then copies into the project. An empty template or
        /// a caught error returns an empty string.
        /// </summary>
        private string RenderTemplate(int template, string newItemName, string destdir, string projectName, ProjectItems projectItems, char separator)
        {
            System.IO.FileStream strmDest = null;
            System.IO.StreamWriter strwrtDest = null;

            try
            {
                string defaultnamespace = projectName;

                for (int i = 1; i <= projectItems.ContainingProject.Properties.Count; i++)
                    if (projectItems.ContainingProject.Properties.Item(i).Name == "DefaultNamespace")
                    {
                        defaultnamespace = (string)projectItems.ContainingProject.Properties.Item(i).Value;
                        break;
                    }

                string className = System.IO.Path.GetFileNameWithoutExtension(newItemName);

                // The template number alone selects the content, and the file name only decides
                // where the output is written.
                string[] retval = TemplateGenerator.GetTemplate(template);

                // A template with no lines produces no file and an empty return value.
                if (retval.Length > 0)
                {
                    for (int i = 0; i < retval.Length; i++)
                    {
                        retval[i] = ProcessString(retval[i]);
                    }
                    // FileMode.Create overwrites an existing file of the same name.
                    strmDest = new System.IO.FileStream(System.IO.Path.Combine(destdir, newItemName), System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    strwrtDest = new System.IO.StreamWriter(strmDest);
                    for (int i = 0; i < retval.Length; i++)
                    {
                        strwrtDest.WriteLine(retval[i]);
                    }
                    strwrtDest.Close();
                    strmDest.Close();
                    return System.IO.Path.Combine(destdir, newItemName);
                }
            }
            catch (System.Exception e)
            {
                DoError(this, e);
                if (strwrtDest != null) strwrtDest.Close();
                if (strmDest != null) strmDest.Close();
            }

            return string.Empty;
        }

        /// <summary>
        /// Works like RenderTemplate, but the content comes from FormsManagerClass for C# or VB,
        /// chosen by the Outlook2003 flag. Any other language gets an empty array, so no file is
        /// written and an empty path is returned.
        /// </summary>
        private string RenderFormsManagerClassTemplate(OBDELIXProjectLang lang, string newItemName, string destdir, string projectName, ProjectItems projectItems, bool Outlook2003)
        {
            System.IO.FileStream strmDest = null;
            System.IO.StreamWriter strwrtDest = null;

            try
            {
                string defaultnamespace = projectName;

                for (int i = 1; i <= projectItems.ContainingProject.Properties.Count; i++)
                    if (projectItems.ContainingProject.Properties.Item(i).Name == "DefaultNamespace")
                    {
                        defaultnamespace = (string)projectItems.ContainingProject.Properties.Item(i).Value;
                        break;
                    }


                string className = System.IO.Path.GetFileNameWithoutExtension(newItemName);

                string[] retval;

                // Only C# and VB have a manager template. Chrome and every other value fall to the
                // empty default.
                switch (lang)
                {
                    case OBDELIXProjectLang.CSharp:
                        retval = FormsManagerClass.CSharpTemplate(Outlook2003);
                        break;
                    case OBDELIXProjectLang.VB:
                        retval = FormsManagerClass.VBTemplate(Outlook2003);
                        break;
                    default:
                        retval = new string[0];
                        break;
                }

                if (retval.Length > 0)
                {
                    for (int i = 0; i < retval.Length; i++)
                    {
                        retval[i] = ProcessString(retval[i]);
                    }
                    strmDest = new System.IO.FileStream(System.IO.Path.Combine(destdir, newItemName), System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    strwrtDest = new System.IO.StreamWriter(strmDest);
                    for (int i = 0; i < retval.Length; i++)
                    {
                        strwrtDest.WriteLine(retval[i]);
                    }
                    strwrtDest.Close();
                    strmDest.Close();
                    return System.IO.Path.Combine(destdir, newItemName);
                }
            }
            catch (System.Exception e)
            {
                DoError(this, e);
                if (strwrtDest != null) strwrtDest.Close();
                if (strmDest != null) strmDest.Close();
            }

            return string.Empty;
        }

        /// <summary>
        /// Replaces placeholders inside an open text document instead of a string. FindPattern
        /// moves ep to the start of "[%" and sets start just after it. A second search from start
        /// finds "%]", leaving afterblock at its beginning and end after it. The text between start
        /// and afterblock is the placeholder name. Any error is shown in a message box and returns
        /// Cancel.
        /// </summary>
        private wizardResult ProcessDocument(TextDocument td)
        {
            EditPoint ep = td.StartPoint.CreateEditPoint();
            EditPoint start = null;
            EditPoint end = null;
            EditPoint afterblock = null;
            try
            {
                TextRanges tr = null;
                // The loop ends when no further "[%" follows ep. A "[%" without a matching "%]"
                // aborts the whole document.
                while (ep.FindPattern("[%", 0, ref start, ref tr))
                {
                    afterblock = start.CreateEditPoint();
                    if (!afterblock.FindPattern("%]", 0, ref end, ref tr))
                        throw new System.Exception("Mismatched directive block! No end marker %] found.");

                    // Only the text between the two markers is read, and it is trimmed, so "[%
                    // filename %]" is evaluated as "filename".
                    string fragment = start.GetText(afterblock);
                    fragment = fragment.Trim();

                    string repl = EvaluateFragment(fragment);

                    // Vorherigen Platzhalter entfernen
                    ep.Delete(end);
                    // Neuen zusammengesetzten String einfügen
                    ep.Insert(repl);

                    // Cursor hinter den neuen String setzen
                    ep.MoveToPoint(end);
                }

                return wizardResult.wizardResultSuccess;
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.ToString());
                return wizardResult.wizardResultCancel;
            }
        }

        /// <summary>
        /// Each pass replaces the first "[%...%]" block with its evaluated text, and the loop
        /// repeats while any "[%" remains. For example, "namespace [% namespace %]" with default
        /// namespace "MyAddin" and sub-namespace "Forms" becomes "namespace MyAddin.Forms". A
        /// missing end marker is shown in the dialog and, unless the user cancels, the partly
        /// processed string is returned.
        /// </summary>
        private string ProcessString(string s)
        {
            try
            {
                while (s.IndexOf("[%") >= 0)
                {
                    int blockstart = s.IndexOf("[%"); // Mögliche Überprüfung Freistehende [% im Code kommen häufig vor
                    int blockbody = blockstart + "[%".Length;
                    // The end marker is searched from the beginning of the string, not from
                    // blockstart.
                    int blockend = s.IndexOf("%]");
                    int afterblock = blockend + "%]".Length;

                    if (blockend < 0)
                        throw new System.Exception("No end marker %] found in '" + s + "'!");

                    string fragment = s.Substring(blockbody, blockend - blockbody);
                    fragment = fragment.Trim();

                    // The replacement for an unknown name, "[Unknown fragment: ...]", contains no
                    // "[%", so it does not start another pass of the loop.
                    string repl = EvaluateFragment(fragment);

                    // Vorherigen Platzhalter entfernen
                    s = s.Remove(blockstart, afterblock - blockstart);
                    // Neuen zusammengesetzten String einfügen
                    s = s.Insert(blockstart, repl);
                }

                return s;
            }
            catch (System.Exception e)
            {
                DoError(e, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return s;
            }

        }

        /// <summary>
        /// Maps a trimmed placeholder name to its text. The switch is exact and case-sensitive.
        /// Values come from the fields set by Execute, from the project properties, or from the
        /// environment and the current user.
        /// </summary>
        private string EvaluateFragment(string fragment)
        {
            string retval = "";
            switch (fragment)
            {
                // Produces an import line only when the project references the interop assembly
                // under exactly that name. The form depends on the language: a using alias for C#,
                // an Imports alias for VB, nothing for the jsproj kind, and a comma, newline and
                // indented assembly name for Chrome. A Chrome project never has its references
                // read, so outlookReference stays null and the result is empty.
                case "outlookinterop":
                    {
                        object solutionProject = _projitems.ContainingProject.Object;
                        object references = null;
                        object outlookReference = null;
                        if (!IsChrome)
                            references = SolutionManager.GetReferences(solutionProject, IsChrome);
                        
                        if (!IsChrome)
                            outlookReference = SolutionManager.FindReference(references, "Microsoft.Office.Interop.Outlook", IsChrome);
                        
                        if (outlookReference != null)
                        {
                            string outlooksName = SolutionManager.ReferenceName(outlookReference, IsChrome);
                            if (CompareOBDELIXStrings(outlooksName, "Microsoft.Office.Interop.Outlook"))
                            {
                                switch (_sProjectKind.ToUpper())
                                {
                                    case "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}": // csproj
                                        retval = "using Outlook = Microsoft.Office.Interop.Outlook;";
                                        break;
                                    case "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}": // vbproj
                                        retval = "Imports Outlook = Microsoft.Office.Interop.Outlook";
                                        break;
                                    case "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}":  // jsproj
                                        retval = "";
                                        break;
                                    case "{656346D9-4656-40DA-A068-22D5425D4639}":  // chrome
                                        retval = "," +
                                             Environment.NewLine +
                                             "  Microsoft.Office.Interop.Outlook";
                                        break;
                                    default:
                                        throw new Exception("Unsupported project type " + _sProjectKind.ToUpper() + "." +
                                            Environment.NewLine + "C# {FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}" +
                                            Environment.NewLine + "VB {F184B08F-C81C-45F6-A57F-5ABD9991F28F}" +
                                            Environment.NewLine + "Chrome {656346D9-4656-40DA-A068-22D5425D4639}");
                                }                                
                            }
                        }
                        else
                            retval = string.Empty;
                    }
                    break;
                // C#, VB and Chrome all receive the same base class name, the jsproj kind receives
                // an empty string, and any other kind throws.
                case "parentclass":
                    switch (_sProjectKind.ToUpper())
                    {
                        case "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}": // C#
                            retval = @"ObroVik.OL.SelveRenForm";
                            break;
                        case "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}": // VB
                            retval = @"ObroVik.OL.SelveRenForm";
                            break;
                        case "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}":  // jsproj
                            retval = @"";
                            break;
                        case "{656346D9-4656-40DA-A068-22D5425D4639}": // chrome
                            retval = @"ObroVik.OL.SelveRenForm";
                            break;
                        default:
                            throw new Exception("Unsupported project type " + _sProjectKind.ToUpper() + "." +
                                Environment.NewLine + "C# {FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}" +
                                Environment.NewLine + "VB {F184B08F-C81C-45F6-A57F-5ABD9991F28F}" +
                                Environment.NewLine + "Chrome {656346D9-4656-40DA-A068-22D5425D4639}");
                    }
                    break;
                // These values all come from the item name and directory that Execute stored. For
                // "frmOne.cs", filename gives "frmOne.cs" and filenamebase gives "frmOne".
                case "fullfilename":
                    retval = Path.Combine(_sNewItemDir, _sNewItemName);
                    break;
                case "filename":
                    retval = Path.GetFileName(_sNewItemName);
                    break;
                case "filenamebase":
                    retval = Path.GetFileNameWithoutExtension(_sNewItemName);
                    break;
                case "directory":
                    retval = _sNewItemDir;
                    break;
                case "fullusername":
                    retval = GetFullName(Environment.UserDomainName + "\\" + Environment.UserName);
                    break;
                case "namespace":
                    // Joins the project's DefaultNamespace with the sub-namespace using a dot. Any
                    // exception is swallowed, so the result is empty if the property cannot be
                    // read.
                    try
                    {
                        Property prop = _projitems.ContainingProject.Properties.Item("DefaultNamespace") as Property;
                        retval = prop.Value as string;
                        if (_currentSubNameSpace.Length > 0)
                        {
                            retval = retval + "." + _currentSubNameSpace;
                        }
                    }
                    catch
                    {
                    }
                    break;
                case "domainname":
                    retval = Environment.UserDomainName;
                    break;
                case "username":
                    retval = Environment.UserName;
                    break;
                case "domainusername":
                    WindowsIdentity winIdentity = WindowsIdentity.GetCurrent();
                    retval = winIdentity.Name;
                    break;
                case "machinename":
                    retval = Environment.MachineName;
                    break;
                case "projectname":
                    retval = _sProjectname;
                    break;
                case "curdate":
                    // Formatted with the current thread culture's short date pattern, so the text
                    // depends on the user's settings.
                    retval = DateTime.Today.ToShortDateString();
                    break;
                default:
                    // The unknown name is written into the output so it remains visible in the
                    // generated file.
                    retval = "[Unknown fragment: " + fragment + "]";
                    break;
            }
            return retval;
        }

        private string GetFullName(string strLogin)
        {
            string strRetval = "";
            int i = strLogin.IndexOf('\\');
            if (i == -1)
                i = strLogin.IndexOf('@');
            String sDomain;
            String sUsername;
            if (i != -1)
            {
                sDomain = strLogin.Substring(0, i);
                sUsername = strLogin.Substring(i + 1);
            }
            else
            {
                sDomain = Environment.MachineName;
                sUsername = strLogin;
            }

            DirectoryEntry objDirEntry = null;
            //Using WindowsNT Directory services. Quite simple
            objDirEntry = new DirectoryEntry("WinNT://" + sDomain + "/" + sUsername);
            try
            {
                PropertyCollection pColl = objDirEntry.Properties;
                // A missing property value or a failing bind throws from here to the caller.
                object obRetVal = pColl["FullName"].Value;
                strRetval = obRetVal.ToString();
            }
            finally
            {
                objDirEntry.Dispose();
            }

            return strRetval;
        }

        /// <summary>
        /// Turns every schema validation event, warnings included, into an exception whose message
        /// is the severity followed by the text.
        /// </summary>
        private static void ValidationHandler(object sender, ValidationEventArgs args)
        {
            string s = args.Severity + " " + args.Message;
            throw new Exception(s);
        }

        /// <summary>
        /// Case-insensitive comparison under the invariant culture. Following String.Compare, two
        /// null strings compare as equal, and null against any string does not match.
        /// </summary>
        private bool CompareOBDELIXStrings(String str1, String str2)
        {
            if (String.Compare(str1, str2, true, wizardLocalization) == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Like the other DoError overload, but without the trace line, and its message names only
        /// the sender's type. Cancel rethrows the exception.
        /// </summary>
        private void DoError(object sender, System.Exception e)
        {
            string msg = "Error occured in the code of " + sender.GetType().Name + " . See 'Details' section to get more detailed information about the error.";
            if (ObroVik.OBDELIXExceptionManager.ShowDialog(string.Format("{0} error: the add-in installation has fired an exception. ", sender.GetType().FullName), msg, e, MessageBoxButtons.OKCancel, MessageBoxIcon.Hand, ObroVik.OBDELIXExceptionManager.UserErrorDefaultButton.Button3) == DialogResult.Cancel)
                throw e;
        }
        #region COM Registration Functions

        /// <summary>
        /// Called by the .NET COM registration for this type. It adds the Control subkey under the
        /// class's CLSID entry.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterFunction(Type t)
        {

            ComHelper.ControlRegister(t);
        }

        /// <summary>
        /// The counterpart of RegisterFunction, called when the type is unregistered. It removes
        /// the Control subkey again.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterFunction(Type t)
        {

            ComHelper.ControlUnregister(t);
        }
        #endregion

        /// <summary>
        /// Registry helpers for the COM hooks. Each one opens HKEY_CLASSES_ROOT\CLSID\{guid} for
        /// writing, and every failure is swallowed after the open keys are closed.
        /// </summary>
        internal class ComHelper
        {
            public static void ControlRegister(Type t)
            {
                //Get Class Registry Subkey
                RegistryKey key = null;

                RegistryKey ctrlKey = null;
                try
                {
                    // Guid.ToString gives the form without braces, so the braces are added to
                    // build the CLSID key name. If that key does not exist, nothing is created.
                    key = Registry.ClassesRoot.OpenSubKey("CLSID\\{" + t.GUID.ToString() + "}", true);
                    if (key != null)
                    {
                        //Add Control SubKey
                        ctrlKey = key.CreateSubKey("Control");
                        if (ctrlKey != null) ctrlKey.Close();
                        if (key != null) key.Close();
                    }
                }
                catch
                {
                    if (key != null) key.Close();
                    if (ctrlKey != null) ctrlKey.Close();
                }
            }
            public static void ControlUnregister(Type t)
            {
                //Get Class Registry Subkey
                RegistryKey key = null;

                try
                {
                    key = Registry.ClassesRoot.OpenSubKey("CLSID\\{" + t.GUID.ToString() + "}", true);
                    if (key != null)
                    {
                        // Passing false means a missing Control subkey raises no error, so
                        // unregistering twice does no harm.
                        key.DeleteSubKey("Control", false);
                        key.Close();
                    }

                }
                catch
                {
                    if (key != null) key.Close();
                }
            }
        }
    }
    #endregion
}
