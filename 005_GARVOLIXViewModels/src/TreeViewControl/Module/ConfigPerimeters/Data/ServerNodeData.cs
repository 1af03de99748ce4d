/*
 * Perimeter tree node for a configuration server that caches a hover hint with the server's
 * display name and its device, camera and _serverVrCount totals. The constructor counts through
 * clPerimeter and then builds the hint; ChangingHint repeats both steps when the given Guid
 * matches this server, and GetNewHint and NodeHint both return the cached text. Node equality
 * compares server ids.
 */
using System;
using System.Text;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigPerimeters.Data
{
    public class ServerNodeData : ServerNodeDataBase, INodeServer, IChangingHintServer
    {
        private string _hint;

        private int _serverDevicesCount;
        private int _serverCamerasCount;
        private int _serverVrCount;

        /// <summary>
        /// Counting has to run before GenerateHint, which reads the count fields; in the other
        /// order the hint would show zeros.
        /// </summary>
        public ServerNodeData(clConfigServer server, bool isEnabled = true) : base(server, isEnabled)
        {
            SetPerimeterDeviceCount(Server);
            _hint = GenerateHint(Server);
        }

        /// <summary>
        /// Builds four lines from resource labels and values; each of the first three ends with a
        /// space and then a newline. For a server named S1 with 5 devices, 3 cameras and a
        /// _serverVrCount of 1, the lines carry S1, 5, 3 and 1 after their labels.
        /// </summary>
        private string GenerateHint(clConfigServer server)
        {
            var builder = new StringBuilder();
            builder.AppendFormat("{0} {1} {2}", Resources.ServerNodeData_Server, server.DisplayName, "\n");
            builder.AppendFormat("{0} {1} {2}", Resources.ServerNodeData_TotalDevices, _serverDevicesCount, "\n");
            builder.AppendFormat("{0} {1} {2}", Resources.ServerNodeData_Camera, _serverCamerasCount, "\n");
            builder.AppendFormat("{0} {1}", Resources.ServerNodeData_Registrars, _serverVrCount);
            return builder.ToString();
        }

        private void SetPerimeterDeviceCount(clConfigServer configServer)
        {
            // Zeroing first keeps repeated calls from ChangingHint from adding onto earlier
            // totals.
            _serverDevicesCount = 0;
            _serverCamerasCount = 0;
            _serverVrCount = 0;
            _serverDevicesCount += clPerimeter.GetDevices(configServer).Count;
            _serverCamerasCount += clPerimeter.GetCamerasCount(configServer);
            _serverVrCount += clPerimeter.GetCVrCount(configServer);
        }

        #region IChangingHintServer

        /// <summary>
        /// Rebuilds the counts and the hint and returns true only for this server's Guid; any other
        /// Guid leaves the hint unchanged and returns false.
        /// </summary>
        public bool ChangingHint(Guid serverGuid)
        {
            if (Server.Guid.Equals(serverGuid))
            {
                SetPerimeterDeviceCount(Server);
                _hint = GenerateHint(Server);
                return true;
            }
            return false;
        }

        public string GetNewHint()
        {
            return _hint;
        }

        #endregion

        #region INodeServer

        clConfigServer INodeServer.Server
        {
            get { return Server; }
        }

        #endregion

        #region Class members implementation

        public override string NodeHint
        {
            get { return _hint; }
        }

        public override string NodeImageKey
        {
            get { return "RemotePerimeterModule.ServerDefaultColor"; }
        }

        /// <summary>
        /// Equal only to another node of this class with the same ServerId; the server Guid and the
        /// enabled state play no part.
        /// </summary>
        public override bool EqualsTo(MarshalObjects.ItemData obj)
        {
            var servNd = obj as ServerNodeData;
            if (servNd == null)
            {
                return false;
            }
            return Server.ServerId == servNd.Server.ServerId;
        }

        #endregion
    }
}
