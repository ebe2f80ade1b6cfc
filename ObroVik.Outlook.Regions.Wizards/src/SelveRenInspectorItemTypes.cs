/*
 * Bit flags for inspector item types, one bit per type, from Recipient at 1 up to Mobile at 2^19.
 * Types combine by OR, e.g. Mail | Post = 1536; Unknown, at 0, means no bit is set.
 */
namespace ObroVik
{
    using System;

    [Flags]
    public enum SelveRenInspectorItemTypes
    {
        Unknown = 0,
        Recipient = 1,
        Appointment = 2,
        MeetingRequest = 4,
        MeetingCancellation = 8,
        MeetingResponseNegative = 16, // 0x00000010
        MeetingResponsePositive = 32, // 0x00000020
        MeetingResponseTentative = 64, // 0x00000040
        Contact = 128, // 0x00000080
        Journal = 256, // 0x00000100
        Mail = 512, // 0x00000200
        Post = 1024, // 0x00000400
        Task = 2048, // 0x00000800
        TaskRequest = 4096, // 0x00001000
        TaskRequestUpdate = 8192, // 0x00002000
        TaskRequestAccept = 16384, // 0x00004000
        TaskRequestDecline = 32768, // 0x00008000
        DistributionList = 65536, // 0x00010000
        Report = 131072, // 0x00020000
        Sharing = 262144, // 0x00040000
        Mobile = 524288 // 0x00080000
    };
}
