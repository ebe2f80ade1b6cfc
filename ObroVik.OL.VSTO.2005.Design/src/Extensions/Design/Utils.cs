/*
 * Opens registry keys for add-in settings under either the current-user or local-machine root and
 * returns them writable, or null on any failure, plus two helpers that empty a key. Each root
 * method chooses the hive from the bool, creates "Software" if it is missing, and opens the
 * intermediate keys and disposes them. It then opens the last key writable and hands it to the
 * caller, who owns and must close it. The form-level methods call a root method and then open one
 * or two more subkeys, using names taken from Globals or from the caller.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;


namespace ObroVik.Extensions.Design
{
	internal class Utils
	{
		internal static RegistryKey VSTOUserData(bool CurrentUser)
		{
			try
			{
				RegistryKey regKey = null;

				if(CurrentUser)
				{
					regKey = Registry.CurrentUser;
				}
				else
				{
					regKey = Registry.LocalMachine;
				}

				if(regKey != null)
				{
					// A missing intermediate key makes OpenSubKey return null, so the next call
					// throws NullReferenceException, which the catch turns into a null result.
					using(RegistryKey software = regKey.CreateSubKey("Software"))
					using(RegistryKey microsoft = software.OpenSubKey("Microsoft"))
					using(RegistryKey office = microsoft.OpenSubKey("Office"))
					using(RegistryKey common = office.OpenSubKey("Common"))
					{
						// The returned key is a separate handle from the disposed parents, so it
						// stays open after the using blocks end.
						regKey = common.OpenSubKey("VSTOUserData", true);
					}
				}
				// If the final subkey is absent, OpenSubKey has already replaced the hive root
				// with null, so null is returned.
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey VstoOutlookFormAddinModuleRegistryKey(bool CurrentUser, string AssemblyName)
		{
			try
			{
				// Both the user-data key and the assembly key are closed when the block ends; only
				// the inner key opened at Globals.SELVERENForm(false) survives for the caller.
				using(RegistryKey userData = VSTOUserData(CurrentUser))
				using(RegistryKey assemblyKey = userData.OpenSubKey(AssemblyName, true))
				{
					RegistryKey regKey = assemblyKey.OpenSubKey(Globals.SELVERENForm(false), true);
					return regKey;
				}
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey VstoExcelFormAddinModuleRegistryKey(bool CurrentUser, string AssemblyName)
		{
			try
			{
				// A null at any link of the chain throws, and the catch returns null; the Word and
				// PowerPoint variants below follow the same chain with their own Globals names.
				RegistryKey regKey = VSTOUserData(CurrentUser).OpenSubKey(AssemblyName, true).OpenSubKey(Globals.ADXXLForm, true);
				return regKey;
			}
			catch
			{
				return null;
			}
		}
		internal static RegistryKey VstoWordFormAddinModuleRegistryKey(bool CurrentUser, string AssemblyName)
		{
			try
			{
				RegistryKey regKey = VSTOUserData(CurrentUser).OpenSubKey(AssemblyName, true).OpenSubKey(Globals.ADXWDForm, true);
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey VstoPowerPointFormAddinModuleRegistryKey(bool CurrentUser, string AssemblyName)
		{
			try
			{
				RegistryKey regKey = VSTOUserData(CurrentUser).OpenSubKey(AssemblyName, true).OpenSubKey(Globals.ADXPPForm, true);
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Same walk as VSTOUserData, but it ends at the application's AddIns subkey and opens that
		/// key writable.
		/// </summary>
		internal static RegistryKey OutlookAddinsRegistryKey(bool CurrentUser)
		{
			try
			{
				RegistryKey regKey = null;

				if(CurrentUser)
				{
					regKey = Registry.CurrentUser;
				}
				else
				{
					regKey = Registry.LocalMachine;
				}

				if(regKey != null)
				{
					using(RegistryKey software = regKey.CreateSubKey("Software"))
					using(RegistryKey microsoft = software.OpenSubKey("Microsoft"))
					using(RegistryKey office = microsoft.OpenSubKey("Office"))
					using(RegistryKey app = office.OpenSubKey("Outlook"))
					{
						regKey = app.OpenSubKey("AddIns", true);
					}
				}
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Opens the subkey named by Globals.SELVERENForm(true) under the add-ins key, which is
		/// closed once that subkey is opened.
		/// </summary>
		internal static RegistryKey OutlookFormAddinsRegistryKey(bool CurrentUser)
		{
			try
			{
				using(RegistryKey addins = OutlookAddinsRegistryKey(CurrentUser))
				{
					return addins.OpenSubKey(Globals.SELVERENForm(true), true);
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// ProgID names the add-in's own subkey; the module key under it is named by
		/// Globals.SELVERENForm(false), unlike the true form used in OutlookFormAddinsRegistryKey.
		/// </summary>
		internal static RegistryKey OutlookFormAddinModuleRegistryKey(bool CurrentUser, string ProgID)
		{
			try
			{
				using(RegistryKey addins = OutlookAddinsRegistryKey(CurrentUser))
				using(RegistryKey progIdKey = addins.OpenSubKey(ProgID, true))
				{
					RegistryKey regKey = progIdKey.OpenSubKey(Globals.SELVERENForm(false), true);
					return regKey;
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// The Excel, Word and PowerPoint root methods repeat this pattern, and only the
		/// application subkey name changes.
		/// </summary>
		internal static RegistryKey ExcelAddinsRegistryKey(bool CurrentUser)
		{
			try
			{
				RegistryKey regKey = null;

				if(CurrentUser)
				{
					regKey = Registry.CurrentUser;
				}
				else
				{
					regKey = Registry.LocalMachine;
				}

				if(regKey != null)
				{
					using(RegistryKey software = regKey.CreateSubKey("Software"))
					using(RegistryKey microsoft = software.OpenSubKey("Microsoft"))
					using(RegistryKey office = microsoft.OpenSubKey("Office"))
					using(RegistryKey app = office.OpenSubKey("Excel"))
					{
						regKey = app.OpenSubKey("AddIns", true);
					}
				}
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey ExcelFormAddinsRegistryKey(bool CurrentUser)
		{
			try
			{
				RegistryKey regKey = ExcelAddinsRegistryKey(CurrentUser).OpenSubKey(Globals.ADXXLForm, true);
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey ExcelFormAddinModuleRegistryKey(bool CurrentUser, string ProgID)
		{
			try
			{
				RegistryKey regKey = ExcelAddinsRegistryKey(CurrentUser).OpenSubKey(ProgID, true).OpenSubKey(Globals.ADXXLForm, true);
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey  WordAddinsRegistryKey(bool CurrentUser)
		{
			try
			{
				RegistryKey regKey = null;

				if(CurrentUser)
				{
					regKey = Registry.CurrentUser;
				}
				else
				{
					regKey = Registry.LocalMachine;
				}

				if(regKey != null)
				{
					using(RegistryKey software = regKey.CreateSubKey("Software"))
					using(RegistryKey microsoft = software.OpenSubKey("Microsoft"))
					using(RegistryKey office = microsoft.OpenSubKey("Office"))
					using(RegistryKey app = office.OpenSubKey("Word"))
					{
						regKey = app.OpenSubKey("AddIns", true);
					}
				}
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey WordFormAddinsRegistryKey(bool CurrentUser)
		{
			try
			{
				RegistryKey regKey = WordAddinsRegistryKey(CurrentUser).OpenSubKey(Globals.ADXWDForm, true);
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey WordFormAddinModuleRegistryKey(bool CurrentUser, string ProgID)
		{
			try
			{
				RegistryKey regKey = WordAddinsRegistryKey(CurrentUser).OpenSubKey(ProgID, true).OpenSubKey(Globals.ADXWDForm, true);
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey PowerPointAddinsRegistryKey(bool CurrentUser)
		{
			try
			{
				RegistryKey regKey = null;

				if(CurrentUser)
				{
					regKey = Registry.CurrentUser;
				}
				else
				{
					regKey = Registry.LocalMachine;
				}

				if(regKey != null)
				{
					using(RegistryKey software = regKey.CreateSubKey("Software"))
					using(RegistryKey microsoft = software.OpenSubKey("Microsoft"))
					using(RegistryKey office = microsoft.OpenSubKey("Office"))
					using(RegistryKey app = office.OpenSubKey("PowerPoint"))
					{
						regKey = app.OpenSubKey("AddIns", true);
					}
				}
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey PowerPointFormAddinsRegistryKey(bool CurrentUser)
		{
			try
			{
				RegistryKey regKey = PowerPointAddinsRegistryKey(CurrentUser).OpenSubKey(Globals.ADXPPForm, true);
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey PowerPointFormAddinModuleRegistryKey(bool CurrentUser, string ProgID)
		{
			try
			{
				RegistryKey regKey = PowerPointAddinsRegistryKey(CurrentUser).OpenSubKey(ProgID, true).OpenSubKey(Globals.ADXPPForm, true);
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Deletes every value of a writable key; the first failure ends the loop silently, and any
		/// values after it stay in place.
		/// </summary>
		public static void DeleteAllValuesForTheRegistryKey(RegistryKey regKey)
		{
			try
			{
				if(regKey != null)
				{
					String[] names = regKey.GetValueNames();
					for(int i = 0; i < names.Length; i++)
					{
						regKey.DeleteValue(names[i]);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Deletes each subkey whose name contains filter, ignoring case, or every subkey when
		/// filter is empty; for example, "form" matches "MyForm1". DeleteSubKey throws on a subkey
		/// that has children, and the swallowed exception stops the loop there.
		/// </summary>
		public static void DeleteAllKeysForTheRegistryKey(RegistryKey regKey, string filter)
		{
			try
			{
				if(regKey != null)
				{
					String[] names = regKey.GetSubKeyNames();
					for(int i = 0; i < names.Length; i++)
					{
						if(names[i].IndexOf(filter, StringComparison.OrdinalIgnoreCase) > -1 || filter.Length == 0)
						{
							regKey.DeleteSubKey(names[i]);
						}
					}
				}
			}
			catch
			{
			}
		}
	}
}
