/*
 * Property editor for FormClassName that names the wizard and picks a default item file name from
 * the project-kind GUID: one GUID gives SelveRenForm.cs, another SelveRenForm.vb, and any other
 * kind an empty string.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.ComponentModel.Design;
using ObroVik.Extensions.Design;
using Microsoft.Win32;

namespace ObroVik.OL.Design
{
	public class SelveRenProgIdEditor : Extensions.Design.OBDELIXProgIdEditor
	{
		public override string PropertyName()
		{
			return "FormClassName";
		}
		public override string GetWizardName()
		{
			return "OBDELIX Outlook Form";
		}
		public override string GetDefaultItemName(string ProjectKind)
		{
			// Uppercasing lets a GUID given in lower case match the upper-case case labels.
			string projectKind = ProjectKind.ToUpper();
			switch (projectKind)
			{
				case "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}":
					return "SelveRenForm.cs";
				case "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}":
					return "SelveRenForm.vb";
			}
			return string.Empty;
		}
    }
}
