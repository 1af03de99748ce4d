namespace GARVOLIX.TaskServer.Core
{
    /// <summary>
    /// Contains constants which are specific to server network.
    /// </summary>
    public class ServerNetworkConstants
    {
        /// <summary>
        /// Constant names of the two node roles in the server network.
        /// </summary>
        public const string Satellite = "Satellite";
        public const string ServerNetwork = "ServerNetwork";
    }
}
