using System;

namespace telsaTia.Rave.Core.StorageAdapter
{
	/// <summary>
	/// The GroupType bitmask
	/// </summary>
	//NUMERIC constant, do not change!
	[Flags]
	public enum GroupTypes : uint 
	{
		/// <summary>
		/// If this bit is zero, this is a distribution group
		/// </summary>
		Distribution = 0x00000000,
		/// <summary>
		/// Global group
		/// </summary>
		Global = 0x00000002,
		/// <summary>
		/// Domain local group
		/// </summary>
		DomainLocal = 0x00000004,
		/// <summary>
		/// Universal group
		/// </summary>
		Universal = 0x00000008,
		/// <summary>
		/// Flags deciding whether this is a security group (set) or a distribution list (zero)
		/// </summary>
		SecurityEnabled = 0x80000000
	}
}
