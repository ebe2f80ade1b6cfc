using System;
using telsaTia.Rave.Contract.StorageAdapter;
using System.Runtime.CompilerServices;

namespace telsaTia.Rave.Core.StorageAdapter
{
	/// <summary>
	/// NTFS provider adapter dependent storages member extensions.
	/// </summary>
    public static class StorageMemberExtensions
	{
		/// <summary>
		/// same as Target member but cast to <see cref="ActiveDirectoryMemberInformation"/>
		/// </summary>
		/// <param name="storageMember">this</param>
		/// <returns>returns same as TargetMember but isn't defined as object</returns>
		public static ActiveDirectoryMemberInformation LdapInfo(this StorageMember storageMember)
		{
			if(storageMember==null) { throw new ArgumentNullException(); }

			return (ActiveDirectoryMemberInformation)storageMember.TargetMember;
		}
    }
}
