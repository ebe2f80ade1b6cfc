/*
 * A layered form whose Draw passes the canvas and rectangle to its owning container pane's
 * DrawShadow; with a null owner it paints nothing.
 */
using System.Drawing;

namespace ObroVik.Extensions
{
	/// <summary>
	/// OBDELIXFloatingShadowForm
	/// </summary>
	internal class OBDELIXFloatingShadowForm : OBDELIXLayeredForm
	{
		private ObdelixContainerPane owner = null;

		internal OBDELIXFloatingShadowForm(ObdelixContainerPane Owner)
		{
			owner = Owner;
    }

    internal override void Draw(Graphics canvas, Rectangle rect)
    {
      if (owner != null)
        owner.DrawShadow(canvas, rect);
		}
  }
}
