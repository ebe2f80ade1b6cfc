using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Outlook.Regions.Design
{
	internal class MessageBoxExButton
	{
		public string Text = string.Empty;
		public string Value = string.Empty;
		public string HelpText = string.Empty;
		public bool IsCancelButton = false;
	}

	/// <summary>
	///  A message box with buttons of its own and a "don't show again" check box.
	/// </summary>
	internal class MessageBoxEx
	{
		private List<MessageBoxExButton> buttons = new List<MessageBoxExButton>();
		private string savedResponse = null;
		public string Caption = string.Empty;
		public string Text = string.Empty;
		public string SaveResponseText = string.Empty;
		public FormStartPosition StartPosition = FormStartPosition.CenterParent;
		public IntPtr MainWindowHandle = IntPtr.Zero;
		public MessageBoxExIcon Icon = MessageBoxExIcon.None;
		public bool AllowSaveResponse = false;
		public bool UseSavedResponse = false;
		public bool SaveResponse = false;
		public Font Font = null;

		public void AddButton(MessageBoxExButton button)
		{
			buttons.Add(button);
		}

		public string Show(IWin32Window owner)
		{
			if (UseSavedResponse && savedResponse != null)
				return savedResponse;
			string result = MessageBoxExResult.Cancel;
			using (Form form = new Form())
			using (ToolTip toolTip = new ToolTip())
			{
				form.Text = Caption;
				form.Font = Font ?? form.Font;
				form.StartPosition = StartPosition;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
				form.AutoSize = true;
				form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
				CheckBox check = new CheckBox { Text = SaveResponseText, Visible = AllowSaveResponse, AutoSize = true, Dock = DockStyle.Bottom };
				Label label = new Label { Text = Text, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(10), Image = GetIcon(), ImageAlign = ContentAlignment.MiddleLeft };
				label.Padding = new Padding(label.Image == null ? 10 : 50, 10, 10, 10);
				for (int i = buttons.Count - 1; i >= 0; i--)
				{
					MessageBoxExButton b = buttons[i];
					Button button = new Button { Text = b.Text, AutoSize = true };
					button.Click += delegate { result = b.Value; form.Close(); };
					toolTip.SetToolTip(button, b.HelpText);
					if (b.IsCancelButton)
					{
						form.CancelButton = button;
						result = b.Value;
					}
					panel.Controls.Add(button);
				}
				form.Controls.Add(label);
				form.Controls.Add(check);
				form.Controls.Add(panel);
				form.ShowDialog(owner);
				SaveResponse = AllowSaveResponse && check.Checked;
			}
			if (SaveResponse)
				savedResponse = result;
			return result;
		}

		private Image GetIcon()
		{
			switch (Icon)
			{
				case MessageBoxExIcon.Asterisk:
				case MessageBoxExIcon.Information: return SystemIcons.Information.ToBitmap();
				case MessageBoxExIcon.Error:
				case MessageBoxExIcon.Hand:
				case MessageBoxExIcon.Stop: return SystemIcons.Error.ToBitmap();
				case MessageBoxExIcon.Exclamation:
				case MessageBoxExIcon.Warning: return SystemIcons.Warning.ToBitmap();
				case MessageBoxExIcon.Question: return SystemIcons.Question.ToBitmap();
			}
			return null;
		}
	}

	/// <summary>
	///  Keeps the named message boxes, so that a saved response lives as long as its box.
	/// </summary>
	internal static class MessageBoxExManager
	{
		private static Dictionary<string, MessageBoxEx> messageBoxes = new Dictionary<string, MessageBoxEx>();

		public static MessageBoxEx CreateMessageBox(string name)
		{
			MessageBoxEx messageBox = new MessageBoxEx();
			messageBoxes[name] = messageBox;
			return messageBox;
		}

		public static void DeleteMessageBox(string name)
		{
			messageBoxes.Remove(name);
		}
	}
}
