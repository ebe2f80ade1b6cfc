/*
 * Gives a property grid a check-box drop-down for an SelveRenInspectorItemTypes value, mapping twenty
 * list items onto the twenty lowest bits. The constructor builds a single CheckedListBox that is
 * kept for the editor's lifetime. EditValue copies the value's bits into its check states and
 * hands the list to the grid's editor service. After the drop-down closes, it ORs together the
 * bits of the checked items. Item order in the constructor and the bit tables in EditValue must
 * move together, because inserting a label shifts every later index onto the wrong bit.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace ObroVik.OL.Design
{
    public class SelveRenInspectorItemTypesEditor : UITypeEditor
	{
		/// <summary>
		/// Replaced on every EditValue call with the service of the grid currently asking.
		/// </summary>
		IWindowsFormsEditorService edSvc = null;
		/// <summary>
		/// Shared by every edit this editor performs, so its check states carry over unless reset.
		/// </summary>
		CheckedListBox listBox = null;
		   
        /// <summary>
		/// Initializes a new instance of the SelveRenInspectorItemTypesEditor class.
		/// </summary>
        public SelveRenInspectorItemTypesEditor() : base()
		{

			listBox = new CheckedListBox();

			// Single-click toggling; with the default, a click would only select the row.
			listBox.CheckOnClick = true;
			listBox.BorderStyle = BorderStyle.None;

			listBox.BeginUpdate();
            // Index 0 maps to bit 1, index 9 ('Mail') to 512 and index 19 ('Mobile') to 524288.
            listBox.Items.Add("Recipient");
            listBox.Items.Add("Appointment");
            listBox.Items.Add("MeetingRequest");
            listBox.Items.Add("MeetingCancellation");
            listBox.Items.Add("MeetingResponseNegative");
            listBox.Items.Add("MeetingResponsePositive");
            listBox.Items.Add("MeetingResponseTentative");
            listBox.Items.Add("Contact");
            listBox.Items.Add("Journal");
            listBox.Items.Add("Mail");
            listBox.Items.Add("Post");
            listBox.Items.Add("Task");
            listBox.Items.Add("TaskRequest");
            listBox.Items.Add("TaskRequestUpdate");
            listBox.Items.Add("TaskRequestAccept");
            listBox.Items.Add("TaskRequestDecline");
            listBox.Items.Add("DistributionList");
            listBox.Items.Add("Report");
            listBox.Items.Add("Sharing");
            listBox.Items.Add("Mobile");

			listBox.EndUpdate();
            // Set after EndUpdate, fixing the drop-down at 290 by 170 pixels.
            listBox.Height = 290; 
            listBox.Width = 170; 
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

			// Without an instance being edited or a service provider, the incoming value is
			// returned untouched.
			if((context != null) && (context.Instance != null) && (provider != null))
			{

				try
				{

					// A provider that offers no editor service also leaves the value as it was.
					edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

					if(edSvc != null)
					{

                        // Null is read as an empty set.
                        ObroVik.OL.SelveRenInspectorItemTypes style = (ObroVik.OL.SelveRenInspectorItemTypes)0;
						if(value != null)
						{
                            style = (ObroVik.OL.SelveRenInspectorItemTypes)value;
						}

						// Each test casts to int and masks one bit, and 1 and 0 are
						// CheckState.Checked and Unchecked; a value of 2560 (512 + 2048) checks
						// Mail and Task only.
						listBox.SetItemCheckState(0,(CheckState)(((int)style & 1) == 1 ? 1 : 0));
						listBox.SetItemCheckState(1,(CheckState)(((int)style & 2) == 2 ? 1 : 0));
						listBox.SetItemCheckState(2,(CheckState)(((int)style & 4) == 4 ? 1 : 0));
						listBox.SetItemCheckState(3,(CheckState)(((int)style & 8) == 8 ? 1 : 0));
						listBox.SetItemCheckState(4,(CheckState)(((int)style & 16) == 16 ? 1 : 0));
						listBox.SetItemCheckState(5,(CheckState)(((int)style & 32) == 32 ? 1 : 0));
						listBox.SetItemCheckState(6,(CheckState)(((int)style & 64) == 64 ? 1 : 0));
						listBox.SetItemCheckState(7,(CheckState)(((int)style & 128) == 128 ? 1 : 0));
						listBox.SetItemCheckState(8,(CheckState)(((int)style & 256) == 256 ? 1 : 0));
						listBox.SetItemCheckState(9,(CheckState)(((int)style & 512) == 512 ? 1 : 0));
						listBox.SetItemCheckState(10,(CheckState)(((int)style & 1024) == 1024 ? 1 : 0));
						listBox.SetItemCheckState(11,(CheckState)(((int)style & 2048) == 2048 ? 1 : 0));
						listBox.SetItemCheckState(12,(CheckState)(((int)style & 4096) == 4096 ? 1 : 0));
						listBox.SetItemCheckState(13,(CheckState)(((int)style & 8192) == 8192 ? 1 : 0));
						listBox.SetItemCheckState(14,(CheckState)(((int)style & 16384) == 16384 ? 1 : 0));
						listBox.SetItemCheckState(15,(CheckState)(((int)style & 32768) == 32768 ? 1 : 0));
						listBox.SetItemCheckState(16,(CheckState)(((int)style & 65536) == 65536 ? 1 : 0));
						listBox.SetItemCheckState(17,(CheckState)(((int)style & 131072) == 131072 ? 1 : 0));
						listBox.SetItemCheckState(18,(CheckState)(((int)style & 262144) == 262144 ? 1 : 0));
						// Every box is set, not just the checked ones, so choices from the
						// previous edit never linger.
						listBox.SetItemCheckState(19,(CheckState)(((int)style & 524288) == 524288 ? 1 : 0));

						// Blocks until the drop-down closes, so the reads below see the final
						// check states.
						edSvc.DropDownControl(listBox);

                        // Rebuilt from zero: clearing a box clears its bit, and bits above 524288
                        // in the incoming value are not carried over.
                        style = (ObroVik.OL.SelveRenInspectorItemTypes)0;

                        if (listBox.GetItemCheckState(0) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)1;
                        if (listBox.GetItemCheckState(1) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)2;
                        if (listBox.GetItemCheckState(2) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)4;
                        if (listBox.GetItemCheckState(3) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)8;
                        if (listBox.GetItemCheckState(4) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)16;
                        if (listBox.GetItemCheckState(5) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)32;
                        if (listBox.GetItemCheckState(6) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)64;
                        if (listBox.GetItemCheckState(7) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)128;
                        if (listBox.GetItemCheckState(8) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)256;
                        if (listBox.GetItemCheckState(9) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)512;
                        if (listBox.GetItemCheckState(10) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)1024;
                        if (listBox.GetItemCheckState(11) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)2048;
                        if (listBox.GetItemCheckState(12) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)4096;
                        if (listBox.GetItemCheckState(13) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)8192;
                        if (listBox.GetItemCheckState(14) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)16384;
                        if (listBox.GetItemCheckState(15) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)32768;
                        if (listBox.GetItemCheckState(16) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)65536;
                        if (listBox.GetItemCheckState(17) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)131072;
                        if (listBox.GetItemCheckState(18) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)262144;
                        if (listBox.GetItemCheckState(19) == CheckState.Checked) style |= (ObroVik.OL.SelveRenInspectorItemTypes)524288;

						// The boxed enum replaces value only after all twenty reads succeed.
						value = style;

					}
   
				}
				catch(Exception e)
				{

					// Errors are reported in a message box rather than passed to the grid, and the
					// method still returns value.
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
			// Uses the same context test as EditValue; otherwise the base style is returned, which
			// shows no drop-down.
			if((context != null) && (context.Instance != null))
			{
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}
	}

	
}
