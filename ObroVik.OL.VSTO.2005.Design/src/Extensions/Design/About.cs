using System;
using System.Windows.Forms;

namespace ObroVik.Extensions.Design
{
	/// <summary>
	///  The About box of the designers: product name, version and licence status.
	/// </summary>
	internal class About : Form
	{
		private Label statusLabel = new Label();

		public About()
		{
			Text = "About";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			statusLabel.Dock = DockStyle.Top;
			Label productLabel = new Label { Dock = DockStyle.Top, Text = DesignStorage.ProductName + " " + GetType().Assembly.GetName().Version };
			Controls.Add(ok);
			Controls.Add(statusLabel);
			Controls.Add(productLabel);
			AcceptButton = CancelButton = ok;
			ClientSize = new System.Drawing.Size(360, 100);
		}

		public string Status
		{
			get { return statusLabel.Text; }
			set { statusLabel.Text = value; }
		}
	}
}
