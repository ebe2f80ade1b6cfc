// Stand-in for the Visual Studio host (its EnvDTE automation model), which this machine lacks. The classes here
// implement the served EnvDTE interfaces over a real project folder: Solution.AddFromFile reads a project file,
// files added through ProjectItems are copied into the project folder and listed in the project file, and edits
// made through the code model (EditPoint.Insert, SmartFormat, CodeClass.AddVariable) are written to the source
// file at once. Members of the interfaces that nothing here calls throw NotImplementedException (NotUsed.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace VisualStudio
{
    public sealed partial class Dte : EnvDTE._DTE
    {
        private readonly List<object> selection = new List<object>();

        public Dte(string version)
        {
            Version = version;
            Solution = new Solution(this);
            MainWindow = new Window(this, "Microsoft Visual Studio", null, EnvDTE.Constants.vsViewKindPrimary);
            Commands = new Commands(this);
        }

        public string Version { get; }
        public EnvDTE.Solution Solution { get; }
        public EnvDTE.Window MainWindow { get; }
        public EnvDTE.Window ActiveWindow { get; internal set; }
        public EnvDTE.Commands Commands { get; }
        public bool SuppressUI { get; set; }
        /// <summary>The registry root a Visual Studio of this version keeps its settings under.</summary>
        public string RegistryRoot { get { return @"Software\Microsoft\VisualStudio\" + Version; } }

        /// <summary>The document of the active window (the file open in the designer), if any.</summary>
        public EnvDTE.Document ActiveDocument
        {
            get { return ActiveWindow == null || ActiveWindow.ProjectItem == null ? null : new Document((Window)ActiveWindow); }
        }

        /// <summary>Selects projects and project items in Solution Explorer, as the user does before Add New Item.</summary>
        public void Select(params object[] items)
        {
            selection.Clear();
            selection.AddRange(items);
        }

        public object ActiveSolutionProjects
        {
            get { return selection.Select(o => o as EnvDTE.Project ?? ((EnvDTE.ProjectItem)o).ContainingProject).Distinct().Cast<object>().ToArray(); }
        }

        public EnvDTE.SelectedItems SelectedItems
        {
            get { return new SelectedItems(this, selection); }
        }

        public void ExecuteCommand(string CommandName, string CommandArgs = "")
        {
            if (!Commands.Item(CommandName).IsAvailable)
                throw new ArgumentException("Command \"" + CommandName + "\" is not available.");
            if (CommandName == "File.SaveAll")
                foreach (Project project in ((Solution)Solution).projects)
                    project.Save();
        }
    }

    /// <summary>The commands the stand-in can execute through DTE.ExecuteCommand.</summary>
    public sealed partial class Commands : EnvDTE.Commands
    {
        private static readonly string[] names = { "File.SaveAll" };
        private readonly Dte dte;

        internal Commands(Dte dte) { this.dte = dte; }

        public EnvDTE.DTE DTE { get { return dte; } }
        public int Count { get { return names.Length; } }

        public EnvDTE.Command Item(object index, int ID = -1)
        {
            string name = index is int i ? names[i - 1] : names.FirstOrDefault(n => string.Equals(n, (string)index, StringComparison.OrdinalIgnoreCase));
            if (name == null)
                throw new ArgumentException("Unknown command " + index);
            return new Command(dte, name, Array.IndexOf(names, name) + 1);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return Enumerable.Range(1, names.Length).Select(i => Item(i)).GetEnumerator();
        }
    }

    public sealed partial class Command : EnvDTE.Command
    {
        private readonly Dte dte;

        internal Command(Dte dte, string name, int id) { this.dte = dte; Name = name; ID = id; }

        public string Name { get; }
        public int ID { get; }
        public EnvDTE.DTE DTE { get { return dte; } }
        /// <summary>File.SaveAll needs an open solution with at least one project.</summary>
        public bool IsAvailable { get { return dte.Solution.Count > 0; } }
    }

    public sealed partial class Window : EnvDTE.Window
    {
        private readonly Dte dte;

        internal Window(Dte dte, string caption, EnvDTE.ProjectItem projectItem, string viewKind)
        {
            this.dte = dte;
            Caption = caption;
            ProjectItem = projectItem;
            ObjectKind = viewKind;
            Visible = projectItem == null;
        }

        public string Caption { get; set; }
        public EnvDTE.ProjectItem ProjectItem { get; }
        /// <summary>The view the window shows (EnvDTE.Constants.vsViewKind*).</summary>
        public string ObjectKind { get; }
        public string Kind { get { return ProjectItem == null ? "Tool" : "Document"; } }
        public bool Visible { get; set; }
        public EnvDTE.DTE DTE { get { return dte; } }
        /// <summary>The stand-in draws no native windows, so no window has a handle.</summary>
        public IntPtr HWnd { get { return IntPtr.Zero; } }

        public void Activate()
        {
            Visible = true;
            dte.ActiveWindow = this;
        }
    }

    /// <summary>A project item open in a window.</summary>
    public sealed partial class Document : EnvDTE.Document
    {
        private readonly Window window;

        internal Document(Window window) { this.window = window; }

        public EnvDTE.ProjectItem ProjectItem { get { return window.ProjectItem; } }
        public string Name { get { return ProjectItem.Name; } }
        public string FullName { get { return ProjectItem.get_FileNames(1); } }
        public EnvDTE.Window ActiveWindow { get { return window; } }
        public EnvDTE.DTE DTE { get { return window.DTE; } }
    }

    public sealed partial class SelectedItems : EnvDTE.SelectedItems
    {
        private readonly Dte dte;
        private readonly List<object> items;

        internal SelectedItems(Dte dte, List<object> items) { this.dte = dte; this.items = items; }

        public int Count { get { return items.Count; } }
        public bool MultiSelect { get { return items.Count > 1; } }
        public EnvDTE.DTE DTE { get { return dte; } }
        public EnvDTE.SelectedItem Item(object index) { return new SelectedItem(dte, items[(int)index - 1]); }
        public System.Collections.IEnumerator GetEnumerator() { return items.Select(o => new SelectedItem(dte, o)).GetEnumerator(); }
    }

    public sealed partial class SelectedItem : EnvDTE.SelectedItem
    {
        private readonly Dte dte;
        private readonly object item;

        internal SelectedItem(Dte dte, object item) { this.dte = dte; this.item = item; }

        public EnvDTE.Project Project { get { return item as EnvDTE.Project; } }
        public EnvDTE.ProjectItem ProjectItem { get { return item as EnvDTE.ProjectItem; } }
        public string Name { get { return Project != null ? Project.Name : ProjectItem.Name; } }
        public EnvDTE.DTE DTE { get { return dte; } }
    }
}
