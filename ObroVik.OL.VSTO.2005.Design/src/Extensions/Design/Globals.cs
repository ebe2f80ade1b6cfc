/*
 * Holds shared form-name strings and a string comparison that ignores case and surrounding
 * whitespace.
 */
using System;
using System.Globalization;

namespace ObroVik.Extensions.Design
{
	internal class Globals
	{
		public static string ADXXLForm = "ADXXLForm";
		public static string ADXPPForm = "ADXPPForm";
		public static string ADXWDForm = "ADXWDForm";
		public static string SELVERENForm(bool root)
		{
			if(root)
			{
				return "OBDELIXForm";
			}
			else
			{
				return "ADXXOL";
			}
		}
		public static System.Globalization.CultureInfo OBDELIXCultureInfo = System.Globalization.CultureInfo.InvariantCulture;

		/// <summary>
		/// Trims both inputs and compares them under the invariant culture, so " Abc" and "abc "
		/// match. Neither argument may be null, because Trim is called on each.
		/// </summary>
		public static bool CompareOBDELIXStrings(string str1, string str2)
		{
			if(String.Compare(str1.Trim(), str2.Trim(), true, Globals.OBDELIXCultureInfo) == 0)
				return true;
			else return false;
		}

	}
}
