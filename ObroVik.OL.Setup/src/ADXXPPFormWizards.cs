/*
 * Generates the launcher text and the pipe-separated catalog lines that list a presentation
 * task-pane item in the IDE's add-item dialog, separately for two IDE generations and several
 * languages. Each method creates its own StringBuilder, appends literals together with the static
 * ItemName and ItemDesc, terminates every line with SELVERENWizardGenerator.Delimeter and returns the
 * text. Nothing is cached between calls, and no call depends on another. Entries for one
 * generation differ only in the suggested file extension and in the depth of the relative launcher
 * path.
 */
using System.Windows.Forms;
using System.Text;
using System.Drawing.Design;

namespace ObroVik.OL
{
	#region ADXXPpForm wizards
	/// <summary>
	/// Only static members; callers reach the builders through the type name.
	/// </summary>
	internal class ADXXPpFormWizards
	{
		/// <summary>
		/// Display name written into the third field of every entry. Because the field is writable
		/// and read on each call, reassigning it changes all later entries; it must stay free of
		/// pipe characters.
		/// </summary>
		internal static string ItemName = "OBDELIX PowerPoint Task Pane";
		/// <summary>
		/// Description written into the fifth field of every entry, after the sort priority 10.
		/// </summary>
		internal static string ItemDesc = "An Advanced PowerPoint Task Pane";

		/// <summary>
		/// Three lines, each followed by the delimiter: the "VSWIZARD 7.0" header, the Wizard line
		/// holding the [%wizardprogid%] token, and a PARAM line naming ADXXPPFORM.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsz_2003()
		{
			StringBuilder NewOBDELIXPpFormvsz = new StringBuilder();
			NewOBDELIXPpFormvsz.Append("VSWIZARD 7.0" + SELVERENWizardGenerator.Delimeter);
			NewOBDELIXPpFormvsz.Append("Wizard=[%wizardprogid%]" + SELVERENWizardGenerator.Delimeter);
			NewOBDELIXPpFormvsz.Append("PARAM=WIZARD_NAME = ADXXPPFORM" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsz.ToString();
		}

		#region vsdir 2003
		/// <summary>
		/// The path begins ..\..\, two directories up, because the C# literal "..\\..\\" holds two
		/// backslash-separated steps. The remaining fields are 0, the name, 10, the description,
		/// the two bracketed tokens, 0, and OBDELIXPowerPointTaskPane.cs.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2003_CSharp()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder(); 
			NewOBDELIXPpFormvsdir.Append("..\\..\\ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.cs" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// Same fields as the plain C# entry; only the path is shortened to a single ..\ step.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2003_CSharp_total()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("..\\ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.cs" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// VB entry with the same two-level path as the C# one and a .vb suggested name.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2003_VB()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("..\\..\\ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.vb" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// VB "_total" entry with a one-level path.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2003_VB_total()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("..\\ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.vb" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// Two-level path and a .jsl suggested name.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2003_JSharp()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("..\\..\\ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.jsl" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// Emits only the delimiter, so the caller receives an entry line with no fields.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2003_Cpp()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// Although it is a plain 2003 entry, its path has just one ..\ step; it suggests a .pas
		/// name.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2003_Chrome()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("..\\ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.pas" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// No parent step at all: the launcher name is resolved in the entry's own directory.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2003_Chrome_total()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.pas" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}
		#endregion

		#region vsdir 2005
		/// <summary>
		/// Output is character-for-character the same as NewOBDELIXPpForm_vsz_2003.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsz_2005()
		{
			StringBuilder NewOBDELIXPpFormvsz = new StringBuilder();
			NewOBDELIXPpFormvsz.Append("VSWIZARD 7.0" + SELVERENWizardGenerator.Delimeter);
			NewOBDELIXPpFormvsz.Append("Wizard=[%wizardprogid%]" + SELVERENWizardGenerator.Delimeter);
			NewOBDELIXPpFormvsz.Append("PARAM=WIZARD_NAME = ADXXPPFORM" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsz.ToString();
		}

		/// <summary>
		/// In this generation the plain entries go up one level, so this path is
		/// ..\ADXPP[%compileversion%]NewOBDELIXPowerPointTaskPane.vsz.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2005_CSharp()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder(); 
			NewOBDELIXPpFormvsdir.Append("..\\ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.cs" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// Without a prefix, this path is one level shallower than its plain pair, matching the
		/// 2003 pattern.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2005_CSharp_total()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.cs" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// One ..\ step and a .vb suggested name.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2005_VB()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("..\\ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.vb" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// No prefix and a .vb suggested name.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2005_VB_total()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.vb" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// One ..\ step and a .jsl suggested name.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2005_JSharp()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("..\\ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.jsl" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// Again only the delimiter, with no fields.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2005_Cpp()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// Produces the same text as the plain 2003 .pas entry.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2005_Chrome()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("..\\ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.pas" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}

		/// <summary>
		/// Produces the same text as the 2003 "_total" .pas entry.
		/// </summary>
		internal static string NewOBDELIXPpForm_vsdir_2005_Chrome_total()
		{
			StringBuilder NewOBDELIXPpFormvsdir = new StringBuilder();
			NewOBDELIXPpFormvsdir.Append("ADXPP" + "[%compileversion%]" + "NewOBDELIXPowerPointTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXPowerPointTaskPane.pas" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXPpFormvsdir.ToString();
		}
		#endregion
	}
	#endregion
}
