/*
 * Finds the Visual Studio template folders recorded in the local machine registry, and turns them
 * into full paths for template archives and for per-language, per-locale item folders. Every
 * registry lookup follows the same steps: it opens a fixed chain of subkeys read-only, reads one
 * string value, closes the final key in a finally block, and returns an empty string when any link
 * is missing. The archive-path methods build on the template-folder lookups. Each first tests that
 * a folder is registered, then chooses a name from Consts by exact version string and by the total
 * flag, and joins it to that folder. A separate chain, VisualStudioTemplateItemUserFolder, then
 * VSTOItemLanguageFolder, then VSTOItemObroVikFolder, then VSTOItemObroVikLocaleFolder, walks
 * down from the user template folder and creates its last two levels on disk. No state is kept
 * between calls, so the methods can be called in any order, but each call reads the registry
 * again.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace ObroVik.OL
{
	/// <summary>
	///   Represents Folder paths.
	/// </summary>
	internal class VSADXPaths
	{
		/// <summary>
		/// Builds a key path relative to a hive root without touching the registry. For example,
		/// "8.0" gives Software\Microsoft\VBExpress\8.0\Packages. A null version formats as an
		/// empty segment, giving Software\Microsoft\VBExpress\\Packages.
		/// </summary>
		public static string VBExpressPackagePath__(string vsVersion) 
		{
			return System.String.Format(@"Software\Microsoft\VBExpress\{0}\Packages", vsVersion); 
		}
		/// <summary>
		/// Uses the same pattern as VBExpressPackagePath__ but under VCSExpress. For example, "9.0"
		/// gives Software\Microsoft\VCSExpress\9.0\Packages. The result is only a string, and
		/// nothing is opened.
		/// </summary>
		public static string VCSExpressPackagePath__(string vsVersion){return System.String.Format(@"Software\Microsoft\VCSExpress\{0}\Packages", vsVersion);}
		/// <summary>
		/// Uses the same pattern for the VisualStudio branch. For example, "10.0" gives
		/// Software\Microsoft\VisualStudio\10.0\Packages.
		/// </summary>
		public static string PackagePath__(string vsVersion){ return System.String.Format(@"Software\Microsoft\VisualStudio\{0}\Packages", vsVersion);}
		/// <summary>
		/// Opens a chain of subkeys read-only below the local machine hive, closing each parent
		/// as it goes. Returns the last key, or null when a link is absent.
		/// </summary>
		private static RegistryKey OpenLocalMachineChain(params string[] names)
		{
			RegistryKey key = Registry.LocalMachine;
			foreach (string name in names)
			{
				RegistryKey parent = key;
				try
				{
					key = parent.OpenSubKey(name, false);
				}
				finally
				{
					if (parent != Registry.LocalMachine)
					{
						parent.Close();
					}
				}
				if (key == null)
				{
					return null;
				}
			}
			return key;
		}
		/*
		 * Returns VisualStudio Template Item User Folder
		 */
		public static string VisualStudioTemplateItemUserFolder(string vsVersion)
		{
			// Declared outside the outer try so that the finally block can see it on every exit,
			// including the exception thrown for the refused versions, when it is still null.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				// Versions 7.0 and 7.1 are refused with an exception rather than an empty string.
				// Callers that do not catch it, such as VSTOItemLanguageFolder, pass it upward.
				// Any other version, null included, goes on to the registry lookup.
				if (vsVersion == "7.1" || vsVersion == "7.0")
				{
					throw new Exception(string.Format("VisualStudioTemplateUserFolder: VS {0} does not support TemplateUserFolder.", 
						vsVersion));
				}

				// OpenSubKey returns null when a subkey is absent, so a missing link gives a null
				// key. This inner catch turns a null version and any access error into a null
				// key as well. Only the last key of the chain is kept in the variable; the ones
				// above it are closed as the chain is opened.
				try
				{
					rkVSInstallRootKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VisualStudio", vsVersion, "VSTemplate", "Item");
				}
				catch 
				{
					// A null key here steers the method past the read and into the empty-string
					// fallback at the end.
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					// A missing UserFolder value yields the default "". An empty result therefore
					// means either that the key is absent or that the value is absent, and callers
					// cannot tell which.
					string sValue = (string)rkVSInstallRootKey.GetValue("UserFolder", "");
					return sValue;
				}
			}
			finally
			{
				// Runs on every exit, including the return just above, so the opened key is closed
				// before the caller receives the string.
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			// Reached only when the key chain could not be opened.
			return string.Empty;
		}
		/*
		 * Returns Visual Studio Template Item (VSTO) language folder  
		 * for a particular version of Visual Studio
		 */
		public static string VSTOItemLanguageFolder(string vsVersion, string languageSubDir)
		{
			string folder = string.Empty;
			// For 7.0 and 7.1 the exception from VisualStudioTemplateItemUserFolder is not caught
			// here and reaches the caller of this method.
			string userFolder = VisualStudioTemplateItemUserFolder(vsVersion);
			// An empty user folder means nothing is registered. Returning early skips
			// Path.Combine, so a relative path made from languageSubDir alone is never handed
			// back.
			if (userFolder.Length == 0)
			{
				return folder;
			}

			// Example: user folder C:\T and languageSubDir "CSharp" give C:\T\CSharp.
			folder = Path.Combine(userFolder, languageSubDir);
			// Unlike the two levels built on top of this one, a missing language folder is not
			// created. The caller gets an empty string, and the steps that depend on it are
			// skipped.
			if (!Directory.Exists(folder))
			{
				return string.Empty;
			}
			return folder;
		}

		/*
		 * Returns full name for ObroVik subfolder under VSTO language folder  
		 * for a particular version of Visual Studio
		 */
		public static string VSTOItemObroVikFolder(string vsVersion, string languageSubDir)
		{
			string folder = string.Empty;
			// Overwrites the initial empty value. An empty language folder passes straight through
			// as this method's empty result, so no directory is created.
			folder = VSTOItemLanguageFolder(vsVersion, languageSubDir);
			if (folder.Length > 0)
			{
				// Example: C:\T\CSharp becomes C:\T\CSharp\ObroVik.
				folder = Path.Combine(folder, "ObroVik");
				// Creates the folder on first use, so this lookup changes the disk. Exceptions
				// from CreateDirectory, such as denied access, are not caught and reach the
				// caller.
				if (!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}
			}
			return folder;
		}

		/*
		 * Returns full name for ObroVik locale subfolder under VSTO language folder  
		 * for a particular version of Visual Studio
		 */
		public static string VSTOItemObroVikLocaleFolder(string vsVersion, string languageSubDir)
		{
			string folder = string.Empty;
			// Obtaining this folder may already create the fixed subfolder on disk, even when no
			// locale is found below.
			folder = VSTOItemObroVikFolder(vsVersion, languageSubDir);
			if (folder.Length > 0)
			{
				// The locale is read from a different registry branch than the template folder,
				// using the same version string.
				string locale = VisualStudioLocale(vsVersion);
				// With no locale name, the parent subfolder is returned unchanged. Callers
				// therefore cannot tell from the result alone whether a locale level was added.
				if (locale.Length == 0)
				{
					return folder;
				}

				// Example: C:\T\CSharp\ObroVik with a locale name L becomes
				// C:\T\CSharp\ObroVik\L, which is created if absent.
				folder = Path.Combine(folder, locale);
				if (!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}
			}
			return folder;
		}

		/*
		 * Returns Visual Studio Locale  
		 * for a particular version of Visual Studio
		 */
		public static string VisualStudioLocale(string vsVersion)
		{
			// Uses the same open, read and close pattern as VisualStudioTemplateItemUserFolder but
			// with no refused versions, so 7.0 and 7.1 are looked up like any other.
			RegistryKey rkVSBuildNumberKey = null;
			try
			{
				try
				{
					// A missing link anywhere in this longer chain gives a null key, and errors are
					// caught below; both are treated as "no locale".
					rkVSBuildNumberKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VisualStudio", vsVersion, "Setup", "VS", "BuildNumber");
				}
				catch 
				{
					rkVSBuildNumberKey = null;
				}

				if(rkVSBuildNumberKey != null)
				{
					// The locale is taken from the names of the values under BuildNumber, not from
					// their data.
					string[] valueNames = rkVSBuildNumberKey.GetValueNames() ;
					//Looping thru the array of value names 
					for( int i = 0; i < valueNames.Length; i++ ) 
					{
						// The key's default value has the empty name, so it is skipped. The first
						// other name, in the order the registry enumerates them, is returned.
						// Example: names {"", "A", "B"} return "A", while a key holding only {""}
						// falls through to the empty result.
						if (valueNames[i] != "")
						{
							return valueNames[i];
						}
					}
				}
			}
			finally
			{
				// Closes the key on every exit, including the return from inside the loop.
				if (rkVSBuildNumberKey != null)
				{
					rkVSBuildNumberKey.Close();
					rkVSBuildNumberKey = null;
				}
			}
			// Reached when the key is missing or holds no named values.
			return string.Empty;
		}

		/*
		 * Returns Visual Studio Item CSharp (VSDIR) folder  
		 * for a particular version of Visual Studio
		 */
		public static string CSharpItemsTemplatesPath(string vsVersion)
		{
			// Reads the ItemTemplatesDir value under a fixed GUID subkey of Projects for the given
			// version, and returns "" when any key or the value is missing. The C# archive-path
			// methods call this once to test for a registered folder and again to build their
			// result.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				try
				{
					// The chain starts from Consts.SWKey. CSharpProjectsTemplatesPath opens this
					// same GUID subkey to read a different value name.
					rkVSInstallRootKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VisualStudio", vsVersion, "Projects", "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}");
				}
				catch 
				{
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					// The value is returned as stored, and nothing checks that the folder exists
					// on disk.
					string sValue = (string)rkVSInstallRootKey.GetValue("ItemTemplatesDir", "");
					return sValue;
				}
			}
			finally
			{
				// Only this final key is closed here; the chain closed the others. It is released
				// on both the return above and the fallthrough below.
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			// Reached when some link of the chain was absent.
			return string.Empty;
		}

		/*
		 * Returns Visual Studio Item CSharp Express (VSDIR) folder  
		 * for a particular version of Visual Studio
		 */
		public static string CSharpExpressItemsTemplatesPath(string vsVersion)
		{
			// Performs the same lookup as CSharpItemsTemplatesPath, with the same GUID subkey, but
			// under the VCSExpress branch instead of VisualStudio. The C# Express archive-path
			// methods depend on it, so a machine with only the full edition returns "" here.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				try
				{
					rkVSInstallRootKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VCSExpress", vsVersion, "Projects", "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}");
				}
				catch 
				{
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					string sValue = (string)rkVSInstallRootKey.GetValue("ItemTemplatesDir", "");
					// An empty value here makes every C# Express archive path empty as well.
					return sValue;
				}
			}
			finally
			{
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			return string.Empty;
		}

		/*
		 * Returns Visual Studio Item VB (VSDIR) folder  
		 * for a particular version of Visual Studio
		 */
		public static string VBItemsTemplatesPath(string vsVersion)
		{
			// Reads ItemTemplatesDir under its own GUID subkey in the VisualStudio branch. The VB
			// archive-path methods depend on it, and VBProjectsTemplatesPath opens the same key to
			// read ProjectTemplatesDir.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				try
				{
					rkVSInstallRootKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VisualStudio", vsVersion, "Projects", "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}");
				}
				catch 
				{
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					string sValue = (string)rkVSInstallRootKey.GetValue("ItemTemplatesDir", "");
					// Returned as stored. An empty value makes the VB archive-path methods return
					// "".
					return sValue;
				}
			}
			finally
			{
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			return string.Empty;
		}

		/*
		 * Returns Visual Studio Item VB Express (VSDIR) folder  
		 * for a particular version of Visual Studio
		 */
		public static string VBExpressItemsTemplatesPath(string vsVersion)
		{
			// Uses the same GUID subkey as VBItemsTemplatesPath, but under the VBExpress branch. A
			// machine with only the full edition gets "" here, and the VB Express archive paths
			// are empty too.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				try
				{
					rkVSInstallRootKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VBExpress", vsVersion, "Projects", "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}");
				}
				catch 
				{
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					string sValue = (string)rkVSInstallRootKey.GetValue("ItemTemplatesDir", "");
					return sValue;
				}
			}
			finally
			{
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			return string.Empty;
		}

		/*
		 * Returns Visual Studio Item VC (VSDIR) folder  
		 * for a particular version of Visual Studio
		 */
		public static string VCItemsTemplatesPath(string vsVersion)
		{
			// Reads ItemTemplatesDir under another GUID subkey and returns "" if any link is
			// missing. VCProjectsTemplatesPath reads ProjectTemplatesDir from the same GUID
			// subkey.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				try
				{
					rkVSInstallRootKey =
						OpenLocalMachineChain("Software", "Microsoft", "VisualStudio", vsVersion, "Projects", "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}");
				}
				catch 
				{
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					string sValue = (string)rkVSInstallRootKey.GetValue("ItemTemplatesDir", "");
					// Returned as stored, with no check that the folder exists.
					return sValue;
				}
			}
			finally
			{
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			return string.Empty;
		}

		/*
		 * Returns Visual Studio Item JSharp (VSDIR) folder  
		 * for a particular version of Visual Studio
		 */
		public static string JShartItemsTemplatesPath(string vsVersion)
		{
			// Follows the same open, read and close pattern for ItemTemplatesDir under another
			// GUID subkey. JSharpProjectsTemplatesPath opens the same subkey to read
			// ProjectTemplatesDir.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				try
				{
					rkVSInstallRootKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VisualStudio", vsVersion, "Projects", "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}");
				}
				catch 
				{
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					string sValue = (string)rkVSInstallRootKey.GetValue("ItemTemplatesDir", "");
					return sValue;
				}
			}
			finally
			{
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			return string.Empty;
		}

		/*
		 * Returns Visual Item Item Chrome (VSDIR) folder  
		 * for a particular version of Visual Studio
		 */
		public static string ChromeItemsTemplatesPath(string vsVersion)
		{
			// Reads ItemTemplatesDir for the Chrome archive-path methods, which all return ""
			// whenever this lookup does.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				try
				{
					rkVSInstallRootKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VisualStudio", vsVersion, "Projects", "{656346D9-4656-40DA-A068-22D5425D4639}");
				}
				catch 
				{
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					string sValue = (string)rkVSInstallRootKey.GetValue("ItemTemplatesDir", "");
					// Returned as stored. Both the test and the path built in those methods use
					// this value.
					return sValue;
				}
			}
			finally
			{
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			return string.Empty;
		}

		/*
		 * Returns Visual Studio Project CSharp (VSDIR) folder  
		 * for a particular version of Visual Studio
		 */
		public static string CSharpProjectsTemplatesPath(string vsVersion)
		{
			// Opens the same key as CSharpItemsTemplatesPath but reads ProjectTemplatesDir. The
			// same key can therefore give an item folder and no project folder, or the reverse,
			// and each returns "" independently.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				try
				{
					rkVSInstallRootKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VisualStudio", vsVersion, "Projects", "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}");
				}
				catch 
				{
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					string sValue = (string)rkVSInstallRootKey.GetValue("ProjectTemplatesDir", "");
					return sValue;
				}
			}
			finally
			{
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			return string.Empty;
		}

		/*
		 * Returns Visual Studio Project VB (VSDIR) folder  
		 * for a particular version of Visual Studio
		 */
		public static string VBProjectsTemplatesPath(string vsVersion)
		{
			// This is the project counterpart of VBItemsTemplatesPath: it opens the same key,
			// reads the value ProjectTemplatesDir, and returns "" when any link is missing.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				try
				{
					rkVSInstallRootKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VisualStudio", vsVersion, "Projects", "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}");
				}
				catch 
				{
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					string sValue = (string)rkVSInstallRootKey.GetValue("ProjectTemplatesDir", "");
					return sValue;
				}
			}
			finally
			{
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			return string.Empty;
		}

		/*
		 * Returns Visual Studio Project VC (VSDIR) folder  
		 * for a particular version of Visual Studio
		 */
		public static string VCProjectsTemplatesPath(string vsVersion)
		{
			// Reads ProjectTemplatesDir under the same GUID subkey that VCItemsTemplatesPath reads
			// ItemTemplatesDir from. The result is empty when the value or any key is absent.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				try
				{
					rkVSInstallRootKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VisualStudio", vsVersion, "Projects", "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}");
				}
				catch 
				{
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					string sValue = (string)rkVSInstallRootKey.GetValue("ProjectTemplatesDir", "");
					return sValue;
				}
			}
			finally
			{
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			return string.Empty;
		}

		/*
		 * Returns Visual Studio Project JSharp (VSDIR) folder  
		 * for a particular version of Visual Studio
		 */
		public static string JSharpProjectsTemplatesPath(string vsVersion)
		{
			// This is the project counterpart of JShartItemsTemplatesPath, reading
			// ProjectTemplatesDir from the same GUID subkey.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				try
				{
					rkVSInstallRootKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VisualStudio", vsVersion, "Projects", "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}");
				}
				catch 
				{
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					string sValue = (string)rkVSInstallRootKey.GetValue("ProjectTemplatesDir", "");
					return sValue;
				}
			}
			finally
			{
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			return string.Empty;
		}

		/*
		 * Returns Visual Item Project Chrome (VSDIR) folder  
		 * for a particular version of Visual Studio
		 */
		public static string ChromeProjectsTemplatesPath(string vsVersion)
		{
			// This is the project counterpart of ChromeItemsTemplatesPath, reading
			// ProjectTemplatesDir from the same GUID subkey.
			RegistryKey rkVSInstallRootKey = null;
			try
			{
				try
				{
					rkVSInstallRootKey =
						OpenLocalMachineChain(Consts.SWKey, "Microsoft", "VisualStudio", vsVersion, "Projects", "{656346D9-4656-40DA-A068-22D5425D4639}");
				}
				catch 
				{
					rkVSInstallRootKey = null;
				}

				if(rkVSInstallRootKey != null)
				{
					string sValue = (string)rkVSInstallRootKey.GetValue("ProjectTemplatesDir", "");
					return sValue;
				}
			}
			finally
			{
				if (rkVSInstallRootKey != null)
				{
					rkVSInstallRootKey.Close();
					rkVSInstallRootKey = null;
				}
			}
			return string.Empty;
		}

		/*
		 * Returns Visual Studio ZIP file for C# OBDELIX Outlook Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string CSharpOBDELIXOutlookItemsPath(string vsVersion, bool total)
		{
			// The registry is read here only to test for a registered folder, and read again in
			// the chosen branch to build the path. Version 7.1 is accepted, unlike in
			// VisualStudioTemplateItemUserFolder, because this folder comes from the Projects key.
			if (CSharpItemsTemplatesPath(vsVersion) != string.Empty)
			{
				// The version must equal one of four exact strings. "8" or "8.00" fall through to
				// the empty result.
				if (vsVersion == "7.1")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp71ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp71ObroVikItemsOutlook);
					}
				}
				else if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp80ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp80ObroVikItemsOutlook);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp90ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp90ObroVikItemsOutlook);
					}
				}

				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp10ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp10ObroVikItemsOutlook);
					}
				}
				// The template folder is registered, but this version has no archive name here.
				return string.Empty;
			}
			else
			{
				// No C# item folder is registered for this version, so no path is formed.
				return string.Empty;
			}
		}

		/*
		 * Returns Visual Studio ZIP file for C# OBDELIX Excel Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string CSharpOBDELIXExcelItemsPath(string vsVersion, bool total)
		{
			// Has the same shape and versions as CSharpOBDELIXOutlookItemsPath. Only the false
			// branches differ, naming the Excel archive for each version.
			if (CSharpItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "7.1")
				{
					// Gives the same path as the other three host variants for 7.1.
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp71ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp71ObroVikItemsExcel);
					}
				}
				else if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp80ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp80ObroVikItemsExcel);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp90ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp90ObroVikItemsExcel);
					}
				}

				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp10ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp10ObroVikItemsExcel);
					}
				}
				// A registered folder with an unlisted version still gives "".
				return string.Empty;
			}
			else
			{
				return string.Empty;
			}
		}

		/*
		 * Returns Visual Studio ZIP file for C# OBDELIX Word Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string CSharpOBDELIXWordItemsPath(string vsVersion, bool total)
		{
			// Has the same shape as the Outlook and Excel variants. Only the false branches
			// differ, naming the Word archive for each version.
			if (CSharpItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "7.1")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp71ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp71ObroVikItemsWord);
					}
				}
				else if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp80ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp80ObroVikItemsWord);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp90ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp90ObroVikItemsWord);
					}
				}

				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp10ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp10ObroVikItemsWord);
					}
				}
				// Reached for any version other than the four listed.
				return string.Empty;
			}
			else
			{
				return string.Empty;
			}
		}

		/*
		 * Returns Visual Studio ZIP file for C# OBDELIX PowerPoint Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string CSharpOBDELIXPowerPointItemsPath(string vsVersion, bool total)
		{
			// Has the same shape again. Only the false branches differ, naming the PowerPoint
			// archive for each version.
			if (CSharpItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "7.1")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp71ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp71ObroVikItemsPowerPoint);
					}
				}
				else if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp80ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp80ObroVikItemsPowerPoint);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp90ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp90ObroVikItemsPowerPoint);
					}
				}

				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp10ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpItemsTemplatesPath(vsVersion), Consts.CSharp10ObroVikItemsPowerPoint);
					}
				}
				// Reached for any version other than the four listed.
				return string.Empty;
			}
			else
			{
				return string.Empty;
			}
		}

		/*
		 * Returns Visual Studio ZIP file for C# Express OBDELIX Outlook Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string CSharpExpressOBDELIXOutlookItemsPath(string vsVersion, bool total)
		{
			// Depends on the VCSExpress template folder, so the result does not depend on whether
			// the full edition is installed. Only 8.0, 9.0 and 10.0 are mapped, so 7.1 returns "".
			if (CSharpExpressItemsTemplatesPath(vsVersion) != string.Empty)
			{
				// These if/else pairs have no braces. Each else binds to the nearest if, so the
				// total test sits inside its version test, and the final else catches every
				// unlisted version.
				if (vsVersion == "8.0")
					if (total)
					{
						// total gives the shared C# Express archive that the Excel, Word and
						// PowerPoint variants also return for 8.0.
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress80ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress80ObroVikItemsOutlook);
					}
				else if (vsVersion == "9.0")
					if (total)
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress90ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress90ObroVikItemsOutlook);
					}
				else if (vsVersion == "10.0")
					if (total)
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress10ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress10ObroVikItemsOutlook);
					}
				else return string.Empty;
			}
			else
			{
				// No C# Express item folder is registered for this version.
				return string.Empty;
			}

		}

		/*
		 * Returns Visual Studio ZIP file for C# Express OBDELIX Excel Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string CSharpExpressOBDELIXExcelItemsPath(string vsVersion, bool total)
		{
			// Has the same unbraced structure and versions as CSharpExpressOBDELIXOutlookItemsPath.
			// Only the false branches differ, naming the Excel archive.
			if (CSharpExpressItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "8.0")
					if (total)
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress80ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress80ObroVikItemsExcel);
					}
				else if (vsVersion == "9.0")
					if (total)
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress90ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress90ObroVikItemsExcel);
					}
				else if (vsVersion == "10.0")
					if (total)
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress10ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress10ObroVikItemsExcel);
					}
				else return string.Empty;
			}
			else
			{
				// No C# Express item folder is registered, so no path is formed.
				return string.Empty;
			}

		}

		/*
		 * Returns Visual Studio ZIP file for C# Express OBDELIX Word Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string CSharpExpressOBDELIXWordItemsPath(string vsVersion, bool total)
		{
			// Has the same unbraced structure. Only the false branches differ, naming the Word
			// archive, and 7.1 is not mapped.
			if (CSharpExpressItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "8.0")
					if (total)
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress80ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress80ObroVikItemsWord);
					}
				else if (vsVersion == "9.0")
					if (total)
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress90ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress90ObroVikItemsWord);
					}
				else if (vsVersion == "10.0")
					if (total)
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress10ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress10ObroVikItemsWord);
					}
				else return string.Empty;
			}
			else
			{
				// No C# Express item folder is registered.
				return string.Empty;
			}

		}

		/*
		 * Returns Visual Studio ZIP file for C# Express OBDELIX PowerPoint Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string CSharpExpressOBDELIXPowerPointItemsPath(string vsVersion, bool total)
		{
			// Has the same unbraced structure. Only the false branches differ, naming the
			// PowerPoint archive, and 7.1 is not mapped.
			if (CSharpExpressItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "8.0")
					if (total)
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress80ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress80ObroVikItemsPowerPoint);
					}
				else if (vsVersion == "9.0")
					if (total)
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress90ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress90ObroVikItemsPowerPoint);
					}
				else if (vsVersion == "10.0")
					if (total)
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress10ObroVikItems);
					}
					else
					{
						return Path.Combine(CSharpExpressItemsTemplatesPath(vsVersion), Consts.CSharpExpress10ObroVikItemsPowerPoint);
					}
				else return string.Empty;
			}
			else
			{
				// No C# Express item folder is registered.
				return string.Empty;
			}

		}

		/*
		 * Returns Visual Studio ZIP file for Chorme OBDELIX Outlook Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string ChromeOBDELIXOutlookItemsPath(string vsVersion, bool total)
		{
			// Uses the same four versions as the C# variants, including 7.1, and the same
			// test-then-join pattern, based on the Chrome item folder.
			if (ChromeItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "7.1")
				{
					if (total)
					{
						// total returns the shared Chrome archive path that the Excel, Word and
						// PowerPoint variants also give for 7.1.
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome71ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome71ObroVikItemsOutlook);
					}
				}
				else if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome80ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome80ObroVikItemsOutlook);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome90ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome90ObroVikItemsOutlook);
					}
				}
				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome10ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome10ObroVikItemsOutlook);
					}
				}
				// The folder is registered, but the version is unlisted.
				return string.Empty;
			}
			else
			{
				// No Chrome item folder is registered.
				return string.Empty;
			}
		}

		/*
		 * Returns Visual Studio ZIP file for Chome OBDELIX Excel Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string ChromeOBDELIXExcelItemsPath(string vsVersion, bool total)
		{
			// Has the same shape as ChromeOBDELIXOutlookItemsPath. Only the false branches differ,
			// naming the Excel archive.
			if (ChromeItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "7.1")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome71ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome71ObroVikItemsExcel);
					}
				}
				else if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome80ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome80ObroVikItemsExcel);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome90ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome90ObroVikItemsExcel);
					}
				}
				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome10ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome10ObroVikItemsExcel);
					}
				}
				// Reached for an unlisted version.
				return string.Empty;
			}
			else
			{
				return string.Empty;
			}
		}

		/*
		 * Returns Visual Studio ZIP file for Chome OBDELIX Word Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string ChromeOBDELIXWordItemsPath(string vsVersion, bool total)
		{
			// Has the same shape. Only the false branches differ, naming the Word archive.
			if (ChromeItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "7.1")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome71ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome71ObroVikItemsWord);
					}
				}
				else if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome80ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome80ObroVikItemsWord);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome90ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome90ObroVikItemsWord);
					}
				}
				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome10ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome10ObroVikItemsWord);
					}
				}
				// Reached for an unlisted version.
				return string.Empty;
			}
			else
			{
				return string.Empty;
			}
		}

		/*
		 * Returns Visual Studio ZIP file for Chome OBDELIX PowerPoint Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string ChromeOBDELIXPowerPointItemsPath(string vsVersion, bool total)
		{
			// Has the same shape. Only the false branches differ, naming the PowerPoint archive.
			if (ChromeItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "7.1")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome71ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome71ObroVikItemsPowerPoint);
					}
				}
				else if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome80ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome80ObroVikItemsPowerPoint);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome90ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome90ObroVikItemsPowerPoint);
					}
				}
				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome10ObroVikItems);
					}
					else
					{
						return Path.Combine(ChromeItemsTemplatesPath(vsVersion), Consts.Chrome10ObroVikItemsPowerPoint);
					}
				}
				// Reached for an unlisted version.
				return string.Empty;
			}
			else
			{
				return string.Empty;
			}
		}

		/*
		 * Returns Visual Studio ZIP file for VB OBDELIX Outlook Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string VBADXOutlookItemsPath(string vsVersion, bool total)
		{
			// Uses the same four versions and the same test-then-join pattern as the C# variants,
			// based on the VB item folder.
			if (VBItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "7.1")
				{
					if (total)
					{
						// total returns the shared VB archive path that all four host variants
						// give for 7.1.
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB71ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB71ObroVikItemsOutlook);
					}
				}
				else if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB80ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB80ObroVikItemsOutlook);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB90ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB90ObroVikItemsOutlook);
					}
				}
				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB10ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB10ObroVikItemsOutlook);
					}
				}
				// The folder is registered, but the version is unlisted.
				return string.Empty;
			}
			else
			{
				// No VB item folder is registered.
				return string.Empty;
			}

		}

		/*
		 * Returns Visual Studio ZIP file for VB OBDELIX Excel Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string VBADXExcelItemsPath(string vsVersion, bool total)
		{
			// Has the same shape as VBADXOutlookItemsPath. Only the false branches differ, naming
			// the Excel archive.
			if (VBItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "7.1")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB71ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB71ObroVikItemsExcel);
					}
				}
				else if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB80ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB80ObroVikItemsExcel);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB90ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB90ObroVikItemsExcel);
					}
				}
				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB10ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB10ObroVikItemsExcel);
					}
				}
				// Reached for an unlisted version.
				return string.Empty;
			}
			else
			{
				return string.Empty;
			}

		}

		/*
		 * Returns Visual Studio ZIP file for VB OBDELIX Word Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string VBADXWordItemsPath(string vsVersion, bool total)
		{
			// Has the same shape. Only the false branches differ, naming the Word archive.
			if (VBItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "7.1")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB71ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB71ObroVikItemsWord);
					}
				}
				else if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB80ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB80ObroVikItemsWord);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB90ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB90ObroVikItemsWord);
					}
				}
				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB10ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB10ObroVikItemsWord);
					}
				}
				// Reached for an unlisted version.
				return string.Empty;
			}
			else
			{
				return string.Empty;
			}

		}

		/*
		 * Returns Visual Studio ZIP file for VB OBDELIX PowerPoint Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string VBADXPowerPointItemsPath(string vsVersion, bool total)
		{
			// Has the same shape. Only the false branches differ, naming the PowerPoint archive.
			if (VBItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "7.1")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB71ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB71ObroVikItemsPowerPoint);
					}
				}
				else if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB80ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB80ObroVikItemsPowerPoint);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB90ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB90ObroVikItemsPowerPoint);
					}
				}
				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB10ObroVikItems);
					}
					else
					{
						return Path.Combine(VBItemsTemplatesPath(vsVersion), Consts.VB10ObroVikItemsPowerPoint);
					}
				}
				// Reached for an unlisted version.
				return string.Empty;
			}
			else
			{
				return string.Empty;
			}

		}

		/*
		 * Returns Visual Studio ZIP file for VB Express OBDELIX Outlook Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string VBExpressOBDELIXOutlookItemsPath(string vsVersion, bool total)
		{
			// Maps only 8.0, 9.0 and 10.0, like the C# Express variants, but with braces, so the
			// flow matches without relying on how else binds.
			if (VBExpressItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "8.0")
				{
					if (total)
					{
						// total returns the shared VB Express archive path that the other three
						// host variants also give for 8.0.
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress80ObroVikItems);
					}
					else
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress80ObroVikItemsOutlook);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress90ObroVikItems);
					}
					else
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress90ObroVikItemsOutlook);
					}
				}
				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress10ObroVikItems);
					}
					else
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress10ObroVikItemsOutlook);
					}
				}
				// A registered folder with 7.1 or any other unlisted version gives "".
				return string.Empty;
			}
			else
			{
				// No VB Express item folder is registered.
				return string.Empty;
			}

		}

		/*
		 * Returns Visual Studio ZIP file for VB OBDELIX Excel Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string VBExpressOBDELIXExcelItemsPath(string vsVersion, bool total)
		{
			// Has the same shape as VBExpressOBDELIXOutlookItemsPath, reading the VBExpress branch.
			// Only the false branches differ, naming the Excel archive.
			if (VBExpressItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress80ObroVikItems);
					}
					else
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress80ObroVikItemsExcel);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress90ObroVikItems);
					}
					else
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress90ObroVikItemsExcel);
					}
				}
				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress10ObroVikItems);
					}
					else
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress10ObroVikItemsExcel);
					}
				}
				// Reached for an unlisted version.
				return string.Empty;
			}
			else
			{
				return string.Empty;
			}
		}

		/*
		 * Returns Visual Studio ZIP file for VB Express OBDELIX Word Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string VBExpressOBDELIXWordItemsPath(string vsVersion, bool total)
		{
			// Has the same shape. Only the false branches differ, naming the Word archive.
			if (VBExpressItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress80ObroVikItems);
					}
					else
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress80ObroVikItemsWord);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress90ObroVikItems);
					}
					else
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress90ObroVikItemsWord);
					}
				}
				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress10ObroVikItems);
					}
					else
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress10ObroVikItemsWord);
					}
				}
				// Reached for an unlisted version.
				return string.Empty;
			}
			else
			{
				return string.Empty;
			}

		}

		/*
		 * Returns Visual Studio ZIP file for VB Express OBDELIX PowerPoint Project
		 * for a particular version of Visual Studio (Total / 5 items)
		 */
		public static string VBExpressOBDELIXPowerPointItemsPath(string vsVersion, bool total)
		{
			// Has the same shape. Only the false branches differ, naming the PowerPoint archive.
			if (VBExpressItemsTemplatesPath(vsVersion) != string.Empty)
			{
				if (vsVersion == "8.0")
				{
					if (total)
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress80ObroVikItems);
					}
					else
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress80ObroVikItemsPowerPoint);
					}
				}
				else if (vsVersion == "9.0")
				{
					if (total)
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress90ObroVikItems);
					}
					else
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress90ObroVikItemsPowerPoint);
					}
				}
				else if (vsVersion == "10.0")
				{
					if (total)
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress10ObroVikItems);
					}
					else
					{
						return Path.Combine(VBExpressItemsTemplatesPath(vsVersion), Consts.VBExpress10ObroVikItemsPowerPoint);
					}
				}
				// Reached for an unlisted version.
				return string.Empty;
			}
			else
			{
				return string.Empty;
			}
		}


		/// <summary>
		/// Every member is static, so an instance carries no state, and this constructor does
		/// nothing.
		/// </summary>
		public VSADXPaths(){}
	}
}
