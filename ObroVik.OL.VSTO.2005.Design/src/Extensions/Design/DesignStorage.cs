/*
 * Saves a form's position and size per user in the registry and restores them later. GetRootKey
 * opens or creates the registry branch. SaveFormSetings writes Top, Left, Width and Height under a
 * subkey named by the form's caption, and LoadFormSetings reads them back, so forms with the same
 * caption share one entry.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;

namespace ObroVik.Extensions.Design
{
	internal class DesignStorage
	{
		public DesignStorage()
		{
		}

		public const string	ProductName = "ObroVik Regions for MS Outlook and VSTO";

		internal static RegistryKey GetRootKey()
		{
			try
			{
				// Any key missing from the chain is created. The using blocks dispose the
				// intermediate keys, and only the returned key is left for the caller to close.
				// Any failure, such as an unopenable SOFTWARE key, falls to the catch and yields
				// null.
				using(RegistryKey softwareKey = Registry.CurrentUser.OpenSubKey("SOFTWARE", true))
				using(RegistryKey companyKey = softwareKey.CreateSubKey("ObroVik"))
				using(RegistryKey settingsKey = companyKey.CreateSubKey("User Settings"))
				using(RegistryKey productKey = settingsKey.CreateSubKey(ProductName))
				{
					return productKey.CreateSubKey("Task Panes");
				}
			}
			catch
			{
				return null;
			}
		}

		internal static	void	SaveFormSetings(System.Windows.Forms.Form form)
		{
			RegistryKey rootKey = GetRootKey(); 
			if(rootKey != null)
			{
				RegistryKey formKey  =  rootKey.OpenSubKey(form.Text, true);
				if(formKey == null)
				{
					formKey  =  rootKey.CreateSubKey(form.Text);
				}
				if(formKey != null)
				{
					formKey.SetValue("Top", form.Top);
					formKey.SetValue("Left", form.Left);
					formKey.SetValue("Width", form.Size.Width);
					formKey.SetValue("Height", form.Size.Height);
					formKey.Close();
					formKey = null;
				}
				rootKey.Close();
				rootKey = null;
			}
		}

		internal static	void	LoadFormSetings(System.Windows.Forms.Form form)
		{
			RegistryKey rootKey = GetRootKey(); 
			if(rootKey != null)
			{
				RegistryKey formKey  =  rootKey.OpenSubKey(form.Text, true); 
				if(formKey != null)
				{
					// Manual placement stops the restored Top and Left from being overridden when
					// the form is shown. Each read defaults to the form's current value, so a
					// missing entry leaves that value unchanged.
					form.StartPosition = FormStartPosition.Manual;
					int Width = Convert.ToInt32(formKey.GetValue("Width", form.Size.Width));
					int Height = Convert.ToInt32(formKey.GetValue("Height", form.Size.Height));
					form.Size = new Size(Width, Height);
					form.Top = Convert.ToInt32(formKey.GetValue("Top", form.Top));
					form.Left = Convert.ToInt32(formKey.GetValue("Left", form.Left));
					formKey.Close();
					formKey = null;
				}
				rootKey.Close();
				rootKey = null;
			}
		}
	}
}
