using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Xml;
using telsaTia.Rave.Contract.Configuration;

namespace telsaTia.Rave.Contract.StorageAdapter
{
    /// <summary>
    /// The storage provider is the bottom most link to let the rave tool interact with the 
    /// storage. The exact implementation is hidden from this API
    /// and may be plugged in to meet the programmatic requirements of the target platform.
    /// </summary>
    public interface IStorageAdapter
    {
        /// <summary>
        /// Sets the MemberResolver
        /// </summary>
        IMemberResolver MemberResolver { set; }


        /// <summary>
        /// Gets or sets the current trace source
        /// </summary>
        TraceSource TraceSource { get; set; }


        /// <summary>
        /// Returns the type of the target system that this adapter was built for
        /// </summary>
        string TargetSystem { get; }

        /// <summary>
        /// Validates the adapter specific part of the xml configuration
        /// </summary>
        String[] ValidateAdapterConfiguration(XmlNode configuration);

        /// <summary>
        /// Validation methods return messages describing problems in what they check.
        /// </summary>
        String[] ValidateRootPath(string path);

        String[] ValidateDirectory(DirectoryContext directoryContext);

        String[] ValidateSecurityEntry(SecurityEntry securityEntry);

        String[] ValidateMember(Member member);

        /// <summary>
        /// Checks if the directory already exists. Name of the directory is qualified (e.g. "c:\working" or "/usr/working/.."), for sub directories also the root directory is supplied as per directory context
        /// </summary>
        /// <param name="directoryContext"></param>
        /// <returns></returns>
        bool CheckDirectoryExists(DirectoryContext directoryContext);

        /// <summary>
        /// Creates the directoy passed using the name (qualified) and path as specified by the directory context
        /// </summary>
        /// <param name="directoryContext"></param>
        void CreateDirectory(DirectoryContext directoryContext);

        /// <summary>
        /// Gets a list of existing security entries for the specified directory context
        /// </summary>
        /// <param name="directoryContext"></param>
        /// <param name="containsInheritedAcls"></param>
        /// <returns></returns>
        List<SecurityEntryContext> GetExistingSecurityEntries(DirectoryContext directoryContext, out bool containsInheritedAcls);

        /// <summary>
        /// Maps a platform identity string to User, Group or Unknown.
        /// </summary>
        MemberType GetMemberType(string identity);

        /// <summary>
        /// Tries to resolve a user for the specified criteria
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        StorageMember TryResolveMember(Member member);

        /// <summary>
        /// Creates a user for the specified criteria
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        StorageMember CreateMember(Member member);

        void SetSecurityEntriesInheritance(DirectoryContext directoryContext, bool inheritance);

        bool IsSecurityEntriesInheritanceEnabled(DirectoryContext directoryContext);

        /// <summary>
        /// Each context carries its own Action telling the adapter what to do with it.
        /// </summary>
        void ApplySecurityChanges(DirectoryContext directoryContext, List<SecurityEntryContext> securityChangesToApply);

        bool DoRightsDiffer(string rights1, string rights2);

        string MergeRights(string rights1, string rights2);

        /// <summary>
        /// Gets the name (last part in case of path/hierarchy) from specified input path and removes it from source input, making it shorter. 
        /// </summary>
        /// <param name="path">The qualitied path to get the name from</param>
        /// <param name="parentPath">The parent path (being input path without the last name)</param>
        /// <returns></returns>
        string GetDirectoryName(string path, out string parentPath);

        /// <summary>
        /// Lists the directories already present under the target directory.
        /// </summary>
        Contract.Configuration.Directory[] GetExistingDirectories(DirectoryContext targetDirectory);

    }
}
