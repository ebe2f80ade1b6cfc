/*
 * Runs a three-page dialog in which Next and Back swap one page control at a time into
 * panWizardItem and keep the step field and the button states in step with it. The three page
 * controls are built in the constructor from this form and the wizard, and are first placed in the
 * panel by the Load handler. DoPropertyChanged sends a change to every page, GetImage loads
 * embedded JPEG resources once and caches them, and both help entry points open help for the
 * wizard's VisualStudioVersion. SeparatorComboBox is an owner-drawn drop-down that draws a dashed
 * line above any item whose text matches a registered separator string.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.VisualStudio.TemplateWizard;

namespace ObroVik {
	internal class RegionWizardForm : System.Windows.Forms.Form {
		/// <summary>
		/// Wizard handed to the constructor; it is shared with each page and read through the
		/// Wizard property for help.
		/// </summary>
		private RegionWizard regionWizard = null;
		/// <summary>
		/// Cache for GetImage, keyed by resource name, so each image stream is read only once.
		/// </summary>
		Dictionary<String, Image> imageList = new Dictionary<string, Image>();
		private ExplorerRegionWizard explorerRegionWizard;
		private InspectorRegionWizard inspectorRegionWizard;
		private PropertiesWizard propertiesWizard;
		/// <summary>
		/// Current page; ProcessNext and ProcessBack switch on it, so it must always name the page
		/// that is now parented to panWizardItem.
		/// </summary>
		private WizardItems step = WizardItems.Explorer;
		System.ComponentModel.IContainer components = null;

		/// <summary>
		/// InitializeComponent runs first so that panWizardItem exists before Load assigns a page
		/// to it.
		/// </summary>
		internal RegionWizardForm(RegionWizard Wizard) {
			InitializeComponent();
			regionWizard = Wizard;
			FillDetails();
			explorerRegionWizard = new ExplorerRegionWizard(this, Wizard);
			inspectorRegionWizard = new InspectorRegionWizard(this, Wizard);
			propertiesWizard = new PropertiesWizard(this, Wizard);
		}
		
		public RegionWizard Wizard {
			get {
				return regionWizard;
			}
		}

		/// <summary>
		/// The null checks let this run even while the constructor has not yet assigned all three
		/// pages.
		/// </summary>
		public void DoPropertyChanged() {
			if(explorerRegionWizard != null) {
				explorerRegionWizard.DoPropertyChanged();
			}
			if(inspectorRegionWizard != null) {
				inspectorRegionWizard.DoPropertyChanged();
			}
			if(propertiesWizard != null) {
				propertiesWizard.DoPropertyChanged();
			}
		}

		/// <summary>
		/// The key maps to the resource "ObroVik.Resources." + key + ".jpg", so the key "Logo"
		/// loads "ObroVik.Resources.Logo.jpg"; later calls with the same key return the cached
		/// bitmap.
		/// </summary>
		internal System.Drawing.Bitmap GetImage(string key) {
			if(imageList.ContainsKey(key)) {
				return imageList[key] as Bitmap;
			} else {
				System.Reflection.Assembly assy = System.Reflection.Assembly.GetExecutingAssembly();

				System.IO.Stream myStream = assy.GetManifestResourceStream
				("ObroVik.Resources." + key + ".jpg");
				imageList.Add(key, new Bitmap(myStream));
				return imageList[key] as Bitmap;
			}
		}

		internal void FillDetails() {
		}

		private void RegionWizardForm_Load(object sender, System.EventArgs e) {
			ProcessFirstStep();
			SetSplitPosition();
		}

		/// <summary>
		/// Back is disabled on the first page, and Finish is disabled until the last page.
		/// </summary>
		private void ProcessFirstStep() {
			explorerRegionWizard.Parent = panWizardItem;
			explorerRegionWizard.Dock = System.Windows.Forms.DockStyle.Fill;
			explorerRegionWizard.SizeChange();
			step = WizardItems.Explorer;
			this.btnBack.Enabled = false;
			this.btnNext.Enabled = true;
			this.btnFinish.Enabled = false;
			this.btnCancel.Enabled = true;
		}
		
		/// <summary>
		/// Moves Explorer to Inspector to Properties; on Properties, Next does nothing and is
		/// already disabled, and only there is Finish enabled.
		/// </summary>
		private void ProcessNext() {
			switch (step) {
				case WizardItems.Explorer:
					explorerRegionWizard.Parent = null;
					inspectorRegionWizard.Parent = panWizardItem;
					inspectorRegionWizard.Dock = System.Windows.Forms.DockStyle.Fill;
					inspectorRegionWizard.SizeChange();
					this.btnBack.Enabled = true;
					this.btnNext.Enabled = true;
					this.btnFinish.Enabled = false;
					this.btnCancel.Enabled = true;
					step = WizardItems.Inspector;
					break;
				case WizardItems.Inspector:
					inspectorRegionWizard.Parent = null;
					propertiesWizard.Parent = panWizardItem;
					propertiesWizard.Dock = System.Windows.Forms.DockStyle.Fill;
					inspectorRegionWizard.SizeChange();
					this.btnBack.Enabled = true;
					this.btnNext.Enabled = false;
					this.btnFinish.Enabled = true;
					this.btnCancel.Enabled = true;
					step = WizardItems.Properties;
					break;
				case WizardItems.Properties:
					break;
			}
		}
		
		/// <summary>
		/// Reverses ProcessNext; on Explorer, Back does nothing and is already disabled.
		/// </summary>
		private void ProcessBack() {
			switch (step) {
				case WizardItems.Explorer:
					break;
				case WizardItems.Inspector:
					inspectorRegionWizard.Parent = null;
					explorerRegionWizard.Parent = panWizardItem;
					explorerRegionWizard.SizeChange();
					this.btnBack.Enabled = false;
					this.btnNext.Enabled = true;
					this.btnFinish.Enabled = false;
					this.btnCancel.Enabled = true;
					step = WizardItems.Explorer;
					break;
				case WizardItems.Properties:
					propertiesWizard.Parent = null;
					inspectorRegionWizard.Parent = panWizardItem;
					inspectorRegionWizard.SizeChange();
					this.btnBack.Enabled = true;
					this.btnNext.Enabled = true;
					this.btnFinish.Enabled = false;
					this.btnCancel.Enabled = true;
					step = WizardItems.Inspector;
					break;
			}
		}

		private void btnNext_Click(object sender, System.EventArgs e) {
			ProcessNext();
		}

		private void btnBack_Click(object sender, System.EventArgs e) {
			ProcessBack();
		}

		private void btnFinish_Click(object sender, System.EventArgs e) {
		}

		private void RegionWizardForm_SizeChanged(object sender, System.EventArgs e) {
			SetSplitPosition();
		}

		/// <summary>
		/// laSplit is a 1-pixel label used as a horizontal rule; with panSplit at 634 by 10 it is
		/// placed at left 10, top 5 and width 614, and it is recomputed on Load and on every
		/// resize.
		/// </summary>
		private void SetSplitPosition() {
			laSplit.Height = 1;
			laSplit.Width = panSplit.Width - 20;
			laSplit.Left = 10;
			laSplit.Top = panSplit.Height / 2;
		}

		private void btnHelp_Click(object sender, System.EventArgs e) {
			VSTORegionsHelper.ShowHelp(Wizard.VisualStudioVersion);
		}

		/// <summary>
		/// Does the same as the Help button, so the title-bar help button and btnHelp show the same
		/// help.
		/// </summary>
		private void RegionWizardForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e) {
			VSTORegionsHelper.ShowHelp(Wizard.VisualStudioVersion);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.panBottom = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnHelp = new System.Windows.Forms.Button();
			this.panButtons = new System.Windows.Forms.Panel();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnFinish = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.panSplit = new System.Windows.Forms.Panel();
			this.laSplit = new System.Windows.Forms.Label();
			this.panTop = new System.Windows.Forms.Panel();
			this.panTopRight = new System.Windows.Forms.Panel();
			this.lbWelcome = new System.Windows.Forms.Label();
			this.panWizardItem = new System.Windows.Forms.Panel();
			this.panBottom.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panButtons.SuspendLayout();
			this.panSplit.SuspendLayout();
			this.panTop.SuspendLayout();
			this.panTopRight.SuspendLayout();
			this.SuspendLayout();
			// 
			// panBottom
			// 
			this.panBottom.BackColor = System.Drawing.SystemColors.Control;
			this.panBottom.Controls.Add(this.panel1);
			this.panBottom.Controls.Add(this.panButtons);
			this.panBottom.Controls.Add(this.panSplit);
			this.panBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panBottom.Location = new System.Drawing.Point(0, 402);
			this.panBottom.Name = "panBottom";
			this.panBottom.Size = new System.Drawing.Size(634, 52);
			this.panBottom.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnHelp);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 10);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(131, 42);
			this.panel1.TabIndex = 3;
			// 
			// btnHelp
			// 
			this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnHelp.Location = new System.Drawing.Point(20, 10);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 22);
			this.btnHelp.TabIndex = 2;
			this.btnHelp.Text = "&Help";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// panButtons
			// 
			this.panButtons.Controls.Add(this.btnBack);
			this.panButtons.Controls.Add(this.btnNext);
			this.panButtons.Controls.Add(this.btnFinish);
			this.panButtons.Controls.Add(this.btnCancel);
			this.panButtons.Dock = System.Windows.Forms.DockStyle.Right;
			this.panButtons.Location = new System.Drawing.Point(231, 10);
			this.panButtons.Name = "panButtons";
			this.panButtons.Size = new System.Drawing.Size(403, 42);
			this.panButtons.TabIndex = 2;
			// 
			// btnBack
			// 
			this.btnBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBack.Location = new System.Drawing.Point(11, 10);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(88, 22);
			this.btnBack.TabIndex = 3;
			this.btnBack.Text = "< &Back";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnNext
			// 
			this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNext.Location = new System.Drawing.Point(106, 10);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(88, 22);
			this.btnNext.TabIndex = 0;
			this.btnNext.Text = "&Next >";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnFinish
			// 
			this.btnFinish.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnFinish.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnFinish.Location = new System.Drawing.Point(201, 10);
			this.btnFinish.Name = "btnFinish";
			this.btnFinish.Size = new System.Drawing.Size(88, 22);
			this.btnFinish.TabIndex = 1;
			this.btnFinish.Text = "&Finish";
			this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(296, 10);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 22);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			// 
			// panSplit
			// 
			this.panSplit.Controls.Add(this.laSplit);
			this.panSplit.Dock = System.Windows.Forms.DockStyle.Top;
			this.panSplit.Location = new System.Drawing.Point(0, 0);
			this.panSplit.Name = "panSplit";
			this.panSplit.Size = new System.Drawing.Size(634, 10);
			this.panSplit.TabIndex = 1;
			// 
			// laSplit
			// 
			this.laSplit.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.laSplit.Location = new System.Drawing.Point(10, 5);
			this.laSplit.Name = "laSplit";
			this.laSplit.Size = new System.Drawing.Size(765, 1);
			this.laSplit.TabIndex = 13;
			// 
			// panTop
			// 
			this.panTop.Controls.Add(this.panTopRight);
			this.panTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panTop.Location = new System.Drawing.Point(0, 0);
			this.panTop.Name = "panTop";
			this.panTop.Size = new System.Drawing.Size(634, 64);
			this.panTop.TabIndex = 1;
			// 
			// panTopRight
			// 
			this.panTopRight.AllowDrop = true;
			this.panTopRight.Controls.Add(this.lbWelcome);
			this.panTopRight.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panTopRight.Location = new System.Drawing.Point(0, 0);
			this.panTopRight.Name = "panTopRight";
			this.panTopRight.Size = new System.Drawing.Size(634, 64);
			this.panTopRight.TabIndex = 1;
			// 
			// lbWelcome
			// 
			this.lbWelcome.BackColor = System.Drawing.SystemColors.Window;
			this.lbWelcome.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbWelcome.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lbWelcome.Location = new System.Drawing.Point(0, 0);
			this.lbWelcome.Name = "lbWelcome";
			this.lbWelcome.Padding = new System.Windows.Forms.Padding(18, 0, 0, 0);
			this.lbWelcome.Size = new System.Drawing.Size(634, 64);
			this.lbWelcome.TabIndex = 1;
			this.lbWelcome.Text = "ObroVik Regions for Microsoft Outlook and VSTO Wizard ";
			this.lbWelcome.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panWizardItem
			// 
			this.panWizardItem.BackColor = System.Drawing.SystemColors.Control;
			this.panWizardItem.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panWizardItem.Location = new System.Drawing.Point(0, 64);
			this.panWizardItem.Name = "panWizardItem";
			this.panWizardItem.Size = new System.Drawing.Size(634, 338);
			this.panWizardItem.TabIndex = 0;
			// 
			// RegionWizardForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(634, 454);
			this.Controls.Add(this.panWizardItem);
			this.Controls.Add(this.panTop);
			this.Controls.Add(this.panBottom);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegionWizardForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "New ObroVik Region";
			this.Load += new System.EventHandler(this.RegionWizardForm_Load);
			this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.RegionWizardForm_HelpButtonClicked);
			this.SizeChanged += new System.EventHandler(this.RegionWizardForm_SizeChanged);
			this.panBottom.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panButtons.ResumeLayout(false);
			this.panSplit.ResumeLayout(false);
			this.panTop.ResumeLayout(false);
			this.panTopRight.ResumeLayout(false);
			this.ResumeLayout(false);

	  }
		#endregion

		private Panel panBottom;
		private Panel panTop;
		private Panel panWizardItem;
		private Panel panTopRight;
		private Label lbWelcome;
		private Panel panButtons;
		private Button btnBack;
		private Button btnNext;
		private Button btnFinish;
		private Button btnCancel;
		private Panel panSplit;
		private Label laSplit;
		private Panel panel1;
		private Button btnHelp;
	}
	
	public class SeparatorComboBox : System.Windows.Forms.ComboBox {
		/// <summary>
		/// Strings added through AddSeparator; an item whose text equals one of them is drawn with
		/// a dashed line above it.
		/// </summary>
		System.Collections.ArrayList separators;
		int separatorWidth;
		int separatorMargin;

		public SeparatorComboBox() {
			DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			separators = new System.Collections.ArrayList();
			separatorMargin = 1;
			separatorWidth = 1;
		}

		public void AddSeparator(string s) {
			separators.Add(s);
		}

		/// <summary>
		/// Every item, separator or not, gets separatorWidth extra height so a line fits above its
		/// text.
		/// </summary>
		protected override void OnMeasureItem(System.Windows.Forms.MeasureItemEventArgs e) {
			e.ItemHeight += separatorWidth;
			base.OnMeasureItem(e);
		}

		protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e) {
			// An Index of -1 means there is no item to draw.
			if(-1 == e.Index)
				return;
			//be resilient for reuse, reset to false always
			bool isSeparator = false;
			// Items are cast to string here, so the list is meant to hold strings.
			for(int i = 0; i < separators.Count; ++i) {
				object o = System.Convert.ToString(separators[i]);
				if((string)this.Items[e.Index] == (string)o) {
					isSeparator = true;
					break;
				}
			}

			e.DrawBackground();
			System.Drawing.Graphics g = e.Graphics;

			// With separatorWidth 1, top is Bounds.Y; a separator line is drawn there, top becomes
			// Y+1, and the text is drawn at Y+2.
			int top = e.Bounds.Location.Y + separatorWidth - 1;

			//draw separator
			if(isSeparator) {
				System.Drawing.Pen penLine = new Pen(this.ForeColor, separatorWidth);
				penLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				g.DrawLine(penLine, e.Bounds.Location.X + separatorMargin, top, e.Bounds.Location.X + e.Bounds.Width - separatorMargin, top);
				penLine.Dispose();
				++top;
			}

			// Selected items use the highlight text brush, and the rest use the item's fore color.
			System.Drawing.Brush brush = ((System.Windows.Forms.DrawItemState.Selected == (System.Windows.Forms.DrawItemState.Selected & e.State))
				? System.Drawing.SystemBrushes.HighlightText
				: new System.Drawing.SolidBrush(e.ForeColor));
			g.DrawString((string)this.Items[e.Index], e.Font, brush, e.Bounds.Left, top + 1);
			if(brush != System.Drawing.SystemBrushes.HighlightText)
				brush.Dispose();
			base.OnDrawItem(e);
		}
	}
}
