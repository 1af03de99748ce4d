using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.Client.Configs
{
    /// <summary>
    /// A client-side object that belongs to one server of the configuration system.
    /// </summary>
    public class clConfigServerObject : clObject
    {
        public clConfigServer Server { get; set; }

        /// <summary>
        /// The marshal of the server the object belongs to; null when no server is set.
        /// </summary>
        public MarshalConfigServer GetMarshalServer()
        {
            return Server != null ? Server.CreateMarshal() : null;
        }
    }
}
