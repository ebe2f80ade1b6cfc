/*
 * One gallery entry bound to an owner item index. It is hit-tested as a whole and a click calls
 * Owner.DoActionShowForm. While the constructor runs, the index is still -1, so CreateParts adds
 * nothing. The icon, when the owner enables it, and the caption are added only once IntCreateParts
 * supplies an index. The item paints its background first and its children on top.
 */
using System;
using System.Drawing;

namespace ObroVik.Extensions
{
	internal class ObdelixPanePartGalleryItem: ObdelixPanePart
	{
		/// <summary>
		/// Matched in GetHighlightPart to find the item tied to a given window handle.
		/// </summary>
		internal IntPtr FormHandle = IntPtr.Zero;
		private int fCurrentItemIndex = -1;
		public ObdelixPanePartGalleryItem(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority): base(AOwner, AParent, APriority)
		{
		}

		internal override void Initialize()
		{
			base.Initialize();
			fFloating = true;
			fStretching = true;
			fBoundsOffsetWidth = 0;
			fBoundsOffsetHeight = 0;
			// A 4-pixel margin at both ends of the layout axis only, plus a 4-pixel gap between
			// the icon and the caption.
			switch (Owner.PaneLayout)
			{
				case ObdelixPaneLayout.plVertical:
					fBoundsOffsetHeight = 4;
					break;
				case ObdelixPaneLayout.plHorizontal:
					fBoundsOffsetWidth = 4;
					break;
			}
			fIntervalOffset = 4;
			fDefaultHeight = Owner.HeaderHeight - 5;
			OnClick += new EventHandler(Owner.DoActionShowForm);
		}

		/// <summary>
		/// Returns the owner's item index rather than the position in the parent's list. The icon
		/// and caption read it through fParent.IndexOf.
		/// </summary>
		public override int IndexOf()
		{
			return fCurrentItemIndex;
		}

		internal override ObdelixTaskPaneButtonState State
		{
			get
			{
				return base.State;
			}
			set
			{
				// Unlike the base setter, this skips the Disposed check and keeps isSelected, yet
				// still asks for a repaint. ResetState gets past this by writing fState directly.
				if (fState != value && !Disabled())
				{
					if (!(fState == ObdelixTaskPaneButtonState.isSelected))
						fState = value;
					Owner.CanvasChanged();
				}
			}
		}

		/// <summary>
		/// Only the first child's width plus one margin counts. For example, a margin of 4 and an
		/// icon 16 wide give 20.
		/// </summary>
		public override int DefaultWidth
		{
			get
			{
				int result = 0;
				if(fParts.Count > 0)
				{
					if(Owner.PaneLayout == ObdelixPaneLayout.plVertical)
					{
						result = fBoundsOffsetHeight + Parts[0].DefaultWidth;
					}
					else
					{
						result = fBoundsOffsetWidth + Parts[0].DefaultWidth;
					}
				}
				else
				{
					result = fDefaultWidth;
				}
				return result;
			}
		}

		/// <summary>
		/// Stops the descent here, so hovering or clicking the icon or caption targets the whole
		/// item.
		/// </summary>
		internal override ObdelixPanePart FindPart(Point ACursorPos)
		{
			ObdelixPanePart retVal = null;
			if(fBounds.Contains(ACursorPos))
			{
				retVal = this;
			}
			return retVal;
		}

		protected override void CreateParts()
		{
			if (fCurrentItemIndex < 0)
			{
				return;
			}
			base.CreateParts();
			if (Owner.EnableIcon(fCurrentItemIndex))
				AddPart(typeof(ObdelixPanePartGalleryItemIcon), 2);
			AddPart(typeof(ObdelixPanePartGalleryItemCaption), 1);
		}

		/// <summary>
		/// The index must be set before CreateParts, which does nothing for a negative index.
		/// </summary>
		internal void IntCreateParts(int index)
		{
			CurrentItemIndex = index;
			CreateParts();
		}

		internal override void Paint(System.Drawing.Graphics dc)
		{
			Owner.DrawGalleryItem(dc, fBounds, fCurrentItemIndex, State, 1);
			base.Paint (dc);
		}

		internal int CurrentItemIndex
		{
			get
			{
				return fCurrentItemIndex;
			}
			set
			{
				// For an index the owner reports as active, the fixed state is copied straight
				// into fState without calling CanvasChanged.
				fCurrentItemIndex = value;
				if (Owner.IsActiveIndex(fCurrentItemIndex))
				{
					fState = fFixedState;
				}
			}
		}

		internal override ObdelixPanePart GetHighlightPart(IntPtr formHandle)
		{
			if (FormHandle == formHandle)
				return this;
			else
				return null;
		}
	}
}
