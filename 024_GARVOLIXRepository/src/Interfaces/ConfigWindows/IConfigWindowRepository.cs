/*
 * Extends the generic repository for window configurations with a single lookup by name.
 */
namespace GARVOLIX.Repository.Interfaces.ConfigWindows
{
    using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IConfigWindowRepository : IRepository<MarshalConfigWindow>
    {
        MarshalConfigWindow GetByName(string name);
    }
}
