/*
 * Writes and removes the form region item wizard files for one IDE version: the launcher (.vsz)
 * that starts the NewItem wizard by its ProgID, and the two listings (.vsdir) that show the item in
 * the add-item dialog, one in the Outlook items folder and one in the folder above it. Folders come
 * from VSADXPaths for C# and VB, texts from SELVERENWizardGenerator; a language with no registered
 * items folder for the version is skipped. The VSTO wizards also write an item template
 * (.vstemplate with its two source files) in the user item-template folder of each language, in
 * the template group (Consts.TemplateGroupID) that Macroses.InstallVSTO adds to the VSTO project
 * types; its wizard extension is the region wizard of ObroVik.Outlook.Regions.Wizards.
 */
using System.IO;

namespace ObroVik.OL
{
    internal class WizardInstaller
    {
        /// <summary>
        /// ProgID of the IDTWizard (NewItem) that the launcher names on its Wizard= line.
        /// </summary>
        internal static string WizardProgID = "ADXXVSTOWizard2005.NewItem";
        /// <summary>
        /// VS package whose resources give the VSTO listings their icon (see RegisrtyPackage2005).
        /// </summary>
        internal static string PackageGuid = "{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}";

        /// <summary>
        /// args[4] and args[5] of the Wizards step fill the icon fields of each listing entry: the
        /// file the icon is read from and the icon's id in it.
        /// </summary>
        internal static void CreateOLWizards(string index, string wzOLAddinsFile, string wzOLSetupFile)
        {
            WriteWizards(index, wzOLAddinsFile, wzOLSetupFile);
        }

        internal static void CreateVSTOWizards(string index)
        {
            WriteWizards(index, PackageGuid, "0");
            for (int lang = 1; lang <= 2; lang++)
            {
                string folder = TemplateFolder(index, lang);
                if (folder == string.Empty)
                    continue;
                string ext = (lang == 1) ? ".cs" : ".vb";
                System.Type wizard = (lang == 1) ? typeof(ObroVik.SelveRenFormVSTOCSWizard) : typeof(ObroVik.SelveRenFormVSTOVBWizard);
                File.WriteAllText(Path.Combine(folder, TemplateFileName), string.Format(VSTemplate, SelveRenFolderFormWizards.ItemName,
                    SelveRenFolderFormWizards.ItemDesc, PackageGuid, (lang == 1) ? "CSharp" : "VisualBasic", ext, Consts.TemplateGroupID,
                    wizard.Assembly.FullName, wizard.FullName));
                File.WriteAllText(Path.Combine(folder, "SelveRenForm" + ext), (lang == 1) ? FormCS : FormVB);
                File.WriteAllText(Path.Combine(folder, "SelveRenForm.Designer" + ext), (lang == 1) ? DesignerCS : DesignerVB);
            }
        }

        internal static void DeleteOLWizards(string index)
        {
            DeleteWizards(index);
        }

        internal static void DeleteVSTOWizards(string index)
        {
            DeleteWizards(index);
            for (int lang = 1; lang <= 2; lang++)
            {
                string folder = TemplateFolder(index, lang);
                if (folder == string.Empty)
                    continue;
                string ext = (lang == 1) ? ".cs" : ".vb";
                FileInstaller.DeleteWizard(Path.Combine(folder, TemplateFileName));
                FileInstaller.DeleteWizard(Path.Combine(folder, "SelveRenForm" + ext));
                FileInstaller.DeleteWizard(Path.Combine(folder, "SelveRenForm.Designer" + ext));
                // The locale folder, then the ObroVik folder above it, if left empty.
                FileInstaller.DeleteDir(folder);
                FileInstaller.DeleteDir(VSADXPaths.VSTOItemObroVikFolder(VSVersion(index), LanguageFolder(lang)));
            }
        }

        internal static string TemplateFileName = Path.ChangeExtension(Consts.selveRenNewFolderForm_vsz_FileName, ".vstemplate");

        /// <summary>
        /// Language folders of Visual Studio's user item templates: 1 (C#) "Visual C#", 2 (VB)
        /// "Visual Basic".
        /// </summary>
        private static string LanguageFolder(int lang)
        {
            return (lang == 1) ? "Visual C#" : "Visual Basic";
        }

        /// <summary>
        /// The ObroVik locale folder under the language's user item-template folder, created when
        /// Visual Studio has that language folder; empty otherwise.
        /// </summary>
        private static string TemplateFolder(string index, int lang)
        {
            return VSADXPaths.VSTOItemObroVikLocaleFolder(VSVersion(index), LanguageFolder(lang));
        }

        /// <summary>
        /// {0} name, {1} description, {2} icon package, {3} project type, {4} file extension,
        /// {5} template group, {6} wizard assembly, {7} wizard class. $formtemplate$ is filled in by
        /// the wizard (Wizard.CreateTemplate).
        /// </summary>
        private const string VSTemplate =
            "<VSTemplate Version=\"3.0.0\" Type=\"Item\" xmlns=\"http://schemas.microsoft.com/developer/vstemplate/2005\">\r\n" +
            "  <TemplateData>\r\n" +
            "    <Name>{0}</Name>\r\n" +
            "    <Description>{1}</Description>\r\n" +
            "    <Icon Package=\"{2}\" ID=\"0\" />\r\n" +
            "    <ProjectType>{3}</ProjectType>\r\n" +
            "    <DefaultName>SelveRenForm{4}</DefaultName>\r\n" +
            "    <TemplateGroupID>{5}</TemplateGroupID>\r\n" +
            "  </TemplateData>\r\n" +
            "  <TemplateContent>\r\n" +
            "    <ProjectItem ReplaceParameters=\"true\" TargetFileName=\"$fileinputname${4}\">SelveRenForm{4}</ProjectItem>\r\n" +
            "    <ProjectItem ReplaceParameters=\"true\" TargetFileName=\"$fileinputname$.Designer{4}\">SelveRenForm.Designer{4}</ProjectItem>\r\n" +
            "  </TemplateContent>\r\n" +
            "  <WizardExtension>\r\n" +
            "    <Assembly>{6}</Assembly>\r\n" +
            "    <FullClassName>{7}</FullClassName>\r\n" +
            "  </WizardExtension>\r\n" +
            "</VSTemplate>\r\n";

        private const string FormCS =
            "namespace $rootnamespace$\r\n{\r\n    public partial class $safeitemname$ : ObroVik.OL.SelveRenForm\r\n    {\r\n" +
            "        public $safeitemname$()\r\n        {\r\n            InitializeComponent();\r\n        }\r\n$formtemplate$    }\r\n}\r\n";
        private const string DesignerCS =
            "namespace $rootnamespace$\r\n{\r\n    partial class $safeitemname$\r\n    {\r\n        private void InitializeComponent()\r\n" +
            "        {\r\n            this.Name = \"$safeitemname$\";\r\n        }\r\n    }\r\n}\r\n";
        private const string FormVB =
            "Public Class $safeitemname$\r\n    Inherits ObroVik.OL.SelveRenForm\r\n\r\n    Public Sub New()\r\n" +
            "        InitializeComponent()\r\n    End Sub\r\n$formtemplate$End Class\r\n";
        private const string DesignerVB =
            "Partial Class $safeitemname$\r\n    Private Sub InitializeComponent()\r\n        Me.Name = \"$safeitemname$\"\r\n" +
            "    End Sub\r\nEnd Class\r\n";

        /// <summary>
        /// Maps an install index to the IDE's registry version: "2003" is 7.1, "2005" 8.0, "2008"
        /// 9.0, "2010" 10.0 and "11", "12", "14" give 11.0, 12.0 and 14.0; anything else is empty.
        /// </summary>
        internal static string VSVersion(string index)
        {
            switch (index)
            {
                case Consts.index_2003: return "7.1";
                case Consts.index_2005: return "8.0";
                case Consts.index_2008: return "9.0";
                case Consts.index_2010: return "10.0";
                case Consts.index_11: return "11.0";
                case Consts.index_12: return "12.0";
                case Consts.index_14: return "14.0";
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns {items folder, folder above it} for language code 1 (C#) or 2 (VB).
        /// </summary>
        private static string[] Folders(string vsVersion, int lang)
        {
            if (lang == 1)
                return new string[] { VSADXPaths.CSharpOBDELIXOutlookItemsPath(vsVersion, false), VSADXPaths.CSharpOBDELIXOutlookItemsPath(vsVersion, true) };
            return new string[] { VSADXPaths.VBADXOutlookItemsPath(vsVersion, false), VSADXPaths.VBADXOutlookItemsPath(vsVersion, true) };
        }

        private static void WriteWizards(string index, string wizardUI, string imageID)
        {
            string vsVersion = VSVersion(index);
            // Item code: 6 (folder form), language, 0, variant (1 for 2003, 2 for later versions).
            int variant = (index == Consts.index_2003) ? 1 : 2;
            for (int lang = 1; lang <= 2; lang++)
            {
                string[] folders = Folders(vsVersion, lang);
                if (folders[0] == string.Empty)
                    continue;
                int item = 6000 + lang * 100 + variant;
                Directory.CreateDirectory(folders[0]);
                Directory.CreateDirectory(folders[1]);
                File.WriteAllText(Path.Combine(folders[1], Consts.selveRenNewFolderForm_vsz_FileName), Fill(SELVERENWizardGenerator.GetItemData(item, 1), wizardUI, imageID));
                File.WriteAllText(Path.Combine(folders[0], Consts.selveRenNewFolderForm_vsdir_FileName), Fill(SELVERENWizardGenerator.GetItemData(item, 2), wizardUI, imageID));
                File.WriteAllText(Path.Combine(folders[1], Consts.selveRenItems_vsdir_FileName), Fill(SELVERENWizardGenerator.GetItemData(item * 10, 2), wizardUI, imageID));
            }
        }

        private static string Fill(string text, string wizardUI, string imageID)
        {
            return text.Replace("[%wizardprogid%]", WizardProgID).Replace("[%compileversion%]", Consts.CompileVersion)
                .Replace("[%wizardui%]", wizardUI).Replace(Consts.ImageIDTemplate, imageID);
        }

        private static void DeleteWizards(string index)
        {
            string vsVersion = VSVersion(index);
            for (int lang = 1; lang <= 2; lang++)
            {
                string[] folders = Folders(vsVersion, lang);
                if (folders[0] == string.Empty)
                    continue;
                FileInstaller.DeleteWizard(Path.Combine(folders[1], Consts.selveRenNewFolderForm_vsz_FileName));
                FileInstaller.DeleteWizard(Path.Combine(folders[0], Consts.selveRenNewFolderForm_vsdir_FileName));
                FileInstaller.DeleteWizard(Path.Combine(folders[1], Consts.selveRenItems_vsdir_FileName));
                // Only folders left empty are removed.
                FileInstaller.DeleteDir(folders[0]);
                FileInstaller.DeleteDir(folders[1]);
            }
        }
    }
}
