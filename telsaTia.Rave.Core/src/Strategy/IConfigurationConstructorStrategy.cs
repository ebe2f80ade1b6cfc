using telsaTia.Rave.Contract.Configuration;
using telsaTia.Rave.Contract.StorageAdapter;
using telsaTia.Rave.Core.Configuration;

namespace telsaTia.Rave.Core.Strategy
{
	/// <summary>
	/// This interface provides the strategy behavior for constructing configurations
	/// </summary>
	public interface IConfigurationConstructorStrategy
	{
		/// <summary>
		/// Builds a configuration from a directory tree. The directory structure is read through the adapter, 
		/// and for each directory the existing security entries are taken over. Each referenced account is 
		/// added once to the members of the configuration.
		/// </summary>
		/// <param name="root">The root directory of the directory tree to analyze</param>
		/// <param name="adapter">The adapter to use for the analysis; must support Read</param>
		/// <param name="recursive">If true, descend the tree to scan all directories on all levels</param>
		/// <param name="onAfterVisit">This callback is invoked after each directory has been visited</param>
		/// <param name="onVisitError">This callback can be used to override the reaction to a visitor error</param>
		/// <returns>A configuration holding the directory tree, its security entries and the referenced members</returns>
		Contract.Configuration.Configuration BuildFromDirectory(string root, IStorageAdapter adapter, bool recursive, 
			System.Action<ConfigurationExtensions.VisitingContext> onAfterVisit,
			System.Action<ConfigurationExtensions.VisitingError> onVisitError);
	}
}
