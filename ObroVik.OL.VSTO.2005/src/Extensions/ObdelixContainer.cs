/*
 * Holds one entry per docked region, each pairing its parameters (handle, caption, item type,
 * layout) with an icon image, in the order the host supplies them. Entries are added one at a time
 * through AddForm, or replaced all at once through MoveList, which reads a native array and then
 * has the owner's pane rebuild its item list. Icons and captions are fetched from each region's
 * window by its handle. The yes/no queries send a message to each region in list order and treat a
 * reply of 77 as yes. Entries are matched by form handle throughout.
 */
namespace ObroVik.Extensions
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Collections;
	using Microsoft.Win32;

	/// <summary>
	/// ObdelixContainer class is a list of ObdelixContainerForm objects.
	/// </summary>
	internal class ObdelixContainer : System.Collections.ArrayList
	{
		/// <summary>
		/// ExistClientLayout, MoveList and HideAllForm read Owner without a null check, so it must
		/// stay set until Dispose clears it.
		/// </summary>
		internal OBDELIXForm Owner = null;

		public ObdelixContainer(OBDELIXForm AOwner)
		{
			Owner = AOwner;
		}

		/// <summary>
		/// Paired with EndRequired around edits to the list, here and in
		/// ObdelixContextMenu.UpdateItems; the result is always true.
		/// </summary>
		internal bool BeginRequired()
		{
			return true;
		}

		internal void EndRequired()
		{
		}

		internal Image GetPictureFromHandle(IntPtr AHandle)
		{
			Image Result = null;
			// A zero handle gives null instead of a picture, so an entry without a window keeps no
			// glyph.
			if (AHandle != IntPtr.Zero)
			{
				PictureHelper.GetPictureFromObdelixForm(AHandle, ref Result);
			}
			return Result;
		}

		internal String GetCaptionFromHandle(IntPtr AHandle)
		{
			ObdelixCaption ObdelixCaptionLocal = new ObdelixCaption();
			// The region writes its reply into unmanaged memory sized for ObdelixCaption, passed
			// as lParam; the structure is read back before the buffer is freed.
			IntPtr TempPointer = Marshal.AllocHGlobal(Marshal.SizeOf(ObdelixCaptionLocal));
			SubclassMessages.msgGetCaption.SendMessage(AHandle, IntPtr.Zero, TempPointer);
			ObdelixCaptionLocal = (ObdelixCaption)Marshal.PtrToStructure(TempPointer, typeof(ObdelixCaption));
			Marshal.FreeHGlobal(TempPointer);
			return ObdelixCaptionLocal.Text;
		}

		internal void ClearListForm()
		{
			// Only glyphs that are Image instances are disposed before the entries are dropped, so
			// an image taken from an entry is invalid afterwards.
			foreach (ObdelixContainerForm ACForm in this)
			{
				if (ACForm.Glyph != null)
				{
					if (ACForm.Glyph is Image)
						((Image)ACForm.Glyph).Dispose();
				}
			}
			Clear();
		}

		internal void Dispose()
		{
			// After this, any call that reads Owner fails, so the list must not be used again.
			ClearListForm();
			Owner = null;
		}

		internal void AddForm(ObdelixFormParam param)
		{
			BeginRequired();
			try
			{
				ObdelixContainerForm ACForm = new ObdelixContainerForm();
				ACForm.Param = param;
				ACForm.Glyph = null;
				Add(ACForm);
			}
			finally
			{
				EndRequired();
			}
			// The icon is fetched after the EndRequired bracket, and only for the new handle,
			// because UpdatePictures with a nonzero handle skips every other entry.
			UpdatePictures(param.FormHandle);
		}

		internal void DeleteForm(ObdelixFormParam param)
		{
			ObdelixContainerForm ACForm;
			for (int I = 0; I < Count; I++)
			{
				ACForm = (ObdelixContainerForm)this[I];
				if (ACForm.Param.FormHandle == param.FormHandle)
				{
					// Only the first entry with that handle is removed; a handle not in the list
					// leaves the list unchanged.
					if (ACForm.Glyph is Image)
						((Image)ACForm.Glyph).Dispose();
					RemoveAt(I);
					return;
				}
			}
		}

		internal void UpdateParam(ObdelixFormParam param)
		{
			ObdelixContainerForm ACForm;
			for (int I = 0; I < Count; I++)
			{
				ACForm = (ObdelixContainerForm)this[I];
				if (ACForm.Param.FormHandle == param.FormHandle)
				{
					// Only item type and layout are taken from the new parameters; the stored
					// caption and handle stay as they were.
					ACForm.Param.ItemType = param.ItemType;
					ACForm.Param.Layout = param.Layout;
					this[I] = ACForm;
					return;
				}
			}
		}

		internal void UpdateParam(IntPtr ptr)
		{
			// Reads the parameters from native memory, then updates the entry with the same handle
			// as above.
			ObdelixFormParam param = ObdelixMarshal.PtrToObdelixFormParam(ptr);
			UpdateParam(param);
		}

		internal int GetIndex(ObdelixFormParam param)
		{
			ObdelixContainerForm ACForm;
			for (int I = 0; I < Count; I++)
			{
				ACForm = (ObdelixContainerForm)this[I];
				if (ACForm.Param.FormHandle == param.FormHandle) return I;
			}
			// -1 means no entry has that handle; ObdelixContextMenu compares the result with a
			// menu index.
			return -1;
		}

		internal int GetIndex(IntPtr FormHandle)
		{
			ObdelixContainerForm ACForm;
			for (int I = 0; I < Count; I++)
			{
				ACForm = (ObdelixContainerForm)this[I];
				if (ACForm.Param.FormHandle == FormHandle) return I;
			}
			return -1;
		}

		internal void MoveList(IntPtr arrayPtr, int count)
		{
			// Old glyphs are disposed and the list emptied before count parameters are read from
			// the native array in order.
			ClearListForm();
			BeginRequired();
			try
			{
				ObdelixFormParam[] a = new ObdelixFormParam[count];
				ObdelixContainerForm ACForm = new ObdelixContainerForm();
				a = ObdelixMarshal.PtrToObdelixFormParamArray(arrayPtr, count);
				for (int I = 0; I < a.Length; I++)
				{
					ACForm.Glyph = null;
					ACForm.Param = a[I];
					Add(ACForm);
				}
			}
			finally
			{
				// Runs in finally, so icons are loaded for every entry (a zero handle means all)
				// and the pane's item list is rebuilt even if reading the array throws.
				UpdatePictures(IntPtr.Zero);
				if (Owner.ContainerPane != null)
					Owner.ContainerPane.SetItemsList();
			}
		}

		internal void UpdatePictures(IntPtr FormHandle)
		{
			ObdelixContainerForm ACForm;
			for (int I = 0; I < Count; I++)
			{
				ACForm = (ObdelixContainerForm)this[I];

				// Example: with handle H only the entry whose FormHandle is H gets a new glyph;
				// with IntPtr.Zero every entry is refreshed.
				if (FormHandle != IntPtr.Zero)
				{
					if (ACForm.Param.FormHandle != FormHandle) continue;
				}

				if (ACForm.Glyph is Image)
					((Image)ACForm.Glyph).Dispose();
				ACForm.Glyph = GetPictureFromHandle(ACForm.Param.FormHandle);
				this[I] = ACForm;
			}
		}

		internal bool ExistClientLayout()
		{
			bool Result = false;
			ObdelixContainerForm LObdelixContainerForm;
			for (int int_i = 0; int_i < Count; int_i++)
			{
				LObdelixContainerForm = (ObdelixContainerForm)this[int_i];

				// Stops at the first region answering 77 to the service-form query.
				if ((int)WindowsAPI.SendMessage(LObdelixContainerForm.Param.FormHandle, (int)SubclassMessages.msgExistServiceForm,
					IntPtr.Zero, IntPtr.Zero) == 77)
				{
					Result = true;
					break;
				}
			}
			// With no regions at all, the owner's IsClientLayout flag decides; when regions exist,
			// only their replies count.
			if (Count <= 0)
			{
				if (Owner.IsClientLayout)
					Result = true;
			}
			return Result;
		}

		internal bool ActivateClientLayout()
		{
			bool Result = false;
			if (Count > 0)
			{
				ObdelixContainerForm FForm;
				foreach (object item in this)
				{
					FForm = (ObdelixContainerForm)item;

					// Sends command 177 in list order and returns at the first region answering
					// 77, so later regions never receive it.
					if ((int)WindowsAPI.SendMessage(FForm.Param.FormHandle,
						(int)SubclassMessages.msgObdelixCommand, (IntPtr)177,
						IntPtr.Zero) == 77)
					{
						return true;
					}
				}
			}
			return Result;
		}

		internal bool ExistCompleteRegions()
		{
			// True only if every region answers 77 to command 188; an empty list counts as
			// complete.
			if (Count > 0)
			{
				ObdelixContainerForm LObdelixContainerForm;
				foreach (object item in this)
				{
					LObdelixContainerForm = (ObdelixContainerForm)item;

					if ((int)WindowsAPI.SendMessage(LObdelixContainerForm.Param.FormHandle, 
						(int)SubclassMessages.msgObdelixCommand, (IntPtr)188,
						IntPtr.Zero) != 77)
					{
						return false;
					}
				}
			}
			return true;
		}
		
		internal bool ExistAllowedRegionState(int state)
		{
			// State goes as lParam with command 222; true as soon as any region answers 77, false
			// for an empty list or a missing owner.
			if (Count > 0 && Owner != null)
			{
				ObdelixContainerForm LObdelixContainerForm;
				foreach (object item in this)
				{
					LObdelixContainerForm = (ObdelixContainerForm)item;

					if ((int)WindowsAPI.SendMessage(LObdelixContainerForm.Param.FormHandle,
						(int)SubclassMessages.msgObdelixCommand, (IntPtr)222,
						(IntPtr)state) == 77)
					{
						return true;
					}
				}
			}
			return false;
		}
		
		internal void HideAllForm()
		{
			// Handles are gathered before any message is sent, so a region that changes this list
			// while handling command 133 cannot break the enumeration; the owner's current region,
			// ObdelixHandle, is skipped.
			ArrayList a = new ArrayList();
			if (Count > 0)
			{
				ObdelixContainerForm LObdelixContainerForm;
				foreach (object item in this)
				{
					LObdelixContainerForm = (ObdelixContainerForm)item;
					if (Owner.ObdelixHandle != LObdelixContainerForm.Param.FormHandle)
						a.Add(LObdelixContainerForm.Param.FormHandle);
				}
			}
			if (a.Count > 0)
			{
				foreach (IntPtr Handle in a)
				{
					WindowsAPI.SendMessage(Handle, (int)SubclassMessages.msgObdelixCommand,
						(IntPtr)133, IntPtr.Zero);
				}
			}
			Owner.HideByManager(); // this step must be the last.
			a = null;
		}

		internal void Refresh(ObdelixRefreshKind rfKind, IntPtr FormHandle)
		{
			ObdelixContainerForm ACForm;
			for (int I = 0; I < Count; I++)
			{
				ACForm = (ObdelixContainerForm)this[I];

				if (FormHandle != IntPtr.Zero)
				{
					if (ACForm.Param.FormHandle != FormHandle) continue;
				}

				// Picture reloads the glyph, Caption asks the window for its text, and any other
				// kind changes nothing.
				switch (rfKind)
				{
					case ObdelixRefreshKind.Picture:
						if (ACForm.Glyph is Image)
							((Image)ACForm.Glyph).Dispose();
						ACForm.Glyph = GetPictureFromHandle(ACForm.Param.FormHandle);
						this[I] = ACForm;
						break;
					case ObdelixRefreshKind.Caption:
						ACForm.Param.Caption = GetCaptionFromHandle(ACForm.Param.FormHandle);
						this[I] = ACForm;
						break;
					default:
						break;
				}
			}
		}

	}
}
