/*
 * Two concrete dispatchers. ClientMessageDispatcher polls satellite nodes from SatelliteHolder
 * with four recurring message types at a configurable interval. ClientRemoteMessageDispatcher
 * polls remote servers from ServerHolder at a fixed 10000 with one sync-record message. Each sends
 * its batch through a ServerNodeManager channel for the node and marks the node inactive after a
 * communication failure.
 */
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using GARVOLIX.Task.Core.DiscoveryServers;
namespace GARVOLIX.TaskServer.Core.Tasks.Messages
{
    public class ClientMessageDispatcher : MessageDispatcher<ClientMessageDispatcher>
    { 
        protected override int? GetInterval()
        {
            MainServerConfigurationSection mainServerConf = MainServerConfigurationSection.GetSection("mainserver.settings");

            // SendInterval is used only from 50 to 2000 inclusive; e.g. 100 is used, while 3000 or
            // a missing section returns null and the base falls back to 250.
            if (mainServerConf != null && mainServerConf.MessageDispatcher != null &&
                mainServerConf.MessageDispatcher.SendInterval >= 50 && mainServerConf.MessageDispatcher.SendInterval <= 2000)
            {
                return mainServerConf.MessageDispatcher.SendInterval;
            }
            return null;
        }

        protected override string GetThreadName()
        {
            return "Server on nodes MessageDispatcher poller";
        }        

        protected override void FillRecurrentMessages()
        {
            // Types are added in this order, and each tick builds the batch for a node in the same
            // order.
            _recurrentMessages.Add("TrackTasksServerNodeMessage");
            _recurrentMessages.Add("TrackEventsThreadsServerNodeMessage");
            _recurrentMessages.Add("GetEventsServerNodeMessage");
            _recurrentMessages.Add("ArchiveCleanerFoldersServerNodeMessage");
        }

        protected override IEnumerable<NodeBaseMetadata> GetNodes()
        {
            // The dictionary's values are the nodes polled on each tick.
            return SatelliteHolder.Instance.GetAllSatellites().Values;
        }

        protected override bool IsSatelliteActive(NodeBaseMetadata sm)
        {
            return SatelliteHolder.Instance.IsSatelliteActive(sm.ServerId);
        }

        protected override byte[] ExecuteProcessMessages(NodeBaseMetadata sm, byte[] serverRequest)
        {
            SatelliteMetadata satelliteMetadata = SatelliteHolder.Instance.GetByServerId(sm.ServerId);
            if (satelliteMetadata != null)
            {
                return ServerNodeManager.GetProcessDispatcher(satelliteMetadata).ProcessMessages(serverRequest);
            }
            // Null when the satellite is no longer registered, so no request is sent.
            return null;
        }

        protected override void SetActive(NodeBaseMetadata sm, bool isActive)
        {
            // isActive is not read; the satellite is always marked inactive, which matches the
            // base class's only call, made with false.
            SatelliteHolder.Instance.SetInactive(sm.ServerId);
        }
    }

    public class ClientRemoteMessageDispatcher : MessageDispatcher<ClientRemoteMessageDispatcher>
    {
        protected override int? GetInterval()
        {
            // Fixed interval with no configuration lookup, so the base default is never used here.
            return 10000;
        }

        protected override string GetThreadName()
        {
            return "Server on remote server MessageDispatcher poller";
        }

        protected override void FillRecurrentMessages()
        {
            // Only sync-record requests recur for remote servers.
            _recurrentMessages.Add("GetSyncRecordServerRemoteMessage");
        }

        protected override IEnumerable<NodeBaseMetadata> GetNodes()
        {
            return ServerHolder.Instance.GetAllSatellites().Values;
        }

        protected override bool IsSatelliteActive(NodeBaseMetadata sm)
        {
            return ServerHolder.Instance.IsSatelliteActive(sm.ServerId);
        }

        protected override byte[] ExecuteProcessMessages(NodeBaseMetadata sm, byte[] serverRequest)
        {
            ServerMetadata serverMetadata = ServerHolder.Instance.Get(sm.ServerId);
            if (serverMetadata != null)
            {
                return ServerNodeManager.GetServerNetwork(serverMetadata).ProcessMessages(serverRequest);
            }
            // Null when the server is no longer registered, so no request is sent.
            return null;
        }

        protected override void SetActive(NodeBaseMetadata sm, bool isActive)
        {
            // isActive is not read; the server is always marked inactive, matching the base
            // class's only call.
            ServerHolder.Instance.SetInactive(sm.ServerId);
        }
    }
}
