using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ObroVik.OL;
using ObroVik.OL.Design;
using Xunit;

namespace Design.Tests
{
    /// <summary>What the design-time support (001) does without Visual Studio: the property grid's converters and
    /// drop-down editors that the runtime's attributes name, and the CodeDom serializers.</summary>
    public class DesignTests
    {
        /// <summary>The property grid's side: the edited property, and the drop-down the editor fills.</summary>
        private sealed class Grid : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public object Instance { get; set; }
            public PropertyDescriptor PropertyDescriptor { get; set; }
            public Action<CheckedListBox> OnDropDown;
            public IContainer Container { get { return null; } }
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public void DropDownControl(Control control) { OnDropDown((CheckedListBox)control); }
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) { return DialogResult.None; }
        }

        private static Grid Edit(string property)
        {
            SelveRenFormsCollectionItem item = new SelveRenFormsCollectionItem();
            return new Grid { Instance = item, PropertyDescriptor = TypeDescriptor.GetProperties(item)[property] };
        }

        private static int AllFlags(Type enumType)
        {
            int all = 0;
            foreach (int v in Enum.GetValues(enumType))
                if (v != 0 && (v & (v - 1)) == 0)
                    all |= v;
            return all;
        }

        [Theory]
        [InlineData("ExplorerItemTypes")]
        [InlineData("InspectorItemTypes")]
        [InlineData("InspectorMode")]
        [InlineData("ExplorerAllowedDropRegions")]
        [InlineData("InspectorAllowedDropRegions")]
        public void FlagConvertorsNamedByTheRuntimeRoundTripEveryFlagAndUnknown(string property)
        {
            Grid grid = Edit(property);
            TypeConverter converter = grid.PropertyDescriptor.Converter;
            Assert.Equal("ObroVik.OL.Design", converter.GetType().Namespace);
            Type type = grid.PropertyDescriptor.PropertyType;
            foreach (int flags in new[] { AllFlags(type), 0 })
            {
                grid.PropertyDescriptor.SetValue(grid.Instance, Enum.ToObject(type, flags));
                string text = (string)converter.ConvertTo(grid, CultureInfo.InvariantCulture, null, typeof(string));
                Assert.Equal(flags == 0, text == "Unknown");
                Assert.Equal(flags, Convert.ToInt32(converter.ConvertFrom(grid, CultureInfo.InvariantCulture, text.ToLowerInvariant())));
            }
        }

        [Theory]
        [InlineData("ExplorerItemTypes")]
        [InlineData("InspectorItemTypes")]
        [InlineData("InspectorMode")]
        [InlineData("ExplorerAllowedDropRegions")]
        [InlineData("InspectorAllowedDropRegions")]
        public void FlagEditorsCheckEachFlagsItemAndClearOnlyItsBitWhenUnchecked(string property)
        {
            Grid grid = Edit(property);
            UITypeEditor editor = (UITypeEditor)grid.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
            Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(grid));
            Type type = grid.PropertyDescriptor.PropertyType;
            int all = AllFlags(type), count = 0;
            for (int i = 0; i == 0 || i < count; i++)
            {
                int checkedCount = 0;
                object label = null;
                // Asserts stay outside the drop-down: the editor shows a MessageBox for any exception in it.
                grid.OnDropDown = list =>
                {
                    count = list.Items.Count;
                    checkedCount = list.CheckedItems.Count;
                    label = list.Items[i];
                    list.SetItemChecked(i, false);
                };
                object edited = editor.EditValue(grid, grid, Enum.ToObject(type, all));
                Assert.Equal(count, checkedCount);
                int cleared = Convert.ToInt32(grid.PropertyDescriptor.Converter.ConvertFrom(grid, CultureInfo.InvariantCulture, label));
                Assert.NotEqual(0, cleared);
                Assert.Equal(all & ~cleared, Convert.ToInt32(edited));
            }
        }

        [Fact]
        public void ManagerSerializerAddsSetOwnerThisToTheManagersStatements()
        {
            SelveRenFormsManager formsManager = SelveRenFormsManager.CurrentInstance;
            try
            {
                IDesignerSerializationManager manager = new DesignerSerializationManager();
                using (((DesignerSerializationManager)manager).CreateSession())
                {
                    // The provider a .NET designer loader registers by default (Mono leaves it to the loader).
                    manager.AddSerializationProvider((IDesignerSerializationProvider)Activator.CreateInstance(Type.GetType("System.ComponentModel.Design.Serialization.CodeDomSerializationProvider, System.Design"), true));
                    new Container().Add(formsManager, "formsManager1");
                    CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(SelveRenFormsManager), typeof(CodeDomSerializer));
                    Assert.IsType<SelveRenFormsManagerCodeDomSerializer>(serializer);
                    CodeStatementCollection statements = (CodeStatementCollection)serializer.Serialize(manager, formsManager);
                    CodeMethodInvokeExpression call = (CodeMethodInvokeExpression)((CodeExpressionStatement)statements[statements.Count - 1]).Expression;
                    Assert.Equal("SetOwner", call.Method.MethodName);
                    Assert.Equal("formsManager1", ((CodeFieldReferenceExpression)call.Method.TargetObject).FieldName);
                    Assert.IsType<CodeThisReferenceExpression>(call.Parameters[0]);
                }
            }
            finally
            {
                formsManager.Finalize(null);
            }
        }

        [Fact]
        public void ItemDesignerOnADesignSurfaceGivesANewItemTheOfficeThemeBackground()
        {
            using (DesignSurface surface = new DesignSurface(typeof(UserControl)))
            {
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                SelveRenFormsCollectionItem item = (SelveRenFormsCollectionItem)host.CreateComponent(typeof(SelveRenFormsCollectionItem));
                IComponentInitializer designer = Assert.IsType<SelveRenFormsItemDesigner>(host.GetDesigner(item));
                Assert.False(item.UseOfficeThemeForBackground);
                // What the toolbox does when the item is dropped on the designer.
                designer.InitializeNewComponent(null);
                Assert.True(item.UseOfficeThemeForBackground);
            }
        }
    }
}
