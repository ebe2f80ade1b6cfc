/*
 * Builds, as plain strings, the launcher text and the pipe-separated catalog entries that offer a
 * spreadsheet task-pane item in the IDE's add-item dialog, for two IDE generations and several
 * languages. Each static method starts an empty StringBuilder, appends fixed text joined with
 * ItemName and ItemDesc, ends every line with SELVERENWizardGenerator.Delimeter and returns the
 * result. The methods share no state except those two static fields, and they can be called in any
 * order. For each language, the plain and "_total" entries differ only in how many
 * parent-directory steps come before the launcher file name. Bracketed tokens such as
 * [%compileversion%] are written literally and are not filled in here.
 */
using System.Windows.Forms;
using System.Text;
using System.Drawing.Design;

namespace ObroVik.OL
{
	#region ADXXLForm wizards
	/// <summary>
	/// Holds only static members, so callers use the methods without creating an instance, and no
	/// method calls another.
	/// </summary>
	internal class ADXXXlFormWizards
	{
		/// <summary>
		/// Display name placed in the third field of every catalog entry. It is a writable static
		/// field read at call time, so a change affects every entry built afterwards; it must not
		/// contain a pipe, or the entry would split into extra fields.
		/// </summary>
		internal static string ItemName = "OBDELIX Excel Task Pane";
		/// <summary>
		/// Description placed in the fifth field, right after the sort value 10; the same pipe rule
		/// as ItemName applies.
		/// </summary>
		internal static string ItemDesc = "An Advanced Excel Task Pane";

		/// <summary>
		/// Returns three lines: the "VSWIZARD 7.0" header, the Wizard line carrying the
		/// [%wizardprogid%] token, and a PARAM line naming ADXXXLFORM. The delimiter follows every
		/// line, including the last.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsz_2003()
		{
			StringBuilder NewOBDELIXXlFormvsz = new StringBuilder();
			NewOBDELIXXlFormvsz.Append("VSWIZARD 7.0" + SELVERENWizardGenerator.Delimeter);
			NewOBDELIXXlFormvsz.Append("Wizard=[%wizardprogid%]" + SELVERENWizardGenerator.Delimeter);
			NewOBDELIXXlFormvsz.Append("PARAM=WIZARD_NAME = ADXXXLFORM" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsz.ToString();
		}

		#region vsdir 2003
		/// <summary>
		/// Fields follow the .vsdir order: launcher path, a 0 in the package field, display name,
		/// sort priority 10, description, resource and icon tokens, flags 0, and the suggested file
		/// name. Each doubled backslash in the literal is one backslash, so the path reads
		/// ..\..\ADXXL[%compileversion%]NewOBDELIXExcelTaskPane.vsz.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2003_CSharp()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder(); 
			NewOBDELIXXlFormvsdir.Append("..\\..\\ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.cs" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// Same entry as the C# one above, but with a single ..\ step. Both entries name the same
		/// launcher file, so each one resolves only when it sits at its own depth below that file.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2003_CSharp_total()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("..\\ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.cs" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// Identical to the 2003 C# entry, including the two-level prefix, except that the
		/// suggested name ends in .vb.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2003_VB()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("..\\..\\ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.vb" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// VB counterpart of the one-level "_total" entry; only the extension differs from the C#
		/// version.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2003_VB_total()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("..\\ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.vb" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// Keeps the two-level prefix of the 2003 C# and VB entries and suggests a .jsl file name.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2003_JSharp()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("..\\..\\ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.jsl" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// Writes no catalog fields at all: the result is only the delimiter, an empty line.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2003_Cpp()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// Unlike the other plain 2003 entries, this one uses just one ..\ step, and it suggests a
		/// .pas file name.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2003_Chrome()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("..\\ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.pas" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// Drops the prefix entirely, so the launcher file is looked up in the same directory as
		/// the entry itself.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2003_Chrome_total()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.pas" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}
		#endregion

		#region vsdir 2005
		/// <summary>
		/// Returns text identical to NewOBDELIXXlForm_vsz_2003, including the "VSWIZARD 7.0"
		/// header.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsz_2005()
		{
			StringBuilder NewOBDELIXXlFormvsz = new StringBuilder();
			NewOBDELIXXlFormvsz.Append("VSWIZARD 7.0" + SELVERENWizardGenerator.Delimeter);
			NewOBDELIXXlFormvsz.Append("Wizard=[%wizardprogid%]" + SELVERENWizardGenerator.Delimeter);
			NewOBDELIXXlFormvsz.Append("PARAM=WIZARD_NAME = ADXXXLFORM" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsz.ToString();
		}

		/// <summary>
		/// For this IDE generation every plain entry uses one ..\ step, one fewer than the 2003 C#
		/// entry.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2005_CSharp()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder(); 
			NewOBDELIXXlFormvsdir.Append("..\\ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.cs" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// Has no prefix, one level shallower than its plain pair, just as with the 2003 entries.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2005_CSharp_total()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.cs" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// Plain VB entry: one ..\ step and a .vb suggested name.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2005_VB()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("..\\ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.vb" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// VB "_total" entry with no prefix.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2005_VB_total()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.vb" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// One ..\ step, as in the other 2005 plain entries, with a .jsl suggested name.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2005_JSharp()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("..\\ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.jsl" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// As with 2003, only the delimiter is produced.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2005_Cpp()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// Produces exactly the same text as the 2003 plain .pas entry.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2005_Chrome()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("..\\ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.pas" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}

		/// <summary>
		/// Matches the 2003 "_total" .pas entry character for character.
		/// </summary>
		internal static string NewOBDELIXXlForm_vsdir_2005_Chrome_total()
		{
			StringBuilder NewOBDELIXXlFormvsdir = new StringBuilder();
			NewOBDELIXXlFormvsdir.Append("ADXXL" + "[%compileversion%]" + "NewOBDELIXExcelTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXExcelTaskPane.pas" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXXlFormvsdir.ToString();
		}
		#endregion
	}
	#endregion
}
