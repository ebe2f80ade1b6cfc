/*
 * Renders and adds the FormsManager item: the part of the add-in's host class (ThisAddIn, or
 * ThisApplication in an Outlook 2003 project) that declares the FormsManager field which the
 * connection code of VSTORegionsHelper assigns in the startup method, and the
 * FormsManager_OnInitialize handler into which AddNewItemCode inserts each region's item code.
 * The templates keep the [% namespace %] placeholder; the render puts the project's default
 * namespace in its place.
 */
namespace ObroVik
{
    using System;
    using System.IO;
    using EnvDTE;

    internal class FormsManagerClass
    {
        /// <summary>
        /// Writes FormsManager.cs or FormsManager.vb into destdir and returns its full path. Any
        /// language other than C# and VB writes nothing and returns an empty string.
        /// </summary>
        public static string RenderFormsManagerClassTemplate(OBDELIXProjectLang lang, string destdir, string projectName, ProjectItems projectItems, bool Outlook2003)
        {
            string defaultnamespace = projectName;
            for (int i = 1; i <= projectItems.ContainingProject.Properties.Count; i++)
                if (projectItems.ContainingProject.Properties.Item(i).Name == "DefaultNamespace")
                {
                    defaultnamespace = (string)projectItems.ContainingProject.Properties.Item(i).Value;
                    break;
                }

            string[] lines;
            string fileName;
            switch (lang)
            {
                case OBDELIXProjectLang.CSharp:
                    lines = CSharpTemplate(Outlook2003);
                    fileName = Path.Combine(destdir, "FormsManager.cs");
                    break;
                case OBDELIXProjectLang.VB:
                    lines = VBTemplate(Outlook2003);
                    fileName = Path.Combine(destdir, "FormsManager.vb");
                    break;
                default:
                    return string.Empty;
            }
            using (StreamWriter writer = new StreamWriter(fileName, false))
            {
                for (int i = 0; i < lines.Length; i++)
                    writer.WriteLine(lines[i].Replace("[% namespace %]", defaultnamespace));
            }
            return fileName;
        }

        /// <summary>
        /// Copies the rendered file into the project. A source that is not where the item ended up
        /// was a temporary copy and is deleted; Activate opens the new item in the code view.
        /// </summary>
        public static ProjectItem AddProjectItem(string fileName, ProjectItems projectItems, bool Activate)
        {
            ProjectItem projectItem = projectItems.AddFromFileCopy(fileName);
            if (!Globals.CompareOBDELIXStrings(fileName, projectItem.get_FileNames(0)))
                File.Delete(fileName);
            if (Activate)
                projectItem.Open(Constants.vsViewKindCode).Activate();
            return projectItem;
        }

        /// <summary>
        /// The host class of an Outlook 2003 add-in is ThisApplication; later ones use ThisAddIn.
        /// </summary>
        public static string[] CSharpTemplate(bool Outlook2003)
        {
            return new string[] {
                "using System;",
                "using ObroVik.OL;",
                "using ObroVik.Extensions;",
                "",
                "namespace [% namespace %]",
                "{",
                "    public partial class " + (Outlook2003 ? "ThisApplication" : "ThisAddIn"),
                "    {",
                "        private ObroVik.OL.SelveRenFormsManager FormsManager;",
                "",
                "        private void FormsManager_OnInitialize()",
                "        {",
                "        }",
                "    }",
                "}" };
        }

        /// <summary>
        /// VB connection code assigns the field without wiring the event, so the field is declared
        /// WithEvents and the handler uses a Handles clause. VSTO VB projects put the host class in
        /// the root namespace, so no namespace block is written.
        /// </summary>
        public static string[] VBTemplate(bool Outlook2003)
        {
            return new string[] {
                "Imports ObroVik.OL",
                "Imports ObroVik.Extensions",
                "",
                "Partial Public Class " + (Outlook2003 ? "ThisApplication" : "ThisAddIn"),
                "",
                "    Private WithEvents FormsManager As ObroVik.OL.SelveRenFormsManager",
                "",
                "    Private Sub FormsManager_OnInitialize() Handles FormsManager.OnInitialize",
                "    End Sub",
                "",
                "End Class" };
        }
    }
}
