/*
 * A gallery button whose click moves Owner.StartIndex forward by one. It removes itself once the
 * visible item parts reach the end of the owner's item list.
 */
using System;
using System.Drawing;

namespace ObroVik.Extensions
{
	internal class ObdelixPanePartGalleryButtonNext: ObdelixPanePart
	{
		public ObdelixPanePartGalleryButtonNext(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority): base(AOwner, AParent, APriority)
		{
		}

		private void DoAction(object sender, EventArgs args)
		{
			Owner.StartIndex = Owner.StartIndex + 1;
		}

		internal override void Initialize()
		{
			base.Initialize();
			fDefaultWidth = 8;
			if (Owner.NewDesign)
				fDefaultWidth = 11;
			fStretching = true;
			fDefaultHeight = Owner.HeaderHeight - 5;
			this.OnClick += new EventHandler(DoAction);
		}

		protected override bool NeedRemove()
		{
			// Removal is only considered when the parent is a gallery with an items part and the
			// owner has PaneItems. For example, StartIndex 2 with 3 visible item parts and 5 pane
			// items gives 5 >= 5, so the button is removed.
			bool result = false;
			if (fParent is ObdelixPanePartGallery)
			{
				ObdelixPanePartGalleryItems galleryItems = (fParent as ObdelixPanePartGallery).fGalleryItems;
				if (galleryItems != null && galleryItems.Parts != null && Owner.PaneItems != null)
				{
					result = Owner.StartIndex + galleryItems.Parts.Count >= Owner.PaneItems.Count;
				}
			}
			return result;
		}

		public override int DefaultWidth
		{
			get
			{
				return base.DefaultWidth;
			}
		}

		internal override void Paint(System.Drawing.Graphics dc)
		{
			// The value passed to DrawPaneButton is 7 in the new design, 11 in old vertical layout
			// and 9 in old horizontal layout.
			int indent = 8;
			if (Owner.NewDesign)
				indent = 7;
			else
			{
				switch(Owner.PaneLayout)
				{
					case ObdelixPaneLayout.plVertical:
						indent += 3;
						break;
					case ObdelixPaneLayout.plHorizontal:
						indent ++;
						break;
				}
			}
			Owner.DrawPaneButton(dc, Bounds, indent, State, System.Windows.Forms.DockStyle.Fill);
		}
	}
}
