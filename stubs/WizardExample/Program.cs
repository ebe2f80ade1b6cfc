// Example for the ObroVik region wizards (ObroVik.Outlook.Regions.Wizards, ObroVik.Outlook.Regions.Wizards.2005) without Visual Studio: it writes small VSTO
// Outlook add-in project folders and plays Visual Studio's part through the stand-in in stubs/VisualStudio, while
// Dialog answers the region wizard the way a user does. The wizard is a form, so run it under X:
//   xvfb-run -a mono stubs/WizardExample/bin/Debug/net48/WizardExample.exe [folder]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;
using ObroVik;
using VisualStudio;

namespace WizardExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string root = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "WizardExample"));
            if (Directory.Exists(root))
                Directory.Delete(root, true);

            Console.WriteLine("== 1. Add New Item, ObroVik region (.vsz wizard NewItem) on VSTO 2005 add-ins: two regions, then Cancel");
            foreach (bool vb in new[] { false, true })
            {
                string name = vb ? "OutlookAddInVB" : "OutlookAddIn2005";
                string project = VstoProject.Write(Path.Combine(root, name), name, vb, true);
                string ext = vb ? ".vb" : ".cs";
                Console.WriteLine("Region1" + ext + ": " + Host.AddNewItem(project, "Region1" + ext, Dialog.Sample()));
                Console.WriteLine("Region2" + ext + ": " + Host.AddNewItem(project, "Region2" + ext, new Dialog()));
                Console.WriteLine("Region3" + ext + " (Cancel): " + Host.AddNewItem(project, "Region3" + ext, new Dialog { Cancel = true }));
                PrintProject(project, "ThisApplication" + ext, "FormsManager" + ext);
            }

            Console.WriteLine("== 2. Add New Item, ObroVik region (VSTO item template, IWizard) on a VSTO 2010 add-in: two regions, then Cancel");
            string addIn = VstoProject.Write(Path.Combine(root, "OutlookAddIn"), "OutlookAddIn", false, false);
            Console.WriteLine("Region1: " + Host.AddTemplateItem(addIn, "Region1", Dialog.Sample()));
            Console.WriteLine("Region2: " + Host.AddTemplateItem(addIn, "Region2", new Dialog()));
            Console.WriteLine("Region3 (Cancel): " + Host.AddTemplateItem(addIn, "Region3", new Dialog { Cancel = true }));
            PrintProject(addIn, "ThisAddIn.cs", "FormsManager.cs");

            Console.WriteLine("== 3. Region code the wizard generates for the sample settings");
            foreach (OBDELIXProjectLang lang in new[] { OBDELIXProjectLang.CSharp, OBDELIXProjectLang.VB })
            {
                using (RegionWizard wizard = new RegionWizard(lang, OutlookVersion.v2010, ObroVik.VisualStudioVersion.v2010, "Region1"))
                {
                    Dialog.Sample().AnswerNext();
                    Console.WriteLine("-- " + lang + " (OK: " + wizard.Show() + ")");
                    Console.Write(string.Concat(wizard.CodeLines).Replace("\r\n", Environment.NewLine));
                }
            }

            Console.WriteLine("== 4. VSTORegionsHelper on the VSTO 2010 add-in");
            string appType = "", hostName = "", canonicalName = "", productGuid = "", officeVersion = "";
            VSTORegionsHelper.GetExtension(addIn, ref appType, ref hostName, ref canonicalName, ref productGuid, ref officeVersion);
            Console.WriteLine("extension: " + string.Join(", ", appType, hostName, canonicalName, productGuid, officeVersion));
            EnvDTE.Project opened = new Dte("10.0").Solution.AddFromFile(addIn);
            foreach (string member in new[] { "FormsManager", "Application", "CustomTaskPanes" })
                Console.WriteLine(member + ": variable " + VSTORegionsHelper.ExistsVariable(OBDELIXProjectLang.CSharp, opened, hostName, "FormsManager", canonicalName, member)
                    + ", property " + VSTORegionsHelper.ExistsProperty(OBDELIXProjectLang.CSharp, opened, hostName, "FormsManager", canonicalName, member));
            return 0;
        }

        private static void PrintProject(string projectFile, params string[] files)
        {
            XNamespace ns = XDocument.Load(projectFile).Root.Name.Namespace;
            Console.WriteLine("project items: " + string.Join(", ", XDocument.Load(projectFile).Descendants().Where(e => e.Name == ns + "Compile").Select(e => (string)e.Attribute("Include"))));
            Console.WriteLine("references: " + string.Join(", ", XDocument.Load(projectFile).Descendants(ns + "Reference").Select(e => ((string)e.Attribute("Include")).Split(',')[0])));
            foreach (string file in files)
                Console.WriteLine("-- " + file + Environment.NewLine + File.ReadAllText(Path.Combine(Path.GetDirectoryName(projectFile), file)).Replace("\r\n", Environment.NewLine));
        }
    }

    /// <summary>Visual Studio's part of Add New Item for the two kinds of item wizard.</summary>
    public static class Host
    {
        /// <summary>
        /// A .vsz item wizard: Visual Studio opens the project, creates the wizard (ProgID ADXXVSTOWizard2005.NewItem)
        /// and calls IDTWizard.Execute with the add-item context (project name, its items, the folder, the new
        /// item's name) and the .vsz's PARAM lines.
        /// </summary>
        public static wizardResult AddNewItem(string projectFile, string itemName, Dialog dialog)
        {
            Dte dte = new Dte("8.0");
            EnvDTE.Project project = dte.Solution.AddFromFile(projectFile);
            dte.Select(project);
            object[] context = { "{0F90E1D1-4999-11D1-B6D1-00A0C90F2744}", project.Name, project.ProjectItems, Path.GetDirectoryName(projectFile), itemName, string.Empty, false };
            object[] custom = { "WIZARD_NAME = ADXOLFOLDERFORM" };
            wizardResult result = wizardResult.wizardResultFailure;
            dialog.AnswerNext();
            new NewItem().Execute(dte, IntPtr.Zero, ref context, ref custom, ref result);
            return result;
        }

        /// <summary>The region item template's files, with the parameters Visual Studio replaces.</summary>
        private static readonly Dictionary<string, string> itemTemplate = new Dictionary<string, string>
        {
            { "$safeitemname$.cs", "namespace $rootnamespace$\r\n{\r\n    public partial class $safeitemname$ : ObroVik.OL.SelveRenForm\r\n    {\r\n        public $safeitemname$()\r\n        {\r\n            InitializeComponent();\r\n        }\r\n$formtemplate$    }\r\n}\r\n" },
            { "$safeitemname$.Designer.cs", "namespace $rootnamespace$\r\n{\r\n    partial class $safeitemname$\r\n    {\r\n        private void InitializeComponent()\r\n        {\r\n            this.Name = \"$safeitemname$\";\r\n        }\r\n    }\r\n}\r\n" },
        };

        /// <summary>
        /// A .vstemplate item with a WizardExtension: Visual Studio creates the IWizard, calls RunStarted with its
        /// DTE and the template parameters, adds each template file the wizard accepts (ShouldAddProjectItem) and
        /// the template's reference, opens the first file and calls RunFinished. Returns whether any file was added.
        /// </summary>
        public static bool AddTemplateItem(string projectFile, string itemName, Dialog dialog)
        {
            Dte dte = new Dte("10.0");
            EnvDTE.Project project = dte.Solution.AddFromFile(projectFile);
            dte.Select(project);
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "$safeitemname$", itemName },
                { "$rootnamespace$", (string)project.Properties.Item("DefaultNamespace").Value },
            };
            IWizard wizard = new SelveRenFormVSTOCSWizard();
            dialog.AnswerNext();
            wizard.RunStarted(dte, parameters, WizardRunKind.AsNewItem, new object[0]);
            EnvDTE.ProjectItem first = null;
            foreach (KeyValuePair<string, string> file in itemTemplate)
            {
                string path = Path.Combine(Path.GetDirectoryName(projectFile), Expand(file.Key, parameters));
                if (!wizard.ShouldAddProjectItem(path))
                    continue;
                File.WriteAllText(path, Expand(file.Value, parameters));
                EnvDTE.ProjectItem item = project.ProjectItems.AddFromFile(path);
                wizard.ProjectItemFinishedGenerating(item);
                first = first ?? item;
            }
            if (first != null)
            {
                // The template's <References> entry: the runtime assembly, added when missing.
                References references = ((VSProject)project.Object).References;
                if (references.Find("ObroVik.Outlook.Regions") == null)
                    references.Add("ObroVik.Outlook.Regions.dll");
                wizard.BeforeOpeningFile(first);
                first.Open(EnvDTE.Constants.vsViewKindDesigner).Activate();
            }
            wizard.RunFinished();
            return first != null;
        }

        private static string Expand(string text, Dictionary<string, string> parameters)
        {
            return parameters.Aggregate(text, (t, p) => t.Replace(p.Key, p.Value));
        }
    }
}
