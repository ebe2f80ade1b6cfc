/*
 * Implements the splitter strip and its optional hide button. The splitter chooses a resize cursor
 * by layout on hover, starts a splitter ruler on mouse down, and hides the pane on double click,
 * but only when the button exists. The button also hides the pane when clicked. It is a 36-pixel
 * strip centred on the splitter, or covers the whole splitter while the pane is hidden. FindPart
 * gives the button priority, with one pixel of slack around it, before falling back to the
 * splitter itself.
 */
namespace ObroVik.Extensions
{
    internal class ObdelixPanePartSplitterButton : ObdelixPanePart
    {
        public ObdelixPanePartSplitterButton(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            fEnableDrag = false;
            // Clicking the button calls the same hide action as double-clicking the splitter.
            OnClick += new System.EventHandler(Owner.DoActionHide);
        }

        internal override void Paint(System.Drawing.Graphics dc)
        {
            Owner.DrawSplitterButton(dc, fBounds, fState);
        }

        internal override void DoMouseHover(object Sender, int Param, System.Drawing.Point MousePt)
        {
            base.DoMouseHover(Sender, Param, MousePt);
            // Only when Param equals 512 does the button reset the cursor, to the default rather
            // than to the splitter's layout-based resize cursor.
            if (Param == 512)
                Owner.SetMouseCursor(System.Windows.Forms.Cursors.Default);
        }
        #endregion
    }

    internal class ObdelixPanePartSplitter : ObdelixPanePart
    {
        /// <summary>
        /// Null when CreateParts made no button. FindPart, the double-click handler and
        /// UpdateBounds all test it.
        /// </summary>
        private ObdelixPanePartSplitterButton fSplitterButton = null;

        public ObdelixPanePartSplitter(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            fEnableDrag = false;
            // The double-click hide action depends on DoMouseDblClick below, which calls the base
            // only when a button exists.
            OnDblClick += new System.EventHandler(Owner.DoActionHide);
        }

        protected override void CreateParts()
        {
            base.CreateParts();
            fSplitterButton = null;
            // A button is made only when the pane is not minimized and either the owner shows the
            // split button or the pane is hidden.
            if (!Owner.IsMinimizedState())
            {
                if (Owner.IsSplitButtonVisible() || Owner.IsHiddenState())
                {
                    fSplitterButton = new ObdelixPanePartSplitterButton(Owner, this, 0);
                    AddPart(fSplitterButton);
                }
            }
        }

        protected override void DeleteParts()
        {
            base.DeleteParts();
            fSplitterButton = null;
        }

        /// <summary>
        /// The button's bounds are grown by one pixel on each side before the hit test, so a 36×6
        /// button answers over a 38×8 area. Outside that, the splitter answers over its own bounds;
        /// otherwise the result is null.
        /// </summary>
        internal override ObdelixPanePart FindPart(System.Drawing.Point ACursorPos)
        {
            ObdelixPanePart Result = null;
            if (fSplitterButton != null)
            {
                System.Drawing.Rectangle FButtonBounds = fSplitterButton.Bounds;
                FButtonBounds.Inflate(1, 1);
                if (FButtonBounds.Contains(ACursorPos))
                    Result = fSplitterButton;
            }
            if (Result == null)
                if (fBounds.Contains(ACursorPos))
                    Result = this;
            return Result;
        }

        internal override ObdelixTaskPaneButtonState State
        {
            get
            {
                return base.State;
            }
            set
            {
                // The setter acts only on a real change. A return to isUp resets the cursor to the
                // default.
                if (fState != value)
                {
                    fState = value;
                    if (fState == ObdelixTaskPaneButtonState.isUp)
                        Owner.SetMouseCursor(System.Windows.Forms.Cursors.Default);
                }
            }
        }

        internal override void DoMouseHover(object Sender, int Param, System.Drawing.Point MousePt)
        {
            base.DoMouseHover(Sender, Param, MousePt);
            // Only for Param 512: Left and Right layouts show VSplit, Top and Bottom show HSplit,
            // and every other layout keeps the default cursor.
            if (Param == 512)
            {
                System.Windows.Forms.Cursor FCursor = System.Windows.Forms.Cursors.Default;
                switch (Owner.FormLayout)
                {
                    case OBDELIXWindowLayout.Left:
                    case OBDELIXWindowLayout.Right:
                        FCursor = System.Windows.Forms.Cursors.VSplit;
                        break;
                    case OBDELIXWindowLayout.Top:
                    case OBDELIXWindowLayout.Bottom:
                        FCursor = System.Windows.Forms.Cursors.HSplit;
                        break;
                }
                Owner.SetMouseCursor(FCursor);
            }
        }

        internal override void DoMouseDown(object Sender, int Param, System.Drawing.Point MousePt)
        {
            base.DoMouseDown(Sender, Param, MousePt);
            // The ruler is created from the splitter's current bounds after the base handling of
            // the press.
            Owner.CreateSplitterRuler(fBounds);
        }

        internal override void DoMouseDblClick(object Sender, int Param, System.Drawing.Point MousePt)
        {
            if (fSplitterButton != null)
                base.DoMouseDblClick(Sender, Param, MousePt);
        }

        /// <summary>
        /// In the hidden state, the button fills the splitter. Otherwise, it is 36 pixels long,
        /// centred on the splitter, and as deep as SplitterDepth.Normal. A Left splitter 300 tall
        /// gets Y = 150 - 18 = 132, covering 132 to 168. Other layouts get an empty rectangle at
        /// the splitter's origin. The rectangle is built relative to the splitter and then moved by
        /// its Left and Top.
        /// </summary>
        protected override void UpdateBounds()
        {
            if (fSplitterButton != null)
            {
                System.Drawing.Rectangle FRect;
                if (Owner.IsHiddenState())
                    FRect = fBounds;
                else
                {
                    int FWidth = fBounds.Width;
                    int FHeight = fBounds.Height;
                    switch (Owner.FormLayout)
                    {
                        case OBDELIXWindowLayout.Left:
                        case OBDELIXWindowLayout.Right:
                            FRect = new System.Drawing.Rectangle(0, FHeight / 2 - 18, Owner.SplitterDepth.Normal, 36);
                            break;
                        case OBDELIXWindowLayout.Top:
                        case OBDELIXWindowLayout.Bottom:
                            FRect = new System.Drawing.Rectangle(FWidth / 2 - 18, 0, 36, Owner.SplitterDepth.Normal);
                            break;
                        default:
                            FRect = new System.Drawing.Rectangle(0, 0, 0, 0);
                            break;
                    }
                    FRect.X += fBounds.Left;
                    FRect.Y += fBounds.Top;
                }
                fSplitterButton.Bounds = FRect;
            }
        }

        internal override void Paint(System.Drawing.Graphics dc)
        {
            // The splitter strip is drawn first, and then the button on top of it.
            Owner.DrawSplitter(dc, fBounds);
            if (fSplitterButton != null)
                fSplitterButton.Paint(dc);
        }
        #endregion
    }
}
