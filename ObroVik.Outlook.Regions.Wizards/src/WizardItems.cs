/*
 * Items the region wizard tells apart, numbered from zero in the order declared.
 */
namespace ObroVik
{
    #region RegionWizard

    public enum WizardItems
    {
        Explorer = 0,
        Inspector = 1,
        Properties = 2
    }

    #endregion
}
