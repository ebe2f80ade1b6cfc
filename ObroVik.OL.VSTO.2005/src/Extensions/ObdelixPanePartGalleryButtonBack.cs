/*
 * A gallery button whose click steps Owner.StartIndex back by one. It asks to be removed once
 * StartIndex is 0 or below, and the parent's UpdateBounds then repeats the layout without it.
 */
using System;
using System.Drawing;

namespace ObroVik.Extensions
{
	internal class ObdelixPanePartGalleryButtonBack: ObdelixPanePart
	{
		public ObdelixPanePartGalleryButtonBack(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority): base(AOwner, AParent, APriority)
		{
		}

		private void DoAction(object sender, EventArgs args)
		{
			Owner.StartIndex = Owner.StartIndex - 1;
		}

		internal override void Initialize()
		{
			base.Initialize();
			fDefaultWidth = 8;
			if (Owner.NewDesign)
				fDefaultWidth = 11;
			fStretching = true;
			fDefaultHeight = Owner.HeaderHeight - 5;
			// Subscribed in Initialize, which the constructor runs once.
			this.OnClick += new EventHandler(DoAction);
		}

		protected override bool NeedRemove()
		{
			return Owner.StartIndex <= 0;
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
			// The value passed to DrawPaneButton is 8 in the new design, 10 in old vertical layout
			// and 8 in old horizontal layout.
			int indent = 8;
			if(Owner.NewDesign)
				indent = 8;
			else
			{
				if (Owner.PaneLayout == ObdelixPaneLayout.plVertical)
					indent += 2;
			}
			Owner.DrawPaneButton(dc, Bounds, indent, State, System.Windows.Forms.DockStyle.Fill);
		}
	}
}
