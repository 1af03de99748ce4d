namespace GARVOLIX.TaskServer.Core.DiscoveryServers
{
    /// <summary>
    /// Writes a server's new address into the configuration once discovery has found it elsewhere.
    /// </summary>
    public interface IConfigServerUpdate
    {
        void Update(string serverId, string ip, ushort port);
    }
}
