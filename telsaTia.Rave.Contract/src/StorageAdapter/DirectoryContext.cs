using telsaTia.Rave.Contract.Configuration;

namespace telsaTia.Rave.Contract.StorageAdapter
{
    /// <summary>
    /// Additional directory context
    /// </summary>
    public class DirectoryContext
    {
        /// <summary>
        /// A null parent marks a top-level directory.
        /// </summary>
        public DirectoryContext(Contract.Configuration.Directory directory, DirectoryContext parentDirectory)
        {
            if (directory == null) throw new System.ArgumentNullException("directory");
            Directory = directory;
            ParentDirectory = parentDirectory;
        }

        /// <summary>
        /// Gets or sets the directory configuration 
        /// </summary>
        public Contract.Configuration.Directory Directory { get; protected set; }

        /// <summary>
        /// Gets or sets the parent directory context
        /// </summary>
        public DirectoryContext ParentDirectory { get; protected set; }

        /// <summary>
        /// Builds the path from the root by recursing up the parents, with a trailing backslash on
        /// each. Example: "root\sub\".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}{1}\\", ParentDirectory != null ? ParentDirectory.ToString() : "", Directory.Name);
        }
    }
}
