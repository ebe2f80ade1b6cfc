// Example for the ObroVik design-time support (ObroVik.OL.VSTO.2005.Design) without Visual Studio: it plays Visual Studio's forms
// designer (Studio.cs) for an add-in project it writes, and a user who closes each dialog. Run it under X:
//   xvfb-run -a mono stubs/DesignExample/bin/Debug/net48/DesignExample.exe [folder]
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObroVik.OL;

namespace DesignExample
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string folder = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "DesignExample"));
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Studio.DeclineUpdateChecks();
            Studio.InstallHelpViewer();
            using (Studio studio = new Studio(folder, "RegionsAddIn"))
            {
                Console.WriteLine("== 1. Adding the manager to the add-in module");
                using (DesignSurface surface = Studio.Design(typeof(OBDELIXAddinModule)))
                {
                    IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                    SelveRenFormsManager manager = (SelveRenFormsManager)host.CreateComponent(typeof(SelveRenFormsManager));
                    IDesigner managerDesigner = host.GetDesigner(manager);
                    Console.WriteLine("on " + host.RootComponent.GetType().Name + ": " + manager.Site.Name + " (" + managerDesigner.GetType().Name + ")");
                    Console.WriteLine("a second manager: " + Refusal(() => Studio.CreateComponent(host, typeof(SelveRenFormsManager))));
                    Studio.WriteRegionState("RegionsAddIn");
                    Console.WriteLine("region state: " + Studio.RegionState("RegionsAddIn"));
                    Console.WriteLine("Reset Regions, dialogs: " + string.Join(", ", User.Answer(() => managerDesigner.Verbs.Cast<DesignerVerb>().Single(v => v.Text == "Reset Regions").Invoke())));
                    Console.WriteLine("region state: " + Studio.RegionState("RegionsAddIn"));
                }
                using (DesignSurface other = Studio.Design(typeof(UserControl)))
                    Console.WriteLine("on a UserControl: " + Refusal(() => Studio.CreateComponent((IDesignerHost)other.GetService(typeof(IDesignerHost)), typeof(SelveRenFormsManager))));
            }

            using (Studio studio = new Studio(folder, "RegionsAddIn"))
            using (DesignSurface surface = Studio.Design(typeof(OBDELIXAddinModule)))
            {
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                SelveRenFormsManager manager = (SelveRenFormsManager)host.CreateComponent(typeof(SelveRenFormsManager));

                Console.WriteLine("== 2. Adding an item");
                SelveRenFormsCollectionItem item = (SelveRenFormsCollectionItem)host.CreateComponent(typeof(SelveRenFormsCollectionItem));
                ((IComponentInitializer)host.GetDesigner(item)).InitializeNewComponent(null);
                manager.Items.Add(item);
                Console.WriteLine(item.Site.Name + " (" + host.GetDesigner(item).GetType().Name + "): UseOfficeThemeForBackground = " + item.UseOfficeThemeForBackground);
                GridProperty formClassName = new GridProperty(surface, item, "FormClassName");
                formClassName.OnDropDown = control =>
                {
                    ListBox list = (ListBox)control;
                    Console.WriteLine("FormClassName drop-down: " + string.Join(", ", list.Items.Cast<string>()));
                    list.SelectedIndex = 0;
                };
                formClassName.Edit();
                Console.WriteLine("FormClassName = " + item.FormClassName);

                Console.WriteLine("== 3. Property grid editing");
                foreach (string property in new[] { "ExplorerItemTypes", "InspectorItemTypes", "InspectorMode", "ExplorerAllowedDropRegions", "InspectorAllowedDropRegions" })
                {
                    GridProperty grid = new GridProperty(surface, item, property);
                    Type type = grid.PropertyDescriptor.PropertyType;
                    List<string> labels = new List<string>();
                    foreach (object flag in Enum.GetValues(type).Cast<object>().Where(v => Convert.ToInt32(v) != 0).Take(2))
                    {
                        grid.PropertyDescriptor.SetValue(item, flag);
                        labels.Add(grid.Text);
                    }
                    string typed = string.Join(";", labels);
                    grid.Text = typed;
                    string shown = grid.Text;
                    object value = grid.PropertyDescriptor.GetValue(item);
                    List<string> unchecking = new List<string>();
                    grid.OnDropDown = control =>
                    {
                        CheckedListBox list = (CheckedListBox)control;
                        unchecking.Add((string)list.CheckedItems[0]);
                        list.SetItemChecked(list.CheckedIndices[0], false);
                    };
                    List<string> dialogs = User.Answer(() => grid.Edit());
                    Console.WriteLine(property + ": typed \"" + typed + "\" -> " + type.Name + " " + Convert.ToInt32(value) + ", shown \"" + shown + "\"; unchecking " + string.Join("", unchecking) + " in the drop-down -> \"" + grid.Text + "\"" + (dialogs.Count > 0 ? " dialogs: " + string.Join(", ", dialogs) : ""));
                }
                foreach (string property in new[] { "FolderNames", "InspectorMessageClasses", "ExplorerMessageClasses" })
                    Console.WriteLine(property + ": " + new GridProperty(surface, item, property).Text);
                GridProperty items = new GridProperty(surface, manager, "Items");
                Console.WriteLine("Items: " + items.Text + "; its editor, dialogs: " + string.Join(", ", User.Answer(() => items.Edit())));

                Console.WriteLine("== 4. Code generation");
                Console.Write(Studio.GenerateCode(surface));
            }

            Console.WriteLine("== 5. The region form designer's verbs");
            using (Studio studio = new Studio(folder, "RegionsAddIn"))
            using (DesignSurface surface = Studio.Design(typeof(SelveRenForm)))
            {
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                IDesigner designer = host.GetDesigner(host.RootComponent);
                Studio.WriteRegionState("RegionsAddIn");
                Console.WriteLine("region state: " + Studio.RegionState("RegionsAddIn"));
                foreach (DesignerVerb verb in designer.Verbs)
                {
                    List<string> dialogs = User.Answer(verb.Invoke);
                    Console.WriteLine(verb.Text + ": dialogs [" + string.Join(", ", dialogs) + "], " + (verb.Text == "Getting Started" ? "Help Viewer shows [" + string.Join(", ", Studio.HelpShown()) + "]" : "region state " + Studio.RegionState("RegionsAddIn")));
                }
            }
            return 0;
        }

        private static string Refusal(Action action)
        {
            try
            {
                action();
                return "accepted";
            }
            catch (Exception e)
            {
                return "refused: " + e.Message;
            }
        }
    }
}
