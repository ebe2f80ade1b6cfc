// Solution, projects and project items of the Visual Studio stand-in (see Dte.cs). A project is a real project file
// (old-style .csproj/.vbproj with items listed in ItemGroups): its items become the ProjectItems tree (folders from
// the paths, DependentUpon files nested under their parent), its references the late-bound VSProject.References.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace VisualStudio
{
    public sealed partial class Solution : EnvDTE.Solution
    {
        private readonly Dte dte;
        internal readonly List<Project> projects = new List<Project>();

        internal Solution(Dte dte) { this.dte = dte; }

        public EnvDTE.DTE DTE { get { return dte; } }
        public int Count { get { return projects.Count; } }
        public EnvDTE.Projects Projects { get { return new Projects(this); } }
        /// <summary>The stand-in writes no solution file, so the solution is never saved under a name.</summary>
        public string FileName { get { return string.Empty; } }

        /// <summary>Opens the project file in the solution.</summary>
        public EnvDTE.Project AddFromFile(string FileName, bool Exclusive = false)
        {
            if (Exclusive)
                projects.Clear();
            Project project = new Project(dte, Path.GetFullPath(FileName));
            projects.Add(project);
            return project;
        }

        public EnvDTE.Project Item(object index)
        {
            return index is int i ? projects[i - 1] : projects.First(p => string.Equals(p.Name, (string)index, StringComparison.OrdinalIgnoreCase));
        }

        public System.Collections.IEnumerator GetEnumerator() { return projects.GetEnumerator(); }
    }

    public sealed partial class Projects : EnvDTE.Projects
    {
        private readonly Solution solution;

        internal Projects(Solution solution) { this.solution = solution; }

        public int Count { get { return solution.Count; } }
        public EnvDTE.Project Item(object index) { return solution.Item(index); }
        public EnvDTE.DTE Parent { get { return solution.DTE; } }
        public EnvDTE.DTE DTE { get { return solution.DTE; } }
        public System.Collections.IEnumerator GetEnumerator() { return solution.GetEnumerator(); }
    }

    public sealed partial class Project : EnvDTE.Project
    {
        private readonly Dte dte;
        private readonly XDocument document;
        private readonly XNamespace ns;
        private readonly ProjectItems items;

        internal Project(Dte dte, string fileName)
        {
            this.dte = dte;
            FullName = fileName;
            document = XDocument.Load(fileName);
            ns = document.Root.Name.Namespace;
            items = new ProjectItems(this, this, Path.GetDirectoryName(fileName));
            Object = new VSProject(this);
            foreach (XElement element in document.Root.Elements(ns + "ItemGroup").Elements().Where(e => e.Attribute("Include") != null && e.Name.LocalName != "Reference"))
            {
                string include = element.Attribute("Include").Value;
                ProjectItems folder = items;
                string[] parts = include.Split('\\', '/');
                for (int i = 0; i < parts.Length - 1; i++)
                    folder = (ProjectItems)folder.Folder(parts[i]).ProjectItems;
                if (element.Name.LocalName == "Folder")
                    continue;
                string dependentUpon = (string)element.Element(ns + "DependentUpon");
                ProjectItems parent = dependentUpon == null ? folder : (ProjectItems)folder.Item(dependentUpon).ProjectItems;
                parent.Add(new ProjectItem(this, parent, Path.Combine(folder.Directory, parts[parts.Length - 1]), false));
            }
        }

        public string FullName { get; }
        public string FileName { get { return FullName; } }
        public string Name { get { return Path.GetFileNameWithoutExtension(FullName); } set { throw new NotSupportedException("The stand-in does not rename projects."); } }
        public string Kind
        {
            get { return Path.GetExtension(FullName).ToLowerInvariant() == ".vbproj" ? "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}" : "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}"; }
        }
        public EnvDTE.ProjectItems ProjectItems { get { return items; } }
        /// <summary>The language project object (VSLangProj.VSProject in Visual Studio), reached late-bound.</summary>
        public object Object { get; }
        public EnvDTE.DTE DTE { get { return dte; } }
        public EnvDTE.Properties Properties
        {
            get
            {
                return new Properties(this, new[] {
                    new Property(this, "DefaultNamespace", "RootNamespace"),
                    new Property(this, "RootNamespace", "RootNamespace"),
                    new Property(this, "AssemblyName", "AssemblyName"),
                    new Property(this, "FullPath", null) });
            }
        }

        public void Save(string FileName = "")
        {
            document.Save(string.IsNullOrEmpty(FileName) ? FullName : FileName);
        }

        internal string GetProperty(string name)
        {
            if (name == null)
                return Path.GetDirectoryName(FullName) + Path.DirectorySeparatorChar;
            return (string)document.Root.Elements(ns + "PropertyGroup").Elements(ns + name).FirstOrDefault();
        }

        internal void SetProperty(string name, string value)
        {
            document.Root.Elements(ns + "PropertyGroup").Elements(ns + name).First().Value = value;
            Save();
        }

        internal IEnumerable<XElement> ReferenceElements
        {
            get { return document.Root.Elements(ns + "ItemGroup").Elements(ns + "Reference"); }
        }

        /// <summary>Lists an item in the project file (Compile for code, None otherwise) and saves it.</summary>
        internal void Include(string itemType, string path, string dependentUpon)
        {
            string include = path.Substring(Path.GetDirectoryName(FullName).Length + 1).Replace('/', '\\');
            XElement group = document.Root.Elements(ns + "ItemGroup").FirstOrDefault(g => g.Elements(ns + itemType).Any());
            if (group == null)
                document.Root.Add(group = new XElement(ns + "ItemGroup"));
            XElement element = new XElement(ns + itemType, new XAttribute("Include", include));
            if (dependentUpon != null)
                element.Add(new XElement(ns + "DependentUpon", dependentUpon));
            group.Add(element);
            Save();
        }

        internal XElement AddReference(string include)
        {
            XElement group = ReferenceElements.Select(r => r.Parent).FirstOrDefault();
            if (group == null)
                document.Root.Add(group = new XElement(ns + "ItemGroup"));
            XElement element = new XElement(ns + "Reference", new XAttribute("Include", include));
            group.Add(element);
            Save();
            return element;
        }

        internal XName MsBuildName(string localName) { return ns + localName; }

        /// <summary>The first of the full names that is a class of the project's code or a type of mscorlib or of an assembly it references.</summary>
        internal string FirstType(IEnumerable<string> fullNames)
        {
            HashSet<string> classes = new HashSet<string>(Files(items).Where(i => i.FileCodeModel != null).SelectMany(i => SourceFile.ClassNames(((FileCodeModel)i.FileCodeModel).File.Parse(), "")));
            List<Assembly> assemblies = ReferenceElements.Select(LoadReference).Where(a => a != null).Concat(new[] { typeof(object).Assembly }).ToList();
            return fullNames.FirstOrDefault(n => classes.Contains(n) || assemblies.Any(a => a.GetType(n) != null));
        }

        private static IEnumerable<ProjectItem> Files(ProjectItems items)
        {
            return items.Cast<ProjectItem>().SelectMany(i => new[] { i }.Concat(Files((ProjectItems)i.ProjectItems)));
        }

        /// <summary>A referenced assembly: from its HintPath when that file is there, else by name; null when not found.</summary>
        private Assembly LoadReference(XElement reference)
        {
            string hintPath = Path.Combine(Path.GetDirectoryName(FullName), (string)reference.Element(ns + "HintPath") ?? string.Empty);
            return File.Exists(hintPath) ? Assembly.LoadFrom(hintPath) : Assembly.LoadWithPartialName(reference.Attribute("Include").Value);
        }
    }

    public sealed partial class ProjectItems : EnvDTE.ProjectItems
    {
        private readonly Project project;
        private readonly List<ProjectItem> items = new List<ProjectItem>();

        internal ProjectItems(Project project, object parent, string directory)
        {
            this.project = project;
            Parent = parent;
            Directory = directory;
        }

        internal string Directory { get; }
        public object Parent { get; }
        public EnvDTE.Project ContainingProject { get { return project; } }
        public EnvDTE.DTE DTE { get { return project.DTE; } }
        public string Kind { get { return EnvDTE.Constants.vsProjectItemKindPhysicalFolder; } }
        public int Count { get { return items.Count; } }

        public EnvDTE.ProjectItem Item(object index)
        {
            ProjectItem item = index is int i ? items[i - 1] : items.FirstOrDefault(x => string.Equals(x.Name, (string)index, StringComparison.OrdinalIgnoreCase));
            if (item == null)
                throw new ArgumentException("No project item " + index + " in " + Directory);
            return item;
        }

        public System.Collections.IEnumerator GetEnumerator() { return items.GetEnumerator(); }

        /// <summary>Copies the file into this collection's folder (unless it is there already) and adds it.</summary>
        public EnvDTE.ProjectItem AddFromFileCopy(string FilePath)
        {
            string target = Path.Combine(Directory, Path.GetFileName(FilePath));
            if (!string.Equals(Path.GetFullPath(FilePath), target, StringComparison.OrdinalIgnoreCase))
                File.Copy(FilePath, target, true);
            return AddFromFile(target);
        }

        /// <summary>Adds a file of the project folder; X.Designer.cs is nested under X.cs as Visual Studio does.</summary>
        public EnvDTE.ProjectItem AddFromFile(string FileName)
        {
            string name = Path.GetFileName(FileName);
            string extension = Path.GetExtension(name);
            string owner = name.EndsWith(".Designer" + extension, StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - ".Designer".Length - extension.Length) + extension : null;
            ProjectItems parent = owner != null && items.Any(x => string.Equals(x.Name, owner, StringComparison.OrdinalIgnoreCase)) ? (ProjectItems)Item(owner).ProjectItems : this;
            ProjectItem item = new ProjectItem(project, parent, Path.Combine(Directory, name), false);
            parent.Add(item);
            string code = project.Kind == "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}" ? ".vb" : ".cs";
            project.Include(string.Equals(extension, code, StringComparison.OrdinalIgnoreCase) ? "Compile" : "None", item.Path, parent == this ? null : owner);
            return item;
        }

        internal void Add(ProjectItem item) { items.Add(item); }

        internal ProjectItem Folder(string name)
        {
            ProjectItem folder = items.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (folder == null)
                items.Add(folder = new ProjectItem(project, this, Path.Combine(Directory, name), true));
            return folder;
        }
    }

    public sealed partial class ProjectItem : EnvDTE.ProjectItem
    {
        private readonly Project project;
        private readonly bool isFolder;
        private FileCodeModel codeModel;

        internal ProjectItem(Project project, ProjectItems collection, string path, bool isFolder)
        {
            this.project = project;
            this.isFolder = isFolder;
            Collection = collection;
            Path = path;
            ProjectItems = new ProjectItems(project, this, isFolder ? path : System.IO.Path.GetDirectoryName(path));
        }

        internal string Path { get; }
        public string Name { get { return System.IO.Path.GetFileName(Path); } }
        public string Kind { get { return isFolder ? EnvDTE.Constants.vsProjectItemKindPhysicalFolder : EnvDTE.Constants.vsProjectItemKindPhysicalFile; } }
        public EnvDTE.ProjectItems Collection { get; }
        public EnvDTE.ProjectItems ProjectItems { get; }
        public EnvDTE.Project ContainingProject { get { return project; } }
        public EnvDTE.DTE DTE { get { return project.DTE; } }
        public short FileCount { get { return 1; } }
        /// <summary>The language item object (VSLangProj.VSProjectItem in Visual Studio); the stand-in has none.</summary>
        public object Object { get { return null; } }

        /// <summary>A folder's path ends with a separator, as in Visual Studio.</summary>
        public string get_FileNames(short index)
        {
            return isFolder ? Path + System.IO.Path.DirectorySeparatorChar : Path;
        }

        /// <summary>The code model of a C# or VB source file; null for other items.</summary>
        public EnvDTE.FileCodeModel FileCodeModel
        {
            get
            {
                string extension = System.IO.Path.GetExtension(Path).ToLowerInvariant();
                if (codeModel == null && !isFolder && (extension == ".cs" || extension == ".vb"))
                    codeModel = new FileCodeModel(this, new SourceFile(Path));
                return codeModel;
            }
        }

        public EnvDTE.Window Open(string ViewKind = EnvDTE.Constants.vsViewKindPrimary)
        {
            if (!File.Exists(Path) && !isFolder)
                throw new FileNotFoundException("Cannot open " + Path, Path);
            return new Window((Dte)project.DTE, Name, this, ViewKind);
        }
    }

    public sealed partial class Properties : EnvDTE.Properties
    {
        private readonly Project project;
        private readonly Property[] properties;

        internal Properties(Project project, Property[] properties) { this.project = project; this.properties = properties; }

        public int Count { get { return properties.Length; } }
        public object Parent { get { return project; } }
        public EnvDTE.DTE DTE { get { return project.DTE; } }

        public EnvDTE.Property Item(object index)
        {
            Property property = index is int i ? properties[i - 1] : properties.FirstOrDefault(p => p.Name == (string)index);
            if (property == null)
                throw new ArgumentException("No property " + index);
            return property;
        }

        public System.Collections.IEnumerator GetEnumerator() { return properties.GetEnumerator(); }
    }

    /// <summary>A project property kept in the project file (FullPath is the project folder).</summary>
    public sealed partial class Property : EnvDTE.Property
    {
        private readonly Project project;
        private readonly string element;

        internal Property(Project project, string name, string element) { this.project = project; Name = name; this.element = element; }

        public string Name { get; }
        public EnvDTE.DTE DTE { get { return project.DTE; } }

        public object Value
        {
            get { return project.GetProperty(element); }
            set { project.SetProperty(element, (string)value); }
        }
    }

    /// <summary>
    /// Stand-in for VSLangProj.VSProject, which callers reach late-bound (Project.Object, then "References"); its
    /// references are the project file's Reference items.
    /// </summary>
    public sealed class VSProject
    {
        internal VSProject(Project project) { References = new References(project); }

        public References References { get; }
    }

    public sealed class References
    {
        private readonly Project project;

        internal References(Project project) { this.project = project; }

        public int Count { get { return project.ReferenceElements.Count(); } }
        public Reference Item(object index) { return new Reference(project, project.ReferenceElements.ElementAt((int)index - 1)); }

        /// <summary>The reference with the given assembly name, or null.</summary>
        public Reference Find(string bstrIdentity)
        {
            XElement element = project.ReferenceElements.FirstOrDefault(r => string.Equals(Reference.AssemblyName(r), bstrIdentity, StringComparison.OrdinalIgnoreCase));
            return element == null ? null : new Reference(project, element);
        }

        /// <summary>Adds a reference to an assembly file (a bare file name stands for an assembly folder's file).</summary>
        public Reference Add(string bstrPath)
        {
            XElement element = project.AddReference(Path.GetFileNameWithoutExtension(bstrPath));
            if (Path.IsPathRooted(bstrPath))
                element.Add(new XElement(project.MsBuildName("HintPath"), bstrPath));
            project.Save();
            return new Reference(project, element);
        }
    }

    public sealed class Reference
    {
        private readonly Project project;
        private readonly XElement element;

        internal Reference(Project project, XElement element) { this.project = project; this.element = element; }

        internal static string AssemblyName(XElement element) { return element.Attribute("Include").Value.Split(',')[0].Trim(); }

        public string Name { get { return AssemblyName(element); } }
        public string Identity { get { return Name; } }
        public string Path { get { return (string)element.Element(project.MsBuildName("HintPath")) ?? string.Empty; } }

        public bool SpecificVersion
        {
            get { return (bool?)element.Element(project.MsBuildName("SpecificVersion")) ?? element.Attribute("Include").Value.Contains("Version="); }
            set
            {
                element.SetElementValue(project.MsBuildName("SpecificVersion"), value ? "True" : "False");
                project.Save();
            }
        }
    }
}
