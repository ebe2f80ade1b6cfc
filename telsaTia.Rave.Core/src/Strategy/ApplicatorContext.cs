using telsaTia.Rave.Contract;
using telsaTia.Rave.Contract.Configuration;
using telsaTia.Rave.Contract.Exception;
using telsaTia.Rave.Contract.Job;
using telsaTia.Rave.Contract.StorageAdapter;

namespace telsaTia.Rave.Core.Strategy
{
	/// <summary>
	/// Context in which all <see cref="IConfigurationApplicatorStrategy"/> shall operate.
	/// </summary>
	public class ApplicatorContext
	{
		/// <summary>
		/// Create context from configuration. This will set everything that the configuration provides, of course, other members must be set manually. 
		/// </summary>
		/// <param name="configuration"></param>
		public ApplicatorContext(Contract.Configuration.Configuration configuration)
		{
			this.TargetSystem = configuration.TargetSystem;
			this.Configuration = configuration;
		}

		/// <summary>
		/// <see cref="IStorageAdapter"/> identifier for which to create storage member and directory entries shall be used
		/// </summary>
		public string TargetSystem { get; set; }

		/// <summary>
		/// <see cref="IStorageAdapter"/> instance to call for managing alle NTFS paths, folders, files, etc.
		/// </summary>
		public IStorageAdapter StorageAdapter { get; set; }

		/// <summary>
		/// <see cref="Configuration"/> that shall be used.
		/// </summary>
		public Contract.Configuration.Configuration Configuration { get; set; }

		/// <summary>
		/// <see cref="Job"/> for auxiliary information and settings.
		/// </summary>
		public Job Job { get; set; }

		/// <summary>
		/// Flag that says whether to simulate only
		/// </summary>
		public bool SimulateOnly {get;set;}
	}
}
