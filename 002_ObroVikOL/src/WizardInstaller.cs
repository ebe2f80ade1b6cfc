/*
 * Writes and removes the form region item wizard files for one IDE version: the launcher (.vsz)
 * that starts the NewItem wizard by its ProgID, and the two listings (.vsdir) that show the item in
 * the add-item dialog, one in the Outlook items folder and one in the folder above it. Folders come
 * from VSADXPaths for C# and VB, texts from SELVERENWizardGenerator; a language with no registered
 * items folder for the version is skipped.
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
        }

        internal static void DeleteOLWizards(string index)
        {
            DeleteWizards(index);
        }

        internal static void DeleteVSTOWizards(string index)
        {
            DeleteWizards(index);
        }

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
