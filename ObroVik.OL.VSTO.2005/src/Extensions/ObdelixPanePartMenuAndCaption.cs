/*
 * Two pane parts open the owner's menu on click. ObdelixPanePartMenuAndCaption draws a menu button
 * and, when there is room, the task caption to its left. ObdelixPanePartMenuAndCaptionEx is a
 * stretching part built from an optional icon, a caption and an optional menu button, and it
 * answers hit tests as a single target.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
	#region ObdelixPartMenuAndCaption
	internal class ObdelixPanePartMenuAndCaption : ObdelixPanePartButton
	{
		public ObdelixPanePartMenuAndCaption(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
			: base(AOwner, AParent, APriority)
		{

		}

		internal override void Initialize()
		{
			base.Initialize();
			fBoundsOffsetWidth = 2;
			fFloating = true;
			fPaneButton = ObdelixTaskPaneButton.Menu;
			fIntervalOffset = 4;

			this.OnClick += new EventHandler(Owner.DoActionMenuOpen);
		}

		internal override void Paint(Graphics dc)
		{
			Owner.DrawPaneButton(dc, this.Bounds, (int)fPaneButton, this.State, DockStyle.Right);

			// Text is drawn only when width remains after the button and offsets. For example,
			// width 60, DefaultWidth 16, interval 4 and offset 2 give 60-16-4-4=36>0, so the text
			// rect starts 2 pixels in and is 60-(16+4+2)=38 wide.
			if (this.Bounds.Width - DefaultWidth - fIntervalOffset - fBoundsOffsetWidth * 2 > 0)
			{
				Rectangle RectText = this.Bounds;
				RectText.X += fBoundsOffsetWidth;
				RectText.Width -= DefaultWidth + fIntervalOffset + fBoundsOffsetWidth;
				Owner.DrawPaneText(dc, RectText, Owner.TaskCaption, fState);
			}
		}
	}
	#endregion

	#region ObdelixPartMenuAndCaptionEx
	internal class ObdelixPanePartMenuAndCaptionEx : ObdelixPanePart
	{
		public ObdelixPanePartMenuAndCaptionEx(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
			: base(AOwner, AParent, APriority)
		{

		}

		internal override void Initialize()
		{
			base.Initialize();
			fIntervalOffset = 0;
			fBoundsOffsetWidth = 0;
			fStretching = true;

			if (Owner.NewDesign)
				this.SetBoundsOffset(4, 0);
			else 
				this.SetBoundsOffset(4, 1);
			fFloating = true;
			this.OnClick += new EventHandler(Owner.DoActionMenuOpen);
		}

		internal override void Paint(Graphics dc)
		{
			Owner.DrawPaneButton(dc, this.Bounds, -1, this.State, DockStyle.None);
			base.Paint(dc);
		}


		protected override void CreateParts()
		{
			base.CreateParts();
			// The parts get priorities 0, 1 and 2; the caption is always added, while the icon and
			// menu button depend on the owner's settings.
			if (Owner.EnableIcon(-1))
				AddPart(typeof(ObdelixPanePartIconPlace), 0);
			AddPart(typeof(ObdelixPanePartCaption), 1);
			if (Owner.EnableNavigation())
				AddPart(typeof(ObdelixPanePartMenuButton), 2);
		}

		internal override ObdelixTaskPaneButtonState State
		{
			get
			{
				return base.State;
			}
			set
			{
				// Changes are ignored after disposal or when navigation is off, so the part keeps
				// its current state.
				if (!this.Disposed && Owner.EnableNavigation())
					base.State = value;
			}
		}

		internal override Rectangle Bounds
		{
			get
			{
				return base.Bounds;
			}
			set
			{
				// In the old design, when not minimized, the part moves down one pixel and loses
				// one pixel of height: (0,0,200,24) becomes (0,1,200,23).
				if (Owner.NewDesign || Owner.IsMinimizedState())
					base.Bounds = value;
				else
					base.Bounds = new Rectangle(value.Left, value.Top + 1, value.Width, value.Height - 1);
			}
		}



		/// <summary>
		/// Any point inside its bounds returns this part itself, so its child parts are never
		/// returned as the hit target.
		/// </summary>
		internal override ObdelixPanePart FindPart(Point ACursorPos)
		{
			ObdelixPanePart result = null;
			if (fBounds.Contains(ACursorPos))
				result = this;
			return result;
		}
	}
	#endregion
}
