/*
 * A part with no children that paints as a pane button through the owner, passing fPaneButton,
 * which Initialize sets to None.
 */
namespace ObroVik.Extensions
{
	internal class ObdelixPanePartButton: ObdelixPanePart
	{
		protected ObdelixTaskPaneButton fPaneButton;
		public ObdelixPanePartButton(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority): base(AOwner, AParent, APriority)
		{
		}
		internal override System.Drawing.Rectangle Bounds
		{
			get
			{
				return base.Bounds;
			}
			set
			{
				// In the old design, unless the pane is minimized, the rectangle moves down one
				// pixel and loses one pixel of height, so its bottom edge stays where it was.
				if(Owner.NewDesign || Owner.IsMinimizedState())
					base.Bounds = value;
				else
				{
					value.Y += 1;
					value.Height -= 1;
					base.Bounds = value;
				}
			}
		}

		internal override void Initialize()
		{
			base.Initialize();
			fBoundsOffsetWidth = 0;
			// Two pixels wider than the owner's task button width.
			fDefaultWidth += 2;
			fFloating = false;
			fPaneButton = ObdelixTaskPaneButton.None;
		}

		internal override void Paint(System.Drawing.Graphics dc)
		{
			Owner.DrawPaneButton(dc, Bounds, (int)fPaneButton, State, System.Windows.Forms.DockStyle.Fill);
		}
	}
}
