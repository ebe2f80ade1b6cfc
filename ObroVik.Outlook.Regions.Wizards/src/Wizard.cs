/*
 * Reads the active project's language, host and version details in the constructor, then uses them
 * to add forms-manager connection code and class, and per-form code, to an Outlook add-in project.
 * Construction must succeed first, because every later method reads the project, language and host
 * strings it stores. PrepareFormsManager creates the forms-manager class. AddItem writes form code
 * only once a FormsManager variable exists, so the two run in that order. On non-Outlook hosts
 * both methods throw, unless the runtime type is one of the two SelveRen VSTO wizards, which pass
 * silently.
 */
namespace ObroVik
{
    using System;
    using EnvDTE;
    using System.Collections.Generic;

    /// <summary>
    /// Subclasses supply the COM utility type through GetUtilsType.
    /// </summary>
    internal abstract class Wizard
    {
        protected abstract Type GetUtilsType();

        internal DTE _application = null;
        internal Project _currentProject = null;
        internal ProjectItems _projectItems = null;
        internal OBDELIXProjectLang _lang = OBDELIXProjectLang.Unknown;
        /// <summary>
        /// appType, hostName, canonicalName, productGuid and officeVersion are filled by reference
        /// from the project file path in the constructor; appType is matched against "outlook" to
        /// pick the Outlook path.
        /// </summary>
        internal String appType = String.Empty;
        internal String hostName = String.Empty;
        internal String canonicalName = String.Empty;
        internal String productGuid = String.Empty;
        internal String officeVersion = String.Empty;
        internal String visualStudioVersion = String.Empty;

        public Wizard(DTE application)
        {
            if (this.CheckRegistered())
            {
                this._application = application;
                // GetCurrentProject returns null unless exactly one project is selected, and its
                // items are read below, so the wizard needs a single active project.
                this._currentProject = GetCurrentProject(this._application);
                if (this._currentProject == null)
                    throw new Exception("Select a single project in Solution Explorer.");
                this._projectItems = this._currentProject.ProjectItems;
                // Throws for any project kind other than C# or VB, which stops construction.
                this._lang = GetProjectKind(this._currentProject);
                // Raw version string, converted on each read by the VisualStudioVersion property.
                this.visualStudioVersion = ((_DTE)application).Version;
                VSTORegionsHelper.GetExtension(this._currentProject.FullName, ref this.appType, ref this.hostName, ref this.canonicalName, ref this.productGuid, ref this.officeVersion);
            }
            else
                System.Windows.Forms.MessageBox.Show("The product is not registered.", "ObroVik Regions for Microsoft Outlook and VSTO", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }

        public OutlookVersion OfficeVersion
        {
            get
            {
                // Parsed on every read from the string captured in the constructor; the result is
                // not cached.
                return VSTORegionsHelper.GetOfficeVersion(this.officeVersion);
            }
        }

        public VisualStudioVersion VisualStudioVersion
        {
            get
            {
                return VSTORegionsHelper.GetVisualStudioVersion(this.visualStudioVersion);
            }
        }

        public static Project GetCurrentProject(DTE application)
        {
            Project currentProject = null;
            if (application != null)
            {
                // ActiveSolutionProjects holds the projects selected in Solution Explorer; with
                // zero or several selected, the result stays null.
                Array allProjects = ((_DTE)application).ActiveSolutionProjects as System.Array;
                if (allProjects.Length == 1)
                {
                    currentProject = allProjects.GetValue(0) as Project;
                }
            }

            return currentProject;
        }

        public static OBDELIXProjectLang GetProjectKind(Project project)
        {
            OBDELIXProjectLang language = OBDELIXProjectLang.Unknown;
            if (project != null)
            {
                string projectKind = project.Kind;
                // Kind is a GUID string; upper-casing it lets it match the upper-case constants
                // whatever its case. A C++ project's kind falls to the default branch and throws,
                // listing both supported GUIDs.
                switch (projectKind.ToUpper())
                {
                    case NativeEnvDTEConsts.CSharpProjectKind: return OBDELIXProjectLang.CSharp;
                    case NativeEnvDTEConsts.VBProjectKind: return OBDELIXProjectLang.VB;
                    default: throw new Exception("Unsupported project type " + projectKind.ToUpper() +
                        "." + Environment.NewLine + "C# " + NativeEnvDTEConsts.CSharpProjectKind +
                        Environment.NewLine + "VB " + NativeEnvDTEConsts.VBProjectKind);
                }
            }
            // Reached only for a null project, giving Unknown.
            return language;
        }

        public bool CheckRegistered()
        {
            return true;
        }

        /// <summary>
        /// Creates an instance of the FormsManager.cs item
        /// </summary>
        public bool PrepareFormsManager()
        {
            if (this.CheckRegistered())
            {
                if (Globals.CompareOBDELIXStrings(this.appType, "outlook"))
                {
                    // Connection code is added before the existence check, so it runs even when a
                    // FormsManager variable already exists.
                    VSTORegionsHelper.AddConnectionCode(this._lang, this._currentProject, this.hostName, "FormsManager", this.canonicalName);

                    string fullPath = System.IO.Path.GetDirectoryName(this._currentProject.FullName);
                    string itemName = this._currentProject.Name;

                    // The class is rendered into the project folder and added, returning true,
                    // only when no FormsManager variable is found; otherwise the method ends with
                    // false.
                    if (!VSTORegionsHelper.ExistsVariable(this._lang, this._currentProject, this.hostName, "FormsManager", this.canonicalName, "FormsManager"))
                    {
                        ObroVik.FormsManagerClass.AddProjectItem(ObroVik.FormsManagerClass.RenderFormsManagerClassTemplate(_lang, fullPath, itemName, this._projectItems, false), this._projectItems, true);
                        return true;
                    }
                }
                else
                {
                    // The two SelveRen VSTO wizard types fall through and return false; any other
                    // type throws.
                    if (GetType() == typeof(SelveRenFormVSTOCSWizard) || GetType() == typeof(SelveRenFormVSTOVBWizard))
                    {
                    }
                    else
                        throw new Exception("Unsupported project type. This item can be added to an Outlook Add-in only.");
                }
            }
            else
                System.Windows.Forms.MessageBox.Show("The product is not registered.", "ObroVik Regions for Microsoft Outlook and VSTO", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

            return false;
        }

        /// <summary>
        /// Adds the code for a new form
        /// </summary>
        public void AddItem(string FormName, RegionWizard RegionWizard)
        {
            if (this.CheckRegistered())
            {
                if (Globals.CompareOBDELIXStrings(this.appType, "outlook"))
                {
                    string fullPath = System.IO.Path.GetDirectoryName(this._currentProject.FullName);
                    string itemName = this._currentProject.Name;

                    // Form code is written only if a FormsManager variable already exists in the
                    // host class, so PrepareFormsManager must run first; otherwise nothing is
                    // added.
                    if (VSTORegionsHelper.ExistsVariable(this._lang, this._currentProject, this.hostName, "FormsManager", this.canonicalName, "FormsManager"))
                    {
                        VSTORegionsHelper.AddNewItemCode(this._lang, this._currentProject, this.hostName, this.canonicalName, FormName, RegionWizard);
                    }
                }
                else
                {
                    if (GetType() == typeof(SelveRenFormVSTOCSWizard) || GetType() == typeof(SelveRenFormVSTOVBWizard))
                    {
                    }
                    else
                        throw new Exception("Unsupported project type. This item can be added to an Outlook Add-in only.");
                }
            }
            else
                System.Windows.Forms.MessageBox.Show("The product is not registered.", "ObroVik Regions for Microsoft Outlook and VSTO", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }

        /// <summary>
        /// Creates template Dictionary for this item
        /// </summary>
        public void CreateTemplate(ref Dictionary<string, string> replacementsDictionary)
        {
            String formtemplate = String.Empty;
            // Dictionary.Add throws if $formtemplate$ is already present, so this runs once per
            // dictionary; the value is always empty.
            replacementsDictionary.Add("$formtemplate$", formtemplate);
        }
    }

    /// <summary>
    /// Project-kind GUIDs for GetProjectKind, which checks only the C# and VB ones.
    /// </summary>
    internal class NativeEnvDTEConsts
    {
        public const string CSharpProjectKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        public const string VBProjectKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
        public const string VCProjectKind = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
        public const string JSharpProjectKind = "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}";
        public const string ChromeProjectKind = "{656346D9-4656-40DA-A068-22D5425D4639}";
    }
}
