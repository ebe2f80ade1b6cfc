/*
 * The header used when the owner does not enable the minimize region. It holds a caption, optional
 * navigation, a menu and an optional close button, and paints the pane background before its
 * children. With navigation and the default preset, the caption and menu button are separate
 * parts. With other presets, one combined menu-and-caption part is used. Without navigation, only
 * the caption is shown.
 */
namespace ObroVik.Extensions
{
    internal class ObdelixPanePartHeaderOlder : ObdelixPanePart
    {
        public ObdelixPanePartHeaderOlder(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        #region ObdelixPanePart class overrides
        internal override void Initialize()
        {
            base.Initialize();
        }

        protected override void CreateParts()
        {
            base.CreateParts();
            // Priorities: close 0, navigation 1, caption or combined part 3, menu button 4.
            if (Owner.EnableNavigation())
            {
                AddPart(typeof(ObdelixPanePartNavigateButtons), 1);
                if (Owner.Preset == ObdelixTaskPanePreset.tpsDefault)
                {
                    AddPart(typeof(ObdelixPanePartCaption), 3);
                    AddPart(typeof(ObdelixPanePartMenuButton), 4);
                }
                else
                    AddPart(typeof(ObdelixPanePartMenuAndCaption), 3);
            }
            else
                AddPart(typeof(ObdelixPanePartCaption), 3);
            if (Owner.EnableClose())
                AddPart(typeof(ObdelixPanePartCloseButton), 0);
        }

        internal override void Paint(System.Drawing.Graphics dc)
        {
            Owner.DrawPane(dc, fBounds);
            base.Paint(dc);
        }
        #endregion
    }
}
