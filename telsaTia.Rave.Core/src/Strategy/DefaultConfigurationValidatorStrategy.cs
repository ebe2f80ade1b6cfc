using System;
using System.Collections.Generic;
using System.Linq;
using telsaTia.Rave.Contract.Configuration;
using telsaTia.Rave.Contract.StorageAdapter;
using telsaTia.Rave.Core.Configuration;
using telsaTia.Rave.Core.Properties;

namespace telsaTia.Rave.Core.Strategy
{
	/// <summary>
	/// Provides a configuration validator strategy, which allows to validate configurations. 
	/// </summary>
	public class DefaultConfigurationValidatorStrategy : IConfigurationValidatorStrategy
	{
		/// <summary>
		/// Validates all codes specified in the configuration. 
		/// Returns a list of errors or an empty array
		/// </summary>
		/// <returns>The list of errors, or an empty array if this configuration is hunky-dory.</returns>
		public virtual string[] Validate(ApplicatorContext applicatorContext)
		{
			//a configuration can be validated independently

			//have another list for errors
			List<string> errors = new List<string>(5);

			var configuration = applicatorContext.Configuration;
			var storageAdapter = applicatorContext.StorageAdapter;

			//find all doubled members
			var doubledMembers = configuration.Members
				.GroupBy(m => m.ID)
				.Where(c => c.Count() > 1);
			// Duplicate IDs are grouped with a case-sensitive comparison, one error per duplicated
			// ID giving its use count.
			errors.AddRange(doubledMembers.Select(member => string.Format("Member ID '{0}' is not unique ({1} uses encountered", member.Key, member.Count())));

			//test 1: all members must have an ID
			int count = configuration.Members.Count(m => string.IsNullOrWhiteSpace(m.ID));
			if(count > 0)
			{
				// Members with no ID are reported as a single error carrying the count, not one
				// error per member.
				errors.Add(string.Format("{0} members have no ID property", count));
			}

			//test 2: validate the root path
			errors.AddRange(storageAdapter.ValidateRootPath(configuration.RootDirectory));

			//test 3: validate all members
			foreach(var member in configuration.Members)
			{
				// Each adapter check adds its messages to the same list; validation gathers every
				// error and does not stop at the first.
				errors.AddRange(storageAdapter.ValidateMember(member));
			}
			
			//test 4: the adapter configuration must be all hunky-dory
			errors.AddRange(storageAdapter.ValidateAdapterConfiguration(configuration.StorageAdapterConfiguration));

			//other tests: iterate over the whole configuration and validate all directories and security entries using the
			//storage adapter
			configuration.VisitDirectories(vc =>
				{
					DirectoryContext directoryContext = vc.DirectoryContext;
					// Reference checks run per directory against the full member list, so an entry
					// with no matching member is reported once on each directory where it appears.
					EnsureMemberReferencesValid(directoryContext.Directory.SecurityEntries, configuration.Members, errors);
					EnsureGeneralMemberDataIsValid(directoryContext.Directory, errors);
					ValidateDirectoryNameNotEmpty(directoryContext, errors);
					errors.AddRange(storageAdapter.ValidateDirectory(directoryContext));
					foreach (var securityEntry in directoryContext.Directory.SecurityEntries)
					{
						errors.AddRange(storageAdapter.ValidateSecurityEntry(securityEntry));
					}
				}, ve => ve.VisitChildren = true);

			//finally validate that all members, which do not require creation, exist
			var resolvableMembers = configuration.Members.Where(m => m.CreationConfiguration == null || m.CreationConfiguration.Data == null);
			// Only members without creation data must already exist; members that will be created
			// are not resolved here.
			EnsureNonCreateMembersExist(resolvableMembers, storageAdapter, errors);

			//consolidate
			return errors.ToArray();
		}

		/// <summary>
		/// Ensures that all non-creation members exist
		/// </summary>
		/// <param name="members">The members to lookup</param>
		/// <param name="storageAdapter">The storage adapter which resolves the members</param>
		/// <param name="errors">The list of errors to update on error</param>
		protected virtual void EnsureNonCreateMembersExist(IEnumerable<Member> members, 
			IStorageAdapter storageAdapter, List<string> errors)
		{
			foreach(var member in members)
			{
				var result = storageAdapter.TryResolveMember(member);
				if(result == null)
				{
					errors.Add(String.Format(TraceMessages.NonCreationMemberNotFound, member));
				}
			}
		}

		/// <summary>
		/// Validates that a directory name is not empty
		/// </summary>
		/// <param name="directory">The directory to test</param>
		/// <param name="errors">The errors to update</param>
		protected virtual void ValidateDirectoryNameNotEmpty(DirectoryContext directory, List<string> errors)
		{
			if (string.IsNullOrWhiteSpace(directory.Directory.Name))
			{
				errors.Add(string.Format(Resources.DirectoryNameEmpty, directory));
			}
		}

		/// <summary>
		/// Ensures that the security entries that are not added to the ACL really have no rights defined. 
		/// </summary>
		/// <param name="directory">The directory to handle</param>
		/// <param name="errors">The errors to report back</param>
		protected virtual void EnsureGeneralMemberDataIsValid(Directory directory, 
			List<string> errors)
		{
			// An entry marked DontAddToAcl must not carry rights; any non-blank Rights value is an
			// error.
			foreach (SecurityEntry entry in directory.SecurityEntries.Where(se => se.DontAddToAcl))
			{
				if(!string.IsNullOrWhiteSpace(entry.Rights))
				{
					errors.Add(string.Format(TraceMessages.DontAddToAclsButRightsSpecified, entry.MemberID, directory.Name));
				}
			}
		}

		/// <summary>
		/// Ensures that a SecurityEntry references a member which can be found. If there is just one missing member
		/// the validation will fail
		/// </summary>
		/// <param name="securityEntries">The rules to check</param>
		/// <param name="members">The members to look up the entries up for</param>
		/// <param name="errors">The errors to state the problem</param>
		protected virtual void EnsureMemberReferencesValid(SecurityEntry[] securityEntries, Member[] members, List<string> errors)
		{
			//already resolved member IDs
			HashSet<string> resolvedMembers = new HashSet<string>();

			//test that references are valid
			foreach(SecurityEntry securityEntry in securityEntries.Where(se => !resolvedMembers.Contains(se.MemberID)))
			{
				//find the member by the ID
				Member m;
				switch(securityEntry.MemberType)
				{
					case MemberType.User:
						// A User entry matches a member of any type, while Group and Computer
						// entries also require the member type to match; all ID comparisons ignore
						// case.
						m = members.FirstOrDefault(member => string.Equals(member.ID, securityEntry.MemberID, StringComparison.CurrentCultureIgnoreCase));
						break;
					case MemberType.Group:
						m = members.FirstOrDefault(member => member.MemberType == MemberType.Group && string.Equals(member.ID, securityEntry.MemberID, StringComparison.CurrentCultureIgnoreCase));
						break;
					case MemberType.Computer:
						m = members.FirstOrDefault(member => member.MemberType == MemberType.Computer && string.Equals(member.ID, securityEntry.MemberID, StringComparison.CurrentCultureIgnoreCase));
						break;
					default:
						// A MemberType outside these three throws instead of being reported as an
						// error.
						throw new ArgumentOutOfRangeException();
				}
				if(m != null)
				{
					// A resolved ID is skipped for later entries in this directory; every entry
					// whose ID was never resolved produces one error below.
					resolvedMembers.Add(securityEntry.MemberID);
				}
			}

			//return a list of members which cannot be resolved
			errors.AddRange(securityEntries.Where(e => !resolvedMembers.Contains(e.MemberID)).Select(entry => string.Format(ExceptionMessages.MemberNotFound, entry.MemberID)));
		}
	}
}
