/*
 * Defines the back and next buttons that the navigate container creates, and a separator part.
 * Back and Next each call Owner.EnableScroll with a direction flag and report themselves disabled
 * when it returns false. A click calls the matching select action on the owner. The separator is a
 * thin stretching part that is 1 or 2 pixels wide depending on the design. It adjusts its
 * rectangle along the pane layout before the owner draws it.
 */
namespace ObroVik.Extensions
{
    internal class ObdelixPanePartBackButton : ObdelixPanePartButton
    {
        public ObdelixPanePartBackButton(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            fStretching = true;
            fEnableDrag = false;
            fPaneButton = ObdelixTaskPaneButton.Back;
            OnClick += new System.EventHandler(Owner.DoActionSelectBack);
        }

        /// <summary>
        /// Back passes false to EnableScroll and Next passes true. Each button is disabled exactly
        /// when the owner answers false for its direction.
        /// </summary>
        protected override bool Disabled()
        {
            return !Owner.EnableScroll(false);
        }
        #endregion
    }

    internal class ObdelixPanePartNextButton : ObdelixPanePartButton
    {
        public ObdelixPanePartNextButton(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            fStretching = true;
            fEnableDrag = false;
            fPaneButton = ObdelixTaskPaneButton.Next;
            OnClick += new System.EventHandler(Owner.DoActionSelectNext);
        }

        protected override bool Disabled()
        {
            return !Owner.EnableScroll(true);
        }
        #endregion
    }

    internal class ObdelixPanePartSeparator : ObdelixPanePart
    {
        public ObdelixPanePartSeparator(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            // Unlike the caption and gallery parts, the separator is not floating.
            fFloating = false;
            fStretching = true;
            // The new design uses a 1-pixel default width and the old design uses 2.
            if (Owner.NewDesign)
                fDefaultWidth = 1;
            else
                fDefaultWidth = 2;
        }

        internal override void Paint(System.Drawing.Graphics dc)
        {
            System.Drawing.Rectangle FRect;
            if (Owner.NewDesign)
            {
                FRect = fBounds;
                // The new design grows the rectangle by one pixel along the layout axis: height in
                // a vertical layout, width in a horizontal one.
                if (Owner.PaneLayout == ObdelixPaneLayout.plVertical)
                    FRect.Height += 1;
                else
                    FRect.Width += 1;
                Owner.DrawSeparator(dc, FRect);
            }
            else
            {
                FRect = fBounds;
                // The old design does the opposite. Inflate with -1 takes one pixel off each side
                // across the other axis, so a rectangle 10 wide becomes 8 wide before it is drawn.
                if (Owner.PaneLayout == ObdelixPaneLayout.plVertical)
                    FRect.Inflate(-1, 0);
                else
                    FRect.Inflate(0, -1);
                Owner.DrawSeparator(dc, FRect);
            }
        }
        #endregion
    }
}
