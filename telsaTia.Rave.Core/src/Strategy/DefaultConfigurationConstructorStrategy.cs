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
	/// Provides a configuration constructor strategy, which builds a configuration 
	/// from an existing directory tree. 
	/// </summary>
	public class DefaultConfigurationConstructorStrategy : IConfigurationConstructorStrategy
	{
		/// <summary>
		/// Builds a configuration from a directory tree. 
		/// 
		/// The directory structure is read through the adapter, and for each directory the existing 
		/// security entries are taken over. Each referenced account is added once to the members 
		/// of the configuration.
		/// </summary>
		/// <param name="root">The root directory of the directory tree to analyze</param>
		/// <param name="adapter">The adapter to use for the analysis; must support Read</param>
		/// <param name="recursive">If true, descend the tree to scan all directories on all levels</param>
		/// <param name="onAfterVisit">This callback is invoked after each directory has been visited</param>
		/// <param name="onVisitError">This callback can be used to override the reaction to a visitor error; 
		/// by default the error is rethrown and the children are not visited</param>
		/// <returns>A configuration holding the directory tree, its security entries and the referenced members</returns>
		public virtual Contract.Configuration.Configuration BuildFromDirectory(string root, IStorageAdapter adapter,
			bool recursive, System.Action<ConfigurationExtensions.VisitingContext> onAfterVisit,
			System.Action<ConfigurationExtensions.VisitingError> onVisitError)
		{
			//precondition tests
			if(adapter == null)
			{
				// Null checks run before any adapter call, so a bad argument fails before the
				// storage is touched.
				throw new ArgumentNullException("adapter");
			}
			if(string.IsNullOrWhiteSpace(root))
			{
				// A whitespace-only root is rejected the same way as null, with an
				// ArgumentNullException.
				throw new ArgumentNullException("root");
			}

			List<Member> members = new List<Member>(20);

			string networkSharePath;
			// The adapter splits the root into a directory name and an optional share path; with a
			// share, the root context is nested under a context for that share.
			string dirName = adapter.GetDirectoryName(root, out networkSharePath);
			DirectoryContext networkShareContext = 
				networkSharePath != null ? 
				new DirectoryContext(new Directory(networkSharePath), (DirectoryContext)null) : 
				null;
			DirectoryContext rootContext = new DirectoryContext(new Directory(dirName), networkShareContext);
			// Existence is checked through the adapter before any configuration is built, so a
			// missing root throws an ArgumentException and returns nothing.
			if(!adapter.CheckDirectoryExists(rootContext))
			{
				throw new ArgumentException(string.Format(ExceptionMessages.DirectoryMustExist, root), "root");
			}

			//create configuration
			Contract.Configuration.Configuration result =
				new Contract.Configuration.Configuration(adapter.TargetSystem, networkSharePath ?? root);

			//add the directory tree
			ReadDirectoryStructure(rootContext, adapter, recursive);
			// The whole tree must be read and attached before visiting, because VisitDirectories
			// walks result.Directories and sees only what is attached here.
			result.Directories = new[] { rootContext.Directory };

			//visit each security entry
			result.VisitDirectories(vc => VisitDirectory(vc, members, adapter, onAfterVisit), ve => HandleVisitingError(ve, onVisitError));
			// Members are copied out only after every directory has been visited, since each visit
			// may append to the shared list.
			result.Members = members.ToArray();

			return result;
		}

		/// <summary>
		/// Visits a directory, reads its existing security entries and adds the referenced members. 
		/// </summary>
		/// <param name="context">The context of the visit operation</param>
		/// <param name="members">The list of members to keep unique</param>
		/// <param name="adapter">The storage adapter</param>
		/// <param name="onAfterVisit">The callback to invoke</param>
		protected virtual void VisitDirectory(ConfigurationExtensions.VisitingContext context, 
			List<Member> members, IStorageAdapter adapter, Action<ConfigurationExtensions.VisitingContext> onAfterVisit)
		{
			//get the directory context and all existing security entries
			DirectoryContext directoryContext = context.DirectoryContext;
			bool enumeratedAll;
			// enumeratedAll reports whether the adapter could read every entry on this directory.
			List<SecurityEntryContext> securityEntries = adapter.GetExistingSecurityEntries(directoryContext, out enumeratedAll);

			//do the inheritance magic
			directoryContext.Directory.RemoveSecurityEntriesInheritance = !enumeratedAll;
			// When the entries could not all be read, both flags are set to true; when all were
			// read, both stay false, so existing inheritance and other entries are kept.
			directoryContext.Directory.RemoveAllOtherSecurityEntries = !enumeratedAll;

			//create the template security entries and collect the referenced members
			foreach(SecurityEntryContext e in securityEntries)
			{
				// CreateSecurityEntry must run before TryAddMember, which reads
				// TemplateSecurityEntry.MemberID and MemberType.
				CreateSecurityEntry(e, adapter);
				TryAddMember(e, members);
			}

			//finally, apply to the directory
			directoryContext.Directory.SecurityEntries = securityEntries.Select(e => e.TemplateSecurityEntry).ToArray();

			//raise the callback for each directory
			if(onAfterVisit != null)
			{
				onAfterVisit(context);
			}
		}

		/// <summary>
		/// Creates the security entry for a given context
		/// </summary>
		/// <param name="entryContext">The context of the entry to create</param>
		/// <param name="adapter">The storage adapter</param>
		protected virtual void CreateSecurityEntry(SecurityEntryContext entryContext, IStorageAdapter adapter)
		{
			//query the member type from the adapter
			MemberType memberType = adapter.GetMemberType(entryContext.StorageMember.TargetMember.ToString());

			//take over the current settings of the existing entry
			entryContext.TemplateSecurityEntry = new SecurityEntry(memberType)
				{
					MemberID = entryContext.StorageMember.TargetMember.ToString(),
					InheritanceFlags = entryContext.CurrentInheritanceFlags,
					PropagationFlags = entryContext.CurrentPropagationFlags,
					Rights = entryContext.CurrentRights,
					AccessControlType = entryContext.AccessControlType
				};
		}

		/// <summary>
		/// Handles a visitor error (by overriding the current visitor settings)
		/// </summary>
		/// <param name="context">The visitor error which occured</param>
		/// <param name="onVisitError">The user defined error handler, which can reset the visitor
		/// settings to something useful</param>
		protected virtual void HandleVisitingError(ConfigurationExtensions.VisitingError context, 
			System.Action<ConfigurationExtensions.VisitingError> onVisitError)
		{
			//by default rethrow the exception and do not descend further
			context.Rethrow = true;
			// By default an error is rethrown and the subtree below the failing directory is
			// skipped; onVisitError may reset both flags.
			context.VisitChildren = false;

			//optionally allow to override the settings
			if(onVisitError != null)
			{
				onVisitError(context);
			}
		}

		/// <summary>
		/// Tries to add a member to the list of existing members, unless a member with the same ID exists; 
		/// the account name of the new member is the ID without the domain.
		/// </summary>
		/// <param name="entry">The entry which references the member</param>
		/// <param name="members">The member list to update</param>
		protected virtual void TryAddMember(SecurityEntryContext entry, ICollection<Member> members)
		{
			//determine ID
			string id = entry.TemplateSecurityEntry.MemberID;
			// The ID match is case-sensitive, so IDs differing only in case become separate
			// members.
			if(members.Any(m => m.ID.Equals(id)))
			{
				//do not double-add
				return;
			}
			//add new entry
			// A well-known SID such as Everyone has no directory object; it is identified by the SID itself.
			var sid = new System.Security.Principal.SecurityIdentifier(entry.StorageMember.ID);
			Member newMember = sid.IsAccountSid() ? new Member(id, TryRemoveDomain(id),
				"samAccountName", entry.TemplateSecurityEntry.MemberType) : new Member(id, sid.Value, "objectSid", entry.TemplateSecurityEntry.MemberType);
			// The account name is the ID after the first backslash, e.g. "DOM\\jdoe" gives "jdoe".
			members.Add(newMember);
		}

		/// <summary>
		/// Tries to remove the domain from a potentially full-specified account
		/// </summary>
		/// <param name="id">The member ID</param>
		/// <returns>The ID without domain</returns>
		protected virtual string TryRemoveDomain(string id)
		{
			string[] parsedResult = id.Split(new[] {'\\'});
			if(parsedResult.Length > 1)
			{
				// Only the second part is returned, so "a\\b\\c" gives "b"; an ID without a
				// backslash is returned unchanged.
				return parsedResult[1];
			}
			//no domain specified
			return parsedResult[0];
		}

		/// <summary>
		/// Reads the directory subtree and inserts the result in the provided directory. 
		/// </summary>
		/// <param name="currentDir">The topmost directory to read</param>
		/// <param name="adapter">The adapter to inspect the directory tree with</param>
		/// <param name="recursive">If true, also descend deeper on all levels</param>
		protected virtual void ReadDirectoryStructure(DirectoryContext currentDir, IStorageAdapter adapter, bool recursive)
		{
			//skip the processing of the directory if it exists
			currentDir.Directory.SkipProcessingIfDirectoryExists = true;

			//query the existing sub directories
			currentDir.Directory.SubDirectories = adapter.GetExistingDirectories(currentDir);

			//if the directories shall be descended, step into them
			if(!recursive)
			{
				// Without recursion only the root's direct subdirectories are listed, and their
				// own children stay unread.
				return;
			}
			foreach(Directory dir in currentDir.Directory.SubDirectories)
			{
				// Each child context points to its parent context, so the full path chain is kept
				// for the adapter.
				ReadDirectoryStructure(new DirectoryContext(dir, currentDir), adapter, true);
			}
		}
	}
}
