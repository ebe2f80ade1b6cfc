/*
 * Holds shared constants and string helpers for the wizard. The region helper uses them to match
 * project item, class and member names, and a scan lists the installed framework versions. Every
 * comparison and case change goes through OBDELIXCultureInfo, the invariant culture, so name matching
 * ignores case the same way in any user locale.
 */
using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
//
using Microsoft.Win32;

namespace ObroVik
{
	/// <summary>
	///  Global things
	/// </summary>
	internal class Globals
	{
		public const string ProductName = "ObroVik Regions for Microsoft Outlook and VSTO";
		public const string LimitationMessage = "You can add this item only to a VSTO-based add-in project targeting Outlook.";
		/// <summary>
		/// The region helper also writes this text as its own literal when it inserts startup and
		/// shutdown code, so changing it here does not change that inserted code.
		/// </summary>
		public const string ConnectionCodeComment = "ObroVik Regions generated code - do not modify";

		// project kinds
		public const string CSharpProjectKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
		public const string VBProjectKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
		public const string VCProjectKind = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
		public const string JSharpProjectKind = "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}";
		public const string ChromeProjectKind = "{656346D9-4656-40DA-A068-22D5425D4639}";
		// ---------------------

		#region string routines
		public static bool CompareOBDELIXStrings(string str1, string str2)
		{
			// This is a case-insensitive compare, so "thisaddin.cs" matches "ThisAddIn.cs"; only a
			// zero result gives true.
			if (string.Compare(str1, str2, true, OBDELIXCultureInfo) == 0)
				return true;
			else
				return false;
		}
	    public static int IndexOfOBDELIXString(string source, string str)
		{
			// Returns -1 when str is absent, and callers test for that value; because case is
			// ignored, "Application" is found inside "Microsoft.Office.Tools.Outlook.application".
			return OBDELIXCultureInfo.CompareInfo.IndexOf(source, str, System.Globalization.CompareOptions.IgnoreCase);
		}
		public static string ToUpperOBDELIXString(string source)
		{
			return source.ToUpper(OBDELIXCultureInfo);
		}
		public static char ToUpperOBDELIXChar(char ch)
		{
			return char.ToUpper(ch, OBDELIXCultureInfo);
		}
		public static string ToLowerOBDELIXString(string source)
		{
			return source.ToLower(OBDELIXCultureInfo);
		}
		public static char ToLowerOBDELIXChar(char ch)
		{
			return char.ToLower(ch, OBDELIXCultureInfo);
		}
		#endregion

		public static ArrayList GetFrameworkVersions()
		{
			ArrayList frameworks = new ArrayList();  
			try
			{
				using (RegistryKey software_key = Registry.LocalMachine.OpenSubKey("SOFTWARE"))
				using (RegistryKey microsoft_key = software_key.OpenSubKey("Microsoft"))
				using (RegistryKey installed_versions = microsoft_key.OpenSubKey(".NETFramework", false))
				{
					if (installed_versions != null)
					{
						string installRoot = (string)(installed_versions.GetValue("InstallRoot", string.Empty));
						if (installRoot != string.Empty)
						{
							// The pattern matches folder names such as "v4.0.30319"; a folder is
							// listed only if it holds CONFIG\machine.config, and only its bare
							// name is added.
							string[] versions = Directory.GetDirectories(installRoot, "v?.*");
							for (int i = 0; i < versions.Length; i++)
							{
								if (File.Exists(Path.Combine(versions[i], "CONFIG\\machine.config")))
									frameworks.Add(Path.GetFileName(versions[i]));
							}
						}
					}
				}
			}
			catch {}		
			// Any registry or file-system failure is swallowed, so the list built so far is
			// returned, possibly empty.
			return frameworks;
		}
		/// <summary>
		/// This field is static and writable; every string routine reads it, so reassigning it
		/// changes name matching everywhere.
		/// </summary>
		public static CultureInfo OBDELIXCultureInfo = CultureInfo.InvariantCulture;
		public static System.MarshalByRefObject CurrentProxy = null;
		public static bool AddinInstallationCanceled = false;
	}
}
