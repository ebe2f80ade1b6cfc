namespace telsaTia.Rave.Contract.StorageAdapter
{
    /// <summary>
    /// Wrapper class containing the member id and the actual member object for the host system
    /// </summary>
    /// <remarks>
    /// Needed for generic operation on the member objects
    /// Easier to have than to explain that no Equals/GetHashCode could be implemented for the 
    /// actual (maybe only an interface implemented) user object.
    /// </remarks>
    public class StorageMember
    {
        public StorageMember(string id, object targetMember)
        {
            ID = id;
            TargetMember = targetMember;
        }

        /// <summary>
        /// The unique identifier for the member
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// The target (i.e. host system specific) member object
        /// </summary>
        public object TargetMember { get; set; }

        /// <summary>
        /// Prefixes the ID unless the target's text already contains it. Throws if ID is null.
        /// </summary>
        public override string ToString()
        {
            var result = string.Format("{0}", TargetMember ?? "[null]");
            if (!result.Contains(ID))
            {
                result = string.Format("{0} {{{1}}}", ID, result);
            }
            return result;
        }

        /// <summary>
        /// Equality uses only ID; TargetMember is ignored.
        /// </summary>
        public bool Equals(StorageMember other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other.ID, ID);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(StorageMember)) return false;
            return Equals((StorageMember)obj);
        }

        /// <summary>
        /// A null ID hashes to zero, consistent with Equals on null IDs.
        /// </summary>
        public override int GetHashCode()
        {
            return ID == null ? 0 : ID.GetHashCode();
        }
    }
}
