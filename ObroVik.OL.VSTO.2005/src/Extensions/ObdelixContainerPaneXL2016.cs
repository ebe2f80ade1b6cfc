/*
 * Changes only the background of ObdelixContainerPaneXL2013: DrawBackGround fills with white
 * instead of the window background colour, then draws the same layout-dependent border lines. The
 * lines are skipped for the Office2016_DarkGray theme, and all other drawing, offsets and
 * initialization are inherited.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Attribute = System.Attribute;

namespace ObroVik.Extensions
{
	internal class ObdelixContainerPaneXL2016 : ObdelixContainerPaneXL2013
	{
		public ObdelixContainerPaneXL2016(ObdelixContainer owner)
			: base(owner)
		{
		}

        internal override void DrawBackGround(Graphics dc, Rectangle rect, DrawMode mode)
        {
            DrawBackGround(dc, rect, Color.White);

            if (ThemeIndex != ThemeColorIndex.Office2016_DarkGray)
            {
                OBDELIXWindowLayout tmpFormLayout = FormLayout;
                Pen pen = new Pen(fWndColor.Border);

                switch (tmpFormLayout)
                {
                    case OBDELIXWindowLayout.Left:
                        // Right - 1 and Bottom - 1 keep the right and bottom lines inside rect.
                        // Every layout gets a top line, and Left, Right and Top also get the edge
                        // opposite their side.
                        dc.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom); // right
                        dc.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top); // top
                        break;
                    case OBDELIXWindowLayout.Right:
                        dc.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom); // left
                        dc.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top); // top
                        break;
                    case OBDELIXWindowLayout.Top:
                        dc.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1); // bottom
                        dc.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top); // top
                        break;
                    case OBDELIXWindowLayout.Bottom:
                        dc.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top); // top
                        break;
                }

                // The pen is created on each call and disposed here.
                pen.Dispose();
            }
        }
	}
}
