/*
 * Provides a half-transparent layered overlay whose picture is painted by the container pane it
 * was built with.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Extensions
{
	internal class ObdelixSplitterFrame : OBDELIXLayeredForm
	{
		private ObdelixContainerPane pane = null;
		
		internal ObdelixSplitterFrame(ObdelixContainerPane containerPane):base()
		{
			this.pane = containerPane;
		}

		public override byte Alpha 
        { 
            // 127 of 255 makes the whole frame about half opaque.
            get{ return 127; }//0x7F
        }

		internal override void Draw(Graphics canvas, Rectangle rect)
		{
			// Without a pane, the bitmap stays fully transparent.
			if (this.pane != null)
                this.pane.DrawFrameSplitter(canvas, rect);
		}
	}
}
