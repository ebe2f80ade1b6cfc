namespace telsaTia.Rave.Core.StorageAdapter
{
    /// <summary>
    /// Event ids traced by the storage adapters; the thousands band sets the severity in
    /// BaseStorageAdapter.TraceEvent (1xxx information, 2xxx warning, 3xxx error).
    /// </summary>
    public class StorageAdapterTraceEventIds
    {
        public const int TRACE_EVT_RESERVED = 0;

        public const int DirectoryCreated = 1001;
        public const int CreatingMemberInLdap = 1003;

        public const int AclReferenceNoLongerValid = 2001;

        public const int ErrorResolvingMember = 3001;
        public const int ErrorCreatingGroup = 3002;
    }
}
