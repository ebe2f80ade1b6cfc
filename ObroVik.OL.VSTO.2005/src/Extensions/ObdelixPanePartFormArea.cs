/*
 * Represents the area where the hosted form sits. UpdateBounds derives a client rectangle from the
 * part's bounds, trims it for the region border or header according to the design, and passes it
 * to Owner.UpdateFormPosition. UpdateRegion later subtracts that same cached rectangle from a
 * region while the pane is not minimized. Paint only draws a one-pixel border around the bounds.
 * FindPart always returns null, so hit testing never lands on this part.
 */
namespace ObroVik.Extensions
{
    internal class ObdelixPanePartFormArea : ObdelixPanePart
    {
        /// <summary>
        /// Written only by UpdateBounds and read by ClientBounds and UpdateRegion. It stays empty
        /// until the first bounds update.
        /// </summary>
        private System.Drawing.Rectangle fClientBounds = new System.Drawing.Rectangle(0, 0, 0, 0);

        public ObdelixPanePartFormArea(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        internal System.Drawing.Rectangle ClientBounds
        {
            get
            {
                return fClientBounds;
            }
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            fEnableDrag = false;
        }

        /// <summary>
        /// Always returns null, so the cursor over the form area never selects this part or
        /// anything under it.
        /// </summary>
        internal override ObdelixPanePart FindPart(System.Drawing.Point ACursorPos)
        {
            // form part
            return null;
        }

        protected override void UpdateBounds()
        {
            int FRegionBorderSize = Owner.RegionBorderSize;
            // Starts from the full bounds. Each branch below only narrows the rectangle, and a
            // branch whose condition fails leaves it unchanged.
            fClientBounds = fBounds;

            if (Owner.NewDesign)
            {
                // In the new design, any nonzero border trims one pixel off the left, right and
                // bottom but leaves the top. Bounds from (0,0) to (100,50) become (1,0) to
                // (99,49).
                if (FRegionBorderSize > 0)
                    Utils.SetRect(ref fClientBounds, fBounds.Left + 1, fBounds.Top, fBounds.Right - 1, fBounds.Bottom - 1);
            }
            else
            {
                // In the old design, the border size is removed from every side. A border of 3 on
                // a 100×50 rectangle gives 94×44. With no border but a visible header, the top
                // pixel is dropped instead.
                if (FRegionBorderSize > 0)
                    fClientBounds.Inflate(-FRegionBorderSize, -FRegionBorderSize);
                else
                    if (Owner.IsHeaderVisible())
                {
                    fClientBounds.Height -= 1;
                    fClientBounds.Y += 1;
                }
            }
            // The trimmed rectangle is passed to the owner on every bounds update, so the hosted
            // form follows each relayout.
            Owner.UpdateFormPosition(fClientBounds);
        }

        internal override void UpdateRegion(System.Drawing.Region ARegion, int X, int Y)
        {
            // X and Y translate the client rectangle into the region's coordinates before it is
            // excluded. While the pane is minimized, or when the region is null, nothing is
            // excluded.
            if (!Owner.IsMinimizedState() && ARegion != null)
                ARegion.Exclude(new System.Drawing.Rectangle(fClientBounds.Left + X, fClientBounds.Top + Y, fClientBounds.Width, fClientBounds.Height));
        }

        internal override void Paint(System.Drawing.Graphics dc)
        {
            // The width and height are each reduced by 1 so that the one-pixel border lies inside
            // the bounds rather than one pixel past the right and bottom edges.
            Owner.DrawBorder(dc, new System.Drawing.Rectangle(fBounds.Left, fBounds.Top, fBounds.Width - 1, fBounds.Height - 1), 1);
        }
        #endregion
    }
}
