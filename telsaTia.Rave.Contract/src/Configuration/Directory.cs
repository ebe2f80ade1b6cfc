using System.ComponentModel;
using System.Xml.Serialization;

namespace telsaTia.Rave.Contract.Configuration
{
    /// <summary>
    /// A directory to deploy
    /// </summary>
    public class Directory
    {
        /// <summary>
        /// Matches the DefaultValue(true) of SkipProcessingIfDirectoryExists, so an omitted
        /// attribute means an existing directory is skipped.
        /// </summary>
        public Directory()
        {
            SkipProcessingIfDirectoryExists = true;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the skip default also applies here.
        /// </summary>
        public Directory(string name)
            : this()
        {
            Name = name;
        }

        /// <summary>
        /// Gets or sets the name of the directory
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether the existing rights should be reset before applying the configured rights
        /// </summary>
        [DefaultValue(false)]
        [XmlAttribute("removeAllOtherSecurityEntries")]
        public bool RemoveAllOtherSecurityEntries { get; set; }

        /// <summary>
        /// Gets or sets whether the security inheritance should be removed first
        /// </summary>
        [XmlAttribute("removeSecurityEntriesInheritance")]
        [DefaultValue(false)]
        public bool RemoveSecurityEntriesInheritance { get; set; }

        /// <summary>
        /// Gets or sets whether the processing for this directory should be skipped if it exists already
        /// </summary>
        [XmlAttribute("skipProcessingIfDirectoryExists")]
        [DefaultValue(true)]
        public bool SkipProcessingIfDirectoryExists { get; set; }

        /// <summary>
        /// A collection of security entries that need to be applied
        /// </summary>
        [XmlArrayItem(typeof(UserSecurityEntry))]
        [XmlArrayItem(typeof(GroupSecurityEntry))]
        [XmlArrayItem(typeof(SecurityEntry))]
        public SecurityEntry[] SecurityEntries { get; set; }

        /// <summary>
        /// A collection of subdirectories that need to be deployed 
        /// (relative path starting from the root directory of this configuration may be a part of the directory name)
        /// </summary>
        public Directory[] SubDirectories { get; set; }

        /// <summary>
        /// Returns only the name, not the full path; DirectoryContext.ToString builds the path.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}", Name);
        }
    }
}
