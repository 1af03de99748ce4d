using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.Repository.Interfaces.Configs
{
    /// <summary>
    /// One retranslator configuration row per server configuration.
    /// </summary>
    public interface IConfigRetranslatorRepository : IConfigBaseRepository<MarshalConfigRetranslator>
    {
    }
}
