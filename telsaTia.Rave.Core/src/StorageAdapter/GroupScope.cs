namespace telsaTia.Rave.Core.StorageAdapter
{
	/// <summary>
	/// The group scope
	/// </summary>
	public enum GroupScope
	{
		/// <summary>
		/// DL scope
		/// </summary>
		DomainLocal,
		/// <summary>
		/// Global scope
		/// </summary>
		Global,
		/// <summary>
		/// Universal scope
		/// </summary>
		Universal
	}
}
