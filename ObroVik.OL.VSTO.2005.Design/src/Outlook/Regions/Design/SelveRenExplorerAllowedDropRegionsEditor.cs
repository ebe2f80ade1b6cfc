/*
 * Provides a drop-down property-grid editor for a SelveRenExplorerAllowedDropRegions flags value,
 * shown as a checked list of sixteen region names. The constructor builds one CheckedListBox that
 * the editor keeps for its whole lifetime. Each EditValue call sets every item's check from the
 * incoming value's bits, shows the list through the designer's IWindowsFormsEditorService, and
 * after the list closes rebuilds the value from the checked items. GetEditStyle reports DropDown
 * under the same context condition that EditValue requires, so the grid offers the arrow only when
 * editing can actually happen.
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
	///  Represents a "Allowed Drop Regions" editor for the Explorer region object supported by Outlook.
	/// </summary>
	public class SelveRenExplorerAllowedDropRegionsEditor : UITypeEditor 
	{
		/// <summary>
		/// Fetched anew from the provider on each EditValue call; the stored copy is not read
		/// anywhere else in this class.
		/// </summary>
		private IWindowsFormsEditorService edSvc = null; 
		/// <summary>
		/// Created once and reused by every edit, so EditValue has to overwrite all sixteen check
		/// states before showing it, or checks from an earlier edit would carry into the next one.
		/// </summary>
		private CheckedListBox listBox = null;

		/// <summary>
		/// Create a new copy of SelveRenExplorerAllowedDropRegionsEditor
		/// </summary>
		public SelveRenExplorerAllowedDropRegionsEditor()
		{
			this.listBox = new CheckedListBox();
			// Toggling on the first click lets a single click in the drop-down change a flag.
			this.listBox.CheckOnClick = true;
			this.listBox.BorderStyle = BorderStyle.None;
			this.listBox.BeginUpdate();
			// EditValue refers to these items by index 0 to 15 in exactly this order, both when
			// setting and when reading check states, so inserting or reordering an item here needs
			// matching changes there.
			this.listBox.Items.Add("TopSubpane");
			this.listBox.Items.Add("BottomSubpane");
			this.listBox.Items.Add("RightSubpane");
			this.listBox.Items.Add("LeftSubpane");
			this.listBox.Items.Add("BottomNavigationPane");
			this.listBox.Items.Add("BottomTodoBar");
			this.listBox.Items.Add("TopReadingPane");
			this.listBox.Items.Add("BottomReadingPane");
			this.listBox.Items.Add("LeftReadingPane");
			this.listBox.Items.Add("RightReadingPane");
			this.listBox.Items.Add("ReadingPane");
			this.listBox.Items.Add("FolderView");
			this.listBox.Items.Add("DockTop");
			this.listBox.Items.Add("DockBottom");
			this.listBox.Items.Add("DockRight");
			this.listBox.Items.Add("DockLeft");
			this.listBox.EndUpdate();
			this.listBox.Height = 290;
			this.listBox.Width = 170;
		}

		/// <summary>
		/// Invokes the editor. 
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) 
		{
			// Without a context instance or a service provider the editor does nothing and hands
			// the value back unchanged.
			if (context != null && context.Instance != null && provider != null) 
			{
				try
				{
					this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
					if (this.edSvc != null) 
					{
                        // A null value is treated as no flags set, so every item starts unchecked.
                        SelveRenExplorerAllowedDropRegions val = (SelveRenExplorerAllowedDropRegions)0;
                        if (value != null)
                        {
                            // A value of another type throws here and lands in the catch below,
                            // which leaves value unchanged.
                            val = (SelveRenExplorerAllowedDropRegions)value;
                        }
                        // Each item index is paired with one bit mask, and the item is checked
                        // when that bit is set. For example, a value whose int form is 9 (bits 1
                        // and 8) checks items 0 and 3 and leaves the rest unchecked.
                        this.listBox.SetItemCheckState(0, ((int)val & 1) == 1 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(1, ((int)val & 2) == 2 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(2, ((int)val & 4) == 4 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(3, ((int)val & 8) == 8 ? CheckState.Checked : CheckState.Unchecked);
                        // The masks skip 16: item 4 is tied to bit 32, and each later item to the
                        // next higher bit.
                        this.listBox.SetItemCheckState(4, ((int)val & 32) == 32 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(5, ((int)val & 64) == 64 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(6, ((int)val & 128) == 128 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(7, ((int)val & 256) == 256 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(8, ((int)val & 512) == 512 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(9, ((int)val & 1024) == 1024 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(10, ((int)val & 2048) == 2048 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(11, ((int)val & 4096) == 4096 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(12, ((int)val & 8192) == 8192 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(13, ((int)val & 16384) == 16384 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(14, ((int)val & 32768) == 32768 ? CheckState.Checked : CheckState.Unchecked);
                        this.listBox.SetItemCheckState(15, ((int)val & 65536) == 65536 ? CheckState.Checked : CheckState.Unchecked);
						// Blocks until the user closes the drop-down, so the check states read
						// afterwards are the user's final choice.
						this.edSvc.DropDownControl(this.listBox);
                        // The result is rebuilt from zero rather than changed in place, so an
                        // unchecked item clears its flag and any bit not tied to an item is
                        // dropped.
                        val = (SelveRenExplorerAllowedDropRegions)0;
                        if (this.listBox.GetItemCheckState(0) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.TopSubpane;
                        if (this.listBox.GetItemCheckState(1) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.BottomSubpane;
                        if (this.listBox.GetItemCheckState(2) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.RightSubpane;
                        if (this.listBox.GetItemCheckState(3) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.LeftSubpane;
                        if (this.listBox.GetItemCheckState(4) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.BottomNavigationPane;
                        if (this.listBox.GetItemCheckState(5) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.BottomTodoBar;
                        if (this.listBox.GetItemCheckState(6) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.TopReadingPane;
                        if (this.listBox.GetItemCheckState(7) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.BottomReadingPane;
                        if (this.listBox.GetItemCheckState(8) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.LeftReadingPane;
                        if (this.listBox.GetItemCheckState(9) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.RightReadingPane;
                        if (this.listBox.GetItemCheckState(10) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.ReadingPane;
                        if (this.listBox.GetItemCheckState(11) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.FolderView;
                        if (this.listBox.GetItemCheckState(12) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.DockTop;
                        if (this.listBox.GetItemCheckState(13) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.DockBottom;
                        if (this.listBox.GetItemCheckState(14) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.DockRight;
                        if (this.listBox.GetItemCheckState(15) == CheckState.Checked) val |= SelveRenExplorerAllowedDropRegions.DockLeft;
						// Assigned only after the drop-down completes, so an exception anywhere
						// above returns the original value.
						value = val;
					}            
				}
				catch (Exception ex)
				{
					// Errors are reported to the user instead of propagating into the designer,
					// with the exception's Source as the caption.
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
			// Matches the guard in EditValue; otherwise the base UITypeEditor style applies, which
			// offers no drop-down.
			if(context != null && context.Instance != null) 
			{
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}

	}
}
