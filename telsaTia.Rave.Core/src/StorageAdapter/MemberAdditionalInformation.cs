/*
 * Holds LDAP connection details and an extra filter used when looking up members. It is an
 * XML-serializable object in the NTFS schema namespace. Each of the four properties is a plain
 * string written as a child element, and unset values stay null.
 */
namespace telsaTia.Rave.Core.StorageAdapter {
	using System.Xml.Serialization;

	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.telsatia.com/schemas/rave/v1/ntfs", IsNullable=false)]
	public class MemberAdditionalInformation {
		
		private string additionalFilterField;
		
		private string ldapConnectionStringField;
		
		private string ldapConnectionUserField;
		
		private string ldapConnectionPasswordField;
		
		public string AdditionalFilter {
			get {
				return this.additionalFilterField;
			}
			set {
				this.additionalFilterField = value;
			}
		}
		
		public string LdapConnectionString {
			get {
				return this.ldapConnectionStringField;
			}
			set {
				this.ldapConnectionStringField = value;
			}
		}
		
		public string LdapConnectionUser {
			get {
				return this.ldapConnectionUserField;
			}
			set {
				this.ldapConnectionUserField = value;
			}
		}
		
		public string LdapConnectionPassword {
			get {
				return this.ldapConnectionPasswordField;
			}
			set {
				this.ldapConnectionPasswordField = value;
			}
		}
	}
}
