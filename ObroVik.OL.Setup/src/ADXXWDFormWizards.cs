/*
 * Produces the launcher text and the pipe-separated catalog entries through which the IDE offers a
 * word-processor task-pane item, for two IDE generations and several languages. Every method
 * builds a fresh StringBuilder, joins fixed literals with the shared ItemName and ItemDesc, ends
 * each line with SELVERENWizardGenerator.Delimeter and returns the string. The methods keep no other
 * state, so they can be called in any order. Catalog entries differ by language only in the
 * suggested file extension, and by variant only in the number of ..\ steps before the launcher
 * name.
 */
using System.Windows.Forms;
using System.Text;
using System.Drawing.Design;

namespace ObroVik.OL
{
	#region ADXXWdForm wizards
	/// <summary>
	/// A static-only holder; all of its methods are independent builders with no shared mutable
	/// state beyond the two fields.
	/// </summary>
	internal class ADXXWdFormWizards
	{
		/// <summary>
		/// Third field of every entry. It is read each time an entry is built, so reassigning it
		/// changes all later output; a pipe inside it would shift every following field.
		/// </summary>
		internal static string ItemName = "OBDELIX Word Task Pane";
		/// <summary>
		/// Fifth field of every entry; it follows the fixed sort priority 10.
		/// </summary>
		internal static string ItemDesc = "An Advanced Word Task Pane";

		/// <summary>
		/// Three delimiter-terminated lines: the "VSWIZARD 7.0" header, the Wizard line with the
		/// [%wizardprogid%] token, and a PARAM line naming ADXXWDFORM.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsz_2003()
		{
			StringBuilder NewOBDELIXWdFormvsz = new StringBuilder();
			NewOBDELIXWdFormvsz.Append("VSWIZARD 7.0" + SELVERENWizardGenerator.Delimeter);
			NewOBDELIXWdFormvsz.Append("Wizard=[%wizardprogid%]" + SELVERENWizardGenerator.Delimeter);
			NewOBDELIXWdFormvsz.Append("PARAM=WIZARD_NAME = ADXXWDFORM" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsz.ToString();
		}

		#region vsdir 2003
		/// <summary>
		/// Traced with the current field values, the line is
		/// ..\..\ADXWD[%compileversion%]NewOBDELIXWordTaskPane.vsz|0|OBDELIX Word Task Pane|10|An
		/// Advanced Word Task Pane|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.cs, followed by
		/// the delimiter.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2003_CSharp()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder(); 
			NewOBDELIXWdFormvsdir.Append("..\\..\\ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.cs" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// Identical to the entry above except that the path starts one directory level up instead
		/// of two.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2003_CSharp_total()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("..\\ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.cs" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// Two-level prefix as for C#, with the suggested name ending in .vb.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2003_VB()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("..\\..\\ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.vb" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// One-level prefix; differs from the C# "_total" entry only in the extension.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2003_VB_total()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("..\\ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.vb" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// Two-level prefix and a .jsl suggested name.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2003_JSharp()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("..\\..\\ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.jsl" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// Result is the delimiter alone, with no fields.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2003_Cpp()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// Uses one ..\ step even though it is a plain 2003 entry, and suggests a .pas name.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2003_Chrome()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("..\\ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.pas" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// No prefix, so the launcher file name is resolved next to the entry.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2003_Chrome_total()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.pas" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}
		#endregion

		#region vsdir 2005
		/// <summary>
		/// Returns exactly the same three lines as NewOBDELIXWdForm_vsz_2003; the header still
		/// reads "VSWIZARD 7.0".
		/// </summary>
		internal static string NewOBDELIXWdForm_vsz_2005()
		{
			StringBuilder NewOBDELIXWdFormvsz = new StringBuilder();
			NewOBDELIXWdFormvsz.Append("VSWIZARD 7.0" + SELVERENWizardGenerator.Delimeter);
			NewOBDELIXWdFormvsz.Append("Wizard=[%wizardprogid%]" + SELVERENWizardGenerator.Delimeter);
			NewOBDELIXWdFormvsz.Append("PARAM=WIZARD_NAME = ADXXWDFORM" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsz.ToString();
		}

		/// <summary>
		/// Every plain 2005 entry uses one ..\ step, one fewer than the plain 2003 C# entry.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2005_CSharp()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder(); 
			NewOBDELIXWdFormvsdir.Append("..\\ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.cs" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// With no prefix, this path is one level shallower than that of its plain pair.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2005_CSharp_total()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.cs" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// One ..\ step and a .vb suggested name.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2005_VB()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("..\\ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.vb" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// No prefix and a .vb suggested name.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2005_VB_total()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.vb" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// One ..\ step and a .jsl suggested name.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2005_JSharp()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("..\\ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.jsl" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// Same empty output as the 2003 case: just the delimiter.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2005_Cpp()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// Text is the same as the plain 2003 .pas entry.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2005_Chrome()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("..\\ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.pas" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}

		/// <summary>
		/// Text is the same as the 2003 "_total" .pas entry.
		/// </summary>
		internal static string NewOBDELIXWdForm_vsdir_2005_Chrome_total()
		{
			StringBuilder NewOBDELIXWdFormvsdir = new StringBuilder();
			NewOBDELIXWdFormvsdir.Append("ADXWD" + "[%compileversion%]" + "NewOBDELIXWordTaskPane" + ".vsz|0|" + ItemName
				+ "|10|" + ItemDesc
				+ "|[%wizardui%]|[%imageid%]|0|OBDELIXWordTaskPane.pas" + SELVERENWizardGenerator.Delimeter);
			return NewOBDELIXWdFormvsdir.ToString();
		}
		#endregion
	}
	#endregion
}
