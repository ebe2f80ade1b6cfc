/*
 * Builds, as plain strings, the contents of wizard launcher (.vsz) and item listing (.vsdir) files
 * for a new form region item. GetItemData is the single entry point: its Index picks the file
 * kind, and its Item code picks the wizard class and the builder method that supply the text.
 * Unknown pairs give an empty string. Every builder ends its lines with the shared Delimeter, and
 * the folder-form builders also share the ItemName and ItemDesc fields, so changing those static
 * fields changes every later result. CreateTypeOfSELVERENWizardGenerator separately resolves a
 * registered COM class by its ProgID.
 */
namespace ObroVik.OL {
    using System.Text;

    /// <summary>
    /// Static helpers only; the class holds no instance state, and all text comes from the static
    /// builder methods it dispatches to.
    /// </summary>
    class SELVERENWizardGenerator {
        /// <summary>
        /// Line terminator appended after every generated line, including the lone blank line of
        /// the Cpp entries. It is a mutable static, so assigning it changes the output of every
        /// builder called afterwards.
        /// </summary>
        internal static string Delimeter = System.Environment.NewLine;

        /// <summary>
        /// Resolves the COM type through the registry by ProgID. Passing true asks the lookup to
        /// throw when it cannot resolve the ProgID, and a null result is also turned into an
        /// exception naming the class. Callers therefore always get either a non-null Type or an
        /// exception.
        /// </summary>
        internal static System.Type CreateTypeOfSELVERENWizardGenerator() {
            System.Type type = System.Type.GetTypeFromProgID("ADXXNETOL1VSTOPREUtils.SELVERENWizardGenerator", true);
            if (type == null)
                throw new System.Exception("Class ADXXNETOL1VSTOPREUtils.SELVERENWizardGenerator is not registered.");
            return type;
        }

        private static string InternalGetItemData(int Item, int Index) {
            return string.Empty;
        }

        /// <summary>
        /// Index 1 asks for launcher text and Index 2 for listing text; any other Index returns an
        /// empty string. Item is a code whose thousands digit picks the wizard class (6 folder
        /// form, 7 Xl, 8 Wd, 9 Pp) and whose hundreds digit picks the language in the listing case
        /// (1 CSharp, 2 VB, 3 JSharp, 4 Cpp, 8 Chrome). Its last digit picks the 2003 (1) or 2005
        /// (2) variant.
        /// </summary>
        internal static string GetItemData(int Item, int Index) {
            switch (Index) {
                // Launcher text ignores the language digit: every code ending in 1 maps to the
                // class's 2003 launcher and every code ending in 2 to its 2005 launcher. For
                // example, Item 8301 and Item 8801 both return NewOBDELIXWdForm_vsz_2003. Five-digit
                // codes are not listed here, so 61010 with Index 1 returns an empty string.
                case 1: // vsz files
                    switch (Item) {
                        case 6101:
                        case 6201:
                        case 6301:
                        case 6401:
                        case 6801:
                            return SelveRenFolderFormWizards.NewFolderForm_vsz_2003();
                        case 6102:
                        case 6202:
                        case 6302:
                        case 6402:
                        case 6802:
                            return SelveRenFolderFormWizards.NewFolderForm_vsz_2005();
                        case 7101:
                        case 7201:
                        case 7301:
                        case 7401:
                        case 7801:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsz_2003();
                        case 7102:
                        case 7202:
                        case 7302:
                        case 7402:
                        case 7802:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsz_2005();
                        case 8101:
                        case 8201:
                        case 8301:
                        case 8401:
                        case 8801:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsz_2003();
                        case 8102:
                        case 8202:
                        case 8302:
                        case 8402:
                        case 8802:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsz_2005();
                        case 9101:
                        case 9201:
                        case 9301:
                        case 9401:
                        case 9801:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsz_2003();
                        case 9102:
                        case 9202:
                        case 9302:
                        case 9402:
                        case 9802:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsz_2005();
                    }
                    // An Item not matched in the inner switch breaks out here and reaches the
                    // final empty-string return rather than throwing.
                    break;
                // Listing text depends on the language as well. A four-digit code selects the
                // per-language entry, and the same code times ten (for example 6101 becomes 61010)
                // selects the _total entry. Only CSharp, VB and Chrome have _total codes; 63010 or
                // 64010 fall through to an empty string. Example: Item 7202 with Index 2 returns
                // NewOBDELIXXlForm_vsdir_2005_VB.
                case 2: //vsdir files
                    switch (Item) {
                        case 6101:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2003_CSharp();
                        case 61010:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2003_CSharp_total();
                        case 6201:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2003_VB();
                        case 62010:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2003_VB_total();
                        case 6301:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2003_JSharp();
                        // Cpp codes are dispatched like the other languages, but
                        // NewFolderForm_vsdir_2003_Cpp and NewFolderForm_vsdir_2005_Cpp below
                        // return only a line break.
                        case 6401:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2003_Cpp();
                        case 6801:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2003_Chrome();
                        case 68010:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2003_Chrome_total();
                        case 6102:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2005_CSharp();
                        case 61020:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2005_CSharp_total();
                        case 6202:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2005_VB();
                        case 62020:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2005_VB_total();
                        case 6302:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2005_JSharp();
                        case 6402:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2005_Cpp();
                        case 6802:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2005_Chrome();
                        case 68020:
                            return SelveRenFolderFormWizards.NewFolderForm_vsdir_2005_Chrome_total();
                        case 7101:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2003_CSharp();
                        case 71010:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2003_CSharp_total();
                        case 7201:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2003_VB();
                        case 72010:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2003_VB_total();
                        case 7301:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2003_JSharp();
                        case 7401:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2003_Cpp();
                        case 7801:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2003_Chrome();
                        case 78010:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2003_Chrome_total();
                        case 7102:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2005_CSharp();
                        case 71020:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2005_CSharp_total();
                        case 7202:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2005_VB();
                        case 72020:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2005_VB_total();
                        case 7302:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2005_JSharp();
                        case 7402:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2005_Cpp();
                        case 7802:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2005_Chrome();
                        case 78020:
                            return ADXXXlFormWizards.NewOBDELIXXlForm_vsdir_2005_Chrome_total();
                        case 8101:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2003_CSharp();
                        case 81010:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2003_CSharp_total();
                        case 8201:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2003_VB();
                        case 82010:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2003_VB_total();
                        case 8301:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2003_JSharp();
                        case 8401:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2003_Cpp();
                        case 8801:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2003_Chrome();
                        case 88010:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2003_Chrome_total();
                        case 8102:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2005_CSharp();
                        case 81020:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2005_CSharp_total();
                        case 8202:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2005_VB();
                        case 82020:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2005_VB_total();
                        case 8302:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2005_JSharp();
                        case 8402:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2005_Cpp();
                        case 8802:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2005_Chrome();
                        case 88020:
                            return ADXXWdFormWizards.NewOBDELIXWdForm_vsdir_2005_Chrome_total();
                        case 9101:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2003_CSharp();
                        case 91010:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2003_CSharp_total();
                        case 9201:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2003_VB();
                        case 92010:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2003_VB_total();
                        case 9301:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2003_JSharp();
                        case 9401:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2003_Cpp();
                        case 9801:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2003_Chrome();
                        case 98010:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2003_Chrome_total();
                        case 9102:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2005_CSharp();
                        case 91020:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2005_CSharp_total();
                        case 9202:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2005_VB();
                        case 92020:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2005_VB_total();
                        case 9302:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2005_JSharp();
                        case 9402:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2005_Cpp();
                        case 9802:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2005_Chrome();
                        case 98020:
                            return ADXXPpFormWizards.NewOBDELIXPpForm_vsdir_2005_Chrome_total();
                    }
                    break;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Text builders for the folder form region item; each method returns one complete file body
    /// ending with Delimeter.
    /// </summary>
    class SelveRenFolderFormWizards {
        /// <summary>
        /// Placed into the second and fifth pipe-separated fields of every listing entry below.
        /// Both fields are mutable statics, and the two currently hold the same text.
        /// </summary>
        internal static string ItemName = "OBDELIX Region for Outlook and VSTO";
        internal static string ItemDesc = "OBDELIX Region for Outlook and VSTO";

        /// <summary>
        /// Launcher for the 2003 variant. The file keeps the bracketed placeholder as it is;
        /// nothing in this class fills in [%wizardprogid%].
        /// </summary>
        internal static string NewFolderForm_vsz_2003() {
            StringBuilder sb = new StringBuilder();
            // The Wizard and PARAM lines in this variant end with a semicolon, unlike the 2005
            // launcher, which is otherwise identical.
            sb.Append("VSWIZARD 7.0" + SELVERENWizardGenerator.Delimeter);
            sb.Append("Wizard=[%wizardprogid%];" + SELVERENWizardGenerator.Delimeter);
            sb.Append("PARAM=WIZARD_NAME = ADXOLFOLDERFORM;" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        /// <summary>
        /// A single listing entry with the pipe-separated fields of the vsdir format: launcher
        /// path, package id 0, name, sort priority 10, description, icon source placeholder, icon
        /// id placeholder, flags 0, and suggested file name. Only the file extension differs
        /// between languages.
        /// </summary>
        internal static string NewFolderForm_vsdir_2003_CSharp() {
            StringBuilder sb = new StringBuilder();
            // The launcher path is relative to the listing file; the 2003 per-language entry
            // climbs two folders with ..\..\ before the .vsz name. [%compileversion%] is left in
            // the name unresolved.
            sb.Append(@"..\..\ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.cs" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        /// <summary>
        /// The _total entry is the same line one folder shallower (..\ instead of ..\..\), so it
        /// must sit one level nearer the launcher than the per-language entry.
        /// </summary>
        internal static string NewFolderForm_vsdir_2003_CSharp_total() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"..\ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.cs" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        internal static string NewFolderForm_vsdir_2003_VB() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"..\..\ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.vb" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        internal static string NewFolderForm_vsdir_2003_VB_total() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"..\ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.vb" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        internal static string NewFolderForm_vsdir_2003_JSharp() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"..\..\ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.jsl" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        /// <summary>
        /// Produces a single empty line with no fields, so this language gets no item entry even
        /// though GetItemData maps the 6401 code to it.
        /// </summary>
        internal static string NewFolderForm_vsdir_2003_Cpp() {
            StringBuilder sb = new StringBuilder();
            sb.Append("" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        /// <summary>
        /// Unlike the other 2003 languages, the Chrome per-language entry climbs only one folder
        /// and names a .pas file.
        /// </summary>
        internal static string NewFolderForm_vsdir_2003_Chrome() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"..\ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.pas" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        /// <summary>
        /// The Chrome _total entry has no folder prefix, which keeps it one level shallower than
        /// its per-language entry, as with the other _total entries.
        /// </summary>
        internal static string NewFolderForm_vsdir_2003_Chrome_total() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.pas" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        /// <summary>
        /// Same three launcher lines as the 2003 variant, but the Wizard and PARAM lines have no
        /// trailing semicolon.
        /// </summary>
        internal static string NewFolderForm_vsz_2005() {
            StringBuilder sb = new StringBuilder();
            sb.Append("VSWIZARD 7.0" + SELVERENWizardGenerator.Delimeter);
            sb.Append("Wizard=[%wizardprogid%]" + SELVERENWizardGenerator.Delimeter);
            sb.Append("PARAM=WIZARD_NAME = ADXOLFOLDERFORM" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        /// <summary>
        /// In the 2005 set every per-language entry climbs one folder (..\), one level less than
        /// the 2003 CSharp, VB and JSharp entries.
        /// </summary>
        internal static string NewFolderForm_vsdir_2005_CSharp() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"..\ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.cs" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        /// <summary>
        /// The 2005 _total entries carry the bare launcher name, one level shallower again than the
        /// per-language entry.
        /// </summary>
        internal static string NewFolderForm_vsdir_2005_CSharp_total() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.cs" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        internal static string NewFolderForm_vsdir_2005_VB() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"..\ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.vb" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        internal static string NewFolderForm_vsdir_2005_VB_total() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.vb" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        internal static string NewFolderForm_vsdir_2005_JSharp() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"..\ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.jsl" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        /// <summary>
        /// As in the 2003 set, the 2005 Cpp entry is a single blank line carrying no item.
        /// </summary>
        internal static string NewFolderForm_vsdir_2005_Cpp() {
            StringBuilder sb = new StringBuilder();
            sb.Append("" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        internal static string NewFolderForm_vsdir_2005_Chrome() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"..\ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.pas" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }

        /// <summary>
        /// The Chrome _total line for 2005 is identical to the 2003 Chrome _total line, so codes
        /// 68010 and 68020 yield the same text.
        /// </summary>
        internal static string NewFolderForm_vsdir_2005_Chrome_total() {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"ADXXOL[%compileversion%]NewFormRegion.vsz|0|"
            + ItemName + "|10|" + ItemDesc +
            "|[%wizardui%]|[%imageid%]|0|SelveRenForm.pas" + SELVERENWizardGenerator.Delimeter);
            return sb.ToString();
        }
    }
}
