// Visual Studio's part for the ObroVik designers (ObroVik.OL.VSTO.2005.Design): an add-in project folder open in the Visual Studio
// stand-in (stubs/VisualStudio) and registered in its running object table as this process's Visual Studio, design
// surfaces, the property grid's editing context, and a user who answers modal dialogs.
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.CSharp;
using Microsoft.Win32;
using VisualStudio;

namespace DesignExample
{
    /// <summary>
    /// A Visual Studio 2015 running in this process, with an add-in project (C#, or Visual Basic) open (selected in
    /// Solution Explorer) and its add-in module the active document.
    /// </summary>
    public sealed class Studio : IDisposable
    {
        private readonly int cookie;

        public Studio(string folder, string name, bool vb = false)
        {
            Dte dte = new Dte("14.0");
            EnvDTE.Project project = dte.Solution.AddFromFile(vb ? WriteVBProject(folder, name) : WriteProject(folder, name));
            dte.Select(project);
            project.ProjectItems.Item(vb ? "AddinModule.vb" : "AddinModule.cs").Open().Activate();
            cookie = RunningObjectTable.RegisterDte(dte);
        }

        public void Dispose()
        {
            RunningObjectTable.Current.Revoke(cookie);
        }

        private static readonly string helpLog = Path.Combine(Path.GetTempPath(), "DesignExample-help-" + System.Diagnostics.Process.GetCurrentProcess().Id);

        /// <summary>
        /// The Help Viewer that Visual Studio 2015 installs, registered where Visual Studio's setup puts it: a script
        /// that notes the catalog and query it is asked to show instead of showing them.
        /// </summary>
        public static void InstallHelpViewer()
        {
            string folder = Path.Combine(Path.GetTempPath(), "DesignExample-HelpViewer");
            Directory.CreateDirectory(folder);
            string viewer = Path.Combine(folder, "HlpViewer.exe");
            File.WriteAllText(viewer, "#!/bin/sh\nprintf '%s\\n' \"$*\" >> '" + helpLog + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Help\v2.2"))
                key.SetValue("AppRoot", folder);
        }

        /// <summary>What the Help Viewer was asked to show since the last call (it runs apart, so this waits a little).</summary>
        public static List<string> HelpShown()
        {
            for (int i = 0; i < 50 && !File.Exists(helpLog); i++)
                System.Threading.Thread.Sleep(100);
            if (!File.Exists(helpLog))
                return new List<string>();
            List<string> shown = File.ReadAllLines(helpLog).ToList();
            File.Delete(helpLog);
            return shown;
        }

        /// <summary>The user's answer to the region form designer's update check: don't ask again (so no download starts).</summary>
        public static void DeclineUpdateChecks()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ObroVik\User Settings\Regions for Microsoft Outlook and VSTO\"))
                key.SetValue("CheckForUpdates", 0);
        }

        private static readonly string addIns = @"Software\Microsoft\Office\Outlook\AddIns\OBDELIXForm";
        private static string AddInKey(string assemblyName) { return @"Software\Microsoft\Office\Common\VSTOUserData\" + assemblyName + @"\ADXXOL"; }

        /// <summary>Region state as the add-in leaves it at run time: the regions' layouts and a folder's web view under its own key, and its Outlook add-in entry.</summary>
        public static void WriteRegionState(string assemblyName)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AddInKey(assemblyName)))
            {
                using (RegistryKey item = key.CreateSubKey("SelveRenFormsCollectionItem0"))
                    item.SetValue("ExplorerLayout", 1);
                using (RegistryKey item = key.CreateSubKey("SelveRenFormsCollectionItem1"))
                    item.SetValue("InspectorLayout", 2);
                using (RegistryKey webView = key.CreateSubKey("WebView"))
                    webView.SetValue("0000", new[] { "about:blank", "True" });
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(addIns))
                key.SetValue(assemblyName, 3);
        }

        /// <summary>The add-in's value and subkey names, and the Outlook add-in entry's values.</summary>
        public static string RegionState(string assemblyName)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AddInKey(assemblyName)))
            using (RegistryKey outlook = Registry.CurrentUser.CreateSubKey(addIns))
                return "values [" + string.Join(", ", key.GetValueNames()) + "], keys [" + string.Join(", ", key.GetSubKeyNames().OrderBy(n => n)) + "], Outlook add-in values [" + string.Join(", ", outlook.GetValueNames()) + "]";
        }

        /// <summary>The designer loader's flush: the root's CodeDom serializer writes the class, each component through its own serializer.</summary>
        public static string GenerateCode(DesignSurface surface)
        {
            IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            DesignerSerializationManager manager = new DesignerSerializationManager(surface);
            using (manager.CreateSession())
            {
                // The provider that .NET's manager finds through the serializer's DefaultSerializationProvider attribute; Mono leaves it to the loader.
                ((IDesignerSerializationManager)manager).AddSerializationProvider((IDesignerSerializationProvider)Activator.CreateInstance(Type.GetType("System.ComponentModel.Design.Serialization.CodeDomSerializationProvider, System.Design"), true));
                // The root's serializer that Mono's CodeDomDesignerLoader asks for.
                CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(host.RootComponent.GetType(), Type.GetType("System.ComponentModel.Design.Serialization.RootCodeDomSerializer, System.Design"));
                CodeTypeDeclaration type = (CodeTypeDeclaration)serializer.Serialize(manager, host.RootComponent);
                StringWriter writer = new StringWriter();
                new CSharpCodeProvider().GenerateCodeFromType(type, writer, new CodeGeneratorOptions { BracingStyle = "C" });
                return writer.ToString();
            }
        }

        /// <summary>
        /// Adds a new component of the type for the user as Visual Studio's designer host does: when creating or adding it
        /// throws (its designer refuses it), the component is taken off the surface again and the error passed on.
        /// Mono's host keeps such a component.
        /// </summary>
        public static IComponent CreateComponent(IDesignerHost host, Type type)
        {
            List<IComponent> before = host.Container.Components.Cast<IComponent>().ToList();
            try
            {
                return host.CreateComponent(type);
            }
            catch
            {
                foreach (IComponent added in host.Container.Components.Cast<IComponent>().Except(before).ToList())
                    host.Container.Remove(added);
                throw;
            }
        }

        /// <summary>Opens a designer on a new root component of the type, with Visual Studio's naming of components.</summary>
        public static DesignSurface Design(Type rootType)
        {
            ServiceContainer services = new ServiceContainer();
            services.AddService(typeof(INameCreationService), new NameCreationService());
            DesignSurface surface = new DesignSurface(services);
            surface.BeginLoad(new RootLoader(rootType));
            if (!surface.IsLoaded)
                throw (Exception)surface.LoadErrors.Cast<object>().First();
            return surface;
        }

        /// <summary>
        /// Creates the root component; a form becomes a child window (TopLevel false), as .NET's designer frame makes it
        /// before it takes the form in (Mono's DocumentDesigner leaves that out and refuses a top-level form).
        /// </summary>
        private sealed class RootLoader : DesignerLoader
        {
            private readonly Type rootType;

            public RootLoader(Type rootType) { this.rootType = rootType; }

            public override void BeginLoad(IDesignerLoaderHost host)
            {
                IComponent root = (IComponent)Activator.CreateInstance(rootType);
                if (root is Form form)
                    form.TopLevel = false;
                host.Container.Add(root, ((INameCreationService)host.GetService(typeof(INameCreationService))).CreateName(host.Container, rootType));
                host.EndLoad(rootType.FullName, true, null);
            }

            public override void Dispose() { }
        }

        /// <summary>Names a new component after its type, camel-cased and numbered (selveRenFormsManager1, obdelixAddinModule1).</summary>
        private sealed class NameCreationService : INameCreationService
        {
            public string CreateName(IContainer container, Type dataType)
            {
                string type = dataType.Name;
                int upper = type.TakeWhile(char.IsUpper).Count();
                int lower = upper > 1 && upper < type.Length ? upper - 1 : 1;
                string name = type.Substring(0, lower).ToLowerInvariant() + type.Substring(lower);
                int i = 1;
                while (container != null && container.Components[name + i] != null)
                    i++;
                return name + i;
            }

            public bool IsValidName(string name)
            {
                return name.Length > 0 && (char.IsLetter(name[0]) || name[0] == '_') && name.All(c => char.IsLetterOrDigit(c) || c == '_');
            }

            public void ValidateName(string name)
            {
                if (!IsValidName(name))
                    throw new ArgumentException("Invalid component name " + name);
            }
        }

        /// <summary>
        /// An add-in project: its module, two region forms derived from SelveRenForm (one with a designer part, one
        /// naming its base through a using directive) and a plain form.
        /// </summary>
        private static string WriteProject(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name + ".csproj");
            File.WriteAllText(file, string.Join("\r\n",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>",
                "<Project ToolsVersion=\"4.0\" DefaultTargets=\"Build\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">",
                "  <PropertyGroup>",
                "    <OutputType>Library</OutputType>",
                "    <RootNamespace>" + name + "</RootNamespace>",
                "    <AssemblyName>" + name + "</AssemblyName>",
                "  </PropertyGroup>",
                "  <ItemGroup>",
                "    <Reference Include=\"ObroVik.OL.VSTO.2005\" />",
                "  </ItemGroup>",
                "  <ItemGroup>",
                "    <Compile Include=\"AddinModule.cs\" />",
                "    <Compile Include=\"Regions\\Region1.cs\" />",
                "    <Compile Include=\"Regions\\Region1.Designer.cs\">",
                "      <DependentUpon>Region1.cs</DependentUpon>",
                "    </Compile>",
                "    <Compile Include=\"Region2.cs\" />",
                "    <Compile Include=\"Options.cs\" />",
                "  </ItemGroup>",
                "</Project>", ""));
            Directory.CreateDirectory(Path.Combine(folder, "Regions"));
            Write(folder, "AddinModule.cs", "namespace " + name, "{", "    public partial class AddinModule : DesignExample.OBDELIXAddinModule", "    {", "    }", "}");
            Write(folder, "Regions/Region1.cs", "namespace " + name + ".Regions", "{", "    public partial class Region1 : ObroVik.OL.SelveRenForm", "    {", "    }", "}");
            Write(folder, "Regions/Region1.Designer.cs", "namespace " + name + ".Regions", "{", "    partial class Region1", "    {", "        private void InitializeComponent()", "        {", "        }", "    }", "}");
            Write(folder, "Region2.cs", "using ObroVik.OL;", "", "namespace " + name, "{", "    public class Region2 : SelveRenForm", "    {", "    }", "}");
            Write(folder, "Options.cs", "namespace " + name, "{", "    public class Options : System.Windows.Forms.Form", "    {", "    }", "}");
            return file;
        }

        /// <summary>
        /// The add-in project in Visual Basic: its module, a region form naming its base in full, one naming it through
        /// Imports, and a plain form. It has no root namespace, which the stand-in's code model would leave out of the
        /// classes' full names (Visual Studio puts it first).
        /// </summary>
        private static string WriteVBProject(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name + ".vbproj");
            File.WriteAllText(file, string.Join("\r\n",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>",
                "<Project ToolsVersion=\"4.0\" DefaultTargets=\"Build\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">",
                "  <PropertyGroup>",
                "    <OutputType>Library</OutputType>",
                "    <AssemblyName>" + name + "</AssemblyName>",
                "  </PropertyGroup>",
                "  <ItemGroup>",
                "    <Reference Include=\"ObroVik.OL.VSTO.2005\" />",
                "    <Reference Include=\"System.Windows.Forms\" />",
                "  </ItemGroup>",
                "  <ItemGroup>",
                "    <Compile Include=\"AddinModule.vb\" />",
                "    <Compile Include=\"Region1.vb\" />",
                "    <Compile Include=\"Region2.vb\" />",
                "    <Compile Include=\"Options.vb\" />",
                "  </ItemGroup>",
                "</Project>", ""));
            Write(folder, "AddinModule.vb", "Public Class AddinModule", "    Inherits DesignExample.OBDELIXAddinModule", "End Class");
            Write(folder, "Region1.vb", "Partial Public Class Region1", "    Inherits ObroVik.OL.SelveRenForm", "End Class");
            Write(folder, "Region2.vb", "Imports ObroVik.OL", "", "Public Class Region2", "    Inherits SelveRenForm", "End Class");
            Write(folder, "Options.vb", "Imports System.Windows.Forms", "", "Public Class Options", "    Inherits Form", "End Class");
            return file;
        }

        private static void Write(string folder, string file, params string[] lines)
        {
            File.WriteAllText(Path.Combine(folder, file), string.Join("\r\n", lines) + "\r\n");
        }
    }

    /// <summary>The property grid editing one property of a component: its context, drop-down and dialog.</summary>
    public sealed class GridProperty : ITypeDescriptorContext, IWindowsFormsEditorService
    {
        private readonly IServiceProvider services;

        public GridProperty(IServiceProvider services, object instance, string property)
        {
            this.services = services;
            Instance = instance;
            PropertyDescriptor = TypeDescriptor.GetProperties(instance)[property];
        }

        public object Instance { get; }
        public PropertyDescriptor PropertyDescriptor { get; }
        /// <summary>What the user does in a drop-down the editor shows.</summary>
        public Action<Control> OnDropDown { get; set; }

        /// <summary>The text the grid shows for the value, or sets when the user types it.</summary>
        public string Text
        {
            get { return PropertyDescriptor.Converter.ConvertToString(this, PropertyDescriptor.GetValue(Instance)); }
            set { PropertyDescriptor.SetValue(Instance, PropertyDescriptor.Converter.ConvertFromString(this, value)); }
        }

        /// <summary>The "..." or drop-down button: runs the property's editor and stores what it returns.</summary>
        public object Edit()
        {
            UITypeEditor editor = (UITypeEditor)PropertyDescriptor.GetEditor(typeof(UITypeEditor));
            object value = editor.EditValue(this, this, PropertyDescriptor.GetValue(Instance));
            if (!PropertyDescriptor.IsReadOnly)
                PropertyDescriptor.SetValue(Instance, value);
            return value;
        }

        public IContainer Container { get { return Instance is IComponent c && c.Site != null ? c.Site.Container : null; } }
        public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : services?.GetService(serviceType); }
        public bool OnComponentChanging() { return true; }
        public void OnComponentChanged() { }
        public void DropDownControl(Control control) { OnDropDown?.Invoke(control); }
        public void CloseDropDown() { }

        /// <summary>Shows the dialog over the main window, which the stand-in keeps at the screen's origin.</summary>
        public DialogResult ShowDialog(Form dialog)
        {
            dialog.StartPosition = FormStartPosition.Manual;
            dialog.Location = System.Drawing.Point.Empty;
            return dialog.ShowDialog();
        }
    }

    /// <summary>The user at modal dialogs: closes each one soon after it opens and notes its caption.</summary>
    public static class User
    {
        public static List<string> Answer(Action action)
        {
            List<string> dialogs = new List<string>();
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    {
                        dialogs.Add(form.Text);
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return dialogs;
        }
    }
}
