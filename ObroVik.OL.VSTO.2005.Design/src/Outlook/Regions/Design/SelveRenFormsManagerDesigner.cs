/*
 * Designer for the forms manager component. Initialize accepts only a design root whose type name
 * matches one of four module names, refuses a second manager of the same type name while a current
 * project name is set, and subscribes to component-change notifications that Dispose later
 * unsubscribes. AssociatedComponents reports the manager's items alongside the manager. The single
 * Reset Regions verb, built in the constructor, clears registry values and keys for the project's
 * assembly and then shows a message.
 */
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System;
using System.Windows.Forms;
using System.Collections;
using ObroVik.Extensions.Design;
using System.Diagnostics;
using Microsoft.Win32;
using EnvDTE;
using Globals = ObroVik.Extensions.Design.Globals;

namespace ObroVik.OL.Design
{
	public class SelveRenFormsManagerDesigner : ComponentDesigner
	{
		/// <summary>
		/// Set in Initialize; stays null when the designed component is not a SelveRenFormsManager,
		/// and AssociatedComponents then returns null.
		/// </summary>
		private OL.SelveRenFormsManager formsManager = null;	
		private IComponentChangeService iComponentChangeService = null;
		private DesignerVerbCollection dVerbs = new DesignerVerbCollection();
		private string AddinModuleType = string.Empty;
		/// <summary>
		/// Holds the full type name of the design root after Initialize; OnSetAddinProgID tests
		/// classes for derivation from it.
		/// </summary>
		private string FullNameAddinModuleBaseClass = string.Empty;
		private string addinProgID = string.Empty;
		private string assemblyName = string.Empty;

		public SelveRenFormsManagerDesigner() : base()
		{
			dVerbs.Add(new DesignerVerb("Reset Regions", new EventHandler(OnResetRegions)));
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				return dVerbs;
			}
		}
		public override ICollection AssociatedComponents
		{
			get
			{
				if (formsManager != null)
				{
					// Builds a new list of the items, so changing the returned collection does not
					// change formsManager.Items.
					ArrayList items = new ArrayList(formsManager.Items.Count);
					foreach (OL.SelveRenFormsCollectionItem item in formsManager.Items)
					{
						items.Add(item);
					}
					return items;
				}
				else
				{
					Trace.WriteLine("AssociatedComponents: formsManager is null");
					return null;
				}
			}
		}
		
		protected void onVerb(object sender, System.EventArgs e)
		{
		}

		protected void onAbout(object sender, System.EventArgs e)
		{
		}


		/// <summary>
		/// Callback handed to ProcessClasses. For a class derived from the root type, a class with
		/// no attributes takes its full name as the ProgID; otherwise the value of a ProgId
		/// attribute is used with its quotes trimmed, e.g. "A.B" becomes A.B, and the last such
		/// attribute wins. A class that has attributes but no ProgId attribute leaves addinProgID
		/// unchanged.
		/// </summary>
		private void OnSetAddinProgID(object processedClass)
		{
			if (((CodeClass)processedClass).get_IsDerivedFrom(FullNameAddinModuleBaseClass))
			{
				string fullName = ((CodeClass)processedClass).FullName;
				CodeElements classAttributes = ((CodeClass)processedClass).Attributes;
				bool ok = (classAttributes.Count == 0);
				if (ok)
				{
					addinProgID = fullName;
				}
				else
				{
					foreach (CodeAttribute attrib in classAttributes)
					{
						if (Globals.CompareOBDELIXStrings(attrib.Name, "ProgId"))
							addinProgID = attrib.Value.Trim(new char[] { '\"' });
					}
				}
			}
		}
		private void SetAddinProgID()
		{
			OBDELIXSolutionUtilites.ProcessClasses(new OBDELIXSolutionUtilites.OnProcessClass(OnSetAddinProgID));
		}

		private void SetProjectAssemblyName()
		{
			assemblyName = OBDELIXSolutionUtilites.GetAssemblyName();
		}

		#region OnResetRegions
		protected void OnResetRegions(object sender, System.EventArgs e)
		{
			// The assembly name is read first because it selects the per-assembly registry key
			// below.
			SetProjectAssemblyName();
			RegistryKey ifKey = Utils.OutlookFormAddinsRegistryKey(true);
			if (ifKey != null)
			{
				Utils.DeleteAllValuesForTheRegistryKey(ifKey);
				ifKey.Close();
			}
			// Then clears the per-assembly key the same way, also passing the item class name to
			// the subkey deletion; a null key is skipped.
			RegistryKey vifKey = Utils.VstoOutlookFormAddinModuleRegistryKey(true, assemblyName);
			if (vifKey != null)
			{
				Utils.DeleteAllValuesForTheRegistryKey(vifKey);	
				Utils.DeleteAllKeysForTheRegistryKey(vifKey, typeof(OL.SelveRenFormsCollectionItem).Name);
				vifKey.Close();
			}
			vifKey = Utils.VstoOutlookFormAddinModuleRegistryKey(true, assemblyName);
			if (vifKey != null)
			{
				Utils.DeleteAllValuesForTheRegistryKey(vifKey);	
				Utils.DeleteAllKeysForTheRegistryKey(vifKey, typeof(OL.SelveRenFormsCollectionItem).Name);
				vifKey.Close();
			}
			MessageBox.Show("ObroVik Regions data have been reset.", "ObroVik Regions for MS Outlook and VSTO");		
		}
		#endregion OnResetRegions

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			IDesignerHost serviceProvider = GetService(typeof(IDesignerHost)) as IDesignerHost;

			formsManager = component as OL.SelveRenFormsManager;
            // If the host service or its root component is null, the exception is swallowed and
            // AddinModuleType becomes empty, which the check below then rejects.
            try
            {
                AddinModuleType = serviceProvider.RootComponent.GetType().Name;
                FullNameAddinModuleBaseClass = serviceProvider.RootComponent.GetType().FullName;
            }
            catch
            {
				AddinModuleType = string.Empty;
			}

			if (!Globals.CompareOBDELIXStrings(AddinModuleType, "OBDELIXAddinModule") && 
				!Globals.CompareOBDELIXStrings(AddinModuleType, "OBDELIXOutlookModule") &&
				!Globals.CompareOBDELIXStrings(AddinModuleType, "OBDELIXOutlookAddin") &&
				!Globals.CompareOBDELIXStrings(AddinModuleType, "OBDELIXAddin"))
			{
				throw new Exception("It isn't possible to place the component on the module of an inappropriate type. AddinModuleType: " + AddinModuleType + ".");
			}

			OBDELIXSolutionUtilites DT = new OBDELIXSolutionUtilites();
			try
			{
				if (DT.CurrentProjectName != "")
				{
					// Counts components whose type name matches SelveRenFormsManager; reaching two
					// throws, so at most one manager per container gets past this loop.
					int i = 0;
					for (int j = 0; j < serviceProvider.Container.Components.Count; j++)
					{
						Type t = typeof(OL.SelveRenFormsManager);
						if (Globals.CompareOBDELIXStrings(serviceProvider.Container.Components[j].GetType().Name, t.Name))
						{
							i++;
							if (i == 2)
							{
								throw new Exception("It isn't possible to place second " + t.Name + " component!");
							}
						}
					}
				}
				iComponentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
				if (iComponentChangeService != null)
				{
					iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(ComponentPropertyChanged);
				}
			}
			finally
			{
				// Disposed in finally so the solution helper is released even when the duplicate
				// check throws.
				DT.Dispose();
				DT = null;
			}
        }

		public void ComponentPropertyChanged(object sender, ComponentChangedEventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (iComponentChangeService != null)
			{
				// A new delegate with the same target and method compares equal, so this removes
				// the handler added in Initialize.
				iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ComponentPropertyChanged);
			}
			base.Dispose(disposing);
		}
    }
}
