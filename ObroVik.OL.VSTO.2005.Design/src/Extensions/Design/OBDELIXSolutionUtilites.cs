/*
 * Wraps the Visual Studio automation object that ADXXFormsItemDesigner.GetDTE supplies and drives
 * it through late-bound reflection calls. An instance captures the solution and the project of the
 * active document when it is built. It then uses them to save all files, copy a file into that
 * project, read or adjust a reference, and rewrite a setup project's text. The rewrite inserts
 * text blocks after named sections, then removes the project from the solution and adds it back.
 * Static members walk the code model of the first active solution project, recurse through project
 * items and namespaces, and pass each class element to an OnProcessClass callback, releasing the
 * COM objects they take in finally blocks.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using ObroVik.Extensions.Design;
using System.Runtime.InteropServices.ComTypes;
using System.Reflection;
using System.Diagnostics;

namespace ObroVik.Extensions.Design
{
    /// <summary>
    /// Instance state is filled once by the constructor from the DTE object. The static members
    /// fetch their own DTE object on each call and share no state with instances.
    /// </summary>
    class OBDELIXSolutionUtilites
    {
        /// <summary>
        /// Called once for each class code element that the code-model walk reaches. The argument
        /// is the late-bound code element, which the walk releases as soon as the callback returns,
        /// so a callback should not keep it.
        /// </summary>
        internal delegate void OnProcessClass(object processedClass);

        /// <summary>
        /// PreserveSig = false makes a failing HRESULT surface as a thrown exception instead of a
        /// return value. The path and help directory are marshalled as wide strings.
        /// </summary>
        [DllImport("oleaut32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        public static extern void RegisterTypeLib(ITypeLib ptlib, [MarshalAs(UnmanagedType.LPWStr)] String szFullPath, [MarshalAs(UnmanagedType.LPWStr)] String szHelpDir);

        /// <summary>
        /// With PreserveSig = false, a failure throws. The library is identified by GUID, major and
        /// minor version, locale id and system kind rather than by a loaded ITypeLib.
        /// </summary>
        [DllImport("oleaut32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        public static extern void UnRegisterTypeLib(ref Guid g, UInt16 wVerMajor, UInt16 wVerMinor, int LCID, System.Runtime.InteropServices.ComTypes.SYSKIND syskind);

        /// <summary>
        /// PreserveSig keeps its default here, so the HRESULT comes back as the int result and the
        /// caller must check it. The reserved argument is expected to be zero.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable prot);

        /// <summary>
        /// Returns the HRESULT as an int, like GetRunningObjectTable. The bind context comes back
        /// through the out parameter only on success.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int CreateBindCtx(int reserved, out IBindCtx ppbc);

        /// <summary>
        /// Solution object and its file path, set by SetSolution. If the DTE has no solution,
        /// solutionFile keeps its empty initial value.
        /// </summary>
        private object solution = null;
        private string solutionFile = String.Empty;
        /// <summary>
        /// Setup project object and the path of its project file, read by the setup text methods.
        /// Both OBDELIXSetupRemove and OBDELIXSetupAddMergeModule set the object to null after
        /// removing it from the solution.
        /// </summary>
        private object OBDELIXSetupProject = null;
        private String OBDELIXSetupProjectFile = String.Empty;
        /// <summary>
        /// Filled by SetCurrentProject only when the active document belongs to a project.
        /// Otherwise they keep their empty or null initial values.
        /// </summary>
        private String currentProjectName = String.Empty;
        private object currentProject = null;
        /// <summary>
        /// Project.Object of the current project, the language-level object whose References
        /// collection the reference methods use.
        /// </summary>
        private object currentProjectObject = null;
        /// <summary>
        /// Root automation object. Every late-bound call in the instance members starts from it or
        /// from objects reached through it.
        /// </summary>
        private object dteObj = null;

        /// <summary>
        /// GetDTE fills dteObj through its out parameter. When it yields null, no solution or
        /// project is captured, and the members that test DTEObj or currentProject return without
        /// doing anything.
        /// </summary>
        public OBDELIXSolutionUtilites()
        {
            ADXXFormsItemDesigner.GetDTE(out dteObj);
            if (dteObj != null)
            {
                // These run only here, so the solution and project held by the instance reflect
                // the IDE state at construction time, not at the time of later calls.
                SetSolution();
                SetCurrentProject();
            }
        }

        /// <summary>
        /// Name captured at construction. It stays empty when there was no active document or the
        /// document had no containing project.
        /// </summary>
        public string CurrentProjectName
        {
            get
            {
                return currentProjectName;
            }
        }

        /// <summary>
        /// The EnvDTE project that contains the active document, or null when no such project was
        /// found at construction.
        /// </summary>
        public object CurrentProject
        {
            get
            {
                return currentProject;
            }
        }
        public object CurrentProjectObject
        {
            get
            {
                return currentProjectObject;
            }
        }

        /// <summary>
        /// Runs the File.SaveAll command, but only when the command can be found and reports
        /// IsAvailable. Failures while looking it up are traced and leave saveall null, so nothing
        /// runs.
        /// </summary>
        private void SolutionSave()
        {
            if (DTEObj == null)
                return;
            Object saveall = null;
            try
            {
                Object commands = null;
                // Commands is read late-bound from the DTE object, with an empty argument array
                // for the property get.
                commands = DTEObj.GetType().InvokeMember("Commands",
                    BindingFlags.GetProperty, null, DTEObj, new Object[] { });

                if (commands != null)
                {
                    // Looks up the command by its canonical name. If Item throws, the catch below
                    // traces it and saveall stays null.
                    saveall = commands.GetType().InvokeMember("Item", BindingFlags.InvokeMethod,
                        null, commands, new Object[] { "File.SaveAll", -1 });
                }
            }
            catch (Exception e)
            {
                // The trace category is the type name joined to the method name, for example
                // OBDELIXSolutionUtilites.SolutionSave.
                Trace.WriteLine(e.Message, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            if (saveall != null)
            {
                // This read and the ExecuteCommand call below sit outside the try. Their
                // exceptions reach the caller, and OBDELIXSetupAddMergeModule catches them around
                // its call.
                bool available = Convert.ToBoolean(
                    saveall.GetType().InvokeMember("IsAvailable",
                    BindingFlags.GetProperty, null, saveall, new Object[] { }));
                if (available)
                {
                    // ExecuteCommand takes the command name and an argument string, which is empty
                    // here.
                    DTEObj.GetType().InvokeMember("ExecuteCommand",
                            BindingFlags.InvokeMethod, null, DTEObj, new Object[] { "File.SaveAll", "" });
                }
            }
        }

        /// <summary>
        /// Reads DTE.Solution and, when present, its FileName. A null Solution leaves solutionFile
        /// at its empty initial value.
        /// </summary>
        private void SetSolution()
        {
            if (DTEObj != null)
            {
                solution = DTEObj.GetType().InvokeMember("Solution", BindingFlags.GetProperty, null, DTEObj, new Object[] { });
                if (solution != null)
                    solutionFile = Convert.ToString(solution.GetType().InvokeMember("FileName", BindingFlags.GetProperty, null, solution, new Object[] { }));
            }
        }

        /// <summary>
        /// Follows ActiveDocument, then ProjectItem, then ContainingProject. A null at any link
        /// stops the chain and leaves the project fields as they were, which at construction means
        /// null and empty.
        /// </summary>
        private void SetCurrentProject()
        {
            Object activeDocument = null;
            Object projectItem = null;
            Object project = null;
            if (dteObj != null)
            {
                activeDocument = dteObj.GetType().InvokeMember("ActiveDocument", BindingFlags.GetProperty, null, dteObj, new Object[] { });
            }
            if (activeDocument != null)
            {
                projectItem = activeDocument.GetType().InvokeMember("ProjectItem", BindingFlags.GetProperty, null, activeDocument, new Object[] { });
            }
            if (projectItem != null)
            {
                // The late-bound ProjectItem is cast to the typed EnvDTE interface to read
                // ContainingProject directly.
                project = (projectItem as EnvDTE.ProjectItem).ContainingProject;
            }
            if (project != null)
            {
                currentProject = project;
                currentProjectName = (project as EnvDTE.Project).Name;
                // Project.Object is the project's language-specific automation object, used later
                // for References.
                currentProjectObject = (project as EnvDTE.Project).Object;
            }
        }

        /// <summary>
        /// Returns the project's FileName, or an empty string when the project is null or reading
        /// the property throws. The error is traced before returning.
        /// </summary>
        private String GetSetupProjectFile(Object project)
        {
            string setupProjectFile = String.Empty;
            if (project == null)
                return String.Empty;

            try
            {
                setupProjectFile = Convert.ToString(project.GetType().InvokeMember("FileName", BindingFlags.GetProperty, null, project, new Object[] { }));
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                setupProjectFile = String.Empty;
            }
            return setupProjectFile;
        }
        
        /// <summary>
        /// Drops the held references and clears the name and setup file path. It does not call
        /// ReleaseComObject on any of them.
        /// </summary>
        public void Dispose()
        {
            currentProject = null;
            solution = null;
            OBDELIXSetupProject = null;
            dteObj = null;
            currentProjectName = String.Empty;
            OBDELIXSetupProjectFile = String.Empty;
        }

        /// <summary>
        /// Exposes the DTE object captured in the constructor. After Dispose it returns null.
        /// </summary>
        public object DTEObj
        {
            get
            {
                return dteObj;
            }
        }
        #region New

        /// <summary>
        /// Fetches its own DTE object and reads ActiveSolutionProjects, the projects currently
        /// selected in the IDE. It returns the AssemblyName property of the first one. It returns
        /// an empty string when there is no DTE object, when the array is empty, or when reading
        /// the property fails.
        /// </summary>
        internal static string GetAssemblyName()
        {
            Object dteObj = null;
            ADXXFormsItemDesigner.GetDTE(out dteObj);
            if (dteObj != null)
            {
                Array activeSolutionProjects = dteObj.GetType().InvokeMember("ActiveSolutionProjects",
                    BindingFlags.GetProperty,
                    null,
                    dteObj,
                    null) as Array;

                // An empty selection ends the call before any project object is taken.
                if (activeSolutionProjects.Length == 0)
                    return String.Empty;

                object dte2Project = null;
                try
                {
                    // Only the first selected project is used, even if several are selected.
                    dte2Project = activeSolutionProjects.GetValue(0);
                    try
                    {
                        // Properties.Item throws when a project type has no AssemblyName property.
                        // The catch turns that into an empty result.
                        return Convert.ToString(((EnvDTE.Project)dte2Project).Properties.Item("AssemblyName").Value);
                    }
                    catch
                    {
                        return String.Empty;
                    }
                }
                finally
                {
                    // This finally runs after either return in the try has computed its value, so
                    // the project wrapper is released on both the success and the failure path.
                    if (dte2Project != null)
                    {
                        if (Marshal.IsComObject(dte2Project))
                        {
                            Marshal.ReleaseComObject(dte2Project);
                        }
                    }
                }

            }
            return String.Empty;
        }

        /// <summary>
        /// Walks the code model of the first active solution project and calls method once for each
        /// class element found. Nothing happens when there is no DTE object or no selected project.
        /// </summary>
        internal static void ProcessClasses(OnProcessClass method)
        {
            // If the DTE object is invalid then just return.
            Object dteObj = null;
            ADXXFormsItemDesigner.GetDTE(out dteObj);
            if (dteObj != null)
            {
                // Use ActiveSolutionProjects and iterate through the Project Items

                Array activeSolutionProjects = dteObj.GetType().InvokeMember("ActiveSolutionProjects",
                    BindingFlags.GetProperty,
                    null,
                    dteObj,
                    null) as Array;

                if (activeSolutionProjects.Length == 0)
                    return;

                object dte2Project = null;
                try
                {
                    dte2Project = activeSolutionProjects.GetValue(0);
                    // ProcessItems recurses through the project's items. Any exception it does not
                    // catch itself propagates out of ProcessClasses after the project wrapper is
                    // released.
                    ProcessItems(dte2Project, method);

                }
                finally
                {
                    if (dte2Project != null)
                    {
                        if (Marshal.IsComObject(dte2Project))
                        {
                            Marshal.ReleaseComObject(dte2Project);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Reads the element's Access property and converts it to vsCMAccess before invoking the
        /// callback. If that read throws, the callback is not reached and the exception propagates.
        /// Classes nested inside this class are not visited, because nothing here recurses into its
        /// members.
        /// </summary>
        internal static void ProcessClass(object _class, OnProcessClass method)
        {
            object parent = null;
            
            ADXXFormsItemDesigner.vsCMAccess eAcesss = (ADXXFormsItemDesigner.vsCMAccess)Convert.ToInt32(_class.GetType().InvokeMember("Access", BindingFlags.GetProperty, null, _class, null));

            try
            {
                // The caller owns _class and releases it after this returns, so the callback sees
                // a live object only for the duration of the call.
                method(_class);
            }
            finally
            {
                if (parent != null)
                {
                    if (Marshal.IsComObject(parent))
                    {
                        Marshal.ReleaseComObject(parent);
                    }
                }
            }

        }

        /// <summary>
        /// Enumerates a namespace's members. It recurses into nested namespaces and sends class
        /// elements to ProcessClass. Other member kinds are passed over. _namespace must be an
        /// EnvDTE.CodeNamespace, or the cast before the try throws.
        /// </summary>
        internal static void ProcessNamespace(object _namespace, OnProcessClass method)
        {
            int iMemCount;
            object members = null, memberCodeElements = null;
            String sNameSpaceFullName = ((EnvDTE.CodeNamespace)_namespace).FullName;
            try
            {
                members = ((EnvDTE.CodeNamespace)_namespace).Members;
                
                // Count is read once, and the loop uses the collection's 1-based indexing. For
                // example, Count = 3 visits Item(1), Item(2) and Item(3).
                iMemCount = ((EnvDTE.CodeElements)members).Count;
                for (int i = 1; i <= iMemCount; i++)
                {
                    // Reset on each pass so that, if Item fails, the finally block does not
                    // release the element from the previous pass a second time.
                    memberCodeElements = null;
                    try
                    {
                        try
                        {
                            
                            // Late-bound Item is tried first. If it throws, the typed
                            // CodeElements.Item is tried, and if that also throws, the member is
                            // skipped by leaving the element null.
                            memberCodeElements = members.GetType().InvokeMember("Item", BindingFlags.InvokeMethod,
                            null, members, new Object[] { i });
                            
                            
                        }
                        catch
                        {
                            try
                            {
                                memberCodeElements = ((EnvDTE.CodeElements)members).Item(i);
                            }
                            catch
                            {
                                memberCodeElements = null;
                            }
                        }
                        if (memberCodeElements != null)
                        {
                            // Kind comes back as a number and is cast to the designer's
                            // vsCMElement enum to choose the branch. Kinds other than namespace
                            // and class fall through the switch.
                            ADXXFormsItemDesigner.vsCMElement eElementKind = (ADXXFormsItemDesigner.vsCMElement)Convert.ToInt32(memberCodeElements.GetType().InvokeMember("Kind", BindingFlags.GetProperty, null, memberCodeElements, null));
                            switch (eElementKind)
                            {
                                case ADXXFormsItemDesigner.vsCMElement.vsCMElementNamespace:
                                    ProcessNamespace(memberCodeElements, method);
                                    break;
                                case ADXXFormsItemDesigner.vsCMElement.vsCMElementClass:
                                    ProcessClass(memberCodeElements, method);
                                    break;
                            }
                        }
                    }
                    finally
                    {
                        // Releases each member's wrapper even when the callback or a nested walk
                        // throws, so exceptions still propagate without leaking that wrapper.
                        if (memberCodeElements != null)
                            if (Marshal.IsComObject(memberCodeElements))
                                Marshal.ReleaseComObject(memberCodeElements);

                    }
                }

            }
            finally
            {
                // The Members collection is released last, after all its elements have been
                // handled.
                if (members != null)
                    if (Marshal.IsComObject(members))
                        Marshal.ReleaseComObject(members);
            }

        }
        
        /// <summary>
        /// rootObj can be a project or a project item, since both expose ProjectItems. Items with a
        /// FileCodeModel have their top-level code elements sent to ProcessNamespace or
        /// ProcessClass. Items without one, such as folders or files that are not code, are walked
        /// recursively.
        /// </summary>
        internal static void ProcessItems(object rootObj, OnProcessClass method)
        {
            int i, j, iCnt, memberCnt;
            object projectItem = null;
            object fileCodeModel = null;
            object codeElement = null;
            object codeElements = null;
            object itemContainer = null;

            try
            {
                // A null root returns at once. The finally block then sees a null itemContainer
                // and releases nothing.
                if (rootObj == null)
                {
                    return;
                }
                itemContainer = rootObj.GetType().InvokeMember("ProjectItems", BindingFlags.GetProperty, null, rootObj, null);
                if (itemContainer == null)
                {
                    return;
                }
                // Count is read once, and items are fetched by 1-based index from 1 to Count.
                iCnt = Convert.ToInt32(itemContainer.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, itemContainer, null));
                for (i = 1; i <= iCnt; i++)
                {
                    // Cleared on each pass so the finally block releases only the item fetched in
                    // this pass.
                    projectItem = null;
                    try
                    {
                        projectItem = itemContainer.GetType().InvokeMember("Item", BindingFlags.InvokeMethod,
                                        null, itemContainer, new object[] { i });
                        if (projectItem == null)
                        {
                            // A null item returns from the whole method, so any later items in
                            // this container are not visited. The finally blocks still release
                            // what is held.
                            return;
                        }
                        // FileCodeModel is null for items that carry no code model, which sends
                        // them to the recursive branch below.
                        fileCodeModel = projectItem.GetType().InvokeMember("FileCodeModel", BindingFlags.GetProperty, null, projectItem, null);
                        if (fileCodeModel == null)
                        {
                            try
                            {
                                // Errors inside a sub-container are swallowed so that one failing
                                // folder does not stop the walk over its siblings.
                                ProcessItems(projectItem, method);
                            }
                            catch { }
                            // continue still passes through the finally block, so this item's
                            // wrapper is released before the next index.
                            continue;
                        }
                        if (fileCodeModel != null)
                        {
                            // CodeElements here holds only the file's top-level elements. Deeper
                            // namespaces are reached through ProcessNamespace.
                            codeElements = fileCodeModel.GetType().InvokeMember("CodeElements", BindingFlags.GetProperty, null, fileCodeModel, null);
                            memberCnt = Convert.ToInt32(codeElements.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, codeElements, null));
                            for (j = 1; j <= memberCnt; j++)
                            {
                                codeElement = null;
                                try
                                {
                                    try
                                    {
                                        // Same two-step lookup as in ProcessNamespace: late-bound
                                        // Item first, then the typed call, and a null element if
                                        // both throw.
                                        codeElement = codeElements.GetType().InvokeMember("Item", BindingFlags.InvokeMethod,
                                        null, codeElements, new object[] { j });
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            codeElement = ((EnvDTE.CodeElements)codeElements).Item(j);
                                        }
                                        catch
                                        {
                                            codeElement = null;
                                        }
                                    }
                                    if (codeElement != null)
                                    {
                                        // Only namespace and class kinds are acted on. Any other
                                        // top-level element is released without a callback.
                                        ADXXFormsItemDesigner.vsCMElement eElementKind = (ADXXFormsItemDesigner.vsCMElement)Convert.ToInt32(codeElement.GetType().InvokeMember("Kind", BindingFlags.GetProperty, null, codeElement, null));
                                        switch (eElementKind)
                                        {
                                            case ADXXFormsItemDesigner.vsCMElement.vsCMElementNamespace:
                                                ProcessNamespace(codeElement, method);
                                                break;
                                            case ADXXFormsItemDesigner.vsCMElement.vsCMElementClass:
                                                ProcessClass(codeElement, method);
                                                break;
                                        }
                                    }
                                }
                                finally
                                {
                                    if (codeElement != null)
                                    {
                                        if (Marshal.IsComObject(codeElement))
                                        {
                                            Marshal.ReleaseComObject(codeElement);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            ProcessItems(projectItem, method);
                        }
                    }
                    finally
                    {
                        // Releases the element collection, the code model and the item in the
                        // reverse order of acquisition, whether the pass ended normally, by
                        // continue, or by an exception.
                        if (codeElements != null)
                        {
                            if (Marshal.IsComObject(codeElements))
                            {
                                Marshal.ReleaseComObject(codeElements);
                            }
                        }
                        if (fileCodeModel != null)
                        {
                            if (Marshal.IsComObject(fileCodeModel))
                            {
                                Marshal.ReleaseComObject(fileCodeModel);
                            }
                        }
                        if (projectItem != null)
                        {
                            if (Marshal.IsComObject(projectItem))
                            {
                                Marshal.ReleaseComObject(projectItem);
                            }
                        }
                    }
                }
            }
            finally
            {
                // The container taken from rootObj is released after all its items, including on
                // the early returns inside the try.
                if (itemContainer != null)
                {
                    if (Marshal.IsComObject(itemContainer))
                    {
                        Marshal.ReleaseComObject(itemContainer);
                    }
                }
            }

        }

        #endregion

        /// <summary>
        /// Scans the project's properties from 1 to Count for one named exactly DefaultNamespace, a
        /// case-sensitive comparison. It returns that property's value, or the project name if none
        /// matches. For example, a project named Addin1 with no such property yields Addin1.
        /// </summary>
        internal static string GetDefaultNameSpace(EnvDTE.Project project)
        {
            string NameSpaceName = project.Name;
            for (int i = 1; i <= project.Properties.Count; i++)
                if (project.Properties.Item(i).Name == "DefaultNamespace")
                {
                    // The value is cast straight to string, so a null property value makes the
                    // result null rather than falling back to the project name.
                    NameSpaceName = (string)project.Properties.Item(i).Value;
                    break;
                }
            return NameSpaceName;
        }
        /// <summary>
        /// Compares the project's Kind string with a fixed project-type GUID. Because the
        /// comparison is between Guid values, letter case and braces in Kind do not matter. A Kind
        /// that is not in GUID form makes the Guid constructor throw.
        /// </summary>
        private bool IsSetupProject(object project)
        {
            if (project == null)
                return false;
            
            Guid setupProjectid = new Guid("{54435603-DBB4-11D2-8724-00A0C9A8B90C}");
            Object kind = null;
            kind = project.GetType().InvokeMember("Kind", BindingFlags.GetProperty, null, project, new Object[] { });
            Guid projectKind = new Guid(kind.ToString());
            if (setupProjectid == projectKind)
                return true;
            return false;
        }

        internal void OBDELIXSetupAddAssemblyInGACFolder(string AssemblyFullPath)
        {
        }

        /// <summary>
        /// Reads the whole setup project file line by line and returns the text as a StringBuilder.
        /// Lines are rejoined with Environment.NewLine, and a line break follows the last line. An
        /// empty file yields an empty builder, not null. The file must exist, or the FileStream
        /// constructor throws before any reading.
        /// </summary>
        internal StringBuilder OBDELIXSetupToStringBuilder()
        {
            StringBuilder OBDELIXSetupProjectText = null;
            FileStream fileStream = null;

            // Opened for read and write with ReadWrite sharing, so an editor holding the file open
            // does not block the read.
            fileStream = new FileStream(OBDELIXSetupProjectFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                if (fileStream != null)
                {
                    // StreamReader picks the encoding from a byte-order mark if present, and
                    // otherwise reads UTF-8.
                    StreamReader streamReader = new StreamReader(fileStream);
                    StringWriter stringWriter = new StringWriter();
                    try
                    {
                        streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
                        while (streamReader.Peek() > -1)
                        {
                            stringWriter.WriteLine(streamReader.ReadLine());
                        }
                        // The builder returned here is the writer's own buffer. Closing the
                        // StringWriter afterwards leaves its contents readable.
                        OBDELIXSetupProjectText = stringWriter.GetStringBuilder();
                    }
                    finally
                    {
                        // Closing the reader also closes the underlying FileStream, so the outer
                        // Close that follows acts on a stream that is already closed.
                        if (streamReader != null)
                            streamReader.Close();
                        if (stringWriter != null)
                            stringWriter.Close();
                    }
                }
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
            return OBDELIXSetupProjectText;
        }

        /// <summary>
        /// Removes the setup project from the solution by the held object and drops the reference.
        /// The matching re-add is OBDELIXSetupAddNew, which writes the edited text and loads the
        /// file again.
        /// </summary>
        internal void OBDELIXSetupRemove()
        {
            // Remove the setup project from the solution
            solution.GetType().InvokeMember("Remove", BindingFlags.InvokeMethod, null, solution, new Object[] { OBDELIXSetupProject });
            OBDELIXSetupProject = null;
        }

        /// <summary>
        /// Builds an Entry block keyed by Key and inserts it just after the first brace that
        /// follows the first "Hierarchy" match, making it the first child of that section. For
        /// example, if that brace is at index 20, the text is inserted at 21. The text must contain
        /// a "Hierarchy" section followed by a brace, or the second IndexOf receives -1 and throws.
        /// </summary>
        internal static void OBDELIXSetupAddHierarchyText(ref StringBuilder SetupProject, string Key)
        {
            StringBuilder textEntry = new StringBuilder();
            textEntry.Append("\r\n\"Entry\"");
            textEntry.Append("\r\n{");
            textEntry.Append("\r\n\"MsmKey\" = \"8:" + Key + "\"");
            textEntry.Append("\r\n\"OwnerKey\" = \"8:_UNDEFINED\"");
            textEntry.Append("\r\n\"MsmSig\" = \"8:_UNDEFINED\"");
            textEntry.Append("\r\n}");
            // Positions are found in a string snapshot and then applied to the builder. This works
            // because nothing changes the builder between the two steps.
            string SetupProjectText = SetupProject.ToString();
            int index = SetupProjectText.IndexOf("\"Hierarchy\"", 0, StringComparison.OrdinalIgnoreCase);
            index = SetupProjectText.IndexOf("{", index, StringComparison.OrdinalIgnoreCase);
            SetupProject.Insert(index + 1, textEntry.ToString());
        }
        /// <summary>
        /// Adds a Hierarchy entry and a MergeModule block that share the same key, with the module
        /// path escaped through FileAsProjectText. The block goes right after the brace that opens
        /// the first "MergeModule" section.
        /// </summary>
        internal static void OBDELIXSetupAddMergeModuleText(ref StringBuilder SetupProject, string MergeModuleFile)
        {
            OBDELIXSetupAddHierarchyText(ref SetupProject, "_227F4577C45B4F52899E180B71E56F5B");
            // The snapshot is taken after the Hierarchy insert. A snapshot taken earlier would
            // give positions shifted by the length of the inserted entry, so the block would land
            // at the wrong place in the builder.
            string SetupProjectText = SetupProject.ToString();
            StringBuilder ModuleFileName = OBDELIXSolutionUtilites.FileAsProjectText(MergeModuleFile);
            StringBuilder textMergeModule = new StringBuilder();
            textMergeModule.Append("\r\n\"{CEE29DC0-9FBA-4B99-8D47-5BC643D9B626}:_227F4577C45B4F52899E180B71E56F5B\"");
            textMergeModule.Append("\r\n{");
            textMergeModule.Append("\r\n\"UseDynamicProperties\" = \"11:TRUE\"");
            textMergeModule.Append("\r\n\"IsDependency\" = \"11:FALSE\"");
            textMergeModule.Append("\r\n\"SourcePath\" = \"8:" + ModuleFileName.ToString() + "\"");
            textMergeModule.Append("\r\n    \"Properties\"");
            textMergeModule.Append("\r\n    {");
            textMergeModule.Append("\r\n        \"_4299D6A1B64E43D5B823A38FA2CC71EF.9F64E5CA9A0244F5A5816AE4151D0A07\"");
            textMergeModule.Append("\r\n        {");
            textMergeModule.Append("\r\n        \"Name\" = \"8:_4299D6A1B64E43D5B823A38FA2CC71EF.9F64E5CA9A0244F5A5816AE4151D0A07\"");
            textMergeModule.Append("\r\n        \"DisplayName\" = \"8:Module Retargetable Folder\"");
            textMergeModule.Append("\r\n        \"Description\" = \"8:\"");
            textMergeModule.Append("\r\n        \"Type\" = \"3:32769\"");
            textMergeModule.Append("\r\n        \"ContextData\" = \"8:_RetargetableFolder\"");
            textMergeModule.Append("\r\n        \"Attributes\" = \"3:6\"");
            textMergeModule.Append("\r\n        \"Setting\" = \"3:1\"");
            textMergeModule.Append("\r\n        \"UsePlugInResources\" = \"11:FALSE\"");
            textMergeModule.Append("\r\n        }");
            textMergeModule.Append("\r\n    }");
            textMergeModule.Append("\r\n\"LanguageId\" = \"3:1033\"");
            textMergeModule.Append("\r\n\"Exclude\" = \"11:FALSE\"");
            textMergeModule.Append("\r\n\"Folder\" = \"8:\"");
            textMergeModule.Append("\r\n\"Feature\" = \"8:\"");
            textMergeModule.Append("\r\n\"IsolateTo\" = \"8:\"");
            textMergeModule.Append("\r\n}");
            textMergeModule.Append("\r\n");
            // Requires a "MergeModule" section followed by a brace. Otherwise the second search
            // starts at -1 and throws.
            int index = SetupProjectText.IndexOf("\"MergeModule\"", 0, StringComparison.OrdinalIgnoreCase);
            index = SetupProjectText.IndexOf("{", index, StringComparison.OrdinalIgnoreCase);
            SetupProject.Insert(index + 1, textMergeModule.ToString());
        }

        /// <summary>
        /// Adds a Hierarchy entry and a File block for an assembly. AssemblyVersion is spliced into
        /// the display name and GACFolderKey goes into the Folder value. The Folder value links the
        /// file to a folder block by key, and OBDELIXSetupAddGACFolderText returns the key of the
        /// folder block it inserts.
        /// </summary>
        internal static void OBDELIXSetupAddAssemblyToGACFolderText(ref StringBuilder SetupProject, string AssemblyFile, string AssemblyVersion, string GACFolderKey)
        {
            OBDELIXSetupAddHierarchyText(ref SetupProject, "_6D0953CC67D14C928CE2AC5527E885FD");
            // Re-snapshot after the Hierarchy insert so the "File" position matches the current
            // builder contents.
            string SetupProjectText = SetupProject.ToString();
            StringBuilder FileName = OBDELIXSolutionUtilites.FileAsProjectText(AssemblyFile);
            StringBuilder textAssembly = new StringBuilder();
            textAssembly.Append("\r\n\"{9F6F8455-1EF1-4B85-886A-4223BCC8E7F7}:_6D0953CC67D14C928CE2AC5527E885FD\"");
            textAssembly.Append("\r\n{");
            textAssembly.Append("\r\n\"AssemblyRegister\" = \"3:1\"");
            textAssembly.Append("\r\n\"AssemblyIsInGAC\" = \"11:FALSE\"");
            textAssembly.Append("\r\n\"AssemblyAsmDisplayName\" = \"8:ObroVik.MSO.2005, Version=" + AssemblyVersion + ", Culture=neutral, PublicKeyToken=c20c070a1fc9a144, processorArchitecture=x86\"");
            textAssembly.Append("\r\n    \"ScatterAssemblies\"");
            textAssembly.Append("\r\n    {");
            textAssembly.Append("\r\n        \"_6D0953CC67D14C928CE2AC5527E885FD\"");
            textAssembly.Append("\r\n        {");
            textAssembly.Append("\r\n        \"Name\" = \"8:ObroVik.MSO.2005.dll\"");
            textAssembly.Append("\r\n        \"Attributes\" = \"3:512\"");
            textAssembly.Append("\r\n        }");
            textAssembly.Append("\r\n    }");
            textAssembly.Append("\r\n\"SourcePath\" = \"8:" + FileName.ToString() + "\"");
            textAssembly.Append("\r\n\"TargetName\" = \"8:\"");
            textAssembly.Append("\r\n\"Tag\" = \"8:\"");
            textAssembly.Append("\r\n\"Folder\" = \"8:" + GACFolderKey + "\"");
            textAssembly.Append("\r\n\"Condition\" = \"8:\"");
            textAssembly.Append("\r\n\"Transitive\" = \"11:FALSE\"");
            textAssembly.Append("\r\n\"Vital\" = \"11:TRUE\"");
            textAssembly.Append("\r\n\"ReadOnly\" = \"11:FALSE\"");
            textAssembly.Append("\r\n\"Hidden\" = \"11:FALSE\"");
            textAssembly.Append("\r\n\"System\" = \"11:FALSE\"");
            textAssembly.Append("\r\n\"Permanent\" = \"11:FALSE\"");
            textAssembly.Append("\r\n\"SharedLegacy\" = \"11:FALSE\"");
            textAssembly.Append("\r\n\"PackageAs\" = \"3:1\"");
            textAssembly.Append("\r\n\"Register\" = \"3:1\"");
            textAssembly.Append("\r\n\"Exclude\" = \"11:FALSE\"");
            textAssembly.Append("\r\n\"IsDependency\" = \"11:FALSE\"");
            textAssembly.Append("\r\n\"IsolateTo\" = \"8:\"");
            textAssembly.Append("\r\n}");
            // The quotes in the search text make it match only "File" itself, not longer names
            // that begin with File. The block is inserted right after the brace that follows that
            // match.
            int index = SetupProjectText.IndexOf("\"File\"", 0, StringComparison.OrdinalIgnoreCase);
            index = SetupProjectText.IndexOf("{", index, StringComparison.OrdinalIgnoreCase);
            SetupProject.Insert(index + 1, textAssembly.ToString());
        }
        /// <summary>
        /// Doubles every backslash so a path can sit inside the quoted values of the setup text.
        /// For example, C:\a\b.msm becomes C:\\a\\b.msm.
        /// </summary>
        internal static StringBuilder FileAsProjectText(string FileName)
        {
            StringBuilder InputFileName = new StringBuilder(FileName);
            InputFileName.Replace("\\", "\\\\");
            return InputFileName;
        }

        /// <summary>
        /// Inserts a GAC folder block, keyed by a fixed key, inside the first "Folder" occurrence
        /// that opens a section. It returns that key, or an empty string, with nothing inserted,
        /// when no such occurrence is found.
        /// </summary>
        internal static string OBDELIXSetupAddGACFolderText(ref StringBuilder SetupProject)
        {
            string SetupProjectText = SetupProject.ToString();
            StringBuilder textGacFolder = new StringBuilder();
            string GACFolderKey = "_62B7B7DDC8FE41AD8939BEB5B04E41AD";
            textGacFolder.Append("\r\n\"{B4CE2BB7-2D9F-4E14-A952-99DFEBF520A8}:" + GACFolderKey + "\"");
            textGacFolder.Append("\r\n{");
            textGacFolder.Append("\r\n\"Name\" = \"8:#1927\"");
            textGacFolder.Append("\r\n\"AlwaysCreate\" = \"11:FALSE\"");
            textGacFolder.Append("\r\n\"Condition\" = \"8:\"");
            textGacFolder.Append("\r\n\"Transitive\" = \"11:FALSE\"");
            textGacFolder.Append("\r\n\"Property\" = \"8:GAC\"");
            textGacFolder.Append("\r\n    \"Folders\"");
            textGacFolder.Append("\r\n        {");
            textGacFolder.Append("\r\n        }");
            textGacFolder.Append("\r\n}");

            // The first search begins at index + 1 = 1, so a match at position 0 is not
            // considered.
            int index = 0;
            int lastIndex = 0;
            do
            {
                // Property lines look like "Folder" = ..., where the equals sign sits 9 characters
                // after the match. That distance is not over 10, so the search moves on. A section
                // header is followed by a brace and nested lines before any equals sign, so its
                // distance exceeds 10 and ends the loop.
                index = SetupProjectText.IndexOf("\"Folder\"", index + 1, StringComparison.OrdinalIgnoreCase);
                lastIndex = SetupProjectText.IndexOf("=", index + 1, StringComparison.OrdinalIgnoreCase);
                if (lastIndex - index > 10)
                {
                    break;
                }
            } while (index != -1 & lastIndex != -1);
            if (index == -1 || lastIndex == -1)
                return String.Empty;
            // The block goes just inside the brace that opens the chosen Folder section.
            index = SetupProjectText.IndexOf("{", index, StringComparison.OrdinalIgnoreCase);
            SetupProject.Insert(index + 1, textGacFolder.ToString());

            return GACFolderKey;
        }

        /// <summary>
        /// Overwrites the setup project file with the builder's text, since FileMode.Create
        /// truncates an existing file, and then adds the file back to the solution. If writing
        /// throws, the stream is still closed, and AddFromFile is not reached.
        /// </summary>
        internal void OBDELIXSetupAddNew(StringBuilder SetupProject)
        {
            FileStream fileStreamNew = null;
            fileStreamNew = new FileStream(OBDELIXSetupProjectFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                // StreamWriter writes UTF-8 by default, and its Close also closes fileStreamNew,
                // so the Close in the finally block acts on a stream that is already closed.
                StreamWriter sr = new StreamWriter(fileStreamNew);
                sr.Write(SetupProject.ToString());
                sr.Close();
            }
            finally
            {
                if (fileStreamNew != null)
                    fileStreamNew.Close();
            }

            //Add the setup project back to the solution.
            solution.GetType().InvokeMember("AddFromFile", BindingFlags.InvokeMethod, null, solution, new Object[] { OBDELIXSetupProjectFile, false });
        }

        /// <summary>
        /// Looks up a reference of the current project by identity through References.Find and
        /// copies its Path and Version into the ref arguments. When there is no project object, no
        /// References collection, or no match, the caller's values are left unchanged. Exceptions
        /// from Find are not caught here.
        /// </summary>
        internal void CurrentProjectGetReferenceFile(string ReferenceDisplayName, ref string Path, ref string Version)
        {
            Object references = null;

            if (CurrentProjectObject != null)
            {
                try
                {
                    // A project object without a References property throws here. The catch treats
                    // that the same as having no references.
                    references = CurrentProjectObject.GetType().InvokeMember("References", BindingFlags.GetProperty, null, CurrentProjectObject, null);
                }
                catch
                {
                    references = null;
                }
            }
            if (references != null)
            {
                Object referenceObj = null;

                referenceObj = references.GetType().InvokeMember("Find", BindingFlags.InvokeMethod,
                        null, references, new Object[] { ReferenceDisplayName });

                if (referenceObj != null)
                {
                    Path = Convert.ToString(referenceObj.GetType().InvokeMember("Path", BindingFlags.GetProperty, null, referenceObj, new Object[] { }));
                    Version = Convert.ToString(referenceObj.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, referenceObj, new Object[] { }));
                }
            }
        }

        /// <summary>
        /// Inline form of the read, remove, edit, write and re-add sequence. It saves all files,
        /// reads the setup text, removes the project from the solution, inserts a Hierarchy entry
        /// and a MergeModule block for FullFileName, rewrites the file, and adds it back. It does
        /// nothing when no setup project is held.
        /// </summary>
        private void OBDELIXSetupAddMergeModule(string FullFileName)
        {
            if (OBDELIXSetupProject != null)
            {
                Exception exc;
                bool setupRemoved = false;

                try
                {
                    // Saving first writes pending editor changes to disk, so the text read below
                    // is current. A failure to save does not stop the sequence.
                    SolutionSave();
                }
                catch (Exception ex)
                {
                    exc = ex;
                }

                try
                {
                    FileStream fileStream = null;
                    FileStream fileStreamNew = null;
                    // Same whole-file read as OBDELIXSetupToStringBuilder, with lines rejoined by
                    // Environment.NewLine.
                    fileStream = new FileStream(OBDELIXSetupProjectFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                    StringBuilder OBDELIXSetupProjectText = null;
                    try
                    {
                        if (fileStream != null)
                        {
                            StreamReader streamReader = new StreamReader(fileStream);
                            StringWriter stringWriter = new StringWriter();
                            try
                            {
                                streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
                                while (streamReader.Peek() > -1)
                                {
                                    stringWriter.WriteLine(streamReader.ReadLine());
                                }
                                OBDELIXSetupProjectText = stringWriter.GetStringBuilder();
                            }
                            finally
                            {
                                if (streamReader != null)
                                    streamReader.Close();
                                if (stringWriter != null)
                                    stringWriter.Close();
                            }
                        }
                    }
                    finally
                    {
                        if (fileStream != null)
                            fileStream.Close();
                    }
                    // Remove the setup project from the solution
                    solution.GetType().InvokeMember("Remove", BindingFlags.InvokeMethod, null, solution, new Object[] { OBDELIXSetupProject });
                    OBDELIXSetupProject = null;
                    // From here until the re-add succeeds, the project is out of the solution. The
                    // flag lets the catch block know it must put the project back.
                    setupRemoved = true;

                    String OBDELIXSetupProjectTextString = OBDELIXSetupProjectText.ToString();
                    StringBuilder textMergeModule = new StringBuilder();
                    StringBuilder textEntry = new StringBuilder();
                    textEntry.Append("\r\n\"Entry\"");
                    textEntry.Append("\r\n{");
                    textEntry.Append("\r\n\"MsmKey\" = \"8:_227F4577C45B4F52899E180B71E56F5B\"");
                    textEntry.Append("\r\n\"OwnerKey\" = \"8:_UNDEFINED\"");
                    textEntry.Append("\r\n\"MsmSig\" = \"8:_UNDEFINED\"");
                    textEntry.Append("\r\n}");
                    int index = OBDELIXSetupProjectTextString.IndexOf("\"Hierarchy\"", 0, StringComparison.OrdinalIgnoreCase);
                    index = OBDELIXSetupProjectTextString.IndexOf("{", index, StringComparison.OrdinalIgnoreCase);
                    // Same Hierarchy insertion as OBDELIXSetupAddHierarchyText, with the merge
                    // module key fixed.
                    OBDELIXSetupProjectText.Insert(index + 1, textEntry.ToString());

                    // Re-snapshot so the "MergeModule" position below accounts for the entry just
                    // inserted.
                    OBDELIXSetupProjectTextString = OBDELIXSetupProjectText.ToString();
                    StringBuilder ModuleFileName = new StringBuilder(FullFileName);
                    // Backslashes are doubled as in FileAsProjectText, so the path survives inside
                    // the quoted value.
                    ModuleFileName.Replace("\\", "\\\\");
                    textMergeModule.Append("\r\n\"{CEE29DC0-9FBA-4B99-8D47-5BC643D9B626}:_227F4577C45B4F52899E180B71E56F5B\"");
                    textMergeModule.Append("\r\n{");
                    textMergeModule.Append("\r\n\"UseDynamicProperties\" = \"11:TRUE\"");
                    textMergeModule.Append("\r\n\"IsDependency\" = \"11:FALSE\"");
                    textMergeModule.Append("\r\n\"SourcePath\" = \"8:" + ModuleFileName.ToString() + "\"");
                    textMergeModule.Append("\r\n    \"Properties\"");
                    textMergeModule.Append("\r\n    {");
                    textMergeModule.Append("\r\n        \"_4299D6A1B64E43D5B823A38FA2CC71EF.9F64E5CA9A0244F5A5816AE4151D0A07\"");
                    textMergeModule.Append("\r\n        {");
                    textMergeModule.Append("\r\n        \"Name\" = \"8:_4299D6A1B64E43D5B823A38FA2CC71EF.9F64E5CA9A0244F5A5816AE4151D0A07\"");
                    textMergeModule.Append("\r\n        \"DisplayName\" = \"8:Module Retargetable Folder\"");
                    textMergeModule.Append("\r\n        \"Description\" = \"8:\"");
                    textMergeModule.Append("\r\n        \"Type\" = \"3:32769\"");
                    textMergeModule.Append("\r\n        \"ContextData\" = \"8:_RetargetableFolder\"");
                    textMergeModule.Append("\r\n        \"Attributes\" = \"3:6\"");
                    textMergeModule.Append("\r\n        \"Setting\" = \"3:1\"");
                    textMergeModule.Append("\r\n        \"UsePlugInResources\" = \"11:FALSE\"");
                    textMergeModule.Append("\r\n        }");
                    textMergeModule.Append("\r\n    }");
                    textMergeModule.Append("\r\n\"LanguageId\" = \"3:1033\"");
                    textMergeModule.Append("\r\n\"Exclude\" = \"11:FALSE\"");
                    textMergeModule.Append("\r\n\"Folder\" = \"8:\"");
                    textMergeModule.Append("\r\n\"Feature\" = \"8:\"");
                    textMergeModule.Append("\r\n\"IsolateTo\" = \"8:\"");
                    textMergeModule.Append("\r\n}");
                    textMergeModule.Append("\r\n");

                    index = OBDELIXSetupProjectTextString.IndexOf("\"MergeModule\"", 0, StringComparison.OrdinalIgnoreCase);
                    index = OBDELIXSetupProjectTextString.IndexOf("{", index, StringComparison.OrdinalIgnoreCase);
                    OBDELIXSetupProjectText.Insert(index + 1, textMergeModule.ToString());
                    //Write new file.
                    fileStreamNew = new FileStream(OBDELIXSetupProjectFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                    try
                    {
                        StreamWriter sr = new StreamWriter(fileStreamNew);
                        sr.Write(OBDELIXSetupProjectText.ToString());
                        sr.Close();
                    }
                    finally
                    {
                        if (fileStreamNew != null)
                            fileStreamNew.Close();
                    }
                    //Add the setup project back to the solution.
                    solution.GetType().InvokeMember("AddFromFile", BindingFlags.InvokeMethod, null, solution, new Object[] { OBDELIXSetupProjectFile, false });
                    // Cleared only after AddFromFile returns, so a failure in AddFromFile still
                    // triggers the recovery attempt below.
                    setupRemoved = false;
                }
                catch (Exception exception)
                {
                    exc = exception;
                    // If the project was already removed, tries to reload it from its file.
                    // Depending on where the failure happened, that file holds either the original
                    // text or the rewritten text. A failure of this reload is only traced.
                    if (setupRemoved)
                    {
                        try
                        {
                            solution.GetType().InvokeMember("AddFromFile", BindingFlags.InvokeMethod, null, solution, new Object[] { OBDELIXSetupProjectFile, false });
                        }
                        catch (Exception e)
                        {
                            Trace.WriteLine(e.Message);
                        }
                    }
                    // The error, whether from the read, the edit, the write or the re-add, is
                    // shown to the user instead of propagating.
                    MessageBox.Show(exc.Message);
                }

            }
        }

        /// <summary>
        /// Makes sure a file with the same name as FullFileName is among the current project's
        /// top-level items. If not, it copies the file beside the project file and adds the copy.
        /// All exceptions are traced and swallowed. For example, C:\src\Form1.cs with a project at
        /// D:\p\App.csproj is copied to D:\p\Form1.cs.
        /// </summary>
        internal void CurrentProjectCheckAndAddFile(string FullFileName)
        {
            try
            {
                if (DTEObj != null)
                {
                    bool fileFounded = false;
                    if (currentProject == null)
                        return;

                    Object projectItems = currentProject.GetType().InvokeMember("ProjectItems", BindingFlags.GetProperty, null, currentProject, new object[] { });
                    if (projectItems == null)
                        return;
                    int fileCnt = Convert.ToInt32(projectItems.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, projectItems, new Object[] { }));

                    string strProjectDir = String.Empty;
                    Object projectItem = null;
                    // Only the top-level ProjectItems are compared, so a same-named file inside a
                    // project folder is not seen and a second copy is added at the project root.
                    for (int i = 1; i <= fileCnt; i++)
                    {
                        projectItem = projectItems.GetType().InvokeMember("Item", BindingFlags.InvokeMethod,
                                        null, projectItems, new object[] { i });
                        if (projectItem == null)
                            return;
                        string fileName = Convert.ToString(projectItem.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, projectItem, new Object[] { }));
                        // Names are compared trimmed and case-insensitively, so " Form1.CS"
                        // matches form1.cs.
                        if (CompareOBDELIXStrings(fileName, Path.GetFileName(FullFileName)))
                        {
                            fileFounded = true;
                            break;
                        }
                    }
                    if (!fileFounded)
                    {
                        // The project's FileName is a full path, and its directory is where the
                        // copy is placed.
                        strProjectDir = Convert.ToString(currentProject.GetType().InvokeMember("FileName", BindingFlags.GetProperty, null, currentProject, new object[] { }));
                        strProjectDir = Path.GetDirectoryName(strProjectDir);
                        if (File.Exists(FullFileName))
                        {
                            String NewFileName = Path.Combine(strProjectDir, Path.GetFileName(FullFileName));
                            // An existing file at the destination is not overwritten, but it is
                            // still added to the project below.
                            if (!File.Exists(NewFileName))
                                File.Copy(FullFileName, NewFileName);
                            if (File.Exists(NewFileName))
                            {
                                projectItems.GetType().InvokeMember("AddFromFile", BindingFlags.InvokeMethod,
                                                    null, projectItems, new Object[] { NewFileName });
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Looks up an existing reference by ReferenceDisplayName and, if its SpecificVersion flag
        /// is set, turns the flag off. When Find returns null, nothing changes. Any exception is
        /// traced and swallowed.
        /// </summary>
        internal void CurrentProjectAddReference(string ReferenceFile, string ReferenceDisplayName)
        {
            try
            {
                Object references = null;
                if (CurrentProjectObject != null)
                {
                    try
                    {
                        references = CurrentProjectObject.GetType().InvokeMember("References", BindingFlags.GetProperty, null, CurrentProjectObject, null);
                    }
                    catch
                    {
                        references = null;
                    }
                }
                if (references != null)
                {
                    Object referenceObj = null;

                    referenceObj = references.GetType().InvokeMember("Find", BindingFlags.InvokeMethod,
                            null, references, new Object[] { ReferenceDisplayName });

                    if (referenceObj != null)
                    {
                        // SpecificVersion is written only when it is currently true, so a
                        // reference that already has it off is left untouched.
                        bool SpecificVersion = Convert.ToBoolean(referenceObj.GetType().InvokeMember("SpecificVersion", BindingFlags.GetProperty, null, referenceObj, new Object[] { }));
                        if (SpecificVersion)
                            referenceObj.GetType().InvokeMember("SpecificVersion", BindingFlags.SetProperty, null, referenceObj, new Object[] { false });
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }


        /// <summary>
        /// Returns true when both strings are equal after trimming, ignoring case under the
        /// invariant culture. For example, " Form1.CS" and "form1.cs" compare equal. Both arguments
        /// must be non-null, because Trim is called on each.
        /// </summary>
        public static bool CompareOBDELIXStrings(string str1, string str2)
        {
            if (String.Compare(str1.Trim(), str2.Trim(), true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return true;
            return false;
        }
    }
}
