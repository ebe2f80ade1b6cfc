using telsaTia.Rave.Contract.Configuration;

namespace telsaTia.Rave.Contract.StorageAdapter
{
    public interface IMemberResolver
    {
        /// <summary>
        /// Resolves a member by its id (must be already defined in the configuration)
        /// </summary>
        Member ResolveMember(string memberId);

        /// <summary>
        /// When tryCreate is true the resolver may create the member if it does not exist.
        /// </summary>
        StorageMember ResolveStorageMember(Member member, bool tryCreate);
    }
}
