/*
 * Adjusts the base pane's frame and header sizing by one pixel, based on state reported by
 * ObdelixControl. Both members apply their extra pixel only when ObdelixControl.IsInspector() is
 * true and fItemType is not 13.
 */
namespace ObroVik.Extensions
{
	#region Using Directives

	using System.Drawing;
	using System.Windows.Forms;
	using Microsoft.Win32;

	#endregion Using Directives

	internal class ObdelixContainerPaneOLService : ObdelixContainerPane
	{
		public ObdelixContainerPaneOLService(ObdelixContainer owner)
			: base(owner)
		{
		}

        internal override void DrawPaneFrame(Graphics dc, Rectangle rect, int width, DrawMode mode)
        {
            Rectangle rcFrame = new Rectangle(rect.Location, rect.Size);
            // Grows the frame by one pixel. The check below takes that pixel back for a
            // client-layout inspector, so the frame keeps rect's height there.
            rcFrame.Height += 1;
            if (ObdelixControl.IsClientLayout
                && ObdelixControl.IsInspector()
                && ObdelixControl.fItemType != 13)
                rcFrame.Height -= 1;

            // Any mode other than these two draws no frame.
            switch (mode)
            {
                case DrawMode.drwSimple:
                    DrawFrame3D(dc, rcFrame, width, Border3DStyle.RaisedInner,
                        Border3DSide.Left | Border3DSide.Top | Border3DSide.Right | Border3DSide.Bottom);
                    break;

                case DrawMode.drwThemed:
                    DrawFrame(dc, rcFrame, width, fWndColor.Border);
                    break;
            }
        }

		internal override int HeaderHeight
		{
			get
			{
				int retval = base.HeaderHeight;
                // The null check lets the base height pass through unchanged when there is no
                // control.
                if (ObdelixControl != null)
				    if (ObdelixControl.IsInspector()
                        && ObdelixControl.fItemType != 13)
					    retval++;
				return retval;
			}
			set
			{
				base.HeaderHeight = value;
			}
		}
	}
}
