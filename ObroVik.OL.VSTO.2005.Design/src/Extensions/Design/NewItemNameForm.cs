/*
 * Asks for the name of a new project item and yields a path that did not exist when the dialog
 * closed. The constructor proposes the first free numbered variant of a default name in the
 * project's folder. NewItemName reads the text box back and adds the default's extension when none
 * was typed. NewFile joins that name to the folder. On OK, the closing handler tests NewFile on
 * disk and keeps the dialog open while that file exists.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using EnvDTE;

namespace ObroVik.Extensions.Design
{
	public class NewItemNameForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Panel panSplit;
		private System.Windows.Forms.Label laSplit;
		private System.Windows.Forms.Label laName;
        private TextBox tbName;
        /// <summary>
        /// Folder of the project file, fixed by the constructor and shared by the name search and
        /// NewFile.
        /// </summary>
        private string path = string.Empty;
        private string extension = string.Empty;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        internal NewItemNameForm(Project project, string langKind, string DefaultItemName)
		{
			//
			// Required for Windows Form Designer support
			//
            InitializeComponent();
            path = Path.GetDirectoryName(project.FullName);
            NewItemName = GetFirstIndexedFileName(path, DefaultItemName);
            extension = Path.GetExtension(DefaultItemName);
		}

        public string NewItemName
        {
            get
            {
                // Any typed extension counts: with the default 'Form.cs', 'Pane' gives 'Pane.cs'
                // while 'Pane.vb' stays as typed.
                if (!Path.HasExtension(this.tbName.Text))
                {
                    return this.tbName.Text + Extension;
                }
                else
                {
                    return this.tbName.Text;
                }
            }
            set
            {
                this.tbName.Text = value;
            }
        }

		public string NewFile
		{
			get
			{
                return Path.Combine(path, NewItemName);
			}
		}

        public string Extension
        {
            get
            {
                return extension;
            }
        }
        
        private string GetFirstIndexedFileName(string path, string DefaultItemName)
		{
            // For 'Form.cs' the template is 'Form{0}.cs', so Form1.cs, Form2.cs and on up to
            // Form999.cs are tried, and the first absent one is returned without its folder.
            string nameTemplate = Path.GetFileNameWithoutExtension(DefaultItemName) + "{0}" + Path.GetExtension(DefaultItemName);
			for (int i = 1; i < 1000; i++)
			{
                string fullName = Path.Combine(path, string.Format(nameTemplate, i.ToString()));
				if (!File.Exists(fullName))
				{
					return Path.GetFileName(fullName);
				}
			}
            return Path.Combine(path, string.Format(nameTemplate, "New"));
		}

        private void NewItemNameForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancel closes without this check; setting e.Cancel keeps the typed text so the user
			// can change it and press Add again.
			if (DialogResult == DialogResult.OK && File.Exists(NewFile))
			{
                MessageBox.Show(string.Format("A file with the name '{0}' already exists. " + Environment.NewLine + "Please enter another name.", NewItemName), "ObroVik Regions for MS Outlook and VSTO", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.panSplit = new System.Windows.Forms.Panel();
            this.laSplit = new System.Windows.Forms.Label();
            this.laName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.panSplit.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnAdd);
            this.panel1.Controls.Add(this.panSplit);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 55);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(372, 51);
            this.panel1.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(283, 16);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnAdd
            // 
            this.btnAdd.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnAdd.Location = new System.Drawing.Point(201, 16);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            // 
            // panSplit
            // 
            this.panSplit.Controls.Add(this.laSplit);
            this.panSplit.Dock = System.Windows.Forms.DockStyle.Top;
            this.panSplit.Location = new System.Drawing.Point(0, 0);
            this.panSplit.Name = "panSplit";
            this.panSplit.Size = new System.Drawing.Size(372, 10);
            this.panSplit.TabIndex = 2;
            // 
            // laSplit
            // 
            this.laSplit.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.laSplit.Location = new System.Drawing.Point(17, 4);
            this.laSplit.Name = "laSplit";
            this.laSplit.Size = new System.Drawing.Size(339, 1);
            this.laSplit.TabIndex = 13;
            // 
            // laName
            // 
            this.laName.AutoSize = true;
            this.laName.Location = new System.Drawing.Point(15, 24);
            this.laName.Name = "laName";
            this.laName.Size = new System.Drawing.Size(38, 13);
            this.laName.TabIndex = 1;
            this.laName.Text = "Name:";
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(59, 21);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(298, 20);
            this.tbName.TabIndex = 0;
            this.tbName.Text = "SelveRenForm1.cs";
            // 
            // NewItemNameForm
            // 
            this.AcceptButton = this.btnAdd;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(372, 106);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.laName);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewItemNameForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add New Item";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NewItemNameForm_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panSplit.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
