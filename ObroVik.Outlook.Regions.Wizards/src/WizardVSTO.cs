/*
 * Resolves the utility type from a registered COM ProgID and throws if that class is not
 * registered; all project handling is inherited from Wizard.
 */
namespace ObroVik
{
    using System;
    using EnvDTE;

    internal class WizardVSTO : Wizard
    {
        public WizardVSTO(DTE application) : base(application)
        {
        }

        protected override Type GetUtilsType()
        {
            Type vtStatePane;
            vtStatePane = Type.GetTypeFromProgID("ObroVikOutlookRegions.SELVERENTemplateGenerator");
            if (vtStatePane == null)
                throw new Exception("The ObroVikOutlookRegions.SELVERENTemplateGenerator class is not registered.");
            return vtStatePane;
        }
    }
}
