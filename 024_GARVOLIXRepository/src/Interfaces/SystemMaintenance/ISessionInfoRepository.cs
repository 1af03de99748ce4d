/*
 * Session info repository that adds a parameterless GetFirst.
 */
namespace GARVOLIX.Repository.Interfaces.SystemMaintenance
{
    using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface ISessionInfoRepository : IRepository<SessionInfo>
    {
        SessionInfo GetFirst();
    }
}
