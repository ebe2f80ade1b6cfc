/*
 * Bit flags for explorer item types, one bit each, so MailItem | ContactItem = 5 selects both.
 */
namespace ObroVik
{
    using System;

    [Flags]
    public enum SelveRenExplorerItemTypes
    {
        UnknownItem = 0,
        MailItem = 1,
        AppointmentItem = 2,
        ContactItem = 4,
        TaskItem = 8,
        JournalItem = 16, // 0x00000010
        NoteItem = 32, // 0x00000020
        PostItem = 64, // 0x00000040
        DistributionListItem = 128 // 0x00000080
    };
}
