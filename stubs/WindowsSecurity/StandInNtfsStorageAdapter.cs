// Stand-in for Windows file security and Active Directory under Rave's NtfsStorageAdapter, for machines that lack
// them (Mono has no DirectoryInfo.GetAccessControl/SetAccessControl and no AccountManagement; there is no domain).
// Registered in place of the real adapter (name "NtfsFileSystem") through the autofac section of the program's
// .config. It replaces only the members that reach those hosts:
// - the ACL read and commit: each folder's explicit access rules are kept as SDDL (with the protected flag "P") in a
//   hidden file .acl.sddl inside the folder; a folder that is not protected also gets, as inherited rules, the
//   container-inheritable rules of its parent folders, the way NTFS propagates them;
// - SID to account name, GetMemberType, the directory query of TryResolveMember and the directory entry of
//   CreateGroup: answered by the stand-in directory (StandInDirectory.cs).
// Everything else (rules, rights, inheritance, LDAP filters, group creation) is NtfsStorageAdapter's own code.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using telsaTia.Rave.Contract.Configuration;
using telsaTia.Rave.Contract.StorageAdapter;
using telsaTia.Rave.Core.StorageAdapter;

namespace telsaTia.Rave.WindowsSecurityStandIn
{
    public class StandInNtfsStorageAdapter : NtfsStorageAdapter
    {
        public const string AclFileName = ".acl.sddl";

        private readonly StandInDirectory _directory = new StandInDirectory();

        protected override DirectorySecurity GetAccessControl(DirectoryInfo dirInfo)
        {
            var path = Normalize(dirInfo.FullName);
            var aclFile = Path.Combine(path, AclFileName);
            var stored = File.Exists(aclFile) ? File.ReadAllText(aclFile).Trim() : "D:";
            var isProtected = stored.StartsWith("D:P");
            var parent = Path.GetDirectoryName(path);
            // Rules inherited by a folder: its parent's rules that are container-inheritable, deny rules first.
            var inherited = isProtected || parent == null ? "" : string.Concat(
                GetAccessControl(new DirectoryInfo(parent)).GetAccessRules(true, true, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>()
                    .Where(r => r.InheritanceFlags.HasFlag(InheritanceFlags.ContainerInherit))
                    .OrderBy(r => r.AccessControlType == AccessControlType.Allow)
                    .Select(r => ToAce(r, r.PropagationFlags.HasFlag(PropagationFlags.NoPropagateInherit) ? InheritanceFlags.None : r.InheritanceFlags, PropagationFlags.None, true)));
            var acl = new DirectorySecurity();
            if ((stored + inherited).Contains("("))
                acl.SetSecurityDescriptorSddlForm(stored + inherited, AccessControlSections.Access);
            // Mono drops the protected flag when it reads SDDL.
            acl.SetAccessRuleProtection(isProtected, true);
            return acl;
        }

        protected override void CommitChangesToAcls(DirectoryContext directoryContext, DirectorySecurity acl)
        {
            var explicitRules = acl.GetAccessRules(true, false, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>();
            File.WriteAllText(Path.Combine(Normalize(GetDirectoryInfo(directoryContext).FullName), AclFileName),
                "D:" + (acl.AreAccessRulesProtected ? "P" : "") + string.Concat(explicitRules.Select(r => ToAce(r, r.InheritanceFlags, r.PropagationFlags, false))));
            RemoveAclsFromCache(directoryContext);
        }

        protected override string TranslateToAccountName(IdentityReference identity)
        {
            var entry = _directory.Find("objectSid", identity.Value);
            return entry == null ? base.TranslateToAccountName(identity) : _directory.Domain + "\\" + ((object[])entry["sAMAccountName"])[0];
        }

        public override MemberType GetMemberType(string identity)
        {
            // As on Windows: a name that is not found as a group is reported as a user.
            var entry = _directory.Find("sAMAccountName", identity.Split('\\').Last());
            return entry != null && ((object[])entry["objectCategory"]).Contains("group") ? MemberType.Group : MemberType.User;
        }

        protected override IList<IDictionary> QueryActiveDirectory(Member member, string filter, MemberAdditionalInformation additionalInformation)
        {
            return _directory.Search(filter);
        }

        protected override IDictionary CommitGroupEntry(GroupCreationConfiguration groupConfig, Member member, string name, IDictionary properties)
        {
            return _directory.AddGroup(name + "," + groupConfig.CreationOU, properties);
        }

        private static string Normalize(string path)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            return path.Length > 1 ? path.TrimEnd(Path.DirectorySeparatorChar) : path;
        }

        private static string ToAce(FileSystemAccessRule rule, InheritanceFlags inheritance, PropagationFlags propagation, bool inherited)
        {
            var flags = (inheritance.HasFlag(InheritanceFlags.ObjectInherit) ? "OI" : "") + (inheritance.HasFlag(InheritanceFlags.ContainerInherit) ? "CI" : "")
                + (propagation.HasFlag(PropagationFlags.NoPropagateInherit) ? "NP" : "") + (propagation.HasFlag(PropagationFlags.InheritOnly) ? "IO" : "") + (inherited ? "ID" : "");
            return string.Format("({0};{1};0x{2:x};;;{3})", rule.AccessControlType == AccessControlType.Allow ? "A" : "D", flags, (int)rule.FileSystemRights, rule.IdentityReference.Value);
        }
    }
}
