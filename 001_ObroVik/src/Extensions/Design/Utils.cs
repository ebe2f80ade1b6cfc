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
					regKey = regKey.CreateSubKey("Software").
						OpenSubKey("Microsoft").
						OpenSubKey("Office").
						OpenSubKey("Common").
						OpenSubKey("VSTOUserData", true);
				}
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
				RegistryKey regKey = VSTOUserData(CurrentUser).OpenSubKey(AssemblyName, true).OpenSubKey(Globals.SELVERENForm(false), true);
				return regKey;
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
					regKey = regKey.CreateSubKey("Software").
						OpenSubKey("Microsoft").
						OpenSubKey("Office").
						OpenSubKey("Outlook").
						OpenSubKey("AddIns", true);
				}
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey OutlookFormAddinsRegistryKey(bool CurrentUser)
		{
			try
			{
				RegistryKey regKey = OutlookAddinsRegistryKey(CurrentUser).OpenSubKey(Globals.SELVERENForm(true), true);
				return regKey;
			}
			catch
			{
				return null;
			}
		}

		internal static RegistryKey OutlookFormAddinModuleRegistryKey(bool CurrentUser, string ProgID)
		{
			try
			{
				RegistryKey regKey = OutlookAddinsRegistryKey(CurrentUser).OpenSubKey(ProgID, true).OpenSubKey(Globals.SELVERENForm(false), true);
				return regKey;
			}
			catch
			{
				return null;
			}
		}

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
					regKey = regKey.CreateSubKey("Software").
						OpenSubKey("Microsoft").
						OpenSubKey("Office").
						OpenSubKey("Excel").
						OpenSubKey("AddIns", true);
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
					regKey = regKey.CreateSubKey("Software").
						OpenSubKey("Microsoft").
						OpenSubKey("Office").
						OpenSubKey("Word").
						OpenSubKey("AddIns", true);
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
					regKey = regKey.CreateSubKey("Software").
						OpenSubKey("Microsoft").
						OpenSubKey("Office").
						OpenSubKey("PowerPoint").
						OpenSubKey("AddIns", true);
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
