using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ObroVik.OL;

namespace ObroVik.OL.Design
{
	/// <summary>
	///  A check-box drop-down for the Read and Compose bits of an SelveRenInspectorMode value.
	/// </summary>
	public class SelveRenInspectorModeEditor : UITypeEditor
	{
		private IWindowsFormsEditorService edSvc = null;
		private CheckedListBox listBox = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None };

		public SelveRenInspectorModeEditor()
		{
			listBox.Items.AddRange(new object[] { "Read", "Compose" });
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null && provider != null)
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null)
				{
					SelveRenInspectorMode val = value != null ? (SelveRenInspectorMode)value : 0;
					listBox.SetItemChecked(0, (val & SelveRenInspectorMode.Read) != 0);
					listBox.SetItemChecked(1, (val & SelveRenInspectorMode.Compose) != 0);
					edSvc.DropDownControl(listBox);
					value = (listBox.GetItemChecked(0) ? SelveRenInspectorMode.Read : 0) | (listBox.GetItemChecked(1) ? SelveRenInspectorMode.Compose : 0);
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return context != null && context.Instance != null ? UITypeEditorEditStyle.DropDown : base.GetEditStyle(context);
		}
	}
}
