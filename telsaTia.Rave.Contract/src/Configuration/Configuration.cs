using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using telsaTia.Rave.Contract.Schema;

namespace telsaTia.Rave.Contract.Configuration
{
    /// <summary>
    /// Configuration for the RAVE tool
    /// </summary>
    [XmlRoot(Namespace = WellKnownSchemas.RaveConfiguration, IsNullable = false)]
    public class Configuration
    {
        /// <summary>
        /// The XmlSerializer uses this constructor, so createRootDirectory is true when the
        /// attribute is absent, matching its DefaultValue.
        /// </summary>
        public Configuration()
        {
            CreateRootDirectory = true;
        }

        /// <summary>
        /// Unlike the parameterless constructor this leaves CreateRootDirectory false; set it
        /// explicitly if the root must be created.
        /// </summary>
        public Configuration(string targetSystem, string rootDirectory)
        {
            TargetSystem = targetSystem;
            RootDirectory = rootDirectory;
        }

        /// <summary>
        /// Type of the target system to be used.
        /// </summary>
        [XmlAttribute("targetSystem")]
        public string TargetSystem { get; set; }

        /// <summary>
        /// The root directory in which all directories are deployed within 
        /// </summary>
        [XmlAttribute("rootDirectory")]
        public string RootDirectory { get; set; }

        /// <summary>
        /// Automatically create the root directory if it does not exist
        /// </summary>
        [DefaultValue(true)]
        [XmlAttribute("createRootDirectory")]
        public bool CreateRootDirectory { get; set; }

        /// <summary>
        /// The directories that need to be deployed
        /// </summary>
        [XmlArray(IsNullable = true)]
        public Directory[] Directories { get; set; }

        /// <summary>
        /// Only those members will be created if they do not exist
        /// </summary>
        /// <remarks>This list may contain more members than those referenced in the directories configuration</remarks>
        [XmlArray(IsNullable = false)]
        [XmlArrayItem(typeof (User))]
        [XmlArrayItem(typeof (Group))]
        [XmlArrayItem(typeof (Member))]
        public Member[] Members { get; set; }

        /// <summary>
        /// Store provider settings as XML structure.
        /// <br />
        /// E.g. SqlStorageAdapter may contain the user id, password, etc.
        /// <br />
        /// Refer to the StorageAdapter's XSD specification in order to find out what
        /// additional information is needed for the provider
        /// </summary>
        [XmlAnyElement("StorageAdapterConfiguration")]
        public XmlNode StorageAdapterConfiguration { get; set; }
    }
}
