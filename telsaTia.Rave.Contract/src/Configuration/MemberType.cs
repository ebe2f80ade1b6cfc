namespace telsaTia.Rave.Contract.Configuration
{
    /// <summary>
    /// Unknown is zero, the default for an unset value.
    /// </summary>
    public enum MemberType
    {
        Unknown = 0,
        User = 1,
        Group = 2,
        Computer = 3
    }
}
