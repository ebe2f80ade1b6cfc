/*
 * The root part that divides the pane into a header, a splitter and a form area. CreateParts
 * decides from the owner's state which of the three exist and keeps a reference to each in a
 * field. UpdateBounds takes the bounds inset by PaneOffset, cuts them into rectangles by
 * FormLayout and by hidden or minimized state, and assigns each rectangle to a child that exists.
 * Paint may draw a shadow first, then paints the header, splitter and form area in that order.
 * DeleteParts clears the fields along with the children, so no reference to a disposed part stays
 * behind.
 */
namespace ObroVik.Extensions
{
    internal class ObdelixPanePartMain : ObdelixPanePart
    {
        /// <summary>
        /// These three fields are null whenever the matching part was not created by the last
        /// CreateParts. Every later use checks for null.
        /// </summary>
        private ObdelixPanePart fFormAreaPart = null;
        private ObdelixPanePart fSplitterPart = null;
        private ObdelixPanePart fHeaderPart = null;

        public ObdelixPanePartMain(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            fDefaultWidth = 0;
            fDefaultHeight = 0;
            fBoundsOffsetWidth = 0;
            fBoundsOffsetHeight = 0;
            fIntervalOffset = 0;
        }

        protected override void CreateParts()
        {
            base.CreateParts();
            // The fields are cleared before rebuilding so that a part left out this time cannot
            // still be reached through an old reference.
            fFormAreaPart = null;
            fSplitterPart = null;
            fHeaderPart = null;
            // A hidden pane has only a splitter, with no header or form area.
            if (Owner.IsHiddenState())
            {
                fSplitterPart = new ObdelixPanePartSplitter(Owner, this, 0);
                AddPart(fSplitterPart);
            }
            else
            {
                if (Owner.IsHeaderVisible())
                {
                    // Enabling the minimize region selects the newer header; otherwise the older
                    // header is used. Both get priority 1.
                    if (Owner.EnableMinimizeRegion())
                        fHeaderPart = new ObdelixPanePartHeader(Owner, this, 1);
                    else
                        fHeaderPart = new ObdelixPanePartHeaderOlder(Owner, this, 1);
                    AddPart(fHeaderPart);
                }
                if (Owner.IsSplitterVisible())
                {
                    fSplitterPart = new ObdelixPanePartSplitter(Owner, this, 0);
                    AddPart(fSplitterPart);
                }
                // The form area exists only when the pane is neither minimized nor in client
                // layout.
                if (!Owner.IsMinimizedState() &&
                    !Owner.IsClientLayout())
                {
                    fFormAreaPart = new ObdelixPanePartFormArea(Owner, this, 2);
                    AddPart(fFormAreaPart);
                }
            }
        }

        protected override void DeleteParts()
        {
            base.DeleteParts();
            fFormAreaPart = null;
            fSplitterPart = null;
            fHeaderPart = null;
        }

        protected override void UpdateBounds()
        {
            OBDELIXWindowLayout FLayout;
            OBDELIXRect FOffset;
            int FSplitterDepth;
            int FHeaderHeight;
            System.Drawing.Rectangle FFormAreaRect;
            System.Drawing.Rectangle FHeaderRect;

            FLayout = Owner.FormLayout;
            FOffset = Owner.PaneOffset;
            // A minimized pane uses a fixed 4-pixel splitter. The expanded branch replaces this
            // with SplitterDepth.Normal.
            FSplitterDepth = 4;
            FHeaderHeight = 0;
            // When the header is hidden, its height stays 0. The header rectangle then collapses
            // and the form area is not pushed down.
            if (Owner.IsHeaderVisible())
                FHeaderHeight = Owner.HeaderHeight;
            // All three rectangles start as the bounds inset by PaneOffset on each side. Bounds
            // (0,0,200,300) with an offset of 2 on every side give (2,2,196,296).
            FFormAreaRect = new System.Drawing.Rectangle(fBounds.Left + FOffset.Left, fBounds.Top + FOffset.Top, fBounds.Width - (FOffset.Left + FOffset.Right), fBounds.Height - (FOffset.Top + FOffset.Bottom));
            FHeaderRect = FFormAreaRect;
            System.Drawing.Rectangle FSplitterRect = FFormAreaRect;

            // When hidden, all three rectangles stay equal to the inset rectangle. Only the
            // splitter exists, so it fills the whole area.
            if (Owner.IsHiddenState())
            {
            }
            else if (Owner.IsMinimizedState())
            {
                // When minimized, the header is a strip HeaderHeight deep along the layout edge.
                // Floating layouts add a 4-pixel splitter beside it. For Left with a header height
                // of 24, the header covers X to X+24 and the splitter starts at X+24 and is 4
                // wide. Right and Bottom put the splitter first and shift the header past it. Dock
                // layouts move only the header; DockRight and DockBottom pin it to the far edge.
                switch (FLayout)
                {
                    case OBDELIXWindowLayout.Left:
                        FHeaderRect.Width = FHeaderHeight;
                        FSplitterRect.X = FHeaderRect.Right;
                        FSplitterRect.Width = FSplitterDepth;
                        break;
                    case OBDELIXWindowLayout.Right:
                        FHeaderRect.X += FSplitterDepth;
                        FHeaderRect.Width = FHeaderHeight;
                        FSplitterRect.Width = FSplitterDepth;
                        break;
                    case OBDELIXWindowLayout.Top:
                        FHeaderRect.Height = FHeaderHeight;
                        FSplitterRect.Y = FHeaderRect.Bottom;
                        FSplitterRect.Height = FSplitterDepth;
                        break;
                    case OBDELIXWindowLayout.Bottom:
                        FHeaderRect.Y += FSplitterDepth;
                        FHeaderRect.Height = FHeaderHeight;
                        FSplitterRect.Height = FSplitterDepth;
                        break;
                    case OBDELIXWindowLayout.DockLeft:
                        FHeaderRect.Width = FHeaderHeight;
                        break;
                    case OBDELIXWindowLayout.DockRight:
                        FHeaderRect.X = FHeaderRect.Right - FHeaderHeight;
                        FHeaderRect.Width = FHeaderHeight;
                        break;
                    case OBDELIXWindowLayout.DockTop:
                        FHeaderRect.Height = FHeaderHeight;
                        break;
                    case OBDELIXWindowLayout.DockBottom:
                        FHeaderRect.Y = FHeaderRect.Bottom - FHeaderHeight;
                        FHeaderRect.Height = FHeaderHeight;
                        break;
                }
            }
            else // not minimize
            {
                FSplitterDepth = Owner.SplitterDepth.Normal;
                switch (FLayout)
                {
                    // With client layout and a border, there is no form area. The header sits on
                    // top and the splitter is a strip along the bottom. Otherwise, the form area
                    // starts below the header.
                    case OBDELIXWindowLayout.Client:
                        if (Owner.IsClientLayout()) // Client + border
                        {
                            FHeaderRect.Height = FHeaderHeight;
                            FSplitterRect.Y = FSplitterRect.Bottom - FSplitterDepth;
                            FSplitterRect.Height = FSplitterDepth;
                        }
                        else
                        {
                            FHeaderRect.Height = FHeaderHeight;
                            FFormAreaRect.Height -= FHeaderHeight;
                            FFormAreaRect.Y += FHeaderHeight;
                        }
                        break;
                    // The header width is reduced by (depth - offset.Right), because the compound
                    // assignment subtracts the whole difference. A depth of 6 with a right offset
                    // of 2 makes it 4 narrower. The form area sits below the header and shares its
                    // right edge.
                    case OBDELIXWindowLayout.DockLeft:
                        FHeaderRect.Height = FHeaderHeight;
                        FHeaderRect.Width -= FSplitterDepth - FOffset.Right;
                        FFormAreaRect = System.Drawing.Rectangle.FromLTRB(FFormAreaRect.Left, FFormAreaRect.Y + FHeaderHeight, FHeaderRect.Right, FFormAreaRect.Bottom);
                        break;
                    // The header spans the full width. The form area's bottom is raised by the
                    // depth minus the bottom offset.
                    case OBDELIXWindowLayout.DockTop:
                        FHeaderRect.Height = FHeaderHeight;
                        FFormAreaRect = System.Drawing.Rectangle.FromLTRB(FFormAreaRect.Left, FFormAreaRect.Y + FHeaderHeight, FHeaderRect.Right, FFormAreaRect.Bottom - (FSplitterDepth - FOffset.Bottom));
                        break;
                    // The header's left edge moves right by the depth minus the left offset. The
                    // form area sits under the header with the same horizontal extent.
                    case OBDELIXWindowLayout.DockRight:
                        FHeaderRect = System.Drawing.Rectangle.FromLTRB(FHeaderRect.Left + (FSplitterDepth - FOffset.Left), FHeaderRect.Top, FHeaderRect.Right, FHeaderRect.Top + FHeaderHeight);
                        FFormAreaRect = System.Drawing.Rectangle.FromLTRB(FHeaderRect.Left, FFormAreaRect.Y + FHeaderHeight, FHeaderRect.Right, FFormAreaRect.Bottom);
                        break;
                    // The header drops by the depth minus the top offset. The form area starts
                    // below that gap plus the header.
                    case OBDELIXWindowLayout.DockBottom:
                        FHeaderRect = new System.Drawing.Rectangle(FHeaderRect.Left, FHeaderRect.Top + (FSplitterDepth - FOffset.Top), FHeaderRect.Width, FHeaderHeight);
                        FFormAreaRect = System.Drawing.Rectangle.FromLTRB(FHeaderRect.Left, FFormAreaRect.Y + (FSplitterDepth - FOffset.Top) + FHeaderHeight, FHeaderRect.Right, FFormAreaRect.Bottom);
                        break;
                    // The splitter is a strip along the right edge, and both the header and the
                    // form area lose its depth. With a width of 200 and a depth of 5, they are 195
                    // wide and the splitter starts at X+195.
                    case OBDELIXWindowLayout.Left:
                        FHeaderRect.Width -= FSplitterDepth;
                        FHeaderRect.Height = FHeaderHeight;
                        FFormAreaRect.Height -= FHeaderHeight;
                        FFormAreaRect.Y += FHeaderHeight;
                        FFormAreaRect.Width -= FSplitterDepth;
                        FSplitterRect.X = FSplitterRect.Right - FSplitterDepth;
                        FSplitterRect.Width = FSplitterDepth;
                        break;
                    // Mirrors Left: the splitter stays at the left edge, and the header and form
                    // area shift right by its depth.
                    case OBDELIXWindowLayout.Right:
                        FHeaderRect.Width -= FSplitterDepth;
                        FHeaderRect.X += FSplitterDepth;
                        FHeaderRect.Height = FHeaderHeight;
                        FFormAreaRect.Height -= FHeaderHeight;
                        FFormAreaRect.Y += FHeaderHeight;
                        FFormAreaRect.Width -= FSplitterDepth;
                        FFormAreaRect.X += FSplitterDepth;
                        FSplitterRect.Width = FSplitterDepth;
                        break;
                    // The splitter is a strip along the bottom. The form area loses the header
                    // height at the top and the splitter depth at the bottom.
                    case OBDELIXWindowLayout.Top:
                        FHeaderRect.Height = FHeaderHeight;
                        FFormAreaRect.Height -= FHeaderHeight + FSplitterDepth;
                        FFormAreaRect.Y += FHeaderHeight;
                        FSplitterRect.Y = FSplitterRect.Bottom - FSplitterDepth;
                        FSplitterRect.Height = FSplitterDepth;
                        break;
                    // The splitter is at the top, the header sits just below it, and the form area
                    // begins below both.
                    case OBDELIXWindowLayout.Bottom:
                        FSplitterRect.Height = FSplitterDepth;
                        FHeaderRect.Y = FHeaderRect.Top + FSplitterDepth;
                        FHeaderRect.Height = FHeaderHeight;
                        FFormAreaRect.Height -= FSplitterDepth + FHeaderHeight;
                        FFormAreaRect.Y += FSplitterDepth + FHeaderHeight;
                        break;
                }
            }
            // Rectangles are assigned only to parts that exist. A rectangle computed for a missing
            // part is discarded.
            if (fFormAreaPart != null)
                fFormAreaPart.Bounds = FFormAreaRect;
            if (fHeaderPart != null)
                fHeaderPart.Bounds = FHeaderRect;
            if (fSplitterPart != null)
                fSplitterPart.Bounds = FSplitterRect;
        }

        internal override void Paint(System.Drawing.Graphics dc)
        {
            // In the new design with a dock layout, a shadow is drawn first. Its rectangle runs
            // from the header's top to the form area's bottom, or uses the form area alone when
            // there is no header, and is grown by 4 pixels on every side. A header (10,10,100,20)
            // over a form area ending at 200 gives (6,6,108,198).
            if (Owner.NewDesign && Owner.IsDockLayout())
            {
                OBDELIXRect FOffset = Owner.PaneOffset;
                System.Drawing.Rectangle FPaneHeaderRect = System.Drawing.Rectangle.Empty;
                if (fHeaderPart != null)
                    FPaneHeaderRect = fHeaderPart.fBounds;
                else if (fFormAreaPart != null)
                    FPaneHeaderRect = fFormAreaPart.fBounds;
                int FPaneHeaderBottom = FPaneHeaderRect.Bottom;
                if (fFormAreaPart != null)
                    FPaneHeaderBottom = fFormAreaPart.fBounds.Bottom;
                System.Drawing.Rectangle FPaneRect = System.Drawing.Rectangle.FromLTRB(FPaneHeaderRect.Left, FPaneHeaderRect.Top, FPaneHeaderRect.Right, FPaneHeaderBottom);
                FPaneRect.Inflate(4, 4);
                Owner.DrawShadow(dc, FPaneRect, ObdelixSkinPartKind.Shadow);
            }
            // The parts are painted in a fixed order, header then splitter then form area, so each
            // later part paints over any overlap.
            if (fHeaderPart != null)
                fHeaderPart.Paint(dc);
            if (fSplitterPart != null)
                fSplitterPart.Paint(dc);
            if (fFormAreaPart != null)
                fFormAreaPart.Paint(dc);
        }
        #endregion
    }
}
