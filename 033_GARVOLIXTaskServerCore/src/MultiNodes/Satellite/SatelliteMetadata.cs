using GARVOLIX.MarshalObjects.Wcf;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskServer.Core.MultiBase;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Satellite
{
    /// <summary>
    /// Метадата стрелая
    /// </summary>
    public class SatelliteMetadata : NodeBaseMetadata
    {
        protected readonly SatelliteElement _se;

        public SatelliteMetadata(SatelliteElement se)
            : base("", se.ClientEndpoint.Protocol, se.ClientEndpoint.Ip, se.ClientEndpoint.Port)
        {
            _se = se;
            // Config and Role are set only by this constructor; the other one leaves Config unset.
            Config = se.ClientEndpoint;
            Role = _se.Role;
            // Held and polled under its server id, as the dynamic satellite is.
            Address = ServerId;
        }

        public SatelliteMetadata(string protocol, string ip, ushort port, string role)
            : base("", protocol, ip, port)
        {
            this.Role = role;
        }

        /// <summary>
        /// Содержит данные для инициализации удаленной ноды (себя)
        /// </summary>
        /// <returns></returns>
        public SatelliteInitData GetInitData()
        {
            var nodeBaseInitData = new SatelliteInitData()
            {
                SatelliteName = ServerId,
                ServerParameters = ServerNodeParameters.Instance.ServerParameters
            };
            return nodeBaseInitData;
        }
    }
}
