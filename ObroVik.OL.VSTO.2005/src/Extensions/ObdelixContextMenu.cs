/*
 * Builds and shows the pop-up menu that lists the regions by caption and lets the user switch
 * between them. UpdateItems makes one owner-drawn item per container entry, in container order, so
 * a menu index equals a container index, and marks the current region's item as default. Each item
 * measures itself with the system menu font and leaves drawing to the pane. A click asks the
 * owning form to extract the chosen region by index unless that region is already current.
 */
namespace ObroVik.Extensions
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Reflection;
	using System.Drawing.Drawing2D;
	
	internal class ObdelixMenuItem : MenuItem
	{
		internal ObdelixContainerPane fContainerPane;

		internal ObdelixMenuItem(ObdelixContainerPane AContainerPane)
		{
			fContainerPane = AContainerPane;
			// Owner drawing makes Windows Forms call OnMeasureItem and OnDrawItem below for this
			// item.
			this.OwnerDraw = true;
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			WindowsAPI.LogFontStyles tmpStyle = WindowsAPI.LogFontStyles.FW_NORMAL;
			FontStyle tmpStyle2 = FontStyle.Regular;
			// The default item, which marks the current region, is measured in bold so its wider
			// text fits.
			if (DefaultItem)
			{
				tmpStyle = WindowsAPI.LogFontStyles.FW_BOLD;
				tmpStyle2 = FontStyle.Bold;
			}
			Font tmpFont = null;
			try
			{
				// If the system menu font cannot be read, the pane's font in the same weight is
				// used instead.
				tmpFont = Font.FromLogFont(WindowsAPI.GetSystemFont(WindowsAPI.NCFont.ncMenuFont, tmpStyle));
			}
			catch
			{
				tmpFont = new Font(fContainerPane.Font, tmpStyle2);
			}
			SizeF tmpSize = new SizeF();
			try
			{
				tmpSize = e.Graphics.MeasureString(this.Text, tmpFont);
			}
			finally
			{
				tmpFont.Dispose();
			}
			// Example: text measuring 80 pixels gives an item 17 + 80 + 17 = 114 pixels wide.
			e.ItemWidth = 17 + tmpSize.ToSize().Width + 17;
			
			if (fContainerPane != null)
			e.ItemHeight = fContainerPane.TaskMenuItemHeight;
			else
			e.ItemHeight = 22;
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			if (fContainerPane != null)
			{
				fContainerPane.DrawMenuItem(e.Graphics, this, e.Bounds, e.State);
			}
		}
	}

	internal class ObdelixContextMenu : ContextMenu
	{
		
		private ObdelixContainerPane fContainerPane;

		public ObdelixContextMenu(ObdelixContainerPane AContainerPane)
		{
			fContainerPane = AContainerPane;
			this.MenuItems.Clear();
		}

		internal void UpdateItems(ObdelixContainer obdelixContainer, OBDELIXForm obdelixForm)
		{
			obdelixContainer.BeginRequired();
			try
			{
				// Clearing first means items from an earlier list never remain.
				this.MenuItems.Clear();
				ObdelixContainerForm ACForm;
				ObdelixMenuItem MItem;

				foreach (object item in obdelixContainer)
				{
					ACForm = (ObdelixContainerForm)item;
					MItem = new ObdelixMenuItem(fContainerPane);
					MItem.Text = ACForm.Param.Caption;
					this.MenuItems.Add(MItem);
					
					MItem.Click += new EventHandler(ItemClick);
					
					// Matching by window handle, the owner's own region becomes the default item.
					if (obdelixForm.Handle == ACForm.Param.FormHandle)
						MItem.DefaultItem = true;
				}
			}
			finally
			{
				obdelixContainer.EndRequired();
			}
		}

		private void ItemClick(object sender, EventArgs args)
		{
			OBDELIXForm obdelixForm = this.fContainerPane.ObdelixControl;
			ObdelixContainer obdelixContainer = this.fContainerPane.ContainerForm;
			// Relies on menu order matching container order, as UpdateItems builds it.
			int index = this.MenuItems.IndexOf((ObdelixMenuItem)sender);
			this.MenuItems[index].DefaultItem = true;

			// Picking the current region only marks it default; extraction runs only for a
			// different index.
			if (obdelixContainer.GetIndex(obdelixForm.FormParam) != index)
			{
				obdelixForm.ObdelixExtract(index);
			}
		}

		private void Show(Control control, Point pos, int flags)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			// The menu is placed in this control's screen coordinates and tracked against its
			// handle, so both must exist.
			if (!control.IsHandleCreated || !control.Visible) 
			{
				throw new ArgumentException("OBDELIXContextMenu Invalid Parent", "control");
			}
			// Sets the base ContextMenu's non-public sourceControl field by reflection so
			// SourceControl reports this control, then raises Popup before tracking starts.
			this.GetType().InvokeMember("sourceControl", BindingFlags.SetField | BindingFlags.Instance | BindingFlags.NonPublic, 
				null, this, new object[1] { control });

			OnPopup(EventArgs.Empty);
			pos = control.PointToScreen(pos);
			WindowsAPI.TrackPopupMenuEx(new HandleRef(this, this.Handle), flags, pos.X, pos.Y, new HandleRef(control, control.Handle), (IntPtr)IntPtr.Zero);
		}

		public void ShowAlign(Control control, Point pos, LeftRightAlignment alignment)
		{
			// The two alignments differ only in the flags passed to TrackPopupMenuEx; pos is in
			// the control's client coordinates.
			if (alignment == LeftRightAlignment.Left)
				Show(control, pos, 0x4A);
			else
				Show(control, pos, 0x42);
		}
	}

}
