namespace telsaTia.Rave.Core
{
	/// <summary>
	/// Identifiers of the storage adapters known to the system.
	/// </summary>
	public class WellKnownStorageAdapters
	{
		/// <summary>
		/// Storage adapter that creates NTFS folder structures and manages their ACLs.
		/// </summary>
		public const string NtfsFileSystem = "NtfsFileSystem";
	} 
}
