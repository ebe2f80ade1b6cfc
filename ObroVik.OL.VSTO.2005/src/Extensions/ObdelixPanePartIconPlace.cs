/*
 * A stretching holder with bounds offsets of 4 and 0 that contains a single icon part with
 * priority 0.
 */
namespace ObroVik.Extensions
{
    internal class ObdelixPanePartIconPlace : ObdelixPanePart
    {
        public ObdelixPanePartIconPlace(ObdelixContainerPane AOwner, ObdelixPanePart AParent, int APriority)
            : base(AOwner, AParent, APriority)
        {
        }

        internal override void Initialize()
        {
            base.Initialize();
            fStretching = true;
            SetBoundsOffset(4, 0);
        }

        protected override void CreateParts()
        {
            base.CreateParts();
            AddPart(typeof(ObdelixPanePartIcon), 0);
        }
    }
}
