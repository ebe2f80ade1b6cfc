/*
 * Names and ids of the COM utilities library that InstallerUtils.RegisterOBDELIXUtils writes to
 * HKEY_CLASSES_ROOT and UnregisterOBDELIXUtils removes: three classes (ProgID, CLSID, display
 * name) and the type library they share. The ProgIDs are the ones the wizards look up.
 */
namespace ObroVik.OL
{
    internal class UtilsParams
    {
        public string TypeLibrary_ID = "{04A8D796-C6EB-44EE-9A0B-600C6451C996}";
        public string TypeLibrary_NAME = "ADXXNETOL1VSTOPREUtils";

        public string UtilsDTTools_NAME = "DTTools";
        public string UtilsDTTools_FULLNAME = "ADXDTTools.DTTools";
        public string UtilsDTTools_CLSID = "{6EB22F4B-639A-4933-B723-B221175D42C8}";

        public string UtilsWizardGenerator_NAME = "SELVERENWizardGenerator";
        public string UtilsWizardGenerator_FULLNAME = "ADXXNETOL1VSTOPREUtils.SELVERENWizardGenerator";
        public string UtilsWizardGenerator_CLSID = "{3A60D7B7-E359-4AE2-8243-CBA87B8D3923}";

        public string UtilsTemplateGenerator_NAME = "SELVERENTemplateGenerator";
        public string UtilsTemplateGenerator_FULLNAME = "ObroVikOutlookRegions.SELVERENTemplateGenerator";
        public string UtilsTemplateGenerator_CLSID = "{CA0289AC-756E-444C-82A8-EC683334C8C7}";
    }
}
