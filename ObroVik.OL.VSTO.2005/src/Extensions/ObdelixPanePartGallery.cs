/*
 * A floating, stretching container that holds a back button, the gallery items and a next button,
 * in that order. Because UpdateBounds drops the smallest Priority first, the items part (0) goes
 * before the next button (1) and the back button (2) when space is short.
 */
namespace ObroVik.Extensions
{
	internal class ObdelixPanePartGallery: ObdelixPanePart
	{
		internal ObdelixPanePartGalleryItems fGalleryItems;

		public ObdelixPanePartGallery(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority): base(AOwner, AParent, APriority)
		{
		}
		internal override void Initialize()
		{
			base.Initialize();
			fFloating = true;
			SetBoundsOffset(0, 0);
			// Only the new design in horizontal layout gets a 4-pixel margin at both ends.
			if(Owner.NewDesign && Owner.PaneLayout == ObdelixPaneLayout.plHorizontal)
				SetBoundsOffset(4, 0);
			fGalleryItems = null;
			fStretching = true;
			fDefaultHeight = Owner.HeaderHeight - 5;
		}

		protected override void CreateParts()
		{
			base.CreateParts ();
			fGalleryItems = new ObdelixPanePartGalleryItems(Owner, this, 0);
			AddPart(typeof(ObdelixPanePartGalleryButtonBack), 2);
			AddPart(fGalleryItems);
			AddPart(typeof(ObdelixPanePartGalleryButtonNext), 1);
		}
	}
}
