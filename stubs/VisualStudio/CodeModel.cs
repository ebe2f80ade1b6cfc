// Code model of the Visual Studio stand-in (see Dte.cs and SourceFile.cs). An element is known by its kind, name
// and place in its parent; its text positions are looked up in the current file text on every call, so points taken
// after an edit see the edited text. Edit points insert straight into the file.
using System;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;

namespace VisualStudio
{
    public sealed partial class FileCodeModel : EnvDTE.FileCodeModel
    {
        private readonly ProjectItem item;
        internal readonly SourceFile File;

        internal FileCodeModel(ProjectItem item, SourceFile file) { this.item = item; File = file; }

        public EnvDTE.ProjectItem Parent { get { return item; } }
        public EnvDTE.DTE DTE { get { return item.DTE; } }
        public string Language { get { return File.IsVB ? CodeModelLanguageConstants.vsCMLanguageVB : CodeModelLanguageConstants.vsCMLanguageCSharp; } }
        public EnvDTE.CodeElements CodeElements { get { return new CodeElements(this, null, File.Parse()); } }
    }

    public sealed partial class CodeElements : EnvDTE.CodeElements
    {
        private readonly FileCodeModel model;
        private readonly List<CodeElement> elements;

        internal CodeElements(FileCodeModel model, CodeElement parent, List<SourceNode> nodes)
        {
            this.model = model;
            Parent = (object)parent ?? model;
            elements = nodes.Select((n, i) => CodeElement.Create(model, parent, n, nodes.Take(i).Count(o => o.Kind == n.Kind && o.Name == n.Name))).ToList();
        }

        public object Parent { get; }
        public EnvDTE.DTE DTE { get { return model.DTE; } }
        public int Count { get { return elements.Count; } }

        public EnvDTE.CodeElement Item(object index)
        {
            CodeElement element = index is int i ? elements[i - 1] : elements.FirstOrDefault(e => e.Name == (string)index);
            if (element == null)
                throw new ArgumentException("No code element " + index);
            return element;
        }

        public System.Collections.IEnumerator GetEnumerator() { return elements.GetEnumerator(); }
    }

    /// <summary>A namespace, class, function, property or field of a source file.</summary>
    public abstract partial class CodeElement : EnvDTE.CodeElement
    {
        internal readonly FileCodeModel Model;
        private readonly CodeElement parent;
        private readonly int ordinal;

        internal CodeElement(FileCodeModel model, CodeElement parent, SourceNode node, int ordinal)
        {
            Model = model;
            this.parent = parent;
            this.ordinal = ordinal;
            Kind = node.Kind;
            Name = node.Name;
        }

        internal static CodeElement Create(FileCodeModel model, CodeElement parent, SourceNode node, int ordinal)
        {
            switch (node.Kind)
            {
                case vsCMElement.vsCMElementNamespace: return new CodeNamespace(model, parent, node, ordinal);
                case vsCMElement.vsCMElementClass: return new CodeClass(model, parent, node, ordinal);
                case vsCMElement.vsCMElementFunction: return new CodeFunction(model, parent, node, ordinal);
                case vsCMElement.vsCMElementProperty: return new CodeProperty(model, parent, node, ordinal);
                default: return new CodeVariable(model, parent, node, ordinal);
            }
        }

        public vsCMElement Kind { get; }
        public string Name { get; set; }
        public string FullName { get { return parent == null ? Name : parent.FullName + "." + Name; } }
        public EnvDTE.DTE DTE { get { return Model.DTE; } }
        public EnvDTE.ProjectItem ProjectItem { get { return Model.Parent; } }
        public string Language { get { return Model.Language; } }
        public vsCMInfoLocation InfoLocation { get { return vsCMInfoLocation.vsCMInfoLocationProject; } }
        public bool IsCodeType { get { return Kind == vsCMElement.vsCMElementClass; } }
        /// <summary>The collection this element belongs to (its parent's members).</summary>
        public EnvDTE.CodeElements Collection { get { return parent == null ? Model.CodeElements : parent.Children; } }
        public EnvDTE.CodeElements Children { get { return new CodeElements(Model, this, Node.Children); } }
        public EnvDTE.TextPoint StartPoint { get { return GetStartPoint(); } }
        public EnvDTE.TextPoint EndPoint { get { return GetEndPoint(); } }

        /// <summary>The element as it stands in the current file text.</summary>
        internal SourceNode Node
        {
            get
            {
                List<SourceNode> level = parent == null ? Model.File.Parse() : parent.Node.Children;
                SourceNode node = level.Where(n => n.Kind == Kind && n.Name == Name).Skip(ordinal).FirstOrDefault();
                if (node == null)
                    throw new InvalidOperationException("The code element " + Name + " is no longer in " + Model.File.Path);
                return node;
            }
        }

        /// <summary>The body part of a function or property is the text between its braces (VB: its header and End line).</summary>
        public EnvDTE.TextPoint GetStartPoint(vsCMPart Part = vsCMPart.vsCMPartWholeWithAttributes)
        {
            SourceNode node = Node;
            return new TextPoint(Model.File, Part == vsCMPart.vsCMPartBody ? node.BodyStart : node.Start);
        }

        public EnvDTE.TextPoint GetEndPoint(vsCMPart Part = vsCMPart.vsCMPartWholeWithAttributes)
        {
            SourceNode node = Node;
            return new TextPoint(Model.File, Part == vsCMPart.vsCMPartBody ? node.BodyEnd : node.End);
        }
    }

    public sealed partial class CodeNamespace : CodeElement, EnvDTE.CodeNamespace
    {
        internal CodeNamespace(FileCodeModel model, CodeElement parent, SourceNode node, int ordinal) : base(model, parent, node, ordinal) { }

        public EnvDTE.CodeElements Members { get { return Children; } }
    }

    public sealed partial class CodeClass : CodeElement, EnvDTE.CodeClass
    {
        internal CodeClass(FileCodeModel model, CodeElement parent, SourceNode node, int ordinal) : base(model, parent, node, ordinal) { }

        public EnvDTE.CodeElements Members { get { return Children; } }
        /// <summary>The base class and interfaces named in the declaration (VB: its Inherits line), named by their full names.</summary>
        public EnvDTE.CodeElements Bases { get { return new CodeElements(Model, null, Node.Bases.Select(b => new SourceNode { Kind = vsCMElement.vsCMElementClass, Name = FullNameOf(b) }).ToList()); } }

        /// <summary>
        /// The full name of a type named in this class, found as the compiler finds it: the name in each enclosing
        /// namespace (innermost first), as written, then in each namespace the file imports; the first that the project
        /// sees, else the name as written.
        /// </summary>
        private string FullNameOf(string name)
        {
            List<string> candidates = new List<string>();
            for (string scope = FullName; scope.Contains("."); )
            {
                scope = scope.Substring(0, scope.LastIndexOf('.'));
                candidates.Add(scope + "." + name);
            }
            candidates.Add(name);
            candidates.AddRange(Model.File.Imports().Select(i => i + "." + name));
            return ((Project)ProjectItem.ContainingProject).FirstType(candidates) ?? name;
        }

        /// <summary>
        /// Declares a field after the member given as Position (a code element, or 0 for the top of the class,
        /// -1 for its end), indented like that member.
        /// </summary>
        public EnvDTE.CodeVariable AddVariable(string Name, object Type, object Position, vsCMAccess Access = vsCMAccess.vsCMAccessDefault, object Location = null)
        {
            string text = Model.File.Text;
            SourceNode node = Node;
            string declaration;
            if (Model.File.IsVB)
                declaration = (Access == vsCMAccess.vsCMAccessPublic ? "Public " : Access == vsCMAccess.vsCMAccessProject ? "Friend " : Access == vsCMAccess.vsCMAccessProtected ? "Protected " : "Private ") + Name + " As " + Type;
            else
                declaration = (Access == vsCMAccess.vsCMAccessPublic ? "public " : Access == vsCMAccess.vsCMAccessProject ? "internal " : Access == vsCMAccess.vsCMAccessProtected ? "protected " : "private ") + Type + " " + Name + ";";
            CodeElement after = Position as CodeElement;
            int offset;
            string indent;
            if (after != null)
            {
                SourceNode previous = after.Node;
                offset = SourceFile.LineEnd(text, previous.End - 1);
                indent = SourceFile.Indentation(text, previous.Start);
            }
            else
            {
                bool atEnd = Position is int && (int)Position == -1;
                offset = SourceFile.LineEnd(text, Math.Max(atEnd ? node.BodyEnd - 1 : node.BodyStart - 1, 0));
                indent = SourceFile.Indentation(text, node.Start) + SourceFile.IndentUnit(text);
            }
            Model.File.Insert(offset, (text.Contains("\r\n") ? "\r\n" : "\n") + indent + declaration);
            return (EnvDTE.CodeVariable)Children.Cast<CodeElement>().Last(e => e.Kind == vsCMElement.vsCMElementVariable && e.Name == Name);
        }
    }

    public sealed partial class CodeFunction : CodeElement, EnvDTE.CodeFunction
    {
        internal CodeFunction(FileCodeModel model, CodeElement parent, SourceNode node, int ordinal) : base(model, parent, node, ordinal) { }
    }

    public sealed partial class CodeProperty : CodeElement, EnvDTE.CodeProperty
    {
        internal CodeProperty(FileCodeModel model, CodeElement parent, SourceNode node, int ordinal) : base(model, parent, node, ordinal) { }
    }

    public sealed partial class CodeVariable : CodeElement, EnvDTE.CodeVariable
    {
        internal CodeVariable(FileCodeModel model, CodeElement parent, SourceNode node, int ordinal) : base(model, parent, node, ordinal) { }

        public EnvDTE.CodeTypeRef Type { get { return new CodeTypeRef(this, Node.Type); } set { throw new NotSupportedException("The stand-in does not retype fields."); } }
    }

    /// <summary>A field's type as written in the source.</summary>
    public sealed partial class CodeTypeRef : EnvDTE.CodeTypeRef
    {
        private readonly CodeElement parent;

        internal CodeTypeRef(CodeElement parent, string type) { this.parent = parent; AsString = type; AsFullName = type; }

        public string AsString { get; }
        public string AsFullName { get; }
        public object Parent { get { return parent; } }
        public EnvDTE.DTE DTE { get { return parent.DTE; } }
    }

    public partial class TextPoint : EnvDTE.TextPoint
    {
        internal readonly SourceFile File;

        internal TextPoint(SourceFile file, int offset) { File = file; Offset = offset; }

        /// <summary>Zero-based character offset in the file text.</summary>
        internal int Offset { get; set; }
        public int AbsoluteCharOffset { get { return Offset + 1; } }
        public int Line { get { return File.Text.Substring(0, Offset).Count(c => c == '\n') + 1; } }
        public int LineCharOffset { get { return Offset - SourceFile.LineStart(File.Text, Offset) + 1; } }
        public bool AtStartOfLine { get { return Offset == SourceFile.LineStart(File.Text, Offset); } }
        public bool AtEndOfDocument { get { return Offset >= File.Text.Length; } }

        public EnvDTE.EditPoint CreateEditPoint() { return new EditPoint(File, Offset); }
    }

    public sealed partial class EditPoint : TextPoint, EnvDTE.EditPoint
    {
        internal EditPoint(SourceFile file, int offset) : base(file, offset) { }

        /// <summary>Inserts at the point, which then stands after the inserted text.</summary>
        public void Insert(string Text)
        {
            File.Insert(Offset, Text);
            Offset += Text.Length;
        }

        /// <summary>The text up to another point, or the given number of characters.</summary>
        public string GetText(object PointOrCount)
        {
            string text = File.Text;
            int end = PointOrCount is TextPoint ? ((TextPoint)PointOrCount).Offset : Offset + Convert.ToInt32(PointOrCount);
            return text.Substring(Math.Min(Offset, end), Math.Abs(end - Offset));
        }

        public void SmartFormat(EnvDTE.TextPoint Point)
        {
            Offset += File.SmartFormat(((TextPoint)Point).Offset, Offset);
        }
    }
}
