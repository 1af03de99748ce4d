using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.Repository.Interfaces.Configs
{
    /// <summary>
    /// One integration configuration row per server configuration.
    /// </summary>
    public interface IConfigIntegrationRepository : IConfigBaseRepository<MarshalConfigIntegration>
    {
    }
}
