using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Xml;
using telsaTia.Rave.Contract.Configuration;
using telsaTia.Rave.Contract.Exception;

namespace telsaTia.Rave.Contract.StorageAdapter
{
    /// <summary>
    /// Base implementation of a storage provider, to be extended by the custom implementation
    /// </summary>
    public abstract class BaseStorageAdapter : IStorageAdapter
    {
        #region Properties

        /// <summary>
        /// Gets or sets the trace source
        /// </summary>
        public TraceSource TraceSource { get; set; }

        /// <summary>
        /// Gets or sets the IMemberResolver
        /// </summary>
        public IMemberResolver MemberResolver { protected internal get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Each Validate method returns messages describing problems.
        /// </summary>
        public abstract String[] ValidateAdapterConfiguration(XmlNode configuration);

        public abstract String[] ValidateRootPath(string path);

        public abstract String[] ValidateDirectory(DirectoryContext directoryContext);

        public abstract String[] ValidateSecurityEntry(SecurityEntry securityEntry);
        public abstract String[] ValidateMember(Member member);

        public abstract bool CheckDirectoryExists(DirectoryContext directoryContext);

        public abstract void CreateDirectory(DirectoryContext directoryContext);

        /// <summary>
        /// containsInheritedAcls reports whether any returned entry comes from inheritance.
        /// </summary>
        public abstract List<SecurityEntryContext> GetExistingSecurityEntries(DirectoryContext directoryContext, out bool containsInheritedAcls);

        public abstract MemberType GetMemberType(string identity);

        public abstract StorageMember TryResolveMember(Member member);

        public abstract StorageMember CreateMember(Member member);

        public abstract void SetSecurityEntriesInheritance(DirectoryContext directoryContext, bool inheritance);

        public abstract bool IsSecurityEntriesInheritanceEnabled(DirectoryContext directoryContext);

        public abstract void ApplySecurityChanges(DirectoryContext directoryContext, List<SecurityEntryContext> securityChangesToApply);

        /// <summary>
        /// Rights strings are adapter-specific, so comparing and merging them is left to the
        /// adapter.
        /// </summary>
        public abstract bool DoRightsDiffer(string rights1, string rights2);

        public abstract string MergeRights(string rights1, string rights2);

        public abstract string TargetSystem { get; }

        public abstract string GetDirectoryName(string path, out string parentPath);

        public abstract telsaTia.Rave.Contract.Configuration.Directory[] GetExistingDirectories(DirectoryContext targetDirectory);

        /// <summary>
        /// Automatically assigns the current context to an event based on the event id
        /// </summary>
        /// <param name="eventId">The predefined event ID</param>
        /// <param name="message">The message to trace</param>
        /// <param name="args">If specified, message is formatted via the String.Format method</param>
        protected virtual void TraceEvent(int eventId, string message, params object[] args)
        {
            var eventType = TraceEventType.Verbose;
            if (eventId >= 4000)
            {
                eventType = TraceEventType.Critical;
            }
            else if (eventId >= 3000)
            {
                eventType = TraceEventType.Error;
            }
            else if (eventId >= 2000)
            {
                eventType = TraceEventType.Warning;
            }
            else if (eventId >= 1000)
            {
                eventType = TraceEventType.Information;
            }
            TraceEvent(eventType, eventId, message, args);
        }

        /// <summary>
        /// Throws if TraceSource was never assigned. A null args array is replaced with an empty
        /// one.
        /// </summary>
        protected virtual void TraceEvent(TraceEventType eventType, int eventId, string message, Object[] args)
        {
            TraceSource.TraceEvent(eventType, eventId, message, args ?? new object[0]);
        }

        #endregion
    }
}
