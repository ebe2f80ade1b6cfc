// Members of the EnvDTE interfaces that the Visual Studio stand-in (see Dte.cs) implements but nothing calls.
using System;

namespace VisualStudio
{
    partial class CodeClass
    {
        EnvDTE.vsCMAccess EnvDTE.CodeClass.Access { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.CodeAttribute EnvDTE.CodeClass.AddAttribute(string Name, string Value, object Position) => throw new NotImplementedException();
        EnvDTE.CodeElement EnvDTE.CodeClass.AddBase(object Base, object Position) => throw new NotImplementedException();
        EnvDTE.CodeClass EnvDTE.CodeClass.AddClass(string Name, object Position, object Bases, object ImplementedInterfaces, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeDelegate EnvDTE.CodeClass.AddDelegate(string Name, object Type, object Position, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeEnum EnvDTE.CodeClass.AddEnum(string Name, object Position, object Bases, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeFunction EnvDTE.CodeClass.AddFunction(string Name, EnvDTE.vsCMFunction Kind, object Type, object Position, EnvDTE.vsCMAccess Access, object Location) => throw new NotImplementedException();
        EnvDTE.CodeInterface EnvDTE.CodeClass.AddImplementedInterface(object Base, object Position) => throw new NotImplementedException();
        EnvDTE.CodeProperty EnvDTE.CodeClass.AddProperty(string GetterName, string PutterName, object Type, object Position, EnvDTE.vsCMAccess Access, object Location) => throw new NotImplementedException();
        EnvDTE.CodeStruct EnvDTE.CodeClass.AddStruct(string Name, object Position, object Bases, object ImplementedInterfaces, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeElements EnvDTE.CodeClass.Attributes { get => throw new NotImplementedException(); }
        string EnvDTE.CodeClass.Comment { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.CodeElements EnvDTE.CodeClass.DerivedTypes { get => throw new NotImplementedException(); }
        string EnvDTE.CodeClass.DocComment { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string EnvDTE.CodeClass.ExtenderCATID { get => throw new NotImplementedException(); }
        object EnvDTE.CodeClass.ExtenderNames { get => throw new NotImplementedException(); }
        object EnvDTE.CodeClass.get_Extender(string ExtenderName) => throw new NotImplementedException();
        EnvDTE.CodeElements EnvDTE.CodeClass.ImplementedInterfaces { get => throw new NotImplementedException(); }
        bool EnvDTE.CodeClass.IsAbstract { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool EnvDTE.CodeClass.get_IsDerivedFrom(string FullName) => throw new NotImplementedException();
        EnvDTE.CodeNamespace EnvDTE.CodeClass.Namespace { get => throw new NotImplementedException(); }
        object EnvDTE.CodeClass.Parent { get => throw new NotImplementedException(); }
        void EnvDTE.CodeClass.RemoveBase(object Element) => throw new NotImplementedException();
        void EnvDTE.CodeClass.RemoveInterface(object Element) => throw new NotImplementedException();
        void EnvDTE.CodeClass.RemoveMember(object Element) => throw new NotImplementedException();
    }

    partial class CodeElement
    {
        string EnvDTE.CodeElement.ExtenderCATID { get => throw new NotImplementedException(); }
        object EnvDTE.CodeElement.ExtenderNames { get => throw new NotImplementedException(); }
        object EnvDTE.CodeElement.get_Extender(string ExtenderName) => throw new NotImplementedException();
    }

    partial class CodeElements
    {
        bool EnvDTE.CodeElements.CreateUniqueID(string Prefix, ref string NewName) => throw new NotImplementedException();
        void EnvDTE.CodeElements.Reserved1(object Element) => throw new NotImplementedException();
    }

    partial class CodeFunction
    {
        EnvDTE.vsCMAccess EnvDTE.CodeFunction.Access { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.CodeAttribute EnvDTE.CodeFunction.AddAttribute(string Name, string Value, object Position) => throw new NotImplementedException();
        EnvDTE.CodeParameter EnvDTE.CodeFunction.AddParameter(string Name, object Type, object Position) => throw new NotImplementedException();
        EnvDTE.CodeElements EnvDTE.CodeFunction.Attributes { get => throw new NotImplementedException(); }
        bool EnvDTE.CodeFunction.CanOverride { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string EnvDTE.CodeFunction.Comment { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string EnvDTE.CodeFunction.DocComment { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string EnvDTE.CodeFunction.ExtenderCATID { get => throw new NotImplementedException(); }
        object EnvDTE.CodeFunction.ExtenderNames { get => throw new NotImplementedException(); }
        object EnvDTE.CodeFunction.get_Extender(string ExtenderName) => throw new NotImplementedException();
        EnvDTE.vsCMFunction EnvDTE.CodeFunction.FunctionKind { get => throw new NotImplementedException(); }
        bool EnvDTE.CodeFunction.IsOverloaded { get => throw new NotImplementedException(); }
        bool EnvDTE.CodeFunction.IsShared { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool EnvDTE.CodeFunction.MustImplement { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.CodeElements EnvDTE.CodeFunction.Overloads { get => throw new NotImplementedException(); }
        EnvDTE.CodeElements EnvDTE.CodeFunction.Parameters { get => throw new NotImplementedException(); }
        object EnvDTE.CodeFunction.Parent { get => throw new NotImplementedException(); }
        string EnvDTE.CodeFunction.get_Prototype(int Flags) => throw new NotImplementedException();
        void EnvDTE.CodeFunction.RemoveParameter(object Element) => throw new NotImplementedException();
        EnvDTE.CodeTypeRef EnvDTE.CodeFunction.Type { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
    }

    partial class CodeNamespace
    {
        EnvDTE.CodeClass EnvDTE.CodeNamespace.AddClass(string Name, object Position, object Bases, object ImplementedInterfaces, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeDelegate EnvDTE.CodeNamespace.AddDelegate(string Name, object Type, object Position, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeEnum EnvDTE.CodeNamespace.AddEnum(string Name, object Position, object Bases, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeInterface EnvDTE.CodeNamespace.AddInterface(string Name, object Position, object Bases, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeNamespace EnvDTE.CodeNamespace.AddNamespace(string Name, object Position) => throw new NotImplementedException();
        EnvDTE.CodeStruct EnvDTE.CodeNamespace.AddStruct(string Name, object Position, object Bases, object ImplementedInterfaces, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        string EnvDTE.CodeNamespace.Comment { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string EnvDTE.CodeNamespace.DocComment { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string EnvDTE.CodeNamespace.ExtenderCATID { get => throw new NotImplementedException(); }
        object EnvDTE.CodeNamespace.ExtenderNames { get => throw new NotImplementedException(); }
        object EnvDTE.CodeNamespace.get_Extender(string ExtenderName) => throw new NotImplementedException();
        object EnvDTE.CodeNamespace.Parent { get => throw new NotImplementedException(); }
        void EnvDTE.CodeNamespace.Remove(object Element) => throw new NotImplementedException();
    }

    partial class CodeProperty
    {
        EnvDTE.vsCMAccess EnvDTE.CodeProperty.Access { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.CodeAttribute EnvDTE.CodeProperty.AddAttribute(string Name, string Value, object Position) => throw new NotImplementedException();
        EnvDTE.CodeElements EnvDTE.CodeProperty.Attributes { get => throw new NotImplementedException(); }
        string EnvDTE.CodeProperty.Comment { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string EnvDTE.CodeProperty.DocComment { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string EnvDTE.CodeProperty.ExtenderCATID { get => throw new NotImplementedException(); }
        object EnvDTE.CodeProperty.ExtenderNames { get => throw new NotImplementedException(); }
        object EnvDTE.CodeProperty.get_Extender(string ExtenderName) => throw new NotImplementedException();
        EnvDTE.CodeFunction EnvDTE.CodeProperty.Getter { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.CodeClass EnvDTE.CodeProperty.Parent { get => throw new NotImplementedException(); }
        string EnvDTE.CodeProperty.get_Prototype(int Flags) => throw new NotImplementedException();
        EnvDTE.CodeFunction EnvDTE.CodeProperty.Setter { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.CodeTypeRef EnvDTE.CodeProperty.Type { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
    }

    partial class CodeTypeRef
    {
        EnvDTE.CodeType EnvDTE.CodeTypeRef.CodeType { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.CodeTypeRef EnvDTE.CodeTypeRef.CreateArrayType(int Rank) => throw new NotImplementedException();
        EnvDTE.CodeTypeRef EnvDTE.CodeTypeRef.ElementType { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        int EnvDTE.CodeTypeRef.Rank { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.vsCMTypeRef EnvDTE.CodeTypeRef.TypeKind { get => throw new NotImplementedException(); }
    }

    partial class CodeVariable
    {
        EnvDTE.vsCMAccess EnvDTE.CodeVariable.Access { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.CodeAttribute EnvDTE.CodeVariable.AddAttribute(string Name, string Value, object Position) => throw new NotImplementedException();
        EnvDTE.CodeElements EnvDTE.CodeVariable.Attributes { get => throw new NotImplementedException(); }
        string EnvDTE.CodeVariable.Comment { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string EnvDTE.CodeVariable.DocComment { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string EnvDTE.CodeVariable.ExtenderCATID { get => throw new NotImplementedException(); }
        object EnvDTE.CodeVariable.ExtenderNames { get => throw new NotImplementedException(); }
        object EnvDTE.CodeVariable.get_Extender(string ExtenderName) => throw new NotImplementedException();
        object EnvDTE.CodeVariable.InitExpression { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool EnvDTE.CodeVariable.IsConstant { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool EnvDTE.CodeVariable.IsShared { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        object EnvDTE.CodeVariable.Parent { get => throw new NotImplementedException(); }
        string EnvDTE.CodeVariable.get_Prototype(int Flags) => throw new NotImplementedException();
    }

    partial class Command
    {
        object EnvDTE.Command.AddControl(object Owner, int Position) => throw new NotImplementedException();
        object EnvDTE.Command.Bindings { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.Commands EnvDTE.Command.Collection { get => throw new NotImplementedException(); }
        void EnvDTE.Command.Delete() => throw new NotImplementedException();
        string EnvDTE.Command.Guid { get => throw new NotImplementedException(); }
        string EnvDTE.Command.LocalizedName { get => throw new NotImplementedException(); }
    }

    partial class Commands
    {
        void EnvDTE.Commands.Add(string Guid, int ID, ref object Control) => throw new NotImplementedException();
        object EnvDTE.Commands.AddCommandBar(string Name, EnvDTE.vsCommandBarType Type, object CommandBarParent, int Position) => throw new NotImplementedException();
        EnvDTE.Command EnvDTE.Commands.AddNamedCommand(EnvDTE.AddIn AddInInstance, string Name, string ButtonText, string Tooltip, bool MSOButton, int Bitmap, ref object[] ContextUIGUIDs, int vsCommandDisabledFlagsValue) => throw new NotImplementedException();
        void EnvDTE.Commands.CommandInfo(object CommandBarControl, out string Guid, out int ID) => throw new NotImplementedException();
        EnvDTE.DTE EnvDTE.Commands.Parent { get => throw new NotImplementedException(); }
        void EnvDTE.Commands.Raise(string Guid, int ID, ref object CustomIn, ref object CustomOut) => throw new NotImplementedException();
        void EnvDTE.Commands.RemoveCommandBar(object CommandBar) => throw new NotImplementedException();
    }

    partial class Dte
    {
        EnvDTE.AddIns EnvDTE.DTE.AddIns { get => throw new NotImplementedException(); }
        EnvDTE.DTE EnvDTE.DTE.Application { get => throw new NotImplementedException(); }
        object EnvDTE.DTE.CommandBars { get => throw new NotImplementedException(); }
        string EnvDTE.DTE.CommandLineArguments { get => throw new NotImplementedException(); }
        EnvDTE.ContextAttributes EnvDTE.DTE.ContextAttributes { get => throw new NotImplementedException(); }
        EnvDTE.DTE EnvDTE.DTE.DTE { get => throw new NotImplementedException(); }
        EnvDTE.Debugger EnvDTE.DTE.Debugger { get => throw new NotImplementedException(); }
        EnvDTE.vsDisplay EnvDTE.DTE.DisplayMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.Documents EnvDTE.DTE.Documents { get => throw new NotImplementedException(); }
        string EnvDTE.DTE.Edition { get => throw new NotImplementedException(); }
        EnvDTE.Events EnvDTE.DTE.Events { get => throw new NotImplementedException(); }
        string EnvDTE.DTE.FileName { get => throw new NotImplementedException(); }
        EnvDTE.Find EnvDTE.DTE.Find { get => throw new NotImplementedException(); }
        string EnvDTE.DTE.FullName { get => throw new NotImplementedException(); }
        object EnvDTE.DTE.GetObject(string Name) => throw new NotImplementedException();
        EnvDTE.Globals EnvDTE.DTE.Globals { get => throw new NotImplementedException(); }
        bool EnvDTE.DTE.get_IsOpenFile(string ViewKind, string FileName) => throw new NotImplementedException();
        EnvDTE.ItemOperations EnvDTE.DTE.ItemOperations { get => throw new NotImplementedException(); }
        EnvDTE.wizardResult EnvDTE.DTE.LaunchWizard(string VSZFile, ref object[] ContextParams) => throw new NotImplementedException();
        int EnvDTE.DTE.LocaleID { get => throw new NotImplementedException(); }
        EnvDTE.Macros EnvDTE.DTE.Macros { get => throw new NotImplementedException(); }
        EnvDTE.DTE EnvDTE.DTE.MacrosIDE { get => throw new NotImplementedException(); }
        EnvDTE.vsIDEMode EnvDTE.DTE.Mode { get => throw new NotImplementedException(); }
        string EnvDTE.DTE.Name { get => throw new NotImplementedException(); }
        EnvDTE.ObjectExtenders EnvDTE.DTE.ObjectExtenders { get => throw new NotImplementedException(); }
        EnvDTE.Window EnvDTE.DTE.OpenFile(string ViewKind, string FileName) => throw new NotImplementedException();
        EnvDTE.Properties EnvDTE.DTE.get_Properties(string Category, string Page) => throw new NotImplementedException();
        void EnvDTE.DTE.Quit() => throw new NotImplementedException();
        string EnvDTE.DTE.SatelliteDllPath(string Path, string Name) => throw new NotImplementedException();
        EnvDTE.SourceControl EnvDTE.DTE.SourceControl { get => throw new NotImplementedException(); }
        EnvDTE.StatusBar EnvDTE.DTE.StatusBar { get => throw new NotImplementedException(); }
        EnvDTE.UndoContext EnvDTE.DTE.UndoContext { get => throw new NotImplementedException(); }
        bool EnvDTE.DTE.UserControl { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.WindowConfigurations EnvDTE.DTE.WindowConfigurations { get => throw new NotImplementedException(); }
        EnvDTE.Windows EnvDTE.DTE.Windows { get => throw new NotImplementedException(); }
    }

    partial class EditPoint
    {
        bool EnvDTE.EditPoint.AtEndOfLine { get => throw new NotImplementedException(); }
        bool EnvDTE.EditPoint.AtStartOfDocument { get => throw new NotImplementedException(); }
        void EnvDTE.EditPoint.ChangeCase(object PointOrCount, EnvDTE.vsCaseOptions How) => throw new NotImplementedException();
        void EnvDTE.EditPoint.CharLeft(int Count) => throw new NotImplementedException();
        void EnvDTE.EditPoint.CharRight(int Count) => throw new NotImplementedException();
        void EnvDTE.EditPoint.ClearBookmark() => throw new NotImplementedException();
        EnvDTE.CodeElement EnvDTE.EditPoint.get_CodeElement(EnvDTE.vsCMElement Scope) => throw new NotImplementedException();
        void EnvDTE.EditPoint.Copy(object PointOrCount, bool Append) => throw new NotImplementedException();
        void EnvDTE.EditPoint.Cut(object PointOrCount, bool Append) => throw new NotImplementedException();
        EnvDTE.DTE EnvDTE.EditPoint.DTE { get => throw new NotImplementedException(); }
        void EnvDTE.EditPoint.Delete(object PointOrCount) => throw new NotImplementedException();
        void EnvDTE.EditPoint.DeleteWhitespace(EnvDTE.vsWhitespaceOptions Direction) => throw new NotImplementedException();
        int EnvDTE.EditPoint.DisplayColumn { get => throw new NotImplementedException(); }
        void EnvDTE.EditPoint.EndOfDocument() => throw new NotImplementedException();
        void EnvDTE.EditPoint.EndOfLine() => throw new NotImplementedException();
        bool EnvDTE.EditPoint.EqualTo(EnvDTE.TextPoint Point) => throw new NotImplementedException();
        bool EnvDTE.EditPoint.FindPattern(string Pattern, int vsFindOptionsValue, ref EnvDTE.EditPoint EndPoint, ref EnvDTE.TextRanges Tags) => throw new NotImplementedException();
        string EnvDTE.EditPoint.GetLines(int Start, int ExclusiveEnd) => throw new NotImplementedException();
        bool EnvDTE.EditPoint.GreaterThan(EnvDTE.TextPoint Point) => throw new NotImplementedException();
        void EnvDTE.EditPoint.Indent(EnvDTE.TextPoint Point, int Count) => throw new NotImplementedException();
        void EnvDTE.EditPoint.InsertFromFile(string File) => throw new NotImplementedException();
        bool EnvDTE.EditPoint.LessThan(EnvDTE.TextPoint Point) => throw new NotImplementedException();
        void EnvDTE.EditPoint.LineDown(int Count) => throw new NotImplementedException();
        int EnvDTE.EditPoint.LineLength { get => throw new NotImplementedException(); }
        void EnvDTE.EditPoint.LineUp(int Count) => throw new NotImplementedException();
        void EnvDTE.EditPoint.MoveToAbsoluteOffset(int Offset) => throw new NotImplementedException();
        void EnvDTE.EditPoint.MoveToLineAndOffset(int Line, int Offset) => throw new NotImplementedException();
        void EnvDTE.EditPoint.MoveToPoint(EnvDTE.TextPoint Point) => throw new NotImplementedException();
        bool EnvDTE.EditPoint.NextBookmark() => throw new NotImplementedException();
        void EnvDTE.EditPoint.OutlineSection(object PointOrCount) => throw new NotImplementedException();
        void EnvDTE.EditPoint.PadToColumn(int Column) => throw new NotImplementedException();
        EnvDTE.TextDocument EnvDTE.EditPoint.Parent { get => throw new NotImplementedException(); }
        void EnvDTE.EditPoint.Paste() => throw new NotImplementedException();
        bool EnvDTE.EditPoint.PreviousBookmark() => throw new NotImplementedException();
        bool EnvDTE.EditPoint.ReadOnly(object PointOrCount) => throw new NotImplementedException();
        bool EnvDTE.EditPoint.ReplacePattern(EnvDTE.TextPoint Point, string Pattern, string Replace, int vsFindOptionsValue, ref EnvDTE.TextRanges Tags) => throw new NotImplementedException();
        void EnvDTE.EditPoint.ReplaceText(object PointOrCount, string Text, int Flags) => throw new NotImplementedException();
        void EnvDTE.EditPoint.SetBookmark() => throw new NotImplementedException();
        void EnvDTE.EditPoint.StartOfDocument() => throw new NotImplementedException();
        void EnvDTE.EditPoint.StartOfLine() => throw new NotImplementedException();
        bool EnvDTE.EditPoint.TryToShow(EnvDTE.vsPaneShowHow How, object PointOrCount) => throw new NotImplementedException();
        void EnvDTE.EditPoint.Unindent(EnvDTE.TextPoint Point, int Count) => throw new NotImplementedException();
        void EnvDTE.EditPoint.WordLeft(int Count) => throw new NotImplementedException();
        void EnvDTE.EditPoint.WordRight(int Count) => throw new NotImplementedException();
    }

    partial class FileCodeModel
    {
        EnvDTE.CodeAttribute EnvDTE.FileCodeModel.AddAttribute(string Name, string Value, object Position) => throw new NotImplementedException();
        EnvDTE.CodeClass EnvDTE.FileCodeModel.AddClass(string Name, object Position, object Bases, object ImplementedInterfaces, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeDelegate EnvDTE.FileCodeModel.AddDelegate(string Name, object Type, object Position, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeEnum EnvDTE.FileCodeModel.AddEnum(string Name, object Position, object Bases, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeFunction EnvDTE.FileCodeModel.AddFunction(string Name, EnvDTE.vsCMFunction Kind, object Type, object Position, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeInterface EnvDTE.FileCodeModel.AddInterface(string Name, object Position, object Bases, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeNamespace EnvDTE.FileCodeModel.AddNamespace(string Name, object Position) => throw new NotImplementedException();
        EnvDTE.CodeStruct EnvDTE.FileCodeModel.AddStruct(string Name, object Position, object Bases, object ImplementedInterfaces, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeVariable EnvDTE.FileCodeModel.AddVariable(string Name, object Type, object Position, EnvDTE.vsCMAccess Access) => throw new NotImplementedException();
        EnvDTE.CodeElement EnvDTE.FileCodeModel.CodeElementFromPoint(EnvDTE.TextPoint Point, EnvDTE.vsCMElement Scope) => throw new NotImplementedException();
        void EnvDTE.FileCodeModel.Remove(object Element) => throw new NotImplementedException();
    }

    partial class Project
    {
        EnvDTE.CodeModel EnvDTE.Project.CodeModel { get => throw new NotImplementedException(); }
        EnvDTE.Projects EnvDTE.Project.Collection { get => throw new NotImplementedException(); }
        EnvDTE.ConfigurationManager EnvDTE.Project.ConfigurationManager { get => throw new NotImplementedException(); }
        void EnvDTE.Project.Delete() => throw new NotImplementedException();
        string EnvDTE.Project.ExtenderCATID { get => throw new NotImplementedException(); }
        object EnvDTE.Project.ExtenderNames { get => throw new NotImplementedException(); }
        object EnvDTE.Project.get_Extender(string ExtenderName) => throw new NotImplementedException();
        EnvDTE.Globals EnvDTE.Project.Globals { get => throw new NotImplementedException(); }
        bool EnvDTE.Project.IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.ProjectItem EnvDTE.Project.ParentProjectItem { get => throw new NotImplementedException(); }
        void EnvDTE.Project.SaveAs(string NewFileName) => throw new NotImplementedException();
        bool EnvDTE.Project.Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string EnvDTE.Project.UniqueName { get => throw new NotImplementedException(); }
    }

    partial class ProjectItem
    {
        EnvDTE.ConfigurationManager EnvDTE.ProjectItem.ConfigurationManager { get => throw new NotImplementedException(); }
        void EnvDTE.ProjectItem.Delete() => throw new NotImplementedException();
        EnvDTE.Document EnvDTE.ProjectItem.Document { get => throw new NotImplementedException(); }
        void EnvDTE.ProjectItem.ExpandView() => throw new NotImplementedException();
        string EnvDTE.ProjectItem.ExtenderCATID { get => throw new NotImplementedException(); }
        object EnvDTE.ProjectItem.ExtenderNames { get => throw new NotImplementedException(); }
        object EnvDTE.ProjectItem.get_Extender(string ExtenderName) => throw new NotImplementedException();
        bool EnvDTE.ProjectItem.IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool EnvDTE.ProjectItem.get_IsOpen(string ViewKind) => throw new NotImplementedException();
        string EnvDTE.ProjectItem.Name { get => Name; set => throw new NotImplementedException(); }
        EnvDTE.Properties EnvDTE.ProjectItem.Properties { get => throw new NotImplementedException(); }
        void EnvDTE.ProjectItem.Remove() => throw new NotImplementedException();
        void EnvDTE.ProjectItem.Save(string FileName) => throw new NotImplementedException();
        bool EnvDTE.ProjectItem.SaveAs(string NewFileName) => throw new NotImplementedException();
        bool EnvDTE.ProjectItem.Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.Project EnvDTE.ProjectItem.SubProject { get => throw new NotImplementedException(); }
    }

    partial class ProjectItems
    {
        EnvDTE.ProjectItem EnvDTE.ProjectItems.AddFolder(string Name, string Kind) => throw new NotImplementedException();
        EnvDTE.ProjectItem EnvDTE.ProjectItems.AddFromDirectory(string Directory) => throw new NotImplementedException();
        EnvDTE.ProjectItem EnvDTE.ProjectItems.AddFromTemplate(string FileName, string Name) => throw new NotImplementedException();
    }

    partial class Projects
    {
        string EnvDTE.Projects.Kind { get => throw new NotImplementedException(); }
        EnvDTE.Properties EnvDTE.Projects.Properties { get => throw new NotImplementedException(); }
    }

    partial class Properties
    {
        object EnvDTE.Properties.Application { get => throw new NotImplementedException(); }
    }

    partial class Property
    {
        object EnvDTE.Property.Application { get => throw new NotImplementedException(); }
        EnvDTE.Properties EnvDTE.Property.Collection { get => throw new NotImplementedException(); }
        object EnvDTE.Property.get_IndexedValue(object Index1, object Index2, object Index3, object Index4) => throw new NotImplementedException();
        void EnvDTE.Property.set_IndexedValue(object Index1, object Index2, object Index3, object Index4, object value) => throw new NotImplementedException();
        short EnvDTE.Property.NumIndices { get => throw new NotImplementedException(); }
        object EnvDTE.Property.Object { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.Properties EnvDTE.Property.Parent { get => throw new NotImplementedException(); }
        void EnvDTE.Property.let_Value(object lppvReturn) => throw new NotImplementedException();
    }

    partial class SelectedItem
    {
        EnvDTE.SelectedItems EnvDTE.SelectedItem.Collection { get => throw new NotImplementedException(); }
        short EnvDTE.SelectedItem.InfoCount { get => throw new NotImplementedException(); }
        object EnvDTE.SelectedItem.get_Info(short index) => throw new NotImplementedException();
    }

    partial class SelectedItems
    {
        EnvDTE.DTE EnvDTE.SelectedItems.Parent { get => throw new NotImplementedException(); }
        EnvDTE.SelectionContainer EnvDTE.SelectedItems.SelectionContainer { get => throw new NotImplementedException(); }
    }

    partial class Solution
    {
        EnvDTE.Project EnvDTE._Solution.AddFromTemplate(string FileName, string Destination, string ProjectName, bool Exclusive) => throw new NotImplementedException();
        EnvDTE.AddIns EnvDTE._Solution.AddIns { get => throw new NotImplementedException(); }
        void EnvDTE._Solution.Close(bool SaveFirst) => throw new NotImplementedException();
        void EnvDTE._Solution.Create(string Destination, string Name) => throw new NotImplementedException();
        string EnvDTE._Solution.ExtenderCATID { get => throw new NotImplementedException(); }
        object EnvDTE._Solution.ExtenderNames { get => throw new NotImplementedException(); }
        object EnvDTE._Solution.get_Extender(string ExtenderName) => throw new NotImplementedException();
        EnvDTE.ProjectItem EnvDTE._Solution.FindProjectItem(string FileName) => throw new NotImplementedException();
        string EnvDTE._Solution.FullName { get => throw new NotImplementedException(); }
        EnvDTE.Globals EnvDTE._Solution.Globals { get => throw new NotImplementedException(); }
        bool EnvDTE._Solution.IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool EnvDTE._Solution.IsOpen { get => throw new NotImplementedException(); }
        void EnvDTE._Solution.Open(string FileName) => throw new NotImplementedException();
        EnvDTE.DTE EnvDTE._Solution.Parent { get => throw new NotImplementedException(); }
        string EnvDTE._Solution.ProjectItemsTemplatePath(string ProjectKind) => throw new NotImplementedException();
        EnvDTE.Properties EnvDTE._Solution.Properties { get => throw new NotImplementedException(); }
        void EnvDTE._Solution.Remove(EnvDTE.Project proj) => throw new NotImplementedException();
        void EnvDTE._Solution.SaveAs(string FileName) => throw new NotImplementedException();
        bool EnvDTE._Solution.Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.SolutionBuild EnvDTE._Solution.SolutionBuild { get => throw new NotImplementedException(); }
        string EnvDTE._Solution.get_TemplatePath(string ProjectType) => throw new NotImplementedException();
    }

    partial class TextPoint
    {
        bool EnvDTE.TextPoint.AtEndOfLine { get => throw new NotImplementedException(); }
        bool EnvDTE.TextPoint.AtStartOfDocument { get => throw new NotImplementedException(); }
        EnvDTE.CodeElement EnvDTE.TextPoint.get_CodeElement(EnvDTE.vsCMElement Scope) => throw new NotImplementedException();
        EnvDTE.DTE EnvDTE.TextPoint.DTE { get => throw new NotImplementedException(); }
        int EnvDTE.TextPoint.DisplayColumn { get => throw new NotImplementedException(); }
        bool EnvDTE.TextPoint.EqualTo(EnvDTE.TextPoint Point) => throw new NotImplementedException();
        bool EnvDTE.TextPoint.GreaterThan(EnvDTE.TextPoint Point) => throw new NotImplementedException();
        bool EnvDTE.TextPoint.LessThan(EnvDTE.TextPoint Point) => throw new NotImplementedException();
        int EnvDTE.TextPoint.LineLength { get => throw new NotImplementedException(); }
        EnvDTE.TextDocument EnvDTE.TextPoint.Parent { get => throw new NotImplementedException(); }
        bool EnvDTE.TextPoint.TryToShow(EnvDTE.vsPaneShowHow How, object PointOrCount) => throw new NotImplementedException();
    }

    partial class Window
    {
        void EnvDTE.Window.Attach(System.IntPtr lWindowHandle) => throw new NotImplementedException();
        bool EnvDTE.Window.AutoHides { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        void EnvDTE.Window.Close(EnvDTE.vsSaveChanges SaveChanges) => throw new NotImplementedException();
        EnvDTE.Windows EnvDTE.Window.Collection { get => throw new NotImplementedException(); }
        EnvDTE.ContextAttributes EnvDTE.Window.ContextAttributes { get => throw new NotImplementedException(); }
        void EnvDTE.Window.Detach() => throw new NotImplementedException();
        EnvDTE.Document EnvDTE.Window.Document { get => throw new NotImplementedException(); }
        object EnvDTE.Window.get_DocumentData(string bstrWhichData) => throw new NotImplementedException();
        int EnvDTE.Window.Height { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool EnvDTE.Window.IsFloating { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        int EnvDTE.Window.Left { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool EnvDTE.Window.Linkable { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.Window EnvDTE.Window.LinkedWindowFrame { get => throw new NotImplementedException(); }
        EnvDTE.LinkedWindows EnvDTE.Window.LinkedWindows { get => throw new NotImplementedException(); }
        object EnvDTE.Window.Object { get => throw new NotImplementedException(); }
        EnvDTE.Project EnvDTE.Window.Project { get => throw new NotImplementedException(); }
        object EnvDTE.Window.Selection { get => throw new NotImplementedException(); }
        void EnvDTE.Window.SetFocus() => throw new NotImplementedException();
        void EnvDTE.Window.SetKind(EnvDTE.vsWindowType eKind) => throw new NotImplementedException();
        void EnvDTE.Window.SetSelectionContainer(ref object[] Objects) => throw new NotImplementedException();
        void EnvDTE.Window.SetTabPicture(object Picture) => throw new NotImplementedException();
        int EnvDTE.Window.Top { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.vsWindowType EnvDTE.Window.Type { get => throw new NotImplementedException(); }
        int EnvDTE.Window.Width { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EnvDTE.vsWindowState EnvDTE.Window.WindowState { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
    }

    partial class Document
    {
        void EnvDTE.Document.Activate() => throw new NotImplementedException();
        void EnvDTE.Document.ClearBookmarks() => throw new NotImplementedException();
        void EnvDTE.Document.Close(EnvDTE.vsSaveChanges Save) => throw new NotImplementedException();
        EnvDTE.Documents EnvDTE.Document.Collection { get => throw new NotImplementedException(); }
        string EnvDTE.Document.ExtenderCATID { get => throw new NotImplementedException(); }
        object EnvDTE.Document.ExtenderNames { get => throw new NotImplementedException(); }
        object EnvDTE.Document.get_Extender(string ExtenderName) => throw new NotImplementedException();
        int EnvDTE.Document.IndentSize { get => throw new NotImplementedException(); }
        string EnvDTE.Document.Kind { get => throw new NotImplementedException(); }
        string EnvDTE.Document.Language { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool EnvDTE.Document.MarkText(string Pattern, int Flags) => throw new NotImplementedException();
        EnvDTE.Window EnvDTE.Document.NewWindow() => throw new NotImplementedException();
        object EnvDTE.Document.Object(string ModelKind) => throw new NotImplementedException();
        string EnvDTE.Document.Path { get => throw new NotImplementedException(); }
        void EnvDTE.Document.PrintOut() => throw new NotImplementedException();
        bool EnvDTE.Document.ReadOnly { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool EnvDTE.Document.Redo() => throw new NotImplementedException();
        bool EnvDTE.Document.ReplaceText(string FindText, string ReplaceText, int Flags) => throw new NotImplementedException();
        EnvDTE.vsSaveStatus EnvDTE.Document.Save(string FileName) => throw new NotImplementedException();
        bool EnvDTE.Document.Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        object EnvDTE.Document.Selection { get => throw new NotImplementedException(); }
        int EnvDTE.Document.TabSize { get => throw new NotImplementedException(); }
        string EnvDTE.Document.Type { get => throw new NotImplementedException(); }
        bool EnvDTE.Document.Undo() => throw new NotImplementedException();
        EnvDTE.Windows EnvDTE.Document.Windows { get => throw new NotImplementedException(); }
    }

    partial class ItemMoniker
    {
        void System.Runtime.InteropServices.ComTypes.IMoniker.BindToObject(System.Runtime.InteropServices.ComTypes.IBindCtx pbc, System.Runtime.InteropServices.ComTypes.IMoniker pmkToLeft, ref Guid riidResult, out object ppvResult) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.BindToStorage(System.Runtime.InteropServices.ComTypes.IBindCtx pbc, System.Runtime.InteropServices.ComTypes.IMoniker pmkToLeft, ref Guid riid, out object ppvObj) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.CommonPrefixWith(System.Runtime.InteropServices.ComTypes.IMoniker pmkOther, out System.Runtime.InteropServices.ComTypes.IMoniker ppmkPrefix) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.ComposeWith(System.Runtime.InteropServices.ComTypes.IMoniker pmkRight, bool fOnlyIfNotGeneric, out System.Runtime.InteropServices.ComTypes.IMoniker ppmkComposite) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.Enum(bool fForward, out System.Runtime.InteropServices.ComTypes.IEnumMoniker ppenumMoniker) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.GetClassID(out Guid pClassID) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.GetSizeMax(out long pcbSize) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.GetTimeOfLastChange(System.Runtime.InteropServices.ComTypes.IBindCtx pbc, System.Runtime.InteropServices.ComTypes.IMoniker pmkToLeft, out System.Runtime.InteropServices.ComTypes.FILETIME pFileTime) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.Hash(out int pdwHash) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.Inverse(out System.Runtime.InteropServices.ComTypes.IMoniker ppmk) => throw new NotImplementedException();
        int System.Runtime.InteropServices.ComTypes.IMoniker.IsDirty() => throw new NotImplementedException();
        int System.Runtime.InteropServices.ComTypes.IMoniker.IsEqual(System.Runtime.InteropServices.ComTypes.IMoniker pmkOtherMoniker) => throw new NotImplementedException();
        int System.Runtime.InteropServices.ComTypes.IMoniker.IsRunning(System.Runtime.InteropServices.ComTypes.IBindCtx pbc, System.Runtime.InteropServices.ComTypes.IMoniker pmkToLeft, System.Runtime.InteropServices.ComTypes.IMoniker pmkNewlyRunning) => throw new NotImplementedException();
        int System.Runtime.InteropServices.ComTypes.IMoniker.IsSystemMoniker(out int pdwMksys) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.Load(System.Runtime.InteropServices.ComTypes.IStream pStm) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.ParseDisplayName(System.Runtime.InteropServices.ComTypes.IBindCtx pbc, System.Runtime.InteropServices.ComTypes.IMoniker pmkToLeft, string pszDisplayName, out int pchEaten, out System.Runtime.InteropServices.ComTypes.IMoniker ppmkOut) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.Reduce(System.Runtime.InteropServices.ComTypes.IBindCtx pbc, int dwReduceHowFar, ref System.Runtime.InteropServices.ComTypes.IMoniker ppmkToLeft, out System.Runtime.InteropServices.ComTypes.IMoniker ppmkReduced) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.RelativePathTo(System.Runtime.InteropServices.ComTypes.IMoniker pmkOther, out System.Runtime.InteropServices.ComTypes.IMoniker ppmkRelPath) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IMoniker.Save(System.Runtime.InteropServices.ComTypes.IStream pStm, bool fClearDirty) => throw new NotImplementedException();
    }

    partial class RunningObjectTable
    {
        int System.Runtime.InteropServices.ComTypes.IRunningObjectTable.GetTimeOfLastChange(System.Runtime.InteropServices.ComTypes.IMoniker pmkObjectName, out System.Runtime.InteropServices.ComTypes.FILETIME pfiletime) => throw new NotImplementedException();
        void System.Runtime.InteropServices.ComTypes.IRunningObjectTable.NoteChangeTime(int dwRegister, ref System.Runtime.InteropServices.ComTypes.FILETIME pfiletime) => throw new NotImplementedException();
    }
}
