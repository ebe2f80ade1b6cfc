using System;

namespace telsaTia.Rave.Contract.Configuration
{
    /// <summary>
    /// Kept for older configuration files; sets the type to Group on creation.
    /// </summary>
    [Obsolete("Use SecurityEntry.MemberType=Group instead")]
    public class GroupSecurityEntry : SecurityEntry
    {
        public GroupSecurityEntry()
        {
            MemberType = MemberType.Group;
        }
    }
}
