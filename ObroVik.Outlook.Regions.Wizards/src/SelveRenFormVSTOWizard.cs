/*
 * The template-wizard entry points of the region item templates for VSTO Outlook add-ins, one per
 * template language. Visual Studio creates the class, calls RunStarted with its DTE, asks whether
 * to add each template file and calls RunFinished when the files are in the project. RunStarted
 * reads the project through WizardVSTO and shows the region wizard; on OK the template files are
 * added and RunFinished adds the FormsManager class and connection code (PrepareFormsManager) and
 * the region's item code (AddItem). Cancel, or a project that is not an Outlook add-in, adds
 * nothing.
 */
namespace ObroVik
{
    using System;
    using System.Collections.Generic;
    using EnvDTE;
    using Microsoft.VisualStudio.TemplateWizard;

    public abstract class SelveRenFormVSTOWizard : IWizard
    {
        private OBDELIXProjectLang lang;
        private Wizard wizard = null;
        private RegionWizard regionWizard = null;
        private string formName = string.Empty;
        /// <summary>
        /// True once the region wizard was confirmed; until then no template file is added.
        /// </summary>
        private bool confirmed = false;

        internal SelveRenFormVSTOWizard(OBDELIXProjectLang Lang)
        {
            lang = Lang;
        }

        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
        {
            wizard = new WizardVSTO((DTE)automationObject);
            if (!Globals.CompareOBDELIXStrings(wizard.appType, "outlook"))
            {
                System.Windows.Forms.MessageBox.Show(Globals.LimitationMessage, Globals.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            wizard.CreateTemplate(ref replacementsDictionary);
            formName = replacementsDictionary["$safeitemname$"];
            regionWizard = new RegionWizard(lang, wizard.OfficeVersion, wizard.VisualStudioVersion, formName);
            confirmed = regionWizard.Show();
        }

        public void ProjectFinishedGenerating(Project project)
        {
        }

        public void ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
        }

        public bool ShouldAddProjectItem(string filePath)
        {
            return confirmed;
        }

        public void BeforeOpeningFile(ProjectItem projectItem)
        {
        }

        public void RunFinished()
        {
            if (confirmed)
            {
                wizard.PrepareFormsManager();
                wizard.AddItem(formName, regionWizard);
            }
            if (regionWizard != null)
                regionWizard.Dispose();
        }
    }

    public class SelveRenFormVSTOCSWizard : SelveRenFormVSTOWizard
    {
        public SelveRenFormVSTOCSWizard() : base(OBDELIXProjectLang.CSharp)
        {
        }
    }

    public class SelveRenFormVSTOVBWizard : SelveRenFormVSTOWizard
    {
        public SelveRenFormVSTOVBWizard() : base(OBDELIXProjectLang.VB)
        {
        }
    }
}
