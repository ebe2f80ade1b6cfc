namespace telsaTia.Rave.Contract.StorageAdapter
{
    /// <summary>
    /// Nothing is the default for a fresh context.
    /// </summary>
    public enum SecurityEntryAction
    {
        Nothing = 0,
        Add = 1,
        Update = 2,
        Remove = 3
    }
}
