namespace telsaTia.Rave.Core.StorageAdapter
{
	/// <summary>
	/// Represents the type of an attribute value
	/// </summary>
	public enum ActiveDirectoryAttributeValueType
	{ 
		/// <summary>
		/// The result value is a piece of text
		/// </summary>
		String,
		/// <summary>
		/// The result value is a member
		/// </summary>
		Member,
		/// <summary>
		/// The result value is an integer
		/// </summary>
		Integer,
		/// <summary>
		/// The result value is a long integer
		/// </summary>
		LongInt,
		/// <summary>
		/// The result value is a binary object
		/// </summary>
		Binary,
		/// <summary>
		/// The result value is a DateTime object (UTC)
		/// </summary>
		DateTimeUTC
	}
}
