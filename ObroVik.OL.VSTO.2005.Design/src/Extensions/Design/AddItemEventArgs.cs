/*
 * Carries the target EnvDTE project, a template path and a name for a new project item as
 * read-only event data, all fixed when the object is constructed.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;

namespace ObroVik.Extensions.Design
{
	internal class AddItemEventArgs : System.EventArgs
	{
		private EnvDTE.Project				project;
		private string						template = string.Empty;
		private string						newItemName = string.Empty;

		/// <summary>
		/// Stores the arguments exactly as given, so a null passed in comes back unchanged from the
		/// matching property.
		/// </summary>
		public AddItemEventArgs(EnvDTE.Project	Project, string Template, string NewItemName): base()
		{
			project = Project;
			template = Template;
			newItemName = NewItemName;
		}

		public EnvDTE.Project		Project
		{get { return project; }}
		public string		Template
		{get { return template; }}
		public string		NewItemName
		{get { return newItemName; }}
	}
}
