/*
 * Lays out one gallery item per pane item in a row or column, depending on the pane layout. Only
 * when there are no pane items is a single item made for the Obdelix control. CreateParts builds
 * the items, and UpdateBounds runs FitAndPlaceItems. That method disposes items from the front, up
 * to Owner.StartIndex of them, while the list is too long, then disposes items past the last one
 * that fits. It writes the number dropped from the front to Owner.fStartIndex and positions the
 * survivors. Removed items are disposed and stay gone until CreateParts runs again. Paint draws
 * each item with a 2-pixel separator between neighbours.
 */
namespace ObroVik.Extensions
{
    internal class ObdelixPanePartGalleryItems : ObdelixPanePart
    {
        /// <summary>
        /// The number of leading items dropped in the last fit. FitAndPlaceItems copies it to
        /// Owner.fStartIndex.
        /// </summary>
        private int fStartIndex;
        /// <summary>
        /// The index of the last item kept in the trimmed list. It is set to int.MaxValue before
        /// each fit.
        /// </summary>
        private int fEndIndex;

        public ObdelixPanePartGalleryItems(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region Layout
        /// <summary>
        /// Sums the space the parts need from AIndex to the end: RequiredWidth for each part, but
        /// DefaultWidth for the last. Interval gaps are not included. For example, three parts
        /// needing 40 each with a default of 20 give 40 + 40 + 20 = 100.
        /// </summary>
        private int RequiredWidthFromIndex(int AIndex)
        {
            int Result = 0;
            for (int I = AIndex; I < fParts.Count; I++)
            {
                var Part = (ObdelixPanePart)fParts[I];
                // The last part is found by comparing its own IndexOf result with Count - 1, not
                // by the loop index.
                bool LastItem = Part.IndexOf() == fParts.Count - 1;
                if (LastItem)
                    Result += Part.DefaultWidth;
                else
                    Result += Part.RequiredWidth;
            }
            return Result;
        }

        private void FitAndPlaceItems()
        {
            // Resets both markers on every layout pass. The start marker counts up from 0 as
            // leading items are dropped.
            fStartIndex = 0;
            fEndIndex = int.MaxValue;
            // The available length starts from Width and loses twice the offset for the layout's
            // axis: the height offset when vertical and the width offset when horizontal.
            int RequiredWidth = Width;
            switch (Owner.PaneLayout)
            {
                case ObdelixPaneLayout.plVertical:
                    RequiredWidth -= fBoundsOffsetHeight * 2;
                    break;
                case ObdelixPaneLayout.plHorizontal:
                    RequiredWidth -= fBoundsOffsetWidth * 2;
                    break;
            }
            int Size = RequiredWidthFromIndex(0);
            // Drops and disposes the first item while the total is still too long, but only until
            // Owner.StartIndex items have been dropped. With Owner.StartIndex 2, at most two items
            // go, however much space is still missing.
            while ((fStartIndex < Owner.StartIndex) && (fParts.Count > 0) && (Size > RequiredWidth))
            {
                fStartIndex++;
                ((ObdelixPanePart)fParts[0]).Dispose();
                fParts.RemoveAt(0);
                Size = RequiredWidthFromIndex(0);
            }
            Size = 0;
            ObdelixPanePart FItem;
            int FWidth;
            // A greedy fit. Each item adds its RequiredWidth plus the interval gap. At the first
            // item that overflows, its smaller DefaultWidth is tried, and it is kept as the last
            // item only if that fits; then the loop stops. Example with space 110, required 40,
            // default 20 and gap 2: after two items the size is 84, and 84 + 40 is too much but 84
            // + 20 = 104 fits, so fEndIndex becomes 2.
            for (int I = 0; I < fParts.Count; I++)
            {
                FItem = (ObdelixPanePart)fParts[I];
                FWidth = FItem.RequiredWidth;
                if (Size + FWidth > RequiredWidth)
                {
                    FWidth = FItem.DefaultWidth;
                    if (Size + FWidth <= RequiredWidth)
                    {
                        fEndIndex = I;
                    }
                    break;
                }
                Size += FWidth + fIntervalOffset;
                fEndIndex = I;
            }

            // Disposes and removes every item after fEndIndex, working from the tail.
            while ((fParts.Count > 0) && (fParts.Count - 1 > fEndIndex))
            {
                ((ObdelixPanePart)fParts[fParts.Count - 1]).Dispose();
                fParts.RemoveAt(fParts.Count - 1);
            }

            // Records on the owner how many leading items were dropped in this pass.
            Owner.fStartIndex = fStartIndex;

            // Placement starts at the top-left of the bounds, moved in by the offsets.
            int FXPos = fBounds.Left + fBoundsOffsetWidth;
            int FYPos = fBounds.Top + fBoundsOffsetHeight;
            if (fParts.Count > 0)
            {
                for (int I = 0; I < fParts.Count; I++)
                {
                    FItem = (ObdelixPanePart)fParts[I];
                    // The first out value is written into FHeight. The pair is used relative to
                    // the layout: FWidth is the size across the axis and FHeight the size along
                    // it. A horizontal layout swaps which rectangle side each one sets.
                    FItem.GetRequiredSize(out int FHeight, out FWidth);
                    System.Drawing.Rectangle FBounds = default;
                    switch (Owner.PaneLayout)
                    {
                        case ObdelixPaneLayout.plVertical:
                            // A stretching item fills the cross size minus the offsets. Any other
                            // item is centred. For example, bounds 30 wide and an item 20 wide
                            // give X = FXPos + 5.
                            if (FItem.fStretching)
                            {
                                FWidth = fBounds.Width - fBoundsOffsetWidth * 2;
                                FBounds.X = FXPos;
                            }
                            else
                                FBounds.X = FXPos + (fBounds.Width - FWidth) / 2;
                            FBounds.Y = FYPos;
                            FBounds.Width = FWidth;
                            // The new design gives each item its own length but clips it to the
                            // space left. The old design gives the last item all remaining space,
                            // so it stretches to the far edge.
                            if (Owner.NewDesign)
                            {
                                FBounds.Height = FHeight;
                                if (fBounds.Bottom - fBoundsOffsetHeight - FBounds.Top < FHeight)
                                    FBounds.Height = fBounds.Bottom - fBoundsOffsetHeight - FBounds.Top;
                            }
                            else
                            {
                                if (I == fParts.Count - 1)
                                    FBounds.Height = fBounds.Bottom - fBoundsOffsetHeight - FBounds.Top;
                                else
                                    FBounds.Height = FHeight;
                            }
                            // The cursor advances past an item only when the item has a positive
                            // length, so a zero or negative item does not move later items.
                            if (FBounds.Height > 0)
                                FYPos = FBounds.Bottom + fIntervalOffset;
                            break;
                        case ObdelixPaneLayout.plHorizontal:
                            FBounds.X = FXPos;
                            if (FItem.fStretching)
                            {
                                FWidth = fBounds.Height - fBoundsOffsetHeight * 2;
                                FBounds.Y = FYPos;
                            }
                            else
                                FBounds.Y = FYPos + (fBounds.Height - FWidth) / 2;
                            FBounds.Height = FWidth;
                            if (Owner.NewDesign)
                            {
                                FBounds.Width = FHeight;
                                if (fBounds.Right - fBoundsOffsetWidth - FBounds.Left < FHeight)
                                    FBounds.Width = fBounds.Right - fBoundsOffsetWidth - FBounds.Left;
                            }
                            else
                            {
                                if (I == fParts.Count - 1)
                                    FBounds.Width = fBounds.Right - fBoundsOffsetWidth - FBounds.Left;
                                else
                                    FBounds.Width = FHeight;
                            }
                            if (FBounds.Width > 0)
                                FXPos = FBounds.Right + fIntervalOffset;
                            break;
                    }
                    // Any item smaller than 17 pixels in either direction is removed and disposed,
                    // even if the fit above kept it. I-- makes the loop revisit the same index,
                    // which now holds the next item.
                    if (FBounds.Width < 17 || FBounds.Height < 17)
                    {
                        fParts.Remove(FItem);
                        FItem.Dispose();
                        I--;
                    }
                    else
                        FItem.Bounds = FBounds;
                }
            }
        }

        #endregion

        #region ObdelixPanePart class implementation

        /// <summary>
        /// Fitting and placement run on every bounds update. Each update may permanently drop items
        /// until CreateParts rebuilds them.
        /// </summary>
        protected override void UpdateBounds()
        {
            FitAndPlaceItems();
        }

        #endregion

        #region ObdelixPanePart class overrides

        /// <summary>
        /// The default width is the first child's default width plus twice the offset for the axis.
        /// With no children, the part's own fDefaultWidth is used. With offsets of 0 and a child
        /// default of 20, the result is 20.
        /// </summary>
        public override int DefaultWidth
        {
            get
            {
                int FResult = 0;
                if (fParts.Count > 0)
                {
                    if (Owner.PaneLayout == ObdelixPaneLayout.plVertical)
                        FResult = fBoundsOffsetHeight * 2 + Parts[0].DefaultWidth;
                    else
                        FResult = fBoundsOffsetWidth * 2 + Parts[0].DefaultWidth;
                }
                else
                    FResult = fDefaultWidth;
                return FResult;
            }
        }

        internal override void Initialize()
        {
            base.Initialize();
            fFloating = true;
            fStretching = true;
            SetBoundsOffset(0, 0);
            // The item height is tied to the header, 5 pixels shorter. A header height of 24 gives
            // 19.
            fDefaultHeight = Owner.HeaderHeight - 5;
            // The gap between items is 1 pixel in the new design and 2 in the old. The same value
            // is added per item during fitting and placement.
            if (Owner.NewDesign)
                fIntervalOffset = 1;
            else
                fIntervalOffset = 2;
        }

        /// <summary>
        /// Each pane item gets a gallery item with priority Count - I, so the first of three items
        /// gets priority 3 and the last gets 1. The item takes the form's handle and its index
        /// through IntCreateParts.
        /// </summary>
        protected override void CreateParts()
        {
            base.CreateParts();
            var FPaneItems = Owner.PaneItems;
            ObdelixContainerForm FForm;
            if (FPaneItems != null && FPaneItems.Count > 0)
            {
                for (int I = 0; I < FPaneItems.Count; I++)
                {
                    FForm = (ObdelixContainerForm)FPaneItems[I];
                    var FPart = AddPart(typeof(ObdelixPanePartGalleryItem), FPaneItems.Count - I) as ObdelixPanePartGalleryItem;
                    FPart.FormHandle = FForm.Param.FormHandle;
                    FPart.IntCreateParts(I);
                }
            }
            else
            {
                // With no pane items, a single item with priority 1 is created. It uses the
                // control's handle when a control exists, and IntPtr.Zero otherwise.
                var FPart = (ObdelixPanePartGalleryItem)AddPart(typeof(ObdelixPanePartGalleryItem), 1);
                FPart.FormHandle = System.IntPtr.Zero;
                if (Owner.ObdelixControl != null)
                    FPart.FormHandle = Owner.ObdelixControl.ObdelixHandle;
                FPart.IntCreateParts(0);
            }
        }

        internal override void Paint(System.Drawing.Graphics dc)
        {
            for (int I = 0; I < fParts.Count; I++)
            {
                var FPart = (ObdelixPanePart)fParts[I];
                FPart.Paint(dc);
                // A separator follows every item except the last. It is a 2-pixel strip starting
                // at the item's bottom edge in a vertical layout or its right edge in a horizontal
                // one.
                if (I < fParts.Count - 1)
                {
                    var FItemBounds = FPart.Bounds;
                    switch (Owner.PaneLayout)
                    {
                        case ObdelixPaneLayout.plVertical:
                            Utils.SetRect(ref FItemBounds, FItemBounds.Left, FItemBounds.Bottom, FItemBounds.Right, FItemBounds.Bottom + 2);
                            break;
                        case ObdelixPaneLayout.plHorizontal:
                            Utils.SetRect(ref FItemBounds, FItemBounds.Right, FItemBounds.Top, FItemBounds.Right + 2, FItemBounds.Bottom);
                            break;
                    }
                    Owner.DrawSeparator(dc, FItemBounds);
                }
            }
            base.Paint(dc);
        }
        #endregion
    }
}
