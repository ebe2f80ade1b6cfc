/*
 * Holds one named, typed value that XmlSerializer writes as an element with name and type
 * attributes and the value as its text.
 */
namespace telsaTia.Rave.Core.StorageAdapter
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    public class ActiveDirectoryAttribute
	{
		public ActiveDirectoryAttribute()
		{
			// Matches the DefaultValue on Type, so a String-typed attribute is written without a
			// type attribute.
			Type = ActiveDirectoryAttributeValueType.String;
		}

		public ActiveDirectoryAttribute(string name, string value, ActiveDirectoryAttributeValueType type)
		{
			Name = name;
			Value = value;
			Type = type;
		}

		[XmlAttribute("name")]
		public string Name { get; set; }

		[DefaultValue(ActiveDirectoryAttributeValueType.String)]
		[XmlAttribute("type")]
		public ActiveDirectoryAttributeValueType Type { get; set; }

		[XmlText]
		public string Value { get; set; }
	}
}
