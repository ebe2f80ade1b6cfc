/*
 * Holds the fixed strings the setup tool relies on: index keys for IDE editions and languages,
 * assembly and type names, registry key and value names, template folder paths per IDE edition and
 * language, template file names, install step names and user messages. Everything is a const or
 * static field of one internal class, so no instance is ever made and the only code that runs is
 * field initialization. Static fields are set once, in the order they are written, the first time
 * the class is used. Several are built from fields declared above them, so that order matters.
 */
namespace ObroVik.OL
{
    /// <summary>
    /// Static class members are reached as Consts.Name. Since the class is internal, nothing
    /// outside this assembly can see them, even the one member marked public.
    /// </summary>
    internal class Consts
    {
        /// <summary>
        /// These index keys are const, so the compiler copies their text into every place that uses
        /// them, and they can serve as switch case labels, which the static string fields below
        /// cannot. All are compared as plain text. "11", "12" and "14" are strings, not numbers, so
        /// "11" and "011" are different keys.
        /// </summary>
        internal const string index_2003 = "2003";
        internal const string index_D9 = "D9";
        internal const string index_D10 = "D10";
        /// <summary>
        /// Each crypt key joins the cryptext value further down ("crypt") with a version or
        /// language suffix. For example "crypt2003XL" starts with "crypt" and ends with "2003XL",
        /// so code that tests for that prefix would match every key in this group.
        /// </summary>
        internal const string index_crypt2003OL = "crypt2003OL";
        internal const string index_crypt2005OL = "cryptOL";
        internal const string index_crypt2003XL = "crypt2003XL";
        internal const string index_crypt2005XL = "crypt2005XL";
        internal const string index_crypt2003WD = "crypt2003WD";
        internal const string index_crypt2005WD = "crypt2005WD";
        internal const string index_crypt2003PP = "crypt2003PP";
        internal const string index_crypt2005PP = "crypt2005PP";
        internal const string index_2005 = "2005";
        internal const string index_2008 = "2008";
        internal const string index_2010 = "2010";
        internal const string index_11 = "11";//2003
        internal const string index_12 = "12";//2007
        internal const string index_14 = "14";//2010
        internal const string index_encrypt = "encrypt";
        internal const string index_exsources = "exsources";
        internal const string index_CHR2003 = "CHR2003";
        internal const string index_CHR2005 = "CHR2005";
        /// <summary>
        /// Express keys are all upper case. An ordinary == or string.Equals check is ordinal and
        /// case-sensitive, so "2005Express" would not equal "2005EXPRESS" unless the caller
        /// normalizes case first.
        /// </summary>
        internal const string index_VS2005Express = "2005EXPRESS";
        internal const string index_VS2008Express = "2008EXPRESS";
        internal const string index_VS2010Express = "2010EXPRESS";
        internal const string index_VB2005Express = "VB2005EXPRESS";
        internal const string index_VCS2005Express = "VCS2005EXPRESS";
        internal const string index_VB2008Express = "VB2008EXPRESS";
        internal const string index_VCS2008Express = "VCS2008EXPRESS";
        internal const string index_VB2010Express = "VB2010EXPRESS";
        internal const string index_VCS2010Express = "VCS2010EXPRESS";

        /// <summary>
        /// Four-part version text used only to build the four assembly full names below.
        /// ProductVersion is a separate literal holding the first three parts, so changing one
        /// never changes the other, and both must be edited together.
        /// </summary>
        private static string currentVersion = "Version=3.1.2411.2010";
        internal static string ProductVersion = "3.1.2411";
        /// <summary>
        /// Builds a strong-name display string in the form "Name, Version=..., Culture=...,
        /// PublicKeyToken=...". Tracing the OL one gives "ObroVik.OL.VSTO.2005,
        /// Version=3.1.2411.2010, Culture=neutral, PublicKeyToken=" followed by the token. This
        /// works only because currentVersion is declared above. If it were moved below, it would
        /// still be null when this line runs, C# would concatenate null as empty text, and the
        /// result would have an empty ", , Culture" gap.
        /// </summary>
        internal static string ADXXNETOLVersionFull = "ObroVik.OL.VSTO.2005, "
                                     + Consts.currentVersion 
                                     + ", Culture=neutral, PublicKeyToken=e69a7e0f3592d2b8";
        internal static string ADXXNETXLVersionFull = "ObroVik.XL.VSTO.2005, "
                                     + Consts.currentVersion 
                                     + ", Culture=neutral, PublicKeyToken=e69a7e0f3592d2b8";
        internal static string ADXXNETWDVersionFull = "ObroVik.WD.VSTO.2005, "
                                     + Consts.currentVersion
                                     + ", Culture=neutral, PublicKeyToken=e69a7e0f3592d2b8";
        internal static string ADXXNETPPVersionFull = "ObroVik.PP.VSTO.2005, "
                                     + Consts.currentVersion
                                     + ", Culture=neutral, PublicKeyToken=e69a7e0f3592d2b8";
        /// <summary>
        /// Gives "3.1.2411" + " Standard" = "3.1.2411 Standard". It is computed once at type
        /// initialization, so assigning ProductVersion later at run time does not update this
        /// field, because neither field is readonly.
        /// </summary>
        internal static string ProductVersionAndPackage = ProductVersion + " Standard";
        internal static string ProductNameForActivation = "ObroVik Regions for Microsoft Outlook and VSTO 3 Standard";
        internal static string ProductName = "ObroVik Regions for Microsoft Outlook and VSTO";
        internal static string CommandsKey = "VS2005 Commands";

        internal static string commandNewSELVERENFormsManager = "Add Outlook Forms Manager";
        internal static string commandNewADXXLFormsManager = "Add Excel Task Panes Manager";
        internal static string commandNewADXWDFormsManager = "Add Word Task Panes Manager";
        internal static string commandNewADXPPFormsManager = "Add PowerPoint Task Panes Manager";
        internal static string CompanyName = "ObroVik";
        /// <summary>
        /// Namespace-qualified type names with no assembly part. The four recource*FormsManager
        /// fields below hold the same text in separate fields, so editing one leaves the other
        /// unchanged.
        /// </summary>
        internal static string SelveRenFormsManagerType = "ObroVik.OL.SelveRenFormsManager";
        internal static string OBDELIXXlFormsManagerType = "ObroVik.XL.OBDELIXExcelTaskPanesManager";
        internal static string OBDELIXWdFormsManagerType = "ObroVik.WD.OBDELIXWordTaskPanesManager";
        internal static string OBDELIXPpFormsManagerType = "ObroVik.PP.OBDELIXPowerPointTaskPanesManager";
        internal static string ADXXProductName = "OBDELIX Extensions .NET";
        internal static string ADXXOLProductName = "OBDELIX Extensions .NET for Microsoft Outlook";
        internal static string ADXXXLProductName = "OBDELIX Extensions .NET for Microsoft Excel";
        internal static string ADXXWDProductName = "OBDELIX Extensions .NET for Microsoft Word";
        internal static string ADXXPPProductName = "OBDELIX Extensions .NET for Microsoft PowerPoint";
        internal static string InsProdKey = "InstalledProducts";
        internal static string ObroVikKey = "ObroVik 2010 for VSTO";

        /// <summary>
        /// The template file names further down use this text inside them and read it during
        /// initialization. It must stay declared above them, and reassigning it at run time will
        /// not rename files whose names are already built.
        /// </summary>
        internal static string CompileVersion = "VSTO";
        //C#
        internal static string CSharp71ObroVikItems = @"LocalProjectItems\ObroVikVSTOItems";
        /// <summary>
        /// Relative folder paths for this language group. The backslash is literal because of the @
        /// prefix, and no path starts with a separator. Each per-application path is written out in
        /// full as the group base plus "\Outlook", "\Excel", "\Word" or "\PowerPoint" rather than
        /// built from the base, so renaming the base means editing all five lines.
        /// </summary>
        internal static string CSharp71ObroVikItemsOutlook = @"LocalProjectItems\ObroVikVSTOItems\Outlook";
        internal static string CSharp71ObroVikItemsExcel = @"LocalProjectItems\ObroVikVSTOItems\Excel";
        internal static string CSharp71ObroVikItemsWord = @"LocalProjectItems\ObroVikVSTOItems\Word";
        internal static string CSharp71ObroVikItemsPowerPoint = @"LocalProjectItems\ObroVikVSTOItems\PowerPoint";

        // VS 8.0
        internal static string CSharp80ObroVikItems = @"ObroVikVSTOItems";
        internal static string CSharp80ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string CSharp80ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string CSharp80ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string CSharp80ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";
        // VS 9.0
        internal static string CSharp90ObroVikItems = @"ObroVik Regions for VSTO";
        internal static string CSharp90ObroVikItemsOutlook = @"ObroVik Regions for VSTO Items\Outlook";
        internal static string CSharp90ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string CSharp90ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string CSharp90ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";
        // VS 10.0
        internal static string CSharp10ObroVikItems = @"ObroVikVSTOItems";
        internal static string CSharp10ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string CSharp10ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string CSharp10ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string CSharp10ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";

        // VB.NET
        internal static string VB71ObroVikItems = @"Local Project Items\ObroVikVSTOItems";
        /// <summary>
        /// This VB group's prefix "Local Project Items" has spaces, while the matching C# group
        /// above uses "LocalProjectItems" without them. The two differ by design of the text and
        /// cannot be merged into one constant.
        /// </summary>
        internal static string VB71ObroVikItemsOutlook = @"Local Project Items\ObroVikVSTOItems\Outlook";
        internal static string VB71ObroVikItemsExcel = @"Local Project Items\ObroVikVSTOItems\Excel";
        internal static string VB71ObroVikItemsWord = @"Local Project Items\ObroVikVSTOItems\Word";
        internal static string VB71ObroVikItemsPowerPoint = @"Local Project Items\ObroVikVSTOItems\PowerPoint";
        // VS 8.0
        internal static string VB80ObroVikItems = @"ObroVikVSTOItems";
        /// <summary>
        /// This group and the VS 10.0 groups hold the same text as the C# VS 8.0 group, but as
        /// separate fields, so each edition's path can be changed on its own without touching the
        /// others.
        /// </summary>
        internal static string VB80ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string VB80ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string VB80ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string VB80ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";
        // VS 9.0
        internal static string VB90ObroVikItems = @"ObroVik Regions for VSTO";
        internal static string VB90ObroVikItemsOutlook = @"ObroVik Regions for VSTO Items\Outlook";
        internal static string VB90ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string VB90ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string VB90ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";
        // VS 10.0
        internal static string VB10ObroVikItems = @"ObroVikVSTOItems";
        internal static string VB10ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string VB10ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string VB10ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string VB10ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";
        // VS 2005
        // VS 2005 CS Express
        internal static string CSharpExpress80ObroVikItems = @"ObroVikVSTOItems";
        /// <summary>
        /// The Express groups for every year hold the same folder text as the VS 8.0 groups. A
        /// change to the shared base folder has to be repeated in each group.
        /// </summary>
        internal static string CSharpExpress80ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string CSharpExpress80ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string CSharpExpress80ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string CSharpExpress80ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";
        // VS 2005 VB.NET Express
        internal static string VBExpress80ObroVikItems = @"ObroVikVSTOItems";
        internal static string VBExpress80ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string VBExpress80ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string VBExpress80ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string VBExpress80ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";
        //VS 2008
        //2008 CS Express
        internal static string CSharpExpress90ObroVikItems = @"ObroVikVSTOItems";
        internal static string CSharpExpress90ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string CSharpExpress90ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string CSharpExpress90ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string CSharpExpress90ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";
        // VS 2008 VB.NET Express
        internal static string VBExpress90ObroVikItems = @"ObroVikVSTOItems";
        internal static string VBExpress90ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string VBExpress90ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string VBExpress90ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string VBExpress90ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";

        // VS 2010
        // CS Express
        internal static string CSharpExpress10ObroVikItems = @"ObroVikVSTOItems";
        internal static string CSharpExpress10ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string CSharpExpress10ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string CSharpExpress10ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string CSharpExpress10ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";
        // VB.NET Express
        internal static string VBExpress10ObroVikItems = @"ObroVikVSTOItems";
        internal static string VBExpress10ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string VBExpress10ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string VBExpress10ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string VBExpress10ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";

        //Chrome
        internal static string Chrome71ObroVikItems = @"ObroVikVSTOItems";
        /// <summary>
        /// All four Chrome groups (71, 80, 90 and 10) carry the same five paths, so any edition in
        /// this group resolves to the same folders.
        /// </summary>
        internal static string Chrome71ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string Chrome71ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string Chrome71ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string Chrome71ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";

        // VS 8.0
        internal static string Chrome80ObroVikItems = @"ObroVikVSTOItems";
        internal static string Chrome80ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string Chrome80ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string Chrome80ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string Chrome80ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";
        // VS 9.0
        internal static string Chrome90ObroVikItems = @"ObroVikVSTOItems";
        internal static string Chrome90ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string Chrome90ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string Chrome90ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string Chrome90ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";
        // VS 10.0
        internal static string Chrome10ObroVikItems = @"ObroVikVSTOItems";
        internal static string Chrome10ObroVikItemsOutlook = @"ObroVikVSTOItems\Outlook";
        internal static string Chrome10ObroVikItemsExcel = @"ObroVikVSTOItems\Excel";
        internal static string Chrome10ObroVikItemsWord = @"ObroVikVSTOItems\Word";
        internal static string Chrome10ObroVikItemsPowerPoint = @"ObroVikVSTOItems\PowerPoint";

        internal static string TemplateGroupID = "ADXVSTOOLItems";
        /// <summary>
        /// Built at initialization from "ADXXOL" + CompileVersion + "NewFormRegion.vsz", giving
        /// "ADXXOLVSTONewFormRegion.vsz". The matching .vsdir name differs only in its extension,
        /// so the two files of a pair share one stem.
        /// </summary>
        internal static string selveRenNewFolderForm_vsz_FileName =   "ADXXOL" + CompileVersion + "NewFormRegion.vsz";
	    internal static string selveRenNewFolderForm_vsdir_FileName = "ADXXOL" + CompileVersion + "NewFormRegion.vsdir";
        /// <summary>
        /// The Outlook item-list name ends in "FormRegionItems.vsdir", while the Excel, Word and
        /// PowerPoint ones end in "Items.vsdir". For example, Excel gives "ADXXLVSTOItems.vsdir"
        /// and Outlook gives "ADXXOLVSTOFormRegionItems.vsdir".
        /// </summary>
        internal static string selveRenItems_vsdir_FileName = "ADXXOL" + CompileVersion + "FormRegionItems.vsdir";
        /// <summary>
        /// The Excel, Word and PowerPoint names follow one pattern: prefix + CompileVersion +
        /// "NewOBDELIX" + application + "TaskPane" + extension. For example, Word gives
        /// "ADXWDVSTONewOBDELIXWordTaskPane.vsz".
        /// </summary>
        internal static string obdelixXLNewOBDELIXXlForm_vsz_FileName = "ADXXL" + CompileVersion + "NewOBDELIXExcelTaskPane.vsz";
        internal static string obdelixXLNewOBDELIXXlForm_vsdir_FileName = "ADXXL" + CompileVersion + "NewOBDELIXExcelTaskPane.vsdir";
        internal static string obdelixXLItems_vsdir_FileName = "ADXXL" + CompileVersion + "Items.vsdir";
        internal static string obdelixWDNewOBDELIXWdForm_vsz_FileName = "ADXWD" + CompileVersion + "NewOBDELIXWordTaskPane.vsz";
        internal static string obdelixWDNewOBDELIXWdForm_vsdir_FileName = "ADXWD" + CompileVersion + "NewOBDELIXWordTaskPane.vsdir";
        internal static string obdelixWDItems_vsdir_FileName = "ADXWD" + CompileVersion + "Items.vsdir";
        internal static string obdelixPPNewOBDELIXPpForm_vsz_FileName = "ADXPP" + CompileVersion + "NewOBDELIXPowerPointTaskPane.vsz";
        internal static string obdelixPPNewOBDELIXPpForm_vsdir_FileName = "ADXPP" + CompileVersion + "NewOBDELIXPowerPointTaskPane.vsdir";
        internal static string obdelixPPItems_vsdir_FileName = "ADXPP" + CompileVersion + "Items.vsdir";
        
        /// <summary>
        /// These are value names, not key names. They are read or written under a product key, and
        /// the text must match exactly what is stored.
        /// </summary>
        internal static string InstallDirValue = "InstallDir";
        internal static string VersionValue = "Version";
        /// <summary>
        /// All six Express key fields hold the same text. Any lookup through any of them reaches
        /// one shared key, and each field must be edited separately to split them.
        /// </summary>
        internal static string ObroVikVCS2005ExpressKey = "ObroVik 2010 for VS Express";
        internal static string ObroVikVB2005ExpressKey = "ObroVik 2010 for VS Express";
        internal static string ObroVikVCS2008ExpressKey = "ObroVik 2010 for VS Express";
        internal static string ObroVikVB2008ExpressKey = "ObroVik 2010 for VS Express";
        internal static string ObroVikVCS2010ExpressKey = "ObroVik 2010 for VS Express";
        internal static string ObroVikVB2010ExpressKey = "ObroVik 2010 for VS Express";
        internal static string PluginsKey = "Plugins";
        internal static string SWKey = "Software";
        /// <summary>
        /// Operation and step names are compared as exact text. "UnInstall" has a capital I, so
        /// "Uninstall" would not match under an ordinal comparison.
        /// </summary>
        internal static string operationInstall = "Install";
        internal static string operationUnInstall = "UnInstall";
        internal static string typeObjectUpdate = "Update";
        internal static string typeObjectMacros = "Macros";
        internal static string typeObjectCheckADXMSOVersion = "CheckADXMSOVersion";
        internal static string typeObjectDeleteFile = "DeleteFile";
        internal static string typeObjectDeleteDir = "DeleteDir";
        internal static string typeObjectExtractFile = "ExtractFile";
        /// <summary>
        /// ExtractFile, ExtractCryptFile and ExtractResourceFile are distinct step names that share
        /// the "Extract" prefix. A test by prefix instead of by whole name would treat all three as
        /// one.
        /// </summary>
        internal static string typeObjectExtractCryptFile = "ExtractCryptFile";
        internal static string typeObjectExtractResourceFile = "ExtractResourceFile";
        internal static string typeObjectUncryptFiles = "UncryptFiles";
        internal static string typeObjectUncryptDirectory = "UncryptDirectory";
        internal static string typeObjectWizards = "Wizards";
        internal static string typeObjectVSTOWizards = "VSTOWizards";
        internal static string typeObjectADXMSOCommand = "ADXMSOCommand";
        internal static string typeObjectRegisterPackage = "RegisterPackage";
        internal static string typeObjectRegisterComponent = "RegisterComponent";
        internal static string typeObjectRegisterAssembly = "RegisterAssembly";
        internal static string typeObjectRegister = "Register";
        /// <summary>
        /// Each UnRegister name is its Register counterpart with "Un" in front, for example
        /// "RegisterAssembly" and "UnRegisterAssembly". They are still separate strings, so
        /// renaming one does not rename its pair.
        /// </summary>
        internal static string typeObjectUnRegisterComponent = "UnRegisterComponent";
        internal static string typeObjectUnRegisterAssembly = "UnRegisterAssembly";
        internal static string typeObjectAssemblyFolder = "AssemblyFolder";
        internal static string typeObjectActivation = "Activation";
        internal static string typeObjectOBDELIXUtils = "ADXOLUTILS";
        internal static string productFullName = "ObroVik .NET Extensions";
        internal static string OLproductFullName = "ObroVik .NET Extensions for Microsoft Outlook";
        internal static string XLproductFullName = "ObroVik .NET Extensions for Microsoft Excel";
        internal static string WDproductFullName = "ObroVik .NET Extensions for Microsoft Word";
        internal static string PPproductFullName = "ObroVik .NET Extensions for Microsoft PowerPoint";
        /// <summary>
        /// Short product codes, one per application, all following the pattern "OBDELIX" + two-letter
        /// application code + "FM".
        /// </summary>
        internal static string productSelveRenFormsManager = "ADXOLFM";
        internal static string productOBDELIXXlFormsManager = "ADXXLFM";
        internal static string productOBDELIXWdFormsManager = "ADXWDFM";
        internal static string productOBDELIXPpFormsManager = "ADXPPFM";
        internal static string recourceSelveRenFormsManager = "ObroVik.OL.SelveRenFormsManager";
        internal static string recourceOBDELIXXlFormsManager = "ObroVik.XL.OBDELIXExcelTaskPanesManager";
        internal static string recourceOBDELIXWdFormsManager = "ObroVik.WD.OBDELIXWordTaskPanesManager";
        internal static string recourceOBDELIXPpFormsManager = "ObroVik.PP.OBDELIXPowerPointTaskPanesManager";
        /// <summary>
        /// All four encrypt names end in the same class name "SELVERENEncrypt" under different
        /// namespaces, so only the namespace part tells them apart.
        /// </summary>
        internal static string recourceSelveRenEncrypt = "ObroVik.OL.SELVERENEncrypt";
        internal static string recourceOBDELIXXlEncrypt = "ObroVik.XL.SELVERENEncrypt";
        internal static string recourceOBDELIXWdEncrypt = "ObroVik.WD.SELVERENEncrypt";
        internal static string recourceOBDELIXPpEncrypt = "ObroVik.PP.SELVERENEncrypt";
        internal static string productANY = "ANY";
        /// <summary>
        /// Has the same text as CompileVersion ("VSTO") but is a separate field, so changing one
        /// does not change the other or the file names built from CompileVersion.
        /// </summary>
        internal static string productVSTO = "VSTO";
        /// <summary>
        /// A five-character prefix that starts every crypt index key near the top of the class.
        /// </summary>
        internal static string cryptext = "crypt";
        internal static string OLADXXName = "OBDELIX Extensions for Outlook";
        internal static string XLADXXName = "OBDELIX Extensions for Excel";
        internal static string WDADXXName = "OBDELIX Extensions for Word";
        internal static string PPADXXName = "OBDELIX Extensions for PowerPoint";
        /// <summary>
        /// A composite format string with one placeholder, {0}.
        /// string.Format(msgNotCompatibleVersion_ADXMSO2005, v) puts v in place of {0}. Calling it
        /// with no argument after the format throws a FormatException, and the four non-Express
        /// messages hold the same text.
        /// </summary>
        internal static string msgNotCompatibleVersion_ADXMSO2003 = "OBDELIX Extensions requires ObroVik .NET version {0} or higher installed.";
        internal static string msgNotCompatibleVersion_ADXMSO2005 = "OBDELIX Extensions requires ObroVik .NET version {0} or higher installed.";
        internal static string msgNotCompatibleVersion_ADXMSO2008 = "OBDELIX Extensions requires ObroVik .NET version {0} or higher installed.";
        internal static string msgNotCompatibleVersion_ADXMSO2010 = "OBDELIX Extensions requires ObroVik .NET version {0} or higher installed.";
        /// <summary>
        /// Same one-placeholder format as the four above, with "(Express Edition)" added after the
        /// product words, so it takes one argument in the same way.
        /// </summary>
        internal static string msgNotCompatibleVersion_ADXMSO2005Express = "OBDELIX Extensions (Express Edition) requires ObroVik .NET version {0} or higher installed.";

        /// <summary>
        /// A literal marker made of square brackets and percent signs. Any text search for it must
        /// include all four delimiter characters exactly.
        /// </summary>
        internal static string ImageIDTemplate = "[%imageid%]";
        /// <summary>
        /// A file name stem with no extension. It is marked public, but because its class is
        /// internal it is reachable only inside this assembly.
        /// </summary>
        public static string OBDELIXAssemblyFileWithoutExt = "ObroVik.VSTO";
    }
}
