/*
 * The header used when the owner enables the minimize region. CreateParts chooses children by
 * minimized state and pane layout. When minimized, the header holds the gallery and an optional
 * minimize button. When expanded, it holds the navigation buttons, the menu and caption, and the
 * close and minimize buttons, with new-design separators between them. Paint fills the pane
 * background before the base paints the children. GetHighlightPart returns the header itself
 * unless the pane is minimized.
 */
namespace ObroVik.Extensions
{
    internal class ObdelixPanePartHeader : ObdelixPanePart
    {
        public ObdelixPanePartHeader(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            // The bounds offsets come from the skin's header offset rather than fixed numbers.
            System.Drawing.Point FOffset = Owner.GetSkinPartOffset(ObdelixSkinPartKind.Header);
            SetBoundsOffset(FOffset.X, FOffset.Y);
            // Children are laid out with no gap between them.
            fIntervalOffset = 0;
        }

        protected override void CreateParts()
        {
            base.CreateParts();
            bool FSeparatorEnable = Owner.EnableSeparator();
            // When minimized, only the gallery and an optional minimize button with its separator
            // are created. The vertical branch adds the button, then the separator, then the
            // gallery, and the horizontal branch adds them in reverse. Priorities are the same in
            // both (button 2, separator 1, gallery 0).
            if (Owner.IsMinimizedState())
            {
                switch (Owner.PaneLayout)
                {
                    case ObdelixPaneLayout.plVertical:
                        if (Owner.EnableMinimizeButton())
                        {
                            AddPart(typeof(ObdelixPanePartMinimizeButton), 2);
                            if (FSeparatorEnable)
                                AddPart(typeof(ObdelixPanePartSeparator), 1);
                        }
                        AddPart(typeof(ObdelixPanePartGallery), 0);
                        break;
                    case ObdelixPaneLayout.plHorizontal:
                        AddPart(typeof(ObdelixPanePartGallery), 0);
                        if (Owner.EnableMinimizeButton())
                        {
                            if (FSeparatorEnable)
                                AddPart(typeof(ObdelixPanePartSeparator), 1);
                            AddPart(typeof(ObdelixPanePartMinimizeButton), 2);
                        }
                        break;
                }
            }
            else
            {
                // Expanded priorities: navigation 0, close 1, minimize 2, menu and caption 3.
                // Separators 4, 5 and 6 appear only in the new design when the owner enables
                // separators. They are added after the navigation buttons and before the close and
                // minimize buttons.
                if (Owner.EnableNavigation())
                {
                    AddPart(typeof(ObdelixPanePartNavigateButtons), 0);
                    if (Owner.NewDesign && FSeparatorEnable) AddPart(typeof(ObdelixPanePartSeparator), 4);
                }
                AddPart(typeof(ObdelixPanePartMenuAndCaptionEx), 3);
                if (Owner.EnableClose())
                {
                    if (Owner.NewDesign && FSeparatorEnable) AddPart(typeof(ObdelixPanePartSeparator), 5);
                    AddPart(typeof(ObdelixPanePartCloseButton), 1);
                }
                if (Owner.EnableMinimizeButton())
                {
                    if (Owner.NewDesign && FSeparatorEnable) AddPart(typeof(ObdelixPanePartSeparator), 6);
                    AddPart(typeof(ObdelixPanePartMinimizeButton), 2);
                }
            }
        }

        internal override void Paint(System.Drawing.Graphics dc)
        {
            Owner.DrawPane(dc, fBounds);
            base.Paint(dc);
        }

        /// <summary>
        /// An expanded header highlights as one whole part. A minimized header lets the base search
        /// its children for the given form handle.
        /// </summary>
        internal override ObdelixPanePart GetHighlightPart(System.IntPtr formHandle)
        {
            if (Owner.IsMinimizedState())
            {
                return base.GetHighlightPart(formHandle);
            }
            return this;
        }
        #endregion
    }
}
