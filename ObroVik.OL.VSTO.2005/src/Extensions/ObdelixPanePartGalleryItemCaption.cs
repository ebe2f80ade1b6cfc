/*
 * A floating, stretching text part with a default width of 0, so it takes the floating space its
 * item leaves. It draws the text for its parent item's index using the parent's state, so the text
 * follows the item's highlight.
 */
using System.Drawing;

namespace ObroVik.Extensions
{
	internal class ObdelixPanePartGalleryItemCaption: ObdelixPanePart
	{
		public ObdelixPanePartGalleryItemCaption(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority): base(AOwner, AParent, APriority)
		{
		}

		internal override void Initialize()
		{
			base.Initialize();
			fFloating = true;
			fStretching = true;
			fDefaultWidth = 0;
			fDefaultHeight = Owner.HeaderHeight - 5;
		}

		public override int RequiredWidth
		{
			get
			{
				// The measured text width plus the interval that the base Initialize sets to 1.
				return Owner.GetItemTextSize(fParent.IndexOf()).Width + fIntervalOffset;
			}
		}

		internal override void GetRequiredSize(out int width, out int height)
		{
			base.GetRequiredSize(out width, out height);
			width = RequiredWidth; 
			height = fDefaultHeight;
		}

		internal override void Paint(System.Drawing.Graphics dc)
		{
			Owner.DrawPaneTextIndex(dc, fBounds, fParent.IndexOf(), fParent.State);
		}
	}
}
