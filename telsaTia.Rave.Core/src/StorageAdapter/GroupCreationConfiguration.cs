/*
 * Describes how a group is created, as an XML-serializable object in the NTFS schema namespace.
 * Name, description and organizational unit are child elements; scope and type are written as the
 * attributes "scope" and "type". Members are written as a list of "ID" elements, and extra
 * directory attributes are written as "Attribute" elements.
 */
namespace telsaTia.Rave.Core.StorageAdapter {
	using System.Xml.Serialization;

	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.telsatia.com/schemas/rave/v1/ntfs", IsNullable=false)]
	public class GroupCreationConfiguration {
		
		private string displayNameField;
		
		private string descriptionField;
		
		private string creationOUField;
		
		private GroupScope scopeField;
		
		private GroupType typeField;
		
		private string[] membersField;
		
		private ActiveDirectoryAttribute[] attributesField;
		
		public GroupCreationConfiguration() {
		}
		
		/// <summary>
		/// The attribute does not set the field, so it stays null until set. The serializer leaves
		/// the element out when the value equals the empty string.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute("")]
		public string DisplayName {
			get {
				return this.displayNameField;
			}
			set {
				this.displayNameField = value;
			}
		}
		
		public string Description {
			get {
				return this.descriptionField;
			}
			set {
				this.descriptionField = value;
			}
		}
		
		public string CreationOU {
			get {
				return this.creationOUField;
			}
			set {
				this.creationOUField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("scope")]
		public GroupScope Scope {
			get {
				return this.scopeField;
			}
			set {
				this.scopeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("type")]
		public GroupType Type {
			get {
				return this.typeField;
			}
			set {
				this.typeField = value;
			}
		}
		
		/// <summary>
		/// Serializes as &lt;Members&gt;&lt;ID&gt;…&lt;/ID&gt;…&lt;/Members&gt;; a null array
		/// writes no Members element.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("ID")]
		public string[] Members {
			get {
				return this.membersField;
			}
			set {
				this.membersField = value;
			}
		}
		
		[System.Xml.Serialization.XmlArrayItemAttribute("Attribute")]
		public ActiveDirectoryAttribute[] Attributes {
			get {
				return this.attributesField;
			}
			set {
				this.attributesField = value;
			}
		}
	}
}
