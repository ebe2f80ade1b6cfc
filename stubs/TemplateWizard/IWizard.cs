// Stand-in for Visual Studio's template-wizard interface (Microsoft.VisualStudio.TemplateWizard, not served by
// NuGet): the IWizard contract a template's <WizardExtension> class implements, and the WizardRunKind it is told.
// Visual Studio calls RunStarted first, then ShouldAddProjectItem for each template file, the *FinishedGenerating
// and BeforeOpeningFile calls for what it added, and RunFinished last.
using System.Collections.Generic;
using EnvDTE;

namespace Microsoft.VisualStudio.TemplateWizard
{
    public enum WizardRunKind
    {
        AsNewProject = 1,
        AsMultiProject = 2,
        AsNewItem = 4
    }

    public interface IWizard
    {
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);
        void ProjectFinishedGenerating(Project project);
        void ProjectItemFinishedGenerating(ProjectItem projectItem);
        bool ShouldAddProjectItem(string filePath);
        void BeforeOpeningFile(ProjectItem projectItem);
        void RunFinished();
    }
}
