using System;

namespace telsaTia.Rave.Contract.Configuration
{
    /// <summary>
    /// Kept for older configuration files; sets the type to User on creation.
    /// </summary>
    [Obsolete("Use SecurityEntry.MemberType=User instead")]
    public class UserSecurityEntry : SecurityEntry
    {
        public UserSecurityEntry()
        {
            MemberType = MemberType.User;
        }
    }
}
