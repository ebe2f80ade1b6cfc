/*
 * Lets a property grid edit an SelveRenExplorerItemTypes value as a drop-down of check boxes, one per
 * bit. The constructor fills one CheckedListBox with eight labels whose order is the bit order, so
 * item i stands for bit 1 << i. Each EditValue call loads the check states from the current value,
 * shows the list through the grid's editor service, then rebuilds the value from whatever is
 * checked. GetEditStyle announces the drop-down under the same context test.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace ObroVik.OL.Design
{
    public class SelveRenExplorerItemTypesEditor : UITypeEditor
	{
		/// <summary>
		/// Fetched again on every edit, while the list below is created once and reused, which is
		/// why each edit resets every check state.
		/// </summary>
		IWindowsFormsEditorService edSvc = null;
		CheckedListBox listBox = null;
		   
        /// <summary>
		/// Initializes a new instance of the SelveRenExplorerItemTypesEditor class.
		/// </summary>
        public SelveRenExplorerItemTypesEditor() : base()
		{

			listBox = new CheckedListBox();

			// One click toggles a box instead of first selecting the row.
			listBox.CheckOnClick = true;
			listBox.BorderStyle = BorderStyle.None;

			listBox.BeginUpdate();
            listBox.Items.Add("Mail");
            listBox.Items.Add("Appointment");
            listBox.Items.Add("Contact");
            listBox.Items.Add("Task");
            listBox.Items.Add("Journal");
            listBox.Items.Add("Note");
            listBox.Items.Add("Post");
            listBox.Items.Add("DistributionList");

			listBox.EndUpdate();
            listBox.Height = 150; 
		}

		/// <summary>
		/// Edits a value of a specified object using the editor style indicated by GetEditStyle.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
		/// <param name="value">The object to edit.</param>
		/// <returns>The new value of the object</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{

			// Outside a property grid, or without a provider, the value comes back unchanged.
			if((context != null) && (context.Instance != null) && (provider != null))
			{

				try
				{

					edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

					if(edSvc != null)
					{

                        // A null value starts with no boxes checked.
                        ObroVik.OL.SelveRenExplorerItemTypes style = (ObroVik.OL.SelveRenExplorerItemTypes)0;
						if(value != null)
						{
                            style = (ObroVik.OL.SelveRenExplorerItemTypes)value;
						}

						// CheckState 1 is Checked and 0 is Unchecked; a value of 5 checks Mail and
						// Contact.
						listBox.SetItemCheckState(0,(CheckState)(((int)style & 1) == 1 ? 1 : 0));
						listBox.SetItemCheckState(1,(CheckState)(((int)style & 2) == 2 ? 1 : 0));
						listBox.SetItemCheckState(2,(CheckState)(((int)style & 4) == 4 ? 1 : 0));
						listBox.SetItemCheckState(3,(CheckState)(((int)style & 8) == 8 ? 1 : 0));
						listBox.SetItemCheckState(4,(CheckState)(((int)style & 16) == 16 ? 1 : 0));
						listBox.SetItemCheckState(5,(CheckState)(((int)style & 32) == 32 ? 1 : 0));
						listBox.SetItemCheckState(6,(CheckState)(((int)style & 64) == 64 ? 1 : 0));
						listBox.SetItemCheckState(7,(CheckState)(((int)style & 128) == 128 ? 1 : 0));

						// Returns only once the drop-down has closed, so the reads below see the
						// user's final choices.
						edSvc.DropDownControl(listBox);

                        // Built from zero, so a cleared box clears its bit and any bit above 128
                        // in the old value is dropped.
                        style = (ObroVik.OL.SelveRenExplorerItemTypes)0;

                        if (listBox.GetItemCheckState(0) == CheckState.Checked) style |= (ObroVik.OL.SelveRenExplorerItemTypes)1;
                        if (listBox.GetItemCheckState(1) == CheckState.Checked) style |= (ObroVik.OL.SelveRenExplorerItemTypes)2;
                        if (listBox.GetItemCheckState(2) == CheckState.Checked) style |= (ObroVik.OL.SelveRenExplorerItemTypes)4;
                        if (listBox.GetItemCheckState(3) == CheckState.Checked) style |= (ObroVik.OL.SelveRenExplorerItemTypes)8;
                        if (listBox.GetItemCheckState(4) == CheckState.Checked) style |= (ObroVik.OL.SelveRenExplorerItemTypes)16;
                        if (listBox.GetItemCheckState(5) == CheckState.Checked) style |= (ObroVik.OL.SelveRenExplorerItemTypes)32;
                        if (listBox.GetItemCheckState(6) == CheckState.Checked) style |= (ObroVik.OL.SelveRenExplorerItemTypes)64;
                        if (listBox.GetItemCheckState(7) == CheckState.Checked) style |= (ObroVik.OL.SelveRenExplorerItemTypes)128;

						value = style;

					}
   
				}
				catch(Exception e)
				{

					// The failure is shown to the user and the incoming value is returned, since
					// value is only replaced after every box has been read.
					MessageBox.Show(e.Message, e.Source,MessageBoxButtons.OK, MessageBoxIcon.Stop);

				}

			}

			return value;

		}

		/// <summary>
		/// Gets the editor style used by the EditValue method.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <returns>DropDown</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Matches the EditValue guard, so the drop-down arrow appears only when an instance is
			// being edited.
			if((context != null) && (context.Instance != null))
			{
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}
	}
}
