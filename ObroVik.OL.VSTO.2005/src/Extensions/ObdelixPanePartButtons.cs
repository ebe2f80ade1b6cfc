/*
 * Defines the header buttons for close, menu and minimize, plus a container that holds the back
 * and next buttons. Each Initialize calls the base first and then adjusts the layout flags. It
 * then picks the ObdelixTaskPaneButton glyph and hooks OnClick to an action method on the owning
 * pane, so a click runs that pane action. The minimize button also paints itself. When the old
 * design is active, it shifts its glyph index by the form layout and by whether the pane is
 * minimized.
 */
namespace ObroVik.Extensions
{
    internal class ObdelixPanePartCloseButton : ObdelixPanePartButton
    {
        public ObdelixPanePartCloseButton(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            fStretching = true;
            fEnableDrag = false;
            // The glyph kind is stored here and is read back when the button is drawn.
            fPaneButton = ObdelixTaskPaneButton.Close;
            OnClick += new System.EventHandler(Owner.DoActionCloseForm);
        }
        #endregion
    }

    internal class ObdelixPanePartNavigateButtons : ObdelixPanePart
    {
        public ObdelixPanePartNavigateButtons(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            fStretching = true;
            fBoundsOffsetWidth = 0;
        }

        protected override void CreateParts()
        {
            base.CreateParts();
            // Back gets priority 0 and Next gets priority 1. These are the only two children of
            // this container.
            AddPart(typeof(ObdelixPanePartBackButton), 0);
            AddPart(typeof(ObdelixPanePartNextButton), 1);
        }
        #endregion
    }

    internal class ObdelixPanePartMenuButton : ObdelixPanePartButton
    {
        public ObdelixPanePartMenuButton(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            fPaneButton = ObdelixTaskPaneButton.Menu;
            OnClick += new System.EventHandler(Owner.DoActionMenuOpen);
        }
        #endregion
    }

    internal class ObdelixPanePartMinimizeButton : ObdelixPanePartButton
    {
        public ObdelixPanePartMinimizeButton(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
            fEnableDrag = false;
            fStretching = true;
            fPaneButton = ObdelixTaskPaneButton.Minimize;
            // The owner fills fDefaultWidth and fDefaultHeight through the ref arguments, so the
            // minimize button's size comes from the owner and not from the base defaults.
            Owner.GetButtonSize(ObdelixTaskPaneButton.Minimize, ref fDefaultWidth, ref fDefaultHeight);
            OnClick += new System.EventHandler(Owner.DoActionMinimize);
        }

        internal override void Paint(System.Drawing.Graphics dc)
        {
            // The enum is copied into an int so the old-design branch can add an offset to it and
            // select a neighbouring glyph index.
            int FPaneButton = (int)fPaneButton;
            // The new design draws with the unmodified index and ignores layout and minimized
            // state.
            if (Owner.NewDesign)
                Owner.DrawButtonMinimize(dc, fBounds, FPaneButton, State, 1f);
            else
            {
                OBDELIXWindowLayout FLayout;
                // While minimized, Left and DockLeft add 1, Bottom and DockBottom add 2, and Top
                // and DockTop add 3. Right, DockRight and Client keep the base index. For example,
                // a minimized pane docked at the top draws with base + 3.
                if (Owner.IsMinimizedState())
                {
                    FLayout = Owner.FormLayout;
                    switch (FLayout)
                    {
                        case OBDELIXWindowLayout.Left:
                        case OBDELIXWindowLayout.DockLeft:
                            FPaneButton++;
                            break;
                        case OBDELIXWindowLayout.Top:
                        case OBDELIXWindowLayout.DockTop:
                            FPaneButton += 3;
                            break;
                        case OBDELIXWindowLayout.Bottom:
                        case OBDELIXWindowLayout.DockBottom:
                            FPaneButton += 2;
                            break;
                    }
                }
                else
                {
                    // While expanded, the mapping differs. Right and DockRight add 1, Top and
                    // DockTop add 2, and Bottom and DockBottom add 3, while Left keeps the base
                    // index. So a Left pane uses base + 1 when minimized but base + 0 when
                    // expanded.
                    FLayout = Owner.FormLayout;
                    switch (FLayout)
                    {
                        case OBDELIXWindowLayout.Right:
                        case OBDELIXWindowLayout.DockRight:
                            FPaneButton += 1;
                            break;
                        case OBDELIXWindowLayout.Top:
                        case OBDELIXWindowLayout.DockTop:
                            FPaneButton += 2;
                            break;
                        case OBDELIXWindowLayout.Bottom:
                        case OBDELIXWindowLayout.DockBottom:
                            FPaneButton += 3;
                            break;
                        default:
                            break;
                    }
                }
                Owner.DrawButtonMinimize(dc, fBounds, FPaneButton, State, 1f);
            }
        }
        #endregion
    }
}
