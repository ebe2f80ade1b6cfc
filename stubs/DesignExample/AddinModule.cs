// Stand-in for the add-in module of an ObroVik add-in project. The real module class comes with the add-in host
// (it is not in this tree); SelveRenFormsManagerDesigner accepts a root component by its type name
// (OBDELIXAddinModule and three others), and Visual Studio designs such a module as a component document.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace DesignExample
{
    [Designer(typeof(ModuleDesigner), typeof(IRootDesigner))]
    public class OBDELIXAddinModule : Component
    {
    }

    /// <summary>
    /// Visual Studio's designer for a component document (Mono's ComponentDocumentDesigner is not implemented): its
    /// view is the tray that lists the module's components.
    /// </summary>
    public sealed class ModuleDesigner : ComponentDesigner, IRootDesigner
    {
        private ListBox tray;

        ViewTechnology[] IRootDesigner.SupportedTechnologies { get { return new[] { ViewTechnology.Default }; } }

        object IRootDesigner.GetView(ViewTechnology technology)
        {
            if (tray == null)
            {
                tray = new ListBox();
                foreach (IComponent component in Component.Site.Container.Components)
                    tray.Items.Add(component.Site.Name);
            }
            return tray;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && tray != null)
                tray.Dispose();
            base.Dispose(disposing);
        }
    }
}
