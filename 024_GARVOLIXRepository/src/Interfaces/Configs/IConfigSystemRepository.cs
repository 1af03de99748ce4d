/*
 * Extends the generic repository for system configurations with a single lookup by name.
 */
namespace GARVOLIX.Repository.Interfaces.Configs
{
    using GARVOLIX.MarshalObjects.Marshal.Configs;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IConfigSystemRepository : IRepository<MarshalConfigSystem>
    {
        MarshalConfigSystem GetByName(string configSystemName);
    }
}
