/*
 * Provides a drop-down property-grid editor for a SelveRenInspectorAllowedDropRegions flags value,
 * shown as a checked list of five region names. The constructor builds one CheckedListBox that is
 * reused for every edit. EditValue sets all five checks from the incoming bits, shows the list
 * through IWindowsFormsEditorService, and after it closes builds a new value from the checked
 * items. GetEditStyle offers the drop-down only under the same context condition that EditValue
 * checks.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;
using ObroVik.OL;
using ObroVik.Extensions.Design;

namespace ObroVik.OL.Design
{
	/// <summary>
	///  Represents a "Allowed Drop Regions" editor for the Inspector region object supported by Outlook.
	/// </summary>
	public class SelveRenInspectorAllowedDropRegionsEditor : UITypeEditor 
	{
		private IWindowsFormsEditorService edSvc = null; 
		/// <summary>
		/// Reused across edits; EditValue resets all five check states each time.
		/// </summary>
		private CheckedListBox listBox = null;

		/// <summary>
		/// Create a new copy of SelveRenInspectorAllowedDropRegionsEditor
		/// </summary>
		public SelveRenInspectorAllowedDropRegionsEditor()
		{
			this.listBox = new CheckedListBox();
			this.listBox.CheckOnClick = true;
			this.listBox.BorderStyle = BorderStyle.None;
			this.listBox.BeginUpdate();
			// EditValue addresses these items by index in this order, so any reordering here must
			// be matched there.
			this.listBox.Items.Add("BottomSubpane");
			this.listBox.Items.Add("LeftSubpane");
			this.listBox.Items.Add("RightSubpane");
			this.listBox.Items.Add("TopSubpane");
			this.listBox.Items.Add("InspectorRegion");
			this.listBox.EndUpdate();
			this.listBox.Height = 290;
			this.listBox.Width = 170;
		}

		/// <summary>
		/// Invokes the editor. 
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) 
		{
			// Without a context instance or a service provider the value is returned untouched.
			if (context != null && context.Instance != null && provider != null) 
			{
				try
				{
					this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
					if (this.edSvc != null) 
					{
                        SelveRenInspectorAllowedDropRegions val = (SelveRenInspectorAllowedDropRegions)0;
                        if (value != null)
                        {
                            val = (SelveRenInspectorAllowedDropRegions)value;
                        }
                        // The mask order does not follow the list order: item 0 reads bit 2 and
                        // item 3 reads bit 1. A value whose int form is 3 therefore checks
                        // BottomSubpane and TopSubpane.
                        this.listBox.SetItemCheckState(0, ((int)val & 2) == 2 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(1, ((int)val & 8) == 8 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(2, ((int)val & 4) == 4 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(3, ((int)val & 1) == 1 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(4, ((int)val & 16) == 16 ? CheckState.Checked : CheckState.Unchecked);
						// Blocks until the user closes the drop-down.
						this.edSvc.DropDownControl(this.listBox);
                        // Starting from zero means unchecked items and bits not tied to any item
                        // are cleared.
                        val = (SelveRenInspectorAllowedDropRegions)0;
                        if (this.listBox.GetItemCheckState(0) == CheckState.Checked) val |= SelveRenInspectorAllowedDropRegions.BottomSubpane;
                        if (this.listBox.GetItemCheckState(1) == CheckState.Checked) val |= SelveRenInspectorAllowedDropRegions.LeftSubpane;
                        if (this.listBox.GetItemCheckState(2) == CheckState.Checked) val |= SelveRenInspectorAllowedDropRegions.RightSubpane;
                        if (this.listBox.GetItemCheckState(3) == CheckState.Checked) val |= SelveRenInspectorAllowedDropRegions.TopSubpane;
                        if (this.listBox.GetItemCheckState(4) == CheckState.Checked) val |= SelveRenInspectorAllowedDropRegions.InspectorRegion;
						value = val;
					}            
				}
				catch (Exception ex)
				{
					// Any failure, such as a value of another type in the cast above, is shown in
					// a message box, and the original value is returned.
					MessageBox.Show(
						ex.Message, 
						ex.Source, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Error);
				}	
			}
			return value;
		}

		/// <summary>
		/// Gets the editing style of the  EditValue  method.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			// Same guard as EditValue; otherwise the base style, which offers no drop-down,
			// applies.
			if(context != null && context.Instance != null) 
			{
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}

	}
}
