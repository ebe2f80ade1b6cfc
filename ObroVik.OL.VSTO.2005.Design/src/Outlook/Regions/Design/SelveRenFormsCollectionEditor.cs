/*
 * Customizes the standard designer collection editor for SelveRenFormsCollection. It creates only
 * SelveRenFormsCollectionItem objects, shows a dialog titled after the collection type with a
 * single Close button, and remembers the dialog's position and size between sessions.
 * CreateCollectionForm hooks Load, VisibleChanged and Disposed on the dialog. FormLoad applies
 * stored settings through DesignStorage, VisibleChanged saves them when the dialog is hidden, and
 * FormDisposed removes the handlers again. Both the load and save paths call CheckSecondMonitor,
 * which compares the dialog with the IDE main window obtained through EnvDTE and discards stored
 * settings that would place the dialog entirely outside that window.
 */
using System;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices;
using System.Drawing;
using Microsoft.Win32;
using EnvDTE;
using ObroVik.OL;
using ObroVik.Extensions.Design;

namespace ObroVik.OL.Design
{
	/// <summary>
	/// UI type editor for SelveRenFormsCollection collection
	/// </summary>
	public class SelveRenFormsCollectionEditor : CollectionEditor
	{
        /// <summary>
        /// The Win32 RECT holds left, top, right and bottom, so in the returned Rectangle the Width
        /// and Height fields carry the right and bottom coordinates, and CheckSecondMonitor reads
        /// them that way.
        /// </summary>
        [DllImport("User32", SetLastError = true)] 
		public static extern int GetWindowRect(IntPtr hWnd, out Rectangle lpRect); 

		private CollectionEditor.CollectionForm collectionForm = null;
		private Type collectionType = null;
		/// <summary>
		/// The only item type offered when adding a member.
		/// </summary>
		private Type[] types = new Type[]{typeof(SelveRenFormsCollectionItem)};

		/// <summary>
		/// Create a new copy of SelveRenFormsCollectionEditor
		/// </summary>
		public SelveRenFormsCollectionEditor(Type type): base(type)
		{
			collectionType = type;
		}

		/// <summary>
		/// Gets the data types that this collection editor can contain. 
		/// </summary>
		protected override Type[] CreateNewItemTypes() 
		{
			return types;
		}

		/// <summary>
		/// Creates a new instance of the specified collection item type.
		/// </summary>
		protected override object CreateInstance(Type itemType) 
		{
            SelveRenFormsCollectionItem item = base.CreateInstance(itemType) as SelveRenFormsCollectionItem;
			// New items start with the Office theme background turned on.
			item.UseOfficeThemeForBackground = true;
			return item;
		}

		/// <summary>
		/// Edits the specified object value using the editor style provided by GetEditStyle.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value) 
		{
			// When this editor's dialog is already showing, a nested edit is handed to a fresh
			// editor so the open dialog is not reused.
			if(collectionForm != null && collectionForm.Visible) 
			{
				SelveRenFormsCollectionEditor editor = new SelveRenFormsCollectionEditor(this.collectionType);
				return editor.EditValue(context, provider, value);
			}
			return base.EditValue(context, provider, value);
		}

		internal void FormDisposed(object sender, System.EventArgs args) 
		{
			Form form = sender as Form;
			if(form != null)
			{
				// Detaches the handlers added in CreateCollectionForm, so the disposed dialog no
				// longer calls back into this editor.
				form.Disposed -= new System.EventHandler(this.FormDisposed);
				form.Load -= new System.EventHandler(this.FormLoad);
				form.VisibleChanged -= new System.EventHandler(this.VisibleChanged);
			}
		}

		Rectangle GetMainWindowRect() 
		{
			Rectangle ret = new Rectangle();
			// Without a ProjectItem service the rectangle stays empty.
			EnvDTE.ProjectItem pi = GetService(typeof(EnvDTE.ProjectItem)) as ProjectItem;
			if (pi != null) 
			{
				GetWindowRect((IntPtr)pi.DTE.MainWindow.HWnd, out ret);
			}
			return ret;
		}
		
		bool CheckSecondMonitor(Form form) 
		{
			Rectangle main = GetMainWindowRect();
			// The dialog counts as out of range when it starts right of the main window's right
			// edge, ends left of its left edge, starts below its bottom, or ends above its top.
			if (form.Left > main.Width || (form.Left + form.Width) < main.Left 
				|| form.Top > main.Height || (form.Top + form.Height) < main.Top) 
			{
				RegistryKey k = DesignStorage.GetRootKey();
				if (k != null) 
				{
					// Stored settings are keyed by the dialog title; the false argument means a
					// missing subkey is not an error.
					k.DeleteSubKey(form.Text, false);
					k.Close();
					k = null;
				}
				return false;
			}
			return true;
		}

		internal void VisibleChanged(object sender, System.EventArgs args) 
		{
			Form form = sender as Form;
			if(form != null)
			{
				if(!form.Visible)
				{
					if (this.CheckSecondMonitor(form)) 
					{
						// Saved only when the dialog becomes hidden while still inside the main
						// window's bounds.
						DesignStorage.SaveFormSetings(form);
					}
				}
			}
		}

		internal void FormLoad(object sender, System.EventArgs args) 
		{
			Form form = sender as Form;
			if(form != null)
			{
				// The default bounds are captured first so they can be restored if the stored ones
				// would place the dialog outside the main window.
				int top = form.Top;
				int left = form.Left;
				int width = form.Size.Width;
				int height = form.Size.Height;
				DesignStorage.LoadFormSetings(form);
				if (!this.CheckSecondMonitor(form)) 
				{
					form.Size = new Size(width, height);
					form.Top = top;
					form.Left = left;
				}
			}
		}

		/// <summary>
		/// Gets the top-level form that is used to display and edit the members of the collection.
		/// </summary>
		protected override CollectionEditor.CollectionForm CreateCollectionForm() 
		{
			CollectionEditor.CollectionForm ret =  base.CreateCollectionForm();
			Form form = ret as Form;
			if(form != null)
			{
				form.Disposed += new System.EventHandler(this.FormDisposed);
				form.Load += new System.EventHandler(this.FormLoad);
				form.VisibleChanged += new System.EventHandler(this.VisibleChanged);
			}
			// Change now the title
            Type type = typeof(SelveRenFormsCollection);
			// The title is also the registry subkey name that CheckSecondMonitor deletes when
			// stored settings are discarded.
			form.Text = type.Name + " Editor";
			foreach (Control c in form.Controls)
			{
				switch (c.Name)
				{
					// Help and Cancel are hidden, leaving the renamed OK button as the only dialog
					// button.
					case "helpButton":
						c.Visible= false;
						break;
					case "cancelButton":
						c.Visible= false;
						break;
					case "okButton":
						// Relabelled Close and moved 130 pixels to the right.
						c.Text = "Close";
						c.Left += 130;
						break;
					case "groupBox1":
						break;
					case "addDownButton":
						break;
					case "removeButton":
						break;
					case "addButton":
						break;
					case "propertyBrowser":
						break;
					case "propertiesLabel":
						break;
					case "downButton":
						break;
					case "upButton":
						break;
					case "listbox":
						break;
					case "membersLabel":
						// The member list label reads Pages.
						c.Text = "Pages";
						break;
				}
			}
            form.FormBorderStyle = FormBorderStyle.SizableToolWindow;

			return ret;
		}
	}
}
