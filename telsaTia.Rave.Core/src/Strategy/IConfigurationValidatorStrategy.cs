namespace telsaTia.Rave.Core.Strategy
{
	/// <summary>
	/// This interface is used to validate a configuration
	/// </summary>
	public interface IConfigurationValidatorStrategy
	{
		/// <summary>
		/// Validates all codes specified in the configuration. Returns a list of errors or an empty array.
		/// </summary>
		/// <param name="applicatorContext">The current applicator context</param>
		/// <returns>The list of errors</returns>
		string[] Validate(ApplicatorContext applicatorContext);
	}
}
