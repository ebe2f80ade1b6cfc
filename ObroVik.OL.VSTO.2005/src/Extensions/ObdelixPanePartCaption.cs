/*
 * A stretching, floating part with a default width of 0 that paints Owner.TaskCaption inside its
 * bounds, using the part's current state.
 */
namespace ObroVik.Extensions
{
    internal class ObdelixPanePartCaption : ObdelixPanePart
    {
        public ObdelixPanePartCaption(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            fStretching = true;
            fBoundsOffsetWidth = 0;
            fDefaultWidth = 0;
            fFloating = true;
        }

        internal override void Paint(System.Drawing.Graphics dc)
        {
            base.Paint(dc);
            System.Drawing.Rectangle FRect;
            // Drawing is skipped when the width minus both side offsets is not positive. For
            // example, with width 6 and offset 3, nothing is drawn.
            if (Bounds.Width - fBoundsOffsetWidth * 2 > 0)
            {
                FRect = Bounds;
                // Only X is moved; the width is kept. This means the right edge also shifts by
                // fBoundsOffsetWidth, which is 0 as set in Initialize.
                FRect.X = FRect.Left + fBoundsOffsetWidth;
                Owner.DrawPaneText(dc, FRect, Owner.TaskCaption, fState);
            }
        }
        #endregion
    }
}
