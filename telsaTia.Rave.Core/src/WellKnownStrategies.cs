namespace telsaTia.Rave.Core
{
    /// <summary>
    /// Well known strategies.
    /// </summary>
    public class WellKnownStrategies
    {
        /// <summary>
        /// The default strategy.
        /// </summary>
        public const string Default = "Default";
    }
}
