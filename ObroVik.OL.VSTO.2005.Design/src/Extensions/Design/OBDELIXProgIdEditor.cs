/*
 * Provides a drop-down property editor that lists names in a sorted list box and returns the
 * chosen one as the property's new value. EditValue asks the component's designer, when it is an
 * ADXXFormsItemDesigner, to fill the list box through ScanADXXForms, but only for the property
 * named by the subclass's PropertyName. A mouse-up on the list closes the drop-down, and the
 * selection is read after that. The list box is created once per editor instance and cleared on
 * each edit.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Threading;
using System.Drawing.Imaging;
using System.Security.Cryptography;

namespace ObroVik.Extensions.Design
{
	public abstract class OBDELIXProgIdEditor : UITypeEditor
	{
		public abstract string PropertyName();

		public abstract string GetWizardName();

		public abstract string GetDefaultItemName(string ProjectKind);

		public static bool CompareOBDELIXStrings(string str1, string str2)
		{
			if(String.Compare(str1.Trim(), str2.Trim(), true, CultureInfo.InvariantCulture) == 0)
				return true;
			else return false;
		}

		public				string				ProjectKind = string.Empty;
		private				IWindowsFormsEditorService	 edSvc = null; 
		private				System.Windows.Forms.ListBox listBox = null;
		private				string				newValue = String.Empty;
		public	OBDELIXProgIdEditor()
		{
			listBox = new System.Windows.Forms.ListBox();
			listBox.MouseUp +=new MouseEventHandler(listBox_MouseUp);
			listBox.BorderStyle = BorderStyle.None;
			listBox.Sorted = true;
			listBox.HorizontalScrollbar = true;
		}
		public	string				NewValue
		{get { return newValue;} set { newValue = value; }}
		private DialogResult ShowForm(IServiceProvider provider, Form form)
		{
			IUIService uiService = (IUIService) provider.GetService(typeof(IUIService));
			if (uiService != null)
				return uiService.ShowDialog(form);
			else
				return form.ShowDialog();
		}

		public override object EditValue(ITypeDescriptorContext context, 
			IServiceProvider provider, object value)
		{
			// Reset here so that NewValue reflects only a choice made in this edit; it stays empty
			// when nothing changes.
			newValue = String.Empty;
			try
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if (edSvc != null) 
				{
					IDesignerHost host = provider.GetService(typeof(IDesignerHost)) as IDesignerHost; 
					if (host != null)
					{
						IDesigner designer = host.GetDesigner((IComponent)context.Instance);
						if(designer is ADXXFormsItemDesigner)
						{
							ADXXFormsItemDesigner obdelixTtpDesigner = designer as ADXXFormsItemDesigner;
							listBox.Items.Clear();
							
							if(CompareOBDELIXStrings(context.PropertyDescriptor.Name, PropertyName()))
							{
								obdelixTtpDesigner.ScanADXXForms(listBox);   
							}
							// DropDownControl blocks until the drop-down closes, which
							// listBox_MouseUp triggers, so the selection is read only after the
							// user has picked an entry.
							edSvc.DropDownControl(listBox);
							if(listBox.SelectedIndex > -1)
							{
								// Choosing the NewItemElement placeholder leaves value untouched,
								// and choosing the current value changes nothing, so only a
								// different entry sets newValue. For example, with value "A" and
								// "B" picked, the method returns "B".
								if((string)listBox.Items[listBox.SelectedIndex] == NewItemElement)
								{
								}
								else
								{
									if((string)value != (string)listBox.Items[listBox.SelectedIndex])
									{
										newValue = (string)listBox.Items[listBox.SelectedIndex];
										value = newValue;
									}
								}
							}							
						}
					}
				}
			}
			catch(Exception e)
			{
				// Any failure is shown to the user and the incoming value is returned, so the
				// property stays as it was.
				MessageBox.Show(e.Message, e.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return value;
		}

		private void AddFromTemplate(object o, EventArgs e)
		{
			Thread.Sleep(100);
			AddItemEventArgs aie = e as AddItemEventArgs;
			aie.Project.ProjectItems.AddFromTemplate(aie.Template, aie.NewItemName);
		}
		internal		static				string				GetVsProjectItemTemplatePath(string lang, string itemName, EnvDTE.DTE dte)
		{
			if(dte != null)
			{
				EnvDTE.Solution sol = dte.Solution; 
				if(sol != null)
				{
					// Calls GetProjectItemTemplate by late binding on the solution's runtime type,
					// passing the item name and then the language. A null DTE or solution returns
					// null instead.
					Type solType = sol.GetType(); 
					return Convert.ToString(solType.InvokeMember("GetProjectItemTemplate", BindingFlags.InvokeMethod, null, sol, new object[]{itemName, lang}));
				}
			}
			return null;
		}

		private void listBox_MouseUp(object sender, MouseEventArgs e)
		{
			edSvc.CloseDropDown();			
		}

		public	static						string				NewItemElement = "<New...>";

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null) 
			{
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}
	}
}
