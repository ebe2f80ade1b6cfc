using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using telsaTia.Rave.Contract.Configuration;
using telsaTia.Rave.Contract.Exception;
using telsaTia.Rave.Contract.StorageAdapter;

namespace telsaTia.Rave.Core.Strategy
{
	/// <summary>
	/// Implements standard logic for iterating Configuration objects and applying actions as described.
	/// </summary>
	public class DefaultConfigurationApplicatorStrategy : IConfigurationApplicatorStrategy, IMemberResolver
	{
		#region private members

		private readonly object _contextLock = new object();
		private readonly Dictionary<Member, StorageMember> _storageMemberCache = new Dictionary<Member, StorageMember>(50);
		private ApplicatorContext _context;

		#endregion

		#region properties

		/// <summary>
		/// Context for the actual run
		/// </summary>
		[Obsolete("Only provided for unit-tests!", false)]
		protected internal ApplicatorContext ApplicatorContext
		{
			get
			{
				return _context;
			}
			set
			{
				_context = value;
			}
		}

		#endregion

		#region IConfigurationApplicatorStrategy Members

		/// <summary>
		/// Starts the application of the Configuration against the target storage adapter system.
		/// </summary>
		/// <param name="applicatorContext">The context</param>
		public void Apply(ApplicatorContext applicatorContext)
		{
			lock (_contextLock)
			{
				try
				{
					this._context = applicatorContext;

					// ensure the root directory is existent - otherwise this entire stuff collapses
					EnsureRootDirectoryExists();

					// visit all directories to handle security and inheritance there
					Configuration.ConfigurationExtensions.VisitDirectories(_context.Configuration, ProcessDirectory, OnVisitingError);
				}
				finally
				{
					this._context = null;
				}
			}
		}

		/// <summary>
		/// Called when errors occur during directory visiting. The algorithm does not continue visiting children but rethrows the exception by default.
		/// </summary>
		/// <param name="visitingError">visiting information and context</param>
		protected virtual void OnVisitingError(Configuration.ConfigurationExtensions.VisitingError visitingError)
		{
			// this directory's children should not be processed if required lower caller (e.g. outsourced) closes down this hierarchy
			visitingError.VisitChildren = false;

			// preserve some information about the error
			this._context.Job.TraceSource.TraceEvent(TraceEventType.Error, 3001, Properties.TraceMessages.ErrorProcessingDirectory, visitingError.DirectoryContext, visitingError.Exception.Message);

			// but by default the exception shall be rethrown
			visitingError.Rethrow = true;
		}

		/// <summary>
		/// Ensures the correct root directory exists and checks whether its specification is ok.
		/// </summary>
		protected virtual void EnsureRootDirectoryExists()
		{
			var rootDirectoryPath = _context.Configuration.RootDirectory;

			var validationErrors = _context.StorageAdapter.ValidateRootPath(rootDirectoryPath);
			if ((validationErrors != null) && (validationErrors.Length > 0))
			{
				throw new ConfigurationErrorException(Properties.ExceptionMessages.RootDirValidationError, rootDirectoryPath, validationErrors.Select(ve => string.Format("\n- {0}", ve)));
			}

			var rootDirectory = new DirectoryContext(new Directory(rootDirectoryPath), null);
			if (_context.StorageAdapter.CheckDirectoryExists(rootDirectory))
			{
				return;
			}

			if (_context.Configuration.CreateRootDirectory)
			{
				// create only when not simulating so simulation really does not change anything
				if (!this._context.SimulateOnly) _context.StorageAdapter.CreateDirectory(rootDirectory);
			}
			else if (!_context.SimulateOnly)
			{
				throw new ConfigurationErrorException(string.Format(Properties.ExceptionMessages.RootDirMissing, rootDirectoryPath));
			}
		}

		/// <summary>
		/// Processes incoming <see cref="Contract.Configuration.Directory"/> object.
		/// <list type="number">
		/// <item>
		/// <description><para> 1. Ensures the directory exists and creates it if necessary</para> </description>
		/// </item>
		/// <item>
		/// <description><para> 2. Removes security inheritance if configured and processes the security entries</para> </description>
		/// </item>
		/// </list>
		/// </summary>
		/// <param name="vc">Visiting context</param>
		protected virtual void ProcessDirectory(Configuration.ConfigurationExtensions.VisitingContext vc)
		{
			var directoryContext = vc.DirectoryContext;

			var exists = _context.StorageAdapter.CheckDirectoryExists(directoryContext);
			if (exists && directoryContext.Directory.SkipProcessingIfDirectoryExists)
			{
				this.TraceEvent(1001, Properties.TraceMessages.SkippingExistingDir, directoryContext);
				return;
			}

			// ensure existence
			this.TraceEvent(1001, exists ? Properties.TraceMessages.ProcessingExistingDir : Properties.TraceMessages.CreatingDir, directoryContext);
			if (!exists && !this._context.SimulateOnly) _context.StorageAdapter.CreateDirectory(directoryContext);

			var isSecurityInheritanceEnabled = _context.StorageAdapter.IsSecurityEntriesInheritanceEnabled(directoryContext);
			if (directoryContext.Directory.RemoveSecurityEntriesInheritance)
			{
				if (isSecurityInheritanceEnabled)
				{
					this.TraceEvent(1002, Properties.TraceMessages.RemovingSecurityInheritanceFromDir, directoryContext);
					if (!this._context.SimulateOnly) _context.StorageAdapter.SetSecurityEntriesInheritance(directoryContext, true);
				}
			}

			// security entries may be needed as a context even in outsourced strategies so don't protect this
			vc.VisitChildren = ProcessSecurity(directoryContext);
		}

		/// <summary>
		/// Processes Acl based sercurity.
		/// </summary>
		/// <param name="di">the directory</param>
		/// <returns>True if children shall be processed</returns>
		protected internal virtual bool ProcessSecurity(DirectoryContext di)
		{
			bool needsRetryBecauseOfMissingMemberSidResolutionOrOwnSharepointFoolItself;
			var existingSecurityEntryContexts = _context.StorageAdapter.GetExistingSecurityEntries(di, out needsRetryBecauseOfMissingMemberSidResolutionOrOwnSharepointFoolItself);

			foreach (var securityEntry in di.Directory.SecurityEntries)
			{
				var configMember = this.GetConfigMember(securityEntry);

				var storageMember = this.TryResolveStorageMember(configMember) ?? this.TryCreateMemberIfNotSimulating(configMember);
				if (storageMember == null)
				{
					TraceEvent(1003, Properties.TraceMessages.MemberNotResolvedOrCreated, configMember, di);

					return false;
				}

				if (!securityEntry.DontAddToAcl)
				{
					var securityEntryContext = GetOrCreateSecurityEntryContext(securityEntry, configMember, storageMember, existingSecurityEntryContexts);

					if (securityEntryContext.Action != SecurityEntryAction.Add) 
						UpdateSecurityEntryContext(securityEntryContext, securityEntry, storageMember);

					securityEntryContext.Touched = true;
				}
			}

			if (di.Directory.RemoveAllOtherSecurityEntries)
			{
				var unTouchedSecurityEntries = existingSecurityEntryContexts.Where(se => se.Touched == false);
				foreach (var securityEntryContext in unTouchedSecurityEntries)
				{
					securityEntryContext.Action = SecurityEntryAction.Remove;
				}
			}

			var applicableSecurityEntries = existingSecurityEntryContexts.Where(se => se.Action != SecurityEntryAction.Nothing).ToList();
			foreach (var s in applicableSecurityEntries)
			{
				this.TraceEvent(1002, Properties.TraceMessages.ApplyingAclAction, s.StorageMember, s.Action, s.TemplateSecurityEntry);
			}
			
			if (!this._context.SimulateOnly) _context.StorageAdapter.ApplySecurityChanges(di, applicableSecurityEntries);
			return true;
		}

		/// <summary>
		/// Mode that decides when multiple identities are defined in the same entry what will take into account to compute a single entry for <see cref="Contract.Configuration.Directory"/> and <see cref="Member"/> combination.
		/// </summary>
		protected virtual SecurityEntryContext GetOrCreateSecurityEntryContext(SecurityEntry securityEntry, Member configMember, StorageMember storageMember, List<SecurityEntryContext> securityEntryContexts)
		{
			var temporaryContext = new SecurityEntryContext(storageMember,
																securityEntry.InheritanceFlags,
																securityEntry.PropagationFlags)
			{
				AccessControlType = securityEntry.AccessControlType
			};

			// now we do an important thing: make sure each security entry is synthetic and only applied once to the context so we later on
			// can associated directories to the desired changes correctly. We do this based on the storage member and the inheritance flags.
			var ac = securityEntryContexts.FirstOrDefault(sec => sec.Equals(temporaryContext));

			if (ac == null)
			{
				ac = temporaryContext;

				this._context.Job.TraceSource.TraceEvent(TraceEventType.Verbose, 1002, Properties.TraceMessages.CreatingNewAclEntry, storageMember);

				ac.Action = SecurityEntryAction.Add;
				securityEntryContexts.Add(ac);
			}

			// hm lets see how to handle these 2 things. It can happen that a storagemember already exists in the file system
			// however the configured rights differ. We cannot split this up to 2 individual entries since this would require to remove the entire entry
			// and add a single entry again.
			// However theoretically we could have a storageconfigentry update method that updates an entry for a given rights based on whether it's a combination of old and new,
			// if some rights need to be added, but some shall be removed (I'd remodel this calling it "replace old rights with new rights" while "combine rights" when new rights get merely appended"
			// In the case of replacing we would need to know the configuration in the receiving method and I didn't want that
			// to allow the storage adapter to fiddle with the configuration as well - imagine a configuration inheriting/example tool that removes all ACLs. 
			// However for now, the above undeveloped scenario doesn't seem necessary, so we merely assign the attachedAcl
			// if it is null (which by default it already is) otherwise we do nothing

			if (ac.TemplateSecurityEntry == null)
			{
				ac.TemplateSecurityEntry = securityEntry;
			}

			return ac;
		}

		/// <summary>
		/// Processes the SecurityEntry value entry against the existing security entry value. The action is used to determine
		/// whether to add, remove or update an existing entry or not.
		/// </summary>
		/// <param name="securityEntryContext">(out) the storage entry that determines urther actions </param>
		/// <param name="securityEntry">the configuration entry</param>
		/// <param name="storageMember">the attached storage</param>
		protected void UpdateSecurityEntryContext(SecurityEntryContext securityEntryContext, SecurityEntry securityEntry, StorageMember storageMember)
		{
		
			this._context.Job.TraceSource.TraceEvent(TraceEventType.Verbose, 1002, Properties.TraceMessages.ProcessingExistingAclEntry, securityEntryContext.StorageMember);

			// basically any mode can involve merging of values, but we test for a change if
			// a merge is actually necesarry
			var doRightsDiffer = this._context.StorageAdapter.DoRightsDiffer(securityEntryContext.CurrentRights, securityEntry.Rights);
			if (!doRightsDiffer)
			{
				// idle target - skip it.
				return;
			}

			switch (securityEntryContext.Action)
			{
				case SecurityEntryAction.Add:
				case SecurityEntryAction.Update:
					securityEntryContext.CurrentRights = this._context.StorageAdapter.MergeRights(securityEntryContext.CurrentRights, securityEntry.Rights);
					break;
				case SecurityEntryAction.Nothing:
				case SecurityEntryAction.Remove:
					securityEntryContext.CurrentRights = securityEntry.Rights;
					securityEntryContext.Action = SecurityEntryAction.Update;
					break;
			}
		}

		/// <summary>
		/// Attempts to create the incoming <see cref="member"/>, or returns a simulated storage member when only simulating. A created member is added to a cache of already created members so it can be retrieved again without being resolved again.
		/// </summary>
		/// <param name="member">member to create as a resolution target if it cannot be resolved</param>
		/// <returns>A storage member or null if the storage member could not be created</returns>
		protected virtual StorageMember TryCreateMemberIfNotSimulating(Member member)
		{
			var storageMember = this._context.SimulateOnly ? new StorageMember(member.Identifier, string.Format("SimulatedAdHocStorageMember [{0}]", member)) : this.TryCreateStorageMember(member);

			if (storageMember == null)
				return null;

			this.AddStorageMemberToCache(member, storageMember);

			return storageMember;
		}

		/// <summary>
		/// Attempts to resolve the incoming <see cref="member"/>. A resolved member is added to a cache of already resolved members so it can be retrieved again without being resolved again.
		/// </summary>
		/// <param name="member">member to resolve</param>
		/// <returns>A storage member or null if the storage member could not be resolved</returns>
		protected virtual StorageMember TryResolveStorageMember(Member member)
		{
			var storageMember = this.TryGetStorageMemberFromCache(member);

			if (storageMember != null)
				return storageMember;

			storageMember = _context.StorageAdapter.TryResolveMember(member);

			if (storageMember == null)
				return null;

			this.AddStorageMemberToCache(member, storageMember);

			return storageMember;
		}

		/// <summary>
		/// Create new <see cref="StorageMember"/> in this context. Does not add to cache.
		/// </summary>
		/// <param name="member">instruction creation profile information</param>
		/// <returns><see cref="StorageMember"/> member on success, otherwise <see cref="null"/></returns>
		protected virtual StorageMember TryCreateStorageMember(Member member)
		{
			this.TraceEvent(1003, Properties.TraceMessages.CreatingMember, member);
			var storageMember = this._context.StorageAdapter.CreateMember(member);
			return storageMember;
		}

		/// <summary>
		/// Warning: little magic happening here! Small method with serious meaning.
		/// 
		/// Adds a Information pair consisting of the storage adapter specific information (called StorageMember) 
		/// and and the corresponding configuration member.
		/// 
		/// The first parameter is the key.
		/// </summary>
		protected virtual void AddStorageMemberToCache(Member member, StorageMember storageMember)
		{
			lock (_storageMemberCache)
			{
				this._context.Job.TraceSource.TraceEvent(TraceEventType.Verbose, 0, "Adding StorageMember {0} (Member {1}) to cache", storageMember, member);
				_storageMemberCache.Add(member, storageMember);
			}
		}

		/// <summary>
		/// Attempts to get a storage member from cache. This method also returns null if only a member is cached,
		/// but no storage member has been attached to it.
		/// </summary>
		/// <param name="member">identifies the storage member in the cache</param>
		/// <returns>Null if no corresponding storage member could be found. Either because the member has never been passed or has only been memoized because no storage member could be built for it.</returns>
		protected virtual StorageMember TryGetStorageMemberFromCache(Member member)
		{
			lock (_storageMemberCache)
			{
				if (_storageMemberCache.ContainsKey(member))
				{
					var storageMember = _storageMemberCache[member];
					this._context.Job.TraceSource.TraceEvent(TraceEventType.Verbose, 0, "Returning StorageMember {0} (Member {1}) from cache", storageMember, member);
					return storageMember;
				}
			}
			return null;
		}

		/// <summary>
		/// Retrieves the Configuration Member associated with the incoming security entry (through its MemberID). 
		/// </summary>
		protected virtual Member GetConfigMember(SecurityEntry securityEntry)
		{
			return ResolveMember(securityEntry.MemberID);
		}

		/// <summary>
		/// Helper to trace messages. Wraps the logic of what message type to use into a common method for speedier operation.
		/// </summary>
		/// <param name="eventId">as described in trace.xml - any id that is not described there shall still be >0 or TraceEventType.Verbose will be used</param>
		/// <param name="message">the message (formats are still supported)</param>
		/// <param name="args">format arguments</param>
		protected virtual void TraceEvent(int eventId, string message, params object[] args)
		{
			var tet = TraceEventType.Verbose;
			if (eventId >= 4000)
			{
				tet = TraceEventType.Critical;
			}
			else if (eventId >= 3000)
			{
				tet = TraceEventType.Error;
			}
			else if (eventId >= 2000)
			{
				tet = TraceEventType.Warning;
			}
			else if (eventId >= 1000)
			{
				tet = TraceEventType.Information;
			}

			this._context.Job.TraceSource.TraceEvent(tet, eventId, message, args??new object[]{});
		}

		#endregion

		#region IMemberResolver Members

		/// <summary>
		/// Resolves a member using this strategy and the current context.
		/// </summary>
		/// <param name="memberId">id</param>
		/// <returns>Member from Configuration</returns>
		/// <exception cref="InvalidOperationException">Thrown if the strategy has neither been called through the Apply() method (which populates a context) nor is a context available otherwise (mostly only by the strategy itself).</exception>
		/// <exception cref="ConfigurationErrorException">Thrown if no match is found</exception>
		public Member ResolveMember(string memberId)
		{
			if (_context == null)
			{
				throw new InvalidOperationException(Properties.ExceptionMessages.ContextMissing);
			}

			var member = _context.Configuration.Members.SingleOrDefault(m => m.ID.Equals(memberId, StringComparison.InvariantCultureIgnoreCase));
			if (member != null)
			{
				return member;
			}

			throw new ConfigurationErrorException(Properties.ExceptionMessages.MemberNotFound, memberId);
		}

		/// <summary>
		/// Attempts to resolve the underlying storage member representation.
		/// </summary>
		/// <param name="member">configuration member</param>
		/// <returns>storagemember</returns>
		/// <exception cref="InvalidOperationException">Thrown if the strategy has neither been called through the Apply() method (which populates a context) nor is a context available otherwise (mostly only by the strategy itself).</exception>
		public StorageMember ResolveStorageMember(Member member, bool tryCreate)
		{
			if (_context == null)
			{
				throw new InvalidOperationException(Properties.ExceptionMessages.ContextMissing);
			}

			var storageMember = this.TryResolveStorageMember(member);

			if (storageMember == null)
			{
				if (tryCreate)
				{
					storageMember = TryCreateMemberIfNotSimulating(member);
				}
			}
			return storageMember;
		}

		#endregion
	}

}
