namespace telsaTia.Rave.Core.StorageAdapter
{
	/// <summary>
	/// The group type
	/// </summary>
	public enum GroupType
	{
		/// <summary>
		/// Security group
		/// </summary>
		Security,
		/// <summary>
		/// Distribution list
		/// </summary>
		Distribution
	}
}
