/*
 * A six-pixel-wide part with no children that paints the owner's dots in its bounds.
 */
using System.Drawing;

namespace ObroVik.Extensions
{
	internal class ObdelixPanePartDots: ObdelixPanePart
	{
		public ObdelixPanePartDots(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority): base(AOwner, AParent, APriority)
		{
		}
		internal override void Initialize()
		{
			base.Initialize();
			fBoundsOffsetWidth = 0;
			fDefaultWidth = 6;
		}

		internal override Rectangle Bounds
		{
			get
			{
				return base.Bounds;
			}
			set
			{
				// Unchanged only when both the new design and the minimized state apply. Otherwise
				// it moves down one pixel and keeps its height, so it ends one pixel lower than
				// the given rectangle.
				if(Owner.NewDesign && Owner.IsMinimizedState())
					base.Bounds = value;
				else
					base.Bounds = new Rectangle(value.X, value.Y + 1, value.Width, value.Height);
			}
		}

		internal override void Paint(System.Drawing.Graphics dc)
		{
			Owner.DrawDots(dc, Bounds);
		}
	}
}
