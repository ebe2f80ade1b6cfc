/*
 * Adds nothing of its own: it passes the owner to ObdelixContainerPaneXL2013 and inherits all of
 * its behaviour.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Attribute = System.Attribute;

namespace ObroVik.Extensions
{
	internal class ObdelixContainerPaneSpreadSheets : ObdelixContainerPaneXL2013
	{
		public ObdelixContainerPaneSpreadSheets(ObdelixContainer owner)
			: base(owner)
		{
		}
	}
}
