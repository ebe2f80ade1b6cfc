/*
 * Pairs a member's SID with its distinguished name; ToString shows only the distinguished name.
 */
namespace telsaTia.Rave.Core.StorageAdapter
{
	public class ActiveDirectoryMemberInformation
	{
		public ActiveDirectoryMemberInformation(string sid, string distinguishedName)
		{
			Sid = sid;
			DistinguishedName = distinguishedName;
		}

		public string Sid { get; set; }

		public string DistinguishedName { get; set; }

		public override string ToString()
		{
			// A null DistinguishedName formats as an empty string.
			return string.Format("{0}", DistinguishedName);
		}
	}
}
