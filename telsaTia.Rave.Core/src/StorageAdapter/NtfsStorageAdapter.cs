using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Xml;
using telsaTia.Rave.Contract.Configuration;
using telsaTia.Rave.Contract.Exception;
using telsaTia.Rave.Contract.StorageAdapter;
using telsaTia.Rave.Core.Properties;
using Directory = telsaTia.Rave.Contract.Configuration.Directory;

namespace telsaTia.Rave.Core.StorageAdapter
{
    /// <summary>
    ///  Provides access to Active Directory and NTFS sharepoints.
    /// </summary>
    public class NtfsStorageAdapter : BaseStorageAdapter
    {
        private readonly Dictionary<DirectoryContext, DirectorySecurity> _aclCache = new Dictionary<DirectoryContext, DirectorySecurity>(2);
        private readonly HashSet<char> _invalidFileNameChars = new HashSet<char>(Path.GetInvalidFileNameChars());
        private readonly HashSet<char> _invalidAttributeChars =
            new HashSet<char> { '(', ')', '\r', '\n', '\t', '\0' };

        private readonly char[] _invalidLdapCharacters = { '/', '\\',  ':', ';', '|',  '=',  ',', '+', '*', '?', '<', '>', '\"'};

        private string _ntAuthorityPrefix;

        /// <summary>
        ///  Gets the NT authority prefix of the current system.
        /// </summary>
        public string NtAuthorityPrefix
        {
            get
            {
                // Computed lazily from the Network Service SID instead of being hard-coded,
                // because the name of the NT authority domain depends on the system language.
                if (_ntAuthorityPrefix == null)
                {
                    var sid = new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null);
                    var ntAccount = sid.Translate(typeof(NTAccount)).Value;
                    // The translated account looks like "PREFIX\\NETWORK SERVICE", and the part
                    // before the backslash is kept.
                    _ntAuthorityPrefix = ntAccount.Split('\\')[0];
                }
                return _ntAuthorityPrefix;
            }
        }
        #region Configuration

        /// <summary>
        /// Validates the given adapter configuration and returns a list of violations.
        /// </summary>
        /// <param name="configuration">The AdapterConfiguration / configuration from a config file.</param>
        /// <returns>An array of strings containing information about violations to the schema.</returns>
        public override string[] ValidateAdapterConfiguration(XmlNode configuration)
        {
            var errors = new List<string>();
            if (configuration != null)
            {
                errors.Add(NtfsStorageAdapterResources.NoGlobalConfigurationSupported);
            }
            return errors.ToArray();
        }

        /// <summary>
        ///  Validates the given root path and returns a list of validation violations.
        /// </summary>
        /// <param name="path">The rootpath to validate.</param>
        /// <returns>An array of strings containing information about violations to the schema.</returns>
        public override string[] ValidateRootPath(string path)
        {
            var errors = new List<string>();
            try
            {
                // The DirectoryInfo constructor is only used to parse the path and throws for
                // malformed paths; the directory does not need to exist.
                var dirInfo = new DirectoryInfo(path); // will throw an exception when parsing the path fails
            }
            catch (Exception ex)
            {
                errors.Add(string.Format(NtfsStorageAdapterResources.InvalidRootPath, path, ex.Message));
            }
            return errors.ToArray();
        }

        /// <summary>
        /// Validates the given directory entity (e.g. directory name).
        /// </summary>
        /// <param name="directoryContext"><see cref="DirectoryContext"/> The context of the directory (contains the actual directory including its name).</param>
        /// <returns>An array of strings containing information about violations to the schema.</returns>
        public override string[] ValidateDirectory(DirectoryContext directoryContext)
        {
            List<string> errors = new List<string>();
            ValidateDirectoryName(directoryContext.Directory.Name, errors);
            return errors.ToArray();
        }

        public override string[] ValidateSecurityEntry(SecurityEntry securityEntry)
        {
            var errors = new List<string>();
            try
            {
                GetFileSystemRights(securityEntry.Rights);
            }
            catch (ConfigurationErrorException ex)
            {
                errors.Add(ex.Message);
            }
            return errors.ToArray();
        }

        /// <summary>
        /// Validates the member identification as well as the additional information that is required by ther specific storage adapter.
        /// </summary>
        /// <param name="member">Member that should be validated.</param>
        /// <returns>
        /// An Array of strings containing information about violations to the schema. If the array does not contain any entries,
        /// no schema violation was found.
        /// </returns>
        public override string[] ValidateMember(Member member)
        {
            var errors = new List<string>();
            ValidateMemberName(member.Identifier, errors);
            ValidateIdentificationType(member.IdentificationType, errors);
            ValidateMemberAdditionalInformation(member, errors);
            if (member.CreationConfiguration != null)
            {
                // if member is already existing, there is no need to specify the creation configuration
                ValidateMemberCreationInformation(member, errors);
            }
            return errors.ToArray();
        }

        protected virtual void ValidateMemberName(string name, List<string> errors)
        {
            // Each invalid character is reported only once, since Intersect returns distinct
            // values.
            var invalidLdapCharacters = name.Intersect(_invalidLdapCharacters).ToArray();
            if (invalidLdapCharacters.Length > 0)
            {
                errors.Add(string.Format(NtfsStorageAdapterResources.LdapMemberContainsInvalidCharacters, name, string.Join(", ", invalidLdapCharacters.Select(c => c.ToString()))));
            }
        }

        protected virtual void ValidateMemberAdditionalInformation(Member member, List<string> errors)
        {
            if (member.AdditionalInformation == null || member.AdditionalInformation.Data == null)
            {
                return;
            }
            try
            {
                var memberProperties = DeserializeConfiguration<MemberAdditionalInformation>(member.AdditionalInformation.Data);
                var ldapConnectionString = !string.IsNullOrWhiteSpace(memberProperties.LdapConnectionString);
                var ldapConnectionUser = !string.IsNullOrWhiteSpace(memberProperties.LdapConnectionUser);
                var ldapConnectionPassword = !string.IsNullOrWhiteSpace(memberProperties.LdapConnectionPassword);
                if (ldapConnectionString && !memberProperties.LdapConnectionString.StartsWith("LDAP://", StringComparison.CurrentCultureIgnoreCase))
                {
                    errors.Add(string.Format(NtfsStorageAdapterResources.InvalidLdapConnectionString, memberProperties.LdapConnectionString));
                }
                if (ldapConnectionUser || ldapConnectionPassword)
                {
                    // The user and password are only allowed together with a connection string, so
                    // credentials are never used without an explicit target.
                    if (!ldapConnectionUser || !ldapConnectionPassword || !ldapConnectionString)
                    {
                        errors.Add(string.Format(NtfsStorageAdapterResources.FullLdapInfosMustBeSpecified, member));
                    }
                }
            }
            catch (SerializationException ex)
            {
                errors.Add(string.Format(NtfsStorageAdapterResources.MemberAdditionalInformationDeserializationError, member, ex.Message));
            }
        }

        /// <summary>
        /// Validates the additional LDAP creation information and adds violations to the <paramref name="errors"/> list.
        /// </summary>
        /// <param name="member">The member that is marked to be <see cref="Member.Creatable"/>.</param>
        /// <param name="errors">An array where validation violations are added.</param>
        protected virtual void ValidateMemberCreationInformation(Member member, List<string> errors)
        {
            if (member.CreationConfiguration == null || member.CreationConfiguration.Data == null)
            {
                return;
            }
            switch (member.MemberType)
            {
                case MemberType.User:
                    ValidateUserCreationInformation(member, errors);
                    break;
                case MemberType.Group:
                    ValidateGroupCreationInformation(member, errors);
                    break;
                default:
                    errors.Add(string.Format(ExceptionMessages.UnknownMemberTypeCannotHaveCreationInformation, member.ID, member.MemberType));
                    break;
            }
        }

        /// <summary>
        /// Validates the additional user creation information and adds violations to the <paramref name="errors"/> list.
        /// </summary>
        /// <param name="member">The member that is marked to be <see cref="Member.Creatable"/>.</param>
        /// <param name="errors">An array where validation violations are added.</param>
        protected virtual void ValidateUserCreationInformation(Member member, List<string> errors)
        {
            if (member.CreationConfiguration == null || member.CreationConfiguration.Data == null)
            {
                return;
            }
            errors.Add(string.Format(NtfsStorageAdapterResources.UserCreationNotSupported, member));
        }

        /// <summary>
        /// Validates the additional group creation information and adds violations to the <paramref name="errors"/> list.
        /// </summary>
        /// <param name="member">The member that is marked to be <see cref="Member.Creatable"/>.</param>
        /// <param name="errors">An array where validation violations are added.</param>
        protected virtual void ValidateGroupCreationInformation(Member member, List<string> errors)
        {
            if (member.CreationConfiguration == null || member.CreationConfiguration.Data == null)
            {
                return;
            }
            try
            {
                // try to deserialize, will throw an exception if schema is not matched.
                DeserializeConfiguration<GroupCreationConfiguration>(member.CreationConfiguration.Data);
            }
            catch (SerializationException ex)
            {
                errors.Add(string.Format(NtfsStorageAdapterResources.CreationInformationDeserializationError, ex.Message));
            }
        }

        /// <summary>
        /// Validates the given directory name and adds violations to the <paramref name="errors"/> list.
        /// </summary>
        /// <param name="name">Directory name to be validated.</param>
        /// <param name="errors">An array where validation violations are added.</param>
        protected virtual void ValidateDirectoryName(string name, List<string> errors)
        {
            errors.AddRange(from curChar in name where _invalidFileNameChars.Contains(curChar) select string.Format(NtfsStorageAdapterResources.InvalidDirectoryName, name, curChar));
        }

        protected virtual void ValidateIdentificationType(string type, List<string> errors)
        {
            errors.AddRange(from curChar in type where _invalidAttributeChars.Contains(curChar) select string.Format(NtfsStorageAdapterResources.InvalidLdapAttribute, type, curChar));
        }

        /// <summary>
        /// Checks if a given Directory exists.
        /// </summary>
        /// <param name="directoryContext"><see cref="DirectoryContext"/> containing context information of the current directory.</param>
        /// <returns>True if the directory exists, false if the directory doesn't exist.</returns>
        public override bool CheckDirectoryExists(DirectoryContext directoryContext)
        {
            var dirInfo = GetDirectoryInfo(directoryContext);
            return dirInfo.Exists;
        }

        /// <summary>
        /// Creates a given directory if it doesn't exist.
        /// </summary>
        /// <param name="directoryContext"><see cref="DirectoryContext"/> containing context information of the current directory.</param>
        public override void CreateDirectory(DirectoryContext directoryContext)
        {
            var dirInfo = GetDirectoryInfo(directoryContext);
            if (dirInfo.Exists)
            {
                return;
            }
            try
            {
                dirInfo.Create();
                dirInfo.Refresh();
                TraceEvent(StorageAdapterTraceEventIds.DirectoryCreated, NtfsStorageAdapterResources.DirectoryCreated, directoryContext.Directory.Name, dirInfo.FullName);
            }
            catch (UnauthorizedAccessException ex)
            {
                TraceSource.TraceEvent(TraceEventType.Warning, StorageAdapterTraceEventIds.DirectoryCreated,
                    NtfsStorageAdapterResources.PossibleInsufficientRightsOnDirCreation, dirInfo.FullName, ex.Message);
            }
        }

        /// <summary>
        /// Returns a list of existing trustees and their ACLs on a given directory of the storage target.
        /// </summary>
        /// <param name="directoryContext">DriectoryContext.</param>        
        /// <param name="containsInheritedAcls">True if the DACL contains non-propagated (inherited) entries.</param>
        /// <returns>A List containing <see cref="SecurityEntryContext"/> items for each existing (non-)propagated ACE entry.</returns>
        /// <exception cref="SecurityException">Thrown if the Acls of a given directory cannot be retrieved.</exception>
        public override List<SecurityEntryContext> GetExistingSecurityEntries(DirectoryContext directoryContext,
                                                                              out bool containsInheritedAcls)
        {
            DirectorySecurity acl = GetAclsFromCache(directoryContext);

            // Only explicit rules are returned as entries (includeExplicit=true,
            // includeInherited=false). Inherited rules are only counted to set
            // containsInheritedAcls.
            var entries = acl.GetAccessRules(true, false, typeof (SecurityIdentifier)).Cast<FileSystemAccessRule>();
            var inheritedEntries = acl.GetAccessRules(false, true, typeof (SecurityIdentifier));

            containsInheritedAcls = inheritedEntries.Count != 0;

            var results = new List<SecurityEntryContext>(10);

            foreach (FileSystemAccessRule entry in entries)
            {
                StorageMember storageMember;
                try
                {
                    storageMember = CreateStorageMember(TranslateToAccountName(entry.IdentityReference), entry.IdentityReference.Value);
                }
                catch (IdentityNotMappedException ex)
                {
                    TraceSource.TraceEvent(TraceEventType.Warning,
                                           StorageAdapterTraceEventIds.AclReferenceNoLongerValid,                                               
                                               NtfsStorageAdapterResources.AclReferenceNoLongerValid,
                                               entry.IdentityReference,
                                               directoryContext,
                                               ex.Message);
                    var identity = entry.IdentityReference.ToString();
                    storageMember = CreateStorageMember(identity, identity);
                }
                var securityEntry = new SecurityEntryContext(storageMember, entry.InheritanceFlags, entry.PropagationFlags)
                    {
                        AclEntry = entry,
                        AccessControlType = entry.AccessControlType,
                        CurrentRights = entry.FileSystemRights.ToString()
                    };
                results.Add(securityEntry);
            }
            return results;
        }

        /// <summary>
        ///  Gets the account name (DOMAIN\name) of an ACE's identity.
        /// </summary>
        /// <exception cref="IdentityNotMappedException">The identity has no account.</exception>
        protected virtual string TranslateToAccountName(IdentityReference identity)
        {
            return identity.Translate(typeof (NTAccount)).Value;
        }

        /// <summary>
        ///  Gets the <see cref="MemberType"/> of a given member.
        /// </summary>
        /// <param name="identity">Identity to be checked.</param>
        /// <returns><see cref="MemberType"/> of the given identity.</returns>
        public override MemberType GetMemberType(string identity)
        {
            var identityParts = identity.Split('\\');
            var domain = identityParts.Length >1 ? identityParts[0] : null;
            var sam = domain != null ? identityParts[1] : identityParts[0];
            // The account is looked up on the local machine when there is no domain part, or when
            // the prefix equals the local NT authority name. Example: "NT AUTHORITY\\SYSTEM" goes
            // to the machine context, and "CORP\\alice" goes to the domain context for CORP.
            var isDomainAccount = domain != NtAuthorityPrefix;
            var pc = isDomainAccount && domain != null ? new PrincipalContext(ContextType.Domain, domain) : new PrincipalContext(ContextType.Machine);
            var group = GroupPrincipal.FindByIdentity(pc, IdentityType.Name, sam);
            // Any name not found as a group is reported as a user, including names that cannot be
            // resolved at all.
            if (group == null)
            {
                return MemberType.User;
            }
            return MemberType.Group;
        }

        /// <summary>
        /// Tries to resolve the given member.
        /// </summary>
        /// <param name="member">The member to resolve.</param>
        /// <returns>The fully resolved member information if the member <see cref="Member"/> has been
        /// resolved successfully; <c>null</c>, if the member could not or should not be resolved.</returns>
        public override StorageMember TryResolveMember(Member member)
        {
            var resolvedMember = TryResolveWellKnownMember(member);
            if (resolvedMember != null)
            {
                // the member is a well known/no-account SID, so skip LDAP resolving and just use the SID.
                return resolvedMember;
            }

            var additionalInformation = TryGetMemberAdditionalInformation(member);
            var ldapSearchFilter = BuildLdapSearchFilter(member, additionalInformation);

            try
            {
                var searchResults = QueryActiveDirectory(member, ldapSearchFilter, additionalInformation);
                // Zero results or more than one result leave the member unresolved (null), so an
                // ambiguous filter never picks an arbitrary match.
                if (searchResults.Count == 1)
                {
                    var result = searchResults[0];
                    resolvedMember = CreateStorageMember(result);
                    TraceSource.TraceEvent(TraceEventType.Verbose, 
                        StorageAdapterTraceEventIds.TRACE_EVT_RESERVED,
                        NtfsStorageAdapterResources.LdapMemberInformation,
                        member.ID,
                        GetLdapProperty<object>("cn", result).First(),
                        resolvedMember.ID);
                }
            }
            catch (Exception ex)
            {
                TraceEvent(StorageAdapterTraceEventIds.ErrorResolvingMember, NtfsStorageAdapterResources.ErrorResolvingMember, member,ldapSearchFilter,ex.Message);
                TraceSource.TraceEvent(TraceEventType.Verbose, 
                    StorageAdapterTraceEventIds.ErrorResolvingMember,
                    NtfsStorageAdapterResources.ErrorResolvingMember,
                    member, ldapSearchFilter, ex);
            }
            return resolvedMember;
            
        }

        public override string TargetSystem
        {
            get { return "NtfsFileSystem"; }
        }

        /// <summary>
        /// Gets the actual name of a directory to be created (as the relative path of the directory name used in the
        /// configuration may differ from the actual direcotory name to be used when creating new directories).
        /// </summary>
        /// <param name="path">Path to get the Directory Name from.</param>
        /// <param name="parentPath">Parent Path of the current directory.</param>
        /// <returns>The actual name of the directory to be used when creating new directories.</returns>
        /// <example>
        ///     <para>GetDirectoryName(@"c:\", out parentPath) returns "c:\" and sets parentPath to null.
        ///     </para>
        ///     <para>GetDirectoryName(@"c:\foo", out parentPath) returns "foo" and sets parentPath to "c:\"
        ///     </para>
        /// </example>
        public override string GetDirectoryName(string path, out string parentPath)
        {
            parentPath = null;
            var directoryInfo = new DirectoryInfo(path);
            // A root such as "c:\\" has no parent, so the whole path is returned as its name.
            if (directoryInfo.Parent != null)
            {
                parentPath = directoryInfo.Parent.FullName;
                return directoryInfo.Name;
            }
            return path;
        }

        /// <summary>
        ///  Gets a list of existing sub directories of the given target directory (except "." and "..").
        /// </summary>
        /// <param name="targetDirectory">DirectoryContext containing target directory information.</param>
        /// <returns>
        ///     An array containing the names of the existing subdirectories of the target directory.
        /// </returns>
        public override Directory[] GetExistingDirectories(DirectoryContext targetDirectory)
        {
            // DirectoryContext.ToString() is used as the full path here and in GetDirectoryInfo.
            var rootDir = new DirectoryInfo(targetDirectory.ToString());
            if (!rootDir.Exists)
            {
                // A target that does not exist yields an empty array rather than an exception.
                return new Directory[0];
            }
            var existingDirectories = rootDir.GetDirectories().Select(d => new Directory(d.Name)).ToArray();
            return existingDirectories;
        }

        /// <summary>
        /// Tries to resolve the provided NT AUTHORITY\xyz well known SID.
        /// </summary>
        /// <param name="member">Member information.</param>
        /// <returns>
        ///     If a new well known SID has been detected, an instance of <see cref="StorageMember"/> containing
        ///     the already fully resolved member is returned. If the given member configuration does not
        ///     contain a well known SID, null is returned.
        /// </returns>
        protected virtual StorageMember TryResolveWellKnownMember(Member member)
        {
            // Only members identified by objectSid can be well-known SIDs. The SecurityIdentifier
            // constructor throws on a string that is not a valid SID.
            if (!"objectsid".Equals(member.IdentificationType, StringComparison.CurrentCultureIgnoreCase))
            {
                return null;
            }
            var sid = new SecurityIdentifier(member.Identifier);
            // Non-account SIDs such as Everyone or SYSTEM have no LDAP object, so they are used
            // directly with the SID string as both name and ID.
            if (sid.IsAccountSid()) 
            {
                // only handle "non account" sids, regular account sids are resolved via LDAP
                return null;
            }
            TraceEvent(0, NtfsStorageAdapterResources.DetectedWellKnownSid, member);
            return CreateStorageMember(sid.Value, sid.Value);
        }

        /// <summary>
        /// Creates a new member.
        /// </summary>
        /// <param name="member">Member to create.</param>
        /// <returns>
        ///     A instance of <see cref="StorageMember"/> containing the newly created (resolved) member.
        /// </returns>
        public override StorageMember CreateMember(Member member)
        {
            StorageMember createdMember = null;
            switch (member.MemberType)
            {
                case MemberType.User:
                    createdMember = CreateUser(member);
                    break;
                case MemberType.Group:
                    createdMember = CreateGroup(member);
                    break;
                default:
                    // Unknown member types only fail when creation data is given; otherwise null
                    // is returned and the member is not created.
                    if (member.CreationConfiguration != null && member.CreationConfiguration.Data != null)
                    {
                        throw new ConfigurationErrorException(
                            ExceptionMessages.UnknownMemberTypeCannotHaveCreationInformation, member.ID, member.MemberType);
                    }
                    break;
            }
            return createdMember;
        }

        /// <summary>
        /// Protects the cached DACL of the given directory from inheritance and removes
        /// the non-propagated (inherited) ACE entries from it.
        /// </summary>
        /// <param name="directoryContext">DirectoryContext.</param>
        /// <param name="inheritance">Not evaluated.</param>
        public override void SetSecurityEntriesInheritance(DirectoryContext directoryContext, bool inheritance)
        {
            DirectorySecurity acl = GetAclsFromCache(directoryContext);
            // isProtected=true blocks inheritance from the parent; preserveInheritance=false
            // discards the inherited ACEs instead of copying them as explicit ones. The change
            // only stays in the cache until ApplySecurityChanges commits it.
            acl.SetAccessRuleProtection(true, false);            
        }

        /// <summary>
        /// Determines if inheritance of the management (adding / removing / enabling / disabling)
        /// of security entries is enabled for a given directory.
        /// </summary>
        /// <param name="directoryContext">DirectoryContext.</param>
        /// <returns>True if inheritance of security entries is enabled, false otherwise.</returns>
        /// <remarks>Normally this method returns true if the list of non-propagated (inherited) ACEs are not empty, because
        /// all directories at least inherit rights from their parent directories (except for drive letters).</remarks>
        public override bool IsSecurityEntriesInheritanceEnabled(DirectoryContext directoryContext)
        {
            DirectorySecurity acl = GetAclsFromCache(directoryContext);
            bool containsInheritedAcls = acl.GetAccessRules(false, true, typeof(SecurityIdentifier)).Count > 0;
            return containsInheritedAcls;
        }

        /// <summary>
        ///  Applies security entry changes provided as a List of <see cref="SecurityEntryContext"/>.
        /// </summary>
        /// <param name="directoryContext">DirectoryContext.</param>
        /// <param name="securityChangesToApply">List of SecurityEntryContext containing information
        /// about changed entries to apply.</param>
        public override void ApplySecurityChanges(DirectoryContext directoryContext, List<SecurityEntryContext> securityChangesToApply)
        {
            DirectorySecurity unsavedAcls = GetAclsFromCache(directoryContext);
            foreach (SecurityEntryContext securityEntryContext in securityChangesToApply)
            {
                switch (securityEntryContext.Action)
                {
                        // Action cannot be none (has been filtered out by interface layer)
                    case SecurityEntryAction.Add:
                        AddRights(securityEntryContext, unsavedAcls);
                        break;
                    // An update is a removal of the old ACE followed by an addition of the merged
                    // rights. The order matters: the new rule is merged into an ACE of the same
                    // identity and flags, which removing the old rule afterwards would no longer match.
                    case SecurityEntryAction.Update:
                        RemoveRights(securityEntryContext, unsavedAcls);
                        AddRights(securityEntryContext, unsavedAcls);
                        break;
                    case SecurityEntryAction.Remove:
                        RemoveRights(securityEntryContext, unsavedAcls);
                        break;
                }
            }
            // All changes for this directory are staged on the cached DirectorySecurity and
            // written in a single SetAccessControl call. Protection set earlier by
            // SetSecurityEntriesInheritance on the same cached object is written in the same call.
            CommitChangesToAcls(directoryContext, unsavedAcls);
        }

        protected virtual void CommitChangesToAcls(DirectoryContext directoryContext, DirectorySecurity acl)
        {
            DirectoryInfo dirInfo = GetDirectoryInfo(directoryContext);
            dirInfo.SetAccessControl(acl);
            // The entry is dropped after writing so the next read reloads the ACL from disk rather
            // than reusing the object that was just committed.
            RemoveAclsFromCache(directoryContext);
        }

        protected virtual void RemoveRights(SecurityEntryContext securityEntryContext, DirectorySecurity acl)
        {
            FileSystemAccessRule fsAcl = (FileSystemAccessRule) securityEntryContext.AclEntry;
            // Only the ACE that matches the rule exactly is removed; the identity's other ACEs stay.
            acl.RemoveAccessRuleSpecific(fsAcl);
        }

        protected virtual void AddRights(SecurityEntryContext securityEntryContext, DirectorySecurity acl)
        {
            // An update carries the rights merged by the applicator in CurrentRights; a new entry
            // carries them in its template.
            FileSystemRights? nullableRights = GetFileSystemRights(securityEntryContext.Action == SecurityEntryAction.Update ? securityEntryContext.CurrentRights : securityEntryContext.TemplateSecurityEntry.Rights);
            // Empty or whitespace rights produce null, so nothing is added. For an Update this
            // leaves the identity with no explicit ACE.
            if (nullableRights.HasValue)
            {
                FileSystemAccessRule fileSystemAccessRule = BuildFileSystemAccessRule(securityEntryContext, nullableRights.Value, securityEntryContext.TemplateSecurityEntry.AccessControlType);
                acl.AddAccessRule(fileSystemAccessRule);
            }
        }

        protected virtual FileSystemAccessRule BuildFileSystemAccessRule(SecurityEntryContext securityEntryContext, FileSystemRights rights,AccessControlType acType)
        {
            // The ACE is keyed by SID rather than account name, so the rule keeps pointing to the
            // same principal even if that principal is renamed.
            return new FileSystemAccessRule(new SecurityIdentifier(securityEntryContext.StorageMember.LdapInfo().Sid), rights, securityEntryContext.TemplateSecurityEntry.InheritanceFlags, securityEntryContext.TemplateSecurityEntry.PropagationFlags, acType);
        }

        public override bool DoRightsDiffer(string rights1, string rights2)
        {
            var fs1Rights = GetFileSystemRights(rights1);
            var fs2Rights = GetFileSystemRights(rights2);
            // Rights are compared after parsing, so "read" and "Read" are equal, and empty or null
            // rights are equal to each other. Invalid names throw ConfigurationErrorException.
            var result = !Equals(fs1Rights, fs2Rights);
            return result;
        }

        public override string MergeRights(string rights1, string rights2)
        {
            var leftRights = GetFileSystemRights(rights1);
            var rightRights = GetFileSystemRights(rights2);
            // Empty rights on both sides merge to an empty string. Empty rights on one side return
            // the other unchanged. Otherwise the flags are ORed; for example Read|Write gives
            // "Write, Read".
            if (!leftRights.HasValue && !rightRights.HasValue)
            {
                return "";
            }
            if (!leftRights.HasValue)
            {
                return rightRights.Value.ToString();
            }
            if (!rightRights.HasValue)
            {
                return leftRights.Value.ToString();
            }
            var merged =
                (leftRights.HasValue && rightRights.HasValue)
                    ? leftRights.Value | rightRights.Value
                    : (FileSystemRights?)null;
            return merged.ToString();
        }

        protected virtual FileSystemRights? GetFileSystemRights(string rights)
        {
            if (string.IsNullOrWhiteSpace(rights))
                return null;
            FileSystemRights parsedRights;
            // Parsing ignores case and accepts comma-separated flag names or a number. Example:
            // "Read, Write".
            if (Enum.TryParse(rights, true, out parsedRights))
                return parsedRights;
            throw new ConfigurationErrorException(NtfsStorageAdapterResources.InvalidFileSystemRights, rights);
        }

        protected virtual DirectoryInfo GetDirectoryInfo(DirectoryContext directoryContext)
        {
            return new DirectoryInfo(directoryContext.ToString());
        }

        /// <summary>
        /// Merges the given Active Directory Group with the Members declared in the GroupMember[] (validates that stored members exist).
        /// </summary>
        /// <param name="groupConfig">Group Configuration declared in the RAVE configuration.</param>
        /// <param name="group">Properties of the target group.</param>
        /// <param name="groupName">Name of the target group.</param>
        protected virtual void MergeGroupMembers(GroupCreationConfiguration groupConfig, IDictionary group, string groupName)
        {
            // Duplicates are detected by StorageMember equality, so two configuration names that
            // resolve to the same principal are added only once.
            var processedMembers = new List<StorageMember>(groupConfig.Members.Length);

            foreach (var memberName in groupConfig.Members)
            {
                // Members that cannot be resolved are skipped silently, so the group is still
                // created without them.
                var member = MemberResolver.ResolveMember(memberName);
                if (member == null)
                {
                    continue;
                }
                var knownMember = MemberResolver.ResolveStorageMember(member, true);
                if (knownMember == null)
                {
                    continue;
                }
                if (processedMembers.Contains(knownMember))
                {
                    TraceSource.TraceEvent(TraceEventType.Warning, 1004, NtfsStorageAdapterResources.DetectedDuplicateGroupMember, memberName, knownMember);
                    continue;

                }
                processedMembers.Add(knownMember);
                // Members are staged on the uncommitted group properties and written together with
                // the group in CommitGroupEntry.
                group["member"] = ((string[])group["member"] ?? new string[0]).Concat(new[] { knownMember.LdapInfo().DistinguishedName }).ToArray();
                TraceEvent(1004, NtfsStorageAdapterResources.AddingGroupMember, memberName, knownMember.LdapInfo().Sid, groupName);


            }
        }

        /// <summary>
        /// Deserializes an xml node containing configuration information to the desired target type.
        /// </summary>
        /// <typeparam name="T">Target Type</typeparam>
        /// <param name="data">Xml Configuration Node.</param>
        /// <returns>Deserialized object of type T.</returns>
        protected virtual T DeserializeConfiguration<T>(XmlNode data)
        {
            return data.ToObject<T>();
        }

        /// <summary>
        /// Creates a StorageMember from the given <see cref="SearchResult"/>
        /// </summary>
        /// <param name="properties">Collection of <see cref="SearchResult"/> objects which properties are retrieved.</param>
        /// <returns><see cref="StorageMember"/> with filled target specific member information of a resolved member.</returns>
        protected internal StorageMember CreateStorageMember(IDictionary properties)
        {
            // objectSid is stored as a binary value in AD; the first value is converted to its
            // S-1-... string form.
            var sid = new SecurityIdentifier(GetLdapProperty<byte[]>("objectsid", properties).First(), 0).Value;
            var distinguishedName = GetLdapProperty<string>("distinguishedname", properties).First();

            var storageMember = CreateStorageMember(distinguishedName, sid);
            return storageMember;
        }

        protected virtual StorageMember CreateStorageMember(string dn, string sid)
        {
            var storageMember = new StorageMember(sid, new ActiveDirectoryMemberInformation(sid, dn));
            return storageMember;
        }

        /// <summary>
        /// Retrieves strongly typed properties of an active directory result 
        /// (<see cref="PropertyValueCollection"/> from a property dictionary using the given property name.
        /// </summary>
        /// <typeparam name="T">Type of the requested LDAP property value.</typeparam>
        /// <param name="propertyName">Name of the LDAP property to be retrieved.</param>
        /// <param name="properties">Dictionary of key/property names and an <see cref="PropertyValueCollection"/> value containing the actual property values.</param>
        /// <returns></returns>
        protected virtual IEnumerable<T> GetLdapProperty<T>(string propertyName, IDictionary properties)
        {
            if (!properties.Contains(propertyName))
            {
                var propertyNames = TryGetPropertyNames(properties);
                TraceEvent(3101, NtfsStorageAdapterResources.CannotLocateLdapAttribute, propertyName, propertyNames);
                // A missing attribute returns null, not an empty sequence. The First() calls in
                // CreateStorageMember then throw.
                return null;
            }
            return ((ICollection) properties[propertyName]).Cast<T>();
        }

        private static string TryGetPropertyNames(IDictionary properties)
        {
            try
            {
                var propertyNames = string.Join(", ", properties.Keys.Cast<string>().Select(k => k.ToString()));
                return propertyNames;
            }
            catch (COMException ex)
            {
                // Only this specific COM error while listing the property names is tolerated, and
                // the placeholder "{unknown}" is returned. Any other COM error is rethrown.
                if (ex.ErrorCode != -2147463159)
                {
                    throw;
                }
            }
            return "{unknown}";
        }

        /// <summary>
        /// Builds a (recursive) LDAP filter for searching a given member in active directory.
        /// </summary>
        /// <param name="member">Member to build search filter for.</param>
        /// <param name="additionalInformation">MemberAdditionalInformation containing additional information (e.g., member may contain information about user defined objecttype).</param>
        /// <returns>Fully built (recursive) LDAP search filter for searching a member in Active Directory.</returns>
        protected internal virtual string BuildLdapSearchFilter(Member member, MemberAdditionalInformation additionalInformation)
        {
            var type = member.IdentificationType;
            var category = GetLdapMemberObjectCategory(member);
            // The filter combines the category with the escaped identifier. The identification
            // type is inserted unescaped; ValidateIdentificationType only rejects parentheses and
            // control characters in it. Example: a User with sAMAccountName "a*b" gives
            // "(&(objectCategory=user)(sAMAccountName=a\\2ab))".
            var ldapSearchFilter = string.Format("(&{2}({0}={1}))", type, EscapeLdapFilterValue(member.Identifier), category);

            if (additionalInformation != null && !string.IsNullOrWhiteSpace(additionalInformation.AdditionalFilter))
            {
                var additionalFilter = additionalInformation.AdditionalFilter;
                // An additional filter without surrounding parentheses is wrapped so that it forms
                // a valid AND operand. Example: "department=IT" becomes "(department=IT)".
                if (additionalFilter[0] != '(')
                {
                    additionalFilter = "(" + additionalFilter + ")";
                }
                ldapSearchFilter = string.Format("(&{0}{1})", ldapSearchFilter, additionalFilter);
            }
            return ldapSearchFilter;
        }

        /// <summary>
        /// These are the RFC 4515 escapes for filter metacharacters, so an identifier matches
        /// literally and cannot add wildcards or clauses.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            var escaped = new StringBuilder(value.Length);
            foreach (var curChar in value)
            {
                switch (curChar)
                {
                    case '\\':
                        escaped.Append(@"\5c");
                        break;
                    case '*':
                        escaped.Append(@"\2a");
                        break;
                    case '(':
                        escaped.Append(@"\28");
                        break;
                    case ')':
                        escaped.Append(@"\29");
                        break;
                    case '\0':
                        escaped.Append(@"\00");
                        break;
                    default:
                        escaped.Append(curChar);
                        break;
                }
            }
            return escaped.ToString();
        }

        protected internal virtual IList<IDictionary> QueryActiveDirectory(Member member, string filter, MemberAdditionalInformation additionalInformation)
        {
            var ldapPath = additionalInformation != null ? additionalInformation.LdapConnectionString : "[default]";
            using (var connection = GetADConnection(additionalInformation))
            {
                using (var ldapSearcher = new DirectorySearcher(connection))
                {
                    // Referrals are followed so that objects in other domains of the forest,
                    // reached by referral, are also found.
                    ldapSearcher.ReferralChasing = ReferralChasingOption.All;
                    ldapSearcher.SearchScope = SearchScope.Subtree;
                    ldapSearcher.Filter = filter;
                    try
                    {
                        var searchResult = ldapSearcher.FindAll();
                        TraceSource.TraceEvent(TraceEventType.Verbose, StorageAdapterTraceEventIds.TRACE_EVT_RESERVED,
                                           NtfsStorageAdapterResources.LdapSearchResults, member.ID, filter,
                                           searchResult.Count);
                        // The properties of each result are returned after the searcher and
                        // connection are disposed. They are read right away by TryResolveMember.
                        return searchResult.Cast<SearchResult>().Select(r => (IDictionary) r.Properties).ToList();
                    }
                    catch (DirectoryServicesCOMException ex)
                    {
                        // These specific COM error and extended error pairs are turned into
                        // configuration errors that name the member or LDAP path. Any other
                        // directory error is rethrown unchanged.
                        if (ex.ErrorCode == -2147023570 &&
                            ex.ExtendedError == -2146893044)
                        {
                            throw new ConfigurationErrorException(ex, NtfsStorageAdapterResources.InvalidLdapCredentials, member);
                        }
                        if (ex.ErrorCode == -2147016661 &&
                            ex.ExtendedError == 8235)
                        {
                            throw new ConfigurationErrorException(ex, NtfsStorageAdapterResources.CannotResolveLdapConnectionStringTarget, ldapPath);
                        }
                        throw;
                    }
                    catch (COMException ex)
                    {
                        if (ex.ErrorCode == -2147467259)
                        {
                            // LDAPPATH seems to have an invalid connection string (does not resolve)
                            throw new ConfigurationErrorException(ex, NtfsStorageAdapterResources.InvalidLdapConnectionString, ldapPath);
                        }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Deserializes the additional member information and returns a instance of MemberAdditionalInformation
        /// containing the configuration information provided with the specific member.
        /// </summary>
        /// <param name="member">Member to get additional information from.</param>
        /// <returns>
        ///     A instance of MemberAdditionalInformation that has been deserialized from the configuration information provided with
        ///     the given member; null, if no additional information has been provided.
        /// </returns>
        protected virtual MemberAdditionalInformation TryGetMemberAdditionalInformation(Member member)
        {
            MemberAdditionalInformation additionalInformation = null;
            if (member.AdditionalInformation != null && member.AdditionalInformation.Data != null)
            {
                additionalInformation = DeserializeConfiguration<MemberAdditionalInformation>(member.AdditionalInformation.Data);
            }
            return additionalInformation;
        }

        /// <summary>
        /// Instantiates and initializes a <see cref="DirectoryEntry"/> object for connecting to
        /// Active Directory. The instantiated object may or may not have an ADPath and credentials
        /// specified based on the given <see cref="MemberAdditionalInformation"/>.
        /// </summary>
        /// <param name="memberAdditionalInformation">Additional information which is used to specify
        /// specific ADPaths and credentials to use while connecting to Active Directory.</param>
        /// <returns>An instantiated and initialized <see cref="DirectoryEntry"/> object, not cached.</returns>
        protected virtual DirectoryEntry GetADConnection(MemberAdditionalInformation memberAdditionalInformation)
        {
            if (memberAdditionalInformation == null)
            {
                // With no additional information, a parameterless DirectoryEntry binds to the
                // default naming context of the current domain with the credentials of the
                // process.
                return new DirectoryEntry();
            }
            var ldapConnectionString = memberAdditionalInformation.LdapConnectionString;
            var ldapConnectionUser = memberAdditionalInformation.LdapConnectionUser;
            var ldapConnectionPassword = memberAdditionalInformation.LdapConnectionPassword;
            // Credentials are only passed when a user is set. ValidateMemberAdditionalInformation
            // requires the user, password and connection string to be set together.
            if (!string.IsNullOrWhiteSpace(ldapConnectionUser))
            {
                return new DirectoryEntry(ldapConnectionString, ldapConnectionUser, ldapConnectionPassword);
            }
            return new DirectoryEntry(ldapConnectionString);
        }

        /// <summary>
        /// Gets a query that selects specific LDAP objectCategories depending on the member type specified.
        /// </summary>
        /// <param name="member">Member that should be examined for its type.</param>
        /// <returns>A query that selects specific ldap objectCategories.</returns>
        /// <exception cref="ArgumentOutOfRangeException"> Thrown if the MemberType is not supported.</exception>
        protected virtual string GetLdapMemberObjectCategory(Member member)
        {
            switch (member.MemberType)
            {
                case MemberType.Unknown:
                    return "(|(objectCategory=group)(objectCategory=user))";
                case MemberType.User:
                    return "(objectCategory=user)";
                case MemberType.Group:
                    return "(objectCategory=group)";
                default:
                    // Member types outside Unknown, User and Group have no object category and
                    // cannot be searched for.
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected virtual StorageMember CreateUser(Member member)
        {
            if (member.CreationConfiguration == null || member.CreationConfiguration.Data == null)
            {
                return null;
            }
            // A user with creation data is rejected here; the validation step already reports this
            // as unsupported.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a new instance of member "group" using the given ldap information <see cref="Member"/>.
        /// </summary>
        /// <param name="member">Member to create.</param>
        protected virtual StorageMember CreateGroup(Member member)
        {
            if (member.CreationConfiguration == null || member.CreationConfiguration.Data == null)
            {
                // Group was marked creatable, but no creation configuration has been specified.
                TraceEvent(StorageAdapterTraceEventIds.ErrorCreatingGroup, NtfsStorageAdapterResources.MissingCreationConfiguration, member);
                return null;
            }
            var groupConfig = DeserializeConfiguration<GroupCreationConfiguration>(member.CreationConfiguration.Data);
            TraceEvent(StorageAdapterTraceEventIds.CreatingMemberInLdap, NtfsStorageAdapterResources.CreatingMemberInLdap, member.ID,
                                       groupConfig.CreationOU, member.GetType().Name);
            // The display name is used as the CN, the sAMAccountName and the default name.
            // Example: with no DisplayName, Identifier "Sales-RW" creates "CN=Sales-RW".
            var displayName = string.IsNullOrWhiteSpace(groupConfig.DisplayName) ? member.Identifier : groupConfig.DisplayName;
            var newGroup = new Hashtable(StringComparer.OrdinalIgnoreCase);
            // set default attributes
            newGroup["sAMAccountName"] = displayName;
            if (!string.IsNullOrWhiteSpace(groupConfig.Description))
            {
                newGroup["Description"] = groupConfig.Description;
            }
            // apply attributes
            ProcessAttributes(groupConfig.Attributes,newGroup);
            // apply property flags            
            var groupType = GroupTypes.Distribution;
            switch (groupConfig.Scope)
            {
                    case GroupScope.DomainLocal:
                        groupType |= GroupTypes.DomainLocal;
                        break;
                    case GroupScope.Global:
                        groupType |= GroupTypes.Global;
                        break;
                    case GroupScope.Universal:
                        groupType |= GroupTypes.Universal;
                        break;
            }
            switch (groupConfig.Type)
            {
                    case GroupType.Security:
                        groupType |= GroupTypes.SecurityEnabled;
                        break;
                    case GroupType.Distribution:
                        groupType |= GroupTypes.Distribution;
                        break;
            }
            // groupType must be set before the first commit, because it fixes the scope and type
            // at creation time.
            newGroup["groupType"] = (int)groupType;
            // apply group members
            MergeGroupMembers(groupConfig, newGroup, "CN=" + displayName);
            // Creation fails softly. A directory error is traced and null is returned, so the
            // member stays unresolved.
            IDictionary createdProperties;
            try
            {
                createdProperties = CommitGroupEntry(groupConfig, member, "CN=" + displayName, newGroup);
            }
            catch (DirectoryServicesCOMException ex)
            {
                TraceEvent(StorageAdapterTraceEventIds.ErrorCreatingGroup, NtfsStorageAdapterResources.ErrorCreatingGroup, member, ex.Message);
                TraceSource.TraceEvent(TraceEventType.Verbose, 
                    2002,
                    "{0}", 
                    ex);
                return null;
            }
            var createdMember = CreateStorageMember(createdProperties);
            TraceEvent(StorageAdapterTraceEventIds.CreatingMemberInLdap, NtfsStorageAdapterResources.NewMemberLdapID, member.ID,
                                       createdMember.LdapInfo().DistinguishedName,
                                       member.GetType().Name);
            return createdMember;
        }

        /// <summary>
        ///  Adds the group entry with the given properties (single values or arrays) below the creation OU
        ///  and returns its properties as the directory stored them.
        /// </summary>
        protected virtual IDictionary CommitGroupEntry(GroupCreationConfiguration groupConfig, Member member, string name, IDictionary properties)
        {
            var newGroup = GetCreationDirectoryEntry(groupConfig, member).Children.Add(name, "group");
            foreach (DictionaryEntry property in properties)
            {
                newGroup.Properties[(string)property.Key].AddRange(property.Value as object[] ?? new[] { property.Value });
            }
            newGroup.CommitChanges();
            // The cache is refreshed so that server-generated values such as objectSid and
            // distinguishedName are available to CreateStorageMember.
            newGroup.RefreshCache();
            return newGroup.Properties;
        }

        /// <summary>
        ///  Gets an instance of <see cref="DirectoryEntry"/> for a given group creation configuration.
        /// </summary>
        /// <param name="groupCreationConfiguration">GroupCreationConfiguration.</param>
        /// <param name="member">The member group that informaiton will be created against.</param>
        /// <returns> A new instance of <see cref="DirectoryEntry"/> containg information about the
        /// group creation information path.</returns>
        protected virtual DirectoryEntry GetCreationDirectoryEntry(GroupCreationConfiguration groupCreationConfiguration,
                                                                   Member member)
        {
            MemberAdditionalInformation additionalInformation = null;
            if (member.AdditionalInformation != null && member.AdditionalInformation.Data != null)
            {
                additionalInformation = DeserializeConfiguration<MemberAdditionalInformation>(member.AdditionalInformation.Data);
            }
            
            // The creation OU is bound through the creation OU path and not the member's
            // connection string. Only the member's credentials are reused.
            var ouDirectoryEntry =
                additionalInformation == null
                    ? new DirectoryEntry("LDAP://" + groupCreationConfiguration.CreationOU)
                    : new DirectoryEntry("LDAP://" + groupCreationConfiguration.CreationOU,
                                         additionalInformation.LdapConnectionUser,
                                         additionalInformation.LdapConnectionPassword);
            return ouDirectoryEntry;
        }

        private void ProcessAttributes(ActiveDirectoryAttribute[] attributes, IDictionary properties)
        {
            if (attributes == null || attributes.Length == 0)
            {
                return;
            }
            foreach (var attribute in attributes)
            {
                var attributeValue = GetAttributeValue(attribute);
                // Values that are empty or cannot be parsed are traced and skipped, so the
                // attribute is left unset rather than cleared.
                if (attributeValue == null)
                {
                    TraceEvent(2002, NtfsStorageAdapterResources.InvalidAttributeValue, attribute.Name, attribute.Value, attribute.Type);
                }
                else
                {
                    // actually set the value
                    properties[attribute.Name] = attributeValue;
                }
            }
        }

        protected internal virtual object GetAttributeValue(ActiveDirectoryAttribute attribute)
        {
            if (string.IsNullOrWhiteSpace(attribute.Value))
            {
                return null;
            }
            switch (attribute.Type)
            {
                case ActiveDirectoryAttributeValueType.String:
                    return attribute.Value;
                case ActiveDirectoryAttributeValueType.Member:
                    var member = MemberResolver.ResolveMember(attribute.Value);
                    var storageMember = MemberResolver.ResolveStorageMember(member, true);
                    // A Member attribute stores the distinguished name of the referenced
                    // principal, as AD requires for DN-syntax attributes such as managedBy.
                    return storageMember.LdapInfo().DistinguishedName;
                case ActiveDirectoryAttributeValueType.Integer:
                    int intValue;
                    if (!int.TryParse(attribute.Value, out intValue))
                    {
                        return null;
                    }
                    return intValue;
                case ActiveDirectoryAttributeValueType.LongInt:
                    long longValue;
                    if (!long.TryParse(attribute.Value, out longValue))
                    {
                        return null;
                    }
                    return longValue;
                case ActiveDirectoryAttributeValueType.Binary:
                    // The Base64 value is stored as the raw decoded bytes. Invalid Base64 throws
                    // FormatException.
                    return Convert.FromBase64String(attribute.Value);
                case ActiveDirectoryAttributeValueType.DateTimeUTC:
                    DateTime result;
                    IFormatProvider provider = DateTimeFormatInfo.InvariantInfo;
                    // DateTime values are parsed with the invariant culture and converted to UTC.
                    // Example: "2020-01-01T02:00:00+02:00" becomes 2020-01-01 00:00 UTC.
                    if (!DateTime.TryParse(attribute.Value, provider, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.AdjustToUniversal
                                           , out result))
                    {
                        return null;
                    }
                    return result;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected internal virtual string DecodeBase64String(string input)
        {
            var utf8 = new UTF8Encoding();
            var decoder = utf8.GetDecoder();
            var data = Convert.FromBase64String(input);
            var charCount = decoder.GetCharCount(data, 0, data.Length);
            var decodedChars = new char[charCount];
            decoder.GetChars(data, 0, data.Length, decodedChars, 0);
            var resultString = new string(decodedChars);
            return resultString;

        }

        /// <summary>
        /// Gets or Adds NTFS ACLs of the specified directory to the internal cache.
        /// This cache is used during applying operations.
        /// </summary>
        /// <param name="directoryContext">DirectoryContext context of the directory.</param>
        /// <returns>DirectorySecurity (ACLs) of the specified directory.</returns>
        protected virtual DirectorySecurity GetAclsFromCache(DirectoryContext directoryContext)
        {
            // The cache lock is released between the lookup and the insert, so two threads can
            // both read the ACL from disk. AddAclsToCache then lets the last writer win instead of
            // throwing on a duplicate key.
            lock (_aclCache)
            {
                if (_aclCache.ContainsKey(directoryContext))
                {
                    return _aclCache[directoryContext];
                }
            }

            DirectoryInfo dirInfo = GetDirectoryInfo(directoryContext);
            DirectorySecurity acl;
            try
            {
                // A directory that does not exist yet gets an empty DirectorySecurity. Rules can
                // then be staged before the directory is created, and SetAccessControl in
                // CommitChangesToAcls writes them once it exists.
                acl = dirInfo.Exists ? GetAccessControl(dirInfo) : new DirectorySecurity();
            }
            catch (DirectoryNotFoundException ex)
            {
                throw new SecurityException(string.Format(NtfsStorageAdapterResources.ErrorAccessingDirectory, dirInfo.FullName), ex);
            }
            AddAclsToCache(directoryContext, acl);
            return acl;
        }

        /// <summary>
        /// Reads the ACLs of an existing directory.
        /// </summary>
        protected virtual DirectorySecurity GetAccessControl(DirectoryInfo dirInfo)
        {
            return dirInfo.GetAccessControl(AccessControlSections.Access);
        }

        /// <summary>
        /// Adds a given DirectoryContext and its corresponding ACLs to the internal cache.
        /// </summary>
        /// <param name="directoryContext">DirectoryContext containing information about the directory.</param>
        /// <param name="acl">DirectorySecurity containing the ACLs of a given directory.</param>
        protected void AddAclsToCache(DirectoryContext directoryContext, DirectorySecurity acl)
        {
            lock (_aclCache)
            {
                if (_aclCache.ContainsKey(directoryContext))
                {
                    _aclCache[directoryContext] = acl;
                    return;
                }
                _aclCache.Add(directoryContext, acl);
            }
        }

        /// <summary>
        /// Removes a given DirectoryContext and its corresponding ACLs from the internal cache.
        /// </summary>
        /// <param name="directoryContext">DirectoryContext containing information about the directory.</param>
        protected virtual void RemoveAclsFromCache(DirectoryContext directoryContext)
        {
            lock (_aclCache)
            {
                if (_aclCache.ContainsKey(directoryContext))
                {
                    _aclCache.Remove(directoryContext);
                }
            }
        }

        #endregion
    }
}
