/*
 * A part with no children that draws the owner's icon for its parent item's index, sized from the
 * owner's task icon width and height.
 */
namespace ObroVik.Extensions
{
	internal class ObdelixPanePartGalleryItemIcon: ObdelixPanePart
	{
		public ObdelixPanePartGalleryItemIcon(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority): base(AOwner, AParent, APriority)
		{
		}

		internal override void Initialize()
		{
			base.Initialize();
			fDefaultHeight = Owner.TaskIconHeight;
			fDefaultWidth = Owner.TaskIconWidth;
		}

		internal override void Paint(System.Drawing.Graphics dc)
		{
			Owner.DrawIconIndex(dc, fBounds, fParent.IndexOf());
		}
	}
}
