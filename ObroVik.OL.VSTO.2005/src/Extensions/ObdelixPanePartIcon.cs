/*
 * Draws the owner's task icon, at the size the owner reports, after the base paint. It reports
 * itself disabled whenever Owner.EnableIcon(-1) returns false.
 */
namespace ObroVik.Extensions
{
    internal class ObdelixPanePartIcon : ObdelixPanePart
    {
        public ObdelixPanePartIcon(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        internal override void Initialize()
        {
            base.Initialize();
            fBoundsOffsetWidth = 0;
            fDefaultWidth = Owner.TaskIconWidth;
            fDefaultHeight = Owner.TaskIconHeight;
        }

        protected override bool Disabled()
        {
            return !Owner.EnableIcon(-1);
        }

        internal override void Paint(System.Drawing.Graphics dc)
        {
            base.Paint(dc);
            Owner.DrawIcon(dc, fBounds);
        }
    }
}
