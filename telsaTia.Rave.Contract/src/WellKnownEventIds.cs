namespace telsaTia.Rave.Contract
{
    /// <summary>
    /// The thousands band of each id sets its trace severity in BaseStorageAdapter.TraceEvent.
    /// </summary>
    public class WellKnownEventIds
    {
        public const int GeneralVerboseTraceMessage = 0x0;

        public const int DirectoryCreation = 0x3E9; // 1001
        public const int RightsApplication = 0x3EA; // 1002
        public const int MemberCreation = 0x3EB; // 1003
        public const int GroupUpdate = 0x3EC; // 1004

        public const int ReferencedMemberNotFound = 0x7D1; // 2001
        public const int MemberCreationWarning = 0x7D2; // 2002
        public const int GeneralStoreWarning = 0x835; // 2101

        /// <summary>
        /// 3001, in the Error band.
        /// </summary>
        public const int GeneralError = 0xBB9;
        public const int MemberCreationError = 0xBBA; // 3002
        public const int GeneralStoreError = 0xC1D; // 3101
    }
}
