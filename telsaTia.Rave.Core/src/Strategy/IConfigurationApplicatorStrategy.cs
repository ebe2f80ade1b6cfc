using telsaTia.Rave.Contract.StorageAdapter;

namespace telsaTia.Rave.Core.Strategy
{
	/// <summary>
	/// This interface is used by the default applicator to apply a configuration
	/// </summary>
	public interface IConfigurationApplicatorStrategy : IMemberResolver
	{
		/// <summary>
		/// Applies a configuration to the data store.
		/// </summary>
		/// <param name="applicatorContext">The current applicator context</param>
		void Apply(ApplicatorContext applicatorContext);
	}
}
